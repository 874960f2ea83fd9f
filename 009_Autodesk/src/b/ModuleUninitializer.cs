/*
 * Keeps one process-wide stack of cleanup handlers and runs them all when the app domain unloads
 * or the process exits. AddHandler pushes a handler under a lock. The constructor hooks both
 * events to SingletonDomainUnload, which invokes the handlers under the same lock, newest first.
 */
using System;
using System.Collections;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace b;

internal class ModuleUninitializer : Stack
{
    private static object @lock = new object();

    internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

    [PrePrepareMethod]
    [SecurityCritical]
    private void SingletonDomainUnload(object source, EventArgs arguments)
    {
        bool lockTaken = false;
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref lockTaken);
            IEnumerator enumerator = GetEnumerator();
            try
            {
                // Stack enumerates the last-pushed handler first. Handlers stay on the stack after
                // running, so each raise of either event runs them all again. A handler that calls
                // AddHandler would change the stack mid-enumeration, and the enumerator would
                // throw.
                while (enumerator.MoveNext())
                {
                    ((EventHandler)enumerator.Current).Invoke(source, arguments);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(@lock);
            }
        }
    }

    [SecuritySafeCritical]
    internal void AddHandler(EventHandler handler)
    {
        bool lockTaken = false;
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref lockTaken);
            // Prepares the delegate ahead of time so it can run on the unload path without further
            // compilation.
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(@lock);
            }
        }
    }

    [SecuritySafeCritical]
    private ModuleUninitializer()
    {
        EventHandler eventHandler = SingletonDomainUnload;
        AppDomain.CurrentDomain.DomainUnload += eventHandler;
        AppDomain.CurrentDomain.ProcessExit += eventHandler;
    }
}
