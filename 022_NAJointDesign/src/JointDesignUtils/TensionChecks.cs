using System;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace JointDesignUtils
{
    /// <summary>The nominal bolt stresses of the bolt database (MPa; the database holds kPa).</summary>
    public static class BoltStresses
    {
        public static double Tensile(string standard, string material, double diameter) =>
            AstorJointsCalculation.Instance.getBoltTensileStress(standard, material, diameter) * 0.001;

        public static double Shear(string standard, eBoltThreadCondition threads)
        {
            double stress;
            // The lookup takes "N" for threads included and "X" for any other condition.
            AstorJointsCalculation.Instance.GetNominalShearStressFor(standard, threads == eBoltThreadCondition.Included ? "N" : "X", out stress);
            return stress * 0.001;
        }

        public static double Area(double diameter) => Math.PI * diameter * diameter / 4;
    }

    /// <summary>
    /// A connection under an axial force: the bolts on the support in tension (J3.6, Fnt Ab; none
    /// where the element is welded to it), the connecting element's tension yielding on its gross
    /// section (J4.1, Fy Ag), and prying (the element's thickness at least sqrt(4 T b' / (phi p Fu))).
    /// </summary>
    public class AxialLoadCheck : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_PatternOnMain, m_PatternOnSec;
        private readonly double m_Thickness, m_WebThickness;
        private readonly Material m_Material;
        private readonly string m_BoltStandard, m_BoltMaterial;

        public bool PryingCheck = true;
        public bool ObjectStrengthOnAxialLoad = true;
        public bool ObjectIsPlate;
        public bool ShowChapterTitle;
        /// <summary>The share of the axial force taken along the bolts (1: all of it).</summary>
        public double AngularCoefficient = 1;

        public AxialLoadCheck(UnitsManager units, JointDesignReport report, NAStandard standard, RectangularBoltPattern patternOnMain, RectangularBoltPattern patternOnSec,
            double thickness, Material material, string boltStandard, string boltMaterial, double webThickness)
            : base(default(NAJoints), units, report, standard, units.IsImperial ? DesignSystem.Imperial : DesignSystem.Metric)
        {
            m_PatternOnMain = patternOnMain;
            m_PatternOnSec = patternOnSec;
            m_Thickness = thickness;
            m_Material = material;
            m_BoltStandard = boltStandard;
            m_BoltMaterial = boltMaterial;
            m_WebThickness = webThickness;
        }

        public CheckState Check(double axial)
        {
            if (ShowChapterTitle)
                m_Report.AddChapter(Prompts.Instance["JCheck_AxialLoad"]);
            // The sign is dropped, so compression is checked as if it were tension.
            double force = Math.Abs(axial * AngularCoefficient);
            // A count of 0 is taken as 1, so the bolt total and the yielding strength are not
            // zeroed.
            int identical = Math.Max(NumberOfIdenticalConnObjs, 1);
            int bolts = m_PatternOnMain.nv * m_PatternOnMain.nh * identical;
            double d = m_PatternOnMain.BoltDiameter;
            CheckState state = CheckState.OK;
            double boltTension = BoltStresses.Tensile(m_BoltStandard, m_BoltMaterial, d) * BoltStresses.Area(d) * bolts;
            // With no bolts on the main pattern, no bolt tension result is reported. 0.75 and 2.0
            // are the J3.6 factors.
            if (bolts > 0 && Result("JCheck_BoltTension", force, Available(boltTension, 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            if (ObjectStrengthOnAxialLoad)
            {
                double width = ObjectIsPlate ? m_PatternOnSec.TotalVerticalLength : m_PatternOnMain.TotalVerticalLength;
                if (Result("JCheck_ElementTensionYielding", force, identical * Available(m_Material.Fy * width * m_Thickness, 0.9, 1.67), false) != CheckState.OK)
                    state = CheckState.Failed;
            }
            if (PryingCheck && bolts > 0 && m_PatternOnMain.nv > 0)
            {
                double T = force / bolts;
                // With a single bolt row, the pitch is the whole vertical length of the pattern.
                double p = m_PatternOnMain.nv > 1 ? m_PatternOnMain.sv : m_PatternOnMain.TotalVerticalLength;
                // b' is ehL less half the element thickness and half the bolt diameter, floored at
                // 0 so the square root below never sees a negative. With ehL 50, t 10 and d 20, b'
                // is 35.
                double b = Math.Max(m_PatternOnMain.ehL - m_Thickness / 2 - d / 2, 0);
                // Outside LRFD the factor is 1 / 1.67, about 0.599.
                double phi = m_Standard == NAStandard.LRFD ? 0.9 : 1 / 1.67;
                // A zero p or Fu makes the required thickness 0, so the prying check passes
                // instead of dividing by zero. With T 40, b' 35, phi 0.9, p 75 and Fu 450, the
                // result is sqrt(5600 / 30375), about 0.43.
                double tMin = p > 0 && m_Material.Fu > 0 ? Math.Sqrt(4 * T * b / (phi * p * m_Material.Fu)) : 0;
                if (!m_Report.AddCheck(Prompts.Instance["JCheck_Prying"], tMin, m_Thickness))
                    state = CheckState.Failed;
            }
            return state;
        }
    }

    /// <summary>
    /// The bolts of a moment end plate: the moment's flange force M / d taken in tension by the
    /// moment bolts (plus their share of the axial force), the shear by the shear bolts (J3.6-7).
    /// </summary>
    public class BoltStrengthCheck_MomentEndPlate : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly double[] m_Thickness;
        private readonly double m_LeverArm, m_BoltFlangeDist;
        private readonly int m_MomentBolts, m_ShearBolts;
        private readonly bool m_bSingleSide;

        public string BoltStandard = "";
        public string BoltMaterial = "";
        public double SecBeamWidth;
        public eBoltThreadCondition ThreadCondition = eBoltThreadCondition.Included;
        public double[] BoltHorizontalLeftOffset = new double[2];
        public double[] BoltHorizontalRightOffset = new double[2];

        public BoltStrengthCheck_MomentEndPlate(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system,
            RectangularBoltPattern pattern, double[] thickness, double leverArm, int momentBolts, int shearBolts, double boltFlangeDist, bool bSingleSide)
            : base(joint, units, report, standard, system)
        {
            m_Pattern = pattern;
            m_Thickness = thickness;
            m_LeverArm = leverArm;
            m_MomentBolts = momentBolts;
            m_ShearBolts = shearBolts;
            m_BoltFlangeDist = boltFlangeDist;
            m_bSingleSide = bSingleSide;
        }

        public CheckState Check(double moment, double axial = 0, double shear = 0)
        {
            double d = m_Pattern.BoltDiameter;
            double Ab = BoltStresses.Area(d);
            int all = Math.Max(m_MomentBolts + m_ShearBolts, 1);
            CheckState state = CheckState.OK;
            // Only the positive part of the axial force adds tension, and the moment bolts take it
            // in proportion to their share of all bolts. M 100000 on a lever arm of 500 gives 200;
            // axial 60 with 4 of 6 bolts adds 40, for 240 in all. A zero lever arm drops the
            // moment term.
            double tension = (m_LeverArm > 0 ? Math.Abs(moment) / m_LeverArm : 0) + Math.Max(axial, 0) * m_MomentBolts / all;
            if (m_MomentBolts > 0 && Result("JCheck_BoltTension", tension, Available(BoltStresses.Tensile(BoltStandard, BoltMaterial, d) * Ab * m_MomentBolts, 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            // With no shear bolts, all bolts (at least 1) share the shear. The shear result is
            // reported even when the shear is 0.
            int shearBolts = m_ShearBolts > 0 ? m_ShearBolts : all;
            if (Result("JCheck_BoltShear", shear, Available(BoltStresses.Shear(BoltStandard, ThreadCondition) * Ab * shearBolts, 0.75, 2.0)) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }
}
