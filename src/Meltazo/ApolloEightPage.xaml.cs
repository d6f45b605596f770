/*
 * A WPF page that drives one master checkbox and one slider over five audio features held by a
 * MeltazoControl. The checkbox is shown when any feature exists and enabled when any feature's
 * enable state can be read. It is checked only when no readable feature reports off. Clicking it
 * writes the checkbox state to each feature whose state was read. The slider writes the
 * crystalizer value and feeds a 0–100 value to the ApEffect visual. The valid flags set by
 * UpdateCheckbox gate the later writes and the slider setup, so UpdateCheckbox must run before
 * InitializeTHXLightSlider and before any click.
 */
using System.Windows.Controls;

using System.Windows;
using System.Windows.Media.Animation;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for ApolloEightPage.xaml
    /// </summary>
    public partial class ApolloEightPage : Page
    {
        /////////////////////////////////
        // local member
        /////////////////////////////////
        private MeltazoControl malCtrl;
        /// <summary>
        /// Raw speaker configuration read from SpkConfig; MeltazoUtil.GetSpeakerConfig maps it to
        /// the label and effect type.
        /// </summary>
        private uint currentSpeaker;
        /// <summary>
        /// First out value of GetParamInfoRange for THXBassValue, written back as the bass level
        /// whenever the master checkbox turns the bass feature on.
        /// </summary>
        private double bassDefaultVal;
        
        // flags
        private bool bEQValid = false;
        /// <summary>
        /// Set by UpdateCheckbox only when the feature exists and its enable state was actually
        /// read; each Set method writes nothing while its flag is false.
        /// </summary>
        private bool bCrystalValid = false;
        private bool bBassValid = false;
        private bool bSpkEQValid = false;
        private bool bSSurroundValid = false;

        /// <summary>
        /// Feature presence reported by MeltazoUtil.ValidateFeature, refreshed on every
        /// InitializeCheckbox call.
        /// </summary>
        private bool bHasEQ = false;
        private bool bHasCrystal = false;
        private bool bHasBass = false;
        private bool bHasSpkEQ = false;
        private bool bHasSSurround = false;


        /////////////////////////////////
        // constructor
        /////////////////////////////////
        public ApolloEightPage(MeltazoControl aCtrl)
        {
            this.malCtrl = aCtrl;
            InitializeComponent();
        }

        /// <summary>
        /// Reacts to one changed control ID. Enable-state changes re-read presence and the combined
        /// checkbox state. Crystalizer changes also re-initialize and reload the slider. A speaker
        /// change updates only the label and effect. Any other ID is ignored.
        /// </summary>
        public void RefreshApolloEightPage(MeltazoControlID AID)
        {
            switch(AID)
            {
                case MeltazoControlID.THXSimpleSurroundEnable:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MeltazoControlID.THXCrystalEnable:
                case MeltazoControlID.THXCrystalValue:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    // Runs after UpdateCheckbox because InitializeTHXLightSlider checks
                    // bCrystalValid, which UpdateCheckbox sets.
                    InitializeTHXLightSlider();
                    UpdateSlider();
                    break;
                case MeltazoControlID.THXBassEnable:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MeltazoControlID.EqualizerEnable:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MeltazoControlID.THXSpeakerEQ:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MeltazoControlID.SpkConfig:
                    SetCurrentSpeakerConfig();
                    break;
                default:
                    break;
            }

            
        }

        /// <summary>
        /// Full setup in the required order: presence, then states and valid flags, then the
        /// slider, which depends on bCrystalValid, then the speaker label.
        /// </summary>
        public void InitializeTHXLightFeature()
        {
            InitializeCheckbox();
            UpdateCheckbox();
            InitializeTHXLightSlider();
            UpdateSlider();
            SetCurrentSpeakerConfig();
        }

        /// <summary>
        /// Disabling resets only what the page shows: checkbox, effect visual, slider, label and
        /// speaker type. Setting IsChecked in code raises no Click, so no feature enable state is
        /// written here.
        /// </summary>
        public void EnableContorls(bool AEnable)
        {
            // Reset feature when controls are disabled
            if (!AEnable)
            {
                ChkBxTHXLightFeature.IsChecked = false;
                // The cast cannot fail here because IsChecked was just set to false.
                ApolloEightEffectControl.SetIsDisableProperty(ApEffect, !(bool)ChkBxTHXLightFeature.IsChecked);
                CTSliderTHXLightFeature.Value = 0;
                LblTHXLightSpeakerType.Content = "";
                ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.Default);
            }

            // Disabling the page also disables every child control.
            this.IsEnabled = AEnable;
            
        }

        private void InitializeTHXLightSlider()
        {
            // The slider range is loaded only when the crystalizer state was readable; otherwise
            // the slider keeps its current range.
            if (bCrystalValid)
            {
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXCrystalValue, CTSliderTHXLightFeature);
            }

            // Get initial value for bass
            GetAdditionalDefaultValue();
        }

        /// <summary>
        /// Visibility depends only on presence; whether the states can be read affects IsEnabled,
        /// which is set in UpdateCheckbox.
        /// </summary>
        private void InitializeCheckbox()
        {
            bHasEQ = MeltazoUtil.ValidateFeature(MeltazoControlID.EqualizerEnable);
            bHasBass = MeltazoUtil.ValidateFeature(MeltazoControlID.THXBassEnable);
            bHasCrystal = MeltazoUtil.ValidateFeature(MeltazoControlID.THXCrystalEnable);
            bHasSpkEQ = MeltazoUtil.ValidateFeature(MeltazoControlID.THXSpeakerEQ);
            bHasSSurround = MeltazoUtil.ValidateFeature(MeltazoControlID.THXSimpleSurroundEnable);

            if (bHasEQ || bHasBass || bHasCrystal || bHasSpkEQ || bHasSSurround)
            {
                ChkBxTHXLightFeature.Visibility = Visibility.Visible;
            }
            else
            {
                ChkBxTHXLightFeature.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the first out value is kept, in bassDefaultVal; the other range values are
        /// discarded.
        /// </summary>
        private void GetAdditionalDefaultValue()
        {
            double maxVal, defaultVal, minVal;
            uint step;
            malCtrl.GetParamInfoRange(MeltazoControlID.THXBassValue, out bassDefaultVal, out defaultVal, out maxVal, out minVal, out step);
        }

        private void UpdateSlider()
        {
            // Gated on presence rather than readability. A failed read sets the slider to 0.0
            // instead of leaving the previous value.
            if (bHasCrystal)
            {
                double value;
                if (malCtrl.GetParamDouble(MeltazoControlID.THXCrystalValue, out value))
                    CTSliderTHXLightFeature.Value = value;
                else
                {
                    CTSliderTHXLightFeature.Value = 0.0;
                }
            }
            
        }

        /// <summary>
        /// Re-reads every present feature's enable state, then derives the checkbox's enabled and
        /// checked states and the effect visual from the results.
        /// </summary>
        private void UpdateCheckbox()
        {
            // Reset flags
            bEQValid = false;
            bCrystalValid = false;
            bBassValid = false;
            bSpkEQValid = false;
            bSSurroundValid = false;

            // Start as true so that an absent or unreadable feature never blocks the checked
            // state; only a value that was read and is false can uncheck the box.
            bool bNewThxVal = true;
            bool bNewBassVal = true;
            bool bNewEQVal = true;
            bool bNewSpkEQVal = true;
            bool bNewSSVal = true;

            // Cleared first so the box never shows a stale checked state while the states are
            // re-read.
            ChkBxTHXLightFeature.IsChecked = false;

            bool bVal;
            // With no control object, no flag becomes valid, so the checkbox ends up disabled.
            if (malCtrl != null)
            {
                // check EQ
                if (bHasEQ)
                {
                    if (malCtrl.GetParamBool(MeltazoControlID.EqualizerEnable, out bVal))
                    {
                        bEQValid = true;
                        bNewEQVal = bVal;
                    }
                }

                // check Crystalizer
                if (bHasCrystal)
                {
                    if (malCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out bVal))
                    {
                        bCrystalValid = true;
                        bNewThxVal = bVal;
                    }
                }

                if (bHasBass)
                {
                    // check Bass
                    if (malCtrl.GetParamBool(MeltazoControlID.THXBassEnable, out bVal))
                    {
                        bBassValid = true;
                        bNewBassVal = bVal;
                    }
                }


                if (bHasSpkEQ)
                {
                    // check Speaker EQ
                    if (malCtrl.GetParamBool(MeltazoControlID.THXSpeakerEQ, out bVal))
                    {
                        bSpkEQValid = true;
                        bNewSpkEQVal = bVal;
                    }
                }

                if (bHasSSurround)
                {
                    if (malCtrl.GetParamBool(MeltazoControlID.THXSimpleSurroundEnable, out bVal))
                    {
                        bSSurroundValid = true;
                        bNewSSVal = bVal;
                    }
                }
            }
            
            // update checkbox when one of the features valid
            ChkBxTHXLightFeature.IsEnabled = bEQValid || bCrystalValid || bBassValid || bSpkEQValid || bSSurroundValid;

            // apollo eight is on only if all features are on
            ChkBxTHXLightFeature.IsChecked = (bNewEQVal && bNewThxVal && bNewBassVal && bNewSpkEQVal) ? bNewSSVal : false;

            // The checked state is the AND of all five values. Example: EQ and bass read as on and
            // speaker EQ read as off gives unchecked. If nothing was read, every value stays true,
            // so the box is checked but disabled.
            ApolloEightEffectControl.SetIsDisableProperty(ApEffect, !(bool)ChkBxTHXLightFeature.IsChecked);
        }

        /// <summary>
        /// Writes both the enable state and the slider's current value, so turning on also restores
        /// the shown strength.
        /// </summary>
        private void SetCrystalizer()
        {
            if (bCrystalValid)
            {
                malCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, (ChkBxTHXLightFeature.IsChecked == true));
                malCtrl.SetParamDouble(MeltazoControlID.THXCrystalValue, CTSliderTHXLightFeature.Value);
            }
        }

        /// <summary>
        /// Turning on also resets the bass level to bassDefaultVal; turning off only clears the
        /// enable state and keeps the level.
        /// </summary>
        private void SetXBass()
        {
            if (bBassValid)
            {
                malCtrl.SetParamBool(MeltazoControlID.THXBassEnable, (ChkBxTHXLightFeature.IsChecked == true));

                if (ChkBxTHXLightFeature.IsChecked == true)
                    malCtrl.SetParamDouble(MeltazoControlID.THXBassValue, bassDefaultVal);
            }
        }

        /// <summary>
        /// Turning on also sets the equalizer preamp to 4.0; turning off leaves the preamp
        /// unchanged.
        /// </summary>
        private void SetEqualizer()
        {
            if (bEQValid)
            {
                malCtrl.SetParamBool(MeltazoControlID.EqualizerEnable, (ChkBxTHXLightFeature.IsChecked == true));

                if (ChkBxTHXLightFeature.IsChecked == true)
                    malCtrl.SetParamDouble(MeltazoControlID.EqualizerPreamp, 4.0);
            }
        }

        private void SetSpeakerEQ()
        {
            if (bSpkEQValid)
            {
                malCtrl.SetParamBool(MeltazoControlID.THXSpeakerEQ, (ChkBxTHXLightFeature.IsChecked == true));
            }
        }

        private void SetSimpleSurround()
        {
            if (bSSurroundValid)
            {
                malCtrl.SetParamBool(MeltazoControlID.THXSimpleSurroundEnable, (ChkBxTHXLightFeature.IsChecked == true));
            }
        }

        /////////////////////////////////
        // window routines
        /////////////////////////////////
        private void ChkBxTHXLightFeature_Click(object sender, RoutedEventArgs e)
        {
            // Each setter checks its own valid flag, so absent or unreadable features are skipped
            // without affecting the others.
            SetCrystalizer();
            SetXBass();
            SetEqualizer();
            SetSpeakerEQ();
            SetSimpleSurround();
            ApolloEightEffectControl.SetIsDisableProperty(ApEffect, !(bool)ChkBxTHXLightFeature.IsChecked);
        }

        /// <summary>
        /// Every value change is written straight to the crystalizer; the effect visual gets the
        /// same value rescaled to 0–100.
        /// </summary>
        private void CTSliderTHXLightFeature_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            malCtrl.SetParamDouble(MeltazoControlID.THXCrystalValue, CTSliderTHXLightFeature.Value);
            double normalizedVal = GetNormalizedValue(CTSliderTHXLightFeature.Value, CTSliderTHXLightFeature.MinValue, CTSliderTHXLightFeature.MaxValue);
            ApolloEightEffectControl.SetSliderValEffectProperty(ApEffect, normalizedVal);
        }

        /// <summary>
        /// Linear map of [minVal, maxVal] onto [0, 100]. Example: minVal −10, maxVal 10 and oriVal
        /// 0 give a scale of 100/20 = 5 and a result of (0 + 10) × 5 = 50.
        /// </summary>
        private double GetNormalizedValue(double oriVal, double minVal, double maxVal)
        {
            double scale = 100 / (maxVal - minVal);
            return (oriVal - minVal) * scale;
        }

        /// <summary>
        /// When the read fails, the label and effect type keep their previous values.
        /// </summary>
        private void SetCurrentSpeakerConfig()
        {
            if (malCtrl.GetParamInt(MeltazoControlID.SpkConfig, out currentSpeaker))
            {
                switch (MeltazoUtil.GetSpeakerConfig(currentSpeaker))
                {
                    case MeltazoUtil.SpeakerConfig.SpkConfigBuildInSpk:
                        LblTHXLightSpeakerType.Content = MeltazoUtil.GetResourceString("resStrBuiltInSpeakersUpper");
                        ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.BuiltInSpeakers);
                        break;
                    case MeltazoUtil.SpeakerConfig.SpkConfigHp:
                        LblTHXLightSpeakerType.Content = MeltazoUtil.GetResourceString("resStrHeadphonesUpper");
                        ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.Headphones);
                        break;
                    // Any configuration other than built-in speakers or headphones is shown as
                    // external speakers.
                    default:
                        LblTHXLightSpeakerType.Content = MeltazoUtil.GetResourceString("resStrExternalSpeakersUpper");
                        ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.ExternalSpeakers);
                        break;
                }
            }
        }
    }
}
