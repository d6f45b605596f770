/*
 * Builds and drives the entries of one side-panel list of feature pages. Setting FeaturesListType
 * rebuilds the collection from FeaturesList, with each entry untitled and collapsed.
 * InitializeFeatures then titles the entries, and RefreshList shows only the pages that
 * MeltazoUtil.HasFeaturesPage reports for the device. SetGroupSelected sets each entry's group
 * visibility, then either shows the list and raises OnShowFeature or collapses it and raises
 * OnHideFeature. The type must be set before InitializeFeatures, or there are no entries for it to
 * title.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Meltazo {
    /// <summary>
    /// The feature pages of one side-panel list, which MainWindow binds through an ObjectDataProvider:
    /// every page (first UI generation), or the speaker, microphone or device pages (second). An entry
    /// shows only while the bound device has the page's features.
    /// </summary>
    public class MeltazoFeaturesList : ObservableCollection<MeltazoFeaturesObject> {
        /// <summary>
        /// Counts every MeltazoFeaturesID value, whichever list type this instance holds.
        /// </summary>
        public static readonly int TotalMeltazoFeaturesPage = Enum.GetValues(typeof(MeltazoFeaturesID)).Length;

        public event HideFeatureEventHandler OnHideFeature;
        public event HideFeatureEventHandler OnShowFeature;

        private MeltazoFeaturesListType _featureslisttype;

        public MeltazoFeaturesListType FeaturesListType {
            get {
                return _featureslisttype;
            }
            set {
                // The field is set before the rebuild so that FeaturesList reads the new type.
                // Setting the same type again still replaces every entry with a new untitled,
                // collapsed one, so InitializeFeatures has to run again.
                _featureslisttype = value;
                Clear();
                foreach (MeltazoFeaturesID ID in FeaturesList)
                    Add(new MeltazoFeaturesObject(ID, "", Visibility.Collapsed));
            }
        }

        /// <summary>The pages of this list, in the order shown.</summary>
        public MeltazoFeaturesID[] FeaturesList {
            get {
                // Each read returns a new array whose order becomes the entry order. Any value not
                // matched below, the first-generation list included, gets the full page list.
                switch (_featureslisttype) {
                    case MeltazoFeaturesListType.PlaybackFeaturesList:
                        return new MeltazoFeaturesID[] { MeltazoFeaturesID.SBXEqualizer, MeltazoFeaturesID.ScoutMode, MeltazoFeaturesID.SpeakerHeadphone,
                                                         MeltazoFeaturesID.Cinematic, MeltazoFeaturesID.EAXReverb };
                    case MeltazoFeaturesListType.RecordingFeaturesList:
                        return new MeltazoFeaturesID[] { MeltazoFeaturesID.MicLineIn, MeltazoFeaturesID.Karaoke };
                    case MeltazoFeaturesListType.DeviceFeaturesList:
                        return new MeltazoFeaturesID[] { MeltazoFeaturesID.Mixer, MeltazoFeaturesID.JackSetup, MeltazoFeaturesID.AdvanceFeatures };
                    default:
                        return new MeltazoFeaturesID[] { MeltazoFeaturesID.THXTruStudioPro, MeltazoFeaturesID.MicLineIn, MeltazoFeaturesID.ScoutMode,
                                                         MeltazoFeaturesID.SpeakerHeadphone, MeltazoFeaturesID.Cinematic, MeltazoFeaturesID.Mixer,
                                                         MeltazoFeaturesID.Equalizer, MeltazoFeaturesID.Karaoke, MeltazoFeaturesID.JackSetup,
                                                         MeltazoFeaturesID.EAXReverb, MeltazoFeaturesID.AdvanceFeatures, MeltazoFeaturesID.SBUpgradePage,
                                                         MeltazoFeaturesID.SBGamingPage };
                }
            }
        }

        /// <summary>Names the entries, then shows those the device has with the given visibility.</summary>
        public void InitializeFeatures(Visibility AVisibility) {
            foreach (MeltazoFeaturesObject Feature in this)
                Feature.Title = MeltazoFeaturesNameList.GetFeatureName(Feature.ID);
            RefreshList(AVisibility);
        }

        public void RefreshList(Visibility AVisibility) {
            // A page the device lacks collapses whatever is asked: with Visible, an entry whose
            // HasFeaturesPage is false still ends up collapsed.
            foreach (MeltazoFeaturesObject Feature in this)
                Feature.FeatureVisibility = MeltazoUtil.HasFeaturesPage(Feature.ID) ? AVisibility : Visibility.Collapsed;
        }

        public void ClearAllFeatures() {
            // Collapses every entry without asking the device and without raising either event.
            foreach (MeltazoFeaturesObject Feature in this)
                Feature.FeatureVisibility = Visibility.Collapsed;
        }

        public void ShowAllFeatures() {
            RefreshList(Visibility.Visible);
            // Raised after the refresh, so handlers see the entries' updated visibilities.
            if (OnShowFeature != null) OnShowFeature(this, true);
        }

        /// <summary>The list's group (its side-panel button) is selected: its features show; otherwise they hide.</summary>
        public void SetGroupSelected(bool ASelected) {
            // The group visibility of every entry is set first; the feature visibility then
            // follows in ShowAllFeatures or RefreshList.
            foreach (MeltazoFeaturesObject Feature in this)
                Feature.GroupSelectedVisibility = ASelected ? Visibility.Visible : Visibility.Collapsed;

            if (ASelected) {
                ShowAllFeatures();
            }
            else {
                RefreshList(Visibility.Collapsed);
                if (OnHideFeature != null) OnHideFeature(this, true);
            }
        }
    }
}
