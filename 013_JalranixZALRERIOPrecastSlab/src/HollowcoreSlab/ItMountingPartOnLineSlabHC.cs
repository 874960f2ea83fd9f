using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// statefull implementation of a mounting part
    /// manages a part element.
    /// </summary>
    public class ItMountingPartOnLineSlabHC : ItMountingPartOnLineSlab
    {
        /// <summary>
        /// Fixes the product type to the precast slab type.
        /// </summary>
        public ItMountingPartOnLineSlabHC() : base() { m_productType = ProductType.PRECAST_SLAB_TYPE; }
    }
}
