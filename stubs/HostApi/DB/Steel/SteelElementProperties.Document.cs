// Stand-in for the host API's fabrication data of steel elements (Autodesk.Revit.DB.Steel), its
// document-level part: giving elements fabrication data and finding an element by its steel object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelElementProperties
    {
        /// <summary>Gives each element that has no fabrication data its own (a new steel object unique id).</summary>
        public static void AddFabricationInformationForRevitElements(Document document, IList<ElementId> elementIds)
        {
            foreach (ElementId id in elementIds)
            {
                Element e = document.GetElement(id);
                if (e != null && GetSteelElementProperties(e) == null)
                    AddFabricationInformationForRevitElements(e, Guid.NewGuid());
            }
        }

        /// <summary>The steel object unique id of the referenced element; null when it has no fabrication data.</summary>
        public static Guid? GetFabricationUniqueID(Document document, Reference reference)
        {
            Guid uid = GetFabricationUniqueID(document.GetElement(reference.ElementId));
            return uid == Guid.Empty ? (Guid?)null : uid;
        }

        /// <summary>A reference to the element whose fabrication data is the steel object; null when none is.</summary>
        public static Reference GetReference(Document document, Guid uniqueId)
        {
            Element e = uniqueId == Guid.Empty ? null : document.Elements.FirstOrDefault(x => GetFabricationUniqueID(x) == uniqueId);
            return e == null ? null : new Reference(e);
        }
    }
}
