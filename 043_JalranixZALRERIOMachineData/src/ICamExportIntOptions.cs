using System.IO;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Members are numbered from 1, so default(CamFileFormat), which is 0, matches no member and
    /// reads as an undefined format.
    /// </summary>
    public enum CamFileFormat
    {
        /// <summary>
        /// Deprecated. Don't use anymore.
        /// Use <see cref="UXML701"/> instead.
        /// </summary>
        Unitechnik52 = 1,

        /// <summary>
        /// Deprecated. Don't use anymore.
        /// Use <see cref="UXML701"/> instead.
        /// </summary>
        Unitechnik60 = 2,

        PXML13 = 3,
        UXML701 = 4,

        // The names the CAM export command uses for the same formats.
        UniCam52 = Unitechnik52,
        UniCam6 = Unitechnik60,
        Pxml13 = PXML13,
        Uxml = UXML701,
    }


    /// <summary>
    /// Numbered from 1 like CamFileFormat, so 0 is not a valid mode.
    /// </summary>
    public enum CamIntOverwriteMode
    { 
        /// <summary>
        /// Ask the user if he wants to overwrite, skip or cancel.
        /// </summary>
        Ask = 1,

        /// <summary>
        /// Exported files will be overwritten and this can neither be configured by the user
        /// nor by the event args.
        /// </summary>
        Overwrite = 2,

        /// <summary>
        /// Exported files will alsways be skipped if already existing and this can neither
        /// be configured by the user nor by the event args.
        /// </summary>
        Skip = 3,

        /// <summary>
        /// Cancel the export.
        /// </summary>
        Cancel = 4,

        // The names the CAM export command uses: existing files replaced, or left alone.
        Force = Overwrite,
        Reject = Skip,
        // The name the public precast API (014) falls back to: the file is always written.
        AlwaysCreateNewFile = Overwrite,
    }


    /// <summary>
    /// FileFormat, TargetDirectory and MultipleElementsInOneFile have setters and can be changed
    /// during an export; OverwriteMode, SubdirectoryPerProductType and ExportRebarWithGenCam are
    /// get-only here.
    /// </summary>
    public interface ICamExportIntOptions
    {
        /// <summary>
        /// Writable but not visible in the UI
        /// For the moment we only support PXML. If the ecosystem needs more formats
        /// we have to look where they are exchangable interfaces and where not.
        /// </summary>
        CamFileFormat FileFormat { get; set; }

        /// <summary>
        /// Is <see cref="CamIntOverwriteMode.Ask"/> when in the DLL is new.
        /// But overwritable, set it to what ever you want.
        /// </summary>
        CamIntOverwriteMode OverwriteMode { get; }

        /// <summary>
        /// Have to be set from the beginning via the constructor.
        /// Writable to change it during the export without a user intervention.
        /// But not visible in the UI.
        /// </summary>
        DirectoryInfo TargetDirectory { get; set; }

        /// <summary>
        /// Greyed out in the UI
        /// </summary>
        bool SubdirectoryPerProductType { get; }

        /// <summary>
        /// Writable but not visible in the UI
        /// </summary>
        bool MultipleElementsInOneFile { get; set; }

        /// <summary>
        /// Greyed out in the UI
        /// </summary>
        bool ExportRebarWithGenCam { get; }
    }
}
