// Stand-in for the host API's document Settings with its Categories (by built-in category or by
// name), and a category's visibility in a view.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    public class Categories : IEnumerable<Category>
    {
        private readonly Document m_document;
        internal Categories(Document document) { m_document = document; }
        /// <summary>
        /// Counts every BuiltInCategory value but INVALID, so it can differ from what enumeration
        /// yields, since enumeration drops repeated values. In Revit, Size counts the categories
        /// the document holds.
        /// </summary>
        public int Size => System.Enum.GetValues(typeof(BuiltInCategory)).Length - 1;
        public Category get_Item(BuiltInCategory category) => category == BuiltInCategory.INVALID ? null : m_document.GetCategory(category);
        public Category get_Item(string name) => this.FirstOrDefault(c => c.Name == name);
        [System.Runtime.CompilerServices.IndexerName("Category")]
        public Category this[BuiltInCategory category] => get_Item(category);
        public IEnumerator<Category> GetEnumerator() =>
            System.Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Where(c => c != BuiltInCategory.INVALID).Distinct().Select(m_document.GetCategory).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Category
    {
        private readonly HashSet<ElementId> m_hiddenIn = new HashSet<ElementId>();

        public bool get_Visible(View view) => !m_hiddenIn.Contains(view.Id);

        public void set_Visible(View view, bool visible)
        {
            if (visible)
                m_hiddenIn.Remove(view.Id);
            else
                m_hiddenIn.Add(view.Id);
        }
    }

    public partial class Document
    {
        private Settings m_settings;
        public Settings Settings => m_settings ?? (m_settings = new Settings(this));

        /// <summary>Removes a schema's entities from every element of the document and the schema from the session.</summary>
        public void EraseSchemaAndAllEntities(Autodesk.Revit.DB.ExtensibleStorage.Schema schema)
        {
            CheckModifiable();
            foreach (Element element in Elements.Where(e => e.GetEntitySchemaGuids().Contains(schema.GUID)).ToList())
                element.DeleteEntity(schema);
            Autodesk.Revit.DB.ExtensibleStorage.Schema.EraseSchemaAndAllEntities(schema, false);
        }
    }
}
