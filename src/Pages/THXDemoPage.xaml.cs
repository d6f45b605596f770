/*
 * Plays the demo video through the program's shared media player window. The Play button is
 * enabled only if the file exists when the page is built. Play registers the page's callback, sets
 * the endpoint, opens the file, places the player over gridDemo and starts it. The callback then
 * shows the window and swaps the button states. Leaving the page stops the player, unregisters the
 * callback and hides the window.
 */
using System;
using System.IO;
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The THX demo: plays the demo video (Demo.wmv beside the exe) in the program's media player over
    /// the page, on the playback endpoint.
    /// </summary>
    public partial class THXDemoPage : MeltazoPage
    {
        /// <summary>
        /// Resolved against the application's base directory, not the working directory.
        /// </summary>
        private readonly string DemoFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Demo.wmv");
        private CTAudioLibrary AudioLibrary;
        private MalCTMediaPlayerEventDelegate MediaPlayerCallback;

        public THXDemoPage(CTAudioLibrary AudioLib)
        {
            InitializeComponent();
            AudioLibrary = AudioLib;
            // One delegate instance is kept for both registering and unregistering.
            MediaPlayerCallback = new MalCTMediaPlayerEventDelegate(OnMediaPlayerEvent);
            btnPlay.IsEnabled = File.Exists(DemoFilename);
        }

        public void StopActivities()
        {
            CTMediaPlayerWindow Player = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if (Player != null) Player.Stop();
        }

        /// <summary>Leaving the page stops the video and takes the player off the page, as THXTruStudioProPage does.</summary>
        private void THXDemoPage_Unloaded(object sender, RoutedEventArgs e)
        {
            CTMediaPlayerWindow Player = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if (Player == null) return;
            Player.Stop();
            Player.UnRegisterCTMediaPlayerCallback(MediaPlayerCallback);
            Player.Hide();
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            CTMediaPlayerWindow Player = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            // Nothing plays if CTSingleMediaPlayerMgr has not created the window yet.
            if (Player == null) return;

            // Unregistering first keeps repeated clicks from adding the handler twice.
            Player.UnRegisterCTMediaPlayerCallback(MediaPlayerCallback);
            Player.RegisterCTMediaPlayerCallback(MediaPlayerCallback);
            Player.SetEndpointID(AudioLibrary.PlaybackEndpointID);
            Player.OpenURL(DemoFilename);
            // Gives gridDemo's top-left corner in main-window coordinates, which the player adds
            // to its owner's position. For example, a grid at (200,80) in an owner at (100,50)
            // puts the player at (300,130).
            Point Start = gridDemo.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
            Player.SetPlayerRelativePoint(Start.X, Start.Y);
            Player.SetPlayerSize(gridDemo.ActualWidth, gridDemo.ActualHeight);
            Player.Play();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            StopActivities();
        }

        private void OnMediaPlayerEvent(MalCTMediaPlayerEventType AEventType)
        {
            // Every other event counts as not playing, which re-enables Play: stopped, completed,
            // paused or device removed.
            bool Playing = AEventType == MalCTMediaPlayerEventType.PlaybackStarted;
            if (Playing) CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow().Show();
            btnPlay.IsEnabled = !Playing;
            btnStop.IsEnabled = Playing || AEventType == MalCTMediaPlayerEventType.PlaybackPaused; // paused, the player is still active
        }
    }
}
