// Stand-in for the host API's RevitCommandId, the half that the part 042 lacks: looking up a
// command of the host by its name (the host's internal commands are named "ID_..."; the buttons
// add-ins add are their ribbon ids "CustomCtrl_%tab%panel%name") or as a postable command, and
// its number. The host's command table numbers a command when it is first looked up; a built-in
// command whose number other programs use to run it (by a menu command message to the host's
// window) has that number from the start.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public enum PostableCommand
    {
        ProjectLocation
    }

    public partial class RevitCommandId
    {
        private static readonly Dictionary<string, uint> s_commands = new Dictionary<string, uint>
        {
            // Batch print: the batch-print controller runs it in the host it started by this number.
            { "ID_BATCH_PRINT", 56308 }
        };

        public static RevitCommandId LookupCommandId(string name)
        {
            if (string.IsNullOrEmpty(name) || !(name.StartsWith("ID_") || RibbonItem.isCustomControl(name)))
                return null;
            if (!s_commands.TryGetValue(name, out uint id))
                s_commands[name] = id = (uint)(s_commands.Count + 1);
            return new RevitCommandId(name, id);
        }

        /// <summary>The name of the host command of that number; null when there is none.</summary>
        internal static string NameOf(uint id)
        {
            foreach (KeyValuePair<string, uint> command in s_commands)
                if (command.Value == id)
                    return command.Key;
            return null;
        }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) =>
            LookupCommandId("ID_" + postableCommand.ToString().ToUpperInvariant());
    }
}
