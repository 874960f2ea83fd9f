// Stand-in for the alignment engine's vector types (Aec.AlignmentCLR.Vec2d, Vec3d): mutable
// values that the engine's queries fill in place.
using System;

namespace Aec.AlignmentCLR
{
    public class Vec2d
    {
        public Vec2d() { }
        public Vec2d(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        internal double Length => Math.Sqrt(X * X + Y * Y);
        internal void Set(double x, double y) { X = x; Y = y; }
    }

    public class Vec3d
    {
        public Vec3d() { }
        public Vec3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        internal void Set(double x, double y, double z) { X = x; Y = y; Z = z; }
    }
}
