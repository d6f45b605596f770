using System; 
using System.Collections.Generic; 
using System.Windows; 
using System.Collections; 
using CTSoundCore; 

namespace Meltazo {
    /// <summary>
    /// This is an interface between Meltazo GUI and Meltazo GUI Engine 
    /// Class:   MeltazoControl
    /// Created: 12/28/2007
    /// 
    /// </summary>
    public class MeltazoControl {
        #region Data Member
        // Soundcore object callback handler
        private SoundCoreCallbackHandler SoundCoreObjectCallback;
        // Meltazo control callback handler
        public event MeltazoCallbackHandler MeltazoCallback;

        // Playback endpoint control object list
        private List<SoundCoreObject>   PlaybackCtrlList = new List<SoundCoreObject>();        
        // Record endpoint control object list
        private List<SoundCoreObject>   RecordingCtrlList = new List<SoundCoreObject>();        
        // Current playback control object
        private SoundCoreObject         CurrentPlaybackCtrl = null;        
        // Current record control object
        private SoundCoreObject         CurrentRecordingCtrl = null;
        // Internal test flag
        private Boolean                 bInternalTest = false;
        #endregion        



        //
        // Constructor & Destructor of Meltazo control
        //

        /// <summary>
        /// constructor
        /// </summary>
        public MeltazoControl() {               
            // Register soundcore object callback handler
            SoundCoreObjectCallback = new SoundCoreCallbackHandler(OnSoundCoreObjectCallback);
            // Update internal test flag
            bInternalTest = MeltazoUtil.IsInternalTest();                        
        }

        //
        // Endpoint control methods
        //

        /// <summary>
        /// Create an playback soundcore object and bind its hardware
        /// </summary>
        /// <param name="ACLSID">string : [in] object GUID</param>
        /// <param name="AEndpointID">string : [in] endpoint id</param>
        /// <returns>MalCtrlInitResult : operation status</returns>
        public MalCtrlInitResult BindPlaybackEndpoint(string ACLSID, string AEndpointID) {
            Util.PrintDebug("Playback EndpointID: " + AEndpointID);
            // A new object is created on every call. Binding the same endpoint id twice adds a
            // second entry; Select and Remove then act on the first match only.
            SoundCoreObject PlaybackCtrlObj = new SoundCoreObject(ACLSID, AEndpointID);            
            if (PlaybackCtrlObj.IsInitialized) {
                // The shared handler is attached only on success, so failed objects never raise
                // Meltazo callbacks.
                PlaybackCtrlObj.evtSoundCoreCallbackHandler += SoundCoreObjectCallback;
                // Append handler to list
                PlaybackCtrlList.Add(PlaybackCtrlObj);
                return MalCtrlInitResult.Success;
            }
            else {
                MalCtrlInitResult Status;
                // The checks run in this order: a hardware bind failure is reported even if
                // getting the context also failed, and Unknown covers an object that bound and got
                // its context yet still is not initialized.
                if (!PlaybackCtrlObj.BindHardwareSuccess)
                    Status = MalCtrlInitResult.BindHardwareFail;
                else if (!PlaybackCtrlObj.GetContextSuccess)
                    Status = MalCtrlInitResult.GetContextFail;
                else
                    Status = MalCtrlInitResult.Unknown;
                // The failed object is released here. It is never added to the list, so no later
                // Remove or ClearAllEndpoints call will uninitialize it.
                PlaybackCtrlObj.Uninitialize();
                return Status;
            }
        }

        /// <summary>
        /// Get current playback soundcore object
        /// </summary>
        /// <returns>SoundCoreObject : playback soundcore object</returns>
        public SoundCoreObject GetCurrentPlaybackSoundcoreObject() {
            // This returns null until an endpoint is selected, and again after removal or
            // ClearAllEndpoints.
            return CurrentPlaybackCtrl;
        }

        /// <summary>
        /// Get current playback endpoint id
        /// </summary>
        /// <returns>string : playback endpoint id</returns>
        public string GetCurrentPlaybackEndpointID() {
            // An empty string stands for "no current playback endpoint", so an endpoint whose id
            // is empty cannot be told apart.
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetEndpointID;
            else
                return "";
        }

        /// <summary>
        /// Select playback endpoint with specific endpoint id
        /// </summary>
        /// <param name="AEndpointID">string : [in] endpoint id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool SelectPlaybackEndpoint(string AEndpointID) {
            // Find target endpoint in playback control list
            for (int i = 0; i < PlaybackCtrlList.Count; i++) {
                // Matching ignores case through ToLower, so ids differing only in letter case
                // select the same entry. A null AEndpointID throws, and an id that is not bound
                // leaves the current endpoint unchanged.
                if (PlaybackCtrlList[i].GetEndpointID.ToLower() == AEndpointID.ToLower()) {
                    // Only the current pointer changes. The previously current object stays bound
                    // and keeps delivering events.
                    CurrentPlaybackCtrl = PlaybackCtrlList[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove playback endpoint with specific endpoint id
        /// </summary>
        /// <param name="AEndpointID">string : [in] endpoint id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool RemovePlaybackEndpoint(string AEndpointID) {
            // Find target endpoint in playback control list
            for (int i = 0; i < PlaybackCtrlList.Count; i++) {
                // Matching is the same case-insensitive comparison as selection. The first
                // matching entry is removed.
                if (PlaybackCtrlList[i].GetEndpointID.ToLower() == AEndpointID.ToLower()) {
                    Util.PrintDebug("Remove Playback EndpointID: " + AEndpointID);
                    // The current pointer is cleared before Uninitialize, so no getter can hand
                    // out an object that has already been released.
                    if (CurrentPlaybackCtrl == PlaybackCtrlList[i])
                        CurrentPlaybackCtrl = null;
                    PlaybackCtrlList[i].Uninitialize();
                    // RemoveAt shifts later entries down, which is harmless only because the
                    // method returns right after removing.
                    PlaybackCtrlList.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Create an record soundcore object and bind its hardware
        /// </summary>
        /// <param name="ACLSID">string : [in] object GUID</param>
        /// <param name="AEndpointID">string : [in] endpoint id</param>
        /// <returns>MalCtrlInitResult : operation status</returns>
        public MalCtrlInitResult BindRecordingEndpoint(string ACLSID, string AEndpointID) {
            Util.PrintDebug("Record EndpointID: " + AEndpointID);
            // Like playback binding, each call creates a separate object, and duplicate endpoint
            // ids are not rejected.
            SoundCoreObject RecordingCtrlObj = new SoundCoreObject(ACLSID, AEndpointID);
            if (RecordingCtrlObj.IsInitialized) {
                // The handler is attached only to objects that initialized.
                RecordingCtrlObj.evtSoundCoreCallbackHandler += SoundCoreObjectCallback;                
                // Append handler to list
                RecordingCtrlList.Add(RecordingCtrlObj);
                return MalCtrlInitResult.Success;
            }
            else {
                MalCtrlInitResult Status;
                // The status priority matches playback binding: hardware bind failure first, then
                // context failure, then Unknown.
                if (!RecordingCtrlObj.BindHardwareSuccess)
                    Status = MalCtrlInitResult.BindHardwareFail;
                else if (!RecordingCtrlObj.GetContextSuccess)
                    Status = MalCtrlInitResult.GetContextFail;
                else
                    Status = MalCtrlInitResult.Unknown;
                // The failed recording object is released here because it never enters
                // RecordingCtrlList.
                RecordingCtrlObj.Uninitialize();
                return Status;
            }
        }

        /// <summary>
        /// Get current active recording soundcore object
        /// </summary>
        /// <returns>SoundCoreObject : recording soundcore object</returns>
        public SoundCoreObject GetCurrentRecordingSoundcoreObject() {
            // This returns null until a recording endpoint is selected, and again after removal or
            // ClearAllEndpoints.
            return CurrentRecordingCtrl;
        }

        /// <summary>
        /// Get current record endpoint id
        /// </summary>
        /// <returns>string : recording endpoint id</returns>
        public string GetCurrentRecordingEndpointID() {
            // An empty string stands for "no current recording endpoint".
            if (CurrentRecordingCtrl != null)
                return CurrentRecordingCtrl.GetEndpointID;
            else
                return "";
        }

        /// <summary>
        /// Select current recording endpoint with specific endpoint id
        /// </summary>
        /// <param name="AEndpointID">string :  [in] endpoint id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool SelectRecordingEndpoint(string AEndpointID) {
            // Find target endpoint in recording control list
            for (int i = 0; i < RecordingCtrlList.Count; i++) {
                // Case-insensitive first-match rule, as for playback. A null id throws.
                if (RecordingCtrlList[i].GetEndpointID.ToLower() == AEndpointID.ToLower()) {
                    CurrentRecordingCtrl = RecordingCtrlList[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove recording endpoint with specific endpoint id
        /// </summary>
        /// <param name="AEndpointID">string :  [in] endpoint id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool RemoveRecordingEndpoint(string AEndpointID) {
            // Find target endpoint in recording control list
            for (int i = 0; i < RecordingCtrlList.Count; i++) {
                if (RecordingCtrlList[i].GetEndpointID.ToLower() == AEndpointID.ToLower()) {
                    Util.PrintDebug("Remove Record EndpointID: " + AEndpointID);
                    // The current recording pointer is dropped before the object is released.
                    if (CurrentRecordingCtrl == RecordingCtrlList[i])
                        CurrentRecordingCtrl = null;
                    RecordingCtrlList[i].Uninitialize();
                    // The loop returns right after RemoveAt, so the index shift cannot skip an
                    // entry.
                    RecordingCtrlList.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove all endpoints
        /// </summary>
        public void ClearAllEndpoints() {
            // Current pointers are cleared first, so nothing exposes an object while it is being
            // uninitialized. The lists are emptied only after every object has been released.
            CurrentPlaybackCtrl = null;
            CurrentRecordingCtrl = null;
            for (int i = 0; i < PlaybackCtrlList.Count; i++)
                PlaybackCtrlList[i].Uninitialize();
            for (int i = 0; i < RecordingCtrlList.Count; i++)
                RecordingCtrlList[i].Uninitialize();
            PlaybackCtrlList.Clear();
            RecordingCtrlList.Clear();
        }



        /// <summary>
        /// Get current mode ID
        /// </summary>
        /// <returns>_etContext : current context id</returns>
        public _etContext GetCurrentModeID() {
            // Priority order is playback, then recording, then the internal test context, then
            // ctxNone. A recording endpoint's context is hidden whenever a playback endpoint is
            // current.
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.CurrentContextID;
            else if (CurrentRecordingCtrl != null)
                return CurrentRecordingCtrl.CurrentContextID;
            // For internal test
            else if (bInternalTest)
                return _etContext.ctxTHXTruStudioPCMusicQuattro;
            else
                return _etContext.ctxNone;
        }

        /// <summary>
        /// Refresh context of current endpoint
        /// </summary>
        /// <returns>bool : operation succeeded if true</returns>
        public bool RefreshContext() {
            // Only one endpoint is refreshed: playback if current, else recording. Returns false
            // when neither is current.
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.RefreshContext();
            else if (CurrentRecordingCtrl != null)
                return CurrentRecordingCtrl.RefreshContext();
            else
                return false;
        }

        /// <summary>
        /// Refresh context of specific soundcore object
        /// </summary>
        /// <param name="ASndCtrl">SoundCoreObject : [in] soundcore object</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool RefreshContext(SoundCoreObject ASndCtrl) {
            // A null object reports failure rather than throwing.
            if (ASndCtrl != null)
                return ASndCtrl.RefreshContext();
            else
                return false;
        }
        
      
        /// <summary>
        /// Change context
        /// </summary>
        /// <param name="AContext">_etContext : [in] new context id</param>
        /// <param name="AForceChange">bool : [in] if true, change context even same as current mode</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool ChangeContext(_etContext AContext, bool AForceChange) {
            // The comparison uses GetCurrentModeID. In internal test mode with no endpoint, that
            // reports the test context, so a request for that context returns false before any
            // device call. False is returned both for "already in this mode" and for "no current
            // endpoint", and callers cannot tell them apart.
            if (AContext == GetCurrentModeID() && !AForceChange)
                return false;
            else if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.SetContext(AContext, _etRestoreState.rsSoftReset);
            else if (CurrentRecordingCtrl != null)
                return CurrentRecordingCtrl.SetContext(AContext, _etRestoreState.rsSoftReset);
            return false;            
        }        

        /// <summary>
        /// Restore default endpoint context
        /// </summary>
        /// <returns>bool : operaion succeeded if true</returns>
        public bool RestoreDefault() {
            // Every bound endpoint is restored, not only the current ones, and a failure does not
            // stop the loop. The result is true if at least one endpoint reported success. With
            // empty lists it is false.
            bool Retval = false;
            // Restore context and global data for playback endpoints
            for (int i = 0; i < PlaybackCtrlList.Count; i++)
                Retval |= PlaybackCtrlList[i].RestoreDefault();
            // Restore context for recording endpoints
            for (int i = 0; i < RecordingCtrlList.Count; i++)
                Retval |= RecordingCtrlList[i].RestoreDefault();
            return Retval;            
        }


        /// <summary>
        /// receive soundcore callback
        /// </summary>
        /// <param name="AEndpointID">string : [in] endpoint id</param>
        /// <param name="AEventInfo">_stEventInfo : [in] notification event info</param>
        private void OnSoundCoreObjectCallback(string AEndpointID, _stEventInfo AEventInfo) {            
            _etFeature Feature = AEventInfo.eventData.callbackParam.featureId;
            uint ParamID = AEventInfo.eventData.callbackParam.paramId;
            // This stays 0 for every feature except the effects profile, so a subscriber cannot
            // tell a real zero multi name id from one that does not apply.
            uint MultiNameID = 0;
            // This debug line runs before the effects profile split. For that feature it prints
            // the packed 32-bit value, not the masked param id.
            Util.PrintDebug("Receive Callback: " + AEventInfo.@event.ToString() + " - " + 
                Feature.ToString() + " + " + ParamID.ToString("X") + " - " + AEndpointID);

            // For hardware profile, upper 16 bits carry the multi name id
            if (Feature == _etFeature.ftrEffectsProfile) {                
                // For the effects profile feature, the 32-bit param id packs two values. The low
                // 16 bits are the param id used for mapping, and the high 16 bits are the multi
                // name id passed to the Meltazo callback. For example, 0x00030002 gives ParamID 2
                // and MultiNameID 3. Without the mask, any id with upper bits set would fall
                // through to Invalid in GetMeltazoControlIDHWProfile.
                uint New32 = AEventInfo.eventData.callbackParam.paramId;                                
                ParamID = New32 & 0xFFFF;
                MultiNameID = (New32 >> 16) & 0xFFFF;
            }           

            // Reject action if endpoint controller has not been created            
            if (CurrentPlaybackCtrl == null && CurrentRecordingCtrl == null) {
                // The guard only checks that some current endpoint exists. An event from a bound
                // endpoint that is not current is still forwarded, with AEndpointID naming its
                // source, so subscribers must filter by endpoint id themselves.
                Util.PrintDebug("Both endpoints are not present");
                return;
            }
            MeltazoControlID MeltazoControl = MeltazoControlID.Invalid;
            // Event kinds not listed here leave MeltazoControl as Invalid, but the event is still
            // forwarded to the Meltazo callback.
            switch (AEventInfo.@event) {
                // Below events carry no meltazo control id
                case _etEventMask.EvtHardwareStatus:
                // Status events are forwarded with an Invalid control id. Subscribers must rely on
                // the event kind and endpoint id alone.
                case _etEventMask.EvtContextStatus:
                    break;
                // Only value and range changes consult the feature/param table. Any feature or
                // param missing from that table reaches subscribers as Invalid.
                case _etEventMask.EvtValueChanged:
                case _etEventMask.EvtValueRangeChanged:
                    MeltazoControl = GetMeltazoControlID(Feature, ParamID);
                    break;
                // Jack status always maps to JackStatus, whatever feature and param id the event
                // carries.
                case _etEventMask.EvtJackStatus:
                    MeltazoControl = MeltazoControlID.JackStatus;
                    break;
                // Button press carries no meltazo control id
                case _etEventMask.EvtButtonPress:
                    break;
            }
            // Call back to Meltazo layer
            if (MeltazoCallback != null)
                MeltazoCallback(AEventInfo.@event, MeltazoControl, MultiNameID, AEndpointID);
            return;
        }

        /// <summary>
        /// Get meltazo control id according to CTE feature id
        /// </summary>
        /// <param name="AFeatureID">_etFeature : [in] CTE feature id</param>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        public MeltazoControlID GetMeltazoControlID(_etFeature AFeatureID, uint AParamID) {
            // Map between feature id to meltazo control id
            switch (AFeatureID) {
                // Any feature not listed here maps to Invalid, and so does any param id a
                // per-feature table does not list.
                case _etFeature.ftrMeltazoDeviceControl:
                    return GetMeltazoControlIDMeltazoDeviceControl(AParamID);
                case _etFeature.ftrProcessingControl:
                    return GetMeltazoControlIDProcessingCtrl(AParamID);
                case _etFeature.ftrHWProfileControl:
                    return GetMeltazoControlIDHWProfileCtrl(AParamID);

                // Master Control
                case _etFeature.ftrEfxMasterControl:
                    return GetMeltazoControlIDEfxMasterControl(AParamID);
                case _etFeature.ftrDirectMonitorControl:
                    return GetMeltazoControlIDDirectMonitorControl(AParamID);

                // Playback - THX postfix
                case _etFeature.ftrCMSS3D:
                    return GetMeltazoControlIDCMSS3D(AParamID);
                case _etFeature.ftrDialogPlus:
                    return GetMeltazoControlIDDialogPlus(AParamID);
                case _etFeature.ftrSmartVolume:
                    return GetMeltazoControlIDSmartVolume(AParamID);
                case _etFeature.ftrCrystalizer:
                    return GetMeltazoControlIDCrystalizer(AParamID);
                case _etFeature.ftrGraphicEQ:
                    return GetMeltazoControlIDGraphicEQ(AParamID);
                case _etFeature.ftrXBass:
                    return GetMeltazoControlIDXBass(AParamID);
                case _etFeature.ftrBassManagement:
                    return GetMeltazoControlIDBassMgt(AParamID);
                // Playback - 3D
                case _etFeature.ftrSpeakerEnhancement:
                    return GetMeltazoControlIDSpkEnhancement(AParamID);
                case _etFeature.ftrSimpleSurround:
                    return GetMeltazoControlIDSimpleSurround(AParamID);
                case _etFeature.ftrSurroundType:
                    return GetMeltazoControlIDSurroundType(AParamID);
                case _etFeature.ftrEAXEnvironment:
                    return GetMeltazoControlIDEAXEnviron(AParamID);
                // Playback - EAX
                case _etFeature.ftrEAX3:
                    return GetMeltazoControlIDEAX3(AParamID);
                case _etFeature.ftrLineNoiseReduction:
                    return GetMeltazoControlIDLineNoiseReduction(AParamID);

                // Record - Microphone
                // Microphone - VoiceFX
                case _etFeature.ftrVIP_VoiceFX:
                    return GetMeltazoControlIDVIP_VoiceFX(AParamID);
                case _etFeature.ftrVIP_NoiseReduction:
                    return GetMeltazoControlIDNoiseReduction(AParamID);
                case _etFeature.ftrVIP_AEC:
                    return GetMeltazoControlIDVIP_AEC(AParamID);
                case _etFeature.ftrVIP_MicSmartVolume:
                    return GetMeltazoControlIDMicSmartVolume(AParamID);
                case _etFeature.ftrVIP_MicArray:
                    return GetMeltazoControlIDVIP_MicArray(AParamID);
                // Microphone - Equalizer
                case _etFeature.ftrVIP_MicEQ:
                    return GetMeltazoControlIDVIP_MicEQ(AParamID);
                case _etFeature.ftrVIP_DualMic:
                    return GetMeltazoControlIDVIP_DualMicEndFiring(AParamID);
                // Microphone - ANC
                case _etFeature.ftrANC:
                    return GetMeltazoControlIDANC(AParamID);
                // Cinematic Audio
                case _etFeature.ftrDolbyDigital:
                    return GetMeltazoControlIDDolbyDigital(AParamID);
                case _etFeature.ftrDDLive:
                    return GetMeltazoControlIDDDLive(AParamID);
                case _etFeature.ftrDTSInteractive:
                    return GetMeltazoControlIDDTSInteractive(AParamID);

                // Advance
                case _etFeature.ftrXena2Control:
                    return GetMeltazoControlIDXena2Control(AParamID);
                case _etFeature.ftrBattery:
                    return GetMeltazoControlIDBattery(AParamID);
                case _etFeature.ftrLEDControl:
                    return GetMeltazoControlIDLEDControl(AParamID);
                case _etFeature.ftrSirenControl:
                    return GetMeltazoControlIDSirenControl(AParamID);
                case _etFeature.ftrUSBPowerOverdrive:
                    return GetMeltazoControlIDUSBPowerOverdrive(AParamID);
                case _etFeature.ftrBluetoothAutoConnect:
                    return GetMeltazoControlIDBluetoothAutoConnect(AParamID);
                // This expects ParamID already reduced to its low 16 bits, as
                // OnSoundCoreObjectCallback does. Direct callers must mask it the same way.
                case _etFeature.ftrEffectsProfile:
                    return GetMeltazoControlIDHWProfile(AParamID);
                case _etFeature.ftrDeviceControlPermission:
                    return GetMeltazoControlIDDeviceControlPermission(AParamID);

                // Unknown features are not an error; the event is simply forwarded with Invalid.
                default:
                    return MeltazoControlID.Invalid;
            }

        }

        /// <summary>
        /// Get meltazo id Cmss3d feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDCMSS3D(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXSurroundEnable;
                case 1:
                    return MeltazoControlID.THXSurroundValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo id for Dialog plus feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDDialogPlus(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXDlgPlusEnable;
                case 1:
                    return MeltazoControlID.THXDlgPlusValue;
                default:                    
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo id for Smart Volume feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDSmartVolume(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXSmrtVolEnable;
                case 1:
                    return MeltazoControlID.THXSmrtVolValue;
                case 2:
                    return MeltazoControlID.THXSmrtVolMode;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo id for Crystalizer feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDCrystalizer(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXCrystalEnable;
                case 1:
                    return MeltazoControlID.THXCrystalValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo id for Graphic Equalizer feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDGraphicEQ(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.EqualizerEnable;
                case 1:
                    return MeltazoControlID.EqualizerPreamp;
                // Param 2 is band 1, so band n is param n+1. For example, param 7 is band 6.
                case 2:
                    return MeltazoControlID.EqualizerBand1;
                case 3:
                    return MeltazoControlID.EqualizerBand2;
                case 4:
                    return MeltazoControlID.EqualizerBand3;
                case 5:
                    return MeltazoControlID.EqualizerBand4;
                case 6:
                    return MeltazoControlID.EqualizerBand5;
                case 7:
                    return MeltazoControlID.EqualizerBand6;
                case 8:
                    return MeltazoControlID.EqualizerBand7;
                case 9:
                    return MeltazoControlID.EqualizerBand8;
                case 10:
                    return MeltazoControlID.EqualizerBand9;
                case 11:
                    return MeltazoControlID.EqualizerBand10;
                // Preset params use a fixed block: 256 enumerates, 257 is rejected, 258 is the
                // active preset, 259 saves and 260 removes. VoiceFX and MicEQ follow the same
                // numbers.
                case 256:
                    return MeltazoControlID.EqualizerEnumPreset;
                case 257:
                    return MeltazoControlID.Invalid;
                case 258:
                    return MeltazoControlID.EqualizerActivePreset;
                case 259:
                    return MeltazoControlID.EqualizerSavePreset;
                case 260:
                    return MeltazoControlID.EqualizerRemovePreset;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for xBass : amplify low frequency
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDXBass(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXBassEnable;
                case 1:
                    return MeltazoControlID.THXBassValue;
                case 2:
                    return MeltazoControlID.THXBassFreqValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for TruBass : speaker crossover filter
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDBassMgt(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.SpkSwfMgtEnable;
                case 1:
                    return MeltazoControlID.SpkSwfMgtFreqValue;
                // Params 2 to 5 fall through to Invalid.
                case 6:
                    return MeltazoControlID.SpkSwfBoostEnable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for Speaker Boost feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDSpkEnhancement(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXSpeakerEQ;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for Simple Surround feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id for Simple Surround feature</returns>
        private MeltazoControlID GetMeltazoControlIDSimpleSurround(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXSimpleSurroundEnable;
                case 1:
                    return MeltazoControlID.THXSimpleSurroundValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo id for Surround feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE parma id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDSurroundType(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.THXSurroundActiveType;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for EAX Environ feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDEAXEnviron(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.EAXEnvEnable;
                case 1:
                    return MeltazoControlID.EAXEnvValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for EAX 3.0 feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDEAX3(uint AParamID) {
            switch (AParamID) {                
                // Only the enumerate and active entries of the preset block are mapped here. 257,
                // 259 and 260 fall to Invalid.
                case 256:
                    return MeltazoControlID.EAX3EnumPreset;
                case 258:
                    return MeltazoControlID.EAX3ActivePreset;
                // Reject EAX 3.0 environ param
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for Line Noise Reduction feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDLineNoiseReduction(uint AParamID) {
            // Line noise reduction feature is disabled
            return MeltazoControlID.Invalid;
        }

        /// <summary>
        /// Get meltazo id for Voice Fx feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDVIP_VoiceFX(uint AParamID) {            
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.MicVoiceFXEnable;
                case 256:
                    return MeltazoControlID.MicVoiceFXEnumPreset;
                case 258:
                    return MeltazoControlID.MicVoiceFXActivePreset;
                case 259:
                    return MeltazoControlID.MicVoiceFXSavePreset;
                case 260:
                    return MeltazoControlID.MicVoiceFXRemovePreset;
                // Reject local parameter
                case 257:
                    return MeltazoControlID.Invalid;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for Noise Reduction feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDNoiseReduction(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.MicNoiseEnable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for AEC feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDVIP_AEC(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.MicEchoEnable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for Mic Smart Volume feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDMicSmartVolume(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.MicSmrtVolEnable;
                case 1:
                    return MeltazoControlID.MicSmrtVolValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo id for VIP Mic Array
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDVIP_MicArray(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.MicVoiceFcsEnable;
                // Param 1 is not listed, so it maps to Invalid.
                case 2:
                    return MeltazoControlID.MicVoiceFcsValue;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for Voice EQ feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDVIP_MicEQ(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.MicEqEnable;
                case 258:
                    return MeltazoControlID.MicEqActivePreset;
                case 256:
                    return MeltazoControlID.MicEqEnumPreset;
                case 259:
                    return MeltazoControlID.MicEqSavePreset;
                case 260:
                    return MeltazoControlID.MicEqRemovePreset;
                // As with the graphic equalizer, band n is param n+1. Param 1 is listed further
                // down as rejected.
                case 2:
                    return MeltazoControlID.MicEqBand1;
                case 3:
                    return MeltazoControlID.MicEqBand2;
                case 4:
                    return MeltazoControlID.MicEqBand3;
                case 5:
                    return MeltazoControlID.MicEqBand4;
                case 6:
                    return MeltazoControlID.MicEqBand5;
                case 7:
                    return MeltazoControlID.MicEqBand6;
                case 8:
                    return MeltazoControlID.MicEqBand7;
                case 9:
                    return MeltazoControlID.MicEqBand8;
                // Reject local parameters
                case 1:
                case 257:
                    return MeltazoControlID.Invalid;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for VIP Dual-Mic
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDVIP_DualMicEndFiring(uint AParamID) {
            // Every param id maps to Invalid, so dual-mic events always reach subscribers without
            // a control id.
            return MeltazoControlID.Invalid;
        }
        
        /// <summary>
        /// Get meltazo id for ANC feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDANC(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.ANCEnable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for CineDec Dolby Digital feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDDolbyDigital(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.CineDecDRCMode;
                case 1:
                    return MeltazoControlID.CineDecDPLMode;
                // Param 2 is not listed, so it maps to Invalid.
                case 3:
                    return MeltazoControlID.CineDecDDExMode;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for CineEnc DD live feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE command index</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDDDLive(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.CineEncDDLEnable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }
        
        /// <summary>
        /// Get meltazo id for DTS Interactive feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>meltazo id</returns>
        private MeltazoControlID GetMeltazoControlIDDTSInteractive(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.CineEncDTSEnable;
                case 1:
                    return MeltazoControlID.CineEncDTSNeoPCEnable;
                case 2:
                    return MeltazoControlID.CineEncDTSNeoPCMode;
                case 3:
                    return MeltazoControlID.CineEncDTSNeoPCLevel;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for "Meltazo Device Control" feature
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDMeltazoDeviceControl(uint AParamID) {
            switch (AParamID) {
                // Feature controller
                // Config mic on mixer level
                case 1:
                    return MeltazoControlID.MicLineMic1Config;
                case 2:
                    return MeltazoControlID.MicLineMic2Config;

                // Jack config
                case 11:
                    return MeltazoControlID.JackEnumDeviceConfig;
                case 10:
                    return MeltazoControlID.JackDeviceConfig;
                case 0:
                    return MeltazoControlID.JackLineOutConfig;
                // Param 9 yields the same JackStatus id that EvtJackStatus events always carry.
                case 9:
                    return MeltazoControlID.JackStatus;
                case 8:
                    return MeltazoControlID.JackInfo;

                // Digital out
                case 5:
                    return MeltazoControlID.AdvBitMatch;
                case 3:
                    return MeltazoControlID.AdvSpdifOutSource;
                case 12:
                    return MeltazoControlID.MixerEnumMultiplexInputs;
                case 13:
                    return MeltazoControlID.MixerMultiplexInput;
                case 14:
                    return MeltazoControlID.SpkEnumMultiplexOutputs;
                case 15:
                    return MeltazoControlID.SpkMultiplexOutput;
                case 16:
                    return MeltazoControlID.SpkHpLoadSettings;
                case 17:
                    return MeltazoControlID.SpkRetainHpLoadSettings;
                case 18:
                    return MeltazoControlID.MixerEnumAssociatedDeviceData;
                // Params 4, 6 and 7 are not listed and map to Invalid.
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for Processing control
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDProcessingCtrl(uint AParamID) {
            switch (AParamID) {
                //Speaker configuration - Processing
                case 0:
                    return MeltazoControlID.SpkConfig;
                case 1:
                    return MeltazoControlID.SpkPhysicalSpkConfig;
                case 2:
                    return MeltazoControlID.SpkSizeSpkConfig;
                case 3:
                    return MeltazoControlID.SpkEnumSpkConfig;

                //Microphone - Advance Setting
                case 6:
                    return MeltazoControlID.MicEnumVIPSource;
                case 4:
                    return MeltazoControlID.MicVIPSourceSelect;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for HW Profile control panel
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDHWProfileCtrl(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.AdvNumHWProfileTHX;
                case 1:
                    return MeltazoControlID.AdvSaveHWProfileTHX;
                case 2:
                    return MeltazoControlID.AdvSaveHWProfileTHXValid;
                case 3:
                    return MeltazoControlID.AdvLoadHWProfileTHX;
                case 4:
                    return MeltazoControlID.AdvQueryHWProfileTHX;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for master control panel
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDEfxMasterControl(uint AParamID) {
            switch (AParamID) {
                // Only params 2, 5, 6 and 7 are mapped. Params 0, 1, 3 and 4 are dropped as
                // Invalid.
                case 2:
                    return MeltazoControlID.THXMasterOnOff;
                case 5:
                    return MeltazoControlID.MicMasterOnOff;
                case 6:
                    return MeltazoControlID.ScoutModeOnOff;
                case 7:
                    return MeltazoControlID.SBXMasterOnOff;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for USB power overdrive mode
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDUSBPowerOverdrive(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.AdvUSBPowerOverdrive;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for LED control feature.
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDLEDControl(uint AParamID) {
            switch (AParamID) {
                case 0:                    
                    return MeltazoControlID.AdvLEDOnOff;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for siren control feature.
        /// </summary>
        /// <param name="AParamID">uint : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDSirenControl(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.AdvSirenCtrlEnable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for BluetoothAutoConnect feature.
        /// </summary>
        /// <param name="AParamID">uint : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDBluetoothAutoConnect(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.AdvBluetoothAutoConnect;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for hardware profile feature.
        /// </summary>
        /// <param name="AParamID">uint : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDHWProfile(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.ProfileNum;
                case 1:
                    return MeltazoControlID.ProfileInfo;
                case 2:
                    return MeltazoControlID.ProfileSave;
                case 3:
                    return MeltazoControlID.ProfileLoad;
                case 4:
                    return MeltazoControlID.ProfileActive;
                case 5:
                    return MeltazoControlID.ProfileDetail;
                // Param 6 is not listed, so it maps to Invalid.
                case 7:
                    return MeltazoControlID.ProfileAvatarID;
                case 8:
                    return MeltazoControlID.ProfileRestore;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for device control permission feature.
        /// </summary>
        /// <param name="AParamID">uint : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDDeviceControlPermission(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.DeviceControlPermissionState;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for XE2Control
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDXena2Control(uint AParamID) {
            switch (AParamID) {
                // Params 0 to 11 map one-to-one; anything above 11 is Invalid.
                case 0:
                    return MeltazoControlID.Xena2ControlSlotcardStatus;
                case 1:
                    return MeltazoControlID.Xena2ControlHeadsetStatus;
                case 2:
                    return MeltazoControlID.Xena2ControlPulsation;
                case 3:
                    return MeltazoControlID.Xena2ControlIntensity;
                case 4:
                    return MeltazoControlID.Xena2ControlBatteryLevel;
                case 5:
                    return MeltazoControlID.Xena2ControlBatteryLevelStepSize;
                case 6:
                    return MeltazoControlID.Xena2ControlBatteryChargingStatus;
                case 7:
                    return MeltazoControlID.Xena2ControlLowBattStatus;
                case 8:
                    return MeltazoControlID.Xena2ControlUSBPowered;
                case 9:
                    return MeltazoControlID.Xena2ControlPollingInterval;
                case 10:
                    return MeltazoControlID.Xena2ControlTxVersion;
                case 11:
                    return MeltazoControlID.Xena2ControlRxVersion;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for BatteryInformation
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDBattery(uint AParamID) {
            switch (AParamID) {
                case 0:
                    return MeltazoControlID.BatteryInfo;
                case 1:
                    return MeltazoControlID.BatteryLevel;
                case 2:
                    return MeltazoControlID.BatteryStatus;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get meltazo control id for DirectMonitor
        /// </summary>
        /// <param name="AParamID">unsigned long : [in] CTE param id</param>
        /// <returns>MeltazoControlID : meltazo control id</returns>
        private MeltazoControlID GetMeltazoControlIDDirectMonitorControl(uint AParamID) {
            switch (AParamID) {
                // Param 6 is the enumerated source list; the enable switches use 0 to 5.
                case 6:
                    return MeltazoControlID.MixerEnumDirectMonitorSource;
                case 0:
                    return MeltazoControlID.MixerDirectMonitorLineIn1Enable;
                case 4:
                    return MeltazoControlID.MixerDirectMonitorLineIn2Enable;
                case 1:
                    return MeltazoControlID.MixerDirectMonitorMic1Enable;
                case 5:
                    return MeltazoControlID.MixerDirectMonitorMic2Enable;
                case 2:
                    return MeltazoControlID.MixerDirectMonitorFPMic1Enable;
                case 3:
                    return MeltazoControlID.MixerDirectMonitorFPAux1Enable;
                default:
                    return MeltazoControlID.Invalid;
            }
        }

        /// <summary>
        /// Get channel context list
        /// </summary>
        /// <returns>List(Of _etContext) : context list, null if invalid</returns>
        public List<_etContext> GetModeList() {
            // The list comes from playback when current, else from recording. Null, not an empty
            // list, signals that no endpoint is current outside test mode.
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetContextList();
            else if (CurrentRecordingCtrl != null)
                return CurrentRecordingCtrl.GetContextList();
            // For internal test
            else if (bInternalTest) {
                // A new test list is built on every call, so callers may modify it freely.
                List<_etContext> TestContextList = new List<_etContext>();
                TestContextList.Add(_etContext.ctxTHXTruStudioPCMusicQuattro);
                TestContextList.Add(_etContext.ctxTHXTruStudioPCGame);
                TestContextList.Add(_etContext.ctxTHXTruStudioPCMovieForte);
                return TestContextList;
            }
            // Return null to indicate invalid 
            else
                return null;
        }

        /// <summary>
        /// Set deivce control permission
        /// </summary>
        /// <param name="ASndCtrl">SoundCoreObject : [in] soundcore object</param>
        /// <param name="AEnable">bool : [in] if true, permission allowed</param>
        /// <returns>bool : true - device control permitted, false otherwise</returns>
        public bool SetDeviceControlPermissionState(SoundCoreObject ASndCtrl, bool AEnable) {
            if (ASndCtrl != null && ASndCtrl.ValidateParamInfo(MeltazoControlID.DeviceControlPermissionState)) {
                // This overload only writes the device. It does not update DeviceControlPermitted.
                // A null object, or one that does not validate the permission param, counts as
                // permitted and yields true.
                if (!ASndCtrl.SetParamBool(MeltazoControlID.DeviceControlPermissionState, AEnable)) {
                    return false;
                }
                // After a successful write the result equals AEnable. Revoking permission
                // therefore returns false even when the write worked.
                return AEnable;
            }
            return true;
        }


        /// <summary>
        /// Set device control permission state for playback and recording soundcore object
        /// </summary>
        /// <param name="AEnable">bool : [in] if true, interface permitted</param>
        /// <returns>bool : true - control permmited in soundcore objects, false otherwise</returns>
        public bool SetDeviceControlPermissionState(bool AEnable) {
            bool bApply = true;
            bool Succeeded = true;
            bool Enable;
            // Playback  device
            SoundCoreObject PlaybackCtrlObj = CurrentPlaybackCtrl;
            if (PlaybackCtrlObj != null && PlaybackCtrlObj.ValidateParamInfo(MeltazoControlID.DeviceControlPermissionState)) {
                Enable = false;
                if (bApply) {
                    Enable = PlaybackCtrlObj.SetParamBool(MeltazoControlID.DeviceControlPermissionState, AEnable);
                }

                // The cached flag becomes AEnable only when the write succeeded. A failed write
                // leaves the object marked not permitted, whichever way AEnable went.
                PlaybackCtrlObj.DeviceControlPermitted = Enable ? AEnable : false;
                // Succeeded starts true and can only drop. With AEnable false, the method returns
                // false whenever a current endpoint supports the param. Endpoints without the
                // param leave it unchanged, and with none it stays true.
                Succeeded = Succeeded && PlaybackCtrlObj.DeviceControlPermitted;
            }

            // Record device
            {
                SoundCoreObject RecCtrlObj = CurrentRecordingCtrl;
                if (RecCtrlObj != null && RecCtrlObj.ValidateParamInfo(MeltazoControlID.DeviceControlPermissionState)) {
                    Enable = false;
                    if (bApply)
                        Enable = RecCtrlObj.SetParamBool(MeltazoControlID.DeviceControlPermissionState, AEnable);

                    // The recording endpoint follows the same rule as playback: the flag is
                    // AEnable only if the write succeeded, and false otherwise.
                    RecCtrlObj.DeviceControlPermitted = Enable ? AEnable : false;
                    Succeeded = Succeeded && RecCtrlObj.DeviceControlPermitted;
                }
            }

            // Succeeded if both soundcore object changes state
            return Succeeded;
        }

        /// <summary>
        /// revoke device control permission state for soundcore object
        /// </summary>
        public void RevokeDeviceControlPermissionState() {
            // Playback device
            {
                SoundCoreObject PlaybackCtrlObj = CurrentPlaybackCtrl;
                // Only the cached DeviceControlPermitted flag is cleared. Nothing is written to
                // the device, unlike SetDeviceControlPermissionState.
                if (PlaybackCtrlObj != null && PlaybackCtrlObj.ValidateParamInfo(MeltazoControlID.DeviceControlPermissionState))
                    PlaybackCtrlObj.DeviceControlPermitted = false;

            }
          
            // Record device
            {
                SoundCoreObject RecCtrlObj = CurrentRecordingCtrl;
                if (RecCtrlObj != null && RecCtrlObj.ValidateParamInfo(MeltazoControlID.DeviceControlPermissionState))
                    RecCtrlObj.DeviceControlPermitted = false;
            }
        }

        /// <summary>
        /// get current control permission
        /// </summary>
        /// <returns>bool : true - control is permmitted, false otherwise</returns>
        public bool GetDeviceControlPermitted() {
            // This defaults to true, so with no current endpoint, control counts as permitted.
            bool Permitted = true;
            // Playback device
            {
                SoundCoreObject SndCtrlObj = CurrentPlaybackCtrl;
                if (SndCtrlObj != null) {
                    // "And" terms so that permission can only be enabled when all objects are permitted
                    Permitted = SndCtrlObj.DeviceControlPermitted;
                }
            }
            // Recording device
            if (Permitted) {
                // The recording endpoint is read only when playback is permitted or absent. A
                // missing recording endpoint keeps the playback result.
                SoundCoreObject SndCtrlObj = CurrentRecordingCtrl;
                if (SndCtrlObj != null)
                    Permitted = SndCtrlObj.DeviceControlPermitted;
            }
            return Permitted;
        }

        /// <summary>
        /// Check if soundcore object has A Feature ID
        /// </summary>
        /// <param name="AFeatureID">_etFeature : [in] feature id</param>
        /// <returns>bool : operation succeeded if feature id exists in at least one object</returns>
        public bool HasFeatureID(_etFeature AFeatureID){
            // The internal test flag forces true even when neither endpoint has the feature.
            bool Exists = false;
            // Check feature ID from playback soundcore object
            if (CurrentPlaybackCtrl != null) 
                Exists = CurrentPlaybackCtrl.HasFeatureID(AFeatureID);
            // Check feature ID from recording soundcore object
            if (!Exists && CurrentRecordingCtrl != null)
                Exists = CurrentRecordingCtrl.HasFeatureID(AFeatureID);
            // Return result
            return (Exists || bInternalTest);
        }

        /// <summary>
        /// Get soundcore object according feature id
        /// </summary>
        /// <param name="AFeatureID">_etFeature : [in] CTE feature id</param>
        /// <returns>SoundCoreObject : feature supported soundcore object</returns>
        private SoundCoreObject GetSoundCoreCtrl(_etFeature AFeatureID) {
            // Searching feature id from playback control
            if (CurrentPlaybackCtrl != null) {
                // Lookup by feature searches both current endpoints, playback first, unlike lookup
                // by control id, which routes by group number.
                if (CurrentPlaybackCtrl.HasFeatureID(AFeatureID))
                    return CurrentPlaybackCtrl;
            }
            // Searching feature id from recording control
            if (CurrentRecordingCtrl != null) {
                if (CurrentRecordingCtrl.HasFeatureID(AFeatureID))
                    return CurrentRecordingCtrl;
            }
            return null;
        }

        /// <summary>
        /// Get soundcore object according meltazo id
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <returns>SoundCoreObject : meltazo id supported soundcore object</returns>
        private SoundCoreObject GetSoundCoreCtrl(MeltazoControlID AID) {
            // The group comes from integer division by 100. For example, an id whose value is 412
            // falls in group 4. Control ids must therefore be numbered in blocks of 100 per group;
            // an id placed outside its group's block is routed to the wrong endpoint.
            MeltazoGroupID FeatureContID = (MeltazoGroupID)((int)AID / 100);
            // Select recording control if feature isn't associated with playback device
            if (FeatureContID == MeltazoGroupID.MicrophoneLineIn && CurrentRecordingCtrl != null)
                return CurrentRecordingCtrl;
            // Or else select playback device
            else
                return CurrentPlaybackCtrl;
        }
         /// <summary>
        /// Test if feature id supported
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <returns>bool : true if supported, false otherwise</returns>
        public bool HasMeltazoControlID(MeltazoControlID AID) {
            // In internal test mode, every id counts as supported once routing finds no soundcore
            // object.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.HasMeltazoControlID(AID);
            else
                return bInternalTest;
        }

        /// <summary>
        /// Validate display only feature id
        /// </summary>
        /// <param name="AFeatureID">_etFeature : [in] CTE feature id</param>
        /// <returns>bool : true if feature is for display only, false otherwise</returns>
        public bool ValidateDisplayOnlyFeature(_etFeature AFeatureID) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AFeatureID);
            if (SndCtrlObj != null) {
                // A feature counts as display-only when it exists but exposes no params, meaning
                // its table is empty. A null table, or no endpoint having the feature, falls back
                // to the test flag.
                Hashtable FeatureTable = SndCtrlObj.GetFeatureInfo(AFeatureID);
                if (FeatureTable != null)
                    return FeatureTable.Count == 0;
                else
                    return bInternalTest;
            }
            else
                return bInternalTest;
        }

        /// <summary>
        /// Validate meltazo param id
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool ValidateParamInfo(MeltazoControlID AID) {
            // With no routed object, validation reports bInternalTest rather than querying a
            // device.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.ValidateParamInfo(AID);
            else
                return bInternalTest;
        }

        /// <summary>
        /// validate param attribute
        /// </summary>
        /// <param name="AID"> MeltazoControlID : [in] meltazo id</param>
        /// <param name="AParamAttribute">uint : [out] param attribute</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool ValidateParamInfo(MeltazoControlID AID, ref uint AParamAttribute) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            // AParamAttribute is left as the caller passed it when no soundcore object is found.
            if (SndCtrlObj != null)
                return SndCtrlObj.ValidateParamInfo(AID, ref AParamAttribute);
            else
                return bInternalTest;
        }

        /// <summary>
        /// Update meltazo param info
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool UpdateParamInfo(MeltazoControlID AID) {
            // No device update happens without an object. The result then is just the test flag.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.UpdateParamInfo(AID);
            else
                return bInternalTest;
        }


        /// <summary>
        /// Get param information range range
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="ADefValue">Double : [out] default value</param>
        /// <param name="AMinValue">Double : [out] min value</param>
        /// <param name="AMaxValue">Double : [out] max value</param>
        /// <param name="AStepSize">Double : [out] step size</param>
        /// <param name="AParamAttribute">uint : [out] param flags</param>
        /// <returns>Boolean : operation succeeded if true</returns>
        public bool GetParamInfoRange(MeltazoControlID AID, out double ADefValue, out double AMinValue,
                                        out double AMaxValue, out double AStepSize, out uint AParamAttribute) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetParamInfoRange(AID, out ADefValue, out AMinValue, out AMaxValue, out AStepSize, out AParamAttribute);
            else if (bInternalTest) {
                // In internal test mode with no endpoint, every param reports a 0 to 1 range with
                // default 0.5, step size 0 and no attributes.
                ADefValue = 0.5;
                AMinValue = 0;
                AMaxValue = 1;
                AStepSize = 0;
                AParamAttribute = 0;
                return true;// internal test result
            }
            else {
                ADefValue = 0;
                AMinValue = 0;
                AMaxValue = 0;
                AStepSize = 0;
                AParamAttribute = 0;
                return false;
            }
        }

        /// <summary>
        /// Get value of specific param ID as string
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AStrValue">string : [out] value string</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetParamAsString(MeltazoControlID AID, out string AStrValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);            
            if (SndCtrlObj != null) {
                // The soundcore object chosen here is used only for the default branch. The active
                // preset path resolves its own object again through GetActivePreset.
                switch (AID) {
                    // Active preset may be deleted in other applications,
                    // for internal active preset attribute read only, we
                    // manually updates active preset according to enum preset
                    case MeltazoControlID.MicVoiceFXActivePreset:
                    case MeltazoControlID.MicEqActivePreset:
                    case MeltazoControlID.EqualizerActivePreset:
                    case MeltazoControlID.EAX3ActivePreset:
                        return GetActivePresetAsString(AID, out AStrValue);
                    default:
                        return SndCtrlObj.GetParamAsString(AID, out AStrValue);
                }                
            }
            else {
                // With no endpoint, reads return an empty or zero value and report success only in
                // internal test mode. Setters in this class return false in the same situation.
                AStrValue = "";
                return bInternalTest;
            }
        }

        /// <summary>
        /// Get active preset value as string
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AStrValue">string : [out] value string</param>
        /// <returns>bool : operation succeeded if true</returns>
        private bool GetActivePresetAsString(MeltazoControlID AID, out string AStrValue) {
            uint ActivePresetIndex ;
            // GetActivePreset performs its own routing by control id, so the index comes from the
            // same endpoint GetParamAsString would choose.
            if (GetActivePreset(AID, out ActivePresetIndex)) {
                // The preset index is rendered as a plain decimal string; index 3 becomes "3".
                AStrValue = ActivePresetIndex.ToString();
                return true;
            }
            else {
                AStrValue = "";
                // In internal test mode, a failed lookup still reports success, with an empty
                // string.
                return bInternalTest;
            }
        }

        /// <summary>
        /// Get boolean param value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AEnable">bool : [out] output value</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetParamBool(MeltazoControlID AID, out bool AEnable) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetParamBool(AID, out AEnable);
            else {
                AEnable = false;
                return bInternalTest;
            }
        }

        /// <summary>
        /// Set boolean param value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AEnable">bool : [in] boolean state</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool SetParamBool(MeltazoControlID AID, bool AEnable) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.SetParamBool(AID, AEnable);
            else
                return false;
        }

        /// <summary>
        /// Get parameter as unsigned integer value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AValue">uint : [out] output value</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetParamInt(MeltazoControlID AID, out uint AValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetParamInt(AID, out AValue);
            else {
                AValue = 0;
                return bInternalTest;
            }
        }

        /// <summary>
        /// Set parameter with unsigned integer value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AValue">uint : [in] input unsigned integer value</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool SetParamInt(MeltazoControlID AID, uint AValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.SetParamInt(AID, AValue);
            else
                return false;
        }

        /// <summary>
        /// Get parameter as floating point value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AValue">float : [out] floating point value</param>
        /// <returns>bool : operation succeeded id true</returns>
        public bool GetParamFloat(MeltazoControlID AID, out float AValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetParamFloat(AID, out AValue);
            else {
                AValue = 0;
                return bInternalTest;
            }
        }// GetParamFloat

        /// <summary>
        /// Set param with float value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AValue">float : [in] float value</param>
        /// <returns>bool : operation succeded if true</returns>
        public bool SetParamFloat(MeltazoControlID AID, float AValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.SetParamFloat(AID, AValue);
            else
                return false;
        } // SetParamFloat

        /// <summary>
        /// Get parameter as double value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AValue">double : [out] floating point value</param>
        /// <returns>bool : operation succeeded id true</returns>
        public bool GetParamDouble(MeltazoControlID AID, out double AValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null) {
                // Values pass through float, so a double result carries only float precision. For
                // example, a device value of 0.1 comes back as about 0.1000000015.
                float _AValue = 0;
                bool Succeeded = SndCtrlObj.GetParamFloat(AID, out _AValue);
                AValue = _AValue;
                return Succeeded;
            }
            else {
                AValue = 0;
                return bInternalTest;
            }
        }// GetParamDouble

        /// <summary>
        /// Set param with double value
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AValue">double : [in] double value</param>
        /// <returns>bool : operation succeded if true</returns>
        public bool SetParamDouble(MeltazoControlID AID, double AValue) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null) {
                // Narrowing to float loses precision. Magnitudes beyond the float range become
                // infinity before reaching the device.
                return SndCtrlObj.SetParamFloat(AID, (float)AValue);
            }
            else
                return false;
        } // SetParamDouble

        /// <summary>
        /// Get active preset
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AIndex">unsigned integer : [out] index</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetActivePreset(MeltazoControlID AID, out uint AIndex) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetActivePreset(AID, out AIndex);
            else {
                // The index defaults to 0 when there is no endpoint, which is indistinguishable
                // from a real first preset.
                AIndex = 0;
                return bInternalTest;
            }
        }// GetActivePreset

        /// <summary>
        /// Set active preset
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AIndex">unsigned integer : [in] preset index</param>
        public void SetActivePreset(MeltazoControlID AID, uint AIndex) {
            // With no routed object this call does nothing, and it gives no success indication
            // either way.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                SndCtrlObj.SetActivePreset(AID, AIndex);
        }

        /// <summary>
        /// Get Preset list from 
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="APresetList">List(Of stEnumPresetData) : [in] preset storage list</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetPresetList(MeltazoControlID AID, List<stEnumPresetData> APresetList) {
            // The caller-supplied list is left untouched when no object is found.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetPresetList(AID, APresetList);
            else
                return false;
        }

        /// <summary>
        /// Save preset
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AName">string : [in] preset name</param>
        /// <returns>bool : operation status</returns>
        public bool SavePreset(MeltazoControlID AID, string AName) {
            // In internal test mode, saving reports success without storing anything.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.SavePreset(AID, AName);
            else
                return bInternalTest;
        }

        /// <summary>
        /// Remove preset from storage
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="APresetID">Integer : [in] preset id</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool RemovePreset(MeltazoControlID AID, int APresetID) {
            // In internal test mode, removal reports success without touching any storage.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.RemovePreset(AID, APresetID);
            else
                return bInternalTest;
        }

        /// <summary>
        /// Get speaker configuration list
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="ASpkConfigList">List(Of _stEnumSpeakerConfigData) : [in] speaker configuration list</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetSpkConfigList(MeltazoControlID AID, List<_stEnumSpeakerConfigData> ASpkConfigList) {
            // Served by playback device
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetSpkConfigList(AID, ASpkConfigList);
            else
                return false;
        }

        /// <summary>
        /// Get vip source list
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AVIPSourceList">List(Of stVIPInputSourceInfo) : [in] vip source list</param>
        /// <returns>bool : operaion succeeded if true</returns>
        public bool GetVIPSourceList(MeltazoControlID AID, List<stVIPInputSourceInfo> AVIPSourceList) {
            // Served by playback device
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetVIPSourceList(AID, AVIPSourceList);
            else
                return false;
        }

        /// <summary>
        /// Get jack config list
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="ASpkConfigList">List(Of stEnumDeviceConfigurationData) : [in] jack config list</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetJackDeviceConfigList(MeltazoControlID AID, List<stEnumDeviceConfigurationData> ASpkConfigList) {
            // Served by playback device
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetJackDeviceConfigList(AID, ASpkConfigList);
            else
                return false;
        }

        /// <summary>
        /// Get profile data
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AProfileData">stProfileEfxParamData : [in/out] profile data</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetProfileEfxParamData(MeltazoControlID AID, ref stProfileEfxParamData AProfileData) {
            // AProfileData is left as passed when no object is found, yet the call still succeeds
            // in test mode.
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null)
                return SndCtrlObj.GetProfileEfxParamData(AID, ref AProfileData);
            else
                return bInternalTest;
        }

        /// <summary>
        /// Get multiplex outputs item list
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AMultiOutputsList">List of _stEnumMultiplexOutputsItemsData : [in] multiplex outputs items list</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetMultiplexOutputsList(MeltazoControlID AID, List<_stEnumMultiplexOutputsItemsData> AMultiOutputsList) {
            // Served by playback device
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetMultiplexOutputsList(AID, AMultiOutputsList);
            else
                return false;
        }

        //Get the multiplex input item list
        public bool GetMultiplexInputsList(MeltazoControlID AID, List<_stEnumMultiplexInputItemsData> AMultiInputsList){
            // The multiplex input list is always served by the playback endpoint, even if a
            // recording endpoint is current.
            if (CurrentPlaybackCtrl != null){
                return CurrentPlaybackCtrl.GetMultiplexInputsList(AID, AMultiInputsList);
            }
            else{
                return false;
            }
        }

        /// <summary>
        /// Get direct monitor input items list
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="ADirectMonitorList">List of _stDirectMonitorInputSourceInfo : [in] input source list</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetDirectMonitorInputSourceList(MeltazoControlID AID, List<_stDirectMonitorInputSourceInfo> ADirectMonitorList) {
            // The direct monitor list is served only by playback. It returns false with no
            // playback endpoint, even in test mode.
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetDirectMonitorInputSourceList(AID, ADirectMonitorList);
            else
                return false;
        }

        /// <summary>
        /// Get associated device items list
        /// </summary>
        /// <param name="AID">MeltazoControlID : [in] meltazo id</param>
        /// <param name="AAssociatedDeviceList">List of _stAssociatedDeviceInfo : [in] associated device list</param>
        /// <returns>bool : operation succeeded if true</returns>
        public bool GetAssociatedDeviceList(MeltazoControlID AID, List<_stAssociatedDeviceInfo> AAssociatedDeviceList) {
            // Associated devices come only from playback, with no test-mode fallback.
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetAssociatedDeviceList(AID, AAssociatedDeviceList);
            else
                return false;
        }

        //Battery Information - batteryInfo method
        public bool GetBatteryInfo(MeltazoControlID AID, ref stBatteryInfo ABatteryInfo) {
            SoundCoreObject SndCtrlObj = GetSoundCoreCtrl(AID);
            if (SndCtrlObj != null) {
                // The battery query routes by control id group, unlike the list getters, which
                // always use playback.
                return SndCtrlObj.GetBatteryInfo(AID, ref ABatteryInfo);
            }
            else {
                // ABatteryInfo keeps its incoming contents when no object is found.
                return bInternalTest;
            }
        }

        /// <summary>
        /// Break jack config bits
        /// </summary>
        /// <param name="AJackConfig">uint : [in] jack config</param>
        /// <param name="APinConfig">PinConfig : [in/out] jack config break-down</param>
        private void GetJackPinConfig(uint AJackConfig, ref PinConfig APinConfig) {
            // 0-3 bits
            uint GetT = AJackConfig & 0xf;
            // The 32-bit jack config is split into nine fields, taken from the low bits upward.
            // For example, 0x12345678 gives Sequence 8, DefAssociation 7, Misc 6, Color 5,
            // ConnType 4, DefDevice 3, Location1 2, Location2 1 and Connectivity 0.
            try{
                APinConfig.Sequence = (PinSequence)GetT;
            } catch{
                APinConfig.Sequence = PinSequence.HP;
            }
            // 4-7 bits
            GetT = (AJackConfig >> 4) & 0xf;
            try{
                APinConfig.DefAssociation = (PinAssociation)GetT;
            } catch{
                APinConfig.DefAssociation = PinAssociation.Group;
            }
            // 8-11 bits
            APinConfig.Misc = (AJackConfig >> 8) & 0xf;
            // 12-15 bits
            GetT = (AJackConfig >> 12) & 0xf;
            APinConfig.Color = (PinColor)GetT;
            // 16-19 bits
            GetT = (AJackConfig >> 16) & 0xf;
            APinConfig.ConnType = (PinConnType)GetT;
            // 20-23 bits
            GetT = (AJackConfig >> 20) & 0xf;
            APinConfig.DefDevice = (PinDefaultDevice)GetT;
            // 24-27 bits
            GetT = (AJackConfig >> 24) & 0xf;
            try {
                APinConfig.Location1 = (PinLocation03)GetT;
            } catch {
                APinConfig.Location1 = PinLocation03.Front;
            }
            // 28-29 bits
            GetT = (AJackConfig >> 28) & 0x3;
            // Location is stored as two fields: 4 bits at 24–27 in Location1 and 2 bits at 28–29
            // in Location2. A caller that needs the full location has to combine both.
            APinConfig.Location2 = (PinLocation45)GetT;
            // 30-31 bits
            GetT = (AJackConfig >> 30) & 0x3;
            // The top two bits are masked with 0x3, so 0xC0000000 yields Connectivity 3.
            APinConfig.Connectivity = (PinConnectivity)GetT;
        }

        /// <summary>
        /// Get Jack Infomation List
        /// </summary>
        public bool GetJackInfoList(List<JackStatus> AJackInfoList) {
            // Served by playback device
            if (CurrentPlaybackCtrl != null)
                return CurrentPlaybackCtrl.GetJackInfoList(AJackInfoList);
            else
                return false;
        }

        /// <summary>
        /// Get max supported characters in each preset name
        /// </summary>
        public static int MaxPresetChars = 32;
    }
}
