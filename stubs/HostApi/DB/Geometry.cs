// Stand-in for the host API's geometry objects: GeometryObject, Curve with its bound Line and Arc,
// and Point. Curves are evaluated by real math: a line between two ends, an arc on its circle
// through three points.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject : APIObject
    {
    }

    public abstract partial class Curve : GeometryObject
    {
        public abstract double Length { get; }
        public abstract XYZ GetEndPoint(int index);
        /// <summary>The point at a parameter from 0 (start) to 1 (end) when normalized.</summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform transform);
        public bool IsBound { get; protected set; } = true;

        /// <summary>Points along the curve: its ends, and on a curved one a point about every 5 degrees of turn.</summary>
        public virtual IList<XYZ> Tessellate()
        {
            int n = this is Line ? 1 : 72;
            var points = new List<XYZ>();
            for (int i = 0; i <= n; i++) points.Add(Evaluate((double)i / n, true));
            return points;
        }

        /// <summary>The point (Origin) and the first derivative (BasisX) at a normalized parameter, by difference within the curve.</summary>
        public Transform ComputeDerivatives(double parameter, bool normalized)
        {
            double lo = Math.Max(0, parameter - 1e-6), hi = Math.Min(1, parameter + 1e-6);
            var t = Transform.Identity;
            t.Origin = Evaluate(parameter, true);
            t.BasisX = Evaluate(hi, true).Subtract(Evaluate(lo, true)).Divide(hi - lo);
            return t;
        }

        /// <summary>Arcs and ellipses run around a closed path; lines do not.</summary>
        public bool IsCyclic => this is Arc || this is Ellipse;
        public ElementId GraphicsStyleId { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>The curve's reference when it is an element's geometry (e.g. a model line's).</summary>
        public Reference Reference { get; internal set; }
        public Reference GetEndPointReference(int index) => Reference == null ? null : new Reference(Reference.ElementId, (Reference.Stable ?? "0") + "/" + index);

        /// <summary>The curve run the other way.</summary>
        public Curve CreateReversed()
        {
            if (this is Arc arc)
                return Arc.Create(GetEndPoint(1), GetEndPoint(0), Evaluate(0.5, true));
            if (this is Line line && line.IsBound)
                return Line.CreateBound(GetEndPoint(1), GetEndPoint(0));
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve cannot be reversed.");
        }

        /// <summary>The point of the curve nearest to point (exact on lines and arcs, else on its tessellation).</summary>
        public IntersectionResult Project(XYZ point)
        {
            XYZ best;
            if (this is Line line)
            {
                double t = (point - line.Origin).DotProduct(line.Direction);
                if (IsBound) t = Math.Max(0, Math.Min(Length, t));
                best = line.Origin + line.Direction * t;
            }
            else
            {
                IList<XYZ> pts = Tessellate();
                best = pts[0];
                for (int i = 0; i + 1 < pts.Count; i++)
                {
                    XYZ a = pts[i], ab = pts[i + 1] - a;
                    double t = Math.Max(0, Math.Min(1, (point - a).DotProduct(ab) / Math.Max(ab.DotProduct(ab), 1e-300)));
                    XYZ c = a + ab * t;
                    if (c.DistanceTo(point) < best.DistanceTo(point)) best = c;
                }
                if (this is Arc arc)
                {
                    // On the circle the nearest point lies along the radius through point.
                    XYZ v = point - arc.Center;
                    v = v - arc.Normal * v.DotProduct(arc.Normal);
                    if (!v.IsZeroLength())
                    {
                        XYZ onCircle = arc.Center + v.Normalize() * arc.Radius;
                        if (onCircle.DistanceTo(best) < arc.Radius * Math.PI / 36) best = onCircle;
                    }
                }
            }
            return new IntersectionResult { XYZPoint = best, Distance = best.DistanceTo(point) };
        }
    }

    public class Line : Curve
    {
        private readonly XYZ m_start, m_end;

        private Line(XYZ start, XYZ end) { m_start = start; m_end = end; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1.DistanceTo(endpoint2) < 0.00256026455729167)
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, endpoint2);
        }

        /// <summary>The unbound line through origin along direction (its two points are origin and origin + direction).</summary>
        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            if (direction.IsZeroLength())
                throw new Autodesk.Revit.Exceptions.ArgumentException("The direction is zero.", nameof(direction));
            return new Line(origin, origin.Add(direction.Normalize())) { IsBound = false };
        }

        public static Line CreateFromVectorAndPoint(XYZ vector, XYZ point) => CreateUnbound(point, vector);

        public XYZ Origin => m_start;
        public XYZ Direction => m_end.Subtract(m_start).Normalize();
        public override double Length => m_start.DistanceTo(m_end);
        public override XYZ GetEndPoint(int index) => index == 0 ? m_start : m_end;
        public override XYZ Evaluate(double parameter, bool normalized) => m_start.Add(Direction.Multiply(normalized ? parameter * Length : parameter));
        public override Curve CreateTransformed(Transform transform) => new Line(transform.OfPoint(m_start), transform.OfPoint(m_end));
    }

    public class Arc : Curve
    {
        private readonly XYZ m_start, m_end;

        private Arc(XYZ start, XYZ end, XYZ center, XYZ normal, XYZ xDirection = null)
        {
            m_start = start; m_end = end; Center = center; Normal = normal;
            Radius = start.DistanceTo(center);
            XDirection = xDirection ?? start.Subtract(center).Normalize();
        }

        /// <summary>The arc on the circle around center in the plane of xAxis and yAxis, from startAngle to endAngle (radians from xAxis towards yAxis).</summary>
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (radius <= 0 || endAngle <= startAngle)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The radius must be positive and the end angle greater than the start angle.", nameof(radius));
            XYZ x = xAxis.Normalize(), y = yAxis.Normalize();
            Func<double, XYZ> at = a => center.Add(x.Multiply(radius * Math.Cos(a))).Add(y.Multiply(radius * Math.Sin(a)));
            return new Arc(at(startAngle), at(endAngle), center, x.CrossProduct(y).Normalize(), x);
        }

        /// <summary>The arc from end0 to end1 through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0.Subtract(pointOnArc), b = end1.Subtract(pointOnArc);
            XYZ axb = a.CrossProduct(b);
            double d = 2 * axb.DotProduct(axb);
            if (d < 1e-12)
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The points are collinear.");
            // Circumcentre of the three points.
            XYZ center = pointOnArc.Add(b.Multiply(a.DotProduct(a)).Subtract(a.Multiply(b.DotProduct(b))).CrossProduct(axb).Divide(d));
            XYZ normal = end0.Subtract(center).CrossProduct(pointOnArc.Subtract(center)).Normalize();
            return new Arc(end0, end1, center, normal);
        }

        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ Normal { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection => Normal.CrossProduct(XDirection);

        private double Sweep
        {
            get
            {
                XYZ u = m_start.Subtract(Center).Normalize(), v = Normal.CrossProduct(u);
                XYZ e = m_end.Subtract(Center);
                double angle = Math.Atan2(e.DotProduct(v), e.DotProduct(u));
                return angle <= 0 ? angle + 2 * Math.PI : angle;
            }
        }

        public override double Length => Radius * Sweep;
        public override XYZ GetEndPoint(int index) => index == 0 ? m_start : m_end;

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double angle = normalized ? parameter * Sweep : parameter / Radius;
            XYZ u = m_start.Subtract(Center), v = Normal.CrossProduct(u);
            return Center.Add(u.Multiply(Math.Cos(angle))).Add(v.Multiply(Math.Sin(angle)));
        }

        public override Curve CreateTransformed(Transform transform) =>
            new Arc(transform.OfPoint(m_start), transform.OfPoint(m_end), transform.OfPoint(Center), transform.OfVector(Normal).Normalize(), transform.OfVector(XDirection).Normalize());
    }

    public class Point : GeometryObject
    {
        private Point(XYZ coord) { Coord = coord; }
        public static Point Create(XYZ coord) => new Point(coord);
        public XYZ Coord { get; }
    }
}
