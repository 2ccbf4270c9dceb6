/*
 * A demo window whose button handlers change how the dgvProject grid sorts, filters and groups its
 * rows: a descending sort on RoomType, filter values on RoomType and Level that are then applied,
 * a filter reset, grouping by RoomType, and a grouping reset.
 */
using SydeBex.Wpf.View;
using SydeBex.Wpf.ViewModel.Filtering;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf
{
    public partial class MBDataGridDemo : MBWindow
    {
        public MBDataGridDemo()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Each click appends another SortDescription; nothing in this handler clears the
            // earlier ones.
            dgvProject.MBSortDescription.Add(new SortDescription("RoomType", ListSortDirection.Descending));
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Two values are given for RoomType and one for Level, and ApplyFilters runs once,
            // after all three are set.
            dgvProject.UpdateFilter("RoomType", "WC");
            dgvProject.UpdateFilter("RoomType", "Office");
            dgvProject.UpdateFilter("Level", "B");
            dgvProject.ApplyFilters();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            dgvProject.ClearFilter();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            // Each click appends another group description; button4 calls ClearGrouping to undo
            // grouping.
            dgvProject.MBGroupDescription.Add(new PropertyGroupDescription("RoomType"));
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            dgvProject.ClearGrouping();
        }

        private void dgvProject_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
    }
}
