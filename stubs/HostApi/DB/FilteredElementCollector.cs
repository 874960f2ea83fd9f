// Stand-in for the host API's FilteredElementCollector and element filters: filters the elements
// of a stand-in Document (or of a view, or of a given id set) by class, category and element type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter : IDisposable
    {
        public bool Inverted { get; protected set; }
        internal abstract bool Matches(Element element);
        public bool PassesFilter(Element element) => Matches(element) != Inverted;
        public bool PassesFilter(Document document, ElementId id) => PassesFilter(document.GetElement(id));
        public void Dispose() { }
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type m_type;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) { m_type = type; Inverted = inverted; }
        internal override bool Matches(Element element) => m_type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId m_category;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) { m_category = categoryId; Inverted = inverted; }
        internal override bool Matches(Element element) => element.Category != null && element.Category.Id == m_category;
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<ElementId> m_categories;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) { m_categories = new HashSet<ElementId>(categoryIds); }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
        {
            m_categories = new HashSet<ElementId>(categories.Select(c => new ElementId(c))); Inverted = inverted;
        }
        internal override bool Matches(Element element) => element.Category != null && m_categories.Contains(element.Category.Id);
    }

    public class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter() : this(false) { }
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }
        internal override bool Matches(Element element) => element is ElementType;
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> m_filters;
        public LogicalOrFilter(ElementFilter a, ElementFilter b) { m_filters = new List<ElementFilter> { a, b }; }
        public LogicalOrFilter(IList<ElementFilter> filters) { m_filters = filters.ToList(); }
        internal override bool Matches(Element element) => m_filters.Any(f => f.PassesFilter(element));
    }

    public class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> m_filters;
        public LogicalAndFilter(ElementFilter a, ElementFilter b) { m_filters = new List<ElementFilter> { a, b }; }
        public LogicalAndFilter(IList<ElementFilter> filters) { m_filters = filters.ToList(); }
        internal override bool Matches(Element element) => m_filters.All(f => f.PassesFilter(element));
    }

    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document m_document;
        private readonly IEnumerable<Element> m_source;
        private readonly List<Func<Element, bool>> m_filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            m_document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            m_source = document.Elements;
        }

        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            if (!(document.GetElement(viewId) is View))
                throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.", "viewId");
            // Elements seen in a view: the model elements and the elements owned by that view.
            m_filters.Add(e => !(e is ElementType) && !(e is View) && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId));
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            var ids = new HashSet<ElementId>(elementIds);
            m_filters.Add(e => ids.Contains(e.Id));
        }

        private FilteredElementCollector Where(Func<Element, bool> filter) { m_filters.Add(filter); return this; }

        public FilteredElementCollector OfClass(Type type) => Where(e => type.IsInstanceOfType(e));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => OfCategoryId(new ElementId(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => e.Category != null && e.Category.Id == categoryId);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WhereElementIsViewIndependent() => Where(e => e.OwnerViewId == ElementId.InvalidElementId);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) { var set = new HashSet<ElementId>(ids); return Where(e => !set.Contains(e.Id)); }
        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            var mine = this.ToList();
            var union = new HashSet<ElementId>(mine.Concat(other).Select(e => e.Id));
            m_filters.Clear();
            return Where(e => union.Contains(e.Id));
        }

        private IEnumerable<Element> Matching() => m_source.Where(e => m_filters.All(f => f(e))).ToList();

        public IList<Element> ToElements() => Matching().ToList();
        public ICollection<ElementId> ToElementIds() => Matching().Select(e => e.Id).ToList();
        public Element FirstElement() => Matching().FirstOrDefault();
        public ElementId FirstElementId() => FirstElement()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Matching().Count();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(Matching());
        public IEnumerator<Element> GetEnumerator() => Matching().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }
}
