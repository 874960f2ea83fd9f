// Stand-in for the host's native external event and the host's queue of raised ones
// (NativeExternalEvents): an event holds its handler and whether it is raised; the host runs each
// raised event's handler once, in the order raised, when it is next idle. The native type's name
// is also a host API type, so it stays out of the global namespace.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.UI;

namespace Native
{
    [NativeCppClass]
    public struct ExternalEvent
    {
        internal IntPtr Handler;
        internal byte Pending;
        internal byte Journalable;
    }

    internal static unsafe class NativeExternalEvents
    {
        private static readonly List<IntPtr> s_raised = new List<IntPtr>();

        internal static ExternalEvent* Create(IExternalEventHandler handler, bool journalable)
        {
            var e = (ExternalEvent*)NativeHeap.Allocate((ulong)sizeof(ExternalEvent));
            e->Handler = GCHandle.ToIntPtr(GCHandle.Alloc(handler));
            e->Journalable = (byte)(journalable ? 1 : 0);
            return e;
        }

        internal static ExternalEventRequest Raise(ExternalEvent* e)
        {
            if (e->Pending != 0)
                return ExternalEventRequest.Pending;
            e->Pending = 1;
            s_raised.Add((IntPtr)e);
            return ExternalEventRequest.Accepted;
        }

        internal static void Destroy(ExternalEvent* e)
        {
            s_raised.Remove((IntPtr)e);
            GCHandle.FromIntPtr(e->Handler).Free();
            NativeHeap.Free(e);
        }

        /// <summary>Runs the handler of every raised event once (events raised meanwhile wait for the next idle time); returns how many ran.</summary>
        internal static int RunRaised(Autodesk.Revit.UI.UIApplication application)
        {
            var raised = new List<IntPtr>(s_raised);
            s_raised.Clear();
            foreach (IntPtr p in raised)
            {
                var e = (ExternalEvent*)p;
                e->Pending = 0;
                var handler = (IExternalEventHandler)GCHandle.FromIntPtr(e->Handler).Target;
                if (e->Journalable != 0)
                    Autodesk.Revit.ApplicationServices.Application.Current?.WriteJournalComment("Jrn.ExternalEvent \"" + handler.GetName() + "\"", false);
                handler.Execute(application);
            }
            return raised.Count;
        }
    }
}
