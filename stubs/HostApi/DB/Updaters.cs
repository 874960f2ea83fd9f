// Stand-in for the host API's dynamic model updaters (UpdaterId and AddInId are in Misc.cs): IUpdater, UpdaterData,
// ChangeType, ChangePriority and UpdaterRegistry. Registered updaters run when a transaction
// commits (still inside it, as the host does), on the elements that passed their triggers.
// A change made only to an element's extensible storage is no geometry change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ChangePriority { Views, FloorsRoofsStructuralWalls, GridsLevelsReferencePlanes, DoorsWindows, Structure, Annotations, MEPAccessoriesFittingsSegmentsWires, MEPCalculations, MEPFixtures, MEPSystems, RoomsSpacesZones, Connections, FreeStandingComponents, Rebar, Floors = FloorsRoofsStructuralWalls }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    public class ChangeType
    {
        internal enum Kind { Any, Geometry, Addition, Deletion, Parameter }
        internal ChangeType(params Kind[] kinds) { Kinds = kinds; }
        internal Kind[] Kinds { get; }
        /// <summary>The parameters a parameter change type watches (by parameter id).</summary>
        internal ElementId[] ParameterIds { get; private set; } = new ElementId[0];
        public static ChangeType ConcatenateChangeTypes(ChangeType a, ChangeType b) => new ChangeType(a.Kinds.Concat(b.Kinds).Distinct().ToArray()) { ParameterIds = a.ParameterIds.Concat(b.ParameterIds).Distinct().ToArray() };
        internal static ChangeType OfParameter(ElementId parameterId) => new ChangeType(Kind.Parameter) { ParameterIds = new[] { parameterId } };
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeAny() => new ChangeType(ChangeType.Kind.Any);
        public static ChangeType GetChangeTypeGeometry() => new ChangeType(ChangeType.Kind.Geometry);
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeType.Kind.Addition);
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeType.Kind.Deletion);
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => ChangeType.OfParameter(parameterId);
        public static ChangeType GetChangeTypeParameter(Parameter parameter) => ChangeType.OfParameter(parameter.Id);
    }

    public class UpdaterData
    {
        private readonly Document m_document;
        private readonly ICollection<ElementId> m_added, m_modified, m_deleted;

        private readonly ISet<ElementId> m_storageOnly;
        private readonly IDictionary<ElementId, HashSet<ElementId>> m_parameters;

        internal UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted,
            ISet<ElementId> storageOnly = null, IDictionary<ElementId, HashSet<ElementId>> changedParameters = null)
        {
            m_document = document; m_added = added; m_modified = modified; m_deleted = deleted;
            m_storageOnly = storageOnly ?? new HashSet<ElementId>();
            m_parameters = changedParameters ?? new Dictionary<ElementId, HashSet<ElementId>>();
        }

        /// <summary>Whether the element was reported for a change of this type (added, deleted, its geometry or one of the parameters changed).</summary>
        public bool IsChangeTriggered(ElementId id, ChangeType type) => type.Kinds.Any(kind =>
        {
            switch (kind)
            {
                case ChangeType.Kind.Addition: return m_added.Contains(id);
                case ChangeType.Kind.Deletion: return m_deleted.Contains(id);
                case ChangeType.Kind.Geometry: return m_modified.Contains(id) && !m_storageOnly.Contains(id);
                case ChangeType.Kind.Parameter: return m_modified.Contains(id) && m_parameters.TryGetValue(id, out HashSet<ElementId> changed) && type.ParameterIds.Any(changed.Contains);
                default: return m_added.Contains(id) || m_modified.Contains(id) || m_deleted.Contains(id);
            }
        });

        public Document GetDocument() => m_document;
        public ICollection<ElementId> GetAddedElementIds() => m_added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => m_modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => m_deleted.ToList();
    }

    public class UpdaterInfo
    {
        internal UpdaterInfo(string name, string info, bool optional) { UpdaterName = name; AdditionalInformation = info; IsOptional = optional; }
        public string UpdaterName { get; }
        public string AdditionalInformation { get; }
        public bool IsOptional { get; }
    }

    public static class UpdaterRegistry
    {
        private class Registration
        {
            public IUpdater Updater;
            public bool IsOptional;
            public bool Enabled = true;
            public readonly List<(ElementFilter Filter, ChangeType Change)> Triggers = new List<(ElementFilter, ChangeType)>();
            /// <summary>The documents the updater is registered for (null: every document).</summary>
            public HashSet<Document> Documents;
            public readonly List<(Document Document, ElementFilter Filter, ChangeType Change)> DocumentTriggers = new List<(Document, ElementFilter, ChangeType)>();
        }

        /// <summary>Registers the updater for one document (a registered updater is added to it).</summary>
        public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional)
        {
            if (updater == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("updater");
            Registration r = s_updaters.FirstOrDefault(x => x.Updater.GetUpdaterId().Equals(updater.GetUpdaterId()));
            if (r == null)
                s_updaters.Add(r = new Registration { Updater = updater, IsOptional = isOptional, Documents = new HashSet<Document> { document } });
            else if (r.Documents == null || !r.Documents.Add(document))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is registered for this document already.", "updater");
        }

        public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) => Find(id).DocumentTriggers.Add((document, filter, change));
        public static void RemoveDocumentTriggers(UpdaterId id, Document document) => Find(id).DocumentTriggers.RemoveAll(t => t.Document == document);

        public static IList<UpdaterInfo> GetRegisteredUpdaterInfos(Document document) =>
            s_updaters.Where(r => r.Documents == null || r.Documents.Contains(document))
                .Select(r => new UpdaterInfo(r.Updater.GetUpdaterName(), r.Updater.GetAdditionalInformation(), r.IsOptional)).ToList();

        private static readonly List<Registration> s_updaters = new List<Registration>();

        /// <summary>The updaters registered in this session (the example host lists them).</summary>
        internal static IList<IUpdater> Updaters => s_updaters.Select(r => r.Updater).ToList();
        internal static void Reset() => s_updaters.Clear();

        public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, false);
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            if (updater == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("updater");
            if (IsUpdaterRegistered(updater.GetUpdaterId()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An updater with this id is registered already.", "updater");
            s_updaters.Add(new Registration { Updater = updater, IsOptional = isOptional });
        }

        /// <summary>
        /// An id that is not registered is passed over here, whereas the host throws an
        /// ArgumentException.
        /// </summary>
        public static void UnregisterUpdater(UpdaterId id) => s_updaters.RemoveAll(r => r.Updater.GetUpdaterId().Equals(id));
        public static bool IsUpdaterRegistered(UpdaterId id) => s_updaters.Any(r => r.Updater.GetUpdaterId().Equals(id));
        public static bool IsUpdaterEnabled(UpdaterId id) => Find(id).Enabled;
        public static void EnableUpdater(UpdaterId id) => Find(id).Enabled = true;
        public static void DisableUpdater(UpdaterId id) => Find(id).Enabled = false;
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) => Find(id).Triggers.Add((filter, change));
        public static void RemoveAllTriggers(UpdaterId id) => Find(id).Triggers.Clear();
        public static IList<UpdaterInfo> GetRegisteredUpdaterInfos() =>
            s_updaters.Select(r => new UpdaterInfo(r.Updater.GetUpdaterName(), r.Updater.GetAdditionalInformation(), r.IsOptional)).ToList();

        private static Registration Find(UpdaterId id) =>
            s_updaters.FirstOrDefault(r => r.Updater.GetUpdaterId().Equals(id)) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.", "id");

        /// <summary>Runs the updaters whose triggers the transaction's changes pass (called before it commits).</summary>
        internal static void Run(Document document, Document.ChangeLog log)
        {
            HashSet<ElementId> storageOnly = document.TakeStorageOnlyChanges();
            Dictionary<ElementId, HashSet<ElementId>> parameters = document.TakeParameterChanges();
            // Updaters run in registration order here, whereas the host runs them in the order of
            // their change priority.
            foreach (Registration r in s_updaters.Where(r => r.Enabled && (r.Documents == null || r.Documents.Contains(document))).ToList())
            {
                var triggers = r.Triggers.Concat(r.DocumentTriggers.Where(t => t.Document == document).Select(t => (t.Filter, t.Change))).ToList();
                if (triggers.Count == 0)
                    continue;
                var added = new HashSet<ElementId>();
                var modified = new HashSet<ElementId>();
                var deleted = new HashSet<ElementId>();
                foreach (var (filter, change) in triggers)
                {
                    foreach (ChangeType.Kind kind in change.Kinds)
                    {
                        if (kind == ChangeType.Kind.Addition || kind == ChangeType.Kind.Any)
                            added.UnionWith(log.Added.Where(id => filter.PassesFilter(document, id)));
                        if (kind == ChangeType.Kind.Any || kind == ChangeType.Kind.Geometry)
                            modified.UnionWith(log.Modified.Where(id => (kind == ChangeType.Kind.Any || !storageOnly.Contains(id)) && filter.PassesFilter(document, id)));
                        if (kind == ChangeType.Kind.Deletion)
                            deleted.UnionWith(log.Deleted);
                        if (kind == ChangeType.Kind.Parameter)
                            modified.UnionWith(log.Modified.Where(id => parameters.TryGetValue(id, out HashSet<ElementId> changed) && change.ParameterIds.Any(changed.Contains) && filter.PassesFilter(document, id)));
                    }
                }
                if (added.Count + modified.Count + deleted.Count > 0)
                    r.Updater.Execute(new UpdaterData(document, added, modified, deleted, storageOnly, parameters));
            }
        }
    }
}
