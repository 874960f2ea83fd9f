/*
 * Wraps a UIDocumentProxy and forwards members such as IsValidObject to it. The proxy comes either
 * from casting an object supplied internally or from Module1 factory calls that take a Document or
 * no argument. Dispose(true) leads through disposeManaged to ReleaseUnmanagedResources(true),
 * which disposes the proxy. The Dispose(false) path reaches ReleaseUnmanagedResources(false) and
 * disposes nothing. The Selection property in the partial class creates one Selection wrapper per
 * UIDocument on first access and stores it in m_pSelection.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit;
using Autodesk.Revit.Exceptions;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument : IDisposable
    {
        #region Class Private Members

        /// <summary>
        /// Created lazily by the Selection getter and then reused for every later access.
        /// </summary>
        Autodesk.Revit.UI.Selection.Selection m_pSelection = null;
        internal Autodesk.Revit.Proxy.UI.UIDocumentProxy m_proxy = null;

        #endregion

        #region Class Constructors

        internal UIDocument(object proxy) 
        {
            // If the object is not a UIDocumentProxy, m_proxy stays null, and IsValidObject later
            // fails with a NullReferenceException.
            m_proxy = proxy as UIDocumentProxy;
        }

        /// <summary>
        /// Constructor of UIDocument class.
        /// </summary>
        /// <param name="document">A Document object to construct UIDocument.</param>
        public UIDocument(Autodesk.Revit.DB.Document document)
        {
             m_proxy = Module1.createUIDocumentProxy(document);
        }

        internal UIDocument()
        {
             m_proxy = Module1.createUIDocumentProxy();
        }
        #endregion

        #region Dispose() Pattern

        /// <summary>
        /// Passes true, which is the only route by which the proxy gets disposed.
        /// </summary>
        private void disposeManaged()
        {
            ReleaseUnmanagedResources(true);
        }

        /// <summary>
        /// Passes false, so ReleaseUnmanagedResources skips the proxy and only keeps this object
        /// alive.
        /// </summary>
        private void disposeUnmanaged()
        {
            ReleaseUnmanagedResources(false);
        }

        /// <inheritdoc/>
        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The field is copied into a local and read once before the null check.
                UIDocumentProxy proxy = this.m_proxy;
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
            // Keeps this object reachable until this point, so it cannot be collected while the
            // release is still running.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Releases the resources held by this object.
        /// </summary>
        /// <param name="disposing">True when called from Dispose().</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposeManaged();
            }
            else
            {
                disposeUnmanaged();
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            // Called after the managed release so the runtime does not finalize this object again.
            GC.SuppressFinalize(this);
        }

        public static IFamilyLoadOptions GetRevitUIFamilyLoadOptions()
        {
            return Document.GetRevitUIFamilyLoadOptions();
        }

        public void RequestViewChange( Autodesk.Revit.DB.View view )
        {
            ViewChangeImpl( view, false );
        }

        /// <summary>
        /// Prompts for the placement of given family symbol.
        /// It will start a Revit command.
        /// </summary>
        /// <param name="familySymbol">familySymbol</param>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            PromptForFamilyInstancePlacementInternal(familySymbol, null);
        }

        #endregion

        #region Class Implementation
        
        /// <summary>
        /// Specifies whether the object represents a valid entity.
        /// </summary>
        /// <value>True if the object is valid.</value>
        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Forwards to the proxy; a null proxy makes this throw before KeepAlive runs.
                bool bResult = this.getProxyAsUIDocumentProxy().IsValidObject;
                // Keeps this wrapper reachable until the proxy read has finished.
                GC.KeepAlive(this);
                return bResult;
            }
        }

        internal UIDocumentProxy getProxy()
        {
            return this.m_proxy;
        }

        internal UIDocumentProxy getProxyAsUIDocumentProxy()
        {
            return getProxy();
        }
        #endregion


    }
}
