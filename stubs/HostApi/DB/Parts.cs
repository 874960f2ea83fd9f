// Stand-in for the host API's parts and assemblies: Part (a piece of a divided element),
// PartUtils, AssemblyInstance and AssemblyType.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Part : Element
    {
        /// <summary>The elements this part was made from.</summary>
        internal List<ElementId> SourceIds { get; set; } = new List<ElementId>();
        public ICollection<LinkElementId> GetSourceElementIds() => SourceIds.Select(id => new LinkElementId(id)).ToList();
    }

    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }
        public ElementId HostElementId { get; }
        public ElementId LinkInstanceId => ElementId.InvalidElementId;
        public ElementId LinkedElementId => ElementId.InvalidElementId;
    }

    public static class PartUtils
    {
        public static ICollection<ElementId> GetAssociatedParts(Document document, ElementId elementId, bool includePartsWithAssociatedParts, bool includeAllChildren)
            => document.Elements.OfType<Part>().Where(p => p.SourceIds.Contains(elementId)).Select(p => p.Id).ToList();
        public static bool HasAssociatedParts(Document document, ElementId elementId) => GetAssociatedParts(document, elementId, false, false).Count > 0;
    }

    public class AssemblyType : ElementType { }

    public class AssemblyInstance : Element
    {
        internal List<ElementId> MemberIds { get; set; } = new List<ElementId>();
        public string AssemblyTypeName { get => Name; set { Name = value; Document?.NoteModified(Id); } }
        public ICollection<ElementId> GetMemberIds() => MemberIds.ToList();
    }
}
