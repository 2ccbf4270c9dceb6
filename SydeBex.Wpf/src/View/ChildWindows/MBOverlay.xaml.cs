/*
 * Covers a window with this overlay by copying its position and size and making it the owner,
 * taking the window at the top of the opened-windows collection or the active parent window when
 * that collection is empty; hiding moves ownership to the main window.
 */
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.ViewModel;
using System.Linq;
using System.Windows.Input;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for MBOverlay.xaml
    /// </summary>
    public partial class MBOverlay : MBWindow
    {
        public MBOverlay()
        {
            InitializeComponent();
        }

        public void Show()
        {
            // Peek reads the most recent window without removing it from the collection.
            var window = VML.OpenedWindows.Any() ? VML.OpenedWindows.Peek() : VML.ActiveParentWindow;
            this.Top  = window.ActualTop();
            this.Left = window.ActualLeft();
            this.Owner = window;
            this.Height = window.ActualHeight;
            this.Width = window.ActualWidth;
            base.Show();
        }

        public new void Hide()
        {
            // Ownership is reassigned before hiding, so the hidden overlay is no longer owned by
            // the window it covered.
            this.Owner = VML.MainWindow;
            base.Hide();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
