using System.Collections.Generic;
using AstSTEELAUTOMATIONLib;
using AstDocReport;
using JointDesignUtils;

namespace NAJointDesign
{
    // The other half of the fragment: the fields its methods use and the Joint property. The module's
    // design entry points (CheckJoint, PresizeJoint, pages) are not in this version of the files.
    public partial class DoubleGussetDesign
    {
        private struct JointFillerData
        {
            public double dBGDiameter;
            public double dBeamGussetWeldTh;
            public double dBoltsDiameter;
            public double dDist2Diag1;
            public double dDist2Diag2;
            public double dDist4Gr1;
            public double dDist4Gr2;
            public double dDistBtwBoltsAcross;
            public double dDistBtwGroups;
            public double dDistGussetBoltAlong;
            public double dEdgeDistance1;
            public double dEdgeDistance2;
            public double dEdgeDistance3;
            public double dEdgeDistance4;
            public double dGDDiameter;
            public double dGauge;
            public double dHeightOffset1Pg9;
            public double dHeightOffset2Pg9;
            public double dHeightPg9;
            public double dIntermediateDistance;
            public double dOffset1;
            public double dOffset2;
            public double dPlateThickness;
            public double dSlotLength;
            public double dSlotOffset;
            public double dThicknessPg9;
            public double dTrusquinage;
            public double dWidthOffset1Pg9;
            public double dWidthOffset2Pg9;
            public double dWidthPg9;
            public int nBoltLayout;
            public int nBoltsInGroup1Along;
            public int nBoltsInGroup2Along;
            public int nBoltsOnGaugeLine;
            public int nBoltsPositionAlong;
            public int nCreateBoltsInside;
            public int nCreateEndPlatePg9;
            public int nGussetPlCentered;
            public int nHeightLayoutPg9;
            public int nNoBoltsAcross;
            public int nNumberOfBolts;
            public int nSlotDirection;
            public int nSlottedParts;
            public int nWidthLayoutPg9;
        }
        private StressModuleJoint m_joint;
        public StressModuleJoint Joint { get { return m_joint; } set { m_joint = value; } }
        NAStandard m_NAStandard = NAStandard.LRFD;
        DesignSystem m_DesignSystem = DesignSystem.Metric;
        ProfileData[] m_ProfilesData = new ProfileData[2];
        Material m_PlateMaterial;
        double m_dfFEXX;
        List<WeldInfo> m_WeldsThickness = new List<WeldInfo>();
        double m_dGussetLengthAtColumn;
        /// <summary>The bolts' distance from the gusset's centre along the column (set with the bolt layout).</summary>
        double dDistanceBoltsFromCenter;
        double[] m_dfH, m_dfV, m_dfM;
        public void ShowAutoConnectionSituationPages(bool bReadOnly) { }
    }
    // The other half of the fragment: the fields its methods use and the Joint property. The module's
    // design entry points (CheckJoint, PresizeJoint, pages) are not in this version of the files.
    public partial class MomentEndPlateDesign
    {
        private StressModuleJoint m_joint;
        public StressModuleJoint Joint { get { return m_joint; } set { m_joint = value; } }
        NAStandard m_NAStandard = NAStandard.LRFD;
        DesignSystem m_DesignSystem = DesignSystem.Metric;
        ProfileData[] m_ProfilesData = new ProfileData[2];
        Material m_PlateMaterial;
        double m_dfFEXX;
        eBoltThreadCondition m_BoltThreadCondition = eBoltThreadCondition.Excluded;
        eDetailedReportFormat m_DetailedReportFormat = eDetailedReportFormat.RTF;
        eTextReportFormat m_ConclusionReportFormat = eTextReportFormat.TXT;
        eDisplayOptions m_DisplayOptions = eDisplayOptions.dispPicturesForEquations;
        Material m_TraStiffMaterial, m_WebDblMaterial;
        double m_dfDefaultWeldThickness, m_dfHoleTolerance, m_dfPlateThickness;
        double m_dfMElastic, m_dfMPlastic, m_dfTRElastic, m_dfTRPlastic, m_dfVR;
        double[] m_dfM, m_dfP, m_dfP_proj, m_dfV, m_dfV_proj;
        string[] m_sCaseName;
        int m_nBoltCheckMethod, m_nDefaultUniformLoad;
        /// <summary>The secondary beam's height where the plate meets it, and the plate's height and width.</summary>
        double m_dfSecBeamHeight, m_dfPlateHeight, m_dfPlateWidth;

        /// <summary>The plate's extension above the secondary beam's top: the plate clearance.</summary>
        private double getDistBtwPlateAndSecBeamTop(RectangularBoltPattern BoltPattern)
        {
            return (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);
        }

        /// <summary>The secondary beam's section height on the plate's plane.</summary>
        private void getSecBeamHeightAtShortening(IPlane pl)
        {
            IBeam secBeam = (IBeam)m_joint.InputObjects[1];
            m_dfSecBeamHeight = secBeam.getProfType().getGeometricalDataAtPoint(eProfCommonData.kProfHeight, pl.PointOnPlane);
        }

        /// <summary>The plate covers the secondary beam's section: its height plus the clearance above, its flange width.</summary>
        private void getPlateDimensions4Presize()
        {
            double dfHeight = m_dfSecBeamHeight > 0 ? m_dfSecBeamHeight : (m_ProfilesData[1] != null ? m_ProfilesData[1].H : 0);
            m_dfPlateHeight = dfHeight + getDistBtwPlateAndSecBeamTop(null);
            m_dfPlateWidth = m_ProfilesData[1] != null ? m_ProfilesData[1].W : 0;
        }
        public void ShowAutoConnectionSituationPages(bool bReadOnly) { }
    }
    // The other half of the fragment: the fields its methods use and the Joint property. The module's
    // design entry points (CheckJoint, PresizeJoint, pages) are not in this version of the files.
    public partial class TripleGussetDesign
    {
        private struct JointFillerData
        {
            public double dDist2Diag1;
            public double dDist2Diag2;
            public double dDist2Diag3;
            public double dProjection1;
            public double dProjection4;
            public double dWeldLength1;
            public int nShape;
        }
        private StressModuleJoint m_joint;
        public StressModuleJoint Joint { get { return m_joint; } set { m_joint = value; } }
        NAStandard m_NAStandard = NAStandard.LRFD;
        DesignSystem m_DesignSystem = DesignSystem.Metric;
        ProfileData[] m_ProfilesData = new ProfileData[2];
        Material m_PlateMaterial;
        double m_dfFEXX;
        eBoltThreadCondition m_BoltThreadCondition = eBoltThreadCondition.Excluded;
        eDetailedReportFormat m_DetailedReportFormat = eDetailedReportFormat.RTF;
        eTextReportFormat m_ConclusionReportFormat = eTextReportFormat.TXT;
        eDisplayOptions m_DisplayOptions = eDisplayOptions.dispPicturesForEquations;
        double m_dfTRElastic, m_dfTRPlastic, m_dfVR;
        double[] m_dfP1, m_dfP2, m_dfP3, m_dfV1, m_dfV2, m_dfV3;
        string[] m_sCaseName1, m_sCaseName2, m_sCaseName3;
        int m_nBoltCheckMethod, m_nDefaultUniformLoad;
        public void ShowAutoConnectionSituationPages(bool bReadOnly) { }
    }
}
