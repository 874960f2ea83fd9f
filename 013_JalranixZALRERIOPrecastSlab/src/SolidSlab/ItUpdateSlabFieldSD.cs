/*
 * Slab field updater for the slab product type that uses the solid-slab element updater.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    public class ItUpdateSlabFieldSD : ItUpdateSlabField
    {
        public ItUpdateSlabFieldSD(Document doc) : base(doc, ProductType.kSlab)
        {
            updateSlabElement = new ItUpdateSlabElementSD(doc);
        }
    }
}
