/*
 * Window for choosing the application's server URL, backed by the shared
 * EnvironmentViewModelInstance. The first entry of ServerOptionsList acts as the manual-entry
 * option: choosing another entry copies it into Input_ServerUrl, and typing in the text box
 * returns the grid to the first entry. Any text edit disables Save, and only a successful Test
 * enables it again, so a URL must be tested after its last edit before it can be saved. Saving
 * writes the URL, reloads the configuration, tells the user and restarts the application.
 */
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls;
using System.Linq;
using System.Windows;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for ServerSelectChildWindow.xaml
    /// </summary>
    public partial class ServerSelectChildWindow : MBWindow
    {
        public ServerSelectChildWindow()
        {
            InitializeComponent();
            Title = AppStrings.ServerSelect_WindowTitle;
            // Preselects the option that matches the current server URL, else the first option;
            // with an empty list this is null.
            EnvironmentViewModelInstance.SelectedServerOption =
              EnvironmentViewModelInstance.ServerOptionsList.FirstOrDefault(x => x == EnvironmentViewModel.MbEnvironment.ServerUrl)
              ?? EnvironmentViewModelInstance.ServerOptionsList.FirstOrDefault();
        }

        private async void SaveServerButton_SafeClick(object sender, RoutedEventArgs e)
        {
            // The configuration is written first and then reloaded from what was saved.
            EnvironmentViewModelInstance.SaveEnvironmentJson(EnvironmentViewModelInstance.Input_ServerUrl);
            await EnvironmentViewModelInstance.LoadSavedAppConfig();
            MessageBox.Show(
                AppStrings.ServerSelect_SuccessRestartMsgBody, 
                AppStrings.ServerSelect_SuccessRestartMsgTitle,
                MessageBoxButton.OK
                );
            RestartApp();
        }

        private static void RestartApp()
        {
            // WPF shutdown is requested and then the Windows Forms Restart starts a new instance,
            // so the new server URL takes effect on the next start.
            Application.Current.Shutdown();
            System.Windows.Forms.Application.Restart();
        }

        private async void TestServerButton_SafeClick(object sender, RoutedEventArgs e)
        {
            // The test result alone decides whether Save becomes enabled.
            var isValidTest = await EnvironmentViewModelInstance.TryAppConfig(EnvironmentViewModelInstance.Input_ServerUrl);
            EnvironmentViewModelInstance.Input_IsSaveButtonEnabled = isValidTest;
            if(!isValidTest)
            {
                MessageBox.Show(
                AppStrings.ServerSelect_CorruptOrIncompatibleServerErrorMsgBody,
                AppStrings.ServerSelect_CorruptOrIncompatibleServerErrorMsgTitle,
                MessageBoxButton.OK
                );
            }
        }

        private void ServerOptionsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Any option other than the first is taken as the URL directly.
            if (EnvironmentViewModelInstance.SelectedServerOption != 
                EnvironmentViewModelInstance.ServerOptionsList.FirstOrDefault())
            {
                EnvironmentViewModelInstance.Input_ServerUrl = EnvironmentViewModelInstance.SelectedServerOption;
                return;
            }
            else if (EnvironmentViewModelInstance.IsManualSelectModeOn)
            {
                // Selecting the first option while manual mode is on resets the input to the
                // current server URL.
                EnvironmentViewModelInstance.Input_ServerUrl = EnvironmentViewModel.MbEnvironment.ServerUrl;
            }else
            {
                // Otherwise, the first selection of the manual option only switches manual mode on
                // and leaves the input as it is.
                EnvironmentViewModelInstance.IsManualSelectModeOn = true;
            }
        }

        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Every edit invalidates the last test, so Save stays disabled until Test passes
            // again.
            EnvironmentViewModelInstance.Input_IsSaveButtonEnabled = false;
            var updatedValue = ((System.Windows.Controls.TextBox)sender).Text;
            // Text that differs from the selected option counts as manual entry, so the grid goes
            // back to the first option with manual mode off.
            if (updatedValue != EnvironmentViewModelInstance.SelectedServerOption)
            {
                EnvironmentViewModelInstance.IsManualSelectModeOn = false;
                EnvironmentViewModelInstance.SelectedServerOption =
                  EnvironmentViewModelInstance.ServerOptionsList.FirstOrDefault();
            }
        }
    }
}
