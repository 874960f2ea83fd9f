/*
 * Top-level girder slab updater that connects the girder-specific field and element updaters, both
 * working on the same document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;



namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    public class ItUpdateSlabFlg : ItUpdateSlab
    {

        public ItUpdateSlabFlg(Document doc) : base(doc, ProductType.ProductTypeSlabGirder)
        {
            updateSlabField = new ItUpdateSlabFieldGD(doc);
            updateSlabElement = new ItUpdateSlabElementGD(doc);
        }
    }
}
