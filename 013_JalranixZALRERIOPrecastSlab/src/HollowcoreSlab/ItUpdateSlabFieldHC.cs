/*
 * Hollowcore field updater: the base is set up for the hollowcore product, and a hollowcore
 * element updater for the same document is installed.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItUpdateSlabFieldHC : ItUpdateSlabField
    {
        public ItUpdateSlabFieldHC(Document doc) : base(doc, ProductType.productHC)
        {
            updateSlabElement = new ItUpdateSlabElementHC(doc);
        }
    }
}
