using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Macros;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.UI.Macros
{
    /// <summary>
    /// This class represents the entry point for Add-in applications. All custom Applications that are to be loaded by
    /// Autodesk Revit's macro manager will need to extend this class and be defined in the assembly. The assembly will then
    /// be referenced within the Application's macro project.
    /// </summary>
    /// <example>
    /// To declare an Entry Point:
    /// <code>
    /// using Autodesk.Revit.DB;
    /// public sealed class SampleEntryPoint : ApplicationEntryPoint
    /// {
    ///      protected override void FinishInitialization()
    ///      {
    ///          base.FinishInitialization();
    ///      }
    ///      override protected void OnShutdown()
    ///      {
    ///          base.OnShutdown();
    ///      }
    /// }
    /// </code>
    /// </example>
    public abstract class ApplicationEntryPoint : Autodesk.Revit.UI.UIApplication, Autodesk.Revit.DB.Macros.IEntryPoint
    {
        /// <summary>
        /// This API function is invoked by the Macro manager when VSTA is starting to allow this entry point 
        /// to initialize itself before executing any Revit code.
        /// </summary>
        /// <param name="obj">A proxy object that derives from APIObject, whose functionality can be leveraged in the Application Entry Point code</param>
        /// <param name="addinFolder">Revit application folder, where all user data are stored.</param>
        public unsafe void Initialize(object obj, string addinFolder)
        {
            // The folder is stored before the type check, so it is kept even when obj is rejected.
            this.m_addinFolder = addinFolder;
            // obj must be a UIApplication. This entry point then wraps that application's native
            // object and does not keep obj itself.
            Autodesk.Revit.UI.UIApplication rvtApp = obj as Autodesk.Revit.UI.UIApplication;
            if (rvtApp != null)
            {
                setNativeUIApplication(rvtApp.getProxyAsUIApplicationProxy().getNativeObjectAsUIApplication());
            }
            else
            {
                throw new Autodesk.Revit.Exceptions.ApplicationException("obj is not of Autodesk.Revit.Application Type");
            }
        }

        /// <summary>
        /// This API function is invoked by the Revit Macro Manager after the entry point has been constructed and the Revit API context
        /// is available, to allow the Entry Point to finish any initialization that requires contextual information from the Revit API.
        /// </summary>
        public virtual void FinishInitializationEO()
        {
            // An override of this method that does not call base skips the protected
            // FinishInitialization.
            FinishInitialization();
        }

        /// <summary>
        /// This API function is invoked by the Macro manager to finish the initialization of the entry point.
        /// </summary>
        void Autodesk.Revit.DB.Macros.IEntryPoint.FinishInitialization()
        {
            // Explicit interface implementation: a caller holding IEntryPoint lands here and is
            // forwarded to the overridable public method.
            FinishInitializationEO();
        }

        /// <summary>
        /// This API function is invoked by the Revit Macro Manager before the entry point is destructed. 
        /// This gives the Entry Point a chance to clean up any associated data, unhook event handlers, etc.
        /// </summary>
        public virtual void OnShutdownEO()
        {
            // An override of this method that does not call base skips the protected OnShutdown.
            OnShutdown();
        }

        /// <summary>
        /// This API function is invoked by the Macro manager when the entry point is shut down.
        /// </summary>
        void Autodesk.Revit.DB.Macros.IEntryPoint.OnShutdown()
        {
            // Callers holding IEntryPoint are forwarded to the overridable public method, as with
            // FinishInitialization.
            OnShutdownEO();
        }

        /// <summary>
        /// Retrieve Revit's addin folder
        /// </summary>
        public string AddinFolder
        {
            // This is null until Initialize has run.
            get { return this.m_addinFolder; }
        }

        /// <summary>
        /// This API function creates a new tab in the ribbon that appears with the specified name with macro added buttons.
        /// </summary>
        /// <param name="tabName">name of the tab to add.</param>
        public override void CreateRibbonTab(string tabName)
        {
            // Every ribbon creation and lookup override in this class throws, so macros never
            // reach the UIApplication ribbon behaviour.
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method CreateRibbonTab is not supported in Macros.");
        }

        /// <summary>
        /// This API function creates a RibbonPanel in an existing tab.
        /// </summary> 
        /// <param name="tab">The representation of an existing tab.</param>
        /// <param name="panelName">The name of RibbonPanel.</param>
        /// <returns>The new RibbonPanel.</returns>
        public override RibbonPanel CreateRibbonPanel(Tab tab, String panelName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method CreateRibbonPanel is not supported in Macros.");
        }

        /// <summary>
        /// This API function creates a RibbonPanel under "Add-Ins" Tab.
        /// </summary>
        /// <param name="panelName">The name of RibbonPanel.</param>
        /// <returns>The new RibbonPanel.</returns>
        public override RibbonPanel CreateRibbonPanel(String panelName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method CreateRibbonPanel is not supported in Macros.");
        }

        /// <summary>
        /// This API function creates a RibbonPanel in an existing tab.
        /// </summary>
        /// <param name="tabName">The name of the tab.</param>
        /// <param name="panelName">The name of RibbonPanel.</param>
        /// <returns>The new RibbonPanel.</returns>
        public override RibbonPanel CreateRibbonPanel(String tabName, String panelName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method CreateRibbonPanel is not supported in Macros.");
        }

        /// <summary>
        /// This API function retrieves all RibbonPanels in an specific tab.
        /// </summary>
        /// <param name="tabName">The name of tab.</param>
        /// <returns>A list of RibbonPanel contained in the tab.</returns>
        public override List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method GetRibbonPanels is not supported in Macros.");
        }

        /// <summary>
        /// This API function retrieves all RibbonPanels that owned by tab.
        /// </summary>
        /// <param name="tab">An existing tab.</param>
        /// <returns>A list of RibbonPanel contained in the tab.</returns>
        public override List<RibbonPanel> GetRibbonPanels(Tab tab)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method GetRibbonPanels is not supported in Macros.");
        }

        /// <summary>
        /// This API function retrieves all RibbonPanels under "Add-Ins" Tab.
        /// </summary>
        /// <returns>A list of RibbonPanel contained in the tab.</returns>
        public override List<RibbonPanel> GetRibbonPanels()
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The method GetRibbonPanels is not supported in Macros.");
        }

        /// <summary>This method is called by the Revit API macro manager after the Entry Point 
        /// is constructed and all the necessary Revit API context is available to Macros.
        /// Clients should override this method instead of constructor to implement any custom
        /// initialization, as all Revit API context is not available to Macros at the point where 
        /// the constructor is called. 
        /// </summary>
        protected virtual void FinishInitialization()
        {
        }

        /// <summary>
        /// This method is called by the Revit API macro manager right before the entry point
        /// is destroyed.
        /// This method should be overridden instead of destructor or Dispose method implementation to perform 
        /// any necessary clean up of resources, unhooking event handlers, etc.
        /// </summary>
        protected virtual void OnShutdown()
        {
        }

        /// <summary>
        /// This method can be overridden to determine an application's primary cookie. 
        /// An example of a cookie might be the GUID used when installing an application.
        /// </summary>
        protected virtual string PrimaryCookie
        {
            // Derived classes that do not override this return an empty string.
            get { return ""; }
        }

        #region Member variables
        /// <summary>
        /// Revit macros addin folder.
        /// </summary>
        string m_addinFolder;
        #endregion
    }
}
