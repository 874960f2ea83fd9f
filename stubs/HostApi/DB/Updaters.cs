// Stand-in for the host API's dynamic model updaters (UpdaterId and AddInId are in Misc.cs): IUpdater, UpdaterData,
// ChangeType, ChangePriority and UpdaterRegistry. Registered updaters run when a transaction
// commits (still inside it, as the host does), on the elements that passed their triggers.
// A change made only to an element's extensible storage is no geometry change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ChangePriority { Views, FloorsRoofsStructuralWalls, GridsLevelsReferencePlanes, DoorsWindows, Structure, Annotations, MEPAccessoriesFittingsSegmentsWires, MEPCalculations, MEPFixtures, MEPSystems, RoomsSpacesZones, Connections, FreeStandingComponents, Rebar }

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
        internal enum Kind { Any, Geometry, Addition, Deletion }
        internal ChangeType(params Kind[] kinds) { Kinds = kinds; }
        internal Kind[] Kinds { get; }
        public static ChangeType ConcatenateChangeTypes(ChangeType a, ChangeType b) => new ChangeType(a.Kinds.Concat(b.Kinds).Distinct().ToArray());
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeAny() => new ChangeType(ChangeType.Kind.Any);
        public static ChangeType GetChangeTypeGeometry() => new ChangeType(ChangeType.Kind.Geometry);
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeType.Kind.Addition);
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeType.Kind.Deletion);
    }

    public class UpdaterData
    {
        private readonly Document m_document;
        private readonly ICollection<ElementId> m_added, m_modified, m_deleted;

        internal UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            m_document = document; m_added = added; m_modified = modified; m_deleted = deleted;
        }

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
        }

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
            foreach (Registration r in s_updaters.Where(r => r.Enabled && r.Triggers.Count > 0).ToList())
            {
                var added = new HashSet<ElementId>();
                var modified = new HashSet<ElementId>();
                var deleted = new HashSet<ElementId>();
                foreach (var (filter, change) in r.Triggers)
                {
                    foreach (ChangeType.Kind kind in change.Kinds)
                    {
                        if (kind == ChangeType.Kind.Addition || kind == ChangeType.Kind.Any)
                            added.UnionWith(log.Added.Where(id => filter.PassesFilter(document, id)));
                        if (kind == ChangeType.Kind.Any || kind == ChangeType.Kind.Geometry)
                            modified.UnionWith(log.Modified.Where(id => (kind == ChangeType.Kind.Any || !storageOnly.Contains(id)) && filter.PassesFilter(document, id)));
                        if (kind == ChangeType.Kind.Deletion)
                            deleted.UnionWith(log.Deleted);
                    }
                }
                if (added.Count + modified.Count + deleted.Count > 0)
                    r.Updater.Execute(new UpdaterData(document, added, modified, deleted));
            }
        }
    }
}
