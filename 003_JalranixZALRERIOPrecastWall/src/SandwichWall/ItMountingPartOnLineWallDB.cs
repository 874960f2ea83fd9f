using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.SandwichWall;

public class ItMountingPartOnLineWallDB : ItMountingPartOnLineWall
{
    /// <summary>
    /// Mounting parts on a line wall use the BeamToWall product type.
    /// </summary>
    public ItMountingPartOnLineWallDB()
    {
        m_productType = ProductType.BeamToWall;
    }
}
