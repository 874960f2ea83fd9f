/*
 * Connects a Revit add-in to application document events so that each project document that is
 * opened, created or closed gets its stored configuration and project data refreshed and the
 * shared DynUpdater registered with category-based triggers. OnStartup creates the one static
 * updater and subscribes the handlers. The open and create handlers go through
 * RegisterEventsForDocument, which registers the updater for the document and has registerAll
 * rebuild its triggers. ItGlobals.IsUpdaterActive is cleared while syncing with central or
 * reloading latest and set again afterwards. The static per-document dictionaries are emptied for
 * a document when it closes.
 */
using RalraNia;
using Autodesk.Precast.UI.Ribbon;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.License;
using Jalranix.ZALRERIO.ProjectData;

namespace Jalranix.ZALRERIO.Core;

[global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
public class RegisterUpdater : ItRegisterUpdaterBase
{
    const string strNewLine = "\r\n";
    private const string _lclProjInfoCreate = "projInfoCreate";
    private const string _lclProjInfoEdit = "projInfoEdit";
    private const string _lclProjInfoLanguage = "projInfoLanguage";

    /// <summary>
    /// Family symbol ids per document, filled by addFamilySymbolToFilter and read by
    /// getSymbolFilter. RvtComparer.DocumentEqualityComparer decides when two Document objects
    /// count as the same key.
    /// </summary>
    public static Dictionary<Document, List<ElementId>> symbolIDs = new Dictionary<Document, List<ElementId>>(RvtComparer.DocumentEqualityComparer);

    public static Dictionary<Document, List<ElementId>> paramIDs = new Dictionary<Document, List<ElementId>>(RvtComparer.DocumentEqualityComparer);
    /// <summary>
    /// Created in OnStartup. OnDocumentChanged and registerAll return early while it is null, but
    /// the closing and registration paths call it directly.
    /// </summary>
    public static DynUpdater updater;

    //
    // Revit Updater 1
    //

    [global::System.Reflection.Obfuscation(Exclude = true)]
    public Result OnStartup(UIControlledApplication application)
    {
        ItFailures.registerFailures();

        // Ties the updater to this add-in's id; UpdaterRegistry then addresses it through
        // GetUpdaterId.
        updater = new DynUpdater(application.ActiveAddInId);
        application.ControlledApplication.DocumentOpened += OnDocumentOpened;
        application.ControlledApplication.DocumentCreated += OnDocumentCreated;
        application.ControlledApplication.DocumentClosing += OnDocumentClosing;
        application.ControlledApplication.DocumentChanged += OnDocumentChanged;
        application.ControlledApplication.DocumentSynchronizingWithCentral += OnDocumentSynchronizingWithCentral;
        application.ControlledApplication.DocumentSynchronizedWithCentral += OnDocumentSynchronizedWithCentral;
        application.ControlledApplication.DocumentReloadingLatest += OnDocumentReloadingLatest;
        application.ControlledApplication.DocumentReloadedLatest += OnDocumentReloadedLatest;

        // Stores this instance in the base class so static code, such as
        // RegisterEventsForDocument, can reach registerAll through ItRegisterUpdaterBase.instance.
        ItRegisterUpdaterBase.m_instance = this;
        return Result.Succeeded;
    }

    /// <summary>
    /// Pairs with OnDocumentReloadingLatest: the flag is off during the reload and on again
    /// afterwards. AssembliesUtils.KeepProductNumbersUnique then runs on the reloaded document.
    /// </summary>
    private void OnDocumentReloadedLatest(object sender, DocumentReloadedLatestEventArgs e)
    {
        ItGlobals.IsUpdaterActive = true;

        AssembliesUtils.KeepProductNumbersUnique(e.Document);
    }

    private void OnDocumentReloadingLatest(object sender, DocumentReloadingLatestEventArgs e)
    {
        ItGlobals.IsUpdaterActive = false;
    }

    /// <summary>
    /// Same on/off bracket as reload-latest, here around synchronize-with-central.
    /// </summary>
    private void OnDocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
    {
        ItGlobals.IsUpdaterActive = false;
    }

    private void OnDocumentSynchronizedWithCentral(object sender, DocumentSynchronizedWithCentralEventArgs e)
    {
        ItGlobals.IsUpdaterActive = true;
    }

    private void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
    {
        Document doc = e.GetDocument();

        if (doc == null || doc.IsFamilyDocument)
            return;

        if (updater == null) return;

        // Matched by the localized transaction name text, so the check depends on Localisation
        // returning the same text Revit records.
        if (e.GetTransactionNames().Contains(Localisation.Localise("transRevitReloadLatest")))
        {
            updater.ToDoList = null;

            if (updater.CustomExternalEvent.isNotNull())
            {
                updater.CustomExternalEvent.Cancel = true;
            }

            //ReloadLatest resets the config to file version... we need to update cfg map and project data
            ItConfig.ResetCfgMapFor(doc);
        }

        var updaterName = updater.GetUpdaterName();


        // When the updater is not registered for this document, nothing below runs, including the
        // undo handling.
        if (UpdaterRegistry.GetRegisteredUpdaterInfos(doc).none(info => info.UpdaterName == updaterName))
        {
            return;
        }

        // Runs after every change event of a registered document; registerAll replaces rather than
        // adds triggers, so repeated calls do not pile them up.
        registerAll(doc);

        if (e.Operation == UndoOperation.TransactionUndone)
        {
            ItGeometryCache.resetCache();
            doc.resetCache();

            var transName = Localisation.Localise(nameof(ZALRERIOConstants.transactionNameZALRERIOUpdateConfig));

            // Modifying a document is not allowed inside a DocumentChanged handler, so undoing a
            // config update defers the refresh to the next Idling event.
            if (e.GetTransactionNames().Contains(transName))
            {
                registerIdlingEventForConfigUpdate(doc);
            }
        }
    }

    private void registerIdlingEventForConfigUpdate(Document doc)
    {
        var uiApp = new UIDocument(doc).Application;

        uiApp.Idling += onIdlingForConfigUpdate;
    }

    /// <summary>
    /// Unsubscribes itself first, so each registration runs once. The refresh targets whichever
    /// document is active when Revit goes idle.
    /// </summary>
    private void onIdlingForConfigUpdate(object sender, IdlingEventArgs idlingEventArgs)
    {
        var uiApp = sender as UIApplication;

        uiApp.Idling -= onIdlingForConfigUpdate;

        var doc = uiApp.ActiveUIDocument.Document;

        updateConfig(doc);
        updateProjData(doc);
    }


    /// <summary>
    /// Removes this document's triggers and per-document entries. It then treats the active UI
    /// document as the current one, refreshing its config, project data and registration only when
    /// doc.IsModifiable reports true.
    /// </summary>
    private static void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
    {
        if (e.Document == null) return;

        UpdaterRegistry.RemoveDocumentTriggers(updater.GetUpdaterId(), e.Document);

        symbolIDs.Remove(e.Document);
        paramIDs.Remove(e.Document);

        removeDocumentFromCaches(sender, e);

        // The sender is the database-level Application; wrapping it in UIApplication gives access
        // to ActiveUIDocument, which may be null.
        if (!(sender is Autodesk.Revit.ApplicationServices.Application uiApp)) return;
        var doc = new UIApplication(uiApp).ActiveUIDocument?.Document;

        if (doc.isNull()) return;

        ItGlobals.ActiveDocument = doc;

        if (doc.IsModifiable)
        {
            updateConfig(doc);
            updateProjData(doc);

            RegisterEventsForDocument(doc);
        }
    }

    private static void removeDocumentFromCaches(object sender, DocumentClosingEventArgs e)
    {
        if (e.Document == null) return;

        ItGlobals.resetCache(e.Document);
        ItConfig.removeFromCache(e.Document);
    }

    public static void OnDocumentOpened(object sender, DocumentOpenedEventArgs documentOpenedEventArgs)
    {
        ItGlobals.ActiveDocument = documentOpenedEventArgs.Document;
        updateConfig(documentOpenedEventArgs.Document);
        updateProjData(documentOpenedEventArgs.Document);
        RegisterEventsForDocument(documentOpenedEventArgs.Document);
    }

    /// <summary>
    /// When CreateConfigOnDocument is false, GetOrCreate(true) runs before any transaction, and a
    /// null result returns without opening one. When it is true, the variable is false and
    /// GetOrCreate(false) runs inside the transaction, where a null result rolls back. A successful
    /// update saves and commits; any exception rolls back and is rethrown.
    /// </summary>
    public static void updateConfig(Document document)
    {
        if (document == null || document.IsFamilyDocument) return;

        bool setDefaultIfNullAndNotIn2025OrGreater = !DbgModesContainer.Instance().CreateConfigOnDocument;

        var cfg = new ItConfig(document);
        ItXmlConfig xConfig = null;

        if (setDefaultIfNullAndNotIn2025OrGreater)
        {
            xConfig = cfg.GetOrCreate(setDefaultIfNullAndNotIn2025OrGreater);
            if (xConfig.isNull())
                return;
        }

        using (var tx = ItTransactionManager.Instance.start(document, Localisation.Localise(nameof(ZALRERIOConstants.transactionNameZALRERIOUpdateConfig))))
        {
            try
            {
                if (xConfig.isNull())
                {
                    xConfig = cfg.GetOrCreate(setDefaultIfNullAndNotIn2025OrGreater);

                    if (xConfig.isNull())
                    {
                        tx.rollback();
                        return;
                    }
                }

                cfg.update(xConfig, saveOnSuccess: true);

                tx.commit();
            }
            catch (Exception e)
            {
                e.unused();
                tx.rollback();
                throw;
            }
        }
    }

    public static void updateProjData(Document document)
    {
        if (document == null || document.IsFamilyDocument)
            return;

        if (document.IsFamilyDocument)
            return;

        // The returned instance is discarded; only the call to ItProjectData.Instance is needed
        // here.
        _ = ItProjectData.Instance(document);
    }

    /// <summary>
    /// Registration happens for every created document. Only with CreateConfigOnDocument set does a
    /// transaction group wrap createConfig and removeProjectData.
    /// </summary>
    public static void OnDocumentCreated(object sender, DocumentCreatedEventArgs e)
    {
        var document = e.Document;

        RegisterEventsForDocument(document);

        if (DbgModesContainer.Instance().CreateConfigOnDocument)
        {
            using (var tGroup = new TransactionGroup(document, Localisation.Localise(nameof(ZALRERIOConstants.transactionNameZALRERIOUpdateConfig))))
            {
                tGroup.Start();

                createConfig(document);

                removeProjectData(document);

                // Assimilate merges the two inner transactions into one undo entry under the
                // group's name.
                tGroup.Assimilate();
            }
        }
    }

    /// <summary>
    /// Deletes the data that ProjectInformation.deleteData finds under ItProjectData.guid.
    /// Documents without ProjectInformation are left untouched.
    /// </summary>
    private static void removeProjectData(Document document)
    {
        if ((document == null) || document.IsFamilyDocument || (document.ProjectInformation == null))
            return;

        using (var tx = ItTransactionManager.Instance.start(document, Localisation.Localise(nameof(ZALRERIOConstants.transactionNameZALRERIOUpdateConfig))))
        {
            document.ProjectInformation.deleteData(ItProjectData.guid);
            tx.commit();
        }
    }

    /// <summary>
    /// Uses GetOrCreate(false) inside a single transaction and saves the result through update.
    /// Family documents and documents without ProjectInformation are skipped.
    /// </summary>
    public static void createConfig(Document document)
    {
        if ((document == null) || document.IsFamilyDocument || (document.ProjectInformation == null))
            return;

        using (var tx = ItTransactionManager.Instance.start(document, Localisation.Localise(nameof(ZALRERIOConstants.transactionNameZALRERIOUpdateConfig))))
        {
            var cfg = new ItConfig(document);
            var xCfg = cfg.GetOrCreate(false);

            cfg.update(xCfg, saveOnSuccess: true);
            tx.commit();
        }
    }

    /// <summary>
    /// Resets the document's cached globals and makes it the active document before registering.
    /// </summary>
    public static void RegisterEventsForDocument(Document doc)
    {
        if (doc == null) return;

        if (doc.IsFamilyDocument) return;

        ItGlobals.resetCache(doc);

        ItGlobals.ActiveDocument = doc;

        var updaterName = updater.GetUpdaterName();

        if (UpdaterRegistry.GetRegisteredUpdaterInfos(doc).none(info => info.UpdaterName == updaterName))
        {
            // The third argument marks the updater optional, so Revit opens the document without
            // an updater warning when the add-in is absent.
            UpdaterRegistry.RegisterUpdater(updater, doc, true);
        }


        ItRegisterUpdaterBase.instance.registerAll(doc);


        // ViewActivated is subscribed at most once per session, guarded by the static
        // _uiEventAdded.
        if (!_uiEventAdded)
        {
            var uiApp = new UIApplication(doc.Application);

            uiApp.ViewActivated += OnViewActivated;

            _uiEventAdded = true;
        }
    }

    private static bool _uiEventAdded = false;
    /// <summary>
    /// The precast ribbon is enabled only when the activated view has a category that is neither
    /// schedules nor sheets; a view with a null Category turns it off.
    /// </summary>
    private static void OnViewActivated(object sender, ViewActivatedEventArgs viewActivatedEventArgs)
    {
        RibbonUIManager.TogglePrecastRibbon(viewActivatedEventArgs.CurrentActiveView.Category != null &&
                                                (viewActivatedEventArgs.CurrentActiveView.Category.BuiltInCategory != BuiltInCategory.OST_Schedules) &&
                                                (viewActivatedEventArgs.CurrentActiveView.Category.BuiltInCategory != BuiltInCategory.OST_Sheets)
                                            );
    }


    //
    // Revit Updater 2
    //

    [global::System.Reflection.Obfuscation(Exclude = true)]
    public Result OnShutdown(UIControlledApplication application)
    {
        // Drops all of the updater's triggers, unsubscribes DocumentOpened, then recursively
        // deletes the directory returned by FamiliesProvider.FindContentDirsInDevEnv(true), if it
        // exists.
        internalStopUpdater();

        application.ControlledApplication.DocumentOpened -= OnDocumentOpened;

        var contentDir = FamiliesProvider.FindContentDirsInDevEnv(true);

        if (!string.IsNullOrEmpty(contentDir))
        {
            if (Directory.Exists(contentDir))
            {
                try
                {
                    // Declared as null first so the lambda can call itself. Children are deleted
                    // before their parent directory.
                    Action<FileSystemInfo> deleteReadOnly = null;
                    deleteReadOnly = (fileSystemInfo) =>
                    {
                        if (fileSystemInfo is DirectoryInfo dir)
                        {
                            var fileSysInfos = dir.GetFileSystemInfos();

                            foreach (var info in fileSysInfos)
                            {
                                deleteReadOnly(info);
                            }
                        }

                        // FileInfo.Delete throws on read-only files, so attributes are reset to
                        // Normal before each delete.
                        fileSystemInfo.Attributes = FileAttributes.Normal;

                        fileSystemInfo.Delete();
                    };

                    DirectoryInfo dirInfo = new DirectoryInfo(contentDir);
                    deleteReadOnly(dirInfo);
                }
                catch { }
            }
        }

        return Result.Succeeded;
    }


    private void internalStopUpdater()
    {
        UpdaterRegistry.RemoveAllTriggers(updater.GetUpdaterId());
    }


    /// <summary>
    /// Creates the document's list on first use and adds the id only once, so repeated calls with
    /// the same symbol leave the list unchanged. With register true, triggers are rebuilt
    /// afterwards.
    /// </summary>
    public override void addFamilySymbolToFilter(FamilySymbol symbol, Document document, bool register = true)
    {
        if (!symbolIDs.TryGetValue(document, out var list))
        {
            list = new List<ElementId>();
        }

        if (!list.Contains(symbol.Id))
        {
            list.Add(symbol.Id);
        }
        symbolIDs[document] = list;


        if (register)
        {
            registerAll(document);
        }
    }

    /// <summary>
    /// Returns without touching triggers for an invalid or family document, a null updater,
    /// TimeBomb.hasExploded(), inactive precast, a null config or an unregistered updater.
    /// Otherwise it replaces the document's triggers with three triggers on one OR filter of ten
    /// category filters plus a RebarInSystem class filter.
    /// </summary>
    public override void registerAll(Document document)
    {
        if (document.isNull() || !document.IsValidObject || document.IsFamilyDocument || updater.isNull())
            return;

        if (TimeBomb.hasExploded())
        {
            return;
        }

        if (!ItGlobals.IsPrecastActive)
        {
            return;
        }

        // Unlike updateConfig, this always passes true to GetOrCreate.
        var cfg = new ItConfig(document).GetOrCreate(true);

        //It could be null eg. when the document has been opened for rendering and Precast not active in that document.
        if (cfg.isNull())
        {
            return;
        }



        //Sometimes triggers are getting removed for some unknown reason
        //We need to add the triggers back in this case here

        var updaterName = updater.GetUpdaterName();

        if (UpdaterRegistry.GetRegisteredUpdaterInfos(document).none(info => info.UpdaterName == updaterName))
        {
            return;
        }



        // Removing first makes each call a replacement, since this runs on every DocumentChanged.
        UpdaterRegistry.RemoveDocumentTriggers(updater.GetUpdaterId(), document);

        var floorFilter = new ElementCategoryFilter(BuiltInCategory.OST_Floors);
        var partFilter = new ElementCategoryFilter(BuiltInCategory.OST_Parts);
        var assemblyFilter = new ElementCategoryFilter(BuiltInCategory.OST_Assemblies);

        var doorFilter = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
        var windowFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
        var wallOpeningFilter = new ElementCategoryFilter(BuiltInCategory.OST_SWallRectOpening);
        var floorOpeningFilter = new ElementCategoryFilter(BuiltInCategory.OST_FloorOpening);
        var dimensionFilter = new ElementCategoryFilter(BuiltInCategory.OST_Dimensions);
        var gRebarFilter = new ElementClassFilter(typeof(RebarInSystem));
        var genericModelFilter = new ElementCategoryFilter(BuiltInCategory.OST_GenericModel);
        var couplerFilter = new ElementCategoryFilter(BuiltInCategory.OST_Coupler);


        // We combine the category filters to a logical or filter

        IList<ElementFilter> categories = new List<ElementFilter>
        {
            floorFilter,
            partFilter,
            assemblyFilter,
            doorFilter,
            windowFilter,
            wallOpeningFilter,
            floorOpeningFilter,
            dimensionFilter,
            gRebarFilter,
            genericModelFilter,
            couplerFilter
        };

        var categoryFilter = new LogicalOrFilter(categories);


        UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), document, categoryFilter, Element.GetChangeTypeElementAddition());
        UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), document, categoryFilter, Element.GetChangeTypeElementDeletion());
        UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), document, categoryFilter, Element.GetChangeTypeAny());
    }

    /// <summary>
    /// Builds an OR of FamilyInstanceFilters for the stored symbol ids still present in the
    /// document. For example, three stored ids with one deleted symbol give a filter of two. If no
    /// id survives or the document has no entry, it returns null. Stale ids stay in the list.
    /// </summary>
    public static ElementFilter getSymbolFilter(Document document)
    {
        ElementFilter symFilter = null;
        if (symbolIDs.TryGetValue(document, out var list))
        {
            var filters = new List<ElementFilter>();
            foreach (var id in list)
            {
                if (document.GetElement(id) != null)
                    filters.Add(new FamilyInstanceFilter(document, id));
            }

            if (filters.Any())
            {
                symFilter = new LogicalOrFilter(filters);
            }
        }

        return symFilter;
    }

    /// <summary>
    /// Reads the static updater, so this is valid only after OnStartup has run.
    /// </summary>
    public override UpdaterId getUpdaterId()
    {
        return updater.GetUpdaterId();
    }
}
