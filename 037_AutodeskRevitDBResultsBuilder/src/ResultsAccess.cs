/*
 * Keeps the results packages stored in a Revit model in line with the package descriptors that
 * registered results providers supply. Each ResultsAccess instance lazily reads its document's
 * packages from extensible storage: first from DataStorage elements, then from a GUID list on
 * project information if none are found. Separately, static per-document information caches the
 * descriptors gathered from providers. Descriptors that already match a local package are linked
 * to it and hidden from the descriptor list. Static events tell subscribers when packages are
 * added, modified, deleted or change status.
 */
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.ResultsBuilder.Storage;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Revit Model Results creation entry point.
    /// </summary>
    public class ResultsAccess
    {
        /// <summary>
        /// GUID string of the schema used on project information, which holds a list of package
        /// GUIDs; it is only parsed, never built here.
        /// </summary>
        private readonly string ESProjectInformationSchemaGUID = "4FAE6FE4-671F-4819-AC11-330B36D080F2";
        /// <summary>
        /// Field name of the string array on the project information schema, one GUID string per
        /// package.
        /// </summary>
        private readonly string ESParamListOfGUIDs = "ListOfGUIDs";
        /// <summary>
        /// Field name of the single string on the data storage schema, which ReadFromES parses into
        /// a package GUID.
        /// </summary>
        private readonly string ESParamMainGUID = "MainGUID";

        /// <summary>
        /// Event will be raised when packages are deleted.
        /// </summary>
        public static event EventHandler<PackagesDeletedEventArgs> PackagesDeleted;

        /// <summary>
        /// Event will be raised when packages are added.
        /// </summary>
        public static event EventHandler<PackagesAddedEventArgs> PackagesAdded;

        /// <summary>
        /// Event will be raised when packages are modified.
        /// </summary>
        public static event EventHandler<PackagesModifiedEventArgs> PackagesModified;

        /// <summary>
        /// Event will be raised when packages status is changed.
        /// </summary>
        public static event EventHandler<PackagesStatusChangedEventArgs> PackagesStatusChanged;


        /// <summary>
        /// Revit document
        /// </summary>
        internal Document doc;

        /// <summary>
        /// Static, so every ResultsAccess instance for the same document shares one descriptor
        /// cache, keyed by document unique id.
        /// </summary>
        internal static ResultsPackageDocumentsInformation documentsInformation = new ResultsPackageDocumentsInformation();

        /// <summary>
        /// Static lock shared by all instances; the ResultsDescriptors getter holds it while it
        /// loads packages and gathers descriptors.
        /// </summary>
        internal static object locker = new object();

        /// <summary>
        /// Get document unique id.
        /// </summary>
        /// <param name="document">Document object.</param>
        /// <returns></returns>
        public static String GetDocumentUniqueId(Document document)
        {
            // Delegates to RevitDocumentsManager; this id is the key under which per-document
            // descriptor information is stored and removed.
            return RevitDocumentsManager.GetDocumentGuidAsString(document);
        }

        /// <summary>
        /// Get document unique id
        /// </summary>
        /// <param name="closingId">Document Id.</param>
        /// <returns>Returns the opened document's Id.</returns>
        public static String GetDocumentUniqueId(int closingId)
        {
            // Overload that resolves the unique id from an integer document id instead of a
            // Document object.
            return RevitDocumentsManager.GetDocumentGuidAsString(closingId);
        }

        /// <summary>
        /// Get document by unique id.
        /// </summary>
        /// <param name="uniqueId">Document guid.</param>
        /// <returns></returns>
        public static Document GetDocument(String uniqueId)
        {
            // Reverse lookup of GetDocumentUniqueId, also delegated to RevitDocumentsManager.
            return RevitDocumentsManager.GetDocument(uniqueId);
        }

        /// <summary>
        /// Accessor over the static cache; all the static descriptor methods below go through it.
        /// </summary>
        internal static ResultsPackageDocumentsInformation ResultsPackageDocumentsInformation { get { return documentsInformation; } }


        /// <summary>
        /// Serialises VerifyDescriptorStatus and SetDescriptorsUnknownStatus, so a status reset
        /// cannot interleave with a verification pass.
        /// </summary>
        private static object VerifyDescriptorStatusLocker = new object();

        /// <summary>
        /// Tears down all descriptor state for a closing document. Every registered provider is
        /// told to break its asynchronous work. A provider that has descriptors for the document
        /// receives them, and the others get only the document id. A failing provider does not stop
        /// the rest, and the cleanup still runs. The last exception caught is rethrown only after
        /// the cleanup. When the document has no cached information, nothing happens.
        /// </summary>
        internal static void OnCloseDocument(string documentUniqueId)
        {
            Exception commonException = null;
            // Groups cached descriptors by provider so each provider gets only its own descriptors
            // in the break call.
            Dictionary<IResultsProvider, List<ResultsPackageDescriptor>> providerToDescriptors = new Dictionary<IResultsProvider, List<ResultsPackageDescriptor>>();
            ResultsPackageDocumentInformation docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(documentUniqueId);
            if (docInfo != null)
            {
                foreach (var d in docInfo.Descriptors)
                {
                    // Descriptors with no provider are left out of the grouping, so they reach no
                    // provider call.
                    if (d.Provider != null)
                    {
                        if (!providerToDescriptors.ContainsKey(d.Provider))
                            providerToDescriptors.Add(d.Provider, new List<ResultsPackageDescriptor>());

                        providerToDescriptors[d.Provider].Add(d);
                    }
                }

                // Iterates the registered providers rather than the grouped ones, so providers
                // without descriptors for this document are still told to break.
                foreach (var provider in ResultsProvidersManager.Providers)
                {
                    try
                    {
                        if (providerToDescriptors.ContainsKey(provider))
                        {
                            //calculation is breaking
                            provider.Action(ProviderAction.BreakAsyncAll, new ProviderActionArguments
                            {
                                DocumentUniqueId = documentUniqueId,
                                Descriptors = providerToDescriptors[provider]
                            });
                        }
                        else
                        {
                            provider.Action(ProviderAction.BreakAsyncAll, new ProviderActionArguments
                            {
                                DocumentUniqueId = documentUniqueId,
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Overwritten on each failure, so with several failing providers only the
                        // last exception survives to be rethrown.
                        commonException = ex;
                    }
                }

                // The cleanup order is remote descriptors, then cached document information, then
                // document registration; it runs before the rethrow so a provider failure cannot
                // leave stale state behind.
                RemoteResultsAccess.RemoveDescriptors(documentUniqueId);
                ResultsPackageDocumentsInformation.RemoveDocumentInformation(documentUniqueId);
                RevitDocumentsManager.UnRegisterDocument(documentUniqueId);

                if (commonException != null)
                    throw commonException;
            }
        }

        /// <summary>
        /// Returns the active-provider descriptors for a document, minus those already matching a
        /// local package. Providers are asked first, so the cache is filled on first use. Statuses
        /// marked unknown are refreshed before the copy is taken.
        /// </summary>
        internal static ReadOnlyCollection<ResultsPackageDescriptor> GetDescriptors(Document document, ICollection<ResultsPackage> filterLocalPackages = null)
        {
            AskProviders(document);

            List<ResultsPackageDescriptor> descriptors = new List<ResultsPackageDescriptor>();

            ResultsPackageDocumentInformation docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
            if (docInfo != null)
            {
                // Set by SetDescriptorsUnknownStatus; triggers one synchronous status refresh
                // before the descriptors are copied.
                if (docInfo.IsUnknownStatus)
                {
                    VerifyDescriptorStatus(document);
                }
                // A copy is filtered, so removing inactive-provider entries leaves the cached list
                // untouched.
                descriptors = new List<ResultsPackageDescriptor>(docInfo.Descriptors);
                descriptors.RemoveAll(d => d.Provider.Status != ProviderStatus.Active);
            }

            // With no local packages given, no descriptor is hidden and no package is linked.
            if (filterLocalPackages != null)
            {
                descriptors = FilterDescriptors(document, descriptors, filterLocalPackages);
            }

            return new ReadOnlyCollection<ResultsPackageDescriptor>(descriptors);
        }


        /// <summary>
        /// Removes each descriptor whose PackageGuid equals a local package's GUID. As a side
        /// effect, it links that package to the descriptor and records the descriptor in the
        /// document's FilteredDescriptors. Example: descriptors with GUIDs A and B and one local
        /// package B give [A]; package B then references descriptor B, and B is added once to
        /// FilteredDescriptors. A null descriptor collection returns null.
        /// </summary>
        internal static List<ResultsPackageDescriptor> FilterDescriptors(Document document, ICollection<ResultsPackageDescriptor> descriptors, ICollection<ResultsPackage> filterLocalPackages = null)
        {
            if (descriptors == null)
                return null;

            ResultsPackageDocumentInformation docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(document);

            List<ResultsPackageDescriptor> descList = new List<ResultsPackageDescriptor>(descriptors);

            if (filterLocalPackages != null)
            {
                // The predicate removes a descriptor when any local package claims it; the
                // lambda's side effects run for the first matching package only.
                descList.RemoveAll(desc => filterLocalPackages.FirstOrDefault(package =>
                {
                    if (package.GUID == desc.PackageGuid)
                    {
                        package.ProviderDescriptorReference = desc;
                        if (docInfo != null)
                        {
                            // Compares by PackageGuid, so calling again for the same package does
                            // not add a second entry.
                            if (docInfo.FilteredDescriptors.Find(fdesc => fdesc.PackageGuid == desc.PackageGuid) == null)
                                docInfo.FilteredDescriptors.Add(desc);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }) != null);
            }

            return descList;
        }

        /// <summary>
        /// Re-links every local package to the descriptor with its GUID. A package with no matching
        /// descriptor gets null, which clears any earlier link. Does nothing if either collection
        /// is null.
        /// </summary>
        internal static void AssignDescriptors(ICollection<ResultsPackage> localPackages, ICollection<ResultsPackageDescriptor> descriptors)
        {
            if (descriptors == null || localPackages == null)
                return;

            foreach (var package in localPackages)
            {
                package.ProviderDescriptorReference = descriptors.FirstOrDefault(desc => package.GUID == desc.PackageGuid);
            }
        }

        /// <summary>
        /// Refreshes result statuses once after they were marked unknown, under the shared status
        /// lock.
        /// </summary>
        internal static void VerifyDescriptorStatus(Document document)
        {
            lock (VerifyDescriptorStatusLocker)
            {
                var docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
                if (docInfo != null && docInfo.IsUnknownStatus)
                {
                    // The flag is cleared before the provider calls, so a repeated or failing
                    // verification does not loop back into another refresh.
                    docInfo.IsUnknownStatus = false;

                    // Descriptors are grouped by provider so each provider receives one update
                    // call with all of its descriptors.
                    var providerDescGroups = docInfo.Descriptors.GroupBy(rpd => rpd.Provider);

                    // call provider update ResultsStatus for invalid descriptors
                    foreach (var group in providerDescGroups)
                    {
                        foreach (var descriptor in group)
                        {
                            // One unknown descriptor is enough to send the provider's whole group
                            // for a synchronous status update; the break then stops the same
                            // provider from being updated again.
                            if (descriptor.ResultsStatus == ResultsStatus.Unknown)
                            {
                                List<ResultsPackageDescriptor> descriptors = new List<ResultsPackageDescriptor>(group);
                                group.Key.Update(UpdateType.ResultsStatus, document, descriptors, ControlType.Sync);
                                // Publishes the updated group to the remote results layer after
                                // the provider has changed it.
                                RemoteResultsAccess.DescriptorsChanged(document, descriptors);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks every cached descriptor of the document as Unknown and sets the document flag, so
        /// the next GetDescriptors call runs VerifyDescriptorStatus. Documents without cached
        /// information are ignored.
        /// </summary>
        internal static void SetDescriptorsUnknownStatus(Document document)
        {
            lock (VerifyDescriptorStatusLocker)
            {
                var docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
                if (docInfo != null)
                {
                    docInfo.IsUnknownStatus = true;
                    foreach (var descriptor in docInfo.Descriptors)
                    {
                        descriptor.ResultsStatus = ResultsStatus.Unknown;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the descriptor cache by asking each provider not yet asked for this document. The
        /// call is wrapped in BeginSequence/EndSequence events, and each synchronous get is wrapped
        /// in BeginGet/EndGet.
        /// </summary>
        internal static void AskProviders(Document document)
        {
            var docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
            // The first call for a document creates and registers its cache entry under the
            // document unique id, so later lookups and OnCloseDocument find it.
            if (docInfo == null)
            {
                docInfo = new ResultsPackageDocumentInformation();
                ResultsPackageDocumentsInformation.Add(GetDocumentUniqueId(document), docInfo);
            }

            Exception commonException = null;
            ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.BeginSequence, ControlType.Sync, new List<IResultsProvider>(ResultsProvidersManager.Providers)));
            foreach (var provider in ResultsProvidersManager.Providers)
            {
                // Each provider is asked at most once per document, tracked by provider GUID.
                // Inaccessible providers are skipped and not recorded, so they are asked again
                // once accessible.
                if (!docInfo.AskedProviders.Contains(provider.GUID) && provider.Status != ProviderStatus.Inaccessible)
                {
                    // The GUID is recorded before the call, so a provider whose get throws is not
                    // retried on later calls.
                    docInfo.AskedProviders.Add(provider.GUID);
                    ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.BeginGet, ControlType.Sync, new List<IResultsProvider> { provider }));
                    try
                    {
                        // Only the synchronous get's result is added to the cache; the
                        // asynchronous get below is started but its return value is not used.
                        RemoteResultsAccess.AddDescriptors(document, provider.Get(RemoteResults.GetType.All, document, ControlType.Sync));
                    }
                    catch (Exception ex)
                    {
                        // Failures are held so the remaining providers are still asked and the
                        // EndSequence event is still raised; only the last one is rethrown.
                        commonException = ex;
                    }
                    ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.EndGet, ControlType.Sync, new List<IResultsProvider> { provider }));

                    ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.BeginGet, ControlType.Async, new List<IResultsProvider> { provider }));
                    try
                    {
                        provider.Get(RemoteResults.GetType.All, document, ControlType.Async);
                    }
                    catch (Exception ex)
                    {
                        commonException = ex;
                    }
                }
            }
            ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.EndSequence, ControlType.Sync, new List<IResultsProvider>(ResultsProvidersManager.Providers)));
            
            if (commonException != null)
                throw commonException;
        }

        /// <summary>
        /// Returns a fresh list copied from the cache, optionally asking providers first. With
        /// filtered set, descriptors hidden by FilterDescriptors are appended, so callers can link
        /// packages to them too. Unknown documents give an empty list.
        /// </summary>
        internal static List<ResultsPackageDescriptor> GetDescriptorsList(Document document, bool askProviders = true, bool filtered = false)
        {
            if (askProviders)
                AskProviders(document);

            var docInfo = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
            if (docInfo != null)
            {
                var descs = new List<ResultsPackageDescriptor>(docInfo.Descriptors);
                if (filtered)
                    descs.AddRange(docInfo.FilteredDescriptors);
                return descs;
            }

            return new List<ResultsPackageDescriptor>();
        }

        /// <summary>
        /// Returns null when CreateResultsPackage returns null, which here happens only for a null
        /// descriptor; otherwise it wraps the package the descriptor now holds.
        /// </summary>
        internal ResultsPackageBuilder CreateResultsPackageBuilder(ResultsPackageDescriptor descriptor, CreationMode creationMode)
        {
            if (CreateResultsPackage(descriptor) != null)
                return new ResultsPackageBuilder(descriptor.ResultsPackage, creationMode);

            return null;
        }

        /// <summary>
        /// Creates results package from the descriptor provided by a results provider.
        /// </summary>
        /// <param name="descriptor">The descriptor of the result package.</param>
        /// <returns>Results package instance.</returns>
        public ResultsPackage CreateResultsPackage(ResultsPackageDescriptor descriptor)
        {
            if (descriptor == null)
                return null;

            if (descriptor.ResultsPackage != null)
            {
                // A package cached from a closed document is dropped and rebuilt against this
                // instance.
                if (descriptor.ResultsPackage.resultsAccess.Document.IsValidObject)
                    return descriptor.ResultsPackage;

                descriptor.ResultsPackage = null;
            }

            ResultsPackage package = new ResultsPackage(this, descriptor.PackageName, descriptor.PackageGuid, descriptor.UnitsSystem, descriptor.ResultsPackageTypes, "");
            package.AttachProvider(descriptor);
            // Only static provider descriptors are loaded here; a descriptor already in the Loaded
            // state is not loaded a second time.
            if (descriptor.Type == ResultsPackageProviderType.Static && descriptor.State != ResultsPackageState.Loaded)
            {
                Exception loadException = null;
                ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.BeginLoad, ControlType.Sync, new List<IResultsProvider> { descriptor.Provider }));
                // State moves New/other to Loading to Loaded; on failure it ends as New so a later
                // call retries the load.
                descriptor.State = ResultsPackageState.Loading;
                try
                {
                    package.ProviderDescriptor.Provider.Load(new List<ResultsPackage> { package }, Document, ControlType.Sync);
                    package.FilterRemovedElements();
                    package.CalculateResultsUnits();
                }
                catch (Exception ex)
                {
                    loadException = ex;
                }
                // Loaded is set and EndLoad is raised even when the load threw, so
                // BeginLoad/EndLoad always come in pairs.
                descriptor.State = ResultsPackageState.Loaded;
                ResultsProvidersEventsManager.RaiseResultsProviderEvent(new ResultsProviderEventArgs(ResultsProviderEventType.EndLoad, ControlType.Sync, new List<IResultsProvider> { descriptor.Provider }));

                if (loadException != null)
                {
                    // Resets to New before rethrowing so the failed load is not mistaken for a
                    // completed one.
                    descriptor.State = ResultsPackageState.New;
                    throw loadException;
                }
            }

            return package;
        }

        /// <summary>
        /// Lazy-load state of this instance's package list; the public members call ReadFromES
        /// while it is NotLoaded.
        /// </summary>
        private enum State
        {
            Unknown,
            NotLoaded,
            Loaded,
            Modified
        }

        /// <summary>
        /// In-memory packages of this document; ReadFromES replaces its contents with packages read
        /// from storage, and create and delete calls change it.
        /// </summary>
        internal List<ResultsPackage> packages = new List<ResultsPackage>();
        private State state;

        /// <summary>
        /// Starts in NotLoaded, so nothing is read from the model until a package or descriptor is
        /// first requested. It starts the provider service updater on every construction.
        /// </summary>
        internal ResultsAccess(Document doc)
        {
            this.state = State.NotLoaded;
            this.doc = doc;
            ResultsProviderService.ExecuteStartUpdater();
        }

        /// <summary>
        /// Raises PackagesStatusChanged with this instance as sender and its document in the
        /// arguments; with no subscribers, nothing happens.
        /// </summary>
        internal void FirePackagesStatusChanged(IList<System.Guid> guids)
        {
            if (PackagesStatusChanged != null)
                PackagesStatusChanged(this, new PackagesStatusChangedEventArgs(guids, doc));
        }

        /// <summary>
        /// Registers a stored package by GUID and the element that holds it, without checking for a
        /// duplicate GUID.
        /// </summary>
        internal ResultsPackage AddAnalysis(System.Guid guid, ElementId dataStorageId)
        {
            ResultsPackage package = new ResultsPackage(this, guid, dataStorageId);
            packages.Add(package);
            return package;
        }

        /// <summary>
        /// It is supposed to be called once when accessing any data of the won ResultsAccess instance
        /// </summary>
        internal void ReadFromES()
        {
            packages.RemoveAll(package => !package.IsProviderPackage);
            packages.Clear();

            // Builds or looks up the data storage schema so that elements carrying it can be
            // collected.
            Schema dataStorageSchema = this.BuildDataStorageSchema();
            ExtensibleStorageFilter dataStorageFilter = new ExtensibleStorageFilter(dataStorageSchema.GUID);

            FilteredElementCollector dataStorageColector = new FilteredElementCollector(doc).WherePasses(dataStorageFilter);
            foreach (Element dataStorageElem in dataStorageColector)
            {
                Entity dataStorageEntity = dataStorageElem.GetEntity(dataStorageSchema);
                if (dataStorageEntity.IsValid())
                {
                    string value = dataStorageEntity.Get<string>(ESParamMainGUID);
                    // Throws FormatException if the stored string is not a valid GUID, which
                    // aborts the whole read.
                    Guid packageGuid = new Guid(value);
                    AddAnalysis(packageGuid, dataStorageElem.Id);
                    state = State.Loaded;
                }
            }

            // The fallback runs only when no valid data storage entity was found; when one is
            // found, project information is never read.
            if (state != State.Loaded)
            {
                //if there are not data storages, we are trying to read project information
                state = State.Loaded;

                ProjectInfo prjInfo = doc.ProjectInformation;
                if (prjInfo != null)
                {
                    Schema schema = this.BuildProjectInformationSchema();
                    Entity entity = prjInfo.GetEntity(schema);
                    if (entity.IsValid())
                    {
                        IList<string> guidList = entity.Get<IList<string>>(ESParamListOfGUIDs);
                        foreach (var guidItem in guidList)
                        {
                            // All packages from this list share the project information element id
                            // as their storage element.
                            AddAnalysis(new System.Guid(guidItem), prjInfo.Id);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the registered schema if one exists; otherwise it builds it unversioned, with
        /// the common vendor and application ids and the GUID string array field.
        /// </summary>
        private Schema BuildProjectInformationSchema()
        {
            Guid schemaGuid = new Guid(ESProjectInformationSchemaGUID);
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, StorageVersionType.NoVersion);
                schemaBuilder.SetSchemaName("ResultsAccess");
                schemaBuilder.AddArrayField(ESParamListOfGUIDs, typeof(string));
                schema = schemaBuilder.Finish();
            }
            return schema;
        }


        /// <summary>
        /// GUID string of the data storage schema; CreateDataStorage and ReadFromES both go through
        /// BuildDataStorageSchema with it.
        /// </summary>
        internal static string ESDataStorageSchemaGUID = "240438FA-55B3-42BC-AD03-128AAC6FCE5C";
        /// <summary>
        /// Same lookup-or-build pattern as the project information schema, but with one string
        /// field for a package GUID.
        /// </summary>
        private Schema BuildDataStorageSchema()
        {
            Guid schemaGuid = new Guid(ESDataStorageSchemaGUID);
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, StorageVersionType.NoVersion);
                schemaBuilder.SetSchemaName("ResultsAccessDataStorage");
                schemaBuilder.AddSimpleField(ESParamMainGUID, typeof(string));
                schema = schemaBuilder.Finish();
            }
            return schema;
        }

        /// <summary>
        /// Application id and vendor id are stamped on every schema built through
        /// CommonSchemaBuilderInitialization.
        /// </summary>
        private const string ESApplicationGUID = "7EA55299-97FD-4AC4-9631-BEE440AAB8AC";
        /// <summary>
        /// Highest version ParseExtensibleStorageVersion accepts and the number written for every
        /// versioned type except Version15.
        /// </summary>
        internal const int ExtensibleStorageVersion = 18;
        private const string VersionPrefix = "v. ";
        private const string VendorId = "JALRANIX";

        /// <summary>
        /// Values are NoVersion 0, LatestVersion 1, Version15 2 and V011 3; V007 is another name
        /// for LatestVersion, so both write the same version.
        /// </summary>
        internal enum StorageVersionType
        {
            NoVersion,
            LatestVersion,
            Version15,
            V007 = LatestVersion,
            V011 = 3,
        }

        /// <summary>
        /// Sets the vendor and application ids on a schema builder. For versioned types it writes
        /// "v. " plus a number into the schema documentation: Version15 gives "v. 15", and
        /// LatestVersion, V007 or V011 give "v. 18". NoVersion writes no documentation.
        /// </summary>
        internal static void CommonSchemaBuilderInitialization(SchemaBuilder builder, StorageVersionType storageVersionType)
        {
            builder.SetVendorId(VendorId);
            if (storageVersionType != StorageVersionType.NoVersion)
            {
                if (storageVersionType == StorageVersionType.Version15)
                {
                    builder.SetDocumentation(VersionPrefix + 15.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.SetDocumentation(VersionPrefix + ExtensibleStorageVersion.ToString(CultureInfo.InvariantCulture));
                }
            }
            builder.SetApplicationGUID(new Guid(ESApplicationGUID));
        }

        /// <summary>
        /// Reads the version back from a schema's documentation, defaulting to 1. Example: "v. 18"
        /// loses its leading 'v', '.' and space characters (TrimStart trims any of those
        /// characters, not the prefix as a whole) and parses to 18. "v. 25", "v. 0" or text that is
        /// not a number stays 1, because only values from 1 to 18 are accepted.
        /// </summary>
        internal static int ParseExtensibleStorageVersion(Schema schema)
        {
            int version = 1;
            string doc = schema.Documentation;
            if (doc.Contains(VersionPrefix))
            {
                doc = doc.TrimStart(VersionPrefix.ToArray());
                int parsedVersion = 0;
                if (int.TryParse(doc, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedVersion)
                    && parsedVersion > 0
                    && parsedVersion <= ResultsAccess.ExtensibleStorageVersion)
                {
                    version = parsedVersion;
                }
            }
            return version;
        }

        /// <summary>
        /// Creates a DataStorage element in this document carrying the data storage entity. The
        /// given schema's GUID is written as a string, and ReadFromES later parses it back as a
        /// package GUID.
        /// </summary>
        internal DataStorage CreateDataStorage(Schema schema)
        {
            DataStorage storage = DataStorage.Create(doc);
            Entity entity = new Entity(BuildDataStorageSchema());
            entity.Set<string>(ESParamMainGUID, schema.GUID.ToString());
            storage.SetEntity(entity);
            return storage;
        }

        /// <summary>
        /// Raises PackagesAdded for the given GUIDs with this instance's document; with no
        /// subscribers, nothing happens.
        /// </summary>
        internal void RaisePackagesAdded(List<Guid> guids)
        {
            if (PackagesAdded != null)
                PackagesAdded(this, new PackagesAddedEventArgs(guids, doc));
        }

        /// <summary>
        /// Raises PackagesModified for the given GUIDs with this instance's document; with no
        /// subscribers, nothing happens.
        /// </summary>
        internal void RaisePackagesModified(List<Guid> guids)
        {
            if (PackagesModified != null)
                PackagesModified(this, new PackagesModifiedEventArgs(guids, doc));
        }

        /// <summary>
        /// Creates ResultsPackageBuilder instance.
        /// </summary>
        /// <param name="value"> the guid of the package</param>
        /// <param name="name">the name of package</param>
        /// <param name="unitSystem">the unit system of package</param>
        /// <returns>ResultsPackageBuilder instance.</returns>
        [Obsolete("Use CreateResultsPackage with extended parameter list")]
        public ResultsPackageBuilder CreateResultsPackage(System.Guid value, string name, UnitsSystem unitSystem)
        {
            // Forwards with ResultsPackageTypes.All and, through the next overload, an empty
            // password.
            return CreateResultsPackage(value, name, unitSystem, ResultsPackageTypes.All);
        }

        /// <summary>
        /// Creates ResultsPackageBuilder instance.
        /// </summary>
        /// <param name="value"> the guid of the package</param>
        /// <param name="name">the name of package</param>
        /// <param name="unitSystem">the unit system of package</param>
        /// <param name="types">the type of results</param>
        /// <param name="password">the password of package protection</param>
        /// <returns>ResultsPackageBuilder instance.</returns>
        public ResultsPackageBuilder CreateResultsPackage(System.Guid value, string name, UnitsSystem unitSystem, ResultsPackageTypes types, string password)
        {
            if (state == State.NotLoaded)
            {
                ReadFromES();
            }
            // Only GUIDs are compared; two packages may still share a name.
            if (packages.FindLastIndex((ResultsPackage a) => { return a.GUID == value; }) >= 0)
                throw new ArgumentException("Package guid already exists.");

            ResultsPackage package = new ResultsPackage(this, name, value, unitSystem, types, password);
            packages.Add(package);

            // The builder is in create mode; the package is only in the in-memory list at this
            // point.
            return new ResultsPackageBuilder(package, CreationMode.modeCreate);
        }

        /// <summary>
        /// Creates ResultsPackageBuilder instance.
        /// </summary>
        /// <param name="value"> the guid of the package</param>
        /// <param name="name">the name of package</param>
        /// <param name="unitSystem">the unit system of package</param>
        /// <param name="types">the type of results</param>
        /// <returns>ResultsPackageBuilder instance.</returns>
        public ResultsPackageBuilder CreateResultsPackage(System.Guid value, string name, UnitsSystem unitSystem, ResultsPackageTypes types)
        {
            // Empty password means the package has no password, so UpdateResultsPackage will
            // accept any password for it.
            return CreateResultsPackage(value, name, unitSystem, types, "");
        }

        /// <summary>
        /// Creates new builder instance of result package.
        /// </summary>
        /// <param name="value">The Guid of result package.</param>
        /// <returns>Results package instance.</returns>
        [Obsolete("Use UpdateResultsPackage(Guid value, string password) instead.")]
        public ResultsPackageBuilder UpdateResultsPackage(System.Guid value)
        {
            // Forwards with an empty password, which succeeds only for packages stored without a
            // password.
            return UpdateResultsPackage(value, "");
        }

        /// <summary>
        /// Creates new builder instance of result package.
        /// </summary>
        /// <param name="value">The Guid of result package.</param>
        /// <param name="password">The password of result package. If no password, use empty string.</param>
        /// <returns>Results package instance.</returns>
        public ResultsPackageBuilder UpdateResultsPackage(System.Guid value, string password)
        {
            if (state == State.NotLoaded)
            {
                ReadFromES();
            }
            // Returns the first package with this GUID; the lookup methods below return the last.
            var package = packages.Where(a => a.GUID == value).FirstOrDefault();
            if (package == null)
            {
                throw new ArgumentException("Package of specified guid doesn't exist.");
            }
            if (!string.IsNullOrEmpty(package.Password) && package.Password != password)
            {
                throw new ArgumentException("Invalid password.");
            }
            return new ResultsPackageBuilder(package, CreationMode.modeUpdate);
        }

        /// <summary>
        /// Provides the list of built results packages stored in the model.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ReadOnlyCollection<ResultsPackage> ResultsPackages
        {
            // Loads stored packages if needed, then asks providers and re-links every package to
            // its descriptor. Hidden descriptors are included so linked packages keep their link.
            // The returned wrapper is over the live list, so later additions and deletions show
            // through.
            get
            {
                if (state == State.NotLoaded)
                {
                    ReadFromES();
                }

                AssignDescriptors(packages, GetDescriptorsList(doc, filtered: true));

                return new ReadOnlyCollection<ResultsPackage>(packages);
            }
        }

        /// <summary>
        /// Gets the list of result package descriptors provided by result providers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ReadOnlyCollection<ResultsPackageDescriptor> ResultsDescriptors
        {
            get
            {
                // Uses the static lock shared by all instances, so concurrent descriptor reads
                // across documents run one at a time.
                lock (locker)
                {
                    if (state == State.NotLoaded)
                    {
                        ReadFromES();
                    }

                    // Passes the local packages as the filter, so descriptors already built into a
                    // package are left out and those packages get linked to them.
                    return new ReadOnlyCollection<ResultsPackageDescriptor>(GetDescriptors(doc, packages));
                }
            }
        }


        /// <summary>
        /// Gets the builder of the package by the name of the results.
        /// </summary>
        /// <param name="name">The name of the result package.</param>
        /// <returns>The results package.</returns>
        public ResultsPackage GetResultsPackage(String name)
        {
            if (state == State.NotLoaded)
            {
                ReadFromES();
            }
            return packages.FindLast((ResultsPackage a) => { return a.Name == name; });
        }

        /// <summary>
        /// Gets the builder of the package by the guid of the results.
        /// </summary>
        /// <param name="value">The Guid of the result package.</param>
        /// <returns>The results package.</returns>
        public ResultsPackage GetResultsPackage(System.Guid value)
        {
            if (state == State.NotLoaded)
            {
                ReadFromES();
            }
            return packages.FindLast((ResultsPackage a) => { return a.GUID == value; });
        }

        /// <summary>
        /// Creates instance of ResultsAccess connected to the particular Revit model
        /// </summary>
        /// <param name="doc">The model used to create ResultsAccess instance</param>
        /// <returns>ResultsAccess instance connected to the particular Revit model</returns>
        public static ResultsAccess CreateResultsAccess(Document doc)
        {
            return new ResultsAccess(doc);
        }

        /// <summary>
        /// Deletes a results package from the Revit model.
        /// </summary>
        /// <param name="name">Results package name.</param>
        [Obsolete("Use DeleteResultsPackage(Guid value) instead.")]
        public void DeleteResultsPackage(String name)
        {
            if (state == State.NotLoaded)
            {
                ReadFromES();
            }
            state = State.Modified;
            int index = packages.FindLastIndex((ResultsPackage a) => { return a.Name == name; });
            if (index >= 0)
            {
                List<System.Guid> guids = new List<System.Guid>();
                guids.Add(packages[index].GUID);
                // A package built from a provider descriptor resets that descriptor to New and
                // reattaches it. This change is published, so the descriptor can be listed and
                // loaded again.
                if (packages[index].ProviderDescriptorReference != null)
                {
                    packages[index].ProviderDescriptorReference.State = ResultsPackageState.New;
                    packages[index].SetDescriptor(packages[index].ProviderDescriptorReference);
                    RemoteResultsAccess.DescriptorsChanged(Document, new List<ResultsPackageDescriptor> { packages[index].ProviderDescriptorReference });
                }

                // Only packages not backed by a provider have stored data to remove from
                // extensible storage.
                if (!packages[index].IsProviderPackage)
                    packages[index].RemoveFromES();

                packages.RemoveAt(index);
                // The event carries the deleted GUID and fires only after the package has left the
                // list.
                if (PackagesDeleted != null)
                    PackagesDeleted(this, new PackagesDeletedEventArgs(guids, doc));
            }
            else
            {
                if (!RemoteResultsAccess.RemoveDescriptor(name))
                {
                    throw new ArgumentException("Results packege of specified name doesn't exist.");
                }
            }
        }

        /// <summary>
        /// Deletes a results package from the Revit model.
        /// </summary>
        /// <param name="value">The Guid of result package.</param>
        public void DeleteResultsPackage(System.Guid value)
        {
            if (state == State.NotLoaded)
            {
                ReadFromES();
            }
            state = State.Modified;
            int index = packages.FindLastIndex((ResultsPackage a) => { return a.GUID == value; });
            if (index >= 0)
            {
                List<System.Guid> guids = new List<System.Guid>();
                guids.Add(packages[index].GUID);

                if (!packages[index].IsProviderPackage)
                    packages[index].RemoveFromES();

                if (packages[index].ProviderDescriptorReference != null)
                {
                    packages[index].ProviderDescriptorReference.State = ResultsPackageState.New;
                    packages[index].SetDescriptor(packages[index].ProviderDescriptorReference);
                    RemoteResultsAccess.DescriptorsChanged(Document, new List<ResultsPackageDescriptor> { packages[index].ProviderDescriptorReference });
                }

                packages.RemoveAt(index);
                if (PackagesDeleted != null)
                    PackagesDeleted(this, new PackagesDeletedEventArgs(guids, doc));
            }
            else
            {
                if(!RemoteResultsAccess.RemoveDescriptor(value))
                {
                    throw new ArgumentException("Results packege of specified name doesn't exist.");
                }
            }
        }


        /// <summary>
        /// Gets the document.
        /// </summary>
        public Document Document
        {
            // The document given at construction; packages use it to check that their owner is
            // still valid.
            get { return this.doc; }
        }
    }
}
