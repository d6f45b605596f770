using System.Windows;
using System.Windows.Input;


namespace Meltazo
{
    /// <summary>
    /// Interaction logic for ExportToDeviceDialog.xaml
    /// </summary>
    public partial class ExportToDeviceDialog : Window
    {
        public ExportToDeviceDialog() {
            InitializeComponent();
        }

        public void ShowDialogWith(uint AProfileEfx) {
            HideFeautureCheckbox(AProfileEfx);
            ShowDialog();
        }

        private Visibility GetHWProfileTHXVisibility(uint AHWProfileEfx, uint AFeature) {
            return (AHWProfileEfx & AFeature) == AFeature ? Visibility.Visible : Visibility.Collapsed;
        }

        //Hide feature defined in efx flag
        public void HideFeautureCheckbox(uint AProfileEfx) {
            lblExpSurround.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x1);
            lblExpCrystalizer.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x8);
            lblExpBass.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x20);
            lblExpSmartVolume.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x4);
            lblExpDialogPlus.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x2);
            lblExpBassMgt.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x40);
            lblExpEqualizer.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 0x10);
        }

        private void btnExportOK_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (e.ClickCount < 2)
                DragWindow(sender, e);
        }

        private void DragWindow(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
