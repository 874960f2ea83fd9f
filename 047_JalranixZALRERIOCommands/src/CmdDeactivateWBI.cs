/*
 * Revit command run in read-only mode that calls Wbi.deactivate and then shows one fixed localised
 * message under the same dialog title as the activation command; unlike activation, it does not
 * check Wbi.ACTIVE afterwards.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using RalraNia;
    using MivoVel;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;

    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdDeactivateWBI : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }
        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            base.initInstance(commandData);

            Wbi.deactivate();

            ModalDialog.Show("Norvidor Protokollierung", Localisation.Localise("DeactivateWBI"));

            return CmdResult.Succeeded;
        }

        [System.Obsolete("Can't use Transaction in ReadOnly-Command")]
        public ItTransactionManager TransactionManager
        {
             // Returns null and ignores assignments; the Obsolete attribute warns wherever the
             // property is used, since the command runs ReadOnly.
             get { return null; }
             set {                
                }
        }


        public override string TransactionName { get { return "transactionNameDebug"; } }
    }
}
