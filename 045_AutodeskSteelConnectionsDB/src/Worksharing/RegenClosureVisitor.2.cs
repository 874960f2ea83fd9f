/*
 * Works out which model objects must be regenerated after one object changes, by visiting that
 * object and queuing its dependents with reasons. The caller supplies the incoming reason, the
 * visited object's RegenInfo, a shared dictionary of pending items and an optional support set.
 * The visit methods test reason bits in a fixed order, starting with kErased and ending with
 * kSupport, and return early when the recorded reason already holds an earlier level. Otherwise
 * they queue dependents through AddNewlyChangedItem or AddSupportItem, mark the driving joint
 * through AddDriverJointAs, and OR the covered levels into the RegenInfo's reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.SteelConnectionsDB.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.SteelConnectionsDB.Worksharing;

namespace Autodesk.SteelConnectionsDB.Worksharing
{
    /// <summary>
    /// Visitor for building regeneration closure
    /// </summary>
    internal class RegenClosureVisitor : VisitorBase
    {
        /// <summary>
        /// Document passed to the DependenciesUtils lookups; its RevitLink member is handed to
        /// HelperMethods.GetConnectedObjects for bolt and weld patterns.
        /// </summary>
        SteelAttDocument _att;
        /// <summary>
        /// Reason for this visit. Each visit method tests its bits in order, so only one branch
        /// runs: the first matching bit wins even when several bits are set.
        /// </summary>
        RegenInfo.eRegenReason _regenReason;
        /// <summary>
        /// Record of the visited object. Its _reason holds the levels already handled, so a repeat
        /// visit with the same or a later level returns early. Its AddChild receives every item
        /// this visitor queues.
        /// </summary>
        RegenInfo _regenInfo;
        /// <summary>
        /// Pending items shared with the caller, mapping a GUID to the OR of every reason queued
        /// for it. The dictionary is a reference type, so the caller sees each entry this visitor
        /// adds or widens.
        /// </summary>
        Dictionary<Guid, RegenInfo.eRegenReason> _newItems2Process;
        /// <summary>
        /// Optional collector of support items. A null value switches off the branches that gather
        /// whole groups as support (see ShouldBuildSupport).
        /// </summary>
        HashSet<Guid> _supportItems;

        
        /// <summary>
        /// True only when a support set was supplied. Branches guarded by it queue nothing as
        /// support when it is false, not even in _newItems2Process.
        /// </summary>
        bool ShouldBuildSupport { get { return _supportItems != null; } }

                
        /// <summary>
        /// Keeps references to the caller's collections without copying them, so queued items land
        /// directly in newItems2Process and supportItems. supportItems may be null to skip support
        /// collection.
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
        /// Regenerates around an automatic construction object, whose dependents come from
        /// DependenciesUtils.GetAllDriven and GetAllDrivers. Levels are handled in this order:
        /// erased, hard change, notify, support, and every branch ends the method with a return.
        /// </summary>
        public override void visit_AutoConstructionObject(AutoConstructionObject obj)
        {
            // A null object is only reported through the assertion. The visit then queues nothing
            // and leaves the recorded reason untouched.
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // Erased is the first level in the order, so once it is recorded no incoming reason
            // can add anything more.
            if(Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            // kErased is tested before the other incoming bits, so a reason such as
            // kErased|kNotify takes only this branch.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // Auto const is erased.
                // Mark erased driven objects as erased, driver as kHardFeatureChanged, driver joint as kErased
                IEnumerable<Guid> driven = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDriven(obj, _att);
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }
                IEnumerable<Guid> drivers = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDrivers(obj, _att);
                foreach (Guid uid in drivers)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged);
                }
                AddDriverJointAsErase(obj);
                // Marks kAll as handled on this object's record. The guards at the top of later
                // visits compare against these recorded bits.
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }
            
            // Guards follow the pattern "recorded level first, then incoming level". Example: with
            // kHardChange|kNotify|kSupport recorded and kNotify incoming, both erased tests fail,
            // this test passes, and the visit returns without queuing anything.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            // Reached only when nothing at hard-change level or earlier is recorded. A recorded
            // kNotify or kSupport does not block this escalation.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                // Auto const has been hard changed.
                // Mark erased driven objects as kErased, drivers as kHardFeatureChanged, driver joint as kNotify, kHardChange, kSupport
                IEnumerable<Guid> driven = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDriven(obj, _att);
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }
                IEnumerable<Guid> drivers = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDrivers(obj, _att);
                foreach (Guid uid in drivers)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged);
                }
                AddDriverJointAsNotify(obj);
                // Besides kHardChange, this records kNotify and kSupport so that later notify or
                // support visits stop at their guards. kErased stays clear, so an erase can still
                // escalate.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }

            // The earlier levels were ruled out above, so a recorded kNotify here stops both
            // notify and support requests.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
            {
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
            {
                // Mark driver joint as kNotify, everything else as kSupport
                AddDriverJointAsNotify(obj);
                // Driven objects and drivers become support items only when a support set exists.
                // The driving joint is notified either way.
                if(ShouldBuildSupport)
                {
                    IEnumerable<Guid> driven = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDriven(obj, _att);
                    foreach (Guid uid in driven)
                    {
                        AddSupportItem(uid);
                    }
                    IEnumerable<Guid> drivers = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDrivers(obj, _att);
                    foreach (Guid uid in drivers)
                    {
                        AddSupportItem(uid);
                    }
                }
               
                // kSupport is recorded together with kNotify even when no support set was given,
                // so a later support visit returns at the next guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            // This branch calls AddSupportItem without testing ShouldBuildSupport. The driven
            // objects are therefore queued as kSupport even when no support set exists; only the
            // set insertion is skipped.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                // Mark every driven object as kSupport
                IEnumerable<Guid> driven = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetAllDriven(obj, _att);
                foreach (Guid uid in driven)
                {
                    AddSupportItem(uid);
                }
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            // Reached when _regenReason carries none of the bits tested above and no matching
            // level is recorded. Nothing is queued and no reason is recorded.
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around an external connection element, whose only dependents here are its
        /// driven joints from GetDrivenJoints(obj, false), plus the driving joint. Levels are
        /// handled in this order: erased, hard change, hard feature change, support.
        /// </summary>
        public override void visit_ExternalConElement(ExternalConElement obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // External element is erased.
                // Mark driven joints as erased, driver joint as kErased
                HashSet<Guid> driven = new HashSet<Guid>();
                // Collecting into a HashSet drops duplicate GUIDs, so each joint reaches AddChild
                // once. The dictionary merge alone would not prevent a second AddChild call.
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }
                AddDriverJointAsErase(obj);
          
                // kErased is recorded along with the other bits. Because kErased is tested first,
                // every later visit of this element returns at the top guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                return;
            }
            // A recorded hard change blocks hard-change, hard-feature and support requests alike.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            // The driven joints inherit the level unchanged: kHardChange here, and kErased in the
            // erase branch above.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                // External connector element has been hard changed.
                // Mark driven joints as kHardChange, driver joint as kNotify
                HashSet<Guid> driven = new HashSet<Guid>();
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);
                // kHardFeatureChanged is recorded as well, so a later hard-feature request returns
                // at the guard below.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged))
            {
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged))
            {
                // External connector element hard feature has been changed.
                // Mark driver joint as kNotify, driven joints as kSupport
                AddDriverJointAsNotify(obj);
                // The driven joints are only looked up when a support set exists, so the
                // dependency lookup is skipped otherwise.
                if(ShouldBuildSupport)
                {
                    HashSet<Guid> driven = new HashSet<Guid>();
                    driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                    foreach (Guid uid in driven)
                    {
                        AddSupportItem(uid);
                    }
                }
                
                // Recording kSupport here makes a later plain support visit return at the next
                // guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            // A plain support request queues nothing for an external element; it only records the
            // level.
            if(Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }

            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around an atomic element, which has four kinds of dependents: features
        /// (GetFeatures), driven bolts, driven welds and driven joints. Joints are fetched either
        /// all at once (second argument false) or only the pure ones (true). The earlier the level,
        /// the more of these dependents are queued as changed rather than as support.
        /// </summary>
        public override void visit_AtomicElement(AtomicElement obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // Mark features and driven joints as kErased, driven bolts and welds as kHardChange, driver joint as kErased
                HashSet<Guid> id = new HashSet<Guid>();
                // Features and driven joints share one set, so a GUID returned by both lookups is
                // queued once.
                id.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetFeatures(obj, _att));
                id.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid uid in id)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }

                HashSet<Guid> bolts = new HashSet<Guid>();
                // Bolts and welds are queued at kHardChange, not kErased. A GUID found in both
                // sets ends up pending as kErased|kHardChange, because AddNewlyChangedItem ORs the
                // reasons.
                bolts.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenBolts(obj));
                bolts.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenWelds(obj));
                foreach (Guid uid in bolts)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            // Welds are the only dependents left out of the hard-change set. They are queued as
            // support, and only when a support set exists.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                // Driven steel has been hard changed.
                // Mark features, driven bolts and joints as kHardChange, driver joint as kNotify, driven welds as kSupport
                HashSet<Guid> driven = new HashSet<Guid>();
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetFeatures(obj, _att));
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenBolts(obj));
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    IEnumerable<Guid> welds = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenWelds(obj);
                    foreach (Guid uid in welds)
                    {
                        AddSupportItem(uid);
                    }
                }
               
                // Records every level from kWeakFeatureChanged up to kHardChange, so later visits
                // of this element stop at the hard-change guard. Only an erase can still get
                // through.
                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged))
            {
                return;
            }
            // Only the pure driven joints (GetDrivenJoints with true) are hard-changed here. The
            // other driven joints become support items below.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged))
            {
                // Driven steel has driven steel hard feature changed.
                // Mark features, driven bolts and pure joints as kHardChange, driver joint as kNotify, other driven joints and welds as kSupport
                HashSet<Guid> driven = new HashSet<Guid>();
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetFeatures(obj, _att));
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenBolts(obj));
                // Held in its own variable because it is used twice: once to queue the pure joints
                // and once to subtract them from the full joint list.
                IEnumerable<Guid> drivenPureJoints = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, true);
                driven.UnionWith(drivenPureJoints);
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);
                if(ShouldBuildSupport)
                {
                    IEnumerable<Guid> drivenPlates = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false);
                    HashSet<Guid> drivenPlatesHs = new HashSet<Guid>();
                    drivenPlatesHs.UnionWith(drivenPlates);
                    // Subtracting the pure joints keeps them from being queued again as kSupport.
                    // Example: all driven joints are {A, B, C} and the pure joints are {A}. A was
                    // already queued as kHardChange, so only B and C become support items.
                    drivenPlatesHs.ExceptWith(drivenPureJoints);
                    foreach (Guid uid in drivenPlatesHs)
                    {
                        AddSupportItem(uid);
                    }

                    foreach (Guid uid in Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenWelds(obj))
                    {
                        AddSupportItem(uid);
                    }
                }

                // kHardChange is not recorded here, so a later hard change of the same element
                // still passes the hard-change guard and escalates.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            
            // Getting here means no erased, hard-change or hard-feature level is recorded. The
            // assertion checks that no weak-feature level is recorded either, because the branch
            // below has no recorded-level guard and would repeat its work.
            SCAssert.Assert(0 == (_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged), "We are wasting time here");

            // Either bit in _regenReason selects this branch, and both are handled the same way.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged) ||
                Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
            {
                // If we are in this branch it is because our features have changed.
                // Mark driver joint as kNotify, features, driven bolts, joints and welds as kSupport
                AddDriverJointAsNotify(obj);
                if(ShouldBuildSupport)
                {
                    HashSet<Guid> driven = new HashSet<Guid>();
                    driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetFeatures(obj, _att));
                    driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenBolts(obj));
                    driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                    driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenWelds(obj));
                    foreach(Guid uid in driven)
                    {
                        AddSupportItem(uid);
                    }
                }

                // Records kWeakFeatureChanged with kNotify and kSupport, so a later support-only
                // request returns at the support guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            // A plain support request reaches only the features. It calls AddSupportItem directly,
            // so they are queued as kSupport whether or not a support set exists.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                // Mark features as kSupport
                HashSet<Guid> driven = new HashSet<Guid>();
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetFeatures(obj, _att));
                foreach (Guid uid in driven)
                {
                    AddSupportItem(uid);
                }
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around a user-defined point. Its only dependents here are its driven joints
        /// and the driving joint. It follows the same level ladder as visit_AtomicElement, without
        /// features, bolts or welds.
        /// </summary>
        public override void visit_UserDefinedPoint(UserDefinedPoint obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // Every driven joint, pure or not, is queued as erased with the point.
                HashSet<Guid> driven = new HashSet<Guid>();
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }
                AddDriverJointAsErase(obj);

                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            // On a hard change every driven joint inherits kHardChange and the driving joint is
            // notified.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                HashSet<Guid> driven = new HashSet<Guid>();
                driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);

                // Records every level from kWeakFeatureChanged up to kHardChange, so later visits
                // stop at the hard-change guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if(Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged))
            {
                return;
            }
            // A hard feature change hard-changes only the pure joints. The remaining driven joints
            // become support items below.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged))
            {
                HashSet<Guid> driven = new HashSet<Guid>();
                IEnumerable<Guid> drivenPureJoints = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, true);
                driven.UnionWith(drivenPureJoints);
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);
                if(ShouldBuildSupport)
                {
                    IEnumerable<Guid> drivenPlates = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false);
                    HashSet<Guid> drivenPlatesHs = new HashSet<Guid>();
                    drivenPlatesHs.UnionWith(drivenPlates);
                    // Example: the driven joints are {J1, J2} and the pure joints are {J1}. J1 is
                    // already queued as kHardChange, so only J2 is added as support.
                    drivenPlatesHs.ExceptWith(drivenPureJoints);
                    foreach (Guid uid in drivenPlatesHs)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            
            // As in visit_AtomicElement, the weak-feature level is expected to be unrecorded at
            // this point, since the next branch has no recorded-level guard.
            SCAssert.Assert(0 == (_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged), "We are wasting time here");

            // Weak feature changes and notifications both notify the driving joint. Driven joints
            // become support only when a support set exists.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged) ||
                Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
            {
                AddDriverJointAsNotify(obj);
                if(ShouldBuildSupport)
                {
                    HashSet<Guid> driven = new HashSet<Guid>();
                    driven.UnionWith(Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenJoints(obj, false));
                    foreach (Guid uid in driven)
                    {
                        AddSupportItem(uid);
                    }
                }
                
                _regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            // A plain support request queues nothing for a point; it only records kSupport.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }
            
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Spreads a change of a folded plate to the plates joined to it by fold relations, keeping
        /// the level: erased stays kErased, hard change stays kHardChange, and any feature change
        /// or notify becomes kNotify. The propagating branches, and a request matching no branch,
        /// fall through to base.visit_Plate. Only the early returns skip that call. Unlike the
        /// other visit methods, this one records no level on _regenInfo.
        /// </summary>
        public override void visit_FoldedPlate(FoldedPlate obj)
        {
            // The linked plate IDs are gathered before any guard, so GetAllFoldRelations runs even
            // when the visit then returns early.
            HashSet<Guid> linkedPlates = new HashSet<Guid>();
            var plateFoldRelations = obj.GetAllFoldRelations();
            // Each fold relation is cast to FilerObject to read its unique ID. Relations with the
            // same ID collapse into one entry of the set.
            linkedPlates.UnionWith(plateFoldRelations.Select(x => ((FilerObject)x).GetUniqueId()));

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
              
                foreach (Guid uid in linkedPlates)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }
               
            }
            else
            {
                // The hard-change guard and branch are nested in else blocks rather than ending in
                // return, so the propagating cases still reach the base call.
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
                {
                    return;
                }
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
                {
                   
                    foreach (Guid uid in linkedPlates)
                    {
                        AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                    }
               
                }
                else
                {
                    // A recorded hard feature, weak feature or notify level ends the visit here,
                    // because all three map to the same kNotify propagation below.
                    if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged) ||
                        Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged) ||
                        Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
                    {
                        return;
                    }
                    // Any of the three incoming bits queues the linked plates as kNotify. A plain
                    // support request queues nothing and goes straight to the base call.
                    if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged) ||
                        Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged) ||
                        Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
                    {
                        
                        foreach (Guid uid in linkedPlates)
                        {
                            AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify);
                        }
                    }

                }
            }

            // Shared exit for every path that did not return early.
            base.visit_Plate(obj);
        }
        /// <summary>
        /// Passes a change of a fold relation up to its parent folded plate at the same level:
        /// erased, hard change or notify. Support requests only record the level. Levels are tested
        /// in the usual order, each recorded check before the matching incoming check.
        /// </summary>
        public override void visit_PlateFoldRelation(PlateFoldRelation obj)
        {
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
              
                // The parent plate is read inside each branch that needs it and is queued under
                // the same reason the relation received.
                FoldedPlate procFoldedPlate = obj.FoldedPlateParent;

                AddNewlyChangedItem(procFoldedPlate.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);

                // Recording kErased makes every later visit of this relation return at the first
                // guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
               
                FoldedPlate procFoldedPlate = obj.FoldedPlateParent;

                AddNewlyChangedItem(procFoldedPlate.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
                return;
            }
            
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
            {
                return;
            }
            
            // On notify the parent plate is queued as kNotify. If the parent is then visited with
            // that reason, visit_FoldedPlate passes kNotify on to its linked plates.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify))
            {
                FoldedPlate procFoldedPlate = obj.FoldedPlateParent;

                AddNewlyChangedItem(procFoldedPlate.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify);

                _regenInfo._reason |= RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }
            
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around a bolt pattern. Its dependents are the objects it connects
        /// (HelperMethods.GetConnectedObjects), its bolt holes (DependenciesUtils.GetBoltHoles) and
        /// the driving joint. Levels handled: erased, hard change, support.
        /// </summary>
        public override void visit_ScrewBoltPattern(ScrewBoltPattern obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // Hole features are erased, we also need to remove all the drilled holes and their holes
                IEnumerable<Guid> atomic = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                // Connected objects get only kWeakFeatureChanged, while the bolt holes below get
                // kErased. An erase of the pattern therefore erases the holes but only
                // feature-updates the connected objects.
                foreach (Guid uid in atomic)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged);
                }
                IEnumerable<Guid> boltHoles = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetBoltHoles(obj, _att);
                foreach (Guid uid in boltHoles)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased);
                }
                AddDriverJointAsErase(obj);

                // Recording kErased makes every later visit of this pattern return at the first
                // guard.
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                // A hard change keeps the connected objects at kWeakFeatureChanged but passes
                // kHardChange to the bolt holes. The driving joint is notified rather than erased.
                IEnumerable<Guid> atomic = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                foreach (Guid uid in atomic)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged);
                }
                IEnumerable<Guid> boltHoles = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetBoltHoles(obj, _att);
                foreach (Guid uid in boltHoles)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);

                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            // A plain support request only records the level; nothing is queued for the pattern.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around a weld pattern, whose dependents are the objects it connects
        /// (HelperMethods.GetConnectedObjects) and the driving joint.
        /// </summary>
        public override void visit_WeldPattern(WeldPattern obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // Of (pattern), I think kNotify is enough
                IEnumerable<Guid> atomic = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                // On erase the connected objects are only notified, while the driving joint is
                // erased.
                foreach (Guid uid in atomic)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify);
                }
                AddDriverJointAsErase(obj);

                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            // An incoming notify and an incoming hard change are treated alike: the driving joint
            // is notified and, when a support set exists, the connected objects become support
            // items. Both cases record kHardChange, so afterwards the hard-change guard stops
            // every later request except an erase.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify) ||
                Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                // Mark driven welds kSupport
                AddDriverJointAsNotify(obj);
                if(ShouldBuildSupport)
                {
                    IEnumerable<Guid> atomic = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                    foreach (Guid uid in atomic)
                    {
                        AddSupportItem(uid);
                    }
                }
  
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            // A plain support request only records the level.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around a connector whose driven objects are expected to be exactly its
        /// welds. The welds are notified on erase and become support items on notify or hard
        /// change. The driving joint is handled as for weld patterns.
        /// </summary>
        public override void visit_Connector(Connector obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                return;
            }

            int numDriven = obj.NumberOfDrivenConObj;

            // Fetched before the incoming reason is tested, so the assertion runs on every visit
            // that passes the erased guard, including support-only ones.
            IEnumerable<Guid> vecWelds = Autodesk.SteelConnectionsDB.Utils.DependenciesUtils.GetDrivenWelds(obj);
            // Example: a connector reporting 2 driven objects must yield 2 welds. A mismatch is
            // only reported, and the visit continues with the weld list.
            SCAssert.Assert(numDriven == vecWelds.Count(), "Wrong assumption about connector driven");

            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
            {
                // The weld list fetched above is reused by the erase and notify branches, so the
                // welds are looked up once per visit.
                foreach (Guid uid in vecWelds)
                {
                    AddNewlyChangedItem(uid, Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify);
                }
                AddDriverJointAsErase(obj);

                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                return;
            }
            // Notify and hard change share this branch, and both record kHardChange, as for weld
            // patterns.
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kNotify) ||
                Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
            {
                // Mark driven welds kSupport
                AddDriverJointAsNotify(obj);
                if(ShouldBuildSupport)
                {
                    foreach (Guid uid in vecWelds)
                    {
                        AddSupportItem(uid);
                    }
                }
                
                _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                return;
            }
            if(Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                return;
            }
            if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
            {
                _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                return;
            }
            
            SCAssert.Assert(false, "Unknown / unhandled regen reason");
        }
        /// <summary>
        /// Regenerates around a hole feature by updating the object that owns it. On erase or hard
        /// change the owner is queued as kWeakFeatureChanged, and the driving joint is erased or
        /// notified. A feature without an owner is skipped entirely, with no assertion and no
        /// recorded reason.
        /// </summary>
        public override void visit_ConnectionHoleFeature(ConnectionHoleFeature obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            FilerObject owner = obj.GetOwner();

            if (null != owner)
            {
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
                {
                    return;
                }

                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
                {
                    AddNewlyChangedItem(owner.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged);
                    AddDriverJointAsErase(obj);
                    
                    // Records kErased, so every later visit of this feature returns at the first
                    // guard.
                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                    return;
                }
                if(Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
                {
                    return;
                }
                // A hard change of the hole updates the owner at the same weak level as an erase.
                // Only the driving joint's reason differs: notify instead of erase.
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
                {
                    AddNewlyChangedItem(owner.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged);
                    AddDriverJointAsNotify(obj);

                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                    return;
                }
                if(Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
                {
                    return;
                }
                // A plain support request queues nothing; it only records the level.
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
                {
                    _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                    return;
                }

                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }
        /// <summary>
        /// Follows the same flow as visit_ConnectionHoleFeature, but the owner is queued as
        /// kHardFeatureChanged rather than kWeakFeatureChanged. A feature with no owner is skipped
        /// without any record.
        /// </summary>
        public override void visit_FeatureObject(FeatureObject obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            FilerObject owner = obj.GetOwner();

            if (null != owner)
            {
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
                {
                    return;
                }

                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kErased))
                {
                    // Whether the feature is erased or hard-changed, its owner is raised to
                    // kHardFeatureChanged. Only the driving joint's reason depends on the case.
                    AddNewlyChangedItem(owner.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged);
                    AddDriverJointAsErase(obj);

                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
                    return;
                }

                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
                {
                    return;
                }
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardChange))
                {
                    AddNewlyChangedItem(owner.GetUniqueId(), Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged);
                    AddDriverJointAsNotify(obj);
                    
                    _regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
                    return;
                }

                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenInfo._reason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
                {
                    return;
                }
                // A support request queues nothing here; it only records the level.
                if (Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport == (_regenReason & Autodesk.SteelConnectionsDB.Worksharing.RegenInfo.eRegenReason.kSupport))
                {
                    _regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
                    return;
                }

                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }
        #region HELPERS
        /// <summary>
        /// Marks the object that drives ce. When that driver is a connection construction object,
        /// the mark goes to the first means of its connection, which the assertion expects to be
        /// its only means; any other driver is marked itself. With bSupport set the mark is a
        /// support item and rr is ignored; otherwise the object is queued with rr. A null driver,
        /// connection or means marks nothing.
        /// </summary>
        private void AddDriverJointAs(ConstructionElement ce, RegenInfo.eRegenReason rr, bool bSupport)
        {
            PassiveConstructionObject drivingElement = ce.DrivingPassiveConstructionObject;
            if (null != drivingElement)
            {
                ConnectionConstructionObject connCon = drivingElement as ConnectionConstructionObject;
                if (null != connCon)
                {
                    Autodesk.AdvanceSteel.Connection.Connection conn = connCon.GetConnection();
                    if (null != conn)
                    {
                        // Example: for a connection with two means the assertion fails, and only
                        // getMeans(0) is marked.
                        SCAssert.Assert(1 == conn.getNumberOfMeans(), "What type of connection is this?");
                        AtomicElement joint = conn.getMeans(0);
                        if (null != joint)
                        {
                            if(bSupport)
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
                else
                {
                    if(bSupport)
                    {
                        AddSupportItem(drivingElement.GetUniqueId());
                    }
                    else
                    {
                        AddNewlyChangedItem(drivingElement.GetUniqueId(), rr);
                    }
                }
            }
        }
        /// <summary>
        /// Used by the erase branches: the driving joint is queued as kErased.
        /// </summary>
        private void AddDriverJointAsErase(ConstructionElement ce) { AddDriverJointAs(ce, RegenInfo.eRegenReason.kErased, false); }
        /// <summary>
        /// Used by the hard-change, feature and notify branches: the driving joint is queued as
        /// kNotify.
        /// </summary>
        private void AddDriverJointAsNotify(ConstructionElement ce) { AddDriverJointAs(ce, RegenInfo.eRegenReason.kNotify, false); }
        private void AddDriverJointAsSupport(ConstructionElement ce) { AddDriverJointAs(ce, RegenInfo.eRegenReason.kUnset, true); }
        /// <summary>
        /// Queues uid with rr, merging into any reason already pending. The dictionary keeps the OR
        /// of all reasons, while AddChild receives only this call's rr. Example: a uid pending as
        /// kSupport that is then added with kHardChange ends up as kSupport|kHardChange.
        /// </summary>
        private void AddNewlyChangedItem(Guid uid, RegenInfo.eRegenReason rr)
        {
            RegenInfo.eRegenReason oldRR;
            if (_newItems2Process.TryGetValue(uid, out oldRR))
            {
                oldRR |= rr;
            }
            else
            {
                oldRR = rr;

            }
            _newItems2Process[uid] = oldRR;
            // Called on every invocation, including repeats for a uid that was already pending.
            _regenInfo.AddChild(uid, rr);
           
        }

        /// <summary>
        /// A support item is queued like any other change, using the kSupport flag. It is also
        /// stored in the support set passed to the constructor, when one was given.
        /// </summary>
        private void AddSupportItem(Guid uid)
        {
            // HashSet.Add ignores a uid that is already present, so the set holds each item once
            // even when it is queued repeatedly.
            if (ShouldBuildSupport)
            {
                _supportItems.Add(uid);
            }
            // The kSupport bit is ORed into any reason already pending. An item queued earlier as
            // kHardChange stays hard-changed, with kSupport added.
            AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kSupport);
        }
        #endregion // HELPERS
    }
}
