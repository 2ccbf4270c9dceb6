using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ScreensEditor;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.ChildWindows;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The screens editor: the project's screens (kept by ScreensViewModel) and, for the selected
    /// screen, its shown columns (DestObjs, in order) and its hidden ones (SrcObjs).
    /// </summary>
    public class ScreensEditorViewModel : BaseViewModel
    {
        /// <summary>
        /// Width a column takes in the editor beyond its width in the door grid, as
        /// ScreenDetailWrapper adds it to VarWidth.
        /// </summary>
        public readonly int COLUMN_PADDING_DELTA = 18;

        /// <summary>
        /// Width added to a measured header, for the door grid header's margins.
        /// </summary>
        public readonly int COLUMN_RESIZE_FIX_DELTA = 10;

        private Screen _selectedScreen;
        private bool _isTxtScreenNameFocused;

        public ObservableCollection<ScreenDetailWrapper> DestObjs { get; } = new ObservableCollection<ScreenDetailWrapper>();
        public ObservableCollection<ScreenDetailWrapper> SrcObjs { get; } = new ObservableCollection<ScreenDetailWrapper>();

        /// <summary>
        /// The editor window's hidden grid that columns are measured in.
        /// </summary>
        public DataGrid DoorGridHide { get; set; }

        public bool IsTxtScreenNameFocused
        {
            get => _isTxtScreenNameFocused;
            set
            {
                _isTxtScreenNameFocused = value;
                OnPropertyChanged("IsTxtScreenNameFocused");
            }
        }

        /// <summary>
        /// The screen edited; setting it lists its columns.
        /// </summary>
        public Screen SelectedScreen
        {
            get => _selectedScreen;
            set
            {
                _selectedScreen = value;
                LoadScreenColumns();
                OnPropertyChanged("SelectedScreen");
            }
        }

        public async Task OpenScreensEditor(MBWindow owner)
        {
            await ReloadScreens();
            new ScreensEditorChildWindow().ShowDialog(owner);
        }

        /// <summary>
        /// Loads the screens again. The applied screen and the selected one are kept by Id; with
        /// no selection the applied screen is selected.
        /// </summary>
        public async Task ReloadScreens()
        {
            var selectedId = SelectedScreen?.Id;
            await VML.ScreensViewModel.ReloadScreens();
            var screens = VML.ScreensViewModel.Screens;
            if (screens == null)
            {
                return;
            }
            var activeId = VML.UserSettingsViewModel.CurrentProjectSettings.ScreenId;
            var activeScreen = screens.FirstOrDefault(s => s.Id == activeId);
            if (activeScreen != null)
            {
                VML.ScreensViewModel.CurrentScreen = VML.ScreensViewModel.ActiveScreen = activeScreen;
            }
            SelectedScreen = screens.FirstOrDefault(s => s.Id == selectedId) ?? activeScreen ?? screens.FirstOrDefault();
        }

        /// <summary>
        /// Saves the door grid's columns as a new screen, which becomes the applied one.
        /// </summary>
        public async Task CreateScreenFromWorkspace(string name)
        {
            await VML.ScreensViewModel.CreateNewScreen(name);
            SelectedScreen = VML.ScreensViewModel.CurrentScreen;
        }

        public async Task CloneSelectedScreen(string name)
        {
            var clone = new Screen
            {
                ProjectId = VML.ProjectViewModel.CurrentProject.Id,
                Name = name,
                ScreenDetails = new ObservableCollection<ScreenDetail>(SelectedScreen.ScreenDetails.Select(d => new ScreenDetail
                {
                    FieldName = d.FieldName,
                    Index = d.Index,
                    Visible = d.Visible,
                    Width = d.Width,
                    Header = d.Header
                }))
            };
            var createdScreen = await VML.ScreensViewModel.CreateScreenAndGet(clone);
            if (createdScreen != null)
            {
                SelectedScreen = VML.ScreensViewModel.AddScreenToList(createdScreen);
            }
            else
            {
                Logger.Error("The screen could not be created.", "CloneSelectedScreen");
            }
        }

        /// <summary>
        /// Deletes the screen. When it was the applied one, the screen selected next is applied
        /// from then on.
        /// </summary>
        public async Task DeleteScreen(Screen screen)
        {
            var response = await VML.Client.DeleteAsync($"projects/{screen.ProjectId}/screens/{screen.Id}");
            if (!response.IsSuccessStatusCode)
            {
                Logger.ServerResponseError(response, "DeleteScreen");
                return;
            }
            VML.ScreensViewModel.Screens.Remove(screen);
            if (SelectedScreen == screen)
            {
                SelectedScreen = VML.ScreensViewModel.Screens.FirstOrDefault();
            }
            if (VML.ScreensViewModel.ActiveScreen?.Id == screen.Id)
            {
                VML.ScreensViewModel.CurrentScreen = VML.ScreensViewModel.ActiveScreen = SelectedScreen;
                VML.UserSettingsViewModel.CurrentProjectSettings.ScreenId = SelectedScreen?.Id;
            }
        }

        /// <summary>
        /// Saves the screen; a locked screen only when overrideLock is true.
        /// </summary>
        public async Task UpdateScreen(Screen screen, bool overrideLock)
        {
            if (await VML.ScreensViewModel.UpdateScreen(screen, overrideLock) == null)
            {
                Logger.Error("The screen could not be saved.", "UpdateScreen");
            }
            VML.ScreensViewModel.ScreenCollectionView?.Refresh();
        }

        /// <summary>
        /// Applies the screen to the door grid.
        /// </summary>
        public Task ActivateScreen(Screen screen)
        {
            VML.ScreensViewModel.CurrentScreen = screen;
            VML.ScreensViewModel.TriggerApplyScreens();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the shown and hidden columns, in their order and width, into the selected screen
        /// and saves it; with no screen selected there is nothing to save.
        /// </summary>
        public async Task UpdateCurrentScreenColumns()
        {
            if (SelectedScreen == null)
            {
                return;
            }
            var screenDetails = new ObservableCollection<ScreenDetail>();
            foreach (var wrapper in DestObjs)
            {
                screenDetails.Add(ToScreenDetail(wrapper, screenDetails.Count, true));
            }
            foreach (var wrapper in SrcObjs)
            {
                screenDetails.Add(ToScreenDetail(wrapper, screenDetails.Count, false));
            }
            SelectedScreen.ScreenDetails = screenDetails;
            await UpdateScreen(SelectedScreen, false);
        }

        /// <summary>
        /// Saves the selected screen's name.
        /// </summary>
        public async Task UpdateSelectedScreen()
        {
            await UpdateScreen(SelectedScreen, false);
        }

        /// <summary>
        /// Hides the shown quantity (".Qty") columns; when none is shown, shows them all, each
        /// after its content column.
        /// </summary>
        public void ShowHideQtyColumns()
        {
            var shownQtyColumns = DestObjs.Where(IsQtyColumn).ToList();
            if (shownQtyColumns.Count > 0)
            {
                foreach (var wrapper in shownQtyColumns)
                {
                    wrapper.ScreenDetail.Visible = false;
                    DestObjs.Remove(wrapper);
                    SrcObjs.Add(wrapper);
                }
                return;
            }
            foreach (var wrapper in SrcObjs.Where(IsQtyColumn).ToList())
            {
                wrapper.ScreenDetail.Visible = true;
                SrcObjs.Remove(wrapper);
                var contentFieldName = wrapper.ScreenDetail.FieldName.Replace(".Qty", ".Content");
                var contentColumn = DestObjs.FirstOrDefault(w => w.ScreenDetail.FieldName == contentFieldName);
                DestObjs.Insert(contentColumn != null ? DestObjs.IndexOf(contentColumn) + 1 : DestObjs.Count, wrapper);
            }
        }

        /// <summary>
        /// Lists the selected screen's columns of the project's fields, in Index order: shown ones
        /// in DestObjs, hidden ones in SrcObjs.
        /// </summary>
        private void LoadScreenColumns()
        {
            DestObjs.Clear();
            SrcObjs.Clear();
            if (SelectedScreen == null)
            {
                return;
            }
            foreach (var screenDetail in SelectedScreen.ScreenDetails.OrderBy(d => d.Index))
            {
                var structure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(s => s.FieldName == screenDetail.FieldName);
                if (structure == null)
                {
                    continue;
                }
                var wrapper = new ScreenDetailWrapper(structure.Header, screenDetail, structure.IsHardwarePackage, structure.IsDoorPackage, structure.FieldType);
                (screenDetail.Visible ? DestObjs : SrcObjs).Add(wrapper);
            }
        }

        private ScreenDetail ToScreenDetail(ScreenDetailWrapper wrapper, int index, bool visible)
        {
            wrapper.ScreenDetail.Index = index;
            wrapper.ScreenDetail.Visible = visible;
            wrapper.ScreenDetail.Width = wrapper.VarWidth - COLUMN_PADDING_DELTA;
            return wrapper.ScreenDetail;
        }

        private static bool IsQtyColumn(ScreenDetailWrapper wrapper)
        {
            return wrapper.ScreenDetail.FieldName.EndsWith(".Qty");
        }
    }
}
