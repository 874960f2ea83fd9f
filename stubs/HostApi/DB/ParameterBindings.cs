// Stand-in for the host API's parameter bindings: a shared or project parameter definition bound
// to categories as a type or instance parameter (BindingMap, TypeBinding, InstanceBinding,
// CategorySet), made through Application.Create; binding adds the parameter to the elements of the
// categories. Also ParameterSet's iterator and GraphicsStyle.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CategorySet : APIObject, IEnumerable<Category>
    {
        private readonly List<Category> m_items = new List<Category>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public bool Insert(Category item) { if (Contains(item)) return false; m_items.Add(item); return true; }
        public bool Erase(Category item) => m_items.RemoveAll(c => c.Id == item.Id) > 0;
        public bool Contains(Category item) => item != null && m_items.Any(c => c.Id == item.Id);
        public IEnumerator<Category> GetEnumerator() => m_items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Binding : APIObject { }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding() : base(null) { }
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding() : base(null) { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>The document's parameter bindings, by definition name.</summary>
    public class BindingMap : IEnumerable<Binding>
    {
        private readonly Document m_document;
        /// <summary>
        /// Keyed by definition name, so two definitions with one name share a slot. Revit's map is
        /// keyed by the Definition itself.
        /// </summary>
        private readonly Dictionary<string, (Definition Definition, Binding Binding, ForgeTypeId Group)> m_items = new Dictionary<string, (Definition, Binding, ForgeTypeId)>();
        internal BindingMap(Document document) { m_document = document; }

        public int Size => m_items.Count;
        public Binding this[Definition key] => key != null && m_items.TryGetValue(key.Name, out var item) ? item.Binding : null;
        public bool Contains(Definition key) => key != null && m_items.ContainsKey(key.Name);

        public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            if (key == null || item == null || Contains(key))
                return false;
            return Bind(key, item, groupTypeId);
        }

        public bool Insert(Definition key, Binding item) => Insert(key, item, GroupTypeId.Data);

        public bool ReInsert(Definition key, Binding item, ForgeTypeId groupTypeId) => key != null && item != null && Bind(key, item, groupTypeId);
        public bool ReInsert(Definition key, Binding item) => ReInsert(key, item, GroupTypeId.Data);

        /// <summary>
        /// This only drops the entry, and it needs no open transaction. The parameters already
        /// given to elements stay on them, whereas in Revit removing the binding takes the
        /// parameter off those elements.
        /// </summary>
        public bool Remove(Definition key) => key != null && m_items.Remove(key.Name);

        /// <summary>Binds the definition and gives the elements (or types) of its categories the parameter.</summary>
        private bool Bind(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            m_document.CheckModifiable();
            m_items[key.Name] = (key, item, groupTypeId);
            var categories = new HashSet<ElementId>((item as ElementBinding)?.Categories.Select(c => c.Id) ?? Enumerable.Empty<ElementId>());
            bool types = item is TypeBinding;
            foreach (Element e in m_document.Elements.Where(e => e.Category != null && categories.Contains(e.Category.Id) && (e is ElementType) == types).ToList())
                Give(e, key);
            return true;
        }

        /// <summary>Gives a new element the parameters bound to its category (a shared one carries its GUID).</summary>
        internal void AddTo(Element element)
        {
            foreach (var item in m_items.Values.Where(i => element.Category != null && (i.Binding is TypeBinding) == (element is ElementType)
                && ((ElementBinding)i.Binding).Categories.Any(c => c.Id == element.Category.Id)))
                Give(element, item.Definition);
        }

        private static void Give(Element e, Definition key)
        {
            bool isNew = e.LookupParameter(key.Name) == null;
            Parameter p = e.AddParameter(key.Name, StorageTypeOf(key));
            if (isNew) p.Definition.DataType = key.GetDataType();
            if (key is ExternalDefinition shared) p.GUID = shared.GUID;
        }

        private static StorageType StorageTypeOf(Definition definition)
        {
            ForgeTypeId spec = definition.GetDataType();
            if (spec.Empty() || spec == SpecTypeId.String.Text) return StorageType.String;
            if (spec == SpecTypeId.Int.Integer || spec == SpecTypeId.Boolean.YesNo) return StorageType.Integer;
            if (spec == SpecTypeId.Reference) return StorageType.ElementId;
            return StorageType.Double;
        }

        public IEnumerator<Binding> GetEnumerator() => m_items.Values.Select(i => i.Binding).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Document
    {
        private BindingMap m_bindings;
        public BindingMap ParameterBindings => m_bindings ?? (m_bindings = new BindingMap(this));
    }

    public class ParameterSetIterator : IEnumerator
    {
        private readonly IList<Parameter> m_items;
        private int m_index = -1;
        internal ParameterSetIterator(IEnumerable<Parameter> items) { m_items = items.ToList(); }
        public object Current => m_index >= 0 && m_index < m_items.Count ? m_items[m_index] : null;
        public bool MoveNext() => ++m_index < m_items.Count;
        public void Reset() => m_index = -1;
    }

    public partial class ParameterSet
    {
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(this);
    }

    /// <summary>The graphics style of geometry: its category (a line style is a subcategory of Lines).</summary>
    public class GraphicsStyle : Element
    {
        public Category GraphicsStyleCategory { get; internal set; }
    }

}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Application
    {
        public CategorySet NewCategorySet() => new CategorySet();
        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
        public TypeBinding NewTypeBinding() => new TypeBinding();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public InstanceBinding NewInstanceBinding() => new InstanceBinding();
    }
}
