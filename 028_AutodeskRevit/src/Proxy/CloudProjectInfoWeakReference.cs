using System;
namespace Autodesk.Revit.Proxy
{
    /// <summary>
    /// Holds a native weak pointer to a CloudProjectInfo and never owns the information itself.
    /// </summary>
    internal class CloudProjectInfoWeakReference : System.IDisposable
    {
        private unsafe CloudProjectInfoWeakPointer* m_weakPtr;
        internal unsafe bool isValid()
        {
            return m_weakPtr != null && Module1.mdy((ProxyLink*)m_weakPtr) != null;
        }
        internal unsafe CloudProjectInfo* getValidPtr()
        {
            Module1.validateManagedInstance((void*)m_weakPtr);
            CloudProjectInfo* h = (CloudProjectInfo*)Module1.mdy((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance((void*)h);
            System.GC.KeepAlive(this);
            return h;
        }
        public unsafe void Dispose()
        {
            try
            {
                if (m_weakPtr != null)
                {
                    Module1.kwd(m_weakPtr, 1u);
                }
            }
            finally
            {
                m_weakPtr = null;
            }
            System.GC.SuppressFinalize(this);
        }
    }
}
