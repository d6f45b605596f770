// Stand-in for the sound card's driver object (SoundCoreMgr, created through COM on Windows); its
// [Guid] is the CLSID that MalLgcyLib.GetMeltazoCLSID gives for the card's endpoints, and
// SoundCoreObject.CreateComObject creates this class for that CLSID.
// It is the Sound Blaster Omni as the control panel sees it: a playback endpoint with the SBX
// effects, speaker and equalizer features, and a capture endpoint with the CrystalVoice
// features. It keeps real state: the contexts, the features and params with their ranges and
// defaults, values that Set stores and Get returns, enumerated lists, presets that can be
// selected, saved and deleted, the effects profiles stored on the device (list, info, active
// profile, detail, avatar, save, load and restore), and a call to the registered callback when
// a value changes. The state belongs to the endpoint: every object bound to it shares it, it is
// kept across binds, and a change reaches the callback of every object bound to the endpoint.
// Failures are reported with COMException, as the driver does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Meltazo;

namespace CTSoundCore
{
    [Guid("6A3F1B2C-7D4E-4F5A-8B9C-0D1E2F3A4B5C")]
    public class SoundCoreMgrClass : ISoundCore, IEventNotify
    {
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int PresetNameBytes = 64;
        private const uint Headphones = 0x80000000;

        private class Param
        {
            public _etFeature Feature;
            public int Id;
            public _etParamType Type;
            public float Min, Max, Step, Default, Value;
            public bool Ex;
            public string Name;
        }

        private class Preset
        {
            public int Id;
            public bool Custom;
            public string Name;
            public Dictionary<int, float> Values = new Dictionary<int, float>();
        }

        /// <summary>A profile stored on the device: its category, attributes and saved effect values.</summary>
        private class Profile
        {
            public uint Main, Sub;
            public bool Customizable, AutoSave;
            public byte Avatar;
            public Dictionary<Param, float> Factory = new Dictionary<Param, float>(), Saved;
        }

        private class PresetBank
        {
            public int Enum, Active, Save, Delete;
            public int ActiveId;
            public List<Preset> Presets = new List<Preset>();
        }

        /// <summary>The card's state on one endpoint: shared by every object bound to it, and kept across binds,
        /// as a device keeps its settings whoever binds to it.</summary>
        private class Device
        {
            public readonly List<_etFeature> Features = new List<_etFeature>();
            public readonly List<Param> Parameters = new List<Param>();
            public readonly Dictionary<(_etFeature, int), List<byte[]>> Lists = new Dictionary<(_etFeature, int), List<byte[]>>();
            public readonly Dictionary<_etFeature, PresetBank> Banks = new Dictionary<_etFeature, PresetBank>();
            public readonly List<Profile> Profiles = new List<Profile>();
            // The effect params a profile holds, as its detail lists them: effect group, effect id, param
            public readonly List<(byte Group, byte Effect, Param Param)> ProfileEffects = new List<(byte, byte, Param)>();
            public int ActiveProfile;
            public _etContext Context = _etContext.ctxTHXTruStudioPCMusicQuattro;
            public Dictionary<Param, float> ThxProfile;
            // The speaker configuration that the output switch brings back from headphones
            public uint Speakers = 0x3F03F;
            // The objects bound to the endpoint whose callback is registered
            public readonly List<SoundCoreMgrClass> Listeners = new List<SoundCoreMgrClass>();
        }

        private static readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>(StringComparer.OrdinalIgnoreCase);

        private readonly List<_etContext> contexts = new List<_etContext>
        {
            _etContext.ctxTHXTruStudioPCMusicQuattro, _etContext.ctxTHXTruStudioPCMovieForte, _etContext.ctxTHXTruStudioPCGame
        };
        private Device device;
        private List<_etFeature> features => device.Features;
        private List<Param> parameters => device.Parameters;
        private Dictionary<(_etFeature, int), List<byte[]>> lists => device.Lists;
        private Dictionary<_etFeature, PresetBank> banks => device.Banks;
        private List<Profile> profiles => device.Profiles;
        private List<(byte Group, byte Effect, Param Param)> profileEffects => device.ProfileEffects;
        private int activeProfile { get => device.ActiveProfile; set => device.ActiveProfile = value; }
        private _etContext context { get => device.Context; set => device.Context = value; }
        private Dictionary<Param, float> thxProfile { get => device.ThxProfile; set => device.ThxProfile = value; }
        private string endpointId;
        private ICallback callback;
        private uint eventMask;

        /// <summary>Forgets the state of every endpoint, as a card fresh from the factory (for the tests).</summary>
        public static void ResetDevices() => Devices.Clear();

        /// <summary>The endpoint this object is bound to, or null before BindHardware.</summary>
        public string EndpointId => endpointId;

        /// <summary>True when bound to a capture endpoint (its MMDevice id starts with {0.0.1.).</summary>
        public static bool IsCaptureEndpoint(string AEndpointID) =>
            AEndpointID.StartsWith("{0.0.1.", StringComparison.OrdinalIgnoreCase);

        public void BindHardware(ref _stHardwareInfo hardwareInfo)
        {
            string id = FromUShorts(hardwareInfo.info.endpointId);
            if (hardwareInfo.infoType != _etHardwareInfoType.hwEndpointId || id.Length == 0)
                throw new COMException("No such endpoint", E_INVALIDARG);
            UnregisterEventCallback();
            endpointId = id;
            if (Devices.TryGetValue(id, out device))
                return;
            Devices[id] = device = new Device();
            if (IsCaptureEndpoint(id))
                DescribeCapture();
            else
                DescribePlayback();
        }

        private void DescribePlayback()
        {
            Bool(_etFeature.ftrEfxMasterControl, 2, "SBX Pro Studio", true);
            Bool(_etFeature.ftrEfxMasterControl, 6, "Scout Mode", false);
            Bool(_etFeature.ftrCMSS3D, 0, "Surround", false);
            Float(_etFeature.ftrCMSS3D, 1, "Surround Level", 0, 1, 0.01f, 0.67f);
            Bool(_etFeature.ftrSimpleSurround, 0, "Stereo Surround", false);
            Float(_etFeature.ftrSimpleSurround, 1, "Stereo Surround Level", 0, 1, 0.01f, 0.5f);
            DWord(_etFeature.ftrSurroundType, 0, "Surround Type", 1, 2, 1);
            Bool(_etFeature.ftrCrystalizer, 0, "Crystalizer", false);
            Float(_etFeature.ftrCrystalizer, 1, "Crystalizer Level", 0, 1, 0.01f, 0.5f);
            Bool(_etFeature.ftrXBass, 0, "Bass", false);
            Float(_etFeature.ftrXBass, 1, "Bass Level", 0, 1, 0.01f, 0.5f);
            Float(_etFeature.ftrXBass, 2, "Bass Crossover", 50, 300, 10, 80);
            Bool(_etFeature.ftrDialogPlus, 0, "Dialog Plus", false);
            Float(_etFeature.ftrDialogPlus, 1, "Dialog Plus Level", 0, 1, 0.01f, 0.5f);
            Bool(_etFeature.ftrSmartVolume, 0, "Smart Volume", false);
            Float(_etFeature.ftrSmartVolume, 1, "Smart Volume Level", 0, 1, 0.01f, 0.5f);
            DWord(_etFeature.ftrSmartVolume, 2, "Smart Volume Mode", 0, 2, 0);
            Bool(_etFeature.ftrSpeakerEnhancement, 0, "Speaker EQ", false);
            Bool(_etFeature.ftrGraphicEQ, 0, "Equalizer", false);
            Float(_etFeature.ftrGraphicEQ, 1, "Pre-amp", -12, 12, 0.5f, 0);
            for (int band = 1; band <= 10; band++)
                Float(_etFeature.ftrGraphicEQ, band + 1, "Band " + band, -12, 12, 0.5f, 0);
            Bank(_etFeature.ftrGraphicEQ, "Flat", null, "Bass Boost", new float[] { 0, 6, 5, 3, 1, 0, 0, 0, 0, 0, 0 },
                 "Treble Boost", new float[] { 0, 0, 0, 0, 0, 0, 1, 3, 5, 6, 6 });
            Bool(_etFeature.ftrBassManagement, 0, "Bass Management", false);
            Float(_etFeature.ftrBassManagement, 1, "Crossover Frequency", 50, 250, 10, 80);
            Bool(_etFeature.ftrBassManagement, 6, "Bass Boost", false);
            // A speaker configuration carries its speakers twice: bits 0-11, and the optional ones in bits
            // 12-23; headphones are 0x80000000. It and the output switch (param 15) are one setting.
            DWord(_etFeature.ftrProcessingControl, 0, "Speaker Configuration", 0, Headphones, 0x3F03F);
            DWord(_etFeature.ftrProcessingControl, 1, "Physical Speakers", 0, 0xFFFF, 0x3F);
            DWord(_etFeature.ftrProcessingControl, 2, "Full Range Speakers", 0, 0xFFFF, 0x3);
            List(_etFeature.ftrProcessingControl, 3, "Speaker Configurations", UInts(0x3003, 0x33033, 0x3F03F, Headphones));
            DWord(_etFeature.ftrMeltazoDeviceControl, 15, "Output", 0, 1, 1);
            List(_etFeature.ftrMeltazoDeviceControl, 14, "Outputs", UInts(0, 1));
            DWord(_etFeature.ftrMeltazoDeviceControl, 16, "Headphone Gain", 0, 2, 0);
            Bool(_etFeature.ftrMeltazoDeviceControl, 17, "Retain Headphone Gain", false);
            // Cinematic: the encoders, and the decoder modes
            Bool(_etFeature.ftrDDLive, 0, "Dolby Digital Live", false);
            Bool(_etFeature.ftrDTSInteractive, 0, "DTS Connect", false);
            Bool(_etFeature.ftrDTSInteractive, 1, "DTS Neo:PC", false);
            DWord(_etFeature.ftrDTSInteractive, 2, "DTS Neo:PC Mode", 0, 1, 0);
            Float(_etFeature.ftrDTSInteractive, 3, "DTS Neo:PC Level", 0, 1, 0.01f, 0.5f);
            DWord(_etFeature.ftrDolbyDigital, 0, "Dynamic Range", 1, 3, 2);
            DWord(_etFeature.ftrDolbyDigital, 1, "Dolby Pro Logic", 0, 2, 2);
            DWord(_etFeature.ftrDolbyDigital, 3, "Dolby Digital EX", 0, 1, 0);
            // Jacks: line-out use, device configuration, and the jacks (headphones, line out,
            // microphone; bits 16-18 say each exists, bits 0-2 that it is plugged in)
            DWord(_etFeature.ftrMeltazoDeviceControl, 0, "Line Out", 0, 2, 0);
            DWord(_etFeature.ftrMeltazoDeviceControl, 9, "Jack Status", 0x70003, 0x70003, 0x70003);
            Add(_etFeature.ftrMeltazoDeviceControl, 8, "Jack Info", _etParamType.ptyDWord, 0, 0, 0, 0, true);
            DWord(_etFeature.ftrMeltazoDeviceControl, 10, "Device Configuration", 0, 1, 0);
            List(_etFeature.ftrMeltazoDeviceControl, 11, "Device Configurations", UInts(0, 1));
            // Advanced
            DWord(_etFeature.ftrMeltazoDeviceControl, 3, "S/PDIF Out", 0, 1, 0);
            Bool(_etFeature.ftrMeltazoDeviceControl, 5, "Bit-Matched Playback", false);
            DWord(_etFeature.ftrUSBPowerOverdrive, 0, "USB Power Overdrive", 0, 1, 0);
            Bool(_etFeature.ftrBluetoothAutoConnect, 0, "Bluetooth Auto-Connect", false);
            Bool(_etFeature.ftrLEDControl, 0, "LED", true);
            Bool(_etFeature.ftrSirenControl, 0, "Siren", false);
            // The THX profile stored on the device (one slot): count, save, saved?, load, effects held
            DWord(_etFeature.ftrHWProfileControl, 0, "THX Profiles", 1, 1, 1);
            DWord(_etFeature.ftrHWProfileControl, 1, "Save THX Profile", 0, 0, 0);
            Add(_etFeature.ftrHWProfileControl, 2, "THX Profile Saved", _etParamType.ptyDWord, 0, 0, 0, 0, true);
            DWord(_etFeature.ftrHWProfileControl, 3, "Load THX Profile", 0, 0, 0);
            Add(_etFeature.ftrHWProfileControl, 4, "THX Profile Effects", _etParamType.ptyDWord, 0, 0, 0, 0, true);
            // EAX
            Bool(_etFeature.ftrEAXEnvironment, 0, "EAX Effects", false);
            Float(_etFeature.ftrEAXEnvironment, 1, "EAX Level", 0, 1, 0.01f, 0.5f);
            Bank(_etFeature.ftrEAX3, "Room", null, "Hall", null, "Cave", null);
            // The card's voice input sources (etVIPInputSource 1 and 2, on its capture endpoint),
            // listed on the playback endpoint; the capture endpoint describes them too, and selects one
            Add(_etFeature.ftrProcessingControl, 6, "Voice Input Sources", _etParamType.ptyDWord, 0, 0, 0, 0, true);
            DWord(_etFeature.ftrDirectMonitorControl, 0, "Line-in Direct Monitor", 0, 1, 0);
            DWord(_etFeature.ftrDirectMonitorControl, 1, "Mic Direct Monitor", 0, 1, 0);
            ProfileEffects(0x96, _etFeature.ftrCMSS3D, 0, 1, _etFeature.ftrDialogPlus, 2, 3, _etFeature.ftrSmartVolume, 4, 5, 6,
                           _etFeature.ftrCrystalizer, 7, 8, _etFeature.ftrGraphicEQ, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20,
                           _etFeature.ftrXBass, 24, 25, 23);
            HWProfile(2, 0, false);
            HWProfile(1, 0, false, _etFeature.ftrCMSS3D, 0, 1, _etFeature.ftrDialogPlus, 0, 1);
            HWProfile(3, 0, false, _etFeature.ftrCrystalizer, 0, 1, _etFeature.ftrXBass, 0, 1);
        }

        private void DescribeCapture()
        {
            Bool(_etFeature.ftrEfxMasterControl, 5, "CrystalVoice", true);
            Bool(_etFeature.ftrVIP_VoiceFX, 0, "VoiceFX", false);
            Bank(_etFeature.ftrVIP_VoiceFX, "Neutral", null, "Robot", null, "Female", null);
            Bool(_etFeature.ftrVIP_MicSmartVolume, 0, "Smart Volume", false);
            Float(_etFeature.ftrVIP_MicSmartVolume, 1, "Smart Volume Level", 0, 1, 0.01f, 0.5f);
            Bool(_etFeature.ftrVIP_NoiseReduction, 0, "Noise Reduction", false);
            Bool(_etFeature.ftrVIP_AEC, 0, "Acoustic Echo Cancellation", false);
            Bool(_etFeature.ftrVIP_MicArray, 0, "Voice Focus", false);
            Float(_etFeature.ftrVIP_MicArray, 2, "Voice Focus Angle", 0, 1, 0.01f, 0.5f);
            DWord(_etFeature.ftrProcessingControl, 4, "Voice Input Source", 1, 2, 1);
            Add(_etFeature.ftrProcessingControl, 6, "Voice Input Sources", _etParamType.ptyDWord, 0, 0, 0, 0, true);
            ProfileEffects(0x95, _etFeature.ftrVIP_AEC, 0, _etFeature.ftrVIP_NoiseReduction, 4, _etFeature.ftrVIP_MicArray, 6, 8,
                           _etFeature.ftrVIP_VoiceFX, 10, _etFeature.ftrVIP_MicSmartVolume, 44, 45);
            HWProfile(0x41, 0, true, _etFeature.ftrVIP_NoiseReduction, 0, 1);
        }

        /// <summary>The effect params that profiles hold (per feature, the effect ids of its params in id
        /// order), and the effects-profile params.</summary>
        private void ProfileEffects(byte AGroup, params object[] AFeaturesAndEffects)
        {
            _etFeature feature = 0;
            int n = 0;
            foreach (object item in AFeaturesAndEffects)
            {
                if (item is _etFeature f) { feature = f; n = 0; continue; }
                List<Param> own = parameters.FindAll(x => x.Feature == feature && !x.Ex);
                profileEffects.Add((AGroup, (byte)(int)item, own[n++]));
            }
            foreach (int id in new[] { 0, 2, 3, 8 })
                DWord(_etFeature.ftrEffectsProfile, id, "Profile", 0, 0xFF, 0);
            foreach (int id in new[] { 1, 4, 5, 7 })
                Add(_etFeature.ftrEffectsProfile, id, "Profile", _etParamType.ptyDWord, 0, 0, 0, 0, true);
        }

        /// <summary>A factory profile: category, sub-category, auto-save, and the values (feature, param id,
        /// value) where it differs from the params' defaults.</summary>
        private void HWProfile(uint AMain, uint ASub, bool AAutoSave, params object[] AChanges)
        {
            Profile profile = new Profile { Main = AMain, Sub = ASub, Customizable = true, AutoSave = AAutoSave, Avatar = (byte)(profiles.Count + 1) };
            foreach ((byte Group, byte Effect, Param Param) e in profileEffects)
                profile.Factory[e.Param] = e.Param.Default;
            for (int i = 0; i < AChanges.Length; i += 3)
                profile.Factory[parameters.Find(x => x.Feature == (_etFeature)AChanges[i] && x.Id == (int)AChanges[i + 1])] = (int)AChanges[i + 2];
            profile.Saved = new Dictionary<Param, float>(profile.Factory);
            profiles.Add(profile);
        }

        private Param Add(_etFeature AFeature, int AId, string AName, _etParamType AType, float AMin, float AMax, float AStep, float ADefault, bool AEx = false)
        {
            if (!features.Contains(AFeature))
                features.Add(AFeature);
            Param p = new Param { Feature = AFeature, Id = AId, Name = AName, Type = AType, Min = AMin, Max = AMax, Step = AStep, Default = ADefault, Value = ADefault, Ex = AEx };
            parameters.Add(p);
            return p;
        }

        private void Bool(_etFeature AFeature, int AId, string AName, bool ADefault) =>
            Add(AFeature, AId, AName, _etParamType.ptyBool, 0, 1, 1, ADefault ? 1 : 0);

        private void DWord(_etFeature AFeature, int AId, string AName, uint AMin, uint AMax, uint ADefault) =>
            Add(AFeature, AId, AName, _etParamType.ptyDWord, AMin, AMax, 1, ADefault);

        private void Float(_etFeature AFeature, int AId, string AName, float AMin, float AMax, float AStep, float ADefault) =>
            Add(AFeature, AId, AName, _etParamType.ptyFloat, AMin, AMax, AStep, ADefault);

        private void List(_etFeature AFeature, int AId, string AName, List<byte[]> AItems)
        {
            Add(AFeature, AId, AName, _etParamType.ptyDWord, 0, 0, 0, 0, true);
            lists[(AFeature, AId)] = AItems;
        }

        /// <summary>Writes voice input source AIndex as stVIPInputSourceInfo (index, source, name[32],
        /// device id[260]), with the characters in the size that the caller's buffer has room for.</summary>
        private void WriteVIPSource(_PARAM_DATA AData)
        {
            int index = Marshal.ReadInt32(AData.paramData);
            if (index < 0 || index > 1)
                throw new COMException("No more items", E_FAIL);
            string capture = MeltazoLegacy.CaptureOf(MeltazoLegacy.Find(endpointId)?.Adapter)?.ID ?? "";
            int charSize = ((int)AData.paramSize - 8) / (32 + 260);
            Encoding encoding = charSize == 1 ? Encoding.ASCII : Encoding.Unicode;
            byte[] item = new byte[AData.paramSize - 4];
            BitConverter.GetBytes(index + 1).CopyTo(item, 0);
            encoding.GetBytes("Mic " + (index + 1)).CopyTo(item, 4);
            encoding.GetBytes(capture).CopyTo(item, 4 + 32 * charSize);
            Marshal.Copy(item, 0, AData.paramData + 4, item.Length);
        }

        private static List<byte[]> UInts(params uint[] AValues)
        {
            List<byte[]> items = new List<byte[]>();
            foreach (uint v in AValues)
                items.Add(BitConverter.GetBytes(v));
            return items;
        }

        /// <summary>A preset feature: its enum, active, save and delete params, and its standard presets
        /// given as name and values of the feature's float params in id order (null: the defaults).</summary>
        private void Bank(_etFeature AFeature, params object[] ANamesAndValues)
        {
            PresetBank bank = new PresetBank { Enum = 256, Active = 258, Save = 259, Delete = 260 };
            foreach (int id in new[] { bank.Enum, bank.Active, bank.Save, bank.Delete })
                Add(AFeature, id, "Preset", _etParamType.ptyDWord, 0, 0, 0, 0, true);
            List<Param> levels = parameters.FindAll(p => p.Feature == AFeature && p.Type == _etParamType.ptyFloat);
            for (int i = 0; i < ANamesAndValues.Length; i += 2)
            {
                Preset preset = new Preset { Id = bank.Presets.Count + 1, Name = (string)ANamesAndValues[i] };
                float[] values = (float[])ANamesAndValues[i + 1];
                for (int n = 0; n < levels.Count; n++)
                    preset.Values[levels[n].Id] = values == null ? levels[n].Default : values[n];
                bank.Presets.Add(preset);
            }
            bank.ActiveId = 1;
            banks[AFeature] = bank;
        }

        public void EnumContexts(uint index, ref _stContextInfo contextInfo)
        {
            CheckBound();
            if (index >= contexts.Count)
                throw new COMException("No more contexts", E_FAIL);
            contextInfo.contextId = contexts[(int)index];
            contextInfo.szDescription = ToUShorts(contexts[(int)index].ToString());
        }

        public void GetContext(ref _etContext context)
        {
            CheckBound();
            context = this.context;
        }

        public void SetContext(_etContext context, _etRestoreState restoreState)
        {
            CheckBound();
            if (!contexts.Contains(context))
                throw new COMException("No such context", E_INVALIDARG);
            this.context = context;
            if (restoreState == _etRestoreState.rsDefault)
            {
                foreach (Param p in parameters)
                    Store(p, p.Default);
                foreach (PresetBank bank in banks.Values)
                    bank.ActiveId = 1;
            }
            Notify(_etEventMask.EvtContextStatus, _etFeature.ftrInvalid, 0);
        }

        public void GetContextInfo(_etContext context, ref _stContextInfo contextInfo)
        {
            CheckBound();
            if (!contexts.Contains(context))
                throw new COMException("No such context", E_INVALIDARG);
            contextInfo.contextId = context;
            contextInfo.szDescription = ToUShorts(context.ToString());
        }

        public void EnumFeatures(_etContext context, uint index, ref _stFeatureInfo featureInfo)
        {
            CheckBound();
            if (index >= features.Count)
                throw new COMException("No more features", E_FAIL);
            featureInfo.featureId = features[(int)index];
            featureInfo.szDescription = ToUShorts(features[(int)index].ToString());
        }

        public void EnumParams(uint reserved, uint index, _etFeature feature, ref _stParamInfo paramInfo)
        {
            CheckBound();
            List<Param> found = parameters.FindAll(p => p.Feature == feature);
            if (index >= found.Count)
                throw new COMException("No more params", E_FAIL);
            paramInfo = Info(found[(int)index]);
        }

        public void GetParamInfo(_stParam param, ref _stParamInfo paramInfo)
        {
            paramInfo = Info(Find(param));
        }

        public void GetParamValue(_stParam param, ref _stParamValue paramValue)
        {
            Param p = Find(param);
            if (p.Ex)
                throw new COMException("Use GetParamValueEx", E_INVALIDARG);
            paramValue = ToValue(p.Type, p.Feature == _etFeature.ftrEffectsProfile && p.Id == 0 ? profiles.Count : p.Value);
        }

        public void SetParamValue(_stParam param, _stParamValue paramValue)
        {
            Param p = Find(param);
            if (p.Ex || paramValue.paramType != p.Type)
                throw new COMException("Type mismatch", E_INVALIDARG);
            float value = p.Type == _etParamType.ptyFloat ? paramValue.paramVal.floatVal
                        : p.Type == _etParamType.ptyDWord ? paramValue.paramVal.dwordVal
                        : (paramValue.paramVal.boolVal != 0 ? 1 : 0);
            if (value < p.Min || value > p.Max)
                throw new COMException("Value out of range", E_INVALIDARG);
            if (p.Feature == _etFeature.ftrEffectsProfile)
                ProfileCommand(p.Id, (int)value);
            else if (p.Feature == _etFeature.ftrHWProfileControl)
                ThxProfileCommand(p.Id);
            else
                Store(p, value);
        }

        // The features a stored THX profile holds, with their ExportToDeviceDialog flags
        private static readonly (_etFeature Feature, int Flag)[] ThxProfileFeatures =
        {
            (_etFeature.ftrCMSS3D, 0x1), (_etFeature.ftrDialogPlus, 0x2), (_etFeature.ftrSmartVolume, 0x4), (_etFeature.ftrCrystalizer, 0x8),
            (_etFeature.ftrGraphicEQ, 0x10), (_etFeature.ftrXBass, 0x20), (_etFeature.ftrBassManagement, 0x40)
        };

        private int ThxProfileEffects
        {
            get
            {
                int flags = 0;
                foreach ((_etFeature Feature, int Flag) f in ThxProfileFeatures)
                    if (features.Contains(f.Feature)) flags |= f.Flag;
                return flags;
            }
        }

        /// <summary>Save (1) the THX effects into the stored THX profile, or load (3) them from it.</summary>
        private void ThxProfileCommand(int AParamId)
        {
            if (AParamId == 1)
            {
                thxProfile = new Dictionary<Param, float>();
                foreach (Param p in parameters.FindAll(x => !x.Ex && Array.Exists(ThxProfileFeatures, f => f.Feature == x.Feature)))
                    thxProfile[p] = p.Value;
            }
            else if (AParamId == 3 && thxProfile != null)
            {
                foreach (KeyValuePair<Param, float> value in thxProfile)
                    Store(value.Key, value.Value);
            }
            else
                throw new COMException("Read-only param", E_INVALIDARG);
        }

        /// <summary>Writes stJackInfo of the jack whose bit the buffer starts with: caps, pin config
        /// (location, device, connection, colour, association, sequence), name, and its extended config.</summary>
        private void WriteJackInfo(_PARAM_DATA AData)
        {
            uint jack = (uint)Marshal.ReadInt32(AData.paramData);
            int index = Array.IndexOf(new uint[] { 1, 2, 4 }, jack);
            if (index < 0)
                throw new COMException("No such jack", E_INVALIDARG);
            uint[] config = { 0x022140F0, 0x01014010, 0x01A19030 };  // front HP out green, rear line out green, rear mic in pink
            string[] name = { "Headphones", "Line Out", "Microphone" };
            int charSize = ((int)AData.paramSize - 16) / 64;
            Marshal.WriteInt32(AData.paramData, 4, index == 2 ? 2 : 1);
            Marshal.WriteInt32(AData.paramData, 8, (int)config[index]);
            byte[] text = (charSize == 1 ? Encoding.ASCII : Encoding.Unicode).GetBytes(name[index]);
            Marshal.Copy(text, 0, AData.paramData + 12, text.Length);
            Marshal.WriteInt32(AData.paramData, 12 + 64 * charSize, 0);
        }

        /// <summary>Save (2), load (3) or restore (8) a profile.</summary>
        private void ProfileCommand(int AParamId, int AIndex)
        {
            if (AParamId == 0 || AIndex >= profiles.Count)
                throw new COMException("No such profile", E_INVALIDARG);
            Profile profile = profiles[AIndex];
            if (AParamId == 3)
            {
                foreach (KeyValuePair<Param, float> value in profile.Saved)
                    Store(value.Key, value.Value);
                activeProfile = AIndex;
                Notify(_etEventMask.EvtValueChanged, _etFeature.ftrEffectsProfile, 4);
                return;
            }
            if (AParamId == 2 && !profile.Customizable)
                throw new COMException("The profile cannot be saved", E_INVALIDARG);
            foreach ((byte Group, byte Effect, Param Param) e in profileEffects)
                profile.Saved[e.Param] = AParamId == 2 ? e.Param.Value : profile.Factory[e.Param];
            Notify(_etEventMask.EvtValueChanged, _etFeature.ftrEffectsProfile, ((uint)AIndex << 16) | (uint)(AParamId == 2 ? 5 : 8));
            Notify(_etEventMask.EvtValueChanged, _etFeature.ftrEffectsProfile, ((uint)AIndex << 16) | 1);
        }

        /// <summary>Writes the info (1), active profile (4), detail (5) or avatar (7) of the profile whose
        /// index the buffer starts with.</summary>
        private void ProfileData(int AParamId, _PARAM_DATA AData)
        {
            IntPtr data = AData.paramData;
            if (AParamId == 4)
            {
                Marshal.WriteInt32(data, activeProfile);
                Marshal.WriteInt32(data, 4, profileEffects.Exists(e => e.Param.Value != profiles[activeProfile].Saved[e.Param]) ? 1 : 0);
                return;
            }
            int index = Marshal.ReadInt32(data);
            if (index < 0 || index >= profiles.Count)
                throw new COMException("No such profile", E_INVALIDARG);
            Profile profile = profiles[index];
            if (AParamId == 1)
            {
                bool isDefault = profileEffects.TrueForAll(e => profile.Saved[e.Param] == profile.Factory[e.Param]);
                int[] info = { index, (int)profile.Main, (int)profile.Sub, isDefault ? 1 : 0, profile.Customizable ? 1 : 0, profile.AutoSave ? 1 : 0 };
                Marshal.Copy(info, 0, data, info.Length);
            }
            else if (AParamId == 7)
                Marshal.WriteByte(data, 4, profile.Avatar);
            else
            {
                // stProfileEffectsDetail: count, then a CoTaskMem array that the caller frees, of
                // stEffectsParamDetail: group, effect, 4 value bytes, padding, param type
                IntPtr items = Marshal.AllocCoTaskMem(12 * profileEffects.Count);
                for (int i = 0; i < profileEffects.Count; i++)
                {
                    (byte Group, byte Effect, Param Param) e = profileEffects[i];
                    _stParamValue value = ToValue(e.Param.Type, profile.Saved[e.Param]);
                    Marshal.WriteByte(items, 12 * i, e.Group);
                    Marshal.WriteByte(items, 12 * i + 1, e.Effect);
                    Marshal.Copy(BitConverter.GetBytes(value.paramVal.dwordVal), 0, items + 12 * i + 2, 4);
                    Marshal.WriteInt32(items, 12 * i + 8, (int)e.Param.Type);
                }
                Marshal.WriteInt32(data, 4, profileEffects.Count);
                Marshal.WriteIntPtr(data, 8, items);
            }
        }

        public void GetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA paramData)
        {
            Param p = Find(param);
            if (lists.TryGetValue((p.Feature, p.Id), out List<byte[]> items))
            {
                WriteItem(paramData, items);
                return;
            }
            if (p.Feature == _etFeature.ftrEffectsProfile)
            {
                ProfileData(p.Id, paramData);
                return;
            }
            if (p.Feature == _etFeature.ftrProcessingControl)
            {
                WriteVIPSource(paramData);
                return;
            }
            if (p.Feature == _etFeature.ftrMeltazoDeviceControl && p.Id == 8)
            {
                WriteJackInfo(paramData);
                return;
            }
            if (p.Feature == _etFeature.ftrHWProfileControl)
            {
                // stProfileEfxParamData: slot index, then whether it is saved (2) or the effects it holds (4)
                if (Marshal.ReadInt32(paramData.paramData) != 0)
                    throw new COMException("No such THX profile", E_INVALIDARG);
                Marshal.WriteInt32(paramData.paramData, 4, thxProfile == null ? 0 : p.Id == 2 ? 1 : ThxProfileEffects);
                return;
            }
            PresetBank bank = BankOf(p);
            if (p.Id == bank.Enum)
            {
                List<byte[]> presets = new List<byte[]>();
                foreach (Preset preset in bank.Presets)
                {
                    byte[] item = new byte[8 + PresetNameBytes];
                    BitConverter.GetBytes(preset.Custom ? 1 : 0).CopyTo(item, 0);
                    BitConverter.GetBytes(preset.Id).CopyTo(item, 4);
                    byte[] name = Encoding.Unicode.GetBytes(preset.Name);
                    Array.Copy(name, 0, item, 8, Math.Min(name.Length, PresetNameBytes - 2));
                    presets.Add(item);
                }
                WriteItem(paramData, presets);
            }
            else if (p.Id == bank.Active)
                Marshal.WriteInt32(paramData.paramData, bank.ActiveId);
            else
                throw new COMException("Write-only param", E_INVALIDARG);
        }

        public void SetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA paramData)
        {
            Param p = Find(param);
            PresetBank bank = BankOf(p);
            if (p.Id == bank.Active)
            {
                int id = Marshal.ReadInt32(paramData.paramData);
                Preset preset = bank.Presets.Find(x => x.Id == id) ?? throw new COMException("No such preset", E_INVALIDARG);
                foreach (KeyValuePair<int, float> value in preset.Values)
                    Store(parameters.Find(x => x.Feature == p.Feature && x.Id == value.Key), value.Value);
                bank.ActiveId = id;
                Notify(_etEventMask.EvtValueChanged, p.Feature, (uint)bank.Active);
            }
            else if (p.Id == bank.Save)
            {
                byte[] bytes = new byte[Math.Min((int)paramData.paramSize, PresetNameBytes)];
                Marshal.Copy(paramData.paramData, bytes, 0, bytes.Length);
                string name = Encoding.Unicode.GetString(bytes).Split('\0')[0];
                Preset preset = bank.Presets.Find(x => x.Custom && x.Name == name);
                if (preset == null)
                {
                    int id = 0;
                    bank.Presets.ForEach(x => id = Math.Max(id, x.Id));
                    preset = new Preset { Id = id + 1, Custom = true, Name = name };
                    bank.Presets.Add(preset);
                }
                foreach (Param level in parameters.FindAll(x => x.Feature == p.Feature && x.Type == _etParamType.ptyFloat))
                    preset.Values[level.Id] = level.Value;
                bank.ActiveId = preset.Id;
                Notify(_etEventMask.EvtValueChanged, p.Feature, (uint)bank.Save);
            }
            else if (p.Id == bank.Delete)
            {
                int id = Marshal.ReadInt32(paramData.paramData);
                if (bank.Presets.RemoveAll(x => x.Custom && x.Id == id) == 0)
                    throw new COMException("Only a custom preset can be deleted", E_INVALIDARG);
                if (bank.ActiveId == id)
                    bank.ActiveId = 1;
                Notify(_etEventMask.EvtValueChanged, p.Feature, (uint)bank.Delete);
            }
            else
                throw new COMException("Read-only param", E_INVALIDARG);
        }

        public void RegisterEventCallback(uint eventMask, ICallback callback)
        {
            CheckBound();
            this.eventMask = eventMask;
            this.callback = callback;
            if (!device.Listeners.Contains(this))
                device.Listeners.Add(this);
        }

        public void UnregisterEventCallback()
        {
            callback = null;
            device?.Listeners.Remove(this);
        }

        private void Store(Param AParam, float AValue)
        {
            if (AParam.Value == AValue)
                return;
            AParam.Value = AValue;
            if (profiles.Count > 0 && profiles[activeProfile].AutoSave && profiles[activeProfile].Saved.ContainsKey(AParam))
                profiles[activeProfile].Saved[AParam] = AValue;
            Notify(_etEventMask.EvtValueChanged, AParam.Feature, (uint)AParam.Id);
            Follow(AParam);
        }

        /// <summary>What the card changes with a value. Surround and Stereo Surround are one mode: switching
        /// one on switches the other off, and Surround Type follows (1 = CMSS, 2 = Stereo). The speaker
        /// configuration and the output switch are one setting: headphones are output 0, speakers output 1.</summary>
        private void Follow(Param AParam)
        {
            uint value = (uint)AParam.Value;
            if (AParam.Id == 0 && value == 1 && (AParam.Feature == _etFeature.ftrCMSS3D || AParam.Feature == _etFeature.ftrSimpleSurround))
            {
                bool cmss = AParam.Feature == _etFeature.ftrCMSS3D;
                Store(ParamOf(cmss ? _etFeature.ftrSimpleSurround : _etFeature.ftrCMSS3D, 0), 0);
                Store(ParamOf(_etFeature.ftrSurroundType, 0), cmss ? 1 : 2);
            }
            else if (AParam.Feature == _etFeature.ftrProcessingControl && AParam.Id == 0)
            {
                if (value != Headphones)
                    device.Speakers = value;
                Store(ParamOf(_etFeature.ftrMeltazoDeviceControl, 15), value == Headphones ? 0 : 1);
            }
            else if (AParam.Feature == _etFeature.ftrMeltazoDeviceControl && AParam.Id == 15)
                Store(ParamOf(_etFeature.ftrProcessingControl, 0), value == 0 ? Headphones : device.Speakers);
        }

        private Param ParamOf(_etFeature AFeature, int AId) => parameters.Find(x => x.Feature == AFeature && x.Id == AId);

        /// <summary>Tells the change to the registered callback of every object bound to the endpoint.</summary>
        private void Notify(_etEventMask AEvent, _etFeature AFeature, uint AParamId)
        {
            _stEventInfo info = new _stEventInfo { @event = AEvent };
            info.eventData.callbackParam.featureId = AFeature;
            info.eventData.callbackParam.paramId = AParamId;
            foreach (SoundCoreMgrClass listener in device.Listeners.ToArray())
                if (((uint)AEvent & listener.eventMask) != 0)
                    listener.callback.EventCallback(info);
        }

        private static void WriteItem(_PARAM_DATA AData, List<byte[]> AItems)
        {
            int index = Marshal.ReadInt32(AData.paramData);
            if (index < 0 || index >= AItems.Count)
                throw new COMException("No more items", E_FAIL);
            Marshal.Copy(AItems[index], 0, AData.paramData + 4, Math.Min(AItems[index].Length, (int)AData.paramSize - 4));
        }

        private PresetBank BankOf(Param AParam) =>
            banks.TryGetValue(AParam.Feature, out PresetBank bank) ? bank : throw new COMException("Not a preset param", E_INVALIDARG);

        private void CheckBound()
        {
            if (endpointId == null)
                throw new COMException("Hardware not bound", E_FAIL);
        }

        private Param Find(_stParam AParam)
        {
            CheckBound();
            int id = (int)AParam.paramId.paramIdInvalid;
            return parameters.Find(p => p.Feature == AParam.featureId && p.Id == id)
                   ?? throw new COMException("No such param", E_INVALIDARG);
        }

        private _stParamInfo Info(Param AParam)
        {
            _stParamInfo info = new _stParamInfo { paramType = AParam.Type, szDescription = ToUShorts(AParam.Name) };
            info.paramId.contextId = context;
            info.paramId.featureId = AParam.Feature;
            info.paramId.paramId.paramIdInvalid = (_etParam)AParam.Id;
            info.defaultVal = ToValue(AParam.Type, AParam.Default);
            info.minVal = ToValue(AParam.Type, AParam.Min);
            info.maxVal = ToValue(AParam.Type, AParam.Max);
            info.stepSize = ToValue(AParam.Type, AParam.Step);
            return info;
        }

        private static _stParamValue ToValue(_etParamType AType, float AValue)
        {
            _stParamValue value = new _stParamValue { paramType = AType };
            if (AType == _etParamType.ptyFloat)
                value.paramVal.floatVal = AValue;
            else if (AType == _etParamType.ptyDWord)
                value.paramVal.dwordVal = (uint)AValue;
            else
                value.paramVal.boolVal = AValue != 0 ? 1 : 0;
            return value;
        }

        private static ushort[] ToUShorts(string AText)
        {
            ushort[] chars = new ushort[AText.Length + 1];
            for (int i = 0; i < AText.Length; i++)
                chars[i] = AText[i];
            return chars;
        }

        private static string FromUShorts(ushort[] AChars)
        {
            StringBuilder text = new StringBuilder();
            if (AChars != null)
                foreach (ushort c in AChars)
                {
                    if (c == 0) break;
                    text.Append((char)c);
                }
            return text.ToString();
        }
    }
}
