/*
 * Stores a part's width and compares it with another WidthDescriptor through Eq. A null other, or
 * any non-WidthDescriptor, counts as equal because result starts true.
 */
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class WidthDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        double Width { get; set; }

        public WidthDescriptor() {
        }

        public WidthDescriptor(RevitElement<Part> part) {
            Width = part.PartWidth();
        }

        public bool Equals(DescriptorComparer other) {
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            bool result = true;
            if (other is WidthDescriptor otherEl) {
                result = Width.Eq(otherEl.Width);
            }
            return result;
        }
    }
}
