// Stand-in for the visual-programming geometry library (Autodesk.DesignScript.Geometry and
// Autodesk.DesignScript.Interfaces): points, vectors, lines, coordinate systems and boxes with
// real math, and the render package that tessellation writes line and mesh vertices into.
using System;
using System.Collections.Generic;

namespace Autodesk.DesignScript.Interfaces
{
    public class TessellationParameters
    {
        public int MaxTessellationDivisions { get; set; } = 128;
    }

    /// <summary>What the viewport draws: line-strip and mesh vertices.</summary>
    public interface IRenderPackage
    {
        int LineVertexCount { get; }
        int MeshVertexCount { get; }
        void AddLineStripVertex(double x, double y, double z);
        void AddTriangleVertex(double x, double y, double z);
    }

    public interface IRenderPackageSupplement
    {
        void UpdateMeshVertexColorForRange(int startIndex, int endIndex, byte red, byte green, byte blue, byte alpha);
    }

    public interface IGraphicItem
    {
        void Tessellate(IRenderPackage package, TessellationParameters parameters);
    }
}

namespace Autodesk.DesignScript.Geometry
{
    using Autodesk.DesignScript.Interfaces;

    public abstract class DesignScriptEntity : IDisposable
    {
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Here Dispose only sets the flag and releases nothing; the library's own entities free
        /// their geometry-kernel object.
        /// </summary>
        public virtual void Dispose() { IsDisposed = true; }
    }

    public abstract class Geometry : DesignScriptEntity
    {
        /// <summary>
        /// The base draws nothing, so a shape with no override, such as CoordinateSystem here, adds
        /// no vertices; the library's geometry tessellates every shape.
        /// </summary>
        public virtual void Tessellate(IRenderPackage package, TessellationParameters parameters) { }
    }

    public class Vector : DesignScriptEntity
    {
        private Vector(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public static Vector ByCoordinates(double x, double y, double z) => new Vector(x, y, z);
        public static Vector ByTwoPoints(Point start, Point end) => new Vector(end.X - start.X, end.Y - start.Y, end.Z - start.Z);

        public static Vector XAxis() => new Vector(1, 0, 0);
        public static Vector YAxis() => new Vector(0, 1, 0);
        public static Vector ZAxis() => new Vector(0, 0, 1);

        public Vector Scale(double f) => new Vector(X * f, Y * f, Z * f);
        public Vector Reverse() => new Vector(-X, -Y, -Z);
        public Vector Add(Vector v) => new Vector(X + v.X, Y + v.Y, Z + v.Z);
        public Vector Normalized() { double l = Length; return l == 0 ? new Vector(0, 0, 0) : Scale(1 / l); }
        public double Dot(Vector v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector Cross(Vector v) => new Vector(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public Point AsPoint() => Point.ByCoordinates(X, Y, Z);

        /// <summary>The angle to the other vector, in degrees (0 to 180).</summary>
        public double AngleWithVector(Vector other)
        {
            double l = Length * other.Length;
            if (l == 0) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, Dot(other) / l))) * 180.0 / Math.PI;
        }
    }

    public class Point : Geometry
    {
        private Point(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Point ByCoordinates(double x, double y, double z) => new Point(x, y, z);
        public static Point ByCoordinates(double x, double y) => new Point(x, y, 0);
        public static Point Origin() => new Point(0, 0, 0);

        public Point Add(Vector v) => new Point(X + v.X, Y + v.Y, Z + v.Z);
        public Point Subtract(Vector v) => new Point(X - v.X, Y - v.Y, Z - v.Z);
        public Vector AsVector() => Vector.ByCoordinates(X, Y, Z);
        public double DistanceTo(Point p) => Vector.ByTwoPoints(this, p).Length;

        /// <summary>
        /// A point goes in as one line-strip vertex because this render package has no point
        /// vertices; the library's package has AddPointVertex.
        /// </summary>
        public override void Tessellate(IRenderPackage package, TessellationParameters parameters) => package.AddLineStripVertex(X, Y, Z);
        public override string ToString() => $"Point(X = {X}, Y = {Y}, Z = {Z})";
    }

    public class Line : Geometry
    {
        private Line(Point start, Point end) { StartPoint = start; EndPoint = end; }
        public Point StartPoint { get; }
        public Point EndPoint { get; }
        public double Length => StartPoint.DistanceTo(EndPoint);

        public static Line ByStartPointEndPoint(Point start, Point end) => new Line(start, end);

        public override void Tessellate(IRenderPackage package, TessellationParameters parameters)
        {
            package.AddLineStripVertex(StartPoint.X, StartPoint.Y, StartPoint.Z);
            package.AddLineStripVertex(EndPoint.X, EndPoint.Y, EndPoint.Z);
        }
    }

    public class CoordinateSystem : Geometry
    {
        private CoordinateSystem(Point origin, Vector x, Vector y, Vector z) { Origin = origin; XAxis = x; YAxis = y; ZAxis = z; }
        public Point Origin { get; }
        public Vector XAxis { get; }
        public Vector YAxis { get; }
        public Vector ZAxis { get; }

        public static CoordinateSystem ByOriginVectors(Point origin, Vector xAxis, Vector yAxis, Vector zAxis) => new CoordinateSystem(origin, xAxis, yAxis, zAxis);
    }

    /// <summary>A closed surface made of planar faces, each a list of corner points.</summary>
    public class PolySurface : Geometry
    {
        internal PolySurface(IList<Point[]> faces) { Faces = faces; }
        public IList<Point[]> Faces { get; }

        /// <summary>Each face is fanned into triangles.</summary>
        public override void Tessellate(IRenderPackage package, TessellationParameters parameters)
        {
            foreach (Point[] f in Faces)
                for (int i = 1; i + 1 < f.Length; i++)
                    foreach (Point p in new[] { f[0], f[i], f[i + 1] })
                        package.AddTriangleVertex(p.X, p.Y, p.Z);
        }
    }

    public class BoundingBox : DesignScriptEntity
    {
        private BoundingBox(Point min, Point max) { MinPoint = min; MaxPoint = max; }
        public Point MinPoint { get; }
        public Point MaxPoint { get; }

        public static BoundingBox ByCorners(Point min, Point max) =>
            new BoundingBox(Point.ByCoordinates(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y), Math.Min(min.Z, max.Z)),
                            Point.ByCoordinates(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y), Math.Max(min.Z, max.Z)));

        /// <summary>The six faces of the box.</summary>
        public PolySurface ToPolySurface()
        {
            double[] xs = { MinPoint.X, MaxPoint.X }, ys = { MinPoint.Y, MaxPoint.Y }, zs = { MinPoint.Z, MaxPoint.Z };
            Point P(int i, int j, int k) => Point.ByCoordinates(xs[i], ys[j], zs[k]);
            return new PolySurface(new List<Point[]>
            {
                new[] { P(0,0,0), P(1,0,0), P(1,1,0), P(0,1,0) }, new[] { P(0,0,1), P(1,0,1), P(1,1,1), P(0,1,1) },
                new[] { P(0,0,0), P(1,0,0), P(1,0,1), P(0,0,1) }, new[] { P(0,1,0), P(1,1,0), P(1,1,1), P(0,1,1) },
                new[] { P(0,0,0), P(0,1,0), P(0,1,1), P(0,0,1) }, new[] { P(1,0,0), P(1,1,0), P(1,1,1), P(1,0,1) },
            });
        }
    }
}
