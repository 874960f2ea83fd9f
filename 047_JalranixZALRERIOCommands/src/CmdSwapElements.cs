/*
 * Swaps two parts cut from the same parent element and then splits the element again so that the
 * parts trade places. The command takes the two parts from the current selection, or else asks the
 * user to pick them. It checks that both parts share a parent, then builds a part grid from that
 * parent and swaps the two parts in the grid. Inside one transaction it deletes the precast
 * instances hosted on both parts and every part associated with the parent. It then takes apart
 * the assemblies that held them and splits again by product type using the swapped grid.
 * Assemblies for the new parts are created only after the commit, and a failed split rolls
 * everything back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.PrecastSlab.GirderSlab;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.PrecastSlab.SolidSlab;
using Jalranix.ZALRERIO.PrecastWall;
using Jalranix.ZALRERIO.PrecastWall.DoubleWall;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Jalranix.ZALRERIO.PrecastWall.SolidWall;
using RalraNia;
using MivoVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Localisation = RalraNia.Localisation;

namespace Jalranix.ZALRERIO.Commands
{
    /// <summary>
    /// Returns Cancelled when no suitable pair is chosen or the split is cancelled. Returns Failed
    /// when the parents differ or the grid or split step fails, and Succeeded after a commit.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CmdSwapElements : IItExternalCommand
    {
        /// <summary>
        /// Shown in a dialog when the two parts come from different parent elements.
        /// </summary>
        private static readonly string _lclErrorMessage = Localisation.Localise("errorMessagePartsFromDifferentParentsSelected");
        private static readonly string _lclErrorString = Localisation.Localise("error");
        private static readonly string _lclSwapPartsTransactionGr = Localisation.Localise("transactionNameSwapElements");

        public override ExecutingCommand ExecutingCmd
        {
            get { return ExecutingCommand.CmdSwapElements; }
        }

        public override string TransactionName
        {
            get { return _lclSwapPartsTransactionGr; }
        }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Registered before any deletion, because the transaction below deletes every part
                // associated with the parent.
                ignoreList.Add(BuiltInFailures.DPartFailures.DeletingDPartWillDeleteAllPartsWarning);

                RevitElement<Part> part1, part2;
                part1 = part2 = null;
                // Only when the preselection does not give exactly two parts of one parent is the
                // user prompted. Whichever helper succeeds sets both parts.
                if (!getSelectedParts(out part1, out part2) && !selectParts(out part1, out part2))
                {
                    return CmdResult.Cancelled;
                }

                // Both helpers already require non-null, equal parents, so these checks confirm
                // what they established.
                Element parent1 = part1.getParent();
                if (parent1 == null)
                {
                    return CmdResult.Cancelled;
                }

                Element parent2 = part2.getParent();
                if (parent1.Id != parent2.Id)
                {
                    ModalDialog.Show(_lclErrorString, _lclErrorMessage, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                    return CmdResult.Failed;
                }

                // The cast yields null when the parent is not itself a Part.
                var parent = parent1 as Part;
                var grid = new List<ItPartGrid>();

                // The parent's parts fill the grid, and the same grid object is then given to the
                // splitter below. This lets the new split follow the swapped layout.
                if (!grid.addParts(parent))
                {
                    return CmdResult.Failed;
                }

                if (!grid.swapParts(part1.Id, part2.Id))
                {
                    return CmdResult.Failed;
                }

                // The product type, the associated parts and the members of their assemblies are
                // all read here, before the transaction deletes them. The ToList calls force the
                // lazy queries to run now, while those elements still exist.
                ProductType eType = part1.productType();
                ICollection<ElementId> associatedPart = PartUtils.GetAssociatedParts(parent1.Document, parent1.Id, true, true);
                List<Part> parts = associatedPart.Select(Document.GetElement).OfType<Part>().ToList();
                IEnumerable<ElementId> assemblyInstances = parts.Where(part => part.IsValidObject && part.AssemblyInstanceId.isValid()).Select(part => part.AssemblyInstanceId);
                IEnumerable<ElementId> associatedAssemblies = assemblyInstances.Select(Document.GetElement).OfType<AssemblyInstance>().SelectMany(inst => inst.GetMemberIds());
                List<ElementId> assemblyMembers = associatedAssemblies.ToList();

                // Fetched before any deletion; sandwich and double walls are split again from this
                // element instead of from parent1.
                Element mainElement = part1.getMainElement();
                using (ItTransaction tr = TransactionManager.start(Document, _lclSwapPartsTransactionGr))
                {
                    // Hosted precast instances are removed before their host parts are deleted.
                    deleteHostedElements(part1);
                    deleteHostedElements(part2);

                    if (associatedPart.Any())
                    {
                        Document.Delete(associatedPart);
                    }

                    // Regenerates so that the deletions take effect before the remaining assembly
                    // members are looked up again.
                    Document.Regenerate();

                    // Members deleted with the parts resolve to null and are dropped. The
                    // survivors map back to their assemblies, and Distinct with the element
                    // comparer makes each assembly appear once even when several survivors belong
                    // to it.
                    IEnumerable<AssemblyInstance> assemblyInstancesSplit = assemblyMembers
                        .Select(Document.GetElement)
                        .Where(el => el != null)
                        .Select(part => part.AssemblyInstanceId)
                        .Select(Document.GetElement)
                        .OfType<AssemblyInstance>()
                        .Distinct<AssemblyInstance>(RvtComparer.ElementEqualityComparer);

                    foreach (AssemblyInstance inst in assemblyInstancesSplit)
                    {
                        inst.Disassemble();
                    }

                    var createdWallParts = new List<ElementId>();
                    var createdFloorParts = new List<ElementId>();

                    // A product type not listed in the switch leaves this at Success, so the
                    // transaction still commits without creating new parts.
                    ItSplit.Result resultSplit = ItSplit.Result.Success;
                    // Slabs and solid walls re-split parent1, while sandwich and double walls
                    // re-split the main element; slab results land in createdFloorParts and wall results
                    // in createdWallParts.
                    switch (eType)
                    {
                        case ProductType.SolidFloor:
                            {
                                var swSlabSD = new ItSplitSlabSD { grid = grid };
                                // Each splitter gets a fresh empty list as its second argument and
                                // fills the list passed by ref.
                                resultSplit = swSlabSD.splitElement(parent1, new List<ElementId>(), ref createdFloorParts);
                                break;
                            }
                        case ProductType.GirderFloor:
                            {
                                var swSlabGD = new ItSplitSlabGD { grid = grid };
                                resultSplit = swSlabGD.splitElement(parent1, new List<ElementId>(), ref createdFloorParts);
                                break;
                            }
                        case ProductType.HcFloor:
                            {
                                var swSlabHC = new ItSplitSlabHC { grid = grid };
                                resultSplit = swSlabHC.splitElement(parent1, new List<ElementId>(), ref createdFloorParts);
                                break;
                            }
                        case ProductType.SolidWall:
                            {
                                // Solid walls divide with serial-number part creation, while
                                // sandwich and double walls use unique identifiers.
                                var division = new ItPartsToDivide(PartCreationType.SerialNumbers);
                                var swWallSD = new ItSplitWallSD(division) { grid = grid };
                                resultSplit = swWallSD.splitElement(parent1, new List<ElementId>(), ref createdWallParts);
                                break;
                            }
                        case ProductType.SandwichWall:
                            {
                                var division = new ItPartsToDivide(PartCreationType.UniqueIdentifier);
                                var swWallSW = new ItSplitWallSW(division) { grid = grid };
                                resultSplit = swWallSW.splitElement(mainElement, new List<ElementId>(), ref createdWallParts);
                                break;
                            }
                        case ProductType.DoubleWall:
                            {
                                var division = new ItPartsToDivide(PartCreationType.UniqueIdentifier);
                                var swWallDW = new ItSplitWallDB(division) { grid = grid };
                                resultSplit = swWallDW.splitElement(mainElement, new List<ElementId>(), ref createdWallParts);
                                break;
                            }
                    }

                    // Success and Skip both commit. Cancel maps to Cancelled, and any other result
                    // maps to Failed after the rollback.
                    switch (resultSplit)
                    {
                        case ItSplit.Result.Success:
                        case ItSplit.Result.Skip:
                            Document.Regenerate();
                            var collector = new FilteredElementCollector(Document);
                            collector.WhereElementIsNotElementType();
                            collector.OfClass(typeof(View));
                            // Every non-template view outside an assembly is switched to show
                            // parts and original, unless it already shows parts only.
                            IEnumerable<View> views = collector.ToElements().LooseCast<View>();
                            foreach (View view in views)
                            {
                                if (!view.IsTemplate && !view.AssemblyInstanceId.isValid() && view.PartsVisibility != PartsVisibility.ShowPartsOnly)
                                {
                                    view.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;
                                }
                            }
                            tr.commit();
                            // As after a split: the new parts get their assemblies (with their
                            // lifters) once the swap is committed.
                            PrecastSplit.createAssemblies(Document, createdWallParts, createdFloorParts);
                            break;
                        default:
                            // Undoes the deletions and the disassembly made above, so the model
                            // keeps its former parts.
                            tr.rollback();
                            return resultSplit == ItSplit.Result.Cancel ? CmdResult.Cancelled : CmdResult.Failed;
                    }
                }
            }
            catch (SplitByOpeningNotSupportedException e)
            {
                // Reports the element that could not be split as a posted failure instead of
                // letting the exception escape.
                ItFailures.PostFailure(ItFailures.SplitByOpeningNotSupported, e.ElementId);
                return CmdResult.Failed;
            }
            // Reached only through the Success or Skip branch, after the commit and the assembly
            // creation.
            return CmdResult.Succeeded;
        }

        /// <summary>
        /// Looks up the assembly of the part and, among its members, deletes only the family
        /// instances hosted on this part that carry ItBase data. A null part, or a part with no
        /// assembly, returns without deleting anything.
        /// </summary>
        private void deleteHostedElements(Part part)
        {
            if (part == null) return;
            
            Document document = part.Document;
            ElementId id = part.AssemblyInstanceId;
            if (!(document.GetElement(id) is AssemblyInstance inst))
            {
                return;
            }
           
            ICollection<ElementId> ids = inst.GetMemberIds();
            
            IEnumerable<Element> members = ids.Select(document.GetElement);
            IEnumerable<FamilyInstance> fis = members.OfType<FamilyInstance>();
            IEnumerable<FamilyInstance> hostedFis = fis.Where(fi => fi.Host != null && fi.Host.Id == part.Id);
            IEnumerable<FamilyInstance> hostedNonPrecastfis = hostedFis.Where(fi => fi.load<ItBase>(ItBase.guid) == null);
            IEnumerable<FamilyInstance> hostedPrecastfis = hostedFis.Where(fi => fi.load<ItBase>(ItBase.guid) != null);
            List<ElementId> hostedElementsTobeDeleted = hostedPrecastfis.Select(fi => fi.Id).ToList();
            
            // Do not delete the non-precast hosted elements
            
            if (hostedElementsTobeDeleted.Any())
            {
                document.Delete(hostedElementsTobeDeleted);
            }
        }

        /// <summary>
        /// Works on the preselected ids. A Part counts only if it belongs to an assembly, an
        /// AssemblyInstance contributes its part through getPart, and all other elements are
        /// skipped. The call succeeds only with exactly two parts that share a non-null parent. For
        /// example, three selected assemblies give three parts and return false, so the user is
        /// prompted instead.
        /// </summary>
        private bool getSelectedParts(out RevitElement<Part> part1, out RevitElement<Part> part2)
        {
            part1 = part2 = null;

            ICollection<ElementId> ids = CmdData.InputElements;
            if (ids.none())
            {
                return false;
            }

            var parts = new List<RevitElement<Part>>();
            foreach (ElementId id in ids)
            {
                Element el = Document.GetElement(id);
                Part part = null;
                if (el is Part)
                {
                    if (el.AssemblyInstanceId.isValid())
                    {
                        part = el as Part;
                    }
                }
                else
                {
                    if (!(el is AssemblyInstance inst))
                    {
                        continue;
                    }

                    part = inst.getPart();
                }

                if (part != null)
                {
                    parts.Add(part);
                }
            }

            // Any count other than two, including zero or one, falls through to the interactive
            // picks.
            if (parts.Count != 2)
            {
                return false;
            }

            Element parent1 = parts[0].getParent();
            Element parent2 = parts[1].getParent();
            if (parent1 == null || parent2 == null || parent1.Id != parent2.Id)
            {
                return false;
            }

            part1 = parts[0];
            part2 = parts[1];
            return true;
        }

        /// <summary>
        /// Prompts for the first part and then the second. A cancelled pick or parents that differ
        /// clear both outputs and return false.
        /// </summary>
        private bool selectParts(out RevitElement<Part> part1, out RevitElement<Part> part2)
        {
            part1 = part2 = null;
            part1 = selectPart(Localisation.Localise("statusSelectFirstSlabPart"));
            if (part1 == null)
            {
                return false;
            }

            part2 = selectPart(Localisation.Localise("statusSelectSecondSlabPart"));
            if (part2 == null)
            {
                part1 = null;
                return false;
            }

            Element parent1 = part1.getParent();
            Element parent2 = part2.getParent();
            if (parent1 == null || parent2 == null || parent1.Id != parent2.Id)
            {
                part1 = null;
                part2 = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks through SelectionFilterAssembly. A picked Part is returned as it is, and a picked
        /// assembly is resolved to its part. A missing pick, any other element or any exception
        /// gives null, which the callers treat as a cancelled selection.
        /// </summary>
        private Part selectPart(string sMessage)
        {
            try
            {
                CanvasDocument cd = CanvasDocument.GetInstance(CmdData);
                Reference pick = cd?.RequestElementPick(new SelectionFilterAssembly(), sMessage);
                if (pick == null)
                {
                    return null;
                }

                Element el = Document.GetElement(pick);
                if (el is null)
                {
                    return null;
                }

                if (el is Part)
                {
                    return el as Part;
                }

                if (el is AssemblyInstance)
                {
                    var inst = el as AssemblyInstance;
                    return inst.getPart();
                }
            }
            catch (Exception e)
            {
                e.unused();
            }

            return null;
        }
    }

    /// <summary>
    ///     Selection Filter
    /// </summary>
    public class SelectionFilterAssembly : IFilterSelection
    {
        public bool AllowElement(Element elem)
        {
            // Because && binds tighter than ||, any assembly passes, but a part passes only when
            // it belongs to an assembly. This matches what getSelectedParts accepts from a
            // preselection.
            if (elem is AssemblyInstance || elem is Part && elem.AssemblyInstanceId.isValid())
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Every reference passes, so filtering depends on the element alone.
        /// </summary>
        public bool AllowReference(Autodesk.Revit.DB.Reference refer, XYZ pos)
        {
            return true;
        }
    }
}
