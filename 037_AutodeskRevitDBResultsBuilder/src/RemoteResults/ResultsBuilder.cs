using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
   /// <summary>
   /// Provides the main access to the module. This class does necessary configurations and initial operations.
   /// </summary>
   public class RemoteResultsAccess : ResultsAccess
   {
      #region Fields

      /// <summary>
      /// returns a value that determines if the results are to be added to the command result or as AddIn.
      /// </summary>
      public static bool ExternalCommandMode
      { get; set; }

      private static ProviderExternalEventHandler externalEventHandler = null;
      private static ExternalEvent externalEvent = null;
      private static InternalExternalEventHandler internalExternalEventHandler;
      private static ExternalEvent internalExternalEvent = null;
      private static object cnvLocker = new object();

      public static void DoExternalCommandEvents()
      {
         ResultsProviderService.ExectuteAllEvents();
      }

      #endregion

      #region Properties
      /// <summary>
      /// ResultsDescriptorsChanged is a managed event that occurs when ResultsDescriptors or their states are changed. Descriptors are changed if provider added a new results-package or changed an existing one. States are changed if ResultsManager received a result-package or a provider became accessible or inaccessible.
      /// </summary>
      public static event ResultsDescriptorsChanged ResultsDescriptorsChanged;

      #endregion

      internal static ExternalEvent ExternalEvent
      {
         get { return RemoteResultsAccess.externalEvent; }
      }

      internal static ExternalEvent InternalExternalEvent
      {
         get { return RemoteResultsAccess.internalExternalEvent; }
      }

      private RemoteResultsAccess(Document doc)
         : base(doc)
      {
      }

      /// <summary>
      /// Both external events have to be created before a provider event or an internal action
      /// needs them. Until then the ExternalEvent and InternalExternalEvent properties return null.
      /// </summary>
      internal static void InitializeExternalEvent()
      {
         externalEventHandler = new ProviderExternalEventHandler();
         externalEvent = ExternalEvent.Create(externalEventHandler);

         internalExternalEventHandler = new InternalExternalEventHandler();
         internalExternalEvent = ExternalEvent.Create(internalExternalEventHandler);
      }

      #region ProviderEventHandling

      /// <summary>
      /// Handles a change reported by a provider and sends it to the matching descriptor
      /// bookkeeping. The method always returns true: every exception is swallowed, both per action
      /// and around the whole body. Events for documents that have been closed are ignored.
      /// </summary>
      internal static bool OnProviderEvent(ResultsChangedEventArgs arguments)
      {
         try
         {
            // A Document that is no longer valid has been closed, so its event is dropped and no
            // per-document information is created for it again.
            if (!IsDocumentOpened(arguments.Document))
               return true;

            if (arguments.Action == ChangedAction.ProviderStatus)
               ProviderStatusChanged(arguments.Document, arguments.Provider, arguments.Provider.Status);

            if (arguments.Action == ChangedAction.New)
            {
               try
               {
                  // A fresh ResultsAccess is created to read the packages already stored in the
                  // document. New descriptors are first linked to those packages, and only the
                  // ones that are not filtered out are then announced as Added.
                  ResultsAccess previousResultsAccess = ResultsAccess.CreateResultsAccess(arguments.Document);
                  if (previousResultsAccess.ResultsPackages != null)
                  {
                     AssignDescriptors(previousResultsAccess.ResultsPackages, arguments.Descriptors);
                     AddDescriptors(arguments.Document, FilterDescriptors(arguments.Document, arguments.Descriptors, previousResultsAccess.ResultsPackages), arguments.Descriptors);
                  }
               }
               catch (Exception)
               {
               }
            }

            if (arguments.Action == ChangedAction.Removed)
            {
               try
               {
                  ResultsAccess previousResultsAccess = ResultsAccess.CreateResultsAccess(arguments.Document);
                  if (previousResultsAccess.ResultsPackages != null)
                  {
                     // A stored package loses its provider reference when its GUID matches one of
                     // the removed descriptors. After that the descriptors are dropped from the
                     // per-document lists.
                     foreach (ResultsPackage package in previousResultsAccess.ResultsPackages)
                        if (package.ProviderDescriptorReference != null &&
                            arguments.Descriptors.FirstOrDefault(desc => package.GUID == desc.PackageGuid) != null)
                           package.ProviderDescriptorReference = null;
                     RemoveDescriptors(arguments.Document, arguments.Descriptors);
                  }
               }
               catch (Exception)
               {
               }
            }

            if (arguments.Action == ChangedAction.Changed)
               DescriptorsChanged(arguments.Document, arguments.Descriptors);

            if (arguments.Action == ChangedAction.AsyncUpdateDone)
            {
               DescriptorsChanged(arguments.Document, arguments.Descriptors);

               // After an asynchronous update finishes, the descriptors are announced as Changed
               // and then EndUpdate is raised. The provider list is null when the event has no
               // provider.
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(ResultsProviderEventType.EndUpdate, ControlType.Sync,
                  (arguments.Provider == null) ? null : new List<IResultsProvider>() { arguments.Provider }));
            }

            if (arguments.Action == ChangedAction.AsyncGetDone)
            {
               try
               {
                  ResultsAccess previousResultsAccess = ResultsAccess.CreateResultsAccess(arguments.Document);
                  if (previousResultsAccess.ResultsPackages != null)
                  {
                     AssignDescriptors(previousResultsAccess.ResultsPackages, arguments.Descriptors);
                     AddDescriptors(arguments.Document, FilterDescriptors(arguments.Document, arguments.Descriptors, previousResultsAccess.ResultsPackages), arguments.Descriptors);
                  }
               }
               catch (Exception)
               {
               }
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(ResultsProviderEventType.EndGet, ControlType.Sync,
                  (arguments.Provider == null) ? null : new List<IResultsProvider>() { arguments.Provider }));
            }
            if (arguments.Action == ChangedAction.AsyncLoadDone)
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(ResultsProviderEventType.EndLoad, ControlType.Sync,
                  (arguments.Provider == null) ? null : new List<IResultsProvider>() { arguments.Provider }));
            if (arguments.Action == ChangedAction.AsyncQueryDone)
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(ResultsProviderEventType.EndQuery, ControlType.Sync,
                  (arguments.Provider == null) ? null : new List<IResultsProvider>() { arguments.Provider }));
         }
         catch (Exception)
         {
         }
         return true;
      }

      private static bool IsDocumentOpened(Document document)
      {
         return document.IsValidObject;
      }

      #endregion

      #region Descriptors

      /// <summary>
      /// Replaces stored descriptors that have the same PackageGuid but a different instance, then
      /// raises Changed. The first time a document is seen, only an empty information entry is
      /// created and the incoming descriptors are not stored. The args sent here carry no Document.
      /// </summary>
      internal static void DescriptorsChanged(Document document, ICollection<ResultsPackageDescriptor> resultsDescriptors)
      {
         ResultsDescriptorsChangedEventArgs args = new ResultsDescriptorsChangedEventArgs(ResultsDescriptorsChangedAction.Changed);
         args.Document = document;
         args.Descriptors = new List<ResultsPackageDescriptor>(resultsDescriptors);

         string documentId = GetDocumentUniqueId(document);
         if (!ResultsPackageDocumentsInformation.ContainsDocumentInformation(documentId))
         {
            ResultsPackageDocumentsInformation.Add(documentId, new ResultsPackageDocumentInformation());
         }
         else
         {
            ResultsPackageDocumentInformation information = ResultsPackageDocumentsInformation.GetDocumentInformation(documentId);
            foreach (ResultsPackageDescriptor descriptor in resultsDescriptors)
            {
               // Contains uses the list's equality test, so a descriptor already present leaves
               // the list as it is. Any other descriptor replaces every entry with its
               // PackageGuid, which leaves one entry per GUID.
               if (!information.Descriptors.Contains(descriptor))
               {
                  information.Descriptors.RemoveAll(idesc => idesc.PackageGuid == descriptor.PackageGuid);
                  information.Descriptors.Add(descriptor);
               }
            }
         }

         if (ResultsDescriptorsChanged != null)
            ResultsDescriptorsChanged(null, args);
      }

      /// <summary>
      /// Reports every descriptor of one provider, both plain and filtered, as Added when the
      /// provider becomes Accessible and as Removed otherwise. Nothing happens for a document that
      /// has no information entry.
      /// </summary>
      internal static void ProviderStatusChanged(Document document, IResultsProvider provider, ProviderStatus providerStatus)
      {
         ResultsPackageDocumentInformation information = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
         if (information == null)
            return;

         ResultsDescriptorsChangedEventArgs args = new ResultsDescriptorsChangedEventArgs(
            providerStatus == ProviderStatus.Accessible ? ResultsDescriptorsChangedAction.Added : ResultsDescriptorsChangedAction.Removed);
         args.Document = document;
         args.Descriptors = new List<ResultsPackageDescriptor>(information.Descriptors);
         args.Descriptors.AddRange(information.FilteredDescriptors);
         // The args list is built before the removal below, so listeners still receive the
         // descriptors of a provider that has just become inaccessible.
         args.Descriptors.RemoveAll(d => d.Provider.GUID != provider.GUID);

         // Only the Inaccessible status drops that provider's descriptors from the stored lists.
         // Any other status that is not Accessible still raises Removed but keeps the descriptors.
         if (providerStatus == ProviderStatus.Inaccessible)
         {
            information.FilteredDescriptors.RemoveAll(d => d.Provider.GUID == provider.GUID);
            information.Descriptors.RemoveAll(d => d.Provider.GUID == provider.GUID);
         }

         if (ResultsDescriptorsChanged != null)
            ResultsDescriptorsChanged(null, args);

         if (providerStatus == ProviderStatus.Accessible)
         {
            // The provider is taken out of AskedProviders so that AskProviders will query it again
            // now that it can be reached.
            information.AskedProviders.Remove(provider.GUID);
            AskProviders(document);
         }
      }

      /// <summary>
      /// Removes descriptors by PackageGuid from both the plain and the filtered lists, then raises
      /// Removed with the descriptors exactly as they were passed in, even ones that were not
      /// stored.
      /// </summary>
      internal static void RemoveDescriptors(Document document, ICollection<ResultsPackageDescriptor> resultsDescriptors)
      {
         ResultsPackageDocumentInformation information = ResultsPackageDocumentsInformation.GetDocumentInformation(document);
         if (information == null)
            return;

         ResultsDescriptorsChangedEventArgs args = new ResultsDescriptorsChangedEventArgs(ResultsDescriptorsChangedAction.Removed);
         args.Document = document;
         args.Descriptors = new List<ResultsPackageDescriptor>(resultsDescriptors);

         foreach (ResultsPackageDescriptor descriptor in resultsDescriptors)
         {
            information.Descriptors.RemoveAll(idesc => idesc.PackageGuid == descriptor.PackageGuid);
            information.FilteredDescriptors.RemoveAll(idesc => idesc.PackageGuid == descriptor.PackageGuid);
         }

         if (ResultsDescriptorsChanged != null)
            ResultsDescriptorsChanged(null, args);
      }

      internal static void RemoveDescriptors(Document document)
      {
         RemoveDescriptors(GetDocumentUniqueId(document));
      }

      /// <summary>
      /// Clears all plain descriptors for the document and raises Removed with a copy of them. The
      /// filtered list is left as it is. Exceptions from handlers are swallowed, so a failing
      /// listener cannot stop the clearing.
      /// </summary>
      internal static void RemoveDescriptors(string documentUniqueId)
      {
         ResultsPackageDocumentInformation information = ResultsPackageDocumentsInformation.GetDocumentInformation(documentUniqueId);
         if (information == null)
            return;

         ResultsDescriptorsChangedEventArgs args = new ResultsDescriptorsChangedEventArgs(ResultsDescriptorsChangedAction.Removed);
         // The list is copied before Clear, otherwise the event args would reach listeners empty.
         args.Descriptors = new List<ResultsPackageDescriptor>(information.Descriptors);
         information.Descriptors.Clear();

         try
         {
            if (ResultsDescriptorsChanged != null)
               ResultsDescriptorsChanged(null, args);
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Stores the new descriptors under the lock, skipping any whose PackageGuid is already
      /// known, and raises Added for everything passed in. When resultsDescriptorsAll is given, the
      /// descriptors in it that were not just added are also raised as Changed. A null
      /// resultsDescriptors does nothing at all.
      /// </summary>
      internal static void AddDescriptors(Document document, ICollection<ResultsPackageDescriptor> resultsDescriptors, ICollection<ResultsPackageDescriptor> resultsDescriptorsAll = null)
      {
         if (resultsDescriptors == null)
            return;

         ResultsDescriptorsChangedEventArgs args = new ResultsDescriptorsChangedEventArgs(ResultsDescriptorsChangedAction.Added);
         args.Document = document;
         args.Descriptors = new List<ResultsPackageDescriptor>(resultsDescriptors);

         // The events are raised after the lock is released, so a handler that calls back into
         // this class does not do so while the lock is held.
         lock (locker)
         {
            string documentId = GetDocumentUniqueId(document);
            ResultsPackageDocumentInformation information = ResultsPackageDocumentsInformation.GetDocumentInformation(documentId);
            if (information == null)
            {
               information = new ResultsPackageDocumentInformation();
               ResultsPackageDocumentsInformation.Add(documentId, information);
            }

            foreach (ResultsPackageDescriptor descriptor in resultsDescriptors)
            {
               if (information.Descriptors.Find(rd => rd.PackageGuid == descriptor.PackageGuid) == null)
                  information.Descriptors.Add(descriptor);
            }
         }

         if (ResultsDescriptorsChanged != null)
            ResultsDescriptorsChanged(null, args);

         if (resultsDescriptorsAll != null)
         {
            ResultsDescriptorsChangedEventArgs changedArgs = new ResultsDescriptorsChangedEventArgs(ResultsDescriptorsChangedAction.Changed);
            changedArgs.Document = document;
            changedArgs.Descriptors = new List<ResultsPackageDescriptor>(resultsDescriptorsAll);
            // For example, with 5 descriptors in total and 2 newly added, Added carries the 2 new
            // ones and Changed carries the other 3.
            changedArgs.Descriptors.RemoveAll(desc => resultsDescriptors.Contains(desc));

            if (ResultsDescriptorsChanged != null)
               ResultsDescriptorsChanged(null, changedArgs);
         }
      }

      #endregion

      #region Static Methods
      /// <summary>
      /// Creates an instance of RemoteResultsAccess class based on the active document.
      /// </summary>
      /// <param name="doc">An instance of the model document for data access</param>
      /// <returns>Returns an instance of the ResultsAccess class.</returns>
      public static RemoteResultsAccess CreateRemoteResultsAccess(Document doc)
      {
         return new RemoteResultsAccess(doc);
      }

      /// <summary>
      /// Removes the specified ResultsPackageDescriptor by its name.
      /// </summary>
      public static bool RemoveDescriptor(string packageName)
      {
         // Only the first matching descriptor in the first document that has one is removed, and
         // no ResultsDescriptorsChanged event is raised. The return value is true when something
         // was removed.
         foreach (string key in documentsInformation.Keys)
         {
            int index = documentsInformation[key].Descriptors.FindIndex(d => d.PackageName == packageName);
            if (index > -1)
            {
               documentsInformation[key].Descriptors.RemoveAt(index);
               return true;
            }
         }
         return false;

      }
      /// <summary>
      /// Removes the specified ResultsPackageDescriptor by its guid.
      /// </summary>
      public static bool RemoveDescriptor(Guid packageGuid)
      {
         foreach (string key in documentsInformation.Keys)
         {
            int index = documentsInformation[key].Descriptors.FindIndex(d => d.PackageGuid == packageGuid);
            if (index > -1)
            {
               documentsInformation[key].Descriptors.RemoveAt(index);
               return true;
            }
         }
         return false;
      }
      #endregion

      #region RemoteMethodCalls
      /// <summary>
      /// Does the convert from provider descriptor to local package descriptor.
      /// </summary>
      public void ConvertToLocalPackage(ResultsPackageDescriptor descriptor)
      {
         // A descriptor already in the Loading state is skipped. This keeps a second request from
         // starting another load of the same package while the first one is still running.
         if (descriptor.State == ResultsPackageState.Loading)
            return;

         // Conversions are serialized on cnvLocker, so two threads cannot both find the same
         // package missing from the list and both go on to load and add it.
         lock (cnvLocker)
         {
            ResultsPackage package = CreateResultsPackage(descriptor);
            // When CreateResultsPackage returns null, or the package is already in the list,
            // nothing is loaded and no events are raised.
            if (package == null || packages.Contains(package))
               return;

            Exception exception = null;
            bool loadStarted = false;

            // Only Queryable descriptors that are not yet Loaded go through the provider's Load
            // call. Other descriptors go straight to the conversion step.
            if (descriptor.Type == ResultsPackageProviderType.Queryable &&
                descriptor.State != ResultsPackageState.Loaded)
            {
               loadStarted = true;
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(ResultsProviderEventType.BeginLoad,
                  ControlType.Sync, new List<IResultsProvider>() { descriptor.Provider }));

               // The state is set to Loading before Load is called, so the early-return check
               // above turns away requests made while this load is in progress.
               descriptor.State = ResultsPackageState.Loading;
               try
               {
                  package.ProviderDescriptor.Provider.Load(new List<ResultsPackage>() { package }, Document, ControlType.Sync);
                  package.FilterRemovedElements();
                  package.CalculateResultsUnits();
                  // The state becomes Loaded only after Load, FilterRemovedElements and
                  // CalculateResultsUnits have all succeeded. If any of them throws, the state
                  // stays Loading until the failure branch resets it.
                  descriptor.State = ResultsPackageState.Loaded;
               }
               catch (Exception ex)
               {
                  exception = ex;
               }
            }

            // Transactions in the model may only be opened from the main thread, so the conversion
            // is handed to RunInternalAction rather than run on the caller's thread. The package
            // is added to the list and converted only after a provider load, if one was needed,
            // has finished without an exception.
            if (exception == null)
               // Transactions must be started from the main thread
               ResultsProviderService.RunInternalAction(
                  new Action(() =>
                  {
                     Transaction transaction = null;
                     try
                     {
                        transaction = new Transaction(Document);
                        transaction.SetName("ResultsAccessRevitConvertToLocalPackage");
                        transaction.Start();

                        // The package is added to the list inside the transaction. An exception
                        // here or during the commit is swallowed below after the transaction is
                        // rolled back and the package is taken out of the list again, so
                        // DescriptorsChanged is not raised for that attempt.
                        packages.Add(package);
                        package.ConvertToLocalPackage();

                        transaction.Commit();
                        // DescriptorsChanged is raised only after a successful commit, so
                        // listeners see the new state only when the package really is in the
                        // model.
                        DescriptorsChanged(Document, new List<ResultsPackageDescriptor>() { descriptor });
                        // EndLoad is raised only when this call also raised BeginLoad, which keeps
                        // each Begin paired with one End.
                        if (loadStarted)
                        {
                           ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                              new ResultsProviderEventArgs(
                              ResultsProviderEventType.EndLoad,
                              ControlType.Sync, new List<IResultsProvider>() { descriptor.Provider }));
                        }
                        return;
                     }
                     // Here we cannot do anything usefull if the transaction didn't complete.
                     catch (Exception)
                     {
                        if (transaction != null)
                        {
                           if (transaction.GetStatus() == TransactionStatus.Started)
                              transaction.RollBack();
                           transaction.Dispose();
                        }
                        packages.Remove(package);
                        if (loadStarted)
                        {
                           ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                              new ResultsProviderEventArgs(
                              ResultsProviderEventType.EndLoad,
                              ControlType.Sync, new List<IResultsProvider>() { descriptor.Provider }));
                        }
                     }
                     return;
                  })
                  );
            else if (loadStarted)
            { // failed loading, only so close events
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(
                  ResultsProviderEventType.EndLoad,
                  ControlType.Sync, new List<IResultsProvider>() { descriptor.Provider }));
               ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                  new ResultsProviderEventArgs(
                  ResultsProviderEventType.EndLoad,
                  ControlType.Sync, new List<IResultsProvider>() { descriptor.Provider }));
               // The state is put back to New so the descriptor can be converted again later. The
               // caught provider exception is then rethrown to the caller once the EndLoad events
               // are out.
               descriptor.State = ResultsPackageState.New;
               throw exception;
            }
         }
      }

      /// <summary>
      /// Creates an instance of the builder for configuring the package and submitting it as an AddIn.
      /// </summary>
      /// <param name="descriptor">Descriptor used to initialize the builder</param>
      public Storage.ResultsPackageBuilder CreateResultsPackageBuilder(ResultsPackageDescriptor descriptor)
      {
         // The builder updates the package when the descriptor already holds one and creates a new
         // package otherwise.
         return CreateResultsPackageBuilder(descriptor,
            (descriptor.ResultsPackage != null) ? CreationMode.modeUpdate : CreationMode.modeCreate);
      }


      /// <summary>
      /// Creates an instance of the builder for configuring the package.
      /// </summary>
      /// <param name="package">Package used to initialize the builder</param>
      public Storage.ResultsPackageBuilder CreateResultsPackageBuilder(ResultsPackage package)
      {
         // A package tied to a provider descriptor goes through the descriptor overload, so the
         // mode follows that descriptor's ResultsPackage. A purely local package is always opened
         // for update.
         if (package.ProviderDescriptor != null)
            return CreateResultsPackageBuilder(package.ProviderDescriptor);
         return new Storage.ResultsPackageBuilder(package, CreationMode.modeUpdate);
      }

      /// <summary>
      /// Gets the ResultsPackageDescriptor that is identified with the specified name.
      /// </summary>
      /// <param name="name">The name of the package descriptor</param>
      /// <returns>The matching descriptor, or null if none is found</returns>
      public ResultsPackageDescriptor GetResultsPackageDescriptor(string name)
      {
         // FindLast is used, so when several descriptors share a name the one added last wins. The
         // result is null when no descriptor matches.
         return GetDescriptorsList(doc, true, false).FindLast(a => a.PackageName == name);
      }
      /// <summary>
      /// Gets the ResultsPackageDescriptor that is identified with the specified guid.
      /// </summary>
      /// <param name="value">The value of guid</param>
      /// <returns>The matching descriptor, or null if none is found</returns>
      public ResultsPackageDescriptor GetResultsPackageDescriptor(Guid value)
      {
         return GetDescriptorsList(doc, true, false).FindLast(a => a.PackageGuid == value);
      }



      /// <summary>
      /// Calls a specified ProviderAction for all Providers.
      /// </summary>
      /// <param name="action">Sets the action for Providers. </param>
      /// <param name="actionObject">Provides the information that is needed to complete the action.</param>
      /// <returns>Returns the result of the specified action for the Providers.</returns>
      public List<object> InvokeProviderAction(ProviderAction action, object actionObject = null)
      {
         // BeginAction and EndAction are always raised as a pair for each provider, even when its
         // action throws. The first exception is rethrown after its EndAction, so the providers
         // after it are not called and the partial results are lost.
         List<object> result = new List<object>();

         foreach (IResultsProvider provider in ResultsProvidersManager.Providers)
         {
            Exception exception = null;
            ResultsProvidersEventsManager.RaiseResultsProviderEvent(
               new ResultsProviderEventArgs(ResultsProviderEventType.BeginAction, action,
               new List<IResultsProvider>() { provider }));
            try
            {
               result.Add(provider.Action(action, actionObject));
            }
            catch (Exception ex)
            {
               exception = ex;
            }
            ResultsProvidersEventsManager.RaiseResultsProviderEvent(
               new ResultsProviderEventArgs(ResultsProviderEventType.EndAction, action,
               new List<IResultsProvider>() { provider }));

            // But rethrow now.
            if (exception != null)
               throw exception;
         }
         return result;
      }
      /// <summary>
      /// Calls a specified ProviderAction for a specific provider.
      /// </summary>
      /// <param name="provider">Provider that will complete the action. </param>
      /// <param name="action">Sets the action for the Provider. </param>
      /// <param name="actionObject">Provides the information that is needed to complete the action.</param>
      /// <returns>Returns the result of the specified action for the Provider.</returns>
      public object InvokeProviderAction(IResultsProvider provider, ProviderAction action, object actionObject = null)
      {
         // BeginAction and EndAction are always raised as a pair, and any exception from the
         // provider is rethrown only after EndAction has been raised.
         object result = null;
         Exception exception = null;
         ResultsProvidersEventsManager.RaiseResultsProviderEvent(
            new ResultsProviderEventArgs(ResultsProviderEventType.BeginAction, action,
            new List<IResultsProvider>() { provider }));
         try
         {
            result = provider.Action(action, actionObject);
         }
         catch (Exception ex)
         {
            exception = ex;
         }
         ResultsProvidersEventsManager.RaiseResultsProviderEvent(
            new ResultsProviderEventArgs(ResultsProviderEventType.EndAction, action,
            new List<IResultsProvider>() { provider }));
         // But rethrow now.
         if (exception != null)
            throw exception;
         return result;
      }
      #endregion
   }

   /// <summary>
   /// Resolves requests for this assembly's own file name from the directory this assembly was
   /// loaded from. Requests for any other assembly are left to the other handlers.
   /// </summary>
   internal static class ResultsBuilderResolver
   {
      static string thisFile = GetFileNameFromAssemblyName(Assembly.GetExecutingAssembly().FullName);

      public static void Initialize()
      {
         AppDomain.CurrentDomain.AssemblyResolve +=
            new ResolveEventHandler(CurrentDomain_AssemblyResolve);
      }

      private static string GetFileNameFromAssemblyName(string fullName)
      {
         string temp = fullName;
         if (temp.IndexOf(",") > -1)
            return temp.Substring(0, temp.IndexOf(",")) + ".dll";
         return temp + ".dll";
      }

      private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
      {
         string arg = GetFileNameFromAssemblyName(args.Name);
         // The comparison ignores case because file names on Windows are not case-sensitive.
         if (String.Compare(arg, thisFile, true) != 0)
         {
            return null;
         }
         string filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), arg);
         if (File.Exists(filePath))
            return Assembly.LoadFrom(filePath);
         return null;
      }
   }

   /// <summary>
   /// The Descriptors provides basic information about the results packages. If the descriptor provides access to query and load results, it also provides a way to get the Results package.
   /// </summary>
   /// <seealso cref="ResultsPackage"/>
   public class ResultsPackageDescriptor
   {
      /// <summary>
      /// The creation time is taken when the instance is built, because field initializers run
      /// before the constructor body.
      /// </summary>
      private DateTimeOffset creationTime = DateTimeOffset.Now;

      #region Constructor


      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="provider">A provider that instantiate the Descriptor</param>
      /// <param name="packageName">The name of the Descriptor/</param>
      /// <param name="uri">A substring of the results package URI attribute that identifies the Results Package; after the base API. This parameter can't be null.</param>
      /// <param name="unitsSystem">Specifies the unit system attribute for the Results package. This parameter can't be null.</param>
      /// <param name="type">Results package provider type attribute that provides access to query and load results. This parameter can't be null.</param>
      public ResultsPackageDescriptor(IResultsProvider provider, string packageName, Guid packageGuid, Uri uri, UnitsSystem unitsSystem, ResultsPackageProviderType type = ResultsPackageProviderType.Static)
      {
         Provider = provider;
         URI = uri;
         Type = type;
         PackageName = packageName;
         PackageGuid = packageGuid;
         UnitsSystem = unitsSystem;

         ModelName = "";
         ModelInfo = "";
         AnalysisInfo = "";
         AnalysisName = "";
         ProviderName = "";
         PackageDescription = "";
         ResultsPackageTypes = ResultsPackageTypes.All;
         State = ResultsPackageState.New;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="provider">A provider that instantiate the Descriptor</param>
      /// <param name="packageName">The name of the Descriptor/</param>
      /// <param name="id">An ID that identifies the results package, on the provider and the database. It shouldn't be null.</param>
      /// <param name="unitsSystem">Specifies the unit system attribute for the Results package. This parameter can't be null. </param>
      /// <param name="type"> Results package provider type attribute establishes the type of ResultsPackage. There are four options.</param>
      public ResultsPackageDescriptor(IResultsProvider provider, string packageName, Guid packageGuid, string id, UnitsSystem unitsSystem, ResultsPackageProviderType type = ResultsPackageProviderType.Static)
      {
         Provider = provider;
         ID = id;
         Type = type;
         PackageName = packageName;
         PackageGuid = packageGuid;
         UnitsSystem = unitsSystem;

         ModelName = "";
         ModelInfo = "";
         AnalysisInfo = "";
         AnalysisName = "";
         ProviderName = "";
         PackageDescription = "";
         ResultsPackageTypes = ResultsPackageTypes.All;
         State = ResultsPackageState.New;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="provider">A provider that instantiate the Descriptor</param>
      /// <param name="packageName">The name of the Descriptor/</param>
      /// <param name="id">An ID that identifies the results package, on the provider and the database. It shouldn't be null.</param>
      /// <param name="elements">A list of the elements included in the package.</param>
      /// <param name="loads">List that informs about which Load Cases/Jobs/Node/Element/Finite Element Load instance and type are contained in the Results Package. The uniqueness of the different Results Packages is guaranteed by the Load ID value and Load Source type.</param>
      /// <param name="unitsSystem"> Specifies the unit system attribute for the Results package. This parameter can't be null.</param>
      /// <param name="type">Results package provider type attribute establishes the type of ResultsPackage. There are four options.</param>
      public ResultsPackageDescriptor(IResultsProvider provider, string packageName, Guid packageGuid, string id, List<ElementId> elements, List<ElementId> loads,
         UnitsSystem unitsSystem, ResultsPackageProviderType type = ResultsPackageProviderType.Static)
      {
         Provider = provider;
         ID = id;
         Type = type;
         this.elements = elements;
         this.loads = loads;
         PackageName = packageName;
         PackageGuid = packageGuid;
         UnitsSystem = unitsSystem;

         ModelName = "";
         ModelInfo = "";
         AnalysisInfo = "";
         AnalysisName = "";
         ProviderName = "";
         PackageDescription = "";
         ResultsPackageTypes = ResultsPackageTypes.All;
         State = ResultsPackageState.New;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="provider">A provider that instantiate the Descriptor</param>
      /// <param name="packageName">The name of the Descriptor/</param>
      /// <param name="uri">A substring of the results package URI attribute that identifies the Results Package; after the base API.</param>
      /// <param name="elements">A list of the elements included in the package.</param>
      /// <param name="loads">List that informs about which Load Cases/Jobs/Node/Element/Finite Element Load instance and type are contained in the Results Package. The uniqueness of the different Results Packages is guaranteed by the Load ID value and Load Source type.</param>
      /// <param name="unitsSystem">Specifies the unit system attribute for the Results package. This parameter can't be null.</param>
      /// <param name="type">Results package provider type attribute establishes the type of ResultsPackage. There are four options.</param>
      public ResultsPackageDescriptor(IResultsProvider provider, string packageName, Guid packageGuid, Uri uri, List<ElementId> elements, List<ElementId> loads,
         UnitsSystem unitsSystem, ResultsPackageProviderType type = ResultsPackageProviderType.Static)
      {
         Provider = provider;
         URI = uri;
         Type = type;
         this.elements = elements;
         this.loads = loads;
         PackageName = packageName;
         PackageGuid = packageGuid;
         UnitsSystem = unitsSystem;

         ModelName = "";
         ModelInfo = "";
         AnalysisInfo = "";
         AnalysisName = "";
         ProviderName = "";
         PackageDescription = "";
         ResultsPackageTypes = ResultsPackageTypes.All;
         State = ResultsPackageState.New;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="providerGuid">A provider guid that instantiate the Descriptor</param>
      /// <param name="id"> Specifies the ID attribute that establishes an identification for the results package, on the provider and the database. It can't be null. </param>
      /// <param name="packageName">The name of the Descriptor/</param>
      /// <param name="elements">A list of the elements included in the package.</param>
      /// <param name="loads">List that informs about which Load Cases/Jobs/Node/Element/Finite Element Load instance and type are contained in the Results Package. The uniqueness of the different Results Packages is guaranteed by the Load ID value and Load Source type.</param>
      /// <param name="unitsSystem">Specifies the unit system attribute for the Results package. This parameter can't be null.</param>
      /// <param name="type">Results package provider type attribute establishes the type of ResultsPackage. There are four options.</param>
      public ResultsPackageDescriptor(string providerGuid, string id, string packageName, Guid packageGuid, List<ElementId> elements, List<ElementId> loads,
         UnitsSystem unitsSystem, ResultsPackageProviderType type = ResultsPackageProviderType.Static)
      {
         // The provider is looked up by the string form of its GUID among the registered
         // providers. An unregistered GUID leaves Provider null, and the check at the end then
         // throws.
         Provider = ResultsProvidersManager.Providers.Find(p => p.GUID.ToString() == providerGuid);
         ID = id;
         PackageName = packageName;
         PackageGuid = packageGuid;
         Type = type;
         this.elements = elements;
         this.loads = loads;
         UnitsSystem = unitsSystem;

         ModelName = "";
         ModelInfo = "";
         AnalysisInfo = "";
         AnalysisName = "";
         ProviderName = "";
         PackageDescription = "";
         ResultsPackageTypes = ResultsPackageTypes.All;
         State = ResultsPackageState.New;
         // The check comes after all the other fields are set, but because it throws, the caller
         // never receives the half-built descriptor.
         if (Provider == null)
         {
            throw new ArgumentNullException("Provider is not registered.");
         }
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="providerGuid">A provider guid that instantiate the Descriptor</param>
      /// <param name="uri">A substring of the results package URI attribute that identifies the Results Package; after the base API.</param>
      /// <param name="packageName">The name of the Descriptor/</param>
      /// <param name="elements">A list of the elements included in the package.</param>
      /// <param name="loads">List that informs about which Load Cases/Jobs/Node/Element/Finite Element Load instance and type are contained in the Results Package. The uniqueness of the different Results Packages is guaranteed by the Load ID value and Load Source type.</param>
      /// <param name="unitsSystem">Specifies the unit system attribute for the Results package. This parameter can't be null.</param>
      /// <param name="type">Results package provider type attribute establishes the type of ResultsPackage. There are four options.</param>
      public ResultsPackageDescriptor(string providerGuid, Uri uri, string packageName, Guid packageGuid, List<ElementId> elements, List<ElementId> loads,
         UnitsSystem unitsSystem, ResultsPackageProviderType type = ResultsPackageProviderType.Static)
      {
         SetProvider(providerGuid);
         URI = uri;
         PackageName = packageName;
         PackageGuid = packageGuid;
         Type = type;
         this.elements = elements;
         this.loads = loads;
         UnitsSystem = unitsSystem;

         ModelName = "";
         ModelInfo = "";
         AnalysisInfo = "";
         AnalysisName = "";
         ProviderName = "";
         PackageDescription = "";
         ResultsPackageTypes = ResultsPackageTypes.All;
         State = ResultsPackageState.New;
         if (Provider == null)
         {
            throw new ArgumentNullException("Provider is not registered.");
         }
      }
      #endregion

      #region Methods
      /// <summary>
      /// Adds a measurement description.
      /// </summary>
      /// <param name="name">Sets the name for the removed/affected measurement.</param>
      /// <param name="measurementResultType">Determines if the measurement is a removed or affected measurement.</param>
      /// <param name="unitType">Sets the unit type for the measurement.</param>
      /// <param name="displayUnitType">Sets the display unit type for the measurement.</param>
      /// <param name="dependencyType">Sets the measurement dependence.</param>
      public void AddMeasurement(string name, MeasurementResultType measurementResultType, ForgeTypeId unitType, ForgeTypeId displayUnitType,
         MeasurementDependencyType dependencyType)
      {
         // A measurement is identified by the pair of name and result type, so the same name may
         // appear once for each result type.
         if (FindMeasurementIndex(name, measurementResultType) >= 0)
            throw new ArgumentException("Measurement of specified name and result type already exists.");

         Measurements.Add(
            new MeasurementDescription(
               name, displayUnitType, unitType, measurementResultType, dependencyType, "", true)
         );
      }
      internal int FindMeasurementIndex(string name, MeasurementResultType measurementResultType)
      {
         for (int ii = 0; ii < Measurements.Count; ii++)
         {
            MeasurementDescription measurement = Measurements[ii];
            if (measurement.Name == name && measurement.ResultType == measurementResultType)
               return ii;
         }
         return -1;
      }
      /// <summary>
      /// Provides the results package descriptor with a TDR interface for querying, loading, and submitting results. This method is used after construction of the results package descriptor that provides only the basic information.
      /// </summary>
      public void SetProvider(string providerGuid)
      {
         // Provider becomes null when no registered provider has this GUID. This method does not
         // throw in that case.
         Provider = ResultsProvidersManager.Providers.Find(p => p.GUID.ToString() == providerGuid);
      }
      #endregion

      #region Properties
      /// <summary>
      /// Gets and sets the Creation time of PackageDescriptor.
      /// </summary>
      public DateTimeOffset CreationTime
      {
         get { return creationTime; }
         set { creationTime = value; }
      }
      /// <summary>
      /// Gets and sets the PackageName attribute that establishes a unique custom identification for the results package.
      /// </summary>
      /// <seealso cref="Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor"/>
      public string PackageName { get; set; }
      /// <summary>
      /// Gets and sets the PackageDescription attribute that provides a user description for the results package.
      /// </summary>
      public string PackageDescription { get; set; }
      /// <summary>
      /// Gets and sets the PackageGuid attribute that provides a package Guid for the results package.
      /// </summary>
      public Guid PackageGuid { get; set; }
      /// <summary>
      /// Gets and sets the ResultsPackageTypes attribute that establishes the status for the remote results package. 
      /// </summary>
      public ResultsPackageTypes ResultsPackageTypes { get; set; }
      /// <summary>
      /// Gets and sets the name of the virtual ResultsModel/AnalysisCase of database tree (external source from where the results come from) attribute that provides a user description for the results package model.
      /// </summary>
      public string ModelName { get; set; }
      /// <summary>
      /// Gets and sets the ModelInfo attribute that establishes information over the model name. 
      /// </summary>
      public string ModelInfo { get; set; }
      /// <summary>
      /// Gets and sets the AnalysisInfo attribute that establishes information about the analysis and the type of results. 
      /// </summary>
      public string AnalysisInfo { get; set; }
      /// <summary>
      /// Gets and sets the ModelId attribute that provides an optional identification for the results package model.
      /// </summary>
      public Guid ModelId { get; set; }
      /// <summary>
      /// Gets and sets the AnalysisName attribute that establishes the name of the provider analysis for the results package model.
      /// </summary>
      public string AnalysisName { get; set; }
      /// <summary>
      /// Gets and sets the ProviderName attribute that establishes what FEM program has generated the results.
      /// </summary>
      public string ProviderName { get; set; }
      /// <summary>
      /// Returns a unique url for the Descriptor.
      /// </summary>
      public Uri URI { get; private set; }
      /// <summary>
      /// Returns a unique ID for the Descriptor.
      /// </summary>
      public string ID { get; private set; }
      /// <summary>
      /// Set/Gets the Provider on Descriptor.
      /// </summary>
      public IResultsProvider Provider { get; private set; }
      /// <summary>
      /// Set/Gets the Provider Type on Descriptor.
      /// </summary>
      public ResultsPackageProviderType Type { get; private set; }
      /// <summary>
      /// Set/Gets the state of the Descriptor.
      /// </summary>
      public ResultsPackageState State { get; set; }
      /// <summary>
      /// Get/Set the size of the package
      /// </summary>
      public long PackageSize { get; set; }
      /// <summary>
      /// Get/Set the package size-type
      /// </summary>
      public PackageSizeType PackageSizeType { get; set; }
      /// <summary>
      /// Gets and sets the ResultsStatus.
      /// </summary>
      public ResultsStatus ResultsStatus { get; set; }
      /// <summary>
      /// Gets or sets a custom application state value.
      /// </summary>
      public int CustomState { get; set; }
      /// <summary>
      /// Gets or sets ResultsPackage for Descriptor.
      /// </summary>
      /// <seealso cref="ResultsPackage"/>
      public ResultsPackage ResultsPackage { get; set; }
      /// <summary>
      /// Get/Set the Results Units
      /// </summary>
      public UnitsSystem UnitsSystem { get; private set; }
      /// <summary>
      /// Returns a ResultElements for the Descriptor.
      /// </summary>
      public List<ElementId> Elements
      {
         get
         {
            // The list is created on first access, so callers never get null even when the
            // constructor received null.
            if (elements == null)
            {
               elements = new List<ElementId>();
            }
            return elements;
         }
      }
      /// <summary>
      /// Gets the Load list.
      /// </summary>
      public List<ElementId> Loads
      {
         get
         {
            if (loads == null)
            {
               loads = new List<ElementId>();
            }
            return loads;
         }
      }
      /// <summary>
      /// Returns a MeasurementDescriptions for the Descriptor.
      /// </summary>
      /// <seealso cref="Autodesk.Revit.DB.ResultsBuilder.RemoteResults.MeasurementDescription"/>
      public List<MeasurementDescription> Measurements
      {
         get
         {
            if (measurements == null)
               measurements = new List<MeasurementDescription>();
            return measurements;
         }
      }
      #endregion
      private List<MeasurementDescription> measurements;
      private List<ElementId> elements;
      private List<ElementId> loads;

      #region System.Object Overrides
      /// <summary>
      /// Returns the name of the Descriptor.
      /// </summary>
      public override string ToString()
      {
         return PackageName;
      }
      #endregion

   }

   /// <summary>
   /// Provides the information needed to perform an action on the data in a results package.
   /// Actions allowed are: add a results package, add a results package and select it, update a results package, remove a results package, search for a results package, invalidate data, configure the submenu options and show configuration. 
   /// <br></br>
   /// <br></br>
   /// The ADD_PACK action requires sending an input object that matches the pack configuration format; in XML format the pack structure is the same as the one provided in a pack descriptor request without the descriptor headers. The granularity of the configured data is the same as in the pack descriptor and the results resources. It throws an exception if no pack configuration information has been sent or if the information doesn't match the expected format.
   /// <br></br>
   /// <br></br>
   /// The ADD_PACK_SELECT action requires sending an input object that matches the package configuration format, in XML format the pack structure is the same as the one provided in a pack descriptor request without the descriptor headers. The granularity of the configured data is the same as in the pack descriptor and the results resources. This action requests getting the package in return and automatically selecting it. It throws an exception if no pack configuration information has been sent or if the information doesn't match the expected format.
   /// <br></br>
   /// <br></br>
   /// The UPDATE_PACK action requires sending an input object that matches the pack configuration format, in XML format the pack structure is the same as the one provided in a pack descriptor request without the descriptor headers. The granularity of the configured data is the same as in the pack descriptor and the results resources. It throws an exception if no pack configuration information has been sent or if the information doesn't match the expected format.
   /// <br></br>
   /// <br></br>
   /// The REMOVE_PACK action doesn't require any additional input information and eliminates the current results package. The method does nothing if no packages are available. If more than one package is available, the method removes the first package in the list. This method should be called from Revit.CustomUndoablePluginActions. After this call, the data manager will trigger the refreshing of the Revit model by setting to null those parameters managed by Revit which were referring to the results that has been removed.
   /// <br></br>
   /// <br></br>
   /// The SEARCH_PACK action searches for packages by name or guid. It throws an exception if no pack name or guid are provided.\n The method returns a null package if none package is found. If the action is completed successfully, it returns a package descriptor or null. The method does nothing if no packages are available.
   /// <br></br>
   /// <br></br>
   /// The INVALIDATE_DATA action invalidates stored data.\n The method does nothing if no packages are available. If the action is completed successfully, it returns null.
   /// <br></br>
   /// <br></br>
   /// The CONFIGURE_SUBMENU and SHOW_CONFIG actions are reserved for internal use only.
   /// <br></br>
   /// <br></br>
   /// </summary>
   public class ProviderActionArguments
   {
      /// <summary>
      /// DocumentUniqueId is specified by the provider.
      /// </summary>
      public string DocumentUniqueId { get; set; }
      /// <summary>
      /// Descriptors is specified by the provider.
      /// </summary>
      /// <seealso cref="Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor"/>
      public List<ResultsPackageDescriptor> Descriptors { get; set; }
      /// <summary>
      /// object is specified by the provider.
      /// </summary>
      public object Object { get; set; }
   }

   public class ResultsChangedEventArgs : EventArgs
   {
      public ResultsChangedEventArgs(ChangedAction action)
      {
         Action = action;
      }

      public Document Document { get; set; }
      public ChangedAction Action { get; private set; }
      public ICollection<ResultsPackageDescriptor> Descriptors { get; set; }
      public IResultsProvider Provider { get; set; }
      public ICollection<ResultsPackage> Packages { get; set; }
   }
}
