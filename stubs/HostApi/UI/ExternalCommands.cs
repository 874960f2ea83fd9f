// Stand-in for the host's table of external commands: the command a ribbon button runs (its
// assembly, class and availability class), kept under the button's id.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    internal static class ExternalCommands
    {
        internal class Binding
        {
            internal string AssemblyName;
            internal string ClassName;
            internal string AvailabilityClassName;
        }

        private static readonly Dictionary<string, Binding> s_bindings = new Dictionary<string, Binding>();

        internal static Binding Get(string buttonId) => buttonId != null && s_bindings.TryGetValue(buttonId, out Binding b) ? b : null;

        internal static Binding Bind(string buttonId)
        {
            if (!s_bindings.TryGetValue(buttonId, out Binding binding))
                s_bindings[buttonId] = binding = new Binding();
            return binding;
        }
    }
}
