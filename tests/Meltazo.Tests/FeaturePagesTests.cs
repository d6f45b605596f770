/*
 * Checks which feature pages MeltazoUtil offers for one product and card. The product ID is set by
 * reflection first, SetApplicationVariables then derives the product settings, and a bound control
 * is registered with MeltazoUtil. Fourteen pages must be present and four absent. The product ID
 * has to be set before SetApplicationVariables, and the control before HasFeaturesPage, because
 * these calls read that static state.
 */
using System;
using System.Reflection;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    public class FeaturePagesTests
    {
        [Fact]
        public void PagesFollowTheFeaturesTheCardReports()
        {
            // MalProductID is a non-public static field, so it is written by reflection with a
            // null target; the value stays for the rest of the process.
            typeof(ProductInfo).GetField("MalProductID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, MeltazoProductID.U2);
            ProductInfo.SetApplicationVariables();
            // Registers the bound control globally, which is where HasFeaturesPage reads the
            // card's features.
            MeltazoUtil.SetMeltazoControl(StandInCard.Bind(out _, out _));

            // The stand-in card has every feature group but karaoke; the Omni has no gaming or demo
            // pages, and is of the first UI generation (no product page).
            foreach (MeltazoFeaturesID page in new[] { MeltazoFeaturesID.THXTruStudioPro, MeltazoFeaturesID.SpeakerHeadphone, MeltazoFeaturesID.Equalizer,
                                                       MeltazoFeaturesID.MicLineIn, MeltazoFeaturesID.ScoutMode, MeltazoFeaturesID.SBXEqualizer,
                                                       MeltazoFeaturesID.Cinematic, MeltazoFeaturesID.JackSetup, MeltazoFeaturesID.EAXReverb,
                                                       MeltazoFeaturesID.AdvanceFeatures, MeltazoFeaturesID.HWSpkProfile, MeltazoFeaturesID.HWMicProfile,
                                                       MeltazoFeaturesID.Mixer, MeltazoFeaturesID.Profile })
                Assert.True(MeltazoUtil.HasFeaturesPage(page), page.ToString());
            // Passing the page name as the message shows which page failed.
            foreach (MeltazoFeaturesID page in new[] { MeltazoFeaturesID.Karaoke, MeltazoFeaturesID.SBGamingPage,
                                                       MeltazoFeaturesID.THXDemoPage, MeltazoFeaturesID.ProductPage })
                Assert.False(MeltazoUtil.HasFeaturesPage(page), page.ToString());
        }
    }
}
