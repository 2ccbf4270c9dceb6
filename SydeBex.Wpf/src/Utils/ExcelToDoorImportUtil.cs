/*
 * Reads the first sheet of an Excel workbook into a list of JSON objects, one per non-blank row,
 * keyed by column index as strings ("0", "1", …). Every row is padded to the widest row's cell
 * count, so all objects share the same keys. That count is kept in the static lastColumnCount for
 * later column lookups. Other helpers compare rows with header or ignored rows, guess a column's
 * type, and test whether an Excel column's values overlap a door property's values enough to count
 * as a match.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;


namespace SydeBex.Wpf.Utils
{
    public class ExcelToDoorImportUtil
    {
        const float COLUMN_MATCH_PRECISION = 0.3f;
        const string REGEX_WHITESPACES = @"\s+";

        /// <summary>
        /// Set by each sheet read to the padded cell count of its rows; it is shared across all
        /// callers and reflects only the most recent read.
        /// </summary>
        public static int lastColumnCount;

        public static IEnumerable<dynamic> ReadDataFromExcel(string fileName)
        {
            IEnumerable<dynamic> result = new List<dynamic>();
            ISheet sheet;
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var workbook = WorkbookFactory.Create(stream);
                sheet = workbook.GetSheetAt(0);
            }
            // When the sheet has no rows, the empty list from above is returned.
            if (sheet != null && sheet.LastRowNum >= 0)
            {
                result = GetJSONFromExcelAndKeepColumnCount(sheet);
            }
            return result;
        }

        // This function gets and returns JSON representing rows/doors in the excelsheet. 
        // Don't use this if you need to map excel elements by number of elements in the excelsheet (should be the case when selecting field to map)
        // In this case, use GetJSONFromExcelAndKeepColumnCount(ISheet sheet) and call GetColumnFromExcelDoors(List<dynamic> doors, int column)
        // cause we need to keep track of the column count. 
        private static IEnumerable<dynamic> GetJSONFromExcelAndKeepColumnCount(ISheet sheet)
        {
            var doors = new List<dynamic> ();

            // Get all rows into a List<IRow>. This is because we need to loop trough rows twice. First to get the highest column count
            // and secondly to parse out cells.
            var rows = GetRowListFromSheet(sheet);
            // LastCellNum is one past the last cell index, so a row with cells in A to E gives 5.
            int columnCount = GetMaxCellCountFromRowList(rows);

            foreach (var row in rows)
            {
                dynamic door = GetDoorFromRow(row, columnCount);
                if (door != null)
                {
                    doors.Add(door);
                }
            }
            // Recorded after parsing, so it stays at its old value if parsing throws.
            lastColumnCount = columnCount;
            return doors;
        }

        private static List<IRow> GetRowListFromSheet(ISheet sheet)
        {
            IEnumerator rowEnumerator = sheet.GetRowEnumerator();
            List<IRow> rows = new List<IRow> ();
            while (rowEnumerator.MoveNext())
            {
                rows.Add(rowEnumerator.Current as IRow);
            }
            return rows;
        }

        private static int GetMaxCellCountFromRowList(List<IRow> rows)
        {
            // Starting at 0 means a sheet with no rows gives 0 columns, and a row reporting -1
            // cells never lowers the maximum.
            int maxColumnCount = 0;
            foreach (var row in rows)
            {
                int columnCount = row.LastCellNum;
                if (columnCount > maxColumnCount)
                {
                    maxColumnCount = columnCount;     
                }
            }
            return maxColumnCount;
        }

        private static dynamic GetJObjectFromDictionary (Dictionary<string, string> dict)
        {
            return JObject.FromObject(dict);
        }


        private static bool CellHasContent(ICell cell)
        {
            // True when the cell has non-whitespace text.
            return Regex.Replace(cell.ToString(), REGEX_WHITESPACES, string.Empty) != string.Empty;
        }

        /// <summary>
        /// Returns null when every cell is missing or whitespace-only, so blank rows are dropped by
        /// the caller.
        /// </summary>
        private static dynamic GetDoorFromRow(IRow row, int numOfCellsToGet)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            bool rowIsEmpty = true;
            for (int i = 0; i < numOfCellsToGet; i++)
            {
                string key = i.ToString();
                var cell = row.GetCell(i);

                // A cell holding only spaces is stored as an empty string, while cells with
                // content keep their original text, surrounding whitespace included.
                if (cell != null && CellHasContent(cell))
                {
                    dict.Add(key, cell.ToString());
                    rowIsEmpty = false;
                } else
                {
                    dict.Add(key, string.Empty);
                }
            }
            return rowIsEmpty ? null : GetJObjectFromDictionary(dict);
        }

        public static bool IsHeaderRow(dynamic row, dynamic headerRow)
        {
            // A null header row never matches, so no row counts as a header.
            if (headerRow != null && CollectionUtils.IsObjectEqual(headerRow, row))
            {
                return true;
            }
            return false;
        }

        public static bool IsIgnoredRow(dynamic row, List<dynamic> ignoredRows)
        {
            // Null entries in the ignored list are skipped rather than compared.
            return ignoredRows.Any(ignoredRow => (ignoredRow != null) && CollectionUtils.IsObjectEqual(ignoredRow, row));
        }

        public static SydeBex.Wpf.Enums.ExcelImportColumnTypesEnum GetColumnType(string excelColumnID, List<Dictionary<string, string>> excelDoors, float precision = COLUMN_MATCH_PRECISION)
        {
            bool isNumber = true;
            // Only the first share of rows is sampled: 10 rows at 0.3 checks rows 0 to 2. With no
            // rows nothing is checked and the column is typed as a quantity.
            double numberOfDoorsToCheck = Math.Round(excelDoors.Count() * precision);
            for(int i = 0; i < numberOfDoorsToCheck; i++)
            {
                int number;
                // An empty cell fails int.TryParse, so one blank sampled cell makes the column a
                // plain field.
                isNumber = int.TryParse(excelDoors[i][excelColumnID], out number);
                if (isNumber == false)
                {
                    break;
                }
            }
            if (isNumber)
            {
                return SydeBex.Wpf.Enums.ExcelImportColumnTypesEnum.QuantityField;
            }
            return ExcelImportColumnTypesEnum.Field;
        }

        public static void GetHeaderFromDoorProperty()
        {
        }

        public static List<string> GetColumnFromExcelDoors(List<dynamic> excelDoors, int excelDoorField)
        {
            // The key is the column index as text, matching the keys built when rows are read.
            return excelDoors.Select(x => x[excelDoorField.ToString()].ToString() as string).ToList();
        }

        public static List<string> GetColumnFromProjectDoors(List<Door> doors, string doorPropertyName)
        {
            return GetSelectedDoorValues(doors, doorPropertyName);
        }

        /// <summary>
        /// Values that come back null are skipped, so the list can be shorter than the door list.
        /// </summary>
        private static List<string> GetSelectedDoorValues(List<Door> doors, string doorPropertyName)
        {
            List<string> doorValues = new List<string> ();
            foreach(Door door in doors)
            {
                object doorValue = ObjectUtil.GetPropertyInfo(door, doorPropertyName);
                if (doorValue != null)
                {
                    doorValues.Add(doorValue.ToString());
                }
            }
            return doorValues;
        }


        public static bool IsMatchingColumn(HashSet<string> projColumn, HashSet<string> excelColumn)
        {
            int numberOfIntersection = projColumn.Intersect(excelColumn).Count();
            int projectValueCount = projColumn.Count();
            // At least 3 shared values are required whatever the ratio, which also keeps an empty
            // project set from reaching the division.
            if (numberOfIntersection < 3)
            {
                return false;
            }
            else
            {
                // The share is taken against the project values and must exceed 30 percent: 4
                // shared of 10 gives 40 and matches, while 3 of 10 gives exactly 30 and does not.
                if ((Convert.ToDouble(numberOfIntersection) / Convert.ToDouble(projectValueCount)) * 100 > 30)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
