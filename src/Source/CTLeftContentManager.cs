using System.Windows.Controls;

namespace Meltazo
{
    //================================================================================
    // IP ENUMERATION =
    //================================================================================
    #region IP ENUMERATION
    /// <summary>
    /// THX mini view features id
    /// </summary>
    public enum MiniviewFeaturesId
    {
        THX,
        MicSetting,
        Profile
    }

    /// <summary>
    /// Individual THX Setting in mini view
    /// </summary>
    public enum MiniviewTHXSetting
    {
        Surround,
        Crystalizer,
        Bass,
        SmartVolume,
        DialogPlus
    }
    #endregion
}
