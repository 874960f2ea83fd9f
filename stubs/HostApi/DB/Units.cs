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
        public void SetUnitTypeId(ForgeTypeId unitTypeId) => m_unitTypeId = unitTypeId;
    }

    public class Units
    {
        private readonly Dictionary<ForgeTypeId, FormatOptions> m_options = new Dictionary<ForgeTypeId, FormatOptions>
        {
            [SpecTypeId.Length] = new FormatOptions(UnitTypeId.Feet),
            [SpecTypeId.Stationing] = new FormatOptions(UnitTypeId.StationingFeet),
        };

        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) =>
            m_options.TryGetValue(specTypeId, out FormatOptions o) ? new FormatOptions(o.GetUnitTypeId()) : new FormatOptions();

        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) => m_options[specTypeId] = new FormatOptions(options.GetUnitTypeId());
    }

    public partial class Document
    {
        private Units m_units = new Units();

        public Units GetUnits() => m_units;

        public void SetUnits(Units units)
        {
            CheckModifiable();
            m_units = units;
        }
    }
}
