using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    /// <summary>
    /// A segment of a bar with the radius it is bent with.
    /// </summary>
    public class BentCurve
    {
        public BentCurve(Curve curve, double bendingRadius)
        {
            Curve = curve;
            BendingRadius = bendingRadius;
        }

        public Curve Curve { get; }

        public double BendingRadius { get; }
    }
}
