/*
 * Binds the advanced-feature controls to device parameters through MeltazoControl. The checkboxes
 * are mapped to control IDs in one dictionary, so one refresh loop and one click handler serve all
 * of them. Setup waits for the first Loaded, or runs at once when ResetPage asks; after setup,
 * every change notice for the Advance group re-reads all controls. Saving the THX profile writes
 * to the device and then queries what was stored to show it, and Load is enabled only while the
 * device reports a valid saved profile.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Advanced features: bit-matched playback, the S/PDIF out source, USB power overdrive, Bluetooth
    /// auto-connect, LED and siren, and the THX profile stored on the device (save, with the effects it
    /// holds shown in ExportToDeviceDialog, and load). Each control shows only when the device has its ID.
    /// </summary>
    public partial class AdvanceFeaturesPage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        /// <summary>
        /// True until the controls are set up; while true, Loaded does the setup and UpdateFeature
        /// ignores change notices.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set while UpdateControls fills the controls, so cboxSpdifOut_SelectionChanged does not
        /// send the value just read back.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// ckboxSwitch_Click looks up its sender here, so any checkbox wired to that handler must
        /// be added in the constructor or the lookup throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<CheckBox, MeltazoControlID> Switches = new Dictionary<CheckBox, MeltazoControlID>();

        public AdvanceFeaturesPage(MeltazoControl ACtrl, CTAudioLibrary AudioLib, EncoderManager AEncoderMgr)
        {
            InitializeComponent();
            MalCtrl = ACtrl;   // all of the page's features are the device's; MainWindow hands in the endpoint and encoder objects too
            Switches[ckboxBitMatch] = MeltazoControlID.AdvBitMatch;
            Switches[ckboxUSBPowerOverdrive] = MeltazoControlID.AdvUSBPowerOverdrive;
            Switches[ckboxBluetoothAutoConnect] = MeltazoControlID.AdvBluetoothAutoConnect;
            Switches[ckboxLED] = MeltazoControlID.AdvLEDOnOff;
            Switches[ckboxSiren] = MeltazoControlID.AdvSirenCtrlEnable;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // ResetPage(false) marks the page as not set up, so the next Loaded redoes the setup;
            // ResetPage(true) sets up at once and leaves the flag false.
            bFirstLaunch = !AUpdateNow;
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            // AID is not used: any change in the group re-reads every control.
            if (AGroupID == MeltazoGroupID.Advance && !bFirstLaunch)
                UpdateControls();
        }

        private void AdvanceFeaturesPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        private void InitializePage()
        {
            foreach (KeyValuePair<CheckBox, MeltazoControlID> Switch in Switches)
                MeltazoUtil.ValidateControl(Switch.Value, Switch.Key);
            MeltazoUtil.ValidateControl(MeltazoControlID.AdvSpdifOutSource, spnlSpdifOut);
            MeltazoUtil.ValidateControl(MeltazoControlID.AdvSaveHWProfileTHX, spnlHWProfileTHX);
            UpdateControls();
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            foreach (KeyValuePair<CheckBox, MeltazoControlID> Switch in Switches)
            {
                // USB power overdrive is a mode (0/1), the others on/off switches
                uint Mode;
                // A failed read unchecks the box, because && short-circuits to false before Mode
                // is tested.
                if (Switch.Value == MeltazoControlID.AdvUSBPowerOverdrive)
                    Switch.Key.IsChecked = MalCtrl.GetParamInt(Switch.Value, out Mode) && Mode != 0;
                else
                    MeltazoUtil.UpdateCheckboxValue(Switch.Value, Switch.Key);
            }
            uint Source;
            if (MalCtrl.GetParamInt(MeltazoControlID.AdvSpdifOutSource, out Source))
                cboxSpdifOut.SelectedIndex = (int)Source;
            stProfileEfxParamData Saved = new stProfileEfxParamData();
            // Load is enabled only when the query succeeds and the device marks the saved data
            // valid.
            btnLoadHWProfileTHX.IsEnabled = MalCtrl.GetProfileEfxParamData(MeltazoControlID.AdvSaveHWProfileTHXValid, ref Saved) && Saved.bIsValid;
            bUpdateUI = false;
        }

        private void ckboxSwitch_Click(object sender, RoutedEventArgs e)
        {
            CheckBox Switch = (CheckBox)sender;
            // Writes mirror UpdateControls: power overdrive as 1 or 0, every other switch as a
            // bool.
            if (Switches[Switch] == MeltazoControlID.AdvUSBPowerOverdrive)
                MalCtrl.SetParamInt(Switches[Switch], Switch.IsChecked == true ? 1u : 0u);
            else
                MalCtrl.SetParamBool(Switches[Switch], Switch.IsChecked == true);
        }

        private void cboxSpdifOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; it is skipped because the cast would
            // wrap to 4294967295.
            if (!bUpdateUI && cboxSpdifOut.SelectedIndex >= 0)
                MalCtrl.SetParamInt(MeltazoControlID.AdvSpdifOutSource, (uint)cboxSpdifOut.SelectedIndex);
        }

        private void btnSaveHWProfileTHX_Click(object sender, RoutedEventArgs e)
        {
            // When the save fails the method returns at once: no dialog and no refresh.
            if (!MalCtrl.SetParamInt(MeltazoControlID.AdvSaveHWProfileTHX, 0)) return;

            stProfileEfxParamData Effects = new stProfileEfxParamData();
            if (MalCtrl.GetProfileEfxParamData(MeltazoControlID.AdvQueryHWProfileTHX, ref Effects))
            {
                ExportToDeviceDialog Dialog = new ExportToDeviceDialog();
                Dialog.Owner = Application.Current.MainWindow;
                Dialog.ShowDialogWith(Effects.ProfileEfx);
            }
            // Runs whether or not the query succeeded, so the Load button reflects the profile
            // that was just saved.
            UpdateControls();
        }

        private void btnLoadHWProfileTHX_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamInt(MeltazoControlID.AdvLoadHWProfileTHX, 0);
        }
    }
}
