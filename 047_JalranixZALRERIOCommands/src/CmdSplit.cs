using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalranix.ZALRERIO;
using RalraNia;
using MivoVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Commands;

[Transaction(TransactionMode.Manual), Obfuscation(Exclude = true, ApplyToMembers = false), Journaling(JournalingMode.NoCommandData)]
public class CmdSplit : IItExternalCommand
{
    public override ExecutingCommand ExecutingCmd => ExecutingCommand.Split;

    public override string TransactionName => _lclSplitTransactionGr;

    private static readonly string _lclMessageSelectElements = Localisation.Localise("messageSelectElementsToSplit");
    private static readonly string _lclSplitTransactionGr = Localisation.Localise("SplitAndCreateConnections");
    private static readonly string _lclMessageUnsuportedElements = Localisation.Localise("warningMessageUnknownPrecastElementType");
    private static readonly string _lclError = Localisation.Localise("error");
    private const string strUserCancelled = "user canceled";

    public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
    {
        // The updater flag is cleared before any transaction starts, so that the splitting done
        // below runs while it is off.
        ItGlobals.IsUpdaterActive = false;
        ignoreList.Add(BuiltInFailures.DPartFailures.DeletingDPartWillDeleteAllPartsWarning); // Suppress the warning that deleting a part deletes all of its parts.
        var result = CmdResult.Cancelled;
        using (TransactionGroup tg = new TransactionGroup(Document, _lclSplitTransactionGr))
        {
            tg.Start();
            try
            {
                List<Element>? listOfElements;
                List<Element>? references;
                // DoSplit runs only when a selection was obtained; otherwise result stays kCancel
                // and the group is rolled back.
                if (getUserSelection(out listOfElements, out references)) result = PrecastSplit.DoSplit(Document, listOfElements, references);
            }
            // If a user cancels a selection then an OperationCanceledException is thrown.
            // It is rethrown; the finally block makes sure transactionGroup.RollBack() is called.
            catch (OperationCanceledException)
            {

                throw;
            }
            catch (Exception ex)
            {
                // The exception text is passed back through message, and kCancel guarantees the
                // rollback in the finally block.
                message = ex.Message;
                ItLogging.print(nameof(CmdSplit));
                ItLogging.printException(ex);
                result = CmdResult.Cancelled;
            }
            finally
            {
                // Changes are kept only on kSuccess; any other result, including an exception or a
                // cancelled selection, rolls back every transaction started inside the group, so
                // the command leaves the document untouched.
                if (result == CmdResult.Succeeded)
                    tg.Assimilate();
                else
                    tg.RollBack();
            }
        }
        return result;
    }

    private bool getUserSelection(out List<Element>? selectedElements, out List<Element> references)
    {
        bool success = true;
        // References start empty so the caller always gets a list, even when the method returns
        // false.
        references = new List<Element>();

        //This part go through Revit API in order to find the selected elements
        selectedElements = getSelectedElements();

        //If no elements are selected, the user is going to select elements
        //if an item is not valid, it is not going to be selected and user must to pick again
        if (selectedElements.none())
        {
            selectedElements = CanvasDocument.GetInstance(CmdData)?.RequestSelection
                (_lclMessageSelectElements, [typeof(Wall), typeof(Floor), typeof(ReferencePlane), typeof(Grid)], CheckFor.Wall | CheckFor.Floor);
            // An empty pick is treated as a cancel; success becomes false and the split is
            // skipped.
            if (selectedElements.none()) //user cancelled so we just return false.
            {
                success = false;
                return success;
            }
        }

        // Runs on both the preselected and the picked elements, so references are always separated
        // from the elements to split.
        filterSelectedElements(selectedElements, references);
        return success;
    }
    /**
     * This method loops through U-id finds the relevant elements and adds to the returned <code>List&lt;Element></code> to be used wih PrecastSplit.cs
     */
    private List<Element> getSelectedElements()
    {
        List<Element> Elements = new List<Element>();
        IList<ElementFilter> families = new List<ElementFilter>();
        IList<Type> allowedTypes = new List<Type>() { typeof(Floor), typeof(Wall), typeof(Part), typeof(ReferencePlane), typeof(Grid), typeof(AssemblyInstance) };
        foreach (var allowed in allowedTypes)
        {
            families.Add(new ElementClassFilter(allowed));
        }

        ElementFilter filter = new LogicalOrFilter(families);
        var canvasDoc = CanvasDocument.GetInstance(CmdData);
        IList<Element>? selection = canvasDoc?.RequestSelection(filter);

        // When nothing is preselected, the command's input element ids are used instead.
        if (selection.none()) //get the selected elements
        {
            // for testing purposes through API (not available for end-users)
            foreach (var elementId in CmdData.InputElements)
            {
                selection.Add(Document.GetElement(elementId));
            }

            //make sure we can process the input elements, 
            //Filter by categories that are compatible with CanvasDocument.RequestSelection
            if (selection.any())
            {
                // Matching uses the exact runtime type, so a subclass of an allowed type is
                // dropped here.
                selection = [.. selection.Where(element => allowedTypes.Contains(element.GetType()))];
                if (selection.none())
                {
                    ModalDialog.Show(_lclError, _lclMessageUnsuportedElements, ModalDialogButtons.OkCancel, ModalDialogResult.Ok);
                }
            }
        }
        // Collects the host walls and floors of selected parts and assemblies, so that the same
        // element is not split once through its part and again as a host.
        HashSet<ElementId> elementsToRemove = [];
        //get the main element of the part or assembly
        foreach (var elem in selection)
        {
            if (elem is Floor floor)
            {
                Elements.Add(floor);
                continue;
            }
            if (elem is Wall wall)
            {
                Elements.Add(wall);
                continue;
            }
            if (elem is ReferencePlane refPlane)
            {
                Elements.Add(refPlane);
                continue;
            }
            if (elem is Grid grid)
            {
                Elements.Add(grid);
                continue;
            }
            else if (elem is AssemblyInstance assembly)
            {
                ElementId? productTypeParamId = assembly.NamingCategoryId;

                // Only assemblies whose naming category is Parts are kept; other assemblies are
                // skipped without being added.
                if (CategoryExtensions.getCategory(BuiltInCategory.OST_Parts, Document).Id == productTypeParamId) //ensure the assembly is named after the Parts category
                {
                    Elements.Add(elem);
                    var assembpart = assembly.getPart();
                    if (assembpart != null)
                    {
                        if (assembpart.getMainElement() is Floor floorFromAssembly)
                        {
                            elementsToRemove.Add(floorFromAssembly.Id);
                        }
                        if (assembpart.getMainElement() is Wall wallFromAssembly)
                        {
                            elementsToRemove.Add(wallFromAssembly.Id);
                        }
                    }
                }

                continue;
            }
            else if (elem is Part part)
            {
                RevitElement<Part> partElement = part;
                // A part already marked as a neighbour layer of an earlier wall part is skipped,
                // so each wall is handled once, through the first of its layer parts.
                if (part is not null && !elementsToRemove.Contains(part.Id))
                {
                    Elements.Add(part);

                    if (partElement.getMainElement() is Floor floorFromPart)
                    {
                        elementsToRemove.Add(floorFromPart.Id);
                    }
                    if (partElement.getMainElement() is Wall wallFromPart)
                    {
                        elementsToRemove.Add(wallFromPart.Id);
                        // Neighbour layer parts of the wall are marked too, and are taken out of
                        // the list at the end even if they were added before this part.
                        var mainParentFromPart = partElement.NeighborLayerParts().ToList();
                        elementsToRemove.UnionWith(mainParentFromPart);
                    }
                    continue;
                }
            }
            else if (elem is FamilyInstance familyInstance)
            {
                ItSymbolDataBase? symbolData = familyInstance.load<ItSymbolDataBase>(ItBase.guid) as ItSymbolDataBase;
                // Only this symbol data type is handled; any other family instance is dropped from
                // the selection.
                if (symbolData is PrecastSlab.HollowcoreSlab.ItShiftingDirection shift)
                {
                    string partOneId = shift.partId;
                    if (Document.GetElement(partOneId) is Part partSlab)
                    {
                        Elements.Add(partSlab); //Add the part to the list
                        RevitElement<Part> partSlabElement = partSlab;
                        var floorFromPart = partSlabElement.getMainElement() as Floor;
                        // The part is assumed to come from a floor; a part from any other host
                        // would make floorFromPart null here.
                        elementsToRemove?.Add(floorFromPart!.Id);
                    }
                }
                continue;
            }

        }

        // Iterate through collected elements and remove their floors or walls from Elements
        foreach (var elementId in elementsToRemove)
        {
            var elementToRemove = Document.GetElement(elementId);
            if (elementToRemove.isNotNull())
            {
                Elements.Remove(elementToRemove);
            }

        }
        return Elements;
    }

    /*
	 * This method loops through all the selected items and 
	 * filters out all the Precast Components that can't be used for PrecastSplit.cs by checking them at index 'e' in groups.
	 * Parts, Walls and Floors are the only Precast Components that can be split.
	 * Conditional Checks:
	 * 1. Check if 'e'(selectedElements) is an Assembly and replace it by its parts in 'selectedElements'
	 * 2. Check if 'e'(selectedElements) is a Type Reference Plane or Grid and add to list 'references'
	 * 3. Otherwise remove the element 'e'(selectedElements) from 'selectedElements'
	 */
    private void filterSelectedElements(List<Element> selectedElements, List<Element> references)
    {
        // The loop runs backwards so that RemoveAt(e) does not shift elements that are still to be
        // checked. Parts added at the end for an assembly sit past the current index and are never
        // checked again.
        for (int e = selectedElements.Count - 1; e >= 0; e--)
        {
            if (!(selectedElements[e] is Part) &&
                !(selectedElements[e] is Wall) &&
                !(selectedElements[e] is Floor) &&
                !(selectedElements[e] is Part))
            {
                // Reference planes and grids move to references and become the split lines, not
                // elements to split.
                if (selectedElements[e] is ReferencePlane || selectedElements[e] is Grid)
                {
                    references.Add(selectedElements[e]);
                    selectedElements.RemoveAt(e);
                }
                else if (selectedElements[e] is AssemblyInstance)
                {
                    AssemblyInstance? assembly = selectedElements[e] as AssemblyInstance;
                    List<RevitElement<Part>>? parts = new List<RevitElement<Part>>();

                    // For niche and void assemblies only the solid split shell part is split, not
                    // every part of the assembly.
                    if (assembly.productType() == ProductType.Niche || assembly.productType() == ProductType.Void)
                    {
                        parts.Add(assembly.getPartOfShellType(ShellType.SolidSplit));
                    }
                    else
                    {
                        parts = assembly.getParts();
                    }

                    // The assembly is removed whether or not it yields parts; with no parts, its
                    // content is dropped from the split.
                    selectedElements.RemoveAt(e);
                    if (!parts.any())
                    {
                        continue;
                    }
                    foreach (var p in parts)
                    {
                        Part? part = p;
                        // Parts already in the list are not added twice, so the same part is never
                        // split twice.
                        if (part is not null && !listContainsElement(selectedElements, part))
                        {
                            selectedElements.Add(part);
                        }
                    }
                    continue;
                }
                else
                {
                    selectedElements.RemoveAt(e);
                }
            }
        }
    }

    private bool listContainsElement(List<Element> elements, Element elem)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            // Elements are compared by Id, so two wrappers for the same element count as equal.
            if (elements[i].Id == elem.Id)
            {
                return true;
            }
        }
        return false;
    }
    private bool listContainsParent(List<Element> elements, Part part)
    {
        var parentElems = part.GetSourceElementIds();
        if (parentElems.Count > 0)
        {
            // Only the first source element is followed, up the chain of parts, until a listed
            // element or a non-part host is reached.
            Element parentElem = part.Document.GetElement(parentElems.ElementAt(0).HostElementId);
            if (listContainsElement(elements, parentElem))
            {
                return true;
            }
            if (parentElem is Part parentPart)
            {
                return listContainsParent(elements, parentPart);
            }
        }
        return false;
    }
}
