using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The user's options: whether the program runs at startup (the DoNotRunAtStartup value that
    /// MainWindow reads from the registry).
    /// </summary>
    public partial class OptionDialog : Window
    {
        private const string RegKeyDoNotRunAtStartup = "DoNotRunAtStartup";

        public OptionDialog()
        {
            InitializeComponent();
        }

        private void OptionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Title = App.AppTitle;
            ckboxRunAtStartup.IsChecked = Meltazo.MainWindow.CheckDoNotRunAtStartupFromRegistry() != "1";
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            MeltazoUtil.SetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, ckboxRunAtStartup.IsChecked == true ? "0" : "1");
            DialogResult = true;
        }
    }
}
