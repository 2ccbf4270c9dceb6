/*
 * Checks how ExcelDoorMappingUtil turns spreadsheet rows into door changes. Rows in the ignored
 * list are dropped, and each mapped column key names a door field path. A row whose door number
 * matches an existing door becomes a list of typed changes for that door; any other row becomes a
 * new door.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class ExcelDoorMappingTests
    {
        // Mapped rows update the doors whose number exists and become new doors otherwise.
        [Fact]
        public void MappedRows_UpdateExistingDoorsAndAddNewOnes()
        {
            // Each row is a JObject keyed by the column index as a string. Row 0 holds the
            // headings, and column 3 has no mapping.
            var rows = new List<dynamic>
            {
                new JObject { ["0"] = "Door no", ["1"] = "Lock", ["2"] = "Qty", ["3"] = "Room" },
                new JObject { ["0"] = "D1", ["1"] = "L1", ["2"] = "2", ["3"] = "x" },
                new JObject { ["0"] = "D9", ["1"] = "", ["2"] = "3", ["3"] = "y" },
            };
            var ignored = new List<dynamic> { rows[0] };
            var mapping = new Dictionary<string, string> { ["0"] = "DoorNo", ["1"] = "H1.Content", ["2"] = "DoorQty" };
            Assert.True(ExcelDoorMappingUtil.IsImportableField("H1.Qty"));
            Assert.False(ExcelDoorMappingUtil.IsImportableField("RoomType"));
            Assert.False(ExcelDoorMappingUtil.IsImportableField("AttachedProjectDocumentList"));

            // The project id "p1" and revision "B" are stamped onto the new doors.
            var import = ExcelDoorMappingUtil.CreateImport(ExcelDoorMappingUtil.GetImportRows(rows, ignored), mapping,
                new[] { new Door { Id = "a", DoorNo = "D1" } }, "p1", "B");

            var update = Assert.Single(import.Updates);
            Assert.Equal("a", update.DoorId);
            // The changes are typed per field: the lock content stays a String and "2" becomes
            // Int32. The unmapped Room column and the DoorNo used for matching produce no change.
            Assert.Equal("H1.Content=L1 String;DoorQty=2 Int32", string.Join(";", update.Changes.Select(c => $"{c.FieldName}={c.Value} {c.ValueType}")));
            var door = Assert.Single(import.NewDoors);
            Assert.Equal("D9 3 p1 B", $"{door.DoorNo} {door.DoorQty} {door.ProjectId} {door.Revision}");
            // The empty lock cell of D9 leaves H1.Content null rather than an empty string.
            Assert.Null(door.H1.Content);

            // ToFieldValue trims " 3 " and converts it to the number type of the quantity field.
            ExcelDoorMappingUtil.SetDoorValue(door, "H1.Qty", ExcelDoorMappingUtil.ToFieldValue("H1.Qty", " 3 "));
            Assert.Equal(3, door.H1.Qty);
        }
    }
}
