/*
 * Exports data to an Excel file that the user picks. Each public method chooses an
 * IReportContentBuilder, grid-based or package-based. BuildReports or BuildReportsWithOutHeaders
 * then fills the builder, headers first and content second, and awaits the report bytes.
 * SaveIntoExcelFile asks for a target path through a save dialog. SaveIntoFile writes the bytes,
 * opens the written file with its associated program and offers a retry when the write fails.
 */
using System;
using System.Threading.Tasks;
using log4net.Core;
using SydeBex.Wpf.ViewModel;
using log4net;
using SydeBex.WpfControls;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Collections.Generic;
using SydeBex.Wpf.Properties;
using System.Dynamic;
using Newtonsoft.Json;
using System.Xml.Serialization;
using SydeBex.Wpf.Models.ExcelExport;
using System.Net.Http;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    public class ExportToExcelViewModel : BaseViewModel
    {
        /// <summary>
        /// Used in the dialog filter, in the default file name and as the suffix added to the
        /// chosen path.
        /// </summary>
        private static string _fileExtenstion = "xls";

        #region Public Methods

        /// <summary>
        /// Grid export with the standard header block; columns whose field name is in
        /// restrictedFields are left out of the report.
        /// </summary>
        public async Task ExportToExcel(DataGrid dataGrid, List<string> restrictedFields)
        {
            IReportContentBuilder builder = new GridBasedReportBuilder(dataGrid, restrictedFields);

            await BuildReports( builder);
        }

        public async Task ExportHardwarePackagesToExcel()
        {
            var reportGenerator = new HardwarePackageReportContentGenerator();
            IReportContentBuilder builder = new PackageReportBuilder(reportGenerator);

            await BuildReports(builder);
        }
        public async Task ExportDoorPackagesToExcel()
        {
            IReportContentBuilder builder = new PackageReportBuilder(new DoorPackageReportContentGenerator());

            await BuildReports(builder);
        }


        /// <summary>
        /// Uses the same grid builder as ExportToExcel but goes through the path that skips
        /// BuildHeaders, so no header block is set on the report.
        /// </summary>
        public async Task ExportSnapshotDiffToExcel( DataGrid dataGrid,List<string> restrictedFields)
        {
            // build content , build file

            IReportContentBuilder builder = new GridBasedReportBuilder(dataGrid, restrictedFields);
            await BuildReportsWithOutHeaders(builder);
        }

        public async Task ExportOldRevisionLogsToExcel()
        {
            // The logs are loaded first so that the count check below sees current data; when
            // there are none, only a message naming the current project appears and no file dialog
            // opens.
            await VML.RevisionViewModel.GetOldRevisionLogs();
            if (VML.RevisionViewModel.OldRevisionLog.Count != 0)
            {
                IReportContentBuilder builder = new PackageReportBuilder(new OldRevisionLogReportContentGenerator());
                await BuildReports(builder);
            }
            else
                MessageBox.Show(AppStrings.NoOldRevisonLogsMessage + " " +VML.ProjectViewModel.CurrentProject.Name, "Error", MessageBoxButton.OK);
        }

        #endregion

        #region Building Reports in different forms

        private async Task BuildReportsWithOutHeaders(IReportContentBuilder builder)
        {
            // no headers
            builder.BuildContent();

            SaveIntoExcelFile(await builder.GenerateReportAsync());
        }
        /// <summary>
        /// Headers and content must be built before GenerateReportAsync, because the builder sends
        /// whatever it has collected when that call runs.
        /// </summary>
        private async Task BuildReports(IReportContentBuilder builder)
        {
            //header
            builder.BuildHeaders();
            //content
            builder.BuildContent();

            SaveIntoExcelFile(await builder.GenerateReportAsync());
        }

        #endregion

        #region private methods

        /// <summary>
        /// Nothing is saved when the dialog is cancelled or closed.
        /// </summary>
        private void SaveIntoExcelFile(byte[] excelFileData)
        {

            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "Excel Files (*"+_fileExtenstion +")|*"+_fileExtenstion;
            // The default name is the current project name plus the extension, so a project named
            // "Plant" gives "Plant.xls".
            dlg.FileName = VML.ProjectViewModel.CurrentProject.Name + "."+_fileExtenstion;
            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results            
            if (result == true ) 
            {
                //Save Document
                String filePath = dlg.FileName;
                // Adds the extension when the name lacks it, so "report" becomes "report.xls"; a
                // name that contains ".xls" anywhere is kept as it is.
                if (!filePath.Contains("."+_fileExtenstion))
                {
                    filePath += "." + _fileExtenstion;
                }
                SaveIntoFile(filePath, excelFileData);
            }
        }

        /// <summary>
        /// Loops until the write succeeds or the user declines a retry.
        /// </summary>
        private void SaveIntoFile(string filePath, byte[] fileData)
        {
            bool SaveAgain = true;
            while (SaveAgain)
            {
                try
                {
                    // Overwrites any existing file at the path.
                    File.WriteAllBytes(filePath, fileData);
                    SaveAgain = false;
                    try
                    {
                        if (File.Exists(filePath))
                        {
                            // Opens the saved workbook with the program the shell associates with
                            // its extension.
                            System.Diagnostics.Process.Start(filePath);
                        }
                    }
                    catch (Exception)
                    {
                        if (MessageBox.Show(AppStrings.ErrorOpeningExcel, AppStrings.Error, MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
                        {
                            SaveAgain = false;
                        }
                    }
                }
                catch (IOException)
                {
                    // An IOException, such as the file being open in another program, asks whether
                    // to try again; Yes repeats the write and any other answer ends the loop.
                    if (MessageBox.Show(AppStrings.FileSaveError_AlreadyOpen, AppStrings.Error, MessageBoxButton.YesNo,MessageBoxImage.Error) != MessageBoxResult.Yes)
                    {
                        SaveAgain = false;
                    }
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// Shape of the JSON reply from the export service; url is the path segment used to download
    /// the finished file.
    /// </summary>
    public class Url
    {
        public string url { get; set; }
    }
}
