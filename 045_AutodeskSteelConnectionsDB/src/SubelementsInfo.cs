/*
 * Keeps a two-way cache between Advance Steel main elements of a Revit document and the
 * subelements they drive, keyed by unique Guid. _main2Subelements maps a main id to its subelement
 * records, and _subelement2Main maps each subelement back to its main; the write paths update both
 * together. IntegrateElement climbs from any element to its top owner, clears that owner's old
 * entry and collects its drivens through GetDrivens, while GetSubelementsIds fills the cache from
 * data stored on the model object. Rebuild combines the two: it integrates changed ids, then gives
 * each collected subelement a Revit sub-ID, reusing the numbers found in the stored data so
 * existing ones stay stable. Model reads run inside a FabricationReadOnlyTransaction, and
 * exceptions there are reported through SCAssert instead of being rethrown.
 */
using System;
using System.Collections.Generic;


using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.AdvanceSteel.CADAccess;

using System.Windows;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;

using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Connection;

namespace Autodesk.SteelConnectionsDB
{
    internal class SubelementsInfo
    {
        /// <summary>
        /// Splits the ids into the set of their main elements and the set of ids the cache knows
        /// nothing about. Several subelements of one main collapse into one entry, so mainElements
        /// can be smaller than elements; an Empty Guid always lands in missingElements.
        /// </summary>
        internal void GetMainElements(ISet<Guid> elements, out ISet<Guid> mainElements, out ISet<Guid> missingElements)
        {
            mainElements = new HashSet<Guid>();
            missingElements = new HashSet<Guid>();
            foreach (var guid in elements) {
                var me = GetMainElement(guid);
                if (Guid.Empty != me) {
                    mainElements.Add(me);
                }
                else {
                    missingElements.Add(guid);
                }
            }
        }

        /// <summary>
        /// Resolves an id against the cache only, without reading the model: a main returns itself,
        /// a subelement returns its recorded main, and an unknown or Empty id returns Guid.Empty.
        /// The main map is checked first, so an id recorded in both maps resolves as a main.
        /// </summary>
        internal Guid GetMainElement(Guid element)
        {
            Guid main = Guid.Empty;
            if (Guid.Empty != element) {
                if (_main2Subelements.ContainsKey(element)) {
                    main = element;
                }
                else {
                    Guid mainId;
                    if (_subelement2Main.TryGetValue(element, out mainId))
                        main = mainId;
                }
            }
            return main;
        }

        /// <summary>
        /// Returns the Revit sub-ID stored for a subelement by scanning the records of its main.
        /// Gives -1 when the id is unknown, when no record of its main has it as subId (as for a
        /// main itself), or when the record has not been numbered yet, since rvtSubId starts at -1.
        /// </summary>
        internal int GetRvtSubelementId(Guid element)
        {
            int subelID = -1;
            Guid mainId = GetMainElement(element);
            IDictionary<Guid, SubelementInfo> subelementsIds = null;
            if (_main2Subelements.TryGetValue(mainId, out subelementsIds)) {
                foreach (var entry in subelementsIds.Values) {
                    if (entry.subId == element)
                        subelID = entry.rvtSubId;
                }
            }
            return subelID;
        }

        /// <summary>
        /// Finds the top-level owner of an element and records that owner with a freshly collected
        /// subelement list. Returns the owner's id, or Guid.Empty when the element can't be read,
        /// isn't user relevant, or BuildSubelementsIds does not accept the owner.
        /// </summary>
        internal Guid IntegrateElement(Document doc, Guid element)
        {
            Guid mainId = Guid.Empty;
            var docManager = SteelModelManager.Instance.GetAttachments(doc);
            if (docManager != null) {
                using (new FabricationReadOnlyTransaction(doc)) {
                    try {
                        var feModel = SteelModelManager.Instance.GetASObject(doc, element);
                        if (null != feModel && SteelDwgServices.IsUserRelevantObject(feModel)) {
                            var constructionElement = feModel as ConstructionElement;
                            bool shouldCheckNextElement = true;
                            bool restarted = false;
                            // Climbs from the element to its top owner. It follows driving passive
                            // objects and feature owners until neither applies. When the top is a
                            // connection object, it starts again once from the owner of the original
                            // feature; a connection object reached again is kept as the main element.
                            while (shouldCheckNextElement) {
                                while (null != (FilerObject)constructionElement) {
                                    if (constructionElement.HasDrivingPassiveConstructionObject) {
                                        constructionElement = constructionElement.DrivingPassiveConstructionObject;
                                    }
                                    else {
                                        var feature = constructionElement as FeatureObject;
                                        if (null != (FilerObject)feature) {
                                            constructionElement = feature.GetOwner() as ConstructionElement;
                                        }
                                        else {
                                            break;
                                        }
                                    }
                                }
                                // Clearing the flag ends the outer loop unless the restart below
                                // sets it again; restarted allows that only once, so the outer
                                // loop runs at most two passes.
                                shouldCheckNextElement = false;
                                if (!restarted && constructionElement is ConnectionConstructionObject) {
                                    var feature = feModel as FeatureObject;
                                    if (null != (FilerObject)feature) {
                                        constructionElement = feature.GetOwner() as ConstructionElement;
                                        shouldCheckNextElement = true;
                                        restarted = true;
                                    }
                                    else {
                                        // If the original element is not a feature, the flag stays
                                        // false and the connection object itself becomes the main
                                        // element.
                                        SCAssert.Assert(false, "What other that a feat can a concon drive?");
                                    }

                                }
                            }
                            if (null != (FilerObject)constructionElement) {
                                mainId = constructionElement.GetUniqueId();
                            }
                        }
                    }
                    catch (Exception ex) {
                        SCAssert.Assert(false, ex);
                    }
                }

                // Reset is needed here: BuildSubelementsIds skips a main that already has an entry
                // and then returns false, so without it a second integration of the same element
                // would return Guid.Empty.
                if (Guid.Empty != mainId) {
                    Reset(mainId);
                    if (!BuildSubelementsIds(doc, mainId))
                        mainId = Guid.Empty;
                }
            }

            return mainId;
        }

        /// <summary>
        /// Collects the drivens of a main that has no cache entry yet and records them; returns
        /// true only when the main was read and found user relevant. A main driven by a passive
        /// object, or recorded as a subelement of an owner that still exists, makes it throw
        /// ArgumentException, which the catch below turns into an assertion.
        /// </summary>
        private bool BuildSubelementsIds(Document doc, Guid mainElement)
        {
            IDictionary<Guid, SubelementInfo> dependents = new Dictionary<Guid, SubelementInfo>();
            bool isRelevant = false;

            //no need to attach it twice
            if (Guid.Empty != mainElement && !_main2Subelements.TryGetValue(mainElement, out dependents)) {
                // TryGetValue set dependents to null when the main was absent, so a fresh
                // dictionary is needed before GetDrivens fills it.
                dependents = new Dictionary<Guid, SubelementInfo>();
                var docManager = SteelModelManager.Instance.GetAttachments(doc);
                if (docManager != null) {
                    using (new FabricationReadOnlyTransaction(doc)) {
                        try {
                            var feModel = SteelModelManager.Instance.GetASObject(doc, mainElement);
                            if (SteelDwgServices.IsUserRelevantObject(feModel)) {
                                isRelevant = true;
                                var constructionElement = feModel as ConstructionElement;
                                if (null != (FilerObject)constructionElement &&  constructionElement.HasDrivingPassiveConstructionObject) {
                                    throw new ArgumentException("You should not ask for the subelements of a subelement");
                                }
                                Guid owner;
                                if (_subelement2Main.TryGetValue(mainElement, out owner)) {
                                    FilerObject ownerObj = SteelModelManager.Instance.GetASObject(doc, owner);
                                    if (null != (FilerObject)ownerObj) {
                                        throw new ArgumentException("You should not ask for the subelements of a subelement");
                                    }
                                    IDictionary<Guid, SubelementInfo> existingDependents;
                                    // The owner no longer exists, so its stale group is dropped
                                    // from both maps; in a consistent cache mainElement is one of
                                    // these subelements, so its own reverse entry goes too.
                                    if (_main2Subelements.TryGetValue(owner, out existingDependents)) {
                                        foreach (var subel in existingDependents) {
                                            _subelement2Main.Remove(subel.Key);
                                        }
                                        _main2Subelements.Remove(owner);
                                    }
                                    else {
                                        SCAssert.Assert(false, "Inconsistent subelements info");
                                        //continue to rebuild
                                    }
                                }
                                 GetDrivens(feModel, ref dependents);
                            }
                        }
                        catch (Exception ex) {
                            SCAssert.Assert(false, ex);
                        }
                    }
                }
                if (isRelevant) {
                    Update(mainElement, dependents);
                }
            }
            return isRelevant;
        }

        /// <summary>
        /// Returns the cached subelement records of a main, or on the first request loads them from
        /// data stored on the model object through AsyncRvtDataSerializer and caches a copy. Never
        /// returns null: when nothing is found an empty dictionary is returned and not cached. A
        /// subelement id triggers an assertion and gets that empty dictionary.
        /// </summary>
        internal IDictionary<Guid, SubelementInfo> GetSubelementsIds(Document doc, Guid mainElement)
        {
            IDictionary<Guid, SubelementInfo> elements = null;
            if (Guid.Empty != mainElement) {
                _main2Subelements.TryGetValue(mainElement, out elements);
            }
            
            //We did not attach the element so faar
            if (null == elements) {
                if (_subelement2Main.ContainsKey(mainElement)) {
                    SCAssert.Assert(false, "Should not ask for a subelement of a subelement");
                }
                else {
                    var docManager = SteelModelManager.Instance.GetAttachments(doc);
                    if (docManager != null) {
                        using (new FabricationReadOnlyTransaction(doc)) {
                            try {
                                var feModel = SteelModelManager.Instance.GetASObject(doc, mainElement);
                                if (null != (FilerObject)feModel) {
                                    IDictionary<Guid, SubelementInfo> newDictionary = AsyncRvtDataSerializer.LoadSubelementsData(feModel);
                                    elements = new Dictionary<Guid, SubelementInfo>();
                                    foreach (var newEntry in newDictionary) {
                                        // Fresh SubelementInfo objects keep the cache from sharing
                                        // instances with the loaded dictionary, so later in-place
                                        // renumbering does not touch it. subId comes from the key,
                                        // not from the stored value.
                                        var newEl = new SubelementInfo() { subId = newEntry.Key, rvtSubId = newEntry.Value.rvtSubId, directParentId = newEntry.Value.directParentId };
                                        elements.Add(newEntry.Key, newEl);
                                    }
                                    Update(mainElement, elements);
                                }
                            }
                            catch (Exception ex) {
                                SCAssert.Assert(false, ex);
                            }
                        }
                    }
                }
            }
            if (null == elements) {
                elements = new Dictionary<Guid, SubelementInfo>();
            }
            return elements;
        }
        
        /// <summary>
        /// Walks down from fo, adding each user-relevant object it drives to drivens, keyed by
        /// unique id with fo as direct parent. Passive construction objects are searched
        /// recursively; for an atomic element only its user features are added and the walk stops
        /// there. A subelement reached twice must come from the same parent, else an assertion
        /// fires; the later record overwrites the earlier one.
        /// </summary>
        private void GetDrivens(FilerObject fo, ref IDictionary<Guid, SubelementInfo> drivens)
        {
            if (fo == null) return;
            Guid foId = fo.GetUniqueId();
            var passive = fo as PassiveConstructionObject;
            if (null != (FilerObject)passive) {
                foreach (var driven in passive.Drivens) {
                    FilerObject financialIf = DatabaseManager.Open(driven);
                    // Only types the Revit user-relevance filter maps to something other than
                    // kNone count; any other driven object is skipped together with everything
                    // below it.
                    if (null != financialIf && FilerObject.eObjectType.kNone != SteelDwgServices.GetFilterForRvtUserRelevantObjects().Filter(financialIf.Type())) {
                        Guid ifId = financialIf.GetUniqueId();
                        if (Guid.Empty != ifId) {
                            SubelementInfo data;
                            if (drivens.TryGetValue(ifId, out data)) {
                                SCAssert.Assert(data.directParentId == foId, "Inconsistent duplicated subelement");
                            }
                            drivens[ifId] = new SubelementInfo() { subId = ifId, directParentId = foId };

                        }
                        else {
                            SCAssert.Assert(false, "Unexpected element returned in driven");
                        }
                        // Recursion is skipped only when both the driven object and its parent are
                        // UserAutoConstructionObject; the driven object is still recorded above,
                        // but its own drivens are not.
                        if (!(financialIf is UserAutoConstructionObject) || !(passive is UserAutoConstructionObject)) {
                            GetDrivens(financialIf, ref drivens);
                        }
                    }
                }
            }
            else {
                var atomic = fo as AtomicElement;
                if (null != (FilerObject)atomic) {
                    var features = atomic.GetFeatures(false/*Only user features...not managed ones*/);
                    foreach (var feature in features) {
                        var feat = DatabaseManager.Open(feature) as FeatureObject;
                        if (feat != (FilerObject)null) {
                            // Features whose driving passive object is an AutoConstructionObject
                            // are left out; features with no driver or another kind of driver are
                            // recorded.
                            var owner = feat.DrivingPassiveConstructionObject as AutoConstructionObject;
                            if (owner == (FilerObject)null) {
                                Guid featureId = feat.GetUniqueId();
                                if (Guid.Empty != featureId) {
                                    SubelementInfo data;
                                    if (drivens.TryGetValue(featureId, out data)) {
                                        SCAssert.Assert(data.directParentId == foId, "Inconsistent duplicated subelement");
                                    }
                                    drivens[featureId] = new SubelementInfo() { subId = featureId, directParentId = foId };
                                }
                                else {
                                    SCAssert.Assert(false, "Unexpected element returned in driven");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the list for a main and points each of its subelements back at it. Reverse
        /// entries of subelements that dropped out of an earlier list are not removed here;
        /// IntegrateElement calls Reset first, and GetSubelementsIds calls this only when the main
        /// has no entry.
        /// </summary>
        private void Update(Guid mainElement, IDictionary<Guid, SubelementInfo> subelements)
        {
            if (Guid.Empty != mainElement) {
                _main2Subelements[mainElement] = subelements;
                foreach (var item in subelements) {
                    if (_main2Subelements.ContainsKey(item.Key)) {
                        SCAssert.Assert(false, "Subelements of current element are recorded as main elements as well");
                    }
                    _subelement2Main[item.Key] = mainElement;
                }
            }
        }

        /// <summary>
        /// Drops the whole group an id belongs to: for a main, its entry and the reverse entry of
        /// each of its subelements; for a subelement, the same for its main. Example: with main M
        /// holding S1 and S2, Reset(S1) leaves none of M, S1 or S2 in the cache. An unknown id
        /// changes nothing.
        /// </summary>
        internal void Reset(Guid element)
        {
            IDictionary<Guid, SubelementInfo> dependents = null;
            if (_main2Subelements.TryGetValue(element, out dependents)) {
                _main2Subelements.Remove(element);
            }
            else {
                Guid mainId;
                if (_subelement2Main.TryGetValue(element, out mainId)) {
                    _subelement2Main.Remove(element);
                    if (_main2Subelements.TryGetValue(mainId, out dependents)) {
                        _main2Subelements.Remove(mainId);
                    }
                }
            }
            if (null != dependents) {
                foreach (var subId in dependents.Keys) {
                    _subelement2Main.Remove(subId);
                }
            }
        }

        internal void Reset(IEnumerable<Guid> elements)
        {
            foreach (var guid in elements) {
                Reset(guid);
            }
        }
        internal void ResetAll()
        {
            _main2Subelements.Clear();
            _subelement2Main.Clear();
        }

        /// <summary>
        /// Refreshes the cache for changed ids: clears the group of each id, integrates each id
        /// again, then numbers the subelements of each resulting main. Nothing beyond the Reset
        /// happens when the document has no attachments or no RevitLink.
        /// </summary>
        internal void Rebuild(Document doc, HashSet<Guid> idsToReview)
        {
            Reset(idsToReview);

            var docManager = SteelModelManager.Instance.GetAttachments(doc);
            if (docManager != null) {
                RvtExtLink rvtExtLink = docManager.RevitLink;
                if (null != rvtExtLink) {
                    var integratedMainIds = new HashSet<Guid>();
                    foreach (Guid elementId in idsToReview) {
                        Guid integratedMainId = IntegrateElement(doc, elementId);
                        if (Guid.Empty != integratedMainId)
                            integratedMainIds.Add(integratedMainId);
                    }
                    // Only the main elements that IntegrateElement returned get their sub-IDs
                    // renumbered from the stored data. Irrelevant ids drop out here.
                    IEnumerable<Guid> mainIdsToRebuild = integratedMainIds.Intersect(_main2Subelements.Keys);
                    foreach (var item in mainIdsToRebuild) {
                        using (new FabricationReadOnlyTransaction(doc)) {
                            try {
                                var feModel = SteelModelManager.Instance.GetASObject(doc, item);
                                if (null != (FilerObject)feModel) {
                                    IDictionary<Guid, SubelementInfo> existingDependents = AsyncRvtDataSerializer.LoadSubelementsData(feModel);
                                    // The returned dictionary is not needed: the call renumbers
                                    // the cached SubelementInfo objects in place, which is the
                                    // effect wanted here.
                                    BuildSubelementsIds(item, existingDependents);
                                }
                            }
                            catch (Exception ex) {
                                SCAssert.Assert(false, ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns rvtSubId to each cached subelement of main, keeping the number a subelement
        /// already has in oldDictionary and giving new ones numbers above the highest old one.
        /// Example: old {A:1, B:3} with cached A, B, C gives A=1, B=3, C=4; with oldDictionary
        /// null, numbering starts at 1 in the cache's enumeration order. The cached objects are
        /// changed in place, and the returned dictionary holds those same objects.
        /// </summary>
        internal IDictionary<Guid, SubelementInfo> BuildSubelementsIds(Guid main, IDictionary<Guid, SubelementInfo> oldDictionary)
        {

            IDictionary<Guid, SubelementInfo> newDependents = new Dictionary<Guid, SubelementInfo>();
            int maxRvtSubelID = 0;
            if (null != oldDictionary) {
                foreach (var item in oldDictionary.Values) {
                    if (maxRvtSubelID < item.rvtSubId) {
                        maxRvtSubelID = item.rvtSubId;
                    }
                }
            }
            //no need to attach it twice
            IDictionary<Guid, SubelementInfo> newSubelements = null;
            if (_main2Subelements.TryGetValue(main, out newSubelements)) {
                foreach (var item in newSubelements.Values) {
                    SubelementInfo existing = null;
                    if (null == oldDictionary) {
                        item.rvtSubId = ++maxRvtSubelID;
                    }
                    else {
                        Guid subelID = item.subId;
                        if (oldDictionary.TryGetValue(subelID, out existing)) {
                            item.rvtSubId = existing.rvtSubId;
                        }
                        else {
                            item.rvtSubId = ++maxRvtSubelID;
                        }
                    }
                    newDependents[item.subId] = item;
                }

            }
            else {
                // An unknown main gets no numbering and an empty dictionary is returned.
                SCAssert.Assert(false, "Computing subelements info for unknown main element");
            }
            return newDependents;
        }
        /// <summary>
        /// Main id to the records of its subelements, keyed by subelement id; it must mirror
        /// _subelement2Main, which Update and Reset keep in step.
        /// </summary>
        Dictionary<Guid, IDictionary<Guid, SubelementInfo>> _main2Subelements = new Dictionary<Guid, IDictionary<Guid, SubelementInfo>>();
        /// <summary>
        /// Record for one subelement: subId is its own id, directParentId the object GetDrivens
        /// found it under, and rvtSubId stays -1 until BuildSubelementsIds(main, old) numbers it.
        /// </summary>
        internal class SubelementInfo
        {
            public Guid subId;
            public Guid directParentId;
            public int rvtSubId = -1;
        }
        /// <summary>
        /// Subelement id to its main id; GetMainElement and Reset depend on it to find the group of
        /// any subelement.
        /// </summary>
        Dictionary<Guid, Guid> _subelement2Main = new Dictionary<Guid, Guid>();

    }

}
