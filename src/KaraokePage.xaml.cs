/*
 * Page for the microphone/line-in group that initializes its controls once, either on its first
 * Loaded event or when a reset asks for an immediate update. bFirstLaunch links the two paths:
 * while it is true, feature updates are skipped and the next Loaded event runs initialization.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Meltazo {
    public partial class KaraokePage : MeltazoPage {
        //##### PRIVATE VARIABLES #####
        private bool bUpdateUI = false;
        private bool bFirstLaunch = true;
        private MeltazoControl MalCtrl;

        //Constructor
        public KaraokePage(MeltazoControl ACtrl) {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

        /// <summary>
        /// With AUpdateNow true, the page initializes at once and clears the flag so Loaded will
        /// not repeat it. With false, initialization waits for the next Loaded event.
        /// </summary>
        public override void ResetPage(bool AUpdateNow) {
            if (AUpdateNow) {
                bFirstLaunch = false;
                InitializePage();
            }
            else {
                bFirstLaunch = true;
            }
        }

        //Update control value display
        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow) {
            // Updates for other groups are ignored, and updates for this group are skipped until
            // the page has been initialized.
            if (AGroupID == MeltazoGroupID.MicrophoneLineIn) {
                if (bFirstLaunch) {
                    Util.PrintDebug("KaraokePage: Do not need to update");
                    return;
                }
                bUpdateUI = true;
                bUpdateUI = false;
            }
        }

        //Events
        //Page loaded, initialize
        private void KaraokePg_Loaded(Object sender, RoutedEventArgs e) {
            // The flag is cleared before initializing because WPF can raise Loaded again when the
            // page is shown again, and this limits initialization to once per reset.
            if (bFirstLaunch) {
                bFirstLaunch = false;
                InitializePage();
            }
        }
                
        /*#####FUNCTIONS#####*/
        private void InitializePage() {
            InitializeControls();
            UpdateControls();
        }

        private void InitializeControls() {
            bUpdateUI = true;
            bUpdateUI = false;
        }

        private void UpdateControls() {
            bUpdateUI = true;
            bUpdateUI = false;
        }
    }
}
