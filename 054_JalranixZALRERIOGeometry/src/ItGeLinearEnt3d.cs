using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Base of the straight 3d curves: a point and a direction, bounded at neither end (line), at
    /// the start (ray) or at both ends (segment, parameter 0 at the start and 1 at the end).
    /// Native segments and rays answer from their handle; managed classes override.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ItGeLinearEnt3d : ItGeCurve3d
    {
        [DllImport("AcGeWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr acgelinearent3d_pointOnLine(IntPtr line);

        [DllImport("AcGeWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr acgelinearent3d_direction(IntPtr line);

        [DllImport("AcGeWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr acgelinearent3d_endPoint(IntPtr line);

        [DllImport("AcGeWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int acgelinearent3d_kind(IntPtr line);

        public virtual ItGePoint3d pointOnLine()
        {
            if (!Ok)
                throw new NullReferenceException("The line is not initialized");
            return new ItGePoint3d(acgelinearent3d_pointOnLine(this));
        }

        /// <summary>
        /// Unit direction.
        /// </summary>
        public virtual ItGeVector3d direction()
        {
            if (!Ok)
                throw new NullReferenceException("The line is not initialized");
            return new ItGeVector3d(acgelinearent3d_direction(this));
        }

        /// <summary>
        /// Base point, parameter vector and parameter range of the line. The native kinds are 0
        /// segment, 1 ray, 2 line.
        /// </summary>
        protected virtual void getLineData(out ItGePoint3d pnt, out ItGeVector3d vec, out double lower, out double upper)
        {
            pnt = pointOnLine();
            // The native kind decides the range: only a segment uses the full start-to-end vector
            // with upper 1. A ray or line uses the unit direction with no upper end.
            int kind = acgelinearent3d_kind(this);
            lower = kind == 2 ? double.NegativeInfinity : 0.0;
            if (kind == 0)
            {
                vec = new ItGePoint3d(acgelinearent3d_endPoint(this)) - pnt;
                upper = 1.0;
            }
            else
            {
                vec = direction();
                upper = double.PositiveInfinity;
            }
        }

        internal void getLineDataOf(out ItGePoint3d pnt, out ItGeVector3d vec, out double lower, out double upper)
        {
            getLineData(out pnt, out vec, out lower, out upper);
        }

        public override EntityId type()
        {
            // The most specific type is tested first, and a native entity gets the generic id.
            return this is ItGeLineSeg3d ? EntityId.EntityLine : this is ItGeRay3d ? EntityId.kRay3d : this is ItGeLine3d ? EntityId.kLine3d : EntityId.kLinearEnt3d;
        }

        public override bool hasStartPoint(out ItGePoint3d startPnt)
        {
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            startPnt = double.IsInfinity(lower) ? null : pnt + vec * lower;
            // The end points carry the references stored on this entity.
            if (startPnt != null)
                startPnt.reference = refStartPoint;
            return startPnt != null;
        }

        public override bool hasEndPoint(out ItGePoint3d endPnt)
        {
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            endPnt = double.IsInfinity(upper) ? null : pnt + vec * upper;
            if (endPnt != null)
                endPnt.reference = refEndPoint;
            return endPnt != null;
        }

        public override ItGePoint3d evalPoint(double param)
        {
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            return pnt + vec * param;
        }

        public override double paramOf(ItGePoint3d pnt)
        {
            ItGePoint3d basePnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out basePnt, out vec, out lower, out upper);
            return (pnt - basePnt).dotProduct(vec) / vec.dotProduct(vec);
        }

        protected bool isInRange(double param, ItGeTol tol)
        {
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            double eps = tol.equalPoint / vec.length();
            return param >= lower - eps && param <= upper + eps;
        }

        public ItGePoint3d closestPointTo(ItGePoint3d pnt)
        {
            ItGePoint3d basePnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out basePnt, out vec, out lower, out upper);
            double param = Math.Max(lower, Math.Min(upper, paramOf(pnt)));
            return evalPoint(param);
        }

        public double distanceTo(ItGePoint3d pnt)
        {
            return closestPointTo(pnt).distanceTo(pnt);
        }

        public override bool isOn(ItGePoint3d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            return distanceTo(pnt) <= tol.equalPoint;
        }

        public bool isParallelTo(ItGeLinearEnt3d line, ItGeTol tol = null)
        {
            return direction().isParallelTo(line.direction(), tol);
        }

        public bool isParallelTo(ItGePlane plane, ItGeTol tol = null)
        {
            // Parallel to a plane means perpendicular to its normal.
            return direction().isPerpendicularTo(plane.normal, tol);
        }

        public bool isPerpendicularTo(ItGeLinearEnt3d line, ItGeTol tol = null)
        {
            return direction().isPerpendicularTo(line.direction(), tol);
        }

        public bool isColinearTo(ItGeLinearEnt3d line, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            if (!isParallelTo(line, tol))
                return false;
            ItGeLine3d thisLine = new ItGeLine3d(pointOnLine(), direction());
            return thisLine.distanceTo(line.pointOnLine()) <= tol.equalPoint;
        }

        /// <summary>
        /// The crossing point of two straight curves that meet (within the point tolerance) inside
        /// both ranges; parallel curves give false.
        /// </summary>
        public bool intersectWith(ItGeLinearEnt3d line, out ItGePoint3d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            pnt = null;
            ItGePoint3d p1, p2;
            ItGeVector3d v1, v2;
            double lo, up;
            getLineData(out p1, out v1, out lo, out up);
            // This overwrites lo and up; isInRange fetches each range again, so they are not
            // needed.
            line.getLineDataOf(out p2, out v2, out lo, out up);
            if (v1.isParallelTo(v2, tol))
                return false;
            // Closest points of the two carrier lines.
            ItGeVector3d w = p1 - p2;
            // Closest points on two carrier lines: minimise |p1 + v1 t - p2 - v2 s|. denom =
            // |v1|²|v2|² - (v1·v2)² is zero only for parallel vectors, which were excluded above.
            double a = v1.dotProduct(v1), b = v1.dotProduct(v2), c = v2.dotProduct(v2), d = v1.dotProduct(w), e = v2.dotProduct(w);
            double denom = a * c - b * b;
            // With p1 (0,0,0), v1 (2,0,0), p2 (1,-1,0) and v2 (0,2,0): w is (-1,1,0), a = 4, b =
            // 0, c = 4, d = -2, e = 2. That gives t = 8 / 16 = 0.5 and s = 8 / 16 = 0.5, both
            // meeting at (1,0,0).
            double t = (b * e - c * d) / denom, s = (a * e - b * d) / denom;
            ItGePoint3d q1 = p1 + v1 * t, q2 = p2 + v2 * s;
            // Skew carriers further apart than the point tolerance do not meet.
            if (q1.distanceTo(q2) > tol.equalPoint)
                return false;
            if (!isInRange(t, tol) || !line.isInRange(s, tol))
                return false;
            pnt = q1;
            return true;
        }

        /// <summary>
        /// The crossing point with a plane, inside the range.
        /// </summary>
        public bool intersectWith(ItGePlane plane, out ItGePoint3d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            pnt = null;
            ItGePoint3d p;
            ItGeVector3d v;
            double lo, up;
            getLineData(out p, out v, out lo, out up);
            double denom = v.dotProduct(plane.normal);
            // A line parallel to the plane gives false, even when it lies in it; the polyline
            // overload handles that case through the edges.
            if (denom.Eq(0, tol.equalVector))
                return false;
            // t is in this line's units. With p (0,0,5), v (0,0,-2) and the plane z = 0: (-5) /
            // (-2) = 2.5, giving (0,0,0).
            double t = (plane.pointOnPlane() - p).dotProduct(plane.normal) / denom;
            if (!isInRange(t, tol))
                return false;
            pnt = p + v * t;
            return true;
        }

        /// <summary>
        /// The common part of two colinear straight curves, as a segment; false when they do not
        /// share a piece of positive length.
        /// </summary>
        public bool overlap(ItGeLinearEnt3d line, out ItGeLinearEnt3d overlap, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            overlap = null;
            if (!isColinearTo(line, tol))
                return false;
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lo1, up1;
            getLineData(out pnt, out vec, out lo1, out up1);
            ItGePoint3d p2;
            ItGeVector3d v2;
            double lo2, up2;
            line.getLineDataOf(out p2, out v2, out lo2, out up2);
            // The other range expressed in this line's parameters.
            double a = double.IsInfinity(lo2) ? (v2.dotProduct(vec) > 0 ? double.NegativeInfinity : double.PositiveInfinity) : paramOf(p2 + v2 * lo2);
            double b = double.IsInfinity(up2) ? (v2.dotProduct(vec) > 0 ? double.PositiveInfinity : double.NegativeInfinity) : paramOf(p2 + v2 * up2);
            double lo = Math.Max(lo1, Math.Min(a, b)), up = Math.Min(up1, Math.Max(a, b));
            if (double.IsInfinity(lo) || double.IsInfinity(up))
                return false;
            // The span is turned back into length, so a single touching point gives false.
            if ((up - lo) * vec.length() <= tol.equalPoint)
                return false;
            overlap = new ItGeLineSeg3d(evalPoint(lo), evalPoint(up));
            return true;
        }

        /// <summary>
        /// The perpendicular projection on the plane: a segment stays a segment, an unbounded or
        /// half-bounded line becomes a line; null when the line stands perpendicular on the plane.
        /// </summary>
        public ItGeEntity3d orthoProject(ItGePlane projectionPlane)
        {
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            // Projects the base point and the point one vector further along. For a segment these
            // are its ends; for the others they are two points on the carrier.
            ItGePoint3d p1 = pnt.orthoProject(projectionPlane), p2 = (pnt + vec).orthoProject(projectionPlane);
            // Equal projections mean the vector points along the plane normal, so nothing with a
            // direction is left.
            if (p1.isEqualTo(p2))
                return null;
            if (this is ItGeLineSeg3d)
            {
                ItGeLineSeg3d seg = new ItGeLineSeg3d(p1, p2);
                seg.refStartPoint = refStartPoint;
                seg.refEndPoint = refEndPoint;
                seg.refEdge = refEdge;
                return seg;
            }
            return new ItGeLine3d(p1, p2);
        }

        /// <summary>
        /// Where the line passes through the planar regions (each polyline with its plane and
        /// holes left to isInside), with the region hit. A line lying in a region's plane meets
        /// the region where it crosses the outline's edges.
        /// </summary>
        public bool intersectWith(List<ItGePolyline2d> polylines, out List<Tuple<ItGePoint3d, ItGePolyline2d>> hits, ItGeTol tol = null)
        {
            hits = new List<Tuple<ItGePoint3d, ItGePolyline2d>>();
            foreach (ItGePolyline2d poly in polylines)
            {
                ItGePoint3d pnt;
                // The plane crossing is tried first, and it counts only when the point lies inside
                // that region.
                if (intersectWith(poly.plane, out pnt, tol) && poly.isInside(pnt, true))
                    hits.Add(Tuple.Create(pnt, poly));
                else if (isParallelTo(poly.plane, tol) && poly.plane.distanceTo(pointOnLine()) <= (tol ?? ItGeContext.Tol).equalPoint)
                {
                    List<ItGePoint3d> vertices;
                    poly.getPoints(out vertices);
                    // A closed outline adds the edge from the last vertex back to the first,
                    // through the modulo below.
                    int edges = poly.isClosed ? vertices.Count : vertices.Count - 1;
                    for (int i = 0; i < edges; i++)
                    {
                        ItGeLineSeg3d edge = new ItGeLineSeg3d(vertices[i], vertices[(i + 1) % vertices.Count]);
                        // A line through a vertex hits both adjacent edges at one point; each
                        // point is kept once per region.
                        if (intersectWith(edge, out pnt, tol) && !hits.Any(hit => hit.Item2 == poly && hit.Item1.isEqualTo(pnt)))
                            hits.Add(Tuple.Create(pnt, poly));
                    }
                }
            }
            return hits.Count > 0;
        }

        public bool intersectWith(List<ItGePolyline2d> polylines, out List<ItGePoint3d> points, ItGeTol tol = null)
        {
            List<Tuple<ItGePoint3d, ItGePolyline2d>> hits;
            bool found = intersectWith(polylines, out hits, tol);
            // Drops which region was hit; equal points from different regions stay as separate
            // entries.
            points = hits.Select(hit => hit.Item1).ToList();
            return found;
        }

        public override ItGeEntity2d copy2d()
        {
            ItGePoint3d pnt;
            ItGeVector3d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            // Drops z. A curve unbounded below becomes a line.
            ItGePoint2d p2d = new ItGePoint2d(pnt.x, pnt.y);
            ItGeVector2d v2d = new ItGeVector2d(vec.x, vec.y);
            if (double.IsInfinity(lower))
                return new ItGeLine2d(p2d, v2d);
            return new ItGeRay2d(p2d, v2d);
        }
    }
}
