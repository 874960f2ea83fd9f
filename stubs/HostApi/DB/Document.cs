// Stand-in for the host API's Document: a model held in memory as a table of elements, read from
// the stand-in's plain model file (JSON, see ModelFile.cs), with the transaction state and a log
// of the elements added, modified and deleted.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document : IDisposable
    {
        private readonly SortedDictionary<long, Element> m_elements = new SortedDictionary<long, Element>();
        private readonly Dictionary<BuiltInCategory, Category> m_categories = new Dictionary<BuiltInCategory, Category>();
        private long m_nextId = 1;

        /// <summary>What changed since the document was opened (the example host prints it after a run).</summary>
        internal readonly ChangeLog RunLog = new ChangeLog();
        /// <summary>What the open transaction changed so far.</summary>
        internal ChangeLog TransactionLog;
        internal Transaction OpenTransaction;
        /// <summary>The ids selected in the user interface (read and set through UIDocument.Selection).</summary>
        internal readonly List<ElementId> SelectedIds = new List<ElementId>();

        internal Document(Application application, string title, string pathName)
        {
            Application = application; Title = title; PathName = pathName;
        }

        public Application Application { get; }
        public string Title { get; internal set; }
        public string PathName { get; internal set; }
        public bool IsFamilyDocument { get; internal set; }
        public bool IsReadOnly { get; internal set; }
        public bool IsLinked => false;
        public bool IsModifiable => OpenTransaction != null;
        public bool IsValidObject => !m_closed;
        public View ActiveView { get; internal set; }
        public ProjectInfo ProjectInformation { get; internal set; }
        private bool m_closed;

        public Element GetElement(ElementId id) => id != null && m_elements.TryGetValue(id.Value, out Element e) ? e : null;
        public Element GetElement(string uniqueId) => m_elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);
        internal IEnumerable<Element> Elements => m_elements.Values;

        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            var deleted = new List<ElementId>();
            Element e = GetElement(id);
            if (e == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.", "elementId");
            m_elements.Remove(id.Value);
            NoteRemovedForUndo(e);
            deleted.Add(id);
            // Elements that depend on the deleted one (owned by it as their view or type, hosted by it,
            // members of the deleted assembly) go with it.
            foreach (Element dependent in m_elements.Values.Where(x => x.OwnerViewId == id || x.TypeId == id || (x as FamilyInstance)?.HostId == id || x.AssemblyInstanceId == id).ToList())
                if (GetElement(dependent.Id) != null)
                    deleted.AddRange(Delete(dependent.Id));
            // So does an assembly whose members are all deleted.
            if (GetElement(e.AssemblyInstanceId) is AssemblyInstance assembly && assembly.GetMemberIds().All(m => GetElement(m) == null))
                deleted.AddRange(Delete(assembly.Id));
            Note(log => log.Deleted, id);
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            var deleted = new List<ElementId>();
            foreach (ElementId id in ids.ToList())
                if (GetElement(id) != null)
                    deleted.AddRange(Delete(id));
            return deleted;
        }

        public void Regenerate() => CheckModifiable();

        public bool Close() => Close(false);
        public bool Close(bool saveModified) { if (!RaiseClosing()) return false; m_closed = true; Application?.m_documents.Remove(this); Application?.RaiseDocumentClosed(new Autodesk.Revit.DB.Events.DocumentClosedEventArgs(GetHashCode(), Autodesk.Revit.DB.Events.RevitAPIEventStatus.Succeeded)); return true; }

        public void Dispose() { }

        internal Category GetCategory(BuiltInCategory category)
        {
            if (!m_categories.TryGetValue(category, out Category c))
                m_categories[category] = c = new Category(new ElementId(category), category.ToString().Replace("OST_", ""));
            return c;
        }

        /// <summary>Puts an element into the table under a new id (or the id it brings) and logs it as added.</summary>
        internal T AddElement<T>(T element, long id = 0) where T : Element
        {
            if (id <= 0)
                id = m_nextId;
            m_nextId = Math.Max(m_nextId, id + 1);
            element.Document = this;
            element.Id = new ElementId(id);
            m_elements[id] = element;
            m_bindings?.AddTo(element);
            NoteAddedForUndo(id);
            Note(log => log.Added, element.Id);
            return element;
        }

        /// <summary>Removes an element without the transaction check (a rolled-back addition).</summary>
        internal void RemoveElement(ElementId id) => m_elements.Remove(id.Value);

        internal void NoteModified(ElementId id)
        {
            if (!m_elements.ContainsKey(id.Value))
                return;
            m_otherChanges.Add(id);
            Note(log => log.Modified, id);
        }

        private void Note(Func<ChangeLog, HashSet<ElementId>> set, ElementId id)
        {
            foreach (ChangeLog log in new[] { RunLog, TransactionLog })
            {
                if (log == null)
                    continue;
                HashSet<ElementId> target = set(log);
                if (target == log.Added)
                    log.Added.Add(id);
                else if (target == log.Modified && !log.Added.Contains(id))
                    log.Modified.Add(id);
                else if (target == log.Deleted)
                {
                    log.Modified.Remove(id);
                    if (!log.Added.Remove(id))
                        log.Deleted.Add(id);
                }
            }
        }

        internal void CheckModifiable()
        {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException();
        }

        internal class ChangeLog
        {
            public readonly HashSet<ElementId> Added = new HashSet<ElementId>();
            public readonly HashSet<ElementId> Modified = new HashSet<ElementId>();
            public readonly HashSet<ElementId> Deleted = new HashSet<ElementId>();
            public bool IsEmpty => Added.Count == 0 && Modified.Count == 0 && Deleted.Count == 0;
        }
    }
}
