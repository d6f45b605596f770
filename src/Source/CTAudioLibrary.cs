/*
 * Wraps the endpoint library's calls in methods that turn its result codes into bool or return
 * plain values. It also keeps the state for two native callbacks: device notifications, and the
 * volume and mute of Windows' default playback endpoint. The library calls back through
 * OnDeviceNotify and OnPlaybackVolume, which copy the native data into managed structs and pass it
 * to the handlers that callers supplied. The IDs of Windows' default playback and recording
 * endpoints are read once when the object is built and kept current through the Update methods.
 * ShutDown removes the registrations and stops any monitoring.
 */
using System;
using System.Runtime.InteropServices;

namespace Meltazo
{
    /// <summary>
    /// The endpoints that the program drives, and their Windows-level controls (volume, mute, mic
    /// boost and AGC, input monitoring), over the maker's endpoint library MeltazoLegacy.
    /// MainWindow creates one and hands it to the pages.
    /// </summary>
    public class CTAudioLibrary
    {
        /// <summary>The event context of this program's own changes, passed with each Set.</summary>
        public Guid CTAppGUID = Guid.NewGuid();

        public string PlaybackEndpointID { get; set; } = "";
        public string ActivePlaybackEndpointID { get; set; } = "";
        public string RecordingEndpointID { get; set; } = "";
        public string AdapterName { get; set; } = "";
        public string HardwareID { get; set; } = "";

        /// <summary>
        /// Read when the object is built. After that only UpdateWindowsPlaybackEndptID changes it,
        /// and the playback volume callback is tied to this ID.
        /// </summary>
        private string WindowsPlaybackEndpointID = MalLgcyLib.GetWindowDefaultEndpointID(MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render);
        private string WindowsRecordingEndpointID = MalLgcyLib.GetWindowDefaultEndpointID(MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture);

        /// <summary>
        /// Holds a single handler: each registration replaces it.
        /// </summary>
        private AudioLibMasterVolumeCallbackHandle PlaybackMasterVolumeCallback;
        /// <summary>
        /// The delegates handed to the library are held in fields so the garbage collector does not
        /// reclaim them while the library can still call them.
        /// </summary>
        private MeltazoLegacy.PFNCTREGISTERVOLUMEPROC PlaybackVolumeProc;
        /// <summary>
        /// Zero means no volume callback is registered; ShutDown and re-registration test for it.
        /// </summary>
        private IntPtr PlaybackVolumeHandle = IntPtr.Zero;
        /// <summary>
        /// A multicast delegate: each RegisterDeviceNotifyCallback adds one more handler.
        /// </summary>
        private AudioLibDeviceNotifyCallbackHandle DeviceNotifyCallback;
        private MeltazoLegacy.PFNCTREGISTERNOTIFYPROC DeviceNotifyProc;

        private static bool Succeeded(MeltazoLegacy.CTAUDENDPOINTRESULT AResult)
        {
            return AResult == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public void ShutDown()
        {
            // The library is asked to stop monitoring even when none was started.
            StopMonitorAudioInputEndpoint();
            if (PlaybackVolumeHandle != IntPtr.Zero)
                UnregisterMasterVolumeCallback(PlaybackVolumeHandle);
            // The handle and delegates are cleared, so a second ShutDown skips both
            // unregistrations.
            PlaybackVolumeHandle = IntPtr.Zero;
            if (DeviceNotifyProc != null)
                MeltazoLegacy.CSCTUnregisterNotifyCallback(DeviceNotifyProc);
            DeviceNotifyProc = null;
            DeviceNotifyCallback = null;
        }

        #region Device notification

        public void RegisterDeviceNotifyCallback(AudioLibDeviceNotifyCallbackHandle ACallback)
        {
            DeviceNotifyCallback += ACallback;
            // The native registration is made only once; later handlers join the multicast
            // delegate without another library call.
            if (DeviceNotifyProc == null)
            {
                DeviceNotifyProc = new MeltazoLegacy.PFNCTREGISTERNOTIFYPROC(OnDeviceNotify);
                MeltazoLegacy.CSCTRegisterNotifyCallback(DeviceNotifyProc);
            }
        }

        private MeltazoLegacy.CTAUDENDPOINTRESULT OnDeviceNotify(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG AMsg, IntPtr AData, int AUserData)
        {
            // AData points to the library's notification data, which is copied into a managed
            // struct before the handlers run.
            MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA Data = (MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA)Marshal.PtrToStructure(AData, typeof(MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA));
            if (DeviceNotifyCallback != null)
                DeviceNotifyCallback(AMsg, Data);
            // Success is returned whether or not a handler was attached.
            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        #endregion

        #region Master volume

        /// <summary>Follows the volume and mute of Windows' playback endpoint.</summary>
        public bool RegisterPlaybackMasterVolumeCallback(AudioLibMasterVolumeCallbackHandle ACallback)
        {
            // Replaces any earlier handler instead of adding to it; UpdateWindowsPlaybackEndptID
            // passes the stored handler back in.
            PlaybackMasterVolumeCallback = ACallback;
            if (PlaybackVolumeProc == null)
                PlaybackVolumeProc = new MeltazoLegacy.PFNCTREGISTERVOLUMEPROC(OnPlaybackVolume);
            // Any previous registration is removed and the handle zeroed before the new attempt,
            // so a failed registration leaves no handle behind.
            if (PlaybackVolumeHandle != IntPtr.Zero)
                UnregisterMasterVolumeCallback(PlaybackVolumeHandle);
            PlaybackVolumeHandle = IntPtr.Zero;
            return RegisterMasterVolumeCallback(WindowsPlaybackEndpointID, PlaybackVolumeProc, ref PlaybackVolumeHandle);
        }

        private MeltazoLegacy.CTAUDENDPOINTRESULT OnPlaybackVolume(IntPtr AData, int AUserData)
        {
            MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA Data = (MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA)Marshal.PtrToStructure(AData, typeof(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA));
            // Only notifications for the current Windows playback endpoint are passed on. One
            // carrying any other ID, such as the endpoint in use before a switch, is dropped.
            if (PlaybackMasterVolumeCallback != null && Data.lpcwszAudEndpointID == WindowsPlaybackEndpointID)
                PlaybackMasterVolumeCallback(Data.flMasterVolume, Data.fMuted);
            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public bool RegisterMasterVolumeCallback(string AEndpointID, MeltazoLegacy.PFNCTREGISTERVOLUMEPROC ACallback, ref IntPtr AHandle)
        {
            // The library fills AHandle; the caller keeps it to unregister later.
            return Succeeded(MeltazoLegacy.CSCTRegisterVolumeCallback(AEndpointID, ACallback, 0, ref AHandle));
        }

        public bool UnregisterMasterVolumeCallback(IntPtr AHandle)
        {
            return Succeeded(MeltazoLegacy.CSCTUnregisterVolumeCallback(AHandle));
        }

        public float GetMasterVolumeLevel(string AEndpointID)
        {
            // The library's result code is not examined. The value starts at 0, and that is what
            // comes back if the library leaves it unset. The same holds for the other Get methods
            // below.
            float Volume = 0;
            MeltazoLegacy.CSCTGetMasterVolume(AEndpointID, true, ref Volume);
            return Volume;
        }

        public bool GetMasterVolumeMute(string AEndpointID)
        {
            bool Mute = false;
            MeltazoLegacy.CSCTGetMute(AEndpointID, ref Mute);
            return Mute;
        }

        public void SetMasterVolumeLevel(string AEndpointID, float AVolume)
        {
            MeltazoLegacy.CSCTSetMasterVolume(AEndpointID, true, AVolume, ref CTAppGUID);
        }

        public void SetMasterVolumeMute(string AEndpointID, bool AMute)
        {
            MeltazoLegacy.CSCTSetMute(AEndpointID, AMute, ref CTAppGUID);
        }

        #endregion

        #region Mic boost and AGC

        public bool RegisterMicBoostCallback(string AEndpointID, MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC ACallback, ref IntPtr AHandle)
        {
            // The boost is reached as a volume-type control part of the endpoint. The handle
            // filled here is the one GetMicBoostInfo, GetMicBoostValue and SetMicBoostValue take.
            return Succeeded(MeltazoLegacy.CSCTRegisterControlChangeCallback(AEndpointID, MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint, ACallback, IntPtr.Zero, ref AHandle));
        }

        public bool UnregisterMicBoostCallback(IntPtr AHandle)
        {
            return Succeeded(MeltazoLegacy.CSCTUnregisterControlChangeCallback(AHandle));
        }

        public bool GetMicBoostInfo(IntPtr AHandle, ref float AMinValue, ref float AMaxValue, ref float AStepSize)
        {
            return Succeeded(MeltazoLegacy.CSCTGetVolumeRangeOfControl(AHandle, ref AMinValue, ref AMaxValue, ref AStepSize));
        }

        public float GetMicBoostValue(IntPtr AHandle)
        {
            float Value = 0;
            MeltazoLegacy.CSCTGetVolumeLevelOfControl(AHandle, ref Value);
            return Value;
        }

        public void SetMicBoostValue(IntPtr AHandle, float AValue)
        {
            MeltazoLegacy.CSCTSetVolumeLevelOfControl(AHandle, AValue, ref CTAppGUID);
        }

        public bool RegisterMicAGCCallback(string AEndpointID, MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC ACallback, ref IntPtr AHandle)
        {
            // Uses the same control-change registration as the boost, but on the endpoint's
            // automatic gain control part. GetMicAGCState and SetMicAGCValue then use the handle
            // filled here.
            return Succeeded(MeltazoLegacy.CSCTRegisterControlChangeCallback(AEndpointID, MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint, ACallback, IntPtr.Zero, ref AHandle));
        }

        public bool UnregisterMicAGCCallback(IntPtr AHandle)
        {
            return Succeeded(MeltazoLegacy.CSCTUnregisterControlChangeCallback(AHandle));
        }

        public bool GetMicAGCState(IntPtr AHandle)
        {
            bool Enable = false;
            MeltazoLegacy.CSCTGetAutoGainControl(AHandle, ref Enable);
            return Enable;
        }

        public void SetMicAGCValue(IntPtr AHandle, bool AEnable)
        {
            MeltazoLegacy.CSCTSetAutoGainControl(AHandle, AEnable, ref CTAppGUID);
        }

        #endregion

        #region Windows' default endpoints

        public double GetWindowsPlaybackVolume()
        {
            return GetMasterVolumeLevel(WindowsPlaybackEndpointID);
        }

        public bool GetWindowsPlaybackMute()
        {
            return GetMasterVolumeMute(WindowsPlaybackEndpointID);
        }

        public void SetWindowsPlaybackVolume(double AVolume)
        {
            // Narrowed from double to float for the library.
            SetMasterVolumeLevel(WindowsPlaybackEndpointID, (float)AVolume);
        }

        public void SetWindowsPlaybackMute(bool AMute)
        {
            SetMasterVolumeMute(WindowsPlaybackEndpointID, AMute);
        }

        /// <summary>Windows' playback endpoint is now AEndpointID: follow its volume. True when it changed;
        /// AVolumeFollowed tells whether its volume can be followed.</summary>
        public bool UpdateWindowsPlaybackEndptID(string AEndpointID, ref bool AVolumeFollowed)
        {
            // Nothing changed, so AVolumeFollowed is left as the caller set it.
            if (AEndpointID == WindowsPlaybackEndpointID)
                return false;
            WindowsPlaybackEndpointID = AEndpointID;
            // Registers the stored handler on the new endpoint, which also removes the old
            // registration.
            AVolumeFollowed = RegisterPlaybackMasterVolumeCallback(PlaybackMasterVolumeCallback);
            return true;
        }

        /// <summary>Windows' recording endpoint for the console role is now AEndpointID. True when it changed.</summary>
        public bool UpdateWindowsRecordingEndptID(string AEndpointID, MeltazoLegacy.CTAUDENDPOINTROLE ARole)
        {
            // Changes for roles other than console are ignored even when the ID is new, and the
            // stored ID stays as it was.
            if (ARole != MeltazoLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console || AEndpointID == WindowsRecordingEndpointID)
                return false;
            WindowsRecordingEndpointID = AEndpointID;
            return true;
        }

        public bool IsWindowsRecordingEndpointID(string AEndpointID)
        {
            return AEndpointID == WindowsRecordingEndpointID;
        }

        #endregion

        #region Input monitoring (the mic test)

        public bool StartMonitorAudioInputEndpoint(string AOutputEndpointID, string AInputEndpointID, float AVolume)
        {
            // The library takes the input endpoint first and the output second, the reverse of
            // this method's parameters; AVolume is passed through unchanged.
            return Succeeded(MeltazoLegacy.CSCTStartMonitoringAudioInputEndpoint(AInputEndpointID, AOutputEndpointID, AVolume));
        }

        public void StopMonitorAudioInputEndpoint()
        {
            MeltazoLegacy.CSCTStopMonitoringAudioInputEndpoint();
        }

        #endregion
    }
}
