using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Events;

namespace Jalranix.ZALRERIO.PrecastSlab
{
/// <summary>
/// MountingPart which can create point on Polyline line.
/// </summary>
public abstract class ItMountingPartOnLineSlab : ItMontingPartOnLine
{
	protected ItMountingPartOnLineSlab()
	{
	}
}
}
