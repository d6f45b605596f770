/*
 * Raises its own ValueChanged, MuteButtonClick and SettingsButtonClick events with the strip
 * itself as sender, so one handler can serve many strips and read each strip's endpoint ID, type
 * and flags. The endpoint properties are plain storage that the strip never reads. Its own visuals
 * follow only the title, subtitle, volume, mute, selection and settings button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// One mixer strip: the master volume (0 to 1) and mute of an endpoint, or of the monitoring of an
    /// audio input, with its settings button. What the endpoint supports (balance, mic boost, AGC,
    /// device retask, listening) starts as "to be checked" and is settled by CTAudioMixerMgr and MixerPage.
    /// </summary>
    public partial class CTMixerControl : UserControl
    {
        /// <summary>
        /// Whether the strip stands for a playback endpoint, a recording endpoint, or the
        /// monitoring volume of an audio input.
        /// </summary>
        public enum CTMixerControlType
        {
            CTMixerPlayback,
            CTMixerRecording,
            CTMixerOutVolOfAudioInput
        }

        public enum CTMixerSupportFlag
        {
            CTMixerNotSupported,
            CTMixerSupported
        }

        /// <summary>
        /// How listening to the device is done, if at all; a new strip assumes hardware monitoring.
        /// </summary>
        public enum CTMixerListenToDeviceFlag
        {
            CTMixerNotSupported,
            CTMixerHardwareMonitoring,
            CTMixerSoundcoreMonitoring,
            CTMixerSoftwareMonitoring
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
        public event RoutedEventHandler MuteButtonClick;
        public event RoutedEventHandler SettingsButtonClick;

        public CTMixerControlType MixerControlType { get; set; }
        public string MixerEndpointID { get; set; } = "";
        public int MixerEndpointType { get; set; }
        public IntPtr MonitoringHandle { get; set; }
        public MeltazoControlID MalControlID { get; set; } = MeltazoControlID.Invalid;
        /// <summary>
        /// Every support flag starts as Supported until the page or manager sets it otherwise.
        /// </summary>
        public CTMixerSupportFlag MixerBalance { get; set; } = CTMixerSupportFlag.CTMixerSupported;
        public CTMixerSupportFlag MixerMicBoost { get; set; } = CTMixerSupportFlag.CTMixerSupported;
        public CTMixerSupportFlag MixerMicAGC { get; set; } = CTMixerSupportFlag.CTMixerSupported;
        public CTMixerSupportFlag MixerDeviceRetask { get; set; } = CTMixerSupportFlag.CTMixerSupported;
        public CTMixerListenToDeviceFlag MixerListenToDevice { get; set; } = CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring;

        public CTMixerControl()
        {
            InitializeComponent();
            // Goes through the setter so the border gets its transparent brush from the start.
            IsMixerSelected = false;
        }

        public string MixerTitle
        {
            get { return tblkTitle.Text; }
            set { tblkTitle.Text = value; }
        }

        public string MixerSubTitle
        {
            get { return tblkSubTitle.Text; }
            set { tblkSubTitle.Text = value; }
        }

        public double MasterVolume
        {
            get { return sldrVolume.Value; }
            set { sldrVolume.Value = value; }
        }

        public bool IsMute
        {
            get { return btnMute.IsChecked == true; }
            set { btnMute.IsChecked = value; }
        }

        private bool _ismixerselected;

        public bool IsMixerSelected
        {
            get { return _ismixerselected; }
            set
            {
                _ismixerselected = value;
                bdrSelected.BorderBrush = value ? SystemColors.HighlightBrush : Brushes.Transparent;
            }
        }

        public bool EnableMixerSettings
        {
            get { return btnSettings.Visibility == Visibility.Visible; }
            // Hidden rather than Collapsed, so the button keeps its space and the strip's layout
            // does not shift when it is toggled.
            set { btnSettings.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        private void sldrVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Setting MasterVolume from code also raises this event, because the slider fires
            // ValueChanged for any change of value.
            if (ValueChanged != null) ValueChanged(this, e);
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            if (MuteButtonClick != null) MuteButtonClick(this, e);
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            // The strip marks itself selected before the handlers run, so they find it selected;
            // nothing here clears the selection of other strips.
            IsMixerSelected = true;
            if (SettingsButtonClick != null) SettingsButtonClick(this, e);
        }
    }
}
