// Stand-in for the steel engine's geometry types (Autodesk.AdvanceSteel.Geometry): points,
// vectors, line segments, polylines and extents with real math. The curve and extents objects
// keep their coordinates in an unmanaged block of doubles (Native), as the engine's own objects
// do, so that the engine side reads them through the pointer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    [Serializable]
    public class Point3d
    {
        public double x, y, z;

        public Point3d() { }
        public Point3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public Point3d(Point3d other) : this(other.x, other.y, other.z) { }

        public static Point3d kOrigin => new Point3d();
        public static Point3d Origin => new Point3d();

        public double DistanceTo(Point3d other)
        {
            double dx = x - other.x, dy = y - other.y, dz = z - other.z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public Vector3d Subtract(Point3d other) => new Vector3d(x - other.x, y - other.y, z - other.z);
        public Point3d Add(Vector3d v) => new Point3d(x + v.x, y + v.y, z + v.z);
        public bool IsEqualTo(Point3d other, double tolerance = 1e-9) => DistanceTo(other) <= tolerance;

        public static Vector3d operator -(Point3d a, Point3d b) => a.Subtract(b);
        public static Point3d operator +(Point3d p, Vector3d v) => p.Add(v);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    [Serializable]
    public class Vector3d
    {
        public double x, y, z;

        public Vector3d() { }
        public Vector3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3d kXAxis => new Vector3d(1, 0, 0);
        public static Vector3d kYAxis => new Vector3d(0, 1, 0);
        public static Vector3d kZAxis => new Vector3d(0, 0, 1);

        public double GetLength() => Math.Sqrt(x * x + y * y + z * z);
        public double DotProduct(Vector3d v) => x * v.x + y * v.y + z * v.z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        public Vector3d Normalize() { double l = GetLength(); if (l > 0) { x /= l; y /= l; z /= l; } return this; }
        public Vector3d Multiply(double f) => new Vector3d(x * f, y * f, z * f);
        public static Vector3d operator *(Vector3d v, double f) => v.Multiply(f);

        /// <summary>The angle to the other vector, in radians (0 to pi).</summary>
        public double GetAngleTo(Vector3d other)
        {
            double l = GetLength() * other.GetLength();
            return l == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(other) / l)));
        }
        public static Vector3d operator -(Vector3d v) => new Vector3d(-v.x, -v.y, -v.z);
    }

    [Serializable]
    public class Vector2d
    {
        public double x, y;
        public Vector2d() { }
        public Vector2d(double x, double y) { this.x = x; this.y = y; }
    }

    /// <summary>An unmanaged block of doubles that a geometry object keeps its coordinates in.</summary>
    public abstract class NativeGeometry : IDisposable
    {
        private IntPtr m_block;
        private int m_count;

        protected unsafe double* Block(int count)
        {
            if (m_count != count)
            {
                if (m_block != IntPtr.Zero)
                    Marshal.FreeHGlobal(m_block);
                m_block = Marshal.AllocHGlobal(Math.Max(1, count) * sizeof(double));
                m_count = count;
            }
            return (double*)m_block;
        }

        public unsafe void* Native => (void*)m_block;

        public void Dispose()
        {
            if (m_block != IntPtr.Zero)
                Marshal.FreeHGlobal(m_block);
            m_block = IntPtr.Zero;
            m_count = 0;
            GC.SuppressFinalize(this);
        }

        ~NativeGeometry() { Dispose(); }
    }

    /// <summary>A segment; Native points at 6 doubles: start x, y, z and end x, y, z.</summary>
    public class LineSeg3d : NativeGeometry
    {
        public LineSeg3d() { Set(new Point3d(), new Point3d()); }
        public LineSeg3d(Point3d start, Point3d end) { Set(start, end); }

        public unsafe LineSeg3d Set(Point3d start, Point3d end)
        {
            double* d = Block(6);
            d[0] = start.x; d[1] = start.y; d[2] = start.z;
            d[3] = end.x; d[4] = end.y; d[5] = end.z;
            return this;
        }

        public unsafe Point3d StartPoint { get { double* d = (double*)Native; return new Point3d(d[0], d[1], d[2]); } }
        public unsafe Point3d EndPoint { get { double* d = (double*)Native; return new Point3d(d[3], d[4], d[5]); } }
        public double Length => StartPoint.DistanceTo(EndPoint);
        public Point3d MidPoint => StartPoint.Add(EndPoint.Subtract(StartPoint).Multiply(0.5));

        /// <summary>The point of this segment closest to the other segment (the distance between them is returned).</summary>
        public double GetClosestPointTo(LineSeg3d other, out Point3d pointOnThis)
        {
            Point3d p = StartPoint, q = other.StartPoint;
            Vector3d d1 = EndPoint.Subtract(p), d2 = other.EndPoint.Subtract(q), r = p.Subtract(q);
            double a = d1.DotProduct(d1), e = d2.DotProduct(d2), f = d2.DotProduct(r);
            double s, t;
            if (a <= 1e-12 && e <= 1e-12) { s = 0; t = 0; }
            else if (a <= 1e-12) { s = 0; t = Clamp(f / e); }
            else
            {
                double c = d1.DotProduct(r);
                if (e <= 1e-12) { t = 0; s = Clamp(-c / a); }
                else
                {
                    double b = d1.DotProduct(d2), denom = a * e - b * b;
                    s = denom > 1e-12 ? Clamp((b * f - c * e) / denom) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Clamp(-c / a); }
                    else if (t > 1) { t = 1; s = Clamp((b - c) / a); }
                }
            }
            pointOnThis = p.Add(d1.Multiply(s));
            return pointOnThis.DistanceTo(q.Add(d2.Multiply(t)));
        }

        private static double Clamp(double v) => Math.Max(0, Math.Min(1, v));
    }

    /// <summary>A polyline; Native points at the vertex count followed by x, y, z of each vertex.</summary>
    public class Polyline3d : NativeGeometry
    {
        public Polyline3d() { Set(new Point3d[0]); }
        public Polyline3d(IList<Point3d> vertices) { Set(vertices); }

        public unsafe void Set(IList<Point3d> vertices)
        {
            double* d = Block(1 + 3 * vertices.Count);
            d[0] = vertices.Count;
            for (int i = 0; i < vertices.Count; i++)
            {
                d[1 + 3 * i] = vertices[i].x; d[2 + 3 * i] = vertices[i].y; d[3 + 3 * i] = vertices[i].z;
            }
        }

        public void TransformBy(Matrix3d matrix)
        {
            var moved = new List<Point3d>();
            foreach (Point3d p in Vertices)
                moved.Add(matrix.Transform(p));
            Set(moved);
        }

        public unsafe Point3d[] Vertices
        {
            get
            {
                double* d = (double*)Native;
                var points = new Point3d[(int)d[0]];
                for (int i = 0; i < points.Length; i++)
                    points[i] = new Point3d(d[1 + 3 * i], d[2 + 3 * i], d[3 + 3 * i]);
                return points;
            }
        }
    }

    /// <summary>An axis-aligned box; Native points at 6 doubles: min x, y, z and max x, y, z.</summary>
    public class Extents : NativeGeometry
    {
        public Extents() { Set(new Point3d(), new Point3d()); }
        public Extents(Point3d min, Point3d max) { Set(min, max); }

        public unsafe void Set(Point3d a, Point3d b)
        {
            double* d = Block(6);
            d[0] = Math.Min(a.x, b.x); d[1] = Math.Min(a.y, b.y); d[2] = Math.Min(a.z, b.z);
            d[3] = Math.Max(a.x, b.x); d[4] = Math.Max(a.y, b.y); d[5] = Math.Max(a.z, b.z);
        }

        public unsafe Point3d MinPoint { get { double* d = (double*)Native; return new Point3d(d[0], d[1], d[2]); } }
        public unsafe Point3d MaxPoint { get { double* d = (double*)Native; return new Point3d(d[3], d[4], d[5]); } }

        public Extents Add(Point3d p)
        {
            Point3d min = MinPoint, max = MaxPoint;
            Set(new Point3d(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z)),
                new Point3d(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z)));
            return this;
        }

        public Extents Inflate(double d)
        {
            Point3d min = MinPoint, max = MaxPoint;
            Set(new Point3d(min.x - d, min.y - d, min.z - d), new Point3d(max.x + d, max.y + d, max.z + d));
            return this;
        }

        public Extents Extend(Point3d p) => Add(p);

        /// <summary>Whether the point lies inside the box, on its boundary (within 1e-9) or outside.</summary>
        public ContainsType Contains(Point3d p)
        {
            Point3d min = MinPoint, max = MaxPoint;
            const double tol = 1e-9;
            if (p.x < min.x - tol || p.y < min.y - tol || p.z < min.z - tol || p.x > max.x + tol || p.y > max.y + tol || p.z > max.z + tol)
                return ContainsType.kOutside;
            bool inside = p.x > min.x + tol && p.y > min.y + tol && p.z > min.z + tol && p.x < max.x - tol && p.y < max.y - tol && p.z < max.z - tol;
            return inside ? ContainsType.kInside : ContainsType.kOnBoundary;
        }
    }
}
