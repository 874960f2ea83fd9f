/*
 * Disposable managed wrapper holding a pointer to a native AstAutoConnection; Dispose() runs the
 * protected Dispose(true), which calls DeleteNative, then suppresses finalization.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.AutoConnection
{

    public partial class AutoConnection : System.IDisposable
    {
        /// <summary>Native Type: protected: AstAutoConnection * m_pNative</summary>
        unsafe protected AstAutoConnection* m_pNative;

        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Native state is freed only on a disposing call; Dispose(false) does nothing.
            if (disposing)
            {
                this.DeleteNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

#pragma warning restore 1591
