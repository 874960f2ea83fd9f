// The example host's report of the updaters that the add-ins registered with the stand-in's
// UpdaterRegistry (which runs them when a transaction commits).
using System.IO;
using Autodesk.Revit.DB;

namespace ExampleHost
{
    public static partial class Program
    {
        static partial void PrintUpdaters(Session session, TextWriter output)
        {
            var updaters = UpdaterRegistry.Updaters;
            output.WriteLine($"{updaters.Count} updater(s) registered");
            foreach (IUpdater updater in updaters)
                output.WriteLine($"  updater {updater.GetUpdaterName()} ({updater.GetType().FullName}, {updater.GetChangePriority()})");
        }
    }
}
