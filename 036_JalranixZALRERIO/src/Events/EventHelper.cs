/*
 * Raises an internal event one handler at a time so that a cancellation can stop the chain early.
 * Invoke calls each delegate in turn and, after each one, asks EventCanceled whether the arguments
 * now carry an accepted veto. A null event means there are no handlers and no cancel.
 */
using System;

namespace Jalranix.ZALRERIO.Events
{
    public static class EventHelper
    {
        #region Public Methods

        public static void Invoke<TEventArgs>(EventHandler<TEventArgs> temp, TEventArgs eventArgs, Func<TEventArgs, bool> postCondition, out bool cancel) where TEventArgs : IInternalEventArgs
        {
            cancel = false;
            Delegate[] invocationList = temp?.GetInvocationList() ?? (new Delegate[] { });
            foreach (Delegate @delegate in invocationList)
            {
                // DynamicInvoke passes a null sender, and an exception thrown by a handler arrives
                // wrapped in a TargetInvocationException.
                @delegate.DynamicInvoke(null, eventArgs);

                if (EventCanceled(postCondition, eventArgs))
                {
                    cancel = true;
                    return;
                }
            }
        }

        static bool EventCanceled<TEventArgs>(Func<TEventArgs, bool> postCondition, TEventArgs eventArgs) where TEventArgs : IInternalEventArgs
        {
            if (eventArgs is not ICancelableIntEventArgs cancelableEventArgs)
            {
                return false;
            }

            // When the post-condition rejects the arguments, the veto is cleared, so the next
            // handler starts without it.
            if (!postCondition(eventArgs))
            {
                cancelableEventArgs.Cancel = false;
                return false;
            }

            return cancelableEventArgs.Cancel;
        }

        #endregion
    }
}
