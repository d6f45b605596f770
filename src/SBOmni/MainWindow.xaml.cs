/*
 * Runs the application's main window: it binds audio endpoints through MeltazoControl and
 * CTAudioLibrary, shows feature pages in MainFrame, and keeps both in step with device, power,
 * display and volume events. Window_Loaded builds the controller, the audio library, the profile
 * managers and the feature lists. winMain_ContentRendered then calls TryInitializeDevice, which
 * leads to InitializeDevice; that method binds endpoints, loads a theme, fills the feature lists
 * and picks a page. Native callbacks are queued onto the dispatcher thread before they touch
 * state. A device notification either reinitializes at once, starts DeviceTimer, or sets
 * DelayDeviceInit so that ShowApp or a restore from minimized does the work later. Pages are
 * created on first use into MeltazoPageList, and CurrentPageID, CurrentMainButton and
 * CurrentSelectedListBox together record the selected page and navigator item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Name of the registry value whose text "1" means the app should not start with Windows.
        /// CheckDoNotRunAtStartupFromRegistry reads it from the current-user key first and falls
        /// back to the machine-wide app key; SetRunAtStartup writes only the current-user value.
        /// </summary>
        private const String RegKeyDoNotRunAtStartup = "DoNotRunAtStartup";
        /// <summary>
        /// Timeout for WaitForSingleObject in HandleMeltazoCallback; with this value the wait only
        /// returns once the event is signaled.
        /// </summary>
        private const UInt32 INFINITE = 0xFFFFFFFF;
        /// <summary>
        /// Raw handle of this window, captured in Window_Loaded once the window exists;
        /// Screen.FromHandle uses it to find the monitor the window is on.
        /// </summary>
        private IntPtr mainWindowPtr;
        /// <summary>
        /// HwndSource for the same handle; its Handle is passed as the owner to the native about
        /// box and language selector.
        /// </summary>
        private HwndSource mainWindowSrc;
        /// <summary>
        /// Created in Window_Loaded. InitializeDevice, the callback handlers and the page factory
        /// use it without a null check, so they must only run after Window_Loaded.
        /// </summary>
        private MeltazoControl MeltazoCtrl;
        /// <summary>
        /// Holds the playback, active playback and recording endpoint IDs last applied, plus
        /// adapter name and hardware ID. InitializeDevice and SetRecordingEndpointID compare new
        /// IDs against these to decide whether anything must be rebound.
        /// </summary>
        private CTAudioLibrary CTAudLib;
        /// <summary>
        /// Theme dictionary currently merged into the application resources; null until LoadTheme
        /// first succeeds.
        /// </summary>
        private ResourceDictionary CurrentSkin = null;
        /// <summary>
        /// Created only when the UI is not generation 2, while the two hardware profile managers
        /// below are created only for generation 2; every use checks for null so that either layout
        /// works.
        /// </summary>
        private MeltazoProfile ProfileMgr = null;
        private MeltazoHWProfile SpkHWProfileMgr = null;
        private MeltazoHWProfile MicHWProfileMgr = null;
        /// <summary>
        /// Generation-1 list of all features. The speaker, microphone and device lists below exist
        /// only for generation 2. All four are objects taken from ObjectDataProvider resources in
        /// Window_Loaded, not constructed here.
        /// </summary>
        private MeltazoFeaturesList MeltazoFtList = null;
        private MeltazoFeaturesList MeltazoSpkFtList = null;
        private MeltazoFeaturesList MeltazoMicFtList = null;
        private MeltazoFeaturesList MeltazoDeviceFtList = null;
        /// <summary>
        /// Filled with the speaker and microphone settings buttons only for generation 2, so every
        /// loop over it does nothing for generation 1.
        /// </summary>
        private List<CTProfileButton> MeltazoMainButtonList = new List<CTProfileButton>();
        private EncoderManager EncoderMgr;
        /// <summary>
        /// Cache of feature pages indexed by (int)MeltazoFeaturesID and sized to
        /// MeltazoFeaturesList.TotalMeltazoFeaturesPage, so every feature ID used as an index must
        /// be below that count.
        /// </summary>
        private Page[] MeltazoPageList;
        /// <summary>
        /// Bounds of the monitor last recorded for this window; SystemEvents_DisplaySettingsChanged
        /// compares new bounds against it.
        /// </summary>
        private System.Drawing.Rectangle ScreenRect;
        /// <summary>
        /// Single-shot delay before device reinitialization: HandleAudLibDeviceNotifyCallback stops
        /// and restarts it on each qualifying event, so a burst of notifications ends in one
        /// TryInitializeDevice call once the interval passes without another event.
        /// </summary>
        private DispatcherTimer DeviceTimer;
        /// <summary>
        /// These callback delegates are kept in fields so that they remain referenced for as long
        /// as they are registered with the audio library or handed to pages.
        /// </summary>
        private AudioLibMasterVolumeCallbackHandle AudLibMasterVolumeCallback;
        public AudioLibDeviceNotifyCallbackHandle AudLibDeviceNotifyCallback;
        private RecordingEndpointChangedNotify RecordingEndpointChangedProc;
        /// <summary>
        /// Raised by BroadcastActivePlaybackEndpointChanged; SpeakerHeadphonePage subscribes once,
        /// when GetMeltazoPage first creates it.
        /// </summary>
        private ActivePlaybackEndpointChangedNotify ActivePlaybackEndpointChanged;
        /// <summary>
        /// Only one of these two mini-view pages is created in Window_Loaded, chosen by product ID;
        /// the other stays null.
        /// </summary>
        public MiniviewSelectionPage MiniSelectionPage;
        public ApolloEightPage aplEightPage;

        /// <summary>
        /// The feature list box whose item is currently selected; null when the selection is on a
        /// main button or the product page.
        /// </summary>
        ListBox CurrentSelectedListBox = null;
        CTProfileButton CurrentMainButton = null;
        /// <summary>
        /// ID of the page shown or being shown in MainFrame. ResetMeltazoPages passes "is current"
        /// to each page by comparing with this value.
        /// </summary>
        MeltazoFeaturesID CurrentPageID = MeltazoFeaturesID.THXTruStudioPro;
        /// <summary>
        /// When false, AnimateToMeltazoPage navigates directly. IsPageAnimating is set only while
        /// the hide storyboard runs and is consumed by FrameContentRendered.
        /// </summary>
        Boolean IsPageAnimated = true;
        Boolean IsPageAnimating = false;

        /// <summary>
        /// Set once InitializeDevice gets past its endpoint checks and cleared by ResetDeviceInfo;
        /// when it is false, ShowApp retries device initialization.
        /// </summary>
        Boolean HasInitialized = false;
        /// <summary>
        /// When false, closing the window hides it instead. Window_Loaded sets it from the ini file
        /// and AppExit forces it to true.
        /// </summary>
        Boolean CanCloseApp = true;

        /// <summary>
        /// Set when a device change arrives while the window is minimized or hidden; ShowApp and
        /// OnWindowStateChanged then run the deferred initialization.
        /// </summary>
        Boolean DelayDeviceInit = false;
        /// <summary>
        /// Asks the next deferred initialization to rebind endpoints even if their IDs are
        /// unchanged; TryInitializeDevice clears it when it uses it.
        /// </summary>
        Boolean ForceInitDevice = false;

        /// <summary>
        /// Set by Window_LocationChanged when the window moves onto another monitor;
        /// SystemEvents_DisplaySettingsChanged consumes and clears it.
        /// </summary>
        Boolean ScreenDeviceChanged = false;
        /// <summary>
        /// Number of monitors; Window_LocationChanged only tracks monitor changes when there is
        /// more than one.
        /// </summary>
        int ScreenCount = 1;
        string ScreenDeviceName = "";

        /// <summary>
        /// Both flags record events that arrived while the window was hidden; ShowApp runs a
        /// minimize-and-restore sequence when either is set, then clears both.
        /// </summary>
        Boolean PowerModeResumeWhenInSystray = false;
        Boolean DisplaySettingsHasChanged = false;

        /// <summary>
        /// Time of the last resume from suspend. It stays MinValue until a resume happens, so the
        /// 30-second check in HandleAudLibDeviceNotifyCallback never applies before the first
        /// resume.
        /// </summary>
        DateTime PowerModeResumeTime = DateTime.MinValue;

        /// <summary>
        /// Allows only one software-update check, on the first activation of the window.
        /// </summary>
        Boolean CheckSoftwareUpdate = true;
        /// <summary>
        /// True while code pushes values into the volume sliders, so that
        /// sldrMasterVolume_ValueChanged does not write those same values back to Windows.
        /// </summary>
        Boolean bUpdateUI = false;

        /// <summary>
        /// True while PromptToSelectDevice shows its message box. It prevents a second prompt, and
        /// it makes ShowApp only activate the window.
        /// </summary>
        Boolean bWaitingForUserResponse = false;
        /// <summary>
        /// Delegate type used to queue master-volume callbacks onto the dispatcher thread.
        /// </summary>
        delegate void AudioLibMasterVolumeCallbackFunction(Double AVolume, Boolean AMute);
        
        /// <summary>
        /// Auto-reset event created in Window_Loaded in the signaled state. HandleMeltazoCallback
        /// waits on it before its work and signals it afterwards, so each callback's handling
        /// finishes before the next one begins.
        /// </summary>
        IntPtr MalCallbackObjectHandle = IntPtr.Zero;

        /// <summary>
        /// Win32 event functions used to create, wait on and signal the callback event above.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, ExactSpelling = true)]
        internal static extern UInt32 WaitForSingleObject(IntPtr handle, UInt32 milliseconds);

        [DllImport("kernel32.dll")]
        extern static IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("kernel32.dll")]
        extern static bool SetEvent(IntPtr hEvent);

        /// <summary>
        /// Sets up the window's XAML, the Close command, the system power and display handlers, and
        /// the device timer. The timer is not started here; its 2-second interval is the default
        /// that HandleAudLibDeviceNotifyCallback may replace with 10 seconds.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Routes ApplicationCommands.Close to Close, so the command goes through
            // Window_Closing and may only hide the window.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, args) => this.Close()));
            // SystemEvents events are static and hold a reference to this window until
            // Window_Closed removes these handlers.
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            DeviceTimer = new DispatcherTimer();
            DeviceTimer.Tick += new EventHandler(DeviceTimer_Tick);
            DeviceTimer.Interval = new TimeSpan(0, 0, 2);
        }

        /// <summary>
        /// The default theme is required: if LoadTheme fails, for example because the theme DLL is
        /// not found, an error is shown and the application shuts down.
        /// </summary>
        void LoadDefaultTheme()
        {
            if (!LoadTheme(ProductInfo.GetDefaultTheme()))
            {
                MessageBox.Show(MeltazoUtil.GetResourceString("resStrErrMissingComp"), App.AppTitle);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Merges a theme ResourceDictionary into the application resources and returns whether any
        /// theme is loaded afterwards. It returns true at once if the requested theme is already
        /// current. It loads only when the file "SBT" + name + ".dll" exists in the program folder.
        /// If that file is missing, the previous skin stays and the result is true when a previous
        /// skin exists. Example: on the first call with the file missing, CurrentSkin is still
        /// null, so the result is false.
        /// </summary>
        Boolean LoadTheme(String AThemeName)
        {
            Uri ThemeUri;
            String ThemePath;
            // In theme-test mode the dictionary always comes from a fixed file under the program
            // folder, whatever AThemeName is; the DLL check below still uses the name.
            if (MeltazoUtil.IsThemeTest())
            {
                ThemePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Skins\\\\ThemeCustom.xaml");
                ThemeUri = new Uri(ThemePath, UriKind.Absolute);
            }
            else
            {
                // Otherwise the dictionary comes from a relative pack path such as "Theme/Theme" +
                // name + ".xaml".
                ThemePath = "Theme/Theme" + AThemeName + ".xaml";
                ThemeUri = new Uri(ThemePath, UriKind.Relative);
            }

            if (CurrentSkin != null)
            {
                if (CurrentSkin.Source == ThemeUri) return true;
            }

            // The presence of this DLL decides whether the theme may be loaded.
            String DllPath = "SBT" + AThemeName + ".dll";
            DllPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DllPath);
 
            if (File.Exists(DllPath))
            {
                ResourceDictionary ThemeDict = new ResourceDictionary();
                ThemeDict.Source = ThemeUri;
                if (ThemeDict != null)
                {
                    Collection<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
                    // The new dictionary is added before the old one is removed, so the theme's
                    // resource keys never disappear in between. Removing a null CurrentSkin on the
                    // first load removes nothing.
                    merged.Add(ThemeDict);
                    merged.Remove(CurrentSkin);
                    CurrentSkin = ThemeDict;
                }
            }

            return !(CurrentSkin == null);
        }

        /// <summary>
        /// Handles suspend and resume of the system.
        /// </summary>
        void SystemEvents_PowerModeChanged(Object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                // Recorded for the 30-second window that HandleAudLibDeviceNotifyCallback applies
                // to one product after a resume.
                PowerModeResumeTime = DateTime.Now;
                if (this.IsVisible)
                {
                    // Asks again for device control while the window is on screen; the call
                    // refreshes pages and controls only if the permission actually changed.
                    UpdateDeviceControlPermissionState(true);

                    Util.PrintDebug("Power mode resume when visible");
                }
                else
                {
                    // While the window is hidden in the tray, ShowApp does the recovery sequence
                    // when the window is next shown.
                    PowerModeResumeWhenInSystray = true;
                    Util.PrintDebug("Power mode resume when in systray");
                }
            }
            else if (e.Mode == PowerModes.Suspend)
            {
                // Playback in the shared media player is paused before the system sleeps.
                CTSingleMediaPlayerMgr.PauseAllCTMediaPlayers();
            }
        }

        /// <summary>
        /// Reacts to monitor or resolution changes. While the window is visible it forces a
        /// re-layout when the window's monitor changed; while hidden it leaves a flag for ShowApp.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(Object sender, EventArgs e)
        {
            // Kept current so that Window_LocationChanged knows whether more than one monitor
            // exists.
            ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;

            if (this.IsVisible)
            {
                Boolean screenSizeChanged = false;
                // If Window_LocationChanged already flagged a monitor change, the monitor is not
                // looked up again here.
                if (!ScreenDeviceChanged)
                {
                    IntPtr handle = new WindowInteropHelper(this).Handle;
                    System.Windows.Forms.Screen scrn = System.Windows.Forms.Screen.FromHandle(handle);
                    if (scrn.DeviceName != ScreenDeviceName)
                    {
                        ScreenDeviceChanged = true;
                        ScreenDeviceName = scrn.DeviceName;
                    }

                    // A monitor smaller than the last recorded bounds in either dimension counts
                    // as a size change. That value is only logged; the re-layout below depends
                    // only on ScreenDeviceChanged.
                    if (ScreenRect.Width > scrn.Bounds.Width ||
                        ScreenRect.Height > scrn.Bounds.Height)
                    {
                        screenSizeChanged = true;
                    }

                    ScreenRect = scrn.Bounds;
                }

                if (ScreenDeviceChanged)
                {
                    Util.PrintDebug("ScreenDeviceChanged: " + ScreenDeviceChanged.ToString());
                    Util.PrintDebug("ScreenSizeChanged: " + screenSizeChanged.ToString());

                    ScreenDeviceChanged = false;
                    screenSizeChanged = false;
                    
                    // Minimizing and restoring makes the window re-layout on the new monitor. It
                    // is skipped when the window is already minimized.
                    if (this.WindowState != WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Minimized;
                        this.WindowState = WindowState.Normal;
                    }
                }
            }
            else
            {
                Util.PrintDebug("Display settings has changed");
                // The change is handled in ShowApp when the window is next shown.
                DisplaySettingsHasChanged = true;
            }
            
        }

        /// <summary>
        /// Releases resources after the window has really closed, not after a close that was turned
        /// into a hide.
        /// </summary>
        void Window_Closed(Object sender, EventArgs e)
        {
            // A new delegate for the same method and target compares equal to the one added in the
            // constructor, so these lines do remove the static handlers.
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            UnloadAllPages();
            CTSingleMediaPlayerMgr.CloseCTMediaPlayerWindow();
            EncoderMgr.UnregisterEncoderChangeCallback();
            if (CTAudLib != null) CTAudLib.ShutDown();
            if (MeltazoCtrl != null)
            {
                // Gives back device control only if it is currently held, then unbinds every
                // endpoint.
                if (MeltazoCtrl.GetDeviceControlPermitted()) MeltazoCtrl.SetDeviceControlPermissionState(false);
                MeltazoCtrl.ClearAllEndpoints();
            }
        }

        /// <summary>
        /// When the app is set to stay in the tray, stops page activity and media playback, hides
        /// the window and cancels the close. If any step throws before e.Cancel is set, the
        /// exception is swallowed and the close goes ahead.
        /// </summary>
        void Window_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!CanCloseApp)
            {
                try
                {
                    StopCurrentPageActivities();
                    CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();
                    Hide();
                    e.Cancel = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds the controller, audio library, profile managers, feature lists and mini view,
        /// then resets to the no-device state. Device binding is left to winMain_ContentRendered.
        /// </summary>
        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            // The test flags are set first, because LoadTheme, reached through ResetDeviceInfo,
            // and InitializeDevice both read them.
            MeltazoUtil.SetInternalTest();
            MeltazoUtil.SetThemeTest();
            // Tells WindowUtil where MainFrame sits inside this window.
            WindowUtil.SetPagePosition(MainFrame.TranslatePoint(new Point(0, 0), this));

            //*** Initialize product configuration and porperties ***
            ProductInfo.SetApplicationVariables();
            // Must run before the later UI setup: it swaps resource strings and sets which feature
            // grid is visible, and UpdateProductButton branches on that visibility.
            DefineUIGeneration();

            // The handle exists only after the window is loaded, which is why it is taken here and
            // not in the constructor.
            mainWindowPtr = new WindowInteropHelper(this).Handle;
            mainWindowSrc = HwndSource.FromHwnd(mainWindowPtr);

            //*** Main Title ***
            Title = App.AppTitle;
            imgLogo.Style = MeltazoUtil.GetResourceStyle(ProductInfo.GetAppTitleLogoStyleName());
            btnToggleView.Visibility = ProductInfo.CanToggleToMiniView() ? Visibility.Visible : Visibility.Collapsed;

            //*** create MeltazoControl ***            
            MeltazoCtrl = new MeltazoControl();
            // Controller callbacks arrive through OnMeltazoCallback, which queues them onto the
            // dispatcher.
            MeltazoCtrl.MeltazoCallback += new MeltazoCallbackHandler(OnMeltazoCallback);
            // Makes the controller available to MeltazoUtil, whose helpers, such as
            // HasFeaturesPage, are used later here.
            MeltazoUtil.SetMeltazoControl(MeltazoCtrl);

            //*** create CTAudioLibrary ***
            AudLibMasterVolumeCallback = new AudioLibMasterVolumeCallbackHandle(OnAudLibMasterVolumeCallback);
            // The delegates are created and stored in fields before they are registered with the
            // library.
            AudLibDeviceNotifyCallback = new AudioLibDeviceNotifyCallbackHandle(OnAudLibDeviceNotifyCallback);
            RecordingEndpointChangedProc = new RecordingEndpointChangedNotify(OnRecordingEndpointChangedNotify);
            CTAudLib = new CTAudioLibrary();
            CTAudLib.RegisterDeviceNotifyCallback(AudLibDeviceNotifyCallback);
            // The master volume controls are shown only when the library accepts the playback
            // volume callback; otherwise they are hidden unless internal test mode is on.
            if (CTAudLib.RegisterPlaybackMasterVolumeCallback(AudLibMasterVolumeCallback))
            {
                UpdateMasterVolumeControls(true);
            }
            else UpdateMasterVolumeControls(false);

            //*** Create Encoder Manager ***
            EncoderMgr = new EncoderManager();

            //*** create profile manager ***
            if (ProductInfo.IsUIGeneration2())
            {
                // Generation-2 layout: main buttons, speaker and microphone hardware profile
                // managers, and three feature lists. Both profile managers report to the same
                // handler, which tells them apart by sender.
                InitializeMeltazoMainButtonList();

                SpkHWProfileMgr = new MeltazoHWProfile();
                SpkHWProfileMgr.MeltazoHWProfileStatusChanged += new MeltazoHWProfileStatusChangedEventHandler(OnMeltazoHWProfileStatusChanged);

                MicHWProfileMgr = new MeltazoHWProfile();
                MicHWProfileMgr.MeltazoHWProfileStatusChanged += new MeltazoHWProfileStatusChangedEventHandler(OnMeltazoHWProfileStatusChanged);

                // The feature list objects come from ObjectDataProvider resources; setting
                // FeaturesListType tells each shared object which list it is.
                MeltazoSpkFtList = (MeltazoFeaturesList)(((ObjectDataProvider)Application.Current.Resources["MalPlaybackFeatureList"]).Data);
                MeltazoSpkFtList.FeaturesListType = MeltazoFeaturesListType.PlaybackFeaturesList;
                MeltazoSpkFtList.OnHideFeature += new HideFeatureEventHandler(HandleHideFeatureEvent);
                MeltazoSpkFtList.OnShowFeature += new HideFeatureEventHandler(HandleShowFeatureEvent);

                MeltazoMicFtList = (MeltazoFeaturesList)(((ObjectDataProvider)Application.Current.Resources["MalRecordingFeatureList"]).Data);
                MeltazoMicFtList.FeaturesListType = MeltazoFeaturesListType.RecordingFeaturesList;
                MeltazoMicFtList.OnHideFeature += new HideFeatureEventHandler(HandleHideFeatureEvent);
                MeltazoMicFtList.OnShowFeature += new HideFeatureEventHandler(HandleShowFeatureEvent);

                MeltazoDeviceFtList = (MeltazoFeaturesList)(((ObjectDataProvider)Application.Current.Resources["MalDeviceFeatureList"]).Data);
                MeltazoDeviceFtList.FeaturesListType = MeltazoFeaturesListType.DeviceFeaturesList;
                // Generation 2 starts on the product page and generation 1 on the THXTruStudioPro
                // page; ResetToFirstPage later tries to show this page first.
                CurrentPageID = MeltazoFeaturesID.ProductPage;
            }
            else
            {
                CurrentPageID = MeltazoFeaturesID.THXTruStudioPro;

                // Generation 1 uses a single profile manager, which also needs the controller, the
                // audio library and the encoder manager.
                ProfileMgr = new MeltazoProfile(MeltazoCtrl, CTAudLib, EncoderMgr);
                ProfileMgr.MeltazoProfileStatusChanged += new MeltazoProfileStatusChangedEventHandler<MeltazoProfileStatusID>(OnMeltazoProfileStatusChanged);

                MeltazoFtList = (MeltazoFeaturesList)(((ObjectDataProvider)Application.Current.Resources["MalFeatureList"]).Data);
                MeltazoFtList.FeaturesListType = MeltazoFeaturesListType.AllFeaturesList;
            }

            // Slots start null; GetMeltazoPage fills them on demand.
            MeltazoPageList = new Page[MeltazoFeaturesList.TotalMeltazoFeaturesPage];

            // The mini-view contents depend on product ID: the Apollo8 product gets
            // ApolloEightPage and the demo grid; the Apollo18 product gets MiniviewSelectionPage
            // with the controller's current mode; any other product gets neither.
            if (ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8)
            {
                OpenApolloEight();
                aplEightPage = new ApolloEightPage(MeltazoCtrl);
                MiniSelectionFrame.Navigate(aplEightPage);
                gridDemo.Visibility = Visibility.Visible;
            }
            else if(ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo18)
            {
                OpenNormalMiniview();
                MiniSelectionPage = new MiniviewSelectionPage(MeltazoCtrl, ProfileMgr);
                MiniSelectionFrame.Navigate(MiniSelectionPage);
                MiniviewSelectionPage.SetMiniviewContextProperty(MiniSelectionPage, MeltazoCtrl.GetCurrentModeID());
                gridDemo.Visibility = Visibility.Collapsed;
            }
            else    
                gridDemo.Visibility = Visibility.Collapsed;

            ImgBrand.Source = ProductInfo.GetMiniViewLogo();
        
            //*** run at startup ***
            miRunAtStartup.Header = MeltazoUtil.GetMenuTextRunAtStartup();
            // The main and mini menus share the same startup text and check state.
            miRunAtStartupMini.Header = miRunAtStartup.Header;
            miRunAtStartup.IsChecked = GetRunAtStartup();
            miRunAtStartupMini.IsChecked = miRunAtStartup.IsChecked;

            // The options and software update menu items are hidden in both menus.
            miOptions.Visibility = Visibility.Collapsed;
            //*** software update ***
            miUpdate.Visibility = Visibility.Collapsed;
            miUpdateMini.Visibility = Visibility.Collapsed;

            //*** about ***
            miAbout.Header = String.Format(GetResourceString("resStrAbtAppTitle"), App.AppTitle);
            miAboutMini.Header = miAbout.Header;

            // Chooses whether the app opens in the mini view or the full view.
            if (ProductInfo.StartAppWithMiniView())
            {
                this.gridMainWin.Visibility = Visibility.Collapsed;
                this.gridMiniWin.Visibility = Visibility.Visible;
            }
            else
            {
                this.gridMainWin.Visibility = Visibility.Visible;
                this.gridMiniWin.Visibility = Visibility.Collapsed;
            }

            // Only an ini value of exactly 1 lets the close button end the app; a missing file,
            // empty value or unparsable value gives -1, so the window hides instead.
            CanCloseApp = GetDoNotRunAtSystemTrayWhenCloseFromIni() == 1;

            CTSingleMediaPlayerMgr.CreateCTMediaPlayerWindow(this);

            // Starts in the no-device state: default theme, controls disabled, no page shown.
            ResetDeviceInfo();

            // Records the monitor count, monitor name and monitor bounds as the baseline for the
            // display and location handlers.
            ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;
            System.Windows.Forms.Screen scrn = System.Windows.Forms.Screen.FromHandle(mainWindowPtr);
            ScreenDeviceName = scrn.DeviceName;
            ScreenRect = scrn.Bounds;

            IntPtr lpEvtAttributes = IntPtr.Zero;
            bool   bManualReset = false;   //auto reset 
            bool   bInitialState = true;    
            String callbackObjectName = "Callback " + ProductInfo.GetAppGUID();
            // Auto-reset event in the signaled state, named with the app GUID, so that the first
            // callback's wait succeeds at once. A process that creates an event with the same name
            // gets the same event.
            MalCallbackObjectHandle = CreateEvent(lpEvtAttributes, bManualReset, bInitialState, callbackObjectName);

        }

        /// <summary>
        /// Order matters: loops that fall back to "the first visible main button" try the speaker
        /// button before the microphone button.
        /// </summary>
        private void InitializeMeltazoMainButtonList()
        {
            MeltazoMainButtonList.Add(btnSpkSettings);
            MeltazoMainButtonList.Add(btnMicSettings);
        }

        /// <summary>
        /// Copies the application resource NewResName over OriginalResName. If the lookup or cast
        /// throws, an empty string is written instead, and a failure while writing is ignored.
        /// </summary>
        public void ReplaceResourceString(String OriginalResName, String NewResName)
        {
            try
            {
                String NewResString = "";
                try
                {
                    NewResString = (String)Application.Current.Resources[NewResName];
                }
                catch (Exception)
                {
                }

                Application.Current.Resources[OriginalResName] = NewResString;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies product-specific resource strings, builds the feature name list for the UI
        /// generation, and shows one of the two feature grids.
        /// </summary>
        private void DefineUIGeneration()
        {
            // For this branding, four application strings are replaced by their alternatives
            // before any UI reads them.
            if (ProductInfo.ShowXFiBrand())
            {
                ReplaceResourceString("resStrFtTHXTruStudioPro", "resStrFtSBXProStudio");
                ReplaceResourceString("resStrTHXMasterOnOffToolTip", "resStrSBXMasterOnOffToolTip");
                ReplaceResourceString("resStrTHXAudioSettings", "resStrSBXAudioSettings");
                ReplaceResourceString("resStrModeTruStudio", "resStrModeProStudio");

                // replace static resources
                try
                {
                    // The window's own resources are updated too, because a key defined in
                    // this.Resources hides the application-level key of the same name for lookups
                    // from this window.
                    this.Resources["resStrModeTruStudio"] = this.Resources["resStrModeProStudio"];
                }
                catch (Exception) { }
            }

            // The argument is true for generation 1, so the name list matches the layout chosen
            // below.
            MeltazoFeaturesNameList.InitializeFeatureNameList(!ProductInfo.IsUIGeneration2());
            if (ProductInfo.IsUIGeneration2())
            {
                btnMixer.Visibility = Visibility.Collapsed;
                btnAdvSettings.Visibility = Visibility.Collapsed;
                gridFeatureV2.Visibility = Visibility.Visible;
                gridFeatureV1.Visibility = Visibility.Collapsed;
                imgVolumeBkgnd.Visibility = Visibility.Visible;
            }
            else
            {
                gridFeatureV1.Visibility = Visibility.Visible;
                gridFeatureV2.Visibility = Visibility.Collapsed;
                imgVolumeBkgnd.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Called by MicLineInPage when the user picks another recording endpoint. It rebinds the
        /// recording side only; nothing else happens unless binding succeeds and the ID really
        /// changed.
        /// </summary>
        private void OnRecordingEndpointChangedNotify(String ARecEndpointID)
        {
            // Taken before SetRecordingEndpointID, which overwrites CTAudLib.RecordingEndpointID.
            String PrevEndpoint = CTAudLib.RecordingEndpointID;
            String RecCLSID = "";
            // An empty ID leaves the CLSID empty; SetRecordingEndpointID then unbinds the old
            // endpoint and returns Unknown, so the steps below are skipped.
            if (ARecEndpointID != "") RecCLSID = MalLgcyLib.GetMeltazoCLSID(ARecEndpointID);

            if (SetRecordingEndpointID(RecCLSID, ARecEndpointID, false) == MalCtrlInitResult.Success)
            {
                if (PrevEndpoint != ARecEndpointID)
                {
                    // Passes the new capture endpoint to the legacy library together with this
                    // app's ID.
                    MeltazoLegacy.CSCTSetAudioEndpoint(ARecEndpointID, MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, App.AppID);

                    if (ProductInfo.IsUIGeneration2())
                    {
                        // In generation 2 the microphone profiles are rebuilt for the new
                        // endpoint, and every microphone feature page plus the microphone profile
                        // page is reset.
                        if (MicHWProfileMgr != null) MicHWProfileMgr.InitializeProfileList(MeltazoCtrl.GetCurrentRecordingSoundcoreObject());

                        if (MeltazoMicFtList != null)
                        {
                            ResetMeltazoPages(MeltazoMicFtList.FeaturesList);
                        }

                        ResetMeltazoPages(MeltazoFeaturesID.HWMicProfile);
                    }
                    else
                    {
                        // In generation 1 only the microphone and line-in page depends on the
                        // recording endpoint.
                        ResetMeltazoPages(MeltazoFeaturesID.MicLineIn);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps InitializeDevice for event-driven callers. ForceInitDevice is used and cleared
        /// only when ACheckForceInitDevice is true.
        /// </summary>
        void TryInitializeDevice(Boolean AForcePrompt, Boolean ACheckForceInitDevice)
        {
            try
            {
                if (ACheckForceInitDevice && ForceInitDevice)
                {
                    ForceInitDevice = false;
                    InitializeDevice(AForcePrompt, true);
                }
                else InitializeDevice(AForcePrompt, false);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message, App.AppTitle);
                ResetDeviceInfo();
            }
        }

        /// <summary>
        /// On a restore to normal size, shows the media player window again and runs any device
        /// initialization deferred while the window was minimized.
        /// </summary>
        private void OnWindowStateChanged(Object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                CTMediaPlayerWindow mediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
                if (mediaPlayerWindow != null && mediaPlayerWindow.IsPlayerActive)
                {
                    // SetWindowSizeToZero is called with true here and with false in
                    // btnMinimize_Click; the player window is only touched when a player is
                    // active.
                    mediaPlayerWindow.SetWindowSizeToZero(true);
                }

                // The deferred initialization also uses ForceInitDevice if a USB removal set it.
                if (DelayDeviceInit) TryInitializeDevice(true, true);
            }
        }

        /// <summary>
        /// Reads the last endpoints chosen for this app, binds the playback and recording endpoints
        /// that changed, or all of them when AForceInitDevice is true, and then rebuilds theme,
        /// profiles, feature lists and pages. It returns false when no usable endpoint is found and
        /// true otherwise, including the early return when nothing changed.
        /// </summary>
        public Boolean InitializeDevice(Boolean AForcePrompt, Boolean AForceInitDevice)
        {
            // Whatever the outcome, an initialization has now run, so the deferred request is
            // cleared.
            DelayDeviceInit = false;

            String PlaybackEndptID = "";
            String ActivePlaybackEndptID = "";
            String RecordingEndptID = "";
            String AdapterName = "";

            // The active playback ID is filled only in adapter-centric mode; otherwise it stays
            // empty.
            Boolean GetEndpointsResult = GetLastEndpointID(ref PlaybackEndptID, 
                                                            ref ActivePlaybackEndptID,
                                                            ref RecordingEndptID,
                                                            ref AdapterName);

            // When no endpoint is found, internal test mode carries on with the literal playback
            // ID "test"; otherwise the window is reset and the user may be prompted.
            if (!GetEndpointsResult)        // not found
            {
                if (MeltazoUtil.IsInternalTest())
                {
                    PlaybackEndptID = "test";
                }
                else
                {
                    Util.PrintDebug("Error: Invalid Endpoint ID");
                    // The prompt appears when forced or when the failing IDs differ from those
                    // stored last time. Because the failing IDs are stored next, a repeat failure
                    // with the same IDs and AForcePrompt false stays silent.
                    Boolean Prompt = AForcePrompt || (PlaybackEndptID != CTAudLib.PlaybackEndpointID || RecordingEndptID != CTAudLib.RecordingEndpointID);

                    CTAudLib.PlaybackEndpointID = PlaybackEndptID;
                    CTAudLib.ActivePlaybackEndpointID = ActivePlaybackEndptID;
                    CTAudLib.RecordingEndpointID = RecordingEndptID;
                    ResetDeviceInfo();

                    if (Prompt) PromptToSelectDevice();
                    return false;
                }
            }

            String PlaybackCLSID = "";
            // An endpoint ID maps to a CLSID only when non-empty. An empty recording ID is
            // allowed: it just leaves recording unbound.
            if (PlaybackEndptID != "") PlaybackCLSID = MalLgcyLib.GetMeltazoCLSID(PlaybackEndptID);
            String RecordingCLSID = "";
            if (RecordingEndptID != "") RecordingCLSID = MalLgcyLib.GetMeltazoCLSID(RecordingEndptID);

            // A playback CLSID is required, except in internal test mode.
            if ((PlaybackCLSID == "") && (!MeltazoUtil.IsInternalTest()))       // clsid error
            {
                Util.PrintDebug("Error: Invalid Playback CLSID");
                Boolean Prompt = AForcePrompt || (PlaybackEndptID != CTAudLib.PlaybackEndpointID || RecordingEndptID != CTAudLib.RecordingEndpointID);

                CTAudLib.PlaybackEndpointID = PlaybackEndptID;
                CTAudLib.ActivePlaybackEndpointID = ActivePlaybackEndptID;
                CTAudLib.RecordingEndpointID = RecordingEndptID;
                ResetDeviceInfo();

                if (Prompt) PromptToSelectDevice();
                return false;
            }
            
            //*** same endpoints ***
            if ((PlaybackEndptID == CTAudLib.PlaybackEndpointID) &&
                 (RecordingEndptID == CTAudLib.RecordingEndpointID))
            {
                if (CTAudLib.ActivePlaybackEndpointID != ActivePlaybackEndptID)
                {
                    CTAudLib.ActivePlaybackEndpointID = ActivePlaybackEndptID;
                    BroadcastActivePlaybackEndpointChanged();
                }

                Util.PrintDebug("Same endpoints");
                if(!AForceInitDevice) return true;
                Util.PrintDebug("Force Init Device");
            }

            HasInitialized = true;

            MalCtrlInitResult PlaybackDevInitResult = MalCtrlInitResult.Unknown;
            Boolean isPlaybackDevChanged = false;

            // The playback endpoint is rebound only when its ID changed or when forced. The old ID
            // is removed first, then the new one is bound and selected only if binding succeeds.
            if (CTAudLib.PlaybackEndpointID != PlaybackEndptID || AForceInitDevice)
            {
                MeltazoCtrl.RemovePlaybackEndpoint(CTAudLib.PlaybackEndpointID);
                if (PlaybackCLSID != "" && PlaybackEndptID != "")
                {
                    PlaybackDevInitResult = MeltazoCtrl.BindPlaybackEndpoint(PlaybackCLSID, PlaybackEndptID);
                    if (PlaybackDevInitResult == MalCtrlInitResult.Success) MeltazoCtrl.SelectPlaybackEndpoint(PlaybackEndptID);
                }

                // The IDs are stored even when binding failed or was skipped, so the next call
                // sees them as current.
                CTAudLib.PlaybackEndpointID = PlaybackEndptID;
                CTAudLib.ActivePlaybackEndpointID = ActivePlaybackEndptID;
                isPlaybackDevChanged = true;
            }
            else
                PlaybackDevInitResult = MalCtrlInitResult.Success;

            // Hardware ID is derived from the stored playback endpoint and, with the adapter name,
            // configures the encoder before the theme and product button use it.
            CTAudLib.AdapterName = AdapterName;
            CTAudLib.HardwareID = MalLgcyLib.GetHardwareID(CTAudLib.PlaybackEndpointID);
            EncoderMgr.InitializeEncoder(CTAudLib.AdapterName, CTAudLib.HardwareID);

            // The result is not used further here, but the call rebinds the recording endpoint
            // when its ID changed or when forced.
            MalCtrlInitResult RecordingDevInitResult = SetRecordingEndpointID(RecordingCLSID, RecordingEndptID, AForceInitDevice);

            // The media player follows the active endpoint in dual-endpoint mode and the playback
            // endpoint otherwise.
            UpdateCTMediaPlayerEndpoint();

            // Themes are chosen per hardware ID; if that theme cannot load, LoadDefaultTheme is
            // used, which shuts down if even that fails.
            if (!LoadTheme(MeltazoUtil.GetTheme(CTAudLib.HardwareID))) LoadDefaultTheme();

            // Requests device control and warns the user if it is refused. The permission is read
            // back for EnableDeviceControls below.
            CheckDeviceControlPermissionState();

            // The last profile is loaded for this hardware and endpoint only when playback bound;
            // otherwise empty keys are passed.
            if (ProfileMgr != null)
            {
                if(PlaybackDevInitResult == MalCtrlInitResult.Success)
                    ProfileMgr.LoadLastProfile(CTAudLib.HardwareID, CTAudLib.PlaybackEndpointID);
                else
                    ProfileMgr.LoadLastProfile("", "");
            }

            // Hardware profile lists are rebuilt from the newly selected soundcore objects.
            if (SpkHWProfileMgr != null) SpkHWProfileMgr.InitializeProfileList(MeltazoCtrl.GetCurrentPlaybackSoundcoreObject());
            if (MicHWProfileMgr != null) MicHWProfileMgr.InitializeProfileList(MeltazoCtrl.GetCurrentRecordingSoundcoreObject());

            // A GetContextFail from binding means the device's current mode is not supported,
            // which is reported to the user.
            if (PlaybackDevInitResult == MalCtrlInitResult.GetContextFail)
                MessageBox.Show(MeltazoUtil.GetResourceString("resStrErrUnsupportedDeviceMode"), App.AppTitle);

            // Controls and the window title follow the permission, and the product button shows
            // the new hardware.
            EnableDeviceControls(MeltazoCtrl.GetDeviceControlPermitted());
            UpdateProductButton(CTAudLib.HardwareID);

            //*** Meltazo Features ***
            InitializeMeltazoFeatureControls();
            if (MeltazoFtList != null) MeltazoFtList.InitializeFeatures(Visibility.Visible);
            if (MeltazoSpkFtList != null)
            {
                MeltazoSpkFtList.InitializeFeatures(btnSpkSettings.Visibility == Visibility.Visible ?
                                                        Visibility.Collapsed : Visibility.Visible);
            }
            if (MeltazoMicFtList != null)
            {
                MeltazoMicFtList.InitializeFeatures(btnMicSettings.Visibility == Visibility.Visible ? 
                                                        Visibility.Collapsed : Visibility.Visible);
            }
            if (MeltazoDeviceFtList != null) MeltazoDeviceFtList.InitializeFeatures(Visibility.Visible);

            // Existing pages are reset before a page is chosen.
            ResetMeltazoPages();

            if (ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8)
            {
                if(aplEightPage != null) aplEightPage.InitializeTHXLightFeature();
            }
            else if (MiniSelectionPage != null) MiniSelectionPage.InitializeFeatures();

            // When the playback endpoint changed, the first-page choice is forced back to the
            // product page if that page is available.
            ResetToFirstPage(isPlaybackDevChanged);
            return true;
        }

        /// <summary>
        /// Gets or gives back device control and, only when the permission actually changes,
        /// rebuilds profiles, feature lists and pages. With AReinstate false the permission is
        /// revoked and treated as false.
        /// </summary>
        private void UpdateDeviceControlPermissionState(Boolean AReinstate)
        {
            Boolean prevPermission = MeltazoCtrl.GetDeviceControlPermitted();
            Boolean hasPermission = false;
            if (AReinstate)
            {
                hasPermission = MeltazoCtrl.SetDeviceControlPermissionState(true);
            }
            else
            {
                MeltazoCtrl.RevokeDeviceControlPermissionState();
            }

            // No change in permission means nothing to refresh. Example: revoking while already
            // revoked returns here.
            if (prevPermission == hasPermission) return;

            if (hasPermission)
            {
                if (SpkHWProfileMgr != null) SpkHWProfileMgr.InitializeProfileList(MeltazoCtrl.GetCurrentPlaybackSoundcoreObject());
                if (MicHWProfileMgr != null) MicHWProfileMgr.InitializeProfileList(MeltazoCtrl.GetCurrentRecordingSoundcoreObject());
            }
            else
            {
                // On losing control, running page activity and media playback are stopped and
                // profile lists are emptied.
                StopCurrentPageActivities();
                CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();

                if (SpkHWProfileMgr != null) SpkHWProfileMgr.InitializeProfileList(null);
                if (MicHWProfileMgr != null) MicHWProfileMgr.InitializeProfileList(null);
            }

            //*** Update Meltazo Features ***
            InitializeMeltazoFeatureControls();
          
            if (MeltazoSpkFtList != null)
            {
                MeltazoSpkFtList.RefreshList(btnSpkSettings.Visibility == Visibility.Visible ?
                                                        Visibility.Collapsed : Visibility.Visible);
                listboxSpkFeatures.Items.Refresh();
            }
            if (MeltazoMicFtList != null)
            {
                MeltazoMicFtList.RefreshList(btnMicSettings.Visibility == Visibility.Visible ?
                                                        Visibility.Collapsed : Visibility.Visible); ;
                listboxMicFeatures.Items.Refresh();
            }
            if (MeltazoDeviceFtList != null)
            {
                MeltazoDeviceFtList.RefreshList(Visibility.Visible);
                listboxDeviceFeatures.Items.Refresh();
            }

            // Pages are reset and a page is reselected without forcing the product page.
            ResetMeltazoPages();
            ResetToFirstPage(false);

            EnableDeviceControls(hasPermission);

            // The user is told about a lost connection only while the window is visible.
            if (hasPermission == false && this.IsVisible)
                MessageBox.Show(String.Format(MeltazoUtil.GetResourceString("resStrErrFailToConnect"), App.AppTitle, CTAudLib.AdapterName), App.AppTitle);
        }

        /// <summary>
        /// Requests device control and shows the connection error with the adapter name when it is
        /// refused.
        /// </summary>
        private void CheckDeviceControlPermissionState()
        {
            if (!MeltazoCtrl.SetDeviceControlPermissionState(true))
                MessageBox.Show(String.Format(MeltazoUtil.GetResourceString("resStrErrFailToConnect"), App.AppTitle, CTAudLib.AdapterName), App.AppTitle);
        }

        /// <summary>
        /// Updates main-button visibility and battery display for the current device;
        /// ResetMeltazoFeatureControls hides both.
        /// </summary>
        void InitializeMeltazoFeatureControls()
        {
            InitializeMainButtonFeatures();
            InitializeBatteryStatus();
        }

        void ResetMeltazoFeatureControls()
        {
            ResetMainButtonFeatures();
            ResetBatteryStatus();
        }

        /// <summary>
        /// Shows the battery control only when battery support exists and the battery range can be
        /// read; the range is set before the first level update.
        /// </summary>
        void InitializeBatteryStatus()
        {
            if (MeltazoUtil.HasBatterySupport())
            {
                stBatteryInfo BatInfo ;
                BatInfo = new stBatteryInfo();

                if (MeltazoCtrl.GetBatteryInfo(MeltazoControlID.BatteryInfo, ref BatInfo))
                {
                    ctrlBattery.MaxBatteryLevel = BatInfo.MaxLevel;
                    ctrlBattery.MinBatteryLevel = BatInfo.MinLevel;
                    ctrlBattery.BatteryLevelStepSize = BatInfo.StepSize;

                    ctrlBattery.Visibility = Visibility.Visible;
                    UpdateBatteryStatus();
                }
                else ctrlBattery.Visibility = Visibility.Collapsed;
            }
            else ctrlBattery.Visibility = Visibility.Collapsed;
        }

        void UpdateBatteryStatus()
        {
            UpdateBatteryStatus(MeltazoControlID.BatteryLevel);
            UpdateBatteryStatus(MeltazoControlID.BatteryStatus);
        }

        /// <summary>
        /// Refreshes one battery property; does nothing while the battery control is hidden. Any
        /// other ID is ignored, so UpdateMeltazoPageFeature can pass every control ID here.
        /// </summary>
        void UpdateBatteryStatus(MeltazoControlID AID)
        {
            if (ctrlBattery.Visibility != Visibility.Visible) return;

            if (AID == MeltazoControlID.BatteryLevel)
            {
                UInt32 Level;
                // A failed read sets the level one below the minimum, so it is outside the valid
                // range.
                if (MeltazoCtrl.GetParamInt(MeltazoControlID.BatteryLevel, out Level))
                    ctrlBattery.BatteryLevel = (int)Level;
                else
                    ctrlBattery.BatteryLevel = ctrlBattery.MinBatteryLevel - 1;
            }
            else if (AID == MeltazoControlID.BatteryStatus)
            {
                UInt32 Status;
                if (MeltazoCtrl.GetParamInt(MeltazoControlID.BatteryStatus, out Status))
                {
                    // Status is a bit field: each flag is true only when its mask bit is set. A
                    // failed read clears both.
                    ctrlBattery.BatteryIsLow = (Status & (UInt32)ctBatteryStatus.BatteryStatus_LowBatt) == (UInt32)ctBatteryStatus.BatteryStatus_LowBatt;
                    ctrlBattery.BatteryIsCharging = (Status & (UInt32)ctBatteryStatus.BatteryStatus_Charging) == (UInt32)ctBatteryStatus.BatteryStatus_Charging;
                }
                else
                {
                    ctrlBattery.BatteryIsLow = false;
                    ctrlBattery.BatteryIsCharging = false;
                }
            }
        }

        void ResetBatteryStatus()
        {
            ctrlBattery.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows each main button only when its feature page is available, using
        /// HasMainButtonFeaturesPage.
        /// </summary>
        void InitializeMainButtonFeatures()
        {
            for (int i = 0; i < MeltazoMainButtonList.Count; i++)
            {
                MeltazoMainButtonList[i].Visibility =
                    HasMainButtonFeaturesPage(MeltazoMainButtonList[i].FeaturesID) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hardware profile buttons need the feature page and more than one profile. Example: a
        /// speaker manager with HWProfileCount 1 hides the button even if the page exists.
        /// </summary>
        Boolean HasMainButtonFeaturesPage(MeltazoFeaturesID AID)
        {
            switch (AID)
            {
                case MeltazoFeaturesID.HWSpkProfile:
                    return MeltazoUtil.HasFeaturesPage(AID) && SpkHWProfileMgr != null && SpkHWProfileMgr.HWProfileCount > 1;
                case MeltazoFeaturesID.HWMicProfile:
                    return MeltazoUtil.HasFeaturesPage(AID) && MicHWProfileMgr != null && MicHWProfileMgr.HWProfileCount > 1;
                default:
                    return MeltazoUtil.HasFeaturesPage(AID);
            }
        }

        /// <summary>
        /// Hides every main button, as in the no-device state.
        /// </summary>
        void ResetMainButtonFeatures()
        {
            for (int i = 0; i < MeltazoMainButtonList.Count; i++)
            {
                MeltazoMainButtonList[i].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Enables or disables every main button together.
        /// </summary>
        void EnableMainButtonFeatures(Boolean AEnable)
        {
            for (int i = 0; i < MeltazoMainButtonList.Count; i++)
            {
                MeltazoMainButtonList[i].IsEnabled = AEnable;
            }
        }

        /// <summary>
        /// Picks the page to show after a device or permission change. Generation 2 tries, in
        /// order: the product page when forced or already current, the current page in the selected
        /// list, the main button for the current page, the product page, the first visible main
        /// button, and the first device feature. If none is available, the frame is left empty.
        /// Generation 1 selects the current page in the feature list, or its first item.
        /// </summary>
        void ResetToFirstPage(Boolean AForceReset)
        {
            if (ProductInfo.IsUIGeneration2())
            {
                // With no navigator entry visible and no device features, there is nothing to
                // show.
                if (btnDeviceInfo.Visibility != Visibility.Visible &&
                    btnSpkSettings.Visibility != Visibility.Visible &&
                    btnMicSettings.Visibility != Visibility.Visible &&
                    btnMixer.Visibility != Visibility.Visible &&
                    btnAdvSettings.Visibility != Visibility.Visible &&
                    this.listboxDeviceFeatures.Items.Count <= 0)
                {
                    MainFrame.Navigate(null);
                    return;
                }

                Boolean IsPageSelected = false;
                // The product page wins when forced, for example after a playback change, or when
                // it is already current.
                if (btnDeviceInfo.Visibility == Visibility.Visible && 
                    (AForceReset || CurrentPageID == MeltazoFeaturesID.ProductPage))
                {
                    IsPageSelected = true;
                    SelectProductPage(true, false);
                }

                if(!IsPageSelected)
                {
                    // The current page stays if it is still an item of the list that was selected.
                    if (CurrentSelectedListBox != null)
                    {
                        for (int i = 0; i < CurrentSelectedListBox.Items.Count; i++)
                        {
                            if (((MeltazoFeaturesObject)CurrentSelectedListBox.Items[i]).ID == CurrentPageID)
                            {
                                IsPageSelected = true;
                                SelectMeltazoPage(CurrentPageID);
                                CurrentSelectedListBox.SelectedIndex = i;
                                break;
                            }
                        }
                    }

                    if (!IsPageSelected)
                    {
                        // Next, a main button whose page is current is reselected if still
                        // visible. The loop stops at the matching button even when it is hidden.
                        for (int i = 0; i < MeltazoMainButtonList.Count; i++)
                        {
                            if (MeltazoMainButtonList[i].FeaturesID == CurrentPageID)
                            {
                                if (MeltazoMainButtonList[i].Visibility == Visibility.Visible)
                                {
                                    SelectMainButton(MeltazoMainButtonList[i], true, false);
                                    IsPageSelected = true;
                                }

                                break;
                            }
                        }
                    
                        if (!IsPageSelected)
                        {
                            if (btnDeviceInfo.Visibility == Visibility.Visible)
                            {
                                IsPageSelected = true;
                                SelectProductPage(true, false);
                            }
                        }

                        if(!IsPageSelected)
                        {
                            // Falls back to the first visible main button in list order, speaker
                            // before microphone.
                            for (int i = 0; i < MeltazoMainButtonList.Count; i++)
                            {
                                if (MeltazoMainButtonList[i].Visibility == Visibility.Visible)
                                {
                                    SelectMainButton(MeltazoMainButtonList[i], true, false);
                                    IsPageSelected = true;
                                    break;
                                }
                            }
                        }

                        if (!IsPageSelected)
                        {
                            // Last fallback: first device feature, with its list item selected to
                            // match.
                            if (this.listboxDeviceFeatures.Items.Count > 0)
                            {
                                SelectMeltazoPage(((MeltazoFeaturesObject)listboxDeviceFeatures.Items[0]).ID);
                                listboxDeviceFeatures.SelectedIndex = 0;
                                IsPageSelected = true;
                            }
                        }

                        if (!IsPageSelected) MainFrame.Navigate(null);
                    }
                }
            }
            else
            {
                // Keeps the current page if it is in the list; otherwise index 0 is used. Example:
                // current ID not in a three-item list selects item 0.
                if (this.listboxFeatures.Items.Count > 0)
                {
                    int SelectedIndex = 0;
                    for (int i = 0; i < listboxFeatures.Items.Count; i++)
                    {
                        if (((MeltazoFeaturesObject)listboxFeatures.Items[i]).ID == CurrentPageID)
                        {
                            SelectedIndex = i;
                            break;
                        }
                    }

                    SelectMeltazoPage(((MeltazoFeaturesObject)listboxFeatures.Items[SelectedIndex]).ID);
                    listboxFeatures.SelectedIndex = SelectedIndex;
                }
            }
        }

        /// <summary>
        /// Rebinds the recording endpoint only when the ID changed or when forced, and stores the
        /// new ID either way. It returns Success when nothing changed, the binding result when
        /// bound, and Unknown when the new ID or CLSID is empty.
        /// </summary>
        MalCtrlInitResult SetRecordingEndpointID(String ACLSID, String AEndpointID, Boolean AForceInitDevice)
        {
            MalCtrlInitResult RecordingDevInitResult = MalCtrlInitResult.Unknown;

            if (CTAudLib.RecordingEndpointID != AEndpointID || AForceInitDevice)
            {
                MeltazoCtrl.RemoveRecordingEndpoint(CTAudLib.RecordingEndpointID);
                if (ACLSID != "" && AEndpointID != "")
                {
                    RecordingDevInitResult = MeltazoCtrl.BindRecordingEndpoint(ACLSID, AEndpointID);
                    if (RecordingDevInitResult == MalCtrlInitResult.Success) MeltazoCtrl.SelectRecordingEndpoint(AEndpointID);
                }

                CTAudLib.RecordingEndpointID = AEndpointID;
            }
            else
                RecordingDevInitResult = MalCtrlInitResult.Success;

            return RecordingDevInitResult;
        }

        /// <summary>
        /// Returns the window to its no-device state: default theme, media stopped, endpoints and
        /// features cleared, empty frame, profiles cleared, controls disabled. LoadDefaultTheme can
        /// shut the app down if the default theme is missing.
        /// </summary>
        void ResetDeviceInfo()
        {
            HasInitialized = false;
            
            LoadDefaultTheme();

            CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();

            if (MeltazoCtrl != null) MeltazoCtrl.ClearAllEndpoints();

            if (MeltazoFtList != null) MeltazoFtList.ClearAllFeatures();
            if (MeltazoSpkFtList != null) MeltazoSpkFtList.ClearAllFeatures();
            if (MeltazoMicFtList != null) MeltazoMicFtList.ClearAllFeatures();
            if (MeltazoDeviceFtList != null) MeltazoDeviceFtList.ClearAllFeatures();
            // Navigating to null clears the frame; cached pages stay in MeltazoPageList.
            MainFrame.Navigate(null);

            if (ProfileMgr != null) ProfileMgr.ClearAllProfiles();
            if (SpkHWProfileMgr != null) SpkHWProfileMgr.InitializeProfileList(null);
            if (MicHWProfileMgr != null) MicHWProfileMgr.InitializeProfileList(null);

            ResetMeltazoFeatureControls();
            UpdateProductButton("");

            EnableDeviceControls(false);
        }

        /// <summary>
        /// Adapter-centric products read the last adapter's endpoints, including the active
        /// playback endpoint. Other products read endpoints directly and leave AActivePlaybackID as
        /// the caller passed it.
        /// </summary>
        Boolean GetLastEndpointID(ref String APlaybackEndptID, ref String AActivePlaybackID, ref String ARecordingEndptID, ref String AAdapterName)
        {
            if ((ProductInfo.IsAdapterCentric())) return MalLgcyLib.GetLastAdapterEndpointID(App.AppID, ref APlaybackEndptID, ref AActivePlaybackID, ref ARecordingEndptID, ref AAdapterName);
            return MalLgcyLib.GetLastEndpointID(App.AppID, ref APlaybackEndptID, ref ARecordingEndptID, ref AAdapterName);
        }

        /// <summary>
        /// Returns only whether a supported device exists; the out values are discarded.
        /// </summary>
        Boolean CheckIfHasSupportedDevice()
        {
            String PlaybackEndptID, RecordingEndptID, DisplayName, AdapterName;
            if ((ProductInfo.IsAdapterCentric())) return MalLgcyLib.GetSupportedAdapterInfo(out AdapterName, out PlaybackEndptID, out RecordingEndptID, out DisplayName);
            return MalLgcyLib.GetSupportedEndpointID(out PlaybackEndptID, out AdapterName);
        }

        /// <summary>
        /// Tells the user the device is unsupported and, when following the Windows default is
        /// allowed and a supported device exists, offers device selection. The flag stops a second
        /// prompt while the modal box runs its nested message loop.
        /// </summary>
        void PromptToSelectDevice()
        {
            if (bWaitingForUserResponse) return;

            bWaitingForUserResponse = true;
            if (ProductInfo.AllowEndpointFollowWindowsDefault() && CheckIfHasSupportedDevice())
            {
                if (MessageBox.Show(this, GetResourceString("resStrErrDeviceNotSup") + " " + GetResourceString("resStrConfirmSelectDevice"),
                    App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) ShowDeviceSelection();
            }
            else MessageBox.Show(this, GetResourceString("resStrErrDeviceNotSup"), App.AppTitle, MessageBoxButton.OK);
            bWaitingForUserResponse = false;
        }

        /// <summary>
        /// Enables or disables all device-dependent controls together and sets the title. The
        /// profile button also needs ProfileMgr to support profiles.
        /// </summary>
        void EnableDeviceControls(Boolean AEnable)
        {
            listboxFeatures.IsEnabled = AEnable;
            listboxSpkFeatures.IsEnabled = AEnable;
            listboxMicFeatures.IsEnabled = AEnable;
            listboxDeviceFeatures.IsEnabled = AEnable;
            gridMain.IsEnabled = AEnable;

            if (ProfileMgr != null) btnProfile.IsEnabled = AEnable && ProfileMgr.ProfileSupported;

            EnableMainButtonFeatures(AEnable);

            miRestore.IsEnabled = AEnable;
            miRestoreMini.IsEnabled = AEnable;

            if (ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8)
            {
                if (aplEightPage != null) aplEightPage.EnableContorls(AEnable);
            }

            if (AEnable && ProductInfo.ShowMainWindowTitle())
            {
                // The title shows the playback endpoint name and, when a recording endpoint is
                // bound, " / " plus its name; it is empty when disabled.
                lblMainTitle.Content = MalLgcyLib.GetEndpointName(CTAudLib.PlaybackEndpointID);
                if (CTAudLib.RecordingEndpointID != "")
                    lblMainTitle.Content = lblMainTitle.Content + " / " + MalLgcyLib.GetEndpointName(CTAudLib.RecordingEndpointID);
            }
            else lblMainTitle.Content = "";
        }

        /// <summary>
        /// Shows and fills the master volume sliders from Windows, or hides them unless in internal
        /// test mode. bUpdateUI suppresses the sliders' change handler so the read values are not
        /// written back.
        /// </summary>
        public void UpdateMasterVolumeControls(Boolean AEnable)
        {
            bUpdateUI = true;

            if (AEnable)
            {
                gridVolume.Visibility = Visibility.Visible;
                this.sldrMasterVolume.VolumeValue = CTAudLib.GetWindowsPlaybackVolume();
                this.SldrMiniMasterVolume.VolumeValue = CTAudLib.GetWindowsPlaybackVolume();

                this.sldrMasterVolume.IsMute = CTAudLib.GetWindowsPlaybackMute();
                this.SldrMiniMasterVolume.IsMute = CTAudLib.GetWindowsPlaybackMute();
            }
            else if(!MeltazoUtil.IsInternalTest()) gridVolume.Visibility = Visibility.Collapsed;

            bUpdateUI = false;
        }

        /// <summary>
        /// Apollo8 mini view: shows the bottom light grid and hides the user profile and volume
        /// grids.
        /// </summary>
        void OpenApolloEight()
        {
            GridUserProfile.Visibility = System.Windows.Visibility.Collapsed;
            GridMiniviewBottomLight.Visibility = System.Windows.Visibility.Visible;
            GridMiniviewVolume.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Other mini views show the user profile and volume grids and hide the bottom light grid.
        /// </summary>
        void OpenNormalMiniview()
        {
            GridUserProfile.Visibility = System.Windows.Visibility.Visible;
            GridMiniviewBottomLight.Visibility = System.Windows.Visibility.Collapsed;
            GridMiniviewVolume.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Reports run-at-startup as enabled only when all of these hold: the do-not-run value is
        /// not "1", the machine Run key has a value for this app ID, its first argument is this
        /// executable's file name, and some argument is exactly "/r". Example: a Run value naming
        /// this exe followed by /r gives true; the same value without /r gives false.
        /// </summary>
        Boolean GetRunAtStartup()
        {
            Boolean bRunAtStartup = false;

            if (CheckDoNotRunAtStartupFromRegistry() != "1")
            {
                String RunRegPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
                String RunValue = Util.GetHKLMRegistryKey(RunRegPath, App.AppID);
                if (RunValue != null && RunValue != "")
                {
                    String[] args = Util.ParseCmdlineStr(RunValue);
                    if (args.Length > 0)
                    {
                        String FilePath = Environment.ProcessPath;
                        String AppFileName = System.IO.Path.GetFileName(FilePath);
                        // File names are compared ignoring case, so folder differences in the
                        // stored path do not matter.
                        if (System.IO.Path.GetFileName(args[0]).ToLower() == AppFileName.ToLower())
                        {
                            foreach (String arg in args)
                            {
                                if (arg == "/r")
                                {
                                    bRunAtStartup = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return bRunAtStartup;
        }

        /// <summary>
        /// The current-user value wins only when it is exactly "1" or "0"; any other value,
        /// including empty, falls back to the machine-wide app value.
        /// </summary>
        public static String CheckDoNotRunAtStartupFromRegistry()
        {
            string DoNotRunAtStartupStr = MeltazoUtil.GetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, "");
            if (DoNotRunAtStartupStr != "1" && DoNotRunAtStartupStr != "0")
            {
                DoNotRunAtStartupStr = MeltazoUtil.GetHKLMAppRegistryKey(RegKeyDoNotRunAtStartup);
            }

            return DoNotRunAtStartupStr;
        }

        /// <summary>
        /// Only the current-user do-not-run value is written; the Run key is not touched, so
        /// enabling has effect only if a matching Run entry already exists.
        /// </summary>
        void SetRunAtStartup(Boolean bEnable)
        {
            if (bEnable) 
                MeltazoUtil.SetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, "0");
            else 
                MeltazoUtil.SetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, "1");
        }

        /// <summary>
        /// Reads DoNotRunAtSystemTrayWhenClose from the Settings section of the program folder's
        /// ini file. It returns -1 when the file is missing or the value is empty or not an
        /// integer.
        /// </summary>
        int GetDoNotRunAtSystemTrayWhenCloseFromIni()
        {
            int DoNotRun = -1;
            String IniFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meltazo.ini");

            if (System.IO.File.Exists(IniFile))
            {
                String DefaultStr = "";
                String ResStr = Util.GetIniFileString(IniFile, "Settings", "DoNotRunAtSystemTrayWhenClose", DefaultStr);
                if (ResStr != "")
                {
                    try
                    {
                        return Convert.ToInt32(ResStr);
                    }
                    catch (Exception)
                    {
                        return DoNotRun;
                    }
                }

                return DoNotRun;
            }

            return DoNotRun;
        }

        /// <summary>
        /// Shows the current profile name in both the main and mini text blocks, with a tooltip
        /// only when the text is trimmed.
        /// </summary>
        void OnMeltazoProfileStatusChanged(MeltazoProfileStatusID AID)
        {
            if (ProfileMgr == null) return;

            switch (AID)
            {
                case MeltazoProfileStatusID.ProfileChanged:
                case MeltazoProfileStatusID.ProfileListChanged:
                    txtProfile.Text = ProfileMgr.GetProfileDisplayName();
                    if (Util.IsTextTrimming(txtProfile)) txtProfile.ToolTip = txtProfile.Text;
                    else txtProfile.ToolTip = null;

                    txtProfileName.Text = txtProfile.Text;
                    if (Util.IsTextTrimming(txtProfileName)) txtProfileName.ToolTip = txtProfileName.Text;
                    else txtProfileName.ToolTip = null;

                    break;
            }
        }

        /// <summary>
        /// Updates the settings button that belongs to the reporting profile manager; events from
        /// any other sender are ignored.
        /// </summary>
        void OnMeltazoHWProfileStatusChanged(Object Sender,
                                                    MeltazoHWProfileStatusID AID,
                                                    Boolean AUpdateProfileDetailNow)
        {
            CTProfileButton profileBtn = null;
            if (Sender == SpkHWProfileMgr)
            {
                profileBtn = this.btnSpkSettings;
            }
            else if (Sender == MicHWProfileMgr)
            {
                profileBtn = this.btnMicSettings;
            }
            else return;


            switch (AID)
            {
                case MeltazoHWProfileStatusID.ProfileNameChanged:
                    profileBtn.ProfileSubTitle = (Sender as MeltazoHWProfile).CurrentHWProfileName;
                    break;
                case MeltazoHWProfileStatusID.ProfileAvatarChanged:
                    profileBtn.ProfileAvatar = (Sender as MeltazoHWProfile).CurrentHWProfileAvatar;
                    break;
                case MeltazoHWProfileStatusID.ProfileSelectedChanged:
                    profileBtn.ProfileSubTitle = (Sender as MeltazoHWProfile).CurrentHWProfileName;
                    profileBtn.ProfileAvatar = (Sender as MeltazoHWProfile).CurrentHWProfileAvatar;
                    break;
            }
        }

        /// <summary>
        /// Forwards the pause request to whichever profile managers exist; the speaker page passes
        /// this method as a callback.
        /// </summary>
        void OnTempPauseProfileUpdate(Boolean AEnable)
        {
            if (ProfileMgr != null) ProfileMgr.PauseUpdateForTHXSurround(AEnable);

            if (SpkHWProfileMgr != null) SpkHWProfileMgr.PauseUpdateForTHXSurround(AEnable);
        }

        /// <summary>
        /// Called by a hardware profile page when editing starts: selects the first feature of the
        /// selected button's list.
        /// </summary>
        void OnHWProfileEdit()
        {
            if (btnSpkSettings.CurrentSelected)
            {
                this.listboxSpkFeatures.SelectedIndex = 0;
            }
            else if (btnMicSettings.CurrentSelected)
            {
                this.listboxMicFeatures.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Called when profile editing closes: returns to the main button whose settings group is
        /// selected, with animation.
        /// </summary>
        void OnHWProfileEditClose()
        {
            if (btnSpkSettings.SettingsSelected)
            {
                SelectMainButton(btnSpkSettings, false, true);
            }
            else if (btnMicSettings.SettingsSelected)
            {
                SelectMainButton(btnMicSettings, false, true);
            }
        }

        private void DragWindow(Object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Second half of a page switch: once the new page has rendered, plays the zoom-fade
        /// storyboard; IsPageAnimating makes this run only for animated switches.
        /// </summary>
        private void FrameContentRendered(Object sender, EventArgs e)
        {
            if (IsPageAnimating)
            {
                IsPageAnimating = false;
                Storyboard ShowStoryboard = (Storyboard)this.Resources["ZoomFadeStoryboard"];
                ShowStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Runs after the old page has been hidden. CurrentPageID already holds the target, so this
        /// navigates to the new page, creating it if needed.
        /// </summary>
        private void HideMainFrameStoryboard_Completed(Object sender, EventArgs e)
        {
            MainFrame.Navigate(GetMeltazoPage(CurrentPageID, false));
        }

        /// <summary>
        /// The navigator stays disabled from AnimateToMeltazoPage until the zoom-fade storyboard
        /// ends, so no second switch can start mid-animation.
        /// </summary>
        private void ZoomFadeStoryboard_Completed(Object sender, EventArgs e)
        {
            EnablePageNavigator(true);
        }

        /// <summary>
        /// Unlike EnableDeviceControls, this touches only the lists and main buttons used to pick
        /// pages.
        /// </summary>
        private void EnablePageNavigator(Boolean AEnable)
        {
            listboxFeatures.IsEnabled = AEnable;
            listboxSpkFeatures.IsEnabled = AEnable;
            listboxMicFeatures.IsEnabled = AEnable;
            listboxDeviceFeatures.IsEnabled = AEnable;
            EnableMainButtonFeatures(AEnable);
        }

        /// <summary>
        /// Looks up a string resource from this window outward; a missing key or a non-string value
        /// gives "".
        /// </summary>
        public String GetResourceString(String ResName)
        {
            String ResString = "";
            try
            {
                ResString = (String)this.FindResource(ResName);
            }
            catch (Exception)
            {
            }

            return ResString;
        }

        /// <summary>
        /// Brings the window back from the tray, running any pending device initialization or
        /// regaining device control first. If a device prompt is open, it only activates the
        /// window.
        /// </summary>
        public void ShowApp()
        {
            if (bWaitingForUserResponse)
            {
                Activate();
                return;
            }

            // Either initializes the device, when initialization was deferred or never completed,
            // or asks again for device control.
            if (DelayDeviceInit || !HasInitialized) TryInitializeDevice(true, true);
            else UpdateDeviceControlPermissionState(true);

            
            if(PowerModeResumeWhenInSystray || DisplaySettingsHasChanged)
            {
                PowerModeResumeWhenInSystray = false;
                DisplaySettingsHasChanged = false;

                // rebounce sequence to solve the UI reset issue
                Util.PrintDebug("Solution for PowerModeResumeWhenInSystray and DisplaySettingsHasChanged");
                // After a resume or display change while hidden, the window is shown through a
                // minimize-and-restore sequence with the taskbar button hidden meanwhile.
                ShowInTaskbar = false;
                WindowState = WindowState.Minimized;
                Show();
                WindowState = WindowState.Normal;
                ShowInTaskbar = true;
                Activate();
            }
            else
            {
                Show();
                // A normal show also restores a minimized window.
                if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
                Activate();
            }
        }

        /// <summary>
        /// Permits the close so Window_Closing does not turn it into a hide.
        /// </summary>
        public void AppExit()
        {
            CanCloseApp = true;
            Close();
        }

        /// <summary>
        /// After a controller context (mode) change, refreshes the generation-1 feature list and
        /// resets pages; nothing happens if the refresh fails.
        /// </summary>
        private void RefreshModeChange()
        {
            if (MeltazoCtrl.RefreshContext())
            {
                if (MeltazoFtList != null) MeltazoFtList.RefreshList(Visibility.Visible);
                listboxFeatures.Items.Refresh();

                ResetMeltazoPages();
            }
        }

        /// <summary>
        /// Re-reads features for whichever current endpoint matches AEndpointID. Playback updates
        /// the speaker button, profile page, speaker list and device list; recording updates the
        /// microphone side. Any other ID is ignored.
        /// </summary>
        private void HandleFeatureRequery(String AEndpointID)
        {
            if (MeltazoCtrl.GetCurrentPlaybackEndpointID() == AEndpointID)
            {
                //*** Meltazo Audio Features ***
                if (MeltazoSpkFtList != null)
                {
                    // The soundcore context is refreshed and control requested again before
                    // visibility is computed from it.
                    MeltazoCtrl.RefreshContext(MeltazoCtrl.GetCurrentPlaybackSoundcoreObject());
                    MeltazoCtrl.SetDeviceControlPermissionState(MeltazoCtrl.GetCurrentPlaybackSoundcoreObject(), true);

                    // The button's visibility must be set before RefreshList, because the list
                    // collapses when the button is visible.
                    btnSpkSettings.Visibility = HasMainButtonFeaturesPage(btnSpkSettings.FeaturesID) ?
                                                    Visibility.Visible : Visibility.Collapsed;
                    // profile
                    ResetMeltazoPages(MeltazoFeaturesID.HWSpkProfile);

                    MeltazoSpkFtList.RefreshList((btnSpkSettings.Visibility == Visibility.Visible)?
                                                   Visibility.Collapsed : Visibility.Visible);
                    listboxSpkFeatures.Items.Refresh();
                    ResetMeltazoPages(MeltazoSpkFtList.FeaturesList);

                    if (MeltazoDeviceFtList != null)
                    {
                        MeltazoDeviceFtList.RefreshList(Visibility.Visible);
                        listboxDeviceFeatures.Items.Refresh();
                        ResetMeltazoPages(MeltazoFeaturesID.AdvanceFeatures);
                    }
                }

                // Battery info is read again for the playback endpoint whether or not the speaker
                // list exists.
                InitializeBatteryStatus();
            }
            else if (MeltazoCtrl.GetCurrentRecordingEndpointID() == AEndpointID)
            {
                //*** Meltazo Audio Features ***
                if (MeltazoMicFtList != null)
                {
                    MeltazoCtrl.RefreshContext(MeltazoCtrl.GetCurrentRecordingSoundcoreObject());
                    MeltazoCtrl.SetDeviceControlPermissionState(MeltazoCtrl.GetCurrentRecordingSoundcoreObject(), true);

                    btnMicSettings.Visibility = HasMainButtonFeaturesPage(btnMicSettings.FeaturesID) ?
                                                    Visibility.Visible : Visibility.Collapsed;
                    // profile
                    ResetMeltazoPages(MeltazoFeaturesID.HWMicProfile);

                    MeltazoMicFtList.RefreshList((btnMicSettings.Visibility == Visibility.Visible)? 
                                                    Visibility.Collapsed : Visibility.Visible);
                    listboxMicFeatures.Items.Refresh();
                    ResetMeltazoPages(MeltazoMicFtList.FeaturesList);
                }
            }
        }

        /// <summary>
        /// Stops background work on the current page for the pages that have it. The nullable
        /// lookup means a page that was never created is not created just to be stopped.
        /// </summary>
        private void StopCurrentPageActivities()
        {
            switch (CurrentPageID)
            {
                case MeltazoFeaturesID.MicLineIn:
                    Page page = GetMeltazoPage(CurrentPageID, true);
                    if (page != null) (page as MicLineInPage).StopActivities();
                    break;
                case MeltazoFeaturesID.SpeakerHeadphone:
                    page = GetMeltazoPage(CurrentPageID, true);
                    if (page != null) (page as SpeakerHeadphonePage).StopActivities();
                    break;
                case MeltazoFeaturesID.THXDemoPage:
                    page = GetMeltazoPage(MeltazoFeaturesID.THXDemoPage, true);
                    if (page != null) (page as THXDemoPage).StopActivities();
                    break;
                case MeltazoFeaturesID.CrystalVoiceDemoPage:
                    page = GetMeltazoPage(MeltazoFeaturesID.CrystalVoiceDemoPage, true);
                    if (page != null) (page as CrystalVoiceDemoPage).StopActivities();
                    break;
                case MeltazoFeaturesID.ScoutMode:
                    break;

            }
        }

        /// <summary>
        /// Unloads every page that has been created; empty slots are skipped.
        /// </summary>
        private void UnloadAllPages()
        {
            for (int i = 0; i < MeltazoPageList.Length; i++)
            {
                Page page = MeltazoPageList[i];
                if (page != null) (page as MeltazoPage).UnloadPage();
            }
        }

        /// <summary>
        /// Resets every created page, telling each whether it is the current page.
        /// </summary>
        private void ResetMeltazoPages()
        {
            for (int i = 0; i < MeltazoPageList.Length; i++)
            {
                Page page = MeltazoPageList[i];
                if(page != null) (page as MeltazoPage).ResetPage(i == (int)CurrentPageID);
            }
        }

        /// <summary>
        /// Resets only the listed pages that already exist.
        /// </summary>
        private void ResetMeltazoPages(MeltazoFeaturesID[] FeaturesIDList)
        {
            for (int i = 0; i < FeaturesIDList.Length; i++)
            {
                Page page = GetMeltazoPage(FeaturesIDList[i], true);
                if (page != null) (page as MeltazoPage).ResetPage(FeaturesIDList[i] == CurrentPageID);
            }
        }

        private void ResetMeltazoPages(MeltazoFeaturesID AFeatureID)
        {
            Page page = GetMeltazoPage(AFeatureID, true);
            if (page != null) (page as MeltazoPage).ResetPage(AFeatureID == CurrentPageID);
        }

        /// <summary>
        /// Sends a control change to every created page together with its group, then refreshes
        /// battery and mini-view controls. The group is the control ID divided by 100 with integer
        /// division; for example an ID of 1203 maps to group 12.
        /// </summary>
        private void UpdateMeltazoPageFeature(MeltazoControlID AID)
        {
            MeltazoGroupID GID = (MeltazoGroupID)((int)AID / 100);
            for (int i = 0; i < MeltazoPageList.Length; i++)
            {
                Page page = MeltazoPageList[i];
                if (page != null) (page as MeltazoPage).UpdateFeature(GID, AID, i == (int)CurrentPageID);
            }

            //*** special control ***
            UpdateBatteryStatus(AID);
            // The mini view refreshes only for the groups it shows; UpdateBatteryStatus above
            // ignores non-battery IDs.
            if (ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8)
            {
                switch (GID)
                {
                    case MeltazoGroupID.THXTruStudioPro:
                    case MeltazoGroupID.SpeakerHeadphone:
                    case MeltazoGroupID.Equalizer:
                        aplEightPage.RefreshApolloEightPage(AID);
                        break;
                }
            }
            else  if(ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo18)
            {
                switch (GID)
                {
                    case MeltazoGroupID.THXTruStudioPro:
                        MiniSelectionPage.RefreshTHXPage(AID);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the cached page for AID. With ANullable true it never creates one and may return
        /// null; with ANullable false it creates the page on first use. IDs without a case below
        /// still return null.
        /// </summary>
        private Page GetMeltazoPage(MeltazoFeaturesID AID, Boolean ANullable)
        {
            if (MeltazoPageList[(int)AID] != null || ANullable) return MeltazoPageList[(int)AID];

            switch (AID)
            {
                case MeltazoFeaturesID.THXTruStudioPro:
                    MeltazoPageList[(int)AID] = new THXTruStudioProPage(MeltazoCtrl);
                    break;
                case MeltazoFeaturesID.MicLineIn:
                    MeltazoPageList[(int)AID] = new MicLineInPage(MeltazoCtrl, CTAudLib, 
                                MicHWProfileMgr, RecordingEndpointChangedProc, OnHWProfileEditClose);
                    break;
                case MeltazoFeaturesID.ScoutMode:
                    MeltazoPageList[(int)AID] = new ScoutModePage(MeltazoCtrl);
                    break;
                case MeltazoFeaturesID.SpeakerHeadphone:
                    SpeakerHeadphonePage SpkPage = new SpeakerHeadphonePage(MeltazoCtrl, CTAudLib, OnTempPauseProfileUpdate);

                    // The speaker page is subscribed at creation; since the page is cached, it is
                    // subscribed only once.
                    ActivePlaybackEndpointChanged += SpkPage.HandleActivePlaybackEndpoint;

                    MeltazoPageList[(int)AID] = SpkPage;
                    break;
                case MeltazoFeaturesID.Cinematic:
                    MeltazoPageList[(int)AID] = new CinematicPage(MeltazoCtrl, EncoderMgr);
                    break;
                case MeltazoFeaturesID.Mixer:
                    MeltazoPageList[(int)AID] = new MixerPage(MeltazoCtrl, CTAudLib);
                    break;
                case MeltazoFeaturesID.Equalizer:
                    MeltazoPageList[(int)AID] = new EqualizerPage(MeltazoCtrl);
                    break;
                case MeltazoFeaturesID.Karaoke:
                    MeltazoPageList[(int)AID] = new KaraokePage(MeltazoCtrl);
                    break;
                case MeltazoFeaturesID.JackSetup:
                    MeltazoPageList[(int)AID] = new JackSetupPage(MeltazoCtrl);
                    break;
                case MeltazoFeaturesID.EAXReverb:
                    MeltazoPageList[(int)AID] = new EAXReverbPage(MeltazoCtrl);
                    break;
                case MeltazoFeaturesID.AdvanceFeatures:
                    MeltazoPageList[(int)AID] = new AdvanceFeaturesPage(MeltazoCtrl, CTAudLib, EncoderMgr);
                    break;
                case MeltazoFeaturesID.SBUpgradePage:
                    MeltazoPageList[(int)AID] = new SBUpgradeDemoPage();
                    break;
                case MeltazoFeaturesID.SBGamingPage:
                    MeltazoPageList[(int)AID] = new SBGamingDemoPage();
                    break;
                case MeltazoFeaturesID.THXDemoPage:
                    MeltazoPageList[(int)AID] = new THXDemoPage(CTAudLib);
                    break;
                case MeltazoFeaturesID.CrystalVoiceDemoPage:
                    MeltazoPageList[(int)AID] = new CrystalVoiceDemoPage(CTAudLib);
                    break;

                case MeltazoFeaturesID.Profile:
                    MeltazoPageList[(int)AID] = new ProfilePage(ProfileMgr);
                    break;
                case MeltazoFeaturesID.HWSpkProfile:
                    MeltazoPageList[(int)AID] = new HWProfilePage(SpkHWProfileMgr, OnHWProfileEdit);
                    break;
                case MeltazoFeaturesID.HWMicProfile:
                    MeltazoPageList[(int)AID] = new HWProfilePage(MicHWProfileMgr, OnHWProfileEdit);
                    break;
                case MeltazoFeaturesID.SBXEqualizer:
                    MeltazoPageList[(int)AID] = new MultiplePage(MeltazoCtrl, SpkHWProfileMgr, OnHWProfileEditClose);
                    break;
                case MeltazoFeaturesID.ProductPage:
                    MeltazoPageList[(int)AID] = new ProductPage(CTAudLib);
                    break;
            }

            return MeltazoPageList[(int)AID];
        }

        /// <summary>
        /// Switches pages immediately, without animation.
        /// </summary>
        private void SelectMeltazoPage(MeltazoFeaturesID AID)
        {
            CurrentPageID = AID;
            MainFrame.Navigate(GetMeltazoPage(CurrentPageID, false));
        }

        /// <summary>
        /// Switches with animation: snapshots the old page into the transition grid, disables the
        /// navigator and starts the hide storyboard; the chain continues in
        /// HideMainFrameStoryboard_Completed. Selecting the current page does nothing.
        /// </summary>
        private void AnimateToMeltazoPage(MeltazoFeaturesID AID)
        {
            if (CurrentPageID == AID) return;

            int IDFrom = (int)CurrentPageID;
            CurrentPageID = AID;

            if (IsPageAnimated)
            {
                IsPageAnimating = true;
                EnablePageNavigator(false);

                // The VisualBrush shows the old page while the frame changes underneath.
                this.gridTransition.Background = new VisualBrush(MeltazoPageList[IDFrom]);
                Storyboard HideStoryboard = (Storyboard)this.Resources["HideMainFrameStoryboard"];
                HideStoryboard.Begin(this);
            }
            else MainFrame.Navigate(GetMeltazoPage(CurrentPageID, false));
        }

        /// <summary>
        /// Generation 1 shows the mode button with the product logo; generation 2 shows the device
        /// info button and enables the resources button. An empty hardware ID hides the button in
        /// both layouts.
        /// </summary>
        public void UpdateProductButton(String AHardwareID)
        {
            if (gridFeatureV1.Visibility == Visibility.Visible)
            {
                this.btnMode.Visibility = (AHardwareID == "") ? Visibility.Collapsed : Visibility.Visible;

                if (btnMode.Visibility == Visibility.Visible)
                {
                    btnMode.IsEnabled = false;

                    imgModeProduct.Source = ProductInfo.GetProductLogo(AHardwareID);
                    // The text title is hidden only when a product logo is found.
                    if (imgModeProduct.Source != null) tblkModeMainTitle.Visibility = Visibility.Collapsed;
                }
            }
            else if(gridFeatureV2.Visibility == Visibility.Visible)
            {
                this.btnDeviceInfo.Visibility = (AHardwareID == "") ? Visibility.Collapsed : Visibility.Visible;

                this.btnResources.IsEnabled = (btnDeviceInfo.Visibility == Visibility.Visible);

                if (btnDeviceInfo.Visibility == Visibility.Collapsed) return;

                btnDeviceInfo.DeviceLogo = ProductInfo.GetDeviceLogo(AHardwareID);
            }
        }

        // used delegate to ensure the meltazo callback can run in main thread
        public delegate void MeltazoCallbackFunction(CTSoundCore._etEventMask AEventMask, MeltazoControlID AID, UInt32 AParam, String AEndpointID);

        /// <summary>
        /// Controller callbacks may arrive off the UI thread; they are queued on the dispatcher and
        /// handled in HandleMeltazoCallback in queue order.
        /// </summary>
        private void OnMeltazoCallback(CTSoundCore._etEventMask AEventMask, MeltazoControlID AID, UInt32 AParam, String AEndpointID)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MeltazoCallbackFunction(HandleMeltazoCallback), AEventMask, AID, AParam, AEndpointID);
        }

        /// <summary>
        /// Dispatches a controller event on the UI thread: hardware status re-reads features,
        /// context status refreshes after a mode change, and value, range or jack changes update
        /// pages and profiles.
        /// </summary>
        private void HandleMeltazoCallback(CTSoundCore._etEventMask AEventMask, MeltazoControlID AID, UInt32 AParam, String AEndpointID)
        {
            // A permission-state event means control was lost; it is handled at once, before the
            // wait.
            if(AID == MeltazoControlID.DeviceControlPermissionState)
            {
                UpdateDeviceControlPermissionState(false);
                return;
            }

            // Every path after this wait reaches SetEvent; a new early return would leave the
            // event unsignaled and the next callback would wait forever.
            WaitForSingleObject(MalCallbackObjectHandle, INFINITE);

            Util.PrintDebug("Start Handle Callback: " + AID.ToString());

            switch (AEventMask)
            {
                // Both hardware profile managers re-query before the window's own feature
                // re-query.
                case CTSoundCore._etEventMask.EvtHardwareStatus:
                    if (SpkHWProfileMgr != null) SpkHWProfileMgr.HandleFeatureRequery(AEndpointID);
                    if (MicHWProfileMgr != null) MicHWProfileMgr.HandleFeatureRequery(AEndpointID);

                    HandleFeatureRequery(AEndpointID);

                    break;

                case CTSoundCore._etEventMask.EvtContextStatus:
                    RefreshModeChange();
                    break;

                case CTSoundCore._etEventMask.EvtValueChanged:
                case CTSoundCore._etEventMask.EvtValueRangeChanged:
                case CTSoundCore._etEventMask.EvtJackStatus:

                    // Events without a valid control ID are ignored. The hardware profiles are
                    // told whether their settings button is not currently selected.
                    if (AID != MeltazoControlID.Invalid)
                    {
                        UpdateMeltazoPageFeature(AID);

                        // update profile
                        if (ProfileMgr != null) ProfileMgr.CheckModified(AID);
                        // handle hw profile
                        if (SpkHWProfileMgr != null) SpkHWProfileMgr.UpdateHWProfile(AID, AParam, AEndpointID, !btnSpkSettings.CurrentSelected);
                        if (MicHWProfileMgr != null) MicHWProfileMgr.UpdateHWProfile(AID, AParam, AEndpointID, !btnMicSettings.CurrentSelected);
                    }
                    break;

                case CTSoundCore._etEventMask.EvtButtonPress:
                    break;
            }

            Util.PrintDebug("Finish Handle Callback: " + AID.ToString());
            
            SetEvent(MalCallbackObjectHandle);
        }

        /// <summary>
        /// Volume callbacks are queued onto the dispatcher like controller callbacks.
        /// </summary>
        private void OnAudLibMasterVolumeCallback(Double AVolume, Boolean AMute)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new AudioLibMasterVolumeCallbackFunction(HandleAudLibMasterVolumeCallback), AVolume, AMute);
        }

        private void OnAudLibDeviceNotifyCallback(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new AudioLibDeviceNotifyCallbackHandle(HandleAudLibDeviceNotifyCallback), ADeviceNotify, AData);
        }

        /// <summary>
        /// Mirrors the Windows volume and mute into both sliders with bUpdateUI set, so the change
        /// is not written back.
        /// </summary>
        private void HandleAudLibMasterVolumeCallback(Double AVolume, Boolean AMute)
        {
            bUpdateUI = true;
            this.sldrMasterVolume.VolumeValue = AVolume;
            this.sldrMasterVolume.IsMute = AMute;

            this.SldrMiniMasterVolume.VolumeValue = AVolume;
            this.SldrMiniMasterVolume.IsMute = AMute;

            Util.PrintDebug("Playback Master Volume Changed: " + AVolume.ToString() + "Is Muted: " + AMute.ToString());
            bUpdateUI = false;
        }

        /// <summary>
        /// Decides, per audio device notification, whether to reinitialize, now or later, and
        /// whether volume, recording default, active playback or source-select features need
        /// updating. Property-value and unknown notifications are ignored.
        /// </summary>
        private void HandleAudLibDeviceNotifyCallback(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            if((ADeviceNotify == MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_PropertyValueChanged) ||
                (ADeviceNotify == MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_Unknown))
                return;

            Boolean needToInitDevice = false;
            Boolean playbackVolChanged = false;
            Boolean recordingDevIDChanged = false;
            Boolean needToCheckDeviceState = false;
            Boolean needToCheckState = false;
            Boolean endptIsAvailable = false;
            String ID = AData.lpcwszAudEndpointID;

            switch (ADeviceNotify)
            {
                // A render default change reinitializes only when it differs from the current
                // playback endpoint and following the Windows default is allowed; the console role
                // also rebinds the volume sliders. A capture change only updates the recording
                // default.
                case MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DefaultDeviceChanged:
                    if (AData.dataflowAudEndpoint == MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        needToInitDevice = (CTAudLib.PlaybackEndpointID != ID && ProductInfo.AllowEndpointFollowWindowsDefault());
                        playbackVolChanged = (AData.roleAudEndpoint == MeltazoLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console);
                    }
                    else
                    {
                        recordingDevIDChanged = true;
                    }
                    needToCheckState = true;
                    Util.PrintDebug("Default Device Changed:" + ID);
                    break;
                // A new device reinitializes when no playback endpoint is bound; other products
                // also reinitialize when no recording endpoint is bound, which card products skip.
                case MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceAdded:
                    if (CTAudLib.PlaybackEndpointID == "") 
                    {
                        needToInitDevice = true;
                    }
                    else if(!ProductInfo.IsMeltazoCardProduct()) 
                    {
                        needToInitDevice = (CTAudLib.RecordingEndpointID == "");
                    }
                    Util.PrintDebug("Device Added:" + ID);
                    break;
                // Removal matters only for the current playback or recording endpoint.
                case MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceRemoved:
                    needToInitDevice = (CTAudLib.PlaybackEndpointID == ID || CTAudLib.RecordingEndpointID == ID);
                    Util.PrintDebug("Device Removed:" + ID);
                    break;
                case MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged:
                    // Card products reinitialize when playback is unbound or its endpoint changed,
                    // and also when the active endpoint changed in dual-endpoint mode. A
                    // NotPresent state for the current endpoint selects the longer timer delay
                    // below.
                    if (ProductInfo.IsMeltazoCardProduct())
                    {
                        needToInitDevice = (CTAudLib.PlaybackEndpointID == "" || CTAudLib.PlaybackEndpointID == ID);
                        if (ProductInfo.SupportDualEndpoint()) needToInitDevice = needToInitDevice || (CTAudLib.ActivePlaybackEndpointID == ID);
                        if(CTAudLib.PlaybackEndpointID == ID || CTAudLib.ActivePlaybackEndpointID == ID)
                        {
                            endptIsAvailable = (AData.stateAudEndpoint == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent);
                            Util.PrintDebug("Current Playback Endpoint State: " + AData.stateAudEndpoint.ToString());
                        }
                    }
                    else
                    {
                        // Other products reinitialize for their own endpoints, or when either
                        // endpoint is unbound and the device became active.
                        needToInitDevice = (CTAudLib.PlaybackEndpointID == ID || CTAudLib.RecordingEndpointID == ID ||
                            ((CTAudLib.PlaybackEndpointID == "" || CTAudLib.RecordingEndpointID == "") && AData.stateAudEndpoint == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active));
                    
                        // For the U2 product within 30 seconds of a resume, a NotPresent state or
                        // an unbound endpoint selects the longer timer delay.
                        if(ProductInfo.GetMeltazoProductID() == MeltazoProductID.U2)
                        {
                            if(needToInitDevice)
                            {
                                if ((DateTime.Now - PowerModeResumeTime).TotalSeconds < 30)
                                {
                                    endptIsAvailable = (AData.stateAudEndpoint == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent || 
                                            (CTAudLib.PlaybackEndpointID == "" || CTAudLib.RecordingEndpointID == ""));
                                }
                                Util.PrintDebug("Current Endpoint State: " + AData.stateAudEndpoint.ToString());
                            }
                        }
                    }
                    needToCheckDeviceState = true;
                    Util.PrintDebug("Device State Changed:" + ID);
                    break;
            }

            // A hidden or minimized window defers the initialization. Card and U2 products use the
            // timer: 10 seconds when the longer delay was selected, else 2. Other products
            // initialize at once without prompting.
            if (needToInitDevice)
            {
                if (this.WindowState == WindowState.Minimized || !this.IsVisible)
                {
                    DelayDeviceInit = true;

                    // For USB products, removal or a state change of the current playback endpoint
                    // forces a full rebind when the deferred initialization runs.
                    if (CTAudLib.PlaybackEndpointID == ID && ProductInfo.IsUSBProduct())
                    {
                        if (ADeviceNotify == MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceRemoved ||
                            ADeviceNotify == MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged)
                        {
                            ForceInitDevice = true;
                        }
                    }
                }
                else
                {
                    if (ProductInfo.IsMeltazoCardProduct() || ProductInfo.GetMeltazoProductID() == MeltazoProductID.U2)
                    {
                        Util.PrintDebug("Device Timer Start:" + DateTime.Now);
                        DeviceTimer.Stop();
                        if (endptIsAvailable) DeviceTimer.Interval = new TimeSpan(0, 0, 10);
                        else DeviceTimer.Interval = new TimeSpan(0, 0, 2);
                        DeviceTimer.Start();
                    }
                    else TryInitializeDevice(false, false);
                }
            }

            // In dual-endpoint mode, an endpoint that appears or disappears may change the active
            // playback endpoint.
            if (ProductInfo.SupportDualEndpoint())
            {
                if (AData.stateAudEndpoint == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent ||
                    AData.stateAudEndpoint == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
                {
                    CheckActivePlaybackEndpoint(ID, AData.stateAudEndpoint);
                }
            }
            

            // Rebinds the volume sliders to the new default only when the library reports an
            // update, and hides them unless the volume is followed.
            if (playbackVolChanged)
            {
                Boolean VolumeFollowed = false;
                if (CTAudLib.UpdateWindowsPlaybackEndptID(ID, ref VolumeFollowed))
                {
                    UpdateMasterVolumeControls(VolumeFollowed);
                }
            }

            if (recordingDevIDChanged)
            {
                if (CTAudLib.UpdateWindowsRecordingEndptID(ID, AData.roleAudEndpoint))
                {
                    UpdateMeltazoPageFeature(MeltazoControlID.MicWindowsDefault);
                }
            }

            // for WinRT source select feature 
            if (ProductInfo.IsCreativeProduct())
            {
                // These products refresh source select when a capture endpoint of the current
                // adapter changes state. Others refresh it for any non-default-change event on an
                // endpoint of the same adapter.
                if (needToCheckDeviceState)
                {
                    // if enpoint belongs to our adapter, update voip_source
                    if (MalLgcyLib.IsEndpointInfo(ID, CTAudLib.AdapterName, MeltazoLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture))
                    {
                        UpdateMeltazoPageFeature(MeltazoControlID.MicVIPSourceSelect);
                    }
                }
            }
            else
            {
                if (!needToCheckState && CheckIfSameAdapterName(ID))
                    UpdateMeltazoPageFeature(MeltazoControlID.MicVIPSourceSelect); 
            }
        }

        /// <summary>
        /// Stops first so the timer fires only once per start, then initializes without prompting.
        /// </summary>
        private void DeviceTimer_Tick(Object sender, EventArgs e)
        {
            DeviceTimer.Stop();
            Util.PrintDebug("Device Timer Execute:" + DateTime.Now);
            TryInitializeDevice(false, false);
        }

        /// <summary>
        /// True when the endpoint belongs to the same adapter as the bound endpoints.
        /// </summary>
        Boolean CheckIfSameAdapterName(String AEndpointID)
        {
            return (CTAudLib.AdapterName == MalLgcyLib.GetEndpointAdapterName(AEndpointID));
        }

        /// <summary>
        /// Recomputes the active playback endpoint after a state change and broadcasts only if it
        /// changed. An active current endpoint becomes active; a disabled one makes the adapter's
        /// active speaker endpoint active. A disabled active endpoint falls back to the playback
        /// endpoint if active, or to "". An active speaker on the same adapter becomes active only
        /// when the playback endpoint is not.
        /// </summary>
        void CheckActivePlaybackEndpoint(String AEndpointID, MeltazoLegacy.CTAUDENDPOINTSTATE AEndpointState)
        {
            String PrevActivePlaybackEndptID = CTAudLib.ActivePlaybackEndpointID;
            if (AEndpointID == CTAudLib.PlaybackEndpointID)     //current endpoint state is changed
            {
                if (AEndpointState == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
                    CTAudLib.ActivePlaybackEndpointID = AEndpointID;
                else  // if current endpoint is disabled or removed
                {
                    // The adapter struct needs its size set before the native call, and is
                    // released after the ID is read.
                    MeltazoLegacy.CTAUDADAPTER AudAdapter = new MeltazoLegacy.CTAUDADAPTER();
                    AudAdapter.dwSize = (UInt32)Marshal.SizeOf(AudAdapter);
                    AudAdapter.lpwszFriendlyName = CTAudLib.AdapterName;
                    CTAudLib.ActivePlaybackEndpointID = MalLgcyLib.GetActiveSpeakerEndpointID(AudAdapter);
                    MeltazoLegacy.CSCTReleaseAudioAdapter(ref AudAdapter);
                }
            }
            else if (AEndpointID == CTAudLib.ActivePlaybackEndpointID)      //active endpoint state is changed
            {
                if (!(AEndpointState == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active))
                {
                    if (MalLgcyLib.IsEndpointActive(CTAudLib.PlaybackEndpointID)) CTAudLib.ActivePlaybackEndpointID = CTAudLib.PlaybackEndpointID;
                    else CTAudLib.ActivePlaybackEndpointID = "";             
                }
            }
            else                                                    // the state of other endpoint of same adapter is changed
            {
                if ((AEndpointState == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active) && 
                    MalLgcyLib.IsEndpointInfo(AEndpointID, CTAudLib.AdapterName, MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker))
                {
                    if (MalLgcyLib.IsEndpointActive(CTAudLib.PlaybackEndpointID)) CTAudLib.ActivePlaybackEndpointID = CTAudLib.PlaybackEndpointID;
                    else CTAudLib.ActivePlaybackEndpointID = AEndpointID;
                }
            }

            // Compared with the value taken on entry, so repeated identical states do not
            // broadcast.
            if (CTAudLib.ActivePlaybackEndpointID != PrevActivePlaybackEndptID)
            {
                BroadcastActivePlaybackEndpointChanged();
            }
        }

        /// <summary>
        /// Updates the media player's endpoint, then notifies subscribed pages.
        /// </summary>
        void BroadcastActivePlaybackEndpointChanged()
        {
            Util.PrintDebug("Active playback endpoint changed to " + CTAudLib.ActivePlaybackEndpointID);
            // update CT MediaPlayer window's endpoint
            UpdateCTMediaPlayerEndpoint();

            // broadcast to all pages
            if (ActivePlaybackEndpointChanged != null) ActivePlaybackEndpointChanged();
        }

        /// <summary>
        /// Keeps the media player window beside this one and, with several monitors, records
        /// whether the window moved onto another monitor for the display settings handler.
        /// </summary>
        private void Window_LocationChanged(Object sender, EventArgs e)
        {
            // move CT MediaPlayer window
            CTMediaPlayerWindow mediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if (mediaPlayerWindow != null && mediaPlayerWindow.Visibility == Visibility.Visible)
                mediaPlayerWindow.UpdatePosition();

            if (ScreenCount > 1)
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                System.Windows.Forms.Screen scrn = System.Windows.Forms.Screen.FromHandle(handle);
                String newDeviceName = scrn.DeviceName;
                if (newDeviceName != ScreenDeviceName)
                {
                    ScreenDeviceChanged = true;
                    ScreenDeviceName = newDeviceName;
                }
                else
                {
                    ScreenDeviceChanged = false;
                }
            }
        }

        /// <summary>
        /// Dual-endpoint products play through the active endpoint, others through the playback
        /// endpoint.
        /// </summary>
        void UpdateCTMediaPlayerEndpoint()
        {
            // update CT MediaPlayer window's endpoint
            CTMediaPlayerWindow mediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if (mediaPlayerWindow != null)
            {
                String EndpointID = (ProductInfo.SupportDualEndpoint()) ?
                                    CTAudLib.ActivePlaybackEndpointID : CTAudLib.PlaybackEndpointID;
                mediaPlayerWindow.SetEndpointID(EndpointID);
            }
        }

        /// <summary>
        /// A single click drags the window; double clicks are not passed to DragMove.
        /// </summary>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(e.ClickCount <= 1) DragWindow(sender, e);
        }

        /// <summary>
        /// Opens the mode popup if it is not already open.
        /// </summary>
        private void btnMode_Click(object sender, RoutedEventArgs e)
        {
            if (!popupModes.IsOpen)
            {
                popupModes.IsOpen = true;
            }
        }

        /// <summary>
        /// The clicked button's Tag holds the target context; a missing or wrong tag is ignored,
        /// and the popup closes either way.
        /// </summary>
        private void btnSelectMode_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                try
                {
                    CTSoundCore._etContext ctContext = (CTSoundCore._etContext)((Button)sender).Tag;
                    MeltazoCtrl.ChangeContext(ctContext, false);
                }
                catch { }
            }
            popupModes.IsOpen = false;
        }

        /// <summary>
        /// Handles a click in any feature list. Only one list keeps a selection, and reselecting
        /// the current page does nothing.
        /// </summary>
        private void listboxFeatures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                ListBox listbox = sender as ListBox;
                // Index -1 comes from programmatic deselection, including the line below clearing
                // the previous list, so it is ignored.
                if (listbox.SelectedIndex == -1) return;

                if (CurrentSelectedListBox != listbox)
                {
                    if (CurrentSelectedListBox != null) CurrentSelectedListBox.SelectedIndex = -1;
                    CurrentSelectedListBox = listbox;
                }

                if (CurrentPageID == ((MeltazoFeaturesObject)listbox.SelectedItem).ID) return;

                btnProfile.IsChecked = false;
                UnselectPageGroup(true, false, true);

                // The speaker or microphone settings group stays marked only while its own list is
                // used.
                btnSpkSettings.SettingsSelected = (sender == listboxSpkFeatures);
                btnMicSettings.SettingsSelected = (sender == listboxMicFeatures);

                AnimateToMeltazoPage(((MeltazoFeaturesObject)listbox.SelectedItem).ID);
            }
        }

        /// <summary>
        /// Makes AMainButton the current button and shows its page with or without animation.
        /// Selecting the current button again reloads its page only when AForceLoadPage is true.
        /// </summary>
        void SelectMainButton(CTProfileButton AMainButton, Boolean AForceLoadPage, Boolean AAnimatePage)
        {
            if (CurrentMainButton == AMainButton)
            {
                if (AForceLoadPage) SelectMeltazoPage(AMainButton.FeaturesID);
                return;
            }

            // Found before the old button is cleared, so HideFeaturesListBox can unmark the
            // previous group.
            CTProfileButton PrevSettingsMainButton = GetSettingsSelectedMainButton();

            if(CurrentMainButton != null) 
            {
                CurrentMainButton.SettingsSelected = false;
                CurrentMainButton.CurrentSelected = false;
            }
            
            CurrentMainButton = AMainButton;
            if (AMainButton != null)
            {

                UnselectPageGroup(false, true, true);
                AMainButton.CurrentSelected = true;
                AMainButton.SettingsSelected = true;

                HideFeaturesListBox(PrevSettingsMainButton);

                if (AAnimatePage) AnimateToMeltazoPage(AMainButton.FeaturesID);
                else SelectMeltazoPage(AMainButton.FeaturesID);
            }
        }

        /// <summary>
        /// Selects the device info button and shows the product page. When it is already selected,
        /// the page reloads only if forced.
        /// </summary>
        void SelectProductPage(Boolean AForceLoadPage, Boolean AAnimatePage)
        {
            if (btnDeviceInfo.CurrentSelected)
            {
                if (AForceLoadPage) SelectMeltazoPage(MeltazoFeaturesID.ProductPage);
                return;
            }

            UnselectPageGroup(true, true, false);
            btnDeviceInfo.CurrentSelected = true;

            if (AAnimatePage) AnimateToMeltazoPage(MeltazoFeaturesID.ProductPage);
            else SelectMeltazoPage(MeltazoFeaturesID.ProductPage);
        }

        /// <summary>
        /// Clears the chosen parts of the navigator selection: main buttons, the selected feature
        /// list and the device info button.
        /// </summary>
        void UnselectPageGroup(Boolean AMainButton, Boolean AFeatureListBox, Boolean ADeviceButton)
        {
            if (AMainButton)
            {
                if (btnSpkSettings.SettingsSelected) 
                {
                    btnSpkSettings.SettingsSelected = false;
                    btnSpkSettings.CurrentSelected = false;
                }
                else if (btnMicSettings.SettingsSelected)
                {
                    btnMicSettings.SettingsSelected = false;
                    btnMicSettings.CurrentSelected = false;
                }
                
                CurrentMainButton = null;
            }

            if (AFeatureListBox)
            {
                if (CurrentSelectedListBox != null)
                {
                    CurrentSelectedListBox.SelectedIndex = -1;
                    CurrentSelectedListBox = null;
                }
            }

            if (ADeviceButton) btnDeviceInfo.CurrentSelected = false;
        }

        /// <summary>
        /// Returns the first main button whose settings group is marked, or null.
        /// </summary>
        CTProfileButton GetSettingsSelectedMainButton()
        {
            for (int i = 0; i < MeltazoMainButtonList.Count; i++)
            {
                if (MeltazoMainButtonList[i].SettingsSelected) return MeltazoMainButtonList[i];
            }

            return null;
        }

        /// <summary>
        /// The media player window is shrunk before this window minimizes.
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            CTMediaPlayerWindow mediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if (mediaPlayerWindow != null && mediaPlayerWindow.IsPlayerActive)
            {
                mediaPlayerWindow.SetWindowSizeToZero(false);
            }

            WindowState = WindowState.Minimized;
        }

        private void cmboxOptions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) cmboxOptions.IsDropDownOpen = true;
        }

        /// <summary>
        /// Shows the adapter or endpoint selector. A result of 1 initializes the chosen device,
        /// prompting in dual-endpoint mode, and 0 reports no audio device; other results do
        /// nothing.
        /// </summary>
        private void ShowDeviceSelection()
        {
            int ret;
            if (ProductInfo.IsAdapterCentric())
            {
                ret = MalLgcyLib.ShowAdapterSelection(App.AppID, App.AppTitle, GetResourceString("resStrAdapterSelectionMsg"));
            }
            else ret = MalLgcyLib.ShowEndpointSelection(App.AppID, App.AppTitle, GetResourceString("resStrDeviceSelectionMsg"));

            switch (ret)
            {
                case 1:
                    TryInitializeDevice(ProductInfo.SupportDualEndpoint(), false);
                    break;
                case 0:
                    MessageBox.Show(GetResourceString("resStrErrNoAudioDevice"), App.AppTitle);
                    break;
            }
        }

        /// <summary>
        /// Shows the native language selector; negative results are error codes. A loaded-language
        /// result of 1 tells the user to restart.
        /// </summary>
        private void ShowLanguageSelection()
        {
            int LoadLanguageRes = 0;
            int ret = CTLoadRsLibrary.CTLaunchResourceLanguageSelector(mainWindowSrc.Handle, null, App.AppTitle, null, null, ref LoadLanguageRes);
            if (ret < 0) return;                                        // error code

            if (LoadLanguageRes == 1)
                MessageBox.Show(GetResourceString("resStrResetAppLangByRestart"), App.AppTitle);
        }

        private Boolean HasHardwareProfile()
        {
            return (MeltazoUtil.HasFeaturesPage(MeltazoFeaturesID.HWSpkProfile) ||
                    MeltazoUtil.HasFeaturesPage(MeltazoFeaturesID.HWMicProfile));
        }

        /// <summary>
        /// Confirms and then restores defaults: profiles, encoder, hotkeys, monitoring and
        /// controller settings. The message names the adapter when hardware profiles exist.
        /// </summary>
        private void ShowRestoreDefault()
        {
            String confirmRestoreMessage = HasHardwareProfile() ? 
                            String.Format(GetResourceString("resStrConfirmToRestoreWithProfile"), CTAudLib.AdapterName) :
                            GetResourceString("resStrConfirmToRestore");
            
            if (MessageBox.Show(confirmRestoreMessage, App.AppTitle,
                    MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                if (ProfileMgr != null) ProfileMgr.RestoreDefault();
                EncoderMgr.StopEncoder(MeltazoCtrl);
                HotKeyMgr.UnbindAllHotKey(CTAudLib.PlaybackEndpointID);
                MalLgcyLib.StopAllOutputEndpointGlobalMonitorAudioInputEndpoint(CTAudLib.PlaybackEndpointID, CTAudLib.AdapterName);
                MeltazoCtrl.RestoreDefault();
            }
        }

        /// <summary>
        /// Closes the drop-down that owns a menu item, or the combo box itself.
        /// </summary>
        void CloseCmbBox(object sender)
        {
            ComboBox cmbBox = null;
            if (sender is MenuItem)
            {
                if ((sender as MenuItem).Parent is ComboBox)
                    cmbBox = (sender as MenuItem).Parent as ComboBox;
            }
            else if (sender is ComboBox) 
            {
                cmbBox = sender as ComboBox;
            }

            if (cmbBox != null)
            {
                cmbBox.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Event handler for "About" menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemAboutClick(object sender, System.Windows.RoutedEventArgs e)
        {
            CTHWAboutLibrary.ShowAboutBox(mainWindowSrc.Handle);
        }
        
        private void MenuItemDeviceClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowDeviceSelection();
        }

        private void MenuItemLanguageClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowLanguageSelection();
        }

        private void MenuItemRestoreClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowRestoreDefault();
        }

        private void MenuItemUpdateClick(object sender, System.Windows.RoutedEventArgs e)
        {
            CTSWUpdateLibrary.ActivateSoftwareUpdate();
        }

        /// <summary>
        /// Flips the current-user setting, then reads the result back, because enabling also
        /// depends on the Run entry.
        /// </summary>
        private void miRunAtStartup_Click(object sender, RoutedEventArgs e)
        {
            SetRunAtStartup(!miRunAtStartup.IsChecked);
            miRunAtStartup.IsChecked = GetRunAtStartup();
            miRunAtStartupMini.IsChecked = miRunAtStartup.IsChecked;

            // close the ComboBox
            CloseCmbBox(sender);
        }

        /// <summary>
        /// Writes user volume changes to Windows, except while bUpdateUI marks a programmatic
        /// update.
        /// </summary>
        private void sldrMasterVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI) return;

            if (sender is CTVolumeSlider)
            {
                CTAudLib.SetWindowsPlaybackVolume(((CTVolumeSlider)sender).VolumeValue);
            }
        }

        /// <summary>
        /// Writes the slider's mute state to Windows.
        /// </summary>
        private void btnVolMute_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CTVolumeSlider)
            {
                CTAudLib.SetWindowsPlaybackMute(((CTVolumeSlider)sender).IsMute);
            }
        }

        /// <summary>
        /// Both link buttons open a fixed address through MeltazoUtil.ProcessStart.
        /// </summary>
        private void btnFacebook_Click(object sender, RoutedEventArgs e)
        {
            String url = "http://www.facebook.com/ExampleAudioPage";
            MeltazoUtil.ProcessStart(url);
        }

        private void btnSoundBlaster_Click(object sender, RoutedEventArgs e)
        {
            String url = "http://www.vendor.example/audio/";
            MeltazoUtil.ProcessStart(url);
        }

        private void btnResources_Click(object sender, RoutedEventArgs e)
        {
            String url = GetResourceURL();
            if (url != "") MeltazoUtil.ProcessStart(url);
        }

        /// <summary>
        /// Builds the resources link from a fixed base plus hardware ID, software ID and current
        /// culture name; it returns "" when no hardware ID is known.
        /// </summary>
        String GetResourceURL()
        {
            String url;
            String HwID = CTAudLib.HardwareID;
            if (HwID == "") return "";

            // Drops everything up to the first underscore when the underscore is not at the start.
            // Example: "AB_1234" gives "1234", while "_1234" is kept.
            int index = HwID.IndexOf("_");
            if (index > 0) HwID = HwID.Substring(index + 1);

            url = "http://www.vendor.example/swredir/sws/go.aspx?action=8&hwid="
                    + HwID
                    + "&swid=" + ProductInfo.GetSoftwareID()
                    + "&lang=" + System.Threading.Thread.CurrentThread.CurrentCulture.Name;

            return url;
        }

        /// <summary>
        /// The feature list is cleared before switching to the profile page.
        /// </summary>
        private void btnProfile_Click(object sender, RoutedEventArgs e)
        {
            listboxFeatures.SelectedIndex = -1;
            AnimateToMeltazoPage(MeltazoFeaturesID.Profile);
        }

        /// <summary>
        /// After the options dialog closes, the startup check marks are read again, since the
        /// dialog may have changed them.
        /// </summary>
        private void miOptions_Click(object sender, RoutedEventArgs e)
        {
            OptionDialog optDialog = new OptionDialog();
            try
            {
                optDialog.Owner = Application.Current.MainWindow;
                optDialog.ShowDialog();
            }
            catch { }
            miRunAtStartup.IsChecked = GetRunAtStartup();
            miRunAtStartupMini.IsChecked = miRunAtStartup.IsChecked;
        }

        /// <summary>
        /// Checks for a software update on the first activation only.
        /// </summary>
        private void winMain_Activated(object sender, EventArgs e)
        {
            if (CheckSoftwareUpdate)
            {
                CheckSoftwareUpdate = false;
                if (CTSWUpdateLibrary.CheckSoftwareUpdate())
                {
                    CTSWUpdateLibrary.ActivateSoftwareUpdate();
                }
            }
        }

        private void BtnNormalView_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void GridStaticTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount <= 1) DragWindow(sender, e);
        }

        /// <summary>
        /// Resets the mini view page, then plays the animation to the mini view. The handler is
        /// removed before it is added, so repeated clicks attach it only once.
        /// </summary>
        private void btnToggleView_Click(object sender, RoutedEventArgs e)
        {
            Storyboard MainToMiniview = (Storyboard)this.FindResource("MainToMiniview");

            // they have different visible layout
            if (MiniSelectionPage != null)
            {
                MiniSelectionPage.ResetPage();
            }

            MainToMiniview.Completed -= OnAnimationToMiniViewCompleted;
            MainToMiniview.Completed += OnAnimationToMiniViewCompleted;
            MainToMiniview.Begin();
        }

        /// <summary>
        /// Marks the mini view as returning to the main view before the animation, attaching the
        /// completion handler only once.
        /// </summary>
        private void BtnNormalView_Click(object sender, RoutedEventArgs e)
        {
            Storyboard MiniviewToMainview = (Storyboard)this.FindResource("MiniviewToMain");

            MiniviewToMainview.Completed -= OnAnimationToMainViewCompleted;
            MiniviewToMainview.Completed += OnAnimationToMainViewCompleted;

            if (MiniSelectionPage != null)
            {
                MiniviewSelectionPage.SetBackToMainProperty(MiniSelectionPage, true);

                // main fram will automatically updates when animation is done
                MiniviewSelectionPage.SetFirstTimeProperty(MiniSelectionPage, false);
            }

            MiniviewToMainview.Begin();
        }

        /// <summary>
        /// Resets the THXTruStudioPro page after returning to the main view, creating the page if
        /// needed.
        /// </summary>
        void OnAnimationToMainViewCompleted(Object sender, EventArgs e)
        {
            // reset main view
            Page page = GetMeltazoPage(MeltazoFeaturesID.THXTruStudioPro, false);
            (page as THXTruStudioProPage).ResetPage(MeltazoFeaturesID.THXTruStudioPro == CurrentPageID);
        }

        void OnAnimationToMiniViewCompleted(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Demo radio buttons pick their page by control name; unknown names only clear the feature
        /// list.
        /// </summary>
        private void rbtnDemoFeatures_Click(object sender, RoutedEventArgs e)
        {
            RadioButton btn = e.Source as RadioButton;

            if (btn != null)
            {
                this.listboxFeatures.SelectedIndex = -1;
                switch (btn.Name)
                {
                    case "rbtnDemoTHX":
                        AnimateToMeltazoPage(MeltazoFeaturesID.THXDemoPage);
                        break;
                    case "rbtnDemoCrystalVoice":
                        AnimateToMeltazoPage(MeltazoFeaturesID.CrystalVoiceDemoPage);
                        break;
                    case "rbtnDemoSBGaming":
                        AnimateToMeltazoPage(MeltazoFeaturesID.SBGamingPage);
                        break;
                    default: 
                        break;
                }                
            }
        }

        /// <summary>
        /// Updates the jack setup page only if it has been created.
        /// </summary>
        public void UpdateShowJackSetup()
        {
            JackSetupPage page = GetMeltazoPage(MeltazoFeaturesID.JackSetup, true) as JackSetupPage;
            if (page != null)
            {
                page.UpdateShowJackConfigDlg();
            }
        }

        /// <summary>
        /// Unmarks the previous settings group unless it belongs to the current main button.
        /// </summary>
        private void HideFeaturesListBox(CTProfileButton AMainButton)
        {
            if (CurrentMainButton == AMainButton) return;

            if (AMainButton != null) AMainButton.SettingsSelected = false;
        }

        /// <summary>
        /// Shows all features of whichever settings group is marked.
        /// </summary>
        private void ShowFeaturesListBox()
        {
            if(btnSpkSettings.SettingsSelected)   MeltazoSpkFtList.ShowAllFeatures();  
            if(btnMicSettings.SettingsSelected)   MeltazoMicFtList.ShowAllFeatures(); 
        }
         
        /// <summary>
        /// Refreshes the list that hid a feature and, when hiding is done, shows the marked group
        /// again.
        /// </summary>
        public void HandleHideFeatureEvent(Object sender, Boolean done)
        {
            if (sender == MeltazoSpkFtList)   listboxSpkFeatures.Items.Refresh();
            if (sender == MeltazoMicFtList)   listboxMicFeatures.Items.Refresh();

            if(done) ShowFeaturesListBox();
        }
  
        /// <summary>
        /// Refreshes the list that showed a feature.
        /// </summary>
        public void HandleShowFeatureEvent(Object sender, Boolean done)
        {
            if (sender == MeltazoSpkFtList)   listboxSpkFeatures.Items.Refresh();
            if (sender == MeltazoMicFtList)   listboxMicFeatures.Items.Refresh();
        }
 
        /// <summary>
        /// Main feature buttons select their page with animation.
        /// </summary>
        private void MainFeatureButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender is CTProfileButton) SelectMainButton(sender as CTProfileButton, false, true);
        }
 
        private void btnSpkSettings_SettingsSelectionChanged(Object sender)
        {
            // a list whose button is hidden has no group to collapse into: it stays shown
            MeltazoSpkFtList.SetGroupSelected(btnSpkSettings.SettingsSelected || btnSpkSettings.Visibility != Visibility.Visible);
        }

        private void btnMicSettings_SettingsSelectionChanged(Object sender)
        {
            MeltazoMicFtList.SetGroupSelected(btnMicSettings.SettingsSelected || btnMicSettings.Visibility != Visibility.Visible);
        }

        /// <summary>
        /// The device info button shows the product page with animation.
        /// </summary>
        private void btnDeviceInfo_DeviceButtonClick(object sender, RoutedEventArgs e)
        {
            SelectProductPage(false, true);
        }

        /// <summary>
        /// First device initialization happens here, prompting on failure, after the window content
        /// has rendered.
        /// </summary>
        private void winMain_ContentRendered(object sender, EventArgs e)
        {
            TryInitializeDevice(true, false);
        }

    }
}
