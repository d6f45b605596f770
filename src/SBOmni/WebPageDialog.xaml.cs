namespace Meltazo {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows.Input;
    using System.Diagnostics;   //for Process
    using CTSoundCore;


    public partial class WebPageDialog : Window {

        private string WebSite;

        public WebPageDialog(string AStrWeb) {

            this.InitializeComponent();
            WebSite = AStrWeb;
            // Lets any Close command source in the window's markup close it.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close,
                            (sender, args) => Close()));
        }

        private void thbLeft_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltLeft(e.HorizontalChange);
        }

        private void thbTop_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltTop(e.VerticalChange);
        }

        private void thbRight_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltRight(e.HorizontalChange);
        }

        private void thbBottom_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltBottom(e.VerticalChange);
        }

        /// <summary>
        /// Each axis is checked on its own, so one can be applied while the other is rejected.
        /// </summary>
        private void thbLeftTop_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltLeft(e.HorizontalChange);
            DragDeltTop(e.VerticalChange);
        }

        private void thbRightTop_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltRight(e.HorizontalChange);
            DragDeltTop(e.VerticalChange);
        }

        private void thbRightBottom_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltRight(e.HorizontalChange);
            DragDeltBottom(e.VerticalChange);
        }

        private void thbLeftBottom_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            DragDeltLeft(e.HorizontalChange);
            DragDeltBottom(e.VerticalChange);
        }

        /// <summary>
        /// Moves the left edge and shrinks by the same amount so the right edge stays put.
        /// ActualWidth is used because Width can be NaN when sized automatically. A drag that would
        /// reach MinWidth is ignored, not clamped: at width 400 and MinWidth 200, +150 gives 250,
        /// while +250 leaves the window unchanged.
        /// </summary>
        private void DragDeltLeft(double AHorizontalChange) {

            if (this.ActualWidth - AHorizontalChange > this.MinWidth) {
                this.Left = this.Left + AHorizontalChange;
                this.Width = this.ActualWidth - AHorizontalChange;
            }
        }

        private void DragDeltRight(double AHorizontalChange) {

            if (this.ActualWidth + AHorizontalChange > this.MinWidth) {
                this.Width = this.ActualWidth + AHorizontalChange;
            }
        }

        /// <summary>
        /// Same rule as DragDeltLeft on the vertical axis: the top edge moves and the bottom edge
        /// stays.
        /// </summary>
        private void DragDeltTop(double AVerticalChange) {

            if (this.ActualHeight - AVerticalChange > this.MinHeight) {
                this.Top = this.Top + AVerticalChange;
                this.Height = this.ActualHeight - AVerticalChange;
            }
        }

        private void DragDeltBottom(double AVerticalChange) {

            if (this.ActualHeight + AVerticalChange > this.MinHeight) {
                this.Height = this.ActualHeight + AVerticalChange;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Quote from MSDN
            //Important Do not set Height and Width to their maximum values
            //in order to bring the window into full screen mode.
            //For a Window, the Width and Height values fill the entire content area,
            //leaving no room for such things as a title bar or resize border.
            //If you attempt to set Height and Width to their maximum values,
            //the Window will fill the entire display, but will not contain a title bar
            //or a resize border, and there will be no way for the user
            //to resize or move the Window.  
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            this.MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;

            WebBrowserWnd WebBrowserWindow = new WebBrowserWnd(bdrWebBrowser);
            System.Windows.Controls.WebBrowser wb1 = WebBrowserWindow.WebBrowser;

            // The Uri constructor throws if WebSite is null or not an absolute address.
            wb1.Navigate(new System.Uri(WebSite));
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e) {
            this.WindowState = WindowState.Minimized;
        }

        private void btnMixmize_Click(object sender, RoutedEventArgs e) {
            RestoreWindow();
        }

        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // A double click toggles maximize; a single press starts a window drag.
            if (e.ClickCount > 1) {
                RestoreWindow();
            }
            else
                this.DragMove();
        }

        /// <summary>
        /// Toggles: any state other than Maximized, including Minimized, goes to Maximized.
        /// </summary>
        private void RestoreWindow() {
            if (this.WindowState == WindowState.Maximized)
                this.WindowState = WindowState.Normal;
            else {
                this.WindowState = WindowState.Maximized;
            }
        }


    }
}
