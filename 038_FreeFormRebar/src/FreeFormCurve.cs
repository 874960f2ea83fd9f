using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    /// <summary>
    /// A bound curve of a free-form bar.
    /// </summary>
    public class FreeFormCurve
    {
        private FreeFormCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; }

        /// <summary>
        /// The bound curve between the ends of the line.
        /// </summary>
        public static FreeFormCurve CreateBound(Line line)
        {
            return new FreeFormCurve(Line.CreateBound(line.GetEndPoint(0), line.GetEndPoint(1)));
        }
    }
}
