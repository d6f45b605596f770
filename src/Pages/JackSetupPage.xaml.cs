/*
 * Shows and sets the jack configuration through MeltazoControl. It is set up lazily like the other
 * pages: the first Loaded event, or ResetPage(true), fills the configuration list, then selects
 * the device's current values and lists the jacks. After that, each JackSetup notification
 * re-reads the selections and rebuilds the jack list. bUpdateUI keeps the selection handlers from
 * writing values that code has just set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CTSoundCore;

namespace Meltazo
{
    /// <summary>
    /// Jack setup: the device configuration of the jacks, the use of the line out, and the jacks with
    /// their place, kind and whether something is plugged in.
    /// </summary>
    public partial class JackSetupPage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        /// <summary>
        /// True until the page has been set up. While it is true, notifications are ignored and the
        /// next Loaded event sets the page up.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set while code changes selections, so the handlers do not write to the device.
        /// </summary>
        private bool bUpdateUI = false;

        public JackSetupPage(MeltazoControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // False marks the page for set-up on the next Loaded event. True sets it up now.
            bFirstLaunch = !AUpdateNow;
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID == MeltazoGroupID.JackSetup && !bFirstLaunch)
            {
                UpdateControls();
                // The jack list is rebuilt on every notification, because a plug-in or unplug
                // changes it.
                UpdateShowJackConfigDlg();
            }
        }

        /// <summary>Shows the jacks as they are now (after a jack is plugged in or out).</summary>
        public void UpdateShowJackConfigDlg()
        {
            // Cleared first so that a rebuild does not duplicate entries.
            lboxJacks.Items.Clear();
            List<JackStatus> Jacks = new List<JackStatus>();
            if (MalCtrl.GetJackInfoList(Jacks))
            {
                foreach (JackStatus Jack in Jacks)
                    lboxJacks.Items.Add(string.Format("{0} {1} {2}: {3}", Jack.Config.Location1, Jack.Config.DefDevice, Jack.Config.Color,
                        Jack.Connected ? MeltazoUtil.GetResourceString("resStrJackConnected") : MeltazoUtil.GetResourceString("resStrJackNotConnected")));
            }
            // Hidden when the read fails or there are no jacks.
            lboxJacks.Visibility = (lboxJacks.Items.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void JackSetupPage_Loaded(object sender, RoutedEventArgs e)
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
            cboxDeviceConfig.Items.Clear();
            List<stEnumDeviceConfigurationData> Configs = new List<stEnumDeviceConfigurationData>();
            if (MalCtrl.GetJackDeviceConfigList(MeltazoControlID.JackEnumDeviceConfig, Configs))
            {
                foreach (stEnumDeviceConfigurationData Config in Configs)
                    cboxDeviceConfig.Items.Add(new ComboBoxItem { Content = string.Format(MeltazoUtil.GetResourceString("resStrJackConfigNumber"), Config.jackUsageConfig + 1), Tag = Config.jackUsageConfig });
            }
            // The configuration panel is collapsed when the device offers no configurations.
            spnlDeviceConfig.Visibility = (cboxDeviceConfig.Items.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
            MeltazoUtil.ValidateControl(MeltazoControlID.JackLineOutConfig, spnlLineOut);
            // The flag is cleared before UpdateControls, which sets and clears it itself.
            bUpdateUI = false;
            UpdateControls();
            UpdateShowJackConfigDlg();
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            uint Value;
            if (MalCtrl.GetParamInt(MeltazoControlID.JackDeviceConfig, out Value))
            {
                // Selects the item whose Tag equals the device value. If none matches, or the read
                // fails, the previous selection stays.
                foreach (ComboBoxItem Item in cboxDeviceConfig.Items)
                    if ((uint)Item.Tag == Value) cboxDeviceConfig.SelectedItem = Item;
            }
            if (MalCtrl.GetParamInt(MeltazoControlID.JackLineOutConfig, out Value))
                cboxLineOut.SelectedIndex = (int)Value;
            bUpdateUI = false;
        }

        private void cboxDeviceConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections made by code and a cleared selection.
            if (bUpdateUI || cboxDeviceConfig.SelectedItem == null) return;
            MalCtrl.SetParamInt(MeltazoControlID.JackDeviceConfig, (uint)((ComboBoxItem)cboxDeviceConfig.SelectedItem).Tag);
        }

        private void cboxLineOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected. The index is written back as the value, mirroring
            // UpdateControls.
            if (bUpdateUI || cboxLineOut.SelectedIndex < 0) return;
            MalCtrl.SetParamInt(MeltazoControlID.JackLineOutConfig, (uint)cboxLineOut.SelectedIndex);
        }
    }
}
