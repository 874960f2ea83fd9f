// Stand-in for the host API's steel connection types and analytical associations
// (Autodesk.Revit.DB.Structure): a connection type's kind (custom, detailed with the guid of its
// steel connection) and its applicability ranges as text; the analytical element associated with a
// physical member; whether a category shows in the user interface.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB.Structure
{
    public partial class StructuralConnectionHandlerType
    {
        public bool Custom { get; set; }
        /// <summary>Whether the type is a detailed steel connection (one of the registered connections, by ConnectionGuid).</summary>
        public bool Detailed { get; set; }
        public Guid ConnectionGuid { get; set; }
        /// <summary>The applicability ranges of the type, as text (see ApplicabilityRangesAccess).</summary>
        public string Ranges { get; set; }

        public bool IsCustom() => Custom;
        public bool IsDetailed() => Detailed;
    }

    public static class AnalyticalToPhysicalRelationship
    {
        private static readonly ConditionalWeakTable<Document, Dictionary<ElementId, ElementId>> s_pairs = new ConditionalWeakTable<Document, Dictionary<ElementId, ElementId>>();

        /// <summary>Associates the analytical element with the physical one (both ways).</summary>
        public static void AddAssociation(Document document, ElementId analyticalId, ElementId physicalId)
        {
            var pairs = s_pairs.GetValue(document, d => new Dictionary<ElementId, ElementId>());
            pairs[analyticalId] = physicalId;
            pairs[physicalId] = analyticalId;
        }

        /// <summary>The element associated with the given one; null when it has none.</summary>
        public static Element GetCounterpart(Document document, ElementId elementId) =>
            s_pairs.TryGetValue(document, out var pairs) && pairs.TryGetValue(elementId, out ElementId other) ? document.GetElement(other) : null;
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Category
    {
        private bool m_hiddenInUI;
        /// <summary>Whether the category shows in the user interface (internal categories do not).</summary>
        public bool IsVisibleInUI { get => !m_hiddenInUI; set => m_hiddenInUI = !value; }
    }
}
