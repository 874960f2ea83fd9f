using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A bounded 2d line segment from startPoint to endPoint (parameter 0 to 1). The end points
    /// are held as they are given, so changing a returned end point moves the segment.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ItGeLineSeg2d : ItGeLinearEnt2d
    {
        [DataMember]
        private ItGePoint2d m_start = new ItGePoint2d();
        [DataMember]
        private ItGePoint2d m_end = new ItGePoint2d();

        public ItGeLineSeg2d()
        {
        }

        public ItGeLineSeg2d(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            set(pnt1, pnt2);
        }

        public ItGeLineSeg2d(ItGePoint2d pnt, ItGeVector2d vec)
        {
            set(pnt, pnt + vec);
        }

        public ItGeLineSeg2d(ItGeLineSeg2d line)
        {
            // copyFrom would only return false on null and leave default points, so a null source
            // is rejected here.
            if (line == null)
                throw new ArgumentNullException("line", "Source Line segment is not initialized");
            copyFrom(line);
        }

        public override bool Ok
        {
            // Only checks that both points exist. Coincident points still count as Ok.
            get { return m_start != null && m_end != null; }
        }

        public ItGeLineSeg2d set(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            if (pnt1 == null || pnt2 == null)
                throw new ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized");
            m_start = new ItGePoint2d(pnt1);
            m_end = new ItGePoint2d(pnt2);
            // The references of the given points travel with the ends, so copyFrom, reverseParam
            // and copy3d can pass them on.
            refStartPoint = pnt1.reference;
            refEndPoint = pnt2.reference;
            return this;
        }

        [IgnoreDataMember]
        public override ItGePoint2d startPoint
        {
            // Returns the stored object itself, so moving the returned point moves the segment.
            // The setter stores a new object built from the value.
            get { return m_start; }
            set { m_start = new ItGePoint2d(value); refStartPoint = value.reference; }
        }

        [IgnoreDataMember]
        public override ItGePoint2d endPoint
        {
            get { return m_end; }
            set { m_end = new ItGePoint2d(value); refEndPoint = value.reference; }
        }

        [IgnoreDataMember]
        public override ItGePoint2d midPoint
        {
            get { return new ItGePoint2d((m_start.x + m_end.x) / 2, (m_start.y + m_end.y) / 2); }
        }

        public override ItGePoint2d pointOnLine()
        {
            return new ItGePoint2d(m_start);
        }

        [IgnoreDataMember]
        public override ItGeVector2d direction
        {
            get { return (m_end - m_start).normalize(); }
        }

        public override double length()
        {
            return m_start.distanceTo(m_end);
        }

        [IgnoreDataMember]
        public override double len
        {
            get { return length(); }
        }

        protected override void getLineData(out ItGePoint2d pnt, out ItGeVector2d vec, out double lower, out double upper)
        {
            pnt = m_start;
            // The parameter vector runs the full length from start to end, so 0 is the start and 1
            // the end. For (0,0) to (4,2), parameter 0.5 is (2,1).
            vec = m_end - m_start;
            // The [0,1] range lets hasStartPoint and hasEndPoint give both ends and makes
            // closestPointTo clamp to them.
            lower = 0.0;
            upper = 1.0;
        }

        public override EntityId type()
        {
            return EntityId.EntityLine;
        }

        public override bool copyFrom(ItGeEntity2d ent)
        {
            ItGeLineSeg2d line = ent as ItGeLineSeg2d;
            if (line == null)
                return false;
            m_start = new ItGePoint2d(line.m_start);
            m_end = new ItGePoint2d(line.m_end);
            refStartPoint = line.refStartPoint;
            refEndPoint = line.refEndPoint;
            // refEdge is copied here only; set() leaves it as it was.
            refEdge = line.refEdge;
            return true;
        }

        public override ItGeEntity2d copy()
        {
            return new ItGeLineSeg2d(this);
        }

        public override ItGeEntity2d transformBy(ItGeMatrix2d mat)
        {
            // Transforms the stored points in place, so points obtained earlier from startPoint or
            // endPoint move as well.
            m_start.transformBy(mat);
            m_end.transformBy(mat);
            return this;
        }

        public override ItGeCurve2d reverseParam()
        {
            // Swaps the point objects and their references together, so each reference stays with
            // its point.
            ItGePoint2d tmp = m_start;
            m_start = m_end;
            m_end = tmp;
            string tmpRef = refStartPoint;
            refStartPoint = refEndPoint;
            refEndPoint = tmpRef;
            return this;
        }

        public override ItGeBoundBlock2d boundBlock()
        {
            return new ItGeBoundBlock2d(m_start, m_end);
        }

        public override bool isEqualTo(ItGeCurve2d curve, ItGeTol tol)
        {
            ItGeLineSeg2d line = curve as ItGeLineSeg2d;
            // The ends are compared in order, so the same segment reversed is not equal.
            return line != null && m_start.isEqualTo(line.m_start, tol) && m_end.isEqualTo(line.m_end, tol);
        }

        public override ItGeEntity3d copy3d()
        {
            ItGeLineSeg3d line = new ItGeLineSeg3d(new ItGePoint3d(m_start), new ItGePoint3d(m_end));
            line.refStartPoint = refStartPoint;
            line.refEndPoint = refEndPoint;
            line.refEdge = refEdge;
            return line;
        }

        public override string ToString()
        {
            return "LineSeg2d: " + m_start + " --> " + m_end;
        }
    }

    /// <summary>
    /// Orders segments by the smaller x of their ends, then by the smaller y.
    /// </summary>
    public class LineSeg2dComparer : IComparer<ItGeLineSeg2d>
    {
        public int Compare(ItGeLineSeg2d line1, ItGeLineSeg2d line2)
        {
            // The smaller x of the two ends is used, so a segment's direction does not affect its
            // order. (3,1)-(1,5) and (1,2)-(4,0) tie on x 1. Then y 1 against 0 puts the second
            // first.
            double x1 = Math.Min(line1.startPoint.x, line1.endPoint.x), x2 = Math.Min(line2.startPoint.x, line2.endPoint.x);
            if (!x1.Eq(x2))
                return x1.CompareTo(x2);
            double y1 = Math.Min(line1.startPoint.y, line1.endPoint.y), y2 = Math.Min(line2.startPoint.y, line2.endPoint.y);
            // y values equal within Eq give 0, leaving those segments' order to the sort.
            return y1.Eq(y2) ? 0 : y1.CompareTo(y2);
        }
    }
}
