// Stand-in for the host API's ElementId: the id of an element in a document (-1 is invalid).
using System;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        public ElementId(long id) { Value = id; }
        public ElementId(int id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public ElementId(BuiltInParameter parameter) { Value = (long)parameter; }

        public static ElementId InvalidElementId { get; } = new ElementId(-1L);

        public long Value { get; }
        [Obsolete("Use Value")] public int IntegerValue => (int)Value;

        public int CompareTo(ElementId other) => Value.CompareTo(other?.Value ?? long.MinValue);
        public int Compare(ElementId id) => CompareTo(id);
        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();

        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }
}
