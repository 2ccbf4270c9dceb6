/*
 * Turns report content into an Excel file by posting a MultiTableFileStructure as JSON to a
 * conversion service. BuildContent and BuildHeaders fill the structure and must run before
 * GenerateReportAsync. Otherwise the structure is sent without tables or header.
 */
using SydeBex.Wpf.Models.ExcelExport;
using System.Net.Http;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    public class PackageReportBuilder : IReportContentBuilder
    {
        /// <summary>
        /// Read from configuration once for the type. The request path is appended directly, so the
        /// configured base must end with a separator.
        /// </summary>
        private static string _serviceUrl = EnvironmentViewModel.AppConfigs.JsonToExcelApi;

        private ISimpleTableGenerator _contentGenerator;
        private MultiTableFileStructure _fileStructure;

        public PackageReportBuilder(ISimpleTableGenerator contentGenerator)
        {
            _contentGenerator = contentGenerator;
            _fileStructure = new MultiTableFileStructure();
        }

        public void BuildContent()
        {
            // The generator decides the tables, so the same builder serves any
            // ISimpleTableGenerator.
            _fileStructure.DataTables = _contentGenerator.GenerateContent();
        }

        public void BuildHeaders()
        {
            _fileStructure.Header = new HeaderContentBuilder().GetStandardContentHeader();
        }

        public async Task<byte[]> GenerateReportAsync()
        {
            var response = await VML.Client.PostAsJsonAsync(_serviceUrl + "excel/multiTable", _fileStructure);

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync();
            }

            // Any non-success status gives null instead of throwing, so callers must check for
            // null.
            return null;
        }

    }
}
