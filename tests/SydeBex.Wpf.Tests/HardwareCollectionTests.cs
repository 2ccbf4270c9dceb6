/*
 * Checks HardwareCollectionUtil. It builds hardware rows from doors, summarizes them into coarser
 * views, and finds the door hardware keys that produce a summarized row. Rows prints each row's
 * header, content, surface, LR, D10, quantity and supplier separated by spaces, so a whole list
 * compares as one string.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class HardwareCollectionTests
    {
        static string Rows(IEnumerable<HardwareCollection> rows) =>
            string.Join(";", rows.Select(r => $"{r.Header} {r.Content} {r.Surface} {r.LR} {r.D10} {r.Qty} {r.Supplier}"));

        // The hardware of the doors summed for the detailed, surface and standard views, and the producers of a row.
        [Fact]
        public void DoorHardware_SummedPerView_WithSuppliersAndProducerKeys()
        {
            // ColumnOrder, not list order, puts Hinge (1) before Lock (2). D10 has a template
            // entry here and appears in the rows as a grouping value.
            var structure = new List<DoorTemplateStructure>
            {
                new DoorTemplateStructure { FieldName = "H1.Content", Header = "Lock", ColumnOrder = 2 },
                new DoorTemplateStructure { FieldName = "H2.Content", Header = "Hinge", ColumnOrder = 1 },
                new DoorTemplateStructure { FieldName = "D10", Header = "Width", ColumnOrder = 3 },
            };
            var doors = new List<Door>
            {
                new Door { DoorQty = 2, LR = "L", D10 = "10", H1 = new Hardware { Content = "L1", Qty = 1, Surf = "S" }, H2 = new Hardware { Content = "G", Qty = 3 } },
                new Door { LR = "R", D10 = "10", H1 = new Hardware { Content = "L1", Surf = "S" } },
                new Door { DoorQty = 1, LR = "L", D10 = "9", H1 = new Hardware { Content = "L1", Qty = 2, Surf = "B" }, H2 = new Hardware { Content = "" } },
            };

            var detailed = HardwareCollectionUtil.FromDoors(doors, structure);
            // Quantities multiply hardware Qty by DoorQty. The hinge gives 3×2=6, the first lock
            // 1×2=2, the third door 2×1=2, and the second door, with neither set, gives 1. Empty
            // H2 content gives no row. Rows are kept apart by surface, LR and D10.
            Assert.Equal("Hinge G  L 10 6 ;Lock L1 B L 9 2 ;Lock L1 S L 10 2 ;Lock L1 S R 10 1 ", Rows(detailed));

            detailed[1].Supplier = "Acme";
            detailed[2].Supplier = "Bolt";
            detailed[3].Supplier = "Bolt";
            // The surface view drops LR and D10. The two "S" rows therefore merge to 2+1=3, and
            // their shared supplier appears once.
            Assert.Equal("Hinge G    6 ;Lock L1 B   2 Acme;Lock L1 S   3 Bolt", Rows(HardwareCollectionUtil.Summarize(detailed, true, false)));
            var standard = HardwareCollectionUtil.Summarize(detailed, false, false);
            // The standard view also drops the surface. All locks merge to 2+3=5, with the
            // distinct suppliers joined by ", ".
            Assert.Equal("Hinge G    6 ;Lock L1    5 Acme, Bolt", Rows(standard));

            // The summarized lock row traces back to one key per surface, B and S. With the
            // detailed flag set, a detailed row gives a single key.
            var keys = HardwareCollectionUtil.GetProducerKeys(new[] { standard[1] }, detailed, false);
            Assert.Equal("H1.Content L1 B;H1.Content L1 S", string.Join(";", keys.Select(k => $"{k.FieldName} {k.Content} {k.Surf}")));
            Assert.Single(HardwareCollectionUtil.GetProducerKeys(new[] { detailed[2] }, detailed, true));
            Assert.True(HardwareCollectionUtil.IsProducerOf(new HardwareProducer { FieldName = "H2.Content", Content = "G" }, "H2.Content", "G", ""));
            // keys[0] is the B surface key, so it does not produce the S row.
            Assert.False(HardwareCollectionUtil.IsProducerOf(keys[0], "H1.Content", "L1", "S"));
        }
    }
}
