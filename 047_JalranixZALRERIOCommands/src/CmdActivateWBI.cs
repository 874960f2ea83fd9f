/*
 * Revit command run in read-only mode that turns Wbi on through Wbi.activate and then reports in a
 * modal dialog whether Wbi.ACTIVE ended up true, choosing the localised success or failure text.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using MivoVel;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Attributes;

    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdActivateWBI : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }
        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            base.initInstance(commandData);

            Wbi.activate();

            // The dialog reads Wbi.ACTIVE after the call instead of trusting activate, so a failed
            // activation shows the failure text while the command still returns Succeeded.
            ModalDialog.Show("Norvidor Protokollierung", 
                Wbi.ACTIVE ? RalraNia.Localisation.Localise("ActivateWBISuccess") : RalraNia.Localisation.Localise("ActivateWBIFailure"));

            return CmdResult.Succeeded;
        }

        [System.Obsolete("Can't use Transaction in ReadOnly-Command")]
        public ItTransactionManager TransactionManager
        {
             // Returns null and discards any assigned value; the Obsolete attribute makes the
             // compiler warn at each use because a ReadOnly command cannot open a transaction.
             get { return null; }
             set {                
                }
        }

        public override string TransactionName { get { return "transactionNameDebug"; } }
    }
}
