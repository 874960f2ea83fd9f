using System;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// One braced girder: its family instance and its midline in palette coordinates.
    /// </summary>
    public class GirderData
    {
        public RevitElement<FamilyInstance> famInst { get; private set; }

        public ItGeLineSeg3d midline { get; private set; }

        /// <summary>Added to the midline's height to give the installation height.</summary>
        public double InstallationHeightOffset { get; private set; }

        public GirderData(RevitElement<FamilyInstance> girder, ItGeMatrix3d matWcsToPalette, double installationHeightOffset)
        {
            famInst = girder;
            InstallationHeightOffset = installationHeightOffset;
            var curve = (girder?.Element?.Location as LocationCurve)?.Curve;
            if (curve != null)
            {
                midline = new ItGeLineSeg3d(new ItGePoint3d(curve.GetEndPoint(0)), new ItGePoint3d(curve.GetEndPoint(1)));
                if (matWcsToPalette != null)
                {
                    midline.transformBy(matWcsToPalette);
                }
            }
        }

        private GirderData()
        {
        }

        internal GirderData Copy()
        {
            return new GirderData
            {
                famInst = famInst,
                midline = midline == null ? null : new ItGeLineSeg3d(midline),
                InstallationHeightOffset = InstallationHeightOffset,
            };
        }

        public string Name => famInst?.Element?.Symbol?.Name ?? famInst?.Element?.Name;

        public double Length => midline?.length() ?? 0.0;

        /// <summary>Angle of the midline to the palette's X axis in radians.</summary>
        public double Angle => midline == null ? 0.0 : Math.Atan2(midline.endPoint.y - midline.startPoint.y, midline.endPoint.x - midline.startPoint.x);

        public double InstallationHeight => (midline?.startPoint.z ?? 0.0) + InstallationHeightOffset;

        public double Height => GetTypeParameter("girderHeight");

        public double TopFlangeDiameter => GetTypeParameter("topFlangeDiameter");

        public double Weight => GetTypeParameter("weight");

        private double GetTypeParameter(string name)
        {
            var element = famInst?.Element;
            var parameter = element?.LookupParameter(name) ?? element?.Symbol?.LookupParameter(name);
            return parameter?.AsDouble() ?? 0.0;
        }

        /// <summary>
        /// Fills the ten girder fields of the fixed-width format (all in mm, angle in degrees):
        /// x, y, installation height, length, angle, count, pitch, height, top flange diameter,
        /// weight in grams.
        /// </summary>
        internal void setParametersForUnitechnik(int[] values, int count, double distance, double x, double y)
        {
            if (values == null || values.Length < 10)
            {
                return;
            }

            values[0] = CamDataBase.convertToMM(x);
            values[1] = CamDataBase.convertToMM(y);
            values[2] = CamDataBase.convertToMM(InstallationHeight);
            values[3] = CamDataBase.convertToMM(Length);
            values[4] = (int)Math.Round(Angle * 180 / Math.PI);
            values[5] = count;
            values[6] = CamDataBase.convertToMM(distance);
            values[7] = CamDataBase.convertToMM(Height);
            values[8] = CamDataBase.convertToMM(TopFlangeDiameter);
            values[9] = (int)Math.Round(Weight * 1000.0);
        }
    }
}
