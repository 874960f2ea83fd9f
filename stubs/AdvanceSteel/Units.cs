// Stand-in for the steel engine's unit sets (Autodesk.AdvanceSteel.DotNetRoots.Units): the units a
// steel database shows its values in, as the factor from the engine's millimetres.
namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
    public class UnitsSet
    {
        public UnitsSet(string lengthUnit, double millimetresPerLengthUnit)
        {
            LengthUnit = lengthUnit;
            MillimetresPerLengthUnit = millimetresPerLengthUnit;
        }

        public string LengthUnit { get; }
        public double MillimetresPerLengthUnit { get; }

        /// <summary>A length in millimetres shown in this set's length unit.</summary>
        public double ToLengthUnit(double millimetres) => millimetres / MillimetresPerLengthUnit;
    }
}
