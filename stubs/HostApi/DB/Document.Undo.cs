// Stand-in for taking back a host transaction or sub-transaction: while one is open the document
// notes the elements it adds and the ones it deletes; a rollback removes the added elements and
// puts the deleted ones back under their ids (changes of values are not taken back). A transaction
// group keeps the state of every element when it starts (fields, parameter values, stored data) and
// puts it back when it is rolled back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
    
        /// <summary>The document's elements with the values of their fields and parameters, as a transaction group starts.</summary>
        internal class Snapshot
        {
            public readonly Dictionary<long, (Element Element, Dictionary<FieldInfo, object> Fields)> Elements = new Dictionary<long, (Element, Dictionary<FieldInfo, object>)>();
            public readonly Dictionary<Parameter, object> Values = new Dictionary<Parameter, object>();
            public ChangeLog RunLog;
        }

        private static readonly FieldInfo s_parameterValue = typeof(Parameter).GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic);

        internal Snapshot TakeSnapshot()
        {
            var snapshot = new Snapshot { RunLog = CopyLog(RunLog) };
            foreach (Element element in m_elements.Values)
            {
                var fields = new Dictionary<FieldInfo, object>();
                for (Type type = element.GetType(); type != null && type != typeof(object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        fields[field] = CopyValue(field.GetValue(element));
                snapshot.Elements[element.Id.Value] = (element, fields);
                foreach (Parameter p in element.m_parameters.Values)
                    snapshot.Values[p] = s_parameterValue.GetValue(p);
            }
            return snapshot;
        }

        /// <summary>Puts the elements back as they were in the snapshot: the added ones go, the deleted ones come back, every value is the old one.</summary>
        internal void RestoreSnapshot(Snapshot snapshot)
        {
            m_elements.Clear();
            foreach (KeyValuePair<long, (Element Element, Dictionary<FieldInfo, object> Fields)> entry in snapshot.Elements)
            {
                m_elements[entry.Key] = entry.Value.Element;
                foreach (KeyValuePair<FieldInfo, object> field in entry.Value.Fields)
                    field.Key.SetValue(entry.Value.Element, CopyValue(field.Value));
            }
            foreach (KeyValuePair<Parameter, object> value in snapshot.Values)
                s_parameterValue.SetValue(value.Key, value.Value);
            foreach ((HashSet<ElementId> now, HashSet<ElementId> then) in new[] { (RunLog.Added, snapshot.RunLog.Added), (RunLog.Modified, snapshot.RunLog.Modified), (RunLog.Deleted, snapshot.RunLog.Deleted) })
            {
                now.Clear();
                now.UnionWith(then);
            }
        }

        private static ChangeLog CopyLog(ChangeLog log)
        {
            var copy = new ChangeLog();
            copy.Added.UnionWith(log.Added); copy.Modified.UnionWith(log.Modified); copy.Deleted.UnionWith(log.Deleted);
            return copy;
        }

        /// <summary>A list, set, dictionary or array is copied (with its comparer); other values are kept as they are.</summary>
        private static object CopyValue(object value)
        {
            if (value is Array array) return array.Clone();
            Type type = value?.GetType();
            if (type == null || !type.IsGenericType) return value;
            Type kind = type.GetGenericTypeDefinition();
            if (kind == typeof(List<>)) return Activator.CreateInstance(type, value);
            if (kind == typeof(HashSet<>) || kind == typeof(Dictionary<,>)) return Activator.CreateInstance(type, value, type.GetProperty("Comparer").GetValue(value));
            return value;
        }
    }
}
