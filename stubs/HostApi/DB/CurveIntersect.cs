// Stand-in for the host API's Curve.Intersect(Curve, out IntersectionResultArray): where two curves
// meet, found on their tessellations (exact for lines). Curves along the same line that share a
// stretch are Equal, Subset or Superset, as the host reports them.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract partial class Curve
    {
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            const double tolerance = 1e-9;
            resultArray = null;
            IList<XYZ> a = Tessellate(), b = curve.Tessellate();
            var results = new IntersectionResultArray();
            for (int i = 0; i + 1 < a.Count; i++)
            {
                for (int j = 0; j + 1 < b.Count; j++)
                {
                    XYZ p = a[i], r = a[i + 1] - a[i], q = b[j], s = b[j + 1] - b[j];
                    XYZ n = r.CrossProduct(s);
                    if (n.IsZeroLength())
                    {
                        // Parallel segments: on one line, they may share a stretch.
                        if ((q - p).CrossProduct(r).GetLength() > tolerance * Math.Max(1.0, r.GetLength()))
                            continue;
                        double rr = r.DotProduct(r);
                        double t0 = (q - p).DotProduct(r) / rr, t1 = (q + s - p).DotProduct(r) / rr;
                        double lo = Math.Max(0, Math.Min(t0, t1)), hi = Math.Min(1, Math.Max(t0, t1));
                        if (hi - lo > tolerance)
                        {
                            bool thisInside = Math.Min(t0, t1) <= tolerance && Math.Max(t0, t1) >= 1 - tolerance;
                            bool otherInside = Math.Min(t0, t1) >= -tolerance && Math.Max(t0, t1) <= 1 + tolerance;
                            return thisInside && otherInside ? SetComparisonResult.Equal : thisInside ? SetComparisonResult.Subset : otherInside ? SetComparisonResult.Superset : SetComparisonResult.Overlap;
                        }
                        if (hi - lo >= -tolerance)
                            AddPoint(results, p + r * lo, tolerance);
                        continue;
                    }
                    double nn = n.DotProduct(n);
                    double t = (q - p).CrossProduct(s).DotProduct(n) / nn;
                    double u = (q - p).CrossProduct(r).DotProduct(n) / nn;
                    if (t < -tolerance || t > 1 + tolerance || u < -tolerance || u > 1 + tolerance)
                        continue;
                    XYZ onA = p + r * t, onB = q + s * u;
                    if (onA.DistanceTo(onB) <= tolerance * Math.Max(1.0, r.GetLength()))
                        AddPoint(results, onA, tolerance);
                }
            }
            if (results.Size == 0)
                return SetComparisonResult.Disjoint;
            resultArray = results;
            return SetComparisonResult.Overlap;
        }

        private static void AddPoint(IntersectionResultArray results, XYZ point, double tolerance)
        {
            foreach (IntersectionResult existing in results)
                if (existing.XYZPoint.DistanceTo(point) <= tolerance)
                    return;
            results.Append(new IntersectionResult { XYZPoint = point });
        }
    }
}
