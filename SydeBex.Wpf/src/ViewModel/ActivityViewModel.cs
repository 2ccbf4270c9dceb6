/*
 * Tracks the user's time in the current project through a server-backed list of activity logs.
 * StartTrackActivityLog posts a new log stamped with the entry time, and StoppTrackActivityLog
 * stamps an exit time on the current log and puts it back. Whenever currentActivityLog changes,
 * the handler registered in the constructor copies its entry time to the project view model's
 * LastLogInTime.
 */
using log4net;
using SydeBex.Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel
{
	public class ActivityViewModel : BaseViewModel
	{
		public ActivityViewModel()
		{
			if (activityLogs == null)
				activityLogs = new ObservableCollection<ActivityLog>();
			this.PropertyChanged += ActivityViewModel_PropertyChanged;
		}

		private void ActivityViewModel_PropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e)
		{
			// This name is raised by the currentActivityLog setter only when a different reference
			// is assigned, so assigning the same object again does not refresh LastLogInTime.
			if (e.PropertyName == "currentActivityLog")
			{
				if (VML.ProjectViewModel.CurrentProject != null && currentActivityLog != null)
					VML.ProjectViewModel.LastLogInTime = currentActivityLog.EnteredTime;

			}
		}

		/// <summary>
		/// Needs a current project. After a failed status the list and the current log keep their
		/// old values, and true is returned in either case.
		/// </summary>
		public async Task<bool> getActivityLogByProjectId()
		{
			var result = await VML.Client.GetAsync($"activity/byprojectanduserId/{VML.ProjectViewModel.CurrentProject.Id}");
			if (result.IsSuccessStatusCode)
			{
				activityLogs = await result.Content.ReadAsAsync<ObservableCollection<ActivityLog>>();
				// The last entry becomes current, or null when the list is empty; this also
				// updates LastLogInTime through the handler.
				currentActivityLog = activityLogs.LastOrDefault();

			}
			return true;
		}

		private async Task<bool> addActivityLog(ActivityLog activityLog)
		{
			var result = await VML.Client.PostAsJsonAsync($"activity/add", activityLog);
			if (result.IsSuccessStatusCode)
			{
				var response = await result.Content.ReadAsAsync<ActivityLog>();
				activityLogs.Add(response);
				currentActivityLog = response;
			}
			return true;
		}

		private async Task<bool> UpdateActivityLog()
		{
			var result = await VML.Client.PutAsJsonAsync($"activity/update", currentActivityLog);
			if (result.IsSuccessStatusCode)
			{
				// Only the current log is replaced with the server's copy; activityLogs is not
				// updated here.
				currentActivityLog = await result.Content.ReadAsAsync<ActivityLog>();
			}
			return true;
		}

		public async Task<bool> StartTrackActivityLog()
		{
			ActivityLog activityLog = new ActivityLog()
			{
				ProjectId = VML.ProjectViewModel.CurrentProject.Id,
				EnteredTime = DateTime.Now,
				AppId = "Wpf",
			};
			await addActivityLog(activityLog);
			return true;
		}

		public async Task<bool> StoppTrackActivityLog()
		{
			if (currentActivityLog != null)
			{
				currentActivityLog.ExitTime = DateTime.Now;
				await UpdateActivityLog();
			}
			return true;
		}

		public void OnActivityLogChange(ActivityLog activityLog)
		{
		}

		public ObservableCollection<ActivityLog> _activityLog;
		public ObservableCollection<ActivityLog> activityLogs
		{
			get { return this._activityLog; }
			set
			{
				if (this._activityLog != value)
				{
					this._activityLog = value;
					this.OnPropertyChanged("activityLogs");
				}
			}
		}

		public ActivityLog _currentActivityLog;
		public ActivityLog currentActivityLog
		{
			get { return this._currentActivityLog; }
			set
			{
				if (this._currentActivityLog != value)
				{
					this._currentActivityLog = value;
					this.OnPropertyChanged("currentActivityLog");
				}
			}
		}
	}

}
