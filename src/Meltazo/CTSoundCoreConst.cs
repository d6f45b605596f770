/*
 * Defines uint flag constants for hardware profile features, one named value per feature.
 */
namespace Meltazo
{
    class CTSoundCoreConst
    {
        #region THX
        /// <summary>
        /// Each value is a separate bit from 0x1 to 0x80, so flags combine with OR; for example 0x1
        /// | 0x8 gives 0x9.
        /// </summary>
        public const uint THX_HW_PROFILE_CMSS3D = 0x00000001;
        public const uint THX_HW_PROFILE_DIALOG_PLUS = 0x00000002;
        public const uint THX_HW_PROFILE_SVM = 0x00000004;
        public const uint THX_HW_PROFILE_CRYSTALIZER = 0x00000008;
        public const uint THX_HW_PROFILE_GRAPHIC_EQ = 0x00000010;
        public const uint THX_HW_PROFILE_XBASS = 0x00000020;
        public const uint THX_HW_PROFILE_BASS_MANAGEMENT = 0x00000040;
        public const uint THX_HW_PROFILE_SPEAKER_ENHANCEMENT = 0x00000080;
        #endregion
    }
}
