/*
 * Shows one hardware profile as a large styled radio button and relays its clicks. AssignHWProfile
 * stores the profile, puts its upper-cased name on the button and maps the profile's MainIndex to
 * an avatar type, whose setter swaps the button style. AvatarPosition separately picks the normal
 * and checked background images. Clicks on the main and info buttons are re-raised as
 * ProfileAvatarMouseClick and ProfileAvatarInfoClick, with this control as the sender.
 */
namespace Meltazo {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;


    /// <summary>
    /// CTProfileAvatarBig.xaml 的互動邏輯
    /// </summary>
    public partial class CTProfileAvatarBig : UserControl {

        /// <summary>
        /// Null until AssignHWProfile is called, and null again after a call with null; HWProfile
        /// returns it as is.
        /// </summary>
        private HWProfileObject HWProObject = null;

        public event RoutedEventHandler ProfileAvatarMouseClick;
        public event RoutedEventHandler ProfileAvatarInfoClick;
        private ProfileAvatarType _avatartype;
        private ProfileAvatarPosition _avatarposition;

        /// <summary>
        /// Write-only: the text goes straight into the radio button's content and cannot be read
        /// back here.
        /// </summary>
        public string ProfileName {
            set {
                MainRadioButton.Content = value;
            }
        }

        public ProfileAvatarType AvatarType {
            get {
                return _avatartype;
            }
            // Storing the value also restyles the button; the name passed for Gaming is "Game", so
            // it loads GameAvatarRadioButtonStyle.
            set {
                _avatartype = value;
                switch (_avatartype) {
                case ProfileAvatarType.Music:
                    LoadAvatarStyle("Music");
                    break;

                case ProfileAvatarType.Movie:
                    LoadAvatarStyle("Movie");
                    break;

                case ProfileAvatarType.Gaming:
                    LoadAvatarStyle("Game");
                    break;
                }
            }
        }

        public enum ProfileAvatarType {
            Music,
            Movie,
            Gaming
        }

        /// <summary>
        /// Builds the key from the name, so Movie gives MovieAvatarRadioButtonStyle, and looks it
        /// up through this control's resource chain. FindResource throws when the key is absent,
        /// and the empty catch then leaves the current style in place.
        /// </summary>
        private void LoadAvatarStyle(string AAvatarName) {
            string AStrStyleResourceName = AAvatarName + "AvatarRadioButtonStyle";

            try {
                MainRadioButton.Style = (Style)this.FindResource(AStrStyleResourceName);
            }
            catch (Exception) {
            }
        }

        public enum ProfileAvatarPosition {
            Top,
            Middle,
            Bottom
        }

        public ProfileAvatarPosition AvatarPosition {
            get {
                return _avatarposition;
            }
            // Each position pairs a normal and an active background by a numeric suffix: Top uses
            // 1, Middle 2 and Bottom 3.
            set {
                _avatarposition = value;
                switch (_avatarposition) {
                case ProfileAvatarPosition.Top:
                    ImageNormal.Source = MeltazoUtil.GetResourceImageBrush("ImageProfileBkgndNormal1");
                    ImageChecked.Source = MeltazoUtil.GetResourceImageBrush("ImageProfileBkgndActive1");
                    break;

                case ProfileAvatarPosition.Middle:
                    ImageNormal.Source = MeltazoUtil.GetResourceImageBrush("ImageProfileBkgndNormal2");
                    ImageChecked.Source = MeltazoUtil.GetResourceImageBrush("ImageProfileBkgndActive2");
                    break;

                case ProfileAvatarPosition.Bottom:
                    ImageNormal.Source = MeltazoUtil.GetResourceImageBrush("ImageProfileBkgndNormal3");
                    ImageChecked.Source = MeltazoUtil.GetResourceImageBrush("ImageProfileBkgndActive3");
                    break;
                }
            }
        }

        public HWProfileObject HWProfile {
            get {
                return HWProObject;
            }
        }

        public CTProfileAvatarBig() {
            this.InitializeComponent();
        }

        /// <summary>
        /// A null profile collapses the button and resets the name and type so the previous
        /// profile's look does not remain.
        /// </summary>
        public void AssignHWProfile(HWProfileObject AHWProfile) {
            HWProObject = AHWProfile;
            if (HWProObject != null) {
                MainRadioButton.Visibility = Visibility.Visible;
                ProfileName = MeltazoHWProfileUtil.GetHWProfileName(HWProObject.MainIndex, HWProObject.SubIndex).ToUpper();
                AvatarType = GetProfileAvatarType(HWProObject.MainIndex);
            }
            else {
                MainRadioButton.Visibility = Visibility.Collapsed;
                ProfileName = "";
                AvatarType = ProfileAvatarType.Music;
            }
        }

        /// <summary>
        /// Casts the raw index to etProfileCategory; any value other than Music, Movie or Gaming
        /// falls through to the Music avatar.
        /// </summary>
        private ProfileAvatarType GetProfileAvatarType(uint AIndex) {
            switch ((etProfileCategory)AIndex) {
            case etProfileCategory.Music:
                return ProfileAvatarType.Music;

            case etProfileCategory.Movie:
                return ProfileAvatarType.Movie;

            case etProfileCategory.Gaming:
                return ProfileAvatarType.Gaming;
            } // switch
            return ProfileAvatarType.Music;
        }

        private void MainRadioButton_Click(object sender, RoutedEventArgs e) {
            // Runs the handler synchronously through the dispatcher at Render priority, passing
            // along the original sender and event args.
            this.Dispatcher.Invoke(DispatcherPriority.Render, new RoutedEventHandler(HandleMainRadioButtonClick), sender, new object[] { e });
        }

        private void HandleMainRadioButtonClick(object sender, RoutedEventArgs e) {
            if (this.ProfileAvatarMouseClick != null) this.ProfileAvatarMouseClick(this, e);
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e) {
            if (this.ProfileAvatarInfoClick != null) this.ProfileAvatarInfoClick(this, e);
        }
    }
}
