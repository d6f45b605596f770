// Stand-in for the maker's CTAudioManager: the speaker constants (CTSPK_*) of the speaker test.
namespace Meltazo
{
    /// <summary>The speaker positions of the speaker test: channel-mask bits, and the headphone flag.</summary>
    public static class CTAudioManager
    {
        public const uint CTSPK_FRONT_LEFT = 0x1;
        public const uint CTSPK_FRONT_RIGHT = 0x2;
        public const uint CTSPK_FRONT_CENTER = 0x4;
        public const uint CTSPK_FRONT_SUBWOOFER = 0x8;
        public const uint CTSPK_BACK_LEFT = 0x10;
        public const uint CTSPK_BACK_RIGHT = 0x20;
        public const uint CTSPK_BACK_CENTER = 0x100;
        public const uint CTSPK_SIDE_LEFT = 0x200;
        public const uint CTSPK_SIDE_RIGHT = 0x400;
        public const uint CTSPK_HEADPHONE = 0x80000000;
    }
}
