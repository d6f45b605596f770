using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// A side-panel button of the second UI generation: it opens its feature page (FeaturesID) and
    /// shows the name and avatar of the hardware profile in use. SettingsSelected marks the group
    /// whose feature list is open.
    /// </summary>
    public partial class CTProfileButton : UserControl
    {
        public event RoutedEventHandler Click;
        public event CTProfileButtonSelectionChangedEventHandler SettingsSelectionChanged;

        private bool _settingsselected = false;

        public CTProfileButton()
        {
            InitializeComponent();
        }

        public MeltazoFeaturesID FeaturesID { get; set; }

        public bool CurrentSelected
        {
            get { return btnMain.IsChecked == true; }
            set { btnMain.IsChecked = value; }
        }

        public bool SettingsSelected
        {
            get { return _settingsselected; }
            set
            {
                if (_settingsselected == value) return;
                _settingsselected = value;
                if (SettingsSelectionChanged != null) SettingsSelectionChanged(this);
            }
        }

        public string ProfileSubTitle
        {
            get { return tblkSubTitle.Text; }
            set { tblkSubTitle.Text = value; }
        }

        public ImageSource ProfileAvatar
        {
            get { return imgAvatar.Source; }
            set { imgAvatar.Source = value; }
        }

        private void btnMain_Click(object sender, RoutedEventArgs e)
        {
            // The selection is MainWindow's to set (SelectMainButton)
            btnMain.IsChecked = !btnMain.IsChecked;
            if (Click != null) Click(this, e);
        }
    }
}
