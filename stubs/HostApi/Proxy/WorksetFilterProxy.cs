// Stand-in for the other half of the host's WorksetFilterProxy (028 holds the first half): the
// release of the native filter the proxy owns, freed at once on Dispose and handed to the hospice
// when the proxy is finalized.
namespace Autodesk.Revit.Proxy.DB
{
    internal partial class WorksetFilterProxy
    {
        internal virtual unsafe void ReleaseUnmanagedResources(bool disposing)
        {
            global::Native.WorksetFilter* h = m_pOwnedObject;
            if (h == null)
                return;
            if (disposing)
                global::Module1.delete(h, (ulong)sizeof(global::Native.WorksetFilter));
            else
                global::Native.Hospice.Add(global::Module1.mjc(), h);
            m_pOwnedObject = null;
        }
    }
}
