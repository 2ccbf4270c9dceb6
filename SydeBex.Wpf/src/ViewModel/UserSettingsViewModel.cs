/*
 * Holds the user's preferences and the saved view state for each project. Settings are loaded from
 * a JSON file under the roaming application-data folder, and ApplyProjectSettings restores the
 * saved screen, filters and sort order for the current project. SetUserSettings captures that
 * state back into application settings. ApplyProjectSettings must run first, because it creates
 * CurrentProjectSettings. The class also holds password input and the highlight choice, and it
 * sends the logged-in user to the server.
 */
using AutoMapper;
using log4net;
using GalroVik.API.Dto.User;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.ViewModel.Filtering;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using WForms = System.Windows.Forms;
using System.Windows;

namespace SydeBex.Wpf.ViewModel
{
	public class UserSettingsViewModel : BaseViewModel
	{
		private string _currentPassword;
		private string _newPassword;
		private string _confirmPassword;
		public bool IsSaving;

		public ProjectSettings CurrentProjectSettings { get; set; }
		public UserSettings UserSettings { get; set; }
		public UserSettings OriginalUserSettings { get; set; }
		public User OriginalLoggedInUser { get; set; }
		/// <summary>
		/// The password properties store input without raising PropertyChanged, so the view is not
		/// told when code resets them.
		/// </summary>
		public string CurrentPassword
		{
			get
			{
				return _currentPassword;
			}
			set
			{
				if (value != _currentPassword)
				{
					_currentPassword = value;
				}
			}
		}
		public string NewPassword
		{
			get
			{
				return _newPassword;
			}
			set
			{
				if (value != _newPassword)
				{
					_newPassword = value;
				}
			}
		}
		public string ConfirmPassword
		{
			get
			{
				return _confirmPassword;
			}
			set
			{
				if (value != _confirmPassword)
				{
					_confirmPassword = value;
				}
			}
		}

		/// <summary>
		/// Reads 1 when IsSelectedLineDark is true, otherwise 0, including while UserSettings is
		/// null.
		/// </summary>
		public int SelectedHighlightColor
		{
			get
			{
				return UserSettings?.IsSelectedLineDark == true ? 1 : 0;
			}
			set
			{
				if (SelectedHighlightColor != value)
				{
					if (UserSettings != null)
					{
						// Values other than 0 and 1 leave the setting unchanged but still show the
						// notice and raise the change.
						if (value == 0)
						{
							UserSettings.IsSelectedLineDark = false;
						}
						else if (value == 1)
						{
							UserSettings.IsSelectedLineDark = true;
						}
						OnSelectedLineColorChange();
					}
					OnPropertyChanged(nameof(SelectedHighlightColor));
				}
			}
		}

		private bool _busy = false;
		public bool Busy
		{
			get { return _busy; }
			set { if (value != _busy) { _busy = value; OnPropertyChanged(nameof(Busy)); } }
		}

		public void ResetPasswordFields()
		{
			CurrentPassword = string.Empty;
			NewPassword = string.Empty;
			ConfirmPassword = string.Empty;
		}

		/// <summary>
		/// On pages other than master data and project, this captures the current screen id (empty
		/// when none), a copy of the door-grid filters and a copy of the sort descriptions (null
		/// when the grid has none). It then serializes all settings into application settings
		/// without saving them.
		/// </summary>
		public void SetUserSettings()
		{
			if (VML.NavigationViewModel.CurrentPage != Enums.BreadCrumbEnum.MasterData
				&& VML.NavigationViewModel.CurrentPage != Enums.BreadCrumbEnum.ProjectPage)
			{
				CurrentProjectSettings.ScreenId = VML.ScreensViewModel.CurrentScreen?.Id ?? string.Empty;
				CurrentProjectSettings.Filters = VML.FilterViewModel.DoorGridFilter.Filters.ToList();
				CurrentProjectSettings.SortDescriptions = VML.DoorPage.DoorsGrid.MBSortDescription?.ToList();

				Settings.Default.UserSpecificSettings = new JavaScriptSerializer().Serialize(UserSettings);
			}
		}

		public void ApplyProjectSettings()
		{
			// Finds or adds this project's entry, so later captures always have a target. Each
			// Load flag then decides what is restored. ApplyScreen is async void and is not
			// awaited, so filters and sorting can run before the screen is applied.
			CurrentProjectSettings = UserSettings.ProjectSettings.FirstOrDefault(p => p.ProjectId.Equals(VML.ProjectViewModel.CurrentProject.Id));
			if (CurrentProjectSettings == null)
			{
				CurrentProjectSettings = new ProjectSettings() { ProjectId = VML.ProjectViewModel.CurrentProject.Id };
				UserSettings.ProjectSettings.Add(CurrentProjectSettings);
			}

			if (VML.UserSettingsViewModel.UserSettings.LoadScreens)
			{
				ApplyScreen();
			}

			if (VML.UserSettingsViewModel.UserSettings.LoadFilters)
			{
				ApplyFilters();
			}

			if (VML.UserSettingsViewModel.UserSettings.LoadSortings)
			{
				SortData();
			}
		}

		private void OnSelectedLineColorChange()
		{
			WForms.MessageBox.Show(AppStrings.UserSettings_SelectedRowColor_ChangedMessage_Body, AppStrings.UserSettings_SelectedRowColor_ChangedMessage_Title, WForms.MessageBoxButtons.OK, WForms.MessageBoxIcon.Information);
		}

		public bool IsSettingsJsonDeleted { get; set; }
		public void LoadUserSettingsByJSON()
		{
			// When the file is missing, the folder and a file holding default settings are written
			// first, so the read below always finds a file.
			string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MitaNor");
			string userSettingsPath = appData + "/AppSettings.json";
			if (!File.Exists(userSettingsPath))
			{
				Directory.CreateDirectory(appData);
				File.Create(userSettingsPath).Dispose();
				UserSettings defaultSettings = new UserSettings() { ProjectSettings = new System.Collections.Generic.List<ProjectSettings>() };
				string JSONresult = JsonConvert.SerializeObject(defaultSettings, Formatting.Indented);
				File.WriteAllText(userSettingsPath, JSONresult);
			}
			string strResultLoad = File.ReadAllText(userSettingsPath);

			if (!string.IsNullOrEmpty(strResultLoad))
			{
				// The file is deserialized twice to get two independent objects; the second one is
				// the baseline for ResetWindowChanges. An empty file yields fresh empty settings
				// instead.
				UserSettings = JsonConvert.DeserializeObject<UserSettings>(strResultLoad);
				OriginalUserSettings = JsonConvert.DeserializeObject<UserSettings>(strResultLoad);

				OnPropertyChanged(nameof(SelectedHighlightColor));
			}
			else
			{
				UserSettings = new UserSettings() { ProjectSettings = new System.Collections.Generic.List<ProjectSettings>() };
				OriginalUserSettings = new UserSettings() { ProjectSettings = new System.Collections.Generic.List<ProjectSettings>() };
			}
		}

		/// <summary>
		/// Removes only the file; the next load recreates it with defaults.
		/// </summary>
		public void DeleteUserSettingsJson()
		{
			string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MitaNor");
			string userSettingsPath = appData + "/AppSettings.json";
			if (File.Exists(userSettingsPath))
			{
				File.Delete(userSettingsPath);
			}
		}

		public async void ApplyScreen()
		{
			if (!string.IsNullOrEmpty(CurrentProjectSettings.ScreenId))
			{
				await VML.ScreensViewModel.GetAllScreens();
				// CurrentScreen becomes null when no loaded screen has the saved id.
				VML.ScreensViewModel.CurrentScreen = VML.ScreensViewModel.Screens.FirstOrDefault(s => s.Id.Equals(CurrentProjectSettings.ScreenId));
				VML.ScreensViewModel.TriggerApplyScreens();
			}
		}
		public void ApplyFilters()
		{
			if (CurrentProjectSettings.Filters != null)
			{
				VML.FilterViewModel.SetCurrentFilter(CurrentFilterType.DOOR_GRID);
				// Each saved filter selects its field, sets its values and is applied, one at a
				// time.
				foreach (Filter filter in CurrentProjectSettings.Filters)
				{
					VML.FilterViewModel.DoorGridFilter.SetSelectedField(filter.FieldName);
					VML.FilterViewModel.SelectedFilters = filter.Values;
					VML.FilterViewModel.ApplyFilters();
				}
			}
		}

		public void SortData()
		{
			if (CurrentProjectSettings.SortDescriptions != null)
			{
				// Appends to the grid's existing sort descriptions without clearing them.
				foreach (SortDescription sort in CurrentProjectSettings.SortDescriptions)
				{
					VML.DoorPage.DoorsGrid.MBSortDescription.Add(sort);
				}
			}
		}

		public string GetUserLanguage()
		{
			// Falls back to the fixed id "1" when no language is stored.
			if (!string.IsNullOrEmpty(Settings.Default.UserLanguage))
			{
				return Settings.Default.UserLanguage;
			}
			else
			{
				return "1";
			}
		}

		/// <summary>
		/// Sends the mapped logged-in user. On success ChangeLocalization runs and the app
		/// restarts; on failure the response is logged and false is returned.
		/// </summary>
		public async Task<bool> UpdateUser()
		{
			UserDto userDto = VML.Mapper.Map<UserDto>(VML.UserViewModel.LoggedInUser);
			var response = await VML.Client.PutAsJsonAsync("users", userDto);
			if (response.IsSuccessStatusCode)
			{
				ChangeLocalization();
				return true;
			}
			Logger.ServerResponseError(response, "UpdateUser");
			return false;
		}

		private static void ChangeLocalization()
		{
			Settings.Default.UserLanguage = VML.UserViewModel.LoggedInUser.LanguageId;
			WForms.MessageBox.Show(AppStrings.UserLanguageChangeMessage, AppStrings.UserLanguageChangeHeader);

			// Shuts down the WPF application, then has Windows Forms start a new instance.
			Application.Current.Shutdown();
			WForms.Application.Restart();
		}
		public void SetNewPassword(string newPassword)
		{
			// Changes only the in-memory user; nothing is sent here.
			VML.UserViewModel.LoggedInUser.Password = newPassword;
		}


		public void SaveUserSettings()
		{
			// Saves application settings; the JSON file read at load is not written.
			Settings.Default.UserSpecificSettings = new JavaScriptSerializer().Serialize(UserSettings);
			Settings.Default.Save();
		}

		/// <summary>
		/// Reverts only the three Load flags and base64String, and restores OriginalLoggedInUser;
		/// other edits, such as the highlight choice, remain.
		/// </summary>
		public void ResetWindowChanges()
		{
			//Reset user settings
			UserSettings.LoadScreens = OriginalUserSettings.LoadScreens;
			UserSettings.LoadFilters = OriginalUserSettings.LoadFilters;
			UserSettings.LoadSortings = OriginalUserSettings.LoadSortings;
			UserSettings.base64String = OriginalUserSettings.base64String;

			//Reset User
			VML.UserViewModel.LoggedInUser = OriginalLoggedInUser;
		}
	}
}
