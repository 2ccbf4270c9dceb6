/*
 * Produces the single table of the old revision log for Excel export. The table has a fixed set of
 * column headers, and its rows are taken as they are from VML.RevisionViewModel.OldRevisionLog.
 * The table gets no header or sub-header.
 */
using SydeBex.Wpf.Models.ExcelExport;
using SydeBex.Wpf.Properties;
using System.Collections.Generic;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    public class OldRevisionLogReportContentGenerator: ISimpleTableGenerator
    {
        /// <summary>
        /// Always returns a list holding exactly one table.
        /// </summary>
        public List<ExcelSimpleTable> GenerateContent()
        {
            var dataTables = new List<ExcelSimpleTable>();

            ExcelSimpleTable revisionLogTable = new ExcelSimpleTable();
            revisionLogTable.ColumnHeaders = GetColumnHeaders();
            // Rows are used as OldRevisionLog returns them, with no filtering or ordering here.
            revisionLogTable.RowValues = VML.RevisionViewModel.OldRevisionLog;

            dataTables.Add(revisionLogTable);
            return dataTables;
        }

        /// <summary>
        /// Seventeen columns in a fixed order. The FieldName values are in lower camel case, some
        /// with underscores such as projectStructure_Id and user_Id, while each Value is localized
        /// display text from AppStrings.
        /// </summary>
        private List<ColumnHeader> GetColumnHeaders()
        {
            return new List<ColumnHeader>()
            {
                new ColumnHeader(){FieldName = "doorNo", Value = AppStrings.DoorNo},
                new ColumnHeader(){FieldName = "antallDoors", Value = AppStrings.AntallDoors},
                new ColumnHeader(){FieldName = "revisionChangeType", Value = AppStrings.RevisionChangeType},
                new ColumnHeader(){FieldName = "projectStructure_Id", Value = AppStrings.ProjectStructureId},
                new ColumnHeader(){FieldName = "oldValue", Value = AppStrings.OldValue},
                new ColumnHeader(){FieldName = "newValue", Value = AppStrings.NewValue},
                new ColumnHeader(){FieldName = "oldAntall", Value = AppStrings.OldAntall},
                new ColumnHeader(){FieldName = "newAntall", Value = AppStrings.NewAntall},
                new ColumnHeader(){FieldName = "oldOverflate", Value = AppStrings.OldOverflate},
                new ColumnHeader(){FieldName = "newOverflate", Value = AppStrings.NewOverflate},
                new ColumnHeader(){FieldName = "user_Id", Value = AppStrings.UserId},
                new ColumnHeader(){FieldName = "revisionDate", Value = AppStrings.RevisionDate},
                new ColumnHeader(){FieldName = "name", Value = AppStrings.Name},
                new ColumnHeader(){FieldName = "description", Value = AppStrings.Description},
                new ColumnHeader(){FieldName = "revision1", Value = AppStrings.Revision1},
                new ColumnHeader(){FieldName = "project", Value = AppStrings.Project},
                new ColumnHeader(){FieldName = "projectStructure", Value = AppStrings.ProjectStructure}
            };
        }
    }
}
