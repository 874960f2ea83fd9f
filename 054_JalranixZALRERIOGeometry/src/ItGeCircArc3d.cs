using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A 3d circular arc: center + radius * (cos a * refVec + sin a * (normal x refVec)) for the
    /// angles a from startAng to endAng (counterclockwise around normal). The angles are the
    /// curve parameters.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ItGeCircArc3d : ItGeCurve3d
    {
        [DataMember]
        private ItGePoint3d m_center;
        [DataMember]
        private ItGeVector3d m_normal;
        [DataMember]
        private ItGeVector3d m_refVec;
        [DataMember]
        private double m_radius;
        [DataMember]
        private double m_startAng;
        [DataMember]
        private double m_endAng;

        public ItGeCircArc3d()
            : this(ItGePoint3d.kOrigin, ItGeVector3d.kZAxis, 1.0)
        {
        }

        /// <summary>
        /// The full circle.
        /// </summary>
        public ItGeCircArc3d(ItGePoint3d center, ItGeVector3d normal, double radius)
        {
            set(center, normal, radius);
        }

        public ItGeCircArc3d(ItGePoint3d center, ItGeVector3d normal, ItGeVector3d refVec, double radius, double startAng, double endAng)
        {
            set(center, normal, refVec, radius, startAng, endAng);
        }

        /// <summary>
        /// The arc from startPoint through pnt to endPoint.
        /// </summary>
        public ItGeCircArc3d(ItGePoint3d startPoint, ItGePoint3d pnt, ItGePoint3d endPoint)
        {
            set(startPoint, pnt, endPoint);
        }

        public ItGeCircArc3d(ItGeCircArc3d arc)
        {
            copyFrom(arc);
        }

        public override bool Ok
        {
            get { return m_center != null; }
        }

        public ItGeCircArc3d set(ItGePoint3d center, ItGeVector3d normal, double radius)
        {
            ItGePlane plane = new ItGePlane(center, normal);
            ItGePoint3d origin;
            ItGeVector3d u, v;
            plane.getCoordSystem(out origin, out u, out v);
            return set(center, normal, u, radius, 0.0, 2 * Math.PI);
        }

        public ItGeCircArc3d set(ItGePoint3d center, ItGeVector3d normal, ItGeVector3d refVec, double radius, double startAng, double endAng)
        {
            m_center = new ItGePoint3d(center);
            m_normal = normal.normal();
            // refVec is made perpendicular to the normal.
            m_refVec = refVec.orthoProject(m_normal).normalize();
            m_radius = radius;
            setAngles(startAng, endAng);
            return this;
        }

        public ItGeCircArc3d set(ItGePoint3d startPoint, ItGePoint3d pnt, ItGePoint3d endPoint)
        {
            ItGeVector3d a = startPoint - pnt, b = endPoint - pnt;
            ItGeVector3d n = a.crossProduct(b);
            if (n.isZeroLength())
                throw new ArgumentException("The three points are colinear", "pnt");
            // Circumcenter of the triangle.
            ItGeVector3d c = (b * a.lengthSqrd() - a * b.lengthSqrd()).crossProduct(n) / (2 * n.lengthSqrd());
            ItGePoint3d center = pnt + c;
            // The normal is oriented so that the arc runs counterclockwise from start through pnt.
            ItGeVector3d normal = (pnt - startPoint).crossProduct(endPoint - pnt).normalize();
            set(center, normal, startPoint - center, center.distanceTo(startPoint), 0.0, 0.0);
            setAngles(0.0, angleOf(endPoint));
            refStartPoint = startPoint.reference;
            refEndPoint = endPoint.reference;
            return this;
        }

        public ItGeCircArc3d setAngles(double startAng, double endAng)
        {
            m_startAng = startAng;
            while (endAng < startAng)
                endAng += 2 * Math.PI;
            m_endAng = endAng;
            return this;
        }

        public ItGePoint3d center()
        {
            return new ItGePoint3d(m_center);
        }

        public ItGeVector3d normal()
        {
            return new ItGeVector3d(m_normal);
        }

        public ItGeVector3d refVec()
        {
            return new ItGeVector3d(m_refVec);
        }

        public double radius()
        {
            return m_radius;
        }

        public double startAng()
        {
            return m_startAng;
        }

        public double endAng()
        {
            return m_endAng;
        }

        public void getPlane(out ItGePlane plane)
        {
            plane = new ItGePlane(m_center, m_refVec, perpRef);
        }

        public ItGeInterval getInterval()
        {
            return new ItGeInterval(m_startAng, m_endAng);
        }

        public bool isPeriodic(out double period)
        {
            period = 2 * Math.PI;
            return (m_endAng - m_startAng).Ge(2 * Math.PI);
        }

        protected override double paramStart
        {
            get { return m_startAng; }
        }

        protected override double paramEnd
        {
            get { return m_endAng; }
        }

        private ItGeVector3d perpRef
        {
            get { return m_normal.crossProduct(m_refVec); }
        }

        private double angleOf(ItGePoint3d pnt)
        {
            ItGeVector3d v = pnt - m_center;
            double ang = Math.Atan2(v.dotProduct(perpRef), v.dotProduct(m_refVec));
            return ang < 0 ? ang + 2 * Math.PI : ang;
        }

        public override ItGePoint3d evalPoint(double param)
        {
            return m_center + m_refVec * (m_radius * Math.Cos(param)) + perpRef * (m_radius * Math.Sin(param));
        }

        public override double paramOf(ItGePoint3d pnt)
        {
            double ang = angleOf(pnt);
            while (ang < m_startAng - 1e-12)
                ang += 2 * Math.PI;
            while (ang >= m_startAng + 2 * Math.PI)
                ang -= 2 * Math.PI;
            return ang;
        }

        public override double length(double fromParam, double toParam)
        {
            return Math.Abs(toParam - fromParam) * m_radius;
        }

        public override bool hasStartPoint(out ItGePoint3d startPnt)
        {
            startPnt = evalPoint(m_startAng);
            startPnt.reference = refStartPoint;
            return true;
        }

        public override bool hasEndPoint(out ItGePoint3d endPnt)
        {
            endPnt = evalPoint(m_endAng);
            endPnt.reference = refEndPoint;
            return true;
        }

        public ItGePoint3d startPoint
        {
            get
            {
                ItGePoint3d pnt;
                hasStartPoint(out pnt);
                return pnt;
            }
        }

        public ItGePoint3d endPoint
        {
            get
            {
                ItGePoint3d pnt;
                hasEndPoint(out pnt);
                return pnt;
            }
        }

        public override bool isOn(ItGePoint3d pnt, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            ItGeVector3d v = pnt - m_center;
            if (Math.Abs(v.dotProduct(m_normal)) > tol.equalPoint)
                return false;
            if (Math.Abs(v.length() - m_radius) > tol.equalPoint)
                return false;
            if ((m_endAng - m_startAng) >= 2 * Math.PI - 1e-12)
                return true;
            double eps = m_radius > 0 ? tol.equalPoint / m_radius : 0.0;
            double ang = paramOf(pnt);
            return ang <= m_endAng + eps || ang >= m_startAng + 2 * Math.PI - eps;
        }

        public override EntityId type()
        {
            return EntityId.EntityCircle;
        }

        public override ItGeCurve3d reverseParam()
        {
            ItGePoint3d end = endPoint;
            double sweep = m_endAng - m_startAng;
            m_refVec = (end - m_center).normalize();
            m_normal = -m_normal;
            m_startAng = 0.0;
            m_endAng = sweep;
            string tmpRef = refStartPoint;
            refStartPoint = refEndPoint;
            refEndPoint = tmpRef;
            return this;
        }

        public override ItGeEntity3d transformBy(ItGeMatrix3d xfm)
        {
            ItGeVector3d refV = xfm * (m_refVec * m_radius), perpV = xfm * (perpRef * m_radius);
            m_center = xfm * m_center;
            m_radius = refV.length();
            m_refVec = refV.normal();
            m_normal = refV.crossProduct(perpV).normalize();
            return this;
        }

        public override bool copyFrom(ItGeEntity3d ent)
        {
            ItGeCircArc3d arc = ent as ItGeCircArc3d;
            if (arc == null)
                return false;
            set(arc.m_center, arc.m_normal, arc.m_refVec, arc.m_radius, arc.m_startAng, arc.m_endAng);
            refStartPoint = arc.refStartPoint;
            refEndPoint = arc.refEndPoint;
            refEdge = arc.refEdge;
            return true;
        }

        public override ItGeEntity3d copy()
        {
            return new ItGeCircArc3d(this);
        }

        public override ItGeBoundBlock3d boundBlock()
        {
            ItGeBoundBlock3d box = new ItGeBoundBlock3d(startPoint, endPoint);
            foreach (ItGePoint3d pnt in getSamplePoints(73))
                box.extend(pnt);
            return box;
        }

        /// <summary>
        /// The arc in the XY plane (z dropped); null when the arc does not lie parallel to it.
        /// </summary>
        public override ItGeEntity2d copy2d()
        {
            if (!m_normal.isParallelTo(ItGeVector3d.kZAxis))
                return null;
            bool clockWise = m_normal.z < 0;
            ItGeCircArc2d arc = new ItGeCircArc2d(new ItGePoint2d(m_center.x, m_center.y), m_radius, m_startAng, m_endAng,
                new ItGeVector2d(m_refVec.x, m_refVec.y), clockWise);
            arc.refStartPoint = refStartPoint;
            arc.refEndPoint = refEndPoint;
            arc.refEdge = refEdge;
            return arc;
        }

        public override Curve asRevitCurve(Application app)
        {
            if (len <= app.ShortCurveTolerance)
                return null;
            return Arc.Create(m_center, m_radius, m_startAng, m_endAng, new XYZ(m_refVec.x, m_refVec.y, m_refVec.z),
                new XYZ(perpRef.x, perpRef.y, perpRef.z));
        }

        public override string ToString()
        {
            return "CircArc3d: " + startPoint + " --> " + endPoint + " C" + m_center + " R" + Math.Round(m_radius, 5);
        }
    }
}
