// Stand-in for the host's main-window ribbon as the add-in API builds on it: each session has its
// own ribbon (the ribbon library's RibbonControl, made ComponentManager.Ribbon when the session
// builds on it), with the built-in tabs (Add-Ins, Analyze, Steel) and the tabs and panels add-ins create. A panel an add-in
// creates gets 042's RibbonPanel over the ribbon library's panel.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;
using AW = Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    internal class SessionRibbon
    {
        private static readonly ConditionalWeakTable<Application, SessionRibbon> s_sessions = new ConditionalWeakTable<Application, SessionRibbon>();

        /// <summary>How many tabs add-ins may create in one session.</summary>
        internal const int MaxCustomTabs = 20;

        internal readonly AW.RibbonControl Ribbon = new UIFramework.RevitRibbonControl();
        private readonly List<AW.RibbonTab> m_customTabs = new List<AW.RibbonTab>();
        private readonly Dictionary<AW.RibbonPanel, RibbonPanel> m_apiPanels = new Dictionary<AW.RibbonPanel, RibbonPanel>();

        private SessionRibbon()
        {
            Ribbon.Tabs.Add(new AW.RibbonTab { Id = BuiltInTabId(Tab.AddIns), Name = BuiltInTabId(Tab.AddIns), Title = BuiltInTabId(Tab.AddIns) });
            Ribbon.Tabs.Add(new AW.RibbonTab { Id = BuiltInTabId(Tab.Analyze), Name = BuiltInTabId(Tab.Analyze), Title = BuiltInTabId(Tab.Analyze) });
            Ribbon.Tabs.Add(new AW.RibbonTab { Id = "steel", Name = "Steel", Title = "Steel" });
        }

        internal static SessionRibbon Of(Application application)
        {
            SessionRibbon ribbon = s_sessions.GetValue(application, _ => new SessionRibbon());
            AW.ComponentManager.Ribbon = ribbon.Ribbon;
            return ribbon;
        }

        internal static string BuiltInTabId(Tab tab) => tab == Tab.AddIns ? "Add-Ins" : "Analyze";

        /// <summary>The tabs add-ins created, in order.</summary>
        internal IEnumerable<AW.RibbonTab> CustomTabs => m_customTabs;

        internal RibbonPanel ApiPanel(AW.RibbonPanel panel) => m_apiPanels.TryGetValue(panel, out RibbonPanel p) ? p : null;

        internal void CreateTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName))
                throw new ArgumentNullException("tabName");
            if (Ribbon.FindTab(tabName) != null)
                throw new ArgumentException("Tab with name " + tabName + " already exists in the system.", "tabName");
            if (m_customTabs.Count >= MaxCustomTabs)
                throw new InvalidOperationException("The maximum number of custom tabs has been exceeded.");
            var tab = new AW.RibbonTab { Id = tabName, Name = tabName, Title = tabName };
            Ribbon.Tabs.Add(tab);
            m_customTabs.Add(tab);
        }

        internal RibbonPanel CreatePanel(string tabName, string panelName)
        {
            if (string.IsNullOrEmpty(panelName))
                throw new ArgumentNullException("panelName");
            AW.RibbonTab tab = FindTab(tabName);
            if (tab.Panels.Any(p => p.Source.Name == panelName && m_apiPanels.ContainsKey(p)))
                throw new ArgumentException("Panel with name " + panelName + " already exists in the tab " + tabName + ".", "panelName");
            var awPanel = new AW.RibbonPanel { Source = new AW.RibbonPanelSource { Title = panelName } };
            var panel = new RibbonPanel(awPanel, tab.Id);
            panel.Name = panelName;
            tab.Panels.Add(awPanel);
            m_apiPanels[awPanel] = panel;
            return panel;
        }

        internal List<RibbonPanel> GetPanels(string tabName) =>
            FindTab(tabName).Panels.Select(ApiPanel).Where(p => p != null).ToList();

        private AW.RibbonTab FindTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName))
                throw new ArgumentNullException("tabName");
            return Ribbon.FindTab(tabName) ?? throw new ArgumentException("The tab " + tabName + " does not exist.", "tabName");
        }
    }
}
