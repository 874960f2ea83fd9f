/*
 * Captures the outer contours of a wall part, seen along its Y axis transformed by ecs, together
 * with the wall's Flipped flag, and compares both against another descriptor. Hole loops are
 * dropped before storing. The remaining polylines are matched through
 * Helper.ContourPolylinesAreEqual after the flip flags agree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class WallContourDescriptor : ItBase, DescriptorComparer {
        /// <summary>
        /// Stays false when the part yields no wall, so such parts compare as unflipped.
        /// </summary>
        [DataMember]
        bool flippedWall;

        [DataMember]
        public List<ItGePolyline2d> ListOfContourCurves { get; set; }

        public WallContourDescriptor() {
        }

        public WallContourDescriptor(RevitElement<Part> part) {
            fillContourCurves(part);
            Wall wall = part.getWall();
            if (wall.isNotNull()) {
                flippedWall = wall.Flipped;
            }

        }

        private void fillContourCurves(RevitElement<Part> part) {
            ListOfContourCurves = new List<ItGePolyline2d>();
            ItGeMatrix3d ecs = part.ecs();
            // No main element overrides the direction here, unlike in the floor contour
            // descriptor.
            ItGeVector3d dir = ItGeVector3d.kYAxis.transformBy(ecs);
            List<ItGePolyline2d> contours = part.getContours(dir, true, false, true, ecs.inverse());
            contours.markHoles();
            ListOfContourCurves = contours.Where(polyline => !polyline.isHole).ToList();
        }

        public bool Equals(DescriptorComparer other) {
            // A null other counts as equal; any type other than WallContourDescriptor counts as
            // different.
            if (other.isNull()) {
                return true;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            WallContourDescriptor otherEl = other as WallContourDescriptor;
            if (otherEl.isNull()) {
                return false;
            }
            // A flipped wall and an unflipped one differ even when their contours match.
            if (flippedWall != otherEl.flippedWall) {
                return false;
            }
            return ContourPolylinesAreEqual(otherEl.ListOfContourCurves);
        }

        private bool ContourPolylinesAreEqual(List<ItGePolyline2d> otherContourWithoutHoles) {
            return Helper.ContourPolylinesAreEqual(ListOfContourCurves, otherContourWithoutHoles);
        }
    }
}
