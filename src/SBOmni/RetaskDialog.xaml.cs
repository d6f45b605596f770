/*
 * Lets the user choose one of the mixer's multiplex inputs in a modal window. ShowGetRetaskID
 * first has UpdateMultiplexInputs build a radio button per named input reported by the
 * MeltazoControl, checking the currently active one and remembering its ID, then shows the window.
 * When OK closes it with a true result, the ID in the checked button's Tag is returned along with
 * whether it differs from the starting one.
 */
namespace Meltazo {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows.Input;
    using System.Diagnostics;   //for Process
    using System.Windows.Documents;
    using CTSoundCore;

    /// <summary>
    /// Interaction logic for RetaskDialog.xaml
    /// </summary>
    public partial class RetaskDialog : Window {
        /// <summary>
        /// Stays 0 when no listed input matches the current setting.
        /// </summary>
        private uint AInitialInputID = 0;

        public RetaskDialog() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns false with AInputID 0 for a null MalCtrl, false on cancel, and otherwise true
        /// only if the choice changed: starting at 3, picking 3 gives false and picking 5 gives
        /// true.
        /// </summary>
        public bool ShowGetRetaskID(MeltazoControl MalCtrl, out uint AInputID) {

            AInputID = 0;
            if (MalCtrl != null) {
                UpdateMultiplexInputs(MalCtrl);
                if (this.ShowDialog() == true) {
                    for (int i = 0; i < spnlRetaskCtrl.Children.Count; i++) {
                        if ((spnlRetaskCtrl.Children[i] as RadioButton).IsChecked == true) {
                            // The Tag holds the boxed uint set by AddRadioButton, so the cast
                            // unboxes it directly.
                            AInputID = (uint)(spnlRetaskCtrl.Children[i] as RadioButton).Tag;
                            break;
                        }
                    }
                    return (AInitialInputID == AInputID) ? false : true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        private void UpdateMultiplexInputs(MeltazoControl MalCtrl) {

            spnlRetaskCtrl.Children.Clear();
            List<_stEnumMultiplexInputItemsData> EnumMultiplexInputsList = new List<_stEnumMultiplexInputItemsData>();
            if (MalCtrl.GetMultiplexInputsList(MeltazoControlID.MixerEnumMultiplexInputs, EnumMultiplexInputsList)) {
                uint AMultiplexInput;
                if (MalCtrl.GetParamInt(MeltazoControlID.MixerMultiplexInput, out AMultiplexInput)) {
                    for (int i = 0; i < EnumMultiplexInputsList.Count; i++) {
                        string AStrInputName = MeltazoUtil.GetMultiplexInputsName(EnumMultiplexInputsList[i].dwItem);
                        // Inputs with no display name get no button and so cannot be picked.
                        if (AStrInputName != "") {
                            RadioButton AVisibleRadioButton = AddRadioButton(spnlRetaskCtrl, EnumMultiplexInputsList[i].dwItem, AStrInputName);
                            if (EnumMultiplexInputsList[i].dwItem == AMultiplexInput) {
                                AInitialInputID = AMultiplexInput;
                                AVisibleRadioButton.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else if (MeltazoUtil.IsInternalTest()) {
                // Reached only when enumeration fails in an internal test build: each enum value
                // in the inclusive range gets a button, none is checked and AInitialInputID is not
                // set.
                for (etMultiplexInputs id = etMultiplexInputs.eMultiplexInputs_BackPanel_Mic1; id <= etMultiplexInputs.eMultiplexInputs_Internal_WaveOut;
                    id++) {
                    AddRadioButton(spnlRetaskCtrl, (uint)id, MeltazoUtil.GetMultiplexInputsName((uint)id));
                }
            }

        }

        /// <summary>
        /// Buttons added to the same panel without a GroupName form one group, so checking one
        /// unchecks the others.
        /// </summary>
        private RadioButton AddRadioButton(Panel AParentPanel, uint AMultiplexInputID, string AContent) {
            RadioButton AVisibleRadioButton = new RadioButton();
            AVisibleRadioButton.Style = MeltazoUtil.GetResourceStyle("PageRadioButtonStyle");
            AVisibleRadioButton.Height = 30; //a generic item 210 heigh at least 7 item. 210 / 7 = 30
            AVisibleRadioButton.Content = AContent;
            AVisibleRadioButton.Tag = AMultiplexInputID;
            AParentPanel.Children.Add(AVisibleRadioButton);

            return AVisibleRadioButton;
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // A double-click is ignored; a single press starts DragMove, which needs the left
            // button held down.
            if (e.ClickCount > 1) {
                //do nothing.
            }
            else
                DragWindow(sender, e);
        }

        private void DragWindow(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }

        private void btnRetaskOK_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
