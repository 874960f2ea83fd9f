using System;
using System.Runtime.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// An unbounded 3d line through pointOnLine along direction.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ItGeLine3d : ItGeLinearEnt3d
    {
        [DataMember]
        private ItGePoint3d m_point = new ItGePoint3d();
        [DataMember]
        private ItGeVector3d m_vec = new ItGeVector3d(1, 0, 0);

        public ItGeLine3d()
        {
        }

        public ItGeLine3d(ItGePoint3d pnt, ItGeVector3d vec)
        {
            set(pnt, vec);
        }

        public ItGeLine3d(ItGePoint3d pnt1, ItGePoint3d pnt2)
        {
            set(pnt1, pnt2 - pnt1);
        }

        public ItGeLine3d(ItGeLine3d line)
        {
            // A null source fails the type test in copyFrom, so the line keeps its default:
            // through the origin along x.
            copyFrom(line);
        }

        public override bool Ok
        {
            get { return true; }
        }

        public ItGeLine3d set(ItGePoint3d pnt, ItGeVector3d vec)
        {
            m_point = new ItGePoint3d(pnt);
            m_vec = new ItGeVector3d(vec);
            return this;
        }

        public override ItGePoint3d pointOnLine()
        {
            return new ItGePoint3d(m_point);
        }

        public override ItGeVector3d direction()
        {
            // The unit direction. m_vec keeps its given length, which sets the parameter scale for
            // evalPoint and paramOf.
            return m_vec.normal();
        }

        protected override void getLineData(out ItGePoint3d pnt, out ItGeVector3d vec, out double lower, out double upper)
        {
            pnt = m_point;
            vec = m_vec;
            // Both bounds are infinite, so this line reports no start or end point and is never
            // clamped.
            lower = double.NegativeInfinity;
            upper = double.PositiveInfinity;
        }

        public override bool copyFrom(ItGeEntity3d ent)
        {
            ItGeLine3d line = ent as ItGeLine3d;
            if (line == null)
                return false;
            set(line.m_point, line.m_vec);
            return true;
        }

        public override ItGeEntity3d copy()
        {
            return new ItGeLine3d(this);
        }

        public override ItGeEntity3d transformBy(ItGeMatrix3d xfm)
        {
            m_point = xfm * m_point;
            m_vec = xfm * m_vec;
            return this;
        }

        public override Curve asRevitCurve(Application app)
        {
            // The Revit line is unbounded too, matching the infinite parameter range.
            return Line.CreateUnbound(m_point, new XYZ(m_vec.x, m_vec.y, m_vec.z));
        }

        public override string ToString()
        {
            return "Line3d: " + m_point + " " + m_vec;
        }
    }
}
