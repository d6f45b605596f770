// Stand-in for CTMFSessControl, the maker's media-session library that plays a sound file on an
// audio endpoint (the speaker test). It plays nothing: a file that exists starts a session that
// ends at once, and each step is reported to the registered callback, on the caller's
// synchronization context (the UI thread) when there is one.
using System;
using System.IO;
using System.Threading;

namespace Meltazo
{
    public class CTMFSessControl
    {
        private PFNCTMFSESSIONPROC Callback;
        private SynchronizationContext Context;
        private string EndpointID = "";
        private bool Playing;

        public bool CTMFHasInitialize() => Callback != null;

        public bool CTMFSessInitialize(IntPtr AWindowHandle, string AEndpointID, PFNCTMFSESSIONPROC ACallback)
        {
            if (ACallback == null || string.IsNullOrEmpty(AEndpointID))
                return false;
            Callback = ACallback;
            EndpointID = AEndpointID;
            Context = SynchronizationContext.Current;
            return true;
        }

        public void CTMFSetEndpointID(string AEndpointID)
        {
            if (Playing && AEndpointID != EndpointID)
                Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MEAudioSessionDeviceRemoved);
            EndpointID = AEndpointID;
        }

        public bool CTMFPlayFile(string AFile)
        {
            if (!CTMFHasInitialize() || !File.Exists(AFile))
                return false;
            Playing = true;
            Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted);
            Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded);
            return true;
        }

        public void CTMFStop()
        {
            if (Playing)
                Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped);
        }

        public void CTMFSessRelease()
        {
            Callback = null;
            Playing = false;
        }

        private void Report(CTMFSESSIONPROCMSG AMessage)
        {
            PFNCTMFSESSIONPROC callback = Callback;
            if (callback == null)
                return;
            if (AMessage != CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted)
                Playing = false;
            if (Context != null)
                Context.Post(_ => callback(AMessage, 0, 0), null);
            else
                callback(AMessage, 0, 0);
        }
    }
}
