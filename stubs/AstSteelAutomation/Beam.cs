// Stand-in for the steel engine's beam object (AstSTEELAUTOMATIONLib.IBeam): a straight member
// between two points with an I-shaped profile (height, width, web and flange thickness, gauge
// lines) and a yield strength. Its coordinate systems, sections, body intersections and design
// resistances are computed from that data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DSCGEOMCOMLib;

namespace AstSTEELAUTOMATIONLib
{
    public class ProfType : IProfType, IProfTypeDSTVValues, IProfCalcVal
    {
        public string SectionClass = "", SectionGroup = "", InternalName = "", SectionName = "";
        public double Height, Width, WebThickness, FlangeThickness;
        public double W1 { get; set; }
        public double W2 { get; set; }
        public double W3 { get; set; }
        public int WebStiffeners;

        public double Area => 2 * Width * FlangeThickness + (Height - 2 * FlangeThickness) * WebThickness;
        /// <summary>Second moment of area about the strong axis.</summary>
        public double Iy => (Width * Math.Pow(Height, 3) - (Width - WebThickness) * Math.Pow(Height - 2 * FlangeThickness, 3)) / 12;
        public double ElasticModulus => 2 * Iy / Height;
        public double PlasticModulus => Width * FlangeThickness * (Height - FlangeThickness) + WebThickness * Math.Pow(Height - 2 * FlangeThickness, 2) / 4;
        /// <summary>St. Venant torsion constant of the open thin-walled section.</summary>
        public double TorsionConstant => (2 * Width * Math.Pow(FlangeThickness, 3) + (Height - 2 * FlangeThickness) * Math.Pow(WebThickness, 3)) / 3;

        public string getSectionName() => SectionName;
        public void getSectionShape(out string shape) => shape = SectionGroup;
        /// <summary>The draft lines' points (y across the section, z along it), as set.</summary>
        public readonly List<double[]> DraftLines = new List<double[]>();
        public IPoint3dArray getDraftLines()
        {
            var points = new Point3dArray();
            foreach (double[] d in DraftLines)
                points.Add(new Point3d(0, d[0], d[1]));
            return points;
        }
        public void getSectionClass(out string sectionClass, out string sectionGroup, out string internalName) { sectionClass = SectionClass; sectionGroup = SectionGroup; internalName = InternalName; }
        public IProfTypeDSTVValues getDSTVValues() => this;
        public IProfCalcVal getStructuralDataInfo() => this;
        public int getNumberOfStiffeners(eProfStiffenerType type) => type == eProfStiffenerType.kWeb ? WebStiffeners : 0;

        public double getGeometricalData(eProfCommonData data)
        {
            switch (data)
            {
                case eProfCommonData.kProfHeight:
                case eProfCommonData.kUsedHeight: return Height;
                case eProfCommonData.kWidth: return Width;
                case eProfCommonData.kTw: return WebThickness;
                default: return FlangeThickness;
            }
        }

        public double getGeometricalDataAtPoint(eProfCommonData data, IPoint3d point) => getGeometricalData(data);

        /// <summary>The I outline in the profile plane: x across the flanges, y up the web, centred.</summary>
        public IAugPolygon3d getOuterAugPolygon(bool withRadius, double tolerance, bool mirror, bool reverse)
        {
            double h = Height / 2, b = Width / 2, t = WebThickness / 2, f = FlangeThickness;
            double[][] xy =
            {
                new[] { -b, -h }, new[] { b, -h }, new[] { b, -h + f }, new[] { t, -h + f }, new[] { t, h - f }, new[] { b, h - f },
                new[] { b, h }, new[] { -b, h }, new[] { -b, h - f }, new[] { -t, h - f }, new[] { -t, -h + f }, new[] { -b, -h + f },
            };
            var poly = new AugPolygon3d();
            foreach (double[] p in reverse ? Enumerable.Reverse(xy) : xy)
            {
                var pt = new Point3d();
                pt.Create(mirror ? -p[0] : p[0], p[1], 0);
                poly.AppendNewVertex(pt, null, false);
            }
            return poly;
        }
    }

    public class Beam : IBeam, IDesignEfforts, IEqualPartObject
    {
        private static int s_nextId = 1;

        public Beam(IPoint3d start, IPoint3d end, ProfType profile, double yieldStrength)
        {
            Id = s_nextId++;
            StartPoint = Copy(start);
            EndPoint = Copy(end);
            Profile = profile;
            YieldStrength = yieldStrength;
        }

        public object Id { get; }
        public IRole RoleObject { get; set; }
        /// <summary>The beam's features (shortenings...), in the order added.</summary>
        public readonly Features Features = new Features();
        public IFeatures getFeatures() => Features;

        public void getCutMiterCS(int index, IBeam other, ref ICS3d cs, ref ICS3d cutCS, ref eBeamEnd end, ref eBeamEnd otherEnd)
        {
            var o = (Beam)other;
            // the two ends that meet: the pair of end points closest together
            IPoint3d[] mine = { StartPoint, EndPoint }, theirs = { o.StartPoint, o.EndPoint };
            int bi = 0, bj = 0;
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    if (mine[i].DistanceTo(theirs[j]) < mine[bi].DistanceTo(theirs[bj])) { bi = i; bj = j; }
            end = bi == 0 ? eBeamEnd.kStart : eBeamEnd.kEnd;
            otherEnd = bj == 0 ? eBeamEnd.kStart : eBeamEnd.kEnd;
            cs = get_PhysicalCSAt(end);
            // directions pointing into each beam from the joint; the cut plane's normal is their difference
            IVector3d a = mine[1 - bi].Subtract(mine[bi]).Normalize();
            IVector3d b = theirs[1 - bj].Subtract(theirs[bj]).Normalize();
            IVector3d normal = new Vector3d(b.x - a.x, b.y - a.y, b.z - a.z);
            if (normal.Length < 1e-12)
                normal = a.Multiply(-1);
            normal.Normalize();
            IVector3d x = a.CrossProduct(b);
            if (x.Length < 1e-12)
                x = cs.YAxis;
            x.Normalize();
            var result = new CS3d();
            IPoint3d origin = Copy(mine[bi]);
            origin.Add(theirs[bj].Subtract(mine[bi]).Multiply(0.5));
            result.Origin = origin; result.ZAxis = normal; result.XAxis = x; result.YAxis = normal.CrossProduct(x).Normalize();
            cutCS = result;
        }

        public void getRefAxisWCS(eProfRefAxis axis, out IPoint3d point, out IVector3d direction)
        {
            double h = Profile.Height / 2, w = Profile.Width / 2;
            double y = 0, z = 0;
            switch (axis)
            {
                case eProfRefAxis.kTopMiddle: z = h; break;
                case eProfRefAxis.kTopLeft: z = h; y = w; break;
                case eProfRefAxis.kTopRight: z = h; y = -w; break;
                case eProfRefAxis.kBottomLeft: z = -h; y = w; break;
                case eProfRefAxis.kBottomRight: z = -h; y = -w; break;
                case eProfRefAxis.kWebRight: y = -Profile.WebThickness / 2; break;
                case eProfRefAxis.kWebLeft: y = Profile.WebThickness / 2; break;
                case eProfRefAxis.kTopFlangeInside: z = h - Profile.FlangeThickness; break;
            }
            ICS3d cs = PhysicalCSStart;
            point = Copy(cs.Origin).Add(cs.YAxis.Multiply(y)).Add(cs.ZAxis.Multiply(z));
            direction = cs.XAxis;
        }
        public IPoint3d StartPoint { get; }
        public IPoint3d EndPoint { get; }
        public ProfType Profile { get; }
        /// <summary>Yield strength of the material (MPa with lengths in mm).</summary>
        public double YieldStrength { get; set; }
        public eClassType ClassType { get; set; } = eClassType.kBeamClass;
        /// <summary>The material's name.</summary>
        public object Material { get; set; } = "";
        /// <summary>The share (%) of each resistance taken at the start and end, per effort name (100 when not set).</summary>
        public readonly Dictionary<string, double> Percentages = new Dictionary<string, double>();

        public bool IsKindOf(eClassType classType) => classType == ClassType
            || (classType == eClassType.kBeamClass && (ClassType == eClassType.kStraightBeamClass || ClassType == eClassType.kBentBeamClass || ClassType == eClassType.kCompoundBeamClass));

        private static IPoint3d Copy(IPoint3d p) { var c = new Point3d(); c.setFrom(p); return c; }
        private static IVector3d Vec(double x, double y, double z) { var v = new Vector3d(); v.Create(x, y, z); return v; }

        private IVector3d XDir => EndPoint.Subtract(StartPoint).Normalize();
        public double Length => StartPoint.DistanceTo(EndPoint);

        /// <summary>The system at a point of the axis: X along the beam, Z up the web (towards global Z, or global X for a vertical member), Y = Z x X across the flanges.</summary>
        private ICS3d CSAt(IPoint3d origin)
        {
            IVector3d x = XDir;
            IVector3d up = Math.Abs(x.z) > 0.999999 ? Vec(1, 0, 0) : Vec(0, 0, 1);
            IVector3d y = up.CrossProduct(x).Normalize();
            IVector3d z = x.CrossProduct(y).Normalize();
            var cs = new CS3d();
            cs.Origin = Copy(origin); cs.XAxis = x; cs.YAxis = y; cs.ZAxis = z;
            return cs;
        }

        private IPoint3d PointAt(double t)
        {
            IVector3d d = EndPoint.Subtract(StartPoint).Multiply(t);
            IPoint3d p = Copy(StartPoint);
            return p.Add(d);
        }

        public ICS3d PhysicalCSStart => CSAt(StartPoint);
        public ICS3d PhysicalCSMid => CSAt(PointAt(0.5));
        public ICS3d PhysicalCSEnd => CSAt(EndPoint);
        public ICS3d get_PhysicalCSAt(eBeamEnd end) => end == eBeamEnd.kEnd ? PhysicalCSEnd : PhysicalCSStart;
        public ICS3d getSysCSAt(eBeamEnd end) => get_PhysicalCSAt(end);
        public ICS3d getSysCSMid() => PhysicalCSMid;
        public ICS3d getCSAtPoint(IPoint3d point) => CSAt(getClosestPointToSystemline(point, true));
        public IVector3d GetCurrentSys2Phys3dOffset() => Vec(0, 0, 0);

        public IPoint3d getClosestPointToSystemline(IPoint3d point, bool extend)
        {
            double t = point.Subtract(StartPoint).x * XDir.x + point.Subtract(StartPoint).y * XDir.y + point.Subtract(StartPoint).z * XDir.z;
            t /= Length;
            if (!extend)
                t = Math.Max(0, Math.Min(1, t));
            return PointAt(t);
        }

        /// <summary>Profile plane (x across the flanges, y up the web, z along the axis) to the system at the start.</summary>
        public IMatrix3d getMatSysAsXY2Sys()
        {
            ICS3d cs = PhysicalCSStart;
            var m = new Matrix3dClass();
            IVector3d[] cols = { cs.YAxis, cs.ZAxis, cs.XAxis };
            for (int c = 0; c < 3; c++)
            {
                m.m[0, c] = cols[c].x; m.m[1, c] = cols[c].y; m.m[2, c] = cols[c].z;
            }
            m.m[0, 3] = cs.Origin.x; m.m[1, 3] = cs.Origin.y; m.m[2, 3] = cs.Origin.z;
            return m;
        }

        public IMatrix3d GetMatProf2WCS() => getMatSysAsXY2Sys();

        /// <summary>A point in the beam's local coordinates: along the axis, up the web, across the flanges.</summary>
        internal double[] Local(IPoint3d p)
        {
            ICS3d cs = PhysicalCSStart;
            IVector3d d = p.Subtract(StartPoint);
            return new[] { Dot(d, cs.XAxis), Dot(d, cs.ZAxis), Dot(d, cs.YAxis) };
        }

        private static double Dot(IVector3d a, IVector3d b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>The outline of the body where the plane crosses the axis.</summary>
        public IAugPolygonsArray getOuterAugPolygonsAtPlane(eBodyContext context, IPlane plane, IPoint3d pointOnPlane, double tolerance)
        {
            var result = new AugPolygonsArray();
            double den = Dot(XDir, plane.Normal);
            if (Math.Abs(den) < 1e-12)
                return result;
            double t = -plane.get_DistanceTo(StartPoint) / den / Length;
            if (t < -tolerance / Length || t > 1 + tolerance / Length)
                return result;
            IAugPolygon3d section = Profile.getOuterAugPolygon(false, tolerance, false, false);
            var move = (Matrix3d)getMatSysAsXY2Sys();
            move.m[0, 3] += (EndPoint.x - StartPoint.x) * t; move.m[1, 3] += (EndPoint.y - StartPoint.y) * t; move.m[2, 3] += (EndPoint.z - StartPoint.z) * t;
            section.TransformBy(move);
            result.Add(section);
            return result;
        }

        public IProfType getProfType() => Profile;
        public IAstModeler getAstModeler(eBodyContext context) => new BeamBody(this);

        /// <summary>
        /// The system at the end of this beam that meets the other beam, with its origin where this
        /// beam's axis meets the other's outer face and Z the face's outward normal.
        /// </summary>
        public void getCutOuterCS(bool inner, IBeam other, int index, out ICS3d cs, out eBeamEnd end, bool physical)
        {
            var o = (Beam)other;
            double ds = o.getClosestPointToSystemline(StartPoint, true).DistanceTo(StartPoint);
            double de = o.getClosestPointToSystemline(EndPoint, true).DistanceTo(EndPoint);
            end = de < ds ? eBeamEnd.kEnd : eBeamEnd.kStart;
            IPoint3d near = end == eBeamEnd.kEnd ? EndPoint : StartPoint;
            IPoint3d far = end == eBeamEnd.kEnd ? StartPoint : EndPoint;
            var line = new Line3d();
            line.CreateFromVectorAndPoint(far, near.Subtract(far));
            IPoint3dArray hits = o.getAstModeler(eBodyContext.kFinal).intersectWithLine(line);
            IPoint3d face = hits.Cast<IPoint3d>().OrderBy(h => h.DistanceTo(far)).FirstOrDefault() ?? Copy(near);
            // The face normal: the outward normal of the body's face the face point lies on (a side
            // of the web or of a flange's tip, or a flange's outer or inner side).
            double[] l = o.Local(face);
            ProfType p = o.Profile;
            int sz = Math.Sign(l[1]) == 0 ? 1 : Math.Sign(l[1]), sy = Math.Sign(l[2]) == 0 ? 1 : Math.Sign(l[2]);
            double side = Math.Min(Math.Abs(Math.Abs(l[2]) - p.WebThickness / 2), Math.Abs(Math.Abs(l[2]) - p.Width / 2));
            double outer = Math.Abs(Math.Abs(l[1]) - p.Height / 2), under = Math.Abs(Math.Abs(l[1]) - p.Height / 2 + p.FlangeThickness);
            ICS3d ocs = o.PhysicalCSStart;
            IVector3d normal = side <= Math.Min(outer, under) ? ocs.YAxis.Multiply(sy) : ocs.ZAxis.Multiply(outer <= under ? sz : -sz);
            IVector3d x = ocs.XAxis;
            var result = new CS3d();
            result.Origin = face; result.ZAxis = normal; result.XAxis = x; result.YAxis = normal.CrossProduct(x).Normalize();
            cs = result;
        }

        // --- design resistances (AISC 360: flexure F2, shear G2 with Cv = 1, tension yielding D2) ---

        private static double Factor(eDesignEffortsStandard standard, double phi, double omega) => standard == eDesignEffortsStandard.kLRD ? phi : 1 / omega;
        private double Share(string name) => Percentages.TryGetValue(name, out double p) ? p : 100.0;

        public double get_MPlastic(eDesignEffortsStandard s) => Factor(s, 0.9, 1.67) * YieldStrength * Profile.PlasticModulus;
        public double get_MElastic(eDesignEffortsStandard s) => Factor(s, 0.9, 1.67) * YieldStrength * Profile.ElasticModulus;
        public double get_VR(eDesignEffortsStandard s) => Factor(s, 1.0, 1.5) * 0.6 * YieldStrength * Profile.Height * Profile.WebThickness;
        public double get_PYielding(eDesignEffortsStandard s) => Factor(s, 0.9, 1.67) * YieldStrength * Profile.Area;
        public double get_TRElastic(eDesignEffortsStandard s) => Factor(s, 0.9, 1.67) * 0.6 * YieldStrength * Profile.TorsionConstant / Math.Max(Profile.FlangeThickness, Profile.WebThickness);
        public double get_TRPlastic(eDesignEffortsStandard s) => Factor(s, 0.9, 1.67) * 0.6 * YieldStrength * (2 * Profile.Width * Profile.FlangeThickness * Profile.FlangeThickness + (Profile.Height - 2 * Profile.FlangeThickness) * Profile.WebThickness * Profile.WebThickness) / 2;
        public double get_MPlasticStartPercentage(eDesignEffortsStandard s) => Share("MPlasticStart");
        public double get_MPlasticEndPercentage(eDesignEffortsStandard s) => Share("MPlasticEnd");
        public double get_MElasticStartPercentage(eDesignEffortsStandard s) => Share("MElasticStart");
        public double get_MElasticEndPercentage(eDesignEffortsStandard s) => Share("MElasticEnd");
        public double get_VRStartPercentage(eDesignEffortsStandard s) => Share("VRStart");
        public double get_VREndPercentage(eDesignEffortsStandard s) => Share("VREnd");
        public double get_PYieldingStartPercentage(eDesignEffortsStandard s) => Share("PYieldingStart");
        public double get_PYieldingEndPercentage(eDesignEffortsStandard s) => Share("PYieldingEnd");
        public double get_TRElasticStartPercentage(eDesignEffortsStandard s) => Share("TRElasticStart");
        public double get_TRElasticEndPercentage(eDesignEffortsStandard s) => Share("TRElasticEnd");
        public double get_TRPlasticStartPercentage(eDesignEffortsStandard s) => Share("TRPlasticStart");
        public double get_TRPlasticEndPercentage(eDesignEffortsStandard s) => Share("TRPlasticEnd");
    }

    /// <summary>The body of a beam: its I profile swept along the axis.</summary>
    public class BeamBody : IAstModeler
    {
        private readonly Beam m_beam;
        public BeamBody(Beam beam) { m_beam = beam; }

        /// <summary>The points where the line enters or leaves the body, in order along the line.</summary>
        public IPoint3dArray intersectWithLine(ILine3d line)
        {
            double[] o = m_beam.Local(line.Origin);
            IPoint3d tip = new Point3d(); tip.setFrom(line.Origin); tip.Add(line.Direction);
            double[] t1 = m_beam.Local(tip);
            double[] d = { t1[0] - o[0], t1[1] - o[1], t1[2] - o[2] };
            ProfType p = m_beam.Profile;
            double len = m_beam.Length, h = p.Height / 2, b = p.Width / 2, tw = p.WebThickness / 2, f = p.FlangeThickness;
            // The body as three boxes (two flanges and the web) in local coordinates (axis, web, flange).
            double[][] boxes =
            {
                new[] { 0, len, h - f, h, -b, b },
                new[] { 0, len, -h, -h + f, -b, b },
                new[] { 0, len, -h + f, h - f, -tw, tw },
            };
            var ts = new List<double>();
            foreach (double[] box in boxes)
            {
                double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    double lo = box[2 * i], hi = box[2 * i + 1];
                    if (Math.Abs(d[i]) < 1e-12)
                    {
                        if (o[i] < lo - 1e-9 || o[i] > hi + 1e-9) miss = true;
                        continue;
                    }
                    double a = (lo - o[i]) / d[i], c = (hi - o[i]) / d[i];
                    tmin = Math.Max(tmin, Math.Min(a, c));
                    tmax = Math.Min(tmax, Math.Max(a, c));
                }
                if (!miss && tmin <= tmax)
                {
                    ts.Add(tmin); ts.Add(tmax);
                }
            }
            bool Inside(double t) => boxes.Any(box => Enumerable.Range(0, 3).All(i => o[i] + d[i] * t >= box[2 * i] - 1e-9 && o[i] + d[i] * t <= box[2 * i + 1] + 1e-9));
            var result = new Point3dArray();
            foreach (double t in ts.Distinct().OrderBy(t => t))
            {
                // Where two boxes touch inside the body the line does not cross the surface.
                double eps = 1e-6;
                if (Inside(t - eps) && Inside(t + eps))
                    continue;
                var pt = new Point3d(); pt.setFrom(line.Origin); pt.Add(new Vector3d { x = line.Direction.x * t, y = line.Direction.y * t, z = line.Direction.z * t });
                if (!result.Cast<IPoint3d>().Any(q => q.DistanceTo(pt) < 1e-9))
                    result.Add(pt);
            }
            return result;
        }
    }
}
