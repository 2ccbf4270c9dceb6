using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Title bar of a child window, showing the window title.
    /// </summary>
    public partial class ChildWindowTemplate : UserControl
    {
        /// <summary>
        /// Raised on every left button press on the bar.
        /// </summary>
        public event MouseButtonEventHandler mouseButtonDown;

        public ChildWindowTemplate()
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
