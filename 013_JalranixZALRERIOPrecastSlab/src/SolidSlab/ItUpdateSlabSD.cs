/*
 * Slab updater for the slab product type that wires in the solid-slab field and element updaters,
 * both built for the same document.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    /// <summary>
    /// Класс для апдейта армирования плит
    /// </summary>
    public class ItUpdateSlabSD : ItUpdateSlab
    {
        public ItUpdateSlabSD(Document doc) : base(doc, ProductType.kSlab)
        {
            updateSlabField = new ItUpdateSlabFieldSD(doc);
            updateSlabElement = new ItUpdateSlabElementSD(doc);
        }
    }
}
