/*
 * Builds shop drawings (production sheets) for the assemblies behind the user's selection, or for
 * the assembly of the active assembly view, all inside one transaction group that is assimilated
 * on success and rolled back otherwise. execute gathers assemblies through getSelectedAssemblies
 * and getAssemblies and reduces them to one per assembly type. It then drops those whose main
 * element is not an accepted host and those without a Part member, and chooses a product type for
 * assemblies whose own type is NotSet. Each remaining assembly goes to a creator from the factory,
 * the creators' result flags are OR-ed together, and errorHandling turns the combined flags into
 * the command result. On success the new assembly view is activated, the previous assembly view is
 * deleted and the selection is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ShopDrawing;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RalraNia;
using MivoVel;

namespace Jalranix.ZALRERIO.Commands
{
   [Regeneration(RegenerationOption.Manual),
    Transaction(TransactionMode.Manual),
    Journaling (JournalingMode.NoCommandData),
    System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CmdShopDrawing : IItExternalCommand
    {
        /// <summary>
        /// Message returned when the selection yields no assembly; Localise gets the key plus two
        /// further keys.
        /// </summary>
        private static readonly string _lclMessageNoneSelected = Localisation.Localise("noneselected",
            new string[] {"elementNameAssemblyNominative", "elementNameAssemblyAccusative"});
        private static readonly string _lclErrorHappened = Localisation.Localise("errorHappened");
        private static readonly string _lclShopDwgTransactionGr = Localisation.Localise("transactionNameCmdShopDrawing");
        private static readonly string _lclSelectionMsg = Localisation.Localise("msgSelectElementsToShopDwg");
        /// <summary>
        /// Name of the inner transaction that removes assemblies without parts; unlike the other
        /// names it is not localised.
        /// </summary>
        private const string strTransactionNameCheckAssemblies = @"Check assemblies";

        public override ExecutingCommand ExecutingCmd => ExecutingCommand.ProductionSheets;

        public override string TransactionName => _lclShopDwgTransactionGr;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // DuplicateValue failures are ignored for the whole run; the finally block removes the
            // entry again, so the list is restored even when an exception escapes.
            registerDataStores();
            ignoreList.Add(BuiltInFailures.GeneralFailures.DuplicateValue);

            View newAssemblyView = null;

            ItTransactionManager.Instance.reset(Document);
            using (var tg = new TransactionGroup(Document, _lclShopDwgTransactionGr))
            {
                tg.Start();
                try
                {
                    // viewToDelete is non-null only when the command was started from a view tied
                    // to an assembly.
                    var assemblies = getSelectedAssemblies(out View viewToDelete).ToList();
                    // An empty result still counts as Succeeded and only sets the message.
                    if (assemblies.none())
                    {
                        message = _lclMessageNoneSelected;
                        return CmdResult.Succeeded;
                    }

                    var oneAssemblyPerType = getOneAssemblyPerType(assemblies);
                    var assembliesFinal = new List<AssemblyInstance>();
                    // A non-wall, non-floor main element is kept only if it is a valid rebar host
                    // in one of these three structural categories.
                    ICollection<BuiltInCategory> acceptedCategories = new List<BuiltInCategory>
                    {
                        BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_StructuralFoundation, BuiltInCategory.OST_StructuralFraming
                    };
                    foreach (var assembly in oneAssemblyPerType)
                    {
                        var element = assembly.getMainElement();
                        // Short-circuiting keeps Category from being read on a null element.
                        // Example: a beam in OST_StructuralFraming that is a valid rebar host is
                        // kept; a null main element fails both tests and gets the invalid-elements
                        // warning.
                        var isValid = element.isNotNull() &&
                                      RebarHostData.IsValidHost(element) &&
                                      acceptedCategories.Contains(element.Category.BuiltInCategory);
                        if (isValid || element is Wall || element is Floor)
                        {
                            assembliesFinal.Add(assembly);
                        }
                        else
                        {
                            ItFailures.PostFailure(ItFailures.ShopDrawingInvalidElementsWarning, assembly.Id);
                        }
                    }

                    // The call removes entries from assembliesFinal in place, so the loops below
                    // see only assemblies that have at least one Part.
                    if (!checkForAssembliesWithoutParts(assembliesFinal))
                    {
                        return CmdResult.Failed;
                    }

                    // The empty string is passed by value, so it stays empty here whatever a
                    // creator does with it.
                    var strErrors = string.Empty;

                    ProductType productType = getProductTypeForUserAssemblies(assembliesFinal);

                    // Two progress units per assembly, e.g. 3 assemblies give a maximum of 6.
                    CommandProgressScope.SetMaximum(assembliesFinal.Count * 2);

                    // default gives the enum value with no flags set, which is the neutral start
                    // for the OR below.
                    ItShopDrawing.Result result = default(ItShopDrawing.Result);
                    foreach (AssemblyInstance assembly in assembliesFinal)
                    {
                        ItCreateShopDrawing creator = getProdSheetCreator(assembly, productType);
                        // newAssemblyView is overwritten on each pass, so only the view from the
                        // last processed assembly is opened later.
                        result |= creator.Create(viewToDelete, strErrors, out newAssemblyView, null);

                        // The count is taken from the selection before de-duplication and
                        // filtering.
                        bugfixForSlowShopDrawings(assemblies.Count > 1);

                        // This compares the accumulated flags for equality, so it holds only when
                        // the OR so far is exactly this value, e.g. when the first creator returns
                        // it. The break skips the remaining assemblies.
                        if (result == ItShopDrawing.Result.UserErrorManuallyCreatedAssembly)
                        {
                            // Don't show this warning if the error manually created assembly appeared
                            ItFailures.removeFailure(ItFailures.ShopDrawingManuallyCreatedAssemblyWarning);
                            break;
                        }
                    }

                    // Also an exact comparison on the combined flags, and applied only when a
                    // single assembly was processed.
                    if (result == ItShopDrawing.Result.UserErrorNoWallsSelected && assembliesFinal.Count == 1)
                    {
                        // Don't show this warning if the error with no walls appeared
                        ItFailures.removeFailure(ItFailures.ShopDrawingManuallyCreatedAssemblyWarning);
                    }

                    CmdResult cmdResult = errorHandling(ref message, result);

                    if (cmdResult == CmdResult.Succeeded)
                    {
                        // The new view is made active before the old one is deleted, so the view
                        // being removed is no longer the one on screen.
                        openNewAssemblyView(newAssemblyView);
                        deleteOldAssemblyView(viewToDelete, newAssemblyView);
                        // Assimilate merges the inner transactions into a single undo entry under
                        // the group name.
                        tg.Assimilate();

                        unselectEverything();
                    }
                    else
                    {
                        tg.RollBack();
                    }

                    return cmdResult;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation goes to the caller without logging and without setting message.
                    throw;
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    ItLogging.print("CmdShopDrawing");
                    ItLogging.printException(ex);
                    tg.RollBack();

                    return CmdResult.Failed;
                }
                finally
                {
                    // Runs on every exit, including the early returns, undoing the ignore added at
                    // the start.
                    ignoreList.Remove(BuiltInFailures.GeneralFailures.DuplicateValue);
                }
            }
        }

        private bool checkForAssembliesWithoutParts(List<AssemblyInstance> assemblies)
        {
	        // Any warnings the predicate posts are raised while this transaction is open.
	        using (ItTransaction t = TransactionManager.start(Document, strTransactionNameCheckAssemblies))
	        {
		        assemblies.RemoveAll(assemblyWithoutPart);
		        t.commit();
	        }

	        // False when every assembly lacked a Part; execute then fails.
	        return assemblies.any();
        }

        private bool assemblyWithoutPart(AssemblyInstance assembly)
        {
	        // Predicate for RemoveAll: true when no member of the assembly resolves to a Part.
	        // Example: an assembly whose only member is a wall returns true, gets a warning and is
	        // removed.
	        ICollection<ElementId> assemblyMemberIds = assembly.GetMemberIds();
	        IEnumerable<Part> parts = assemblyMemberIds.Select(Document.GetElement)
		        .OfType<Part>();
	        bool noPart = parts.none();
	        if (noPart)
	        {
		        ItFailures.PostFailure(ItFailures.ShopDrawingRequiresPartInAssemblyWarning, assembly.Id);
	        }

	        return noPart;
        }

        /// <summary>
        /// - If the assemblies contain manually created assemblies, a warning is posted for them and the
        ///   product type is taken from the main element of the first assembly that is a wall or a floor.
        ///
        /// @returns the product type to use for manually created assemblies, walls if none can be determined
        /// </summary>
        private ProductType getProductTypeForUserAssemblies(List<AssemblyInstance> assemblies)
        {
            // Wall is the result both when no assembly has a NotSet type and as the fallback
            // below.
            var productType = ProductType.Wall;
            bool result = hasUserDefinedAssemblies(assemblies);

            if (result)
            {
                // hasUserDefinedAssemblies returned true, so at least one NotSet assembly exists
                // and this lookup finds one; only that first assembly is reported.
                Element assemblyToReportError =
                    assemblies.FirstOrDefault(assembly => assembly.productType() == ProductType.NotSet);
                ItFailures.PostFailure(ItFailures.ShopDrawingManuallyCreatedAssemblyWarning, assemblyToReportError.Id);

                // Takes the first assembly, in list order, whose main element is a wall or floor.
                // Example: [column, floor, wall] gives Slab.
                productType = assemblies.Select(determineProductTypeToUse)
                              .FirstOrDefault(type => type != ProductType.NotSet);

                if (productType == ProductType.NotSet)
                {
                    productType = ProductType.Wall;
                }
            }

            return productType;
        }

        private static ProductType determineProductTypeToUse(AssemblyInstance assembly)
        {
            // Wall maps to Wall, Floor maps to Slab, and any other element or a missing main
            // element maps to NotSet.
            Element mainElement = assembly.getMainElement();
            var productType = ProductType.NotSet;

            if (mainElement.isNull())
            {
                return productType;
            }

            if (mainElement is Wall)
            {
                productType = ProductType.Wall;
            }
            else if (mainElement is Floor)
            {
                productType = ProductType.Slab;
            }

            return productType;
        }

        private bool hasUserDefinedAssemblies(List<AssemblyInstance> assemblies)
        {
            // True when at least one assembly's productType is NotSet.
            var assemblyTypes = assemblies.Select(assembly => assembly.productType());

            return assemblyTypes.Any(type => type == ProductType.NotSet);
        }

        /// <summary>
        /// - CMD allows several types of assemblies one per type
        ///     PDW, PDW, PDW, SRW, VWW => [PDW, SRW, VWW]
        ///
        /// @returns one assemly for each assembly type from the selection
        /// </summary>
        private List<AssemblyInstance> getOneAssemblyPerType(List<AssemblyInstance> assemblies)
        {
            // Keeps the first assembly of each type id in selection order; ElementId equality
            // makes Distinct compare by id value. Example: PDW, PDW, SRW gives the first PDW and
            // the SRW.
            IEnumerable<ElementId> assembliesDifferentType = assemblies.Select(assembly => assembly.GetTypeId()).Distinct();
            IEnumerable<AssemblyInstance> uniqueAssemblyTypes =
                from id in assembliesDifferentType
                select assemblies.FirstOrDefault(assembly => assembly.GetTypeId() == id);
            using (ItTransaction t = TransactionManager.start(Document, _lclShopDwgTransactionGr,
                       ErrorHandlerInvalidDimensions.instance))
	        {
		        // ToList forces getPrimaryAssembly to run now, inside the open transaction; a lazy
		        // query would otherwise run only after commit, at the final ToList.
		        uniqueAssemblyTypes =
			        uniqueAssemblyTypes.Select(assembly => assembly.getPrimaryAssembly(true)).ToList();
                t.commit();
	        }

            return uniqueAssemblyTypes.ToList();
        }

        private void unselectEverything()
        {
            // GetInstance may return null, in which case the selection is left as is.
            CanvasDocument canvas = CanvasDocument.GetInstance(CmdData);
            canvas?.ClearSelection();
        }

        private CmdResult errorHandling(ref string message, ItShopDrawing.Result result)
        {
            // Serious error flags only set the message. The result becomes Failed only when the
            // Success flag is missing, and an exact UserErrorManuallyCreatedAssembly overrides
            // both with Cancelled. Example: Success with ErrorCreateViews sets the error message
            // but still returns Succeeded.
            CmdResult cmdResult = CmdResult.Succeeded;

            if (result.HasFlag(ItShopDrawing.Result.ErrorSeriousError) ||
                result.HasFlag(ItShopDrawing.Result.ErrorCreateViews) ||
                result.HasFlag(ItShopDrawing.Result.ErrorIncorrectView))
            {
                message = _lclErrorHappened;
            }
            if (!result.HasFlag(ItShopDrawing.Result.Success))
            {
                cmdResult = CmdResult.Failed;
            }
            if (result == ItShopDrawing.Result.UserErrorManuallyCreatedAssembly)
            {
                cmdResult = CmdResult.Cancelled;
            }

            return cmdResult;
        }

        private void deleteOldAssemblyView(View viewToDelete, View newAssemblyView)
        {
            // Null when the command was not started from an assembly view, so nothing is deleted.
            if (viewToDelete == null)
            {
                return;
            }
            // The deletion runs in its own transaction inside the still-open group.
            using (var transaction = ItTransactionManager.Instance.start(Document, _lclShopDwgTransactionGr))
            {
                Document.Delete(viewToDelete.Id);
                transaction.commit();
            }
        }

        private void openNewAssemblyView(View newAssemblyView)
        {
            CanvasDocument canvas = CanvasDocument.GetInstance(CmdData);
            canvas?.SetActiveView(newAssemblyView);
        }

        private void bugfixForSlowShopDrawings(bool moreThanOne)
        {
            // When true, shows an empty modal form that closes itself as soon as its Shown event
            // fires, so ShowDialog returns at once after a brief message loop.
            if (moreThanOne)
            {
                using (var form = new System.Windows.Forms.Form())
                {
                    form.Shown += (sender, args) =>
                    {
                        ((System.Windows.Forms.Form)sender).Close();
                    };
                    form.ShowDialog();
                }
            }
        }

        private ItCreateShopDrawing getProdSheetCreator(AssemblyInstance assembly,
            ProductType userSelectedProductType)
        {
            // The assembly's own product type takes precedence; the type chosen for manually
            // created assemblies is used only when it is NotSet.
            ProductType assemblyType = assembly.productType();
            ItCreateShopDrawing shopDrawingCreator;

            if (assemblyType != ProductType.NotSet)
            {
                shopDrawingCreator = CreateShopDrawingFactory.getCreator(assemblyType, assembly);
            }
            else
            {
                shopDrawingCreator = CreateShopDrawingFactory.getCreator(userSelectedProductType, assembly);
            }

            return shopDrawingCreator;
        }

        /// <summary>
        /// An element can either be a single element or it can be part of a divided element. If this is the case
        /// there needs to be special handling.
        /// </summary>
        /// <param name="element">An element</param>
        /// <returns>A list of assembliesF</returns>
        private List<AssemblyInstance> getAssemblies(Element element)
        {
            // Three cases: the element is an assembly, it belongs to one through
            // AssemblyInstanceId, or its divided parts belong to assemblies. Parts outside any
            // assembly resolve to null through GetElement and are dropped by OfType. Several parts
            // of one assembly yield duplicates, which the caller removes.
            var assemblies = new List<AssemblyInstance>();

            if (element is AssemblyInstance assemblyToAdd)
            {
	            assemblies.Add(assemblyToAdd);
            }
            else if (element.Document.GetElement(element.AssemblyInstanceId) is AssemblyInstance mainAssembly)
            {
                assemblies.Add(mainAssembly);
            }
            else
            {
                List<Part> parts = element.GetDividedParts();
                IEnumerable<ElementId> ids = parts.Select(part => part.AssemblyInstanceId);
                IEnumerable<AssemblyInstance> fromDivided = ids.Select(Document.GetElement)
                    .OfType<AssemblyInstance>();
                assemblies.AddRange(fromDivided);
            }

            return assemblies;
        }

        /// <summary>
        /// - Asks user which assemblies to use or takes the ones active view
        /// - figures out what the assembly is and uses parts if the user has selected parts from more than one assembly
        /// - sorts the assemblies by name
        /// </summary>
        /// <param name="viewToDelete">Is set to the active view if it contains an assembly</param>
        /// <returns></returns>
        private IEnumerable<AssemblyInstance> getSelectedAssemblies(out View viewToDelete)
        {
            List<AssemblyInstance> assemblies = null;
            viewToDelete = null;

            // An active view tied to an assembly takes precedence, and any selection is then
            // ignored.
            View activeView = Document.getActiveView();
            if (activeView.isNotNull() && activeView.AssociatedAssemblyInstanceId.isValid())
            {
                viewToDelete = activeView;
                var assembly = Document.GetElement(activeView.AssociatedAssemblyInstanceId) as AssemblyInstance;
                assemblies = new List<AssemblyInstance>();
                assemblies.Add(assembly);
            }
            else
            {
                // Pre-selected input elements are used when present; otherwise the user is
                // prompted, and only walls, floors, parts and assemblies can be picked.
                ICollection<ElementId> selection = CmdData.InputElements;
                ICollection<Element> @fixed =
                    selection.none()
                        ? CanvasDocument.GetInstance(CmdData)?.RequestSelection(_lclSelectionMsg, new List<Type>
                        {
                            typeof(Wall),
                            typeof(Floor),
                            typeof(Part),
                            typeof(AssemblyInstance)
                        }, CheckFor.Validity)
                        : selection.Select(id => Document.GetElement(id)).ToList();

                IEnumerable<AssemblyInstance> elements =
                    from element in @fixed
                    from assembly in getAssemblies(element)
                    select assembly;

                // Distinct collapses the same assembly reached from several elements, e.g. two
                // parts of one assembly.
                assemblies = elements.Distinct().ToList();
            }

            // Ordinal comparison orders by character code, so e.g. "B" sorts before "a". This
            // order also decides which assembly of each type getOneAssemblyPerType keeps.
            assemblies?.Sort((left, right) => String.CompareOrdinal(left.AssemblyTypeName, right.AssemblyTypeName));

            return assemblies;
        }
    }
}
