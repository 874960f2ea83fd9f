/*
 * Hollowcore slab updater: the base is set up for the hollowcore product, and separate hollowcore
 * field and element updaters for the same document are wired in.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItUpdateSlabHC : ItUpdateSlab
    {
        public ItUpdateSlabHC(Document doc) : base(doc, ProductType.productHC)
        {
            this.updateSlabField = new ItUpdateSlabFieldHC(doc);
            this.updateSlabElement = new ItUpdateSlabElementHC(doc);
        }
    }
}
