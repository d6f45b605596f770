/*
 * Tests software profiles (MeltazoProfile) and hardware profiles (MeltazoHWProfile) against a
 * MeltazoControl bound by StandInCard. Each test class's constructor binds a fresh control and
 * hooks MeltazoCallback to the profile object, so changes made through MalCtrl reach the profile
 * state the assertions read. ProfileTests sends saved profiles into a per-test temporary folder
 * and sets ProductInfo's private static product ID before building MeltazoProfile; Dispose removes
 * the folder. Paths that would open a WPF prompt are checked by the FileNotFoundException they
 * raise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    /// <summary>Software profiles (first UI generation): MeltazoProfile over the stand-in card, joined as MainWindow joins it.</summary>
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Derived from the playback endpoint; it must equal the exported device_id, and the import
        /// test swaps it out to fake other hardware.
        /// </summary>
        private readonly string HardwareID = MalLgcyLib.GetHardwareID(StandInCard.PlaybackEndpointID);
        private readonly MeltazoControl MalCtrl;
        private readonly MeltazoProfile Profiles;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string TempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ProfileTests()
        {
            // The saved profiles go under the user's local application data: here, a folder of this test.
            Directory.CreateDirectory(TempFolder);
            // On Unix, .NET resolves LocalApplicationData from XDG_DATA_HOME, so setting it before
            // MeltazoProfile is built puts saved profiles under TempFolder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TempFolder);
            // MalProductID is private and static, so it is written by reflection; it persists
            // across tests, which run one at a time.
            typeof(ProductInfo).GetField("MalProductID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, MeltazoProductID.U2);
            // Bind resets the devices, so every test starts from factory settings.
            MalCtrl = StandInCard.Bind(out _, out _);
            Profiles = new MeltazoProfile(MalCtrl, new CTAudioLibrary(), new EncoderManager());
            // Without this hook, device changes would never reach CheckModified, and
            // DeviceChangeMakesTheProfileModified would not see the profile turn Custom.
            MalCtrl.MeltazoCallback += (mask, id, param, endpoint) => Profiles.CheckModified(id);
            // On a fresh card the last profile resolves to Default, which the tests assume at
            // profile index 1.
            Profiles.LoadLastProfile(HardwareID, StandInCard.PlaybackEndpointID);
            Profiles.GetProfileList();
        }

        public void Dispose()
        {
            // Recursive, so saved profiles and exported files go with the folder.
            Directory.Delete(TempFolder, true);
        }

        private string Export(string AName)
        {
            // The exported profile_name follows this file name, as
            // ExportWritesTheDeviceSettingsWithoutAvatar checks with "Party".
            string file = Path.Combine(TempFolder, AName + ".xml");
            Profiles.ExportProfile(file);
            return file;
        }

        /// <summary>The prompt is a WPF MessageBox, which the plain runtime cannot load: reaching it fails on PresentationFramework.</summary>
        private static void AssertPrompts(Action AAction)
        {
            FileNotFoundException ex = Assert.Throws<FileNotFoundException>(AAction);
            Assert.StartsWith("PresentationFramework", ex.FileName);
        }

        [Fact]
        public void SaveAsThenSelectAnotherAndBack()
        {
            Assert.Equal("Default", Profiles.GetProfileDisplayName());
            MalCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, true);
            MalCtrl.SetParamFloat(MeltazoControlID.THXCrystalValue, 0.8f);

            // Saving appends "Mine" after Default and selects it, so the one-based profile index
            // becomes 2.
            Assert.True(Profiles.SaveAsProfile("Mine"));
            Assert.Equal(new[] { "Default", "Mine" }, Profiles.GetProfileList().ConvertAll(p => p.DisplayName));
            Assert.Equal(2, Profiles.GetProfileIndex());

            // Selecting Default writes its settings to the device, so THXCrystalEnable reads back
            // as false.
            Profiles.SetProfileIndex(1);
            // The read must succeed and return false; a failed read also fails the assertion.
            Assert.True(MalCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out bool on) && !on);
            Assert.Equal("Default", Profiles.GetProfileDisplayName());

            Profiles.SetProfileIndex(2);
            Assert.True(MalCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out on) && on);
            Assert.True(MalCtrl.GetParamFloat(MeltazoControlID.THXCrystalValue, out float level));
            // 0.8f is stored as a float and compared as one, so the exact value round-trips.
            Assert.Equal(0.8f, level);
            Assert.Equal("Mine", Profiles.GetProfileDisplayName());
        }

        [Fact]
        public void DeleteOnlyCustomProfiles()
        {
            Profiles.SaveAsProfile("Mine");
            // This is List indexing, zero-based, so [1] is "Mine"; DeleteProfileIndex below uses
            // the one-based profile index.
            string file = Profiles.GetProfileList()[1].ProfileFileName;

            // Index 1 is Default, which is not removed: the count stays at 2.
            Profiles.DeleteProfileIndex(1);
            Assert.Equal(2, Profiles.GetProfileList().Count);

            // Index 2 is "Mine": its file is deleted, and with the selected profile gone the
            // display name falls back to "Custom".
            Profiles.DeleteProfileIndex(2);
            Assert.False(File.Exists(file));
            Assert.Single(Profiles.GetProfileList());
            Assert.Equal("Custom", Profiles.GetProfileDisplayName());
        }

        [Fact]
        public void ExportWritesTheDeviceSettingsWithoutAvatar()
        {
            // Only the enable flag changes, yet the export also carries the device's current
            // cross_freq.
            MalCtrl.SetParamBool(MeltazoControlID.THXBassEnable, true);

            XmlDocument xml = new XmlDocument();
            xml.Load(Export("Party"));
            Assert.Null(xml.SelectSingleNode("/profile/info/avatar"));
            Assert.Equal(HardwareID, xml.SelectSingleNode("/profile/info/device_id").InnerText);
            Assert.Equal("Party", xml.SelectSingleNode("/profile/info/profile_name").InnerText);
            // This version string is what import checks; raising it to 3.0 below makes the import
            // refuse.
            Assert.Equal("2.0", xml.SelectSingleNode("/profile/info/version").InnerText);
            Assert.Equal("true", xml.SelectSingleNode("/profile/settings/bass/@enable").Value);
            Assert.Equal("80", xml.SelectSingleNode("/profile/settings/bass/@cross_freq").Value);
        }

        [Fact]
        public void ImportThisHardwareRefuseOtherHardwareOrVersion()
        {
            string file = Export("Party");
            Profiles.ImportProfile(file);
            Assert.Equal(new[] { "Default", "Party" }, Profiles.GetProfileList().ConvertAll(p => p.DisplayName));
            // An imported profile is listed as custom, after Default.
            Assert.Equal(MeltazoProfileType.ProfileTypeCustom, Profiles.GetProfileList()[1].ProfileType);

            string text = File.ReadAllText(file);
            // The same file with another hardware ID is refused with a prompt.
            File.WriteAllText(file, text.Replace(HardwareID, "USB_VID_041E_PID_3042"));
            AssertPrompts(() => Profiles.ImportProfile(file));
            File.WriteAllText(file, text.Replace("<version>2.0", "<version>3.0"));
            AssertPrompts(() => Profiles.ImportProfile(file));
            // A PCI card's profile on this USB device, whose ID has no subsystem part to leave out
            File.WriteAllText(file, text.Replace(HardwareID, "PCI\\VEN_1102&amp;DEV_0012&amp;SUBSYS_00441102"));
            // The replacement writes &amp; because it lands in raw XML; a bare & would make the
            // file unparsable instead of testing the hardware mismatch.
            AssertPrompts(() => Profiles.ImportProfile(file));
            // None of the three refused imports added a profile.
            Assert.Equal(2, Profiles.GetProfileList().Count);
        }

        [Fact]
        public void RestoreDefaultsAsTheMenuDoes()
        {
            // MainWindow.ShowRestoreDefault, once confirmed; HKDetect.dll, the maker's, is absent
            MalCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, true);
            MalCtrl.SetParamBool(MeltazoControlID.MicNoiseEnable, true);
            Profiles.SaveAsProfile("Mine");

            // The order follows the menu: profile restore, encoder stop, hotkey unbind, monitor
            // stop, then the device's own restore.
            Profiles.RestoreDefault();
            new EncoderManager().StopEncoder(MalCtrl);
            HotKeyMgr.UnbindAllHotKey(StandInCard.PlaybackEndpointID);
            MalLgcyLib.StopAllOutputEndpointGlobalMonitorAudioInputEndpoint(StandInCard.PlaybackEndpointID, MalLgcyLib.GetEndpointAdapterName(StandInCard.PlaybackEndpointID));
            Assert.True(MalCtrl.RestoreDefault());

            Assert.Equal("Default", Profiles.GetProfileDisplayName());
            // After the restore, Default is selected again at index 1, though "Mine" was selected
            // before.
            Assert.Equal(1, Profiles.GetProfileIndex());
            Assert.True(MalCtrl.GetParamBool(MeltazoControlID.THXCrystalEnable, out bool on) && !on);
            Assert.True(MalCtrl.GetParamBool(MeltazoControlID.MicNoiseEnable, out on) && !on);
        }

        [Fact]
        public void DeviceChangeMakesTheProfileModified()
        {
            List<MeltazoProfileStatusID> events = new List<MeltazoProfileStatusID>();
            Profiles.MeltazoProfileStatusChanged += id => events.Add(id);

            // The callback runs CheckModified, which drops the selection to index 0, shown as
            // "Custom".
            MalCtrl.SetParamFloat(MeltazoControlID.EqualizerBand3, 4);
            Assert.Equal("Custom", Profiles.GetProfileDisplayName());
            Assert.Equal(0, Profiles.GetProfileIndex());
            // Exactly one ProfileChanged event is raised for the single change.
            Assert.Equal(new[] { MeltazoProfileStatusID.ProfileChanged }, events);

            // On the next connect, the settings no longer match the last profile.
            Profiles.LoadLastProfile(HardwareID, StandInCard.PlaybackEndpointID);
            // The device settings no longer match the stored last profile, so reloading keeps
            // "Custom".
            Assert.Equal("Custom", Profiles.GetProfileDisplayName());
        }
    }

    /// <summary>Hardware profiles (second UI generation): MeltazoHWProfile over the stand-in card's stored profiles.</summary>
    public class HWProfileTests
    {
        private readonly MeltazoControl MalCtrl;
        private readonly MeltazoHWProfile SpkProfiles = new MeltazoHWProfile();

        public HWProfileTests()
        {
            MalCtrl = StandInCard.Bind(out _, out _);
            // Each device change is passed to UpdateHWProfile, which keeps the hardware profile
            // state in step with the card.
            MalCtrl.MeltazoCallback += (mask, id, param, endpoint) => SpkProfiles.UpdateHWProfile(id, param, endpoint, true);
            // The list is read from the playback SoundCoreObject of the bound control.
            SpkProfiles.InitializeProfileList(MalCtrl.GetCurrentPlaybackSoundcoreObject());
        }

        private bool Enabled(MeltazoControlID AID)
        {
            // Both the read and the value must be true.
            return MalCtrl.GetParamBool(AID, out bool on) && on;
        }

        [Fact]
        public void ListFromTheCardAndSelect()
        {
            List<HWProfileObject> list = SpkProfiles.GetHWProfileList();
            Assert.Equal(new[] { "Music", "Movie", "Gaming" }, list.ConvertAll(p => MeltazoHWProfileUtil.GetHWProfileName(p.MainIndex, p.SubIndex)));
            // A factory card lists the three profiles, all factory default, customizable and not
            // auto-saved.
            Assert.True(list.TrueForAll(p => p.IsFactoryDefault && p.IsCustomizable && !p.IsAutoSave));
            Assert.Equal("Music", SpkProfiles.CurrentHWProfileName);

            Assert.True(SpkProfiles.SelectHWProfile(list[1]));
            Assert.Same(list[1], SpkProfiles.CurrentHWProfile);
            // Selecting Movie loads its settings onto the device: surround and dialog enhancement
            // come on.
            Assert.True(Enabled(MeltazoControlID.THXSurroundEnable) && Enabled(MeltazoControlID.THXDlgPlusEnable));
        }

        [Fact]
        public void SaveThenRestore()
        {
            HWProfileObject music = SpkProfiles.CurrentHWProfile;
            MalCtrl.SetParamBool(MeltazoControlID.THXCrystalEnable, true);
            Assert.True(SpkProfiles.SaveCurrentHWProfile());
            // Saving the changed settings clears the factory-default flag.
            Assert.False(music.IsFactoryDefault);

            SpkProfiles.SelectHWProfile(SpkProfiles.GetHWProfileList()[2]);
            SpkProfiles.SelectHWProfile(music);
            // Switching away and back reloads the saved settings, so the Crystal change persists.
            Assert.True(Enabled(MeltazoControlID.THXCrystalEnable));

            // ResetCurrentHWProfile asks in a WPF dialog; its "reset to default" answer restores, then loads.
            Assert.True((bool)typeof(MeltazoHWProfile).GetMethod("RestoreHWProfile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(SpkProfiles, new object[] { music }));
            Assert.True(music.IsFactoryDefault);
            SpkProfiles.SelectHWProfile(music);
            // After the restore, loading Music again brings back the factory setting, with Crystal
            // off.
            Assert.False(Enabled(MeltazoControlID.THXCrystalEnable));
        }
    }
}
