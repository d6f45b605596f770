using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The volume (0 to 1) of one channel of the endpoint whose balance the mixer page shows.
    /// </summary>
    public partial class CTMixerBalanceControl : UserControl
    {
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public CTMixerBalanceControl()
        {
            InitializeComponent();
        }

        public int ChannelIndex { get; set; }

        public double BalanceVolume
        {
            get { return sldrBalance.Value; }
            set { sldrBalance.Value = value; }
        }

        private void sldrBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }
    }
}
