using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the result of linear element type checks along an element in a load combination.
    /// </summary>
    public class LineGraphEnvelope : BaseGraph
    {
        private LinearResultType type;
        /// <summary>
        /// Both lists start as copies of the same graph and hold, per index, the largest and
        /// smallest value seen so far.
        /// </summary>
        private List<UV> topPoints;
        private List<UV> bottomPoints;

        ForgeTypeId domainDisplayUnitType = new ForgeTypeId();
        ForgeTypeId valueDisplayUnitType = new ForgeTypeId();

        internal LineGraphEnvelope(LineGraph lineGraph)
            : base(lineGraph.ElementId, lineGraph.LoadId)
        {
            this.type = lineGraph.ResultType;
            // Separate lists are kept so that replacing a point in one bound leaves the other
            // bound untouched.
            topPoints = new List<UV>(lineGraph.Points);
            bottomPoints = new List<UV>(lineGraph.Points);
            domainDisplayUnitType = lineGraph.DomainDisplayUnitType;
            valueDisplayUnitType = lineGraph.ValueDisplayUnitType;
        }

        /// <summary>
        /// Merges one component by index. Its points must lie at the same U positions as the seed
        /// graph, but only the point count is checked; a component with a different count is
        /// ignored. The stored U values are always kept.
        /// </summary>
        internal void AddComponent(IList<UV> points)
        {
            int count = points.Count;
            if (count == topPoints.Count)
            {
                for (int i = 0; i < count; i++)
                {
                    if (points[i].V > topPoints[i].V)
                        topPoints[i] = new UV(topPoints[i].U, points[i].V);
                }
            }
            if (count == bottomPoints.Count)
            {
                for (int i = 0; i < count; i++)
                {
                    if (points[i].V < bottomPoints[i].V)
                        bottomPoints[i] = new UV(bottomPoints[i].U, points[i].V);
                }
            }
        }

        /// <summary>
        /// The top points in the line graph, ordered by the U parameter.
        /// </summary>
        public ReadOnlyCollection<UV> TopPoints
        {
            get { return new ReadOnlyCollection<UV>(topPoints); }
        }

        /// <summary>
        /// The bottom points in the line graph, ordered by the U parameter.
        /// </summary>
        public ReadOnlyCollection<UV> BottomPoints
        {
            get { return new ReadOnlyCollection<UV>(bottomPoints); }
        }

        /// <summary>
        /// The result type.
        /// </summary>
        public LinearResultType ResultType
        {
            get { return type; }
        }
        
        /// <summary>
        /// Gets the V value of the top points by interpolating between the points at the given U coordinate.
        /// </summary>
        /// <param name="u">The U coordinate.</param>
        /// <returns>The V value.</returns>
        public double GetTopValue(double u)
        {
            // Uses the same interpolation as LineGraph, so outside the U range this returns 0.
            return LineGraph.GetValue(topPoints, u);
        }

        /// <summary>
        /// Gets the V value of the bottom points by interpolating between the points at the given U coordinate.
        /// </summary>
        /// <param name="u">The U coordinate.</param>
        /// <returns>The V value.</returns>
        public double GetBottomValue(double u)
        {
            return LineGraph.GetValue(bottomPoints, u);
        }

        /// <summary>
        /// Finds the maximum value among the top points.
        /// </summary>
        /// <returns>The maximum value.</returns>
        public double GetTopMaxValue()
        {
            // Returns 0 when there are no points.
            return LineGraph.GetMaxValue(topPoints);
        }

        /// <summary>
        /// Finds the minimum value among the bottom points.
        /// </summary>
        /// <returns>The minimum value.</returns>
        public double GetBottomMinValue()
        {
            return LineGraph.GetMinValue(bottomPoints);
        }

        /// <summary>
        /// The display unit type for the domain.
        /// </summary>
        public ForgeTypeId DomainDisplayUnitType
        {
            get { return domainDisplayUnitType; }
        }

        /// <summary>
        /// The display unit type for the value.
        /// </summary>
        public ForgeTypeId ValueDisplayUnitType
        {
            get { return valueDisplayUnitType; }
        }
    }
}
