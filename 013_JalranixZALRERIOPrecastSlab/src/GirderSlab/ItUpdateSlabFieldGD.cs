/*
 * Field updater for girder slabs: the base uses the girder product type, and ItUpdateSlabElementGD
 * handles per-element updates.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    public class ItUpdateSlabFieldGD : ItUpdateSlabField
    {
        public ItUpdateSlabFieldGD(Document doc) : base(doc, ProductType.ProductTypeSlabGirder)
        {
            updateSlabElement = new ItUpdateSlabElementGD(doc);
        }
    }
}
