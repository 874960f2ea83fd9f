/*
 * Runs strength checks and automatic presizing for a plate connection between a main member (input
 * object 0) and two secondary beams (input objects 1 and 2), and writes a text conclusion report
 * plus a detailed RTF or HTML report. The host drives it through the interface members.
 * setDefaultValues first loads settings, per-side force arrays, profile data and sizes into
 * fields. CheckJoint or PresizeJoint then walk each pair of load cases, copying one side's forces
 * into the shared m_dfV, m_dfP, m_dfV_proj and m_dfP_proj fields before calling that side's check
 * methods. Presizing writes enlarged sizes back to joint parameters and repeats the whole pass
 * while m_bRedoAllChecking is set.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using AstDocReport;
using AstSTEELAUTOMATIONLib;
using JointDesignUtils;
using System.Collections.Generic;

namespace NAJointDesign
{
    //-----------------------------------------------------------------------------
    [Guid("E86596ED-992B-4AFE-91E8-5BA53379DEF6")]
    [ComVisible(true)]
    public class ThroughPlateDesign : INodeStressAppModule, INodeStressAppAutoConnection
    {
        /// <summary>
        /// Status returned by the early exits in CheckJoint and PresizeJoint and by ImportJoint and
        /// ExportJoint. It is the enum's default (zero) member, whichever status that happens to
        /// be.
        /// </summary>
        private const eJointStatus m_DefaultJointStatus = default(eJointStatus);

        /// <summary>
        /// Joint supplied by the host through the Joint property. Almost every method reads its
        /// parameters, input objects or created objects, so it must be assigned before any check
        /// runs. Of the methods here, only InitializeDesignModuleData tests it for null.
        /// </summary>
        private StressModuleJoint m_joint = null;
        /// <summary>
        /// Unit-aware formatter that GenerateReportDescription rebuilds from the joint's units on
        /// every call, and that GenericString returns. It stays null until the first report
        /// description is built.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString = null;
        private NAStandardDlg m_pSettingsPage = null;                   // Dialog handling "NASettingsPage"
        private TorsorsDlg m_pTorsorsPage1 = null;                      // TorsorsDlg instance for building "NATorsorsPage"
        private TorsorsDlg m_pTorsorsPage2 = null;                      // TorsorsDlg instance for building "NATorsorsPage"
        private SimpleTorsorsDlg m_SimpleTorsorsPage = null;            // SimpleTorsorsDlg instance for building "NASimpleTorsorsPage"
        private int m_nRecalculateSimpleMaxTorsor = 0;                  // Variable indicating if when after pressing the OK button of simple torsors page the values should be recomputed or not

        /// <summary>
        /// These six settings only hold starting values. setDefaultValues replaces every one of
        /// them from stored module data on each check or presize run, and GetLastReportFilename
        /// also updates m_DetailedReportFormat.
        /// </summary>
        private NAStandard m_NAStandard = NAStandard.LRFD;
        private DesignSystem m_DesignSystem = DesignSystem.Imperial;
        private eBoltThreadCondition m_BoltThreadCondition = eBoltThreadCondition.IncludedInShearPlane;
        private eDetailedReportFormat m_DetailedReportFormat = eDetailedReportFormat.RTF;
        private eTextReportFormat m_ConclusionReportFormat = eTextReportFormat.txt;
        private eDisplayOptions m_DisplayOptions = eDisplayOptions.formatted;

        /// <summary>
        /// Bolt check method taken from the configuration and the stored "BoltCheckMethod" value,
        /// then passed unchanged to BoltStrengthCheck.UseElasticMethod in both checkBolts and
        /// presizeBolts.
        /// </summary>
        private int m_nBoltCheckMethod = 0;
        /// <summary>
        /// Uniform-load results from Utils.getBeamUniformLoadEffort. setDefaultValues fills them
        /// for secondary 1 and then overwrites them for secondary 2, so once it returns they hold
        /// the values for input object 2.
        /// </summary>
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;
        /// <summary>
        /// Forces of the side and load case being checked. CheckJoint and PresizeJoint copy them
        /// from the per-side arrays before each side's checks, and the check methods read these
        /// fields instead of taking force arguments. The _proj pair comes from
        /// Utils.getCombinedForcesDataAtMain.
        /// </summary>
        private double m_dfV;
        private double m_dfP;
        private double m_dfV_proj;
        private double m_dfP_proj;
        /// <summary>
        /// Per-side load-case arrays indexed by case number. setDefaultValues replaces them, and
        /// every loop pairs only the first Math.Min(side 1 count, side 2 count) entries. Example:
        /// three cases on side 1 and two on side 2 give two combined cases, "A + X" and "B + Y".
        /// </summary>
        private string[] m_sCaseName1 = new string[1];
        private string[] m_sCaseName2 = new string[1];
        private double[] m_dfV1 = new double[1];
        private double[] m_dfP1 = new double[1];
        private double[] m_dfV2 = new double[1];
        private double[] m_dfP2 = new double[1];
        private double[] m_dfV1_proj = new double[1];
        private double[] m_dfP1_proj = new double[1];
        private double[] m_dfV2_proj = new double[1];
        private double[] m_dfP2_proj = new double[1];
        /// <summary>
        /// Numeric electrode strength that Utils.getFEXXValue derives from the configured electrode
        /// string. Both weld checks use it, and so does the closed-form size estimate in
        /// presizeWeld.
        /// </summary>
        private double m_dfFEXX;

        /// <summary>
        /// Plate material. setDefaultValues starts it from the defaults provider and, when called
        /// for checking, replaces it with the material of the created object whose role is
        /// "LugPlate#1".
        /// </summary>
        private Material m_PlateMaterial;
        /// <summary>
        /// Uniform-load choice from the configuration. In uniform-load mode, 0 takes m_dfVR as the
        /// shear; any other value picks the plastic or elastic result by run type.
        /// </summary>
        private int m_nDefaultUniformLoad = 0;
        /// <summary>
        /// Tolerance added to the bolt diameter for each round-hole dimension, and for the short
        /// side of a slot, in getBoltPattern.
        /// </summary>
        private double m_dfHoleTolerance;
        /// <summary>
        /// Working plate thickness and bolt diameter. setDefaultValues reads them from the joint
        /// parameters. The presize methods change them and write them back under "PlateThickness"
        /// and "BoltsDiameter", so later calls in the same run see the new sizes.
        /// </summary>
        private double m_dfPlateThickness;
        private double m_dfBoltDiameter;
        /// <summary>
        /// Secondary beam height passed to BeamStrengthCheck. The 200 is only a starting value:
        /// computeCopeData replaces it with a measured distance, and SetPresizeValues replaces it
        /// with the profile H less both cope depths.
        /// </summary>
        private double m_dfSecBeam1MinHeight = 200;
        private double m_dfSecBeam2MinHeight = 200;
        /// <summary>
        /// Plate length along the main member face for each side, used as the weld length in
        /// checkWeld and presizeWeld. computePlateHeightAtMainFace4Presize assigns both fields on
        /// every call.
        /// </summary>
        private double m_dfPlateHeightAtMainFace1;
        private double m_dfPlateHeightAtMainFace2;
        /// <summary>
        /// Cope sizes per side. computeCopeData measures them from geometry;
        /// computeCopeData4Presize derives them from parameters. checkCopedBeamWebStrength zeroes a
        /// pair when its cope type is above 1. Zero or negative values count as no cope there.
        /// </summary>
        private double m_dfTopCopeLength1 = 0;
        private double m_dfTopCopeDepth1 = 0;
        private double m_dfBottomCopeLength1 = 0;
        private double m_dfBottomCopeDepth1 = 0;
        private double m_dfTopCopeLength2 = 0;
        private double m_dfTopCopeDepth2 = 0;
        private double m_dfBottomCopeLength2 = 0;
        private double m_dfBottomCopeDepth2 = 0;
        /// <summary>
        /// Set by presizePlate when it changes the plate thickness. PresizeJoint keeps repeating
        /// its full pass while this is true, so the bolts, the other side and the welds are checked
        /// again at the final thickness.
        /// </summary>
        private bool m_bRedoAllChecking = false;

        /// <summary>
        /// Weld sizes listed in the conclusion. Each run clears the list, and checkWeld or
        /// presizeWeld add one entry per side, only for load case 0.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness = new List<WeldInfo>();
        /// <summary>
        /// Profile data indexed like the input objects: 0 is the main member, 1 and 2 are the
        /// secondaries. setDefaultValues builds it, so every method that indexes it depends on that
        /// call having run first.
        /// </summary>
        private ProfileData[] m_ProfilesData;

        //------------------------------------------------------------------------
        public ThroughPlateDesign()
        {
        }

        //------------------------------------------------------------------------
        ~ThroughPlateDesign()
        {
        }

        #region INodeStressAppModule Members

        //------------------------------------------------------------------------
        public StressModuleJoint Joint { get { return m_joint; } set { m_joint = value; } }

        //------------------------------------------------------------------------
        public string ModuleName { get { return "NA Design"; } }

        //------------------------------------------------------------------------
        public string Standard { get { return "Standard"; } set { } }

        //------------------------------------------------------------------------
        public bool DesignEngineAvailable()
        {
            // Reports the design engine as available without testing anything.
            return true;
        }

        //------------------------------------------------------------------------
        public eJointStatus ExportJoint()
        {
            return m_DefaultJointStatus;
        }

        //------------------------------------------------------------------------
        public void InitializeDesignModuleData()
        {
            // Without a joint there is nothing to initialise, so the call returns quietly instead
            // of passing null to the shared utility.
            if (null == m_joint)
                return;

            // Delegates setup of the stored module data to the shared utility and passes this
            // module, so the data is attached to this module on the joint.
            JointDesignUtils.Utils.InitializeNAJointDesignData(m_joint, this);
        }

        //------------------------------------------------------------------------
        public void FreeUserPages()
        {
            // Disposes the dialogs created by GetUserSettingsPages and GetUserPages and nulls the
            // fields. A repeated call therefore does nothing, and a later Get call builds fresh
            // dialogs. The simple torsor page is released separately, by FreeUserTorsorsPage.
            if (null != m_pSettingsPage)
            {
                m_pSettingsPage.Dispose();
                m_pSettingsPage = null;
            }
            if (null != m_pTorsorsPage1)
            {
                m_pTorsorsPage1.Dispose();
                m_pTorsorsPage1 = null;
            }
            if (null != m_pTorsorsPage2)
            {
                m_pTorsorsPage2.Dispose();
                m_pTorsorsPage2 = null;
            }
        }

        //------------------------------------------------------------------------
        public void FreeUserTorsorsPage()
        {
            // Releases the page created by GetUserTorsorsPage. The null check lets the host call
            // this even when that page was never built.
            if (null != m_SimpleTorsorsPage)
            {
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }

        //------------------------------------------------------------------------
        public bool GetFeatureName(ref string FeatureName)
        {
            // Fixed feature name for this module. The call always succeeds.
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        //------------------------------------------------------------------------
        public void InvalidFeature(int reserved)
        {
        }

        //------------------------------------------------------------------------
        public string GetExportName()
        {
            // Export and import have no file names, which matches GetProcessingModes reporting
            // both as unavailable and ImportJoint and ExportJoint returning only the default
            // status.
            return "";
        }

        //------------------------------------------------------------------------
        public string GetImportName()
        {
            return "";
        }

        //------------------------------------------------------------------------
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            // The quick report is always the ".txt" file. CheckJoint and PresizeJoint write both
            // the conclusion and the short report to that same name.
            if (bQuickReportFilename)
                return m_joint.GetModuleOutputFileName(this) + ".txt";

            // The detailed report extension follows the stored "ReportFormat" value: 0 gives
            // ".rtf" and any other value gives ".html". The field is updated as well, so the next
            // report write uses the format that matches the returned name.
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            if (nReportFormat == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.RTF;
                return m_joint.GetModuleOutputFileName(this) + ".rtf";
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.HTML;
                return m_joint.GetModuleOutputFileName(this) + ".html";
            }
        }

        //------------------------------------------------------------------------
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            // Checking and presizing are offered; import and export are not.
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            // "AutomaticValues" equal to 0 means forces come from load cases, so the load-case
            // option is reported only then. If reading the value throws, the key is treated as
            // missing: it is stored as 1 and the option is still reported as available.
            try
            {
                bUseLoadCasesAvailable = (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0;
            }
            catch (Exception)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }

        //------------------------------------------------------------------------
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            // Builds one force-entry page per secondary side, passing 1 and then 2 to setJoint,
            // and hands the host the window handles. The dialogs stay in fields so FreeUserPages
            // can dispose them later.
            m_pTorsorsPage1 = new TorsorsDlg(false);
            m_pTorsorsPage1.setJoint(this, 1);

            RulePage page = m_joint.CreateRulePage();

            page.title = 88160;
            page.hWnd = (int)m_pTorsorsPage1.Handle;
            pagesRet.Add(page);

            m_pTorsorsPage2 = new TorsorsDlg(false);
            m_pTorsorsPage2.setJoint(this, 2);

            RulePage page2 = m_joint.CreateRulePage();

            page2.title = 88161;
            page2.hWnd = (int)m_pTorsorsPage2.Handle;
            pagesRet.Add(page2);
        }

        //------------------------------------------------------------------------
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            //---------- Set general prompt -----------
            pPropSheetData.SheetPrompt = 88140;

            //---------- Add "NASettingsPage" ---------
            m_pSettingsPage = new NAStandardDlg(false);
            // The dialog receives this module through setJoint before its handle is taken for the
            // host page. It stays in m_pSettingsPage until FreeUserPages disposes it.
            m_pSettingsPage.setJoint(this);

            RulePage pSettingsPage = m_joint.CreateRulePage();

            pSettingsPage.title = 88140;
            pSettingsPage.hWnd = (int)m_pSettingsPage.Handle;
            pagesSettingsRet.Add(pSettingsPage);
        }

        //------------------------------------------------------------------------
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            // Builds the single simple torsor dialog and fills only the handle of the page the
            // host supplied. FreeUserTorsorsPage disposes it.
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);

            pageRet.hWnd = (int)m_SimpleTorsorsPage.Handle;
        }

        //------------------------------------------------------------------------
        public eJointStatus ImportJoint()
        {
            return m_DefaultJointStatus;
        }

        //------------------------------------------------------------------------
        private JointDesignReport GenerateReportDescription()
        {
            // Creates a fresh report with title, standard subtitle and description, and rebuilds
            // m_UnitFormattableString. Callers use GenericString only after this call, so the
            // formatter always matches the joint's current units.
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            Report.Name = Prompts.Instance["ThroughPlate_ReportTitle"];

            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            // Any standard other than LRFD is reported as ASD, matching the two-way mapping in
            // setDefaultValues.
            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["ThroughPlate_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        //------------------------------------------------------------------------
        public eJointStatus CheckJoint()
        {
            // The status starts at the default and is returned unchanged unless there are exactly
            // three input objects. Every later step indexes input objects 0, 1 and 2 directly.
            eJointStatus nStatus = m_DefaultJointStatus;

            if (((m_joint.InputObjects).Count) != 3)
                return nStatus;

            double[] dfPf = new double[m_sCaseName1.Length];
            double[] dfVf = new double[m_sCaseName2.Length];
            bool bShowLoadCaseName = false;
            // setDefaultValues must run before any check, because it fills the force arrays,
            // profile data, plate material and working sizes that the checks read.
            setDefaultValues(true, out bShowLoadCaseName);

            JointDesignReport Report = GenerateReportDescription();
            // Lists the connected elements with one label for the main member and two numbered
            // labels, " 1" and " 2", for the secondary beams, in input-object order.
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) + " 1", AstCrtlDb.Instance.readUPS_PRP(96842) + " 2" });
            UtilsBase.addForcesAtEdges();
            // Side 1 cases are listed and validated before side 2. If checkInputForces rejects
            // either set, the method returns the default status before any report file is written.
            UtilsBase.addLoadingCases(Report, GenericString, dfPf, m_dfP1, m_dfV1, m_sCaseName1);

            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName1))
                return m_DefaultJointStatus;
            UtilsBase.addLoadingCases(Report, GenericString, dfVf, m_dfP2, m_dfV2, m_sCaseName2);

            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName2))
                return m_DefaultJointStatus;

            UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAThroughPlate_NSAModule");

            // Cope sizes are measured from model geometry, starting from the current field values.
            // If any geometry call throws, both sides fall back to the parameter-based values from
            // computeCopeData4Presize, so a failure on side 2 also recomputes side 1.
            try
            {
                computeCopeData(m_dfTopCopeLength1, m_dfBottomCopeLength1, m_dfTopCopeDepth1, m_dfBottomCopeDepth1, 1);
                computeCopeData(m_dfTopCopeLength2, m_dfBottomCopeLength2, m_dfTopCopeDepth2, m_dfBottomCopeDepth2, 2);
            }
            catch (Exception)
            {
                computeCopeData4Presize(1);
                computeCopeData4Presize(2);
            }

            RectangularBoltPattern BoltPattern1;
            // In the check path each side's bolt pattern is built once from the joint parameters
            // and reused for every load case.
            getBoltPattern(out BoltPattern1, false, 1);

            RectangularBoltPattern BoltPattern2;
            getBoltPattern(out BoltPattern2, false, 2);

            // Cleared so the conclusion lists only the weld sizes recorded during this run.
            m_WeldsThickness.Clear();

            // Each pass pairs case i of side 1 with case i of side 2 and reports them under one
            // combined name. Extra cases on the longer side are not checked.
            for (int i = 0; i < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); i++)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName1[i] + " + " + m_sCaseName2[i]));

                Report.AddChapter(Prompts.Instance["RIGHT_BeamCheck_Title"]);

                // The shared force fields must hold side 1's values for this case before the
                // checks below, because every check reads them. Side 2 reloads them further down.
                m_dfV = m_dfV1[i];
                m_dfP = m_dfP1[i];
                m_dfV_proj = m_dfV1_proj[i];
                m_dfP_proj = m_dfP1_proj[i];

                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report, 1, false);
                eJointStatus nBoltStatus1 = checkBolts(Report, BoltPattern1, 1);
                // The status carries across cases. In case 0 it is reset to side 1's bolt result;
                // later a bolt result replaces it only when NotOK; every other check can only
                // lower it. Example: plate NotOK in case 0 and everything OK in case 1 still ends
                // NotOK.
                if (i == 0 || nBoltStatus1 == eJointStatus.eJntStatus_NotOK)
                    nStatus = nBoltStatus1;
                if (checkPlate(Report, BoltPattern1, 1) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkBeam(Report, BoltPattern1, 1) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkCopedBeamWebStrength(Report, 1) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkWeld(Report, BoltPattern1, 1, i) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;

                // The axial check runs only when the projected axial force is positive and not
                // within Utils.Equals tolerance of zero. Zero and negative values skip it.
                if (m_dfP_proj > 0 && !Utils.Equals(m_dfP_proj, 0))
                {
                    if (checkAxialLoad(Report, BoltPattern1) == eJointStatus.eJntStatus_NotOK)
                        nStatus = eJointStatus.eJntStatus_NotOK;
                }

                Report.AddChapter(Prompts.Instance["LEFT_BeamCheck_Title"]);

                m_dfV = m_dfV2[i];
                m_dfP = m_dfP2[i];
                m_dfV_proj = m_dfV2_proj[i];
                m_dfP_proj = m_dfP2_proj[i];

                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report, 2, false);
                // Side 2 runs the same sequence, but its bolt result, like all its other results,
                // can only lower the status.
                if (checkBolts(Report, BoltPattern2, 2) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkPlate(Report, BoltPattern2, 2) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkBeam(Report, BoltPattern2, 2) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkCopedBeamWebStrength(Report, 2) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;
                if (checkWeld(Report, BoltPattern2, 2, i) == eJointStatus.eJntStatus_NotOK)
                    nStatus = eJointStatus.eJntStatus_NotOK;

                if (m_dfP_proj > 0 && !Utils.Equals(m_dfP_proj, 0))
                {
                    if (checkAxialLoad(Report, BoltPattern2) == eJointStatus.eJntStatus_NotOK)
                        nStatus = eJointStatus.eJntStatus_NotOK;
                }
            }

            // After all cases the report receives capacities, weld sizes and the conclusion. Files
            // use the module output name: ".txt" holds the conclusion or the short report
            // depending on m_ConclusionReportFormat, and the detailed report goes to ".rtf" or
            // ".html", the names GetLastReportFilename returns.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nStatus);

            Report.SetDisplayFormula(m_DisplayOptions);

            if (m_ConclusionReportFormat == eTextReportFormat.txt)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            return nStatus;
        }

        //------------------------------------------------------------------------
        public eJointStatus PresizeJoint()
        {
            // Presizing has the same three-object exit as CheckJoint. It also stops when either
            // side has no load cases, after letting checkInputForces report the empty set.
            eJointStatus nStatus = m_DefaultJointStatus;

            if (((m_joint.InputObjects).Count) != 3)
                return nStatus;

            double[] dfPf = new double[m_sCaseName1.Length];
            double[] dfVf = new double[m_sCaseName2.Length];
            bool bShowLoadCaseName = false;

            setDefaultValues(true, out bShowLoadCaseName);

            if (m_sCaseName1.Length == 0 || m_sCaseName2.Length == 0)
            {
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, new string[0]);

                return m_DefaultJointStatus;
            }

            // SetPresizeValues writes starting sizes and row counts into the joint parameters for
            // each side before the loop. Side 2 runs second, so shared parameters such as
            // "PlateThickness" and "BoltsDiameter" end at side 2's presize values whenever that
            // lookup succeeds.
            RectangularBoltPattern BoltPattern1;
            SetPresizeValues(out BoltPattern1, 1);

            RectangularBoltPattern BoltPattern2;
            SetPresizeValues(out BoltPattern2, 2);

            // The whole report is rebuilt and rewritten on every pass. A pass ends the loop only
            // if presizePlate leaves every plate thickness unchanged, and thicknesses only grow
            // between passes, so the last files written reflect the final sizes.
            m_bRedoAllChecking = true;

            while (true == m_bRedoAllChecking)
            {
                JointDesignReport Report = GenerateReportDescription();
                UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) + " 1", AstCrtlDb.Instance.readUPS_PRP(96842) + " 2" });
                UtilsBase.addForcesAtEdges();
                UtilsBase.addLoadingCases(Report, GenericString, dfPf, m_dfP1, m_dfV1, m_sCaseName1);
                UtilsBase.addLoadingCases(Report, GenericString, dfVf, m_dfP2, m_dfV2, m_sCaseName2);
                UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAThroughPlate_NSAModule");

                m_bRedoAllChecking = false;
                // Each pass starts from OK, and any NotOK result lowers it. Unlike CheckJoint, the
                // bolt result cannot raise the status again.
                nStatus = eJointStatus.eJntStatus_OK;
                m_WeldsThickness.Clear();

                for (int i = 0; i < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); i++)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName1[i] + " + " + m_sCaseName2[i]));

                    // j is the side number, 1 and then 2, so it indexes the input objects and
                    // m_ProfilesData directly.
                    for (int j = 1; j < 3; j++)
                    {
                        RectangularBoltPattern BoltPattern;
                        if (j == 1)
                        {
                            Report.AddChapter(Prompts.Instance["RIGHT_BeamCheck_Title"]);

                            // The pattern is rebuilt from the current parameters for each side, so
                            // a diameter chosen earlier in this pass is used. presizeBolts may
                            // replace it through its ref argument.
                            getBoltPattern(out BoltPattern, false, j);

                            m_dfV = m_dfV1[i];
                            m_dfP = m_dfP1[i];
                            m_dfV_proj = m_dfV1_proj[i];
                            m_dfP_proj = m_dfP1_proj[i];
                        }
                        else
                        {
                            Report.AddChapter(Prompts.Instance["LEFT_BeamCheck_Title"]);

                            getBoltPattern(out BoltPattern, false, j);

                            m_dfV = m_dfV2[i];
                            m_dfP = m_dfP2[i];
                            m_dfV_proj = m_dfV2_proj[i];
                            m_dfP_proj = m_dfP2_proj[i];
                        }
                        Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                        checkSecondaryBeamProfile(Report, j, false);
                        if (presizeBolts(Report, ref BoltPattern, j) == eJointStatus.eJntStatus_NotOK)
                            nStatus = eJointStatus.eJntStatus_NotOK;

                        // Plate lengths at the main face are recomputed from the current row
                        // parameters before plate and weld sizing. presizeWeld takes its weld
                        // length from these fields.
                        computePlateHeightAtMainFace4Presize();
                        if (presizePlate(Report, BoltPattern, j) == eJointStatus.eJntStatus_NotOK)
                            nStatus = eJointStatus.eJntStatus_NotOK;
                        if (checkBeam(Report, BoltPattern, j) == eJointStatus.eJntStatus_NotOK)
                            nStatus = eJointStatus.eJntStatus_NotOK;
                        if (checkCopedBeamWebStrength(Report, j) == eJointStatus.eJntStatus_NotOK)
                            nStatus = eJointStatus.eJntStatus_NotOK;
                        if (presizeWeld(Report, j, i) == eJointStatus.eJntStatus_NotOK)
                            nStatus = eJointStatus.eJntStatus_NotOK;

                        // Same axial rule as in CheckJoint. Because of short-circuit evaluation,
                        // checkAxialLoad runs only when the projected axial force is positive.
                        if (m_dfP_proj > 0 && !Utils.Equals(m_dfP_proj, 0) && checkAxialLoad(Report, BoltPattern) == eJointStatus.eJntStatus_NotOK)
                            nStatus = eJointStatus.eJntStatus_NotOK;
                    }
                }

                UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                UtilsBase.addConclusion(Report, nStatus);

                Report.SetDisplayFormula(m_DisplayOptions);

                if (m_ConclusionReportFormat == eTextReportFormat.txt)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

                if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            }

            return nStatus;
        }

        //------------------------------------------------------------------------
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            // Opens the parameters dialog modally for this joint and passes bReadOnly through.
            ThroughPlateParametersDlg dlg = new ThroughPlateParametersDlg();
            dlg.setJoint(this, bReadOnly);
            dlg.ShowDialog();
        }

        //------------------------------------------------------------------------
        public int RecalculateSimpleMaxTorsor
        {
            get
            {
                return m_nRecalculateSimpleMaxTorsor;
            }
            set
            {
                m_nRecalculateSimpleMaxTorsor = value;
            }
        }

        /// <summary>
        /// Returns the formatter built by the latest GenerateReportDescription call, or null before
        /// the first one.
        /// </summary>
        private UnitFormattableString GenericString
        {
            get { return m_UnitFormattableString; }
        }
        //------------------------------------------------------------------------
        private eJointStatus checkBolts(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide)
        {
            // dfEP holds the plate thickness and the side profile's tw; dfSP holds the plate
            // material's Fu and the side profile material's Fu. Index 0 is the plate and index 1
            // the beam, the same order used by the offset arrays below.
            double[] dfSP = new double[2];
            double[] dfEP = new double[2];
            dfEP[0] = m_dfPlateThickness;
            dfEP[1] = m_ProfilesData[nSide].tw;
            dfSP[0] = m_PlateMaterial.Fu;

            double fAlphaAngle = 0;
            // The combined-force angle is computed against input object 1, with the flag true when
            // "BoltsAlignment1" is non-zero.
            if (nSide == 1)
            {
                dfSP[1] = m_ProfilesData[1].Material.Fu;

                if ((int)Utils.getJointParameter(m_joint, "BoltsAlignment1", 0) == 0)
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], false, m_dfP, m_dfV, out fAlphaAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], true, m_dfP, m_dfV, out fAlphaAngle);
            }
            else
            {
                dfSP[1] = m_ProfilesData[2].Material.Fu;

                // Side 2 uses its own alignment unless "SameForOtherSide1" is 1, in which case
                // side 1's value is used. Example: BoltsAlignment1 = 1, BoltsAlignment2 = 0,
                // SameForOtherSide1 = 1 passes true.
                int nBoltsAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment2", 0);
                if ((int)Utils.getJointParameter(m_joint, "SameForOtherSide1", 1) == 1)
                    nBoltsAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment1", 0);
                if (nBoltsAlignment == 0)
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[2], false, m_dfP, m_dfV, out fAlphaAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[2], true, m_dfP, m_dfV, out fAlphaAngle);
            }

            // A "ChangeSide" value above 1 means two identical connection objects, otherwise one.
            // Example: 2 gives 2; 0 or 1 gives 1. Every check in this class derives the count the
            // same way.
            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);

            BoltStrengthCheck BoltsCheck = new BoltStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                                                                 BoltPattern, dfSP, dfEP, false, fAlphaAngle);
            // Offsets at index 0 place the plate pattern at its origin. The beam pattern at index
            // 1 is shifted vertically by getBoltRowsStartDistOffsetToSecBeam and horizontally by
            // minus the side's CutBack. Example: CutBack1 = 10 gives -10.
            BoltsCheck.BoltVerticalTopOffset[0] = 0.0;
            BoltsCheck.BoltVerticalTopOffset[1] = (double)getBoltRowsStartDistOffsetToSecBeam(BoltPattern, nSide);
            BoltsCheck.BoltHorizontalLeftOffset[0] = 0.0;
            if(nSide == 1)
                BoltsCheck.BoltHorizontalLeftOffset[1] = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10));
            else
                BoltsCheck.BoltHorizontalLeftOffset[1] = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10));
            BoltsCheck.ThreadCondition = m_BoltThreadCondition;
            BoltsCheck.BoltStandard = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm")));
            BoltsCheck.BoltMaterial = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material")));
            BoltsCheck.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
            BoltsCheck.UseElasticMethod = m_nBoltCheckMethod;

            // With zero or negative axial force, the bolt check is told only shear exists.
            if (m_dfP < 0 || Utils.Equals(m_dfP, 0))
                BoltsCheck.OnlyShearForceExists = true;

            // The check receives the resultant of V and P plus both projected components. Example:
            // V = 30, P = 40 gives a resultant of 50.
            if (BoltsCheck.Check(Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP), m_dfP_proj, m_dfV_proj, m_dfV) != CheckState.eFine)
                return eJointStatus.eJntStatus_NotOK;

            return eJointStatus.eJntStatus_OK;
        }

        //------------------------------------------------------------------------
        private eJointStatus checkPlate(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide)
        {
            // fVertGrossDist sums every IntermedDistRows entry, index 0 included, giving the
            // pattern's full row span. Example: entries 0, 75, 50, 75 and 40 sum to 240.
            double fNetWidthThreshold = m_ProfilesData[nSide].tw;
            double fVertGrossDist = 0;
            for (int i = 0; i < BoltPattern.IntermedDistRows.Length; i++)
                fVertGrossDist += BoltPattern.IntermedDistRows[i];

            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            PlateStrengthCheck PlateCheck = new PlateStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, fNetWidthThreshold, fVertGrossDist, m_PlateMaterial);
            // The plate check uses only the projected shear.
            PlateCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            if (PlateCheck.Check(m_dfV_proj) != CheckState.eFine)
                return eJointStatus.eJntStatus_NotOK;

            return eJointStatus.eJntStatus_OK;
        }

        //------------------------------------------------------------------------
        private eJointStatus checkBeam(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide)
        {
            // The beam check uses this side's height from m_dfSecBeam1MinHeight or
            // m_dfSecBeam2MinHeight, minus CutBack as the horizontal offset, and the same vertical
            // offset as checkBolts, so both checks see the bolts in the same place.
            double fPlateThickness = m_dfPlateThickness;
            double fFlangeWidthThreshold = m_ProfilesData[nSide].tw;

            Report.AddChapter(Prompts.Instance["JCheck_BeamChecking"]);

            BeamStrengthCheck BeamCheck;
            if (nSide == 1)
            {
                BeamCheck = new BeamStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, fFlangeWidthThreshold, fPlateThickness, m_dfSecBeam1MinHeight, m_ProfilesData[1].Material, true);
                BeamCheck.BoltHorizontalLeftOffset = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10d));
            }
            else
            {
                BeamCheck = new BeamStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, fFlangeWidthThreshold, fPlateThickness, m_dfSecBeam2MinHeight, m_ProfilesData[2].Material, true);
                BeamCheck.BoltHorizontalLeftOffset = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10d));
            }

            BeamCheck.BoltVerticalTopOffset = (double)getBoltRowsStartDistOffsetToSecBeam(BoltPattern, nSide);
            if (BeamCheck.Check(m_dfV_proj) != CheckState.eFine)
                return eJointStatus.eJntStatus_NotOK;

            return eJointStatus.eJntStatus_OK;
        }

        //------------------------------------------------------------------------
        private eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nSide)
        {
            // Checks the coped web of one secondary beam. It skips the check when the beam has no
            // effective cope and otherwise builds CopedBeamWebStrengthCheck from the cope fields
            // and an elastic modulus value.
            string sMaterialName;
            double nCutBack;
            int nTopCopeType;
            int nBottomCopeType;

            if (nSide == 1)
            {
                sMaterialName = m_ProfilesData[1].Material.MaterialName;

                nCutBack = Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10d));

                // Cope types come from "TopCopeTS" and "TopCopeBS" with the side suffix. Side 1
                // passes double defaults and side 2 int defaults; both are cast to int.
                nTopCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeTS1", 0d);
                nBottomCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeBS1", 0d);
            }
            else
            {
                sMaterialName = m_ProfilesData[2].Material.MaterialName;

                nCutBack = Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10d));

                nTopCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeTS2", 0);
                nBottomCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeBS2", 0);
            }

            double nBeamWebHeight = m_ProfilesData[nSide].H;
            double nBeamWebThickness = m_ProfilesData[nSide].tw;

            // A type above 1 zeroes the fields themselves, not copies. Later calls in the same
            // run, such as getBoltRowsStartDistOffsetToSecBeam reading the top cope depth,
            // therefore also see no cope.
            if (nBottomCopeType > 1)
            {
                if (nSide == 1)
                    m_dfBottomCopeDepth1 = m_dfBottomCopeLength1 = 0;
                else
                    m_dfBottomCopeDepth2 = m_dfBottomCopeLength2 = 0;
            }
            if (nTopCopeType > 1)
            {
                if (nSide == 1)
                    m_dfTopCopeDepth1 = m_dfTopCopeLength1 = 0;
                else
                    m_dfTopCopeDepth2 = m_dfTopCopeLength2 = 0;
            }

            // Returns OK with no report chapter when neither cope counts. A cope counts only when
            // its type is at most 1 and both depth and length are positive beyond tolerance.
            // Example: top depth 30 with length 0 and bottom type 2 skip the check.
            if (nSide == 1)
            {
                if (nTopCopeType > 1 || m_dfTopCopeDepth1 < 0 || Utils.Equals(m_dfTopCopeDepth1, 0) || m_dfTopCopeLength1 < 0 || Utils.Equals(m_dfTopCopeLength1, 0))
                {
                    if (nBottomCopeType > 1 || m_dfBottomCopeDepth1 < 0 || Utils.Equals(m_dfBottomCopeDepth1, 0) || m_dfBottomCopeLength1 < 0 || Utils.Equals(m_dfBottomCopeLength1, 0))
                        return eJointStatus.eJntStatus_OK;
                }
            }

            if (nSide == 2)
            {
                if (nTopCopeType > 1 || m_dfTopCopeDepth2 < 0 || Utils.Equals(m_dfTopCopeDepth2, 0) || m_dfTopCopeLength2 < 0 || Utils.Equals(m_dfTopCopeLength2, 0))
                {
                    if (nBottomCopeType > 1 || m_dfBottomCopeDepth2 < 0 || Utils.Equals(m_dfBottomCopeDepth2, 0) || m_dfBottomCopeLength2 < 0 || Utils.Equals(m_dfBottomCopeLength2, 0))
                        return eJointStatus.eJntStatus_OK;
                }
            }

            // The reference point is found the same way as in setDefaultValues. A line along the
            // secondary's cut CS Z axis through its origin is intersected with the main member
            // body; the last hit after sorting along Z is used, or the CS origin if there is none.
            ICS3d beamCS = null;
            eBeamEnd nBeamEnd = default(eBeamEnd);
            ((IBeam)m_joint.InputObjects[nSide]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref beamCS, ref nBeamEnd, true);

            ILine3d insPointInsertionLine = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
            insPointInsertionLine.CreateFromVectorAndPoint(beamCS.Origin, beamCS.ZAxis);
            IPoint3dArray points = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eMid).intersectWithLine(insPointInsertionLine);
            Utils.SortPoints(ref points, beamCS.ZAxis);
            IPoint3d pOrigCS = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            pOrigCS.setFrom(beamCS.Origin);
            if (points.Count > 0)
                pOrigCS.setFrom(points[points.Count - 1]);

            Report.AddChapter(Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);

            CopedBeamWebStrengthCheck BeamCheck;
            if (nSide == 1)
            {
                BeamCheck = new CopedBeamWebStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, sMaterialName, nCutBack, m_dfTopCopeLength1, m_dfBottomCopeLength1, m_dfTopCopeDepth1, m_dfBottomCopeDepth1, nBeamWebHeight, nBeamWebThickness);
                BeamCheck.Snet = ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[1], m_dfTopCopeDepth1, m_dfBottomCopeDepth1, pOrigCS);
            }
            else
            {
                BeamCheck = new CopedBeamWebStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, sMaterialName, nCutBack, m_dfTopCopeLength2, m_dfBottomCopeLength2, m_dfTopCopeDepth2, m_dfBottomCopeDepth2, nBeamWebHeight, nBeamWebThickness);
                BeamCheck.Snet = ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[2], m_dfTopCopeDepth2, m_dfBottomCopeDepth2, pOrigCS);
            }

            // The coped web is checked against the projected shear only.
            if (BeamCheck.Check(m_dfV_proj) != CheckState.eFine)
                return eJointStatus.eJntStatus_NotOK;

            return eJointStatus.eJntStatus_OK;
        }

        //------------------------------------------------------------------------
        private eJointStatus checkWeld(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorIndex)
        {
            // The weld size comes from "ThicknessAtMain", and the weld length is this side's plate
            // length at the main face.
            double fWeldSize = Convert.ToDouble(Utils.getJointParameter(m_joint, "ThicknessAtMain", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness")));
            double fWeldLength;
            if (nSide == 1)
                fWeldLength = m_dfPlateHeightAtMainFace1;

            else
                fWeldLength = m_dfPlateHeightAtMainFace2;

            int nNumberOfWeldsEffectivePerimeter = 1;
            int nInternalCornerRadius = -1;
            // The weld joins the plate to the main member, so the leg array holds the plate
            // thickness and the main profile's tw, and the base array holds the two Fu values in
            // the same order.
            double[] arrLegExtXY = new double[2];
            double[] arrBaseExtXY = new double[2];
            arrLegExtXY[0] = m_dfPlateThickness;
            arrLegExtXY[1] = m_ProfilesData[0].tw;
            arrBaseExtXY[0] = m_PlateMaterial.Fu;
            arrBaseExtXY[1] = m_ProfilesData[0].Material.Fu;

            // The first created object whose role name is "Weld#11" or "Weld#21" decides. An
            // IsCombiWelding result other than -1 raises the effective perimeter count to 2; no
            // such weld leaves it at 1.
            for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
            {
                if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#11" || m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#21")
                {
                    nInternalCornerRadius = ((IWeld)m_joint.CreatedObjects[i]).IsCombiWelding();
                    break;
                }
            }

            if (nInternalCornerRadius != -1)
                nNumberOfWeldsEffectivePerimeter = 2;

            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            WeldStrengthCheck WeldCheck = new WeldStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), Report,
                                                                m_NAStandard, m_DesignSystem, fWeldLength, fWeldSize, m_dfFEXX,
                                                                nNumberOfWeldsEffectivePerimeter, arrLegExtXY, arrBaseExtXY, true);
            WeldCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            // The maximum weld size is not checked here, and the weld is checked against the
            // resultant of V and P.
            WeldCheck.doCheckMaxWeldSize = false;
            eJointStatus nRetStatus = WeldCheck.Check(Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP)) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;

            // Only case 0 records a size, so the conclusion lists one weld entry per side however
            // many load cases were checked.
            if (nTorsorIndex == 0)
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldChecking"], Thickness = fWeldSize });

            return nRetStatus;
        }

        //------------------------------------------------------------------------
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPattern)
        {
            // The main profile's tw is passed as the column thickness. The same pattern goes in
            // both pattern arguments, and prying is off with the plate treated as the loaded
            // object.
            double fColumnThickness = m_ProfilesData[0].tw;
            string sBoltsStandard = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm")));
            string sBoltsMaterial = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material")));

            AxialLoadCheck pAxialCheck = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, BoltPattern, m_dfPlateThickness, m_PlateMaterial, sBoltsStandard, sBoltsMaterial, fColumnThickness);
            pAxialCheck.PryingCheck = false;
            pAxialCheck.ObjectStrengthOnAxialLoad = true;
            pAxialCheck.ObjectIsPlate = true;
            pAxialCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;

            if (pAxialCheck.Check(m_dfP_proj) != CheckState.eFine)
                return eJointStatus.eJntStatus_NotOK;

            return eJointStatus.eJntStatus_OK;
        }

        //------------------------------------------------------------------------
        private eJointStatus presizeBolts(JointDesignReport Report, ref RectangularBoltPattern BoltPattern, int nSide)
        {
            // Starts NotOK so the loop runs at least once. It then tries successive bolt diameters
            // until the bolt check passes or no further diameter is returned.
            eJointStatus bStatus = eJointStatus.eJntStatus_NotOK;
            double[] dfSP = new double[2];
            double[] dfEP = new double[2];
            int nNForBeamSide;
            double fAlphaAngle = 0;
            // The entry diameter, and the row count read below, are kept so both can be restored
            // if no diameter passes.
            double dfStartBDBoltDiameter = m_dfBoltDiameter;
            string sBoltsStandard = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm")));
            string sBoltSetType = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur")));
            string sBoltStrengthGrade = Convert.ToString(Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material")));

            dfEP[0] = m_dfPlateThickness;
            dfEP[1] = m_ProfilesData[nSide].tw;
            dfSP[0] = m_PlateMaterial.Fu;

            if (nSide == 1)
            {
                nNForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines1", 2);
                dfSP[1] = m_ProfilesData[1].Material.Fu;
                if ((int)Utils.getJointParameter(m_joint, "BoltsAlignment1", 0) == 0)
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], false, m_dfP, m_dfV, out fAlphaAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], true, m_dfP, m_dfV, out fAlphaAngle);
            }
            else
            {
                nNForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines2", 2);
                dfSP[1] = m_ProfilesData[2].Material.Fu;
                int nBoltsAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment2", 0);
                if ((int)Utils.getJointParameter(m_joint, "SameForOtherSide1", 1) == 1)
                    nBoltsAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment1", 0);
                if (nBoltsAlignment == 0)
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[2], false, m_dfP, m_dfV, out fAlphaAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[2], true, m_dfP, m_dfV, out fAlphaAngle);
            }

            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            bool bBDNotFound = true;

            // Trial checks write into a scratch report, so failed attempts never reach the real
            // report. Only the scratch report's last chapter is copied across at the end.
            JointDesignReport reportForChecking = new JointDesignReport(new UnitsManager(m_joint.Units));
            reportForChecking.Name = Prompts.Instance["CurrentReport"];
            reportForChecking.AddLoadCase("");
            // Each pass rebuilds the pattern from m_dfBoltDiameter and checks it. On failure the
            // next available diameter for the bolt standard, set and grade is written to the
            // parameter and the field, so the next pass uses it. The loop also stops when that
            // call sets bBDNotFound to false.
            while (bStatus != eJointStatus.eJntStatus_OK && bBDNotFound)
            {
                getBoltPattern(out BoltPattern, false, nSide);

                reportForChecking.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                reportForChecking.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltsCheck = new BoltStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), reportForChecking, m_NAStandard, m_DesignSystem,
                                                                     BoltPattern, dfSP, dfEP, false, fAlphaAngle);
                // Marks the check as a presize trial, not a final check.
                BoltsCheck.UsedForChecking = false;

                BoltsCheck.BoltVerticalTopOffset[0] = 0.0;
                BoltsCheck.BoltVerticalTopOffset[1] = (double)getBoltRowsStartDistOffsetToSecBeam(BoltPattern, nSide);
                BoltsCheck.BoltHorizontalLeftOffset[0] = 0.0;
                if (nSide == 1)
                    BoltsCheck.BoltHorizontalLeftOffset[1] = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10d));
                else
                    BoltsCheck.BoltHorizontalLeftOffset[1] = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10d));
                BoltsCheck.ThreadCondition = m_BoltThreadCondition;
                BoltsCheck.BoltStandard = sBoltsStandard;
                BoltsCheck.BoltMaterial = sBoltStrengthGrade;
                BoltsCheck.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
                BoltsCheck.UseElasticMethod = m_nBoltCheckMethod;

                if (m_dfP < 0 || Utils.Equals(m_dfP, 0))
                    BoltsCheck.OnlyShearForceExists = true;
                bStatus = BoltsCheck.Check(Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP), m_dfP_proj, m_dfV_proj, m_dfV) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;
                if (bStatus != eJointStatus.eJntStatus_OK)
                {
                    double dfCurrentBoltDiameter = m_dfBoltDiameter;
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltsStandard, sBoltSetType, sBoltStrengthGrade, dfCurrentBoltDiameter, out bBDNotFound);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // If no diameter passed, the entry diameter and the entry "Gr1Lines" count are
            // restored, and the pattern is rebuilt and rechecked. The caller's pattern, passed by
            // ref, and the report then show the entry state.
            if (bStatus != eJointStatus.eJntStatus_OK)
            {
                m_joint.SetJointParam(dfStartBDBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfStartBDBoltDiameter;

                if (nSide == 1)
                    m_joint.SetJointParam(nNForBeamSide, "Gr1Lines1");
                else
                    m_joint.SetJointParam(nNForBeamSide, "Gr1Lines2");

                BoltPattern.BoltDiameter = m_dfBoltDiameter;
                getBoltPattern(out BoltPattern, false, nSide);

                reportForChecking.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                reportForChecking.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltsCheck = new BoltStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), reportForChecking, m_NAStandard, m_DesignSystem, 
                                                                     BoltPattern, dfSP, dfEP, false, fAlphaAngle);
                BoltsCheck.UsedForChecking = false;

                BoltsCheck.BoltVerticalTopOffset[0] = 0.0;
                BoltsCheck.BoltVerticalTopOffset[1] = (double)getBoltRowsStartDistOffsetToSecBeam(BoltPattern, nSide);
                BoltsCheck.BoltHorizontalLeftOffset[0] = 0.0;
                if (nSide == 1)
                    BoltsCheck.BoltHorizontalLeftOffset[1] = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10d));
                else
                    BoltsCheck.BoltHorizontalLeftOffset[1] = -Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10d));
                BoltsCheck.ThreadCondition = m_BoltThreadCondition;
                BoltsCheck.BoltStandard = sBoltsStandard;
                BoltsCheck.BoltMaterial = sBoltStrengthGrade;
                BoltsCheck.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
                BoltsCheck.UseElasticMethod = m_nBoltCheckMethod;

                if (m_dfP < 0 || Utils.Equals(m_dfP, 0))
                    BoltsCheck.OnlyShearForceExists = true;
                bStatus = BoltsCheck.Check(Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP), m_dfP_proj, m_dfV_proj, m_dfV) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;
            }
            else
            {
                // On success the passing diameter is kept in the field and the joint parameter.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Capacity values from the scratch report are carried over. A placeholder chapter is
            // added to Report and then replaced with the scratch report's last chapter, so only
            // the final attempt appears.
            Report.ConnectionCapacity.setNecessaryValuesFrom(reportForChecking.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = reportForChecking.Chapter[reportForChecking.Chapter.Length - 1];

            return bStatus;
        }

        //------------------------------------------------------------------------
        private eJointStatus presizePlate(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide)
        {
            // Starts NotOK and keeps the entry thickness so it can be restored if no thickness
            // passes.
            eJointStatus nStatus = eJointStatus.eJntStatus_NotOK;

            double nPlateThicknessStartingValue = m_dfPlateThickness;
            double fNetWidthThreshold = m_ProfilesData[nSide].tw;
            double fVertGrossDist = 0;

            for (int i = 0; i < BoltPattern.IntermedDistRows.Length; i++)
                fVertGrossDist += BoltPattern.IntermedDistRows[i];

            JointDesignReport reportForChecking = new JointDesignReport(new UnitsManager(m_joint.Units));
            reportForChecking.Name = Prompts.Instance["CurrentReport"];
            reportForChecking.AddLoadCase("");

            // Tries up to 10 thicknesses. After each failure the thickness grows by 1/16 inch in
            // millimetres (1.5875) for SI, or by 1 otherwise. Example: an SI start of 6 tries 6,
            // 7.5875, 9.175 and so on.
            int i2 = 0;
            while (nStatus != eJointStatus.eJntStatus_OK && i2 < 10)
            {
                reportForChecking.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                reportForChecking.ConnectionCapacity.resetValues();
                PlateStrengthCheck PlateCheck = new PlateStrengthCheck(new UnitsManager(m_joint.Units), reportForChecking, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, fNetWidthThreshold, fVertGrossDist, m_PlateMaterial);
                nStatus = PlateCheck.Check(m_dfV_proj) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;
                if (nStatus != eJointStatus.eJntStatus_OK)
                {
                    if (m_DesignSystem == DesignSystem.SI)
                        m_dfPlateThickness += 1 / 16d * 25.4d;
                    else
                        m_dfPlateThickness += 1;
                }
                ++i2;
            }
            // If none passes, the entry thickness is restored in the parameter and the field, and
            // checked once more so the report shows that state.
            if (nStatus != eJointStatus.eJntStatus_OK)
            {
                m_joint.SetJointParam(nPlateThicknessStartingValue, "PlateThickness");
                m_dfPlateThickness = nPlateThicknessStartingValue;

                reportForChecking.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                reportForChecking.ConnectionCapacity.resetValues();
                PlateStrengthCheck PlateCheck = new PlateStrengthCheck(new UnitsManager(m_joint.Units), reportForChecking, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, fNetWidthThreshold, fVertGrossDist, m_PlateMaterial);
                nStatus = PlateCheck.Check(m_dfV_proj) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;
            }
            else
            {
                // On success the thickness is stored. A change sets m_bRedoAllChecking, because
                // checks already run in this pass used the old thickness, and PresizeJoint then
                // repeats the pass.
                m_joint.SetJointParam(m_dfPlateThickness, "PlateThickness");

                if (!Utils.Equals(m_dfPlateThickness, nPlateThicknessStartingValue))
                    m_bRedoAllChecking = true;
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(reportForChecking.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = reportForChecking.Chapter[reportForChecking.Chapter.Length - 1];

            return nStatus;
        }

        //------------------------------------------------------------------------
        private eJointStatus presizeWeld(JointDesignReport Report, int nSide, int nTorsorIndex)
        {
            // Starts NotOK and reads the entry weld size, which is restored if no size passes.
            eJointStatus nStatus = eJointStatus.eJntStatus_NotOK;
            double nWeldSizeOnMainStartValue = Convert.ToDouble(Utils.getJointParameter(m_joint, "ThicknessAtMain", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness")));
            double fWeldSize = nWeldSizeOnMainStartValue;
            double fWeldLength;
            if (nSide == 1)
                fWeldLength = m_dfPlateHeightAtMainFace1;
            else
                fWeldLength = m_dfPlateHeightAtMainFace2;

            int nNumberOfWeldsEffectivePerimeter = 1;
            double[] arrLegExtXY = new double[2];
            double[] arrBaseExtXY = new double[2];

            arrLegExtXY[0] = m_dfPlateThickness;
            arrLegExtXY[1] = m_ProfilesData[0].tw;
            arrBaseExtXY[0] = m_PlateMaterial.Fu;
            arrBaseExtXY[1] = m_ProfilesData[0].Material.Fu;

            //---------------- TRK or RK=0 (pg4-108 and pg4-114 LRFD)
            double testThickness = 0;
            // A closed-form estimate gives the starting size: resultant / (factor * weld count *
            // 0.6 * FEXX * cos 45° * length). For LRFD the factor 0.75 multiplies; for ASD the
            // product is divided by 2. Example: resultant 50, FEXX 70, length 10, one weld gives
            // 50 / 222.7 ≈ 0.22 (LRFD) or 50 / 148.5 ≈ 0.34 (ASD).
            if (m_NAStandard == NAStandard.LRFD)
            {
                double RwDividedByMainWeldSize = 0.75; // pg f4-23
                testThickness = Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP) / (RwDividedByMainWeldSize * nNumberOfWeldsEffectivePerimeter * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * fWeldLength);
            }
            else
            {
                double RnDividedbyMainWeldSize = 2;
                testThickness = Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP) / (nNumberOfWeldsEffectivePerimeter * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * fWeldLength / RnDividedbyMainWeldSize);
            }

            // The starting size is never below the size already set on the joint.
            if (fWeldSize < testThickness)
                fWeldSize = testThickness;

            int i2 = 0;
            JointDesignReport reportForChecking = new JointDesignReport(new UnitsManager(m_joint.Units));
            reportForChecking.Name = Prompts.Instance["CurrentReport"];
            reportForChecking.AddLoadCase("");
            // Same 10-step search as presizePlate: 1.5875 per step in SI, otherwise 1. A weld
            // change does not set m_bRedoAllChecking.
            while (nStatus != eJointStatus.eJntStatus_OK && i2 < 10)
            {
                reportForChecking.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                reportForChecking.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldCheck = new WeldStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), reportForChecking,
                                                                    m_NAStandard, m_DesignSystem, fWeldLength, fWeldSize, m_dfFEXX,
                                                                    nNumberOfWeldsEffectivePerimeter, arrLegExtXY, arrBaseExtXY, true);
                WeldCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
                WeldCheck.doCheckMaxWeldSize = false;
                nStatus = WeldCheck.Check(Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP)) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;

                if (nStatus != eJointStatus.eJntStatus_OK)
                {
                    if (m_DesignSystem == DesignSystem.SI)
                        fWeldSize += 1 / 16d * 25.4d;
                    else
                        fWeldSize++;
                }

                ++i2;
            }

            // When no weld size passes within 10 steps, the size read on entry is restored and
            // checked again, and that size goes into m_WeldsThickness below.
            if (nStatus != eJointStatus.eJntStatus_OK)
            {
                // The entry size is written back to "ThicknessAtMain" before the recheck.
                m_joint.SetJointParam(nWeldSizeOnMainStartValue, "ThicknessAtMain");
                fWeldSize = nWeldSizeOnMainStartValue;

                reportForChecking.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                reportForChecking.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldCheck = new WeldStrengthCheck(NAJoints.ThroughPlate, new UnitsManager(m_joint.Units), reportForChecking,
                                                                    m_NAStandard, m_DesignSystem, fWeldLength, nWeldSizeOnMainStartValue, m_dfFEXX,
                                                                    nNumberOfWeldsEffectivePerimeter, arrLegExtXY, arrBaseExtXY, true);
                WeldCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
                WeldCheck.doCheckMaxWeldSize = false;
                nStatus = WeldCheck.Check(Math.Sqrt(m_dfV * m_dfV + m_dfP * m_dfP)) == CheckState.eFine ? eJointStatus.eJntStatus_OK : eJointStatus.eJntStatus_NotOK;
            }
            else
                m_joint.SetJointParam(fWeldSize, "ThicknessAtMain");
            
            // Capacity values and the last scratch chapter are carried into Report, as in
            // presizeBolts.
            Report.ConnectionCapacity.setNecessaryValuesFrom(reportForChecking.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = reportForChecking.Chapter[reportForChecking.Chapter.Length - 1];

            // Records the size that ended the search for case 0: the passing size, or the restored
            // entry size.
            if (nTorsorIndex == 0)
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldChecking"], Thickness = fWeldSize });

            return nStatus;
        }

        //----------------------------------------------------------------------
        private void checkSecondaryBeamProfile(JointDesignReport Report, int nSide, bool bShowBeamSide)
        {
            // BeamSide is 0 unless bShowBeamSide is set, in which case the side number is passed.
            ProfileStrengthCheck SectionCheck = new ProfileStrengthCheck(new UnitsManager(m_joint.Units), Report, m_ProfilesData[nSide]);
            SectionCheck.BeamSide = bShowBeamSide ? nSide : 0;

            SectionCheck.Check();
        }

        //----------------------------------------------------------------------
        private void computeCopeData(double dTopCopeLength, double dBottomCopeLength, double dTopCopeDepth, double dBottomCopeDepth, int nSide)
        {
            // Measures the secondary beam's height and its top and bottom cope sizes at the
            // connected end by intersecting lines with its coped and uncoped bodies. It stores the
            // results in the side's fields and refreshes the plate lengths.
            IBeam pMainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam pBeamSide = (IBeam)m_joint.InputObjects[nSide];

            ICS3d OrigCS = null;
            eBeamEnd nBeamEnd = default(eBeamEnd);
            // Direction vectors start from the start CS X axis, and the cut-end CS from the start
            // CS. A beam-shortening feature on the connected end (nBeamEnd from getCutOuterCS)
            // replaces DirY and the CS; if several match, the last one wins.
            IVector3d DirZ = pBeamSide.PhysicalCSStart.XAxis, DirX, DirY;
            ICS3d CSBeamCutEnd;
            DirX = pBeamSide.PhysicalCSStart.XAxis;
            DirY = pBeamSide.PhysicalCSStart.XAxis;
            CSBeamCutEnd = pBeamSide.PhysicalCSStart;
            pBeamSide.getCutOuterCS(true, pMainBeam, -1, ref OrigCS, ref nBeamEnd, true);

            for (int i = 0; i < pBeamSide.getFeatures().Count; i++)
            {
                if ((int)pBeamSide.getFeatures()[i].Type == (int)eFeatureType.eBeamShorteningFt && ((IBeamShortening)pBeamSide.getFeatures()[i]).BeamEnd == nBeamEnd)
                {
                    DirY = ((IBeamShortening)pBeamSide.getFeatures()[i]).Normal;
                    CSBeamCutEnd = ((IBeamShortening)pBeamSide.getFeatures()[i]).cs;
                }
            }

            // When the connection is at eEnd, DirX and DirZ are negated.
            if (nBeamEnd == eBeamEnd.eEnd)
            {
                DirX.Multiply(-1);
                DirZ.Multiply(-1);
            }

            // The cut-end origin is moved 0.001 units against DirZ before the cut plane is built
            // through it with normal DirY.
            IPoint3d pBeamOrigCS = CSBeamCutEnd.Origin;
            DirZ.Multiply(-0.001);
            pBeamOrigCS.Add(DirZ);

            // Three planes are used below: the cut plane at the shortened end, a plane through the
            // mid CS normal to its X axis for depths, and a plane normal to its Z axis for
            // lengths.
            DSCGEOMCOMLib.plane BeamCutPlane = new DSCGEOMCOMLib.planeClass();
            BeamCutPlane.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)pBeamOrigCS, (DSCGEOMCOMLib.Vector3d)DirY);

            DSCGEOMCOMLib.plane MidlineBeamPlane = new DSCGEOMCOMLib.planeClass();
            MidlineBeamPlane.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)pBeamSide.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)pBeamSide.PhysicalCSMid.XAxis);

            DSCGEOMCOMLib.plane ProjectOverMainBeamPlane = new DSCGEOMCOMLib.planeClass();
            ProjectOverMainBeamPlane.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)pBeamSide.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)pBeamSide.PhysicalCSMid.ZAxis);

            IPoint3d BeamCSMid = pBeamSide.PhysicalCSMid.Origin;
            // For "W", "C" and "U" sections of m_ProfilesData[1], the top reference axis point
            // replaces the mid origin as the start of pLine. It is then projected onto the cut
            // plane along DirX.
            if (m_ProfilesData[1].SectionShape == "W" || m_ProfilesData[1].SectionShape == "C" || m_ProfilesData[1].SectionShape == "U")
            {
                IVector3d vDirAux;
                pBeamSide.getRefAxisWCS(eProfRefAxis.eProfJalranix_TopRef, out BeamCSMid, out vDirAux);
            }
            BeamCSMid.Project((IPlane)BeamCutPlane, DirX);

            // Both lines run along the mid Z axis projected into the cut plane. pLine, through the
            // reference point, is intersected with the uncoped body (eNoCope); pLineV, through the
            // mid origin, with the coped body (eMid).
            DSCGEOMCOMLib.Line3d pLine = new DSCGEOMCOMLib.Line3dClass();
            DSCGEOMCOMLib.Line3d pLineV = new DSCGEOMCOMLib.Line3dClass();
            IVector3d pVector = pBeamSide.PhysicalCSMid.ZAxis;
            pVector.Project((IPlane)BeamCutPlane);
            pLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)BeamCSMid, (DSCGEOMCOMLib.Vector3d)pVector);
            pLineV.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)pBeamSide.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)pVector);

            IAstModeler pBeamModeler = pBeamSide.getAstModeler(eBodyContext.eMid);
            IAstModeler pBeamModelerNCM = pBeamSide.getAstModeler(eBodyContext.eNoCope);

            IPoint3dArray pIntersectionPointsArrayForGetMinBeamDepth = pBeamModeler.intersectWithLine((ILine3d)pLineV);
            IPoint3dArray pIntersectionPointsArray = pBeamModelerNCM.intersectWithLine((ILine3d)pLine);

            // Only the coped-body hits are projected onto the cut plane.
            for (int i = 0; i < pIntersectionPointsArrayForGetMinBeamDepth.Count; i++)
                pIntersectionPointsArrayForGetMinBeamDepth[i].Project((IPlane)BeamCutPlane, DirX);
            // Both hit sets are needed. The height is the distance between the first and last
            // uncoped hits. The depths are the differences between the outermost hits of the two
            // sets, projected into the midline plane. Example: uncoped hits at 0 and 400, coped
            // hits at 30 and 400 give a top depth of 30 and a bottom depth of 0.
            if (pIntersectionPointsArray.Count > 0 && pIntersectionPointsArrayForGetMinBeamDepth.Count > 0)
            {
                if (nSide == 1)
                    m_dfSecBeam1MinHeight = pIntersectionPointsArray[0].DistanceTo(pIntersectionPointsArray[pIntersectionPointsArray.Count - 1]);
                else
                    m_dfSecBeam2MinHeight = pIntersectionPointsArray[0].DistanceTo(pIntersectionPointsArray[pIntersectionPointsArray.Count - 1]);

                Utils.SortPoints(ref pIntersectionPointsArrayForGetMinBeamDepth, pVector);
                Utils.SortPoints(ref pIntersectionPointsArray, pVector);

                pVector = pIntersectionPointsArray[0].Subtract(pIntersectionPointsArrayForGetMinBeamDepth[0]);
                pVector.Project((IPlane)MidlineBeamPlane);
                dTopCopeDepth = pVector.Length;

                pVector = pIntersectionPointsArray[pIntersectionPointsArray.Count - 1].Subtract(pIntersectionPointsArrayForGetMinBeamDepth[pIntersectionPointsArrayForGetMinBeamDepth.Count - 1]);
                pVector.Project((IPlane)MidlineBeamPlane);
                dBottomCopeDepth = pVector.Length;
            }

            // For each outermost coped point, a line along DirX is intersected with the uncoped
            // body. The nearest hit after sorting gives the cope length, projected into the plane
            // normal to the mid Z axis.
            if (pIntersectionPointsArrayForGetMinBeamDepth.Count > 0)
            {
                pLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)pIntersectionPointsArrayForGetMinBeamDepth[0], (DSCGEOMCOMLib.Vector3d)DirX);
                IPoint3dArray pIPNCM = pBeamModelerNCM.intersectWithLine((ILine3d)pLine);
                if (pIPNCM.Count > 0)
                {
                    Utils.SortPoints(ref pIPNCM, DirX);
                    pVector = pIPNCM[0].Subtract(pIntersectionPointsArrayForGetMinBeamDepth[0]);
                    pVector.Project((IPlane)ProjectOverMainBeamPlane);
                    dTopCopeLength = pVector.Length;
                }

                pLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)pIntersectionPointsArrayForGetMinBeamDepth[pIntersectionPointsArrayForGetMinBeamDepth.Count - 1], (DSCGEOMCOMLib.Vector3d)DirX);
                IPoint3dArray pBottomIP = pBeamModelerNCM.intersectWithLine((ILine3d)pLine);
                if (pBottomIP.Count > 0)
                {
                    Utils.SortPoints(ref pBottomIP, DirX);

                    pVector = pBottomIP[0].Subtract(pIntersectionPointsArrayForGetMinBeamDepth[pIntersectionPointsArrayForGetMinBeamDepth.Count - 1]);
                    pVector.Project((IPlane)ProjectOverMainBeamPlane);
                    dBottomCopeLength = pVector.Length;
                }
            }

            // Values not measured keep the caller's starting values, because the parameters are
            // plain copies of the current fields.
            if (nSide == 1)
            {
                m_dfTopCopeLength1 = dTopCopeLength;
                m_dfBottomCopeLength1 = dBottomCopeLength;
                m_dfTopCopeDepth1 = dTopCopeDepth;
                m_dfBottomCopeDepth1 = dBottomCopeDepth;
            }
            else
            {
                m_dfTopCopeLength2 = dTopCopeLength;
                m_dfBottomCopeLength2 = dBottomCopeLength;
                m_dfTopCopeDepth2 = dTopCopeDepth;
                m_dfBottomCopeDepth2 = dBottomCopeDepth;
            }

            // Plate lengths at the main face are refreshed after the copes change.
            computePlateHeightAtMainFace4Presize();
        }

        //----------------------------------------------------------------------
        private void getBoltPattern(out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows, int nSide)
        {
            // Builds a side's RectangularBoltPattern from the joint parameters and the current
            // m_dfBoltDiameter. The presize loops therefore see a new diameter as soon as the
            // field changes.
            double dfBoltDiameter = m_dfBoltDiameter;
            int bLimitBoltsForScallop = (int)Utils.getJointParameter(m_joint, "SameOtherSide1", 1);
            int bSameForOtherSide = (int)Utils.getJointParameter(m_joint, "SameForOtherSide1", 1);

            int nNForBeamSide;
            int nNForOtherBeamSide;
            int nBCType;
            int nNumberOfBolts;
            double dfVEdgeDist;
            double dfIntermediatyVerticalDist;
            double dfVEdgeDistEnd;

            // Layout and column parameters come from side 1's keys when building side 1, or when
            // "SameForOtherSide1" is 1.
            if (nSide == 1 || bSameForOtherSide == 1)
            {
                nBCType = (int)Utils.getJointParameter(m_joint, "Layout1", 0);
                _ = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateLength1", 0d));
                _ = (int)Utils.getJointParameter(m_joint, "BoltsAlignment1", 0);
                _ = (int)Utils.getJointParameter(m_joint, "BoltStagger1", 0);
                dfVEdgeDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistance1", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
                nNumberOfBolts = (int)Utils.getJointParameter(m_joint, "NumberOfBolts1", 2);
                dfIntermediatyVerticalDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "IntermediateDistance1", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Dx")));
                dfVEdgeDistEnd = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistanceEnd1", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
            }
            else
            {
                nBCType = (int)Utils.getJointParameter(m_joint, "Layout2", 0);
                _ = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateLength2", 0d));
                _ = (int)Utils.getJointParameter(m_joint, "BoltsAlignment2", 0);
                _ = (int)Utils.getJointParameter(m_joint, "BoltStagger2", 0);
                dfVEdgeDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistance2", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
                nNumberOfBolts = (int)Utils.getJointParameter(m_joint, "NumberOfBolts2", 2);
                dfIntermediatyVerticalDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "IntermediateDistance2", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Dx")));
                dfVEdgeDistEnd = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistanceEnd2", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
            }

            double dfScallop, fHorEndDist, dfStartForOtherBeamSide, dfIntForOtherBeamSide, dfVertEndDist;
            // Row group parameters come from side 1's keys when building side 1, or when
            // "SameOtherSide1" is 1. This key differs from the one used for the layout above.
            if (nSide == 1 || bLimitBoltsForScallop == 1)
            {
                _ = (int)Utils.getJointParameter(m_joint, "SetOut1", 0);
                _ = Convert.ToDouble(Utils.getJointParameter(m_joint, "SetOutDistance1", 75d));
                _ = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateHeight1", 0d));

                nNForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines1", 2);
                fHorEndDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1Start1", 50d));
                dfScallop = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1IntDist1", 50d));

                nNForOtherBeamSide = (int)Utils.getJointParameter(m_joint, "Gr2Lines1", 2);
                dfStartForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2Start1", 50d));
                dfIntForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2IntDist1", 50d));
                dfVertEndDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "VertEndDist1", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
            }
            else
            {
                _ = (int)Utils.getJointParameter(m_joint, "SetOut2", 0);
                _ = Convert.ToDouble(Utils.getJointParameter(m_joint, "SetOutDistance2", 75d));
                _ = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateHeight2", 0d));

                nNForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines2", 2);
                fHorEndDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1Start2", 50d));
                dfScallop = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1IntDist2", 50d));

                nNForOtherBeamSide = (int)Utils.getJointParameter(m_joint, "Gr2Lines2", 2);
                dfStartForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2Start2", 50d));
                dfIntForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2IntDist2", 50d));
                dfVertEndDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "VertEndDist2", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
            }

            if (nSide == 1)
            {
                // Layout type 1 adds the cutback to the edge distance. Example: EdgeDistance1 = 35
                // and CutBack1 = 10 give ehL = 45.
                if (1 == nBCType)
                {
                    double nCutBack = Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10d));
                    dfVEdgeDist += nCutBack;
                }
                int nSlottedParts = (int)Utils.getJointParameter(m_joint, "SlottedParts1", 0);
                int nSlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection1", 0);
                double fHoleOffset = Convert.ToDouble(Utils.getJointParameter(m_joint, "SlotOffset1", 0d));
                double fHoleLouv = Convert.ToDouble(Utils.getJointParameter(m_joint, "SlotLength1", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter") * 2d));

                // When asked to add a row, the beam-side row count grows by one and is stored in
                // "Gr1Lines1"; with "SameOtherSide1" = 1 it is copied to "Gr1Lines2" too.
                if (bIncreaseNumberOfRows)
                {
                    nNForBeamSide++;
                    m_joint.SetJointParam(nNForBeamSide, "Gr1Lines1");
                    if (bLimitBoltsForScallop == 1)
                        m_joint.SetJointParam(nNForBeamSide, "Gr1Lines2");
                }

                // The row count is both groups together, and the column count is "NumberOfBolts1".
                BoltPattern = new RectangularBoltPattern(m_DesignSystem, nNForBeamSide + nNForOtherBeamSide, nNumberOfBolts, dfBoltDiameter, 2);
                BoltPattern.evT = fHorEndDist;

                // Row distances: entries 1 to n1-1 hold Gr1IntDist, entry n1 holds Gr2Start, then
                // Gr2IntDist, and the last entry holds VertEndDist. Example: 2 + 2 rows give [1] =
                // Gr1IntDist, [2] = Gr2Start, [3] = Gr2IntDist, [4] = VertEndDist.
                for (int i = 1; i < nNForBeamSide; i++)
                    BoltPattern.IntermedDistRows[i] = dfScallop;
                if (nNForOtherBeamSide > 0)
                {
                    BoltPattern.IntermedDistRows[nNForBeamSide] = dfStartForOtherBeamSide;
                    for (int i = 1; i < nNForOtherBeamSide; i++)
                        BoltPattern.IntermedDistRows[nNForBeamSide + i] = dfIntForOtherBeamSide;
                }
                BoltPattern.IntermedDistRows[nNForBeamSide + nNForOtherBeamSide] = dfVertEndDist;
                BoltPattern.ehL = dfVEdgeDist;
                // Column distances: entries 1 to n-1 hold IntermediateDistance and entry n holds
                // EdgeDistanceEnd. Example: 3 bolts give [1] = [2] = IntermediateDistance and [3]
                // = EdgeDistanceEnd.
                for (int i = 1; i < nNumberOfBolts; i++)
                    BoltPattern.IntermedDistCols[i] = dfIntermediatyVerticalDist;
                BoltPattern.IntermedDistCols[nNumberOfBolts] = dfVEdgeDistEnd;

                // Hole index 0 is slotted when "SlottedParts" is 2 or 3, index 1 when it is 1 or
                // 3. Direction 0 runs the slot horizontally. Example: diameter 20, tolerance 2,
                // SlotLength 40 gives a 40 by 22 slot; unslotted holes are 22 by 22.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0 && (nSlottedParts == 2 || nSlottedParts == 3) ||
                        i == 1 && (nSlottedParts == 1 || nSlottedParts == 3))
                    {
                        if (nSlotDirection == 0)
                        {
                            BoltPattern.Hole.HorizLength[i] = fHoleLouv;
                            BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                            BoltPattern.Hole.HorizOffset[i] = fHoleOffset;
                            BoltPattern.Hole.VertOffset[i] = 0;
                        }
                        else
                        {
                            BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                            BoltPattern.Hole.VertLength[i] = fHoleLouv;
                            BoltPattern.Hole.HorizOffset[i] = 0;
                            BoltPattern.Hole.VertOffset[i] = fHoleOffset;
                        }
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                }
            }
            else
            {
                // Side 2 repeats the construction with its own cutback and slot keys. Adding a row
                // here writes only "Gr1Lines2".
                if (1 == nBCType)
                {
                    double nCutBack = Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10d));
                    dfVEdgeDist += nCutBack;
                }

                int nSlottedParts = (int)Utils.getJointParameter(m_joint, "SlottedParts2", 0);
                int nSlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection2", 0);
                double fHoleOffset = Convert.ToDouble(Utils.getJointParameter(m_joint, "SlotOffset2", 0d));
                double fHoleLouv = Convert.ToDouble(Utils.getJointParameter(m_joint, "SlotLength2", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter") * 2d));

                if (bIncreaseNumberOfRows)
                {
                    nNForBeamSide++;
                    m_joint.SetJointParam(nNForBeamSide, "Gr1Lines2");
                }

                BoltPattern = new RectangularBoltPattern(m_DesignSystem, nNForBeamSide + nNForOtherBeamSide, nNumberOfBolts, dfBoltDiameter, 2);
                BoltPattern.evT = fHorEndDist;

                for (int i = 1; i < nNForBeamSide; i++)
                    BoltPattern.IntermedDistRows[i] = dfScallop;
                if (nNForOtherBeamSide > 0)
                {
                    BoltPattern.IntermedDistRows[nNForBeamSide] = dfStartForOtherBeamSide;
                    for (int i = 1; i < nNForOtherBeamSide; i++)
                        BoltPattern.IntermedDistRows[nNForBeamSide + i] = dfIntForOtherBeamSide;
                }
                BoltPattern.IntermedDistRows[nNForBeamSide + nNForOtherBeamSide] = dfVertEndDist;
                BoltPattern.ehL = dfVEdgeDist;
                for (int i = 1; i < nNumberOfBolts; i++)
                    BoltPattern.IntermedDistCols[i] = dfIntermediatyVerticalDist;
                BoltPattern.IntermedDistCols[nNumberOfBolts] = dfVEdgeDistEnd;

                for (int i = 0; i < 2; i++)
                {
                    if (i == 0 && (nSlottedParts == 2 || nSlottedParts == 3) ||
                        i == 1 && (nSlottedParts == 1 || nSlottedParts == 3))
                    {
                        if (nSlotDirection == 0)
                        {
                            BoltPattern.Hole.HorizLength[i] = fHoleLouv;
                            BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                            BoltPattern.Hole.HorizOffset[i] = fHoleOffset;
                            BoltPattern.Hole.VertOffset[i] = 0;
                        }
                        else
                        {
                            BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                            BoltPattern.Hole.VertLength[i] = fHoleLouv;
                            BoltPattern.Hole.HorizOffset[i] = 0;
                            BoltPattern.Hole.VertOffset[i] = fHoleOffset;
                        }
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                }
            }
        }

        //------------------------------------------------------------------------
        private double getBoltRowsStartDistOffsetToSecBeam(RectangularBoltPattern BoltPattern, int nSide)
        {
            // Vertical start of the beam's bolt rows for the "SetOut" mode, always less the top
            // cope depth. Mode 0 uses SetOutDistance; 1 also subtracts evT; 2 centres on H.
            // Example, mode 2: H 400, sv 75, 3 rows, evT 50 gives 200 - 75 - 50 = 75. Other modes
            // give 0.
            double dfOffset = 0;

            int nSituationForBeamSide, nSituationButForBeamSide;
            double dfStartForBeamSide, fTopCopeDepth;

            if (nSide == 1)
            {
                nSituationForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines1", 2);
                nSituationButForBeamSide = (int)Utils.getJointParameter(m_joint, "SetOut1", 0);
                dfStartForBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "SetOutDistance1", 75d));
                fTopCopeDepth = m_dfTopCopeDepth1;
            }
            else
            {
                nSituationForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines2", 2);
                nSituationButForBeamSide = (int)Utils.getJointParameter(m_joint, "SetOut2", 0);
                dfStartForBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "SetOutDistance2", 75d));
                fTopCopeDepth = m_dfTopCopeDepth2;
            }
            
            switch(nSituationButForBeamSide)
            {
                case 0:
                    dfOffset = dfStartForBeamSide - fTopCopeDepth;
                    break;
                case 1:
                    dfOffset = dfStartForBeamSide - BoltPattern.evT - fTopCopeDepth;
                    break;
                case 2:
                    dfOffset = (m_ProfilesData[nSide].H/2) - (double)((BoltPattern.sv * (nSituationForBeamSide - 1))/2d) - BoltPattern.evT - fTopCopeDepth;
                    break;
            }

            return dfOffset;
        }
        //------------------------------------------------------------------------
        private void SetPresizeValues(out RectangularBoltPattern BoltPattern, int nSide)
        {
            // dfSecBeamH is read before any parameters change and is used afterwards for the
            // minimum height.
            double nBoltD = 0, plateThickness = 0, fSetOutDistance = 0;
            int nBoltForBeam = 0;
            double dfSecBeamH = m_ProfilesData[nSide].H;

            double fMinDistBetweenElemEdges;
            // The general presize lookup is keyed on the mapped nominal depth of this side's beam.
            // Only when it returns true are thickness, diameter, row count and set-out written.
            fMinDistBetweenElemEdges = Utils.getMappedNominalDepth((IBeam)m_joint.InputObjects[nSide], m_DesignSystem);

            if (AstorJointsCalculation.Instance.getShearPlateGeneralPresizeValues(fMinDistBetweenElemEdges, ref nBoltD, ref plateThickness, ref nBoltForBeam, ref fSetOutDistance))
            {
                m_joint.SetJointParam(plateThickness, "PlateThickness");
                m_dfPlateThickness = plateThickness;
                m_joint.SetJointParam(nBoltD, "BoltsDiameter");
                m_dfBoltDiameter = nBoltD;

                if (nSide == 1)
                {
                    // The beam-side row count becomes the required total minus the other group's
                    // rows, and only when that result is positive. Example: 4 required and
                    // Gr2Lines1 = 2 give Gr1Lines1 = 2.
                    int nBoltForAnotherBeam = (int)Utils.getJointParameter(m_joint, "Gr2Lines1", 0);
                    if (nBoltForBeam > nBoltForAnotherBeam)
                        m_joint.SetJointParam(nBoltForBeam - nBoltForAnotherBeam, "Gr1Lines1");

                    double fHorEndDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1Start1", 50d));

                    // Set-out mode 0 is chosen, with the distance being the lookup value less the
                    // first row start. Example: 90 - 50 = 40.
                    m_joint.SetJointParam(0, "SetOut1");
                    m_joint.SetJointParam(fSetOutDistance - fHorEndDist, "SetOutDistance1");
                }
                else
                {
                    int nBoltForAnotherBeam = (int)Utils.getJointParameter(m_joint, "Gr2Lines2", 0);
                    if (nBoltForBeam > nBoltForAnotherBeam)
                        m_joint.SetJointParam(nBoltForBeam - nBoltForAnotherBeam, "Gr1Lines2");

                    double fHorEndDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1Start2", 50d));

                    m_joint.SetJointParam(0, "SetOut2");
                    m_joint.SetJointParam(fSetOutDistance - fHorEndDist, "SetOutDistance2");
                }
            }

            // The situation values are applied, and the bolt diameter is then read again from the
            // parameters so the field matches them.
            setSituationPresizeValues();

            m_dfBoltDiameter = Convert.ToDouble(Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter));

            // Copes come from the parameters here. The minimum height is the profile height less
            // both cope depths. Example: 400 - 30 - 0 = 370.
            computeCopeData4Presize(nSide);

            if (nSide == 1)
                m_dfSecBeam1MinHeight = dfSecBeamH - m_dfTopCopeDepth1 - m_dfBottomCopeDepth1;
            else
                m_dfSecBeam2MinHeight = dfSecBeamH - m_dfTopCopeDepth2 - m_dfBottomCopeDepth2;

            // Returns the side's pattern to PresizeJoint, which passes it to nothing further; the
            // loop rebuilds its own pattern.
            getBoltPattern(out BoltPattern, false, nSide);

            if (nSide == 1)
            {
                m_dfPlateHeightAtMainFace1 = BoltPattern.IntermedDistRows[0];
                for(int i = 1; i < BoltPattern.IntermedDistRows.Length; i++)
                    m_dfPlateHeightAtMainFace1 += BoltPattern.IntermedDistRows[i];
            }
            else
            {
                m_dfPlateHeightAtMainFace2 = BoltPattern.IntermedDistRows[0];
                for (int i = 1; i < BoltPattern.IntermedDistRows.Length; i++)
                    m_dfPlateHeightAtMainFace2 += BoltPattern.IntermedDistRows[i];
            }

            // Both plate length fields are finally set from the row parameters of both sides.
            computePlateHeightAtMainFace4Presize();
        }

        //------------------------------------------------------------------------
        private void computePlateHeightAtMainFace4Presize()
        {
            // Both sides share one plate length: the larger top offset plus the larger bottom
            // offset. Example: side 1 at 125 and 165, side 2 at 100 and 200 give 125 + 200 = 325.
            double dfTopOffset1;
            double dfBottomOffset1;
            double dfTopOffset2;
            double dfBottomOffset2;
            double dfPlateHeight1;
            double dfPlateHeight2;
            computeDistFromPlateToBeamMiddle4Presize(out dfTopOffset1, out dfBottomOffset1, out dfPlateHeight1, 1);
            computeDistFromPlateToBeamMiddle4Presize(out dfTopOffset2, out dfBottomOffset2, out dfPlateHeight2, 2);
            m_dfPlateHeightAtMainFace1 = Math.Max(dfTopOffset1, dfTopOffset2) + Math.Max(dfBottomOffset1, dfBottomOffset2);
            m_dfPlateHeightAtMainFace2 = m_dfPlateHeightAtMainFace1;

            // With "PlateType" 1, a negative "LeftProjection" gives side 1 its own plate height,
            // and a negative "RightProjection" does the same for side 2.
            int nType = (int)Utils.getJointParameter(m_joint, "PlateType", 0);
            double fLeftProjection = Convert.ToDouble(Utils.getJointParameter(m_joint, "LeftProjection", 0d));
            double fRightProjection = Convert.ToDouble(Utils.getJointParameter(m_joint, "RightProjection", 0d));
            if (nType == 1 && fLeftProjection < 0)
                m_dfPlateHeightAtMainFace1 = dfPlateHeight1;
            if (nType == 1 && fRightProjection < 0)
                m_dfPlateHeightAtMainFace2 = dfPlateHeight2;
        }

        //------------------------------------------------------------------------
        private void computeDistFromPlateToBeamMiddle4Presize(out double dTopOffset, out double dBottomOffset, out double dPlateHeight, int nSide)
        {
            // Works out a side's plate height from its row groups and splits it into the part
            // above and below the beam middle. For plate type 1 it then adds the top and bottom
            // projections.
            dTopOffset = dBottomOffset = 0;
            int nSituationForBeamSide, nSituationButForBeamSide, nSituationForOtherBeamSide;
            double dfSetOutDistance, dfStartForBeamSide, dfIntForBeamSide, dfStartForOtherBeamSide, dfIntForOtherBeamSide, dfRowStartOffset;
            double dfSecBeamH = m_ProfilesData[nSide].H, dfSecBeamTf = m_ProfilesData[nSide].tf;
            dPlateHeight = 0;

            // Side 2 reads side 1's keys when "SameOtherSide1" is 1.
            int bSameOtherSide = (int)Utils.getJointParameter(m_joint, "SameOtherSide1", 1);

            if (nSide == 1 || bSameOtherSide == 1)
            {
                nSituationForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines1", 2);
                nSituationButForBeamSide = (int)Utils.getJointParameter(m_joint, "SetOut1", 0);
                dfSetOutDistance = Convert.ToDouble(Utils.getJointParameter(m_joint, "SetOutDistance1", 75d));
                dfStartForBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1Start1", 50d));
                nSituationForOtherBeamSide = (int)Utils.getJointParameter(m_joint, "Gr2Lines1", 2);
                dfStartForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2Start1", 50d));
                dfIntForBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1IntDist1", 50d));
                dfIntForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2IntDist1", 50d));
                dfRowStartOffset = Convert.ToDouble(Utils.getJointParameter(m_joint, "VertEndDist1", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
            }
            else
            {
                nSituationForBeamSide = (int)Utils.getJointParameter(m_joint, "Gr1Lines2", 2);
                nSituationButForBeamSide = (int)Utils.getJointParameter(m_joint, "SetOut2", 0);
                dfSetOutDistance = Convert.ToDouble(Utils.getJointParameter(m_joint, "SetOutDistance2", 75d));
                dfStartForBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1Start2", 50d));
                nSituationForOtherBeamSide = (int)Utils.getJointParameter(m_joint, "Gr2Lines2", 2);
                dfStartForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2Start2", 50d));
                dfIntForBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr1IntDist2", 50d));
                dfIntForOtherBeamSide = Convert.ToDouble(Utils.getJointParameter(m_joint, "Gr2IntDist2", 50d));
                dfRowStartOffset = Convert.ToDouble(Utils.getJointParameter(m_joint, "VertEndDist2", ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wx")));
            }

            int nType = (int)Utils.getJointParameter(m_joint, "PlateType", 0);
            double fTopProjection = Convert.ToDouble(Utils.getJointParameter(m_joint, "TopProjection", 0d));
            double fBottomProjection = Convert.ToDouble(Utils.getJointParameter(m_joint, "BottomProjection", 0d));

            // Plate height = Gr1Start + (n1 - 1) * Gr1IntDist + Gr2Start + (n2 - 1) * Gr2IntDist +
            // VertEndDist. An empty group adds nothing. Example: 50 + 75 + 50 + 75 + 40 = 290.
            if (nSituationForBeamSide != 0)
                dPlateHeight += dfStartForBeamSide + (nSituationForBeamSide - 1)*dfIntForBeamSide;
            if (nSituationForOtherBeamSide != 0)
                dPlateHeight += dfStartForOtherBeamSide + (nSituationForOtherBeamSide - 1) * dfIntForOtherBeamSide;
            dPlateHeight += dfRowStartOffset;

            // The top offset depends on SetOut. Mode 0 gives H/2 - SetOutDistance (400 and 75 give
            // 125). Mode 1 adds the first group start. Mode 2 gives start + floor(n/2) * (spacing
            // / 2); for example 50 + 1 * 37.5 = 87.5 with 3 rows at 75.
            if (nSituationButForBeamSide == 0)
                dTopOffset = dfSecBeamH/2 - dfSetOutDistance;
            else if (nSituationButForBeamSide == 1)
            {
                if (nSituationForBeamSide != 0)
                    dTopOffset = dfSecBeamH/2 + dfStartForBeamSide - dfSetOutDistance;
                else
                    dTopOffset = dfSecBeamH / 2 + dfStartForOtherBeamSide - dfSetOutDistance;
            }
            else if (nSituationButForBeamSide == 2)
            {
                if (nSituationForBeamSide != 0)
                    dTopOffset = dfStartForBeamSide + Math.Floor((double)(nSituationForBeamSide / 2d))*(dfIntForBeamSide / 2);
                else
                    dTopOffset = dfStartForOtherBeamSide + Math.Floor((double)(nSituationForOtherBeamSide / 2d)) * (dfIntForOtherBeamSide / 2);
            }
            // The bottom offset is whatever remains of the plate height. Projections are added
            // only after this split, so they change the offsets but not dPlateHeight.
            dBottomOffset = dPlateHeight - dTopOffset;

            if (nType == 1)
            {
                dTopOffset += fTopProjection;
                dBottomOffset += fBottomProjection;
            }
        }

        //------------------------------------------------------------------------
        private bool isMainBeamColumn()
        {
            // Compares the main member's mid X axis with global Z. An angle under 1e-5, or within
            // 1e-5 of 2π, counts as a column; an axis pointing straight down (angle π) does not.
            IVector3d pXAxisVector = ((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.XAxis;

            DSCGEOMCOMLib.Vector3d pVerticalVector = new DSCGEOMCOMLib.Vector3dClass();
            pVerticalVector.Create(0, 0, 1);

            double nAngleWithGlobalAxes = pVerticalVector.GetAngle((DSCGEOMCOMLib.Vector3d)pXAxisVector);
            if (nAngleWithGlobalAxes < 0.00001 || Math.Abs(nAngleWithGlobalAxes - System.Math.PI * 2) < 0.00001)
                return true;

            return false;
        }

        //------------------------------------------------------------------------
        private void computeCopeData4Presize(int nSide)
        {
            // Derives cope sizes for one side from the cope parameters and the main and secondary
            // profile data, with no geometry queries. CheckJoint uses it when measurement throws;
            // presizing always uses it.
            double dfMainWebHeight, dfMainWebThickness, dfMainFlgThickness, dfUsableMainWebThickness;

            dfMainWebHeight = m_ProfilesData[0].H;
            dfMainWebThickness = m_ProfilesData[0].W;
            dfUsableMainWebThickness = m_ProfilesData[0].tw;
            dfMainFlgThickness = m_ProfilesData[0].tf;

            double dfPlateHeight, dfPlateBCH = 10;
            if (nSide == 1)
                dfPlateBCH = Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack1", 10d));
            else
                dfPlateBCH = Convert.ToDouble(Utils.getJointParameter(m_joint, "CutBack2", 10d));

            dfPlateHeight = m_ProfilesData[nSide].H;
            double dfPlateTF = m_ProfilesData[nSide].tf;
            double dfPlateR = m_ProfilesData[nSide].R;

            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[nSide], out bool IsZAxisMainBeamRotated, true);
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[nSide], (IBeam)m_joint.InputObjects[0], out bool IsZAxisOtherBeamRotated, true);

            int nTopDirOrgBeam4CopeIsSameAsZAxis = 1;
            int nTopDirOtherBeam4CopeIsSameAsZAxis = 1;
            // A vertical main member sets both direction flags to 0. Otherwise
            // Utils.checkIfAutocopeIsEnabled may change them. A flag of 0 combined with cope type
            // 0 zeroes that cope below.
            if (isMainBeamColumn())
            {
                nTopDirOrgBeam4CopeIsSameAsZAxis = 0;
                nTopDirOtherBeam4CopeIsSameAsZAxis = 0;
            }
            else
            {
                Utils.checkIfAutocopeIsEnabled(ref nTopDirOrgBeam4CopeIsSameAsZAxis, ref nTopDirOtherBeam4CopeIsSameAsZAxis, 1,
                    (IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[nSide]);
            }

            int nTopCopeType, nBottomCopeType;
            if (nSide == 1)
            {
                // Starting cope sizes come from the parameters, with defaults of 5 for lengths and
                // 10 for depths.
                m_dfTopCopeLength1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeLengthTS1", 5d));
                m_dfTopCopeDepth1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeDepthTS1", 10d));
                m_dfBottomCopeLength1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeLengthBS1", 5d));
                m_dfBottomCopeDepth1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeDepthBS1", 10d));
                nTopCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeTS1", 0);
                nBottomCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeBS1", 0);

                int nSettingTopCopeTSGFF = (int)Utils.getJointParameter(m_joint, "CopeSettGapForFlangeTS1", 1);
                int nSettingTopCopeTSVGF = (int)Utils.getJointParameter(m_joint, "CopeSettVerticalGapFlangeTS1", 1);
                int nSettingTopCopeBSGFF = (int)Utils.getJointParameter(m_joint, "CopeSettGapForFlangeBS1", 1);
                int nSettingTopCopeBSVGF = (int)Utils.getJointParameter(m_joint, "CopeSettVerticalGapFlangeBS1", 1);

                // Setting 1 adds half of (dfMainWebThickness - dfUsableMainWebThickness) and
                // subtracts CutBack; setting 2 subtracts half of dfUsableMainWebThickness plus
                // CutBack. Example: 200 and 10, CutBack 10, length 5, setting 1: 5 + 95 - 10 = 90.
                switch(nSettingTopCopeTSGFF)
                {
                    case 1:
                        m_dfTopCopeLength1 = m_dfTopCopeLength1 + (dfMainWebThickness - dfUsableMainWebThickness) / 2 -  dfPlateBCH;
                        break;
                    case 2:
                        m_dfTopCopeLength1 = m_dfTopCopeLength1 - (dfUsableMainWebThickness / 2 + dfPlateBCH);
                        break;
                }
                switch (nSettingTopCopeBSGFF)
                {
                    case 1:
                        m_dfBottomCopeLength1 = m_dfBottomCopeLength1 + (dfMainWebThickness - dfUsableMainWebThickness) / 2 - dfPlateBCH;
                        break;
                    case 2:
                        m_dfBottomCopeLength1 = m_dfBottomCopeLength1 - (dfUsableMainWebThickness / 2 + dfPlateBCH);
                        break;
                }

                double dfLugBCOffset = 0;
                // Vertical setting 0 subtracts half the H difference between the main and
                // secondary profiles; 1 also adds the main tf; 3 replaces the length, not the
                // depth, with the secondary tf + R. Example, setting 1: 10 - (600 - 400)/2 + 15 =
                // -75, which is clamped to 0 below.
                switch (nSettingTopCopeTSVGF)
                {
                    case 0:
                        m_dfTopCopeDepth1 = m_dfTopCopeDepth1 + -(dfMainWebHeight - dfPlateHeight)/2 - dfLugBCOffset;
                        break;
                    case 1:
                        m_dfTopCopeDepth1 = m_dfTopCopeDepth1 + -(dfMainWebHeight - dfPlateHeight) / 2 + dfMainFlgThickness - dfLugBCOffset;
                        break;
                    case 3:
                        m_dfTopCopeLength1 = dfPlateTF + dfPlateR;
                        break;
                }
                switch (nSettingTopCopeBSVGF)
                {
                    case 0:
                        m_dfBottomCopeDepth1 = m_dfBottomCopeDepth1 + -(dfMainWebHeight - dfPlateHeight) / 2 - dfLugBCOffset;
                        break;
                    case 1:
                        m_dfBottomCopeDepth1 = m_dfBottomCopeDepth1 + -(dfMainWebHeight - dfPlateHeight) / 2 + dfMainFlgThickness - dfLugBCOffset;
                        break;
                    case 3:
                        m_dfBottomCopeLength1 = dfPlateTF + dfPlateR;
                        break;
                }
                // Negative results are clamped to zero, so an adjustment larger than the parameter
                // simply means no cope.
                if (m_dfTopCopeLength1 < 0)
                    m_dfTopCopeLength1 = 0;
                if (m_dfTopCopeDepth1 < 0)
                    m_dfTopCopeDepth1 = 0;
                if (m_dfBottomCopeLength1 < 0)
                    m_dfBottomCopeLength1 = 0;
                if (m_dfBottomCopeDepth1 < 0)
                    m_dfBottomCopeDepth1 = 0;
            }
            else
            {
                // Side 2 repeats the derivation with its own keys and fields.
                m_dfTopCopeLength2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeLengthTS2", 5d));
                m_dfTopCopeDepth2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeDepthTS2", 10d));
                m_dfBottomCopeLength2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeLengthBS2", 5d));
                m_dfBottomCopeDepth2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "CopeDepthBS2", 10d));
                nTopCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeTS2", 0);
                nBottomCopeType = (int)Utils.getJointParameter(m_joint, "TopCopeBS2", 0);

                int nSettingTopCopeTSGFF = (int)Utils.getJointParameter(m_joint, "CopeSettGapForFlangeTS2", 1);
                int nSettingTopCopeTSVGF = (int)Utils.getJointParameter(m_joint, "CopeSettVerticalGapFlangeTS2", 1);
                int nSettingTopCopeBSGFF = (int)Utils.getJointParameter(m_joint, "CopeSettGapForFlangeBS2", 1);
                int nSettingTopCopeBSVGF = (int)Utils.getJointParameter(m_joint, "CopeSettVerticalGapFlangeBS2", 1);

                switch (nSettingTopCopeTSGFF)
                {
                    case 1:
                        m_dfTopCopeLength2 = m_dfTopCopeLength2 + (dfMainWebThickness - dfUsableMainWebThickness) / 2 - dfPlateBCH;
                        break;
                    case 2:
                        m_dfTopCopeLength2 = m_dfTopCopeLength2 - (dfUsableMainWebThickness / 2 + dfPlateBCH);
                        break;
                }
                switch (nSettingTopCopeBSGFF)
                {
                    case 1:
                        m_dfBottomCopeLength2 = m_dfBottomCopeLength2 + (dfMainWebThickness - dfUsableMainWebThickness) / 2 - dfPlateBCH;
                        break;
                    case 2:
                        m_dfBottomCopeLength2 = m_dfBottomCopeLength2 - (dfUsableMainWebThickness / 2 + dfPlateBCH);
                        break;
                }
                double dfLugBCOffset = 0;
                switch (nSettingTopCopeTSVGF)
                {
                    case 0:
                        m_dfTopCopeDepth2 = m_dfTopCopeDepth2 + -(dfMainWebHeight - dfPlateHeight) / 2 - dfLugBCOffset;
                        break;
                    case 1:
                        m_dfTopCopeDepth2 = m_dfTopCopeDepth2 + -(dfMainWebHeight - dfPlateHeight) / 2 + dfMainFlgThickness- dfLugBCOffset;
                        break;
                    case 3:
                        m_dfTopCopeLength2 = dfPlateTF + dfPlateR;
                        break;
                }
                switch (nSettingTopCopeBSVGF)
                {
                    case 0:
                        m_dfBottomCopeDepth2 = m_dfBottomCopeDepth2 + -(dfMainWebHeight - dfPlateHeight) / 2 - dfLugBCOffset;
                        break;
                    case 1:
                        m_dfBottomCopeDepth2 = m_dfBottomCopeDepth2 + -(dfMainWebHeight - dfPlateHeight) / 2 + dfMainFlgThickness- dfLugBCOffset;
                        break;
                    case 3:
                        m_dfBottomCopeLength2 = dfPlateTF + dfPlateR;
                        break;
                }
                if (m_dfTopCopeLength2 < 0)
                    m_dfTopCopeLength2 = 0;
                if (m_dfTopCopeDepth2 < 0)
                    m_dfTopCopeDepth2 = 0;
                if (m_dfBottomCopeLength2 < 0)
                    m_dfBottomCopeLength2 = 0;
                if (m_dfBottomCopeDepth2 < 0)
                    m_dfBottomCopeDepth2 = 0;
            }

            // When "TopDir4CopeIsSameAsZAxisBeam1" (or Beam2 for side 2) is 0, top and bottom
            // values are swapped for that side.
            if (((int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam1", 1) == 0) && (nSide == 1))
            {
                double aux;
                aux = m_dfBottomCopeLength1;
                m_dfBottomCopeLength1 = m_dfTopCopeLength1;
                m_dfTopCopeLength1 = aux;
                aux = m_dfBottomCopeDepth1;
                m_dfBottomCopeDepth1 = m_dfTopCopeDepth1;
                m_dfTopCopeDepth1 = aux;
            }
            if (((int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam2", 1) == 0) && (nSide == 2))
            {
                double aux;
                aux = m_dfBottomCopeLength2;
                m_dfBottomCopeLength2 = m_dfTopCopeLength2;
                m_dfTopCopeLength2 = aux;
                aux = m_dfBottomCopeDepth2;
                m_dfBottomCopeDepth2 = m_dfTopCopeDepth2;
                m_dfTopCopeDepth2 = aux;
            }

            // A top cope is cleared when its type is above 1, or is 0 with the original-beam
            // direction flag at 0. The bottom cope uses the other-beam flag in the same way.
            if (nTopCopeType > 1 || (nTopCopeType == 0 && nTopDirOrgBeam4CopeIsSameAsZAxis == 0))
            {
                if (nSide == 1)
                {
                    m_dfTopCopeLength1 = 0;
                    m_dfTopCopeDepth1 = 0;
                }
                else
                {
                    m_dfTopCopeLength2 = 0;
                    m_dfTopCopeDepth2 = 0;
                }
            }
            if (nBottomCopeType > 1 || (nBottomCopeType == 0 && nTopDirOtherBeam4CopeIsSameAsZAxis == 0))
            {
                if (nSide == 1)
                {
                    m_dfBottomCopeLength1 = 0;
                    m_dfBottomCopeDepth1 = 0;
                }
                else
                {
                    m_dfBottomCopeLength2 = 0;
                    m_dfBottomCopeDepth2 = 0;
                }
            }
        }

        //------------------------------------------------------------------------
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            // Loads configuration data, then lets the values stored on the joint for this module
            // override it. It also builds the per-side force arrays and profile data, and resets
            // the working sizes from the parameters.
            string sFEXX;
            int nDefaultNAStandard, nDefaultNArunType, nBoltThrCondition;
            AstorJointsCalculation.Instance.getConfigurationData(1, out sFEXX, out nDefaultNAStandard, out m_nDefaultUniformLoad, out nDefaultNArunType, out nBoltThrCondition, out m_nBoltCheckMethod);

            // Each setting is fetched with GetOrInitJointNSAModuleSpecificData, using the
            // configuration value as the fallback.
            nDefaultNAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nDefaultNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nDefaultNArunType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nDefaultNArunType);
            sFEXX = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sFEXX);
            nBoltThrCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConnReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (AstDocReport.eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // Each integer setting maps 0 to the first option and any other value to the second.
            if (nBoltThrCondition == 0)
                m_BoltThreadCondition = eBoltThreadCondition.IncludedInShearPlane;
            else
                m_BoltThreadCondition = eBoltThreadCondition.NotIncludedInShearPlane;

            if (nConnReportFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.txt;
            else
                m_ConclusionReportFormat = eTextReportFormat.rtf;

            if (nDefaultNAStandard == 0)
                m_NAStandard = NAStandard.LRFD;
            else
                m_NAStandard = NAStandard.ASD;
            if (nReportFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.RTF;
            else
                m_DetailedReportFormat = eDetailedReportFormat.HTML;

            // Imperial is the starting value that Utils.getDesignSystem may change.
            m_DesignSystem = DesignSystem.Imperial;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            m_dfFEXX = Utils.getFEXXValue(sFEXX);

            // The mode defaults to 1 (uniform load) unless the joint uses detailed torsors, and
            // the stored "AutomaticValues" value then overrides it.
            int nNAModuleRunType = 1;
            if (m_joint.UseDetailedTorsors)
                nNAModuleRunType = 0;
            nNAModuleRunType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nNAModuleRunType);

            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out _, out _, out _);
            if (1 == nNAModuleRunType)
            {
                bShowLoadCaseName = false;
                m_sCaseName1 = new string[1];
                m_dfV1 = new double[1];
                m_dfP1 = new double[1];
                m_dfV1_proj = new double[1];
                m_dfP1_proj = new double[1];

                // Uniform-load mode gives one unnamed case with zero axial force. Example:
                // DefaultUniformLoad 0 uses m_dfVR; otherwise run type 0 uses m_dfTRPlastic and
                // any other value m_dfTRElastic.
                if (m_nDefaultUniformLoad == 0)
                    m_dfV1[0] = m_dfVR;
                else
                    if (nDefaultNArunType == 0)
                    m_dfV1[0] = m_dfTRPlastic;
                else
                    m_dfV1[0] = m_dfTRElastic;
            }
            else
            {
                // Load-case mode takes side 1's forces and names from Utils.computeTheEfforts
                // (index 1) and sizes the projection arrays to match. A single case named with
                // "SimpleMax" hides case names.
                double[] dfP1;
                bShowLoadCaseName = true;
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out dfP1, out m_dfP1, out m_dfV1, out m_sCaseName1, 1);
                m_dfP1_proj = new double[m_sCaseName1.Length];
                m_dfV1_proj = new double[m_sCaseName1.Length];
                if (m_sCaseName1.Length == 1 && m_sCaseName1[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            // Side 2 mirrors this with "AutomaticValues2" and index 2. bShowLoadCaseName ends with
            // side 2's decision.
            nNAModuleRunType = 1;
            if (m_joint.UseDetailedTorsors)
                nNAModuleRunType = 0;
            nNAModuleRunType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues2", nNAModuleRunType);

            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[2], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out _, out _, out _);
            if (1 == nNAModuleRunType)
            {
                bShowLoadCaseName = false;
                m_sCaseName2 = new string[1];
                m_dfV2 = new double[1];
                m_dfP2 = new double[1];
                m_dfV2_proj = new double[1];
                m_dfP2_proj = new double[1];

                if (m_nDefaultUniformLoad == 0)
                    m_dfV2[0] = m_dfVR;
                else
                    if (nDefaultNArunType == 0)
                    m_dfV2[0] = m_dfTRPlastic;
                else
                    m_dfV2[0] = m_dfTRElastic;
            }
            else
            {
                double[] dfP2;
                bShowLoadCaseName = true;
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out dfP2, out m_dfP2, out m_dfV2, out m_sCaseName2, 2);
                m_dfP2_proj = new double[m_sCaseName2.Length];
                m_dfV2_proj = new double[m_sCaseName2.Length];
                if (m_sCaseName2.Length == 1 && m_sCaseName2[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }


            // Projected forces are computed for each paired case, using both secondary forces at
            // once.
            for (int i = 0; i < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); i++)
                Utils.getCombinedForcesDataAtMain((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[2],
                    m_dfP1[i], m_dfV1[i], m_dfP2[i], m_dfV2[i], out m_dfP1_proj[i], out m_dfV1_proj[i], out m_dfP2_proj[i], out m_dfV2_proj[i], out _, out _);

            // The shared force fields stay zero until CheckJoint or PresizeJoint load a case.
            m_dfP = m_dfV = 0;
            m_dfP_proj = m_dfV_proj = 0;
            Utils.getIntersectionPoint(m_joint.InputObjects, out IPoint3d intPointGlobal, null);

            // The main profile is evaluated at the intersection point of the input objects. Each
            // secondary is evaluated at the farthest hit of its cut CS Z line on the main body, or
            // at the CS origin if there is none.
            m_ProfilesData = new ProfileData[3];
            ICS3d beamCS = null;
            eBeamEnd nBeamEnd = default(eBeamEnd);
            for (int i = 0; i < 3; i++)
            {
                if (i == 0)
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], intPointGlobal);
                else
                {
                    ((IBeam)m_joint.InputObjects[i]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref beamCS, ref nBeamEnd, true);

                    ILine3d insPointInsertionLine = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
                    insPointInsertionLine.CreateFromVectorAndPoint(beamCS.Origin, beamCS.ZAxis);
                    IPoint3dArray points = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eMid).intersectWithLine(insPointInsertionLine);
                    Utils.SortPoints(ref points, beamCS.ZAxis);
                    IPoint3d pOrigCS = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    pOrigCS.setFrom(beamCS.Origin);
                    if (points.Count > 0)
                        pOrigCS.setFrom(points[points.Count - 1]);
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], pOrigCS);
                }
            }

            // The plate material starts from the defaults and, when checking, is taken from the
            // "LugPlate#1" created object if one exists.
            m_PlateMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            if (bUsedForChecking)
                for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
                    if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "LugPlate#1")
                    {
                        m_PlateMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        break;
                    }                  

            // Thickness and bolt diameter come from the joint parameters, with defaults as
            // fallback. These are the sizes the checks start from and the presize methods
            // increase.
            m_dfHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            m_dfPlateThickness = ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness");
            m_dfPlateThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateThickness", m_dfPlateThickness));
            m_dfBoltDiameter = Convert.ToDouble(Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")));
        }

        //------------------------------------------------------------------------
        private void setSituationPresizeValues()
        {
            // Passes each listed parameter name to Utils.useSituationParameter. SetPresizeValues
            // calls this before it reads the bolt diameter again.
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
            Utils.useSituationParameter(m_joint, "ChangeSide");
            Utils.useSituationParameter(m_joint, "PlateType");
            Utils.useSituationParameter(m_joint, "CutBack1");
            Utils.useSituationParameter(m_joint, "CutBack2");
        }
        #endregion

    }
}
