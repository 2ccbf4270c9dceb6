using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Title bar of the borderless main window: the window title and the caption buttons, which
    /// send the system window commands the main window binds.
    /// </summary>
    public partial class MainWindowTemplate : UserControl
    {
        /// <summary>
        /// Raised on every left button press on the bar, before the window's own handlers.
        /// </summary>
        public event MouseButtonEventHandler mouseButtonDown;

        public MainWindowTemplate()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            mouseButtonDown?.Invoke(this, e);
        }
    }
}
