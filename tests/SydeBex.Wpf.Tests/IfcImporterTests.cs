/*
 * Writes a small IFC STEP text with two doors and their property sets to a temp file, then checks
 * that IfcImporterUtil reads the door parameter list and each door's values. Parameters starting
 * with "~" are attributes of the door entity itself, and "set#property" names a value from a
 * property set. ReadAllDoors takes only the parameters and the project id, and IfcDoors is read
 * afterwards as a static, so both depend on state left by ReadDoorProperties.
 */
using System.IO;
using System.Linq;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class IfcImporterTests
    {
        /// <summary>
        /// Door B is written with spaces around its tokens and "$" for its ObjectType and Tag. Each
        /// door is tied to its own Pset_DoorCommon through a defines-by-properties relation.
        /// </summary>
        const string Ifc = @"ISO-10303-21;
HEADER;
FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');
FILE_NAME('doors.ifc','2024-01-01T00:00:00',(''),(''),'','','');
FILE_SCHEMA(('IFC4'));
ENDSEC;
DATA;
#1=IFCPROJECT('0YvctVUKr0kugbFTf53O9L',$,'Test',$,$,$,$,$,$);
#10=IFCDOOR('1hOSvn6df7F8_7GcBWlR72',$,'Door A',$,'Single swing',$,$,'A-01',2099.6,900.,$,$,$);
#11= IFCDOOR ( '1hOSvn6df7F8_7GcBWlR73', $, 'Door B', $, $, $, $, $, 2100., 1000., .DOOR., $, $ );
#20=IFCPROPERTYSINGLEVALUE('FireRating',$,IFCLABEL('EI30'),$);
#21=IFCPROPERTYSINGLEVALUE('IsExternal',$,IFCBOOLEAN(.T.),$);
#22=IFCPROPERTYSET('2aG1gZj7PD2PztLOx2$IVX',$,'Pset_DoorCommon',$,(#20,#21));
#23=IFCRELDEFINESBYPROPERTIES('3aG1gZj7PD2PztLOx2$IVX',$,$,$,(#10),#22);
#30=IFCPROPERTYSINGLEVALUE('IsExternal',$,IFCBOOLEAN(.F.),$);
#31=IFCPROPERTYSINGLEVALUE('Note',$,IFCTEXT('Wide'),$);
#32=IFCPROPERTYSET('2bG1gZj7PD2PztLOx2$IVX',$,'Pset_DoorCommon',$,(#30,#31));
#33=IFCRELDEFINESBYPROPERTIES('3bG1gZj7PD2PztLOx2$IVX',$,$,$,(#11),#32);
ENDSEC;
END-ISO-10303-21;
";

        // A file's door parameters (fixed fields first, then every set#property found), then each door's values.
        [Fact]
        public void ReadsDoorParametersAndValues()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, Ifc);
                var parameters = IfcImporterUtil.ReadDoorProperties(file, "p1");
                // Property names are listed once each in first-seen order, so IsExternal, held by
                // both doors, appears once.
                Assert.Equal(new[] { "~Name", "~ObjectType", "~Tag", "~OverallHeight", "~OverallWidth", "~Guid",
                    "Pset_DoorCommon#FireRating", "Pset_DoorCommon#IsExternal", "Pset_DoorCommon#Note" }, parameters.Select(p => p.Name));

                var doors = IfcImporterUtil.ReadAllDoors(parameters, "p1");
                Assert.Equal(2, doors.Count);
                // The height 2099.6 is expected as 2100 and "900." as 900. The flags .T. and .F.
                // become True and False, and "$" values become empty strings. Each door lists only
                // the properties its own set holds, so Door A has no Note.
                Assert.Equal(new[] { "~Name=Door A", "~ObjectType=Single swing", "~Tag=A-01", "~OverallHeight=2100", "~OverallWidth=900", "~Guid=1hOSvn6df7F8_7GcBWlR72",
                    "Pset_DoorCommon#FireRating=EI30", "Pset_DoorCommon#IsExternal=True" }, doors[0].DoorDetails.Select(d => d.Name + "=" + d.Content));
                Assert.Equal(new[] { "~Name=Door B", "~ObjectType=", "~Tag=", "~OverallHeight=2100", "~OverallWidth=1000", "~Guid=1hOSvn6df7F8_7GcBWlR73",
                    "Pset_DoorCommon#IsExternal=False", "Pset_DoorCommon#Note=Wide" }, doors[1].DoorDetails.Select(d => d.Name + "=" + d.Content));
                // The unique-key check reads one field of every door.
                Assert.Equal(new[] { "Single swing", "" }, IfcImporterUtil.GetDoorsWithSpecificProps(IfcImporterUtil.IfcDoors, new[] { parameters[1] }).Select(d => d.DoorDetails.Single().Content));
            }
            finally
            {
                // The finally block removes the file even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
