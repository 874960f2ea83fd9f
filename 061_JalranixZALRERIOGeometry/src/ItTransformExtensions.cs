/*
 * Converts between Revit Transform and the ItGeMatrix3d/ItGeMatrix2d types, and fills a
 * Transform's basis and origin from given vectors. asMatrix and asMatrix2d copy the origin and
 * three basis vectors into an ItGeMatrix3d with setCoordSystem. The asTransform methods read them
 * back with getCoordSystem.
 */
using Autodesk.Revit.DB;
using System;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItTransformExtensions
    {
        //-------------------------------------------------------------------------------------------------
        // constructors
        //-------------------------------------------------------------------------------------------------

        public static void setEcs(this Transform transform, XYZ dirX, XYZ dirY, XYZ dirZ, XYZ origin)
        {
            // The vectors are assigned as given; this method does no normalization or
            // orthogonality check of its own.
            transform.BasisX = dirX;
            transform.BasisY = dirY;
            transform.BasisZ = dirZ;
            transform.Origin = origin;
        }

        public static void setEcs(this Transform transform, XYZ normal, XYZ origin)
        {
            // The in-plane X and Y axes come from the Revit plane built on normal, and normal
            // itself becomes BasisZ.
            Plane p = Plane.CreateByNormalAndOrigin(normal, origin);
            XYZ dirX = p.XVec;
            XYZ dirY = p.YVec;
            setEcs(transform, dirX, dirY, normal, origin);
        }

        //-------------------------------------------------------------------------------------------------
        // member functions
        //-------------------------------------------------------------------------------------------------

        public static ItGeMatrix3d asMatrix(this Transform _this)
        {
            ItGeMatrix3d mat = new ItGeMatrix3d();
            // setCoordSystem returns the matrix, so its result is kept.
            mat = mat.setCoordSystem(_this.Origin.asPoint(), _this.BasisX.asVector(), _this.BasisY.asVector(), _this.BasisZ.asVector());
            return mat;
        }
        public static ItGeMatrix2d asMatrix2d(this Transform _this, ItGeVector3d normal, double elevation)
        {
            ItGeMatrix3d mat = new ItGeMatrix3d();
            mat = mat.setCoordSystem(_this.Origin.asPoint(), _this.BasisX.asVector(), _this.BasisY.asVector(), _this.BasisZ.asVector());
            // The 3D frame is built as in asMatrix and then reduced with convertToLocal using
            // normal and elevation.
            return mat.convertToLocal(normal, elevation);
        }

        [Obsolete("probably not usefull")]
        public static Transform asTransform(this ItGeMatrix2d _this)
        {
            ItGePoint2d origin;
            ItGeVector2d localX;
            ItGeVector2d localY;
            _this.getCoordSystem(out origin, out localX, out localY);

            // The 2D origin and axes are lifted onto z = 0 with BasisZ as global Z, so any
            // elevation is not restored.
            XYZ bv0_xyz = new XYZ(origin.x, origin.y, 0);

            XYZ bv1_xyz = new XYZ(localX.x, localX.y, 0);
            XYZ bv2_xyz = new XYZ(localY.x, localY.y, 0);

            Transform t = new Transform(Transform.Identity);
            t.BasisX = bv1_xyz;
            t.BasisY = bv2_xyz;
            t.BasisZ = XYZ.BasisZ;
            t.Origin = bv0_xyz;

            return t;
        }
        public static Transform asTransform(this ItGeMatrix3d _this)
        {
            ItGePoint3d origin;
            ItGeVector3d localX;
            ItGeVector3d localY;
            ItGeVector3d localZ;
            // Copies origin and axes into a new Transform, the reverse of asMatrix.
            _this.getCoordSystem(out origin, out localX, out localY, out localZ);

            Transform t = new Transform(Transform.Identity);
            t.BasisX = localX.asXYZ();
            t.BasisY = localY.asXYZ();
            t.BasisZ = localZ.asXYZ();
            t.Origin = origin.asXYZ();
            return t;
        }
    }
}
