/*
 * Tests MeltazoControl after StandInCard.Bind, which also returns the playback and microphone
 * SoundCoreObject values, so a value set on one side can be checked on the other. Sets made
 * through MeltazoControl land on the card objects. Changes made on a card object come back as
 * MeltazoCallback events carrying the event mask, the control ID and the endpoint ID. The tests
 * also cover range checks, rebinding a playback endpoint, routing of mic IDs to the recording
 * object, and a control that was never bound.
 */
using System;
using System.Collections.Generic;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    public class DeviceCoreTests
    {
        [Fact]
        public void ThxEffectSetReachesTheCardAndReadsBack()
        {
            // card is the playback-side object; the microphone object is discarded here.
            MeltazoControl malCtrl = StandInCard.Bind(out SoundCoreObject card, out _);

            Assert.True(malCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, true));
            Assert.True(malCtrl.SetParamFloat(MeltazoControlID.THXCrystalValue, 0.8f));

            // Reading straight from the card shows that the set reached the device and was not
            // only kept inside malCtrl.
            Assert.True(card.GetParamBool(MeltazoControlID.THXCrystalEnable, out bool onTheCard) && onTheCard);
            Assert.True(malCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out bool enabled) && enabled);
            Assert.True(malCtrl.GetParamFloat(MeltazoControlID.THXCrystalValue, out float level));
            Assert.Equal(0.8f, level);
        }

        [Fact]
        public void ReconnectKeepsTheDeviceSettings()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out SoundCoreObject card, out _);
            Assert.True(malCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, true));

            // InitializeDevice on Select Device or a device change: remove the endpoint, bind it again, select it
            string playback = StandInCard.PlaybackEndpointID;
            // The order is remove, then bind with the CLSID looked up for the endpoint ID, then
            // select; the THX setting survives because it is held on the card.
            Assert.True(malCtrl.RemovePlaybackEndpoint(playback));
            Assert.Equal(MalCtrlInitResult.Success, malCtrl.BindPlaybackEndpoint(MalLgcyLib.GetMeltazoCLSID(playback), playback));
            Assert.True(malCtrl.SelectPlaybackEndpoint(playback));
            Assert.True(malCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out bool on) && on);

            // The removed object no longer hears the card; the new one does, once
            int events = 0;
            // The handler is attached after the rebind, so the counter covers only the newly bound
            // object.
            malCtrl.MeltazoCallback += (mask, id, param, endpoint) => events++;
            Assert.True(card.SetParamBool(MeltazoControlID.THXCrystalEnable, false));
            // Exactly one event is expected: the removed object raises nothing and the new one
            // raises once.
            Assert.Equal(1, events);
        }

        [Fact]
        public void ValueOutOfRangeIsRefusedAndTheOldValueStays()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);

            // 2.0 is outside the accepted range, so the set fails.
            Assert.False(malCtrl.SetParamFloat(MeltazoControlID.THXSurroundValue, 2.0f));
            Assert.True(malCtrl.GetParamFloat(MeltazoControlID.THXSurroundValue, out float level));
            // 0.67 is the value the control already held, because nothing in this test set it
            // before.
            Assert.Equal(0.67f, level);
            // A float control cannot be read as an int.
            Assert.False(malCtrl.GetParamInt(MeltazoControlID.THXSurroundValue, out _));
        }

        [Fact]
        public void ChangeOnTheCardRaisesMeltazoCallbackWithItsControlID()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out SoundCoreObject card, out SoundCoreObject micCard);
            // Records the mask, ID and endpoint of each event; the param argument is ignored.
            List<(_etEventMask, MeltazoControlID, string)> events = new List<(_etEventMask, MeltazoControlID, string)>();
            malCtrl.MeltazoCallback += (mask, id, param, endpoint) => events.Add((mask, id, endpoint));

            Assert.True(card.SetParamFloat(MeltazoControlID.EqualizerBand3, 4));
            Assert.True(micCard.SetParamBool(MeltazoControlID.MicEchoEnable, true));

            // The endpoint ID shows which object raised each event: the EQ band comes from
            // playback and the mic echo from recording.
            Assert.Equal(new[] {
                (_etEventMask.EvtValueChanged, MeltazoControlID.EqualizerBand3, StandInCard.PlaybackEndpointID),
                (_etEventMask.EvtValueChanged, MeltazoControlID.MicEchoEnable, StandInCard.RecordingEndpointID) }, events);
        }

        [Fact]
        public void EveryControlIDTheCardReportsMapsBackToItself()
        {
            // A value set through SoundCoreObject must come back through the callback under the same ID.
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            // Invalid serves as the "no event yet" marker and is reset before each set.
            MeltazoControlID last = MeltazoControlID.Invalid;
            malCtrl.MeltazoCallback += (mask, id, param, endpoint) => last = id;
            int checkedIDs = 0;
            foreach (MeltazoControlID id in Enum.GetValues(typeof(MeltazoControlID)))
            {
                // Skips IDs the control does not have and IDs without range information.
                if (!malCtrl.HasMeltazoControlID(id) || !malCtrl.GetParamInfoRange(id, out _, out double min, out double max, out _, out _))
                    continue;
                last = MeltazoControlID.Invalid;
                // Writes max unless the current value already equals max, in which case it writes
                // min, so the value normally changes and an event is raised; for example, with a
                // range of 0..1 and a current value of 1, it writes 0.
                Assert.True(malCtrl.SetParamFloat(id, (float)(malCtrl.GetParamFloat(id, out float now) && now == (float)max ? min : max)));
                Assert.Equal(id, last);
                checkedIDs++;
            }
            // More than 15 IDs must have been checked, so the loop cannot pass by skipping
            // everything.
            Assert.True(checkedIDs > 15);
        }

        [Fact]
        public void MicrophoneIDsGoToTheRecordingObject()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out SoundCoreObject card, out SoundCoreObject micCard);

            // VoiceFX is reported as present and MicEq as absent for this card.
            Assert.True(malCtrl.HasMeltazoControlID(MeltazoControlID.MicVoiceFXEnable));
            Assert.False(malCtrl.HasMeltazoControlID(MeltazoControlID.MicEqEnable));
            Assert.True(malCtrl.SetParamBool(MeltazoControlID.MicVoiceFXEnable, true));

            // The value lands on micCard, and the playback card refuses to read that ID.
            Assert.True(micCard.GetParamBool(MeltazoControlID.MicVoiceFXEnable, out bool on) && on);
            Assert.False(card.GetParamBool(MeltazoControlID.MicVoiceFXEnable, out _));
        }

        [Fact]
        public void UnboundControlRefusesEverything()
        {
            // No Bind call, so the control has no endpoints.
            MeltazoControl malCtrl = new MeltazoControl();

            Assert.False(malCtrl.SetParamBool(MeltazoControlID.THXMasterOnOff, true));
            Assert.False(malCtrl.GetParamBool(MeltazoControlID.THXMasterOnOff, out _));
            // An unbound control reports the ctxNone mode and a null mode list.
            Assert.Equal(_etContext.ctxNone, malCtrl.GetCurrentModeID());
            Assert.Null(malCtrl.GetModeList());
            Assert.False(malCtrl.RestoreDefault());
        }
    }
}
