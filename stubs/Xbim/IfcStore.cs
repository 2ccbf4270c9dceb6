// Stand-in for Xbim written for this project (not the Xbim library): opens an IFC file (IFC2x3 or
// IFC4, STEP physical file) and gives its doors, property sets and properties.
using System;
using System.IO;
using Xbim.Common;
using Xbim.Common.Model;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.PropertyResource;
using Xbim.Ifc4.SharedBldgElements;
using Xbim.IO.Step21;

namespace Xbim.Ifc
{
    public sealed class IfcStore : IDisposable
    {
        private readonly StepModel model;

        private IfcStore(StepModel model) => this.model = model;

        public IEntityCollection Instances => model;

        public static IfcStore Open(string path) => new IfcStore(new StepModel(StepReader.Read(File.ReadAllText(path)), Create));

        /// <summary>Entities read before this throw ObjectDisposedException when they resolve a reference.</summary>
        public void Dispose() => model.Dispose();

        /// <summary>The entity types the stand-in reads; any other record gives no entity.</summary>
        private static PersistEntity Create(StepRecord record, StepModel model)
        {
            switch (record.Type)
            {
                case "IFCPROJECT": return new IfcProject(record, model);
                case "IFCDOOR":
                case "IFCDOORSTANDARDCASE": return new IfcDoor(record, model);
                case "IFCRELDEFINESBYPROPERTIES": return new IfcRelDefinesByProperties(record, model);
                case "IFCPROPERTYSET": return new IfcPropertySet(record, model);
                case "IFCPROPERTYSINGLEVALUE": return new IfcPropertySingleValue(record, model);
                case "IFCPROPERTYENUMERATEDVALUE":
                case "IFCPROPERTYBOUNDEDVALUE":
                case "IFCPROPERTYLISTVALUE":
                case "IFCPROPERTYTABLEVALUE":
                case "IFCPROPERTYREFERENCEVALUE":
                case "IFCCOMPLEXPROPERTY": return new IfcProperty(record, model);
                default: return null;
            }
        }
    }
}
