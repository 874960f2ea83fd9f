/*
 * Data-contract solid-slab settings. It acts as a factory returning the solid-slab element, field
 * and assembly data types, so each level of the slab tree gets the SD subclass. The copy
 * constructor copies reinfTypeArea on top of what the base copy does.
 */
using System.Runtime.Serialization;
using RalraNia;
using Autodesk.Revit.DB;
using static Autodesk.Revit.DB.SpecTypeId;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    [DataContract]
    public class ItSlabSD : ItSlab
    {
        public ItSlabSD()
            : base(ProductType.Slab)
        {
        }

        public ItSlabSD(Document doc, double dSlabHeight)
            : base(ProductType.Slab)
        {
        }

        public ItSlabSD(ItSlabSD orig)
            : base(orig)
        {
            // Copied explicitly here in addition to the base copy.
            this.reinfTypeArea = orig.reinfTypeArea;
        }

        public override ItBase createExtendedDataElement()
        {
            return new ItSlabElementSD();
        }

        public override ItBase createExtendedDataField()
        {
            return new ItSlabFieldSD();
        }

        public override ItBase createExtendedDataAssembly()
        {
            return new ItSlabAssemblySD();
        }
    }
}
