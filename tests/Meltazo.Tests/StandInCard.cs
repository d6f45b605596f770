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
    /// fresh from the factory. The "card" objects it hands out are second SoundCoreObjects on the same
    /// endpoints, as MixerPage creates: what they read and change is the device's.
    /// </summary>
    internal static class StandInCard
    {
        public static readonly string PlaybackEndpointID, RecordingEndpointID;

        static StandInCard()
        {
            // Both endpoint IDs are read once, in the static constructor, so every test uses the
            // same pair.
            MalLgcyLib.GetSupportedAdapterInfo(out _, out PlaybackEndpointID, out RecordingEndpointID, out _);
        }

        /// <summary>A MeltazoControl bound to the stand-in card's playback and recording endpoints.</summary>
        public static MeltazoControl Bind(out SoundCoreObject APlaybackCard, out SoundCoreObject ARecordingCard)
        {
            // Resetting first returns the card to its factory state. Tests rely on those defaults
            // (0.67, "Music", no saved THX profile), and values from earlier tests must not leak
            // in.
            SoundCoreMgrClass.ResetDevices();
            MeltazoControl malCtrl = new MeltazoControl();
            Assert.Equal(MalCtrlInitResult.Success, malCtrl.BindPlaybackEndpoint(MalLgcyLib.GetMeltazoCLSID(PlaybackEndpointID), PlaybackEndpointID));
            Assert.Equal(MalCtrlInitResult.Success, malCtrl.BindRecordingEndpoint(MalLgcyLib.GetMeltazoCLSID(RecordingEndpointID), RecordingEndpointID));
            // Selecting after binding makes these the endpoints calls go to. An unbound control
            // refuses everything.
            malCtrl.SelectPlaybackEndpoint(PlaybackEndpointID);
            malCtrl.SelectRecordingEndpoint(RecordingEndpointID);
            APlaybackCard = new SoundCoreObject(MalLgcyLib.GetMeltazoCLSID(PlaybackEndpointID), PlaybackEndpointID);
            ARecordingCard = new SoundCoreObject(MalLgcyLib.GetMeltazoCLSID(RecordingEndpointID), RecordingEndpointID);
            return malCtrl;
        }
    }
}
