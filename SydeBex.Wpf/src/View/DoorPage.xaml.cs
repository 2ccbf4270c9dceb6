/*
 * Builds and drives the doors grid page. The constructor shows a loader entry and, for a project
 * with a RevitId, checks whether the last sync log came from Revit so it can show the notif
 * banner. It then generates one column per project door structure entry, ordered by ColumnOrder,
 * and registers this page and its handlers with the shared VML view models. Columns are rebuilt in
 * three ways: RenderDoors builds them from the project structure, ApplyScreen from a saved
 * screen's details, and btnResetClick from columns the door view model returns. Grid events write
 * the current cell, editing field, selected doors and visible count back into VML. That state
 * decides which flyout a double click, F8 or right click acts on.
 */
using AutoMapper;
using GalroVik.API.Dto;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.ViewModel;
using SydeBex.WpfControls.EventArgs;
using SydeBex.WpfControls.MBDataGridExtended;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using AttachedProjectDocumentDto = GalroVik.API.Dto.Door.AttachedProjectDocumentDto;
using Screen = SydeBex.Wpf.Models.Screen;
using SydeBex.Wpf.View.Converters;
using SydeBex.Wpf.View.DialogForms;
using System.Windows.Media;
using Door = SydeBex.Wpf.Models.Door;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.View.Flyouts;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Interaction logic for DoorPage.xaml
    /// </summary>
    public partial class DoorPage : BaseUserControl
    {
        /// <summary>
        /// When not null, DoorsGrid_CurrentCellChanged commits the grid edit and calls EndEdit on
        /// this row each time the current cell moves.
        /// </summary>
        DataRowView rowBeingEdited = null;
        /// <summary>
        /// Set by DoorsGrid_CurrentCellChanged whenever the new cell has a column.
        /// GropBySelectedField does nothing while this is null, and it uses the column's
        /// DisplayIndex to pick a scroll target.
        /// </summary>
        public DataGridColumn CurrentColumn;
        private DataGridCellInfo CurrentCell;
        /// <summary>
        /// Cached in RenderDoors from the door view model. When true, every generated text column
        /// is read only and the grid's edit mode is off. AddGeneratedColumn reuses the last cached
        /// value instead of asking again.
        /// </summary>
        public bool AreAllColumnsReadOnly;

        public DoorPage()
        {

            // The same key must reach LoaderViewModel.Remove, or the rendering overlay entry
            // stays.
            String loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.LoadingMessageDoors, ActivitySeverity.High);
            try
            {
                InitializeComponent();
                // A very light grey is drawn for both line directions only when the user setting
                // asks for grid lines; otherwise the XAML defaults apply.
                if (VML.UserSettingsViewModel.UserSettings.ShowGridLines)
                {
                    DoorsGrid.GridLinesVisibility = DataGridGridLinesVisibility.All;
                    DoorsGrid.HorizontalGridLinesBrush = new SolidColorBrush(Color.FromRgb(247, 247, 247));
                    DoorsGrid.VerticalGridLinesBrush = new SolidColorBrush(Color.FromRgb(247, 247, 247));
                }
                // The door view model keeps its own reference to this grid instance. A rebuilt
                // page replaces it here.
                VML.DoorViewModel.DoorsGrid = DoorsGrid;

                SetUserStyles();
                // The sync log is only checked for projects linked to Revit through a RevitId.
                if (VML.ProjectViewModel.CurrentProject.RevitId != null)
                {
                    // Reset first, so a true value left from an earlier page cannot show the notif
                    // banner for this project.
                    VML.DoorViewModel.IsRevitSideUpdate = false;
                    // The lookup runs on the thread pool and the constructor waits for it to
                    // finish, so IsRevitSideUpdate is final when it is tested below.
                    Task.Run(async () =>
                    {
                        var lastSyncLogs = await VML.RevitViewModel.GetLastSyncLog(VML.ProjectViewModel.CurrentProject.RevitId);
                        // Only a last sync whose FromApp is exactly "Revit" produces the banner
                        // text.
                        if (lastSyncLogs != null && lastSyncLogs.FromApp == "Revit")
                        {
                            var users = await VML.UserViewModel.GetUsers();
                            // If no user has the log's UserId, user stays null and the name slot
                            // in the format string is filled with null.
                            User user = users.Where(u => u.Id == lastSyncLogs.UserId).FirstOrDefault();

                            var dateTimeConv = new DateTimeConverter();

                            // SyncDate goes through DateTimeConverter.Convert with null target
                            // type, parameter and culture, the same converter the XAML bindings
                            // use.
                            VML.RevitViewModel.NotifyText = String.Format(AppStrings.RevitNotifyText, user?.Name, lastSyncLogs?.FromApp, dateTimeConv.Convert(lastSyncLogs.SyncDate, null, null, null));
                            VML.DoorViewModel.IsRevitSideUpdate = true;
                        }
                    }).GetAwaiter().GetResult();
                    if (VML.DoorViewModel.IsRevitSideUpdate)
                    {
                        notif.Show();
                    }
                }
                // Columns must exist before events are wired and the filter view model takes the
                // grid, since those steps read DoorsGrid's columns and collection.
                RenderDoors();
                DoorsGrid.UnselectAll();
                SetupEvents();
                VML.FilterViewModel.SetDoorGrid(DoorsGrid);
                // Other code reaches the grid through VML.DoorPage, including
                // DoorsGrid_CurrentCellChanged below.
                VML.DoorPage = this;
                VML.DoorViewModel.SetEditingFieldChangedEvent(EditingFieldChanged);
                // The door view model calls FocusCurrentDoor after it creates a door, so the new
                // door is scrolled into view.
                VML.DoorViewModel.AfterDoorCreated = FocusCurrentDoor;
                SetShowHideFromScreens();
            }
            catch (Exception e)
            {
                // Failures are logged and flagged as a project-level error. The constructor still
                // finishes, and the loader removal below is still queued.
                Logger.Error(e, "Error while initilizing door page");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            // Queued at Loaded priority, so the rendering overlay stays until the page has been
            // laid out rather than disappearing when the constructor returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => { VML.LoaderViewModel.Remove(loaderKey); }));
        }

        /// <summary>
        /// Only the dark-selection setting changes anything; otherwise the cell style from XAML
        /// stays in place.
        /// </summary>
        private void SetUserStyles()
        {
            if (VML.UserSettingsViewModel.UserSettings.IsSelectedLineDark)
            {
                var cellStyle = this.FindResource("DataGridCellStyle_DarkSelection_DoorsPage") as Style;
                DoorsGrid.CellStyle = cellStyle;

            }
        }
        public void SetShowHideFromScreens()
        {
            // Taken off first, as this runs again on every rerender.
            DoorsGrid.HideColumnFromColumnControls -= VML.ScreensViewModel.HandleHideColumnFromColumnControls;
            DoorsGrid.ResizeColumnFromColumnControls -= VML.ScreensViewModel.HandleResizeColumnFromColumnControls;
            DoorsGrid.ResizeColumnManually -= VML.ScreensViewModel.HandleResizeColumnManually;
            DoorsGrid.EditColumnHeader -= HandleEditColumnHeader;
            DoorsGrid.HideColumnFromColumnControls += VML.ScreensViewModel.HandleHideColumnFromColumnControls;
            DoorsGrid.ResizeColumnFromColumnControls += VML.ScreensViewModel.HandleResizeColumnFromColumnControls;
            DoorsGrid.ResizeColumnManually += VML.ScreensViewModel.HandleResizeColumnManually;
            DoorsGrid.EditColumnHeader += HandleEditColumnHeader;
            // OpenCodesFlyout sets the same FromDoor flag before it opens the codes flyout.
            VML.DoorViewModel.FromDoor = true;
        }
        /// <summary>
        /// The grid raises this when the user edits a header. It asks for the new text, renames the
        /// first matching structure entry, saves the project with validations, and on success
        /// reopens the doors page through ProjectsPage.btnOpenDoors_Click, which rebuilds every
        /// column. Because it is async void, exceptions are only seen by the catch below.
        /// </summary>
        public async void HandleEditColumnHeader(object sender, System.EventArgs _evArgs)
        {
            // The key ends in "-1" and is removed at the end whether or not the dialog was
            // accepted.
            String loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            try
            {
                TextInputDialog headerDialog = new TextInputDialog(AppStrings.UpdateDoorHeaderValue, AppStrings.EnterNewDoorHeaderValue);
                // The grid is expected to raise ScreenColumnDetailEventArgs; any other argument
                // type throws here and goes to the catch.
                var columnArgs = (ScreenColumnDetailEventArgs)_evArgs;
                headerDialog.InputTextBlock.Text = columnArgs.Header;
                var dialogResult = headerDialog.ShowDialog(VML.MainWindow);
                if (dialogResult == true)
                {
                    var headerValueText = headerDialog.InputText;
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlayRenameDoorColumn,ActivitySeverity.High);

                    // Structures are matched by header text, so when two columns share a header
                    // only the first structure in ProjectDoorStructure is renamed.
                    var doorTemplateStructure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.ToList().Where(x =>  x.Header == columnArgs.Header).FirstOrDefault();
                    doorTemplateStructure.Header = headerDialog.InputTextBlock.Text;

                    // The project's own LanguageId is copied into SelectedLanguageId before the
                    // update, so the save uses the project's language.
                    VML.ProjectViewModel.SelectedLanguageId = VML.ProjectViewModel.CurrentProject.LanguageId;
                    var status = await VML.ProjectViewModel.UpdateProjectWithValidations();
                    if (status == true)
                    {
                        VML.ProjectsPage.btnOpenDoors_Click(sender, null);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "HandleEditColumnHeader");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

            VML.LoaderViewModel.Remove(loaderKey);
        }
        /// <summary>
        /// Repeats the constructor's column setup without the Revit check or filter registration,
        /// and also takes the view model out of edit mode.
        /// </summary>
        public void RerenderDoorsGrid()
        {
            RenderDoors();
            DoorsGrid.UnselectAll();
            SetupEvents();
            VML.DoorViewModel.IsGridInEditMode = false;
            SetShowHideFromScreens();
        }



        public void RenderDoors()
        {

            // Old columns are removed first, so repeated calls never duplicate columns.
            DoorsGrid.Columns.Clear();
            // Read once per render and stored, because GenerateColumns checks it for every column.
            AreAllColumnsReadOnly = VML.DoorViewModel.GetSetAreAllColumnsReadOnly();
            DoorsGrid.IsGridInEditMode = !AreAllColumnsReadOnly;

            IOrderedEnumerable<DoorTemplateStructure> projectDoorStructure = GetOrderedProjectDoorStructure();
            GenerateColumns(projectDoorStructure);

            // The default sort member comes from application settings, not from the project.
            DoorsGrid.DefaultSortingMember = Settings.Default.DefaultDoorOrder;
        }

        /// <summary>
        /// Each event is set to null before this page's handler is added. Repeated calls from
        /// RerenderDoorsGrid therefore leave exactly one handler per event instead of stacking
        /// them.
        /// </summary>
        private void SetupEvents()
        {
            VML.MenuControlViewModel.AdjustHeaderButtonClik = null;
            VML.MenuControlViewModel.AdjustHeaderButtonByContentClik = null;
            VML.ScreensViewModel.RefreshScreenDetailsEvent = null;
            VML.ScreensViewModel.ApplyScreenEvent = null;

            VML.MenuControlViewModel.AdjustHeaderButtonClik += AdjustColumnWidthsToHeaderSize;
            VML.MenuControlViewModel.AdjustHeaderButtonByContentClik += AdjustColumnWidthsToColumnSize;
            VML.ScreensViewModel.RefreshScreenDetailsEvent += SetUpScreenDetails;
            VML.ScreensViewModel.ApplyScreenEvent += ApplyScreen;
        }

        private void AdjustColumnWidthsToColumnSize(System.EventArgs e)
        {
            // The same length object is shared by all columns; SizeToCells fits each column to its
            // widest cell content.
            var width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
            foreach (var _column in DoorsGrid.Columns)
            {
                _column.Width = width;
            }
        }
        private IOrderedEnumerable<DoorTemplateStructure> GetOrderedProjectDoorStructure()
        {
            // A project without a structure returns null, and GenerateColumns then adds no
            // columns.
            var projectDoorStructure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;
            if (projectDoorStructure == null)
            {
                return null;
            }
            // OrderBy is stable, so entries with equal ColumnOrder keep their order from
            // ProjectDoorStructure.
            return projectDoorStructure.OrderBy(structure => structure.ColumnOrder);
        }
        private void GenerateColumns(IOrderedEnumerable<DoorTemplateStructure> projectDoorStructure)
        {
            if (projectDoorStructure == null)
            {
                return;
            }
            foreach (var structure in projectDoorStructure)
            {
                // The attachment list column is built by the door view model; every other field
                // becomes a text column bound by FieldName.
                if (structure.FieldName.Equals("AttachedProjectDocumentList"))
                {
                    var attachedProjectDocument = VML.DoorViewModel.SetAttachedProjectDocumentColumn(structure);
                    DoorsGrid.Columns.Add(attachedProjectDocument);
                }
                else
                {
                    // LostFocus pushes an edit to the door when the cell editor loses focus, not
                    // on each keystroke. A column is read only if the structure says so, if all
                    // columns are read only, or if the view model reports that field as read only.
                    var col = new DataGridTextColumn()
                    {
                        Header = structure.Header,
                        Binding = new Binding(structure.FieldName) { FallbackValue = "", UpdateSourceTrigger = UpdateSourceTrigger.LostFocus },
                        SortMemberPath = structure.FieldName,
                        IsReadOnly = structure.ReadOnly || AreAllColumnsReadOnly || VML.DoorViewModel.GetIsColumnReadOnly(structure),

                    };
                    // The tag holds the field type from the view model; EditingFieldChanged later
                    // casts it to PackageFieldType.
                    DataGridTag.SetTag(col, VML.DoorViewModel.GetFiledType(structure.FieldName));
                    // Columns start at header width; DoorsGrid_Loaded then widens any column
                    // narrower than its structure's DefaultWidth.
                    var width = new DataGridLength(1, DataGridLengthUnitType.SizeToHeader);
                    col.Width = width;
                    DoorsGrid.Columns.Add(col);
                    SetCellTextBoxStyle(col);
                }
            }
        }

        /// <summary>
        /// Limits typed length in the editing TextBox. The "Comment" and "HC" fields use
        /// MAX_CHAR_LENGTH_COMMENT, and all other fields use MAX_CHAR_LENGTH. Display text is not
        /// affected.
        /// </summary>
        private void SetCellTextBoxStyle(DataGridTextColumn column)
        {
            Style maxLengthStyle = new Style(typeof(TextBox));
            if (column.SortMemberPath != "Comment" && column.SortMemberPath != "HC")
            {
                maxLengthStyle.Setters.Add(new Setter(TextBox.MaxLengthProperty, VML.ErrorViewModel.MAX_CHAR_LENGTH));
            }
            else
            {
                maxLengthStyle.Setters.Add(new Setter(TextBox.MaxLengthProperty, VML.ErrorViewModel.MAX_CHAR_LENGTH_COMMENT));
            }

            column.EditingElementStyle = maxLengthStyle;
        }
        private void DoorsGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // The pivot is rebuilt on selection change only while the open flyout is the pivot
                // view, since it summarizes the current selection.
                if (VML.FlyoutsViewModel.IsFlyoutOpen && VML.FlyoutsViewModel.CurrentViewType() == FlyoutViewType.PIVOT)
                {
                    VML.DoorPivotFlyoutViewModel.GeneratePivotView();
                }
            }
            catch (Exception e1)
            {
                Logger.Error(e1, "Pivot view generation failure");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        public void NavigateToProjects()
        {
            // Notifications are unregistered and user settings saved before the projects page
            // loads. Project data is cleared after that, and filters are fetched last.
            VML.ProjectViewModel.UnregisterFromNotifications();
            VML.UserSettingsViewModel.SetUserSettings();
            VML.NavigationViewModel.LoadPage(Enums.BreadCrumbEnum.ProjectPage);
            CleanProjectSpecificData();
            VML.ProjectViewModel.GetFilters();

        }

        private void CleanProjectSpecificData()
        {
            // A project-closed record is added before the per-view data is cleaned.
            VML.ProjectViewModel.AddProjectClosedRecord();
            VML.HardwareBundleViewModel.CleanHardwarePackageData();
            VML.DoorPackageViewModel.CleanDoorPackageData();
            VML.DoorStatusViewModel.CleanDoorStatusData();
            VML.DoorPivotFlyoutViewModel.CleanPivoData();
            VML.ProjectCodeViewModel.CleanCodeData();
            VML.ProjectCodesFlyoutViewModel.CleanData();
            VML.RevisionViewModel.CleanRevisionData();
            // Doors may be null here, which the null-conditional call tolerates.
            VML.DoorViewModel.Doors?.Clear();
            VML.ScreensViewModel.CleanData();
            // The error flag is reset last, so the next project opens without the previous
            // project's error state.
            VML.ErrorViewModel.ProjectLevelError = false;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Removing the view's filter and refreshing the items makes every door visible again.
            VML.DoorViewModel.DoorsView.Filter = null;
            DoorsGrid.Items.Refresh();
        }

        private void PivotButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pivot data is generated before the flyout is shown, so it opens with the
                // current selection.
                VML.DoorPivotFlyoutViewModel.GeneratePivotView();
                VML.FlyoutStateViewModel.ValidateAndShowFlyout(new Flyouts.DoorPivotFlyout(), AppStrings.DoorPivot_FlyoutHeader,false);
            }
            catch (Exception e1)
            {
                Logger.Error(e1, "Pivot view generation error");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void DoorsGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Entering cell edit turns on SaveUpdates and the edit-mode flag;
            // DoorsGrid_CellEditEnding turns the edit-mode flag off again.
            VML.DoorViewModel.SaveUpdates = true;
            VML.DoorViewModel.IsGridInEditMode = true;
        }

        private async void DoorsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The pending change on the previous door is applied before SelectedDoors is
                // replaced with the new selection.
                VML.DoorViewModel.ApplyLastDoorChange();
                // A snapshot of the selection; Cast throws if the grid holds an item that is not a
                // Door, and that goes to the catch.
                VML.DoorViewModel.SelectedDoors = new ObservableCollection<Door>(DoorsGrid.SelectedItems.Cast<Door>());
                // The project document flyout is identified by its name string.
                var openFlyoutIsThisDPFlyout = VML.FlyoutsViewModel.FlyoutName != null && VML.FlyoutsViewModel.FlyoutName.Equals("ViewDoorProjectDocumentFlyout");
                // With exactly one door selected, the open document flyout reloads that door's
                // documents. With any other count it is hidden, because it can only show one door.
                if (openFlyoutIsThisDPFlyout && VML.DoorViewModel.SelectedDoors.Count == 1)
                {
                    String loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading);
                    await VML.DoorProjectDocumentFlyoutViewModel.GetProjectDocumentsBySelectedDoorId();
                    VML.LoaderViewModel.Remove(loaderKey);
                }
                else if (openFlyoutIsThisDPFlyout && VML.DoorViewModel.SelectedDoors.Count != 1)
                {
                    VML.FlyoutsViewModel.HideFlyout();
                }
            }
            catch (Exception e1)
            {
                Logger.Error(e1, "Exception while selecting the door");
                VML.ErrorViewModel.ProjectLevelError = true;
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            VML.MainWindow.ShowDoorHeaderBar();
            // Subscribed here rather than in the constructor, because CollectionView is read once
            // the grid is loaded.
            DoorsGrid.CollectionView.CollectionChanged += CollectionView_CollectionChanged;
        }
        private void CollectionView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var cv = (sender as ListCollectionView);
            // cv.Count is the number of items after filtering, so DoorCount follows the visible
            // rows.
            VML.DoorViewModel.DoorCount = cv.Count;
        }

        private void DoorsGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                // Only text editors carry a value here; template column editors skip code creation
                // but still leave edit mode.
                TextBox txtbox = e.EditingElement as TextBox;
                if (txtbox != null)
                {

                    var editValue = txtbox.Text;
                    // Empty text creates no project code.
                    if (!string.IsNullOrEmpty(editValue))
                    {
                        // The From flags of the hardware package, door package, pivot and
                        // package-add views are cleared before the code is created from the door
                        // field.
                        VML.HardwareBundleViewModel.FromHardwarePackage = false;
                        VML.HardwareBundleViewModel.FromHardwarePackageAdd = false;
                        VML.DoorPackageViewModel.FromDoorPackage = false;
                        VML.DoorPivotFlyoutViewModel.FromDoorPivotView = false;
                        VML.DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;
                        // The code creation runs on the thread pool and the handler waits for it,
                        // so it completes before the edit ends.
                        Task.Run(async () =>
                        {
                            await VML.ProjectCodeViewModel.CreateProjectCodeFromCurrentField(editValue);
                        }).GetAwaiter().GetResult();
                    }
                }
                VML.DoorViewModel.IsGridInEditMode = false;
            }
            catch (Exception e1)
            {
                Logger.Error(e1, "Exception at cell editing");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void DoorsGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                AdjustColumnWidths();
            }
            catch (Exception e1)
            {
                Logger.Error(e1, "Failed while adjusting widths");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// For each structure entry, finds the column with the matching SortMemberPath and only
        /// ever widens it. For example, ActualWidth 60 with DefaultWidth 120 becomes 120, while
        /// ActualWidth 150 is left alone. A failure on one entry, such as a field with no column,
        /// is logged with property dumps and the loop continues; the method always returns true.
        /// </summary>
        private bool AdjustColumnWidths()
        {
            var columns = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;
            DataGridColumn _column = null;
            foreach (var structure in columns)
            {
                try
                {
                    _column = DoorsGrid.Columns.FirstOrDefault(column => column.SortMemberPath.Equals(structure.FieldName));


                    if (_column.ActualWidth < structure.DefaultWidth)
                    {
                        _column.Width = structure.DefaultWidth;
                    }
                }
                catch (Exception e)
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    if(_column != null)
                    {
                        properties.Add("column", GetPropertyList(_column));
                    }
                    if (structure != null)
                    {
                        properties.Add("structure", GetPropertyList(structure));
                    }
                    // The failure is logged at info level with the stack trace and the column and
                    // structure dumps as properties.
                    Logger.InfoWithProps(e.StackTrace, properties, "AdjustColumnWidths");
                }
            }

            return true;
        }

        /// <summary>
        /// Uses reflection to write one "Name: value" line per public instance property. A null
        /// value leaves just "Name: ".
        /// </summary>
        public string GetPropertyList (object obj)
        {
            PropertyInfo[] properties = obj.GetType().GetProperties();
            StringBuilder sb = new StringBuilder();
            foreach (var prop in properties)
            {
                sb.AppendLine(prop.Name + ": " + prop.GetValue(obj, null)?.ToString());
            }

            return sb.ToString();
        }
        private void DoorsGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            var dataGrid = sender as DataGrid;

            // Only cell changes that land on a column update the editing state; a change to no
            // cell still reaches the row commit below.
            var columnData = dataGrid.CurrentCell.Column;
            if (columnData != null)
            {

                VML.DoorViewModel.CurrentCell = dataGrid.CurrentCell;
                CurrentColumn = dataGrid.CurrentCell.Column;
                // EditingField holds the column's field name, which the double click, right-click
                // and grouping handlers read.
                VML.DoorViewModel.EditingField = CurrentColumn.SortMemberPath;
                CurrentCell = dataGrid.CurrentCell;
                var items = VML.DoorPage.DoorsGrid.Items;
                // The search flyout is reset and its filter value list is refilled from the grid's
                // current items for the newly selected column.
                VML.DoorSearchFlyoutViewModel.HasTextEntered = false;
                VML.DoorSearchFlyoutViewModel.SearchString = string.Empty;
                VML.DoorSearchFlyoutViewModel.AddValuesDoorFilterList(items);
            }

            if (rowBeingEdited != null)
            {
                dataGrid.CommitEdit();
                rowBeingEdited.EndEdit();
            }
        }
        private void AdjustColumnWidthsToHeaderSize(System.EventArgs e)
        {
            var width = new DataGridLength(1, DataGridLengthUnitType.SizeToHeader);
            foreach (var _column in DoorsGrid.Columns)
            {
                _column.Width = width;
            }
        }

        public void SetDoorsAsLeftSided()
        {
            VML.DoorViewModel.SetDoorsAsLeftSided();
        }

        public void SetDoorsAsRightSided()
        {
            VML.DoorViewModel.SetDoorsAsRightSided();
        }

        /// <summary>
        /// Appends one ScreenDetail per grid column to the current screen: display index, width
        /// from UIUtil, visibility and field name. Existing details are not cleared here.
        /// </summary>
        public void SetUpScreenDetails(System.EventArgs e)
        {
            try
            {
                foreach (var column in DoorsGrid.Columns)
                {
                    ScreenDetail d = new ScreenDetail
                    {
                        Index = column.DisplayIndex,
                        Width = UIUtil.GetColumnScreenWidth(column),
                        Visible = column.Visibility == Visibility.Visible,
                        FieldName = column.SortMemberPath
                    };
                    VML.ScreensViewModel.CurrentScreen.ScreenDetails.Add(d);
                }

            }
            catch (Exception e1)
            {
                Logger.Error(e1, "SetUpScreenDetails");
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }
        /// <summary>
        /// Rebuilds the columns from the current screen's saved details. If no screen is current,
        /// the existing columns stay. The loader entry is removed at Render priority after the work
        /// is queued.
        /// </summary>
        public void ApplyScreen(System.EventArgs e)
        {
            String loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlayApplyScreens,ActivitySeverity.High);
            var screen = VML.ScreensViewModel.CurrentScreen;
            // The current door is cleared before the columns are rebuilt.
            VML.DoorViewModel.CurrentDoor = null;
            if (screen != null)
            {
                // Columns are added in Index order; for example details with Index 2, 0 and 1 are
                // added as 0, 1, 2.
                var screenDetails = screen.ScreenDetails.OrderBy(d => d.Index);
                DoorsGrid.Columns.Clear();
                //now let's add the screen columns
                foreach (var screenDetail in screenDetails)
                {
                    var doorStructure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(screenDetail.FieldName));
                    // Saved details whose field no longer exists in the project structure are
                    // skipped.
                    if (doorStructure != null)
                    {
                        if (doorStructure.FieldName.Equals("AttachedProjectDocumentList"))
                        {
                            AddGeneratedTemplateColumn(doorStructure, screenDetail);
                        }
                        else
                        {
                            AddGeneratedColumn(doorStructure, screenDetail);
                        }
                    }
                }
            }
            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Render, new Action(delegate
            {
                VML.LoaderViewModel.Remove(loaderKey);
            }));
        }

        /// <summary>
        /// Builds the attachment column as an image cell whose icon comes from
        /// ProjectDocumentIconConverter applied to the attachment list. Sorting is off, and read
        /// only follows only the structure's ReadOnly flag.
        /// </summary>
        private void AddGeneratedTemplateColumn(DoorTemplateStructure templateStructure, ScreenDetail screenDetail)
        {
            var imgConverter = new ProjectDocumentIconConverter();
            var col = new DataGridTemplateColumn()
            {
                Header = templateStructure.Header,
                SortMemberPath = templateStructure.FieldName,
                IsReadOnly = templateStructure.ReadOnly,
                Visibility = screenDetail.Visible ? Visibility.Visible : Visibility.Hidden,
                CanUserSort = false
            };
            var imageFactory = new FrameworkElementFactory(typeof(Image));
            // A null list binds as an empty string before reaching the image source.
            var binding = new System.Windows.Data.Binding("AttachedProjectDocumentList") { TargetNullValue = "", Converter = imgConverter };
            imageFactory.SetValue(Image.SourceProperty, binding);
            DataTemplate cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = imageFactory;
            col.CellTemplate = cellTemplate;
            DataGridTag.SetTag(col, VML.DoorViewModel.GetFiledType("AttachedProjectDocumentList"));
            DoorsGrid.Columns.Add(col);
        }

        /// <summary>
        /// Same read-only rule as GenerateColumns, but width and visibility come from the saved
        /// screen detail. Hidden columns use Hidden, not Collapsed, so they keep their layout slot.
        /// </summary>
        private void AddGeneratedColumn(DoorTemplateStructure templateStructure, ScreenDetail screenDetail)
        {
            //generate new column
            var col = new DataGridTextColumn()
            {
                Header = templateStructure.Header,
                Binding = new System.Windows.Data.Binding(templateStructure.FieldName) { TargetNullValue = "", UpdateSourceTrigger = UpdateSourceTrigger.LostFocus },
                SortMemberPath = templateStructure.FieldName,
                IsReadOnly = templateStructure.ReadOnly || AreAllColumnsReadOnly || VML.DoorViewModel.GetIsColumnReadOnly(templateStructure),
                Width = screenDetail.Width,
                Visibility = screenDetail.Visible ? Visibility.Visible : Visibility.Hidden
            };
            DataGridTag.SetTag(col, VML.DoorViewModel.GetFiledType(templateStructure.FieldName));
            DoorsGrid.Columns.Add(col);
            SetCellTextBoxStyle(col);
        }
        /// <summary>
        /// Replaces every column with the list ResetScreen returns, in that order.
        /// </summary>
        public void btnResetClick(object sender, RoutedEventArgs e)
        {
            var columns = VML.DoorViewModel.ResetScreen();
            // Reset columns come from the view model with their default widths.
            DoorsGrid.Columns.Clear();
            foreach (var col in columns)
            {
                DoorsGrid.Columns.Add(col);
            }
        }

        private void OnColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
           
        }

        private void ResetFilterButton_Click(object sender, RoutedEventArgs e)
        {
            VML.FilterViewModel.RemoveFilters();
        }

        /// <summary>
        /// Runs only when the value changes to a non-null one. It looks up columns by
        /// VML.DoorViewModel.EditingField, not by newValue, and copies their tag into
        /// EditingFieldType. Untagged columns leave the type unchanged, and if several columns
        /// match, the last one wins.
        /// </summary>
        public void EditingFieldChanged(object oldValue, object newValue)
        {
            if (newValue != null && !newValue.Equals(oldValue))
            {
                foreach (var column in DoorsGrid.Columns)
                {
                    if (column.SortMemberPath.Equals(VML.DoorViewModel.EditingField))
                    {
                        if (DataGridTag.GetTag(column) != null)
                        {
                            VML.DoorViewModel.EditingFieldType = (PackageFieldType)DataGridTag.GetTag(column);
                        }
                    }
                }
            }
        }

        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks are ignored while the loader spinner is showing.
            if (VML.LoaderViewModel.ShowSpinner)
            {
                return;
            }
            if (sender != null)
            {
                try
                {
                    // Any open extended flyout is hidden first; with a null EditingField nothing
                    // else opens.
                    VML.FlyoutsExtendedViewModel.HideFlyout();

                    if (VML.DoorViewModel.EditingField != null)
                    {
                        // "Status", "HB" and "DoorBundle" each have a dedicated flyout; every
                        // other field goes to the project codes flyout.
                        if (VML.DoorViewModel.EditingField.Equals("Status"))
                        {
                            var doorStatusFlyout = new DoorStatusFlyout();
                            VML.FlyoutStateViewModel.ValidateAndShowFlyout(doorStatusFlyout, AppStrings.StatusFieldSetup, false);
                        }
                        else if (VML.DoorViewModel.EditingField.Equals("HB"))
                        {
                            var bundlesFlyout = new BundlesFlyoutExtended(VML.MainWindow);
                            VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(bundlesFlyout, AppStrings.Hardware_Bundles_Flyout_Header);
                        }
                        else if (VML.DoorViewModel.EditingField.Equals("DoorBundle"))
                        {
                            VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(new DoorPackageFlyoutExtended(), AppStrings.DoorPackage);
                        }
                        else
                        {
                            OpenCodesFlyout();
                        }
                    }
                }
                catch (Exception e1)
                {
                    Logger.Error(e1, "DataGridRow_MouseDoubleClick");
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
        }

        /// <summary>
        /// Sets FromDoor and clears the other views' From flags even when no flyout opens. The
        /// codes flyout only opens if the selected field has codes.
        /// </summary>
        private void OpenCodesFlyout()
        {
            var hasCodes = VML.ProjectCodeViewModel.IsSelectedFieldHasCode();
            VML.DoorViewModel.FromDoor = true;
            VML.HardwareBundleViewModel.FromHardwarePackage = false;
            VML.HardwareBundleViewModel.FromHardwarePackageAdd = false;
            VML.DoorPivotFlyoutViewModel.FromDoorPivotView = false;
            VML.DoorPackageViewModel.FromDoorPackage = false;
            VML.DoorPackageAddFlyoutViewModel.FromDoorPackageAdd = false;
            if (hasCodes)
            {
                var projectCodesFlyout = new ProjectCodesFlyout();
                VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(projectCodesFlyout, AppStrings.ProjectSystemCodeHeader);
            }
        }

        private void FocusCurrentDoor()
        {
            // A null CurrentDoor leaves scroll position and focus as they are.
            var door = VML.DoorViewModel.CurrentDoor;
            if (door != null)
            {
                DoorsGrid.ScrollIntoView(door);
                DoorsGrid.Focus();
            }
        }

        public void ClearGrouping()
        {
            // Grouping is cleared only when the view model reports it as grouped, which keeps the
            // flag and the grid in step.
            if (VML.DoorViewModel.Grouped == true)
            {
                VML.DoorViewModel.Grouped = false;
                DoorsGrid.ClearGrouping();
            }
        }
        /// <summary>
        /// Groups by EditingField, or by the first column's field when that is null. It adds a
        /// group description without removing earlier ones, then scrolls the current door into
        /// view.
        /// </summary>
        public void GropBySelectedField()
        {
            if (CurrentColumn != null)
            {
                VML.DoorViewModel.Grouped = true;
                var field = VML.DoorViewModel.EditingField ?? DoorsGrid.Columns[0].SortMemberPath;
                DoorsGrid.MBGroupDescription.Add(new PropertyGroupDescription(field));
                var door = VML.DoorViewModel.CurrentDoor;
                if (door != null)
                {
                    var columns = DoorsGrid.Columns;
                    int currentIndex = CurrentColumn.DisplayIndex;
                    int count = columns.Count();
                    // The grid scrolls six columns to the right of the current one when that
                    // column exists. With index 3 of 12 it scrolls to columns[9]; with index 8, 14
                    // is out of range and it scrolls to the current column.
                    var rightExtremeCol = currentIndex + 6;
                    if (rightExtremeCol < count)
                    {
                        DoorsGrid.ScrollIntoView(door, columns[rightExtremeCol]);
                    }
                    else
                    {
                        DoorsGrid.ScrollIntoView(door, CurrentColumn);
                    }
                    DoorsGrid.Focus();
                }
            }
        }

        private void RightClickDelete_Click(object sender, RoutedEventArgs e)
        {
            VML.DoorViewModel.DeletePropertySingleAndMultipleContent();
        }

        private void DoorsGrid_ColumnHeaderDragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void DoorsGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var originalObject = e.OriginalSource;
            // A right click whose source's ToString is the plain Grid type name, meaning a Grid
            // element rather than a cell, gets no context menu.
            if (originalObject != null && originalObject.ToString().Equals("System.Windows.Controls.Grid"))
            {
                e.Handled = true;
            }
        }

        private void DoorsGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {

        }

        private void DoorsGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        { 
        }

        /// <summary>
        /// Only F8 is handled. It routes to the same flyouts as a double click, but by the grid's
        /// current column. A null current column throws and is logged as a project-level error.
        /// </summary>
        private void DoorsGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F8)
            {
                try
                {
                    VML.FlyoutsExtendedViewModel.HideFlyout();
                    if (DoorsGrid.CurrentColumn.SortMemberPath.Equals("Status"))
                    {
                        var doorStatusFlyout = new DoorStatusFlyout();
                        VML.FlyoutStateViewModel.ValidateAndShowFlyout(doorStatusFlyout, AppStrings.StatusFieldSetup, false);
                    }
                    else if (DoorsGrid.CurrentColumn.SortMemberPath.Equals("HB"))
                    {
                        var bundlesFlyout = new BundlesFlyoutExtended(VML.MainWindow);
                        VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(bundlesFlyout, AppStrings.Hardware_Bundles_Flyout_Header);
                    }
                    else if (DoorsGrid.CurrentColumn.SortMemberPath.Equals("DoorBundle"))
                    {
                        VML.FlyoutStateViewModel.ValidateAndShowExtendedFlyout(new DoorPackageFlyoutExtended(), AppStrings.DoorPackage);
                    }
                    else
                    {
                        OpenCodesFlyout();
                    }
                }
                catch (Exception e1)
                {
                    Logger.Error(e1, "DoorsGrid_KeyDown");
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
        }

        private void DoorsGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree to the nearest cell or column header. Clicks on headers, or
            // outside both, change nothing.
            DependencyObject depObj = (DependencyObject)e.OriginalSource;

            while (depObj != null && !(depObj is DataGridCell) && !(depObj is DataGridColumnHeader))
            {
                depObj = VisualTreeHelper.GetParent(depObj);
            }

            if (depObj == null) { return; }

            if (depObj is DataGridCell)
            {
                DataGridCell referenceCell = depObj as DataGridCell;

                DataGridBoundColumn column = ExtractBoundColumn(referenceCell);
                // The header must be a string; any other header gives null and no structure match,
                // so EditingField keeps its old value.
                string headerContent = (column ?? referenceCell.Column)?.Header as string;
                var doorTemplateStructure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(s => s.Header == headerContent);
                if (doorTemplateStructure?.FieldName != null)
                {
                    VML.DoorViewModel.EditingField = doorTemplateStructure?.FieldName;
                }

                while (depObj != null && !(depObj is DataGridRow))
                {
                    depObj = VisualTreeHelper.GetParent(depObj);
                }

                Door doorRef = (depObj as DataGridRow).Item as Door;

                if (doorRef != null)
                {
                    // CurrentDoor is moved only when zero or one door is selected, so
                    // right-clicking inside a multi-selection keeps that selection's current door.
                    if (VML.DoorViewModel.SelectedDoors == null || VML.DoorViewModel.SelectedDoors.Count <= 1)
                    {
                        VML.DoorViewModel.CurrentDoor = doorRef;
                    }
                }
                // Focusing the clicked cell makes later keyboard actions and the context menu act
                // on it.
                referenceCell.Focus();
                Keyboard.Focus(referenceCell);
            }
        }

        /// <summary>
        /// Returns null for template columns such as the attachment column, which the caller then
        /// replaces with the cell's own column.
        /// </summary>
        private DataGridBoundColumn ExtractBoundColumn(DataGridCell cell)
        {
            return cell.Column as DataGridBoundColumn;
        }

    }
}
