/*
 * Opens the CFS configuration window for the active document inside a transaction. ExecuteEx
 * returns Succeeded once the window closes, so the transaction is committed whatever was done in
 * it.
 */
using Autodesk.Precast.UI.WPF;
using Jalranix.ZALRERIO;
using RalraNia;
using MivoVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Windows;


namespace Jalranix.ZALRERIO.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CmdCFSConfig : IItExternalCommand
    {
        private static readonly string _transactionName = Localisation.Localise("transNameCFSConfiguration");

        public override ExecutingCommand ExecutingCmd => ExecutingCommand.CFSConfig;

        public override string TransactionName => _transactionName;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // Changes made while the window is open belong to this transaction; any result other
            // than Succeeded rolls them back.
            using (ItTransaction transaction = TransactionManager.start(Document, _transactionName, null))
            {
                CmdResult result = ExecuteEx(commandData, ref message, elements);
                if (result != CmdResult.Succeeded)
                {
                    transaction.rollback();
                }
                else
                {
                    transaction.commit();
                }

                return result;
            }
        }
        private CmdResult ExecuteEx(CommandData commandData, ref string message, ElementSet elements)
        {
            // ShowDialog blocks until the window closes, and its return value is not used.
            CFSConfigWnd wnd = CFSConfigWnd.Create(commandData.ActiveDocument);
            wnd.ShowDialog();

            return CmdResult.Succeeded;
        }
    }
}
