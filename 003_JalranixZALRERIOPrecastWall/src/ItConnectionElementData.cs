/*
 * Holds serializable data for a connection element placed along several connection lines. It
 * stores the unique ids of the built-in neighbour parts and whether the element should be ignored
 * in the Unitechnik display. Initialise sets that flag to true and then runs the base
 * initialisation. getElementsToDelete adds to the base result. An unhosted instance queues all
 * neighbour parts that still resolve. A hosted one queues those parts plus itself as soon as any
 * stored id is blank or dangling. isConnection and neighborData pass the id list to the base
 * logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall
{
    /// <summary>
    /// wenn ein Connection-Element an mehreren Connection-Lines platziert wird, wie z.B. Gelenke
    /// </summary>
    [DataContract]
    public class ItConnectionElementData : ItGenericObjectData
    {
        /// <summary>
        /// Each entry is looked up through Document.GetElement. Blank or whitespace entries are
        /// treated as missing.
        /// </summary>
        [DataMember]
        public List<string> neighbourBuiltInParts { get; set; }

        /// <value>
        /// Sollen verbindung, über die gesamte Länge, die die verbundene Parts gemeinsam haben, in der anzeige von Unitechnik ignoriert werden?
        /// </value>
        [DataMember] public bool IgnoreInUnitechnik { get; set; }

        /// <summary>
        /// The parameterless constructor leaves IgnoreInUnitechnik false; only Initialise sets it
        /// to true.
        /// </summary>
        public ItConnectionElementData()
        {
            this.neighbourBuiltInParts = new List<string>();
        }

        public static ItConnectionElementData Initialise()
        {
            var data = new ItConnectionElementData();
            // The flag is set before the base initialisation runs on the same object.
            data.IgnoreInUnitechnik = true;
            ItGenericObjectData.Initialise(data);
            return data;
        }

        public override void getElementsToDelete(FamilyInstance fi, List<ElementId> elementsToDelete)
        {
            base.getElementsToDelete(fi, elementsToDelete);
            if (this.isIdatCreated)
            {
                // Without resetWithPart or hostMayNotBeNull, or before the data is created,
                // nothing beyond the base result is queued.
                if (this.resetWithPart || this.hostMayNotBeNull)
                {
                    // Element ist nicht gehostet, alle built in Parts löschen
                    if (fi.Host == null)
                    {
                        // The element has no host, so every neighbour part that still resolves is
                        // queued, and the return keeps the instance itself out.
                        for (int i = 0; i < this.neighbourBuiltInParts.Count; i++)
                        {
                            Element? element = string.IsNullOrWhiteSpace(this.neighbourBuiltInParts[i])
                                ? null
                                : fi.Document.GetElement(this.neighbourBuiltInParts[i]);
                            if (element != null) elementsToDelete.Add(element.Id);
                        }

                        return;
                    }

                    bool makeNull = false;
                    // The first blank or unresolvable id is enough to mark the whole group for
                    // removal.
                    for (int i = 0; i < this.neighbourBuiltInParts.Count; i++)
                    {
                        Element? element = string.IsNullOrWhiteSpace(this.neighbourBuiltInParts[i])
                            ? null
                            : fi.Document.GetElement(this.neighbourBuiltInParts[i]);
                        if (element == null)
                        {
                            makeNull = true;
                            break;
                        }
                    }

                    // Example: ids P, Q and R, where R is gone. P and Q are queued, then this
                    // instance.
                    if (makeNull)
                    {
                        for (int i = 0; i < this.neighbourBuiltInParts.Count; i++)
                        {
                            Element? element = string.IsNullOrWhiteSpace(this.neighbourBuiltInParts[i])
                                ? null
                                : fi.Document.GetElement(this.neighbourBuiltInParts[i]);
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
            // The overload gets this object's neighbour id list to compare against the two parts.
            return isConnection(mountingPart, this.neighbourBuiltInParts, part1, part2);
        }

        public override List<string> neighborData()
        {
            // Returns the live list, so changes made by callers persist in the serialized data.
            return this.neighbourBuiltInParts;
        }

        public override XDataType getXDataType()
        {
            return XDataType.ItConnectionElementData;
        }
    }
}
