/*
 * Shows the device's logo, names and battery, read from CTAudioLibrary whenever the page loads or
 * is reset with true. Afterwards, only Battery notifications update it, and they touch only the
 * battery control.
 */
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The device page of the second UI generation: the device's logo, its endpoint and adapter
    /// names, and its battery where it has one.
    /// </summary>
    public partial class ProductPage : MeltazoPage
    {
        private CTAudioLibrary AudioLibrary;

        public ProductPage(CTAudioLibrary AudioLib)
        {
            InitializeComponent();
            AudioLibrary = AudioLib;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow) UpdateDeviceInfo();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID == MeltazoGroupID.Battery)
                ctrlBattery.Visibility = MeltazoUtil.UpdateBattery(ctrlBattery) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ProductPage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDeviceInfo();
        }

        private void UpdateDeviceInfo()
        {
            // The logo is chosen by hardware ID, and the name comes from the playback endpoint.
            imgDeviceLogo.Source = ProductInfo.GetDeviceLogo(AudioLibrary.HardwareID);
            tblkDeviceName.Text = MalLgcyLib.GetEndpointName(AudioLibrary.PlaybackEndpointID);
            tblkAdapterName.Text = AudioLibrary.AdapterName;
            ctrlBattery.Visibility = MeltazoUtil.UpdateBattery(ctrlBattery) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
