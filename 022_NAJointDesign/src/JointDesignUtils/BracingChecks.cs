using System;
using NAJointDesign;

namespace JointDesignUtils
{
    /// <summary>Tension yielding (J4.1a, phi 0.90 / Omega 1.67) and rupture (J4.1b, phi 0.75 / Omega 2.00) of an element.</summary>
    public static class ElementTension
    {
        /// <summary>
        /// Nominal strengths; the factors are applied by Available. Example: Fy 345 MPa on 2000 mm²
        /// gives 690000 N.
        /// </summary>
        public static double Yielding(double Fy, double area) => Fy * area;
        public static double Rupture(double Fu, double netArea) => Fu * netArea;
    }

    /// <summary>
    /// A plate of an HSS brace connection (butt strap, gusset or sandwich plate) in tension: yielding
    /// of its section (with the stiffeners), rupture of its net section at the first bolt row, and
    /// block shear at its bolts.
    /// </summary>
    public class HSSPlateStrengthCheck : StrengthCheckBase
    {
        public enum CheckOn { kButtStrapPlate, kGussetPlate, kSandwichPlate, kEndPlate, kBasePlate }

        private readonly CheckOn m_CheckOn;
        private readonly RectangularBoltPattern m_Pattern;
        private readonly Material m_Material;
        public double PlateWidth, PlateThickness, StiffenerThickness, Stiffener1Width, Stiffener2Width, L1, L2, L3;

        public HSSPlateStrengthCheck(NAJoints joint, CheckOn checkOn, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system,
            RectangularBoltPattern pattern, Material material)
            : base(joint, units, report, standard, system)
        {
            m_CheckOn = checkOn;
            m_Pattern = pattern;
            m_Material = material;
        }

        public CheckState Check(double axial)
        {
            // Both stiffeners count: a 200 x 10 plate with two 80-wide stiffeners of 8 gives 2000
            // + 1280 = 3280.
            double gross = PlateWidth * PlateThickness + (Stiffener1Width + Stiffener2Width) * StiffenerThickness;
            // Holes cut only the plate thickness, not the stiffeners: 2 holes of 22 through 10
            // give 3280 - 440 = 2840.
            double net = gross - m_Pattern.nh * ElementShear.HoleDiameter(m_Pattern) * PlateThickness;
            string name = m_CheckOn.ToString();
            CheckState state = CheckState.OK;
            // Every check is reported even after one fails; any non-OK result fails the whole
            // check.
            if (Result("JCheck_" + name + "TensionYielding", axial, Available(ElementTension.Yielding(m_Material.Fy, gross), 0.9, 1.67), false) != CheckState.OK)
                state = CheckState.Failed;
            // Net area is clamped at 0 so holes wider than the plate give zero strength, not a
            // negative one.
            if (Result("JCheck_" + name + "TensionRupture", axial, Available(ElementTension.Rupture(m_Material.Fu, Math.Max(net, 0)), 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            // Block shear is evaluated and reported only when m_Pattern.nv is positive.
            if (m_Pattern.nv > 0 && Result("JCheck_" + name + "BlockShear", axial, Available(ElementShear.BlockShear(m_Material.Fy, m_Material.Fu, PlateThickness, m_Pattern, m_Pattern.evT, m_Pattern.ehL), 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }

    /// <summary>
    /// An HSS brace slotted onto a plate, in tension: yielding of its gross area and rupture of its
    /// net area less the slots, with the shear lag factor U = 1 - x / l (Table D3.1 cases 5 and 6).
    /// </summary>
    public class BraceStrengthCheck : StrengthCheckBase
    {
        private readonly ProfileData m_Profile;
        private readonly Material m_Material;
        public NAUtils.SectionType BraceSectionType = NAUtils.SectionType.kRectangularSection;
        public double SectionalArea, LengthOfConnection, Gap, ButtStrapPlateThick;
        public bool BraceIsRotated;

        public BraceStrengthCheck(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system,
            RectangularBoltPattern pattern, ProfileData profile, Material material)
            : base(joint, units, report, standard, system)
        {
            m_Profile = profile;
            m_Material = material;
            SectionalArea = profile.SectionalArea;
        }

        public CheckState Check(double axial)
        {
            // Strengths scale by the number of identical connection objects, taken as at least 1.
            int n = Math.Max(NumberOfIdenticalConnObjs, 1);
            double wall = m_Profile.tw;
            // The slots cut both walls, each as wide as the plate plus the gap: area 3000, wall 6,
            // plate 12, gap 2 give 3000 - 168 = 2832.
            double net = SectionalArea - 2 * wall * (ButtStrapPlateThick + Gap);
            // A rotated brace swaps width and height.
            double B = BraceIsRotated ? m_Profile.H : m_Profile.W, H = BraceIsRotated ? m_Profile.W : m_Profile.H;
            // Eccentricity x: D/pi for round sections, else (B² + 2BH)/(4(B + H)); B 100, H 200
            // give 50000/1200 ≈ 41.7.
            double x = BraceSectionType == NAUtils.SectionType.kRoundSections ? m_Profile.H / Math.PI : (B * B + 2 * B * H) / (4 * (B + H));
            // No connection length gives U = 1; U is clamped at 0 when l < x. Example: x 41.7, l
            // 150 give U ≈ 0.72.
            double U = LengthOfConnection > 0 ? Math.Max(1 - x / LengthOfConnection, 0) : 1;
            CheckState state = CheckState.OK;
            if (Result("JCheck_BraceTensionYielding", axial, n * Available(ElementTension.Yielding(m_Material.Fy, SectionalArea), 0.9, 1.67), false) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_BraceTensionRupture", axial, n * Available(ElementTension.Rupture(m_Material.Fu, Math.Max(net, 0) * U), 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }

    /// <summary>
    /// A gusset plate under the brace force: yielding on the Whitmore section (the bolt group's
    /// width spread at 30 degrees over its length) and, in compression, buckling of that section
    /// over the mean of the lengths L1-L3 (E3, K = 0.65).
    /// </summary>
    public class GussetStrengthCheck : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly Material m_Material;
        private readonly double m_Thickness;
        public double SectionalArea, Iy_Whitmore, L1, L2, L3, Stiff1Width, Stiff2Width, StiffThickness, WeldLength;

        public GussetStrengthCheck(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system,
            RectangularBoltPattern pattern, ProfileData brace, Material material, double thickness)
            : base(joint, units, report, standard, system)
        {
            m_Pattern = pattern;
            m_Material = material;
            m_Thickness = thickness;
        }

        /// <summary>
        /// Width plus the 30-degree spread on both sides; the weld length is used when there is no
        /// vertical length. Example: 100 + 2·150·0.577 ≈ 273.
        /// </summary>
        public double WhitmoreWidth => m_Pattern.HorizLength + 2 * (m_Pattern.VertLength > 0 ? m_Pattern.VertLength : WeldLength) * Math.Tan(Math.PI / 6);

        public CheckState Check(double axial)
        {
            int n = Math.Max(NumberOfIdenticalConnObjs, 1);
            // A set SectionalArea overrides the Whitmore area plus stiffeners.
            double area = SectionalArea > 0 ? SectionalArea : WhitmoreWidth * m_Thickness + (Stiff1Width + Stiff2Width) * StiffThickness;
            CheckState state = CheckState.OK;
            if (Result("JCheck_GussetWhitmoreYielding", axial, n * Available(ElementTension.Yielding(m_Material.Fy, area), 0.9, 1.67), false) != CheckState.OK)
                state = CheckState.Failed;
            // Negative axial is compression; only then is buckling checked.
            if (axial < 0)
            {
                // Weak-axis inertia of the Whitmore section unless Iy_Whitmore is set.
                double I = Iy_Whitmore > 0 ? Iy_Whitmore : WhitmoreWidth * Math.Pow(m_Thickness, 3) / 12;
                double r = area > 0 ? Math.Sqrt(I / area) : 0;
                double L = (L1 + L2 + L3) / 3;
                // Both branches give MPa, so Fy/Fe below is consistent only with Fy in MPa.
                double E = m_System == DesignSystem.Metric ? 200000 : 29000 * 6.894757; // MPa: 29000 ksi in the imperial system
                // A zero radius gives slenderness 0, Fe = MaxValue and so Fcr = Fy.
                double slenderness = r > 0 ? 0.65 * L / r : 0;
                double Fe = slenderness > 0 ? Math.PI * Math.PI * E / (slenderness * slenderness) : double.MaxValue;
                // Inelastic or elastic buckling split at Fy/Fe = 2.25. Example: Fy 345, Fe 690
                // give 0.658^0.5 · 345 ≈ 280.
                double Fcr = m_Material.Fy / Fe <= 2.25 ? Math.Pow(0.658, m_Material.Fy / Fe) * m_Material.Fy : 0.877 * Fe;
                if (Result("JCheck_GussetBuckling", axial, n * Available(Fcr * area, 0.9, 1.67), false) != CheckState.OK)
                    state = CheckState.Failed;
            }
            return state;
        }
    }

    /// <summary>The column web under a concentrated flange force: web local yielding (J10.2), Fy tw (5 k + lb).</summary>
    public class ColumnStrengthCheck : StrengthCheckBase
    {
        private readonly double m_Area, m_PlateThickness, m_WeldThickness, m_Distance;
        private readonly Material m_Material;
        private readonly ProfileData m_Column, m_Beam;

        public ColumnStrengthCheck(UnitsManager units, JointDesignReport report, NAStandard standard, double area, Material material,
            ProfileData column, ProfileData beam, double plateThickness, double weldThickness, double distance)
            : base(default(NAJoints), units, report, standard, units.IsImperial ? DesignSystem.Imperial : DesignSystem.Metric)
        {
            m_Area = area;
            m_Material = material;
            m_Column = column;
            m_Beam = beam;
            m_PlateThickness = plateThickness;
            m_WeldThickness = weldThickness;
            m_Distance = distance;
        }

        public CheckState Check(double force)
        {
            // k is taken as flange thickness plus root radius.
            double k = m_Column.tf + m_Column.R;
            // Bearing length: plate thickness plus a weld on each side.
            double lb = m_PlateThickness + 2 * m_WeldThickness;
            // 5k when the force is farther from the member end than the column depth, else 2.5k.
            // Example: Fy 345, tw 10, k 30, lb 20 give 345·10·170 = 586500 N.
            double factor = m_Distance > m_Column.H ? 5 : 2.5;
            return Result("JCheck_ColumnWebLocalYielding", force, Available(m_Material.Fy * m_Column.tw * (factor * k + lb), 1.0, 1.5), false);
        }
    }

    /// <summary>A flange splice plate (with an added plate) in tension: yielding, net-section rupture and block shear.</summary>
    public class PlateStrengthCheck_FlangeSplice : StrengthCheckBase
    {
        private readonly RectangularBoltPattern m_Pattern;
        private readonly double m_Thickness, m_FlangeThickness, m_Height;
        private readonly Material m_Material;
        public double DistBtwCenterBolts, AddPlateThickness, AddPlateHeight;

        public PlateStrengthCheck_FlangeSplice(UnitsManager units, JointDesignReport report, NAStandard standard, RectangularBoltPattern pattern, DesignSystem system,
            double thickness, double flangeThickness, double height, Material material)
            : base(default(NAJoints), units, report, standard, system)
        {
            m_Pattern = pattern;
            m_Thickness = thickness;
            m_FlangeThickness = flangeThickness;
            m_Height = height;
            m_Material = material;
        }

        public CheckState Check(double force)
        {
            double dh = ElementShear.HoleDiameter(m_Pattern);
            double gross = m_Height * m_Thickness + AddPlateHeight * AddPlateThickness;
            // Holes pass through both the splice plate and the added plate.
            double net = gross - m_Pattern.nh * dh * (m_Thickness + AddPlateThickness);
            CheckState state = CheckState.OK;
            if (Result("JCheck_SplicePlateTensionYielding", force, Available(ElementTension.Yielding(m_Material.Fy, gross), 0.9, 1.67), false) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_SplicePlateTensionRupture", force, Available(ElementTension.Rupture(m_Material.Fu, Math.Max(net, 0)), 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            // Edge width beside the bolts, split over two sides and clamped at 0: (300 - 100 -
            // 120)/2 = 40.
            double side = (m_Height - DistBtwCenterBolts - m_Pattern.HorizLength) / 2;
            if (Result("JCheck_SplicePlateBlockShear", force, Available(ElementShear.BlockShear(m_Material.Fy, m_Material.Fu, m_Thickness, m_Pattern, m_Pattern.evT, Math.Max(side, 0)), 0.75, 2.0), false) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }
    }
}
