using System;
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The single media player of the program (the THX demo video), a borderless window laid over an
    /// area of its owner. It follows the owner's position, and tells the registered callbacks when
    /// playback starts, pauses, stops or ends, and when its audio endpoint goes away.
    /// </summary>
    public static class CTSingleMediaPlayerMgr
    {
        private static CTMediaPlayerWindow MediaPlayerWindow = null;

        public static void CreateCTMediaPlayerWindow(Window AOwner)
        {
            if (MediaPlayerWindow != null) return;
            MediaPlayerWindow = new CTMediaPlayerWindow();
            MediaPlayerWindow.Owner = AOwner;
        }

        public static CTMediaPlayerWindow GetCTMediaPlayerWindow()
        {
            return MediaPlayerWindow;
        }

        public static void CloseCTMediaPlayerWindow()
        {
            if (MediaPlayerWindow == null) return;
            MediaPlayerWindow.Stop();
            MediaPlayerWindow.Close();
            MediaPlayerWindow = null;
        }

        public static void PauseAllCTMediaPlayers()
        {
            if (MediaPlayerWindow != null) MediaPlayerWindow.Pause();
        }

        public static void StopAllCTMediaPlayers()
        {
            if (MediaPlayerWindow != null) MediaPlayerWindow.Stop();
        }
    }

    public partial class CTMediaPlayerWindow : Window
    {
        private event MalCTMediaPlayerEventDelegate MediaPlayerEvent;
        private Point RelativePoint;
        private Size PlayerSize;
        private string EndpointID = "";

        public CTMediaPlayerWindow()
        {
            InitializeComponent();
        }

        /// <summary>True from Play until the playback stops or ends.</summary>
        public bool IsPlayerActive { get; private set; }

        public void RegisterCTMediaPlayerCallback(MalCTMediaPlayerEventDelegate ACallback)
        {
            MediaPlayerEvent += ACallback;
        }

        public void UnRegisterCTMediaPlayerCallback(MalCTMediaPlayerEventDelegate ACallback)
        {
            MediaPlayerEvent -= ACallback;
        }

        public void OpenURL(string AURL)
        {
            mediaPlayer.Source = new Uri(AURL, UriKind.RelativeOrAbsolute);
        }

        public void Play()
        {
            IsPlayerActive = true;
            mediaPlayer.Play();
            CallMediaPlayerEvent(MalCTMediaPlayerEventType.PlaybackStarted);
        }

        public void Pause()
        {
            if (!IsPlayerActive) return;
            mediaPlayer.Pause();
            CallMediaPlayerEvent(MalCTMediaPlayerEventType.PlaybackPaused);
        }

        public void Stop()
        {
            if (!IsPlayerActive) return;
            mediaPlayer.Stop();
            IsPlayerActive = false;
            Hide();
            CallMediaPlayerEvent(MalCTMediaPlayerEventType.PlaybackStopped);
        }

        /// <summary>The audio endpoint to play on. The playback started on another endpoint ends as
        /// when that endpoint is removed.</summary>
        public void SetEndpointID(string AEndpointID)
        {
            bool Changed = EndpointID != "" && EndpointID != AEndpointID;
            EndpointID = AEndpointID;
            if (Changed && IsPlayerActive)
            {
                Stop();
                CallMediaPlayerEvent(MalCTMediaPlayerEventType.AudioSessionDeviceRemoved);
            }
        }

        /// <summary>Where the player lies in its owner, from the owner's top left corner.</summary>
        public void SetPlayerRelativePoint(double AX, double AY)
        {
            RelativePoint = new Point(AX, AY);
            UpdatePosition();
        }

        public void SetPlayerSize(double AWidth, double AHeight)
        {
            PlayerSize = new Size(Math.Max(AWidth, 0), Math.Max(AHeight, 0));
            UpdatePosition();
        }

        public void UpdatePosition()
        {
            if (Owner == null) return;
            Left = Owner.Left + RelativePoint.X;
            Top = Owner.Top + RelativePoint.Y;
            Width = PlayerSize.Width;
            Height = PlayerSize.Height;
        }

        /// <summary>false shrinks the player to nothing while its owner is minimized; true gives it its size back.</summary>
        public void SetWindowSizeToZero(bool ARestoreSize)
        {
            if (ARestoreSize)
                UpdatePosition();
            else
                Width = Height = 0;
        }

        private void CallMediaPlayerEvent(MalCTMediaPlayerEventType AEventType)
        {
            if (MediaPlayerEvent != null) MediaPlayerEvent(AEventType);
        }

        private void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Stop();
            IsPlayerActive = false;
            Hide();
            CallMediaPlayerEvent(MalCTMediaPlayerEventType.PlaybackCompleted);
        }

        private void mediaPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Util.PrintDebug("Media player: " + e.ErrorException.Message);
            IsPlayerActive = false;
            Hide();
            CallMediaPlayerEvent(MalCTMediaPlayerEventType.PlaybackStopped);
        }
    }
}
