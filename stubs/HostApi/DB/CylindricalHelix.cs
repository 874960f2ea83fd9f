// Stand-in for the host API's CylindricalHelix: a helix around an axis through its base point.
using System;

namespace Autodesk.Revit.DB
{
    public class CylindricalHelix : Curve
    {
        internal CylindricalHelix(XYZ basePoint, double radius, XYZ xVector, XYZ zVector, double pitch, double startAngle, double endAngle, bool rightHanded)
        {
            BasePoint = basePoint; Radius = radius; XVector = xVector.Normalize(); ZVector = zVector.Normalize();
            YVector = ZVector.CrossProduct(XVector); Pitch = pitch; m_start = startAngle; m_end = endAngle; IsRightHanded = rightHanded;
        }

        private readonly double m_start, m_end;
        public XYZ BasePoint { get; }
        public double Radius { get; }
        public double Pitch { get; }
        public bool IsRightHanded { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ ZVector { get; }
        public double Height => Pitch * (m_end - m_start) / (2 * Math.PI);

        private XYZ At(double angle)
        {
            double s = IsRightHanded ? Math.Sin(angle) : -Math.Sin(angle);
            return BasePoint + XVector * (Radius * Math.Cos(angle)) + YVector * (Radius * s) + ZVector * (Pitch * angle / (2 * Math.PI));
        }

        public override double Length => (m_end - m_start) * Math.Sqrt(Radius * Radius + Math.Pow(Pitch / (2 * Math.PI), 2));
        /// <summary>
        /// Any index but 0 gives the end point here; Revit throws unless the index is 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => At(index == 0 ? m_start : m_end);
        public override XYZ Evaluate(double parameter, bool normalized) => At(normalized ? m_start + parameter * (m_end - m_start) : parameter);
        public override Curve CreateTransformed(Transform transform) =>
            new CylindricalHelix(transform.OfPoint(BasePoint), Radius * transform.Scale, transform.OfVector(XVector), transform.OfVector(ZVector), Pitch * transform.Scale, m_start, m_end, IsRightHanded);
    }
}
