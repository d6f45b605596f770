using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Windows.Media;
using Microsoft.Win32;

namespace Meltazo
{
    /// <summary>
    /// Helpers shared by the pages and the device layer: the app's switches, themes and resources.
    /// </summary>
    public static class MeltazoUtil
    {
        public const string MalThemeBlue = "Blue";
        public const string MalThemeRed = "Red";
        public const string MalThemeGamma = "Gamma";

        /// <summary>The characters that a profile or preset name may not hold.</summary>
        public const string InvalidNameChars = "\\/:*?\"<>|";

        /// <summary>What a speaker configuration plays on, for the Apollo8 "THX light".</summary>
        public enum SpeakerConfig
        {
            SpkConfigBuildInSpk,
            SpkConfigHp,
            SpkConfigExternalSpk
        }

        /// <summary>
        /// Static state shared by all pages. A null MalCtrl means no device is bound, and most
        /// checks then fall back to IsInternalTest.
        /// </summary>
        private static bool bInternalTest = false;
        private static bool bThemeTest = false;
        private static MeltazoControl MalCtrl = null;

        /// <summary>The app's own settings file beside the exe.</summary>
        private static string GetMeltazoIniFile()
        {
            // Resolved from the exe's folder, not the working directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meltazo.ini");
        }

        private static bool GetMeltazoIniSwitch(string AKey)
        {
            // Only the exact value "1" turns a switch on. A missing key reads as "0", and "true"
            // or " 1" also count as off.
            return Util.GetIniFileString(GetMeltazoIniFile(), "Settings", AKey, "0") == "1";
        }

        /// <summary>Internal test runs the pages without a device; Meltazo.ini [Settings] InternalTest=1 sets it.</summary>
        public static void SetInternalTest()
        {
            // Read once and cached. A later ini edit takes effect only when this is called again.
            bInternalTest = GetMeltazoIniSwitch("InternalTest");
        }

        public static bool IsInternalTest()
        {
            return bInternalTest;
        }

        /// <summary>Theme test loads Skins\\ThemeCustom.xaml beside the exe; Meltazo.ini [Settings] ThemeTest=1 sets it.</summary>
        public static void SetThemeTest()
        {
            bThemeTest = GetMeltazoIniSwitch("ThemeTest");
        }

        public static bool IsThemeTest()
        {
            return bThemeTest;
        }

        /// <summary>The theme of the device: Meltazo.ini [Theme] names it by hardware ID, else the product's
        /// default; "" without a device.</summary>
        public static string GetTheme(string AHardwareID)
        {
            // No ini lookup is made when there is no hardware ID.
            if (AHardwareID == "")
                return "";
            return Util.GetIniFileString(GetMeltazoIniFile(), "Theme", AHardwareID, ProductInfo.GetDefaultTheme());
        }

        public static string GetMenuTextRunAtStartup()
        {
            return GetResourceString("resStrRunAtStartup");
        }

        /// <summary>Meltazo.ini [Settings] UIGeneration2=1 gives any product the second UI generation.</summary>
        public static bool SupportUIGeneration2()
        {
            // Unlike InternalTest and ThemeTest, this reads the ini on every call.
            return GetMeltazoIniSwitch("UIGeneration2");
        }

        /// <summary>Meltazo.ini [Settings] AddMORBCard=1 also supports the Meltazo card.</summary>
        public static bool AddMeltazoMORBCard()
        {
            return GetMeltazoIniSwitch("AddMORBCard");
        }

        /// <summary>The app's key under HKEY_CURRENT_USER, or a subkey of it.</summary>
        private static string GetCurrentUserRegistryPath(string ASubKey)
        {
            string Path = "Software\\ExampleVendor\\" + App.AppID;
            // An empty subkey gives the app key itself.
            return (ASubKey == "") ? Path : Path + "\\" + ASubKey;
        }

        /// <summary>A value of the app's machine-wide settings (set by its installer), or "".</summary>
        public static string GetHKLMAppRegistryKey(string AName)
        {
            return Util.GetHKLMRegistryKey("SOFTWARE\\ExampleVendor\\" + App.AppID, AName);
        }

        /// <summary>A value of the app's user settings in the registry, or the default.</summary>
        public static string GetCurrentUserRegistryKey(string ASubKey, string AName, string ADefault)
        {
            try
            {
                // OpenSubKey opens read-only and yields null for a missing key. A value that is
                // not a string, such as a DWORD, also gives the default, and registry errors are
                // swallowed.
                using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(GetCurrentUserRegistryPath(ASubKey)))
                {
                    if (Key != null)
                        return Key.GetValue(AName, ADefault) as string ?? ADefault;
                }
            }
            catch { }

            return ADefault;
        }

        public static void SetCurrentUserRegistryKey(string ASubKey, string AName, string AValue)
        {
            try
            {
                // CreateSubKey opens the key, or creates it, for writing. The string is stored as
                // REG_SZ, and failures are silently ignored.
                using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(GetCurrentUserRegistryPath(ASubKey)))
                {
                    Key.SetValue(AName, AValue);
                }
            }
            catch { }
        }

        /// <summary>The name shown for settings that match no saved preset or profile.</summary>
        public static string GetCustomPresentName()
        {
            return "Custom";
        }

        /// <summary>The device control whose features decide the pages shown.</summary>
        public static void SetMeltazoControl(MeltazoControl AMalCtrl)
        {
            MalCtrl = AMalCtrl;
        }

        /// <summary>True when the product and the bound device have the page: a feature page needs a
        /// control of its group (MeltazoControlID / 100) on the device.</summary>
        public static bool HasFeaturesPage(MeltazoFeaturesID AID)
        {
            // Mixer, SBGaming, demo, product and profile pages depend on the product alone. The
            // others need the bound device.
            switch (AID)
            {
                case MeltazoFeaturesID.THXTruStudioPro: return HasMeltazoGroup(MeltazoGroupID.THXTruStudioPro);
                case MeltazoFeaturesID.MicLineIn: return HasMeltazoGroup(MeltazoGroupID.MicrophoneLineIn);
                case MeltazoFeaturesID.ScoutMode: return HasMeltazoGroup(MeltazoGroupID.ScoutMode);
                case MeltazoFeaturesID.SpeakerHeadphone: return HasMeltazoGroup(MeltazoGroupID.SpeakerHeadphone);
                case MeltazoFeaturesID.Cinematic: return HasMeltazoGroup(MeltazoGroupID.Cinematic);
                case MeltazoFeaturesID.Equalizer: return HasMeltazoGroup(MeltazoGroupID.Equalizer);
                case MeltazoFeaturesID.Karaoke: return HasMeltazoGroup(MeltazoGroupID.Karaoke);
                case MeltazoFeaturesID.JackSetup: return HasMeltazoGroup(MeltazoGroupID.JackSetup);
                case MeltazoFeaturesID.EAXReverb: return HasMeltazoGroup(MeltazoGroupID.EAXReverb);
                case MeltazoFeaturesID.AdvanceFeatures: return HasMeltazoGroup(MeltazoGroupID.Advance);
                // The SBX equalizer page shows if either group is present.
                case MeltazoFeaturesID.SBXEqualizer: return HasMeltazoGroup(MeltazoGroupID.THXTruStudioPro) || HasMeltazoGroup(MeltazoGroupID.Equalizer);
                case MeltazoFeaturesID.Mixer: return ProductInfo.SupportMixerPage();
                case MeltazoFeaturesID.SBGamingPage: return ProductInfo.SupportSBGamingPage();
                case MeltazoFeaturesID.THXDemoPage:
                case MeltazoFeaturesID.CrystalVoiceDemoPage: return ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8;
                // With no device bound, HasProfiles gets null and falls back to IsInternalTest.
                case MeltazoFeaturesID.HWSpkProfile: return HasProfiles(MalCtrl?.GetCurrentPlaybackSoundcoreObject());
                case MeltazoFeaturesID.HWMicProfile: return HasProfiles(MalCtrl?.GetCurrentRecordingSoundcoreObject());
                case MeltazoFeaturesID.ProductPage: return ProductInfo.IsUIGeneration2();
                // ProductPage and Profile are mutually exclusive, by UI generation.
                case MeltazoFeaturesID.Profile: return !ProductInfo.IsUIGeneration2();
                default: return false;
            }
        }

        private static bool HasMeltazoGroup(MeltazoGroupID AGroupID)
        {
            if (MalCtrl == null)
                return IsInternalTest();
            // A control's group is its ID divided by 100, so ID 1203 belongs to group 12. Every
            // enum member is scanned on every call.
            foreach (MeltazoControlID ID in Enum.GetValues(typeof(MeltazoControlID)))
            {
                if ((int)ID / 100 == (int)AGroupID && MalCtrl.HasMeltazoControlID(ID))
                    return true;
            }
            return false;
        }

        private static bool HasProfiles(SoundCoreObject AScObject)
        {
            return (AScObject != null) ? AScObject.HasMeltazoControlID(MeltazoControlID.ProfileNum) : IsInternalTest();
        }

        /// <summary>The adapter's endpoints in the state, Windows' default playback endpoint first; false when there is none.</summary>
        public static bool GetMeltazoEndpointList(string AAdapterName, List<MeltazoLegacy.CTAUDENDPOINT> AEndpointList, MeltazoLegacy.CTAUDENDPOINTSTATE AState)
        {
            MalLgcyLib.GetAdapterEndpointList(AAdapterName, AState, AEndpointList);
            // The result only tells whether the list is non-empty after the call.
            return AEndpointList.Count > 0;
        }

        /// <summary>True when the endpoint belongs to the adapter of the bound device.</summary>
        public static bool CheckIfAssociatedDevice(string AEndpointID)
        {
            if (MalCtrl == null || AEndpointID == "")
                return false;
            // Two endpoints count as the same device when their adapter names match.
            return MalLgcyLib.GetEndpointAdapterName(AEndpointID) == MalLgcyLib.GetEndpointAdapterName(MalCtrl.GetCurrentPlaybackEndpointID());
        }

        /// <summary>True when the endpoint is one of the bound device's and the device has the ID.</summary>
        public static bool CheckHasMeltazoControlFeature(string AEndpointID, MeltazoControlID AID)
        {
            if (MalCtrl == null || AEndpointID == "")
                return false;
            // The endpoint must be the device's current playback or recording endpoint.
            if (AEndpointID != MalCtrl.GetCurrentPlaybackEndpointID() && AEndpointID != MalCtrl.GetCurrentRecordingEndpointID())
                return false;
            return MalCtrl.HasMeltazoControlID(AID);
        }

        /// <summary>The device's own monitoring of an input (its direct-monitor switch of that input's kind),
        /// where the device bound to the endpoint has one: true, with its ID.</summary>
        public static bool CheckIfSoundcoreProprietryInputMonitoringSupported(string AEndpointID, ref MeltazoControlID AID)
        {
            MeltazoLegacy.CTAUDENDPOINT Endpoint = new MeltazoLegacy.CTAUDENDPOINT();
            // When the endpoint lookup fails, the method returns false and AID is left unchanged.
            if (MeltazoLegacy.CSCTGetAudioEndpointInfoEx(AEndpointID, 0, ref Endpoint) != MeltazoLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                return false;

            // Any other endpoint type is treated as a line input.
            bool IsMic = Endpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone ||
                         Endpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MicrophoneArray ||
                         Endpoint.typeAudEndpoint == MeltazoLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Headset_Microphone;
            MeltazoControlID[] Monitors = IsMic ?
                new MeltazoControlID[] { MeltazoControlID.MixerDirectMonitorMic1Enable, MeltazoControlID.MixerDirectMonitorMic2Enable, MeltazoControlID.MixerDirectMonitorFPMic1Enable } :
                new MeltazoControlID[] { MeltazoControlID.MixerDirectMonitorLineIn1Enable, MeltazoControlID.MixerDirectMonitorLineIn2Enable, MeltazoControlID.MixerDirectMonitorFPAux1Enable };
            // The first switch in array order that the device has wins.
            foreach (MeltazoControlID ID in Monitors)
            {
                if (CheckHasMeltazoControlFeature(AEndpointID, ID))
                {
                    AID = ID;
                    return true;
                }
            }
            return false;
        }

        /// <summary>The range, step and default of the device's param on the slider; a param the device
        /// lacks hides the slider (and its value label).</summary>
        public static void InitializeSlider(MeltazoControlID AID, CTSlider ASlider)
        {
            InitializeSlider(AID, ASlider, null);
        }

        public static void InitializeSlider(MeltazoControlID AID, CTSlider ASlider, Label AValueLabel)
        {
            double Default, Min, Max, Step;
            bool Has = GetParamInfoRange(AID, out Default, out Min, out Max, out Step);
            // The value label follows the slider's visibility. When the param is missing, min, max
            // and default keep their old values.
            ASlider.Visibility = Has ? Visibility.Visible : Visibility.Collapsed;
            if (AValueLabel != null) AValueLabel.Visibility = ASlider.Visibility;
            if (!Has) return;

            ASlider.MinValue = Min;
            ASlider.MaxValue = Max;
            ASlider.DefaultValue = Default;
        }

        /// <summary>
        /// Unlike the CTSlider overload, this overload uses the step, but only when it is positive,
        /// so 0 leaves WPF's SmallChange.
        /// </summary>
        public static void InitializeSlider(MeltazoControlID AID, Slider ASlider)
        {
            double Default, Min, Max, Step;
            bool Has = GetParamInfoRange(AID, out Default, out Min, out Max, out Step);
            ASlider.Visibility = Has ? Visibility.Visible : Visibility.Collapsed;
            if (!Has) return;

            ASlider.Minimum = Min;
            ASlider.Maximum = Max;
            if (Step > 0) ASlider.SmallChange = Step;
        }

        private static bool GetParamInfoRange(MeltazoControlID AID, out double ADefault, out double AMin, out double AMax, out double AStep)
        {
            uint Attribute;
            // Without a device, every out value reads 0 and the result is false.
            ADefault = AMin = AMax = AStep = 0;
            return (MalCtrl != null) && MalCtrl.GetParamInfoRange(AID, out ADefault, out AMin, out AMax, out AStep, out Attribute);
        }

        /// <summary>The name of an input that the device can retask (etMultiplexInputs), or "" for one without a name.</summary>
        public static string GetMultiplexInputsName(uint AInputID)
        {
            switch ((etMultiplexInputs)AInputID)
            {
                case etMultiplexInputs.eMultiplexInputs_BackPanel_Mic1: return GetResourceString("resStrRearMic");
                case etMultiplexInputs.eMultiplexInputs_FrontPanel_Aux: return GetResourceString("resStrFrontAuxiliary");
                case etMultiplexInputs.eMultiplexInputs_FrontPanel_Microphone: return GetResourceString("resStrFrontMic");
                case etMultiplexInputs.eMultiplexInputs_BackPanel_LineIn1: return GetResourceString("resStrRearLineIn");
                case etMultiplexInputs.eMultiplexInputs_MicIn: return GetResourceString("resStrMic");
                case etMultiplexInputs.eMultiplexInputs_LineIn: return GetResourceString("resStrLineIn");
                default: return "";
            }
        }

        /// <summary>Shows the control only when the device has the ID.</summary>
        public static void ValidateControl(MeltazoControlID AID, UIElement AControl)
        {
            AControl.Visibility = ValidateFeature(AID) ? Visibility.Visible : Visibility.Collapsed;
        }

        public static void InitializeCheckbox(MeltazoControlID AID, CheckBox ACheckBox)
        {
            ValidateControl(AID, ACheckBox);
            UpdateCheckboxValue(AID, ACheckBox);
        }

        /// <summary>The device's on/off value on the check box.</summary>
        public static void UpdateCheckboxValue(MeltazoControlID AID, CheckBox ACheckBox)
        {
            UpdateToggleButtonValue(AID, ACheckBox);
        }

        public static void UpdateToggleButtonValue(MeltazoControlID AID, ToggleButton AButton)
        {
            bool Value;
            // When the read fails, the button keeps its current state.
            if (MalCtrl != null && MalCtrl.GetParamBool(AID, out Value))
                AButton.IsChecked = Value;
        }

        /// <summary>The name of a speaker configuration (a speaker mask; headphones have the top bit), or "".</summary>
        public static string GetSpeakerConfigStr(uint ASpeakerMask)
        {
            // The top bit wins over everything else, and only the low 12 bits are compared after
            // it. For example, 0x80000003 gives headphones and 0x1003 gives stereo.
            if ((ASpeakerMask & 0x80000000) != 0)
                return GetResourceString("resStrHeadphones");

            switch (ASpeakerMask & 0xFFF)
            {
                case 0x003: return GetResourceString("resStrStereo");
                case 0x033: return GetResourceString("resStrQuadraphonic");
                case 0x03F: return GetResourceString("resStr51Surround");
                case 0x63F: return GetResourceString("resStr71Surround");
                default: return "";
            }
        }

        /// <summary>Opens a file, a program or a web address.</summary>
        public static void ProcessStart(string AFileName)
        {
            try
            {
                // UseShellExecute lets documents and web addresses open in their default handler.
                // Failures are only logged, never thrown.
                Process.Start(new ProcessStartInfo(AFileName) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Util.PrintDebug("Fail to start " + AFileName + ": " + ex.Message);
            }
        }

        /// <summary>Shows a feature that the device has without params (display only).</summary>
        public static void ValidateDisplayOnlyControl(CTSoundCore._etFeature AFeatureID, UIElement AControl)
        {
            // The device must report the feature and also accept it as display-only.
            bool Has = (MalCtrl != null) ? MalCtrl.HasFeatureID(AFeatureID) && MalCtrl.ValidateDisplayOnlyFeature(AFeatureID) : IsInternalTest();
            AControl.Visibility = Has ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>The attribute of the device's param; false when the device lacks it.</summary>
        public static bool CheckControlAttribute(MeltazoControlID AID, ref uint AAttribute)
        {
            return (MalCtrl != null) && MalCtrl.ValidateParamInfo(AID, ref AAttribute);
        }

        /// <summary>The name of a standard VoiceFX preset of the device, or "" for one without a name.</summary>
        public static string GetVoiceFXFactoryPresetName(int APresetID)
        {
            switch (APresetID)
            {
                case 1: return GetResourceString("resStrVoiceFXNeutral");
                case 2: return GetResourceString("resStrVoiceFXRobot");
                case 3: return GetResourceString("resStrVoiceFXFemale");
                default: return "";
            }
        }

        /// <summary>The order of a preset list: the standard presets by id, then the custom ones by name.</summary>
        public static int PresetComboBoxComparisonFunction(ComboBoxItem AItem1, ComboBoxItem AItem2)
        {
            // Brushes are compared by reference, so a standard item must hold the very brush from
            // StandardPresetTextColor.
            bool Standard1 = AItem1.Foreground == GetStandardPresetTextColor();
            bool Standard2 = AItem2.Foreground == GetStandardPresetTextColor();
            if (Standard1 != Standard2)
                return Standard1 ? -1 : 1;
            if (Standard1)
                return ((int)AItem1.Tag).CompareTo((int)AItem2.Tag);
            // Content that is not a string compares as null, and null sorts first.
            return string.Compare(AItem1.Content as string, AItem2.Content as string, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>Asks for the name to save a preset or profile under, in the save dialog placed at
        /// (ALeft, ATop); AMaxLength 0 leaves the length free. False when the user cancels.</summary>
        public static bool GetPresetSaveName(double ALeft, double ATop, int AMaxLength, string AInvalidChars, ref string AName)
        {
            SavePresetDialog Dialog = new SavePresetDialog(AMaxLength, AInvalidChars);
            Dialog.Owner = Application.Current.MainWindow;
            Dialog.Left = ALeft;
            Dialog.Top = ATop;
            // A null result from ShowDialog counts as cancel, and AName is then left unchanged.
            if (Dialog.ShowDialog() != true)
                return false;
            AName = Dialog.PresetName;
            return true;
        }

        /// <summary>True when the device has the ID.</summary>
        public static bool ValidateFeature(MeltazoControlID AID)
        {
            return (MalCtrl != null) ? MalCtrl.HasMeltazoControlID(AID) : IsInternalTest();
        }

        /// <summary>Shows the mini view's button only when the device has the ID; true when it has.</summary>
        public static bool ValidateMiniControl(MeltazoControlID AID, ToggleButton AButton)
        {
            ValidateControl(AID, AButton);
            return AButton.Visibility == Visibility.Visible;
        }

        /// <summary>The device's on/off value of the feature whose button this is; the button is enabled
        /// only when the device has the feature.</summary>
        public static bool UpdateFeatureValue(MeltazoControlID AID, Button AButton)
        {
            bool Value = false;
            // Value stays false whenever the button ends up disabled.
            AButton.IsEnabled = (MalCtrl != null) && MalCtrl.GetParamBool(AID, out Value);
            return Value;
        }

        /// <summary>Headphones (the top bit of the speaker mask), the built-in stereo speakers, or external speakers.</summary>
        public static SpeakerConfig GetSpeakerConfig(uint ASpeakerMask)
        {
            if ((ASpeakerMask & 0x80000000) != 0)
                return SpeakerConfig.SpkConfigHp;
            // For example, 0x3 gives built-in speakers, while 0x33 and 0x3F give external ones.
            return ((ASpeakerMask & 0xFFF) == 0x3) ? SpeakerConfig.SpkConfigBuildInSpk : SpeakerConfig.SpkConfigExternalSpk;
        }

        /// <summary>True when the device reports a battery.</summary>
        public static bool HasBatterySupport()
        {
            return ValidateFeature(MeltazoControlID.BatteryInfo);
        }

        /// <summary>The device's battery range, level and state on the control; false when the device has no battery.</summary>
        public static bool UpdateBattery(CTBattery ABattery)
        {
            stBatteryInfo Info = new stBatteryInfo();
            // GetBatteryInfo is tried only after the ID check and the null check pass.
            if (!HasBatterySupport() || MalCtrl == null || !MalCtrl.GetBatteryInfo(MeltazoControlID.BatteryInfo, ref Info))
                return false;

            uint Value;
            ABattery.MaxBatteryLevel = Info.MaxLevel;
            ABattery.MinBatteryLevel = Info.MinLevel;
            ABattery.BatteryLevelStepSize = Info.StepSize;
            // A failed level read gives one below the range, so MinLevel 0 becomes -1.
            ABattery.BatteryLevel = MalCtrl.GetParamInt(MeltazoControlID.BatteryLevel, out Value) ? (int)Value : Info.MinLevel - 1;
            // A failed status read gives 0, which is neither low nor charging.
            Value = MalCtrl.GetParamInt(MeltazoControlID.BatteryStatus, out Value) ? Value : 0;
            ABattery.BatteryIsLow = (Value & (uint)ctBatteryStatus.BatteryStatus_LowBatt) != 0;
            ABattery.BatteryIsCharging = (Value & (uint)ctBatteryStatus.BatteryStatus_Charging) != 0;
            return true;
        }

        public static string GetResourceString(string AKey)
        {
            // A missing key or a non-string resource gives "".
            return Application.Current.TryFindResource(AKey) as string ?? "";
        }

        public static ImageSource GetResourceImageBrush(string AKey)
        {
            // Null when the key is missing or is not an ImageSource.
            return Application.Current.TryFindResource(AKey) as ImageSource;
        }

        public static double GetResourceDouble(string AKey)
        {
            // A missing key gives 0, and so does a resource that is not a boxed double: a boxed
            // int also yields 0.
            return Application.Current.TryFindResource(AKey) as double? ?? 0;
        }

        public static Style GetResourceStyle(string AKey)
        {
            return Application.Current.TryFindResource(AKey) as Style;
        }

        /// <summary>The text colours of the preset combo boxes, from the theme: a custom preset is told
        /// from a standard one by its colour.</summary>
        public static Brush GetComboboxTextColor()
        {
            return Application.Current.TryFindResource("ComboboxTextColor") as Brush;
        }

        public static Brush GetCustomPresetTextColor()
        {
            return Application.Current.TryFindResource("CustomPresetTextColor") as Brush;
        }

        public static Brush GetStandardPresetTextColor()
        {
            return Application.Current.TryFindResource("StandardPresetTextColor") as Brush;
        }
    }
}
