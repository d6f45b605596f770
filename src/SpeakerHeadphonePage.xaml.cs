/*
 * Runs the WPF speaker and headphone settings page. It reads device parameters through MalCtrl
 * into the controls and writes the user's changes back with SetParam calls. Setup happens once,
 * either on the first Loaded event or straight away from ResetPage(true): the Initialize methods
 * decide which groups are shown, then the Update methods fill them. After that, UpdateFeature
 * refreshes only the group tied to a changed control ID. The selected speaker configuration's
 * combo tag supplies bit masks for the physical-speaker and speaker-size groups. Around a
 * SpeakersCtrl test, the page changes the THXSurround parameters and restores them afterwards,
 * calling the injected PauseProfileUpdateHandler with false before the changes and true after the
 * restore.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;

using CTLib;
using CTSoundCore;

namespace Meltazo {
	public partial class SpeakerHeadphonePage : MeltazoPage {
		/// <summary>
		/// Every Get and Set on the page goes through this object; when one of its Get calls
		/// returns false, the Update methods hide, disable or clear the matching controls.
		/// </summary>
		private MeltazoControl  MalCtrl;
		private CTAudioLibrary  AudioLibrary;

		/// <summary>
		/// Raised while the page writes to its own controls. The slider and speaker-config combo
		/// handlers return early while it is set, so a refresh does not send the value it just read
		/// back to MalCtrl.
		/// </summary>
		private bool bUpdateUI			             = false;
		/// <summary>
		/// True until InitializePage has run. UpdateFeature ignores notifications while it is set,
		/// because the first InitializePage reads every value anyway.
		/// </summary>
		private bool bFirstLaunch                    = true;
		/// <summary>
		/// Set only when the matched speaker configuration equals 0x0103F63F exactly. It switches
		/// the rear-pair checkbox label and is copied to SpeakersCtrl.Pseudo71.
		/// </summary>
		private bool bPseudo71                       = false;
		/// <summary>
		/// Set by InitializeHeadphoneLoadSettings. While it is false, every headphone-gain method
		/// leaves its controls alone or hides them, so it must be set before UpdateSpkConfig first
		/// runs.
		/// </summary>
		private bool bHasHeadphoneOut                = false;
        /// <summary>
        /// Taken from bit 0x04000000 of the selected configuration. It picks which of the two
        /// surround-handling paths runs around a speaker test.
        /// </summary>
        private bool SpeakerTestWithCMSS             = false;
        /// <summary>
        /// Records that THXSurroundEnable was on and was switched off for a test, so the end of the
        /// test switches it back on.
        /// </summary>
        private bool IsCMSSEnable                    = false;
        /// <summary>
        /// Records that THXSurroundEnable was off and was switched on for a test, so the end of the
        /// test switches it off again.
        /// </summary>
        private bool IsCMSSDisable                   = false;
        /// <summary>
        /// THXSurroundValue saved from before a test. A value of 1 means nothing needs restoring,
        /// because the test path forces the value to 1 anyway.
        /// </summary>
        private double CMSSValue                     = 1;
        
		/// <summary>
		/// Holds the calibrator executable path, or stays empty. btnSpkCalibrator is shown, and
		/// launches the file, only when this is non-empty.
		/// </summary>
		private string sSpeakerCalibratorFilename;
        /// <summary>
        /// Holds the handler passed to the constructor. TempPauseProfileUpdateForTHXSurround
        /// null-checks it, so a null handler simply skips those calls.
        /// </summary>
        private PauseProfileUpdateHandler OnPauseProfileUpdate;

        /// <summary>
        /// Bound to OnActivePlaybackEndpoint in the constructor and exposed publicly. Each
        /// invocation re-points SpeakersCtrl at the current endpoint ID.
        /// </summary>
        public ActivePlaybackEndpointChangedNotify HandleActivePlaybackEndpoint;

		public SpeakerHeadphonePage(
								MeltazoControl ACtrl, 
								CTAudioLibrary AudioLib,
                                PauseProfileUpdateHandler AFunction) {
			InitializeComponent();

			// Headset products get different label text for the configuration group.
			if (ProductInfo.IsHeadsetProduct())
				lblSpkConfig.Content = MeltazoUtil.GetResourceString("resStrHPConfiguration");

			MalCtrl      = ACtrl;
			AudioLibrary = AudioLib;

            OnPauseProfileUpdate += AFunction;

			// Runs only at construction, so the calibrator button reflects whether the file
			// existed at that moment.
			InitializeSpeakerCalibrator();

            HandleActivePlaybackEndpoint = new ActivePlaybackEndpointChangedNotify(OnActivePlaybackEndpoint);
            // Test status events drive the test button's label and enabled state, plus the
            // surround save and restore.
            SpeakersCtrl.SpeakerTestStatusChanged += OnSpeakerTestStatusChanged;
        }

        /// <summary>
        /// With AUpdateNow false, initialization waits for the next Loaded event, which sees
        /// bFirstLaunch and runs InitializePage then.
        /// </summary>
        public override void ResetPage(bool AUpdateNow) {
            if (AUpdateNow) {
                bFirstLaunch = false;       // set in this order, just in case loaded is called before update
                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

		/// <summary>
		/// Refreshes one control group after a parameter change. Other groups, and calls made
		/// before the first initialization, are ignored.
		/// </summary>
		public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow) {
			if (AGroupID != MeltazoGroupID.SpeakerHeadphone) 
				return;

			if (bFirstLaunch) {
				Util.PrintDebug("SpeakerHeadphonePage: Do not need to update");
				return;
			}

			// Setting slider values and combo selections below raises their change events at once;
			// this flag stops those events from writing back.
			bUpdateUI = true;

			switch (AID) {
				case MeltazoControlID.SpkSwfMgtEnable:
				case MeltazoControlID.SpkSwfMgtFreqValue:
				case MeltazoControlID.SpkSwfBoostEnable: 
					// Any bass-management ID re-runs InitializeBassManagement before the refresh,
					// so the slider and boost checkbox visibility is re-evaluated along with their
					// values.
					InitializeBassManagement();
					UpdateBassManagement();
					break;

				case MeltazoControlID.SpkConfig:
				case MeltazoControlID.SpkPhysicalSpkConfig:
				case MeltazoControlID.SpkSizeSpkConfig:
				case MeltazoControlID.SpkEnumSpkConfig: 
					// The ID is passed on so UpdateSpkConfig refreshes only the parts that depend
					// on it.
					UpdateSpkConfig(AID);
					break;

				case MeltazoControlID.SpkEnumMultiplexOutputs:
				case MeltazoControlID.SpkMultiplexOutput:
					UpdateSpkHpMultiplex(AID);
					break;

				case MeltazoControlID.SpkHpLoadSettings:
                    // Order matters: UpdateRetainHeadphoneLoadSettings enables its checkbox from
                    // the high-gain radio, which UpdateHeadphoneLoadSettings sets first.
                    UpdateHeadphoneLoadSettings();
                    UpdateRetainHeadphoneLoadSettings();
					break;

                case MeltazoControlID.SpkRetainHpLoadSettings:
                    UpdateRetainHeadphoneLoadSettings();
                    break;

				default:
					break;
			}
			bUpdateUI = false;
		}

		/// <summary>
		/// WPF can raise Loaded more than once. The flag makes InitializePage run only once per
		/// reset.
		/// </summary>
		private void SpeakerHpPage_Loaded(object sender, RoutedEventArgs e) {
			if (bFirstLaunch) {
				bFirstLaunch = false;
				InitializePage();
			}
		}

        /// <summary>
        /// Stops any test, then runs the end-of-test surround restore directly on the calling
        /// thread, so unloading mid-test puts the surround parameters back.
        /// </summary>
        public override void UnloadPage() {
            SpeakersCtrl.UnloadControl();
            HandleTurnOnOffSurroundEffect(false);
        }

        private void OnActivePlaybackEndpoint() {
            SetSpeakersCtrlEndpointID();
        }

		/// <summary>
		/// Called at initialization and on every endpoint-change notification, so SpeakersCtrl
		/// always targets the endpoint the current product mode uses.
		/// </summary>
		private void SetSpeakersCtrlEndpointID() {
			if (ProductInfo.SupportDualEndpoint()) 
				SpeakersCtrl.SpeakerEndpointID = AudioLibrary.ActivePlaybackEndpointID;		// speaker/headphone connect to headphone endpoint 
			else
				SpeakersCtrl.SpeakerEndpointID = AudioLibrary.PlaybackEndpointID;
		}

		/// <summary>
		/// The button is collapsed unless the product supports the calibrator and the path returned
		/// for SBSpkCal.exe exists on disk.
		/// </summary>
		private void InitializeSpeakerCalibrator() {
			sSpeakerCalibratorFilename = "";
            if (ProductInfo.SupportSpeakerCalibrator()) {
                String sFilename = Util.GetHKLMRegistryAppPathsKey("SBSpkCal.exe");
                if (System.IO.File.Exists(sFilename))
                    sSpeakerCalibratorFilename = sFilename;
            }
			btnSpkCalibrator.Visibility = (sSpeakerCalibratorFilename == "") ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Called before configuration changes and whenever an output button becomes checked. It
		/// does nothing unless a test is running.
		/// </summary>
		public void StopActivities() {
			if (SpeakersCtrl.SpeakerTesting())
				SpeakersCtrl.StopSpeakersTest();
		}

		/// <summary>
		/// Order: InitializeControls sets visibility and bHasHeadphoneOut, UpdateControls fills
		/// values (skipping hidden groups), then the endpoint is assigned.
		/// </summary>
		private void InitializePage() {
			InitializeControls();
			UpdateControls();
			SetSpeakersCtrlEndpointID();
		}

		private void InitializeControls() {
			bUpdateUI = true;

			InitializeSpkHpMultiplex();
			InitializeSpkConfig();
            InitializeHeadphoneLoadSettings();
			InitializeBassManagement();

			bUpdateUI = false;
		}

		private void UpdateControls() {
			bUpdateUI = true;

			// The enumeration IDs run the fullest paths in both methods: rebuild which items
			// exist, then select the current one.
			UpdateSpkHpMultiplex(MeltazoControlID.SpkEnumMultiplexOutputs);
			UpdateBassManagement();
			UpdateSpkConfig(MeltazoControlID.SpkEnumSpkConfig);
            UpdateHeadphoneLoadSettings();
            UpdateRetainHeadphoneLoadSettings();

			bUpdateUI = false;
		}


		/// <summary>
		/// The slider and boost checkbox are initialized only while gridSpkBassMgt is visible after
		/// validation.
		/// </summary>
		private void InitializeBassManagement() {
			MeltazoUtil.ValidateControl(MeltazoControlID.SpkSwfMgtEnable, gridSpkBassMgt);
			if (gridSpkBassMgt.Visibility == Visibility.Visible) {
				MeltazoUtil.InitializeSlider(MeltazoControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq);
				MeltazoUtil.InitializeCheckbox(MeltazoControlID.SpkSwfBoostEnable, ckboxSpkSwfBoost);
			}
		}

		/// <summary>
		/// Reads the enable flag first. If it can't be read, the whole group is disabled and both
		/// checkboxes are cleared. Otherwise the slider falls back to 0 and the boost box to
		/// unchecked when their own reads fail. Hidden sub-controls are left alone.
		/// </summary>
		private void UpdateBassManagement() {
			if (gridSpkBassMgt.Visibility == Visibility.Visible) {
				bool bVal;
				if (MalCtrl.GetParamBool(MeltazoControlID.SpkSwfMgtEnable, out bVal)) {
					gridSpkBassMgt.IsEnabled = true;
					ckboxSpkSwfMgt.IsChecked = bVal;
					if (sldrSpkCrossFreq.Visibility == Visibility.Visible) {
						double freqVal;
						if (MalCtrl.GetParamDouble(MeltazoControlID.SpkSwfMgtFreqValue, out freqVal))
							sldrSpkCrossFreq.Value = freqVal;
						else
							sldrSpkCrossFreq.Value = 0;
					}
					if (ckboxSpkSwfBoost.Visibility == Visibility.Visible) {
						if (MalCtrl.GetParamBool(MeltazoControlID.SpkSwfBoostEnable, out bVal))
							ckboxSpkSwfBoost.IsChecked = bVal;
						else
							ckboxSpkSwfBoost.IsChecked = false;
					}
				}
				else {
					ckboxSpkSwfMgt.IsChecked = false;
					ckboxSpkSwfBoost.IsChecked = false;
					gridSpkBassMgt.IsEnabled = false;
				}
			}
		}

		private void InitializeSpkConfig() {
			MeltazoUtil.ValidateControl(MeltazoControlID.SpkEnumSpkConfig, gridSpkHpConfig);
		}

		/// <summary>
		/// SelectCurrentSpkConfig, or the list rebuild that ends in it, must come before
		/// UpdatePhysicalSpeaker and UpdateSpeakerSize. Both read the combo selection through
		/// GetCurrentSpeakerConfig, and the rear label depends on bPseudo71. A change of
		/// configuration also refreshes bass management.
		/// </summary>
		private void UpdateSpkConfig(MeltazoControlID AID) {
			if (gridSpkHpConfig.Visibility == Visibility.Visible) {
				switch (AID) {
					case MeltazoControlID.SpkEnumSpkConfig:
						StopActivities();
						UpdateSpkConfigList();
						UpdatePhysicalSpeaker();
						UpdateSpeakerSize();
						break;

					case MeltazoControlID.SpkConfig:
						StopActivities();
						SelectCurrentSpkConfig();
						UpdatePhysicalSpeaker();
						UpdateSpeakerSize();
						UpdateBassManagement();
						break;

					case MeltazoControlID.SpkPhysicalSpkConfig:
						UpdatePhysicalSpeaker();
						break;

					case MeltazoControlID.SpkSizeSpkConfig:
						UpdateSpeakerSize();
						break;
				}
			}
		}

		private void InitializeSpkHpMultiplex() {
			MeltazoUtil.ValidateControl(MeltazoControlID.SpkMultiplexOutput, gridSpkHpSelect);
		}

		/// <summary>
		/// Does nothing while the output-select grid is hidden. The enumeration ID rebuilds which
		/// buttons appear before selecting; the output ID only reselects.
		/// </summary>
		private void UpdateSpkHpMultiplex(MeltazoControlID AID) {
			if (gridSpkHpSelect.Visibility == Visibility.Visible) {
				switch (AID) {
					case MeltazoControlID.SpkEnumMultiplexOutputs:
						UpdateMultiplexOutputs();
						SelectCurrentMultiplexOutput();
						break;

					case MeltazoControlID.SpkMultiplexOutput:
						SelectCurrentMultiplexOutput();
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Every bit of ASpk must be present in AMaxPhySpk for the box to show, so a pair needs
		/// both sides. For example, a mask with side-left but not side-right collapses the side
		/// box. The checked state uses the same all-bits test against APhySpk.
		/// </summary>
		private void CheckPhysicalSpeaker(uint AMaxPhySpk, uint APhySpk, uint ASpk, CheckBox ACheckBox) {
			if ((AMaxPhySpk & ASpk) == ASpk) {
				ACheckBox.Visibility = Visibility.Visible;
				ACheckBox.IsChecked = ((APhySpk & ASpk) == ASpk);
			}
			else
				ACheckBox.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// If bit 31 of the device value is set, the options grid is hidden, but the raw value
		/// still reaches SpeakersCtrl. If the value can't be read, the grid is hidden and
		/// SpeakersCtrl is not updated.
		/// </summary>
		private void UpdatePhysicalSpeaker() {
			uint uPhySpkConfig = 0;
			if (MalCtrl.GetParamInt(MeltazoControlID.SpkPhysicalSpkConfig, out uPhySpkConfig)) {
				if ((uPhySpkConfig & 0x80000000) == 0x80000000) {
					gridOptSpk.Visibility = Visibility.Collapsed;
				}
				else {
					uint spkConfig = GetCurrentSpeakerConfig();

					uint uMaxPhySpkConfig = 0;			// don't use the speaker extension mask, as there is no physical speaker for that
					if (spkConfig != 0)
						uMaxPhySpkConfig = (spkConfig >> 12) & 0xFFF;		// mask 1
					if ((uMaxPhySpkConfig == 0) && MeltazoUtil.IsInternalTest()) {
						// internal test may not have enumspkConfig; default to 5.1 config to show all options
						uMaxPhySpkConfig = ctConsts.CT_SPEAKER_FRONT_LEFT | ctConsts.CT_SPEAKER_FRONT_RIGHT | ctConsts.CT_SPEAKER_REAR_LEFT |
						                   ctConsts.CT_SPEAKER_REAR_RIGHT | ctConsts.CT_SPEAKER_FRONT_CENTER | ctConsts.CT_SPEAKER_SUB;
					}

					// Outside internal test, a zero mask (no selection, or an entry tagged 0)
					// hides the whole grid.
					if (uMaxPhySpkConfig == 0) {
						gridOptSpk.Visibility = Visibility.Collapsed;
					}
					else {
						gridOptSpk.Visibility = Visibility.Visible;
						CheckPhysicalSpeaker(uMaxPhySpkConfig, uPhySpkConfig, ctConsts.CT_SPEAKER_FRONT_CENTER, ckboxOptSpkCenter);
						CheckPhysicalSpeaker(uMaxPhySpkConfig, uPhySpkConfig, ctConsts.CT_SPEAKER_SUB, ckboxOptSpkSub);
						// Side and rear are offered only as pairs, so both bits of the pair must
						// be in the mask.
						CheckPhysicalSpeaker(uMaxPhySpkConfig, uPhySpkConfig, ctConsts.CT_SPEAKER_SIDE_LEFT | ctConsts.CT_SPEAKER_SIDE_RIGHT, ckboxOptSpkSide);
						CheckPhysicalSpeaker(uMaxPhySpkConfig, uPhySpkConfig, ctConsts.CT_SPEAKER_REAR_LEFT | ctConsts.CT_SPEAKER_REAR_RIGHT, ckboxOptSpkRear);
						if (bPseudo71)
							ckboxOptSpkRear.Content = MeltazoUtil.GetResourceString("resStrSideRearPair");
						else
							ckboxOptSpkRear.Content = MeltazoUtil.GetResourceString("resStrRearPair");

						// If the mask allowed none of center, sub, or a complete side or rear
						// pair, the grid is shown empty-handed no longer but collapsed.
						if ((ckboxOptSpkCenter.Visibility != Visibility.Visible) && 
							(ckboxOptSpkSub.Visibility != Visibility.Visible) &&
							(ckboxOptSpkSide.Visibility != Visibility.Visible) &&
							(ckboxOptSpkRear.Visibility != Visibility.Visible)) {
							gridOptSpk.Visibility = Visibility.Collapsed;
						}
					}
				}

				// Runs whenever the read succeeded, including when bit 31 hid the grid.
				SpeakersCtrl.UpdatePhysicalSpeakers(uPhySpkConfig);
			}
			else
				gridOptSpk.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Follows the same pattern as UpdatePhysicalSpeaker, but uses the low 12 bits of the
		/// selected configuration as the mask of speakers that can be full range.
		/// </summary>
		private void UpdateSpeakerSize() {
			uint uSpeakerConfig;
			if (MalCtrl.GetParamInt(MeltazoControlID.SpkSizeSpkConfig, out uSpeakerConfig)) {
				if ((uSpeakerConfig & 0x80000000) == 0x80000000) {
					gridFullRangeSpk.Visibility = Visibility.Collapsed;
				}
				else {
					uint spkConfig = GetCurrentSpeakerConfig();

					uint uMaxSpeakerConfig = 0;			// don't use the speaker extension mask, as there is no physical speaker for that
					if (spkConfig != 0)
						uMaxSpeakerConfig = spkConfig & 0x0FFF;
					if ((uMaxSpeakerConfig == 0) && MeltazoUtil.IsInternalTest()) {
						// internal test may not have enumspkConfig; default to 5.1 config to show all options
						uMaxSpeakerConfig = ctConsts.CT_SPEAKER_FRONT_LEFT | ctConsts.CT_SPEAKER_FRONT_RIGHT | ctConsts.CT_SPEAKER_REAR_LEFT |
										    ctConsts.CT_SPEAKER_REAR_RIGHT | ctConsts.CT_SPEAKER_FRONT_CENTER | ctConsts.CT_SPEAKER_SUB;
					}

					if (uMaxSpeakerConfig == 0) {
						gridFullRangeSpk.Visibility = Visibility.Collapsed;
					}
					else {
						// Checked if either front bit is set in the device value.
						ckboxFullRgFrontLR.IsChecked = ((uSpeakerConfig & ctConsts.CT_SPEAKER_FRONT_LEFT) == ctConsts.CT_SPEAKER_FRONT_LEFT) || ((uSpeakerConfig & ctConsts.CT_SPEAKER_FRONT_RIGHT) == ctConsts.CT_SPEAKER_FRONT_RIGHT);
						if (ckboxFullRgFrontLR.IsChecked == true) {
							// The surround box's checked state comes from the device value, but it
							// is enabled only if the mask holds center, a rear bit or a side bit.
							// An unchecked front box forces it unchecked and disabled, matching
							// ckboxFullRange_Click.
							ckboxFullRgSurSpk.IsChecked = ((HasSpeakerConfig(uSpeakerConfig, ctConsts.CT_SPEAKER_FRONT_CENTER) == true) || (HasSpeakerConfig(uSpeakerConfig, ctConsts.CT_SPEAKER_REAR_LEFT) == true) ||
														   (HasSpeakerConfig(uSpeakerConfig, ctConsts.CT_SPEAKER_REAR_RIGHT) == true) || (HasSpeakerConfig(uSpeakerConfig, ctConsts.CT_SPEAKER_SIDE_LEFT) == true) ||
														   (HasSpeakerConfig(uSpeakerConfig, ctConsts.CT_SPEAKER_SIDE_RIGHT) == true));

							ckboxFullRgSurSpk.IsEnabled = ((HasSpeakerConfig(uMaxSpeakerConfig, ctConsts.CT_SPEAKER_FRONT_CENTER) == true) || (HasSpeakerConfig(uMaxSpeakerConfig, ctConsts.CT_SPEAKER_REAR_LEFT) == true) ||
														   (HasSpeakerConfig(uMaxSpeakerConfig, ctConsts.CT_SPEAKER_REAR_RIGHT) == true) || (HasSpeakerConfig(uMaxSpeakerConfig, ctConsts.CT_SPEAKER_SIDE_LEFT) == true) ||
														   (HasSpeakerConfig(uMaxSpeakerConfig, ctConsts.CT_SPEAKER_SIDE_RIGHT) == true));
						}
						else {
							ckboxFullRgSurSpk.IsChecked = false;
							ckboxFullRgSurSpk.IsEnabled = false;
						}

						gridFullRangeSpk.Visibility = Visibility.Visible;
					}
				}

				SpeakersCtrl.UpdateSpeakerSize(uSpeakerConfig);
			}
			else
				gridFullRangeSpk.Visibility = Visibility.Collapsed;
		}

		private void UpdateSpkConfigList() {
			// The selection is cleared before the items so that SelectCurrentSpkConfig starts with
			// nothing selected. The resulting SelectionChanged is ignored, because every caller
			// path has bUpdateUI set.
			cboxSpkConfig.SelectedIndex = -1;
			cboxSpkConfig.Items.Clear();

			List<_stEnumSpeakerConfigData> spkConfigList = new List<_stEnumSpeakerConfigData>();
			if (MalCtrl.GetSpkConfigList(MeltazoControlID.SpkEnumSpkConfig, spkConfigList)) {
				for (int i=0; i<spkConfigList.Count; i++) {
					String sSpkConfig = MeltazoUtil.GetSpeakerConfigStr(spkConfigList[i].speakerMask);

					// Masks with no display string are left out of the list.
					if (sSpkConfig != "")
						AddComboBoxItem(cboxSpkConfig, spkConfigList[i].speakerMask, sSpkConfig);
				}
			}
			else if (MeltazoUtil.IsInternalTest()) {
				// This internal-test fallback tags all seven entries 0. GetCurrentSpeakerConfig
				// then returns 0 for them, so choosing one writes nothing, and the bit-mask groups
				// use their internal-test defaults.
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStrBuildInSpeakers"));
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStrHeadphones"));
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStrSpeakers"));
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStrStereo"));
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStrQuadraphonic"));
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStr51Surround"));
				AddComboBoxItem(cboxSpkConfig, 0, MeltazoUtil.GetResourceString("resStr71Surround"));
			}

			SelectCurrentSpkConfig();
		}

		/// <summary>
		/// Matches the device value against the item Tags. On a match it sets the selection and
		/// derives bPseudo71, SpeakerTestWithCMSS, the headphone gain grid (shown only for exactly
		/// 0x80000000) and SpeakersCtrl.SpeakerConfig. The uint unbox holds because every item
		/// comes from AddComboBoxItem.
		/// </summary>
		private void SelectCurrentSpkConfig() {
			// Reset first, so an unreadable or unmatched value leaves it false.
			bPseudo71 = false;

			uint spkConfigVal;
			if (MalCtrl.GetParamInt(MeltazoControlID.SpkConfig, out spkConfigVal)) {
				for(int i=0; i<cboxSpkConfig.Items.Count; i++) {
					if ((uint)(cboxSpkConfig.Items[i] as ComboBoxItem).Tag == spkConfigVal) {
						cboxSpkConfig.SelectedIndex = i;
						bPseudo71 = (spkConfigVal == 0x0103F63F);
						SpeakerTestWithCMSS = ((spkConfigVal & 0x04000000) == 0x04000000);
						ShowHeadphoneLoadSettings((spkConfigVal == 0x80000000));
						SpeakersCtrl.SpeakerConfig = spkConfigVal;
						break;
					}
				}
			}

			// With nothing selected, SpeakersCtrl receives 0 and the gain grid is hidden.
			if (cboxSpkConfig.SelectedIndex == -1) {
				SpeakersCtrl.SpeakerConfig = 0;
				ShowHeadphoneLoadSettings(false);
			}

			SpeakersCtrl.Pseudo71 = bPseudo71;
		}

        private void ShowHeadphoneLoadSettings(bool AShow) {
            // Shown only when the configuration asks for it and the device exposes the headphone
            // load parameter.
            if (AShow && bHasHeadphoneOut)
                gridHpOutGain.Visibility = Visibility.Visible;
            else
                gridHpOutGain.Visibility = Visibility.Collapsed;
        }

		/// <summary>
		/// The 600 Ohms value checks the high-gain radio, and any other readable value checks
		/// normal gain. An unreadable value disables the grid without changing either radio.
		/// </summary>
		private void UpdateHeadphoneLoadSettings() {
            if (bHasHeadphoneOut) {
                uint uVal;
                if (MalCtrl.GetParamInt(MeltazoControlID.SpkHpLoadSettings, out uVal)) {
                    gridHpOutGain.IsEnabled = true;
                    if (uVal == (uint)etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_600Ohms)
                        rbtnHpHighGain.IsChecked = true;
                    else
                        rbtnHpNormalGain.IsChecked = true;
                }
                else
                    gridHpOutGain.IsEnabled = false;
            }
		}

        /// <summary>
        /// The retain checkbox is enabled only while high gain is selected. If the value can't be
        /// read, it is disabled and cleared.
        /// </summary>
        private void UpdateRetainHeadphoneLoadSettings() {
            if (bHasHeadphoneOut) {
                bool bVal;
                if (MalCtrl.GetParamBool(MeltazoControlID.SpkRetainHpLoadSettings, out bVal)) {
                    ckboxRetainHpHighGain.IsEnabled = (rbtnHpHighGain.IsChecked == true);
                    ckboxRetainHpHighGain.IsChecked = bVal;
                }
                else{
                    ckboxRetainHpHighGain.IsEnabled = false;
                    ckboxRetainHpHighGain.IsChecked = false;
                }
            }
        }
		private void InitializeHeadphoneLoadSettings() {
            // bHasHeadphoneOut comes from a parameter check, not a control. Gain-grid visibility
            // is decided later, in ShowHeadphoneLoadSettings.
            bHasHeadphoneOut = MalCtrl.ValidateParamInfo(MeltazoControlID.SpkHpLoadSettings);
            MeltazoUtil.ValidateControl(MeltazoControlID.SpkRetainHpLoadSettings, ckboxRetainHpHighGain);
		}

		/// <summary>
		/// Both radios are hidden first, then shown again for each matching listed item; other
		/// items are ignored. Outside internal test, a failed read hides both radios; in internal
		/// test they keep their current visibility. The switch button is shown whenever at least
		/// one radio is.
		/// </summary>
		private void UpdateMultiplexOutputs() {
			List<_stEnumMultiplexOutputsItemsData> mxOutputList = new List<_stEnumMultiplexOutputsItemsData>();
			if (MalCtrl.GetMultiplexOutputsList(MeltazoControlID.SpkEnumMultiplexOutputs, mxOutputList)) {
				rbtnSpkHpSelectHp.Visibility = Visibility.Collapsed;
				rbtnSpkHpSelectSpk.Visibility = Visibility.Collapsed;
				for (int i=0; i<mxOutputList.Count; i++) {
					if (mxOutputList[i].dwItem == (uint)etMultiplexOutputs.eMultiplexOutSpeaker) 
						rbtnSpkHpSelectSpk.Visibility = Visibility.Visible;
					if (mxOutputList[i].dwItem == (uint)etMultiplexOutputs.eMultiplexOutHeadphone)
						rbtnSpkHpSelectHp.Visibility = Visibility.Visible;
				}
			}
			else if (!MeltazoUtil.IsInternalTest()) {
				rbtnSpkHpSelectHp.Visibility = Visibility.Collapsed;
				rbtnSpkHpSelectSpk.Visibility = Visibility.Collapsed;
			}

			if ((rbtnSpkHpSelectHp.Visibility == Visibility.Visible) || (rbtnSpkHpSelectSpk.Visibility == Visibility.Visible))
				tbtnSpkHpSwitch.Visibility = Visibility.Visible;
			else
				tbtnSpkHpSwitch.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Values other than speaker or headphone leave the radios as they are. The switch toggle
		/// mirrors the headphone radio, so a checked toggle means headphone.
		/// </summary>
		private void SelectCurrentMultiplexOutput() {
			uint uVal;
			if (MalCtrl.GetParamInt(MeltazoControlID.SpkMultiplexOutput, out uVal)) {
				if (uVal == (uint)etMultiplexOutputs.eMultiplexOutSpeaker)
					rbtnSpkHpSelectSpk.IsChecked = true;
				if (uVal == (uint)etMultiplexOutputs.eMultiplexOutHeadphone)
					rbtnSpkHpSelectHp.IsChecked = true;
				tbtnSpkHpSwitch.IsChecked = rbtnSpkHpSelectHp.IsChecked;
			}
		}

		private void AddComboBoxItem(ComboBox AComboBox, uint ASpkConfigID, String AContent) {			
			ComboBoxItem item = new ComboBoxItem();
			item.Foreground = MeltazoUtil.GetComboboxTextColor();
			item.Content = AContent;
			// The Tag is always a uint, which SelectCurrentSpkConfig and GetCurrentSpeakerConfig
			// unbox.
			item.Tag = ASpkConfigID;
			AComboBox.Items.Add(item);
		}

		private bool HasSpeakerConfig(uint ASpkConfig, uint ASpk) {
			return ((ASpkConfig & ASpk) == ASpk);
		}

		private void ckboxSpkSwfMgt_Click(object sender, RoutedEventArgs e) {
			// Writes on every click. Click is not raised when code sets IsChecked, so refreshes
			// don't reach this.
			MalCtrl.SetParamBool(MeltazoControlID.SpkSwfMgtEnable, (ckboxSpkSwfMgt.IsChecked == true));
		}

		private void sldrSpkSwfMgt_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e) {
			if (bUpdateUI) return;

			MalCtrl.SetParamDouble(MeltazoControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq.Value);
		}

		private void cboxSpkConfig_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (bUpdateUI) return;

			uint spkConfigVal = GetCurrentSpeakerConfig();

			// A 0 result (no selection, null item, or an internal-test entry) writes nothing. Any
			// running test is stopped before the write.
			if (spkConfigVal != 0) {
				StopActivities();
				MalCtrl.SetParamInt(MeltazoControlID.SpkConfig, spkConfigVal);
			}
		}

		/// <summary>
		/// Any failure in the cast or unbox is caught and reported as 0, which every caller treats
		/// as no usable configuration.
		/// </summary>
		private uint GetCurrentSpeakerConfig() {
			if (cboxSpkConfig.SelectedIndex >= 0) {
				try {
					ComboBoxItem item = (ComboBoxItem)cboxSpkConfig.SelectedItem;
					if (item != null) { 
						return (uint)item.Tag;
					}
				
					return 0;
				}
				catch {
					Util.PrintDebug("Error: Speaker Configuration Selection Changed");
					return 0;
				}
			}
			else
				return 0;
		}

		/// <summary>
		/// The front pair is always included, since it has no checkbox. Hidden boxes add nothing
		/// even if they were left checked. For example, visible and checked center and rear boxes
		/// give FRONT_LEFT|FRONT_RIGHT|FRONT_CENTER|REAR_LEFT|REAR_RIGHT.
		/// </summary>
		private void ckboxOptSpk_Click(object sender, RoutedEventArgs e) {
			uint phyFlag = ctConsts.CT_SPEAKER_FRONT_LEFT | ctConsts.CT_SPEAKER_FRONT_RIGHT;
			
			if ((ckboxOptSpkCenter.Visibility == Visibility.Visible) && (ckboxOptSpkCenter.IsChecked == true)) 
				phyFlag |= ctConsts.CT_SPEAKER_FRONT_CENTER;
			if ((ckboxOptSpkSub.Visibility == Visibility.Visible) && (ckboxOptSpkSub.IsChecked == true)) 
				phyFlag |= ctConsts.CT_SPEAKER_SUB;
			if ((ckboxOptSpkSide.Visibility == Visibility.Visible) && (ckboxOptSpkSide.IsChecked == true)) 
				phyFlag |= ctConsts.CT_SPEAKER_SIDE_LEFT | ctConsts.CT_SPEAKER_SIDE_RIGHT;
			if ((ckboxOptSpkRear.Visibility == Visibility.Visible) && (ckboxOptSpkRear.IsChecked == true)) 
				phyFlag |= ctConsts.CT_SPEAKER_REAR_LEFT | ctConsts.CT_SPEAKER_REAR_RIGHT;

			MalCtrl.SetParamInt(MeltazoControlID.SpkPhysicalSpkConfig, phyFlag);
		}

		private void ckboxFullRange_Click(object sender, RoutedEventArgs e) {
			// Unchecking front first clears the surround box, so no surround bits are written
			// below.
			if (sender == ckboxFullRgFrontLR) {
				if (ckboxFullRgFrontLR.IsChecked != true) 
					ckboxFullRgSurSpk.IsChecked = false;
			}

			uint spkConfig = GetCurrentSpeakerConfig();	
			uint maxCfgVal = 0;
			// Same low-12-bit mask as UpdateSpeakerSize, so only speakers that the selected
			// configuration has can be written.
			if (spkConfig != 0) 
				maxCfgVal = spkConfig & 0x0FFF;

			uint uVal = 0;
			if (ckboxFullRgFrontLR.IsChecked == true) {
				if (HasSpeakerConfig(maxCfgVal, ctConsts.CT_SPEAKER_FRONT_LEFT | ctConsts.CT_SPEAKER_FRONT_RIGHT))
					uVal |= ctConsts.CT_SPEAKER_FRONT_LEFT | ctConsts.CT_SPEAKER_FRONT_RIGHT;
			}

			// The sub bit is added whenever the mask has it, since this group has no sub checkbox.
			// For example, with a mask of front pair, sub and center, front checked and surround
			// unchecked, the value written is FRONT_LEFT|FRONT_RIGHT|SUB.
			if (HasSpeakerConfig(maxCfgVal, ctConsts.CT_SPEAKER_SUB))
				uVal |= ctConsts.CT_SPEAKER_SUB;

			if ((ckboxFullRgSurSpk.IsEnabled == true) && (ckboxFullRgSurSpk.IsChecked == true)) {
				if (HasSpeakerConfig(maxCfgVal, ctConsts.CT_SPEAKER_FRONT_CENTER))
					uVal |= ctConsts.CT_SPEAKER_FRONT_CENTER;
				if (HasSpeakerConfig(maxCfgVal, (ctConsts.CT_SPEAKER_SIDE_LEFT | ctConsts.CT_SPEAKER_SIDE_RIGHT))) 
					uVal |= ctConsts.CT_SPEAKER_SIDE_LEFT | ctConsts.CT_SPEAKER_SIDE_RIGHT;
				if (HasSpeakerConfig(maxCfgVal, (ctConsts.CT_SPEAKER_REAR_LEFT | ctConsts.CT_SPEAKER_REAR_RIGHT))) 
					uVal |= ctConsts.CT_SPEAKER_REAR_LEFT | ctConsts.CT_SPEAKER_REAR_RIGHT;
			}

			MalCtrl.SetParamInt(MeltazoControlID.SpkSizeSpkConfig, uVal);
		}

		private void ckboxSpkSwfBoost_Click(object sender, RoutedEventArgs e) {
			MalCtrl.SetParamBool(MeltazoControlID.SpkSwfBoostEnable, (ckboxSpkSwfBoost.IsChecked == true));
		}

		/// <summary>
		/// Ready triggers the start-of-test surround changes, and Ended triggers the restore and
		/// resets the button label.
		/// </summary>
		private void OnSpeakerTestStatusChanged(SpeakerTestStatusID AID){
			switch (AID) {
				case SpeakerTestStatusID.SpeakerTestEnable:
					btnSpkTest.IsEnabled = true;
					break;
				case SpeakerTestStatusID.SpeakerTestDisable:
					btnSpkTest.IsEnabled = false;
					break;
				case SpeakerTestStatusID.SpeakerTestReady:
					OnTurnOnOffSurroundEffect(true); 
					break;
				case SpeakerTestStatusID.SpeakerTestStarted:
					btnSpkTest.Content = MeltazoUtil.GetResourceString("resStrStop");
					break;
				case SpeakerTestStatusID.SpeakerTestEnded:
                    OnTurnOnOffSurroundEffect(false);
                    btnSpkTest.Content = MeltazoUtil.GetResourceString("resStrTest");
                    break;
				default:
					break;
			}
		}

        /// <summary>
        /// Called with false before THXSurround parameters are changed, and with true after they
        /// are restored.
        /// </summary>
        private void TempPauseProfileUpdateForTHXSurround(bool AEnable) {
            if (OnPauseProfileUpdate != null)
                OnPauseProfileUpdate(AEnable);
        }
        #region CMSS
        /// <summary>
        /// Delegate type used to pass HandleTurnOnOffSurroundEffect and its bool argument to
        /// Dispatcher.Invoke.
        /// </summary>
        public delegate void SurroundEffectFunction(bool AEnable);
        private void OnTurnOnOffSurroundEffect(bool ASpeakerTestStart) {
            // Invoke runs the handler synchronously on the page's dispatcher thread at Normal
            // priority, so the caller waits until the surround change, including its sleeps, is
            // done.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new SurroundEffectFunction(HandleTurnOnOffSurroundEffect),
                                ASpeakerTestStart);
        }

        /// <summary>
        /// The end call must take the same path as the start call, because each path restores only
        /// the state fields that it saved.
        /// </summary>
        private void HandleTurnOnOffSurroundEffect(bool ASpeakerTestStart) {
            if (SpeakerTestWithCMSS)
                TurnOnSurroundEffectForVirtualSpeakersTest(ASpeakerTestStart);
            else
                TurnOffSurroundEffectForSpeakersTest(ASpeakerTestStart);
        }

        /// <summary>
        /// On start: switches surround on if it was off, and forces the value to 1 after saving the
        /// old one. On end: restores the value, switches surround off if it was switched on, and
        /// always resumes profile updates.
        /// </summary>
        private void TurnOnSurroundEffectForVirtualSpeakersTest(bool ASpeakerTestStart) {
            if (ASpeakerTestStart) {
                try {
                    bool bVal;
                    if (MalCtrl.GetParamBool(MeltazoControlID.THXSurroundEnable, out bVal)) {
                        IsCMSSDisable = !bVal;
                        if (IsCMSSDisable) {
                            TempPauseProfileUpdateForTHXSurround(false);
                            MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, true);
                            // A 500 ms wait follows the enable change. The wait after the value
                            // change is skipped when this one has already run.
                            Thread.Sleep(500);
                        }
                    } else
                        IsCMSSDisable = false;

                    double dVal;
                    if (MalCtrl.GetParamDouble(MeltazoControlID.THXSurroundValue, out dVal)) {
                        CMSSValue = dVal;
                        if (CMSSValue != 1) {
                            TempPauseProfileUpdateForTHXSurround(false);
                            MalCtrl.SetParamDouble(MeltazoControlID.THXSurroundValue, 1);
                            if (!IsCMSSDisable)
                                Thread.Sleep(500);
                        }
                    } else
                        CMSSValue = 1;
                } catch {
                    // A failure resets CMSSValue to 1, so the end of the test writes no value
                    // back.
                    CMSSValue = 1;
                }
            } else {
                if (CMSSValue != 1) {
                    try {
                        MalCtrl.SetParamDouble(MeltazoControlID.THXSurroundValue, CMSSValue);
                    } catch { }
                    // Reset to 1 even if the restore throws, so the next test saves a fresh value.
                    CMSSValue = 1;
                }
                if (IsCMSSDisable) {
                    IsCMSSDisable = false;
                    try {
                        MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, false);
                    } catch { };
                }
                // Runs on every end call in this path, even when nothing was changed at the start.
                TempPauseProfileUpdateForTHXSurround(true);
             }
        }

        /// <summary>
        /// On start: if surround is on, switches it off and records that. On end: switches it back
        /// on and resumes profile updates, but only when the start switched it off.
        /// </summary>
        private void TurnOffSurroundEffectForSpeakersTest(bool ASpeakerTestStart) {
            if (ASpeakerTestStart) {
                try {
                    bool bVal;
                    if (MalCtrl.GetParamBool(MeltazoControlID.THXSurroundEnable, out bVal)) {
                        IsCMSSEnable = bVal;
                        if (IsCMSSEnable) {
                            TempPauseProfileUpdateForTHXSurround(false);
                            MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, false);
                            Thread.Sleep(500);
                        }
                    }
                    else 
                        IsCMSSEnable = false;   
                } catch {
                    // A failure counts as not switched, so the end of the test does not switch
                    // surround on.
                    IsCMSSEnable = false;   
                }
            } else {
                if (IsCMSSEnable) {
                    IsCMSSEnable = false;
                    try {
                        MalCtrl.SetParamBool(MeltazoControlID.THXSurroundEnable, true);
                    } catch { };
                    TempPauseProfileUpdateForTHXSurround(true);
                }
            }
        }
        #endregion

		/// <summary>
		/// The same button starts or stops the test, depending on SpeakersCtrl's current state.
		/// </summary>
		private void btnSpkTest_Click(object sender, RoutedEventArgs e) {
			if (SpeakersCtrl.SpeakerTesting()) 
				SpeakersCtrl.StopSpeakersTest();
			else
				SpeakersCtrl.StartSpeakersTest();
		}

		private void rbtnSpkHpSelectSpkHpClick(object sender, RoutedEventArgs e) {
			// Mapping: a checked headphone radio or a checked toggle selects headphone, and a
			// checked speaker radio selects speakers. For example, clicking the headphone radio so
			// it becomes checked passes false, which selects headphone.
			if (sender == rbtnSpkHpSelectHp)
				SelectSpeakersHeadphonesMux(rbtnSpkHpSelectHp.IsChecked != true);
			else if (sender == rbtnSpkHpSelectSpk)
				SelectSpeakersHeadphonesMux(rbtnSpkHpSelectSpk.IsChecked == true);
			else if (sender == tbtnSpkHpSwitch)
				SelectSpeakersHeadphonesMux(tbtnSpkHpSwitch.IsChecked != true);
		}

		private void SelectSpeakersHeadphonesMux(bool ASelectSpeakers) {
			etMultiplexOutputs mux = (ASelectSpeakers) ? etMultiplexOutputs.eMultiplexOutSpeaker : etMultiplexOutputs.eMultiplexOutHeadphone;
			MalCtrl.SetParamInt(MeltazoControlID.SpkMultiplexOutput, (uint)mux);			
		}

		private void SpeakersHeadphonesMux_Checked(object sender, RoutedEventArgs e) {
			// Checked is also raised when SelectCurrentMultiplexOutput checks a radio in code, so
			// an output change coming from the device stops a running test too.
			StopActivities();
		}

		private void btnSpkCalibrator_Click(object sender, RoutedEventArgs e) {
			if (sSpeakerCalibratorFilename != "") 
                MeltazoUtil.ProcessStart(sSpeakerCalibratorFilename);
		}

        private void ckboxRetainHpHighGain_Click(object sender, RoutedEventArgs e) {
            // Writes the retain flag exactly as the checkbox now shows it.
            MalCtrl.SetParamBool(MeltazoControlID.SpkRetainHpLoadSettings, (ckboxRetainHpHighGain.IsChecked == true));
        }

		/// <summary>
		/// High gain needs confirmation. Cancel re-checks the normal radio and returns without
		/// writing; setting IsChecked in code does not raise Click, so this handler is not
		/// re-entered.
		/// </summary>
		private void rbtnHeadphoneGain_Click(object sender, RoutedEventArgs e) {
			etEnumHeadphoneLoadSelect hpLoad = (rbtnHpHighGain.IsChecked == true) ? etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_600Ohms : etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_32Ohms;

			if (hpLoad == etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_600Ohms) {
				if (MessageBox.Show(MeltazoUtil.GetResourceString("resStrConfirmSetHpLoadToHighGain"), App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) {
					rbtnHpNormalGain.IsChecked = true;
					return;
				}
			}
			MalCtrl.SetParamInt(MeltazoControlID.SpkHpLoadSettings, (uint)hpLoad);
		}
	}
}
