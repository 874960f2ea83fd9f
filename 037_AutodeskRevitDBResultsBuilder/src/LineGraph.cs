/*
 * Holds one result curve along an element as (U, V) points, where U is the position along the
 * element and V is the value. Convert resamples the curve at new positions, either at relative
 * coordinates or at equal divisions, and reads each new value from the static GetValue
 * interpolation. Multiply and AddMultiplied build load-combination curves: Multiply scales a curve
 * and retags it with the combination id, then AddMultiplied adds further scaled curves index by
 * index. GetMaxValue, GetMinValue and GetValue are static so LineGraphEnvelope can run them on its
 * own point lists. Every transforming method returns a new LineGraph and leaves this one
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Collections.ObjectModel;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the result of linear element type checks along an element.
    /// </summary>
    public class LineGraph: BaseGraph
    {
        /// <summary>
        /// Expected to be ordered by U, since GetValue scans from both ends and Convert reads the
        /// first and last points as the start and end. The constructor copies the incoming sequence
        /// into this list.
        /// </summary>
        private List<UV> points;
        private LinearResultType type;

        /// <summary>
        /// These initial values are always replaced by the constructor arguments.
        /// </summary>
        ForgeTypeId domainDisplayUnitType = new ForgeTypeId();
        ForgeTypeId valueDisplayUnitType = new ForgeTypeId();

        internal LineGraph(IEnumerable<UV> points, ElementId elementId, ElementId loadId, LinearResultType type, ForgeTypeId domainDisplayUnitType,
             ForgeTypeId valueDisplayUnitType)
            : base(elementId, loadId)
        {
            this.type = type;
            this.points = new List<UV>(points);
            this.domainDisplayUnitType = domainDisplayUnitType;
            this.valueDisplayUnitType = valueDisplayUnitType;
        }

        /// <summary>
        /// Returns this instance unchanged in four cases: when there are fewer than two points,
        /// when mode is null, when mode is neither parameter subtype, and when the requested count
        /// is two or less.
        /// </summary>
        internal LineGraph Convert(LineGraphParameters mode)
        {
            if (points.Count <= 1)
                return this;
            LineGraphByCoordinatesParameters coordinatesParams = mode as LineGraphByCoordinatesParameters;
            LineGraphByDivisionParameters divisionParams = mode as LineGraphByDivisionParameters;
            // by coordinates
            if (coordinatesParams != null)
            {
                IList<double> relativeCoordinates = coordinatesParams.RelativeCoordinates;
                // Lists of two or fewer coordinates fall through and leave the graph as it is.
                if (relativeCoordinates.Count > 2)
                {
                    double start = points.First().U;
                    double length = points.Last().U - start;
                    List<UV> newPoints = new List<UV>(relativeCoordinates.Count);
                    for (int i = 0; i < relativeCoordinates.Count; i++)
                    {
                        // Maps each relative coordinate onto the element's U span. For example,
                        // with start 2, last U 6 and relative 0.25, the span is 4 and u = 2 + 0.25
                        // × 4 = 3.
                        double u = start + relativeCoordinates[i] * length;
                        newPoints.Add(new UV(u, GetValue(u)));
                    }
                    return new LineGraph(newPoints, ElementId, LoadId, this.type, this.DomainDisplayUnitType, this.ValueDisplayUnitType);
                }
            }
            // equal divisions
            else if (divisionParams != null)
            {
                int numberOfDivisions = divisionParams.NumberOfDivisionPoints;
                if (numberOfDivisions > 2)
                {
                    double start = points.First().U;
                    // The step is the span divided by numberOfDivisions − 1 intervals. Because the
                    // count is above 2, the divisor is at least 2. For example, 5 points over U
                    // 0..8 give a step of 2 and samples at 0, 2, 4, 6 and 8.
                    double length = (points.Last().U - start) / (numberOfDivisions - 1);
                    List<UV> newPoints = new List<UV>(numberOfDivisions);
                    for (int i = 0; i < numberOfDivisions; i++)
                    {
                        double u = start + i * length;
                        newPoints.Add(new UV(u, GetValue(u)));
                    }
                    return new LineGraph(newPoints, ElementId, LoadId, this.type, this.DomainDisplayUnitType, this.ValueDisplayUnitType);
                }
            }
            return this;
        }

        /// <summary>
        /// Keeps every U and scales only V. The result carries loadCombinationId instead of the
        /// original load id, so it can start a combination sum.
        /// </summary>
        internal LineGraph Multiply(double factor, ElementId loadCombinationId)
        {
            List<UV> newPoints = new List<UV>(points.Count);
            foreach (UV pt in points)
            {
                newPoints.Add(new UV(pt.U, pt.V * factor));
            }
            return new LineGraph(newPoints, this.ElementId, loadCombinationId, this.type, this.DomainDisplayUnitType, this.ValueDisplayUnitType);
        }

        /// <summary>
        /// Adds point by point by index, which assumes both graphs were sampled at the same U
        /// positions. The result keeps this graph's LoadId. If the point counts differ, it returns
        /// an unscaled copy of this graph instead.
        /// </summary>
        internal LineGraph AddMultiplied(double factor, LineGraph lineGraph)
        {
            List<UV> newPoints = new List<UV>(points.Count);
            int n = points.Count;
            IList<UV> otherPts = lineGraph.Points;
            if (n == otherPts.Count)
            {
                for (int i = 0; i < n; i++)
                {
                    UV pt = points[i];
                    newPoints.Add(new UV(pt.U, pt.V + otherPts[i].V * factor));
                }
                return new LineGraph(newPoints, this.ElementId, this.LoadId, this.type, this.DomainDisplayUnitType, this.ValueDisplayUnitType);
            }
            return new LineGraph(this.points, this.ElementId, this.LoadId, this.type, this.DomainDisplayUnitType, this.ValueDisplayUnitType);
        }

        internal static double GetMaxValue(IList<UV> values)
        {
            // An empty list yields 0 rather than an error.
            double res = 0;
            int n = values.Count;
            if (n > 0)
            {
                res = values[0].V;
                for (int i = 1; i < n; i++)
                {
                    double val = values[i].V;
                    if (val > res)
                        res = val;
                }
            }
            return res;
        }

        internal static double GetMinValue(IList<UV> values)
        {
            double res = 0;
            int n = values.Count;
            if (n > 0)
            {
                res = values[0].V;
                for (int i = 1; i < n; i++)
                {
                    double val = values[i].V;
                    if (val < res)
                        res = val;
                }
            }
            return res;
        }

        /// <summary>
        /// The forward scan finds the first point with U ≥ u and the backward scan finds the last
        /// point with U ≤ u, both within 1e-14. If u lies outside the point range, one index stays
        /// −1 and the method returns 0.
        /// </summary>
        internal static double GetValue(IList<UV> values, double u)
        {
            int previous = -1;
            int next = -1;
            int n = values.Count;

            for (int i = 0; i < n; i++)
            {
                if (values[i].U > u - 1.0e-14)
                {
                    next = i;
                    break;
                }
            }

            for (int i = n - 1; i >= 0; i--)
            {
                if (values[i].U < u + 1.0e-14)
                {
                    previous = i;
                    break;
                }
            }

            if (previous >= 0 && next >= 0)
            {
                // An exact hit on a single point makes both indices equal.
                if (next == previous)
                    return values[previous].V;
                double dif = values[next].U - values[previous].U;
                // Points more than 0.002 apart are interpolated linearly. For example, previous
                // (1, 10), next (3, 20) and u = 2 give 10 + 10 × 1 / 2 = 15.
                if (dif > 0.002)
                {
                    return values[previous].V + (values[next].V - values[previous].V) * (u - values[previous].U) / dif;
                }
                else
                {
                    // return value of closest point
                    double mid = 0.5 * (values[next].U + values[previous].U);
                    if (Math.Abs(u - mid) < 1.0e-14)
                    {
                        // return maximum value
                        double val1 = Math.Abs(values[previous].V);
                        double val2 = Math.Abs(values[next].V);
                        if (val1 > val2)
                            return values[previous].V;
                        return values[next].V;
                    }
                    else
                    {
                        if (u < mid)
                            return values[previous].V;
                        else
                            return values[next].V;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// The points in the line graph, ordered by the U parameter.
        /// </summary>
        public ReadOnlyCollection<UV> Points
        {
            // Each call wraps the live list in a new read-only view, so callers cannot change it
            // but still see it as it is.
            get { return new ReadOnlyCollection<UV>(points); }
        }

        /// <summary>
        /// The result type.
        /// </summary>
        public LinearResultType ResultType
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the V value by interpolating the points at the given U coordinate.
        /// </summary>
        /// <param name="u">The U coordinate.</param>
        /// <returns>The V value.</returns>
        public double GetValue(double u)
        {
            return GetValue(points, u);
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
