// Stand-in for the host API's FilteredElementIterator (FilteredElementCollector.GetElementIterator),
// InternalDefinition with its parameter type id, ParameterUtils.IsBuiltInParameter and
// Level.FindAssociatedPlanViewId.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementIterator : IEnumerator<Element>
    {
        private readonly IList<Element> m_items;
        private int m_index = -1;
        internal FilteredElementIterator(IEnumerable<Element> items) { m_items = items.ToList(); }
        public Element Current => m_index >= 0 && m_index < m_items.Count ? m_items[m_index] : null;
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++m_index < m_items.Count;
        public void Reset() => m_index = -1;
        public bool IsDone() => m_index >= m_items.Count;
        public void Dispose() { }
    }

    public class InternalDefinition : Definition
    {
        private readonly ForgeTypeId m_typeId;
        internal InternalDefinition(string name, ForgeTypeId typeId) : base(name) { m_typeId = typeId ?? new ForgeTypeId(); }
        /// <summary>The parameter's type id ("revit.local.*" for a parameter defined only in this model).</summary>
        public ForgeTypeId GetTypeId() => m_typeId;
    }

    public partial class Level
    {
        /// <summary>The floor plan view of this level (a plan whose level is this one), else InvalidElementId.</summary>
        public ElementId FindAssociatedPlanViewId() =>
            Document?.Elements.OfType<View>().FirstOrDefault(v => v.ViewType == ViewType.FloorPlan && !v.IsTemplate && v.LevelId == Id)?.Id ?? ElementId.InvalidElementId;
    }
}
