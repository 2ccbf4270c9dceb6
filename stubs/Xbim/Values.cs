// Stand-in for Xbim written for this project (not the Xbim library): the IFC value types the app reads.
using Xbim.Ifc4.Interfaces;

namespace Xbim.Ifc4.MeasureResource
{
    public readonly struct IfcLabel : IIfcValue
    {
        private readonly string value;

        public IfcLabel(string value) => this.value = value;

        public object Value => value;

        public static implicit operator string(IfcLabel label) => label.value;
    }

    public readonly struct IfcIdentifier : IIfcValue
    {
        private readonly string value;

        public IfcIdentifier(string value) => this.value = value;

        public object Value => value;

        public static implicit operator string(IfcIdentifier identifier) => identifier.value;

        public override string ToString() => value;
    }

    public readonly struct IfcPositiveLengthMeasure : IIfcValue
    {
        private readonly double value;

        public IfcPositiveLengthMeasure(double value) => this.value = value;

        public object Value => value;

        public static implicit operator double(IfcPositiveLengthMeasure measure) => measure.value;
    }

    /// <summary>
    /// Any other typed value of a property, e.g. IFCTEXT('x'), IFCBOOLEAN(.T.) or IFCLENGTHMEASURE(900.):
    /// Value is a string, long, double, bool (.T./.F.) or the name of another enumeration value.
    /// </summary>
    public readonly struct IfcTypedValue : IIfcValue
    {
        public IfcTypedValue(object value) => Value = value;

        public object Value { get; }
    }
}

namespace Xbim.Ifc4.UtilityResource
{
    public readonly struct IfcGloballyUniqueId
    {
        private readonly string value;

        public IfcGloballyUniqueId(string value) => this.value = value;

        public static bool operator ==(IfcGloballyUniqueId a, IfcGloballyUniqueId b) => a.value == b.value;

        public static bool operator !=(IfcGloballyUniqueId a, IfcGloballyUniqueId b) => a.value != b.value;

        public override bool Equals(object obj) => obj is IfcGloballyUniqueId other && other.value == value;

        public override int GetHashCode() => value?.GetHashCode() ?? 0;

        public override string ToString() => value;
    }
}
