/*
 * Declares the sound-core callback delegate signatures and the small integer enumerations used for
 * jack locations, speaker type, headphone load and battery status.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Timers;
using CTLib;

namespace Meltazo
{
    #region EVENT HANDLER
    public delegate void SoundCoreCallbackHandler(String AEndpointID, CTSoundCore._stEventInfo AEventInfo);
    public delegate void EventCallbackHandler(CTSoundCore._stEventInfo eventInfo);
    public delegate void MeltazoCallbackHandler(CTSoundCore._etEventMask AEventMask, MeltazoControlID AID, UInt32 AParam, String AEndpointID);
    #endregion

    /// <summary>
    /// Each value is a single bit so locations can be combined, e.g. Front|Rear = 3.
    /// </summary>
    public enum etDuplicateJackLocationInfo : int
    {
        eDuplicateJack_Front = 1,
        eDuplicateJack_Rear = 2,
        eDuplicateJack_SideLeft = 4,
        eDuplicateJack_SideRight = 8,
    }

    public enum ApolloEightSpeakerType
    {
        Headphones = 0,
        BuiltInSpeakers = 1,
        ExternalSpeakers = 2,
        Default = 3
    }

    /// <summary>
    /// The numbers do not follow impedance order: 32 ohms is 2, after 300 (0) and 600 (1).
    /// </summary>
    public enum etEnumHeadphoneLoadSelect : int
    {
        eEnumHeadphoneLoadSelect_300Ohms = 0,
        eEnumHeadphoneLoadSelect_600Ohms = 1,
        eEnumHeadphoneLoadSelect_32Ohms = 2,
    }

    /// <summary>
    /// Both values are distinct bits, so low battery and charging can be set together (value 3).
    /// </summary>
    public enum ctBatteryStatus : int
    {
        BatteryStatus_LowBatt = 1,
        BatteryStatus_Charging = 2,
    }
}
