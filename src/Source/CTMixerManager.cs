using System;
using CTLib;

namespace Meltazo
{
    public enum MixerCtrlDataType
    {
        MasterVolumeCtrl,
        OutVolOfAudioInputCtrl
    }

    public struct MixerCtrlData
    {
        public string EndpointID;

        /// <summary>
        /// Support All Features
        /// [MasterVolumeCtrl]For master volume slider (Playback and Recording), Create and update on TOP
        /// [OutVolOfAudioInputCtrl]For the volume slider of a single Audio Input (Recording), Create when each device is called, update at its own area
        /// </summary>
        public MixerCtrlDataType CtrlDataType;

        public CTMixerControl MixerSlider;
        public IntPtr CallbackHandle;
        public IntPtr MonitoringHandle;
        public IntPtr VolumeChangeHandle;
        public IntPtr MuteChangeHandle;
    }
}
