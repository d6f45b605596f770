using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// The web browser of WebPageDialog, placed in the Border that the dialog hands in.
    /// </summary>
    public class WebBrowserWnd
    {
        public WebBrowser WebBrowser { get; private set; }

        public WebBrowserWnd(Border AHost)
        {
            WebBrowser = new WebBrowser();
            AHost.Child = WebBrowser;
        }
    }
}
