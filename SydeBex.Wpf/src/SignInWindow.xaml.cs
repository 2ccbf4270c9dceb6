using SydeBex.Wpf.View;
using SydeBex.Wpf.ViewModel;
using System.Windows;

namespace SydeBex.Wpf
{
    /// <summary>
    /// The start window: hosts the login panel until a user has signed in.
    /// </summary>
    public partial class SignInWindow : MBWindow
    {
        public SignInWindow()
        {
            InitializeComponent();
            VML.SignInWindow = this;
        }

        /// <summary>
        /// Shows the window that follows the sign-in and makes it the application's main window
        /// before this one closes, so closing the sign-in does not end the application.
        /// </summary>
        public void CloseAndStartNewWindow(Window window)
        {
            window.Show();
            Application.Current.MainWindow = window;
            Close();
        }
    }
}
