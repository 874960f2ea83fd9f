using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A 2d circular arc: the points center + radius * (cos a * refVec + sin a * refVec⊥) for the
    /// angles a from startAng to endAng, where refVec⊥ is refVec turned by +90° (by -90° when
    /// isClockWise). The angles are the curve parameters.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ItGeCircArc2d : ItGeCurve2d
    {
        public ItGeCircArc2d()
        {
            set(new ItGePoint2d(), 1.0);
        }

        public ItGeCircArc2d(ItGePoint2d center, double radius)
        {
            set(center, radius);
        }

        public ItGeCircArc2d(ItGePoint2d center, double radius, double startAng, double endAng, ItGeVector2d refVec = null, bool isClockWise = false)
        {
            set(center, radius, startAng, endAng, refVec ?? ItGeVector2d.kXAxis, isClockWise);
        }

        /// <summary>
        /// The arc from startPoint through pnt to endPoint.
        /// </summary>
        public ItGeCircArc2d(ItGePoint2d startPoint, ItGePoint2d pnt, ItGePoint2d endPoint)
        {
            set(startPoint, pnt, endPoint);
        }

        public ItGeCircArc2d(ItGeCircArc2d arc)
        {
            copyFrom(arc);
        }

        public override bool Ok
        {
            get { return center != null; }
        }

        [DataMember]
        public ItGePoint2d center { get; set; }
        [DataMember]
        public double radius { get; set; }
        [DataMember]
        public double startAng { get; set; }
        [DataMember]
        public double endAng { get; set; }
        [DataMember]
        public ItGeVector2d refVec { get; set; }
        [DataMember]
        public bool isClockWise { get; set; }

        public bool isPeriodic(out double period)
        {
            period = 2 * Math.PI;
            return (endAng - startAng).Ge(2 * Math.PI);
        }

        [IgnoreDataMember]
        public ItGeInterval interval
        {
            get { return new ItGeInterval(startAng, endAng); }
        }

        public ItGeCircArc2d set(ItGePoint2d center, double radius)
        {
            return set(center, radius, 0.0, 2 * Math.PI, ItGeVector2d.kXAxis, false);
        }

        /// <summary>
        /// Without refVec and isClockWise the arc keeps its own (the X axis, counterclockwise for
        /// a new arc).
        /// </summary>
        public ItGeCircArc2d set(ItGePoint2d center, double radius, double startAng, double endAng, ItGeVector2d refVec = null, bool? isClockWise = null)
        {
            this.center = new ItGePoint2d(center);
            this.radius = radius;
            this.refVec = new ItGeVector2d(refVec ?? this.refVec ?? ItGeVector2d.kXAxis).normalize();
            this.isClockWise = isClockWise ?? this.isClockWise;
            setAngles(startAng, endAng);
            return this;
        }

        public ItGeCircArc2d set(ItGePoint2d startPoint, ItGePoint2d pnt, ItGePoint2d endPoint)
        {
            // The center is where the perpendicular bisectors of the two chords meet.
            ItGeVector2d d1 = pnt - startPoint, d2 = endPoint - pnt;
            double cross = d1.x * d2.y - d1.y * d2.x;
            if (Math.Abs(cross) < 1e-300)
                throw new ArgumentException("The three points are colinear", "pnt");
            ItGePoint2d m1 = startPoint + d1 / 2, m2 = pnt + d2 / 2;
            ItGeVector2d n1 = d1.perpVector(), n2 = d2.perpVector();
            ItGeVector2d w = m2 - m1;
            double t = (w.x * n2.y - w.y * n2.x) / (n1.x * n2.y - n1.y * n2.x);
            ItGePoint2d c = m1 + n1 * t;
            bool clockWise = cross < 0;
            ItGeVector2d refV = (startPoint - c).normalize();
            set(c, c.distanceTo(startPoint), 0.0, 0.0, refV, clockWise);
            endAng = angleOf(endPoint);
            refStartPoint = startPoint.reference;
            refEndPoint = endPoint.reference;
            return this;
        }

        /// <summary>
        /// Sets the sweep; an end angle below the start angle is raised by full turns.
        /// </summary>
        public ItGeCircArc2d setAngles(double startAng, double endAng)
        {
            this.startAng = startAng;
            while (endAng < startAng)
                endAng += 2 * Math.PI;
            this.endAng = endAng;
            return this;
        }

        private ItGeVector2d perpRef
        {
            get { return isClockWise ? -refVec.perpVector() : refVec.perpVector(); }
        }

        /// <summary>
        /// The angle of pnt around the center in [0, 2 PI).
        /// </summary>
        private double angleOf(ItGePoint2d pnt)
        {
            ItGeVector2d v = pnt - center;
            double ang = Math.Atan2(v.dotProduct(perpRef), v.dotProduct(refVec));
            return ang < 0 ? ang + 2 * Math.PI : ang;
        }

        protected override double paramStart
        {
            get { return startAng; }
        }

        protected override double paramEnd
        {
            get { return endAng; }
        }

        public override ItGePoint2d evalPoint(double param)
        {
            return center + refVec * (radius * Math.Cos(param)) + perpRef * (radius * Math.Sin(param));
        }

        /// <summary>
        /// The angle of pnt, taken in [startAng, startAng + 2 PI).
        /// </summary>
        public override double paramOf(ItGePoint2d pnt)
        {
            double ang = angleOf(pnt);
            while (ang < startAng - 1e-12)
                ang += 2 * Math.PI;
            while (ang >= startAng + 2 * Math.PI)
                ang -= 2 * Math.PI;
            return ang;
        }

        public override ItGeVector2d directionAtParam(double param)
        {
            return (perpRef * Math.Cos(param) - refVec * Math.Sin(param)).normalize();
        }

        public override bool hasStartPoint(out ItGePoint2d startPnt)
        {
            startPnt = evalPoint(startAng);
            startPnt.reference = refStartPoint;
            return true;
        }

        public override bool hasEndPoint(out ItGePoint2d endPnt)
        {
            endPnt = evalPoint(endAng);
            endPnt.reference = refEndPoint;
            return true;
        }

        [IgnoreDataMember]
        public override ItGePoint2d startPoint
        {
            get { return base.startPoint; }
            set { startAng = angleOf(value); setAngles(startAng, endAng); refStartPoint = value.reference; }
        }

        [IgnoreDataMember]
        public override ItGePoint2d endPoint
        {
            get { return base.endPoint; }
            set { setAngles(startAng, angleOf(value)); refEndPoint = value.reference; }
        }

        public override double length(double fromParam, double toParam)
        {
            return Math.Abs(toParam - fromParam) * radius;
        }

        public override EntityId type()
        {
            return EntityId.EntityCircle;
        }

        public override double distanceTo(ItGePoint2d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            if (isOnSweep(pnt, tol))
                return Math.Abs(pnt.distanceTo(center) - radius);
            return Math.Min(pnt.distanceTo(startPoint), pnt.distanceTo(endPoint));
        }

        public override bool isOn(ItGePoint2d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            if (Math.Abs(pnt.distanceTo(center) - radius) > tol.equalPoint)
                return false;
            return isOnSweep(pnt, tol);
        }

        private bool isOnSweep(ItGePoint2d pnt, ItGeTol tol)
        {
            if (endAng - startAng >= 2 * Math.PI - 1e-12)
                return true;
            double eps = radius > 0 ? tol.equalPoint / radius : 0.0;
            double ang = paramOf(pnt);
            return ang <= endAng + eps || ang >= startAng + 2 * Math.PI - eps;
        }

        /// <summary>
        /// The tangent line at a point of the arc, pointing along the parameter.
        /// </summary>
        public bool tangent(ItGePoint2d pnt, out ItGeLine2d line, ItGeTol tol = null)
        {
            line = new ItGeLine2d(pnt, directionAtParam(angleOf(pnt)));
            return isOn(pnt, tol ?? new ItGeTol { equalPoint = Math.Max(radius * 1e-6, ItGeContext.Tol.equalPoint) });
        }

        /// <summary>
        /// Crossing points with a straight curve that lie on both.
        /// </summary>
        public bool intersectWith(ItGeLinearEnt2d line, out int numInt, out ItGePoint2d p1, out ItGePoint2d p2, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            List<ItGePoint2d> found = new List<ItGePoint2d>();
            ItGePoint2d basePnt;
            ItGeVector2d vec;
            line.getLineDataOf(out basePnt, out vec);
            ItGeVector2d dir = new ItGeVector2d(vec).normalize();
            ItGePoint2d foot = basePnt + dir * (center - basePnt).dotProduct(dir);
            double dist = foot.distanceTo(center);
            if (dist <= radius + tol.equalPoint)
            {
                double h = dist >= radius ? 0.0 : Math.Sqrt(radius * radius - dist * dist);
                foreach (ItGePoint2d cand in h <= tol.equalPoint ? new[] { foot } : new[] { foot - dir * h, foot + dir * h })
                    if (isOnSweep(cand, tol) && line.isOn(cand, tol))
                        found.Add(cand);
            }
            return setResult(found, out numInt, out p1, out p2);
        }

        /// <summary>
        /// Crossing points with another arc that lie on both.
        /// </summary>
        public bool intersectWith(ItGeCircArc2d arc, out int numInt, out ItGePoint2d p1, out ItGePoint2d p2, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            List<ItGePoint2d> found = new List<ItGePoint2d>();
            double d = center.distanceTo(arc.center);
            if (d > tol.equalPoint && d <= radius + arc.radius + tol.equalPoint && d >= Math.Abs(radius - arc.radius) - tol.equalPoint)
            {
                double a = (radius * radius - arc.radius * arc.radius + d * d) / (2 * d);
                double h2 = radius * radius - a * a;
                double h = h2 <= 0 ? 0.0 : Math.Sqrt(h2);
                ItGeVector2d u = (arc.center - center) / d;
                ItGePoint2d mid = center + u * a;
                foreach (ItGePoint2d cand in h <= tol.equalPoint ? new[] { mid } : new[] { mid + u.perpVector() * h, mid - u.perpVector() * h })
                    if (isOnSweep(cand, tol) && arc.isOnSweep(cand, tol))
                        found.Add(cand);
            }
            return setResult(found, out numInt, out p1, out p2);
        }

        private static bool setResult(List<ItGePoint2d> found, out int numInt, out ItGePoint2d p1, out ItGePoint2d p2)
        {
            numInt = found.Count;
            p1 = numInt > 0 ? found[0] : null;
            p2 = numInt > 1 ? found[1] : null;
            return numInt > 0;
        }

        public override ItGeCurve2d reverseParam()
        {
            ItGePoint2d end = endPoint;
            double sweep = endAng - startAng;
            refVec = (end - center).normalize();
            isClockWise = !isClockWise;
            startAng = 0.0;
            endAng = sweep;
            string tmpRef = refStartPoint;
            refStartPoint = refEndPoint;
            refEndPoint = tmpRef;
            return this;
        }

        public override ItGeBoundBlock2d boundBlock()
        {
            ItGeBoundBlock2d box = new ItGeBoundBlock2d(startPoint, endPoint);
            // The extreme points of the circle in x and y count where the sweep passes them.
            foreach (ItGeVector2d axis in new[] { ItGeVector2d.kXAxis, ItGeVector2d.kYAxis, -ItGeVector2d.kXAxis, -ItGeVector2d.kYAxis })
            {
                ItGePoint2d pnt = center + axis * radius;
                if (isOnSweep(pnt, ItGeContext.Tol))
                    box.extend(pnt);
            }
            return box;
        }

        public override ItGeCurve2d movePerpendicular(double offset, bool isClockWise)
        {
            ItGeVector2d normal = offsetNormal(directionAtParam((startAng + endAng) / 2), isClockWise);
            ItGeVector2d outward = (midPoint - center).normalize();
            radius += normal.dotProduct(outward) >= 0 ? offset : -offset;
            return this;
        }

        public override ItGeEntity2d transformBy(ItGeMatrix2d mat)
        {
            ItGePoint2d refPnt = center + refVec, perpPnt = center + perpRef;
            center.transformBy(mat);
            refPnt.transformBy(mat);
            perpPnt.transformBy(mat);
            ItGeVector2d newRef = refPnt - center, newPerp = perpPnt - center;
            radius *= newRef.length();
            refVec = newRef.normalize();
            isClockWise = refVec.x * newPerp.y - refVec.y * newPerp.x < 0;
            return this;
        }

        public override bool copyFrom(ItGeEntity2d ent)
        {
            ItGeCircArc2d arc = ent as ItGeCircArc2d;
            if (arc == null)
                return false;
            set(arc.center, arc.radius, arc.startAng, arc.endAng, arc.refVec, arc.isClockWise);
            refStartPoint = arc.refStartPoint;
            refEndPoint = arc.refEndPoint;
            refEdge = arc.refEdge;
            return true;
        }

        public override ItGeEntity2d copy()
        {
            return new ItGeCircArc2d(this);
        }

        public override bool isEqualTo(ItGeCurve2d curve, ItGeTol tol)
        {
            ItGeCircArc2d arc = curve as ItGeCircArc2d;
            return arc != null && center.isEqualTo(arc.center, tol) && radius.Eq(arc.radius, (tol ?? ItGeContext.Tol).equalPoint)
                && startPoint.isEqualTo(arc.startPoint, tol) && endPoint.isEqualTo(arc.endPoint, tol) && midPoint.isEqualTo(arc.midPoint, tol);
        }

        public override ItGeEntity3d copy3d()
        {
            ItGeCircArc3d arc = new ItGeCircArc3d(new ItGePoint3d(center), isClockWise ? -ItGeVector3d.kZAxis : ItGeVector3d.kZAxis,
                new ItGeVector3d(refVec.x, refVec.y, 0), radius, startAng, endAng);
            arc.refStartPoint = refStartPoint;
            arc.refEndPoint = refEndPoint;
            arc.refEdge = refEdge;
            return arc;
        }

        public override string ToString()
        {
            return "CircArc2d: " + startPoint + " --> " + endPoint + " C" + center + " R" + Math.Round(radius, 5);
        }
    }
}
