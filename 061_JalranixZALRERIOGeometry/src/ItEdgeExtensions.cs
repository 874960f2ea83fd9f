/*
 * Extensions for Revit edge loops: choosing a face's outer loop by the area of its UV bounding
 * box, sampling loops as UV or XYZ points, chaining a loop's tessellations into one ordered point
 * list, and picking an edge's face by its normal. GetOuterEdges relies on GetExtentsArea, which
 * relies on GetUVList to find the face the loop lies on.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItEdgeExtensions
    {
        /// <summary>
        /// Returns null for a null input and the single loop when there is only one. Otherwise it
        /// returns the loop with the largest UV box area; the first loop is kept unless a later one
        /// passes the Gt test against the current best.
        /// </summary>
        internal static EdgeArray GetOuterEdges(this EdgeArrayArray edgeArrayArray)
        {
            if (edgeArrayArray == null) return null;
            if (edgeArrayArray.Size == 1) return edgeArrayArray[0];

            EdgeArray outerEdges = null;
            double extentsArea = 0;

            foreach (EdgeArray edgeArray in edgeArrayArray)
            {
                if (outerEdges == null)
                {
                    outerEdges = edgeArray;
                    extentsArea = edgeArray.GetExtentsArea();
                }
                else
                {
                    var newArea = edgeArray.GetExtentsArea();
                    if (newArea.Gt(extentsArea))
                    {
                        outerEdges = edgeArray;
                        extentsArea = newArea;
                    }
                }
            }

            return outerEdges;
        }

        public static double GetExtentsArea(this EdgeArray edgeArray)
        {
            if (edgeArray == null) return 0;
            var extents = edgeArray.GetUVList();
            BoundingBoxUV bbuv = extents.GetExtents();
            // This is the area of the UV box, not of the loop: a loop spanning U 0 to 2 and V 1 to
            // 4 gives 2 × 3 = 6, measured in the face's parameter space.
            return (bbuv.Max.U - bbuv.Min.U) * (bbuv.Max.V - bbuv.Min.V);
        }

        public static List<ItGePoint2d> GetUVList(this EdgeArray edgeArray)
        {

            Face face = null;
            Face face2 = null;
            Face face3 = null;
            // The loop's own face is the one its edges share. The first edge offers its two faces,
            // and the first later edge that also borders one of them decides which one it is.
            foreach (Edge edge in edgeArray)
            {
                if (face == null)
                {
                    face = edge.GetFace(0);
                    face2 = edge.GetFace(1);
                }
                else
                {
                    if (face.MatchFaces(edge.GetFace(0)) || face.MatchFaces(edge.GetFace(1)))
                    {
                        face3 = face;
                        break;
                    }
                    if (face2.MatchFaces(edge.GetFace(0)) || face2.MatchFaces(edge.GetFace(1)))
                    {
                        face3 = face2;
                        break;
                    }
                }
            }
            face = null;
            face2 = null;

            var retVal = new List<ItGePoint2d>();

            foreach (Edge edge in edgeArray)
            {
                // Every edge is tessellated in the UV space of that shared face, so all the points
                // are in one parameter space.
                var pointsOnFace = edge.TessellateOnFace(face3);
                retVal.AddRange(pointsOnFace.Select(uv => uv.asPoint()));
            }
            return retVal;
        }

        /// <summary>
        /// Concatenates each edge's tessellation in array order, with no reordering and no removal
        /// of shared endpoints, so a vertex between two edges appears twice.
        /// </summary>
        public static List<ItGePoint3d> GetXYZList(this EdgeArray edgeArray)
        {
            var retVal = new List<ItGePoint3d>();

            foreach (Edge edge in edgeArray)
            {
                var pointsOnFace = edge.Tessellate();
                retVal.AddRange(pointsOnFace.Select(xyz => xyz.asPoint()));
            }
            return retVal;
        }

        /// <summary>
        /// Chains the loop into one point list. It starts from the first edge with at least two
        /// points, then keeps finding an unused edge whose start or end meets the current end,
        /// reversing the edge in the latter case, until the chain closes back on its first point.
        /// Returns null if no edge has two points. Stops early when no edge connects or after as
        /// many rounds as there are edges.
        /// </summary>
        public static List<XYZ> GetPointArray(this EdgeArray edgeArray)
        {
            var retVal = new List<XYZ>();

            var track = new List<int>();
            XYZ first = XYZ.Zero;
            XYZ last = XYZ.Zero;
            for (int i = 0; i < edgeArray.Size; i++)
            {
                Edge edge = edgeArray[i];
                var points = edge.Tessellate();
                if (points.Count >= 2)
                {
                    track.Add(i);
                    first = points[0];
                    last = points[points.Count - 1];
                    addPoints(retVal, points, false);
                    break;
                }
            }

            if (track.Count <= 0)
            {
                return null;
            }
            int counter = 0;

            while (!first.EqualsPoint(last))
            {
                counter++;
                if (counter > edgeArray.Size)
                    break;
                bool found = false;
                for (int i = 0; i < edgeArray.Size; i++)
                {
                    if (!track.Contains(i))
                    {
                        bool bSecondToLast = i == edgeArray.Size - 1;
                        Edge edge = edgeArray[i];
                        var points = edge.Tessellate();

                        if (points.Count >= 2)
                        {
                            var p1 = points[0];
                            var p2 = points[points.Count - 1];
                            if (p1.EqualsPoint(last))
                            {
                                found = true;
                                track.Add(i);
                                last = points[points.Count - 1];
                                addPoints(retVal, points, false);
                                break;
                            }
                            else if (p2.EqualsPoint(last))
                            {
                                found = true;
                                track.Add(i);
                                last = points[0];
                                addPoints(retVal, points, true);
                                break;
                            }
                        }
                    }
                }
                if (!found)
                    break;
            }
            return retVal;
        }

        public static void addPoints(List<XYZ> arrayPoints, IList<XYZ> pointsToAdd, bool bReverse)
        {
            // Drops each edge's trailing point in the direction of travel, because the next edge
            // begins there: [A, B, C] adds A, B going forward, or C, B when reversed. On a closed
            // loop the last trailing point is the chain's first point, so it is not repeated.
            int iend = pointsToAdd.Count - 2;
            if (bReverse)
            {
                for (int i = pointsToAdd.Count - 1; i >= 1; i--)
                    arrayPoints.Add(pointsToAdd[i]);
                return;
            }
            for (int i = 0; i <= iend; i++)
                arrayPoints.Add(pointsToAdd[i]);
        }

        /// <summary>
        /// Returns whichever of the edge's two faces has a normal at its UV centre parallel to normal,
        /// or null; face 0 wins if both are.
        /// </summary>
        public static Face getFace(this Edge edge, ItGeVector3d normal)
        {
            Face face = edge.GetFace(0);
            Face faceFound = null;
            if (face.normal().asVector().isParallelTo(normal))
                faceFound = face;

            if (faceFound == null)
            {
                face = edge.GetFace(1);
                if (face.normal().asVector().isParallelTo(normal))
                    faceFound = face;
            }

            return faceFound;
        }
    }
}
