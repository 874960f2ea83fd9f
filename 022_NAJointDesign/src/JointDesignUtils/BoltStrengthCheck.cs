using System;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace JointDesignUtils
{
    /// <summary>
    /// The bolts of a bolt pattern joining connected parts (AISC 360 J3): bolt shear (J3.6, Fnv of
    /// the bolt standard with threads included or excluded), tension with shear (J3.7), bearing
    /// and tear-out at the holes of each part (J3.10), and the spacing and edge distances (J3.3-4).
    /// phi 0.75 / Omega 2.00.
    /// </summary>
    public class BoltStrengthCheck : StrengthCheckBase
    {
        protected readonly RectangularBoltPattern m_Pattern;
        /// <summary>Fu and thickness of each connected part.</summary>
        protected readonly double[] m_Fu, m_Thickness;
        /// <summary>
        /// True when each identical object has bolts of its own (the angles' legs on the girder),
        /// else the bolts pass through the identical objects and the part between them (the angles
        /// and the beam's web). Either way a bolt has one shear plane per identical object.
        /// </summary>
        protected readonly bool m_bSingleShear;
        /// <summary>The angle (degrees) between the force and the bolt rows.</summary>
        protected readonly double m_Angle;

        public eBoltThreadCondition ThreadCondition = eBoltThreadCondition.Included;
        public string BoltStandard = "";
        public string BoltMaterial = "";
        public bool OnlyShearForceExists;
        public bool UsedForChecking = true;
        public int UseElasticMethod;
        public bool VerfiyConditions = true;
        public double SecBeamWidth;
        public int HSSJointCheck;
        public bool SkipBoltEdgeDistanceBearing4Beam;
        /// <summary>The connected parts whose holes bear: all the parts handed (three where bolts pass through two plates and a web), fewer where the caller sets it.</summary>
        public int NumberOfConnObjs;
        public double Moment;
        public int NumberOfBolts;
        public bool BoltCheckingOnAdditionalObject;
        /// <summary>
        /// Per part, against the pattern's own edges: how far the part's top edge lies above the
        /// pattern's (so its edge distance at the first row is evT plus this), its bottom edge
        /// below the pattern's, and its side edge from the pattern's.
        /// </summary>
        public double[] BoltVerticalTopOffset = new double[3];
        public double[] BoltVerticalBottomOffset = new double[3];
        public double[] BoltHorizontalLeftOffset = new double[3];

        public BoltStrengthCheck(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system,
            RectangularBoltPattern pattern, double[] Fu, double[] thickness, bool bSingleShear, double angle = 0)
            : base(joint, units, report, standard, system)
        {
            m_Pattern = pattern;
            m_Fu = Fu;
            m_Thickness = thickness;
            NumberOfConnObjs = Math.Min(Fu.Length, thickness.Length);
            m_bSingleShear = bSingleShear;
            m_Angle = angle;
        }

        protected int BoltCount => NumberOfBolts > 0 ? NumberOfBolts : m_Pattern.nv * m_Pattern.nh;
        protected double BoltArea => Math.PI * m_Pattern.BoltDiameter * m_Pattern.BoltDiameter / 4;
        /// <summary>The standard hole: d + 2 mm, or d + 1/16 in (1.5875 mm) in the imperial system; the joint's values are in millimetre in both.</summary>
        protected double HoleDiameter => m_Pattern.BoltDiameter + (m_System == DesignSystem.Metric ? 2 : 1.5875);

        /// <summary>Fnv of the bolt standard (MPa: the database holds kPa).</summary>
        protected double NominalShearStress()
        {
            double stress;
            AstorJointsCalculation.Instance.GetNominalShearStressFor(BoltStandard, ThreadCondition == eBoltThreadCondition.Included ? "N" : "X", out stress);
            return stress * 0.001;
        }

        /// <summary>The shear strength of all bolts of all identical objects.</summary>
        public double ShearStrength()
        {
            return Available(NominalShearStress() * BoltArea * BoltCount * NumberOfIdenticalConnObjs, 0.75, 2.0);
        }

        /// <summary>The bearing and tear-out strength of the weakest part at its holes (J3.10: each part once, each identical object's).</summary>
        public double BearingStrength()
        {
            double weakest = double.MaxValue;
            // Bolts through the identical objects bear once on the part between them: the callers'
            // second part (the beam's web), the first between an HSS joint's sandwich plates.
            int shared = m_bSingleShear ? -1 : (HSSJointCheck & NAJointDesign.NAUtils.kSandwichPlate) != 0 ? 0 : 1;
            int parts = Math.Min(Math.Min(m_Fu.Length, m_Thickness.Length), NumberOfConnObjs);
            for (int i = 0; i < parts; i++)
            {
                if (m_Thickness[i] <= 0)
                    continue;
                double bearing = 2.4 * m_Pattern.BoltDiameter * m_Thickness[i] * m_Fu[i];
                double edge = m_Pattern.evT + BoltVerticalTopOffset[i];
                double lcEdge = edge - HoleDiameter / 2;
                double lcInner = m_Pattern.sv - HoleDiameter;
                double perBoltEdge = lcEdge > 0 && !(SkipBoltEdgeDistanceBearing4Beam && i == 1) ? Math.Min(1.2 * lcEdge * m_Thickness[i] * m_Fu[i], bearing) : bearing;
                double perBoltInner = lcInner > 0 ? Math.Min(1.2 * lcInner * m_Thickness[i] * m_Fu[i], bearing) : bearing;
                int columns = Math.Max(m_Pattern.nh, 1);
                int rows = Math.Max(m_Pattern.nv, 1);
                double part = columns * (perBoltEdge + (rows - 1) * perBoltInner);
                weakest = Math.Min(weakest, part * (i == shared ? 1 : NumberOfIdenticalConnObjs));
            }
            return weakest == double.MaxValue ? double.MaxValue : Available(weakest, 0.75, 2.0);
        }

        /// <summary>The bolts under a shear force (and an axial force unless only shear acts).</summary>
        public CheckState Check(double shear, double axial = 0, double shearProjected = 0, double shearApplied = 0)
        {
            CheckState state = CheckState.OK;
            if (VerfiyConditions && VerifyConditions() != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_BoltShear", shear, ShearStrength()) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_BoltBearing", shear, BearingStrength()) != CheckState.OK)
                state = CheckState.Failed;
            if (!OnlyShearForceExists && axial != 0 && BoltStrengthVerificationAtCombinedForces(axial, shear) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }

        /// <summary>J3.7: the tension strength reduced by the shear stress, F'nt = 1.3 Fnt - Fnt / (phi Fnv) frv.</summary>
        public CheckState BoltStrengthVerificationAtCombinedForces(double axial, double shear)
        {
            int n = BoltCount * NumberOfIdenticalConnObjs;
            if (n == 0)
                return CheckState.Failed;
            // A caller that names no bolt material means the default bolt material, as the others pass it.
            string material = string.IsNullOrEmpty(BoltMaterial) ? ASDefaultsProvider.Instance.GetDefaultString(401, "Material") : BoltMaterial;
            double Fnt = AstorJointsCalculation.Instance.getBoltTensileStress(BoltStandard, material, m_Pattern.BoltDiameter) * 0.001;
            double Fnv = NominalShearStress();
            double frv = Math.Abs(shear) / (n * BoltArea);
            double factor = m_Standard == NAStandard.LRFD ? 0.75 : 1 / 2.0;
            double Fnt1 = Fnv > 0 ? Math.Min(Fnt, 1.3 * Fnt - Fnt / (factor * Fnv) * frv) : Fnt;
            return Result("JCheck_BoltTensionShear", axial, Available(Math.Max(Fnt1, 0) * BoltArea * n, 0.75, 2.0), false);
        }

        /// <summary>Bearing under the forces of each part (vertical and horizontal): the resultant on the weakest part.</summary>
        public CheckState BoltBearingVerification(double V, double P, double H, double V1, double V2)
        {
            double resultant = Math.Sqrt(V * V + (P + H) * (P + H));
            return Result("JCheck_BoltBearing", resultant, BearingStrength());
        }

        /// <summary>J3.3 minimum spacing 2 2/3 d, J3.4 minimum edge distance (1.25 d here) on the pattern.</summary>
        public CheckState VerifyConditions()
        {
            double d = m_Pattern.BoltDiameter;
            bool passed = true;
            if (m_Pattern.nv > 1)
                passed &= m_Report.AddCheck(Prompts.Instance["JCheck_BoltMinSpacing"], 8.0 / 3.0 * d, m_Pattern.sv);
            if (m_Pattern.nh > 1)
                passed &= m_Report.AddCheck(Prompts.Instance["JCheck_BoltMinSpacing"], 8.0 / 3.0 * d, m_Pattern.sh);
            if (m_Pattern.evT > 0)
                passed &= m_Report.AddCheck(Prompts.Instance["JCheck_BoltMinEdgeDistance"], 1.25 * d, m_Pattern.evT);
            return passed ? CheckState.OK : CheckState.Failed;
        }
    }
}
