/*
 * Checks and presizes a double-sided clip angle connection, in which one main member carries two
 * secondary beams and each is joined by a pair of angles, and writes a conclusion text file plus
 * an RTF or HTML detailed report. CheckJoint and PresizeJoint both begin with setDefaultValues,
 * which fills the shared fields: settings, per-side forces and their projections, profile data,
 * angle geometry and materials. Then, for each load-case index up to the shorter of the two sides'
 * case lists, the main-member bolts (when bolted) are handled once and every per-side check runs
 * for side 1 and side 2. Any failing check turns the running status into an argument error that
 * later passes never clear. Presize also writes the sizes it chooses (bolt diameter, weld size,
 * gauge row and angle choice) back to the joint parameters. Helpers that read m_ProfilesData,
 * angle lengths or cope data depend on that field-filling order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AST = AstSTEELAUTOMATIONLib;
using AstotorBase = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorBase;
using AstotorJoints = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation;
using AstCrtlDb = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb;
using AstDocReport;
using DSCGEOMCOMLib;
using JointDesignUtils;

namespace NAJointDesign
{
    /// <summary>
    /// COM-registered host module for the double-sided clip angle joint. The host sets Joint and
    /// then calls the check, presize, page and report-name members below. All per-run data lives in
    /// the private fields at the end of the class, and setDefaultValues refills them on each check
    /// or presize run.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("8EE49095-ECE2-46E0-AB36-CB45EC7EF0CA")]
    public class DoubleSideClipAngleDesign : AST.INodeStressAppModule, AST.INodeStressAppAutoConnection
    {
        /// <summary>
        /// Seeds every field with a usable value so that members called before a check or presize
        /// run do not meet null arrays. The one-element force and case arrays make index 0
        /// readable. setDefaultValues replaces all of them with arrays sized to the real load
        /// cases.
        /// </summary>
        public DoubleSideClipAngleDesign()
        {
            m_DesignSystem = DesignSystem.kMmDesign;
            m_NAStandard = NAStandard.NA_AISC360_10_LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.JDRF_RTF;
            m_ConclusionReportFormat = eTextReportFormat.JDRF_CONCLUSIONONLY;
            m_DisplayOptions = AstDocReport.eDisplayOptions.kDisplayAll;
            // Starting weld electrode strength. setDefaultValues replaces it with
            // Utils.getFEXXValue of the configured electrode, and presizeWeld and the weld checks
            // read it from here.
            m_dfFEXX = 413.685;
            m_dfTRPlastic = 50.0;
            m_dfTRElastic = 50.0;
            m_dfVR = 50.0;
            m_nDefaultUniformLoad = 0;
            m_nRecalculateSimpleMaxTorsor = 0;
            m_BoltThreadCondition = eBoltThreadCondition.BTC_EXCLUDED;
            m_dfHoleTolerance = 0.0;
            m_dfBoltDiameter = 16.0;
            m_nBoltCheckMethod = 0;
            m_sCaseName1 = new string[1];
            m_sCaseName2 = new string[1];
            m_dfV1 = new double[1];
            m_dfP1 = new double[1];
            m_dfV2 = new double[1];
            m_dfP2 = new double[1];
            m_dfV1_proj = new double[1];
            m_dfP1_proj = new double[1];
            m_dfV2_proj = new double[1];
            m_dfP2_proj = new double[1];
            m_dfV_combined = new double[1];
            m_dfP_combined = new double[1];
            m_dfAngleThickness1 = 0.0;
            m_dfLegLengthOnMain1 = 0.0;
            m_dfLegLengthOnSec1 = 0.0;
            m_dfAngleThickness2 = 0.0;
            m_dfLegLengthOnMain2 = 0.0;
            m_dfLegLengthOnSec2 = 0.0;
            m_dfSecBeamMinHeight1 = 0.0;
            m_dfTopCopeLength1 = 0.0;
            m_dfTopCopeDepth1 = 0.0;
            m_dfBottomCopeLength1 = 0.0;
            m_dfBottomCopeDepth1 = 0.0;
            m_dfAngleLength1 = 0.0;
            m_dfSecBeamMinHeight2 = 0.0;
            m_dfTopCopeLength2 = 0.0;
            m_dfTopCopeDepth2 = 0.0;
            m_dfBottomCopeLength2 = 0.0;
            m_dfBottomCopeDepth2 = 0.0;
            m_dfAngleLength2 = 0.0;
            // Cut-back defaults for side 1 and side 2. setDefaultValues rereads them from
            // CutBackSide1/2, with 10 or 12.7 as the unit-dependent fallback. They shift the
            // secondary bolt columns, shorten the secondary weld length and enter the cope length
            // formulas.
            m_dfCutBack1 = 10.0;
            m_dfCutBack2 = 10.0;
            // Weld sizes listed in the report summary. GenerateReportDescription clears the list,
            // and the weld check and presize methods append one entry per weld on the first load
            // case only.
            m_WeldsThickness = new List<WeldInfo>();
        }

        ~DoubleSideClipAngleDesign()
        {
        }

        /// <summary>
        /// Host-supplied joint. InitializeDesignModuleData is the only member here that tests it
        /// for null. Every check, presize and report-name path dereferences it directly, so the
        /// host must set it first.
        /// </summary>
        public AST.StressModuleJoint Joint
        {
            get { return m_joint; }
            set { m_joint = value; }
        }

       /// <summary>
       /// Fixed module name returned to the host.
       /// </summary>
       public string ModuleName
        {
            get { return "NA Design"; }
        }

        /// <summary>
        /// The standard name is constant and the setter discards its value. The standard actually
        /// used is held in m_NAStandard and read from stored module data.
        /// </summary>
        public string Standard
        {
            get { return "Standard"; }
            set { } //do nothing
        }

        public bool DesignEngineAvailable()
        {
            return true;
        }

        /// <summary>
        /// GetProcessingModes reports export as unavailable, so this only returns a neutral status
        /// without touching the joint.
        /// </summary>
        public AST.eJointStatus ExportJoint()
        {
            return AST.eJointStatus.kJointStatus_NoInputError; //it is not supported
        }

        /// <summary>
        /// Hands the creation of the module's stored data on the joint to Utils. It is skipped when
        /// no joint has been assigned yet.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (m_joint == null)
                return;

            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        /// <summary>
        /// Disposes the settings page and both per-side torsor pages built by GetUserSettingsPages
        /// and GetUserPages, and nulls each field. A second call, or a call before any page was
        /// shown, therefore does nothing.
        /// </summary>
        public void FreeUserPages()
        {
            if (m_pSettingsPage != null)
            {
                m_pSettingsPage.Dispose();
                m_pSettingsPage = null;
            }

            if (m_pTorsorsPage1 != null)
            {
                m_pTorsorsPage1.Dispose();
                m_pTorsorsPage1 = null;
            }

            if (m_pTorsorsPage2 != null)
            {
                m_pTorsorsPage2.Dispose();
                m_pTorsorsPage2 = null;
            }
        }

        /// <summary>
        /// Same disposal pattern for the single simple-torsors page made by GetUserTorsorsPage.
        /// </summary>
        public void FreeUserTorsorsPage()
        {
            if (m_SimpleTorsorsPage != null)
            {
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }

        /// <summary>
        /// Reports the feature name under which the host groups this module and returns true
        /// unconditionally.
        /// </summary>
        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        public void InvalidFeature(int reserved)
        {
            //not used
        }

        /// <summary>
        /// Import and export are not offered, so both file names are empty.
        /// </summary>
        public string GetExportName()
        {
            return "";
        }

        public string GetImportName()
        {
            return "";
        }

        /// <summary>
        /// Builds the report path from the joint's module output name. The quick report is the .txt
        /// conclusion file. Otherwise the stored ReportFormat value, created from the
        /// JointDesignReportFormat default when absent, picks .rtf when it equals the RTF enum
        /// value and .html for anything else. As a side effect m_DetailedReportFormat is updated to
        /// match the returned extension.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
                return m_joint.GetModuleOutputFileName(this) + ".txt";

            int nType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            if (nType == (int)eDetailedReportFormat.JDRF_RTF)
            {
                m_DetailedReportFormat = eDetailedReportFormat.JDRF_RTF;
                return m_joint.GetModuleOutputFileName(this) + ".rtf";
            }

            m_DetailedReportFormat = eDetailedReportFormat.JDRF_HTML;
            return m_joint.GetModuleOutputFileName(this) + ".html";
        }

        /// <summary>
        /// Check and presize are offered; import and export are not. Load cases are offered only
        /// when the stored AutomaticValues flag is 0, which selects element efforts instead of the
        /// stored uniform load.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            try
            {
                bUseLoadCasesAvailable = ((int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0); //use element effort
            }
            catch (System.Exception)
            {
                //if the torsors are not computed the AutomaticValues parameter is missing
                bUseLoadCasesAvailable = true;
                // When the flag is absent the read throws. The flag is then created with 1, the
                // stored-load value, while load cases are still reported as available for this
                // call.
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues"); //set to default value
                return;
            }
        }

        /// <summary>
        /// Adds one torsor tab per secondary side, and each dialog is told its side number, 1 or 2.
        /// The dialog handles are cast to int for the host's page records. The dialogs are kept in
        /// fields so FreeUserPages can dispose them.
        /// </summary>
        public void GetUserPages(AST.RulePageArray pagesRet, AST.PropertySheetData pPropSheetData)
        {
            //Module Options tabs
            m_pTorsorsPage1 = new TorsorsDlg(false) ;
            m_pTorsorsPage1.setJoint(this, 1);
            AST.RulePage pPage1 = m_joint.CreateRulePage();
            pPage1.title = 88160;
            pPage1.hWnd = (int)m_pTorsorsPage1.Handle;
            pagesRet.Add(pPage1);

            m_pTorsorsPage2 = new TorsorsDlg(false);
            m_pTorsorsPage2.setJoint(this, 2);
            AST.RulePage pPage2 = m_joint.CreateRulePage();
            pPage2.title = 88161;
            pPage2.hWnd = (int)m_pTorsorsPage2.Handle;
            pagesRet.Add(pPage2);
        }

        /// <summary>
        /// Builds the single solution-settings tab. The same numeric prompt serves as both the
        /// sheet prompt and the page title.
        /// </summary>
        public void GetUserSettingsPages(AST.RulePageArray pagesSettingsRet, AST.PropertySheetData pPropSheetData)
        {
            //Solution settings tab
            pPropSheetData.SheetPrompt = 88140;

            m_pSettingsPage = new NAStandardDlg(false) ;
            m_pSettingsPage.setJoint(this);
            AST.RulePage pPageSettings = m_joint.CreateRulePage();
            pPageSettings.title = 88140;
            pPageSettings.hWnd = (int)m_pSettingsPage.Handle;
            pagesSettingsRet.Add(pPageSettings);
        }

        /// <summary>
        /// Places the simple torsor dialog inside a page the caller has already created, filling in
        /// only its window handle.
        /// </summary>
        public void GetUserTorsorsPage(AST.RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = (int)m_SimpleTorsorsPage.Handle;
        }

        public AST.eJointStatus ImportJoint()
        {
            return AST.eJointStatus.kJointStatus_NoInputError; //it is not supported
        }

        /// <summary>
        /// Full verification pass. Exactly three input objects are required: the main member at
        /// index 0 and the secondary beams at 1 and 2. Any other count returns NoInputError before
        /// settings are read. Past that point the status starts as intact, and each failing
        /// sub-check sets ArgumentError while the remaining checks still run, so the report lists
        /// every chapter. Reports are written only on the normal path; an input-force rejection
        /// returns early without writing files.
        /// </summary>
        public AST.eJointStatus CheckJoint()
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            //Module and connection custom data:
            if (m_joint.InputObjects.Count != 3)
                return nStatus; //not treated case = error

            nStatus = AST.eJointStatus.kJoint_Intact;

            // WeldAtMain is held as nBoltType: 0 means the angles are bolted to the main member
            // and 1 means welded. WeldAtSec1 and WeldAtSec2 use the same convention per side and
            // choose between bolt and weld checks inside the side loop.
            int nBoltType = (int)Utils.getJointParameter(m_joint, "WeldAtMain", 0);
            int nWeldAtSec1 = (int)Utils.getJointParameter(m_joint, "WeldAtSec1", 0);
            int nWeldAtSec2 = (int)Utils.getJointParameter(m_joint, "WeldAtSec2", 0);

            //Module settings:
            //NAStandard, FEXXValue, TRPlastic, TRElastic, VR, UseLoadCases
            bool bShowLoadCaseName;
            // Must run before any report or check. It loads forces, profile data and angle
            // geometry, and, because the flag is true, the angle materials of the created cleats.
            setDefaultValues(true, out bShowLoadCaseName);

            //Report description
            double[] sLoadCaseName1 = new double[m_sCaseName1.Length];
            double[] sLoadCaseName2 = new double[m_sCaseName2.Length];
            // Also clears m_WeldsThickness and creates the unit formatter behind GenericString,
            // which addLoadingCases below needs.
            JointDesignReport Report = GenerateReportDescription();

            //Connected elements (chapter 1)
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<String> { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) + " 1", AstCrtlDb.Instance.readUPS_PRP(96842) + " 2" });

            //Forces
            UtilsBase.addForcesAtEdges();
            // Each side's forces are listed and validated separately. If either side fails
            // validation, the check stops with NoInputError and no report files are written.
            UtilsBase.addLoadingCases(Report, GenericString, sLoadCaseName1, m_dfP1, m_dfV1, m_sCaseName1);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName1))
                return AST.eJointStatus.kJointStatus_NoInputError;
            UtilsBase.addLoadingCases(Report, GenericString, sLoadCaseName2, m_dfP2, m_dfV2, m_sCaseName2);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName2))
                return AST.eJointStatus.kJointStatus_NoInputError;

            //Picture(s)
            UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NADoubleSideClipAngle_NSAModule");

            // The main-member bolt patterns for both sides are built once from the current bolt
            // diameter and reused for every load case. Side 2 differs through its own leg length
            // on the main member and its own cleat slot settings.
            RectangularBoltPattern pPatternOnMain;
            getBoltPatternOnMainBeam(out pPatternOnMain, false, 1);

            RectangularBoltPattern pPatternOnMain2;
            getBoltPatternOnMainBeam(out pPatternOnMain2, false, 2);

            // Only matched case pairs run, so index i pairs case i of side 1 with case i of side
            // 2. With 3 cases on side 1 and 2 on side 2, indices 0 and 1 are checked and the third
            // side-1 case is not.
            for (int nTorsorsIndex = 0; nTorsorsIndex < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); nTorsorsIndex++)
            {
                //loading case title
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName1[nTorsorsIndex] + " + " + m_sCaseName2[nTorsorsIndex]));

                //Check bolts on main
                if (nBoltType == 0)
                {
                    // Both sides share the main-member bolts, so they are checked once per load
                    // case with the combined forces rather than inside the side loop.
                    Report.AddChapter(Prompts.Instance["JCheck_BoltCheckingOnMain"]);
                    if (checkBoltsOnMain(Report, pPatternOnMain, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                }

                // Side loop: nToDo 0 gives side 1, reported under the right-side title, and nToDo
                // 1 gives side 2, reported under the left-side title.
                int nToDo = 0;
                while (nToDo < 2)
                {
                    int nSide = nToDo + 1;

                    if (2 == nSide)
                        Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                    else
                        Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                    //Check web profile of secondary beams
                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    // The profile check writes to the report only; its outcome does not change
                    // nStatus.
                    checkSecondaryBeamProfile(Report, nSide, false);

                    //Check cleat height
                    try
                    {
                        // Cope dimensions are measured from the modelled geometry. If that throws,
                        // the parameter-based estimate used by presize is taken instead, so the
                        // remaining checks still get cope values.
                        computeCopeData(nSide);
                    }
                    catch (Exception)
                    {
                        computeCopeData4Presize(nSide);
                    }

                    // Angle length depends on the bolt group layout and stagger settings. It must
                    // be current before this side's secondary pattern, angle, weld and offset
                    // computations read it.
                    computeAngleLength(nSide);

                    RectangularBoltPattern pPatternOnSec;
                    // The pattern is rebuilt per side and per load case; for a welded side it
                    // comes back with zero rows and columns.
                    getBoltPatternOnSecBeam(out pPatternOnSec, false, nSide);

                    //Check bolts on sec (if they are along the length of cleat)
                    if ((nWeldAtSec1 == 0 && nSide == 1) || (nWeldAtSec2 == 0 && nSide == 2))
                    {
                        // Secondary bolts are checked only on a bolted side, where the WeldAtSec
                        // flag is 0.
                        if (checkBoltsOnSec(Report, pPatternOnSec, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }

                    //Check cleat on main
                    Report.AddChapter(Prompts.Instance["JCheck_AngleCheckingOnMainBeam"]);
                    if (nSide == 1)
                    {
                        // Each side's angle leg on the main member is checked against the main
                        // pattern built for that side.
                        if (checkAngleOnMain(Report, pPatternOnMain, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }
                    else {
                        if (checkAngleOnMain(Report, pPatternOnMain2, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }

                    //Check cleat on sec
                    if (checkAngleOnSec(Report, pPatternOnSec, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    //Check secondary beam
                    if (checkBeam(Report, pPatternOnSec, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    //Check coped beam web strength
                    if (checkCopedBeamWebStrength(Report, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    //Check welds
                    if (nBoltType == 1 && checkWeldOnMain(Report, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    // The secondary weld check runs only on sides flagged as welded, mirroring the
                    // bolt check above.
                    if ((nWeldAtSec1 == 1 && nSide == 1) || (nWeldAtSec2 == 1 && nSide == 2))
                    {
                        if (checkWeldOnSec(Report, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }

                    // Options for the axial check: prying is examined only when the angles are
                    // bolted to the main member, and the angle's own axial strength only when the
                    // side is bolted to the secondary.
                    bool pryingChk = true;
                    bool angleAxialForceChk = true;

                    //bolt check
                    if (nBoltType == 1)
                        pryingChk = false;

                    //weld check
                    if ((nWeldAtSec1 == 1 && nSide == 1) || (nWeldAtSec2 == 1 && nSide == 2))
                        angleAxialForceChk = false;

                    //Check axial load if any
                    if ((nSide == 1 && (m_dfP1_proj[nTorsorsIndex] > 0) && !Utils.Equals(m_dfP1_proj[nTorsorsIndex], 0))
                        || (nSide == 2 && (m_dfP2_proj[nTorsorsIndex] > 0) && !Utils.Equals(m_dfP2_proj[nTorsorsIndex], 0)))
                    {
                        // The axial check runs only for a projected axial force that is positive
                        // and not equal to zero within the Utils tolerance. A compressive or zero
                        // projection skips it for that side and case.
                        if (nSide == 1)
                        {
                            if (checkAxialLoad(Report, pPatternOnMain, pPatternOnSec, pryingChk, angleAxialForceChk, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                                nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                        }
                        else
                        {
                            if (checkAxialLoad(Report, pPatternOnMain2, pPatternOnSec, pryingChk, angleAxialForceChk, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                                nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                        }
                    }

                    nToDo++;
                }

            }

            // After all cases, the connection capacity and the weld size summary collected on the
            // first case are added. The conclusion then reflects the aggregated status.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, nStatus);

            // Formula display follows the DisplayOptions setting read in setDefaultValues.
            Report.SetDisplayFormula(m_DisplayOptions);

            //Conclusion report
            if (m_ConclusionReportFormat == eTextReportFormat.JDRF_CONCLUSIONONLY)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            //Detailed report
            if (m_DetailedReportFormat == eDetailedReportFormat.JDRF_RTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            // Intact only when every sub-check of every matched case and side passed.
            return nStatus;
        }

        /// <summary>
        /// Presize entry point. Settings and forces are loaded first, then the three-input
        /// requirement and the presence of cases on both sides are tested. It then picks a gauge
        /// table row, starting from the type returned by AstotorJoints.Instance for clip angles and
        /// moving to later types while verifySituation4Presize rejects the angle geometry. Finally
        /// it hands over to doJointPresize.
        /// </summary>
        public AST.eJointStatus PresizeJoint()
        {
            //NAStandard, FEXXValue, TRPlastic, TRElastic, VR, UseLoadCases (m_nDefaultUniformLoad)
            bool bShowLoadCaseName;
            // False means the angle materials stay at the default material instead of being taken
            // from the created cleats.
            setDefaultValues(false, out bShowLoadCaseName);

            //Module and connection custom data:
            if (m_joint.InputObjects.Count != 3)
                return AST.eJointStatus.kJointStatus_NoInputError; //not treated case = error

            //If there are no torsors no calculation could be made
            if (m_sCaseName1.Length == 0 || m_sCaseName2.Length == 0)
            {
                // The force check here writes into a report that is discarded; only the
                // NoInputError status reaches the host.
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, new String[0]);
                return AST.eJointStatus.kJointStatus_NoInputError; //not treated case = error
            }

            //define gauge dist
            bool bMainBeamIsColumn = false;
            Vector3d vc = new Vector3dClass();
            vc.Create(0, 0, 1);
            // The main member counts as a column when its mid X axis is parallel to global Z
            // within the 0.1 tolerance passed to IsParallelTo.
            bMainBeamIsColumn = vc.IsParallelTo((Vector3d)((AST.IBeam)m_joint.InputObjects[0]).PhysicalCSMid.XAxis, 0.1);
            int nGaugeType = AstotorJoints.Instance.GetGaugeType4ClipAngles(1, bMainBeamIsColumn);
            
            //check situation
            bool bParamFound = true;
            // Each pass writes a full gauge row to the joint parameters and then tests it. The
            // loop stops on the first accepted row or after gauge type 2. If no row is accepted,
            // the last one written stays on the joint and presize proceeds with it. Starting at
            // type 1, a rejection there tries type 2 and then stops whatever the outcome.
            do
            {
                setGaugeValues(nGaugeType, bMainBeamIsColumn);
                bParamFound = verifySituation4Presize(bMainBeamIsColumn);
                nGaugeType++;
            } while (!bParamFound && nGaugeType <= 2);

            return doJointPresize();
        }

        /// <summary>
        /// Sizing pass that mirrors CheckJoint. For each matched load case and side it runs the
        /// same angle, beam, cope and axial checks, but bolts and welds go through presizeBolts and
        /// presizeWeld, which enlarge sizes and write them back to the joint. Input forces are
        /// listed but not validated here, since PresizeJoint has already rejected empty case lists.
        /// </summary>
        private AST.eJointStatus doJointPresize()
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJoint_Intact;

            // Here WeldAtMain values 0 and 2 both count as bolted to the main member, and 1 as
            // welded.
            int nBoltType = (int)Utils.getJointParameter(m_joint, "WeldAtMain", 0);
            int nWeldAtSec1 = (int)Utils.getJointParameter(m_joint, "WeldAtSec1", 0);
            int nWeldAtSec2 = (int)Utils.getJointParameter(m_joint, "WeldAtSec2", 0);

            //Report description
            double[] sLoadCaseName1 = new double[m_sCaseName1.Length];
            double[] sLoadCaseName2 = new double[m_sCaseName2.Length];
            JointDesignReport Report = GenerateReportDescription();

            //Connected elements (chapter 1)
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<String> { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) + " 1", AstCrtlDb.Instance.readUPS_PRP(96842) + " 2" });

            //Forces
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, sLoadCaseName1, m_dfP1, m_dfV1, m_sCaseName1);
            UtilsBase.addLoadingCases(Report, GenericString, sLoadCaseName2, m_dfP2, m_dfV2, m_sCaseName2);

            //Picture(s)
            UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NADoubleSideClipAngle_NSAModule");

            //Situation Parameters
            SetPresizeValues(1);
            SetPresizeValues(2);

            RectangularBoltPattern pPatternOnMain;
            // Built after SetPresizeValues so the patterns use the diameter and row counts just
            // written.
            getBoltPatternOnMainBeam(out pPatternOnMain, false, 1);

            RectangularBoltPattern pPatternOnMain2;
            getBoltPatternOnMainBeam(out pPatternOnMain2, false, 2);

            // Same pairing of case indices as in CheckJoint; extra cases on the longer side are
            // not sized.
            for (int nTorsorsIndex = 0; nTorsorsIndex < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); nTorsorsIndex++)
            {
                //loading case title
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName1[nTorsorsIndex] + " + " + m_sCaseName2[nTorsorsIndex]));

                //Check bolts on main
                if (nBoltType == 0 || nBoltType == 2)
                {
                    // Main-bolt sizing may change the diameter and the pattern by ref.
                    // pPatternOnMain2 is rebuilt afterwards with the sized diameter.
                    if (presizeBolts(Report, ref pPatternOnMain, true, 1, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    getBoltPatternOnMainBeam(out pPatternOnMain2, false, 2);
                }

                int nToDo = 0;
                while (nToDo < 2)
                {
                    int nSide = nToDo + 1;

                    if (2 == nSide)
                        Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                    else
                        Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                    //Check cleat height
                    computeCopeData4Presize(nSide);

                    //Check top cope
                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    checkSecondaryBeamProfile(Report, nSide, false);

                    // The cope data from computeCopeData4Presize above feeds the angle length and
                    // the secondary bolt row offsets.
                    computeAngleLength(nSide);

                    RectangularBoltPattern pPatternOnSec;
                    getBoltPatternOnSecBeam(out pPatternOnSec, false, nSide);

                    //Check bolts on sec
                    if ((nWeldAtSec1 == 0 && nSide == 1) || (nWeldAtSec2 == 0 && nSide == 2))
                    {
                        // On a bolted side the secondary bolts are sized. The pattern is passed by
                        // ref, so the enlarged pattern is the one used by the following angle and
                        // beam checks.
                        if (presizeBolts(Report, ref pPatternOnSec, false, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }

                    //Check cleat on main
                    Report.AddChapter(Prompts.Instance["JCheck_AngleCheckingOnMainBeam"]);
                    if (nSide == 1)
                    {
                        if (checkAngleOnMain(Report, pPatternOnMain, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }
                    else
                    {
                        if (checkAngleOnMain(Report, pPatternOnMain2, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }

                    //Check cleat on sec
                    if (checkAngleOnSec(Report, pPatternOnSec, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    //Check secondary beam
                    if (checkBeam(Report, pPatternOnSec, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    //Check coped beam web strength
                    if (checkCopedBeamWebStrength(Report, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    //Check welds
                    if (nBoltType == 1 && presizeWeld(Report, true, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    // Welded secondary sides have their weld size presized instead of checked.
                    if ((nWeldAtSec1 == 1 && nSide == 1) || (nWeldAtSec2 == 1 && nSide == 2))
                    {
                        if (presizeWeld(Report, false, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                            nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                    }

                    bool pryingChk = true;
                    bool angleAxialForceChk = true;

                    //bolt check
                    if (nBoltType == 1)
                        pryingChk = false;

                    //weld check
                    if ((nWeldAtSec1 == 1 && nSide == 1) || (nWeldAtSec2 == 1 && nSide == 2))
                        angleAxialForceChk = false;

                    //Check axial load if any
                    if ((nSide == 1 && (m_dfP1_proj[nTorsorsIndex] > 0) && !Utils.Equals(m_dfP1_proj[nTorsorsIndex], 0))
                        || (nSide == 2 && (m_dfP2_proj[nTorsorsIndex] > 0) && !Utils.Equals(m_dfP2_proj[nTorsorsIndex], 0)))
                    {
                        if (nSide == 1)
                        {
                            if (checkAxialLoad(Report, pPatternOnMain, pPatternOnSec, pryingChk, angleAxialForceChk, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                                nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                        }
                        else
                        {
                            if (checkAxialLoad(Report, pPatternOnMain2, pPatternOnSec, pryingChk, angleAxialForceChk, nSide, nTorsorsIndex) == AST.eJointStatus.kJointStatus_ArgumentError)
                                nStatus = AST.eJointStatus.kJointStatus_ArgumentError;
                        }
                    }

                    nToDo++;
                }
            }


            // Capacity, weld summary, conclusion and file output follow the same sequence as
            // CheckJoint, now reflecting the sized values.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, nStatus);

            Report.SetDisplayFormula(m_DisplayOptions);

            //Conclusion report
            if (m_ConclusionReportFormat == eTextReportFormat.JDRF_CONCLUSIONONLY)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            //Detailed report
            if (m_DetailedReportFormat == eDetailedReportFormat.JDRF_RTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            return nStatus;
        }

        //helping functions
        private JointDesignReport GenerateReportDescription()
        {
            // Creates the report shell shared by one check or presize run. It clears the weld
            // summary list, so sizes from an earlier run do not carry over, and builds the unit
            // formatter returned by GenericString. The subtitle depends on m_NAStandard, so
            // setDefaultValues has to run first for it to match the stored standard.
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["DoubleSideClipAngle_ReportTitle"];

            //prepare format class
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            if (m_NAStandard == NAStandard.NA_AISC360_10_LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["DoubleSideClipAngle_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        /// <summary>
        /// Shows the situation parameter dialog modally; bReadOnly is passed through to the dialog.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            DoubleSideClipAngleParametersDlg AutoConnectionSituationPage = new DoubleSideClipAngleParametersDlg();
            AutoConnectionSituationPage.setJoint(this, bReadOnly);
            AutoConnectionSituationPage.ShowDialog();
        }

        /// <summary>
        /// Plain storage for the recalculate flag, which the constructor starts at 0.
        /// </summary>
        public int RecalculateSimpleMaxTorsor
        {
            get { return m_nRecalculateSimpleMaxTorsor; }
            set { m_nRecalculateSimpleMaxTorsor = value; }
        }

        /// <summary>
        /// Null until GenerateReportDescription has run.
        /// </summary>
        private UnitFormattableString GenericString
        {
            get { return m_UnitFormattableString; }
        }

        /// <summary>
        /// Checks the bolts through the main member, which the angles of both sides share. Array
        /// index 0 holds the side-1 angle, 1 the main member and 2 the side-2 angle, for both
        /// tensile strength and thickness. Offsets place the side-2 angle's bolt rows relative to
        /// side 1. Geometry conditions are verified first, then shear, then combined tension and
        /// shear under positive axial force. A failing stage keeps ArgumentError, yet later stages
        /// still run so they appear in the report.
        /// </summary>
        private AST.eJointStatus checkBoltsOnMain(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus;

            double[] dfFu = new double[3];
            double[] dfThickness = new double[3];
            dfThickness[0] = m_dfAngleThickness1;
            dfFu[0] = m_AngleMaterial1.Fu;
            dfThickness[2] = m_dfAngleThickness2;
            dfFu[2] = m_AngleMaterial2.Fu;
            dfFu[1] = m_ProfilesData[0].Material.Fu;

            //check if the profile was rotated so that the flange is now the web
            bool bIsProfileRotated;
            // The main member's connected thickness depends on its orientation relative to
            // secondary 1: web thickness when the rotation test is true, flange thickness
            // otherwise.
            Utils.isMainBeamRotated((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], out bIsProfileRotated, true);

            if (bIsProfileRotated)
            {
                dfThickness[1] = m_ProfilesData[0].tw;
            }
            else {
                dfThickness[1] = m_ProfilesData[0].tf;
            }

            BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness, true, 0);
            // Four connected objects share the main bolts: two angles on each side.
            Check.NumberOfIdenticalConnObjs = 4;

            double extraOffset = 0;
            // With StaggerAngle 4 and StaggerShortening other than 2, the side-2 rows are shifted
            // by one row spacing, SpacingGroup1. Its fallback is the diameter times
            // MinIntermedDistanceHoles, rounded up to 5; for example, a 16 diameter with a factor
            // of 3 gives 48, rounded to 50.
            int nStaggerAngle = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
            if (nStaggerAngle == 4 && nStaggerShortening != 2)
            {
                double dfDmin = ((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"));
                extraOffset += (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfDmin, 5.0));
            }

            Check.BoltVerticalTopOffset[0] = 0;
            Check.BoltVerticalTopOffset[1] = 0;
            // Vertical offset of the side-2 angle's bolt rows relative to side 1. With top offsets
            // of 30 for side 1 and 10 for side 2 and no extra offset, the result is 20.
            Check.BoltVerticalTopOffset[2] = getAngleTopOffsetToBeam(1) - (getAngleTopOffsetToBeam(2) + extraOffset);

            Check.BoltHorizontalLeftOffset[0] = 0;
            Check.BoltHorizontalLeftOffset[1] = 0;
            Check.BoltHorizontalLeftOffset[2] = 0;

            Check.BoltVerticalBottomOffset[0] = 0;
            Check.BoltVerticalBottomOffset[1] = 0;
            // The bottom offset uses the top offsets stored just above (index 0 is 0), so it must
            // follow those assignments.
            Check.BoltVerticalBottomOffset[2] = getAngle1BottomOffsetToAngle2(Check.BoltVerticalTopOffset[0], Check.BoltVerticalTopOffset[2]);

            Check.ThreadCondition = m_BoltThreadCondition;
            Check.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            Check.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            //axial/shear
            if (m_dfP_combined[nTorsorsIndex] < 0 || Utils.Equals(m_dfP_combined[nTorsorsIndex], 0))
                Check.OnlyShearForceExists = true;

            Check.VerfiyConditions = false;
            if (Check.VerifyConditions() == CheckState.kOK)
                nStatus = AST.eJointStatus.kJoint_Intact;
            else
                nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

            // The main member's row offset is set only after the condition check: minus side 1's
            // angle top offset plus the distance between the secondary top and the main top at cut
            // back 1. The shear check therefore sees this offset, while the condition check saw 0.
            Check.BoltVerticalTopOffset[1] = -getAngleTopOffsetToBeam(1) + Utils.getOffsetDistBtwSecBeamTopAndMainBeamTop((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], m_dfCutBack1);
            // When the conditions have already failed, the shear check still runs only to add its
            // chapter; its result is ignored.
            if (nStatus == AST.eJointStatus.kJoint_Intact)
                nStatus = (Check.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                Check.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0);

            // Combined tension and shear is evaluated only for a positive combined axial force not
            // equal to zero within tolerance. Otherwise OnlyShearForceExists was set above.
            if (m_dfP_combined[nTorsorsIndex] > 0 && !Utils.Equals(m_dfP_combined[nTorsorsIndex], 0))
            {
                if (nStatus == AST.eJointStatus.kJoint_Intact)
                    nStatus = (Check.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex], m_dfV_combined[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                else
                    Check.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex], m_dfV_combined[nTorsorsIndex]);
            }

            return nStatus;
        }

        /// <summary>
        /// Checks one side's bolts through the angle and the secondary web, with index 0 the angle
        /// and index 1 the secondary web. The force angle comes from
        /// Utils.getCombinedForcesAngleAtSecondary, told by the AlignToSlope flag whether slope
        /// alignment applies. The design shear is the unprojected resultant; for example, V 30 and
        /// P 40 give 50. The check also receives the projected axial and shear forces and the raw
        /// shear.
        /// </summary>
        private AST.eJointStatus checkBoltsOnSec(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus;

            double[] dfFu = new double[2];
            double[] dfThickness = new double[2];
            double dfAngle = 0;

            //section web thickness
            dfThickness[1] = m_ProfilesData[nSide].tw;

            double dfP, dfV;
            // Side 1 uses angle 1 and secondary 1 (input index 1); side 2 uses angle 2 and input
            // index 2.
            if (nSide == 1)
            {
                dfThickness[0] = m_dfAngleThickness1;
                dfFu[0] = m_AngleMaterial1.Fu;
                dfFu[1] = m_ProfilesData[1].Material.Fu;

                if (((int)Utils.getJointParameter(m_joint, "AlignToSlopeSec1", 0)) == 0)
                    Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], false, m_dfP1[nTorsorsIndex], m_dfV1[nTorsorsIndex], out dfAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], true, m_dfP1[nTorsorsIndex], m_dfV1[nTorsorsIndex], out dfAngle);

                dfP = m_dfP1[nTorsorsIndex];
                dfV = Math.Sqrt(m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex] + m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex]);
            }
            else
            {
                dfThickness[0] = m_dfAngleThickness2;
                dfFu[0] = m_AngleMaterial2.Fu;
                dfFu[1] = m_ProfilesData[2].Material.Fu;

                if (((int)Utils.getJointParameter(m_joint, "AlignToSlopeSec2", 0)) == 0)
                    Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[2], false, m_dfP2[nTorsorsIndex], m_dfV2[nTorsorsIndex], out dfAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[2], true, m_dfP2[nTorsorsIndex], m_dfV2[nTorsorsIndex], out dfAngle);

                dfP = m_dfP2[nTorsorsIndex];
                dfV = Math.Sqrt(m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex] + m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex]);
            }

            Report.AddChapter(Prompts.Instance["JCheck_BoltCheckingOnSecondary"]);
            BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness, false, dfAngle);

            //stagger shifting
            double extraOffset = 0;
            int nStaggerAngle = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
            if (nStaggerAngle == 4 && nStaggerShortening != 2)
            {
                double dfDmin = ((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"));
                extraOffset += (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfDmin, 5.0));
            }

            // Two connected angles share this side's bolts. Rows are offset vertically from the
            // secondary top and horizontally by minus the cut back.
            Check.NumberOfIdenticalConnObjs = 2;
            Check.BoltVerticalTopOffset[0] = 0;
            Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, false, nSide);

            Check.BoltHorizontalLeftOffset[0] = 0;
            if (nSide == 1)
                Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack1;
            else
                Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack2;

            Check.ThreadCondition = m_BoltThreadCondition;
            Check.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            Check.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            // Bolt check method taken from the stored BoltCheckMethod setting.
            Check.UseElasticMethod = m_nBoltCheckMethod;

            //axial/shear
            if (dfP < 0 || Utils.Equals(dfP, 0))
                Check.OnlyShearForceExists = true;

            if (nSide == 1)
                nStatus = (Check.Check(dfV, m_dfP1_proj[nTorsorsIndex], m_dfV1_proj[nTorsorsIndex], m_dfV1[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                nStatus = (Check.Check(dfV, m_dfP2_proj[nTorsorsIndex], m_dfV2_proj[nTorsorsIndex], m_dfV2[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

            return nStatus;
        }

        /// <summary>
        /// Checks the side's angle legs on the main member with the projected shear. The side
        /// selects the angle material, thickness and length. bChkToMain is false when the angles
        /// are welded to the main member, and h is the main member's height.
        /// </summary>
        private AST.eJointStatus checkAngleOnMain(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            double dfFu = 0.0;
            double dfFy = 0.0;
            double dfThickness, dfLength;
            if (nSide == 1)
            {
                dfFu = m_AngleMaterial1.Fu;
                dfFy = m_AngleMaterial1.Fy;
                dfThickness = m_dfAngleThickness1;
                dfLength = m_dfAngleLength1;
            }
            else {
                dfFu = m_AngleMaterial2.Fu;
                dfFy = m_AngleMaterial2.Fy;
                dfThickness = m_dfAngleThickness2;
                dfLength = m_dfAngleLength2;
            }

            // weld checking
            bool bChkToMain = true;
            if ((int)Utils.getJointParameter(m_joint, "WeldAtMain", 0) == 1)
                bChkToMain = false;

            // check i profil
            double h = m_ProfilesData[0].H;

            // angle strength check
            AngleStrengthCheck Check = new AngleStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, dfThickness, h, bChkToMain, dfLength, dfFu, dfFy, true);
            // Two angles per side.
            Check.NumberOfIdenticalConnObjs = 2;
            if (nSide == 1)
            {
                nStatus = (Check.Check(m_dfV1_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            }
            else
            {
                nStatus = (Check.Check(m_dfV2_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            }
            return nStatus;
        }

        /// <summary>
        /// Same check for the legs on the secondary, using the secondary's height and the side's
        /// WeldAtSec flag. The final constructor flag is false here and true in checkAngleOnMain.
        /// </summary>
        private AST.eJointStatus checkAngleOnSec(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            double dfFu = 0.0;
            double dfFy = 0.0;
            double dfThickness, dfLength;
            if (nSide == 1)
            {
                dfFu = m_AngleMaterial1.Fu;
                dfFy = m_AngleMaterial1.Fy;
                dfThickness = m_dfAngleThickness1;
                dfLength = m_dfAngleLength1;
            }
            else
            {
                dfFu = m_AngleMaterial2.Fu;
                dfFy = m_AngleMaterial2.Fy;
                dfThickness = m_dfAngleThickness2;
                dfLength = m_dfAngleLength2;
            }

            // weld checking
            bool bChkToMain = (int)Utils.getJointParameter(m_joint, nSide == 1 ? "WeldAtSec1" : "WeldAtSec2", 0) == 1 ? false : true;

            // check i profil
            double h = m_ProfilesData[nSide].H;

            // angle strength check
            Report.AddChapter(Prompts.Instance["JCheck_AngleCheckingOnSecBeam"]);
            AngleStrengthCheck Check = new AngleStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, dfThickness, h, bChkToMain, dfLength, dfFu, dfFy, false);
            Check.NumberOfIdenticalConnObjs = 2;
            if (nSide == 1)
            {
                nStatus = (Check.Check(m_dfV1_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            }
            else
            {
                nStatus = (Check.Check(m_dfV2_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            }
            return nStatus;
        }

        /// <summary>
        /// Writes the profile data chapter for one secondary. BeamSide is 0 unless bShowBeamSide is
        /// set, and both callers pass false. Nothing is returned, so it never affects status.
        /// </summary>
        private void checkSecondaryBeamProfile(JointDesignReport Report, int nSide, bool bShowBeamSide)
        {
            ProfileStrengthCheck ProfileCheck = new ProfileStrengthCheck(new UnitsManager(m_joint.Units), Report, m_ProfilesData[nSide]);
            ProfileCheck.BeamSide = bShowBeamSide ? nSide : 0;
            ProfileCheck.Check();
        }

        /// <summary>
        /// Checks the secondary web against the bolt pattern with the projected shear. It uses the
        /// web thickness, the angle thickness, the height left after copes from the cope
        /// computation, and the secondary material. bWeldSecondary is true unless the side's
        /// WeldAtSec flag is 1. The offsets match checkBoltsOnSec: minus the cut back horizontally
        /// and the row start offset vertically.
        /// </summary>
        private AST.eJointStatus checkBeam(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            double dfTwA = m_ProfilesData[nSide].tw;

            bool bWeldSecondary = true;
            if ((int)Utils.getJointParameter(m_joint, nSide == 1 ? "WeldAtSec1" : "WeldAtSec2", 0) == 1)
                bWeldSecondary = false;

            Report.AddChapter(Prompts.Instance["JCheck_BeamChecking"]);
            BeamStrengthCheck Check;
            if (nSide == 1)
            {
                //prepare Check
                Check = new BeamStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, dfTwA, m_dfAngleThickness1, m_dfSecBeamMinHeight1, m_ProfilesData[1].Material, bWeldSecondary);
                Check.BoltHorizontalLeftOffset = -m_dfCutBack1;
            }
            else {
                //prepare Check
                Check = new BeamStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report,m_NAStandard, BoltPattern, m_DesignSystem, dfTwA, m_dfAngleThickness2, m_dfSecBeamMinHeight2, m_ProfilesData[2].Material, bWeldSecondary);
                Check.BoltHorizontalLeftOffset = -m_dfCutBack2;
            }

            Check.BoltVerticalTopOffset = getBoltRowsStartDistOffsetToBeam(BoltPattern, false, nSide);

            if (nSide == 1)
                nStatus = (Check.Check(m_dfV1_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                nStatus = (Check.Check(m_dfV2_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

            return nStatus;

        }

        /// <summary>
        /// Checks the coped web of one secondary. Cope flags above 1 zero that cope's dimensions.
        /// When neither end is coped, either by flag or because both depth and length are zero or
        /// negative within tolerance, it returns intact without adding a chapter. A top cope with
        /// depth 0 but length 50 still counts as coped and runs the check.
        /// </summary>
        private AST.eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            string sMaterial;
            double dfDist, dfTopCopeLength, dfTopCopeDepth, dfBottomCopeLength, dfBottomCopeDepth;
            int nTopCope, nBottomCope;

            if (nSide == 1)
            {
                dfTopCopeLength = m_dfTopCopeLength1;
                dfBottomCopeLength = m_dfBottomCopeLength1;
                dfTopCopeDepth = m_dfTopCopeDepth1;
                dfBottomCopeDepth = m_dfBottomCopeDepth1;
                sMaterial = m_ProfilesData[1].Material.MaterialName;
                dfDist = m_dfCutBack1;
                nTopCope = (int)Utils.getJointParameter(m_joint, "TopCopeSec1", 0);
                nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCopeSec1", 0);
            }
            else {
                dfTopCopeLength = m_dfTopCopeLength2;
                dfBottomCopeLength = m_dfBottomCopeLength2;
                dfTopCopeDepth = m_dfTopCopeDepth2;
                dfBottomCopeDepth = m_dfBottomCopeDepth2;
                sMaterial = m_ProfilesData[2].Material.MaterialName;
                dfDist = m_dfCutBack2;
                nTopCope = (int)Utils.getJointParameter(m_joint, "TopCopeSec2", 0);
                nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCopeSec2", 0);
            }

            double dfH = m_ProfilesData[nSide].H;
            double dfT = m_ProfilesData[nSide].tw;

            if (nTopCope > 1)
            {
                dfTopCopeDepth = 0;
                dfTopCopeLength = 0;
            }

            if (nBottomCope > 1)
            {
                dfBottomCopeDepth = 0;
                dfBottomCopeLength = 0;
            }

            if ((nTopCope > 1 || ((dfTopCopeDepth < 0 || Utils.Equals(dfTopCopeDepth, 0)) && (dfTopCopeLength < 0 || Utils.Equals(dfTopCopeLength, 0))))
                && (nBottomCope > 1 || ((dfBottomCopeDepth < 0 || Utils.Equals(dfBottomCopeDepth, 0)) && (dfBottomCopeLength < 0 || Utils.Equals(dfBottomCopeLength, 0)))))
                return AST.eJointStatus.kJoint_Intact;

            Report.AddChapter(Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);

            CopedBeamWebStrengthCheck Check = new CopedBeamWebStrengthCheck(new UnitsManager(m_joint.Units), Report,m_NAStandard, sMaterial, dfDist, dfTopCopeLength, dfBottomCopeLength, dfTopCopeDepth, dfBottomCopeDepth, dfH, dfT);
            
            //get Snet
            AST.ICS3d intersectPlaneCS = default(AST.ICS3d); AST.eBeamEnd nMainBeamEnd = default(AST.eBeamEnd);
            ((AST.IBeam)m_joint.InputObjects[nSide]).getCutOuterCS(true, (AST.IBeam)m_joint.InputObjects[0], -1, ref intersectPlaneCS, ref nMainBeamEnd, true);
            

            // Snet needs a point on the main member. A line along the cut plane's Z axis through
            // its origin is intersected with the main member's exact body, and the hits are sorted
            // along Z. The last hit is used, or the cut origin when there are no hits.
            AST.ILine3d intersectLine = (AST.ILine3d)new DSCGEOMCOMLib.Line3dClass();
            intersectLine.CreateFromVectorAndPoint(intersectPlaneCS.Origin, intersectPlaneCS.ZAxis);

            var isPoints = (((AST.IBeam)m_joint.InputObjects[0]).getAstModeler(AST.eBodyContext.kExactGeometry).intersectWithLine(intersectLine));
            Utils.SortPoints(ref isPoints, intersectPlaneCS.ZAxis);
            AST.IPoint3d ptAux = (AST.IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            ptAux.setFrom(intersectPlaneCS.Origin);
            if (isPoints.Count != 0) 
               ptAux.setFrom(isPoints[isPoints.Count - 1]);

            // The elastic section modulus is evaluated for this side's secondary with its height
            // and web thickness at that point.
            Check.Snet = ElasticModulus.GetElasticModulus((AST.IBeam)m_joint.InputObjects[nSide], dfH, dfT, ptAux);

            if (nSide == 1)
                nStatus = (Check.Check(m_dfV1_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                nStatus = (Check.Check(m_dfV2_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

            return nStatus;
        }

        /// <summary>
        /// Checks the fillet weld of one side's angles to the main member with the unprojected
        /// resultant force. The weld length is the angle length plus twice the leg on the main
        /// member; for example, 230 + 2 × 90 = 410. The connected parts are the angle and the main
        /// member's web. The size comes from WeldSizeMain, falling back to the default weld
        /// thickness.
        /// </summary>
        private AST.eJointStatus checkWeldOnMain(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            double[] dfThickness1 = new double[2];
            double[] dfFu1 = new double[2];

            double dfLength;
            if (nSide == 1)
            {
                dfLength = m_dfAngleLength1 + 2 * m_dfLegLengthOnMain1;
                dfThickness1[0] = m_dfAngleThickness1;
                dfFu1[0] = m_AngleMaterial1.Fu;
            }
            else
            {
                dfLength = m_dfAngleLength2 + 2 * m_dfLegLengthOnMain2;
                dfThickness1[0] = m_dfAngleThickness2;
                dfFu1[0] = m_AngleMaterial2.Fu;
            }

            double dfW = (double)Utils.getJointParameter(m_joint, "WeldSizeMain", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            int nNumPlates = 1;   //number of plates attached to the weld
            dfThickness1[1] = m_ProfilesData[0].tw;
            dfFu1[1] = m_ProfilesData[0].Material.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
            WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, dfLength, dfW, m_dfFEXX, nNumPlates, dfThickness1, dfFu1, true);
            Check.NumberOfIdenticalConnObjs = 2;

            if (nSide == 1)
                nStatus = (Check.Check(Math.Sqrt(m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex] + m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex])) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                nStatus = (Check.Check(Math.Sqrt(m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex] + m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex])) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

            //only for report creation
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldCheckingOnMain"], Thickness = dfW });

            return nStatus;
        }

        /// <summary>
        /// Same check for the weld to the secondary web. The length discounts the cut back on each
        /// leg, for example 230 + 2 × (90 − 10) = 390, and the size comes from WeldSizeSec1 or
        /// WeldSizeSec2.
        /// </summary>
        private AST.eJointStatus checkWeldOnSec(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            int nNumPlates = 1; //number of plates attached to the weld
            double[] dfThickness1 = new double[2];
            double[] dfFu1 = new double[2];

            double dfW;
            double dfLength;
            if (nSide == 1)
            {
                dfW = (double)Utils.getJointParameter(m_joint, "WeldSizeSec1", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
                dfLength = m_dfAngleLength1 + 2 * (m_dfLegLengthOnSec1 - m_dfCutBack1);
                dfThickness1[0] = m_dfAngleThickness1;
                dfFu1[0] = m_AngleMaterial1.Fu;
            }
            else
            {
                dfW = (double)Utils.getJointParameter(m_joint, "WeldSizeSec2", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
                dfLength = m_dfAngleLength2 + 2 * (m_dfLegLengthOnSec2 - m_dfCutBack2);
                dfThickness1[0] = m_dfAngleThickness2;
                dfFu1[0] = m_AngleMaterial2.Fu;
            }

            dfThickness1[1] = m_ProfilesData[nSide].tw;
            dfFu1[1] = m_ProfilesData[nSide].Material.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
            WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, dfLength, dfW, m_dfFEXX, nNumPlates, dfThickness1, dfFu1, true);
            Check.NumberOfIdenticalConnObjs = 2;

            if (nSide == 1)
                nStatus = (Check.Check(Math.Sqrt(m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex] + m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex])) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                nStatus = (Check.Check(Math.Sqrt(m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex] + m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex])) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

            //only for report creation
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"], Thickness = dfW });

            return nStatus;
        }

        /// <summary>
        /// Checks one side under positive axial force. It uses both bolt patterns, the side's angle
        /// thickness and material, the bolt standard and material, and the secondary web thickness.
        /// PryingCheck and ObjectStrengthOnAxialLoad come from the caller's flags, and the check
        /// uses the projected axial force.
        /// </summary>
        private AST.eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPatternOnMain, RectangularBoltPattern BoltPatternOnSec, bool bPryingChck, bool bAngleStrengthOnAxialLoad, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            double dfSectionWebThickness = m_ProfilesData[nSide].tw;

            AxialLoadCheck Check;
            if (nSide == 1)
                Check = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPatternOnMain, BoltPatternOnSec, m_dfAngleThickness1, m_AngleMaterial1, sBoltsStandard, sBoltsMaterial, dfSectionWebThickness);
            else
                Check = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPatternOnMain, BoltPatternOnSec, m_dfAngleThickness2, m_AngleMaterial2, sBoltsStandard, sBoltsMaterial, dfSectionWebThickness);

            Check.PryingCheck = bPryingChck;
            Check.ObjectStrengthOnAxialLoad = bAngleStrengthOnAxialLoad;
            Check.NumberOfIdenticalConnObjs = 2;
            if (nSide == 1)
                nStatus = (Check.Check(m_dfP1_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
            else
                nStatus = (Check.Check(m_dfP2_proj[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

            return nStatus;
        }

        /// <summary>
        /// Presets one side from the nominal depth of its secondary. When the lookup succeeds, it
        /// writes the bolt diameter and sets NoBoltsGroup1 to the looked-up group count minus
        /// NoBoltsGroup2; for example, 5 with 2 in group 2 gives 3. It also sets stagger set-out 1
        /// with the looked-up distance. It then calls setSituationPresizeValues, rereads the
        /// diameter, recomputes the side's cope data and stores the web height left after both
        /// copes, for example 450 − 25 − 0 = 425.
        /// </summary>
        private void SetPresizeValues(int nSide)
        {
            double dfHoleDiameter = 0;
            double dfNominalDepth;
            double dfProfileHeight = m_ProfilesData[nSide].H;
            double dfFirstHoleDistance;
            int nGroupNumber = 0;

            dfNominalDepth = Utils.getMappedNominalDepth((AST.IBeam)m_joint.InputObjects[nSide], m_DesignSystem);
            if (AstotorJoints.Instance.getGeneralPresizeValues(dfNominalDepth, out dfHoleDiameter, out nGroupNumber, out dfFirstHoleDistance))
            {
                Joint.SetJointParam(dfHoleDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfHoleDiameter;

                int nNoBoltsGroup2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0);
                Joint.SetJointParam(nGroupNumber - nNoBoltsGroup2, "NoBoltsGroup1");
                Joint.SetJointParam(1, "StaggerSetOut");
                Joint.SetJointParam(dfFirstHoleDistance, "StaggerSetOutDist");
            }

            setSituationPresizeValues();

            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter);
            computeCopeData4Presize(nSide); //it is possible to have different cope values or possible only some sides to be coped
            if (nSide == 1)
                m_dfSecBeamMinHeight1 = dfProfileHeight - m_dfTopCopeDepth1 - m_dfBottomCopeDepth1;
            else
                m_dfSecBeamMinHeight2 = dfProfileHeight - m_dfTopCopeDepth2 - m_dfBottomCopeDepth2;
        }

        /// <summary>
        /// Increases the bolt diameter until the bolt check passes. Each trial rebuilds the pattern
        /// from m_dfBoltDiameter and checks it into a scratch report. On failure, the next
        /// available diameter above the current one is written to the joint and the field. When no
        /// larger size exists, the entry diameter and row count are restored and checked once more,
        /// and that result is returned. Only the last chapter and the capacity values of the
        /// scratch report are copied into Report.
        /// </summary>
        private AST.eJointStatus presizeBolts(JointDesignReport Report, ref RectangularBoltPattern BoltPattern, bool bBoltsOnMain, int nSide, int nTorsorsIndex)
        {
            // Starts as a failure so the sizing loop runs at least once.
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

            // Row count and diameter at entry, restored if no larger diameter passes.
            int nNoBolts = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3);
            double dfTrialDiameter = m_dfBoltDiameter;
            string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            double[] dfThickness1;
            double[] dfFu;
            string sReportChapter;
            double dfP;
            double dfV;
            double dfAngle = 0;
            
            // Main bolts: index 0 is the side-1 angle, 1 the main member web and 2 the side-2
            // angle, checked with the combined forces from setDefaultValues.
            if (bBoltsOnMain)
            {
                dfFu = new double[3];
                dfThickness1 = new double[3];
                sReportChapter = "JCheck_BoltCheckingOnMain";
                
                dfThickness1[0] = m_dfAngleThickness1;
                dfFu[0] = m_AngleMaterial1.Fu;
                dfThickness1[1] = m_ProfilesData[0].tw;
                dfFu[1] = m_ProfilesData[0].Material.Fu;
                dfThickness1[2] = m_dfAngleThickness2;
                dfFu[2] = m_AngleMaterial2.Fu;

                dfP = m_dfP_combined[nTorsorsIndex];
                dfV = m_dfV_combined[nTorsorsIndex];
            }
            else
            {
                dfFu = new double[2];
                dfThickness1 = new double[2];
                sReportChapter = "JCheck_BoltCheckingOnSecondary";

                //section web thickness
                dfThickness1[1] = m_ProfilesData[nSide].tw;
                if (nSide == 1)
                {
                    dfThickness1[0] = m_dfAngleThickness1;
                    dfFu[0] = m_AngleMaterial1.Fu;
                    dfFu[1] = m_ProfilesData[1].Material.Fu;

                    if (((int)Utils.getJointParameter(m_joint, "AlignToSlopeSec1", 0)) == 0)
                        Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], false, m_dfP1[nTorsorsIndex], m_dfV1[nTorsorsIndex], out dfAngle);
                    else
                        Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], true, m_dfP1[nTorsorsIndex], m_dfV1[nTorsorsIndex], out dfAngle);

                    dfP = m_dfP1[nTorsorsIndex];
                    // Resultant of axial force and shear; for example, P 40 and V 30 give 50.
                    dfV = Math.Sqrt(m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex] + m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex]);
                }
                else
                {
                    dfThickness1[0] = m_dfAngleThickness2;
                    dfFu[0] = m_AngleMaterial2.Fu;
                    dfFu[1] = m_ProfilesData[2].Material.Fu;

                    if (((int)Utils.getJointParameter(m_joint, "AlignToSlopeSec2", 0)) == 0)
                        Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[2], false, m_dfP2[nTorsorsIndex], m_dfV2[nTorsorsIndex], out dfAngle);
                    else
                        Utils.getCombinedForcesAngleAtSecondary((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[2], true, m_dfP2[nTorsorsIndex], m_dfV2[nTorsorsIndex], out dfAngle);

                    dfP = m_dfP2[nTorsorsIndex];
                    dfV = Math.Sqrt(m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex] + m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex]);
                }

            }

            bool mustContinue = true;

            // A separate report collects the trial chapters so that failed trials do not reach the
            // caller's report.
            JointDesignReport Report1 = new JointDesignReport(new UnitsManager(m_joint.Units));
            Report1.Name = Prompts.Instance["CurrentReport"];
            //loading case title
            Report1.AddLoadCase("");

            // Ends on a passing trial, or when getNextAvailableBoltDiameter reports through
            // mustContinue that no larger size remains.
            while (!(nStatus == AST.eJointStatus.kJoint_Intact || !mustContinue))
            {
                // Main trials always build side 1's main pattern, and secondary trials build this
                // side's pattern, both from the current m_dfBoltDiameter.
                if (bBoltsOnMain)
                    getBoltPatternOnMainBeam(out BoltPattern, false, 1);
                else
                    getBoltPatternOnSecBeam(out BoltPattern, false, nSide);

                Report1.AddChapter(Prompts.Instance[sReportChapter]);
                // Capacity values are reset per trial so that the copy at the end reflects only
                // the last check.
                Report1.ConnectionCapacity.resetValues();
                BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report1, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness1, bBoltsOnMain, dfAngle);
                Check.UsedForChecking = false;
                Check.ThreadCondition = m_BoltThreadCondition;
                Check.BoltStandard = sBoltsStandard;
                Check.BoltMaterial = sBoltsMaterial;

                if (bBoltsOnMain == true) //check on main
                {
                    //stagger shifting
                    double extraOffset = 0;
                    int nStaggerAngle = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
                    int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
                    if (nStaggerAngle == 4 && nStaggerShortening != 2)
                    {
                        double dfDmin = ((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"));
                        extraOffset += (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfDmin, 5.0));
                    }

                    // These offsets repeat those of checkBoltsOnMain, so the trial and the final
                    // check see the same geometry.
                    Check.NumberOfIdenticalConnObjs = 4;
                    Check.BoltVerticalTopOffset[0] = 0;
                    Check.BoltVerticalTopOffset[1] = 0;
                    Check.BoltVerticalTopOffset[2] = getAngleTopOffsetToBeam(1) - (getAngleTopOffsetToBeam(2) + extraOffset);

                    Check.BoltHorizontalLeftOffset[0] = 0;
                    Check.BoltHorizontalLeftOffset[1] = 0;
                    Check.BoltHorizontalLeftOffset[2] = 0;

                    Check.BoltVerticalBottomOffset[0] = 0;
                    Check.BoltVerticalBottomOffset[1] = 0;
                    Check.BoltVerticalBottomOffset[2] = getAngle1BottomOffsetToAngle2(Check.BoltVerticalTopOffset[0], Check.BoltVerticalTopOffset[2]);
                }
                else
                {
                    Check.NumberOfIdenticalConnObjs = 2;
                    Check.BoltVerticalTopOffset[0] = 0;
                    Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, false, nSide);

                    Check.BoltHorizontalLeftOffset[0] = 0;
                    if (nSide == 1)
                        Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack1;
                    else
                        Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack2;

                    Check.UseElasticMethod = m_nBoltCheckMethod;
                }

                if (bBoltsOnMain)
                {
                    //axial/shear
                    if (dfP < 0 || Utils.Equals(dfP, 0))
                        Check.OnlyShearForceExists = true;

                    Check.VerfiyConditions = false;
                    if (Check.VerifyConditions() == CheckState.kOK)
                        nStatus = AST.eJointStatus.kJoint_Intact;
                    else
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    // As in checkBoltsOnMain, the main row offset is set after the condition check
                    // and before the shear check.
                    Check.BoltVerticalTopOffset[1] = -getAngleTopOffsetToBeam(1) + Utils.getOffsetDistBtwSecBeamTopAndMainBeamTop((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], m_dfCutBack1);
                    if (nStatus == AST.eJointStatus.kJoint_Intact)
                        nStatus = (Check.Check(dfV, 0, 0, 0) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                    else
                        Check.Check(dfV, 0, 0, 0);

                    if (dfP > 0 && !Utils.Equals(dfP, 0))
                    {
                        if (nStatus == AST.eJointStatus.kJoint_Intact)
                            nStatus = (Check.BoltStrengthVerificationAtCombinedForces(dfP, dfV) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                        else
                            Check.BoltStrengthVerificationAtCombinedForces(dfP, dfV);
                    }
                }
                else {
                    //axial/shear
                    if (dfP < 0 || Utils.Equals(dfP, 0))
                        Check.OnlyShearForceExists = true;

                    if (nSide == 1)
                        nStatus = (Check.Check(dfV, m_dfP1_proj[nTorsorsIndex], m_dfV1_proj[nTorsorsIndex], m_dfV1[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                    else
                        nStatus = (Check.Check(dfV, m_dfP2_proj[nTorsorsIndex], m_dfV2_proj[nTorsorsIndex], m_dfV2[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

                }

                if (nStatus != AST.eJointStatus.kJoint_Intact)
                {
                    double minDiameter = m_dfBoltDiameter;
                    // Asks for the next size above the current diameter for the bolt standard, set
                    // and material. The returned size is stored even when mustContinue comes back
                    // false; the restore block below then resets it.
                    BoltPattern.BoltDiameter = AstotorBase.Instance.getNextAvailableBoltDiameter(sBoltsStandard, sBoltsSet, sBoltsMaterial, minDiameter, out mustContinue);
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");  //increase bolt diameter
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // No trial passed. The entry diameter and NoBoltsGroup1 go back onto the joint, and
            // one more check is run with them so the report shows the original configuration; its
            // status is returned.
            if (nStatus != AST.eJointStatus.kJoint_Intact) //check using the initial diameter
            {
                Joint.SetJointParam(dfTrialDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfTrialDiameter;
                Joint.SetJointParam(nNoBolts, "NoBoltsGroup1");
                // The pattern is rebuilt right afterwards from the restored m_dfBoltDiameter.
                BoltPattern.BoltDiameter = dfTrialDiameter;
                if (bBoltsOnMain)
                    getBoltPatternOnMainBeam(out BoltPattern, false, 1);
                else
                    getBoltPatternOnSecBeam(out BoltPattern, false, nSide);

                Report1.AddChapter(Prompts.Instance[sReportChapter]);
                Report1.ConnectionCapacity.resetValues();
                BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report1, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness1, bBoltsOnMain, dfAngle);
                Check.UsedForChecking = false;

                if (bBoltsOnMain == true) //check on main
                {
                    //stagger shifting
                    double extraOffset = 0;
                    int nStaggerAngle = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
                    int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
                    if (nStaggerAngle == 4 && nStaggerShortening != 2)
                    {
                        double dfDmin = ((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"));
                        extraOffset += (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfDmin, 5.0));
                    }

                    Check.NumberOfIdenticalConnObjs = 4;
                    Check.BoltVerticalTopOffset[0] = 0;
                    Check.BoltVerticalTopOffset[1] = 0;
                    Check.BoltVerticalTopOffset[2] = getAngleTopOffsetToBeam(1) - (getAngleTopOffsetToBeam(2) + extraOffset);

                    Check.BoltHorizontalLeftOffset[0] = 0;
                    Check.BoltHorizontalLeftOffset[1] = 0;
                    Check.BoltHorizontalLeftOffset[2] = 0;

                    Check.BoltVerticalBottomOffset[0] = 0;
                    Check.BoltVerticalBottomOffset[1] = 0;
                    Check.BoltVerticalBottomOffset[2] = getAngle1BottomOffsetToAngle2(Check.BoltVerticalTopOffset[0], Check.BoltVerticalTopOffset[2]);
                }
                else
                {
                    Check.NumberOfIdenticalConnObjs = 2;
                    Check.BoltVerticalTopOffset[0] = 0;
                    Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, false, nSide);

                    Check.BoltHorizontalLeftOffset[0] = 0;
                    if (nSide == 1)
                        Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack1;
                    else
                        Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack2;

                    Check.UseElasticMethod = m_nBoltCheckMethod;
                }

                // Thread condition, standard and material are set here as in the retry loop
                // above.
                Check.ThreadCondition = m_BoltThreadCondition;
                Check.BoltStandard = sBoltsStandard;
                Check.BoltMaterial = sBoltsMaterial;

                if (bBoltsOnMain)
                {
                    //axial/shear
                    if (dfP < 0 || Utils.Equals(dfP, 0))
                        Check.OnlyShearForceExists = true;

                    Check.VerfiyConditions = false;
                    if (Check.VerifyConditions() == CheckState.kOK)
                        nStatus = AST.eJointStatus.kJoint_Intact;
                    else
                        nStatus = AST.eJointStatus.kJointStatus_ArgumentError;

                    Check.BoltVerticalTopOffset[1] = -getAngleTopOffsetToBeam(1) + Utils.getOffsetDistBtwSecBeamTopAndMainBeamTop((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], m_dfCutBack1);
                    if (nStatus == AST.eJointStatus.kJoint_Intact)
                        nStatus = (Check.Check(dfV, 0, 0, 0) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                    else
                        Check.Check(dfV, 0, 0, 0);

                    if (dfP > 0 && !Utils.Equals(dfP, 0))
                    {
                        if (nStatus == AST.eJointStatus.kJoint_Intact)
                            nStatus = (Check.BoltStrengthVerificationAtCombinedForces(dfP, dfV) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                        else
                            Check.BoltStrengthVerificationAtCombinedForces(dfP, dfV);
                    }
                }
                else
                {
                    //axial/shear
                    if (dfP < 0 || Utils.Equals(dfP, 0))
                        Check.OnlyShearForceExists = true;

                    if (nSide == 1)
                        nStatus = (Check.Check(dfV, m_dfP1_proj[nTorsorsIndex], m_dfV1_proj[nTorsorsIndex], m_dfV1[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                    else
                        nStatus = (Check.Check(dfV, m_dfP2_proj[nTorsorsIndex], m_dfV2_proj[nTorsorsIndex], m_dfV2[nTorsorsIndex]) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;
                }
            }
            else
            {
                // A trial passed, so its diameter is kept in the field and on the joint.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                Joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Only the final chapter of the scratch report replaces the chapter just added to the
            // caller's report, together with the capacity values needed from it.
            Report.ConnectionCapacity.setNecessaryValuesFrom(Report1.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance[sReportChapter]);
            Report.Chapter[Report.Chapter.Length - 1] = Report1.Chapter[Report1.Chapter.Length - 1];

            return nStatus;
        }

        /// <summary>
        /// Sizes one weld. The starting size is the stored weld size parameter, falling back to the
        /// default weld thickness, and it is raised to the analytic minimum for the resultant
        /// force. The weld is then checked and, on failure, increased by 1 in millimetre design or
        /// 1.5875 otherwise, for at most 10 checks. The passing size is written back to the joint.
        /// When all ten fail, the initial size is written back, checked once for the report and
        /// returned with that status.
        /// </summary>
        private AST.eJointStatus presizeWeld(JointDesignReport Report, bool bWeldOnMain, int nSide, int nTorsorsIndex)
        {
            AST.eJointStatus nStatus = AST.eJointStatus.kJointStatus_NoInputError;

            double dfW = ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");
            double dfLength;
            int nNumPlates = 1; //number of plates attached to the weld
            double[] dfThickness1 = new double[2];
            double[] dfFu = new double[2];
            double dfV;

            if (bWeldOnMain)
            {
                if (nSide == 1)
                {
                    dfLength = m_dfAngleLength1 + 2 * m_dfLegLengthOnMain1; // without stagger shift
                    dfThickness1[0] = m_dfAngleThickness1;
                    dfFu[0] = m_AngleMaterial1.Fu;

                    //please note that we don't use the 0.5/0.7/0.9 of shear (as we do on rule) but we use the combined forces without projection
                    dfV = Math.Sqrt(m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex] + m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex]);
                }
                else
                {
                    dfLength = m_dfAngleLength2 + 2 * m_dfLegLengthOnMain2; // without stagger shift
                    dfThickness1[0] = m_dfAngleThickness2;
                    dfFu[0] = m_AngleMaterial2.Fu;

                    //please note that we don't use the 0.5/0.7/0.9 of shear (as we do on rule) but we use the combined forces without projection
                    dfV = Math.Sqrt(m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex] + m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex]);
                }

                dfThickness1[1] = m_ProfilesData[0].tw;
                dfFu[1] = m_ProfilesData[0].Material.Fu;
            }
            else {
                if (nSide == 1)
                {
                    dfLength = m_dfAngleLength1 + 2 * (m_dfLegLengthOnSec1 - m_dfCutBack1);
                    dfThickness1[0] = m_dfAngleThickness1;
                    dfFu[0] = m_AngleMaterial1.Fu;

                    dfV = Math.Sqrt(m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex] + m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex]);
                }
                else {
                    dfLength = m_dfAngleLength2 + 2 * (m_dfLegLengthOnSec2 - m_dfCutBack2);
                    dfThickness1[0] = m_dfAngleThickness2;
                    dfFu[0] = m_AngleMaterial2.Fu;

                    dfV = Math.Sqrt(m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex] + m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex]);
                }

                dfThickness1[1] = m_ProfilesData[nSide].tw;
                dfFu[1] = m_ProfilesData[nSide].Material.Fu;
            }

            string sReportChapter;
            if (bWeldOnMain)
            {
                sReportChapter = "JCheck_WeldCheckingOnMain";
                dfW = (double)Utils.getJointParameter(m_joint, "WeldSizeMain", dfW );
            }
            else
            {
                sReportChapter = "JCheck_WeldCheckingOnSecondary";

                if (nSide == 1)
                    dfW = (double)Utils.getJointParameter(m_joint, "WeldSizeSec1", dfW);
                else
                  dfW = (double)Utils.getJointParameter(m_joint, "WeldSizeSec2", dfW);
            }

            // Kept so the joint can be reset to it when sizing fails.
            double dfWInitial = dfW;

            double dfNecessaryWeld = 0.0;
            // Minimum size from fillet strength: force divided by 0.6·FEXX·cos 45°·length, with
            // phi 0.75 in LRFD or with the capacity divided by omega 2 in ASD. With force 100000,
            // FEXX 413.685 and length 400, LRFD gives 100000 / (0.75 × 0.6 × 413.685 × 0.7071 ×
            // 400) ≈ 1.90, and ASD gives ≈ 2.85.
            if (m_NAStandard == NAStandard.NA_AISC360_10_LRFD)
            {
                double phi = 0.75; //0,75 is the factor for LRFD
                dfNecessaryWeld = dfV / (phi * nNumPlates * 0.6 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * dfLength);
            }
            else {
                double omega = 2.0; //2.0 is the safety factor for ASD
                dfNecessaryWeld = dfV / (nNumPlates * 0.6 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * dfLength / omega);
            }

            // The stored size acts only as a lower bound: a smaller stored value is replaced by
            // the computed minimum, and a larger one is kept.
            if (dfW < dfNecessaryWeld)
                dfW = dfNecessaryWeld;

            int j = 0;
            JointDesignReport Report1 = new JointDesignReport(new UnitsManager(m_joint.Units));
            Report1.Name = Prompts.Instance["CurrentReport"];
            //loading case title
            Report1.AddLoadCase("");
            // Trial loop. For example, starting at 5 and first passing at 8 takes four checks and
            // leaves dfW at 8.
            while (!(nStatus == AST.eJointStatus.kJoint_Intact) && j < 10)
            {
                Report1.AddChapter(Prompts.Instance[sReportChapter]);
                Report1.ConnectionCapacity.resetValues();
                WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report1, m_NAStandard, m_DesignSystem, dfLength, dfW, m_dfFEXX, nNumPlates, dfThickness1, dfFu, true);
                Check.NumberOfIdenticalConnObjs = 2;

                nStatus = (Check.Check(dfV) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

                if (nStatus != AST.eJointStatus.kJoint_Intact)
                {
                    // Increment per failed trial depends on the design system; the loop cap of 10
                    // bounds the total growth.
                    if (m_DesignSystem == DesignSystem.kMmDesign)
                        dfW = dfW + 1;
                    else
                        dfW = dfW + 1.5875;
                }
                j++;
            }

            if (nStatus != AST.eJointStatus.kJoint_Intact) //check using the initial thickness
            {
                Report1.AddChapter(Prompts.Instance[sReportChapter]);
                Report1.ConnectionCapacity.resetValues();
                WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.DoubleSideClipAngle, new UnitsManager(m_joint.Units), Report1, m_NAStandard, m_DesignSystem, dfLength, dfWInitial, m_dfFEXX, nNumPlates, dfThickness1, dfFu, true);
                Check.NumberOfIdenticalConnObjs = 2;

                nStatus = (Check.Check(dfV) == CheckState.kOK) ? AST.eJointStatus.kJoint_Intact : AST.eJointStatus.kJointStatus_ArgumentError;

                if (bWeldOnMain)
                    Joint.SetJointParam(dfWInitial, "WeldSizeMain");
                else
                {
               
                    if (nSide == 1)
                        Joint.SetJointParam(dfWInitial, "WeldSizeSec1");
                    else
                        Joint.SetJointParam(dfWInitial, "WeldSizeSec2");
                }
                dfW = dfWInitial;
            }
            else
            {
                if (bWeldOnMain)
                    Joint.SetJointParam(dfW, "WeldSizeMain");
                else
                {

                    if (nSide == 1)
                        Joint.SetJointParam(dfW, "WeldSizeSec1");
                    else
                        Joint.SetJointParam(dfW, "WeldSizeSec2");
                }
            }
                

            // As in presizeBolts, only the last scratch chapter and its capacity values reach the
            // caller's report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(Report1.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance[sReportChapter]);
            Report.Chapter[Report.Chapter.Length - 1] = Report1.Chapter[Report1.Chapter.Length - 1];

            if (bWeldOnMain)
            {
                // Weld sizes are collected only for the first load case. This avoids one list
                // entry per load case in the weld summary. The entry holds dfW, the size stored on
                // the joint.
                if (nTorsorsIndex == 0)
                    m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldCheckingOnMain"], Thickness = dfW });
            }
            else {
                if (nTorsorsIndex == 0)
                    m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"], Thickness = dfW });
            }

            return nStatus;
        }

        /// <summary>
        /// Builds the bolt pattern through the main member for one side from the joint parameters.
        /// Rows are the sum of the three vertical groups and columns the horizontal bolt count.
        /// Hole data is kept per part: index 0 for the side-1 cleat, 1 for the main member and 2
        /// for the side-2 cleat. IntermedDistRows stores the row-to-row distances, ending with the
        /// bottom edge distance, and evT comes from getBoltsEvT. With WeldAtMain 1 the pattern is
        /// emptied.
        /// </summary>
        private void getBoltPatternOnMainBeam(out RectangularBoltPattern BoltPattern1, bool bIncreaseNumberOfRows, int nSide)
        {
            double dfD = m_dfBoltDiameter;
            // Fallback for row distances: the BoltsDiameter parameter times
            // MinIntermedDistanceHoles, left unrounded here.
            double dfEvTopDist = ((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"));

            double dfEh = (double)Utils.getJointParameter(m_joint, "MainHorizBackMark", Utils.getUnitDependentValue(m_joint, 100.0, 101.6));
            //0 = no, 1 = yes
            int nHorizSetOutMain = (int)Utils.getJointParameter(m_joint, "HorizSetOutMain", 1);
            // With set-out 1, half of what remains after subtracting the web thickness is used;
            // for example, 140 with a 10 web gives 65. The thickness is m_ProfilesData[nSide].tw,
            // the web of that side's secondary.
            if (nHorizSetOutMain == 1)
                dfEh = (dfEh - m_ProfilesData[nSide].tw) * 0.5;


            int nHorizGroups1 = (int)Utils.getJointParameter(m_joint, "NoBoltsMainHoriz", 1);
            double dfE2 = (double)Utils.getJointParameter(m_joint, "EdgeDistGroup1", Utils.roundValueUp(dfEvTopDist, 5.0));

            double dfE3 = (double)Utils.getJointParameter(m_joint, "DistanceGroup2", dfEvTopDist);
            double dfE4 = (double)Utils.getJointParameter(m_joint, "DistanceGroup3", dfEvTopDist);

            double dfS1 = (double)Utils.getJointParameter(m_joint, "MainHorizSpacing", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));

            int nNoBolts1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3);

            // When requested, the extra row is written to the joint at once; both callers in this
            // class pass false.
            if (bIncreaseNumberOfRows)
            {
                nNoBolts1++;
                //increase the number of rows
                Joint.SetJointParam(nNoBolts1, "NoBoltsGroup1");
            }

            double dfS2 = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfEvTopDist, 5.0));

            int nNoBolts2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0);

            double dfS3 = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", dfEvTopDist);

            double dfThrow1;
            double dfEv1 = (double)Utils.getJointParameter(m_joint, "BoltsEndDist", dfEvTopDist);

            if (nSide == 1)
            {
                // Remaining leg beyond the last column: the leg on the main member minus the back
                // mark minus the column spacings, for example 90 − 65 − 50 × (1 − 1) = 25.
                dfThrow1 = m_dfLegLengthOnMain1 - dfEh - dfS1 * (nHorizGroups1 - 1);
            }
            else
            {
                dfThrow1 = m_dfLegLengthOnMain2 - dfEh - dfS1 * (nHorizGroups1 - 1);
            }


            int nNoBolts3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup3", 0);
            double dfS4 = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", dfEvTopDist);

            BoltPattern1 = new RectangularBoltPattern(m_DesignSystem, (nNoBolts1 + nNoBolts2 + nNoBolts3), nHorizGroups1, dfD, 4);

            // Row distances: indices 1 to n1−1 hold the group-1 spacing, index n1 the gap to group
            // 2, then the group-2 spacing, the gap to group 3 and the group-3 spacing. A gap
            // counts toward the sum only if an earlier group has bolts. With n1 = 3 and n2 = 2,
            // rows 1 and 2 hold S2, row 3 holds E3, row 4 holds S3 and row 5 the bottom edge, so
            // the sum is 2·S2 + E3 + S3.
            double dfSumIntermedDist = 0;
            for (int nj = 1; nj < nNoBolts1; nj++)
            {
                BoltPattern1.IntermedDistRows[nj] = dfS2;
                dfSumIntermedDist += dfS2;
            }

            if (nNoBolts2 > 0)
            {
                BoltPattern1.IntermedDistRows[nNoBolts1] = dfE3;
                if (nNoBolts1 != 0)
                    dfSumIntermedDist += dfE3;

                for (int nj = 1; nj < nNoBolts2; nj++)
                {
                    BoltPattern1.IntermedDistRows[nNoBolts1 + nj] = dfS3;
                    dfSumIntermedDist += dfS3;
                }
            }

            if (nNoBolts3 > 0)
            {
                BoltPattern1.IntermedDistRows[nNoBolts1 + nNoBolts2] = dfE4;
                if (nNoBolts1 != 0 || nNoBolts2 != 0)
                    dfSumIntermedDist += dfE4;

                for (int nj = 1; nj < nNoBolts3; nj++)
                {
                    BoltPattern1.IntermedDistRows[nNoBolts1 + nNoBolts2 + nj] = dfS4;
                    dfSumIntermedDist += dfS4;
                }
            }

            double dfE1;
            // The summed inner distance is passed along; boltsOnMain true lets a secondary stagger
            // of 1 or 3 reduce the top edge.
            getBoltsEvT(out dfE1, nSide, dfSumIntermedDist, true);
            BoltPattern1.evT = dfE1;

            double dfEvBottom;
            getBoltsEvB(out dfEvBottom, nSide);
            // The slot after the last inner distance holds the bottom edge distance from
            // getBoltsEvB.
            BoltPattern1.IntermedDistRows[nNoBolts1 + nNoBolts2 + nNoBolts3] = dfEvBottom;
            BoltPattern1.ehL = dfEh;

            // columns
            for (int nj = 1; nj < nHorizGroups1; nj++)
                BoltPattern1.IntermedDistCols[nj] = dfS1;

            // The last column entry is the remaining leg beyond the outer column.
            BoltPattern1.IntermedDistCols[nHorizGroups1] = dfThrow1;

            //slotted cleat
            int nSlotted_main = (int)Utils.getJointParameter(m_joint, "SlottedPartsMain", 0);
            int nSlotDirMain = (int)Utils.getJointParameter(m_joint, "SlotDirectionMain", 0);
            double dfOffsetMain = (double)Utils.getJointParameter(m_joint, "SlotOffsetMain", 0.0);
            double dfLengthMain = (double)Utils.getJointParameter(m_joint, "SlotLengthMain", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            int nSlotted_cleat1 = (int)Utils.getJointParameter(m_joint, "SlottedPartsCleat1", 0);
            int nSlotDirCleat1 = (int)Utils.getJointParameter(m_joint, "SlotDirectionCleat1", 0);
            double dfOffsetCleat1 = (double)Utils.getJointParameter(m_joint, "SlotOffsetCleat1", 0.0);
            double dfLengthCleat1 = (double)Utils.getJointParameter(m_joint, "SlotLengthCleat1", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            int nSlotted_cleat2 = (int)Utils.getJointParameter(m_joint, "SlottedPartsCleat2", 0);
            int nSlotDirCleat2 = (int)Utils.getJointParameter(m_joint, "SlotDirectionCleat2", 0);
            double dfOffsetCleat2 = (double)Utils.getJointParameter(m_joint, "SlotOffsetCleat2", 0.0);
            double dfLengthCleat2 = (double)Utils.getJointParameter(m_joint, "SlotLengthCleat2", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            // Slot settings per part: direction 0 lengthens the hole horizontally with a
            // horizontal offset, and any other direction lengthens it vertically. Unslotted holes
            // are square at diameter plus tolerance, for example 16 + 2 = 18 both ways.
            if (nSlotted_cleat1 == 1)
            {
                if (nSlotDirCleat1 == 0) //horisontal
                {
                    BoltPattern1.Hole.HorizLength[0] = dfLengthCleat1;
                    BoltPattern1.Hole.VertLength[0] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.HorizOffset[0] = dfOffsetCleat1;
                    BoltPattern1.Hole.VertOffset[0] = 0;
                }
                else
                {
                    BoltPattern1.Hole.HorizLength[0] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.VertLength[0] = dfLengthCleat1;
                    BoltPattern1.Hole.HorizOffset[0] = 0;
                    BoltPattern1.Hole.VertOffset[0] = dfOffsetCleat1;
                }
            }
            else
            {
                BoltPattern1.Hole.HorizLength[0] = dfD + m_dfHoleTolerance;
                BoltPattern1.Hole.VertLength[0] = dfD + m_dfHoleTolerance;
                BoltPattern1.Hole.HorizOffset[0] = 0;
                BoltPattern1.Hole.VertOffset[0] = 0;
            }

            if (nSlotted_cleat2 == 1)
            {
                if (nSlotDirCleat2 == 0) //horisontal
                {
                    BoltPattern1.Hole.HorizLength[2] = dfLengthCleat2;
                    BoltPattern1.Hole.VertLength[2] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.HorizOffset[2] = dfOffsetCleat2;
                    BoltPattern1.Hole.VertOffset[2] = 0;
                }
                else
                {
                    BoltPattern1.Hole.HorizLength[2] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.VertLength[2] = dfLengthCleat2;
                    BoltPattern1.Hole.HorizOffset[2] = 0;
                    BoltPattern1.Hole.VertOffset[2] = dfOffsetCleat2;
                }
            }
            else
            {
                BoltPattern1.Hole.HorizLength[2] = dfD + m_dfHoleTolerance;
                BoltPattern1.Hole.VertLength[2] = dfD + m_dfHoleTolerance;
                BoltPattern1.Hole.HorizOffset[2] = 0;
                BoltPattern1.Hole.VertOffset[2] = 0;
            }

            if (nSlotted_main == 1)
            {
                if (nSlotDirMain == 0) //horisontal
                {
                    BoltPattern1.Hole.HorizLength[1] = dfLengthMain;
                    BoltPattern1.Hole.VertLength[1] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.HorizOffset[1] = dfOffsetMain;
                    BoltPattern1.Hole.VertOffset[1] = 0;
                }
                else
                {
                    BoltPattern1.Hole.HorizLength[1] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.VertLength[1] = dfLengthMain;
                    BoltPattern1.Hole.HorizOffset[1] = 0;
                    BoltPattern1.Hole.VertOffset[1] = dfOffsetMain;
                }
            }
            else
            {
                BoltPattern1.Hole.HorizLength[1] = dfD + m_dfHoleTolerance;
                BoltPattern1.Hole.VertLength[1] = dfD + m_dfHoleTolerance;
                BoltPattern1.Hole.HorizOffset[1] = 0;
                BoltPattern1.Hole.VertOffset[1] = 0;
            }

            // When welded to the main member, rows and columns are zeroed so the bolt checks see
            // no bolts.
            if ((int)Utils.getJointParameter(m_joint, "WeldAtMain", 0) == 1)
            {
                BoltPattern1.nv = 0;
                BoltPattern1.nh = 0;
            }
        }

        /// <summary>
        /// Builds one side's bolt pattern through its angle and the secondary web. With HorizSame 1
        /// both sides take the side-1 horizontal parameters. Stagger settings can add or remove one
        /// row of the first non-empty group before the pattern is sized. Distances are filled as in
        /// getBoltPatternOnMainBeam, except that column 0 holds the back mark and hole data covers
        /// parts 0 and 1 only. A welded side yields an empty pattern.
        /// </summary>
        private void getBoltPatternOnSecBeam(out RectangularBoltPattern BoltPattern1, bool bIncreaseNumberOfRows, int nSide)
        {
            double dfD = m_dfBoltDiameter;
            double dfEvTopDist = ((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"));

            double dfCutback = 0;
            if (nSide == 1)
                dfCutback = m_dfCutBack1;
            else
                dfCutback = m_dfCutBack2;

            int nHorizSameOnBothSides = (int)Utils.getJointParameter(m_joint, "HorizSame", 1);

            //if we are on the right side and the parameter for the same bolts on both sides is active
            //only the change on left side can be taken into consideration
            double dfEh;
            int nHorizGroups1;
            double dfS1;
            if (nSide == 1 || nHorizSameOnBothSides == 1)
            {
                dfEh = (double)Utils.getJointParameter(m_joint, "HorizBackMarkSec1", Utils.getUnitDependentValue(m_joint, 65.0, 63.5));
                // Set-out 1 adds the cut back to the back mark.
                if (1 == (int)Utils.getJointParameter(m_joint, "HorizSetOutSec1", 0))
                    dfEh += dfCutback;

                nHorizGroups1 = (int)Utils.getJointParameter(m_joint, "HorizNoBoltsSec1", 1);

                dfS1 = (double)Utils.getJointParameter(m_joint, "HorizSpacingSec1", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            }
            else {
                dfEh = (double)Utils.getJointParameter(m_joint, "HorizBackMarkSec2", Utils.getUnitDependentValue(m_joint, 65.0, 63.5));
                if (1 == (int)Utils.getJointParameter(m_joint, "HorizSetOutSec2", 0))
                    dfEh += dfCutback;

                nHorizGroups1 = (int)Utils.getJointParameter(m_joint, "HorizNoBoltsSec2", 1);

                dfS1 = (double)Utils.getJointParameter(m_joint, "HorizSpacingSec2", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            }

            double dfE2 = (double)Utils.getJointParameter(m_joint, "EdgeDistGroup1", Utils.roundValueUp(dfEvTopDist, 5.0));

            double dfE3 = (double)Utils.getJointParameter(m_joint, "DistanceGroup2", dfEvTopDist);
            double dfE4 = (double)Utils.getJointParameter(m_joint, "DistanceGroup3", dfEvTopDist);

            int nNoBolts1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3);
            if (bIncreaseNumberOfRows)
            {
                nNoBolts1++;
                //increase the number of rows
                Joint.SetJointParam(nNoBolts1, "NoBoltsGroup1");
            }

            double dfS2 = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfEvTopDist, 5.0));

            int nNoBolts2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0);
            double dfS3 = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", dfEvTopDist);

            double dfThrow1;
            double dfEv1 = (double)Utils.getJointParameter(m_joint, "BoltsEndDist", dfEvTopDist);

            if (nSide == 1)
                dfThrow1 = m_dfLegLengthOnSec1 - dfEh - dfS1 * (nHorizGroups1 - 1);
            else
                dfThrow1 = m_dfLegLengthOnSec2 - dfEh - dfS1 * (nHorizGroups1 - 1);

            int nNoBolts3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup3", 0);
            double dfS4 = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", dfEvTopDist);

            //stagger shifting
            int nStaggerType;
            if (nSide == 1)
                nStaggerType = (int)Utils.getJointParameter(m_joint, "StaggerSec1", 0);
            else
                nStaggerType = (int)Utils.getJointParameter(m_joint, "StaggerSec2", 0);

            //0 - None, 1 - Toward Start, 2 - Toward End, 3 - From Start, 4 - From End
            if (nStaggerType == 3) //From Start
            {
                // StaggerSec 3 adds a row and 4 removes one, applied to group 1 if it has bolts,
                // otherwise group 2, otherwise group 3.
                if (nNoBolts1 != 0)
                    nNoBolts1++;
                else
                {
                    if (nNoBolts2 != 0)
                        nNoBolts2++;
                    else
                        nNoBolts3++;
                }
            }
            else if (nStaggerType == 4)//From End
            {
                if (nNoBolts1 != 0)
                    nNoBolts1--;
                else
                {
                    if (nNoBolts2 != 0)
                        nNoBolts2--;
                    else
                        nNoBolts3--;
                }
            }

            // When the angle stagger belongs to this side (3 for side 1, 4 for side 2), one more
            // row is removed, unless the secondary stagger is 4 and has already removed one. For
            // example, n1 = 3 with StaggerSec1 3 becomes 4, and StaggerAngle 3 brings side 1 back
            // to 3.
            int nMainHorizStaggerAngle = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            if ((nMainHorizStaggerAngle == 3 && nSide == 1 && nStaggerType != 4) || 
                (nMainHorizStaggerAngle == 4 && nSide == 2 && nStaggerType != 4))
            {
                if (nNoBolts1 != 0)
                    nNoBolts1--;
                else
                {
                    if (nNoBolts2 != 0)
                        nNoBolts2--;
                    else
                        nNoBolts3--;
                }
            }

            // The pattern is sized from the adjusted group counts, so the row distances below
            // follow the staggered layout.
            BoltPattern1 = new RectangularBoltPattern(m_DesignSystem, nNoBolts1 + nNoBolts2 + nNoBolts3, nHorizGroups1, dfD, 3);

            double dfSumIntermedDist = 0;
            for (int nj = 1; nj < nNoBolts1; nj++)
            {
                BoltPattern1.IntermedDistRows[nj] = dfS2;
                dfSumIntermedDist += dfS2;
            }

            if (nNoBolts2 > 0)
            {
                BoltPattern1.IntermedDistRows[nNoBolts1] = dfE3;
                if (nNoBolts1 != 0)
                    dfSumIntermedDist += dfE3;

                for (int nj = 1; nj < nNoBolts2; nj++)
                {
                    BoltPattern1.IntermedDistRows[nNoBolts1 + nj] = dfS3;
                    dfSumIntermedDist += dfS3;
                }

            }

            if (nNoBolts3 > 0)
            {
                BoltPattern1.IntermedDistRows[nNoBolts1 + nNoBolts2] = dfE4;
                if (nNoBolts1 != 0 || nNoBolts2 != 0)
                    dfSumIntermedDist += dfE4;

                for (int nj = 1; nj < nNoBolts3; nj++)
                {
                    BoltPattern1.IntermedDistRows[nNoBolts1 + nNoBolts2 + nj] = dfS4;
                    dfSumIntermedDist += dfS4;
                }
            }

            double dfE1;
            getBoltsEvT(out dfE1, nSide, dfSumIntermedDist, false);
            BoltPattern1.evT = dfE1;

            double dfEvBottom;
            getBoltsEvB(out dfEvBottom, nSide);
            BoltPattern1.IntermedDistRows[nNoBolts1 + nNoBolts2 + nNoBolts3] = dfEvBottom;
            BoltPattern1.ehL = dfEh;

            // Column 0 receives the back mark here, ahead of the column spacings and the remaining
            // leg.
            BoltPattern1.IntermedDistCols[0] = dfEh;
            for (int nj = 1; nj < nHorizGroups1; nj++)
                BoltPattern1.IntermedDistCols[nj] = dfS1;

            BoltPattern1.IntermedDistCols[nHorizGroups1] = dfThrow1;

            //slotted cleat
            int nSlotted_sec, nSlotDir;
            double dfOffset, dfLength;
            if (nSide == 1)
            {
                nSlotted_sec = (int)Utils.getJointParameter(m_joint, "SlottedPartsSec1", 0);
                nSlotDir = (int)Utils.getJointParameter(m_joint, "SlotDirectionSec1", 0);
                dfOffset = (double)Utils.getJointParameter(m_joint, "SlotOffsetSec1", 0.0);
                dfLength = (double)Utils.getJointParameter(m_joint, "SlotLengthSec1", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            }
            else
            {
                nSlotted_sec = (int)Utils.getJointParameter(m_joint, "SlottedPartsSec2", 0);
                nSlotDir = (int)Utils.getJointParameter(m_joint, "SlotDirectionSec2", 0);
                dfOffset = (double)Utils.getJointParameter(m_joint, "SlotOffsetSec2", 0.0);
                dfLength = (double)Utils.getJointParameter(m_joint, "SlotLengthSec2", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            }

            for (int nj = 0; nj < 2; nj++)
            {
                // Hole index 0 is slotted for SlottedPartsSec 2 or 3 and index 1 for 1 or 3. The
                // slot geometry follows the same direction rule as on the main member.
                if ((nj == 0 && (nSlotted_sec == 2 || nSlotted_sec == 3)) || (nj == 1 && (nSlotted_sec == 1 || nSlotted_sec == 3)))
                {
                    if (nSlotDir == 0) //horisontal
                    {
                        BoltPattern1.Hole.HorizLength[nj] = dfLength;
                        BoltPattern1.Hole.VertLength[nj] = dfD + m_dfHoleTolerance;
                        BoltPattern1.Hole.HorizOffset[nj] = dfOffset;
                        BoltPattern1.Hole.VertOffset[nj] = 0;
                    }
                    else
                    {
                        BoltPattern1.Hole.HorizLength[nj] = dfD + m_dfHoleTolerance;
                        BoltPattern1.Hole.VertLength[nj] = dfLength;
                        BoltPattern1.Hole.HorizOffset[nj] = 0;
                        BoltPattern1.Hole.VertOffset[nj] = dfOffset;
                    }
                }
                else
                {
                    BoltPattern1.Hole.HorizLength[nj] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.VertLength[nj] = dfD + m_dfHoleTolerance;
                    BoltPattern1.Hole.HorizOffset[nj] = 0;
                    BoltPattern1.Hole.VertOffset[nj] = 0;
                }
            }

            // A side welded to its secondary gets zero rows and columns.
            if ((nSide == 1 && (int)Utils.getJointParameter(m_joint, "WeldAtSec1", 0) == 1) || (nSide == 2 && (int)Utils.getJointParameter(m_joint, "WeldAtSec2", 0) == 1))
            {
                BoltPattern1.nh = 0;
                BoltPattern1.nv = 0;
            }
        }

        /// <summary>
        /// Top edge distance of the bolt rows. The base value is the edge distance of the first
        /// group that has bolts. When the angle stagger belongs to this side and shortening is 0 or
        /// 1, the stagger start distance replaces it, reduced by one spacing when it is not smaller
        /// than the spacing: start 40 with spacing 75 gives 40, and start 100 gives 25. For
        /// main-member bolts, a secondary stagger of 1 or 3 then takes off half a spacing.
        /// </summary>
        private void getBoltsEvT(out double dEvT, int nSide, double dBoltGroupVertLength, bool boltsOnMain)
        {
            // Rounded-up minimum distance, used as the fallback for the edge and spacing
            // parameters.
            double dMinLimitEv = Utils.roundValueUp((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"), 5.0);

            int nStaggerReferenceAt = (int)Utils.getJointParameter(m_joint, "StaggerReferenceAt", 0);
            int nStaggerSetOut = (int)Utils.getJointParameter(m_joint, "StaggerSetOut", 1);
            int nStagger = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
            int nStaggerDifferncePos = (int)Utils.getJointParameter(m_joint, "StaggerDifferentDist", 0);
            double dfStaggerSetOutDist = (double)Utils.getJointParameter(m_joint, "StaggerSetOutDist", Utils.getUnitDependentValue(m_joint, 80.0, 76.2));
            double dfStaggerStart = (double)Utils.getJointParameter(m_joint, "StaggerStartDist", Utils.getUnitDependentValue(m_joint, 40.0, 38.1));
            double dfStaggerEnd = (double)Utils.getJointParameter(m_joint, "StaggerEndDist", Utils.getUnitDependentValue(m_joint, 80.0, 76.2));

            double dfEbotDist = 0;
            double dfSpacing = 0;
            if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3) > 0)
            {
                dfEbotDist = (double)Utils.getJointParameter(m_joint, "EdgeDistGroup1", dMinLimitEv);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dMinLimitEv, 5.0));
            }
            else if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0) > 0)
            {
                dfEbotDist = (double)Utils.getJointParameter(m_joint, "DistanceGroup2", dMinLimitEv);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", Utils.roundValueUp(dMinLimitEv, 5.0));
            }
            else {
                dfEbotDist = (double)Utils.getJointParameter(m_joint, "DistanceGroup3", dMinLimitEv);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", Utils.roundValueUp(dMinLimitEv, 5.0));
            }

            dEvT = dfEbotDist;

            if (nStaggerShortening == 0 || nStaggerShortening == 1)
            {
                if ((nStagger == 3 && nSide == 1) || (nStagger == 4 && nSide == 2))
                {
                    if (dfStaggerStart < dfSpacing)
                        dEvT = dfStaggerStart;
                    else
                        dEvT = dfStaggerStart - dfSpacing;
                }
            }

            int nStaggerTypeForSec;
            if (nSide == 1)
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec1", 0);
            else
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec2", 0);

            // Example: evT 40 and spacing 75 with StaggerSec 1 gives 40 − 37.5 = 2.5.
            if (boltsOnMain)
            {//Nr of lines not edited during the computation
                if (nStaggerTypeForSec == 1 || nStaggerTypeForSec == 3) //Toward Start, From Start
                    dEvT -= dfSpacing / 2;
            }
        }

        /// <summary>
        /// Bottom edge distance of the bolt rows, starting from BoltsEndDist. When the angle
        /// stagger belongs to this side, shortening 0 uses the start or end stagger distance as
        /// chosen by StaggerDifferentDist. Shortening 2 uses the same choice, reduced by one
        /// spacing if it is not smaller than the spacing, and other shortening values keep
        /// BoltsEndDist. A secondary stagger of 2 or 4 adds half a spacing: 40 with spacing 75
        /// gives 77.5.
        /// </summary>
        private void getBoltsEvB(out double dEvB, int nSide)
        {
            double dMinLimitEv = Utils.roundValueUp((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"), 5.0);

            int nStaggerReferenceAt = (int)Utils.getJointParameter(m_joint, "StaggerReferenceAt", 0);
            int nStaggerSetOut = (int)Utils.getJointParameter(m_joint, "StaggerSetOut", 1);
            int nStagger = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
            int nStaggerDifferncePos = (int)Utils.getJointParameter(m_joint, "StaggerDifferentDist", 0);

            double dfStaggerSetOutDist = (double)Utils.getJointParameter(m_joint, "StaggerSetOutDist", Utils.getUnitDependentValue(m_joint, 80.0, 76.2));
            double dfStaggerStart = (double)Utils.getJointParameter(m_joint, "StaggerStartDist", Utils.getUnitDependentValue(m_joint, 40.0, 38.1));
            double dfStaggerEnd = (double)Utils.getJointParameter(m_joint, "StaggerEndDist", Utils.getUnitDependentValue(m_joint, 80.0, 76.2));
            double dfEvBot = (double)Utils.getJointParameter(m_joint, "BoltsEndDist", dMinLimitEv);

            dEvB = dfEvBot;

            double spacing = 0;
            if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3) > 0)
            {
                spacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dMinLimitEv, 5.0));
            }
            else if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0) > 0)
            {
                spacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", Utils.roundValueUp(dMinLimitEv, 5.0));
            }
            else
            {
                spacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", Utils.roundValueUp(dMinLimitEv, 5.0));
            }

            if ((nSide == 1 && nStagger == 3) || (nSide == 2 && nStagger == 4))
            {
                if (nStaggerShortening == 0)
                {
                    if (nStaggerDifferncePos == 0)
                        //Start Length 
                        dEvB = dfStaggerStart;
                    else
                        //End Length
                        dEvB = dfStaggerEnd;
                }
                else if (nStaggerShortening == 2)
                {
                    double dfTemp = 0;
                    if (nStaggerDifferncePos == 0)
                        //Start Length 
                        dfTemp = dfStaggerStart;
                    else
                        //End Length
                        dfTemp = dfStaggerEnd;

                    // Example: an end distance of 100 with spacing 75 gives 25, and 40 stays 40.
                    if (dfTemp < spacing)
                        dEvB = dfTemp;
                    else
                        dEvB = dfTemp - spacing;
                }
            }

            int nStaggerTypeForSec;
            if (nSide == 1)
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec1", 0);
            else
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec2", 0);

            if (nStaggerTypeForSec == 2 || nStaggerTypeForSec == 4) //Toward End, From End
                dEvB += (spacing / 2);
        }

        /// <summary>
        /// Estimates one side's cope dimensions from the cope parameters instead of the model.
        /// Lengths are adjusted by their setting, depths only when both rotation tests are true,
        /// and the cope flags can switch copes off. Negative values are clamped to 0, and the
        /// results plus the remaining web height are stored for that side. Used by presize and as
        /// the fallback when computeCopeData throws.
        /// </summary>
        private void computeCopeData4Presize(int nSide)
        {
            // The default cope length and depth fallbacks come from the fitting distance defaults.
            double dfHSFlangeKO = ASDefaultsProvider.Instance.GetDefaultDouble(203, "FitDistFlangeOuter");
            double dfCLFlangeKO = ASDefaultsProvider.Instance.GetDefaultDouble(203, "FitDistFlangeSide");

            AST.IBeam pMainBeam = (AST.IBeam)m_joint.InputObjects[0];
            AST.IBeam pExtendedBeam = (AST.IBeam)m_joint.InputObjects[nSide];

            double H1 = m_ProfilesData[0].H;
            double W1 = m_ProfilesData[0].W;
            double tw1 = m_ProfilesData[0].tw;
            double tf1 = m_ProfilesData[0].tf;

            double H3 = m_ProfilesData[nSide].H;
            double tf3 = m_ProfilesData[nSide].tf;
            double R3 = m_ProfilesData[nSide].R;

            double dfCutBack, length2, depth2, length3, depth3;
            int nsetting_length2, nsetting_depth2, nsetting_length3, nsetting_depth3, nTopCope, nBottomCope;

            if (nSide == 1)
            {
                dfCutBack = m_dfCutBack1;

                nTopCope = (int)Utils.getJointParameter(m_joint, "TopCopeSec1", 0);
                nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCopeSec1", 0);

                length2 = (double)Utils.getJointParameter(m_joint, "TopCopeLengthSec1", dfHSFlangeKO);
                depth2 = (double)Utils.getJointParameter(m_joint, "TopCopeDepthSec1", dfCLFlangeKO);
                length3 = (double)Utils.getJointParameter(m_joint, "BottomCopeLengthSec1", dfHSFlangeKO);
                depth3 = (double)Utils.getJointParameter(m_joint, "BottomCopeDepthSec1", dfCLFlangeKO);
                nsetting_length2 = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4LengthSec1", 1);
                nsetting_depth2 = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4DepthSec1", 1);
                nsetting_length3 = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4LengthSec1", 1);
                nsetting_depth3 = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4DepthSec1", 1);
            }
            else
            {
                dfCutBack = m_dfCutBack2;

                nTopCope = (int)Utils.getJointParameter(m_joint, "TopCopeSec2", 0);
                nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCopeSec2", 0);

                length2 = (double)Utils.getJointParameter(m_joint, "TopCopeLengthSec2", dfHSFlangeKO);
                depth2 = (double)Utils.getJointParameter(m_joint, "TopCopeDepthSec2", dfCLFlangeKO);
                length3 = (double)Utils.getJointParameter(m_joint, "BottomCopeLengthSec2", dfHSFlangeKO);
                depth3 = (double)Utils.getJointParameter(m_joint, "BottomCopeDepthSec2", dfCLFlangeKO);
                nsetting_length2 = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4LengthSec2", 1);
                nsetting_depth2 = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4DepthSec2", 1);
                nsetting_length3 = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4LengthSec2", 1);
                nsetting_depth3 = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4DepthSec2", 1);
            }

            bool bIsRotated1;
            Utils.isMainBeamRotated(pMainBeam, pExtendedBeam, out bIsRotated1, true);
            bool bIsRotated3;
            Utils.isMainBeamRotated(pExtendedBeam, pMainBeam, out bIsRotated3, true);

            // Length setting 1 adds the main flange overhang less the cut back, setting 2
            // subtracts half the main web plus the cut back, and other settings keep the entered
            // length. With 20, W1 200, tw1 10 and cut back 10, setting 1 gives 20 + 95 − 10 = 105
            // and setting 2 gives 20 − 15 = 5.
            switch (nsetting_length2)
            {
                case 1:
                    length2 += (W1 - tw1) / 2 - dfCutBack;
                    break;
                case 2:
                    length2 -= tw1 / 2 + dfCutBack;
                    break;
            }

            switch (nsetting_length3)
            {
                case 1:
                    length3 += (W1 - tw1) / 2 - dfCutBack;
                    break;
                case 2:
                    length3 -= tw1 / 2 + dfCutBack;
                    break;
            }
            
            AST.IVector3d vDirectionUDTop;
            getDirection4Top(pMainBeam, pExtendedBeam, out vDirectionUDTop);
            // Vertical offset between the members along the top direction, used to correct the
            // depth adjustments below.
            double roomCorrectionForNotTouchingProfileFlanges = Utils.getVerticalMiddleOffset(pMainBeam, pExtendedBeam, vDirectionUDTop);
            // These depth adjustments apply only when bIsRotated1 and bIsRotated3 are both true.
            // Setting 0 adds minus half the height difference, setting 1 also adds the main flange
            // thickness, and setting 3 uses the secondary flange plus root radius. With H1 400, H3
            // 300, depth 20, tf1 15, setting 1 and no offset, the result is 20 − 50 + 15 = −15,
            // later clamped to 0. The offset is subtracted for the top cope and added for the
            // bottom.
            if (bIsRotated1)
            {
                if (!bIsRotated1 || bIsRotated3)
                {
                    switch (nsetting_depth2)
                    {
                        case 0:
                            depth2 += (-(H1 - H3) / 2) - roomCorrectionForNotTouchingProfileFlanges;
                            break;
                        case 1:
                            depth2 += (-(H1 - H3) / 2) + tf1 - roomCorrectionForNotTouchingProfileFlanges;
                            break;
                        case 3:
                            depth2 = tf3 + R3;
                            break;
                    }
                }
            }

            if (bIsRotated1)
            {
                if (!bIsRotated1 || bIsRotated3)
                {
                    switch (nsetting_depth3)
                    {
                        case 0:
                            depth3 += (-(H1 - H3) / 2) + roomCorrectionForNotTouchingProfileFlanges;
                            break;
                        case 1:
                            depth3 += (-(H1 - H3) / 2) + tf1 + roomCorrectionForNotTouchingProfileFlanges;
                            break;
                        case 3:
                            depth3 = tf3 + R3;
                            break;
                    }
                }
            }

            // Flag 0 turns the cope off except when both rotation tests are true; flags other than
            // 0 and 1 turn it off in every case.
            if (!bIsRotated1 || (bIsRotated1 && !bIsRotated3))
            {
                if (nTopCope == 0) // No
                {
                    length2 = 0;
                    depth2 = 0;
                }

                if (nBottomCope == 0) // No
                {
                    length3 = 0;
                    depth3 = 0;
                }
            }

            if (nTopCope != 0 && nTopCope != 1)
            {
                length2 = 0;
                depth2 = 0;
            }

            if (nBottomCope != 0 && nBottomCope != 1)
            {
                length3 = 0;
                depth3 = 0;
            }

            // Do Not Accept To Introduce negative values
            if (length2 < 0)
                length2 = 0;

            if (depth2 < 0)
                depth2 = 0;

            if (length3 < 0)
                length3 = 0;

            if (depth3 < 0)
                depth3 = 0;

            if (nSide == 1)
            {
                m_dfTopCopeLength1 = length2;
                m_dfBottomCopeLength1 = length3;
                m_dfTopCopeDepth1 = depth2;
                m_dfBottomCopeDepth1 = depth3;

                // Web height left after both copes; for example, 300 − 20 − 0 = 280.
                m_dfSecBeamMinHeight1 = (H3 - depth2 - depth3);
            }
            else
            {
                m_dfTopCopeLength2 = length2;
                m_dfBottomCopeLength2 = length3;
                m_dfTopCopeDepth2 = depth2;
                m_dfBottomCopeDepth2 = depth3;

                m_dfSecBeamMinHeight2 = (H3 - depth2 - depth3);
            }
        }

        /// <summary>
        /// Measures one side's cope dimensions from the modelled secondary. A plane at the end cut
        /// against the main member receives a vertical line through the web. Hits on the exact body
        /// give the web extent, and hits on the bounding box give the full height; their
        /// differences give the cope depths. Lines along the beam from the extreme web points give
        /// the cope lengths. Values are left unchanged when an intersection finds nothing, and
        /// exceptions are left to the caller.
        /// </summary>
        private void computeCopeData(int nSide)
        {
            AST.IBeam pMainBeam = (AST.IBeam)m_joint.InputObjects[0];
            AST.IBeam pExtendedBeam = (AST.IBeam)m_joint.InputObjects[nSide];

            AST.IAstModeler pExtendedBoxModeler;
            AST.IAstModeler pExtendedBodyModeler = pExtendedBeam.getAstModeler(AST.eBodyContext.kExactGeometry);
            pExtendedBoxModeler = pExtendedBeam.getAstModeler(AST.eBodyContext.kBoundingBoxGeometry);

            AST.ICS3d pIntersectPlaneCS = default(AST.ICS3d); AST.eBeamEnd nMainBeamEnd = default(AST.eBeamEnd);
            plane pIntersectPlaneTopCope = new planeClass();
            plane pIntersectPlaneBottomCope = new planeClass();
            plane pIntersectPlaneMiddle = new planeClass();
            AST.IVector3d vDir, vUp, vNormalTop;

            //Get the CS used to cut the secondary with the main
            AST.IVector3d vOffset = pExtendedBeam.PhysicalCSStart.XAxis;
            vDir = pExtendedBeam.PhysicalCSStart.XAxis;
            vNormalTop = pExtendedBeam.PhysicalCSStart.XAxis;
            AST.ICS3d BeamShort = pExtendedBeam.PhysicalCSStart;

            // Finds which end of the secondary is cut against the main member.
            pExtendedBeam.getCutOuterCS(true, pMainBeam, -1, ref pIntersectPlaneCS, ref nMainBeamEnd, true);

            { //find the final Cs (due to flange coping it might change)
                int i = 0;

                // A shortening feature at that end overrides the plane normal and origin; when
                // several exist, the last one in the feature list wins.
                for (i = 0; i < pExtendedBeam.getFeatures().Count; i++)
                {
                    if (pExtendedBeam.getFeatures()[i].Type == AST.eFeatureType.kBeamShortening)
                    {
                        if (((AST.IBeamShortening)(pExtendedBeam.getFeatures()[i])).BeamEnd == nMainBeamEnd)
                        {
                            vNormalTop = ((AST.IBeamShortening)(pExtendedBeam.getFeatures()[i])).Normal;
                            BeamShort = ((AST.IBeamShortening)(pExtendedBeam.getFeatures()[i])).cs;
                        }
                    }
                }
            }

            //if the main cut is started from the end
            if (nMainBeamEnd == AST.eBeamEnd.kBeamEnd_End)
            {
                // For a cut at the end, the direction and offset vectors are reversed so they
                // point the same way relative to the connection.
                vDir.Multiply(-1);
                vOffset.Multiply(-1);
            }

            AST.IPoint3d ptAux = BeamShort.Origin;
            // The plane point is moved from the shortening origin by 0.001 times the reversed
            // offset vector.
            vOffset.Multiply(-0.001);
            ptAux.Add(vOffset);
            pIntersectPlaneTopCope.CreateFromPointAndNormal((Point3d)ptAux, (Vector3d)vNormalTop);
            pIntersectPlaneBottomCope.CreateFromPointAndNormal((Point3d)pExtendedBeam.PhysicalCSMid.Origin, (Vector3d)pExtendedBeam.PhysicalCSMid.XAxis);
            pIntersectPlaneMiddle.CreateFromPointAndNormal((Point3d)pExtendedBeam.PhysicalCSMid.Origin, (Vector3d)pExtendedBeam.PhysicalCSMid.ZAxis);

            AST.IPoint3d ptMain = pExtendedBeam.PhysicalCSMid.Origin;
            // For W, C and U shapes the vertical line passes through the web mid axis; other
            // shapes use the mid CS origin.
            if (m_ProfilesData[nSide].SectionShape == "W" || m_ProfilesData[nSide].SectionShape == "C" || m_ProfilesData[nSide].SectionShape == "U")
            {
                AST.IVector3d pNormal;
                pExtendedBeam.getRefAxisWCS(AST.eProfRefAxis.kProfRefAxis_WebMid, out ptMain, out pNormal);
            }
            ptMain.Project((AST.IPlane)pIntersectPlaneTopCope, vDir);

            Line3d pLine = new Line3dClass();
            Line3d pLine1 = new Line3dClass();
            vUp = pExtendedBeam.PhysicalCSMid.ZAxis;
            vUp.Project((AST.IPlane)pIntersectPlaneTopCope);

            pLine.CreateFromVectorAndPoint((Point3d)ptMain, (Vector3d)vUp);
            pLine1.CreateFromVectorAndPoint((Point3d)pExtendedBeam.PhysicalCSMid.Origin, (Vector3d)vUp);

            AST.IPoint3dArray pIntersectPoints;
            AST.IPoint3dArray pIntersectPoints1;
            // pIntersectPoints are exact-body hits along the line through the mid origin;
            // pIntersectPoints1 are bounding-box hits along the line through the web point.
            pIntersectPoints = pExtendedBodyModeler.intersectWithLine((AST.ILine3d)pLine1);
            pIntersectPoints1 = pExtendedBoxModeler.intersectWithLine((AST.ILine3d)pLine);
            
            for (int i = 0; i < pIntersectPoints.Count; i++)
                pIntersectPoints[i].Project((AST.IPlane)pIntersectPlaneTopCope, vDir);

            // The minimum height is the distance between the first and last box hits in the order
            // returned; sorting happens afterwards.
            if (pIntersectPoints1.Count > 0 && pIntersectPoints.Count > 0)
            {
                if (nSide == 1)
                    m_dfSecBeamMinHeight1 = pIntersectPoints1[0].DistanceTo(pIntersectPoints1[(pIntersectPoints1.Count - 1)]);
                else
                    m_dfSecBeamMinHeight2 = pIntersectPoints1[0].DistanceTo(pIntersectPoints1[(pIntersectPoints1.Count - 1)]);

                Utils.SortPoints(ref pIntersectPoints1, vUp);
                Utils.SortPoints(ref pIntersectPoints, vUp);

                // The top cope depth is the gap between the first sorted body hit and the first
                // box hit, with the beam's axial component removed by projecting onto the plane
                // normal to the mid X axis. The last pair gives the bottom depth.
                vUp = pIntersectPoints[0].Subtract(pIntersectPoints1[0]);
                vUp.Project((AST.IPlane)pIntersectPlaneBottomCope);
                if (nSide == 1)
                    m_dfTopCopeDepth1 = vUp.Length;
                else
                    m_dfTopCopeDepth2 = vUp.Length;

                vUp = pIntersectPoints[pIntersectPoints.Count - 1].Subtract(pIntersectPoints1[pIntersectPoints1.Count - 1]);
                vUp.Project((AST.IPlane)pIntersectPlaneBottomCope);

                if (nSide == 1)
                    m_dfBottomCopeDepth1 = vUp.Length;
                else
                    m_dfBottomCopeDepth2 = vUp.Length;
            }

            // For cope lengths, a line along the beam from each extreme body hit meets the
            // bounding box. The first sorted hit minus the body point, projected onto the plane
            // normal to the mid Z axis, gives the length.
            if (pIntersectPoints.Count > 0)
            {
                pLine.CreateFromVectorAndPoint((Point3d)pIntersectPoints[0], (Vector3d)vDir);

                AST.IPoint3dArray pTopCopePoints = pExtendedBoxModeler.intersectWithLine((AST.ILine3d)pLine);
                if (pTopCopePoints.Count > 0)
                {
                    Utils.SortPoints(ref pTopCopePoints, vDir);
                    vUp = pTopCopePoints[0].Subtract(pIntersectPoints[0]);
                    vUp.Project((AST.IPlane)pIntersectPlaneMiddle);
                    if (nSide == 1)
                        m_dfTopCopeLength1 = vUp.Length;
                    else
                        m_dfTopCopeLength2 = vUp.Length;
                }

                pLine.CreateFromVectorAndPoint((Point3d)pIntersectPoints[pIntersectPoints.Count - 1], (Vector3d)vDir);

                AST.IPoint3dArray pBottomCopePoints = pExtendedBoxModeler.intersectWithLine((AST.ILine3d)pLine);
                if (pBottomCopePoints.Count > 0)
                {
                    Utils.SortPoints(ref pBottomCopePoints, vDir);

                    vUp = pBottomCopePoints[0].Subtract(pIntersectPoints[pIntersectPoints.Count - 1]);
                    vUp.Project((AST.IPlane)pIntersectPlaneMiddle);

                    if (nSide == 1)
                        m_dfBottomCopeLength1 = vUp.Length;
                    else
                        m_dfBottomCopeLength2 = vUp.Length;
                }

            }

            // When TopDir4CopeIsSameAsZAxisBeam is 0, the measured top and bottom values are
            // swapped so that top matches the side the parameters call top.
            if (nSide == 1 && (int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam1", 1) == 0)
            {
                //if the top cope data are defined on the bottom flange data, they should be exchanged
                double dTemp = m_dfBottomCopeLength1;
                m_dfBottomCopeLength1 = m_dfTopCopeLength1;
                m_dfTopCopeLength1 = dTemp;

                dTemp = m_dfBottomCopeDepth1;
                m_dfBottomCopeDepth1 = m_dfTopCopeDepth1;
                m_dfTopCopeDepth1 = dTemp;
            }
            else if (nSide == 2 && (int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam2", 1) == 0)
            {
                //if the top cope data are defined on the bottom flange data, they should be exchanged
                double dTemp = m_dfBottomCopeLength2;
                m_dfBottomCopeLength2 = m_dfTopCopeLength2;
                m_dfTopCopeLength2 = dTemp;
                 
                dTemp = m_dfBottomCopeDepth2;
                m_dfBottomCopeDepth2 = m_dfTopCopeDepth2;
                m_dfTopCopeDepth2 = dTemp;
            }
        }

        /// <summary>
        /// Reads one side's angle section and stores its thickness (the flange value) and its leg
        /// lengths on the main member and on the secondary. With AnglesSide1 0, side 2 reads the
        /// side-1 parameters, so both sides get the same angle. LongLegSide 1 puts the section
        /// height on the main member and the width on the secondary; any other value swaps them.
        /// </summary>
        private void getAngleData(int nSide)
        {
            //decode the section
            string sectionInternalName;
            string sectionSizeName;
            string sectionDefault = ASDefaultsProvider.Instance.GetDefaultString(0, "HyperSectionW");

            int nAngleSides = (int)Utils.getJointParameter(m_joint, "AnglesSide1", 0); //0 = same angle on both sides; 1 = different angle
            // The default section name is split into type and size, which serve as fallbacks for
            // the angle parameters.
            Utils.splitBeamsInternalName(sectionDefault, out sectionInternalName, out sectionSizeName);

            //prepare the values for axes rotation
            int nLongerSiteOfHSAngle;
            if (nAngleSides == 0 || nSide == 1)
            {
                sectionInternalName = (string)Utils.getJointParameter(m_joint, "AngleTypeSide1", sectionInternalName);
                sectionSizeName = (string)Utils.getJointParameter(m_joint, "AngleSizeSide1", sectionSizeName);
                nLongerSiteOfHSAngle = (int)Utils.getJointParameter(m_joint, "LongLegSideSide1", 0);
            }
            else
            {
                sectionInternalName = (string)Utils.getJointParameter(m_joint, "AngleTypeSide2", sectionInternalName);
                sectionSizeName = (string)Utils.getJointParameter(m_joint, "AngleSizeSide2", sectionSizeName);
                nLongerSiteOfHSAngle = (int)Utils.getJointParameter(m_joint, "LongLegSideSide2", 0);
            }

            DSCPROFILESACCESSCOMLib.ProfType pProfileType = new DSCPROFILESACCESSCOMLib.ProfType();
            pProfileType.createProfType(sectionInternalName, sectionSizeName);

            if (nSide == 1)
            {
                m_dfAngleThickness1 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kFlange);
                if (nLongerSiteOfHSAngle == 1)
                {
                    m_dfLegLengthOnMain1 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                    m_dfLegLengthOnSec1 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
                }
                else
                {
                    m_dfLegLengthOnSec1 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                    m_dfLegLengthOnMain1 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
                }
            }
            else
            {
                m_dfAngleThickness2 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kFlange);
                if (nLongerSiteOfHSAngle == 1)
                {
                    m_dfLegLengthOnMain2 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                    m_dfLegLengthOnSec2 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
                }
                else
                {
                    m_dfLegLengthOnSec2 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                    m_dfLegLengthOnMain2 = pProfileType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
                }
            }
        }

        /// <summary>
        /// Angle length for one side: the inner row distances, following the same rules as the bolt
        /// patterns, plus the top and bottom edge distances. Three rows at 75 with edges of 40 and
        /// 40 give 150 + 80 = 230. When the angle stagger belongs to this side and the stagger
        /// start distance is below the spacing of the first non-empty group, one spacing is
        /// removed: 40 &lt; 75 gives 230 − 75 = 155.
        /// </summary>
        private void computeAngleLength(int nSide)
        {
            double dMinLimitEv = Utils.roundValueUp((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"), 5.0);
            double dEd1 = (double)Utils.getJointParameter(m_joint, "EdgeDistGroup1", Utils.roundValueUp(dMinLimitEv, 5.0));
            double dEd2 = (double)Utils.getJointParameter(m_joint, "DistanceGroup2", dMinLimitEv);
            double dEd3 = (double)Utils.getJointParameter(m_joint, "DistanceGroup3", dMinLimitEv);
            int dNd1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3);
            int dNd2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0);
            int dNd3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGroup3", 0);
            double dSd1 = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dMinLimitEv, 5.0));
            double dSd2 = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", dMinLimitEv);
            double dSd3 = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", dMinLimitEv);

            double dfTemp = 0;

            //Compute Angle Length
            for (int do_while = 1; do_while < dNd1; do_while++)
                dfTemp += dSd1;

            if (dNd2 > 0)
            {
                if (dNd1 != 0)
                    dfTemp += dEd2;
                for (int do_while = 1; do_while < dNd2; do_while++)
                    dfTemp += dSd2;
            }

            if (dNd3 > 0)
            {
                if (dNd1 != 0 || dNd2 != 0)
                    dfTemp += dEd3;
                for (int do_while = 1; do_while < dNd3; do_while++)
                    dfTemp += dSd3;
            }

            double dfEvTop, dfEvBottom;
            // evT here uses the secondary variant, without the half-spacing reduction applied to
            // main bolts.
            getBoltsEvT(out dfEvTop, nSide, dfTemp, false);
            getBoltsEvB(out dfEvBottom, nSide);

            int nAngleStagger = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            double dStaggerFirstRowDist = (double)Utils.getJointParameter(m_joint, "StaggerStartDist", Utils.getUnitDependentValue(m_joint, 40.0, 38.1));


            if (nSide == 1)
            {
                //just one edge distance if stagger with departure and shortening is used
                m_dfAngleLength1 = dfTemp + dfEvTop + dfEvBottom;
                if (nAngleStagger == 3 && ((dStaggerFirstRowDist < dSd1 && (dNd1 > 0)) || (dStaggerFirstRowDist < dSd2 && dNd2 > 0 && dNd1 == 0) || (dStaggerFirstRowDist < dSd3 && dNd3 > 0 && dNd1 == 0 && dNd2 == 0)))
                {
                    if (dNd1 > 0)
                        m_dfAngleLength1 -= dSd1;
                    else if (dNd2 > 0)
                        m_dfAngleLength1 -= dSd2;
                    else
                        m_dfAngleLength1 -= dSd3;
                }
            }
            else
            {
                //just one edge distance if stagger with departure and shortening is used
                m_dfAngleLength2 = dfTemp + dfEvTop + dfEvBottom;
                if (nAngleStagger == 4 && ((dStaggerFirstRowDist < dSd1 && dNd1 > 0) || (dStaggerFirstRowDist < dSd2 && dNd2 > 0 && dNd1 == 0) || (dStaggerFirstRowDist < dSd3 && dNd3 > 0 && dNd1 == 0 && dNd2 == 0)))
                {

                    if (dNd1 > 0)
                        m_dfAngleLength2 -= dSd1;
                    else if (dNd2 > 0)
                        m_dfAngleLength2 -= dSd2;
                    else
                        m_dfAngleLength2 -= dSd3;
                }
            }

        }

        /// <summary>
        /// Vertical offset of a side's angle top relative to the main member, built from the
        /// stagger settings. A secondary's height is its H when its Z axis is vertical, or
        /// reversed, within 0.01 rad, and its W otherwise. The offset sums a reference-side height
        /// term, a set-out term, a stagger shortening term and plus or minus half a spacing for
        /// secondary stagger. When the rotation test is true it also subtracts half the height
        /// difference to the main member. Set-out values other than 0 and 1 call computeAngleLength
        /// and so overwrite this side's angle length.
        /// </summary>
        private double getAngleTopOffsetToBeam(int nSide)
        {
            double dfMainTopOffset = 0.0;

            //1. compute offset between section and angle
            AST.IBeam secBase = (AST.IBeam)m_joint.InputObjects[1];
            AST.IBeam secSlope = (AST.IBeam)m_joint.InputObjects[2];
            //Section Cs
            AST.IVector3d vc1 = secBase.PhysicalCSMid.ZAxis;
            AST.IVector3d vc2 = secSlope.PhysicalCSMid.ZAxis;
            Vector3dClass vc = new Vector3dClass();
            vc.Create(0, 0, 1);

            //angles of ZAxis of the sec beams with the ZAxis of Global CS
            double dAngleToZAxisSecBase = vc.GetAngle((Vector3d)vc1);
            double dAngleToZAxisSecSlope = vc.GetAngle((Vector3d)vc2);
            double dwAngle;
            double dhAngle = m_ProfilesData[0].H;

            if (dAngleToZAxisSecBase < 0.01 || Math.Abs(dAngleToZAxisSecBase - Math.PI) < 0.01)
                dwAngle = m_ProfilesData[1].H;
            else
                dwAngle = m_ProfilesData[1].W;

            double dhAngle2;

            if (dAngleToZAxisSecSlope < 0.01 || Math.Abs(dAngleToZAxisSecSlope - Math.PI) < 0.01)
                dhAngle2 = m_ProfilesData[2].H;
            else
                dhAngle2 = m_ProfilesData[2].W;


            //2. consider stagger

            //check stagger on secondary

            int nStaggerReferenceAt = (int)Utils.getJointParameter(m_joint, "StaggerReferenceAt", 0);
            int nStaggerSetOut = (int)Utils.getJointParameter(m_joint, "StaggerSetOut", 1);
            double dfStaggerSetOutDist = (double)Utils.getJointParameter(m_joint, "StaggerSetOutDist", Utils.getUnitDependentValue(m_joint, 80.0, 76.2));

            int nStagger = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
            double dfStaggerStart = (double)Utils.getJointParameter(m_joint, "StaggerStartDist", Utils.getUnitDependentValue(m_joint, 40.0, 38.1));
            int nStaggerDifferncePos = (int)Utils.getJointParameter(m_joint, "StaggerDifferentDist", 0);

            double dfStagger = 0.0;
            // For a stagger referenced to the other side, side 1 with reference 1 gets (h2 − w1)/2
            // and side 2 with reference 0 gets (w1 − h2)/2; for example, 450 and 350 give 50 for
            // side 1.
            if (nSide == 1 && nStaggerReferenceAt == 1)
            {
                dfStagger = ((dhAngle2 - dwAngle) / 2);
            }
            else if (nSide == 2 && nStaggerReferenceAt == 0)
            {
                dfStagger = ((dwAngle - dhAngle2) / 2);
            }

            double dfEd = 0;
            double dfSpacing = 0;
            double dMinLimitEv = Utils.roundValueUp((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")) * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"), 5.0);
            // Edge distance and spacing of the first group with bolts; both stay 0 when no group
            // has any.
            if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3) != 0)
            {
                dfEd = (double)Utils.getJointParameter(m_joint, "EdgeDistGroup1", Utils.roundValueUp(dMinLimitEv, 5.0));
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dMinLimitEv, 5.0));
            }
            else if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0) != 0)
            {
                dfEd = (double)Utils.getJointParameter(m_joint, "DistanceGroup2", dMinLimitEv);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", dMinLimitEv);
            }
            else if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup3", 0) != 0)
            {
                dfEd = (double)Utils.getJointParameter(m_joint, "DistanceGroup3", dMinLimitEv);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", dMinLimitEv);
            }

            dfMainTopOffset += dfStagger;

            if (nStaggerSetOut == 0)
            {
                //stagger 1D or stagger 2D
                dfMainTopOffset += dfStaggerSetOutDist;
            }
            else if (nStaggerSetOut == 1)
            {
                dfMainTopOffset += dfEd - dfStaggerSetOutDist;
            }
            else
            {
                this.computeAngleLength(nSide);
                double dHigherProfile;
                if (nSide == 1)
                    dHigherProfile = dwAngle;
                else
                    dHigherProfile = dhAngle2;

                double dLengthDiff = dHigherProfile - (nSide == 1 ? m_dfAngleLength1 : m_dfAngleLength2);
                // Either branch lowers the offset by half the magnitude of the length difference:
                // height 350 with angle length 230 gives −60, and height 200 with length 230 gives
                // −15.
                if (dLengthDiff > 0)
                    dfMainTopOffset -= dLengthDiff / 2;
                else
                    dfMainTopOffset += dLengthDiff / 2;
            }

            // With the angle stagger on this side and shortening not 2, the offset moves by the
            // stagger start distance less one edge distance and one spacing.
            if (((nStagger == 3 && nSide == 1) && nStaggerShortening != 2) || ((nStagger == 4 && nSide == 2) && nStaggerShortening != 2))
            {
                dfMainTopOffset += (-dfEd) - dfSpacing + dfStaggerStart;
            }

            //check if departure
            int nStaggerTypeForSec;
            if (nSide == 1)
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec1", 0);
            else
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec2", 0);

            // A secondary stagger of 2 or 3 adds half a spacing and 1 or 4 subtracts it; spacing
            // 75 gives ±37.5.
            if (nStaggerTypeForSec == 2 || nStaggerTypeForSec == 3)//Toward End, From Start
                dfMainTopOffset += (dfSpacing / 2);
            else if (nStaggerTypeForSec == 1 || nStaggerTypeForSec == 4) //Toward Start,From End
                dfMainTopOffset -= (dfSpacing / 2);

            bool angleOnTheSameSideAsSecondary = true;
            Utils.isMainBeamRotated((AST.IBeam)m_joint.InputObjects[1], (AST.IBeam)m_joint.InputObjects[0], out angleOnTheSameSideAsSecondary, true);

            // Example: a main height of 600 and a secondary height of 450 on side 1 subtract 75.
            if (angleOnTheSameSideAsSecondary)
            {
                if (nSide == 1)
                {
                    //if needed correct offset
                    if (!Utils.Equals(dhAngle, dwAngle))
                        dfMainTopOffset -= (dhAngle - dwAngle) / 2;
                }
                else
                {
                    //if needed correct offset
                    if (!Utils.Equals(dhAngle, dhAngle2))
                        dfMainTopOffset -= (dhAngle - dhAngle2) / 2;
                }
            }

            return dfMainTopOffset;
        }

        /// <summary>
        /// Difference between the space left below each angle, computed as main height minus angle
        /// length minus top offset. With height 600, side 1 (length 230, offset 0) gives 370 and
        /// side 2 (length 155, offset 20) gives 425, so the result is −55.
        /// </summary>
        private double getAngle1BottomOffsetToAngle2(double dTopOffset1, double dTopOffset2)
        {
            double dfRetVal1 = 0;
            double dfRetVal2 = 0;

            double dfHead = m_ProfilesData[0].H;
            dfRetVal1 = dfHead - m_dfAngleLength1 - dTopOffset1;
            dfRetVal2 = dfHead - m_dfAngleLength2 - dTopOffset2;

            return (dfRetVal1 - dfRetVal2);
        }

        /// <summary>
        /// Start offset of the bolt rows from the secondary top, used by the secondary checks. It
        /// builds the same kind of sum as getAngleTopOffsetToBeam, but the stagger reference term
        /// comes from getTopOffsetBtwSecBeams, and the centred set-out adds half the length
        /// difference plus the set-out distance. The sum is then negated and the side's top cope
        /// depth added: 30 with a 25 cope gives −5.
        /// </summary>
        private double getBoltRowsStartDistOffsetToBeam(RectangularBoltPattern BoltPattern, bool bMainBeam, int nSide)
        {
            double dfMainTopOffset = 0.0;

            //1. compute offset between section and angle

            AST.IBeam secBase = (AST.IBeam)m_joint.InputObjects[1];
            AST.IBeam secSlope = (AST.IBeam)m_joint.InputObjects[2];
            //Section Cs
            AST.IVector3d vc1 = secBase.PhysicalCSMid.ZAxis;
            AST.IVector3d vc2 = secSlope.PhysicalCSMid.ZAxis;
            Vector3dClass vc = new Vector3dClass();
            vc.Create(0, 0, 1);

            //angles of ZAxis of the sec beams with the ZAxis of Global CS
            double dAngleToZAxisSecBase = vc.GetAngle((Vector3d)vc1);
            double dAngleToZAxisSecSlope = vc.GetAngle((Vector3d)vc2);
            double dwAngle;

            if (dAngleToZAxisSecBase < 0.01 || Math.Abs(dAngleToZAxisSecBase - Math.PI) < 0.01)
                dwAngle = m_ProfilesData[1].H;
            else
                dwAngle = m_ProfilesData[1].W;

            double dhAngle2;

            if (dAngleToZAxisSecSlope < 0.01 || Math.Abs(dAngleToZAxisSecSlope - Math.PI) < 0.01)
                dhAngle2 = m_ProfilesData[2].H;
            else
                dhAngle2 = m_ProfilesData[2].W;

            //2. consider stagger

            //check stagger on secondary
            int nStaggerReferenceAt = (int)Utils.getJointParameter(m_joint, "StaggerReferenceAt", 0);
            int nStaggerSetOut = (int)Utils.getJointParameter(m_joint, "StaggerSetOut", 1);
            double dfStaggerSetOutDist = (double)Utils.getJointParameter(m_joint, "StaggerSetOutDist", Utils.getUnitDependentValue(m_joint, 80.0, 76.2));

            int nStagger = (int)Utils.getJointParameter(m_joint, "StaggerAngle", 0);
            int nStaggerShortening = (int)Utils.getJointParameter(m_joint, "StaggerShortening", 0);
            double dfStaggerStart = (double)Utils.getJointParameter(m_joint, "StaggerStartDist", Utils.getUnitDependentValue(m_joint, 40.0, 38.1));
            int nStaggerDifferncePos = (int)Utils.getJointParameter(m_joint, "StaggerDifferentDist", 0);

            double dfTopOffsetBtwMainBeamSecs = 0;
            // Signed vertical distance between the tops of the two secondaries.
            getTopOffsetBtwSecBeams((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], (AST.IBeam)m_joint.InputObjects[2], out dfTopOffsetBtwMainBeamSecs);

            double dfStagger = 0.0;
            if (nSide == 1 && nStaggerReferenceAt == 1)
            {
                dfStagger = -dfTopOffsetBtwMainBeamSecs;
            }
            else if (nSide == 2 && nStaggerReferenceAt == 0)
            {
                dfStagger = dfTopOffsetBtwMainBeamSecs;
            }

            double dfEd1 = 0;
            double dfSpacing = 0;
            double dfEv1 = Utils.roundValueUp((double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"))
                * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"), 5.0);

            if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup1", 3) != 0)
            {
                dfEd1 = (double)Utils.getJointParameter(m_joint, "EdgeDistGroup1", Utils.roundValueUp(dfEv1, 5.0));
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup1", Utils.roundValueUp(dfEv1, 5.0));
            }
            else if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup2", 0) != 0)
            {
                dfEd1 = (double)Utils.getJointParameter(m_joint, "DistanceGroup2", dfEv1);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup2", dfEv1);
            }
            else if ((int)Utils.getJointParameter(m_joint, "NoBoltsGroup3", 0) != 0)
            {
                dfEd1 = (double)Utils.getJointParameter(m_joint, "DistanceGroup3", dfEv1);
                dfSpacing = (double)Utils.getJointParameter(m_joint, "SpacingGroup3", dfEv1);
            }

            dfMainTopOffset += dfStagger;

            if (nStaggerSetOut == 0)
            {
                //stagger 1D or stagger 2D
                dfMainTopOffset += dfStaggerSetOutDist;
            }
            else if (nStaggerSetOut == 1)
            {
                dfMainTopOffset += (dfEd1 - dfStaggerSetOutDist);
            }
            else
            {
                // Refreshes this side's angle length as a side effect.
                this.computeAngleLength(nSide);
                double dLengthDiff;
                if (nSide == 1)
                {
                    dLengthDiff = dwAngle - m_dfAngleLength1;
                }
                else
                {
                    dLengthDiff = dhAngle2 - m_dfAngleLength2;
                }

                dfMainTopOffset += (dLengthDiff / 2) + dfStaggerSetOutDist;
            }

            if (((nStagger == 3 && nSide == 1) && nStaggerShortening != 2) || ((nStagger == 4 && nSide == 2) && nStaggerShortening != 2))
            {
                dfMainTopOffset += (-dfEd1) - dfSpacing + dfStaggerStart;
            }

            int nStaggerTypeForSec;
            if (nSide == 1)
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec1", 0);
            else
                nStaggerTypeForSec = (int)Utils.getJointParameter(m_joint, "StaggerSec2", 0);

            if (nStaggerTypeForSec == 2 || nStaggerTypeForSec == 3) //Toward End, From Start
                dfMainTopOffset += (dfSpacing / 2);
            else if (nStaggerTypeForSec == 1 || nStaggerTypeForSec == 4)
                dfMainTopOffset -= (dfSpacing / 2);

            dfMainTopOffset *= -1;
            if (nSide == 1)
            {
                dfMainTopOffset += m_dfTopCopeDepth1;
            }
            else
            {
                dfMainTopOffset += m_dfTopCopeDepth2;
            }

            return dfMainTopOffset;
        }

        /// <summary>
        /// Signed vertical distance between the tops of the two secondaries at the main member.
        /// Each secondary's mid origin is projected along its axis onto its cut plane, then
        /// orthogonally onto two planes through the main member's mid point. Each point is then
        /// moved up by half its height along secondary 1's top direction. Heights are divided by
        /// the sine of the angle between each axis and its projection onto the cut plane when that
        /// sine exceeds 1e-6. The result is positive when point 2 lies in the up direction from
        /// point 1 within tolerance 0.1, and negative otherwise.
        /// </summary>
        private void getTopOffsetBtwSecBeams(AST.IBeam mainBeam, AST.IBeam secBeam1, AST.IBeam secBeam2, out double dTopOffset)
        {
            dTopOffset = 0;
            AST.ICS3d pIntersectPlaneCS = default(AST.ICS3d);
            AST.ICS3d pIntersectPlaneCS2 = default(AST.ICS3d);
            AST.eBeamEnd nMainBeamEnd = default(AST.eBeamEnd);
            secBeam1.getCutOuterCS(false, mainBeam, -1, ref pIntersectPlaneCS, ref nMainBeamEnd, true);
            secBeam2.getCutOuterCS(false, mainBeam, -1, ref pIntersectPlaneCS2, ref nMainBeamEnd, true);

            AST.IPlane pPlane = (AST.IPlane)new DSCGEOMCOMLib.planeClass();
            AST.IPlane pPlane2 = (AST.IPlane)new DSCGEOMCOMLib.planeClass();

            pPlane.CreateFromPointAndNormal(pIntersectPlaneCS.Origin, pIntersectPlaneCS.ZAxis);
            pPlane2.CreateFromPointAndNormal(pIntersectPlaneCS2.Origin, pIntersectPlaneCS2.ZAxis);

            //Project points
            AST.IPoint3d secMidPoint1 = secBeam1.PhysicalCSMid.Origin;
            AST.IPoint3d secMidPoint2 = secBeam2.PhysicalCSMid.Origin;
            secMidPoint1.Project(pPlane, secBeam1.PhysicalCSMid.XAxis);
            secMidPoint2.Project(pPlane2, secBeam2.PhysicalCSMid.XAxis);

            AST.IPlane pPlaneforVertAxis = (AST.IPlane)new DSCGEOMCOMLib.planeClass();
            pPlaneforVertAxis.CreateFromPointAndNormal(mainBeam.PhysicalCSMid.Origin, mainBeam.PhysicalCSMid.XAxis);
            secMidPoint1.orthoProject(pPlaneforVertAxis);
            secMidPoint2.orthoProject(pPlaneforVertAxis);

            pPlaneforVertAxis.CreateFromPointAndNormal(mainBeam.PhysicalCSMid.Origin, pIntersectPlaneCS.ZAxis);
            secMidPoint1.orthoProject(pPlaneforVertAxis);
            secMidPoint2.orthoProject(pPlaneforVertAxis);

            AST.IVector3d vTopUp, vZ;
            getDirection4Top(mainBeam, secBeam1, out vTopUp);

            double dfH = m_ProfilesData[1].H;
            double dfH2 = m_ProfilesData[2].H;

            vZ = secBeam1.PhysicalCSMid.XAxis;
            vZ.Project(pPlane);
            double dfAngle = Math.Sin(vZ.GetAngle(secBeam1.PhysicalCSMid.XAxis));
            if (dfAngle > 0.000001d)
            {
                dfH /= dfAngle;
            }

            vZ = secBeam2.PhysicalCSMid.XAxis;
            vZ.Project(pPlane2);
            dfAngle = Math.Sin(vZ.GetAngle(secBeam2.PhysicalCSMid.XAxis));
            if (dfAngle > 0.000001d)
            {
                dfH2 /= dfAngle;
            }

            // vTopUp is normalized before each scaling, so each point moves by half its own
            // height; the codirection test then uses the vector scaled for secondary 2.
            vTopUp.Normalize();
            vTopUp.Multiply(dfH / 2);
            secMidPoint1.Add(vTopUp);
            vTopUp.Normalize();
            vTopUp.Multiply(dfH2 / 2);
            secMidPoint2.Add(vTopUp);
            if (secMidPoint2.Subtract(secMidPoint1).IsCodirectionalWithTol(vTopUp, 0.1))
            {
                dTopOffset = secMidPoint1.DistanceTo(secMidPoint2);
            }
            else
            {
                dTopOffset = -1 * secMidPoint1.DistanceTo(secMidPoint2);
            }
        }

        /// <summary>
        /// Up direction for the top of a secondary: the Z axis of the coordinate system Utils
        /// builds for the secondary's top, projected onto the plane through the secondary's
        /// main-side end point whose normal is the secondary's Y axis there.
        /// </summary>
        private void getDirection4Top(AST.IBeam mainBeam, AST.IBeam secBeam, out AST.IVector3d vDownUp)
        {
            DSCGEOMCOMLib.CS3d mainBeamCS_Top;
            Utils.getCoordSystemForTopOfSecondary(mainBeam, secBeam, out mainBeamCS_Top);

            AST.IPoint3d ptIntersection;
            getIntersectionPoint(mainBeam, secBeam, out ptIntersection);

            vDownUp = (AST.IVector3d)mainBeamCS_Top.ZAxis;
            AST.IVector3d vSectionRef = secBeam.getCSAtPoint(ptIntersection).YAxis;

            AST.IPlane pPlane2 = (AST.IPlane)new DSCGEOMCOMLib.planeClass();
            pPlane2.CreateFromPointAndNormal(ptIntersection, vSectionRef);
            vDownUp.Project(pPlane2);
        }

        /// <summary>
        /// Returns the secondary's start or end point, whichever end is cut against the main
        /// member.
        /// </summary>
        private void getIntersectionPoint(AST.IBeam mainBeam, AST.IBeam secBeam, out AST.IPoint3d ptIntersection)
        {
            //Get the CS on the secondary beam (it is the same but not on the same location)
            AST.ICS3d pIntersectPlaneCS = default(AST.ICS3d);
            AST.eBeamEnd nMainBeamEnd = default(AST.eBeamEnd);

            secBeam.getCutOuterCS(true, mainBeam, -1, ref pIntersectPlaneCS, ref nMainBeamEnd, true);

            if (nMainBeamEnd == AST.eBeamEnd.kBeamEnd_Start)
                ptIntersection = secBeam.StartPoint;
            else
                ptIntersection = secBeam.EndPoint;
        }

        /// <summary>
        /// Passes the bolt, long-leg, weld, secondary stagger and cut-back parameters to
        /// Utils.useSituationParameter, one call per parameter name.
        /// </summary>
        private void setSituationPresizeValues()
        {
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");

            Utils.useSituationParameter(m_joint, "LongLegSideSide1");
            Utils.useSituationParameter(m_joint, "LongLegSideSide2");

            Utils.useSituationParameter(m_joint, "WeldAtMain");
            Utils.useSituationParameter(m_joint, "WeldAtSec1");
            Utils.useSituationParameter(m_joint, "WeldAtSec2");

            Utils.useSituationParameter(m_joint, "StaggerSec1");
            Utils.useSituationParameter(m_joint, "StaggerSec2");

            Utils.useSituationParameter(m_joint, "CutBackSide1");
            Utils.useSituationParameter(m_joint, "CutBackSide2");
        }

        /// <summary>
        /// Loads everything a run needs. Each configuration value is overridden by stored module
        /// data, which is created from the configuration value on first use, and then mapped to the
        /// standard, report formats, thread condition and design system. For each side, the stored
        /// AutomaticValues flag chooses between a single uniform-load case and element efforts from
        /// the joint's load cases. Projected and combined forces are then computed per matched
        /// case, followed by profile data, angle geometry, materials, hole tolerance, diameter and
        /// cut backs. Must precede every check and sizing call.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            //get the standard
            string strWeldElectrode;
            int nNAStandard, nTRType;
            // Configuration for index 1 supplies the electrode, standard, uniform load choice, TR
            // type and bolt check method.
            AstotorJoints.Instance.getConfigurationData(1, out strWeldElectrode, out nNAStandard, out m_nDefaultUniformLoad, out nTRType, out int nBoltType, out m_nBoltCheckMethod);
            nNAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);  //0 = VR; 1 = TR
            nTRType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nTRType);  //0 = TR plastic; 1 = TR elastic design
            strWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", strWeldElectrode);  //the electrode selected

            int nBoltAlignment = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);  //Bolt alignment: 0 - Treads excluded; 1 - Threads included
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nReportType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionReportType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));

            m_DisplayOptions = (AstDocReport.eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            if (nBoltAlignment == 0)
                m_BoltThreadCondition = eBoltThreadCondition.BTC_EXCLUDED;
            else
                m_BoltThreadCondition = eBoltThreadCondition.BTC_INCLUDED;

            if (nConclusionReportType == 0)
                m_ConclusionReportFormat = eTextReportFormat.JDRF_CONCLUSIONONLY;
            else
                m_ConclusionReportFormat = eTextReportFormat.JDRF_SHORTREPORT;

            // 0 selects LRFD; any other stored value selects ASD.
            if (nNAStandard == 0)
                m_NAStandard = NAStandard.NA_AISC360_10_LRFD;
            else
                m_NAStandard = NAStandard.NA_AISC360_05_ASD;

            if (nReportType == 0)
                m_DetailedReportFormat = eDetailedReportFormat.JDRF_RTF;
            else
                m_DetailedReportFormat = eDetailedReportFormat.JDRF_HTML;

            // The design system defaults to millimetres, and Utils.getDesignSystem may replace it
            // from the joint.
            m_DesignSystem = DesignSystem.kMmDesign;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            m_dfFEXX = Utils.getFEXXValue(strWeldElectrode);

            // Side 1 defaults to stored loads (1) unless the joint uses detailed torsors; the
            // stored AutomaticValues value wins once it exists.
            int nUseStoredLoads = 1;
            if (((AST.IStressModuleJoint)m_joint).UseDetailedTorsors)
                nUseStoredLoads = 0;

            nUseStoredLoads = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nUseStoredLoads); //element torsors

            double dLen1, dLen2, dLen3;
            // Uniform-load efforts for the main member and secondary 1; side 2's call below
            // overwrites the same three fields.
            Utils.getBeamUniformLoadEffort((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out dLen1, out dLen2, out dLen3);
            double[] dfPRet1;
            // Stored-load case: one case whose shear is VR when DefaultUniformLoad is 0, otherwise
            // TR plastic for UFLType 0 and TR elastic for any other type, with zero axial force.
            // Its case name entry stays null.
            if (1 == nUseStoredLoads)
            {
                //user loading case
                bShowLoadCaseName = false;

                //if the torsors are not computed at the module initialization it is a SimpleMax situation
                m_sCaseName1 = new string[1];
                m_dfV1 = new double[1];

                m_dfP1 = new double[1];
                m_dfV1_proj = new double[1];
                m_dfP1_proj = new double[1];

                if (m_nDefaultUniformLoad == 0)
                    m_dfV1[0] = m_dfVR;
                else if (nTRType == 0)
                    m_dfV1[0] = m_dfTRPlastic;
                else
                    m_dfV1[0] = m_dfTRElastic;

                m_dfP1[0] = 0;
            }
            else {

                bShowLoadCaseName = true;

                // Element efforts: Utils fills the axial forces, shears and case names for side 1.
                // The projection arrays are sized to the case count and filled below.
                Utils.computeTheEfforts(m_joint, (AST.IJointLoadingCases)((AST.IStressModuleJoint)m_joint).GetJointNSAModuleLoadingCases(this), ((AST.IStressModuleJoint)m_joint).UseDetailedTorsors, out dfPRet1, out m_dfP1, out m_dfV1, out m_sCaseName1, 1);

                m_dfP1_proj = new double[m_sCaseName1.Length];
                m_dfV1_proj = new double[m_sCaseName1.Length];


                //if the torsors are not computed at the module initialization it is a SimpleMax situation
                if (m_sCaseName1.Length == 1 && m_sCaseName1[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            // Side 2 repeats the same selection with its own flag, AutomaticValues2, so
            // bShowLoadCaseName ends up reflecting side 2.
            nUseStoredLoads = 1;
            if (((AST.IStressModuleJoint)m_joint).UseDetailedTorsors)
                nUseStoredLoads = 0;

            nUseStoredLoads = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues2", nUseStoredLoads); //element torsors

            Utils.getBeamUniformLoadEffort((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[2], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out dLen1, out dLen2, out dLen3);
            double[] dfPRet2;
            if (1 == nUseStoredLoads)
            {
                //user loading case
                bShowLoadCaseName = false;

                //if the torsors are not computed at the module initialization it is a SimpleMax situation
                m_sCaseName2 = new string[1];
                m_dfV2 = new double[1];

                m_dfP2 = new double[1];
                m_dfV2_proj = new double[1];
                m_dfP2_proj = new double[1];

                if (m_nDefaultUniformLoad == 0)
                    m_dfV2[0] = m_dfVR;
                else if (nTRType == 0)
                    m_dfV2[0] = m_dfTRPlastic;
                else
                    m_dfV2[0] = m_dfTRElastic;

                m_dfP2[0] = 0;
            }
            else {
                bShowLoadCaseName = true;

                Utils.computeTheEfforts(m_joint, (AST.IJointLoadingCases)((AST.IStressModuleJoint)m_joint).GetJointNSAModuleLoadingCases(this), ((AST.IStressModuleJoint)m_joint).UseDetailedTorsors, out dfPRet2, out m_dfP2, out m_dfV2, out m_sCaseName2, 2);

                m_dfP2_proj = new double[m_sCaseName2.Length];
                m_dfV2_proj = new double[m_sCaseName2.Length];

                //if the torsors are not computed at the module initialization it is a SimpleMax situation
                if (m_sCaseName2.Length == 1 && m_sCaseName2[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }


            // The combined arrays cover only matched case indices, so projections of a side's
            // extra cases beyond the shorter list stay 0. For each index, Utils projects both
            // sides' forces onto the main member and combines them.
            m_dfV_combined = new double[Math.Min(m_sCaseName1.Length, m_sCaseName2.Length)];
            m_dfP_combined = new double[Math.Min(m_sCaseName1.Length, m_sCaseName2.Length)];
            for (int do_while = 0; do_while < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); do_while++)
            {
                Utils.getCombinedForcesDataAtMain(
                    (AST.IBeam)m_joint.InputObjects[0],
                    (AST.IBeam)m_joint.InputObjects[1],
                    (AST.IBeam)m_joint.InputObjects[2],
                    m_dfP1[do_while],
                    m_dfV1[do_while],
                    m_dfP2[do_while],
                    m_dfV2[do_while],
                    out m_dfP1_proj[do_while],
                    out m_dfV1_proj[do_while],
                    out m_dfP2_proj[do_while],
                    out m_dfV2_proj[do_while],
                    out m_dfP_combined[do_while],
                    out m_dfV_combined[do_while]);
            }

            AST.IPoint3d ptIntersection;
            Utils.getIntersectionPoint(m_joint.InputObjects, out ptIntersection, null);
            // Index 0 is the main member, sampled at the joint intersection point. Indices 1 and 2
            // are the secondaries, each sampled at the last hit, sorted along the cut Z axis, of a
            // line through the cut origin with the main member's exact body, or at the cut origin
            // when nothing is hit.
            m_ProfilesData = new ProfileData[3];
            AST.ICS3d pIntersectPlaneCS = default(AST.ICS3d);
            AST.eBeamEnd nMainBeamEnd = default(AST.eBeamEnd);
            for (int nProfileLoop = 0; nProfileLoop < 3; nProfileLoop++)
            {
                if (nProfileLoop == 0)
                    m_ProfilesData[nProfileLoop] = new ProfileData((AST.IBeam)m_joint.InputObjects[nProfileLoop], ptIntersection);
                else
                {

                    ((AST.IBeam)m_joint.InputObjects[nProfileLoop]).getCutOuterCS(true, (AST.IBeam)m_joint.InputObjects[0], -1, ref pIntersectPlaneCS, ref nMainBeamEnd, true);

                    AST.ILine3d pLine = (AST.ILine3d)new DSCGEOMCOMLib.Line3dClass();
                    pLine.CreateFromVectorAndPoint(pIntersectPlaneCS.Origin, pIntersectPlaneCS.ZAxis);
                    AST.IPoint3dArray pIntersectPoints = (((AST.IBeam)m_joint.InputObjects[0]).getAstModeler(AST.eBodyContext.kExactGeometry).intersectWithLine(pLine));
                    Utils.SortPoints(ref pIntersectPoints, pIntersectPlaneCS.ZAxis);
                    AST.IPoint3d ptAux = (AST.IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    ptAux.setFrom(pIntersectPlaneCS.Origin);
                    if (pIntersectPoints.Count != 0) 
                        ptAux.setFrom(pIntersectPoints[pIntersectPoints.Count - 1]);

                    m_ProfilesData[nProfileLoop] = new ProfileData((AST.IBeam)m_joint.InputObjects[nProfileLoop], ptAux);
                }
            }

            // Angle data must be read before any angle length or pattern computation.
            getAngleData(1);
            getAngleData(2);

            // Both sides start with the default plate material. In checking mode the loop then
            // looks for created cleats named Angle_Cleat#1 or #2 for side 1 and #3 or #4 for side
            // 2, stopping once both are found.
            m_AngleMaterial1 = new Material(ASDefaultsProvider.Instance.GetDefaultString(200, "Material"));
            m_AngleMaterial2 = new Material(ASDefaultsProvider.Instance.GetDefaultString(200, "Material"));

            if (bUsedForChecking)
            {
                bool bMaterial1Set = false;
                bool bMaterial2Set = false;
                for (int nObjLoop = 0; nObjLoop < ((AST.IStressModuleJoint)m_joint).CreatedObjects.Count; nObjLoop++)
                {

                    string sObjName = ((AST.IStressModuleJoint)m_joint).CreatedObjects[nObjLoop].RoleObject.Name.ToString();
                    if (sObjName == "Angle_Cleat#1" || sObjName == "Angle_Cleat#2")
                    {
                        m_AngleMaterial1 = new Material(((AST.IEqualPartObject)((AST.IStressModuleJoint)m_joint).CreatedObjects[nObjLoop]).Material.ToString());
                        bMaterial1Set = true;
                    }
                    if (sObjName == "Angle_Cleat#3" || sObjName == "Angle_Cleat#4")
                    {
                        m_AngleMaterial2 = new Material(((AST.IEqualPartObject)((AST.IStressModuleJoint)m_joint).CreatedObjects[nObjLoop]).Material.ToString());
                        bMaterial2Set = true;
                    }

                    if (bMaterial1Set && bMaterial2Set)
                        break;
                }

            }

            // Hole tolerance and bolt diameter come from defaults and joint parameters, and the
            // pattern builders read them.
            m_dfHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));

            // The cut back falls back to 10 or 12.7 depending on the joint units.
            m_dfCutBack1 = (double)Utils.getJointParameter(m_joint, "CutBackSide1", Utils.getUnitDependentValue(m_joint, 10.0, 12.7));
            m_dfCutBack2 = (double)Utils.getJointParameter(m_joint, "CutBackSide2", Utils.getUnitDependentValue(m_joint, 10.0, 12.7));
        }

        /// <summary>
        /// Writes one gauge table row to the joint: the same angle type, size and long-leg side on
        /// both sides, the weld layout, back marks, bolt counts and spacings. Weld condition 0
        /// bolts everything, 1 welds to the main member only, 2 welds to the secondaries only, and
        /// any other value welds both.
        /// </summary>
        private void setGaugeValues(int nGaugeType, bool bColumnBeamSitation)
        {
            double pGaugeValues1, pGaugeValues2, pGaugeValues4, pGaugeValues5;
            string sAngleType, sAngleSize;
            int nLongLegSide, nWeldCondition, nGaugeOption, nNrHorizBolts, nHorizNoBoltsSec1;
            AstotorJoints.Instance.GetGaugeValues4ClipAngles(nGaugeType, out sAngleType, out sAngleSize, out nLongLegSide, out nWeldCondition, out nGaugeOption,
                                                             out pGaugeValues1, out pGaugeValues2, out nNrHorizBolts, out nHorizNoBoltsSec1, out pGaugeValues4, out pGaugeValues5);


            Joint.SetJointParam(sAngleType, "AngleTypeSide1");
            Joint.SetJointParam(sAngleSize, "AngleSizeSide1");
            Joint.SetJointParam(sAngleType, "AngleTypeSide2");
            Joint.SetJointParam(sAngleSize, "AngleSizeSide2");


            Joint.SetJointParam(nLongLegSide, "LongLegSideSide1");
            Joint.SetJointParam(nLongLegSide, "LongLegSideSide2");

            if (nWeldCondition == 0 || nWeldCondition == 2)
                Joint.SetJointParam(0, "WeldAtMain");
            else
                Joint.SetJointParam(1, "WeldAtMain");

            if (nWeldCondition == 0 || nWeldCondition == 1)
            {
                Joint.SetJointParam(0, "WeldAtSec1");
                Joint.SetJointParam(0, "WeldAtSec2");
            }
            else
            {
                Joint.SetJointParam(1, "WeldAtSec1");
                Joint.SetJointParam(1, "WeldAtSec2");
            }

            bool bMainBeamIsRotated;
            Utils.isMainBeamRotated((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], out bMainBeamIsRotated, true);

            // For an unrotated column with gauge option 1, the column's largest gauge line
            // distance replaces the table back mark when positive. The horizontal bolt count is
            // capped at the number of gauge lines, or 1 when there are none; 3 table bolts and 2
            // lines give 2.
            if (nGaugeOption == 1 && bColumnBeamSitation && !bMainBeamIsRotated)
            {
                double maxDist;
                Utils.GetGaugeLinesDist((AST.IBeam)m_joint.InputObjects[0], out maxDist, false); //get max gage line dist

                if (maxDist > 0 && !Utils.Equals(maxDist, 0))
                    pGaugeValues1 = maxDist;

                int nNumberOfLines = Utils.getNumberOfGaugeLines((AST.IBeam)m_joint.InputObjects[0]);
                if (nNrHorizBolts > nNumberOfLines)
                {
                    if (nNumberOfLines > 0)
                        nNrHorizBolts = nNumberOfLines;
                    else
                        nNrHorizBolts = 1;
                }
            }

            // HorizSetOutMain 1 makes getBoltPatternOnMainBeam halve the back mark less the web.
            // The secondary set-outs are 0, so no cut back is added there.
            Joint.SetJointParam(pGaugeValues1, "MainHorizBackMark");
            Joint.SetJointParam(1, "HorizSetOutMain");

            Joint.SetJointParam(pGaugeValues2, "HorizBackMarkSec1");
            Joint.SetJointParam(0, "HorizSetOutSec1");

            Joint.SetJointParam(pGaugeValues2, "HorizBackMarkSec2");
            Joint.SetJointParam(0, "HorizSetOutSec2");

            Joint.SetJointParam(nNrHorizBolts, "NoBoltsMainHoriz");

            Joint.SetJointParam(nHorizNoBoltsSec1, "HorizNoBoltsSec1");
            Joint.SetJointParam(nHorizNoBoltsSec1, "HorizNoBoltsSec2");

            Joint.SetJointParam(pGaugeValues4, "MainHorizSpacing");
            Joint.SetJointParam(pGaugeValues5, "HorizSpacingSec1");
            Joint.SetJointParam(pGaugeValues5, "HorizSpacingSec2");
        }

        /// <summary>
        /// Tests the gauge row just written. It fails when the remaining leg beyond the main bolt
        /// columns is below 1.75 times the diameter on both sides, with that minimum rounded up to
        /// 5 in millimetre design or to 3.175 otherwise. For a column it also fails when the
        /// connected width is smaller than twice the side-1 leg on the main member plus secondary
        /// 1's web.
        /// </summary>
        private bool verifySituation4Presize(bool bMainBeamIsColumn)
        {
            bool bRetVal = true;

            getAngleData(1);
            getAngleData(2);
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            double dfTWSec1 = m_ProfilesData[1].tw;
            double dfTWSec2 = m_ProfilesData[2].tw;

            double throw1, throw2, dfEh, dfEh2;

            double dfMainHorizSpacing = (double)Utils.getJointParameter(m_joint, "MainHorizSpacing", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            dfEh = (double)Utils.getJointParameter(m_joint, "MainHorizBackMark", Utils.getUnitDependentValue(m_joint, 100.0, 101.6));
            dfEh2 = (double)Utils.getJointParameter(m_joint, "MainHorizBackMark", Utils.getUnitDependentValue(m_joint, 100.0, 101.6));
            // As in getBoltPatternOnMainBeam, set-out 1 halves the back mark minus each
            // secondary's web.
            if (1 == (int)Utils.getJointParameter(m_joint, "HorizSetOutMain", 1))
            {
                dfEh = (dfEh - dfTWSec1) * 0.5;
                dfEh2 = (dfEh2 - dfTWSec2) * 0.5;
            }

            int nHorizGroups1 = (int)Utils.getJointParameter(m_joint, "NoBoltsMainHoriz", 1);

            throw1 = m_dfLegLengthOnMain1 - dfEh - dfMainHorizSpacing * (nHorizGroups1 - 1);
            throw2 = m_dfLegLengthOnMain2 - dfEh2 - dfMainHorizSpacing * (nHorizGroups1 - 1);

            // Example: a diameter of 20 gives 35, and 22 gives 38.5, rounded up to 40.
            double dfMinUGK;
            if (m_DesignSystem == DesignSystem.kMmDesign)
                dfMinUGK = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 5.0);
            else
                dfMinUGK = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 3.175);

            // The row is rejected only when both remaining legs fall short; one adequate side is
            // enough to keep it.
            if (dfMinUGK > throw1 && !Utils.Equals(throw1, dfMinUGK) && dfMinUGK > throw2 && !Utils.Equals(throw2, dfMinUGK))
                bRetVal = false;

            //if we are dealing with a column sitation then the small HL should be greater then the smallest column profile
            if (bMainBeamIsColumn)
            {
                double dfColumnFlangeWidth;

                bool bRotatedProfile;
                Utils.isMainBeamRotated((AST.IBeam)m_joint.InputObjects[0], (AST.IBeam)m_joint.InputObjects[1], out bRotatedProfile, true);

                // The usable width is the depth between the flanges when rotated and the flange
                // width otherwise; for example, W 250 against 2 × 102 + 10 = 214 passes.
                if (bRotatedProfile)
                    dfColumnFlangeWidth = m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf;
                else
                    dfColumnFlangeWidth = m_ProfilesData[0].W;

                if (dfColumnFlangeWidth < 2 * m_dfLegLengthOnMain1 + dfTWSec1 && !Utils.Equals(dfColumnFlangeWidth, 2 * m_dfLegLengthOnMain1 + dfTWSec1))
                    bRetVal = false;
            }

            return bRetVal;
        }

        #region members

        /// <summary>
        /// Joint set by the host through Joint.
        /// </summary>
        private AST.StressModuleJoint m_joint;
        private JointDesignUtils.UnitFormattableString m_UnitFormattableString; //used to format numbers

        /// <summary>
        /// The standard, design system and bolt thread condition are refreshed by setDefaultValues.
        /// </summary>
        private JointDesignUtils.NAStandard m_NAStandard;
        private JointDesignUtils.DesignSystem m_DesignSystem;

        private JointDesignUtils.eBoltThreadCondition m_BoltThreadCondition;

        /// <summary>
        /// Report options taken from stored module data.
        /// </summary>
        private eDetailedReportFormat m_DetailedReportFormat;
        private AstDocReport.eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Passed as UseElasticMethod to the secondary bolt checks.
        /// </summary>
        private int m_nBoltCheckMethod;

        private eTextReportFormat m_ConclusionReportFormat;

        //UserSettingsTab
        private NAStandardDlg m_pSettingsPage;
        //End UserSettingsTab

        //TorsorsTab
        private TorsorsDlg m_pTorsorsPage1;
        /// <summary>
        /// Dialogs owned by this module until FreeUserPages or FreeUserTorsorsPage dispose of them.
        /// </summary>
        private TorsorsDlg m_pTorsorsPage2;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;
        private int m_nRecalculateSimpleMaxTorsor;
        //EndTorsorsTab

        private double m_dfTRPlastic;
        /// <summary>
        /// Uniform-load efforts, together with m_dfTRPlastic; after setDefaultValues they hold the
        /// side-2 values.
        /// </summary>
        private double m_dfTRElastic;
        private double m_dfVR;

        /// <summary>
        /// Case names per side; in stored-load mode each holds a single null entry.
        /// </summary>
        private string[] m_sCaseName1;
        private string[] m_sCaseName2;

        /// <summary>
        /// Unprojected axial force and shear per side and case.
        /// </summary>
        private double[] m_dfV1;
        private double[] m_dfP1;
        private double[] m_dfV2;
        private double[] m_dfP2;
        /// <summary>
        /// Forces projected by Utils.getCombinedForcesDataAtMain, used by the angle, beam, cope and
        /// axial checks.
        /// </summary>
        private double[] m_dfV1_proj;
        private double[] m_dfP1_proj;
        private double[] m_dfV2_proj;
        private double[] m_dfP2_proj;
        /// <summary>
        /// Combined main-member forces, with length equal to the shorter case list.
        /// </summary>
        private double[] m_dfV_combined;
        private double[] m_dfP_combined;
        private double m_dfFEXX;
        private int m_nDefaultUniformLoad;

        /// <summary>
        /// Current bolt diameter; the pattern builders read it and presize changes it.
        /// </summary>
        private double m_dfBoltDiameter;
        /// <summary>
        /// Angle material per side.
        /// </summary>
        private Material m_AngleMaterial1;
        private Material m_AngleMaterial2;

        private double m_dfHoleTolerance;

        /// <summary>
        /// Angle thickness and leg lengths per side, from getAngleData.
        /// </summary>
        private double m_dfAngleThickness1;
        private double m_dfLegLengthOnMain1;
        private double m_dfLegLengthOnSec1;

        private double m_dfAngleThickness2;
        private double m_dfLegLengthOnMain2;
        private double m_dfLegLengthOnSec2;

        /// <summary>
        /// Web height left after copes, from computeCopeData or computeCopeData4Presize.
        /// </summary>
        private double m_dfSecBeamMinHeight1;

        private double m_dfTopCopeLength1;
        private double m_dfTopCopeDepth1;

        private double m_dfBottomCopeLength1;
        private double m_dfBottomCopeDepth1;

        /// <summary>
        /// Angle length from computeAngleLength.
        /// </summary>
        private double m_dfAngleLength1;

        private double m_dfSecBeamMinHeight2;

        private double m_dfTopCopeLength2;
        private double m_dfTopCopeDepth2;

        private double m_dfBottomCopeLength2;
        private double m_dfBottomCopeDepth2;

        private double m_dfAngleLength2;

        private double m_dfCutBack1;
        private double m_dfCutBack2;

        private List<WeldInfo> m_WeldsThickness;
        /// <summary>
        /// Profile data: index 0 is the main member, 1 and 2 the secondaries; null until
        /// setDefaultValues runs.
        /// </summary>
        private ProfileData[] m_ProfilesData;

        #endregion
    }
}
