/*
 * Dialog window that, once its XAML content is built, sets up eight equalizer band sliders, each
 * through MeltazoUtil.InitializeSlider with its own control ID from MicEqBand1 to MicEqBand8.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for MicEQDialog.xaml
	/// </summary>
	public partial class MicEQDialog : Window
	{
		public MicEQDialog()
		{
			InitializeComponent();
			// This has to come after InitializeComponent, because that call creates the XAML-named
			// slider fields and they are null before it.
			InitializeMicEqualizer();
		}

		public void UpdateFeature(MeltazoControlID AID)
		{

		}

		private void sldrMicEqBand_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			
		}
		private void InitializeMicEqualizer()
		{
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand1, sldrMicEqBand1);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand2, sldrMicEqBand2);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand3, sldrMicEqBand3);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand4, sldrMicEqBand4);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand5, sldrMicEqBand5);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand6, sldrMicEqBand6);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand7, sldrMicEqBand7);
			MeltazoUtil.InitializeSlider(MeltazoControlID.MicEqBand8, sldrMicEqBand8);
		}
		private void UpdateMicEqualizerValue( )
		{
		}
	}
}
