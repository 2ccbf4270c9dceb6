// Stand-in for Xbim written for this project (not the Xbim library): the IFC entities the app reads,
// with their attributes at their IFC2x3/IFC4 positions.
using System.Collections.Generic;
using Xbim.Common.Model;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.UtilityResource;
using Xbim.IO.Step21;

namespace Xbim.Ifc4.Kernel
{
    /// <summary>GlobalId, OwnerHistory, Name, Description, ...</summary>
    internal abstract class IfcRoot : PersistEntity, IIfcRoot
    {
        protected IfcRoot(StepRecord record, StepModel model) : base(record, model) { }

        public IfcGloballyUniqueId GlobalId => new IfcGloballyUniqueId(Arg(0) as string);

        public IfcLabel? Name => Arg(2) is string name ? new IfcLabel(name) : null;
    }

    /// <summary>... ObjectType (4).</summary>
    internal abstract class IfcObject : IfcRoot
    {
        protected IfcObject(StepRecord record, StepModel model) : base(record, model) { }

        public IfcLabel? ObjectType => Arg(4) is string objectType ? new IfcLabel(objectType) : null;

        public IEnumerable<IIfcRelDefinesByProperties> IsDefinedBy =>
            Model.Inverse<IfcRelDefinesByProperties>(EntityLabel, r => r.RelatedObjects);
    }

    internal sealed class IfcProject : IfcRoot, IIfcProject
    {
        public IfcProject(StepRecord record, StepModel model) : base(record, model) { }
    }

    /// <summary>... RelatedObjects (4), RelatingPropertyDefinition (5).</summary>
    internal sealed class IfcRelDefinesByProperties : IfcRoot, IIfcRelDefinesByProperties
    {
        public IfcRelDefinesByProperties(StepRecord record, StepModel model) : base(record, model) { }

        public IEnumerable<int> RelatedObjects => RefLabels(4);

        public IIfcPropertySetDefinitionSelect RelatingPropertyDefinition => Ref<IIfcPropertySetDefinitionSelect>(5);
    }

    /// <summary>... HasProperties (4).</summary>
    internal sealed class IfcPropertySet : IfcRoot, IIfcPropertySet
    {
        public IfcPropertySet(StepRecord record, StepModel model) : base(record, model) { }

        public IEnumerable<IIfcProperty> HasProperties => Refs<IIfcProperty>(4);
    }
}

namespace Xbim.Ifc4.ProductExtension
{
    using Xbim.Ifc4.Kernel;

    /// <summary>... ObjectType, ObjectPlacement, Representation, Tag (7).</summary>
    internal abstract class IfcElement : IfcObject
    {
        protected IfcElement(StepRecord record, StepModel model) : base(record, model) { }

        public IfcIdentifier? Tag => Arg(7) is string tag ? new IfcIdentifier(tag) : null;
    }
}

namespace Xbim.Ifc4.SharedBldgElements
{
    using Xbim.Ifc4.ProductExtension;

    /// <summary>... OverallHeight (8), OverallWidth (9); an IfcDoorStandardCase too.</summary>
    internal sealed class IfcDoor : IfcElement, IIfcDoor
    {
        public IfcDoor(StepRecord record, StepModel model) : base(record, model) { }

        public IfcPositiveLengthMeasure? OverallHeight => Length(8);

        public IfcPositiveLengthMeasure? OverallWidth => Length(9);

        private IfcPositiveLengthMeasure? Length(int i) => Arg(i) switch
        {
            double d => new IfcPositiveLengthMeasure(d),
            long l => new IfcPositiveLengthMeasure(l),
            _ => null
        };
    }
}

namespace Xbim.Ifc4.PropertyResource
{
    /// <summary>Name (0), Description (1); other property kinds than single values are read only this far.</summary>
    internal class IfcProperty : PersistEntity, IIfcProperty
    {
        public IfcProperty(StepRecord record, StepModel model) : base(record, model) { }

        public IfcIdentifier Name => new IfcIdentifier(Arg(0) as string);
    }

    /// <summary>... NominalValue (2), a typed value such as IFCLABEL('x').</summary>
    internal sealed class IfcPropertySingleValue : IfcProperty, IIfcPropertySingleValue
    {
        public IfcPropertySingleValue(StepRecord record, StepModel model) : base(record, model) { }

        public IIfcValue NominalValue
        {
            get
            {
                if (Arg(2) is not StepTyped typed) return null;
                object value = typed.Value is StepEnum e ? (e.Name == "T" ? true : e.Name == "F" ? false : e.Name) : typed.Value;
                switch (typed.Type)
                {
                    case "IFCLABEL": return new IfcLabel(value as string);
                    case "IFCIDENTIFIER": return new IfcIdentifier(value as string);
                    case "IFCPOSITIVELENGTHMEASURE": return new IfcPositiveLengthMeasure(System.Convert.ToDouble(value));
                    default: return new IfcTypedValue(value);
                }
            }
        }
    }
}

// IfcImporterUtil imports these namespaces but uses nothing of them; each holds a marker so that
// the using lines resolve.
namespace Xbim.IO.Esent
{
    internal static class NamespaceMarker { }
}

namespace Xbim.Ifc4.SharedBldgServiceElements
{
    internal static class NamespaceMarker { }
}
