/*
 * Computes the geometry and design inputs for a moment end plate joint between two beams: the
 * three axes of the end plate, the plate's offset from the main beam top, and the default
 * settings, loads, profile data and materials. Every method reads the joint's input objects with
 * the main beam at index 0 and the secondary beam at index 1. setDefaultValues fills the shared
 * fields, including m_ProfilesData, the load arrays, standards, materials and plate thickness.
 * getDistBtwPlateAndMainBeamTop calls getPlateDirections and reads m_ProfilesData in its fallback
 * paths, so setDefaultValues should run first. Points come from intersecting lines with the beams'
 * modeler bodies; when those calls throw, points built from profile height or web thickness are
 * used instead.
 */
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using System;
using System.Runtime.InteropServices;
using AstSTEELAUTOMATIONLib;
using AstDocReport;
using JointDesignUtils;
using System.Linq;
using CS3dClass = DSCGEOMCOMLib.CS3dClass;
using Line3dClass = DSCGEOMCOMLib.Line3dClass;
using Point3dArrayClass = DSCGEOMCOMLib.Point3dArrayClass;
using Point3dClass = DSCGEOMCOMLib.Point3dClass;
using Vector3dClass = DSCGEOMCOMLib.Vector3dClass;
using planeClass = DSCGEOMCOMLib.planeClass;

namespace NAJointDesign
{
    public partial class MomentEndPlateDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        #region private and protected functions declaration
        /// <summary>
        /// Returns the plate's distance from the secondary beam top, as given by
        /// getDistBtwPlateAndSecBeamTop, minus the signed offset of the secondary beam's top edge
        /// from the main beam top. That offset is measured along the plate top direction. If no
        /// main beam points are found, the offset stays 0 and the secondary distance is returned
        /// unchanged.
        /// </summary>
        private double getDistBtwPlateAndMainBeamTop(RectangularBoltPattern BoltPattern)
        {
            double dfDistBtwSecBeamTopAndPlateExt = getDistBtwPlateAndSecBeamTop(BoltPattern);

            IBeam mainBeam = (IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[0];
            IBeam secBeam = (IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[1];

            getPlateDirections(mainBeam, secBeam, out IVector3d vPlTopDir, out IVector3d vPlNorm, out IVector3d vPlSideDir);

            // When the plate top direction runs along the main beam axis, the method returns 0 at
            // once, not the distance computed above.
            if (vPlTopDir.IsParallelWith(mainBeam.PhysicalCSMid.XAxis))
            { // No main beam/secondary beam collision is possible.
                return 0.0;
            }

            double dfDistBtwSecBeamHeadAndMainBeamProj = 0.0;
            // This line and the point array are reused throughout the method; each intersection
            // call replaces the array's contents.
            ILine3d lSMainBeamLining = (ILine3d)new Line3dClass();
            IPoint3dArray iptsaIntersectionPoints = (IPoint3dArray)new Point3dArrayClass();

            try
            {
                // A line through the main beam's mid origin, running along the plate top
                // direction, is cut with the main beam outline. This gives the beam's extreme
                // points in that direction.
                IAstModeler amsModeler = mainBeam.getAstModeler(eBodyContext.eProfilOutline);
                lSMainBeamLining.CreateFromVectorAndPoint(mainBeam.PhysicalCSMid.Origin, vPlTopDir);
                iptsaIntersectionPoints = amsModeler.intersectWithLine(lSMainBeamLining);
            }
            catch (Exception)
            {
                // If the modeler call throws, two points are used instead: half the main profile
                // height above and below the mid origin, along the plate top direction. This reads
                // m_ProfilesData[0], so the profile data must already be filled.
                double dfHMain = m_ProfilesData[0].H;
                IPoint3d ptMainBeamTop = mainBeam.PhysicalCSMid.Origin;
                IPoint3d ptMainBeamBot = mainBeam.PhysicalCSMid.Origin;
                IVector3d vMainBeamTopNormal = (IVector3d)new Vector3dClass();
                vMainBeamTopNormal.setFrom(vPlTopDir);
                vMainBeamTopNormal.Normalize();
                vMainBeamTopNormal.Multiply(dfHMain / 2);
                ptMainBeamTop.Add(vMainBeamTopNormal);
                iptsaIntersectionPoints.Add(ptMainBeamTop);
                // Normalizing again before multiplying by -H/2 turns the same vector into the
                // opposite offset of equal length.
                vMainBeamTopNormal.Normalize();
                vMainBeamTopNormal.Multiply(-dfHMain / 2);
                ptMainBeamBot.Add(vMainBeamTopNormal);
                iptsaIntersectionPoints.Add(ptMainBeamBot);
            }

            if ((int)iptsaIntersectionPoints.Count > 0)
            {
                // After sorting along the plate top direction, the first point becomes the main
                // beam top reference used for the final distance.
                Utils.SortPoints(ref iptsaIntersectionPoints, vPlTopDir);

                // Get secondary beam end face physical CS
                bool bOuter = true;
                IPoint3d ptSMainBeamTop = iptsaIntersectionPoints[0];
                IPoint3d ptSecBeamTopPoint = (IPoint3d)new Point3dClass();
                ICS3d csMainBeamAtStart = null;
                eBeamEnd eMainBeamEnd = default(eBeamEnd);
                // Fills csMainBeamAtStart with the secondary beam's outer cut system against the
                // main beam, and eMainBeamEnd with the end that is cut. The cut origin is used
                // again in the non-rotated fallback.
                secBeam.getCutOuterCS(bOuter, mainBeam, -1, ref csMainBeamAtStart, ref eMainBeamEnd, true);

                // Plate thickness falls back to the default thickness and clearance falls back to
                // 0. Their sum is the shift applied along the plate normal below.
                double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
                double dfClearance = (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);

                //Get main beam section at this point, and compute secondary beam top side
                if (eMainBeamEnd == eBeamEnd.eBeamEnd_Start)
                {
                    // Starts from the origin of the secondary beam end that meets the main beam.
                    ptSecBeamTopPoint = secBeam.PhysicalCSStart.Origin;
                }
                else
                {
                    ptSecBeamTopPoint = secBeam.PhysicalCSEnd.Origin;
                }

                try
                {

                    // A line through that end point along the secondary beam axis is cut with the
                    // main beam profile section. After sorting along the plate normal, the first
                    // hit is taken as the main beam face point.
                    IAstModeler amsMainBeamModeler = mainBeam.getAstModeler(eBodyContext.eProfileSection);
                    lSMainBeamLining = (ILine3d)new Line3dClass();

                    lSMainBeamLining.CreateFromVectorAndPoint(ptSecBeamTopPoint, secBeam.PhysicalCSMid.XAxis);
                    iptsaIntersectionPoints = amsMainBeamModeler.intersectWithLine(lSMainBeamLining);

                    Utils.SortPoints(ref iptsaIntersectionPoints, vPlNorm);

                    ptSecBeamTopPoint = iptsaIntersectionPoints[0];

                    // Move the pt of the origin of the plate (where the normals inside the
                    // plate cross it) so the secondary beam flange top is at the distance we want
                    IVector3d vOpposite = (IVector3d)new Vector3dClass();
                    vOpposite.setFrom(vPlNorm);
                    vOpposite.Normalize();
                    // Shifts the face point along the plate normal by thickness plus clearance.
                    // For example, thickness 20 and clearance 5 move it 25.
                    vOpposite.Multiply(dfPlateThickness + dfClearance);
                    ptSecBeamTopPoint.Add(vOpposite);

                    // A line along the plate top direction through the shifted point is cut with
                    // the secondary beam outline. This gives the secondary beam's extreme points
                    // at that position.
                    IAstModeler amsSecBeamModeler2 = secBeam.getAstModeler(eBodyContext.eProfilOutline);
                    lSMainBeamLining.CreateFromVectorAndPoint(ptSecBeamTopPoint, vPlTopDir);
                    iptsaIntersectionPoints = amsSecBeamModeler2.intersectWithLine(lSMainBeamLining);

                }
                catch (Exception)
                {
                    // Emptying the array keeps any hits found before the throw from mixing with
                    // the fallback points.
                    iptsaIntersectionPoints.Clear();

                    // In rotated case, beam profile section method do not work
                    bool bIsMainBeamRotated = false;
                    // If the main beam is not rotated, the cut origin is the face point. If it is
                    // rotated, two points half the main web thickness either side of the mid
                    // origin, along the main Y axis, are sorted along the plate normal and the
                    // first is taken.
                    Utils.isMainBeamRotated(mainBeam, secBeam, out bIsMainBeamRotated, true);

                    IPoint3d ptSecBeamBot;
                    if (!bIsMainBeamRotated)
                    {
                        ptSecBeamTopPoint = csMainBeamAtStart.Origin;
                    }
                    else
                    {
                        double dfWMain = m_ProfilesData[0].tw;
                        IPoint3d ptMainBeamTop = mainBeam.PhysicalCSMid.Origin;
                        IPoint3d ptMainBeamBot = mainBeam.PhysicalCSMid.Origin;
                        IVector3d vMainBeamNormal = mainBeam.PhysicalCSMid.YAxis;
                        vMainBeamNormal.Normalize();
                        vMainBeamNormal.Multiply(dfWMain / 2);
                        ptMainBeamTop.Add(vMainBeamNormal);
                        iptsaIntersectionPoints.Add(ptMainBeamTop);
                        vMainBeamNormal.Normalize();
                        vMainBeamNormal.Multiply(-dfWMain / 2);
                        ptMainBeamBot.Add(vMainBeamNormal);
                        iptsaIntersectionPoints.Add(ptMainBeamBot);
                        Utils.SortPoints(ref iptsaIntersectionPoints, vPlNorm);
                        ptSecBeamTopPoint = iptsaIntersectionPoints[0];
                    }
                    // The fallback face point gets the same thickness-plus-clearance shift along
                    // the plate normal as the main path.
                    IVector3d vOpposite = (IVector3d)new Vector3dClass();
                    vOpposite.setFrom(vPlNorm);
                    vOpposite.Normalize();
                    vOpposite.Multiply(dfPlateThickness + dfClearance);
                    ptSecBeamTopPoint.Add(vOpposite);

                    // The plane through the shifted point, normal to the plate, is where the
                    // secondary beam's top and bottom are placed. These lie half its height
                    // (m_ProfilesData[1].H) from its mid origin along its Z axis and are projected
                    // onto the plane along the beam axis.
                    IPlane plCamber = (IPlane)new planeClass();
                    plCamber.CreateFromPointAndNormal(ptSecBeamTopPoint, vPlNorm);
                    double dfHSec = m_ProfilesData[1].H;
                    ptSecBeamTopPoint = secBeam.PhysicalCSMid.Origin;
                    ptSecBeamBot = secBeam.PhysicalCSMid.Origin;

                    vOpposite = secBeam.PhysicalCSMid.ZAxis;
                    vOpposite.Normalize();
                    vOpposite.Multiply(dfHSec / 2);
                    ptSecBeamTopPoint.Add(vOpposite);
                    ptSecBeamTopPoint.Project(plCamber, secBeam.PhysicalCSMid.XAxis);

                    vOpposite.Normalize();
                    vOpposite.Multiply(-dfHSec / 2);
                    ptSecBeamBot.Add(vOpposite);
                    ptSecBeamBot.Project(plCamber, secBeam.PhysicalCSMid.XAxis);

                    // Only the two projected secondary beam points remain for the comparison
                    // below.
                    iptsaIntersectionPoints.Clear();
                    iptsaIntersectionPoints.Add(ptSecBeamTopPoint);
                    iptsaIntersectionPoints.Add(ptSecBeamBot);
                }

                if ((int)iptsaIntersectionPoints.Count > 0)
                {

                    // Whichever path produced the points, sorting along the plate top direction
                    // makes the first one p, the secondary beam's top edge.
                    Utils.SortPoints(ref iptsaIntersectionPoints, vPlTopDir);
                    IPoint3d p = iptsaIntersectionPoints[0];

                    // Project points on main beam top side plane
                    IPlane plMainTopSideProject = (IPlane)new planeClass();
                    plMainTopSideProject.CreateFromPointAndNormal(ptSMainBeamTop, vPlSideDir);
                    // The two projections remove p's offset from the main beam top along the side
                    // direction and along the plate normal. The remaining distance therefore lies
                    // along the plate top direction only.
                    p.Project(plMainTopSideProject, vPlSideDir);

                    plMainTopSideProject.CreateFromPointAndNormal(ptSMainBeamTop, vPlNorm);
                    p.Project(plMainTopSideProject, vPlNorm);
                    // DistanceTo is unsigned, so getHighestPt supplies the sign: when p is the
                    // higher point along the plate top direction, the distance is made negative.
                    dfDistBtwSecBeamHeadAndMainBeamProj = ptSMainBeamTop.DistanceTo(p);
                    Utils.getHighestPt(ptSMainBeamTop, p, vPlTopDir, out IPoint3d highestPoint);
                    if ((Utils.Equals(highestPoint.x, p.x)) && (Utils.Equals(highestPoint.y, p.y)) && (Utils.Equals(highestPoint.z, p.z)))
                    {
                        dfDistBtwSecBeamHeadAndMainBeamProj *= -1;
                    }
                }
            }

            // Worked example: with a secondary distance of 50, a secondary top edge 20 above the
            // main top gives an offset of -20 and a result of 70. An edge 20 below gives 30.
            dfDistBtwSecBeamTopAndPlateExt -= dfDistBtwSecBeamHeadAndMainBeamProj;

            return dfDistBtwSecBeamTopAndPlateExt;
        }
        /// <summary>
        /// Builds an end plate coordinate system at the secondary beam's cut origin and returns its
        /// X, Z and Y axes as the plate top, normal and side directions. The normal is the reversed
        /// Z axis of the secondary beam's outer cut system against the main beam. How the top
        /// direction is formed depends on whether the main beam is sloped. The outputs are new
        /// vectors filled with setFrom.
        /// </summary>
        private void getPlateDirections(IBeam mainBeam, IBeam secBeam, out IVector3d vPlTopDir, out IVector3d vPlNorm, out IVector3d vPlSideDir)
        {
            vPlTopDir = (IVector3d)new Vector3dClass(); // Plate top side direction
            vPlNorm = (IVector3d)new Vector3dClass(); // Plate normal direction
            vPlSideDir = (IVector3d)new Vector3dClass(); // Plate side direction

            // Global up is +Z.
            DSCGEOMCOMLib.Vector3d vUp = new Vector3dClass();
            vUp.Create(0, 0, 1);

            ICS3d csEndPlate = (ICS3d)new CS3dClass();
            IVector3d vTemp;
            IVector3d vSec = (IVector3d)new Vector3dClass();
            IVector3d vMain = (IVector3d)new Vector3dClass();

            // Get main beam top direction
            IPoint3d ptMainStart = mainBeam.StartPoint;
            IPoint3d ptMainEnd = mainBeam.EndPoint;
            ICS3d csSecBeamCut = null;
            eBeamEnd eMainEnd = default(eBeamEnd);

            // A main beam whose end heights differ by more than Utils.Equals tolerates is handled
            // as sloped.
            if (!Utils.Equals(ptMainStart.z, ptMainEnd.z))
            {
                IPoint3d ptMainHighestPoint;
                // The lowest end is found with the same helper and the up vector reversed. The
                // vector is then flipped back to +Z.
                Utils.getHighestPt(ptMainStart, ptMainEnd, (IVector3d)vUp, out ptMainHighestPoint);
                vUp.Multiply(-1);

                IPoint3d ptMainLowestPoint;
                Utils.getHighestPt(ptMainStart, ptMainEnd, (IVector3d)vUp, out ptMainLowestPoint);
                vUp.Multiply(-1);

                // vMain runs from the lower end to the higher end, so the top direction climbs the
                // main beam's slope.
                vMain = ptMainHighestPoint.Subtract(ptMainLowestPoint);

                // Use main beam at secondary beam end-cut to obtain its z-axis
                secBeam.getCutOuterCS(true, mainBeam, -1, ref csSecBeamCut, ref eMainEnd, true);
                // The plate normal is the reversed Z axis of the secondary beam's cut system.
                vSec = csSecBeamCut.ZAxis;
                vSec.Multiply(-1);

            }
            else
            {
                // For a level main beam, vMain starts as the start-to-end direction. It keeps that
                // direction only when up and vSec are parallel, and is reversed in either case.
                vMain = ptMainEnd.Subtract(ptMainStart);

                bool bMainProfileIsRotated = false;
                Utils.isMainBeamRotated(mainBeam, secBeam, out bMainProfileIsRotated, true);
                if (bMainProfileIsRotated)
                {
                    vSec = mainBeam.PhysicalCSStart.YAxis;
                }
                else
                {
                    vSec = mainBeam.PhysicalCSStart.ZAxis;
                }
                secBeam.getCutOuterCS(true, mainBeam, -1, ref csSecBeamCut, ref eMainEnd, true);
                vSec = csSecBeamCut.ZAxis;
                vSec.Multiply(-1);

                if (!((IVector3d)vUp).IsParallelWith(vSec))
                {
                    // Crossing with up gives a horizontal vector perpendicular to vSec.
                    vMain = ((IVector3d)vUp).CrossProduct(vSec); // vMain is perpendicular of vUp / vSec vectors
                }
                vMain.Multiply(-1);
            }

            // The side direction is vSec crossed with vMain, perpendicular to both.
            vTemp = vSec.CrossProduct(vMain);// vTemp is perpendicular of vSec / vMain vectors

            //Orient csEndPlate.ZAxis on the right side
            csEndPlate.Origin = csSecBeamCut.Origin;
            csEndPlate.XAxis = vMain;
            csEndPlate.YAxis = vTemp;
            csEndPlate.ZAxis = vSec;

            // Projection could invert axis so correct it
            bool bProfileIsRotated = false;
            // The arguments here are in the reverse order of the earlier rotation checks. If this
            // check reports a rotation, the system turns -90 degrees about its Z axis. That
            // exchanges the top and side directions and leaves the normal unchanged.
            Utils.isMainBeamRotated(secBeam, mainBeam, out bProfileIsRotated, true);
            if (bProfileIsRotated)
            {
                csEndPlate.RotateCSAroundZ(-Math.PI / 2); //CCW
            }

            vPlTopDir.setFrom(csEndPlate.XAxis);
            vPlNorm.setFrom(csEndPlate.ZAxis);
            vPlSideDir.setFrom(csEndPlate.YAxis);
        }
        /// <summary>
        /// Fills the module's design state from configuration, values stored on the joint, and the
        /// model. This covers standard, design system, report formats, bolt threads, weld strength,
        /// load cases and their projections, profile data for both beams, materials and plate
        /// sizes. bUsedForChecking decides whether materials are read from the created parts or all
        /// take the default. bShowLoadCaseName is false when there is only an automatic or single
        /// SimpleMax case.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            // If the used variable is false, that means that we are going to design the plate. In that case, it is wanted
            // to use the configuration file to get the default values in a easier way.

            string sWeldElectrode;
            int defaultNSAStandard, nDefaultUniformLoadType, nBoltThreadCondition, nDefaultMomentType;
            // The configuration values are only the fallbacks passed to
            // GetOrInitJointNSAModuleSpecificData under each key below.
            AstorJointsCalculation.Instance.getConfigurationData(1, out sWeldElectrode, out defaultNSAStandard, out m_nDefaultUniformLoad,
                                       out nDefaultUniformLoadType, out nDefaultMomentType, out m_nBoltCheckMethod); // m_nBoltCheckMethod - not from database

            defaultNSAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", defaultNSAStandard);

            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nDefaultUniformLoadType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nDefaultUniformLoadType);
            sWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sWeldElectrode);
            nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nDefaultMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nDefaultMomentType);
            // Whatever the configuration returned, the bolt check method ends as 0.
            m_nBoltCheckMethod = 0;

            int reportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", (int)ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int conclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", (int)(ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat")));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", (int)(ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions")));
            // Each stored code maps by zero versus nonzero. Bolt threads: 0 is included in the
            // shear plane. Conclusion format: 0 is Result, else Complete. Standard: 0 is AISC,
            // else IS. Detailed format: 0 is Condensed, else Extended.
            if (nBoltThreadCondition == 0)
            {
                m_BoltThreadCondition = eBoltThreadCondition.IncludedInShearPlane;
            }
            else
            {
                m_BoltThreadCondition = eBoltThreadCondition.NotIncludedInShearPlane;
            }

            if (conclusionReportFormat == 0)
            {
                m_ConclusionReportFormat = eTextReportFormat.Result;
            }
            else
            {
                m_ConclusionReportFormat = eTextReportFormat.Complete;
            }

            if (defaultNSAStandard == 0)
            {
                m_NAStandard = NAStandard.AISC;
            }
            else //defaultNSAStandard == 1
            {
                m_NAStandard = NAStandard.IS;
            }

            if (reportFormat == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.Condensed;
            }
            else //detailedReportFormat == 1
            {
                m_DetailedReportFormat = eDetailedReportFormat.Extended;
            }

            // ASD is the starting value, which Utils.getDesignSystem may replace from the joint.
            m_DesignSystem = DesignSystem.ASD;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            m_dfFEXX = Utils.getFEXXValue(sWeldElectrode);
            // The AutomaticValues fallback is 1, or 0 when the joint uses detailed torsors. The
            // value returned for that key then selects the load path.
            int nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;
            nAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nAutomaticValues);

            double nfDefaultLongitudinalStress;
            // Capacities under uniform load are computed on both paths. The automatic path picks
            // its V and M from them.
            Utils.getBeamUniformLoadEffort((IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[0],
                                            (IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[1], m_NAStandard,
                                            out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic, out m_dfMElastic,
                                            out nfDefaultLongitudinalStress);

            // The automatic path builds one case. V is m_dfVR when DefaultUniformLoad is 0;
            // otherwise it is the plastic value when UFLType is 0, else the elastic one. M is
            // plastic when MomentType is 0, else elastic. P is 0 and the single case name is left
            // null.
            if (nAutomaticValues == 1)
            { // Use the Uniform Load Default Values

                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfM = new double[1];

                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];

                if (m_nDefaultUniformLoad == 0)
                {
                    m_dfV[0] = m_dfVR;
                }
                else if (nDefaultUniformLoadType == 0)
                {
                    m_dfV[0] = m_dfTRPlastic;
                }
                else
                {
                    m_dfV[0] = m_dfTRElastic;
                }

                if (nDefaultMomentType == 0)
                {
                    m_dfM[0] = m_dfMPlastic;
                }
                else
                {
                    m_dfM[0] = m_dfMElastic;
                }

                m_dfP[0] = 0;
            }
            else
            {   // Manually fill values
                bShowLoadCaseName = true;

                // The manual path reads moments, axial forces, shears and case names from the
                // joint's loading cases. The projection arrays are then sized to the case count.
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this),
                                        m_joint.UseDetailedTorsors, out m_dfM, out m_dfP, out m_dfV, out m_sCaseName, 1);
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];

                // If there is a simple case, there is no need to show it
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                {
                    // A lone case whose name starts with SimpleMax gets no displayed name.
                    bShowLoadCaseName = false;
                }
            }

            // Case projection
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                // For each case, P and V are projected onto the main beam into m_dfP_proj and
                // m_dfV_proj, and the other outputs are discarded. m_dfP and m_dfV need at least
                // as many entries as there are case names.
                Utils.getCombinedForcesDataAtMain((IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[0],
                                 (IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[1], null, m_dfP[i], m_dfV[i],
                                 0.0, 0.0, out m_dfP_proj[i], out m_dfV_proj[i], out _, out _, out _, out _);
            }

            // Get Intersection point between two beams
            Utils.getIntersectionPoint((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects, out IPoint3d ptSectionPointTop, null);

            // Index 0 holds the main beam, profiled at the beams' intersection point. Index 1
            // holds the secondary beam, profiled one plate thickness back from the main beam
            // section along the cut Z axis.
            m_ProfilesData = new ProfileData[2];
            ICS3d csJoint = null;
            eBeamEnd eMainEnd = default(eBeamEnd);
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    m_ProfilesData[i] = new ProfileData((IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[i], ptSectionPointTop);
                }
                else
                {
                    ((IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[i]).getCutOuterCS(true, (IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[0], -1, ref csJoint, ref eMainEnd, true);

                    ILine3d lNormal = (ILine3d)new Line3dClass();
                    lNormal.CreateFromVectorAndPoint(csJoint.Origin, csJoint.ZAxis);
                    // A line through the cut origin along the cut Z axis is cut with the main beam
                    // profile section. After sorting along that axis the last hit is used, or the
                    // cut origin when there is no hit.
                    IPoint3dArray ptaMainSection = ((IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[0]).getAstModeler(eBodyContext.eProfileSection).intersectWithLine(lNormal);
                    Utils.SortPoints(ref ptaMainSection, csJoint.ZAxis);
                    IPoint3d ptMainCorner = (IPoint3d)new Point3dClass();
                    ptMainCorner.setFrom(csJoint.Origin);
                    if ((int)ptaMainSection.Count != 0)
                    {
                        ptMainCorner.setFrom(ptaMainSection[(int)ptaMainSection.Count - 1]);
                    }

                    double dfPlTickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
                    // Moves the point by minus the plate thickness along cut Z. With a thickness
                    // of 20, it ends 20 from the hit, against the Z axis.
                    Utils.movePoint(ptMainCorner, csJoint.ZAxis, -dfPlTickness, out ptMainCorner);

                    m_ProfilesData[i] = new ProfileData((IBeam)((IAstObjectsArr)((IStressModuleJoint)m_joint).InputObjects)[i], ptMainCorner);

                    IPlane pl = (IPlane)new planeClass();
                    // A plane through the moved point, normal to cut Z, is passed to
                    // getSecBeamHeightAtShortening.
                    pl.CreateFromPointAndNormal(ptMainCorner, csJoint.ZAxis);
                    getSecBeamHeightAtShortening(pl);
                }
            }
            if (bUsedForChecking)
            {

                // In checking mode, every material starts as the default and is replaced by the
                // material of a matching created part.
                string sMaterial = ASDefaultsProvider.Instance.GetDefaultString(300, "Material");
                string sPlateMaterial = sMaterial, sTraStiffMaterial = sMaterial, sWebDblMaterial = sMaterial;
                bool bGetPlateMaterial = false, bGetTraStiffMaterial = false, bGetWebDblMaterial = false;
                int nInputWebDoubler = (int)Utils.getJointParameter(m_joint, "WebDoubler", 0);
                int nInputStiffenerSloped = (int)Utils.getJointParameter(m_joint, "StiffenerSloped", 0);
                int nInputStiffenerTop = (int)Utils.getJointParameter(m_joint, "StiffenerTop", 0);
                int nInputStiffenerBottom = (int)Utils.getJointParameter(m_joint, "StiffenerBottom", 0);

                if (nInputWebDoubler == 0)
                {
                    bGetWebDblMaterial = true;
                }

                // A missing web doubler, or missing top and bottom stiffeners, counts as already
                // found, so the search does not wait for a part that may not exist. That material
                // stays at the default.
                if (nInputStiffenerTop == 0 && nInputStiffenerBottom == 0)
                {
                    bGetTraStiffMaterial = true;
                }

                // Created parts are scanned by role name. The first Endplate, Stiffener#1 and
                // WebDoubler#1 each supply one material, and the scan stops once all three flags
                // are set.
                for (int i = 0; i < (int)((IAstObjectsArr)((IStressModuleJoint)m_joint).CreatedObjects).Count; i++)
                {
                    string sMemberRole = ((IRole)((IAstObjectsArr)((IStressModuleJoint)m_joint).CreatedObjects)[i].RoleObject).Name.ToString();

                    if (!bGetPlateMaterial && sMemberRole == "Endplate")
                    {
                        sPlateMaterial = ((IEqualPartObject)((IAstObjectsArr)((IStressModuleJoint)m_joint).CreatedObjects)[i]).Material.ToString();
                        bGetPlateMaterial = true;
                    }

                    if (!bGetTraStiffMaterial && sMemberRole == "Stiffener#1")
                    {
                        sTraStiffMaterial = ((IEqualPartObject)((IAstObjectsArr)((IStressModuleJoint)m_joint).CreatedObjects)[i]).Material.ToString();
                        bGetTraStiffMaterial = true;
                    }

                    if (!bGetWebDblMaterial && sMemberRole == "WebDoubler#1")
                    {
                        sWebDblMaterial = ((IEqualPartObject)((IAstObjectsArr)((IStressModuleJoint)m_joint).CreatedObjects)[i]).Material.ToString();
                        bGetWebDblMaterial = true;
                    }

                    if (bGetPlateMaterial && bGetWebDblMaterial && bGetTraStiffMaterial)
                    {
                        break;
                    }
                }

                // A material whose part was never found keeps the default.
                m_PlateMaterial = new Material(sPlateMaterial);
                m_TraStiffMaterial = new Material(sTraStiffMaterial);
                m_WebDblMaterial = new Material(sWebDblMaterial);
            }
            else
            {
                // In design mode, plate, stiffener and web doubler all use the default material.
                string sMaterial = ASDefaultsProvider.Instance.GetDefaultString(300, "Material");
                m_PlateMaterial = new Material(sMaterial);
                m_TraStiffMaterial = new Material(sMaterial);
                m_WebDblMaterial = new Material(sMaterial);
            }

            getPlateDimensions4Presize();
            // Weld thickness is fixed at 4 and the hole tolerance comes from defaults group 401.
            // The plate thickness uses the same joint parameter lookup as the secondary profile
            // point above.
            m_dfDefaultWeldThickness = 4;
            m_dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            m_dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
        }

        #endregion
    }
}
