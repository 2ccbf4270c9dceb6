/*
 * Header control whose icon button opens the user settings child window as a modal dialog owned by
 * the main window, blocking it until the dialog closes.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.View.ChildWindows;
using SydeBex.Wpf.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.MBUserControls
{
    /// <summary>
    /// Interaction logic for UserSettingHeader.xaml
    /// </summary>
    public partial class UserSettingHeader : UserControl
    {
        public UserSettingHeader()
        {
            InitializeComponent();
        }
         
        private void MBFontAwsome_Click(object sender, RoutedEventArgs e)
        {
            new UserSettingsChildWindow().ShowDialog(VML.MainWindow);
        }
    }
}
