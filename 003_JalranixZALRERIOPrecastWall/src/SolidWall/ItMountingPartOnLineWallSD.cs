/*
 * Mounting-part-on-line handling whose constructor fixes the product type to WallSD.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
	public class ItMountingPartOnLineWallSD : ItMountingPartOnLineWall
	{
		public ItMountingPartOnLineWallSD()
		{
			m_productType = ProductType.WallSD;
		}
	}
}
