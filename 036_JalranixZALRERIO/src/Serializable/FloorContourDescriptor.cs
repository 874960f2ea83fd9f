/*
 * Captures the outer contours of a floor part as 2D polylines so they can be stored and later
 * compared with another snapshot. The Part constructor picks a view direction, gets the part's
 * contours, drops hole loops and keeps the rest in ListOfContourCurves. If the part's main element
 * is a Floor, the direction comes from the floor's normal; otherwise it comes from the part's own
 * transform. Equals hands the polyline matching to Helper.ContourPolylinesAreEqual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class FloorContourDescriptor : ItBase, DescriptorComparer {
        [DataMember]
        List<ItGePolyline2d> ListOfContourCurves { get; set; }

        /// <summary>
        /// Leaves ListOfContourCurves unset; only the Part constructor fills it.
        /// </summary>
        public FloorContourDescriptor() {
        }

        public FloorContourDescriptor(Part part) {
            fillContourCurves(part);
        }

        private void fillContourCurves(RevitElement<Part> part) {
            // Starting with an empty list means the early return below still leaves a non-null,
            // empty result.
            ListOfContourCurves = new List<ItGePolyline2d>();
            ItGeMatrix3d ecs = part.ecs();
            // The default direction is the Z axis transformed by ecs. A Floor main element
            // replaces it with its normalized normal.
            ItGeVector3d dir = ItGeVector3d.kZAxis.transformBy(ecs);
            Floor floor = part.getMainElement() as Floor;
            if (floor.isNotNull()) {
                dir = floor.normal().normalize();
            }
            List<ItGePolyline2d> contours = part.getContours(-dir, true, false, true, ecs.inverse());
            if (contours.none()) {
                return;
            }
            // markHoles flags the inner loops, so the filter below keeps only outer boundaries.
            contours.markHoles();
            ListOfContourCurves = contours.Where(polyline => !polyline.isHole).ToList();
        }

        public bool Equals(DescriptorComparer other) {
            // A null other counts as equal. So does any other that is not a
            // FloorContourDescriptor, because result starts true and only a matching type replaces
            // it.
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            bool result = true;
            if (other is FloorContourDescriptor otherEl) {
                result = ContourPolylinesAreEqual(otherEl.ListOfContourCurves);
            }
            return result;
        }

        private bool ContourPolylinesAreEqual(List<ItGePolyline2d> otherContourWithoutHoles) {
            return Helper.ContourPolylinesAreEqual(ListOfContourCurves, otherContourWithoutHoles);
        }
    }
}
