/*
 * Starts and stops the WPF application and keeps user settings in step between the application's
 * Settings store and the JSON-backed user settings. On startup it loads the environment, builds
 * the AutoMapper mapper into VML, restores the user name and picks the UI culture from the stored
 * language code. On exit it copies the logged-in user's email back, saves both settings stores,
 * records a project close when needed and flushes telemetry. Unhandled dispatcher exceptions are
 * sent to telemetry as they occur.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.ViewModel;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace SydeBex.Wpf {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {

        private Logger _logger = new Logger(typeof(App).ToString());

        public App()
        {
            // Subscribing in the constructor covers exceptions raised from startup onward.
            Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            // Handled is not set, so the exception keeps its default WPF handling after being
            // tracked.
            Telemetry.TrackException(args.Exception);
        }

        private void Application_Startup(object sender, StartupEventArgs e) {
            //This is not to be removed, it is used to load the environment.json file
            new EnvironmentViewModel().LoadEnvironmentJson();

            //This is used to load values in VML
            new VML();
            
           var config = new AutoMapper.MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new AutoMapping());
            });

            // Throws on an invalid mapping profile, which stops startup before VML.Mapper is
            // assigned.
            config.AssertConfigurationIsValid();
            VML.Mapper = config.CreateMapper();

            // The language is read before LoadUserSettingsByJSON runs on the next line.
            string userLanguage = VML.UserSettingsViewModel.GetUserLanguage();

            VML.UserSettingsViewModel.LoadUserSettingsByJSON();

            // The JSON user name only fills an empty Settings value and never overwrites an
            // existing one.
            if (SydeBex.Wpf.Properties.Settings.Default.UserName == null || SydeBex.Wpf.Properties.Settings.Default.UserName == "") {
                if (VML.UserSettingsViewModel.UserSettings.UserName != null) {
                    SydeBex.Wpf.Properties.Settings.Default.UserName = VML.UserSettingsViewModel.UserSettings.UserName;
                }
            }

            // nb-NO is the default; codes "2", "3" and "4" switch it, and any other code keeps
            // nb-NO.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("nb-NO");

            if (userLanguage.Equals("2")) {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("sv-SE");
            }
            else if (userLanguage.Equals("3")) {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            }
            else if (userLanguage == "4") {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("da-DK");
            }
            _logger.InfoMethodExecutionComplete(nameof(Application_Startup));

            //For disabling logging of binding error
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
        }

        private void Application_Exit(object sender, ExitEventArgs e) {

            // With no logged-in user, the previously stored user name is kept as it is.
            if (VML.UserViewModel.LoggedInUser != null) {
                SydeBex.Wpf.Properties.Settings.Default.UserName = VML.UserViewModel.LoggedInUser.Email;
                VML.UserSettingsViewModel.UserSettings.UserName = SydeBex.Wpf.Properties.Settings.Default.UserName;
            }

            VML.UserSettingsViewModel.SetUserSettings();
            SydeBex.Wpf.Properties.Settings.Default.Save();

            // The JSON file is skipped once the settings view model reports it as deleted.
            if (!VML.UserSettingsViewModel.IsSettingsJsonDeleted) {
                SaveToSettingsJson();
            }

            LogProjectClose();

            _logger.InfoMethodExecutionComplete(nameof(Application_Exit));
            
            // Runs last so records logged earlier during exit are included in the flush.
            Telemetry.Flush();
        }

        private void SaveToSettingsJson() {
            try {
                // Any exception, such as a missing MitaNor folder, is swallowed and the file is
                // left unwritten.
                string settingsFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MitaNor");
                // base64String is cleared on the shared settings object before it is serialized.
                VML.UserSettingsViewModel.UserSettings.base64String = String.Empty;
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(VML.UserSettingsViewModel.UserSettings, Newtonsoft.Json.Formatting.Indented);
                System.IO.File.WriteAllText(settingsFolder + "/AppSettings.json", json);
            }
            catch (Exception) { }
        }

        private void LogProjectClose() {
            if (VML.NavigationViewModel.CurrentPage != BreadCrumbEnum.ProjectPage) {
                 // Blocks the exit handler until the async record has completed.
                 System.Threading.Tasks.Task.Run(async () => await VML.ProjectViewModel.AddProjectClosedRecord()).GetAwaiter().GetResult();
            }
        }
    }
}
