/*
 * Debug command that opens the configuration window for the active document as a modal dialog
 * inside a plain Revit Transaction, which is committed after the window closes.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using RalraNia;
    using MivoVel;
    using Autodesk.Precast.UI.WPF;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using System.Windows;

    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdShowNewConfig : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }
        /// <summary>
        /// Localised once, when the class is first initialised; a later language change does not
        /// alter this transaction name.
        /// </summary>
        private static readonly string _lclConfigTransactionGr = Localisation.Localise("transactionNameConfigData");

        public override string TransactionName { get { return "transactionNameDebug"; } }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            using(Transaction trans = new Transaction(Document, _lclConfigTransactionGr))
            {
                trans.Start();

                Window configWindow = ConfigWnd.Create(commandData.ActiveDocument);
                // ShowDialog blocks until the window closes, so anything the window changes in the
                // document falls inside the open transaction.
                configWindow.ShowDialog();

                trans.Commit();

                return CmdResult.Succeeded;
            }
        }
    }
}
