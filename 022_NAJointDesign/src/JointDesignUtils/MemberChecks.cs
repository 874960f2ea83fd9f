using System;

namespace JointDesignUtils
{
    /// <summary>Shear yielding, shear rupture and block shear of a connected element (AISC 360 J4).</summary>
    public static class ElementShear
    {
        /// <summary>The standard hole: d + 2 mm, or d + 1/16 in (1.5875 mm) in the imperial system; the joint's values are in millimetre in both.</summary>
        public static double HoleDiameter(RectangularBoltPattern pattern) => pattern.BoltDiameter + (pattern.DesignSystem == DesignSystem.Metric ? 2 : 1.5875);

        /// <summary>J4.2(a): 0.6 Fy Agv (phi 1.00 / Omega 1.50 are applied by the caller).</summary>
        public static double Yielding(double Fy, double length, double thickness) => 0.6 * Fy * length * thickness;

        /// <summary>J4.2(b): 0.6 Fu Anv, the length less the holes of one column.</summary>
        public static double Rupture(double Fu, double length, double thickness, RectangularBoltPattern pattern) =>
            0.6 * Fu * Math.Max(length - pattern.nv * HoleDiameter(pattern), 0) * thickness;

        /// <summary>
        /// J4.3: 0.6 Fu Anv + Ubs Fu Ant, at most 0.6 Fy Agv + Ubs Fu Ant, on the path along the
        /// rows from the given edge distance and across the columns to the side edge (Ubs = 1).
        /// </summary>
        public static double BlockShear(double Fy, double Fu, double thickness, RectangularBoltPattern pattern, double verticalEdge, double horizontalEdge)
        {
            double dh = HoleDiameter(pattern);
            double Agv = (verticalEdge + pattern.VertLength) * thickness;
            double Anv = Agv - (Math.Max(pattern.nv, 1) - 0.5) * dh * thickness;
            double Ant = (horizontalEdge + pattern.HorizLength - (Math.Max(pattern.nh, 1) - 0.5) * dh) * thickness;
            return Math.Min(0.6 * Fu * Anv + Fu * Ant, 0.6 * Fy * Agv + Fu * Ant);
        }
    }

    /// <summary>
    /// The shear strength of a beam's web (G2.1 with Cv = 1): 0.6 Fy H tw, phi 1.00 / Omega 1.50,
    /// against the shear of the case being checked. The design method is the one the joint's
    /// other checks use, which the module names in the report's subtitle.
    /// </summary>
    public class ProfileStrengthCheck : StrengthCheckBase
    {
        private readonly ProfileData m_Profile;
        /// <summary>The side of the joint the beam is on (0: not shown).</summary>
        public int BeamSide;

        public ProfileStrengthCheck(UnitsManager units, JointDesignReport report, ProfileData profile)
            : base(default(NAJoints), units, report, report.SubTitle == Prompts.Instance["Standard_ASD"] ? NAStandard.ASD : NAStandard.LRFD,
                units.IsImperial ? DesignSystem.Imperial : DesignSystem.Metric)
        {
            m_Profile = profile;
        }

        /// <summary>The check under the shear of the report's current loading case.</summary>
        public CheckState Check()
        {
            double Fy = m_Profile.Material != null ? m_Profile.Material.Fy : 0;
            string text = BeamSide > 0 ? "JCheck_ProfileShear" + BeamSide : "JCheck_ProfileShear";
            return Result(text, m_Report.CurrentShear, Available(ElementShear.Yielding(Fy, m_Profile.H, m_Profile.tw), 1.0, 1.5));
        }
    }

    /// <summary>A shear plate: shear yielding and rupture over its height, and block shear at its bolts.</summary>
    public class PlateStrengthCheck : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly double m_Thickness, m_WebThickness, m_Height;
        private readonly Material m_Material;

        public PlateStrengthCheck(UnitsManager units, JointDesignReport report, NAStandard standard, RectangularBoltPattern pattern, DesignSystem system,
            double plateThickness, double webThickness, double plateHeight, Material material)
            : base(default(NAJoints), units, report, standard, system)
        {
            m_Pattern = pattern;
            m_Thickness = plateThickness;
            m_WebThickness = webThickness;
            m_Height = plateHeight;
            m_Material = material;
        }

        public CheckState Check(double shear)
        {
            int n = Math.Max(NumberOfIdenticalConnObjs, 1);
            CheckState state = CheckState.OK;
            if (Result("JCheck_PlateShearYielding", shear, n * Available(ElementShear.Yielding(m_Material.Fy, m_Height, m_Thickness), 1.0, 1.5)) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_PlateShearRupture", shear, n * Available(ElementShear.Rupture(m_Material.Fu, m_Height, m_Thickness, m_Pattern), 0.75, 2.0)) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_PlateBlockShear", shear, n * Available(ElementShear.BlockShear(m_Material.Fy, m_Material.Fu, m_Thickness, m_Pattern, m_Pattern.evB, m_Pattern.ehR), 0.75, 2.0)) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }

    /// <summary>Clip angles: shear yielding, rupture and block shear of the bolted legs.</summary>
    public class AngleStrengthCheck : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly double m_Thickness, m_LegLength, m_Length, m_Fu, m_Fy;
        private readonly bool m_bPryingCheck, m_bBolted;
        public bool UseSubSections;

        public AngleStrengthCheck(UnitsManager units, JointDesignReport report, NAStandard standard, RectangularBoltPattern pattern,
            double thickness, double legLength, bool bPryingCheck, double length, double Fu, double Fy, bool bBolted)
            : base(default(NAJoints), units, report, standard, units.IsImperial ? DesignSystem.Imperial : DesignSystem.Metric)
        {
            m_Pattern = pattern;
            m_Thickness = thickness;
            m_LegLength = legLength;
            m_bPryingCheck = bPryingCheck;
            m_Length = length;
            m_Fu = Fu;
            m_Fy = Fy;
            m_bBolted = bBolted;
        }

        public CheckState Check(double shear)
        {
            int n = Math.Max(NumberOfIdenticalConnObjs, 1);
            CheckState state = CheckState.OK;
            if (Result("JCheck_AngleShearYielding", shear, n * Available(ElementShear.Yielding(m_Fy, m_Length, m_Thickness), 1.0, 1.5)) != CheckState.OK)
                state = CheckState.Failed;
            if (m_bBolted || UseSubSections)
            {
                if (Result("JCheck_AngleShearRupture", shear, n * Available(ElementShear.Rupture(m_Fu, m_Length, m_Thickness, m_Pattern), 0.75, 2.0)) != CheckState.OK)
                    state = CheckState.Failed;
                double sideEdge = m_LegLength - m_Pattern.ehL - m_Pattern.HorizLength;
                if (Result("JCheck_AngleBlockShear", shear, n * Available(ElementShear.BlockShear(m_Fy, m_Fu, m_Thickness, m_Pattern, m_Length - m_Pattern.evT - m_Pattern.VertLength, Math.Max(sideEdge, 0)), 0.75, 2.0)) != CheckState.OK)
                    state = CheckState.Failed;
            }
            return state;
        }
    }

    /// <summary>The supported beam's web at the bolts: block shear from the top row, and the bearing web's shear yielding.</summary>
    public class BeamStrengthCheck : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly double m_WebThickness, m_ConnThickness, m_MinHeight;
        private readonly Material m_Material;
        private readonly bool m_bCheckBlock;
        /// <summary>How far the beam's top lies above the pattern's top edge (so its distance to the first row is evT plus this), and the offset of its end from the pattern's side edge.</summary>
        public double BoltVerticalTopOffset, BoltHorizontalLeftOffset;

        public BeamStrengthCheck(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, RectangularBoltPattern pattern, DesignSystem system,
            double webThickness, double connThickness, double minHeight, Material material, bool bCheckBlock)
            : base(joint, units, report, standard, system)
        {
            m_Pattern = pattern;
            m_WebThickness = webThickness;
            m_ConnThickness = connThickness;
            m_MinHeight = minHeight;
            m_Material = material;
            m_bCheckBlock = bCheckBlock;
        }

        public CheckState Check_BlockTensionRuptureStrength(double shear)
        {
            double horizontal = Math.Abs(BoltHorizontalLeftOffset) + m_Pattern.ehL;
            return Result("JCheck_BeamBlockShear", shear, Available(ElementShear.BlockShear(m_Material.Fy, m_Material.Fu, m_WebThickness, m_Pattern, m_Pattern.evT + BoltVerticalTopOffset, horizontal), 0.75, 2.0));
        }

        public CheckState Check(double shear)
        {
            CheckState state = CheckState.OK;
            if (Result("JCheck_BeamShearYielding", shear, Available(ElementShear.Yielding(m_Material.Fy, m_MinHeight, m_WebThickness), 1.0, 1.5)) != CheckState.OK)
                state = CheckState.Failed;
            if (m_bCheckBlock && BoltVerticalTopOffset > 0 && Check_BlockTensionRuptureStrength(shear) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }

    /// <summary>
    /// A coped beam's web at the cope: flexural yielding Fy Snet against V e (e from the cope's end
    /// to the support face; phi 0.90 / Omega 1.67), and shear yielding of the reduced depth.
    /// </summary>
    public class CopedBeamWebStrengthCheck : StrengthCheckBase
    {
        private readonly Material m_Material;
        private readonly double m_CutBack, m_TopCopeLength, m_BottomCopeLength, m_TopCopeDepth, m_BottomCopeDepth, m_Height, m_WebThickness;
        /// <summary>The net elastic section modulus at the cope.</summary>
        public double Snet;

        public CopedBeamWebStrengthCheck(UnitsManager units, JointDesignReport report, NAStandard standard, string steelGrade, double cutBack,
            double topCopeLength, double bottomCopeLength, double topCopeDepth, double bottomCopeDepth, double height, double webThickness)
            : base(default(NAJoints), units, report, standard, units.IsImperial ? DesignSystem.Imperial : DesignSystem.Metric)
        {
            m_Material = new Material(steelGrade);
            m_CutBack = cutBack;
            m_TopCopeLength = topCopeLength;
            m_BottomCopeLength = bottomCopeLength;
            m_TopCopeDepth = topCopeDepth;
            m_BottomCopeDepth = bottomCopeDepth;
            m_Height = height;
            m_WebThickness = webThickness;
        }

        public CheckState Check(double shear)
        {
            CheckState state = CheckState.OK;
            double e = m_CutBack + Math.Max(m_TopCopeLength, m_BottomCopeLength);
            if (e > 0 && Snet > 0)
            {
                double required = Math.Abs(shear) * e;
                if (!m_Report.AddCheck(Prompts.Instance["JCheck_CopeFlexure"], required, Available(m_Material.Fy * Snet, 0.9, 1.67)))
                    state = CheckState.Failed;
            }
            double depth = m_Height - m_TopCopeDepth - m_BottomCopeDepth;
            if (Result("JCheck_CopeShearYielding", shear, Available(ElementShear.Yielding(m_Material.Fy, depth, m_WebThickness), 1.0, 1.5)) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }
}
