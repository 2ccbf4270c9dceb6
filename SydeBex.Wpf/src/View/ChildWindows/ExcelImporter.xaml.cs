/*
 * Hosts an Excel import window that forwards nearly all work to the shared ExcelImporterViewModel.
 * On construction it hands that view model references to its named grid, search box and error
 * buttons, loads the two column cell styles from its resources and sets the title from the current
 * project. When the window loads it opens a file picker, validates the chosen path, and loads the
 * sheet through MBWorker while busy overlays are shown. Grid events then feed row selection, the
 * focused column and header clicks into the view model.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Utils;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Models = SydeBex.Wpf.Models;
using Control = System.Windows.Controls.Control;

namespace SydeBex.Wpf.View.ChildWindows
{
    public partial class ExcelImporter : MBWindow
    {
        #region Fields
        /// <summary>
        /// Column currently shown with the highlighted cell style, so it can be put back to the
        /// normal style when another column is focused.
        /// </summary>
        private DataGridColumn LastSelectedColumn;

        private Style HighlightedColumnCellStyle;
        private Style NormalColumnCellStyle;
        #endregion
        #region Constructor

        public ExcelImporter()
        {
            // Must run first: the named elements and XAML resources read by the next two calls
            // exist only after it.
            InitializeComponent();
            ExposeUiReferences();
            InitHighlightedColumnStyle();

            this.ApplyProjectContext();
        }

        private void ApplyProjectContext()
        {
            // Builds "<project name> - <header text>", so the project must already be set when
            // this window is created.
            this.Title = ProjectViewModel.CurrentProject.Name + " - " + SydeBex.Wpf.Properties.AppStrings.DoorExcelImportWindowHeader;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Load the selected excel file.
        /// </summary>
        private async void LoadFileAsync()
        {
            System.Windows.Forms.OpenFileDialog theDialog = new System.Windows.Forms.OpenFileDialog();
            // The filter is the localized label followed by the file type pattern read from the
            // DoorExcelFileTypes app setting.
            theDialog.Filter = SydeBex.Wpf.Properties.AppStrings.ProjectDocument + ConfigurationManager.AppSettings.Get("DoorExcelFileTypes");
            if (theDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                // Add loader for busy indicator
                var theCallerKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
                // Busy overlay for the whole import, keyed by class and caller name and removed
                // directly once loading ends.
                LoaderViewModel.Add(theCallerKey, Models.ActivityType.Rendering, Properties.AppStrings.OverlayImportDoorBusyMessage, Models.ActivitySeverity.High, false, 0);

                string theFileName = theDialog.FileName;
                if (this.IsValidFilename(theFileName))
                {

                    try
                    {
                        // Second overlay that covers grid rendering and is removed separately
                        // below.
                        LoaderViewModel.Add("ExcelImporter_LoadingGrid", Models.ActivityType.Rendering, Properties.AppStrings.OverlayImportDoorBusyMessage, Models.ActivitySeverity.High, false, 0);
                        // Awaited, so the grid flags and automatic headers are set only after
                        // LoadExcelData has returned.
                        await MBWorker.RunAsync(() =>
                        {
                            ExcelImporterViewModel.LoadExcelData(theFileName);
                        });
                        ExcelImporterViewModel.IsGridShown = true;
                        ExcelImporterViewModel.IsImportButtonEnabled = true;
                        ExcelImporterViewModel.SetAutoHeaders();
                    }
                    catch (IOException)
                    {
                        // An unreadable file, for example one locked by another program, gets a
                        // message box; any other error is only logged. In both cases control falls
                        // through to the overlay removal.
                        MessageBox.Show(SydeBex.Wpf.Properties.AppStrings.FileOpenErrorMessageContent, SydeBex.Wpf.Properties.AppStrings.FileOpenErrorMessageHeader, MessageBoxButton.OK);
                    }
                    catch (Exception error)
                    {
                        Logger.Error(error);
                    }

                    // Remove the loader
                    LoaderViewModel.Remove(theCallerKey);
                    // Queued at ApplicationIdle, which the dispatcher runs only after higher
                    // priority work such as layout and rendering, so the overlay stays up while
                    // the filled grid is drawn.
                    MBWorker.BeginInvokeDispatcher(DispatcherPriority.ApplicationIdle, () =>
                    {
                        LoaderViewModel.Remove("ExcelImporter_LoadingGrid");
                    });
                }
            }
        }

        /// <summary>
        /// Returns false if the name contains any character from Path.GetInvalidPathChars. The set
        /// is escaped and wrapped in a regex character class, so one matching character anywhere
        /// rejects the name.
        /// </summary>
        private bool IsValidFilename(string fileName)
        {
            string theInvalidStr = Regex.Escape(new string(System.IO.Path.GetInvalidPathChars()));
            Regex theRegex = new Regex("[" + theInvalidStr + "]");
            if (theRegex.IsMatch(fileName))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region ButtonEvents
        public void IgnoreRowButton_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the rows stored by OnCellSelectionChange; nothing happens if none have been
            // stored.
            if (ExcelImporterViewModel.SelectedRows != null)
            {
                ExcelImporterViewModel.AddIgnoredRows(ExcelImporterViewModel.SelectedRows);
                foreach (var column in ExcelDataGrid.Columns)
                {
                    column.CellStyle = HighlightedColumnCellStyle;
                    column.CellStyle = NormalColumnCellStyle;
                }
            }
        }

        public void UnignoreRowButton_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelImporterViewModel.SelectedRows != null)
            {
                ExcelImporterViewModel.RemoveIgnoredRow(ExcelImporterViewModel.SelectedRows);
            }
        }

        public void RemoveSelectedHeaderButton_Click(object sender, RoutedEventArgs e)
        {

        }
        public void OpenFileButton_Click(object sender, RoutedEventArgs e)
        {
            ExcelImporterViewModel.IsGridShown = false;
            LoadFileAsync();
            ExcelImporterViewModel.IsGridShown = true;
        }
        #endregion
        #region EventHandlers
        private void OnCellSelectionChange(object sender, SelectedCellsChangedEventArgs e)
        {
            // Hands the grid's selected items to the view model so the ignore and unignore buttons
            // can act on them.
            ExcelImporterViewModel.SelectedRows = ExcelDataGrid.SelectedItems;
        }

        private void OnCellFocused(object sender, RoutedEventArgs e)
        {
            // The view model handles the cell first, then the focused column is restyled.
            ExcelImporterViewModel.OnSelectCell();
            HighlightCurrentColumn();
        }

        private void DataGridColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var selectedHeader = sender as DataGridColumnHeader;
            string headerContent = selectedHeader.Content?.ToString();
            // Only headers with text that does not parse as an integer select and unset a column.
            // For example "Height" is handled, while "3" or an empty header is ignored.
            if (!string.IsNullOrEmpty(headerContent) && !int.TryParse(headerContent, out var index))
            {
                SelectColumn(selectedHeader.Column);
                ExcelImporterViewModel.UnsetColumnHeader(selectedHeader.Column);
            }
        }

        private void DataGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Only the first selected cell is used, and only when its row item is a
            // DoorTemplateStructure.
            if (dataGrid.SelectedCells != null && dataGrid.SelectedCells.Count > 0)
            {
                DataGridCellInfo currentCell = dataGrid.SelectedCells[0];
                var structure = currentCell.Item as Models.DoorTemplateStructure;
                if (structure != null)
                {
                    ExcelImporterViewModel.SetColumnHeaderWrapper(structure);
                }
            }
        }
        #endregion
        #region ViewModelSetups
        private void ValidateContent()
        {

        }

        private void ExposeUiReferences()
        {
            // Gives the view model direct access to these controls; it must run after
            // InitializeComponent, since the fields are null before that.
            ExcelImporterViewModel.ExcelDataGrid = ExcelDataGrid;
            ExcelImporterViewModel.HeadersListGrid = HeadersListGrid;
            ExcelImporterViewModel.HeadersSearchBox = HeadersSearchBox;
            ExcelImporterViewModel.ErrorTryAgainButton = ErrorTryAgainButton;
            ExcelImporterViewModel.ErrorCancelButton = ErrorCancelButton;
        }
        #endregion
        #region ColumnHighlightCode
        private void InitHighlightedColumnStyle()
        {
            // Both styles come from this window's resources by key; a missing key yields null.
            NormalColumnCellStyle = (Style)Resources["NormalColumnCellStyle"];
            HighlightedColumnCellStyle = (Style)Resources["HighlightedColumnCellStyle"];
        }

        private void HighlightCurrentColumn()
        {
            // Resets the previous column first, so at most one column carries the highlighted
            // style at a time.
            if (LastSelectedColumn != null)
            {
                LastSelectedColumn.CellStyle = NormalColumnCellStyle;
            }
            LastSelectedColumn = ExcelDataGrid.CurrentColumn;
            ExcelDataGrid.CurrentColumn.CellStyle = HighlightedColumnCellStyle;
        }

        private void SelectColumn(DataGridColumn column)
        {
            // Records the column whose header was clicked; DataGridColumnHeader_Click calls this
            // before UnsetColumnHeader.
            ExcelImporterViewModel.SelectedColumn = column;
        }
        #endregion

        #region View Events
        private void ErrorTryAgainButtonClick(object sender, RoutedEventArgs e)
        {
            ExcelImporterViewModel.OnErrorTryAgainButtonClick();
        }

        private void ErrorCancelButtonClick(object sender, RoutedEventArgs e)
        {
            ExcelImporterViewModel.OnErrorCancelButtonClick();
        }

        private void ImportButtonClick(object sender, RoutedEventArgs e)
        {
            ExcelImporterViewModel.OnImportButtonClick();
        }

        private void AutoHeadersButtonClick(object sender, RoutedEventArgs e)
        {
            ExcelImporterViewModel.SetAutoHeaders();
        }

        private void HeaderSearchInputKeyUp(object sender, KeyEventArgs e)
        {
            ExcelImporterViewModel.OnHeaderSearchInputKeyUp();
        }

        private void ClearHeaderSearchTextButtonClick(object sender, RoutedEventArgs e)
        {
            ExcelImporterViewModel.ClearHeaderSearchText();
        }
        #endregion

        #region ExcelGridEvents
        /// <summary>
        /// Takes the text from the edit box and passes it to the view model along with the grid and
        /// the event arguments.
        /// </summary>
        private void CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var datagrid = sender as DataGrid;
            var cellContent = e.EditingElement as TextBox;
            ExcelImporterViewModel.OnMappedColumnCellChanged(cellContent.Text, datagrid, e);
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Opens the file picker as soon as the window is shown, so loading starts without a
        /// separate button press.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadFileAsync();
        }
        #endregion
    }
}
