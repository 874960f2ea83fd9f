using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Static class that works as a event manager for propagating results id container
    /// API vendor event notifications.
    /// </summary>
    public static class ResultsProvidersEventsManager
    {
        private static event ResultsProvidersEvent internalProviderEvent;

        /// <summary>
        /// Open asynchronous operations per kind; Begin events add one and End events take one
        /// away.
        /// </summary>
        private static Dictionary<ResultsProviderOperationType, int> counters =
            new Dictionary<ResultsProviderOperationType, int>();

        /// <summary>
        /// Private method to increment a vendor asynchronous operation counter.
        /// </summary>
        /// <param name="operation">
        /// ResultsProviderOperationType enumerator for define which
        /// operation is being increment.
        /// </param>
        static void IncrementCounter(ResultsProviderOperationType operation)
        {
            if (!counters.ContainsKey(operation))
            {
                counters.Add(operation, 0);
            }
            counters[operation]++;
        }

        /// <summary>
        /// Private method to decrement a vendor asynchronous operation counter.
        /// </summary>
        /// <param name="operation">
        /// ResultsProviderOperationType enumerator for define which
        /// operation is being decrement.
        /// </param>
        static void DecrementCounter(ResultsProviderOperationType operation)
        {
            if (!counters.ContainsKey(operation))
            {
                counters.Add(operation, 0);
                return;
            }
            counters[operation]--;
        }

        /// <summary>
        /// Event to dispatch the notification
        /// </summary>
        public static event ResultsProvidersEvent ProviderEvent
        {
            add
            {
                internalProviderEvent += value;
            }
            remove
            {
                internalProviderEvent -= value;
            }            
        }

        /// <summary>
        /// Public method to raise the event of the results provider.
        /// </summary>
        /// <param name="args"></param>
        public static void RaiseResultsProviderEvent(ResultsProviderEventArgs args)
        {

            if (args.ControlType == ControlType.Async)
            {
                if (args.Type == ResultsProviderEventType.BeginSequence)
                {
                    IncrementCounter(ResultsProviderOperationType.Sequence);
                }
                if (args.Type == ResultsProviderEventType.EndSequence)
                {
                    DecrementCounter(ResultsProviderOperationType.Sequence);
                }
                if (args.Type == ResultsProviderEventType.BeginGet)
                {
                    IncrementCounter(ResultsProviderOperationType.Get);
                }
                if (args.Type == ResultsProviderEventType.EndGet)
                {
                    DecrementCounter(ResultsProviderOperationType.Get);
                }
                if (args.Type == ResultsProviderEventType.BeginUpdate)
                {
                    IncrementCounter(ResultsProviderOperationType.Update);
                }
                if (args.Type == ResultsProviderEventType.EndUpdate)
                {
                    DecrementCounter(ResultsProviderOperationType.Update);
                }
                if (args.Type == ResultsProviderEventType.BeginLoad)
                {
                    IncrementCounter(ResultsProviderOperationType.Load);
                }
                if (args.Type == ResultsProviderEventType.EndLoad)
                {
                    DecrementCounter(ResultsProviderOperationType.Load);
                }
                if (args.Type == ResultsProviderEventType.BeginQuery)
                {
                    IncrementCounter(ResultsProviderOperationType.Query);
                }
                if (args.Type == ResultsProviderEventType.EndQuery)
                {
                    DecrementCounter(ResultsProviderOperationType.Query);
                }
                if (args.Type == ResultsProviderEventType.BeginAction)
                {
                    IncrementCounter(ResultsProviderOperationType.Action);
                }
                if (args.Type == ResultsProviderEventType.EndAction)
                {
                    DecrementCounter(ResultsProviderOperationType.Action);
                }

            }


            if (internalProviderEvent != null)
            {
                ProviderDispatcher dispatcher = ProviderDispatcher.Current;
                if (dispatcher != null && !dispatcher.CheckAccess())
                {
                    // BeginInvoke queues the call and returns, so off the dispatcher thread the
                    // handlers run later and the caller does not wait for them.
                    dispatcher.Dispatcher.BeginInvoke(new System.Action(delegate()
                    {
                        internalProviderEvent(null, args);

                    }));
                }
                else
                {
                    // With no dispatcher, or already on its thread, handlers run right away on the
                    // caller's thread.
                    internalProviderEvent(null, args);
                }
            }
        }

        /// <summary>
        /// Public method to know the asynchronous operation status.
        /// </summary>
        /// <param name="eventType">
        /// Results provider event type of the asynchronous
        /// operation that we want to know the status.
        /// </param>
        /// <returns></returns>
        public static int GetAsyncOperationCounter(ResultsProviderOperationType eventType)
        {
            if (counters.ContainsKey(eventType))
            {
                return counters[eventType];
            }

            return 0;
        }

    }
}
