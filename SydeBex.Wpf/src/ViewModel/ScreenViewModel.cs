/*
 * Holds the screens of the current project and keeps them in step with the server. Each screen is
 * an ordered set of column details with index, visibility and width. Screens are loaded, created,
 * updated and deleted through VML.Client HTTP calls, with VML.Mapper converting between models and
 * DTOs. CurrentScreen is the one being edited and ActiveScreen the one applied to the grid. The
 * shift methods reorder CurrentScreen's details and keep a field's .Content, .Qty and .Surf
 * columns together. The column handlers write grid changes back into CurrentScreen and then PUT
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SydeBex.Wpf.Extension;
using SydeBex.WpfControls.EventArgs;
using Dto = GalroVik.API.Dto;

namespace SydeBex.Wpf.ViewModel
{
    public class ScreenViewModel : BaseViewModel
    {
        public ScreenViewModel() { }

        /// <summary>
        /// Starts true, so anything bound to Busy sees the view model as busy until something sets
        /// it false.
        /// </summary>
        private bool _busy = true;

		public bool Busy
		{
			get
			{
				return _busy;
			}

			set
			{
				// PropertyChanged is raised only on a real change, unlike the other setters here,
				// which raise it on every assignment.
				if (value != this._busy)
				{
					this._busy = value;
					OnPropertyChanged("Busy");
				}
			}
		}

		private ObservableCollection<Models.Screen> _screens;
		public ObservableCollection<Models.Screen> Screens
		{
			get { return _screens; }
			set
			{
				_screens = value;
				OnPropertyChanged("Screens");
			}
		}

		/// <summary>
		/// The screen being edited, which can differ from ActiveScreen until TriggerApplyScreens
		/// copies it across.
		/// </summary>
		private Models.Screen _currentScreen;
		public Models.Screen CurrentScreen
		{
			get { return _currentScreen; }
			set
			{
				_currentScreen = value;
				OnPropertyChanged("CurrentScreen");
			}
		}

		/// <summary>
		/// Default view over CurrentScreen.ScreenDetails, rebuilt by SetupScreenDetails whenever
		/// that collection is replaced.
		/// </summary>
		private System.Windows.Data.CollectionView _screenDetailsCollectionView;
		public System.Windows.Data.CollectionView ScreenDetailsCollectionView
		{
			get { return _screenDetailsCollectionView; }
			set
			{
				_screenDetailsCollectionView = value;
				OnPropertyChanged("ScreenDetailsCollectionView");
			}
		}

		/// <summary>
		/// Default view over Screens, rebuilt by GetAllScreens because that method replaces the
		/// Screens collection.
		/// </summary>
		private System.Windows.Data.CollectionView _screenCollectionView;
		public System.Windows.Data.CollectionView ScreenCollectionView
		{
			get { return _screenCollectionView; }
			set
			{
				_screenCollectionView = value;
				OnPropertyChanged("ScreenCollectionView");
			}
		}

		/// <summary>
		/// Field name to column header, filled by GetProjectFieldHeaders.
		/// </summary>
		public IDictionary<string, string> DoorFieldHeaders { get; set; }

		public List<Models.Screen> SelectedScreens { get; set; }
		public bool ScreenApplied { get; set; }
		/// <summary>
		/// Public delegate fields rather than events, so any holder can replace or invoke them.
		/// </summary>
		public EventRaisedEventHandler RefreshScreenDetailsEvent;
		public EventRaisedEventHandler ApplyScreenEvent;

		private List<Models.ScreenDetail> _selectedScreenDetails;
		public List<Models.ScreenDetail> SelectedScreenDetails
		{
			get { return _selectedScreenDetails; }
			set
			{
				_selectedScreenDetails = value;
				OnPropertyChanged("SelectedScreenDetails");
			}
		}

		/// <summary>
		/// The applied screen; its Id is what gets stored in the project's user settings.
		/// </summary>
		public Models.Screen ActiveScreen { get; set; }
		public Models.Screen _activeScreen { get; set; }

		/// <summary>
		/// The screen is added and selected before the POST, so the UI shows it at once with a null
		/// Id.
		/// </summary>
		public async Task CreateNewScreen(string name)
		{
			Models.Screen newScreen = new()
			{
				Id = null,
				ProjectId = VML.ProjectViewModel.CurrentProject.Id,
				Name = name,
				ScreenDetails = new ObservableCollection<Models.ScreenDetail>()
			};

			Screens.Add(newScreen);
			CurrentScreen = ActiveScreen = newScreen;
			TriggerDetailsFill();

			Models.Screen serverAnswer = await CreateScreenAndGet(newScreen);
			// CreateScreenAndGet returns null on a failed response, and the unsaved screen is then dropped.
			if (serverAnswer == null)
			{
				Screens.Remove(newScreen);
				return;
			}
			// The local object is kept and only its Id is taken from the server, so references
			// held by the UI stay valid.
			newScreen.Id = serverAnswer.Id;
			// ActiveScreen can change while the POST is awaited, so the setting is written only if
			// this screen is still active.
			if (ActiveScreen == newScreen)
				VML.UserSettingsViewModel.CurrentProjectSettings.ScreenId = newScreen.Id;
		}

		/// <summary>
		/// Posts the screen and ignores the response, so the caller gets no Id and no failure
		/// signal.
		/// </summary>
		public async Task CreateScreen(Models.Screen screen)
		{
			Dto.Screen.ScreenDto screenDto = VML.Mapper.Map<Dto.Screen.ScreenDto>(screen);
			await VML.Client.PostAsJsonAsync($"projects/{screenDto.ProjectId}/screens", screenDto);
		}

		public Models.Screen AddScreenToList(Models.Screen screen)
		{
			Screens.Add(screen);
			return screen;
		}

		/// <summary>
		/// Returns the server's copy mapped back to a model, or null when the status is not a
		/// success.
		/// </summary>
		public async Task<Models.Screen> CreateScreenAndGet(Models.Screen screen)
		{
			Dto.Screen.ScreenDto screenDto = VML.Mapper.Map<Dto.Screen.ScreenDto>(screen);
			HttpResponseMessage response = await VML.Client.PostAsJsonAsync($"projects/{screen.ProjectId}/screens", screenDto);

			if (response.IsSuccessStatusCode)
			{
				Dto.Screen.ScreenDto result = await response.Content.ReadAsAsync<Dto.Screen.ScreenDto>();
				return VML.Mapper.Map<Models.Screen>(result);
			}

			return null;
		}

		/// <summary>
		/// Returns true whether or not the PUT ran or succeeded; a locked screen is simply not
		/// sent.
		/// </summary>
		public async Task<bool> UpdateScreen()
		{
			Dto.Screen.ScreenDto screenDto = VML.Mapper.Map<Dto.Screen.ScreenDto>(CurrentScreen);

			if (!screenDto.Locked)
			{
				await VML.Client.PutAsJsonAsync($"projects/{screenDto.ProjectId}/screens/{screenDto.Id}", screenDto);
			}

			return true;
		}

		/// <summary>
		/// Three outcomes: the server's copy after a successful PUT, null after a failed one, or
		/// the same screen unchanged when it is locked and overrideLock is false.
		/// </summary>
		public async Task<Models.Screen> UpdateScreen(Models.Screen screen, bool overrideLock = false)
		{
			if (overrideLock || !screen.Locked)
			{
				Dto.Screen.ScreenDto screenDto = VML.Mapper.Map<Dto.Screen.ScreenDto>(screen);

				HttpResponseMessage response = await VML.Client.PutAsJsonAsync($"projects/{screenDto.ProjectId}/screens/{screenDto.Id}", screenDto);
				if (response.IsSuccessStatusCode)
				{
					Dto.Screen.ScreenDto result = await response.Content.ReadAsAsync<Dto.Screen.ScreenDto>();
					return VML.Mapper.Map<Models.Screen>(result);
				}

				return null;
			}

			return screen;
		}

		/// <summary>
		/// CurrentScreen is left set after a successful delete; only the Screens entry with the
		/// same Id is removed.
		/// </summary>
		public async Task DeleteScreen()
		{
			string url = $"projects/{CurrentScreen.ProjectId}/screens/{CurrentScreen.Id}";

			HttpResponseMessage response = await VML.Client.DeleteAsync(url);
			if (response.IsSuccessStatusCode)
			{
				Models.Screen screenToRemove = Screens.Where(x => x.Id.Equals(CurrentScreen.Id)).FirstOrDefault();
				if (screenToRemove != null)
					Screens.Remove(screenToRemove);
			}
			else
				Logger.ServerResponseError(response, "DeleteScreen");

		}

		/// <summary>
		/// Replaces Screens with a new collection, so the collection view is rebuilt and the first
		/// screen becomes current; false means the error was logged.
		/// </summary>
		public async Task<bool> GetAllScreens()
		{
			HttpResponseMessage response = await VML.Client.GetAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/screens");
			if (response.IsSuccessStatusCode)
			{
				ObservableCollection<Dto.Screen.ScreenDto> result = await response.Content.ReadAsAsync<ObservableCollection<Dto.Screen.ScreenDto>>();

				Screens = VML.Mapper.Map<ObservableCollection<Models.Screen>>(result);
				ScreenCollectionView = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(Screens);
				if (Screens?.Count > 0)
				{
					CurrentScreen = Screens[0];
				}

				return true;
			}
			else
			{
				Logger.ServerResponseError(response, "GetAllScreens");
				return false;
			}
		}

		/// <summary>
		/// The details are copied into a fresh collection through AddOrderedItems keyed on Index,
		/// and the view is taken over that new collection.
		/// </summary>
		public void SetupScreenDetails()
		{
			if (CurrentScreen != null)
			{
				ICollection<Models.ScreenDetail> details = CurrentScreen.ScreenDetails;

				CurrentScreen.ScreenDetails = new();
				CurrentScreen.ScreenDetails.AddOrderedItems(details, (d) => d.Index);

				ScreenDetailsCollectionView = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(CurrentScreen.ScreenDetails);
			}
		}

		public void TriggerDetailsFill()
		{
			RefreshScreenDetailsEvent?.Invoke(new EventArgs());
		}

		/// <summary>
		/// Does nothing when no handler is subscribed. Handlers run before ActiveScreen is changed,
		/// so they still see the previously active screen.
		/// </summary>
		public async void TriggerApplyScreens()
		{
			if (ApplyScreenEvent != null)
			{
				VML.ScreensViewModel.ScreenApplied = true;

				ApplyScreenEvent(new System.EventArgs());

				if (ActiveScreen != CurrentScreen)
					ActiveScreen = CurrentScreen;

				VML.UserSettingsViewModel.CurrentProjectSettings.ScreenId = ActiveScreen?.Id;
			}
		}

		/// <summary>
		/// Each master field's header comes from the project's own structure when it has an entry
		/// with the same field name; otherwise it comes from the master's language headers. Add
		/// throws if two master entries share a field name.
		/// </summary>
		public void GetProjectFieldHeaders()
		{
			DoorFieldHeaders = new Dictionary<string, string>();
			Models.Project project = VML.ProjectViewModel.CurrentProject;

			// get Project-specific header
			// get Master Template Structure
			foreach (Models.MasterDoorTemplateStructure doorStructure in VML.DoorTemplateViewModel.MasterTemplateStructure)
			{
				// try and get the Project specific header for each door field
				Models.DoorTemplateStructure projectStructure = project.ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(doorStructure.FieldName));
				if (projectStructure != null)
				{
					DoorFieldHeaders.Add(projectStructure.FieldName, projectStructure.Header);
				}
				else
				{
					// fetch the Langauge-locked header from Master Door Template Structure
					string languageHeader = GetLanguageHeaderFromMaster(project.LanguageId, doorStructure);
					DoorFieldHeaders.Add(doorStructure.FieldName, languageHeader);
				}
			}
		}

		/// <summary>
		/// Falls back to the first language header when none matches languageId, and returns null
		/// when the list is empty.
		/// </summary>
		private string GetLanguageHeaderFromMaster(int languageId, Models.MasterDoorTemplateStructure doorStructure)
		{
			string header = doorStructure.LanguageHeaders.FirstOrDefault(h => h.Language.Equals(languageId))?.Header;
			if (header == null)
				header = doorStructure.LanguageHeaders.FirstOrDefault()?.Header;

			return header;
		}

		/// <summary>
		/// The target index is resolved against the group at the target before the moved item is
		/// redirected to its .Content column. The group's .Qty and then .Surf are then placed
		/// directly after it, each anchored on the one before. For a field without a dot the .Qty
		/// and .Surf lookups return null and only the field moves.
		/// </summary>
		public void ShiftScreenDetails(int currentIndex, int newIndex)
		{
			Models.ScreenDetail childField = CurrentScreen.ScreenDetails[currentIndex];
			string fieldName = childField.FieldName.Split('.')[0];

			// upward moving
			bool shiftUp = currentIndex > newIndex;
			newIndex = GetPossibleNewIndex(newIndex, shiftUp);

			// if is child field, shift the Content column of the fieldName instead
			if (IsChildField(childField.FieldName))
			{
				childField = CurrentScreen.ScreenDetails.FirstOrDefault(d => d.FieldName.Equals(fieldName + ".Content"));
				currentIndex = CurrentScreen.ScreenDetails.IndexOf(childField);
			}

			// get other child fields that can be disabled
			Models.ScreenDetail childQtyField = CurrentScreen.ScreenDetails.FirstOrDefault(d => d.FieldName.Equals(fieldName + ".Qty"));
			Models.ScreenDetail childSurfField = CurrentScreen.ScreenDetails.FirstOrDefault(d => d.FieldName.Equals(fieldName + ".Surf"));

			if (shiftUp)
				ShiftUp(currentIndex, newIndex);
			else
				ShiftDown(currentIndex, newIndex);

			// if field shifted was child field, get new index and move other childs
			newIndex = CurrentScreen.ScreenDetails.IndexOf(childField);

			newIndex = ShiftChildField(childQtyField, newIndex);
			newIndex = ShiftChildField(childSurfField, newIndex);
		}

		/// <summary>
		/// If the target column belongs to a group, the index moves to that group's last child
		/// column. When moving up onto a group with child columns, it adds one so the column goes
		/// after the group. For example, a target at 4 whose .Surf is at 6 becomes 7 when moving up;
		/// a plain target keeps its index.
		/// </summary>
		private int GetPossibleNewIndex(int newIndex, bool upward)
		{
			int possibleNewIndex = newIndex;

			string[] shiftFieldNameParts = CurrentScreen.ScreenDetails[newIndex].FieldName.Split('.');
			if (shiftFieldNameParts.Length > 1)
			{
				int shiftFieldChildIndex = GetLastChildIndex(shiftFieldNameParts[0]);

				if (shiftFieldChildIndex > possibleNewIndex)
					possibleNewIndex = shiftFieldChildIndex;

				if (upward && shiftFieldChildIndex >= 0)
					possibleNewIndex += 1;
			}

			return possibleNewIndex;
		}

		/// <summary>
		/// Moves a child column next to previousMemberIndex and returns the child's new position,
		/// so the next child can chain after it. A null child leaves the index unchanged.
		/// </summary>
		private int ShiftChildField(Models.ScreenDetail childField, int previousMemberIndex)
		{
			int memberFieldIndex = CurrentScreen.ScreenDetails.IndexOf(childField);
			int newIndex = previousMemberIndex;

			// The child sits after the anchor when the group moved up. For example, with the
			// anchor at 2 and .Qty at 5, ShiftUp(5, 3) puts .Qty at 3.
			bool movedUp = memberFieldIndex > newIndex;

			if (childField != null)
			{
				if (movedUp)
				{
					newIndex++;
					ShiftUp(memberFieldIndex, newIndex);
				}
				else
				{
					// When the child sits before the anchor, removing it shifts the anchor back by
					// one, so inserting at previousMemberIndex lands just after the anchor. For
					// example, with .Content at 5 and .Qty at 2, ShiftDown(2, 5) leaves .Content
					// at 4 and .Qty at 5.
					ShiftDown(memberFieldIndex, newIndex);
				}
			}

			return newIndex;
		}

		/// <summary>
		/// The items between the old and new positions each lose one from Index, and the moved item
		/// takes the Index after its new predecessor. For example, moving position 1 to 4 in
		/// indices 0 to 5 gives the passed items 1, 2, 3 and the moved item 4.
		/// </summary>
		private void ShiftDown(int currentIndex, int newIndex)
		{
			Models.ScreenDetail memberField = CurrentScreen.ScreenDetails[currentIndex];
			CurrentScreen.ScreenDetails.Remove(memberField);
			for (int i = currentIndex; i < newIndex; i++)
			{
				CurrentScreen.ScreenDetails[i].Index--;
			}

			memberField.Index = CurrentScreen.ScreenDetails[newIndex - 1].Index + 1;
			CurrentScreen.ScreenDetails.Insert(newIndex, memberField);
		}

		/// <summary>
		/// The items between the new and old positions each gain one, and the moved item takes one
		/// less than the item now at newIndex. For example, moving position 4 to 1 in indices 0 to
		/// 5 gives the passed items 2, 3, 4 and the moved item 1.
		/// </summary>
		private void ShiftUp(int currentIndex, int newIndex)
		{
			Models.ScreenDetail memberField = CurrentScreen.ScreenDetails[currentIndex];
			CurrentScreen.ScreenDetails.Remove(memberField);
			for (int i = newIndex; i < currentIndex; i++)
			{
				CurrentScreen.ScreenDetails[i].Index++;
			}

			memberField.Index = CurrentScreen.ScreenDetails[newIndex].Index - 1;
			CurrentScreen.ScreenDetails.Insert(newIndex, memberField);
		}

		/// <summary>
		/// True only for dotted names whose second part is not Content, meaning .Qty, .Surf and any
		/// other suffix.
		/// </summary>
		private bool IsChildField(string fieldName)
		{
			string[] fieldNameParts = fieldName.Split('.');
			return fieldNameParts.Length > 1 && !fieldNameParts[1].Equals("Content");
		}

		/// <summary>
		/// Returns the larger of the .Qty and .Surf positions, or -1 when the group has neither.
		/// </summary>
		private int GetLastChildIndex(string fieldName)
		{
			Models.ScreenDetail qty = CurrentScreen.ScreenDetails.FirstOrDefault(d => d.FieldName.Equals(fieldName + ".Qty"));
			Models.ScreenDetail surf = CurrentScreen.ScreenDetails.FirstOrDefault(d => d.FieldName.Equals(fieldName + ".Surf"));

			int childLastIndex = -1;

			if (qty != null)
				childLastIndex = CurrentScreen.ScreenDetails.IndexOf(qty);

			if (surf != null)
			{
				int surfIndex = CurrentScreen.ScreenDetails.IndexOf(surf);
				if (surfIndex > childLastIndex)
					childLastIndex = surfIndex;
			}

			return childLastIndex;
		}

		public void ChangeVisibilityOfSelected()
		{
			if (SelectedScreenDetails != null && SelectedScreenDetails.Count >= 1)
			{
				// The first item's state decides for all, so a mixed selection becomes uniform. If
				// the first is visible, every selected detail is hidden.
				bool isVisible = SelectedScreenDetails[0].Visible;
				SelectedScreenDetails.ForEach(d => { d.Visible = !isVisible; });
			}
		}

		public void CleanData()
		{
			// Cleared in place rather than replaced, so views bound to the collection stay
			// attached. ActiveScreen is left as it is.
			if (Screens != null)
				Screens.Clear();

			SelectedScreens = null;
			CurrentScreen = null;
			ScreenApplied = false;
		}

		/// <summary>
		/// The guard checks ActiveScreen, but the change is made to CurrentScreen and saved through
		/// UpdateScreen.
		/// </summary>
		public async void HandleHideColumnFromColumnControls(object sender, EventArgs _evArgs)
		{
			ScreenColumnDetailEventArgs evArgs = _evArgs as ScreenColumnDetailEventArgs;
			if (ActiveScreen != null)
			{
				// The grid header is mapped back to a field name. The field name is null if the
				// header is not found.
				string fieldName = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(x => x.Header.Equals(evArgs.Header))?.FieldName;

				// Visibility
				Models.ScreenDetail column = CurrentScreen.ScreenDetails.FirstOrDefault(col => col.FieldName.Equals(fieldName));
				if (column != null)
					column.Visible = false;

				// Hide child fields
				if (evArgs.FieldName != null && evArgs.FieldName.Contains(".Content"))
				{
					// Hide the matching .Qty field
					string[] propertyNameParts = evArgs.FieldName.Split('.');
					Models.ScreenDetail columnFieldToRemove = CurrentScreen.ScreenDetails.FirstOrDefault(col => col.FieldName.Equals(propertyNameParts[0] + ".Qty"));
					if (columnFieldToRemove != null)
						columnFieldToRemove.Visible = false;
				}

				await UpdateScreen();
			}
		}

		public async void HandleResizeColumnFromColumnControls(object sender, EventArgs _evArgs)
		{
			HandleResizeColumnManually(sender, _evArgs);
		}

		/// <summary>
		/// Width is the grid column's ActualWidth rounded by Convert.ToInt32, which rounds halves
		/// to the even integer. For example, 130.5 becomes 130.
		/// </summary>
		public async void HandleResizeColumnManually(object sender, EventArgs _evArgs)
		{
			ScreenColumnDetailEventArgs evArgs = _evArgs as ScreenColumnDetailEventArgs;

			if (CurrentScreen != null && ActiveScreen != null && !String.IsNullOrWhiteSpace(evArgs.Header))
			{
				string fieldName = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure?.FirstOrDefault(x => (x.Header != null && x.Header.Equals(evArgs.Header)))?.FieldName;

				// resize the column
				if (fieldName != null)
				{
					System.Windows.Controls.DataGridColumn doorGridColumn = VML.DoorPage.DoorsGrid.Columns?.FirstOrDefault(x => (x.Header != null && x.Header.Equals(evArgs.Header)));

					// resize header settings
					Models.ScreenDetail column = CurrentScreen.ScreenDetails?.FirstOrDefault(col => col.FieldName != null && col.FieldName.Equals(fieldName));
					column.Width = Convert.ToInt32(doorGridColumn.ActualWidth);

					await UpdateScreen();
				}
			}
		}

		/// <summary>
		/// The reload replaces Screens with server data, dropping unsaved local edits before the
		/// removal. The removal itself is not sent to the server.
		/// </summary>
		public async Task RemoveFieldFromProjectScreens(Models.DoorTemplateStructure fieldStructure)
		{
			if (fieldStructure != null)
			{
				// refresh the Screens collection
				// before changing it
				await ReloadScreens();

				// because a field with content is represented
				// by .Content, .Qty and .Surf fields, we must also remove
				// the .Qty and .Surf fields
				bool isFieldWithContent = fieldStructure.FieldType == Models.DoorFieldType.CobComboPut
					&& fieldStructure.FieldName.Contains(".Content");
				if (isFieldWithContent)
				{
					string qtyFieldName = fieldStructure.FieldName.Replace(".Content", ".Qty");
					string surfFieldName = fieldStructure.FieldName.Replace(".Content", ".Surf");

					foreach (SydeBex.Wpf.Models.Screen screen in Screens)
					{
						screen.ScreenDetails.RemoveWhere(d => d.FieldName == qtyFieldName);
						screen.ScreenDetails.RemoveWhere(d => d.FieldName == surfFieldName);
					}
				}

				foreach (SydeBex.Wpf.Models.Screen screen in Screens)
				{
					screen.ScreenDetails.RemoveWhere(d => d.FieldName == fieldStructure.FieldName);
				}
			}
		}

		/// <summary>
		/// Each new detail gets Index equal to the screen's detail count, which puts it last when
		/// indices run 0 to Count-1. For example, a screen with 12 details gets Index 12. Nothing
		/// is sent to the server.
		/// </summary>
		public async Task AddFieldToProjectScreens(Models.DoorTemplateStructure fieldStructure)
		{
			if (fieldStructure != null && Screens != null)
			{
				foreach (Models.Screen screen in Screens)
				{
					Models.ScreenDetail newScreenDetail = new()
					{
						FieldName = fieldStructure.FieldName,
						Index = screen.ScreenDetails.Count,
						Visible = true,
						Width = 130
					};
					screen.ScreenDetails.Add(newScreenDetail);
				}
			}
		}

		/// <summary>
		/// Loads only when a current project with an Id exists; otherwise Screens is left
		/// untouched.
		/// </summary>
		public async Task ReloadScreens()
		{
			if (VML.ProjectViewModel.CurrentProject != null && VML.ProjectViewModel.CurrentProject.Id != null)
				await GetAllScreens();
		}

		public async Task UpdateScreens()
		{
			// sometimes these are null
			// even if the Project is OK
			if (Screens == null)
				await GetAllScreens();

			// Every screen is PUT in turn with no Locked check and no look at the responses.
			foreach (Models.Screen screen in Screens)
			{
				Dto.Screen.ScreenDto screenDto = VML.Mapper.Map<Dto.Screen.ScreenDto>(screen);
				await VML.Client.PutAsJsonAsync($"projects/{screenDto.ProjectId}/screens/{screenDto.Id}", screenDto);
			}
		}
	}
}
