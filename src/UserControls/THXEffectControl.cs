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
    }
}
