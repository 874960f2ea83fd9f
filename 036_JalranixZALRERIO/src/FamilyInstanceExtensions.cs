using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Precast helpers on family instances: the mounting parts' side and element type parameters,
    /// their extents in another coordinate system, their lines and their main component.
    /// </summary>
    public static class FamilyInstanceExtensions
    {
        /// <summary>
        /// Writes on which side of its host wall the instance sits (0 interior, 1 exterior: the side
        /// the wall's orientation points to) into the mounting part side parameter. Gives true when
        /// the value changed; an instance without a wall host is left as it is.
        /// </summary>
        public static bool setMountingPartSide(this FamilyInstance instance)
        {
            Wall wall = instance?.Host as Wall;
            if (wall == null)
                return false;
            XYZ location = (instance.Location as LocationPoint)?.Point ?? instance.Point;
            XYZ wallPoint = (wall.Location as LocationCurve)?.Curve.GetEndPoint(0) ?? wall.Start;
            int side = (location - wallPoint).DotProduct(wall.Orientation) > 0.0 ? 1 : 0;
            if (instance.getParameter_Int(ItGlobals.MOUNTINGPARTSIDEPARAM, -1) == side)
                return false;
            instance.setParameter_Int(ItGlobals.MOUNTINGPARTSIDEPARAM, side);
            return true;
        }

        /// <summary>Writes the precast element type into the instance's parameter.</summary>
        public static void setPrecastElementType(this FamilyInstance instance, PrecastElementType type)
        {
            instance.setParameter_Int(ItGlobals.PRECASTELEMENTTYPE, (int)type);
        }

        /// <summary>
        /// The bounding box of the instance with its corners carried by matrix into another
        /// coordinate system (for example a wall's, by its ecsInverse).
        /// </summary>
        public static BoundingBoxXYZ getExtentsIn(this FamilyInstance instance, ItGeMatrix3d matrix)
        {
            BoundingBoxXYZ box = instance.get_BoundingBox(null);
            if (box == null)
                return null;
            var corners = new List<ItGePoint3d>();
            foreach (double x in new[] { box.Min.X, box.Max.X })
                foreach (double y in new[] { box.Min.Y, box.Max.Y })
                    foreach (double z in new[] { box.Min.Z, box.Max.Z })
                        corners.Add(new ItGePoint3d(x, y, z).transformBy(matrix));
            return new BoundingBoxXYZ
            {
                Min = new XYZ(corners.Min(p => p.x), corners.Min(p => p.y), corners.Min(p => p.z)),
                Max = new XYZ(corners.Max(p => p.x), corners.Max(p => p.y), corners.Max(p => p.z))
            };
        }

        /// <summary>
        /// The lines of the instance's geometry, each with the matrix from its geometry to the
        /// model: the symbol's lines with the instance transform when bSymbolGeometry is set, else
        /// the lines in model coordinates with the identity.
        /// </summary>
        public static List<Tuple<Line, ItGeMatrix3d>> getLines(this FamilyInstance instance, bool bSymbolGeometry, Options options)
        {
            var result = new List<Tuple<Line, ItGeMatrix3d>>();
            GeometryElement geometry = instance.get_Geometry(options);
            if (geometry == null)
                return result;
            foreach (GeometryObject obj in geometry)
            {
                if (obj is Line line)
                    result.Add(Tuple.Create(line, ItGeMatrix3d.kIdentity));
                else if (obj is GeometryInstance geomInstance)
                {
                    if (bSymbolGeometry)
                    {
                        ItGeMatrix3d mat = geomInstance.Transform.asMatrix();
                        result.AddRange(geomInstance.GetSymbolGeometry().OfType<Line>().Select(l => Tuple.Create(l, mat)));
                    }
                    else
                        result.AddRange(geomInstance.GetInstanceGeometry().OfType<Line>().Select(l => Tuple.Create(l, ItGeMatrix3d.kIdentity)));
                }
            }
            return result;
        }

        /// <summary>The instance's coordinate system: from its local coordinates to the model.</summary>
        public static ItGeMatrix3d ecs(this FamilyInstance instance)
        {
            return instance.GetTransform().asMatrix();
        }

        public static ItGeMatrix3d ecsInverse(this FamilyInstance instance)
        {
            return instance.ecs().inverse();
        }

        /// <summary>
        /// The extents of the instance's solids in its own coordinate system; null when it has no
        /// solid.
        /// </summary>
        public static ItGeBoundBlock3d getLocalExtents(this FamilyInstance instance)
        {
            ItGeBoundBlock3d extents = null;
            foreach (ItSolid solid in ItSolid.getSolidListFromFamilyInstance(instance, instance.ecs()))
            {
                ItGeBoundBlock3d box = solid.getLocalExtents();
                if (box == null)
                    continue;
                extents = extents == null ? new ItGeBoundBlock3d(box) : extents.extend(box);
            }
            return extents;
        }

        /// <summary>The local extents by coordinate; false (all 0) when the instance has no solid.</summary>
        public static bool getLocalExtents(this FamilyInstance instance, out double xMin, out double xMax,
                                           out double yMin, out double yMax, out double zMin, out double zMax)
        {
            ItGeBoundBlock3d extents = instance.getLocalExtents();
            xMin = xMax = yMin = yMax = zMin = zMax = 0.0;
            if (extents == null)
                return false;
            xMin = extents.minPoint.x; xMax = extents.maxPoint.x;
            yMin = extents.minPoint.y; yMax = extents.maxPoint.y;
            zMin = extents.minPoint.z; zMax = extents.maxPoint.z;
            return true;
        }

        /// <summary>The outermost instance the (nested) instance belongs to; itself when not nested.</summary>
        public static FamilyInstance getMainComponent(this FamilyInstance instance)
        {
            FamilyInstance main = instance;
            while (main?.SuperComponent is FamilyInstance super)
                main = super;
            return main;
        }

        /// <summary>How the family is hosted, from its hosting behaviour parameter.</summary>
        public static FamilyHostingBehavior getHostingBehavior(this Family family)
        {
            Parameter parameter = family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
            return parameter != null && parameter.HasValue ? (FamilyHostingBehavior)parameter.AsInteger() : FamilyHostingBehavior.None;
        }
    }
}
