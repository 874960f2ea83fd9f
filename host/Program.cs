// The example host: does the host program's part for the add-ins in Addins.dll on the stand-in.
//   Host.exe start                                      starts every add-in application, prints what each registered
//   Host.exe run <model.json> <command class> [ids]     also opens the model and runs the command on it
//   Host.exe -runhidden [-nosplash ...]                 starts them and runs with a main window (hidden) that takes menu commands
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ExampleHost
{
    public class Session
    {
        public readonly Application Application = new Application();
        public readonly ControlledApplication ControlledApplication;
        public readonly UIControlledApplication UIControlledApplication;
        public readonly UIApplication UIApplication;
        public readonly Dictionary<string, string> Started = new Dictionary<string, string>();

        public Session()
        {
            ControlledApplication = new ControlledApplication(Application);
            UIControlledApplication = new UIControlledApplication(ControlledApplication);
            UIApplication = new UIApplication(Application);
        }
    }

    public static partial class Program
    {
        // What the parts of the stand-in add to the report and to a run; each is written in its own file of host/.
        static partial void PrintRibbon(Session session, TextWriter output);
        static partial void PrintBridges(Session session, TextWriter output);
        static partial void PrintUpdaters(Session session, TextWriter output);
        static partial void PrintServices(Session session, TextWriter output);
        static partial void PrintPanes(Session session, TextWriter output);
        /// <summary>Selects the given elements in the opened model's user-interface document.</summary>
        static partial void OpenInUI(Session session, Document document);
        /// <summary>What the host does when it is idle again after a command: idling, raised external events.</summary>
        static partial void Idle(Session session);
        /// <summary>Runs the host as a program with its main window when it is started with its switches
        /// (-runhidden, -nosplash, ...): sets the exit code when it ends.</summary>
        static partial void RunWithWindow(string[] args, ref int? exitCode);

        public static Assembly Addins => typeof(IExternalApplication).Assembly;
        /// <summary>The types of Addins.dll that load here (under Mono those that use WPF do not).</summary>
        public static Type[] AddinTypes => LoadableTypes.Of(Addins);

        public static int Main(string[] args)
        {
            int? exitCode = null;
            RunWithWindow(args, ref exitCode);
            if (exitCode.HasValue)
                return exitCode.Value;
            if (args.Length == 0 || (args[0] != "start" && !(args[0] == "run" && args.Length >= 3)))
            {
                Console.Error.WriteLine("usage: Host.exe start | run <model.json> <command class> [element ids]");
                return 2;
            }
            Session session = Start(Console.Out);
            if (args[0] == "start")
                return 0;
            Result result;
            try
            {
                result = Run(session, args[1], args[2], args.Skip(3).Select(long.Parse), Console.Out);
            }
            catch (ArgumentException e) // no such command class
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
            return result == Result.Failed ? 1 : 0;
        }

        /// <summary>Starts every add-in application of Addins.dll on a new stand-in session and prints what it registered.</summary>
        public static Session Start(TextWriter output)
        {
            var session = new Session();
            foreach (Type type in AddinTypes.Where(t => t.IsClass && !t.IsAbstract && (typeof(IExternalApplication).IsAssignableFrom(t) || typeof(IExternalDBApplication).IsAssignableFrom(t)) && t.GetConstructor(Type.EmptyTypes) != null).OrderBy(t => t.FullName))
            {
                string result = null;
                // While an add-in's code runs the host names it as the active add-in (an id of its own, from its class name).
                session.Application.ActiveAddInId = new AddInId(new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(type.FullName)))) { Name = type.FullName };
                try
                {
                    if (typeof(IExternalApplication).IsAssignableFrom(type))
                        result = ((IExternalApplication)Activator.CreateInstance(type)).OnStartup(session.UIControlledApplication).ToString();
                    else if (typeof(IExternalDBApplication).IsAssignableFrom(type))
                        result = ((IExternalDBApplication)Activator.CreateInstance(type)).OnStartup(session.ControlledApplication).ToString();
                }
                catch (Exception e)
                {
                    result = "Failed: " + (e.InnerException ?? e).Message;
                }
                finally
                {
                    session.Application.ActiveAddInId = null;
                }
                if (result != null)
                    session.Started[type.FullName] = result;
            }
            output.WriteLine($"{session.Started.Count} add-in application(s) started");
            foreach (var started in session.Started)
                output.WriteLine($"  {started.Key}: {started.Value}");
            foreach (object source in new object[] { session.Application, session.ControlledApplication, session.UIControlledApplication, session.UIApplication })
                foreach (string handler in Handlers(source))
                    output.WriteLine("  event " + handler);
            PrintRibbon(session, output);
            PrintBridges(session, output);
            PrintUpdaters(session, output);
            PrintServices(session, output);
            PrintPanes(session, output);
            return session;
        }

        /// <summary>Opens the model, runs the command as a button press would, and prints the result and what changed.</summary>
        public static Result Run(Session session, string modelPath, string commandClass, IEnumerable<long> selected, TextWriter output)
        {
            Document document = session.Application.OpenDocumentFile(modelPath);
            document.SelectedIds.AddRange(selected.Select(id => new ElementId(id)));
            OpenInUI(session, document);
            Type type = Addins.GetType(commandClass) ?? AddinTypes.FirstOrDefault(t => t.Name == commandClass && typeof(IExternalCommand).IsAssignableFrom(t));
            if (type == null || !typeof(IExternalCommand).IsAssignableFrom(type))
                throw new ArgumentException("No external command class " + commandClass);
            var data = new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };
            string message = string.Empty;
            var elements = new ElementSet();
            var command = (IExternalCommand)Activator.CreateInstance(type);
            Result result;
            try
            {
                result = command.Execute(data, ref message, elements);
            }
            catch (Exception e) // the host reports a command that throws as failed
            {
                result = Result.Failed;
                message = e.Message;
            }
            Idle(session);
            output.WriteLine("result: " + result);
            if (!string.IsNullOrEmpty(message))
                output.WriteLine("message: " + message);
            foreach (Element e in elements)
                output.WriteLine($"  element {e.Id} {e.GetType().Name} {e.Name}");
            PrintChanges(document, output);
            foreach (string line in session.Application.JournalLines)
                output.WriteLine("journal: " + line);
            return result;
        }

        private static void PrintChanges(Document document, TextWriter output)
        {
            var log = document.RunLog;
            foreach (var (label, ids) in new[] { ("added", log.Added), ("modified", log.Modified), ("deleted", log.Deleted) })
                foreach (ElementId id in ids.OrderBy(i => i.Value))
                {
                    Element e = document.GetElement(id);
                    output.WriteLine(e == null ? $"{label}: {id}" : $"{label}: {id} {e.GetType().Name} {e.Name}".TrimEnd());
                }
        }

        /// <summary>The handlers the add-ins attached to the events of a stand-in application object.</summary>
        private static IEnumerable<string> Handlers(object source)
        {
            foreach (EventInfo ev in source.GetType().GetEvents(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo field = source.GetType().GetField(ev.Name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field?.GetValue(source) is Delegate d)
                    foreach (Delegate h in d.GetInvocationList())
                        yield return $"{source.GetType().Name}.{ev.Name} -> {h.Method.DeclaringType?.FullName}.{h.Method.Name}";
            }
        }
    }
}
