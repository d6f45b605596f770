using System;
using System.Collections.Generic;
using System.Reflection;
using CTSoundCore;
using Meltazo;

// The app keeps state in statics (the product, MeltazoUtil's device control), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Meltazo.Tests
{
    /// <summary>
    /// Does the host's part that COM does on Windows, and nothing more: it puts a stand-in card
    /// where COM activation would (SoundCoreObject's scMgr/scCtrl), runs the object's own
    /// InitializeSoundCore, and hands the object to MeltazoControl as BindPlaybackEndpoint and
    /// BindRecordingEndpoint would.
    /// </summary>
    internal static class StandInCard
    {
        public static readonly string PlaybackEndpointID, RecordingEndpointID;
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static StandInCard()
        {
            MalLgcyLib.GetSupportedAdapterInfo(out _, out PlaybackEndpointID, out RecordingEndpointID, out _);
        }

        public static SoundCoreObject Create(string AEndpointID, out SoundCoreMgrClass ACard)
        {
            SoundCoreObject scObject = new SoundCoreObject("", AEndpointID);
            ACard = new SoundCoreMgrClass();
            typeof(SoundCoreObject).GetField("scMgr", Private).SetValue(scObject, ACard);
            typeof(SoundCoreObject).GetField("scCtrl", Private).SetValue(scObject, ACard);
            typeof(SoundCoreObject).GetMethod("InitializeSoundCore", Private).Invoke(scObject, null);
            return scObject;
        }

        /// <summary>A MeltazoControl bound to the stand-in card's playback and recording endpoints.</summary>
        public static MeltazoControl Bind(out SoundCoreMgrClass APlaybackCard, out SoundCoreMgrClass ARecordingCard)
        {
            MeltazoControl malCtrl = new MeltazoControl();
            Attach(malCtrl, "PlaybackCtrlList", Create(PlaybackEndpointID, out APlaybackCard));
            Attach(malCtrl, "RecordingCtrlList", Create(RecordingEndpointID, out ARecordingCard));
            malCtrl.SelectPlaybackEndpoint(PlaybackEndpointID);
            malCtrl.SelectRecordingEndpoint(RecordingEndpointID);
            return malCtrl;
        }

        private static void Attach(MeltazoControl AMalCtrl, string AListName, SoundCoreObject AObject)
        {
            AObject.evtSoundCoreCallbackHandler += (SoundCoreCallbackHandler)typeof(MeltazoControl).GetField("SoundCoreObjectCallback", Private).GetValue(AMalCtrl);
            ((List<SoundCoreObject>)typeof(MeltazoControl).GetField(AListName, Private).GetValue(AMalCtrl)).Add(AObject);
        }
    }
}
