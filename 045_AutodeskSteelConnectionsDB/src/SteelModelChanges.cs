using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Profiles;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// The objects of a steel model that were added, changed or erased, each by handle with its
    /// unique id.
    /// </summary>
    internal class SteelModelChanges
    {
        internal Dictionary<string, Guid> NewItems { get; } = new Dictionary<string, Guid>();
        internal Dictionary<string, Guid> ChangedItems { get; } = new Dictionary<string, Guid>();
        internal Dictionary<string, Guid> ErasedItems { get; } = new Dictionary<string, Guid>();

        internal void AddNewItem(string handle, Guid uid) => NewItems[handle] = uid;

        internal void AddNewItems(Dictionary<string, Guid> items)
        {
            foreach (var kv in items)
                AddNewItem(kv.Key, kv.Value);
        }

        internal void AddChangedItem(string handle, Guid uid) => ChangedItems[handle] = uid;

        internal void AddErasedItem(string handle, Guid uid) => ErasedItems[handle] = uid;

        internal bool AnyChanges() => NewItems.Count > 0 || ChangedItems.Count > 0 || ErasedItems.Count > 0;

        /// <summary>Adds the other set's changes to this one.</summary>
        internal void SetFrom(SteelModelChanges other)
        {
            foreach (var kv in other.NewItems) NewItems[kv.Key] = kv.Value;
            foreach (var kv in other.ChangedItems) ChangedItems[kv.Key] = kv.Value;
            foreach (var kv in other.ErasedItems) ErasedItems[kv.Key] = kv.Value;
            Normalize();
        }

        /// <summary>
        /// Keeps each object in one set: an object added and erased in the same changes is dropped,
        /// an added one is not also changed, and an erased one is neither added nor changed.
        /// </summary>
        internal void Normalize()
        {
            foreach (string h in ErasedItems.Keys.Where(NewItems.ContainsKey).ToList())
            {
                NewItems.Remove(h);
                ErasedItems.Remove(h);
                ChangedItems.Remove(h);
            }
            foreach (string h in ChangedItems.Keys.Where(h => NewItems.ContainsKey(h) || ErasedItems.ContainsKey(h)).ToList())
                ChangedItems.Remove(h);
        }
    }

    /// <summary>The host warnings raised for a steel model, by host element.</summary>
    internal class WarningsChanges
    {
        internal Dictionary<Autodesk.Revit.DB.ElementId, List<Autodesk.Revit.DB.FailureDefinitionId>> Warnings { get; } = new Dictionary<Autodesk.Revit.DB.ElementId, List<Autodesk.Revit.DB.FailureDefinitionId>>();

        internal void AddWarning(Autodesk.Revit.DB.ElementId id, Autodesk.Revit.DB.FailureDefinitionId failure)
        {
            if (!Warnings.TryGetValue(id, out var list))
                Warnings[id] = list = new List<Autodesk.Revit.DB.FailureDefinitionId>();
            list.Add(failure);
        }

        internal void RemoveWarnings(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementId id) => Warnings.Remove(id);
    }

    /// <summary>What undoes a change increment: the sets to move items between and the data to restore or drop.</summary>
    internal class SteelModelChangesIncrementInverse
    {
        internal HashSet<Guid> New2Add { get; } = new HashSet<Guid>();
        internal HashSet<Guid> New2Remove { get; } = new HashSet<Guid>();
        internal HashSet<Guid> Changed2Remove { get; } = new HashSet<Guid>();
        internal HashSet<Guid> Erase2Changed { get; } = new HashSet<Guid>();
        internal HashSet<Guid> Erase2Remove { get; } = new HashSet<Guid>();
        internal Dictionary<string, ProfileType> Profiles2Restore { get; } = new Dictionary<string, ProfileType>();
        internal HashSet<string> Profiles2Remove { get; } = new HashSet<string>();
        internal Dictionary<Guid, FilerObjectSaveDescriptor> FilerData2Restore { get; } = new Dictionary<Guid, FilerObjectSaveDescriptor>();
        internal HashSet<Guid> FilerData2Remove { get; } = new HashSet<Guid>();
    }
}
