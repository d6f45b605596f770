namespace Meltazo
{
    /// <summary>
    /// Who the running program is: its product name, title and language. The code reads them from
    /// anywhere, the device logic too, so they are kept apart from the WPF Application (App.xaml).
    /// </summary>
    public static class App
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
    }
}
