using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ExcelExport;
using SydeBex.Wpf.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    /// <summary>
    /// Produces one table per door package, each sub-headed with how many doors carry that
    /// package.
    /// </summary>
    public class DoorPackageReportContentGenerator : ISimpleTableGenerator
    {
        public List<ExcelSimpleTable> GenerateContent()
        {
            var packages = VML.DoorPackageViewModel.DoorPackageCollection;
            var dataTables = new List<ExcelSimpleTable>();

            foreach (var package in packages)
            {
                // A door carries a package when its DoorBundle holds the package name.
                var count = VML.DoorViewModel.Doors.Count(d => package.Name.Equals(d.DoorBundle));

                ExcelSimpleTable table = new ExcelSimpleTable()
                {
                    TableHeader = package.Name,
                    TableSubHeader = Properties.AppStrings.ExcelExportHardwarePackagesDoorCountTextPart + count.ToString()
                };

                // Column FieldName values must match the property names of
                // DoorPackageReportRecord, since rows are sent as those record objects.
                table.ColumnHeaders = GetColumnHeaders();
                table.RowValues = GetRowValues(package);
                dataTables.Add(table);
            }

            return dataTables;
        }

        private List<ColumnHeader> GetColumnHeaders()
        {
            return new List<ColumnHeader>()
            {
                new ColumnHeader(){FieldName = "FieldName", Value = Properties.AppStrings.FieldName},
                new ColumnHeader(){FieldName = "Value", Value = Properties.AppStrings.Value},
                new ColumnHeader(){FieldName = "Description", Value = Properties.AppStrings.Description}
            };
        }

        private class DoorPackageReportRecord
        {
            public string FieldName { get; set; }
            public string Value { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// One row per package field of the project. Template fields that share a top-level name
        /// ("D2.Content" and "D2.x") make one row, headed by the first of them.
        /// </summary>
        private IList GetRowValues(DoorPackage package)
        {
            var records = new List<DoorPackageReportRecord>();

            var fields = VML.ProjectViewModel.GetDoorPackageFields()
                .GroupBy(f => f.FieldName.Split('.')[0])
                .Select(g => g.First());

            foreach (var field in fields)
            {
                var detail = VML.DoorPackageViewModel.GetPackageDetail(field);
                DoorPackageUtil.FillDetailFromPackage(detail.FieldName, package, detail);

                records.Add(new DoorPackageReportRecord()
                {
                    FieldName = detail.FieldHeader,
                    Value = detail.Content,
                    // Description stays null when no project code matches both field and content.
                    Description = VML.ProjectCodeViewModel.CodeDetails.FirstOrDefault(c => c.FieldName.Equals(field.FieldName) && c.Name.Equals(detail.Content))?.Description
                });
            }

            return records;
        }
    }
}
