/*
 * Extended data saved on a slab part, with a part check that accepts every part.
 */
using RalraNia;
using Autodesk.Revit.DB;

using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;
namespace Jalranix.ZALRERIO.PrecastSlab
{
    [DataContract]
    public class ItSlabElement : ItBasePart, IItSlabBase
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ItSlabElement() : base() { }

        public ItSlabElement(ProductType productType) : base(productType) { }

        #endregion

        #region Methods


        /// <summary>
        /// Always Valid, whatever the part or weight flag, so ItSlabAssembly's loop over parts
        /// never stops on slab element data.
        /// </summary>
        public override ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
        {
            return ValidityResult.Valid;
        } // public ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)

        #endregion

    } // public class ItSlabElement
}//namespace Jalranix.ZALRERIO.PrecastSlab
