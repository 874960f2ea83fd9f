/*
 * Core girder slab data kept on a floor. Its constructors fix the girder product type or copy an
 * existing slab, including reinfTypeArea. The three factory methods create the matching girder
 * element, field and assembly data objects.
 */
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    /// <summary>
    /// This is the core data for a girder slab
    /// IT is put on a Floor
    /// </summary>
    [DataContract]
    public class ItSlabGD : ItSlab
    {
        #region Constructor

        public ItSlabGD() : base(ProductType.productGD) { }

        public ItSlabGD(ItSlabGD orig) : base(orig)
        {
            reinfTypeArea = orig.reinfTypeArea;
        }

        public ItSlabGD(Document doc, double dSlabHeight) : base(ProductType.productGD) { }

        public override ItBase createExtendedDataElement()
        {
            return new ItSlabElementGD();
        }

        public override ItBase createExtendedDataField()
        {
            return new ItSlabFieldGD();
        }

        public override ItBase createExtendedDataAssembly()
        {
            return new ItSlabAssemblyGD();
        }

        #endregion
    }
}
