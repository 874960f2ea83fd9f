using System;

namespace JointDesignUtils
{
    /// <summary>
    /// An end plate in shear: shear yielding and rupture of its two vertical sections along the
    /// bolt lines and block shear at the bolts (J4), and, with a moment arm, flexural yielding of
    /// the plate's bending length (Fy t^2 / 4 per unit length).
    /// </summary>
    public class EndPlateStrengthCheck : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly double m_Thickness, m_WebThickness, m_Height, m_Width, m_BeamHeight, m_Eccentricity;
        private readonly Material m_Material;
        /// <summary>True when the plate sits on a column flange.</summary>
        public bool ColumnSituation;
        /// <summary>The plate length resisting bending (0: the plate's height).</summary>
        public double PlateBendingLength;

        public EndPlateStrengthCheck(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, RectangularBoltPattern pattern, DesignSystem system,
            double thickness, double webThickness, double height, double width, Material material, double beamHeight, double eccentricity = 0)
            : base(joint, units, report, standard, system)
        {
            m_Pattern = pattern;
            m_Thickness = thickness;
            m_WebThickness = webThickness;
            m_Height = height;
            m_Width = width;
            m_Material = material;
            m_BeamHeight = beamHeight;
            m_Eccentricity = eccentricity;
        }

        public CheckState Check(double shear)
        {
            CheckState state = CheckState.OK;
            // two vertical sections, one each side of the web
            if (Result("JCheck_EndPlateShearYielding", shear, 2 * Available(ElementShear.Yielding(m_Material.Fy, m_Height, m_Thickness), 1.0, 1.5)) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_EndPlateShearRupture", shear, 2 * Available(ElementShear.Rupture(m_Material.Fu, m_Height, m_Thickness, m_Pattern), 0.75, 2.0)) != CheckState.OK)
                state = CheckState.Failed;
            double sideEdge = (m_Width - m_Pattern.HorizLength) / 2;
            if (Result("JCheck_EndPlateBlockShear", shear, 2 * Available(ElementShear.BlockShear(m_Material.Fy, m_Material.Fu, m_Thickness, m_Pattern, m_Pattern.evB, Math.Max(sideEdge, 0)), 0.75, 2.0)) != CheckState.OK)
                state = CheckState.Failed;
            if (m_Eccentricity > 0)
            {
                double length = PlateBendingLength > 0 ? PlateBendingLength : m_Height;
                double plastic = m_Material.Fy * length * m_Thickness * m_Thickness / 4;
                if (!m_Report.AddCheck(Prompts.Instance["JCheck_EndPlateBending"], Math.Abs(shear) * m_Eccentricity, Available(plastic, 0.9, 1.67)))
                    state = CheckState.Failed;
            }
            return state;
        }
    }
}
