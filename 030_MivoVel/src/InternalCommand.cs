using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MivoVel
{
    /// <summary>
    /// The base of the commands the host runs: it turns the host's command data into
    /// <see cref="CommandData"/>, runs the command and hands its result back to the host.
    /// </summary>
    public abstract class InternalCommand : IExternalCommand
    {
        public abstract CmdResult Execute(CommandData commandData, ref string message, ElementSet elements);

        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // CmdResult and Result share their values: Failed -1, Succeeded 0, Cancelled 1.
            return (Result)Execute(new CommandData(commandData), ref message, elements);
        }
    }
}
