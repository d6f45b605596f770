/*
 * Drives speaker and effect parameters through MeltazoControl with the calls the pages make, then
 * reads them back. In part the reads go through a second SoundCoreObject on the same endpoint,
 * which shows that the change reached the device rather than only the control's state. Each test
 * binds a freshly reset card, so the enumerated lists and starting values are the factory ones.
 */
using System;
using System.Collections.Generic;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    /// <summary>The device paths under THXTruStudioProPage and SpeakerHeadphonePage, with the calls the pages make.</summary>
    public class SpeakerAndThxTests
    {
        [Fact]
        public void ThxMasterOnOffAndEffectLevel()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out SoundCoreObject card, out _);

            // btnTHXPower_Click and sldrTHXSurround_ValueChanged
            Assert.True(malCtrl.SetParamBool(MeltazoControlID.THXMasterOnOff, false));
            Assert.True(malCtrl.SetParamDouble(MeltazoControlID.THXSurroundValue, 0.25));

            // Read through the separate card object, so the master switch must have reached the
            // device.
            Assert.True(card.GetParamBool(MeltazoControlID.THXMasterOnOff, out bool on) && !on);
            Assert.True(malCtrl.GetParamDouble(MeltazoControlID.THXSurroundValue, out double level));
            // Compared to six decimal places, so a value that does not round-trip bit for bit
            // still passes.
            Assert.Equal(0.25, level, 6);
        }

        [Fact]
        public void SpeakerConfigurationOutputAndHeadphoneLoad()
        {
            MeltazoControl malCtrl = StandInCard.Bind(out _, out _);

            List<_stEnumSpeakerConfigData> configs = new List<_stEnumSpeakerConfigData>();
            Assert.True(malCtrl.GetSpkConfigList(MeltazoControlID.SpkEnumSpkConfig, configs));
            // The card enumerates four speaker masks in this order; setting one from the list must
            // read back unchanged.
            Assert.Equal(new uint[] { 0x3003, 0x33033, 0x3F03F, 0x80000000 }, configs.ConvertAll(c => c.speakerMask));
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.SpkConfig, 0x33033));
            Assert.True(malCtrl.GetParamInt(MeltazoControlID.SpkConfig, out uint config) && config == 0x33033);

            // UpdateMultiplexOutputs shows both choices; SelectSpeakersHeadphonesMux picks one
            List<_stEnumMultiplexOutputsItemsData> outputs = new List<_stEnumMultiplexOutputsItemsData>();
            Assert.True(malCtrl.GetMultiplexOutputsList(MeltazoControlID.SpkEnumMultiplexOutputs, outputs));
            // Both multiplex choices are listed, headphone first.
            Assert.Equal(new uint[] { (uint)etMultiplexOutputs.eMultiplexOutHeadphone, (uint)etMultiplexOutputs.eMultiplexOutSpeaker }, outputs.ConvertAll(o => o.dwItem));
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.SpkMultiplexOutput, (uint)etMultiplexOutputs.eMultiplexOutHeadphone));
            Assert.True(malCtrl.GetParamInt(MeltazoControlID.SpkMultiplexOutput, out uint output) && output == (uint)etMultiplexOutputs.eMultiplexOutHeadphone);

            // rbtnHeadphoneGain_Click: normal gain is 32 ohms, high gain 600
            Assert.True(malCtrl.SetParamInt(MeltazoControlID.SpkHpLoadSettings, (uint)etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_32Ohms));
            Assert.True(malCtrl.GetParamInt(MeltazoControlID.SpkHpLoadSettings, out uint load) && load == (uint)etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_32Ohms);
            // A load value outside the accepted selections makes SetParamInt return false rather
            // than throw.
            Assert.False(malCtrl.SetParamInt(MeltazoControlID.SpkHpLoadSettings, 3));
        }
    }
}
