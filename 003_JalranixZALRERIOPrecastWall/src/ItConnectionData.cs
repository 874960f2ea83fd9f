/*
 * Holds serializable data for one connection: the unique ids of its neighboring connection
 * elements and the 3D start and end points of the part edge it was built from. Initialise runs the
 * base initialisation on a new instance and then copies the edge end points. getElementsToDelete
 * adds to what the base collects. If the instance has no host, every neighbor that still resolves
 * is queued. If it is hosted and any neighbor id is blank or no longer resolves, the neighbors
 * that still resolve are queued together with the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall
{
    [DataContract]
    public class ItConnectionData : ItGenericObjectData
    {
        [DataMember] public List<string> neighboringConnection { get; set; }

        [DataMember] public ItGePoint3d StartPointConnEdge { get; set; }
        [DataMember] public ItGePoint3d EndPointConnEdge { get; set; }

        public ItConnectionData()
        {
            // The list starts empty, so a newly built instance never hands a null list to the
            // loops below or to neighborData.
            this.neighboringConnection = new();
        }

        public static ItConnectionData Initialise(ItGeLineSeg3d connEdge)
        {
            var result = new ItConnectionData();
            // Base initialisation runs on the fresh object before the edge end points are set.
            ItGenericObjectData.Initialise(result);
            result.StartPointConnEdge = connEdge.startPoint;
            result.EndPointConnEdge = connEdge.endPoint;
            return result;
        }

        public override void getElementsToDelete(FamilyInstance fi, List<ElementId> elementsToDelete)
        {
            base.getElementsToDelete(fi, elementsToDelete);
            if (isIdatCreated)
            {
                // Neighbors are only considered when the data was created and either resetWithPart
                // or hostMayNotBeNull is set; otherwise only the base result stands.
                if (resetWithPart || hostMayNotBeNull)
                {
                    // hat kein Host, lösche alle Elemente
                    if (fi.Host == null)
                    {
                        for (int i = 0; i < this.neighboringConnection.Count; i++)
                        {
                            // Blank ids count as missing and never reach GetElement.
                            Element? element = string.IsNullOrWhiteSpace(this.neighboringConnection[i])
                                ? null
                                : fi.Document.GetElement(this.neighboringConnection[i]);
                            if (element != null) elementsToDelete.Add(element.Id);
                        }

                        // Returning here keeps the unhosted instance itself out of this method's
                        // additions; only its neighbors are queued.
                        return;
                    }

                    bool makeNull = false;
                    // Stops at the first blank or unresolvable id, because a single broken link is
                    // enough.
                    for (int i = 0; i < this.neighboringConnection.Count; i++)
                    {
                        Element? element = string.IsNullOrWhiteSpace(this.neighboringConnection[i])
                            ? null
                            : fi.Document.GetElement(this.neighboringConnection[i]);
                        if (element == null)
                        {
                            makeNull = true;
                            break;
                        }
                    }

                    // Example: ids A, B and C, where B was deleted. The scan stops at B, then A
                    // and C are queued, followed by this instance.
                    if (makeNull)
                    {
                        for (int i = 0; i < this.neighboringConnection.Count; i++)
                        {
                            Element? element = string.IsNullOrWhiteSpace(this.neighboringConnection[i])
                                ? null
                                : fi.Document.GetElement(this.neighboringConnection[i]);
                            if (element != null) elementsToDelete.Add(element.Id);
                        }

                        elementsToDelete.Add(fi.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Prüft, ob die Verbindung mit den übergebenen Parts zu tun hat
        /// </summary>
        /// <param name="mountingPart"></param>
        /// <param name="part1"></param>
        /// <param name="part2"></param>
        /// <returns></returns>
        public override bool isConnection(FamilyInstance mountingPart, Part part1, Part part2)
        {
            return isConnection(mountingPart, this.neighboringConnection, part1, part2);
        }

        public override List<string> neighborData()
        {
            // Returns the stored list itself, so callers that change it change this object's data.
            return this.neighboringConnection;
        }

        public override XDataType getXDataType()
        {
            return XDataType.ItConnectionData;
        }
    }
}
