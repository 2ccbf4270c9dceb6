using System.Windows.Controls;

namespace SydeBex.WpfControls.MBFlyoutDataGrid
{
    /// <summary>
    /// A read-only list for flyouts in which several rows can be selected at once.
    /// </summary>
    public partial class MBFlyoutDataGrid : DataGrid
    {
        public MBFlyoutDataGrid()
        {
            InitializeComponent();
        }
    }
}
