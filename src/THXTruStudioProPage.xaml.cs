/*
 * Drives a settings page for a set of audio effects. It reads each effect's on/off state and level
 * from MalCtrl into checkboxes, radio buttons and sliders, and writes the user's changes back
 * through SetParamBool, SetParamDouble and SetParamInt. Page setup runs the Initialize methods,
 * which decide visibility and slider ranges, before the Update methods, which load current values;
 * bUpdateUI is raised meanwhile so slider events do not echo device values back. A lazily created
 * THXEffectWindow previews an effect while focus or the pointer is on its controls, and a shared
 * media player window plays a demo video laid over gridTHXDemo. The Play button's enabled state
 * doubles as the "video is playing" flag, kept in step by PlayVideo and the player's event
 * callback.
 */
namespace Meltazo {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// Interaction logic for THXTruStudioProPage.xaml
    /// </summary>
    public partial class THXTruStudioProPage : MeltazoPage {
        
        /// <summary>
        /// File name of the demo video. THXTruStudioPg_Initialized joins it to the application base
        /// directory to form THXDemoFilename.
        /// </summary>
        private const string THXDemo = "Demo.wmv";
        
        /// <summary>
        /// Source and sink of every effect setting. Its GetParam calls return a bool that the
        /// Update methods treat as success; on false they fall back to a cleared or disabled
        /// control.
        /// </summary>
        private MeltazoControl MalCtrl;
        
        /// <summary>
        /// Media player window for the demo. It is fetched on the first play, and released when the
        /// page unloads (callback unregistered, window hidden, field set to null), so the next play
        /// fetches and registers it again.
        /// </summary>
        private CTMediaPlayerWindow winCTMPlayer = null;
        
        /// <summary>
        /// Backing field for EffectWindow. Handlers that must not create the preview window test
        /// this field directly instead of going through the property.
        /// </summary>
        private THXEffectWindow winTHXEffect = null;
        
        private string THXDemoFilename;
        
        /// <summary>
        /// True while the page pushes device values into its controls. While it is set, slider
        /// ValueChanged handlers skip writing back to MalCtrl but still update the preview, and
        /// SBXInfoClick ignores clicks.
        /// </summary>
        private bool bUpdateUI = false;
        
        /// <summary>
        /// True until the page has been built. While true, UpdateFeature ignores change
        /// notifications and the next Loaded event runs InitializePage. ResetPage(false) sets it
        /// again, deferring the rebuild to the next load.
        /// </summary>
        private bool bFirstLaunch = true;
        
        /// <summary>
        /// Set when the audio device under the player is removed, so the next PlayVideo(true)
        /// reopens the demo file before playing. It is cleared whenever the file is opened.
        /// </summary>
        private bool bForceReopenUrl = false;
        
        /// <summary>
        /// Makes AdjustControlSize run on the first Loaded event only; a later load would otherwise
        /// move the buttons and resize the demo area again.
        /// </summary>
        private bool bUILoaded = false;
        
        /// <summary>
        /// Created once in the constructor, so the same instance is passed to both
        /// RegisterCTMediaPlayerCallback and UnRegisterCTMediaPlayerCallback.
        /// </summary>
        private MalCTMediaPlayerEventDelegate CTMediaPlayerCallback = null;
        
        public THXTruStudioProPage(MeltazoControl ACtrl) {
            this.InitializeComponent();
            this.MalCtrl = ACtrl;
            // When ProductInfo.ShowXFiBrand() is true, the logo image is replaced with the
            // ImageTHXBkgndLogoSB resource.
            if (ProductInfo.ShowXFiBrand()) {
                imgTHXLogo.Source = MeltazoUtil.GetResourceImageBrush("ImageTHXBkgndLogoSB");
            }
            // If no demo file exists at THXDemoFilename, the play/stop control grid is hidden.
            if (!File.Exists(this.THXDemoFilename)) {
                this.gridTHXDemoCtrls.Visibility = Visibility.Hidden;
            }
            this.CTMediaPlayerCallback = new MalCTMediaPlayerEventDelegate(this.OnCTMediaPlayerCallback);
        }
        
        /// <summary>
        /// With AUpdateNow the page is rebuilt at once, and any running demo is stopped first.
        /// Otherwise bFirstLaunch is raised, so the rebuild waits for the next Loaded event and
        /// UpdateFeature notifications are ignored until then.
        /// </summary>
        public override void ResetPage(bool AUpdateNow) {
            if (AUpdateNow) {
                this.bFirstLaunch = false;
                if (this.VideoIsPlaying()) {
                    this.PlayVideo(false);
                }
                this.InitializePage();
            }
            else {
                this.bFirstLaunch = true;
            }
        }
        
        /// <summary>
        /// Applies a change notification for one control ID from the THXTruStudioPro group; other
        /// groups return at once. bUpdateUI is raised around the switch so the slider values set
        /// here are not written back to MalCtrl. Every case except the surround ones reruns the
        /// matching Initialize method before Update, so visibility and slider ranges are checked
        /// again. The surround cases only refresh state and values, and IDs not listed fall through
        /// with no effect.
        /// </summary>
        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow) {
            if ((AGroupID != MeltazoGroupID.THXTruStudioPro)) {
                return;
            }
            // Before the first build nothing is refreshed; InitializePage will load every value
            // anyway.
            if (this.bFirstLaunch) {
                Util.PrintDebug("THXTruStudioProPage: Do not need to update");
            }
            else {
                this.bUpdateUI = true;
                switch (AID) {
                    case MeltazoControlID.THXMasterOnOff:
                        this.InitializeMasterOnOff();
                        this.UpdateMasterOnOff();
                        break;
                    // Both surround enable IDs and THXSurroundActiveType go through
                    // UpdateSurroundEnable, which reads all three whenever the mode row is shown.
                    case MeltazoControlID.THXSurroundEnable:
                        this.UpdateSurroundEnable();
                        break;
                    // AID is passed on so UpdateSurroundValue reloads only the slider that belongs
                    // to this ID.
                    case MeltazoControlID.THXSurroundValue:
                        this.UpdateSurroundValue(AID);
                        break;
                    case MeltazoControlID.THXSimpleSurroundEnable:
                        this.UpdateSurroundEnable();
                        break;
                    case MeltazoControlID.THXSimpleSurroundValue:
                        this.UpdateSurroundValue(AID);
                        break;
                    case MeltazoControlID.THXCrystalEnable:
                        this.InitializeCrystalizer();
                        this.UpdateCrystalizer();
                        break;
                    case MeltazoControlID.THXCrystalValue:
                        this.InitializeCrystalizer();
                        this.UpdateCrystalizer();
                        break;
                    case MeltazoControlID.THXBassEnable:
                        this.InitializeBass();
                        this.UpdateBass();
                        break;
                    case MeltazoControlID.THXBassValue:
                        this.InitializeBass();
                        this.UpdateBass();
                        break;
                    case MeltazoControlID.THXBassFreqValue:
                        this.InitializeBass();
                        this.UpdateBass();
                        break;
                    case MeltazoControlID.THXSurroundActiveType:
                        this.UpdateSurroundEnable();
                        break;
                    case MeltazoControlID.THXDlgPlusEnable:
                        this.InitializeDialogPlus();
                        this.UpdateDialogPlus();
                        break;
                    case MeltazoControlID.THXDlgPlusValue:
                        this.InitializeDialogPlus();
                        this.UpdateDialogPlus();
                        break;
                    case MeltazoControlID.THXSmrtVolEnable:
                        this.InitializeSmartVolume();
                        this.UpdateSmartVolume();
                        break;
                    case MeltazoControlID.THXSmrtVolValue:
                        this.InitializeSmartVolume();
                        this.UpdateSmartVolume();
                        break;
                    case MeltazoControlID.THXSmrtVolMode:
                        this.InitializeSmartVolume();
                        this.UpdateSmartVolume();
                        break;
                }
                this.bUpdateUI = false;
            }
        }
        
        /// <summary>
        /// The Initialized event fires before Loaded, so the path is ready before any play. For
        /// example, a base directory of C:\App\ gives C:\App\Demo.wmv.
        /// </summary>
        private void THXTruStudioPg_Initialized(object sender, EventArgs e) {
            this.THXDemoFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, THXDemo);
        }
        
        /// <summary>
        /// AdjustControlSize runs before InitializePage because InitializePage can create the
        /// preview window through EffectWindow, and that window takes its size from gridTHXDemo's
        /// Width and Height when it is created. The Stop button starts disabled on every load; only
        /// the PlaybackStarted callback enables it.
        /// </summary>
        private void THXTruStudioPg_Loaded(object sender, RoutedEventArgs e) {
            this.AdjustControlSize();
            if (this.bFirstLaunch) {
                this.bFirstLaunch = false;
                this.InitializePage();
            }
            this.btnTHXStop.IsEnabled = false;
        }
        
        /// <summary>
        /// Compact layout for a page shorter than the MainPageHeight resource. The play and stop
        /// buttons move into gridTHXDemoCtrlsEx with a -6 bottom margin, and the demo area shrinks
        /// to 350 by 200. The bUILoaded guard limits this to one run per page instance.
        /// </summary>
        private void AdjustControlSize() {
            if (this.bUILoaded) {
                return;
            }
            this.bUILoaded = true;
            if ((this.ActualHeight < MeltazoUtil.GetResourceDouble("MainPageHeight"))) {
                // A WPF element can be the child of only one panel at a time, so the old panel is
                // emptied before the buttons are added to the new one.
                this.gridTHXDemoCtrls.Children.Clear();
                this.btnTHXPlay.Margin = new Thickness(0, 0, 0, -6);
                this.btnTHXStop.Margin = new Thickness(0, 0, 0, -6);
                this.gridTHXDemoCtrlsEx.Children.Add(this.btnTHXPlay);
                this.gridTHXDemoCtrlsEx.Children.Add(this.btnTHXStop);
                this.gridTHXDemo.Width = 350;
                this.gridTHXDemo.Height = 200;
            }
        }
        
        /// <summary>
        /// Stops the demo and gives up the player window. The callback is unregistered before the
        /// reference is dropped, so later player events no longer reach this page, and the next
        /// play fetches the window anew.
        /// </summary>
        private void THXTruStudioPg_Unloaded(object sender, RoutedEventArgs e) {
            if (this.VideoIsPlaying()) {
                this.PlayVideo(false);
            }
            if ((this.winCTMPlayer != null)) {
                this.winCTMPlayer.UnRegisterCTMediaPlayerCallback(this.CTMediaPlayerCallback);
                this.winCTMPlayer.Hide();
                this.winCTMPlayer = null;
            }
        }
        
        /// <summary>
        /// Creates the preview window on first use. It is owned by the main window, kept off the
        /// taskbar, and sized from gridTHXDemo's Width and Height at that moment; later size
        /// changes to gridTHXDemo are not passed on. The Initialize methods reach
        /// InitializeNormalizer through this property, so a visible feature group creates the
        /// window during page setup.
        /// </summary>
        private THXEffectWindow EffectWindow {
            get {
                if ((this.winTHXEffect == null)) {
                    this.winTHXEffect = new THXEffectWindow();
                    this.winTHXEffect.ShowInTaskbar = false;
                    this.winTHXEffect.Owner = Application.Current.MainWindow;
                    this.winTHXEffect.SetWindowSize(this.gridTHXDemo.Width, this.gridTHXDemo.Height);
                }
                return this.winTHXEffect;
            }
        }

        /// <summary>
        /// Initialize runs before Update because the Update methods test the Visibility that the
        /// Initialize steps leave on each grid. The preview grid starts hidden.
        /// </summary>
        private void InitializePage() {
            this.InitializeControls();
            this.UpdateControls();
            this.gridTHXEffect.Visibility = Visibility.Hidden;
            // When the surround mode row is shown, the smart volume group is pulled up by 10
            // units; otherwise its margin is reset to zero.
            if ((this.gridTHXSurroundMode.Visibility == Visibility.Visible)) {
                this.gridTHXSmartVolume.Margin = new Thickness(0, -10, 0, 0);
            }
            else {
                this.gridTHXSmartVolume.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Validates each feature and sets the slider ranges. bUpdateUI is raised so any
        /// ValueChanged raised while ranges change is not written to MalCtrl.
        /// </summary>
        private void InitializeControls() {
            this.bUpdateUI = true;
            this.InitializeMasterOnOff();
            this.InitializeSurround();
            this.InitializeCrystalizer();
            this.InitializeBass();
            this.InitializeDialogPlus();
            this.InitializeSmartVolume();
            this.bUpdateUI = false;
        }

        /// <summary>
        /// Loads the current values into the visible controls, again under bUpdateUI, so the slider
        /// handlers only refresh the preview.
        /// </summary>
        private void UpdateControls() {
            this.bUpdateUI = true;
            this.UpdateMasterOnOff();
            this.UpdateSurround();
            this.UpdateCrystalizer();
            this.UpdateBass();
            this.UpdateDialogPlus();
            this.UpdateSmartVolume();
            this.bUpdateUI = false;
        }

        /// <summary>
        /// ValidateControl is called with a feature ID and the grid holding that feature's
        /// controls. The following checks in the Initialize and Update methods read that grid's
        /// Visibility to decide whether the feature is handled at all.
        /// </summary>
        private void InitializeMasterOnOff() {
            MeltazoUtil.ValidateControl(MeltazoControlID.THXMasterOnOff, this.gridTHXMaster);
        }
        
        private void InitializeSurround() {
            MeltazoUtil.ValidateControl(MeltazoControlID.THXSurroundEnable, this.gridTHXSurround);
            // The surround group counts as present when either THXSurroundEnable or
            // THXSimpleSurroundEnable validates; the second check runs only if the first left the
            // grid not visible.
            if ((this.gridTHXSurround.Visibility != Visibility.Visible)) {
                MeltazoUtil.ValidateControl(MeltazoControlID.THXSimpleSurroundEnable, this.gridTHXSurround);
            }
            if ((this.gridTHXSurround.Visibility == Visibility.Visible)) {
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXSurroundValue, this.sldrTHXSurround);
                this.EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectSurround, this.sldrTHXSurround.MinValue, this.sldrTHXSurround.MaxValue);
                // The CMSS/Stereo mode row appears only when MalCtrl reports both ftrCMSS3D and
                // ftrSimpleSurround. With either one missing, the row and the Stereo slider are
                // hidden and the single checkbox writes THXSurroundEnable.
                if ((this.MalCtrl.HasFeatureID(CTSoundCore._etFeature.ftrCMSS3D) && this.MalCtrl.HasFeatureID(CTSoundCore._etFeature.ftrSimpleSurround))) {
                    this.gridTHXSurroundMode.Visibility = Visibility.Visible;
                    MeltazoUtil.InitializeSlider(MeltazoControlID.THXSimpleSurroundValue, this.sldrTHXSimpleSurround);
                    this.EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectSimpleSurround, this.sldrTHXSimpleSurround.MinValue, this.sldrTHXSimpleSurround.MaxValue);
                }
                else {
                    this.gridTHXSurroundMode.Visibility = Visibility.Hidden;
                    this.sldrTHXSimpleSurround.Visibility = Visibility.Hidden;
                }
            }
        }

        private void InitializeCrystalizer() {
            MeltazoUtil.ValidateControl(MeltazoControlID.THXCrystalEnable, this.gridTHXCrystalizer);
            if ((this.gridTHXCrystalizer.Visibility == Visibility.Visible)) {
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXCrystalValue, this.sldrTHXCrystalizer);
                this.EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectCrystalizer, this.sldrTHXCrystalizer.MinValue, this.sldrTHXCrystalizer.MaxValue);
            }
        }
        
        private void InitializeBass() {
            MeltazoUtil.ValidateControl(MeltazoControlID.THXBassEnable, this.gridTHXBass);
            if ((this.gridTHXBass.Visibility == Visibility.Visible)) {
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXBassValue, this.sldrTHXBass);
                this.EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectBass, this.sldrTHXBass.MinValue, this.sldrTHXBass.MaxValue);
                // The bass frequency slider is given its value label and gets no preview
                // normalizer, unlike the bass level slider.
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXBassFreqValue, this.sldrTHXBassFreq, this.lblTHXBassFreqValue);
            }
        }
        
        private void InitializeDialogPlus() {
            MeltazoUtil.ValidateControl(MeltazoControlID.THXDlgPlusEnable, this.gridTHXDialogPlus);
            if ((this.gridTHXDialogPlus.Visibility == Visibility.Visible)) {
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXDlgPlusValue, this.sldrTHXDialogPlus);
                this.EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectDialogPlus, this.sldrTHXDialogPlus.MinValue, this.sldrTHXDialogPlus.MaxValue);
            }
        }
        
        private void InitializeSmartVolume() {
            MeltazoUtil.ValidateControl(MeltazoControlID.THXSmrtVolEnable, this.gridTHXSmartVolume);
            if ((this.gridTHXSmartVolume.Visibility == Visibility.Visible)) {
                // The smart volume mode buttons are validated only when the smart volume group
                // itself is visible.
                MeltazoUtil.ValidateControl(MeltazoControlID.THXSmrtVolMode, this.gridTHXSVMode);
                MeltazoUtil.InitializeSlider(MeltazoControlID.THXSmrtVolValue, this.sldrTHXSmartVol);
                this.EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectSmartVolume, this.sldrTHXSmartVol.MinValue, this.sldrTHXSmartVol.MaxValue);
            }
        }
        
        private void UpdateMasterOnOff() {
            if ((this.gridTHXMaster.Visibility == Visibility.Visible)) {
                MeltazoUtil.UpdateToggleButtonValue(MeltazoControlID.THXMasterOnOff, this.btnTHXPower);
            }
        }
        
        /// <summary>
        /// The Stereo level is reloaded only when the mode row is shown; otherwise
        /// sldrTHXSimpleSurround is hidden and keeps whatever value it had.
        /// </summary>
        private void UpdateSurround() {
            this.UpdateSurroundEnable();
            this.UpdateSurroundValue(MeltazoControlID.THXSurroundValue);
            if ((this.gridTHXSurroundMode.Visibility == Visibility.Visible)) {
                this.UpdateSurroundValue(MeltazoControlID.THXSimpleSurroundValue);
            }
        }
        
        /// <summary>
        /// With the mode row shown, the state comes from both enable parameters through
        /// UpdateSurroundMode. Without it, the checkbox follows THXSurroundEnable.
        /// </summary>
        private void UpdateSurroundEnable() {
            if ((this.gridTHXSurround.Visibility == Visibility.Visible)) {
                if ((this.gridTHXSurroundMode.Visibility == Visibility.Visible)) {
                    this.UpdateSurroundMode();
                }
                else {
                    MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.THXSurroundEnable, this.ckboxTHXSurround);
                    // Forcing CMSS makes the preview handler read sldrTHXSurround, the only
                    // surround slider in use here.
                    this.rbtnTHXSurroundCMSS.IsChecked = true;
                }
            }
        }
        
        /// <summary>
        /// Each mode radio button shows its own enable parameter and is disabled if that parameter
        /// can't be read. If either button ends up checked, the surround checkbox is ticked and the
        /// row enabled. If neither is checked, surround counts as off, the row is disabled, and
        /// THXSurroundActiveType decides which mode appears selected while off.
        /// </summary>
        private void UpdateSurroundMode() {
            bool bValue;
            if (this.MalCtrl.GetParamBool(MeltazoControlID.THXSurroundEnable, out bValue)) {
                this.rbtnTHXSurroundCMSS.IsChecked = bValue;
                this.rbtnTHXSurroundCMSS.IsEnabled = true;
            }
            else {
                this.rbtnTHXSurroundCMSS.IsChecked = false;
                this.rbtnTHXSurroundCMSS.IsEnabled = false;
            }
            if (this.MalCtrl.GetParamBool(MeltazoControlID.THXSimpleSurroundEnable, out bValue)) {
                this.rbtnTHXSurroundStereo.IsChecked = bValue;
                this.rbtnTHXSurroundStereo.IsEnabled = true;
            }
            else {
                this.rbtnTHXSurroundStereo.IsChecked = false;
                this.rbtnTHXSurroundStereo.IsEnabled = false;
            }
            uint mode;
            // GetValueOrDefault() && HasValue is true only for a nullable bool holding true; null
            // and false both count as unchecked. The same test recurs throughout the page.
            if (((this.rbtnTHXSurroundCMSS.IsChecked.GetValueOrDefault() && this.rbtnTHXSurroundCMSS.IsChecked.HasValue) 
                        || (this.rbtnTHXSurroundStereo.IsChecked.GetValueOrDefault() && this.rbtnTHXSurroundStereo.IsChecked.HasValue))) {
                this.ckboxTHXSurround.IsChecked = true;
                this.gridTHXSurroundMode.IsEnabled = true;
            }
            else {
                this.ckboxTHXSurround.IsChecked = false;
                this.gridTHXSurroundMode.IsEnabled = false;
                // Bit 0 of the active type selects CMSS and bit 1 selects Stereo. Mode 1 checks
                // CMSS only, mode 2 checks Stereo only, and mode 0 checks neither. If the read
                // fails, both buttons stay unchecked as set above.
                if (this.MalCtrl.GetParamInt(MeltazoControlID.THXSurroundActiveType, out mode)) {
                    this.rbtnTHXSurroundCMSS.IsChecked = ((mode & 1U) 
                                == 1U);
                    this.rbtnTHXSurroundStereo.IsChecked = ((mode & 2U) 
                                == 2U);
                }
            }
        }
        
        /// <summary>
        /// A failed read resets the slider to 0. Its callers raise bUpdateUI, so the ValueChanged
        /// this triggers refreshes only the preview.
        /// </summary>
        private void UpdateSurroundValue(MeltazoControlID AID) {
            double fValue;
            switch (AID) {
                case MeltazoControlID.THXSurroundValue:
                    if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXSurroundValue, out fValue)) {
                        this.sldrTHXSurround.Value = fValue;
                    }
                    else {
                        this.sldrTHXSurround.Value = 0;
                    }
                    break;
                case MeltazoControlID.THXSimpleSurroundValue:
                    if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXSimpleSurroundValue, out fValue)) {
                        this.sldrTHXSimpleSurround.Value = fValue;
                    }
                    else {
                        this.sldrTHXSimpleSurround.Value = 0;
                    }
                    break;
            }
            // the preview shows the level of the active mode, CMSS or Stereo
            this.rbtnTHXSurroundMode_Checked(this, null);
        }

        /// <summary>
        /// The checkbox and the level are loaded only when the crystalizer group is visible; a
        /// failed level read puts the slider at 0.
        /// </summary>
        private void UpdateCrystalizer() {
            if ((this.gridTHXCrystalizer.Visibility == Visibility.Visible)) {
                MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.THXCrystalEnable, this.ckboxTHXCrystalizer);
                double fValue;
                if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXCrystalValue, out fValue)) {
                    this.sldrTHXCrystalizer.Value = fValue;
                }
                else {
                    this.sldrTHXCrystalizer.Value = 0;
                }
            }
        }

        /// <summary>
        /// The bass checkbox is loaded first because the frequency slider's enabled state below
        /// depends on it.
        /// </summary>
        private void UpdateBass() {
            if ((this.gridTHXBass.Visibility == Visibility.Visible)) {
                MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.THXBassEnable, this.ckboxTHXBass);
                double fValue;
                if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXBassValue, out fValue)) {
                    this.sldrTHXBass.Value = fValue;
                }
                else {
                    this.sldrTHXBass.Value = 0;
                }
                // The frequency is shown with "Hz" appended; for example, a value of 80 displays
                // as "80Hz". The frequency slider is usable only while the bass checkbox, just
                // loaded above, is ticked.
                if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXBassFreqValue, out fValue)) {
                    if ((this.sldrTHXBassFreq.Visibility == Visibility.Visible)) {
                        this.sldrTHXBassFreq.Value = fValue;
                        this.sldrTHXBassFreq.IsEnabled = (this.ckboxTHXBass.IsChecked.GetValueOrDefault() && this.ckboxTHXBass.IsChecked.HasValue);
                    }
                    if ((this.lblTHXBassFreqValue.Visibility == Visibility.Visible)) {
                        this.lblTHXBassFreqValue.Content = (fValue.ToString() + "Hz");
                    }
                }
                else {
                    // If the frequency can't be read, the slider is zeroed and disabled and the
                    // label emptied.
                    if ((this.sldrTHXBassFreq.Visibility == Visibility.Visible)) {
                        this.sldrTHXBassFreq.Value = 0;
                        this.sldrTHXBassFreq.IsEnabled = false;
                    }
                    if ((this.lblTHXBassFreqValue.Visibility == Visibility.Visible)) {
                        this.lblTHXBassFreqValue.Content = "";
                    }
                }
            }
        }
        
        /// <summary>
        /// This group is gated on ckboxTHXDialogPlus's own Visibility, not on gridTHXDialogPlus; a
        /// failed level read puts the slider at 0.
        /// </summary>
        private void UpdateDialogPlus() {
            if ((this.ckboxTHXDialogPlus.Visibility == Visibility.Visible)) {
                MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.THXDlgPlusEnable, this.ckboxTHXDialogPlus);
                double fValue;
                if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXDlgPlusValue, out fValue)) {
                    this.sldrTHXDialogPlus.Value = fValue;
                }
                else {
                    this.sldrTHXDialogPlus.Value = 0;
                }
            }
        }
        
        /// <summary>
        /// The device mode selects the Loud, Night or Normal button, and any other value falls back
        /// to Normal. The last block then overrides the enabled state set in the first: mode
        /// buttons follow the checkbox, and the level slider is usable only when the checkbox is
        /// ticked and Normal is selected.
        /// </summary>
        private void UpdateSmartVolume() {
            double fValue;
            uint mode;
            if ((this.ckboxTHXSmartVol.Visibility == Visibility.Visible)) {
                MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.THXSmrtVolEnable, this.ckboxTHXSmartVol);
                if (this.MalCtrl.GetParamDouble(MeltazoControlID.THXSmrtVolValue, out fValue)) {
                    this.sldrTHXSmartVol.Value = fValue;
                }
                else {
                    this.sldrTHXSmartVol.Value = 0;
                }
                if (this.MalCtrl.GetParamInt(MeltazoControlID.THXSmrtVolMode, out mode)) {
                    this.gridTHXSVMode.IsEnabled = true;
                    switch (mode) {
                        case ((uint)(THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_LOUD)):
                            this.rbtnTHXSVLoud.IsChecked = true;
                            break;
                        case ((uint)(THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NIGHT)):
                            this.rbtnTHXSVNight.IsChecked = true;
                            break;
                        case ((uint)(THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NORMAL)):
                            this.rbtnTHXSVNormal.IsChecked = true;
                            break;
                        default:
                            this.rbtnTHXSVNormal.IsChecked = true;
                            break;
                    }
                }
                else {
                    this.gridTHXSVMode.IsEnabled = false;
                }
            }
            // This block runs even when the checkbox is hidden. For example, ticked with Night
            // selected, the mode buttons are enabled and the slider is disabled.
            if ((this.ckboxTHXSmartVol.IsChecked.GetValueOrDefault() && this.ckboxTHXSmartVol.IsChecked.HasValue)) {
                this.gridTHXSVMode.IsEnabled = true;
                this.sldrTHXSmartVol.IsEnabled = (this.rbtnTHXSVNormal.IsChecked.GetValueOrDefault() && this.rbtnTHXSVNormal.IsChecked.HasValue);
            }
            else {
                this.gridTHXSVMode.IsEnabled = false;
                this.sldrTHXSmartVol.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// With the mode row shown, the checkbox switches only the selected mode's enable
        /// parameter: CMSS writes THXSurroundEnable, Stereo writes THXSimpleSurroundEnable, and
        /// with neither selected nothing is written. Without the mode row it always writes
        /// THXSurroundEnable.
        /// </summary>
        private void ckboxTHXSurround_Click(object sender, RoutedEventArgs e) {
            if ((this.gridTHXSurroundMode.Visibility == Visibility.Visible)) {
                if ((this.rbtnTHXSurroundCMSS.IsChecked.GetValueOrDefault() && this.rbtnTHXSurroundCMSS.IsChecked.HasValue)) {
                    this.MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, (this.ckboxTHXSurround.IsChecked.GetValueOrDefault() && this.ckboxTHXSurround.IsChecked.HasValue));
                }
                else {
                    if ((this.rbtnTHXSurroundStereo.IsChecked.GetValueOrDefault() && this.rbtnTHXSurroundStereo.IsChecked.HasValue)) {
                        this.MalCtrl.SetParamBool(MeltazoControlID.THXSimpleSurroundEnable, (this.ckboxTHXSurround.IsChecked.GetValueOrDefault() && this.ckboxTHXSurround.IsChecked.HasValue));
                    }
                }
            }
            else {
                this.MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, (this.ckboxTHXSurround.IsChecked.GetValueOrDefault() && this.ckboxTHXSurround.IsChecked.HasValue));
            }
        }
        
        /// <summary>
        /// Also called directly from UpdateSurroundValue with null arguments. It tests the field
        /// rather than EffectWindow so no preview window is created here. CMSS is tested before
        /// Stereo, and with neither selected nothing is sent.
        /// </summary>
        private void rbtnTHXSurroundMode_Checked(object sender, RoutedEventArgs e) {
            if ((this.winTHXEffect == null)) {
                return;
            }
            if ((this.rbtnTHXSurroundCMSS.IsChecked.GetValueOrDefault() && this.rbtnTHXSurroundCMSS.IsChecked.HasValue)) {
                this.EffectWindow.SetSurroundLevel(this.sldrTHXSurround.Value);
            }
            else {
                if ((this.rbtnTHXSurroundStereo.IsChecked.GetValueOrDefault() && this.rbtnTHXSurroundStereo.IsChecked.HasValue)) {
                    this.EffectWindow.SetSimpleSurroundLevel(this.sldrTHXSimpleSurround.Value);
                }
            }
        }
        
        /// <summary>
        /// PlayVideo(true) disables the Play button, and PlayVideo(false) and the stop and pause
        /// callbacks enable it. Any new path that starts or stops playback must keep the button in
        /// step, or this test goes wrong.
        /// </summary>
        private bool VideoIsPlaying() {
            return !this.btnTHXPlay.IsEnabled;
        }
        
        /// <summary>
        /// Starting disables Play at once, sets up the shared player on first use, reopens the file
        /// if flagged, and plays. Stopping calls Stop on any player and re-enables Play. The Stop
        /// button is disabled later, by the PlaybackStopped event or the completion handler.
        /// </summary>
        private void PlayVideo(bool APlay) {
            Point startPoint;
            if (APlay) {
                this.btnTHXPlay.IsEnabled = false;
                if ((this.winCTMPlayer == null)) {
                    try {
                        this.winCTMPlayer = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
                        if ((this.winCTMPlayer != null)) {
                            this.winCTMPlayer.RegisterCTMediaPlayerCallback(this.CTMediaPlayerCallback);
                            this.winCTMPlayer.OpenURL(this.THXDemoFilename);
                            // The file was just opened, so any pending reopen request is cleared.
                            this.bForceReopenUrl = false;
                            // The player is laid over gridTHXDemo with a 1-unit inset on each
                            // side. For example, a 350 by 200 grid at (20, 30) in the main window
                            // gives a player at (21, 31) sized 348 by 198.
                            startPoint = this.gridTHXDemo.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                            this.winCTMPlayer.SetPlayerRelativePoint((startPoint.X + 1), (startPoint.Y + 1));
                            this.winCTMPlayer.SetPlayerSize((this.gridTHXDemo.ActualWidth - 2), (this.gridTHXDemo.ActualHeight - 2));
                        }
                    }
                    catch {
                        return;
                    }
                    // When the manager returns no window, Play is re-enabled so the page doesn't
                    // count as playing.
                    if ((this.winCTMPlayer == null)) {
                        this.btnTHXPlay.IsEnabled = true;
                        return;
                    }
                }
                try {
                    // UpdatePosition runs on every play, not only after the first setup. The
                    // reopen that follows is needed after an audio device removal.
                    this.winCTMPlayer.UpdatePosition();
                    if (this.bForceReopenUrl) {
                        this.winCTMPlayer.OpenURL(this.THXDemoFilename);
                        this.bForceReopenUrl = false;
                    }
                    // Exceptions from the player are caught and dropped here, and the buttons then
                    // depend on the player's events.
                    this.winCTMPlayer.Play();
                }
                catch {
                }
            }
            else {
                if ((this.winCTMPlayer != null)) {
                    this.winCTMPlayer.Stop();
                }
                this.btnTHXPlay.IsEnabled = true;
            }
        }
        
        /// <summary>
        /// The player window is shown only once playback has started, and Stop becomes usable at
        /// that point. Pause re-enables Play and leaves Stop enabled. Completion stops the player
        /// through PlayVideo(false), which re-enables Play, and then disables Stop. Progress events
        /// are ignored.
        /// </summary>
        private void OnCTMediaPlayerCallback(MalCTMediaPlayerEventType eventType) {
            switch (eventType) {
                case MalCTMediaPlayerEventType.PlaybackStarted:
                    this.winCTMPlayer.Show();
                    this.btnTHXStop.IsEnabled = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackStopped:
                    this.btnTHXStop.IsEnabled = false;
                    this.btnTHXPlay.IsEnabled = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackPaused:
                    this.btnTHXPlay.IsEnabled = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackCompleted:
                    this.PlayVideo(false);
                    this.btnTHXStop.IsEnabled = false;
                    break;
                case MalCTMediaPlayerEventType.PlaybackProgress:
                    break;
                case MalCTMediaPlayerEventType.AudioSessionDeviceRemoved:
                    this.HandleAudioSessionDeviceRemoved();
                    break;
            }
        }
        
        /// <summary>
        /// Stops any running demo and marks the open file for reopening on the next play.
        /// </summary>
        private void HandleAudioSessionDeviceRemoved() {
            if (this.VideoIsPlaying()) {
                this.PlayVideo(false);
            }
            this.bForceReopenUrl = true;
        }
        
        private void btnTHXPlay_Click(object sender, RoutedEventArgs e) {
            this.PlayVideo(true);
        }
        
        private void btnTHXStop_Click(object sender, RoutedEventArgs e) {
            this.PlayVideo(false);
        }
        
        /// <summary>
        /// Click is raised by user interaction, not when code sets IsChecked, so the checkbox
        /// handlers write to MalCtrl without checking bUpdateUI.
        /// </summary>
        private void ckboxTHXCrystalizer_Click(object sender, RoutedEventArgs e) {
            this.MalCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, (this.ckboxTHXCrystalizer.IsChecked.GetValueOrDefault() && this.ckboxTHXCrystalizer.IsChecked.HasValue));
        }
        
        private void ckboxTHXXBass_Click(object sender, RoutedEventArgs e) {
            this.MalCtrl.SetParamBool(MeltazoControlID.THXBassEnable, (this.ckboxTHXBass.IsChecked.GetValueOrDefault() && this.ckboxTHXBass.IsChecked.HasValue));
        }
        
        private void ckboxTHXDialogPlus_Click(object sender, RoutedEventArgs e) {
            this.MalCtrl.SetParamBool(MeltazoControlID.THXDlgPlusEnable, (this.ckboxTHXDialogPlus.IsChecked.GetValueOrDefault() && this.ckboxTHXDialogPlus.IsChecked.HasValue));
        }
        
        private void ckboxTHXSmartVol_Click(object sender, RoutedEventArgs e) {
            this.MalCtrl.SetParamBool(MeltazoControlID.THXSmrtVolEnable, (this.ckboxTHXSmartVol.IsChecked.GetValueOrDefault() && this.ckboxTHXSmartVol.IsChecked.HasValue));
        }
        
        /// <summary>
        /// The surround preview is updated only while its slider is visible.
        /// </summary>
        private void sldrTHXSurround_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXSurroundValue, this.sldrTHXSurround.Value);
            }
            if ((this.sldrTHXSurround.Visibility == Visibility.Visible)) {
                this.EffectWindow.SetSurroundLevel(this.sldrTHXSurround.Value);
            }
        }
        
        private void sldrTHXSimpleSurround_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXSimpleSurroundValue, this.sldrTHXSimpleSurround.Value);
            }
            if ((this.sldrTHXSimpleSurround.Visibility == Visibility.Visible)) {
                this.EffectWindow.SetSimpleSurroundLevel(this.sldrTHXSimpleSurround.Value);
            }
        }
        
        /// <summary>
        /// Every slider handler writes to MalCtrl only outside bUpdateUI; the preview is updated
        /// either way.
        /// </summary>
        private void sldrTHXCrystalizer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXCrystalValue, this.sldrTHXCrystalizer.Value);
            }
            this.EffectWindow.SetCrystalizerLevel(this.sldrTHXCrystalizer.Value);
        }
        
        private void sldrTHXXBass_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXBassValue, this.sldrTHXBass.Value);
            }
            this.EffectWindow.SetXbassLevel(this.sldrTHXBass.Value);
        }
        
        /// <summary>
        /// The bass frequency has no preview, so only the device value is written.
        /// </summary>
        private void sldrTHXXBassFreq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXBassFreqValue, this.sldrTHXBassFreq.Value);
            }
        }
        
        private void sldrTHXDialogPlus_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXDlgPlusValue, this.sldrTHXDialogPlus.Value);
            }
            this.EffectWindow.SetDialogPlusLevel(this.sldrTHXDialogPlus.Value);
        }
        
        private void sldrTHXSmartVol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!this.bUpdateUI) {
                this.MalCtrl.SetParamDouble(MeltazoControlID.THXSmrtVolValue, this.sldrTHXSmartVol.Value);
            }
            this.EffectWindow.SetSmartVolumeLevel(this.sldrTHXSmartVol.Value);
        }
        
        private void btnTHXPower_Click(object sender, RoutedEventArgs e) {
            this.MalCtrl.SetParamBool(MeltazoControlID.THXMasterOnOff, (this.btnTHXPower.IsChecked.GetValueOrDefault() && this.btnTHXPower.IsChecked.HasValue));
        }

        /// <summary>
        /// The four focus and pointer handlers pass their sender to ShowTHXEffect, which picks the
        /// effect from it.
        /// </summary>
        private void CheckboxGotFocus(object sender, RoutedEventArgs e) {
            this.ShowTHXEffect(sender, true);
        }
        
        private void CheckboxLostFocus(object sender, RoutedEventArgs e) {
            this.ShowTHXEffect(sender, false);
        }
        
        private void CheckboxMouseEnter(object sender, MouseEventArgs e) {
            this.ShowTHXEffect(sender, true);
        }
        
        private void CheckboxMouseLeave(object sender, MouseEventArgs e) {
            this.ShowTHXEffect(sender, false);
        }
        
        /// <summary>
        /// The sender decides the effect: surround sliders or checkbox map to Surround, and each
        /// other group's slider or checkbox maps to its own effect. The Stereo slider also maps to
        /// Surround, and any unlisted sender falls back to Surround.
        /// </summary>
        private void ShowTHXEffect(object sender, bool AShow) {
            THXEffectControl.THXEffectMode mode;
            if (AShow) {
                if (((sender == this.sldrTHXSurround) 
                            || ((sender == this.sldrTHXSimpleSurround) 
                            || (sender == this.ckboxTHXSurround)))) {
                    mode = THXEffectControl.THXEffectMode.THXEffectSurround;
                }
                else {
                    if (((sender == this.sldrTHXCrystalizer) 
                                || (sender == this.ckboxTHXCrystalizer))) {
                        mode = THXEffectControl.THXEffectMode.THXEffectCrystalizer;
                    }
                    else {
                        if (((sender == this.sldrTHXBass) 
                                    || (sender == this.ckboxTHXBass))) {
                            mode = THXEffectControl.THXEffectMode.THXEffectBass;
                        }
                        else {
                            if (((sender == this.sldrTHXDialogPlus) 
                                        || (sender == this.ckboxTHXDialogPlus))) {
                                mode = THXEffectControl.THXEffectMode.THXEffectDialogPlus;
                            }
                            else {
                                if (((sender == this.sldrTHXSmartVol) 
                                            || (sender == this.ckboxTHXSmartVol))) {
                                    mode = THXEffectControl.THXEffectMode.THXEffectSmartVolume;
                                }
                                else {
                                    mode = THXEffectControl.THXEffectMode.THXEffectSurround;
                                }
                            }
                        }
                    }
                }
                // The preview is placed in screen coordinates: the demo grid's offset inside the
                // main window plus the window's Left and Top. For example, an offset of (20, 30)
                // with the window at (100, 50) gives (120, 80).
                Point pos = this.gridTHXDemo.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                pos.X += Application.Current.MainWindow.Left;
                pos.Y += Application.Current.MainWindow.Top;
                this.EffectWindow.SetWindowPosition(pos.X, pos.Y);
                this.EffectWindow.ShowWithTHXEffect(mode);
                Storyboard strybdShowTHXEffect = ((Storyboard)(this.FindResource("strybdShowTHXEffect")));
                strybdShowTHXEffect.Begin(this);
            }
            else {
                // Hiding starts the page's hide storyboard and then the window's own animated
                // hide.
                Storyboard strybdHideTHXEffect = ((Storyboard)(this.FindResource("strybdHideTHXEffect")));
                strybdHideTHXEffect.Begin(this);
                this.EffectWindow.HideWithAnimation();
            }
        }
        
        /// <summary>
        /// Uses the field, so changing the surround checkbox before any preview window exists
        /// creates none.
        /// </summary>
        private void ckboxTHXSurround_Checked(object sender, RoutedEventArgs e) {
            if ((this.winTHXEffect == null)) {
                return;
            }
            this.EffectWindow.SetSurroundEnable((this.ckboxTHXSurround.IsChecked.GetValueOrDefault() && this.ckboxTHXSurround.IsChecked.HasValue));
        }
        
        /// <summary>
        /// Choosing a mode carries the current surround checkbox state over to that mode's enable
        /// parameter, writing only when the device value differs. For example, with the checkbox
        /// ticked, picking Stereo while THXSimpleSurroundEnable reads false sets it to true.
        /// Nothing is written if the read fails, and the other mode's parameter is left as it is.
        /// </summary>
        private void rbtnTHXSurroundMode_Click(object sender, RoutedEventArgs e) {
            if ((sender == this.rbtnTHXSurroundCMSS)) {
                bool bValue;
                if (this.MalCtrl.GetParamBool(MeltazoControlID.THXSurroundEnable, out bValue)) {
                    if ((bValue != this.ckboxTHXSurround.IsChecked)) {
                        this.MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, (this.ckboxTHXSurround.IsChecked.GetValueOrDefault() && this.ckboxTHXSurround.IsChecked.HasValue));
                    }
                }
            }
            else {
                if ((sender == this.rbtnTHXSurroundStereo)) {
                    bool bValue;
                    if (this.MalCtrl.GetParamBool(MeltazoControlID.THXSimpleSurroundEnable, out bValue)) {
                        if ((bValue != this.ckboxTHXSurround.IsChecked)) {
                            this.MalCtrl.SetParamBool(MeltazoControlID.THXSimpleSurroundEnable, (this.ckboxTHXSurround.IsChecked.GetValueOrDefault() && this.ckboxTHXSurround.IsChecked.HasValue));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Passes the checkbox state to the preview through EffectWindow, which creates the preview
        /// window if none exists yet.
        /// </summary>
        private void ckboxTHXCrystalizer_Checked(object sender, RoutedEventArgs e) {
            this.EffectWindow.SetCrystalizerEnable((this.ckboxTHXCrystalizer.IsChecked.GetValueOrDefault() && this.ckboxTHXCrystalizer.IsChecked.HasValue));
        }
        
        private void ckboxTHXBass_Checked(object sender, RoutedEventArgs e) {
            this.EffectWindow.SetXbassEnable((this.ckboxTHXBass.IsChecked.GetValueOrDefault() && this.ckboxTHXBass.IsChecked.HasValue));
        }
        
        private void ckboxTHXDialogPlus_Checked(object sender, RoutedEventArgs e) {
            this.EffectWindow.SetDialogPlusEnable((this.ckboxTHXDialogPlus.IsChecked.GetValueOrDefault() && this.ckboxTHXDialogPlus.IsChecked.HasValue));
        }
        
        /// <summary>
        /// When MeltazoUtil.IsInternalTest() is true, UpdateSmartVolume's enabled rules are applied
        /// here too, so the mode buttons and level slider follow the checkbox at once.
        /// </summary>
        private void ckboxTHXSmartVol_Checked(object sender, RoutedEventArgs e) {
            this.EffectWindow.SetSmartVolumeEnable((this.ckboxTHXSmartVol.IsChecked.GetValueOrDefault() && this.ckboxTHXSmartVol.IsChecked.HasValue));
            if (MeltazoUtil.IsInternalTest()) {
                this.gridTHXSVMode.IsEnabled = (this.ckboxTHXSmartVol.IsChecked.GetValueOrDefault() && this.ckboxTHXSmartVol.IsChecked.HasValue);
                this.sldrTHXSmartVol.IsEnabled = ((this.ckboxTHXSmartVol.IsChecked.GetValueOrDefault() && this.ckboxTHXSmartVol.IsChecked.HasValue) 
                            && (this.rbtnTHXSVNormal.IsChecked.GetValueOrDefault() && this.rbtnTHXSVNormal.IsChecked.HasValue));
            }
        }
        
        /// <summary>
        /// Reads the device mode first and writes only when it differs from the selection. Loud is
        /// checked before Night, with Normal as the fallback. If the mode can't be read, nothing is
        /// written.
        /// </summary>
        private void rbtnTHXSVMode_Click(object sender, RoutedEventArgs e) {
            uint iMode;
            if (this.MalCtrl.GetParamInt(MeltazoControlID.THXSmrtVolMode, out iMode)) {
                THX_DynamX_SVM_MODE eMode;
                if ((this.rbtnTHXSVLoud.IsChecked.GetValueOrDefault() && this.rbtnTHXSVLoud.IsChecked.HasValue)) {
                    eMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_LOUD;
                }
                else {
                    if ((this.rbtnTHXSVNight.IsChecked.GetValueOrDefault() && this.rbtnTHXSVNight.IsChecked.HasValue)) {
                        eMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NIGHT;
                    }
                    else {
                        eMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NORMAL;
                    }
                }
                if (((uint)(eMode) != iMode)) {
                    this.MalCtrl.SetParamInt(MeltazoControlID.THXSmrtVolMode, ((uint)(eMode)));
                }
            }
        }
        
        private void SBXInfoClick(object sender, RoutedEventArgs e) {
            // Ignored while controls are being loaded; a sender that matches no info button
            // returns without a dialog.
            if (this.bUpdateUI) {
                return;
            }
            SBXInfoDialog.SBXInfoIndex eInfoIndex;
            if ((sender == this.btnTHXSurroundInfo)) {
                eInfoIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_Surround;
            }
            else {
                if ((sender == this.btnTHXCrystalizerInfo)) {
                    eInfoIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_Crystalizer;
                }
                else {
                    if ((sender == this.btnTHXBassInfo)) {
                        eInfoIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_Bass;
                    }
                    else {
                        if ((sender == this.btnTHXSmartVolInfo)) {
                            eInfoIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_SmartVolume;
                        }
                        else {
                            if ((sender == this.btnTHXDialogPlusInfo)) {
                                eInfoIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_DialogPlus;
                            }
                            else {
                                return;
                            }
                        }
                    }
                }
            }
            // Bit mask of the visible groups passed to the dialog: 1 surround, 2 crystalizer, 4
            // bass, 8 smart volume, 16 dialog plus. For example, with surround and bass visible it
            // is 1 | 4 = 5.
            int iVisiableControl = 0;
            if ((this.gridTHXSurround.Visibility == Visibility.Visible)) {
                iVisiableControl |= 1;
            }
            if ((this.gridTHXCrystalizer.Visibility == Visibility.Visible)) {
                iVisiableControl |= 2;
            }
            if ((this.gridTHXBass.Visibility == Visibility.Visible)) {
                iVisiableControl |= 4;
            }
            if ((this.gridTHXSmartVolume.Visibility == Visibility.Visible)) {
                iVisiableControl |= 8;
            }
            if ((this.gridTHXDialogPlus.Visibility == Visibility.Visible)) {
                iVisiableControl |= 16;
            }
            try {
                SBXInfoDialog winSBXInfo = new SBXInfoDialog();
                // The dialog is owned by the main window and placed at the page position converted
                // to screen coordinates. Exceptions while creating or showing it are caught and
                // dropped.
                Point relPos = Application.Current.MainWindow.TranslatePoint(WindowUtil.GetPagePosition(), Application.Current.MainWindow);
                relPos.X += Application.Current.MainWindow.Left;
                relPos.Y += Application.Current.MainWindow.Top;
                winSBXInfo.Owner = Application.Current.MainWindow;
                winSBXInfo.Left = relPos.X;
                winSBXInfo.Top = relPos.Y;
                winSBXInfo.ShowDialogWithInfo(eInfoIndex, iVisiableControl);
            }
            catch {
            }
        }
    }
}
