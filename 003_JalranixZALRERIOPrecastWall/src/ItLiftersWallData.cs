/*
 * Data-contract record carrying one serialized position; getXDataType overrides the base to report
 * the ItLiftersWallData tag.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastWall
{
    [DataContract]
    public class ItLiftersWallData : ItGenericObjectData
    {
        public ItLiftersWallData()
        {
        }
        [DataMember]
        public Position position { get; set; }

        public override XDataType getXDataType()
        {
            return XDataType.ItLiftersWallData;
        }
    }
}
