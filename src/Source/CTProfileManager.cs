using CTLib;

namespace Meltazo
{
    #region PROFILE STATUS ENUMERATION
    /// <summary>
    /// Profile status id
    /// </summary>
    public enum MeltazoProfileStatusID
    {
        ProfileChanged,
        ProfileListChanged
    }
    #endregion

    #region HW PROFILE ENUMERATION
    //================================================================================
    // HW PROFILE ENUMERATION =
    //================================================================================
    /// <summary>
    /// HW profile status id
    /// </summary>
    public enum MeltazoHWProfileStatusID
    {
        /// <summary>
        /// Profile name changed
        /// </summary>
        ProfileNameChanged,
        /// <summary>
        /// Profile avater changed
        /// </summary>
        ProfileAvatarChanged,
        /// <summary>
        /// Profile Info
        /// </summary>
        ProfileInfoChanged,
        /// <summary>
        /// Profile detail
        /// </summary>
        ProfileDetailChanged,
        /// <summary>
        /// Profile selection
        /// </summary>
        ProfileSelectedChanged,
        MeltazoFeatureChanged
    }
    #endregion
}
