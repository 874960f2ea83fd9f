/*
 * Base for results providers that sends each public IResultsProvider call (Query, Get, Update,
 * Load, Action) to an On* hook that the vendor implements. With ControlType.Sync the hook runs on
 * the caller's thread. With Async a new thread runs the hook and then raises ResultsPackageChanged
 * with AsyncQueryDone, AsyncGetDone, AsyncUpdateDone or AsyncLoadDone. Only Get falls back to
 * ResultsProviderService.ExecuteResultsChanged when no handler is attached. The other async paths
 * raise nothing in that case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Class that implement the basic IResultsProvider functionality. It's implements
    /// all the dispach code for the api method.
    /// </summary>
    /// <example>
    /// We show in the folowing example how to developt a provider using this clase
    /// how to use the class to return a custom abstract result data structures.
    /// <code>
    /// public class CustomResultsBuilderProvider : ResultsProviderBase
    /// {
    ///     //implemented methods ...
    ///             
    ///     public override void OnQuery(
    ///         ResultsPackage package, 
    ///         ICollection&lt;ElementId&gt; elements,
    ///         ICollection&lt;ElementId&gt; loads,
    ///         ICollection&lt;LinearResultType&gt; resultsTypes,
    ///         Document document,
    ///         ControlType controlType)
    ///     {
    ///         //populate the package provided with abstract data structures
    ///         // for the element with BarResultsByPoints objects
    ///     }
    ///     
    ///     //implementation of the other methods ...
    /// }
    /// </code>
    /// </example>
    public abstract class ResultsProviderBase : IResultsProvider
    {
        /// <summary>
        /// ResultsProvidersManager.Register rejects a provider whose GUID or Name matches one
        /// already registered, so both values must be unique across providers.
        /// </summary>
        public abstract System.Guid GUID { get;  }
        public abstract string Name { get;  }
        public abstract string VendorId { get;  }
        public abstract string VendorDescription { get;  }

        /// <summary>
        /// The four OnQuery hooks differ only in how the requested results are selected: linear,
        /// string names, surface or node types. They return nothing, so filling the supplied
        /// package in place is the only way results reach the caller.
        /// </summary>
        public abstract void OnQuery(ResultsPackage package, 
            ICollection<ElementId> elements, 
            ICollection<ElementId> loads,
            ICollection<LinearResultType> resultsTypes, 
            Document document,
            ControlType controlType = ControlType.Sync);
        public abstract void OnQuery(ResultsPackage package, 
            ICollection<ElementId> elements, 
            ICollection<ElementId> loads,
            ICollection<string> resultsNames,
            Document document,
            ControlType controlType = ControlType.Sync);
        public abstract void OnQuery(ResultsPackage package, 
            ICollection<ElementId> elements, 
            ICollection<ElementId> loads,
            ICollection<SurfaceResultType> resultsTypes, 
            Document document,
            ControlType controlType = ControlType.Sync);
        public abstract void OnQuery(ResultsPackage package, 
            ICollection<ElementId> elements, 
            ICollection<ElementId> loads,
            ICollection<NodeResultType> resultsTypes, 
            Document document,
            ControlType controlType = ControlType.Sync);
        /// <summary>
        /// In Sync mode Get returns this list directly; in Async mode it goes into the event
        /// arguments' Descriptors instead.
        /// </summary>
        public abstract List<ResultsPackageDescriptor> OnGet(GetType type, 
            Document document, 
            ControlType controlType = ControlType.Sync);

        /// <summary>
        /// Load passes its collection through unchanged, and its async completion event reports
        /// that same collection in Packages.
        /// </summary>
        public abstract void OnLoad(ICollection<ResultsPackage> packages, 
            Document document,
            ControlType controlType = ControlType.Sync);

        /// <summary>
        /// Action forwards here on the caller's thread with no Async branch, whatever the action.
        /// </summary>
        public abstract object OnAction(ProviderAction action, object actionObject = null);

        /// <summary>
        /// The empty default lets providers skip overriding it. Update still raises AsyncUpdateDone
        /// in Async mode even when this does nothing.
        /// </summary>
        public virtual void OnUpdate(UpdateType updateType, 
            Document document, 
            ICollection<ResultsPackageDescriptor> descriptors, 
            ControlType controlType = ControlType.Sync)
        { }

        /// <summary>
        /// In Async mode this returns before any results exist, and the package is filled later on
        /// the worker thread. For example, Query(pkg, ..., ControlType.Async) returns at once. When
        /// OnQuery finishes, subscribers receive Packages = [pkg], the same instance the caller
        /// holds.
        /// </summary>
        public virtual void Query(ResultsPackage package, 
            ICollection<ElementId> elements, 
            ICollection<ElementId> loads,
            ICollection<LinearResultType> resultsTypes, 
            Document document, 
            ControlType controlType = ControlType.Sync)
        {
            // Any other value, including the default Sync, takes the synchronous branch.
            if (controlType == ControlType.Async)
            {
                 // Each Async call starts its own thread, which is never joined, so several
                 // queries can run at the same time on one provider.
                 new Thread(delegate()
                    {
                        // controlType is passed on as Async, so the hook can tell that it is
                        // running off the calling thread.
                        this.OnQuery(package, elements, loads, resultsTypes, document, controlType);
                        // With no subscriber, Query's completion goes unreported; unlike Get,
                        // there is no ResultsProviderService fallback here.
                        if (ResultsPackageChanged != null)
                        {
                            // Handlers run on this worker thread, not on the thread that called
                            // Query.
                            ResultsPackageChanged(this, new ResultsChangedEventArgs(ChangedAction.AsyncQueryDone)
                            {
                                Provider = this,
                                Packages = new List<ResultsPackage>() { package },
                                Document = document
                            });
                        }
                    }).Start();

            }
            else
            {
                // The sync path raises no event, and the package is complete as soon as this
                // returns.
                this.OnQuery(package, elements, loads, resultsTypes, document, controlType);
            }
        }
        /// <summary>
        /// Follows the same pattern as the linear overload, but results are selected by name
        /// strings.
        /// </summary>
        public virtual void Query(ResultsPackage package, 
            ICollection<ElementId> elements, 
            ICollection<ElementId> loads,
            ICollection<string> resultsNames, 
            Document document, 
            ControlType controlType = ControlType.Sync)
        {
            if (controlType == ControlType.Async)
            {
                new Thread(delegate()
                {
                    this.OnQuery(package, elements, loads, resultsNames, document, controlType);
                    if (ResultsPackageChanged != null)
                    {
                        ResultsPackageChanged(this, new ResultsChangedEventArgs(ChangedAction.AsyncQueryDone)
                        {
                            Provider = this,
                            Packages = new List<ResultsPackage>() { package },
                            Document = document
                        });
                    }
                }).Start();
            }
            else
            {
                this.OnQuery(package, elements, loads, resultsNames, document, controlType);
            }
        }
        /// <summary>
        /// Follows the same pattern for surface result types.
        /// </summary>
        public virtual void Query(ResultsPackage package, 
            ICollection<ElementId> elements,
            ICollection<ElementId> loads,
            ICollection<SurfaceResultType> resultsTypes, 
            Document document, 
            ControlType controlType = ControlType.Sync)
        {
            if (controlType == ControlType.Async)
            {
                new Thread(delegate()
                {
                    this.OnQuery(package, elements, loads, resultsTypes, document, controlType);
                    if (ResultsPackageChanged != null)
                    {
                        ResultsPackageChanged(this, new ResultsChangedEventArgs(ChangedAction.AsyncQueryDone)
                        {
                            Provider = this,
                            Packages = new List<ResultsPackage>() { package },
                            Document = document
                        });
                    }
                }).Start();
            }
            else
            {
                this.OnQuery(package, elements, loads, resultsTypes, document, controlType);
            }
        }
        /// <summary>
        /// Follows the same pattern for node result types.
        /// </summary>
        public virtual void Query(ResultsPackage package,
            ICollection<ElementId> elements,
            ICollection<ElementId> loads,
            ICollection<NodeResultType> resultsTypes, 
            Document document, 
            ControlType controlType = ControlType.Sync)
        {
            if (controlType == ControlType.Async)
            {
                new Thread(delegate()
                {
                    OnQuery(package, elements, loads, resultsTypes, document, controlType);
                    if (ResultsPackageChanged != null)
                    {
                        ResultsPackageChanged(this, new ResultsChangedEventArgs(ChangedAction.AsyncQueryDone)
                        {
                            Provider = this,
                            Packages = new List<ResultsPackage>() { package },
                            Document = document
                        });
                    }
                }).Start();
            }
            else
            {
                OnQuery(package, elements, loads, resultsTypes, document, controlType);
            }
        }
        
        /// <summary>
        /// In Async mode this returns null at once and delivers the descriptors only through the
        /// AsyncGetDone notification. Callers must not read that null as "no packages".
        /// </summary>
        public virtual List<ResultsPackageDescriptor> Get(GetType type, Document document, ControlType controlType = ControlType.Sync)
        {
            if (controlType == ControlType.Async)
            {
               new Thread(delegate()
               { 
                   // OnGet runs inside the object initializer, so the descriptors are computed on
                   // the worker thread before any notification is sent.
                   ResultsChangedEventArgs arg = new ResultsChangedEventArgs(ChangedAction.AsyncGetDone)
                   {
                       Provider = this,
                       Descriptors = OnGet(type, document, controlType),
                       Document = document
                   };

                   //If the event handler is not defined from the results provider, we use the
                   //ResultsProviderService Mechanism to notify (Asynchronous dispatch)
                   if (ResultsPackageChanged != null)
                   {
                       ResultsPackageChanged(this, arg);
                   }
                   else
                   {
                       // ExecuteResultsChanged marshals to ProviderDispatcher.Current when needed,
                       // then queues the argument and raises an external event. OnProviderEvent
                       // therefore handles it later rather than on this thread.
                       ResultsProviderService.ExecuteResultsChanged(arg);
                   }


               }).Start();
               // Null here only signals that the result will arrive through a notification.
               return null;
            }
            else
            {
                return OnGet(type, document, controlType);
            }
        }
        /// <summary>
        /// The async completion reports the same descriptors collection that was passed in, not a
        /// refreshed one.
        /// </summary>
        public virtual void Update(UpdateType updateType, 
            Document document, 
            ICollection<ResultsPackageDescriptor> descriptors, 
            ControlType controlType = ControlType.Sync)
        {
            if (controlType == ControlType.Async)
            {
                new Thread(delegate()
                {
                    OnUpdate(updateType, document, descriptors, controlType);
                    if (ResultsPackageChanged != null)
                    {
                        ResultsPackageChanged(this, new ResultsChangedEventArgs(ChangedAction.AsyncUpdateDone)
                        {
                            Provider = this,
                            Descriptors = descriptors,
                            Document = document
                        });
                    }
                }).Start();
            }
            else
                OnUpdate(updateType, document, descriptors, controlType);
        }
        /// <summary>
        /// The Async path raises AsyncLoadDone only after OnLoad returns on the worker thread.
        /// </summary>
        public virtual void Load(ICollection<ResultsPackage> packages, Document document, 
            ControlType controlType = ControlType.Sync)
        {
            if (controlType == ControlType.Async)
            {
                new Thread(delegate()
                    {
                        OnLoad(packages, document, controlType);
                        if (ResultsPackageChanged != null)
                        {
                            ResultsPackageChanged(this, new ResultsChangedEventArgs(ChangedAction.AsyncLoadDone)
                            {
                                Provider = this,
                                Packages = packages,
                                Document = document
                            });
                        }
                    }).Start();

            }
            else
                OnLoad(packages, document, controlType);
        }

        #region Events
        /// <summary>
        /// One event carries every async completion and every RaiseResultsPackageChanged call. The
        /// ChangedAction in the arguments tells subscribers which operation finished.
        /// </summary>
        public event ResultsChanged ResultsPackageChanged;

        /// <summary>
        /// Protected method to notify the results package changed
        /// event
        /// </summary>
        /// <param name="arguments">Event arguments for the notification</param>
        /// <remarks>
        /// This method is protected to guaranty that everyone raise the event,
        /// but only from the vendor provider class.
        /// </remarks>
        protected void RaiseResultsPackageChanged(ResultsChangedEventArgs arguments)
        {
            // Does nothing when no handler is attached. Subclasses need this helper because C#
            // lets only the declaring class invoke the event.
            if (ResultsPackageChanged != null)
            {
                ResultsPackageChanged(this, arguments);
            }
        }
        #endregion

        #region IResultsProvider Members

        /// <summary>
        /// Passes straight through to OnAction on the caller's thread and returns its result
        /// unchanged.
        /// </summary>
        public object Action(ProviderAction action, object actionObject = null)
        {
            return OnAction(action, actionObject);
        }

        #endregion

        #region IResultsProvider Members


        /// <summary>
        /// The base always reports Accessible; override this to report another status.
        /// </summary>
        public virtual ProviderStatus Status
        {
            get
            {
                return ProviderStatus.Accessible;
            }
        }

        #endregion
    }
}
