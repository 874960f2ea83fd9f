/*
 * Connects the steel connection automation code to Revit. It supplies context managers that wrap
 * work in a Revit transaction plus a FabricationTransaction, and a resolver that hands out Revit
 * implementations of the automation interfaces. It also provides application services for
 * selection, element lookup and document events. Before a fabrication transaction opens, pending
 * steel model tasks are run through reflection on the connections assembly. Work that must follow
 * a script run is queued by id in a static dictionary and drained once when the Dynamo model
 * raises RefreshCompleted. Lookups between Revit elements and steel objects go through the
 * document's steel attachments and their unique id dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dynamo.Applications.AdvanceSteel.Services;
using Autodesk.AdvanceSteel.AutoConnection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI.Selection;
using Document = Autodesk.Revit.DB.Document;
using Autodesk.SteelConnectionsUI;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.SteelConnectionsDB;
using SteelModelManager = Autodesk.SteelConnectionsDB.SteelModelManager;
using Dynamo.Models;
using Dynamo.Graph.Workspaces;
using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;

namespace Dynamo.Applications.AdvanceSteel
{
    /// <summary>
    /// Keeps one static fabrication transaction shared by every context entered during a run.
    /// Entering a context opens the transaction only when none is open, and leaving a context does
    /// nothing. The transaction is committed after the script run by the "closeTransactions"
    /// delayed task.
    /// </summary>
    public class OneTransactionPerAllContexts : IContextManager
    {
        public void EnsureInContext(DocContext ctx)
        {
            // The return value is ignored: a later context reuses the transaction that is already
            // open, so its ReadOnly flag has no effect.
            StartTransaction(ctx.ReadOnly);
            // Because the id is fixed, repeated contexts queue CloseTransaction only once;
            // RegisterForExecutionAfterScriptRun skips ids it already holds.
            RevitAppInteraction.RegisterForExecutionAfterScriptRun("closeTransactions", CloseTransaction);
        }

        public void LeaveContext(DocContext ctx)
        {
        }

        /// <summary>
        /// Starts steel transaction if necessary
        /// </summary>
        /// <returns>true if new transaction is started. false if transaction was already started</returns>
        public static bool StartTransaction(bool readOnly)
        {
            // steelTransaction is static, so this check is shared by every instance and every
            // context.
            if (steelTransaction == null)
            {
                Document doc = RevitServices.Persistence.DocumentManager.Instance.CurrentDBDocument;
                // Pending steel model tasks are executed before any transaction is opened on the
                // document.
                RvtSteelModelManager.ExecuteAllTasks(doc);
                // The Revit transaction is opened first, so the FabricationTransaction is created
                // inside it.
                RevitServices.Transactions.TransactionManager.Instance.EnsureInTransaction(doc);
                steelTransaction = new FabricationTransaction(doc, readOnly, "dynamo fabrication transaction", true);
                return true;
            }
            return false;
        }

        public static void CloseTransaction()
        {
            if (steelTransaction != null)
            {
                // Commit, dispose, then null the field so the next StartTransaction opens a fresh
                // transaction.
                steelTransaction.Commit();
                steelTransaction.Dispose();
                steelTransaction = null;
            }

            // The Revit transaction is force-closed even when no fabrication transaction was open.
            RevitServices.Transactions.TransactionManager.Instance.ForceCloseTransaction();
        }


        static FabricationTransaction steelTransaction;
    }


    /// <summary>
    /// Calls the non-public instance method ExecuteAllTasks of SteelModelManager through
    /// reflection, using its non-public static Instance property to get the object.
    /// </summary>
    internal static class RvtSteelModelManager
    {
        //hack from ASconnections to publicate protected fields
        internal static void ExecuteAllTasks(Document doc)
        {
            try
            {
                // Only assemblies already loaded in the current AppDomain are searched; if the
                // connections assembly is not loaded, nothing runs.
                var connectionsAssembly = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.Equals("Autodesk.SteelConnectionsDB")).FirstOrDefault();
                if (connectionsAssembly != null)
                {
                    // The type is matched by simple name, and the first match is used.
                    var steelModelManagerType = connectionsAssembly.GetTypes().Where(x => x.Name.Equals("SteelModelManager")).FirstOrDefault();

                    if (steelModelManagerType != null)
                    {
                        var steelMethod = steelModelManagerType.GetMethod("ExecuteAllTasks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        var instProp = steelModelManagerType.GetProperty("Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

                        // If either member is not found, the call is skipped without error.
                        if (steelMethod != null && instProp != null)
                        {
                            var instance = instProp.GetValue(null);
                            bool callFrominterface = true;
                            steelMethod.Invoke(instance, new object[] { doc, callFrominterface });
                        }
                    }
                }

            }
            catch (System.Exception)
            {
                // Any exception, including one thrown inside the invoked method, is swallowed, so
                // callers go on to open their transactions regardless.
                return;
            }
        }
    }

    /// <summary>
    /// Gives each context its own fabrication transaction, which is committed in LeaveContext;
    /// entering a second context before leaving the first throws.
    /// </summary>
    public class OneTransactionPerContext : IContextManager
    {
        public void EnsureInContext(DocContext ctx)
        {
            StartTransaction(ctx.ReadOnly);
            // Only the Revit transaction is force-closed after the run, because the fabrication
            // transaction has already been committed in LeaveContext.
            RevitAppInteraction.RegisterForExecutionAfterScriptRun("closeTransactions", () =>
            {
                RevitServices.Transactions.TransactionManager.Instance.ForceCloseTransaction();
            });
        }

        public void LeaveContext(DocContext ctx)
        {
            CloseTransaction();
        }

        /// <summary>
        /// Starts steel transaction if necessary
        /// </summary>
        public static void StartTransaction(bool readOnly)
        {
            // A non-null field here means an earlier EnsureInContext had no matching LeaveContext.
            if (steelTransaction != null)
                throw new Exception("Nested context");

            Document doc = RevitServices.Persistence.DocumentManager.Instance.CurrentDBDocument;
            RvtSteelModelManager.ExecuteAllTasks(doc);
            RevitServices.Transactions.TransactionManager.Instance.EnsureInTransaction(doc);
            steelTransaction = new FabricationTransaction(doc, readOnly, "dynamo fabrication transaction", true);
        }

        public static void CloseTransaction()
        {
            if (steelTransaction != null)
            {
                steelTransaction.Commit();
                steelTransaction.Dispose();
                steelTransaction = null;
            }

            // Unlike the shared variant, this marks the Revit transaction task as done rather than
            // force-closing it; the final close is left to the after-run task.
            RevitServices.Transactions.TransactionManager.Instance.TransactionTaskDone();
        }

        static FabricationTransaction steelTransaction;
    }

    public class RevitAppInteraction : IAppInteraction
    {
        /// <summary>
        /// The units are read from the current UI document on every access, so they follow document
        /// switches.
        /// </summary>
        public Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet DbUnits => UnitsTransform.GetUnitsSet(RevitServices.Persistence.DocumentManager.Instance.CurrentUIDocument.Document);

        /// <summary>
        /// The backing event is static, so handlers added through any instance are fed by one
        /// shared subscription to the application's DocumentOpened.
        /// </summary>
        private static event EventHandler<IAppInteraction.DocumentOpenedEventArgs> documentOpened;
        public event EventHandler<IAppInteraction.DocumentOpenedEventArgs> DocumentOpened
        {
            add
            {
                // Adding any handler triggers a subscription to the application events; the guard
                // inside SubscribeApplicationEvents keeps repeated adds from subscribing twice.
                SubscribeApplicationEvents();
                documentOpened += value;
            }
            remove
            {
                documentOpened -= value;
            }
        }

        /// <summary>
        /// Accepts only structural column and structural framing elements, and rejects every
        /// sub-element reference, so picks resolve to whole elements.
        /// </summary>
        private class SteelElementsSelectionFilter : ISelectionFilter
        {
            private static LogicalOrFilter s_beamsFilter = new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns), new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));
            public bool AllowElement(Element elem)
            {
                return s_beamsFilter.PassesFilter(elem);
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                return false;
            }
        }
        public IEnumerable<string> PickElements()
        {
            var selection = RevitServices.Persistence.DocumentManager.Instance.CurrentUIDocument.Selection;
            var selectedElements = selection.PickElementsByRectangle(new SteelElementsSelectionFilter());
            // Ids are returned as strings; the rectangle pick is restricted by the steel filter.
            return selectedElements.Select(element => element.Id.ToString());
        }

        public IEnumerable<string> GetCurrentSelection()
        {
            var selection = RevitServices.Persistence.DocumentManager.Instance.CurrentUIDocument.Selection;
            var selectedElements = selection.GetElementIds();
            // The current selection is returned as it is, without the steel filter.
            return selectedElements.Select(id => id.ToString());
        }

        /// <summary>
        /// Guards the static subscriptions so that each handler is attached at most once.
        /// </summary>
        static bool SubscribedToEvents = false;
        public static void SubscribeApplicationEvents()
        {
            if (!SubscribedToEvents)
            {
                DynamoRevit.RevitDynamoModel.ShutdownStarted += ShutdownStarted;
                DynamoRevitApp.EventHandlerProxy.DocumentOpened += OnApplicationDocumentOpened;
                SubscribedToEvents = true;
            }
        }

        /// <summary>
        /// On Dynamo shutdown, the application handlers are detached so a later subscription starts
        /// again from scratch.
        /// </summary>
        private static void ShutdownStarted(DynamoModel model)
        {
            UnsubscribeApplicationEvents();
        }

        public static void UnsubscribeApplicationEvents()
        {
            if (SubscribedToEvents)
            {
                DynamoRevit.RevitDynamoModel.ShutdownStarted -= ShutdownStarted;
                DynamoRevitApp.EventHandlerProxy.DocumentOpened -= OnApplicationDocumentOpened;
                SubscribedToEvents = false;
            }
        }

        /// <summary>
        /// IsOpenedDocumentActive is true only when the opened document has an active view; a null
        /// document gives false.
        /// </summary>
        private static void OnApplicationDocumentOpened(object sender, Autodesk.Revit.DB.Events.DocumentOpenedEventArgs e)
        {
            // revit API won't change doc to active, so hacck to ignore command on family doc when dynamo is opened
            // revit performes transaction in family after fam doc activation       
            documentOpened?.Invoke(sender, new IAppInteraction.DocumentOpenedEventArgs() {
                IsOpenedDocumentActive = e.Document?.ActiveView != null
            });
        }

        /// <summary>
        /// Maps a Revit reference to a steel FilerObject: fabrication unique id, then handle
        /// through the uid dictionary, then object. Returns null when the attachments, the link or
        /// the database is missing.
        /// </summary>
        public static FilerObject GetFilerObject(Document doc, Reference eRef)
        {
            FilerObject fObj = null;

            SteelAttDocument SteelDocInternal = SteelModelManager.Instance.GetAttachments(doc);
            if (SteelDocInternal != null
                && SteelDocInternal.RevitLink != null
                && SteelDocInternal.Db != null)
            {
                Guid uid = (Guid) SteelElementProperties.GetFabricationUniqueID(doc, eRef);
                fObj = FilerObject.GetFilerObjectByHandle(SteelDocInternal.Db.getUidDictionary().GetHandle(uid));
            }

            return fObj;
        }

        /// <summary>
        /// Works in the reverse direction: handle, then Guid, then Revit reference, then element.
        /// Returns null when the attachments, the link or the database is missing.
        /// </summary>
        public static Element GetRvtElement(Document rvtDoc, string steelObjectHandle)
        {
            SteelAttDocument SteelDocInternal = SteelModelManager.Instance.GetAttachments(rvtDoc);
            RvtExtLink link = SteelDocInternal?.RevitLink;
            if (link == null)
            {
                return null;
            }

            OpenDatabase steelDb = SteelDocInternal.Db;
            if (steelDb == null)
            {
                return null;
            }

            Guid uuid = steelDb.getUidDictionary().GetUid(steelObjectHandle);
            Reference rvtObjReference = SteelElementProperties.GetReference(rvtDoc, uuid);
            return rvtDoc.GetElement(rvtObjReference);
        }

        /// <summary>
        /// The action is deferred to the Revit idle queue instead of running immediately.
        /// </summary>
        public void ExecuteOnIdle(Action action)
        {
            DynamoRevitApp.AddIdleAction(action);
        }
        
        /// <summary>
        /// Unsubscribes first so the queued tasks run once per batch, then runs each task in turn.
        /// A task that throws is skipped and the rest still run.
        /// </summary>
        private static void RefreshCompleted(HomeWorkspaceModel obj)
        {
            UnsubscribeFromRefreshCompleted();

            foreach (KeyValuePair<string, Action> task in delayedTasksInfo)
            {
                try
                {
                    task.Value();
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            // Clearing the queue lets the same ids be registered again for the next run.
            delayedTasksInfo.Clear();
        }
        static bool SubscribedToRefreshCompleted = false;

        private static void SubscribeToRefreshCompleted()
        {
            if (!SubscribedToRefreshCompleted)
            {
                DynamoRevit.RevitDynamoModel.RefreshCompleted += RefreshCompleted;
                SubscribedToRefreshCompleted = true;
            }
        }

        private static void UnsubscribeFromRefreshCompleted()
        {
            if (SubscribedToRefreshCompleted)
            {
                DynamoRevit.RevitDynamoModel.RefreshCompleted -= RefreshCompleted;
                SubscribedToRefreshCompleted = false;
            }
        }

        static Dictionary<string, Action> delayedTasksInfo = new Dictionary<string, Action>();
        /// <summary>
        /// The first registration for an id wins, and later ones before the run are ignored even if
        /// they pass a different action. For example, two shared-transaction contexts both register
        /// "closeTransactions", and only the first delegate is kept.
        /// </summary>
        public static void RegisterForExecutionAfterScriptRun(string actionId, Action action)
        {
            SubscribeToRefreshCompleted();

            if (!delayedTasksInfo.ContainsKey(actionId))
                delayedTasksInfo.Add(actionId, action);

        }

        /// <summary>
        /// Sets type to the element name and family to the family name of its ElementType. If the
        /// element or its type is missing, both outputs become "invalid" and the method returns
        /// false.
        /// </summary>
        public bool GetObjectNames(string handle, out string family, out string type)
        {

            Document doc = RevitDocumentManager.GetDocument(null);
            Element rvtObject = RevitAppInteraction.GetRvtElement(doc, handle);
            if (rvtObject != null)
            {
                type = rvtObject.Name;

                ElementId id = rvtObject.GetTypeId();
                ElementType elementType = doc.GetElement(id) as ElementType;
                if (elementType != null)
                {
                    family = elementType.FamilyName;
                    return true;
                }
            }
            family = type = "invalid";
            return false;
        }

        public bool IsDynamoShowing()
        {
            // True only in the StartedUI state.
            return DynamoRevit.RevitDynamoModel.State == DynamoModel.DynamoModelState.StartedUI;
        }
    }

    /// <summary>
    /// Returns a new Revit implementation for each supported interface on every call, and null for
    /// any other type. IContextManager resolves to OneTransactionPerContext.
    /// </summary>
    class RevitAppResolver : AppResolver
    {
        public override T ResolveType<T>()
        {
            if (typeof(T) == typeof(IContextManager))
                return (T)(object)new OneTransactionPerContext();

            if (typeof(T) == typeof(IDescBuilder))
                 return (T)(object)new RevitDescBuilder();
           
            if (typeof(T) == typeof(IConnectionUtils))
                return (T)(object)new AdvanceSteel.RevitConnectionUtils();

            if (typeof(T) == typeof(IStructuralTypesUtils))
                return (T)(object)new AdvanceSteel.RevitStructuralTypesUtils();

            if (typeof(T) == typeof (IAppInteraction))
                return (T)(object)new RevitAppInteraction();

            if (typeof(T) == typeof (ISectionShapeUtils))
                return (T)(object)new AdvanceSteel.RevitSectionShapeUtils();

            if (typeof(T) == typeof (IAutoConnectionUtils))
                return (T)(object)new RevitAutoConnectionUtils();

            if (typeof(T) == typeof(IStructuralModelAccess))
                return (T)(object)new RevitStructuralModelAccess();

            if (typeof(T) == typeof(IRangeValidator))
                return (T)(object)new RevitRangeValidator();

            return null;
        }
    }

    class RevitAutoConnectionUtils : IAutoConnectionUtils
    {
        /// <summary>
        /// The ref array is filled by grouping, then replaced by the merged array, so the returned
        /// count is the number of groups after merging.
        /// </summary>
        public int Group(AutoConnectionDescriptor[] descriptors, ref ZoneResult[][] groups)
        {
            AutoConnectionUtilities.Group(descriptors, ref groups);
            //merge identical groups
            groups = AutoConnectionUtilities.MergeGroups(groups);
            return groups.Length;
        }
    }

    /// <summary>
    /// Adds the Revit ElementId of the connection type to the base connection type data.
    /// </summary>
    public class RevitConnectionType : ConnectionType
    {
        Autodesk.Revit.DB.ElementId id;
        public Autodesk.Revit.DB.ElementId Id => id;

        public RevitConnectionType(ElementId id, string connectionName, string typeName, string steelInternalConnName, bool isCustom, string sourceFile):
            base(connectionName, typeName, steelInternalConnName, isCustom, sourceFile)
        {
            this.id = id;
        }
    }
}
