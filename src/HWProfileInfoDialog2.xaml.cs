using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Meltazo
{
    /// <summary>
    /// Interaction logic for HWProfileInfoDialog2.xaml
    /// </summary>
    public partial class HWProfileInfoDialog2 : Window
    {
        public HWProfileInfoDialog2() {
            InitializeComponent();
        }

        public void ShowDialogWithInfo(uint AProfileIndex) {
            switch (AProfileIndex) {
                case 2:
                    rbtnInfoMusic.IsChecked = true;
                    break;
                case 1:
                    rbtnInfoMovie.IsChecked = true;
                    break;
                case 3:
                    rbtnInfoGame.IsChecked = true;
                    break;
            }
            ShowDialog();
        }

        private void HWProfileInfo2Window_Loaded(object sender, RoutedEventArgs e) {
            lblInfoMusic.Content = MeltazoHWProfileUtil.GetHWProfileName(2, 0).ToUpper();
            lblInfoMovie.Content = MeltazoHWProfileUtil.GetHWProfileName(1, 0).ToUpper();
            lblInfoGame.Content = MeltazoHWProfileUtil.GetHWProfileName(3, 0).ToUpper();
        }

        //Non-window-closing events
        private void gridHWProfileInfo_MouseDown(object sender, MouseButtonEventArgs e) {
            //Don't allow the dialog to close if clicked on contentgrid
            e.Handled = true;
        }

        //Window-closing events
        private void HWProfileInfo2Window_MouseDown(object sender, MouseButtonEventArgs e) {
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
