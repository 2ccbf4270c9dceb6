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
    }
}
