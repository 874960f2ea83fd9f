using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall
{
    /// <summary>
    /// Stored data of a bracing insert placed on a wall part.
    /// </summary>
    [DataContract]
    public class ItBracingInsertData : ItGenericObjectData
    {
        public ItBracingInsertData()
        {
        }

        public ItBracingInsertData(ItGePoint3d point)
        {
            insertPoint = point;
        }

        [DataMember]
        public bool invalidPositionWarningDispatched { get; set; }

        public override XDataType getXDataType()
        {
            return XDataType.BracingInsert;
        }
    }
}
