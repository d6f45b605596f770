using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MicLineInPage.xaml
    /// </summary>
    public partial class MicLineInPage : MeltazoPage
    {
    }
}
