namespace Meltazo
{
    /// <summary>The THX / SBX effects that the effect preview (THXEffectWindow) shows.</summary>
    public class THXEffectControl
    {
        public enum THXEffectMode
        {
            THXEffectSurround,
            THXEffectSimpleSurround,
            THXEffectCrystalizer,
            THXEffectBass,
            THXEffectSmartVolume,
            THXEffectDialogPlus
        }

        // The effects' names in App.xaml, in THXEffectMode order; the stereo surround is a mode of Surround
        private static readonly string[] EffectNameKeys = { "resStrSBXSurround", "resStrSBXSurround", "resStrSBXCrystalizer",
                                                            "resStrSBXBass", "resStrSBXSmartVolume", "resStrSBXDialogPlus" };

        public static string GetEffectName(THXEffectMode AMode)
        {
            return MeltazoUtil.GetResourceString(EffectNameKeys[(int)AMode]);
        }
    }
}
