// Stand-in for the host API's Document events that the add-ins attach to: closing and saving.
// The stand-in raises DocumentClosing (of the document and of the application) when the document is
// closed, and the application's DocumentClosed after.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        // Elements changed in the open transaction through their extensible storage only, and
        // through anything else (the updaters tell the two apart).
        private readonly HashSet<ElementId> m_storageChanges = new HashSet<ElementId>();
        private readonly HashSet<ElementId> m_otherChanges = new HashSet<ElementId>();

        internal void NoteStorageModified(ElementId id)
        {
            bool other = m_otherChanges.Contains(id);
            NoteModified(id);
            if (!other)
                m_otherChanges.Remove(id);
            m_storageChanges.Add(id);
        }

        /// <summary>The parameters changed on each element since the last call (by parameter id).</summary>
        private Dictionary<ElementId, HashSet<ElementId>> m_parameterChanges = new Dictionary<ElementId, HashSet<ElementId>>();

        internal void NoteParameterChanged(ElementId elementId, ElementId parameterId)
        {
            if (!m_parameterChanges.TryGetValue(elementId, out HashSet<ElementId> changed))
                m_parameterChanges[elementId] = changed = new HashSet<ElementId>();
            changed.Add(parameterId);
        }

        internal Dictionary<ElementId, HashSet<ElementId>> TakeParameterChanges()
        {
            Dictionary<ElementId, HashSet<ElementId>> changes = m_parameterChanges;
            m_parameterChanges = new Dictionary<ElementId, HashSet<ElementId>>();
            return changes;
        }

        /// <summary>The ids changed only through extensible storage since the last call.</summary>
        internal HashSet<ElementId> TakeStorageOnlyChanges()
        {
            var storageOnly = new HashSet<ElementId>(m_storageChanges.Except(m_otherChanges));
            m_storageChanges.Clear();
            m_otherChanges.Clear();
            return storageOnly;
        }

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;

        /// <summary>Raises DocumentClosing; false when a handler cancelled the closing.</summary>
        internal bool RaiseClosing()
        {
            var args = new DocumentClosingEventArgs(this);
            DocumentClosing?.Invoke(this, args);
            Application?.RaiseDocumentClosing(this, args);
            return !args.IsCancelled();
        }
    }
}
