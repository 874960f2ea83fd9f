using System;

namespace JointDesignUtils
{
    /// <summary>
    /// What every strength check shares: the joint kind, units, report, design method (ASD/LRFD)
    /// and system, the number of identical connected objects, and writing a result to the report.
    /// </summary>
    public abstract class StrengthCheckBase
    {
        protected readonly NAJoints m_Joint;
        protected readonly UnitsManager m_Units;
        protected readonly JointDesignReport m_Report;
        protected readonly NAStandard m_Standard;
        protected readonly DesignSystem m_System;

        public int NumberOfIdenticalConnObjs = 1;

        protected StrengthCheckBase(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system)
        {
            m_Joint = joint;
            m_Units = units;
            m_Report = report;
            m_Standard = standard;
            m_System = system;
        }

        /// <summary>The design strength of a nominal one: phi Rn (LRFD) or Rn / Omega (ASD).</summary>
        protected double Available(double nominal, double phi, double omega) => m_Standard == NAStandard.LRFD ? phi * nominal : nominal / omega;

        /// <summary>Writes the check (required force against its available strength) and records the capacity.</summary>
        protected CheckState Result(string text, double required, double available, bool shear = true)
        {
            bool passed = m_Report.AddCheck(Prompts.Instance[text], Math.Abs(required), available);
            ConnectionCapacity capacity = m_Report.ConnectionCapacity;
            if (shear && available < capacity.Shear) { capacity.Shear = available; capacity.ShearCheck = Prompts.Instance[text]; }
            if (!shear && available < capacity.Axial) { capacity.Axial = available; capacity.AxialCheck = Prompts.Instance[text]; }
            return passed ? CheckState.OK : CheckState.Failed;
        }
    }

    /// <summary>
    /// The fillet welds of a connected object (AISC 360 J2.4): the weld metal, 0.6 FEXX on the
    /// throat (0.707 w), and the base metal's shear rupture, 0.6 Fu tp, over the weld length; phi
    /// 0.75 / Omega 2.00. Also the minimum (Table J2.4) and maximum (J2.2b) weld sizes.
    /// </summary>
    public class WeldStrengthCheck : StrengthCheckBase
    {
        private readonly double m_Length, m_Size, m_FEXX;
        /// <summary>The thickness and Fu of each part the welds join.</summary>
        private readonly double[] m_BaseThickness, m_BaseFu;
        private readonly int m_NumberOfWelds;
        private readonly bool m_NotchedAtSides;

        public bool doCheckMaxWeldSize = true;
        public bool StrengthCheck1Obj;
        public bool ColumnFlangeSituation;
        public double WeldLengthAdditional;
        public double WeldThicknessAdditional;
        public int NumberOfIdenticalConnObjsAdditional = 1;
        /// <summary>The weld group's eccentricity, centroid and polar moment (elastic method).</summary>
        public double e, cx, cy, Ip;

        public WeldStrengthCheck(NAJoints joint, UnitsManager units, JointDesignReport report, NAStandard standard, DesignSystem system,
            double weldLength, double weldSize, double FEXX, int numberOfWelds, double[] baseThickness, double[] baseFu, bool notchedAtSides)
            : base(joint, units, report, standard, system)
        {
            m_Length = weldLength;
            m_Size = weldSize;
            m_FEXX = FEXX;
            m_NumberOfWelds = numberOfWelds;
            m_BaseThickness = baseThickness;
            m_BaseFu = baseFu;
            m_NotchedAtSides = notchedAtSides;
        }

        /// <summary>The weld metal strength of all welds: main welds and the additional ones.</summary>
        public double WeldMetalStrength()
        {
            double main = 0.6 * m_FEXX * 0.707 * m_Size * m_Length * m_NumberOfWelds * NumberOfIdenticalConnObjs;
            double additional = 0.6 * m_FEXX * 0.707 * WeldThicknessAdditional * WeldLengthAdditional * NumberOfIdenticalConnObjsAdditional;
            return Available(main + additional, 0.75, 2.0);
        }

        /// <summary>The base metal's shear rupture along the welds, on the weakest part joined.</summary>
        public double BaseMetalStrength()
        {
            double length = m_Length * m_NumberOfWelds * NumberOfIdenticalConnObjs + WeldLengthAdditional * NumberOfIdenticalConnObjsAdditional;
            double weakest = double.MaxValue;
            for (int i = 0; i < m_BaseThickness.Length && i < m_BaseFu.Length; i++)
                weakest = Math.Min(weakest, m_BaseFu[i] * m_BaseThickness[i]);
            return weakest == double.MaxValue ? double.MaxValue : Available(0.6 * weakest * length, 0.75, 2.0);
        }

        /// <summary>The thinner part joined (Table J2.4 and J2.2b).</summary>
        private double ThinnerPart()
        {
            double t = double.MaxValue;
            foreach (double ti in m_BaseThickness)
                if (ti > 0)
                    t = Math.Min(t, ti);
            return t == double.MaxValue ? 0 : t;
        }

        public CheckState CheckMinWeldSize()
        {
            double t = ThinnerPart();
            double minimum = m_System == DesignSystem.Metric
                ? (t <= 6 ? 3 : t <= 13 ? 5 : t <= 19 ? 6 : 8)
                : (t <= 6.35 ? 3.175 : t <= 12.7 ? 4.7625 : t <= 19.05 ? 6.35 : 7.9375); // the inch table (1/4 in: 1/8 in...) in millimetre, as the joint holds it
            return m_Report.AddCheck(Prompts.Instance["JCheck_MinWeldSize"], minimum, m_Size) ? CheckState.OK : CheckState.Failed;
        }

        public CheckState CheckMaxWeldSize()
        {
            double t = ThinnerPart();
            double limit = m_System == DesignSystem.Metric ? 6 : 6.35;
            double maximum = t < limit ? t : t - (m_System == DesignSystem.Metric ? 2 : 1.5875);
            return m_Report.AddCheck(Prompts.Instance["JCheck_MaxWeldSize"], m_Size, maximum) ? CheckState.OK : CheckState.Failed;
        }

        /// <summary>The welds under the force: weld metal and base metal (and the maximum size when asked).</summary>
        public CheckState Check(double force)
        {
            CheckState state = CheckState.OK;
            if (doCheckMaxWeldSize && !StrengthCheck1Obj && CheckMaxWeldSize() != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_WeldStrength", force, WeldMetalStrength()) != CheckState.OK)
                state = CheckState.Failed;
            if (Result("JCheck_WeldBaseMetalStrength", force, BaseMetalStrength()) != CheckState.OK)
                state = CheckState.Failed;
            return state;
        }

        /// <summary>
        /// The elastic method on a weld group of unit throat: the direct stresses of the axial and
        /// shear forces plus the torsion stress of the shear's eccentricity, at the farthest point.
        /// </summary>
        public CheckState CheckWeldStrength_ElasticMethod(double axial, double shear)
        {
            double throat = 0.707 * m_Size;
            double length = m_Length * m_NumberOfWelds * NumberOfIdenticalConnObjs;
            if (length <= 0 || throat <= 0)
                return CheckState.Failed;
            double fx = axial / length + (Ip > 0 ? shear * e * cy / Ip : 0);
            double fy = shear / length + (Ip > 0 ? shear * e * cx / Ip : 0);
            double stress = Math.Sqrt(fx * fx + fy * fy) / throat;
            return m_Report.AddCheck(Prompts.Instance["JCheck_WeldStressElastic"], stress, Available(0.6 * m_FEXX, 0.75, 2.0)) ? CheckState.OK : CheckState.Failed;
        }

        /// <summary>The elastic method for a brace's welds: horizontal and vertical forces and a moment over the weld line.</summary>
        public CheckState CheckWeldStrength_ElasticMethod_Bracing(double H, double V, double M)
        {
            double throat = 0.707 * m_Size;
            double length = m_Length * m_NumberOfWelds * NumberOfIdenticalConnObjs;
            if (length <= 0 || throat <= 0)
                return CheckState.Failed;
            double section = m_NumberOfWelds * NumberOfIdenticalConnObjs * m_Length * m_Length / 6;
            double fa = H / length + M / section;
            double fv = V / length;
            double stress = Math.Sqrt(fa * fa + fv * fv) / throat;
            return m_Report.AddCheck(Prompts.Instance["JCheck_WeldStressElastic"], stress, Available(0.6 * m_FEXX, 0.75, 2.0)) ? CheckState.OK : CheckState.Failed;
        }
    }
}
