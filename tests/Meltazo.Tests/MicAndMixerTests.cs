using System;
using System.Collections.Generic;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    /// <summary>The device paths under MicLineInPage and MixerPage, with the calls the pages make.</summary>
    public class MicAndMixerTests
    {
        [Fact]
        public void MicSourceSelect()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);

            // InitializeRecordingDevice shows the selector when the recording object has the sources, and
            // lists them from the playback object, each with its endpoint
            Assert.True(malCtrl.HasMeltazoControlID(MeltazoControlID.MicEnumVIPSource));
            List<stVIPInputSourceInfo> sources = new List<stVIPInputSourceInfo>();
            Assert.True(malCtrl.GetVIPSourceList(MeltazoControlID.MicEnumVIPSource, sources));
            Assert.Equal(new[] { etVIPInputSource.eVIPInputSource_LineMic1, etVIPInputSource.eVIPInputSource_LineMic2 }, sources.ConvertAll(s => s.source));
            // deviceId is a fixed char array, and new string keeps any trailing padding. Only the
            // prefix is compared.
            Assert.StartsWith(StandInCard.RecordingEndpointID, new string(sources[1].deviceId));

            // cboxMicSelect_SelectionChanged
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.MicVIPSourceSelect, (uint)sources[1].source));
            // The LineMic2 source set above reads back as the raw number 2.
            Assert.True(malCtrl.GetParamInt(MeltazoControlID.MicVIPSourceSelect, out uint selected) && selected == 2);
        }

        [Fact]
        public void DirectMonitorSwitchOfTheMicrophone()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            // The support check uses the control stored in MeltazoUtil, not the local variable.
            MeltazoUtil.SetMeltazoControl(malCtrl);

            // The mic test turns the card's own monitoring of the microphone off, and back on after
            MeltazoControlID monitor = MeltazoControlID.Invalid;
            // The ref argument receives the monitor switch ID for that recording endpoint. It
            // starts as Invalid so that a lookup writing nothing shows up.
            Assert.True(MeltazoUtil.CheckIfSoundcoreProprietryInputMonitoringSupported(StandInCard.RecordingEndpointID, ref monitor));
            Assert.Equal(MeltazoControlID.MixerDirectMonitorMic1Enable, monitor);
            // The monitor switch is an int control that takes 1 and 0.
            Assert.True(malCtrl.SetParamInt(monitor, 1));
            Assert.True(malCtrl.GetParamInt(monitor, out uint on) && on == 1);
            Assert.True(malCtrl.SetParamInt(monitor, 0));
            Assert.True(malCtrl.GetParamInt(monitor, out on) && on == 0);
        }
    }
}
