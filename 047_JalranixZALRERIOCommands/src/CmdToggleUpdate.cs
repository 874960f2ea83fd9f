/*
 * Read-only command that inverts the global ItGlobals.IsUpdaterActive flag, true to false or false
 * to true, and then raises the static StateChanged event with the command as sender.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using System;
    using MivoVel;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Attributes;

    using Jalranix.ZALRERIO;

    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdToggleUpdate : IItExternalCommand
    {
        private const string strAttribute = "Can't use Transaction in ReadOnly-Command";
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }
        /// <summary>
        /// The event is static, so handlers stay attached across every instance of the command.
        /// </summary>
        public static event EventHandler StateChanged;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            base.initInstance(commandData);

            ItGlobals.IsUpdaterActive = !ItGlobals.IsUpdaterActive;

            // The null check skips raising the event when no handler is attached.
            if(StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }

            return CmdResult.Succeeded;
        }

        [Obsolete(strAttribute)]
        public ItTransactionManager TransactionManager
        {
             // Returns null and ignores assignments; the Obsolete attribute warns at every use
             // because a ReadOnly command cannot run a transaction.
             get { return null; }
             set { }
        }
        public override string TransactionName { get { return "transactionNameDebug"; } }
    }
}
