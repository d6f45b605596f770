/*
 * Drives MeltazoControl through the paths used by the equalizer bands and presets, the Cinematic
 * DRC mode, the jack list, the EAX3 presets, the Advanced LED switch, and saving and loading the
 * hardware THX profile. Each test works on its own control from StandInCard.Bind. PresetNames
 * turns a preset list into display names so that lists can be compared as strings.
 */
using System;
using System.Collections.Generic;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    /// <summary>The device paths under the Equalizer, Cinematic, Jack setup, EAX and Advanced pages, through MeltazoControl.</summary>
    public class FeaturePageDeviceTests
    {
        /// <summary>
        /// Fills the list through GetPresetList, asserts that the call succeeded, and converts each
        /// presetName with Util.ConvertToUnicodeString, keeping the list order.
        /// </summary>
        private static List<string> PresetNames(MeltazoControl AMalCtrl, MeltazoControlID AEnumID)
        {
            List<stEnumPresetData> presets = new List<stEnumPresetData>();
            Assert.True(AMalCtrl.GetPresetList(AEnumID, presets));
            return presets.ConvertAll(p => Util.ConvertToUnicodeString(p.presetInfo.presetName));
        }

        [Fact]
        public void EqualizerBandAndPresetSaveSelectRemove()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            Assert.True(malCtrl.SetParamDouble(MeltazoControlID.EqualizerBand10, -3));
            Assert.True(malCtrl.GetParamDouble(MeltazoControlID.EqualizerBand10, out double band) && band == -3);

            Assert.True(malCtrl.SavePreset(MeltazoControlID.EqualizerSavePreset, "Mine"));
            // A saved preset is added after the three built-in ones.
            Assert.Equal(new[] { "Flat", "Bass Boost", "Treble Boost", "Mine" }, PresetNames(malCtrl, MeltazoControlID.EqualizerEnumPreset));

            // Selecting a preset sets its bands; selecting the saved one brings them back
            malCtrl.SetActivePreset(MeltazoControlID.EqualizerActivePreset, 2);
            // Preset indices count from 1: index 2 is "Bass Boost", which sets band 1 to 6, and
            // index 4 is "Mine", which restores band 10 to -3.
            Assert.True(malCtrl.GetParamDouble(MeltazoControlID.EqualizerBand1, out band) && band == 6);
            malCtrl.SetActivePreset(MeltazoControlID.EqualizerActivePreset, 4);
            Assert.True(malCtrl.GetParamDouble(MeltazoControlID.EqualizerBand10, out band) && band == -3);

            // Removing index 4 drops "Mine" and leaves the three built-in presets.
            Assert.True(malCtrl.RemovePreset(MeltazoControlID.EqualizerRemovePreset, 4));
            Assert.Equal(3, PresetNames(malCtrl, MeltazoControlID.EqualizerEnumPreset).Count);
        }

        [Fact]
        public void CinematicDecoderMode()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            // The night mode value is passed as a uint; 0 is not an accepted mode and is refused.
            uint night = (uint)Mode_DolbyDigital_DynamicRange.DOLBYDIGITAL_DYNAMICRANGE_MODE_NIGHT;
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.CineDecDRCMode, night));
            Assert.True(malCtrl.GetParamInt(MeltazoControlID.CineDecDRCMode, out uint mode) && mode == night);
            Assert.False(malCtrl.SetParamInt(MeltazoControlID.CineDecDRCMode, 0));
        }

        [Fact]
        public void JackInfoList()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            List<JackStatus> jacks = new List<JackStatus>();
            Assert.True(malCtrl.GetJackInfoList(jacks));

            // Three jacks with IDs 0 to 2; the first two are connected, and the third is the mic
            // input.
            Assert.Equal(new[] { 0, 1, 2 }, jacks.ConvertAll(j => j.JackID));
            Assert.Equal(new[] { true, true, false }, jacks.ConvertAll(j => j.Connected));
            Assert.Equal(new[] { PinDefaultDevice.HPOut, PinDefaultDevice.LineOut, PinDefaultDevice.MicIn }, jacks.ConvertAll(j => j.Config.DefDevice));
        }

        [Fact]
        public void EAX3PresetSelect()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            Assert.Equal(new[] { "Room", "Hall", "Cave" }, PresetNames(malCtrl, MeltazoControlID.EAX3EnumPreset));
            // Index 3 selects the third name, "Cave", and reads back as 3.
            malCtrl.SetActivePreset(MeltazoControlID.EAX3ActivePreset, 3);
            Assert.True(malCtrl.GetActivePreset(MeltazoControlID.EAX3ActivePreset, out uint preset) && preset == 3);
        }

        [Fact]
        public void AdvancedSwitchAndTheThxProfileOnTheDevice()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);
            Assert.True(malCtrl.SetParamBool(MeltazoControlID.AdvLEDOnOff, false));
            Assert.True(malCtrl.GetParamBool(MeltazoControlID.AdvLEDOnOff, out bool led) && !led);

            stProfileEfxParamData saved = new stProfileEfxParamData();
            // Before any save, the profile reports itself as not valid.
            Assert.True(malCtrl.GetProfileEfxParamData(MeltazoControlID.AdvSaveHWProfileTHXValid, ref saved) && !saved.bIsValid);

            // btnSaveHWProfileTHX_Click: save, then the effects it holds; btnLoadHWProfileTHX_Click brings them back
            malCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, true);
            // Setting AdvSaveHWProfileTHX to 0 stores the profile, after which it reports as
            // valid.
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.AdvSaveHWProfileTHX, 0));
            Assert.True(malCtrl.GetProfileEfxParamData(MeltazoControlID.AdvSaveHWProfileTHXValid, ref saved) && saved.bIsValid);
            stProfileEfxParamData effects = new stProfileEfxParamData();
            Assert.True(malCtrl.GetProfileEfxParamData(MeltazoControlID.AdvQueryHWProfileTHX, ref effects));
            // After the save, the query fills ProfileEfx, which must equal 0x7F.
            Assert.Equal(0x7Fu, effects.ProfileEfx);

            // THX Crystal is turned off, then the profile is loaded; reading it back as on shows
            // that the profile held the setting.
            malCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, false);
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.AdvLoadHWProfileTHX, 0));
            Assert.True(malCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out bool crystal) && crystal);
        }
    }
}
