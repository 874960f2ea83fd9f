using System.Collections.Generic;
using System.Linq;

namespace REX.Common.Geometry
{
    /// <summary>
    /// A point or vector.
    /// </summary>
    public class REXxyz
    {
        public double x;
        public double y;
        public double z;

        public REXxyz()
        {
        }

        public REXxyz(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal double Dot(REXxyz other) => x * other.x + y * other.y + z * other.z;
    }

    /// <summary>
    /// A coordinate system: its origin and axes.
    /// </summary>
    public class TransformREXxyz
    {
        /// <summary>
        /// Each instance gets its own origin and axis objects. The defaults are the global system.
        /// </summary>
        public REXxyz Origin { get; set; } = new REXxyz();
        public REXxyz BasisX { get; set; } = new REXxyz(1, 0, 0);
        public REXxyz BasisY { get; set; } = new REXxyz(0, 1, 0);
        public REXxyz BasisZ { get; set; } = new REXxyz(0, 0, 1);
    }

    /// <summary>
    /// Moves points between the global system and a local one (with orthonormal axes).
    /// </summary>
    public static class REXGeometry
    {
        public static REXxyz TransformSinglePt2Local(REXxyz point, TransformREXxyz system)
        {
            var d = new REXxyz(point.x - system.Origin.x, point.y - system.Origin.y, point.z - system.Origin.z);
            // Projecting the offset onto each axis gives the local coordinates. This inverts
            // TransformSinglePt2Global only when the axes are orthonormal. For example, origin
            // (1,0,0) with the default axes maps (3,2,0) to (2,2,0).
            return new REXxyz(d.Dot(system.BasisX), d.Dot(system.BasisY), d.Dot(system.BasisZ));
        }

        public static REXxyz TransformSinglePt2Global(REXxyz point, TransformREXxyz system)
        {
            // The global point is the origin plus the local coordinates times each axis. The
            // default axes make this a plain shift by the origin.
            return new REXxyz(
                system.Origin.x + point.x * system.BasisX.x + point.y * system.BasisY.x + point.z * system.BasisZ.x,
                system.Origin.y + point.x * system.BasisX.y + point.y * system.BasisY.y + point.z * system.BasisZ.y,
                system.Origin.z + point.x * system.BasisX.z + point.y * system.BasisY.z + point.z * system.BasisZ.z);
        }

        public static List<REXxyz> TransformManyPt2Local(IEnumerable<REXxyz> points, TransformREXxyz system)
        {
            // ToList evaluates at once and keeps the input order.
            return points.Select(p => TransformSinglePt2Local(p, system)).ToList();
        }

        public static List<REXxyz> TransformManyPt2Global(IEnumerable<REXxyz> points, TransformREXxyz system)
        {
            return points.Select(p => TransformSinglePt2Global(p, system)).ToList();
        }
    }
}
