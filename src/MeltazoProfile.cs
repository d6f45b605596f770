/*
 * Keeps named sets of audio settings ("profiles") as XML files: factory profiles sit in a folder
 * beside the executable, and custom ones sit under the local application-data folder. Loading a
 * file fills the MalXMLList hashtable and re-keys its values by MeltazoControlID. Applying pushes
 * those values to MalCtrl, and saving reads live values from MalCtrl into a new file. The selected
 * profile path and avatar are stored in the registry under a per-device key. The cached profile is
 * compared with live controls so that any change marks the profile modified. LoadLastProfile sets
 * the device first, and GetProfileList must build the list before the index, save, import and
 * export methods do anything.
 */
using System;
using CTSoundCore;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Text;


namespace Meltazo
{
    /// <summary>
    /// One instance follows one device at a time. The hardware and endpoint IDs given to
    /// LoadLastProfile decide the save folder, the registry key and which custom files count as
    /// compatible.
    /// </summary>
    public class MeltazoProfile
    {
        /// <summary>
        /// Raised with ProfileChanged when the selection or its modified state changes, and with
        /// ProfileListChanged when entries are added or removed. Handlers run synchronously inside
        /// the calling method.
        /// </summary>
        public event MeltazoProfileStatusChangedEventHandler<MeltazoProfileStatusID> MeltazoProfileStatusChanged;

        private MeltazoControl MalCtrl;
        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Empty means no supported device. In that state, registry writes and saving are skipped,
        /// and GetProfileDisplayName returns an empty name.
        /// </summary>
        private string CurrentHardwareID;
        private string CurrentEndpointID;
        /// <summary>
        /// Set by SetProfileSaveFolder on every LoadLastProfile. New custom profiles are written
        /// here and read back by InitializeProfileList.
        /// </summary>
        private string ProfileSaveFolder;
        private string ProfileFactoryFolder;
        /// <summary>
        /// Kept sorted by ProfileComparisonFunction: factory entries first, then custom ones, each
        /// group by display name. The public index methods use list position plus one, and 0 means
        /// no profile.
        /// </summary>
        private List<MeltazoProfileInfo> MeltazoProfileList;

        /// <summary>
        /// True once the live settings no longer match the selected profile. While it is true,
        /// CheckModified returns at once, and SetProfileIndex relies on that to keep its own
        /// changes from counting.
        /// </summary>
        private bool HasModified        = false;

        /// <summary>
        /// A device counts as supported once LoadLastProfile has stored a non-empty hardware ID.
        /// ClearAllProfiles resets it to unsupported.
        /// </summary>
        public bool ProfileSupported
        {
            get { return (CurrentHardwareID != ""); }
        }

        private string _CurrentProfileFullName   = "";

        /// <summary>
        /// Setting through this property also stores the path as the registry value Profile for the
        /// device. LoadLastProfile and ClearAllProfiles write _CurrentProfileFullName directly, so
        /// they leave the registry as it is. An empty value means no profile is selected.
        /// </summary>
        private string CurrentProfileFullName
        {
            get
            {
                return _CurrentProfileFullName;
            }
            set
            {
                _CurrentProfileFullName = value;

                if(CurrentHardwareID != "")
                   MeltazoUtil.SetCurrentUserRegistryKey(GetRegistryProfileKey(), "Profile", _CurrentProfileFullName);
            }
        }

        private string _Avatar          = "";
        /// <summary>
        /// Assigning a different value resolves and stores it through SetAvatar and then marks the
        /// profile modified, which clears the selected profile name. Assigning the value already
        /// stored does nothing.
        /// </summary>
        public string Avatar
        {
            get { return _Avatar; }
            set
            {
                // The compare is against the resolved path held in _Avatar, so a bare file name
                // never equals a stored full path and always counts as a change.
                if(value != _Avatar)
                {
                    SetAvatar(value);
                    Util.PrintDebug("Profile settings mismatch: Avatar");
                    SetProfileModified();
                }
            }
        }
        /// <summary>
        /// Turns a requested avatar into a stored one. A bare file name is looked up in the user
        /// avatar folder, and the path is kept only if that file exists; otherwise the avatar
        /// becomes empty. For example, "cat.png" becomes AvatarDialog.UserAvatarFolder + "cat.png"
        /// when that file is present. The outcome is also written to the registry value Avatar once
        /// a device is known.
        /// </summary>
        private void SetAvatar(string ANewAvatar)
        {
            if(ANewAvatar != "")
            {
             // If it has no path, and should be save in avatar folder
                if(System.IO.Path.GetDirectoryName(ANewAvatar)=="")
                {
                    // Profiles save only the avatar's file name, so on load the name has to be
                    // joined to the avatar folder again.
                    ANewAvatar = GetUserAvatarFullName(ANewAvatar);
                }

                if(File.Exists(ANewAvatar))
                {
                    _Avatar = ANewAvatar;
                } 
                else _Avatar = "";
            }
            else _Avatar = "";

            // With no device there is no registry key to write to, so only the field changes.
            if(CurrentHardwareID != "")
               MeltazoUtil.SetCurrentUserRegistryKey(GetRegistryProfileKey(), "Avatar", _Avatar);
        }

        // The WPF parts (AvatarDialog, MessageBox) are called from these two, so that the profile logic runs without WPF
        private static string GetUserAvatarFullName(string AAvatar)
        {
            // The folder is created first if needed, then the name is appended by plain string
            // concatenation, not Path.Combine.
            AvatarDialog.CheckAndCreateAvatarFolder();
            return AvatarDialog.UserAvatarFolder + AAvatar;
        }

        /// <summary>
        /// Returns true only when the user picks Yes in a Yes/No box. With AYesNo false an OK box
        /// is shown, and the result is always false.
        /// </summary>
        private static bool ShowProfileMessage(string AText, bool AYesNo)
        {
            return MessageBox.Show(AText, App.AppTitle, AYesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Cache of the profile loaded last. Info tags and section names such as "bass" stay as
        /// string keys, while setting values are re-keyed by MeltazoControlID in
        /// UpdateXMLListToMeltazoID. Every value is a string. CheckIDModified and
        /// CompareMeltazoSettings compare live values against it, and ApplyMeltazoSettings reads
        /// from it.
        /// </summary>
        private Hashtable MalXMLList    = new Hashtable();
        /// <summary>
        /// Also serves as the flag that MeltazoProfileList has been built. The index, save, import,
        /// delete and export methods return early while it is false.
        /// </summary>
        private bool HasInitialize      = false; // While Profile.ini is going to be loaded, notification does not need to respond

        /// <summary>
        /// PauseUpdateForTHXSurround(false) clears it, and while it is false CheckModified ignores
        /// the two THX surround control IDs.
        /// </summary>
        private bool UpdateCallbackForTHXSurround = true; // We have to temporaily pause THXSurround callback to avoid this messed issue
        /// <summary>
        /// Fixed in the constructor from ProductInfo.IsMeltazoCardProduct. When true,
        /// ApplyEqualizerSettings writes the preamp and band values only where they differ from the
        /// device.
        /// </summary>
        private bool CheckPresetValueBeforeApply  = false; // Yeah, it's implemented for ML only

        /// <summary>
        /// The format version written into new files. CheckVersionCompatiblity rejects imported
        /// files whose version is higher than this.
        /// </summary>
        private string CurrentXMLVersion     = "2.0";
        /// <summary>
        /// Tag and attribute names of the profile format. A settings attribute becomes a cache key
        /// of the form section + "_" + attribute, such as "surround_enable", before it is re-keyed
        /// to a control ID.
        /// </summary>
        private string strXMLHeader          = "profile";
        private string strXMLInfo            = "info";
        private string strXMLAvatar          = "avatar";
        private string strXMLDeviceID        = "device_id";
        private string strXMLProfileID       = "profile_id";
        private string strXMLProfileName     = "profile_name";
        private string strXMLVersion         = "version";
        private string strXMLSettings        = "settings";
        private string strXMLEnable          = "enable";
        private string strXMLLevel           = "level";
        private string strXMLCrossoverFreq   = "cross_freq";
        private string strXMLMode            = "mode";
        private string strXMLPreset          = "preset";
        /// <summary>
        /// Attribute names count bands from zero, while these fields and the MeltazoControlID
        /// members count from one, so attribute band0 maps to EqualizerBand1.
        /// </summary>
        private string strXMLBand1           = "band0";
        private string strXMLBand2           = "band1";
        private string strXMLBand3           = "band2";
        private string strXMLBand4           = "band3";
        private string strXMLBand5           = "band4";
        private string strXMLBand6           = "band5";
        private string strXMLBand7           = "band6";
        private string strXMLBand8           = "band7";
        private string strXMLBand9           = "band8";
        private string strXMLBand10          = "band9";
        private string strXMLGain            = "gain";
        private string strXMLPhySpkCfg       = "phy_spk";
        private string strXMLSpkSize         = "spk_sz";
        private string strXMLPreamp          = "preamp";
        private string strXMLIndex           = "index";
        /// <summary>
        /// Booleans are written as these words. StringToBool treats only "true", in any letter
        /// case, as true.
        /// </summary>
        private string strXMLTrue            = "true";
        private string strXMLFalse           = "false";
        /// <summary>
        /// Version 1.0 files use these thx_ section names. UpdateXMLListToMeltazoID renames them to
        /// the plain names below so that the rest of the code sees one naming scheme.
        /// </summary>
        private string strXMLTHXSurround     = "thx_surround";
        private string strXMLTHXCrystalizer  = "thx_crystalizer";
        private string strXMLTHXBass         = "thx_bass";
        private string strXMLTHXSmartVolume  = "thx_svm";
        private string strXMLTHXDialogPlus   = "thx_dlgplus";
        private string strXMLSurround        = "surround";
        private string strXMLCrystalizer     = "crystalizer";
        private string strXMLBass            = "bass";
        private string strXMLSmartVolume     = "svm";
        private string strXMLDialogPlus      = "dlgplus";
        private string strXMLSimpleSurround  = "stereo_surround";
        private string strXMLVoiceFX         = "voicefx";
        private string strXMLVIPSmartVolume  = "vip_svm";
        private string strXMLNoiseReduction  = "noise_reduction";
        private string strXMLAEC             = "aec";
        private string strXMLVoiceFcs        = "voice_fcs";
        private string strXMLScoutMode       = "scout_mode";
        private string strXMLSpkCfg          = "spkcfg";
        private string strXMLSwfMgt          = "swf_mgt";
        private string strXMLEqualizer       = "graphic_eq";
        private string strXMLDecDRC          = "dolby_drc";
        private string strXMLDecDPL          = "dolby_dpl";
        private string strXMLDecDDEx         = "dolby_ex";
        private string strXMLInputRetask     = "input_retask";
        private string strXMLJackSetup       = "jack_setup";
        private string strXMLBitMatch        = "bit_match";
        private string strXMLSpdifOutSource  = "spdif_out_src";
        private string strXMLEAXEnv          = "eax_effects";


        // Constructor
        public MeltazoProfile(MeltazoControl ACtrl, CTAudioLibrary AudioLib, EncoderManager AEncoderMgr)
        {
            // Card products compare each equalizer value before writing it; see
            // ApplyEqualizerSettings.
            CheckPresetValueBeforeApply = ProductInfo.IsMeltazoCardProduct();

            MalCtrl           = ACtrl;
            AudioLibrary      = AudioLib;

            // THX-only builds read factory profiles from a thxprofile folder beside the
            // executable, and other builds read them from a profile folder there.
            if(ProductInfo.SaveTHXProfileOnly())
                ProfileFactoryFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thxprofile");
            else
                ProfileFactoryFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profile");

            MeltazoProfileList= new List<MeltazoProfileInfo>();
        }

        /// <summary>
        /// Passing false makes CheckModified ignore THX surround changes until true is passed
        /// again. The flag is not reset anywhere else in this class.
        /// </summary>
        public void PauseUpdateForTHXSurround(bool AEnable)
        {
            UpdateCallbackForTHXSurround = AEnable; // We have to temporaily pause THXSurround callback to avoid this messed issue
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// Profile Save Path
        ///////////////////////////////////////////////////////////////////////////////////////////
        public void SetProfileSaveFolder(string AHardwareID)
        {
            string strFolder;

            // THX-only builds share one save folder for all devices. Other builds get one
            // subfolder per hardware ID, so custom profiles of different devices stay apart.
            // Either path is rooted in the local application-data folder.
            if(ProductInfo.SaveTHXProfileOnly())
                strFolder = "ExampleVendor\\" + App.AppID + "\\thxprofile\\";
            else
                strFolder = "ExampleVendor\\" + App.AppID + "\\profile\\" + AHardwareID;

            ProfileSaveFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), strFolder);
        }

        // Must use CurrentHardwareID to determine who the device it belongs to
        public string GetRegistryProfileKey()
        {
            // Registry state is kept per endpoint in THX-only builds and per hardware ID
            // otherwise, matching the way the save folders are split.
            if(ProductInfo.SaveTHXProfileOnly())
                return "Settings\\" + CurrentEndpointID;
            else
                return "Settings\\" + CurrentHardwareID;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// To clear all device profile
        ///////////////////////////////////////////////////////////////////////////////////////////
        public void ClearAllProfiles()
        {
            // Returns to the no-device state. The list must then be rebuilt by GetProfileList, and
            // the name field is cleared directly so that the registry still holds the last
            // selection.
            HasInitialize     = false;
            MeltazoProfileList.Clear();

            CurrentHardwareID = "";
            CurrentEndpointID = "";
            _CurrentProfileFullName = "";
            
            CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileChanged);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// Meltazo Profile: setting update
        ///////////////////////////////////////////////////////////////////////////////////////////
        public void CheckModified(MeltazoControlID AID)
        {
            // Called with the ID of a control that changed. Once the profile is already modified,
            // or when no profile is selected, there is nothing left to detect, so it returns at
            // once.
            if( !HasModified && (CurrentProfileFullName!="") )
            {
                if( (!UpdateCallbackForTHXSurround) && ((AID==MeltazoControlID.THXSurroundEnable)||(AID==MeltazoControlID.THXSurroundValue)) )
                    return;

                // A change of the active equalizer preset alone does not mark the profile
                // modified.
                if(AID == MeltazoControlID.EqualizerActivePreset)
                    return;

                // One differing control is enough. SetProfileModified clears the name, and after
                // that every call returns at the first check.
                if(CheckIDModified(AID))
                {
                    SetProfileModified();
                }
            }
        }

        /// <summary>
        /// Resets only the flag. It neither restores a cleared profile name nor raises the status
        /// event.
        /// </summary>
        public void ClearProfileModified()
        {
            HasModified = false;
        }

        /// <summary>
        /// Reports a difference only when the cache holds the ID and MalCtrl returns a string for
        /// it. An ID that the profile lacks, or that cannot be read, counts as unchanged. The
        /// comparison is an exact, case-sensitive string compare against the text stored in the
        /// file.
        /// </summary>
        private bool CheckIDModified(MeltazoControlID AID)
        {
            if(MalXMLList.ContainsKey(AID))
            {
                String StrValue;

                if(MalCtrl.GetParamAsString(AID, out StrValue))
                {
                    if( (string)(MalXMLList[AID]) != StrValue )
                    {
                        Util.PrintDebug("Profile settings mismatch: " + AID);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clearing the name through the property also blanks the registry value Profile for this
        /// device, so the stored selection no longer names the edited profile. Listeners are then
        /// told the profile changed.
        /// </summary>
        private void SetProfileModified()
        {
            HasModified           = true;
            CurrentProfileFullName  = "";

            CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileChanged);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// Get first profile by checking Profile.ini
        ///////////////////////////////////////////////////////////////////////////////////////////
        private string GetFactoryDefaultProfileName()
        {
            // Reads DefaultProfile from the Settings section of Profile.ini in the factory folder
            // and joins it to that folder. A missing ini file or an empty entry gives an empty
            // string, which callers treat as "no default".
            string DefaultProfile = "";
            string IniFile        = System.IO.Path.Combine(ProfileFactoryFolder, "Profile.ini");

            if(System.IO.File.Exists(IniFile))
            {
                string TempProfile = Util.GetIniFileString(IniFile, "Settings", "DefaultProfile", DefaultProfile);
                if(TempProfile!="")
                {
                    return System.IO.Path.Combine(ProfileFactoryFolder, TempProfile);
                }
                else return DefaultProfile;
            }
            else return DefaultProfile;
        }

        // Check if there's valid profile in HardwareID folder, otherwise force system to re-load profiles again (e.g. restore default)
        public void LoadLastProfile(string AHardwareID, string AEndpointID)
        {
            // Marking the list as not built makes the next GetProfileList reload it from the new
            // device's folders.
            HasInitialize     = false;
            
            CurrentHardwareID = AHardwareID;
            CurrentEndpointID = AEndpointID;
            SetProfileSaveFolder(AHardwareID);

            bool status = false;

            if(AHardwareID != "") // For unsupported device
            {
                // Uses the stored selection, or the factory default when the registry has none.
                // The file is loaded without the hardware check, since factory files are not tied
                // to one device.
                string STemp = MeltazoUtil.GetCurrentUserRegistryKey(GetRegistryProfileKey(), "Profile", GetFactoryDefaultProfileName());
                
                if( (STemp!="")&&(System.IO.File.Exists(STemp)) )
                {       
                    if(LoadProfileFromXML(STemp, MalXMLList, false, false))
                    {
                        // The stored profile is kept only if every value it holds still matches
                        // the device, for example when nothing was changed while the application
                        // was closed.
                        if(CompareMeltazoSettings(MalXMLList))
                        {
                            // Fields are set directly so that restoring the selection does not
                            // rewrite the registry value Profile. SetCurrentProfileAvatar still
                            // stores the avatar.
                            _CurrentProfileFullName = STemp;
                            SetCurrentProfileAvatar();

                            HasModified = false; // Don't move to CurrentProfileFullName
                            status      = true;
                        }
                    }
                }
            }

            // No matching profile: the device is shown as modified with no name, and the avatar
            // comes from the registry alone. The file that failed the comparison may still be in
            // MalXMLList.
            if(!status)
            {
                _CurrentProfileFullName = "";
                HasModified = true; // Don't move to CurrentProfileFullName
                string StoredAvatar = "";
                if(CurrentHardwareID != "") StoredAvatar = MeltazoUtil.GetCurrentUserRegistryKey(GetRegistryProfileKey(), "Avatar", "");
                SetAvatar(StoredAvatar);
            }

            CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileChanged);
        }

        public void RestoreDefault()
        {
            // Selects the factory default through the property, which writes it to the registry,
            // and loads it into the cache. The values are not pushed to the device here. With no
            // default configured, the name becomes empty and the load leaves the cache empty.
            CurrentProfileFullName = GetFactoryDefaultProfileName();
            LoadProfileFromXML(CurrentProfileFullName, MalXMLList, false, false);
            SetCurrentProfileAvatar();
            HasModified = false;

            CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileChanged);
        }

        /// <summary>
        /// Takes the avatar file name from the cache's info section and passes it through
        /// SetAvatar. A profile without an avatar tag, or with one whose file is gone, clears the
        /// avatar.
        /// </summary>
        private void SetCurrentProfileAvatar()
        {
            string STemp = "";

            if(MalXMLList.ContainsKey(strXMLAvatar))
            {
                try
                {
                    STemp = (string)(MalXMLList[strXMLAvatar]);
                }
                catch{}
            }

            SetAvatar(STemp);
        }

        /// <summary>
        /// With a profile selected, the name comes from the cache before the list is built, and
        /// from the list entry whose path matches case-insensitively after that; the last match
        /// wins. With nothing selected, a known device shows the custom preset name and no device
        /// shows an empty string.
        /// </summary>
        public string GetProfileDisplayName()
        {
            string DisplayName = MeltazoUtil.GetCustomPresentName();

            if(CurrentProfileFullName!="") // To ignore non device
            {
                if(!HasInitialize)
                {
                    DisplayName = GetProfileName(MalXMLList);
                }
                else
                {
                    string TempLowerCaseFileName = CurrentProfileFullName.ToLower();

                    for(int i=0; i<MeltazoProfileList.Count; i++)
                    {
                        if(MeltazoProfileList[i].ProfileFileName.ToLower() == TempLowerCaseFileName)
                            DisplayName = MeltazoProfileList[i].DisplayName;
                    }
                }
            }
            else if(CurrentHardwareID == "")
                DisplayName = "";

            return DisplayName;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// To compare two profiles
        ///////////////////////////////////////////////////////////////////////////////////////////
        private int ProfileComparisonFunction(MeltazoProfileInfo p1, MeltazoProfileInfo p2) 
        {
            // Factory (standard) entries sort before custom ones, and entries of the same type are
            // ordered by DisplayName.CompareTo, which uses the current culture. For example,
            // custom "Zed" against standard "Music" returns 1, so Music comes first.
            if(p1.ProfileType == p2.ProfileType)
                return p1.DisplayName.CompareTo(p2.DisplayName);
            else if(p1.ProfileType == MeltazoProfileType.ProfileTypeStandard)
                return -1;
            else return 1;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// To fill MeltazoProfileInfo to the right order of list
        ///////////////////////////////////////////////////////////////////////////////////////////
        private void InsertProfileToProfileList(List<MeltazoProfileInfo> AProfileList, MeltazoProfileInfo AProfileInfo)
        {
            // The new entry is appended by default. The loop stops at the first entry that sorts
            // after the new one and inserts there, so the list stays sorted and an equal name goes
            // after existing ones. For example, inserting custom "B" into [standard "Game", custom
            // "A", custom "C"] stops at i = 2 and gives Game, A, B, C.
            int IndexToInsert = AProfileList.Count;

            for(int i=0; i<AProfileList.Count; i++)
            {
                if(ProfileComparisonFunction(AProfileList[i], AProfileInfo) > 0)
                {
                    IndexToInsert = i;
                    break;
                }
            }

            AProfileList.Insert(IndexToInsert, AProfileInfo);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// To collect all profile data
        ///////////////////////////////////////////////////////////////////////////////////////////
        private void InitializeProfileList()
        {
            // Factory files are listed first and custom files second, and then the whole list is
            // sorted.
            MeltazoProfileList.Clear();

            LoadProfileList(ProfileFactoryFolder, MeltazoProfileList, true);
            LoadProfileList(ProfileSaveFolder,    MeltazoProfileList, false);

            MeltazoProfileList.Sort(ProfileComparisonFunction);
        }
        
        public List<MeltazoProfileInfo> GetProfileList()
        {
            // Builds the list on the first call after a device change. It returns the field
            // itself, so later inserts and removals show through the same reference.
            if(!HasInitialize)
            {
                HasInitialize = true;
                InitializeProfileList();
            }

            return MeltazoProfileList;
        }

        private void LoadProfileList(string AProfileFolder, List<MeltazoProfileInfo> AList, bool AFactory) 
        {
            // A missing folder adds nothing, which is normal before the first custom profile is
            // saved.
            if(!Directory.Exists(AProfileFolder))
            {
                return;
            }

            // Any exception from listing or reading ends the scan. Entries added before it stay in
            // the list.
            try
            {
                string[] FileList = Directory.GetFiles(AProfileFolder);             
            
                for(int i=0; i<FileList.Length; i++)
                {
                    string Extension = Path.GetExtension(FileList[i]);
                    // Only top-level files whose extension is .xml in any letter case are
                    // considered; subfolders are not searched.
                    if(Extension.ToLower() == ".xml")
                    {
                        string DisplayName = "";	  
                        // Factory files skip the hardware-ID check, while custom files must match
                        // the current device. Files that fail are left out, with only a debug
                        // message.
                        if(CheckValidProfileXML(FileList[i], AFactory, false, ref DisplayName)) 
                        {
                            MeltazoProfileInfo Info = new MeltazoProfileInfo();

                            Info.ProfileFileName = FileList[i];
                            Info.DisplayName     = DisplayName;                    
                            if(AFactory)
                                Info.ProfileType = MeltazoProfileType.ProfileTypeStandard;
                            else
                                Info.ProfileType = MeltazoProfileType.ProfileTypeCustom;

                            AList.Add(Info);
                        }
                    }
                }	
            }
            catch{}
        }

        /// <summary>
        /// A file is valid when it loads, passes the device check unless it is a factory file, and
        /// gives a non-empty display name. Errors go to a message box when APromptError is true and
        /// to the debug log otherwise.
        /// </summary>
        private bool CheckValidProfileXML(string AFilename, bool AFactory, bool APromptError, ref string ADisplayName)
        {
            Hashtable TempList = new Hashtable();

            if(LoadProfileFromXML(AFilename, TempList, !AFactory, APromptError)) // Factory profiles should NOT do hardware check as they can be applied on different devices
            {
                ADisplayName = GetProfileName(TempList);
                if(ADisplayName!="")
                    return true;

                if(APromptError)
                    ShowProfileMessage(MeltazoUtil.GetResourceString("resStrErrProfileCorrupted"), false);
                else 
                    Util.PrintDebug(MeltazoUtil.GetResourceString("resStrErrProfileCorrupted") + ": " + AFilename);
            }

            return false;
        }

        private string GetFactoryProfileName(string AProfileID)
        {
            // Factory files can name themselves by profile_id so that the displayed name comes
            // from the resource strings. IDs "1" to "8" map to names, and anything else gives an
            // empty string.
            switch(AProfileID)
            {
                case "1":
                    return MeltazoUtil.GetResourceString("resStrProfileMusic");
                case "2":
                    return MeltazoUtil.GetResourceString("resStrProfileMovie");
                case "3":
                    return MeltazoUtil.GetResourceString("resStrProfileGame");
                case "4":
                    return MeltazoUtil.GetResourceString("resStrProfileAdventureAndAction");
                case "5":
                    return MeltazoUtil.GetResourceString("resStrProfileDrivingSimulation");
                case "6":
                    return MeltazoUtil.GetResourceString("resStrProfileFatal1ty");
                case "7":
                    return MeltazoUtil.GetResourceString("resStrProfileFirstPersonShooter");
                case "8":
                    return MeltazoUtil.GetResourceString("resStrProfileRealTimeStrategy");
                default:
                    break;
            }

            return "";
        }

        /// <summary>
        /// profile_id takes priority over profile_name. If neither gives text, the result is empty,
        /// which CheckValidProfileXML reports as a corrupted profile.
        /// </summary>
        private string GetProfileName(Hashtable AContentList)
        {
            string DisplayName = "";

            if(AContentList.ContainsKey(strXMLProfileID))
            {
                try
                {
                    string StrValue = (string)(AContentList[strXMLProfileID]);
                    DisplayName     = GetFactoryProfileName(StrValue);
                }
                catch{}
            }

            if(DisplayName == "")
            {
                if(AContentList.ContainsKey(strXMLProfileName))
                {
                    try
                    {
                        DisplayName = (string)(AContentList[strXMLProfileName]);
                    }
                    catch{}
                }
            }
            
            return DisplayName;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// To check and set profile status
        ///////////////////////////////////////////////////////////////////////////////////////////
        public int GetProfileIndex()
        {
            // Returns the one-based position of the selected profile in the list. It returns 0
            // when the list is not built, nothing is selected, or the path is not in the list. For
            // example, a match at list position 2 returns 3.
            int Index = 0;
            if(!HasInitialize) return Index;

            if(CurrentProfileFullName != "") // Custom
            {
                string TempLowerCaseFileName = CurrentProfileFullName.ToLower();

                for(int i=0; i<MeltazoProfileList.Count; i++)
                {
                    if(MeltazoProfileList[i].ProfileFileName.ToLower() == TempLowerCaseFileName)
                        Index = i + 1;
                }

                return Index;
            }

            return Index;
        }

        private string GetProfileFullName(int AIndex)
        {
            // Converts the one-based index to a list position. An index of 0 or less gives an
            // empty name, and one above Count makes the list indexer throw.
            AIndex--;

            if(AIndex<0) return "";
            return MeltazoProfileList[AIndex].ProfileFileName;
        }

        public void SetProfileIndex(int AIndex)
        {
            // Indexes refer to MeltazoProfileList, so nothing happens until the list has been
            // built.
            if(!HasInitialize) return;

            string FileName = GetProfileFullName(AIndex);

            if(FileName!="")
            {
                // Loading clears the cache first. A failed load leaves the cache empty or partly
                // filled, while the selected name stays as it was.
                if(LoadProfileFromXML(FileName, MalXMLList, false, false)) 
                {
                    HasModified = true; // To avoid it is false. Make it be different with CurrentProfileFullName to avoid false state when device is pulled out
                    // While HasModified is true, CheckModified returns at once, so the control
                    // changes caused by applying cannot clear the selection partway through.
                    ApplyMeltazoSettings(MalXMLList);

                    // Set after applying and through the property, so the registry records the new
                    // selection.
                    CurrentProfileFullName = FileName;
                    SetCurrentProfileAvatar();

                    // Reset last, once the name and avatar are settled. SetCurrentProfileAvatar
                    // goes through SetAvatar, not the Avatar setter, so it does not mark the
                    // profile modified.
                    HasModified = false;
                }
            }
            
            // Raised even when the index was 0 or the file failed to load.
            CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileChanged);
        }

        /// <summary>
        /// Writes the live settings to a new file in the save folder, lists it as custom and makes
        /// it the selection. Returns false when the list is not built, when the user declines to
        /// overwrite a custom profile of the same name, or when writing fails.
        /// </summary>
        public bool SaveAsProfile(string AName)
        {
            bool result = false;

            if(!HasInitialize) return result;

            string CurrentAvatar = Avatar;
            // Name clash: the user may confirm, which deletes the old custom file first. If the
            // old file was the selection, that deletion clears the avatar.
            if(CheckDuplicatedProfileName(AName))
            {
                Avatar = CurrentAvatar; // overwriting the current profile deletes it, which clears the avatar
                // The per-device folder may not exist yet on the first save.
                if(!Directory.Exists(ProfileSaveFolder))
                    Directory.CreateDirectory(ProfileSaveFolder);
	
                // The new path comes from Util.GetSaveGuidFullName for the save folder with an
                // .xml extension. The user's name goes into the file, not into the file name.
                string strNewXmlFile = Util.GetSaveGuidFullName(ProfileSaveFolder, ".xml");
		
                if( SaveProfileToXML(strNewXmlFile, AName, false) )
                {
                    MeltazoProfileInfo Info = new MeltazoProfileInfo();

                    Info.ProfileFileName = strNewXmlFile;
                    Info.DisplayName     = AName;                    
                    Info.ProfileType = MeltazoProfileType.ProfileTypeCustom;

                    // Inserted at its sorted position rather than appended, so the one-based
                    // indexes agree with those of a freshly built list.
                    InsertProfileToProfileList(MeltazoProfileList, Info);

                    // Becomes the selection through the property, so the registry points at the
                    // new file.
                    CurrentProfileFullName = strNewXmlFile;
                    result = true;

                    LoadProfileFromXML(strNewXmlFile, MalXMLList, false, false); // Replace cache content

                    // Only the list event is raised here; the ProfileChanged event is not.
                    CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileListChanged);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the one-based index. Out-of-range indexes and factory entries are ignored, so
        /// factory files are never deleted.
        /// </summary>
        public void DeleteProfileIndex(int AIndex)
        {
            if(!HasInitialize) return;

            AIndex--;

            if (AIndex >= 0 && AIndex < MeltazoProfileList.Count)
            {
                if(MeltazoProfileList[AIndex].ProfileType == MeltazoProfileType.ProfileTypeStandard)
                    return;
                
                string DelXmlFile = MeltazoProfileList[AIndex].ProfileFileName;

                if(DelXmlFile != "")
                {
                    // File.Delete does nothing for a missing file. I/O or permission errors are
                    // not caught here and reach the caller.
                    File.Delete(DelXmlFile);
                    // To double confirm it is removed
                    if(!File.Exists(DelXmlFile))
                    {
                        MeltazoProfileList.RemoveAt(AIndex);

                        // If the deleted file was the selection, no profile is selected
                        // afterwards. Clearing the avatar through its setter also marks the
                        // profile modified when an avatar was set.
                        if(CurrentProfileFullName.ToLower() == DelXmlFile.ToLower())
                        {
                            CurrentProfileFullName = "";
                            Avatar = "";
                        }

                        CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileListChanged);
                    }
                }
            }
        }

        public void CallMeltazoProfileStatusChanged(MeltazoProfileStatusID AID)
        {
            // Without subscribers the delegate is null, so nothing is called.
            if(MeltazoProfileStatusChanged != null)
                MeltazoProfileStatusChanged(AID);
        }

        /// <summary>
        /// Builds a name from a new GUID in lowercase hex without hyphens and appends ".xml" to the
        /// save folder by plain concatenation. It retries while a file of that name already exists.
        /// </summary>
        private string GetProfileSaveFullName()
        {
            string FileGUID;
            string FullPath;

            do 
            {
                FileGUID = Guid.NewGuid().ToString().ToLower().Replace("-","");
                FullPath = ProfileSaveFolder + FileGUID + ".xml";
            }
            while(File.Exists(FullPath));
            // To prevent that the GUID is done duplicate by other processes

            return FullPath;
        }

        /// <summary>
        /// Copies an outside profile into the save folder and lists it as custom. The selection
        /// does not change, and the settings are not applied to the device.
        /// </summary>
        public void ImportProfile(string AFilename)	
        {
            if(!HasInitialize) return;

            string DisplayName = "";

            // Validation here includes the hardware-ID check and, because errors are prompted, the
            // file version check. Any failure shows a message box.
            if(CheckValidProfileXML(AFilename, false, true, ref DisplayName)) //false: not the factory profile
            {
                // The display name read from the file is used for the clash check, and declining
                // the overwrite ends the import.
                if(CheckDuplicatedProfileName(DisplayName))
                {
                    if(!Directory.Exists(ProfileSaveFolder))
                        Directory.CreateDirectory(ProfileSaveFolder);

                    string GuiFullName = Util.GetSaveGuidFullName(ProfileSaveFolder, ".xml");
		
	                // The copied file keeps its content unchanged, including its own name, device
	                // ID and any avatar tag.
	                File.Copy(AFilename, GuiFullName, true);
                    // The entry is listed only if the copy is present afterwards.
                    if(System.IO.File.Exists(GuiFullName))
                    {
                        MeltazoProfileInfo Info = new MeltazoProfileInfo();

                        Info.ProfileFileName = GuiFullName;
                        Info.DisplayName     = DisplayName;                    
                        Info.ProfileType = MeltazoProfileType.ProfileTypeCustom;

                        InsertProfileToProfileList(MeltazoProfileList, Info);

                        CallMeltazoProfileStatusChanged(MeltazoProfileStatusID.ProfileListChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Compares names case-insensitively against custom entries only, so a custom profile may
        /// share a factory profile's name. On a clash the user is asked: Yes deletes the old entry
        /// and its file and returns true, and No returns false. With no clash it returns true.
        /// </summary>
        private bool CheckDuplicatedProfileName(string ANewName)
        {
            int OldIndex = -1;

            for(int i=0; i<MeltazoProfileList.Count; i++)
            {
                if( (MeltazoProfileList[i].DisplayName.ToLower()==ANewName.ToLower()) && (MeltazoProfileList[i].ProfileType==MeltazoProfileType.ProfileTypeCustom) )
                {
                    OldIndex = i;
                    break;
                }
            }

            // DeleteProfileIndex takes one-based indexes, hence OldIndex + 1.
            if(OldIndex >= 0)
            {
                if(ShowProfileMessage(MeltazoUtil.GetResourceString("resStrConfirmOverwriteProfile"), true))
                {
                    DeleteProfileIndex(OldIndex+1);
                    return true;
                }
                else return false;
            }

            return true;
        }

        // exports a profile with the specified name
        public void ExportProfile(string AFilename)
        {
            // The profile name inside the file is the file name without its extension, so
            // Party.xml carries the name Party. Exports leave out the avatar tag.
            if(!HasInitialize) return;

            if(!SaveProfileToXML(AFilename, Path.GetFileNameWithoutExtension(AFilename), true))
                ShowProfileMessage(MeltazoUtil.GetResourceString("resStrErrProfileExport"), false);
        }


        ///////////////////////////////////////////////////////////////////////////////////////////
        /// To process profile xml files
        ///////////////////////////////////////////////////////////////////////////////////////////
        private static XmlElement CreateChildTextNode(XmlDocument AxmlDoc, string ATitle, string AValue)
        {
            // Returns a detached element whose only child is a text node holding AValue; the
            // caller appends it. Markup characters in AValue are escaped when the document is
            // saved.
            var ChildNode = AxmlDoc.CreateElement(ATitle);
            var TextNode  = AxmlDoc.CreateTextNode("");
            
            TextNode.Value = AValue;
            ChildNode.AppendChild(TextNode);

            return ChildNode;
        }

        /// <summary>
        /// Needs a known device. An existing file at the path is deleted first, so the Load below
        /// always throws FileNotFoundException, and a new document with an empty profile root is
        /// written and reloaded. Info and settings are then appended and saved. Any other exception
        /// is logged and gives false; by then the file that was at the path has already been
        /// deleted.
        /// </summary>
        private bool SaveProfileToXML(string AFilename, string AProfileName, bool AExport)
        {
            if (CurrentHardwareID=="") return false;

            bool result = false;

            try 
            {
                if(File.Exists(AFilename))
                    File.Delete(AFilename);

                var xmlDoc = new XmlDocument();
                XmlTextWriter  objWriter = null;
		
                try 
                {
                    xmlDoc.Load(AFilename);
                }
                catch(FileNotFoundException) 
                {
                    // The writer is closed before reloading so that the new file can be opened by
                    // XmlDocument.Load.
                    objWriter = new XmlTextWriter(AFilename, Encoding.UTF8);
                    objWriter.Formatting = Formatting.Indented;
                    objWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                    objWriter.WriteStartElement(strXMLHeader);
                    objWriter.Close();

                    xmlDoc.Load(AFilename);
                }

                XmlNode xmlNode = xmlDoc.DocumentElement;
			
				// Save Info node
				XmlElement xmlInfo = xmlDoc.CreateElement(strXMLInfo);
				// The info element is attached first and filled afterwards. The avatar is stored
				// as a bare file name, which SetAvatar joins to the user avatar folder again on
				// load.
				xmlNode.AppendChild(xmlInfo);

				// Add avatar
                if(!AExport)
                    xmlInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLAvatar, Path.GetFileName(Avatar)));
				// Add Device ID
                xmlInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLDeviceID, CurrentHardwareID));
				// Add profile's name
                xmlInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLProfileName, AProfileName));
				// Add profile's version
				xmlInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLVersion, CurrentXMLVersion));

				// Save Settings node
				XmlElement xmlSettings = xmlDoc.CreateElement(strXMLSettings);
				xmlNode.AppendChild(xmlSettings);

                // Which settings sections appear depends on the device features MalCtrl reports
                // and on the product type.
                InsertMeltazoSettings(xmlDoc, xmlSettings);

			    xmlDoc.Save(AFilename);

                result = true;
		    } 
            catch
            {
                Util.PrintDebug("Error in saving profile name: " + AFilename);
            }

            return result;
        }

        /// <summary>
        /// Clears AHashList and fills it from the file. Each info child becomes name → trimmed
        /// text. Each settings child becomes name → "" plus name_attribute → value for each
        /// attribute, or name → text when it has no attributes. Returns false for a missing file, a
        /// parse error or a failed compatibility check.
        /// </summary>
        private bool LoadProfileFromXML(string AFilename, Hashtable AHashList, bool ACheckHardwareID, bool APromptError)
        {
            AHashList.Clear();

            if(File.Exists(AFilename))
            {
                var reader = new XmlTextReader(AFilename);
                // A DOCTYPE in the file is skipped rather than processed.
                reader.DtdProcessing = DtdProcessing.Ignore;
                try 
                {
                    // Skips forward to the profile element, comparing names in lowercase.
                    while (reader.Read())
                    {
                        // <profile>
                        if (reader.Name.ToLower() == strXMLHeader)
                        {
                            break;
                        }
                   }

                   while (reader.Read())
                   {
                       XmlNodeType nType = reader.NodeType;

                       // Only non-empty elements can be an info or settings section, so an empty
                       // info or settings element is passed over.
                       if(nType != XmlNodeType.Element) 
                           continue;
                       if(reader.IsEmptyElement) 
                           continue;

                       // <info>
                       if(reader.Name == strXMLInfo)
                       {
                           bool BExit = true;

                           while (BExit && reader.Read())
                           {
                               nType = reader.NodeType;
                               switch(nType)
                               {
                               case XmlNodeType.Element:
                                   // Hashtable.Add throws on a repeated tag name. The exception is
                                   // caught below, and the file is reported as corrupted.
                                   AHashList.Add(reader.Name, reader.ReadString().Trim());
                                   break;
                               case XmlNodeType.EndElement:
                                   BExit = false;
                                   break;
                               }
                           }
                       }

                       // <settings>
                       if(reader.Name == strXMLSettings)
                       {
                           bool BExit = true;
                           while (BExit && reader.Read())
                           { 
                               nType = reader.NodeType;
                               switch(nType)
                               {
                               case XmlNodeType.Element:
                                   string param = reader.Name;
                                   // The section key, such as "bass", is what
                                   // CompareMeltazoSettings and the Apply methods check before
                                   // reading its values.
                                   AHashList.Add(param, "");
								
                                   if(reader.HasAttributes) // e.g. <effect type="Surround" enabled="0" level="0"/>
                                   {
                                       for(int i=0; i<reader.AttributeCount; i++)
                                       {
                                           reader.MoveToAttribute(i);
                                           // For example, a bass element with enable="true" and
                                           // level="0.5" adds bass_enable → "true" and bass_level
                                           // → "0.5".
                                           AHashList.Add(param + "_" + reader.Name, reader.Value);
                                       }
								
                                       reader.ReadString();
                                   }
                                   else
                                   {
                                       // An element without attributes keeps its text under the
                                       // section name.
                                       AHashList[param] = reader.ReadString();
                                   }
                                   break;
                               case XmlNodeType.EndElement:
                                   BExit = false;
                                   break;
                               }
                           }
                       }
                   }
                   reader.Close();
                }
                catch
                {
                    reader.Close();

                    if(APromptError)
                        ShowProfileMessage(MeltazoUtil.GetResourceString("resStrErrProfileCorrupted"), false);
                    else 
                        Util.PrintDebug(MeltazoUtil.GetResourceString("resStrErrProfileCorrupted") + ": " + AFilename);

                    return false;
                }

                // Outside THX-only builds, a file loaded with the hardware check must carry a
                // device_id that CheckCompatiblity accepts. The version check applies only when
                // errors are prompted, which happens when a file is imported.
                if(ACheckHardwareID && (!ProductInfo.SaveTHXProfileOnly()))
                {
                    if((!AHashList.Contains(strXMLDeviceID)) || !CheckCompatiblity((string)(AHashList[strXMLDeviceID]))
                        ||((APromptError)&&(AHashList.Contains(strXMLVersion))&&(!CheckVersionCompatiblity((string)(AHashList[strXMLVersion])))))
                    {
                        if(APromptError)
                            ShowProfileMessage(MeltazoUtil.GetResourceString("resStrErrProfileIncompatible"), false);
                        else 
                            Util.PrintDebug(MeltazoUtil.GetResourceString("resStrErrProfileIncompatible") + ": " + AFilename);

                        return false;
                    }
                }

                // Keys are re-keyed only after every check has passed.
                UpdateXMLListToMeltazoID(AHashList);

                return true;
            }

            return false;
        }

        /// <summary>
        /// A USB ID must equal the device's ID apart from letter case. HDAUDIO and PCI IDs are
        /// compared without the part from the last "SUBSYS_" on. Any other prefix is accepted. The
        /// prefix test itself is case-sensitive.
        /// </summary>
        private bool CheckCompatiblity(string ADeviceID)
        {
            if(ADeviceID.StartsWith("USB"))
                return (ADeviceID.ToUpper()==CurrentHardwareID.ToUpper());
            else if( (ADeviceID.StartsWith("HDAUDIO"))||(ADeviceID.StartsWith("PCI")) ) // For HDAudio/PCI device IDs the subsystem part is left out of the comparison
            {
                // For example, "PCI\VEN_A&DEV_B&SUBSYS_C" becomes "PCI\VEN_A&DEV_B&", so devices
                // that differ only in the subsystem part match.
                string DevicePCIID    = ADeviceID.Contains("SUBSYS_") ? ADeviceID.Remove(ADeviceID.LastIndexOf("SUBSYS_")) : ADeviceID;
                string ProfilePCIID = CurrentHardwareID.Contains("SUBSYS_") ? CurrentHardwareID.Remove(CurrentHardwareID.LastIndexOf("SUBSYS_")) : CurrentHardwareID;
                return (DevicePCIID.ToUpper()==ProfilePCIID.ToUpper());
            }

            return true;
        }

        private bool CheckVersionCompatiblity(string AVersion)
        {
            Version FileVersion;
            // Accepts versions up to CurrentXMLVersion: "1.0" and "2.0" pass and "2.1" fails. Text
            // that Version.TryParse rejects, such as "2" with no minor part, also fails.
            if(!Version.TryParse(AVersion, out FileVersion)) return false;
            Version CurrentVersion= new Version(CurrentXMLVersion);
            return (CurrentVersion>=FileVersion);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        /// Replace the cache hashtable keys for all XML tags
        ///////////////////////////////////////////////////////////////////////////////////////////
        private void ReplaceHashListKey(Hashtable AHashList, string AOriginalKey, MeltazoControlID ANewKey)
        {
            // Moves a value to a new key when the old key exists. Hashtable.Add throws if the new
            // key is already present.
            if(AHashList.ContainsKey(AOriginalKey))
            {
                AHashList.Add(ANewKey, (string)(AHashList[AOriginalKey]));

                AHashList.Remove(AOriginalKey);
            }
        }

        /// <summary>
        /// String-keyed variant, used to rename version 1.0 section names to the current ones.
        /// </summary>
        private void ReplaceHashListKey(Hashtable AHashList, string AOriginalKey, string ANewKey)
        {
            if(AHashList.ContainsKey(AOriginalKey))
            {
                AHashList.Add(ANewKey, (string)(AHashList[AOriginalKey]));

                AHashList.Remove(AOriginalKey);
            }
        }

        private void UpdateXMLListToMeltazoID(Hashtable AHashList)
        {
            // Version 1.0 files use thx_ prefixes. Their section keys are renamed to the plain
            // names so that the section checks in Compare and Apply find them, and their attribute
            // keys go straight to control IDs; for example thx_bass_cross_freq becomes
            // THXBassFreqValue. Files of other versions, or with no version tag, take the else
            // branch.
            if( (AHashList.Contains(strXMLVersion)) && ((string)(AHashList[strXMLVersion]) == "1.0") ) // Convert to names
            {
                ReplaceHashListKey(AHashList, strXMLTHXSurround, strXMLSurround);
                ReplaceHashListKey(AHashList, strXMLTHXSurround + "_" + strXMLEnable, MeltazoControlID.THXSurroundEnable);
                ReplaceHashListKey(AHashList, strXMLTHXSurround + "_" + strXMLLevel,  MeltazoControlID.THXSurroundValue);

                ReplaceHashListKey(AHashList, strXMLTHXCrystalizer, strXMLCrystalizer);
                ReplaceHashListKey(AHashList, strXMLTHXCrystalizer + "_" + strXMLEnable, MeltazoControlID.THXCrystalEnable);
                ReplaceHashListKey(AHashList, strXMLTHXCrystalizer + "_" + strXMLLevel,  MeltazoControlID.THXCrystalValue);

                ReplaceHashListKey(AHashList, strXMLTHXBass, strXMLBass);
                ReplaceHashListKey(AHashList, strXMLTHXBass + "_" + strXMLEnable,         MeltazoControlID.THXBassEnable);
                ReplaceHashListKey(AHashList, strXMLTHXBass + "_" + strXMLLevel,          MeltazoControlID.THXBassValue);
                ReplaceHashListKey(AHashList, strXMLTHXBass + "_" + strXMLCrossoverFreq,  MeltazoControlID.THXBassFreqValue);
                
                ReplaceHashListKey(AHashList, strXMLTHXSmartVolume, strXMLSmartVolume);
                ReplaceHashListKey(AHashList, strXMLTHXSmartVolume + "_" + strXMLEnable, MeltazoControlID.THXSmrtVolEnable);
                ReplaceHashListKey(AHashList, strXMLTHXSmartVolume + "_" + strXMLLevel,  MeltazoControlID.THXSmrtVolValue);
                ReplaceHashListKey(AHashList, strXMLTHXSmartVolume + "_" + strXMLMode,   MeltazoControlID.THXSmrtVolMode);
            
                ReplaceHashListKey(AHashList, strXMLTHXDialogPlus, strXMLDialogPlus);
                ReplaceHashListKey(AHashList, strXMLTHXDialogPlus + "_" + strXMLEnable, MeltazoControlID.THXDlgPlusEnable);
                ReplaceHashListKey(AHashList, strXMLTHXDialogPlus + "_" + strXMLLevel,  MeltazoControlID.THXDlgPlusValue);
            }
            else
            {
                // Section keys such as "surround" stay as strings here, and only the attribute
                // keys turn into control IDs.
                ReplaceHashListKey(AHashList, strXMLSurround + "_" + strXMLEnable, MeltazoControlID.THXSurroundEnable);
                ReplaceHashListKey(AHashList, strXMLSurround + "_" + strXMLLevel,  MeltazoControlID.THXSurroundValue);
                ReplaceHashListKey(AHashList, strXMLSimpleSurround + "_" + strXMLEnable, MeltazoControlID.THXSimpleSurroundEnable);
                ReplaceHashListKey(AHashList, strXMLSimpleSurround + "_" + strXMLLevel,  MeltazoControlID.THXSimpleSurroundValue);

                ReplaceHashListKey(AHashList, strXMLCrystalizer + "_" + strXMLEnable, MeltazoControlID.THXCrystalEnable);
                ReplaceHashListKey(AHashList, strXMLCrystalizer + "_" + strXMLLevel,  MeltazoControlID.THXCrystalValue);

                ReplaceHashListKey(AHashList, strXMLBass + "_" + strXMLEnable,        MeltazoControlID.THXBassEnable);
                ReplaceHashListKey(AHashList, strXMLBass + "_" + strXMLLevel,         MeltazoControlID.THXBassValue);
                ReplaceHashListKey(AHashList, strXMLBass + "_" + strXMLCrossoverFreq, MeltazoControlID.THXBassFreqValue);

                ReplaceHashListKey(AHashList, strXMLSmartVolume + "_" + strXMLEnable, MeltazoControlID.THXSmrtVolEnable);
                ReplaceHashListKey(AHashList, strXMLSmartVolume + "_" + strXMLLevel,  MeltazoControlID.THXSmrtVolValue);
                ReplaceHashListKey(AHashList, strXMLSmartVolume + "_" + strXMLMode,   MeltazoControlID.THXSmrtVolMode);

                ReplaceHashListKey(AHashList, strXMLDialogPlus + "_" + strXMLEnable,  MeltazoControlID.THXDlgPlusEnable);
                ReplaceHashListKey(AHashList, strXMLDialogPlus + "_" + strXMLLevel,   MeltazoControlID.THXDlgPlusValue);
            }

            if(ProductInfo.SaveTHXProfileOnly()) // The code below is VIP only
                return;

            // Keys for voice, speaker, decoder, equalizer and EAX settings are the same in every
            // version. THX-only builds never re-key them, so such values stay under string keys
            // there.
            ReplaceHashListKey(AHashList, strXMLVoiceFX + "_" + strXMLEnable, MeltazoControlID.MicVoiceFXEnable);
            ReplaceHashListKey(AHashList, strXMLVoiceFX + "_" + strXMLPreset, MeltazoControlID.MicVoiceFXActivePreset);
            
            ReplaceHashListKey(AHashList, strXMLVIPSmartVolume + "_" + strXMLEnable, MeltazoControlID.MicSmrtVolEnable);
            ReplaceHashListKey(AHashList, strXMLVIPSmartVolume + "_" + strXMLLevel,  MeltazoControlID.MicSmrtVolValue);

            ReplaceHashListKey(AHashList, strXMLNoiseReduction + "_" + strXMLEnable, MeltazoControlID.MicNoiseEnable);
            ReplaceHashListKey(AHashList, strXMLAEC + "_" + strXMLEnable,            MeltazoControlID.MicEchoEnable);

            ReplaceHashListKey(AHashList, strXMLVoiceFcs + "_" + strXMLEnable, MeltazoControlID.MicVoiceFcsEnable);
            ReplaceHashListKey(AHashList, strXMLVoiceFcs + "_" + strXMLLevel,  MeltazoControlID.MicVoiceFcsValue);

            ReplaceHashListKey(AHashList, strXMLSpkCfg + "_" + strXMLMode,        MeltazoControlID.SpkConfig);
            ReplaceHashListKey(AHashList, strXMLSpkCfg + "_" + strXMLPhySpkCfg,   MeltazoControlID.SpkPhysicalSpkConfig);
            ReplaceHashListKey(AHashList, strXMLSpkCfg + "_" + strXMLSpkSize,    MeltazoControlID.SpkSizeSpkConfig);

            ReplaceHashListKey(AHashList, strXMLSwfMgt + "_" + strXMLEnable,       MeltazoControlID.SpkSwfMgtEnable);
            ReplaceHashListKey(AHashList, strXMLSwfMgt + "_" + strXMLCrossoverFreq,MeltazoControlID.SpkSwfMgtFreqValue);
            // The gain attribute of swf_mgt carries the subwoofer boost switch.
            ReplaceHashListKey(AHashList, strXMLSwfMgt + "_" + strXMLGain,         MeltazoControlID.SpkSwfBoostEnable);

            ReplaceHashListKey(AHashList, strXMLDecDRC + "_" + strXMLMode, MeltazoControlID.CineDecDRCMode);
            ReplaceHashListKey(AHashList, strXMLDecDPL + "_" + strXMLMode, MeltazoControlID.CineDecDPLMode);
            ReplaceHashListKey(AHashList, strXMLDecDDEx+ "_" + strXMLMode, MeltazoControlID.CineDecDDExMode);

            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLEnable,  MeltazoControlID.EqualizerEnable);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLPreset,  MeltazoControlID.EqualizerActivePreset);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLPreamp,  MeltazoControlID.EqualizerPreamp);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand1,  MeltazoControlID.EqualizerBand1);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand2,  MeltazoControlID.EqualizerBand2);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand3,  MeltazoControlID.EqualizerBand3);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand4,  MeltazoControlID.EqualizerBand4);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand5,  MeltazoControlID.EqualizerBand5);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand6,  MeltazoControlID.EqualizerBand6);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand7,  MeltazoControlID.EqualizerBand7);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand8,  MeltazoControlID.EqualizerBand8);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand9,  MeltazoControlID.EqualizerBand9);
            ReplaceHashListKey(AHashList, strXMLEqualizer + "_" + strXMLBand10, MeltazoControlID.EqualizerBand10);

            ReplaceHashListKey(AHashList, strXMLEAXEnv + "_" + strXMLEnable, MeltazoControlID.EAXEnvEnable);
            ReplaceHashListKey(AHashList, strXMLEAXEnv + "_" + strXMLLevel,	 MeltazoControlID.EAXEnvValue);
            // The EAX preset attribute maps to EAX3ActivePreset, matching how
            // InsertEAXReverbSettings writes it only for EAX3 devices.
            ReplaceHashListKey(AHashList, strXMLEAXEnv + "_" + strXMLPreset, MeltazoControlID.EAX3ActivePreset);
        }

        /// <summary>
        /// Returns true when every value the profile holds matches the device, checking section by
        /// section and stopping at the first difference. Sections the profile lacks are skipped.
        /// The equalizer preset and the speaker configuration are never compared.
        /// </summary>
        private bool CompareMeltazoSettings(Hashtable AHashList)
        {
            // THX TruStudio Pro Surround
            if(AHashList.ContainsKey(strXMLSurround))
            {
                if(CheckIDModified(MeltazoControlID.THXSurroundEnable)) return false;
                if(CheckIDModified(MeltazoControlID.THXSurroundValue))  return false;
            }
            // THX TruStudio Pro SimpleSurround
            if(AHashList.ContainsKey(strXMLSimpleSurround))
            {
                if(CheckIDModified(MeltazoControlID.THXSimpleSurroundEnable)) return false;
                if(CheckIDModified(MeltazoControlID.THXSimpleSurroundValue))  return false;
            }
            // THX TruStudio Pro Crystalizer
            if(AHashList.ContainsKey(strXMLCrystalizer))
            {
                if(CheckIDModified(MeltazoControlID.THXCrystalEnable)) return false;
                if(CheckIDModified(MeltazoControlID.THXCrystalValue))  return false;
            }
            // THX TruStudio Pro Bass
            if(AHashList.ContainsKey(strXMLBass))
            {
                if(CheckIDModified(MeltazoControlID.THXBassEnable)) return false;
                if(CheckIDModified(MeltazoControlID.THXBassValue))  return false;
                if(CheckIDModified(MeltazoControlID.THXBassFreqValue))  return false;
            }
            // THX TruStudio Pro SmartVolume
            if(AHashList.ContainsKey(strXMLSmartVolume))
            {
                if(CheckIDModified(MeltazoControlID.THXSmrtVolEnable)) return false;
                if(CheckIDModified(MeltazoControlID.THXSmrtVolValue))  return false;
                if(CheckIDModified(MeltazoControlID.THXSmrtVolMode))   return false;
            }
            // THX TruStudio Pro DialogPlus
            if(AHashList.ContainsKey(strXMLDialogPlus))
            {
                if(CheckIDModified(MeltazoControlID.THXDlgPlusEnable)) return false;
                if(CheckIDModified(MeltazoControlID.THXDlgPlusValue))  return false;
            }

            if(ProductInfo.SaveTHXProfileOnly()) // The code below is VIP only
                return true;

            // Voice FX
            if(AHashList.ContainsKey(strXMLVoiceFX))
            {
                if(CheckIDModified(MeltazoControlID.MicVoiceFXEnable)) return false;
                if(CheckIDModified(MeltazoControlID.MicVoiceFXActivePreset)) return false;
            }

            // VIP SmartVolume
            if(AHashList.ContainsKey(strXMLVIPSmartVolume))
            {
                if(CheckIDModified(MeltazoControlID.MicSmrtVolEnable)) return false;
                if(CheckIDModified(MeltazoControlID.MicSmrtVolValue))  return false;
            }

            // NoiseReduction
            if(CheckIDModified(MeltazoControlID.MicNoiseEnable)) return false;
            // AEC
            if(CheckIDModified(MeltazoControlID.MicEchoEnable)) return false;

            // Voice Focus
            if(AHashList.ContainsKey(strXMLVoiceFcs))
            {
                if(CheckIDModified(MeltazoControlID.MicVoiceFcsEnable)) return false;
                if(CheckIDModified(MeltazoControlID.MicVoiceFcsValue)) return false;
            }

            // SWF Management
            if(AHashList.ContainsKey(strXMLSwfMgt))
            {
                if(CheckIDModified(MeltazoControlID.SpkSwfMgtEnable)) return false;
                if(CheckIDModified(MeltazoControlID.SpkSwfMgtFreqValue))  return false;
            
                if(CheckIDModified(MeltazoControlID.SpkSwfBoostEnable)) return false;
            }

            // DRC Mode
            if(CheckIDModified(MeltazoControlID.CineDecDRCMode)) return false;
            // DPLII Mode
            if(CheckIDModified(MeltazoControlID.CineDecDPLMode)) return false;
            // DDEX Mode
            if(CheckIDModified(MeltazoControlID.CineDecDDExMode)) return false;

            // GraphicsEQ
            if(AHashList.ContainsKey(strXMLEqualizer))
            {
                if(CheckIDModified(MeltazoControlID.EqualizerEnable))
                    return false;

                if(CheckIDModified(MeltazoControlID.EqualizerPreamp)) return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand1))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand2))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand3))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand4))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand5))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand6))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand7))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand8))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand9))  return false;
                if(CheckIDModified(MeltazoControlID.EqualizerBand10)) return false;
            }

            // EAX Environment
            if(AHashList.ContainsKey(strXMLEAXEnv))
            {
                if(CheckIDModified(MeltazoControlID.EAXEnvEnable)) return false;
                if(CheckIDModified(MeltazoControlID.EAXEnvValue)) return false;
                if(CheckIDModified(MeltazoControlID.EAX3ActivePreset)) return false;
            }

            return true;
        }

        // Value are assumed valid
        private bool StringToBool(string AValue)
        {
            // Only "true" in any letter case gives true, so "1", "yes" and "" give false.
            return ((AValue.ToLower() == "true") ? true : false);
        }

        private uint StringToUInt(string AValue)
        {
            // Text that is not a number, or is negative or out of range, gives 0; for example "-1"
            // and "4294967296" both become 0.
            try
            {
                return Convert.ToUInt32(AValue);
            }
            catch
            {
                return 0;
            }
        }

        private void SetMeltazoValueAsBool(Hashtable AHashList, MeltazoControlID AID)
        {
            // Writes only IDs present in the profile, so a setting the file lacks keeps its
            // current device value. The other SetMeltazoValueAs methods follow the same rule.
            if(AHashList.ContainsKey(AID))
            {	
                string strVal = (string)(AHashList[AID]);
                bool bVal     = StringToBool(strVal);
                
                MalCtrl.SetParamBool(AID, bVal);
            }
        }

        private void SetMeltazoValueAsInt(Hashtable AHashList, MeltazoControlID AID)
        {
            // Integer settings go through StringToUInt, so a bad number is sent to the device as
            // 0.
            if(AHashList.ContainsKey(AID))
            {	
                string strVal = (string)(AHashList[AID]);
                uint iVal     = StringToUInt(strVal);
                
                MalCtrl.SetParamInt(AID, iVal);
            }
        }

        private void SetMeltazoValueAsPreset(Hashtable AHashList, MeltazoControlID AID)
        {
            // Preset numbers go through SetActivePreset rather than SetParamInt.
            if(AHashList.ContainsKey(AID))
            {	
                string strVal = (string)(AHashList[AID]);
                uint iVal     = StringToUInt(strVal);
                
                MalCtrl.SetActivePreset(AID, iVal);
            }
        }

        private void SetMeltazoValueAsFloat(Hashtable AHashList, MeltazoControlID AID)
        {
            // Text is converted by Util.ConvertStringToFloat. Saved files hold floats in invariant
            // culture, such as "0.5".
            if(AHashList.ContainsKey(AID))
            {	
                string strVal = (string)(AHashList[AID]);
                float fVal = Util.ConvertStringToFloat(strVal);
                
                MalCtrl.SetParamFloat(AID, fVal);
            }
        }

        private void CheckAndSetMeltazoValueAsFloat(Hashtable AHashList, MeltazoControlID AID)
        {
            // Writes only when MalCtrl returns a live string that differs from the cached one. If
            // the read fails, nothing is written.
            if(AHashList.ContainsKey(AID))
            {	
                string strThreshold = (string)(AHashList[AID]);
                string StrValue;

                if(MalCtrl.GetParamAsString(AID, out StrValue))
                {
                    if(StrValue != strThreshold)
                    {
                        float fVal = Util.ConvertStringToFloat(strThreshold);
                
                        MalCtrl.SetParamFloat(AID, fVal);
                    }
                }
            }
        }

        /// <summary>
        /// Speaker settings are applied first, except in THX-only builds, then the THX effects.
        /// THX-only builds stop there, and other builds go on to the voice, decoder, equalizer and
        /// EAX settings.
        /// </summary>
        private void ApplyMeltazoSettings(Hashtable AHashList)
        {
            // For Speaker - SWF
            if(!ProductInfo.SaveTHXProfileOnly())
            {
                ApplySpeakerSettings(AHashList);
            }

            ApplyTHXTruStudioSettings(AHashList);

            if(ProductInfo.SaveTHXProfileOnly()) // The code below is VIP only
                return;

            // For VIP parameters
            ApplyVIPSettings(AHashList);

            // For Cinematic
            ApplyCinematicSettings(AHashList);

            // For Equalizer
            ApplyEqualizerSettings(AHashList);

            // For EAX Reverb
            ApplyEAXReverbSettings(AHashList);
        }

        private void ApplyTHXTruStudioSettings(Hashtable AHashList)
        {
            // Within each effect the switch is set before its level. Smart Volume sets its mode
            // before its level.
            if(AHashList.ContainsKey(strXMLSurround))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.THXSurroundEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXSurroundValue);
            }
            if(AHashList.ContainsKey(strXMLSimpleSurround))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.THXSimpleSurroundEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXSimpleSurroundValue);
            }

            if(AHashList.ContainsKey(strXMLCrystalizer))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.THXCrystalEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXCrystalValue);
            }

            if(AHashList.ContainsKey(strXMLBass))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.THXBassEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXBassValue);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXBassFreqValue);
            }

            if(AHashList.ContainsKey(strXMLSmartVolume))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.THXSmrtVolEnable);
                SetMeltazoValueAsInt(AHashList, MeltazoControlID.THXSmrtVolMode);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXSmrtVolValue);
            }

            if(AHashList.ContainsKey(strXMLDialogPlus))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.THXDlgPlusEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.THXDlgPlusValue);
            }
        }

        private void ApplyVIPSettings(Hashtable AHashList)
        {
            // The Voice FX switch is set before its preset.
            if(AHashList.ContainsKey(strXMLVoiceFX))
            {
                SetMeltazoValueAsBool(AHashList,   MeltazoControlID.MicVoiceFXEnable);
                SetMeltazoValueAsPreset(AHashList, MeltazoControlID.MicVoiceFXActivePreset);
            }

            if(AHashList.ContainsKey(strXMLVIPSmartVolume))
            {
                SetMeltazoValueAsBool(AHashList,  MeltazoControlID.MicSmrtVolEnable); 
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.MicSmrtVolValue); 
            }
            
            // Noise reduction, echo cancellation and voice focus are not gated by a section key;
            // each ID is set when its own key is present.
            SetMeltazoValueAsBool(AHashList, MeltazoControlID.MicNoiseEnable);
            SetMeltazoValueAsBool(AHashList, MeltazoControlID.MicEchoEnable);
            
            SetMeltazoValueAsBool(AHashList,  MeltazoControlID.MicVoiceFcsEnable); 
            SetMeltazoValueAsFloat(AHashList, MeltazoControlID.MicVoiceFcsValue);
        }

        private void ApplyScoutModeSettings(Hashtable AHashList)
        {
            // Sets scout mode when the cache holds its ID key.
            SetMeltazoValueAsBool(AHashList, MeltazoControlID.ScoutModeOnOff);
        }

        private void ApplySpeakerSettings(Hashtable AHashList)
        {
            // The speaker configuration (mode, physical layout, size) is set before subwoofer
            // management.
            if(AHashList.ContainsKey(strXMLSpkCfg))
            {
                SetMeltazoValueAsInt(AHashList, MeltazoControlID.SpkConfig);
                SetMeltazoValueAsInt(AHashList, MeltazoControlID.SpkPhysicalSpkConfig);
                SetMeltazoValueAsInt(AHashList, MeltazoControlID.SpkSizeSpkConfig);
            }

            if(AHashList.ContainsKey(strXMLSwfMgt))
            {
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.SpkSwfMgtEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.SpkSwfMgtFreqValue);
                
                SetMeltazoValueAsBool(AHashList, MeltazoControlID.SpkSwfBoostEnable);
            }
        }

        private void ApplyCinematicSettings(Hashtable AHashList)
        {
            // Dolby decoder modes are sent as integers, each only if the profile holds it.
            SetMeltazoValueAsInt(AHashList, MeltazoControlID.CineDecDRCMode);
            SetMeltazoValueAsInt(AHashList, MeltazoControlID.CineDecDPLMode);
            SetMeltazoValueAsInt(AHashList, MeltazoControlID.CineDecDDExMode);
        }

        private void ApplyMixerInputDeviceSettings(Hashtable AHashList)
        {
            // Gated by the input_retask section key, while the value is read from the
            // MixerMultiplexInput ID key.
            if(AHashList.ContainsKey(strXMLInputRetask))
            {
                SetMeltazoValueAsInt(AHashList, MeltazoControlID.MixerMultiplexInput);
            }
        }

        private void ApplyEqualizerSettings(Hashtable AHashList)
        {
            if(AHashList.ContainsKey(strXMLEqualizer))
            {
                // Order: switch, then preset, then preamp and the ten bands.
                SetMeltazoValueAsBool(AHashList,   MeltazoControlID.EqualizerEnable);

                SetMeltazoValueAsPreset(AHashList, MeltazoControlID.EqualizerActivePreset);

                if( CheckPresetValueBeforeApply ) // Yeah, only ML introduce it
                {
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerPreamp);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand1);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand2);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand3);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand4);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand5);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand6);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand7);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand8);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand9);
                    CheckAndSetMeltazoValueAsFloat(AHashList, MeltazoControlID.EqualizerBand10);
                }
                else
                {                                  
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerPreamp);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand1);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand2);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand3);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand4);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand5);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand6);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand7);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand8);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand9);
                    SetMeltazoValueAsFloat(AHashList,  MeltazoControlID.EqualizerBand10);
                }
            }
        }

        private void ApplyEAXReverbSettings(Hashtable AHashList)
        {
            if(AHashList.ContainsKey(strXMLEAXEnv))
            {
                // Enable and level are set before the preset.
                SetMeltazoValueAsBool(AHashList,  MeltazoControlID.EAXEnvEnable);
                SetMeltazoValueAsFloat(AHashList, MeltazoControlID.EAXEnvValue);

                SetMeltazoValueAsPreset(AHashList, MeltazoControlID.EAX3ActivePreset);
            }
        }

        private void ApplyJackSetupSettings(Hashtable AHashList)
        {
            // The jack configuration is sent as an integer when its ID key is present.
            SetMeltazoValueAsInt(AHashList, MeltazoControlID.JackDeviceConfig);
        }

        private void ApplyAdvanceSettings(Hashtable AHashList)
        {
            // Bit-match switch, then the S/PDIF output source index.
            SetMeltazoValueAsBool(AHashList, MeltazoControlID.AdvBitMatch);
            SetMeltazoValueAsInt(AHashList, MeltazoControlID.AdvSpdifOutSource);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        private void InsertMeltazoSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // THX sections are written in every build, and the others only outside THX-only
            // builds. The calls below also fix the order of elements in the file.
            InsertTHXTruStudioSettings(xmlDoc, xmlEle);

            if(ProductInfo.SaveTHXProfileOnly()) // The code below is VIP only
                return;

            InsertVIPSettings(xmlDoc, xmlEle);

            InsertSpeakerSettings(xmlDoc, xmlEle);
            InsertCinematicSettings(xmlDoc, xmlEle);
            InsertEqualizerSettings(xmlDoc, xmlEle);
            InsertEAXReverbSettings(xmlDoc, xmlEle);
        }

        private void InsertTHXTruStudioSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Each effect the device reports as a feature gets one element. An attribute is
            // written only when its read succeeds, so a failed read leaves it out, and applying
            // that file later leaves the device value alone. Floats use invariant culture so that
            // "0.5" never becomes "0,5".
            bool BValue;
            float FValue;
            uint UIValue;
            XmlElement xmlNode;

            // The surround section depends on the ftrCMSS3D feature.
            if(MalCtrl.HasFeatureID(_etFeature.ftrCMSS3D))
            {
	            // To create an Surround node
	            xmlNode = xmlDoc.CreateElement(strXMLSurround);

                if(MalCtrl.GetParamBool(MeltazoControlID.THXSurroundEnable, out BValue)) 
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXSurroundValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrSimpleSurround))
            {
                // To create an Simple Surround node
                xmlNode = xmlDoc.CreateElement(strXMLSimpleSurround);

                if(MalCtrl.GetParamBool(MeltazoControlID.THXSimpleSurroundEnable, out BValue)) 
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXSimpleSurroundValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrCrystalizer))
            {
                // To create an Crystalizer node
                xmlNode = xmlDoc.CreateElement(strXMLCrystalizer);

                if(MalCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out BValue)) 
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXCrystalValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrXBass))
            {
                // To create an Bass node
                xmlNode = xmlDoc.CreateElement(strXMLBass);

                if(MalCtrl.GetParamBool(MeltazoControlID.THXBassEnable, out BValue)) 
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXBassValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXBassFreqValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLCrossoverFreq, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrSmartVolume))
            {
                // To create an Smart Volume node
                xmlNode = xmlDoc.CreateElement(strXMLSmartVolume);

                if(MalCtrl.GetParamBool(MeltazoControlID.THXSmrtVolEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXSmrtVolValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The mode is written as a plain unsigned integer, which SetMeltazoValueAsInt
                // reads back.
                if(MalCtrl.GetParamInt(MeltazoControlID.THXSmrtVolMode, out UIValue)) 
                    xmlNode.SetAttribute(strXMLMode, UIValue.ToString());

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrDialogPlus))
            {
                // To create an Dialog Plus node
                xmlNode = xmlDoc.CreateElement(strXMLDialogPlus);

                if(MalCtrl.GetParamBool(MeltazoControlID.THXDlgPlusEnable, out BValue)) 
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.THXDlgPlusValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }
        }

        private void InsertVIPSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Voice and microphone sections. The Voice FX preset number is read with
            // GetActivePreset, matching SetActivePreset on load.
            bool BValue;
            float FValue;
            uint IValue;
            XmlElement xmlNode;

            // To set Voice FX
            if(MalCtrl.HasFeatureID(_etFeature.ftrVIP_VoiceFX))
            {
                // create an Avatar Vox node
                xmlNode = xmlDoc.CreateElement(strXMLVoiceFX);
                if(MalCtrl.GetParamBool(MeltazoControlID.MicVoiceFXEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetActivePreset(MeltazoControlID.MicVoiceFXActivePreset, out IValue))
                    xmlNode.SetAttribute(strXMLPreset, IValue.ToString());

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrVIP_MicSmartVolume))
            {
                // To create an Smart Volume node
                xmlNode = xmlDoc.CreateElement(strXMLVIPSmartVolume);

                if(MalCtrl.GetParamBool(MeltazoControlID.MicSmrtVolEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.MicSmrtVolValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrVIP_NoiseReduction))
            {
                // To create an node
                xmlNode = xmlDoc.CreateElement(strXMLNoiseReduction);

                if(MalCtrl.GetParamBool(MeltazoControlID.MicNoiseEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                xmlEle.AppendChild(xmlNode);
            }

            if(MalCtrl.HasFeatureID(_etFeature.ftrVIP_AEC))
            {
                // To create an node
                xmlNode = xmlDoc.CreateElement(strXMLAEC);

                if(MalCtrl.GetParamBool(MeltazoControlID.MicEchoEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                xmlEle.AppendChild(xmlNode);
            }

            // Voice focus is saved only for devices with the ftrVIP_MicArray feature.
            if(MalCtrl.HasFeatureID(_etFeature.ftrVIP_MicArray))
            {
	            // To create an node
	            xmlNode = xmlDoc.CreateElement(strXMLVoiceFcs);

                if(MalCtrl.GetParamBool(MeltazoControlID.MicVoiceFcsEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.MicVoiceFcsValue, out FValue))
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

	            xmlEle.AppendChild(xmlNode);
            }
        }

        private void InsertScoutModeSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Written only if the control exists and its value can be read; otherwise there is no
            // element.
            if(MalCtrl.HasMeltazoControlID(MeltazoControlID.ScoutModeOnOff))
            {
                bool BValue;

                if(MalCtrl.GetParamBool(MeltazoControlID.ScoutModeOnOff, out BValue))
                {
                    XmlElement xmlNode = xmlDoc.CreateElement(strXMLScoutMode);
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);
                    xmlEle.AppendChild(xmlNode);
                }
            }
        }

        private void InsertSpeakerSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Only subwoofer management is written, under the ftrBassManagement feature. The gain
            // attribute carries the boost switch, matching the swf_mgt_gain key on load.
            if(MalCtrl.HasFeatureID(_etFeature.ftrBassManagement))
            {
                bool   BValue;
                float  FValue;
                XmlElement xmlNode;

                // To create an Subwoofer Management node
                xmlNode = xmlDoc.CreateElement(strXMLSwfMgt);

                if(MalCtrl.GetParamBool(MeltazoControlID.SpkSwfMgtEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.SpkSwfMgtFreqValue, out FValue)) 
                    xmlNode.SetAttribute(strXMLCrossoverFreq, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamBool(MeltazoControlID.SpkSwfBoostEnable, out BValue))
                    xmlNode.SetAttribute(strXMLGain, BValue ? strXMLTrue : strXMLFalse);

                xmlEle.AppendChild(xmlNode);
            }
        }

        private void InsertCinematicSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Each decoder mode gets its own element with a mode attribute, such as dolby_drc with
            // mode="1", written only when readable.
            if(MalCtrl.HasFeatureID(_etFeature.ftrDolbyDigital))
            {
                uint IValue;
                XmlElement xmlNode;

                if(MalCtrl.GetParamInt(MeltazoControlID.CineDecDRCMode, out IValue))
                {
                    xmlNode = xmlDoc.CreateElement(strXMLDecDRC);
                    xmlNode.SetAttribute(strXMLMode, IValue.ToString());
                    xmlEle.AppendChild(xmlNode);
                }

                if(MalCtrl.GetParamInt(MeltazoControlID.CineDecDPLMode, out IValue))
                {
                    xmlNode = xmlDoc.CreateElement(strXMLDecDPL);
                    xmlNode.SetAttribute(strXMLMode, IValue.ToString());
                    xmlEle.AppendChild(xmlNode);
                }

                if(MalCtrl.GetParamInt(MeltazoControlID.CineDecDDExMode, out IValue))
                {
                    xmlNode = xmlDoc.CreateElement(strXMLDecDDEx);
                    xmlNode.SetAttribute(strXMLMode, IValue.ToString());
                    xmlEle.AppendChild(xmlNode);
                }
            }
        }

        private void InsertMixerInputDeviceSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Saved as an input_retask element whose index attribute holds the value.
            if(MalCtrl.HasMeltazoControlID(MeltazoControlID.MixerMultiplexInput))
            {
                uint IValue;

                if(MalCtrl.GetParamInt(MeltazoControlID.MixerMultiplexInput, out IValue))
                {
                    XmlElement xmlNode = xmlDoc.CreateElement(strXMLInputRetask);
                    xmlNode.SetAttribute(strXMLIndex, IValue.ToString());
                    xmlEle.AppendChild(xmlNode);
                }
            }
        }

        private void InsertEqualizerSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // One graphic_eq element holds the switch, the preset, the preamp and attributes band0
            // to band9.
            if(MalCtrl.HasFeatureID(_etFeature.ftrGraphicEQ))
            {
                bool   BValue;
                float  FValue;
                uint   IValue;
                XmlElement xmlNode;

                // To create an EQ node
                xmlNode = xmlDoc.CreateElement(strXMLEqualizer);

                if(MalCtrl.GetParamBool(MeltazoControlID.EqualizerEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetActivePreset(MeltazoControlID.EqualizerActivePreset, out IValue))
                    xmlNode.SetAttribute(strXMLPreset, IValue.ToString());

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerPreamp, out FValue))
                    xmlNode.SetAttribute(strXMLPreamp, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand1, out FValue))
                    xmlNode.SetAttribute(strXMLBand1, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand2, out FValue))
                    xmlNode.SetAttribute(strXMLBand2, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand3, out FValue))
                    xmlNode.SetAttribute(strXMLBand3, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand4, out FValue))
                    xmlNode.SetAttribute(strXMLBand4, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand5, out FValue))
                    xmlNode.SetAttribute(strXMLBand5, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand6, out FValue))
                    xmlNode.SetAttribute(strXMLBand6, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand7, out FValue))
                    xmlNode.SetAttribute(strXMLBand7, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand8, out FValue))
                    xmlNode.SetAttribute(strXMLBand8, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand9, out FValue))
                    xmlNode.SetAttribute(strXMLBand9, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if(MalCtrl.GetParamFloat(MeltazoControlID.EqualizerBand10, out FValue))
                    xmlNode.SetAttribute(strXMLBand10, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                xmlEle.AppendChild(xmlNode);
            }
        }

        private void InsertEAXReverbSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            if(MalCtrl.HasFeatureID(_etFeature.ftrEAXEnvironment))
            {
                bool BValue;
                float FValue;
                uint IValue;
                XmlElement xmlNode;

                // To create an EAX Env node
                xmlNode = xmlDoc.CreateElement(strXMLEAXEnv);

                if(MalCtrl.GetParamBool(MeltazoControlID.EAXEnvEnable, out BValue))
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);

                if(MalCtrl.GetParamFloat(MeltazoControlID.EAXEnvValue, out FValue))
                    xmlNode.SetAttribute(strXMLLevel, FValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The preset is added only for EAX3 devices, so a file from another device has no
                // eax_effects_preset key.
                if(MalCtrl.HasFeatureID(_etFeature.ftrEAX3))
                {
                    if(MalCtrl.GetActivePreset(MeltazoControlID.EAX3ActivePreset, out IValue))
                        xmlNode.SetAttribute(strXMLPreset, IValue.ToString());
                }

                xmlEle.AppendChild(xmlNode);
            }
        }

        private void InsertJackSetupSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Saved as a jack_setup element with a mode attribute, only if the control exists and
            // reads successfully.
            if(MalCtrl.HasMeltazoControlID(MeltazoControlID.JackDeviceConfig))
            {
                uint IValue;

                if(MalCtrl.GetParamInt(MeltazoControlID.JackDeviceConfig, out IValue))
                {
                    XmlElement xmlNode = xmlDoc.CreateElement(strXMLJackSetup);
                    xmlNode.SetAttribute(strXMLMode, IValue.ToString());
                    xmlEle.AppendChild(xmlNode);
                }
            }
        }

        private void InsertAdvanceSettings(XmlDocument xmlDoc, XmlElement xmlEle)
        {
            // Each control becomes its own element only when it exists and reads successfully:
            // bit_match with an enable attribute and spdif_out_src with an index attribute.
            bool BValue;
            uint IValue;
            XmlElement xmlNode;

            if(MalCtrl.HasMeltazoControlID(MeltazoControlID.AdvBitMatch))
            {
                if(MalCtrl.GetParamBool(MeltazoControlID.AdvBitMatch, out BValue))
                {
                    xmlNode = xmlDoc.CreateElement(strXMLBitMatch);
                    xmlNode.SetAttribute(strXMLEnable, BValue ? strXMLTrue : strXMLFalse);
                    xmlEle.AppendChild(xmlNode);
                }
            }

            if(MalCtrl.HasMeltazoControlID(MeltazoControlID.AdvSpdifOutSource))
            {
                if(MalCtrl.GetParamInt(MeltazoControlID.AdvSpdifOutSource, out IValue))
                {
                    xmlNode = xmlDoc.CreateElement(strXMLSpdifOutSource);
                    xmlNode.SetAttribute(strXMLIndex, IValue.ToString());
                    xmlEle.AppendChild(xmlNode);
                }
            }
        }
    }
}
