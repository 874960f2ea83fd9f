using System;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// A 3-D vector for Matrix3.
    /// </summary>
    struct Vector3
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public Vector3 Normalize()
        {
            double length = Length;
            // A zero vector is returned as it is instead of being divided into NaN.
            return length == 0.0 ? this : new Vector3(X / length, Y / length, Z / length);
        }

        public Vector3 CrossProduct(Vector3 other)
        {
            // Right-handed: (1, 0, 0) × (0, 1, 0) = (0, 0, 1).
            return new Vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }
    }
}
