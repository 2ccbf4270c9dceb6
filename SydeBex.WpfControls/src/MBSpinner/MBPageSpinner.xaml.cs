using System.Windows.Controls;

namespace SydeBex.WpfControls.MBSpinner
{
    /// <summary>
    /// A ring that turns for as long as it is shown, to tell that a page is busy.
    /// </summary>
    public partial class MBPageSpinner : UserControl
    {
        public MBPageSpinner()
        {
            InitializeComponent();
        }
    }
}
