using System;
using CTSoundCore;
using Meltazo;
using Xunit;

// The app keeps state in statics (the product, MeltazoUtil's device control), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Meltazo.Tests
{
    /// <summary>
    /// Binds a MeltazoControl to the stand-in card's playback and recording endpoints as InitializeDevice
    /// does (the endpoint's CLSID, BindPlaybackEndpoint / BindRecordingEndpoint, select), on a card
    /// fresh from the factory. The card objects it hands out are bound to the same endpoints, as the
    /// device itself: what they change, the program sees.
    /// </summary>
    internal static class StandInCard
    {
        public static readonly string PlaybackEndpointID, RecordingEndpointID;

        static StandInCard()
        {
            MalLgcyLib.GetSupportedAdapterInfo(out _, out PlaybackEndpointID, out RecordingEndpointID, out _);
        }

        /// <summary>A MeltazoControl bound to the stand-in card's playback and recording endpoints.</summary>
        public static MeltazoControl Bind(out SoundCoreMgrClass APlaybackCard, out SoundCoreMgrClass ARecordingCard)
        {
            SoundCoreMgrClass.ResetDevices();
            MeltazoControl malCtrl = new MeltazoControl();
            Assert.Equal(MalCtrlInitResult.Success, malCtrl.BindPlaybackEndpoint(MalLgcyLib.GetMeltazoCLSID(PlaybackEndpointID), PlaybackEndpointID));
            Assert.Equal(MalCtrlInitResult.Success, malCtrl.BindRecordingEndpoint(MalLgcyLib.GetMeltazoCLSID(RecordingEndpointID), RecordingEndpointID));
            malCtrl.SelectPlaybackEndpoint(PlaybackEndpointID);
            malCtrl.SelectRecordingEndpoint(RecordingEndpointID);
            APlaybackCard = Card(PlaybackEndpointID);
            ARecordingCard = Card(RecordingEndpointID);
            return malCtrl;
        }

        private static SoundCoreMgrClass Card(string AEndpointID)
        {
            SoundCoreMgrClass card = new SoundCoreMgrClass();
            _stHardwareInfo info = new _stHardwareInfo { infoType = _etHardwareInfoType.hwEndpointId, info = new _utInfo { endpointId = new ushort[260] } };
            Array.Copy(Array.ConvertAll(AEndpointID.ToCharArray(), c => (ushort)c), info.info.endpointId, AEndpointID.Length);
            card.BindHardware(ref info);
            return card;
        }
    }
}
