/*
 * Helpers on Revit curves: an endpoint comparison used by the CurveArray matching overloads, a
 * bounding block of tessellated curves in a host frame, and conversion of lines and arcs to the
 * ItGe curve types. Extents come from Tessellate points, so an arc contributes its sampled points
 * rather than exact extremes.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItCurveExtensions
    {
        /// <summary>
        /// Start is compared with start and end with end, so a curve and its reverse are not equal.
        /// Closeness is whatever EqualsPoint accepts.
        /// </summary>
        public static bool endpointsEqual(this Curve curve1, Curve curve2)
        {
            var pt1 = curve1.GetEndPoint(0);
            var pt2 = curve2.GetEndPoint(0);

            if (pt1.EqualsPoint(pt2) == false)
                return false;

            pt1 = curve1.GetEndPoint(1);
            pt2 = curve2.GetEndPoint(1);

            if (pt1.EqualsPoint(pt2) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Calculates the extents of all the curves, as projected onto this matrix.
        /// Note that this will return the extents not only in the XY plane but in all three dimensions.
        /// </summary>
        /// <param name="curves">Curves</param>
        /// <param name="matWorldToHost">Matrix containing information about orientation.</param>
        /// <returns></returns>
        public static ItGeBoundBlock3d getLocalExtents(this IEnumerable<Curve> curves, ItGeMatrix3d matWorldToHost)
        {
            // Stays null when there are no curves or points, so callers get null rather than an
            // empty block. The first point seeds a zero-size block.
            ItGeBoundBlock3d extents = null;
            foreach (var curve in curves)
            {
                var tessPoints = curve.Tessellate();
                var allXYZ = tessPoints.Select(p => p.asPoint().transformBy(matWorldToHost));
                foreach (ItGePoint3d pt in allXYZ)
                {
                    if (extents == null)
                        extents = new ItGeBoundBlock3d(pt, pt);
                    extents.extend(pt);
                }
            }
            return extents;
        }

        public static ItGeCurve3d ConvertToPrecastCurve(this Curve curve)
        {
            if (curve is Line)
            {
                var line = curve as Line;
                ItGeCurve3d ret = new ItGeLineSeg3d(line.GetEndPoint(0).asPoint(), line.GetEndPoint(1).asPoint());
                return ret;
            }
            if (curve is Arc)
            {
                var arc = curve as Arc;
                // The arc is rebuilt from three points: its two ends and the point at normalized
                // parameter 0.5, which fixes the side the arc bulges to.
                ItGeCurve3d ret = new ItGeCircArc3d(arc.GetEndPoint(0).asPoint(), arc.Evaluate(0.5, true).asPoint(), arc.GetEndPoint(1).asPoint());
                return ret;
            }

            // Any curve type other than Line or Arc yields null.
            ItDebug.assert(true, "Unexpected type of curve. Currently we only support line and arc conversions.");
            return null;
        }
    }
}
