/*
 * Drives a WPF page for a recording device. It shows which microphone or VIP input source is in
 * use and mirrors the endpoint's volume, boost and AGC through native change callbacks. It also
 * reads and writes the mic effects (Voice FX, smart volume, noise reduction, echo cancellation,
 * voice focus, ANC) through MalCtrl. The page builds itself on the first Loaded event or on
 * ResetPage(true): InitializeControls decides which rows are visible, then UpdateControls fills in
 * their values. Later, UpdateFeature refreshes single controls when the host reports a change, and
 * the shared bUpdateUI flag stops change handlers from writing values back while code is setting
 * them. A mic test plays the input to a playback endpoint after turning off SBX, AEC and input
 * monitoring, and restores each one it turned off when the test stops.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Meltazo
{
	public partial class MicLineInPage : MeltazoPage
	{
		/// <summary>
		/// These three values are cast to CTSoundCore._etFeature and passed to
		/// MeltazoUtil.ValidateDisplayOnlyControl, which decides whether the matching display-only
		/// feature row is shown. They are used only for those rows and are never sent through
		/// MalCtrl.
		/// </summary>
		private const int FeatureEchoCancellation = 0x20000008;
		private const int FeatureMicrophoneWedge = 0x20000080;
		private const int FeatureLineNoiseReduction = 0x10001000;

		/// <summary>
		/// MalCtrl carries the device feature parameters (effects, presets, VIP source selection).
		/// AudioLibrary talks to the recording endpoint itself (volume, mute, boost, AGC,
		/// monitoring). Each control on the page goes through one or the other.
		/// </summary>
		private MeltazoControl MalCtrl;
		private CTAudioLibrary AudioLibrary;

		/// <summary>
		/// Null when the host gives no profile manager. Every profile method returns early in that
		/// case, and the constructor collapses gridMicProfile.
		/// </summary>
		private MeltazoHWProfile HWProfileMgr;

		private MeltazoPageChangedNotify HWProfilePageChangeHandler;

		/// <summary>
		/// Set while code writes values into controls. The ValueChanged and SelectionChanged
		/// handlers check it and return, so a value set by code is not sent back to the device as
		/// if the user had made the change.
		/// </summary>
		private bool bUpdateUI = false;
		/// <summary>
		/// True until the page has been built by the first Loaded event or by ResetPage(true).
		/// While it is true, UpdateFeature ignores notifications, because the next full build reads
		/// every value anyway.
		/// </summary>
		private bool bFirstLaunch = true;

		/// <summary>
		/// Each of these records that the mic test switched the named effect off. Ending the test
		/// re-enables exactly what the test disabled, and nothing the user had already turned off.
		/// </summary>
		private bool IsSBXEnable = false;
		private bool IsAECEnable = false;

		private bool IsHWInputMonitoringEnable = false;
		private bool IsSWInputMonitoringEnable = false;
		private bool IsProprietryInputMonitoringEnable = false;
		/// <summary>
		/// The same Guid is passed to both the mute and the unmute of hardware input monitoring, so
		/// the two calls carry one context value for this page.
		/// </summary>
		private Guid guidHWInputMonitoring = Guid.NewGuid();
		/// <summary>
		/// Held only between starting and stopping a mic test; IntPtr.Zero means no mute handle is
		/// open.
		/// </summary>
		private IntPtr HWInputMonitoringMuteHandle = IntPtr.Zero;
		/// <summary>
		/// Filled by GetGlobalMonitorAudioInputEndpointStatus when the test stops software
		/// monitoring, and passed back when monitoring is restarted.
		/// </summary>
		private string SWInputMonitoringEncoderGuidStr = "";
		private MeltazoControlID ProprietryInputMonitorID = MeltazoControlID.Invalid;

		/// <summary>
		/// Set when a profile selection or feature change arrives with AUpdateProfileDetailNow
		/// false. The next Loaded event applies it through UpdateHWProfileControls, which clears
		/// the flag.
		/// </summary>
		private bool bUpdateHWProfileUI = false;

		/// <summary>
		/// Set when the VIP source list or selection changes without AUpdateNow. The next Loaded
		/// event rebuilds the device list and clears the flag.
		/// </summary>
		private bool RecordingDevicesModified = false;

		/// <summary>
		/// Both delegates are created once in the constructor and kept in fields. The same
		/// instances are then handed to every registration and stay reachable while the audio
		/// library holds them. The control-change delegate serves both the boost and the AGC
		/// registration.
		/// </summary>
		private MeltazoLegacy.PFNCTREGISTERVOLUMEPROC MicMasterVolumeCallbackProc;
		private MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC MicControlChangeCallbackProc;

		/// <summary>
		/// True only between a successful StartMonitorAudioInputEndpoint and the matching stop.
		/// </summary>
		private bool bIsInputMonitoring = false;

		/// <summary>
		/// Starts as a fixed ID string that InitializeRecordingDevice replaces. Unless the resolved
		/// ID equals this string, the first UpdateRecordingDevices sees a change and registers the
		/// volume, boost and AGC callbacks. An empty string means no recording endpoint was
		/// resolved.
		/// </summary>
		private string CurrentRecordingEndptID = "{0.0.0.00000000}.{00000000-0000-0000-0000-000000000000}";
		private bool IsCurrentRecordingEndptActive = false;

		/// <summary>
		/// Handles returned by the Register*Callback calls. Each is reset to IntPtr.Zero only after
		/// its unregister call succeeds, and IntPtr.Zero means nothing is registered.
		/// </summary>
		private IntPtr MicMasterVolumeHandle = IntPtr.Zero;
		private IntPtr MicBoostChangeHandle = IntPtr.Zero;
		private IntPtr MicAGCChangeHandle = IntPtr.Zero;

		/// <summary>
		/// Raised with an endpoint ID when the user picks a microphone from a non-VIP list; the
		/// page does not switch endpoints itself.
		/// </summary>
		private RecordingEndpointChangedNotify RecordingEndpointChanged;

		/// <summary>
		/// Stores the collaborators and wires up the profile and endpoint notifications. No values
		/// are read from the device here; that waits for the first Loaded event or for
		/// ResetPage(true).
		/// </summary>
		public MicLineInPage(
			MeltazoControl ACtrl,
			CTAudioLibrary AudioLib,
			MeltazoHWProfile AHWProfileMgr,
			RecordingEndpointChangedNotify AEndpointChangedNotifyProc,
			MeltazoPageChangedNotify APageChangedNotifyProc)
		{
			InitializeComponent();

			// Change logo show
			ckboxMicNoiseReduct.CheckBoxLogoIsVisible = ProductInfo.ShowNoiseReductionLogo();

			MalCtrl = ACtrl;
			AudioLibrary = AudioLib;
			HWProfileMgr = AHWProfileMgr;
			MicMasterVolumeCallbackProc = new MeltazoLegacy.PFNCTREGISTERVOLUMEPROC(OnMicMasterVolumeCallback);
			MicControlChangeCallbackProc = new MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC(OnMicControlChangeCallback);
			RecordingEndpointChanged += AEndpointChangedNotifyProc;

			// With a profile manager, the Test button moves from gridMicTest to the first slot of
			// spnlMicProfile and the profile row is shown. If btnMicTest is not a child of
			// gridMicTest, IndexOf returns -1, nothing moves and gridMicProfile keeps its declared
			// visibility.
			if (HWProfileMgr != null)
			{
				HWProfileMgr.MeltazoHWProfileStatusChanged += new MeltazoHWProfileStatusChangedEventHandler(OnMeltazoHWProfileStatusChanged);
				HWProfilePageChangeHandler += APageChangedNotifyProc;

				// Move mic input monitor button to position close to preset
				int MicTestChildID = gridMicTest.Children.IndexOf(btnMicTest);
				if (MicTestChildID >= 0)
				{
					gridMicTest.Children.RemoveAt(MicTestChildID);
					spnlMicProfile.Children.Insert(0, btnMicTest);
					gridMicProfile.Visibility = Visibility.Visible;
				}
			}
			else
				gridMicProfile.Visibility = Visibility.Collapsed;

			// The whole content stays collapsed until MicLineInPg_Loaded builds the page on its
			// first run.
			gridMicLineIn.Visibility = Visibility.Collapsed;
		}

		#region MeltazoPage Override Functions
		/// <summary>
		/// With AUpdateNow the page is rebuilt at once. Otherwise bFirstLaunch is set again, so the
		/// next Loaded event rebuilds the page and UpdateFeature ignores notifications until then.
		/// </summary>
		public override void ResetPage(bool AUpdateNow)
		{
			if (AUpdateNow)
			{
				bFirstLaunch = false;
				InitializePage();
			}
			else
			{
				// Will update here again next time.
				bFirstLaunch = true;
			}
		}

		/// <summary>
		/// Refreshes only the controls tied to the reported ID. It runs the same Initialize/Update
		/// pair used at build time, so a feature that has become unavailable is hidden again. Only
		/// the MicrophoneLineIn and DeviceFeature groups are handled.
		/// </summary>
		public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
		{
			if (AGroupID != MeltazoGroupID.MicrophoneLineIn && AGroupID != MeltazoGroupID.DeviceFeature)
				return;

			if (bFirstLaunch)
			{
				Util.PrintDebug("MicLineInPage: Do not need to update");
				return;
			}

			// Each branch runs with the guard set, so the refreshed values do not trigger writes
			// back to MalCtrl.
			bUpdateUI = true;

			switch(AID)
			{
				case MeltazoControlID.MicMasterOnOff:
					InitializeMicMasterOnOff();
					UpdateMicMasterOnOff();
					break;

				case MeltazoControlID.MicVoiceFXEnable:
				case MeltazoControlID.MicVoiceFXActivePreset:
				case MeltazoControlID.MicVoiceFXEnumPreset:
				case MeltazoControlID.MicVoiceFXSavePreset:
				case MeltazoControlID.MicVoiceFXRemovePreset:
					InitializeVoiceFX();
					UpdateVoiceFX();
					break;

				case MeltazoControlID.MicSmrtVolEnable:
				case MeltazoControlID.MicSmrtVolValue:
					InitializeMicSmartVolume();
					UpdateMicSmartVolume();
					break;

				case MeltazoControlID.MicEqEnable:
				case MeltazoControlID.MicEqActivePreset:
				case MeltazoControlID.MicEqEnumPreset:
				case MeltazoControlID.MicEqSavePreset:
				case MeltazoControlID.MicEqRemovePreset:
					InitializeMicEqualizer();
					UpdateMicEqualizer();
					break;

				// Band changes are accepted here and change nothing on this page.
				case MeltazoControlID.MicEqBand1:
				case MeltazoControlID.MicEqBand2:
				case MeltazoControlID.MicEqBand3:
				case MeltazoControlID.MicEqBand4:
				case MeltazoControlID.MicEqBand5:
				case MeltazoControlID.MicEqBand6:
				case MeltazoControlID.MicEqBand7:
				case MeltazoControlID.MicEqBand8:
					break;

				case MeltazoControlID.MicNoiseEnable:
					InitializeNoiseReduction();
					UpdateNoiseReduction();
					break;

				case MeltazoControlID.MicEchoEnable:
					InitializeEchoCancellation();
					UpdateEchoCancellation();
					break;

				case MeltazoControlID.MicVoiceFcsEnable:
				case MeltazoControlID.MicVoiceFcsValue:
					InitializeVoiceFocus();
					UpdateVoiceFocus();
					break;

				case MeltazoControlID.MicEnumVIPSource:		//For updating the microphone list
				case MeltazoControlID.MicVIPSourceSelect:	//After the microphone is selected, the driver will jump to new one, have to update.
					// With AUpdateNow false, the rebuild waits for the next Loaded event through
					// RecordingDevicesModified. For example, a selection change reported while
					// another page is shown sets the flag; returning to this page calls
					// UpdateFeature again with AUpdateNow true.
					if (!AUpdateNow)
					{
						RecordingDevicesModified = true;
					}
					else
					{
						UpdateRecordingDevices();
						RecordingDevicesModified = false;
					}
					break;

				case MeltazoControlID.MicWindowsDefault:
					UpdateWindowsDefaultButton();
					break;

				case MeltazoControlID.ANCEnable:
					UpdateANC();
					break;

				default:
					break;
			}

			bUpdateUI = false;
		}

		/// <summary>
		/// The first Loaded event builds everything. Later loads only apply work put off while the
		/// page was hidden: a changed device list and the profile button states.
		/// </summary>
		private void MicLineInPg_Loaded(object sender, RoutedEventArgs e)
		{
			if (bFirstLaunch)
			{
				bFirstLaunch = false;
				gridMicLineIn.Visibility = Visibility.Visible;
				InitializePage();
			}
			else
			{
				if (RecordingDevicesModified)
					UpdateFeature(MeltazoGroupID.MicrophoneLineIn, MeltazoControlID.MicVIPSourceSelect, true);

				if (bUpdateHWProfileUI)
					UpdateHWProfileControls();
			}
		}

		/// <summary>
		/// Ends a running mic test, which restores the effects it turned off, then releases all
		/// three endpoint callbacks. The Unloaded handler only stops the test and leaves the
		/// callbacks registered.
		/// </summary>
		public override void UnloadPage()
		{
			StopActivities();

			// Unregister mic volume callback
			UnregisterMasterVolumeCallback();

			// Unregister mic boost callback
			UnregisterMicBoostCallback();

			// Unregister mic AGC callback
			UnregisterMicAGCCallback();
		}

		public void StopActivities()
		{
			if (bIsInputMonitoring)
			{
				StartStopInputMonitoring(false);
			}
		}

		/// <summary>
		/// Leaving the page ends a running mic test so the input is not left playing; endpoint
		/// callbacks stay registered until UnloadPage.
		/// </summary>
		private void MicLineInPg_Unloaded(object sender, RoutedEventArgs e)
		{
			if (bIsInputMonitoring)
			{
				StartStopInputMonitoring(false);
			}
		}
		#endregion

		#region Initial/Update Functions
		/// <summary>
		/// Initialize decides visibility first, and Update then fills only the visible controls,
		/// since each Update method checks its grid's Visibility; reversing the order would skip or
		/// misfill rows. RecordingDevicesModified is cleared because the list was just rebuilt.
		/// </summary>
		private void InitializePage()
		{
			InitializeControls();
			UpdateControls();
			RecordingDevicesModified = false;
		}

		/// <summary>
		/// The guard stays set across all the initializers, since some of them set slider ranges
		/// that can raise change events.
		/// </summary>
		private void InitializeControls()
		{
			bUpdateUI = true;

			InitializeInputDeviceMultiplex();
			InitializeMicMasterOnOff();
			InitializeVoiceFX();
			InitializeMicSmartVolume();
			InitializeMicEqualizer();
			InitializeNoiseReduction();
			InitializeEchoCancellation();
			InitializeVoiceFocus();
			InitializeLineNoiseReduction();
			InitializeANC();
			InitializeHWProfileControls();

			//Adjust the position of controls 
			AdjustUIControls();

			bUpdateUI = false;
		}

		/// <summary>
		/// UpdateRecordingDevices runs first because it resolves CurrentRecordingEndptID, which the
		/// volume, boost and AGC controls use.
		/// </summary>
		private void UpdateControls()
		{
			bUpdateUI = true;

			UpdateRecordingDevices();
			UpdateMicMasterOnOff();
			UpdateVoiceFX();
			UpdateMicSmartVolume();
			UpdateMicEqualizer();
			UpdateNoiseReduction();
			UpdateEchoCancellation();
			UpdateVoiceFocus();
			UpdateANC();
			UpdateHWProfileControls();

			bUpdateUI = false;
		}

		private void InitializeInputDeviceMultiplex()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MixerMultiplexInput, btnMicInputDevice);
		}

		private void InitializeMicMasterOnOff()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MicMasterOnOff, btnMicPower);
		}

		private void InitializeVoiceFX()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MicVoiceFXEnable, gridMicVoiceFX);
			if (gridMicVoiceFX.Visibility == Visibility.Visible)
			{
				btnMicVoiceFXAdv.Visibility = Visibility.Collapsed; // No design for now
				btnMicVoiceFXDelete.Visibility = Visibility.Collapsed;
			}
		}

		private void InitializeMicSmartVolume()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MicSmrtVolEnable, gridMicSmrtVol);
			if (gridMicSmrtVol.Visibility == Visibility.Visible)
			{
				MeltazoUtil.InitializeSlider(MeltazoControlID.MicSmrtVolValue, sldrMicSmrtVol);
			}
		}

		/// <summary>
		/// The EQ row is only ever collapsed in this class, so UpdateMicEqualizer skips its body
		/// while that holds.
		/// </summary>
		private void InitializeMicEqualizer()
		{
			gridMicEQ.Visibility = Visibility.Collapsed;
		}

		private void InitializeNoiseReduction()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MicNoiseEnable, gridMicNoiseReduct);
		}

		/// <summary>
		/// The switchable AEC row and the display-only AEC row are exclusive. When MicEchoEnable
		/// validates, the display-only row is collapsed; otherwise the feature constant decides
		/// whether the display-only row is shown. InitializeVoiceFocus follows the same rule for
		/// voice focus.
		/// </summary>
		private void InitializeEchoCancellation()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MicEchoEnable, gridMicEchoCancel);
			if (gridMicEchoCancel.Visibility == Visibility.Visible)
			{
				gridMicFeatureAEC.Visibility = Visibility.Collapsed;
			}
			else
				MeltazoUtil.ValidateDisplayOnlyControl((CTSoundCore._etFeature)FeatureEchoCancellation, gridMicFeatureAEC);
		}

		private void InitializeVoiceFocus()
		{
			MeltazoUtil.ValidateControl(MeltazoControlID.MicVoiceFcsEnable, gridMicFocus);
			if (gridMicFocus.Visibility == Visibility.Visible)
			{
				MeltazoUtil.InitializeSlider(MeltazoControlID.MicVoiceFcsValue, sldrMicVFWedgeAngle);
				gridMicFeatureFocus.Visibility = Visibility.Collapsed;
			}
			else
			{
				MeltazoUtil.ValidateDisplayOnlyControl((CTSoundCore._etFeature)FeatureMicrophoneWedge, gridMicFeatureFocus);
			}
		}

		private void InitializeLineNoiseReduction()
		{
			MeltazoUtil.ValidateDisplayOnlyControl((CTSoundCore._etFeature)FeatureLineNoiseReduction, gridMicFeatureLineNoiseReduction);
		}

		/// <summary>
		/// Shown only when the ANCEnable attribute can be read and equals 1; a failed read or any
		/// other value collapses the row.
		/// </summary>
		private void InitializeANC()
		{
			uint nANCEnable = 0;

			if (MeltazoUtil.CheckControlAttribute(MeltazoControlID.ANCEnable, ref nANCEnable))
				gridMicFeatureANC.Visibility = (nANCEnable == 1) ? Visibility.Visible : Visibility.Collapsed;
			else
				gridMicFeatureANC.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// The close button only appears with more than one profile; with a count of 1 or 0 it is
		/// collapsed.
		/// </summary>
		private void InitializeHWProfileControls()
		{
			if (HWProfileMgr == null)
				return;

			btnMicProfileClose.Visibility = HWProfileMgr.HWProfileCount > 1 ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// gridMicFeature is shown when any of the line noise, AEC or focus rows is visible. Inside
		/// it, when Voice Focus is hidden, the separator image of the next visible row is
		/// collapsed: AEC's if AEC is shown, otherwise line noise's. For example, line noise
		/// visible with AEC and Focus collapsed gives a visible feature grid with
		/// imgMicFeatureLineNoiceReductionSep collapsed. Separators are only ever collapsed here,
		/// never shown again.
		/// </summary>
		private void AdjustUIControls() //Adjust the position of control
		{
			//if feature grid is collapsed, do not show
			gridMicFeature.Visibility =
					gridMicFeatureLineNoiseReduction.Visibility == Visibility.Visible
				|| gridMicFeatureAEC.Visibility == Visibility.Visible
				|| gridMicFeatureFocus.Visibility == Visibility.Visible
				? Visibility.Visible : Visibility.Collapsed;

			if (gridMicFeature.Visibility == Visibility.Visible) //If feature grid is visible
			{
				if (gridMicFeatureFocus.Visibility != Visibility.Visible) //If Voice Focus control is collabsed
				{
					if(gridMicFeatureAEC.Visibility != Visibility.Visible) //If AEC control is collabsed
					{
						if (gridMicFeatureLineNoiseReduction.Visibility == Visibility.Visible)//If Noise Reduction control is visible
							imgMicFeatureLineNoiceReductionSep.Visibility = Visibility.Collapsed;
					}
					else//if AEC is visible
						imgMicFeatureAECSep.Visibility = Visibility.Collapsed;
				}
			}
		}

		/// <summary>
		/// Clears the deferred flag before refreshing. It then sets Save's enabled state from the
		/// profile detail, and the Reset and Save states from the profile info.
		/// </summary>
		private void UpdateHWProfileControls()
		{
			if (HWProfileMgr == null)
				return;

			bUpdateHWProfileUI = false;
			UpdateHWProfileControlsFromProfileDetail();
			UpdateHWProfileControlsFromProfileInfo();
		}

		/// <summary>
		/// Save is enabled only when the current profile is customizable and has unsaved changes;
		/// with no current profile it is disabled. The enabled state is only recalculated while
		/// Save is visible.
		/// </summary>
		private void UpdateHWProfileControlsFromProfileDetail()
		{
			if (HWProfileMgr == null)
				return;

			HWProfileObject CurrHWProfile = HWProfileMgr.CurrentHWProfile;

			if (CurrHWProfile != null)
			{
				if (btnMicProfileSave.Visibility == Visibility.Visible)
					btnMicProfileSave.IsEnabled = CurrHWProfile.IsCustomizable && HWProfileMgr.IfCurrentProfileModified();
			}
			else
			{
				btnMicProfileSave.IsEnabled = false;
			}
		}

		/// <summary>
		/// Auto-save profiles hide Save. With no current profile, Reset is disabled and Save is
		/// hidden.
		/// </summary>
		private void UpdateHWProfileControlsFromProfileInfo()
		{
			if (HWProfileMgr == null)
				return;

			HWProfileObject CurrHWProfile = HWProfileMgr.CurrentHWProfile;

			if (CurrHWProfile != null)
			{
				btnMicProfileReset.IsEnabled = true;

				btnMicProfileSave.Visibility = CurrHWProfile.IsAutoSave ? Visibility.Collapsed : Visibility.Visible;
			}
			else
			{
				btnMicProfileReset.IsEnabled = false;
				btnMicProfileSave.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Name, avatar and info changes need nothing on this page. Selection and feature changes
		/// either refresh now or set bUpdateHWProfileUI so the next Loaded event refreshes. A
		/// selection change refreshes both Save and Reset; a feature change refreshes only Save's
		/// enabled state.
		/// </summary>
		private void OnMeltazoHWProfileStatusChanged(object Sender, MeltazoHWProfileStatusID AID, bool AUpdateProfileDetailNow)
		{
			switch (AID)
			{
				case MeltazoHWProfileStatusID.ProfileNameChanged:
				case MeltazoHWProfileStatusID.ProfileAvatarChanged:
					break;

				case MeltazoHWProfileStatusID.ProfileDetailChanged:
					UpdateHWProfileControlsFromProfileDetail();
					break;

				case MeltazoHWProfileStatusID.ProfileInfoChanged:
					break;

				case MeltazoHWProfileStatusID.ProfileSelectedChanged:
					if (AUpdateProfileDetailNow)
						UpdateHWProfileControls();
					else
						bUpdateHWProfileUI = true;
					break;

				case MeltazoHWProfileStatusID.MeltazoFeatureChanged:
					if (AUpdateProfileDetailNow)
						UpdateHWProfileControlsFromProfileDetail();
					else
						bUpdateHWProfileUI = true;
					break;
			}
		}

		/// <summary>
		/// Re-reads the current endpoint and compares it with the one held before. Only when the ID
		/// has changed does it stop a running mic test and move the volume, boost and AGC callbacks
		/// to the new endpoint; an unchanged ID keeps the existing registrations. The Test and
		/// Windows-default buttons follow the endpoint's active state on every call.
		/// </summary>
		private void UpdateRecordingDevices()
		{
			string oldEndpointID = CurrentRecordingEndptID;

			InitializeRecordingDevice();

			// An empty ID counts as inactive without asking MalLgcyLib.
			IsCurrentRecordingEndptActive = (CurrentRecordingEndptID != "") && MalLgcyLib.IsEndpointActive(CurrentRecordingEndptID);

			btnMicTest.IsEnabled = IsCurrentRecordingEndptActive;

			UpdateWindowsDefaultButton();

			if (oldEndpointID != CurrentRecordingEndptID)
			{
				if (bIsInputMonitoring)
				{
					StartStopInputMonitoring(false);
				}

				UpdateMicMasterVolumeControls();
				UpdateMicBoostControls();
				UpdateMicAGCControls();
			}
		}

		/// <summary>
		/// Unregistering first keeps at most one volume registration at a time. After a successful
		/// registration, the current level and mute are read once and pushed through the same
		/// handler the callback uses, so the slider is right before the first notification. If
		/// registration fails, the row is collapsed except in internal test mode.
		/// </summary>
		private void UpdateMicMasterVolumeControls()
		{
			// Unregister old mic volume callback
			UnregisterMasterVolumeCallback();

			// Register new mic volume callback
			if (AudioLibrary.RegisterMasterVolumeCallback(CurrentRecordingEndptID, MicMasterVolumeCallbackProc, ref MicMasterVolumeHandle))
			{
				gridMicVolume.Visibility = Visibility.Visible;

				// Initialize Master Volume
				float MasterVolume = AudioLibrary.GetMasterVolumeLevel(CurrentRecordingEndptID);
				bool bMasterMute = AudioLibrary.GetMasterVolumeMute(CurrentRecordingEndptID);
				HandleAudLibMasterVolumeCallback(MasterVolume, bMasterMute);
			}
			else
			{
				if (!MeltazoUtil.IsInternalTest())
					gridMicVolume.Visibility = Visibility.Collapsed;
			}
		}

		private void UnregisterMasterVolumeCallback()
		{
			if (MicMasterVolumeHandle != IntPtr.Zero)
			{
				if (AudioLibrary.UnregisterMasterVolumeCallback(MicMasterVolumeHandle))
					MicMasterVolumeHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Reads the native data block into a managed struct and ignores notifications for any
		/// endpoint other than the current one. BeginInvoke queues the UI update on the page's
		/// dispatcher, so controls are only touched on the UI thread whatever thread calls back,
		/// and this method returns without waiting. Success is returned for every notification,
		/// ignored ones included.
		/// </summary>
		private MeltazoLegacy.CTAUDENDPOINTRESULT OnMicMasterVolumeCallback(IntPtr CTRegisterVolumeProcData, Int32 lparamUserData)
		{
			MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA CTRegisterVolumeProcParam = new MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA();

			CTRegisterVolumeProcParam = (MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA)System.Runtime.InteropServices.Marshal.PtrToStructure(CTRegisterVolumeProcData, typeof(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA));

			if (CTRegisterVolumeProcParam.lpcwszAudEndpointID == CurrentRecordingEndptID)
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicMasterVolumeCallbackFunction(HandleAudLibMasterVolumeCallback), CTRegisterVolumeProcParam.flMasterVolume, CTRegisterVolumeProcParam.fMuted);
			}

			return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success; // Return success to continue CoreAudio callbacks
		}

		private delegate void MicMasterVolumeCallbackFunction(float AVolume, bool AMute);
		/// <summary>
		/// Saves and restores the guard instead of clearing it, because this is also called from
		/// UpdateMicMasterVolumeControls during UpdateControls, where the outer guard must stay
		/// set. With the guard set, setting sldrMicVolume.Value does not call SetMasterVolumeLevel
		/// again.
		/// </summary>
		private void HandleAudLibMasterVolumeCallback(float AVolume, bool AMute)
		{
			bool bOldUpdateUI = bUpdateUI;

			bUpdateUI = true;

			Util.PrintDebug("Received Master Volume: " + AVolume.ToString() + " Muted: " + AMute.ToString());
			sldrMicVolume.Value = AVolume;
			btnMicVolumeMute.IsChecked = AMute;

			bUpdateUI = bOldUpdateUI;
		}

		/// <summary>
		/// Same unregister-then-register pattern as the master volume. On success, the slider range
		/// is read before its value so the value lands inside the new range.
		/// </summary>
		private void UpdateMicBoostControls()
		{
			// Unregister old mic boost callback
			UnregisterMicBoostCallback();

			// Register new mic boost callback
			if (AudioLibrary.RegisterMicBoostCallback(CurrentRecordingEndptID, MicControlChangeCallbackProc, ref MicBoostChangeHandle))
			{
				gridMicBoost.Visibility = Visibility.Visible;

				UpdateMicBoostInfo();
				UpdateMicBoostValue();
			}
			else if (!MeltazoUtil.IsInternalTest())
			{
				// Collapse control if callback not supported
				gridMicBoost.Visibility = Visibility.Collapsed;
			}
		}

		private void UnregisterMicBoostCallback()
		{
			if (MicBoostChangeHandle != IntPtr.Zero)
			{
				if (AudioLibrary.UnregisterMicBoostCallback(MicBoostChangeHandle))
					MicBoostChangeHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Min, max and step come from the endpoint, and the step is used for the large change, the
		/// small change and the tick spacing. For example, min 0, max 30 and step 10 give ticks at
		/// 0, 10, 20 and 30 and steps of 10. If GetMicBoostInfo fails, the previous range stays.
		/// </summary>
		private void UpdateMicBoostInfo()
		{
			if (MicBoostChangeHandle != IntPtr.Zero)
			{
				float MicBoostMinValue = 0, MicBoostMaxValue = 0, MicBoostStep = 0;

				if (AudioLibrary.GetMicBoostInfo(MicBoostChangeHandle, ref MicBoostMinValue, ref MicBoostMaxValue, ref MicBoostStep))
				{
					sldrMicBoost.MinValue = MicBoostMinValue;
					sldrMicBoost.MaxValue = MicBoostMaxValue;
					sldrMicBoost.MainSlider.LargeChange = MicBoostStep;
					sldrMicBoost.MainSlider.SmallChange = MicBoostStep;
					sldrMicBoost.MainSlider.TickFrequency = MicBoostStep;
				}
			}
		}

		private void UpdateMicBoostValue()
		{
			if (MicBoostChangeHandle != IntPtr.Zero)
			{
				sldrMicBoost.Value = AudioLibrary.GetMicBoostValue(MicBoostChangeHandle);
			}
		}

		/// <summary>
		/// One delegate serves both the boost and the AGC registrations, so the part subtype
		/// decides which handler is queued. The volume subtype refreshes boost and the
		/// automatic-gain subtype refreshes AGC; other subtypes and other endpoints are ignored.
		/// Success is always returned.
		/// </summary>
		private MeltazoLegacy.CTAUDENDPOINTRESULT OnMicControlChangeCallback(IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
		{
			MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA CTRegisterControlChangeProcParam = new MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();

			CTRegisterControlChangeProcParam = (MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)System.Runtime.InteropServices.Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

			if (CTRegisterControlChangeProcParam.lpcwszAudEndpointID == CurrentRecordingEndptID)
			{
				if (CTRegisterControlChangeProcParam.subtypePart == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint)
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicBoostControlChangeCallbackFunction(HandleMicBoostControlChangeCallback));
				else if (CTRegisterControlChangeProcParam.subtypePart == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint)
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicAGCControlChangeCallbackFunction(HandleMicAGCControlChangeCallback));
			}

			return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success; // Return success to continue CoreAudio callbacks
		}

		private delegate void MicBoostControlChangeCallbackFunction();
		/// <summary>
		/// Sets the guard and then clears it around the refresh, so the new value is not written
		/// back through sldrMicBoost_ValueChanged.
		/// </summary>
		private void HandleMicBoostControlChangeCallback()
		{
			bUpdateUI = true;

			UpdateMicBoostValue();

			bUpdateUI = false;
		}

		/// <summary>
		/// Boost and AGC are exclusive: when the boost row is visible, AGC is collapsed and no AGC
		/// callback is registered, so UpdateMicBoostControls must run before this. Otherwise AGC is
		/// shown only if its callback registers, with no internal-test exception.
		/// </summary>
		private void UpdateMicAGCControls()
		{
			// Unregister old mic AGC callback
			UnregisterMicAGCCallback();

			if (gridMicBoost.Visibility == Visibility.Visible)
			{
				gridMicAGC.Visibility = Visibility.Collapsed;
			}
			else
			{
				if (AudioLibrary.RegisterMicAGCCallback(CurrentRecordingEndptID, MicControlChangeCallbackProc, ref MicAGCChangeHandle))
				{
					gridMicAGC.Visibility = Visibility.Visible;

					UpdateMicAGCValue();
				}
				else
				{
					gridMicAGC.Visibility = Visibility.Collapsed;
				}
			}
		}

		private void UnregisterMicAGCCallback()
		{
			if (MicAGCChangeHandle != IntPtr.Zero)
			{
				if (AudioLibrary.UnregisterMicAGCCallback(MicAGCChangeHandle))
					MicAGCChangeHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Nothing is read while no AGC handle is held.
		/// </summary>
		private void UpdateMicAGCValue()
		{
			if (MicAGCChangeHandle != IntPtr.Zero)
			{
				ckboxMicAGC.IsChecked = AudioLibrary.GetMicAGCState(MicAGCChangeHandle);
			}
		}

		private delegate void MicAGCControlChangeCallbackFunction();
		private void HandleMicAGCControlChangeCallback()
		{
			bUpdateUI = true;

			UpdateMicAGCValue();

			bUpdateUI = false;
		}

		private void UpdateMicMasterOnOff()
		{
			if (btnMicPower.Visibility == Visibility.Visible)
			{
				MeltazoUtil.UpdateToggleButtonValue(MeltazoControlID.MicMasterOnOff, btnMicPower);
			}
		}

		/// <summary>
		/// The preset list is rebuilt only when the checkbox is still enabled after
		/// UpdateCheckboxValue has run.
		/// </summary>
		private void UpdateVoiceFX()
		{
			if (gridMicVoiceFX.Visibility == Visibility.Visible)
			{
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicVoiceFXEnable, ckboxMicVoiceFX);
				if (ckboxMicVoiceFX.IsEnabled)
					InitializeVoiceFXPreset();
			}
		}

		/// <summary>
		/// The slider keeps its old value when GetParamDouble fails.
		/// </summary>
		private void UpdateMicSmartVolume()
		{
			if (gridMicSmrtVol.Visibility == Visibility.Visible)
			{
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicSmrtVolEnable, ckboxMicSmrtVol);

				double dblValue;
				if (MalCtrl.GetParamDouble(MeltazoControlID.MicSmrtVolValue, out dblValue))
					sldrMicSmrtVol.Value = dblValue;
			}
		}

		/// <summary>
		/// Advanced EQ is enabled only when no preset item is selected (a custom setting shown as
		/// text) and the EQ checkbox is checked.
		/// </summary>
		private void UpdateMicEqualizer()
		{
			if (gridMicEQ.Visibility == Visibility.Visible)
			{
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicEqEnable, ckboxMicEqualizer);
				if (ckboxMicEqualizer.IsEnabled)
				{
					InitializeMicEqualizerPreset();
					UpdateMicEqualizerValue();
					btnMicEqAdv.IsEnabled = cboxMicEqualizer.SelectedIndex == -1 && ckboxMicEqualizer.IsChecked == true;
				}
			}
		}

		private void UpdateNoiseReduction()
		{
			if (gridMicNoiseReduct.Visibility == Visibility.Visible)
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicNoiseEnable, ckboxMicNoiseReduct);
		}

		private void UpdateEchoCancellation()
		{
			if (gridMicEchoCancel.Visibility == Visibility.Visible)
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicEchoEnable, ckboxMicEchoCancel);
		}

		private void UpdateVoiceFocus()
		{
			if (gridMicFocus.Visibility == Visibility.Visible)
			{
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicVoiceFcsEnable, ckboxMicVoiceFcs);

				double dblValue;
				if (MalCtrl.GetParamDouble(MeltazoControlID.MicVoiceFcsValue, out dblValue))
					sldrMicVFWedgeAngle.Value = dblValue;
			}
		}

		/// <summary>
		/// The label text is a resource format string filled with the adapter name, chosen by the
		/// ANC state; a failed read empties the label. Nothing happens while the ANC row is hidden.
		/// </summary>
		private void UpdateANC()
		{
			if (gridMicFeatureANC.Visibility == Visibility.Visible)
			{
				bool bChkANCEnable;
				if (MalCtrl.GetParamBool(MeltazoControlID.ANCEnable, out bChkANCEnable))
				{
					if (bChkANCEnable)
						lblMicFeatureANC.Content = String.Format(MeltazoUtil.GetResourceString("resStrTextMicANCOn"), AudioLibrary.AdapterName);
					else
						lblMicFeatureANC.Content = String.Format(MeltazoUtil.GetResourceString("resStrTextMicANCOff"), AudioLibrary.AdapterName);
				}
				else
					lblMicFeatureANC.Content = "";
			}
		}

		/// <summary>
		/// Set-default is enabled only for a nonempty, active endpoint for which
		/// IsWindowsRecordingEndpointID returns false.
		/// </summary>
		private void UpdateWindowsDefaultButton()
		{
			btnMicSetDefault.IsEnabled = (CurrentRecordingEndptID != "")
			                             && !AudioLibrary.IsWindowsRecordingEndpointID(CurrentRecordingEndptID)
			                             && IsCurrentRecordingEndptActive;
		}
		#endregion

		#region Recording Device Functions
		/// <summary>
		/// Resolves the endpoint in one of two ways. When MalCtrl has MicEnumVIPSource, the combo
		/// lists VIP sources tagged with their uint source numbers, and the endpoint ID comes from
		/// the entry whose source matches MicVIPSourceSelect. Otherwise the ID is
		/// AudioLibrary.RecordingEndpointID, and ShowCurrentRecordingDeviceInfo decides between a
		/// list and a label. The ID starts empty, so if no source matches it stays empty and the
		/// Test and Set-default buttons end up disabled.
		/// </summary>
		private void InitializeRecordingDevice()
		{
			CurrentRecordingEndptID = "";
			if (MalCtrl.HasMeltazoControlID(MeltazoControlID.MicEnumVIPSource))
			{
				gridMicSelect.Visibility = Visibility.Visible; // multiRecordingEndpoint
				gridMicCurrent.Visibility = Visibility.Collapsed;

				tboxMicSelectInstruct.Visibility = Visibility.Visible;

				cboxMicSelect.SelectedIndex = -1;
				// These combo changes run under the bUpdateUI guard set by UpdateControls or
				// UpdateFeature, so SelectionChanged does not send anything back to the device.
				cboxMicSelect.Items.Clear();

				List<stVIPInputSourceInfo> VIPInputSourceInfoList = new List<stVIPInputSourceInfo>();

				if (MalCtrl.GetVIPSourceList(MeltazoControlID.MicEnumVIPSource, VIPInputSourceInfoList))
				{
					cboxMicSelect.IsEnabled = true;

					for (int ii = 0; ii < VIPInputSourceInfoList.Count; ii++)
					{
						string VIPInputSourceID = new string(VIPInputSourceInfoList[ii].deviceId);
						string VIPInputSourceName = MalLgcyLib.GetEndpointName(VIPInputSourceID) + MalLgcyLib.GetEndpointIDStateStr(VIPInputSourceID);

						AddVIPComboBoxItem(cboxMicSelect, VIPInputSourceName, (uint) VIPInputSourceInfoList[ii].source);
					}

					uint CurrentMicVIPSource;
					if (MalCtrl.GetParamInt(MeltazoControlID.MicVIPSourceSelect, out CurrentMicVIPSource))
					{
						// Find and select match
						for (int ii = 0; ii < VIPInputSourceInfoList.Count; ii++)
						{
							if ((uint) VIPInputSourceInfoList[ii].source == CurrentMicVIPSource)
							{
								string VIPInputSourceID = new string(VIPInputSourceInfoList[ii].deviceId);
								// deviceId is a character array, so the string may carry trailing
								// NUL characters; it is cut at the first NUL when that comes after
								// at least one character. For example, "ab\0\0" becomes "ab",
								// while a string with no NUL is kept whole.
								int Idx = VIPInputSourceID.IndexOf('\0');
								if (Idx > 0)
									CurrentRecordingEndptID = VIPInputSourceID.Substring(0, Idx);
								else
									CurrentRecordingEndptID = VIPInputSourceID;

								cboxMicSelect.SelectedIndex = ii;
								break;
							}
						}
					}
				}
				else if (!MeltazoUtil.IsInternalTest())
					cboxMicSelect.IsEnabled = false;
			}
			else
			{
				tboxMicSelectInstruct.Visibility = Visibility.Collapsed;

				CurrentRecordingEndptID = AudioLibrary.RecordingEndpointID;
				ShowCurrentRecordingDeviceInfo(CurrentRecordingEndptID);
			}
		}

		/// <summary>
		/// The Tag type carries the meaning: uint for a VIP source number and string for an
		/// endpoint ID. cboxMicSelect_SelectionChanged checks which one it has.
		/// </summary>
		private void AddVIPComboBoxItem(ComboBox AComboBox, string AContent, object ATag)
		{
			ComboBoxItem CboxItem = new ComboBoxItem();
			CboxItem.Content = AContent;
			CboxItem.Tag = ATag;
			AComboBox.Items.Add(CboxItem);
		}

		/// <summary>
		/// With more than one supported microphone on the adapter, the combo lists them, tagged
		/// with endpoint ID strings, and the one equal to ARecordingEndpointID is selected. With
		/// one or none, only a name label is shown, and only if the ID is nonempty.
		/// </summary>
		private void ShowCurrentRecordingDeviceInfo(string ARecordingEndpointID)
		{
			List<MeltazoLegacy.CTAUDENDPOINT> SupportedMicrophoneList = new List<MeltazoLegacy.CTAUDENDPOINT>();

			MalLgcyLib.GetSupportedMicrophoneList(
				AudioLibrary.AdapterName,
				MeltazoLegacy.CTAUDMANUFACTURER.CTAUDMANUFACTURER_All,
				SupportedMicrophoneList);

			if (SupportedMicrophoneList.Count > 1)
			{
				gridMicSelect.Visibility = Visibility.Visible;
				gridMicCurrent.Visibility = Visibility.Collapsed;

				cboxMicSelect.SelectedIndex = -1;
				cboxMicSelect.Items.Clear();

				for (int ii = 0; ii < SupportedMicrophoneList.Count; ii++)
				{
					string RecEndptID = SupportedMicrophoneList[ii].lpwszID;
					string RecEndptStr = SupportedMicrophoneList[ii].lpwszDesc;

					AddVIPComboBoxItem(cboxMicSelect, RecEndptStr, RecEndptID);

					if (RecEndptID == ARecordingEndpointID)
						cboxMicSelect.SelectedIndex = ii;
				}
			}
			else
			{
				gridMicSelect.Visibility = Visibility.Collapsed;

				if (ARecordingEndpointID != "")
				{
					gridMicCurrent.Visibility = Visibility.Visible;

					lblMicCurrentName.Content = MalLgcyLib.GetEndpointName(ARecordingEndpointID);
				}
				else
				{
					gridMicCurrent.Visibility = Visibility.Collapsed;
				}
			}
		}

		/// <summary>
		/// Acts on user selections only. A uint tag is sent to the device as the new VIP source; a
		/// string tag is handed to the host through RecordingEndpointChanged.
		/// </summary>
		private void cboxMicSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (bUpdateUI)
				return;

			int SelectIdx = cboxMicSelect.SelectedIndex;
			if (SelectIdx >= 0 && SelectIdx < cboxMicSelect.Items.Count)
			{
				if ((cboxMicSelect.Items[SelectIdx] as ComboBoxItem).Tag is uint) // VIP Source
				{
					MalCtrl.SetParamInt(MeltazoControlID.MicVIPSourceSelect, (uint)(cboxMicSelect.Items[SelectIdx] as ComboBoxItem).Tag);
				}
				else if ((cboxMicSelect.Items[SelectIdx] as ComboBoxItem).Tag is string)
				{
					SelectRecordingEndpoint((cboxMicSelect.Items[SelectIdx] as ComboBoxItem).Tag as string);
				}
			}
		}

		private void SelectRecordingEndpoint(string ARecEndpointID)
		{
			if (RecordingEndpointChanged != null)
				RecordingEndpointChanged(ARecEndpointID);
		}
		#endregion

		#region Voice FX
		/// <summary>
		/// Standard presets whose ID has no factory name (an empty string) are left out of the
		/// list.
		/// </summary>
		private void AddStandardVoiceFXComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresetID)
		{
			string VoiceFXPresetName = MeltazoUtil.GetVoiceFXFactoryPresetName(APresetID);

			if (VoiceFXPresetName != "")
			{
				ComboBoxItem CboxItem = new ComboBoxItem();
				CboxItem.Foreground = MeltazoUtil.GetStandardPresetTextColor();
				CboxItem.Content = VoiceFXPresetName;
				CboxItem.Tag = APresetID;
				AComboBoxItemList.Add(CboxItem);
			}
		}

		/// <summary>
		/// Custom items differ from standard ones only by their foreground brush; the
		/// SelectionChanged handlers compare that brush to decide whether Delete is enabled.
		/// </summary>
		private void AddCustomComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresentID, string AContent)
		{
			ComboBoxItem CboxItem = new ComboBoxItem();
			CboxItem.Foreground = MeltazoUtil.GetCustomPresetTextColor();
			CboxItem.Content = AContent;
			CboxItem.Tag = APresentID;
			AComboBoxItemList.Add(CboxItem);
		}

		/// <summary>
		/// Items are collected in a temporary list, sorted with PresetComboBoxComparisonFunction
		/// and then added, so the combo order does not depend on the device enumeration order. The
		/// active preset is looked up only when there is at least one item. If the enumeration
		/// fails outside an internal test, the combo stays empty.
		/// </summary>
		private void InitializeVoiceFXPreset()
		{
			cboxMicVoiceFX.Text = "";
			cboxMicVoiceFX.SelectedIndex = -1;
			cboxMicVoiceFX.Items.Clear();
			btnMicVoiceFXDelete.IsEnabled = false;

			List<ComboBoxItem> CboxItemList = new List<ComboBoxItem>();

			List<stEnumPresetData> EnumPresetList = new List<stEnumPresetData>();
			if (MalCtrl.GetPresetList(MeltazoControlID.MicVoiceFXEnumPreset, EnumPresetList))
			{
				for (int ii = 0; ii < EnumPresetList.Count; ii++)
				{
					if (EnumPresetList[ii].presetInfo.presetType == etPresetType.ePresetType_Standard)
						AddStandardVoiceFXComboBoxItem(CboxItemList, EnumPresetList[ii].presetInfo.presetId);
					else // ePresetType_Custom
						AddCustomComboBoxItem(CboxItemList, EnumPresetList[ii].presetInfo.presetId,
							Util.ConvertToUnicodeString(EnumPresetList[ii].presetInfo.presetName));
				}
			}
			else if (MeltazoUtil.IsInternalTest())
			{
				GetVoiceFXPresetDummy(CboxItemList);
			}

			// Sort Preset
			if (CboxItemList.Count > 0)
			{
				CboxItemList.Sort(MeltazoUtil.PresetComboBoxComparisonFunction);

				for (int ii = 0; ii < CboxItemList.Count; ii++)
				{
					cboxMicVoiceFX.Items.Add(CboxItemList[ii]);
				}

				GetCurrentVoiceFXPreset();
			}
		}

		/// <summary>
		/// Active preset ID 0 means a custom setting with no list entry: its name is shown as the
		/// combo text and SelectedIndex stays -1. Any other ID selects the first item whose int tag
		/// matches; no match leaves nothing selected.
		/// </summary>
		private void GetCurrentVoiceFXPreset()
		{
			uint CurrentVoiceFXPresetID;
			if (MalCtrl.GetActivePreset(MeltazoControlID.MicVoiceFXActivePreset, out CurrentVoiceFXPresetID))
			{
				if (CurrentVoiceFXPresetID == 0)
				{
					// Custom preset, just get name
					cboxMicVoiceFX.Text = MeltazoUtil.GetCustomPresentName();
				}
				else
				{
					for (int ii = 0; ii < cboxMicVoiceFX.Items.Count; ii++)
					{
						if ((int)(cboxMicVoiceFX.Items[ii] as ComboBoxItem).Tag == CurrentVoiceFXPresetID)
						{
							cboxMicVoiceFX.SelectedIndex = ii;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Internal-test list: standard IDs 1 to 117, minus those AddStandardVoiceFXComboBoxItem
		/// drops for having no factory name, plus one custom entry with ID 101.
		/// </summary>
		private void GetVoiceFXPresetDummy(List<ComboBoxItem> AComboBoxItemList)
		{
			for (int ii = 1; ii <= 117; ii++)
			{
				AddStandardVoiceFXComboBoxItem(AComboBoxItemList, ii);
			}

			AddCustomComboBoxItem(AComboBoxItemList, 101, "Custom 1");
		}

		/// <summary>
		/// The Delete and Advanced buttons are updated on every change, including changes made by
		/// code; only sending the preset is skipped under the guard. When the selection is cleared,
		/// SelectedItem is null, reading Tag throws and the empty catch swallows it, so nothing is
		/// sent.
		/// </summary>
		private void cboxMicVoiceFX_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (cboxMicVoiceFX.SelectedIndex >= 0 && cboxMicVoiceFX.SelectedItem is ComboBoxItem)
			{
				btnMicVoiceFXDelete.IsEnabled = ((cboxMicVoiceFX.SelectedItem as ComboBoxItem).Foreground == MeltazoUtil.GetCustomPresetTextColor());
			}
			else
				btnMicVoiceFXDelete.IsEnabled = false;

			btnMicVoiceFXAdv.IsEnabled = cboxMicVoiceFX.SelectedIndex == -1 && ckboxMicVoiceFX.IsChecked == true; // turn on only when Custom is selected

			if (bUpdateUI)
				return;

			try
			{
				ComboBoxItem SelectItem = (ComboBoxItem)cboxMicVoiceFX.SelectedItem;
				int SelectID = (int)SelectItem.Tag;
				MalCtrl.SetActivePreset(MeltazoControlID.MicVoiceFXActivePreset, (uint)SelectID);
			}
			catch { }
		}		
		#endregion
		
		#region Mic EQ
		/// <summary>
		/// Only the Flat preset has a name here; every other standard ID maps to an empty name and
		/// is left out.
		/// </summary>
		private void AddStandardMicEQComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresetID)
		{
			string EQPresetName = "";

			switch((ePresetMicEQ)APresetID)
			{
				case ePresetMicEQ.ePresetMicEQ_Flat:
					EQPresetName = MeltazoUtil.GetResourceString("resStrPresetFlat"); //Flat
					break;
				default:
					EQPresetName = "";
					break;
			}

			if (EQPresetName != "")
			{
				ComboBoxItem CboxItem = new ComboBoxItem();
				CboxItem.Foreground = MeltazoUtil.GetStandardPresetTextColor();
				CboxItem.Content = EQPresetName;
				CboxItem.Tag = APresetID;
				AComboBoxItemList.Add(CboxItem);
			}
		}

		/// <summary>
		/// Same build as the Voice FX list: collect, sort, add, then select the active preset.
		/// Delete starts disabled until a custom item is selected.
		/// </summary>
		private void InitializeMicEqualizerPreset()
		{
			cboxMicEqualizer.Text = "";
			cboxMicEqualizer.SelectedIndex = -1;
			cboxMicEqualizer.Items.Clear();
			btnMicEqDelete.IsEnabled = false;

			List<ComboBoxItem> CboxItemList = new List<ComboBoxItem>();

			List<stEnumPresetData> EnumPresetList = new List<stEnumPresetData>();
			if (MalCtrl.GetPresetList(MeltazoControlID.MicEqEnumPreset, EnumPresetList))
			{
				for (int ii = 0; ii < EnumPresetList.Count; ii++)
				{
					if (EnumPresetList[ii].presetInfo.presetType == etPresetType.ePresetType_Standard)
						AddStandardMicEQComboBoxItem(CboxItemList, EnumPresetList[ii].presetInfo.presetId);
					else // ePresetType_Custom
						AddCustomComboBoxItem(CboxItemList, EnumPresetList[ii].presetInfo.presetId,
							Util.ConvertToUnicodeString(EnumPresetList[ii].presetInfo.presetName));
				}
			}
			else if (MeltazoUtil.IsInternalTest())
			{
				GetMicEqualizerPresetDummy(CboxItemList);
			}

			// Sort Preset
			if (CboxItemList.Count > 0)
			{
				CboxItemList.Sort(MeltazoUtil.PresetComboBoxComparisonFunction);

				for (int ii = 0; ii < CboxItemList.Count; ii++)
				{
					cboxMicEqualizer.Items.Add(CboxItemList[ii]);
				}

				GetCurrentMicEqualizerPreset();
			}
		}

		/// <summary>
		/// Mirrors GetCurrentVoiceFXPreset: ID 0 shows the custom name as text, and any other ID
		/// selects the matching tag.
		/// </summary>
		private void GetCurrentMicEqualizerPreset()
		{
			uint CurrentMicEQPresetID;
			if (MalCtrl.GetActivePreset(MeltazoControlID.MicEqActivePreset, out CurrentMicEQPresetID))
			{
				if (CurrentMicEQPresetID == 0)
				{
					// Custom preset, just get name
					cboxMicEqualizer.Text = MeltazoUtil.GetCustomPresentName();
				}
				else
				{
					for (int ii = 0; ii < cboxMicEqualizer.Items.Count; ii++)
					{
						if ((int) (cboxMicEqualizer.Items[ii] as ComboBoxItem).Tag == CurrentMicEQPresetID)
						{
							cboxMicEqualizer.SelectedIndex = ii;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Internal-test list: Flat with ID 1 and one custom entry with ID 101.
		/// </summary>
		private void GetMicEqualizerPresetDummy(List<ComboBoxItem> AComboBoxItemList)
		{
			AddStandardMicEQComboBoxItem(AComboBoxItemList, 1); //Flat

			AddCustomComboBoxItem(AComboBoxItemList, 101, "Custom 1");
		}

		private void UpdateMicEqualizerValue()
		{
			bool bolOldUpdateUI = bUpdateUI;
			bUpdateUI = true;

			bUpdateUI = bolOldUpdateUI;
		}

		/// <summary>
		/// Same pattern as the Voice FX handler, with the same catch for a cleared selection.
		/// </summary>
		private void cboxMicEqualizer_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (cboxMicEqualizer.SelectedIndex >= 0 && cboxMicEqualizer.SelectedItem is ComboBoxItem)
			{
				btnMicEqDelete.IsEnabled = ((cboxMicEqualizer.SelectedItem as ComboBoxItem).Foreground == MeltazoUtil.GetCustomPresetTextColor());
			}
			else
				btnMicEqDelete.IsEnabled = false;

			btnMicEqAdv.IsEnabled = cboxMicEqualizer.SelectedIndex == -1 && ckboxMicEqualizer.IsChecked == true; // turn on only when Custom is selected

			if (bUpdateUI)
				return;

			try
			{
				ComboBoxItem SelectItem = (ComboBoxItem)cboxMicEqualizer.SelectedItem;
				int SelectID = (int) SelectItem.Tag;
				MalCtrl.SetActivePreset(MeltazoControlID.MicEqActivePreset, (uint) SelectID);
			}
			catch { }

			UpdateMicEqualizerValue();
		}
		#endregion

		#region Noise Reduction
		private void ckboxMicNoiseReduct_CheckBoxClick(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicNoiseEnable, ckboxMicNoiseReduct.IsChecked == true);
		}
		#endregion

		#region Echo Cancellation
		private void ckboxMicEchoCancel_Click(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicEchoEnable, ckboxMicEchoCancel.IsChecked == true);
		}

		private void ckboxMicVoiceFcs_Click(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicVoiceFcsEnable, ckboxMicVoiceFcs.IsChecked == true);
		}

		private void ckboxMicSmrtVol_Click(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicSmrtVolEnable, ckboxMicSmrtVol.IsChecked == true);
		}

		/// <summary>
		/// Guarded because UpdateMicSmartVolume sets this slider from the device value.
		/// </summary>
		private void sldrMicSmrtVol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bUpdateUI)
				return;

			MalCtrl.SetParamDouble(MeltazoControlID.MicSmrtVolValue, sldrMicSmrtVol.Value);
		}

		private void ckboxMicVoiceFX_Click(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicVoiceFXEnable, ckboxMicVoiceFX.IsChecked == true);
		}

		/// <summary>
		/// Advanced EQ follows the checkbox at once, with the same rule as in UpdateMicEqualizer.
		/// </summary>
		private void ckboxMicEqualizer_Click(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicEqEnable, ckboxMicEqualizer.IsChecked == true);
			btnMicEqAdv.IsEnabled = cboxMicEqualizer.SelectedIndex == -1 && ckboxMicEqualizer.IsChecked == true;
		}
		#endregion

		#region Microphone Test
		/// <summary>
		/// Toggles the test. Starting needs a resolved endpoint ID, so with an empty ID the click
		/// does nothing.
		/// </summary>
		private void btnMicTest_Click(object sender, RoutedEventArgs e)
		{
			if (bIsInputMonitoring)
			{
				StartStopInputMonitoring(false);
			}
			else if (CurrentRecordingEndptID != "")
			{
				StartStopInputMonitoring(true);
			}
		}

		/// <summary>
		/// Starting turns effects off first, so they are already off when monitoring begins; the
		/// gain is 0.5 for headset products and 1.0 otherwise. If monitoring fails to start, the
		/// effects that were turned off are restored at once. Stopping clears bIsInputMonitoring
		/// before making its calls, then restores the effects and the button text.
		/// </summary>
		private void StartStopInputMonitoring(bool AStart)
		{
			if (AStart)
			{
				// With dual endpoint support the active playback endpoint is used; otherwise the
				// library's playback endpoint is used.
				string PlaybackEndpointID = ProductInfo.SupportDualEndpoint() ? AudioLibrary.ActivePlaybackEndpointID : AudioLibrary.PlaybackEndpointID;
				TurnOffEffectForMicrophoneTest(true);

				if (AudioLibrary.StartMonitorAudioInputEndpoint(PlaybackEndpointID, CurrentRecordingEndptID, (float)(ProductInfo.IsHeadsetProduct() ? 0.5 : 1.0)))
				{
					bIsInputMonitoring = true;
					btnMicTest.Content = MeltazoUtil.GetResourceString("resStrStop");
				}
				else
				{
					TurnOffEffectForMicrophoneTest(false);
				}
			}
			else
			{
				bIsInputMonitoring = false;

				AudioLibrary.StopMonitorAudioInputEndpoint();

				btnMicTest.Content = MeltazoUtil.GetResourceString("resStrTest");
				TurnOffEffectForMicrophoneTest(false);
			}
		}

		/// <summary>
		/// Handles SBX, then AEC, then hardware, software and proprietary input monitoring, in the
		/// same order for turning off and for restoring.
		/// </summary>
		private void TurnOffEffectForMicrophoneTest(bool AMicTestStart)
		{
			TempTurnOffSBXForMicrophoneTest(AMicTestStart);

			TempTurnOffAECForMicrophoneTest(AMicTestStart);

			TempTurnOffInputMonitoring(AMicTestStart);
		}

		/// <summary>
		/// Runs only when the product asks for SBX to be turned off during the test and the SBX
		/// control exists. At start, the current SBX state is saved and SBX is switched off only if
		/// it was on; a failed read or an exception counts as off, so nothing is restored later. At
		/// stop, SBX is turned back on only if this page turned it off, and the flag is cleared
		/// first.
		/// </summary>
		private void TempTurnOffSBXForMicrophoneTest(bool AMicTestStart)
		{
			if (!ProductInfo.CheckMicTestTurnOffSBX())
				return;

			if (!MalCtrl.HasMeltazoControlID(MeltazoControlID.SBXMasterOnOff))
				return;

			if (AMicTestStart)
			{
				try
				{
					bool bIsSBXEnable;

					if (MalCtrl.GetParamBool(MeltazoControlID.SBXMasterOnOff, out bIsSBXEnable))
					{
						IsSBXEnable = bIsSBXEnable;
						if (IsSBXEnable)
						{
							MalCtrl.SetParamBool(MeltazoControlID.SBXMasterOnOff, false);
						}
					}
					else
						IsSBXEnable = false;
				}
				catch
				{
					IsSBXEnable = false;
				}
			}
			else
			{
				if (IsSBXEnable)
				{
					IsSBXEnable = false;

					try
					{
						MalCtrl.SetParamBool(MeltazoControlID.SBXMasterOnOff, true);
					}
					catch
					{
						// Ignore exception
					}
				}
			}
		}

		/// <summary>
		/// Same save-and-restore pattern for echo cancellation, applied only when the check for
		/// this hardware ID passes.
		/// </summary>
		private void TempTurnOffAECForMicrophoneTest(bool AMicTestStart)
		{
			if (!ProductInfo.CheckMicTestTurnOffAEC(AudioLibrary.HardwareID))
				return;

			if (AMicTestStart)
			{
				try
				{
					bool bIsMicEchoEnable;

					if (MalCtrl.GetParamBool(MeltazoControlID.MicEchoEnable, out bIsMicEchoEnable))
					{
						IsAECEnable = bIsMicEchoEnable;
						if (IsAECEnable)
						{
							MalCtrl.SetParamBool(MeltazoControlID.MicEchoEnable, false);
						}
					}
					else
						IsAECEnable = false;
				}
				catch
				{
					IsAECEnable = false;
				}
			}
			else
			{
				if (IsAECEnable)
				{
					IsAECEnable = false;

					try
					{
						MalCtrl.SetParamBool(MeltazoControlID.MicEchoEnable, true);
					}
					catch
					{
						// Ignore exception
					}
				}
			}
		}

		private void TempTurnOffInputMonitoring(bool AMicTestStart)
		{
			TurnOffHardwareInputMonitoring(AMicTestStart);

			TurnOffSoftwareInputMonitoring(AMicTestStart);

			TurnOffProprietryInputMonitoring(AMicTestStart);
		}

		/// <summary>
		/// Opens a mute handle for the recording endpoint's output volume. Monitoring counts as on
		/// when that output is unmuted, and it is then muted. A handle left open from before is
		/// closed first, so only one is held. At stop, the output is unmuted only if this page
		/// muted it, and the handle is always closed and cleared.
		/// </summary>
		private void TurnOffHardwareInputMonitoring(bool AMicTestStart)
		{
			if (AMicTestStart)
			{
				if (HWInputMonitoringMuteHandle != IntPtr.Zero)
				{
					MeltazoLegacy.CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle);
					HWInputMonitoringMuteHandle = IntPtr.Zero;
				}

				if (MeltazoLegacy.CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint(CurrentRecordingEndptID, ref HWInputMonitoringMuteHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
				{
					Util.PrintDebug("Check hardware input monitoring");

					bool bHWInputMonitoringMute = false;
					if (MeltazoLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, ref bHWInputMonitoringMute) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
					{
						IsHWInputMonitoringEnable = !bHWInputMonitoringMute;

						if (IsHWInputMonitoringEnable)
							MeltazoLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, true, ref guidHWInputMonitoring);
					}
					else
						IsHWInputMonitoringEnable = false;
				}
				else
					IsHWInputMonitoringEnable = false;
			}
			else
			{
				if (HWInputMonitoringMuteHandle != IntPtr.Zero)
				{
					if (IsHWInputMonitoringEnable)
					{
						IsHWInputMonitoringEnable = false;
						MeltazoLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, false, ref guidHWInputMonitoring);
					}

					MeltazoLegacy.CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle);
					HWInputMonitoringMuteHandle = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Only for products with software monitoring. When
		/// GetGlobalMonitorAudioInputEndpointStatus returns true for this recording and playback
		/// pair, global monitoring is stopped. The encoder string it returned is kept for the
		/// restart at stop, which uses the default monitoring flag.
		/// </summary>
		private void TurnOffSoftwareInputMonitoring(bool AMicTestStart)
		{
			if (!ProductInfo.SupportSoftwareInputMonitoring())
				return;

			if (AMicTestStart)
			{
				if (MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus(CurrentRecordingEndptID, AudioLibrary.PlaybackEndpointID, out SWInputMonitoringEncoderGuidStr))
				{
					Util.PrintDebug("Check software global input monitoring");

					IsSWInputMonitoringEnable = true;
					if (IsSWInputMonitoringEnable)
						MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(CurrentRecordingEndptID, AudioLibrary.PlaybackEndpointID);
				}
				else
					IsSWInputMonitoringEnable = false;
			}
			else
			{
				if (IsSWInputMonitoringEnable)
				{
					IsSWInputMonitoringEnable = false;
					MalLgcyLib.StartGlobalMonitorAudioInputEndpoint(CurrentRecordingEndptID, AudioLibrary.PlaybackEndpointID, SWInputMonitoringEncoderGuidStr, MeltazoLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_Default);
				}
			}
		}

		/// <summary>
		/// The support check fills ProprietryInputMonitorID, and a read value of 1 means monitoring
		/// is on. It is set to 0 for the test and back to 1 afterwards, the latter only if it was 1
		/// and the ID is not Invalid.
		/// </summary>
		private void TurnOffProprietryInputMonitoring(bool AMicTestStart)
		{
			if (AMicTestStart)
			{
				if (MeltazoUtil.CheckIfSoundcoreProprietryInputMonitoringSupported(CurrentRecordingEndptID, ref ProprietryInputMonitorID))
				{
					Util.PrintDebug("Check proprietry input monitoring");

					uint nProprietryInputMonitoring;

					if (MalCtrl.GetParamInt(ProprietryInputMonitorID, out nProprietryInputMonitoring))
					{
						IsProprietryInputMonitoringEnable = nProprietryInputMonitoring == 1;
						if (IsProprietryInputMonitoringEnable)
						{
							MalCtrl.SetParamInt(ProprietryInputMonitorID, 0);
						}
					}
					else
						IsProprietryInputMonitoringEnable = false;
				}
				else
					IsProprietryInputMonitoringEnable = false;
			}
			else
			{
				if (IsProprietryInputMonitoringEnable)
				{
					IsProprietryInputMonitoringEnable = false;
					if (ProprietryInputMonitorID != MeltazoControlID.Invalid)
						MalCtrl.SetParamInt(ProprietryInputMonitorID, 1);
				}
			}
		}
		#endregion

		/// <summary>
		/// Asks for confirmation with the preset name, removes the selected preset by its tag and,
		/// on success, rebuilds the list.
		/// </summary>
		private void btnMicEqDelete_Click(object sender, RoutedEventArgs e)
		{
			if (MessageBox.Show(String.Format(MeltazoUtil.GetResourceString("resStrAreYouSure"), cboxMicEqualizer.Text), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				if (MalCtrl.RemovePreset(MeltazoControlID.MicEqRemovePreset, (int)(cboxMicEqualizer.SelectedItem as ComboBoxItem).Tag))
				{
					InitializeMicEqualizerPreset();
				}
			}
		}

		/// <summary>
		/// Guarded like the smart volume slider, since UpdateVoiceFocus sets this slider from the
		/// device value.
		/// </summary>
		private void sldrMicVFWedgeAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bUpdateUI)
				return;

			MalCtrl.SetParamDouble(MeltazoControlID.MicVoiceFcsValue, sldrMicVFWedgeAngle.Value);
		}

		/// <summary>
		/// Opens the EQ dialog modally over the main window; nothing on this page is refreshed when
		/// it closes.
		/// </summary>
		private void btnMicEqAdv_Click(object sender, RoutedEventArgs e)
		{
			MicEQDialog MicEQDlg = new MicEQDialog();
			MicEQDlg.Owner = Application.Current.MainWindow;
			MicEQDlg.ShowDialog();
		}

		private void btnMicPower_Click(object sender, RoutedEventArgs e)
		{
			MalCtrl.SetParamBool(MeltazoControlID.MicMasterOnOff, btnMicPower.IsChecked == true);
		}

		/// <summary>
		/// Guarded because HandleAudLibMasterVolumeCallback sets this slider from endpoint
		/// notifications; without the guard, each notification would be written back to the
		/// endpoint.
		/// </summary>
		private void sldrMicVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bUpdateUI)
				return;

			AudioLibrary.SetMasterVolumeLevel(CurrentRecordingEndptID, (float) sldrMicVolume.Value);
		}

		private void btnMicVolumeMute_Click(object sender, RoutedEventArgs e)
		{
			AudioLibrary.SetMasterVolumeMute(CurrentRecordingEndptID, btnMicVolumeMute.IsChecked == true);
		}

		/// <summary>
		/// Nothing is sent when no endpoint is resolved.
		/// </summary>
		private void btnMicSetDefault_Click(object sender, RoutedEventArgs e)
		{
			if (CurrentRecordingEndptID != "")
				MalLgcyLib.SetWindowDefaultEndpointID(CurrentRecordingEndptID);
		}

		/// <summary>
		/// Writes through the boost handle obtained when the boost callback was registered.
		/// </summary>
		private void sldrMicBoost_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bUpdateUI)
				return;

			AudioLibrary.SetMicBoostValue(MicBoostChangeHandle, (float) sldrMicBoost.Value);
		}

		private void ckboxMicAGC_Click(object sender, RoutedEventArgs e)
		{
			AudioLibrary.SetMicAGCValue(MicAGCChangeHandle, ckboxMicAGC.IsChecked == true);
		}

		/// <summary>
		/// The dialog returns the chosen task ID, which becomes the new MixerMultiplexInput value.
		/// If ShowGetRetaskID returns false nothing is set, and any exception is swallowed.
		/// </summary>
		private void btnMicInputDevice_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				uint CurrentTaskID = 0;
				RetaskDialog RetaskInputDeviceDlg = new RetaskDialog();
				RetaskInputDeviceDlg.Owner = Application.Current.MainWindow;

				if (RetaskInputDeviceDlg.ShowGetRetaskID(MalCtrl, out CurrentTaskID))
				{
					MalCtrl.SetParamInt(MeltazoControlID.MixerMultiplexInput, CurrentTaskID);
				}
			}
			catch
			{
				// May be window closed
			}
		}

		/// <summary>
		/// Reset is disabled while ResetCurrentHWProfile runs. The preset is also reset only when
		/// Save is visible and enabled, that is, for a manually saved profile with unsaved changes.
		/// </summary>
		private void btnMicProfileReset_Click(object sender, RoutedEventArgs e)
		{
			if (HWProfileMgr != null)
			{
				btnMicProfileReset.IsEnabled = false;

				bool bResetPreset = btnMicProfileSave.Visibility == Visibility.Visible && btnMicProfileSave.IsEnabled;

				HWProfileMgr.ResetCurrentHWProfile(bResetPreset);

				btnMicProfileReset.IsEnabled = true;
			}
		}

		private void btnMicProfileSave_Click(object sender, RoutedEventArgs e)
		{
			if (HWProfileMgr != null)
			{
				HWProfileMgr.SaveCurrentHWProfile();
			}
		}

		/// <summary>
		/// Calls the host's page-change handler, if one was given.
		/// </summary>
		private void btnMicProfileClose_Click(object sender, RoutedEventArgs e)
		{
			if (HWProfilePageChangeHandler != null)
				HWProfilePageChangeHandler();
		}

		/// <summary>
		/// Maps the clicked info button to a dialog topic. Unknown senders and clicks made while
		/// the guard is set are ignored.
		/// </summary>
		private void CVInfoClick(object sender, RoutedEventArgs e)
		{
			if (bUpdateUI)
				return;

			CVInfoDialog.CVInfoIndex CVIndex;
			if (sender == btnMicFXInfo)
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_FX;
			else if (sender == btnMicSmrtVolInfo)
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_SmartVolume;
			else if (sender == btnMicNoiseReductInfo)
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_NoiseReduction;
			else if (sender == btnMicEchoCancelInfo || sender == btnMicFeatureAECInfo)
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_AEC;
			else if (sender == btnMicFocusInfo || sender == btnMicFeatureFocusInfo) //Voice focus
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_Focus;
			else if (sender == btnMicFeatureLineNoiseReductionInfo) //Noise reduction
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_IncomingCall;
			else if (sender == btnMicFeatureANCInfo) //ANC
				CVIndex = CVInfoDialog.CVInfoIndex.CVInfoIndex_ANC;
			else
				return;

			//Get panel visibility to prevent slow timing of UI initial during UI page loading period
			int nPanelVisibility = 0;
			// The mask tells the dialog which topics exist on this page: bit 0 Voice FX, 1 smart
			// volume, 2 noise reduction, 3 line noise reduction, 4 AEC (either row), 5 voice focus
			// (either row), 6 ANC. For example, only Voice FX and the display-only AEC row visible
			// gives 1 + 16 = 17.
			if (gridMicVoiceFX.Visibility == System.Windows.Visibility.Visible)
				nPanelVisibility |= (1 << 0);
			if (gridMicSmrtVol.Visibility == System.Windows.Visibility.Visible)
				nPanelVisibility |= (1 << 1);
			if (gridMicNoiseReduct.Visibility == System.Windows.Visibility.Visible)
				nPanelVisibility |= (1 << 2);
			if (gridMicEchoCancel.Visibility == System.Windows.Visibility.Visible || gridMicFeatureAEC.Visibility == Visibility.Visible)
				nPanelVisibility |= (1 << 4);
			if (gridMicFocus.Visibility == System.Windows.Visibility.Visible || gridMicFeatureFocus.Visibility == Visibility.Visible)
				nPanelVisibility |= (1 << 5);
			if (gridMicFeatureLineNoiseReduction.Visibility == Visibility.Visible)
				nPanelVisibility |= (1 << 3);
			if (gridMicFeatureANC.Visibility == Visibility.Visible)
				nPanelVisibility |= (1 << 6);

			try
			{
				CVInfoDialog CVInfoDlg = new CVInfoDialog();
				// The page position is offset by the main window's Left and Top to place the
				// dialog in screen coordinates; exceptions while creating or showing it are
				// swallowed.
				Point InfoPos = Application.Current.MainWindow.TranslatePoint(WindowUtil.GetPagePosition(), Application.Current.MainWindow);
				InfoPos.X += Application.Current.MainWindow.Left;
				InfoPos.Y += Application.Current.MainWindow.Top;
				CVInfoDlg.Owner = Application.Current.MainWindow;
				CVInfoDlg.Left = InfoPos.X;
				CVInfoDlg.Top = InfoPos.Y;
				CVInfoDlg.ShowDialogWithInfo(CVIndex, nPanelVisibility);
			}
			catch { }
		}
	}
}
