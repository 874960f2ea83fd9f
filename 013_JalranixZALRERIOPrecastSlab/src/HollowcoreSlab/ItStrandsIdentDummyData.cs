/*
 * Marker data type whose only behaviour is reporting StrandsIdentDummyExtData as its extended-data
 * type.
 */
namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItStrandsIdentDummyData : ItGenericObjectData
    {
        public override XDataType getXDataType()
        {
            return XDataType.StrandsIdentDummyExtData;
        }
    }
}
