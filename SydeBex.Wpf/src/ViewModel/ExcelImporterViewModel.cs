using Newtonsoft.Json.Linq;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.Validators;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.ChildWindows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The Excel door import: reads the first sheet of a workbook into the importer grid, maps its
    /// columns to door fields (by a header row or by values shared with the project's doors),
    /// validates the mapped columns and adds new doors or updates the doors whose door number
    /// exists. It drives the controls of the ExcelImporter window directly.
    /// </summary>
    public class ExcelImporterViewModel : BaseViewModel
    {
        private ExcelImporter _window;
        private int _columnCount;
        private List<DoorTemplateStructure> _importFields = new List<DoorTemplateStructure>();
        private CollectionView _headersView;
        private bool _isGridShown;
        private bool _isImportButtonEnabled;
        private string _errorMessage;

        public DataGrid ExcelDataGrid { get; set; }
        public DataGrid HeadersListGrid { get; set; }
        public TextBox HeadersSearchBox { get; set; }
        public Button ErrorTryAgainButton { get; set; }
        public Button ErrorCancelButton { get; set; }

        /// <summary>
        /// The rows of the sheet, keyed by column index.
        /// </summary>
        public List<dynamic> ExcelRows { get; private set; } = new List<dynamic>();

        public IList SelectedRows { get; set; }

        /// <summary>
        /// The grid column that a field picked from the headers list is mapped to.
        /// </summary>
        public DataGridColumn SelectedColumn { get; set; }

        /// <summary>
        /// Rows left out of the import, the header row among them.
        /// </summary>
        public List<dynamic> IgnoredRows { get; private set; } = new List<dynamic>();

        /// <summary>
        /// The row holding the column headers of the sheet.
        /// </summary>
        public object HeaderRowInGrid { get; set; }

        /// <summary>
        /// The mapped columns: column key to door field name.
        /// </summary>
        public Dictionary<string, string> SelectedHeaders { get; } = new Dictionary<string, string>();

        public bool IsGridShown
        {
            get => _isGridShown;
            set
            {
                _isGridShown = value;
                OnPropertyChanged("IsGridShown");
            }
        }

        public bool IsImportButtonEnabled
        {
            get => _isImportButtonEnabled;
            set
            {
                _isImportButtonEnabled = value;
                OnPropertyChanged("IsImportButtonEnabled");
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Opens a new importer window over the owner with an empty import.
        /// </summary>
        public void Open(MBWindow owner)
        {
            ExcelRows = new List<dynamic>();
            IgnoredRows = new List<dynamic>();
            HeaderRowInGrid = null;
            SelectedHeaders.Clear();
            SelectedRows = null;
            SelectedColumn = null;
            _columnCount = 0;
            IsGridShown = false;
            IsImportButtonEnabled = false;
            _importFields = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure
                .Where(s => !s.ReadOnly && ExcelDoorMappingUtil.IsImportableField(s.FieldName))
                .OrderBy(s => s.ColumnOrder)
                .ToList();

            _window = new ExcelImporter();
            _headersView = (CollectionView)CollectionViewSource.GetDefaultView(_importFields);
            _headersView.Filter = IsHeaderOffered;
            HeadersListGrid.AutoGenerateColumns = false;
            HeadersListGrid.IsReadOnly = true;
            HeadersListGrid.Columns.Add(new DataGridTextColumn { Header = AppStrings.FieldName, Binding = new Binding("Header") });
            HeadersListGrid.ItemsSource = _headersView;
            ExcelDataGrid.AutoGenerateColumns = false;
            ExcelDataGrid.CanUserAddRows = false;
            HideError();
            _window.ShowDialog(owner);
        }

        /// <summary>
        /// Reads the workbook. Runs on a worker thread, so it touches no control.
        /// </summary>
        public void LoadExcelData(string fileName)
        {
            ExcelRows = ExcelToDoorImportUtil.ReadDataFromExcel(fileName).ToList();
            _columnCount = ExcelToDoorImportUtil.lastColumnCount;
            IgnoredRows = new List<dynamic>();
            HeaderRowInGrid = null;
            SelectedHeaders.Clear();
        }

        /// <summary>
        /// Maps the columns anew: by the row whose cells name the most door fields, which becomes
        /// the ignored header row, then the remaining text columns by the values they share with
        /// the project's doors. Shows the rows with the mapped headers.
        /// </summary>
        public void SetAutoHeaders()
        {
            SelectedHeaders.Clear();
            if (HeaderRowInGrid != null)
            {
                IgnoredRows.Remove(HeaderRowInGrid);
                HeaderRowInGrid = null;
            }

            var headerRow = ExcelRows.Cast<JObject>()
                .Select(row => new { row, count = row.Properties().Count(p => FindFieldByHeader(p.Value.ToString()) != null) })
                .Where(r => r.count > 0)
                .OrderByDescending(r => r.count)
                .FirstOrDefault()?.row;
            if (headerRow != null)
            {
                HeaderRowInGrid = headerRow;
                IgnoredRows.Add(headerRow);
                foreach (var cell in headerRow.Properties())
                {
                    var field = FindFieldByHeader(cell.Value.ToString());
                    if (field != null && !SelectedHeaders.ContainsValue(field.FieldName))
                    {
                        SelectedHeaders[cell.Name] = field.FieldName;
                    }
                }
            }
            MapColumnsByValues();

            ExcelDataGrid.Columns.Clear();
            for (int i = 0; i < _columnCount; i++)
            {
                ExcelDataGrid.Columns.Add(new DataGridTextColumn
                {
                    Binding = new Binding("[" + i + "]") { Mode = BindingMode.OneWay },
                    CanUserSort = false
                });
            }
            UpdateColumnHeaders();
            ExcelDataGrid.ItemsSource = null;
            ExcelDataGrid.ItemsSource = ExcelRows;
            _headersView.Refresh();
        }

        public void AddIgnoredRows(IList rows)
        {
            foreach (var row in rows.Cast<object>().ToList())
            {
                if (!IgnoredRows.Contains(row))
                {
                    IgnoredRows.Add(row);
                }
            }
        }

        public void RemoveIgnoredRow(IList rows)
        {
            foreach (var row in rows.Cast<object>().ToList())
            {
                IgnoredRows.Remove(row);
                if (row == HeaderRowInGrid)
                {
                    HeaderRowInGrid = null;
                }
            }
            ExcelDataGrid.Items.Refresh();
        }

        public void OnSelectCell()
        {
            SelectedColumn = ExcelDataGrid.CurrentColumn;
        }

        /// <summary>
        /// Maps the selected column to the field; a column mapped to it before is unmapped.
        /// </summary>
        public void SetColumnHeaderWrapper(DoorTemplateStructure field)
        {
            if (SelectedColumn == null)
            {
                return;
            }
            foreach (var column in SelectedHeaders.Where(h => h.Value == field.FieldName).Select(h => h.Key).ToList())
            {
                SelectedHeaders.Remove(column);
            }
            SelectedHeaders[GetColumnKey(SelectedColumn)] = field.FieldName;
            UpdateColumnHeaders();
            _headersView.Refresh();
        }

        public void UnsetColumnHeader(DataGridColumn column)
        {
            SelectedHeaders.Remove(GetColumnKey(column));
            UpdateColumnHeaders();
            _headersView.Refresh();
        }

        public void OnErrorTryAgainButtonClick()
        {
            HideError();
            OnImportButtonClick();
        }

        public void OnErrorCancelButtonClick()
        {
            HideError();
        }

        /// <summary>
        /// Validates the mapped columns, then adds the new doors and updates the existing ones.
        /// </summary>
        public async Task OnImportButtonClick()
        {
            if (!IsImportButtonEnabled)
            {
                return;
            }
            HideError();
            if (!ValidateMappedColumns())
            {
                return;
            }

            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("OnImportButtonClick")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayImportDoorBusyMessage, ActivitySeverity.High);
            IsImportButtonEnabled = false;

            var project = VML.ProjectViewModel.CurrentProject;
            var doors = VML.DoorViewModel.Doors;
            var rows = ExcelDoorMappingUtil.GetImportRows(ExcelRows, IgnoredRows);
            var import = ExcelDoorMappingUtil.CreateImport(rows, SelectedHeaders, doors, project.Id, project.Revision);
            bool imported = true;
            if (import.NewDoors.Count > 0)
            {
                var createdDoors = await VML.DoorViewModel.BatchAddNewDoors(import.NewDoors);
                imported = createdDoors.Count > 0;
                foreach (var door in createdDoors.Where(c => !doors.Any(d => d.Id == c.Id)).ToList())
                {
                    doors.Add(door);
                }
            }
            if (import.Updates.Count > 0)
            {
                if (await VML.DoorViewModel.BatchUpdateDoors(import.Updates))
                {
                    // The doors are changed here without sending them again.
                    VML.DoorViewModel.SaveUpdates = false;
                    foreach (var update in import.Updates)
                    {
                        var door = doors.First(d => d.Id == update.DoorId);
                        update.Changes.ForEach(c => ExcelDoorMappingUtil.SetDoorValue(door, c.FieldName, c.Value));
                    }
                }
                else
                {
                    imported = false;
                }
            }

            IsImportButtonEnabled = true;
            VML.LoaderViewModel.Remove(loaderKey);
            if (imported)
            {
                MessageBox.Show(_window, AppStrings.sucessfullyImportMessage, AppStrings.Success, MessageBoxButton.OK);
                _window.Close();
            }
            else
            {
                ShowError(AppStrings.UpdateError, true);
            }
        }

        public void OnHeaderSearchInputKeyUp()
        {
            _headersView.Refresh();
        }

        public void ClearHeaderSearchText()
        {
            HeadersSearchBox.Text = string.Empty;
            _headersView.Refresh();
        }

        /// <summary>
        /// Keeps an edited cell in its row, since the grid shows the rows one way.
        /// </summary>
        public void OnMappedColumnCellChanged(string text, DataGrid dataGrid, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                ((JObject)e.Row.Item)[GetColumnKey(e.Column)] = text;
            }
        }

        /// <summary>
        /// Checks every mapped column with ExcelDoorFieldValidator (this fills empty quantities
        /// with 1); the door number has to be mapped. On a failure the rows in error are selected.
        /// </summary>
        private bool ValidateMappedColumns()
        {
            if (!SelectedHeaders.ContainsValue("DoorNo"))
            {
                ShowError(AppStrings.Create_Door_MessageBox_Error_Message, false);
                return false;
            }
            foreach (var mapping in SelectedHeaders)
            {
                var validator = new ExcelDoorFieldValidator { ProjectDoorStructure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure };
                validator.ValidatePreConditions(SelectedHeaders, mapping.Value);
                if (!validator.HasFailures)
                {
                    validator.Validate2(mapping.Value, mapping.Key, ExcelRows, IgnoredRows);
                }
                if (validator.HasFailures)
                {
                    var header = _importFields.FirstOrDefault(f => f.FieldName == mapping.Value)?.Header ?? mapping.Value;
                    ShowError(validator.ErrorMessage ?? $"{AppStrings.Error}: {header}", false);
                    ExcelDataGrid.SelectedItems.Clear();
                    validator.ObjectsWithErrors.ForEach(row => ExcelDataGrid.SelectedItems.Add(row));
                    if (validator.ObjectsWithErrors.Count > 0)
                    {
                        ExcelDataGrid.ScrollIntoView(validator.ObjectsWithErrors[0]);
                    }
                    return false;
                }
            }
            ExcelDataGrid.Items.Refresh();
            return true;
        }

        /// <summary>
        /// Maps each unmapped text column to the first unmapped field whose project values it
        /// shares (ExcelToDoorImportUtil.IsMatchingColumn).
        /// </summary>
        private void MapColumnsByValues()
        {
            var projectDoors = VML.DoorViewModel.Doors?.ToList();
            if (projectDoors == null || projectDoors.Count == 0)
            {
                return;
            }
            var rows = ExcelDoorMappingUtil.GetImportRows(ExcelRows, IgnoredRows);
            var rowValues = rows.Select(r => r.ToObject<Dictionary<string, string>>()).ToList();
            for (int i = 0; i < _columnCount; i++)
            {
                var column = i.ToString();
                if (SelectedHeaders.ContainsKey(column) || ExcelToDoorImportUtil.GetColumnType(column, rowValues) == ExcelImportColumnTypesEnum.QuantityField)
                {
                    continue;
                }
                var excelValues = new HashSet<string>(ExcelToDoorImportUtil.GetColumnFromExcelDoors(rows.Cast<dynamic>().ToList(), i).Where(v => v != string.Empty));
                var field = _importFields.FirstOrDefault(f => !SelectedHeaders.ContainsValue(f.FieldName)
                    && ExcelToDoorImportUtil.IsMatchingColumn(new HashSet<string>(ExcelToDoorImportUtil.GetColumnFromProjectDoors(projectDoors, f.FieldName)), excelValues));
                if (field != null)
                {
                    SelectedHeaders[column] = field.FieldName;
                }
            }
        }

        private DoorTemplateStructure FindFieldByHeader(string text)
        {
            text = text.Trim();
            return text.Length == 0 ? null : _importFields.FirstOrDefault(f => string.Equals(f.Header?.Trim(), text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A mapped column shows its field's header, any other its number.
        /// </summary>
        private void UpdateColumnHeaders()
        {
            for (int i = 0; i < ExcelDataGrid.Columns.Count; i++)
            {
                ExcelDataGrid.Columns[i].Header = SelectedHeaders.TryGetValue(i.ToString(), out var fieldName)
                    ? _importFields.FirstOrDefault(f => f.FieldName == fieldName)?.Header ?? fieldName
                    : (i + 1).ToString();
            }
        }

        private string GetColumnKey(DataGridColumn column)
        {
            return ExcelDataGrid.Columns.IndexOf(column).ToString();
        }

        /// <summary>
        /// The headers list offers the fields not mapped yet that match the search text.
        /// </summary>
        private bool IsHeaderOffered(object item)
        {
            var field = (DoorTemplateStructure)item;
            var searchText = HeadersSearchBox.Text;
            return !SelectedHeaders.ContainsValue(field.FieldName)
                && (string.IsNullOrEmpty(searchText) || (field.Header ?? field.FieldName).IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void ShowError(string message, bool canTryAgain)
        {
            ErrorMessage = message;
            ErrorTryAgainButton.Visibility = canTryAgain ? Visibility.Visible : Visibility.Collapsed;
            ErrorCancelButton.Visibility = Visibility.Visible;
            MessageBox.Show(_window, message, AppStrings.Error, MessageBoxButton.OK);
        }

        private void HideError()
        {
            ErrorMessage = null;
            ErrorTryAgainButton.Visibility = Visibility.Collapsed;
            ErrorCancelButton.Visibility = Visibility.Collapsed;
        }
    }
}
