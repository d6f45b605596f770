/*
 * Shows a modal dialog that asks how to reset a hardware profile and returns the choice as an int.
 * ShowAs presets the radio buttons, blocks in ShowDialog, then returns ResetFlag, which the OK and
 * Cancel handlers set before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation;

namespace Meltazo
{
	public partial class ResetHWProfileDialog
	{
		/// <summary>
		/// 0 means cancel, 1 means last saved and 2 means default; it stays 0 if the window closes
		/// without OK.
		/// </summary>
		private int ResetFlag = 0;

		public ResetHWProfileDialog()
		{
			this.InitializeComponent();
		}

		public int ShowAs(string ADialogText, bool AEnableLastSaved)
		{
			// Without a last-saved option its button is disabled and default is preselected, so OK
			// yields 2.
			if (AEnableLastSaved)
			{
                this.rbtnResetToLastSaved.IsEnabled = true;
                this.rbtnResetToLastSaved.IsChecked = true;
			}
			else
			{
                this.rbtnResetToLastSaved.IsEnabled = false;
                this.rbtnResetToDefault.IsChecked = true;
			}
			
			this.ResetHWProfileTitle.Text = ADialogText;
			try
			{
				this.ShowDialog();
			}
			catch
			{
			}

			return ResetFlag;
		}

		private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// An unchecked or null state maps to 2.
			ResetFlag = rbtnResetToLastSaved.IsChecked == true? 1 : 2;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			ResetFlag = 0;
			this.Close();
		}

		private void ShowDialogStoryboard_Completed(object sender, EventArgs e)
		{
		}

		private void ResetHWProfileWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		private void gridDragMove_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Double clicks are skipped so the second press does not start DragMove.
			if (e.ClickCount <= 1)
			{
				this.DragWindow(sender, e);
			}
		}

		private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this.DragMove();
		}
	}
}
