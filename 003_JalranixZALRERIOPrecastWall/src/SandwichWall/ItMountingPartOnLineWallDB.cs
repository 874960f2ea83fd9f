using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.SandwichWall;

public class ItMountingPartOnLineWallDB : ItMountingPartOnLineWall
{
    /// <summary>
    /// Mounting parts on a double wall use the double-wall product type.
    /// </summary>
    public ItMountingPartOnLineWallDB()
    {
        m_productType = ProductType.DoubleWall;
    }
}
