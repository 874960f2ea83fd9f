/*
 * Stores a part's thickness and compares it with another ThicknessDescriptor through Eq. A null
 * other, or any non-ThicknessDescriptor, counts as equal because result starts true.
 */
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class ThicknessDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        double Thickness { get; set; }

        public ThicknessDescriptor() {
        }

        public ThicknessDescriptor(RevitElement<Part> part) {
            Thickness = part.thickness();
        }

        public bool Equals(DescriptorComparer other) {
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            bool result = true;
            if (other is ThicknessDescriptor otherEl) {
                result = Thickness.Eq(otherEl.Thickness);
            }
            return result;
        }
    }
}
