/*
 * Login screen control that plays a two-step release animation, prefills the saved user name and
 * starts a client version check as soon as it is constructed. If the version check fails, the user
 * must either download and run the setup, or the application closes, so an outdated client never
 * reaches the login form. Login_Click checks that both fields are non-blank and then calls LogIn,
 * which on success replaces the sign-in window with a new MainWindow and loads its content. Other
 * handlers reset the password, reset the settings and choose the server.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View;
using SydeBex.Wpf.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace SydeBex.Wpf.MBUserControls
{
    public partial class LoginScreenPanel : BaseUserControl, INotifyPropertyChanged
    {
        #region Private Variables

        /// <summary>
        /// Backing fields for the validation flags. The constructor sets both to true, so no field
        /// is flagged as missing before the first login attempt.
        /// </summary>
        private bool _usernameAvailable;
        private bool _passwordAvailable;

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Login_Click sets this to whether the user name box holds non-blank text. The change
        /// notification lets bindings in the view react to it.
        /// </summary>
        public bool UserNameAvailable
        {
            get { return _usernameAvailable; }
            set
            {
                _usernameAvailable = value;
                OnPropertyChanged("UserNameAvailable");
            }
        }

        public bool PasswordAvailable
        {
            get { return _passwordAvailable; }
            set
            {
                _passwordAvailable = value;
                OnPropertyChanged("PasswordAvailable");
            }
        }

        /// <summary>
        /// Static, so every instance shares it. DownloadCompleted sets it to true and the
        /// WebException handler sets it to false. DownloadMBESetupAndInstall reads it after the
        /// await to decide whether to launch the setup.
        /// </summary>
        public static bool setupDownloaded = false;

        #endregion

        #region Constructors

        public LoginScreenPanel()
        {
            InitializeComponent();
            Logger.PageView("Login Page Loaded");
            // "ReleaseLoad" runs first. Its Completed handler starts "ReleaseLoaded" and fills in
            // the release text, so the two animations play one after the other.
            Storyboard sb = this.FindResource("ReleaseLoad") as Storyboard;
            sb.Completed += Sb_Completed;
            sb.Begin();
            txtUserName.Text = Properties.Settings.Default.UserName;
            // This call is not awaited because the method is async void. The constructor returns
            // while the check continues, so a version dialog can appear after the panel is already
            // showing.
            ApplicationReleaseVersion();
            UserNameAvailable = true;
            PasswordAvailable = true;
        }

        #endregion

        #region events

        private void Sb_Completed(object sender, EventArgs e)
        {
            Storyboard sb = this.FindResource("ReleaseLoaded") as Storyboard;
            sb.Begin();
            lblRelease.Text = AppStrings.ReleaseInformation;
        }

        /// <summary>
        /// GetClientVersion runs before the release information is fetched, and a false result from
        /// GetVersion means an update is required. Yes starts the download-and-install path. No
        /// shows a notice and shuts the application down once it is acknowledged.
        /// </summary>
        private async void ApplicationReleaseVersion()
        {
            VML.ReleaseInformationViewModel.GetClientVersion();
            await VML.ReleaseInformationViewModel.GetReleaseInformation();
            if (!await VML.ReleaseInformationViewModel.GetVersion())
            {
                MessageBoxResult messageBoxResult = MessageBox.Show(string.Format(AppStrings.ApplicationVersionMessage, new object[] { VML.ReleaseInformationViewModel.ClientVersion.ToString(), VML.ReleaseInformationViewModel.ApplicationVersion }), AppStrings.UpdateApplicationMessage, MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    DownloadMBESetupAndInstall();
                }
                else if (messageBoxResult == MessageBoxResult.No && MessageBox.Show(AppStrings.ApplicationForceClose, string.Empty, MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    App.Current.Shutdown();
                }
            }
        }
        private async void DownloadMBESetupAndInstall()
        {
            // The key combines the type name and the caller name, so the same key later removes
            // exactly this loader entry.
            string loaderKey = GetType().Name + "_" + Helpers.CommonHelper.GetCallerName();
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.DownloadMBESetup, ActivitySeverity.High, renderOverlayImmediately: false, 0);
            string appDataDirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Any file left at this path from an earlier run is deleted first, so the download
            // writes a fresh copy.
            string filePath = System.IO.Path.Combine(appDataDirPath, EnvironmentViewModel.APPCONFIG_DIR_NAME, "MitanorEngineering.exe");

            //To delete already exist file
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            WebClient wc = new WebClient();
            wc.DownloadFileCompleted += DownloadCompleted;
            wc.DownloadProgressChanged += ProgressChanged;
            // A WebException marks the download as failed instead of propagating, and the client
            // is disposed either way.
            try
            {
                await wc.DownloadFileTaskAsync(new Uri(EnvironmentViewModel.AppConfigs.AppDownloadURL), filePath);
            }
            catch (WebException)
            {
                setupDownloaded = false;
            }
            finally
            {
                wc.Dispose();
            }
            // Both branches end by removing the loader overlay and shutting the application down,
            // so the program never continues once this path starts.
            if (setupDownloaded)
            {
                Process.Start(filePath);
            }
            else
            {
                MessageBox.Show("Error in setup downloading!");
            }

            VML.LoaderViewModel.Remove(loaderKey);
            App.Current.Shutdown();
        }
        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            setupDownloaded = true;
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // For example, at 42 percent the overlay shows the download message followed by " -
            // 42%".
            VML.LoaderViewModel.OverlayMessage = AppStrings.DownloadMBESetup + " - " + e.ProgressPercentage.ToString() + "%";
        }

        /// <summary>
        /// The button stays disabled while an attempt runs. It is re-enabled only when validation
        /// fails or LogIn returns false; after a successful login the window is replaced.
        /// </summary>
        private async void Login_Click(object sender, RoutedEventArgs e)
        {
            Login.IsEnabled = false;
            UserNameAvailable = HasValue(txtUserName.Text);
            PasswordAvailable = HasValue(txtPassword.Password);

            if (UserNameAvailable && PasswordAvailable)
            {
                if (!await LogIn())
                {
                    Login.IsEnabled = true;
                }
            }
            else
            {
                Login.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns true only for text with at least one non-whitespace character, so null, "" and "
        /// " all give false.
        /// </summary>
        private bool HasValue(string text)
        {
            return !(text == null || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim()));
        }

        /// <summary>
        /// On success the sign-in window is closed and a new MainWindow started before the system
        /// code details and application content load. On failure only the password box is cleared,
        /// and the user name is kept.
        /// </summary>
        private async Task<bool> LogIn()
        {
            Login.IsEnabled = false;

            string username = txtUserName.Text;
            string password = txtPassword.Password;
            bool isLoggedIn = await VML.UserViewModel.LogIn(username, password);
            if (isLoggedIn)
            {
                Logger.Info("Logged in as " + username, "LogIn");
                VML.SignInWindow.CloseAndStartNewWindow(new MainWindow());
                await VML.ProjectCodeViewModel.GetSystemCodeDetails();
                await VML.MainWindow.LoadApplicationContent();
            }
            else
            {
                Logger.Info("Login failure.", "LogIn");
                txtPassword.Password = string.Empty;
            }

            return isLoggedIn;
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given; the setters above
        /// pass the name explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Focus goes to the password box because the constructor usually prefills the user name
        /// from settings.
        /// </summary>
        private void BaseUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtPassword.Focus();
        }

        /// <summary>
        /// Opens the configured password-reset URL through the shell's default handler.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            Process.Start(EnvironmentViewModel.AppConfigs.PasswordResetWebUrl);
        }

        /// <summary>
        /// After confirmation, deletes the user settings JSON, records that it was deleted and
        /// closes the sign-in window.
        /// </summary>
        private void ApplicationVersion_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to reset your settings?", "Reset settings", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                VML.UserSettingsViewModel.DeleteUserSettingsJson();
                VML.UserSettingsViewModel.IsSettingsJsonDeleted = true;
                VML.SignInWindow.Close();
            }
        }

        /// <summary>
        /// Shown modally, with the sign-in window as its owner.
        /// </summary>
        private void ChangeServerButton_Click(object sender, RoutedEventArgs e)
        {
            new View.ChildWindows.ServerSelectChildWindow().ShowDialog(ViewModel.VML.SignInWindow);
        }
    }
}
