// Stand-in for the steel engine's unbounded line and the answer of a containment test
// (Autodesk.AdvanceSteel.Geometry), doing real math.
namespace Autodesk.AdvanceSteel.Geometry
{
    public enum ContainsType { kInside = 0, kOutside = 1, kOnBoundary = 2 }

    public class Line3d
    {
        public Line3d(Point3d start, Point3d end) { Origin = new Point3d(start); Direction = end.Subtract(start); }
        public Point3d Origin { get; }
        public Vector3d Direction { get; }

        /// <summary>The foot of the perpendicular from the point onto the line.</summary>
        public Point3d GetClosestPointTo(Point3d p)
        {
            double len2 = Direction.DotProduct(Direction);
            if (len2 == 0) return new Point3d(Origin);
            double t = p.Subtract(Origin).DotProduct(Direction) / len2;
            return Origin.Add(Direction.Multiply(t));
        }
    }
}
