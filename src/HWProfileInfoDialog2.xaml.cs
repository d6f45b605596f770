/*
 * Shows a modal info dialog with one radio button per profile category and preselects the one
 * matching the given index. The label text is looked up when the window loads. A click anywhere on
 * the window closes it, except inside the content grid, whose handler marks the mouse event
 * handled so it does not bubble up to the window's closing handler.
 */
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
            // An index that matches none of Music, Movie or Gaming checks no radio button here, so
            // the buttons keep the state the XAML gave them.
            switch ((etProfileCategory)AProfileIndex) {
                case etProfileCategory.Music:
                    rbtnInfoMusic.IsChecked = true;
                    break;
                case etProfileCategory.Movie:
                    rbtnInfoMovie.IsChecked = true;
                    break;
                case etProfileCategory.Gaming:
                    rbtnInfoGame.IsChecked = true;
                    break;
            }
            ShowDialog();
        }

        private void HWProfileInfo2Window_Loaded(object sender, RoutedEventArgs e) {
            // Names are filled in on Loaded, which fires after ShowDialog starts but before the
            // window is shown, and each is displayed in upper case.
            lblInfoMusic.Content = MeltazoHWProfileUtil.GetHWProfileName((uint)etProfileCategory.Music, 0).ToUpper();
            lblInfoMovie.Content = MeltazoHWProfileUtil.GetHWProfileName((uint)etProfileCategory.Movie, 0).ToUpper();
            lblInfoGame.Content = MeltazoHWProfileUtil.GetHWProfileName((uint)etProfileCategory.Gaming, 0).ToUpper();
        }

        //Non-window-closing events
        private void gridHWProfileInfo_MouseDown(object sender, MouseButtonEventArgs e) {
            //Don't allow the dialog to close if clicked on contentgrid
            e.Handled = true;
        }

        //Window-closing events
        private void HWProfileInfo2Window_MouseDown(object sender, MouseButtonEventArgs e) {
            // This is reached only by clicks outside the content grid, since the grid marks its
            // own clicks handled.
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
