/*
 * A value type that groups the placement data for one fabric sheet: an origin point, two axis
 * segments, two overhang lengths, a FabricLocation, a cover offset and a material id; only this
 * assembly can set them.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.RebarConversion;

public struct CFSDescriptor
{
    public ItGePoint3d Origin { get; internal set; }
    public ItGeLineSeg3d AxisX { get; internal set; }
    public ItGeLineSeg3d AxisY { get; internal set; }
    public double OverhangMinor { get; internal set; }
    public double OverhangMajor { get; internal set; }
    public FabricLocation Location { get; internal set; }
    public double OffsetToCover { get; internal set; }
    public ElementId MaterialId { get; internal set; }
}
