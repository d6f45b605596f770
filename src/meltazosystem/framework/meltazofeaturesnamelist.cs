//20130827, store item name from resource table.
//for better manipulate and performance.

using System;

namespace Meltazo {
    public class MeltazoFeaturesNameList {
        static private bool HasInitialized = false;

        static private string[] FeatureNameList;

        static public void InitializeFeatureNameList(bool AIsUpper) {
            if (HasInitialized == true)
                return;
            HasInitialized = true;


            FeatureNameList = new string[MeltazoFeaturesList.TotalMeltazoFeaturesPage];

            FeatureNameList[(int)MeltazoFeaturesID.ContentProfileTHX] = MeltazoUtil.GetResourceString("resStrFtTHXTruStudioPro");
            FeatureNameList[(int)MeltazoFeaturesID.PageAudioInLineIn] = MeltazoUtil.GetResourceString("resStrFtMicLineIn");
            FeatureNameList[(int)MeltazoFeaturesID.PageScoutMode] = MeltazoUtil.GetResourceString("resStrFtScoutMode");
            if (ProductInfo.IsHeadsetProduct() == true)
                FeatureNameList[(int)MeltazoFeaturesID.PageSpkHpNotScout] = MeltazoUtil.GetResourceString("resStrHeadphones");
            else
                FeatureNameList[(int)MeltazoFeaturesID.PageSpkHpNotScout] = MeltazoUtil.GetResourceString("resStrFtSpeakerHp");
            FeatureNameList[(int)MeltazoFeaturesID.PageCinematic] = MeltazoUtil.GetResourceString("resStrFtCinematic");
            FeatureNameList[(int)MeltazoFeaturesID.PageMixer] = MeltazoUtil.GetResourceString("resStrFtMixer");
            FeatureNameList[(int)MeltazoFeaturesID.PageEQ] = MeltazoUtil.GetResourceString("resStrFtEqualizer");
            FeatureNameList[(int)MeltazoFeaturesID.PageKaraoke] = MeltazoUtil.GetResourceString("resStrFtKaraoke");
            FeatureNameList[(int)MeltazoFeaturesID.PageJackSetup] = MeltazoUtil.GetResourceString("resStrFtJackSetup");
            FeatureNameList[(int)MeltazoFeaturesID.PageEAX] = MeltazoUtil.GetResourceString("resStrFtEAXEffects");
            FeatureNameList[(int)MeltazoFeaturesID.PageAdvance] = MeltazoUtil.GetResourceString("resStrFtAdvance");
            FeatureNameList[(int)MeltazoFeaturesID.PageSBUpgrade] = MeltazoUtil.GetResourceString("resStrFtSBUpgrade");
            FeatureNameList[(int)MeltazoFeaturesID.PageSBGaming] = MeltazoUtil.GetResourceString("resStrFtSBGaming");
            FeatureNameList[(int)MeltazoFeaturesID.PageXFi] = ""; 
            FeatureNameList[(int)MeltazoFeaturesID.PageRMA] = ""; 
            FeatureNameList[(int)MeltazoFeaturesID.PageVoiceClear] = ""; 
            FeatureNameList[(int)MeltazoFeaturesID.PageTheater3D] = ""; 
            FeatureNameList[(int)MeltazoFeaturesID.PageSBXEQ] = MeltazoUtil.GetResourceString("resStrFtSBXEQ");
            FeatureNameList[(int)MeltazoFeaturesID.PageKXMedia] = ""; 
            FeatureNameList[(int)MeltazoFeaturesID.PageRemoteContrl] = MeltazoUtil.GetResourceString("");

            if(AIsUpper == true) {
                for(int i=0;i<FeatureNameList.Length;i++)
                    FeatureNameList[i] = FeatureNameList[i].ToUpper();
            }
        }

        static public string GetFeatureName(MeltazoFeaturesID AID) {

            return(FeatureNameList[(int)AID]);
        }

    }
}
