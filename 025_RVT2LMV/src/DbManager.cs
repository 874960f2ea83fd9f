/*
 * Writes Revit element properties into a native property database. Export_invert walks the
 * document's elements, optionally through m_filter, and passes each one to AddElementToDB. That
 * method skips ids already stored and sends nested family children through AddNestedFamilyToDB, so
 * the parent gets an entity before the child. After the pass, Export_invert calls
 * ExportNestedFamilyRelationship and ExportElementsFlags. Elements seen through a link instance
 * get composite ids from RevitIdUtils, joining the link instance and element ids with a slash.
 * Native pointers to the database, a table and several caches are used across calls, and
 * ReleaseResources frees them; PropDbHospice keeps one IDbManager per Document in a lazily created
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Autodesk.Revit.DB;
using Autodesk.ExtractorUtility;
using Autodesk.RevitExtractor.Data;
using log4net;
using pdb;

namespace RVT2LMV
{
    unsafe public partial class DbManager : IDbManager, IDisposable
    {
        #region Native Members
        /// <summary>
        /// Native entry point that BeginTransaction calls with m_pDB. ExactSpelling stops the
        /// marshaller from probing A/W name variants. SetLastError lets a caller read the native
        /// error code through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport(InteropDll._dllName, ExactSpelling = true, SetLastError = true)]
        internal static extern void NativePropertyDatabase_BeginTransaction(PropertyDatabase* pdb);

        /// <summary>
        /// Counterpart entry point that CommitTransaction calls with the same m_pDB pointer.
        /// </summary>
        [DllImport(InteropDll._dllName, ExactSpelling = true, SetLastError = true)]
        internal static extern void NativePropertyDatabase_CommitTransaction(PropertyDatabase* pdb);

        #endregion
        #region Member Fields
        private long m_rootEntId;
        /// <summary>
        /// Native database handle passed to both transaction entry points. ReleaseResources
        /// destroys it and then sets it to null, so a repeated release skips it.
        /// </summary>
        private PropertyDatabase* m_pDB;
        /// <summary>
        /// Native property table. ReleaseResources frees it before the database and nulls it the
        /// same way.
        /// </summary>
        private PropertyTable* m_pTable;
        private bool m_exportInstanceofAttr;
        private bool m_extendedProperties;
        //Experiment: cache builtincategory to builtincategory's label:  (ElementCategory : NodeId)
        private std.StringTable* m_elemCategoryTb;

        //Experiment: cache Familyname to Familyname's nodeid: (FamilyName : nodeId)
        private std.StringTable* m_famNameTb;

        //Experiment: cache Property string to Property's label:
        // (<parentId>\0<potentialRepeatAttrName>\0<value> : attrName)
        // 0 is the delimiter
        private std.PropertyKeyMap* m_propKeyMap;
        /// <summary>
        /// Cache of linked document titles to entity IDs. Helps identify host and linked element when connecting.
        /// </summary>
        private std.LinkedDocumentMap* m_linkedDocMap;
        private Dictionary<string, ElementId> m_allViews = new Dictionary<string, ElementId>();

        /// <summary>
        /// Cache of uniqueid to element flags map.
        /// </summary>
        private std.ElementFlagMap* m_elementFlagMap;
        /// <summary>
        /// Cache of Units' accuracy
        /// </summary>
        private Dictionary<ForgeTypeId, double> m_unitsAccuracyCache = new Dictionary<ForgeTypeId, double>();


        /// <summary>
        /// Stores reference to all the linked RVT documents so they can be freed after the export.
        /// </summary>
        private System.Collections.Generic.List<RevitLinkInstance> m_linkedDocs = new System.Collections.Generic.List<RevitLinkInstance>();
        /// <summary>
        /// Contains additional information about the exported linked model, such as title and extents.
        /// </summary>
        private System.Collections.Generic.List<ModelInformation> m_linkedDocInfo = new List<ModelInformation>();
        /// <summary>
        /// Starts as null, and DBPath returns this field unchanged, so callers read null until it
        /// is assigned.
        /// </summary>
        private string m_dbPath = null;
        private string m_rvtPath;
        private string m_indexJsonPath;
        private Document m_doc;
        private Units m_units;
        /// <summary>
        /// When saving linked RVTs, stores link instance in which the current linked document exists.
        /// </summary>
        private RevitLinkInstance m_RevitLinkInstance;
        /// <summary>
        /// Keyed by a nested child's element id, with the parent's element id as the value.
        /// AddElementToDB uses key membership to choose the nested path, and AddNestedFamilyToDB
        /// reads the parent id from here.
        /// </summary>
        private IDictionary<ElementId, ElementId> m_childParentMap;
        private List<BuiltInParameter> m_ForcedParameters = new List<BuiltInParameter>();
        private std.TypeFilePair* m_typeFilePair;
        private long m_hyperlinkAttribute;
        private RvtExtractorUtils.REUtils m_reInst;
        /// <summary>
        /// Supplies parameter definitions and their English, localized and group names.
        /// ExportDataFromDoc clears it before each document, and ReleaseResources disposes it when
        /// it implements IDisposable.
        /// </summary>
        private IParamDefManager m_paramDefManager;
        private IPropertyProvider m_propertyProvider;
        /// <summary>
        /// Element count that Export_invert reads, but does not change, to time work in batches of
        /// 10000. It is also reported by GetMetricsReport and AnalyticalMetrics.
        /// </summary>
        private int m_counterElement = 0;
        private int m_counterElementType = 0;
        private int m_counterParameter = 0;
        private int m_counterUserLocalDefinedParameter = 0;
        private int m_counterRelationship = 0;
        /// <summary>
        /// One message per element whose export threw inside Export_invert, holding the element id
        /// and the exception text.
        /// </summary>
        private List<string> m_failedElementInfo = new List<string>();
        /// <summary>
        /// Number of forced collections, and their summed duration in whole milliseconds.
        /// </summary>
        private int m_counterManualGC = 0;
        private uint m_manualGCTime = 0;
        /// <summary>
        /// Optional filter. When it is null, Export_invert iterates the collector without applying
        /// any filter.
        /// </summary>
        private ElementFilter m_filter;
        private Dictionary<string, string> m_viewableMapCache = new Dictionary<string, string>();
        /// <summary>
        /// Flag value GetParameterFlags returns for a read-only parameter; 0 means no flag.
        /// </summary>
        private static int afReadOnly = 8;
        private static readonly ILog Log = LogManager.GetLogger(typeof(DbManager));
        /// <summary>
        /// TypeId prefix that IsUserLocalDefinedParameter treats as marking a user-defined local
        /// parameter.
        /// </summary>
        private static readonly string UserDefinedLocalParamTypeIdPrefix = "revit.local.";
        #endregion
        #region Public Interface
        public virtual void BeginTransaction()
        {
            DbManager.NativePropertyDatabase_BeginTransaction(this.m_pDB);
            // GC.KeepAlive keeps this instance reachable until the native call has returned, so it
            // cannot be collected while m_pDB is in use. Most methods in this class end with the
            // same call.
            GC.KeepAlive(this);
        }

        public virtual void CommitTransaction()
        {
            DbManager.NativePropertyDatabase_CommitTransaction(this.m_pDB);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each of the five caches is cleared, destroyed, has its storage passed to delete, and has
        /// its field set to null, in that order. A null field is skipped, so a second call, such as
        /// the one ReleaseResources makes after an explicit call, does nothing.
        /// </summary>
        public virtual void FreeUnmanagedMemory()
        {
            std.StringTable* elemCategoryTb = this.m_elemCategoryTb;
            if (elemCategoryTb != null)
            {
                Module1.ClearTable((std.TableBase*)elemCategoryTb);
                elemCategoryTb = this.m_elemCategoryTb;
                if (elemCategoryTb != null)
                {
                    Module1.DestroyTable((std.TableBase*)elemCategoryTb);
                    Module1.delete((void*)elemCategoryTb, 16UL);
                }
                this.m_elemCategoryTb = null;
            }
            std.StringTable* famNameTb = this.m_famNameTb;
            if (famNameTb != null)
            {
                Module1.ClearTable((std.TableBase*)famNameTb);
                famNameTb = this.m_famNameTb;
                if (famNameTb != null)
                {
                    Module1.DestroyTable((std.TableBase*)famNameTb);
                    Module1.delete((void*)famNameTb, 16UL);
                }
                this.m_famNameTb = null;
            }
            std.PropertyKeyMap* propKeyMap = this.m_propKeyMap;
            if (propKeyMap != null)
            {
                Module1.ClearPropertyKeyMap((std.PropertyKeyMapBase*)propKeyMap);
                propKeyMap = this.m_propKeyMap;
                if (propKeyMap != null)
                {
                    Module1.DestroyPropertyKeyMap((std.PropertyKeyMapBase*)propKeyMap);
                    Module1.delete((void*)propKeyMap, 16UL);
                }
                this.m_propKeyMap = null;
            }
            std.LinkedDocumentMap* linkedDocMap = this.m_linkedDocMap;
            if (linkedDocMap != null)
            {
                Module1.ClearMap((std.MapBase*)linkedDocMap);
                linkedDocMap = this.m_linkedDocMap;
                if (linkedDocMap != null)
                {
                    Module1.DestroyMap((std.MapBase*)linkedDocMap);
                    Module1.delete((void*)linkedDocMap, 16UL);
                }
                this.m_linkedDocMap = null;
            }
            std.ElementFlagMap* elementFlagMap = this.m_elementFlagMap;
            if (elementFlagMap != null)
            {
                Module1.ClearFlagMap((std.FlagMapBase*)elementFlagMap);
                elementFlagMap = this.m_elementFlagMap;
                if (elementFlagMap != null)
                {
                    Module1.DestroyFlagMap((std.FlagMapBase*)elementFlagMap);
                    Module1.delete((void*)elementFlagMap, 16UL);
                }
                this.m_elementFlagMap = null;
            }
        }

        /// <summary>
        /// The document count is the linked models plus one for the host, so two linked models
        /// report 3. GC time is in milliseconds, while the threshold is in seconds per batch of
        /// 10000 elements.
        /// </summary>
        public virtual string GetMetricsReport()
        {
            string result = string.Format("Exported {0} documents with {1} element types, {2} elements, {3} parameters, and {4} relationships in total. GC counter = {5}, GC time consuming = {6}, GC threshold = {7}. And exported {8} user local defined parameters.", new object[]
            {
                this.m_linkedDocInfo.Count + 1,
                this.m_counterElementType,
                this.m_counterElement,
                this.m_counterParameter,
                this.m_counterRelationship,
                this.m_counterManualGC,
                this.m_manualGCTime,
                Config.ThresholdFor10000ElementsInSeconds,
                this.m_counterUserLocalDefinedParameter
            });
            GC.KeepAlive(this);
            return result;
        }

        public virtual void OnExportViewableIdToDb(string elemUniqueId, string viewUniqueId)
        {
            // The view id is passed first and the element id second, the reverse of this method's
            // parameter order.
            this.AddViewableToElement(viewUniqueId, elemUniqueId);
        }

        public virtual String DBPath
        {
            get
            {
                return this.m_dbPath;
            }
        }

        public virtual List<ModelInformation> LinkedDocInfo
        {
            get
            {
                return this.m_linkedDocInfo;
            }
        }

        public virtual Dictionary<string, object> AnalyticalMetrics
        {
            get
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                // Same counts as GetMetricsReport without the GC figures. A new dictionary is
                // built on every read.
                dictionary["pdb-DocumentNumber"] = this.m_linkedDocInfo.Count + 1;
                dictionary["pdb-ElementTypeNumber"] = this.m_counterElementType;
                dictionary["pdb-ElementNumber"] = this.m_counterElement;
                dictionary["pdb-ParameterNumber"] = this.m_counterParameter;
                dictionary["pdb-UserLocalDefinedParameterNumber"] = this.m_counterUserLocalDefinedParameter;
                dictionary["pdb-RelationshipNumber"] = this.m_counterRelationship;
                GC.KeepAlive(this);
                return dictionary;
            }
        }

        public virtual List<string> FailedElementInfo
        {
            get
            {
                // Returns the live list, so callers see entries added later and can change it.
                return this.m_failedElementInfo;
            }
        }
        #endregion
        #region Private Utility Functions
        /// <summary>
        /// Does the actual export.
        /// </summary>
        /// <param name="doc"></param>
        private void ExportDataFromDoc(Document doc)
        {
            // Make sure we release ParameterDefinition obtained from InternalDefinition.
            m_paramDefManager.Clear();

            // Export extra metadata
            ExportExtraMetadata(doc);
            // Cache the nested family relationship
            CacheNestedFamilyRelationship(doc);

            //Export via "invert filter" approach
            Export_invert(doc);
        }
        /// <summary>
        /// Elements from the host or from a link prototype document keep their own UniqueId.
        /// Through a link instance the id becomes "&lt;instance UniqueId&gt;/&lt;element
        /// UniqueId&gt;", so "L1" and "E9" give "L1/E9", and one linked element placed by two
        /// instances yields two distinct ids.
        /// </summary>
        private String CalculateElementUqniueIdInPropertyDatabase(Element elem, bool isElementFromLinkPrototypeDocument)
        {
            if (elem == null)
            {
                // Null is rejected before either branch runs.
                throw new ArgumentNullException("elem");
            }

            if (!isElementFromLinkPrototypeDocument && m_RevitLinkInstance != null)
            {
                string globalUniqueId = RevitIdUtils.GenerateGlobalUniqueId(m_RevitLinkInstance, elem);
                GC.KeepAlive(this);
                return globalUniqueId;
            }
            else
            {
                var uid = elem.UniqueId;

                GC.KeepAlive(this);
                return uid;
            }
        }
        /// <summary>
        /// Adds an element (and all its parameters) to property database
        /// </summary>
        /// <param name="elem">Element whose properties must be extracted</param>
        private void AddElementToDB(Document doc, Element elem, bool isLinkPrototypeDocument)
        {
            // An element already recorded under this id is skipped. This matters because
            // AddNestedFamilyToDB may write a parent before the iteration reaches that parent.
            var idOfElem = CalculateElementUqniueIdInPropertyDatabase(elem, isLinkPrototypeDocument);

            if (IsPropertiesAlreadyAdded(idOfElem))
            {
                return;
            }

            // Nested children take the parent-first path only in non-linked documents. In a linked
            // document they fall through to the plain add below.
            if (m_childParentMap.ContainsKey(elem.Id) && !doc.IsLinked)
            {
                AddNestedFamilyToDB(doc, elem, isLinkPrototypeDocument);
                return;
            }

            // Zero is passed as the parent entity id, the same value AddNestedFamilyToDB treats as
            // "not found".
            AddElementToDB(doc, elem, 0, isLinkPrototypeDocument);
        }
        /// <summary>
        /// Writes a nested child under its parent's entity. The parent comes from m_childParentMap
        /// and is written first if it has no entity yet. If the parent still has none, the child is
        /// skipped with a warning.
        /// </summary>
        private void AddNestedFamilyToDB(Document doc, Element elem, bool isLinkPrototypeDocument)
        {
            if (elem == null)
            {
                GC.KeepAlive(this);
                return;
            }

            if (!m_childParentMap.ContainsKey(elem.Id))
            {
                GC.KeepAlive(this);
                return;
            }

            Element parent = doc.GetElement(m_childParentMap[elem.Id]);
            if (parent == null)
            {
                GC.KeepAlive(this);
                return;
            }

            // The using statement disposes the parent handle on every exit, including the early
            // return after the warning.
            using (parent)
            {
                Int64 parentEntId;
                // Inside a linked document exported through an instance, the parent is looked up
                // by its composite id. When this method is reached from AddElementToDB, doc is
                // never linked, so the plain UniqueId branch is used.
                if (!isLinkPrototypeDocument && doc.IsLinked)
                {
                    parentEntId = FindEntityId(RevitIdUtils.GenerateGlobalUniqueId(m_RevitLinkInstance, parent));
                }
                else
                {
                    parentEntId = FindEntityId(parent.UniqueId);
                }

                if (parentEntId == 0)
                {
                    // The parent goes back through AddElementToDB, so a parent that is itself a
                    // nested child has its own parent written first, walking up the chain.
                    AddElementToDB(doc, parent, isLinkPrototypeDocument);

                    if (!isLinkPrototypeDocument && doc.IsLinked)
                    {
                        parentEntId = FindEntityId(RevitIdUtils.GenerateGlobalUniqueId(m_RevitLinkInstance, parent));
                    }
                    else
                    {
                        parentEntId = FindEntityId(parent.UniqueId);
                    }

                    // Zero after the retry means the parent could not be written, and the child is
                    // then left out.
                    if (parentEntId == 0)
                    {
                        string warnInfo = "Can't export parent to DB for element: {0}";
                        Log.WarnFormat(warnInfo, elem.Id);
                        return;
                    }
                }

                AddElementToDB(doc, elem, parentEntId, isLinkPrototypeDocument);
                GC.KeepAlive(this);
                return;
            }
        }
        private void ExportProperties(Int64 rootEntId, String typeName, List<KeyValuePair<Parameter, int>> paramAndFlagsList)
        {
            // A null or empty list returns at once without touching the definition manager.
            if (paramAndFlagsList == null || paramAndFlagsList.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }

            foreach (KeyValuePair<Parameter, int> paramAndFlags in paramAndFlagsList)
            {
                Parameter param = paramAndFlags.Key;
                int flags = paramAndFlags.Value;
                // The definition is fetched for each parameter and passed, with that parameter's
                // flags and the type name, to ExportParameterValue under rootEntId.
                var paramDef = m_paramDefManager.GetParamDef(param);

                GC.KeepAlive(this);
                ExportParameterValue(rootEntId, param, paramDef,
                    typeName, flags);
            }

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Returns true if elem's properties are already extracted.
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        private bool IsPropertiesAlreadyAdded(Element elem)
        {
            // Use UniqueId as primary key for Element.
            string elemIdStr = GetElementUniqueId(elem);
            // The id is resolved through GetElementUniqueId, so it follows that method's choice
            // between the plain and composite id.
            return IsPropertiesAlreadyAdded(elemIdStr);
        }
        private void Export_invert(Document doc)
        {
            // Wall-clock start of the whole export, kept apart from the stopwatch that times each
            // batch.
            var now = DateTime.UtcNow;
            try
            {
                using (var collector = new FilteredElementCollector(doc))
                {
                    // Iterates the elements that pass m_filter or, when it is null, the collector
                    // with no filter applied.
                    var iter = (m_filter == null) ? collector.GetElementIterator() : collector.WherePasses(m_filter).GetElementIterator();

                    //use timer to check if it's time to force gc

                    Stopwatch watch = Stopwatch.StartNew();

                    while (iter.MoveNext())
                    {
                        Element current = iter.Current;
                        try
                        {
                            // For a linked document, each element's linked-model data is also
                            // exported right after its properties.
                            bool isLink = doc.IsLinked;
                            AddElementToDB(doc, current, isLink);
                            if (isLink)
                            {
                                ExportLinkedModelData(doc, current);
                            }

                            //FEA: GC Optimization
                            if (m_counterElement % 10000 == 0)
                            {
                                // Reached whenever the counter is a multiple of 10000. This
                                // includes 0 before anything is counted, and every further element
                                // while the counter stays on that value.
                                watch.Stop();
                                var timeConsuming = watch.Elapsed;
                                var now1 = DateTime.UtcNow;
                                var consumingTime = now1 - now;
                                Log.InfoFormat("Adding {0} elements took {1}.", m_counterElement, consumingTime);
                                // The stopwatch covers only the time since its last restart. With
                                // a threshold of 60 and a batch that took 75 s, a full collection
                                // runs, is timed, and its time is added to m_manualGCTime.
                                if (timeConsuming.TotalSeconds > CalculateThreshold())
                                {
                                    watch.Restart();
                                    GC.Collect();
                                    // Waiting for finalizers lets objects released by the
                                    // collection finish finalizing before the GC timing stops.
                                    GC.WaitForPendingFinalizers();
                                    watch.Stop();

                                    m_counterManualGC += 1;
                                    var elapseTime = watch.Elapsed;
                                    // The cast drops the fraction, so 1234.9 ms counts as 1234.
                                    var elapseTimeInMilSecs = (UInt32)(elapseTime.TotalMilliseconds);
                                    m_manualGCTime += elapseTimeInMilSecs;
                                    Log.InfoFormat("Force GC({0}) for elapsed {1}s, gc took {2}ms.", m_counterManualGC, timeConsuming, elapseTimeInMilSecs);
                                }
                                // The restart happens after every check, so the next batch is
                                // timed alone and the GC time is not counted in it.
                                watch.Restart();
                            }
                        }
                        catch (Exception ex)
                        {
                            Autodesk.Revit.DB.ElementId elemId;
                            Int64 idOfElem;
                            // A null element or id is reported under InvalidElementId's numeric
                            // value instead.
                            if (current != null && current.Id != null)
                            {
                                elemId = current.Id;
                                idOfElem = RevitIdUtils.ElementIdToInt64(elemId);
                            }
                            else
                            {
                                elemId = ElementId.InvalidElementId;
                                idOfElem = RevitIdUtils.ElementIdToInt64(elemId);
                            }

                            var errMsg = string.Format("RVT2LMV::DbManager::Export_invert:internal exception occurs when export element {0}.\n\r", idOfElem) + ex;
                            // The failure is recorded and the loop moves on, so one failing
                            // element does not stop the others.
                            m_failedElementInfo.Add(errMsg);
                            continue;
                        }
                        finally
                        {
                            // The finally block disposes each element after success and after
                            // failure alike.
                            if (current != null)
                            {
                                current.Dispose();
                            }
                        }
                    }

                    iter.Dispose();

                    // Nested relationships and flags are exported only after the full pass. An
                    // exception that escapes the collector setup, or either of these calls, skips
                    // what follows it and is only logged.
                    ExportNestedFamilyRelationship(doc);

                    ExportElementsFlags();
                }
            }
            catch (Exception ex)
            {
                const string actionName = "RVT2LMV::DbManager::Export_invert";
                Log.Error(actionName, ex);
            }

            // The total time is logged even when the export ended in the outer catch.
            var timeCsuming = DateTime.UtcNow - now;
            Log.InfoFormat("Export by invert filter costs: {0} for {1} elements.", timeCsuming, m_counterElement);
            GC.KeepAlive(this);
        }        

        private void ExportLinkedModelData(Document linkDocument)
        {
            // Does nothing unless a link instance is set.
            if (m_RevitLinkInstance != null)
            {
                try
                {
                    CacheNestedFamilyRelationship(linkDocument);
                    // ElementIsElementTypeFilter() matches element types, and the inverted form
                    // matches non-types. Their OR therefore passes every element of the linked
                    // document.
                    using ( ElementIsElementTypeFilter root_filter = new ElementIsElementTypeFilter())
                    using ( ElementIsElementTypeFilter typeFilter = new ElementIsElementTypeFilter(true))
                    using ( LogicalOrFilter elFilter = new LogicalOrFilter(root_filter , typeFilter))
                    using ( FilteredElementCollector collector_filter = new FilteredElementCollector(linkDocument) )
                    using (FilteredElementIterator iter = collector_filter.WherePasses(elFilter).GetElementIterator())
                    {
                        Autodesk.Revit.DB.Element current = null;
                        while (iter.MoveNext())
                        {
                            current = iter.Current;
                            if (current == null)
                            {
                                continue;
                            }

                            // An exception from the per-element overload leaves the loop, and the
                            // outer catch logs it. Elements processed normally are disposed one by
                            // one.
                            ExportLinkedModelData(linkDocument, current);
                            current.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    const string actionName = "RVT2LMV::DbManager::ExportLinkedModelData";
                    Log.Error(actionName, ex);
                }

                GC.KeepAlive(this);
            }
        }
        String GetElementUniqueId(Element elem)
        {
            if (elem == null)
            {
                // A null element yields an empty string, not null.
                return string.Empty;
            }

            var uniqId = elem.UniqueId;
            // With a link instance set, the plain UniqueId is used unless it is already recorded;
            // otherwise the composite id is used. Without a link instance, GenerateGlobalUniqueId
            // returns the plain UniqueId too, so both paths give the same result.
            if (m_RevitLinkInstance != null &&
                !IsPropertiesAlreadyAdded(uniqId))
            {
                return uniqId;
            }

            var generateGlobalUniqueId = RevitIdUtils.GenerateGlobalUniqueId(m_RevitLinkInstance, elem);
            GC.KeepAlive(this);
            return generateGlobalUniqueId;
        }
        void SetFamNameForSpecialCase(ref string famName, Element elem)
        {
            if (elem == null)
            {
                return;
            }

            // Overwrites famName with the element's Name. A null element leaves the caller's value
            // as it was.
            famName = elem.Name;
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Exports parent-child relationship between family instances and their sub-family instances.
        /// </summary>
        private void ExportNestedFamilyRelationship(Document doc)
        {
            // Only family instances that already have an entity, looked up by plain UniqueId, get
            // links. Each sub-component that is a family instance with its own entity is
            // cross-linked to the host instance, tagged with the two names below.
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            FilteredElementIterator iter = collector.OfClass(typeof(FamilyInstance)).GetElementIterator();
            while (iter.MoveNext())
            {
                Autodesk.Revit.DB.Element current = iter.Current;
                FamilyInstance familyInstance = current as FamilyInstance;

                // create relationship between family intance and sub-family instances 
                if (familyInstance != null && FindEntityId(familyInstance.UniqueId) != 0)
                {
                    ICollection<ElementId> subcomponentIds = familyInstance.GetSubComponentIds();
                    foreach (ElementId subComponentId in subcomponentIds)
                    {
                        // The using statement disposes each sub-component handle on every pass,
                        // including the skip paths.
                        Element subComponent = doc.GetElement(subComponentId);
                        using (subComponent)
                        {
                            FamilyInstance subFamilyInstance = subComponent as FamilyInstance;
                            if (subFamilyInstance == null)
                            {
                                continue;
                            }

                            Int64 entId = FindEntityId(subFamilyInstance.UniqueId);
                            // A sub-component that has no entity is skipped without a link.
                            if (entId == 0)
                            {
                                // as wasn't exported for unknown reason
                                continue;
                            }

                            // Context |-> Instance -> Sub-Instance

                            const string tagParentName = "Host Family";
                            const string tagSubName = "Sub Family";
                            ElementId famInstanceId = familyInstance.Id;
                            AddCrossLink(doc, famInstanceId, entId, tagSubName, tagParentName);

                            continue;
                        }
                    }
                }

                // The outer element is disposed after its sub-components are handled, whether or
                // not it was a family instance.
                if (current != null)
                {
                    current.Dispose();
                }
            }

            // The iterator and collector are disposed by hand, since no using statement wraps
            // them.
            iter.Dispose();
            collector.Dispose();

            const string logInfo = "Export of nested family relationships finished.";
            Log.Info(logInfo);

            GC.KeepAlive(this);
            return;
        }
        private Int32 GetParameterFlags(Parameter parameter)
        {
            if (parameter == null)
            {
                // A null parameter has no flags.
                return 0;
            }
            try
            {
                if (!parameter.IsReadOnly)
                {
                    return 0;
                }

                // A read-only parameter gets afReadOnly (8). If reading IsReadOnly throws, a
                // warning is logged and 0 is returned.
                return afReadOnly;
            }
            catch (Exception ex)
            {
                const string msg = "Can't obtain IsReadOnly state of a parameter.";
                Log.Warn(msg, ex);
                return 0;
            }
        }
        DefinitionProxy GetParamDef(Parameter param)
        {
            // Pass-through to m_paramDefManager. The name getters below follow the same pattern,
            // keyed by parameter id and definition.
            var paramDef =  m_paramDefManager.GetParamDef(param);
            GC.KeepAlive(this);
            return paramDef;
        }

        String GetEnglishName(ElementId paramId, DefinitionProxy defProxy)
        {
            var englishName = m_paramDefManager.GetEnglishName(paramId, defProxy);
            GC.KeepAlive(this);
            return englishName;
        }
        String GetLocalizedName(ElementId paramId, DefinitionProxy defProxy)
        {
            var localizedName = m_paramDefManager.GetLocalizedName(paramId, defProxy);
            GC.KeepAlive(this);
            return localizedName;
        }

        String GetGroupName(ElementId paramId, DefinitionProxy defProxy)
        {
            var groupName = m_paramDefManager.GetGroupName(paramId, defProxy);
            GC.KeepAlive(this);
            return groupName;
        }

        /// <summary>
        /// Return TRUE is the input parameter is user-local-defined.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private Boolean IsUserLocalDefinedParameter(Parameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            // The checks run in order, and built-in parameters never count.
            if (Autodesk.Revit.DB.ParameterUtils.IsBuiltInParameter(parameter.Id))
            {
                return false;
            }

            // Only an InternalDefinition with a non-empty TypeId is tested further. Anything else
            // returns false.
            var definition = parameter.Definition as InternalDefinition;
            if (definition == null)
            {
                return false;
            }

            if (definition.GetTypeId() == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(definition.GetTypeId().TypeId))
            {
                return false;
            }

            // For example, the type id "revit.local.width" returns true, and any other non-empty
            // id returns false.
            if (definition.GetTypeId().TypeId.StartsWith(UserDefinedLocalParamTypeIdPrefix))
            {
                return true;
            }

            GC.KeepAlive(this);
            return false;
        }
        /// <summary>
        /// Calculate the actual threshold value for force GC.
        /// </summary>
        /// <returns></returns>
        int CalculateThreshold()
        {
            // Returned unchanged. Export_invert compares it against the batch time in seconds.
            var thrdValue = Config.ThresholdFor10000ElementsInSeconds;
            GC.KeepAlive(this);
            return thrdValue;
        }
        #endregion

        #region Constructors/Destructors
        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization is safe here because all release work has already run in
            // Dispose(true).
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        protected virtual void Dispose(Boolean disposing)
        {
            // With disposing false, nothing is released in this method.
            if (disposing)
            {
                ReleaseResources();
            }
        }
        /// <summary>
        /// Frees the table, then the database, then the caches through FreeUnmanagedMemory, then
        /// the stored link instances, then the definition manager. Nulled pointers make a repeated
        /// call skip the native frees.
        /// </summary>
        private void ReleaseResources()
        {
            if (this.m_pTable != null)
            {
                PropertyTable* pTable = this.m_pTable;
                Module1.DestroyPropertyTable(pTable);
                Module1.delete((void*)pTable, 96UL);
                this.m_pTable = null;
            }
            if (this.m_pDB != null)
            {
                PropertyDatabase*  pDB = this.m_pDB;
                Module1.DestroyPropertyDatabase(pDB);
                Module1.delete((void*)pDB, 8UL);
                this.m_pDB = null;
            }
            this.FreeUnmanagedMemory();
            foreach (RevitLinkInstance revitLinkInstance in this.m_linkedDocs)
            {
                // Null entries in the list are skipped.
                if (revitLinkInstance != null)
                {
                    revitLinkInstance.Dispose();
                }
            }
            IDisposable disposable = this.m_paramDefManager as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            GC.KeepAlive(this);
        }




        #endregion
    }
    /// <summary>
    /// Process-wide registry that pairs each Document with the IDbManager used for it.
    /// </summary>
    public class PropDbHospice
    {
        private static PropDbHospice m_inst = null;

        private Dictionary<Document, IDbManager> m_dbHospice;

        public void AddDbManager(Document doc, IDbManager db)
        {
            // Dictionary.Add throws ArgumentException for a document that is already registered,
            // so each document can be added only once.
            m_dbHospice.Add(doc, db);
            GC.KeepAlive(this);
        }


        public IDbManager GetDbManager(Document doc)
        {
            IDbManager db = null;
            // An unregistered document returns null instead of throwing.
            m_dbHospice.TryGetValue(doc, out db);
            GC.KeepAlive(this);
            return db;
        }


        public static PropDbHospice Instance()
        {
            // The instance is created on the first call by a plain null check, with no locking,
            // and is reused after that.
            if (m_inst == null)
            {
                m_inst = new PropDbHospice();
            }

            return m_inst;
        }

        private PropDbHospice()
        {
            m_dbHospice = new Dictionary<Document, IDbManager>();
        }
    }
    public class RevitIdUtils
    {
        delegate string IdGetterDelegate(Element e);

        static string GetUniqueId(Element e)
        {
            return e.UniqueId;
        }
        static string GetElementId(Element e)
        {
            // Formats the 64-bit id as decimal text.
            return string.Format("{0}", ElementIdToInt64(e.Id));
        }

        /// <summary>
        /// This func generates unique id for combination of RevitLinkInstance and Element while looking in linked rvt.
        /// If this func is called on host RVT, it returns Element's unique id.
        /// </summary>
        /// <param name="linkInstance"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        static string GenerateId(RevitLinkInstance linkInstance, Element element, IdGetterDelegate getId)
        {
            // A null element returns null. A null link instance returns the element's own id,
            // which is the case for host documents.
            if (element == null)
            {
                return null;
            }

            if (linkInstance == null)
            {
                return getId(element);
            }
            var id = getId(element);
            var elemId = getId(linkInstance);
            // With GetUniqueId, "L1" and "E9" give "L1/E9". With GetElementId, ids 12345 and 678
            // give "12345/678".
            string globalUniqueId = string.Format("{0}/{1}", elemId, id);

            return globalUniqueId;
        }

        public static string GenerateGlobalUniqueId(RevitLinkInstance linkInstance, Element element)
        {
            return GenerateId(linkInstance, element, GetUniqueId);
        }

        public static string GenerateGlobalElementId(RevitLinkInstance linkInstance, Element element)
        {
            return GenerateId(linkInstance, element, GetElementId);
        }

        public static long ElementIdToInt64(ElementId eId)
        {
            if (eId == null)
            {
                // A null id throws instead of returning a default.
                throw new System.ArgumentNullException("eId");
            }
            // ElementId.Value is already a 64-bit value, so no conversion is needed.
            return eId.Value;
        }

        public static Autodesk.Revit.DB.ElementId Int64ToElementId(long val)
        {
            // Inverse of ElementIdToInt64; any long value is accepted.
            return new Autodesk.Revit.DB.ElementId(val);
        }

    }
    /// <summary>
    /// A Level routine.
    /// </summary>
    public class LevelWrapper
    {
        public static readonly ILog Log = LogManager.GetLogger(typeof(LevelWrapper));


        public LevelWrapper(Level level)
        {
            m_level = level;
        }

        public ElementId AssociatedPlanViewId
        {
            get
            {
                Level level = m_level;
                // A null level yields InvalidElementId instead of throwing.
                if (level == null)
                {
                    ElementId invalidElementId = ElementId.InvalidElementId;
                    GC.KeepAlive(this);
                    return invalidElementId;
                }
                ElementId elementId = level.FindAssociatedPlanViewId();
                GC.KeepAlive(this);
                return elementId;
            }
        }

        private Level m_level;
    }
}
