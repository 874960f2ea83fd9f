using System.Collections.Generic;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The outline of a part seen along a view direction, as 2d polylines.
    /// </summary>
    internal static class PartContourExtensions
    {
        internal static List<ItGePolyline2d> getContours(this RevitElement<Part> part, ItGeVector3d viewDirection, bool forceCalculate, bool openingIsPositive, bool combineTrimOpenings, ItGeMatrix3d transform)
        {
            var result = new List<ItGePolyline2d>();
            var contour = part?.getSingleContour(viewDirection, false, combineTrimOpenings, transform);
            if (contour != null)
            {
                result.Add(contour);
            }
            return result;
        }
    }
}
