/*
 * Adds connection edges to a list so that edges between the same pair of parts never duplicate or
 * contain one another. A new edge is rejected when it has zero length or lacks a part or neighbor
 * part. An overlap pass then either rejects it or removes at most one existing edge with the same
 * parts. A merge pass extends the first existing same-parts edge that is parallel to the new one
 * and shares an end point with it. The extended edge's 3D edge and neighbor edge are rebuilt. Only
 * if nothing merges is the new edge appended. Merging needs edge and edgeNeighbor to be set on
 * both objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall
{
    public static class ItConnectionEdgeListExtensions
    {
        /// <summary>
        /// Fügt eine neue Verbindung hinzu
        /// Falls die neue überlappt oder kollidiert mit einer Anderen dann wird die Neue nicht hinzugefügt
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="connectionEdge"></param>
        /// <returns>
        /// true: falls erfolgreich
        /// false: falls sie collidiert oder überlappt
        /// </returns>
        public static bool add(this List<ItConnectionEdge> edges, ItConnectionEdge connectionEdge)
        {
            // These are 2D copies of the end points, used for all equality tests and for the
            // direction below.
            ItGePoint2d start = new ItGePoint2d(connectionEdge.startPoint.x, connectionEdge.startPoint.y, null);
            ItGePoint2d end = new ItGePoint2d(connectionEdge.endPoint.x, connectionEdge.endPoint.y, null);

            // Rejected input leaves the list unchanged.
            if (start.isEqualTo(end) || connectionEdge.part.isNull() || connectionEdge.neighborPart.isNull())
            {
                return false;
            }

            // prüfe, ob sich die Verbindung mit einer anderen überlappt
            for (int i = 0; i < edges.Count; i++)
            {
                var edge = edges[i];
                // Existing edges without both parts are never compared, removed or extended.
                if (edge.part.isNull() || edge.neighborPart.isNull())
                {
                    continue;
                }

                // compareConnectionParts also matches swapped parts, so A–B and B–A count as the
                // same pair.
                if (edge.contains(connectionEdge) && ItConnectionEdge.compareConnectionParts(edge, connectionEdge) == ItConnectionEdge.ConnPartCompare.IdenticalParts)
                {
                    // For an exact duplicate, in either direction, the copy whose 3D edge has the
                    // higher start z is kept, as decided by Gt on the two start z values.
                    if ((edge.startPoint.isEqualTo(start) && edge.endPoint.isEqualTo(end)) || (edge.startPoint.isEqualTo(end) && edge.endPoint.isEqualTo(start)))
                    {
                        if (connectionEdge.edge!.startPoint.z.Gt(edge.edge!.startPoint.z))
                        {
                            // The break after RemoveAt means at most one edge is removed per call,
                            // so the shifted indices are never used again.
                            edges.RemoveAt(i);
                            break;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A new edge lying strictly inside a longer existing edge adds nothing and
                        // is rejected.
                        return false;
                    }
                }
                else if (connectionEdge.contains(edge) && ItConnectionEdge.compareConnectionParts(edge, connectionEdge) == ItConnectionEdge.ConnPartCompare.IdenticalParts)
                {
                    // An existing edge that lies wholly within the new one is replaced. The merge
                    // pass still runs afterwards.
                    edges.RemoveAt(i);
                    break;
                }
            }

            // prüfe, ob eine neue Verbindung mit einer anderen verlängert werden kann
            ItGeVector2d dir = new ItGeVector2d((end - start).normalize());
            // Edges are changed in place and the list itself is not changed here, so the foreach
            // stays valid.
            foreach (var edge in edges)
            {
                if (edge.part.isNull() || edge.neighborPart.isNull())
                {
                    continue;
                }

                bool identicalParts = ItConnectionEdge.compareConnectionParts(edge, connectionEdge) == ItConnectionEdge.ConnPartCompare.IdenticalParts;

                if (identicalParts)
                {
                    if ((edge.startPoint.isEqualTo(start) && edge.endPoint.isEqualTo(end)) || (edge.startPoint.isEqualTo(end) && edge.endPoint.isEqualTo(start)))
                    {
                        // An identical span that survived the overlap pass is rejected rather than
                        // stored twice.
                        return false;
                    }

                    // Same direction. Example: existing (5,0)-(10,0) and new (0,0)-(5,0) become
                    // (0,0)-(10,0). The new object itself is not stored.
                    if (edge.direction.isCodirectionalTo(dir))
                    {
                        if (edge.startPoint.isEqualTo(end))
                        {
                            edge.set(start, edge.endPoint);

                            // Z-Anzeige
                            ItGePoint3d p0 = new ItGePoint3d(connectionEdge.edge!.startPoint.x, connectionEdge.edge.startPoint.y, Math.Max(connectionEdge.edge.startPoint.z, edge.edge!.endPoint.z));
                            // Both 3D end points get the larger of the two z values. For example,
                            // 2.0 and 3.5 give 3.5 at both ends.
                            ItGePoint3d p1 = new ItGePoint3d(edge.edge.endPoint.x, edge.edge.endPoint.y, Math.Max(connectionEdge.edge.startPoint.z, edge.edge.endPoint.z));
                            edge.edge.set(p0, p1);
                            p0 = new ItGePoint3d(connectionEdge.edgeNeighbor!.startPoint.x, connectionEdge.edgeNeighbor.startPoint.y, Math.Max(connectionEdge.edgeNeighbor.startPoint.z, edge.edgeNeighbor!.endPoint.z));
                            p1 = new ItGePoint3d(edge.edgeNeighbor.endPoint.x, edge.edgeNeighbor.endPoint.y, Math.Max(connectionEdge.edgeNeighbor.startPoint.z, edge.edgeNeighbor.endPoint.z));
                            edge.edgeNeighbor.set(p0, p1);

                            return true;
                        }
                        else if (edge.endPoint.isEqualTo(start))
                        {
                            // The new edge continues past the existing end: existing (0,0)-(5,0)
                            // and new (5,0)-(10,0) give (0,0)-(10,0).
                            edge.set(edge.startPoint, end);
                            ItGePoint3d p0 = new ItGePoint3d(edge.edge!.startPoint.x, edge.edge.startPoint.y, Math.Max(edge.edge.startPoint.z, connectionEdge.edge!.endPoint.z));
                            ItGePoint3d p1 = new ItGePoint3d(connectionEdge.edge.endPoint.x, connectionEdge.edge.endPoint.y, Math.Max(edge.edge.startPoint.z, connectionEdge.edge.endPoint.z));
                            edge.edge.set(p0, p1);
                            p0 = new ItGePoint3d(edge.edgeNeighbor!.startPoint.x, edge.edgeNeighbor.startPoint.y, Math.Max(edge.edgeNeighbor.startPoint.z, connectionEdge.edgeNeighbor!.endPoint.z));
                            p1 = new ItGePoint3d(connectionEdge.edgeNeighbor.endPoint.x, connectionEdge.edgeNeighbor.endPoint.y, Math.Max(edge.edgeNeighbor.startPoint.z, connectionEdge.edgeNeighbor.endPoint.z));
                            edge.edgeNeighbor.set(p0, p1);

                            return true;
                        }
                    }
                    else if (edge.direction.isParallelTo(dir))
                    {
                        // Opposite direction with a shared start: existing (5,0)-(10,0) and new
                        // (5,0)-(0,0) give (0,0)-(10,0), keeping the existing orientation.
                        if (edge.startPoint.isEqualTo(start))
                        {
                            edge.set(end, edge.endPoint);
                            ItGePoint3d p0 = new ItGePoint3d(connectionEdge.edge!.endPoint.x, connectionEdge.edge.endPoint.y, Math.Max(connectionEdge.edge.endPoint.z, edge.edge!.endPoint.z));
                            ItGePoint3d p1 = new ItGePoint3d(edge.edge.endPoint.x, edge.edge.endPoint.y, Math.Max(connectionEdge.edge.endPoint.z, edge.edge.endPoint.z));
                            edge.edge.set(p0, p1);
                            p0 = new ItGePoint3d(connectionEdge.edgeNeighbor!.endPoint.x, connectionEdge.edgeNeighbor.endPoint.y, Math.Max(connectionEdge.edgeNeighbor.endPoint.z, edge.edgeNeighbor!.endPoint.z));
                            p1 = new ItGePoint3d(edge.edgeNeighbor.endPoint.x, edge.edgeNeighbor.endPoint.y, Math.Max(connectionEdge.edgeNeighbor.endPoint.z, edge.edgeNeighbor.endPoint.z));
                            edge.edgeNeighbor.set(p0, p1);
                            return true;
                        }
                        else if (edge.endPoint.isEqualTo(end))
                        {
                            // Opposite direction with a shared end: existing (0,0)-(5,0) and new
                            // (10,0)-(5,0) give (0,0)-(10,0).
                            edge.set(edge.startPoint, start);
                            ItGePoint3d p0 = new ItGePoint3d(edge.edge!.startPoint.x, edge.edge.startPoint.y, Math.Max(edge.edge.startPoint.z, connectionEdge.edge!.startPoint.z));
                            ItGePoint3d p1 = new ItGePoint3d(connectionEdge.edge.startPoint.x, connectionEdge.edge.startPoint.y, Math.Max(edge.edge.startPoint.z, connectionEdge.edge.startPoint.z));
                            edge.edge.set(p0, p1);
                            p0 = new ItGePoint3d(edge.edgeNeighbor!.startPoint.x, edge.edgeNeighbor.startPoint.y, Math.Max(edge.edgeNeighbor.startPoint.z, connectionEdge.edgeNeighbor!.startPoint.z));
                            p1 = new ItGePoint3d(connectionEdge.edgeNeighbor.startPoint.x, connectionEdge.edgeNeighbor.startPoint.y, Math.Max(edge.edgeNeighbor.startPoint.z, connectionEdge.edgeNeighbor.startPoint.z));
                            edge.edgeNeighbor.set(p0, p1);
                            return true;
                        }
                    }
                }
            }
            // This is reached when no same-parts edge touches or duplicates the new one.
            edges.Add(connectionEdge);
            return true;
        }
    }
}
