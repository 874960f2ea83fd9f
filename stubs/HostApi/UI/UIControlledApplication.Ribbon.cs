// Stand-in for the host API's UIControlledApplication, its ribbon and idling part: add-ins create
// tabs and panels on the session's ribbon and attach to Idling at start-up.
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        private SessionRibbon Ribbon => SessionRibbon.Of(ControlledApplication.Application);

        public void CreateRibbonTab(string tabName) => Ribbon.CreateTab(tabName);

        public RibbonPanel CreateRibbonPanel(string panelName) => Ribbon.CreatePanel(SessionRibbon.BuiltInTabId(Tab.AddIns), panelName);

        public RibbonPanel CreateRibbonPanel(Tab tab, string panelName) => Ribbon.CreatePanel(SessionRibbon.BuiltInTabId(tab), panelName);

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Ribbon.CreatePanel(tabName, panelName);

        public List<RibbonPanel> GetRibbonPanels() => Ribbon.GetPanels(SessionRibbon.BuiltInTabId(Tab.AddIns));

        public List<RibbonPanel> GetRibbonPanels(Tab tab) => Ribbon.GetPanels(SessionRibbon.BuiltInTabId(tab));

        public List<RibbonPanel> GetRibbonPanels(string tabName) => Ribbon.GetPanels(tabName);

        public event EventHandler<IdlingEventArgs> Idling;

        /// <summary>Raised by the host when it is idle.</summary>
        internal void RaiseIdling(object sender, IdlingEventArgs e) => Idling?.Invoke(sender, e);
    }
}
