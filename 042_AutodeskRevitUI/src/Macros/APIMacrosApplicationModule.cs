/*
 * Gives macro modules an abstract base that is both a UIApplication and an IEntryPoint. Initialize
 * receives a UIApplication and the add-in folder, and binds this object to the same native UI
 * application as the one passed in. Each explicit IEntryPoint call goes to a public virtual method
 * ending in EO, whose default body calls a protected virtual hook that does nothing, so a subclass
 * can override at either level. Every ribbon tab and panel override throws
 * InvalidOperationException, because macros cannot customize the ribbon. MacrosHelper wraps a
 * native document pointer in a UIDocument.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.DB.Macros;
using Autodesk.Revit.Exceptions;
using System.Collections.Generic;
using Autodesk.Windows;

namespace Autodesk.Revit.UI.Macros
{
    /**
    \if UIAPI_INCLUDE_HTML
    \ingroup RevitAPIUIClasses
    \endif
       
    \if UIAPI_INCLUDE_HTML
    <h1>Introduction</h1>
    This class implements the IEntryPoint interface used by macros to communicate with the Revit application,
    which calls it to initialize and shut down as required. Ribbon customization is not supported in macros.
    \endif
    */
    public abstract class ApplicationEntryPoint
        : UIApplication, IEntryPoint
    {
        private string m_addinFolder;
        /// <summary>
        /// Initialize is called when the application is activated.
        /// </summary>
        /// <param name="obj">An instance of Autodesk.Revit.UI.UIApplication</param>
        /// <param name="addinFolder">The folder of the addin</param>
        public void Initialize(object obj, string addinFolder)
        {
            // Stored before the type check, so the folder is kept even when obj is rejected and
            // Initialize throws.
            m_addinFolder = addinFolder;
            // as returns null for null and for any object that is not a UIApplication or a
            // subclass of one, and both cases go to the throwing branch.
            UIApplication application = obj as UIApplication;
            if (null != application)
            {
                unsafe
                {
                    // Makes this instance use the native UI application behind the passed object,
                    // so both wrappers work on the same native state; the raw pointer is why an
                    // unsafe block is needed.
                    setNativeUIApplication((global::Native.UIApplication*)
                        application.getProxyAsUIApplicationProxy().getNativeObjectAsUIApplication());
                }
                // Keeps this instance reachable until the native pointer has been assigned.
                GC.KeepAlive(this);
            }
            else
            {
                throw new Autodesk.Revit.Exceptions.ApplicationException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 33, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::Initialize"),
                    "obj is not of Autodesk.Revit.Application Type");
            }
        }

        /**    
        \if UIAPI_INCLUDE_HTML
        <h1>FinishInitializationEO()</h1>
        FinishInitializationEO is called after the application has been initialized.
        \endif
        \ingroup RevitAPIUIMethods
        */
        public virtual void FinishInitializationEO()
        {
            // This is the default route of IEntryPoint.FinishInitialization; an override that does
            // not call base also skips the protected FinishInitialization hook.
            FinishInitialization();
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IEntryPoint reference; the call to
        /// FinishInitializationEO is virtual, so a subclass override runs.
        /// </summary>
        void IEntryPoint.FinishInitialization()
        {
            FinishInitializationEO();
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>OnShutdownEO()</h1>
        OnShutdownEO is called when the application is shut down.
        \endif
        \ingroup RevitAPIUIMethods
        */
        public virtual void OnShutdownEO()
        {
            // Default route of IEntryPoint.OnShutdown; an override that skips base also skips the
            // protected OnShutdown hook.
            OnShutdown();
        }

        /// <summary>
        /// Same dispatch as IEntryPoint.FinishInitialization: the explicit member calls the virtual
        /// OnShutdownEO.
        /// </summary>
        void IEntryPoint.OnShutdown()
        {
            OnShutdownEO();
        }

        /// <summary>
        /// Returns the folder last passed to Initialize, or null if Initialize has not run yet.
        /// </summary>
        public string AddinFolder
        {
            get { return m_addinFolder; }
        }

        /// <summary>
        /// This override and every ribbon override below throw for any arguments, null included, so
        /// no tab or panel is ever created or listed from a macro.
        /// </summary>
        public override void CreateRibbonTab(string tabName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 39, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::CreateRibbonTab"),
                "The method CreateRibbonTab is not supported in Macros.");
        }

        public override RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 54, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::CreateRibbonPanel"),
                "The method CreateRibbonPanel is not supported in Macros.");
        }

        public override RibbonPanel CreateRibbonPanel(string panelName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 49, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::CreateRibbonPanel"),
                "The method CreateRibbonPanel is not supported in Macros.");
        }

        public override RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 44, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::CreateRibbonPanel"),
                "The method CreateRibbonPanel is not supported in Macros.");
        }

        public override List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 59, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::GetRibbonPanels"),
                "The method GetRibbonPanels is not supported in Macros.");
        }

        public override List<RibbonPanel> GetRibbonPanels(Tab tab)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 69, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::GetRibbonPanels"),
                "The method GetRibbonPanels is not supported in Macros.");
        }

        public override List<RibbonPanel> GetRibbonPanels()
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException(
                new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Source\\MacrosApplicationModule.cpp", 64, "Autodesk::Revit::UI::Macros::ApplicationEntryPoint::GetRibbonPanels"),
                "The method GetRibbonPanels is not supported in Macros.");
        }

        /// <summary>
        /// Empty by default; override it to run code after initialization. It is reached only
        /// through FinishInitializationEO, unless a subclass calls it directly.
        /// </summary>
        protected virtual void FinishInitialization()
        {
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        OnShutdown() is called when the application is shut down.
        \endif
        \ingroup RevitAPIUIMethods
        */
        protected virtual void OnShutdown()
        {
        }

        /// <summary>
        /// Returns an empty string unless a subclass overrides it.
        /// </summary>
        protected virtual string PrimaryCookie
        {
            get { return ""; }
        }
    }

    internal class MacrosHelper
    {
        /// <summary>
        /// Each call builds a new UIDocument, so two calls with the same pointer return two
        /// separate wrapper objects.
        /// </summary>
        public static unsafe UIDocument GetDocument(MFCDoc* pMFCDoc)
        {
            return
                new UIDocument(pMFCDoc);
        }
    }
}
