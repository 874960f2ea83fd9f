// Stand-in for the host API's curve collections and planes: CurveLoop and CurveArray (curves in
// order), Plane (an origin with two unit axes and their normal), and Ellipse (evaluated on its
// axes; the stand-in makes none itself).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> m_curves = new List<Curve>();

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (Curve c in curves) loop.Append(c);
            return loop;
        }

        public void Append(Curve curve)
        {
            if (m_curves.Count > 0 && !m_curves[m_curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0), 1e-6))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve does not start where the loop ends.", nameof(curve));
            m_curves.Add(curve);
        }

        public int NumberOfCurves() => m_curves.Count;

        /// <summary>
        /// The loop of lines moved sideways, each by its own distance along its direction crossed with
        /// the normal, joined where the moved lines meet.
        /// </summary>
        public static CurveLoop CreateViaOffset(CurveLoop original, IList<double> offsetDists, XYZ normal)
        {
            List<Curve> curves = original.m_curves;
            if (offsetDists.Count != curves.Count)
                throw new Autodesk.Revit.Exceptions.ArgumentException("One offset a curve is needed.", nameof(offsetDists));
            // Any curve other than a line throws here, while the host's CreateViaOffset also
            // offsets loops that hold arcs.
            if (curves.Any(c => !(c is Line)))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only loops of lines can be offset.");
            XYZ n = normal.Normalize();
            var moved = curves.Select((c, i) => { XYZ d = ((Line)c).Direction; XYZ shift = d.CrossProduct(n) * offsetDists[i]; return (p: c.GetEndPoint(0) + shift, d); }).ToList();
            bool closed = !original.IsOpen();
            var corners = new List<XYZ>();
            for (int i = 0; i < moved.Count; i++)
            {
                if (i == 0 && !closed) { corners.Add(moved[0].p); continue; }
                var a = moved[(i - 1 + moved.Count) % moved.Count]; var b = moved[i];
                XYZ w = b.p - a.p, cross = a.d.CrossProduct(b.d);
                double denom = cross.DotProduct(cross);
                // Where line a (p + t d) meets line b; parallel neighbours keep b's start.
                corners.Add(denom < 1e-12 ? b.p : a.p + a.d * (w.CrossProduct(b.d).DotProduct(cross) / denom));
            }
            if (!closed) corners.Add(curves[curves.Count - 1].GetEndPoint(1) + moved[moved.Count - 1].d.CrossProduct(n) * offsetDists[offsetDists.Count - 1]);
            var result = new CurveLoop();
            int count = closed ? corners.Count : corners.Count - 1;
            for (int i = 0; i < count; i++)
                result.Append(Line.CreateBound(corners[i], corners[(i + 1) % corners.Count]));
            return result;
        }

        /// <summary>Whether the curves lie in one plane (and span it).</summary>
        public bool HasPlane() => GetPlaneOrNull() != null;

        public Plane GetPlane() => GetPlaneOrNull() ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve loop is not planar.");

        private Plane GetPlaneOrNull()
        {
            List<XYZ> pts = m_curves.SelectMany(c => c.Tessellate()).ToList();
            if (pts.Count < 3) return null;
            XYZ n = PolygonMath.Normal(pts);
            if (n.IsZeroLength()) return null;
            if (pts.Any(p => Math.Abs((p - pts[0]).DotProduct(n)) > 1e-9)) return null;
            return Plane.CreateByNormalAndOrigin(n, pts[0]);
        }
        public bool IsOpen() => m_curves.Count == 0 || !m_curves[m_curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(m_curves[0].GetEndPoint(0), 1e-6);
        public double GetExactLength() => m_curves.Sum(c => c.Length);
        public IEnumerator<Curve> GetEnumerator() => m_curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CurveArray : APIObject, IEnumerable<Curve>
    {
        private readonly List<Curve> m_items = new List<Curve>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public Curve this[int index] => m_items[index];
        public void Append(Curve curve) => m_items.Add(curve);
        public void Clear() => m_items.Clear();
        public IEnumerator<Curve> GetEnumerator() => m_items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Surface : APIObject { }

    public class Plane : Surface
    {
        private Plane(XYZ origin, XYZ xVec, XYZ yVec) { Origin = origin; XVec = xVec; YVec = yVec; Normal = xVec.CrossProduct(yVec).Normalize(); }

        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        public XYZ Normal { get; }

        /// <summary>The plane through origin with the given normal; its axes follow the arbitrary-axis rule.</summary>
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            if (normal.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentException("The normal is zero.", nameof(normal));
            XYZ n = normal.Normalize();
            XYZ x = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? XYZ.BasisY : XYZ.BasisZ).CrossProduct(n).Normalize();
            return new Plane(origin, x, n.CrossProduct(x));
        }

        /// <summary>
        /// The axes are only normalized here. The host throws when they are not perpendicular.
        /// </summary>
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) => new Plane(origin, basisX.Normalize(), basisY.Normalize());

        public static Plane CreateByThreePoints(XYZ point1, XYZ point2, XYZ point3)
        {
            XYZ n = (point2 - point1).CrossProduct(point3 - point1);
            if (n.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentException("The points are colinear.", nameof(point3));
            XYZ x = (point2 - point1).Normalize();
            return new Plane(point1, x, n.Normalize().CrossProduct(x));
        }

        public void Project(XYZ point, out UV uv, out double distance)
        {
            XYZ v = point - Origin;
            uv = new UV(v.DotProduct(XVec), v.DotProduct(YVec));
            distance = Math.Abs(v.DotProduct(Normal));
        }
    }

    public class Ellipse : Curve
    {
        private readonly double m_start, m_end;

        private Ellipse(XYZ center, double radiusX, double radiusY, XYZ xDirection, XYZ yDirection, double start, double end)
        {
            Center = center; RadiusX = radiusX; RadiusY = radiusY; XDirection = xDirection.Normalize(); YDirection = yDirection.Normalize();
            m_start = start; m_end = end;
            IsBound = end - start < 2 * Math.PI - 1e-12;
        }

        /// <summary>
        /// Radii and axes go unchecked here. The host rejects radii that are not positive and axes
        /// that are not orthogonal.
        /// </summary>
        public static Curve CreateCurve(XYZ center, double xRadius, double yRadius, XYZ xAxis, XYZ yAxis, double startParameter, double endParameter) =>
            new Ellipse(center, xRadius, yRadius, xAxis, yAxis, startParameter, endParameter);

        public XYZ Center { get; }
        public double RadiusX { get; }
        public double RadiusY { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        public XYZ Normal => XDirection.CrossProduct(YDirection).Normalize();

        private XYZ At(double t) => Center + XDirection * (RadiusX * Math.Cos(t)) + YDirection * (RadiusY * Math.Sin(t));

        /// <summary>Summed over fine chords (no closed form exists).</summary>
        public override double Length
        {
            // A sum of chords is always slightly shorter than the arc it spans, so this is a
            // little below the exact length the host gives.
            get
            {
                double len = 0; XYZ prev = At(m_start);
                for (int i = 1; i <= 720; i++) { XYZ p = At(m_start + (m_end - m_start) * i / 720); len += p.DistanceTo(prev); prev = p; }
                return len;
            }
        }

        public override XYZ GetEndPoint(int index) => At(index == 0 ? m_start : m_end);
        public override XYZ Evaluate(double parameter, bool normalized) => At(normalized ? m_start + parameter * (m_end - m_start) : parameter);
        public override Curve CreateTransformed(Transform transform) =>
            new Ellipse(transform.OfPoint(Center), RadiusX * transform.Scale, RadiusY * transform.Scale, transform.OfVector(XDirection), transform.OfVector(YDirection), m_start, m_end);
    }
}
