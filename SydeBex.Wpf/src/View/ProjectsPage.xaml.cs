/*
 * Lists projects and opens the selected one. Opening runs a fixed sequence: record and register
 * the project, load doors, hardware packages, statuses, door packages, system codes and project
 * codes, set up headers and revision info, then navigate to DoorPage and apply settings and
 * filters. Each load shows a keyed loader message and writes its result to ActionSuccessful, whose
 * setter logs a failure and raises the project-level error flag. Selecting a row, or a cell in it,
 * makes that row the current project and rebuilds an open edit flyout. Moving to another column
 * resets the project search flyout for that column.
 */
using AutoMapper;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Interaction logic for ProjectsPage.xaml
    /// </summary>
    public partial class ProjectsPage : BaseUserControl
    {
        private bool _actionSuccessful;

        /// <summary>
        /// Each load step overwrites this value, but the setter never clears ProjectLevelError, so
        /// one failed step keeps the flag raised even if later steps succeed.
        /// </summary>
        public bool ActionSuccessful
        {
            get => _actionSuccessful;
            set
            {
                _actionSuccessful = value;
                if (!_actionSuccessful)
                {
                    Logger.Error("The previous action was not succeessful", nameof(ActionSuccessful));
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
        }

        public ProjectsPage()
        {
            //API call to for updating field names based on language
            Task.Run(async () => await VML.LanguageViewModel.GetLanguages()).GetAwaiter().GetResult();

            InitializeComponent();
            VML.ProjectsPage = this;
            VML.FilterViewModel.SetProjectFilterGrid(ProjectsGrid);
        }

        /// <summary>
        /// Being async void, its exceptions cannot reach the caller, so the whole sequence is
        /// wrapped in try/catch.
        /// </summary>
        public async void btnOpenDoors_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logger.Info("Opening doors for the selected project", nameof(btnOpenDoors_Click));

                VML.LoaderViewModel.Add("OpenDoors", ActivityType.API, Wpf.Properties.AppStrings.OverlayPleaseWait, ActivitySeverity.High, false);

                VML.ProjectViewModel.AddProjectOpenedRecord();
                VML.ProjectViewModel.RegisterForNotifications();
                VML.ProjectViewModel.ExtractProjectTemplateInfo();

                VML.LoaderViewModel.Add("LoadingMessageDoors", ActivityType.API, Wpf.Properties.AppStrings.LoadingMessageDoors, ActivitySeverity.High, false);
                // Loads run one after another and a false result does not stop the sequence; the
                // next step still runs.
                ActionSuccessful = await VML.DoorViewModel.GetAllDoors(VML.ProjectViewModel.CurrentProject.Id);
                VML.LoaderViewModel.Remove("LoadingMessageDoors");

                VML.LoaderViewModel.Add("LoadingMessageHardwarePackages", ActivityType.API, Wpf.Properties.AppStrings.LoadingMessageHardwarePackages, ActivitySeverity.High, false);
                ActionSuccessful = await HardwareBundleViewModel.GetHardwarePackagesByProjectId();
                VML.LoaderViewModel.Remove("LoadingMessageHardwarePackages");

                VML.LoaderViewModel.Add("LoadingMessageProjectStatuses", ActivityType.API, Wpf.Properties.AppStrings.LoadingMessageProjectStatuses, ActivitySeverity.High, false);
                ActionSuccessful = await DoorStatusViewModel.LoadStatusFields();
                VML.LoaderViewModel.Remove("LoadingMessageProjectStatuses");

                VML.LoaderViewModel.Add("LoadingMessageDoorPackages", ActivityType.API, Wpf.Properties.AppStrings.LoadingMessageDoorPackages, ActivitySeverity.High, false);
                ActionSuccessful = await VML.DoorPackageViewModel.GetDoorPackagesByProjectId();
                VML.LoaderViewModel.Remove("LoadingMessageDoorPackages");

                VML.LoaderViewModel.Add("LoadingMessageSystemCodes", ActivityType.API, Wpf.Properties.AppStrings.LoadingMessageSystemCodes, ActivitySeverity.High, false);
                ActionSuccessful = await VML.ProjectCodeViewModel.GetSystemCodeDetails();
                VML.LoaderViewModel.Remove("LoadingMessageSystemCodes");

                VML.LoaderViewModel.Add("LoadingMessageProjectCodes", ActivityType.API, Wpf.Properties.AppStrings.LoadingMessageProjectCodes, ActivitySeverity.High, false);
                ActionSuccessful = await VML.ProjectCodeViewModel.GetProjectCodeDetailByProjectId();
                VML.LoaderViewModel.Remove("LoadingMessageProjectCodes");

                // Headers are built only after the system and project codes above are loaded,
                // because they are derived from them.
                ProjectCodesFlyoutViewModel.SetupCodeFieldHeaders();
                VML.ProjectViewModel.SetupRevisionInfo();

                ScreensViewModel.GetProjectFieldHeaders();

                //Turn off color display by default
                DoorStatusViewModel.DisplayColors = false;
                VML.DoorViewModel.QtyHidden = false;
                // The column controls are for members who may edit (not read-only, role "2").
                VML.DoorViewModel.CanAdjustColumnHeaders = VML.ProjectViewModel.CurrentProject.UsersInProject.Any(u => u.Id == VML.UserViewModel.LoggedInUser.Id && u.RoleId != "2");

                var _doorPage = new DoorPage();
                VML.NavigationViewModel.SetMainPage(Enums.BreadCrumbEnum.DoorPage, _doorPage);
                VML.NavigationViewModel.LoadPage(Enums.BreadCrumbEnum.DoorPage);

                VML.UserSettingsViewModel.ApplyProjectSettings();
                VML.ProjectViewModel.SetFilters();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception while opening project");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

            // Removal is queued at Loaded priority, so the "OpenDoors" overlay stays until pending
            // layout and load work for the new page has run. It sits after the catch, so the
            // overlay is removed on both the success and the error path.
            await Dispatcher.BeginInvoke(
                DispatcherPriority.Loaded,
                new Action(
                    delegate
                    {
                        VML.LoaderViewModel.Remove("OpenDoors");
                    }
                )
            );
        }

        private void Row_click(object sender, MouseButtonEventArgs e)
        {
            var row = (DataGridRow)sender;
            var viewModelProject = (Project)row.Item;

            // Only a non-null row item replaces the current project.
            if (viewModelProject is object)
            {
                VML.ProjectViewModel.CurrentProject = viewModelProject;
                //To refresh the flyout view model it needs to be created new when the row selected changes
                ChangeFlyoutContent();
            }
        }

        private void ProjectsGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            Project SelectedRow = (Project)dataGrid.SelectedItem;
            if (SelectedRow is object)
            {
                VML.ProjectViewModel.CurrentProject = SelectedRow;
                //To refresh the flyout view model it needs to be created new when the row selected changes
                ChangeFlyoutContent();
            }
            else
            {
                // When the selection becomes empty, the current project is reselected, so the grid
                // always shows the project that VML holds as current.
                dataGrid.SelectedItem = VML.ProjectViewModel.CurrentProject;
            }
        }

        private void ChangeFlyoutContent()
        {
            // Rebuilding happens only when the flyout is open in Edit mode: the old flyout is
            // hidden, the view model is pointed at the new current project, and a fresh flyout is
            // shown.
            if (VML.FlyoutsViewModel.IsFlyoutOpen && AddEditProjectsFlyoutViewModel.CurrentMode == ViewModel.Flyouts.AddEditProjectFlyoutViewModel.Mode.Edit)
            {
                var flyout = new AddEditProjectFlyout();
                VML.FlyoutsViewModel.HideFlyout();
                AddEditProjectsFlyoutViewModel.SetToEditProject();
                VML.FlyoutsViewModel.ShowFlyout(flyout, false);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            VML.MainWindow.ShowProjectHeaderBar();
        }

        private void ProjectsGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            var dataGrid = sender as DataGrid;

            if (dataGrid
                .CurrentCell.Column is object)
            {
                var _currentColumn = dataGrid.CurrentCell.Column;

                // Columns without a SortMemberPath cannot be searched, so the selected header is
                // cleared instead of reset.
                if (!string.IsNullOrEmpty(_currentColumn.SortMemberPath))
                {
                    VML.ProjectViewModel.SelectedColumnHeader = _currentColumn.SortMemberPath;

                    //Resetting the search box to default
                    var items = VML.ProjectsPage.ProjectsGrid.Items;
                    ProjectSearchFlyoutViewModel.HasTextEntered = false;
                    ProjectSearchFlyoutViewModel.SearchString = string.Empty;
                    ProjectSearchFlyoutViewModel.AddValuesProjectFilterList(items);
                }
                else
                {
                    VML.ProjectViewModel.SelectedColumnHeader = null;
                }
            }
        }

        private void ProjectsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //prevent opening the project if we are still loading
            if (VML.LoaderViewModel.ShowSpinner)
            {
                return;
            }

            // Double-click reuses the open-project path, passing the mouse event as the routed
            // event args.
            btnOpenDoors_Click(sender, e);
        }
    }
}
