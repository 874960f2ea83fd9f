using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Base of the straight 2d curves: a point and a direction, bounded at neither end (line), at
    /// the start (ray) or at both ends (segment, parameter 0 at the start and 1 at the end).
    /// Native rays answer pointOnLine and direction from their handle; managed classes override.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ItGeLinearEnt2d : ItGeCurve2d
    {
        [DllImport("AcGeWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr acgelinearent2d_pointOnLine(IntPtr line);

        [DllImport("AcGeWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr acgelinearent2d_direction(IntPtr line);

        public virtual ItGePoint2d pointOnLine()
        {
            if (!Ok)
                throw new NullReferenceException("The line is not initialized");
            // Ok is tested first so an uninitialised line throws before the native call.
            return new ItGePoint2d(acgelinearent2d_pointOnLine(this));
        }

        [IgnoreDataMember]
        public override ItGeVector2d direction
        {
            get
            {
                if (!Ok)
                    throw new NullReferenceException("The line is not initialized");
                return new ItGeVector2d(acgelinearent2d_direction(this));
            }
        }

        /// <summary>
        /// Base point, parameter vector and parameter range of the line.
        /// </summary>
        protected virtual void getLineData(out ItGePoint2d pnt, out ItGeVector2d vec, out double lower, out double upper)
        {
            pnt = pointOnLine();
            vec = direction;
            lower = 0.0;
            // The default treats the entity as a ray: it starts at pointOnLine, is measured along
            // the native direction, and has no upper end.
            upper = double.PositiveInfinity;
        }

        public override EntityId type()
        {
            return this is ItGeRay2d ? EntityId.kRay2d : EntityId.kLinearEnt2d;
        }

        public override bool hasStartPoint(out ItGePoint2d startPnt)
        {
            ItGePoint2d pnt;
            ItGeVector2d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            // An infinite lower bound means no start point. For a segment, lower 0 gives its
            // start.
            startPnt = double.IsInfinity(lower) ? null : pnt + vec * lower;
            return startPnt != null;
        }

        public override bool hasEndPoint(out ItGePoint2d endPnt)
        {
            ItGePoint2d pnt;
            ItGeVector2d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            endPnt = double.IsInfinity(upper) ? null : pnt + vec * upper;
            return endPnt != null;
        }

        public override ItGePoint2d evalPoint(double param)
        {
            ItGePoint2d pnt;
            ItGeVector2d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            return pnt + vec * param;
        }

        public override double paramOf(ItGePoint2d pnt)
        {
            ItGePoint2d basePnt;
            ItGeVector2d vec;
            double lower, upper;
            getLineData(out basePnt, out vec, out lower, out upper);
            // Orthogonal projection in parameter units, not clamped to the range. With base (0,0),
            // vec (4,0) and pnt (2,3) this gives 8 / 16 = 0.5. A zero vec gives NaN or infinity.
            return (pnt - basePnt).dotProduct(vec) / vec.dotProduct(vec);
        }

        public override ItGeVector2d directionAtParam(double param)
        {
            // The direction is the same at every parameter.
            return direction;
        }

        public override bool isLinear(out ItGeLine2d line)
        {
            // The result is built on the unit direction, so its parameters measure length, unlike
            // a segment's 0 to 1.
            line = new ItGeLine2d(pointOnLine(), direction);
            return true;
        }

        /// <summary>
        /// True when param lies in the range, within the point tolerance measured along the line.
        /// </summary>
        protected bool isInRange(double param, ItGeTol tol)
        {
            ItGePoint2d pnt;
            ItGeVector2d vec;
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
            // Converts the point tolerance from length into parameter units. A tolerance of 0.001
            // on a vec of length 4 gives eps 0.00025.
            double eps = tol.equalPoint / vec.length();
            return param >= lower - eps && param <= upper + eps;
        }

        public ItGePoint2d closestPointTo(ItGePoint2d pnt)
        {
            ItGePoint2d basePnt;
            ItGeVector2d vec;
            double lower, upper;
            getLineData(out basePnt, out vec, out lower, out upper);
            // Clamping into the range makes the nearest end the answer when the projection falls
            // outside a segment or ray. Infinite bounds leave the parameter as it is.
            double param = Math.Max(lower, Math.Min(upper, paramOf(pnt)));
            return evalPoint(param);
        }

        public override double distanceTo(ItGePoint2d pnt, ItGeTol tol = null)
        {
            return closestPointTo(pnt).distanceTo(pnt);
        }

        public override bool isOn(ItGePoint2d pnt, ItGeTol tol = null)
        {
            // A null tolerance falls back to ItGeContext.Tol.
            tol = tol ?? ItGeContext.Tol;
            return distanceTo(pnt) <= tol.equalPoint;
        }

        public bool isParallelTo(ItGeLinearEnt2d line, ItGeTol tol = null)
        {
            return direction.isParallelTo(line.direction, tol);
        }

        public bool isPerpendicularTo(ItGeLinearEnt2d line, ItGeTol tol = null)
        {
            return direction.isPerpendicularTo(line.direction, tol);
        }

        /// <summary>
        /// Parallel and on one line.
        /// </summary>
        public bool isColinearTo(ItGeLinearEnt2d line, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            if (!isParallelTo(line, tol))
                return false;
            ItGeLine2d thisLine = new ItGeLine2d(pointOnLine(), direction);
            // Parallel alone would accept two separate parallel lines. Testing the other point
            // against this curve's unbounded carrier ignores any segment range.
            return thisLine.distanceTo(line.pointOnLine()) <= tol.equalPoint;
        }

        /// <summary>
        /// The single crossing point of two non-parallel straight curves, within both ranges.
        /// </summary>
        public bool intersectWith(ItGeLinearEnt2d line, out ItGePoint2d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            pnt = null;
            ItGePoint2d p1, p2;
            ItGeVector2d v1, v2;
            double lo, up;
            getLineData(out p1, out v1, out lo, out up);
            line.getLineDataOf(out p2, out v2);
            // The 2d cross product of the two vectors. It is only used as a divisor after the
            // parallel test has ruled out a value near zero.
            double cross = v1.x * v2.y - v1.y * v2.x;
            if (v1.isParallelTo(v2, tol))
                return false;
            ItGeVector2d w = p2 - p1;
            // Cramer's rule for p1 + v1 t = p2 + v2 s. With p1 (0,0), v1 (2,0), p2 (1,-1) and v2
            // (0,2): cross is 4, t = 2 / 4 = 0.5 and s = 2 / 4 = 0.5, giving (1,0).
            double t = (w.x * v2.y - w.y * v2.x) / cross;
            double s = (w.x * v1.y - w.y * v1.x) / cross;
            // Each parameter is checked against its own curve's range, with the tolerance in that
            // curve's units.
            if (!isInRange(t, tol) || !line.isInRange(s, tol))
                return false;
            pnt = evalPoint(t);
            return true;
        }

        internal void getLineDataOf(out ItGePoint2d pnt, out ItGeVector2d vec)
        {
            double lower, upper;
            getLineData(out pnt, out vec, out lower, out upper);
        }

        /// <summary>
        /// The common part of two colinear straight curves, as a segment; false when they do not
        /// share a piece of positive length.
        /// </summary>
        public bool overlap(ItGeLinearEnt2d line, out ItGeLinearEnt2d overlap, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            overlap = null;
            if (!isColinearTo(line, tol))
                return false;
            ItGePoint2d pnt;
            ItGeVector2d vec;
            double lo1, up1;
            getLineData(out pnt, out vec, out lo1, out up1);
            ItGePoint2d s2, e2;
            double lo2 = double.NegativeInfinity, up2 = double.PositiveInfinity;
            // The other curve's ends become parameters on this curve; a missing end stays
            // infinite.
            if (line.hasStartPoint(out s2))
                lo2 = paramOf(s2);
            if (line.hasEndPoint(out e2))
                up2 = paramOf(e2);
            // Puts the other range in ascending order. A bounded curve running the other way has
            // lo2 > up2. A ray running opposite reaches down from its start: on (0,0)-(10,0), a
            // ray from (4,0) along -x becomes minus infinity to 0.4.
            if (lo2 > up2 || (double.IsInfinity(up2) && line.direction.dotProduct(vec) < 0))
            {
                double t = lo2;
                lo2 = double.IsInfinity(up2) ? double.NegativeInfinity : up2;
                up2 = t;
            }
            double lo = Math.Max(lo1, lo2), up = Math.Min(up1, up2);
            // An overlap unbounded on either side cannot become a segment.
            if (double.IsInfinity(lo) || double.IsInfinity(up))
                return false;
            // The parameter span is turned back into a length, so a touch at a single point or a
            // piece shorter than the tolerance gives false.
            if ((up - lo) * vec.length() <= tol.equalPoint)
                return false;
            overlap = new ItGeLineSeg2d(evalPoint(lo), evalPoint(up));
            return true;
        }

        public override ItGeCurve2d movePerpendicular(double offset, bool isClockWise)
        {
            return (ItGeCurve2d)translateBy(offsetNormal(direction, isClockWise) * offset);
        }
    }
}
