/*
 * Stores a part's length and compares it with another LengthDescriptor through Eq. A null other,
 * or a different descriptor type, counts as equal because result starts true.
 */
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class LengthDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        double Length { get; set; }

        public LengthDescriptor() {
        }

        public LengthDescriptor(RevitElement<Part> part) {
            Length = part.PartLength();
        }

        public bool Equals(DescriptorComparer other) {
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            bool result = true;
            if (other is LengthDescriptor otherEl) {
                result = Length.Eq(otherEl.Length);
            }
            return result;
        }
    }
}
