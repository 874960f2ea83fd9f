/*
 * Helpers linking Revit UV values with ItGePoint2d and ItGeVector2d. They convert coordinates
 * directly, mapping U to x and V to y. They build a BoundingBoxUV from a sequence of points and
 * compare two UVs with Eq.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItUVExtensions
    {
        public static List<ItGePoint2d> GetList(this IList<Autodesk.Revit.DB.UV> iList)
        {
            // The capacity is preset to the source count, and each UV becomes a point with U as x
            // and V as y.
            List<ItGePoint2d> points = new List<ItGePoint2d>(iList.Count);
            points.AddRange(iList.Select(p => new ItGePoint2d(p.U, p.V)));
            return points;
        }


        /// <summary>
        /// The first point seeds the min and max, and later points widen them. Example: (1,4) and
        /// (3,2) give Min (1,2) and Max (3,4). An empty sequence returns a box with Min and Max at
        /// (0,0) and gives no signal that it was empty.
        /// </summary>
        public static BoundingBoxUV GetExtents(this IEnumerable<Autodesk.Revit.DB.UV> points)
        {
            double dMinX = 0.0;
            double dMaxX = 0.0;
            double dMinY = 0.0;
            double dMaxY = 0.0;

            bool bFirst = true;
            foreach (var p in points)
            {
                if (bFirst)
                {
                    bFirst = false;

                    dMinX = p.U;
                    dMaxX = p.U;
                    dMinY = p.V;
                    dMaxY = p.V;
                }
                else
                {
                    dMinX = Math.Min(dMinX, p.U);
                    dMaxX = Math.Max(dMaxX, p.U);
                    dMinY = Math.Min(dMinY, p.V);
                    dMaxY = Math.Max(dMaxY, p.V);

                }
            }

            var bboxuv = new BoundingBoxUV();
            bboxuv.Min = new UV(dMinX, dMinY);
            bboxuv.Max = new UV(dMaxX, dMaxY);
            return bboxuv;
        }

        /// <summary>
        /// Same accumulation as the UV overload, reading x as U and y as V.
        /// </summary>
        public static BoundingBoxUV GetExtents(this IEnumerable<ItGePoint2d> points)
        {
            double dMinX = 0.0;
            double dMaxX = 0.0;
            double dMinY = 0.0;
            double dMaxY = 0.0;

            bool bFirst = true;
            foreach (var p in points)
            {
                if (bFirst)
                {
                    bFirst = false;

                    dMinX = p.x;
                    dMaxX = p.x;
                    dMinY = p.y;
                    dMaxY = p.y;
                }
                else
                {
                    dMinX = Math.Min(dMinX, p.x);
                    dMaxX = Math.Max(dMaxX, p.x);
                    dMinY = Math.Min(dMinY, p.y);
                    dMaxY = Math.Max(dMaxY, p.y);

                }
            }

            var bboxuv = new BoundingBoxUV();
            bboxuv.Min = new UV(dMinX, dMinY);
            bboxuv.Max = new UV(dMaxX, dMaxY);
            return bboxuv;
        }

        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise U and V must each satisfy Eq.
        /// </summary>
        public static bool equalsPoint(this Autodesk.Revit.DB.UV point, Autodesk.Revit.DB.UV point2)
        {
            if (point == null && point2 == null)
            {
                return true;
            }
            if (point == null || point2 == null)
            {
                return false;
            }
            if (point.U.Eq(point2.U) && point.V.Eq(point2.V)) {
                return true;
            }
            return false;
        }

        public static ItGePoint2d asPoint(this Autodesk.Revit.DB.UV point)
        {
            return new ItGePoint2d(point.U, point.V);
        }

        public static ItGeVector2d asVector(this Autodesk.Revit.DB.UV point)
        {
            return new ItGeVector2d(point.U, point.V);
        }

        public static Autodesk.Revit.DB.UV asUV(this ItGePoint2d _this)
        {
            return new UV(_this.x, _this.y);
        }

        public static Autodesk.Revit.DB.UV asUV(this ItGeVector2d _this)
        {
            return new UV(_this.x, _this.y);
        }
    }
}
