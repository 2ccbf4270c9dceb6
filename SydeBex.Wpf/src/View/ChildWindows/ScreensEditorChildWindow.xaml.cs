/*
 * Lets the user create, clone, rename, lock, delete, import and activate screens, and edit the
 * door-grid columns each screen holds. Handlers read a name from a dialog or a Screen or
 * ScreenDetailWrapper from the clicked button's Tag, call ScreensEditorViewModel, and most then
 * call UpdateCurrentScreenColumns. DestObjs holds the visible column entries and SrcObjs the
 * hidden ones, as hiding an empty column moves its entry from one list to the other. Widths are
 * measured in the doorGridHide grid, which the constructor hands to the view model. Closing the
 * window runs MBWindow_Closed, except after activation, which detaches that handler and does its
 * own update.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ScreensEditor;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.DialogForms;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBDataGridExtended;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

/*
* ScreensEditorChildWindow.xaml.cs
* ----------------------------------
* Interaction logic for ScreensEditorChildWindow.xaml
*/
namespace SydeBex.Wpf.View.ChildWindows
{
    public partial class ScreensEditorChildWindow : MBWindow
    {

        public ScreensEditorChildWindow()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since doorGridHide is only created when the XAML
            // loads.
            ScreensEditorViewModel.DoorGridHide = doorGridHide;
        }

        private async void BtnNewScreen_Click(object sender, RoutedEventArgs e)
        {
            TextInputDialog dialog = new TextInputDialog(AppStrings.ScreensEditor_CreateScreen, AppStrings.ScreensEditor_CreateScreenInputLabel);
            bool? dialogResult = dialog.ShowDialog(this);

            if (dialogResult == true)
            {
                string input = dialog.InputText;
                // Only a dialog confirmed with OK and a name holding a non-whitespace character
                // creates a screen; a name of "   " lands in the message branch.
                if (!string.IsNullOrEmpty(input) && !string.IsNullOrWhiteSpace(input))
                {
                    await ScreensEditorViewModel.CreateScreenFromWorkspace(input);
                }
                else
                {
                    MessageBox.Show(AppStrings.ScreensEditor_InvalidScreenName, AppStrings.ScreensEditor_InvalidScreenName_MustBeNonEmpty, MessageBoxButton.OK);
                }
            }
        }

        private async void BtnCloneScreen_Click(object sender, RoutedEventArgs e)
        {
            TextInputDialog dialog = new TextInputDialog(AppStrings.ScreensEditor_CloneScreen, AppStrings.ScreensEditor_CloneScreenInputLabel);
            bool? dialogResult = dialog.ShowDialog(this);

            if (dialogResult == true)
            {
                string input = dialog.InputText;
                if (!string.IsNullOrEmpty(input) && !string.IsNullOrWhiteSpace(input))
                {
                    // The typed name is passed to CloneSelectedScreen, so the clone is based on
                    // whatever screen is selected when OK is pressed.
                    await ScreensEditorViewModel.CloneSelectedScreen(input);
                }
                else
                {
                    MessageBox.Show(AppStrings.ScreensEditor_InvalidScreenName, AppStrings.ScreensEditor_InvalidScreenName_MustBeNonEmpty, MessageBoxButton.OK);
                }
            }
        }

        private async void BtnActivateScreen_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("BtnActivateScreen_Click") + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.OverlayApplyScreens, ActivitySeverity.High);

            // Detaching first keeps Close() from running MBWindow_Closed, so its column update and
            // reapply do not run alongside the update and activation below.
            Closed -= MBWindow_Closed;
            LoaderViewModel.Remove(loaderKey);
            Close();

            // Runs after the window has closed, so columns are updated before the selected screen
            // is activated.
            await ScreensEditorViewModel.UpdateCurrentScreenColumns();
            await ScreensEditorViewModel.ActivateScreen(ScreensEditorViewModel.SelectedScreen);
        }

        /// <summary>
        /// Hides every column of the doors grid for which no door has a value, checking one column
        /// at a time.
        /// </summary>
        private async void btnHideAllEmptyColumns_Click(object sender, RoutedEventArgs e)
        {
            // The rows are taken here, on the UI thread that owns the grid.
            var items = VML.DoorPage.DoorsGrid?.ItemsSource.Cast<Door>().ToList();
            foreach (DataGridColumn column in VML.DoorPage.DoorsGrid.Columns)
            {
                if (column != null)
                {
                    bool isEmpty = true;
                    // Concatenating with string.Empty turns a null SortMemberPath into "", giving
                    // the lambda and the lookup below a non-null name.
                    string copyColumn = column.SortMemberPath + string.Empty;
                    // The scan runs off the UI thread and writes to the captured isEmpty, which is
                    // read back here once the await resumes.
                    await Task.Run(() =>
                    {
                        // An InvalidCastException ends the scan and leaves isEmpty at whatever
                        // value it had then.
                        try
                        {
                            if (items != null)
                            {
                                foreach (Door door in items)
                                {
                                    object value = ObjectUtil.GetPropertyInfo(door, copyColumn);
                                    // Stops at the first value whose text is not empty: a door
                                    // holding "0" keeps the column, while a column of only null
                                    // and "" stays empty.
                                    if (value != null && value?.ToString() != string.Empty)
                                    {
                                        isEmpty = false;
                                        break;
                                    }
                                }
                            }
                        }
                        catch (InvalidCastException)
                        {
                        }
                    });

                    if (isEmpty)
                    {
                        // The column is matched to a visible entry through its FieldName; a column
                        // with no matching entry is left alone.
                        var item = ScreensEditorViewModel.DestObjs.ToList().Where(x => x.ScreenDetail.FieldName.Equals(copyColumn)).FirstOrDefault();
                        if (item is not null)
                        {
                            item.ScreenDetail.Visible = false;
                            // Marking the entry invisible and moving it to SrcObjs lists it with
                            // the hidden columns.
                            ScreensEditorViewModel.DestObjs.Remove(item);
                            ScreensEditorViewModel.SrcObjs.Add(item);
                        }
                    }
                }
            }

            // Called once, after every column has been checked.
            await ScreensEditorViewModel.UpdateCurrentScreenColumns();
        }

        private async void btnShowHideQtyColumns_Click(object sender, RoutedEventArgs e)
        {
            ScreensEditorViewModel.ShowHideQtyColumns();
            await ScreensEditorViewModel.UpdateCurrentScreenColumns();
        }

        private async void ColBtnAutoResize_Click(object sender, RoutedEventArgs e)
        {
            // Clearing drops columns added by earlier measurements, so this click measures only
            // its own column.
            doorGridHide.Columns.Clear();
            ScreenDetailWrapper screenDetailWrapper = (ScreenDetailWrapper)((Button)sender).Tag;
            await AutoResizeColumn(screenDetailWrapper);
            await ScreensEditorViewModel.UpdateCurrentScreenColumns();
        }

        private async Task AutoResizeColumn(ScreenDetailWrapper screenDetailWrapper)
        {
            DataGridTextColumn column = new DataGridTextColumn()
            {
                Header = screenDetailWrapper.Header,
                FontWeight = FontWeight.FromOpenTypeWeight(800),
                FontSize = 11,
                Binding = new Binding(screenDetailWrapper.ScreenDetail.FieldName)
            };

            doorGridHide.Columns.Add(column);

            if (column != null)
            {
                // Auto width sizes the column to its header and cell content at weight 800, size
                // 11.
                column.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
                // Background priority runs after layout, so ActualWidth is already measured when
                // the callback reads it; awaiting waits for the callback.
                await System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // Example: an ActualWidth of 87.6 becomes 88, and the stored width is 88 plus
                    // both deltas.
                    screenDetailWrapper.VarWidth = Convert.ToInt32(column.ActualWidth) + ScreensEditorViewModel.COLUMN_PADDING_DELTA + ScreensEditorViewModel.COLUMN_RESIZE_FIX_DELTA;
                }));
            }
        }

        private void GridScreenNameContainer_MouseEnter(object sender, MouseEventArgs e)
        {
            // The flag follows the mouse entering and leaving the name container, not keyboard
            // focus.
            ScreensEditorViewModel.IsTxtScreenNameFocused = true;
        }

        private void GridScreenNameContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            ScreensEditorViewModel.IsTxtScreenNameFocused = false;
        }

        private async void BtnUpdateScreenName_Click(object sender, RoutedEventArgs e)
        {
            await ScreensEditorViewModel.UpdateSelectedScreen();
        }

        private async void BtnAutoResizeAll_Click(object sender, RoutedEventArgs e)
        {
            // Copies of both lists are walked, visible entries first, and each width is measured
            // before the next column is added.
            var destColumns = ScreensEditorViewModel.DestObjs.ToList();
            foreach (ScreenDetailWrapper screenDetailWrapper in destColumns)
            {
                await AutoResizeColumn(screenDetailWrapper);
            }

            var srcColumns = ScreensEditorViewModel.SrcObjs.ToList();
            foreach (ScreenDetailWrapper screenDetailWrapper in srcColumns)
            {
                await AutoResizeColumn(screenDetailWrapper);
            }

            await ScreensEditorViewModel.UpdateCurrentScreenColumns();
        }

        private async void BtnCreateTemplate_Click(object sender, RoutedEventArgs e)
        {
            bool createScreenTemplates = await TemplateViewModel.CreateScreenTemplates(ScreensEditorViewModel.SelectedScreen);

            // A false result shows no message here.
            if (createScreenTemplates)
            {
                MessageBox.Show(AppStrings.ScreensEditor_CreateTemplate_Successfull_Title, AppStrings.ScreensEditor_CreateTemplate_Successfull_Text, MessageBoxButton.OK);
            }
        }

        private async void BtnDeleteScreen_Click(object sender, RoutedEventArgs e)
        {
            var dialogResult = MessageBox.Show(AppStrings.ScreensEditor_DeleteScreen_Confirm_Body, AppStrings.ScreensEditor_DeleteScreen_Confirm_Title, MessageBoxButton.YesNo);

            if (dialogResult == MessageBoxResult.Yes)
            {
                // Each row's delete button carries its Screen in Tag.
                Screen screen = (Screen)((Button)sender).Tag;
                await ScreensEditorViewModel.DeleteScreen(screen);
            }
        }

        private async void BtnImport_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the template window opens, so OpenScreenTemplates runs with
            // it already set.
            ScreenTemplateViewModel.IsFromScreenEditor = true;
            await MenuControlViewModel.OpenScreenTemplates(this);
        }

        private async void BtnLockScreen_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName("BtnLockScreen_Click");
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, null, ActivitySeverity.Low);

            Screen screen = (Screen)((Button)sender).Tag;
            // Toggles the lock on the Tag's screen and passes the changed screen to UpdateScreen
            // with true.
            screen.Locked = !screen.Locked;
            await ScreensEditorViewModel.UpdateScreen(screen, true);

            LoaderViewModel.Remove(loaderKey);
        }

        private async void MBWindow_Closed(object sender, EventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName("MBWindow_Closed") + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.OverlayPleaseWait, ActivitySeverity.High);

            // The overlay stays up while the current columns are updated.
            await ScreensEditorViewModel.UpdateCurrentScreenColumns();

            LoaderViewModel.Remove(loaderKey);

            // Screens are reapplied only when the selected screen has the same id as the screen
            // stored in the current project settings.
            if (UserSettingsViewModel.CurrentProjectSettings.ScreenId == ScreensEditorViewModel.SelectedScreen?.Id)
            {
                ScreensViewModel.TriggerApplyScreens();
            }
        }
    }
}
