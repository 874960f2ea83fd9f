using Autodesk.RevitPrecast.Implementations;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.MachineData;

namespace Autodesk.RevitPrecast.CamExport;

/// <summary>
/// Represents the reinforcement information and the export for foundation or reinforcement template relevant CAM-Files.
/// </summary>
public class CamExportReinforcementStatus
{
    /// <summary>
    /// Copies only the element id and the export type, converted to the public enumeration.
    /// </summary>
    internal CamExportReinforcementStatus(ExportReinfData data)
    {
        Id = data.Id;
        ExportedAs = EnumUtils.CamExportTypeToApi(data.ExportedAs);
    }

    /// <summary>
    /// Gets the target element identifier for the reinforcement information.
    /// </summary>
    public ElementId Id { get; }

    /// <summary>
    /// Gets a value which indicates whether to export reinforcement as rodstock or as freeflection form.
    /// </summary>
    public CamExportType ExportedAs { get; }
}
