/*
 * Shows one THX effect at a time with a single checkbox and slider. The THXType attached property
 * picks the effect, Refresh maps it to an enable ID and a level ID, and UpdateFeature caches those
 * IDs and reads the device through MeltazoControl. The click and slider handlers write to the
 * cached IDs, not to THXType, so Refresh must run after THXType changes or the handlers reach the
 * previous effect. A click also mirrors the new on/off into the attached property for the current
 * THXType.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
	/// <summary>
	/// The mini view's page of one THX effect (THXType): its on/off and its level. MiniviewSelectionPage
	/// chooses the effect and keeps each effect's on/off in the attached properties.
	/// </summary>
	public partial class MiniviewTHXPage : Page
	{
		/// <summary>
		/// Registered as attached with the page as owner, so they can be set on any element; the
		/// handlers here set them on the page itself. THXType defaults to Surround and each enabled
		/// flag to false.
		/// </summary>
		public static readonly DependencyProperty THXTypeProperty = DependencyProperty.RegisterAttached("THXType", typeof(MiniviewTHXSetting), typeof(MiniviewTHXPage), new PropertyMetadata(MiniviewTHXSetting.Surround));
		public static readonly DependencyProperty SurroundEnabledProperty = DependencyProperty.RegisterAttached("SurroundEnabled", typeof(bool), typeof(MiniviewTHXPage), new PropertyMetadata(false));
		public static readonly DependencyProperty CrystalizerEnabledProperty = DependencyProperty.RegisterAttached("CrystalizerEnabled", typeof(bool), typeof(MiniviewTHXPage), new PropertyMetadata(false));
		public static readonly DependencyProperty BassEnabledProperty = DependencyProperty.RegisterAttached("BassEnabled", typeof(bool), typeof(MiniviewTHXPage), new PropertyMetadata(false));
		public static readonly DependencyProperty SmartVolEnabledProperty = DependencyProperty.RegisterAttached("SmartVolEnabled", typeof(bool), typeof(MiniviewTHXPage), new PropertyMetadata(false));
		public static readonly DependencyProperty DialogPlusEnabledProperty = DependencyProperty.RegisterAttached("DialogPlusEnabled", typeof(bool), typeof(MiniviewTHXPage), new PropertyMetadata(false));

		/// <summary>
		/// Each getter returns the boxed object, so callers cast it, as Refresh does; the setters
		/// take the typed value.
		/// </summary>
		public static object GetTHXTypeProperty(DependencyObject d) { return d.GetValue(THXTypeProperty); }
		public static void SetTHXTypeProperty(DependencyObject d, MiniviewTHXSetting AValue) { d.SetValue(THXTypeProperty, AValue); }
		public static object GetSurroundEnabledProperty(DependencyObject d) { return d.GetValue(SurroundEnabledProperty); }
		public static void SetSurroundEnabledProperty(DependencyObject d, bool AValue) { d.SetValue(SurroundEnabledProperty, AValue); }
		public static object GetCrystalizerEnabledProperty(DependencyObject d) { return d.GetValue(CrystalizerEnabledProperty); }
		public static void SetCrystalizerEnabledProperty(DependencyObject d, bool AValue) { d.SetValue(CrystalizerEnabledProperty, AValue); }
		public static object GetBassEnabledProperty(DependencyObject d) { return d.GetValue(BassEnabledProperty); }
		public static void SetBassEnabledProperty(DependencyObject d, bool AValue) { d.SetValue(BassEnabledProperty, AValue); }
		public static object GetSmartVolEnabledProperty(DependencyObject d) { return d.GetValue(SmartVolEnabledProperty); }
		public static void SetSmartVolEnabledProperty(DependencyObject d, bool AValue) { d.SetValue(SmartVolEnabledProperty, AValue); }
		public static object GetDialogPlusEnabledProperty(DependencyObject d) { return d.GetValue(DialogPlusEnabledProperty); }
		public static void SetDialogPlusEnabledProperty(DependencyObject d, bool AValue) { d.SetValue(DialogPlusEnabledProperty, AValue); }

		private MeltazoControl malCtrl;
		/// <summary>
		/// These defaults are Surround's IDs, matching THXType's default, so the handlers have IDs
		/// to write to even before the first Refresh.
		/// </summary>
		private MeltazoControlID EnableID = MeltazoControlID.THXSurroundEnable, ValueID = MeltazoControlID.THXSurroundValue;
		/// <summary>
		/// True while UpdateFeature fills the slider, so ValueChanged does not write the value just
		/// read back to the device.
		/// </summary>
		private bool boolUpdateUI = false;

		public MiniviewTHXPage(MeltazoControl AMalCtrl)
		{
			InitializeComponent();
			malCtrl = AMalCtrl;
		}

		/// <summary>Shows the effect that THXType names.</summary>
		public void Refresh()
		{
			// Any value outside the four named cases, Surround included, takes the default branch.
			switch ((MiniviewTHXSetting)GetTHXTypeProperty(this))
			{
				case MiniviewTHXSetting.Crystalizer: UpdateFeature(MeltazoControlID.THXCrystalEnable, MeltazoControlID.THXCrystalValue, THXEffectControl.THXEffectMode.THXEffectCrystalizer); break;
				case MiniviewTHXSetting.Bass: UpdateFeature(MeltazoControlID.THXBassEnable, MeltazoControlID.THXBassValue, THXEffectControl.THXEffectMode.THXEffectBass); break;
				case MiniviewTHXSetting.SmartVolume: UpdateFeature(MeltazoControlID.THXSmrtVolEnable, MeltazoControlID.THXSmrtVolValue, THXEffectControl.THXEffectMode.THXEffectSmartVolume); break;
				case MiniviewTHXSetting.DialogPlus: UpdateFeature(MeltazoControlID.THXDlgPlusEnable, MeltazoControlID.THXDlgPlusValue, THXEffectControl.THXEffectMode.THXEffectDialogPlus); break;
				default: UpdateFeature(MeltazoControlID.THXSurroundEnable, MeltazoControlID.THXSurroundValue, THXEffectControl.THXEffectMode.THXEffectSurround); break;
			}
		}

		/// <summary>Reads the effect's on/off and level from the device.</summary>
		public void UpdateFeature(MeltazoControlID AEnableID, MeltazoControlID AValueID, THXEffectControl.THXEffectMode AMode)
		{
			// Set before the slider is touched, because InitializeSlider and the Value assignment
			// below can raise ValueChanged.
			boolUpdateUI = true;
			EnableID = AEnableID;
			ValueID = AValueID;
			// One checkbox serves every effect, so its label is swapped to match.
			ChkBxTHXEffect.Content = THXEffectControl.GetEffectName(AMode);
			MeltazoUtil.InitializeCheckbox(EnableID, ChkBxTHXEffect);
			MeltazoUtil.InitializeSlider(ValueID, CTSliderTHXEffect);
			double Value;
			// A failed read leaves the slider where InitializeSlider or the previous effect left
			// it.
			if (malCtrl.GetParamDouble(ValueID, out Value))
				CTSliderTHXEffect.Value = Value;
			// The level is adjustable only while the effect is on; an indeterminate (null)
			// checkbox counts as off.
			CTSliderTHXEffect.IsEnabled = ChkBxTHXEffect.IsChecked == true;
			boolUpdateUI = false;
		}

		private void ChkBxTHXEffect_Click(object sender, RoutedEventArgs e)
		{
			// Click comes only from the user and not from IsChecked being set in code, so this
			// handler needs no boolUpdateUI guard.
			bool Enable = ChkBxTHXEffect.IsChecked == true;
			malCtrl.SetParamBool(EnableID, Enable);
			CTSliderTHXEffect.IsEnabled = Enable;

			// The flag written here follows THXType while the device write above used EnableID;
			// both name the same effect only if Refresh ran after THXType last changed.
			switch ((MiniviewTHXSetting)GetTHXTypeProperty(this))
			{
				case MiniviewTHXSetting.Crystalizer: SetCrystalizerEnabledProperty(this, Enable); break;
				case MiniviewTHXSetting.Bass: SetBassEnabledProperty(this, Enable); break;
				case MiniviewTHXSetting.SmartVolume: SetSmartVolEnabledProperty(this, Enable); break;
				case MiniviewTHXSetting.DialogPlus: SetDialogPlusEnabledProperty(this, Enable); break;
				default: SetSurroundEnabledProperty(this, Enable); break;
			}
		}

		private void CTSliderTHXEffect_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Skipped during a refresh; otherwise each change of the slider, drag steps included,
			// is written to ValueID.
			if (boolUpdateUI) return;
			malCtrl.SetParamDouble(ValueID, CTSliderTHXEffect.Value);
		}
	}
}
