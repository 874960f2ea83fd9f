/*
 * Serializable record holding an element uid string; after deserialization it sets three inherited
 * flags on the restored instance.
 */
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO {
    [DataContract]
    public class ItIdentityData : ItGenericObjectData {
        [DataMember]
        public string elementUid { get; set; }

        /// <summary>
        /// Only deserialization sets these flags here; a newly constructed instance keeps whatever
        /// the base class gives them.
        /// </summary>
        [OnDeserialized]
        public void onDeserialized( StreamingContext context ) {
            isIdatCreated = true;
            resetWithPart = true;
            this.hostMayNotBeNull = true;
        }

        public override XDataType getXDataType() {
            return XDataType.ItIdentityData;
        }
    }
} // namespace Jalranix.ZALRERIO
