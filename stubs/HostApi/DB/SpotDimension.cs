// Stand-in for the host API's references and spot dimensions: a Reference to an element, a
// ReferenceArray, and SpotDimension with the references it measures.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ElementReferenceType { REFERENCE_TYPE_NONE, REFERENCE_TYPE_LINEAR, REFERENCE_TYPE_SURFACE, REFERENCE_TYPE_FOREIGN, REFERENCE_TYPE_INSTANCE, REFERENCE_TYPE_CUT_EDGE, REFERENCE_TYPE_MESH, REFERENCE_TYPE_SUBELEMENT }

    public class Reference : APIObject
    {
        public Reference(Element element) { ElementId = element.Id; }
        internal Reference(ElementId elementId) { ElementId = elementId; }
        /// <summary>A reference to a piece of the element's geometry, named by stable (e.g. "0:3:SURFACE").</summary>
        internal Reference(ElementId elementId, string stable) { ElementId = elementId; Stable = stable; }
        public ElementId ElementId { get; }
        internal string Stable { get; }
        /// <summary>Where a ray met the referenced geometry (references found by ReferenceIntersector), else null.</summary>
        public XYZ GlobalPoint { get; internal set; }
        /// <summary>The kind of geometry referenced, read from the stable name: a face, an edge (or curve), an end point, or the element.</summary>
        public ElementReferenceType ElementReferenceType =>
            Stable == null ? ElementReferenceType.REFERENCE_TYPE_NONE
            : Stable.Contains("/") ? ElementReferenceType.REFERENCE_TYPE_NONE
            : Stable.EndsWith("SURFACE") ? ElementReferenceType.REFERENCE_TYPE_SURFACE
            : Stable.EndsWith("LINEAR") ? ElementReferenceType.REFERENCE_TYPE_LINEAR
            : ElementReferenceType.REFERENCE_TYPE_NONE;

        /// <summary>The reference written by ConvertToStableRepresentation; null when its element is not in the document.</summary>
        public static Reference ParseFromStableRepresentation(Document document, string representation)
        {
            if (string.IsNullOrEmpty(representation))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The representation is empty.", nameof(representation));
            int colon = representation.IndexOf(':');
            Element element = document.GetElement(colon < 0 ? representation : representation.Substring(0, colon));
            if (element == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The representation names no element of the document.", nameof(representation));
            return colon < 0 ? new Reference(element) : new Reference(element.Id, representation.Substring(colon + 1));
        }

        /// <summary>"unique id of the element" or "unique id:stable part" for a piece of its geometry.</summary>
        public string ConvertToStableRepresentation(Document document)
        {
            string uid = document.GetElement(ElementId)?.UniqueId ?? ElementId.ToString();
            return Stable == null ? uid : uid + ":" + Stable;
        }
    }

    public class ReferenceArray : APIObject, IEnumerable<Reference>
    {
        private readonly List<Reference> m_items = new List<Reference>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public Reference this[int index] => m_items[index];
        public void Append(Reference reference) => m_items.Add(reference);
        public IEnumerator<Reference> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_items.GetEnumerator();
    }

    public class SpotDimension : Dimension
    {
        public ReferenceArray References { get; } = new ReferenceArray();
    }
}
