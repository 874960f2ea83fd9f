using System;
using AstSTEELAUTOMATIONLib;
using JointDesignUtils;
using Xunit;

namespace Tests
{
    public class JointDesignUtilsTests
    {
        /// <summary>
        /// Utils reaches the joint only through the module, so this stub just carries it.
        /// </summary>
        private class Module : INodeStressAppModule
        {
            public StressModuleJoint Joint { get; set; }
        }

        private static IPoint3d P(double x, double y, double z) { var p = new DSCGEOMCOMLib.Point3d(); p.Create(x, y, z); return p; }

        // W410x60-like section: h 407, b 178, tw 7.7, tf 12.8 (mm), gauge lines 90 and 140.
        private static ProfType W410() => new ProfType { Height = 407, Width = 178, WebThickness = 7.7, FlangeThickness = 12.8, W1 = 90, W2 = 140, SectionName = "W410x60" };

        [Fact]
        public void SimpleMaxTorsorsAreTheLargestSignedRowEffortsAndReadBackByTheCheck()
        {
            var joint = new StressModuleJoint();
            // The girder runs along Y through the origin, and the beam starts there, running along
            // X.
            var girder = new Beam(P(0, -3000, 0), P(0, 3000, 0), W410(), 345);
            var beam = new Beam(P(0, 0, 0), P(6000, 0, 0), W410(), 345);
            joint.InputObjects.Add(girder);
            joint.InputObjects.Add(beam);
            joint.NodeEffortSets[beam.Id.ToString()] = new System.Collections.Generic.List<NodeEffortSet>
            {
                new NodeEffortSet { LoadingCase = "D", Fx = 10, Fz = -40, My = 5 },
                new NodeEffortSet { LoadingCase = "L", Fx = -25, Fz = 30, My = -8 },
            };
            var module = new Module { Joint = joint };

            double m = 0, n = 0, t = 0;
            Utils.ComputeSimpleMaxTorsorsValues(module, beam, 1, ref m, ref n, ref t);
            // Each value is the row effort of largest magnitude with its sign kept: My 5 and -8
            // give -8, Fx 10 and -25 give -25, Fz -40 and 30 give -40.
            Assert.Equal((-8.0, -25.0, -40.0), (m, n, t));

            Utils.writeJointSimpleMaxTorsorValues(module, m, n, t, "SimpleMaxTorsor");
            // Writing again under the same name replaces the values rather than adding a second
            // loading case.
            Utils.writeJointSimpleMaxTorsorValues(module, 1, 2, 3, "SimpleMaxTorsor");
            IJointLoadingCases cases = joint.GetJointNSAModuleLoadingCases(module);
            Assert.Equal(1, cases.Count);

            double em = 0, en = 0, et = 0;
            Utils.computeTheEfforts(joint, cases, false, ref em, ref en, ref et, 0);
            Assert.Equal((1.0, 2.0, 3.0), (em, en, et));
        }

        [Fact]
        public void UniformLoadResistancesFollowTheStandardAndTheShareAtTheConnectedEnd()
        {
            var girder = new Beam(P(0, -3000, 0), P(0, 3000, 0), W410(), 345);
            var beam = new Beam(P(6000, 0, 0), P(0, 0, 0), W410(), 345);
            // The beam meets the girder at its end; the engine's shares for that end are read
            // under the start names.
            beam.Percentages["VRStart"] = 50;
            beam.Percentages["VREnd"] = 20;
            ProfType s = beam.Profile;

            Utils.getBeamUniformLoadEffort(girder, beam, NAStandard.LRFD, out double trp, out double tre, out double vr, out double mp, out double me, out double py);
            // LRFD takes 0.9 times yield times the plastic modulus.
            Assert.Equal(0.9 * 345 * s.PlasticModulus, mp, 6);
            // The 50% share at the connected end scales the shear: 0.5 × 1.0 × 0.6 × 345 × 407 ×
            // 7.7 = 324358.65.
            Assert.Equal(0.5 * 1.0 * 0.6 * 345 * 407 * 7.7, vr, 6);

            Utils.getBeamUniformLoadEffort(girder, beam, NAStandard.ASD, out trp, out tre, out vr, out mp, out me, out py);
            // ASD divides by safety factors instead, 1.67 for yield and 1.5 for shear, so vr =
            // 648717.3 / 1.5 × 0.5 = 216239.1.
            Assert.Equal(345 * s.Area / 1.67, py, 6);
            Assert.Equal(0.6 * 345 * 407 * 7.7 / 1.5 * 0.5, vr, 6);
        }

        [Fact]
        public void AMissingJointParameterIsWrittenWithItsDefaultAndOverridesWinWhenMarked()
        {
            var joint = new StressModuleJoint();
            var module = new Module { Joint = joint };
            Assert.Equal(12.5, Utils.getJointParameter(joint, "PlateThickness", 12.5));
            bool exists = false;
            // The default was written into the joint, so a later read finds it.
            Assert.Equal(12.5, joint.GetJointParam("PlateThickness", ref exists));

            Assert.Equal(3, Utils.GetOrInitJointNSAModuleSpecificData(joint, module, "Rows", 3));
            joint.SetJointNSAModuleSpecificData(module, 4, "Rows");
            // The default applies only while no value is stored.
            Assert.Equal(4, Utils.GetOrInitJointNSAModuleSpecificData(joint, module, "Rows", 3));

            Utils.useSituationParameter(joint, "PlateThickness");
            // Without an override the value stays. With one, the override is copied over it.
            Assert.Equal(12.5, joint.GetJointParam("PlateThickness", ref exists));
            joint.SetOvrdJointParam("PlateThickness", 16.0);
            Utils.useSituationParameter(joint, "PlateThickness");
            Assert.Equal(16.0, joint.GetJointParam("PlateThickness", ref exists));
        }

        [Fact]
        public void CopesGaugeLinesAndTheNodeFollowTheBeamsGeometry()
        {
            var girder = new Beam(P(0, -3000, 0), P(0, 3000, 0), W410(), 345);
            var flush = new Beam(P(0, 0, 0), P(6000, 0, 0), W410(), 345);
            var low = new Beam(P(0, 0, -150), P(6000, 0, -150), new ProfType { Height = 200, Width = 100, WebThickness = 6, FlangeThickness = 8 }, 345);

            int top = -1, bottom = -1;
            Utils.checkIfAutocopeIsEnabled(ref top, ref bottom, 0, girder, flush);
            // The girder flanges reach z ±203.5, while the low beam spans -250 to -50, so only its
            // bottom meets a girder flange.
            Assert.Equal((1, 1), (top, bottom));
            Utils.checkIfAutocopeIsEnabled(ref top, ref bottom, 0, girder, low);
            Assert.Equal((0, 1), (top, bottom));

            Assert.Equal(2, Utils.getNumberOfGaugeLines(girder));
            Utils.GetGaugeLinesDist(girder, out double largest, true);
            Utils.GetGaugeLinesDist(girder, out double smallest, false);
            // true asks for the larger gauge distance, false for the smaller.
            Assert.Equal((140.0, 90.0), (largest, smallest));

            var objs = new AstObjectsArr();
            objs.Add(girder);
            objs.Add(low);
            Utils.getIntersectionPoint(objs, out IPoint3d node, null);
            // -75 is halfway between the girder axis at 0 and the low beam axis at -150. Rounding
            // hides floating-point error.
            Assert.Equal((0.0, 0.0, -75.0), (Math.Round(node.x, 9), Math.Round(node.y, 9), Math.Round(node.z, 9)));

            Utils.getBeamFacePlane(girder, flush, out IPlane face);
            // The flush beam's axis meets the girder's web face.
            Assert.Equal(7.7 / 2, face.PointOnPlane.x, 9);
            // The normal points along +X, toward the beam.
            Assert.Equal(1.0, face.Normal.x, 9);
        }
    }
}
