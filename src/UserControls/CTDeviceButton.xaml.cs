using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// The device's button at the top of the second generation's side panel: it shows the device's
    /// logo and opens the product page.
    /// </summary>
    public partial class CTDeviceButton : UserControl
    {
        public event RoutedEventHandler DeviceButtonClick;

        public CTDeviceButton()
        {
            InitializeComponent();
        }

        public ImageSource DeviceLogo
        {
            get { return imgDeviceLogo.Source; }
            set { imgDeviceLogo.Source = value; }
        }

        public bool CurrentSelected
        {
            get { return btnDevice.IsChecked == true; }
            set { btnDevice.IsChecked = value; }
        }

        private void btnDevice_Click(object sender, RoutedEventArgs e)
        {
            // The selection is MainWindow's to set (SelectProductPage)
            btnDevice.IsChecked = !btnDevice.IsChecked;
            if (DeviceButtonClick != null) DeviceButtonClick(this, e);
        }
    }
}
