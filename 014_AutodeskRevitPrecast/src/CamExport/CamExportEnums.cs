namespace Autodesk.RevitPrecast.CamExport;

/// <summary>
/// Specifies the export result of a CAM-File.
/// </summary>
public enum CamExportResult
{
    /// <summary>
    /// The export has failed.
    /// </summary>
    Failed = -1,

    /// <summary>
    /// The export succeeded.
    /// </summary>
    Succeeded = 0,

    /// <summary>
    /// The export has been cancelled.
    /// </summary>
    Canceled = 1
}

/// <summary>
/// Specifies the export status for an element.
/// </summary>
public enum CamExportStatus
{
    /// <summary>
    /// Unknown status.
    /// </summary>
    None,

    /// <summary>
    /// The export succeeded.
    /// </summary>
    Success,

    /// <summary>
    /// The export has been skipped.
    /// </summary>
    Skipped,

    /// <summary>
    /// The export failed.
    /// </summary>
    Failed,

    /// <summary>
    /// The export has been cancelled.
    /// </summary>
    UserCanceled,

    /// <summary>
    /// The export has been cancelled by an event handler.
    /// </summary>
    EventCanceled
}

/// <summary>
/// Specifies the file format for the exported CAM-File(s).
/// </summary>
public enum CamFileFormat
{
    /// <summary>
    /// None.
    /// </summary>
    None,

    /// <summary>
    /// Unitechnik52 (4.26.76.0)
    /// </summary>
    Unitechnik52,

    /// <summary>
    /// Unitechnik60 (Preview)
    /// </summary>
    Unitechnik60,

    /// <summary>
    /// PXML13 (Preview)
    /// </summary>
    PXML13,

    /// <summary>
    /// UXML701
    /// </summary>
    UXML701
}

/// <summary>
/// Specifies the overwrite mode if a CAM-File already exists.
/// </summary>
public enum CamOverwriteMode
{
    /// <summary>
    /// Ask the user.
    /// </summary>
    Ask = 1,

    /// <summary>
    /// Overwrite the existing file.
    /// </summary>
    Overwrite,

    /// <summary>
    /// Skip the export process.
    /// </summary>
    Skip,

    /// <summary>
    /// Cancels the export process.
    /// </summary>
    Cancel
}

/// <summary>
/// Specifies the type of the export of a CAM-File relevant for reinforcements.
/// </summary>
public enum CamExportType
{
    /// <summary>
    /// Unknown type.
    /// </summary>
    Unknown,

    /// <summary>
    /// The export was as rodstock.
    /// </summary>
    AsRodstock,

    /// <summary>
    /// The export was as freeflection form.
    /// </summary>
    AsFreeFlectionForm,

    /// <summary>
    /// The export was as a cost fitting system.
    /// </summary>
    AsCFS,

    /// <summary>
    /// The export was as an external iron.
    /// </summary>
    AsExtIron,

    /// <summary>
    /// The export was as a girder.
    /// </summary>
    AsGirder,

    /// <summary>
    /// The export was as a part for mounting.
    /// </summary>
    AsMountPart,

    /// <summary>
    /// The export has failed.
    /// </summary>
    Failure
}
