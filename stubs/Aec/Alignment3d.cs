// Stand-in for the native alignment engine (Aec.AlignmentCLR.Alignment3d): an alignment read from
// the engine's JSON,
//   { "startStation": s, "horizontal": [ { "type": "line", "start": [x, y], "end": [x, y] },
//       { "type": "arc", "start": [x, y], "end": [x, y], "center": [x, y], "clockwise": true } ],
//     "vertical": [ { "type": "line" | "parabola", "start": [d, z], "end": [d, z], "pvi": [d, z] } ] }
// (other fields are the caller's). Distances run along the horizontal curves from 0 at the start;
// the station is the start station plus the distance. Points, tangents and the closest point to a
// given point are computed on the lines and circular arcs; elevations come from the vertical
// profile (lines and parabolas over distance) when there is one.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Aec.AlignmentCLR
{
    public class Alignment3d : IDisposable
    {
        private const double Tolerance = 1e-9;
        private readonly List<HCurve> m_curves = new List<HCurve>();
        private double m_startStation;

        private Alignment3d() { }

        /// <summary>Reads an alignment from the engine's JSON; null when it has no horizontal curves.</summary>
        public static Alignment3d FromJSON(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            JObject data = JObject.Parse(json);
            var alignment = new Alignment3d { m_startStation = (double?)data["startStation"] ?? 0.0 };
            foreach (JObject c in (data["horizontal"] as JArray ?? new JArray()).OfType<JObject>())
                alignment.m_curves.Add(HCurve.Read(c));
            if (alignment.m_curves.Count == 0)
                return null;
            double distance = 0;
            foreach (HCurve c in alignment.m_curves)
            {
                c.StartDistance = distance;
                distance += c.Length;
            }
            if (data["vertical"] is JArray vertical && vertical.Count > 0)
                alignment.Vertical = new VerticalAlignment(vertical.OfType<JObject>().Select(VCurve.Read));
            return alignment;
        }

        /// <summary>Scales every length (coordinates, distances, stations, elevations) by factor.</summary>
        public void Scale(double factor)
        {
            m_startStation *= factor;
            foreach (HCurve c in m_curves)
                c.Scale(factor);
            Vertical?.Scale(factor);
        }

        public double Length => m_curves.Sum(c => c.Length);
        public VerticalAlignment Vertical { get; private set; }

        public int HorizontalCurveCount => m_curves.Count;
        public HCurveType GetHorizontalCurveType(int index) => m_curves[index].Type;
        public double GetHorizontalCurveStartDistance(int index) => m_curves[index].StartDistance;
        public double GetHorizontalCurveLength(int index) => m_curves[index].Length;

        public double GetStationAtDistance(double distance) => m_startStation + distance;
        public double GetDistanceAtStation(double station) => station - m_startStation;

        /// <summary>Fills the point at the distance and, when asked, the tangent (plan direction with the
        /// profile's slope as Z) and the plan normal (to the left).</summary>
        public StatusCode GetPointAtDistance(double distance, Vec3d point, Vec3d tangent = null, Vec3d normal = null)
        {
            if (distance < -Tolerance || distance > Length + Tolerance)
                return StatusCode.eOutOfRange;
            distance = Math.Max(0, Math.Min(Length, distance));
            HCurve curve = m_curves.LastOrDefault(c => c.StartDistance <= distance + Tolerance) ?? m_curves[0];
            curve.Evaluate(distance - curve.StartDistance, out double x, out double y, out double tx, out double ty);
            double z = 0, slope = 0;
            if (Vertical != null)
            {
                StatusCode sc = Vertical.GetElevation(distance, out z, out slope);
                if (!succeeded(sc))
                    return sc;
            }
            point?.Set(x, y, z);
            tangent?.Set(tx, ty, slope);
            normal?.Set(-ty, tx, 0);
            return StatusCode.eOk;
        }

        /// <summary>Finds the point of the alignment nearest (in plan) to the given one: its distance,
        /// the point itself, and the offset (positive to the right of the direction of travel). A
        /// point beyond either end projects onto that end with a warning.</summary>
        public StatusCode GetClosestPoint(Vec3d point, ref double distance, Vec3d closestPoint, ref double offset)
        {
            double best = double.MaxValue, bestDistance = 0;
            foreach (HCurve c in m_curves)
            {
                double local = c.Project(point.X, point.Y);
                c.Evaluate(local, out double x, out double y, out _, out _);
                double d2 = (x - point.X) * (x - point.X) + (y - point.Y) * (y - point.Y);
                if (d2 < best - Tolerance)
                {
                    best = d2;
                    bestDistance = c.StartDistance + local;
                }
            }
            distance = bestDistance;
            var tangent = new Vec3d();
            StatusCode sc = GetPointAtDistance(distance, closestPoint, tangent);
            if (!succeeded(sc))
                return sc;
            double dx = point.X - closestPoint.X, dy = point.Y - closestPoint.Y;
            double t = Math.Sqrt(tangent.X * tangent.X + tangent.Y * tangent.Y);
            offset = (dx * tangent.Y - dy * tangent.X) / t;
            bool beyond = distance < Tolerance && (dx * tangent.X + dy * tangent.Y) < -Tolerance * 1e3
                || distance > Length - Tolerance && (dx * tangent.X + dy * tangent.Y) > Tolerance * 1e3;
            return beyond ? StatusCode.eProjectedBeyondEnd : StatusCode.eOk;
        }

        /// <summary>The plan perpendicular (to the left) of a direction.</summary>
        public static Vec3d GetPerpendicular(Vec3d direction) => new Vec3d(-direction.Y, direction.X, 0);

        public static bool succeeded(StatusCode sc) => sc < StatusCode.eError;
        public static bool warning(StatusCode sc) => sc >= StatusCode.eWarning && sc < StatusCode.eError;

        public void Dispose() { m_curves.Clear(); Vertical = null; }

        /// <summary>One horizontal curve: a line or a circular arc.</summary>
        private class HCurve
        {
            public HCurveType Type;
            public Vec2d Start, End, Center;
            public bool Clockwise;
            public double StartDistance;

            public static HCurve Read(JObject c)
            {
                string type = (string)c["type"];
                var curve = new HCurve { Start = Vec(c["start"]), End = Vec(c["end"]) };
                if (type == "line")
                    curve.Type = HCurveType.empLine;
                else if (type == "arc")
                {
                    curve.Type = HCurveType.empArc;
                    curve.Center = Vec(c["center"]);
                    curve.Clockwise = (bool?)c["clockwise"] ?? false;
                }
                else
                    throw new ArgumentException("Unsupported horizontal curve type: " + type);
                return curve;
            }

            public void Scale(double f)
            {
                foreach (Vec2d v in new[] { Start, End, Center }.Where(v => v != null))
                    v.Set(v.X * f, v.Y * f);
                StartDistance *= f;
            }

            private double Radius => Math.Sqrt((Start.X - Center.X) * (Start.X - Center.X) + (Start.Y - Center.Y) * (Start.Y - Center.Y));
            private double StartAngle => Math.Atan2(Start.Y - Center.Y, Start.X - Center.X);

            private double Sweep
            {
                get
                {
                    double a0 = StartAngle, a1 = Math.Atan2(End.Y - Center.Y, End.X - Center.X);
                    double sweep = Clockwise ? a0 - a1 : a1 - a0;
                    while (sweep <= 0) sweep += 2 * Math.PI;
                    return sweep;
                }
            }

            public double Length => Type == HCurveType.empLine
                ? Math.Sqrt((End.X - Start.X) * (End.X - Start.X) + (End.Y - Start.Y) * (End.Y - Start.Y))
                : Radius * Sweep;

            public void Evaluate(double s, out double x, out double y, out double tx, out double ty)
            {
                if (Type == HCurveType.empLine)
                {
                    double length = Length;
                    tx = (End.X - Start.X) / length; ty = (End.Y - Start.Y) / length;
                    x = Start.X + tx * s; y = Start.Y + ty * s;
                    return;
                }
                double r = Radius, a = StartAngle + (Clockwise ? -1 : 1) * s / r;
                x = Center.X + r * Math.Cos(a); y = Center.Y + r * Math.Sin(a);
                tx = Clockwise ? Math.Sin(a) : -Math.Sin(a);
                ty = Clockwise ? -Math.Cos(a) : Math.Cos(a);
            }

            /// <summary>The distance along this curve of the point of it nearest to (px, py).</summary>
            public double Project(double px, double py)
            {
                double length = Length;
                if (Type == HCurveType.empLine)
                {
                    double s = ((px - Start.X) * (End.X - Start.X) + (py - Start.Y) * (End.Y - Start.Y)) / length;
                    return Math.Max(0, Math.Min(length, s));
                }
                double a = Math.Atan2(py - Center.Y, px - Center.X);
                double along = Clockwise ? StartAngle - a : a - StartAngle;
                while (along < 0) along += 2 * Math.PI;
                while (along >= 2 * Math.PI) along -= 2 * Math.PI;
                if (along * Radius <= length)
                    return along * Radius;
                // Outside the arc's sweep: the nearer end.
                double rest = 2 * Math.PI - along;
                return rest * Radius < along * Radius - length ? 0 : length;
            }

            private static Vec2d Vec(JToken t) => new Vec2d((double)t[0], (double)t[1]);
        }
    }

    /// <summary>The vertical profile: elevation over distance, as consecutive curves.</summary>
    public class VerticalAlignment
    {
        private readonly List<VCurve> m_curves;

        internal VerticalAlignment(IEnumerable<VCurve> curves) { m_curves = curves.OrderBy(c => c.Start.X).ToList(); }

        internal void Scale(double f) { foreach (VCurve c in m_curves) c.Scale(f); }

        /// <summary>Copies the curve that holds the distance into curve.</summary>
        public StatusCode GetCurveAtDistance(double distance, VCurve curve)
        {
            VCurve found = m_curves.FirstOrDefault(c => distance >= c.Start.X - 1e-9 && distance <= c.End.X + 1e-9);
            if (found == null)
                return StatusCode.eNoCurve;
            curve.CopyFrom(found);
            return StatusCode.eOk;
        }

        internal StatusCode GetElevation(double distance, out double elevation, out double slope)
        {
            elevation = slope = 0;
            var curve = new VCurve();
            StatusCode sc = GetCurveAtDistance(distance, curve);
            if (!Alignment3d.succeeded(sc))
                return sc;
            double t = 0;
            curve.GetParamAtPoint(new Vec2d(distance, 0), ref t);
            var point = new Vec2d();
            var tangent = new Vec2d();
            curve.Evaluate(t, point, tangent);
            elevation = point.Y;
            slope = tangent.X == 0 ? 0 : tangent.Y / tangent.X;
            return StatusCode.eOk;
        }
    }

    /// <summary>A curve of the vertical profile in (distance, elevation): a line, or a parabola given
    /// by its point of vertical intersection (a quadratic Bezier curve), with parameter 0 to 1.</summary>
    public class VCurve
    {
        internal Vec2d Start = new Vec2d(), End = new Vec2d(), Pvi;

        internal static VCurve Read(JObject c)
        {
            var curve = new VCurve { Start = Vec(c["start"]), End = Vec(c["end"]) };
            if ((string)c["type"] == "parabola")
                curve.Pvi = Vec(c["pvi"]);
            return curve;
        }

        private static Vec2d Vec(JToken t) => new Vec2d((double)t[0], (double)t[1]);

        internal void Scale(double f)
        {
            foreach (Vec2d v in new[] { Start, End, Pvi }.Where(v => v != null))
                v.Set(v.X * f, v.Y * f);
        }

        internal void CopyFrom(VCurve other)
        {
            Start = new Vec2d(other.Start.X, other.Start.Y);
            End = new Vec2d(other.End.X, other.End.Y);
            Pvi = other.Pvi == null ? null : new Vec2d(other.Pvi.X, other.Pvi.Y);
        }

        private Vec2d Control => Pvi ?? new Vec2d((Start.X + End.X) / 2, (Start.Y + End.Y) / 2);

        internal void Evaluate(double t, Vec2d point, Vec2d tangent)
        {
            Vec2d c = Control;
            double u = 1 - t;
            point?.Set(u * u * Start.X + 2 * u * t * c.X + t * t * End.X, u * u * Start.Y + 2 * u * t * c.Y + t * t * End.Y);
            tangent?.Set(2 * u * (c.X - Start.X) + 2 * t * (End.X - c.X), 2 * u * (c.Y - Start.Y) + 2 * t * (End.Y - c.Y));
        }

        /// <summary>The parameter at the point's distance (its X); false when the curve has no length.</summary>
        public bool GetParamAtPoint(Vec2d point, ref double param)
        {
            Vec2d c = Control;
            double a = Start.X - 2 * c.X + End.X, b = 2 * (c.X - Start.X), k = Start.X - point.X;
            if (Math.Abs(a) < 1e-12)
            {
                if (Math.Abs(b) < 1e-12)
                    return false;
                param = -k / b;
                return true;
            }
            double disc = b * b - 4 * a * k;
            if (disc < 0)
                return false;
            double r1 = (-b + Math.Sqrt(disc)) / (2 * a), r2 = (-b - Math.Sqrt(disc)) / (2 * a);
            param = r1 >= -1e-9 && r1 <= 1 + 1e-9 ? r1 : r2;
            return true;
        }

        public bool GetTangent(double param, Vec2d tangent)
        {
            if (param < 0 || param > 1)
                return false;
            Evaluate(param, null, tangent);
            return true;
        }

        /// <summary>The tangent turned a quarter to the left (upwards for a rising or level curve).</summary>
        public bool GetNormal(double param, Vec2d normal)
        {
            var tangent = new Vec2d();
            if (!GetTangent(param, tangent))
                return false;
            normal.Set(-tangent.Y, tangent.X);
            return true;
        }
    }
}
