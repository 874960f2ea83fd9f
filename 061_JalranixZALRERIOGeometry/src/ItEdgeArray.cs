/*
 * Turns a loop of Revit edges belonging to an ItSolid into one ItGePolyline3d. Edges are wrapped
 * lazily as ItEdge objects, and each edge's world-space tessellation is cut into two-point
 * segments. SortSegments chains those segments end to end, flipping any that run the wrong way,
 * before they are added to the polyline in order. When a Document is given, stable reference
 * strings for the edges, the edge ends and the face travel with the segments and the polyline.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.Geometry
{
    public class ItEdgeArray
    {
        public ItSolid ItSolid { get; private set; }

        /// <summary>
        /// Built on first access and returned as the live list, so a caller's changes persist in
        /// this object.
        /// </summary>
        public List<ItEdge> Edges
        {
            get
            {
                if (!m_bEdgesLoaded)
                    fillEdges();
                return m_Edges;
            }
        }


        public EdgeArray EdgeArray { get; private set; }


        List<ItEdge> m_Edges = new List<ItEdge>();
        bool m_bEdgesLoaded;

        public ItEdgeArray(EdgeArray edgeArray, ItSolid solid)
        {
            ItSolid = solid;
            EdgeArray = edgeArray;

            m_bEdgesLoaded = false;
        }


        void fillEdges()
        {
            m_bEdgesLoaded = true;

            m_Edges.Clear();
            if (EdgeArray == null)
                return;


            foreach (Edge edge in EdgeArray)
            {
                m_Edges.Add(new ItEdge(edge, ItSolid));
            }
        }

        /// <summary>
        /// Returns null when the array has no edges. itFace is only read when doc is not null.
        /// </summary>
        public ItGePolyline3d getPolylineFromEdgeArray(Document doc, ItFace itFace, ItGeTol tol = null)
        {
            tol = tol ?? new ItGeTol();

            if (Edges.none())
                return null;

            var segs = new List<Tuple<ItGePoint3d, ItGePoint3d, string>>();
            foreach (var edge in Edges)
            {
                string nameWholeSeg = null; string end0ref = null; string end1ref = null;
                if (doc != null)
                {
                    var edgeRef = edge.Edge;
                    nameWholeSeg = edgeRef.Reference?.ConvertToStableRepresentation(doc);
                    var end0 = edgeRef.GetEndPointReference(0);
                    var end1 = edgeRef.GetEndPointReference(1);
                    end0ref = end0?.ConvertToStableRepresentation(doc);
                    end1ref = end1?.ConvertToStableRepresentation(doc);
                }

                var points = edge.WorldPoints;
                // An edge tessellated to points A, B, C yields segments (A,B) and (B,C). A carries
                // the start reference, C carries the end reference, and both segments carry the
                // whole edge's reference.
                for (int i = 1; i < points.Count; i++)
                {
                    var p0 = points[i - 1];
                    if (i == 1)
                        p0.reference = end0ref;
                    var p1 = points[i];
                    if (i == points.Count - 1)
                        p1.reference = end1ref;
                    segs.Add(Tuple.Create(p0, p1, nameWholeSeg));
                }
            }


            // Edges arrive in EdgeArray order, each in its own direction, so the segments are
            // chained here before the polyline is built.
            var sorted = SortSegments(segs, tol);

            var polyline = new ItGePolyline3d();

            if (doc != null && itFace.Face.Reference != null)
                polyline.identityData = itFace.Face.Reference.ConvertToStableRepresentation(doc);

            foreach (var seg in sorted)
            {
                var line = polyline.addLineSeg(seg.Item1, seg.Item2, seg.Item3);
            }

            return polyline;
        }

        /// <summary>
        /// Seeds the chain with the first segment and rescans until a full pass adds nothing. A
        /// segment attaches at the tail if either of its ends meets the tail end, or at the head if
        /// either end meets the head start; it is reversed when its matching end is on the wrong
        /// side. Example: (A,B), (C,B), (D,A) gives D-A, A-B, B-C. Matched items are removed from
        /// the passed list, segments that never touch the chain are left out, and at least one
        /// segment is required.
        /// </summary>
        private List<Tuple<ItGePoint3d, ItGePoint3d, string>> SortSegments(List<Tuple<ItGePoint3d, ItGePoint3d, string>> segments, ItGeTol tol = null)
        {
            tol = tol ?? new ItGeTol();

            int expected = segments.Count;
            List<Tuple<ItGePoint3d, ItGePoint3d, string>> sorted = new List<Tuple<ItGePoint3d, ItGePoint3d, string>> { segments.First() };
            segments.RemoveAt(0);

            bool found = true;

            while (found)
            {
                found = false;
                foreach (var seg in segments.ToArray())
                {
                    if (sorted.Last().Item2.Equals(seg.Item1, tol))
                    {
                        sorted.Add(seg);
                        segments.Remove(seg);
                        found = true;
                    }
                    else if (sorted.Last().Item2.Equals(seg.Item2, tol))
                    {
                        sorted.Add(new Tuple<ItGePoint3d, ItGePoint3d, string>(seg.Item2, seg.Item1, seg.Item3));
                        segments.Remove(seg);
                        found = true;
                    }
                    else if (sorted.First().Item1.Equals(seg.Item2, tol))
                    {
                        sorted.Insert(0, seg);
                        segments.Remove(seg);
                        found = true;
                    }
                    else if (sorted.First().Item1.Equals(seg.Item1, tol))
                    {
                        sorted.Insert(0, new Tuple<ItGePoint3d, ItGePoint3d, string>(seg.Item2, seg.Item1, seg.Item3));
                        segments.Remove(seg);
                        found = true;
                    }
                }
            }

            if (segments.Count > 0)
            {
                ItDebug.assert(sorted.Count == segments.Count, "could not sort polyline segments");
            }
            return sorted;
        }
    }
}
