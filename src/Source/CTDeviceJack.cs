using System;
using System.Runtime.InteropServices;

namespace Meltazo
{
    #region JACKCONFIG ENUMERATION AND STRUCTURE
    //================================================================================
    // JACKCONFIG ENUMERATION AND STRUCTURE =
    //================================================================================    
    #region JACKCONFIG ENUMERATION
    /// <summary>
    /// Jack pin association enumation
    /// </summary>
    public enum PinAssociation : int
    {
        Group = 1,			
        Standalone = 15
    }

    /// <summary>
    /// Jack pin location (subgroup 4,5)
    /// </summary>
    public enum PinLocation45 : int
    {
        External = 0,	//A second chassis
        Internal = 1,	
        SeperateChassis = 2,
        Other = 3
    }

    /// <summary>
    /// Jack pin location (subgroup 0-3)
    /// </summary>
    public enum PinLocation03 : int
    {
        NA = 0,	
        Rear = 1,	
        Front = 2,
        Left = 3,
        Right = 4,
        Top=5,
        Bottom=6,
        RearPanel=7,
        DriveBay=8,
        ATAPI=9
    }

    /// <summary>
    /// Jack pin default device
    /// </summary>
    public enum PinDefaultDevice : int
    {
        LineOut	= 0,
        Speaker = 1,
        HPOut = 2,
        CD = 3,
        SPDIFOut = 4,
        DigitalOtherOut	= 5,
        ModemLineSide = 6,
        ModemHandsetSide = 7,
        LineIn = 8,
        AUX = 9,
        MicIn = 10,
        Telephony = 11,
        SPDIFIn	= 12,
        DigitalOtherIn = 13,
        Reserved = 14,
        Other = 15
    }

    /// <summary>
    /// pin connection type
    /// </summary>
    public enum PinConnType : int
    {
        Unknown = 0,
        stmo1of8 = 1,
        stmo1of4 = 2,
        ATAPIInternal = 3,
        RCA = 4,
        Optical = 5,
        OtherDigital = 6,
        OtherAnalog = 7,
        MultichDIN = 8,
        XLRPro = 9,
        RJ11 = 10,
        Combination = 11,
        Other1 = 12,
        Other2 = 13,
        Other3 = 14,
        Other4 = 15
    }

    /// <summary>
    /// pin connectivity
    /// </summary>
    public enum PinConnectivity : int
    {
        Jack = 0,
        NotPhysical = 1,
        FixedIntegrated = 2,
        JackInternal = 3
    }

    /// <summary>
    /// pin color
    /// </summary>
    public enum PinColor : int
    {
        Unknown = 0,
        Black = 1,
        Grey=2,
        Blue=3,
        Green=4,
        Red=5,
        Orange=6,
        Yellow=7,
        Purple=8,
        Pink=9,
        Reserved1=10,
        Reserved2=11,
        Reserved3=12,
        Reserved4=13,
        White=14,
        Other=15
    }

    /// <summary>
    /// pin sequence
    /// </summary>
    public enum PinSequence : int
    {
        FrontSpk = 0,
        CenterSub = 1,
        RearSpk = 4,
        SideSpk = 6,
        HP=15
    }

    /// <summary>
    /// jack info type
    /// </summary>
    public enum JackConfigExInfoType : int
    {
        configExHPComboJackInfo=0,
        configExDuplicateJackLocationInfo=1,
        configExMultiJackLinkInfo=2
    }
    #endregion
    #region JACKCONFIG STRUCTURE
    /// <summary>
    /// pin config
    /// </summary>	
    [StructLayout(LayoutKind.Sequential)]
    public struct PinConfig
    {
        public PinSequence Sequence;
        public PinAssociation DefAssociation;
        public UInt32 Misc;
        public PinColor Color;
        public PinConnType ConnType;
        public PinDefaultDevice DefDevice;
        public PinLocation03 Location1;
        public PinLocation45 Location2;
        public PinConnectivity Connectivity;
    }

    /// <summary>
    /// Jack status
    /// </summary>	
    public struct JackStatus
    {
        /// <summary>
        /// Jack id
        /// </summary>
        public int JackID;
        /// <summary>
        /// On/OFF
        /// </summary>
        public Boolean Connected;
        /// <summary>
        /// Jack pin config
        /// </summary>
        public PinConfig Config;
        /// <summary>
        /// Extended jack order: (1<<etHPComboJack_HPOut)|(1<<etHPComboJack_LineOut)
        /// </summary>
        public int ConfigExOrder;
        /// <summary>
        /// Specific jack location type if more than one jacks have the same default channel
        /// </summary>
        public int ConfigExCustomJack;
        /// <summary>
        /// All possible jack "duplicated" locations, zero means no duplicates
        /// </summary>
        public int ConfigExDupLocation;
    };
    #endregion 
    #endregion
}
