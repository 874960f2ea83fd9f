// Stand-in for the host API's UIApplication, its session part: the ribbon methods (virtual, as
// the macro entry point overrides them), the active user-interface document, Idling, and the
// native application behind it (its proxy).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        private UIApplicationProxy m_proxy;
        private UIDocument m_activeUIDocument;

        /// <summary>For the macro entry point, which gets its native application through Initialize.</summary>
        protected UIApplication() { }

        private SessionRibbon Ribbon => SessionRibbon.Of(Application);

        public virtual void CreateRibbonTab(string tabName) => Ribbon.CreateTab(tabName);

        public virtual RibbonPanel CreateRibbonPanel(string panelName) => Ribbon.CreatePanel(SessionRibbon.BuiltInTabId(Tab.AddIns), panelName);

        public virtual RibbonPanel CreateRibbonPanel(Tab tab, string panelName) => Ribbon.CreatePanel(SessionRibbon.BuiltInTabId(tab), panelName);

        public virtual RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Ribbon.CreatePanel(tabName, panelName);

        public virtual List<RibbonPanel> GetRibbonPanels() => Ribbon.GetPanels(SessionRibbon.BuiltInTabId(Tab.AddIns));

        public virtual List<RibbonPanel> GetRibbonPanels(Tab tab) => Ribbon.GetPanels(SessionRibbon.BuiltInTabId(tab));

        public virtual List<RibbonPanel> GetRibbonPanels(string tabName) => Ribbon.GetPanels(tabName);

        /// <summary>The document active in the user interface; null when none is open there.</summary>
        public UIDocument ActiveUIDocument
        {
            get => ActiveUIDocumentStore?.Document?.IsValidObject == true ? ActiveUIDocumentStore : null;
            internal set => ActiveUIDocumentStore = value;
        }

        /// <summary>The session's active UI document (the same for every UIApplication of the session).</summary>
        private UIDocument ActiveUIDocumentStore
        {
            get => Application != null ? Application.ActiveUIDocumentOfSession : m_activeUIDocument;
            set { if (Application != null) Application.ActiveUIDocumentOfSession = value; else m_activeUIDocument = value; }
        }

        public event EventHandler<IdlingEventArgs> Idling;

        /// <summary>Raised by the host when it is idle.</summary>
        internal void RaiseIdling(object sender, IdlingEventArgs e) => Idling?.Invoke(sender, e);

        internal UIApplicationProxy getProxyAsUIApplicationProxy() => m_proxy ?? (m_proxy = new UIApplicationProxy(this));

        internal unsafe void setNativeUIApplication(global::Native.UIApplication* native) => m_proxy = new UIApplicationProxy(native);
    }
}
