/*
 * Lets the signed-in user edit their name, language, three load flags and the company logo, then
 * save them one section at a time, all at once with Save all, or with Ctrl+S. On opening, it finds
 * the user's company, snapshots the user and the load flags as originals, and shows any stored
 * logo. The state lives in view models reached through the static VML import and is shared with
 * the rest of the app. Saves set IsSaving before closing so Window_Closing keeps the edits, while
 * any other close calls ResetWindowChanges to roll them back.
 */
using Microsoft.Win32;
using SydeBex.Wpf.Logging;
using static SydeBex.Wpf.ViewModel.VML;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Drawing;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for UserSettingsChildWindow.xaml
    /// </summary>
    public partial class UserSettingsChildWindow : MBWindow
    {
        private readonly Logger logger;
        /// <summary>
        /// Upper bounds in pixels for an uploaded logo. BtnAddLogo_SafeClick rejects an image wider
        /// than 178 or taller than 65, so a 200 by 50 image fails on width while a 178 by 65 image
        /// passes.
        /// </summary>
        public int ExpectedWidth = 178;
        public int ExpectedHeight = 65;
        /// <summary>
        /// The steps must run in this order because SetCompanyLogo reads the company that
        /// GetUserCompany stores. If no company is found, SetCompanyLogo dereferences null. That
        /// exception, like any other here, is only logged along with the current settings, and the
        /// window is still constructed.
        /// </summary>
        public UserSettingsChildWindow()
        {
            logger = new Logger(GetType().ToString());
            try
            {
                InitializeComponent();
                CompaniesViewModel.GetUserCompany(UserViewModel.LoggedInUser);
                TrackSettingsChanges();
                SetCompanyLogo();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Info(UserSettingsViewModel.UserSettings.ToString());
            }
        }

        /// <summary>
        /// Takes a deep copy of the logged-in user through a JSON round trip, so later edits to
        /// LoggedInUser do not change the snapshot that Save all compares the name and language
        /// against.
        /// </summary>
        private void TrackSettingsChanges()
        {
            // The flag lives on a shared view model and stays true after a save, so it is cleared
            // at open; otherwise Window_Closing would not reset this window's unsaved edits.
            UserSettingsViewModel.IsSaving = false;
            UserSettingsViewModel.OriginalLoggedInUser = JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(UserViewModel.LoggedInUser));
            TrackLoadFlags();
        }

        /// <summary>
        /// The load flags as they stand become the originals that Window_Closing restores.
        /// </summary>
        private static void TrackLoadFlags()
        {
            UserSettingsViewModel.OriginalUserSettings.LoadScreens = UserSettingsViewModel.UserSettings.LoadScreens;
            UserSettingsViewModel.OriginalUserSettings.LoadFilters = UserSettingsViewModel.UserSettings.LoadFilters;
            UserSettingsViewModel.OriginalUserSettings.LoadSortings = UserSettingsViewModel.UserSettings.LoadSortings;
        }

        /// <summary>
        /// A message is shown for every click: the invalid-name message when the text box is empty,
        /// with no server call, and otherwise the message that SaveInfo returns.
        /// </summary>
        private async void SaveUserInfo_Click(object sender, RoutedEventArgs e)
        {
            var userInfoSaveMessageHeader = AppStrings.UserSettingsUserInformation;
            var userInfoSaveMessageContent = AppStrings.UserSettingsUserInformationSuccess;

            if (string.IsNullOrEmpty(UserNameText.Text))
            {
                userInfoSaveMessageContent = AppStrings.UserSettingsInvalidUserName;
            }
            else
            {
                userInfoSaveMessageContent = await SaveInfo(userInfoSaveMessageContent);
            }
            MessageBox.Show(userInfoSaveMessageContent, userInfoSaveMessageHeader, MessageBoxButton.OK);
        }

        /// <summary>
        /// Saves the name without a message box; returns false for an empty name or a failed server
        /// update.
        /// </summary>
        private async Task<bool> SaveUserInfomations()
        {
            // The key pairs the type name with the caller's name, so Add and Remove refer to the
            // same spinner entry; it is removed on both return paths.
            var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering);
            var userInfoSaveMessageContent = AppStrings.UserSettingsUserInformationSuccess;
            var username = UserNameText.Text;
            if (string.IsNullOrEmpty(username))
            {
                LoaderViewModel.Remove(loaderKey);
                return false;
            }
            userInfoSaveMessageContent = await SaveInfo(userInfoSaveMessageContent);
            LoaderViewModel.Remove(loaderKey);
            // SaveInfo returns one of two message strings, so success is detected by comparing the
            // result with the success string.
            return userInfoSaveMessageContent == AppStrings.UserSettingsUserInformationSuccess;
        }

        /// <summary>
        /// The incoming value is replaced on both branches, so the result depends only on
        /// UpdateUser: the success string when it returns true, and the save-error string
        /// otherwise.
        /// </summary>
        private static async Task<string> SaveInfo(string userInfoSaveMessageContent)
        {
            if (await UserSettingsViewModel.UpdateUser())
            {
                userInfoSaveMessageContent = AppStrings.UserSettingsUserInformationSuccess;
            }
            else
            {
                userInfoSaveMessageContent = AppStrings.UserSettingsUserInformationSaveError;
            }

            return userInfoSaveMessageContent;
        }

        private void SaveUserSettings_Click(object sender, RoutedEventArgs e)
        {
            if (SaveUserSettins())
            {
                MessageBox.Show(AppStrings.UserSettingsContent, AppStrings.UserSettingMessageHeader, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Any exception from SaveUserSettings turns into false. The current load flags become the
        /// new originals only after a save that did not throw, so Window_Closing and Save all then
        /// compare against what was saved.
        /// </summary>
        private bool SaveUserSettins()
        {
            try
            {
                UserSettingsViewModel.SaveUserSettings();
                TrackLoadFlags();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task<bool> SaveCompanySettings()
        {
            try
            {
                // UpdateCompany returns null after a non-success response, so a non-null result
                // counts as saved.
                return await CompaniesViewModel.UpdateCompany() != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private void CountryDropDown_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The language id is the zero-based list position plus one, stored as text: the first
            // entry gives "1", the third gives "3", and no selection (index -1) gives "0".
            UserViewModel.LoggedInUser.LanguageId = (((System.Windows.Controls.ComboBox)sender).SelectedIndex + 1).ToString();
        }

        private async void SaveLanguageSettings_Click(object sender, RoutedEventArgs e)
        {
            var userInfoSaveMessageHeader = AppStrings.UserSettingsUserInformation;
            // SaveLngSettings returns null when the save throws, and in that case no message is
            // shown.
            string userInfoSaveMessageContent = await SaveLngSettings();
            if (userInfoSaveMessageContent != null)
            {
                MessageBox.Show(userInfoSaveMessageContent, userInfoSaveMessageHeader, MessageBoxButton.OK);
            }
        }

        private async Task<string> SaveLngSettings()
        {
            try
            {
                // Uses the same SaveInfo path as the user name; a null result means an exception
                // was thrown, not that the update failed.
                return await SaveInfo(AppStrings.UserSettingsUserInformationSuccess);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Ctrl+S runs each save whose button is enabled, then closes the window; as in "Save all",
        /// a failed save is shown and the window stays open. It is ignored while the spinner shows,
        /// so a second save cannot start during one in progress. As in "Save all", IsSaving is set
        /// first so Window_Closing does not reset the edits.
        /// </summary>
        private async void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(!LoaderViewModel.ShowSpinner)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (e.Key == Key.S)
                    {
                        UserSettingsViewModel.IsSaving = true;
                        // Starts true and is AND-ed with each result, so one failure makes the
                        // total false while the remaining enabled saves still run.
                        bool isSaved = true;
                        if (SaveUserInfo.IsEnabled)
                        {
                            isSaved &= await SaveUserInfomations();
                        }
                        if (SaveUserSettings.IsEnabled)
                        {
                            isSaved &= SaveUserSettins();
                        }
                        if (SaveLangaugeSettings.IsEnabled)
                        {
                            // A null result from a thrown exception does not equal the success
                            // string, so it counts as a failure.
                            isSaved &= await SaveLngSettings() == AppStrings.UserSettingsUserInformationSuccess;
                        }
                        CloseIfSaved(isSaved);
                    }
                }
            }
        }

        /// <summary>
        /// Only the parts that differ from the snapshot are saved: the three load flags, the name,
        /// the language and the logo. IsSaving is set first so Window_Closing does not reset the
        /// edits. A failed save is shown and the window stays open.
        /// </summary>
        private async void BtnSaveAll_SafeClick(object sender, RoutedEventArgs e)
        {
            var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            // The spinner covers the whole sequence, which also makes Ctrl+S ignored meanwhile. It
            // is removed before CloseIfSaved, so it is gone by the time an error message box
            // appears.
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.UserSettingsSaveIn);
            UserSettingsViewModel.IsSaving = true;
            var originalSettings = UserSettingsViewModel.OriginalUserSettings;
            var currentSettings = UserSettingsViewModel.UserSettings;
            bool isSaved = true;
            // Each flag is compared with the originals that TrackLoadFlags stored; if none
            // differs, the settings save is skipped.
            if (originalSettings.LoadScreens != currentSettings.LoadScreens ||
                originalSettings.LoadFilters != currentSettings.LoadFilters ||
                originalSettings.LoadSortings != currentSettings.LoadSortings)
            {
                isSaved &= SaveUserSettins();
            }
            // The name and language are compared with the JSON snapshot taken when the window
            // opened.
            if(UserViewModel.LoggedInUser.Name != UserSettingsViewModel.OriginalLoggedInUser.Name)
            {
                isSaved &= await SaveUserInfomations();
            }
            if(UserViewModel.LoggedInUser.LanguageId != UserSettingsViewModel.OriginalLoggedInUser.LanguageId)
            {
                isSaved &= await SaveLngSettings() == AppStrings.UserSettingsUserInformationSuccess;
            }
            if (originalSettings.base64String != currentSettings.base64String)
            {
                // The new logo must be copied into the company first, because UpdateCompany sends
                // userCompany as the request body.
                CompaniesViewModel.userCompany.CompanyLogo = UserSettingsViewModel.UserSettings.base64String;
                isSaved &= await SaveCompanySettings();
            }

            LoaderViewModel.Remove(loaderKey);
            CloseIfSaved(isSaved);
        }

        /// <summary>
        /// Closes after a full save. After a failed one the user is told and the window stays open;
        /// IsSaving is cleared so closing it later rolls back the unsaved edits.
        /// </summary>
        private void CloseIfSaved(bool isSaved)
        {
            if (!isSaved)
            {
                UserSettingsViewModel.IsSaving = false;
                MessageBox.Show(AppStrings.UpdateError, AppStrings.Error, MessageBoxButton.OK);
                return;
            }
            // Close raises Window_Closing, which sees IsSaving still true and keeps the edits.
            Close();
        }

        /// <summary>
        /// Only .png files are offered. An image over the expected size is rejected with a message
        /// and nothing changes. Otherwise the file is stored as a Base64 string in the current
        /// settings and shown in the preview, and Save all uploads it when it differs from the
        /// original.
        /// </summary>
        private async void BtnAddLogo_SafeClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Image files (*.png) | *.png" };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.AddCompanyLogo);
            var img = Image.FromFile(dialog.FileName);
            if (img.Width > ExpectedWidth || img.Height > ExpectedHeight)
            {
                MessageBox.Show(AppStrings.LogoUploadingError, AppStrings.Error, MessageBoxButton.OK);
            }
            else
            {
                using (MemoryStream m = new MemoryStream())
                {
                    // The image is re-encoded in its own format, so a file picked through the .png
                    // filter is stored as PNG bytes.
                    img.Save(m, img.RawFormat);
                    byte[] imageBytes = m.ToArray();

                    // Convert byte[] to Base64 String
                    var base64String = Convert.ToBase64String(imageBytes);
                    UserSettingsViewModel.UserSettings.base64String = base64String;
                    imgPhoto.Source = new BitmapImage(new Uri(dialog.FileName));
                }
            }
            LoaderViewModel.Remove(loaderKey);
        }
        /// <summary>
        /// Decodes the stored Base64 logo into the preview and records it as the original, so Save
        /// all uploads only a logo that differs from it. An empty or whitespace logo leaves both
        /// the preview and the original unchanged.
        /// </summary>
        private void SetCompanyLogo()
        {
            if (!string.IsNullOrWhiteSpace(CompaniesViewModel.userCompany.CompanyLogo))
            {
                UserSettingsViewModel.OriginalUserSettings.base64String = CompaniesViewModel.userCompany.CompanyLogo;
                var imageBytes = Convert.FromBase64String(UserSettingsViewModel.OriginalUserSettings.base64String);
                var imageBitMap = new BitmapImage();
                imageBitMap.BeginInit();
                imageBitMap.StreamSource = new MemoryStream(imageBytes);
                imageBitMap.EndInit();
                imgPhoto.Source = imageBitMap;
            }
        }

        /// <summary>
        /// A close that follows a save keeps the edits; any other close rolls them back through
        /// ResetWindowChanges.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(!UserSettingsViewModel.IsSaving)
            {
                UserSettingsViewModel.ResetWindowChanges();
            }
        }
    }
}
