//20130827, store item name from resource table.
//for better manipulate and performance.

using System;

namespace Meltazo {
    public class MeltazoFeaturesNameList {
        /// <summary>
        /// Set before the table is filled, so every call after the first returns at once, even one
        /// with a different AIsUpper; the casing chosen by the first call stays for the life of the
        /// process.
        /// </summary>
        static private bool HasInitialized = false;

        static private string[] FeatureNameList;

        static public void InitializeFeatureNameList(bool AIsUpper) {
            if (HasInitialized == true)
                return;
            HasInitialized = true;


            // One slot per feature page, indexed by the MeltazoFeaturesID value; IDs not assigned
            // below keep null.
            FeatureNameList = new string[MeltazoFeaturesList.TotalMeltazoFeaturesPage];

            // Each name is read from the resource table by key once here, so later lookups are
            // plain array reads.
            FeatureNameList[(int)MeltazoFeaturesID.THXTruStudioPro] = MeltazoUtil.GetResourceString("resStrFtTHXTruStudioPro");
            FeatureNameList[(int)MeltazoFeaturesID.MicLineIn] = MeltazoUtil.GetResourceString("resStrFtMicLineIn");
            FeatureNameList[(int)MeltazoFeaturesID.ScoutMode] = MeltazoUtil.GetResourceString("resStrFtScoutMode");
            // Headset products label the SpeakerHeadphone page with the headphones string instead
            // of the speaker/headphone one.
            if (ProductInfo.IsHeadsetProduct() == true)
                FeatureNameList[(int)MeltazoFeaturesID.SpeakerHeadphone] = MeltazoUtil.GetResourceString("resStrHeadphones");
            else
                FeatureNameList[(int)MeltazoFeaturesID.SpeakerHeadphone] = MeltazoUtil.GetResourceString("resStrFtSpeakerHp");
            FeatureNameList[(int)MeltazoFeaturesID.Cinematic] = MeltazoUtil.GetResourceString("resStrFtCinematic");
            FeatureNameList[(int)MeltazoFeaturesID.Mixer] = MeltazoUtil.GetResourceString("resStrFtMixer");
            FeatureNameList[(int)MeltazoFeaturesID.Equalizer] = MeltazoUtil.GetResourceString("resStrFtEqualizer");
            FeatureNameList[(int)MeltazoFeaturesID.Karaoke] = MeltazoUtil.GetResourceString("resStrFtKaraoke");
            FeatureNameList[(int)MeltazoFeaturesID.JackSetup] = MeltazoUtil.GetResourceString("resStrFtJackSetup");
            FeatureNameList[(int)MeltazoFeaturesID.EAXReverb] = MeltazoUtil.GetResourceString("resStrFtEAXEffects");
            FeatureNameList[(int)MeltazoFeaturesID.AdvanceFeatures] = MeltazoUtil.GetResourceString("resStrFtAdvance");
            FeatureNameList[(int)MeltazoFeaturesID.SBUpgradePage] = MeltazoUtil.GetResourceString("resStrFtSBUpgrade");
            FeatureNameList[(int)MeltazoFeaturesID.SBGamingPage] = MeltazoUtil.GetResourceString("resStrFtSBGaming");
            FeatureNameList[(int)MeltazoFeaturesID.SBXEqualizer] = MeltazoUtil.GetResourceString("resStrFtSBXEQ");

            if(AIsUpper == true) {
                // The null-conditional call leaves unassigned slots null instead of throwing.
                for(int i=0;i<FeatureNameList.Length;i++)
                    FeatureNameList[i] = FeatureNameList[i]?.ToUpper();
            }
        }

        /// <summary>
        /// Valid only after InitializeFeatureNameList has run, since the array is null until then;
        /// IDs without an assigned name return null.
        /// </summary>
        static public string GetFeatureName(MeltazoFeaturesID AID) {

            return(FeatureNameList[(int)AID]);
        }

    }
}
