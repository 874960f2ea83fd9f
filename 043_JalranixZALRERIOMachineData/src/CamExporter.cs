using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.MachineData.Events;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Exports precast assemblies to the chosen CAM format: one file per assembly named after it,
    /// or (PXML only) all assemblies into one file named after the document.
    /// </summary>
    internal static class CamExporter
    {
        /// <summary>
        /// Both maps are indexed by options.FileFormat without a check; a format missing from
        /// either throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<CamFileFormat, string> ConfigNodes = new()
        {
            { CamFileFormat.Unitechnik52, ItConfig._NodeCAMUni52 },
            { CamFileFormat.Unitechnik60, ItConfig._NodeCAMUni60 },
            { CamFileFormat.PXML13, ItConfig._NodeCAMPxml },
            { CamFileFormat.UXML701, ItConfig._NodeCAMUxml },
        };

        /// <summary>
        /// Both Unitechnik formats write ".uni" files.
        /// </summary>
        private static readonly Dictionary<CamFileFormat, string> Extensions = new()
        {
            { CamFileFormat.Unitechnik52, ".uni" },
            { CamFileFormat.Unitechnik60, ".uni" },
            { CamFileFormat.PXML13, ".pxml" },
            { CamFileFormat.UXML701, ".uxml" },
        };

        internal static MivoVel.CmdResult Export(ref string message, IEnumerable<AssemblyInstance> assemblies, ICamExportIntOptions options, out bool bCancelCommand)
        {
            bCancelCommand = false;
            // Null assemblies are dropped. With none left, or with no options, the command
            // succeeds and exports nothing.
            var list = assemblies?.Where(assembly => assembly != null).ToList();
            if (list.none() || options == null)
            {
                return MivoVel.CmdResult.Succeeded;
            }

            ExporterUtils.ResetFileHandlerSettings();
            // The first assembly's document supplies the project data for all assemblies and names
            // the shared file.
            var doc = list[0].Document;
            var projectData = GetProjectData(doc, options.FileFormat);
            var extension = Extensions[options.FileFormat];
            var result = MivoVel.CmdResult.Succeeded;
            // In one-file mode, a single exporter collects every assembly, and the file is written
            // once after the loop.
            ExporterBase sharedExporter = options.MultipleElementsInOneFile ? ExporterFactory.Get(options.FileFormat) : null;

            foreach (var assembly in list)
            {
                var elementData = ElementDataFactory.Get(assembly);
                // An assembly without element data fails the command, but the others are still
                // exported.
                if (elementData == null)
                {
                    result = MivoVel.CmdResult.Failed;
                    continue;
                }

                var productType = assembly.productType();
                var directory = options.TargetDirectory;
                if (options.SubdirectoryPerProductType)
                {
                    // The subdirectory is created in one-file mode too, although there its path
                    // only reaches the events.
                    directory = directory.CreateSubdirectory(productType.ToString());
                }
                var file = new FileInfo(Path.Combine(directory.FullName, assembly.Name + extension));

                // Overwrite is asked per file only when each assembly has its own file. Cancel
                // ends the whole command and leaves the files already written.
                if (sharedExporter == null)
                {
                    var status = ExporterUtils.GetFileStatus(file, options);
                    if (status == ExporterUtils.FileOverwriteStatus.Cancel)
                    {
                        bCancelCommand = true;
                        return MivoVel.CmdResult.Cancelled;
                    }
                    if (status == ExporterUtils.FileOverwriteStatus.Skip)
                    {
                        continue;
                    }
                }

                CamIntEvents.OnExportingAssembly(doc, assembly.Id, options, productType, file.FullName, out var cancel);
                // A handler's cancel skips the assembly without failing the command. The exported
                // event is still raised, so every exporting event has its exported event.
                if (cancel)
                {
                    CamIntEvents.OnExportedAssembly(doc, assembly.Id, options, productType, file.FullName, CamIntExportStatus.EventCanceled);
                    continue;
                }

                var exporter = sharedExporter ?? ExporterFactory.Get(options.FileFormat);
                var success = exporter.Export(elementData, projectData);
                // In one-file mode only collection runs here, so the per-assembly success says
                // nothing about the final write.
                if (success && sharedExporter == null)
                {
                    success = exporter.WriteToFile(file);
                }
                if (!success)
                {
                    result = MivoVel.CmdResult.Failed;
                }
                CamIntEvents.OnExportedAssembly(doc, assembly.Id, options, productType, file.FullName,
                    success ? CamIntExportStatus.Success : CamIntExportStatus.Failed);
            }

            // The shared file goes directly into the target directory, named after the document
            // title without its extension. Skip keeps the result; Cancel returns Cancelled even
            // though the events already reported success.
            if (sharedExporter != null)
            {
                var file = new FileInfo(Path.Combine(options.TargetDirectory.FullName, Path.GetFileNameWithoutExtension(doc.Title) + extension));
                var status = ExporterUtils.GetFileStatus(file, options);
                if (status == ExporterUtils.FileOverwriteStatus.Cancel)
                {
                    bCancelCommand = true;
                    return MivoVel.CmdResult.Cancelled;
                }
                if (status != ExporterUtils.FileOverwriteStatus.Skip && !sharedExporter.WriteToFile(file))
                {
                    result = MivoVel.CmdResult.Failed;
                }
            }

            return result;
        }

        /// <summary>
        /// The reinforcement of one assembly as the chosen format writes it (records for the
        /// Unitechnik formats, steel and slab part nodes for PXML and UXML), limited to the
        /// elements the filter accepts. Each exported element is added to exportedData.
        /// </summary>
        internal static string ExportReinforcementSnippet(AssemblyInstance assembly, CamFileFormat format, ICollection<ExportReinfData> exportedData, System.Func<Element, bool> reinforcementFilter)
        {
            var elementData = ElementDataFactory.Get(assembly);
            var shells = CamShellData.Create(elementData);
            // Without shell data, the result is empty and exportedData is left unchanged.
            if (shells == null)
            {
                return string.Empty;
            }

            var snippet = new StringBuilder();
            // Up to two shells, first then second; a missing shell is skipped.
            foreach (var shell in new[] { shells.FirstShell, shells.SecondShell }.Where(s => s != null))
            {
                var shellFilter = elementData.GetReinforcementFilter(shell.ShellType);
                // An element must pass both the shell's filter and the caller's; a null filter
                // accepts everything.
                var sorter = new ReinfSorter(assembly, shell.GeomData, shell.MatWcsToPaletteThisShell,
                    element => (shellFilter == null || shellFilter(element)) && (reinforcementFilter == null || reinforcementFilter(element)));
                sorter.SortElements(shell.ShellType);

                switch (format)
                {
                    case CamFileFormat.Unitechnik52:
                    case CamFileFormat.Unitechnik60:
                        // Records pile up in a shared list; counting them first lets only this
                        // shell's records be taken.
                        var start = ItUniWrapperImpl.RodstockCount;
                        foreach (var group in sorter.GetSteelGroups())
                        {
                            group.Key.WriteUnitechnik(exportedData);
                        }
                        snippet.Append(ItUniWrapperImpl.TakeRodstocksFrom(start, (short)(format == CamFileFormat.Unitechnik52 ? 502 : 600)));
                        break;

                    case CamFileFormat.PXML13:
                        foreach (var group in sorter.GetSteelGroups())
                        {
                            var steel = group.Key.ToPXML(exportedData, shell.ShellType, shell.MatWcsToPaletteThisShell);
                            steel.convertUnits();
                            snippet.Append(Serialize(steel));
                        }
                        break;

                    case CamFileFormat.UXML701:
                        var exporter = new ExporterUxml();
                        var slabDatePart = new UXML.UxmlSlabDatePart();
                        exporter.AddRodstocks(slabDatePart, sorter, shell.GeomData, exportedData);
                        exporter.AddCFSReinforcement(slabDatePart, sorter, exportedData);
                        exporter.AddExtIron(slabDatePart, sorter, exportedData);
                        snippet.Append(Serialize(slabDatePart));
                        break;

                    default:
                        throw new System.ArgumentOutOfRangeException(nameof(format), format, null);
                }
            }
            return snippet.ToString();
        }

        private static string Serialize<T>(T node)
        {
            // Each node becomes a complete XML document, declaration included. A snippet is
            // several such documents, one after another, each ended by a line break.
            using var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, node);
            return writer.ToString() + System.Environment.NewLine;
        }

        /// <summary>
        /// The project data of the format as set in the model's CAM settings; fields that are not
        /// set stay empty, but for the drawing date: none set is today's, as the settings panels
        /// show it (dd.MM.yyyy).
        /// </summary>
        private static CamProjectData GetProjectData(Document doc, CamFileFormat format)
        {
            var data = new CamProjectData();
            // The invariant culture keeps the dd.MM.yyyy separators the same on every system.
            data.DrawingData.Date = System.DateTime.Today.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // Read only: a model without CAM settings keeps none (no defaults are written).
            var node = new ItConfig(doc).GetOrCreate(true)?.rootNode?["//" + ItConfig._NodeCAMExport + "/" + ConfigNodes[format]];
            // Without a settings node, only the date is set.
            if (node == null)
            {
                return data;
            }

            // A missing node or value gives an empty string. So a missing description or address
            // node leaves all its fields empty.
            string Value(ItCfgNode parent, string name) => parent?[name]?.value ?? string.Empty;

            data.General.OrderNumber = Value(node, ItConfig._NodeCAMOrderNumber);
            data.General.Component = Value(node, ItConfig._NodeCAMComponent);
            data.General.Storey = Value(node, ItConfig._NodeCAMStorey);
            data.General.DrawingNumber = Value(node, ItConfig._NodeCAMDrawingNumber);
            string date = Value(node, ItConfig._NodeCAMDrawingDate);
            // A date of only whitespace keeps today's date.
            if (!string.IsNullOrWhiteSpace(date))
            {
                data.DrawingData.Date = date;
            }
            data.DrawingData.Revision = Value(node, ItConfig._NodeCAMDrawingRevision);
            data.DrawingData.Author = Value(node, ItConfig._NodeCAMDrawingAuthor);

            var description = node[ItConfig._NodeCAMProjectDescription];
            data.ProjectDescription.Line1 = Value(description, ItConfig._NodeCAMLine1);
            data.ProjectDescription.Line2 = Value(description, ItConfig._NodeCAMLine2);
            data.ProjectDescription.Line3 = Value(description, ItConfig._NodeCAMLine3);
            data.ProjectDescription.Line4 = Value(description, ItConfig._NodeCAMLine4);

            // Assigning through address changes data only if BuildingSite and BuildingOwner are
            // reference types.
            foreach (var (address, name) in new[] { (data.BuildingSite, ItConfig._NodeCAMBuildingSite), (data.BuildingOwner, ItConfig._NodeCAMBuildingOwner) })
            {
                var addressNode = node[name];
                address.Name = Value(addressNode, ItConfig._NodeCAMAddressName);
                address.Street = Value(addressNode, ItConfig._NodeCAMAddressStreet);
                address.ZipCode = Value(addressNode, ItConfig._NodeCAMAddressPostCode);
                address.Place = Value(addressNode, ItConfig._NodeCAMAddressPlace);
            }
            return data;
        }
    }
}
