/*
 * Shows the profiles held by a shared profile manager in a combo box and lets the user switch,
 * save, delete, import and export profiles and choose an avatar image. Status events from the
 * manager either rebuild the list or resync the selection. The bUpdateUI flag is raised during
 * those code-driven changes so the selection handler does not send the index back to the manager.
 * Combo box positions are zero-based while the manager's indices are one-based, hence the ±1
 * wherever an index crosses between them. Building the page waits for the first Loaded event
 * unless ResetPage asks for it at once.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft;
using System;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;

namespace Meltazo
{
	public partial class ProfilePage : MeltazoPage
	{
		private MeltazoProfile MalProfileMgr;
		/// <summary>
		/// True while this class changes the combo box itself; cboxProfile_SelectionChanged checks
		/// it so such changes are not written back to the manager.
		/// </summary>
		private bool bUpdateUI = false;
		/// <summary>
		/// When true, the next Loaded event builds the page.
		/// </summary>
		private bool bFirstLaunch = true;

		public ProfilePage(MeltazoProfile AProfileMgr)
		{
			InitializeComponent();
			MalProfileMgr = AProfileMgr;
			// Subscribed in the constructor, so manager status changes reach the page even before
			// it has been loaded.
			MalProfileMgr.MeltazoProfileStatusChanged += new MeltazoProfileStatusChangedEventHandler<MeltazoProfileStatusID>(OnMeltazoProfileStatusChanged);

			if (ProductInfo.SaveTHXProfileOnly())
			{
				lblProfileName.Content = MeltazoUtil.GetResourceString("resStrTHXTruStudioProProfiles");
			}
		}
		/// <summary>
		/// With AUpdateNow the page is rebuilt immediately; otherwise the rebuild waits for the
		/// next Loaded event.
		/// </summary>
		public override void ResetPage(bool AUpdateNow)
		{
			if (AUpdateNow)
			{
				bFirstLaunch = false;
				InitializePage();
			}
			else
			{
				bFirstLaunch = true;
			}
		}

		private void OnMeltazoProfileStatusChanged(MeltazoProfileStatusID AID)
		{
			// Setting SelectedIndex below fires SelectionChanged, so the flag keeps that handler
			// from calling SetProfileIndex again.
			bUpdateUI = true;

			switch (AID)
			{
				case MeltazoProfileStatusID.ProfileChanged:
					// update profile combox index
					cboxProfile.SelectedIndex = MalProfileMgr.GetProfileIndex() - 1;
					// A manager index of 0 gives -1, which selects no item, so the text area shows
					// the profile's display name instead.
					if (cboxProfile.SelectedIndex < 0)
					{
						// update profile default name if no match
						cboxProfile.Text = MalProfileMgr.GetProfileDisplayName();
					}
					RefreshAvatarImage();
					break;
				case MeltazoProfileStatusID.ProfileListChanged:
					InitializeProfileList();
					break;
			}

			bUpdateUI = false;
		}

		private void ProfilePg_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			if (bFirstLaunch == true)
			{
				bFirstLaunch = false;
				InitializePage();
			}
		}

		private void InitializePage()
		{
			InitializeControls();
			UpdateControls();
		}

		private void InitializeControls()
		{
			bUpdateUI = true;
			InitializeProfileList();
            // Enable/Disable profile import/export
            if (ProductInfo.AllowImportExportProfile() == false)
            {
                gridProfileShare.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridProfileShare.Visibility = Visibility.Visible;
            }
			bUpdateUI = false;

		}

		private void UpdateControls()
		{
		}

		/// <summary>
		/// Items are added in GetProfileList order, so item i matches manager index i+1. Delete
		/// stays disabled until a custom item is selected, and Save is enabled only when no item is
		/// selected.
		/// </summary>
		private void InitializeProfileList()
		{
			// clear list
			cboxProfile.Text = "";
			cboxProfile.SelectedIndex = -1;
			cboxProfile.Items.Clear();
			btnProfileDelete.IsEnabled = false;

			// init profile text box and list
			List<MeltazoProfileInfo> alist = MalProfileMgr.GetProfileList();
			for (int i = 0; i < alist.Count; i++)
			{
				ComboBoxItem item = new ComboBoxItem();
				item.Content = alist[i].DisplayName;
                // The item colour marks a profile as standard or custom;
                // cboxProfile_SelectionChanged reads it back to decide whether deletion is
                // allowed.
                if (alist[i].ProfileType == MeltazoProfileType.ProfileTypeStandard)
                    item.Foreground = MeltazoUtil.GetStandardPresetTextColor();
                else 
				    item.Foreground = MeltazoUtil.GetCustomPresetTextColor();

				cboxProfile.Items.Add(item);
			}

			// set profile combox index
			cboxProfile.SelectedIndex = MalProfileMgr.GetProfileIndex() - 1;
			if (cboxProfile.SelectedIndex < 0)
			{
				// update profile default name if no match
				cboxProfile.Text = MalProfileMgr.GetProfileDisplayName();
			}
			RefreshAvatarImage();
			btnProfileSave.IsEnabled = cboxProfile.SelectedIndex == -1;
		}

		/// <summary>
		/// An empty path or any failure while loading falls back to the default image. OnLoad reads
		/// the whole bitmap when it is created.
		/// </summary>
		private void RefreshAvatarImage()
		{
			if (MalProfileMgr.Avatar != "")
			{
				try
				{
					imgProfileAvatar.Source = BitmapFrame.Create(new Uri(MalProfileMgr.Avatar), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				}
				catch
				{
					imgProfileAvatar.Source = MeltazoUtil.GetResourceImageBrush("ImageAvatarDefault");
				}
			}
			else
			{
				imgProfileAvatar.Source = MeltazoUtil.GetResourceImageBrush("ImageAvatarDefault");
			}
		}

		private void cboxProfile_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (cboxProfile.SelectedIndex >= 0 && cboxProfile.SelectedItem is ComboBoxItem)
			{
				// Delete is enabled only for items given the custom colour in
				// InitializeProfileList.
				btnProfileDelete.IsEnabled = (cboxProfile.SelectedItem as ComboBoxItem).Foreground == MeltazoUtil.GetCustomPresetTextColor();
			}
			else
			{
				btnProfileDelete.IsEnabled = false;
			}

			btnProfileSave.IsEnabled = cboxProfile.SelectedIndex == -1;

			// avoid circular updates
			if (bUpdateUI)
				return;

			// Converts to the manager's one-based index: item 0 becomes 1, and no selection (-1)
			// becomes 0.
			MalProfileMgr.SetProfileIndex(cboxProfile.SelectedIndex + 1);
		}

		/// <summary>
		/// Places the name dialog at the page's offset in the main window, plus the window's
		/// Left/Top, plus half the size difference. For example, a page of 800x600 with a 400x200
		/// dialog adds (200, 200). The modified flag is cleared only if SaveAsProfile returns true.
		/// </summary>
		private void btnProfileSave_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			string s = "";
			double w = MeltazoUtil.GetResourceDouble("MainPageWidth");
			double h = MeltazoUtil.GetResourceDouble("MainPageHeight");
			double dw = MeltazoUtil.GetResourceDouble("SavePresetDialogWidth");
			double dh = MeltazoUtil.GetResourceDouble("SavePresetDialogHeight");

			double x = (w - dw) / 2;
			double y = (h - dh) / 2;

			Point ptPage = this.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
			ptPage.X += Application.Current.MainWindow.Left + x;
			ptPage.Y += Application.Current.MainWindow.Top + y;


			if (MeltazoUtil.GetPresetSaveName(ptPage.X, ptPage.Y, 0, MeltazoUtil.InvalidNameChars, ref s))
			{
				if (MalProfileMgr.SaveAsProfile(s))
					MalProfileMgr.ClearProfileModified();
			}
		}

		private void btnProfileDelete_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (MessageBox.Show(string.Format(MeltazoUtil.GetResourceString("resStrAreYouSure"), cboxProfile.Text), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				// Uses the same +1 conversion as the selection handler.
				MalProfileMgr.DeleteProfileIndex(cboxProfile.SelectedIndex + 1);
			}
		}

		private void btnProfileAvatar_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			string s = "";

			if (GetAvatarFilename(ref s))
			{
				MalProfileMgr.Avatar = s;
				RefreshAvatarImage();
			}
			else
			{
				// After a cancel, a stored avatar path whose file is gone is cleared, so the
				// default image is shown.
				if (!File.Exists(MalProfileMgr.Avatar))
				{
					// clear avatar default string if image file does not exist
					MalProfileMgr.Avatar = "";
					RefreshAvatarImage();
				}
			}
		}

		/// <summary>
		/// Centres the dialog on this page by converting the offset from the page origin with
		/// PointToScreen. Any exception while setting up or showing the dialog is caught, and false
		/// is returned.
		/// </summary>
		public bool GetAvatarFilename(ref string ANewName)
		{
			bool ok = false;
			AvatarDialog ADialog = new AvatarDialog();
			try
			{
				double DialogWidth = MeltazoUtil.GetResourceDouble("MainPageWidth");
				double DialogHeight = MeltazoUtil.GetResourceDouble("MainPageHeight");
				// center the dialog to main page
				double WindowLeft = (DialogWidth - ADialog.Width) / 2;
				double WindowTop = (DialogHeight - ADialog.Height) / 2;
				Point DialogLeftTop = new Point(WindowLeft, WindowTop);

				// convert to screen coordinates
				DialogLeftTop = this.PointToScreen(DialogLeftTop);

				ADialog.Owner = Application.Current.MainWindow;

				ADialog.Left = DialogLeftTop.X;
				ADialog.Top = DialogLeftTop.Y;

				ok = ADialog.GetAvatarFilename(ref ANewName);
			}
			catch
			{
			}

			return ok;
		}

		private void btnProfileImport_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.DefaultExt = ".xml";
			ofd.Title = MeltazoUtil.GetResourceString("resStrImport");
			ofd.Filter = "XML File (.xml)|*.xml";

			// Only .xml files are offered, and nothing happens if the dialog is cancelled.
			if (ofd.ShowDialog() == true)
			{
				MalProfileMgr.ImportProfile(ofd.FileName);
			}
		}

		private void btnProfileExport_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.DefaultExt = ".xml";
			sfd.Title = MeltazoUtil.GetResourceString("resStrExport");
			sfd.Filter = "XML File (.xml)|*.xml";

			if (sfd.ShowDialog() == true)
			{
				MalProfileMgr.ExportProfile(sfd.FileName);
			}
		}	
	}
}
