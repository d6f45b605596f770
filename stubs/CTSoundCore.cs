// Stand-in for the CTSoundCore COM interop assembly of the sound card's driver (Windows only).
// It declares the interfaces, enums and structs that the control panel calls; the stand-in card
// that implements the interfaces is SoundCoreMgrClass.cs beside this file.
// Param ids carry the numbers that MeltazoControl's callback mapping reads back.
using System;
using System.Runtime.InteropServices;

namespace CTSoundCore
{
    public enum _etFeature
    {
        ftrInvalid = 0,
        // Playback processing
        ftrEfxMasterControl = 0x10000001,
        ftrCMSS3D = 0x10000002,
        ftrSimpleSurround = 0x10000004,
        ftrSurroundType = 0x10000008,
        ftrCrystalizer = 0x10000010,
        ftrXBass = 0x10000020,
        ftrDialogPlus = 0x10000040,
        ftrSmartVolume = 0x10000080,
        ftrSpeakerEnhancement = 0x10000100,
        ftrGraphicEQ = 0x10000200,
        ftrBassManagement = 0x10000400,
        ftrEAXEnvironment = 0x10000800,
        ftrLineNoiseReduction = 0x10001000,
        ftrEAX3 = 0x10002000,
        ftrReverb = 0x10004000,
        ftrPitchShift = 0x10008000,
        ftrDolbyDigital = 0x10010000,
        ftrDTS = 0x10020000,
        ftrDolbyTrueHD = 0x10040000,
        ftrDDLive = 0x10080000,
        ftrDTSInteractive = 0x10100000,
        ftrHpCalibrator = 0x10200000,
        ftrANC = 0x10400000,
        // Capture processing (VIP)
        ftrVIP_VoiceFX = 0x20000001,
        ftrVIP_Silencer = 0x20000002,
        ftrVIP_NoiseReduction = 0x20000004,
        ftrVIP_AEC = 0x20000008,
        ftrVIP_MicSmartVolume = 0x20000010,
        ftrVIP_MicArray = 0x20000080,
        ftrVIP_MicEQ = 0x20000100,
        ftrVIP_DualMic = 0x20000200,
        // Device
        ftrMeltazoDeviceControl = 0x40000001,
        ftrProcessingControl = 0x40000002,
        ftrHWProfileControl = 0x40000004,
        ftrDeviceControlPermission = 0x40000008,
        ftrDirectMonitorControl = 0x40000010,
        ftrEffectsProfile = 0x40000020,
        ftrLEDControl = 0x40000040,
        ftrSirenControl = 0x40000080,
        ftrBluetoothAutoConnect = 0x40000100,
        ftrUSBPowerOverdrive = 0x40000200,
        ftrXena2Control = 0x40000400,
        ftrBattery = 0x40000800,
    }

    public enum _etContext
    {
        ctxNone = 0,
        ctxTHXTruStudioPCMusicQuattro,
        ctxTHXTruStudioPCMovieForte,
        ctxTHXTruStudioPCGame,
    }

    public enum _etRestoreState
    {
        rsSoftReset = 0,
        rsDefault,
    }

    [Flags]
    public enum _etEventMask
    {
        EvtHardwareStatus = 0x01,
        EvtContextStatus = 0x02,
        EvtValueChanged = 0x04,
        EvtValueRangeChanged = 0x08,
        EvtJackStatus = 0x10,
        EvtButtonPress = 0x20,
    }

    public enum _etParamType { ptyBool, ptyDWord, ptyFloat }
    public enum _etHardwareInfoType { hwEndpointId }
    public enum _etParam { paramIdInvalid = -1 }

    public enum _etParamEfxMasterControl { paramIdMeltazoOnOff = 2, paramIdMicOnOff = 5, paramIdMeltazoScout = 6, paramIdSBXTuningOnOff = 7 }
    public enum _etParamCMSS3D { paramIdOnOff, paramIdValue }
    public enum _etParamSimpleSurround { paramIdOnOff, paramIdValue }
    public enum _etParamSurroundType { paramIdSBXStatus }
    public enum _etParamDialogPlus { paramIdOnOff, paramIdValue }
    public enum _etParamSmartVolume { paramIdOnOff, paramIdValue, paramIdMode }
    public enum _etParamSpeakerEnhancement { paramIdOnOff }
    public enum _etParamCrystalizer { paramIdOnOff, paramIdValue }
    public enum _etParamXBass { paramIdOnOff, paramIdValue, paramIdFreq }
    public enum _etParamBassManagement { paramIdOnOff, paramIdFreq, paramIdInternalBassBoost = 6 }
    public enum _etParamProcessingControl
    {
        paramIdCurrentSpeakerConfigMask, paramIdDefaultSpeakerConfigMask, paramIdCurrentSpeakersSize,
        paramIdEnumSpeakerConfigs, paramIdVIPSource, paramIdEnumVIPSourceList = 6
    }
    public enum _etParamMeltazoDeviceControl
    {
        paramIdLineOut = 0, paramIdMicSource = 1, paramIdMicSource2 = 2, paramIdSpdifOut = 3, paramIdUiSampleType = 5,
        paramIdJackInfo = 8, paramIdJackStatus = 9, paramIdDeviceConfig = 10, paramIdEnumDeviceConfig = 11,
        paramIdEnumMultiplexInputs = 12, paramIdMultiplexInput = 13, paramIdEnumMultiplexOutputs = 14,
        paramIdMultiplexOutput = 15, paramIdHpLoadSettings = 16, paramIdRetainHpLoadSettings = 17,
        paramIdEnumAssociatedDeviceData = 18
    }
    public enum _etParamDirectMonitorControl
    {
        paramIdLineIn = 0, paramIdMic = 1, paramIdFPMic1 = 2, paramIdFPAux1 = 3, paramIdLineIn2 = 4, paramIdMic2 = 5,
        paramIdEnumDirectMonitorInputSource = 6
    }
    public enum _etParamVIP_VoiceFX { paramIdOnOff = 0, paramIdEnumPresets = 256, paramIdActivePreset = 258, paramIdSavePreset = 259, paramIdDeletePreset = 260 }
    public enum _etParamVIP_MicArray { paramIdOnOff = 0, paramIdValue = 2 }
    public enum _etParamVIP_MicSmartVolume { paramIdOnOff, paramIdValue }
    public enum _etParamVIP_MicEQ
    {
        paramIdOnOff = 0, paramIdBand1 = 2, paramIdBand2, paramIdBand3, paramIdBand4, paramIdBand5, paramIdBand6,
        paramIdBand7, paramIdBand8, paramIdEnumPresets = 256, paramIdActivePreset = 258, paramIdSavePreset = 259,
        paramIdDeletePreset = 260
    }
    public enum _etParamVIP_NoiseReduction { paramIdOnOff }
    public enum _etParamVIP_AEC { paramIdOnOff }
    public enum _etParamVIP_Silencer { paramIdInvalid = -1 }
    public enum _etParamGraphicEQ
    {
        paramIdOnOff = 0, paramIdPreamp, paramIdBand1, paramIdBand2, paramIdBand3, paramIdBand4, paramIdBand5,
        paramIdBand6, paramIdBand7, paramIdBand8, paramIdBand9, paramIdBand10, paramIdEnumPreset = 256,
        paramIdActivePreset = 258, paramIdSavePreset = 259, paramIdDeletePreset = 260
    }
    public enum _etParamDDLive { paramIdOnOff }
    public enum _etParamDTSInteractive { paramIdOnOff, paramIdNeoPC_OnOff, paramIdNeoPC_Mode, paramIdNeoPC_Level }
    public enum _etParamDolbyDigital { paramIdDRCMode = 0, paramIdDolbyProLogicMode = 1, paramIdDDEXMode = 3 }
    public enum _etParamDTS { paramIdInvalid = -1 }
    public enum _etParamDolbyTrueHD { paramIdInvalid = -1 }
    public enum _etParamReverb { paramIdInvalid = -1 }
    public enum _etParamPitchShift { paramIdInvalid = -1 }
    public enum _etParamSpeakerCalibrator { paramIdInvalid = -1 }
    public enum _etParamUSBPowerOverdrive { paramIdMode }
    public enum _etParamBluetoothAutoConnect { paramIdState }
    public enum _etParamHWProfileControl
    {
        paramIdNumHWProfileTHX, paramIdSaveHWProfileTHX, paramIdSaveHWProfileTHXValid, paramIdLoadHWProfileTHX,
        paramIdQueryHWProfileTHX
    }
    public enum _etParamLEDControl { paramIdLED }
    public enum _etParamSirenControl { paramIdSirenCtrlEnable }
    public enum _etParamEAXEnvironment { paramIdOnOff, paramIdValue }
    public enum _etParamEAX3 { paramIdEnumPresets = 256, paramIdActivePreset = 258 }
    public enum _etParamEffectsProfile
    {
        paramIdNumProfile = 0, paramIdProfileInfo, paramIdSetProfile, paramIdLoadProfile, paramIdActiveProfile,
        paramIdProfileDetail, paramIdAvatarID = 7, paramIdRestoreProfile = 8
    }
    public enum _etParamDeviceControlPermission { paramIdPermit }
    public enum _etParamXena2Control
    {
        paramIdStatus, paramIdHeadsetStatus, paramIdPulsation, paramIdIntensity, paramIdBatteryLevel,
        paramIdBatteryLevelStepSize, paramIdBatteryChargingStatus, paramIdLowBatteryStatus, paramIdUSBPowered,
        paramIdPollingInterval, paramIdTxVersion, paramIdRxVersion
    }
    public enum _etParamBattery { paramIdBatteryInfo, paramIdBatteryLevel, paramIdBatteryStatus }
    public enum _etParamANC { paramIdOnOffState }

    /// <summary>The param id of a feature: one union field per feature's param enum.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct _utParamId
    {
        [FieldOffset(0)] public _etParam paramIdInvalid;
        [FieldOffset(0)] public _etParamSurroundType paramIdSurroundType;
        [FieldOffset(0)] public _etParamMeltazoDeviceControl paramIdMeltazoDeviceControl;
        [FieldOffset(0)] public _etParamProcessingControl paramIdProcessingControl;
        [FieldOffset(0)] public _etParamHWProfileControl paramIdHWProfileControl;
        [FieldOffset(0)] public _etParamDeviceControlPermission paramIdDeviceControlPermission;
        [FieldOffset(0)] public _etParamCMSS3D paramIdCMSS3D;
        [FieldOffset(0)] public _etParamDialogPlus paramIdDialogPlus;
        [FieldOffset(0)] public _etParamSmartVolume paramIdSmartVolume;
        [FieldOffset(0)] public _etParamSpeakerEnhancement paramIdSpeakerEnhancement;
        [FieldOffset(0)] public _etParamGraphicEQ paramIdGraphicEQ;
        [FieldOffset(0)] public _etParamCrystalizer paramIdCrystalizer;
        [FieldOffset(0)] public _etParamXBass paramIdXBass;
        [FieldOffset(0)] public _etParamBassManagement paramIdBassManagement;
        [FieldOffset(0)] public _etParamVIP_VoiceFX paramIdVIP_VoiceFX;
        [FieldOffset(0)] public _etParamVIP_Silencer paramIdVIP_Silencer;
        [FieldOffset(0)] public _etParamVIP_NoiseReduction paramIdVIP_NoiseReduction;
        [FieldOffset(0)] public _etParamVIP_AEC paramIdVIP_AEC;
        [FieldOffset(0)] public _etParamVIP_MicSmartVolume paramIdVIP_MicSmartVolume;
        [FieldOffset(0)] public _etParamVIP_MicArray paramIdVIP_MicArray;
        [FieldOffset(0)] public _etParamVIP_MicEQ paramIdVIP_MicEQ;
        [FieldOffset(0)] public _etParamSimpleSurround paramIdSimpleSurround;
        [FieldOffset(0)] public _etParamEfxMasterControl paramIdEfxMasterControl;
        [FieldOffset(0)] public _etParamEAXEnvironment paramIdEAXEnvironment;
        [FieldOffset(0)] public _etParamEAX3 paramIdEAX3;
        [FieldOffset(0)] public _etParamReverb paramIdReverb;
        [FieldOffset(0)] public _etParamPitchShift paramIdPitchShift;
        [FieldOffset(0)] public _etParamDolbyDigital paramIdDolbyDigital;
        [FieldOffset(0)] public _etParamDTS paramIdDTS;
        [FieldOffset(0)] public _etParamDolbyTrueHD paramIdDolbyTrueHD;
        [FieldOffset(0)] public _etParamDDLive paramIdDDLive;
        [FieldOffset(0)] public _etParamDTSInteractive paramIdDTSInteractive;
        [FieldOffset(0)] public _etParamSpeakerCalibrator paramIdSpeakerCalibrator;
        [FieldOffset(0)] public _etParamLEDControl paramIdLEDControl;
        [FieldOffset(0)] public _etParamSirenControl paramIdSirenControl;
        [FieldOffset(0)] public _etParamBluetoothAutoConnect paramIdBluetoothAutoConnect;
        [FieldOffset(0)] public _etParamUSBPowerOverdrive paramIdUSBPowerOverdrive;
        [FieldOffset(0)] public _etParamDirectMonitorControl paramIdDirectMonitorControl;
        [FieldOffset(0)] public _etParamEffectsProfile paramIdEffectsProfile;
        [FieldOffset(0)] public _etParamXena2Control paramIdXena2Control;
        [FieldOffset(0)] public _etParamBattery paramIdBattery;
        [FieldOffset(0)] public _etParamANC paramIdANC;
    }

    public struct _stParam
    {
        public _etContext contextId;
        public _etFeature featureId;
        public _utParamId paramId;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct _utParamVal
    {
        [FieldOffset(0)] public int boolVal;
        [FieldOffset(0)] public uint dwordVal;
        [FieldOffset(0)] public float floatVal;
    }

    public struct _stParamValue
    {
        public _etParamType paramType;
        public _utParamVal paramVal;
    }

    public struct _stParamInfo
    {
        public _stParam paramId;
        public _etParamType paramType;
        public uint paramAttrib;
        public _stParamValue defaultVal;
        public _stParamValue minVal;
        public _stParamValue maxVal;
        public _stParamValue stepSize;
        public ushort[] szDescription;
    }

    public struct _PARAM_DATA
    {
        public IntPtr paramData;
        public uint paramSize;
    }

    public struct _stCallbackParam
    {
        public _etFeature featureId;
        public uint paramId;
    }

    public struct _utEventData
    {
        public _stCallbackParam callbackParam;
    }

    public struct _stEventInfo
    {
        public _etEventMask @event;
        public _utEventData eventData;
    }

    public struct _utInfo
    {
        public ushort[] endpointId;
    }

    public struct _stHardwareInfo
    {
        public _etHardwareInfoType infoType;
        public _utInfo info;
    }

    public struct _stContextInfo
    {
        public _etContext contextId;
        public ushort[] szDescription;
    }

    public struct _stFeatureInfo
    {
        public _etFeature featureId;
        public ushort[] szDescription;
    }

    public struct _stEnumSpeakerConfigData
    {
        public int index;
        public uint speakerMask;
    }

    public struct _stEnumMultiplexOutputsItemsData
    {
        public int index;
        public uint dwItem;
    }

    public struct _stEnumMultiplexInputItemsData
    {
        public int index;
        public uint dwItem;
    }

    public struct _stDirectMonitorInputSourceInfo
    {
        public int index;
        public uint source;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public ushort[] deviceId;
    }

    public struct _stAssociatedDeviceInfo
    {
        public int index;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public ushort[] deviceId;
    }

    /// <summary>Notification sink that the control panel registers with the driver.</summary>
    public interface ICallback
    {
        void EventCallback(_stEventInfo eventInfo);
    }

    public interface IEventNotify
    {
        void RegisterEventCallback(uint eventMask, ICallback callback);
        void UnregisterEventCallback();
    }

    /// <summary>The driver's control interface. Every call reports failure with a COMException.</summary>
    public interface ISoundCore
    {
        void BindHardware(ref _stHardwareInfo hardwareInfo);
        void EnumContexts(uint index, ref _stContextInfo contextInfo);
        void GetContext(ref _etContext context);
        void SetContext(_etContext context, _etRestoreState restoreState);
        void GetContextInfo(_etContext context, ref _stContextInfo contextInfo);
        void EnumFeatures(_etContext context, uint index, ref _stFeatureInfo featureInfo);
        void EnumParams(uint reserved, uint index, _etFeature feature, ref _stParamInfo paramInfo);
        void GetParamInfo(_stParam param, ref _stParamInfo paramInfo);
        void GetParamValue(_stParam param, ref _stParamValue paramValue);
        void SetParamValue(_stParam param, _stParamValue paramValue);
        void GetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA paramData);
        void SetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA paramData);
    }
}
