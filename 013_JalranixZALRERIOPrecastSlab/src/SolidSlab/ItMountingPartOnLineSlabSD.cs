/*
 * Solid-slab mounting part on a line; its constructor sets the product type to Slab after the base
 * constructor runs.
 */
using System.Security.Policy;
using RalraNia;
using Autodesk.Revit.DB;
using static Autodesk.Revit.DB.SpecTypeId;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    public class ItMountingPartOnLineSlabSD : ItMountingPartOnLineSlab
    {
        public ItMountingPartOnLineSlabSD()
            : base()
        {
            m_productType = ProductType.Slab;
        }
    }
}
