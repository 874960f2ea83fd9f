/*
 * Data-contract field data for solid slabs. It is built empty with product type Slab, copied from
 * another field, or derived from an ItSlabSD, always through the base constructors.
 */
using System.Runtime.Serialization;
using RalraNia;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    [DataContract]
    public class ItSlabFieldSD : ItSlabField
    {
        public ItSlabFieldSD()
            : base(ProductType.Slab)
        {
        }

        public ItSlabFieldSD(ItSlabFieldSD orig)
            : base(orig)
        {
        }

        public ItSlabFieldSD(ItSlabSD slab)
            : base(slab)
        {
        }
    }
}
