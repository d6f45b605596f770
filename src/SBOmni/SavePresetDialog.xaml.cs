using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Asks for the name of a preset or profile to save: not empty, and without the invalid characters.
    /// </summary>
    public partial class SavePresetDialog : Window
    {
        private readonly string InvalidChars;

        public SavePresetDialog(int AMaxLength, string AInvalidChars)
        {
            InitializeComponent();
            Title = App.AppTitle;
            tboxName.MaxLength = AMaxLength;
            InvalidChars = AInvalidChars;
            tboxName.Focus();
        }

        public string PresetName
        {
            get { return tboxName.Text.Trim(); }
        }

        private void tboxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnOK.IsEnabled = PresetName != "" && PresetName.IndexOfAny(InvalidChars.ToCharArray()) < 0;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
