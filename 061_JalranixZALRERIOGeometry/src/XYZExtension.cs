/*
 * Extension methods on Revit XYZ values. They convert XYZ to and from arrays, metre or foot units,
 * and the ItGePoint3d and ItGeVector3d types. They also compare directions and points, transform
 * point lists, and compute bounding boxes and planar polygon area. The methods keep no shared
 * state; some build on others, as IsParallelTo combines the two direction tests and transform goes
 * through asXYZ and asPoint.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class XYZExtension
    {

        public static double[] GetDoubleArray(this XYZ point)
        {
            // Components are placed in X, Y, Z order at indices 0, 1 and 2.
            return new double[3] { point.X, point.Y, point.Z };
        }

        public static XYZ ConvertToMeter(this XYZ point)
        {
            return new XYZ(point.X.FeetToMeter(), point.Y.FeetToMeter(), point.Z.FeetToMeter());
        }

        public static XYZ ConvertToFeet(this XYZ point)
        {
            return new XYZ(point.X.MeterToFeet(), point.Y.MeterToFeet(), point.Z.MeterToFeet());
        }

        /// <summary>
        /// 获取两个矢量之间的角度 (弧度)
        /// </summary>
        /// <param name="vector">当前向量</param>
        /// <param name="baseVector">基础向量</param>
        /// <param name="normalvector">基础向量指向当前向量为法向的方向</param>
        /// <returns>0~2π</returns>
        public static double GetAngle(this XYZ vector, XYZ baseVector,XYZ normalvector)
        {
            var dot = vector.DotProduct(normalvector);
            // AngleTo gives the unsigned angle in 0 to π. The sign of the dot product with
            // normalvector picks the side, and a negative side mirrors the angle to 2π minus it,
            // so π/2 becomes 3π/2. A dot product of exactly zero keeps the unmirrored value.
            var angle = vector.AngleTo(baseVector);
            if(dot<0)
            {
                angle = 2 * System.Math.PI - angle;
            }
            return angle;
        }

        public static bool IsSameDirection(this XYZ firstVec, XYZ secondVec)
        {
            var firstNorm = firstVec.Normalize();
            var secNorm = secondVec.Normalize();
            // Normalizing both vectors makes the dot product the cosine of the angle between them,
            // so lengths do not matter and same direction means a value of about 1 under Eq.
            var angle = firstNorm.DotProduct(secNorm);
            return angle.Eq(1, -1);
        }

        public static bool IsOppositeDirection(this XYZ firstVec, XYZ secondVec)
        {
            var firstNorm = firstVec.Normalize();
            var secNorm = secondVec.Normalize();
            var angle = firstNorm.DotProduct(secNorm);
            // Opposite direction checks the same cosine against -1 instead.
            return angle.Eq(-1, -1);
        }

        public static bool IsParallelTo(this XYZ firstVec, XYZ secondVec)
        {
            return firstVec.IsSameDirection(secondVec) || firstVec.IsOppositeDirection(secondVec);
        }

        public static bool EqualsPoint(this XYZ point1, XYZ point2)
        {
            // Points match within ItConstants.EpsilonForPoints rather than by exact coordinates.
            return point1.IsAlmostEqualTo(point2, ItConstants.EpsilonForPoints);
        }

        public static ItGePoint3d asPoint(this XYZ point)
        {
            return new ItGePoint3d(point.X, point.Y, point.Z, null);
        }

        public static ItGeVector3d asVector(this XYZ point)
        {
            return new ItGeVector3d(point.X, point.Y, point.Z);
        }

        public static void AddXYZ(this IList<ItGePoint3d> list, XYZ point)
        {
            var p = point.asPoint();
            // Duplicates are skipped according to ItGePoint3d's own equality as used by Contains,
            // so the list keeps first-seen order.
            if(!list.Contains(p))
            {
                list.Add(p);
            }
        }

        public static void AddXYZList(this IList<ItGePoint3d> list, IEnumerable<XYZ> points)
        {
            foreach (var p in points)
            {
                // Unlike AddXYZ, every point is appended, duplicates included.
                list.Add(p.asPoint());
            }
        }

        public static List<XYZ> transformBy(this IList<XYZ> points, Transform transform)
        {
            var result = new List<XYZ>();
            for (int i = 0; i < points.Count; i++)
            {
                // Each element of the input list is overwritten with its transformed point, so the
                // caller's list changes too. The returned list holds the same transformed values.
                points[i] = transform.OfPoint(points[i]);
                result.Add(points[i]);
            }
            return result;
        }

        public static List<ItGePoint3d> transform(this IList<ItGePoint3d> points, Transform transform)
        {
            var result = new List<ItGePoint3d>();
            for (int i = 0; i < points.Count; i++)
            {
                // The input list is left unchanged here: each point goes through asXYZ, OfPoint
                // and asPoint into a new list.
                var newp = transform.OfPoint(points[i].asXYZ()).asPoint();
                result.Add(newp);
            }
            return result;
        }
        public static BoundingBoxXYZ getExtents(this IEnumerable<XYZ> points)
        {
            double minx = 0, maxx = 0, miny = 0, maxy = 0, minz = 0, maxz = 0;

            // The first point seeds all six bounds, so the zero start values never enter the
            // comparisons. With no points, Min and Max both stay at the origin.
            bool first = true;

            foreach (XYZ point in points)
            {
                if (first)
                {
                    first = false;
                    minx = point.X;
                    maxx = point.X;

                    miny = point.Y;
                    maxy = point.Y;

                    minz = point.Z;
                    maxz = point.Z;
                }
                else
                {
                    minx = System.Math.Min(minx, point.X);
                    maxx = System.Math.Max(maxx, point.X);

                    miny = System.Math.Min(miny, point.Y);
                    maxy = System.Math.Max(maxy, point.Y);

                    minz = System.Math.Min(minz, point.Z);
                    maxz = System.Math.Max(maxz, point.Z);
                }
            }

            var bbox = new BoundingBoxXYZ();
            bbox.Min = new XYZ(minx, miny, minz);
            bbox.Max = new XYZ(maxx, maxy, maxz);

            return bbox;
        }

        public static BoundingBoxXYZ getExtents(this IEnumerable<ItGePoint3d> points)
        {
            double minx = 0, maxx = 0, miny = 0, maxy = 0, minz = 0, maxz = 0;

            // The scan is the same as in the XYZ overload, reading the lowercase x, y and z
            // members instead.
            bool first = true;

            foreach (var point in points)
            {
                if (first)
                {
                    first = false;
                    minx = point.x;
                    maxx = point.x;

                    miny = point.y;
                    maxy = point.y;

                    minz = point.z;
                    maxz = point.z;
                }
                else
                {
                    minx = System.Math.Min(minx, point.x);
                    maxx = System.Math.Max(maxx, point.x);

                    miny = System.Math.Min(miny, point.y);
                    maxy = System.Math.Max(maxy, point.y);

                    minz = System.Math.Min(minz, point.z);
                    maxz = System.Math.Max(maxz, point.z);
                }
            }

            var bbox = new BoundingBoxXYZ();
            bbox.Min = new XYZ(minx, miny, minz);
            bbox.Max = new XYZ(maxx, maxy, maxz);

            return bbox;
        }

        public static double area(this List<XYZ> contour, XYZ normal)
        {
            // An empty contour returns 0, which also keeps contour[0] from being read below.
            if (contour.Count <= 0)
            {
                return 0;
            }

            var ECS = Transform.Identity;
            // setEcs builds the frame from the normal with contour[0] as its origin. Its inverse
            // maps world points into that frame, and only local X and Y are used afterwards.
            ECS.setEcs(normal, contour[0]);

            var OCS = ECS.Inverse;
            var area = 0.0;

            for (int i = 0; i < contour.Count; i++)
            {
                var next = i + 1;
                // The last vertex pairs with the first to close the polygon.
                if (next >= contour.Count)
                {
                    next = 0;
                }

                var vCurrent = contour[i];
                vCurrent = OCS.OfPoint(vCurrent);

                var vNext = contour[next];
                vNext = OCS.OfPoint(vNext);

                // This is the shoelace term (x_i + x_next)(y_next − y_i). For the unit square
                // (0,0),(1,0),(1,1),(0,1), the four terms are 0, 2, 0 and 0, summing to 2.
                area = area + (vCurrent.X + vNext.X) * (vNext.Y - vCurrent.Y);
            }

            // Halving gives the area, and Abs drops the sign that winding direction adds, so the
            // square above returns 1.
            return System.Math.Abs(area / 2);
        }

        public static XYZ asXYZ(this ItGePoint3d _this)
        {
            return new XYZ(_this.x, _this.y, _this.z);
        }

        public static XYZ asXYZ(this ItGeVector3d _this)
        {
            return new XYZ(_this.x, _this.y, _this.z);
        }
    }
}
