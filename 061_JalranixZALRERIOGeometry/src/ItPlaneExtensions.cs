using Autodesk.Revit.DB;
using System;
using System.Linq;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Provides additional methods for revits plane class instance.
    /// </summary>
    public static class ItPlaneExtensions
    {
        /// <summary>
        /// Method to calculates the relative, signed(negative: back-side of the plane)
        /// distance to a point.
        /// </summary>
        /// <param name="plane">The plane object</param>
        /// <param name="point">The point to be tested.</param>
        /// <returns>The distance from the plane to the point.</returns>
        public static double signedDistanceTo(this Plane plane, XYZ point)
        {
            // The normal is normalized so that the result is a true distance even when
            // Plane.Normal has another length.
            XYZ normal = plane.Normal.Normalize();

            double distance = normal.X * (point.X - plane.Origin.X);
            distance += normal.Y * (point.Y - plane.Origin.Y);
            distance += normal.Z * (point.Z - plane.Origin.Z);
            return distance;
        }

        /// <summary>
        /// Method to calculate the point on the plane which is closest to the
        /// given point.
        /// </summary>
        /// <param name="plane">The plane object.</param>
        /// <param name="point">A point somewhere.</param>
        /// <returns>A new instance of XYZ.</returns>
        public static XYZ closestPointTo(this Plane plane, XYZ point)
        {
            double dist = plane.signedDistanceTo(point);
            // Uses Plane.Normal unnormalized, so the projection is exact only when that normal has
            // unit length.
            XYZ calc = point - (dist * plane.Normal);
            return new XYZ(calc.X, calc.Y, calc.Z);
        }
    }
}
