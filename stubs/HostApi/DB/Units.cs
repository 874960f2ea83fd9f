// Stand-in for the host API's project units: Units holds a FormatOptions (the display unit) for
// each kind of value; a document's units start with the imperial defaults (feet, stationing in
// feet) and keep what is set.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FormatOptions
    {
        private ForgeTypeId m_unitTypeId;

        public FormatOptions() : this(UnitTypeId.Feet) { }
        public FormatOptions(ForgeTypeId unitTypeId) { m_unitTypeId = unitTypeId; }

        public bool UseDefault { get; set; }
        public double Accuracy { get; set; } = 0.01;
        public ForgeTypeId GetUnitTypeId() => m_unitTypeId;
        /// <summary>The symbol the unit is shown with (see UnitTypeId.Symbols); empty when it has none.</summary>
        public ForgeTypeId GetSymbolTypeId() => UnitTypeId.Symbols.TryGetValue(m_unitTypeId, out string symbol) ? new ForgeTypeId("autodesk.unit.symbol:" + symbol) : new ForgeTypeId();
        public void SetUnitTypeId(ForgeTypeId unitTypeId) => m_unitTypeId = unitTypeId;
    }

    public class Units
    {
        private readonly Dictionary<ForgeTypeId, FormatOptions> m_options = new Dictionary<ForgeTypeId, FormatOptions>
        {
            [SpecTypeId.Length] = new FormatOptions(UnitTypeId.Feet),
            [SpecTypeId.Stationing] = new FormatOptions(UnitTypeId.StationingFeet),
        };

        public Units() { }

        /// <summary>The default units of a unit system: lengths in feet (imperial) or millimetres (metric).</summary>
        public Units(UnitSystem unitSystem)
        {
            if (unitSystem == UnitSystem.Metric)
                m_options[SpecTypeId.Length] = new FormatOptions(UnitTypeId.Millimeters);
        }

        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) =>
            m_options.TryGetValue(specTypeId, out FormatOptions o) ? new FormatOptions(o.GetUnitTypeId()) { Accuracy = o.Accuracy } : new FormatOptions();

        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) => m_options[specTypeId] = new FormatOptions(options.GetUnitTypeId()) { Accuracy = options.Accuracy };
    }

    public enum DisplayUnit { IMPERIAL = 1, METRIC = 2 }

    public enum UnitSystem { Metric = 0, Imperial = 1 }

    public class FormatValueOptions
    {
        private FormatOptions m_options;
        public bool AppendUnitSymbol { get; set; }
        public FormatOptions GetFormatOptions() => m_options;
        public void SetFormatOptions(FormatOptions formatOptions) { m_options = formatOptions; }
    }

    /// <summary>Formats and parses values in the display unit of a kind of value (invariant digits, rounded to the accuracy).</summary>
    public static class UnitFormatUtils
    {
        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing) => Format(units, specTypeId, value, forEditing, new FormatValueOptions());

        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing, FormatValueOptions options)
        {
            FormatOptions format = options?.GetFormatOptions() ?? units.GetFormatOptions(specTypeId);
            double shown = UnitUtils.IsUnit(format.GetUnitTypeId()) ? UnitUtils.ConvertFromInternalUnits(value, format.GetUnitTypeId()) : value;
            if (format.Accuracy > 0)
                shown = System.Math.Round(shown / format.Accuracy) * format.Accuracy;
            return shown.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value)
        {
            value = 0;
            string text = (stringToParse ?? string.Empty).Trim();
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || "+-.,eE".IndexOf(text[end]) >= 0)) end++;
            if (!double.TryParse(text.Substring(0, end).Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double parsed))
                return false;
            ForgeTypeId unit = units.GetFormatOptions(specTypeId).GetUnitTypeId();
            value = UnitUtils.IsUnit(unit) ? UnitUtils.ConvertToInternalUnits(parsed, unit) : parsed;
            return true;
        }

        /// <summary>As TryParse; message says why the text is no value (empty when it is one).</summary>
        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value, out string message)
        {
            bool parsed = TryParse(units, specTypeId, stringToParse, out value);
            message = parsed ? string.Empty : "The value \"" + stringToParse + "\" is not a valid number.";
            return parsed;
        }
    }

    /// <summary>The groups parameters are shown under.</summary>
    public static class GroupTypeId
    {
        public static ForgeTypeId Data { get; } = new ForgeTypeId("autodesk.parameter.group:data-1.0.0");
        public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.parameter.group:text-1.0.0");
        public static ForgeTypeId General { get; } = new ForgeTypeId("autodesk.parameter.group:general-1.0.0");
        public static ForgeTypeId Geometry { get; } = new ForgeTypeId("autodesk.parameter.group:geometry-1.0.0");
    }

    public partial class Document
    {
        private Units m_units = new Units();

        /// <summary>Imperial while lengths are shown in feet or inches, metric otherwise.</summary>
        public DisplayUnit DisplayUnitSystem
        {
            get
            {
                ForgeTypeId length = m_units.GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
                return length == UnitTypeId.Feet || length == UnitTypeId.FeetFractionalInches || length == UnitTypeId.Inches || length == UnitTypeId.FractionalInches
                    ? DisplayUnit.IMPERIAL : DisplayUnit.METRIC;
            }
        }

        public Units GetUnits() => m_units;

        public void SetUnits(Units units)
        {
            CheckModifiable();
            m_units = units;
        }
    }
}
