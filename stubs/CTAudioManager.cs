// Stand-in for the maker's CTAudioManager: the speaker constants (CTSPK_*) of the speaker test.
using CTLib;

namespace Meltazo
{
    /// <summary>The speaker positions of the speaker test: the channel-mask bits of ctConsts, the back centre, and the headphone flag.</summary>
    public static class CTAudioManager
    {
        public const uint CTSPK_FRONT_LEFT = ctConsts.CT_SPEAKER_FRONT_LEFT;
        public const uint CTSPK_FRONT_RIGHT = ctConsts.CT_SPEAKER_FRONT_RIGHT;
        public const uint CTSPK_FRONT_CENTER = ctConsts.CT_SPEAKER_FRONT_CENTER;
        public const uint CTSPK_FRONT_SUBWOOFER = ctConsts.CT_SPEAKER_SUB;
        public const uint CTSPK_BACK_LEFT = ctConsts.CT_SPEAKER_REAR_LEFT;
        public const uint CTSPK_BACK_RIGHT = ctConsts.CT_SPEAKER_REAR_RIGHT;
        public const uint CTSPK_BACK_CENTER = 0x100;
        public const uint CTSPK_SIDE_LEFT = ctConsts.CT_SPEAKER_SIDE_LEFT;
        public const uint CTSPK_SIDE_RIGHT = ctConsts.CT_SPEAKER_SIDE_RIGHT;
        public const uint CTSPK_HEADPHONE = 0x80000000;
    }
}
