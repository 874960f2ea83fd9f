/*
 * Settings for a CAM export: target directory, overwrite mode, per-product-type subfolders, which
 * file formats to write, and production-table details. Most setters are internal, so only this
 * assembly can change them, while MultipleFormats is derived from the four format flags.
 */
using Jalranix.ZALRERIO.Geometry;
using MivoVel;
using System.Xml.XPath;

namespace Jalranix.ZALRERIO.MachineData
{
    public class CamExportOptions : ICamExportIntOptions
    {
        public bool MultipleElementsInOneFile { get; set; }

        public CamIntOverwriteMode OverwriteMode { get; internal set; }

        public System.IO.DirectoryInfo TargetDirectory { get; set; }

        public bool SubdirectoryPerProductType { get; internal set; }

        public bool ExportPxml13 { get; internal set; }

        public bool ExportUniCam52 { get; internal set; }

        public bool ExportUniCam6 { get; internal set; }

        public bool ExportUxml { get; internal set; }

        public bool MultipleFormats => IsMoreThanOneTrue(ExportPxml13, ExportUniCam52, ExportUniCam6, ExportUxml);

        public bool ExportRebarWithGenCam { get; internal set; }

        public bool TurnedElement { get; internal set; }

        public double ProductionTableWidth { get; internal set; }

        public CamFileFormat FileFormat { get; set; }

        /// <summary>
        /// Stops at the second true value found; (true,false,true,false) gives true, a single true
        /// gives false, and no values give false.
        /// </summary>
        private bool IsMoreThanOneTrue(params bool[] values)
        {
            bool trueFound = false;
            foreach (bool value in values)
            {
                if (value)
                {
                    if (trueFound)
                        return true;
                    trueFound = true;
                }
            }
            return false;
        }
    }
}
