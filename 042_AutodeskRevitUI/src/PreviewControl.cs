using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.UI
{
    internal partial class PreviewHwndHost : HwndHost
    {
        /// <summary>
        /// The pointer to the corresponding ADocument object.
        /// </summary>
        unsafe private ADocument* m_pADocument = null;
        /// <summary>
        /// The Id of the view being previewed.
        /// </summary>
        private ElementId m_viewId = null;
        /// <summary>
        /// The handle of the child window.
        /// </summary>
        IntPtr m_hwndHost = IntPtr.Zero;
        /// <summary>
        /// The scrollbar visibility of the preview.
        /// </summary>
        ScrollbarVisibility m_scrollbarVisibility;

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            destroyHwndWindow();
        }

        /// <summary>
        /// Tears down the native preview view only if it exists and was created, then destroys the
        /// child window. It may run from both Unloaded and Dispose, so the checks keep the native
        /// view from being deleted twice.
        /// </summary>
        internal unsafe void destroyHwndWindow()
        {
            MFCDlgView* pesnvctrl = NativeMethods.getPreviewDlgView();
            if (null != pesnvctrl && NativeMethods.isPreviewDlgViewCreated(pesnvctrl))
            {
                NativeMethods.onDestroyPreview(pesnvctrl);
                NativeMethods.destroyPreviewDlgView(pesnvctrl);
                NativeMethods.delete((void*)pesnvctrl, 2ul);
            }
            // Runs even when no preview view exists, so the host child window is still destroyed.
            NativeMethods.DestroyWindow(m_hwndHost.ToInt64());
            GC.KeepAlive(this);
        }

        internal IntPtr getHwndHost()
        {
            return m_hwndHost;
        }

        internal ScrollbarVisibility ScrollbarVisibility
        {
            get { return m_scrollbarVisibility; }
            set { m_scrollbarVisibility = value; }
        }
    }

    public class PreviewControl : UserControl, System.IDisposable
    {
        /// <summary>
        /// The ElementId of the view being previewed.
        /// </summary>
        private ElementId m_viewId = null;

        /**
        * \ingroup RevitAPIUIMethods
        */
        public PreviewControl(Document document, ElementId viewId)
        {
            if (null == document)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\APIPreviewControl.cpp", 153, "Autodesk::Revit::UI::PreviewControl::PreviewControl"),
                    "dbDocument");
            }
            if (viewId == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\APIPreviewControl.cpp", 156, "Autodesk::Revit::UI::PreviewControl::PreviewControl"),
                    "viewId");
            }

            // Check if there is a already created preview control in a modal ancestor, at the point of creating a new one
            // this is because Revit does not support more than one preview control.
            if (NativeMethods.hasDesktopMFCViewPreviewControlInModalAncestor())
            {
                throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\APIPreviewControl.cpp", 160, "Autodesk::Revit::UI::PreviewControl::PreviewControl"),
                    "Revit does not support more than one preview control, and there is already one active.");
            }
            // The field is set only after every check passes, so a rejected construction leaves
            // nothing half set.
            m_viewId = viewId;
            PreviewHwndHost host = new PreviewHwndHost(document, viewId);
            Content = host;
            // Native resources are released when the control is unloaded even if Dispose is never
            // called.
            Unloaded += new RoutedEventHandler(viewControl_UnLoaded);
        }
        /// <summary>
        /// Provides the view Id.
        /// </summary>
        public ElementId ViewId
        {
            get { return m_viewId; }
        }

        public ScrollbarVisibility ScrollbarVisibility
        {
            get
            {
                PreviewHwndHost host = Content as PreviewHwndHost;
                // Content is expected to stay the host set in the constructor; anything else is
                // treated as an internal error.
                if (null == host)
                {
                    throw new Autodesk.Revit.Exceptions.InternalException(
                        new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\APIPreviewControl.cpp", 193, "Autodesk::Revit::UI::PreviewControl::ScrollbarVisibility::get"),
                        "Invalid content.");
                }
                ScrollbarVisibility result = host.ScrollbarVisibility;
                GC.KeepAlive(this);
                return result;
            }
        }

        private void releaseResources()
        {
            viewControl_UnLoaded(this, null);
        }

        /// <summary>
        /// Called from both the Unloaded event and Dispose. The handler is detached afterwards, so
        /// a later unload does not repeat the teardown.
        /// </summary>
        private void viewControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            PreviewHwndHost host = Content as PreviewHwndHost;
            if (null != host)
            {
                host.destroyHwndWindow();
            }
            Unloaded -= new RoutedEventHandler(viewControl_UnLoaded);
        }
        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        Releases the resources used by the PreviewControl.
        \endif
        \ingroup RevitAPIUIMethods
        */
        protected virtual void Dispose(bool disposing)
        {
            // Cleanup happens only on the explicit Dispose path; a finalizer-style call with false
            // does nothing.
            if (disposing)
            {
                releaseResources();
            }
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        Releases all resources used by this PreviewControl
        \endif
        \ingroup RevitAPIUIMethods
        */
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
