/*
 * Tests reading an .xlsx through ExcelToDoorImportUtil into rows of JObjects keyed by column
 * index, and choosing the header and ignored rows. It also covers inferring a column's type and
 * the ExcelDoorFieldValidator rules for door numbers and quantities. The Rows helper makes
 * two-column rows, with "0" holding content and "1" the value under test. Column joins one key of
 * every row with commas, so a whole column is compared in one assertion. The validator changes the
 * rows it checks by filling blank quantities, which is why columns are read again after
 * validation.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.Validators;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class ExcelImportTests
    {
        /// <summary>
        /// Zip stops at the shorter list, so content and values need the same number of entries.
        /// </summary>
        static List<dynamic> Rows(string content, string values) =>
            content.Split(',').Zip(values.Split(','), (c, v) => (dynamic)new JObject { ["0"] = c, ["1"] = v }).ToList();

        static string Column(IEnumerable<dynamic> rows, string key) => string.Join(",", rows.Select(r => (string)r[key]));

        // Read a sheet, pick the header row and ignored rows, check the mapped columns.
        [Fact]
        public void ImportSheet_ReadsRowsAndValidatesMappedColumns()
        {
            // Each run uses its own temp file. The sheet gets a title in row 0, leaves row 1
            // empty, and writes the data from row 2 onward.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("Doors");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("Door schedule");
            // Column 1 is empty in every row, and the second data row holds only whitespace and
            // missing cells.
            object[][] cells =
            {
                new object[] { "Door no", null, "Qty", "Lock" },
                new object[] { " ", null, null, "  " },
                new object[] { "D1", null, 2.0, "L1" },
                new object[] { "D2", null, "", "L2" },
                new object[] { "D3", null, 3.0, "" },
            };
            for (int r = 0; r < cells.Length; r++)
            {
                var row = sheet.CreateRow(r + 2);
                for (int c = 0; c < 4; c++)
                {
                    // A null entry creates no cell at all, so the gaps are truly missing cells
                    // rather than empty strings.
                    if (cells[r][c] is string s) row.CreateCell(c).SetCellValue(s);
                    else if (cells[r][c] is double d) row.CreateCell(c).SetCellValue(d);
                }
            }
            using (var stream = File.Create(file)) workbook.Write(stream);

            // The file is read completely before it is deleted. ToList forces any lazy sequence,
            // so reading finishes before the file goes.
            var rows = ExcelToDoorImportUtil.ReadDataFromExcel(file).ToList();
            File.Delete(file);

            // Five rows are expected: the title, the headings and D1 to D3. The empty sheet row
            // and the whitespace-only row are left out. lastColumnCount is static state set by the
            // read, here 4 from the widest row.
            Assert.Equal(5, rows.Count);
            Assert.Equal(4, ExcelToDoorImportUtil.lastColumnCount);
            Assert.Equal("Door schedule,Door no,D1,D2,D3", Column(rows, "0"));
            Assert.Equal(",,,,", Column(rows, "1"));
            // The number 2.0 reads back as "2", and missing or empty cells read as empty strings.
            Assert.Equal(",Qty,2,,3", Column(rows, "2"));
            Assert.Equal(",Lock,L1,L2,", Column(rows, "3"));

            var header = rows[1];
            var ignored = new List<dynamic> { rows[0], header };
            Assert.True(ExcelToDoorImportUtil.IsHeaderRow(rows[1], header));
            Assert.False(ExcelToDoorImportUtil.IsHeaderRow(rows[2], header));
            // With no header chosen, no row counts as the header.
            Assert.False(ExcelToDoorImportUtil.IsHeaderRow(rows[1], null));
            Assert.True(ExcelToDoorImportUtil.IsIgnoredRow(rows[0], ignored));
            Assert.False(ExcelToDoorImportUtil.IsIgnoredRow(rows[2], ignored));

            var validator = new ExcelDoorFieldValidator { ProjectDoorStructure = new List<DoorTemplateStructure>() };
            validator.Validate2("DoorNo", "0", rows, ignored);
            Assert.False(validator.HasFailures);
            // The title and header rows are ignored, so their text raises no failure. D2's blank
            // quantity is written back as 1, while 2 and 3 stay as read.
            validator.Validate2("DoorQty", "2", rows, ignored);
            Assert.False(validator.HasFailures);
            Assert.Equal(",Qty,2,1,3", Column(rows, "2"));
        }

        /// <summary>
        /// Ten whole numbers make the column a QuantityField, while a single 2.5 among them makes
        /// it a plain Field.
        /// </summary>
        [Theory]
        [InlineData("10,3,4,5,6,7,8,9,1,2", true)]
        [InlineData("10,2.5,4,5,6,7,8,9,1,2", false)]
        public void ColumnType_WholeNumbersInSampledRowsMakeAQuantity(string values, bool quantity)
        {
            var doors = values.Split(',').Select(v => new Dictionary<string, string> { ["0"] = v }).ToList();
            Assert.Equal(quantity ? ExcelImportColumnTypesEnum.QuantityField : ExcelImportColumnTypesEnum.Field, ExcelToDoorImportUtil.GetColumnType("0", doors));
        }

        /// <summary>
        /// Every row in a duplicate group counts as an error: "A,B,A" gives 2 and "A,A,A" gives 3.
        /// A blank number is one error. Ignoring row 0 removes the first "A", so no duplicate
        /// remains.
        /// </summary>
        [Theory]
        [InlineData("A,B,C", -1, 0)]
        [InlineData("A,B,A", -1, 2)]
        [InlineData("A,A,A", -1, 3)]
        [InlineData("A,,C", -1, 1)]
        [InlineData("A,B,A", 0, 0)]
        public void DoorNo_RequiredAndUnique(string doorNos, int ignoredRow, int expectedErrors)
        {
            var rows = Rows(doorNos, doorNos);
            var ignored = ignoredRow < 0 ? new List<dynamic>() : new List<dynamic> { rows[ignoredRow] };
            var validator = new ExcelDoorFieldValidator();
            validator.Validate2("DoorNo", "1", rows, ignored);
            Assert.Equal(expectedErrors, validator.ObjectsWithErrors.Count);
            Assert.Equal(expectedErrors > 0, validator.HasFailures);
        }

        /// <summary>
        /// Negative numbers, fractions and text are errors, and so is 0. For H1.Qty a blank becomes
        /// 1 only when the row's mapped content column is filled: in ",,3" with content "L,,L",
        /// only the first row is filled. An ignored row is neither checked nor changed, though
        /// blanks in other rows are still filled. Comment gets no quantity rules.
        /// </summary>
        [Theory]
        [InlineData("DoorQty", "L,L,L", "2,,3", -1, 0, "2,1,3")]
        [InlineData("DoorQty", "L,L,L", "-1,2.5,x", -1, 3, "-1,2.5,x")]
        [InlineData("DoorQty", "L,L,L", "0,,3", -1, 1, "0,,3")]
        [InlineData("DoorQty", "L,L,L", "x,,3", 0, 0, "x,1,3")]
        [InlineData("H1.Qty", "L,,L", ",,3", -1, 0, "1,,3")]
        [InlineData("H1.Qty", "L,L,L", "x,,3", -1, 1, "x,,3")]
        [InlineData("H1.Qty", "L,L,L", "x,,3", 0, 0, "x,1,3")]
        [InlineData("Comment", "L,L,L", "x,,3", -1, 0, "x,,3")]
        public void Quantities_PositiveWholeNumbers_BlankDefaultsToOne(string field, string content, string qty, int ignoredRow, int expectedErrors, string expectedQty)
        {
            var rows = Rows(content, qty);
            var ignored = ignoredRow < 0 ? new List<dynamic>() : new List<dynamic> { rows[ignoredRow] };
            var validator = new ExcelDoorFieldValidator
            {
                ProjectDoorStructure = new[] { "H1.Content", "H1.Qty", "Comment" }.Select(f => new DoorTemplateStructure { FieldName = f }).ToList()
            };
            // Column 0 is mapped to H1.Content, which supplies the content that the H1.Qty rule
            // looks at. The precondition check must pass for every field in these cases.
            validator.ValidatePreConditions(new Dictionary<string, string> { ["0"] = "H1.Content", ["1"] = field }, field);
            Assert.False(validator.HasFailures);
            validator.Validate2(field, "1", rows, ignored);
            Assert.Equal(expectedErrors, validator.ObjectsWithErrors.Count);
            Assert.Equal(expectedErrors > 0, validator.HasFailures);
            Assert.Equal(expectedQty, Column(rows, "1"));
        }
    }
}
