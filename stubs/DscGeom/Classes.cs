// Stand-in for the geometry COM library (DSCGEOMCOMLib): its creatable geometry objects (points,
// vectors, planes, lines, arcs, coordinate systems, matrices, polygons), doing real math. The
// steel engine's automation interfaces (AstSTEELAUTOMATIONLib) take and return them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AstSTEELAUTOMATIONLib;

namespace DSCGEOMCOMLib
{
    public class Point3d : IPoint3d
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public Point3d() { }
        internal Point3d(double x, double y, double z) { Create(x, y, z); }

        public void Create(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public void setFrom(IPoint3d other) => Create(other.x, other.y, other.z);
        public IPoint3d Add(IVector3d v) { Create(x + v.x, y + v.y, z + v.z); return this; }
        public IVector3d Subtract(IPoint3d other) => new Vector3d(x - other.x, y - other.y, z - other.z);
        public double DistanceTo(IPoint3d other) => Subtract(other).Length;

        /// <summary>Moves the point along the direction onto the plane (stays when the direction is parallel to it).</summary>
        public void Project(IPlane plane, IVector3d direction)
        {
            IVector3d n = plane.Normal;
            double den = Geom.Dot(direction, n);
            if (Math.Abs(den) < 1e-12)
                return;
            double t = -plane.get_DistanceTo(this) / den;
            Create(x + direction.x * t, y + direction.y * t, z + direction.z * t);
        }

        public void orthoProject(IPlane plane) => Project(plane, plane.Normal);
        public bool IsEqualTo(IPoint3d other, double tolerance) => DistanceTo(other) <= tolerance;

        public void TransformBy(IMatrix3d matrix)
        {
            double[] r = ((Matrix3d)matrix).Apply(x, y, z, 1);
            Create(r[0], r[1], r[2]);
        }

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public class Point3dClass : Point3d { }

    public class Vector3d : IVector3d
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public Vector3d() { }
        internal Vector3d(double x, double y, double z) { Create(x, y, z); }

        public double Length => Math.Sqrt(x * x + y * y + z * z);
        public void Create(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public void setFrom(IVector3d other) => Create(other.x, other.y, other.z);
        public IVector3d Add(IVector3d other) { Create(x + other.x, y + other.y, z + other.z); return this; }
        public IVector3d Multiply(double factor) { Create(x * factor, y * factor, z * factor); return this; }

        public IVector3d Normalize()
        {
            double l = Length;
            if (l > 0)
                Create(x / l, y / l, z / l);
            return this;
        }

        public Vector3d CrossProduct(IVector3d v) => new Vector3d(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        IVector3d IVector3d.CrossProduct(IVector3d v) => CrossProduct(v);
        public double DotProduct(IVector3d other) => Geom.Dot(this, other);
        public bool IsParallelTo(IVector3d other, double tolerance) { double a = GetAngle(other); return a <= tolerance || Math.PI - a <= tolerance; }

        /// <summary>The angle between the two vectors, 0 to pi.</summary>
        public double GetAngle(IVector3d other)
        {
            double l = Length * Math.Sqrt(Geom.Dot(other, other));
            if (l == 0)
                return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, Geom.Dot(this, other) / l)));
        }

        public bool IsCodirectionalWithTol(IVector3d other, double tolerance) => GetAngle(other) <= tolerance;
        public bool IsCodirectionalWith(IVector3d other) => IsCodirectionalWithTol(other, 1e-6);

        /// <summary>This vector moved along the direction onto the plane through the origin.</summary>
        public IVector3d ProjectByDir(IPlane plane, IVector3d direction)
        {
            var p = new Point3d(x, y, z);
            var through = new plane();
            through.CreateFromPointAndNormal(new Point3d(0, 0, 0), plane.Normal);
            p.Project(through, direction);
            return new Vector3d(p.x, p.y, p.z);
        }
        public bool IsParallelWith(IVector3d other) { double a = GetAngle(other); return a < Geom.AngleTolerance || Math.PI - a < Geom.AngleTolerance; }
        public bool IsPerpendicularTo(IVector3d other) => Math.Abs(GetAngle(other) - Math.PI / 2) < Geom.AngleTolerance;

        /// <summary>Removes the component along the plane's normal.</summary>
        public void Project(IPlane plane)
        {
            IVector3d n = new Vector3d(plane.Normal.x, plane.Normal.y, plane.Normal.z).Normalize();
            double d = Geom.Dot(this, n);
            Create(x - n.x * d, y - n.y * d, z - n.z * d);
        }

        public void TransformBy(IMatrix3d matrix)
        {
            double[] r = ((Matrix3d)matrix).Apply(x, y, z, 0);
            Create(r[0], r[1], r[2]);
        }

        public override string ToString() => $"[{x}, {y}, {z}]";
    }

    public class Vector3dClass : Vector3d { }

    /// <summary>An affine 4x4 transformation (row-major, points as columns).</summary>
    public class Matrix3d : IMatrix3d
    {
        internal readonly double[,] m = new double[4, 4];

        public Matrix3d() { for (int i = 0; i < 4; i++) m[i, i] = 1; }

        /// <summary>The matrix that takes coordinates in the given system to world coordinates.</summary>
        internal static Matrix3d FromCS(IPoint3d o, IVector3d x, IVector3d y, IVector3d z)
        {
            var r = new Matrix3d();
            double[][] cols = { new[] { x.x, x.y, x.z }, new[] { y.x, y.y, y.z }, new[] { z.x, z.y, z.z }, new[] { o.x, o.y, o.z } };
            for (int c = 0; c < 4; c++)
                for (int i = 0; i < 3; i++)
                    r.m[i, c] = cols[c][i];
            return r;
        }

        internal double[] Apply(double x, double y, double z, double w)
        {
            var v = new[] { x, y, z, w };
            var r = new double[4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i] += m[i, j] * v[j];
            return r;
        }

        internal Matrix3d Multiply(Matrix3d other)
        {
            var r = new Matrix3d();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++)
                        s += m[i, k] * other.m[k, j];
                    r.m[i, j] = s;
                }
            return r;
        }

        /// <summary>The inverse (Gauss-Jordan elimination).</summary>
        public IMatrix3d Inverse
        {
            get
            {
                var a = (double[,])m.Clone();
                var inv = new Matrix3d();
                for (int c = 0; c < 4; c++)
                {
                    int p = c;
                    for (int r = c + 1; r < 4; r++)
                        if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                    if (Math.Abs(a[p, c]) < 1e-15)
                        throw new InvalidOperationException("The matrix is singular.");
                    for (int k = 0; k < 4; k++)
                    {
                        (a[c, k], a[p, k]) = (a[p, k], a[c, k]);
                        (inv.m[c, k], inv.m[p, k]) = (inv.m[p, k], inv.m[c, k]);
                    }
                    double d = a[c, c];
                    for (int k = 0; k < 4; k++) { a[c, k] /= d; inv.m[c, k] /= d; }
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c) continue;
                        double f = a[r, c];
                        for (int k = 0; k < 4; k++) { a[r, k] -= f * a[c, k]; inv.m[r, k] -= f * inv.m[c, k]; }
                    }
                }
                return inv;
            }
        }
    }

    public class Matrix3dClass : Matrix3d { }

    public class plane : IPlane
    {
        private readonly Point3d m_point = new Point3d();
        private readonly Vector3d m_normal = new Vector3d(0, 0, 1);

        public IVector3d Normal => new Vector3d(m_normal.x, m_normal.y, m_normal.z);
        public IPoint3d PointOnPlane => new Point3d(m_point.x, m_point.y, m_point.z);

        public void CreateFromPointAndNormal(IPoint3d point, IVector3d normal)
        {
            m_point.setFrom(point);
            m_normal.setFrom(normal);
            m_normal.Normalize();
        }

        public void CreateFromPoints(IPoint3d p1, IPoint3d p2, IPoint3d p3)
        {
            CreateFromPointAndNormal(p1, p2.Subtract(p1).CrossProduct(p3.Subtract(p1)));
        }

        /// <summary>Moves the plane along its normal.</summary>
        public void Translate(double distance)
        {
            m_point.setFrom(new Point3d(m_point.x + m_normal.x * distance, m_point.y + m_normal.y * distance, m_point.z + m_normal.z * distance));
        }

        /// <summary>Where the line crosses the plane (false when parallel).</summary>
        public bool intersectWithLine(AstSTEELAUTOMATIONLib.ILine3d line, out IPoint3d point)
        {
            point = null;
            double den = Geom.Dot(line.Direction, m_normal);
            if (Math.Abs(den) < 1e-12)
                return false;
            var p = new Point3d(line.Origin.x, line.Origin.y, line.Origin.z);
            p.Project(this, line.Direction);
            point = p;
            return true;
        }

        /// <summary>The point common to the three planes (false when two are parallel).</summary>
        public bool intersectWithPlanes(IPlane plane1, IPlane plane2, ref IPoint3d point)
        {
            IVector3d n1 = Normal, n2 = plane1.Normal, n3 = plane2.Normal;
            double det = Geom.Dot(n1, n2.CrossProduct(n3));
            if (Math.Abs(det) < 1e-12)
                return false;
            double d1 = Geom.Dot(new Vector3d(m_point.x, m_point.y, m_point.z), n1);
            double d2 = Geom.Dot(new Vector3d(plane1.PointOnPlane.x, plane1.PointOnPlane.y, plane1.PointOnPlane.z), n2);
            double d3 = Geom.Dot(new Vector3d(plane2.PointOnPlane.x, plane2.PointOnPlane.y, plane2.PointOnPlane.z), n3);
            IVector3d a = n2.CrossProduct(n3).Multiply(d1), b = n3.CrossProduct(n1).Multiply(d2), c = n1.CrossProduct(n2).Multiply(d3);
            point = new Point3d((a.x + b.x + c.x) / det, (a.y + b.y + c.y) / det, (a.z + b.z + c.z) / det);
            return true;
        }

        /// <summary>The signed distance of the point from the plane (positive on the normal's side).</summary>
        public double get_DistanceTo(IPoint3d point) => Geom.Dot(point.Subtract(m_point), m_normal);

        /// <summary>The points where the arc's full circle crosses the plane.</summary>
        public bool intersectWithArc(IArc3d arc, out int nNoSolution, out IPoint3d sol1, out IPoint3d sol2)
        {
            sol1 = sol2 = null;
            nNoSolution = 0;
            IVector3d an = new Vector3d(arc.Normal.x, arc.Normal.y, arc.Normal.z).Normalize();
            IVector3d dir = an.CrossProduct(m_normal);
            if (dir.Length < 1e-12)
                return false;
            dir.Normalize();
            // The line where the two planes meet: a point on it closest to the centre, then the chord.
            IVector3d inArc = an.CrossProduct(dir).Normalize();
            double den = Geom.Dot(inArc, m_normal);
            if (Math.Abs(den) < 1e-12)
                return false;
            var foot = new Point3d(arc.Center.x, arc.Center.y, arc.Center.z);
            foot.Project(this, inArc);
            double d = foot.DistanceTo(arc.Center);
            if (d > arc.Radius + 1e-9)
                return false;
            double h = Math.Sqrt(Math.Max(0, arc.Radius * arc.Radius - d * d));
            var p1 = new Point3d(foot.x, foot.y, foot.z); p1.Add(new Vector3d(dir.x * h, dir.y * h, dir.z * h));
            var p2 = new Point3d(foot.x, foot.y, foot.z); p2.Add(new Vector3d(-dir.x * h, -dir.y * h, -dir.z * h));
            sol1 = p1; sol2 = p2;
            nNoSolution = h < 1e-9 ? 1 : 2;
            return true;
        }
    }

    public class planeClass : plane { }

    /// <summary>The geometry library's name of a line.</summary>
    public interface ILine3d : AstSTEELAUTOMATIONLib.ILine3d { }

    public class Line3d : ILine3d
    {
        public IPoint3d Origin { get; private set; } = new Point3d();
        public IVector3d Direction { get; private set; } = new Vector3d(1, 0, 0);

        public void CreateFromVectorAndPoint(IPoint3d point, IVector3d direction)
        {
            Origin = new Point3d(point.x, point.y, point.z);
            Direction = new Vector3d(direction.x, direction.y, direction.z).Normalize();
        }
    }

    public class Line3dClass : Line3d { }

    public class Arc3d : IArc3d
    {
        public IPoint3d Center { get; private set; } = new Point3d();
        public IVector3d Normal { get; private set; } = new Vector3d(0, 0, 1);
        public double Radius { get; private set; }

        public void CreateFromPointAndNormal(IPoint3d center, IVector3d normal, double radius)
        {
            Center = new Point3d(center.x, center.y, center.z);
            Normal = new Vector3d(normal.x, normal.y, normal.z).Normalize();
            Radius = radius;
        }
    }

    public class Arc3dClass : Arc3d { }

    public class CS3d : ICS3d
    {
        public IPoint3d Origin { get; set; } = new Point3d();
        public IVector3d XAxis { get; set; } = new Vector3d(1, 0, 0);
        public IVector3d YAxis { get; set; } = new Vector3d(0, 1, 0);
        public IVector3d ZAxis { get; set; } = new Vector3d(0, 0, 1);

        internal CS3d Set(IPoint3d o, IVector3d x, IVector3d y, IVector3d z)
        {
            Origin = new Point3d(o.x, o.y, o.z);
            XAxis = new Vector3d(x.x, x.y, x.z).Normalize();
            YAxis = new Vector3d(y.x, y.y, y.z).Normalize();
            ZAxis = new Vector3d(z.x, z.y, z.z).Normalize();
            return this;
        }

        public void setFrom(ICS3d other) => Set(other.Origin, other.XAxis, other.YAxis, other.ZAxis);

        public void RotateCSAroundZ(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            IVector3d x = XAxis, y = YAxis;
            XAxis = new Vector3d(x.x * c + y.x * s, x.y * c + y.y * s, x.z * c + y.z * s);
            YAxis = new Vector3d(-x.x * s + y.x * c, -x.y * s + y.y * c, -x.z * s + y.z * c);
        }

        internal Matrix3d ToWorld() => DSCGEOMCOMLib.Matrix3d.FromCS(Origin, XAxis, YAxis, ZAxis);

        IMatrix3d ICS3d.Matrix3d => ToWorld();

        public void RotateCSAroundY(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            IVector3d z = ZAxis, x = XAxis;
            ZAxis = new Vector3d(z.x * c + x.x * s, z.y * c + x.y * s, z.z * c + x.z * s);
            XAxis = new Vector3d(-z.x * s + x.x * c, -z.y * s + x.y * c, -z.z * s + x.z * c);
        }

        /// <summary>The matrix that moves this system onto the target one (and sets this to it).</summary>
        public IMatrix3d SetToAlignCS(ICS3d target)
        {
            Matrix3d toTarget = Matrix3d.FromCS(target.Origin, target.XAxis, target.YAxis, target.ZAxis);
            Matrix3d result = toTarget.Multiply((Matrix3d)ToWorld().Inverse);
            setFrom(target);
            return result;
        }
    }

    public class CS3dClass : CS3d { }

    public class Point3dArray : IPoint3dArray
    {
        private readonly List<IPoint3d> m_points = new List<IPoint3d>();

        public int Count => m_points.Count;
        public IPoint3d this[object index] => m_points[System.Convert.ToInt32(index)];
        public void Clear() => m_points.Clear();
        public void Add(IPoint3d point) => m_points.Add(point);
        public IEnumerator GetEnumerator() => m_points.GetEnumerator();
    }

    public class Point3dArrayClass : Point3dArray { }

    /// <summary>A closed planar polygon of straight edges.</summary>
    public class AugPolygon3d : IAugPolygon3d
    {
        private readonly List<Point3d> m_vertices = new List<Point3d>();

        public IPoint3dArray Vertices
        {
            get
            {
                var a = new Point3dArray();
                foreach (Point3d p in m_vertices)
                    a.Add(new Point3d(p.x, p.y, p.z));
                return a;
            }
        }

        public void AppendNewVertex(IPoint3d point, object bulge, bool closed) => m_vertices.Add(new Point3d(point.x, point.y, point.z));
        public void AppendVertex(IPoint3d point) => AppendNewVertex(point, null, false);

        /// <summary>The length of the closed outline.</summary>
        public double Perimeter
        {
            get
            {
                double length = 0;
                for (int i = 0; i < m_vertices.Count; i++)
                    length += m_vertices[i].DistanceTo(m_vertices[(i + 1) % m_vertices.Count]);
                return length;
            }
        }

        public void orthoProject(IPlane plane) => Project(plane, plane.Normal);

        /// <summary>Moves each vertex along the direction onto the plane.</summary>
        public void Project(IPlane plane, IVector3d direction)
        {
            foreach (Point3d p in m_vertices)
                p.Project(plane, direction);
        }
        public void Reinitialize(bool keepNormal) => m_vertices.Clear();

        public void setFrom(IAugPolygon3d other)
        {
            m_vertices.Clear();
            foreach (IPoint3d p in other.Vertices)
                AppendNewVertex(p, null, false);
        }

        /// <summary>The unit normal by Newell's method.</summary>
        public IVector3d Normal()
        {
            var n = new Vector3d();
            for (int i = 0; i < m_vertices.Count; i++)
            {
                Point3d a = m_vertices[i], b = m_vertices[(i + 1) % m_vertices.Count];
                n.x += (a.y - b.y) * (a.z + b.z);
                n.y += (a.z - b.z) * (a.x + b.x);
                n.z += (a.x - b.x) * (a.y + b.y);
            }
            return n.Normalize();
        }

        public ePolyValidity Validity
        {
            get
            {
                if (m_vertices.Count < 3)
                    return ePolyValidity.kVTooFewPoints;
                IVector3d n = Normal();
                if (n.Length == 0)
                    return ePolyValidity.kVNotPlanar;
                foreach (Point3d p in m_vertices)
                    if (Math.Abs(Geom.Dot(p.Subtract(m_vertices[0]), n)) > 1e-6)
                        return ePolyValidity.kVNotPlanar;
                return ePolyValidity.kVOk;
            }
        }

        /// <summary>The vertices in the polygon's own plane (u, v).</summary>
        private List<double[]> Planar(out IVector3d u, out IVector3d v)
        {
            IVector3d n = Normal();
            u = m_vertices.Count > 1 ? m_vertices[1].Subtract(m_vertices[0]).Normalize() : new Vector3d(1, 0, 0);
            v = n.CrossProduct(u).Normalize();
            var o = m_vertices[0];
            IVector3d uu = u, vv = v;
            return m_vertices.Select(p => { IVector3d d = p.Subtract(o); return new[] { Geom.Dot(d, uu), Geom.Dot(d, vv) }; }).ToList();
        }

        public double Area
        {
            get
            {
                if (m_vertices.Count < 3) return 0;
                List<double[]> p = Planar(out _, out _);
                double a = 0;
                for (int i = 0; i < p.Count; i++)
                {
                    double[] s = p[i], t = p[(i + 1) % p.Count];
                    a += s[0] * t[1] - t[0] * s[1];
                }
                return Math.Abs(a) / 2;
            }
        }

        /// <summary>
        /// The principal second moments of area about the centroid (the larger, the angle of its
        /// axis, the smaller) and the centroid.
        /// </summary>
        public void GetMomentsOfInertia(out double moment1, out double moment2, out double moment3, out Point3d centroid)
        {
            List<double[]> p = Planar(out IVector3d u, out IVector3d v);
            double a = 0, cx = 0, cy = 0, ixx = 0, iyy = 0, ixy = 0;
            for (int i = 0; i < p.Count; i++)
            {
                double x0 = p[i][0], y0 = p[i][1], x1 = p[(i + 1) % p.Count][0], y1 = p[(i + 1) % p.Count][1];
                double c = x0 * y1 - x1 * y0;
                a += c; cx += (x0 + x1) * c; cy += (y0 + y1) * c;
                ixx += (y0 * y0 + y0 * y1 + y1 * y1) * c;
                iyy += (x0 * x0 + x0 * x1 + x1 * x1) * c;
                ixy += (x0 * y1 + 2 * x0 * y0 + 2 * x1 * y1 + x1 * y0) * c;
            }
            a /= 2;
            cx /= 6 * a; cy /= 6 * a;
            ixx = ixx / 12 - a * cy * cy;
            iyy = iyy / 12 - a * cx * cx;
            ixy = ixy / 24 - a * cx * cy;
            if (a < 0) { ixx = -ixx; iyy = -iyy; ixy = -ixy; }
            double avg = (ixx + iyy) / 2, r = Math.Sqrt((ixx - iyy) * (ixx - iyy) / 4 + ixy * ixy);
            moment1 = avg + r;
            moment3 = avg - r;
            moment2 = 0.5 * Math.Atan2(-2 * ixy, ixx - iyy);
            var o = m_vertices[0];
            centroid = new Point3d(o.x + u.x * cx + v.x * cy, o.y + u.y * cx + v.y * cy, o.z + u.z * cx + v.z * cy);
        }

        public bool IsPointInside(IPoint3d point, bool onBoundaryIsInside, double tolerance)
        {
            List<double[]> p = Planar(out IVector3d u, out IVector3d v);
            IVector3d d = point.Subtract(m_vertices[0]);
            double px = Geom.Dot(d, u), py = Geom.Dot(d, v);
            bool inside = false;
            for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
            {
                double[] a = p[i], b = p[j];
                double ex = b[0] - a[0], ey = b[1] - a[1], len = Math.Sqrt(ex * ex + ey * ey);
                if (len > 0)
                {
                    double t = Math.Max(0, Math.Min(1, ((px - a[0]) * ex + (py - a[1]) * ey) / (len * len)));
                    double dx = a[0] + t * ex - px, dy = a[1] + t * ey - py;
                    if (Math.Sqrt(dx * dx + dy * dy) <= tolerance)
                        return onBoundaryIsInside;
                }
                if ((a[1] > py) != (b[1] > py) && px < (b[0] - a[0]) * (py - a[1]) / (b[1] - a[1]) + a[0])
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>The points where a line in the polygon's plane crosses its edges.</summary>
        public IPoint3dArray IntersectWithCurve(ICurve3d curve)
        {
            var result = new Point3dArray();
            if (!(curve is ILine3d line))
                return result;
            for (int i = 0; i < m_vertices.Count; i++)
            {
                Point3d a = m_vertices[i], b = m_vertices[(i + 1) % m_vertices.Count];
                IPoint3d hit = Geom.LineSegment(line.Origin, line.Direction, a, b);
                if (hit != null && !result.Cast<IPoint3d>().Any(q => q.DistanceTo(hit) < 1e-9))
                    result.Add(hit);
            }
            return result;
        }

        public void TransformBy(IMatrix3d matrix)
        {
            foreach (Point3d p in m_vertices)
                p.TransformBy(matrix);
        }
    }

    public class AugPolygon3dClass : AugPolygon3d { }

    public class AugPolygonsArray : IAugPolygonsArray
    {
        private readonly List<IAugPolygon3d> m_items = new List<IAugPolygon3d>();
        public int Count => m_items.Count;
        public IAugPolygon3d this[object index] => m_items[System.Convert.ToInt32(index)];
        public void Add(IAugPolygon3d polygon) => m_items.Add(polygon);
    }

    internal static class Geom
    {
        public const double AngleTolerance = 1e-6;

        public static double Dot(IVector3d a, IVector3d b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>Where the line meets the segment a-b (both in one plane), or null.</summary>
        public static IPoint3d LineSegment(IPoint3d o, IVector3d d, IPoint3d a, IPoint3d b)
        {
            IVector3d e = b.Subtract(a);
            IVector3d w = a.Subtract(o);
            IVector3d n = d.CrossProduct(e);
            double nn = Dot(n, n);
            if (nn < 1e-18)
                return null;
            // o + t d = a + s e gives s (d x e) = w x d.
            double s = Dot(w.CrossProduct(d), n) / nn;
            if (s < -1e-9 || s > 1 + 1e-9)
                return null;
            var p = new Point3d(a.x + e.x * s, a.y + e.y * s, a.z + e.z * s);
            // The point must lie on the line too.
            IVector3d op = p.Subtract(o);
            if (op.CrossProduct(d).Length > 1e-6 * Math.Max(1, op.Length))
                return null;
            return p;
        }
    }
}
namespace DSCROOTSCOMLib
{
    /// <summary>A unit of measure, identified by its type and sub-type keys.</summary>
    public class Unit : AstSTEELAUTOMATIONLib.IUnit
    {
        internal int Type, TypeId1, TypeId2;
        public void getKeys(out int type, out int typeId1, out int typeId2) { type = Type; typeId1 = TypeId1; typeId2 = TypeId2; }
        public void setKeys(int type, int typeId1, int typeId2) { Type = type; TypeId1 = typeId1; TypeId2 = typeId2; }
    }
}
