/*
 * Declares the callbacks for hot-key, endpoint and encoder status notifications, and the hot-key
 * tasks that turn scout mode on and off.
 */
using System;
using CTLib;
using System.Windows.Automation.Peers;
using System.Windows;

namespace Meltazo
{
    public delegate void HotKeyStatusChangedEventHandle(String AEndpointID);
    public delegate void ActivePlaybackEndpointChangedNotify();
    public delegate void RecordingEndpointChangedNotify(String AEndpointID);
    public delegate void EncoderStatusChangedEventHandle();

    public enum HotKeyTask : uint
    {
        ScoutModeOn = 1,
        ScoutModeOff = 2
    }
}
