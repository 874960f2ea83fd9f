/*
 * Wraps one Revit edge of an ItSolid and lazily tessellates it into two point lists: one mapped by
 * the solid's m_internToEcs transform and one by m_internToWcs. The lists are built on the first
 * access of LocalPoints, WorldPoints or direction, then cached. length and the comparison
 * operators use the edge's approximate length instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Linq;

namespace Jalranix.ZALRERIO.Geometry
{
    public class ItEdge
    {
        public ItSolid ItSolid { get; private set; }
        public Edge Edge { get; private set; }

        public ReadOnlyCollection<ItGePoint3d> LocalPoints
        {
            get
            {
                if (!m_bPointsLoaded)
                    fillPoints();
                return m_localPoints.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ItGePoint3d> WorldPoints
        {
            get
            {
                if (!m_bPointsLoaded)
                    fillPoints();
                return m_worldPoints.AsReadOnly();
            }
        }

        public double length => Edge.ApproximateLength; 

        public ItGeVector3d direction
        {
            get
            {
                if (!m_bPointsLoaded)
                    fillPoints();
                // Chord from the first to the last tessellated world point, not normalized. Its
                // magnitude is the chord length, and for an arc it gives the chord direction, not
                // a tangent.
                return m_worldPoints.Last() - m_worldPoints[0];
            }
        }

        List<ItGePoint3d> m_localPoints = new List<ItGePoint3d>();
        List<ItGePoint3d> m_worldPoints = new List<ItGePoint3d>();
        bool m_bPointsLoaded;

        public ItEdge(Edge edge, ItSolid solid)
        {
            ItSolid = solid;
            Edge = edge;

            m_bPointsLoaded = false;
        }

        void fillPoints()
        {
            // Set before the null check, so a wrapper without an edge is filled once with empty
            // lists and never retried.
            m_bPointsLoaded = true;

            m_localPoints.Clear();
            m_worldPoints.Clear();

            if (Edge == null)
                return;


            Transform toEcs = ItSolid.m_internToEcs;
            Transform toWcs = ItSolid.m_internToWcs;
            var curvePoints = Edge.Tessellate();

            foreach (var p in curvePoints)
            {
                // Both lists are indexed alike: entry i in each comes from the same tessellated
                // point.
                var newPoint = toEcs.OfPoint(p);
                m_localPoints.Add(new ItGePoint3d(newPoint.X, newPoint.Y, newPoint.Z));

                newPoint = toWcs.OfPoint(p);
                m_worldPoints.Add(new ItGePoint3d(newPoint.X, newPoint.Y, newPoint.Z));
            }
        }

        /// <summary>
        /// Only the ordering operators are defined; == still compares references.
        /// </summary>
        public static bool operator > (ItEdge v1, ItEdge v2) => v1.length > v2.length;

        public static bool operator < (ItEdge v1, ItEdge v2) => v1.length < v2.length;

        public static bool operator >= (ItEdge v1, ItEdge v2) => v1.length >= v2.length;

        public static bool operator <= (ItEdge v1, ItEdge v2) => v1.length <= v2.length;
    }
}
