// Stand-in for the host API's BoundaryConditions element (Autodesk.Revit.DB.Structure): a support
// condition placed on an analytical element, at a point or along a line.
namespace Autodesk.Revit.DB.Structure
{
    public enum BoundaryConditionsType { Point, Line, Area }

    public class BoundaryConditions : Element
    {
        public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
        public BoundaryConditionsType BoundaryConditionsType { get; internal set; }
        /// <summary>Where a point condition is (set by the model file).</summary>
        public XYZ Point { get; internal set; } = XYZ.Zero;
        /// <summary>The ends of a line condition (set by the model file).</summary>
        internal XYZ StartPoint { get; set; } = XYZ.Zero;
        internal XYZ EndPoint { get; set; } = XYZ.BasisX;

        public BoundaryConditionsType GetBoundaryConditionsType() => BoundaryConditionsType;
        public Curve GetCurve() => BoundaryConditionsType == BoundaryConditionsType.Line ? Line.CreateBound(StartPoint, EndPoint) : null;
    }
}
