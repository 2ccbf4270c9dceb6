/*
 * Builds an Excel report from a WPF DataGrid by filling an ExcelFileStructure and having a remote
 * service render it. BuildHeaders and BuildContent fill the structure, and GenerateReportAsync
 * then posts it, so those two must run first. The service replies with a download path, and a
 * second request fetches the file bytes from it.
 */
using Microsoft.Win32;
using SydeBex.Wpf.Models.ExcelExport;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    public class GridBasedReportBuilder: IReportContentBuilder
    {
        private DataGrid _dataGrid;

        public GridBasedReportBuilder(DataGrid grid, List<string> restrictedFields)
        {
            _dataGrid = grid;
            _fileStructure = new ExcelFileStructure();
            _restrictedFields = restrictedFields;

        }
        /// <summary>
        /// Read once from the app configuration; the endpoint paths are appended to it directly, so
        /// it has to end with a path separator.
        /// </summary>
        private static string _serviceUrl = EnvironmentViewModel.AppConfigs.JsonToExcelApi;
        private ExcelFileStructure _fileStructure;
        private List<string> _restrictedFields;

        public void BuildContent()
        {
            _fileStructure.ColumnHeaders = GetHeaders(_dataGrid);
            _fileStructure.RowValues = GetObjectValues(_dataGrid);
        }
        public void BuildHeaders()
        {
            var b = new HeaderContentBuilder();
            _fileStructure.Header= b.GetStandardContentHeader();
        }

        private List<ColumnHeader> GetHeaders(DataGrid dataGrid)
        {
            // Only visible columns become headers, with SortMemberPath as the field name and the
            // header text as the label; a null restriction list keeps every visible column.
            var columns = dataGrid.Columns.Where(c => c.Visibility == System.Windows.Visibility.Visible);
            List<ColumnHeader> headers = new List<ColumnHeader>();
            foreach (DataGridColumn column in columns)
            {
                string name= column.SortMemberPath;
                string value= column.Header.ToString();
                if(_restrictedFields==null|| !_restrictedFields.Contains(name))
                {
                    headers.Add(new ColumnHeader() { FieldName = name, Value = value });
                    
                }
            }
            return headers;
        }
        /// <summary>
        /// Returns the grid's item collection as it is, with no filtering by the restricted fields.
        /// </summary>
        public IList GetObjectValues(DataGrid dataGrid)
        {
            return dataGrid.Items;
        }

        public async Task<byte[]> GenerateReportAsync()
        {
            // The first request posts the collected structure and gets back the path of the
            // rendered file.
            var response= await VML.Client.PostAsJsonAsync(_serviceUrl + "excel/geturl", _fileStructure);

            if (response.IsSuccessStatusCode)
            {
                var url= await response.Content.ReadAsAsync<Url>();
                response = await VML.Client.GetAsync(_serviceUrl + "excel/" + url.url);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }

            // Null when either request returns a non-success status.
            return null;
        }
    }
}
