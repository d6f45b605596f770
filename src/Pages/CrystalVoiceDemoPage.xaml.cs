using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The CrystalVoice demo: the user hears the microphone (with its CrystalVoice effects) through the
    /// playback endpoint, as in the mic test, while the button is down.
    /// </summary>
    public partial class CrystalVoiceDemoPage : MeltazoPage
    {
        private CTAudioLibrary AudioLibrary;

        public CrystalVoiceDemoPage(CTAudioLibrary AudioLib)
        {
            InitializeComponent();
            AudioLibrary = AudioLib;
        }

        private void tbtnListen_Click(object sender, RoutedEventArgs e)
        {
            if (tbtnListen.IsChecked == true)
                tbtnListen.IsChecked = AudioLibrary.StartMonitorAudioInputEndpoint(AudioLibrary.PlaybackEndpointID, AudioLibrary.RecordingEndpointID, 1.0f);
            else
                AudioLibrary.StopMonitorAudioInputEndpoint();
        }

        private void CrystalVoiceDemoPage_Unloaded(object sender, RoutedEventArgs e)
        {
            StopActivities();
        }

        /// <summary>Stops hearing the microphone.</summary>
        public void StopActivities()
        {
            if (tbtnListen.IsChecked != true) return;
            tbtnListen.IsChecked = false;
            AudioLibrary.StopMonitorAudioInputEndpoint();
        }
    }
}
