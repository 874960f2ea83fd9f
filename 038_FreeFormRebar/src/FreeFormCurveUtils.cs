using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    public static class FreeFormCurveUtils
    {
        /// <summary>
        /// Points evenly spread over each curve by normalized parameter, both ends included.
        /// </summary>
        public static IList<XYZ> CustomTessellate(List<Curve> curves, int numberOfPoints)
        {
            var points = new List<XYZ>();
            foreach (Curve curve in curves)
            {
                for (int i = 0; i < numberOfPoints; i++)
                {
                    points.Add(curve.Evaluate(numberOfPoints == 1 ? 0.0 : (double)i / (numberOfPoints - 1), true));
                }
            }
            return points;
        }
    }
}
