// Stand-in for the host API's annotation and sheet elements: dimensions, text notes, annotation
// symbols, model lines, sketch planes, 3D views and sheets, with the enums they use.
namespace Autodesk.Revit.DB
{
    public enum DimensionStyleType { Linear, Angular, Radial, ArcLength, SpotElevation, SpotCoordinate, Diameter }
    public enum PlanViewDirection { Down, Up }

    public class DimensionType : ElementType
    {
        public DimensionStyleType StyleType { get; internal set; } = DimensionStyleType.Linear;
    }

    public class Dimension : Element
    {
        public DimensionType DimensionType => Document?.GetElement(TypeId) as DimensionType;
        public double? Value { get; internal set; }
        /// <summary>Whether the dimension can hold its references at their distance (a linear one can).</summary>
        public bool CanBeLocked() => DimensionType == null || DimensionType.StyleType == DimensionStyleType.Linear;
        public bool IsLocked { get; set; }
    }

    public class TextNoteType : ElementType { }

    public class TextNote : Element
    {
        public string Text { get; set; } = string.Empty;
        public XYZ Coord { get; set; } = XYZ.Zero;
    }

    public class AnnotationSymbol : FamilyInstance { }

    public partial class SketchPlane : Element { }

    public class ModelLine : ModelCurve { }

    public partial class View3D : View
    {
        public bool IsPerspective { get; internal set; }
    }

    public class ViewSheet : View
    {
        public string SheetNumber { get; set; } = string.Empty;
    }
}
