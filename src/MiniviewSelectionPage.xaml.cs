/*
 * Drives a compact selection screen that lists effect buttons, a master on/off toggle and entries
 * for the microphone and profile sub-pages, and swaps a frame between those sub-pages with
 * storyboard animations. Device state comes in through MeltazoUtil: each effect is validated
 * first, and its grid row is collapsed to zero height when it is not supported. For a supported
 * effect, its enable value is copied into a flag on MiniTHXPage and into the button's foreground:
 * the accent brush when on, white when off. RefreshTHXPage handles single-control updates, and
 * InitializeFeatures runs a full pass on Loaded. Clicking an effect stores that effect on
 * MiniTHXPage, navigates the frame to it and refreshes it, and the back handler recolors from
 * those same flags. InitializeMasterOnOff must run before UpdateMasterOnOff does anything, because
 * it sets the flag that gates it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MiniviewSelectionPage.xaml
    /// </summary>
    public partial class MiniviewSelectionPage : System.Windows.Controls.Page
    {
        #region Attached Property

        /// <summary>
        /// Read together with currentId when the mic entry is clicked. When it is true and the mic
        /// page is already the current sub-page, the mic page is refreshed and this flag is reset
        /// to false. It defaults to false.
        /// </summary>
        public static DependencyProperty BackToMainProperty = DependencyProperty.Register("BackToMain", typeof(bool), typeof(MiniviewSelectionPage), new PropertyMetadata(false));
        public static void SetBackToMainProperty(DependencyObject d, bool use) { d.SetValue(BackToMainProperty, use); }
        public static bool GetBackToMainProperty(DependencyObject d) { return (bool)d.GetValue(BackToMainProperty); }

        public static DependencyProperty RefreshMiniSelectPageProperty = DependencyProperty.Register("RefreshMiniSelectPage", typeof(bool), typeof(MiniviewSelectionPage), new PropertyMetadata(false));
        public static void SetRefreshMiniSelectPageProperty(DependencyObject d, bool use) { d.SetValue(RefreshMiniSelectPageProperty, use); }
        public static bool GetRefreshMiniSelectProperty(DependencyObject d) { return (bool)d.GetValue(RefreshMiniSelectPageProperty); }
        
        /// <summary>
        /// Defaults to true. While it stays true, ResetPage does nothing, so a reset only replays
        /// the back animation and rereads device state once this has been set to false.
        /// </summary>
        public static DependencyProperty FirstTimeProperty = DependencyProperty.Register("FirstTime", typeof(bool), typeof(MiniviewSelectionPage), new PropertyMetadata(true));
        public static void SetFirstTimeProperty(DependencyObject d, bool use) { d.SetValue(FirstTimeProperty, use); }
        public static bool GetFirstTimeProperty(DependencyObject d) { return (bool)d.GetValue(FirstTimeProperty); }

        /// <summary>
        /// Context value stored on the page, typed by CTSoundCore._etContext, with the enum member
        /// given in the metadata as its default. Every change is routed to OnContextChanged.
        /// </summary>
        public static DependencyProperty MiniviewContextProperty = DependencyProperty.Register("MiniviewContext", typeof(CTSoundCore._etContext), typeof(MiniviewSelectionPage), new PropertyMetadata(CTSoundCore._etContext.ctxTHXTruStudioPCMusicQuattro, new
            PropertyChangedCallback(OnContextChanged)));
        public static void SetMiniviewContextProperty(DependencyObject d, CTSoundCore._etContext use) { d.SetValue(MiniviewContextProperty, use); }
        public static CTSoundCore._etContext GetMiniviewContextProperty(DependencyObject d) { return (CTSoundCore._etContext)d.GetValue(MiniviewContextProperty); }
        static void OnContextChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
        }
        
        #endregion

        #region Variable
        /// <summary>
        /// Control object passed to the constructor. It writes the master switch through
        /// SetParamBool here and is also handed to the THX and mic sub-pages.
        /// </summary>
        private MeltazoControl malCtrl = null;        
        /// <summary>
        /// Accent color for an active effect button: opaque, with RGB 51, 191, 230. The brush below
        /// is built from it once in the constructor and reused for every button.
        /// </summary>
        private System.Windows.Media.Color selectedButton = System.Windows.Media.Color.FromArgb(255, 51, 191, 230);
        private SolidColorBrush selectedButtonBrush;
        /// <summary>
        /// Sub-pages looked up by the numeric value of a MiniviewFeaturesId in SelectFeaturePage,
        /// so the slot order is what ties each id to a page.
        /// </summary>
        private System.Windows.Controls.Page[] miniviewPageList = null;
        public MiniviewTHXPage MiniTHXPage = null;
        public MiniviewMicSettingPage MiniMicPage = null;
        public MiniviewProfilePage MiniProfilePage = null;
        /// <summary>
        /// Holds the storyboard most recently started. Each animation step looks its resource up
        /// again and overwrites this field.
        /// </summary>
        private Storyboard changePage = null;
        /// <summary>
        /// Id of the sub-page last navigated to. It starts at THX and only SelectFeaturePage
        /// changes it.
        /// </summary>
        private MiniviewFeaturesId currentId = MiniviewFeaturesId.THX;
        /// <summary>
        /// Scratch result of each ValidateFeature call in GetTHXFeatureStatus, reused for every
        /// effect in turn.
        /// </summary>
        private bool boolEnable = false;
        /// <summary>
        /// Set by InitializeMasterOnOff according to whether the master toggle validates. It stays
        /// false until then, which keeps UpdateMasterOnOff from touching the toggle.
        /// </summary>
        private bool boolControlExist = false;
        #endregion

        /// <summary>
        /// Builds the three sub-pages once and keeps them for the page's lifetime, so navigating
        /// back to one shows the same instance with its state. The THX and mic pages get the
        /// control object, and the profile page gets the profile manager.
        /// </summary>
        public MiniviewSelectionPage(MeltazoControl aCtrl, MeltazoProfile profileMng)
        {
            InitializeComponent();

            this.malCtrl = aCtrl;

            selectedButtonBrush = new SolidColorBrush(selectedButton);

            MiniTHXPage = new MiniviewTHXPage(aCtrl);
            MiniProfilePage = new MiniviewProfilePage(profileMng);
            MiniMicPage = new MiniviewMicSettingPage(aCtrl);

            // Slot 0 holds the THX page, 1 the mic page and 2 the profile page. An id whose
            // numeric value falls outside 0 to 2 would throw IndexOutOfRangeException when
            // SelectFeaturePage indexes this array.
            miniviewPageList = new Page[3];
            miniviewPageList[0] = MiniTHXPage;
            miniviewPageList[1] = MiniMicPage;
            miniviewPageList[2] = MiniProfilePage;            
        }

        /// <summary>
        /// Returns the frame to the selection list with the PageToSelectionBackApollo storyboard,
        /// then rereads master and effect state. All of it is skipped while FirstTime is still
        /// true.
        /// </summary>
        public void ResetPage()
        {
            if (!GetFirstTimeProperty(this))
            {
                DefaultToSelect();
                RefreshSelection();
            }
        }

        /// <summary>
        /// Rereads the master toggle and every effect row without validating the master control
        /// again, so it relies on the boolControlExist value left by an earlier
        /// InitializeMasterOnOff.
        /// </summary>
        private void RefreshSelection()
        {
            UpdateMasterOnOff();
            GetTHXFeatureStatus();
        }

        /// <summary>
        /// Handles a change in one device control. The enable and value ids of the same effect
        /// share a branch. The detail page is updated only when MiniTHXPage currently shows that
        /// effect, but the selection button's flag and color are refreshed in every case. For
        /// example, THXBassValue arriving while the detail page shows Surround skips UpdateFeature
        /// but still recolors BtnMiniApSpeaker from the Bass enable value. Unlisted ids fall to
        /// default and change nothing.
        /// </summary>
        public void RefreshTHXPage(MeltazoControlID AID)
        {   switch (AID)
            {
                // The master control is validated again before its value is pushed, so a control
                // that validates only later is picked up here.
                case MeltazoControlID.THXMasterOnOff:
                    InitializeMasterOnOff();
                    UpdateMasterOnOff();
                    break;              
                case MeltazoControlID.THXSurroundEnable:
                case MeltazoControlID.THXSurroundValue:
                    if ((MiniviewTHXSetting)MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.Surround)
                    {
                        MiniTHXPage.UpdateFeature(MeltazoControlID.THXSurroundEnable, MeltazoControlID.THXSurroundValue,
                            THXEffectControl.THXEffectMode.THXEffectSurround);
                    }
                    
                    // The boolean that UpdateFeatureValue returns drives both the stored enabled
                    // flag on MiniTHXPage and the button color below.
                    if (MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXSurroundEnable,BtnMiniApSurround) == true)
                    {
                        MiniviewTHXPage.SetSurroundEnabledProperty(MiniTHXPage, true);
                        ChangedSurroundColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetSurroundEnabledProperty(MiniTHXPage, false);
                        ChangedSurroundColor(false);
                    }
                    break;

                case MeltazoControlID.THXCrystalEnable:
                case MeltazoControlID.THXCrystalValue:
                    if ((MiniviewTHXSetting)MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.Crystalizer)
                    {
                        MiniTHXPage.UpdateFeature(MeltazoControlID.THXCrystalEnable, MeltazoControlID.THXCrystalValue,
                            THXEffectControl.THXEffectMode.THXEffectCrystalizer);
                    }
                    
                    if (MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXCrystalEnable,BtnMiniApCrystalizer) == true)
                    {
                        MiniviewTHXPage.SetCrystalizerEnabledProperty(MiniTHXPage, true);
                        ChangedCrystalizerColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetCrystalizerEnabledProperty(MiniTHXPage, false);
                        ChangedCrystalizerColor(false);
                    }
                    break;
                
                case MeltazoControlID.THXBassEnable:
                case MeltazoControlID.THXBassValue:
                    if ((MiniviewTHXSetting)MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.Bass)
                    {
                        MiniTHXPage.UpdateFeature(MeltazoControlID.THXBassEnable, MeltazoControlID.THXBassValue,
                            THXEffectControl.THXEffectMode.THXEffectBass);
                    }
                    
                    if (MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXBassEnable,BtnMiniApSpeaker) == true)
                    {
                        MiniviewTHXPage.SetBassEnabledProperty(MiniTHXPage, true);
                        ChangedSpeakerColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetBassEnabledProperty(MiniTHXPage, false);
                        ChangedSpeakerColor(false);
                    }
                    break;
                
                case MeltazoControlID.THXDlgPlusEnable:
                case MeltazoControlID.THXDlgPlusValue:
                    if ((MiniviewTHXSetting)MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.DialogPlus)
                    {
                        MiniTHXPage.UpdateFeature(MeltazoControlID.THXDlgPlusEnable, MeltazoControlID.THXDlgPlusValue,
                            THXEffectControl.THXEffectMode.THXEffectDialogPlus);
                    }
                    if (MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXDlgPlusEnable,BtnMiniApDialogPlus) == true)
                    {
                        MiniviewTHXPage.SetDialogPlusEnabledProperty(MiniTHXPage, true);
                        ChangedDialogPlusColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetDialogPlusEnabledProperty(MiniTHXPage, false);
                        ChangedDialogPlusColor(false);
                    }
                    break;

                case MeltazoControlID.THXSmrtVolEnable:
                case MeltazoControlID.THXSmrtVolValue:
                // The mode id takes the same path as the enable and value ids, so a mode change
                // also refreshes the smart volume button and flag.
                case MeltazoControlID.THXSmrtVolMode:
                    if ((MiniviewTHXSetting)MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.SmartVolume)
                    {
                        MiniTHXPage.UpdateFeature(MeltazoControlID.THXSmrtVolEnable, MeltazoControlID.THXSmrtVolValue,
                            THXEffectControl.THXEffectMode.THXEffectSmartVolume);
                    }
                   
                    if (MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXSmrtVolEnable,BtnMiniApSmartVol) == true)
                    {
                        MiniviewTHXPage.SetSmartVolEnabledProperty(MiniTHXPage, true);
                        ChangedSmartVolColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetSmartVolEnabledProperty(MiniTHXPage, false);
                        ChangedSmartVolColor(false);
                    }
                    ChangedSmartVolColor(MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXSmrtVolEnable, BtnMiniApSmartVol));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Records whether the master toggle validates against MeltazoControlID.THXMasterOnOff. The
        /// result gates every later UpdateMasterOnOff.
        /// </summary>
        private void InitializeMasterOnOff()
        {
            boolControlExist = MeltazoUtil.ValidateMiniControl(MeltazoControlID.THXMasterOnOff, BtnMiniApTHXOnOff);
        }

        /// <summary>
        /// Pushes the current master value into the toggle only when the control validated;
        /// otherwise the toggle is left as it is.
        /// </summary>
        private void UpdateMasterOnOff()
        {
            if (boolControlExist) 
            {
                MeltazoUtil.UpdateToggleButtonValue(MeltazoControlID.THXMasterOnOff, BtnMiniApTHXOnOff);
            }            
        }

        /// <summary>
        /// Each Loaded event triggers a full initialization pass, not just the first one.
        /// </summary>
        private void MiniviewSelection_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeFeatures();
        }

        /// <summary>Sets the page up from the bound device: the THX switch, and the rows of the effects it has.</summary>
        public void InitializeFeatures()
        {
            // Validation has to come first, because UpdateMasterOnOff does nothing until
            // boolControlExist is set.
            InitializeMasterOnOff();
            UpdateMasterOnOff();
            GetTHXFeatureStatus();
        }

        /// <summary>
        /// Plays the storyboard keyed PageToSelectionBackApollo. FindResource throws if that key
        /// cannot be resolved from this page or its ancestors.
        /// </summary>
        private void DefaultToSelect()
        {
            changePage = (Storyboard)this.FindResource("PageToSelectionBackApollo");
            changePage.Begin();
        }

        private void GetTHXOnOffStatus()
        {
        }

        /// <summary>
        /// Goes through the five effects in the order Surround, Crystalizer, Bass, DialogPlus,
        /// SmartVol. An unsupported effect gets a zero-height row, which hides it without removing
        /// it. A supported one gets an Auto row, its enable value is stored on MiniTHXPage, and the
        /// button color is then read back from that stored flag. Flags of unsupported effects are
        /// not written here, so they keep their previous value.
        /// </summary>
        private void GetTHXFeatureStatus()
        {   
            boolEnable = MeltazoUtil.ValidateFeature(MeltazoControlID.THXSurroundEnable);

            if (!(boolEnable))
            {
                RowApSurround.Height = new GridLength(0);
            }
            else
            {
                RowApSurround.Height = GridLength.Auto;
                // The color set on the next line is read back from the property just set, so the
                // flag and the button match after this step.
                MiniviewTHXPage.SetSurroundEnabledProperty(MiniTHXPage, MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXSurroundEnable, BtnMiniApSurround));
                ChangedSurroundColor(System.Convert.ToBoolean(MiniviewTHXPage.GetSurroundEnabledProperty(MiniTHXPage)));
            }

            boolEnable = MeltazoUtil.ValidateFeature(MeltazoControlID.THXCrystalEnable);

            if (!(boolEnable))
            {
                RowApCrystalizer.Height = new GridLength(0);
            }
            else
            {
                RowApCrystalizer.Height = GridLength.Auto;
                MiniviewTHXPage.SetCrystalizerEnabledProperty(MiniTHXPage, MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXCrystalEnable, BtnMiniApCrystalizer));
                ChangedCrystalizerColor(System.Convert.ToBoolean(MiniviewTHXPage.GetCrystalizerEnabledProperty(MiniTHXPage)));
            }
            
            boolEnable = MeltazoUtil.ValidateFeature(MeltazoControlID.THXBassEnable);

            if (!(boolEnable))
            {
                RowApSpeaker.Height = new GridLength(0);
            }
            else
            {
                RowApSpeaker.Height = GridLength.Auto;
                MiniviewTHXPage.SetBassEnabledProperty(MiniTHXPage, MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXBassEnable, BtnMiniApSpeaker));
                ChangedSpeakerColor(System.Convert.ToBoolean(MiniviewTHXPage.GetBassEnabledProperty(MiniTHXPage)));
            }
            
            boolEnable = MeltazoUtil.ValidateFeature(MeltazoControlID.THXDlgPlusEnable);

            if (!(boolEnable))
            {
                RowApDialogPlus.Height = new GridLength(0);
            }
            else
            {
                RowApDialogPlus.Height = GridLength.Auto;
                    MiniviewTHXPage.SetDialogPlusEnabledProperty(MiniTHXPage, MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXDlgPlusEnable, BtnMiniApDialogPlus));
                    ChangedDialogPlusColor(System.Convert.ToBoolean(MiniviewTHXPage.GetDialogPlusEnabledProperty(MiniTHXPage)));
            }

            boolEnable = MeltazoUtil.ValidateFeature(MeltazoControlID.THXSmrtVolEnable);

            if (!(boolEnable))
            {
                RowApSmartVol.Height = new GridLength(0);
            }
            else
            {
                RowApSmartVol.Height = GridLength.Auto;
                MiniviewTHXPage.SetSmartVolEnabledProperty(MiniTHXPage, MeltazoUtil.UpdateFeatureValue(MeltazoControlID.THXSmrtVolEnable, BtnMiniApSmartVol));
                ChangedSmartVolColor(System.Convert.ToBoolean(MiniviewTHXPage.GetSmartVolEnabledProperty(MiniTHXPage)));
            }
        }

        /// <summary>
        /// Every effect button follows the same order: set the type, navigate, then refresh.
        /// Setting the type first means MiniTHXPage already holds the new effect when Refresh runs
        /// on it.
        /// </summary>
        private void BtnMiniSurround_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.Surround);
            SelectFeaturePage(MiniviewFeaturesId.THX);

            MiniTHXPage.Refresh();
        }

        private void BtnMiniCrystalizer_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.Crystalizer);
            SelectFeaturePage(MiniviewFeaturesId.THX);

            MiniTHXPage.Refresh();
        }

        private void BtnMiniSpeaker_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.Bass);
            SelectFeaturePage(MiniviewFeaturesId.THX);

            MiniTHXPage.Refresh();
        }

        private void BtnSmartVol_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.SmartVolume);
            SelectFeaturePage(MiniviewFeaturesId.THX);

            MiniTHXPage.Refresh();
        }

        private void BtnMiniDialogPlus_Click(object sender, RoutedEventArgs e)
    {
        MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.DialogPlus);
        SelectFeaturePage(MiniviewFeaturesId.THX);

            MiniTHXPage.Refresh();
        }

        /// <summary>
        /// IsChecked is a nullable bool, so a null state takes the unchecked branch just as false
        /// does.
        /// </summary>
        private void BtnMiniApTHXOnOff_Click(object sender, RoutedEventArgs e)
        {           
            if (BtnMiniApTHXOnOff.IsChecked == true)
            {
                BtnMiniTHXOnOffChecked();
            }
            else
            {
                BtnMiniTHXOnOffUnchecked();
            }
        }

        /// <summary>
        /// Turns the master switch on and restores each effect button's color from its stored
        /// enabled flag, undoing the all-white state left by switching it off.
        /// </summary>
        private void BtnMiniTHXOnOffChecked()
        {
            malCtrl.SetParamBool(MeltazoControlID.THXMasterOnOff, true);

            ChangedSurroundColor(System.Convert.ToBoolean(MiniviewTHXPage.GetSurroundEnabledProperty(MiniTHXPage)));
            ChangedCrystalizerColor(System.Convert.ToBoolean(MiniviewTHXPage.GetCrystalizerEnabledProperty(MiniTHXPage)));
            ChangedSpeakerColor(System.Convert.ToBoolean(MiniviewTHXPage.GetBassEnabledProperty(MiniTHXPage)));
            ChangedSmartVolColor(System.Convert.ToBoolean(MiniviewTHXPage.GetSmartVolEnabledProperty(MiniTHXPage)));
            ChangedDialogPlusColor(System.Convert.ToBoolean(MiniviewTHXPage.GetDialogPlusEnabledProperty(MiniTHXPage)));
        }

        /// <summary>
        /// Turns the master switch off and paints every effect button white. The stored enabled
        /// flags are left unchanged, so switching back on restores the earlier colors.
        /// </summary>
        private void BtnMiniTHXOnOffUnchecked()
        {
            malCtrl.SetParamBool(MeltazoControlID.THXMasterOnOff, false);
            ChangedAllButtonForeground(false);
        }

        private void ChangedTHXFeatureEnable(bool ena)
        {
            BtnMiniApSurround.IsEnabled = ena;
            BtnMiniApCrystalizer.IsEnabled = ena;
            BtnMiniApSpeaker.IsEnabled = ena;
            BtnMiniApDialogPlus.IsEnabled = ena;
            BtnMiniApSmartVol.IsEnabled = ena;
        }

        /// <summary>
        /// When BackToMain is set and the mic page is already the current sub-page, the mic page is
        /// refreshed and the flag cleared before navigating. In every other case the frame just
        /// navigates to the mic page.
        /// </summary>
        private void BtnMiniMic_Click(object sender, RoutedEventArgs e)
        {
            if (GetBackToMainProperty(this) && currentId == MiniviewFeaturesId.MicSetting)
            {
                MiniMicPage.Refresh();

                SetBackToMainProperty(this, false);
            }

            SelectFeaturePage(MiniviewFeaturesId.MicSetting);
        }

        private void BtnMiniProfile_Click(object sender, RoutedEventArgs e)
        {
            SelectFeaturePage(MiniviewFeaturesId.Profile);
        }

    #region BACK BUTTON
        /// <summary>
        /// Records the id, navigates the frame to the matching entry of miniviewPageList, then
        /// starts SelectionToPageApollo. Navigation is requested before the storyboard begins.
        /// </summary>
        private void SelectFeaturePage(MiniviewFeaturesId id)
        {
            currentId = id;
            MiniFeatureFrame.Navigate(miniviewPageList[(int)id]);
            
            changePage = (Storyboard)this.FindResource("SelectionToPageApollo");
            changePage.Begin();
        }

        /// <summary>
        /// Recolors only the button of the effect MiniTHXPage is currently set to, using that
        /// effect's stored enabled flag. A type outside the five listed cases changes nothing.
        /// </summary>
        private void ChangedOneButtonColor()
        {
            switch ((MiniviewTHXSetting)MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage))
            {
                case MiniviewTHXSetting.Surround:
                    ChangedSurroundColor(System.Convert.ToBoolean(MiniviewTHXPage.GetSurroundEnabledProperty(MiniTHXPage)));
                    break;

                case MiniviewTHXSetting.Crystalizer:
                    ChangedCrystalizerColor(System.Convert.ToBoolean(MiniviewTHXPage.GetCrystalizerEnabledProperty(MiniTHXPage)));
                    break;

                case MiniviewTHXSetting.Bass:
                    ChangedSpeakerColor(System.Convert.ToBoolean(MiniviewTHXPage.GetBassEnabledProperty(MiniTHXPage)));
                    break;

                case MiniviewTHXSetting.SmartVolume:
                    ChangedSmartVolColor(System.Convert.ToBoolean(MiniviewTHXPage.GetSmartVolEnabledProperty(MiniTHXPage)));
                    break;

                case MiniviewTHXSetting.DialogPlus:
                    ChangedDialogPlusColor(System.Convert.ToBoolean(MiniviewTHXPage.GetDialogPlusEnabledProperty(MiniTHXPage)));
                    break;
            }
        }
  

        /// <summary>
        /// Paints all five effect buttons with one state. The master-off path calls it with false.
        /// </summary>
        private void ChangedAllButtonForeground(bool active)
        {
            ChangedSurroundColor(active);
            ChangedCrystalizerColor(active);
            ChangedSpeakerColor(active);
            ChangedDialogPlusColor(active);
            ChangedSmartVolColor(active);
        }

        /// <summary>
        /// True gives the accent brush built in the constructor, and false gives Brushes.White.
        /// </summary>
        private void ChangedButtonColor(bool active, System.Windows.Controls.Button changedButton)
        {
            if (active == true)
            {
                changedButton.Foreground = selectedButtonBrush;
            }
            else
            {
                changedButton.Foreground = System.Windows.Media.Brushes.White;
            }
        }

        private void ChangedSurroundColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApSurround);
        }

        private void ChangedCrystalizerColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApCrystalizer);
        }

        private void ChangedSpeakerColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApSpeaker);            
        }

        private void ChangedDialogPlusColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApDialogPlus);
        }

        private void ChangedSmartVolColor(bool active)
        {
            ChangedButtonColor(active,BtnMiniApSmartVol);
        } 

        /// <summary>
        /// Leaving a sub-page: when it was the THX page, the button of the effect just shown is
        /// recolored from its flag before PageToSelectionApollo plays. This storyboard key differs
        /// from the one ResetPage uses.
        /// </summary>
        private void BtnProfileBack_Click(object sender, RoutedEventArgs e)
        {
            if (currentId == MiniviewFeaturesId.THX)
            {
                ChangedOneButtonColor();
            }

            changePage = (Storyboard)this.FindResource("PageToSelectionApollo");
            changePage.Begin();
        }

        #endregion

        #region THX BUTTON ANIMATION
        /// <summary>
        /// Checking the selection toggle plays THXFeatureOpen, and unchecking it plays
        /// THXFeatureClose. Both storyboards are looked up by key on each event.
        /// </summary>
        private void BtnSelectionMiniTHX_Checked(object sender, RoutedEventArgs e)
        {
            changePage = (Storyboard)this.FindResource("THXFeatureOpen");
            changePage.Begin();
        }

        private void BtnSelectionMiniTHX_Unchecked(object sender, RoutedEventArgs e)
        {
            changePage = (Storyboard)this.FindResource("THXFeatureClose");
            changePage.Begin();
        }
        #endregion
    }
}
