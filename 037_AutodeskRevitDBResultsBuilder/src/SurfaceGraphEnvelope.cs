using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// The largest and smallest values at each node of a surface graph over several load cases.
    /// </summary>
    public class SurfaceGraphEnvelope : BaseGraph
    {
        private SurfaceResultType type;
        private List<XYZ> points;
        private List<double> maxValues;
        private List<double> minValues;
        private Transform localCoordinateSystem;

        ForgeTypeId domainDisplayUnitType = new ForgeTypeId();
        ForgeTypeId valueDisplayUnitType = new ForgeTypeId();

        /// <summary>
        /// Starts with max and min both equal to the first graph's values, and keeps that graph's
        /// load id.
        /// </summary>
        internal SurfaceGraphEnvelope(SurfaceGraph surfaceGraph)
            : base(surfaceGraph.ElementId, surfaceGraph.LoadId)
        {
            type = surfaceGraph.ResultType;
            points = new List<XYZ>(surfaceGraph.Points);
            // Separate lists, so max and min can move apart.
            maxValues = new List<double>(surfaceGraph.Values);
            minValues = new List<double>(surfaceGraph.Values);
            localCoordinateSystem = surfaceGraph.LocalCoordinateSystem;
            domainDisplayUnitType = surfaceGraph.DomainDisplayUnitType;
            valueDisplayUnitType = surfaceGraph.ValueDisplayUnitType;
        }

        /// <summary>
        /// Widens the envelope by the values of one more graph over the same nodes; values over
        /// other nodes are left out.
        /// </summary>
        internal void AddComponent(IList<double> values)
        {
            // A different count is ignored without error and the bounds stay as they were. Points
            // are never compared.
            if (values.Count != maxValues.Count)
                return;
            // Max [3, 1] and min [3, 1] with [5, -2] added become max [5, 1] and min [3, -2]. A
            // NaN fails both comparisons and never enters the bounds.
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] > maxValues[i])
                    maxValues[i] = values[i];
                if (values[i] < minValues[i])
                    minValues[i] = values[i];
            }
        }

        public ReadOnlyCollection<XYZ> Points
        {
            // Read-only views, so only AddComponent changes the bounds.
            get { return new ReadOnlyCollection<XYZ>(points); }
        }

        public ReadOnlyCollection<double> MaxValues
        {
            get { return new ReadOnlyCollection<double>(maxValues); }
        }

        public ReadOnlyCollection<double> MinValues
        {
            get { return new ReadOnlyCollection<double>(minValues); }
        }

        public SurfaceResultType ResultType
        {
            get { return type; }
        }

        public Transform LocalCoordinateSystem
        {
            get { return localCoordinateSystem; }
        }

        public ForgeTypeId DomainDisplayUnitType
        {
            get { return domainDisplayUnitType; }
        }

        public ForgeTypeId ValueDisplayUnitType
        {
            get { return valueDisplayUnitType; }
        }
    }
}
