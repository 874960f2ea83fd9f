/*
 * Inside a transaction named from a localised string, adds a parts-deletion warning to ignoreList
 * and walks the input element ids. Each id resolves to a Part directly or, for an assembly, to the
 * first member that is a Part. The transaction is then committed and the command reports
 * Succeeded.
 */
using System.Collections.Generic;
using RalraNia;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using MivoVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Jalranix.ZALRERIO.Dimensioning
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CmdDimensioningPart : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd => ExecutingCommand.DimensioningPart;
        public override string TransactionName => "transactionNameDebug";

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // The transaction name comes from a different key than the one the TransactionName
            // property returns.
            using (ItTransaction transaction = TransactionManager.start(Document, Localisation.Localise("transactionNameDimension"), null))
            {
                // The warning is registered before any element is visited.
                ignoreList.Add(BuiltInFailures.DPartFailures.DeletingDPartWillDeleteAllPartsWarning);

                foreach (var id in commandData.InputElements)
                {
                    Element selectedElement = commandData.ActiveDocument.GetElement(id);
                    // Ids that do not resolve to an element are skipped.
                    if (selectedElement != null)
                    {
                        Part part = selectedElement as Part;
                        if (part == null)
                        {
                            // Elements that are neither a Part nor an assembly leave part null.
                            AssemblyInstance assembly = selectedElement as AssemblyInstance;
                            if (assembly != null)
                            {
                            
                                ICollection<ElementId> ids = assembly.GetMemberIds();
                                // The search stops at the first Part in GetMemberIds order; an
                                // assembly without a Part member leaves part null.
                                foreach(ElementId memberId in ids)
                                {
                                    Part memberPart = assembly.Document.GetElement(memberId) as Part;
                                    if (memberPart != null)
                                    {
                                        part = memberPart;
                                        break;
                                    }
                                }
                            }
                        }
                    }   
                }
                transaction.commit();
            }

            return CmdResult.Succeeded;
        }
    }
}
