/*
 * Classifies how a wall meets neighbouring structural walls at its two ends, keeping one
 * ConnectionPriority for the start and one for the end, and collects lateral overlap segments into
 * a list supplied by the caller. determineWallConnection is the entry point: it resets both ends
 * to NONE, gathers candidate walls with a widened bounding-box query and filters them. It then
 * walks the wall's planar faces and edges in the wall's local coordinates. Edges parallel to local
 * X go to searchLaterallyNeighbors, which can set LATERAL and appends overlaps; other edges go to
 * computeConnectionType, which can set CROSS or INVALID. Within one call, later matches overwrite
 * earlier ones, so the last matching edge decides each end.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO {
    /// <summary>
    /// Keeps state between calls: the two properties are the only result apart from the neighbour
    /// list, and each determineWallConnection call first sets both to NONE, so constructor values
    /// only last until that call.
    /// </summary>
    public class ConnectionHelper {
        public ConnectionPriority ConnectionTypeStart { get; private set; }
        public ConnectionPriority ConnectionTypeEnd { get; private set; }

        public ConnectionHelper(ConnectionPriority connTypeStart, ConnectionPriority connTypeEnd) {
            ConnectionTypeStart = connTypeStart;
            ConnectionTypeEnd = connTypeEnd;
        }

        // wall may not have a lenght hence we need a more robust way to determine its location
        IList<Autodesk.Revit.DB.Element> getElementsFromBoundingBox(Wall wall, double gapInWidth, out XYZ min, out XYZ max) {
            BoundingBoxXYZ bb = wall.get_BoundingBox(null);
            // The search is widened in plan only, by 0.03 m converted to feet plus the caller's
            // gap. For example, gapInWidth 0.1 ft gives about 0.0984 + 0.1 = 0.1984 ft on each
            // side. Z is left as is, so the widening picks up no walls above or below.
            double offset = 0.03.MeterToFeet() + gapInWidth;

            min = new XYZ(bb.Min.X - offset, bb.Min.Y - offset, bb.Min.Z);
            max = new XYZ(bb.Max.X + offset, bb.Max.Y + offset, bb.Max.Z);
            Outline outl = new Outline(min, max);

            // BoundingBoxIntersectsFilter accepts only outline
            BoundingBoxIntersectsFilter BBfilter = new BoundingBoxIntersectsFilter(outl);

            ElementClassFilter wallFilter = new ElementClassFilter(typeof(Wall));
            LogicalAndFilter filter = new LogicalAndFilter(wallFilter, BBfilter);

            // The collected walls can include the queried wall itself; determineWallConnection
            // drops it by comparing Ids.
            FilteredElementCollector collector = new FilteredElementCollector(wall.Document);
            IList<Autodesk.Revit.DB.Element> elems = collector.WherePasses(filter).ToElements();

            return elems;
        }

        void searchLaterallyNeighbors(Wall wall, Wall wallNeighbor, ItGeLineSeg3d line, ItGeVector3d viewDir, List<KeyValuePair<ItGeLineSeg3d, bool>> arrayNeighbors) {
            // The wall's local extents set the X span that overlaps are measured against further
            // down.
            ItGeMatrix3d ecs = wall.ecs();
            ItSolid solid = ItSolid.getSolid(wall, ecs);
            ItGeBoundBlock3d bbSolid = solid.getLocalExtents();
            // The line arrives in wall-local coordinates and is moved to model space so it can be
            // compared with neighbour edges, which are read as WorldPoints.
            line.transformBy(ecs);  // local to model

            ItGeMatrix3d ecsNeighbor = wallNeighbor.ecs();
            ItSolid solidNeighbor = ItSolid.getSolid(wallNeighbor, ecsNeighbor);
            ItGeBoundBlock3d bbSolidNeighbor = solidNeighbor.getLocalExtents();
            // A neighbour whose solid has no local extents adds nothing to the list.
            if (bbSolidNeighbor == null) return;

            for (int i = 0; i < solidNeighbor.Faces.Count; ++i) {
                ItFace itFaceNeighbor = solidNeighbor.Faces[i];
                if (!itFaceNeighbor.IsPlanar) continue;

                // As in the other two methods, only faces whose normal gives a dot product with
                // viewDir that fails Ge(0) are searched.
                var dotWallForReject = itFaceNeighbor.LocalNormal.dotProduct(viewDir);

                if (dotWallForReject.Ge(0)) continue;

                for (int j = 0; j < itFaceNeighbor.EdgeArrays.Count; ++j) {
                    var itEdgeArray = itFaceNeighbor.EdgeArrays[j];

                    for (int k = 0; k < itEdgeArray.Edges.Count; ++k) {
                        var itEdge = itEdgeArray.Edges[k];
                        System.Collections.ObjectModel.ReadOnlyCollection<ItGePoint3d> pts = itEdge.WorldPoints;
                        if (pts.Count < 2) continue;

                        var lineNeighbor = new ItGeLineSeg3d(pts[0], pts[1]);
                        ItGeLineSeg3d overlapLine1, overlapLine2;

                        if (!line.overlap2D(lineNeighbor, out overlapLine1, out overlapLine2)) continue;

                        // The overlap goes back into wall-local coordinates so that its X values
                        // can be compared with the wall's local extents.
                        overlapLine1.transformBy(ecs.inverse());

                        if (this.ConnectionTypeStart == ConnectionPriority.NONE) {
                            // only if the connection was NONE before we check cross connision
                            // we check only X coordinate since we take the named local coordinates system of wall
                            var x0 = Math.Min(overlapLine1.startPoint.x, overlapLine1.endPoint.x);
                            var x1 = Math.Max(overlapLine1.startPoint.x, overlapLine1.endPoint.x);

                            // For example, with local extents x 0 to 5, an overlap from 2 to 0
                            // gives x0 = 0 and sets the start to LATERAL, while an overlap from 0
                            // to 5 sets both ends.
                            if (x0.Eq(bbSolid.minPoint.x))
                                ConnectionTypeStart = ConnectionPriority.LATERAL;

                            if (x1.Eq(bbSolid.maxPoint.x))
                                ConnectionTypeEnd = ConnectionPriority.LATERAL;
                        }

                        // Ends 0 and 1 of the neighbour are checked. The flag added below is false
                        // when the edge passes through a neighbour end where joins are not
                        // allowed, and true otherwise; both pairs carry the same overlap segment.
                        bool start = WallUtils.IsWallJoinAllowedAtEnd(wallNeighbor, 0);
                        bool end = WallUtils.IsWallJoinAllowedAtEnd(wallNeighbor, 1);

                        var kvpStart = new KeyValuePair<ItGeLineSeg3d, bool>(overlapLine1, true);
                        var kvpEnd = new KeyValuePair<ItGeLineSeg3d, bool>(overlapLine1, false);

                        // && binds tighter than ||, so each end's join check pairs only with the
                        // point test for that same end.
                        if (!start && lineNeighbor.isOn(wallNeighbor.startPoint(), null) ||
                            !end && lineNeighbor.isOn(wallNeighbor.endPoint(), null))
                            arrayNeighbors.Add(kvpEnd);
                        else
                            arrayNeighbors.Add(kvpStart);
                    }
                }
            }
        }



        /// <summary>
        /// The line must be in wall-local coordinates on entry, because its X values are compared
        /// with the local extents before it is transformed.
        /// </summary>
        void computeConnectionType(Wall wall, Wall wallNeighbor, ItGeLineSeg3d line) {
            ItGeMatrix3d ecs = wall.ecs();
            ItSolid solid = ItSolid.getSolid(wall, ecs);
            ItGeBoundBlock3d bbSolid = solid.getLocalExtents();
            ItGeVector3d viewDir = - wall.normal();

            bool bStart = false;
            // An edge touching local min X decides the start and one touching max X decides the
            // end; if it touches both, the start wins. If it touches neither, both types stay
            // unchanged.
            if (line.startPoint.x.Eq(bbSolid.minPoint.x) || line.endPoint.x.Eq(bbSolid.minPoint.x)) {
                bStart = true;
            }
            else if (line.startPoint.x.Eq(bbSolid.maxPoint.x) || line.endPoint.x.Eq(bbSolid.maxPoint.x)) {
                bStart = false;
            }
            else {
                return;
            }

            line.transformBy(ecs);  // local to model
            var ecsNeighbor = wallNeighbor.ecs();
            var solidNeighbor = ItSolid.getSolid(wallNeighbor, ecsNeighbor);
            var bbSolidNeighbor = solidNeighbor.getLocalExtents();
            if (bbSolidNeighbor == null) return;

            for (int i = 0; i < solidNeighbor.Faces.Count; ++i) {
                var itFaceNeighbor = solidNeighbor.Faces[i];
                if (!itFaceNeighbor.IsPlanar) continue;

                var dotWallForReject = itFaceNeighbor.LocalNormal.dotProduct(viewDir);

                if (dotWallForReject.Ge(0)) continue;

                for (int j = 0; j < itFaceNeighbor.EdgeArrays.Count; ++j) {
                    var itEdgeArray = itFaceNeighbor.EdgeArrays[j];

                    for (int k = 0; k < itEdgeArray.Edges.Count; ++k) {
                        var itEdge = itEdgeArray.Edges[k];
                        // Neighbour edges are read in the neighbour's local coordinates so that
                        // their orientation can be tested against its local X before they are
                        // moved to model space.
                        var pts = itEdge.LocalPoints;

                        if (pts.Count < 2) continue;

                        var lineNeighbor = new ItGeLineSeg3d(pts[0], pts[1]);

                        // An edge parallel to the neighbour's local X leads to CROSS; any other
                        // direction leads to INVALID.
                        var bStartOrientationNeighbor = lineNeighbor.direction()
                            .isParallelTo(ItGeVector3d.kXAxis);

                        lineNeighbor.transformBy(ecsNeighbor);

                        ItGeLineSeg3d overlapLine1, overlapLine2;

                        if (!line.overlap2D(lineNeighbor, out overlapLine1, out overlapLine2))
                            continue;

                        // Each overlapping edge writes the chosen end again, so CROSS, INVALID and
                        // an earlier LATERAL can replace one another depending on the order in
                        // which faces and edges are visited.
                        if (bStartOrientationNeighbor) {
                            if (bStart) ConnectionTypeStart = ConnectionPriority.CROSS;
                            else ConnectionTypeEnd = ConnectionPriority.CROSS;
                        }
                        else {
                            if (bStart) ConnectionTypeStart = ConnectionPriority.INVALID;
                            else ConnectionTypeEnd = ConnectionPriority.INVALID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// arrayNeighbors is only appended to, never cleared. Passing false for
        /// bCheckSplitCondOnNeighbors skips the checks for parallel neighbours and shared
        /// endpoints.
        /// </summary>
        public void determineWallConnection(Wall wall, double gapInWidth, List<KeyValuePair<ItGeLineSeg3d, bool>> arrayNeighbors, bool bCheckSplitCondOnNeighbors = true) {
            ConnectionTypeStart = ConnectionPriority.NONE;
            ConnectionTypeEnd = ConnectionPriority.NONE;

            XYZ min, max;
            var elems = this.getElementsFromBoundingBox(wall, gapInWidth, out min, out max);

            // viewDir is the wall normal reversed; faces are filtered by their dot product with
            // it.
            ItGeVector3d viewDir = - wall.normal();

            ItGeMatrix3d ecs = wall.ecs();
            ItSolid solid = ItSolid.getSolid(wall, ecs);

            foreach (Autodesk.Revit.DB.Element elem in elems) {
                Wall wallNeighbor = elem as Wall;

                // The wall itself and non-structural walls are ignored.
                if (wallNeighbor != null && !(wallNeighbor.Id == wall.Id) && wallNeighbor.isStructural()) {
                    var bb = wallNeighbor.get_BoundingBox(null);

                    // A neighbour is skipped when the vertical ranges only touch or are apart,
                    // e.g. a wall spanning 0 to 3 and a neighbour spanning 3 to 6.
                    if (max.Z.Le(bb.Min.Z) || min.Z.Ge(bb.Max.Z))
                        continue;

                    if (bCheckSplitCondOnNeighbors) {
                        // obtaining the orientation of the wall and its neighbors
                        var wallOrientation = WallExtensions.direction(wall);
                        var wallNeighborOrientation = WallExtensions.direction(wallNeighbor);

                        // if both have the same orientation both lines are parallel and are completely overlaping
                        // in that case we won't allow the crossing
                        if (wallOrientation.isParallelTo(wallNeighborOrientation))
                            continue;

                        // if the intersection is in the end points of the neighbor we shouldn't allow the crossing
                        var startPoint = WallExtensions.startPoint(wall);
                        var endPoint = WallExtensions.endPoint(wall);

                        // When the two walls share an endpoint, the meeting is treated as a wall
                        // joint, not a crossing, so the neighbour is skipped.
                        if (!canSplitOnNeighborIntersection(wallNeighbor, startPoint, endPoint))
                            continue;
                    }

                    for (int i = 0; i < solid.Faces.Count; ++i) {
                        ItFace itFace = solid.Faces[i];
                        if (!itFace.IsPlanar) continue;

                        // use a dot product to reject perpendicular cases
                        var dotWallForReject = itFace.LocalNormal.dotProduct(viewDir);

                        if (dotWallForReject.Ge(0)) continue;

                        for (int j = 0; j < itFace.EdgeArrays.Count; ++j) {
                            var itEdgeArray = itFace.EdgeArrays[j];

                            for (int k = 0; k < itEdgeArray.Edges.Count; ++k) {
                                var itEdge = itEdgeArray.Edges[k];
                                System.Collections.ObjectModel.ReadOnlyCollection<ItGePoint3d> pts = itEdge.LocalPoints;

                                if (pts.Count < 2) continue;

                                var line = new ItGeLineSeg3d(pts[0], pts[1]);

                                // Edges along the wall's local X go to the lateral search and skip
                                // the end classification; all other edges are tested as possible
                                // end edges.
                                if (line.direction().isParallelTo(ItGeVector3d.kXAxis)) {
                                    searchLaterallyNeighbors(wall, wallNeighbor, line, viewDir, arrayNeighbors);
                                    continue;
                                }

                                computeConnectionType(wall, wallNeighbor, line);
                            }
                        }
                    }
                }
            }
        }

        // check global start and end point, if they are identical with startpoint of wall to split
        // the intersection point is a wall connection and for such cases we don't want a split
        private static bool canSplitOnNeighborIntersection(Wall neighborWall, ItGePoint3d startPoint, ItGePoint3d endPoint) {
            var neighborStartPoint = WallExtensions.startPoint(neighborWall);
            var neighborEndPoint = WallExtensions.endPoint(neighborWall);

            // Any of the four endpoint pairs being equal under ItGePoint3d's == is enough to
            // refuse the split.
            if (startPoint == neighborStartPoint || startPoint == neighborEndPoint ||
                endPoint == neighborStartPoint || endPoint == neighborEndPoint) {
                return false;
            } else {
                return true;
            }
        }
    }
}
