using Aec.AlignmentCLR;
using System;

namespace Autodesk.Revit.DB.Infrastructure
{
    /// <summary>
    /// This class is the class that stores information about a horizontal curve endpoint,
    /// and the types of the previous and the subsequent curves.
    /// </summary>
    public class HorizontalCurveEndpoint
    {
        /// <summary>
        /// Station at this endpoint
        /// </summary>
        public double Station { get; internal set; }

        /// <summary>
        /// Type of the previous curve.
        /// </summary>
        public HorizontalCurveType PreviousCurveType { get; internal set; }

        /// <summary>
        /// Type of the next curve.
        /// </summary>
        public HorizontalCurveType NextCurveType { get; internal set; }

        /// <summary>
        /// Maps an alignment engine curve type onto this model's curve type; each engine value maps
        /// to exactly one value here.
        /// </summary>
        internal static HorizontalCurveType ToHorizontalCurveType(Aec.AlignmentCLR.HCurveType hCurveType)
        {
            switch (hCurveType)
            {
                case Aec.AlignmentCLR.HCurveType.HCprLine:
                    return HorizontalCurveType.Line;

                case Aec.AlignmentCLR.HCurveType.HCprArc:
                    return HorizontalCurveType.Arc;

                case Aec.AlignmentCLR.HCurveType.HCprSpiral:
                    return HorizontalCurveType.Spiral;

                case Aec.AlignmentCLR.HCurveType.HCprUnknown:
                    return HorizontalCurveType.Unknown;

                default:
                    // Any engine curve type without its own case above ends here and throws, so a
                    // curve kind added to the alignment engine fails loudly instead of silently
                    // mapping to Unknown.
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("Curve type not supported.");
            }
        }

        /// <summary>
        /// Internal so that only this assembly creates endpoints and sets their station and curve
        /// types.
        /// </summary>
        internal HorizontalCurveEndpoint()
        {
        }
    }
}
