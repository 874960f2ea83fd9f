// Stand-in for the host API's add-in command bindings (Autodesk.Revit.UI.AddInCommandBinding and
// the event args of Autodesk.Revit.UI.Events): an add-in takes over one of the host's commands; when
// the command is invoked, the host asks CanExecute first and raises Executed only when allowed.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class AddInCommandBinding
    {
        internal AddInCommandBinding(RevitCommandId commandId) { RevitCommandId = commandId; }

        public RevitCommandId RevitCommandId { get; }

        public event EventHandler<ExecutedEventArgs> Executed;
        public event EventHandler<CanExecuteEventArgs> CanExecute;

        /// <summary>What the host does when the command is invoked: true when the add-in ran it.</summary>
        internal bool Invoke(object sender, Document activeDocument)
        {
            // With no CanExecute handler the command stays available, as the host's own command is.
            var can = new CanExecuteEventArgs(RevitCommandId, activeDocument) { CanExecute = CanExecute == null };
            CanExecute?.Invoke(sender, can);
            if (!can.CanExecute || Executed == null)
                return false;
            BrowserUtility.RunningCommands++;
            try { Executed(sender, new ExecutedEventArgs(RevitCommandId, activeDocument)); }
            finally { BrowserUtility.RunningCommands--; }
            return true;
        }
    }

    public partial class UIControlledApplication
    {
        /// <summary>The host commands the add-ins took over, by command name.</summary>
        internal readonly Dictionary<string, AddInCommandBinding> CommandBindings = new Dictionary<string, AddInCommandBinding>();

        public AddInCommandBinding CreateAddInCommandBinding(RevitCommandId revitCommandId)
        {
            if (revitCommandId == null)
                throw new ArgumentNullException(nameof(revitCommandId));
            string name = revitCommandId.getProxy().Name;
            if (CommandBindings.ContainsKey(name))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The command " + name + " is already bound.");
            return CommandBindings[name] = new AddInCommandBinding(revitCommandId);
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class CanExecuteEventArgs : Autodesk.Revit.DB.Events.RevitAPIEventArgs
    {
        internal CanExecuteEventArgs(RevitCommandId commandId, Document document) { CommandId = commandId; ActiveDocument = document; }
        public RevitCommandId CommandId { get; }
        public Document ActiveDocument { get; }
        public bool CanExecute { get; set; }
    }

    public class ExecutedEventArgs : Autodesk.Revit.DB.Events.RevitAPIEventArgs
    {
        internal ExecutedEventArgs(RevitCommandId commandId, Document document) { CommandId = commandId; ActiveDocument = document; }
        public RevitCommandId CommandId { get; }
        public Document ActiveDocument { get; }
    }
}
