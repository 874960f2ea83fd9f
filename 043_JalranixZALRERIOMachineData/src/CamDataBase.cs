using System;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Unit conversions shared by the CAM exporters: model values are in feet, the machine
    /// formats take millimetres, square metres and cubic decimetres.
    /// </summary>
    public static class CamDataBase
    {
        private const double MetersPerFoot = 0.3048;

        public static int convertToMM(double feet)
        {
            return (int)Math.Round(feet * MetersPerFoot * 1000.0);
        }

        public static int[] toPointArray(ItGePoint3d point)
        {
            if (point == null)
            {
                return new int[3];
            }
            return new[] { convertToMM(point.x), convertToMM(point.y), convertToMM(point.z) };
        }

        public static double ConvertToSquareMeter(double squareFeet, int digits)
        {
            return Math.Round(squareFeet * MetersPerFoot * MetersPerFoot, digits);
        }

        public static double ConvertToCubeDecimeters(double cubicFeet, int digits)
        {
            var dm = MetersPerFoot * 10.0;
            return Math.Round(cubicFeet * dm * dm * dm, digits);
        }
    }
}
