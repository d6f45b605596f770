/*
 * Shows and hides a loading indicator by switching the control's visibility and starting or
 * stopping a storyboard found by key in its own resources. Showing makes the control visible
 * before the animation begins; hiding stops the animation before collapsing the control.
 */
namespace Meltazo
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Loading Control user control
    /// </summary>
    public partial class CTLoadingControl 
    {
        public void ShowAnimation()
        {
            this.Visibility = System.Windows.Visibility.Visible;

            // The storyboard is looked up on every call, so the key must match a resource loaded
            // by InitializeComponent.
            Storyboard storyboard = ((Storyboard)this.Resources["RotatingStoryboard"]);
            storyboard.Begin();            
        }

        public void HideAnimation()
        {
            Storyboard storyboard = ((Storyboard)this.Resources["RotatingStoryboard"]);
            storyboard.Stop();
            // Collapsed rather than Hidden, so the idle control takes no layout space.
            this.Visibility = System.Windows.Visibility.Collapsed;            
        }

        public CTLoadingControl()
        {
            InitializeComponent();
        }
    }
}
