/*
 * Drives the speaker-layout panel. It shows one toggle button per speaker position from a bitmask
 * configuration, dims or shrinks buttons from physical-speaker and size masks, and plays a test
 * audio file through the selected speaker endpoint. A test starts either from StartSpeakersTest,
 * which walks a fixed speaker order, or from clicking a single button, and TestOneSpeaker locks
 * the controls and asks the CTMFSessControl session to play the matching file. The session reports
 * back through OnCTMFSessionCallback: an ended session moves on to the next visible speaker
 * through RunSpeakersTest and GetNextSpeakerIndex, and pause, stop or device removal go straight
 * to SpeakerTestCompleted. ContinueTest, IsTesting and CurrentSpkButton are shared by these
 * methods and together describe the running test, while status changes go to the host through
 * SpeakerTestStatusChanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.IO;

namespace Meltazo
{
    #region CTSpeaker definition

    public partial class CTSpeakers : UserControl
    {
        /// <summary>
        /// OnSpeakerTestEvent is the event raised when some status changed in speaker test.
        /// Useful to disable all other functions in the application when speaker test in running.
        /// </summary>
        public event SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> SpeakerTestStatusChanged;

        /// <summary>
        /// ContinueTest property indicates whether the speaker test continue to the next speaker automatically. 
        /// </summary>
        private bool ContinueTest = false;
        /// <summary>
        /// CurrentSpkIndex indicates which speaker is in testing.   
        /// </summary>
        private UInt32 CurrentSpkIndex = 0;
        /// <summary>
        /// IsTesting is ture when is under speaker test, and else.   
        /// </summary>
        private bool IsTesting = false;
        /// <summary>
        /// Variables to hold the audio file name of each speaker for tests.   
        /// </summary>
        private string TestFileFolder;
        /// <summary>
        /// Bare file names only; TestOneSpeaker joins the chosen one with TestFileFolder before
        /// checking that it exists and playing it.
        /// </summary>
        private string FLeftTestFile = "FL_7_1.wma";
        private string FRightTestFile = "FR_7_1.wma";
        private string FCenterTestFile = "FC_7_1.wma";
        private string LFETestFile = "LF_7_1.wma";
        private string SLeftTestFile = "SL_7_1.wma";
        private string SRightTestFile = "SR_7_1.wma";
        private string RLeftTestFile = "BL_7_1.wma";
        private string RRightTestFile = "BR_7_1.wma";
        private string RCenterTestFile = "BC_7_1.wma";

        /// <summary>
        /// An empty string means no endpoint has been assigned, and EnableSpeakerTest then keeps
        /// the whole control disabled.
        /// </summary>
        private string _SpeakerEndpointID = "";

        /// <summary>
        /// Write-only: assigning a configuration mask rebuilds the speaker icons at once through
        /// InitializeSpeakers, which also stops any running test.
        /// </summary>
        public uint SpeakerConfig
        {
            set
            {
                InitializeSpeakers(value);
            }
        }
        /// <summary>
        /// The setter stores the ID, hands it to the playback session, and then re-evaluates
        /// whether the control may be enabled, so setting a non-empty ID is what first makes the
        /// buttons usable.
        /// </summary>
        public string SpeakerEndpointID
        {
            get
            {
                return _SpeakerEndpointID;
            }
            set
            {
                _SpeakerEndpointID = value;
                // The session gets the new endpoint before EnableSpeakerTest runs, so a test
                // started after the control becomes enabled plays on this endpoint.
                CTMFSessCtrl.CTMFSetEndpointID(value);
                EnableSpeakerTest();
            }
        }

        /// <summary>
        /// True while an automatic sequence is pending (ContinueTest) or while a file is playing
        /// and the controls are locked (IsTesting); either state counts as busy for unloading and
        /// reconfiguring.
        /// </summary>
        public bool SpeakerTesting()
        {
            return (ContinueTest || IsTesting);
        }

        /// <summary>
        /// Create a radio-like behavior for speaker buttons easier.   
        /// </summary>
        private ToggleButton CurrentSpkButton = null;
        
        /// <summary>
        /// Initialize simulated 7.1 if true.   
        /// </summary>
        public bool Pseudo71 = false;

        /// <summary>
        /// Session control to play test audio files.   
        /// </summary>
        private CTMFSessControl CTMFSessCtrl = null;

        /// <summary>
        /// Holds the delegate in a field so the same instance stays referenced for as long as the
        /// control lives, because it is handed to the session as its callback in TestOneSpeaker.
        /// </summary>
        PFNCTMFSESSIONPROC CTMFSessionCallback;

        #endregion CTSpeaker definition

        #region Speaker Test for Stereo, Surround and 3D speaker configurations

        /// <summary>
        /// Constructor.   
        /// </summary>
        public CTSpeakers()
        {
            InitializeComponent();
            
            // Each button's Tag carries its speaker bit, which btnSpeaker_Click reads back to know
            // which speaker to test.
            btnSpkFL.Tag = CTAudioManager.CTSPK_FRONT_LEFT;
            btnSpkFR.Tag = CTAudioManager.CTSPK_FRONT_RIGHT;
            btnSpkCtr.Tag = CTAudioManager.CTSPK_FRONT_CENTER;
            btnSpkSub.Tag = CTAudioManager.CTSPK_FRONT_SUBWOOFER;
            btnSpkSL.Tag = CTAudioManager.CTSPK_SIDE_LEFT;
            btnSpkSR.Tag = CTAudioManager.CTSPK_SIDE_RIGHT;
            btnSpkRL.Tag = CTAudioManager.CTSPK_BACK_LEFT;
            btnSpkRR.Tag = CTAudioManager.CTSPK_BACK_RIGHT;
            btnSpkBC.Tag = CTAudioManager.CTSPK_BACK_CENTER;

            // Test audio files are looked up in a "WmaFile" folder beside the application's base
            // directory.
            TestFileFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WmaFile");

            CTMFSessCtrl = new CTMFSessControl();
            // The delegate is only created here; it reaches the session later, when TestOneSpeaker
            // initializes it.
            CTMFSessionCallback = new PFNCTMFSESSIONPROC(this.OnCTMFSessionCallback);
        }

        /// <summary>
        /// Stops playback only when a test is running, so unloading an idle control makes no
        /// session calls.
        /// </summary>
        public void UnloadControl()
        {
            if (this.SpeakerTesting())
                this.StopSpeakersTest();
        }

        private void CTSpeakers_Unloaded(object sender, RoutedEventArgs e)
        {
            this.UnloadControl();
        }

        /// <summary>
        /// Check if ASpk is in ASpkConfig.   
        /// </summary>
        private bool HasSpeakerConfig(UInt32 ASpkConfig, UInt32 ASpk)
        {
            // Every bit of ASpk must be set in ASpkConfig: with a config of 0b0011, a speaker of
            // 0b0001 gives 0b0001 and returns true, while 0b0100 gives 0 and returns false; an
            // ASpk of 0 always returns true.
            return ((ASpkConfig & ASpk) == ASpk);
        }
        private void ShowSpeaker(UInt32 ASpkConfig, UInt32 ASpk, UIElement AControl)
        {
            AControl.Visibility = HasSpeakerConfig(ASpkConfig, ASpk) ? Visibility.Visible : Visibility.Collapsed;
            // Resets the opacity and scale that PhantomSpeaker and ScaleSpeaker may have changed,
            // so each new configuration starts from full-size, fully opaque icons.
            AControl.Opacity = 1.0;
            ScaleTransform ASpkScale = new ScaleTransform(1, 1);
            AControl.RenderTransform = ASpkScale;
        }
        
        /// <summary>
        /// Show speaker icons based on the information in ASpkConfig.   
        /// </summary>
        public void InitializeSpeakers(UInt32 ASpkConfig)
        {
            //If it is under testing, stop current test.
            if (this.SpeakerTesting())
                this.StopSpeakersTest();

            //Initialize headphone and normal speaker icons.
            if (HasSpeakerConfig(ASpkConfig, CTAudioManager.CTSPK_HEADPHONE)) 
            {
                // With headphones the headphone image replaces the listener image.
                imgHeadphone.Visibility = Visibility.Visible;
                imgHuman.Visibility = Visibility.Collapsed;
                // Headphones force the front-left and front-right bits on, so those two buttons
                // stay visible and testable even when the incoming mask lacks them.
                ASpkConfig |= CTAudioManager.CTSPK_FRONT_LEFT;
                ASpkConfig |= CTAudioManager.CTSPK_FRONT_RIGHT;
            }
            else
            {
                imgHeadphone.Visibility = Visibility.Collapsed;
                imgHuman.Visibility = Visibility.Visible;
            }

            // Buttons whose bit is missing are collapsed, and a collapsed button is later skipped
            // by the test sequence, physical dimming and scaling.
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_FRONT_LEFT, btnSpkFL);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_FRONT_RIGHT, btnSpkFR);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_FRONT_CENTER, btnSpkCtr);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_FRONT_SUBWOOFER, btnSpkSub);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_SIDE_LEFT, btnSpkSL);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_SIDE_RIGHT, btnSpkSR);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_BACK_LEFT, btnSpkRL);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_BACK_RIGHT, btnSpkRR);
            ShowSpeaker(ASpkConfig, CTAudioManager.CTSPK_BACK_CENTER, btnSpkBC);

            // Runs after the visibility updates because it checks whether any button is visible
            // before enabling the control.
            EnableSpeakerTest();
        }

        /// <summary>
        /// Enable the speaker test to run the test mechanism normally with user input.   
        /// </summary>
        private void EnableSpeakerTest()
        {
            // Without an endpoint, the control is disabled and the Disable status is raised, but
            // only on the transition from enabled, so repeated calls don't repeat the event.
            if(_SpeakerEndpointID == "")
            {
                if (this.IsEnabled)
                {
                    this.IsEnabled = false;
                    SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestDisable);
                }
            }
            else
            {
                if (this.IsEnabled == false)
                {
                    // Re-enabling happens only when the control is currently disabled and
                    // something is subscribed to SpeakerTestStatusChanged; with no subscriber the
                    // control keeps its disabled state.
                    if (SpeakerTestStatusChanged != null)
                    {
                        // With an endpoint set, the control is enabled only if at least one
                        // speaker button is visible; an all-collapsed layout keeps it disabled.
                        if(btnSpkFL.Visibility == Visibility.Visible || 
                            btnSpkFR.Visibility == Visibility.Visible || 
                            btnSpkCtr.Visibility == Visibility.Visible || 
                            btnSpkSub.Visibility == Visibility.Visible || 
                            btnSpkSL.Visibility == Visibility.Visible || 
                            btnSpkSR.Visibility == Visibility.Visible || 
                            btnSpkRL.Visibility == Visibility.Visible || 
                            btnSpkRR.Visibility == Visibility.Visible || 
                            btnSpkBC.Visibility == Visibility.Visible)
                        {
                            this.IsEnabled = true;
                            SpeakerTestStatusChanged(SpeakerTestStatusID.SpeakerTestEnable);
                        }
                        else
                        {
                            this.IsEnabled = false;
                            SpeakerTestStatusChanged(SpeakerTestStatusID.SpeakerTestDisable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Phantom physical speaker icons based on the information in physical speaker configuration.   
        /// </summary>
        public void PhantomSpeaker(UInt32 APhySpk, UInt32 ASpk, UIElement AControl) 
        {
            // Collapsed buttons are left alone, so their opacity stays at whatever ShowSpeaker
            // last set.
            if (AControl.Visibility == Visibility.Visible)
            {
                // A speaker that is shown but absent from the physical mask is drawn at 35%
                // opacity as a virtual speaker; a present one is restored to full opacity.
                if (!HasSpeakerConfig(APhySpk, ASpk))
                    AControl.Opacity = 0.35;
                else
                    AControl.Opacity = 1.0;
            }
        }
        /// <summary>
        /// Front left and front right are never dimmed here; only the remaining positions are
        /// checked against the physical mask.
        /// </summary>
        public void UpdatePhysicalSpeakers(UInt32 APhySpk)
        {
            //Front left and right speakers could not be turned off.

            PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_FRONT_CENTER, btnSpkCtr);
            PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_FRONT_SUBWOOFER, btnSpkSub);
            PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_BACK_LEFT, btnSpkRL);
            PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_BACK_RIGHT, btnSpkRR);
            PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_BACK_CENTER, btnSpkBC);

            // In simulated 7.1 the side buttons copy the back buttons' opacity, so this must run
            // after the back-left and back-right calls above have set it.
            if (Pseudo71)
            {
                btnSpkSL.Opacity = btnSpkRL.Opacity;
                btnSpkSR.Opacity = btnSpkRR.Opacity;
            }
            else
            {
                PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_SIDE_LEFT, btnSpkSL);
                PhantomSpeaker(APhySpk, CTAudioManager.CTSPK_SIDE_RIGHT, btnSpkSR);
            }
        }

        /// <summary>
        /// Scale all speaker image based on the speaker size definition. 
        /// </summary>
        public void ScaleSpeaker(uint ASpkSize, UInt32 ASpk, UIElement AControl)
        {
            // Only visible buttons are rescaled; collapsed ones keep their transform.
            if (AControl.Visibility == Visibility.Visible)
            {
                ScaleTransform ASpkScale;
                // A speaker whose bit is missing from the size mask is drawn at 60% of its size,
                // and one whose bit is set is drawn at full size.
                if (!HasSpeakerConfig(ASpkSize, ASpk))
                {
                    ASpkScale = new ScaleTransform(0.6, 0.6);
                }
                else
                    ASpkScale = new ScaleTransform(1, 1);

                AControl.RenderTransform = ASpkScale;
            }
        }

        public void UpdateSpeakerSize(uint ASpkSize)
        {
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_FRONT_LEFT, btnSpkFL);
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_FRONT_RIGHT, btnSpkFR);
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_FRONT_CENTER, btnSpkCtr);
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_FRONT_SUBWOOFER, btnSpkSub);
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_BACK_LEFT, btnSpkRL);
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_BACK_RIGHT, btnSpkRR);
            ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_BACK_CENTER, btnSpkBC);

            // In simulated 7.1 the side buttons are scaled by the back-left and back-right bits,
            // matching how their opacity follows the back speakers.
            if (Pseudo71)
            {
                ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_BACK_LEFT, btnSpkSL);
                ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_BACK_RIGHT, btnSpkSR);
            }
            else
            {
                ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_SIDE_LEFT, btnSpkSL);
                ScaleSpeaker(ASpkSize, CTAudioManager.CTSPK_SIDE_RIGHT, btnSpkSR);
            }
        }

        /// <summary>
        /// Stop the current speaker test. Call this function outside of speaker test only. 
        /// </summary>
        public void StopSpeakersTest()
        {
            // Clearing ContinueTest first makes a later ended-session callback stop the sequence
            // instead of moving on; if the session then reports itself stopped, the callback
            // finishes the test through SpeakerTestCompleted.
            ContinueTest = false;
            CTMFSessCtrl.CTMFStop();
        }

        /// <summary>
        /// Run speakers test from the first speaker. 
        /// </summary>
        public void StartSpeakersTest()
        {
            // The sequence always starts at front left, and ContinueTest is set before the file
            // plays so the ended-session callback will advance to the next speaker.
            CurrentSpkIndex = CTAudioManager.CTSPK_FRONT_LEFT;
            CurrentSpkButton = btnSpkFL;
            ContinueTest = true;
            CurrentSpkButton.IsChecked = true;
            // Ready is raised before TestOneSpeaker, which locks the controls and starts playback.
            SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestReady);
            TestOneSpeaker(CurrentSpkIndex);
        }
        /// <summary>
        /// Run speakers test from the current speaker to the next one. 
        /// </summary>
        private bool RunSpeakersTest()
        {
            // Returns false once ContinueTest has been cleared, either by StopSpeakersTest or
            // because the test was a single button click, so the callback finishes the test
            // instead.
            if (!ContinueTest)
                return false;

            //Shift current test speaker.
            if (CurrentSpkButton != null)
            {
                // The finished speaker's button is unchecked before the next one is chosen, so
                // only one button looks active at a time.
                CurrentSpkButton.IsChecked = false;
                CurrentSpkButton = null;
            }

            // CurrentSpkIndex and CurrentSpkButton are advanced in place; a false result means the
            // sequence is over, and it also leaves ContinueTest false.
            ContinueTest = GetNextSpeakerIndex(ref CurrentSpkIndex, ref CurrentSpkButton);

            if (ContinueTest)
            {
                CurrentSpkButton.IsChecked = true;
                TestOneSpeaker(CurrentSpkIndex);
            }
            return ContinueTest;
        }

        /// <summary>
        /// This function must match GetNextSpeakerIndex and TestOneSpeaker. 
        /// </summary>
        private bool GetNextSpeakerIndex(ref UInt32 ASpeakerID, ref ToggleButton ASpkButton)
        {
            // The test order is front left, front center, front right, side right, back right,
            // back center, back left, side left, then subwoofer; the order goes round the listener
            // clockwise from the front.
            switch (ASpeakerID)
            {
                case CTAudioManager.CTSPK_FRONT_LEFT:
                    ASpeakerID = CTAudioManager.CTSPK_FRONT_CENTER;
                    ASpkButton = btnSpkCtr;
                    break;
                case CTAudioManager.CTSPK_FRONT_CENTER:
                    ASpeakerID = CTAudioManager.CTSPK_FRONT_RIGHT;
                    ASpkButton = btnSpkFR;
                    break;
                case CTAudioManager.CTSPK_FRONT_RIGHT:
                    ASpeakerID = CTAudioManager.CTSPK_SIDE_RIGHT;
                    ASpkButton = btnSpkSR;
                    break;
                case CTAudioManager.CTSPK_SIDE_RIGHT:
                    ASpeakerID = CTAudioManager.CTSPK_BACK_RIGHT;
                    ASpkButton = btnSpkRR;
                    break;
                case CTAudioManager.CTSPK_BACK_RIGHT:
                    ASpeakerID = CTAudioManager.CTSPK_BACK_CENTER;
                    ASpkButton = btnSpkBC;
                    break;
                case CTAudioManager.CTSPK_BACK_CENTER:
                    ASpeakerID = CTAudioManager.CTSPK_BACK_LEFT;
                    ASpkButton = btnSpkRL;
                    break;
                case CTAudioManager.CTSPK_BACK_LEFT:
                    ASpeakerID = CTAudioManager.CTSPK_SIDE_LEFT;
                    ASpkButton = btnSpkSL;
                    break;
                case CTAudioManager.CTSPK_SIDE_LEFT:
                    ASpeakerID = CTAudioManager.CTSPK_FRONT_SUBWOOFER;
                    ASpkButton = btnSpkSub;
                    break;
                // The subwoofer and any unlisted ID fall through to 0, which ends the sequence.
                default:
                    ASpeakerID = 0;
                    ASpkButton = null;
                    break;
            }
            if (ASpeakerID == 0)
                return false;

            // A collapsed button is skipped by recursing from its position. For example, with only
            // front left, front right and subwoofer visible, front right passes over side right,
            // back right, back center, back left and side left, then stops at the subwoofer.
            if (ASpkButton.Visibility == Visibility.Visible)
                return true;
            else
                return GetNextSpeakerIndex(ref ASpeakerID, ref ASpkButton);
        }

        /// <summary>
        /// Hook with the speaker buttons and call appropriate functions. 
        /// </summary>
        private void btnSpeaker_Click(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton)
            {
                ToggleButton AButton = sender as ToggleButton;

                // Checking a button starts a single-speaker test; unchecking it stops playback.
                if (AButton.IsChecked == true)
                {
                    // Unchecks the previous button by hand to give the toggle buttons radio-button
                    // behaviour.
                    if (CurrentSpkButton != null)
                        CurrentSpkButton.IsChecked = false;
                    CurrentSpkButton = AButton;

                    UInt32 ASpkID;
                    try
                    {
                        // The speaker ID is unboxed from the Tag set in the constructor; any
                        // exception from the cast or from starting the test is ignored.
                        ASpkID = (UInt32)AButton.Tag;
                        SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestReady);
                        TestOneSpeaker(ASpkID);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Because StopSpeakersTest also clears ContinueTest, unchecking a button
                    // during an automatic run ends the whole sequence.
                    StopSpeakersTest();
                }
            }
        }

        /// <summary>
        /// This function must match TestOneSpeaker and GetNextSpeakerIndex. 
        /// </summary>
        private void TestOneSpeaker(UInt32 ASpeaker)
        {
            //no mouse and keyboard input in the user control during speaker test
            EnableSpeakerControls(false);

            // An ID with no case leaves AFile empty, so the combined path is just the folder;
            // File.Exists is false for a folder, so that case goes to the missing-file branch.
            string AFile = "";
            switch (ASpeaker)
            {
                case CTAudioManager.CTSPK_FRONT_LEFT: AFile = FLeftTestFile; break;
                case CTAudioManager.CTSPK_FRONT_RIGHT: AFile = FRightTestFile; break;
                case CTAudioManager.CTSPK_FRONT_CENTER: AFile = FCenterTestFile; break;
                case CTAudioManager.CTSPK_FRONT_SUBWOOFER: AFile = LFETestFile; break;
                // In simulated 7.1 the side speakers play the back-left and back-right files.
                case CTAudioManager.CTSPK_SIDE_LEFT: if (Pseudo71) AFile = RLeftTestFile; else AFile = SLeftTestFile; break;
                case CTAudioManager.CTSPK_SIDE_RIGHT: if (Pseudo71) AFile = RRightTestFile; else AFile = SRightTestFile; break;
                case CTAudioManager.CTSPK_BACK_LEFT: AFile = RLeftTestFile; break;
                case CTAudioManager.CTSPK_BACK_RIGHT: AFile = RRightTestFile; break;
                case CTAudioManager.CTSPK_BACK_CENTER: AFile = RCenterTestFile; break;
            }
            AFile = Path.Combine(TestFileFolder, AFile);

            // The session is initialized lazily against the main window's handle, the current
            // endpoint and the stored callback; because SpeakerTestCompleted releases the session,
            // each new test goes through this check again.
            if(!CTMFSessCtrl.CTMFHasInitialize())
            {
                IntPtr AWndHandle = (new WindowInteropHelper(Application.Current.MainWindow)).Handle;
                // A failed initialization is only logged, and playback is still attempted below.
                if(!CTMFSessCtrl.CTMFSessInitialize(AWndHandle, _SpeakerEndpointID, CTMFSessionCallback))
                    Util.PrintDebug("CTMFSessLibrary initialization fail");
            }

            if (File.Exists(AFile))
            {
                // If playback cannot start, no session callback will finish the test, so it is
                // finished here to unlock the controls.
                if(!CTMFSessCtrl.CTMFPlayFile(AFile))
                    SpeakerTestCompleted();
            }
            else
            {
                // A missing test file shows an error message and ends the test at once, which also
                // stops an automatic sequence.
                MessageBox.Show(MeltazoUtil.GetResourceString("resStrErrMissingComp"), App.AppTitle);
                SpeakerTestCompleted();
            }
        }

        /// <summary>
        /// Handles playback session events, which are the only way an automatic sequence advances.
        /// The return value is always 0, and events not listed below are ignored.
        /// </summary>
        int OnCTMFSessionCallback(CTMFSESSIONPROCMSG msgCTMFSessionProc, int lParam, int lparamUserData)
        {
            switch (msgCTMFSessionProc)
            {
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted:
                    SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestStarted);
                    break;
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded:
                    // A naturally ended file moves on to the next visible speaker; only when none
                    // is left, or ContinueTest was cleared, is the test completed.
                    if (!RunSpeakersTest())
                        SpeakerTestCompleted();
                    break;
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionPaused:
                // Pausing, stopping or losing the audio device all end the test outright, even in
                // the middle of a sequence.
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped:
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MEAudioSessionDeviceRemoved:
                    SpeakerTestCompleted();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Single exit path for every test: it unchecks the active button, cancels the sequence,
        /// releases the session, raises Ended and unlocks the controls.
        /// </summary>
        private void SpeakerTestCompleted()
        {
            if (CurrentSpkButton != null)
            {
                CurrentSpkButton.IsChecked = false;
                CurrentSpkButton = null;
            }
            ContinueTest = false;
            CTMFSessCtrl.CTMFSessRelease();
            SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestEnded);
            EnableSpeakerControls(true);
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void SetSpeakerTestStatus(SpeakerTestStatusID AID)
        {
            if (SpeakerTestStatusChanged != null)
                SpeakerTestStatusChanged(AID);
        }

        private void EnableSpeakerControls(bool AEnable)
        {
            // IsTesting mirrors the locked state, so SpeakerTesting reports busy from
            // TestOneSpeaker until SpeakerTestCompleted.
            IsTesting = !AEnable;
            // Blocks mouse input on the whole grid and takes the buttons out of the tab order
            // while a file plays.
            gridMain.IsHitTestVisible = AEnable;
            btnSpkFL.IsTabStop = AEnable;
            btnSpkFR.IsTabStop = AEnable;
            btnSpkCtr.IsTabStop = AEnable;
            btnSpkSub.IsTabStop = AEnable;
            btnSpkSL.IsTabStop = AEnable;
            btnSpkSR.IsTabStop = AEnable;
            btnSpkRL.IsTabStop = AEnable;
            btnSpkRR.IsTabStop = AEnable;
            btnSpkBC.IsTabStop = AEnable;
        }
        #endregion Speaker Test for Stereo, Surround and 3D speaker configurations
    }
}
