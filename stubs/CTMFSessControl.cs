// Stand-in for CTMFSessControl, the maker's media-session library that plays a sound file on an
// audio endpoint (the speaker test). It plays nothing: a file that exists starts a session that
// lasts a moment (one second) and then ends; stopping it, or its endpoint going away, ends it at
// once. Each step is reported to the registered callback, on the caller's synchronization context
// (the UI thread) when there is one.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Meltazo
{
    public class CTMFSessControl
    {
        private const int SessionMilliseconds = 1000;

        private PFNCTMFSESSIONPROC Callback;
        private SynchronizationContext Context;
        private string EndpointID = "";
        private bool Playing;
        private int Session;   // the number of the latest session; only it can end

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
            if (AEndpointID != EndpointID)
                End(Session, CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MEAudioSessionDeviceRemoved);
            EndpointID = AEndpointID;
        }

        public bool CTMFPlayFile(string AFile)
        {
            if (!CTMFHasInitialize() || !File.Exists(AFile))
                return false;
            int session;
            lock (this)
            {
                session = ++Session;
                Playing = true;
            }
            Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted);
            Task.Delay(SessionMilliseconds).ContinueWith(_ => End(session, CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded));
            return true;
        }

        public void CTMFStop()
        {
            End(Session, CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped);
        }

        public void CTMFSessRelease()
        {
            lock (this)
            {
                Callback = null;
                Playing = false;
            }
        }

        /// <summary>Ends the session with the message, when it is the one playing.</summary>
        private void End(int ASession, CTMFSESSIONPROCMSG AMessage)
        {
            lock (this)
            {
                if (!Playing || ASession != Session)
                    return;
                Playing = false;
            }
            Report(AMessage);
        }

        private void Report(CTMFSESSIONPROCMSG AMessage)
        {
            PFNCTMFSESSIONPROC callback = Callback;
            if (callback == null)
                return;
            if (Context != null)
                Context.Post(_ => callback(AMessage, 0, 0), null);
            else
                callback(AMessage, 0, 0);
        }
    }
}
