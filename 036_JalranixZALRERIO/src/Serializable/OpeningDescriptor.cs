/*
 * Records the ids of the openings found from a part's planar faces and reports whether any id from
 * a given set is among them. It does not implement DescriptorComparer, so part equality never
 * looks at it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable {
    [DataContract]
    class OpeningDescriptor : ItBase {
        [DataMember]
        List<long> IdsOfOpenings { get; set; }

        public OpeningDescriptor() {
        }

        public OpeningDescriptor(Part part) {
            fillOpeningIds(part);
        }

        private void fillOpeningIds(RevitElement<Part> part) {
            List<Face> planarFaces;
            // The planar faces returned through out are discarded; only the ids are kept.
            IdsOfOpenings = part.GetWallOpeningFromPlanarFaces(out planarFaces).ToList();
            
        }

        public bool HasAtLeastOneDeletedOpening(ISet<long> idsOfComparing) {
			
            // An empty set returns false, and the loop stops at the first id that is found.
            foreach (long id in idsOfComparing) {
                if (IdsOfOpenings.Contains(id)) {
                    return true;
                }
            }
            return false;
        }
    }
}
