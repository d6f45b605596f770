/*
 * Lists media player playback, progress and device-removal events, and the delegate through which
 * a listener receives each one.
 */
using System.Windows;
using CTLib;

namespace Meltazo
{
    public enum MalCTMediaPlayerEventType
    {
        PlaybackStarted,
        PlaybackStopped,
        PlaybackPaused,
        PlaybackCompleted,
        PlaybackProgress,
        AudioSessionDeviceRemoved,
        Unknown,
    }
    public delegate void MalCTMediaPlayerEventDelegate(MalCTMediaPlayerEventType eventType);
}
