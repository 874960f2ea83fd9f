using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Keeps the results status of stored packages in step with the model: its updater marks a
    /// package out of date when an element it holds results for is changed or deleted, and its
    /// external event then tells the PackagesStatusChanged listeners, outside the transaction.
    /// A storage whose status was just written explicitly is skipped once.
    /// </summary>
    internal class ResultsBuilderApplication : IUpdater
    {
        internal static ResultsBuilderApplication theResultsBuilderApplication;
        /// <summary>
        /// Keyed by data storage id. Each entry is removed by the first Execute that meets that
        /// package, so it skips one pass only. The bool value is never read here.
        /// </summary>
        internal static Dictionary<ElementId, bool> skipModificationOfStatus = new Dictionary<ElementId, bool>();

        private static ExternalEvent updaterExternalEvent;
        /// <summary>
        /// Execute fills this inside the transaction, and FireChangedStatuses drains it from the
        /// external event.
        /// </summary>
        private static readonly List<KeyValuePair<ResultsAccess, List<Guid>>> changedStatuses = new List<KeyValuePair<ResultsAccess, List<Guid>>>();

        private static readonly UpdaterId updaterId = new UpdaterId(new AddInId(new Guid("7EA55299-97FD-4AC4-9631-BEE440AAB8AC")), new Guid("B5C3F7E4-3D52-4C59-9B0C-4E2A8D1F6A37"));

        internal static void InitializeUpdaterExternalEvent()
        {
            // Until this runs, Execute still queues changed statuses but raises nothing, so no
            // listener hears of them.
            updaterExternalEvent = ExternalEvent.Create(new UpdaterExternalEventHandler());
        }

        internal static void RegisterResultsBuilderUpdater()
        {
            if (theResultsBuilderApplication == null)
            {
                theResultsBuilderApplication = new ResultsBuilderApplication();
            }
            // A second call returns here, so the triggers are never added twice.
            if (UpdaterRegistry.IsUpdaterRegistered(updaterId))
            {
                return;
            }
            UpdaterRegistry.RegisterUpdater(theResultsBuilderApplication, true);
            // The inverted class filter excludes DataStorage elements, where packages are stored,
            // so changes to them do not trigger this updater.
            ElementFilter notStorage = new ElementClassFilter(typeof(DataStorage), true);
            UpdaterRegistry.AddTrigger(updaterId, notStorage, Element.GetChangeTypeGeometry());
            UpdaterRegistry.AddTrigger(updaterId, notStorage, Element.GetChangeTypeElementDeletion());
        }

        public void Execute(UpdaterData data)
        {
            // Modified and deleted ids go into one set, so each package's elements are looked up
            // in constant time.
            HashSet<ElementId> changed = new HashSet<ElementId>(data.GetModifiedElementIds().Concat(data.GetDeletedElementIds()));
            ResultsAccess access = ResultsAccess.CreateResultsAccess(data.GetDocument());
            access.ReadFromES();
            List<Guid> outOfDate = new List<Guid>();
            foreach (ResultsPackage package in access.packages)
            {
                // Remove is true only when an entry existed. That package is then left as it is in
                // this pass, even if its elements changed.
                if (skipModificationOfStatus.Remove(package.dataStorageId))
                {
                    continue;
                }
                // Packages already out of date are not marked or reported again.
                if (package.GetResultsStatus() != ResultsStatus.OutOfDate && package.ElementIds.Any(changed.Contains))
                {
                    package.SetResultsStatus(ResultsStatus.OutOfDate);
                    outOfDate.Add(package.GUID);
                }
            }
            if (outOfDate.Count > 0)
            {
                changedStatuses.Add(new KeyValuePair<ResultsAccess, List<Guid>>(access, outOfDate));
                // Listeners are not called here. The external event runs FireChangedStatuses
                // later, outside the transaction.
                updaterExternalEvent?.Raise();
            }
        }

        internal static void FireChangedStatuses()
        {
            // Works on a snapshot and clears the queue first, so an Execute run during a listener
            // call adds to an empty queue and does not change the list being walked.
            List<KeyValuePair<ResultsAccess, List<Guid>>> pending = new List<KeyValuePair<ResultsAccess, List<Guid>>>(changedStatuses);
            changedStatuses.Clear();
            foreach (KeyValuePair<ResultsAccess, List<Guid>> item in pending)
            {
                item.Key.FirePackagesStatusChanged(item.Value);
            }
        }

        public UpdaterId GetUpdaterId()
        {
            return updaterId;
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.Structure;
        }

        public string GetUpdaterName()
        {
            return "ResultsBuilderUpdater";
        }

        public string GetAdditionalInformation()
        {
            return "Marks results packages out of date when the elements they hold results for change.";
        }

        private class UpdaterExternalEventHandler : IExternalEventHandler
        {
            public void Execute(UIApplication app)
            {
                FireChangedStatuses();
            }

            public string GetName()
            {
                return "ResultsBuilderUpdaterExternalEventHandler";
            }
        }
    }
}
