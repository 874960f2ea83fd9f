// Stand-in for the host's weak reference to a native object (Autodesk.Revit.WeakObjectReference): a
// ProxyLink to the object, which the native heap clears when the object is freed.
namespace Autodesk.Revit
{
    public class WeakObjectReference : System.IDisposable
    {
        private unsafe ProxyLink* m_link;

        internal unsafe WeakObjectReference(void* target)
        {
            m_link = (ProxyLink*)global::Module1.@new((ulong)sizeof(ProxyLink));
            global::Native.NativeHeap.Link(m_link, target);
        }

        internal unsafe bool isValid() => m_link != null && global::Native.NativeHeap.Target(m_link) != null;

        /// <summary>The object referred to, or null once it is freed.</summary>
        internal unsafe void* getValidPtr()
        {
            global::Module1.validateManagedInstance(m_link);
            return global::Native.NativeHeap.Target(m_link);
        }

        public unsafe void Dispose()
        {
            if (m_link != null)
            {
                global::Native.NativeHeap.Link(m_link, null);
                global::Module1.delete(m_link, (ulong)sizeof(ProxyLink));
                m_link = null;
            }
            System.GC.SuppressFinalize(this);
        }
    }
}
