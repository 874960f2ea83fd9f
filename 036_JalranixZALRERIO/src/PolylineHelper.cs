using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Reads the concave corners that ItGePolyline2d.MarkContourPoints marked on a contour.
    /// </summary>
    public static class PolylineHelper
    {
        /// <summary>
        /// A null point or list, or a point not found in the list, counts as not concave. Points
        /// match by isEqualTo, and the first match wins.
        /// </summary>
        public static bool isPointConcave(ItGePoint2d point, List<PointData> markedPoints)
        {
            if (point == null || markedPoints == null)
                return false;
            PointData data = markedPoints.FirstOrDefault(p => p.point.isEqualTo(point));
            return data != null && data.isConcave;
        }

        /// <summary>
        /// edge must not be null. An end point counts as concave only if a marked point equal to it
        /// is flagged concave.
        /// </summary>
        public static ConcavType GetConcavityType(ItGeCurve2d edge, List<PointData> markedPoints)
        {
            bool startConcave = isPointConcave(edge.startPoint, markedPoints);
            bool endConcave = isPointConcave(edge.endPoint, markedPoints);
            if (startConcave && endConcave)
                return ConcavType.CONCOR_2_SIDES;
            if (startConcave)
                return ConcavType.CONCOR_START_POINT;
            if (endConcave)
                return ConcavType.CONCOR_END_POINT;
            return ConcavType.CONCOR_NONE;
        }
    }
}
