using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// The battery of a wireless device: its level within the device's range, shown in the device's
    /// steps, and whether it is low or charging. A level below the range is unknown.
    /// </summary>
    public partial class CTBattery : UserControl
    {
        private int _level, _minlevel, _maxlevel = 100, _stepsize = 1;
        private bool _islow, _ischarging;

        public CTBattery()
        {
            InitializeComponent();
            UpdateBattery();
        }

        public int BatteryLevel { get { return _level; } set { _level = value; UpdateBattery(); } }
        public int MinBatteryLevel { get { return _minlevel; } set { _minlevel = value; UpdateBattery(); } }
        public int MaxBatteryLevel { get { return _maxlevel; } set { _maxlevel = value; UpdateBattery(); } }
        public int BatteryLevelStepSize { get { return _stepsize; } set { _stepsize = value; UpdateBattery(); } }
        public bool BatteryIsLow { get { return _islow; } set { _islow = value; UpdateBattery(); } }
        public bool BatteryIsCharging { get { return _ischarging; } set { _ischarging = value; UpdateBattery(); } }

        private void UpdateBattery()
        {
            pbarLevel.Minimum = _minlevel;
            pbarLevel.Maximum = _maxlevel;
            bool Known = _level >= _minlevel;
            int Step = (_stepsize > 0) ? _stepsize : 1;
            pbarLevel.Value = Known ? _minlevel + (_level - _minlevel) / Step * Step : _minlevel;
            pbarLevel.Foreground = _islow ? Brushes.Red : Brushes.Green;
            tblkStatus.Text = !Known ? "?" : _ischarging ? "+" : _islow ? "!" : "";
        }
    }
}
