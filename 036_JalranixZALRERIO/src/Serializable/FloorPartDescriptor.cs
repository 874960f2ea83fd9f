/*
 * Bundles the volume, outer contour and opening ids of one floor part into a single serializable
 * record. Equals checks volume first, then contour, and stops at the first mismatch. Openings play
 * no part in equality and are queried separately through HasAtLeastOneDeletedOpening. The static
 * guid is excluded from the data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
     [DataContract]
    public class FloorPartDescriptor : ItBase, DescriptorComparer {
		[DataMember]
        VolumeDescriptor VolDescriptor { get; set; }

        [DataMember]
        FloorContourDescriptor ContourDescriptor { get; set; }

        [DataMember]
        OpeningDescriptor OpeningDescriptor { get; set; }

        [IgnoreDataMember]
        public static readonly Guid guid = new Guid("CFADD517-5978-4EF1-B935-311F75B45D0E");

        public FloorPartDescriptor() {
        }
        
        /// <summary>
        /// All three sub-descriptors are built from the same part, so together they describe one
        /// state of it.
        /// </summary>
        public FloorPartDescriptor(Part part) {
            VolDescriptor = new VolumeDescriptor(part);
            ContourDescriptor = new FloorContourDescriptor(part);
            OpeningDescriptor = new OpeningDescriptor(part);
        }
        
        public bool Equals(DescriptorComparer other) {
            // A null other counts as equal. A different descriptor type, or one missing its volume
            // or contour descriptor, counts as different.
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            FloorPartDescriptor otherEl = other as FloorPartDescriptor;
            if (otherEl.isNull()) {
                return false;
            }
            VolumeDescriptor otherVol = otherEl.VolDescriptor;
            if (otherVol.isNull()) {
                return false;
            }
            // Checking volume first means a volume mismatch returns before any contour polylines
            // are compared.
            bool result = VolDescriptor.Equals(otherVol);
            if (!result) {
                return result;
            }
            FloorContourDescriptor otherContour = otherEl.ContourDescriptor;
            if (otherContour.isNull()) {
                return false;
            }
            return ContourDescriptor.Equals(otherContour);
        }

        /// <summary>
        /// Returns true when any of the given ids is among the opening ids recorded for this part.
        /// </summary>
        public bool HasAtLeastOneDeletedOpening(ISet<long> idsOfComparing) {
            return OpeningDescriptor.HasAtLeastOneDeletedOpening(idsOfComparing);
        }
    }
}
