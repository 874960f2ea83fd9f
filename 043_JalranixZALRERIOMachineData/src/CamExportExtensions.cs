/*
 * Extension methods for exported CAM data: they move mounting-part contours and girder midlines in
 * place by a matrix, and merge their bounds into one axis-aligned box. They also shift a 2D
 * polyline onto another polyline's elevation and project an opening's solid to a contour. The
 * transform methods mutate the list items and return the same list, so a transform can be followed
 * directly by an extents query on the moved geometry.
 */
using Jalranix.ZALRERIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.MachineData;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    public static class CamExportExtensions
    {
        /// <summary>
        /// Each non-null contour is transformed in place and the same list is returned, not a copy;
        /// a null matrix falls back to identity, and a null list gives null.
        /// </summary>
        public static List<MountingPartData> transformBy(this List<MountingPartData> listMountParts, ItGeMatrix3d mat)
        {
            if (listMountParts == null)
                return null;

            mat = mat ?? ItGeMatrix3d.kIdentity;

            foreach (var mp in listMountParts)
            {
                if (mp.Contour != null)
                    mp.Contour.transformBy(mat);
            }
            return listMountParts;
        }

        public static bool extents(this List<MountingPartData> listMountParts, out ItGePoint3d ptMin, out ItGePoint3d ptMax)
        {
            ptMin = null;
            ptMax = null;
            // When none() reports no items, both out points stay null and the result is false.
            if (listMountParts.none())
                return false;

            foreach (var mp in listMountParts)
            {
                ItGePoint3d pt1, pt2;
                // Parts without a contour, or whose contour reports no extents, add nothing to the
                // box.
                if (mp.Contour != null && mp.Contour.extents(out pt1, out pt2))
                {
                    if (ptMin == null)
                        ptMin = new ItGePoint3d(pt1);
                    else
                    {
                        // Example: boxes (0,0,0)-(2,2,1) and (1,-1,0)-(3,1,4) merge to
                        // (0,-1,0)-(3,2,4).
                        ptMin.x = Math.Min(ptMin.x, pt1.x);
                        ptMin.y = Math.Min(ptMin.y, pt1.y);
                        ptMin.z = Math.Min(ptMin.z, pt1.z);
                    }

                    if (ptMax == null)
                        ptMax = new ItGePoint3d(pt2);
                    else
                    {
                        ptMax.x = Math.Max(ptMax.x, pt2.x);
                        ptMax.y = Math.Max(ptMax.y, pt2.y);
                        ptMax.z = Math.Max(ptMax.z, pt2.z);
                    }
                }
            }

            // True only if at least one contour supplied extents.
            return ptMin.isNotNull() && ptMax.isNotNull();
        }

        /// <summary>
        /// Same in-place, chainable pattern as the mounting-part overload, applied to each non-null
        /// midline.
        /// </summary>
        public static List<GirderData> transformBy(this List<GirderData> list, ItGeMatrix3d mat)
        {
            if (list.isNull())
                return null;

            mat = mat ?? ItGeMatrix3d.kIdentity;

            foreach (var gd in list)
            {
                if (!gd.midline.isNull())
                    gd.midline.transformBy(mat);
            }
            return list;
        }

        public static bool extents(this List<GirderData> list, out ItGePoint3d ptMin, out ItGePoint3d ptMax)
        {
            ptMin = null;
            ptMax = null;
            if (list.none())
                return false;

            foreach (var gd in list)
            {
                if (!gd.midline.isNull())
                {
                    // A midline whose bounding block is null is skipped like a missing one.
                    var bb = gd.midline.boundBlock();
                    if (bb != null)
                    {
                        var pt1 = bb.minPoint;
                        var pt2 = bb.maxPoint;

                        if (ptMin == null)
                            ptMin = new ItGePoint3d(pt1);
                        else
                        {
                            ptMin.x = Math.Min(ptMin.x, pt1.x);
                            ptMin.y = Math.Min(ptMin.y, pt1.y);
                            ptMin.z = Math.Min(ptMin.z, pt1.z);
                        }

                        if (ptMax == null)
                            ptMax = new ItGePoint3d(pt2);
                        else
                        {
                            ptMax.x = Math.Max(ptMax.x, pt2.x);
                            ptMax.y = Math.Max(ptMax.y, pt2.y);
                            ptMax.z = Math.Max(ptMax.z, pt2.z);
                        }
                    }
                }
            }

            return ptMin.isNotNull() && ptMax.isNotNull();
        }

        internal static void MovePolylineToBaseElevation(this ItGePolyline2d polyLineToMove, ItGePolyline2d basePolyline)
        {
            ItDebug.assert(basePolyline != null, "basePolyline can not be null");
            ItDebug.assert(polyLineToMove != null, "polyLineToMove can not be null");

            // The asserts only report; this guard is what keeps a null argument from reaching the
            // elevation math.
            if (basePolyline == null || polyLineToMove == null)
                return;

            // Example: base elevation 5 and moving elevation 2 give a delta of 3, so the polyline
            // moves 3 units along the base's unit normal.
            var deltaElevation = basePolyline.elevation - polyLineToMove.elevation;
            if (deltaElevation.Ne(0.0))
            {
                // The base normal is normalized so the move distance equals the elevation
                // difference exactly.
                var trans = basePolyline.normal.normal() * deltaElevation;
                var mx = ItGeMatrix3d.translation(trans);
                polyLineToMove.transformBy(mx);
            }
        }

        internal static List<ItGePoint3d> GetContourBy(this RevitElement<Opening> opening, ItGeVector3d viewDirection, RevitElement<Autodesk.Revit.DB.Part> part)
        {
            if (opening == null || part == null || viewDirection == null)
                return null;

            // The opening's solid is taken from the given part; a missing or zero-volume solid
            // means no contour and null is returned.
            var openingSolid = opening?.To<Autodesk.Revit.DB.Element>()?.getSolidFromPart(part);
            if (openingSolid == null || openingSolid.Volume.Eq(0.0))
                return null;

            // The solid's contour along viewDirection is turned into a new list of ItGePoint3d.
            var contour = openingSolid.getContour(viewDirection).Select(p => new ItGePoint3d(p)).ToList();

            return contour;
        }
    }
}
