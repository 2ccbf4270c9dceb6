namespace SydeBex.Wpf.ViewModel
{
    using SydeBex.Wpf.Models;
    using Newtonsoft.Json;
    using System;
    using System.Configuration;
    using System.IO;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Responsible for storing the User Input Envionement variables for MBE3.
    /// </summary>
    public class EnvironmentViewModel : BaseViewModel
    {
        #region Private Variables

        private static readonly string ENV_FILENAME = "Environment.json";
        private static readonly string DEFAULT_SERVER_URL = "defaultServerUrl";
        private static readonly string APPCONFIG_FILENAME = "eng-apis.json";
        private static readonly string DEFAULT_SERVER_LIST = "ServerOptions";
        public static readonly string APPCONFIG_DIR_NAME = ConfigurationManager.AppSettings["AppConfigDirName"];
        /// <summary>
        /// Read once when the type is first used. If the ServerOptions app setting is missing,
        /// Split throws and the type initializer fails.
        /// </summary>
        private static readonly string[] _serverOptionsList = ConfigurationManager.AppSettings[DEFAULT_SERVER_LIST].Split(new char[] { ','});        
        #endregion

        #region Publics

        public static MbEnvironment MbEnvironment { get; set; }

        public static AppConfigs AppConfigs { get; set; }

        public bool IsManualSelectModeOn { get; set; } = true;

        private string _input_ServerUrl;

        private bool _input_IsSaveButtonEnabled;

        public string Input_ServerUrl
        {
            get
            {
                return _input_ServerUrl;
            }
            set
            {
                _input_ServerUrl = value;
                OnPropertyChanged("Input_ServerUrl");
            }
        }

        public bool Input_IsSaveButtonEnabled
        {
            get
            {
                return _input_IsSaveButtonEnabled;
            }
            set
            {
                _input_IsSaveButtonEnabled = value;
                OnPropertyChanged("Input_IsSaveButtonEnabled");
            }
        }

        private string _selectedServerOption;

        public string[] ServerOptionsList {
            get {
                return _serverOptionsList;
            } 
            set {
                // The setter ignores every value; the server list comes only from the application
                // configuration.
                return;
            } 
        }
        
        /// <summary>
        /// Updated event for SelectedServerOption Property.
        /// </summary>
        public string SelectedServerOption
        {
            get { return _selectedServerOption; }
            set
            {
                _selectedServerOption = value;
                OnPropertyChanged("SelectedServerOption");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor of EnvironmentViewModel inherits from the base view model. 
        /// </summary>
        public EnvironmentViewModel()
        {
        }

        #endregion

        /// <summary>
        /// This function will send a get request to server with the input server url.
        /// </summary>
        /// <param name="serverUrl">The server url</param>
        /// <returns></returns>
        private async Task<bool> LoadAppConfig(string serverUrl)
        {
            try
            {
                string uriString = "/static/" + APPCONFIG_FILENAME;
                Uri baseAddress = new Uri(serverUrl);
                Uri appConfigURI = new Uri(baseAddress, uriString);
                using (HttpClient client = new HttpClient())
                {
                    // .Result blocks the calling thread until the response arrives; only the body
                    // is read asynchronously.
                    HttpResponseMessage response = client.GetAsync(appConfigURI).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        AppConfigs result = await response.Content.ReadAsAsync<AppConfigs>();
                        if (result != null)
                        {
                            // AppConfigs is static, so a successful load replaces the
                            // configuration for every instance.
                            AppConfigs = result;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function will load the App config from a json string.
        /// Main use at Addin level for fetching AppConfig
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        private async Task<bool> LoadAppConfigFromStr(string jsonStr)
        {
            try
            {
                AppConfigs = JsonConvert.DeserializeObject<AppConfigs>(jsonStr);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Tries load the saved app config from server based on Last saved server url.
        /// </summary>
        /// <returns></returns>
        public async Task LoadSavedAppConfig()
        {
            await LoadAppConfig(MbEnvironment.ServerUrl);
        }

        /// <summary>
        /// Tries to load the app config from the given server url.
        /// </summary>
        /// <param name="serverUrl">The server url</param>
        /// <returns>Whether the app config was loaded</returns>
        public async Task<bool> TryAppConfig(string serverUrl)
        {
            return await LoadAppConfig(serverUrl);
        }

        /// <summary>
        /// Initialize EnvironmentJson which contains server url details.
        /// Tries to create Environment json if it is not exisiting.
        /// reads the enviorment json path
        /// </summary>
        public void LoadEnvironmentJson()
        {
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APPCONFIG_DIR_NAME);

            MbEnvironment defaultMbEnv = new MbEnvironment();
            defaultMbEnv.ServerUrl = ConfigurationManager.AppSettings.Get(DEFAULT_SERVER_URL);

            string jsonStr;
            // On first run the directory and a file holding the default server url are created, so
            // the read below always finds a file.
            if (!File.Exists(directory + "/" + ENV_FILENAME))
            {
                Directory.CreateDirectory(directory);
                File.Create(directory + "/" + ENV_FILENAME).Dispose();
                string json = JsonConvert.SerializeObject(defaultMbEnv, Formatting.Indented);
                File.WriteAllText(directory + "/" + ENV_FILENAME, json);
            }

            jsonStr = File.ReadAllText(directory + "/" + ENV_FILENAME);
            if (!string.IsNullOrEmpty(jsonStr))
            {
                MbEnvironment = JsonConvert.DeserializeObject<MbEnvironment>(jsonStr);

                // Previous versions wrote a default server url
                // pointing to the website domain instead of the api.
                // Replacing it with the configured default.
                if (MbEnvironment.ServerUrl.Contains(@"http://api.mitanor.no") ||
                    MbEnvironment.ServerUrl.Contains(@"https://api.mitanor.no"))
                {
                    MbEnvironment.ServerUrl = defaultMbEnv.ServerUrl;
                    // The corrected url is written back so the replacement happens only once.
                    this.SaveEnvironmentJson(defaultMbEnv.ServerUrl);
                }
            }
            else
                MbEnvironment = defaultMbEnv;

            // This call is not awaited. LoadEnvironmentJson returns before AppConfigs is loaded,
            // and exceptions from the request are not seen here.
            LoadSavedAppConfig();
        }

        /// <summary>
        /// Save the server url deatils to the Environment json.
        /// </summary>
        /// <param name="serverUrl">Server url to save as mitanor server</param>
        public void SaveEnvironmentJson(string serverUrl)
        {

            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APPCONFIG_DIR_NAME);
            MbEnvironment newMbEnv = new MbEnvironment();
            newMbEnv.ServerUrl = serverUrl;
            // Unlike LoadEnvironmentJson, this does not create the directory, so it throws if the
            // directory is missing.
            if (!File.Exists(directory + "/" + ENV_FILENAME))
            {
                File.Create(directory + "/" + ENV_FILENAME).Dispose();
            }
            string json = JsonConvert.SerializeObject(newMbEnv, Formatting.Indented);
            File.WriteAllText(directory + "/" + ENV_FILENAME, json);
            MbEnvironment = newMbEnv;
        }


    }
}
