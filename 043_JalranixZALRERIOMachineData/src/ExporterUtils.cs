/*
 * Drives CAM exports and handles overwrite decisions for existing output files. DoExport raises
 * the exporting event, then either sends every assembly to the generic exporter or splits them
 * into general and precast. Precast assemblies go to CamExporter and general ones to
 * CamGenExporter. It temporarily changes the options' target directory and multiple-elements flag,
 * restores them, and raises the exported event with a derived status. GetFileStatus maps the
 * overwrite mode to a decision. In Ask mode a dialog is shown, and its "yes to all" choice is kept
 * in static fields until ResetFileHandlerSettings clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.MachineData.Events;
using RalraNia;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    ///     Utilities for export of Cam data
    /// </summary>
    public static class ExporterUtils
    {
        /// <summary>
        /// Used only when multipleFormats is true. A format missing from this table makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<CamFileFormat, string> subFolderNames = new()
        {
            {CamFileFormat.Unitechnik52, "Unitechnik V5.2"},
            {CamFileFormat.Unitechnik60, "Unitechnik V6"},
            {CamFileFormat.PXML13, "PXML V1.3"},
            {CamFileFormat.UXML701, "UXML V7.0.1"}
        };


        /// <summary>
        /// Ok, Overwrite and Normal all equal 0, so they are the same value and any of them
        /// compares equal to the others.
        /// </summary>
        public enum FileOverwriteStatus
        {
            Ok = 0,
            Overwrite = 0,
            Normal = 0,
            Skip = 1,
            Cancel = 2
        }

        /// <summary>
        /// Null arguments give Cancel. A file that does not exist gives Ok whatever the mode. For
        /// an existing file the mode decides, and an unknown mode throws.
        /// </summary>
        public static FileOverwriteStatus GetFileStatus(FileInfo outputFile, ICamExportIntOptions options)
        {
            if (outputFile == null || options == null)
            {
                return FileOverwriteStatus.Cancel;
            }

            if (!outputFile.Exists)
            {
                return FileOverwriteStatus.Ok;
            }

            switch (options.OverwriteMode)
            {
                case CamIntOverwriteMode.Overwrite:
                    return FileOverwriteStatus.Ok;

                case CamIntOverwriteMode.Cancel:
                    return FileOverwriteStatus.Cancel;

                case CamIntOverwriteMode.Skip:
                    return FileOverwriteStatus.Skip;

                case CamIntOverwriteMode.Ask:
                    return ExistingFileHandler.GetOverwriteStatus(outputFile, options.OverwriteMode);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static void ResetFileHandlerSettings()
        {
            ExistingFileHandler.ResetSettings();
        }

        private static class ExistingFileHandler
        {
            /// <summary>
            /// Static state that lasts across exports until ResetSettings runs. bNeverOverwrite is
            /// checked before bAlwaysOverwrite.
            /// </summary>
            private static bool bAlwaysOverwrite;
            private static bool bNeverOverwrite;
            private static readonly string _lclTitleProceed = "titleCamFileProceed".Localise();
            private static readonly string _lclMsgYesToAll = "msgYesToAll".Localise();

            public static void ResetSettings()
            {
                bAlwaysOverwrite = false;
                bNeverOverwrite = false;
            }

            /// <summary>
            /// Checks in order: null file gives Cancel, the never flag gives Skip, the always flag
            /// gives Ok, and otherwise the dialog is shown. Cancel is the default button.
            /// </summary>
            public static FileOverwriteStatus GetOverwriteStatus(FileInfo file, CamIntOverwriteMode overwriteMode)
            {
                if (file == null)
                {
                    return FileOverwriteStatus.Cancel;
                }

                if (bNeverOverwrite)
                {
                    return FileOverwriteStatus.Skip;
                }

                if (bAlwaysOverwrite)
                {
                    return FileOverwriteStatus.Ok;
                }

                var fileName = file.Name;
                var title = ExistingFileHandler._lclTitleProceed;
                var dialog = new MivoVel.ModalDialog(title)
                {
                    MainContent = "msgProceedWithOverwrite".LocaliseFormat(fileName),
                    CommonButtons = MivoVel.ModalDialogButtons.Yes | MivoVel.ModalDialogButtons.Cancel,
                    DefaultButton = MivoVel.ModalDialogResult.Cancel,
                    Id = "RevitPrecastCNCOverwriteFile"
                };

                dialog.AddCommandLink(MivoVel.ModalDialogCommandLinkId.CommandLink1,
                    ExistingFileHandler._lclMsgYesToAll);

                switch (dialog.Show())
                {
                    case MivoVel.ModalDialogResult.Cancel:
                        return FileOverwriteStatus.Cancel;

                    case MivoVel.ModalDialogResult.Yes:
                        return FileOverwriteStatus.Ok;

                    // "Yes to all" returns Ok and sets bAlwaysOverwrite, so later files get Ok
                    // without a dialog until ResetSettings.
                    case MivoVel.ModalDialogResult.CommandLink1:
                        bAlwaysOverwrite = true;
                        return FileOverwriteStatus.Ok;

                    // Any dialog result other than Cancel, Yes or the command link throws.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Returns the last exporter's result. bCancelCommand stays false unless an exporter sets
        /// it, and message is passed by reference to the exporters.
        /// </summary>
        public static MivoVel.CmdResult DoExport(ICamExportIntOptions options,
                                                     IEnumerable<Autodesk.Revit.DB.AssemblyInstance> assemblies,
                                                     ref string message,
                                                     out bool bCancelCommand,
                                                     bool multipleFormats = false)
        {
            bCancelCommand = false;
            var originalDirectory = options.TargetDirectory;
            if (multipleFormats)
            {
                options.TargetDirectory = options.TargetDirectory.CreateSubdirectory(ExporterUtils.subFolderNames[options.FileFormat]);
            }

            bool multipleElementsInOneFile = options.MultipleElementsInOneFile;
            MivoVel.CmdResult cmdResult = MivoVel.CmdResult.Succeeded;

            bool eventCanceled;
            var elementIds = assemblies.Select(element => element.Id).ToList();
            
            // Handlers may cancel, in which case no exporter runs and only the exported event
            // fires, with EventCanceled.
            CamIntEvents.OnExporting(ItGlobals.ActiveDocument, elementIds, options, out eventCanceled);
            if (!eventCanceled)
            {
                if (options.ExportRebarWithGenCam)
                {
                    // With this option every assembly, precast or not, goes to the generic
                    // exporter one element per file.
                    options.MultipleElementsInOneFile = false;
                    cmdResult = CamGenExporter.Export(ref message, assemblies, options, out bCancelCommand);
                }
                else
                {
                    ExporterUtils.GetExportingAssemblies(assemblies, out var AssembliesGeneral, out var AssembliesPrecast);
                    
                    if (AssembliesPrecast.any())
                    {
                        options.MultipleElementsInOneFile = multipleElementsInOneFile && options.FileFormat == CamFileFormat.PXML13;
                        cmdResult = CamExporter.Export(ref message, AssembliesPrecast, options, out bCancelCommand);
                    }

                    // cmdResult starts as Succeeded, so general assemblies are exported when there
                    // are no precast ones or when the precast export succeeded. On failure, the
                    // remaining progress is advanced only if the bar has room. For example, 10
                    // assemblies with 7 precast advance it by 3.
                    if (cmdResult == MivoVel.CmdResult.Succeeded)
                    {
                        options.MultipleElementsInOneFile = false;
                        cmdResult = CamGenExporter.Export(ref message, AssembliesGeneral, options, out bCancelCommand);
                    }
                    else if (assemblies.Count() > AssembliesPrecast.Count && CommandProgressScope.GetMaximum() - CommandProgressScope.GetCurrentValue() >= assemblies.Count() - AssembliesPrecast.Count)
                    {
                        // Need to make sure that we increment the progress bar as needed since we skip the CamGenExporter.Export.
                        CommandProgressScope.NotifyProgress(true, string.Empty, assemblies.Count() - AssembliesPrecast.Count);
                    }

                    // General assemblies are always written one per file, so a mixed selection
                    // with multiple-elements-in-one-file requested posts a warning listing them.
                    if (multipleElementsInOneFile && !options.ExportRebarWithGenCam && AssembliesPrecast.any() && AssembliesGeneral.any())
                    {
                        ItFailures.postFailure(
                            ItFailures.CamExportMultipleElementsInOneFileWarning,
                            AssembliesGeneral.ToElementIds());
                    }
                }

                options.TargetDirectory = originalDirectory;
                options.MultipleElementsInOneFile = multipleElementsInOneFile;
            }

            CamIntExportStatus status = DetermineStatus(cmdResult, bCancelCommand, eventCanceled);
            CamIntEvents.OnExported(ItGlobals.ActiveDocument, elementIds, options, status);

            return cmdResult;
        }

        /// <summary>
        /// Priority: event cancel, then the user cancel flag, then Cancelled, Succeeded and Failed.
        /// Any other result asserts and gives None.
        /// </summary>
        private static CamIntExportStatus DetermineStatus(MivoVel.CmdResult cmdResult, bool bCancelCommand, bool eventCanceled)
        {
            if (eventCanceled)
            {
                return CamIntExportStatus.EventCanceled;
            }

            if (bCancelCommand)
            {
                return CamIntExportStatus.UserCanceled;
            }

            if (cmdResult == MivoVel.CmdResult.Cancelled)
            {
                return CamIntExportStatus.UserCanceled;
            }

            if (cmdResult == MivoVel.CmdResult.Succeeded)
            {
                return CamIntExportStatus.Success;
            }
            
            if (cmdResult == MivoVel.CmdResult.Failed)
            {
                return CamIntExportStatus.Failed;
            }

            ItDebug.assert(false, "Unexpected result of cam export!");
            return CamIntExportStatus.None;
        }

        /// <summary>
        /// Splits the assemblies by whether productType() is ProductType.General and returns the
        /// two resulting lists.
        /// </summary>
        public static void GetExportingAssemblies(IEnumerable<Autodesk.Revit.DB.AssemblyInstance> assemblies,
                                                  out List<Autodesk.Revit.DB.AssemblyInstance> AssembliesGeneral,
                                                  out List<Autodesk.Revit.DB.AssemblyInstance> AssembliesPrecast)
        {
            assemblies.split(assembly => assembly.productType() == ProductType.General, out var general,
                             out var precast);

            AssembliesGeneral = general;
            AssembliesPrecast = precast;
        }
    }
}
