/*
 * Shows the configuration dialog for a project document inside a transaction. The stored
 * configuration is read or created before the dialog opens, and everything is committed only when
 * the dialog ends with OK; otherwise it is rolled back and Failed is returned.
 */
using MivoVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using RalraNia;
using Autodesk.Precast.UI.Config;
using Jalranix.ZALRERIO.Config;
using Autodesk.Precast.UI;
using System.Windows.Forms;
using System.Reflection;

namespace Jalranix.ZALRERIO.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CmdConfig : IItExternalCommand
    {
        private static readonly string _lclConfigTransactionGr = Localisation.Localise("transactionNameConfigData");

        public override ExecutingCommand ExecutingCmd => ExecutingCommand.Config;

        public override string TransactionName => _lclConfigTransactionGr;
        
        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // Family documents are skipped before any transaction starts, and Succeeded is still
            // returned.
            if (Document.IsFamilyDocument) return CmdResult.Succeeded;
            using (Transaction tg = new Transaction(Document, _lclConfigTransactionGr))
            {
                tg.Start();
                ItConfig config = new ItConfig(Document);
                // Because this runs inside the transaction, a configuration created here is
                // discarded again if the dialog is cancelled.
                ItXmlConfig itConfig = config.GetOrCreate(false);
                // itConfig is passed by ref, so the dialog can replace the instance held here.
                ItDlgConfig dialog = new ItDlgConfig(Document, config, ref itConfig);
                DialogResult dialogResult = dialog.ShowDialog();
                // Any result other than OK, such as Cancel or closing the window, discards all
                // changes.
                if (dialogResult != DialogResult.OK)
                {
                    tg.RollBack();
                    return CmdResult.Failed;
                }
                else
                {
                    tg.Commit();
                }
            }
            return CmdResult.Succeeded;
        }
    }
}
