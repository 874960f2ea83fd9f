// Stand-in for the host API's analytical elements (Autodesk.Revit.DB.Structure): AnalyticalElement
// with its local coordinate system (origin and local x and z axes, read from the model file),
// AnalyticalMember along its curve (from its start to its end point), AnalyticalPanel, and the
// selector of a reference to a member's curve.
namespace Autodesk.Revit.DB.Structure
{
    public class AnalyticalElement : Element
    {
        internal XYZ Origin { get; set; } = XYZ.Zero;
        internal XYZ DirectionX { get; set; } = XYZ.BasisX;
        internal XYZ DirectionZ { get; set; } = XYZ.BasisZ;

        public virtual Transform GetTransform()
        {
            XYZ x = DirectionX.Normalize(), z = DirectionZ.Normalize();
            return new Transform(Transform.Identity) { Origin = Origin, BasisX = x, BasisY = z.CrossProduct(x), BasisZ = z };
        }

        public Reference GetReference(AnalyticalModelSelector selector) => new Reference(this);

        /// <summary>The element's curve (members have one; others none).</summary>
        public virtual Curve GetCurve() => null;
    }

    public enum AnalyticalCurveSelector { StartPoint, EndPoint, WholeCurve }

    public class AnalyticalModelSelector
    {
        public AnalyticalModelSelector(Curve curve, AnalyticalCurveSelector selector) { Curve = curve; CurveSelector = selector; }
        public Curve Curve { get; }
        public AnalyticalCurveSelector CurveSelector { get; }
    }

    public class AnalyticalMember : AnalyticalElement
    {
        internal XYZ StartPoint { get; set; } = XYZ.Zero;
        internal XYZ EndPoint { get; set; } = XYZ.BasisX;

        public override Curve GetCurve() => Line.CreateBound(StartPoint, EndPoint);
    }

    public class AnalyticalPanel : AnalyticalElement
    {
    }
}
