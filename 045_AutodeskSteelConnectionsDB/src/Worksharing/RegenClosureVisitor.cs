/*
 * Given one element of the steel model and the reasons it changed, this code works out which
 * related objects must be regenerated and with which reasons. The visitor dispatches on the
 * element's type. Each visit method tests the incoming reason against the flags already stored in
 * the shared _regenInfo record, usually in the order erase, hard change, feature or notify
 * changes, then support. If an equal or stronger case is already recorded, the method returns.
 * Otherwise it queues dependents through AddNewlyChangedItem or AddSupportItem and ORs the handled
 * flags into the record, so repeated visits stop early. Queued Guids build up in the caller's
 * dictionary and, when one is given, in the caller's support set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;

using Autodesk.SteelConnectionsDB;

namespace Autodesk.SteelConnectionsDB.Worksharing
{
    /// <summary>
    /// One instance carries one incoming reason, set in the constructor. Its visit methods write
    /// results only into the objects passed in: the record, the queue dictionary and the optional
    /// support set. The instance holds no result of its own.
    /// </summary>
    class RegenClosureVisitor : VisitorBase
    {
        /// <summary>
        /// Document passed to the DependenciesUtils lookups; its RevitLink feeds
        /// HelperMethods.GetConnectedObjects for bolt and weld patterns.
        /// </summary>
        private SteelAttDocument _att;

        /// <summary>
        /// Support items are gathered only when the caller passes a non-null set. AddSupportItem
        /// stores them in that set and queues them through _newItems2Process like any other change.
        /// </summary>
        private bool ShouldBuildSupport { get { return (null != _supportItems); } }
        /// <summary>
        /// Incoming reason flags for this visit, tested bit by bit, so one value can carry several
        /// reasons. Each method acts on the first branch whose flag is present.
        /// </summary>
        private RegenInfo.eRegenReason _regenReason;
        /// <summary>
        /// Shared record whose _reason builds up the flags already handled. If _reason already
        /// holds kHardChange, a later visit with kNotify on an AutoConstructionObject returns at
        /// the hard-change check and queues nothing.
        /// </summary>
        private RegenInfo _regenInfo;
        /// <summary>
        /// Caller-owned queue mapping each affected Guid to the OR of all reasons queued for it so
        /// far.
        /// </summary>
        private Dictionary<Guid, RegenInfo.eRegenReason> _newItems2Process;
        /// <summary>
        /// May be null. When it is, ShouldBuildSupport is false and several branches skip gathering
        /// support items.
        /// </summary>
        private HashSet<Guid> _supportItems;

        /// <summary>
        /// Stores the caller's objects by reference, so every visit writes straight into the
        /// caller's record, queue and set. No argument is null-checked here; the support set is the
        /// only one the code treats as optional.
        /// </summary>
        public RegenClosureVisitor(SteelAttDocument att, RegenInfo.eRegenReason rr, RegenInfo regenInfo, Dictionary<Guid, RegenInfo.eRegenReason> newItems2Process, HashSet<Guid> supportItems)
        {
            _att = att;
            _regenReason = rr;
            _regenInfo = regenInfo;
            _newItems2Process = newItems2Process;
            _supportItems = supportItems;
        }

        /// <summary>
        /// The erase and hard-change branches queue the same driven and driver sets. They differ in
        /// whether the driving joint is erased or notified and in the flags recorded. Notify and
        /// support branches queue only support items.
        /// </summary>
        public override void visit_AutoConstructionObject(AutoConstructionObject obj)
        {
            //if driven object is joint fab (or anything else)
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // An erase already recorded covers every weaker reason, so nothing else is done.
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                // GetAllDriven is given the object cast to PassiveConstructionObject;
                // GetAllDrivers takes it as is.
                var driven = DependenciesUtils.GetAllDriven((PassiveConstructionObject)obj, _att);
                // Driven objects inherit the erase; drivers are queued with the weaker
                // kHardFeatureChanged.
                foreach (Guid g in driven) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);
                var drivers = DependenciesUtils.GetAllDrivers(obj, _att);
                foreach (Guid g in drivers) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardFeatureChanged);

                AddDriverJointAsErase(obj);
                // kAll is ORed in rather than single flags, so every later check against a flag
                // contained in kAll returns early.
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                var driven = DependenciesUtils.GetAllDriven((PassiveConstructionObject)obj, _att);
                // Driven objects are queued as erased here too, the same as in the erase branch;
                // only the driving joint's reason and the recorded flags differ.
                foreach (Guid g in driven) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);
                var drivers = DependenciesUtils.GetAllDrivers(obj, _att);
                foreach (Guid g in drivers) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardFeatureChanged);

                AddDriverJointAsNotify(obj);
                // kErased is not recorded, so a later erase visit on the same record still runs
                // the erase branch.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //notify processing will always be done if at least supports
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
            {
                AddDriverJointAsNotify(obj); //notification already treated

                // Both driven and driver objects become support items, and only when a support set
                // was given.
                if (ShouldBuildSupport)
                {
                    var driven = DependenciesUtils.GetAllDriven((PassiveConstructionObject)obj, _att);
                    foreach (Guid g in driven) AddSupportItem(g);
                    var drivers = DependenciesUtils.GetAllDrivers(obj, _att);
                    foreach (Guid g in drivers) AddSupportItem(g);
                }

                // Recording kSupport makes a later support-only visit return at the support check
                // below.
                _regenInfo._reason |= RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //support processing will always be done if at least the last case
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                // This branch does not test ShouldBuildSupport, so driven objects are queued with
                // kSupport even without a support set. Drivers are not included.
                var driven = DependenciesUtils.GetAllDriven((PassiveConstructionObject)obj, _att);
                foreach (Guid g in driven) AddSupportItem(g);

                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            // Reached when the incoming reason has none of kErased, kHardChange, kNotify or
            // kSupport, for example a reason holding only kWeakFeatureChanged.
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// Its only dependents are the joints from GetDrivenJoints(obj, false). The branches are
        /// erase, hard change, hard feature change and support. A reason holding only kNotify or
        /// kWeakFeatureChanged matches none of them and reaches the final assert.
        /// </summary>
        public override void visit_ExternalConElement(ExternalConElement obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // I'm expecting that only the joint will read the values of the external element.

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                // Collecting into a HashSet drops repeated Guids, so each joint reaches
                // _regenInfo.AddChild once.
                var dependencies = new HashSet<Guid>();
                dependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid g in dependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);

                AddDriverJointAsErase(obj);
                // An explicit flag set is recorded instead of kAll; kNotify and
                // kWeakFeatureChanged are not among the flags added.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                var dependencies = new HashSet<Guid>();
                dependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                // Driven joints are queued as hard changes here, not erased as in the branch
                // above.
                foreach (Guid g in dependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsNotify(obj);
                // kHardFeatureChanged is recorded too, so a later hard-feature-change visit
                // returns at the next check.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
            {
                // The driving joint is always notified; driven joints are collected as support
                // only when a support set exists.
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    var dependencies = new HashSet<Guid>();
                    dependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                    foreach (Guid g in dependencies) AddSupportItem(g);
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //I will never get another reason if support is already processed
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                // Support-only changes queue nothing for this element type; the flag is just
                // recorded.
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// Dependents come in four groups: features, driven bolts, driven joints and driven welds.
        /// The stronger the reason, the more groups are queued as erased or hard-changed rather
        /// than as support. On erase, features and joints are erased and bolts and welds
        /// hard-changed. On hard change, features, bolts and joints are hard-changed and welds
        /// become support. Weak or notify changes make all four groups support.
        /// </summary>
        public override void visit_AtomicElement(AtomicElement obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                var unerasableDependencies = new HashSet<Guid>();
                // Features and driven joints are erased along with the element.
                unerasableDependencies.UnionWith(DependenciesUtils.GetFeatures(obj, _att));
                unerasableDependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid g in unerasableDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);

                var hardFeatureChangedDependencies = new HashSet<Guid>();
                // Bolts and welds are not erased; they are queued with kHardChange.
                hardFeatureChangedDependencies.UnionWith(DependenciesUtils.GetDrivenBolts(obj));
                hardFeatureChangedDependencies.UnionWith(DependenciesUtils.GetDrivenWelds(obj));
                foreach (Guid g in hardFeatureChangedDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                var hardChangeDependencies = new HashSet<Guid>();
                hardChangeDependencies.UnionWith(DependenciesUtils.GetFeatures(obj, _att)); // has to recreate itself
                hardChangeDependencies.UnionWith(DependenciesUtils.GetDrivenBolts(obj));
                hardChangeDependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid g in hardChangeDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // On a hard change, welds only become support items, and only when a support
                    // set exists.
                    var supportDependencies = DependenciesUtils.GetDrivenWelds(obj);
                    foreach (Guid g in supportDependencies) AddSupportItem(g);
                }

                // kWeakFeatureChanged is recorded alongside the stronger flags; the weak-change
                // branch below asserts that this flag is not yet in the record.
                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
            {
                var hardFeatureChangedDependencies = new HashSet<Guid>();
                hardFeatureChangedDependencies.UnionWith(DependenciesUtils.GetFeatures(obj, _att));
                hardFeatureChangedDependencies.UnionWith(DependenciesUtils.GetDrivenBolts(obj));
                // The joints from GetDrivenJoints(obj, true) are kept in a variable because the
                // support step below subtracts them from the full joint set.
                IEnumerable<Guid> drivenWelds = DependenciesUtils.GetDrivenJoints(obj, true);
                hardFeatureChangedDependencies.UnionWith(drivenWelds);
                foreach (Guid g in hardFeatureChangedDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Example: if the full joint set is {A, B, C} and the true-flag set is {B},
                    // then B stays queued with kHardChange alone, while A and C become support
                    // items. Because AddNewlyChangedItem ORs reasons, queuing B again would turn
                    // its reason into kHardChange | kSupport.
                    var allDrivenJoints = DependenciesUtils.GetDrivenJoints(obj, false);
                    var supportDependencies = new HashSet<Guid>();
                    supportDependencies.UnionWith(allDrivenJoints);
                    // we don't want to have them twice
                    supportDependencies.ExceptWith(drivenWelds);

                    foreach (Guid g in supportDependencies) AddSupportItem(g);
                    // Driven welds are gathered separately from the joint sets and always become
                    // support items in this branch.
                    var drivenWelds2 = DependenciesUtils.GetDrivenWelds(obj);
                    foreach (Guid g in drivenWelds2) AddSupportItem(g);
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            // Weak and notify changes have no early-return check of their own; this assert is the
            // only test of whether kWeakFeatureChanged is already recorded.
            SCAssert.Assert((_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged) == 0, "We are wasting time here");

            // Weak feature changes and notifications are handled the same way: notify the driving
            // joint and collect every dependent group as support.
            if ((_regenReason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0 || (_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
            {
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    var supportDependencies = new HashSet<Guid>();
                    supportDependencies.UnionWith(DependenciesUtils.GetFeatures(obj, _att));
                    supportDependencies.UnionWith(DependenciesUtils.GetDrivenBolts(obj));
                    supportDependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                    supportDependencies.UnionWith(DependenciesUtils.GetDrivenWelds(obj));
                    // Features, bolts, joints and welds are merged in one set, so a Guid found in
                    // several groups is queued once.
                    foreach (Guid g in supportDependencies) AddSupportItem(g);
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //support can be only from hard feature changed which were from previous cases
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                var supportDependencies = new HashSet<Guid>();
                // Only features are queued, and without a ShouldBuildSupport test, so they get
                // kSupport even when no support set was given.
                supportDependencies.UnionWith(DependenciesUtils.GetFeatures(obj, _att));
                foreach (Guid g in supportDependencies) AddSupportItem(g);

                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// Follows the same branch order as visit_AtomicElement, but its only dependents are the
        /// driven joints.
        /// </summary>
        public override void visit_UserDefinedPoint(UserDefinedPoint obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                var dependecies = new HashSet<Guid>();
                dependecies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                // Driven joints are erased with the point.
                foreach (Guid g in dependecies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                var dependecies = new HashSet<Guid>();
                dependecies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid g in dependecies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsNotify(obj);
                // A hard change records every flag from kSupport up to kHardChange, so all later
                // visits except an erase return early.
                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
            {
                var dependecies = new HashSet<Guid>();
                // Only the true-flag joints are hard-changed; the rest of the full joint set
                // becomes support below, as in visit_AtomicElement.
                IEnumerable<Guid> drivenWelds = DependenciesUtils.GetDrivenJoints(obj, true);
                dependecies.UnionWith(drivenWelds);
                foreach (Guid g in dependecies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsNotify(obj);
                if (ShouldBuildSupport)
                {
                    var allDrivenJoints = DependenciesUtils.GetDrivenJoints(obj, false);
                    var supportDependencies = new HashSet<Guid>();
                    supportDependencies.UnionWith(allDrivenJoints);
                    // we don't want to have them twice
                    supportDependencies.ExceptWith(drivenWelds);

                    foreach (Guid g in supportDependencies) AddSupportItem(g);
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert((_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged) == 0, "We are wasting time here");

            if ((_regenReason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0 || (_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
            {
                //an operation that has to handle drivers and drivens

                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    var supportDependencies = new HashSet<Guid>();
                    // Only driven joints are collected as support here; the point has no feature,
                    // bolt or weld groups.
                    supportDependencies.UnionWith(DependenciesUtils.GetDrivenJoints(obj, false));
                    foreach (Guid g in supportDependencies) AddSupportItem(g);
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //support can be only from hard feature changed which were from previous cases
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                // As with ExternalConElement, a support-only change just records the flag.
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// Queues the plate's fold relations with a reason derived from the incoming one, then
        /// hands the object to visit_Plate. The fold relations are resolved before any early-return
        /// check.
        /// </summary>
        public override void visit_FoldedPlate(FoldedPlate obj)
        {
            var foldRelationDependencies = new HashSet<Guid>();
            // Each fold relation is reduced to its unique id so it can be queued by Guid.
            var dependecies = obj.GetAllFoldRelations();
            foldRelationDependencies.UnionWith(dependecies.Select(x => x.GetUniqueId()));

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            // This method ORs no flag into _regenInfo._reason itself.
            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                // On erase, every fold relation is queued as erased.
                foreach (Guid g in foldRelationDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);
            }
            else
            {
                if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
                {
                    // A hard change of the plate becomes a hard change of each fold relation.
                    foreach (Guid g in foldRelationDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);
                }
                else
                {
                    if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0 ||
                        (_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0 ||
                        (_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0)
                    {
                        // there is no problem in fold plates and their folds in supporting the joints left at the end of the fold 
                        // ; otherwise write here the code to test for the types of support a bit further on
                        return;
                    }

                    if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0 ||
                        (_regenReason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0 ||
                        (_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
                    {
                        // Hard or weak feature changes and notifications all reach the fold
                        // relations as kNotify. A support-only reason queues nothing here but
                        // still goes on to visit_Plate.
                        foreach (Guid g in foldRelationDependencies) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kNotify);
                    }
                }
            }
            // Reached after the fold relations are queued, or when no branch matched. The early
            // returns above are the only paths that skip visit_Plate.
            visit_Plate(obj);
        }

        /// <summary>
        /// Each branch queues the parent folded plate with the relation's own reason: erase, hard
        /// change or notify. A support-only change just records kSupport.
        /// </summary>
        public override void visit_PlateFoldRelation(PlateFoldRelation obj)
        {
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                // Erasing one fold relation queues the whole parent plate as erased.
                var hardChangeProposed = obj.FoldedPlateParent;
                AddNewlyChangedItem(hardChangeProposed.GetUniqueId(), RegenInfo.eRegenReason.kErased);
                // kNotify is not recorded, but the erase check at the top returns before the
                // notify check is reached.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;

                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                var hardChangeProposed = obj.FoldedPlateParent;
                AddNewlyChangedItem(hardChangeProposed.GetUniqueId(), RegenInfo.eRegenReason.kHardChange);
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport; //this means the overall fold is changing; support is built base on each fold basis

                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
            {
                var hardChangeProposed = obj.FoldedPlateParent;
                // A notification on the relation becomes a notification on its parent plate.
                AddNewlyChangedItem(hardChangeProposed.GetUniqueId(), RegenInfo.eRegenReason.kNotify);
                _regenInfo._reason |= RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;

                return;
            }

            //support is already processed so nothing more can bring.
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// Connected objects come from HelperMethods.GetConnectedObjects; bolt holes come from
        /// DependenciesUtils.GetBoltHoles. Only erase, hard change and support are tested, so a
        /// reason holding only kNotify reaches the final assert.
        /// </summary>
        public override void visit_ScrewBoltPattern(ScrewBoltPattern obj)
        {
            //if driven object is joint fab (or anything else)
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                IEnumerable<Guid> driven = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                // Objects connected by the bolts get only kWeakFeatureChanged, even when the
                // pattern is erased.
                foreach (Guid g in driven) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kWeakFeatureChanged);

                var unerasablItems = DependenciesUtils.GetBoltHoles(obj, _att);
                // The bolt holes share the pattern's fate and are queued as erased.
                foreach (Guid g in unerasablItems) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kErased);

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                IEnumerable<Guid> supportingItems = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                // Connected objects again get kWeakFeatureChanged, while the holes below get
                // kHardChange.
                foreach (Guid g in supportingItems) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kWeakFeatureChanged);

                var hardChangeItems = DependenciesUtils.GetBoltHoles(obj, _att);
                foreach (Guid g in hardChangeItems) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kHardChange);

                AddDriverJointAsNotify(obj);
                // kErased is left out, so a later erase of the same pattern still runs its branch.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //support is already processed so nothing more can bring.
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// An erase notifies the connected objects and erases the driving joint. Notify and hard
        /// change share one branch that notifies the joint and collects the connected objects as
        /// support.
        /// </summary>
        public override void visit_WeldPattern(WeldPattern obj)
        {
            //if driven object is joint fab (or anything else)
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                IEnumerable<Guid> driven = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                // Connected objects of an erased weld pattern are only notified, which is weaker
                // than the kWeakFeatureChanged that bolt patterns send.
                foreach (Guid g in driven) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kNotify);

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            // Either flag selects this branch, and the record then gets both kHardChange and
            // kNotify, so later visits with either reason return early.
            if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0 || (_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                //the connected object can't ever return good values for geometry, even thought joint should work well...

                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Connected objects are looked up again here, only when a support set exists.
                    var supportDependencies = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                    foreach (Guid g in supportDependencies) AddSupportItem(g);
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //support is already processed so nothing more can bring.
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// The driven objects are expected to be welds. Erasing the connector notifies them; notify
        /// or hard change collects them as support.
        /// </summary>
        public override void visit_Connector(Connector obj)
        {
            //if driven object is joint fab (or anything else)
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
            {
                return;
            }

            // The driven-object count is read before the erase check so the assert below runs on
            // every path except an already-recorded erase.
            int numberOfDrivenObjects = obj.NumberOfDrivenConObj;
            //check that number of driven objects is 1 and it is a weld
            IEnumerable<Guid> drivenWelds = DependenciesUtils.GetDrivenWelds(obj);
            // Only the counts are compared: 2 driven objects and 2 driven welds pass, whatever the
            // objects are.
            SCAssert.Assert(numberOfDrivenObjects == drivenWelds.Count(), "Wrong assumption about connector driven");

            if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
            {
                // Welds of an erased connector are notified, not erased.
                foreach (Guid g in drivenWelds) AddNewlyChangedItem(g, RegenInfo.eRegenReason.kNotify);
                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }

            //connector does not modify their welds geometry because welds do not have geometry for now
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                return;
            }

            // Notify and hard change share this branch and both record kHardChange and kNotify.
            if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0 || (_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
            {
                AddDriverJointAsNotify(obj);
                if (ShouldBuildSupport)
                {
                    foreach (Guid g in drivenWelds)
                    {
                        AddSupportItem(g);
                    }
                }
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            //support is already processed so nothing more can bring.
            if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                return;
            }

            if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }

        /// <summary>
        /// Acts only when the hole feature has an owner. With no owner it records no flags, queues
        /// nothing and raises no assert.
        /// </summary>
        public override void visit_ConnectionHoleFeature(Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // The owning object is the only dependent queued by this method.
            FilerObject parentObj = obj.GetOwner();
            if (null != parentObj)
            {
                //I don't expect the obj to get erased without any other context provided.
                // This based on the driver -> driven relationship (it is a driven object)
                if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
                {
                    //Ideally it should be based on the overlap extents test (or some check to do not fully invalidate)
                    //but a bool is not saving enough operations
                    AddNewlyChangedItem(parentObj.GetUniqueId(), RegenInfo.eRegenReason.kWeakFeatureChanged);

                    AddDriverJointAsErase(obj);
                    // kNotify is recorded even though this method has no notify branch; a reason
                    // holding only kNotify reaches the assert below unless kSupport is already
                    // recorded.
                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                    return;
                }

                if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
                {
                    //Ideally it should be based on the overlap extents test (or some check to do not fully invalidate)
                    //but a bool is not saving enough operations
                    AddNewlyChangedItem(parentObj.GetUniqueId(), RegenInfo.eRegenReason.kWeakFeatureChanged);

                    AddDriverJointAsNotify(obj);
                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                    return;
                }

                //support is already processed so nothing more can bring.
                if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
                {
                    _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                    return;
                }

                // Reached only for an owned feature whose reason holds none of kErased,
                // kHardChange or kSupport.
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        // method that handles the hole type features
        public override void visit_FeatureObject(FeatureObject obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // Same branch layout as visit_ConnectionHoleFeature, including doing nothing when the
            // owner is null. The difference is that the owner is queued with kHardFeatureChanged.
            FilerObject parentObj = obj.GetOwner();
            if (null != parentObj)
            {
                //I don't expect the obj to get erased without any other context provided.
                // This based on the driver -> driven relationship (it is a driven object)
                if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
                {
                    //Ideally it should be based on the overlap extents test (or some check to do not fully invalidate)
                    //but a bool is not saving enough operations
                    AddNewlyChangedItem(parentObj.GetUniqueId(), RegenInfo.eRegenReason.kHardFeatureChanged);

                    AddDriverJointAsErase(obj);
                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                    return;
                }

                if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
                {
                    //Ideally it should be based on the overlap extents test (or some check to do not fully invalidate)
                    //but a bool is not saving enough operations
                    AddNewlyChangedItem(parentObj.GetUniqueId(), RegenInfo.eRegenReason.kHardFeatureChanged);

                    AddDriverJointAsNotify(obj);
                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                    return;
                }

                //support is already processed so nothing more can bring.
                if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
                {
                    return;
                }

                if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
                {
                    _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                    return;
                }

                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        #region HelperMethods
        /// <summary>
        /// Queues the object that drives ce. If that driver is a ConnectionConstructionObject, the
        /// queued Guid is the first means of its connection; otherwise it is the driver itself.
        /// When bSupport is true, rr is ignored and the Guid goes through AddSupportItem. If the
        /// driver, connection or means is null, nothing is queued.
        /// </summary>
        private void AddDriverJointAs(ConstructionElement ce, RegenInfo.eRegenReason rr, bool bSupport)
        {
            PassiveConstructionObject joint = ce.DrivingPassiveConstructionObject;
            if (null != joint) //this fails in case of missing element like hole 
            {
                ConnectionConstructionObject connObj = joint as ConnectionConstructionObject;
                if (null != connObj)
                {
                    var connection = connObj.GetConnection();
                    if (null != connection)
                    {
                        // The assert expects exactly one means; getMeans(0) below is called
                        // whether the count is one or not.
                        SCAssert.Assert(1 == connection.getNumberOfMeans(), "What type of connection is this?");

                        var means = connection.getMeans(0);
                        if (null != means)
                        {
                            if (bSupport)
                            {
                                AddSupportItem(means.GetUniqueId());
                            }
                            else
                            {
                                // The means, not the connection object, receives the erase or
                                // notify reason.
                                AddNewlyChangedItem(means.GetUniqueId(), rr);
                            }
                        }
                    }
                }
                else
                {
                    if (bSupport)
                    {
                        AddSupportItem(joint.GetUniqueId());
                    }
                    else
                    {
                        AddNewlyChangedItem(joint.GetUniqueId(), rr);
                    }
                }
            }
        }

        private void AddDriverJointAsErase(ConstructionElement ce)
        {
            // Used by every erase branch that touches the driving joint.
            AddDriverJointAs(ce, RegenInfo.eRegenReason.kErased, false);
        }

        private void AddDriverJointAsNotify(ConstructionElement ce)
        {
            // Used by the hard-change, feature-change and notify branches; the joint is told to
            // re-read, not erased.
            AddDriverJointAs(ce, RegenInfo.eRegenReason.kNotify, false);
        }

        private void AddDriverJointAsSupport(ConstructionElement ce)
        {
            // kUnset is passed only to fill the parameter; with bSupport true it is never read.
            AddDriverJointAs(ce, RegenInfo.eRegenReason.kUnset, true);
        }

        /// <summary>
        /// Merges a reason into the queue for uid and registers uid as a child of the record.
        /// Example: if uid is queued with kNotify and kHardChange arrives, the entry becomes
        /// kNotify | kHardChange.
        /// </summary>
        private void AddNewlyChangedItem(Guid uid, RegenInfo.eRegenReason rr)
        {
            RegenInfo.eRegenReason r;
            if (_newItems2Process.TryGetValue(uid, out r))
            //if already existed in the tree we just add the novelty
            {
                // Merging by OR means a later, weaker reason never removes a stronger one already
                // queued.
                r |= rr;
            }
            else
            //if not it comes from its parent / operator change
            {
                r = rr;
            }

            // The merged value must be written back, because r is a local copy of the enum value.
            _newItems2Process[uid] = r;

            //Will process only in case it will not contradict itself later
            _regenInfo.AddChild(uid, rr);
        }
        /// <summary>
        /// A support item is an ordinary queued change with kSupport, also stored in the support set
        /// when one was given. Adding it twice only ORs the same flag again.
        /// </summary>
        private void AddSupportItem(Guid uid)
        {
            if (ShouldBuildSupport)
            {
                _supportItems.Add(uid);
            }
            // The item is queued with kSupport whether or not a support set exists;
            // ShouldBuildSupport decides only whether it is also stored in the set.
            AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kSupport);
        }
    }
    #endregion
}
