using System;

namespace Autodesk.Revit.DB.Infrastructure;

/// <summary>
/// Represents the endpoint of a horizontal curve element.
/// </summary>
public class HorizontalCurveEndpoint
{
    /// <summary>
    /// Station location along the alignment for this endpoint.
    /// </summary>
    public double Station { get; internal set; }

    /// <summary>
    /// The type of the curve segment preceding the endpoint
    /// </summary>
    public HorizontalCurveType PreviousCurveType { get; internal set; }

    /// <summary>
    /// The type of the curve segment proceeding the endpoint
    /// </summary>
    public HorizontalCurveType NextCurveType { get; internal set; }

    /// <summary>
    /// Maps the geometry engine's segment kind onto the public categories; any kind without an
    /// explicit case throws instead of being silently reported as Unknown.
    /// </summary>
    internal static HorizontalCurveType ToHorizontalCurveType(Aec.AlignmentCLR.HCurveType hCurveType)
    {
        switch (hCurveType)
        {
            case Aec.AlignmentCLR.HCurveType.empLine:
                return HorizontalCurveType.Line;
            case Aec.AlignmentCLR.HCurveType.empArc:
                return HorizontalCurveType.Arc;
            case Aec.AlignmentCLR.HCurveType.empSpiral:
                return HorizontalCurveType.Spiral;
            // empNone means no segment on that side, such as at either end of the alignment, and
            // is reported as Unknown rather than rejected.
            case Aec.AlignmentCLR.HCurveType.empNone:
                return HorizontalCurveType.Unknown;
            default:
                throw new InvalidOperationException("Curve type not supported.");
        }
    }

    /// <summary>
    /// Internal so instances are created and their properties filled only from within this
    /// assembly.
    /// </summary>
    internal HorizontalCurveEndpoint()
    {
    }
}
