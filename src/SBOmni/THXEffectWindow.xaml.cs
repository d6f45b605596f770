/*
 * Shows a small window that names one effect, says whether it is on, and shows its level as a
 * fraction of its slider's range. The page can push the range, switch and level of any effect
 * through the public setters at any time. Each setter stores its value in per-mode arrays indexed
 * by the mode's int value, then redraws. Only the mode chosen by ShowWithTHXEffect is drawn.
 * Showing fades the opacity from 0 to 1 over 200 ms, and hiding fades it to 0 before the window is
 * hidden.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Meltazo
{
    /// <summary>
    /// The preview of a THX / SBX effect that THXTruStudioProPage shows over its demo area while the
    /// mouse is on the effect: the effect, whether it is on, and its level within the slider's range.
    /// </summary>
    public partial class THXEffectWindow : Window
    {
        /// <summary>
        /// The arrays below are sized by this count and indexed by the mode's int value, so every
        /// mode passed in must cast to a value from 0 to 5.
        /// </summary>
        private const int EffectCount = 6;
        private readonly double[] LevelMin = new double[EffectCount], LevelMax = new double[EffectCount];
        private readonly double[] Level = new double[EffectCount];
        private readonly bool[] Enable = new bool[EffectCount];
        private THXEffectControl.THXEffectMode CurrentMode = THXEffectControl.THXEffectMode.THXEffectSurround;

        public THXEffectWindow()
        {
            InitializeComponent();
            // The range is 0 to 1 until InitializeNormalizer is called, so a raw level is used as
            // it is: a level of 0.4 gives a bar value of 0.4.
            for (int i = 0; i < EffectCount; i++)
                LevelMax[i] = 1;
        }

        /// <summary>The range of the effect's slider, to show its level as a part of the whole.</summary>
        public void InitializeNormalizer(THXEffectControl.THXEffectMode AMode, double AMin, double AMax)
        {
            LevelMin[(int)AMode] = AMin;
            LevelMax[(int)AMode] = AMax;
            // Redraws at once, in case this mode is the one on show.
            UpdateEffect();
        }

        public void SetWindowSize(double AWidth, double AHeight)
        {
            Width = AWidth;
            Height = AHeight;
        }

        public void SetWindowPosition(double ALeft, double ATop)
        {
            Left = ALeft;
            Top = ATop;
        }

        public void ShowWithTHXEffect(THXEffectControl.THXEffectMode AMode)
        {
            CurrentMode = AMode;
            UpdateEffect();
            Show();
            // Each BeginAnimation on Opacity replaces the animation that was running, so a show
            // that arrives during a fade-out takes over, starting again from 0.
            BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(200)));
        }

        public void HideWithAnimation()
        {
            // A hidden window has nothing to fade, so no Hide is queued for it.
            if (!IsVisible) return;
            // With only a target value, the fade starts from the current opacity, so a
            // half-finished fade-in goes down from where it stands.
            DoubleAnimation FadeOut = new DoubleAnimation(0, TimeSpan.FromMilliseconds(200));
            // Hide waits for the fade to finish; hiding at once would cut the fade off.
            FadeOut.Completed += (sender, e) => Hide();
            BeginAnimation(OpacityProperty, FadeOut);
        }

        // The simple surround shares the surround's switch
        public void SetSurroundEnable(bool AEnable) { SetEnable(THXEffectControl.THXEffectMode.THXEffectSurround, AEnable); SetEnable(THXEffectControl.THXEffectMode.THXEffectSimpleSurround, AEnable); }
        public void SetCrystalizerEnable(bool AEnable) { SetEnable(THXEffectControl.THXEffectMode.THXEffectCrystalizer, AEnable); }
        public void SetXbassEnable(bool AEnable) { SetEnable(THXEffectControl.THXEffectMode.THXEffectBass, AEnable); }
        public void SetSmartVolumeEnable(bool AEnable) { SetEnable(THXEffectControl.THXEffectMode.THXEffectSmartVolume, AEnable); }
        public void SetDialogPlusEnable(bool AEnable) { SetEnable(THXEffectControl.THXEffectMode.THXEffectDialogPlus, AEnable); }

        public void SetSurroundLevel(double ALevel) { SetLevel(THXEffectControl.THXEffectMode.THXEffectSurround, ALevel); }
        // The surround preview shows the level of the mode last set, CMSS or Stereo
        public void SetSimpleSurroundLevel(double ALevel) { SetLevel(THXEffectControl.THXEffectMode.THXEffectSurround, ALevel); SetLevel(THXEffectControl.THXEffectMode.THXEffectSimpleSurround, ALevel); }
        public void SetCrystalizerLevel(double ALevel) { SetLevel(THXEffectControl.THXEffectMode.THXEffectCrystalizer, ALevel); }
        public void SetXbassLevel(double ALevel) { SetLevel(THXEffectControl.THXEffectMode.THXEffectBass, ALevel); }
        public void SetSmartVolumeLevel(double ALevel) { SetLevel(THXEffectControl.THXEffectMode.THXEffectSmartVolume, ALevel); }
        public void SetDialogPlusLevel(double ALevel) { SetLevel(THXEffectControl.THXEffectMode.THXEffectDialogPlus, ALevel); }

        private void SetEnable(THXEffectControl.THXEffectMode AMode, bool AEnable)
        {
            Enable[(int)AMode] = AEnable;
            UpdateEffect();
        }

        private void SetLevel(THXEffectControl.THXEffectMode AMode, double ALevel)
        {
            Level[(int)AMode] = ALevel;
            UpdateEffect();
        }

        private void UpdateEffect()
        {
            // Only the current mode is drawn; values set for other modes are kept until that mode
            // is shown.
            int i = (int)CurrentMode;
            double Range = LevelMax[i] - LevelMin[i];
            tblkEffect.Text = THXEffectControl.GetEffectName(CurrentMode);
            tblkEnable.Text = MeltazoUtil.GetResourceString(Enable[i] ? "resStrOn" : "resStrOff");
            // The level is shown as a fraction of the range: with min 0, max 100 and level 25 the
            // bar gets 0.25. An empty or inverted range gives 0 instead of dividing by zero or
            // going negative.
            pbarLevel.Value = (Range > 0) ? (Level[i] - LevelMin[i]) / Range : 0;
            // A switched-off effect still shows its level, but with the bar disabled.
            pbarLevel.IsEnabled = Enable[i];
        }
    }
}
