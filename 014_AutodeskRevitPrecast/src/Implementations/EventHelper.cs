/*
 * Runs each subscriber of a public precast event one at a time, each inside its own engine
 * transaction on the document, and detaches subscribers that misbehave. A subscriber is removed in
 * three cases: the post-condition check on the internal event args fails after it ran, it throws a
 * non-critical exception, or an engine transaction exception escapes while it runs. A thrown
 * exception arrives wrapped in TargetInvocationException because the subscriber is called through
 * DynamicInvoke. Each failure is written to Trace together with the stack frames below the
 * invoking method. When a cancelable event's args report cancellation, the remaining subscribers
 * are not called.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.Exceptions;
using Document = Autodesk.Revit.DB.Document;

namespace Autodesk.RevitPrecast.Implementations;

internal static class EventHelper
{
    /// <summary>
    /// Joined with callerName, this locates the invoking method's frame in a stack trace, so that
    /// only the frames after it are traced.
    /// </summary>
    const string _fullyQualifiedClassName = "Jalranix.ZALRERIO.Implementations.EventHelper";

    internal static void Invoke<TEventArgs, TIntEventArgs>(Document document, EventHandler<TEventArgs>? handlers, string eventName, Action<EventHandler<TEventArgs>> handlerRemover, object sender, TEventArgs eventArgs, Func<TIntEventArgs, bool> postConditionOnCancel, Action<TEventArgs> postHandler, [CallerMemberName] string callerName = "")
        where TEventArgs : PrecastEventArgs
        where TIntEventArgs : class, IInternalEventArgs
    {
        if (handlers is null)
            return;

        // Walking the invocation list, instead of raising the delegate once, gives each subscriber
        // its own transaction and lets a failing one be dropped while the others still run.
        foreach (var rawHandler in handlers.GetInvocationList())
        {
            try
            {
                var intEventArgs = eventArgs.InternalEventArgs as TIntEventArgs;
                using (var transaction = ItTransactionManager.Instance.start(document, "Revit Precast Event"))
                {
                    rawHandler.DynamicInvoke(sender, eventArgs);
                    postHandler(eventArgs);
                    // A failed post-condition removes the handler, but the transaction is still
                    // committed, so that handler's changes are kept.
                    if (!postConditionOnCancel(intEventArgs!))
                        HandleBadHandler(rawHandler, eventName, handlerRemover);
                    transaction.commit();
                }

                // This check runs after the transaction has committed, so a cancelling handler's
                // changes stay. With two handlers where the first cancels, the second is never
                // called.
                if (intEventArgs!.IsCancelable && eventArgs.InternalCancel)
                    break;
            }
            // handle special case where an exception is thrown inside the event handler
            // then the pre or post conditions are not satisfied
            // then the transaction is rolled back and the exception is thrown
            // we need to catch the Add-In Exception since in this case the exception is wrapped in a TargetInvocationException
            // the same issue happens for all of our custom transaction exceptions, which are IPC exceptions on higher level apis
            catch (TargetInvocationException ex) when (!ExceptionIsCritical(ex))
            {
                // Any exception not matched by either filter leaves the loop and propagates; the
                // using block disposes the transaction on the way out.
                TraceException(rawHandler, ex, callerName);
                HandleBadHandler(rawHandler, eventName, handlerRemover);
            }
            catch (ItException ex) when (IsTransactionException(ex))
            {
                TraceException(rawHandler, ex, callerName);
                HandleBadHandler(rawHandler, eventName, handlerRemover);
            }
        }
    }

    internal static void Invoke<TEventArgs, TIntEventArgs>(Document document, EventHandler<TEventArgs>? handlers, string eventName, Action<EventHandler<TEventArgs>> handlerRemover, object sender, TEventArgs eventArgs, Func<TIntEventArgs, bool> postConditionOnCancel, [CallerMemberName] string callerName = "")
        where TEventArgs : PrecastEventArgs
        where TIntEventArgs : class, IInternalEventArgs
    {
        Invoke(document, handlers, eventName, handlerRemover, sender, eventArgs, postConditionOnCancel, (TEventArgs _) => { }, callerName);
    }

    /// <summary>
    /// Overload for the shop drawing events, whose shared TrueCondition takes any argument.
    /// </summary>
    internal static void Invoke<TEventArgs>(Document document, EventHandler<TEventArgs>? handlers, string eventName, Action<EventHandler<TEventArgs>> handlerRemover, object sender, TEventArgs eventArgs, Func<object, bool> postConditionOnCancel, [CallerMemberName] string callerName = "")
        where TEventArgs : PrecastEventArgs
    {
        Invoke<TEventArgs, IInternalEventArgs>(document, handlers, eventName, handlerRemover, sender, eventArgs, postConditionOnCancel, callerName);
    }

    private static bool IsTransactionException(Exception e) =>
        e is ItTransactionException or ItTransactionRollbackException or ItTransactionCommitException;

    private static void TraceException(Delegate handler, Exception ex, string callerName)
    {
        Trace.WriteLine("Exception in EventHandler: " + handler.Method.Name + " from " + (handler.Method.DeclaringType?.AssemblyQualifiedName ?? string.Empty));
        Trace.WriteLine((ex.GetType().ToString() ?? string.Empty) + ": " + ex.Message);
        var stackLines = new StackTrace(ex).ToString().Split(["\n"], StringSplitOptions.None).ToList();
        string invokeName = _fullyQualifiedClassName + "." + callerName;
        // FindIndex returns -1 when no frame mentions the invoking method, so i starts at 0 and
        // the whole trace is written.
        for (int i = stackLines.FindIndex(line => line.Contains(invokeName)) + 1; i < stackLines.Count; ++i)
            Trace.WriteLine(stackLines[i]);
    }
    /// <summary>
    /// Returns true only when e has an inner exception and e itself is an OutOfMemoryException or
    /// ThreadAbortException; without an inner exception it always returns false.
    /// </summary>
    private static bool ExceptionIsCritical(Exception e)
    {
        if (e?.InnerException is not null)
            return e is OutOfMemoryException or ThreadAbortException;
        return false;
    }
    internal static void HandleBadHandler<TEventArgs>(Delegate? offendingHandler, string eventName, Action<EventHandler<TEventArgs>> handlerRemover)
    {
        if (offendingHandler is null)
            return;
        if (handlerRemover is null)
            return;

        // Only a delegate of type EventHandler<TEventArgs> can be passed to the remover, so other
        // delegates stay subscribed, yet the removal message below is still written for them.
        if (offendingHandler is EventHandler<TEventArgs> eventHandler)
            handlerRemover(eventHandler);

        Trace.WriteLine("Removed misbehaving event handler from " + eventName + ": " + offendingHandler.Method.Name + " from " + (offendingHandler.Method.DeclaringType?.AssemblyQualifiedName ?? string.Empty));
    }
}
