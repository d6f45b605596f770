// Stand-in for MalLgcyLib, the endpoint queries of the maker's audio-endpoint library, over the
// stand-in card's endpoints held in MeltazoLegacy.cs: the driver CLSID, hardware ID, names and
// state of an endpoint; the endpoints remembered per application (AppID), in a file so that they
// survive a restart; Windows' default endpoints; global (software) input monitoring; and the
// selection dialogs, which here take the card's endpoints without showing a window.
using System;
using System.Collections.Generic;
using System.IO;

namespace Meltazo
{
    public static class MalLgcyLib
    {
        private class Remembered
        {
            public string Playback = "", Recording = "", Adapter = "";
        }

        /// <summary>The endpoints remembered per application, kept across restarts in a file under the
        /// user's local application data: a line an AppID, with its playback, recording and adapter, tab-separated.</summary>
        private static string LastEndpointsFile =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MalLgcyLib", "LastEndpoints.txt");

        private static readonly Dictionary<string, Remembered> LastEndpoints = ReadLastEndpoints();

        private static Dictionary<string, Remembered> ReadLastEndpoints()
        {
            Dictionary<string, Remembered> all = new Dictionary<string, Remembered>();
            if (File.Exists(LastEndpointsFile))
                foreach (string line in File.ReadAllLines(LastEndpointsFile))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length == 4)
                        all[fields[0]] = new Remembered { Playback = fields[1], Recording = fields[2], Adapter = fields[3] };
                }
            return all;
        }

        private static readonly Dictionary<MeltazoLegacy.CTAUDENDPOINTDATAFLOW, string> WindowsDefault = new Dictionary<MeltazoLegacy.CTAUDENDPOINTDATAFLOW, string>
        {
            { MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, MeltazoLegacy.Endpoints[0].ID },
            { MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, MeltazoLegacy.Endpoints[1].ID },
        };
        private static readonly Dictionary<string, string> GlobalMonitors = new Dictionary<string, string>();

        internal static void Remember(string AAppID, MeltazoLegacy.Endpoint AEndpoint)
        {
            if (!LastEndpoints.TryGetValue(AAppID, out Remembered last))
                LastEndpoints[AAppID] = last = new Remembered();
            if (AEndpoint.Flow == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                last.Playback = AEndpoint.ID;
            else
                last.Recording = AEndpoint.ID;
            last.Adapter = AEndpoint.Adapter;
            Directory.CreateDirectory(Path.GetDirectoryName(LastEndpointsFile));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, Remembered> app in LastEndpoints)
                lines.Add(string.Join("\t", app.Key, app.Value.Playback, app.Value.Recording, app.Value.Adapter));
            File.WriteAllLines(LastEndpointsFile, lines);
        }

        private static string Of(string AEndpointID, Func<MeltazoLegacy.Endpoint, string> AField)
        {
            MeltazoLegacy.Endpoint e = MeltazoLegacy.Find(AEndpointID);
            return e == null ? "" : AField(e);
        }

        /// <summary>The CLSID of the card's driver object: the stand-in card's (CTSoundCore.SoundCoreMgrClass).</summary>
        public static string GetMeltazoCLSID(string AEndpointID) => Of(AEndpointID, e => typeof(CTSoundCore.SoundCoreMgrClass).GUID.ToString("B").ToUpperInvariant());
        public static string GetHardwareID(string AEndpointID) => Of(AEndpointID, e => e.HardwareID);
        public static string GetEndpointName(string AEndpointID) => Of(AEndpointID, e => e.Name);
        public static string GetEndpointAdapterName(string AEndpointID) => Of(AEndpointID, e => e.Adapter);
        public static string GetJackLocationStr(string AEndpointID) => Of(AEndpointID, e => e.Adapter);

        /// <summary>The state of an endpoint that is not active, as text to follow its name.</summary>
        public static string GetEndpointIDStateStr(string AEndpointID) =>
            Of(AEndpointID, e => e.State == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active ? "" : " (" + e.State.ToString().Substring("CTAUDENDPOINTSTATE_".Length) + ")");

        public static bool IsEndpointActive(string AEndpointID) =>
            MeltazoLegacy.Find(AEndpointID)?.State == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active;

        public static bool IsEndpointInfo(string AEndpointID, string AAdapterName, MeltazoLegacy.CTAUDENDPOINTDATAFLOW AFlow)
        {
            MeltazoLegacy.Endpoint e = MeltazoLegacy.Find(AEndpointID);
            return e != null && e.Adapter == AAdapterName && e.Flow == AFlow;
        }

        public static bool IsEndpointInfo(string AEndpointID, string AAdapterName, MeltazoLegacy.CTAUDENDPOINTTYPE AType)
        {
            MeltazoLegacy.Endpoint e = MeltazoLegacy.Find(AEndpointID);
            return e != null && e.Adapter == AAdapterName && e.Type == AType;
        }

        public static string GetActiveSpeakerEndpointID(MeltazoLegacy.CTAUDADAPTER AAdapter) =>
            MeltazoLegacy.Endpoints.Find(e => e.Adapter == AAdapter.lpwszFriendlyName && e.Type == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker
                                              && e.State == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)?.ID ?? "";

        public static bool GetLastEndpointID(string AAppID, ref string APlaybackEndpointID, ref string ARecordingEndpointID, ref string AAdapterName)
        {
            if (!LastEndpoints.TryGetValue(AAppID, out Remembered last) || last.Playback == "")
                return false;
            APlaybackEndpointID = last.Playback;
            ARecordingEndpointID = last.Recording;
            AAdapterName = last.Adapter;
            return true;
        }

        public static bool GetLastAdapterEndpointID(string AAppID, ref string APlaybackEndpointID, ref string AActivePlaybackEndpointID, ref string ARecordingEndpointID, ref string AAdapterName)
        {
            if (!GetLastEndpointID(AAppID, ref APlaybackEndpointID, ref ARecordingEndpointID, ref AAdapterName))
                return false;
            AActivePlaybackEndpointID = IsEndpointActive(APlaybackEndpointID) ? APlaybackEndpointID : "";
            return true;
        }

        public static bool GetSupportedEndpointID(out string APlaybackEndpointID, out string AAdapterName)
        {
            MeltazoLegacy.Endpoint e = MeltazoLegacy.Endpoints.Find(x => x.Flow == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render);
            APlaybackEndpointID = e?.ID ?? "";
            AAdapterName = e?.Adapter ?? "";
            return e != null;
        }

        public static bool GetSupportedAdapterInfo(out string AAdapterName, out string APlaybackEndpointID, out string ARecordingEndpointID, out string ADisplayName)
        {
            ARecordingEndpointID = MeltazoLegacy.Endpoints.Find(x => x.Flow == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture)?.ID ?? "";
            bool found = GetSupportedEndpointID(out APlaybackEndpointID, out AAdapterName);
            ADisplayName = AAdapterName;
            return found;
        }

        public static void GetSupportedMicrophoneList(string AAdapterName, MeltazoLegacy.CTAUDMANUFACTURER AManufacturer, List<MeltazoLegacy.CTAUDENDPOINT> AList)
        {
            AList.Clear();
            foreach (MeltazoLegacy.Endpoint e in MeltazoLegacy.Endpoints)
            {
                if (e.Adapter != AAdapterName || e.Flow != MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture)
                    continue;
                MeltazoLegacy.CTAUDENDPOINT endpoint = new MeltazoLegacy.CTAUDENDPOINT();
                MeltazoLegacy.CSCTGetAudioEndpointInfoEx(e.ID, 0, ref endpoint);
                AList.Add(endpoint);
            }
        }

        /// <summary>The endpoints of an adapter in the given state, Windows' default playback endpoint first.</summary>
        public static void GetAdapterEndpointList(string AAdapterName, MeltazoLegacy.CTAUDENDPOINTSTATE AState, List<MeltazoLegacy.CTAUDENDPOINT> AList)
        {
            AList.Clear();
            foreach (MeltazoLegacy.Endpoint e in MeltazoLegacy.Endpoints)
            {
                if (e.Adapter != AAdapterName || e.State != AState)
                    continue;
                MeltazoLegacy.CTAUDENDPOINT endpoint = new MeltazoLegacy.CTAUDENDPOINT();
                MeltazoLegacy.CSCTGetAudioEndpointInfoEx(e.ID, 0, ref endpoint);
                if (e.ID == WindowsDefault[MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render])
                    AList.Insert(0, endpoint);
                else
                    AList.Add(endpoint);
            }
        }

        /// <summary>Makes the endpoint Windows' default of its data flow, and tells the registered callbacks.</summary>
        public static void SetWindowDefaultEndpointID(string AEndpointID)
        {
            MeltazoLegacy.Endpoint e = MeltazoLegacy.Find(AEndpointID);
            if (e == null || WindowsDefault[e.Flow] == e.ID)
                return;
            WindowsDefault[e.Flow] = e.ID;
            MeltazoLegacy.DeviceNotify(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DefaultDeviceChanged, e, MeltazoLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console);
        }

        public static string GetWindowDefaultEndpointID(MeltazoLegacy.CTAUDENDPOINTDATAFLOW AFlow) => WindowsDefault[AFlow];

        /// <summary>The endpoint selection: takes the card's endpoints for the application; 1 when there are some, 0 when none.</summary>
        public static int ShowEndpointSelection(string AAppID, string ATitle, string AMessage)
        {
            // ATitle and AMessage are ignored, as no dialog is shown. Every active endpoint is
            // remembered for the AppID, one after another, so the application gets the card's
            // active render and capture endpoint both, where the library's selection dialog lets
            // the user choose.
            bool found = false;
            foreach (MeltazoLegacy.Endpoint e in MeltazoLegacy.Endpoints)
            {
                if (e.State != MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
                    continue;
                Remember(AAppID, e);
                found = true;
            }
            return found ? 1 : 0;
        }

        public static int ShowAdapterSelection(string AAppID, string ATitle, string AMessage) => ShowEndpointSelection(AAppID, ATitle, AMessage);

        public static bool GetGlobalMonitorAudioInputEndpointStatus(string AInputID, string AOutputID, out string AEncoding) =>
            GlobalMonitors.TryGetValue(AInputID + "|" + AOutputID, out AEncoding);

        public static MeltazoLegacy.CTAUDENDPOINTRESULT StartGlobalMonitorAudioInputEndpoint(string AInputID, string AOutputID, string AEncoding, MeltazoLegacy.CTAUDOUTPUTMONITORINGFLAG AFlag)
        {
            if (MeltazoLegacy.Find(AInputID)?.Flow != MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture
                || MeltazoLegacy.Find(AOutputID)?.Flow != MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_InvalidArg;
            GlobalMonitors[AInputID + "|" + AOutputID] = AEncoding;
            MeltazoLegacy.MonitoringChanged(true);
            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        public static void StopGlobalMonitorAudioInputEndpoint(string AInputID, string AOutputID)
        {
            if (GlobalMonitors.Remove(AInputID + "|" + AOutputID))
                MeltazoLegacy.MonitoringChanged(true);
        }

        public static void StopAllOutputEndpointGlobalMonitorAudioInputEndpoint(string AOutputID, string AAdapterName)
        {
            foreach (string key in new List<string>(GlobalMonitors.Keys))
                if (key.EndsWith("|" + AOutputID))
                    StopGlobalMonitorAudioInputEndpoint(key.Substring(0, key.IndexOf('|')), AOutputID);
        }

        /// <summary>The encoder's error, for the user; here on the console, as there is no window.</summary>
        public static void ShowEncoderErrMessage(MeltazoLegacy.CTAUDENDPOINTRESULT AResult, string AOutputID, string AEncoding)
        {
            Console.Error.WriteLine("Monitoring to " + GetEndpointName(AOutputID) + " failed: " + AResult);
        }
    }
}
