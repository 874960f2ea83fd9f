/*
 * Extension methods over Revit solids. They compute bounding extents from tessellated edge points,
 * collect the edge loops of planar faces that face against a view direction, and build box or
 * polyline extrusions. They also clip a solid by intersecting it with such an extrusion, and run
 * Revit boolean intersect, difference and union. The extent overloads without a transform pass the
 * identity to the transform overloads, and the BoundingBoxXYZ variants wrap those. The clip
 * methods build their cutter with createBox or createExtrusion and hand it to intersect, which
 * retries with swapped operands when Revit throws and returns null if both orders fail.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItSolidExtensions
    {
        /// <summary>
        /// True only when the solid is non-null, its Volume passes Ne(0.0) and it has at least one
        /// face; &amp;&amp; stops at the first failing test, so a null solid never reaches Volume.
        /// </summary>
        public static bool isValid(this Autodesk.Revit.DB.Solid solid)
        {
            return solid != null && solid.Volume.Ne(0.0) && solid.Faces != null && solid.Faces.Size > 0;
        }

        /// <summary>
        /// Uses the identity transform, so the extents are in the solid's own coordinates.
        /// </summary>
        public static bool getExtents(this Autodesk.Revit.DB.Solid solid, ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY, ref double dMinZ, ref double dMaxZ)
        {
            Transform t = Transform.Identity;
            return getExtents(solid, t, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY, ref dMinZ, ref dMaxZ);
        }

        public static bool getExtents(this IList<Solid> solids, ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY, ref double dMinZ, ref double dMaxZ)
        {
            Transform t = Transform.Identity;
            return getExtents(solids, t, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY, ref dMinZ, ref dMaxZ);
        }

        /// <summary>
        /// Extents are taken only from the points of each edge's tessellation after mapping them
        /// through transform, not from face interiors. The outputs are reset to 0 first, so a solid
        /// with no edges leaves all six at zero. Unlike the list overload, this one does not check
        /// Edges for null.
        /// </summary>
        public static bool getExtents(this Autodesk.Revit.DB.Solid solid, Transform transform,
            ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY, ref double dMinZ, ref double dMaxZ)
        {
            dMinX = 0.0;
            dMaxX = 0.0;
            dMinY = 0.0;
            dMaxY = 0.0;
            dMinZ = 0.0;
            dMaxZ = 0.0;

            bool bFirst = true;
            foreach (Edge edge in solid.Edges)
            {
                foreach (var pt in edge.Tessellate())
                {
                    var ptT = transform.OfPoint(pt);
                    // The first point seeds all six values; every later point only widens them.
                    // Example: the points (1,2,0) then (-1,5,3) give X -1..1, Y 2..5 and Z 0..3.
                    if (bFirst)
                    {
                        bFirst = false;

                        dMinX = ptT.X;
                        dMaxX = ptT.X;
                        dMinY = ptT.Y;
                        dMaxY = ptT.Y;
                        dMinZ = ptT.Z;
                        dMaxZ = ptT.Z;
                    }
                    else
                    {
                        dMinX = Math.Min(dMinX, ptT.X);
                        dMaxX = Math.Max(dMaxX, ptT.X);
                        dMinY = Math.Min(dMinY, ptT.Y);
                        dMaxY = Math.Max(dMaxY, ptT.Y);
                        dMinZ = Math.Min(dMinZ, ptT.Z);
                        dMaxZ = Math.Max(dMaxZ, ptT.Z);
                    }
                }
            }

            // True only if at least one point was visited.
            return !bFirst;
        }

        /// <summary>
        /// Builds one box over every solid in the list. A solid with null or empty Edges or Faces
        /// is skipped rather than failing, and the first point of any solid seeds the shared box.
        /// </summary>
        public static bool getExtents(this IList<Solid> solids, Transform transform,
            ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY, ref double dMinZ, ref double dMaxZ)
        {
            dMinX = 0.0;
            dMaxX = 0.0;
            dMinY = 0.0;
            dMaxY = 0.0;
            dMinZ = 0.0;
            dMaxZ = 0.0;

            bool bFirst = true;
            foreach (var solid in solids)
            {
                if (solid.Edges != null && solid.Edges.Size > 0  && solid.Faces != null && solid.Faces.Size > 0)
                {
                    foreach (Edge edge in solid.Edges)
                    {
                        foreach (var pt in edge.Tessellate())
                        {
                            var ptT = transform.OfPoint(pt);
                            if (bFirst)
                            {
                                bFirst = false;

                                dMinX = ptT.X;
                                dMaxX = ptT.X;
                                dMinY = ptT.Y;
                                dMaxY = ptT.Y;
                                dMinZ = ptT.Z;
                                dMaxZ = ptT.Z;
                            }
                            else
                            {
                                dMinX = Math.Min(dMinX, ptT.X);
                                dMaxX = Math.Max(dMaxX, ptT.X);
                                dMinY = Math.Min(dMinY, ptT.Y);
                                dMaxY = Math.Max(dMaxY, ptT.Y);
                                dMinZ = Math.Min(dMinZ, ptT.Z);
                                dMaxZ = Math.Max(dMaxZ, ptT.Z);
                            }
                        }
                    }
                }
            }

            return !bFirst;
        }

        /// <summary>
        /// The boolean result is ignored, so a solid without edges yields a box with Min and Max
        /// both at the origin.
        /// </summary>
        public static BoundingBoxXYZ getExtents(this Autodesk.Revit.DB.Solid solid)
        {
            BoundingBoxXYZ bbxyz = new BoundingBoxXYZ();

            double dMinX = 0.0, dMaxX = 0.0, dMinY = 0.0, dMaxY = 0.0, dMinZ = 0.0, dMaxZ = 0.0;
            getExtents(solid, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY, ref dMinZ, ref dMaxZ);

            bbxyz.Min = new XYZ(dMinX, dMinY, dMinZ);
            bbxyz.Max = new XYZ(dMaxX, dMaxY, dMaxZ);

            return bbxyz;
        }

        /// <summary>
        /// Min and Max are in the space that transform maps into. Setting the box Transform to the
        /// inverse maps those box coordinates back to the solid's coordinates.
        /// </summary>
        public static BoundingBoxXYZ getExtents(this Autodesk.Revit.DB.Solid solid, Transform transform)
        {
            BoundingBoxXYZ bbxyz = new BoundingBoxXYZ();

            double dMinX = 0.0, dMaxX = 0.0, dMinY = 0.0, dMaxY = 0.0, dMinZ = 0.0, dMaxZ = 0.0;
            getExtents(solid, transform, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY, ref dMinZ, ref dMaxZ);

            bbxyz.Min = new XYZ(dMinX, dMinY, dMinZ);
            bbxyz.Max = new XYZ(dMaxX, dMaxY, dMaxZ);

            bbxyz.Transform = transform.Inverse;

            return bbxyz;
        }

        /// <summary>
        /// Each edge is tessellated and sent to DrawPoly as its own polyline, giving one call per
        /// edge.
        /// </summary>
        public static void draw(this Autodesk.Revit.DB.Solid solid, Autodesk.Revit.DB.Document doc)
        {
            ItCreator creator = new ItCreator(doc);
            foreach (Edge edge in solid.Edges)
            {
                List<XYZ> pts = new List<XYZ>(edge.Tessellate());
                creator.DrawPoly(pts, null);
            }
        }

        /// <summary>
        /// Clears the caller's list first. It then gathers every edge loop of each planar face
        /// whose normal dotted with viewDirection fails Ge(0.0), meaning the normal points against
        /// the view direction. Non-planar faces are ignored, and loops whose GetPointArray returns
        /// null are dropped. Returns true when at least one loop was gathered.
        /// </summary>
        public static bool getContours(this Autodesk.Revit.DB.Solid solid, XYZ viewDirection, ref List<List<XYZ>> contours)
        {

            contours.Clear();
            foreach (var face in solid.Faces.OfType<PlanarFace>())
            {
                XYZ fn = face.normal();
                double dirFaceNormal = face.normal().DotProduct(viewDirection);

                if (!dirFaceNormal.Ge(0.0))
                {
                    foreach (EdgeArray el in face.EdgeLoops)
                    {
                        var ctr = el.GetPointArray();
                        if (ctr != null)
                            contours.Add(ctr);
                    }
                }
            }

            return contours.Count > 0;
        }

        /// <summary>
        /// Picks the gathered loop with the largest area measured about -viewDirection and returns
        /// a copy of its points, or null when there is none. Example: loop areas 4, 9 and 2 select
        /// the second loop. Because Gt is strict, a tie keeps the earlier loop.
        /// </summary>
        public static List<XYZ> getContour(this Autodesk.Revit.DB.Solid solid, XYZ viewDirection)
        {
            var ctr = new List<XYZ>();

            List<List<XYZ>> contours = new List<List<XYZ>>();
            if (!getContours(solid, viewDirection, ref contours))
                return null;

            // Starting at -1 lets the first loop win even when its area is zero.
            double maxArea = -1.0;
            foreach (var c in contours)
            {
                double area = Jalranix.ZALRERIO.Geometry.XYZExtension.area(c, -viewDirection);
				if ((area).Gt(maxArea))
				{
					maxArea = area;
					ctr.Clear();
					ctr.AddRange(c);
				}
            }

            if (ctr.Count > 0)
                return ctr;
            return null;
        }

        /// <summary>
        /// Builds the rectangle at dMinZ in the order (minX,minY), (minX,maxY), (maxX,maxY),
        /// (maxX,minY), with a fourth line closing it back to the start, then extrudes it by dMaxZ
        /// - dMinZ. Example: X 0..2, Y 0..1, Z 0..3 gives a 2 by 1 base extruded 3. When
        /// matTransform is given, the corners and the extrusion direction are both transformed, but
        /// the height is passed unchanged.
        /// </summary>
        public static Solid createBox(Document doc, double dMinX, double dMaxX, double dMinY, double dMaxY, double dMinZ, double dMaxZ, ItGeMatrix3d matTransform = null)
        {
            ItGePoint3d gePt0 = new ItGePoint3d(dMinX, dMinY, dMinZ);
            ItGePoint3d gePt1 = new ItGePoint3d(dMinX, dMaxY, dMinZ);
            ItGePoint3d gePt2 = new ItGePoint3d(dMaxX, dMaxY, dMinZ);
            ItGePoint3d gePt3 = new ItGePoint3d(dMaxX, dMinY, dMinZ);

            if (matTransform != null)
            {
                gePt0.transformBy(matTransform);
                gePt1.transformBy(matTransform);
                gePt2.transformBy(matTransform);
                gePt3.transformBy(matTransform);
            }

            Line cl0 = Line.CreateBound(gePt0, gePt1);
            Line cl1 = Line.CreateBound(gePt1, gePt2);
            Line cl2 = Line.CreateBound(gePt2, gePt3);
            Line cl3 = Line.CreateBound(gePt3, gePt0);

            List<CurveLoop> curveLoops = new List<CurveLoop>();
            CurveLoop cl = new CurveLoop();
            cl.Append(cl0);
            cl.Append(cl1);
            cl.Append(cl2);
            cl.Append(cl3);
            curveLoops.Add(cl);

            // The extrusion runs along Z, or along the transformed Z when a matrix is given, so
            // the box stays aligned with the transformed base.
            ItGeVector3d geExtrusionDir = ItGeVector3d.kZAxis;
            if (matTransform != null)
            {
                geExtrusionDir.transformBy(matTransform);
            }

            double dHeight = (dMaxZ - dMinZ);

            Solid solid = Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, geExtrusionDir.asXYZ(), dHeight);

            return solid;
        }

        /// <summary>
        /// Joins consecutive profile points with lines and adds no closing segment, so the loop
        /// closes only if getPoints repeats the start point at the end. With fewer than two points
        /// the loop is empty and the method returns null. The extrusion runs along profile.normal
        /// by dHeight.
        /// </summary>
        public static Solid createExtrusion(Document doc, ItGePolyline2d profile, double dHeight)
        {
            if (profile == null)
            {
                return null;
            }

            List<ItGePoint3d> points;
            profile.getPoints(out points);

            List<CurveLoop> curveLoops = new List<CurveLoop>();
            CurveLoop cl = new CurveLoop();

            for (int i = 1; i < points.Count; i++)
            {
                Line cl0 = Line.CreateBound(points[i - 1], points[i]);
                cl.Append(cl0);
            }
            if (cl.Any())
            {
                curveLoops.Add(cl);
            }

            if (curveLoops.Any())
            {
                return Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, profile.normal.asXYZ(), dHeight);
            }

            return null;
        }

        /// <summary>
        /// Each polyline becomes its own curve loop, and polylines that produce no lines are
        /// skipped. The normal of the first polyline that yields a loop is used to extrude all
        /// loops. Returns null when no loop was built.
        /// </summary>
        public static Solid createExtrusion(Document doc, List<ItGePolyline2d> profile, double dHeight)
        {
            if (profile == null)
            {
                return null;
            }

            ItGeVector3d normal = null;

            List<CurveLoop> curveLoops = new List<CurveLoop>();

            for(int n=0;n< profile.Count;++n)
            {
                List<ItGePoint3d> points;
                profile[n].getPoints(out points);

                CurveLoop cl = new CurveLoop();

                for (int i = 1; i < points.Count; i++)
                {
                    Line cl0 = Line.CreateBound(points[i - 1], points[i]);
                    cl.Append(cl0);
                }
                if (cl.Any())
                {
                    curveLoops.Add(cl);
                    if (normal == null)
                        normal = profile[n].normal;
                }
            }

            if (curveLoops.Any())
            {
                return Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, normal.asXYZ(), dHeight);
            }

            return null;
        }

        /// <summary>
        /// The cutting box spans the given X range and the Z range of localExtents. Its Y range is
        /// the local Y range widened by 1.0 on each side; for example, local Y 0..4 gives a box Y
        /// of -1..5. The box is placed with matEcsToWcs and then intersected with the solid.
        /// Returns null if the box or the intersection is null.
        /// </summary>
        public static Solid clip(this Autodesk.Revit.DB.Solid solid, Document doc, double dMinX, double dMaxX, ItGeBoundBlock3d localExtents, ItGeMatrix3d matEcsToWcs)
        {
            Solid extrusion = createBox(doc, dMinX, dMaxX, localExtents.minPoint.y - 1.0, localExtents.maxPoint.y + 1.0, localExtents.minPoint.z, localExtents.maxPoint.z, matEcsToWcs);

            if (extrusion == null)
            {
                return null;
            }

            Solid intersection = intersect(solid, extrusion);

            return intersection;
        }

        /// <summary>
        /// Extrudes the profile by dHeight and intersects it with the solid; a null extrusion or
        /// intersection gives null.
        /// </summary>
        public static Solid clip(this Autodesk.Revit.DB.Solid solid, Document doc, ItGePolyline2d profile, double dHeight)
        {
            Solid extrusion = createExtrusion(doc, profile, dHeight);

            if (extrusion == null)
            {
                return null;
            }

            Solid intersection = intersect(solid, extrusion);

            return intersection;
        }

        /// <summary>
        /// Flattens the faces of all solids into one list, in solid order.
        /// </summary>
        public static List<ItFace> allFaces(this IEnumerable<ItSolid> solids)
        {
            return solids.SelectMany(solid => solid.Faces).ToList();
        }

        /// <summary>
        /// Concatenates each solid's own findFaces matches, in the order of the solids.
        /// </summary>
        public static List<ItFace> findFaces(this List<ItSolid> solids, ItGeVector3d faceNormal, ItGePoint3d pointInPlane)
        {
            List<ItFace> faces = new List<ItFace>();
            foreach (var solid in solids)
            {
                var solidFaces = solid.findFaces(faceNormal, pointInPlane);
                faces.AddRange(solidFaces);
            }
            return faces;
        }

        /// <summary>
        /// Seeds from the first non-null local extents and extends it with the min and max points
        /// of each later solid. Returns null for an empty list, or when every solid gives null.
        /// </summary>
        public static ItGeBoundBlock3d getLocalExtents(this List<ItSolid> solids)
        {
            ItGeBoundBlock3d localExtents = null;
            foreach (var solid in solids)
            {
                if (localExtents == null)
                {
                    localExtents = solid.getLocalExtents();
                }
                else
                {
                    var extents = solid.getLocalExtents();
                    if (extents != null)
                    {
                        localExtents.extend(extents.minPoint);
                        localExtents.extend(extents.maxPoint);
                    }
                }
            }

            return localExtents;
        }

        //-------------------------------------------------------------------------------------------------
        // boolean operations
        //-------------------------------------------------------------------------------------------------
        public static Solid intersect(this Solid solid1, Solid solid2)
        {
            // Tries solid1 ∩ solid2 first. On a Revit InvalidOperationException or
            // InternalException it retries with the operands swapped. If the retry also throws
            // either of those, it raises a debug assert and returns null, which callers treat as
            // no intersection. Other exception types propagate.
            try
            {
                return Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, Autodesk.Revit.DB.BooleanOperationsType.Intersect);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException x)
            {
                x.unused();
                try
                {
                    return Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(solid2, solid1, Autodesk.Revit.DB.BooleanOperationsType.Intersect);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException y)
                {
                    y.unused();
                    ItDebug.assert(false, "intersection between these to solids not possible at all. Assuming no intersection.");
                    return null;
                }
                catch (Autodesk.Revit.Exceptions.InternalException z)
                {
                    z.unused();
                    ItDebug.assert(false, "intersection between these to solids not possible at all. Assuming no intersection.");
                    return null;
                }
            }
            catch (Autodesk.Revit.Exceptions.InternalException x)
            {
                x.unused();
                try
                {
                    return Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(solid2, solid1, Autodesk.Revit.DB.BooleanOperationsType.Intersect);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException y)
                {
                    y.unused();
                    ItDebug.assert(false, "intersection between these to solids not possible at all. Assuming no intersection.");
                    return null;
                }
                catch (Autodesk.Revit.Exceptions.InternalException z)
                {
                    z.unused();
                    ItDebug.assert(false, "intersection between these to solids not possible at all. Assuming no intersection.");
                    return null;
                }
            }
        }

        /// <summary>
        /// False for null and also for a zero-volume result, so solids that only touch count as not
        /// intersecting.
        /// </summary>
        public static bool hasIntersection(this Solid solid1, Solid solid2)
        {
            Solid solid = intersect(solid1, solid2);

            return (solid != null && solid.Volume > 0.0);
        }

        /// <summary>
        /// No retry and no catch, so any Revit exception reaches the caller.
        /// </summary>
        public static Solid difference(this Solid solid1, Solid solid2)
        {
            Solid solid = Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, Autodesk.Revit.DB.BooleanOperationsType.Difference);

            return solid;
        }

        /// <summary>
        /// Retries once with swapped operands, but only after an InvalidOperationException. An
        /// InternalException, or any exception from the retry, propagates.
        /// </summary>
        public static Solid union(this Solid solid1, Solid solid2)
        {
            try
            {
                Solid solid = Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, Autodesk.Revit.DB.BooleanOperationsType.Union);
                return solid;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException x)
            {
                x.unused();
                Solid solid = Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(solid2, solid1, Autodesk.Revit.DB.BooleanOperationsType.Union);
                return solid;
            }
        }
    }
}
