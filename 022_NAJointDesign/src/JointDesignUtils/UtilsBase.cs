using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AstSTEELAUTOMATIONLib;

namespace JointDesignUtils
{
    /// <summary>The report parts every joint-design module writes: description, elements, load cases, conclusion.</summary>
    public static class UtilsBase
    {
        /// <summary>Adds the joint's description: the module's kind.</summary>
        public static void addJointDescription(JointDesignReport report, INodeStressAppModule module, UnitFormattableString fmt)
        {
            report.AddDescription(fmt.Format(Prompts.Instance["JointDescription"] + ": {0}", module.GetType().Name));
        }

        /// <summary>Adds the joint's picture (the pictures are not available here: a titled blank).</summary>
        public static void addJointDetailPictures(JointDesignReport report, StressModuleJoint joint, INodeStressAppModule module, eDetailedReportFormat format, string pictureName)
        {
            report.AddDescription(Prompts.Instance["JointPicture"] + ": " + pictureName);
        }

        /// <summary>Adds a chapter listing the joint's input objects, each under the given name.</summary>
        public static void addConnectedElements(JointDesignReport report, StressModuleJoint joint, UnitFormattableString fmt, List<string> names)
        {
            report.AddChapter(Prompts.Instance["ConnectedElements"]);
            for (int i = 0; i < joint.InputObjects.Count && i < names.Count; i++)
            {
                IBeam beam = joint.InputObjects[i] as IBeam;
                string section = beam != null ? beam.getProfType().getSectionName() : "";
                report.AddText(fmt.Format("{0}: {1}", names[i], section));
            }
        }

        /// <summary>Adds the connected elements under their default names (main, secondary...).</summary>
        public static void addConnectedElements(JointDesignReport report, StressModuleJoint joint, UnitFormattableString fmt, bool recompute)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < joint.InputObjects.Count; i++)
                names.Add(Prompts.Instance[i == 0 ? "MainElement" : "SecondaryElement"] + (i > 1 ? " " + i : ""));
            addConnectedElements(report, joint, fmt, names);
        }

        /// <summary>Adds each load case with its forces (first set, axial P, shear V).</summary>
        public static void addLoadingCases(JointDesignReport report, UnitFormattableString fmt, double[] first, double[] P, double[] V, string[] names)
        {
            for (int i = 0; i < names.Length; i++)
                report.AddLoadCase(fmt.Format("{0}: {1:0.###} / P = {2:0.###} / V = {3:0.###}", names[i], At(first, i), At(P, i), At(V, i)));
            report.SetCaseShears(V);
        }

        private static double At(double[] values, int i) => values != null && i < values.Length ? values[i] : 0;

        /// <summary>
        /// True when there are load cases. Otherwise writes a report saying the forces are missing and
        /// the joint rejected (a failed line, so the report ends failed) to the module's output file
        /// in the given format and returns false.
        /// </summary>
        public static bool checkInputForces(JointDesignReport report, StressModuleJoint joint, INodeStressAppModule module, eDetailedReportFormat format, string[] names)
        {
            if (names != null && names.Length > 0)
                return true;
            report.AddChapter(Prompts.Instance["JCheck_NoInputForces"]);
            report.CurrentChapter.Lines.Add(new ReportLine { Text = Prompts.Instance["JointRejected"], Passed = false });
            string fileName = joint.GetModuleOutputFileName(module);
            if (format == eDetailedReportFormat.RTF)
                report.GenerateDetailedRTFReport(fileName + ".rtf");
            else
                report.GenerateDetailedReport(fileName + ".html");
            return false;
        }

        /// <summary>The forces at the edges are given with the load cases; nothing more is added.</summary>
        public static void addForcesAtEdges()
        {
        }

        /// <summary>Adds the conclusion chapter: the joint's status.</summary>
        public static void addConclusion(JointDesignReport report, eJointStatus status)
        {
            report.AddChapter(Prompts.Instance["Conclusion"]);
            report.AddText(Prompts.Instance[status == eJointStatus.kJointStatusAccepted ? "JointAccepted" : "JointRejected"]);
        }

        /// <summary>Stores the connection's capacities on the joint as the module's data.</summary>
        public static void SetParametersConnectionCapacity(StressModuleJoint joint, INodeStressAppModule module, JointDesignReport report)
        {
            joint.SetJointNSAModuleSpecificData(module, report.ConnectionCapacity.Shear, "ShearCapacity");
            joint.SetJointNSAModuleSpecificData(module, report.ConnectionCapacity.Axial, "AxialCapacity");
            joint.SetJointNSAModuleSpecificData(module, report.ConnectionCapacity.Moment, "MomentCapacity");
        }
    }

    /// <summary>The elastic section modulus of a coped beam's net section.</summary>
    public static class ElasticModulus
    {
        /// <summary>
        /// The net section (web between the copes, plus each flange left uncoped) about its own
        /// centroid: S = I / c, c the larger distance to an edge.
        /// </summary>
        public static double GetElasticModulus(IBeam beam, double topCopeDepth, double bottomCopeDepth, IPoint3d point)
        {
            IProfType profile = beam.getProfType();
            double H = profile.getGeometricalDataAtPoint(eProfCommonData.kProfHeight, point);
            double W = profile.getGeometricalDataAtPoint(eProfCommonData.kWidth, point);
            double tw = profile.getGeometricalDataAtPoint(eProfCommonData.kTw, point);
            double tf = profile.getGeometricalDataAtPoint(eProfCommonData.kFlange, point);
            // rectangles as (width, bottom, top), heights measured from the beam's bottom
            var parts = new List<Tuple<double, double, double>>();
            double webBottom = bottomCopeDepth > 0 ? bottomCopeDepth : tf;
            double webTop = topCopeDepth > 0 ? H - topCopeDepth : H - tf;
            parts.Add(Tuple.Create(tw, webBottom, webTop));
            if (bottomCopeDepth <= 0)
                parts.Add(Tuple.Create(W, 0.0, tf));
            if (topCopeDepth <= 0)
                parts.Add(Tuple.Create(W, H - tf, H));
            double area = parts.Sum(p => p.Item1 * (p.Item3 - p.Item2));
            if (area <= 0)
                return 0;
            double centroid = parts.Sum(p => p.Item1 * (p.Item3 - p.Item2) * (p.Item2 + p.Item3) / 2) / area;
            double inertia = parts.Sum(p =>
            {
                double h = p.Item3 - p.Item2;
                double d = (p.Item2 + p.Item3) / 2 - centroid;
                return p.Item1 * h * h * h / 12 + p.Item1 * h * d * d;
            });
            double bottom = parts.Min(p => p.Item2), top = parts.Max(p => p.Item3);
            return inertia / Math.Max(centroid - bottom, top - centroid);
        }
    }
}
