/*
 * Combines the geometry descriptor and the opening ids of one wall part into a serializable
 * record. Equals compares only the geometry. Openings are queried separately through
 * HasAtLeastOneDeletedOpening. The static guid is excluded from the data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    public class WallPartDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        GeometryWallDescriptor GeomDescriptor { get; set; }

        [DataMember]
        OpeningDescriptor OpeningDescriptor { get; set; }

        [IgnoreDataMember]
        public static readonly Guid guid = new Guid("FA4D9FF3-D2B4-419D-94EE-F157D009CC62");

        public WallPartDescriptor() {
        }

        /// <summary>
        /// Both parts are built from the same part instance, so they describe one state of it.
        /// </summary>
        public WallPartDescriptor(Part part) {
            GeomDescriptor = new GeometryWallDescriptor(part);
            OpeningDescriptor = new OpeningDescriptor(part);
        }

        public bool Equals(DescriptorComparer other) {
            // A null other counts as equal. A different type, or one missing its geometry
            // descriptor, counts as different.
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            WallPartDescriptor otherEl = other as WallPartDescriptor;
            if (otherEl.isNull()) {
                return false;
            }
            GeometryWallDescriptor otherDescriptor = otherEl.GeomDescriptor;
            if (otherDescriptor.isNull()) {
                return false;
            }
            return GeomDescriptor.Equals(otherDescriptor);
        }

        /// <summary>
        /// Returns true when any of the given ids is among this wall part's recorded opening ids.
        /// </summary>
        public bool HasAtLeastOneDeletedOpening(ISet<long> idsOfComparing) {
            return OpeningDescriptor.HasAtLeastOneDeletedOpening(idsOfComparing);
        }
    }
}
