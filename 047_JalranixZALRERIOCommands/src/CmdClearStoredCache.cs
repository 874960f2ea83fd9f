/*
 * The active document gets one transaction. The code walks every schema known to the session,
 * keeps those whose vendor is ZALRERIO, and for each one that has a valid entity on the project
 * information it loads the stored object. Entities whose loaded object is neither ItProjectData
 * nor ItConfigData are deleted. All deletions are committed together after the loop.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using System.Collections.Generic;
    using MivoVel;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Attributes;

    using Jalranix.ZALRERIO.Geometry;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using Jalranix.ZALRERIO.ProjectData;

    /// <summary>
    /// Deletes every ZALRERIO-vendor entity on the project information except the ones holding project
    /// data or configuration.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdClearStoredCache : IItExternalCommand
    {
        private const string strTransactionName = "ZALRERIO Cache";
        private const string strZALRERIO = "ZALRERIO";

        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }

        public override string TransactionName { get { return "transactionNameDebug"; } }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            base.initInstance(commandData);

            // Schema.ListSchemas returns the schemas in memory for the whole session, not only
            // this document's, so many of them may have no entity on the project information.
            IList<Schema> schemas = Schema.ListSchemas();

            using(ItTransaction trans = TransactionManager.start(Document, strTransactionName))
            {

                foreach(Schema schema in schemas)
                {
                    // Only schemas whose vendor is exactly ZALRERIO are touched; the comparison is
                    // case-sensitive.
                    if(schema.VendorId != strZALRERIO)
                    {
                        continue;
                    }

                    Entity entity = Document.ProjectInformation.GetEntity(schema);

                    // Skipping missing or invalid entities means load and DeleteEntity only run
                    // for schemas this element actually carries.
                    if(entity is null || !entity.IsValid())
                    {
                        continue;
                    }

                    ItBase storedData =

                    Document.ProjectInformation.load<ItBase>(schema.GUID, false);

                    // A null result from load matches neither type pattern, so an entity whose
                    // data cannot be loaded as ItBase is deleted as well.
                    if(storedData is not ItProjectData && storedData is not Config.ItConfigData)
                    {
                        Document.ProjectInformation.DeleteEntity(schema);
                    }
                }

                // Committing once after the loop puts all deletions into a single transaction.
                trans.commit();
            }

            return CmdResult.Succeeded;   
        }
    }
}
