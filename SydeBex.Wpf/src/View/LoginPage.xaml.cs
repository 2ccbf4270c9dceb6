using System.Windows.Controls;
using System.Windows;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Interaction logic for LoginPage.xaml
    /// </summary>
    public partial class LoginPage : UserControl
    {


        /// <summary>
        /// Builds the empty Grid layout from LoginPage.xaml; holds no sign-in logic itself.
        /// </summary>
        public LoginPage()
        {
            // Must run first so the XAML-declared elements exist before use.
            this.InitializeComponent();
        }


    }
}
