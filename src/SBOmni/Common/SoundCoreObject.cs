/*
 * Wraps the sound-control COM object for one audio endpoint. The constructor creates the object
 * from a CLSID string and binds it to the endpoint ID. It then lists the device's contexts, reads
 * the active one and caches that context's feature IDs. Each control request is turned into a
 * feature/parameter pair by NewParamID, stamped with the current context, and checked against a
 * two-level cache: feature ID first, then a lazily filled table of parameter descriptions. Scalar
 * values travel as tagged _stParamValue records, while presets, lists and profile data go through
 * unmanaged buffers wrapped in _PARAM_DATA and released at the end of each method. Device events
 * are relayed to one public handler together with the endpoint ID. If the COM object cannot be
 * created and the internal-test check passes, the object stays uninitialized and several
 * single-value getters report success with neutral values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

using CTSoundCore;

namespace Meltazo
{
    /// <summary>
    /// One instance serves one endpoint: EndpointID is fixed in the constructor and tags every
    /// relayed event. Nothing here releases the COM object on its own (there is no finalizer and no
    /// IDisposable), so owners must call Uninitialize.
    /// </summary>
    public class SoundCoreObject
    {
        /// <summary>
        /// Length, in UInt16 slots, of the endpoint ID buffer handed to BindHardware.
        /// InitializeSoundCore copies the ID into a fresh array of this size, so the slots after
        /// the ID stay zero and end the string.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// Same COM object as scMgr, seen through ISoundCore. It stays null when creation fails.
        /// RefreshContext then fails inside its catch and returns false, while the other public
        /// entry points check bIsInitialized before reaching it.
        /// </summary>
        private CTSoundCore.ISoundCore scCtrl = null;
        private object scMgr; // store instance of SoundCoreMgrClass, as an object: the interop's coclass, or the class registered for another CLSID
        /// <summary>
        /// Callback sink handed to RegisterEventCallback. Its CallbackHandler event is wired to
        /// evtCallbackHandler, so device events end up in HandleEventCallback.
        /// </summary>
        private EventMonitor scEventMonitor;
        /// <summary>
        /// Event interface taken from scMgr. It is left null when registration fails, and
        /// ReleaseComObject then skips the unregister call.
        /// </summary>
        private CTSoundCore.IEventNotify scIEventNotify;
        /// <summary>
        /// Delegate bound to HandleEventCallback in the constructor, before any COM work, so
        /// InitializeSoundCore can subscribe it to scEventMonitor.
        /// </summary>
        private EventCallbackHandler evtCallbackHandler;
        /// <summary>
        /// Public hook that receives each device event with this endpoint's ID. While it is null,
        /// or while bDeviceControlPermitted is false, events are dropped.
        /// </summary>
        public SoundCoreCallbackHandler evtSoundCoreCallbackHandler;

        /// <summary>
        /// Context copied into every parameter request by NewParamID. It starts at this value and
        /// is replaced by the device's active context during initialization and by RefreshContext.
        /// In internal-test mode without a device it is replaced by the internal-test value.
        /// </summary>
        private CTSoundCore._etContext CurrentContext = _etContext.ctxTHXTruStudioPCMovieForte;
        /// <summary>
        /// Context IDs the device reported, in enumeration order. SetContext refuses any context
        /// not in this list.
        /// </summary>
        private List<CTSoundCore._etContext> mModeIDList = new List<_etContext>();
        private string EndpointID;
        /// <summary>
        /// Cache keyed by _etFeature. A key with a null value means the feature exists in the
        /// current context but its parameters have not been enumerated yet. LoadFeatureInfo
        /// replaces the null with a Hashtable of _stParamInfo keyed by GetUnionParamID.
        /// LoadFeatureSet empties the whole cache.
        /// </summary>
        private Hashtable mFeatureInfoList = new Hashtable();

        /// <summary>
        /// Set only when the COM object is missing and MeltazoUtil.IsInternalTest allows running
        /// without it. LoadFeatureSet reads it to accept a context change without a device.
        /// </summary>
        private bool bInternalTest = false;
        /// <summary>
        /// Becomes true once binding, context enumeration and reading the active context have all
        /// succeeded, and gates nearly every device call. Uninitialize does not reset it.
        /// </summary>
        private bool bIsInitialized = false;
        private bool bGetContextSuccess = false;
        /// <summary>
        /// Set as soon as BindHardware returns. Unlike bIsInitialized it stays true when a later
        /// step of InitializeSoundCore fails, so callers can tell how far setup got.
        /// </summary>
        private bool bBindHardwareSuccess = false;
        /// <summary>
        /// Filters only the event relay in HandleEventCallback; parameter get and set calls ignore
        /// it. Starts true.
        /// </summary>
        private bool bDeviceControlPermitted = true;

        /// <summary>
        /// Used only by GetProfileEffectList, to release the effect array pointer the device hands
        /// back inside stProfileEffectsDetail.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoTaskMemFree")]
        public static extern void CoTaskMemFree(IntPtr ptr);

        /// <summary>
        /// The COM object is created only when both IDs are non-empty. An exception from
        /// CreateComObject propagates out of the constructor unless internal-test mode absorbs it.
        /// With either ID empty, no COM object exists and bIsInitialized stays false.
        /// </summary>
        public SoundCoreObject(string ACLSID, string AEndpointID)
        {
            // Bound before CreateComObject runs, because InitializeSoundCore subscribes this
            // delegate during construction.
            evtCallbackHandler = new EventCallbackHandler(HandleEventCallback);

            // Stored before CreateComObject, since InitializeSoundCore copies this string into the
            // bind request.
            EndpointID = AEndpointID;
            if (AEndpointID != "" && ACLSID != "")
            {
                CreateComObject(ACLSID);
            }
            else if (MeltazoUtil.IsInternalTest())
            {
                // Internal-test mode with no IDs: no COM object is created; only the starting
                // context changes. The single-value getters that consult
                // MeltazoUtil.IsInternalTest then report success.
                bInternalTest = true;
                // Same fallback context that CreateComObject picks when creation fails in
                // internal-test mode.
                CurrentContext = _etContext.ctxTHXTruStudioPCMusicQuattro;
            }
            else
            {
                // Outside internal-test mode the instance is inert. Every device call reports
                // false or null, and Uninitialize has nothing to release.
                Util.PrintDebug("Empty Endpoint ID or ClSID");
            }
        }

        /// <summary>
        /// Returns the ID passed to the constructor unchanged, even when it was empty.
        /// </summary>
        public string GetEndpointID
        {
            get { return EndpointID; }
        }

        /// <summary>
        /// True only after InitializeSoundCore has finished binding, context enumeration and
        /// reading the active context.
        /// </summary>
        public bool IsInitialized
        {
            get { return bIsInitialized; }
        }

        /// <summary>
        /// Set together with IsInitialized after GetContext succeeds, so during construction both
        /// flags change at the same step.
        /// </summary>
        public bool GetContextSuccess
        {
            get { return bGetContextSuccess; }
        }

        public bool BindHardwareSuccess
        {
            get { return bBindHardwareSuccess; }
        }

        /// <summary>
        /// Changing it has no effect other than the event filter in HandleEventCallback.
        /// </summary>
        public bool DeviceControlPermitted
        {
            get { return bDeviceControlPermitted; }
            set { bDeviceControlPermitted = value; }
        }

        /// <summary>
        /// Reflects the last context read from the device or recorded by LoadFeatureSet. SetContext
        /// on its own does not change it.
        /// </summary>
        public CTSoundCore._etContext CurrentContextID
        {
            get { return CurrentContext; }
        }

        /// <summary>
        /// Releases the COM object and unregisters events. The cached contexts, features and flags
        /// keep their values afterwards.
        /// </summary>
        public void Uninitialize()
        {
            ReleaseComObject();
        }

        /// <summary>
        /// Linear search of the enumerated contexts. If the device reported none, the list is empty
        /// and every SetContext fails here.
        /// </summary>
        private bool HasContext(CTSoundCore._etContext AContext)
        {
            return mModeIDList.Contains(AContext);
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so a caller that edits it also changes
        /// what SetContext accepts.
        /// </summary>
        public List<CTSoundCore._etContext> GetContextList()
        {
            return mModeIDList;
        }

        /// <summary>
        /// Succeeds only when initialized, when the context is one the device enumerated, and when
        /// the COM call does not throw.
        /// </summary>
        public bool SetContext(CTSoundCore._etContext AContext, CTSoundCore._etRestoreState ARestoreState)
        {
            if (bIsInitialized)
            { 
                if (HasContext(AContext))
                {
                    try
                    {
                        // Only the device's context changes here. CurrentContext and the feature
                        // cache keep the old context until RefreshContext reads the new one back.
                        scCtrl.SetContext(AContext, ARestoreState);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged by exception type only and reported as false.
                        Util.PrintDebug("Fail to set context: " + ex.GetType());
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Answers from the cache built for the current context, so the result can change after
        /// RefreshContext loads another context.
        /// </summary>
        public bool HasFeatureID(CTSoundCore._etFeature AFeatureID)
        {
            return mFeatureInfoList.ContainsKey(AFeatureID);
        }

        /// <summary>
        /// Keeps the feature key but drops its cached parameter table, so the next LoadFeatureInfo
        /// for this feature enumerates again from the device. A feature that is not cached is
        /// ignored.
        /// </summary>
        public void RemoveFeatureInfo(CTSoundCore._etFeature AFeatureID)
        {
            if (mFeatureInfoList.ContainsKey(AFeatureID))
            {
                mFeatureInfoList[AFeatureID] = null;
            }
        }

        /// <summary>
        /// Creates the COM object from a GUID string, then binds and initializes it. Creation
        /// errors either switch to internal-test mode or become a constructor failure.
        /// </summary>
        private void CreateComObject(string AGUID)
        {
            Util.PrintDebug("Create COM GUID: " + AGUID);

            try
            {
                GuidConverter guidConvert = new GuidConverter();
                // A string that Guid cannot parse throws here and takes the catch path below, the
                // same as any other creation failure.
                Guid SoundCoreMgrCLSID = (Guid)guidConvert.ConvertFromString(AGUID);

                // If the CLSID matches the interop coclass, the strongly typed class is used.
                // Otherwise a COM type for that CLSID is obtained with Type.GetTypeFromCLSID, and
                // the cast below still requires the result to implement ISoundCore.
                Type SoundCoreMgrType = SoundCoreMgrCLSID == typeof(CTSoundCore.SoundCoreMgrClass).GUID ? typeof(CTSoundCore.SoundCoreMgrClass) : Type.GetTypeFromCLSID(SoundCoreMgrCLSID);
                scMgr = Activator.CreateInstance(SoundCoreMgrType);
                // The cast queries for ISoundCore; an object without it throws
                // InvalidCastException, which reaches the catch.
                scCtrl = (CTSoundCore.ISoundCore)scMgr;
                // InitializeSoundCore catches its own exceptions, so the catch below sees only
                // parse, creation and cast errors.
                InitializeSoundCore();
            }
            catch (Exception ex)
            {
                // Checked again here because the constructor consults the internal-test flag only
                // when an ID is empty.
                bInternalTest = MeltazoUtil.IsInternalTest();
                if (bInternalTest)
                {
                    Util.PrintDebug("COM initialization fail: " + ex.GetType());
                    // In internal-test mode the failure is only logged. The object stays
                    // uninitialized and starts in the internal-test context.
                    CurrentContext = _etContext.ctxTHXTruStudioPCMusicQuattro;
                }
                else
                {
                    // Outside internal-test mode, a creation failure becomes a generic exception
                    // with a localized message and the constructor fails with it. The original
                    // exception is not attached.
                    throw new Exception(MeltazoUtil.GetResourceString("resStrErrMissingComp"));
                }
            }
        }

        /// <summary>
        /// Unregisters events first, while the COM object is still referenced, then releases it.
        /// The fields keep their references afterwards.
        /// </summary>
        private void ReleaseComObject()
        {
            if (scMgr != null)
            {
                if (scIEventNotify != null)
                    scIEventNotify.UnregisterEventCallback();
                // The check avoids calling Marshal.ReleaseComObject on something that is not a COM
                // object, which would make it throw ArgumentException.
                if (Marshal.IsComObject(scMgr))
                    Marshal.ReleaseComObject(scMgr);
            }
        }

        /// <summary>
        /// The order of steps matters. Binding comes first, then contexts are enumerated, then the
        /// active context is read. Only after that is bIsInitialized set, because LoadFeatureSet
        /// checks it before asking the device for features. An exception before the flag is set
        /// leaves the object uninitialized, but keeps whichever of the bind or context flags was
        /// already set.
        /// </summary>
        private void InitializeSoundCore()
        {
            _stHardwareInfo scHardwareInfo = new _stHardwareInfo();

            try
            {
                Util.PrintDebug("Bind Hardware ID: " + EndpointID);
                scHardwareInfo.infoType = _etHardwareInfoType.hwEndpointId;
                scHardwareInfo.info = new _utInfo();
                // A new array starts all zero, which gives the copied ID its terminator.
                scHardwareInfo.info.endpointId = new UInt16[MAX_PATH];
                char[] endpointID = EndpointID.ToCharArray();
                // BlockCopy counts bytes. A 40-character ID is 80 bytes and fills slots 0 to 39,
                // leaving slots 40 to 259 at zero. An ID longer than 260 characters does not fit,
                // BlockCopy throws, and the outer catch leaves the object unbound.
                Buffer.BlockCopy(endpointID, 0, scHardwareInfo.info.endpointId, 0, Buffer.ByteLength(endpointID));
                scCtrl.BindHardware(ref scHardwareInfo);
                bBindHardwareSuccess = true;

                _stContextInfo scCurrentContextInfo = new _stContextInfo();
                // Emptied before indices are requested from 0 upward.
                mModeIDList.Clear();
                uint ndxContext = 0;
                // The device marks the end of the list by failing the call for the first index
                // past the last context, which arrives as COMException. Any other exception type
                // leaves this loop and ends initialization in the outer catch.
                while (true)
                {
                    try
                    {
                        scCtrl.EnumContexts(ndxContext, ref scCurrentContextInfo);
                        // The description is used only for the debug line below.
                        string s = Util.ConvertToString(scCurrentContextInfo.szDescription);
                        mModeIDList.Add(scCurrentContextInfo.contextId);
                        Util.PrintDebug(scCurrentContextInfo.contextId.ToString() + ": " + s);
                    }
                    catch (COMException)
                    {
                        break;
                    }
                    ndxContext++;
                }

                // Overwrites the field's initial value with the context the device is actually in.
                scCtrl.GetContext(ref CurrentContext);
                bGetContextSuccess = true;
                bIsInitialized = true;
                // The return value is ignored. If loading fails, the feature cache stays empty
                // while bIsInitialized remains true.
                LoadFeatureSet(CurrentContext, false);

                // Event registration is optional. Any failure in this block is swallowed and only
                // disables relayed events.
                try
                {
                    scEventMonitor = new EventMonitor();
                    scEventMonitor.CallbackHandler += evtCallbackHandler;
                    // The same COM object is queried for IEventNotify. A missing interface throws
                    // InvalidCastException and lands in the catch below.
                    scIEventNotify = (CTSoundCore.IEventNotify)scMgr; // Retrieve an interface to components which can broadcast events
                    scIEventNotify.RegisterEventCallback(0xFF, scEventMonitor);
                }
                catch
                {
                    // Null records that no callback is registered, which ReleaseComObject checks.
                    scIEventNotify = null;
                }
            }
            catch (Exception ex)
            {
                Util.PrintDebug("COM initialization fail: " + ex.GetType());
            }
        }

        /// <summary>
        /// Re-syncs with the device: reads its active context and rebuilds the feature cache, which
        /// also discards every cached parameter table. The result is true even when LoadFeatureSet
        /// reports failure, because that value is ignored. It is false only when GetContext throws,
        /// or when LoadFeatureSet throws something other than COMException.
        /// </summary>
        public bool RefreshContext()
        {
            try
            {
                scCtrl.GetContext(ref CurrentContext);
                LoadFeatureSet(CurrentContext, false);
                return true;
            }
            catch (Exception ex)
            {
                Util.PrintDebug("Callback get context fail: " + ex.GetType());
                return false;
            }
        }

        /// <summary>
        /// With ASetContext true it first switches the device to AContext with a soft reset. Every
        /// call in this class passes false, so it only reads. Feature IDs are then enumerated by
        /// index until the device fails the call, and each is stored with a null value for
        /// LoadFeatureInfo to fill later.
        /// </summary>
        private bool LoadFeatureSet(_etContext AContext, bool ASetContext)
        {
            // A switch to the context already active is refused before anything is cleared, so the
            // existing cache survives.
            if (ASetContext && AContext == CurrentContext)
                return false;

            _stContextInfo scContextInfo = new _stContextInfo();

            // Cleared before the initialization check, so even a false result leaves no feature
            // from the previous context behind.
            mFeatureInfoList.Clear();
            if (!bIsInitialized)
            {
                // Without a device, internal-test mode only records the context and reports
                // success, with an empty feature set.
                if (bInternalTest)
                {
                    CurrentContext = AContext;
                    return true;
                }
                return false;
            }

            try
            { 
                if (ASetContext)
                    scCtrl.SetContext(AContext, _etRestoreState.rsSoftReset);
                // GetContextInfo feeds only the debug log, but a failure here still aborts the
                // load through the COMException handler and returns false.
                scCtrl.GetContextInfo(AContext, ref scContextInfo);

                Util.PrintDebug(Util.ConvertToString(scContextInfo.szDescription));
                // CurrentContext changes only after the device has accepted any switch and
                // returned the context's info.
                CurrentContext = AContext;

                _stFeatureInfo scFeatureInfo = new _stFeatureInfo();
                UInt32 ndxFeature = 0;
                // Same end-of-list rule as the context loop: the first failing index stops it.
                // Hashtable.Add throws ArgumentException for a feature ID reported twice; that is
                // not a COMException, so it leaves this method.
                while (true)
                {
                    try
                    {
                        scCtrl.EnumFeatures(AContext, ndxFeature, ref scFeatureInfo);
                        mFeatureInfoList.Add(scFeatureInfo.featureId, null);
                        Util.PrintDebug(Util.ConvertToString(scFeatureInfo.szDescription));
                    }
                    catch (COMException)
                    {
                        // ndxFeature equals the number of features read, because the failing index
                        // was never counted. Three features use indices 0, 1 and 2 and log 3.
                        Util.PrintDebug("Total features: " + ndxFeature.ToString());
                        break;
                    }
                    ndxFeature++;
                }
            }
            catch (COMException ex)
            {
                Util.PrintDebug("COM initialization fail: " + ex.GetType());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the feature is not in the current context. On first use, and only
        /// while initialized, it enumerates the feature's parameters into a table keyed by
        /// GetUnionParamID. When uninitialized it returns the stored null unchanged. Later calls
        /// return the cached table until RemoveFeatureInfo or LoadFeatureSet discards it.
        /// </summary>
        private Hashtable LoadFeatureInfo(_etFeature AFeatureID)
        {
            if (mFeatureInfoList.ContainsKey(AFeatureID))
            {
                if (mFeatureInfoList[AFeatureID] == null)
                {
                    if (bIsInitialized)
                    {
                        Hashtable miFeatureInfo = new Hashtable();
                        UInt32 ndxParam = 0;
                        // Same end-of-list convention: parameters are requested by index until the
                        // device fails the call with a COMException.
                        while (true)
                        {
                            _stParamInfo scParamInfo = new _stParamInfo();
                            try
                            {
                                scCtrl.EnumParams(0, ndxParam, AFeatureID, ref scParamInfo);
                                Util.PrintDebug(Util.ConvertToString(scParamInfo.szDescription));
                                // The key is the flattened parameter number of the returned
                                // paramId, the same key HasMeltazoControlID and GetParamInfo
                                // compute from a NewParamID result. A repeated parameter number
                                // makes Add throw ArgumentException, which passes to the caller.
                                miFeatureInfo.Add(GetUnionParamID(scParamInfo.paramId), scParamInfo);
                            }
                            catch (COMException)
                            {
                                Util.PrintDebug(ndxParam.ToString());
                                break;
                            }
                            ndxParam++;
                        }
                        // Stored only after the loop finishes. If an exception escapes
                        // mid-enumeration, the entry stays null and the next call tries again from
                        // index 0.
                        mFeatureInfoList[AFeatureID] = miFeatureInfo;
                    }
                }

                // Returns null while the entry is still null, as in the uninitialized case.
                return (Hashtable)mFeatureInfoList[AFeatureID];
            }
            return null;
        }

        /// <summary>
        /// The endpoint ID is added so that a handler shared by several instances can tell which
        /// endpoint raised the event.
        /// </summary>
        private void HandleEventCallback(CTSoundCore._stEventInfo AEventInfo)
        {
            // Permission is checked on every event, so toggling DeviceControlPermitted takes
            // effect for the next event.
            if (!bDeviceControlPermitted)
                return;

            if (evtSoundCoreCallbackHandler != null)
                evtSoundCoreCallbackHandler(EndpointID, AEventInfo);
        }

        /// <summary>
        /// Re-applies the current context with rsDefault. True means only that the call returned
        /// without an exception; the feature cache is not reloaded.
        /// </summary>
        public bool RestoreDefault()
        {
            if (!bIsInitialized)
                return false;

            try
            {
                scCtrl.SetContext(CurrentContext, _etRestoreState.rsDefault);
                return true;
            }
            catch
            {
                return false;
            }
        }

        ////////////////////////////////////
        // GET SET SECTION                //
        ////////////////////////////////////

        public bool HasMeltazoControlID(MeltazoControlID AID)
        {
            // True only if the control maps to a feature present in the current context and its
            // parameter number is among those the device enumerated. As a side effect it may
            // enumerate and cache the feature's parameters.
            bool bHasID = false;
            _stParam scParamID = NewParamID(AID);
            Hashtable miFeatureInfo = LoadFeatureInfo(scParamID.featureId);
            if (miFeatureInfo != null)
            {
                int iID = GetUnionParamID(scParamID);
                if (miFeatureInfo.ContainsKey(iID))
                {
                    bHasID = true;
                }
            }
            return bHasID;
        }

        /// <summary>
        /// Refreshes one cached parameter description from the device. Without a device it returns
        /// the internal-test flag instead.
        /// </summary>
        public bool UpdateParamInfo(MeltazoControlID AID)
        {
            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            return UpdateParamInfo(scParamID);
        }

        /// <summary>
        /// Only parameters already in the enumerated table are refreshed; an unknown control
        /// returns false without calling the device. Any exception from GetParamInfo is swallowed
        /// and the old cached entry is kept.
        /// </summary>
        private bool UpdateParamInfo(_stParam AParamID)
        {
            bool bSuccess = false;
            Hashtable miFeatureInfo = LoadFeatureInfo(AParamID.featureId);
            if (miFeatureInfo != null)
            {
                int iID = GetUnionParamID(AParamID);
                if (miFeatureInfo.ContainsKey(iID))
                {
                    try
                    {
                        _stParamInfo scParamInfo = new _stParamInfo();
                        scCtrl.GetParamInfo(AParamID, ref scParamInfo);
                        // Overwrites the cached entry, so later GetParamInfoRange and
                        // ValidateParamInfo calls see the refreshed values.
                        miFeatureInfo[iID] = scParamInfo;
                        bSuccess = true;
                    }
                    catch
                    {
                        
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads only from the cache, apart from any enumeration LoadFeatureInfo triggers.
        /// AParamInfo keeps its incoming value when the result is false.
        /// </summary>
        private bool GetParamInfo(_stParam AParamID, ref _stParamInfo AParamInfo)
        {
            bool bSuccess = false;

            Hashtable miFeatureInfo = LoadFeatureInfo(AParamID.featureId);
            if (miFeatureInfo != null)
            {
                int iID = GetUnionParamID(AParamID);
                if (miFeatureInfo.ContainsKey(iID))
                {
                    try
                    {
                        // Unboxes the stored _stParamInfo; the catch turns a failed unboxing into
                        // a false result.
                        AParamInfo = (_stParamInfo)miFeatureInfo[iID];
                        bSuccess = true;
                    }
                    catch
                    {
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Guarded wrapper around the device read: false when uninitialized or when the COM call
        /// throws. On false, callers do not use AParamValue.
        /// </summary>
        private bool GetParamValue(_stParam AParamID, ref _stParamValue AParamValue)
        {
            if (!bIsInitialized)
            {
                return false;
            }

            try
            {
                scCtrl.GetParamValue(AParamID, ref AParamValue);                
                return true;
            }
            catch (Exception ex)
            {
                Util.PrintDebug("Fail to get param value: " + ex.GetType());
                return false;
            }
        }

        /// <summary>
        /// Guarded wrapper around the device write. A thrown exception is logged by type and turned
        /// into false.
        /// </summary>
        private bool SetParamValue(_stParam AParamID, _stParamValue AParamValue)
        {
            if (!bIsInitialized)
                return false;

            try
            {
                scCtrl.SetParamValue(AParamID, AParamValue);
                return true;
            }
            catch (Exception ex)
            {
                Util.PrintDebug("Fail to set param value: " + ex.GetType());
                return false;
            }
        }

        /// <summary>
        /// Exchanges a raw buffer with the device. The caller allocates ParamData.paramData, sets
        /// its size and frees it. Exceptions are swallowed without logging, and the enumeration
        /// loops read the resulting false as the end of a list.
        /// </summary>
        private bool GetParamValueEx(_stParam AParamID, ref _PARAM_DATA ParamData)
        {
            if (!bIsInitialized)
            {
                return false;
            }

            try
            {
                scCtrl.GetParamValueEx_unsafe(AParamID, ref ParamData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same contract as GetParamValueEx, but for writes. The caller keeps ownership of the
        /// buffer.
        /// </summary>
        private bool SetParamValueEx(_stParam AParamID, ref _PARAM_DATA ParamData)
        {
            if (!bIsInitialized)
                return false;

            try
            {
                scCtrl.SetParamValueEx_unsafe(AParamID, ref ParamData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Flattens the parameter union into one int by reading the member that matches featureId.
        /// The result is the key under which LoadFeatureInfo stores descriptions. Features without
        /// a case here, ftrInvalid among them, yield the value of paramIdInvalid.
        /// </summary>
        private int GetUnionParamID(_stParam AParam)
        {
            switch (AParam.featureId)
            {
                case _etFeature.ftrSurroundType:
                    return (int)AParam.paramId.paramIdSurroundType;
                case _etFeature.ftrMeltazoDeviceControl:
                    return (int)AParam.paramId.paramIdMeltazoDeviceControl;
                case _etFeature.ftrProcessingControl:
                    return (int)AParam.paramId.paramIdProcessingControl;
                case _etFeature.ftrHWProfileControl:
                    return (int)AParam.paramId.paramIdHWProfileControl;
                case _etFeature.ftrDeviceControlPermission:
                    return (int)AParam.paramId.paramIdDeviceControlPermission;
                case _etFeature.ftrCMSS3D:
                    return (int)AParam.paramId.paramIdCMSS3D;
                case _etFeature.ftrDialogPlus:
                    return (int)AParam.paramId.paramIdDialogPlus;
                case _etFeature.ftrSmartVolume:
                    return (int)AParam.paramId.paramIdSmartVolume;
                case _etFeature.ftrSpeakerEnhancement:
                    return (int)AParam.paramId.paramIdSpeakerEnhancement;
                case _etFeature.ftrGraphicEQ:
                    return (int)AParam.paramId.paramIdGraphicEQ;
                case _etFeature.ftrCrystalizer:
                    return (int)AParam.paramId.paramIdCrystalizer;
                case _etFeature.ftrXBass:
                    return (int)AParam.paramId.paramIdXBass;
                case _etFeature.ftrBassManagement:
                    return (int)AParam.paramId.paramIdBassManagement;
                case _etFeature.ftrVIP_VoiceFX:
                    return (int)AParam.paramId.paramIdVIP_VoiceFX;
                case _etFeature.ftrVIP_Silencer:
                    return (int)AParam.paramId.paramIdVIP_Silencer;
                case _etFeature.ftrVIP_NoiseReduction:
                    return (int)AParam.paramId.paramIdVIP_NoiseReduction;
                case _etFeature.ftrVIP_AEC:
                    return (int)AParam.paramId.paramIdVIP_AEC;
                case _etFeature.ftrVIP_MicSmartVolume:
                    return (int)AParam.paramId.paramIdVIP_MicSmartVolume;
                case _etFeature.ftrVIP_MicArray:
                    return (int)AParam.paramId.paramIdVIP_MicArray;
                case _etFeature.ftrVIP_MicEQ:
                    return (int)AParam.paramId.paramIdVIP_MicEQ;
                case _etFeature.ftrSimpleSurround:
                    return (int)AParam.paramId.paramIdSimpleSurround;
                case _etFeature.ftrEfxMasterControl:
                    return (int)AParam.paramId.paramIdEfxMasterControl;
                case _etFeature.ftrEAXEnvironment:
                    return (int)AParam.paramId.paramIdEAXEnvironment;
                case _etFeature.ftrEAX3:
                    return (int)AParam.paramId.paramIdEAX3;
                case _etFeature.ftrReverb:
                    return (int)AParam.paramId.paramIdReverb;
                case _etFeature.ftrPitchShift:
                    return (int)AParam.paramId.paramIdPitchShift;
                case _etFeature.ftrDolbyDigital:
                    return (int)AParam.paramId.paramIdDolbyDigital;
                case _etFeature.ftrDTS:
                    return (int)AParam.paramId.paramIdDTS;
                case _etFeature.ftrDolbyTrueHD:
                    return (int)AParam.paramId.paramIdDolbyTrueHD;
                case _etFeature.ftrDDLive:
                    return (int)AParam.paramId.paramIdDDLive;
                case _etFeature.ftrDTSInteractive:
                    return (int)AParam.paramId.paramIdDTSInteractive;
                case _etFeature.ftrHpCalibrator:
                    return (int)AParam.paramId.paramIdSpeakerCalibrator;
                case _etFeature.ftrLEDControl:
                    return (int)AParam.paramId.paramIdLEDControl;
                case _etFeature.ftrSirenControl:
                    return (int)AParam.paramId.paramIdSirenControl;
                case _etFeature.ftrBluetoothAutoConnect:
                    return (int)AParam.paramId.paramIdBluetoothAutoConnect;
                case _etFeature.ftrUSBPowerOverdrive:
                    return (int)AParam.paramId.paramIdUSBPowerOverdrive;
                // Anything unlisted shares the same key, so parameters of different unlisted
                // features look alike to the cache.
                default:
                    return (int)AParam.paramId.paramIdInvalid;
            }
        }

        ////////////////////////////////////////
        // Assign to Meltazo Control ID       //
        ////////////////////////////////////////

        public bool ValidateParamInfo(MeltazoControlID AID)
        {
            // Checks that the current context's cache describes the control; the fetched
            // description itself is discarded.
            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            _stParamInfo scParamInfo = new _stParamInfo();
            return GetParamInfo(scParamID, ref scParamInfo);
        }

        /// <summary>
        /// AParamAttribute is written only on success; on false it keeps the caller's value.
        /// </summary>
        public bool ValidateParamInfo(MeltazoControlID AID, ref uint AParamAttribute)
        {
            if (!bIsInitialized)
            { 
                return MeltazoUtil.IsInternalTest();
            }

            _stParam scParamID = NewParamID(AID);
            _stParamInfo scParamInfo = new _stParamInfo();
            if (GetParamInfo(scParamID, ref scParamInfo))
            {
                AParamAttribute = scParamInfo.paramAttrib;
                return true;
            }
            else
            { 
                return false;
            }
        }

        /// <summary>
        /// Hands out the cached table itself. Entries are boxed _stParamInfo keyed by
        /// GetUnionParamID, and changes made by the caller change the cache.
        /// </summary>
        public Hashtable GetFeatureInfo(_etFeature AFeatureID)
        {
            return LoadFeatureInfo(AFeatureID);
        }

        /// <summary>
        /// Succeeds only for float parameters. All outputs are zeroed first, so a false result
        /// leaves every one of them at 0.
        /// </summary>
        public bool GetParamInfoRange(MeltazoControlID AID, out double ADefValue, out double AMinValue, out double AMaxValue, out double AStepSize, out uint AParamAttribute)
        {
            ADefValue = 0;
            AMinValue = 0;
            AMaxValue = 0;
            AStepSize = 0;
            AParamAttribute = 0;

            if (!bIsInitialized)
            {
                if (MeltazoUtil.IsInternalTest())
                {
                    // Neutral values for running without a device: a 0 to 1 range with default 0.5
                    // and step 0.01.
                    ADefValue = 0.5;
                    AMinValue = 0;
                    AMaxValue = 1;
                    AStepSize = 0.01;
                    AParamAttribute = 0;
                    return true;
                }
                else
                    return false;
            }

            _stParam scParamID = NewParamID(AID);
            _stParamInfo scParamInfo = new _stParamInfo();
            if (GetParamInfo(scParamID, ref scParamInfo))
            {
                // Bool and dword parameters fail here as a type mismatch even when they are
                // described.
                if (scParamInfo.paramType == _etParamType.ptyFloat)
                {
                    ADefValue = scParamInfo.defaultVal.paramVal.floatVal;
                    AMinValue = scParamInfo.minVal.paramVal.floatVal;
                    AMaxValue = scParamInfo.maxVal.paramVal.floatVal;
                    AStepSize = scParamInfo.stepSize.paramVal.floatVal;
                    AParamAttribute = scParamInfo.paramAttrib;
                    Util.PrintDebug("Get Param info " + AID.ToString() + ": Default " + scParamInfo.defaultVal.paramVal.floatVal.ToString() + " / Min " + scParamInfo.minVal.paramVal.floatVal.ToString() + " / Max " + scParamInfo.maxVal.paramVal.floatVal.ToString() + " / Step " + scParamInfo.stepSize.paramVal.floatVal.ToString() + " / Attribute " + scParamInfo.paramAttrib.ToString());
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Performs the same read as GetParamAsString, except that a bool is written as its raw
        /// number. A boolVal of 1 gives "1" here, where GetParamAsString gives
        /// MalString.StringTrue.
        /// </summary>
        public bool GetParamAsHWProfileString(MeltazoControlID AID, out string AStrValue)
        {
            AStrValue = "";

            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            if (GetParamValue(scParamID, ref scParamValue))
            {
                // A type other than bool, dword or float leaves AStrValue empty, and the method
                // then returns false.
                switch (scParamValue.paramType)
                {
                    case _etParamType.ptyBool:
                        AStrValue = scParamValue.paramVal.boolVal.ToString();
                        break;
                    case _etParamType.ptyDWord:
                        AStrValue = scParamValue.paramVal.dwordVal.ToString();
                        break;
                    case _etParamType.ptyFloat:
                        // Invariant culture keeps a dot as the decimal separator, so 0.25 is
                        // written as "0.25" in any locale.
                        AStrValue = scParamValue.paramVal.floatVal.ToString(CultureInfo.InvariantCulture);
                        break;
                }
                Util.PrintDebug("Get Param Value as string: " + AStrValue);
                return AStrValue != "";
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as string: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Without a device the string stays empty, but the result follows the internal-test flag.
        /// </summary>
        public bool GetParamAsString(MeltazoControlID AID, out string AStrValue)
        {
            AStrValue = "";

            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            if (GetParamValue(scParamID, ref scParamValue))
            {
                switch (scParamValue.paramType)
                {
                    case _etParamType.ptyBool:
                        // Only exactly 1 counts as true; 0, 2 or any other value gives
                        // StringFalse.
                        AStrValue = (scParamValue.paramVal.boolVal == 1) ? MalString.StringTrue : MalString.StringFalse;
                        break;
                    case _etParamType.ptyDWord:
                        AStrValue = scParamValue.paramVal.dwordVal.ToString();
                        break;
                    case _etParamType.ptyFloat:
                        AStrValue = scParamValue.paramVal.floatVal.ToString(CultureInfo.InvariantCulture);
                        break;
                }
                Util.PrintDebug("Get Param Value as string: " + AStrValue);
                return AStrValue != "";
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as string: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Succeeds only for a bool-typed parameter; any other type is logged as a mismatch and
        /// returns false.
        /// </summary>
        public bool GetParamBool(MeltazoControlID AID, out bool AEnable)
        {
            AEnable = false;

            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            if (GetParamValue(scParamID, ref scParamValue))
            {
                if (scParamValue.paramType == _etParamType.ptyBool)
                {
                    // Strict comparison: a boolVal of 2 gives false even though the read
                    // succeeded.
                    AEnable = scParamValue.paramVal.boolVal == 1;
                    Util.PrintDebug("Get Param Bool " + AID.ToString() + " " + AEnable.ToString());
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as bool: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes 1 or 0 with the type tag set to bool, and the device decides whether that tag
        /// fits the parameter. Unlike the getters, the setters return false without a device even
        /// in internal-test mode.
        /// </summary>
        public bool SetParamBool(MeltazoControlID AID, bool AEnable)
        {
            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            scParamValue.paramType = _etParamType.ptyBool;
            scParamValue.paramVal.boolVal = (AEnable) ? 1 : 0;
            Util.PrintDebug("Set Param " + AID.ToString() + " " + AEnable.ToString());
            return SetParamValue(scParamID, scParamValue);
        }

        /// <summary>
        /// Succeeds only for a dword-typed parameter; on false AValue is 0.
        /// </summary>
        public bool GetParamInt(MeltazoControlID AID, out UInt32 AValue)
        {
            AValue = 0;

            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            if (GetParamValue(scParamID, ref scParamValue))
            {
                if (scParamValue.paramType == _etParamType.ptyDWord)
                {
                    AValue = scParamValue.paramVal.dwordVal;
                    // Logged in hex, so 255 appears as FF.
                    Util.PrintDebug("Get Param Value as integer: " + AValue.ToString("X"));
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as integer: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends the value tagged as a dword. The value is not checked against the cached range.
        /// </summary>
        public bool SetParamInt(MeltazoControlID AID, UInt32 AValue)
        {
            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            scParamValue.paramType = _etParamType.ptyDWord;
            scParamValue.paramVal.dwordVal = AValue;
            Util.PrintDebug("Set Param " + AID.ToString() + " " + AValue.ToString());
            return SetParamValue(scParamID, scParamValue);
        }

        /// <summary>
        /// Succeeds only for a float-typed parameter; on false AValue is 0.
        /// </summary>
        public bool GetParamFloat(MeltazoControlID AID, out float AValue)
        {
            AValue = 0;

            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            if (GetParamValue(scParamID, ref scParamValue))
            {
                if (scParamValue.paramType == _etParamType.ptyFloat)
                {
                    AValue = scParamValue.paramVal.floatVal;
                    Util.PrintDebug("Get Param Value as float: " + AValue.ToString());
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as float: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends the value tagged as a float. Range and step from GetParamInfoRange are not
        /// enforced here.
        /// </summary>
        public bool SetParamFloat(MeltazoControlID AID, float AValue)
        {
            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stParamValue scParamValue = new _stParamValue();
            scParamValue.paramType = _etParamType.ptyFloat;
            scParamValue.paramVal.floatVal = AValue;
            Util.PrintDebug("Set Param " + AID.ToString() + " " + AValue.ToString());
            return SetParamValue(scParamID, scParamValue);
        }

        //
        // Get / Set Preset Value
        //

        public bool GetActivePresetAsString(MeltazoControlID AID, out string AStrValue)
        {
            // Formats the preset index in decimal. On failure the text is "0", so only the return
            // value tells a failure apart from preset 0.
            UInt32 scPresetID;
            if (GetActivePreset(AID, out scPresetID))
            {
                AStrValue = scPresetID.ToString();
                return true;
            }
            else
            {
                AStrValue = "0";
                return false;
            }
        }

        /// <summary>
        /// Reads stPresetData through the Ex path. An unmanaged buffer of exactly that struct's
        /// marshalled size goes to the device, which fills it, and then presetId is copied out. The
        /// buffer is freed on both branches.
        /// </summary>
        public bool GetActivePreset(MeltazoControlID AID, out UInt32 AIndex)
        {
            AIndex = 0;

            if (!bIsInitialized)
                return MeltazoUtil.IsInternalTest();

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            stPresetData scPresetData = new stPresetData();
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scPresetData));
            scParamData.paramSize = (uint)Marshal.SizeOf(scPresetData);
            if (GetParamValueEx(scParamID, ref scParamData))
            {
                scPresetData = (stPresetData)Marshal.PtrToStructure(scParamData.paramData, typeof(stPresetData));
                AIndex = scPresetData.presetId;
                Util.PrintDebug("Get Active Preset " + AID.ToString() + ": " + AIndex.ToString());
                bSuccessful = true;
            }
            else
                Util.PrintDebug("Active Preset Error: " + AID.ToString());

            Marshal.FreeHGlobal(scParamData.paramData);

            return bSuccessful;
        }

        /// <summary>
        /// Marshals the requested index into a fresh buffer and writes it. The buffer is freed
        /// whatever the outcome.
        /// </summary>
        public bool SetActivePreset(MeltazoControlID AID, UInt32 AIndex)
        {
            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            stPresetData scPresetData = new stPresetData();
            scPresetData.presetId = AIndex;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scPresetData));
            // fDeleteOld is false because the buffer comes straight from AllocHGlobal and has no
            // earlier contents to release.
            Marshal.StructureToPtr(scPresetData, scParamData.paramData, false);

            scParamData.paramSize = (UInt32)Marshal.SizeOf(scPresetData);
            Util.PrintDebug("Set Param Ex" + AID.ToString() + " " + AIndex.ToString());
            bool bSuccess = SetParamValueEx(scParamID, ref scParamData);
            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccess;
        }

        /// <summary>
        /// Walks the presets by index. Each round writes the index into one shared buffer, the
        /// device overwrites the buffer with that preset's data, and a copy is added to the list.
        /// The first failed read ends the walk. The result is true even when no preset was found;
        /// false means only that there is no device.
        /// </summary>
        public bool GetPresetList(MeltazoControlID AID, List<stEnumPresetData> APresetList)
        {
            // The caller's list is emptied before the initialization check, so it is empty after a
            // false result too.
            APresetList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            stEnumPresetData scPresetData = new stEnumPresetData();
            scPresetData.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scPresetData));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scPresetData);

            UInt32 cnt = 0;
            while (true)
            { 
                // Rewritten every round because the previous read replaced the buffer contents,
                // including the index field.
                Marshal.StructureToPtr(scPresetData, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    stEnumPresetData scPreset = new stEnumPresetData();
                    scPreset = (stEnumPresetData)Marshal.PtrToStructure(scParamData.paramData, typeof(stEnumPresetData));
                    Util.PrintDebug(Util.ConvertToUnicodeString(scPreset.presetInfo.presetName));

                    APresetList.Add(scPreset);
                }
                else
                {
                    break;
                }
                // Increments the managed copy, not the buffer, so the device receives 0, 1, 2 and
                // so on in turn.
                scPresetData.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Sends a UTF-16 name in a fixed byte field of MeltazoControl.MaxPresetChars * 2 bytes;
        /// unused bytes stay zero.
        /// </summary>
        public bool SavePreset(MeltazoControlID AID, string AName)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            stSavePresetData scPresetData = new stSavePresetData();
            scPresetData.presetName = new byte[MeltazoControl.MaxPresetChars * 2];
            // Truncates to the character limit so that GetBytes fits the field. With a limit of
            // 20, a 25-character name keeps its first 20 characters, which take 40 bytes.
            if (AName.Length > MeltazoControl.MaxPresetChars)
                AName = AName.Substring(0, MeltazoControl.MaxPresetChars);
            Encoding.Unicode.GetBytes(AName, 0, AName.Length, scPresetData.presetName, 0);

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scPresetData));
            Marshal.StructureToPtr(scPresetData, scParamData.paramData, false);
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scPresetData);

            Util.PrintDebug("Save Preset " + AID.ToString() + " " + AName);
            bSuccessful = SetParamValueEx(scParamID, ref scParamData);

            Marshal.FreeHGlobal(scParamData.paramData);

            return bSuccessful;
        }

        /// <summary>
        /// Writes the preset ID through the remove-preset parameter. The int is reinterpreted as
        /// UInt32, so -1 is sent as 4294967295.
        /// </summary>
        public bool RemovePreset(MeltazoControlID AID, int APresetID)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            stPresetData scPresetData = new stPresetData();
            scPresetData.presetId = (UInt32)APresetID;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scPresetData));
            Marshal.StructureToPtr(scPresetData, scParamData.paramData, false);
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scPresetData);

            Util.PrintDebug("Remove Preset " + AID.ToString() + " " + APresetID.ToString());
            bSuccessful = SetParamValueEx(scParamID, ref scParamData);

            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccessful;
        }

        /// <summary>
        /// Same index walk as GetPresetList, over speaker configurations. It returns true whenever
        /// a device is present, even if the list stays empty.
        /// </summary>
        public bool GetSpkConfigList(MeltazoControlID AID, List<_stEnumSpeakerConfigData> ASpkConfigList)
        {
            ASpkConfigList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stEnumSpeakerConfigData scEnumSpeakerData = new _stEnumSpeakerConfigData();
            scEnumSpeakerData.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scEnumSpeakerData));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scEnumSpeakerData);

            UInt32 cnt = 0;
            while (true)
            {
                // Refreshes the request each round, since the device's answer replaced the
                // previous index.
                Marshal.StructureToPtr(scEnumSpeakerData, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    _stEnumSpeakerConfigData scEnumSpeaker = new _stEnumSpeakerConfigData();
                    scEnumSpeaker = (_stEnumSpeakerConfigData)Marshal.PtrToStructure(scParamData.paramData, typeof(_stEnumSpeakerConfigData));
                    Util.PrintDebug("Speaker Config " + cnt.ToString() + ": " + scEnumSpeaker.speakerMask.ToString("X"));

                    ASpkConfigList.Add(scEnumSpeaker);
                }
                else
                {
                    break;
                }
                scEnumSpeakerData.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Walks the VIP input sources. Unlike most walks here, it returns true only when at least
        /// one source was read, so an empty list counts as failure.
        /// </summary>
        public bool GetVIPSourceList(MeltazoControlID AID, List<stVIPInputSourceInfo> AVIPSourceList)
        {
            AVIPSourceList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            stVIPInputSourceInfo scEnumVIPInputSource = new stVIPInputSourceInfo();
            scEnumVIPInputSource.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scEnumVIPInputSource));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scEnumVIPInputSource);
            Util.PrintDebug("Enum VIP Input Source");

            UInt32 cnt = 0;
            while (true)
            {
                Marshal.StructureToPtr(scEnumVIPInputSource, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    stVIPInputSourceInfo scEnumVIPInput = new stVIPInputSourceInfo();
                    scEnumVIPInput = (stVIPInputSourceInfo)Marshal.PtrToStructure(scParamData.paramData, typeof(stVIPInputSourceInfo));
                    Util.PrintDebug("VIP Input Source " + cnt.ToString() + ": " + new string(scEnumVIPInput.deviceId));

                    AVIPSourceList.Add(scEnumVIPInput);
                }
                else
                {
                    break;
                }
                scEnumVIPInputSource.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return (AVIPSourceList.Count > 0);
        }

        /// <summary>
        /// Index walk over jack device configurations. Like the preset walk, it returns true
        /// whenever a device is present.
        /// </summary>
        public bool GetJackDeviceConfigList(MeltazoControlID AID, List<stEnumDeviceConfigurationData> ADeviceConfigList)
        {
            ADeviceConfigList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            stEnumDeviceConfigurationData scDeviceConfigData = new stEnumDeviceConfigurationData();
            scDeviceConfigData.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scDeviceConfigData));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scDeviceConfigData);

            UInt32 cnt = 0;
            while (true)
            {
                Marshal.StructureToPtr(scDeviceConfigData, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    stEnumDeviceConfigurationData scEnumDeviceConfig = new stEnumDeviceConfigurationData();
                    scEnumDeviceConfig = (stEnumDeviceConfigurationData)Marshal.PtrToStructure(scParamData.paramData, typeof(stEnumDeviceConfigurationData));
                    Util.PrintDebug("Jack Device Config: " + scEnumDeviceConfig.jackUsageConfig.ToString("X"));

                    ADeviceConfigList.Add(scEnumDeviceConfig);
                }
                else
                {
                    break;
                }
                scDeviceConfigData.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Index walk over multiplex output items, with the same index convention and the same
        /// true-on-empty result as GetPresetList.
        /// </summary>
        public bool GetMultiplexOutputsList(MeltazoControlID AID, List<_stEnumMultiplexOutputsItemsData> AMultiOutputsList)
        {
            AMultiOutputsList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stEnumMultiplexOutputsItemsData scEnumMultiOutputs = new _stEnumMultiplexOutputsItemsData();
            scEnumMultiOutputs.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scEnumMultiOutputs));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scEnumMultiOutputs);

            UInt32 cnt = 0;
            while (true)
            {
                Marshal.StructureToPtr(scEnumMultiOutputs, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    _stEnumMultiplexOutputsItemsData scEnumData = new _stEnumMultiplexOutputsItemsData();
                    scEnumData = (_stEnumMultiplexOutputsItemsData)Marshal.PtrToStructure(scParamData.paramData, typeof(_stEnumMultiplexOutputsItemsData));
                    Util.PrintDebug("Enum Multiplex Outputs " + cnt.ToString() + ": " + scEnumData.dwItem);

                    AMultiOutputsList.Add(scEnumData);
                }
                else
                {
                    break;
                }
                scEnumMultiOutputs.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Index walk over multiplex input items, mirroring GetMultiplexOutputsList.
        /// </summary>
        public bool GetMultiplexInputsList(MeltazoControlID AID, List<_stEnumMultiplexInputItemsData> AMultiInputsList)
        {
            AMultiInputsList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stEnumMultiplexInputItemsData scEnumMultiInputs = new _stEnumMultiplexInputItemsData();
            scEnumMultiInputs.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scEnumMultiInputs));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scEnumMultiInputs);

            UInt32 cnt = 0;
            while (true)
            {
                Marshal.StructureToPtr(scEnumMultiInputs, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    _stEnumMultiplexInputItemsData scEnumData = new _stEnumMultiplexInputItemsData();
                    scEnumData = (_stEnumMultiplexInputItemsData)Marshal.PtrToStructure(scParamData.paramData, typeof(_stEnumMultiplexInputItemsData));
                    Util.PrintDebug("Enum Multiplex Inputs " + cnt.ToString() + ": " + scEnumData.dwItem);

                    AMultiInputsList.Add(scEnumData);
                }
                else
                {
                    break;
                }
                scEnumMultiInputs.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Index walk over direct-monitor input sources. The name and ID fields are converted only
        /// for logging; the stored struct keeps the raw fields.
        /// </summary>
        public bool GetDirectMonitorInputSourceList(MeltazoControlID AID, List<_stDirectMonitorInputSourceInfo> ADirectMonitorList)
        {
            ADirectMonitorList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stDirectMonitorInputSourceInfo scEnumDirectMonitorInputSource = new _stDirectMonitorInputSourceInfo();
            scEnumDirectMonitorInputSource.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scEnumDirectMonitorInputSource));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scEnumDirectMonitorInputSource);

            UInt32 cnt = 0;
            while (true)
            {
                Marshal.StructureToPtr(scEnumDirectMonitorInputSource, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    _stDirectMonitorInputSourceInfo scEnumDirectMonitorInput = new _stDirectMonitorInputSourceInfo();
                    scEnumDirectMonitorInput = (_stDirectMonitorInputSourceInfo)Marshal.PtrToStructure(scParamData.paramData, typeof(_stDirectMonitorInputSourceInfo));
                    Util.PrintDebug("Enum Direct Monitor Input Source " + cnt.ToString() + ": " + scEnumDirectMonitorInput.source.ToString() + " / " + Util.ConvertToString(scEnumDirectMonitorInput.DeviceName) + " / " + Util.ConvertToString(scEnumDirectMonitorInput.deviceId));

                    ADirectMonitorList.Add(scEnumDirectMonitorInput);
                }
                else
                {
                    break;
                }
                scEnumDirectMonitorInputSource.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Walks the associated devices. Like GetVIPSourceList, it returns true only when at least
        /// one entry was read.
        /// </summary>
        public bool GetAssociatedDeviceList(MeltazoControlID AID, List<_stAssociatedDeviceInfo> AAssociatedDeviceList)
        {
            AAssociatedDeviceList.Clear();

            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _stAssociatedDeviceInfo scEnumAssociatedDeviceInfo = new _stAssociatedDeviceInfo();
            scEnumAssociatedDeviceInfo.index = 0;

            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scEnumAssociatedDeviceInfo));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scEnumAssociatedDeviceInfo);

            UInt32 cnt = 0;
            while (true)
            {
                Marshal.StructureToPtr(scEnumAssociatedDeviceInfo, scParamData.paramData, false);

                if (GetParamValueEx(scParamID, ref scParamData))
                {
                    _stAssociatedDeviceInfo scEnumAssociatedDevice = new _stAssociatedDeviceInfo();
                    scEnumAssociatedDevice = (_stAssociatedDeviceInfo)Marshal.PtrToStructure(scParamData.paramData, typeof(_stAssociatedDeviceInfo));
                    Util.PrintDebug("Enum Associated Device Info " + cnt.ToString() + ": " + Util.ConvertToString(scEnumAssociatedDevice.DeviceName) + " / " + Util.ConvertToString(scEnumAssociatedDevice.deviceId));

                    AAssociatedDeviceList.Add(scEnumAssociatedDevice);
                }
                else
                {
                    break;
                }
                scEnumAssociatedDeviceInfo.index++;
                cnt++;
            }
            Marshal.FreeHGlobal(scParamData.paramData);
            return (AAssociatedDeviceList.Count > 0);
        }

        /// <summary>
        /// The caller's struct is copied into the buffer first, so any input fields it carries
        /// reach the device. On success it is replaced by the device's answer; on failure it is
        /// left as passed.
        /// </summary>
        public bool GetBatteryInfo(MeltazoControlID AID, ref stBatteryInfo ABatteryInfo)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(ABatteryInfo));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(ABatteryInfo);

            Marshal.StructureToPtr(ABatteryInfo, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                ABatteryInfo = (stBatteryInfo)Marshal.PtrToStructure(scParamData.paramData, typeof(stBatteryInfo));
                Util.PrintDebug("Battery Info: Max Level " + ABatteryInfo.MaxLevel.ToString() + " / Min Level " + ABatteryInfo.MinLevel.ToString() + " / Step Size " + ABatteryInfo.StepSize.ToString());
                bSuccessful = true;
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccessful;
        }

        /// <summary>
        /// Only ProfileEfx and bIsValid are copied back; the other fields of AProfileData keep what
        /// the caller sent.
        /// </summary>
        public bool GetProfileEfxParamData(MeltazoControlID AID, ref stProfileEfxParamData AProfileData)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileData));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(AProfileData);

            Marshal.StructureToPtr(AProfileData, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                stProfileEfxParamData scProfileData = new stProfileEfxParamData();
                scProfileData = (stProfileEfxParamData)Marshal.PtrToStructure(scParamData.paramData, typeof(stProfileEfxParamData));
                Util.PrintDebug("Profile Efx: " + scProfileData.ProfileEfx.ToString() + " Valid: " + scProfileData.bIsValid.ToString());

                AProfileData.ProfileEfx = scProfileData.ProfileEfx;
                AProfileData.bIsValid = scProfileData.bIsValid;
                bSuccessful = true;
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccessful;
        }

        /// <summary>
        /// Same request-in, answer-out pattern as GetBatteryInfo for a profile's info record.
        /// </summary>
        public bool GetProfileInfo(MeltazoControlID AID, ref stProfileInfo AProfileInfo)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            // IsAutoSave is forced to false before the struct is sent, so the caller's value
            // changes even when the read then fails.
            AProfileInfo.IsAutoSave = false;
            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileInfo));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(AProfileInfo);

            Marshal.StructureToPtr(AProfileInfo, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                AProfileInfo = (stProfileInfo)Marshal.PtrToStructure(scParamData.paramData, typeof(stProfileInfo));
                Util.PrintDebug("Profile Info: Index " + AProfileInfo.ProfileIndex.ToString() + " / MainID " + AProfileInfo.ProfileMainID.ToString() + " / SubID " + AProfileInfo.ProfileSubID.ToString() + " / IsDefault " + AProfileInfo.IsDefault.ToString() + " / IsCustomizable " + AProfileInfo.IsCustomizable.ToString() + " / IsAutoSave " + AProfileInfo.IsAutoSave.ToString());
                bSuccessful = true;
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccessful;
        }

        /// <summary>
        /// Sends the caller's struct and, on success, replaces it with the active profile index and
        /// dirty flag from the device.
        /// </summary>
        public bool GetActiveProfile(MeltazoControlID AID, ref stActiveProfile AActiveProfile)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AActiveProfile));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(AActiveProfile);

            Marshal.StructureToPtr(AActiveProfile, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                AActiveProfile = (stActiveProfile)Marshal.PtrToStructure(scParamData.paramData, typeof(stActiveProfile));
                Util.PrintDebug("Profile Active Index: " + AActiveProfile.ProfileIndex.ToString() + " / IsDirty " + AActiveProfile.IsDirty.ToString());
                bSuccessful = true;
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccessful;
        }

        /// <summary>
        /// Two-step read. The device fills a header with an effect count and a pointer to an array
        /// it provides. Each element is copied out by walking that pointer, and then the array is
        /// released with CoTaskMemFree. The result is true once initialized, whether or not the
        /// read succeeded, so an empty list can mean failure or a profile without effects.
        /// </summary>
        public bool GetProfileEffectList(MeltazoControlID AID, UInt32 AProfileIndex, List<stEffectsParamDetail> AEffectParamList)
        {
            AEffectParamList.Clear();

            if (!bIsInitialized)
                return false;

            stProfileEffectsDetail scProfileEffects = new stProfileEffectsDetail();
            // The profile index is the input the device reads from the buffer.
            scProfileEffects.ProfileIndex = AProfileIndex;
            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scProfileEffects));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(scProfileEffects);

            Marshal.StructureToPtr(scProfileEffects, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                scProfileEffects = (stProfileEffectsDetail)Marshal.PtrToStructure(scParamData.paramData, typeof(stProfileEffectsDetail));
                UInt32 iNumEffects = scProfileEffects.NumEffectsParam;
                Util.PrintDebug("Profile Detail: Num Effects " + scProfileEffects.NumEffectsParam.ToString());
                IntPtr iParamPtr = scProfileEffects.EffectsParamDetail;

                // A count of 0 reads nothing, but the returned pointer is still passed to
                // CoTaskMemFree below.
                for (int cnt = 0; cnt < iNumEffects; cnt++)
                {
                    stEffectsParamDetail scEffectsParam = new stEffectsParamDetail();
                    scEffectsParam = (stEffectsParamDetail)Marshal.PtrToStructure(iParamPtr, typeof(stEffectsParamDetail));
                    Util.PrintDebug("Profile Detail: Effects " +cnt.ToString() + " / ID " + scEffectsParam.ProfileEffectID.ToString("X") + " / ParamID " + scEffectsParam.ProfileEffectParamID.ToString("X") + " / Value " + Util.ConvertToStringX(scEffectsParam.ParamValue) + " / Type " + scEffectsParam.ParamType.ToString());
                    AEffectParamList.Add(scEffectsParam);
                    // Steps by one element's marshalled size. With three 16-byte elements starting
                    // at address A, reads happen at A, A+16 and A+32. The address is widened to
                    // Int64 before the add, so the sum holds a 64-bit pointer.
                    iParamPtr = (IntPtr)((Int64)iParamPtr + Marshal.SizeOf(scEffectsParam));
                }

                // Freed only on the success path, where the device supplied the pointer.
                CoTaskMemFree(scProfileEffects.EffectsParamDetail);
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Same pattern as GetProfileInfo. The caller's index goes in, and on success the whole
        /// struct is replaced by the device's answer.
        /// </summary>
        public bool GetProfileName(MeltazoControlID AID, ref stProfileName AProfileName)
        {
            if (!bIsInitialized)
                return false;

            bool bSuccessful = false;
            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileName));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(AProfileName);

            Marshal.StructureToPtr(AProfileName, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                AProfileName = (stProfileName)Marshal.PtrToStructure(scParamData.paramData, typeof(stProfileName));

                Util.PrintDebug("Profile Name: Index " + AProfileName.index.ToString() + " / Name " + AProfileName.ProfileName.ToString());
                bSuccessful = true;
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return bSuccessful;
        }

        /// <summary>
        /// Returns true once initialized even when the read fails. AProfileAvatarID then keeps the
        /// value the caller passed.
        /// </summary>
        public bool GetProfileAvatarID(MeltazoControlID AID, ref stProfileAvatarID AProfileAvatarID)
        {
            if (!bIsInitialized)
                return false;

            _stParam scParamID = NewParamID(AID);
            _PARAM_DATA scParamData = new _PARAM_DATA();
            scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileAvatarID));
            scParamData.paramSize = (UInt32)Marshal.SizeOf(AProfileAvatarID);

            Marshal.StructureToPtr(AProfileAvatarID, scParamData.paramData, false);

            if (GetParamValueEx(scParamID, ref scParamData))
            {
                AProfileAvatarID = (stProfileAvatarID)Marshal.PtrToStructure(scParamData.paramData, typeof(stProfileAvatarID));

                Util.PrintDebug("Profile Avatar: Index " + AProfileAvatarID.index.ToString() + " / ID " + AProfileAvatarID.AvatarID.ToString());
            }

            Marshal.FreeHGlobal(scParamData.paramData);
            return true;
        }

        /// <summary>
        /// Splits the 32-bit jack configuration into fields: bits 0-3 sequence, 4-7 default
        /// association, 8-11 misc, 12-15 color, 16-19 connection type, 20-23 default device, 24-27
        /// first location, 28-29 second location, 30-31 connectivity. For 0x02214010 that gives
        /// sequence 0, association 1, misc 0, color 4, connection type 1, default device 2, first
        /// location 2, second location 0 and connectivity 0.
        /// </summary>
        private void GetJackPinConfig(UInt32 AJackConfig, ref PinConfig APinConfig)
        {
            UInt32 var = (AJackConfig & 0xF);
            try
            {
                APinConfig.Sequence = (PinSequence)var;
                if (!Enum.IsDefined(APinConfig.Sequence)) throw new InvalidCastException(); // a cast never throws: the value must be one of the enum's
            }
            catch
            {
                // A sequence nibble that is not a defined PinSequence falls back to HP.
                APinConfig.Sequence = PinSequence.HP;
            }

            var = ((AJackConfig >> 4) & 0xF);
            try
            {
                APinConfig.DefAssociation = (PinAssociation)var;
                if (!Enum.IsDefined(APinConfig.DefAssociation)) throw new InvalidCastException();
            }
            catch
            {
                // An undefined association nibble falls back to Group.
                APinConfig.DefAssociation = PinAssociation.Group;
            }

            // Misc is kept as a raw nibble from 0 to 15.
            APinConfig.Misc = ((AJackConfig >> 8) & 0xF);

            var = ((AJackConfig >> 12) & 0xF);
            // Color, connection type and default device are cast without a definedness check, so
            // an undefined nibble stays as a raw enum value.
            APinConfig.Color = (PinColor)var;

            var = ((AJackConfig >> 16) & 0xF);
            APinConfig.ConnType = (PinConnType)var;

            var = ((AJackConfig >> 20) & 0xF);
            APinConfig.DefDevice = (PinDefaultDevice)var;

            var = ((AJackConfig >> 24) & 0xF);
            try
            {
                APinConfig.Location1 = (PinLocation03)var;
                if (!Enum.IsDefined(APinConfig.Location1)) throw new InvalidCastException();
            }
            catch
            {
                // An undefined first-location nibble falls back to Front.
                APinConfig.Location1 = PinLocation03.Front;
            }

            // Only two bits each remain for the last two fields, hence the 0x3 masks.
            var = ((AJackConfig >> 28) & 0x3);
            APinConfig.Location2 = (PinLocation45)var;

            var = ((AJackConfig >> 30) & 0x3);
            APinConfig.Connectivity = (PinConnectivity)var;
        }

        /// <summary>
        /// Order is the low nibble of the extended configuration: 0x123 gives 3.
        /// </summary>
        private int GetJackPinConfigExOrder(UInt32 APinConfigEx)
        {
            return (int)APinConfigEx & 0xF;
        }

        /// <summary>
        /// The info type sits in bits 8-11. Values 0, 1 and 2 map to their types, and any other
        /// value is treated like 0, the headphone combo type.
        /// </summary>
        private JackConfigExInfoType GetJackPinConfigExInfoType(UInt32 APinConfigEx)
        {
            switch ((int)(APinConfigEx >> 8) & 0xF)
            {
                case 0:
                    return JackConfigExInfoType.configExHPComboJackInfo;
                case 1:
                    return JackConfigExInfoType.configExDuplicateJackLocationInfo;
                case 2:
                    return JackConfigExInfoType.configExMultiJackLinkInfo;
                default:
                    return JackConfigExInfoType.configExHPComboJackInfo;
            }
        }

        /// <summary>
        /// Bits 12-15 count as a custom-jack value only for the combo type; other types give 0. For
        /// 0x5003 the type is 0 and the custom value is 5.
        /// </summary>
        private int GetJackPinConfigExCustomJack(UInt32 APinConfigEx)
        {
            if (GetJackPinConfigExInfoType(APinConfigEx) == JackConfigExInfoType.configExHPComboJackInfo)
                return (int)(APinConfigEx >> 12) & 0xF;
            else
                return 0;
        }

        /// <summary>
        /// Bits 16-19 count as a duplicate location only when the type nibble is 1. For 0x00030103
        /// that gives order 3, type 1, location 3 and custom 0.
        /// </summary>
        private int GetJackPinConfigExDuplicateLocation(UInt32 APinConfigEx)
        {
            if (GetJackPinConfigExInfoType(APinConfigEx) == JackConfigExInfoType.configExDuplicateJackLocationInfo)
                return (int)(APinConfigEx >> 16) & 0xF;
            else
                return 0;
        }

        /// <summary>
        /// Reads the JackStatus word, whose upper 16 bits mark which jacks exist and whose lower 16
        /// bits mark which are connected, then requests JackInfo for each existing jack. For
        /// 0x00050001, jacks 0 and 2 are queried; jack 0 is reported connected and jack 2 is not.
        /// Jacks whose JackInfo read fails are left out, and the result is true whenever the status
        /// word was read.
        /// </summary>
        public bool GetJackInfoList(List<JackStatus> AJackInfoList)
        {
            AJackInfoList.Clear();

            if (!bIsInitialized)
                return false;

            UInt32 sc32Jacks;
            // GetParamInt requires a dword-typed parameter; a type mismatch makes the whole method
            // return false.
            if (GetParamInt(MeltazoControlID.JackStatus, out sc32Jacks))
            {
                UInt32 scJackDetails = (sc32Jacks >> 16);
                _stParam scParamID = NewParamID(MeltazoControlID.JackInfo);
                stJackInfo scJackInfo = new stJackInfo();

                _PARAM_DATA scParamData = new _PARAM_DATA();
                scParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(scJackInfo));
                scParamData.paramSize = (UInt32)Marshal.SizeOf(scJackInfo);

                for (int cnt = 0; cnt < 16; cnt++)
                {
                    // One bit per jack. The bit position becomes JackID and is sent to the device
                    // as a one-bit mask in scJackInfo.jack.
                    Int32 iJack = 1 << cnt;
                    if ((scJackDetails & iJack) == iJack)
                    {
                        JackStatus scStatus = new JackStatus();
                        scJackInfo.jack = (UInt32)iJack;

                        // The request is rewritten for each jack because the previous read
                        // replaced the buffer.
                        Marshal.StructureToPtr(scJackInfo, scParamData.paramData, false);

                        if (GetParamValueEx(scParamID, ref scParamData))
                        {
                            stJackInfo scJackResult = (stJackInfo)Marshal.PtrToStructure(scParamData.paramData, typeof(stJackInfo));

                            scStatus.JackID = cnt;
                            // Connection is read from the lower half of the status word at the
                            // same bit position.
                            scStatus.Connected = ((sc32Jacks & iJack) == iJack);
                            scStatus.ConfigExOrder = GetJackPinConfigExOrder(scJackResult.jackConfigEx);
                            scStatus.ConfigExCustomJack = GetJackPinConfigExCustomJack(scJackResult.jackConfigEx);
                            scStatus.ConfigExDupLocation = GetJackPinConfigExDuplicateLocation(scJackResult.jackConfigEx);
                            scStatus.Config = new PinConfig();
                            GetJackPinConfig(scJackResult.jackConfig, ref scStatus.Config);

                            Util.PrintDebug("Jack Config: ");
                            Util.PrintDebug("Jack ID: " + scStatus.JackID);
                            Util.PrintDebug("Jack Connected: " + scStatus.Connected);
                            Util.PrintDebug("Jack Pin Config Ex: " + scJackResult.jackConfigEx.ToString("X") + " / Order: " + scStatus.ConfigExOrder.ToString("X") + " / Custom: " + scStatus.ConfigExCustomJack.ToString("X") + " / Dup Loc: " + scStatus.ConfigExDupLocation.ToString("X"));
                            Util.PrintDebug("Jack Pin Config: " + scJackResult.jackConfig.ToString("X"));
                            Util.PrintDebug("Jack Pin Config: " + scStatus.Config.Color + "/" + scStatus.Config.Connectivity + "/" + scStatus.Config.ConnType + "/" + scStatus.Config.DefAssociation + "/" + scStatus.Config.DefDevice + "/" + scStatus.Config.Location1 + "/" + scStatus.Config.Location2 + "/" + scStatus.Config.Misc + "/" + scStatus.Config.Sequence);

                            AJackInfoList.Add(scStatus);
                        }
                    }
                }
                Marshal.FreeHGlobal(scParamData.paramData);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Groups controls by integer division of their numeric value by 100: a control with value
        /// 1203 falls in the group with value 12. Each request carries CurrentContext as it stands
        /// at call time.
        /// </summary>
        private _stParam NewParamID(MeltazoControlID AID)
        {
            _stParam scParamID = new _stParam();
            scParamID.contextId = CurrentContext;

            switch ((MeltazoGroupID)((int)AID / 100))
            {
                case MeltazoGroupID.THXTruStudioPro:
                    AssignParamIDTHXTruStudio(ref scParamID, AID);
                    break;
                case MeltazoGroupID.SpeakerHeadphone:
                    AssignParamIDSpkHP(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Mixer:
                    AssignParamIDMixer(ref scParamID, AID);
                    break;
                case MeltazoGroupID.MicrophoneLineIn:
                    AssignParamIDMicLineIn(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Equalizer:
                    AssignParamIDEqualizer(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Karaoke:
                    AssignParamIDKaraoke(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Cinematic:
                    AssignParamIDCinematic(ref scParamID, AID);
                    break;
                case MeltazoGroupID.JackSetup:
                    AssignParamIDJackSetup(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Advance:
                    AssignParamIDAdvance(ref scParamID, AID);
                    break;
                case MeltazoGroupID.EAXReverb:
                    AssignParamIDEAXReverb(ref scParamID, AID);
                    break;
                case MeltazoGroupID.ScoutMode:
                    AssignParamIDScoutMode(ref scParamID, AID);
                    break;
                case MeltazoGroupID.EffectsProfile:
                    AssignParamIDHWProfile(ref scParamID, AID);
                    break;
                case MeltazoGroupID.DeviceControlPermission:
                    AssignParamIDDeviceControlPermission(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Xena2Control:
                    AssignParamIDXena2Control(ref scParamID, AID);
                    break;
                case MeltazoGroupID.Battery:
                    AssignParamIDBattery(ref scParamID, AID);
                    break;
                case MeltazoGroupID.DeviceFeature:
                    AssignParamIDDeviceFeature(ref scParamID, AID);
                    break;
                default:
                    // Unknown groups get the invalid feature and parameter plus a debug line, the
                    // same fallback each Assign method uses for unknown controls.
                    scParamID.featureId = _etFeature.ftrInvalid;
                    scParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }

            return scParamID;
        }

        /// <summary>
        /// Maps each control of this group to one feature and the matching union member. The
        /// feature is written alongside the member, so GetUnionParamID later reads the same member
        /// that was set here.
        /// </summary>
        private void AssignParamIDTHXTruStudio(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.THXMasterOnOff:
                    AParamID.featureId = _etFeature.ftrEfxMasterControl;
                    AParamID.paramId.paramIdEfxMasterControl = _etParamEfxMasterControl.paramIdMeltazoOnOff;
                    break;
                case MeltazoControlID.THXSurroundEnable:
                    AParamID.featureId = _etFeature.ftrCMSS3D;
                    AParamID.paramId.paramIdCMSS3D = _etParamCMSS3D.paramIdOnOff;
                    break;
                case MeltazoControlID.THXSurroundValue:
                    AParamID.featureId = _etFeature.ftrCMSS3D;
                    AParamID.paramId.paramIdCMSS3D = _etParamCMSS3D.paramIdValue;
                    break;
                case MeltazoControlID.THXSimpleSurroundEnable:
                    AParamID.featureId = _etFeature.ftrSimpleSurround;
                    AParamID.paramId.paramIdSimpleSurround = _etParamSimpleSurround.paramIdOnOff;
                    break;
                case MeltazoControlID.THXSimpleSurroundValue:
                    AParamID.featureId = _etFeature.ftrSimpleSurround;
                    AParamID.paramId.paramIdSimpleSurround = _etParamSimpleSurround.paramIdValue;
                    break;
                case MeltazoControlID.THXSurroundActiveType:
                    AParamID.featureId = _etFeature.ftrSurroundType;
                    AParamID.paramId.paramIdSurroundType = _etParamSurroundType.paramIdSBXStatus;
                    break;
                case MeltazoControlID.THXDlgPlusEnable:
                    AParamID.featureId = _etFeature.ftrDialogPlus;
                    AParamID.paramId.paramIdDialogPlus = _etParamDialogPlus.paramIdOnOff;
                    break;
                case MeltazoControlID.THXDlgPlusValue:
                    AParamID.featureId = _etFeature.ftrDialogPlus;
                    AParamID.paramId.paramIdDialogPlus = _etParamDialogPlus.paramIdValue;
                    break;
                case MeltazoControlID.THXSmrtVolEnable:
                    AParamID.featureId = _etFeature.ftrSmartVolume;
                    AParamID.paramId.paramIdSmartVolume = _etParamSmartVolume.paramIdOnOff;
                    break;
                case MeltazoControlID.THXSmrtVolValue:
                    AParamID.featureId = _etFeature.ftrSmartVolume;
                    AParamID.paramId.paramIdSmartVolume = _etParamSmartVolume.paramIdValue;
                    break;
                case MeltazoControlID.THXSmrtVolMode:
                    AParamID.featureId = _etFeature.ftrSmartVolume;
                    AParamID.paramId.paramIdSmartVolume = _etParamSmartVolume.paramIdMode;
                    break;
                case MeltazoControlID.THXSpeakerEQ:
                    AParamID.featureId = _etFeature.ftrSpeakerEnhancement;
                    AParamID.paramId.paramIdSpeakerEnhancement = _etParamSpeakerEnhancement.paramIdOnOff;
                    break;
                case MeltazoControlID.THXCrystalEnable:
                    AParamID.featureId = _etFeature.ftrCrystalizer;
                    AParamID.paramId.paramIdCrystalizer = _etParamCrystalizer.paramIdOnOff;
                    break;
                case MeltazoControlID.THXCrystalValue:
                    AParamID.featureId = _etFeature.ftrCrystalizer;
                    AParamID.paramId.paramIdCrystalizer = _etParamCrystalizer.paramIdValue;
                    break;
                case MeltazoControlID.THXBassEnable:
                    AParamID.featureId = _etFeature.ftrXBass;
                    AParamID.paramId.paramIdXBass = _etParamXBass.paramIdOnOff;
                    break;
                case MeltazoControlID.THXBassValue:
                    AParamID.featureId = _etFeature.ftrXBass;
                    AParamID.paramId.paramIdXBass = _etParamXBass.paramIdValue;
                    break;
                case MeltazoControlID.THXBassFreqValue:
                    AParamID.featureId = _etFeature.ftrXBass;
                    AParamID.paramId.paramIdXBass = _etParamXBass.paramIdFreq;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Speaker and headphone controls. They span bass management, processing control and device
        /// control, so a single group can touch several features.
        /// </summary>
        private void AssignParamIDSpkHP(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.SpkSwfMgtEnable:
                    AParamID.featureId = _etFeature.ftrBassManagement;
                    AParamID.paramId.paramIdBassManagement = _etParamBassManagement.paramIdOnOff;
                    break;
                case MeltazoControlID.SpkSwfMgtFreqValue:
                    AParamID.featureId = _etFeature.ftrBassManagement;
                    AParamID.paramId.paramIdBassManagement = _etParamBassManagement.paramIdFreq;
                    break;
                case MeltazoControlID.SpkSwfBoostEnable:
                    AParamID.featureId = _etFeature.ftrBassManagement;
                    AParamID.paramId.paramIdBassManagement = _etParamBassManagement.paramIdInternalBassBoost;
                    break;
                case MeltazoControlID.SpkConfig:
                    AParamID.featureId = _etFeature.ftrProcessingControl;
                    AParamID.paramId.paramIdProcessingControl = _etParamProcessingControl.paramIdCurrentSpeakerConfigMask;
                    break;
                case MeltazoControlID.SpkPhysicalSpkConfig:
                    AParamID.featureId = _etFeature.ftrProcessingControl;
                    AParamID.paramId.paramIdProcessingControl = _etParamProcessingControl.paramIdDefaultSpeakerConfigMask;
                    break;
                case MeltazoControlID.SpkSizeSpkConfig:
                    AParamID.featureId = _etFeature.ftrProcessingControl;
                    AParamID.paramId.paramIdProcessingControl = _etParamProcessingControl.paramIdCurrentSpeakersSize;
                    break;
                case MeltazoControlID.SpkEnumSpkConfig:
                    AParamID.featureId = _etFeature.ftrProcessingControl;
                    AParamID.paramId.paramIdProcessingControl = _etParamProcessingControl.paramIdEnumSpeakerConfigs;
                    break;
                case MeltazoControlID.SpkEnumMultiplexOutputs:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdEnumMultiplexOutputs;
                    break;
                case MeltazoControlID.SpkMultiplexOutput:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdMultiplexOutput;
                    break;
                case MeltazoControlID.SpkHpLoadSettings:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdHpLoadSettings;
                    break;
                case MeltazoControlID.SpkRetainHpLoadSettings:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdRetainHpLoadSettings;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Mixer controls: multiplex input selection, direct monitoring per input and
        /// associated-device enumeration.
        /// </summary>
        private void AssignParamIDMixer(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.MixerEnumMultiplexInputs:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdEnumMultiplexInputs;
                    break;
                case MeltazoControlID.MixerMultiplexInput:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdMultiplexInput;
                    break;
                case MeltazoControlID.MixerEnumDirectMonitorSource:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdEnumDirectMonitorInputSource;
                    break;
                case MeltazoControlID.MixerDirectMonitorLineIn1Enable:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdLineIn;
                    break;
                case MeltazoControlID.MixerDirectMonitorLineIn2Enable:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdLineIn2;
                    break;
                case MeltazoControlID.MixerDirectMonitorMic1Enable:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdMic;
                    break;
                case MeltazoControlID.MixerDirectMonitorMic2Enable:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdMic2;
                    break;
                case MeltazoControlID.MixerDirectMonitorFPMic1Enable:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdFPMic1;
                    break;
                case MeltazoControlID.MixerDirectMonitorFPAux1Enable:
                    AParamID.featureId = _etFeature.ftrDirectMonitorControl;
                    AParamID.paramId.paramIdDirectMonitorControl = _etParamDirectMonitorControl.paramIdFPAux1;
                    break;
                case MeltazoControlID.MixerEnumAssociatedDeviceData:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdEnumAssociatedDeviceData;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Microphone and line-in controls. The preset entries here (active, enumerate, save,
        /// delete) are the parameter IDs that the preset methods above expect.
        /// </summary>
        private void AssignParamIDMicLineIn(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.MicMasterOnOff:
                    AParamID.featureId = _etFeature.ftrEfxMasterControl;
                    AParamID.paramId.paramIdEfxMasterControl = _etParamEfxMasterControl.paramIdMicOnOff;
                    break;
                case MeltazoControlID.MicVoiceFXEnable:
                    AParamID.featureId = _etFeature.ftrVIP_VoiceFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = _etParamVIP_VoiceFX.paramIdOnOff;
                    break;
                case MeltazoControlID.MicVoiceFXActivePreset:
                    AParamID.featureId = _etFeature.ftrVIP_VoiceFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = _etParamVIP_VoiceFX.paramIdActivePreset;
                    break;
                case MeltazoControlID.MicVoiceFXEnumPreset:
                    AParamID.featureId = _etFeature.ftrVIP_VoiceFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = _etParamVIP_VoiceFX.paramIdEnumPresets;
                    break;
                case MeltazoControlID.MicVoiceFXSavePreset:
                    AParamID.featureId = _etFeature.ftrVIP_VoiceFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = _etParamVIP_VoiceFX.paramIdSavePreset;
                    break;
                case MeltazoControlID.MicVoiceFXRemovePreset:
                    AParamID.featureId = _etFeature.ftrVIP_VoiceFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = _etParamVIP_VoiceFX.paramIdDeletePreset;
                    break;
                case MeltazoControlID.MicVoiceFcsEnable:
                    AParamID.featureId = _etFeature.ftrVIP_MicArray;
                    AParamID.paramId.paramIdVIP_MicArray = _etParamVIP_MicArray.paramIdOnOff;
                    break;
                case MeltazoControlID.MicVoiceFcsValue:
                    AParamID.featureId = _etFeature.ftrVIP_MicArray;
                    AParamID.paramId.paramIdVIP_MicArray = _etParamVIP_MicArray.paramIdValue;
                    break;
                case MeltazoControlID.MicSmrtVolEnable:
                    AParamID.featureId = _etFeature.ftrVIP_MicSmartVolume;
                    AParamID.paramId.paramIdVIP_MicSmartVolume = _etParamVIP_MicSmartVolume.paramIdOnOff;
                    break;
                case MeltazoControlID.MicSmrtVolValue:
                    AParamID.featureId = _etFeature.ftrVIP_MicSmartVolume;
                    AParamID.paramId.paramIdVIP_MicSmartVolume = _etParamVIP_MicSmartVolume.paramIdValue;
                    break;
                case MeltazoControlID.MicEqEnable:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdOnOff;
                    break;
                case MeltazoControlID.MicEqActivePreset:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdActivePreset;
                    break;
                case MeltazoControlID.MicEqEnumPreset:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdEnumPresets;
                    break;
                case MeltazoControlID.MicEqSavePreset:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdSavePreset;
                    break;
                case MeltazoControlID.MicEqRemovePreset:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdDeletePreset;
                    break;
                case MeltazoControlID.MicEqBand1:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand1;
                    break;
                case MeltazoControlID.MicEqBand2:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand2;
                    break;
                case MeltazoControlID.MicEqBand3:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand3;
                    break;
                case MeltazoControlID.MicEqBand4:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand4;
                    break;
                case MeltazoControlID.MicEqBand5:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand5;
                    break;
                case MeltazoControlID.MicEqBand6:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand6;
                    break;
                case MeltazoControlID.MicEqBand7:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand7;
                    break;
                case MeltazoControlID.MicEqBand8:
                    AParamID.featureId = _etFeature.ftrVIP_MicEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = _etParamVIP_MicEQ.paramIdBand8;
                    break;
                case MeltazoControlID.MicNoiseEnable:
                    AParamID.featureId = _etFeature.ftrVIP_NoiseReduction;
                    AParamID.paramId.paramIdVIP_NoiseReduction = _etParamVIP_NoiseReduction.paramIdOnOff;
                    break;
                case MeltazoControlID.MicEchoEnable:
                    AParamID.featureId = _etFeature.ftrVIP_AEC;
                    AParamID.paramId.paramIdVIP_AEC = _etParamVIP_AEC.paramIdOnOff;
                    break;
                case MeltazoControlID.MicLineMic1Config:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdMicSource;
                    break;
                case MeltazoControlID.MicLineMic2Config:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdMicSource2;
                    break;
                case MeltazoControlID.MicEnumVIPSource:
                    AParamID.featureId = _etFeature.ftrProcessingControl;
                    AParamID.paramId.paramIdProcessingControl = _etParamProcessingControl.paramIdEnumVIPSourceList;
                    break;
                case MeltazoControlID.MicVIPSourceSelect:
                    AParamID.featureId = _etFeature.ftrProcessingControl;
                    AParamID.paramId.paramIdProcessingControl = _etParamProcessingControl.paramIdVIPSource;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Graphic equalizer controls: on/off, preset handling, preamp and ten bands, all under one
        /// feature.
        /// </summary>
        private void AssignParamIDEqualizer(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.EqualizerEnable:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdOnOff;
                    break;
                case MeltazoControlID.EqualizerActivePreset:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdActivePreset;
                    break;
                case MeltazoControlID.EqualizerEnumPreset:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdEnumPreset;
                    break;
                case MeltazoControlID.EqualizerSavePreset:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdSavePreset;
                    break;
                case MeltazoControlID.EqualizerRemovePreset:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdDeletePreset;
                    break;
                case MeltazoControlID.EqualizerPreamp:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdPreamp;
                    break;
                case MeltazoControlID.EqualizerBand1:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand1;
                    break;
                case MeltazoControlID.EqualizerBand2:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand2;
                    break;
                case MeltazoControlID.EqualizerBand3:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand3;
                    break;
                case MeltazoControlID.EqualizerBand4:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand4;
                    break;
                case MeltazoControlID.EqualizerBand5:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand5;
                    break;
                case MeltazoControlID.EqualizerBand6:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand6;
                    break;
                case MeltazoControlID.EqualizerBand7:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand7;
                    break;
                case MeltazoControlID.EqualizerBand8:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand8;
                    break;
                case MeltazoControlID.EqualizerBand9:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand9;
                    break;
                case MeltazoControlID.EqualizerBand10:
                    AParamID.featureId = _etFeature.ftrGraphicEQ;
                    AParamID.paramId.paramIdGraphicEQ = _etParamGraphicEQ.paramIdBand10;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Has no mapped controls, so every control of this group becomes the invalid pair and is
        /// logged.
        /// </summary>
        private void AssignParamIDKaraoke(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Encoder and decoder controls, split between the live-encoding features and the decoder
        /// feature.
        /// </summary>
        private void AssignParamIDCinematic(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.CineEncDDLEnable:
                    AParamID.featureId = _etFeature.ftrDDLive;
                    AParamID.paramId.paramIdDDLive = _etParamDDLive.paramIdOnOff;
                    break;
                case MeltazoControlID.CineEncDTSEnable:
                    AParamID.featureId = _etFeature.ftrDTSInteractive;
                    AParamID.paramId.paramIdDTSInteractive = _etParamDTSInteractive.paramIdOnOff;
                    break;
                case MeltazoControlID.CineEncDTSNeoPCEnable:
                    AParamID.featureId = _etFeature.ftrDTSInteractive;
                    AParamID.paramId.paramIdDTSInteractive = _etParamDTSInteractive.paramIdNeoPC_OnOff;
                    break;
                case MeltazoControlID.CineEncDTSNeoPCMode:
                    AParamID.featureId = _etFeature.ftrDTSInteractive;
                    AParamID.paramId.paramIdDTSInteractive = _etParamDTSInteractive.paramIdNeoPC_Mode;
                    break;
                case MeltazoControlID.CineEncDTSNeoPCLevel:
                    AParamID.featureId = _etFeature.ftrDTSInteractive;
                    AParamID.paramId.paramIdDTSInteractive = _etParamDTSInteractive.paramIdNeoPC_Level;
                    break;
                case MeltazoControlID.CineDecDRCMode:
                    AParamID.featureId = _etFeature.ftrDolbyDigital;
                    AParamID.paramId.paramIdDolbyDigital = _etParamDolbyDigital.paramIdDRCMode;
                    break;
                case MeltazoControlID.CineDecDPLMode:
                    AParamID.featureId = _etFeature.ftrDolbyDigital;
                    AParamID.paramId.paramIdDolbyDigital = _etParamDolbyDigital.paramIdDolbyProLogicMode;
                    break;
                case MeltazoControlID.CineDecDDExMode:
                    AParamID.featureId = _etFeature.ftrDolbyDigital;
                    AParamID.paramId.paramIdDolbyDigital = _etParamDolbyDigital.paramIdDDEXMode;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Jack controls. JackStatus and JackInfo are the two that GetJackInfoList uses.
        /// </summary>
        private void AssignParamIDJackSetup(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.JackEnumDeviceConfig:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdEnumDeviceConfig;
                    break;
                case MeltazoControlID.JackDeviceConfig:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdDeviceConfig;
                    break;
                case MeltazoControlID.JackLineOutConfig:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdLineOut;
                    break;
                case MeltazoControlID.JackStatus:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdJackStatus;
                    break;
                case MeltazoControlID.JackInfo:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdJackInfo;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Miscellaneous device controls, each on its own feature, including the hardware-profile
        /// save, load and query parameters.
        /// </summary>
        private void AssignParamIDAdvance(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.AdvBitMatch:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdUiSampleType;
                    break;
                case MeltazoControlID.AdvSpdifOutSource:
                    AParamID.featureId = _etFeature.ftrMeltazoDeviceControl;
                    AParamID.paramId.paramIdMeltazoDeviceControl = _etParamMeltazoDeviceControl.paramIdSpdifOut;
                    break;
                case MeltazoControlID.AdvUSBPowerOverdrive:
                    AParamID.featureId = _etFeature.ftrUSBPowerOverdrive;
                    AParamID.paramId.paramIdUSBPowerOverdrive = _etParamUSBPowerOverdrive.paramIdMode;
                    break;
                case MeltazoControlID.AdvBluetoothAutoConnect:
                    AParamID.featureId = _etFeature.ftrBluetoothAutoConnect;
                    AParamID.paramId.paramIdBluetoothAutoConnect = _etParamBluetoothAutoConnect.paramIdState;
                    break;
                case MeltazoControlID.AdvNumHWProfileTHX:
                    AParamID.featureId = _etFeature.ftrHWProfileControl;
                    AParamID.paramId.paramIdHWProfileControl = _etParamHWProfileControl.paramIdNumHWProfileTHX;
                    break;
                case MeltazoControlID.AdvSaveHWProfileTHX:
                    AParamID.featureId = _etFeature.ftrHWProfileControl;
                    AParamID.paramId.paramIdHWProfileControl = _etParamHWProfileControl.paramIdSaveHWProfileTHX;
                    break;
                case MeltazoControlID.AdvSaveHWProfileTHXValid:
                    AParamID.featureId = _etFeature.ftrHWProfileControl;
                    AParamID.paramId.paramIdHWProfileControl = _etParamHWProfileControl.paramIdSaveHWProfileTHXValid;
                    break;
                case MeltazoControlID.AdvLoadHWProfileTHX:
                    AParamID.featureId = _etFeature.ftrHWProfileControl;
                    AParamID.paramId.paramIdHWProfileControl = _etParamHWProfileControl.paramIdLoadHWProfileTHX;
                    break;
                case MeltazoControlID.AdvQueryHWProfileTHX:
                    AParamID.featureId = _etFeature.ftrHWProfileControl;
                    AParamID.paramId.paramIdHWProfileControl = _etParamHWProfileControl.paramIdQueryHWProfileTHX;
                    break;
                case MeltazoControlID.AdvLEDOnOff:
                    AParamID.featureId = _etFeature.ftrLEDControl;
                    AParamID.paramId.paramIdLEDControl = _etParamLEDControl.paramIdLED;
                    break;
                case MeltazoControlID.AdvSirenCtrlEnable:
                    AParamID.featureId = _etFeature.ftrSirenControl;
                    AParamID.paramId.paramIdSirenControl = _etParamSirenControl.paramIdSirenCtrlEnable;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Environment and preset controls of the reverb group.
        /// </summary>
        private void AssignParamIDEAXReverb(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.EAXEnvEnable:
                    AParamID.featureId = _etFeature.ftrEAXEnvironment;
                    AParamID.paramId.paramIdEAXEnvironment = _etParamEAXEnvironment.paramIdOnOff;
                    break;
                case MeltazoControlID.EAXEnvValue:
                    AParamID.featureId = _etFeature.ftrEAXEnvironment;
                    AParamID.paramId.paramIdEAXEnvironment = _etParamEAXEnvironment.paramIdValue;
                    break;
                case MeltazoControlID.EAX3ActivePreset:
                    AParamID.featureId = _etFeature.ftrEAX3;
                    AParamID.paramId.paramIdEAX3 = _etParamEAX3.paramIdActivePreset;
                    break;
                case MeltazoControlID.EAX3EnumPreset:
                    AParamID.featureId = _etFeature.ftrEAX3;
                    AParamID.paramId.paramIdEAX3 = _etParamEAX3.paramIdEnumPresets;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// A single control of this group is mapped, onto the effects master feature.
        /// </summary>
        private void AssignParamIDScoutMode(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.ScoutModeOnOff:
                    AParamID.featureId = _etFeature.ftrEfxMasterControl;
                    AParamID.paramId.paramIdEfxMasterControl = _etParamEfxMasterControl.paramIdMeltazoScout;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Profile controls used by the profile getters above, plus one master switch on the
        /// effects master feature.
        /// </summary>
        private void AssignParamIDHWProfile(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.SBXMasterOnOff:
                    AParamID.featureId = _etFeature.ftrEfxMasterControl;
                    AParamID.paramId.paramIdEfxMasterControl = _etParamEfxMasterControl.paramIdSBXTuningOnOff;
                    break;
                case MeltazoControlID.ProfileNum:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdNumProfile;
                    break;
                case MeltazoControlID.ProfileInfo:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdProfileInfo;
                    break;
                case MeltazoControlID.ProfileSave:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdSetProfile;
                    break;
                case MeltazoControlID.ProfileLoad:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdLoadProfile;
                    break;
                case MeltazoControlID.ProfileActive:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdActiveProfile;
                    break;
                case MeltazoControlID.ProfileDetail:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdProfileDetail;
                    break;
                case MeltazoControlID.ProfileAvatarID:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdAvatarID;
                    break;
                case MeltazoControlID.ProfileRestore:
                    AParamID.featureId = _etFeature.ftrEffectsProfile;
                    AParamID.paramId.paramIdEffectsProfile = _etParamEffectsProfile.paramIdRestoreProfile;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Maps the single permission control. DeviceControlPermitted itself is not updated from it
        /// in this class.
        /// </summary>
        private void AssignParamIDDeviceControlPermission(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.DeviceControlPermissionState:
                    AParamID.featureId = _etFeature.ftrDeviceControlPermission;
                    AParamID.paramId.paramIdDeviceControlPermission = _etParamDeviceControlPermission.paramIdPermit;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Status, battery, polling and version controls of this group, all under one feature.
        /// </summary>
        private void AssignParamIDXena2Control(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.Xena2ControlSlotcardStatus:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdStatus;
                    break;
                case MeltazoControlID.Xena2ControlHeadsetStatus:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdHeadsetStatus;
                    break;
                case MeltazoControlID.Xena2ControlPulsation:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdPulsation;
                    break;
                case MeltazoControlID.Xena2ControlIntensity:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdIntensity;
                    break;
                case MeltazoControlID.Xena2ControlBatteryLevel:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdBatteryLevel;
                    break;
                case MeltazoControlID.Xena2ControlBatteryLevelStepSize:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdBatteryLevelStepSize;
                    break;
                case MeltazoControlID.Xena2ControlBatteryChargingStatus:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdBatteryChargingStatus;
                    break;
                case MeltazoControlID.Xena2ControlLowBattStatus:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdLowBatteryStatus;
                    break;
                case MeltazoControlID.Xena2ControlUSBPowered:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdUSBPowered;
                    break;
                case MeltazoControlID.Xena2ControlPollingInterval:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdPollingInterval;
                    break;
                case MeltazoControlID.Xena2ControlTxVersion:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdTxVersion;
                    break;
                case MeltazoControlID.Xena2ControlRxVersion:
                    AParamID.featureId = _etFeature.ftrXena2Control;
                    AParamID.paramId.paramIdXena2Control = _etParamXena2Control.paramIdRxVersion;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Public, unlike the other Assign methods. Maps battery controls onto the battery feature.
        /// </summary>
        public void AssignParamIDBattery(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.BatteryInfo:
                    AParamID.featureId = _etFeature.ftrBattery;
                    AParamID.paramId.paramIdBattery = _etParamBattery.paramIdBatteryInfo;
                    break;
                case MeltazoControlID.BatteryLevel:
                    AParamID.featureId = _etFeature.ftrBattery;
                    AParamID.paramId.paramIdBattery = _etParamBattery.paramIdBatteryLevel;
                    break;
                case MeltazoControlID.BatteryStatus:
                    AParamID.featureId = _etFeature.ftrBattery;
                    AParamID.paramId.paramIdBattery = _etParamBattery.paramIdBatteryStatus;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Public like AssignParamIDBattery. Only the on/off state control is mapped.
        /// </summary>
        public void AssignParamIDDeviceFeature(ref _stParam AParamID, MeltazoControlID AID)
        {
            switch (AID)
            {
                case MeltazoControlID.ANCEnable:
                    AParamID.featureId = _etFeature.ftrANC;
                    AParamID.paramId.paramIdANC = _etParamANC.paramIdOnOffState;
                    break;
                default:
                    AParamID.featureId = _etFeature.ftrInvalid;
                    AParamID.paramId.paramIdInvalid = _etParam.paramIdInvalid;
                    Util.PrintDebug("Meltazo Control ID Not Found - " + AID.ToString());
                    break;
            }
        }
    }
}
