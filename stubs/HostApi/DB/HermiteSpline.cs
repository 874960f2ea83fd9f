// Stand-in for the host API's HermiteSpline: a curve through its control points, evaluated as a
// cubic Hermite spline whose tangents come from the neighbouring points (Catmull-Rom).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class HermiteSpline : Curve
    {
        private readonly List<XYZ> m_points;

        internal HermiteSpline(IList<XYZ> controlPoints) { m_points = controlPoints.ToList(); }

        public IList<XYZ> ControlPoints => m_points.ToList();
        public bool IsPeriodic => false;
        /// <summary>The parameters of the control points (equal steps from 0 to 1).</summary>
        public DoubleArray Parameters => new DoubleArray(Enumerable.Range(0, m_points.Count).Select(i => m_points.Count > 1 ? (double)i / (m_points.Count - 1) : 0.0));
        /// <summary>The tangents at the control points (Catmull-Rom: half the chord between the neighbours, a one-sided chord at the ends).</summary>
        public IList<XYZ> Tangents => Enumerable.Range(0, m_points.Count).Select(i =>
            m_points.Count < 2 ? XYZ.Zero : i == 0 ? m_points[1] - m_points[0] : i == m_points.Count - 1 ? m_points[i] - m_points[i - 1] : (m_points[i + 1] - m_points[i - 1]) * 0.5).ToList();

        public override double Length
        {
            get
            {
                double length = 0;
                XYZ previous = m_points[0];
                for (int i = 1; i <= 64 * (m_points.Count - 1); i++)
                {
                    XYZ p = Evaluate(i / (64.0 * (m_points.Count - 1)), true);
                    length += p.DistanceTo(previous);
                    previous = p;
                }
                return length;
            }
        }

        public override XYZ GetEndPoint(int index) => index == 0 ? m_points[0] : m_points[m_points.Count - 1];

        /// <summary>Normalized parameters run over the segments between control points in equal steps.</summary>
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            int segments = m_points.Count - 1;
            double t = (normalized ? parameter : parameter / Math.Max(Length, 1e-12)) * segments;
            int i = Math.Max(0, Math.Min(segments - 1, (int)Math.Floor(t)));
            double u = t - i;
            XYZ p0 = m_points[i], p1 = m_points[i + 1];
            XYZ m0 = p1.Subtract(i > 0 ? m_points[i - 1] : p0).Multiply(i > 0 ? 0.5 : 1.0);
            XYZ m1 = (i + 2 < m_points.Count ? m_points[i + 2] : p1).Subtract(p0).Multiply(i + 2 < m_points.Count ? 0.5 : 1.0);
            double u2 = u * u, u3 = u2 * u;
            return p0.Multiply(2 * u3 - 3 * u2 + 1).Add(m0.Multiply(u3 - 2 * u2 + u)).Add(p1.Multiply(-2 * u3 + 3 * u2)).Add(m1.Multiply(u3 - u2));
        }

        public override Curve CreateTransformed(Transform transform) => new HermiteSpline(m_points.Select(transform.OfPoint).ToList());
    }
}
