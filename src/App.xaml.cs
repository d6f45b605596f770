using System;
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The program's start: it reads the product file beside the exe before the main window loads.
    /// </summary>
    public partial class MeltazoApplication : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            ProductInfo.LoadProductInfo();
            base.OnStartup(e);
        }
    }
}
