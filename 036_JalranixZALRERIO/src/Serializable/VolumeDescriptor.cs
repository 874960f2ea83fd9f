/*
 * Stores a part's volume and compares it with another VolumeDescriptor, passing an explicit
 * tolerance of 0.0001 to Eq. Length, width and thickness call Eq without a tolerance. A null other
 * or another descriptor type counts as equal.
 */
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class VolumeDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        double Volume { get; set; }

        public VolumeDescriptor() {
        }

        public VolumeDescriptor(RevitElement<Part> part) {
            Volume = part.volume();
        }

        public bool Equals(DescriptorComparer other) {
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            bool result = true;
            if (other is VolumeDescriptor otherEl) {
                result = Volume.Eq(otherEl.Volume, 0.0001);
            }
            return result;
        }
    }
}
