using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// An unbounded 2d line through pointOnLine along direction. Built from two points it keeps
    /// them as its start and end point (parameter 0 and 1).
    /// </summary>
    [DataContract(IsReference = true)]
    public class ItGeLine2d : ItGeLinearEnt2d
    {
        [DataMember]
        private ItGePoint2d m_point = new ItGePoint2d();
        [DataMember]
        private ItGeVector2d m_vec = new ItGeVector2d(1, 0);

        public ItGeLine2d()
        {
        }

        public ItGeLine2d(ItGePoint2d pnt, ItGeVector2d vec)
        {
            set(pnt, vec);
        }

        public ItGeLine2d(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            set(pnt1, pnt2 - pnt1);
        }

        public ItGeLine2d(ItGeLine2d line)
        {
            // A null source fails the type test in copyFrom, so the line keeps its default:
            // through the origin along (1,0).
            copyFrom(line);
        }

        public override bool Ok
        {
            get { return true; }
        }

        public ItGeLine2d set(ItGePoint2d pnt, ItGeVector2d vec)
        {
            // The line keeps new objects built from the arguments, not the caller's own point and
            // vector.
            m_point = new ItGePoint2d(pnt);
            m_vec = new ItGeVector2d(vec);
            return this;
        }

        public ItGeLine2d set(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            return set(pnt1, pnt2 - pnt1);
        }

        public override ItGePoint2d pointOnLine()
        {
            return new ItGePoint2d(m_point);
        }

        [IgnoreDataMember]
        public override ItGeVector2d direction
        {
            // This is scaled to unit length, but m_vec keeps the length it was given, and that
            // length sets the parameter scale. From (0,0) to (4,0), m_vec is (4,0), direction is
            // (1,0) and endPoint is (4,0).
            get { return new ItGeVector2d(m_vec).normalize(); }
        }

        [IgnoreDataMember]
        public override ItGePoint2d startPoint
        {
            get { return new ItGePoint2d(m_point); }
        }

        [IgnoreDataMember]
        public override ItGePoint2d endPoint
        {
            get { return m_point + m_vec; }
        }

        protected override void getLineData(out ItGePoint2d pnt, out ItGeVector2d vec, out double lower, out double upper)
        {
            // The vector is handed out unscaled, so parameter 0.5 on the line from (0,0) to (4,0)
            // is (2,0).
            pnt = m_point;
            vec = m_vec;
            // Both bounds are infinite, so hasStartPoint and hasEndPoint find no end and
            // closestPointTo never clamps.
            lower = double.NegativeInfinity;
            upper = double.PositiveInfinity;
        }

        public override EntityId type()
        {
            return EntityId.kLine2d;
        }

        public override bool copyFrom(ItGeEntity2d ent)
        {
            ItGeLine2d line = ent as ItGeLine2d;
            if (line == null)
                return false;
            set(line.m_point, line.m_vec);
            return true;
        }

        public override ItGeEntity2d copy()
        {
            return new ItGeLine2d(this);
        }

        public override ItGeEntity2d transformBy(ItGeMatrix2d mat)
        {
            // The end must be taken before m_point is moved in place. Both ends are then
            // transformed as points and the vector is rebuilt from them.
            ItGePoint2d end = m_point + m_vec;
            m_point.transformBy(mat);
            end.transformBy(mat);
            m_vec = end - m_point;
            return this;
        }

        public override ItGeEntity3d copy3d()
        {
            // The 3d vector gets z 0.
            return new ItGeLine3d(new ItGePoint3d(m_point), new ItGeVector3d(m_vec.x, m_vec.y, 0));
        }
    }
}
