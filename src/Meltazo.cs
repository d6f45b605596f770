/*
 * Declares the value types and enumerations passed across a native interop boundary: presets,
 * profiles and their effect parameters, jack and input configuration, and battery levels. Structs
 * use sequential layout unless marked otherwise, so field order is the native memory order.
 * ByValArray embeds fixed-size arrays inline. Some records nest others by value; for example, the
 * preset enumeration record carries a full preset info record. The enums supply the command,
 * preset and category codes stored in those fields. Changing any field's order, type or array size
 * changes the native layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace Meltazo
{ 
    #region Public Data Structures

    /// <summary>
    /// Marshals as 72 bytes: the enum as a 4-byte integer, the Int32 id, then the 64-byte name
    /// buffer inline.
    /// </summary>
    public struct stPresetInfo
    {
        public etPresetType presetType;
        public Int32 presetId;
        /// <summary>
        /// The managed array must hold 64 elements before marshalling to native, because a shorter
        /// array makes marshalling fail. The bytes are copied as they are, with no text encoding
        /// applied.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] presetName;
    }

    public struct stSavePresetData
    {
        /// <summary>
        /// The same 64-element rule as in stPresetInfo applies here, and this array is the struct's
        /// whole native body.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] presetName;
    }

    /// <summary>
    /// Explicit layout puts bIsValid and ProfileEfx at the same offset 4, so writing one overwrites
    /// the other, and only one meaning should be used at a time. Index sits alone at offset 0.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct stProfileEfxParamData
    {
        [FieldOffset(0)]
        public Int32 index;
        [FieldOffset(4)]
        public bool bIsValid;
        [FieldOffset(4)]
        public uint ProfileEfx;
    }

    public struct stProfileName
    {
        public uint index;
        /// <summary>
        /// The struct has no CharSet, so it defaults to Ansi and these 30 chars marshal as 30
        /// single-byte characters. stVIPInputSourceInfo differs: its Unicode setting makes each
        /// char two bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public Char[] ProfileName;
    }

    /// <summary>
    /// Native size is 8 bytes: the uint at offset 0, AvatarID at offset 4, then padding to 4-byte
    /// alignment. Every etProfileAvatarID value (0 to 16) fits in the byte.
    /// </summary>
    public struct stProfileAvatarID
    {
        public uint index;
        public Byte AvatarID;
    }

    public struct stEnumDeviceConfigurationData
    {
        public Int32 index;
        public uint jackUsageConfig;
    }

    public struct stPresetData
    {
        public uint presetId;
    }

    public struct stEnumPresetData
    {
        public Int32 index;
        /// <summary>
        /// The preset info is embedded by value, so its 64-byte name lands inline right after
        /// index.
        /// </summary>
        public stPresetInfo presetInfo;
    }

    public struct stActiveProfile
    {
        public uint ProfileIndex;
        /// <summary>
        /// A plain bool marshals as a 4-byte Win32 BOOL by default, not as one byte.
        /// </summary>
        public bool IsDirty;
    }

    public struct stBatteryInfo
    {
        public Int32 MaxLevel;
        public Int32 MinLevel;
        public Int32 StepSize;
    }

    #endregion

    #region public enumerated types

    public enum etPresetVoiceFX
    {
        /// <summary>
        /// The first block runs from 0 to 18 (Demon). The OEM block restarts at 100, so
        /// OEM_DeepVoice is 100 and OEM_Strangeaccent5 is 117, and 19 to 99 have no name.
        /// </summary>
        ePresetVoiceFX_None = 0,
        ePresetVoiceFX_Neutral,
        ePresetVoiceFX_Female2Male,
        ePresetVoiceFX_Male2Female,
        ePresetVoiceFX_ScrappyKid,
        ePresetVoiceFX_Elderly,
        ePresetVoiceFX_Orc,
        ePresetVoiceFX_Elf,
        ePresetVoiceFX_Dwarf,
        ePresetVoiceFX_AlienBrute,
        ePresetVoiceFX_AlienInfiltrator,
        ePresetVoiceFX_Robot,
        ePresetVoiceFX_Marine,
        ePresetVoiceFX_Emo,
        ePresetVoiceFX_Unstable,
        ePresetVoiceFX_FromUpNorth,
        ePresetVoiceFX_DeepVoice,
        ePresetVoiceFX_Munchkin,
        ePresetVoiceFX_Demon,
        ePresetVoiceFX_OEM_DeepVoice = 100,
        ePresetVoiceFX_OEM_Depressed,
        ePresetVoiceFX_OEM_Distressed,
        ePresetVoiceFX_OEM_Ducky,
        ePresetVoiceFX_OEM_Emotional,
        ePresetVoiceFX_OEM_Excited,
        ePresetVoiceFX_OEM_Femaletomale,
        ePresetVoiceFX_OEM_Kid,
        ePresetVoiceFX_OEM_Maletofemale,
        ePresetVoiceFX_OEM_Munchkin,
        ePresetVoiceFX_OEM_Nasal,
        ePresetVoiceFX_OEM_OldVoice,
        ePresetVoiceFX_OEM_Robot,
        ePresetVoiceFX_OEM_Strangeaccent1,
        ePresetVoiceFX_OEM_Strangeaccent2,
        ePresetVoiceFX_OEM_Strangeaccent3,
        ePresetVoiceFX_OEM_Strangeaccent4,
        ePresetVoiceFX_OEM_Strangeaccent5
    }

    public enum etPresetGraphicEQ
    {
        ePresetGraphicEQ_None = 0,
        ePresetGraphicEQ_Flat,
        ePresetGraphicEQ_Acoustic,
        ePresetGraphicEQ_Classical,
        ePresetGraphicEQ_Country,
        ePresetGraphicEQ_Dance,
        ePresetGraphicEQ_Jazz,
        ePresetGraphicEQ_NewAge,
        ePresetGraphicEQ_Pop,
        ePresetGraphicEQ_Rock,
        ePresetGraphicEQ_Vocal
    }

    public enum etPresetEAX3
    {
        ePresetEAX3_None = 0,
        ePresetEAX3_Amphitheater,
        ePresetEAX3_JazzClub,
        ePresetEAX3_OperaHall,
        ePresetEAX3_OrchestraPit,
        ePresetEAX3_RecitalHall,
        ePresetEAX3_RoyalHall,
        ePresetEAX3_StoneHall,
        ePresetEAX3_Theater
    }

    public enum etPresetType
    {
        ePresetType_Standard = 0,
        ePresetType_Custom
    }

    public enum etHeadphoneExMode
    {
        eHeadphoneExMode_Normal = 0,
        eHeadphoneExMode_Iphone,
        eHeadphoneExMode_Phone,

        /// <summary>
        /// NeedExpansion is placed apart at 15, so values 3 to 14 have no name.
        /// </summary>
        eHeadphoneExMode_NeedExpansion = 15
    }

    public enum etLineMicConfig
    {
        eLineMicConfig_Mic = 0,
        eLineMicConfig_Line,
    }

    public enum etLineOutConfig
    {
        eLineOutConfig_MultiChannel = 0,
        eLineOutConfig_StereoDualHP,
        eLineOutConfig_MultiChannel_Pseudo71,
    }

    public enum etMultiplexInputs
    {
        eMultiplexInputs_BackPanel_Mic1 = 0,
        eMultiplexInputs_FrontPanel_Aux = 1,
        eMultiplexInputs_FrontPanel_Microphone = 2,
        eMultiplexInputs_BackPanel_LineIn1 = 3,
        eMultiplexInputs_MicIn = 4,
        eMultiplexInputs_LineIn = 5,
        eMultiplexInputs_Aux = 6,
        eMultiplexInputs_Internal_WaveOut = 7,
    }

    public enum etMultiplexOutputs
    {
        eMultiplexOutput_FrontPanel_Headphone = 0,
        eMultiplexOutput_BackPanel_CenterLFE = 1,
        /// <summary>
        /// These aliases share values with the first two members, so ToString on 0 or 1 may return
        /// either name, because .NET does not specify which name wins for duplicate values.
        /// </summary>
        eMultiplexOutHeadphone = eMultiplexOutput_FrontPanel_Headphone,
        eMultiplexOutSpeaker = eMultiplexOutput_BackPanel_CenterLFE
    }

    public enum etModuleCommandPlay
    {
        /// <summary>
        /// Values follow declaration order from 0 to 25; for example, Band0Gain is 11 and Band9Gain
        /// is 20. Inserting a member shifts every later code before the explicit 0xFF.
        /// </summary>
        eSC_ModPlayMgr_CMSS3DEnable = 0,
        eSC_ModPlayMgr_CMSS3DImmersion,
        eSC_ModPlayMgr_DialogPlusEnable,
        eSC_ModPlayMgr_DialogPlusStrength,
        eSC_ModPlayMgr_SVMEnable,
        eSC_ModPlayMgr_SVMStrength,
        eSC_ModPlayMgr_SVMMode,
        eSC_ModPlayMgr_CrystalizerEnable,
        eSC_ModPlayMgr_CrystalizerLevel,
        eSC_ModPlayMgr_GraphicEQEnable,
        eSC_ModPlayMgr_GraphicEQPreampGain,
        eSC_ModPlayMgr_GraphicEQBand0Gain,
        eSC_ModPlayMgr_GraphicEQBand1Gain,
        eSC_ModPlayMgr_GraphicEQBand2Gain,
        eSC_ModPlayMgr_GraphicEQBand3Gain,
        eSC_ModPlayMgr_GraphicEQBand4Gain,
        eSC_ModPlayMgr_GraphicEQBand5Gain,
        eSC_ModPlayMgr_GraphicEQBand6Gain,
        eSC_ModPlayMgr_GraphicEQBand7Gain,
        eSC_ModPlayMgr_GraphicEQBand8Gain,
        eSC_ModPlayMgr_GraphicEQBand9Gain,
        eSC_ModPlayMgr_BassMgtEnable,
        eSC_ModPlayMgr_BassMgtCrossoverFreq,
        eSC_ModPlayMgr_XBassCrossoverFreq,
        eSC_ModPlayMgr_XBassEnable,
        eSC_ModPlayMgr_XBassStrength,

        // Pseudo Commands used to control non-modular features /////////////
        eSC_ModPlayMgr_GraphicEQPreset = 0xFF
    }

    public enum etModuleCommandVIP
    {
        eSC_ModVIPMgr_AECEnable = 0,
        eSC_ModVIPMgr_AECRefDelayMs,
        eSC_ModVIPMgr_AECSysRefDelayMs,
        eSC_ModVIPMgr_AECAutoRefDelayEnable,
        eSC_ModVIPMgr_NoiseRedEnable,
        eSC_ModVIPMgr_NoiseRedStrength,
        eSC_ModVIPMgr_MicBeamPlusEnable,
        eSC_ModVIPMgr_MicBeamPlusMicDistance,
        eSC_ModVIPMgr_MicBeamPlusWedgeAngle,
        eSC_ModVIPMgr_MicBeamPlusSourceAngle,
        eSC_ModVIPMgr_VoiceFXEnable,
        eSC_ModVIPMgr_VoiceFXFormant1Freq,
        eSC_ModVIPMgr_VoiceFXFormant2Freq,
        eSC_ModVIPMgr_VoiceFXFormant3Freq,
        eSC_ModVIPMgr_VoiceFXPitchMod,
        eSC_ModVIPMgr_VoiceFXEnvelopeMod,
        eSC_ModVIPMgr_VoiceFXPitchVar,
        eSC_ModVIPMgr_VoiceFXQuiverDepth,
        eSC_ModVIPMgr_VoiceFXContourDepth,
        /// <summary>
        /// Explicit numbering jumps from 18 (ContourDepth) to 44, so 19 to 43 have no name here.
        /// </summary>
        eSC_ModVIPMgr_SVMEnable = 44,
        eSC_ModVIPMgr_SVMStrength = 45,

        // Pseudo Commands used to control non-modular features /////////////
        eSC_ModVIPMgr_VoiceFXPreset = 0xFF
    }

    public enum etVIPInputSource
    {
        eVIPInputSource_None = 0,
        eVIPInputSource_LineMic1,
        eVIPInputSource_LineMic2
    }

    public enum etNeoPCMode
    {
        eNeoPCMode_Cinema = 0,
        eNeoPCMode_Music
    }

    /// <summary>
    /// With each bool marshalled as a 4-byte BOOL, the native record is three uints plus three
    /// BOOLs, which is 24 bytes.
    /// </summary>
    public struct stProfileInfo
    {
        public uint ProfileIndex;
        public uint ProfileMainID;
        public uint ProfileSubID;
        public bool  IsDefault;
        public bool IsCustomizable;
        public bool  IsAutoSave;
    };

    /// <summary>
    /// Sequential layout places the two bytes at offsets 0 and 1, ParamValue's four raw bytes at 2
    /// to 5, two padding bytes, then ParamType at 8, for 12 bytes in total.
    /// </summary>
    public struct stEffectsParamDetail
    {
        public Byte ProfileEffectID;
        public Byte ProfileEffectParamID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] ParamValue;
        public uint ParamType;
    };

    public struct stProfileEffectsDetail
    {
        public uint ProfileIndex;
        public uint NumEffectsParam;
        /// <summary>
        /// An IntPtr marshals as a bare address, so the marshaller neither copies nor frees the
        /// memory behind it, and the caller owns that memory.
        /// </summary>
        public IntPtr EffectsParamDetail;
    };

    public enum etProfileAvatarID
    {
        /// <summary>
        /// Avatar numbers come in blocks of four that follow the sub-category enums below: avatar =
        /// 4 × block + sub index. For example, Music is block 1 and VocalPurity is sub index 2,
        /// which gives 6.
        /// </summary>
        AvatarIDUndefined           = 0,
        AvatarIDMovieDynamicBoost   = 1,
        AvatarIDMovieNightMode  	= 2,
        AvatarIDMovieLoudMode       = 3,
        AvatarIDMovieClearDialog    = 4,
        AvatarIDMusicWarmSound      = 5,
        AvatarIDMusicVocalPurity    = 6,
        AvatarIDMusicExplosiveBass  = 7,
        AvatarIDMusicSmartVolume    = 8,
        AvatarIDGamingScoutMode     = 9,
        AvatarIDGamingCinematicAction = 10,
        AvatarIDGamingStadiumSurround = 11,
        AvatarIDGamingClearComms    = 12,
        AvatarIDCommunicationGroupChat  = 13,
        AvatarIDCommunicationVoiceFocus = 14,
        AvatarIDCommunicationVoiceRecognition = 15,
        AvatarIDCommunicationVoiceFX    = 16
    };

    /// <summary>
    /// These are plain codes, not bit flags: Gaming (3) equals Movie | Music, and Communication is
    /// 0x41, which is 65.
    /// </summary>
    public enum etProfileCategory : uint
    {
        Movie = 0x00000001,  // Movie profile
        Music = 0x00000002,  // Music profile
        Gaming = 0x00000003,  // Gaming profile
        Communication = 0x00000041   // Communication profile
    };

    public enum etProfileMovieIndex : uint
    {
        MovieSubCategoryUndefined = 0,
        MovieSubCategoryDynamicBoost,
        MovieSubCategoryNightMode,
        MovieSubCategoryLoudMode,
        MovieSubCategoryClearDialog
    };

    public enum etProfileMusicIndex : uint
    {
        MusicSubCategoryUndefined = 0,
        MusicSubCategoryWarmSound,
        MusicSubCategoryVocalPurity,
        MusicSubCategoryExplosiveBass,
        MusicSubCategorySmartVolume
    };

    public enum etProfileGameIndex : uint
    {
        GamingSubCategoryUndefined = 0,
        GamingSubCategoryScoutMode,
        GamingSubCategoryCinematicAction,
        GamingSubCategoryStadiumSurround,
        GamingSubCategoryClearComms
    };

    public enum etProfileCommIndex : uint
    {
        CommunicationSubCategoryUndefined = 0,
        CommunicationSubCategoryGroupChat,
        CommunicationSubCategoryVoiceFocus,
        CommunicationSubCategoryVoiceRecognition,
        CommunicationSubCategoryVoiceFX
    };

    internal struct stJackInfo
    {
        public uint jack;
        public uint jackCaps;
        public uint jackConfig;
        /// <summary>
        /// This struct has no CharSet, so it defaults to Ansi and DeviceName occupies 64
        /// single-byte characters natively.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Char[] DeviceName;
        public UInt32 jackConfigEx;
    };

    /// <summary>
    /// Unicode makes DeviceName 64 bytes and deviceId 520 bytes. Adding index and the enum at 4
    /// bytes each gives a native size of 592 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct stVIPInputSourceInfo
    {
        public Int32 index;
        public etVIPInputSource source;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Char[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public Char[] deviceId;
    };
    #endregion
}
