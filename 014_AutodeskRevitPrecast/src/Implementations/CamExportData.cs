/*
 * Converts CAM export options in both directions between the public API and the internal option
 * type. CamExportOptionsContainer reads an internal options object into public values.
 * CamExportOptionsImpl goes the other way and validates as it copies: a null options object, a
 * None or undefined file format, or a null target directory stops construction with an exception.
 * Enum values pass through the CamFileFormat and CamOverwriteMode mapping extensions in each
 * direction.
 */
using System;
using System.ComponentModel;
using System.IO;
using Jalranix.ZALRERIO.MachineData;

namespace Autodesk.RevitPrecast.Implementations
{
  internal class CamExportOptionsContainer : CamExport.ICamExportOptions
  {
    #region Constructors
    internal CamExportOptionsContainer(ICamExportIntOptions internalOptions)
    {
      FileFormat = internalOptions.FileFormat.CamFileFormatToApi();
      OverwriteMode = internalOptions.OverwriteMode.CamOverwriteModeToApi();
      TargetDirectory = internalOptions.TargetDirectory;
      SubdirectoryPerProductType = internalOptions.SubdirectoryPerProductType;
      MultipleElementsInOneFile = internalOptions.MultipleElementsInOneFile;
      // The internal ExportRebarWithGenCam flag is published as
      // ExportReinforcementInformationOnly; the reverse constructor maps the pair back the same
      // way.
      ExportReinforcementInformationOnly = internalOptions.ExportRebarWithGenCam;
    }
    #endregion
    #region Properties
    public CamExport.CamFileFormat FileFormat { get; }
    public CamExport.CamOverwriteMode OverwriteMode { get; }
    public DirectoryInfo TargetDirectory { get; set; }
    public bool SubdirectoryPerProductType { get; }
    public bool MultipleElementsInOneFile { get; }
    public bool ExportReinforcementInformationOnly { get; }
    #endregion
  }

  internal class CamExportOptionsImpl : ICamExportIntOptions
  {
    #region Constructors
    internal CamExportOptionsImpl(CamExport.ICamExportOptions options)
    {
      if (options == null)
        throw new ArgumentNullException("options");
      
      // The format is checked before it is mapped, so the Jalranix mapping only ever sees a named,
      // non-None value.
      VerifyFileFormat(options.FileFormat);
      FileFormat = options.FileFormat.CamFileFormatToJalranix();

      OverwriteMode = options.OverwriteMode.CamOverwriteModeToJalranix();

      VerifyTargetDirectory(options.TargetDirectory);
      TargetDirectory = options.TargetDirectory;
      SubdirectoryPerProductType = options.SubdirectoryPerProductType;
      MultipleElementsInOneFile = options.MultipleElementsInOneFile;
      ExportRebarWithGenCam = options.ExportReinforcementInformationOnly;
    }

    private static void VerifyFileFormat(CamExport.CamFileFormat fileFormat)
    {
      // None gets its own ArgumentException before the general check because it is a defined
      // member and would pass Enum.IsDefined. A value cast from an int with no matching member,
      // such as (CamFileFormat)99, fails the second check instead.
      if (fileFormat == CamExport.CamFileFormat.None)
      {
        throw new ArgumentException("CamFileFormat can not be None.");
      }
      if (!Enum.IsDefined(typeof (CamExport.CamFileFormat), fileFormat))
      {
        throw new InvalidEnumArgumentException("fileFormat", (Int32)fileFormat,
                                               typeof (CamExport.CamFileFormat));
      }
    }

    private static void VerifyTargetDirectory(DirectoryInfo targetDirectory)
    {
      // A null target directory is rejected here. The public-side container copies TargetDirectory
      // without checking it.
      if (targetDirectory == null)
      {
        throw new ArgumentNullException("targetDirectory");
      }
    }
    #endregion
    #region Properties
    public CamFileFormat FileFormat { get; set; }
    public CamIntOverwriteMode OverwriteMode { get; }
    public DirectoryInfo TargetDirectory { get; set; }
    public bool SubdirectoryPerProductType { get; }
    public bool MultipleElementsInOneFile { get; set; }
    public bool ExportRebarWithGenCam { get; }
    #endregion
  }
}
