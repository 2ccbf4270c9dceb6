/*
 * Modal popup that raises RoleSelect when its select button is clicked and then closes. It is
 * shown as a dialog over the parent window passed at construction.
 */
using log4net;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.ChildWindows;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts.Popups
{
    /// <summary>
    /// Interaction logic for UserRolePopup.xaml
    /// </summary>
    public partial class UserRolePopup : MBWindow
    {
        /// <summary>
        /// Carries no arguments, so subscribers must read the chosen role from their own state.
        /// </summary>
        public event Action RoleSelect;

        public MBWindow ParentWindow { get; }

        private readonly UserControl _parent;
        public UserRolePopup(UserControl parent, MBWindow parentWindow)
        {
            _parent = parent;
            ParentWindow = parentWindow;
            InitializeComponent();
        }


        private async void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            // Handlers run before Close, while the popup is still open; with no subscribers the
            // null-conditional call does nothing.
            RoleSelect?.Invoke();
            this.Close();
        }

        public void ShowInTheCentreOfTheControl(UserControl control)
        {
            this.ShowDialog(ParentWindow);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
