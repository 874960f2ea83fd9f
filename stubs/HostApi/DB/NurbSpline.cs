// Stand-in for the host API's NurbSpline: a rational B-spline curve given by its degree, control
// points, weights and knots, evaluated by de Boor's algorithm.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class NurbSpline : Curve
    {
        private readonly List<XYZ> m_points;
        private readonly List<double> m_weights;
        private readonly List<double> m_knots;

        internal NurbSpline(int degree, IList<XYZ> controlPoints, IList<double> weights, IList<double> knots)
        {
            Degree = degree; m_points = controlPoints.ToList(); m_weights = weights.ToList(); m_knots = knots.ToList();
        }

        public int Degree { get; }
        public IList<XYZ> CtrlPoints => m_points.ToList();
        public DoubleArray Weights => new DoubleArray(m_weights);
        public DoubleArray Knots => new DoubleArray(m_knots);

        public override double Length
        {
            get
            {
                // Adds up 256 chords, so for a curved spline this comes out a little short of the
                // exact length Revit reports.
                double len = 0; XYZ prev = Evaluate(0, true);
                for (int i = 1; i <= 256; i++) { XYZ p = Evaluate(i / 256.0, true); len += p.DistanceTo(prev); prev = p; }
                return len;
            }
        }

        /// <summary>
        /// In this stub any index other than 0 gives the end point. Revit throws for an index that
        /// is not 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0.0 : 1.0, true);

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double t0 = m_knots[Degree], t1 = m_knots[m_points.Count];
            double t = normalized ? t0 + parameter * (t1 - t0) : parameter;
            t = Math.Max(t0, Math.Min(t1, t));
            int k = Degree;
            while (k < m_points.Count - 1 && t >= m_knots[k + 1]) k++;
            // homogeneous de Boor
            var d = new double[Degree + 1][];
            for (int j = 0; j <= Degree; j++)
            {
                XYZ p = m_points[j + k - Degree]; double w = m_weights[j + k - Degree];
                d[j] = new[] { p.X * w, p.Y * w, p.Z * w, w };
            }
            for (int r = 1; r <= Degree; r++)
                for (int j = Degree; j >= r; j--)
                {
                    double den = m_knots[j + 1 + k - r] - m_knots[j + k - Degree];
                    double a = den == 0 ? 0 : (t - m_knots[j + k - Degree]) / den;
                    for (int c = 0; c < 4; c++) d[j][c] = (1 - a) * d[j - 1][c] + a * d[j][c];
                }
            double[] h = d[Degree];
            return new XYZ(h[0] / h[3], h[1] / h[3], h[2] / h[3]);
        }

        public override Curve CreateTransformed(Transform transform) =>
            new NurbSpline(Degree, m_points.Select(transform.OfPoint).ToList(), m_weights, m_knots);
    }

    public class DoubleArray : APIObject, System.Collections.IEnumerable
    {
        private readonly List<double> m_items;
        internal DoubleArray(IEnumerable<double> items) { m_items = items.ToList(); }
        public int Size => m_items.Count;
        public double this[int index] => m_items[index];
        public System.Collections.IEnumerator GetEnumerator() => m_items.GetEnumerator();
    }
}
