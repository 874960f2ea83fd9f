// Stand-in for the host API's Element, Category and Parameter: an element of a stand-in Document
// with its class, category, type, name, named and built-in parameters, and location fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element : IDisposable
    {
        internal readonly Dictionary<string, Parameter> m_parameters = new Dictionary<string, Parameter>();

        public Element() { }
        protected Element(Document document) { Document = document; }

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Guid UniqueGuid { get; internal set; } = Guid.NewGuid();
        public string UniqueId => UniqueGuid.ToString();
        public virtual string Name { get; set; } = string.Empty;
        public Category Category { get; internal set; }
        public ElementId TypeId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId AssemblyInstanceId { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>
        /// Setting Pinned needs no open transaction in this stub; Revit throws when it is set
        /// outside one.
        /// </summary>
        public bool Pinned { get; set; }
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        public virtual bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;

        public ElementId GetTypeId() => TypeId;
        /// <summary>
        /// This stub checks neither the transaction nor the type; Revit throws outside a
        /// transaction or for a type that does not suit the element.
        /// </summary>
        public ElementId ChangeTypeId(ElementId typeId) { TypeId = typeId; Document?.NoteModified(Id); return Id; }

        public Parameter LookupParameter(string name) => m_parameters.TryGetValue(name, out Parameter p) ? p : null;
        public Parameter get_Parameter(BuiltInParameter parameterId) => LookupParameter(parameterId.ToString()) ?? ComputedParameter(parameterId);
        /// <summary>The shared parameter of this GUID (bound from a shared-parameter file); a model file gives a family's shared parameter under its GUID as the name.</summary>
        public Parameter get_Parameter(Guid guid) => m_parameters.Values.FirstOrDefault(p => p.GUID == guid) ?? LookupParameter(guid.ToString());
        public IList<Parameter> GetParameters(string name) => m_parameters.Values.Where(p => p.Definition.Name == name).ToList();
        public ParameterSet Parameters { get { var set = new ParameterSet(); foreach (Parameter p in m_parameters.Values) set.Insert(p); return set; } }

        /// <summary>Adds (or returns) a parameter of this element; the stand-in's model reader and the tests fill elements with it.</summary>
        internal Parameter AddParameter(string name, StorageType storageType, bool readOnly = false)
        {
            if (!m_parameters.TryGetValue(name, out Parameter p))
                m_parameters[name] = p = new Parameter(this, name, storageType) { IsReadOnly = readOnly };
            return p;
        }

        /// <summary>What the element makes of a parameter set on it (the host regenerates what follows from it); nothing by default.</summary>
        internal virtual void ParameterSet(Parameter parameter) { }

        public virtual void Dispose() { }
    }

    public class ElementType : Element
    {
        public string FamilyName { get; internal set; } = string.Empty;

        /// <summary>A copy of the type under a new name, with the same family and its own copies of the parameter values.</summary>
        public ElementType Duplicate(string name)
        {
            Document.CheckModifiable();
            var copy = (ElementType)MemberwiseClone();
            typeof(Element).GetField(nameof(m_parameters), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, new Dictionary<string, Parameter>());
            foreach (Parameter p in m_parameters.Values)
            {
                Parameter c = copy.AddParameter(p.Definition.Name, p.StorageType, p.IsReadOnly);
                switch (p.StorageType)
                {
                    case StorageType.Double: if (p.HasValue) c.Set(p.AsDouble()); break;
                    case StorageType.Integer: if (p.HasValue) c.Set(p.AsInteger()); break;
                    case StorageType.String: if (p.HasValue) c.Set(p.AsString()); break;
                    case StorageType.ElementId: if (p.HasValue) c.Set(p.AsElementId()); break;
                }
            }
            // The new name is not checked in this stub; Revit throws when it is already in use.
            copy.Name = name;
            copy.UniqueGuid = Guid.NewGuid();
            return Document.AddElement(copy);
        }
    }

    public partial class Category
    {
        internal Category(ElementId id, string name) { Id = id; Name = name; }
        public ElementId Id { get; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory => (BuiltInCategory)Id.Value;

        public static Category GetCategory(Document document, BuiltInCategory category) => document.GetCategory(category);
        public static Category GetCategory(Document document, ElementId categoryId) => document.GetCategory((BuiltInCategory)categoryId.Value);
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
        /// <summary>The kind of value (a spec id); empty for text, integers and ids.</summary>
        internal ForgeTypeId DataType { get; set; } = new ForgeTypeId();
        public ForgeTypeId GetDataType() => DataType;
    }

    public class Parameter
    {
        private object m_value;

        internal Parameter(Element element, string name, StorageType storageType)
        {
            Element = element; StorageType = storageType; Definition = new Definition(name);
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; internal set; }
        public bool HasValue => m_value != null;
        /// <summary>A built-in parameter's id is its built-in value; any other's comes from its name.</summary>
        public ElementId Id => Enum.IsDefined(typeof(BuiltInParameter), Definition.Name)
            ? new ElementId((BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), Definition.Name)) : new ElementId((long)Definition.Name.GetHashCode());
        public bool IsShared => GUID != Guid.Empty;
        public Guid GUID { get; internal set; }
        /// <summary>The unit the document shows this parameter's kind of value in.</summary>
        public ForgeTypeId GetUnitTypeId()
        {
            ForgeTypeId spec = Definition.GetDataType();
            if (StorageType != StorageType.Double || spec.Empty())
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter has no measurable value.");
            return Element.Document.GetUnits().GetFormatOptions(spec).GetUnitTypeId();
        }

        public double AsDouble() => m_value is double d ? d : m_value is int i ? i : 0.0;
        public int AsInteger() => m_value is int i ? i : 0;
        public string AsString() => m_value as string;
        public ElementId AsElementId() => m_value as ElementId ?? ElementId.InvalidElementId;
        /// <summary>
        /// A double comes out as its raw internal value in this stub; Revit formats it in the
        /// document's display units.
        /// </summary>
        public string AsValueString() => m_value is double d ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : m_value?.ToString();

        public bool Set(double value) => SetValue(StorageType.Double, value);
        public bool Set(int value) => SetValue(StorageType.Integer, value);
        public bool Set(string value) => SetValue(StorageType.String, value);
        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value);

        private bool SetValue(StorageType type, object value)
        {
            if (IsReadOnly)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (type != StorageType && !(StorageType == StorageType.Double && type == StorageType.Integer))
                return false;
            Document document = Element?.Document;
            if (document != null && !document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException();
            m_value = type == StorageType.Integer && StorageType == StorageType.Double ? (object)(double)(int)value : value;
            document?.NoteParameterChanged(Element.Id, Id);
            document?.NoteModified(Element.Id);
            Element?.ParameterSet(this);
            return true;
        }

        /// <summary>Sets the value without the transaction check, as the model reader does.</summary>
        internal void Init(object value) { m_value = value; }
    }

    public partial class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> m_items = new List<Parameter>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public bool Insert(Parameter item) { m_items.Add(item); return true; }
        public IEnumerator<Parameter> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_items.GetEnumerator();
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> m_items = new List<Element>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public bool Insert(Element item) { if (m_items.Contains(item)) return false; m_items.Add(item); return true; }
        public bool Contains(Element item) => m_items.Contains(item);
        public void Clear() => m_items.Clear();
        public IEnumerator<Element> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_items.GetEnumerator();
    }
}
