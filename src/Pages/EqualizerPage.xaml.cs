/*
 * Keeps the equalizer controls in step with the device values read and written through
 * MeltazoControl. The page sets itself up lazily: the first Loaded event, or ResetPage(true),
 * builds the switch, the eleven sliders and the preset list, and then UpdateControls reads the
 * current values back. bUpdateUI stays true while code sets control values, so the change handlers
 * do not send those values back to the device. UpdateFeature does nothing until the first set-up,
 * and it rebuilds the preset list when a preset was saved or removed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The graphic equalizer: its switch, pre-amp and ten bands, and its presets, which the user can
    /// select, save (as custom presets) and delete.
    /// </summary>
    public partial class EqualizerPage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        /// <summary>
        /// True until the page has been set up. While it is true, UpdateFeature ignores
        /// notifications, and the next Loaded event runs InitializePage.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set while code fills or updates controls, so the value and selection handlers skip
        /// writing to the device.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// Maps each slider to its control ID. The constructor fills it, and one handler serves all
        /// the sliders through it.
        /// </summary>
        private readonly Dictionary<CTSlider, MeltazoControlID> Sliders = new Dictionary<CTSlider, MeltazoControlID>();

        public EqualizerPage(MeltazoControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
            // The IDs are taken as consecutive from EqualizerPreamp. sldrPreamp gets
            // EqualizerPreamp + 0, sldrBand1 gets + 1, and so on up to sldrBand10 at + 10, so this
            // order must match the order of the IDs.
            CTSlider[] Bands = { sldrPreamp, sldrBand1, sldrBand2, sldrBand3, sldrBand4, sldrBand5, sldrBand6, sldrBand7, sldrBand8, sldrBand9, sldrBand10 };
            for (int i = 0; i < Bands.Length; i++)
                Sliders[Bands[i]] = MeltazoControlID.EqualizerPreamp + i;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // With false, the page is marked as not set up, so the next Loaded event builds it.
            // With true, it is rebuilt now and stays marked as set up.
            bFirstLaunch = !AUpdateNow;
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MeltazoGroupID.Equalizer || bFirstLaunch) return;
            // Saving or removing changes the set of presets, so the combo box is rebuilt before
            // UpdateControls looks up the active preset again.
            if (AID == MeltazoControlID.EqualizerSavePreset || AID == MeltazoControlID.EqualizerRemovePreset)
                InitializePresets();
            UpdateControls();
        }

        private void EqualizerPage_Loaded(object sender, RoutedEventArgs e)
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
            MeltazoUtil.ValidateControl(MeltazoControlID.EqualizerEnable, ckboxEQ);
            foreach (KeyValuePair<CTSlider, MeltazoControlID> Slider in Sliders)
                MeltazoUtil.InitializeSlider(Slider.Value, Slider.Key);
            InitializePresets();
            // The flag is cleared before UpdateControls, which sets and clears it itself.
            bUpdateUI = false;
            UpdateControls();
        }

        private void InitializePresets()
        {
            bUpdateUI = true;
            // Cleared first so that repeated rebuilds do not duplicate entries.
            cboxEQPreset.Items.Clear();
            List<stEnumPresetData> PresetList = new List<stEnumPresetData>();
            if (MalCtrl.GetPresetList(MeltazoControlID.EqualizerEnumPreset, PresetList))
            {
                foreach (stEnumPresetData Preset in PresetList)
                {
                    // Any type other than standard counts as custom and gets the custom text
                    // color. UpdateControls later uses that color to decide whether Delete is
                    // enabled.
                    bool Custom = Preset.presetInfo.presetType != etPresetType.ePresetType_Standard;
                    cboxEQPreset.Items.Add(new ComboBoxItem
                    {
                        Content = Util.ConvertToUnicodeString(Preset.presetInfo.presetName),
                        Tag = Preset.presetInfo.presetId,
                        Foreground = Custom ? MeltazoUtil.GetCustomPresetTextColor() : MeltazoUtil.GetStandardPresetTextColor()
                    });
                }
            }
            bool HasPresets = cboxEQPreset.Items.Count > 0;
            // When the list call fails or returns nothing, the combo box and both buttons are
            // collapsed together.
            cboxEQPreset.Visibility = btnEQSave.Visibility = btnEQDelete.Visibility = HasPresets ? Visibility.Visible : Visibility.Collapsed;
            bUpdateUI = false;
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.EqualizerEnable, ckboxEQ);
            foreach (KeyValuePair<CTSlider, MeltazoControlID> Slider in Sliders)
            {
                double Value;
                if (MalCtrl.GetParamDouble(Slider.Value, out Value))
                    Slider.Key.Value = Value;
                // Each slider is enabled only while the switch is checked. A failed read leaves
                // the slider's value as it was, but still sets its enabled state.
                Slider.Key.IsEnabled = ckboxEQ.IsChecked == true;
            }
            uint PresetID;
            // The selection is cleared first, so it stays empty when no item matches the active
            // preset or the read fails.
            cboxEQPreset.SelectedIndex = -1;
            if (MalCtrl.GetActivePreset(MeltazoControlID.EqualizerActivePreset, out PresetID))
            {
                foreach (ComboBoxItem Item in cboxEQPreset.Items)
                    if ((int)Item.Tag == PresetID) cboxEQPreset.SelectedItem = Item;
            }
            // Delete is enabled only for a selected item drawn in the custom color, that is, a
            // non-standard preset.
            btnEQDelete.IsEnabled = cboxEQPreset.SelectedItem != null && ((ComboBoxItem)cboxEQPreset.SelectedItem).Foreground == MeltazoUtil.GetCustomPresetTextColor();
            bUpdateUI = false;
        }

        private void ckboxEQ_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MeltazoControlID.EqualizerEnable, ckboxEQ.IsChecked == true);
            // Re-reads every value after the switch changes, which also turns the sliders on or
            // off.
            UpdateControls();
        }

        private void sldrEQ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skipped while bUpdateUI is set, so values loaded from the device are not written
            // back.
            if (!bUpdateUI) MalCtrl.SetParamDouble(Sliders[(CTSlider)sender], ((CTSlider)sender).Value);
        }

        private void cboxEQPreset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections made by UpdateControls or InitializePresets, and a cleared
            // selection.
            if (bUpdateUI || cboxEQPreset.SelectedItem == null) return;
            MalCtrl.SetActivePreset(MeltazoControlID.EqualizerActivePreset, (uint)(int)((ComboBoxItem)cboxEQPreset.SelectedItem).Tag);
            UpdateControls();
        }

        private void btnEQSave_Click(object sender, RoutedEventArgs e)
        {
            // The name dialog is placed at the page's top-left corner in screen coordinates.
            Point Position = PointToScreen(new Point(0, 0));
            string Name = "";
            // SavePreset runs only when the name dialog returns true. The list and controls are
            // refreshed in either case.
            if (MeltazoUtil.GetPresetSaveName(Position.X, Position.Y, MeltazoControl.MaxPresetChars, MeltazoUtil.InvalidNameChars, ref Name))
                MalCtrl.SavePreset(MeltazoControlID.EqualizerSavePreset, Name);
            InitializePresets();
            UpdateControls();
        }

        private void btnEQDelete_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem Item = cboxEQPreset.SelectedItem as ComboBoxItem;
            if (Item == null) return;
            // The resource format string gets the item's name. The preset is removed only on Yes.
            if (MessageBox.Show(string.Format(MeltazoUtil.GetResourceString("resStrAreYouSure"), Item.Content), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                MalCtrl.RemovePreset(MeltazoControlID.EqualizerRemovePreset, (int)Item.Tag);
            InitializePresets();
            UpdateControls();
        }
    }
}
