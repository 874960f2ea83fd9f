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
    }
}
