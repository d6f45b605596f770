using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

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
