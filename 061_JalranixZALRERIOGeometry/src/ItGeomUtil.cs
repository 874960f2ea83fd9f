using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Provides helper methods for geometry operations
    /// </summary>
    public static class ItGeomUtil
    {
        /// <summary>
        /// Gets two non-parallel vectors which are aligned with the given face
        /// </summary>
        /// <param name="face">face to get the vectors from</param>
        /// <returns>list with the two linear indepent vectors of the given face</returns>
        public static List<XYZ> GetFaceVectors(Face face)
        {
            if (face == null)
                throw new ArgumentNullException("face");
            if (face.EdgeLoops == null || face.EdgeLoops.Size == 0)
                throw new ArgumentException("face does not contain edges", "face");

            // Both stay null until a second edge is found whose first tessellated segment is
            // neither parallel nor antiparallel to the first edge's; a face whose edges are all
            // collinear yields an empty list, not an exception.
            XYZ vector1 = null, vector2 = null;
            List<Edge> edges = face.getEdges();
            foreach (Edge edge in edges)
            {
                List<XYZ> points = new List<XYZ>(edge.Tessellate());
                if (points.Count >= 2)
                {
                    if (vector1 == null)
                    {
                        // Only the first segment of each tessellation is used, so for a curved
                        // edge this is the chord between its first two sample points, not the
                        // whole edge.
                        vector1 = points[1] - points[0];
                        continue;
                    }
                    vector2 = (points[1] - points[0]);
                    if (!vector1.IsSameDirection(vector2)
                        && !vector1.IsOppositeDirection(vector2))
                        break;
                    // Reset so that an exhausted loop ending on a parallel segment does not return
                    // two dependent vectors.
                    vector2 = null;
                }
            }
            // The result holds either exactly two vectors or none; callers must check Count.
            List<XYZ> retval = new List<XYZ>(2);
            if (vector1 != null && vector2 != null)
            {
                retval.Add(vector1);
                retval.Add(vector2);
            }

            return retval;
        }
        
        /// <summary>
        /// Retrieves an unsorted list of all edges belonging to the faces edgearrays
        /// </summary>
        /// <param name="face">face to analyze</param>
        /// <returns>list of all edges belonging to this face</returns>
        [Obsolete("Use Face.GetEdges() from extensions instead")]
        public static List<Edge> getEdges(Face face)
        {
            return face.getEdges();
        }

        /// <summary>
        /// calculates the center point of the given points
        /// works only for polygons, not for ellipse/circles
        /// Description:
        ///     [3 points] the center point is the intersection of the two center lines 
        ///      of point1 and point2 etc. as these lines are perpendicular the distance 
        ///      to the lines does not matter but can be calculated with the isecLines method
        /// </summary>
        /// <param name="pointList">list of points to calculate the center of</param>
        /// <returns>center point of the given list of points</returns>
        public static XYZ GetCenter(List<XYZ> pointList)
        {
            if (pointList == null)
                throw new ArgumentNullException("pointlist");
            // Null entries are removed from the caller's list in place, so the argument is
            // mutated.
            for (int index = 0; index < pointList.Count; index ++)
            {
                if (pointList[index] == null)
                {
                    pointList.RemoveAt(index);
                    // As entry was delete the following entries have shifted
                    // to the position before, and thus index does not need to be
                    // incremented, therefore compensate for that
                    index--;
                }
            }
            // The count check runs after null removal, so a list of four entries with two nulls is
            // rejected.
            if (pointList.Count < 3)
                throw new ArgumentException("must at least contain 3 valid points",
                    "pointlist");

            XYZ retVal = null;

            // for three points: use alternate algorithm to determine
            // center
            // -> Problem: if point one and two are too close
            //              the underlying algorithm chokes
            // -> Solution: average distance for point fans
            //              (1,2) (2,3) (3,1)
            // -> the point where the fans intersect is the center
            if(pointList.Count == 3)
            {
                // Each point is joined to the midpoint of the opposite side, so these are medians
                // and their intersection is the centroid; with (0,0,0), (2,0,0), (0,2,0) this
                // gives (2/3, 2/3, 0).
                XYZ midPointFan1 = pointList[0].Add(pointList[1]).Divide(2);
                XYZ midPointFan2 = pointList[1].Add(pointList[2]).Divide(2);

                // May be null if the medians fail the point-equality tolerance inside
                // IntersectLines.
                retVal = IntersectLines(
                    midPointFan2, pointList[0].Subtract(midPointFan2),
                    midPointFan1, pointList[2].Subtract(midPointFan1));
            }
            // for more than 3 points: use original version
            else
            {
                // With four or more points the result is the midpoint of the farthest-apart pair,
                // e.g. (1,1,0) for the square (0,0,0), (2,0,0), (2,2,0), (0,2,0); if all points
                // coincide, distance never exceeds 0 and null is returned.
                double distance = 0;
                foreach (XYZ p1 in pointList)
                {
                    foreach (XYZ p2 in pointList)
                    {
                        XYZ diff = p1.Subtract(p2);
                        if (diff.GetLength() > distance)
                        {
                            retVal = p2.Add(p1).Divide(2);
                            distance = diff.GetLength();
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves the next face of the given references
        /// </summary>
        /// <param name="references">candidate references for source element</param>
        /// <param name="source">the element to compare to</param>
        /// <returns>the nearest-face; null if not found</returns>
        public static ReferenceWithContext GetNearestFace(IEnumerable<ReferenceWithContext> references, Element source)
        {
            if (references == null)
                throw new ArgumentNullException("references");
            if (source == null)
                throw new ArgumentNullException("source");

            double bestRes = Double.MaxValue;
            ReferenceWithContext retVal = null;
            Document doc = source.Document;

            foreach(var refc in references)
            {
                var target = refc.GetReference();
                var f = doc.GetElement(target);
                // References that cannot be resolved, or that resolve back to the source element
                // itself, are skipped.
                if (f == null || f.Id == source.Id)
                    continue;
                // The strict less-than keeps the first of equally near references; only references
                // whose geometry object is a Face qualify.
                if (refc.Proximity < bestRes
                    && (f.GetGeometryObjectFromReference(target)) is Face)
                {
                    bestRes = refc.Proximity;
                    retVal = refc;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Checks if the two faces are the same
        /// </summary>
        /// <param name="f1">face #1 to compare</param>
        /// <param name="f2">face #2 to compare</param>
        /// <returns>true if the faces a the same, false otherwise</returns>
        public static bool MatchFaces(this Face f1, Face f2)
        {
            if (f1 == f2)
                return true;
            if (f1 == null || f2 == null)
                return false;
            // Area is a cheap early reject before the quadratic edge matching.
            if (!f1.Area.Eq(f2.Area))
                return false;
            List<Edge> es1 = f1.getEdges();
            List<Edge> es2 = f2.getEdges();
            if (es1.Count != es2.Count)
                return false;

            // Each edge of f1 needs a match in f2, but one f2 edge may serve several f1 edges, so
            // equal edge counts are needed to make this a rough one-to-one test.
            foreach (Edge e1 in es1)
            {
                Edge e2 = es2.Find(delegate (Edge e)
                {
                    return ItGeomUtil.MatchEdges(e1, e);
                });
                if (e2 == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks whether the two provided edges are the same.
        /// </summary>
        /// <param name="edge1">The first edge.</param>
        /// <param name="edge2">The second edge.</param>
        /// <returns>true if the edges have the same vertices; false, otherwise</returns>
        public static bool MatchEdges(
            Edge edge1,
            Edge edge2)
        {
            if (edge1 == edge2)
                return true;
            if (edge1 == null || edge2 == null)
                return false;

            // Tessellated points are converted to the add-in's point type so that Contains uses
            // its equality.
            var lst1 = edge1.Tessellate().Select(delegate (XYZ pnt) { return pnt.asPoint(); });
            var lst2 = edge2.Tessellate().Select(delegate (XYZ pnt) { return pnt.asPoint(); });
            // Edges with fewer than two tessellated points never match, even each other unless
            // they are the same reference.
            if (lst1 == null || lst2 == null || lst1.Count() < 2 || lst2.Count() < 2)
                return false;
            // Only lst1 ⊆ lst2 is checked, so an edge whose points are a subset of the other's
            // also matches; point order and direction are ignored.
            foreach (var ptnow in lst1)
            {
                if (!lst2.Contains(ptnow))
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Intersect 2 lines and resprect the fact that we do not compare infinity lines here
        /// </summary>
        /// <param name="line1">Line 1</param>
        /// <param name="line2">Line 2</param>
        /// <returns>Returns intersection point. In general it can be out of first and second segments
        /// But if lines do not intersect then it returns null. I.E if distance between lines is less than some little constant</returns>
        public static XYZ IntersectLines(Line line1, Line line2)
        {
            if (line1 == null)
                throw new ArgumentNullException("line1");

            if (line2 == null)
                throw new ArgumentNullException("line2");


            XYZ point1 = line1.GetEndPoint(0);
            XYZ point2 = line1.GetEndPoint(1);
            XYZ point3 = line2.GetEndPoint(0);
            XYZ point4 = line2.GetEndPoint(1);

            // The direction vectors keep segment length, so S and T in the ray overload are
            // fractions of each segment; the intersection may still lie outside the segments.
            XYZ vect1 = point2.Subtract(point1);
            XYZ vect2 = point4.Subtract(point3);

            return IntersectLines(point1, vect1, point3, vect2);
        }

        /// <summary>
        /// This method finds a point X on a ray x = (x1 + Su , y1 + Sv, z1 + Sw) 
        /// and a point Y on another ray y = (x2 + Tk, y2 + Tm, z2 + Tn) 
        /// that represents the shortest distance between the two rays.
        /// </summary>
        /// <param name="point1">ray x, start point</param>
        /// <param name="vector1">ray x, direction</param>
        /// <param name="point2">ray y, start point</param>
        /// <param name="vector2">ray y, direction</param>
        /// <returns>If the returned point is at the intersection space, both points are equal; 
        /// otherwise null if no intersection was possible.</returns>
        public static XYZ IntersectLines(XYZ point1, XYZ vector1, XYZ point2, XYZ vector2)
        {
            if (point1 == null)
                throw new ArgumentNullException("point1");
            if (vector1 == null)
                throw new ArgumentNullException("vector1");
            if (point2 == null)
                throw new ArgumentNullException("point2");
            if (vector2 == null)
                throw new ArgumentNullException("vector2");

            // A zero direction would make every elimination branch divide by zero.
            if (vector1.EqualsPoint(XYZ.Zero))
                throw new ArgumentException("vector must not be (0,0,0)", "vector1");
            if (vector2.EqualsPoint(XYZ.Zero))
                throw new ArgumentException("vector must not be (0,0,0)", "vector2");

            XYZ intersectPoint = null;

            // punkt equals an endpunkt
            if (point1.EqualsPoint(point2))
                intersectPoint = point1;

            else if (!vector1.IsSameDirection(vector2) && !vector1.IsOppositeDirection(vector2))
            {
                //---------------------------------
                // equation system is:
                // x = x1 + S*u		x = x2 + T*k
                // y = y1 + S*v		y = y2 + T*m
                // z = z1 + S*w		z = z2 + T*n
                //---------------------------------
                double px1 = point1.X, py1 = point1.Y, pz1 = point1.Z; // p1
                double px2 = point2.X, py2 = point2.Y, pz2 = point2.Z; // p2
                double u = vector1.X, v = vector1.Y, w = vector1.Z; // v1
                double k = vector2.X, m = vector2.Y, n = vector2.Z; // v2
                double S = double.NaN, T = double.NaN;

                //---------------------------------
                // gauss elimination
                //---------------------------------
                if (!(0.0.Eq(k) || (v - u * m / k).Eq(0.0)))
                {
                    S = ((py2 - py1 + (px1 - px2) * m / k) / 
                        (v - u * m / k));
                    T = ((px1 - px2) / k + S * u / k);
                }
                else if (!(0.0.Eq(n) || (v - w * m / n).Eq(0.0)))
                {
                    S = ((py2 - py1 + (pz1 - pz2) * m / n) / 
                        (v - w * m / n));
                    T = (pz1 - pz2) / n + S * w / n;
                }
                else if (!(0.0.Eq(k) || (w - u * n / k).Eq(0.0)))
                {
                    S = ((pz2 - pz1 + (px1 - px2) * n / k) / 
                        (w - u * n / k));
                    T = (px1 - px2) / k + S * u / k;
                }
                else if (!(0.0.Eq(m) || (w - v * n / m).Eq(0.0)))
                {
                    S = ((pz2 - pz1 + (py1 - py2) * n / m) / 
                        (w - v * n / m));
                    T = (py1 - py2) / m + S * v / m;
                }
                else if (!(0.0.Eq(m) || (u - v * k / m).Eq(0.0)))
                {
                    S = ((px2 - px1 + (py1 - py2) * k / m) / 
                        (u - v * k / m));
                    T = (py1 - py2) / m + S * v / m;
                }
                else if (!(0.0.Eq(n) || (u - w * k / n).Eq(0.0)))
                {
                    S = ((px2 - px1 + (pz1 - pz2) * k / n) / 
                        (u - w * k / n));
                    T = (pz1 - pz2) / n + S * w / n;
                }

                // S stays NaN when no axis pair is solvable, and then null is returned.
                if (!double.IsNaN(S))
                {
                    // calc
                    double xy = px1 + S * u, yx = py1 + S * v, zx = pz1 + S * w;
                    XYZ xPoint = new XYZ(xy, yx, zx);

                    double yy = px2 + T * k, yyy = py2 + T * m, yz = pz2 + T * n;
                    XYZ yPoint = new XYZ(yy, yyy, yz);

                    // compare
                    if (xPoint.EqualsPoint(yPoint))
                        intersectPoint = xPoint;
                }
            }
            return intersectPoint;
        }

        /// <summary>
        /// Provides the center point of a given pane. The calculation is based
        /// on the assumption, that the given face must be a circle with 5 tangential points.
        /// </summary>
        /// <param name="planarFace">The source face to calculated the center from.</param>
        /// <returns>center point of given face or null; if no center could be found.</returns>
        public static ItGePoint3d GetCenter(PlanarFace planarFace)
        {
            // check get center point from face
            if (planarFace == null)
                return null;

            ItGePoint3d retVal = null;
            List<Edge> edges = planarFace.getEdges();
            List<ItGePoint3d> listP3d = new List<ItGePoint3d>();

            foreach (Edge tEdge in edges)
            {
                // Points of all edges are concatenated in edge order, so the five points used
                // below come from the first edge or two.
                listP3d.AddXYZList(tEdge.Tessellate());
            }

            // At least five points are needed for three overlapping triples: (0,1,2), (3,1,2) and
            // (3,4,2).
            if (listP3d.Count > 4)
            {
                double radius;
                ItGePoint3d center1 = ItGeomUtil.GetCenter(
                    listP3d[0],
                    listP3d[1],
                    listP3d[2],
                    out radius);

                ItGePoint3d center2 = ItGeomUtil.GetCenter(
                    listP3d[3],
                    listP3d[1],
                    listP3d[2],
                    out radius);

                ItGePoint3d center3 = ItGeomUtil.GetCenter(
                    listP3d[3],
                    listP3d[4],
                    listP3d[2],
                    out radius);

                // if all calculated values are equal -> get the temp value return
                if (center1 == center2 && center2 == center3)
                    retVal = center1;
            }

            return retVal;
        }

        /// <summary>
        /// Method to find the center of the circle given 3 points
        /// </summary>
        /// <param name="pt1">point 1</param>
        /// <param name="pt2">point 2</param>
        /// <param name="pt3">point 3</param>
        /// <param name="radius">distance from center to any of the point</param>
        /// <returns>center of the circle</returns>
        public static ItGePoint3d GetCenter(ItGePoint3d pt1, ItGePoint3d pt2, ItGePoint3d pt3, out double radius)
        {
            double dy1 = pt2.y - pt1.y;
            double dx1 = pt2.x - pt1.x;
            double dy2 = pt3.y - pt2.y;
            double dx2 = pt3.x - pt2.x;
            ItGePoint3d center;
            double x, y, z;
            // A vertical first chord with a horizontal second chord would divide by zero below, so
            // the centre is taken directly from the two chord midpoints.
            if (dx1.Eq(0) && dy2.Eq(0))
            {
                x = 0.5 * (pt2.x + pt3.x);
                y = 0.5 * (pt1.y + pt2.y);
                // Only x and y are solved; z is copied from pt1, so the points must lie in a plane
                // of constant z.
                z = pt1.z;
                center = new ItGePoint3d(x, y, z);
                radius = (center - pt1).length();
                return center;
            }

            // dx1 or dx2 of zero outside the case above gives an infinite slope and a non-finite
            // centre.
            double m1 = dy1 / dx1;
            double m2 = dy2 / dx2;
            // Equal slopes mean collinear points with no circumscribed circle, so null and radius
            // 0 are returned.
            if ((m1 - m2).Eq(0))
            {
                center = null;
                radius = 0;
                return center;
            }

            x = (m1 * m2 * (pt1.y - pt3.y) + m2 * (pt1.x + pt2.x) - m1 * (pt2.x + pt3.x))
                / (2 * (m2 - m1));
            // Derived from the perpendicular bisector of pt1–pt2; m1 of zero divides by zero here.
            y = (-1) * ((x - (pt1.x + pt2.x) / 2) / m1) + (pt1.y + pt2.y) / 2;
            z = pt1.z;
            center = new ItGePoint3d(x, y, z);
            radius = (center - pt1).length();
            return center;

        }

        /// <summary>
        /// Determines whether the given solid is a solid cylinder. [TrueSolids]
        /// </summary>
        /// <param name="solid">a given revit solid.</param>
        /// <returns>true; if the given solid is a cylinder.</returns>
        public static bool IsCylindrical(Solid solid)
        {
            // PC30 specific:
            // we can only use solids - which are cylindrical, meaning at least one face
            // contains a circular section. As we already have a procedure to check if
            // planar faces contain a circle we should use this!
            // For NCX we use the cylindrical faces as pretty much indicator, not a real calculation
            bool retVal = false;

            PlanarFace planar = null;
            // The loop stops early only after both a cylindrical face and a planar face have been
            // seen and the current face is not planar, so the planar face kept is the last planar
            // one seen by then.
            foreach (Face item in solid.Faces)
            {
                // has at least one cylindrical face
                if (item is CylindricalFace)
                    retVal = true;

                if (item is PlanarFace)
                    planar = item as PlanarFace;
                else if (retVal && planar != null)
                    break;
            }

            // A cylindrical face alone is not enough; the chosen planar face must also yield a
            // consistent circle centre, or the solid is not cylindrical.
            if (retVal && planar != null)
            {
                ItGePoint3d center = GetCenter(planar);
                retVal = (center != null);
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether the given solid is rectangular. This means that it must at least contain
        /// 6 faces while every 2 faces contain an allgined normal vector and have a 90 degree 
        /// angle toward the other faces.
        /// </summary>
        /// <param name="solid">solid object to analyze.</param>
        /// <returns>true, if the given solid is rectangular.</returns>
        public static bool IsRectangular(Solid solid)
        {
            if (solid.Faces.Size < 6)
                return false;

            for (FaceSetIterator it = solid.Faces.ForwardIterator();
                it.MoveNext(); )
            {
                // Any non-planar face disqualifies the solid before the pairwise normal check.
                if (!(it.Current is PlanarFace))
                    return false;
            }

            for (FaceSetIterator it1 = solid.Faces.ForwardIterator();
                it1.MoveNext(); )
            {
                var cFace = it1.Current as PlanarFace;
                for (FaceSetIterator it2 = solid.Faces.ForwardIterator();
                    it2.MoveNext(); )
                {
                    var nFace = it2.Current as PlanarFace;
                    XYZ cross = cFace.normal().CrossProduct(nFace.normal());
                    // Parallel or antiparallel normals give a zero cross product and are accepted
                    // without an angle test.
                    if (!cross.EqualsPoint(XYZ.Zero))
                    {
                        double angle = XYZExtension.GetAngle(cFace.normal(), nFace.normal(), cross);
                        double[] angles = {0.0, Math.PI / 2, Math.PI,
                        Math.PI * 3 / 2, Math.PI * 2 };

                        // Every non-parallel pair must be at a multiple of 90 degrees within the
                        // Eq tolerance; a face count of 6 or more is the only count rule enforced.
                        if (!angles.Any(a => angle.Eq(a)))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// check whether the two given vectors point roughly the same way, i.e. make an acute angle.
        /// </summary>
        /// <param name="vec1">vector 1.</param>
        /// <param name="vec2">vector 2.</param>
        /// <returns>true, if the angle between the vectors is acute (equal directions included); false
        /// if it is right or obtuse (opposite directions included)</returns>
        public static bool VectorsHaveApproxSameDirection(ItGeVector3d vec1, ItGeVector3d vec2)
        {
            // since the following algorithm checks which point lies more along vec2 from common point 0,0,0
            // it cannot be determined for perpendicular vectors
            if (vec1.isPerpendicularTo(vec2))
                return false;

            // point is dragged by 100 units along vec1
            ItGePoint3d p1 = new ItGePoint3d();
            // 100 units along vec1 makes the projection difference large enough to tell which end
            // lies further along vec2.
            ItGePoint3d p2 = p1 + 100 * vec1;

            // it is then checked if moving vec2 starting at that point will put it
            // closer to or farther from the original point (0,0,0)
            List<ItGePoint3d> orgVector = new List<ItGePoint3d>();
            orgVector.Add(p1);
            orgVector.Add(p2);
            orgVector.Sort(GeometryComparer.cmpPoint3dOnVector(vec2));

            // calculate the distance from the last point (point with greatest distance along vec2)
            // if this distance is very small, p2 lies further along vec2, so vec1 points the same way
            ItGePoint3d np = orgVector.Last();
            double dist = np.distanceTo(p2);
            // Any nonzero distance, within the Ne tolerance, means the origin sorted last, so the
            // vectors are reported as not sharing a direction.
            if (dist.Ne(0))
                return false;

            return true;
        }
    }
}
