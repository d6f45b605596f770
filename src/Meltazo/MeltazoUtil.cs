using System;
using System.IO;
using System.Windows;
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

        private static bool bInternalTest = false;

        /// <summary>The app's own settings file beside the exe.</summary>
        private static string GetMeltazoIniFile()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meltazo.ini");
        }

        private static bool GetMeltazoIniSwitch(string AKey)
        {
            return Util.GetIniFileString(GetMeltazoIniFile(), "Settings", AKey, "0") == "1";
        }

        /// <summary>Internal test runs the pages without a device; Meltazo.ini [Settings] InternalTest=1 sets it.</summary>
        public static void SetInternalTest()
        {
            bInternalTest = GetMeltazoIniSwitch("InternalTest");
        }

        public static bool IsInternalTest()
        {
            return bInternalTest;
        }

        /// <summary>Meltazo.ini [Settings] UIGeneration2=1 gives any product the second UI generation.</summary>
        public static bool SupportUIGeneration2()
        {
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
            return (ASubKey == "") ? Path : Path + "\\" + ASubKey;
        }

        /// <summary>A value of the app's user settings in the registry, or the default.</summary>
        public static string GetCurrentUserRegistryKey(string ASubKey, string AName, string ADefault)
        {
            try
            {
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

        public static string GetResourceString(string AKey)
        {
            return Application.Current.TryFindResource(AKey) as string ?? "";
        }

        public static ImageSource GetResourceImageBrush(string AKey)
        {
            return Application.Current.TryFindResource(AKey) as ImageSource;
        }
    }
}
