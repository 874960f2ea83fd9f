using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// The values of a line result (line load or line reaction) along one line of a surface
    /// element in one load case.
    /// </summary>
    public class SurfaceLineGraph : BaseGraph
    {
        private List<XYZ> points;
        private List<double> values;
        private SurfaceResultType type;

        ForgeTypeId domainDisplayUnitType = new ForgeTypeId();
        ForgeTypeId valueDisplayUnitType = new ForgeTypeId();

        /// <summary>
        /// Unlike SurfaceGraph, this has no local frame. Nothing checks that points and values have
        /// the same count.
        /// </summary>
        internal SurfaceLineGraph(IEnumerable<XYZ> points, IEnumerable<double> values, ElementId elementId, ElementId loadId, SurfaceResultType type,
            ForgeTypeId domainDisplayUnitType, ForgeTypeId valueDisplayUnitType)
            : base(elementId, loadId)
        {
            // The sequences are copied, so later changes by the caller do not reach the graph.
            this.points = new List<XYZ>(points);
            this.values = new List<double>(values);
            this.type = type;
            this.domainDisplayUnitType = domainDisplayUnitType;
            this.valueDisplayUnitType = valueDisplayUnitType;
        }

        public ReadOnlyCollection<XYZ> Points
        {
            // Each get returns a new read-only view over the copied lists.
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
