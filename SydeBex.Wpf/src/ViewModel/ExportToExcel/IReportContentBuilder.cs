using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    /// <summary>
    /// Builds an Excel report in steps: headers, content, then the file itself.
    /// </summary>
    public interface IReportContentBuilder
    {
        void BuildHeaders();
        void BuildContent();
        Task<byte[]> GenerateReportAsync();
    }
}
