// Stand-in for the host API's UV: a 2-D point or vector (surface parameters, graph points).
using System;

namespace Autodesk.Revit.DB
{
    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }

        public static UV Zero => new UV(0, 0);
        public static UV BasisU => new UV(1, 0);
        public static UV BasisV => new UV(0, 1);

        public double U { get; }
        public double V { get; }
        public double this[int index] => index == 0 ? U : index == 1 ? V : throw new ArgumentOutOfRangeException(nameof(index));

        public double GetLength() => Math.Sqrt(U * U + V * V);
        public bool IsZeroLength() => GetLength() < 1e-9;
        public UV Normalize() { double l = GetLength(); return l < 1e-12 ? Zero : new UV(U / l, V / l); }
        public UV Add(UV o) => new UV(U + o.U, V + o.V);
        public UV Subtract(UV o) => new UV(U - o.U, V - o.V);
        public UV Multiply(double s) => new UV(U * s, V * s);
        public UV Divide(double s) => new UV(U / s, V / s);
        public UV Negate() => new UV(-U, -V);
        public double DotProduct(UV o) => U * o.U + V * o.V;
        public double CrossProduct(UV o) => U * o.V - V * o.U;
        /// <summary>The angle from this vector to the other, counterclockwise, from 0 to 2π.</summary>
        public double AngleTo(UV source) { double a = Math.Atan2(CrossProduct(source), DotProduct(source)); return a < 0 ? a + 2 * Math.PI : a; }
        public double DistanceTo(UV o) => Subtract(o).GetLength();
        public bool IsAlmostEqualTo(UV o) => IsAlmostEqualTo(o, 1e-9);
        public bool IsAlmostEqualTo(UV o, double tolerance) => DistanceTo(o) <= tolerance;

        public static UV operator +(UV a, UV b) => a.Add(b);
        public static UV operator -(UV a, UV b) => a.Subtract(b);
        public static UV operator -(UV a) => a.Negate();
        public static UV operator *(UV a, double s) => a.Multiply(s);
        public static UV operator *(double s, UV a) => a.Multiply(s);
        public static UV operator /(UV a, double s) => a.Divide(s);

        public override string ToString() => FormattableString.Invariant($"({U:0.000000000}, {V:0.000000000})");
    }
}
