/*
 * Declares the audio library callbacks for master volume, per-channel volume and device
 * notifications, plus the surround effect types.
 */
namespace Meltazo
{
    public delegate void AudioLibMasterVolumeCallbackHandle(double AVolume, bool AMute);
    public delegate void AudioLibAVolumeCallbackHandle(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA AData, float[] AflChannelVolumesArray);
    public delegate void AudioLibDeviceNotifyCallbackHandle(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA AData);

    public enum CTEffectCtrlSurroundType : uint
    {
        SurroundType_Simple = 0,
        /// <summary>
        /// This is 1 here, whereas ctSurroundType uses 1 for CMSS3D.
        /// </summary>
        SurroundType_CMSS
    }
}
