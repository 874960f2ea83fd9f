// Stand-in for taking back a host transaction or sub-transaction: while one is open the document
// notes the elements it adds and the ones it deletes; a rollback removes the added elements and
// puts the deleted ones back under their ids (changes of values are not taken back).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private class UndoScope
        {
            public readonly HashSet<long> Added = new HashSet<long>();
            public readonly Dictionary<long, Element> Removed = new Dictionary<long, Element>();
        }

        private readonly List<UndoScope> m_undoScopes = new List<UndoScope>();

        internal void BeginUndoScope() => m_undoScopes.Add(new UndoScope());

        /// <summary>Closes the innermost scope; with revert, takes back what was added and deleted in it.</summary>
        internal void EndUndoScope(bool revert)
        {
            if (m_undoScopes.Count == 0) return;
            UndoScope scope = m_undoScopes[m_undoScopes.Count - 1];
            m_undoScopes.RemoveAt(m_undoScopes.Count - 1);
            if (!revert) return;
            foreach (long id in scope.Added)
            {
                m_elements.Remove(id);
                foreach (ChangeLog log in new[] { RunLog, TransactionLog }.Where(l => l != null))
                    log.Added.Remove(new ElementId(id));
                foreach (UndoScope outer in m_undoScopes)
                    outer.Added.Remove(id);
            }
            foreach (KeyValuePair<long, Element> removed in scope.Removed)
            {
                m_elements[removed.Key] = removed.Value;
                foreach (ChangeLog log in new[] { RunLog, TransactionLog }.Where(l => l != null))
                    log.Deleted.Remove(new ElementId(removed.Key));
                foreach (UndoScope outer in m_undoScopes)
                    outer.Removed.Remove(removed.Key);
            }
        }

        private void NoteAddedForUndo(long id)
        {
            foreach (UndoScope scope in m_undoScopes)
                scope.Added.Add(id);
        }

        private void NoteRemovedForUndo(Element element)
        {
            long id = element.Id.Value;
            foreach (UndoScope scope in m_undoScopes)
                if (!scope.Added.Remove(id))
                    scope.Removed[id] = element;
        }
    }
}
