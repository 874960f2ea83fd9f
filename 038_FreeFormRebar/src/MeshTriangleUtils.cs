using Autodesk.Revit.DB;

namespace FreeFormRebar
{

    public static class MeshTriangleUtils
    {
        /// <summary>
        /// This method creates a bound FreeFormCurve from a Line.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static FreeFormCurve GetFreeFormLine(this Line line)
        {
            return FreeFormCurve.CreateBound(line);
        }

        /// <summary>
        /// Check if two mesh triangles can intersect one another (using 
        /// the bounding box of each other).
        /// </summary>
        /// <param name="triangle"></param>
        /// <param name="triangle1"></param>
        /// <returns></returns>
        public static bool CanIntersectTriangle(this MeshTriangle triangle, MeshTriangle triangle1)
        {
            // Axis-aligned bounding box test on all three axes: a gap on any single axis proves
            // the triangles are apart. A true result means only that the boxes touch or overlap,
            // not that the triangles meet.
            if ((triangle.GetMinCoordinate(Axis.X) > triangle1.GetMaxCoordinate(Axis.X))
                || (triangle.GetMaxCoordinate(Axis.X) < triangle1.GetMinCoordinate(Axis.X)))
                return false;
            if ((triangle.GetMinCoordinate(Axis.Y) > triangle1.GetMaxCoordinate(Axis.Y))
                || (triangle.GetMaxCoordinate(Axis.Y) < triangle1.GetMinCoordinate(Axis.Y)))
                return false;
            if ((triangle.GetMinCoordinate(Axis.Z) > triangle1.GetMaxCoordinate(Axis.Z))
                || (triangle.GetMaxCoordinate(Axis.Z) < triangle1.GetMinCoordinate(Axis.Z)))
                return false;
            return true;
        }

        /// <summary>
        /// Find the minimum coordinate of the mesh triangle given an Axis
        /// </summary>
        /// <param name="triangle"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static double GetMinCoordinate(this MeshTriangle triangle, Axis axis)
        {
            // The minimum over three vertices is taken as two pairwise comparisons, each with
            // tolerance 1e-9.
            if (axis == Axis.X)
                return DoubleUtils.Min(DoubleUtils.Min(triangle.get_Vertex(0).X, triangle.get_Vertex(1).X, 1e-9), triangle.get_Vertex(2).X, 1e-9);
            else if (axis == Axis.Y)
                return DoubleUtils.Min(DoubleUtils.Min(triangle.get_Vertex(0).Y, triangle.get_Vertex(1).Y, 1e-9), triangle.get_Vertex(2).Y, 1e-9);
            else if (axis == Axis.Z)
                return DoubleUtils.Min(DoubleUtils.Min(triangle.get_Vertex(0).Z, triangle.get_Vertex(1).Z, 1e-9), triangle.get_Vertex(2).Z, 1e-9);
            // An axis other than X, Y or Z gives 0 instead of failing.
            return 0d;
        }

        /// <summary>
        /// Find the maximum coordinate of the mesh triangle given an Axis
        /// </summary>
        /// <param name="triangle"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static double GetMaxCoordinate(this MeshTriangle triangle, Axis axis)
        {
            if (axis == Axis.X)
                return DoubleUtils.Max(DoubleUtils.Max(triangle.get_Vertex(0).X, triangle.get_Vertex(1).X, 1e-9), triangle.get_Vertex(2).X, 1e-9);
            else if (axis == Axis.Y)
                return DoubleUtils.Max(DoubleUtils.Max(triangle.get_Vertex(0).Y, triangle.get_Vertex(1).Y, 1e-9), triangle.get_Vertex(2).Y, 1e-9);
            else if (axis == Axis.Z)
                return DoubleUtils.Max(DoubleUtils.Max(triangle.get_Vertex(0).Z, triangle.get_Vertex(1).Z, 1e-9), triangle.get_Vertex(2).Z, 1e-9);
            // An axis other than X, Y or Z gives 0 instead of failing.
            return 0d;
        }
    }
}
