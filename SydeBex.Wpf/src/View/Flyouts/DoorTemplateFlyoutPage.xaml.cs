/*
 * Lets admin users edit a door template's ordered field list, shown in the ColumnsSelection grid.
 * From it they can save the template, remove or add fields, switch templates, reorder fields by
 * drag and drop, edit headers in a dialog and toggle package tags. Most actions first check
 * IsAnAdminUser and otherwise show the permission error, and checkbox handlers also flip the box
 * back. Awaited work is wrapped between LoaderViewModel.Add and Remove under a key made of the
 * type name, the caller name and a suffix. Drag and drop spans two handlers: CurrentCellChanged
 * records the source row in _previousRowIndex and starts the drag, then Drop moves that entry to
 * the row under the pointer and reselects it.
 */
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.DialogForms;
using SydeBex.Wpf.ViewModel;
using SydeBex.Wpf.ViewModel.Flyouts;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for DoorTemplateFlyoutPage.xaml
    /// </summary>
    public partial class DoorTemplateFlyoutPage : UserControl
    {
        /// <summary>
        /// Raised with "Saved" only after a save succeeds in SelectTemplateButton_Click, just
        /// before the flyout is hidden; a failed door-structure save returns before it.
        /// </summary>
        public ActionCompletedEvent TemplatedSaved;
        /// <summary>
        /// Index into SelectedStructure of the row a drag started from, set in
        /// ColumnsSelection_CurrentCellChanged; -1 (or any negative value) makes
        /// ColumnsSelection_Drop do nothing.
        /// </summary>
        private int _previousRowIndex = -1;

        public DoorTemplateFlyoutPage()
        {
            InitializeComponent();
            VML.DoorTemplateFlyoutViewModel.IsEnableTemplateChange();
        }
        #region Events

        /// <summary>
        /// Saves the template. In edit mode it persists the door structure, and on failure leaves
        /// the flyout open without raising TemplatedSaved. Otherwise it creates a new project;
        /// AddNewProject's result is not examined, so the event is raised and the flyout hidden
        /// once the call completes.
        /// </summary>
        private async void SelectTemplateButton_Click(object sender, RoutedEventArgs e)
        {
            string OverlayUpdatingDoorTemplateTitle = AppStrings.OverlayUpdatingDoorTemplate;
            //loader add
            string _loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "1";
            // Added before the admin check so the overlay covers every branch; each exit path,
            // including the early return on a failed save, must call Remove with the same key.
            VML.LoaderViewModel.Add(_loaderKey, ActivityType.API, OverlayUpdatingDoorTemplateTitle, ActivitySeverity.High, false);
            // is admin user
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                if (AddEditProjectsFlyoutViewModel.CurrentMode == AddEditProjectFlyoutViewModel.Mode.Edit)
                {
                    // The order matters: column orders are renumbered over the whole list, then
                    // the structure is adjusted, screens are updated, and only then is it saved.
                    // With 5 fields the range passed is 0 to 4.
                    VML.DoorTemplateViewModel.AdjustColumnOrders(0, VML.DoorTemplateViewModel.SelectedStructure.Count - 1);
                    VML.DoorTemplateFlyoutViewModel.AdjustTemplateStructure();
                    await ScreensViewModel.UpdateScreens();
                    // A false result means the structure was not stored; the loader is cleared
                    // here because the return skips the Remove at the end.
                    if (!await VML.ProjectViewModel.SetProjectDoorStructure())
                    {
                        VML.LoaderViewModel.Remove(_loaderKey);
                        return;
                    }
                    TemplatedSaved?.Invoke(sender, e, "Saved");
                    VML.FlyoutsViewModel.HideFlyout();
                }
                else
                {
                    VML.DoorTemplateViewModel.AdjustColumnOrders(0, VML.DoorTemplateViewModel.SelectedStructure.Count - 1);
                    await VML.ProjectViewModel.AddNewProject();
                    TemplatedSaved?.Invoke(sender, e, "Saved");
                    VML.FlyoutsViewModel.HideFlyout();
                }
            }
            else
            {
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
            VML.LoaderViewModel.Remove(_loaderKey);
        }

        /// <summary>
        /// Nothing is awaited, so the selected field is removed synchronously while the "please
        /// wait" overlay is shown.
        /// </summary>
        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "3";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayPleaseWait, ActivitySeverity.Low, false);

            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                VML.DoorTemplateFlyoutViewModel.RemoveSelectedField();
            }
            else
            {
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
            VML.LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Loads the template picked in the selector by name; non-admin users get no error here and
        /// the load is simply skipped.
        /// </summary>
        private async void TemplatesSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //is admin user
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                string _loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "4";
                VML.LoaderViewModel.Add(_loaderKey, ActivityType.API, AppStrings.OverlayPleaseWait, ActivitySeverity.Low, false);
                await VML.DoorTemplateFlyoutViewModel.SetDoorTemplateByName();
                VML.LoaderViewModel.Remove(_loaderKey);
            }
        }

        /// <summary>
        /// The page is stored as PreviousPage before the current flyout is hidden and the
        /// field-selection flyout is shown in its place.
        /// </summary>
        private async void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                VML.FlyoutsViewModel.PreviousPage = this;
                TemplateFieldSelectionFlyout panel = new TemplateFieldSelectionFlyout();
                VML.FlyoutsViewModel.HideFlyout();
                VML.FlyoutsViewModel.ShowFlyout(panel);
            }
            else
            {
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

        /// <summary>
        /// Walks the grid rows in display order and stops at the first one under the given
        /// position, then maps that row's item back to its index in SelectedStructure. Returns -1
        /// when no row is under the pointer or the item is not in the list.
        /// </summary>
        private int GetDataGridItemCurrentRowIndex(GetDragDropPosition position)
        {
            int curIndex = -1;
            for (int i = 0; i < ColumnsSelection.Items.Count; i++)
            {
                DataGridRow dataGridRow = UIUtil.GetDataGridRowItem(ColumnsSelection, i);
                if (UIUtil.IsTheMouseOnTargetRow(dataGridRow, position))
                {
                    var record = dataGridRow.Item as DoorTemplateStructure;
                    curIndex = VML.DoorTemplateViewModel.SelectedStructure.IndexOf(record);
                    break;
                }
            }
            return curIndex;
        }

        private void ColumnsSelection_Drop(object sender, DragEventArgs e)
        {
            if (_previousRowIndex < 0) { 
                return;
            }
            // Wrapping e.GetPosition in the delegate lets the helper measure the drop point
            // against each row.
            int index = GetDataGridItemCurrentRowIndex(new GetDragDropPosition(e.GetPosition));

            // The moved field's FieldName is read before the shift so the same field can be found
            // and reselected afterwards.
            var uniqueId = ((DoorTemplateStructure)ColumnsSelection.SelectedItem).FieldName;

            if (index < 0)
            {
                return;
            }
            // Dropping onto the source row changes nothing. Dragging from row 1 to row 3 calls
            // ShiftDoorTemplates(1, 3) and then reselects the field by name.
            if (_previousRowIndex == index)
            {
                return;
            }
            else
            {
                VML.DoorTemplateViewModel.ShiftDoorTemplates(_previousRowIndex, index);
                FocusOnNewIndex(uniqueId);
            }

        }

        /// <summary>
        /// FieldName serves as the field's identity across the reorder: First takes the first match
        /// and throws InvalidOperationException if none matches.
        /// </summary>
        private void FocusOnNewIndex(string uniqueId)
        {
            DoorTemplateStructure movedField =
                ColumnsSelection.ItemsSource.OfType<DoorTemplateStructure>().First(t => t.FieldName.Equals(uniqueId));
            ColumnsSelection.SelectedItem = movedField;
        }

        /// <summary>
        /// A drag starts only when the current cell is in the column whose SortMemberPath is
        /// "Header". The source row is found from the mouse position at that moment.
        /// DragDrop.DoDragDrop blocks until the drag ends, so ColumnsSelection_Drop runs while this
        /// handler is still inside that call.
        /// </summary>
        private void ColumnsSelection_CurrentCellChanged(object sender, EventArgs e)
        {
            // Column is null when the grid has no current cell.
            if (ColumnsSelection.CurrentCell.Column == null) { 
                return;
            }

            var isOnTargetColumn = ColumnsSelection.CurrentCell.Column.SortMemberPath.Equals("Header");
            if(isOnTargetColumn)
            {
                _previousRowIndex = GetDataGridItemCurrentRowIndex(new GetDragDropPosition(Mouse.GetPosition));

                if (_previousRowIndex < 0) { 
                    return;
                }

                // The SelectedStructure index is used directly as the grid's SelectedIndex, which
                // relies on the grid showing the list in the same order. Selecting the row makes
                // SelectedItem the dragged field, which Drop reads.
                ColumnsSelection.SelectedIndex = _previousRowIndex;
                var selectedItem = VML.DoorTemplateViewModel.SelectedStructure[_previousRowIndex];
                if (selectedItem == null)
                {
                    return;
                }

                ColumnsSelection.SelectedItem = selectedItem ;
                DragDropEffects effect = DragDropEffects.Move;
                DragDrop.DoDragDrop(ColumnsSelection, selectedItem, effect);
            }
        }

        /// <summary>
        /// Editing headers is skipped while the spinner is showing. Otherwise, on a Header cell,
        /// editable fields are prepared and headers are updated only when the dialog returns true.
        /// </summary>
        private async void ColumnsSelection_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //in the middle of a refresh return
            if (VML.LoaderViewModel.ShowSpinner == true)
            {
                return;
            }

            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                var column = ColumnsSelection.CurrentCell.Column;
                if (column != null)
                {
                    var currentHeader = ColumnsSelection.CurrentCell.Column.SortMemberPath;
                    if (currentHeader.Equals("Header"))
                    {
                        VML.DoorTemplateFlyoutViewModel.SetTemplateEditableFields();
                        ProjectTemplateInputDialog window = new ProjectTemplateInputDialog();
                        if (window.ShowDialog(VML.MainWindow) == true)
                        {
                            //loader add
                            string _loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
                            // The key here is type name and caller name with no suffix, and the
                            // overlay has no title.
                            VML.LoaderViewModel.Add(_loaderKey, ActivityType.Loading, null, ActivitySeverity.Low, false);
                            await VML.DoorTemplateFlyoutViewModel.UpdateTemplateHeaders();
                            //loader remove
                            VML.LoaderViewModel.Remove(_loaderKey);
                        }
                    }
                }
            }
            else
            {
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

        /// <summary>
        /// Hands the grid and the drag event to ScrollOnDragging on every preview drag-over.
        /// </summary>
        private void ColumnsSelection_PreviewDragOver(object sender, DragEventArgs e)
        {
           FrameworkElementExtensions.ScrollOnDragging(sender as FrameworkElement, e, 0);
        }

        /// <summary>
        /// prevent the user from deleting with the delete key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreventDeleteKey(object sender, ExecutedRoutedEventArgs e)
        {
            //do nothing

        }

        /// <summary>
        /// The branch follows SelectedField.IsHardwarePackage as read after the click: true asks to
        /// confirm the selection, false to confirm removal. Non-admin clicks are undone by negating
        /// IsChecked.
        /// </summary>
        private async void FieldHardwarePackageTag_Click(object sender, RoutedEventArgs e)
        {
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                CheckBox checkBox = sender as CheckBox;

                var doorTemplateStructure = VML.DoorTemplateFlyoutViewModel.SelectedField;
                if (doorTemplateStructure.IsHardwarePackage)
                {
                    await HandleHardwareFieldSelection(checkBox, doorTemplateStructure.FieldName);
                }
                else
                {
                    await HandleHardwareFieldDeSelection(checkBox, doorTemplateStructure.FieldName);
                }
            }
            else
            {
                CheckBox checkBox = sender as CheckBox;
                checkBox.IsChecked = !checkBox.IsChecked;
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

        /// <summary>
        /// Only fields of type Door are handled; for other field types the click is neither
        /// confirmed nor reverted.
        /// </summary>
        private async void FieldDoorPackageTag_Click(object sender, RoutedEventArgs e)
        {
            if (VML.ProjectViewModel.IsAnAdminUser())
            {
                CheckBox checkBox = sender as CheckBox;

                var doorTemplateStructure = VML.DoorTemplateFlyoutViewModel.SelectedField;

                if (doorTemplateStructure.FieldType == DoorFieldType.Door)
                {
                    if (doorTemplateStructure.IsDoorPackage)
                    {
                        await HandleDoorFieldSelection(checkBox, doorTemplateStructure.FieldName);
                    }
                    else
                    {
                        await HandleDoorPackageFieldDeselection(checkBox, doorTemplateStructure.FieldName);
                    }
                }
            }
            else
            {
                CheckBox checkBox = sender as CheckBox;
                checkBox.IsChecked = !checkBox.IsChecked;
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

        #endregion Events


        #region Check Box Click Handler Helpers

        /// <summary>
        /// Counts doors that carry the field. If there are any, the count is shown and anything but
        /// Yes unchecks the box; a count of 0 asks nothing and leaves the box checked. With 12
        /// doors the message reads count text, " 12", a newline, then the warning text.
        /// </summary>
        private async Task HandleHardwareFieldSelection(CheckBox checkBox, string fieldName)
        {
            string OverlayUpdatingDoorTemplateTitle = AppStrings.OverlayUpdatingDoorTemplate;
            //loader add
            string _loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "5";
            VML.LoaderViewModel.Add(_loaderKey, ActivityType.API, OverlayUpdatingDoorTemplateTitle, ActivitySeverity.Low, false);
            long totalDoorCount = await HardwareBundleViewModel.GetDoorsWithField(fieldName);

            if (totalDoorCount > 0)
            {

                if (MessageBox.Show(AppStrings.FileldsAdd_DoorExistsMessage_DoorCount + " " +
                    totalDoorCount.ToString() + "\n" +
                    AppStrings.FileldsAdd_DoorExistsMessage,
                    AppStrings.FileldsAdd_DoorExistsMessage_Warning, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    checkBox.IsChecked = false;
                }
            }
            //loader remove
            VML.LoaderViewModel.Remove(_loaderKey);
        }
        /// <summary>
        /// Same flow as the hardware selection, but the door count comes from DoorPackageViewModel.
        /// </summary>
        private async Task HandleDoorFieldSelection(CheckBox checkBox, string fieldName)
        {
            string OverlayUpdatingDoorTemplateTitle = AppStrings.OverlayUpdatingDoorTemplate;
            //loader add
            string _loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "6";
            VML.LoaderViewModel.Add(_loaderKey, ActivityType.API, OverlayUpdatingDoorTemplateTitle, ActivitySeverity.Low, false);
            long totalDoorCount = await VML.DoorPackageViewModel.GetDoorsWithField(fieldName);

            if (totalDoorCount > 0)
            {
                if (MessageBox.Show(AppStrings.FileldsAdd_DoorExistsMessage_DoorCount + " " +
                    totalDoorCount.ToString() + "\n" +
                    AppStrings.FileldsAdd_DoorExistsMessage,
                    AppStrings.FileldsAdd_DoorExistsMessage_Warning, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    checkBox.IsChecked = false;
                }
            }
            //loader remove
            VML.LoaderViewModel.Remove(_loaderKey);
        }

        /// <summary>
        /// Counts hardware packages using the field. Declining the warning re-checks the box, and
        /// with no packages it stays unchecked. The count is placed directly before the message
        /// text with no separator.
        /// </summary>
        private async Task HandleHardwareFieldDeSelection(CheckBox checkBox, string fieldName)
        {
            string OverlayUpdatingDoorTemplateTitle = AppStrings.OverlayUpdatingDoorTemplate;
            //loader add
            string _loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "7";
            VML.LoaderViewModel.Add(_loaderKey, ActivityType.API, OverlayUpdatingDoorTemplateTitle, ActivitySeverity.Low, false);
            long curCount = await HardwareBundleViewModel.GetHardwarePackageCountWithField(fieldName);

            if (curCount > 0)
            {
                if (MessageBox.Show(curCount + AppStrings.FieldDeletionAffectingHardwarePackagesMessageBoxTextPart,
                                AppStrings.FieldDeletionAffectingHardwarePackagesMessageBoxTitle,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    checkBox.IsChecked = true;
                }
            }
            //loader remove
            VML.LoaderViewModel.Remove(_loaderKey);
        }

        /// <summary>
        /// Counts door packages using the field; anything but Yes re-checks the box, keeping the
        /// tag on.
        /// </summary>
        private async Task HandleDoorPackageFieldDeselection(CheckBox checkBox, string fieldName)
        {
            string OverlayUpdatingDoorTemplateTitle = AppStrings.OverlayUpdatingDoorTemplate;
            //loader add
            string _loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + "8";
            VML.LoaderViewModel.Add(_loaderKey, ActivityType.API, OverlayUpdatingDoorTemplateTitle, ActivitySeverity.Low, false);
            long curCount = await VML.DoorPackageViewModel.GetDoorPackageCountWithField(fieldName);

            if (curCount > 0)
            {
                if (MessageBox.Show(AppStrings.FileldsAdd_PackagesExistsMessage_PackageCount + curCount.ToString() + "\n" + AppStrings.FileldsAdd_PackageExistsMessage,
                        AppStrings.FileldsAdd_PackageExistsMessage_Warning, MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    checkBox.IsChecked = true;
                }
            }
            //loader remove
            VML.LoaderViewModel.Remove(_loaderKey);
        }
        #endregion Check Box Click Handler Helpers

        /// <summary>
        /// Admin clicks need no handling here; a non-admin click is undone by negating IsChecked,
        /// then the permission error is shown.
        /// </summary>
        private void HasCodeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            //is admin user
            if (!VML.ProjectViewModel.IsAnAdminUser())
            {
                CheckBox checkBox = sender as CheckBox;
                checkBox.IsChecked = !checkBox.IsChecked;
                VML.ProjectViewModel.ShowAdminPermissionError();
            }
        }

    }
}
