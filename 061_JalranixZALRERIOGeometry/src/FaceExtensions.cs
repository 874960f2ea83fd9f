/*
 * Collects edges and derives a center point and normal from Revit faces. Both getEdges overloads
 * flatten every edge loop of a face, outer and inner, into one list in loop order. The overload
 * that takes a Document adds a fallback: when EdgeLoops is unavailable, it fetches the face again
 * as a PlanarFace through its Reference. GetCenter and GetNormal work only on planar faces,
 * GetCenter in model coordinates and GetNormal in the face's UV parameter space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class FaceExtensions
    {
        public static List<Edge> getEdges(this Face face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }

            // A null loop collection and an empty one are both rejected, so callers never get an
            // empty list back because the face had no loops.
            if (face.EdgeLoops == null || face.EdgeLoops.Size == 0)
            {
                throw new ArgumentException("face does not contain edges", nameof(face));
            }

            var list = new List<Edge>(8);
            foreach (EdgeArray edgeArray in face.EdgeLoops)
            {
                list.AddRange(edgeArray.Cast<Edge>());
            }
            return list;
        }

        public static List<Edge> getEdges(this Face face, Document document)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }

            EdgeArrayArray edgeArrayArray = null;
            // Reading EdgeLoops can throw for some faces, so any exception here is swallowed and
            // treated like a null result, which lets the reference fallback below run.
            try
            {
                edgeArrayArray = face.EdgeLoops;
            }
            catch (Exception)
            {
                edgeArrayArray = null;
            }

            if (edgeArrayArray == null)
            {
                if (face.Reference == null)
                {
                    throw new ArgumentException("can't obtain edges", nameof(face));
                }

                // The fallback needs face.Reference to resolve to an element in document; only a
                // PlanarFace result is accepted, and any other geometry type throws.
                Element element = document.GetElement(face.Reference);
                GeometryObject geometryObject = element.GetGeometryObjectFromReference(face.Reference);
                if (!(geometryObject is PlanarFace planarFace))
                {
                    throw new ArgumentException("can't obtain edges", nameof(face));
                }

                edgeArrayArray = planarFace.EdgeLoops;
            }

            if (edgeArrayArray == null || edgeArrayArray.Size == 0)
            {
                throw new ArgumentException("face does not contain edges", nameof(face));
            }

            var list = new List<Edge>(8);
            foreach (EdgeArray edgeArray in edgeArrayArray)
            {
                list.AddRange(edgeArray.Cast<Edge>());
            }
            return list;
        }

        public static ItGePoint3d GetCenter(PlanarFace face)
        {
            //  get all boundary points
            EdgeArray edgeArray = face.EdgeLoops.GetOuterEdges();
            List<ItGePoint3d> boundaryList = edgeArray.GetXYZList();

            //  find extends box
            BoundingBoxXYZ localBox = boundaryList.getExtents();
            // This is the center of the extents box of the outer-loop points, not their centroid:
            // Min (0,0,0) and Max (4,2,6) give (2,1,3).
            XYZ allVector = localBox.Max - localBox.Min;
            XYZ centerPointOnWall = localBox.Min + allVector / 2;
            return centerPointOnWall.asPoint();
        }

        public static ItGeVector3d GetNormal(this PlanarFace face)
        {
            if (face == null)
            {
                return null;
            }

            BoundingBoxUV bbuv = face.GetBoundingBox();
            // The normal is evaluated at the middle of the UV bounding box, e.g. Min (0,0) and Max
            // (4,2) give (2,1).
            UV center = (bbuv.Min + bbuv.Max) / 2d;

            ItGeVector3d ret = face.ComputeNormal(center).asVector();
            return ret;
        }
    }
}
