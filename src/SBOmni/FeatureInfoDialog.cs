using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The "?" help of a page's effects: a tab for each effect shown on the page, opened at the one asked.
    /// </summary>
    public class FeatureInfoDialog : Window
    {
        /// <summary>ATexts holds the title and text of each effect, in the order of the bits of AVisibleMask.</summary>
        protected void ShowDialogWithTexts(string[,] ATexts, int AIndex, int AVisibleMask)
        {
            TabControl Tabs = new TabControl { Margin = new Thickness(8) };
            for (int i = 0; i < ATexts.GetLength(0); i++)
            {
                if ((AVisibleMask & (1 << i)) == 0 && i != AIndex)
                    continue;
                TabItem Tab = new TabItem { Header = ATexts[i, 0], Content = new TextBlock { Text = ATexts[i, 1], TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) } };
                Tabs.Items.Add(Tab);
                if (i == AIndex)
                    Tabs.SelectedItem = Tab;
            }

            Content = Tabs;
            Title = App.AppTitle;
            Width = 420;
            Height = 260;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            ShowDialog();
        }
    }

    /// <summary>The help of the CrystalVoice effects (MicLineInPage).</summary>
    public class CVInfoDialog : FeatureInfoDialog
    {
        /// <summary>Each value is the effect's bit in the page's mask of shown effects.</summary>
        public enum CVInfoIndex
        {
            CVInfoIndex_FX = 0,
            CVInfoIndex_SmartVolume = 1,
            CVInfoIndex_NoiseReduction = 2,
            CVInfoIndex_AEC = 4,
            CVInfoIndex_Focus = 5,
            CVInfoIndex_IncomingCall = 3,
            CVInfoIndex_ANC = 6
        }

        public void ShowDialogWithInfo(CVInfoIndex AIndex, int AVisibleMask)
        {
            ShowDialogWithTexts(new string[,] {
                { MeltazoUtil.GetResourceString("resStrCVFX"), MeltazoUtil.GetResourceString("resStrCVInfoFX") },
                { MeltazoUtil.GetResourceString("resStrCVSmartVolume"), MeltazoUtil.GetResourceString("resStrCVInfoSmartVolume") },
                { MeltazoUtil.GetResourceString("resStrCVNoiseReduction"), MeltazoUtil.GetResourceString("resStrCVInfoNoiseReduction") },
                { MeltazoUtil.GetResourceString("resStrCVIncomingCall"), MeltazoUtil.GetResourceString("resStrCVInfoIncomingCall") },
                { MeltazoUtil.GetResourceString("resStrCVAEC"), MeltazoUtil.GetResourceString("resStrCVInfoAEC") },
                { MeltazoUtil.GetResourceString("resStrCVFocus"), MeltazoUtil.GetResourceString("resStrCVInfoFocus") },
                { MeltazoUtil.GetResourceString("resStrCVANC"), MeltazoUtil.GetResourceString("resStrCVInfoANC") } }, (int)AIndex, AVisibleMask);
        }
    }

    /// <summary>The help of the SBX effects (THXTruStudioProPage).</summary>
    public class SBXInfoDialog : FeatureInfoDialog
    {
        /// <summary>Each value is the effect's bit in the page's mask of shown effects.</summary>
        public enum SBXInfoIndex
        {
            SBXInfoIndex_Surround,
            SBXInfoIndex_Crystalizer,
            SBXInfoIndex_Bass,
            SBXInfoIndex_SmartVolume,
            SBXInfoIndex_DialogPlus
        }

        public void ShowDialogWithInfo(SBXInfoIndex AIndex, int AVisibleMask)
        {
            ShowDialogWithTexts(new string[,] {
                { MeltazoUtil.GetResourceString("resStrSBXSurround"), MeltazoUtil.GetResourceString("resStrSBXInfoSurround") },
                { MeltazoUtil.GetResourceString("resStrSBXCrystalizer"), MeltazoUtil.GetResourceString("resStrSBXInfoCrystalizer") },
                { MeltazoUtil.GetResourceString("resStrSBXBass"), MeltazoUtil.GetResourceString("resStrSBXInfoBass") },
                { MeltazoUtil.GetResourceString("resStrSBXSmartVolume"), MeltazoUtil.GetResourceString("resStrSBXInfoSmartVolume") },
                { MeltazoUtil.GetResourceString("resStrSBXDialogPlus"), MeltazoUtil.GetResourceString("resStrSBXInfoDialogPlus") } }, (int)AIndex, AVisibleMask);
        }
    }
}
