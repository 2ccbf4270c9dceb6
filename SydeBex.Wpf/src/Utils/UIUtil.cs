/*
 * WPF helpers for grids and overlays: they hit-test the mouse against a row during drag and drop,
 * get a generated row container, size an overlay to the active parent window, and keep a minimum
 * screen width for grid columns.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.ChildWindows;
using SydeBex.Wpf.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydeBex.Wpf.Utils
{
    public static class UIUtil
    {
        /// <summary>
        /// The position delegate is given the target itself, so the point and the descendant bounds
        /// use the same coordinate space. A null target returns false.
        /// </summary>
        public static bool IsTheMouseOnTargetRow(Visual target, GetDragDropPosition position)
        {
            if (target != null)
            {
                Rect posBounds = VisualTreeHelper.GetDescendantBounds(target);
                Point mousePos = position((IInputElement)target);
                return posBounds.Contains(mousePos);
            }
            return false;
        }
        public static DataGridRow GetDataGridRowItem(DataGrid grid, int index)
        {
            // Returns null while containers are still being generated. ContainerFromIndex also
            // gives null for a row that has no generated container.
            if (grid.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return grid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }
        public static MBOverlay InitOverlay()
        {
            return new MBOverlay()
            {
                Height = VML.ActiveParentWindow.ActualHeight,
                Width = VML.ActiveParentWindow.ActualWidth,
                ShowInTaskbar = false
            };
        }
        static int _minimumColumnWidth = 25;
        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 24.5 becomes 24 and is raised to 25, while 100.4
        /// becomes 100 and is kept.
        /// </summary>
        public static int GetColumnScreenWidth(DataGridColumn column)
        {
            int width = Convert.ToInt32(column.ActualWidth);

            if (width > _minimumColumnWidth)
            {
                return width;
            }
            else
            {
                return _minimumColumnWidth;
            }
        }
    }
}
