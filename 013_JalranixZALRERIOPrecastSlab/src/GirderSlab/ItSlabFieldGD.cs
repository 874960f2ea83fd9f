/*
 * Girder-slab field data whose constructors set the girder product type, copy another girder
 * field, or build from a girder slab, all through the base.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Runtime.Serialization;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    [DataContract]
    public class ItSlabFieldGD : ItSlabField
    {
        #region public methods

        public ItSlabFieldGD() : base(ProductType.productGD) { }

        public ItSlabFieldGD(ItSlabFieldGD orig) : base(orig) { }

        public ItSlabFieldGD(ItSlabGD slab) : base(slab) { }

        #endregion
    }
}
