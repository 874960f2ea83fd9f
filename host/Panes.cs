// The example host's dockable panes: the panes the add-ins registered (the built-in ones they
// replaced included), with the title and the provider, and the host commands they took over.
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;

namespace ExampleHost
{
    public static partial class Program
    {
        static partial void PrintPanes(Session session, TextWriter output)
        {
            foreach (RegisteredPane pane in session.UIControlledApplication.Panes)
            {
                string builtIn = pane.Id == DockablePanes.BuiltInDockablePanes.ViewBrowser ? " (built-in view browser)" : "";
                output.WriteLine($"  pane {pane.Id.Guid}{builtIn} \"{pane.Title}\" -> {pane.Provider.GetType().FullName}");
            }
            foreach (var binding in session.UIControlledApplication.CommandBindings.OrderBy(b => b.Key))
                output.WriteLine($"  command binding {binding.Key}");
        }
    }
}
