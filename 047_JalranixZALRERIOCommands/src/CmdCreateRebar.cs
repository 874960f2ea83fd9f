/*
 * Runs the create-reinforcement command. It gathers the selected walls, floors, parts and
 * assemblies and turns them into one deduplicated list of assemblies, then checks that list and
 * the document. It then opens a slab or wall dialog for the first assembly and passes the chosen
 * options to ReinforcementCreator inside one transaction group. The group is merged into a single
 * undo step on success and rolled back on cancel, failure or exception. A usage event built from
 * the chosen layer options is sent only after a successful run, once the group is closed.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using MivoVel;
using MivoVel.ADP;
using RalraNia;

using Autodesk.Precast.UI.Slab;
using Autodesk.Precast.UI.Wall;

using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using Jalranix.ZALRERIO.Core;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO.Commands
{
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.UsingCommandData)]
	class CmdCreateRebar : IItExternalCommand
	{
        #region resources
        static readonly string _lclError = Localisation.Localise("error");
        static readonly string _lclNotHomogenousSelection = Localisation.Localise("errNotHomogenousSelection");
        static readonly string _lclCreateReinfTransactionGr = Localisation.Localise("createReinfTransactionGroup");
        static readonly string _lclSelectionMsg = Localisation.Localise("msgSelectElementsToReinforce");
        #endregion

        public override ExecutingCommand ExecutingCmd
		{
		    get { return ExecutingCommand.CreateReinforcements; }
		}

        public override string TransactionName
        {
            get { return _lclCreateReinfTransactionGr; }
        }
        
        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
		{
            // The updater flag is switched off before any model change, and the finally block sets
            // it back to true, so reinforcement creation runs with it off.
            ItGlobals.IsUpdaterActive = false;
            
            List<Element> selectedElements;
            if (!getUserSelection(out selectedElements))
                return CmdResult.Failed;

			// An empty list means either nothing usable was selected or some element could not be
			// tied to an assembly; either way the command ends as Failed.
			var selectedAssemblies = GetSelectedAssemblies(selectedElements);
            if (selectedAssemblies.none() || !ReinforcementCreator.IsAssemblyListValid(selectedAssemblies))
                return CmdResult.Failed;

            if (!ReinforcementCreator.IsDocumentValid(Document))
                return CmdResult.Failed;

	        // Only the first assembly decides the product type, the dialog and the usage data; the
	        // other assemblies get the options chosen for it.
	        var productType = selectedAssemblies.First().productType();
            var elementType = productType.elementType();

            var cmdResult = CmdResult.Succeeded;
            IReinforcementApiOptions options;
	        using (var transactionGroup = new TransactionGroup(Document, _lclCreateReinfTransactionGr))
	        {
                try
		        {
		            transactionGroup.Start();

                    // options is null when the dialog is cancelled or the element type is neither
                    // slab nor wall, and it is passed to Create as it is.
                    options = showReinforcementDialog(selectedAssemblies.First(), elementType);
		            var creationResult = ReinforcementCreator.Create(Document, selectedAssemblies, options);
		            // Succeeded merges the transactions Create committed into one undo entry;
		            // Cancelled and any other result discard them and map to Cancelled or Failed.
		            if (creationResult == ItUpdate.Result.Succeeded)
		            {
		                transactionGroup.Assimilate();
                        cmdResult = CmdResult.Succeeded;
		            }
		            else if (creationResult == ItUpdate.Result.Cancelled)
		            {
		                transactionGroup.RollBack();
		                cmdResult = CmdResult.Cancelled;
		            }
		            else
		            {
		                transactionGroup.RollBack();
                        cmdResult = CmdResult.Failed;
		            }
		        }
		        catch (OperationCanceledException)
		        {
                    // Cancellation is rethrown so the general handler below does not turn it into
                    // Failed; the finally block still restores the updater flag.
                    throw;
		        }
		        catch (Exception e)
		        {
		        	// Any other exception goes into message and the log, and the group is rolled
		        	// back before returning Failed, so no usage data is sent.
		        	message = e.Message;
		            ItLogging.print("CmdCreateRebar");
		            ItLogging.printException(e);
                    transactionGroup.RollBack();
		            return CmdResult.Failed;
		        }
				finally
				{
					ItGlobals.IsUpdaterActive = true;
				}
	        }

	        if (cmdResult == CmdResult.Succeeded)
	        {
                SendADPData(options, productType);
	        }

	        return cmdResult;
        }

	    /// <summary>
	    /// Returns without sending when there is no area reinforcement type. The edge type falls
	    /// back to EdgeRebar when there are no edge options. Example: a wall with a main and a
	    /// truss layer, no top mesh, no bar layer marked ConvertToCFS and no edge options reports
	    /// true, true, false, false, "EdgeRebar".
	    /// </summary>
	    void SendADPData(IReinforcementApiOptions options, ProductType productType)
        {
            if (options.AreaReinforcementType.isNull()) return;

            var edgeWallReinfType = ReinfTypeWallEdge.EdgeRebar;
            if (options.EdgeReinforcementType.isNotNull())
            {
                edgeWallReinfType = options.EdgeReinforcementType.edgeWallReinfType;
            }

            var hasMainLayer = options.AreaReinforcementType.layers.Where(x => x.reinforcementKind == ReinforcementKind.MainLayer).any();
            var hasTrussLayer = options.AreaReinforcementType.layers.Where(x => x.reinforcementKind == ReinforcementKind.TrussLayer).any();
            var hasTopMeshLayer = options.AreaReinforcementType.layers.Where(x => x.reinforcementKind == ReinforcementKind.TopMeshLayer).any();
            // Only bar layers carry ConvertToCFS, so other layer types are filtered out before the
            // check.
            var hasCFS = options.AreaReinforcementType.layers.OfType<ItReinfLayerBars>().Where(x => x.ConvertToCFS).any();
            
            ADPUtils.AddReinforcementEvent(productType, hasMainLayer, hasTrussLayer, hasTopMeshLayer, hasCFS, edgeWallReinfType.ToString());
	    }

		/// <summary>
		/// Takes assemblies directly, parts through their AssemblyInstanceId, and walls or floors
		/// through the parts made from them. If any part, wall or floor cannot be tied to an
		/// assembly, a failure listing those ids is posted and an empty list is returned, so
		/// nothing is reinforced.
		/// </summary>
		List<AssemblyInstance> GetSelectedAssemblies(List<Element> selectedElements)
        {
            // A part counts as unassociated when its AssemblyInstanceId is invalid; a null part
            // yields false and is not reported.
            Func<RevitElement<Part>, bool> isNotAssociatedElement = (part) => part != null && part.AssemblyInstanceId == ElementId.InvalidElementId;
            // The id comparer collapses duplicates, so an assembly selected together with two of
            // its parts still gives one id.
            var assemblyIds = new HashSet<ElementId>(RvtComparer.ElementIdEqualityComparer);
            var ignoredPartsIds = new List<ElementId>();
			
            foreach (var element in selectedElements)
            {
                if (element is AssemblyInstance)
                {
                    assemblyIds.Add(element.Id);
                }

                else if (element is Part)
                {
                    var part = (RevitElement<Part>)(element as Part);
                    if (isNotAssociatedElement(part))
                    {
                        ignoredPartsIds.Add(part.Id);
                        continue;
                    }
                    
                    assemblyIds.Add(element.AssemblyInstanceId);
                }
            }

            var wallOrFloorElements = selectedElements.Where(el => el is Floor || el is Wall);
            foreach (var element in wallOrFloorElements)
            {
                //if this floor or wall hosts any parts add their assemblies, otherwise ignore it
                var partIds = PartUtils.GetAssociatedParts(Document, element.Id, false, true);
                var parts = partIds.Select(Document.GetElement).OfType<Part>().ToList();

                if (parts.none())
                {
                    // A wall or floor with no parts is reported under its own id, so it blocks the
                    // command too.
                    ignoredPartsIds.Add(element.Id);
                    continue;
                }

                foreach (var part in parts)
                {
                    if (isNotAssociatedElement(part))
                    {
                        ignoredPartsIds.Add(part.Id);
                    }
                    else
                    {
                        assemblyIds.Add(part.AssemblyInstanceId);
                    }
                }
            }

            if (ignoredPartsIds.any())
            {
                ItFailures.postFailure(ItFailures.spliElemForReinforcement, ignoredPartsIds);
                return new List<AssemblyInstance>();
            }

            // Ids are resolved back to elements, and anything that is not an AssemblyInstance is
            // dropped.
            var assemblies = assemblyIds.Select(id => Document.GetElement(id)).OfType<AssemblyInstance>().ToList();
            return assemblies;
        }

        /// <summary>
        /// Tries a category-filtered selection first, and prompts with a message and a list of
        /// allowed types only when that gives nothing. Returns false when both attempts give no
        /// elements.
        /// </summary>
        bool getUserSelection(out List<Element> selectedElements)
        {
            bool retVal = true;

            var wallFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
            var floorFilter = new ElementCategoryFilter(BuiltInCategory.OST_Floors);
            var assemblyFilter = new ElementCategoryFilter(BuiltInCategory.OST_Assemblies);
            var partFilter = new ElementCategoryFilter(BuiltInCategory.OST_Parts);
            var filters = new List<ElementFilter> { wallFilter, floorFilter, assemblyFilter, partFilter };
            var filter = new LogicalOrFilter(filters);

            var canvasDocument = CanvasDocument.GetInstance(CmdData);
            selectedElements = canvasDocument?.RequestSelection(filter).ToList();
            if (selectedElements.none())
            {
                selectedElements = canvasDocument?.RequestSelection(_lclSelectionMsg, new List<Type> { typeof(Wall), typeof(Floor), typeof(Part), typeof(AssemblyInstance) }, CheckFor.Any);
                if (selectedElements.none())
                {
                    retVal = false;
                }
            }

            return retVal;
        }
        
        /// <summary>
        /// Returns null for a null assembly, an element type that is neither slab nor wall, or a
        /// cancelled dialog; a dialog that is not created counts as Cancel through the ?? fallback.
        /// Slabs get only an area type, walls an area and an edge type.
        /// </summary>
        static IReinforcementApiOptions showReinforcementDialog(AssemblyInstance assembly, ElementType elemType)
        {
            if (assembly == null)
                return null;
            
            IReinforcementApiOptions retVal = null;

            if (elemType == ElementType.SlabOrFloorInFacility)
            {
                var dlg = DlgReinforcementSlab.Create(assembly);

                var dlgRes = dlg?.ShowDialog() ?? DialogResult.Cancel;

                if (dlgRes != DialogResult.Cancel)
                    retVal = SlabReinforcementOptions.Create(dlg?.GetAreaReinforcementType());
            }
            else if (elemType == ElementType.WallInFacility)
            {
                var itDlgWallProperties = ItDlgWallProperties.Create(assembly);
                var dlgRes = itDlgWallProperties?.ShowDialog() ?? DialogResult.Cancel;

                if (dlgRes != DialogResult.Cancel)
                    retVal = WallReinforcementOptions.Create(itDlgWallProperties?.GetAreaReinforcementType(), itDlgWallProperties?.GetEdgeReinforcementType());
            }

            return retVal;
        }

        CmdResult FailOnHCElement(List<AssemblyInstance> selectedAssemblies)
        {
            ItFailures.postFailure(ItFailures.reinforcementForHCS, selectedAssemblies.Select(el => el.Id));
            return CmdResult.Failed;
        }
    }
}
