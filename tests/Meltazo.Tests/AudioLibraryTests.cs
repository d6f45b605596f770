/*
 * Exercises CTAudioLibrary against the two endpoint IDs that StandInCard exposes: master volume
 * and mute with a native-style callback, mic boost and AGC handles, the Windows playback volume,
 * and monitoring of an input endpoint through an output. Each test creates its own CTAudioLibrary.
 * Callbacks receive an unmanaged pointer that must be marshalled into the matching MeltazoLegacy
 * struct before anything can be read from it. Registration returns a handle by ref, and the later
 * Get, Set and Unregister calls take that handle instead of the endpoint ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    public class AudioLibraryTests
    {
        /// <summary>
        /// Short aliases for the endpoint IDs so that the calls and the callback filters stay
        /// readable.
        /// </summary>
        private static string Playback => StandInCard.PlaybackEndpointID;
        private static string Recording => StandInCard.RecordingEndpointID;

        [Fact]
        public void MasterVolumeAndMuteReadBackAndReachTheCallback()
        {
            CTAudioLibrary audLib = new CTAudioLibrary();
            List<(float, bool)> reported = new List<(float, bool)>();
            // The callback receives a pointer to CTREGISTERVOLUMEPROC_DATA and keeps only reports
            // for the Recording endpoint, so changes on any other endpoint do not affect the
            // expected list.
            MeltazoLegacy.PFNCTREGISTERVOLUMEPROC proc = (data, user) =>
            {
                MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA d = Marshal.PtrToStructure<MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA>(data);
                if (d.lpcwszAudEndpointID == Recording) reported.Add((d.flMasterVolume, d.fMuted));
                return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
            };
            // Starts at zero and is filled in by the registration; the same value is passed to
            // Unregister later.
            IntPtr handle = IntPtr.Zero;
            Assert.True(audLib.RegisterMasterVolumeCallback(Recording, proc, ref handle));

            audLib.SetMasterVolumeLevel(Recording, 0.25f);
            audLib.SetMasterVolumeMute(Recording, true);
            Assert.Equal(0.25f, audLib.GetMasterVolumeLevel(Recording));
            Assert.True(audLib.GetMasterVolumeMute(Recording));
            // 1.5 lies above the accepted range, so the level must stay at 0.25; the expected list
            // at the end shows that this refused set produces no callback either.
            audLib.SetMasterVolumeLevel(Recording, 1.5f);
            Assert.Equal(0.25f, audLib.GetMasterVolumeLevel(Recording));

            Assert.True(audLib.UnregisterMasterVolumeCallback(handle));
            // This mute change comes after unregistering, so the callback must not see it;
            // reported holds only the reports from the level set and the mute set, in that order.
            audLib.SetMasterVolumeMute(Recording, false);
            Assert.Equal(new[] { (0.25f, false), (0.25f, true) }, reported);
            // A handle that has already been unregistered is refused on the second attempt.
            Assert.False(audLib.UnregisterMasterVolumeCallback(handle));
        }

        [Fact]
        public void MicBoostAndAGC()
        {
            CTAudioLibrary audLib = new CTAudioLibrary();
            List<MeltazoLegacy.CTPARTSUBTYPE> changes = new List<MeltazoLegacy.CTPARTSUBTYPE>();
            MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC proc = (data, user) =>
            {
                changes.Add(Marshal.PtrToStructure<MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA>(data).subtypePart);
                return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
            };
            IntPtr boost = IntPtr.Zero, agc = IntPtr.Zero;
            // The Playback endpoint has no mic boost, so registering on it fails; only the
            // Recording registration yields a handle.
            Assert.False(audLib.RegisterMicBoostCallback(Playback, proc, ref boost));
            Assert.True(audLib.RegisterMicBoostCallback(Recording, proc, ref boost));
            Assert.True(audLib.RegisterMicAGCCallback(Recording, proc, ref agc));

            // The values start at -1 so the assertion proves that GetMicBoostInfo wrote all three.
            float min = -1, max = -1, step = -1;
            Assert.True(audLib.GetMicBoostInfo(boost, ref min, ref max, ref step));
            // The range is 0 to 30 in steps of 10, so the value 20 set next is a valid step.
            Assert.Equal((0f, 30f, 10f), (min, max, step));
            audLib.SetMicBoostValue(boost, 20);
            audLib.SetMicAGCValue(agc, true);
            Assert.Equal(20f, audLib.GetMicBoostValue(boost));
            Assert.True(audLib.GetMicAGCState(agc));
            // Each control reports its own part subtype: boost reports the endpoint volume subtype
            // and AGC reports the auto gain subtype, in the order the sets were made.
            Assert.Equal(new[] { MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint, MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint }, changes);

            // Turns AGC off again before both handles are unregistered; the changes list is no
            // longer checked after this point.
            audLib.SetMicAGCValue(agc, false);
            Assert.True(audLib.UnregisterMicBoostCallback(boost));
            Assert.True(audLib.UnregisterMicAGCCallback(agc));
        }

        [Fact]
        public void WindowsPlaybackVolumeFollowsTheDefaultEndpoint()
        {
            CTAudioLibrary audLib = new CTAudioLibrary();
            List<(double, bool)> reported = new List<(double, bool)>();
            // This callback gets the volume as a double and the mute state directly, with no
            // marshalling.
            Assert.True(audLib.RegisterPlaybackMasterVolumeCallback((volume, mute) => reported.Add((volume, mute))));

            audLib.SetWindowsPlaybackVolume(0.5);
            Assert.Equal(0.5, audLib.GetWindowsPlaybackVolume());
            // The Windows playback volume and the master level of the Playback endpoint must
            // match: 0.5 as a double is read back as 0.5f.
            Assert.Equal(0.5f, audLib.GetMasterVolumeLevel(Playback));
            // Contains is used instead of Equal, so any other reports in the list do not fail the
            // test.
            Assert.Contains((0.5, audLib.GetWindowsPlaybackMute()), reported);

            bool followed = false;
            // Passing the Playback ID is expected to return false; the followed flag it fills is
            // not checked.
            Assert.False(audLib.UpdateWindowsPlaybackEndptID(Playback, ref followed));
            Assert.True(audLib.IsWindowsRecordingEndpointID(Recording));
            // The Playback ID is refused as the recording endpoint for the Communications role.
            Assert.False(audLib.UpdateWindowsRecordingEndptID(Playback, MeltazoLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Communications));
            // Ends the library after the playback-volume callback has been registered.
            audLib.ShutDown();
        }

        [Fact]
        public void MicTestMonitoringStartsAndStops()
        {
            CTAudioLibrary audLib = new CTAudioLibrary();
            IntPtr mute = IntPtr.Zero;
            // Opens a mute handle on the output volume of the Recording input directly through
            // MeltazoLegacy, apart from audLib, so the test can see whether monitoring is audible.
            Assert.Equal(MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success, MeltazoLegacy.CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint(Recording, ref mute));
            bool muted = false;

            // The first argument is the output and the second is the input, so only Playback
            // followed by Recording starts monitoring.
            Assert.False(audLib.StartMonitorAudioInputEndpoint(Recording, Playback, 1.0f));
            Assert.True(audLib.StartMonitorAudioInputEndpoint(Playback, Recording, 0.5f));
            // Starting monitoring must leave the monitor path unmuted.
            MeltazoLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(mute, ref muted);
            Assert.False(muted);

            // Stopping monitoring mutes the path again, and the handle opened above is then
            // closed.
            audLib.StopMonitorAudioInputEndpoint();
            MeltazoLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(mute, ref muted);
            Assert.True(muted);
            MeltazoLegacy.CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(mute);
        }
    }
}
