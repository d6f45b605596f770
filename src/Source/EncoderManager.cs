using System;

namespace Meltazo
{
    /// <summary>
    /// The real-time encoders of the device's digital output (Dolby Digital Live and DTS Connect,
    /// the CineEnc* controls). Products that ship them (ProductInfo.SupportEncoder) have them on
    /// the adapter that the program is bound to.
    /// </summary>
    public class EncoderManager
    {
        private static string EncoderAdapterName = "";

        public void InitializeEncoder(string AAdapterName, string AHardwareID)
        {
            Util.PrintDebug("Encoder adapter: " + AAdapterName + " / " + AHardwareID);
            EncoderAdapterName = ProductInfo.SupportEncoder() ? AAdapterName : "";
        }

        /// <summary>Stops following the adapter, as the program shuts down.</summary>
        public void UnregisterEncoderChangeCallback()
        {
            EncoderAdapterName = "";
        }

        /// <summary>Turns the encoders off on the device.</summary>
        public void StopEncoder(MeltazoControl AMalCtrl)
        {
            if (AMalCtrl.HasMeltazoControlID(MeltazoControlID.CineEncDDLEnable))
                AMalCtrl.SetParamBool(MeltazoControlID.CineEncDDLEnable, false);
            if (AMalCtrl.HasMeltazoControlID(MeltazoControlID.CineEncDTSEnable))
                AMalCtrl.SetParamBool(MeltazoControlID.CineEncDTSEnable, false);
        }

        public static bool DolbyDigitalLiveSupported()
        {
            return EncoderAdapterName != "";
        }

        public static bool DTSConnectSupported()
        {
            return EncoderAdapterName != "";
        }
    }
}
