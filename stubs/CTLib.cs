// Stand-in for the maker's CTLib library: only the speaker masks (ctConsts) that the pages use.
// The values are the channel-mask bits of a multichannel wave format.
namespace CTLib
{
    public static class ctConsts
    {
        public const uint CT_SPEAKER_FRONT_LEFT = 0x1;
        public const uint CT_SPEAKER_FRONT_RIGHT = 0x2;
        public const uint CT_SPEAKER_FRONT_CENTER = 0x4;
        public const uint CT_SPEAKER_SUB = 0x8;
        public const uint CT_SPEAKER_REAR_LEFT = 0x10;
        public const uint CT_SPEAKER_REAR_RIGHT = 0x20;
        public const uint CT_SPEAKER_SIDE_LEFT = 0x200;
        public const uint CT_SPEAKER_SIDE_RIGHT = 0x400;
    }
}
