/*
 * Serializable record holding a level uid string. Construction and deserialization set the same
 * three inherited flags, so new and restored instances start alike.
 */
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO {
    [DataContract]
    public class ItSectionData : ItGenericObjectData {
        [DataMember]
        public string levelUid { get; set; }

        public ItSectionData() {
            isIdatCreated = true;
            resetWithPart = true;
            this.hostMayNotBeNull = true;
        }

        /// <summary>
        /// Needed because the data contract serializer does not run the constructor.
        /// </summary>
        [OnDeserialized]
        public void onDeserialized( StreamingContext context ) {
            isIdatCreated = true;
            resetWithPart = true;
            this.hostMayNotBeNull = true;
        }

        public override XDataType getXDataType() {
            return XDataType.ItSectionData;
        }
    }
} // namespace Jalranix.ZALRERIO
