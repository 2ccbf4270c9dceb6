using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.Extension
{
    public static class FrameworkElementExtensions
    {
        private const double ScrollZone = 20;

        /// <summary>
        /// Scrolls the element's ScrollViewer one line while a drag is within ScrollZone of its top
        /// or bottom edge. topOffset widens the top zone, for example past a column header.
        /// </summary>
        public static void ScrollOnDragging(this FrameworkElement element, DragEventArgs e, int topOffset)
        {
            var scrollViewer = element as ScrollViewer
                ?? WpfControls.MBDataGrid.Helpers.FindVisualChildren<ScrollViewer>(element).FirstOrDefault();
            if (scrollViewer == null)
            {
                return;
            }

            double y = e.GetPosition(element).Y;
            if (y < ScrollZone + topOffset)
            {
                scrollViewer.LineUp();
            }
            else if (y > element.ActualHeight - ScrollZone)
            {
                scrollViewer.LineDown();
            }
        }

        /// <summary>
        /// The window's top and left on screen; a maximized window reports the Top and Left it
        /// had before, so its screen's working area is used instead.
        /// </summary>
        public static double ActualTop(this Window window)
        {
            return window.WindowState == WindowState.Maximized ? ScreenArea(window).Top : window.Top;
        }

        public static double ActualLeft(this Window window)
        {
            return window.WindowState == WindowState.Maximized ? ScreenArea(window).Left : window.Left;
        }

        private static System.Drawing.Rectangle ScreenArea(Window window)
        {
            return System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(window).Handle).WorkingArea;
        }
    }
}
