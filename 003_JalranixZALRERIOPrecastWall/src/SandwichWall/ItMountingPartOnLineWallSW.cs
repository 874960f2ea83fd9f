using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.SandwichWall;

public class ItMountingPartOnLineWallSW : ItMountingPartOnLineWall
{
    /// <summary>
    /// This variant uses the sandwich-wall product type.
    /// </summary>
    public ItMountingPartOnLineWallSW()
    {
        m_productType = ProductType.SandwichWall;
    }
}
