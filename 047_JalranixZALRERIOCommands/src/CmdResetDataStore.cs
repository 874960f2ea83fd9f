/*
 * Debug command that erases extensible-storage schemas and all their entities from every open
 * document that is not linked. After a Yes/No warning, it fetches the GUIDs to erase from
 * ResetDatastores.GetDatastoreGuidToRemove and returns Cancelled if the user answers No or the
 * list is empty. Each document then gets one transaction in which SOFI schemas are erased
 * unconditionally and ZALRERIO or NORVIDOR schemas are erased by GUID; schemas from other vendors
 * are left alone.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using System.Collections.Generic;
    using MivoVel;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Attributes;

    using Autodesk.Revit.DB.ExtensibleStorage;
    using Jalranix.ZALRERIO.Commands.UtilCommands.UI;
    using System.Windows.Forms;

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdResetDatastore : IItExternalCommand
    {
        private const string strResetDataStore = "Reset Data storage in all open files";
        private const string strZALRERIO = "ZALRERIO";
        private const string strNORVIDOR = "NORVIDOR";
        private const string strSOFI = "SOFI";
        private const string strMessage = "This command will remove schema data from ZALRERIO, NORVIDOR, SOFI vendors from ALL elements from ALL open documents. \n Area you SURE you want to continue?";
        private const string strPrecastDebug = "Precast debug";
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }

        public override string TransactionName { get { return "transactionNameDebug"; } }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)

        {
            // Only an explicit No stops the command; with YesNo buttons the other answer is Yes.
            DialogResult result = MessageBox.Show(strMessage, strPrecastDebug, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if(result == DialogResult.No)
            {
                return CmdResult.Cancelled;
            }

            List<System.Guid> lclGuidsToErase = ResetDatastores.GetDatastoreGuidToRemove();

            if(lclGuidsToErase.none())
            {
                return CmdResult.Cancelled;
            }

            // initInstance runs only after both early exits, so a cancelled run never sets up the
            // base command state.
            base.initInstance(commandData);


            // The schema list is read once, before the loop, and reused for every document.
            IList<Schema> schemas = Schema.ListSchemas();

            // Application.Documents covers every document open in the session, not only the active
            // one.
            foreach(Document openDoc in Document.Application.Documents)
            {
            // Linked documents are read-only and cannot hold a transaction.
            if(openDoc.IsLinked)
            {
                continue;
            }

            using(ItTransaction trans = TransactionManager.start(openDoc, strResetDataStore))
            {

                foreach(Schema schema in schemas)
                {

                    // VendorId is upper-cased first, so vendor matching here ignores case, unlike
                    // CmdClearStoredCache; a vendor id of Sofi matches the SOFI case.
                    switch(schema.VendorId.ToUpper())
                    {
                        case strSOFI:
                            {
                                openDoc.EraseSchemaAndAllEntities(schema);

                                // continue inside the switch moves on to the next schema; a vendor
                                // that matches no case falls out of the switch and is skipped.
                                continue;
                            }

                        case strZALRERIO:
                        case strNORVIDOR:
                            {
                                // ZALRERIO and NORVIDOR schemas are erased only when their GUID is one
                                // of the picked guids.
                                if(lclGuidsToErase.Exists(guid => schema.GUID == guid))
                                {
                                    openDoc.EraseSchemaAndAllEntities(schema);
                                }

                                continue;
                            }                                               
                    }
                }

                // Commits per document, so documents handled earlier keep their erasures if a
                // later one throws.
                trans.commit();
            }
            }

            return CmdResult.Succeeded;   
        }
    }
}
