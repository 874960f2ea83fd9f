/*
 * Keeps the state of one update run (main elements touched, their parts, and the ids of deleted
 * elements) and offers step methods that each take an ItToDo and return Result flag values. Most
 * steps open their own named transaction through ItTransactionManager, collect elements with
 * FilteredElementCollector, read application data stored on them under ItBase.guid, and then
 * delete, move or update elements; many roll back and rethrow on an exception. The public delete
 * steps return early while deletedElements is empty, so callers must fill it, and use addParts,
 * before running them; deleteElementsHostedByThisPart also prunes deleted ids from the recorded
 * part sets. Steps that take a tree of ItElemInfo nodes walk it recursively and OR the child
 * results together. Static helpers set shell and side parameters by matching members to parts by
 * host or bounding box, and add loose rebar-in-system elements to the assembly of their host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.FailureHandlers;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Serializable;
using RalraNia;
using MivoVel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using static RalraNia.Localisation;

namespace Jalranix.ZALRERIO
{
    public class ItUpdate
    {
        #region fields

        protected readonly ProductType productType;
        /// <summary>
        /// Ids of main elements recorded by addParts; these are the keys that
        /// removeDeletedFromModified walks when pruning part sets.
        /// </summary>
        public ISet<ElementId> modifiedMainObjects { get; set; }
        /// <summary>
        /// Maps each main element id to the part ids reported with it. getSet creates each set on
        /// first access, using the Revit id comparer, and the union keeps each part id once.
        /// </summary>
        protected Dictionary<ElementId, ISet<ElementId>> modifiedParts { get; set; }
        public List<Tuple<Element, ItBase>> newPartElements { get; set; }
        /// <summary>
        /// Deleted element ids stored as long values. The public delete steps return Ok at once
        /// while this set is empty, so it must be filled before they run.
        /// </summary>
        public ISet<long> deletedElements { get; set; }
        /// <summary>
        /// False after construction; only this class and derived classes can change it.
        /// </summary>
        public bool hasRun { get; protected set; }
        public Document doc { get; protected set; }

        private const string strDebugMessage = "this function should be pure virtual, in the near future, \r\n" +
                                               "                                   first implementation is made for slabs/floors, there is required an upgrade for wall classes too\r\n" +
                                               "                                   when this upgrade is done, the 'abstract' keyword should be applied to it";

        /// <summary>
        /// Assembly type ids whose shop drawing parameters were already handled. It lives as long
        /// as this object, so each assembly type is processed at most once per update.
        /// </summary>
        private ISet<ElementId> parameterDone = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
        private const string strTransactionNameSetShell = "set shell and side parameters";
        /// <summary>
        /// Localised once, then reused as the title of every error dialog in setGapAndProfile.
        /// </summary>
        private static readonly string _lclError = "error".Localise();

        private const string strTransactionNameMoveDim = "ZALRERIO moveText2Dimension";
        private const string strTransactionNameDeleteText = "ZALRERIO deleteTextNote";
        private const string strTransactionNameDeleteElements = "deleteElementsHostedByThisPart";
        private const string strTransactionNameDeleteRebars = "deleteRebars";
        private const string strSaveTransaction = "Save geometry in part";
        #endregion

        public ItUpdate(Document doc, ProductType productType)
        {
            this.doc = doc;
            hasRun = false;
            this.productType = productType;
            deletedElements = new SortedSet<long>();
            modifiedMainObjects = new SortedSet<ElementId>();
            modifiedParts = new Dictionary<ElementId, ISet<ElementId>>();
            newPartElements = new List<Tuple<Element, ItBase>>();
        }

        /// <summary>
        /// These are flags, and every Error* code that includes the Error bit also passes
        /// HasFlag(Result.Error); for example, ErrorParameter is 2 | 16 = 18. ErrorNoViewFound
        /// (2048), WarningInvalidPart and NoTagSymbolFound do not carry that bit.
        /// </summary>
        [Flags]
        public enum Result
        {
            None = 0,
            Ok = 1 << 0,
            Error = 1 << 1,
            Cancel = 1 << 2,
            Skipped = 1 << 3,

            ErrorParameter = Error | 1 << 4,
            ErrorNoData = Error | 1 << 5,
            ErrorAssemblyCreation = Error | 1 << 6,
            WarningInvalidPart = 1 << 7,
            NoTagSymbolFound = 1 << 8,
            ErrorNoSlabType = Error | 1 << 9,
            ErrorNoStrandstyp = Error | 1 << 10,
            ErrorNoViewFound = 1 << 11,
            ErrorFamilySymbolNotFound = Error | 1 << 12,
            needsPart = 1 << 13,
            consumer = 1 << 14,

            // Names the wall and slab engines and their callers use for the values above.
            Nothing = None,
            NothingToDo = None,
            NothingDone = None,
            NoAction = None,
            NoSuccess = None,
            /// <summary>
            /// Aliases share the underlying value, so Success == Ok and Failed == FatalError ==
            /// Error compare equal and cannot be told apart at run time.
            /// </summary>
            Success = Ok,
            success = Ok,
            successful = Ok,
            Succeeded = Ok,
            Failed = Error,
            failed = Error,
            fail = Error,
            Cancelled = Cancel,
            cancelled = Cancel,
            /// <summary>
            /// CommandParametersNotFullfilled, StatusBadArgument and BadArguments all equal
            /// ErrorNoData (2 | 32 = 34), so they also test true for the Error flag.
            /// </summary>
            CommandParametersNotFullfilled = ErrorNoData,
            FatalError = Error,
            StatusFail = Error,
            FailClear = Error,
            CreateElementsFailed = Error,
            NotPossible = Skipped,
            StopUpdating = Cancel,
            StatusBadArgument = ErrorNoData,
            BadArguments = ErrorNoData,
            CreateElementsFailedParam = ErrorParameter,
            CreateAssemblyFailed = ErrorAssemblyCreation,
            missingHCTypeParameter = ErrorNoSlabType,
            missingHCStrandTypeParameter = ErrorNoStrandstyp,
        }

        /// <summary>
        /// A null or invalid main id is ignored entirely. A null parts list still records the main
        /// id but creates no part set. Repeated calls for the same main id merge their part ids.
        /// </summary>
        public void addParts(ElementId idMain, IEnumerable<ElementId> parts)
        {
            if (idMain == null || idMain.Equals(ElementId.InvalidElementId))
            {
                return;
            }

            modifiedMainObjects.Add(idMain);
            if (parts != null)
            {
                var set = getSet(idMain, modifiedParts);
                set.UnionWith(parts);
            }
        }
        /// <summary>
        /// Returns the part set stored for idMain, creating and storing an empty one on first
        /// access so callers can add to it directly.
        /// </summary>
        protected ISet<ElementId> getSet(ElementId idMain, Dictionary<ElementId, ISet<ElementId>> parts)
        {
            parts.TryGetValue(idMain, out var set);
            if (set == null)
            {
                set = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
                parts.Add(idMain, set);
            }

            return set;
        }

        /// <summary>
        /// Removes deleted ids from each recorded part set; the main ids themselves stay in
        /// modifiedMainObjects. Each long is turned back into an ElementId so it can be matched
        /// against the ElementId sets.
        /// </summary>
        protected void removeDeletedFromModified()
        {

            var deletedUniqueIds = deletedElements.Select(i => new ElementId(i)).ToList();
            foreach(var element in modifiedMainObjects)
            {
                if (modifiedParts.TryGetValue(element, out var partsIds))
                {
                    partsIds.ExceptWith(deletedUniqueIds);
                }
            }
        }

        /// <summary>
        /// Iterates over all Rebars and deltes all rebars that belong to deleted objects
        /// </summary>
        /// <param name="idList">List of deleted object ids.</param>
        protected void deleteRebars(SortedSet<long> idList)
        {
            // Returns at once for an empty id list. Otherwise it runs without a transaction of its
            // own, so the caller must already have one open, because Revit rejects Delete outside
            // a transaction.
            if (idList.none())
            {
                return;
            }

            var rebarFilter = new ElementClassFilter(typeof(Rebar));
            var fec = new FilteredElementCollector(doc);
            var list = fec.WherePasses(rebarFilter).ToElements();

            var listDelete = new HashSet<ElementId>();
            foreach (var elem in list)
            {
                if (listDelete.Contains(elem.Id))
                {
                    continue;
                }

                // A rebar is matched through the owner id in its ItReinforcement data stored under
                // ItBase.guid; rebars without that data are kept.
                var data = elem.load<ItReinforcement>(ItBase.guid);
                if (data != null && idList.Contains(data.owner))
                {
                    listDelete.Add(elem.Id);
                }
            }

            doc.Delete(listDelete);
        }

        /// <summary>
        /// Iterates over all Rebars and deltes all rebars that belong to deleted objects
        /// </summary>
        /// <param name="todo"></param>
        /// <returns></returns>
        public Result deleteRebars(ItToDo todo)
        {
            if (deletedElements.none())
            {
                return Result.Ok;
            }

            // Collecting, matching and deleting all run inside this one named transaction and are
            // committed together.
            using (var txn = ItTransactionManager.Instance.start(doc, strTransactionNameDeleteRebars))
            {
                var rebarFilter = new ElementClassFilter(typeof(Rebar));
                var fec = new FilteredElementCollector(doc);
                var list = fec.WherePasses(rebarFilter).ToElements();

                var listDelete = new List<ElementId>();
                // Walks the collected rebars from the end. Each stored owner is compared with
                // every deleted id after that id is narrowed from long to int, and the walk over
                // deleted ids stops at the first match, so each rebar is queued at most once.
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    var data = list[i].load<ItReinforcement>(ItBase.guid);
                    if (data != null)
                    {
                        foreach (var j in deletedElements)
                        {
                            var objIs = (int) j;
                            if (data.owner == objIs)
                            {
                                listDelete.Add(list[i].Id);
                                break;
                            }
                        }
                    }
                }

                doc.Delete(listDelete);
                txn.commit();
            }

            return Result.Ok;
        }

        /// <summary>
        /// Iterates over all Familyinstances and deletes them, if their hostId was deleted before.
        /// </summary>
        /// <param name="todo"></param>
        /// <returns></returns>
        public Result deleteMountingParts(ItToDo todo)
        {
            if (deletedElements.none())
            {
                return Result.Ok;
            }

            // The OutOfHostRebarHandler is attached to this transaction for failures raised while
            // deleting. On any exception the transaction is rolled back and the exception
            // rethrown.
            using (var txn = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO DeleteMountingParts".Localise(), new OutOfHostRebarHandler()))
            {
                try
                {
                    var fec = new FilteredElementCollector(todo.doc);
                    fec.WhereElementIsNotElementType();
                    fec.OfClass(typeof(FamilyInstance));
                    var list = fec.ToElements();

                    var listDelete = new List<ElementId>();
                    for (var i = list.Count - 1; i >= 0; i--)
                    {
                        var instance = list[i] as FamilyInstance;
                        if (instance != null)
                        {
                            // Each instance's ItGenericObjectData decides which ids to append
                            // through getElementsToDelete, so the deletion rule lives in the data
                            // class; instances without data add nothing.
                            var data = instance.load<ItGenericObjectData>(ItBase.guid);
                            data?.getElementsToDelete(instance, listDelete);
                        }
                    }

                    // Delete is called only when something was queued.
                    if (listDelete.Count > 0)
                    {
                        todo.doc.Delete(listDelete);
                    }
                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }

        /// <summary>
        /// Iterates over all Areareinforcements and deletes them, if their uniqueId, old represented in the dependencies ElementId was deleted before.
        /// </summary>
        /// <param name="todo"></param>
        /// <returns></returns>
        public Result deleteReinforcement(ItToDo todo)
        {
           if (deletedElements.none())
            {
                return Result.Ok;
            }

            using (var txn = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO DeleteReinforcement".Localise()))
            {
                try
                {
                    var fec = new FilteredElementCollector(todo.doc);
                    fec.WhereElementIsNotElementType();
                    fec.OfClass(typeof(AreaReinforcement));
                    var list = fec.ToElements();

                    // Deletes each area reinforcement whose stored uniqueOwner is blank or no
                    // longer resolves in the document. The test itself does not read
                    // deletedElements; that set only decides whether the step runs.
                    for (var i = list.Count - 1; i >= 0; i--)
                    {
                        if(list[i] is AreaReinforcement instance)
                        {
                            var data = instance.load<ItReinforcement>(ItBase.guid);
                            if(data != null)
                            {
                                var element = string.IsNullOrWhiteSpace(data.uniqueOwner) ? null : todo.doc.GetElement(data.uniqueOwner);
                                if (element == null)
                                {
                                    // Deletion happens one element at a time inside the loop. The
                                    // list was collected beforehand, so the deletions do not
                                    // disturb the iteration.
                                    todo.doc.Delete(instance.Id);
                                }
                            }
                        }
                    }

                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }

        /// <summary>
        /// Iterates over all FamilyInstance
        /// </summary>
        /// <param name="todo"></param>
        /// <returns></returns>
        public Result deleteElementsHostedByThisPart(ItToDo todo)
        {
            // Returns Ok without work when nothing was deleted. When deletions exist, it returns
            // None if no family instance is found or none qualifies.
            if (deletedElements.none())
            {
                return Result.Ok;
            }

            var returnResult = Result.None;

            var fec = new FilteredElementCollector(todo.doc);
            fec.WhereElementIsNotElementType();
            fec.OfClass(typeof(FamilyInstance));
            var list = fec.ToElements();
            var instances = list.Cast<FamilyInstance>().ToList(); //Required to dipose the collector
            if (!instances.Any())
            {
                return returnResult;
            }

            using (var txn = ItTransactionManager.Instance.start(doc, strTransactionNameDeleteElements))
            {
                // Three groups are queued. The first is hostless instances whose
                // ItGenericObjectData was created by the application and is marked resetWithPart
                // or hostMayNotBeNull. The second applies the same test with ItSymbolDataBase. The
                // third, below, is instances whose application-created ItReinforcement names an
                // owner unique id that no longer resolves.
                var tobeDeleted = hostlessFamilies<ItGenericObjectData>(instances, ItBase.guid).Select(instance => instance.Id).ToList();

                tobeDeleted.AddRange(hostlessFamilies<ItSymbolDataBase>(instances, ItBase.guid).Select(instance => instance.Id));

                // Unlike the first two groups, this one does not require the host to be missing.
                tobeDeleted.AddRange(
                    instances.Where(
                            instance =>
                                {
                                    if (instance == null)
                                    {
                                        return false;
                                    }
                                    var data = instance.load<ItReinforcement>(ItBase.guid);
                                    return data != null &&
                                           data.isIdatCreated &&
                                           doc.GetElement(data.uniqueOwner) == null;
                                })
                        .Select(instance => instance.Id));

                if (tobeDeleted.Count > 0)
                {
                    todo.doc.Delete(tobeDeleted);
                }

                //required to reset idat-defaultdata, which has been automatically saved during reading data
                removeDeletedFromModified();

                // Ok when at least one element was queued; otherwise the result stays None.
                returnResult = tobeDeleted.Any() ? Result.Ok : returnResult;
                txn.commit();
            }

            return returnResult;
        }

        /// <summary>
        /// A lazy filter that is evaluated only when the caller enumerates it, which here happens
        /// inside the open transaction. An instance qualifies only if it has no host and its data
        /// of type T, loaded under guid, was created by the application and is marked resetWithPart
        /// or hostMayNotBeNull.
        /// </summary>
        private IEnumerable<FamilyInstance> hostlessFamilies<T>(IEnumerable<FamilyInstance> hostNullElements, Guid? guid = null) where T : ItGenericObjectData, new()
        {
            return hostNullElements.Where(instance =>
                                {
                                    if (instance == null || instance.Host != null)
                                    {
                                        return false;
                                    }
                                    var data = instance.load<T>(guid);
                                    return data != null &&
                                           data.isIdatCreated &&
                                           (data.resetWithPart || data.hostMayNotBeNull);
                                });
        }

        /// <summary>
        /// Reports Ok without touching the document.
        /// </summary>
        public Result deleteAnnotationSymbols(ItToDo todo)
        {
            return Result.Ok;
        }

        /// <summary>
        /// Iterates over all textnotes and deltes them, if their uniqueId, which is represented in the dependencies ElementId was deleted before.
        /// </summary>
        /// <param name="todo"></param>
        /// <returns></returns>
        public Result deleteTextNote(ItToDo todo)
        {
            if (deletedElements.none())
            {
                return Result.Ok;
            }

            using (var txn = ItTransactionManager.Instance.start(todo.doc, strTransactionNameDeleteText))
            {
                try
                {
                    var fec = new FilteredElementCollector(todo.doc);
                    fec.WhereElementIsNotElementType();
                    fec.OfClass(typeof(TextNote));
                    var list = fec.ToElements();


                    // Deletes each text note whose ItDescription gives a blank mainElementUID or
                    // one that no longer resolves; notes without description data stay. As in
                    // deleteReinforcement, deletedElements only decides whether the step runs.
                    for (var i = list.Count - 1; i >= 0; i--)
                    {
                        if (list[i] is TextNote instance)
                        {
                            var data = instance.load<ItDescription>(ItBase.guid);
                            if(data != null)
                            {
                                var element = string.IsNullOrWhiteSpace(data.mainElementUID) ? null : todo.doc.GetElement(data.mainElementUID);
                                if (element == null)
                                {
                                    todo.doc.Delete(instance.Id);
                                }
                            }
                        }
                    }

                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }
            return Result.Ok;
        }

        /// <summary>
        /// This method just moves a dimension given in the todo passed in the parameter.
        /// </summary>
        public Result moveText2Dimension(ItToDo todo)
        {
            if (todo.elemInfo.elem.IsInvalid())
            {
                return Result.Skipped;
            }

            using (var txn = ItTransactionManager.Instance.start(todo.doc, strTransactionNameMoveDim))
            {
                try
                {
                    var fec = new FilteredElementCollector(todo.doc);
                    fec.WhereElementIsNotElementType();
                    fec.OfClass(typeof(TextNote));
                    var list = fec.ToElements();

                    // Every text note in the document is scanned, but only those whose description
                    // names this dimension's UniqueId are processed.
                    foreach (var element in list)
                    {
                        if (!(element is TextNote instance))
                        {
                            continue;
                        }
                        var data = instance.load<ItDescription>(ItBase.guid);
                        if (data is null || data.mainElementUID != todo.elemInfo.elem.UniqueId)
                        {
                            continue;
                        }
                        var dim = todo.elemInfo.data as ItDimension;
                        var dimElement = (Dimension)todo.elemInfo.elem;
                        if (dim == null || dimElement == null)
                        {
                            continue;
                        }

                        if (!(dimElement.Curve is Line l))
                        {
                            continue;
                        }

                        if (!(l.CreateTransformed(Transform.CreateRotationAtPoint(dimElement.View.ViewDirection, Math.PI / 2.0, l.Origin)) is Line rot))
                        {
                            continue;
                        }

                        // Projecting the origin and the stored insert point onto the perpendicular
                        // line isolates the offset across the dimension. Example: line along X
                        // through (0,0,0), view direction Z, insert point (3,2,0). The projections
                        // are (0,0,0) and (0,2,0), so the note moves by (0,-2,0) and the offset of
                        // 3 along the line is kept.
                        var intersection = rot.Project(l.Origin);
                        var pnt = rot.Project((XYZ)dim.insertPoint);
                        if (!intersection.XYZPoint.DistanceTo(pnt.XYZPoint).Ne(0.0))
                        {
                            continue; //no move needed
                        }
                        ElementTransformUtils.MoveElement(todo.doc, instance.Id, intersection.XYZPoint - pnt.XYZPoint);

                        // The insert point is reset to the line origin and saved back on the
                        // dimension. Any later note naming the same dimension therefore projects
                        // onto the same point as intersection.
                        dim.insertPoint = l.Origin.asPoint();
                        dimElement.save(dim, ItBase.guid);
                    }

                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }
            return Result.Ok;
        }

        /// <summary>
        /// Delegates to ItCreateIron.resetCreatedRebars inside a transaction that carries the same
        /// localised name as setRebarLengthParameters. Exceptions roll back and are rethrown.
        /// </summary>
        public Result resetCreatedRebars(ItToDo todo)
        {
            using (var txn = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO SetLengthParameters".Localise()))
            {
                try
                {
                    ItCreateIron.resetCreatedRebars();
                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }

        /// <summary>
        /// Runs ItCreateIron.setLengthParameters in its own transaction and reports Ok unless it
        /// throws.
        /// </summary>
        public Result setRebarLengthParameters(ItToDo todo)
        {
            using (var txn = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO SetLengthParameters".Localise()))
            {
                try
                {
                    ItCreateIron.setLengthParameters();
                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }

        public Result refreshShopDrawingParameters(ItToDo todo)
        {
            var returnResult = Result.None;

            if (todo.elemInfo.children.none()
                && todo.elemInfo.assembly.isValid() == false)
            {
                return Result.None;
            }

            //keep corrent state for recursive calls!
            if (todo.elemInfo.children.none())
            {
                returnResult |= refreshShopDrawingParameters(todo.elemInfo.assembly, todo.elemInfo.assemblyData, todo.doc);
            }
            else
            {
                foreach (var child in todo.elemInfo.children)
                {
                    returnResult |= refreshShopDrawingParameters(child, todo.doc);
                }
            }

            return returnResult;
        }

        private Result refreshShopDrawingParameters(ItElemInfo info, Document doc)
        {
            var returnResult = Result.None;

            if (info.children.none()
                && info.assembly.isValid() == false)
            {
                return Result.None;
            }

            //keep corrent state for recursive calls!
            if (info.children.none())
            {
                returnResult |= refreshShopDrawingParameters(info.assembly, info.assemblyData, doc);
            }
            else
            {
                foreach (var child in info.children)
                {
                    returnResult |= refreshShopDrawingParameters(child, doc);
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Returns None for an invalid assembly or a null document, otherwise Ok. Work is done once
        /// per assembly type id, and the id is recorded before sheets are looked up. A later
        /// assembly of the same type therefore returns Ok at once, even if the first one had no
        /// sheets.
        /// </summary>
        private Result refreshShopDrawingParameters(AssemblyInstance instance, ItAssembly data, Document doc)
        {
            if (instance.isValid() == false || doc.isNull())
            {
                return Result.None;
            }

            try
            {
                var typeId = instance.GetTypeId();
                if (parameterDone.Contains(typeId))
                {
                    return Result.Ok;
                }
                parameterDone.Add(typeId);


                var sheets = getSheetsForAssembly(instance, data);
                if (sheets.none())
                {
                    return Result.Ok;
                }

                // A transaction opens only when at least one sheet belongs to the assembly. Each
                // sheet's ItShopDrawing data writes its parameters, and sheets without that data
                // are skipped.
                using (var txn = ItTransactionManager.Instance.start(doc, "ZALRERIO SetAssemblyParameters".Localise()))
                {
                    //set revit parameters for assembly and for shop drawings
                    foreach (var sheet in sheets)
                    {
                        var sd = sheet.load<ItShopDrawing>(ItBase.guid);
                        sd?.writeParametersToShopDwg(this.doc);
                    }

                    txn.commit();
                }
            }
            catch(Exception e)
            {
                e.unused();
                throw;
            }

            return Result.Ok;
        }

        /// <summary>
        /// One transaction wraps the whole tree walk, so the descriptors of every leaf part are
        /// committed together. An exception leaves commit unreached and is rethrown.
        /// </summary>
        public Result saveGeometryInPart(ItToDo todo)
        {
            var returnResult = Result.None;

            try
            {
                using (var txn = ItTransactionManager.Instance.start(doc, strSaveTransaction))
                {
                    if (todo.elemInfo.children.none())
                    {
                        returnResult |= saveGeometryInPart2(todo.elemInfo);
                        //mainelem is element
                    }
                    else
                    {
                        foreach (var child in todo.elemInfo.children)
                        {
                            //mainelem is item
                            returnResult |= saveGeometryInPart(child);
                        }
                    }

                    txn.commit();
                }
            }
            catch(Exception e)
            {
                e.unused();
                throw;
            }

            return returnResult;
        }

        /// <summary>
        /// Recursive walk used by the public entry; leaves are handed to saveGeometryInPart2.
        /// </summary>
        private Result saveGeometryInPart(ItElemInfo info)
        {
            var returnResult = Result.None;

            if (info.children.none())
            {
                returnResult |= saveGeometryInPart2(info);
                //mainelem is element
            }
            else
            {
                foreach (var child in info.children)
                {
                    //mainelem is item
                    returnResult |= saveGeometryInPart(child);
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Stores a geometry descriptor on a leaf part; missing, invalid or excluded parts count as
        /// Ok without work. A part of a wall gets a WallPartDescriptor; otherwise only the Floor
        /// and StructuralFloor product types get a FloorPartDescriptor. In both cases the
        /// descriptor is built first but saved only when the node status has the Loaded or Changed
        /// flag.
        /// </summary>
        private Result saveGeometryInPart2(ItElemInfo elemInfo)
        {
            var partElement = elemInfo.elem.To<Part>();
            if (partElement.isNull() || partElement.IsInvalid() || partElement.Element.Excluded)
            {
                return Result.Ok;
            }

            var mainElement = partElement.getMainElement();
            if (mainElement is Wall)
            {
                var wallDesc = new WallPartDescriptor(partElement);
                if (elemInfo.status.HasFlag(ElementStatus.Loaded) || elemInfo.status.HasFlag(ElementStatus.Changed))
                {
                    partElement.save(wallDesc, WallPartDescriptor.guid);
                }
            }
            else
            {
                if (partElement.productType() == ProductType.Floor || partElement.productType() == ProductType.StructuralFloor)
                {
                    var fpd = new FloorPartDescriptor(partElement);
                    if (elemInfo.status.HasFlag(ElementStatus.Loaded) || elemInfo.status.HasFlag(ElementStatus.Changed))
                    {
                        partElement.save(fpd, FloorPartDescriptor.guid);
                    }
                }
            }
            return Result.Ok;
        }
        /// <summary>
        /// Returns every sheet in the document whose associated assembly instance id equals the
        /// given instance's id; the list is empty when none match.
        /// </summary>
        private List<ViewSheet> getSheetsForAssembly(AssemblyInstance instance, ItAssembly data)
        {
            List<ViewSheet> list = null;

            var fec = new FilteredElementCollector(doc);
            fec.OfClass(typeof(ViewSheet));
            var sheets = fec.ToElements().OfType<ViewSheet>();

            list = sheets.Where(s => s.AssociatedAssemblyInstanceId == instance.Id).ToList();

            return list;
        }

        /// <summary>
        /// Clears ItGeometryCache inside its own transaction; exceptions roll back and are
        /// rethrown.
        /// </summary>
        public Result resetGeometryCache(ItToDo todo)
        {
            using (var txn = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO ResetGeometryCache".Localise()))
            {
                try
                {
                    ItGeometryCache.resetCache();
                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }

        public Result setPartIndex(ItToDo todo)
        {
            using (var txn = ItTransactionManager.Instance.start(todo.doc,"ZALRERIO SetPartIndices".Localise()))
            {
                try
                {
                    setPartIndex(todo.elemInfo);
                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }

        /// <summary>
        /// Recursive. A part whose layer index is still negative gets an index, and its reloaded
        /// ItBasePart replaces elemInfo.data so later steps see the new index. All children are
        /// visited whether or not this node is a part.
        /// </summary>
        protected void setPartIndex(ItElemInfo elemInfo)
        {
            var element = elemInfo.elem.To<Part>();
            //default as negative, if not set yet:
            if (element != null && element.indexLayer() < 0)
            {
                element.setPartIndex(false);
                var bp = element.load<ItBasePart>(ItBase.guid);
                if (bp != null)
                {
                    elemInfo.data = bp;
                }
            }

            foreach (var child in elemInfo.children)
            {
                setPartIndex(child);
            }
        }

        /// <summary>
        /// Sets up the divide-volume part maker of a part. The gap is applied whenever the maker
        /// and its method exist; a profile is set only when both names are given and the symbol can
        /// be loaded.
        /// </summary>
        protected virtual void setGapAndProfile(Part part, double dGap, string sFamilyName,
            string sSymbolName, PartEdgeConditionOrientation condOrient, ProductType prodType)
        {
            var pm = PartUtils.GetAssociatedPartMaker(part.Document, part.Id);
            if (pm == null)
            {
                return;
            }

            var m = PartUtils.GetPartMakerMethodToDivideVolumeFW(pm);
            if (m == null)
            {
                return;
            }

            m.DivisionGap = dGap;
            if (string.IsNullOrEmpty(sFamilyName) || string.IsNullOrEmpty(sSymbolName))
            {
                return;
            }
            // The symbol is loaded from the profile family folder into the division profile
            // category, overwriting an existing family together with its parameters.
            var sPath = FamiliesProvider.GetFamiliesPath(FamilyGroup.Profils);
            var category =
                CategoryExtensions.getCategory(BuiltInCategory.OST_DivisionProfile, part.Document);

            FamilySymbol
                symbol = null;
            try
            {
                symbol = part.Document.getSymbol(sFamilyName, sSymbolName, sPath,
                    LoadBehaviour.OverwriteWithParam, category, CategoryBehaviour.Load);
            }
            catch (Autodesk.Revit.Exceptions.FileNotFoundException)
            {
                // A missing family file is reported with its full path. The symbol stays null, so
                // the symbol-not-found dialog below also appears and the method returns.
                var msg = System.IO.Path.Combine(sPath, sFamilyName) + FamiliesProvider.RevitFamilyExtension;
                ModalDialog.Show(_lclError, "errorMessageFamilyFileNotFound".LocaliseFormat(msg), ModalDialogButtons.Close, ModalDialogResult.None);

            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                // Loading a family needs an open transaction; when none is open, this dialog
                // reports it and the symbol stays null.
                ModalDialog.Show(_lclError, "errorMessageTransactionNotStarted".Localise("messageReasonLoadFamily"), ModalDialogButtons.Close, ModalDialogResult.None);
            }

            if (symbol == null)
            {
                var msg = System.IO.Path.Combine(sPath, sFamilyName) + FamiliesProvider.RevitFamilyExtension;
                ModalDialog.Show(_lclError, "errorMessageFamilySymbolNotFound".LocaliseFormat(msg, sSymbolName), ModalDialogButtons.Close, ModalDialogResult.None);
                return;
            }

            // Reached only with a loaded symbol; the profile and its edge orientation are applied
            // to the maker.
            m.ProfileType = symbol.Id;
            m.ProfileMatch = condOrient;
        }

        /// <summary>
        /// Checks whether the unique ids of the two parts appear as a pair in listConnections, in
        /// either order; &amp;&amp; binds before ||, so each side of the test is one ordering.
        /// Example: an entry ("A","B") matches part1 B with part2 A. Returns false when either part
        /// is null or no entry matches.
        /// </summary>
        public bool connectionsCreated(List<Tuple<string, string>> listConnections, Part part1, Part part2)
        {
            if (part1 == null || part2 == null)
            {
                return false;
            }

            foreach (var t in listConnections)
            {
                if (t.Item1 == part1.UniqueId && t.Item2 == part2.UniqueId ||
                    t.Item1 == part2.UniqueId && t.Item2 == part1.UniqueId)
                {
                    return true;
                }
            }

            return false;
        }

        public Result checkPosNrs(ItToDo todo)
        {
            var elemInfo = todo.elemInfo;
            return checkPosNrs(elemInfo, todo.assembliesContainer);
        }

        /// <summary>
        /// A node with an assembly is passed to container.checkPositionNumber and its children are
        /// not visited; a node without one recurses into its children. The result is always Ok,
        /// because it starts at Ok and only ORs in further Ok values.
        /// </summary>
        protected Result checkPosNrs(ItElemInfo elemInfo, AssembliesContainer container)
        {
            var result = Result.Ok;

            if (elemInfo.assembly != null)
            {
                container.checkPositionNumber(elemInfo.assembly.Id);
            }
            else if (!elemInfo.children.none())
            {
                foreach (var child in elemInfo.children)
                {
                    result |= checkPosNrs(child, container);
                }
            }

            return result;
        }

        /// <summary>
        /// The base version fails a debug assertion and reports false; it is virtual so that
        /// derived classes can supply the work.
        /// </summary>
        public virtual bool setFieldsFrom(ItToDo todo)
        {
            ItDebug.assert(false, strDebugMessage);
            return false;
        }

        /// <summary>
        /// Writes each assembly's name into the partition parameter of its member rebars, its
        /// fabric sheets and the systems that own its rebar-in-system members, all in one
        /// transaction.
        /// </summary>
        public Result setPartitionsForReinforcement(ItToDo todo)
        {
            var assemblies = getAssembliesFromToDo(todo);

            using (var txn = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO SetPartitionsForReinforcement".Localise()))
            {
                try
                {
                    foreach (var assembly in assemblies)
                    {
                        var tmp = new { assemblyName = assembly.Name };
                        // A null name returns Error from inside the transaction before commit is
                        // reached.
                        if(tmp.assemblyName == null)
                        {
                            return Result.Error;
                        }

                        var fec = new FilteredElementCollector(todo.doc, assembly.GetMemberIds());
                        var list = fec.WhereElementIsNotElementType().ToElements();

                        var rebars = list.OfType<Rebar>().ToList();
                        var rebarsInSystem = list.OfType<RebarInSystem>();
                        var sheets = list.OfType<FabricSheet>().ToList();
                        List<Element> systemHosts = new List<Element>();
                        foreach (var rebarInSystem in rebarsInSystem)
                        {
                            // Rebar-in-system members are not written directly; the reinforcement
                            // system found through SystemId gets the name instead. Several members
                            // of one system add it more than once, which just writes the same
                            // value again.
                            systemHosts.Add(doc.GetElement(rebarInSystem.SystemId));
                        }

                        Action<Element> setPartitionForReinforcement = element =>
                        {
                            ItDebug.assert(element != null, "setPartitionForReinforcement received a null element");
                            if (element != null)
                            {
                                var param = element.get_Parameter(BuiltInParameter.NUMBER_PARTITION_PARAM);
                                var isReadOnly = param.IsReadOnly;
                                // Only writable parameters that store a string are set.
                                if (!isReadOnly && param.StorageType == StorageType.String)
                                {
                                    param.Set(tmp.assemblyName);
                                }
                            }
                        };

                        foreach (var rebar in rebars)
                        {
                            setPartitionForReinforcement(rebar);
                        }

                        foreach (var sheet in sheets)
                        {
                            setPartitionForReinforcement(sheet);
                        }

                        foreach (var host in systemHosts)
                        {
                            setPartitionForReinforcement(host);
                        }
                    }

                    txn.commit();
                }
                catch(Exception e)
                {
                    e.unused();
                    txn.rollback();
                    throw;
                }
            }

            return Result.Ok;
        }
        private static List<AssemblyInstance> getAssembliesFromToDo(ItToDo todo)
        {
            var assemblies = new List<AssemblyInstance>();
            if (todo.elemInfo != null && todo.elemInfo.elem != null)
            {
                var assembly = (AssemblyInstance)todo.elemInfo.elem;
                if (assembly.isValid())
                {
                    assemblies.Add(assembly);
                }
            }
            else
            {
                var assemblyCollector = new FilteredElementCollector(todo.doc).OfClass(typeof(AssemblyInstance));
                assemblies.AddRange(assemblyCollector.OfType<AssemblyInstance>());
            }

            return assemblies;
        }

        /// <summary>
        /// Depth-first collection of assemblies in the tree. Unlike checkPosNrs, a node with an
        /// assembly still descends into its children.
        /// </summary>
        private static void getAssemblyInstancesFromElemInfo(ItElemInfo elemInfo, List<AssemblyInstance> instances)
        {
            if(elemInfo != null)
            {
                if( elemInfo.assembly != null )
                {
                    instances.Add(elemInfo.assembly);
                }

                if(elemInfo.children != null)
                {
                    elemInfo.children.ForEach(child => getAssemblyInstancesFromElemInfo(child,instances));
                }
            }
        }

        /// <summary>
        /// Writes shell and side parameters for all collected assemblies in one transaction. The
        /// per-assembly counts returned by the static overload are not used.
        /// </summary>
        public Result setShellAndSideParameters(ItToDo todo)
        {
            var list = new List<AssemblyInstance>();
            getAssemblyInstancesFromElemInfo(todo.elemInfo,list);

            using (var txn = ItTransactionManager.Instance.start(doc, strTransactionNameSetShell))
            {
                list.ForEach(inst => setShellAndSideParameters(inst));

                txn.commit();
            }
            return Result.Ok;
        }

        /// <summary>
        /// For each non-part member of the assembly, finds the part it belongs to, then sets its
        /// shell type and its mounting side. Returns how many members reported a change, or 0 for a
        /// null assembly.
        /// </summary>
        public static int setShellAndSideParameters(AssemblyInstance assemblyInstance)
        {
            if( assemblyInstance == null )
            {
                return 0;
            }

            var doc = assemblyInstance.Document;
            var elementIds = assemblyInstance.GetMemberIds();
            var members = elementIds.Select(doc.GetElement).ToList();
            var parts = members.OfType<Part>().ToList();
            var partRevitElements = parts.Select(p => new RevitElement<Part>(p)).ToList();
            var allElements = members.Except(parts).ToList();

            int modified = 0;

            foreach( var element in allElements )
            {
                var part = getPartForElement(element, partRevitElements);
                bool modifiedFlag = false;
                // The non-short-circuit |= makes both setters run even when the first one reports
                // a change.
                modifiedFlag |= element.setShellType(part);
                // Elements that are not family instances pass null here through the as cast.
                modifiedFlag |= FamilyInstanceExtensions.setMountingPartSide(element as FamilyInstance);

                if(modifiedFlag)
                {
                    modified++;
                }
            }

            return modified;
        }

        /// <summary>
        /// Uses the element's host when that host is a part, otherwise falls back to matching by
        /// geometry. A null element gives null.
        /// </summary>
        private static Part getPartForElement(Element element, List<RevitElement<Part>> parts)
        {
            if(element == null)
            {
                return null;
            }
            var parentElement = element.getHost();
            if (parentElement is Part part)
            {
                return part;
            }
            else
            {
                return getPartForElementByGeometry(element, parts);
            }
        }


        private static Part getPartForElementByGeometry(Element element, List<RevitElement<Part>> parts)
        {
            // Each part's world extents are swelled by 0.001 m converted to feet (about 0.0033 ft)
            // so points lying on a face still match. Containment of the location point is tried
            // first and box overlap second; the first matching part in member order wins.
            var partsAndBoxes = parts.Select(p => Tuple.Create(p, p.getWorldExtents(false).swell(0.001.MeterToFeet()))).ToList();
            return partForElementByLocation(element, partsAndBoxes) ?? partForElementByExtents(element, partsAndBoxes);
        }

        /// <summary>
        /// Only family instances with local extents are matched here. Their box is transformed by
        /// the instance's coordinate system, and the first part box not disjoint from it is
        /// returned.
        /// </summary>
        private static Part partForElementByExtents(Element element, List<Tuple<RevitElement<Part>, ItGeBoundBlock3d>> partsAndBoxes)
        {
            if (element.isNull())
            {
                return null;
            }

            if (!(element is FamilyInstance instance) || instance.isNull())
            {
                return null;
            }

            var elementBox = instance.getLocalExtents();
            if (elementBox.isNull())
            {
                return null;
            }

            elementBox = elementBox.transformBy(instance.ecs());
            var part = partsAndBoxes.FirstOrDefault(p => p.Item2.isDisjoint(elementBox) == false);
            return part != null ? (Part)part.Item1 : null;
        }

        /// <summary>
        /// Returns the first part whose swelled box contains the element's location point, or null
        /// when the element has no location or no box contains it.
        /// </summary>
        private static Part partForElementByLocation(Element element, List<Tuple<RevitElement<Part>, ItGeBoundBlock3d>> partsAndBoxes)
        {
            var location = element.getLocation();
            if (location == null)
            {
                return null;
            }

            var partRevitElement = partsAndBoxes.FirstOrDefault(p => p.Item2.contains(location));
            return partRevitElement != null ? (Part)partRevitElement.Item1 : null;
        }

        /// <summary>
        /// Repair pipeline in one transaction: find rebar-in-system elements of the application's
        /// area reinforcements that belong to no assembly, group them by their host's assembly, add
        /// them to those assemblies, then set their shell type from the host part. Adding comes
        /// before the parameter pass.
        /// </summary>
        public Result FixRebarInSystemNotInAssembly(ItToDo todo)
        {
            var doc = todo.doc;
            using (var txn = ItTransactionManager.Instance.start(doc, "ZALRERIO FixRebarInSystemNotInAssembly".Localise()))
            {
                var orphans = GetOrphanedRebarInSystemElements(doc);
                var idsToAddToAssembly = GetIdsToAddToAssembly(orphans);
                AddOrphansToAssemblies(idsToAddToAssembly, doc);
                SetParametersToOrphans(idsToAddToAssembly, doc);
                txn.commit();
            }
            return Result.Ok;
        }

        /// <summary>
        /// Keys that no longer resolve to an assembly, null id lists and members whose host is not
        /// a part are skipped.
        /// </summary>
        private static void SetParametersToOrphans(Dictionary<ElementId, List<ElementId>> idsToAddToAssembly, Document doc)
        {
            foreach (var idSet in idsToAddToAssembly)
            {
                if (!(doc.GetElement(idSet.Key) is AssemblyInstance assemblyInstance))
                {
                    continue;
                }

                var idList = idSet.Value;
                if (idList.isNull())
                {
                    continue;
                }
                foreach (var id in idList)
                {
                    if (!(doc.GetElement(id) is RebarInSystem element))
                    {
                        continue;
                    }

                    if (!(element.getHost() is Part part))
                    {
                        continue;
                    }

                    element.setShellType(part);
                }
            }
        }

        private static void AddOrphansToAssemblies(Dictionary<ElementId, List<ElementId>> idsToAddToAssembly, Document doc)
        {
            foreach(var idSet in idsToAddToAssembly)
            {
                if (doc.GetElement(idSet.Key) is AssemblyInstance assemblyInstance)
                {
                    assemblyInstance.AddMemberIds(idSet.Value);
                }
            }
        }

        /// <summary>
        /// Groups orphans by the assembly of their host and drops those whose host belongs to no
        /// assembly. Example: orphans 10 and 11 hosted in assembly 500 give {500: [10, 11]}.
        /// </summary>
        private static Dictionary<ElementId, List<ElementId>> GetIdsToAddToAssembly(IEnumerable<RebarInSystem> orphans)
        {
            var result = new Dictionary<ElementId, List<ElementId>>();

            foreach (var orphan in orphans)
            {
                var host = orphan.getHost();
                var assemblyId = host.AssemblyInstanceId;
                if (assemblyId == ElementId.InvalidElementId )
                {
                    continue;
                }

                if (!result.TryGetValue(assemblyId,out var idList))
                {
                    idList = new List<ElementId>();
                    result[assemblyId] = idList;
                }
                idList.Add(orphan.Id);
            }

            return result;
        }

        private static IEnumerable<RebarInSystem> GetOrphanedRebarInSystemElements(Document doc)
        {
            //We get the AreaReinforcement elements that carry the application's data
            var allPrecastAreaReinforcements = GetAllPrecastAreaReinforcements(doc);

            //We get all ids of RebarInSystem that belong to the AreaReinforcement collected
            var systemRelatedIds = allPrecastAreaReinforcements.SelectMany(ar => ar.GetRebarInSystemIds());

            //We retrieve the RebarInSystem elements corresponding to the ids
            var allRisElements = systemRelatedIds.Select(id => doc.GetElement(id)).OfType<RebarInSystem>();

            //Now we get the wrapping up AssemblyInstance of every RebarInSystem and filter those that do not belong to any AssemblyInstance
            var risInAssemblies = allRisElements.Where(ris => ris.AssemblyInstanceId == ElementId.InvalidElementId && ris.Quantity>0);

            // The sequence is lazy, so the document is queried only when the caller enumerates it,
            // which here happens inside the open transaction. Only elements with a Quantity above
            // zero are kept.
            return risInAssemblies;
        }

        private static IEnumerable<AreaReinforcement> GetAllPrecastAreaReinforcements(Document doc)
        {
            var fec = new FilteredElementCollector(doc);
            fec.OfClass(typeof(AreaReinforcement));
            // ExtensibleStorageFilter keeps only elements that carry an entity of the schema with
            // ItBase.guid.
            ElementFilter areaReinforcementsFilter = new ExtensibleStorageFilter(ItBase.guid);
            fec.WherePasses(areaReinforcementsFilter);

            var areaReinforcements = fec.OfType<AreaReinforcement>();
            return areaReinforcements;
        }
    }
}
