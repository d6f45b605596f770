/*
 * Draws the effect from three attached properties registered on this control: speaker type,
 * strength and an off switch. Setting any of them, through the static Set methods or in XAML, runs
 * OnEffectChanged. That method redraws all three parts from the values the control holds at that
 * moment, so the order in which they are set does not matter.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The picture of the Apollo8 "THX light" effect: the speaker type it is tuned for, its strength
    /// (0 to 100, the page's normalized level) and whether it is off. The page sets these through
    /// attached properties.
    /// </summary>
    public partial class ApolloEightEffectControl : UserControl
    {
        /// <summary>
        /// All three properties share one change handler. The defaults are the Default speaker
        /// type, not disabled, and a strength of 0.
        /// </summary>
        public static readonly DependencyProperty SpeakerTypeProperty = DependencyProperty.RegisterAttached("SpeakerType",
            typeof(ApolloEightSpeakerType), typeof(ApolloEightEffectControl), new PropertyMetadata(ApolloEightSpeakerType.Default, OnEffectChanged));
        public static readonly DependencyProperty IsDisableProperty = DependencyProperty.RegisterAttached("IsDisable",
            typeof(bool), typeof(ApolloEightEffectControl), new PropertyMetadata(false, OnEffectChanged));
        public static readonly DependencyProperty SliderValEffectProperty = DependencyProperty.RegisterAttached("SliderValEffect",
            typeof(double), typeof(ApolloEightEffectControl), new PropertyMetadata(0.0, OnEffectChanged));

        public ApolloEightEffectControl()
        {
            InitializeComponent();
        }

        public static void SetSpeakerTypeProperty(DependencyObject AObject, ApolloEightSpeakerType AValue)
        {
            AObject.SetValue(SpeakerTypeProperty, AValue);
        }

        public static void SetIsDisableProperty(DependencyObject AObject, bool AValue)
        {
            AObject.SetValue(IsDisableProperty, AValue);
        }

        public static void SetSliderValEffectProperty(DependencyObject AObject, double AValue)
        {
            AObject.SetValue(SliderValEffectProperty, AValue);
        }

        private static void OnEffectChanged(DependencyObject AObject, DependencyPropertyChangedEventArgs e)
        {
            ApolloEightEffectControl Control = AObject as ApolloEightEffectControl;
            // Values set on any other kind of object are stored there but draw nothing.
            if (Control == null) return;

            // Each known speaker type maps to an upper-case label from the resources; Default or
            // any other value blanks the label.
            switch ((ApolloEightSpeakerType)Control.GetValue(SpeakerTypeProperty))
            {
                case ApolloEightSpeakerType.Headphones: Control.tblkSpeakerType.Text = MeltazoUtil.GetResourceString("resStrHeadphonesUpper"); break;
                case ApolloEightSpeakerType.BuiltInSpeakers: Control.tblkSpeakerType.Text = MeltazoUtil.GetResourceString("resStrBuiltInSpeakersUpper"); break;
                case ApolloEightSpeakerType.ExternalSpeakers: Control.tblkSpeakerType.Text = MeltazoUtil.GetResourceString("resStrExternalSpeakersUpper"); break;
                default: Control.tblkSpeakerType.Text = ""; break;
            }
            // The strength goes to the bar as it is, without scaling.
            Control.pbarEffect.Value = (double)Control.GetValue(SliderValEffectProperty);
            // Being off greys out the whole effect panel rather than zeroing the bar.
            Control.spnlEffect.IsEnabled = !(bool)Control.GetValue(IsDisableProperty);
        }
    }
}
