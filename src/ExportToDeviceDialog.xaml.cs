/*
 * Shows a modal export dialog in which each feature label is visible or collapsed depending on
 * bits in a flag value. The user closes it with the OK button and can drag it by a grid. Callers
 * should use ShowDialogWith so that visibility is set before the dialog opens.
 */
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

        /// <summary>
        /// Visibility must be applied before ShowDialog, because ShowDialog blocks until the window
        /// closes and any later change would come too late.
        /// </summary>
        public void ShowDialogWith(uint AProfileEfx) {
            HideFeautureCheckbox(AProfileEfx);
            ShowDialog();
        }

        private Visibility GetHWProfileTHXVisibility(uint AHWProfileEfx, uint AFeature) {
            // A label shows only when every bit of AFeature is set in the flags: flags 0b0110 with
            // feature 0b0100 gives 0b0100, so Visible, while feature 0b1000 gives 0, so Collapsed.
            return (AHWProfileEfx & AFeature) == AFeature ? Visibility.Visible : Visibility.Collapsed;
        }

        //Hide feature defined in efx flag
        public void HideFeautureCheckbox(uint AProfileEfx) {
            lblExpSurround.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_CMSS3D);
            lblExpCrystalizer.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_CRYSTALIZER);
            lblExpBass.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_XBASS);
            lblExpSmartVolume.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_SVM);
            lblExpDialogPlus.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_DIALOG_PLUS);
            lblExpBassMgt.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_BASS_MANAGEMENT);
            lblExpEqualizer.Visibility = GetHWProfileTHXVisibility(AProfileEfx, CTSoundCoreConst.THX_HW_PROFILE_GRAPHIC_EQ);
        }

        private void btnExportOK_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Only a single click starts a drag, so double clicks pass through without moving the
            // window.
            if (e.ClickCount < 2)
                DragWindow(sender, e);
        }

        private void DragWindow(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
