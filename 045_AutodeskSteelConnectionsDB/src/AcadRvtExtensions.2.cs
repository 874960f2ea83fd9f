/*
 * Converts AutoCAD points and vectors into Revit XYZ values by copying their X, Y and Z components
 * unchanged, with no unit conversion.
 */
using Autodesk.AutoCAD.Geometry;
using Revit_DB = Autodesk.Revit.DB;

namespace Autodesk.SteelConnectionsDB
{
    internal static class AcadRvtExtensions
    {
        internal static Revit_DB.XYZ ToXYZ(this Point3d pt)
        {
            Revit_DB.XYZ rvtXYZ = new Revit_DB.XYZ(pt.X, pt.Y, pt.Z);
            return rvtXYZ;
        }

        internal static Revit_DB.XYZ ToXYZ(this Vector3d vec)
        {
            Revit_DB.XYZ rvtXYZ = new Revit_DB.XYZ(vec.X, vec.Y, vec.Z);
            return rvtXYZ;
        }
    }
}
