/*
 * Data-contract per-part data for solid slabs: product type Slab in the default constructor, and
 * validity checking passed through to ItSlabElement unchanged.
 */
using System.Runtime.Serialization;
using System.Security.Policy;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    [DataContract]
    public class ItSlabElementSD : ItSlabElement
    {
        public ItSlabElementSD()
            : base(ProductType.Slab)
        {
        }

        public override ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
        {
            return base.checkValidity(part, bTestWeight);
        }
    }
}
