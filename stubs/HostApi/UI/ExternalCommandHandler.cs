// Stand-in for the host's command handler of an add-in's ribbon button (the ribbon library's
// CommandHandler of a PushButton): executing it runs the button's external command on the
// active document, as a press of the button does, and journals the press.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    internal class ExternalCommandHandler : ICommand
    {
        private readonly string m_buttonId;

        internal ExternalCommandHandler(string buttonId) { m_buttonId = buttonId; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => ExternalCommands.Get(m_buttonId)?.ClassName != null;

        public void Execute(object parameter)
        {
            string className = ExternalCommands.Get(m_buttonId)?.ClassName;
            Type type = className == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null || !typeof(IExternalCommand).IsAssignableFrom(type))
                return;
            var application = new UIApplication(Autodesk.Revit.ApplicationServices.Application.Current);
            application.Application.WriteJournalComment("Jrn.RibbonEvent \"Execute external command:" + m_buttonId + ":" + className + "\"", false);
            var data = new ExternalCommandData { Application = application, View = application.ActiveUIDocument?.Document.ActiveView, JournalData = new Dictionary<string, string>() };
            string message = string.Empty;
            ((IExternalCommand)Activator.CreateInstance(type)).Execute(data, ref message, new ElementSet());
        }
    }
}
