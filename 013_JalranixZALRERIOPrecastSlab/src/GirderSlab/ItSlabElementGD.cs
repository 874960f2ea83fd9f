/*
 * Girder-slab element data tied to the girder product type; its validity check passes part and
 * weight flag to the base unchanged.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    [DataContract]
    public class ItSlabElementGD : ItSlabElement
    {
        public ItSlabElementGD() : base(ProductType.productGD) { }
        public override ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
        {
            return base.checkValidity(part, bTestWeight);
        }
    }
}
