using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// Where the feature pages lie in the main window, for the dialogs that open over them.
    /// </summary>
    public static class WindowUtil
    {
        private static Point PagePosition = new Point(0, 0);

        public static Point GetPagePosition()
        {
            return PagePosition;
        }

        public static void SetPagePosition(Point APosition)
        {
            PagePosition = APosition;
        }
    }
}
