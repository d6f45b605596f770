/*
 * Keeps a local list of the sound device's hardware profiles, tracks which one is active, and
 * reports changes through the MeltazoHWProfileStatusChanged event. InitializeProfileList must run
 * first: it stores the SoundCoreObject that later device calls go through and reads each profile's
 * info into HWProfileList. Device notifications come in through UpdateHWProfile and
 * HandleFeatureRequery. These drop calls for other endpoints, then refresh the active index,
 * profile info, cached effect lists or a snapshot of live settings. A profile's effect list is
 * loaded lazily by InitializeHWProfile and dropped by clearing HasInitialized.
 * IfCurrentProfileModified compares that list against the live snapshot kept in CurrentValueList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Meltazo
{
	public class MeltazoHWProfile
	{
		public event MeltazoHWProfileStatusChangedEventHandler MeltazoHWProfileStatusChanged;

		/// <summary>
		/// Null when no profile is active (index -1) or when the index read from the device lies
		/// outside the loaded list.
		/// </summary>
		public HWProfileObject CurrentHWProfile
		{
			get { return (0 <= CurrentHWProfileIndex && CurrentHWProfileIndex < HWProfileList.Count) ? HWProfileList[CurrentHWProfileIndex] : null; }
		}

		/// <summary>
		/// The name is built from the profile's main/sub pair, not its list position; it is an
		/// empty string when no profile is current.
		/// </summary>
		public string CurrentHWProfileName
		{
			get
			{
				if (0 <= CurrentHWProfileIndex && CurrentHWProfileIndex < HWProfileList.Count)
				{
					uint MainIndex = HWProfileList[CurrentHWProfileIndex].MainIndex;
					uint SubIndex = HWProfileList[CurrentHWProfileIndex].SubIndex;
					return MeltazoHWProfileUtil.GetHWProfileName(MainIndex, SubIndex);
				}
				else
				{
					return "";
				}
			}
		}

		public ImageSource CurrentHWProfileAvatar
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Setting a different value raises ProfileSelectedChanged with the detail flag false, and
		/// setting the same value raises nothing. UpdateCurrentHWProfileIndex writes the backing
		/// field directly instead, so it chooses the flag and fires even without a change.
		/// </summary>
		private int CurrentHWProfileIndex
		{
			get { return _currenthwprofileindex; }
			set
			{
				if (_currenthwprofileindex != value)
				{
					_currenthwprofileindex = value;
					CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileSelectedChanged, false);
				}
			}
		}

		public int HWProfileCount
		{
			get { return HWProfileList.Count; }
		}

		/// <summary>
		/// Filled only by InitializeProfileList; positions in this list are what
		/// CurrentHWProfileIndex and the index-taking private methods use.
		/// </summary>
		private List<HWProfileObject> HWProfileList = null;
		private SoundCoreObject SndCoreObject = null;
		private bool UpdateCallbackForTHXSurround = true;
		/// <summary>
		/// -1 means no active profile.
		/// </summary>
		private int _currenthwprofileindex = -1;

		///////////////////////////////////////////////////////////

		public SoundCoreObject GetSoundCoreObject()
		{
			return SndCoreObject;
		}

		public MeltazoHWProfile()
		{
			HWProfileList = new List<HWProfileObject>();
		}

		public void InitializeProfileList(SoundCoreObject ASndCoreCtrl)
		{
			SndCoreObject = ASndCoreCtrl;

			// The live-value snapshot is dropped as well, so the next comparison re-reads values
			// from the device.
			ClearCurrentValueList();
			HWProfileList.Clear();

			// Without a device or without control permission, the list stays empty and the
			// selection becomes -1.
			if (ASndCoreCtrl != null && ASndCoreCtrl.DeviceControlPermitted)
			{
				uint profileCount;
				if (ASndCoreCtrl.GetParamInt(MeltazoControlID.ProfileNum, out profileCount))
				{
					for (int i = 0; i < profileCount; i++)
					{
						stProfileInfo profileInfo = new stProfileInfo();
						profileInfo.ProfileIndex = (uint)i;
						// A profile whose info query fails is skipped, so every later entry sits
						// one list position below its device index.
						if (ASndCoreCtrl.GetProfileInfo(MeltazoControlID.ProfileInfo, ref profileInfo))
						{
							HWProfileObject hwProfile = new HWProfileObject();

							hwProfile.ProfileIndex = profileInfo.ProfileIndex;
							hwProfile.MainIndex = profileInfo.ProfileMainID;
							hwProfile.SubIndex = profileInfo.ProfileSubID;
							hwProfile.IsFactoryDefault = profileInfo.IsDefault;
							hwProfile.IsCustomizable = profileInfo.IsCustomizable;
							hwProfile.IsAutoSave = profileInfo.IsAutoSave;

							stProfileAvatarID profileAvatarID = new stProfileAvatarID();
							profileAvatarID.index = (uint)i;
							// The avatar ID is optional; if the query fails, the object keeps its
							// default AvatarID.
							if (ASndCoreCtrl.GetProfileAvatarID(MeltazoControlID.ProfileAvatarID, ref profileAvatarID))
							{
								hwProfile.AvatarID = profileAvatarID.AvatarID;
							}

							HWProfileList.Add(hwProfile);
						}
					}

					// The active profile is read only after the list is complete, so
					// CurrentHWProfile can resolve it; true asks listeners to refresh detail at
					// once.
					UpdateCurrentHWProfileIndex(true);
				}
				else
				{
					// The profile count could not be read, so there is no selection.
					CurrentHWProfileIndex = -1;
				}
			}
			else
			{
				CurrentHWProfileIndex = -1;
			}
		}

		/// <summary>
		/// Reads the device's active profile index into the backing field, or -1 without a device
		/// or on a failed read. It raises ProfileSelectedChanged on every call, even if the index
		/// did not change, passing the caller's flag.
		/// </summary>
		public void UpdateCurrentHWProfileIndex(bool AUpdateProfileDetailNow)
		{
			if (SndCoreObject != null)
			{
				stActiveProfile ActiveProfile = new stActiveProfile();
				if (SndCoreObject.GetActiveProfile(MeltazoControlID.ProfileActive, ref ActiveProfile))
				{
					// The device's uint index is cast and used directly as the list position.
					_currenthwprofileindex = (int)ActiveProfile.ProfileIndex;
				}
				else
				{
					_currenthwprofileindex = -1;
				}
			}
			else
			{
				_currenthwprofileindex = -1;
			}
			CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileSelectedChanged, AUpdateProfileDetailNow);
		}

		/// <summary>
		/// Refreshes only IsFactoryDefault of one entry from the device; IDs and the other flags
		/// keep the values from InitializeProfileList. ProfileInfoChanged is raised only when the
		/// query succeeds, and out-of-range indices do nothing.
		/// </summary>
		private void UpdateHWProfileInfo(int AProfileIndex, bool AUpdateProfileDetailNow)
		{
			if (0 <= AProfileIndex && AProfileIndex < HWProfileList.Count)
			{
				if (SndCoreObject != null)
				{
					stProfileInfo ProfileInfo = new stProfileInfo();
					ProfileInfo.ProfileIndex = (uint)AProfileIndex;
					if (SndCoreObject.GetProfileInfo(MeltazoControlID.ProfileInfo, ref ProfileInfo))
					{
						HWProfileList[AProfileIndex].IsFactoryDefault = ProfileInfo.IsDefault;
						CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileInfoChanged, AUpdateProfileDetailNow);
					}
				}
			}
		}

		/// <summary>
		/// Clears HasInitialized so the next InitializeHWProfile call reloads this profile's effect
		/// list from the device, then raises ProfileDetailChanged.
		/// </summary>
		private void ResetHWProfileIndex(int AProfileIndex, bool AUpdateProfileDetailNow)
		{
			if (0 <= AProfileIndex && AProfileIndex < HWProfileList.Count)
			{
				HWProfileList[AProfileIndex].HasInitialized = false;
				CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileDetailChanged, AUpdateProfileDetailNow);
			}
		}

		/// <summary>
		/// Returns the same list instance that InitializeProfileList clears and refills, not a
		/// copy.
		/// </summary>
		public List<HWProfileObject> GetHWProfileList()
		{
			return HWProfileList;
		}

		/// <summary>
		/// Nothing is raised when no handler is attached.
		/// </summary>
		private void CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID AID, bool AUpdateProfileDetailNow)
		{
			if (MeltazoHWProfileStatusChanged != null) MeltazoHWProfileStatusChanged(this, AID, AUpdateProfileDetailNow);
		}

		///////////////////////////////////////////////////////////

		public void PauseUpdateForTHXSurround(bool AEnable)
		{
			UpdateCallbackForTHXSurround = AEnable;
		}

		/// <summary>
		/// Loads a profile's effect list once and caches it until HasInitialized is cleared. The
		/// flag is set before the device query, so a failed or empty load still counts as loaded,
		/// and the method returns true for any non-null profile. Only effects that
		/// GetEffectMeltazoID maps to a known control ID are kept.
		/// </summary>
		public bool InitializeHWProfile(HWProfileObject AHWProfile)
		{
			if (AHWProfile == null) return false;

			if (!AHWProfile.HasInitialized)
			{
				AHWProfile.HasInitialized = true;

				// Stale items are removed so that a reload after a reset does not duplicate
				// entries.
				AHWProfile.EffectItemList.Clear();

				if (SndCoreObject != null)
				{
					List<stEffectsParamDetail> profileEffectList = new List<stEffectsParamDetail>();
					SndCoreObject.GetProfileEffectList(MeltazoControlID.ProfileDetail, AHWProfile.ProfileIndex, profileEffectList);
					for (int i = 0; i < profileEffectList.Count; i++)
					{
						MeltazoControlID id = GetEffectMeltazoID(profileEffectList[i].ProfileEffectID, profileEffectList[i].ProfileEffectParamID);
						if (id != MeltazoControlID.Invalid) AHWProfile.AddHWProfileEffect(id, profileEffectList[i]);
					}
				}
			}

			return AHWProfile.HasInitialized;
		}

		/// <summary>
		/// Rebuilds the whole profile list, but only when the notification's endpoint matches the
		/// connected device; with no device the call does nothing.
		/// </summary>
		public void HandleFeatureRequery(string AEndpointID)
		{
			if (SndCoreObject != null)
			{
				if (SndCoreObject.GetEndpointID != AEndpointID) return;

				InitializeProfileList(SndCoreObject);
			}
		}

		/// <summary>
		/// Dispatches a device change notification by control ID. Profile-level IDs update the
		/// selection, the info or the cached effect lists. Any other ID refreshes its entry in the
		/// live-value snapshot, and MeltazoFeatureChanged is raised only when that entry existed
		/// and was re-read.
		/// </summary>
		public void UpdateHWProfile(MeltazoControlID AID, uint AProfileIndex, string AEndpointID, bool AUpdateProfileDetailNow)
		{
			if (SndCoreObject != null)
			{
				// The string comparison is exact and case-sensitive; notifications for other
				// endpoints are ignored.
				if (SndCoreObject.GetEndpointID != AEndpointID) return;

				switch (AID)
				{
					case MeltazoControlID.SBXMasterOnOff:
						UpdateCurrentAvatarMasterOnOff(AUpdateProfileDetailNow);
						break;
					case MeltazoControlID.EqualizerRemovePreset:
						UpdateHWProfileForEqualizerRemovePreset();
						break;
					case MeltazoControlID.EqualizerSavePreset:
						UpdateHWProfileForEqualizerSavePreset();
						break;
					case MeltazoControlID.ProfileActive:
						UpdateCurrentHWProfileIndex(AUpdateProfileDetailNow);
						break;
					case MeltazoControlID.ProfileInfo:
						UpdateHWProfileInfo((int)AProfileIndex, AUpdateProfileDetailNow);
						break;
					// A changed profile detail and a restored profile both invalidate that
					// profile's cached effect list.
					case MeltazoControlID.ProfileDetail:
					case MeltazoControlID.ProfileRestore:
						ResetHWProfileIndex((int)AProfileIndex, AUpdateProfileDetailNow);
						break;

					default:
						if (UpdateCurrentValue(AID))
						{
							CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.MeltazoFeatureChanged, AUpdateProfileDetailNow);
						}
						break;
				}
			}
		}

		/// <summary>
		/// After an equalizer preset is removed, each loaded profile whose active preset number is
		/// above 10 is marked for reload; profiles not yet loaded are skipped. For example, a
		/// stored preset "12" forces a reload, while "5" keeps the cache.
		/// </summary>
		private void UpdateHWProfileForEqualizerRemovePreset()
		{
			for (int i = 0; i < HWProfileList.Count; i++)
			{
				if (HWProfileList[i].HasInitialized)
				{
					string strValue = "";
					if (HWProfileList[i].GetHWProfileEffectValueAsString(MeltazoControlID.EqualizerActivePreset, ref strValue))
					{
						int n = Util.ConvertStringToInt(strValue);
						if (n > 10)
						{
							HWProfileList[i].HasInitialized = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like the remove case but also reloads profiles whose active preset number is 0:
		/// "0" and "11" reset the cache, while "3" does not.
		/// </summary>
		private void UpdateHWProfileForEqualizerSavePreset()
		{
			for (int i = 0; i < HWProfileList.Count; i++)
			{
				if (HWProfileList[i].HasInitialized)
				{
					string strValue = "";
					if (HWProfileList[i].GetHWProfileEffectValueAsString(MeltazoControlID.EqualizerActivePreset, ref strValue))
					{
						int n = Util.ConvertStringToInt(strValue);
						if (n == 0 || n > 10)
						{
							HWProfileList[i].HasInitialized = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only forwards the notification as ProfileAvatarChanged; no local state changes.
		/// </summary>
		private void UpdateCurrentAvatarMasterOnOff(bool AUpdateProfileDetailNow)
		{
			CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileAvatarChanged, AUpdateProfileDetailNow);
		}

		/// <summary>
		/// Asks the device to load the profile by writing its ProfileIndex to ProfileLoad; the
		/// local current index is not touched here. Returns false for a null profile or when there
		/// is no device.
		/// </summary>
		public bool SelectHWProfile(HWProfileObject AHWProfile)
		{
			if (AHWProfile == null) return false;
			if (SndCoreObject != null)
			{
				return SndCoreObject.SetParamInt(MeltazoControlID.ProfileLoad, AHWProfile.ProfileIndex);
			}
			return false;
		}

		/// <summary>
		/// Saves into the current profile's slot; returns false when no profile is current.
		/// </summary>
		public bool SaveCurrentHWProfile()
		{
			return SaveHWProfile(CurrentHWProfile);
		}

		private bool SaveHWProfile(HWProfileObject AHWProfile)
		{
			if (AHWProfile == null) return false;
			if (SndCoreObject != null)
			{
				return SndCoreObject.SetParamInt(MeltazoControlID.ProfileSave, AHWProfile.ProfileIndex);
			}
			return false;
		}

		/// <summary>
		/// Writes the profile's index to ProfileRestore; ResetCurrentHWProfile calls this before
		/// reloading the profile.
		/// </summary>
		private bool RestoreHWProfile(HWProfileObject AHWProfile)
		{
			if (AHWProfile == null) return false;
			if (SndCoreObject != null)
			{
				return SndCoreObject.SetParamInt(MeltazoControlID.ProfileRestore, AHWProfile.ProfileIndex);
			}
			return false;
		}

		/// <summary>
		/// Asks the user how to reset the current profile and applies the answer. ret stays 0 when
		/// nothing should happen, 1 reloads the profile with SelectHWProfile, and 2 restores it on
		/// the device and then reloads it. Auto-save profiles get an OK/Cancel box where OK means
		/// 2; other profiles get ResetHWProfileDialog, whose ShowAs result is used as is.
		/// </summary>
		public bool ResetCurrentHWProfile(bool IsProfileModified)
		{
			bool bRet = false;

			HWProfileObject profile = this.CurrentHWProfile;
			if (profile != null)
			{
				int ret = 0;
				if (profile.IsAutoSave)
				{
					string strResMsg;
					// When there is a single profile whose main index is at or above the
					// Communication category, a fixed message without a name is used; otherwise
					// the profile name is formatted into the message.
					if (HWProfileCount == 1 && profile.MainIndex >= (uint)etProfileCategory.Communication)
						strResMsg = MeltazoUtil.GetResourceString("resStrConfirmToRestoreCVProfile");
					else strResMsg = string.Format(MeltazoUtil.GetResourceString("resStrConfirmToRestoreProfile"), MeltazoHWProfileUtil.GetHWProfileName(profile.MainIndex, profile.SubIndex));
					if (MessageBox.Show(strResMsg, App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
					{
						ret = 2;
					}
				}
				else
				{
					ResetHWProfileDialog resetHWProfileDialog = new ResetHWProfileDialog();
					// An exception while setting up or showing the dialog is logged and leaves ret
					// at 0, so nothing is applied.
					try
					{
						resetHWProfileDialog.Owner = System.Windows.Application.Current.MainWindow;
						string strResMsg;
						if (HWProfileCount == 1 && profile.MainIndex >= (uint)etProfileCategory.Communication)
							strResMsg = MeltazoUtil.GetResourceString("resStrResetCVProfile");
						else strResMsg = string.Format(MeltazoUtil.GetResourceString("resStrResetProfile"), MeltazoHWProfileUtil.GetHWProfileName(profile.MainIndex, profile.SubIndex));
						// Factory-default profiles always pass false as the modified flag,
						// whatever the caller passed.
						ret = resetHWProfileDialog.ShowAs(strResMsg, profile.IsFactoryDefault ? false : IsProfileModified);
					}
					catch (Exception ex) { Util.PrintDebug(ex.Message); }
				}

				if (ret > 0)
				{
					if (ret == 1)
					{
						bRet = SelectHWProfile(profile);
					}
					else if (ret == 2)
					{
						// The non-short-circuit & calls SelectHWProfile even when the restore
						// fails; the result is true only if both calls succeed.
						bRet = RestoreHWProfile(profile) & SelectHWProfile(profile);
					}
				}
			}
			return bRet;
		}

		/// <summary>
		/// Maps a device effect pair (module group, command) from a profile's effect list to the
		/// control ID used for live values. Pairs outside the two listed modules, or commands not
		/// listed, return Invalid and are dropped by InitializeHWProfile.
		/// </summary>
		private MeltazoControlID GetEffectMeltazoID(uint AGroupID, uint AEffectID)
		{
			if (AGroupID == (uint)etCommonModule.eSC_ModulePlaybackMgr)
			{
				switch ((etModuleCommandPlay)AEffectID)
				{
					case etModuleCommandPlay.eSC_ModPlayMgr_CMSS3DEnable:
						return MeltazoControlID.THXSurroundEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_CMSS3DImmersion:
						return MeltazoControlID.THXSurroundValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_DialogPlusEnable:
						return MeltazoControlID.THXDlgPlusEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_DialogPlusStrength:
						return MeltazoControlID.THXDlgPlusValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_SVMEnable:
						return MeltazoControlID.THXSmrtVolEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_SVMStrength:
						return MeltazoControlID.THXSmrtVolValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_SVMMode:
						return MeltazoControlID.THXSmrtVolMode;
					case etModuleCommandPlay.eSC_ModPlayMgr_CrystalizerEnable:
						return MeltazoControlID.THXCrystalEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_CrystalizerLevel:
						return MeltazoControlID.THXCrystalValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQEnable:
						return MeltazoControlID.EqualizerEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQPreampGain:
						return MeltazoControlID.EqualizerPreamp;
					// Device band numbers start at 0 and control IDs start at 1, so Band0Gain maps
					// to EqualizerBand1 and Band9Gain maps to EqualizerBand10.
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand0Gain:
						return MeltazoControlID.EqualizerBand1;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand1Gain:
						return MeltazoControlID.EqualizerBand2;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand2Gain:
						return MeltazoControlID.EqualizerBand3;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand3Gain:
						return MeltazoControlID.EqualizerBand4;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand4Gain:
						return MeltazoControlID.EqualizerBand5;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand5Gain:
						return MeltazoControlID.EqualizerBand6;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand6Gain:
						return MeltazoControlID.EqualizerBand7;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand7Gain:
						return MeltazoControlID.EqualizerBand8;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand8Gain:
						return MeltazoControlID.EqualizerBand9;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQBand9Gain:
						return MeltazoControlID.EqualizerBand10;
					case etModuleCommandPlay.eSC_ModPlayMgr_BassMgtEnable:
						return MeltazoControlID.SpkSwfMgtEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_BassMgtCrossoverFreq:
						return MeltazoControlID.SpkSwfMgtFreqValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_XBassCrossoverFreq:
						return MeltazoControlID.THXBassFreqValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_XBassEnable:
						return MeltazoControlID.THXBassEnable;
					case etModuleCommandPlay.eSC_ModPlayMgr_XBassStrength:
						return MeltazoControlID.THXBassValue;
					case etModuleCommandPlay.eSC_ModPlayMgr_GraphicEQPreset:
						return MeltazoControlID.EqualizerActivePreset;
					default:
						break;
				}
			}
			else if (AGroupID == (uint)etCommonModule.eSC_ModuleVIPMgr)
			{
				switch ((etModuleCommandVIP)AEffectID)
				{
					case etModuleCommandVIP.eSC_ModVIPMgr_AECEnable:
						return MeltazoControlID.MicEchoEnable;
					case etModuleCommandVIP.eSC_ModVIPMgr_NoiseRedEnable:
						return MeltazoControlID.MicNoiseEnable;
					case etModuleCommandVIP.eSC_ModVIPMgr_MicBeamPlusEnable:
						return MeltazoControlID.MicVoiceFcsEnable;
					case etModuleCommandVIP.eSC_ModVIPMgr_MicBeamPlusWedgeAngle:
						return MeltazoControlID.MicVoiceFcsValue;
					case etModuleCommandVIP.eSC_ModVIPMgr_VoiceFXEnable:
						return MeltazoControlID.MicVoiceFXEnable;
					case etModuleCommandVIP.eSC_ModVIPMgr_SVMEnable:
						return MeltazoControlID.MicSmrtVolEnable;
					case etModuleCommandVIP.eSC_ModVIPMgr_SVMStrength:
						return MeltazoControlID.MicSmrtVolValue;
					case etModuleCommandVIP.eSC_ModVIPMgr_VoiceFXPreset:
						return MeltazoControlID.MicVoiceFXActivePreset;
					default:
						break;
				}
			}
			return MeltazoControlID.Invalid;
		}

		private bool IsSBXMasterOn()
		{
			bool bRet = true;
			if (SndCoreObject != null)
			{
				if (SndCoreObject.ValidateParamInfo(MeltazoControlID.SBXMasterOnOff))
				{
					bool bValue = false;
					if (SndCoreObject.GetParamBool(MeltazoControlID.SBXMasterOnOff, out bValue))
					{
						bRet = bValue;
					}
				}
			}
			return bRet;
		}

		/////////////////////////////////
		// Profile Compare

		private Hashtable CurrentValueList = new Hashtable();

		/// <summary>
		/// CurrentValueList maps control IDs to live device values, stored as the same kind of
		/// strings that profiles hold; it is emptied here and refilled lazily by
		/// InitializeCurrentValue.
		/// </summary>
		private void ClearCurrentValueList()
		{
			CurrentValueList.Clear();
		}

		/// <summary>
		/// Reports whether the live settings differ from the stored current profile. It loads the
		/// profile's effect list if needed, takes the live snapshot if the snapshot is empty, and
		/// returns true at the first effect whose stored string differs. With no current profile it
		/// returns false.
		/// </summary>
		public bool IfCurrentProfileModified()
		{
			HWProfileObject profile = this.CurrentHWProfile;
			if (InitializeHWProfile(profile))
			{
				InitializeCurrentValue();

				for (int i = 0; i < profile.EffectItemList.Count; i++)
				{
					MeltazoControlID id = profile.EffectItemList[i].MalCtrlID;
					// Values are compared as strings; an effect with no live value is compared
					// against "0", so a stored "0" counts as unchanged.
					if (GetCurrentValueAsString(id) != profile.EffectItemList[i].ParamDetailString)
					{
						Util.PrintDebug("Profile has modified: " + id);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// IDs missing from the snapshot, such as those for features the device lacks, read as "0".
		/// </summary>
		private string GetCurrentValueAsString(MeltazoControlID AID)
		{
			if (CurrentValueList.ContainsKey(AID)) return (string)CurrentValueList[AID];
			return "0";
		}

		/// <summary>
		/// Fills the snapshot only when it is empty, reading the control IDs of each feature the
		/// device reports. Preset IDs use the active-preset reader and all others use the
		/// profile-string reader. If no value could be read, the list stays empty and the next call
		/// tries again.
		/// </summary>
		private void InitializeCurrentValue()
		{
			if (CurrentValueList.Count == 0)
			{
				SoundCoreObject scObject = this.GetSoundCoreObject();
				if (scObject != null)
				{
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrCMSS3D))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXSurroundEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXSurroundValue);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrCrystalizer))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXCrystalEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXCrystalValue);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrXBass))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXBassEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXBassValue);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXBassFreqValue);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrSmartVolume))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXSmrtVolEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXSmrtVolValue);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXSmrtVolMode);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrDialogPlus))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXDlgPlusEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.THXDlgPlusValue);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrGraphicEQ))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerEnable);
						AddCurrentValueListWithPresetString(scObject, MeltazoControlID.EqualizerActivePreset);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerPreamp);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand1);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand2);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand3);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand4);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand5);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand6);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand7);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand8);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand9);
						AddCurrentValueListWithString(scObject, MeltazoControlID.EqualizerBand10);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrVIP_VoiceFX))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicVoiceFXEnable);
						AddCurrentValueListWithPresetString(scObject, MeltazoControlID.MicVoiceFXActivePreset);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrVIP_MicSmartVolume))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicSmrtVolEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicSmrtVolValue);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrVIP_NoiseReduction))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicNoiseEnable);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrVIP_AEC))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicEchoEnable);
					}
					if (scObject.HasFeatureID(CTSoundCore._etFeature.ftrVIP_MicArray))
					{
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicVoiceFcsEnable);
						AddCurrentValueListWithString(scObject, MeltazoControlID.MicVoiceFcsValue);
					}
				}
			}
		}

		/// <summary>
		/// A value that fails to read is left out, so it later compares as "0" and is never
		/// refreshed by UpdateCurrentValue. Hashtable.Add throws on a duplicate key, but each ID is
		/// added at most once because the fill runs only on an empty table.
		/// </summary>
		private void AddCurrentValueListWithString(SoundCoreObject AScObject, MeltazoControlID AID)
		{
			string outValue;
			if (AScObject.GetParamAsHWProfileString(AID, out outValue))
				CurrentValueList.Add(AID, outValue);
		}

		private void AddCurrentValueListWithPresetString(SoundCoreObject AScObject, MeltazoControlID AID)
		{
			string outValue;
			if (AScObject.GetActivePresetAsString(AID, out outValue))
				CurrentValueList.Add(AID, outValue);
		}

		/// <summary>
		/// Refreshes one snapshot entry from the device only if the ID is already present, using
		/// the preset reader for the two preset IDs as InitializeCurrentValue does. It returns true
		/// whenever the value was re-read, even if it is unchanged; UpdateHWProfile uses this to
		/// decide whether to raise MeltazoFeatureChanged.
		/// </summary>
		private bool UpdateCurrentValue(MeltazoControlID AID)
		{
			if (CurrentValueList.ContainsKey(AID))
			{
				SoundCoreObject scObject = this.GetSoundCoreObject();
				if (scObject != null)
				{
					string outValue;
					if (AID == MeltazoControlID.EqualizerActivePreset || AID == MeltazoControlID.MicVoiceFXActivePreset)
					{
						if (scObject.GetActivePresetAsString(AID, out outValue))
						{
							CurrentValueList[AID] = outValue;
							return true;
						}
					}
					else
					{
						if (scObject.GetParamAsHWProfileString(AID, out outValue))
						{
							CurrentValueList[AID] = outValue;
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
