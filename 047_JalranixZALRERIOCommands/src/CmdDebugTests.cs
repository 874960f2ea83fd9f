/*
 * Debug command that asks the user to pick floors, walls or parts. For each selected family
 * instance hosted on a wall, either directly or through a part whose parent is a wall, it draws
 * the instance's local extents as a bounding block in the model. The extents are read three times
 * and drawn in red, blue and green. Each drawing runs in its own transaction on the
 * ItTransactionManager singleton. Any exception is logged, its text is copied into message, and
 * the command returns Failed.
 */
namespace Jalranix.ZALRERIO.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MivoVel;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;

    using Jalranix.ZALRERIO.Geometry;

    [Journaling(JournalingMode.NoCommandData)]
    [Transaction(TransactionMode.Manual)]
    public class CmdDebugTests : IItExternalCommand
    {
        private const string strTransactionName = "transactionNameCmdDebugTests";
        public override ExecutingCommand ExecutingCmd { get { return ExecutingCommand.Debug; } }

        public override string TransactionName { get { return "transactionNameDebug"; } }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            Autodesk.Revit.DB.Document document = commandData.ActiveDocument;

            // This command skips initInstance and uses the ItTransactionManager singleton
            // directly, so it is reset against this document before any transaction is started.
            ItTransactionManager.Instance.reset(document);
            try
            {

                ElementCategoryFilter floorFilter = new ElementCategoryFilter(BuiltInCategory.OST_Floors);
                ElementCategoryFilter wallFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
                ElementCategoryFilter partFilter = new ElementCategoryFilter(BuiltInCategory.OST_Parts);


                IList<ElementFilter> filters = new List<ElementFilter>()
                {
                    floorFilter,
                    wallFilter,
                    partFilter
                };
                // The OR filter accepts an element that matches any one of the three categories,
                // which limits what the user may pick.
                ElementFilter filter = new LogicalOrFilter(filters);

                CanvasDocument cnvDocument = CanvasDocument.GetInstance(CmdData);

                IList<Element> selection = cnvDocument?.RequestSelection(filter);

                // The loop visits only the family instances in the selection; other selected
                // elements are skipped.
                foreach(FamilyInstance element in selection.OfType<FamilyInstance>())
                {
                    if(!element.isNull())
                    {
                        // The host is tried first as a Wall; if it is not one, the part's parent
                        // is tried through the ??= below, so a wall reached through a part also
                        // counts.
                        Wall host = element.getHost() as Wall;
                        RevitElement<Part> part = element.getHost() as Part;

                        host ??= part?.getParent() as Wall;

                        if(host.isNotNull())
                        {
                            // One creator per element is shared by all three drawings of that
                            // element.
                            ItCreator creator = new ItCreator(document);
                            // A block is drawn only when getLocalExtents returns true; otherwise
                            // that colour is skipped.
                            if(element.getLocalExtents(out double minX, out double minY, out double minZ, out double maxX, out double maxY, out double maxZ))
                            {
                                ItGeBoundBlock3d bBlockio = new ItGeBoundBlock3d(minX, minY, minZ, maxX, maxY, maxZ);
                                bBlockio.setToBox(false);

                                // Each block is committed in its own transaction, so blocks
                                // already drawn stay in the model if a later step throws.
                                using(ItTransaction trans = ItTransactionManager.Instance.start(document, strTransactionName))
                                {
                                    creator.DrawBoundBlock(bBlockio, new Autodesk.Revit.DB.Color(255, 0, 0));
                                    trans.commit();
                                }
                            }

                            // Reuses the out variables from the first call, overwriting them with
                            // the new result.
                            if(element.getLocalExtents(out minX, out minY, out minZ, out maxX, out maxY, out maxZ))
                            {
                                ItGeBoundBlock3d bBlockEx = new ItGeBoundBlock3d(minX, minY, minZ, maxX, maxY, maxZ);

                                bBlockEx.setToBox(false);

                                using(ItTransaction trans = ItTransactionManager.Instance.start(document, strTransactionName))
                                {
                                    creator.DrawBoundBlock(bBlockEx, new Autodesk.Revit.DB.Color(0, 0, 255));
                                    trans.commit();
                                }
                            }

                            if(element.getLocalExtents(out minX, out minY, out minZ, out maxX, out maxY, out maxZ))
                            {
                                ItGeBoundBlock3d bBlockTransformed = new ItGeBoundBlock3d(minX, minY, minZ, maxX, maxY, maxZ);

                                bBlockTransformed.setToBox(false);

                                using(ItTransaction trans = ItTransactionManager.Instance.start(document, strTransactionName))
                                {
                                    creator.DrawBoundBlock(bBlockTransformed, new Autodesk.Revit.DB.Color(0, 255, 0));
                                    trans.commit();
                                }
                            }
                        }
                    }
                }

                return CmdResult.Succeeded;
            }
            catch(System.Exception e)
            {
                // Revit receives the exception text through the ref message parameter.
                message = e.Message;
                ItLogging.print("CmdDebugTests");
                ItLogging.printException(e);
                // DuplicateValue is removed from the shared static ignore list, which other
                // commands using that list will see.
                IItExternalCommand.ignoreList.Remove(BuiltInFailures.GeneralFailures.DuplicateValue);
                return CmdResult.Failed;
            }
        }
    }
}
