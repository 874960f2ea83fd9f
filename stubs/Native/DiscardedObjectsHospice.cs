// Stand-in for the native core's hospice of discarded objects: a native object whose proxy is
// finalized (on the finalizer thread) is handed here and freed later on the main thread, when the
// host empties the hospice.
using System;
using System.Collections.Generic;

internal struct DiscardedObjectsHospice
{
    private long m_data;
}

namespace Native
{
    internal static unsafe class Hospice
    {
        private static readonly List<IntPtr> s_discarded = new List<IntPtr>();
        private static DiscardedObjectsHospice* s_hospice;

        /// <summary>The one hospice of the session.</summary>
        internal static DiscardedObjectsHospice* Instance
        {
            get
            {
                lock (s_discarded)
                {
                    if (s_hospice == null)
                        s_hospice = (DiscardedObjectsHospice*)NativeHeap.Allocate((ulong)sizeof(DiscardedObjectsHospice));
                    return s_hospice;
                }
            }
        }

        internal static void Add(DiscardedObjectsHospice* hospice, void* discarded)
        {
            if (discarded == null)
                return;
            lock (s_discarded)
                s_discarded.Add((IntPtr)discarded);
        }

        internal static int Count
        {
            get { lock (s_discarded) return s_discarded.Count; }
        }

        /// <summary>Frees the discarded objects.</summary>
        internal static void Empty()
        {
            List<IntPtr> discarded;
            lock (s_discarded)
            {
                discarded = new List<IntPtr>(s_discarded);
                s_discarded.Clear();
            }
            foreach (IntPtr p in discarded)
                NativeHeap.Free((void*)p);
        }
    }
}
