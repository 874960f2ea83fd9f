// Stand-in for the steel engine's managed roots (Autodesk.AdvanceSteel.DotNetRoots): the prompt
// table (AstCrtlDb: texts by number) and the bolt database (AstorBase: the diameters available
// for a bolt standard, set and material), held in memory.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public class AstCrtlDb
    {
        public static AstCrtlDb Instance { get; } = new AstCrtlDb();

        /// <summary>The prompt texts by number.</summary>
        public readonly Dictionary<int, string> Prompts = new Dictionary<int, string>();

        /// <summary>The prompt of the number (the number itself when the table has none).</summary>
        public string readUPS_PRP(int number) => Prompts.TryGetValue(number, out string text) ? text : number.ToString();
    }

    public class AstorBase
    {
        public static AstorBase Instance { get; } = new AstorBase();

        /// <summary>The bolt diameters by "standard|set|material".</summary>
        public readonly Dictionary<string, List<double>> BoltDiameters = new Dictionary<string, List<double>>();

        /// <summary>
        /// The smallest diameter of the bolt kind larger than the given one; when there is none,
        /// the given diameter with resolved = false.
        /// </summary>
        public double getNextAvailableBoltDiameter(string standard, string set, string material, double diameter, out bool resolved)
        {
            List<double> diameters;
            BoltDiameters.TryGetValue(standard + "|" + set + "|" + material, out diameters);
            double next = (diameters ?? new List<double>()).Where(d => d > diameter + 1e-9).DefaultIfEmpty(double.NaN).Min();
            resolved = !double.IsNaN(next);
            return resolved ? next : diameter;
        }
    }
}
namespace Autodesk.AdvanceSteel.DotNetRoots.Utility
{
    public static class Utility
    {
        /// <summary>Unit conversions.</summary>
        public static class Utilities
        {
            public static double CentimeterToInch(double centimeters) => centimeters / 2.54;
        }
    }
}
namespace Autodesk.AdvanceSteel.DotNetRoots.RunExternal
{
    internal static class RunExternalNamespace { }
}
