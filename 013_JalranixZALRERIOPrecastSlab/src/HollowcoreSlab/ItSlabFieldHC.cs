using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// container class for a slab element.
    /// is put in an extensible storage of each resp. field when the production
    /// technology is changed.
    /// </summary>
    [DataContract]
    public class ItSlabFieldHC : ItSlabField
    {
        /// <summary>
        /// slab type can only be initialized empty
        /// </summary>
        [Obsolete("only for internal use")]
        public ItSlabFieldHC()
        {
            // needed to serialize to xml file
            this.productType = ProductType.PRECAST_SLAB_TYPE;
        }

        /// <summary>
        /// These are stored alongside the base field data. The strands type is never set by the
        /// slab constructor below.
        /// </summary>
        [DataMember]
        public string slabTypeName { get; set; }

        [DataMember]
        public ItHCStrandsTypeString strandsTypeName { get; set; }

        /// <summary>
        /// Only the slab type name is taken from the slab, in addition to what the base copies.
        /// </summary>
        public ItSlabFieldHC(ItSlabHC slab) : base(slab)
        {
            slabTypeName = slab.slabTypeName;
        }

        /// <summary>
        /// for copying - passed through only?
        /// </summary>
        /// <param name="orig"></param>
        public ItSlabFieldHC(ItSlabFieldHC orig) : base(orig)
        {
            slabTypeName = orig.slabTypeName;
            strandsTypeName = orig.strandsTypeName;
        }
    }
}
