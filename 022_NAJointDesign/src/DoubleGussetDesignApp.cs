/*
 * Lays out bolt patterns where the gusset meets the main member and runs the related strength
 * checks for a double gusset joint. The two pattern builders fill a RectangularBoltPattern's row
 * and column gap arrays and hole sizes. checkPlateOnColumn, checkWeldOnColumn and
 * computeBoltData4ColumnFlange_BeamSituation then read that geometry, together with the load
 * arrays m_dfH, m_dfV and m_dfM indexed by load case. Shared state includes m_joint's input beams
 * (index 0 is the main member), m_ProfilesData[0], m_dGussetLengthAtColumn and m_PlateMaterial. A
 * geometry helper chain measures gauge-line distances on diagonal angle profiles, and another
 * method loads preset parameters.
 */
using System;
using AstSTEELAUTOMATIONLib;
using DSCGEOMCOMLib;
using JointDesignUtils;
using CheckState = JointDesignUtils.CheckState;
using System.Windows.Forms;


namespace NAJointDesign
{
    #region JointDesignApp class

    public partial class DoubleGussetDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        #region JointDesign Members

        /// <summary>
        /// Builds the column-side bolt pattern from two groups of rows along the gusset. Column
        /// gaps are mirrored about the main member's centerline when bolts are created on both
        /// sides.
        /// </summary>
        void getBoltPatternOnColumn(JointFillerData fillerData, out RectangularBoltPattern BoltPattern)
        {
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, 0, 0, 16, 2);

            // Each group contributes its own rows, so a 3 + 2 layout gives 5 rows.
            int nNumberOfRows = fillerData.nBoltsInGroup1Along + fillerData.nBoltsInGroup2Along;

            int nNumberOfCols;

            // With bolts on both sides the count doubles. When trusquinage is zero, the innermost
            // column of each side lies on the centerline and is shared, so 2 across per side gives
            // 3 columns instead of 4.
            if (fillerData.nCreateBoltsInside == 1)
                nNumberOfCols = 2 * fillerData.nNoBoltsAcross - (fillerData.dTrusquinage == 0 ? 1 : 0);
            else
                nNumberOfCols = fillerData.nNoBoltsAcross;

            // IntermedDistRows is filled below with rows + 1 gaps: a leading gap, the spacings,
            // and a closing gap.
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nNumberOfRows, nNumberOfCols, fillerData.dBGDiameter, 2);

            double dOffsetTowards2ndGr;
            // Position mode 0 places the middle of the gap between groups at
            // dDistanceBoltsFromCenter from the gusset start. Example: 200 - 100/2 - (3 - 1) * 75
            // = 0. Otherwise a fixed leading distance is used.
            if (fillerData.nBoltsPositionAlong == 0)
                dOffsetTowards2ndGr = dDistanceBoltsFromCenter - fillerData.dDistBtwGroups / 2 - (fillerData.nBoltsInGroup1Along - 1) * fillerData.dDist4Gr1;
            else
                dOffsetTowards2ndGr = fillerData.dDistGussetBoltAlong;

            // A negative leading gap is clamped to zero, so group 1 then starts at the gusset
            // edge.
            if (dOffsetTowards2ndGr < 0)
                dOffsetTowards2ndGr = 0;

            // The closing gap is what is left of the gusset length after all other gaps. Example:
            // 600 - 0 - 100 - 2*75 - 2*75 = 200. It is clamped at zero when the bolts are longer
            // than the gusset.
            double dRemainingLength = m_dGussetLengthAtColumn - dOffsetTowards2ndGr - fillerData.dDistBtwGroups - (fillerData.nBoltsInGroup1Along - 1) * fillerData.dDist4Gr1 - (fillerData.nBoltsInGroup2Along - 1) * fillerData.dDist4Gr2;
            if (dRemainingLength < 0)
                dRemainingLength = 0;

            //Distribute bolt rows
            BoltPattern.IntermedDistRows[0] = dOffsetTowards2ndGr;
            // Gaps 1 to n1-1 are the spacings inside group 1.
            for (int ii = 1; ii < fillerData.nBoltsInGroup1Along; ii++)
            {
                BoltPattern.IntermedDistRows[ii] = fillerData.dDist4Gr1;
            }
            // Index n1 is the gap between the last row of group 1 and the first row of group 2.
            BoltPattern.IntermedDistRows[fillerData.nBoltsInGroup1Along] = fillerData.dDistBtwGroups;
            // Indices n1+1 to n1+n2-1 are the spacings inside group 2.
            for (int ii = fillerData.nBoltsInGroup1Along + 1; ii < fillerData.nBoltsInGroup1Along + fillerData.nBoltsInGroup2Along; ii++)
            {
                BoltPattern.IntermedDistRows[ii] = fillerData.dDist4Gr2;
            }
            // The last gap closes the pattern, so the row gaps add up to the gusset length when
            // neither clamp fired.
            BoltPattern.IntermedDistRows[fillerData.nBoltsInGroup1Along + fillerData.nBoltsInGroup2Along] = dRemainingLength;

            bool isRotated = false;
            // Orientation decides whether the main profile's depth H or width W spans the bolt
            // columns.
            JointDesignUtils.Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out isRotated, true);

            //Distribute bolts per column
            double dBeamWebDepthOrWidth;
            if (isRotated == false)
                dBeamWebDepthOrWidth = m_ProfilesData[0].H;
            else
                dBeamWebDepthOrWidth = m_ProfilesData[0].W;

            // dHorizDist is the edge gap that puts the innermost column trusquinage away from the
            // centerline. Example: H = 300, trusquinage 30, 2 across at 60 gives 150 - 30 - 60 =
            // 60.
            double dHorizDist = dBeamWebDepthOrWidth / 2 - fillerData.dTrusquinage - (fillerData.nNoBoltsAcross - 1) * fillerData.dDistBtwBoltsAcross;
            double dMiddleDistancePerColumn;

            // With bolts on both sides, the gap across the centerline covers trusquinage on each
            // side; with one side it only reaches the centerline.
            if (fillerData.nCreateBoltsInside == 1)
                dMiddleDistancePerColumn = 2 * fillerData.dTrusquinage;
            else
                dMiddleDistancePerColumn = fillerData.dTrusquinage;


            // Gap 0 runs from the profile edge to the first column.
            BoltPattern.IntermedDistCols[0] = dHorizDist;

            for (int ii = 1; ii < fillerData.nNoBoltsAcross; ii++)
                BoltPattern.IntermedDistCols[ii] = fillerData.dDistBtwBoltsAcross;

            int nFirstRowRightSide;
            int nLastRowRightSide;
            // With non-zero trusquinage, gap index nNoBoltsAcross is the middle gap. With zero
            // trusquinage there is no middle gap, so the right side starts one index earlier on
            // the shared centre column.
            if (fillerData.dTrusquinage != 0)
            {
                nFirstRowRightSide = fillerData.nNoBoltsAcross;
                nLastRowRightSide = 2 * nFirstRowRightSide;
                BoltPattern.IntermedDistCols[fillerData.nNoBoltsAcross] = dMiddleDistancePerColumn;
            }
            else
            {
                nFirstRowRightSide = fillerData.nNoBoltsAcross - 1;
                nLastRowRightSide = 2 * fillerData.nNoBoltsAcross - 1;
            }

            if (fillerData.nCreateBoltsInside == 1)
            {
                // The right side repeats the left spacings and ends with the same edge gap.
                // Example (300 depth): 60, 60, 60, 60, 60 sums to 300. With zero trusquinage: 90,
                // 60, 60, 90.
                for (int ii = nFirstRowRightSide + 1; ii < nLastRowRightSide; ii++)
                    BoltPattern.IntermedDistCols[ii] = fillerData.dDistBtwBoltsAcross;

                BoltPattern.IntermedDistCols[nLastRowRightSide] = dHorizDist;
            }

            //Hole definition
            double dholeTolerance = JointDesignUtils.ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            // Both holed parts get round holes of bolt diameter plus the default hole tolerance,
            // with no offset.
            for (int ii = 0; ii < 2; ii++)
            {
                BoltPattern.Hole.HorizLength[ii] = fillerData.dBGDiameter + dholeTolerance;
                BoltPattern.Hole.VertLength[ii] = fillerData.dBGDiameter + dholeTolerance;
                BoltPattern.Hole.HorizOffset[ii] = 0;
                BoltPattern.Hole.VertOffset[ii] = 0;
            }

        }

        /// <summary>
        /// Builds a two-column bolt pattern for a plate connection at the main member. It returns
        /// side offsets and can add one bolt row. Because fillerData is passed by ref, the row
        /// increase also reaches the caller.
        /// </summary>
        void getBoltPatternOnColumn_PlateConnection(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows, out double dLeftOffset, out double dRightOffset)
        {
            //Check web or flange width parameter will be set based on web or flange connection
            dLeftOffset = dRightOffset = 0.0;

            // The extra row is written back to the joint's NumberOfBolts parameter, so later reads
            // of the joint see the larger count.
            if (bIncreaseNumberOfRows)
            {
                fillerData.nNumberOfBolts += 1;
                m_joint.SetJointParam(fillerData.nNumberOfBolts, "NumberOfBolts");
            }

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nNumberOfBolts, 2, fillerData.dBoltsDiameter, 2);

            // Height mode 0 uses the gusset length at the column, mode 1 an explicit height, and
            // mode 2 the gusset length plus two offsets. Any other mode derives the height from
            // edge distances and bolt spacing.
            double dTotalheight = 0.0;
            //Height

            if (fillerData.nHeightLayoutPg9 == 0)
            {
                dTotalheight = m_dGussetLengthAtColumn;
            }
            else if (fillerData.nHeightLayoutPg9 == 1)
            {
                dTotalheight = fillerData.dHeightPg9;
            }
            else if (fillerData.nHeightLayoutPg9 == 2)
            {
                dTotalheight = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
            }
            else
            {
                dTotalheight = fillerData.dEdgeDistance3 + fillerData.dEdgeDistance4 + (fillerData.nNumberOfBolts - 1) * fillerData.dIntermediateDistance;
            }

            double dRemainingLength = 0.0;

            // Outside mode 3, the bolt group is centred in the height and then shifted by
            // dOffset2. Example: height 400, 4 bolts at 80 gives (400 - 240) / 2 = 80, minus
            // offset 10 gives 70.
            if (fillerData.nHeightLayoutPg9 != 3)
            {

                double dEdgeDistance3 = (dTotalheight - (fillerData.nNumberOfBolts - 1) * fillerData.dIntermediateDistance) / 2.0;

                dRemainingLength += dEdgeDistance3 - fillerData.dOffset2;
                BoltPattern.IntermedDistRows[0] = dEdgeDistance3 - fillerData.dOffset2;
            }
            else
            {
                dRemainingLength += fillerData.dEdgeDistance3;
                BoltPattern.IntermedDistRows[0] = fillerData.dEdgeDistance3;
            }

            for (int ii = 1; ii < fillerData.nNumberOfBolts; ii++)
            {
                dRemainingLength += fillerData.dIntermediateDistance;
                BoltPattern.IntermedDistRows[ii] = fillerData.dIntermediateDistance;
            }

            // The closing gap is the height minus all earlier gaps, so the row gaps always add up
            // to dTotalheight. In the example: 400 - 310 = 90.
            BoltPattern.IntermedDistRows[fillerData.nNumberOfBolts] = dTotalheight - dRemainingLength;

            //Bolt cols Width

            //Depedent on the copy parameter which is used to identify a Single or Double Gusset Plate connection, the width of the main beam if an end plate or a check on the web/flange width has to be done.
            bool isRotated = false;
            double dBeamWebDepthOrWidth = 0.0;
            JointDesignUtils.Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out isRotated, true);
            // The W/H choice here is the reverse of the one in getBoltPatternOnColumn.
            if (isRotated == false)
                dBeamWebDepthOrWidth = m_ProfilesData[0].W;
            else
                dBeamWebDepthOrWidth = m_ProfilesData[0].H;

            //If bolts on gauge line => compute
            //Width into which bolts are distributed
            double dPlateWidth = 0.0;
            double dGaugeLinesDist = 0.0;
            // The distance between the two bolt columns comes either from the main profile's gauge
            // lines or from the entered gauge.
            if (fillerData.nBoltsOnGaugeLine == 1)
                JointDesignUtils.Utils.GetGaugeLinesDist((IBeam)m_joint.InputObjects[0], out dGaugeLinesDist, false);
            else
                dGaugeLinesDist = fillerData.dGauge;


            // In width mode 0 the plate spans the full profile width. The columns straddle the
            // gauge symmetrically, shifted by dOffset1. Example: W 200, gauge 100, offset 10 gives
            // 60, 100, 40.
            if (fillerData.nWidthLayoutPg9 == 0)
            {

                dPlateWidth = dBeamWebDepthOrWidth;

                BoltPattern.IntermedDistCols[0] = (dPlateWidth - dGaugeLinesDist) / 2 + fillerData.dOffset1;
                BoltPattern.IntermedDistCols[1] = dGaugeLinesDist;
                BoltPattern.IntermedDistCols[2] = (dPlateWidth - dGaugeLinesDist) / 2 - fillerData.dOffset1;
            }

            else if (fillerData.nWidthLayoutPg9 == 1)
            {

                dPlateWidth = fillerData.dWidthPg9;

                // For an entered plate width, the overhang beyond the profile is split equally to
                // both sides.
                dLeftOffset = (dPlateWidth - dBeamWebDepthOrWidth) / 2;
                dRightOffset = dLeftOffset;

                BoltPattern.IntermedDistCols[0] = (dPlateWidth - dGaugeLinesDist) / 2 + fillerData.dOffset1;
                BoltPattern.IntermedDistCols[1] = dGaugeLinesDist;
                BoltPattern.IntermedDistCols[2] = (dPlateWidth - dGaugeLinesDist) / 2 - fillerData.dOffset1;
            }
            else if (fillerData.nWidthLayoutPg9 == 2)
            {

                //e.g. distance to the right is compared to the left side of the web
                dPlateWidth = dBeamWebDepthOrWidth - fillerData.dWidthOffset1Pg9 - fillerData.dWidthOffset2Pg9;

                // Width mode 2 narrows the plate inside the profile, so its side offsets are
                // negative.
                dLeftOffset = -(fillerData.dWidthOffset1Pg9);
                dRightOffset = -(fillerData.dWidthOffset2Pg9);

                //Compute Offset
                if (fillerData.nBoltLayout == 1)
                {
                    BoltPattern.IntermedDistCols[0] = (dPlateWidth - dGaugeLinesDist) / 2 + fillerData.dOffset1;
                    BoltPattern.IntermedDistCols[1] = dGaugeLinesDist;
                    BoltPattern.IntermedDistCols[2] = (dPlateWidth - dGaugeLinesDist) / 2 - fillerData.dOffset1;
                }
                else
                {
                    //relative to the inner position of the web
                    BoltPattern.IntermedDistCols[0] = (dBeamWebDepthOrWidth - dGaugeLinesDist) / 2 - fillerData.dWidthOffset1Pg9 - fillerData.dOffset1;
                    BoltPattern.IntermedDistCols[1] = dGaugeLinesDist;
                    // In this layout the columns stay placed relative to the profile rather than
                    // the plate. The three gaps still add up to W - offset1 - offset2, which is
                    // the plate width.
                    BoltPattern.IntermedDistCols[2] = (dBeamWebDepthOrWidth - dGaugeLinesDist) / 2 - fillerData.dWidthOffset2Pg9 + fillerData.dOffset1;
                }
            }
            else
            {

                // In the last mode the plate width is built from the edge distances. Each side
                // offset is the edge distance minus the profile's half margin around the gauge.
                dPlateWidth = dGaugeLinesDist + fillerData.dEdgeDistance1 + fillerData.dEdgeDistance2;

                dLeftOffset = (fillerData.dEdgeDistance1 - ((dBeamWebDepthOrWidth - dGaugeLinesDist) / 2));
                dRightOffset = (fillerData.dEdgeDistance2 - ((dBeamWebDepthOrWidth - dGaugeLinesDist) / 2));

                BoltPattern.IntermedDistCols[0] = fillerData.dEdgeDistance1;
                BoltPattern.IntermedDistCols[1] = dGaugeLinesDist;
                BoltPattern.IntermedDistCols[2] = fillerData.dEdgeDistance2;
            }

            //Hole definition
            double dholeTolerance = JointDesignUtils.ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            for (int ii = 0; ii < 2; ii++)
            {
                // Slot selection: part 0 is slotted when nSlottedParts is 2 or 3, part 1 when it
                // is 1 or 3. Any other value gives round holes in both parts.
                if ((ii == 0 && (fillerData.nSlottedParts == 2 || fillerData.nSlottedParts == 3)) || (ii == 1 && (fillerData.nSlottedParts == 1 || fillerData.nSlottedParts == 3)))
                {
                    // Direction 0 lengthens the hole horizontally; any other value lengthens it
                    // vertically. The slot offset goes on the same axis.
                    if (fillerData.nSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[ii] = fillerData.dSlotLength;
                        BoltPattern.Hole.VertLength[ii] = fillerData.dBoltsDiameter + dholeTolerance;
                        BoltPattern.Hole.HorizOffset[ii] = fillerData.dSlotOffset;
                        BoltPattern.Hole.VertOffset[ii] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[ii] = fillerData.dBoltsDiameter + dholeTolerance;
                        BoltPattern.Hole.VertLength[ii] = fillerData.dSlotLength;
                        BoltPattern.Hole.HorizOffset[ii] = 0;
                        BoltPattern.Hole.VertOffset[ii] = fillerData.dSlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[ii] = fillerData.dBoltsDiameter + dholeTolerance;
                    BoltPattern.Hole.VertLength[ii] = fillerData.dBoltsDiameter + dholeTolerance;
                    BoltPattern.Hole.HorizOffset[ii] = 0;
                    BoltPattern.Hole.VertOffset[ii] = 0;
                }
            }

            //These parameters are needed for Angle Plates as bolt pattern width depends on the profile's W property 
            //regardless of the orientation of the Beam's web. But for Double Gussetd THe orientation and and the respective W/H property matter.
            dLeftOffset = 0;
            // Both side offsets leave this method as zero, whatever the width branches computed.
            dRightOffset = 0;
        }

        /// <summary>
        /// Checks the plate at the main member in shear against the vertical force of the given
        /// load case. It returns Failed or Succeeded from AngleStrengthCheck's result.
        /// </summary>
        AstSTEELAUTOMATIONLib.eJointStatus checkPlateOnColumn(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bWeldedAtMain, int nTorsorsIndex)
        {
            double dPlateThick = 0.0;
            double dPlateHeight = 0.0;

            dPlateThick = fillerData.dThicknessPg9;

            //Height
            if (fillerData.nCreateEndPlatePg9 == 2)
            {
                // For end plate mode 2, the plate height is the sum of the pattern's row gaps.
                // That sum equals the height used when the pattern was built.
                if (BoltPattern.IntermedDistRows.Length != 0)
                    for (int ii = 0; ii < BoltPattern.IntermedDistRows.Length; ii++)
                    {
                        dPlateHeight += BoltPattern.IntermedDistRows[ii];
                    }
            }
            else
            {
                // Otherwise the height follows the height mode, and any mode other than 0 or 1
                // adds both height offsets.
                if (fillerData.nHeightLayoutPg9 == 0)
                {
                    dPlateHeight = m_dGussetLengthAtColumn;
                }
                else if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dPlateHeight = fillerData.dHeightPg9;
                }
                else
                {
                    dPlateHeight = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
                }
            }


            double dFuPlt = 0.0, dFyPlt = 0.0;
            //Material properties
            dFuPlt = m_PlateMaterial.Fu;
            dFyPlt = m_PlateMaterial.Fy;

            double dBeamWebDepthOrWidth = 0.0;
            // This check always passes the profile depth H, without looking at the main beam's
            // orientation.
            dBeamWebDepthOrWidth = m_ProfilesData[0].H;

            //Copy parameter to set plate connection checks in Report
            bool bCheckPlateOnLeg = true;
            // A plate welded to the main member does not get the bolted-leg check.
            if (bWeldedAtMain == true)
                bCheckPlateOnLeg = false;

            //Section
            Report.AddSection(Prompts.Instance["JCheck_ShearStrengthOfThePlate"]);

            // The report section added just above must exist before this check writes into it.
            AngleStrengthCheck AngleStrengthCheck = new AngleStrengthCheck(new JointDesignUtils.UnitsManager(m_joint.Units), Report,
                                                                            m_NAStandard,
                                                                            BoltPattern,
                                                                            dPlateThick,
                                                                            dBeamWebDepthOrWidth,
                                                                            bCheckPlateOnLeg,
                                                                            dPlateHeight,
                                                                            dFuPlt, dFyPlt,
                                                                            true);

            // The plate is checked as a single connection object, with its report entries split
            // into sub-sections.
            AngleStrengthCheck.NumberOfIdenticalConnObjs = 1;
            AngleStrengthCheck.UseSubSections = true;

            // Only shear from m_dfV at nTorsorsIndex enters this check.
            if (AngleStrengthCheck.Check(m_dfV[nTorsorsIndex]) == CheckState.Failed)
                return AstSTEELAUTOMATIONLib.eJointStatus.eJntStatusFailed;
            else
                return AstSTEELAUTOMATIONLib.eJointStatus.eJntStatusSucceeded;
        }

        //-----------------------------------

        void computeBoltData4ColumnFlange_BeamSituation(RectangularBoltPattern BoltPattern, out double dfDistBtwWeightCenters, out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts)
        {
            // Splits the bolt rows into a lower group carrying moment and an upper group carrying
            // shear, split at the row centroid. It returns the distance between the two groups'
            // centroids. Example with rows at 0, 80, 160, 240: centroid 120, 2 moment rows
            // (centroid 40), 2 shear rows (centroid 200), distance 160.
            dfDistBtwWeightCenters = 0;
            nNumberOfMomentCapableBolts = 0; // number of moment capable bolts
            nNumberOfShearCapableBolts = 0; // number of shear capable bolts
            double[] dfCalcY = new double[20];
            // nMaxBoltIndex equals the row count, since the gap array holds one more entry than
            // there are rows.
            int nMaxBoltIndex = BoltPattern.IntermedDistRows.Length - 1;
            double dfTotalOffset = 0.0;
            // Only inner gaps are kept, which are the spacings between consecutive rows. dfCalcY
            // has room for 20, so patterns may have at most 21 rows. dfTotalOffset is the
            // first-to-last row distance.
            for (int ii = 1; ii < BoltPattern.IntermedDistRows.Length - 1; ii++)
            {
                dfCalcY[ii - 1] = BoltPattern.IntermedDistRows[ii];
                dfTotalOffset = dfTotalOffset + BoltPattern.IntermedDistRows[ii];
            }
            // first one is zero index
            double moment_point = 0, moment_arm = 0;
            // moment_arm tracks each row's position from row 0, and moment_point sums those
            // positions. Dividing by the row count gives the centroid: (80 + 160 + 240) / 4 = 120.
            for (int ii = 0; ii < nMaxBoltIndex - 1; ii++)
            {
                moment_point += dfCalcY[ii] + moment_arm;
                moment_arm += dfCalcY[ii];
            }
            moment_point = moment_point / nMaxBoltIndex;
            double total_arm = 0, sumArm = 0;
            bool mom_point_equal_total_arm = false;
            moment_arm = 0;
            // This walks upward until a row reaches the centroid. total_arm keeps the sum of
            // positions of the rows below that row.
            for (int ii = 0; ii < nMaxBoltIndex - 1; ii++)
            {
                sumArm = total_arm;
                total_arm = total_arm + dfCalcY[ii] + moment_arm;
                moment_arm = moment_arm + dfCalcY[ii];
                // Rows 0 to ii lie below the centroid and become the moment group; in the example
                // ii = 1 gives 2 rows.
                if (moment_arm > moment_point || Utils.Equals(moment_arm, moment_point))
                {
                    total_arm = sumArm;
                    nNumberOfMomentCapableBolts = ii + 1;
                    // The flag is set only when the reached row's position equals the restored sum
                    // of positions below it. The flag then removes one row from the shear group.
                    if (!Utils.Equals(moment_arm, total_arm))
                        break;
                    mom_point_equal_total_arm = true;
                    break;
                }
            }
            // The mean position of the moment rows from row 0: (0 + 80) / 2 = 40.
            total_arm = (total_arm / nNumberOfMomentCapableBolts);
            // for shear
            double shear_point = 0, shear_arm = 0;
            moment_arm = 0;
            // The remaining rows form the shear group.
            nNumberOfShearCapableBolts = nMaxBoltIndex - nNumberOfMomentCapableBolts;
            if (mom_point_equal_total_arm == true)
                nNumberOfShearCapableBolts = nNumberOfShearCapableBolts - 1;
            // This walks down from the top spacing, summing distances from the top row for
            // nNumberOfShearCapableBolts - 1 rows. The top row itself contributes zero.
            for (int ii = nMaxBoltIndex - 2; ii >= nMaxBoltIndex - nNumberOfShearCapableBolts; ii--)
            {
                shear_point += dfCalcY[ii] + moment_arm;
                moment_arm += dfCalcY[ii];
            }
            // The shear centroid measured from the top row: (0 + 80) / 2 = 40.
            shear_point = shear_point / nNumberOfShearCapableBolts;
            // The distance between centroids is the total span minus both centroid distances: 240
            // - 40 - 40 = 160.
            dfDistBtwWeightCenters = dfTotalOffset - total_arm - shear_point;
            // circle record one side and count bolts on second side

            nNumberOfMomentCapableBolts = nNumberOfMomentCapableBolts * 2;
            // Each count covers one bolt column, so it is doubled for the second column.
            nNumberOfShearCapableBolts = nNumberOfShearCapableBolts * 2;
        }

        /// <summary>
        /// Checks the fillet weld between the gusset (or end plate) and the main member for one
        /// load case. It uses minimum size, maximum size and elastic bracing strength under H, V
        /// and M.
        /// </summary>
        AstSTEELAUTOMATIONLib.eJointStatus checkWeldOnColumn(JointFillerData fillerData, JointDesignReport Report, int nTorsorsIndex)
        {
            double dPlateThick = fillerData.dPlateThickness;
            double dWeldLength = m_dGussetLengthAtColumn;
            double dWeldSize = fillerData.dBeamGussetWeldTh;

            // In end plate mode 1 the weld runs along the end plate. Its length follows height
            // modes 1 and 2; any other mode keeps the gusset length.
            if (fillerData.nCreateEndPlatePg9 == 1)
            {
                dPlateThick = fillerData.dThicknessPg9;

                if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dWeldLength = fillerData.dHeightPg9;
                }
                else if (fillerData.nHeightLayoutPg9 == 2)
                {
                    dWeldLength = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
                }
            }

            //Beam Flange or web thickness depedent on AngleOrientation
            double dBeamFlangeOrWeb = 0.0;
            bool bIsRotated = false;
            JointDesignUtils.Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsRotated, true);
            // The second face is the main member's flange when it is not rotated and its web when
            // it is.
            if (bIsRotated == false)
                dBeamFlangeOrWeb = m_ProfilesData[0].tf;
            else
                dBeamFlangeOrWeb = m_ProfilesData[0].tw;

            // Face 0 is the plate and face 1 the main member, each with its own thickness and
            // tensile strength.
            int nNumFaces = 2;
            double[] adfPlateThickAtFace = new double[2];
            double[] adfFuAtFace = new double[2];
            adfPlateThickAtFace[0] = dPlateThick;
            adfPlateThickAtFace[1] = dBeamFlangeOrWeb;
            adfFuAtFace[0] = m_PlateMaterial.Fu;
            adfFuAtFace[1] = m_ProfilesData[0].Material.Fu;


            WeldStrengthCheck WeldStrengthElasticCheck = new WeldStrengthCheck(NAJoints.DoubleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                                                                                      dWeldLength, dWeldSize, m_dfFEXX, nNumFaces, adfPlateThickAtFace,
                                                                                      adfFuAtFace, false);
            // Without an end plate, gusset placement mode 2 counts two identical welds; otherwise
            // one.
            if (fillerData.nCreateEndPlatePg9 == 0)
            {
                WeldStrengthElasticCheck.NumberOfIdenticalConnObjs = fillerData.nGussetPlCentered == 2 ? 2 : 1;
            }
            else
            {
                WeldStrengthElasticCheck.NumberOfIdenticalConnObjs = 1;
            }
            // The || operator stops at the first failed check, so later checks are not run and add
            // nothing to the report for that case.
            AstSTEELAUTOMATIONLib.eJointStatus CheckResult =
                (WeldStrengthElasticCheck.CheckMinWeldSize() == CheckState.Failed ||
                WeldStrengthElasticCheck.CheckMaxWeldSize() == CheckState.Failed ||
                WeldStrengthElasticCheck.CheckWeldStrength_ElasticMethod_Bracing(m_dfH[nTorsorsIndex], m_dfV[nTorsorsIndex], m_dfM[nTorsorsIndex]) == CheckState.Failed) ?
                    AstSTEELAUTOMATIONLib.eJointStatus.eJntStatusFailed :
                    AstSTEELAUTOMATIONLib.eJointStatus.eJntStatusSucceeded;

            // The weld size is recorded only for load case 0, so it is listed once across all load
            // cases.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldOnColumnGusset"], Thickness = dWeldSize });
            return CheckResult;
        }

        /// <summary>
        /// Measures, on the diagonal angle profile, the distance from its outer steel edge to the
        /// governing gauge line. The main member's X axis fixes the projection planes. When the
        /// measured vector does not line up with the expected local axis, it falls back to half an
        /// edge-to-edge distance.
        /// </summary>
        double computeDistToGaugeLines4Angles(int nDiagIndex)
        {
            double dfDistGagueLines = 0.0;

            IBeam inputbeam1 = (IBeam)m_joint.InputObjects[0];
            IBeam inputbeamlast;
            // Diagonal index 1 selects input 1; any other index selects the last input object.
            if (nDiagIndex == 1)
                inputbeamlast = (IBeam)m_joint.InputObjects[1];
            else
                inputbeamlast = (IBeam)m_joint.InputObjects[m_joint.InputObjects.Count - 1];


            ICS3d CSInputbeam1 = inputbeam1.PhysicalCSStart;
            ICS3d CSInputbeam = inputbeamlast.PhysicalCSStart;

            IVector3d wxAngle = CSInputbeam1.XAxis;
            ICS3d ecs = null;
            IVector3d profWeb = CSInputbeam.XAxis;
            IVector3d normalAngle = (IVector3d)new Vector3dClass();
            IVector3d AngleOrientation = CSInputbeam.XAxis;
            IVector3d wyloc = CSInputbeam.YAxis;
            IVector3d wz = CSInputbeam.ZAxis;
            eBeamEnd endAngle = new eBeamEnd();
            // The cut coordinate system's origin anchors the planes below. When the diagonal is
            // cut at its finish end, the profile X direction is reversed so that it points toward
            // the main member.
            inputbeamlast.getCutOuterCS(false, inputbeam1, -1, ref ecs, ref endAngle, true);
            if (endAngle == eBeamEnd.eBeamEndFinish)
                profWeb.Multiply(-1);
            IPoint3d p = (IPoint3d)ecs.Origin;

            // normalAngle is perpendicular to both members' X axes. The second cross product gives
            // a direction perpendicular to the main member's X axis that lies in the plane of both
            // members.
            normalAngle = wxAngle.CrossProduct(profWeb);
            profWeb = wxAngle.CrossProduct(normalAngle);

            IPlane plan1 = (IPlane)new planeClass();
            IPlane plan3Dway = (IPlane)new planeClass();
            // plan1 is used only to test whether the diagonal's projected Y axis lines up with
            // normalAngle. That test decides which reference edges and planes are used below.
            plan1.CreateFromPointAndNormal(p, profWeb);

            //Project local vectors on the projection plane.
            wyloc.Project(plan1);

            //c'est la y perpendiculaire a wy
            bool orthogonal = wyloc.IsParallelWith(normalAngle);
            // The Y axis is re-read so that the later planes use the unprojected axis.
            wyloc = CSInputbeam.YAxis;
            IPoint3dArray gl = inputbeamlast.getProfType().getDraftLines();
            IPoint3dArray glaftersplitting = (IPoint3dArray)new Point3dArrayClass();

            int ngl = gl.Count;
            // Each draft (gauge) point goes from profile coordinates to the beam system, then
            // through the beam's mid physical coordinate system.
            for (int i = 0; i < ngl; i++)
            {
                IPoint3d glpointAngle = gl[i];
                IMatrix3d matsysAsXY2Sys = inputbeamlast.getMatSysAsXY2Sys();
                glpointAngle.TransformBy(matsysAsXY2Sys);
                IMatrix3d matrix3d = inputbeamlast.PhysicalCSMid.Matrix3d;
                glpointAngle.TransformBy(matrix3d);

            }

            IVector3d vect = (IVector3d)new Vector3dClass();
            plan1 = (IPlane)new planeClass();
            IPlane plan2 = (IPlane)new planeClass();
            IPoint3d temp1;
            IPoint3d temp2;
            IPoint3d temp3;
            // temp1, the outer steel edge, is the start point of every distance measured here.
            inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfOutSteelEdge, out temp1, out vect);

            // Depending on orientation, plan1 (through the inside flange edge) is the plane that
            // separates gauge points. plan2 is the plane onto which the result vector is
            // projected.
            if (orthogonal)
            {
                inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfInsideFlangeEdge, out temp2, out vect);
                plan1.CreateFromPointAndNormal(temp2, wz);
                inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfWeldLineRef, out temp3, out vect);
                plan2.CreateFromPointAndNormal(temp1, wyloc);
            }
            else
            {
                inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfInsideFlangeEdge, out temp2, out vect);
                plan1.CreateFromPointAndNormal(temp2, wyloc);
                inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfOutFlangeSteelEdge, out temp3, out vect);
                plan2.CreateFromPointAndNormal(temp1, wz);
            }

            // This is the default measuring vector from the outer edge toward the second reference
            // edge. It is used as is when the profile has no gauge lines.
            vect = temp3.Subtract(temp1);

            //splitting gauge lines
            if (gl.Count > 0)
            {
                // Only gauge points on the far side of plan1 from the outer edge are kept.
                splitGaugePoints(gl, temp1, plan1, out glaftersplitting);

                // sort gl from lowest up
                getHighestPt(glaftersplitting, vect, out temp3);
                // The chosen gauge point is projected along the beam's X axis into the
                // cross-section plane through temp1. The vector then measures only the distance
                // within the section.
                plan3Dway.CreateFromPointAndNormal(temp1, AngleOrientation);
                temp3.Project(plan3Dway, AngleOrientation);
                vect = temp1.Subtract(temp3);
            }
            vect.Project(plan2);

            bool isparallel;
            // The vector is accepted only when it runs along the local axis that matches the
            // orientation found above.
            if (!orthogonal)
            {
                isparallel = vect.IsParallelWith(wyloc);
            }
            else
            {
                isparallel = vect.IsParallelWith(wz);
            }

            if (isparallel == true)
            {
                dfDistGagueLines = vect.Length;
            }
            else
            {
                // Fallback: half the distance from the outer edge to the weld-line or outer flange
                // reference.
                if (orthogonal)
                    inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfWeldLineRef, out temp3, out vect);
                else
                    inputbeamlast.getRefAxisWCS(eProfRefAxis.eProfOutFlangeSteelEdge, out temp3, out vect);

                vect = temp3.Subtract(temp1);
                dfDistGagueLines = vect.Length;
                dfDistGagueLines = dfDistGagueLines * 0.5;
            }


            return dfDistGagueLines;
        }

        /// <summary>
        /// Returns a new array holding the gauge points that lie on the opposite side of plSplit
        /// from ptKLowLeft. The input array is not changed.
        /// </summary>
        void splitGaugePoints(IPoint3dArray ptsGauge, IPoint3d ptKLowLeft, IPlane plSplit, out IPoint3dArray ptsGaugeSplitted)
        {
            ptsGaugeSplitted = (IPoint3dArray)new Point3dArrayClass();
            int len = ptsGauge.Count;

            for (int ii = 0; ii < len; ii++)
            {
                IPoint3d pt = ptsGauge[(object)ii];
                bool bPointsOnSameSide;
                // Each point is tested against the reference corner, and only points not on its
                // side are added.
                pointsOnSameSideOfPlane(plSplit, ptKLowLeft, pt, out bPointsOnSameSide);
                if (!bPointsOnSameSide)
                    ptsGaugeSplitted.Add(pt);
            }
        }

        /// <summary>
        /// Two points are on the same side when their offsets from the plane point the same way,
        /// within a tolerance of 0.001.
        /// </summary>
        void pointsOnSameSideOfPlane(IPlane plane, IPoint3d pt1, IPoint3d pt2, out bool bPointsOnSameSide)
        {
            IVector3d vecfromplane = (IVector3d)new Vector3dClass();
            IPoint3d pttemp1 = (IPoint3d)new Point3dClass();
            IPoint3d pttemp2 = (IPoint3d)new Point3dClass();
            // Projection works on copies, so pt1 and pt2 stay where they are.
            pttemp1.setFrom(pt1);
            pttemp2.setFrom(pt2);

            pttemp1.orthoProject(plane);
            pttemp2.orthoProject(plane);

            IVector3d vec1 = pt1.Subtract(pttemp1);
            vecfromplane = pt2.Subtract(pttemp2);

            // Each offset runs from the point's foot on the plane to the point itself.
            // Codirectional offsets mean both points lie on the same side.
            if (vec1.IsCodirectionalWithTol(vecfromplane, 0.001))
            {
                bPointsOnSameSide = true;
                return;
            }
            bPointsOnSameSide = false;
        }

        /// <summary>
        /// Returns the first point after sorting copies of the points along the given vector.
        /// </summary>
        void getHighestPt(IPoint3dArray points, IVector3d vector, out IPoint3d ptHighest)
        {
            ptHighest = (IPoint3d)new Point3dClass();
            IPoint3dArray pointsArray = (IPoint3dArray)new Point3dArrayClass();
            // Copies are sorted so that the caller's array keeps its order.
            for (int ii = 0; ii < points.Count; ii++)
            {
                IPoint3d pt = points[(object)ii];
                IPoint3d ptTemp = (IPoint3d)new Point3dClass();
                ptTemp.setFrom(pt);
                pointsArray.Add(ptTemp);
            }
            // Which end counts as first depends on Utils.SortPoints.
            Utils.SortPoints(ref pointsArray, vector);
            ptHighest = pointsArray[0];
        }

        //This function is needed as Double Gusset Design demands different object handling for rotated stiffeners at the column flange or rotated angles.
        void setSituationPresizeValues(ref JointFillerData fillerData)
        {
            // Bolt Gusset
            Utils.useSituationParameter(m_joint, "GDBoltsStandard");
            // Gusset bolt settings and the distances to the diagonals are registered as situation
            // parameters before their values are read.
            Utils.useSituationParameter(m_joint, "GDBoltsMaterial");
            Utils.useSituationParameter(m_joint, "GDBoltsSet");
            Utils.useSituationParameter(m_joint, "GDDiameter");

            // Distance to diag beam
            Utils.useSituationParameter(m_joint, "Dist2Diag1");
            Utils.useSituationParameter(m_joint, "Dist2Diag2");

            // The gusset bolt diameter falls back to the bolt default diameter when the joint has
            // no value.
            fillerData.dGDDiameter = (double)Utils.getJointParameter(m_joint, "GDDiameter",
                                                                                JointDesignUtils.ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));

            // Both distances to the diagonals default to 20.0 when not set on the joint.
            fillerData.dDist2Diag1 = (double)Utils.getJointParameter(m_joint, "Dist2Diag1", 20.0);
            fillerData.dDist2Diag2 = (double)Utils.getJointParameter(m_joint, "Dist2Diag2", 20.0);
        }

        #endregion
    }

    #endregion
}
