using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Lists the keyboard shortcuts of the main window with their descriptions.
    /// </summary>
    public partial class ShortcutsChildWindow : MBWindow
    {
        public ShortcutsChildWindow()
        {
            InitializeComponent();
            ShortcutsGrid.ItemsSource = new Shortcuts().getShortcuts();
        }
    }
}
