using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
	/// <summary>
	/// The mini view's profile page: the software profiles, the current one selected; choosing one
	/// loads it on the device.
	/// </summary>
	public partial class MiniviewProfilePage : Page
	{
		/// <summary>
		/// Profile manager whose status events drive the list refresh. This page subscribes to it
		/// in the constructor and never unsubscribes.
		/// </summary>
		private MeltazoProfile MalProfileMgr;
		private bool boolUpdateUI = false;

		public MiniviewProfilePage(MeltazoProfile AProfileMgr)
		{
			InitializeComponent();
			MalProfileMgr = AProfileMgr;
			MalProfileMgr.MeltazoProfileStatusChanged += new MeltazoProfileStatusChangedEventHandler<MeltazoProfileStatusID>(OnMeltazoProfileStatusChanged);
		}

		private void MiniviewProfile_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateProfileList();
		}

		private void OnMeltazoProfileStatusChanged(MeltazoProfileStatusID AID)
		{
			UpdateProfileList();
		}

		private void UpdateProfileList()
		{
			// Raised while the list is refilled so the selection changes made here do not write a
			// profile back to the device.
			boolUpdateUI = true;
			LstBxProfile.Items.Clear();
			foreach (MeltazoProfileInfo Info in MalProfileMgr.GetProfileList())
				LstBxProfile.Items.Add(Info.DisplayName);
			// Profile indexes start at 1; 0 is the unsaved ("custom") settings
			LstBxProfile.SelectedIndex = MalProfileMgr.GetProfileIndex() - 1;
			boolUpdateUI = false;
		}

		private void LstBxProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A negative index comes from the cleared list or from the custom settings (profile
			// index 0 maps to -1), neither of which is a saved profile.
			if (boolUpdateUI || LstBxProfile.SelectedIndex < 0) return;
			MalProfileMgr.SetProfileIndex(LstBxProfile.SelectedIndex + 1);
		}
	}
}
