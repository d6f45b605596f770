// Stand-in for the maker's product library (CTGetPdt): the supported-software flags that
// ProductInfo combines, one bit for each control panel.
namespace Meltazo
{
    public static class CTGetPdtLibrary
    {
        public const ulong CTSSF_None = 0;
        public const ulong CTSSF_SBAudigyFXControlPanel = 1UL << 0;
        public const ulong CTSSF_SBAxxControlPanel = 1UL << 1;
        public const ulong CTSSF_SBMORBControlPanel = 1UL << 2;
        public const ulong CTSSF_SBRecon3DControlPanel = 1UL << 3;
        public const ulong CTSSF_SBRecon3DSBXControlPanel = 1UL << 4;
        public const ulong CTSSF_SBRecon3DPCIeControlPanel = 1UL << 5;
        public const ulong CTSSF_SBRecon3DPCIeSBXControlPanel = 1UL << 6;
        public const ulong CTSSF_SBRecon3DiControlPanel = 1UL << 7;
        public const ulong CTSSF_SBRecon3DiSBXControlPanel = 1UL << 8;
        public const ulong CTSSF_SBU2ControlPanel = 1UL << 9;
        public const ulong CTSSF_SBUoKeControlPanel = 1UL << 10;
        public const ulong CTSSF_SBXFiMB3ControlPanel = 1UL << 11;
        public const ulong CTSSF_SBZSeriesControlPanel = 1UL << 12;
        public const ulong CTSSF_SBZetaSeriesControlPanel = 1UL << 13;
        public const ulong CTSSF_THXTruStudioControlPanel = 1UL << 14;
        public const ulong CTSSF_THXTruStudioProControlPanel = 1UL << 15;
        public const ulong CTSSF_All = ulong.MaxValue;
    }
}
