// Stand-in for the host API's RevitCommandId, the half that the part 042 lacks: looking up a
// command of the host by its name (the host's internal commands are named "ID_..."; the buttons
// add-ins add are their ribbon ids "CustomCtrl_%tab%panel%name") or as a postable command, and
// its number. The host's command table numbers a command when it is first looked up.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public enum PostableCommand
    {
        ProjectLocation
    }

    public partial class RevitCommandId
    {
        private static readonly Dictionary<string, uint> s_commands = new Dictionary<string, uint>();

        public static RevitCommandId LookupCommandId(string name)
        {
            if (string.IsNullOrEmpty(name) || !(name.StartsWith("ID_") || RibbonItem.isCustomControl(name)))
                return null;
            if (!s_commands.TryGetValue(name, out uint id))
                s_commands[name] = id = (uint)(s_commands.Count + 1);
            return new RevitCommandId(name, id);
        }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) =>
            LookupCommandId("ID_" + postableCommand.ToString().ToUpperInvariant());
    }
}
