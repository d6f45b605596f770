using System;
using System.Windows.Controls;
using CTLib;

namespace Meltazo
{
    #region SPEAKER TEST DELEGATE EVENT HANDLE
    //================================================================================
    // DELEGATE EVENT HANDLES =
    //================================================================================
    /// <summary>
    /// Speaker Test status change event handle
    /// </summary>
    public delegate void SpeakerTestStatusChangedEventHandler<T>(SpeakerTestStatusID AID);
    #endregion

    #region PROFILE DELEGATE EVENT HANDLE
    //================================================================================
    // DELEGATE EVENT HANDLES =
    //================================================================================
    /// <summary>
    /// Profile status change event handle
    /// </summary>
    public delegate void MeltazoProfileStatusChangedEventHandler<T>(MeltazoProfileStatusID AID);

    /// <summary>
    /// Profile avatar event handler
    /// </summary>
    public delegate void ProfileAvatarEventHandler(Object sender);

    /// <summary>
    /// Profile button selection change event handler
    /// </summary>
    public delegate void CTProfileButtonSelectionChangedEventHandler(Object sender);

    /// <summary>
    /// Pause profile update event handler
    /// </summary>
    public delegate void PauseProfileUpdateHandler(Boolean AEnable);

    /// <summary>
    /// HW profile status change event handler
    /// </summary>
    public delegate void MeltazoHWProfileStatusChangedEventHandler(Object sender, MeltazoHWProfileStatusID AID, Boolean AUpdateProfileDetailNow);
    #endregion
}
