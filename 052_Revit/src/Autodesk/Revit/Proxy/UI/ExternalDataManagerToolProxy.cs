/*
 * Wraps a native ExternalDataManagerTool that the proxy always owns. The pointer can be adopted
 * directly, or created by Module1.ojw from a command id or from another proxy's tool. There is no
 * weak reference: once the owned pointer is released, getValidObject throws
 * InvalidObjectExceptionProxy. Release calls Module1.stm and then Module1.delete. On the finalizer
 * path the pointer may instead be handed to Module1.qcd, depending on what Module1.uuh and
 * Module1.uug report.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit.Proxy.UI
{
    internal class ExternalDataManagerToolProxy : IDisposable
    {
        /// <summary>
        /// Adopts the pointer as owned, so this proxy will release it; a null pointer makes every
        /// later access throw.
        /// </summary>
        internal unsafe ExternalDataManagerToolProxy(global::ExternalDataManagerTool* @object) { m_pOwnedObject = @object; }
        protected unsafe global::ExternalDataManagerTool* m_pOwnedObject;
        /// <summary>
        /// getNativeObjectAsExternalDataManagerCommandId on commandId runs before Module1.ojw, so
        /// any failure it raises is thrown before a tool is created.
        /// </summary>
        internal unsafe ExternalDataManagerToolProxy(ExternalDataManagerCommandIdProxy commandId)
        {
            m_pOwnedObject = global::Module1.ojw(commandId.getNativeObjectAsExternalDataManagerCommandId());
            global::System.GC.KeepAlive(this);
        }
        /// <summary>
        /// getNativeObjectAsExternalDataManagerTool throws if other is disposed, so a disposed
        /// proxy cannot be copied.
        /// </summary>
        internal unsafe ExternalDataManagerToolProxy(ExternalDataManagerToolProxy other)
        {
            m_pOwnedObject = global::Module1.ojw(other.getNativeObjectAsExternalDataManagerTool());
            global::System.GC.KeepAlive(this);
        }
        ~ExternalDataManagerToolProxy() { ReleaseUnmanagedResources(disposing: false); }
        /// <summary>
        /// Explicit disposal calls Module1.stm and then Module1.delete with 24. On the finalizer
        /// path, a non-null Module1.uuh result sends the pointer to Module1.qcd with Module1.spj of
        /// that result. Otherwise the same two calls run only when Module1.uug returns true. If
        /// neither holds, the pointer is dropped without a call.
        /// </summary>
        internal unsafe virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::ExternalDataManagerTool* owned = m_pOwnedObject;
            if (owned != null)
            {
                if (disposing)
                {
                    {
                        global::ExternalDataManagerTool* p = owned;
                        global::Module1.stm(p);
                        global::Module1.delete(p, 24L);
                    }
                }
                else if (global::Module1.uuh() != null)
                {
                    global::Module1.qcd(global::Module1.spj(global::Module1.uuh()), m_pOwnedObject);
                }
                else if (global::Module1.uug())
                {
                    owned = m_pOwnedObject;
                    {
                        global::ExternalDataManagerTool* p = owned;
                        if (p != null)
                        {
                            global::Module1.stm(p);
                            global::Module1.delete(p, 24L);
                        }
                    }
                }
                // Cleared on every route, so Dispose followed by any later call does nothing.
                m_pOwnedObject = null;
            }
        }
        /// <summary>
        /// Only the owned pointer is checked, because this class has no weak reference to fall back
        /// on.
        /// </summary>
        protected unsafe global::ExternalDataManagerTool* getValidObject()
        {
            global::ExternalDataManagerTool* p = this.m_pOwnedObject;
            if (p == null)
            {
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIExternalDataMgrToolProxy.cpp", 175, "Autodesk::Revit::Proxy::UI::ExternalDataManagerToolProxy::getValidObject"), "Cannot access disposed object of type ExternalDataManagerTool.");
            }
            return p;
        }
        internal unsafe global::ExternalDataManagerTool* getNativeObjectAsExternalDataManagerTool()
        {
            return getValidObject();
        }
        /// <summary>
        /// Both branches make the same call with the flag, since the owned pointer is the only
        /// resource.
        /// </summary>
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseUnmanagedResources(disposing: true);
            }
            else
            {
                ReleaseUnmanagedResources(disposing: false);
            }
        }
        public void Dispose()
        {
            // SuppressFinalize stops the finalizer from repeating the release; KeepAlive holds
            // this instance until disposal completes.
            Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
