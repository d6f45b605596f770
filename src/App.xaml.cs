using System;
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The program's start: it reads the product file beside the exe before the main window loads.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>The product's name, set by ProductInfo.LoadProductInfo; it keys the registry and the profiles.</summary>
        public static string AppID = "";

        /// <summary>The language of the About box: 0 English, 1 Chinese (Simplified), 2 Chinese (Traditional), 3 Japanese, 4 French, 5 German, 6 Italian, 7 Spanish, 8 Polish, 9 Russian.</summary>
        public static int AppLangID = 0;

        /// <summary>The title of the windows and message boxes.</summary>
        public static string AppTitle
        {
            get { return AppID; }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            ProductInfo.LoadProductInfo();
            base.OnStartup(e);
        }
    }
}
