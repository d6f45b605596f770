/*
 * Binds the encoder and Dolby decoder controls to device parameters through MeltazoControl. Setup
 * waits for the first Loaded, or runs at once when ResetPage asks; it hides the encoders that
 * EncoderManager reports as unsupported and then reads every control. Later change notices for the
 * Cinematic group re-read all controls, and the handlers write single values back, with the
 * selection and slider handlers muted by bUpdateUI while values are filled in.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Cinematic: the encoders (Dolby Digital Live, DTS Connect, DTS Neo:PC and its mode and level),
    /// each shown where EncoderManager says it is supported, and the Dolby decoder modes (dynamic
    /// range, Pro Logic, Digital EX).
    /// </summary>
    public partial class CinematicPage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        /// <summary>
        /// True until the controls are set up; while true, UpdateFeature ignores change notices and
        /// Loaded does the setup.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Mutes the selection and slider handlers while the page fills in values, so values read
        /// from the device are not written back.
        /// </summary>
        private bool bUpdateUI = false;

        public CinematicPage(MeltazoControl ACtrl, EncoderManager AEncoderMgr)
        {
            InitializeComponent();
            MalCtrl = ACtrl;   // EncoderManager answers which encoders are supported through its static members
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // ResetPage(false) defers the setup to the next Loaded; ResetPage(true) does it now.
            bFirstLaunch = !AUpdateNow;
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID == MeltazoGroupID.Cinematic && !bFirstLaunch)
                UpdateControls();
        }

        private void CinematicPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        private void InitializePage()
        {
            bUpdateUI = true;
            MeltazoUtil.ValidateControl(MeltazoControlID.CineEncDDLEnable, ckboxDDL);
            // Runs after ValidateControl, so an encoder EncoderManager does not support is
            // collapsed whatever ValidateControl decided.
            if (!EncoderManager.DolbyDigitalLiveSupported()) ckboxDDL.Visibility = Visibility.Collapsed;
            MeltazoUtil.ValidateControl(MeltazoControlID.CineEncDTSEnable, ckboxDTS);
            MeltazoUtil.ValidateControl(MeltazoControlID.CineEncDTSNeoPCEnable, spnlNeoPC);
            // Without DTS Connect support the Neo:PC panel is hidden along with the DTS checkbox.
            if (!EncoderManager.DTSConnectSupported()) ckboxDTS.Visibility = spnlNeoPC.Visibility = Visibility.Collapsed;
            MeltazoUtil.ValidateControl(MeltazoControlID.CineEncDTSNeoPCMode, cboxNeoPCMode);
            MeltazoUtil.InitializeSlider(MeltazoControlID.CineEncDTSNeoPCLevel, sldrNeoPCLevel);
            MeltazoUtil.ValidateControl(MeltazoControlID.CineDecDRCMode, cboxDRCMode);
            MeltazoUtil.ValidateControl(MeltazoControlID.CineDecDPLMode, cboxDPLMode);
            MeltazoUtil.ValidateControl(MeltazoControlID.CineDecDDExMode, ckboxDDEx);
            bUpdateUI = false;
            UpdateControls();
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.CineEncDDLEnable, ckboxDDL);
            MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.CineEncDTSEnable, ckboxDTS);
            MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.CineEncDTSNeoPCEnable, ckboxNeoPC);
            uint Mode;
            // Mode is reused for each read below; a failed read leaves its control as it was.
            if (MalCtrl.GetParamInt(MeltazoControlID.CineEncDTSNeoPCMode, out Mode)) cboxNeoPCMode.SelectedIndex = (int)Mode;
            double Level;
            if (MalCtrl.GetParamDouble(MeltazoControlID.CineEncDTSNeoPCLevel, out Level)) sldrNeoPCLevel.Value = Level;
            // The dynamic range modes start at 1 (Mode_DolbyDigital_DynamicRange)
            if (MalCtrl.GetParamInt(MeltazoControlID.CineDecDRCMode, out Mode)) cboxDRCMode.SelectedIndex = (int)Mode - (int)Mode_DolbyDigital_DynamicRange.DOLBYDIGITAL_DYNAMICRANGE_MODE_FULL;
            if (MalCtrl.GetParamInt(MeltazoControlID.CineDecDPLMode, out Mode)) cboxDPLMode.SelectedIndex = (int)Mode;
            if (MalCtrl.GetParamInt(MeltazoControlID.CineDecDDExMode, out Mode)) ckboxDDEx.IsChecked = Mode != 0;
            bUpdateUI = false;
        }

        private void ckboxEncoder_Click(object sender, RoutedEventArgs e)
        {
            CheckBox Encoder = (CheckBox)sender;
            // Any sender that is neither the DDL nor the DTS checkbox is taken as Neo:PC.
            MeltazoControlID ID = (Encoder == ckboxDDL) ? MeltazoControlID.CineEncDDLEnable : (Encoder == ckboxDTS) ? MeltazoControlID.CineEncDTSEnable : MeltazoControlID.CineEncDTSNeoPCEnable;
            MalCtrl.SetParamBool(ID, Encoder.IsChecked == true);
        }

        private void cboxMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Click handlers need no such guard, since Click fires only on user action, but
            // SelectionChanged also fires when UpdateControls sets SelectedIndex.
            if (bUpdateUI) return;
            if (sender == cboxNeoPCMode)
                MalCtrl.SetParamInt(MeltazoControlID.CineEncDTSNeoPCMode, (uint)cboxNeoPCMode.SelectedIndex);
            else if (sender == cboxDRCMode)
                MalCtrl.SetParamInt(MeltazoControlID.CineDecDRCMode, (uint)(cboxDRCMode.SelectedIndex + (int)Mode_DolbyDigital_DynamicRange.DOLBYDIGITAL_DYNAMICRANGE_MODE_FULL));
            else
                MalCtrl.SetParamInt(MeltazoControlID.CineDecDPLMode, (uint)cboxDPLMode.SelectedIndex);
        }

        private void sldrNeoPCLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI) MalCtrl.SetParamDouble(MeltazoControlID.CineEncDTSNeoPCLevel, sldrNeoPCLevel.Value);
        }

        private void ckboxDDEx_Click(object sender, RoutedEventArgs e)
        {
            // Digital EX is stored as an integer mode of 1 or 0, not as a bool, matching the read
            // in UpdateControls.
            MalCtrl.SetParamInt(MeltazoControlID.CineDecDDExMode, ckboxDDEx.IsChecked == true ? 1u : 0u);
        }
    }
}
