// Stand-in for MeltazoLegacy, the maker's audio-endpoint library (a wrapper of Windows' Core
// Audio). It stands for this machine's stand-in card: one render endpoint (speakers) and one
// capture endpoint (microphone) of the Sound Blaster Omni, with the microphone's monitoring
// connector. It holds in memory, per endpoint, the channel count, master and channel volumes,
// mute, the monitoring volume and mute, the output volume and mute of the input endpoint, and the
// microphone's boost and AGC. A Set changes the state, a Get returns it, and each registered
// callback is called when its value changes. MalLgcyLib.cs holds the same library's queries.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Meltazo
{
    public class MeltazoLegacy
    {
        public enum CTAUDENDPOINTRESULT { CTAUDENDPOINTRESULT_Success = 0, CTAUDENDPOINTRESULT_Fail, CTAUDENDPOINTRESULT_InvalidArg, CTAUDENDPOINTRESULT_NotFound }
        public enum CTAUDENDPOINTSTATE { CTAUDENDPOINTSTATE_Active = 1, CTAUDENDPOINTSTATE_Disabled = 2, CTAUDENDPOINTSTATE_NotPresent = 4, CTAUDENDPOINTSTATE_Unplugged = 8 }
        public enum CTAUDENDPOINTDATAFLOW { CTAUDENDPOINTDATAFLOW_Render, CTAUDENDPOINTDATAFLOW_Capture }
        public enum CTAUDENDPOINTTYPE { CTAUDENDPOINTTYPE_Speaker, CTAUDENDPOINTTYPE_Microphone, CTAUDENDPOINTTYPE_MicrophoneArray, CTAUDENDPOINTTYPE_Headset_Microphone, CTAUDENDPOINTTYPE_DigitalAudioInterface }
        public enum CTAUDENDPOINTROLE { CTAUDENDPOINTROLE_Console, CTAUDENDPOINTROLE_Multimedia, CTAUDENDPOINTROLE_Communications }
        public enum CTAUDMANUFACTURER { CTAUDMANUFACTURER_All }
        public enum CTAUDOUTPUTMONITORINGFLAG { CTAUDOUTPUTMONITORINGFLAG_Default }
        public enum CTPARTSUBTYPE { CTPARTSUBTYPE_VolumeOfAudioEndpoint, CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint, CTPARTSUBTYPE_MonitoringVolume, CTPARTSUBTYPE_MonitoringMute }
        public enum CTREGISTERNOTIFYPROCMSG { CTREGISTERNOTIFYPROCMSG_DefaultDeviceChanged, CTREGISTERNOTIFYPROCMSG_DeviceAdded, CTREGISTERNOTIFYPROCMSG_DeviceRemoved, CTREGISTERNOTIFYPROCMSG_DeviceStateChanged, CTREGISTERNOTIFYPROCMSG_PropertyValueChanged, CTREGISTERNOTIFYPROCMSG_Unknown }

        /// <summary>The encoding of software monitoring that leaves the stream as it is.</summary>
        public const string CTAUDENCODING_Default = "{00000000-0000-0000-0000-000000000000}";

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CTAUDENDPOINT
        {
            public uint dwSize;
            public string lpwszID;
            public string lpwszDesc;
            public string lpwszAudioAdapterFriendlyName;
            public CTAUDENDPOINTDATAFLOW dataflowAudEndpoint;
            public CTAUDENDPOINTTYPE typeAudEndpoint;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CTAUDADAPTER
        {
            public uint dwSize;
            public string lpwszFriendlyName;
        }

        public struct CTHANDLECOLLECTION
        {
            public uint dwCount;
            public IntPtr pHandleArray;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CTREGISTERVOLUMEPROC_DATA
        {
            public string lpcwszAudEndpointID;
            public float flMasterVolume;
            [MarshalAs(UnmanagedType.Bool)] public bool fMuted;
            public uint uiChannels;
            public IntPtr pflChannelVolumesArray;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CTREGISTERCONTROLCHANGEPROC_DATA
        {
            public string lpcwszAudEndpointID;
            public CTPARTSUBTYPE subtypePart;
            public Guid guidEventContext;
        }

        public struct CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA
        {
            [MarshalAs(UnmanagedType.Bool)] public bool fOutput;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CTREGISTERNOTIFYPROC_DATA
        {
            public string lpcwszAudEndpointID;
            public CTAUDENDPOINTDATAFLOW dataflowAudEndpoint;
            public CTAUDENDPOINTROLE roleAudEndpoint;
            public CTAUDENDPOINTSTATE stateAudEndpoint;
        }

        public delegate CTAUDENDPOINTRESULT PFNCTREGISTERVOLUMEPROC(IntPtr pData, int lparamUserData);
        public delegate CTAUDENDPOINTRESULT PFNCTREGISTERCONTROLCHANGEPROC(IntPtr pData, IntPtr lparamUserData);
        public delegate CTAUDENDPOINTRESULT PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC(IntPtr pData, int lparamUserData);
        public delegate CTAUDENDPOINTRESULT PFNCTREGISTERNOTIFYPROC(CTREGISTERNOTIFYPROCMSG msg, IntPtr pData, int lparamUserData);

        /// <summary>An endpoint of the stand-in card and its state.</summary>
        internal class Endpoint
        {
            public string ID, Name, Adapter, HardwareID;
            public CTAUDENDPOINTDATAFLOW Flow;
            public CTAUDENDPOINTTYPE Type;
            public CTAUDENDPOINTSTATE State = CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active;
            public float[] Channels;
            public float Master = 1.0f;
            public bool Mute;
            public float Boost, BoostMin, BoostMax = 30, BoostStep = 10;
            public bool AGC;
            public float MonitorVolume = 0.5f, OutputVolume = 0.5f;
            public bool MonitorMute = true, OutputMute = true;
        }

        /// <summary>A handle: what it is a handle of, and the callback behind it.</summary>
        private class Handle
        {
            public Endpoint Endpoint;
            public CTPARTSUBTYPE Part;
            public Delegate Proc;
            public IntPtr User;
        }

        internal const string HardwareIDOmni = "USB_VID_041E_PID_322C";
        internal static readonly List<Endpoint> Endpoints = new List<Endpoint>
        {
            new Endpoint { ID = "{0.0.0.00000000}.{9d6f1c52-8b1e-4e57-a0c4-0f2c7e1b5a01}", Name = "Speakers", Adapter = "Sound Blaster Omni Surround 5.1",
                           HardwareID = HardwareIDOmni, Flow = CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, Type = CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker,
                           Channels = new float[] { 1, 1, 1, 1, 1, 1 } },
            new Endpoint { ID = "{0.0.1.00000000}.{9d6f1c52-8b1e-4e57-a0c4-0f2c7e1b5a02}", Name = "Microphone", Adapter = "Sound Blaster Omni Surround 5.1",
                           HardwareID = HardwareIDOmni, Flow = CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, Type = CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone,
                           Channels = new float[] { 1, 1 } },
        };
        private static readonly Dictionary<IntPtr, Handle> Handles = new Dictionary<IntPtr, Handle>();
        private static readonly List<PFNCTREGISTERNOTIFYPROC> NotifyProcs = new List<PFNCTREGISTERNOTIFYPROC>();
        private static long NextHandle = 0x1000;
        internal static string MonitoredInput = "", MonitoringOutput = "";

        /// <summary>The capture endpoint of an adapter, or null.</summary>
        internal static Endpoint CaptureOf(string AAdapter) =>
            Endpoints.Find(e => e.Adapter == AAdapter && e.Flow == CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture);

        /// <summary>The endpoint of an id, which ends at its first NUL when it comes from a fixed-size buffer.</summary>
        internal static Endpoint Find(string AEndpointID)
        {
            string id = AEndpointID?.Split('\0')[0];
            return Endpoints.Find(e => string.Equals(e.ID, id, StringComparison.OrdinalIgnoreCase));
        }

        private static IntPtr NewHandle(Endpoint AEndpoint, CTPARTSUBTYPE APart, Delegate AProc, IntPtr AUser)
        {
            IntPtr h = new IntPtr(NextHandle++);
            Handles[h] = new Handle { Endpoint = AEndpoint, Part = APart, Proc = AProc, User = AUser };
            return h;
        }

        private static CTAUDENDPOINTRESULT Result(bool ASuccess) =>
            ASuccess ? CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success : CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;

        private static void Call<T>(T AData, Func<IntPtr, CTAUDENDPOINTRESULT> ACall)
        {
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                Marshal.StructureToPtr(AData, p, false);
                ACall(p);
            }
            finally
            {
                Marshal.DestroyStructure(p, typeof(T));
                Marshal.FreeHGlobal(p);
            }
        }

        private static void VolumeChanged(Endpoint AEndpoint)
        {
            IntPtr channels = Marshal.AllocHGlobal(sizeof(float) * AEndpoint.Channels.Length);
            Marshal.Copy(AEndpoint.Channels, 0, channels, AEndpoint.Channels.Length);
            CTREGISTERVOLUMEPROC_DATA data = new CTREGISTERVOLUMEPROC_DATA { lpcwszAudEndpointID = AEndpoint.ID, flMasterVolume = AEndpoint.Master, fMuted = AEndpoint.Mute, uiChannels = (uint)AEndpoint.Channels.Length, pflChannelVolumesArray = channels };
            foreach (Handle h in new List<Handle>(Handles.Values))
                if (h.Endpoint == AEndpoint && h.Proc is PFNCTREGISTERVOLUMEPROC proc)
                    Call(data, p => proc(p, (int)h.User));
            Marshal.FreeHGlobal(channels);
        }

        private static void ControlChanged(Endpoint AEndpoint, CTPARTSUBTYPE APart, Guid AContext)
        {
            CTREGISTERCONTROLCHANGEPROC_DATA data = new CTREGISTERCONTROLCHANGEPROC_DATA { lpcwszAudEndpointID = AEndpoint.ID, subtypePart = APart, guidEventContext = AContext };
            foreach (Handle h in new List<Handle>(Handles.Values))
                if (h.Endpoint == AEndpoint && h.Part == APart && h.Proc is PFNCTREGISTERCONTROLCHANGEPROC proc)
                    Call(data, p => proc(p, h.User));
        }

        internal static void MonitoringChanged(bool AOutput)
        {
            foreach (Handle h in new List<Handle>(Handles.Values))
                if (h.Proc is PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC proc)
                    Call(new CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA { fOutput = AOutput }, p => proc(p, (int)h.User));
        }

        internal static void DeviceNotify(CTREGISTERNOTIFYPROCMSG AMsg, Endpoint AEndpoint, CTAUDENDPOINTROLE ARole)
        {
            CTREGISTERNOTIFYPROC_DATA data = new CTREGISTERNOTIFYPROC_DATA { lpcwszAudEndpointID = AEndpoint.ID, dataflowAudEndpoint = AEndpoint.Flow, roleAudEndpoint = ARole, stateAudEndpoint = AEndpoint.State };
            foreach (PFNCTREGISTERNOTIFYPROC proc in NotifyProcs.ToArray())
                Call(data, p => proc(AMsg, p, 0));
        }

        // Endpoints

        public static CTAUDENDPOINTRESULT CSCTGetAudioEndpointInfoEx(string AEndpointID, uint AFlags, ref CTAUDENDPOINT AEndpoint)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null)
                return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;
            AEndpoint.lpwszID = e.ID;
            AEndpoint.lpwszDesc = e.Name;
            AEndpoint.lpwszAudioAdapterFriendlyName = e.Adapter;
            AEndpoint.dataflowAudEndpoint = e.Flow;
            AEndpoint.typeAudEndpoint = e.Type;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTReleaseAudioEndpoint(ref CTAUDENDPOINT AEndpoint)
        {
            AEndpoint = new CTAUDENDPOINT { dwSize = AEndpoint.dwSize };
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTReleaseAudioAdapter(ref CTAUDADAPTER AAdapter)
        {
            AAdapter = new CTAUDADAPTER { dwSize = AAdapter.dwSize };
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>Remembers the endpoint of this data flow that the application (AppID) uses.</summary>
        public static CTAUDENDPOINTRESULT CSCTSetAudioEndpoint(string AEndpointID, CTAUDENDPOINTDATAFLOW AFlow, string AAppID)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || e.Flow != AFlow)
                return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            MalLgcyLib.Remember(AAppID, e);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTRegisterNotifyCallback(PFNCTREGISTERNOTIFYPROC AProc)
        {
            NotifyProcs.Add(AProc);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTUnregisterNotifyCallback(PFNCTREGISTERNOTIFYPROC AProc)
        {
            return Result(NotifyProcs.Remove(AProc));
        }

        // Volume

        public static CTAUDENDPOINTRESULT CSCTGetChannelCount(string AEndpointID, ref int ACount)
        {
            Endpoint e = Find(AEndpointID);
            if (e != null) ACount = e.Channels.Length;
            return Result(e != null);
        }

        public static CTAUDENDPOINTRESULT CSCTGetChannelVolume(string AEndpointID, bool AScalar, uint AChannel, ref float AVolume)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || AChannel >= e.Channels.Length) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AVolume = e.Channels[AChannel];
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetChannelVolume(string AEndpointID, bool AScalar, uint AChannel, float AVolume, ref Guid AContext)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || AChannel >= e.Channels.Length || AVolume < 0 || AVolume > 1) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            e.Channels[AChannel] = AVolume;
            VolumeChanged(e);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetMasterVolume(string AEndpointID, bool AScalar, ref float AVolume)
        {
            Endpoint e = Find(AEndpointID);
            if (e != null) AVolume = e.Master;
            return Result(e != null);
        }

        public static CTAUDENDPOINTRESULT CSCTSetMasterVolume(string AEndpointID, bool AScalar, float AVolume, ref Guid AContext)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || AVolume < 0 || AVolume > 1) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            e.Master = AVolume;
            VolumeChanged(e);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetMute(string AEndpointID, ref bool AMute)
        {
            Endpoint e = Find(AEndpointID);
            if (e != null) AMute = e.Mute;
            return Result(e != null);
        }

        public static CTAUDENDPOINTRESULT CSCTSetMute(string AEndpointID, bool AMute, ref Guid AContext)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;
            e.Mute = AMute;
            VolumeChanged(e);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTRegisterVolumeCallback(string AEndpointID, PFNCTREGISTERVOLUMEPROC AProc, int AUser, ref IntPtr AHandle)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || AProc == null) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AHandle = NewHandle(e, CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint, AProc, new IntPtr(AUser));
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTUnregisterVolumeCallback(IntPtr AHandle) => Result(Handles.Remove(AHandle));

        // Parts of an endpoint: the microphone's boost (its volume part) and AGC

        /// <summary>Opens a part of an endpoint and registers its change callback (the callback may be null).</summary>
        public static CTAUDENDPOINTRESULT CSCTRegisterControlChangeCallback(string AEndpointID, CTPARTSUBTYPE APart, PFNCTREGISTERCONTROLCHANGEPROC AProc, IntPtr AUser, ref IntPtr AHandle)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || e.Flow != CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;
            AHandle = NewHandle(e, APart, AProc, AUser);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTUnregisterControlChangeCallback(IntPtr AHandle) => Result(Handles.Remove(AHandle));

        public static CTAUDENDPOINTRESULT CSCTGetVolumeRangeOfControl(IntPtr AHandle, ref float AMin, ref float AMax, ref float AStep)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AMin = h.Endpoint.BoostMin; AMax = h.Endpoint.BoostMax; AStep = h.Endpoint.BoostStep;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetVolumeLevelOfControl(IntPtr AHandle, ref float ALevel)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            ALevel = h.Endpoint.Boost;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetVolumeLevelOfControl(IntPtr AHandle, float ALevel, ref Guid AContext)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h) || ALevel < h.Endpoint.BoostMin || ALevel > h.Endpoint.BoostMax) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            h.Endpoint.Boost = ALevel;
            ControlChanged(h.Endpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint, AContext);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetAutoGainControl(IntPtr AHandle, ref bool AEnable)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AEnable = h.Endpoint.AGC;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetAutoGainControl(IntPtr AHandle, bool AEnable, ref Guid AContext)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            h.Endpoint.AGC = AEnable;
            ControlChanged(h.Endpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint, AContext);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        // Monitoring connectors of an output endpoint: the adapter's input heard on it, with the
        // volume and mute kept on the output endpoint

        public static CTAUDENDPOINTRESULT CSCTOpenMonitoringControl(string AEndpointID, uint AFlags, ref CTHANDLECOLLECTION ACollection)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || e.Flow != CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;
            ACollection.dwCount = 1;
            ACollection.pHandleArray = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(ACollection.pHandleArray, NewHandle(e, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume, null, IntPtr.Zero));
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTCloseMonitoringControl(ref CTHANDLECOLLECTION ACollection)
        {
            for (int i = 0; i < ACollection.dwCount; i++)
                Handles.Remove(Marshal.ReadIntPtr(ACollection.pHandleArray, i * IntPtr.Size));
            Marshal.FreeHGlobal(ACollection.pHandleArray);
            ACollection = new CTHANDLECOLLECTION();
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetNameOfConnectorOfMonitoringControl(IntPtr AHandle, ref string AName)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AName = CaptureOf(h.Endpoint.Adapter)?.Name ?? h.Endpoint.Name;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetHighestVolumeLevelOfMonitoringControl(IntPtr AHandle, bool AScalar, ref float AVolume)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AVolume = h.Endpoint.MonitorVolume;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetVolumeLevelUniformOfMonitoringControl(IntPtr AHandle, bool AScalar, float AVolume, ref Guid AContext)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h) || AVolume < 0 || AVolume > 1) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            h.Endpoint.MonitorVolume = AVolume;
            ControlChanged(h.Endpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume, AContext);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetMuteOfMonitoringControl(IntPtr AHandle, ref bool AMute)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AMute = h.Endpoint.MonitorMute;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetMuteOfMonitoringControl(IntPtr AHandle, bool AMute, ref Guid AContext)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            h.Endpoint.MonitorMute = AMute;
            ControlChanged(h.Endpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute, AContext);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTRegisterMonitoringControlChangeCallback(IntPtr AHandle, CTPARTSUBTYPE APart, PFNCTREGISTERCONTROLCHANGEPROC AProc, IntPtr AUser, ref IntPtr AChangeHandle)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AChangeHandle = NewHandle(h.Endpoint, APart, AProc, AUser);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTUnregisterMonitoringControlChangeCallback(IntPtr AHandle) => Result(Handles.Remove(AHandle));

        // The output volume and mute of an input endpoint (listening to it on the output)

        public static CTAUDENDPOINTRESULT CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint(string AEndpointID, ref IntPtr AHandle)
        {
            Endpoint e = Find(AEndpointID);
            if (e == null || e.Flow != CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;
            AHandle = NewHandle(e, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute, null, IntPtr.Zero);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(IntPtr AHandle) => Result(Handles.Remove(AHandle));

        public static CTAUDENDPOINTRESULT CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(IntPtr AHandle, ref bool AMute)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AMute = h.Endpoint.OutputMute;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(IntPtr AHandle, bool AMute, ref Guid AContext)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            h.Endpoint.OutputMute = AMute;
            ControlChanged(h.Endpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute, AContext);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(IntPtr AHandle, bool AScalar, ref float AVolume)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h)) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AVolume = h.Endpoint.OutputVolume;
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(IntPtr AHandle, bool AScalar, float AVolume, ref Guid AContext)
        {
            if (!Handles.TryGetValue(AHandle, out Handle h) || AVolume < 0 || AVolume > 1) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            h.Endpoint.OutputVolume = AVolume;
            ControlChanged(h.Endpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume, AContext);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(IntPtr AHandle) => Result(Handles.Remove(AHandle));

        // Listening to an input endpoint on an output endpoint

        public static CTAUDENDPOINTRESULT CSCTStartMonitoringAudioInputEndpoint(string AInputID, string AOutputID, float AVolume)
        {
            Endpoint input = Find(AInputID), output = Find(AOutputID);
            if (input == null || output == null || input.Flow != CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture || output.Flow != CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            MonitoredInput = input.ID;
            MonitoringOutput = output.ID;
            input.OutputVolume = AVolume;
            input.OutputMute = false;
            MonitoringChanged(true);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTStopMonitoringAudioInputEndpoint()
        {
            Endpoint input = Find(MonitoredInput);
            if (input == null) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound;
            input.OutputMute = true;
            MonitoredInput = MonitoringOutput = "";
            MonitoringChanged(false);
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTRegisterAudioEndpointMonitoringChangeCallback(string AInputID, string AOutputID, PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC AProc, int AUser, ref IntPtr AHandle)
        {
            if (AProc == null) return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            AHandle = NewHandle(null, CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume, AProc, new IntPtr(AUser));
            return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static CTAUDENDPOINTRESULT CSCTUnregisterAudioEndpointMonitoringChangeCallback(IntPtr AHandle) => Result(Handles.Remove(AHandle));
    }
}
