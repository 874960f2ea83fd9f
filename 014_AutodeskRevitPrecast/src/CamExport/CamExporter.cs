using System.Linq;
using System.Collections.Generic;

using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.Implementations;
using m = Jalranix.ZALRERIO.MachineData;

namespace Autodesk.RevitPrecast.CamExport
{
    /// <summary>
    /// Exposes functionality to export elements in a Revit document for CNC machines.
    /// </summary>
    public static class CamExporter
    {
        /// <summary>
        /// Export.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="assemblyInstanceIds"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static CamExportResult Export(Document document, IEnumerable<ElementId> assemblyInstanceIds, ICamExportOptions options)
        {
            // Validate parameters.
            if (document == null)
            {
                throw new System.ArgumentNullException(nameof(document));
            }
            if (assemblyInstanceIds == null)
            {
                throw new System.ArgumentNullException(nameof(assemblyInstanceIds));
            }
            if (options == null)
            {
                throw new System.ArgumentNullException(nameof(options));
            }
            // The input is materialised once, so a lazy or single-pass sequence is not enumerated
            // again by the checks below.
            assemblyInstanceIds = assemblyInstanceIds.ToList();

            // An empty request succeeds at once, before any options check, so invalid options pass
            // unnoticed when there are no ids.
            if (assemblyInstanceIds.none())
            {
                return CamExportResult.Succeeded;
            }
            if (assemblyInstanceIds.Any(id => id == null))
            {
                throw new System.ArgumentException(
                    $"{nameof(assemblyInstanceIds)} must not contain any nulls.", nameof(assemblyInstanceIds));
            }
            // OfType drops ids that do not resolve or resolve to other element types; comparing
            // counts turns any such drop into an error. For example, 3 ids of which one is a wall
            // give 2 assemblies and throw.
            var assemblies = assemblyInstanceIds.Select(document.GetElement).ToList().OfType<AssemblyInstance>();
            // Duplicate ids pass this check, because each duplicate resolves to the same assembly
            // and still counts once per id.
            if (assemblies.Count() != assemblyInstanceIds.Count())
            {
                throw new System.ArgumentException(
                    $"Illegal ElementId - {nameof(assemblyInstanceIds)} must contain only ids of AssemblyInstances", nameof(assemblyInstanceIds));
            }

            if (options.MultipleElementsInOneFile)
            {
                // One combined file is allowed only for PXML13 with full element data, not for
                // reinforcement-only export.
                if (options.FileFormat != CamFileFormat.PXML13 || options.ExportReinforcementInformationOnly)
                {
                    throw new System.ArgumentException(
                        $"{nameof(options.MultipleElementsInOneFile)} cannot be true if {nameof(options.ExportReinforcementInformationOnly)} is true or {nameof(options.FileFormat)} is not {nameof(CamFileFormat.PXML13)}");
                }
            }

            // The ref string and out flag are required by DoExport but their results are ignored
            // here.
            var dummy = string.Empty;
            return Autodesk.RevitPrecast.Implementations.EnumUtils.CamExportResultToApi(
                m.ExporterUtils.DoExport(
                    new CamExportOptionsImpl(options),
                    assemblies,
                    ref dummy,
                    out bool _,
                    false));
        }


        #region GetReinforcementExport

        /// <summary>
        /// Get the Cam file export result in the desired file format
        /// </summary>
        /// <param name="assemblyInstance"> The assembly containing the reinforcement</param>
        /// <param name="fileFormat"> The desired file format</param>
        /// <param name="reinforcementFilter">A filter to control which rebar should be exported</param>
        /// <param name="exportedElements"> A list of exported rebar, including those whose export failed</param>
        public static string GetReinforcementExport(
            AssemblyInstance assemblyInstance,
            CamFileFormat fileFormat,
            System.Func<Element, bool> reinforcementFilter,
            ICollection<CamExportReinforcementStatus> exportedElements)
        {
            if (assemblyInstance == null)
            {
                throw new System.ArgumentNullException(nameof(assemblyInstance));
            }
            // None is rejected before conversion, so the internal exporter never receives a format
            // it cannot write.
            if (fileFormat == CamFileFormat.None)
            {
                throw new System.ArgumentException($"{nameof(CamFileFormat)} can not be {nameof(CamFileFormat.None)}.", nameof(fileFormat));
            }

            var format = EnumUtils.CamFileFormatToJalranix(fileFormat);
            // The status list is filled by the exporter and copied into the caller's collection
            // only afterwards; a null collection just skips the copy.
            ICollection<m.ExportReinfData> exportedData = new List<m.ExportReinfData>();
            var exportFile = m.CamExporter.ExportReinforcementSnippet(assemblyInstance, format, exportedData, reinforcementFilter);
            if (exportedElements != null)
            {
                foreach (var reinfData in exportedData)
                {
                    exportedElements.Add(new CamExportReinforcementStatus(reinfData));
                }
            }

            return exportFile;
        }

        /// <summary>
        /// Get the Cam file export result in the desired file format
        /// </summary>
        /// <param name="assemblyInstance"> The assembly containing the reinforcement</param>
        /// <param name="fileFormat"> The desired file format</param>
        /// <param name="reinforcementFilter">A filter to control which rebar should be exported</param>
        public static string GetReinforcementExport(AssemblyInstance assemblyInstance, CamFileFormat fileFormat, System.Func<Element, bool> reinforcementFilter)
        {
            // A null filter is passed on to the exporter unchanged; the overload without a filter
            // documents this as exporting all reinforcement.
            return GetReinforcementExport(assemblyInstance, fileFormat, reinforcementFilter, null);
        }

        /// <summary>
        /// Get the Cam file export result in desired file format for all reinforcement of provided <see cref="AssemblyInstance"/>.
        /// </summary>
        /// <param name="assemblyInstance"> The assembly containing the reinforcement</param>
        /// <param name="fileFormat"> The desired file format</param>
        public static string GetReinforcementExport(AssemblyInstance assemblyInstance, CamFileFormat fileFormat)
        {
            return GetReinforcementExport(assemblyInstance, fileFormat, null, null);
        }

        /// <summary>
        /// Get the Cam file export result in the desired file format
        /// </summary>
        /// <param name="assemblyInstance"> The assembly containing the reinforcement</param>
        /// <param name="fileFormat"> The desired file format</param>
        /// <param name="exportedElements"> A list of exported rebar, including those whose export failed</param>
        public static string GetReinforcementExport(AssemblyInstance assemblyInstance, CamFileFormat fileFormat, ICollection<CamExportReinforcementStatus> exportedElements)
        {
            return GetReinforcementExport(assemblyInstance, fileFormat, null, exportedElements);
        }
        #endregion
    }
}
