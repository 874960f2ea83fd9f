using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace MivoVel
{
    /// <summary>
    /// Finds the elements that assemblies and parts were made from.
    /// </summary>
    public static class DbUtils
    {
        /// <summary>
        /// The unique id of the assembly's main member: its first member that is a part or a host
        /// element (wall, floor), else its first member; null for an empty assembly.
        /// </summary>
        public static string GetMainMemberId(AssemblyInstance assembly)
        {
            Document document = assembly.Document;
            List<Element> members = assembly.GetMemberIds().OrderBy(id => id.Value).Select(document.GetElement).Where(e => e != null).ToList();
            Element main = members.FirstOrDefault(e => e is Part || e is HostObject) ?? members.FirstOrDefault();
            return main?.UniqueId;
        }

        /// <summary>
        /// The element the part was made from, following parts made from parts down to the
        /// original element; null when the part has no source element.
        /// </summary>
        public static Element GetMainElement(Part part)
        {
            return GetOriginalElements(part).FirstOrDefault();
        }

        /// <summary>
        /// The original (non-part) elements the part was made from.
        /// </summary>
        public static List<Element> GetOriginalElements(Part part)
        {
            var originals = new List<Element>();
            foreach (LinkElementId source in part.GetSourceElementIds())
            {
                Element element = part.Document.GetElement(source.HostElementId);
                if (element is Part sourcePart)
                    originals.AddRange(GetOriginalElements(sourcePart));
                else if (element != null)
                    originals.Add(element);
            }
            return originals;
        }
    }
}
