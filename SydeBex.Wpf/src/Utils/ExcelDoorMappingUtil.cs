using GalroVik.API.Dto.Door;
using Newtonsoft.Json.Linq;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Turns the rows of an Excel sheet, with their columns mapped to door fields, into new doors
    /// and updates of existing doors. Rows are keyed by column index ("0", "1", ...) as
    /// ExcelToDoorImportUtil reads them; a mapping goes from column key to field name such as
    /// "DoorNo" or "H1.Content".
    /// </summary>
    public static class ExcelDoorMappingUtil
    {
        /// <summary>
        /// The property that a field name ends on, or null when the door has no such field.
        /// </summary>
        public static PropertyInfo GetFieldProperty(string fieldName)
        {
            var parts = fieldName.Split('.');
            var property = typeof(Door).GetProperty(parts[0]);
            return parts.Length > 1 ? property?.PropertyType.GetProperty(parts[1]) : property;
        }

        /// <summary>
        /// A field can be imported when it ends on text or a whole number.
        /// </summary>
        public static bool IsImportableField(string fieldName)
        {
            var type = GetFieldProperty(fieldName)?.PropertyType;
            return type == typeof(string) || IsNumberType(type);
        }

        /// <summary>
        /// The cell text as the field's value: a whole number for number fields, text otherwise,
        /// and null for an empty cell.
        /// </summary>
        public static object ToFieldValue(string fieldName, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            if (IsNumberType(GetFieldProperty(fieldName).PropertyType))
            {
                return int.TryParse(text.Trim(), out int number) ? number : (int?)null;
            }
            return text;
        }

        /// <summary>
        /// Sets a field of the door, creating its hardware or field object when it has none yet.
        /// </summary>
        public static void SetDoorValue(Door door, string fieldName, object value)
        {
            var parts = fieldName.Split('.');
            var property = typeof(Door).GetProperty(parts[0]);
            if (parts.Length == 1)
            {
                property.SetValue(door, value);
                return;
            }
            var owner = property.GetValue(door) ?? Activator.CreateInstance(property.PropertyType);
            owner.GetType().GetProperty(parts[1]).SetValue(owner, value);
            property.SetValue(door, owner);
        }

        /// <summary>
        /// The rows to import: all rows except the ignored ones (the header row among them).
        /// </summary>
        public static List<JObject> GetImportRows(IEnumerable<dynamic> rows, List<dynamic> ignoredRows)
        {
            var importRows = new List<JObject>();
            foreach (var row in rows)
            {
                if (!ExcelToDoorImportUtil.IsIgnoredRow(row, ignoredRows))
                {
                    importRows.Add((JObject)row);
                }
            }
            return importRows;
        }

        /// <summary>
        /// A row whose door number is already a door of the project updates that door with every
        /// mapped field; any other row becomes a new door with quantity 1 unless DoorQty is mapped.
        /// </summary>
        public static (List<Door> NewDoors, List<DoorUpdateDto> Updates) CreateImport(IEnumerable<JObject> rows,
            IDictionary<string, string> mappedFields, IEnumerable<Door> projectDoors, string projectId, string revision)
        {
            var newDoors = new List<Door>();
            var updates = new List<DoorUpdateDto>();
            var doorNoColumn = mappedFields.FirstOrDefault(m => m.Value == "DoorNo").Key;

            foreach (var row in rows)
            {
                var doorNo = doorNoColumn != null ? CellText(row, doorNoColumn) : null;
                var existingDoor = doorNo != null ? projectDoors.FirstOrDefault(d => d.DoorNo == doorNo) : null;
                if (existingDoor != null)
                {
                    var update = new DoorUpdateDto { DoorId = existingDoor.Id };
                    foreach (var mapping in mappedFields.Where(m => m.Value != "DoorNo"))
                    {
                        var value = ToFieldValue(mapping.Value, CellText(row, mapping.Key));
                        update.Changes.Add(new DoorValueDto(value?.GetType() ?? GetFieldProperty(mapping.Value).PropertyType)
                        {
                            FieldName = mapping.Value,
                            Value = value
                        });
                    }
                    updates.Add(update);
                }
                else
                {
                    var door = new Door { ProjectId = projectId, Revision = revision, DoorQty = 1 };
                    foreach (var mapping in mappedFields)
                    {
                        SetDoorValue(door, mapping.Value, ToFieldValue(mapping.Value, CellText(row, mapping.Key)));
                    }
                    newDoors.Add(door);
                }
            }
            return (newDoors, updates);
        }

        private static string CellText(JObject row, string column)
        {
            return row[column]?.ToString();
        }

        private static bool IsNumberType(Type type)
        {
            return type == typeof(int) || type == typeof(int?);
        }
    }
}
