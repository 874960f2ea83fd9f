/*
 * Converts AutoCAD points and vectors into Revit XYZ values by copying the X, Y and Z components
 * unchanged, with no unit or coordinate conversion.
 */
namespace Autodesk.SteelConnectionsDB
{
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Revit.DB;

    internal static class AcadRvtExtensions
    {
        internal static XYZ ToXYZ(this Point3d pt)
        {
            XYZ rvtPoint = new XYZ(pt.X, pt.Y, pt.Z);
            return rvtPoint;
        }

        internal static XYZ ToXYZ(this Vector3d vec)
        {
            XYZ rvtVector = new XYZ(vec.X, vec.Y, vec.Z);
            return rvtVector;
        }
    }
}
