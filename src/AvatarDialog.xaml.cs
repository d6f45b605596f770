/*
 * Lets the user pick a profile's avatar picture from a per-user folder under LocalApplicationData.
 * The constructor makes sure the folder exists and lists the full paths of the files in it. Browse
 * copies a chosen image into the folder, overwriting any file of the same name, then lists and
 * selects it. GetAvatarFilename shows the dialog modally and hands back the selected path only
 * when OK was pressed.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace Meltazo
{
	/// <summary>
	/// Picks the avatar picture of a profile: one of the pictures in the user's avatar folder, or a
	/// new one, which is copied into that folder (profiles store only the file name).
	/// </summary>
	public partial class AvatarDialog
	{
		public static string UserAvatarFolder
		{
			// The folder depends on App.AppID, so ProductInfo must have set it before this is
			// read.
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ExampleVendor\\" + App.AppID + "\\avatar\\"); }
		}

		public static void CheckAndCreateAvatarFolder()
		{
			if (!Directory.Exists(UserAvatarFolder))
				Directory.CreateDirectory(UserAvatarFolder);
		}

		public AvatarDialog()
		{
			this.InitializeComponent();

			CheckAndCreateAvatarFolder();
			foreach (string FileName in Directory.GetFiles(UserAvatarFolder))
				lboxAvatar.Items.Add(FileName);
		}

		/// <summary>
		/// ANewName is left as it was when the user cancels or nothing is selected.
		/// </summary>
		public bool GetAvatarFilename(ref string ANewName)
		{
			if ((this.ShowDialog() == true) && (lboxAvatar.SelectedItem != null))
			{
				ANewName = (string)lboxAvatar.SelectedItem;
				return true;
			}

			return false;
		}

		private void btnBrowse_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Image Files|*.png;*.jpg;*.jpeg;*.bmp;*.gif";

			if (ofd.ShowDialog() == true)
			{
				string AvatarFile = Path.Combine(UserAvatarFolder, Path.GetFileName(ofd.FileName));
				// When the picked file already is the avatar file, copying is skipped, since
				// File.Copy cannot copy a file onto itself.
				if (!string.Equals(Path.GetFullPath(ofd.FileName), Path.GetFullPath(AvatarFile), StringComparison.OrdinalIgnoreCase))
					File.Copy(ofd.FileName, AvatarFile, true);
				// Re-picking a name already listed reuses the existing entry instead of adding a
				// duplicate.
				if (!lboxAvatar.Items.Contains(AvatarFile))
					lboxAvatar.Items.Add(AvatarFile);
				lboxAvatar.SelectedItem = AvatarFile;
			}
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
	}
}
