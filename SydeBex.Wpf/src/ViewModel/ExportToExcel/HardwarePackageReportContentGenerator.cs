/*
 * Builds one Excel table per hardware package for export, reading the packages, their door counts,
 * the field definitions and the project code descriptions from VML. GenerateContent gives each
 * table the package name as header, the door count in the sub-header, the same four columns, and
 * the rows from GetRowValues. Each package detail yields a hardware row, followed by a separate
 * surf row when the detail's hardware has a Surf value. Row labels come from the Header of the
 * matching field definition. Descriptions come from the code detail whose FieldName and Name match
 * the row.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ExcelExport;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    public class HardwarePackageReportContentGenerator : ISimpleTableGenerator
    {
        public List<ExcelSimpleTable> GenerateContent()
        {
            var packages = VML.HardwareBundleViewModel.HardwarePackages;
            var dataTables = new List<ExcelSimpleTable>();
            // Keyed by package name; the loop below looks up each package's count directly by
            // package.Name.
            var doorCountsByPackage = VML.HardwareBundleViewModel.GetDoorCountPerHardwarePackagesByProjectId();

            
            foreach (var package in packages)
            {
                var count = doorCountsByPackage[package.Name];

                ExcelSimpleTable table = new ExcelSimpleTable()
                {
                    TableHeader = package.Name,
                    TableSubHeader = Properties.AppStrings.ExcelExportHardwarePackagesDoorCountTextPart + count.ToString()                        
                };

                table.ColumnHeaders = GetColumnHeaders();
                table.RowValues = GetRowValues(package);
                dataTables.Add(table);
            }

            return dataTables;
        }

        /// <summary>
        /// The FieldName values Qty, FieldName, Value and Description are the property names of
        /// HardwarePackageReportRecord, the type of the rows in these tables.
        /// </summary>
        private List<ColumnHeader> GetColumnHeaders()
        {
            return new List<ColumnHeader>()
            {
                new ColumnHeader(){FieldName = "Qty", Value = Properties.AppStrings.Qty},
                new ColumnHeader(){FieldName = "FieldName", Value = Properties.AppStrings.HardwarePackage_ExcelExport_FieldNameHeader},
                new ColumnHeader(){FieldName = "Value", Value = Properties.AppStrings.Value},
                new ColumnHeader(){FieldName = "Description", Value = Properties.AppStrings.Description}
            };
        }

        /// <summary>
        /// One row of a package table; Qty is nullable so surf rows can leave it empty.
        /// </summary>
        private class HardwarePackageReportRecord
        {
            public string FieldName { get; set; }
            public string Value { get; set; }
            public string Description { get; set; }
            public int? Qty { get; set; }
        }

        /// <summary>
        /// Rows keep the order of HardwarePackageDetails, and each surf row comes right after its
        /// hardware row. Example: two details where only the first has a Surf give three rows in
        /// the order hardware, surf, hardware.
        /// </summary>
        private IList GetRowValues(HardwarePackage package)
        {
            List<HardwarePackageReportRecord> hardwarePackageReportRecords = new List<HardwarePackageReportRecord>();

            foreach (var hardwarePackageDetail in package.HardwarePackageDetails)
            {
                var reportRecord = GetHardwareRecord(hardwarePackageDetail);
                hardwarePackageReportRecords.Add(reportRecord);

                // If we have a surf connected to the hardware report record, we need to add a separate row
                if (!string.IsNullOrEmpty(hardwarePackageDetail.Hardware.Surf))
                {
                    reportRecord = GetSurfRecord(hardwarePackageDetail);
                    hardwarePackageReportRecords.Add(reportRecord);
                }
            }

            return hardwarePackageReportRecords;
        }

        /// <summary>
        /// First looks for a field definition named exactly by the detail's FieldName. If none has
        /// a non-empty Header, it retries with .Content appended, so D5 becomes D5.Content. The
        /// name in use after this step is also used to find the description, so both lookups agree.
        /// </summary>
        private HardwarePackageReportRecord GetHardwareRecord(HardwarePackageDetails packageDetail)
        {
            var fields = VML.HardwareBundleViewModel.HardwarePackageFields;
            HardwarePackageReportRecord reportRecord = new HardwarePackageReportRecord();

            var fieldName = packageDetail.FieldName;
            var fieldHeader = fields.FirstOrDefault(f => f.FieldName.Equals(fieldName))?.Header;
            if (string.IsNullOrEmpty(fieldHeader))
            {
                fieldName += ".Content";
                fieldHeader = fields.FirstOrDefault(f => f.FieldName.Equals(fieldName))?.Header;
            }

            reportRecord.FieldName = fieldHeader;
            reportRecord.Value = packageDetail.Hardware.Content;
            reportRecord.Qty = packageDetail.Hardware.Qty;

            // Description stays null when no code detail has this field name and a Name equal to
            // the hardware Content.
            var description = VML.ProjectCodeViewModel.CodeDetails.FirstOrDefault(c => c.FieldName.Equals(fieldName) && c.Name.Equals(packageDetail.Hardware.Content))?.Description;
            reportRecord.Description = description;

            return reportRecord;
        }

        private HardwarePackageReportRecord GetSurfRecord(HardwarePackageDetails packageDetail)
        {
            var fields = VML.HardwareBundleViewModel.HardwarePackageFields;
            HardwarePackageReportRecord reportRecord = new HardwarePackageReportRecord();

            // Surf field definitions and code details are found under the field name plus .Surf,
            // so D7 gives D7.Surf.
            var fieldName = packageDetail.FieldName + ".Surf";
            var fieldHeader = fields.FirstOrDefault(f => f.FieldName.Equals(fieldName))?.Header;

            reportRecord.FieldName = fieldHeader;
            reportRecord.Value = packageDetail.Hardware.Surf;

            var description = VML.ProjectCodeViewModel.CodeDetails.FirstOrDefault(c => c.FieldName.Equals(fieldName) && c.Name.Equals(packageDetail.Hardware.Surf))?.Description;
            reportRecord.Description = description;
            reportRecord.Qty = null; // Surf should not get a Qty

            return reportRecord;
        }
    }
}
