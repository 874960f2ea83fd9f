// Stand-in for the steel engine's joint-calculation database (Autodesk.AdvanceSteel.DotNetRoots.
// DatabaseAccess.AstorJointsCalculation): its tables of design configurations, weld electrodes,
// bolt strengths and stress areas, nominal shear stresses and nominal profile depths, held in
// memory. Stresses are kept in kPa (the callers scale by 0.001 to MPa), areas in mm^2. A lookup
// that finds no row gives 0 (or false), as an empty table does.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public class AstorJointsCalculation
    {
        private static AstorJointsCalculation m_instance;

        public class Configuration
        {
            public string Fexx = "";
            public int NAStandard, UniformLoad, UFLType, MomentType, BoltCheckMethod;
        }

        public readonly Dictionary<int, Configuration> Configurations = new Dictionary<int, Configuration>();
        public readonly Dictionary<string, double> ElectrodeStrengths = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Fu of a bolt by "type|grade|metric".</summary>
        public readonly Dictionary<string, double> BoltUltimateStrengths = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Tensile stress area by "type|diameter|metric".</summary>
        public readonly Dictionary<string, double> BoltStressAreas = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Nominal tensile stress by "standard|material|diameter".</summary>
        public readonly Dictionary<string, double> BoltTensileStresses = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Nominal shear stress by "standard|N" (threads included) or "standard|X" (excluded).</summary>
        public readonly Dictionary<string, double> NominalShearStresses = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Nominal depths (imperial, metric) by profile internal name.</summary>
        public readonly Dictionary<string, (double imperial, double metric)> NominalDepths = new Dictionary<string, (double, double)>(StringComparer.OrdinalIgnoreCase);

        public static AstorJointsCalculation Instance => m_instance ?? (m_instance = new AstorJointsCalculation());

        public void getConfigurationData(int id, out string fexx, out int naStandard, out int uniformLoad, out int uflType, out int momentType, out int boltCheckMethod)
        {
            Configurations.TryGetValue(id, out Configuration c);
            c = c ?? new Configuration();
            fexx = c.Fexx; naStandard = c.NAStandard; uniformLoad = c.UniformLoad; uflType = c.UFLType; momentType = c.MomentType; boltCheckMethod = c.BoltCheckMethod;
        }

        public double getFEXXValue(string fexx) => fexx != null && ElectrodeStrengths.TryGetValue(fexx, out double v) ? v : 0;

        public double getBoltNominalUltimateTensileStrength(string type, string grade, bool metric)
            => BoltUltimateStrengths.TryGetValue(type + "|" + grade + "|" + metric, out double v) ? v : 0;

        public double getBoltTensileStressArea(string type, double diameter, bool metric)
            => BoltStressAreas.TryGetValue(type + "|" + diameter + "|" + metric, out double v) ? v : 0;

        public double getBoltTensileStress(string standard, string material, double diameter)
            => BoltTensileStresses.TryGetValue(standard + "|" + material + "|" + diameter, out double v) ? v : 0;

        public bool GetNominalShearStressFor(string standard, string threads, out double stress)
            => NominalShearStresses.TryGetValue(standard + "|" + threads, out stress);

        /// <summary>Replaces the depths with the mapped nominal ones when the profile has a row.</summary>
        public void getMappedNominalDepth(string internalName, ref double depthImperial, ref double depthMetric)
        {
            if (internalName != null && NominalDepths.TryGetValue(internalName, out var d))
            {
                depthImperial = d.imperial;
                depthMetric = d.metric;
            }
        }

        /// <summary>A presize row: the values for members up to its size (depth or thickness).</summary>
        public class PresizeRow
        {
            public double UpTo;
            public double BoltDiameter, PlateThickness, Distance;
            public int Rows;
        }

        /// <summary>The general presize table, by increasing size.</summary>
        public readonly List<PresizeRow> GeneralPresize = new List<PresizeRow>();
        /// <summary>The shear-plate presize table, by increasing size.</summary>
        public readonly List<PresizeRow> ShearPlatePresize = new List<PresizeRow>();

        private static PresizeRow Find(List<PresizeRow> rows, double size)
        {
            foreach (PresizeRow row in rows)
                if (size <= row.UpTo)
                    return row;
            return null;
        }

        /// <summary>The bolt diameter, number of rows and distance for a member of the size; false when the table has no row.</summary>
        public bool getGeneralPresizeValues(double size, out double boltDiameter, out int rows, out double distance)
        {
            PresizeRow row = Find(GeneralPresize, size);
            boltDiameter = row?.BoltDiameter ?? 0;
            rows = row?.Rows ?? 0;
            distance = row?.Distance ?? 0;
            return row != null;
        }

        /// <summary>The shear plate's values for a member of the size; the values are kept when the table has no row.</summary>
        public bool getShearPlateGeneralPresizeValues(double size, ref double boltDiameter, ref double plateThickness, ref int rows, ref double setOut)
        {
            PresizeRow row = Find(ShearPlatePresize, size);
            if (row == null)
                return false;
            boltDiameter = row.BoltDiameter;
            plateThickness = row.PlateThickness;
            rows = row.Rows;
            setOut = row.Distance;
            return true;
        }

        /// <summary>The gauge type of a configuration, for a main member that is a beam (0) or a column (1).</summary>
        public readonly Dictionary<string, int> ClipAngleGaugeTypes = new Dictionary<string, int>();
        public readonly Dictionary<string, int> EndPlateGaugeTypes = new Dictionary<string, int>();

        public int GetGaugeType4ClipAngles(int id, bool column) => ClipAngleGaugeTypes.TryGetValue(id + "|" + column, out int t) ? t : 0;
        public int GetGaugeType4EndPlateJoints(int id, bool column) => EndPlateGaugeTypes.TryGetValue(id + "|" + column, out int t) ? t : 0;

        /// <summary>The clip-angle values of a gauge type.</summary>
        public class ClipAngleGauge
        {
            public string AngleType = "", AngleSize = "";
            public int LongLegSide, WeldedAt, CheckMainGauge, BoltsMainH, BoltsSecH;
            public double LegCutbackMain, LegCutbackSec, MainHSpacing, SecHSpacing;
        }

        public readonly Dictionary<int, ClipAngleGauge> ClipAngleGauges = new Dictionary<int, ClipAngleGauge>();

        public bool GetGaugeValues4ClipAngles(int gaugeType, out string angleType, out string angleSize, out int longLegSide, out int weldedAt, out int checkMainGauge,
            out double legCutbackMain, out double legCutbackSec, out int boltsMainH, out int boltsSecH, out double mainHSpacing, out double secHSpacing)
        {
            bool found = ClipAngleGauges.TryGetValue(gaugeType, out ClipAngleGauge g);
            g = g ?? new ClipAngleGauge();
            angleType = g.AngleType; angleSize = g.AngleSize; longLegSide = g.LongLegSide; weldedAt = g.WeldedAt; checkMainGauge = g.CheckMainGauge;
            legCutbackMain = g.LegCutbackMain; legCutbackSec = g.LegCutbackSec; boltsMainH = g.BoltsMainH; boltsSecH = g.BoltsSecH;
            mainHSpacing = g.MainHSpacing; secHSpacing = g.SecHSpacing;
            return found;
        }

        /// <summary>The end-plate values of a gauge type.</summary>
        public class EndPlateGauge
        {
            public double PlateThickness, GaugeDistance, IntermediateDistance;
            public int BoltsPerSide, Rows;
        }

        public readonly Dictionary<int, EndPlateGauge> EndPlateGauges = new Dictionary<int, EndPlateGauge>();

        public bool GetGaugeValues4EndPlateJoints(int gaugeType, out double plateThickness, out int boltsPerSide, out double gaugeDistance, out int rows, out double intermediateDistance)
        {
            bool found = EndPlateGauges.TryGetValue(gaugeType, out EndPlateGauge g);
            g = g ?? new EndPlateGauge();
            plateThickness = g.PlateThickness; boltsPerSide = g.BoltsPerSide; gaugeDistance = g.GaugeDistance; rows = g.Rows; intermediateDistance = g.IntermediateDistance;
            return found;
        }
    }
}
