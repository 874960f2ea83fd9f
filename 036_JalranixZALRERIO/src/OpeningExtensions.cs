using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Extension class for working with opening elements
    /// </summary>
    public static class OpeningExtensions
    {
        /// <summary>
        /// Get all 4 corner points in Revit (XYZ) of the given opening
        /// If the opening has an round shape (like API directs), 4 Points will be returned that describe the extends.
        /// </summary>
        /// <param name="open">Revit opening element</param>
        /// <returns>point list with all corner points</returns>
        public static List<ItGePoint3d> getBoundaryPoints(this Opening open)
        {
            // Null input gives null, not an empty list; callers checking Count must handle null
            // first.
            if (open == null)
                return null;

            List<ItGePoint3d> boundaryPoints = new List<ItGePoint3d>();

            // a rectangular format is required from our Revit API
            if (open.IsRectBoundary) {
                // BoundaryRect holds two opposite corners; the first is taken as min and the last
                // as max.
                IList<XYZ> boundaryRect = open.BoundaryRect;
                XYZ min = new XYZ();
                XYZ max = new XYZ();
                bool bIsFirst = true;
                foreach (XYZ pt in boundaryRect) {
                    if (bIsFirst) {
                        bIsFirst = false;
                        min = pt;
                    } else
                        max = pt;
                }
                // The four points go min, min raised to max Z, max, max lowered to min Z, which
                // fits a vertical rectangle such as a wall opening where X and Y change together.
                boundaryPoints.Add(min.asPoint());
                ItGePoint3d pt1 = new ItGePoint3d(min.X, min.Y, max.Z);
                boundaryPoints.Add(pt1);
                boundaryPoints.Add(max.asPoint());
                ItGePoint3d pt2 = new ItGePoint3d(max.X, max.Y, min.Z);
                boundaryPoints.Add(pt2);
            } else {
                // other points as 4 corner points, tess vertices and order them in a point list (3.dll format)
                foreach (var tempBoundCurve in open.BoundaryCurves) {
                    // Curved edges are tessellated, so the list holds all tessellated points, not
                    // only four corners.
                    IList<XYZ> ptsFromCurves = tempBoundCurve.Tessellate();
                    foreach (var xyz in ptsFromCurves) {
                        ItGePoint3d pt = xyz.asPoint();
                        // Contains compares points with the ItGePoint3d equality rules, so shared
                        // curve endpoints are dropped.
                        if (!boundaryPoints.Contains(pt))
                            boundaryPoints.Add(pt);
                    }
                }
            }
            return boundaryPoints;
        }

        /// <summary>
        /// Get all 4 corner points in Revit (XYZ) of the given opening
        /// If the opening has an round shape (like API directs), 4 Points will be returned that describe the extends.
        /// </summary>
        /// <param name="open">Revit opening element</param>
        /// <returns>point list with all corner points</returns>
        public static List<XYZ> getBoundaryPts(this Opening open)
        {
            // Unlike getBoundaryPoints, a null opening throws here instead of returning null.
            List<XYZ> boundaryPoints = new List<XYZ>();

            // a rectangular format is required from our Revit API
            if (open.IsRectBoundary) {
                IList<XYZ> boundaryRect = open.BoundaryRect;
                XYZ min = new XYZ();
                XYZ max = new XYZ();
                bool bIsFirst = true;
                foreach (XYZ pt in boundaryRect) {
                    if (bIsFirst) {
                        bIsFirst = false;
                        min = pt;
                    } else
                        max = pt;
                }
                // Same corner order as getBoundaryPoints, but as Revit XYZ points.
                boundaryPoints.Add(min);
                XYZ pt1 = new XYZ(min.X, min.Y, max.Z);
                boundaryPoints.Add(pt1);
                boundaryPoints.Add(max);
                XYZ pt2 = new XYZ(max.X, max.Y, min.Z);
                boundaryPoints.Add(pt2);
            } else {
                // other points as 4 corner points, tess vertices and order them in a point list (3.dll format)
                foreach (var tempBoundCurve in open.BoundaryCurves) {
                    IList<XYZ> ptsFromCurves = tempBoundCurve.Tessellate();
                    foreach (var pt in ptsFromCurves) {
                        // XYZ does not override value equality, so this Contains compares by
                        // reference and shared endpoints from adjacent curves may remain as
                        // duplicates.
                        if (!boundaryPoints.Contains(pt))
                            boundaryPoints.Add(pt);
                    }
                }
            }
            return boundaryPoints;
        }


        /// <summary>
        /// Get the extends of an open in the coordinate system of the open
        /// </summary>
        /// <param name="open">Revit open object</param>
        /// <param name="dMinX">return parameter, maximum X value</param>
        /// <param name="dMaxX">return parameter, maximum X value</param>
        /// <param name="dMinY">return parameter, maximum Y value</param>
        /// <param name="dMaxY">return parameter, maximum Y value</param>
        /// <param name="dMinZ">return parameter, maximum Z value</param>
        /// <param name="dMaxZ">return parameter, maximum Z value</param>
        /// <returns>true, if the extends could be computed</returns>
        public static bool getLocalExtents(this Autodesk.Revit.DB.Opening open, ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY, ref double dMinZ, ref double dMaxZ)
        {
            // Every out value is zeroed first, so a false result always leaves zeros behind.
            dMinX = 0;
            dMaxX = 0;
            dMinY = 0;
            dMaxY = 0;
            dMinZ = 0;
            dMaxZ = 0;

            if (open == null)
                return false;
            // get the geometry of the opening
            List<ItGePoint3d> boundaryPointsOpening = open.getBoundaryPoints();
            // At least two points are needed to span an extent.
            if (boundaryPointsOpening.Count < 2)
                return false;
            // open in a wall
            Wall wall = open.Host as Wall;
            if (wall != null) {
                // The wall's local extents supply only the thickness (Y); the opening's own size
                // supplies X and Z.
                ItGeBoundBlock3d wallExtends = wall.getLocalExtents(false);
                if (wallExtends.isNull())
                    return false;

                ItGeMatrix3d ecsInverse = wall.ecsInverse(false);
                if (ecsInverse.isNull())
                    return false;
                // Points move into the wall's local system, where X runs along the wall and Z is
                // height.
                boundaryPointsOpening.transformBy(ecsInverse);

                BoundingBoxXYZ extendsOpen = boundaryPointsOpening.getExtents();
                if (extendsOpen.isNull())
                    return false;

                // X is centred on zero: an opening 1.2 wide gives -0.6 to 0.6.
                dMinX = -(extendsOpen.Max.X - extendsOpen.Min.X) / 2;
                dMaxX = (extendsOpen.Max.X - extendsOpen.Min.X) / 2;
                // Y spans the full wall thickness, centred on zero, so the opening always cuts
                // through the wall.
                dMinY = -(wallExtends.maxPoint.y - wallExtends.minPoint.y) / 2;
                dMaxY = (wallExtends.maxPoint.y - wallExtends.minPoint.y) / 2;
                // Z starts at 0 at the opening's lowest point and goes up to its height.
                dMinZ = 0;
                dMaxZ = extendsOpen.Max.Z - extendsOpen.Min.Z;
            } else {
                Floor floor = open.Host as Floor;
                // Only wall and floor hosts are supported; any other host returns false.
                if (floor == null)
                    return false;

                ItGeBoundBlock3d floorExtends = floor.getLocalExtents(false);
                if (floorExtends.isNull())
                    return false;

                ItGeMatrix3d ecsInverse = floor.ecsInverse(false);
                if (ecsInverse.isNull())
                    return false;

                // Points move into the floor's local system, where Z is slab thickness.
                boundaryPointsOpening.transformBy(ecsInverse);

                BoundingBoxXYZ extendsOpen = boundaryPointsOpening.getExtents();
                if (extendsOpen.isNull())
                    return false;

                dMinX = -(extendsOpen.Max.X - extendsOpen.Min.X) / 2;
                dMaxX = (extendsOpen.Max.X - extendsOpen.Min.X) / 2;
                dMinZ = 0;
                // In a floor the depth is the full slab thickness, and X and Y come from the
                // opening outline, both centred on zero.
                dMaxZ = floorExtends.maxPoint.z - floorExtends.minPoint.z;
                dMinY = -(extendsOpen.Max.Y - extendsOpen.Min.Y) / 2;
                dMaxY = (extendsOpen.Max.Y - extendsOpen.Min.Y) / 2;
            }
            return true;
        }

        /// <summary>
        /// Get a block in local coordinates (inserted by the host element)
        /// </summary>
        /// <param name="open">Revit opening element</param>
        /// <returns>maximum and minimum values of X, Y and Z in a block</returns>
        public static ItGeBoundBlock3d getLocalExtents(this Opening open)
        {
            if (open == null)
                return null;

            double dMinX = 0;
            double dMaxX = 0;
            double dMinY = 0;
            double dMaxY = 0;
            double dMinZ = 0;
            double dMaxZ = 0;
            // The boolean result is ignored; on failure all values stay zero and a zero-sized
            // block is returned instead of null.
            open.getLocalExtents(ref dMinX, ref dMaxX, ref dMinY, ref dMaxY, ref dMinZ, ref dMaxZ);
            ItGeBoundBlock3d openingExtends = new ItGeBoundBlock3d(dMinX, dMaxX, dMinY, dMaxY, dMinZ, dMaxZ);
            return openingExtends;
        }

        /// <summary>
        /// Get the transform of a path of a wall with startpoint (0, 0, 0) to a path from the given wall
        /// where the wall is just inside the upper half range of x-axis
        /// </summary>
        /// <param name="open">the opening inside the wall</param>
        /// <returns>transform of view inside the (raising) wall inside the range of x-axis</returns>
        public static Transform getTransformWorldToEntity(this Opening open)
        {
            Transform transform = Transform.Identity;
            // A null opening throws here because getBoundaryPts has no null check.
            List<XYZ> boundaryPointsOpening = open.getBoundaryPts();
            if (boundaryPointsOpening.Count < 2)
                return Transform.Identity;

            // open in a wall
            Wall wall = open.Host as Wall;
            // wall isn't raised
            if (wall == null)
                return Transform.Identity;
            // get the ecs inverse from the wall, because we know that the wall has the x-axis as base line in x-direction
            Transform ecsInv = wall.ecsInverse(false).asTransform();
            // The round trip through the wall's local system makes the extents axis-aligned to the
            // wall before the corners are mapped back to world.
            List<XYZ> lstPtsWall = boundaryPointsOpening.transformBy(ecsInv);
            BoundingBoxXYZ exts = lstPtsWall.getExtents();
            LocationCurve wallLocation = wall.Location as LocationCurve;
            if (wallLocation == null)
                return Transform.Identity;

            // Min and max are taken back to world coordinates so the midpoint lies on the opening
            // in model space.
            XYZ min = ecsInv.Inverse.OfPoint(exts.Min);
            XYZ max = ecsInv.Inverse.OfPoint(exts.Max);
            // The origin is the horizontal centre of the opening at its bottom edge, matching the
            // Z range starting at 0 in getLocalExtents.
            XYZ mid = new XYZ((min.X + max.X) / 2, (min.Y + max.Y) / 2, min.Z);

            XYZ wallStart = wallLocation.Curve.GetEndPoint(0);
            XYZ wallEnd = wallLocation.Curve.GetEndPoint(1);
            UV vec = new UV(wallEnd.X - wallStart.X, wallEnd.Y - wallStart.Y);
            // AngleTo is unsigned, between 0 and pi, so walls pointing toward negative Y get the
            // same angle as their mirror image about X.
            double angleToX = UV.BasisU.AngleTo(vec);

            XYZ normalZ = new XYZ(0.0, 0.0, 1.0);
            Transform rotation = ItGeMatrix3d.rotation(-angleToX, normalZ.asVector(), ItGePoint3d.kOrigin).asTransform();
            Transform translation = ItGeMatrix3d.translation(-mid.asVector()).asTransform();
            // Translation is applied first, then rotation, so the opening's bottom centre moves to
            // the origin before the wall direction is turned onto X.
            transform = rotation * translation;
            return transform;
        }

        /// <summary>
        /// Get the transform inverse of the path of a wall with startpoint (0, 0, 0) to a path from the given wall
        /// where the wall is just inside the upper half range of x-axis
        /// </summary>
        /// <param name="open">the opening inside the wall</param>
        /// <returns>transform inverse of view inside the (raising) wall inside the range of x-axis</returns>
        public static ItGeMatrix3d getEcsInverse(this Opening open)
        {
            if (open == null)
                return null;
            // Same result as matWcsToEcs; it maps world points into the opening's local system.
            return open.getTransformWorldToEntity().asMatrix();
        }

        /// <summary>
        /// The same as <seealso cref="getEcsInverse(Opening)"/>
        /// </summary>
        /// <param name="open" cref="Opening"></param>
        /// <returns cref="ItGeMatrix3d"></returns>
        public static ItGeMatrix3d matWcsToEcs(this Opening open)
        {
            if (open == null)
                return null;
            // Identical to getEcsInverse and kept as a second name.
            return open.getTransformWorldToEntity().asMatrix();
        }

        /// <summary>
        /// Get the transform of a path of a wall with startpoint (0, 0, 0) to a path from the given wall
        /// where the wall is just inside the upper half range of x-axis
        /// </summary>
        /// <param name="open">the opening inside the wall</param>
        /// <returns>transform of view inside the (raising) wall inside the range of x-axis</returns>
        public static Transform getTransformEntityToWorld(this Opening open)
        {
            if (open == null)
                return null;
            // Inverts the world-to-entity transform, so it maps local opening points back to
            // world.
            return open.getTransformWorldToEntity().Inverse;
        }

        /// <summary>
        /// Get the transform of a path of a wall with startpoint (0, 0, 0) to a path from the given wall
        /// where the wall is just inside the upper half range of x-axis
        /// </summary>
        /// <param name="open">the opening inside the wall</param>
        /// <returns>transform of view inside the (raising) wall inside the range of x-axis</returns>
        public static ItGeMatrix3d getEcs(this Opening open)
        {
            if (open == null)
                return null;
            // Same as matEcsToWcs, returned as a matrix instead of a Transform.
            return open.getTransformWorldToEntity().Inverse.asMatrix();
        }

        /// <summary>
        /// The same as <seealso cref="getEcs(Autodesk.Revit.DB.Opening)"/>
        /// </summary>
        /// <param name="open" cref="Opening"></param>
        /// <returns cref="ItGeMatrix3d"></returns>
        public static ItGeMatrix3d matEcsToWcs(this Opening open)
        {
            if (open == null)
                return null;
            // Identical to getEcs and kept as a second name.
            return open.getTransformWorldToEntity().Inverse.asMatrix();
        }
    }
}
