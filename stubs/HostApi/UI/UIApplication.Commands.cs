// Stand-in for the host API's posting of commands (Autodesk.Revit.UI.UIApplication.PostCommand,
// CanPostCommand): a command is posted to run once the add-in's code returns; one at a time. The
// stand-in keeps the posted commands of the session in order; and the users' data folder.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        public bool CanPostCommand(RevitCommandId commandId) => commandId != null && Application.PostedCommands.Count == 0;

        public void PostCommand(RevitCommandId commandId)
        {
            if (!CanPostCommand(commandId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The command cannot be posted.");
            Application.PostedCommands.Add(commandId.getProxy().Name);
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        /// <summary>The commands posted and not yet run, by name.</summary>
        internal readonly List<string> PostedCommands = new List<string>();

        public string CurrentUsersDataFolderPath => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "host-users-data", VersionNumber);
    }
}
