/*
 * Shows and sets the scout-mode switch through MeltazoControl. The checkbox is set up on the first
 * Loaded event or on ResetPage(true). Afterwards, ScoutMode notifications refresh it from the
 * device, and each click writes the new state directly.
 */
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// Scout mode: the switch that lets the player hear the game's footsteps and far sounds better.
    /// </summary>
    public partial class ScoutModePage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        /// <summary>
        /// True until set-up. While it is true, notifications are ignored and the next Loaded event
        /// sets up the checkbox.
        /// </summary>
        private bool bFirstLaunch = true;

        public ScoutModePage(MeltazoControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // False defers set-up to the next Loaded event. True does it now.
            bFirstLaunch = !AUpdateNow;
            if (AUpdateNow) InitializePage();
        }

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID == MeltazoGroupID.ScoutMode && !bFirstLaunch)
                MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.ScoutModeOnOff, ckboxScoutMode);
        }

        private void ScoutModePage_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        private void InitializePage()
        {
            MeltazoUtil.InitializeCheckbox(MeltazoControlID.ScoutModeOnOff, ckboxScoutMode);
        }

        private void ckboxScoutMode_Click(object sender, RoutedEventArgs e)
        {
            // Click is raised by the user, not when code sets IsChecked, so no update guard is
            // needed.
            MalCtrl.SetParamBool(MeltazoControlID.ScoutModeOnOff, ckboxScoutMode.IsChecked == true);
        }
    }
}
