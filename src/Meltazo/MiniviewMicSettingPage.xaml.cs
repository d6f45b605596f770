/*
 * Mini-view page that shows microphone settings held by a MeltazoControl and writes user changes
 * back to it. The settings are the voice effect toggle and preset, the smart volume toggle and
 * level, and noise reduction. Setup runs on the first Loaded event or on Refresh. It first
 * configures every control, then reads current values into those that are visible. During both
 * passes boolUpdateUI is raised, so the slider and combo box change handlers ignore the page's own
 * updates. Checkbox Click handlers need no such guard, because WPF raises Click only for user
 * actions, not for setting IsChecked in code.
 */
using System.Windows;
using System.Windows.Controls;

using System.Collections.Generic;
using System.Windows.Threading;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for MiniviewMicSettingPage.xaml
	/// </summary>
	public partial class MiniviewMicSettingPage : Page
	{
		MeltazoControl malCtr;
		/// <summary>
		/// True only while InitializeControls or UpdateControls runs; it suppresses write-back from
		/// change events.
		/// </summary>
		private bool boolUpdateUI = false;

		/// <summary>
		/// Loaded can fire again when the page is reloaded, so this limits automatic setup to the
		/// first time.
		/// </summary>
		private bool boolFirstLaunch = true;

		public MiniviewMicSettingPage(MeltazoControl malCtl)
		{
			InitializeComponent();
			malCtr = malCtl;
		}

		private void MiniviewMicSetting_Loaded(object sender, RoutedEventArgs e)
		{
			if (boolFirstLaunch)
			{
				boolFirstLaunch = false;
				InitializePage();
			}
		}
		/// <summary>
		/// Unlike Loaded, this reruns the full setup on every call.
		/// </summary>
		public void Refresh()
		{
			InitializePage();
		}
		private void InitializePage()
		{
			InitializeControls();
			UpdateControls();
		}
		private void InitializeControls()
		{
			boolUpdateUI = true;
			InitializeVoiceFX();
			InitializeMicSmartVolume();
			InitializeNoiseReduction();
			
			boolUpdateUI = false;
		}
		private void UpdateControls()
		{
			boolUpdateUI = true;
			UpdateVoiceFX();
			UpdateMicSmartVolume();
			UpdateNoiseReduction();
			
			boolUpdateUI = false;
		}

		private void InitializeVoiceFX()
		{
			MeltazoUtil.InitializeCheckbox(MeltazoControlID.MicVoiceFXEnable, cboxMnMicVoiceFX);
		}
		private void InitializeMicSmartVolume()
		{
			MeltazoUtil.InitializeCheckbox(MeltazoControlID.MicSmrtVolEnable, ChkBxSmartVol);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicSmrtVolValue, CTSliderSmartVol);
		}
		private void InitializeNoiseReduction()
		{
			MeltazoUtil.InitializeCheckbox(MeltazoControlID.MicNoiseEnable, CHkBxNoiseReduction);
		}

		private void UpdateVoiceFX()
		{
			if (cboxMnMicVoiceFX.Visibility == System.Windows.Visibility.Visible)
			{
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicVoiceFXEnable, cboxMnMicVoiceFX);
				// The preset list is rebuilt only when the voice effect checkbox is enabled.
				if (cboxMnMicVoiceFX.IsEnabled)
					InitializeVoiceFXPreset();
			}
		}

		private void UpdateMicSmartVolume()
		{
			if (ChkBxSmartVol.Visibility == System.Windows.Visibility.Visible)
			{
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicSmrtVolEnable, ChkBxSmartVol);

				double dTmp;
				if (malCtr.GetParamDouble(MeltazoControlID.MicSmrtVolValue, out dTmp))
					CTSliderSmartVol.Value = dTmp;
			}
		}

		private void UpdateNoiseReduction()
		{
			if (CHkBxNoiseReduction.Visibility == System.Windows.Visibility.Visible)
				MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.MicNoiseEnable, CHkBxNoiseReduction);
		}

		private void InitializeVoiceFXPreset()
		{
			// The selection is cleared before the items so that nothing stays selected if no
			// presets are added.
			CmbBxVoiceFX.SelectedIndex = -1;
			CmbBxVoiceFX.Items.Clear();

			List<stEnumPresetData> lstEnumPresetData = new List<stEnumPresetData>();
			if (malCtr.GetPresetList(MeltazoControlID.MicVoiceFXEnumPreset, lstEnumPresetData))
			{
				for (int i = 0; i < lstEnumPresetData.Count; i++)
				{
					CmbBxVoiceFX.Items.Add(Util.ConvertToUnicodeString(lstEnumPresetData[i].presetInfo.presetName));
				}
			}
			else if (MeltazoUtil.IsInternalTest())
			{
				CmbBxVoiceFX.Items.Add("Preset 1");
			}


			// The active preset number is one-based. A value of 1 selects index 0, and 0 wraps,
			// unchecked, to index -1, which means no selection.
			uint nTmp;
			// select active preset
			if (malCtr.GetActivePreset(MeltazoControlID.MicVoiceFXActivePreset, out nTmp))
				CmbBxVoiceFX.SelectedIndex = (int)(nTmp - 1);
		}

		private void CmbBxVoiceFX_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (boolUpdateUI)
				return;

			// The zero-based index becomes a one-based preset number, so index 2 sends 3.
			uint tmpIndex = (uint)CmbBxVoiceFX.SelectedIndex;
			malCtr.SetActivePreset(MeltazoControlID.MicVoiceFXActivePreset, tmpIndex + 1);
		}

		private void CHkBxNoiseReduction_Click(object sender, RoutedEventArgs e)
		{
			// IsChecked is nullable, and comparing it with true sends false for the indeterminate
			// state.
			malCtr.SetParamBool(MeltazoControlID.MicNoiseEnable, CHkBxNoiseReduction.IsChecked == true);
		}

		private void ChkBxSmartVol_Click(object sender, RoutedEventArgs e)
		{
			malCtr.SetParamBool(MeltazoControlID.MicSmrtVolEnable, ChkBxSmartVol.IsChecked == true);
		}

		private void CTSliderSmartVol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (boolUpdateUI)
				return;

			malCtr.SetParamDouble(MeltazoControlID.MicSmrtVolValue, CTSliderSmartVol.Value);
		}

		private void ChkBxVoiceFX_Click(object sender, RoutedEventArgs e)
		{
			malCtr.SetParamBool(MeltazoControlID.MicVoiceFXEnable, cboxMnMicVoiceFX.IsChecked == true);
		}
	}

}
