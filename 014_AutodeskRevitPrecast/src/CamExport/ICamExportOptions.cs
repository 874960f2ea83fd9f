using System.IO;

namespace Autodesk.RevitPrecast.CamExport;

/// <summary>
/// Defines the options to export Computer Aided Manufacturing files.
/// </summary>
public interface ICamExportOptions
{
    /// <summary>
    /// Gets the file format to use for export.
    /// </summary>
    CamFileFormat FileFormat { get; }

    /// <summary>
    /// Gets a file overwrite mode if a file already exists.
    /// </summary>
    CamOverwriteMode OverwriteMode { get; }

    /// <summary>
    /// Gets the target directory for the cam machine files.
    /// </summary>
    DirectoryInfo TargetDirectory { get; }

    /// <summary>
    /// Gets a value indicating whether CAM subdirectories per product type should be created or not.
    /// </summary>
    /// <remarks>
    /// If <em>true</em>, a new directory for each product shall be created. <em>False</em> otherwise.
    /// </remarks>
    bool SubdirectoryPerProductType { get; }

    /// <summary>
    /// Gets a value indicating whether multiple elements in one file, such as <see cref="ISolidWall"/> and <see cref="ISolidSlab"/> or <see cref="IGirderSlab"/> and <see cref="IHollowcoreSlab"/>
    /// </summary>
    /// <remarks>If <em>true</em>, and a multislab splits into solid walls and solid slabs, all elements will be merged in one CAM file.</remarks>
    bool MultipleElementsInOneFile { get; }

    /// <summary>
    /// Gets a value indicating whether the CAM file should only include reinforcement information.
    /// </summary>
    bool ExportReinforcementInformationOnly { get; }
}
