using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Builds the project's hardware collection from its doors and sums it for the standard,
    /// surface and detailed views of the hardware collection page.
    /// </summary>
    public static class HardwareCollectionUtil
    {
        private static readonly PropertyInfo[] HardwareProperties = typeof(Door).GetProperties()
            .Where(p => p.PropertyType == typeof(Hardware)).ToArray();

        /// <summary>
        /// Detailed rows of every hardware field in the project structure ("H1.Content"): one row
        /// per field, content, surface, hand (LR) and door width (D10), in column order. The
        /// quantity of a door is its hardware Qty times its DoorQty, each 1 when not set; values
        /// without content are left out.
        /// </summary>
        public static List<HardwareCollection> FromDoors(IEnumerable<Door> doors, IEnumerable<DoorTemplateStructure> projectStructure)
        {
            var rows = new List<HardwareCollection>();
            foreach (var structure in projectStructure.OrderBy(s => s.ColumnOrder))
            {
                var property = HardwareProperties.FirstOrDefault(p => p.Name + ".Content" == structure.FieldName);
                if (property == null)
                {
                    continue;
                }

                rows.AddRange(doors
                    .Select(door => new { door, hardware = (Hardware)property.GetValue(door) })
                    .Where(d => !string.IsNullOrEmpty(d.hardware?.Content))
                    .Select(d => new HardwareCollection
                    {
                        FieldName = structure.FieldName,
                        Header = structure.Header,
                        Content = d.hardware.Content,
                        Surface = NullIfEmpty(d.hardware.Surf),
                        LR = NullIfEmpty(d.door.LR),
                        D10 = NullIfEmpty(d.door.D10),
                        Qty = (d.hardware.Qty ?? 1) * (d.door.DoorQty ?? 1)
                    })
                    .OrderBy(r => r.Content).ThenBy(r => r.Surface).ThenBy(r => r.LR).ThenBy(r => r.D10));
            }

            return Summarize(rows, true, true);
        }

        /// <summary>
        /// Sums the rows by field and content, plus surface when withSurface, plus hand and width
        /// when detailed. Each summed row gets a new Id and lists the distinct suppliers of its
        /// rows.
        /// </summary>
        public static List<HardwareCollection> Summarize(IEnumerable<HardwareCollection> rows, bool withSurface, bool detailed)
        {
            return rows
                .GroupBy(r => (r.FieldName, r.Content, Surface: withSurface ? r.Surface : null, LR: detailed ? r.LR : null, D10: detailed ? r.D10 : null))
                .Select(g => new HardwareCollection
                {
                    Id = Guid.NewGuid(),
                    FieldName = g.Key.FieldName,
                    Header = g.First().Header,
                    Content = g.Key.Content,
                    Surface = g.Key.Surface,
                    LR = g.Key.LR,
                    D10 = g.Key.D10,
                    Qty = g.Sum(r => r.Qty),
                    Description = g.First().Description,
                    Supplier = JoinNames(g.Select(r => r.Supplier))
                })
                .ToList();
        }

        /// <summary>
        /// A producer is attached to a field, content and surface; a missing surface matches an
        /// empty one.
        /// </summary>
        public static bool IsProducerOf(HardwareProducer producer, string fieldName, string content, string surface)
        {
            return producer.FieldName == fieldName && producer.Content == content && (producer.Surf ?? string.Empty) == (surface ?? string.Empty);
        }

        /// <summary>
        /// The producer keys (field, content, surface) of the detailed rows that the selected rows
        /// sum up; the surface of a selected row counts only when the view shows surfaces.
        /// </summary>
        public static List<HardwareProducer> GetProducerKeys(IEnumerable<HardwareCollection> selectedRows, IEnumerable<HardwareCollection> detailedRows, bool withSurface)
        {
            return detailedRows
                .Where(d => selectedRows.Any(s => s.FieldName == d.FieldName && s.Content == d.Content && (!withSurface || s.Surface == d.Surface)))
                .GroupBy(d => (d.FieldName, d.Content, d.Surface))
                .Select(g => new HardwareProducer { FieldName = g.Key.FieldName, Content = g.Key.Content, Surf = g.Key.Surface })
                .ToList();
        }

        private static string JoinNames(IEnumerable<string> names)
        {
            var distinct = names.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
            return distinct.Count > 0 ? string.Join(", ", distinct) : null;
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
