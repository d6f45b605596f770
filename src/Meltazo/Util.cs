using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Meltazo
{
    /// <summary>
    /// General helpers: debug output, conversions of the driver's character buffers, and the
    /// app's ini files.
    /// </summary>
    public static class Util
    {
        public static void PrintDebug(string AText)
        {
            Debug.WriteLine(AText);
        }

        /// <summary>UTF-16 characters of a driver buffer, up to the first null.</summary>
        public static string ConvertToString(UInt16[] AChars)
        {
            StringBuilder Text = new StringBuilder();
            if (AChars != null)
            {
                foreach (UInt16 Char in AChars)
                {
                    if (Char == 0)
                        break;
                    Text.Append((char)Char);
                }
            }
            return Text.ToString();
        }

        /// <summary>Bytes as hexadecimal text, for debug output.</summary>
        public static string ConvertToStringX(Byte[] ABytes)
        {
            return (ABytes == null) ? "" : BitConverter.ToString(ABytes).Replace("-", "");
        }

        /// <summary>A UTF-16 byte buffer (such as a preset name), up to the first null.</summary>
        public static string ConvertToUnicodeString(Byte[] ABytes)
        {
            if (ABytes == null)
                return "";
            return Encoding.Unicode.GetString(ABytes).Split('\0')[0];
        }

        /// <summary>A number stored as text (in the invariant culture), or 0.</summary>
        public static int ConvertStringToInt(string AText)
        {
            int Value;
            return int.TryParse(AText, NumberStyles.Integer, CultureInfo.InvariantCulture, out Value) ? Value : 0;
        }

        /// <summary>A number stored as text (in the invariant culture), or 0.</summary>
        public static float ConvertStringToFloat(string AText)
        {
            float Value;
            return float.TryParse(AText, NumberStyles.Float, CultureInfo.InvariantCulture, out Value) ? Value : 0;
        }

        /// <summary>The file name of the running program, without folder and extension.</summary>
        public static string GetAppExeNameWithoutExt()
        {
            return Path.GetFileNameWithoutExtension(Environment.ProcessPath);
        }

        /// <summary>A new file name in the folder: a GUID that no file there has yet, with the extension.</summary>
        public static string GetSaveGuidFullName(string AFolder, string AExtension)
        {
            string FullPath;
            do
            {
                FullPath = Path.Combine(AFolder, Guid.NewGuid().ToString("N") + AExtension);
            }
            while (File.Exists(FullPath));

            return FullPath;
        }

        /// <summary>A string value under HKEY_LOCAL_MACHINE, or "".</summary>
        public static string GetHKLMRegistryKey(string APath, string AName)
        {
            try
            {
                using (RegistryKey Key = Registry.LocalMachine.OpenSubKey(APath))
                {
                    if (Key != null)
                        return Key.GetValue(AName, "") as string ?? "";
                }
            }
            catch { }

            return "";
        }

        /// <summary>The full path of an installed program, from its App Paths entry, or "".</summary>
        public static string GetHKLMRegistryAppPathsKey(string AExeName)
        {
            return GetHKLMRegistryKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + AExeName, "");
        }

        /// <summary>The arguments of a command line: separated by spaces, a quoted one kept whole.</summary>
        public static string[] ParseCmdlineStr(string ACommandLine)
        {
            List<string> Args = new List<string>();
            StringBuilder Arg = new StringBuilder();
            bool Quoted = false;
            foreach (char c in ACommandLine + " ")
            {
                if (c == '"')
                    Quoted = !Quoted;
                else if (c == ' ' && !Quoted)
                {
                    if (Arg.Length > 0) Args.Add(Arg.ToString());
                    Arg.Clear();
                }
                else
                    Arg.Append(c);
            }
            return Args.ToArray();
        }

        /// <summary>True when the text block cuts its text short (it is wider than the block).</summary>
        public static bool IsTextTrimming(System.Windows.Controls.TextBlock ATextBlock)
        {
            // The text's full width, measured apart from the block so that its layout is left alone
            System.Windows.Media.FormattedText Text = new System.Windows.Media.FormattedText(ATextBlock.Text, CultureInfo.CurrentCulture, ATextBlock.FlowDirection,
                new System.Windows.Media.Typeface(ATextBlock.FontFamily, ATextBlock.FontStyle, ATextBlock.FontWeight, ATextBlock.FontStretch),
                ATextBlock.FontSize, ATextBlock.Foreground, System.Windows.Media.VisualTreeHelper.GetDpi(ATextBlock).PixelsPerDip);
            return Text.Width > ATextBlock.ActualWidth;
        }

        /// <summary>A value from an ini file: the key in its [section], or the default.</summary>
        public static string GetIniFileString(string AFileName, string ASection, string AKey, string ADefault)
        {
            if (!File.Exists(AFileName))
                return ADefault;

            bool InSection = false;
            foreach (string RawLine in File.ReadAllLines(AFileName))
            {
                string Line = RawLine.Trim();
                if (Line.StartsWith("[") && Line.EndsWith("]"))
                {
                    InSection = string.Equals(Line.Substring(1, Line.Length - 2).Trim(), ASection, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int Pos = Line.IndexOf('=');
                if (InSection && Pos > 0 && string.Equals(Line.Substring(0, Pos).Trim(), AKey, StringComparison.OrdinalIgnoreCase))
                    return Line.Substring(Pos + 1).Trim();
            }
            return ADefault;
        }
    }
}
