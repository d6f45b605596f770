/*
 * Keeps a list of mixer sliders in step with the audio library in both directions: one slider per
 * endpoint's master volume, plus input-monitoring sliders for the default playback endpoint.
 * InitializeMixerControls drops all registrations, enumerates the adapter's active endpoints and
 * builds entries in a fixed order; AddMasterVolumeMixerControl and RemoveMasterVolumeMixerControl
 * change single entries later. Device changes come in through the native callbacks and reach the
 * sliders through UpdateAudLibVolumeCallback or UpdateAudioMonitoringControl. Slider and mute
 * events go back out through the set calls. The shared bUpdateUI flag stops code-driven slider
 * writes from being sent back to the device.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

using Microsoft.Win32;


namespace Meltazo
{
    /// <summary>
    /// Separates the two kinds of list entries, which hold different handles and are unregistered
    /// through different library calls in UnregisterAllMixerCallback.
    /// </summary>
    public enum MixerCtrlDataType
    {
        MasterVolumeCtrl,
        OutVolOfAudioInputCtrl
    }

    /// <summary>
    /// CallbackHandle is filled only for MasterVolumeCtrl entries, while MonitoringHandle,
    /// VolumeChangeHandle and MuteChangeHandle are filled only for OutVolOfAudioInputCtrl entries.
    /// A change handle is IntPtr.Zero when its registration failed. Reading an entry from the list
    /// gives a copy of this struct, but MixerSlider is a class reference, so property writes made
    /// through the copy still reach the shared control.
    /// </summary>
    public struct MixerCtrlData
    {
        /// <summary>
        /// Used to match incoming notifications. Several monitoring entries can share one
        /// EndpointID, and MonitoringHandle tells them apart.
        /// </summary>
        public string EndpointID;
        public MixerCtrlDataType CtrlDataType;
        public IntPtr CallbackHandle;
        public CTMixerControl MixerSlider;
        public IntPtr MonitoringHandle;
        public IntPtr VolumeChangeHandle;
        public IntPtr MuteChangeHandle;
    }

    /// <summary>
    /// Class to wrap the fetching of the Meltazo Interop Audio Parts.
    /// This fetches, sets up the parts and registers to handle any updates
    /// of the parts through MeltazoLib.
    /// </summary>
    public class CTAudioMixerMgr
    {
        /// <summary>
        /// Holds the delegate handed to CSCTRegisterVolumeCallback. Keeping it in a field keeps it
        /// reachable for the garbage collector as long as this manager lives, which a delegate
        /// passed to native code needs.
        /// </summary>
        private MeltazoLegacy.PFNCTREGISTERVOLUMEPROC MixerVolumeCallbackProc;
        /// <summary>
        /// Supplied by the caller. It is registered for both the volume and the mute part of every
        /// monitoring control, with the monitoring handle as user data.
        /// </summary>
        private MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC MonitoringControlChangeCallbackProc;
        /// <summary>
        /// Subscribers receive the decoded volume structure and the managed copy of the per-channel
        /// volumes from MixerVolumeCallbackProcedure.
        /// </summary>
        private event AudioLibAVolumeCallbackHandle AudioLibMixerVolumeCallback;

        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Only HandleSliderValueChanged reads this flag. Every writer sets it back to false
        /// afterwards, so a slider moved by the user while it is false is sent to the device.
        /// </summary>
        private bool bUpdateUI = false; //use to avoid re-entrant event fire, i.e. in setting mute status of a mixer setting should not cause fire of slider value change event
        /// <summary>
        /// Holds the handles returned by CSCTOpenMonitoringControl for the default playback
        /// endpoint. The default value means nothing is open; UnregisterAllMixerCallback closes the
        /// collection and resets it to that default.
        /// </summary>
        private MeltazoLegacy.CTHANDLECOLLECTION collectionCTHandle = new MeltazoLegacy.CTHANDLECOLLECTION { };

        //public property
        public List<MixerCtrlData> AudioMixerCtrlDataList { get { return MixerCtrlDataList; } }

        //private member
        private List<MixerCtrlData> MixerCtrlDataList = new List<MixerCtrlData> { };
        /// <summary>
        /// Context GUID passed to the monitoring set calls. Endpoint volume and mute calls use
        /// AudioLibrary.CTAppGUID instead.
        /// </summary>
        private Guid SliderGuid;

        /// /////////////////////////////////////////////////
        /// Methods
        /// /////////////////////////////////////////////////
        public CTAudioMixerMgr(CTAudioLibrary AAudioLib, MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC AControlChangeCallbackProc, Guid ASliderGuid)
        {
            AudioLibrary = AAudioLib;
            //init volume callback holder
            MixerVolumeCallbackProc = new MeltazoLegacy.PFNCTREGISTERVOLUMEPROC(MixerVolumeCallbackProcedure);
            MonitoringControlChangeCallbackProc = AControlChangeCallbackProc;

            SliderGuid = ASliderGuid;
        }

        /// <summary>
        /// Native volume callback. It reads the structure behind the pointer and copies uiChannels
        /// floats from pflChannelVolumesArray into a managed array: uiChannels 2 gives a
        /// two-element array, 0 an empty one. It then hands both to any subscribers. It reports
        /// success whether or not anyone is subscribed. lparamUserData is not read; registration
        /// passes 0.
        /// </summary>
        private MeltazoLegacy.CTAUDENDPOINTRESULT MixerVolumeCallbackProcedure(
            IntPtr CTRegisterVolumeProcData,
            Int32 lparamUserData)
        {
            MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA VolProcData = new MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA { };
            VolProcData = (MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA)Marshal.PtrToStructure(CTRegisterVolumeProcData, typeof(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA));
            float[] ChannelsArray = new float[VolProcData.uiChannels];
            Marshal.Copy(VolProcData.pflChannelVolumesArray, ChannelsArray, 0, (int)VolProcData.uiChannels);

            //call UI callback
            if (AudioLibMixerVolumeCallback != null)
                AudioLibMixerVolumeCallback(VolProcData, ChannelsArray);

            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Register CTMixerSlider callback handler for the library AudioLibrary AudioLibMixerVolumeCallback function
        /// </summary>
        /// <param name="AVolumeCallback">The callback handler "HandleVolumeCallback"</param>
        public void RegisterAudioMixerVolumeCallback(AudioLibAVolumeCallbackHandle AVolumeCallback)
        {
            // Multicast add, so registering the same handler twice makes it run twice for each
            // notification.
            AudioLibMixerVolumeCallback += AVolumeCallback;
        }

        /// <summary>
        /// Unregisters the native callbacks of every entry, choosing the call by entry type, and
        /// then closes the monitoring collection. A failure is only written to debug output and the
        /// loop continues with the next entry. The list itself is not emptied;
        /// InitializeMixerControls clears it straight after calling this.
        /// </summary>
        public void UnregisterAllMixerCallback()
        {
            int NumOfHandle = MixerCtrlDataList.Count;

            for (int i = 0; i < NumOfHandle; ++i)
            {
                MixerCtrlData CtrlData = MixerCtrlDataList[i];
                if (CtrlData.CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl)
                {
                    if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success != MeltazoLegacy.CSCTUnregisterVolumeCallback(CtrlData.CallbackHandle))
                        Util.PrintDebug("Error: Unregister Volume Callback Failed");
                }
                else
                if (CtrlData.CtrlDataType == MixerCtrlDataType.OutVolOfAudioInputCtrl)
                {
                    // Zero marks a registration that failed in InitializeAudioMonitoringControl,
                    // so there is nothing to unregister for that part.
                    if (CtrlData.VolumeChangeHandle != IntPtr.Zero)
                    {
                        if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success != MeltazoLegacy.CSCTUnregisterMonitoringControlChangeCallback(CtrlData.VolumeChangeHandle))
                            Util.PrintDebug("Error: UnregisterControlChangeCallback for Volume");
                    }

                    if (CtrlData.MuteChangeHandle != IntPtr.Zero)
                    {
                        if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success != MeltazoLegacy.CSCTUnregisterMonitoringControlChangeCallback(CtrlData.MuteChangeHandle))
                            Util.PrintDebug("Error: UnregisterControlChangeCallback for Mute");
                    }
                }
            }

            //close monitoring control handle
            if (!collectionCTHandle.Equals(default(MeltazoLegacy.CTHANDLECOLLECTION)))
            {
                // The close runs only when the collection differs from its default, so a failed
                // open is not closed. Resetting it afterwards makes a second call do nothing here.
                MeltazoLegacy.CSCTCloseMonitoringControl(ref collectionCTHandle);
               collectionCTHandle = default(MeltazoLegacy.CTHANDLECOLLECTION);
            }
        }

        /// <summary>
        /// Rebuilds the whole list for the adapter in this order: the default playback endpoint and
        /// its monitoring entries, then other speaker render endpoints, then the remaining render
        /// endpoints, then capture endpoints, each group in enumeration order. For example,
        /// [speaker A render, HDMI non-speaker render, speaker B render (default), mic capture]
        /// becomes B, B's monitoring entries, A, HDMI, mic. bUpdateUI stays true throughout, so
        /// initial slider values are not written back. If enumeration fails, the list stays empty.
        /// </summary>
        public void InitializeMixerControls(string AAdapterName)
        {
            bUpdateUI = true;

            // Must run before the Clear below, because unregistering reads the handles stored in
            // the list entries.
            UnregisterAllMixerCallback();

            List<MeltazoLegacy.CTAUDENDPOINT> AudEndpointList = new List<MeltazoLegacy.CTAUDENDPOINT> { };
            AudEndpointList.Clear();

            MixerCtrlDataList.Clear();

            // Only endpoints in the active state are requested, so disabled or unplugged endpoints
            // get no slider.
            if (MeltazoUtil.GetMeltazoEndpointList(AAdapterName, AudEndpointList, MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active))
            {
                int index = 0;
                MeltazoLegacy.CTAUDENDPOINT AudEndpoint;

                //Default render device always comes on the first, so we can get the default render device first
                for (; index < AudEndpointList.Count; ++index)
                {
                    AudEndpoint = AudEndpointList[index];
                    if (AudEndpoint.dataflowAudEndpoint == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        // Matched by string equality against AudioLibrary.PlaybackEndpointID. If
                        // no render endpoint matches, there is no default entry and no monitoring
                        // collection is opened.
                        if (AudEndpoint.lpwszID == AudioLibrary.PlaybackEndpointID)
                        {
                            //Add the mixer control into the list
                            InitializeMasterVolumeControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerPlayback);

                            // Output Volume of Audio Input
                            InitializeInputMonitoringForEndpoint(AudEndpoint.lpwszID, CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput);

                            // Stopping at the first match ensures that at most one default entry
                            // is added and the monitoring collection is opened at most once.
                            break;
                        }
                    }
                }

                //Add the non-default built-in speaker list
                index = 0;
                for (; index < AudEndpointList.Count; ++index)
                {
                    AudEndpoint = AudEndpointList[index];
                    if (AudEndpoint.dataflowAudEndpoint == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        // The default endpoint is excluded here and in the next loop because the
                        // first loop has already added it.
                        if (AudEndpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker &&
                            AudEndpoint.lpwszID != AudioLibrary.PlaybackEndpointID)
                        {
                            //Add the mixer control into the list
                            InitializeMasterVolumeControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerPlayback);
                        }
                    }
                }

                //Add the non-default render device list, digital devices are put at last
                index = 0;
                for (; index < AudEndpointList.Count; ++index)
                {
                    AudEndpoint = AudEndpointList[index];
                    if (AudEndpoint.dataflowAudEndpoint == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        // This is the exact complement of the speaker test above, so the two loops
                        // together cover every non-default render endpoint once.
                        if (AudEndpoint.typeAudEndpoint != MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker &&
                            AudEndpoint.lpwszID != AudioLibrary.PlaybackEndpointID)
                        {
                            //Add the mixer control into the list
                            InitializeMasterVolumeControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerPlayback);
                        }
                    }
                }

                //Add the capture list
                index = 0;
                for (; index < AudEndpointList.Count; ++index)
                {
                    AudEndpoint = AudEndpointList[index];
                    // Capture entries get the recording type, which HandleSliderValueChanged
                    // routes to the same master volume call as playback.
                    if (AudEndpoint.dataflowAudEndpoint == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture)
                    {
                        //Add the mixer control into the list
                        InitializeMasterVolumeControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerRecording);
                    }
                }
            }

            // Cleared only after every entry has been created, so later user moves reach the
            // device.
            bUpdateUI = false;
        }

        /// <summary>
        /// Opens the endpoint's monitoring controls into the shared collectionCTHandle with flag 0
        /// and creates one entry per returned handle, each typed CTMixerOutVolOfAudioInput. If the
        /// open fails, the collection is reset to default so that UnregisterAllMixerCallback will
        /// not try to close it.
        /// </summary>
        private void InitializeInputMonitoringForEndpoint(string AEndpointID, CTMixerControl.CTMixerControlType AMixerControlType)
        {
            UInt32 OpenFlag = 0;

            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTOpenMonitoringControl(AEndpointID, OpenFlag, ref collectionCTHandle))
            {
                IntPtr[] HandleArray = new IntPtr[collectionCTHandle.dwCount];
                // Copies dwCount handles from the unmanaged array. A count of 0 yields no
                // monitoring entries.
                Marshal.Copy(collectionCTHandle.pHandleArray, HandleArray, 0, (int)collectionCTHandle.dwCount);

                for (int index = 0; index < HandleArray.Length; ++index)
                {
                    InitializeAudioMonitoringControl(HandleArray[index], AEndpointID, CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput);
                }
            }
            else
            {
                collectionCTHandle = default(MeltazoLegacy.CTHANDLECOLLECTION);
            }
        }

        /// <summary>
        /// Builds the slider for one monitoring handle, titled with the connector name. If the name
        /// cannot be read, it returns null and adds no entry. It reads the initial level and mute,
        /// then registers volume and mute change callbacks with the handle as user data. A failed
        /// registration is stored as zero, and the entry is still added.
        /// </summary>
        private CTMixerControl InitializeAudioMonitoringControl(IntPtr AMonitoringHandle, string AMonitoringEndpointID, CTMixerControl.CTMixerControlType AMixerControlType)
        {
            // Audio Input Monitoring Control
            //title
            string MonitoringConnectorName = "";
            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success != MeltazoLegacy.CSCTGetNameOfConnectorOfMonitoringControl(AMonitoringHandle, ref MonitoringConnectorName))
                return null;

            //OK, Create MixerSlider
            Util.PrintDebug("Audio monitoring for :" + MonitoringConnectorName);
            MixerCtrlData MixerCtrl = new MixerCtrlData { };
            MixerCtrl.EndpointID = AMonitoringEndpointID;
            MixerCtrl.CtrlDataType = MixerCtrlDataType.OutVolOfAudioInputCtrl;
            MixerCtrl.MonitoringHandle = AMonitoringHandle;

            MixerCtrl.MixerSlider = new CTMixerControl();
            MixerCtrl.MixerSlider.MixerControlType = AMixerControlType;
            MixerCtrl.MixerSlider.MixerEndpointID = AMonitoringEndpointID;
            MixerCtrl.MixerSlider.MonitoringHandle = AMonitoringHandle;
            MixerCtrl.MixerSlider.MixerTitle = MonitoringConnectorName;

            // Both handlers are shared by every slider and pick their action from
            // MixerControlType.
            MixerCtrl.MixerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.HandleSliderValueChanged);
            MixerCtrl.MixerSlider.MuteButtonClick += new RoutedEventHandler(this.HandleMuteButtonClick);

            //volume
            float MasterVolume = 0.0f;
            // If a read fails, the slider keeps its default value; the same holds for the mute
            // read below.
            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetHighestVolumeLevelOfMonitoringControl(AMonitoringHandle, true, ref MasterVolume))
            {
                MixerCtrl.MixerSlider.MasterVolume = (double)(MasterVolume);
            }

            //mute
            bool MuteStatus = false;
            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetMuteOfMonitoringControl(AMonitoringHandle, ref MuteStatus))
            {
                MixerCtrl.MixerSlider.IsMute = MuteStatus;
            }

            //register volume monitoring callback
            IntPtr VolumeCallbackHandle = IntPtr.Zero;
            // Passing the monitoring handle as user data is what lets UpdateAudioMonitoringControl
            // compare lparamUserData with MonitoringHandle.
            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success ==
                 MeltazoLegacy.CSCTRegisterMonitoringControlChangeCallback(AMonitoringHandle, MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume,
                                                                         MonitoringControlChangeCallbackProc, AMonitoringHandle, ref VolumeCallbackHandle))
            {
                MixerCtrl.VolumeChangeHandle = VolumeCallbackHandle;
            }
            else
                MixerCtrl.VolumeChangeHandle = IntPtr.Zero;

            //register mute monitoring callback
            IntPtr MuteCallbackHandle = IntPtr.Zero;
            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success ==
                 MeltazoLegacy.CSCTRegisterMonitoringControlChangeCallback(AMonitoringHandle, MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute,
                                                                         MonitoringControlChangeCallbackProc, AMonitoringHandle, ref MuteCallbackHandle))
            {
                MixerCtrl.MuteChangeHandle = MuteCallbackHandle;
            }
            else
                MixerCtrl.MuteChangeHandle = IntPtr.Zero;

            // Monitoring entries never go through CheckEnableMixerSettings; their settings are
            // always disabled.
            MixerCtrl.MixerSlider.EnableMixerSettings = false;

            //Add the mixer control into the list
            MixerCtrlDataList.Add(MixerCtrl);

            return MixerCtrl.MixerSlider;
        }

        /// <summary>
        /// Finds the first entry whose endpoint and monitoring handle both match, rereads only the
        /// part named by APARTSUBTYPE, and writes it into the slider under bUpdateUI. A matching
        /// entry with any other subtype changes nothing. If no entry matches, the call has no
        /// effect.
        /// </summary>
        public void UpdateAudioMonitoringControl(string AEndpointID, MeltazoLegacy.CTPARTSUBTYPE APARTSUBTYPE, IntPtr lparamUserData)
        {
            int MixerCtrlNum = MixerCtrlDataList.Count;

            for (int index = 0; index < MixerCtrlNum; ++index)
            {
                MixerCtrlData MixerCtrl = MixerCtrlDataList[index];
                if ((MixerCtrl.EndpointID == AEndpointID) && (MixerCtrl.MonitoringHandle == lparamUserData))
                {
                    // Without this, setting MasterVolume would fire HandleSliderValueChanged and
                    // send the same level straight back to the device.
                    bUpdateUI = true;

                    if (APARTSUBTYPE == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume)
                    {
                        //read volume
                        float MasterVolume = 0.0f;
                        if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetHighestVolumeLevelOfMonitoringControl(MixerCtrl.MonitoringHandle, true, ref MasterVolume))
                        {
                            MixerCtrl.MixerSlider.MasterVolume = (double)(MasterVolume);
                        }
                    }
                    else
                    if (APARTSUBTYPE == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute)
                    {
                        //read mute
                        bool MuteStatus = false;
                        if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetMuteOfMonitoringControl(MixerCtrl.MonitoringHandle, ref MuteStatus))
                        {
                            MixerCtrl.MixerSlider.IsMute = MuteStatus;
                        }
                    }

                    bUpdateUI = false;

                    break;
                }
            }
        }

        //public /////////////////////////////////////////////
        public CTMixerControl AddMasterVolumeMixerControl(string AAudEndpointID, string ACurrentAdapterName)
        {
            // Returns null when a master entry for the endpoint already exists, when its info
            // cannot be read, when it belongs neither to the adapter nor to an associated device,
            // or when volume registration fails. Otherwise it returns the newly added slider.
            CTMixerControl NewMixerControl = null;
            bool bFound = false;
            for (int index = 0; index < MixerCtrlDataList.Count; ++index)
            {
                MixerCtrlData MixerCtrl = MixerCtrlDataList[index];
                if ((MixerCtrl.EndpointID == AAudEndpointID) && (MixerCtrl.CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl))
                {
                    bFound = true;
                    break;
                }
            }

            //if not in the mixer list, need to create a mixer slider control
            if (!bFound)
            {
                MeltazoLegacy.CTAUDENDPOINT AudEndpoint = new MeltazoLegacy.CTAUDENDPOINT { };
                // dwSize is set to the marshalled size of the struct before
                // CSCTGetAudioEndpointInfoEx fills it.
                AudEndpoint.dwSize = (UInt32)Marshal.SizeOf(AudEndpoint);
                if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetAudioEndpointInfoEx(AAudEndpointID, 0, ref AudEndpoint))
                {
                    // Only add the endpoint that is associted with current audio library
                    if (AudEndpoint.lpwszAudioAdapterFriendlyName == ACurrentAdapterName || MeltazoUtil.CheckIfAssociatedDevice(AudEndpoint.lpwszID))
                    {
                        bUpdateUI = true;
                        // Render endpoints become playback sliders; any other data flow becomes a
                        // recording slider.
                        NewMixerControl = InitializeMasterVolumeControl(AudEndpoint,
                            (AudEndpoint.dataflowAudEndpoint == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render) ? CTMixerControl.CTMixerControlType.CTMixerPlayback :
                                                                          CTMixerControl.CTMixerControlType.CTMixerRecording);
                        bUpdateUI = false;
                    }
                    // Released whenever the info call succeeded, whether or not an entry was
                    // created.
                    MeltazoLegacy.CSCTReleaseAudioEndpoint(ref AudEndpoint);
                }
            }

            return NewMixerControl;
        }

        /// <summary>
        /// Unregisters and removes every master entry for the endpoint, ignoring the unregister
        /// result. Monitoring entries for the same endpoint stay. The loop walks backwards so
        /// RemoveAt only shifts entries already visited; for example, matches at 1 and 2 are
        /// removed as 2, then 1, without skipping either.
        /// </summary>
        public void RemoveMasterVolumeMixerControl(string AAudEndpointID)
        {
            for (int i = MixerCtrlDataList.Count - 1; i >= 0; --i)
            {
                MixerCtrlData MixerCtrl = MixerCtrlDataList[i];
                if ((MixerCtrl.EndpointID == AAudEndpointID) && (MixerCtrl.CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl))
                {
                    MeltazoLegacy.CSCTUnregisterVolumeCallback(MixerCtrl.CallbackHandle);
                    MixerCtrlDataList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Creates a Mixer Control on the specified endpoint ID and adds it to the Mixer Controls List
        /// </summary>
        /// <param name="AudEndpoint">Audio Endpoint</param>
        /// <param name="AMixerControlType">Type of Mixer Control</param>        
        /// <returns>The Mixer Control that was created</returns>
        private CTMixerControl InitializeMasterVolumeControl(MeltazoLegacy.CTAUDENDPOINT AudEndpoint, CTMixerControl.CTMixerControlType AMixerControlType)
        {
            // Registration comes first. If it fails, no slider is built, nothing is added and null
            // is returned.
            MixerCtrlData MixerCtrl = new MixerCtrlData { };
            MixerCtrl.EndpointID = AudEndpoint.lpwszID;

            //register volume callback
            IntPtr Handle = IntPtr.Zero;
            // User data 0 is passed, matching the unused lparamUserData in
            // MixerVolumeCallbackProcedure.
            if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success ==
                 MeltazoLegacy.CSCTRegisterVolumeCallback(AudEndpoint.lpwszID, MixerVolumeCallbackProc, 0, ref Handle))
            {
                MixerCtrl.CtrlDataType = MixerCtrlDataType.MasterVolumeCtrl;
                MixerCtrl.CallbackHandle = Handle;

                MixerCtrl.MixerSlider = new CTMixerControl();
                MixerCtrl.MixerSlider.MixerControlType = AMixerControlType;
                MixerCtrl.MixerSlider.MixerEndpointID = AudEndpoint.lpwszID;
                MixerCtrl.MixerSlider.MixerTitle = AudEndpoint.lpwszDesc;

                // A jack-location subtitle is added only for microphone endpoints on the Mars
                // product.
                if ((ProductInfo.GetMeltazoProductID() == MeltazoProductID.Mars) &&
                    (AudEndpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone))
                    MixerCtrl.MixerSlider.MixerSubTitle = MalLgcyLib.GetJackLocationStr(AudEndpoint.lpwszID);

                MixerCtrl.MixerSlider.MixerEndpointType = (int)AudEndpoint.typeAudEndpoint;
                MixerCtrl.MixerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.HandleSliderValueChanged);
                MixerCtrl.MixerSlider.MuteButtonClick += new RoutedEventHandler(this.HandleMuteButtonClick);

                //Get the Master Volume
                float MasterVolume = 0.0f;
                if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetMasterVolume(AudEndpoint.lpwszID, true, ref MasterVolume))
                    MixerCtrl.MixerSlider.MasterVolume = (double)MasterVolume;

                //Get Mute Status
                bool MuteStatus = false;
                if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetMute(AudEndpoint.lpwszID, ref MuteStatus))
                    MixerCtrl.MixerSlider.IsMute = MuteStatus;

                // Runs after the endpoint ID and type are set on the slider. It writes the feature
                // support flags onto the slider and returns whether settings are enabled.
                MixerCtrl.MixerSlider.EnableMixerSettings = CheckEnableMixerSettings(AudEndpoint, MixerCtrl.MixerSlider);

                //Add the mixer control into the list
                MixerCtrlDataList.Add(MixerCtrl);

                return MixerCtrl.MixerSlider;
            }
            else
            {
                Util.PrintDebug("Error: Can not register Master Volume Callback for :" + AudEndpoint.lpwszID);
                return null;
            }
        }

        /// <summary>
        /// First marks features that cannot apply to this endpoint as not supported. It then probes
        /// the rest in order: balance, mic boost, AGC, listen, retask. It returns true at the first
        /// supported feature, so later flags keep their earlier values. For example, a stereo
        /// capture microphone with balance support returns true once balance is set, and mic boost
        /// is never probed. Returns false only when no feature is found.
        /// </summary>
        private bool CheckEnableMixerSettings(MeltazoLegacy.CTAUDENDPOINT AudEndpoint, CTMixerControl AMixerControl)
        {
            // Listen to device
            if ((AudEndpoint.dataflowAudEndpoint != MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture) ||
                ((AudEndpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_DigitalAudioInterface)))
            {
                // Listen-to-device stays possible only for capture endpoints that are not digital
                // audio interfaces.
                AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
            }

            // Mic Boost or Mic AGC
            if ((AudEndpoint.typeAudEndpoint != MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone) &&
                (AudEndpoint.typeAudEndpoint != MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MicrophoneArray))
            {
                AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            // Device Retask
            if (!ProductInfo.SupportRecordingDeviceRetask() ||
                AudEndpoint.dataflowAudEndpoint != MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture)
                AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

            // Endpoint Balance
            if (!ProductInfo.SupportEndpointBalanceControl() ||
                (!ProductInfo.SupportMicrophoneBalanceControl() &&
                 (AudEndpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone ||
                  AudEndpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MicrophoneArray ||
                  AudEndpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Headset_Microphone)))
            {
                // Balance is excluded when the product lacks endpoint balance, or for the three
                // microphone types when the product lacks microphone balance.
                AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            if (AMixerControl.MixerBalance != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                int iChCount = 0;
                if (MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success == MeltazoLegacy.CSCTGetChannelCount(AudEndpoint.lpwszID, ref iChCount))
                {
                    // Balance needs at least two channels, so a mono endpoint falls through to not
                    // supported.
                    if (iChCount > 1)
                    {
                        AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                        return true;
                    }
                }
            }
            // Reached when balance was excluded, the channel count could not be read, or the
            // endpoint has one channel or fewer.
            AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

            //Mic Boost
            if (AMixerControl.MixerMicBoost != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (CheckIfMicBoostSupported(AudEndpoint.lpwszID))
                {
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                else
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            //Mic AGC
            if (AMixerControl.MixerMicAGC != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (CheckIfMicAGCSupported(AudEndpoint.lpwszID))
                {
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                else
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            //Listen to Device
            if (AMixerControl.MixerListenToDevice != CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported)
            {
                // Filled in by the proprietary monitoring check and stored on the slider only when
                // that check succeeds.
                MeltazoControlID mcID = MeltazoControlID.Invalid;

                if (CheckIfOutputVolumeOfAudioInputEndpointSupported(AudEndpoint.lpwszID))
                {
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring;
                    return true;
                }
                else 
                if (MeltazoUtil.CheckIfSoundcoreProprietryInputMonitoringSupported(AudEndpoint.lpwszID, ref mcID))
                {
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring;
                    AMixerControl.MalControlID = mcID;
                    return true;
                }
                else
                if (ProductInfo.SupportSoftwareInputMonitoring())
                {
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring;
                    return true;
                }
                else
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
            }

            //Device Retask
            if (AMixerControl.MixerDeviceRetask != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                // Retask counts as supported when the endpoint has the MixerMultiplexInput control
                // feature.
                if (MeltazoUtil.CheckHasMeltazoControlFeature(AudEndpoint.lpwszID, MeltazoControlID.MixerMultiplexInput))
                {
                    AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                else
                    AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            return false;
        }

        /// <summary>
        /// Applies a volume notification to the first master entry whose EndpointID equals the
        /// notification's endpoint ID. Monitoring entries are skipped. Volume and mute are both
        /// written under bUpdateUI so neither is echoed back to the device.
        /// </summary>
        public void UpdateAudLibVolumeCallback(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA VolumeProcData)
        {
            int MixerCtrlNum = MixerCtrlDataList.Count;

            for (int index = 0; index < MixerCtrlNum; ++index)
            {
                MixerCtrlData MixerCtrl = MixerCtrlDataList[index];
                if (MixerCtrl.CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl)
                {
                    if (MixerCtrl.EndpointID == VolumeProcData.lpcwszAudEndpointID)
                    {
                        bUpdateUI = true;
                        MixerCtrl.MixerSlider.MasterVolume = VolumeProcData.flMasterVolume;
                        MixerCtrl.MixerSlider.IsMute = VolumeProcData.fMuted;
                        bUpdateUI = false;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Common event handler for all mixer sliders value change event
        /// </summary>
        /// <param name="sender">The CTMixerSlider</param>
        /// <param name="e">Event Param</param>
        public void HandleSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Code-driven updates return here, so values just read from the device are not written
            // back.
            if (bUpdateUI)
                return;

            if (!(sender is CTMixerControl)) return;

            CTMixerControl MixerSlider = sender as CTMixerControl;
            // The slider's double value is narrowed to float for the library set calls.
            float MasterVolume = (float)MixerSlider.MasterVolume;

            if ((MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerPlayback) ||
                (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerRecording))
            {
                Util.PrintDebug("Change Master Volume: " + MasterVolume.ToString());
                // Endpoint volume is set with AudioLibrary.CTAppGUID as context, whereas the
                // monitoring branch below uses SliderGuid.
                MeltazoLegacy.CSCTSetMasterVolume(MixerSlider.MixerEndpointID, true, MasterVolume, ref AudioLibrary.CTAppGUID);
            }
            else
            if (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput)
            {
                Util.PrintDebug("Change Audio Monitoring Volume: " + MasterVolume.ToString());
                MeltazoLegacy.CSCTSetVolumeLevelUniformOfMonitoringControl(MixerSlider.MonitoringHandle, true, MasterVolume, ref SliderGuid);
            }
        }

        /// <summary>
        /// Common event handler for all mixer mute button click event
        /// </summary>
        /// <param name="sender">The CTMixerSlider</param>
        /// <param name="e">Event Param</param>
        private void HandleMuteButtonClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is CTMixerControl)) return;

            //get the sender, a CTMixerSlider instance
            CTMixerControl MixerSlider = sender as CTMixerControl;

            // Sends the slider's current IsMute to the endpoint for playback and recording
            // sliders, or to the monitoring control otherwise. Any other slider type is ignored.
            if ((MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerPlayback) ||
                (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerRecording))
            {
                MeltazoLegacy.CSCTSetMute(MixerSlider.MixerEndpointID, MixerSlider.IsMute, ref AudioLibrary.CTAppGUID);
            }
            else
                if (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput)
                {
                    MeltazoLegacy.CSCTSetMuteOfMonitoringControl(MixerSlider.MonitoringHandle, MixerSlider.IsMute, ref SliderGuid);
                }
        }

        /// <summary>
        /// Tests support by registering a mic boost callback with a null handler and releasing it
        /// at once; a successful registration counts as support.
        /// </summary>
        private bool CheckIfMicBoostSupported(string AEndpointID)
        {
            IntPtr Handle = IntPtr.Zero;
            if (AudioLibrary.RegisterMicBoostCallback(AEndpointID, null, ref Handle))
            {
                AudioLibrary.UnregisterMicBoostCallback(Handle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same register-then-unregister probe as CheckIfMicBoostSupported, applied to
        /// AGC.
        /// </summary>
        private bool CheckIfMicAGCSupported(string AEndpointID)
        {
            IntPtr Handle = IntPtr.Zero;
            if (AudioLibrary.RegisterMicAGCCallback(AEndpointID, null, ref Handle))
            {
                AudioLibrary.UnregisterMicAGCCallback(Handle);
                return true;
            }
            return false;
        }

        private bool CheckIfOutputVolumeOfAudioInputEndpointSupported(string AEndpointID)
        {
            return false;
        }
    }
}
