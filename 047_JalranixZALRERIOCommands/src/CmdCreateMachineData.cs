/*
 * Exports the selected precast assemblies to CNC machine files, one format at a time, inside a
 * single transaction group. First it collects assemblies from the selection, or from the active
 * sheet's assembly. It drops the ones that lack a production-number parameter or a part and gives
 * the rest any missing wall or slab numbers. Then it shows a settings dialog and runs the chosen
 * formats one after another, recording a usage event after each successful export. A cancel stops
 * the remaining formats and rolls the group back; otherwise the group is assimilated.
 */
#region BilMod

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.MachineData;
using Autodesk.Precast.UI.CNC;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using RalraNia;
using MivoVel;
using MivoVel.ADP;

#endregion BilMod

namespace Jalranix.ZALRERIO.Commands
{
    /// <summary>
    /// Manual transaction mode means the command opens its own group and transactions; none are
    /// provided for it.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual), Journaling(JournalingMode.NoCommandData)]
    public class CmdCreateMachineData : IItExternalCommand
    {
        /// <summary>
        /// One localised name serves as both the transaction group name and the inner transaction
        /// name, and TransactionName returns it too.
        /// </summary>
        private static readonly string _lclExportCNCTransactionGr = Localisation.Localise("transNameExportCNC");
        private static readonly string _errorCNCTitleGenerationFailed = Localisation.Localise("errorCNCTitleGenerationFailed");
        private static readonly string _errorCNCMessageGenerationFailed = Localisation.Localise("errorCNCMessageGenerationFailed");

        /// <summary>
        /// Passed to the debug assertion in execute's general catch block when the exception is not
        /// a file-access error.
        /// </summary>
        private const string assertUnexpectedException = "File access related exceptions are expected and valid here, everything else should be investigated.";
        
        #region public methods

        public override ExecutingCommand ExecutingCmd
        {
            get
            {
                return ExecutingCommand.CreateMachineData;
            }
        }

        public override string TransactionName
        {
            get
            {
                return _lclExportCNCTransactionGr;
            }
        }

        public override CmdResult execute(CommandData commandData, ref string messsage, ElementSet elements)
        {
            // Everything below runs in this group, so production numbers written during selection
            // are kept or undone together with the export.
            using (TransactionGroup transGroup = new TransactionGroup(Document, _lclExportCNCTransactionGr))
            {
                transGroup.Start();

                ////// select set of document elements to operate on
                IEnumerable<AssemblyInstance> allSelectedAssemblies;

                // Selection happens inside a transaction because
                // FilterAssembliesAndSetProdNoIfNeeded may write production-number parameters.
                using (ItTransaction transaction = TransactionManager.start(Document, _lclExportCNCTransactionGr))
                {
                    allSelectedAssemblies = getSelectedAssemblies(commandData);

                    transaction.commit();
                }

                // Without the old-UI debug mode, an empty selection ends the command as Succeeded
                // and the group is never assimilated.
                if (allSelectedAssemblies.none() && !DbgModesContainer.Instance().CAMExportGeneralUseOldUI)
                {
                    ItFailures.PostFailure(ItFailures.NoAssemblySelected, ElementId.InvalidElementId);

                    return CmdResult.Succeeded;
                }

                CamExportOptions options = new CamExportOptions();

                List<AssemblyInstance> allGeneralAssemblies;
                List<AssemblyInstance> allPrecastAssemblies;
                // Splits the selection into general and precast lists; the dialog only needs to
                // know whether each list is non-empty.
                ExporterUtils.GetExportingAssemblies(allSelectedAssemblies, out allGeneralAssemblies, out allPrecastAssemblies);

                CNCSettingsForm settingsDlg = new CNCSettingsForm(Document);
                settingsDlg.AssemblyGeneralSelected = allGeneralAssemblies.any();
                settingsDlg.AssemblyPrecastSelected = allPrecastAssemblies.any();

                // In old-UI mode the dialog is skipped and its default values are read;
                // GetSettingsFromDialog then overrides the directory and format flags.
                if (!DbgModesContainer.Instance().CAMExportGeneralUseOldUI && settingsDlg.ShowDialog() != DialogResult.Yes)
                {
                    return CmdResult.Cancelled;
                }

                GetSettingsFromDialog(settingsDlg, ref options);

                try
                {
                    if (!options.TargetDirectory.Exists)
                    {
                        options.TargetDirectory.Create();
                    }

                    CmdResult result = CmdResult.Succeeded;
                    
                    bool bCanceled = false;

                    // The progress maximum is formats times assemblies; for example, two formats
                    // and three assemblies give 6 steps.
                    int nProgressControl = 0;

                    if (options.ExportUniCam52)
                        nProgressControl++;
                    if (options.ExportUniCam6)
                        nProgressControl++;
                    if (options.ExportUxml)
                        nProgressControl++;
                    if (options.ExportPxml13)
                        nProgressControl++;

                    if (nProgressControl > 0 && allSelectedAssemblies.Count() > 0)
                        CommandProgressScope.SetMaximum(nProgressControl * allSelectedAssemblies.Count());

                    // Every format writes into the same options object, so FileFormat must be set
                    // before each DoExport call.
                    if (options.ExportUniCam52)
                    {                        
                        options.FileFormat = CamFileFormat.UniCam52;

                        // Each export overwrites result, so the returned value reflects only the
                        // last format that ran. A failed UniCam52 export followed by a successful
                        // UniCam6 export returns Succeeded.
                        result = ExporterUtils.DoExport(options, allSelectedAssemblies, ref messsage, out bCanceled, options.MultipleFormats);

                        if (result == CmdResult.Succeeded)
                        {
                            CollectADPData(options, allGeneralAssemblies, allPrecastAssemblies, CamFileFormat.UniCam52);
                        }
                    }

                    // A cancel reported by any earlier export skips this format and every later
                    // one.
                    if (options.ExportUniCam6 && !bCanceled)
                    {
                        options.FileFormat = CamFileFormat.UniCam6;

                        result = ExporterUtils.DoExport(options, allSelectedAssemblies, ref messsage, out bCanceled, options.MultipleFormats);

                        if (result == CmdResult.Succeeded)
                        {
                            CollectADPData(options, allGeneralAssemblies, allPrecastAssemblies, CamFileFormat.UniCam6);
                        }
                    }

                    if (options.ExportUxml && !bCanceled)
                    {
                        options.FileFormat = CamFileFormat.Uxml;

                        result = ExporterUtils.DoExport(options, allSelectedAssemblies, ref messsage, out bCanceled, options.MultipleFormats);

                        if (result == CmdResult.Succeeded)
                        {
                            CollectADPData(options, allGeneralAssemblies, allPrecastAssemblies, CamFileFormat.Uxml);
                        }
                    }

                    if (options.ExportPxml13 && !bCanceled)
                    {
                        options.FileFormat = CamFileFormat.Pxml13;

                        result = ExporterUtils.DoExport(options, allSelectedAssemblies, ref messsage, out bCanceled, options.MultipleFormats);

                        if (result == CmdResult.Succeeded)
                        {
                            CollectADPData(options, allGeneralAssemblies, allPrecastAssemblies, CamFileFormat.Pxml13);
                        }
                    }
                    

                    // Assimilate merges the group's transactions into one undo step. Rolling back
                    // on cancel also undoes any production numbers assigned during selection.
                    if (!bCanceled)
                    {
                        transGroup.Assimilate();
                    }
                    else
                    {
                        transGroup.RollBack();
                    }

                    return result;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown unchanged, so it never reaches the generic failure
                    // dialog below.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception shows the failure dialog and returns Failed. The
                    // assertion only flags, in debug builds, errors that are not
                    // unauthorised-access or IO errors.
                    bool bValid = (ex is UnauthorizedAccessException || ex is IOException);
                    ItDebug.assert(bValid, assertUnexpectedException);

                    ModalDialog.Show(
                        _errorCNCTitleGenerationFailed,
                        _errorCNCMessageGenerationFailed,
                        ModalDialogButtons.Ok,
                        ModalDialogResult.Ok);

                    return CmdResult.Failed;
                }
            }
        }

        /// <summary>
        /// Records one usage event for each non-empty category, holding the format name, the
        /// assembly count and the two option flags as strings. Nothing is recorded for an empty
        /// list.
        /// </summary>
        private static void CollectADPData(CamExportOptions options, List<AssemblyInstance> AssembliesGeneral, List<AssemblyInstance> AssembliesPrecast, CamFileFormat format)
        {
            if (AssembliesGeneral.any())
            {
                ADPUtils.AddCAMExportEvent("ManualAssembly", format.ToString(), AssembliesGeneral.Count, options.MultipleElementsInOneFile.ToString(), options.ExportRebarWithGenCam.ToString());
            }

            if (AssembliesPrecast.any())
            {
                ADPUtils.AddCAMExportEvent("PrecastAssembly", format.ToString(), AssembliesPrecast.Count, options.MultipleElementsInOneFile.ToString(), options.ExportRebarWithGenCam.ToString());
            }
        }

        private static void GetSettingsFromDialog(CNCSettingsForm cncForm, ref CamExportOptions options)
        {
            // A null options object is left as it is and no dialog values are copied.
            if (options.isNull())
            {
                return;
            }

            options.MultipleElementsInOneFile = cncForm.MultipleEmenentInAFile;
            // A checked overwrite box maps to Force; otherwise existing files are rejected.
            options.OverwriteMode = cncForm.OverwriteExistingFiles ? CamIntOverwriteMode.Force : CamIntOverwriteMode.Reject;
            options.TargetDirectory = new DirectoryInfo(cncForm.OutputPath);
            options.SubdirectoryPerProductType = cncForm.CreateSubfoldersForeEachProductType;
            
            options.ExportPxml13 = cncForm.DoPXML13;
            options.ExportUniCam52 = cncForm.DoUniCAM52;
            options.ExportUniCam6 = cncForm.DoUniCAM6;
            options.ExportUxml = cncForm.DoUXML701;

            options.ExportRebarWithGenCam = cncForm.GenCamOnly;
            options.TurnedElement = cncForm.TurnedElement;
            options.ProductionTableWidth = cncForm.ProductionTableWidth;

            // old UI
            if (DbgModesContainer.Instance().CAMExportGeneralUseOldUI)
            {
                // The old-UI debug mode ignores the dialog's path and format choices and exports
                // all four formats to the process's current directory.
                options.TargetDirectory = new DirectoryInfo(Environment.CurrentDirectory);
                options.ExportPxml13 = true;
                options.ExportUniCam52 = true;
                options.ExportUniCam6 = true;
                options.ExportUxml = true;                
            }
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Returns a list of assembly instances that will be exported
        /// </summary>
        private static List<AssemblyInstance> getSelectedAssemblies(CommandData commandData)
        {
            Document document = commandData.ActiveDocument;

            // Resolves each input element id to its element so both the assemblies themselves and
            // the members of assemblies can be found.
            var elems = commandData.InputElements.Select(document.GetElement).ToList();

            // Get the instances of the Document elements
            var ownerAssemblies = elems.Select(elem => elem.AssemblyInstanceId).Distinct().Select(document.GetElement).OfType<AssemblyInstance>();

            List<AssemblyInstance> assemblies = elems.OfType<AssemblyInstance>().ToList();

            assemblies.AddRange(ownerAssemblies);
            // An assembly that was selected directly and also owns a selected member would appear
            // twice, so the list is de-duplicated with the element comparer.
            assemblies = assemblies.Distinct(RvtComparer.ElementEqualityComparer).OfType<AssemblyInstance>().ToList();

            if (assemblies.none())
            {
                // With nothing selected, the assembly linked to the active sheet, if there is one,
                // becomes the only candidate.
                var vSh = document.ActiveView as ViewSheet;

                if (vSh.isNotNull())
                {
                    var assembly = document.GetElement(vSh.AssociatedAssemblyInstanceId) as AssemblyInstance;

                    if (assembly != null)
                    {
                        assemblies.Add(assembly);
                    }
                }
            }

            if (assemblies.none() && !DbgModesContainer.Instance().CAMExportGeneralUseOldUI)
            {
                ItFailures.PostFailure(ItFailures.NoAssemblySelected, ElementId.InvalidElementId);
            }

            // Existing maximums are computed before filtering, so new numbers continue past the
            // highest number already in the list.
            int maxWallNo, maxSlabNo;
            GetMaxProdNumbers(assemblies, out maxWallNo, out maxSlabNo);
            FilterAssembliesAndSetProdNoIfNeeded(assemblies, ref maxWallNo, ref maxSlabNo);

            return assemblies;
        }

        /// <summary>
        /// Tracks separate maximums for walls and floors, classified by the part's main element.
        /// Values are parsed as integers, and a value that does not parse counts as 0. For example,
        /// walls numbered "3" and "7" give iMaxWallNo 7. Assemblies with an Unknown product type,
        /// no numbered value or no part are skipped.
        /// </summary>
        private static void GetMaxProdNumbers(List<AssemblyInstance> elems, out int iMaxWallNo, out int iMaxSlabNo)
        {
            iMaxWallNo = 0;
            iMaxSlabNo = 0;
            foreach (AssemblyInstance assembly in elems)
            {
                if (assembly.isNotNull() && assembly.productType() != ProductType.Unknown)
                {
                    Parameter prodNoParam = assembly.getParameter(ItGlobals.PRODNUMBERPARAM);
                    if (prodNoParam.isNotNull() && prodNoParam.HasValue)
                    {
                        var part = assembly.getPart();
                        if (part == null)
                        {
                            continue;
                        }

                        Element partElement = part.getMainElement();
                        int iVal;
                        int.TryParse(prodNoParam.AsString(), out iVal);

                        if (partElement is Wall)
                        {
                            iMaxWallNo = Math.Max(iMaxWallNo, iVal);
                        }
                        else if (partElement is Floor)
                        {
                            iMaxSlabNo = Math.Max(iMaxSlabNo, iVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes assemblies that lack the production-number parameter or a part, posting a
        /// failure against each one. Candidates are collected in a separate list because removing
        /// from the list during the foreach would throw.
        /// </summary>
        private static void FilterAssembliesAndSetProdNoIfNeeded(List<AssemblyInstance> instances, ref int iMaxWallNo, ref int iMaxSlabNo)
        {
            List<AssemblyInstance> instancesToRemove = new List<AssemblyInstance>();
            foreach (AssemblyInstance instance in instances)
            {
                if (instance.isNotNull() && instance.productType() != ProductType.Unknown)
                {
                    Parameter prodNoParam = instance.getParameter(ItGlobals.PRODNUMBERPARAM);
                    if (prodNoParam.isNull())
                    {
                        ItFailures.PostFailure(ItFailures.CAMManualCreatedAssemblyNotSupported, instance.Id);
                        instancesToRemove.Add(instance);
                        continue;
                    }

                    var part = instance.getPart();
                    if (part.isNull())
                    {
                        ItFailures.PostFailure(ItFailures.CAMManualCreatedAssemblyNotSupported, instance.Id);
                        instancesToRemove.Add(instance);
                        continue;
                    }

                    ProductType prodType = part.productType();
                    if (!prodNoParam.HasValue)
                    {
                        // Numbers continue from the running maximums: with a wall maximum of 7,
                        // the next two unnumbered walls get 8 and 9. A product type that is
                        // neither wall nor floor gets "0".
                        int newVal = prodType.isWall() ? ++iMaxWallNo : prodType.isFloor() ? ++iMaxSlabNo : 0;
                        prodNoParam.Set(newVal.ToString());
                    }
                }
            }

            instancesToRemove.ForEach(instance => instances.Remove(instance));
        }

        #endregion private methods
    }
}
