using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Specifies how subset of points have to be able. Indeed, points are specified relatively to a normalized element
    /// (between 0 and 1). (0.0, 1.0) means all points. (0.0, 0.5, 1.0) are the extremities and the middle of the element
    /// </summary>
    public class LineGraphByCoordinatesParameters : LineGraphParameters
    {
        /// <summary>
        /// Relative to the element: 0 is the first point and 1 the last. LineGraph.Convert only
        /// resamples when there are more than two values.
        /// </summary>
        private List<double> relativeCoordinates;

        /// <summary>
        /// Constructs a LineGraphByCoordinatesParameters object with an unknown unit system.
        /// </summary>
        public LineGraphByCoordinatesParameters(IEnumerable<double> relativeCoordinates) : this(relativeCoordinates, UnitsSystem.Unknown) { }

        /// <summary>
        /// Constructs a LineGraphByCoordinatesParameters object.
        /// </summary>
        /// <param name="relativeCoordinates">The relative coordinates of the sampled points.</param>
        /// <param name="unitSystem">The unit system that for the LineGraph.</param>
        public LineGraphByCoordinatesParameters(IEnumerable<double> relativeCoordinates, UnitsSystem unitSystem) : base(unitSystem)
        {
            // Copied, so later changes to the caller's collection have no effect.
            this.relativeCoordinates = new List<double>(relativeCoordinates);
        }

        /// <summary>
        /// List of relative coordinates of the sampled points.
        /// </summary>
        public ReadOnlyCollection<double> RelativeCoordinates
        {
            // Builds a new read-only view on each call; the stored list cannot be modified through
            // it.
            get { return new ReadOnlyCollection<double>(relativeCoordinates); }
        }
    }
}
