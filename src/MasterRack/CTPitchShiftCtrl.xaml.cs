namespace Meltazo
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Pitch shifter user control.
    /// </summary>
    public partial class CTPitchShiftCtrl 
    {
        /// <summary>
        /// Initializes a new instance of the CTPitchShiftCtrl class.
        /// </summary>
        public CTPitchShiftCtrl()
        {
            this.InitializeComponent();
        }
    }
}
