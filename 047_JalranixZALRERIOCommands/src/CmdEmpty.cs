/*
 * Debug command that does nothing: execute returns Succeeded at once, without calling initInstance
 * or touching the document.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using MivoVel;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Attributes;

    [Journaling(JournalingMode.NoCommandData)]
    [Transaction(TransactionMode.Manual)]
    public class CmdEmpty : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }

        public override string TransactionName { get { return "transactionNameDebug"; } }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            return CmdResult.Succeeded;   
        }
    }
}
