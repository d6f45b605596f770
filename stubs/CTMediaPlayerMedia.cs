// The types of the maker's media-session library (CTMF), moved here from src/Source so that its
// stand-in, CTMFSessControl.cs, can use them.
using System;

namespace Meltazo
{
    public enum CTMFPLAYERSTATE
    {	
        CTMFPLAYERSTATE_Closed = 0,	
        CTMFPLAYERSTATE_Ready,	
        CTMFPLAYERSTATE_OpenPending,	
        CTMFPLAYERSTATE_Started,	
        CTMFPLAYERSTATE_Paused,	
        CTMFPLAYERSTATE_Stopped,	
        CTMFPLAYERSTATE_Closing
    } 

    public delegate int PFNCTMFSESSIONPROC(CTMFSESSIONPROCMSG msgCTMFSessionProc, int lParam, int lparamUserData);

    public enum CTMFSESSIONPROCMSG : uint
    {
        CTMFSESSIONPROCMSG_MESessionStarted,
        CTMFSESSIONPROCMSG_MESessionEnded,
        CTMFSESSIONPROCMSG_MESessionPaused,
        CTMFSESSIONPROCMSG_MESessionStopped,
        CTMFSESSIONPROCMSG_MESessionClosed,
        CTMFSESSIONPROCMSG_MEAudioSessionVolumeChanged,
        CTMFSESSIONPROCMSG_MEAudioSessionDeviceRemoved,
        CTMFSESSIONPROCMSG_Unknown = UInt32.MaxValue,
    }
}
