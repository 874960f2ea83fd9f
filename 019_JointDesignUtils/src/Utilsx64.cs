using System;
using System.Collections.Generic;
using System.Linq;

namespace JointDesignUtils
{
    /// <summary>
    /// The geometric helpers behind Utils (one build a process bitness; both do the same work):
    /// sorting points, gauge lines, cope detection, axis intersections and face planes.
    /// </summary>
    public static class Utilsx64
    {
        private static double Dot(AstSTEELAUTOMATIONLib.IVector3d a, AstSTEELAUTOMATIONLib.IVector3d b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>Orders the points by how far they lie along the vector.</summary>
        public static void SortPoints(ref AstSTEELAUTOMATIONLib.IPoint3dArray points, AstSTEELAUTOMATIONLib.IVector3d vector)
        {
            var origin = new DSCGEOMCOMLib.Point3d();
            var sorted = new DSCGEOMCOMLib.Point3dArray();
            foreach (AstSTEELAUTOMATIONLib.IPoint3d p in points.Cast<AstSTEELAUTOMATIONLib.IPoint3d>().OrderBy(p => Dot(p.Subtract(origin), vector)).ToList())
                sorted.Add(p);
            points = sorted;
        }

        /// <summary>The largest (or smallest) of the profile's positive gauge distances W1..W3; 0 when it has none.</summary>
        public static void GetGaugeLinesDist(AstSTEELAUTOMATIONLib.IBeam beam, out double gaugeDist, bool bLargestDist)
        {
            AstSTEELAUTOMATIONLib.IProfTypeDSTVValues w = beam.getProfType().getDSTVValues();
            List<double> gauges = new[] { w.W1, w.W2, w.W3 }.Where(v => v > Utils.Epsilon).ToList();
            gaugeDist = gauges.Count == 0 ? 0 : bLargestDist ? gauges.Max() : gauges.Min();
        }

        /// <summary>
        /// Where the plate of a single-side end plate starts below the secondary beam's top: the drop
        /// from the secondary's top to the main beam's top (along the secondary's web), when the main
        /// beam's top is the lower one; otherwise the value stays.
        /// </summary>
        public static void getDistPlFromUpperFl_SSEndPLate(AstSTEELAUTOMATIONLib.IStressModuleJoint pCurSMJoint, AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, ref double dDistPlFromUpperFl)
        {
            AstSTEELAUTOMATIONLib.ICS3d cs = secBeam.PhysicalCSMid;
            double secTop = secBeam.getProfType().getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight) / 2;
            double mainTop = Dot(mainBeam.PhysicalCSMid.Origin.Subtract(cs.Origin), cs.ZAxis)
                + mainBeam.getProfType().getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight) / 2;
            if (secTop - mainTop > Utils.Epsilon)
                dDistPlFromUpperFl = secTop - mainTop;
        }

        /// <summary>
        /// A cope is needed where the secondary beam's flange reaches past the inside face of the main
        /// beam's flange (top: above the underside of the top flange; bottom: below the top of the
        /// bottom flange). Measured along the main beam's web.
        /// </summary>
        public static void checkIfAutocopeIsEnabled(ref int isTop, ref int isBottom, int nConnType, AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam)
        {
            AstSTEELAUTOMATIONLib.ICS3d mcs = mainBeam.PhysicalCSMid;
            AstSTEELAUTOMATIONLib.IProfType mp = mainBeam.getProfType(), sp = secBeam.getProfType();
            double mh = mp.getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight) / 2;
            double mtf = mp.getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kThickness);
            double sh = sp.getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight) / 2;
            double offset = Dot(secBeam.PhysicalCSMid.Origin.Subtract(mcs.Origin), mcs.ZAxis);
            isTop = offset + sh > mh - mtf + Utils.Epsilon ? 1 : 0;
            isBottom = offset - sh < -mh + mtf - Utils.Epsilon ? 1 : 0;
        }

        /// <summary>
        /// Where the members' axes meet: the midpoint of the closest points of the first two axes; with
        /// one member, the point of its axis closest to the reference point; with none, the reference
        /// point (or the origin).
        /// </summary>
        public static void getIntersectionPoint(AstSTEELAUTOMATIONLib.IAstObjectsArr inputObjects, out AstSTEELAUTOMATIONLib.IPoint3d intersectionPoint, AstSTEELAUTOMATIONLib.IPoint3d ucsOrigin)
        {
            List<AstSTEELAUTOMATIONLib.IBeam> beams = inputObjects.Cast<object>().OfType<AstSTEELAUTOMATIONLib.IBeam>().ToList();
            var result = new DSCGEOMCOMLib.Point3d();
            if (ucsOrigin != null)
                result.setFrom(ucsOrigin);
            if (beams.Count == 1 && ucsOrigin != null)
                result.setFrom(beams[0].getClosestPointToSystemline(ucsOrigin, true));
            else if (beams.Count >= 2)
            {
                AstSTEELAUTOMATIONLib.IPoint3d p1 = beams[0].StartPoint, p2 = beams[1].StartPoint;
                AstSTEELAUTOMATIONLib.IVector3d d1 = beams[0].EndPoint.Subtract(p1), d2 = beams[1].EndPoint.Subtract(p2);
                AstSTEELAUTOMATIONLib.IVector3d r = p1.Subtract(p2);
                double a = Dot(d1, d1), b = Dot(d1, d2), c = Dot(d2, d2), d = Dot(d1, r), e = Dot(d2, r);
                double den = a * c - b * b;
                double s = Math.Abs(den) < 1e-12 ? 0 : (b * e - c * d) / den;
                double t = Math.Abs(den) < 1e-12 ? e / c : (a * e - b * d) / den;
                result.Create((p1.x + d1.x * s + p2.x + d2.x * t) / 2, (p1.y + d1.y * s + p2.y + d2.y * t) / 2, (p1.z + d1.z * s + p2.z + d2.z * t) / 2);
            }
            intersectionPoint = result;
        }

        /// <summary>The plane of the main beam's outer face that the secondary beam meets.</summary>
        public static void getBeamFacePlane(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, out AstSTEELAUTOMATIONLib.IPlane plFace)
        {
            secBeam.getCutOuterCS(false, mainBeam, -1, out AstSTEELAUTOMATIONLib.ICS3d cs, out AstSTEELAUTOMATIONLib.eBeamEnd end, true);
            plFace = new DSCGEOMCOMLib.plane();
            plFace.CreateFromPointAndNormal(cs.Origin, cs.ZAxis);
        }

        /// <summary>The beam's axis direction leading away from the reference point (from the nearer end to the farther one).</summary>
        public static void getAxisDirWithRefPoint(AstSTEELAUTOMATIONLib.IPoint3d spPoint, AstSTEELAUTOMATIONLib.IBeam spBeam, out AstSTEELAUTOMATIONLib.IVector3d vXAxis)
        {
            bool startNearer = spBeam.StartPoint.DistanceTo(spPoint) <= spBeam.EndPoint.DistanceTo(spPoint);
            vXAxis = startNearer ? spBeam.EndPoint.Subtract(spBeam.StartPoint) : spBeam.StartPoint.Subtract(spBeam.EndPoint);
            vXAxis.Normalize();
        }
    }

    /// <summary>The 32-bit build of the helpers: the same work as Utilsx64.</summary>
    public static class Utilsx86
    {
        public static void SortPoints(ref AstSTEELAUTOMATIONLib.IPoint3dArray points, AstSTEELAUTOMATIONLib.IVector3d vector) => Utilsx64.SortPoints(ref points, vector);
        public static void GetGaugeLinesDist(AstSTEELAUTOMATIONLib.IBeam beam, out double gaugeDist, bool bLargestDist) => Utilsx64.GetGaugeLinesDist(beam, out gaugeDist, bLargestDist);
        public static void getDistPlFromUpperFl_SSEndPLate(AstSTEELAUTOMATIONLib.IStressModuleJoint pCurSMJoint, AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, ref double dDistPlFromUpperFl) => Utilsx64.getDistPlFromUpperFl_SSEndPLate(pCurSMJoint, mainBeam, secBeam, ref dDistPlFromUpperFl);
        public static void checkIfAutocopeIsEnabled(ref int isTop, ref int isBottom, int nConnType, AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam) => Utilsx64.checkIfAutocopeIsEnabled(ref isTop, ref isBottom, nConnType, mainBeam, secBeam);
        public static void getIntersectionPoint(AstSTEELAUTOMATIONLib.IAstObjectsArr inputObjects, out AstSTEELAUTOMATIONLib.IPoint3d intersectionPoint, AstSTEELAUTOMATIONLib.IPoint3d ucsOrigin) => Utilsx64.getIntersectionPoint(inputObjects, out intersectionPoint, ucsOrigin);
        public static void getBeamFacePlane(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, out AstSTEELAUTOMATIONLib.IPlane plFace) => Utilsx64.getBeamFacePlane(mainBeam, secBeam, out plFace);
        public static void getAxisDirWithRefPoint(AstSTEELAUTOMATIONLib.IPoint3d spPoint, AstSTEELAUTOMATIONLib.IBeam spBeam, out AstSTEELAUTOMATIONLib.IVector3d vXAxis) => Utilsx64.getAxisDirWithRefPoint(spPoint, spBeam, out vXAxis);
    }
}
