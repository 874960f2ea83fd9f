/*
 * Girder-slab variant of the on-line mounting part; the constructor only sets the product type to
 * girder.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    public class ItMountingPartOnLineSlabGD : ItMountingPartOnLineSlab
    {
        public ItMountingPartOnLineSlabGD() : base()
        {
            m_productType = ProductType.productGD;
        }
    }
}
