using System;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader
    {
        /// <summary>
        /// Registers the standard measures with the units each can be shown in (SdxData.Units).
        /// </summary>
        protected void SetHeaderMeasures()
        {
            foreach (SdxData.EMeasure measure in Enum.GetValues(typeof(SdxData.EMeasure)))
            {
                // Measures already registered, or with no entry in SdxData.Units, are skipped, so
                // calling this again adds no duplicates.
                if (Measure.ContainsKey((int)measure) || !SdxData.Units.ContainsKey((int)measure))
                    continue;
                // Each unit of the measure becomes one SdxUnitInfo in the order SdxData.Units
                // lists them.
                SdxMeasureUnits units = SdxMeasureUnits.Create(Measure);
                units.Measure = (int)measure;
                foreach (var unit in SdxData.Units[(int)measure])
                {
                    SdxUnitInfo info = SdxUnitInfo.Create(units);
                    info.Name = unit.Key;
                    info.Multiplier = unit.Value;
                    units.Add(info);
                }
                Measure.Add(units);
            }
        }
    }
}
