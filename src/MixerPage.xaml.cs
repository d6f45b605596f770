/*
 * Places the mixer sliders built by CTAudioMixerMgr into playback and recording panels and keeps
 * one selected slider whose side panel shows per-channel balance, mic boost, AGC, input-device
 * retasking and listen-to-device options. Library and native callbacks are posted to the page's
 * dispatcher before any element is touched. Full setup waits for the first Loaded event, or for
 * ResetPage with an immediate update on a loaded page. While the page cannot update, changes only
 * set notify flags that the next Loaded event applies. bUpdateUI is raised around programmatic
 * value changes, and UnloadPage releases the panel's registrations.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MixerPage.xaml
    /// </summary>
    public partial class MixerPage : MeltazoPage
    {
        /// <summary>
        /// True until the page has been fully built. While it is set, UpdateFeature and device
        /// notifications skip their work, because the next Loaded event rebuilds everything from
        /// the current state. ResetPage sets it again whenever it cannot rebuild at once.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Raised while this code writes slider, balance or checkbox values itself. The
        /// value-changed handlers return early while it is set, so values refreshed from the device
        /// are not written back to it.
        /// </summary>
        private bool bUpdateUI = false;
        private MeltazoControl MalCtrl;

        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Owns the list of mixer sliders and their volume registrations. This page only places
        /// those sliders and forwards callbacks to the manager.
        /// </summary>
        private CTAudioMixerMgr AudioMixerMgr;

        /// <summary>
        /// The delegate fields keep each callback referenced for the page's lifetime. This matters
        /// wherever a delegate is handed on as a function pointer to unmanaged code.
        /// </summary>
        private AudioLibAVolumeCallbackHandle AudLibVolumeCallback;
        private AudioLibDeviceNotifyCallbackHandle AudLibDeviceNotifyCallback;

        /// <summary>
        /// One delegate serves both the boost and the AGC registrations. OnMicControlChangeCallback
        /// tells them apart by the part subtype in the change data.
        /// </summary>
        private MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC MicControlChangeCallbackProc;
        /// <summary>
        /// Passed to AudioMixerMgr in the constructor. OnMonitoringControlChangeCallback filters
        /// its events and hands them back to the manager.
        /// </summary>
        private MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC MonitoringControlChangeCallbackProc;

        /// <summary>
        /// These are registration handles, and IntPtr.Zero means nothing is registered. The
        /// Unregister helpers reset a handle only when unregistering succeeds, so a failed release
        /// is retried on the next call.
        /// </summary>
        private IntPtr MicBoostChangeHandle = IntPtr.Zero;
        private IntPtr MicAGCChangeHandle = IntPtr.Zero;

        private IntPtr OutputVolumeOfAudioInputEndpointChangeHandle = IntPtr.Zero;
        private IntPtr OutputMuteOfAudioInputEndpointChangeHandle = IntPtr.Zero;

        /// <summary>
        /// Handles used by the hardware monitoring mode. The listen slider writes master volume
        /// through the first and the listen checkbox writes mute through the second. Each is used
        /// only when it is non-zero.
        /// </summary>
        private IntPtr MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle = IntPtr.Zero;
        private IntPtr MuteForTheOutputVolumeOfAudioInputEndpointHandle = IntPtr.Zero;

        /// <summary>
        /// Set once by RegisterAudioEndpointMonitoringChangeCallback and reused by later
        /// selections. It is released only in UnloadPage.
        /// </summary>
        private IntPtr AudioEndpointMonitoringChangeHandle = IntPtr.Zero;
        private MeltazoLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC AudioEndpointMonitoringChangeCallbackProc;

        /// <summary>
        /// Soundcore object opened for the selected slider's endpoint when device retasking works
        /// for it. When it is null, the multiplex-input code falls back to the current playback
        /// soundcore object from MalCtrl.
        /// </summary>
        private SoundCoreObject CurrentSndCoreObject = null;

        /// <summary>
        /// Endpoint whose per-channel volumes the balance controls currently show. It is empty when
        /// balance is hidden, so volume callbacks for any endpoint then leave the balance controls
        /// alone.
        /// </summary>
        private string SelectedMixerBalanceEndpointID = "";

        /// <summary>
        /// The slider whose settings panel is shown. It is null when nothing is selected or when
        /// the input-device toggle owns the panel.
        /// </summary>
        private CTMixerControl CurrentMixerControl;

        /// <summary>
        /// Channel count last used to lay out the balance controls. A property-change notification
        /// rebuilds the controls only when the device reports a different count.
        /// </summary>
        private int LastChannelCount;

        /// <summary>
        /// Per-instance event context passed with this page's own writes. Monitoring callbacks that
        /// carry it are ignored, so the page does not react to changes it made itself.
        /// </summary>
        private Guid guidMixerSlider;

        /// <summary>
        /// Deferred-work flags. Each is set when a change arrives while the page cannot update,
        /// then applied and cleared on the next Loaded event or full initialization.
        /// </summary>
        private bool ChannelChangeNotify = false;
        private bool MixerChangedNotify = false;
        private bool InputDeviceChangeNotify = false;
        /// <summary>
        /// True when the speaker configuration matches the value tested in SetPseudo71BalanceCtrls.
        /// The side-left and side-right balance controls then mirror the rear controls.
        /// </summary>
        private bool bPseudo71 = false;

        #region Constructor
        /// <summary>
        /// Creates the mixer manager with the monitoring callback and this page's GUID, and
        /// registers for master-volume and device notifications. The settings panel stays hidden
        /// and no slider is placed until the page initializes.
        /// </summary>
        public MixerPage(MeltazoControl ACtrl, CTAudioLibrary AudioLib)
        {
            InitializeComponent();

            gridMixerSettings.Visibility = Visibility.Collapsed;

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;

            guidMixerSlider = Guid.NewGuid();

            // Audio Library
            AudLibVolumeCallback = new AudioLibAVolumeCallbackHandle(OnAudLibMasterVolumeCallback);

            // Soundcore and DSP
            MicControlChangeCallbackProc = new MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC(OnMicControlChangeCallback);
            MonitoringControlChangeCallbackProc = new MeltazoLegacy.PFNCTREGISTERCONTROLCHANGEPROC(OnMonitoringControlChangeCallback);

            // Audio Mixer Manager
            AudioMixerMgr = new CTAudioMixerMgr(AudioLibrary, MonitoringControlChangeCallbackProc, guidMixerSlider);
            AudioMixerMgr.RegisterAudioMixerVolumeCallback(AudLibVolumeCallback);

            // Audio Library
            AudLibDeviceNotifyCallback = new AudioLibDeviceNotifyCallbackHandle(OnAudLibDeviceNotifyCallback);
            AudioLibrary.RegisterDeviceNotifyCallback(AudLibDeviceNotifyCallback);

            AudioEndpointMonitoringChangeCallbackProc = new MeltazoLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC(OnAudioEndpointMonitoringChangeCallback);
        }
        #endregion

        #region Base Class Override Methods
        /// <summary>
        /// With AUpdateNow on a loaded page, the page is rebuilt immediately. Otherwise
        /// bFirstLaunch is set, so the next Loaded event performs a full rebuild instead of only
        /// applying the notify flags.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow && IsLoaded)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            // Only mixer-group features and the speaker configuration concern this page. A
            // SpkConfig change passes even when it comes from another group; any other ID from
            // another group is dropped.
            if (AGroupID != MeltazoGroupID.Mixer && AID != MeltazoControlID.SpkConfig)
                return;

            // Nothing has been built yet, so there is nothing to refresh; the first initialization
            // reads the current state.
            if (bFirstLaunch)
            {
                Util.PrintDebug("MixerPage: Do not need to update");
                return;
            }

            switch (AID)
            {
                case MeltazoControlID.MixerEnumMultiplexInputs:
                case MeltazoControlID.MixerMultiplexInput:
                    {
                        // When the update cannot run now, the flag makes the next Loaded event
                        // enumerate the inputs again.
                        if (AUpdateNow)
                            UpdateInputDeviceMultiplex(AID);
                        else
                            InputDeviceChangeNotify = true;
                    }
                    break;
                case MeltazoControlID.MixerEnumDirectMonitorSource:
                    break;
                case MeltazoControlID.MixerDirectMonitorLineIn1Enable:
                case MeltazoControlID.MixerDirectMonitorLineIn2Enable:
                case MeltazoControlID.MixerDirectMonitorMic1Enable:
                case MeltazoControlID.MixerDirectMonitorMic2Enable:
                case MeltazoControlID.MixerDirectMonitorFPMic1Enable:
                case MeltazoControlID.MixerDirectMonitorFPAux1Enable:
                    // The listen checkbox is refreshed only when the selected slider uses
                    // soundcore monitoring, the mode whose state is read from MalCtrl parameters.
                    if (CurrentMixerControl != null)
                    {
                        if(CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring)
                            UpdateSoundcoreProprietryInputMonitoring(CurrentMixerControl.MalControlID);
                    }
                    break;
                case MeltazoControlID.SpkConfig:
                    {
                        // Speaker configuration affects the playback endpoint. The balance
                        // controls are rebuilt only if they currently show that endpoint, because
                        // its channel count may have changed.
                        if (AudioLibrary.PlaybackEndpointID == SelectedMixerBalanceEndpointID)
                        {
                            if(AUpdateNow)
                                InitializeMixerBalanceCtrls(CurrentMixerControl);
                            else
                                ChannelChangeNotify = true;
                        }
                        break;
                    }
            }
        }
        #endregion

        #region MixerPage Events
        /// <summary>
        /// The first load runs full initialization. Later loads apply only the work deferred while
        /// the page was hidden, in this order: slider rebuild, balance rebuild, input list.
        /// </summary>
        private void MixerPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else 
            {
                if (MixerChangedNotify)
                    RefreshMixerControls();

                if (ChannelChangeNotify)
                    InitializeMixerBalanceCtrls(CurrentMixerControl);

                if (InputDeviceChangeNotify)
                    UpdateInputDeviceMultiplex(MeltazoControlID.MixerEnumMultiplexInputs);

                // If the input-device section exists but its toggle is off, no owner holds the
                // settings panel any more, so a control is selected again.
                if (gridMixerRecInputDevice.Visibility == Visibility.Visible && btnMixerRecInputDevice.IsChecked == false)
                {
                    ResetCurrentMixerControl();
                }
            }
        }

        /// <summary>
        /// Every notify flag is cleared afterwards, because InitializeControls and UpdateControls
        /// have already read the current state.
        /// </summary>
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();

            ChannelChangeNotify = false;
            MixerChangedNotify = false;
            InputDeviceChangeNotify = false;
        }
        #endregion

        #region Audio Library Callback
        /// <summary>
        /// The data is posted to the page's dispatcher, so the handler that touches WPF controls
        /// runs on the thread that owns them.
        /// </summary>
        private void OnAudLibMasterVolumeCallback(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA AData, float[] AflChannelVolumesArray)
        {
            this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new AudioLibAVolumeCallbackHandle(HandleAudLibVolumeCallback),
                        AData,
                        new object[] { AflChannelVolumesArray });
        }

        /// <summary>
        /// The manager updates its own sliders first. Then, if the callback is for the endpoint
        /// shown in the balance panel, channel i's volume goes to the balance control for index i;
        /// indices past 7 have no control and are skipped. bUpdateUI stops MixerBalanceValueChanged
        /// from writing these values back.
        /// </summary>
        private void HandleAudLibVolumeCallback(MeltazoLegacy.CTREGISTERVOLUMEPROC_DATA AData, float[] AflChannelVolumesArray)
        {
            AudioMixerMgr.UpdateAudLibVolumeCallback(AData);

            if (AData.lpcwszAudEndpointID == SelectedMixerBalanceEndpointID)
            {
                if (AflChannelVolumesArray.Length > 0)
                {
                    bUpdateUI = true;
                    for (int i = 0; i < AflChannelVolumesArray.Length; i++)
                    {
                        CTMixerBalanceControl ctrlMixerBalance = GetCTMixerBalanceControl(i);
                        if (ctrlMixerBalance != null)
                            ctrlMixerBalance.BalanceVolume = AflChannelVolumesArray[i];
                    }
                    // In pseudo 7.1 mode the side controls carry the rear controls' channel
                    // indices, so they copy the rear values just written. Any values written to
                    // them from array indices 6 and 7 are overwritten.
                    if (bPseudo71)
                    {
                        mbcBalanceSL.BalanceVolume = mbcBalanceRL.BalanceVolume;
                        mbcBalanceSR.BalanceVolume = mbcBalanceRR.BalanceVolume;
                    }
                    bUpdateUI = false;
                }
            }
        }

        private void OnAudLibDeviceNotifyCallback(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            // Posted to the dispatcher for the same reason as the volume callback, because the
            // handler adds and removes sliders.
            this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new AudioLibDeviceNotifyCallbackHandle(HandleAudLibDeviceNotifyCallback),
                        ADeviceNotify,
                        new object[] { AData });
        }

        /// <summary>
        /// Before first initialization the event is dropped. While the page is not loaded, only
        /// MixerChangedNotify is set, so the next Loaded event rebuilds all sliders. Otherwise a
        /// state change adds or removes one endpoint's slider, and a property change may lay out
        /// the balance controls again.
        /// </summary>
        private void HandleAudLibDeviceNotifyCallback(MeltazoLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MeltazoLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            if (bFirstLaunch)
            {
                Util.PrintDebug("MixerPage: DeviceNotifyCallback - Do not need to update");
                return;
            }
            if (!IsLoaded)
            {
                MixerChangedNotify = true;

                Util.PrintDebug("MixerPage: DeviceNotifyCallback - Currently not loaded");
                return;
            }

            if (ADeviceNotify == MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged)
            {
                UpdateMixerControls(AData.lpcwszAudEndpointID, AData.stateAudEndpoint);
            }
            else if (ADeviceNotify == MeltazoLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_PropertyValueChanged)
            {
                UpdateMixerBalanceControls(AData.lpcwszAudEndpointID);
            }
        }
        #endregion

        #region Mixer Controls
        /// <summary>
        /// Order matters here. Sliders must exist before ResetCurrentMixerControl picks one, and
        /// the multiplex section's visibility is settled first because ResetCurrentMixerControl
        /// branches on it.
        /// </summary>
        private void InitializeControls()
        {
            InitializeMixerControls();
            InitializeInputDeviceMultiplex();
            ResetCurrentMixerControl();
        }
        
        private void UpdateControls()
        {
            UpdateInputDeviceMultiplex(MeltazoControlID.MixerEnumMultiplexInputs);
        }

        /// <summary>
        /// Used when device changes arrived while the page was unloaded. It rebuilds all sliders
        /// and selects a control again, leaving the multiplex section as it was.
        /// </summary>
        private void RefreshMixerControls()
        {
            InitializeMixerControls();
            ResetCurrentMixerControl();
        }

        /// <summary>
        /// The old selection is released and both panels are emptied before the manager builds
        /// fresh sliders, so no stale slider stays placed or selected. Playback and
        /// output-volume-of-input sliders go to the playback panel and recording sliders to the
        /// recording panel; a slider of any other type is not placed. Every slider gets the
        /// settings click handler.
        /// </summary>
        private void InitializeMixerControls()
        {
            bUpdateUI = true;

            if (CurrentMixerControl != null)
            {
                CurrentMixerControl.IsMixerSelected = false;
                CurrentMixerControl = null;
            }

            spnlMixerPlaybackCtrls.Children.Clear();
            spnlMixerRecordingCtrls.Children.Clear();

            AudioMixerMgr.InitializeMixerControls(AudioLibrary.AdapterName);
            
            for (int i = 0; i < AudioMixerMgr.AudioMixerCtrlDataList.Count; i++)
            {
                CTMixerControl mixerCtrl = AudioMixerMgr.AudioMixerCtrlDataList[i].MixerSlider;
                mixerCtrl.SettingsButtonClick += new RoutedEventHandler(HandleMixerSettingsClick);

                switch (mixerCtrl.MixerControlType)
                {
                    case CTMixerControl.CTMixerControlType.CTMixerPlayback:
                    case CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput:
                        {
                            spnlMixerPlaybackCtrls.Children.Add(mixerCtrl);
                            break;
                        }
                    case CTMixerControl.CTMixerControlType.CTMixerRecording:
                        {
                            spnlMixerRecordingCtrls.Children.Add(mixerCtrl);
                            break;
                        }
                }
            }
            
            spnlMixerPlaybackCtrls.UpdateLayout();
            spnlMixerRecordingCtrls.UpdateLayout();

            bUpdateUI = false;
            MixerChangedNotify = false;
        }
        /// <summary>
        /// For an active endpoint, the manager builds a new slider; a null result means nothing
        /// changes. Any other state removes that endpoint's slider, searching the playback panel
        /// first and then the recording panel. The manager's entry is dropped only when a slider
        /// was actually removed.
        /// </summary>
        private void UpdateMixerControls(string AAudEndpointID, MeltazoLegacy.CTAUDENDPOINTSTATE AEndpointState)
        {
            bUpdateUI = true;
            
            if (AEndpointState == MeltazoLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
            {
                CTMixerControl mixerCtrl = AudioMixerMgr.AddMasterVolumeMixerControl(AAudEndpointID, AudioLibrary.AdapterName);

                if (mixerCtrl != null)
                {
                    mixerCtrl.SettingsButtonClick += new RoutedEventHandler(HandleMixerSettingsClick);

                    switch (mixerCtrl.MixerControlType)
                    {
                        case CTMixerControl.CTMixerControlType.CTMixerPlayback:
                            {
                                // The current playback endpoint and sliders of endpoint type 2 go
                                // to the top of the playback panel; all other playback sliders are
                                // appended.
                                if (AAudEndpointID == AudioLibrary.PlaybackEndpointID) // move the playback device to first control
                                    spnlMixerPlaybackCtrls.Children.Insert(0, mixerCtrl);
                                else if (mixerCtrl.MixerEndpointType == 2)
                                    spnlMixerPlaybackCtrls.Children.Insert(0, mixerCtrl);
                                else
                                    spnlMixerPlaybackCtrls.Children.Add(mixerCtrl);

                                spnlMixerPlaybackCtrls.UpdateLayout();
                                break;
                            }
                        case CTMixerControl.CTMixerControlType.CTMixerRecording:
                            {
                                spnlMixerRecordingCtrls.Children.Add(mixerCtrl);
                                spnlMixerRecordingCtrls.UpdateLayout();
                                break;
                            }
                    }

                    // The settings panel is anchored again, because inserting a slider can shift
                    // the selected one.
                    UpdateMixerSettingsPostion();
                }
            }
            else
            {
                bool bDevFound = false;
                // The search stops at the first playback-panel slider with this endpoint ID. If
                // that slider is not a plain playback slider, such as an output-volume-of-input
                // slider, it is kept, bDevFound stays false and the recording panel is searched
                // next.
                for (int i = 0; i < spnlMixerPlaybackCtrls.Children.Count; i++)
                {
                    if (spnlMixerPlaybackCtrls.Children[i] is CTMixerControl)
                    {
                        if (((CTMixerControl)spnlMixerPlaybackCtrls.Children[i]).MixerEndpointID == AAudEndpointID)
                        {
                            if (((CTMixerControl)spnlMixerPlaybackCtrls.Children[i]).MixerControlType == CTMixerControl.CTMixerControlType.CTMixerPlayback)
                            {
                                // The selection is cleared when its slider is removed, which lets
                                // UpdateMixerSettingsPostion pick another control.
                                if (CurrentMixerControl == (CTMixerControl)spnlMixerPlaybackCtrls.Children[i])
                                {
                                    CurrentMixerControl = null;
                                }

                                spnlMixerPlaybackCtrls.Children.RemoveAt(i);
                               
                                spnlMixerPlaybackCtrls.UpdateLayout();
                                bDevFound = true;
                            }
                            break;
                        }
                    }
                }

                if (!bDevFound)
                {
                    for (int i = 0; i < spnlMixerRecordingCtrls.Children.Count; i++)
                    {
                        if (spnlMixerRecordingCtrls.Children[i] is CTMixerControl)
                        {
                            if (((CTMixerControl)spnlMixerRecordingCtrls.Children[i]).MixerEndpointID == AAudEndpointID)
                            {
                                if (CurrentMixerControl == (CTMixerControl)spnlMixerRecordingCtrls.Children[i])
                                {
                                    CurrentMixerControl = null;
                                }

                                spnlMixerRecordingCtrls.Children.RemoveAt(i);
                                spnlMixerRecordingCtrls.UpdateLayout();
                                bDevFound = true;
                                break;
                            }
                        }
                    }
                }

                if (bDevFound)
                {
                    AudioMixerMgr.RemoveMasterVolumeMixerControl(AAudEndpointID);
                    UpdateMixerSettingsPostion();
                }
            }
            
            bUpdateUI = false;
        }

        /// <summary>
        /// Runs on a property change. Only the selected slider's endpoint matters, and the balance
        /// controls are laid out again only when the channel count read now differs from
        /// LastChannelCount. A failed read changes nothing.
        /// </summary>
        private void UpdateMixerBalanceControls(string AAudEndpointID)
        {
            if (CurrentMixerControl != null)
            {
                if (CurrentMixerControl.MixerEndpointID == AAudEndpointID)
                {
                    int channelCount = 0;
                    if (MeltazoLegacy.CSCTGetChannelCount(AAudEndpointID, ref channelCount) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        if (channelCount != LastChannelCount)
                            UpdateMixerBalanceCtrls(AAudEndpointID, channelCount);
                    }
                }
            }
        }

        /// <summary>
        /// When the selection was lost because its slider was removed, a new control is chosen,
        /// unless the input-device toggle is shown and checked; in that case the panel stays with
        /// the toggle. The panel is then moved beside its owner.
        /// </summary>
        private void UpdateMixerSettingsPostion() {
            if (CurrentMixerControl == null)
            {
                if (gridMixerRecInputDevice.Visibility != Visibility.Visible || btnMixerRecInputDevice.IsChecked == false)
                    ResetCurrentMixerControl();
            }

            SetMixerSettingsPosition();
        }

        /// <summary>
        /// When the input-device section exists, the panel opens on it with no slider selected.
        /// InitializeSettingsCtrls(null) checks the toggle again and shows the retask grid.
        /// Otherwise the first slider with settings enabled becomes selected, searching the
        /// playback panel first. If there is no such slider, the panel is hidden.
        /// </summary>
        private void ResetCurrentMixerControl()
        {
            if (CurrentMixerControl != null)
            {
                CurrentMixerControl.IsMixerSelected = false;
                CurrentMixerControl = null;
            }

            if (gridMixerRecInputDevice.Visibility == Visibility.Visible)
            {
                gridMixerSettings.Visibility = Visibility.Visible;
                btnMixerRecInputDevice.IsChecked = false;
                InitializeSettingsCtrls(null);
            }
            else
            {
                CurrentMixerControl = SearchSettingsEnableControl(spnlMixerPlaybackCtrls);
                if (CurrentMixerControl == null)
                    CurrentMixerControl = SearchSettingsEnableControl(spnlMixerRecordingCtrls);

                if (CurrentMixerControl != null)
                {
                    gridMixerSettings.Visibility = Visibility.Visible;
                    CurrentMixerControl.IsMixerSelected = true;
                    btnMixerRecInputDevice.IsChecked = false;
                    InitializeSettingsCtrls(CurrentMixerControl);
                }
                else
                    gridMixerSettings.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns the first CTMixerControl child whose EnableMixerSettings is set, skipping
        /// children of other types. Returns null when there is none.
        /// </summary>
        private CTMixerControl SearchSettingsEnableControl(StackPanel AStackPanel)
        {
            for (int i = 0; i < AStackPanel.Children.Count; i++)
            {
                if (AStackPanel.Children[i] is CTMixerControl)
                {
                    if (((CTMixerControl)AStackPanel.Children[i]).EnableMixerSettings)
                        return (CTMixerControl)AStackPanel.Children[i];
                }
            }

            return null;
        }
        
        /// <summary>
        /// All four separators are shown first. Then, unless the listen section is visible, the
        /// separator of the first visible section among balance, boost, AGC and retask is
        /// collapsed. When listen is visible, every separator stays. Example: with listen and
        /// balance hidden and boost visible, only sepMixerMicBoost is collapsed.
        /// </summary>
        private void HideSettingsSeperator() {

            sepMixerBalance.Visibility = Visibility.Visible;
            sepMixerMicBoost.Visibility = Visibility.Visible;
            sepMixerMicAGC.Visibility = Visibility.Visible;
            sepMixerDeviceRetask.Visibility = Visibility.Visible;

            if (!(gridMixerMicListen.Visibility == Visibility.Visible))
            {
                if (!(gridMixerBalance.Visibility == Visibility.Visible))
                {
                    if (!(gridMixerMicBoost.Visibility == Visibility.Visible))
                    {
                        if (!(gridMixerMicAGC.Visibility == Visibility.Visible))
                        {
                            if (gridMixerDeviceRetask.Visibility == Visibility.Visible)
                                sepMixerDeviceRetask.Visibility = Visibility.Collapsed;
                        }
                        else
                            sepMixerMicAGC.Visibility = Visibility.Collapsed;
                    }
                    else
                        sepMixerMicBoost.Visibility = Visibility.Collapsed;
                }
                else
                    sepMixerBalance.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region InputDeviceMultiplex Control
        private void InitializeInputDeviceMultiplex()
        {
            // MeltazoUtil.ValidateControl decides this section for the multiplex input feature.
            // Later code reads gridMixerRecInputDevice.Visibility to know whether the section is
            // offered.
            MeltazoUtil.ValidateControl(MeltazoControlID.MixerMultiplexInput, gridMixerRecInputDevice);
        }
        
        /// <summary>
        /// Does nothing unless the input-device section is shown. An enumeration change rebuilds
        /// the radio buttons and then reselects; a selection change only reselects. The notify flag
        /// is cleared in every case.
        /// </summary>
        private void UpdateInputDeviceMultiplex(MeltazoControlID AID)
        {
            if (gridMixerRecInputDevice.Visibility == Visibility.Visible)
            {
                switch (AID)
                {
                    case MeltazoControlID.MixerEnumMultiplexInputs:
                        UpdateMultiplexInputs();
                        SelectCurrentMultiplexInput();          
                        break;
                    case MeltazoControlID.MixerMultiplexInput:
                        SelectCurrentMultiplexInput();
                        break;
                }
            }
            InputDeviceChangeNotify = false;
        }
        
        private void UpdateMultiplexInputs()
        {
            // The radio buttons are cleared first, so the list stays empty when no soundcore
            // object is available. Items whose name lookup returns an empty string get no button.
            spnlMixerInputDevCtrls.Children.Clear();

            SoundCoreObject sndCoreObj = CurrentSndCoreObject;

            if (sndCoreObj == null)
                sndCoreObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();

            if (sndCoreObj == null)
                return;

            List<CTSoundCore._stEnumMultiplexInputItemsData> EnumList = new List<CTSoundCore._stEnumMultiplexInputItemsData>();
            
            if (sndCoreObj.GetMultiplexInputsList(MeltazoControlID.MixerEnumMultiplexInputs, EnumList))
            {
                for (int i = 0; i < EnumList.Count; i++)
                {
                    string temp = MeltazoUtil.GetMultiplexInputsName(EnumList[i].dwItem);
                    if (temp != "")
                        AddRadioButton(spnlMixerInputDevCtrls, EnumList[i].dwItem, temp);
                }
            }
            else if (MeltazoUtil.IsInternalTest()) // Debugging Purpose
            {
                AddRadioButton(spnlMixerInputDevCtrls, 0, MeltazoUtil.GetResourceString("resStrRearMic"));
                AddRadioButton(spnlMixerInputDevCtrls, 3, MeltazoUtil.GetResourceString("resStrRearLineIn"));
                AddRadioButton(spnlMixerInputDevCtrls, 2, MeltazoUtil.GetResourceString("resStrFrontMic"));
                AddRadioButton(spnlMixerInputDevCtrls, 1, MeltazoUtil.GetResourceString("resStrFrontAuxiliary"));
                AddRadioButton(spnlMixerInputDevCtrls, 4, MeltazoUtil.GetResourceString("resStrMic"));
                AddRadioButton(spnlMixerInputDevCtrls, 5, MeltazoUtil.GetResourceString("resStrLineIn"));
            }
        }
        
        private void AddRadioButton(Panel AParentPanel, uint AMultiplexInputID, string AContent)
        {
            RadioButton radioBtn = new RadioButton();

            radioBtn.Style = MeltazoUtil.GetResourceStyle("PageRadioButtonStyle");
            radioBtn.Height = 30;
            radioBtn.Content = AContent;
            // Tag is stored as a boxed uint, and readers unbox it with (uint), so its type must
            // stay uint.
            radioBtn.Tag = AMultiplexInputID;
            radioBtn.Click += RadioButtonMixerInputDeviceClick;

            AParentPanel.Children.Add(radioBtn);
        }
        
        /// <summary>
        /// Reads the active input ID and checks the first radio button whose tag matches. If the
        /// read fails or no tag matches, this call checks nothing. Every child of the panel must be
        /// a RadioButton with a uint tag, as AddRadioButton creates, for the cast to succeed.
        /// </summary>
        private void SelectCurrentMultiplexInput()
        {
            SoundCoreObject sndCoreObj = CurrentSndCoreObject;

            if (sndCoreObj == null)
                sndCoreObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();
            
            if (sndCoreObj == null)
                return;
            
            uint currentID = 0;
            if (sndCoreObj.GetParamInt(MeltazoControlID.MixerMultiplexInput, out currentID))
            {
                for (int i = 0; i < spnlMixerInputDevCtrls.Children.Count; i++) {
                    if ((uint)(spnlMixerInputDevCtrls.Children[i] as RadioButton).Tag == currentID) {
                        (spnlMixerInputDevCtrls.Children[i] as RadioButton).IsChecked = true;
                        break;
                    }
                }
            }
        }
        #endregion

        #region Mixer Settings Controls
        private void HandleMixerSettingsClick(object sender, RoutedEventArgs e)
        {
            // Ignores senders that are not mixer sliders. Choosing a different slider deselects
            // the previous one, makes the sender current and rebuilds the whole settings panel for
            // it.
            if (!(sender as CTMixerControl is CTMixerControl))
                return;

            // if the same as current control, do nothing
            if (CurrentMixerControl == sender) {
                // If the settings control is already shown, it should ignore the click event,
                // Otherwise, it should be locked (the current group's button) in the selected status by invoking the select function.
                CurrentMixerControl.IsMixerSelected = true;
            } 
            else
            {
                if (CurrentMixerControl != null)
                    CurrentMixerControl.IsMixerSelected = false;
                  
                CTMixerControl ctrl = sender as CTMixerControl;
                CurrentMixerControl = ctrl;

                InitializeSettingsCtrls(ctrl);
            }
        }
        
        /// <summary>
        /// Every section is rebuilt for the given slider, or for the input-device view when the
        /// argument is null. Boost runs before AGC because a successful boost registration marks
        /// AGC unsupported on the slider. Separators are set only after every section's visibility
        /// is known, and the layout is updated so that positioning reads current sizes.
        /// </summary>
        private void InitializeSettingsCtrls(CTMixerControl AMixerControl) {
            bUpdateUI = true;

            InitializeMixerDeviceRetaskCtrls(AMixerControl);
            InitializeMixerBalanceCtrls(AMixerControl);
            InitializeMicBoostCtrls(AMixerControl);
            InitializeMicAGCCtrls(AMixerControl);
            InitializeListenToDevice(AMixerControl);

            HideSettingsSeperator();

            gridMixerSettings.UpdateLayout();
            SetMixerSettingsPosition();

            bUpdateUI = false;
        }
        #endregion

        #region Mixer Balance Controls
        /// <summary>
        /// Ignored while bUpdateUI is set. Writes the moved control's volume to channel
        /// ChannelIndex of the balance endpoint, tagged with the application GUID. In pseudo 7.1
        /// mode a side control carries a rear control's index, so moving it sets that rear channel.
        /// </summary>
        private void MixerBalanceValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (bUpdateUI)
                return;

            if (!(sender is CTMixerBalanceControl))
                return;
            
            CTMixerBalanceControl ctrl = sender as CTMixerBalanceControl;

            float flChannelVol = (float)ctrl.BalanceVolume;
            int chIndex = ctrl.ChannelIndex;

            MeltazoLegacy.CSCTSetChannelVolume(SelectedMixerBalanceEndpointID, true, (uint)chIndex, flChannelVol, ref AudioLibrary.CTAppGUID);
        }
        
        /// <summary>
        /// Aligns the panel with its owner. The top is the selected slider's top, rounded to a
        /// whole pixel, plus 35 minus 56, or the input-device toggle's top minus 37; with neither
        /// owner the panel does not move. A panel that would pass the page bottom is pulled up, and
        /// the arrow moves down by the same amount. Example: slider at 120.4 gives 99; panel height
        /// 300 on a 350 page gives 399 &gt; 350, so top 50 and arrow 50+99-50 = 99.
        /// </summary>
        private void SetMixerSettingsPosition() {
            Point pt;
            if (CurrentMixerControl != null)
            {
                pt = CurrentMixerControl.TransformToAncestor(gridMixerMain).Transform(new Point(0, 0));
                pt.Y = Convert.ToInt32(pt.Y);
                pt.Y = pt.Y + 35 - 56;   // Adjust 35 = CTMixerBalanceControl Head down (18 = CTSlider head down, 17 = CTSlider head raise)
            }
            else
            {
                if (gridMixerRecInputDevice.Visibility == Visibility.Visible && btnMixerRecInputDevice.IsChecked == true)
                {
                    pt = btnMixerRecInputDevice.TransformToAncestor(gridMixerMain).Transform(new Point(0, 0));
                    pt.Y = Convert.ToInt32(pt.Y) - 37;  // Adjust 37 = ToggleButton Head raise (17 = CTSlider, 18 = CTSlider with device retask)
                }
                else
                    return;
            }
                
           
            double imgArrowTop = 50;

            if (gridMixerSettings.ActualHeight + pt.Y > ActualHeight)
            {
                double y = pt.Y;
                pt.Y = ActualHeight - gridMixerSettings.ActualHeight;
                imgArrowTop = imgArrowTop + y - pt.Y;
            }
            
            Thickness thick = gridMixerSettings.Margin;
            thick.Top = pt.Y;
            gridMixerSettings.Margin = thick;

            Thickness thick2 = imgMixerBalanceArrow.Margin;
            thick2.Top = imgArrowTop;
            imgMixerBalanceArrow.Margin = thick2;
        }

        /// <summary>
        /// Null means the input-device view: the toggle is checked and the retask grid is shown.
        /// For a slider, any previous soundcore object is released first. Retasking is tried only
        /// if the product supports it and the slider is not marked unsupported. Success fills the
        /// input list from the new object and marks the slider supported; failure marks it
        /// unsupported, so later selections skip the attempt.
        /// </summary>
        private void InitializeMixerDeviceRetaskCtrls(CTMixerControl AMixerControl)
        {
            if (AMixerControl == null)
            {
                btnMixerRecInputDevice.IsChecked = true;
                gridMixerDeviceRetask.Visibility = Visibility.Visible;
            }
            else
            {
                btnMixerRecInputDevice.IsChecked = false;

                if (ProductInfo.SupportRecordingDeviceRetask())
                {
                    UninitializeSoundcoreObject();

                    if (AMixerControl.MixerDeviceRetask != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
                    {
                        if (InitializeSoundcoreObjectDeviceRetask(AMixerControl.MixerEndpointID))
                        {
                            gridMixerDeviceRetask.Visibility = Visibility.Visible;
                            
                            UpdateMultiplexInputs();
                            SelectCurrentMultiplexInput();
                            AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                        }
                        else
                        {
                            gridMixerDeviceRetask.Visibility = Visibility.Collapsed;
                            AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                        }
                    }
                    else
                        gridMixerDeviceRetask.Visibility = Visibility.Collapsed;
                }
                else
                    gridMixerDeviceRetask.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// bPseudo71 is reset first, so it becomes true only after a successful read of exactly
        /// this value. In that mode the side-left and side-right controls take the rear controls'
        /// visibility, enabled state, volume and channel index.
        /// </summary>
        private void SetPseudo71BalanceCtrls()
        {
            bPseudo71 = false;

            uint spkConfig;
            if (MalCtrl.GetParamInt(MeltazoControlID.SpkConfig, out spkConfig))
            {
                bPseudo71 = (spkConfig == 0x0103F63F);
                if (bPseudo71)
                {
                    mbcBalanceSL.Visibility = mbcBalanceRL.Visibility;
                    mbcBalanceSL.IsEnabled = mbcBalanceRL.IsEnabled;
                    mbcBalanceSL.BalanceVolume = mbcBalanceRL.BalanceVolume;
                    mbcBalanceSL.ChannelIndex = mbcBalanceRL.ChannelIndex;

                    mbcBalanceSR.Visibility = mbcBalanceRR.Visibility;
                    mbcBalanceSR.IsEnabled = mbcBalanceRR.IsEnabled;
                    mbcBalanceSR.BalanceVolume = mbcBalanceRR.BalanceVolume;
                    mbcBalanceSR.ChannelIndex = mbcBalanceRR.ChannelIndex;
                }
            }
        }
        
        /// <summary>
        /// SelectedMixerBalanceEndpointID is cleared first, so volume callbacks stop reaching the
        /// balance controls unless a new endpoint qualifies. Balance needs a slider not marked
        /// unsupported, a non-empty endpoint ID and more than one channel; all eight controls are
        /// then laid out. Pseudo 7.1 mirroring applies only to the playback endpoint. Example: 2
        /// channels shows indices 0 and 1; 1 channel marks the slider unsupported.
        /// </summary>
        private void InitializeMixerBalanceCtrls(CTMixerControl AMixerControl)
        {
            SelectedMixerBalanceEndpointID = "";

            int channelCount = 0;

            if (AMixerControl != null && AMixerControl.MixerBalance != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                string mixerEndpointID = AMixerControl.MixerEndpointID;

                if (mixerEndpointID != "" && MeltazoLegacy.CSCTGetChannelCount(mixerEndpointID, ref channelCount) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    // If only one channel, focus normally   
                    if (channelCount > 1)
                    {
                        AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                        SelectedMixerBalanceEndpointID = mixerEndpointID;

                        for (int i = 0; i < 8; i++)
                        {
                            SetMixerBalanceCtrls(mixerEndpointID, i, channelCount);
                        }

                        if (SelectedMixerBalanceEndpointID == AudioLibrary.PlaybackEndpointID)
                            SetPseudo71BalanceCtrls();
                    }
                    else
                        AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
                else
                    AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

                if (AMixerControl.MixerBalance == CTMixerControl.CTMixerSupportFlag.CTMixerSupported)
                    gridMixerBalance.Visibility = Visibility.Visible;
                else
                    gridMixerBalance.Visibility = Visibility.Collapsed;
            }
            else
                gridMixerBalance.Visibility = Visibility.Collapsed;

            // Recorded in every case, and the channel notify flag is cleared because the controls
            // now match the device.
            LastChannelCount = channelCount;
            ChannelChangeNotify = false;
        }

        /// <summary>
        /// Lays out all eight controls again for a new channel count. It does not touch
        /// SelectedMixerBalanceEndpointID, the balance grid or pseudo 7.1 mirroring.
        /// </summary>
        private void UpdateMixerBalanceCtrls(string AMixerEndpointID, int AChannelCount)
        {
            for (int i = 0; i < 8; i++)
            {
                SetMixerBalanceCtrls(AMixerEndpointID, i, AChannelCount);
            }

            LastChannelCount = AChannelCount;
        }

        /// <summary>
        /// Indices below the channel count are shown; a failed volume read leaves such a control
        /// visible but disabled, keeping its old value and index. Indices at or above the count are
        /// collapsed. Example: with 6 channels, index 5 is shown and index 6 is collapsed.
        /// </summary>
        private void SetMixerBalanceCtrls(string AMixerEndpointID, int AChannelIndex, int AChannelCount)
        {
            CTMixerBalanceControl mixerBalCtrl = GetCTMixerBalanceControl(AChannelIndex);

            if (mixerBalCtrl != null)
            {
                if (AChannelIndex < AChannelCount)
                {
                    mixerBalCtrl.Visibility = Visibility.Visible;

                    float balVol = 0.0f;
                    if (MeltazoLegacy.CSCTGetChannelVolume(AMixerEndpointID, true, (uint)AChannelIndex, ref balVol) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        mixerBalCtrl.IsEnabled = true;
                        mixerBalCtrl.BalanceVolume = balVol;
                        mixerBalCtrl.ChannelIndex = AChannelIndex;
                    }
                    else
                        mixerBalCtrl.IsEnabled = false;
                }
                else
                    mixerBalCtrl.Visibility = Visibility.Collapsed;
            }
        }
        
        private CTMixerBalanceControl GetCTMixerBalanceControl(int AChannelIndex)
        {
            // Fixed mapping of channel indices 0 to 7 onto the eight balance controls. Any other
            // index returns null, which callers treat as no control.
            switch (AChannelIndex)
            {
                case 0:
                    return mbcBalanceL;
                case 1:
                    return mbcBalanceR;
                case 2:
                    return mbcBalanceC;
                case 3:
                    return mbcBalanceSub;
                case 4:
                    return mbcBalanceRL;
                case 5:
                    return mbcBalanceRR;
                case 6:
                    return mbcBalanceSL;
                case 7:
                    return mbcBalanceSR;
                default:
                    return null;
            }
        }
        
        #endregion

        #region Boost Control
        /// <summary>
        /// The previous boost registration is released first, so only the selected slider's
        /// endpoint is watched. Registration decides support. On success the slider's range and
        /// value are read, and AGC is marked unsupported for this slider, which makes the following
        /// InitializeMicAGCCtrls hide the AGC section. On failure the slider is marked unsupported
        /// for boost.
        /// </summary>
        private void InitializeMicBoostCtrls(CTMixerControl AMixerControl)
        {
            UnregisterMicBoostCallback();

            if (AMixerControl != null && AMixerControl.MixerMicBoost != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (AudioLibrary.RegisterMicBoostCallback(AMixerControl.MixerEndpointID, MicControlChangeCallbackProc, ref MicBoostChangeHandle))
                {
                    gridMixerMicBoost.Visibility = Visibility.Visible;

                    UpdateMicBoostInfo();
                    UpdateMicBoostValue();

                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported; // Boost and AGC are mutually exclusive functions
                }
                else
                {
                    gridMixerMicBoost.Visibility = Visibility.Collapsed;
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
            }
            else
                gridMixerMicBoost.Visibility = Visibility.Collapsed;
        }
        
        private void sldrMicBoost_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // bUpdateUI blocks the write when the value came from UpdateMicBoostValue.
            if (bUpdateUI)
                return;
            AudioLibrary.SetMicBoostValue(MicBoostChangeHandle, (float)sldrMixerMicBoost.Value);
        }
        #endregion

        #region AGC Control
        /// <summary>
        /// Same pattern as boost: release the old registration, then register for the selected
        /// endpoint. Registration success alone shows the AGC checkbox with its current state.
        /// </summary>
        private void InitializeMicAGCCtrls(CTMixerControl AMixerControl)
        {
            UnregisterMicAGCCallback();

            if (AMixerControl != null && AMixerControl.MixerMicAGC != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (AudioLibrary.RegisterMicAGCCallback(AMixerControl.MixerEndpointID, MicControlChangeCallbackProc, ref MicAGCChangeHandle))
                {
                    gridMixerMicAGC.Visibility = Visibility.Visible;

                    UpdateMicAGCValue();

                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                }
                else
                {
                    gridMixerMicAGC.Visibility = Visibility.Collapsed;
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
            }
            else
                gridMixerMicAGC.Visibility = Visibility.Collapsed;
        }
        
        private void ckboxMixerMicAGC_Click(object sender, RoutedEventArgs e)
        {
            // No bUpdateUI check is needed here, because WPF raises Click only on user interaction
            // and not when UpdateMicAGCValue sets IsChecked.
            AudioLibrary.SetMicAGCValue(MicAGCChangeHandle, ckboxMixerMicAGC.IsChecked == true);
        }
        #endregion

        #region Device Retask
        /// <summary>
        /// Makes the input-device toggle own the settings panel. The selected slider is released
        /// and every section is rebuilt for null, which leaves only the retask grid visible.
        /// </summary>
        private void btnMixerRecInputDevice_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentMixerControl != null)
            {
                CurrentMixerControl.IsMixerSelected = false;  
                CurrentMixerControl = null;
            } 
            btnMixerRecInputDevice.IsChecked = true;
            InitializeSettingsCtrls(null);
        }

        private void RadioButtonMixerInputDeviceClick(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                try
                {
                    // The Tag holds the input ID set by AddRadioButton. It is written to the
                    // retask soundcore object, or to the current playback one when none is open.
                    // Any exception is caught and only logged.
                    uint snapID = (uint)(sender as RadioButton).Tag;

                    if (snapID >= 0)
                    {
                        SoundCoreObject sndCoreObj = CurrentSndCoreObject;

                        if (sndCoreObj == null)
                            sndCoreObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();

                        if (sndCoreObj != null)
                        {
                            sndCoreObj.SetParamInt(MeltazoControlID.MixerMultiplexInput, snapID);
                        }
                    }
                }
                catch
                {
                    Util.PrintDebug("Error: Multiplex Input");
                }
            }
        }
        #endregion

        #region Mic Listen Control
        /// <summary>
        /// Monitoring handles from a previous selection are released first. A slider already known
        /// to use soundcore monitoring is only refreshed. Otherwise, unless it is marked for
        /// software monitoring, the modes are probed in the order hardware, soundcore, software.
        /// The first one that works is stored on the slider, so later selections skip probing.
        /// </summary>
        private void InitializeListenToDevice(CTMixerControl AMixerControl)
        {
            UnregisterOutputVolumeOfAudioInputEndpointHandle();
            UnregisterOutputVolumeOfAudioInputEndpointChangeCallback();

            if (AMixerControl != null && AMixerControl.MixerListenToDevice != CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported)
            {
                if (AMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring)
                {
                    UpdateSoundcoreProprietryInputMonitoring(AMixerControl.MalControlID);
                    // This mode offers the checkbox alone, so the volume slider is hidden.
                    sldrMixerMicListen.Visibility = Visibility.Collapsed;
                    gridMixerMicListen.Visibility = Visibility.Visible;
                }
                else if (AMixerControl.MixerListenToDevice != CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {
                    MeltazoControlID monitoringID = MeltazoControlID.Invalid;

                    if (InitializeHardwareInputMonitoring(AMixerControl.MixerEndpointID))
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring;

                        UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint();
                        UpdateMuteForTheOutputVolumeOfAudioInputEndpoint();

                        gridMixerMicListen.Visibility = Visibility.Visible;
                    }
                    else if (MeltazoUtil.CheckIfSoundcoreProprietryInputMonitoringSupported(AMixerControl.MixerEndpointID, ref monitoringID))
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring;
                        AMixerControl.MalControlID = monitoringID;

                        UpdateSoundcoreProprietryInputMonitoring(AMixerControl.MalControlID);
                        sldrMixerMicListen.Visibility = Visibility.Collapsed;
                        gridMixerMicListen.Visibility = Visibility.Visible;
                    }
                    else if (ProductInfo.SupportSoftwareInputMonitoring())
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring;
                    else
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
                        gridMixerMicListen.Visibility = Visibility.Collapsed;
                    }
                }

                // Software monitoring needs the global monitoring callback. If the callback cannot
                // be registered, the slider is marked unsupported and the section is hidden.
                if (AMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {
                    if (RegisterAudioEndpointMonitoringChangeCallback())
                    {
                        UpdateGlobalMonitorAudioInputEndpoint(AMixerControl.MixerEndpointID);
                        sldrMixerMicListen.Visibility = Visibility.Collapsed;
                        gridMixerMicListen.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
                        gridMixerMicListen.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
                gridMixerMicListen.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Applies the checkbox according to the slider's monitoring mode. Hardware writes mute as
        /// the inverse of the check, using the page GUID. Soundcore writes 1 or 0 through MalCtrl.
        /// Software starts or stops monitoring into the current playback endpoint, and a failed
        /// start unchecks the box again.
        /// </summary>
        private void ckboxMixerMicListen_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentMixerControl != null)
            {
                if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring)
                {
                    if (MuteForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
                        MeltazoLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(MuteForTheOutputVolumeOfAudioInputEndpointHandle, ckboxMixerMicListen.IsChecked == false, ref guidMixerSlider);
                }
                else if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring)
                {
                    MalCtrl.SetParamInt(CurrentMixerControl.MalControlID, (ckboxMixerMicListen.IsChecked == true) ? 1U : 0);
                }
                else if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {
                    if (ckboxMixerMicListen.IsChecked == true)
                    {
                        if (!StartGlobalMonitorAudioInputEndpoint(CurrentMixerControl.MixerEndpointID))
                            ckboxMixerMicListen.IsChecked = false;
                    }
                    else
                        StopGlobalMonitorAudioInputEndpoint(CurrentMixerControl.MixerEndpointID);
                }
            }
        }
        
        /// <summary>
        /// Only the hardware mode has a listen volume. The write carries guidMixerSlider, the
        /// context OnMonitoringControlChangeCallback uses to skip the page's own changes.
        /// </summary>
        private void sldrMixerMicListen_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;

            if (CurrentMixerControl != null)
            {
                if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring)
                {
                    if (MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
                    {
                        Util.PrintDebug("Set Master Vol for the Output Vol :" + sldrMixerMicListen.Value.ToString());
                        MeltazoLegacy.CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle, true, (float)sldrMixerMicListen.Value, ref guidMixerSlider);
                    }
                }
            }
        }
        
        /// <summary>
        /// A size change moves the panel's bottom edge, so the panel is placed again to keep it
        /// within the page.
        /// </summary>
        private void gridMixerSettings_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetMixerSettingsPosition();
        }
        #endregion

        #region Soundcore and DSPs Integration
        private bool InitializeHardwareInputMonitoring(string AEndpointID) {
            return false;
        }
        
        /// <summary>
        /// Needs a non-empty CLSID for the endpoint, a soundcore object that initializes, and valid
        /// parameter info for the multiplex input. Any failure after creation releases the object,
        /// so CurrentSndCoreObject is null again.
        /// </summary>
        private bool InitializeSoundcoreObjectDeviceRetask(string AEndpointID)
        {
            bool ret = false;

            string SoundCoreClassCLSID = MalLgcyLib.GetMeltazoCLSID(AEndpointID);
            
            if (SoundCoreClassCLSID != "")
            {
                CurrentSndCoreObject = new SoundCoreObject(SoundCoreClassCLSID, AEndpointID);

                if (CurrentSndCoreObject.IsInitialized)
                {
                    if (CurrentSndCoreObject.ValidateParamInfo(MeltazoControlID.MixerMultiplexInput))
                        ret = true;
                    else
                        UninitializeSoundcoreObject();
                }
                else
                    UninitializeSoundcoreObject();
            }

            return ret;
        }
        
        /// <summary>
        /// Does nothing when no object is open. Otherwise it uninitializes the object and clears
        /// the field, so later code falls back to the playback soundcore object.
        /// </summary>
        private void UninitializeSoundcoreObject()
        {
            if (CurrentSndCoreObject != null)
            {
                CurrentSndCoreObject.Uninitialize();
                CurrentSndCoreObject = null;
            }
        }
        #endregion
        
        #region Boost and AGC Callback
        /// <summary>
        /// Called before each new registration and on unload; the handle is cleared only when
        /// unregistering succeeds.
        /// </summary>
        private void UnregisterMicBoostCallback()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                if (AudioLibrary.UnregisterMicBoostCallback(MicBoostChangeHandle))
                    MicBoostChangeHandle = IntPtr.Zero;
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
        /// Reads the change data from the native pointer and posts a refresh for the matching
        /// control: the endpoint volume subtype refreshes boost, and the auto gain control subtype
        /// refreshes AGC. Other subtypes are ignored, and success is returned in every case.
        /// </summary>
        private MeltazoLegacy.CTAUDENDPOINTRESULT OnMicControlChangeCallback(IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA CTRegisterControlChangeProcData = new MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            CTRegisterControlChangeProcData = (MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if (CTRegisterControlChangeProcData.subtypePart == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint)
            {
                this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new MicBoostControlChangeCallbackFunction(HandleMicBoostControlChangeCallback));
            }
            else if (CTRegisterControlChangeProcData.subtypePart == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint)
            {
                this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new MicAGCControlChangeCallbackFunction(HandleMicAGCControlChangeCallback));
            }

            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }
        
        private void HandleMicBoostControlChangeCallback()
        {
            // bUpdateUI keeps sldrMicBoost_ValueChanged from sending the value just read back to
            // the device.
            bUpdateUI = true;
            UpdateMicBoostValue();
            bUpdateUI = false;
        }
        
        private void HandleMicAGCControlChangeCallback()
        {
            bUpdateUI = true;
            UpdateMicAGCValue();
            bUpdateUI = false;
        }
        
        /// <summary>
        /// The slider's range comes from the device, and the single step size is used for large
        /// steps, small steps and tick spacing. On a failed read the slider keeps its previous
        /// range.
        /// </summary>
        private void UpdateMicBoostInfo()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                float minValue = 0;
                float maxValue = 0;
                float stepSize = 0;

                if (AudioLibrary.GetMicBoostInfo(MicBoostChangeHandle, ref minValue, ref maxValue, ref stepSize))
                {
                    sldrMixerMicBoost.MinValue = (float)minValue;
                    sldrMixerMicBoost.MaxValue = (float)maxValue;
                    sldrMixerMicBoost.MainSlider.LargeChange = (float)stepSize;
                    sldrMixerMicBoost.MainSlider.SmallChange = (float)stepSize;
                    sldrMixerMicBoost.MainSlider.TickFrequency = (float)stepSize;
                }
            }
        }
        
        private void UpdateMicBoostValue()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                sldrMixerMicBoost.Value = (float)AudioLibrary.GetMicBoostValue(MicBoostChangeHandle);
            }
        }
        
        private void UpdateMicAGCValue()
        {
            if (MicAGCChangeHandle != IntPtr.Zero)
            {
                ckboxMixerMicAGC.IsChecked = AudioLibrary.GetMicAGCState(MicAGCChangeHandle);
            }
        }
        
        /// <summary>
        /// Reads the hardware listen volume into the slider when its handle is open; on a failed
        /// read the slider keeps its value. InitializeSettingsCtrls raises bUpdateUI around this
        /// call, so the slider handler does not write the value back.
        /// </summary>
        private void UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint()
        {
            if (MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                float masterVolume = 0.0f;
                if (MeltazoLegacy.CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle, true, ref masterVolume) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    sldrMixerMicListen.Value = masterVolume;
                }
            }
        }
        
        private void UpdateMuteForTheOutputVolumeOfAudioInputEndpoint()
        {
            if (MuteForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                // on = !mute
                bool mute = false;
                if (MeltazoLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(MuteForTheOutputVolumeOfAudioInputEndpointHandle, ref mute) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    ckboxMixerMicListen.IsChecked = !mute;
                }
            }
        }
        
        /// <summary>
        /// Signatures used for the dispatcher posts made by the native callbacks in this class.
        /// </summary>
        private delegate void MicBoostControlChangeCallbackFunction();
        private delegate void MicAGCControlChangeCallbackFunction();
        private delegate void MonitoringControlChangeCallbackFunction(string AEndpointID, MeltazoLegacy.CTPARTSUBTYPE APARTSUBTYPE, IntPtr lparamUserData);
        
        #endregion

        #region Listen Control Callback

        /// <summary>
        /// An Invalid ID means there is no soundcore monitoring parameter, so nothing changes. A
        /// value of 1 checks the box and any other value unchecks it. A failed read unchecks the
        /// box and disables it.
        /// </summary>
        private void UpdateSoundcoreProprietryInputMonitoring(MeltazoControlID AID)
        {
            if (AID == MeltazoControlID.Invalid)
                return;
            
            uint enable = 0;
            
            if (MalCtrl.GetParamInt(AID, out enable))
            {
                ckboxMixerMicListen.IsChecked = (enable == 1);
                ckboxMixerMicListen.IsEnabled = true;
            }
            else
            {
                ckboxMixerMicListen.IsChecked = false;
                ckboxMixerMicListen.IsEnabled = false;
            }
        }

        /// <summary>
        /// Closes the hardware monitoring volume handle and mute handle independently; a handle
        /// stays set if closing it fails.
        /// </summary>
        private void UnregisterOutputVolumeOfAudioInputEndpointHandle()
        {
            if (MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                if (MeltazoLegacy.CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle = IntPtr.Zero;
            }

            if (MuteForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                if (MeltazoLegacy.CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(MuteForTheOutputVolumeOfAudioInputEndpointHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    MuteForTheOutputVolumeOfAudioInputEndpointHandle = IntPtr.Zero;
            }
        }

        private void UnregisterOutputVolumeOfAudioInputEndpointChangeCallback() {
            if (OutputVolumeOfAudioInputEndpointChangeHandle != IntPtr.Zero)
            {
                if (MeltazoLegacy.CSCTUnregisterControlChangeCallback(OutputVolumeOfAudioInputEndpointChangeHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success) {
                    OutputVolumeOfAudioInputEndpointChangeHandle = IntPtr.Zero;
                }
            }

            if (OutputMuteOfAudioInputEndpointChangeHandle != IntPtr.Zero) {
                if (MeltazoLegacy.CSCTUnregisterControlChangeCallback(OutputMuteOfAudioInputEndpointChangeHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success) {
                    OutputMuteOfAudioInputEndpointChangeHandle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Events carrying this page's GUID are the page's own writes and are dropped. Of the rest,
        /// only monitoring volume and mute changes are posted to the dispatcher and handed to the
        /// mixer manager with their endpoint and user data.
        /// </summary>
        private MeltazoLegacy.CTAUDENDPOINTRESULT OnMonitoringControlChangeCallback(IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA CTRegisterControlChangeProcData = new MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            CTRegisterControlChangeProcData = (MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MeltazoLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if (CTRegisterControlChangeProcData.guidEventContext != guidMixerSlider)
            {
                if (CTRegisterControlChangeProcData.subtypePart == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume ||
                    CTRegisterControlChangeProcData.subtypePart == MeltazoLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute)
                {  
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new MonitoringControlChangeCallbackFunction(HandleMonitoringControlChangeCallback),
                        CTRegisterControlChangeProcData.lpcwszAudEndpointID,
                        CTRegisterControlChangeProcData.subtypePart,
                        lparamUserData);
                }
            }

            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        private void HandleMonitoringControlChangeCallback(string AEndpointID, MeltazoLegacy.CTPARTSUBTYPE APARTSUBTYPE, IntPtr lparamUserData)
        {
            AudioMixerMgr.UpdateAudioMonitoringControl(AEndpointID, APARTSUBTYPE, lparamUserData);
        }
        #endregion

        #region Software monitoring
        /// <summary>
        /// Only input-side changes matter here; each one re-reads the listen checkbox on the
        /// dispatcher thread. Output-side changes are ignored.
        /// </summary>
        private MeltazoLegacy.CTAUDENDPOINTRESULT OnAudioEndpointMonitoringChangeCallback(IntPtr pCTRegisterAudioEndpointMonitoringChangeProcData, int lparamUserData)
        {
            MeltazoLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA CTRegisterAudioEndpointMonitoringChangeProcData = new MeltazoLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA();
            CTRegisterAudioEndpointMonitoringChangeProcData = (MeltazoLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterAudioEndpointMonitoringChangeProcData, typeof(MeltazoLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA));

            if (CTRegisterAudioEndpointMonitoringChangeProcData.fOutput == true)
            {
                // Output only
            }
            else
            {
                // Input only
                this.Dispatcher.BeginInvoke(new Action(UpdateAudioEndpointMonitoringStatus));
            }

            return MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Refreshes only when the selected slider uses software monitoring, because in the other
        /// modes the checkbox reflects different state.
        /// </summary>
        private void UpdateAudioEndpointMonitoringStatus()
        {
            if (CurrentMixerControl != null)
            {
                if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {
                    UpdateGlobalMonitorAudioInputEndpoint(CurrentMixerControl.MixerEndpointID);
                }
            }
        }

        private void UpdateGlobalMonitorAudioInputEndpoint(string ASrcEndpointID)
        {
            string strOutputAudEndpointID;
            // The box is checked when the status query reports monitoring from this source into
            // the current playback endpoint.
            if (MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus(ASrcEndpointID, AudioLibrary.PlaybackEndpointID, out strOutputAudEndpointID))
            {
                ckboxMixerMicListen.IsChecked = true;
            }
            else
                ckboxMixerMicListen.IsChecked = false;
        }

        /// <summary>
        /// Starts monitoring from the source into the current playback endpoint with the default
        /// encoding and flags. On failure an error message is shown before false is returned, and
        /// the caller then unchecks the listen box.
        /// </summary>
        private bool StartGlobalMonitorAudioInputEndpoint(string ASrcEndpointID)
        {
            Util.PrintDebug("Start Software Input Monitoring");
            MeltazoLegacy.CTAUDENDPOINTRESULT Result = MalLgcyLib.StartGlobalMonitorAudioInputEndpoint(ASrcEndpointID, AudioLibrary.PlaybackEndpointID, MeltazoLegacy.CTAUDENCODING_Default, MeltazoLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_Default);
            if (Result != MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                MalLgcyLib.ShowEncoderErrMessage(Result, AudioLibrary.PlaybackEndpointID, MeltazoLegacy.CTAUDENCODING_Default);

            return (Result == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
        }

        private void StopGlobalMonitorAudioInputEndpoint(string ASrcEndpointID)
        {
            Util.PrintDebug("Stop Software Input Monitoring");
            MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(ASrcEndpointID, AudioLibrary.PlaybackEndpointID);
        }
        
        /// <summary>
        /// Registers the global monitoring callback once. While the handle is set, later calls
        /// report success without registering again.
        /// </summary>
        private bool RegisterAudioEndpointMonitoringChangeCallback()
        {
            if (AudioEndpointMonitoringChangeHandle == IntPtr.Zero)
                return (MeltazoLegacy.CSCTRegisterAudioEndpointMonitoringChangeCallback(null, null, AudioEndpointMonitoringChangeCallbackProc, 0, ref AudioEndpointMonitoringChangeHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
            else
                return true;
        }

        private void UnregisterAudioEndpointMonitoringChangeCallback()
        {
            if (AudioEndpointMonitoringChangeHandle != IntPtr.Zero)
            {
                if (MeltazoLegacy.CSCTUnregisterAudioEndpointMonitoringChangeCallback(AudioEndpointMonitoringChangeHandle) == MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    AudioEndpointMonitoringChangeHandle = IntPtr.Zero;
            }
        }

        #endregion

        #region UI methods

        /// <summary>
        /// Releases every registration and object the page opened: the retask soundcore object, the
        /// boost and AGC callbacks, the hardware monitoring handles and change callbacks, the
        /// global monitoring callback and the mixer manager's callbacks.
        /// </summary>
        public override void UnloadPage()
        {
            UninitializeSoundcoreObject();
            UnregisterMicBoostCallback();
            UnregisterMicAGCCallback();
            UnregisterOutputVolumeOfAudioInputEndpointHandle();
            UnregisterOutputVolumeOfAudioInputEndpointChangeCallback();

            UnregisterAudioEndpointMonitoringChangeCallback();
            AudioMixerMgr.UnregisterAllMixerCallback();
        }
        #endregion

    }
}
