/*
 * Adds mounting parts to assemblies and then sets the shell and side parameters on them. It works
 * on the assemblies of the selected elements, or on every assembly instance in the document when
 * the selection gives none, and keeps only those that carry ItAssembly data. For each of these,
 * the elements reported for its parts that belong to no assembly yet are added in a transaction of
 * their own. Member counts taken before and after give how many were added, and any assembly that
 * grew raises ADP events. One more transaction then sets the shell and side parameters on every
 * kept assembly, the group is assimilated, and a dialog reports the counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.UserInterface;
using RalraNia;
using MivoVel;
using MivoVel.ADP;
using Jalranix.ZALRERIO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Reflection;
using System.Collections;


namespace Jalranix.ZALRERIO.Commands
{    
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CmdAddMountingPartsToAssembly : IItExternalCommand
    {
        /// <summary>
        /// Localised texts are resolved once, when the class is first used; the two message ids
        /// stay raw because they are formatted with counts later.
        /// </summary>
        private static readonly string _lclTitleSuccess = Localisation.Localise("messageTitleSuccess");
        private static readonly string _lclMsgTextNothingToAdd = Localisation.Localise("messageTextMountingPartsNothingToAdd");
        private const string MsgIdMountPartsAdded = "messageTextMountingPartsAddedToAssemblies";
        private const string MsgIdParametersSet = "messageTextMountingPartsParametersChanged";
        private static readonly string _lclMountingPartsTransactionGr = Localisation.Localise("transactionNameAddToAssembly");

        public override ExecutingCommand ExecutingCmd => ExecutingCommand.AddMountingPartsToAssembly;

        public override string TransactionName => _lclMountingPartsTransactionGr;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // The group wraps the per-assembly transactions and the parameter transaction, so
            // Assimilate merges them all into one undo step.
            using (TransactionGroup tg = new TransactionGroup(Document, _lclMountingPartsTransactionGr))
            {
                tg.Start();
                List<AssemblyInstance> instancesWithNewRebarsAdded = new List<AssemblyInstance>();
                int addedMembers = 0;
                var canvasUIDocument = CanvasDocument.GetInstance(CmdData);
                // With inverted set to true, the filter lets through elements that are not element
                // types.
                var selectedElements = canvasUIDocument?.RequestSelection(new ElementIsElementTypeFilter(true));
                // Each selected element maps to its assembly and elements without one are dropped;
                // the result is null when no canvas document is available.
                var currentAssemblies = selectedElements?.Select(ItAssemblyUtils.getAssembly).Where(y => y.isNotNull());
                // If the selection yields no assembly, every assembly instance in the document is
                // processed instead.
                if (currentAssemblies == null || currentAssemblies.none())
                {
                    FilteredElementCollector assemblies = new FilteredElementCollector(Document);
                    assemblies.OfClass(typeof(AssemblyInstance));
                    currentAssemblies = assemblies.OfType<AssemblyInstance>();
                }
                // Several selected members of the same assembly map to that assembly repeatedly;
                // Distinct keeps it once, so members are not added twice.
                currentAssemblies = currentAssemblies.Distinct<AssemblyInstance>(RvtComparer.ElementEqualityComparer);

                // ToList fixes the set, so the loop and createParameters see the same assemblies.
                var givenAssemblies = currentAssemblies.Where((AssemblyInstance assembly) => assembly.load<ItAssembly>(ItBase.guid, false) != null).ToList();

                foreach (AssemblyInstance assembly in givenAssemblies)
                {
                    try
                    {
                        List<RevitElement<Part>> parts = assembly.getParts();                        
                        var partElements = parts.getPartElements(null, true);
                        // Flattens all part element lists and keeps only elements whose
                        // AssemblyInstanceId is invalid, so elements that already sit in an
                        // assembly are not moved.
                        List<ElementId> rebarIds = partElements.Values.ToList().SelectMany((List<Element> element) => element).Where((Element element) => element.AssemblyInstanceId == ElementId.InvalidElementId).Select((Element element) => element.Id).ToList();
                        using (ItTransaction transaction = TransactionManager.start(Document, _lclMountingPartsTransactionGr, null))
                        {
                            // The counts are taken around the commit; for example, 12 members
                            // before and 15 after adds 3 to addedMembers and records the assembly.
                            int membersBeforeMountingParts = assembly.GetMemberIds().Count();
                            ItAssemblyUtils.addToAssembly(assembly, rebarIds, false);
                            transaction.commit();
                            int membersAfterMountingParts = assembly.GetMemberIds().Count();

                            if (membersAfterMountingParts > membersBeforeMountingParts)
                            {
                                instancesWithNewRebarsAdded.Add(assembly);
                                // The candidate ids are passed, not just the members that were
                                // actually added; CreateADPEvents filters them again.
                                CreateADPEvents(assembly, rebarIds);
                            }
                            addedMembers += membersAfterMountingParts - membersBeforeMountingParts;
                        }
                    }
                    catch (Exception)
                    {
                        // The exception is swallowed and the loop continues; the assembly stays in
                        // givenAssemblies, so its parameters are still set below.
                        ItFailures.PostFailure(ItFailures.ProblemAtAddingMountingPartsToAssembly, assembly.Id);
                    }
                }

                // This runs for every given assembly, including those that gained nothing or
                // failed above.
                createParameters(givenAssemblies, out int changedAssemblies, out int changedElements);
                
                tg.Assimilate();
                // Added members give the four-count report; parameter changes alone give the
                // two-count report; otherwise the nothing-to-add text is shown.
                if (instancesWithNewRebarsAdded.Count > 0)
                {
                    string info = Localisation.LocaliseFormat(MsgIdMountPartsAdded, new[] { addedMembers.ToString(), instancesWithNewRebarsAdded.Count.ToString(), changedElements.ToString(), changedAssemblies.ToString() });
                    ModalDialog.Show(_lclTitleSuccess, info, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                }
                else if (changedElements > 0)
                {
                    string info = Localisation.LocaliseFormat(MsgIdParametersSet, new[] { changedElements.ToString(), changedAssemblies.ToString() });
                    ModalDialog.Show(_lclTitleSuccess, info, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                }
                else
                {
                    ModalDialog.Show(_lclTitleSuccess, _lclMsgTextNothingToAdd, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                }
            }

            return CmdResult.Succeeded;
        }
        /// <summary>
        /// Each id is checked on its own with AreElementsValidForAssembly. Then a rebar event
        /// (true) and a family event (false) can both be raised when both kinds are present.
        /// </summary>
        private void CreateADPEvents(AssemblyInstance assembly, List<ElementId> elementIds)
        {
            List<ElementId> relevantElementIds = elementIds.ToList().Where((ElementId id) => AssemblyInstance.AreElementsValidForAssembly(assembly.Document, new System.Collections.ObjectModel.Collection<ElementId>() { id }, assembly.Id)).ToList();
            if (CheckForRebarMountingParts(relevantElementIds, assembly.Document))
            {
                ADPUtils.AddMountingPartEvent(true);
            }

            if (CheckForFamilyMountingParts(relevantElementIds, assembly.Document))
            {
                ADPUtils.AddMountingPartEvent(false);
            }
        }

        /// <summary>
        /// True when any of the ids is in one of the six reinforcement or coupler categories.
        /// </summary>
        bool CheckForRebarMountingParts(List<ElementId> elementIds, Document doc)
        {
            ICollection<BuiltInCategory> categories = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_PathRein,
                BuiltInCategory.OST_AreaRein,
                BuiltInCategory.OST_FabricReinforcement,
                BuiltInCategory.OST_FabricReinforcementWire,
                BuiltInCategory.OST_Rebar,
                BuiltInCategory.OST_Coupler
            };

            var elementMulticategoryFilter = new ElementMulticategoryFilter(categories);
            // A collector built from an id list searches only those ids.
            return new FilteredElementCollector(doc, elementIds).WherePasses(elementMulticategoryFilter).any<Element>();
        }

        /// <summary>
        /// True when any of the ids is a FamilyInstance, whatever its category.
        /// </summary>
        bool CheckForFamilyMountingParts(List<ElementId> elementIds, Document doc)
        {
            var elementFamilyInstanceFilter = new ElementClassFilter(typeof(FamilyInstance));
            return new FilteredElementCollector(doc, elementIds).WherePasses(elementFamilyInstanceFilter).any<Element>();
        }

        /// <summary>
        /// Sets the shell and side parameters of the given assemblies and counts the changes
        /// </summary>
        /// <param name="instances"></param>
        private void createParameters(List<AssemblyInstance> instances, out int changedAssemblies, out int changedElements)
        {
            // For example, returns of 2, 0 and 3 give changedElements 5 and changedAssemblies 2,
            // because an assembly counts only when its return is above zero.
            changedAssemblies = 0;
            changedElements = 0;

            // A single transaction covers all assemblies, so their parameter changes commit
            // together.
            using (ItTransaction transaction = TransactionManager.start(Document, _lclMountingPartsTransactionGr, null))
            {
                foreach (AssemblyInstance instance in instances)
                {
                    int numberOfNewParametersOnInstanceLevel = ItUpdate.setShellAndSideParameters(instance);

                    if (numberOfNewParametersOnInstanceLevel > 0)
                    {
                        changedElements += numberOfNewParametersOnInstanceLevel;
                        changedAssemblies++;
                    }
                }
                transaction.commit();
            }
        }
    }
}
