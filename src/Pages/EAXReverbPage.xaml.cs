/*
 * Binds the EAX environment switch, level and EAX3 preset list to the device through
 * MeltazoControl. Setup waits for the first Loaded, or runs at once on ResetPage(true); it builds
 * the preset combo from the device's preset list and then reads the current values. Change notices
 * for the EAXReverb group re-read the switch, level and active preset, and bUpdateUI keeps values
 * read from the device from being sent back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// EAX effects: the environment reverb's switch and level, and its EAX3 presets.
    /// </summary>
    public partial class EAXReverbPage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        private bool bFirstLaunch = true;
        private bool bUpdateUI = false;

        public EAXReverbPage(MeltazoControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // ResetPage(false) defers the setup to the next Loaded; ResetPage(true) does it now.
            bFirstLaunch = !AUpdateNow;
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID == MeltazoGroupID.EAXReverb && !bFirstLaunch)
                UpdateControls();
        }

        private void EAXReverbPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        private void InitializePage()
        {
            bUpdateUI = true;
            MeltazoUtil.ValidateControl(MeltazoControlID.EAXEnvEnable, ckboxEAX);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EAXEnvValue, sldrEAXLevel);
            // Cleared first so that a second setup after ResetPage(true) rebuilds the list instead
            // of appending to it.
            cboxEAXPreset.Items.Clear();
            List<stEnumPresetData> PresetList = new List<stEnumPresetData>();
            if (MalCtrl.GetPresetList(MeltazoControlID.EAX3EnumPreset, PresetList))
            {
                foreach (stEnumPresetData Preset in PresetList)
                    cboxEAXPreset.Items.Add(new ComboBoxItem { Content = Util.ConvertToUnicodeString(Preset.presetInfo.presetName), Tag = Preset.presetInfo.presetId });
            }
            // The combo is hidden when the list cannot be read or holds no presets.
            cboxEAXPreset.Visibility = (cboxEAXPreset.Items.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
            bUpdateUI = false;
            UpdateControls();
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.EAXEnvEnable, ckboxEAX);
            double Level;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EAXEnvValue, out Level))
                sldrEAXLevel.Value = Level;
            uint PresetID;
            if (MalCtrl.GetActivePreset(MeltazoControlID.EAX3ActivePreset, out PresetID))
            {
                // Every item is checked; with no match the selection stays as it was, and with
                // repeated IDs the last match wins.
                foreach (ComboBoxItem Item in cboxEAXPreset.Items)
                    if ((int)Item.Tag == PresetID) cboxEAXPreset.SelectedItem = Item;
            }
            bUpdateUI = false;
        }

        private void ckboxEAX_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MeltazoControlID.EAXEnvEnable, ckboxEAX.IsChecked == true);
        }

        private void sldrEAXLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI) MalCtrl.SetParamDouble(MeltazoControlID.EAXEnvValue, sldrEAXLevel.Value);
        }

        private void cboxEAXPreset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null after the items are cleared or when nothing is chosen, and then
            // nothing is sent.
            if (bUpdateUI || cboxEAXPreset.SelectedItem == null) return;
            MalCtrl.SetActivePreset(MeltazoControlID.EAX3ActivePreset, (uint)(int)((ComboBoxItem)cboxEAXPreset.SelectedItem).Tag);
        }
    }
}
