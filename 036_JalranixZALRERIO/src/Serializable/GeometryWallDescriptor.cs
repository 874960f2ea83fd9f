/*
 * Holds four sub-descriptors of a wall part in a fixed order: length, width, thickness and
 * contour. Two such lists are compared position by position, and the first pair that differs makes
 * the result false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class GeometryWallDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        List<DescriptorComparer> DescriptorList { get; set; }

        public GeometryWallDescriptor() {
        }

        public GeometryWallDescriptor(Part part) {
            // The order matters because Equals pairs entries by index, so both sides must be built
            // in this same sequence.
            DescriptorList = new List<DescriptorComparer> {
                new LengthDescriptor(part),
                new WidthDescriptor(part),
                new ThicknessDescriptor(part),
                new WallContourDescriptor(part)
            };
        }

        public bool Equals(DescriptorComparer other) {
            // A null other counts as equal. A non-GeometryWallDescriptor, or one with no list,
            // counts as different.
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            bool result = true;
            GeometryWallDescriptor otherEl = other as GeometryWallDescriptor;
            if (otherEl.isNull()) {
                return false;
            }
            List<DescriptorComparer> otherDescrList = otherEl.DescriptorList;
            if (otherDescrList.isNull()) {
                return false;
            }
            // Loops over this list's count and pairs each entry with the other list's entry at the
            // same index.
            for (int i = 0; i < DescriptorList.Count; i++) {
                // dynamic makes the Equals call bind at run time to the overload that best fits
                // the runtime types of both entries.
                dynamic first = DescriptorList.ElementAt(i);
                dynamic second = otherDescrList.ElementAt(i);
                result = first.Equals(second);
                if (!result) {
                    return false;
                }
            }
            return result;
        }
    }
}
