/*
 * Sets up and measures a joint in which three braces (input objects 1 to 3) meet a main member
 * (input object 0). The joint carries gusset plates and fillers on the braces.
 * GetParametersDiagonal takes one brace. It finds where the brace's profile reaches a plane offset
 * from the column face. It then measures across the profile and returns the points, planes and
 * vectors that bound a filler on that brace. setDefaultValues merges configuration defaults with
 * values stored on the joint, computes design efforts for each brace, and builds m_ProfilesData
 * for all four members. The fallback path of GetParametersDiagonal reads
 * m_ProfilesData[nDiagIndex], so setDefaultValues must have filled that array first.
 */
using System;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using JointDesignUtils;
using CheckState = JointDesignUtils.CheckState;
using System.Windows.Forms;
using static JointDesignUtils.Utils;
using Autodesk.AdvanceSteel.Geometry;
using AstSTEELAUTOMATIONLib;
using STEELAUTOMATIONLib = AstSTEELAUTOMATIONLib;


namespace NAJointDesign
{
    public partial class TripleGussetDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        /// <summary>
        ///  Get Data of the Diagonals/inclined braces for the triple shear joint filler
        /// </summary>
        /// <param name="fillerData"> Structure with data structure </param>
        /// <param name="BoltPattern"> Bolt pattern on the diagonal </param>
        /// <param name="nDiagIndex"> Index of the diagonal 1 or 3 </param>
        /// <param name="ptStartShortening"> Starting point to do shortening </param>
        /// <param name="vZLowerPlane"> Filler Z Axis </param>
        /// <param name="columnFacePl"> Plane of the Column </param>
        /// <param name="ptLow"> WCS Point that states the maximum length of the filler on this side </param>
        private void GetParametersDiagonal(ref JointFillerData fillerData, RectangularBoltPattern BoltPattern, int nDiagIndex, out STEELAUTOMATIONLib.IPoint3d ptUpperPlane, out STEELAUTOMATIONLib.IPlane columnFacePl, out STEELAUTOMATIONLib.IPoint3d ptStartShortening,out STEELAUTOMATIONLib.IVector3d vZLowerPlane, out STEELAUTOMATIONLib.IPoint3d ptWidth, out STEELAUTOMATIONLib.IPoint3d ptLow)
        {
            // ptLow stays a freshly constructed point unless nShape is non-zero. Every out
            // parameter is given an object before the first early return, so callers always
            // receive non-null objects.
            ptLow = new DSCGEOMCOMLib.Point3dClass();
            STEELAUTOMATIONLib.IBeam objBeam1 = (STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0];
            STEELAUTOMATIONLib.IBeam objBeam2 = (STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[nDiagIndex];
            ptStartShortening = objBeam2.PhysicalCSMid.Origin;
            // The brace's length axis serves as the normal of the upper plane and as the
            // projection direction for the profile points.
            STEELAUTOMATIONLib.IVector3d vPlaneNormal = objBeam2.PhysicalCSMid.XAxis;
            columnFacePl = new DSCGEOMCOMLib.planeClass(); 
            STEELAUTOMATIONLib.ICS3d columnOuterCS = null;
            STEELAUTOMATIONLib.eBeamEnd beamEnd = default;
            // Asks the brace for the outer coordinate system of its cut against the main member,
            // and for which brace end is connected.
            objBeam2.getCutOuterCS(true, objBeam1, -1, ref columnOuterCS, ref beamEnd);
            STEELAUTOMATIONLib.IVector3d vZColumn = columnOuterCS.ZAxis;
            STEELAUTOMATIONLib.IPoint3d columnOuterCSOrigin = columnOuterCS.Origin;
            // When the cut is at the end, the axis is flipped. The normal then points the same way
            // relative to the connected end whichever end is cut.
            if (beamEnd == STEELAUTOMATIONLib.eBeamEnd.kEnd)
                vPlaneNormal.Multiply(-1);
            bool isRadRot;
            // The rotation test decides which brace axis the measuring line at the line-133 step
            // follows: Z when not rotated, Y when rotated.
            Utils.isMainBeamRotated(objBeam2, objBeam1, out isRadRot);
            STEELAUTOMATIONLib.IVector3d vZAxisBeam;
        
            if (isRadRot == false)
            {
                vZAxisBeam = objBeam2.PhysicalCSMid.ZAxis;
            }
            else
            {
                vZAxisBeam = objBeam2.PhysicalCSMid.YAxis;
            }
            STEELAUTOMATIONLib.IPoint3d ptCFace = columnOuterCS.Origin;
            STEELAUTOMATIONLib.IPlane columnFacePlPlusOffset = new DSCGEOMCOMLib.planeClass();
            
            vZColumn.Normalize();
            // Shifts the face point against column Z by the distance for this brace. Index 1 uses
            // dDist2Diag1, index 2 uses dDist2Diag2, and any other index uses dDist2Diag3. For
            // example, dDist2Diag1 = 10 moves the point 10 units opposite the column Z axis.
            if (1 == nDiagIndex)
            {
                vZColumn.Multiply(-fillerData.dDist2Diag1);
            }
            else if (2 == nDiagIndex)
            {
                vZColumn.Multiply(-fillerData.dDist2Diag2);
            }
            else
            {
                vZColumn.Multiply(-fillerData.dDist2Diag3);
            }
            ptCFace.Add(vZColumn);
            // Reversing and normalizing turns vZColumn into a unit vector. It points along column
            // Z when the distance is positive and opposite when the distance is negative. It is
            // reused as a normal at the line-84 and line-232 steps.
            vZColumn.Multiply(-1.0);
            vZColumn.Normalize();
            // A temporary plane through the main member's mid origin, normal to the brace axis.
            // The four profile reference points are first brought onto this common section.
            columnFacePlPlusOffset.CreateFromPointAndNormal(objBeam1.PhysicalCSMid.Origin, vPlaneNormal);
            STEELAUTOMATIONLib.IVector3d vTmp;
            STEELAUTOMATIONLib.IPoint3d ptFlangeMin, ptFlangeMax, ptWebMin, ptWebMax;
            objBeam2.getRefAxisWCS(STEELAUTOMATIONLib.eProfRefAxis.kTopFlangeMin, out ptFlangeMin, out vTmp);
            objBeam2.getRefAxisWCS(STEELAUTOMATIONLib.eProfRefAxis.kTopFlangeMax, out ptFlangeMax, out vTmp);
            objBeam2.getRefAxisWCS(STEELAUTOMATIONLib.eProfRefAxis.kWebMin, out ptWebMin, out vTmp);
            objBeam2.getRefAxisWCS(STEELAUTOMATIONLib.eProfRefAxis.kWebMax, out ptWebMax, out vTmp);
            ptFlangeMin.orthoProject(columnFacePlPlusOffset);
            ptFlangeMax.orthoProject(columnFacePlPlusOffset);
            ptWebMin.orthoProject(columnFacePlPlusOffset);
            ptWebMax.orthoProject(columnFacePlPlusOffset);
            // The same plane object is then redefined as the offset face plane, so the orthogonal
            // projections above must come before this line.
            columnFacePlPlusOffset.CreateFromPointAndNormal(ptCFace, vZColumn);
            STEELAUTOMATIONLib.IPoint3d ptFlangeMinProj = new DSCGEOMCOMLib.Point3dClass();
            STEELAUTOMATIONLib.IPoint3d ptFlangeMaxProj = new DSCGEOMCOMLib.Point3dClass();
            STEELAUTOMATIONLib.IPoint3d ptWebMinProj = new DSCGEOMCOMLib.Point3dClass();
            STEELAUTOMATIONLib.IPoint3d ptWebMaxProj = new DSCGEOMCOMLib.Point3dClass();
            // Copies are projected along the brace axis onto the offset face plane. The originals
            // are kept, so each distance measures how far that edge travels to reach the plane.
            ptFlangeMinProj.setFrom(ptFlangeMin);
            ptFlangeMinProj.Project(columnFacePlPlusOffset, vPlaneNormal);
            ptFlangeMaxProj.setFrom(ptFlangeMax);
            ptFlangeMaxProj.Project(columnFacePlPlusOffset, vPlaneNormal);
            ptWebMinProj.setFrom(ptWebMin);
            ptWebMinProj.Project(columnFacePlPlusOffset, vPlaneNormal);
            ptWebMaxProj.setFrom(ptWebMax);
            ptWebMaxProj.Project(columnFacePlPlusOffset, vPlaneNormal);

            // Starting from Double.MinValue guarantees that the first distance is taken. On a tie,
            // the earlier point is kept. For example, distances 120, 150, 90 and 140 select the
            // top-flange-max projection as ptCFace.
            double dMaxProj = Double.MinValue;

            double dProj;
            dProj = ptFlangeMin.DistanceTo(ptFlangeMinProj);
            if (dMaxProj < dProj)
            {
                dMaxProj = dProj;
                ptCFace = ptFlangeMinProj;
            }
            dProj = ptFlangeMax.DistanceTo(ptFlangeMaxProj);
            if (dMaxProj < dProj)
            {
                dMaxProj = dProj;
                ptCFace = ptFlangeMaxProj;
            }
            dProj = ptWebMin.DistanceTo(ptWebMinProj);
            if (dMaxProj < dProj)
            {
                dMaxProj = dProj;
                ptCFace = ptWebMinProj;
            }
            dProj = ptWebMax.DistanceTo(ptWebMaxProj);
            if (dMaxProj < dProj)
            {
                dMaxProj = dProj;
                ptCFace = ptWebMaxProj;
            }
            
            ptWidth =  new DSCGEOMCOMLib.Point3dClass();
            STEELAUTOMATIONLib.IPoint3d dummyPoint = new DSCGEOMCOMLib.Point3dClass();
            ptUpperPlane= new DSCGEOMCOMLib.Point3dClass();
            // ptUpperPlane starts at the chosen face point. Later it is pushed along the brace by
            // the overlap and optionally by the projection length.
            ptUpperPlane.setFrom(ptCFace);
            STEELAUTOMATIONLib.IPlane ptUpperPl = new DSCGEOMCOMLib.planeClass();
            // The plane through the chosen point, normal to the brace, onto which the shortening
            // start point is projected.
            ptUpperPl.CreateFromPointAndNormal(ptCFace, vPlaneNormal);
            STEELAUTOMATIONLib.ILine3d line = new DSCGEOMCOMLib.Line3dClass();
            // This line through the chosen point runs across the profile. Its hits on the brace
            // body give the far side of the profile.
            line.CreateFromVectorAndPoint(ptCFace, vZAxisBeam);
            vZLowerPlane= new DSCGEOMCOMLib.Vector3dClass();
            STEELAUTOMATIONLib.IVector3d vZCfacePtUpperPlaneTmp;
            double dOverlap;
            try
            {
                // Intersects the line with the brace's preview body. Only the first and last hits
                // are compared, and the one farther from ptCFace is kept. For example, with hits
                // at 5 and 200 units, the last one is used. When there are no hits, the method
                // returns with the outputs as set so far.
                STEELAUTOMATIONLib.IPoint3dArray ptArr = objBeam2.getAstModeler(STEELAUTOMATIONLib.eBodyContext.kBodyContextPrw).intersectWithLine(line);
                if (ptArr.Count > 0)
                {
                    double dDist1 = ptArr[0].DistanceTo(ptCFace);
                    double dDist2 = ptArr[ptArr.Count - 1].DistanceTo(ptCFace);
                    if (dDist1 > dDist2)
                    {
                        dummyPoint.setFrom(ptArr[0]);
                    }
                    else
                    {
                        dummyPoint.setFrom(ptArr[ptArr.Count - 1]);
                    }
                }
                else
                    return;


            }
            catch (System.Exception)
            {
                // This fallback runs only if the body intersection throws. It builds the profile
                // outline and moves it into the brace's axis system. It then places the outline at
                // the start CS when the cut end is the end, and at the end CS otherwise.
                STEELAUTOMATIONLib.IAugPolygon3d Polygon = objBeam2.getProfType().getOuterAugPolygon(true, 0.0001, false, false);
                Polygon.TransformBy(objBeam2.getMatSysAsXY2Sys());

                if (beamEnd == STEELAUTOMATIONLib.eBeamEnd.kEnd)
                {
                    Polygon.TransformBy(objBeam2.PhysicalCSStart.Matrix3d);

                }
                else
                {
                    Polygon.TransformBy(objBeam2.PhysicalCSEnd.Matrix3d);
                }
                STEELAUTOMATIONLib.IPlane planeTmp = new DSCGEOMCOMLib.planeClass();
                planeTmp.CreateFromPointAndNormal(ptCFace, objBeam2.PhysicalCSMid.XAxis);
                // The outline is flattened onto the plane through ptCFace normal to the brace, so
                // the line and the polygon are coplanar when they are intersected.
                Polygon.orthoProject(planeTmp);
                STEELAUTOMATIONLib.IPoint3dArray pointArr = Polygon.IntersectWithCurve((STEELAUTOMATIONLib.ICurve3d)line);

                if (pointArr.Count > 0)
                {
                    double dLen1 = pointArr[0].DistanceTo(ptCFace);
                    double dLen2 = pointArr[pointArr.Count - 1].DistanceTo(ptCFace);
                    if (dLen1 > dLen2)
                    {

                        dummyPoint.setFrom(pointArr[0]);
                    }
                    else
                    {

                        dummyPoint.setFrom(pointArr[pointArr.Count - 1]);
                    }
                }
                else
                    return;
                        
                STEELAUTOMATIONLib.IVector3d ptDiff;
 
                // Only the direction to the far hit is kept. Its length is replaced by a profile
                // dimension from m_ProfilesData.
                ptDiff=dummyPoint.Subtract(ptCFace);
                STEELAUTOMATIONLib.IVector3d vZAxisWeb = objBeam2.PhysicalCSMid.YAxis;
                STEELAUTOMATIONLib.IVector3d vYAxisWeb= objBeam2.PhysicalCSMid.ZAxis; 

                STEELAUTOMATIONLib.IVector3d vZAxisMainWeb = objBeam1.PhysicalCSMid.YAxis;
                STEELAUTOMATIONLib.IVector3d vYAxisMainWeb = objBeam1.PhysicalCSMid.ZAxis;
                bool isParallelID2 = vZAxisWeb.IsParallelWith(vZAxisMainWeb);
                bool isParallelOD2 = vZAxisWeb.IsParallelWith(vYAxisMainWeb);
                double dWidth;

                // If the brace's Y axis is parallel to the main member's Y or Z axis, the width W
                // is used; otherwise the height H is used. For example, W = 200 places dummyPoint
                // 200 units from ptCFace along that direction.
                if (isParallelID2 || isParallelOD2)
                {
                    dWidth = m_ProfilesData[nDiagIndex].W;
                }

                else
                {
                    dWidth = m_ProfilesData[nDiagIndex].H;
                }
                dummyPoint.setFrom(ptCFace);
                ptDiff.Normalize();
                ptDiff.Multiply(dWidth);
                dummyPoint.Add(ptDiff);

            }
            // With nShape 0, ptWidth is the face point and ptLow is left untouched. Any other
            // shape uses the far side of the profile for both.
            if (fillerData.nShape == 0)
            {
                ptWidth.setFrom(ptCFace);
            }
            else
            {
                ptWidth.setFrom(dummyPoint);
                ptLow.setFrom(dummyPoint);
            }
            ptStartShortening.orthoProject(ptUpperPl);
            // The column face plane passes through the unshifted outer-CS origin, unlike the
            // offset plane used above.
            columnFacePl.CreateFromPointAndNormal(columnOuterCSOrigin, vZColumn);

            // vZLowerPlane is not normalized. Its length equals the measured extent across the
            // profile.
            vZLowerPlane = dummyPoint.Subtract(ptCFace);

            vZCfacePtUpperPlaneTmp = ptCFace.Subtract(dummyPoint);

            // With bolts in both directions, the overlap is the sum of the intermediate row
            // distances. For example, rows {75, 75} give 150, and an empty array gives 0. With no
            // bolts, the first weld length is used instead.
            if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
            {
                dOverlap = 0;
                for (int i = 0; i < BoltPattern.IntermedDistRows.Length; ++i)
                     dOverlap = dOverlap + BoltPattern.IntermedDistRows[i];
            }
            else
                dOverlap = fillerData.dWeldLength1;

            vPlaneNormal.Normalize();
            vPlaneNormal.Multiply(dOverlap);
            ptUpperPlane.Add(vPlaneNormal);


            // Index 1 uses dProjection1 and index 3 uses dProjection4. Any other index keeps the
            // initial 1.0.
            double dProjection = 1.0;
            if (1 == nDiagIndex) {
                dProjection = fillerData.dProjection1;
            } else if (3 == nDiagIndex) {
                dProjection = fillerData.dProjection4;
            }

          
            // A projection within 1e-6 of zero is skipped. Otherwise ptUpperPlane moves by that
            // length in the direction from the far profile point toward ptCFace. For example,
            // dProjection1 = 25 moves it 25 units.
            if(System.Math.Abs(dProjection) > 1e-6)
            {
                 dummyPoint.setFrom(ptUpperPlane);
                vZCfacePtUpperPlaneTmp.Normalize();
                vZCfacePtUpperPlaneTmp.Multiply(dProjection);
                dummyPoint.Add(vZCfacePtUpperPlaneTmp);
                ptUpperPlane.setFrom(dummyPoint);
            }
            
        }
        /// <summary>
        /// Set input data from joint and classification data from DB
        /// </summary>
        /// <param name="bUsedForChecking">Flag if class is instantiated to be used for Design (false) or for checking (true)</param>
        /// <param name="bShowLoadCaseName">Flag if the load case name of the case with the MAX efforts shall be shown in the settings dialog</param>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sWeldElectrode;
            int nSteelStandard,nMomentType, nMomentCase;
            // Configuration set 1 supplies the starting values for the electrode, standard,
            // uniform load, moment settings and bolt check method.
            AstorJointsCalculation.Instance.getConfigurationData(1, out sWeldElectrode,out nSteelStandard, out m_nDefaultUniformLoad, out nMomentType, out nMomentCase, out m_nBoltCheckMethod);

            // Each setting is read from the joint's module-specific data under its key. The
            // configuration value is passed as the fallback, so values stored on the joint take
            // precedence.
            nSteelStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nSteelStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nMomentType);
            sWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sWeldElectrode);
            int nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentCase = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentCase);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions =(AstDocReport.eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));
            // Each stored integer selects between two options. Zero picks the first option and any
            // other value picks the second. For example, a standard of 2 maps to LRFD.
            if (0 == nBoltThreadCondition)
            {
                m_BoltThreadCondition = eBoltThreadCondition.eBTC_IncludedInThreadsShearPlane;

            }
            else
            {
                m_BoltThreadCondition = eBoltThreadCondition.eBTC_ExcludedFromThreadsShearPlane;
            }
            if (nConclusionReportFormat == 0)
            {
                m_ConclusionReportFormat = eTextReportFormat.eTRF_PlainText;
            }
            else
            {
                m_ConclusionReportFormat = eTextReportFormat.eTRF_RTF;
            }
            if (nSteelStandard == 0)
            {
                m_NAStandard = NAStandard.eNAStandardASD;
            }
            else
            {
                m_NAStandard = NAStandard.eNAStandardLRFD;
            }
            if (0 == nReportFormat)
            {
                m_DetailedReportFormat = eDetailedReportFormat.eDRF_PDF;
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.eDRF_RTF;
            }

            // The design system is reset to undefined before the lookup, so it stays undefined if
            // nothing is found.
            m_DesignSystem = DesignSystem.kDS_Undefined;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            m_dfFEXX = Utils.getFEXXValue(sWeldElectrode);

            // Automatic values default to 1 unless the joint uses detailed torsors. A value stored
            // under the key still overrides this.
            int nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;
            nAutomaticValues =(int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nAutomaticValues);
            double dfMRb, dfTmp, dfMRc;
            // Computes uniform-load capacities for brace 1 against the main member. The shared
            // m_dfTR and m_dfVR outputs are overwritten by each of the three calls, so afterwards
            // they hold brace 3's values.
            Utils.getBeamUniformLoadEffort((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                           m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out dfMRb, out dfTmp, out dfMRc);

            //SimpleMax
            if (1 == nAutomaticValues)
            {
                // In automatic mode, each array has a single entry and the axial effort is the
                // connection capacity dfMRc. The shear and case-name entries keep their default
                // values.
                bShowLoadCaseName = false;
                m_dfP1 = new double[1];
                m_dfV1 = new double[1];
                m_sCaseName1 = new string[1];
                m_dfP1[0] = dfMRc;
            }
            else
            {
                // Otherwise the efforts come from the joint's load cases for brace 1. Case names
                // are hidden when the only case's name starts with "SimpleMax".
                bShowLoadCaseName = true;
                double[] dfM;
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this),
                    m_joint.UseDetailedTorsors, out dfM, out m_dfP1, out m_dfV1, out m_sCaseName1, 1);
                if (1 == m_sCaseName1.Length && m_sCaseName1[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
            }
            // The same decision is repeated for brace 2 under its own key. bShowLoadCaseName is
            // reassigned in each block, so its final value reflects brace 3 only.
            nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;

            nAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues2", nAutomaticValues);
            Utils.getBeamUniformLoadEffort((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[2],
                m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out dfMRb, out dfTmp, out dfMRc);

            //SimpleMax
            if (1 == nAutomaticValues)
            {
                bShowLoadCaseName = false;
                m_dfP2 = new double[1];
                m_dfV2 = new double[1];
                m_sCaseName2 = new string[1];
                m_dfP2[0] = dfMRc;
            }
            else
            {
                bShowLoadCaseName = true;
                double[] dfM;
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this),
                    m_joint.UseDetailedTorsors, out dfM, out m_dfP2, out m_dfV2, out m_sCaseName2, 2);
                if (1 == m_sCaseName2.Length && m_sCaseName2[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
            }

            nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;

            nAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues3", nAutomaticValues);
            Utils.getBeamUniformLoadEffort((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[3],
                m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out dfMRb, out dfTmp, out dfMRc);

            //SimpleMax
            if (1 == nAutomaticValues)
            {
                bShowLoadCaseName = false;
                m_dfP3 = new double[1];
                m_dfV3 = new double[1];
                
                m_sCaseName3 = new string[1];
                m_dfP3[0] = dfMRc;
            }
            else
            {
                bShowLoadCaseName = true;
                double[] dfM;
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this),
                    m_joint.UseDetailedTorsors, out dfM, out m_dfP3, out m_dfV3, out m_sCaseName3, 3);
                if (1 == m_sCaseName3.Length &&  m_sCaseName3[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
            }
            STEELAUTOMATIONLib.IPoint3d ptIntersection;
            // The common intersection point of the inputs anchors the main member's profile data.
            JointDesignUtils.Utils.getIntersectionPoint(m_joint.InputObjects, out ptIntersection);
            
            m_ProfilesData = new ProfileData[4];

            
            // The main member is described at the intersection point. Each brace is described at
            // the origin of its cut outer CS against the main member, matching the CS used in
            // GetParametersDiagonal.
            for (int nIndex = 0; nIndex < 4; nIndex++)
            {
                if (0 == nIndex)
                {
                    m_ProfilesData[nIndex] = new ProfileData((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[nIndex],
                    ptIntersection);
                }
                else
                {
                    STEELAUTOMATIONLib.ICS3d outerCS = null;
                    STEELAUTOMATIONLib.eBeamEnd beamEnd = default;

                    ((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[nIndex]).getCutOuterCS(true, ((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0]), -1, ref outerCS, ref beamEnd);
                    m_ProfilesData[nIndex] = new ProfileData((STEELAUTOMATIONLib.IBeam)m_joint.InputObjects[nIndex], outerCS.Origin);
                    
                }
            }


            // The plate material defaults to the configured value. When checking, it is replaced
            // by the material of the first created object whose role name starts with "Gusset".
            m_PlateMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            if (bUsedForChecking == true)
            {
                for (int nIndex = 0; nIndex < m_joint.CreatedObjects.Count; nIndex++)
                {
                    if (m_joint.CreatedObjects[nIndex].RoleObject.Name.ToString().StartsWith("Gusset"))
                    {
                        m_PlateMaterial = new Material(((STEELAUTOMATIONLib.IEqualPartObject)m_joint.CreatedObjects[nIndex]).Material.ToString());
                        break;
                    }
                }
            }
 
        }
    }
}
