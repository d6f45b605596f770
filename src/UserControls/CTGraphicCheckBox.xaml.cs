using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// A check box that can show the product's logo beside it (the noise reduction of some products).
    /// </summary>
    public partial class CTGraphicCheckBox : CheckBox
    {
        public event RoutedEventHandler CheckBoxClick;

        public CTGraphicCheckBox()
        {
            InitializeComponent();
        }

        public bool CheckBoxLogoIsVisible
        {
            get { return imgLogo.Visibility == Visibility.Visible; }
            set { imgLogo.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (CheckBoxClick != null) CheckBoxClick(this, e);
        }
    }
}
