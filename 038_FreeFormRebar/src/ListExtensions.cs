/*
 * Extension helpers for Revit geometry lists. They cover lazy inclusive slicing of a list, the
 * polyline length of a point sequence, wrapping curves as BentCurve objects with one shared
 * bending radius, and the planar angle between two points. Two text builders turn curves or points
 * into multi-line CAD command text. Each walks its list once, appends lines to a StringBuilder and
 * finishes with an empty line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    public static class ListExtensions
    {
        /// <summary>
        /// This method makes a selection of elements, from a source.
        /// Source is selected from the index fromIndex till the index toIndex.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        /// <returns></returns>
        public static IEnumerable<TSource> IndexRange<TSource>(this IList<TSource> source, int fromIndex, int toIndex)
        {
            // Both bounds are inclusive and nothing runs until enumeration: IndexRange(2, 4)
            // yields items 2, 3 and 4, and fromIndex greater than toIndex yields nothing.
            var currIndex = fromIndex;
            while (currIndex <= toIndex)
            {
                yield return source[currIndex];
                currIndex++;
            }
        }

        /// <summary>
        /// Computes the approximate length of a curve defined by control points.
        /// </summary>
        /// <param name="controlPoints">The control points of the curve.</param>
        /// <returns>The approximate length of the curve.</returns>
        public static double computeApproximateLength(this IList<XYZ> controlPoints)
        {
            if (controlPoints == null || controlPoints.Count < 2)
                return 0;

            // Sums straight distances between consecutive points, so the result is the control
            // polygon's length, not the true curve's: (0,0,0), (3,4,0), (3,4,12) gives 5 + 12 =
            // 17.
            double length = 0;
            for (int i = 1; i < controlPoints.Count; i++)
            {
                length += controlPoints[i - 1].DistanceTo(controlPoints[i]);
            }
            return length;
        }


        /// <summary>
        /// This function transforms Curves to BentCurves. The Curves must satisfy the prerequisite that
        /// The end of the first should be the start of the second.
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="bendingRadius"></param>
        /// <returns></returns>
        public static IList<BentCurve> toBentBar(this IList<Curve> bar, double bendingRadius)
        {
            // Each curve becomes one BentCurve with the same radius, in input order; null or empty
            // input returns null rather than an empty list.
            IList<BentCurve> bentBars           = new List<BentCurve>();

            if (bar != null && bar.Count > 0)
            {
                for (int i = 0; i < bar.Count; i++)
                {
                    bentBars.Add(new BentCurve(bar[i], bendingRadius));
                }
            }
            else
            {
                return null;
            }

            if (bentBars.Count > 0)
            {
                return bentBars;
            }
            return null;
        }

        public static double angleInRadTo(this XYZ v1, XYZ v2)
        {
            // Only X and Y are used, so Z is ignored; Atan2 gives -π to π from the positive X
            // axis, e.g. (0,0,0) to (0,1,0) gives π/2, which angleInDegTo turns into 90.
            return Math.Atan2(v2.Y - v1.Y, v2.X - v1.X);
        }

        public static double angleInDegTo(this XYZ v1, XYZ v2)
        {
            return v1.angleInRadTo(v2) * 180 / Math.PI;
        }

        public static string toCadCoo(this IList<Curve> bar)
        {
            // Null or empty input gives an empty string, not null.
            if (bar == null || bar.Count == 0)
                return "";
            var cooString = new System.Text.StringBuilder();
            for(int i = 0; i < bar.Count; i++) 
            { 
                // Each segment is tested as Line, then Arc, then HermiteSpline; a curve of any
                // other type adds no text.
                var line = bar[i] as Line;
                if(line != null)
                {
                    // A line first resets to world coordinates, so its end points are written as
                    // world X,Y,Z values.
                    cooString.AppendLine($"ucs w l ");
                    cooString.AppendLine(string.Join(",", [bar[i].GetEndPoint(0).X.ToString(), bar[i].GetEndPoint(0).Y.ToString(), bar[i].GetEndPoint(0).Z.ToString()]));
                    cooString.AppendLine(string.Join(",", [bar[i].GetEndPoint(1).X.ToString(), bar[i].GetEndPoint(1).Y.ToString(), bar[i].GetEndPoint(1).Z.ToString()])+ " ");
                    continue;

                }
                var arc = (bar[i] as Arc);
                if (arc != null)
                {
                    var sp = (bar[i] as Arc).GetEndPoint(0);
                    var ep = (bar[i] as Arc).GetEndPoint(1);
                    // Evaluate with normalized parameter 0.5 gives the arc's midpoint, so the arc
                    // can be written through three points.
                    var midp = (bar[i] as Arc).Evaluate(0.5, true);
                    XYZ origin = arc.Center;
                    XYZ yAxis = arc.Normal.Normalize();
                    // The transform puts the origin at the arc centre, with the arc's X and Y
                    // directions as axes and its normal as Z. Writing origin, origin + BasisX and
                    // origin + BasisY defines that plane as the user coordinate system. Mapping
                    // start, mid and end through the inverse then gives local points with Z near
                    // zero, so only X and Y are written.
                    Transform t = Transform.Identity;
                    t.Origin = origin;
                    t.BasisX = arc.XDirection;
                    t.BasisY = arc.YDirection;
                    t.BasisZ = yAxis;
                    cooString.AppendLine($"ucs n 3point {string.Join(",", [t.Origin.X, t.Origin.Y, t.Origin.Z])} {string.Join(",", [(t.Origin + t.BasisX).X, (t.Origin + t.BasisX).Y, (t.Origin + t.BasisX).Z])} {string.Join(",", [(t.Origin + t.BasisY).X, (t.Origin + t.BasisY).Y, (t.Origin + t.BasisY).Z])}");
                    cooString.AppendLine($"arc {string.Join(",", [t.Inverse.OfPoint(sp).X.ToString(), t.Inverse.OfPoint(sp).Y.ToString()])} {string.Join(",", [t.Inverse.OfPoint(midp).X.ToString(), t.Inverse.OfPoint(midp).Y.ToString()])} {string.Join(",", [t.Inverse.OfPoint(ep).X.ToString(), t.Inverse.OfPoint(ep).Y.ToString()])}");
                    // Returning to world coordinates keeps later segments in world values.
                    cooString.AppendLine($"ucs w ");
                    continue;
                }
                var spline = bar[i] as HermiteSpline;
                if(spline != null)
                {
                    // A spline is written as its control points rather than points on the curve,
                    // one X,Y,Z per line after the spl keyword.
                    var pts = spline.ControlPoints.ToList();
                    for(int j = 0; j < pts.Count; j++) 
                    { 
                        if(j == 0)
                            cooString.AppendLine($"spl ");
                        if(j == pts.Count - 1)
                        {
                            cooString.AppendLine($"{string.Join(",", [pts[j].X, pts[j].Y, pts[j].Z.ToString()+" "])}");
                            continue;
                        }
                        cooString.AppendLine($"{string.Join(",", [pts[j].X, pts[j].Y, pts[j].Z])}");

                    }
                    continue;
                }
            }
            cooString.AppendLine("");
            return cooString.ToString();
        }
        public static string toCadCoo(this IList<XYZ> points)
        {
            // Null or empty lists give an empty string; otherwise the 3dpoly keyword comes once,
            // before the point lines.
            if(points == null || points.Count == 0)
                return "";
            var cooString = new System.Text.StringBuilder();
            for(int i = 0; i < points.Count; i++) 
            { 
                if(i == 0)
                    cooString.AppendLine($"3dpoly");
                cooString.AppendLine(string.Join(",", [points[i].X.ToString(), points[i].Y.ToString(), points[i].Z.ToString()]));
                cooString.AppendLine(string.Join(",", [points[i].X.ToString(), points[i].Y.ToString(), points[i].Z.ToString()]));
            }
            cooString.AppendLine("");
            return cooString.ToString();
        }

    }
}
