using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// The values of one surface result over the nodes of one element in one load case or
    /// combination, with the local frame the values are expressed in.
    /// </summary>
    public class SurfaceGraph : BaseGraph
    {
        private List<XYZ> points;
        private List<double> values;
        private SurfaceResultType type;
        private Transform localCoordinateSystem;

        ForgeTypeId domainDisplayUnitType = new ForgeTypeId();
        ForgeTypeId valueDisplayUnitType = new ForgeTypeId();

        internal SurfaceGraph(IEnumerable<XYZ> points, IEnumerable<double> values, ElementId elementId, ElementId loadId, SurfaceResultType type,
            Transform localCoordinateSystem, ForgeTypeId domainDisplayUnitType, ForgeTypeId valueDisplayUnitType)
            : base(elementId, loadId)
        {
            // The sequences are copied, so later changes by the caller do not reach the graph.
            this.points = new List<XYZ>(points);
            this.values = new List<double>(values);
            this.type = type;
            this.localCoordinateSystem = localCoordinateSystem;
            this.domainDisplayUnitType = domainDisplayUnitType;
            this.valueDisplayUnitType = valueDisplayUnitType;
        }

        /// <summary>
        /// Returns a new graph with every value scaled, the same nodes, and the combination's id as
        /// load id. Factor 1.5 on [2, -4] gives [3, -6].
        /// </summary>
        internal SurfaceGraph Multiply(double factor, ElementId loadCombinationId)
        {
            return new SurfaceGraph(points, values.Select(v => v * factor), ElementId, loadCombinationId, type, localCoordinateSystem, domainDisplayUnitType, valueDisplayUnitType);
        }

        /// <summary>
        /// Adds factor times the other graph's values node by node; a graph over other nodes leaves
        /// the values as they are.
        /// </summary>
        internal SurfaceGraph AddMultiplied(double factor, SurfaceGraph surfaceGraph)
        {
            // Only the value counts are compared, not the points. Graphs with equal counts are
            // added index by index: [1, 2] plus 0.5 × [10, 20] gives [6, 12].
            IList<double> other = surfaceGraph.Values;
            if (other.Count != values.Count)
                return new SurfaceGraph(points, values, ElementId, LoadId, type, localCoordinateSystem, domainDisplayUnitType, valueDisplayUnitType);
            return new SurfaceGraph(points, values.Select((v, i) => v + other[i] * factor), ElementId, LoadId, type, localCoordinateSystem, domainDisplayUnitType, valueDisplayUnitType);
        }

        public ReadOnlyCollection<XYZ> Points
        {
            // Each get returns a new read-only view, so callers cannot change the graph's lists.
            get { return new ReadOnlyCollection<XYZ>(points); }
        }

        public ReadOnlyCollection<double> Values
        {
            get { return new ReadOnlyCollection<double>(values); }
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
