using System.Collections.Generic;
using JointDesignUtils;

namespace NAJointDesign
{
    /// <summary>Report helpers of the North-American modules and the kinds of connected objects a check is made on.</summary>
    public static class NAUtils
    {
        /// <summary>The shape of a brace section.</summary>
        public enum SectionType { kRectangularSection = 0, kRoundSections = 1 }

        // The connected objects of an HSS check, combined as flags.
        public const int kBeam = 1;
        public const int kAngle = 2;
        public const int kEndPlate = 4;
        public const int kGussetPlate = 8;
        public const int kSandwichPlate = 16;
        public const int kButtStrapPlate = 32;
        public const int kBasePlate = 64;

        /// <summary>Adds a chapter with each weld and its throat thickness.</summary>
        public static void addWeldsThickness(JointDesignReport report, UnitFormattableString fmt, List<WeldInfo> welds)
        {
            if (welds == null || welds.Count == 0)
                return;
            report.AddChapter(Prompts.Instance["WeldsThickness"]);
            foreach (WeldInfo weld in welds)
                report.AddText(fmt.Format("{0}: {1}", weld.Name, fmt.Units.FormatDistance(weld.Thickness)));
        }

        /// <summary>Adds a chapter with the connection's capacities found by the checks.</summary>
        public static void setConnectionCappacity(JointDesignReport report, UnitFormattableString fmt)
        {
            ConnectionCapacity capacity = report.ConnectionCapacity;
            report.AddChapter(Prompts.Instance["ConnectionCapacity"]);
            if (capacity.Shear < double.MaxValue)
                report.AddText(fmt.Format("{0}: {1:0.###} ({2})", Prompts.Instance["ShearCapacity"], capacity.Shear, capacity.ShearCheck));
            if (capacity.Axial < double.MaxValue)
                report.AddText(fmt.Format("{0}: {1:0.###} ({2})", Prompts.Instance["AxialCapacity"], capacity.Axial, capacity.AxialCheck));
            if (capacity.Moment < double.MaxValue)
                report.AddText(fmt.Format("{0}: {1:0.###} ({2})", Prompts.Instance["MomentCapacity"], capacity.Moment, capacity.MomentCheck));
        }
    }
}
