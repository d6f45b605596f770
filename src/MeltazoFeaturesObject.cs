//Generic Obj for the Features list items.
//Use the reference to bind with UI

using System;
using System.ComponentModel;
using System.Windows;

namespace Meltazo {

    /// <summary>
    /// Each settable property raises PropertyChanged so bound UI refreshes; ID is fixed once
    /// constructed.
    /// </summary>
    public class MeltazoFeaturesObject : INotifyPropertyChanged {

        private MeltazoFeaturesID _featureid;
        private string _title;
        private Visibility _featurevisibility;
        private Visibility _groupselectedvisibility = Visibility.Collapsed;

        /// <summary>
        /// Assigns fields directly, so no change notification fires during construction;
        /// GroupSelectedVisibility always starts Collapsed.
        /// </summary>
        public MeltazoFeaturesObject(MeltazoFeaturesID AID, string ATitle, Visibility AInitialVisibility) {
            _featureid = AID;
            _title = ATitle;
            _featurevisibility = AInitialVisibility;
        }

        public MeltazoFeaturesID ID {
            get {
                return _featureid;
            }
        }

        public String Title {
            get {
                return _title;
            }
            // The notification fires on every set, even when the new value equals the old one.
            set {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public Visibility FeatureVisibility {
            get {
                return _featurevisibility;
            }
            set {
                _featurevisibility = value;
                OnPropertyChanged("FeatureVisibility");
            }
        }

        public Visibility GroupSelectedVisibility {
            get {
                return _groupselectedvisibility;
            }
            set {
                _groupselectedvisibility = value;
                OnPropertyChanged("GroupSelectedVisibility");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached; the string passed must match the property name
        /// for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(String info) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
