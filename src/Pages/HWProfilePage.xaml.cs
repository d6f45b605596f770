/*
 * Lists the device's profiles from MeltazoHWProfile as avatar controls, rebuilt when the page
 * loads, when it is reset with true, and when the manager raises its status-changed event while
 * the page is loaded. Each rebuild creates new avatars, so the checked one comes only from
 * comparing each profile with CurrentHWProfile. Clicks on avatars and buttons go straight to the
 * manager or to the edit callback. The page redraws only through the events above.
 */
using System.Collections.Generic;
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The profiles stored on the device (second UI generation), of the speakers or of the mic: each
    /// with its name and avatar (CTProfileAvatarBig), the active one checked. Choosing one loads it;
    /// the active one can be edited (MainWindow opens its feature page), saved when it can be
    /// customised and is modified, and reset.
    /// </summary>
    public partial class HWProfilePage : MeltazoPage
    {
        private MeltazoHWProfile HWProfileMgr;
        /// <summary>
        /// Supplied by the owner and may be null; it is checked before each call.
        /// </summary>
        private MeltazoPageChangedNotify OnHWProfileEdit;

        public HWProfilePage(MeltazoHWProfile AHWProfileMgr, MeltazoPageChangedNotify AEditNotify)
        {
            InitializeComponent();
            HWProfileMgr = AHWProfileMgr;
            OnHWProfileEdit = AEditNotify;
            HWProfileMgr.MeltazoHWProfileStatusChanged += OnMeltazoHWProfileStatusChanged;
        }

        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow) UpdateProfileList();
        }

        private void HWProfilePage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateProfileList();
        }

        private void OnMeltazoHWProfileStatusChanged(object sender, MeltazoHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
            // Events that arrive while the page is not loaded are ignored, because Loaded rebuilds
            // the list anyway.
            if (IsLoaded) UpdateProfileList();
        }

        private void UpdateProfileList()
        {
            // Old avatars are dropped before the rebuild, so each profile appears once.
            spnlHWProfiles.Children.Clear();
            List<HWProfileObject> Profiles = HWProfileMgr.GetHWProfileList();
            for (int i = 0; i < Profiles.Count; i++)
            {
                CTProfileAvatarBig Avatar = new CTProfileAvatarBig();
                Avatar.AssignHWProfile(Profiles[i]);
                // The first avatar is Top, the last is Bottom and the rest are Middle. With three
                // profiles: 0 Top, 1 Middle, 2 Bottom. A single profile is Top, because the i == 0
                // test comes first.
                Avatar.AvatarPosition = (i == 0) ? CTProfileAvatarBig.ProfileAvatarPosition.Top :
                                        (i == Profiles.Count - 1) ? CTProfileAvatarBig.ProfileAvatarPosition.Bottom : CTProfileAvatarBig.ProfileAvatarPosition.Middle;
                Avatar.MainRadioButton.IsChecked = (Profiles[i] == HWProfileMgr.CurrentHWProfile);
                Avatar.ProfileAvatarMouseClick += ProfileAvatar_Click;
                Avatar.ProfileAvatarInfoClick += ProfileAvatarInfo_Click;
                spnlHWProfiles.Children.Add(Avatar);
            }

            HWProfileObject Current = HWProfileMgr.CurrentHWProfile;
            // Edit and Reset need a current profile.
            btnHWProfileEdit.IsEnabled = btnHWProfileReset.IsEnabled = Current != null;
            // Save also needs the profile to be customizable and modified.
            btnHWProfileSave.IsEnabled = Current != null && Current.IsCustomizable && HWProfileMgr.IfCurrentProfileModified();
        }

        private void ProfileAvatar_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the avatar that raised the click, and it carries its own profile.
            HWProfileMgr.SelectHWProfile(((CTProfileAvatarBig)sender).HWProfile);
        }

        private void ProfileAvatarInfo_Click(object sender, RoutedEventArgs e)
        {
            HWProfileInfoDialog2 InfoDialog = new HWProfileInfoDialog2();
            InfoDialog.Owner = Application.Current.MainWindow;
            // A modal dialog owned by the main window, keyed by the profile's MainIndex.
            InfoDialog.ShowDialogWithInfo(((CTProfileAvatarBig)sender).HWProfile.MainIndex);
        }

        private void btnHWProfileEdit_Click(object sender, RoutedEventArgs e)
        {
            if (OnHWProfileEdit != null) OnHWProfileEdit();
        }

        private void btnHWProfileSave_Click(object sender, RoutedEventArgs e)
        {
            HWProfileMgr.SaveCurrentHWProfile();
        }

        private void btnHWProfileReset_Click(object sender, RoutedEventArgs e)
        {
            // The manager's reset is given the current modified state.
            HWProfileMgr.ResetCurrentHWProfile(HWProfileMgr.IfCurrentProfileModified());
        }
    }
}
