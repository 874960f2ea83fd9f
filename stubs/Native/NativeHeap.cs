// Stand-in for the native core's heap and weak links: operator new/delete hand out zeroed blocks of
// the process heap, and the stand-in keeps the set of live blocks, so that a pointer to a freed
// native object is told from a live one. A ProxyLink is a weak link to a native object: freeing the
// object clears every link to it, so the proxies that reach it through the link see it is gone.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Native
{
    internal static unsafe class NativeHeap
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<IntPtr, ulong> s_live = new Dictionary<IntPtr, ulong>();
        private static readonly Dictionary<IntPtr, HashSet<IntPtr>> s_linksTo = new Dictionary<IntPtr, HashSet<IntPtr>>();
        private static readonly Dictionary<IntPtr, IntPtr> s_linkTarget = new Dictionary<IntPtr, IntPtr>();

        internal static void* Allocate(ulong size)
        {
            long bytes = (long)Math.Max(size, 1UL);
            IntPtr p = Marshal.AllocHGlobal((IntPtr)bytes);
            byte* b = (byte*)p;
            for (long i = 0; i < bytes; i++)
                b[i] = 0;
            lock (s_lock)
                s_live[p] = size;
            return (void*)p;
        }

        internal static void Free(void* pointer)
        {
            if (pointer == null)
                return;
            IntPtr p = (IntPtr)pointer;
            lock (s_lock)
            {
                if (!s_live.Remove(p))
                    throw new InvalidOperationException("The native block 0x" + p.ToString("x") + " is not allocated.");
                Unlink(p);
                if (s_linksTo.TryGetValue(p, out HashSet<IntPtr> links))
                {
                    foreach (IntPtr link in links)
                    {
                        ((ProxyLink*)link)->m_target = null;
                        s_linkTarget.Remove(link);
                    }
                    s_linksTo.Remove(p);
                }
            }
            Marshal.FreeHGlobal(p);
        }

        internal static bool IsLive(void* pointer)
        {
            lock (s_lock)
                return s_live.ContainsKey((IntPtr)pointer);
        }

        /// <summary>Points the weak link at the target (null unlinks it).</summary>
        internal static void Link(ProxyLink* link, void* target)
        {
            lock (s_lock)
            {
                Unlink((IntPtr)link);
                link->m_target = target;
                if (target == null)
                    return;
                if (!s_linksTo.TryGetValue((IntPtr)target, out HashSet<IntPtr> links))
                    s_linksTo[(IntPtr)target] = links = new HashSet<IntPtr>();
                links.Add((IntPtr)link);
                s_linkTarget[(IntPtr)link] = (IntPtr)target;
            }
        }

        /// <summary>The object the weak link points at, or null once that object is freed.</summary>
        internal static void* Target(ProxyLink* link) => link == null ? null : link->m_target;

        private static void Unlink(IntPtr link)
        {
            if (s_linkTarget.TryGetValue(link, out IntPtr target))
            {
                s_linksTo[target].Remove(link);
                s_linkTarget.Remove(link);
            }
        }
    }
}
