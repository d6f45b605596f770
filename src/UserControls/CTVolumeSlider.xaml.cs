/*
 * Wraps a slider and a mute button, passing their changes on as this control's own events with
 * this control as sender.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The master volume (0 to 1) and mute of the playback endpoint.
    /// </summary>
    public partial class CTVolumeSlider : UserControl
    {
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
        public event RoutedEventHandler MuteButtonClick;

        public CTVolumeSlider()
        {
            InitializeComponent();
        }

        public double VolumeValue
        {
            get { return sldrVolume.Value; }
            set { sldrVolume.Value = value; }
        }

        public bool IsMute
        {
            // IsChecked is nullable, so an unset (null) state reads as not muted.
            get { return btnMute.IsChecked == true; }
            set { btnMute.IsChecked = value; }
        }

        private void sldrVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }

        /// <summary>
        /// Setting IsMute from code does not raise Click, so MuteButtonClick fires only for a real
        /// button press.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            if (MuteButtonClick != null) MuteButtonClick(this, e);
        }
    }
}
