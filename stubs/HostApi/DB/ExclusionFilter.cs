// Stand-in for the host API's ExclusionFilter (Autodesk.Revit.DB): passes every element but the
// ones whose ids it was given.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ExclusionFilter : ElementFilter
    {
        private readonly HashSet<ElementId> m_excluded;

        public ExclusionFilter(ICollection<ElementId> idsToExclude) : this(idsToExclude, false) { }
        public ExclusionFilter(ICollection<ElementId> idsToExclude, bool inverted) { m_excluded = new HashSet<ElementId>(idsToExclude); Inverted = inverted; }

        internal override bool Matches(Element element) => !m_excluded.Contains(element.Id);
    }
}
