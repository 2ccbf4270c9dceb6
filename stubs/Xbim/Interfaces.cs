// Stand-in for Xbim written for this project (not the Xbim library): the IFC interfaces the app reads.
using System.Collections.Generic;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.UtilityResource;

namespace Xbim.Ifc4.Interfaces
{
    public interface IIfcRoot
    {
        IfcGloballyUniqueId GlobalId { get; }
        IfcLabel? Name { get; }
    }

    public interface IIfcProject : IIfcRoot
    {
    }

    public interface IIfcDoor : IIfcRoot
    {
        /// <summary>The property relations that name this door among their related objects.</summary>
        IEnumerable<IIfcRelDefinesByProperties> IsDefinedBy { get; }
        IfcLabel? ObjectType { get; }
        IfcIdentifier? Tag { get; }
        IfcPositiveLengthMeasure? OverallHeight { get; }
        IfcPositiveLengthMeasure? OverallWidth { get; }
    }

    public interface IIfcRelDefinesByProperties
    {
        /// <summary>A property set, or another definition (e.g. a quantity set) that the stand-in gives as null.</summary>
        IIfcPropertySetDefinitionSelect RelatingPropertyDefinition { get; }
    }

    public interface IIfcPropertySetDefinitionSelect
    {
    }

    public interface IIfcPropertySet : IIfcRoot, IIfcPropertySetDefinitionSelect
    {
        IEnumerable<IIfcProperty> HasProperties { get; }
    }

    public interface IIfcProperty
    {
        IfcIdentifier Name { get; }
    }

    public interface IIfcPropertySingleValue : IIfcProperty
    {
        IIfcValue NominalValue { get; }
    }

    public interface IIfcValue
    {
        object Value { get; }
    }
}
