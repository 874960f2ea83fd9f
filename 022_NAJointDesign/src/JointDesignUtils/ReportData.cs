using System.Collections.Generic;
using System.Globalization;
using AstSTEELAUTOMATIONLib;

namespace JointDesignUtils
{
    /// <summary>A weld named in a report with its throat thickness.</summary>
    public class WeldInfo
    {
        public string Name { get; set; }
        public double Thickness { get; set; }
    }

    /// <summary>
    /// The joint's distance unit: inch for the imperial unit keys, millimetre otherwise. The keys
    /// are read as Utils.getDesignSystem reads them (types 1-2, 7-9 and 20 imperial), so a report
    /// is in the system its checks were made in. Values are held in millimetre.
    /// </summary>
    public class UnitsManager
    {
        public UnitsManager(IUnits units)
        {
            if (units == null)
                return;
            IUnit distance = new DSCROOTSCOMLib.Unit();
            units.getUnitOfDistance(distance);
            distance.getKeys(out int type, out _, out _);
            IsImperial = type == 20 || (type >= 7 && type <= 9) || (type >= 1 && type <= 2);
        }

        public bool IsImperial { get; }
        public string DistanceUnit => IsImperial ? "in" : "mm";
        public double ToDistanceUnit(double mm) => IsImperial ? mm / 25.4 : mm;
        public string FormatDistance(double mm) => ToDistanceUnit(mm).ToString("0.###", CultureInfo.InvariantCulture) + " " + DistanceUnit;
    }

    /// <summary>Formats report texts; numbers are written with the invariant culture.</summary>
    public class UnitFormattableString
    {
        public UnitFormattableString(UnitsManager units)
        {
            Units = units;
        }

        public UnitsManager Units { get; }

        public string Format(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format ?? "", args);
    }

    /// <summary>The texts of the joint-design modules, by key. A key without a text reads as itself.</summary>
    public class Prompts
    {
        public static Prompts Instance { get; } = new Prompts();

        public readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        public string this[string key]
        {
            get { return key != null && Texts.TryGetValue(key, out string text) ? text : key; }
        }
    }
}
