using System;
using CTLib;

namespace Meltazo
{
    #region HARDWARE PROFILE ENUMERATION AND STRUCTURE
    //================================================================================
    // HARDWARE PROFILE ENUMERATION AND STRUCTURE =
    //================================================================================
    #region HARDWARE PROFILE ENUMERATION
    /// <summary>
    /// Flag of the effect enumeration we want to load when converting Swig HWProfile to ctEffectApolloProfile.
    /// </summary>
    public enum MeltazoFeaturesListType
    {
        /// <summary>
        /// Effect list related to Apollo Playback.
        /// </summary>
        PlaybackFeaturesList,
        /// <summary>
        /// Effect list related to Apollo Recording.
        /// </summary>
        RecordingFeaturesList,
        /// <summary>
        /// Effect list not related to Playback / Recording.
        /// </summary>
        DeviceFeaturesList,
        /// <summary>
        /// No filter for effect enumeration.
        /// </summary>
        AllFeaturesList
    }
    #endregion

    #region HARDWARE PROFILE STRUCTURE
    /// <summary>
    /// HW effect item
    /// </summary>
    public struct HWProfileEffectItem
    {
        /// <summary>
        /// Meltazo control id
        /// </summary>
        public MeltazoControlID MalCtrlID;
        /// <summary>
        /// Param detail
        /// </summary>
        public stEffectsParamDetail ParamDetail;
        /// <summary>
        /// Param detail string
        /// </summary>
        public String ParamDetailString;
    }
    #endregion
    #endregion
}
