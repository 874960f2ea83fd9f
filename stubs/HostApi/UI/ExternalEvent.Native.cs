// Stand-in for the host API's ExternalEvent, the half that the part 042 lacks: creating the native
// external event over a handler, raising it, and releasing it. A raised event is run once, by
// the host, the next time it is idle (Native.NativeExternalEvents).
using System;
using System.Runtime.InteropServices;

namespace Autodesk.Revit.UI
{
    public partial class ExternalEvent
    {
        private unsafe ExternalEvent(global::Native.ExternalEvent* nativeEvent)
        {
            m_pOwnedObject = nativeEvent;
            m_wpRefObject = new WeakNativeHandle();
        }

        private static unsafe ExternalEvent CreateInternal(IExternalEventHandler handler, [MarshalAs(UnmanagedType.U1)] bool journalable)
        {
            if (handler == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("handler");
            return new ExternalEvent(global::Native.NativeExternalEvents.Create(handler, journalable));
        }

        /// <summary>Asks the host to run the handler when it is idle; Pending while an earlier request waits.</summary>
        public unsafe ExternalEventRequest Raise()
        {
            ExternalEventRequest request = global::Native.NativeExternalEvents.Raise(getValidObject());
            GC.KeepAlive(this);
            return request;
        }

        protected virtual unsafe void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            global::Native.ExternalEvent* owned = m_pOwnedObject;
            m_pOwnedObject = null;
            if (owned != null)
                global::Native.NativeExternalEvents.Destroy(owned);
        }
    }
}
