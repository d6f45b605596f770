/*
 * Declares module identifiers, a four-byte union that views one effect value as bytes, a float or
 * an int, and enums for mic EQ, surround, smart volume and Dolby Digital modes.
 */
using System;
using System.Runtime.InteropServices; 

namespace Meltazo
{
    /// <summary>
    /// Int Supported Chunk Type
    /// </summary>
    public enum etCommonModule : int
    {
        /// <summary>
        /// Later members count on from 149, so eSC_ModulePlaybackMgr is 150 and eSC_GlobalModuleEnd
        /// is 151.
        /// </summary>
        eSC_ModuleVIPMgr = 149,
        eSC_ModulePlaybackMgr,
        eSC_GlobalModuleEnd,
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct UnionBytesEffect
    {
        [FieldOffset(0)] public byte EffectByte1;
        [FieldOffset(1)] public byte EffectByte2;
        [FieldOffset(2)] public byte EffectByte3;
        [FieldOffset(3)] public byte EffectByte4;
        /// <summary>
        /// All the views share offset 0, so setting EffectFloat and then reading EffectInt yields
        /// the float's raw bits, not a numeric conversion.
        /// </summary>
        [FieldOffset(0)] public Single EffectFloat;
        [FieldOffset(0)] public int EffectInt;
    }    

    public enum ePresetMicEQ
    {
        ePresetMicEQ_None = 0,
        ePresetMicEQ_Flat
    }

    public enum ctSurroundType
    {
        SurroundType_CMSS3D = 1,
        SurroundType_SimpleSurround = 2,
    }

    public enum THX_DynamX_SVM_MODE
    {
        THX_DynamX_SVM_MODE_NORMAL,
        THX_DynamX_SVM_MODE_LOUD,
        THX_DynamX_SVM_MODE_NIGHT
    }

    public enum Mode_DolbyDigital_DolbyPrologic
    {
        DOLBYDIGITAL_PROLOGIC_CFG_OFF,
        DOLBYDIGITAL_PROLOGIC_CFG_ON,
        DOLBYDIGITAL_PROLOGIC_CFG_AUTO
    }

    /// <summary>
    /// Dolby Digital Encoder Dynamic Range Mode
    /// </summary>
    public enum Mode_DolbyDigital_DynamicRange
    {
        /// <summary>
        /// Numbering starts at 1, so NORMAL is 2 and NIGHT is 3, and zero matches no member.
        /// </summary>
        DOLBYDIGITAL_DYNAMICRANGE_MODE_FULL = 1,
        DOLBYDIGITAL_DYNAMICRANGE_MODE_NORMAL,
        DOLBYDIGITAL_DYNAMICRANGE_MODE_NIGHT
    }
}
