// The example host's user-interface part: it prints the ribbon the add-ins built (tabs, panels,
// items with the command class each button runs), shows an opened model in the user interface
// (the active UI document, whose selection is the model's selected ids), and, when idle, raises
// Idling and runs the external events that were raised.
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using AW = Autodesk.Windows;

namespace ExampleHost
{
    public static partial class Program
    {
        static partial void PrintRibbon(Session session, TextWriter output) => WriteRibbon(session, output);

        /// <summary>Writes the tabs the add-ins created and every panel they added (also to the built-in tabs) with its items.</summary>
        public static void WriteRibbon(Session session, TextWriter output)
        {
            var ribbon = SessionRibbon.Of(session.Application);
            foreach (AW.RibbonTab tab in ribbon.Ribbon.Tabs)
            {
                // Panels made through the API and those an add-in put on the ribbon library's tab itself.
                var panels = tab.Panels.Where(p => ribbon.ApiPanel(p) != null || p.Source != null).ToList();
                if (panels.Count == 0 && !ribbon.CustomTabs.Contains(tab))
                    continue;
                output.WriteLine($"  ribbon tab {tab.Title}");
                foreach (AW.RibbonPanel panel in panels)
                {
                    output.WriteLine($"    panel {panel.Source.Title}");
                    foreach (AW.RibbonItem item in panel.Source.Items)
                        WriteItem(item, "      ", output);
                }
            }
        }

        private static void WriteItem(AW.RibbonItem item, string indent, TextWriter output)
        {
            switch (item)
            {
                case AW.RibbonRowPanel row:
                    foreach (AW.RibbonItem member in row.Items)
                        WriteItem(member, indent, output);
                    return;
                case AW.RibbonRowBreak _:
                    return;
                case AW.RibbonPanelBreak _:
                    output.WriteLine(indent + "(slide-out)");
                    return;
                case AW.RibbonSeparator _:
                    output.WriteLine(indent + "---");
                    return;
            }
            string kind = item is AW.RibbonToggleButton ? "toggle button"
                : item is AW.RibbonRadioButtonGroup ? "radio group"
                : item is AW.RibbonSplitButton split ? (split.IsSplit ? "split button" : "pulldown button")
                : item is AW.RibbonButton ? "button"
                : item is AW.RibbonCombo ? "combo box"
                : item is AW.RibbonTextBox ? "text box"
                : item.GetType().Name;
            string name = item.Id?.Substring(item.Id.LastIndexOf('%') + 1);
            string command = ExternalCommands.Get(item.Id)?.ClassName;
            output.WriteLine($"{indent}{kind} {name} \"{item.Text ?? name}\"" + (command != null ? " -> " + command : ""));
            if (item is AW.RibbonListButton list)
                foreach (AW.RibbonItem member in list.Items)
                    WriteItem(member, indent + "  ", output);
            if (item is AW.RibbonCombo combo)
                foreach (AW.RibbonItem member in combo.Items.OfType<AW.RibbonItem>())
                    output.WriteLine($"{indent}  member {member.Id?.Substring(member.Id.LastIndexOf('%') + 1)} \"{member.Text}\"");
        }

        static partial void OpenInUI(Session session, Document document) => ShowInUI(session, document);

        static partial void Idle(Session session) => RunIdle(session);

        /// <summary>Makes the document the active UI document of the session.</summary>
        public static void ShowInUI(Session session, Document document)
        {
            session.UIApplication.ActiveUIDocument = new UIDocument(document);
        }

        /// <summary>What the host does when idle: raises Idling, then runs each raised external event once.</summary>
        public static void RunIdle(Session session)
        {
            var args = new IdlingEventArgs(new Autodesk.Revit.Proxy.UI.Events.IdlingEventArgsProxy(session.UIApplication.ActiveUIDocument?.Document));
            session.UIControlledApplication.RaiseIdling(session.UIApplication, args);
            session.UIApplication.RaiseIdling(session.UIApplication, args);
            Native.NativeExternalEvents.RunRaised(session.UIApplication);
        }
    }
}
