/*
 * Edits the SBX effects and the equalizer of the current profile through MeltazoControl. Two
 * dictionaries map six checkboxes and the level sliders to control IDs, so one click handler and
 * one value handler serve them all. The page sets itself up on every Loaded event and on
 * ResetPage(true), with no first-launch guard. It refreshes on every THX or Equalizer
 * notification. The enabled state of Save and Reset is recomputed after each refresh and whenever
 * the profile manager raises its status-changed event.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The SBX effects and the equalizer of the speaker profile being edited (second UI generation):
    /// each change goes to the device through MeltazoControl; the profile can then be saved or reset,
    /// and closing goes back to the profile list.
    /// </summary>
    public partial class MultiplePage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        private MeltazoHWProfile HWProfileMgr;
        /// <summary>
        /// Supplied by the owner and may be null; it is checked before the call.
        /// </summary>
        private MeltazoPageChangedNotify OnHWProfileEditClose;
        /// <summary>
        /// Set while code writes slider values, so sldrEffect_ValueChanged does not send them back.
        /// </summary>
        private bool bUpdateUI = false;
        private readonly Dictionary<CheckBox, MeltazoControlID> Switches = new Dictionary<CheckBox, MeltazoControlID>();
        private readonly Dictionary<CTSlider, MeltazoControlID> Levels = new Dictionary<CTSlider, MeltazoControlID>();

        public MultiplePage(MeltazoControl ACtrl, MeltazoHWProfile AHWProfileMgr, MeltazoPageChangedNotify ACloseNotify)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
            HWProfileMgr = AHWProfileMgr;
            OnHWProfileEditClose = ACloseNotify;
            // Keeps Save and Reset in step with the profile's modified state.
            HWProfileMgr.MeltazoHWProfileStatusChanged += (sender, AID, AUpdateNow) => UpdateProfileButtons();

            Switches[ckboxSurround] = MeltazoControlID.THXSurroundEnable;
            Switches[ckboxCrystalizer] = MeltazoControlID.THXCrystalEnable;
            Switches[ckboxBass] = MeltazoControlID.THXBassEnable;
            Switches[ckboxSmartVolume] = MeltazoControlID.THXSmrtVolEnable;
            Switches[ckboxDialogPlus] = MeltazoControlID.THXDlgPlusEnable;
            Switches[ckboxEqualizer] = MeltazoControlID.EqualizerEnable;
            Levels[sldrSurround] = MeltazoControlID.THXSurroundValue;
            Levels[sldrCrystalizer] = MeltazoControlID.THXCrystalValue;
            Levels[sldrBass] = MeltazoControlID.THXBassValue;
            Levels[sldrSmartVolume] = MeltazoControlID.THXSmrtVolValue;
            Levels[sldrDialogPlus] = MeltazoControlID.THXDlgPlusValue;
            // Every child of ugridBands is cast to CTSlider, so a child of another type throws
            // InvalidCastException. Child i gets EqualizerPreamp + i: child 0 is the pre-amp and
            // child 3 gets EqualizerPreamp + 3. The grid order must follow the IDs.
            for (int i = 0; i < ugridBands.Children.Count; i++)
                Levels[(CTSlider)ugridBands.Children[i]] = MeltazoControlID.EqualizerPreamp + i;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            // Both groups drive controls on this page, so either one triggers a full re-read.
            if (AGroupID == MeltazoGroupID.THXTruStudioPro || AGroupID == MeltazoGroupID.Equalizer)
                UpdateControls();
        }

        private void MultiplePage_Loaded(object sender, RoutedEventArgs e)
        {
            InitializePage();
        }

        private void InitializePage()
        {
            bUpdateUI = true;
            foreach (KeyValuePair<CheckBox, MeltazoControlID> Switch in Switches)
                MeltazoUtil.ValidateControl(Switch.Value, Switch.Key);
            foreach (KeyValuePair<CTSlider, MeltazoControlID> Level in Levels)
                MeltazoUtil.InitializeSlider(Level.Value, Level.Key);
            // The flag is cleared before UpdateControls, which sets and clears it itself.
            bUpdateUI = false;
            UpdateControls();
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            foreach (KeyValuePair<CheckBox, MeltazoControlID> Switch in Switches)
                MeltazoUtil.UpdateCheckboxValue(Switch.Value, Switch.Key);
            foreach (KeyValuePair<CTSlider, MeltazoControlID> Level in Levels)
            {
                double Value;
                // A failed read leaves the slider's value unchanged.
                if (MalCtrl.GetParamDouble(Level.Value, out Value))
                    Level.Key.Value = Value;
            }
            bUpdateUI = false;
            // Runs after the flag is cleared. It only changes the enabled state of buttons.
            UpdateProfileButtons();
        }

        private void UpdateProfileButtons()
        {
            HWProfileObject Current = HWProfileMgr.CurrentHWProfile;
            btnProfileReset.IsEnabled = Current != null;
            // Save is enabled only for a customizable profile that the manager reports as
            // modified.
            btnProfileSave.IsEnabled = Current != null && Current.IsCustomizable && HWProfileMgr.IfCurrentProfileModified();
        }

        private void ckboxEffect_Click(object sender, RoutedEventArgs e)
        {
            // No bUpdateUI check is needed here, because WPF raises Click for a user click, not
            // when code sets IsChecked.
            MalCtrl.SetParamBool(Switches[(CheckBox)sender], ((CheckBox)sender).IsChecked == true);
        }

        private void sldrEffect_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Guarded so that values loaded from the device are not written back.
            if (!bUpdateUI) MalCtrl.SetParamDouble(Levels[(CTSlider)sender], ((CTSlider)sender).Value);
        }

        private void btnProfileSave_Click(object sender, RoutedEventArgs e)
        {
            HWProfileMgr.SaveCurrentHWProfile();
        }

        private void btnProfileReset_Click(object sender, RoutedEventArgs e)
        {
            HWProfileMgr.ResetCurrentHWProfile(HWProfileMgr.IfCurrentProfileModified());
        }

        private void btnProfileClose_Click(object sender, RoutedEventArgs e)
        {
            if (OnHWProfileEditClose != null) OnHWProfileEditClose();
        }
    }
}
