/*
 * Finds the contour edge whose endpoints are the first two contour points once they are sorted
 * along a given vector. The contour's own curve object is returned, so callers can look up its
 * index by reference.
 */
using Jalranix.ZALRERIO.Geometry;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using System.Linq;

namespace Jalranix.ZALRERIO.Reinforcement
{
    public static class WallEdgeHelper
    {
        const string _strErrorMessage = "The wall has less than 2 points";

        public static ItGeCurve2d ComputeSortedEdge(ItGeVector3d sortVector, ItGePolyline2d contour)
        {
            // Null inputs return null without asserting.
            if (sortVector == null || contour == null)
                return null;

            contour.getPoints(out List<ItGePoint3d> points);
            // Points are ordered along sortVector with ItConstants.Epsilon tolerance, and the
            // first two become the endpoints the edge must join.
            points.Sort(GeometryComparer.cmpPoint3dOnVector(sortVector, ItConstants.Epsilon));
            if (points.Count < 2)
            {
                ItDebug.assert(false, _strErrorMessage);
                return null;
            }
            var startPoint = points.ElementAt(0);
            var endPoint = points.ElementAt(1);

            ItGeCurve3d curve = null;
            foreach (ItGeCurve2d edge in contour.curves)
            {
                // Each edge is copied to 3D and transformed by the contour's ecs so its endpoints
                // can be compared with the sorted points. Edges that cannot be copied are skipped.
                curve = edge.copy3d() as ItGeCurve3d;
                if (curve.isNull())
                    continue;

                curve.transformBy(contour.ecs);

                ItGePoint3d p1 = null, p2 = null;
                var res = curve.hasStartPoint(out p1);
                res &= curve.hasEndPoint(out p2);

                if (res)
                {
                    // Either orientation matches, so the edge is found whichever way it runs.
                    var start = startPoint.isEqualTo(p1) || startPoint.isEqualTo(p2);
                    var end = endPoint.isEqualTo(p1) || endPoint.isEqualTo(p2);

                    if (start && end)
                    {
                        return edge;
                    }
                }
            }

            // If no edge joins both points, the first segment bound by the first sorted point is
            // returned instead.
            contour.GetFirstSegmentBoundByPoint(startPoint, out var wallEdge, out var _);
            return wallEdge;
        }
    }
}
