/*
 * Checks one hollowcore part by adding flags on top of the base validity results. The part's main
 * element must be a Floor carrying ItSlabHC data, from which ItHCType.CreateInstance builds the
 * slab type. The part's local extents are then compared with that type's width, with fixed length
 * bounds, and optionally with a weight limit. Flags are combined with bitwise OR, so several can
 * be returned together. The two element-type failures return a single flag and drop the base
 * results.
 */
using System.Diagnostics.CodeAnalysis;

using System.Linq;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry; // ItGeBoundBlock, PartExtensions

using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// Saves the element data for one hollowcore slab element.
    /// </summary>
    [DataContract]
    public class ItSlabElementHC : ItSlabElement
    {
        public ItSlabElementHC() : base(ProductType.PRECAST_SLAB_TYPE) { }

        public override ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
        { 
            ValidityResult iResults = base.checkValidity(part, bTestWeight);
            //testValuesCoupled : : slab_type must be valid
            Element slab = part.getMainElement();
            Floor floor = slab as Floor;
            if (floor is null)
                return ValidityResult.INVALID_ELEMENTTYPE;

            ItSlabHC slabExt = floor.load<ItSlabHC>(ItBase.guid);

            //test geometric data
            ItGeBoundBlock3d l_BoundBlock = part.getLocalExtents();
            // Local extents: Z gives the height, X the width and Y the length, all in feet.
            double precastUnitH = l_BoundBlock.maxPoint.z - l_BoundBlock.minPoint.z;
            double precastUnitW = l_BoundBlock.maxPoint.x - l_BoundBlock.minPoint.x;
            double precastUnitL = l_BoundBlock.maxPoint.y - l_BoundBlock.minPoint.y;

            // Yes. Currently there are no hollowcore slabs without proper slab type.
            // The type is built from this slab's own data (and becomes ItHCType.Instance).
            ItHCType HCTy = slabExt.isNull() ? null : ItHCType.CreateInstance(floor);
            // The type is also null when the slab data is missing or its family symbol can't be
            // found. CreateInstance runs a rolled-back transaction on each call.
            if (HCTy.isNull())
            {
                return ValidityResult.INVALID_ELEMENTTYPE;
            }

            if (precastUnitW.Ne(HCTy.width))
            {
                // For example, with a type width of 3.937 ft, a part 7.9 ft wide is
                // non-producible, while 2.5 ft is checked against the valid-width intervals.
                if (precastUnitW.Ge(2 * HCTy.width))
                    iResults |= ValidityResult.NON_PRODUCIBLE;
                else
                {
                    // An empty interval list accepts any width below twice the type width.
                    bool validWidthFound = HCTy.validElementWidths.none();
                    var validWidts = HCTy.validElementWidths;
                    if (validWidts.Any(interval =>
                        precastUnitW.Ge(interval.lowerBound) && precastUnitW.Le(interval.upperBound)))
                        validWidthFound = true;
                    if (!validWidthFound)
                        iResults |= ValidityResult.INVALID_VALUE;
                }
            }

            // The bounds are in feet: 0.5 m is about 1.640 and 20 m about 65.617.
            var minLenthInch = 0.5.MeterToFeet();
            var maxLenthInch = 20.0.MeterToFeet();
            if (precastUnitL.Lt(minLenthInch) || precastUnitL.Gt(maxLenthInch))
            {
                iResults |= ValidityResult.INVALID_VALUES_COUPLED;
            }


            if (bTestWeight)
            {
                double dMaximalUnitWeight = 10000.0; // kg
                double steelDensity = 2; // kg/dm3
                // The part volume is multiplied by 2000 and compared with 10000. For example, a
                // volume of 4.0 gives 8000 and passes, while 6.0 gives 12000 and is flagged.
                double dElementWeight = part.volume() * 1000 * steelDensity /*kg/m*/;
                if (dElementWeight.Gt(dMaximalUnitWeight))
                    iResults |= ValidityResult.INVALID_WEIGHT;
            }

            return iResults;
        }

        /// <summary>
        /// Clones this member's values to the given argument's
        /// </summary>
        /// <param name="elementData"></param>
        public override void convertPartData(ItBase elementData)
        {
            // No hollowcore-specific fields are copied; this only forwards to the base class.
            base.convertPartData(elementData);
        }
    }
}
