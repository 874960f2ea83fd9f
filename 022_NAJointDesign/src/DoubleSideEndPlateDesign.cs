/*
 * Designs and checks a joint where two secondary beams (input objects 1 and 2) meet one main beam
 * (object 0) from opposite sides, each through its own end plate, under LRFD or ASD, and writes a
 * text conclusion plus an RTF or HTML detailed report. CheckJoint and PresizeJoint both begin with
 * setDefaultValues, which fills shared fields with settings, per-case forces, profile data, plate
 * sizes and materials that every check reads. Each paired load case gets one shared bolt check,
 * then per-side profile, plate, coped-web and weld checks, plus a tension check when checking.
 * Presize also enlarges bolts, plates and welds, saves them as joint parameters, and reruns while
 * a plate thickness changed.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AstSTEELAUTOMATIONLib;
using JointDesignUtils;
using eAstCrtlObjType = AstSTEELAUTOMATIONLib.eFeatureType;
using Line3d = DSCGEOMCOMLib.Line3d;
using Line3dClass = DSCGEOMCOMLib.Line3dClass;
using Point3d = DSCGEOMCOMLib.Point3d;
using Point3dClass = DSCGEOMCOMLib.Point3dClass;
using Point3dArrayClass = DSCGEOMCOMLib.Point3dArrayClass;
using Vector3d = DSCGEOMCOMLib.Vector3d;
using Vector3dClass = DSCGEOMCOMLib.Vector3dClass;
using plane = DSCGEOMCOMLib.plane;
using planeClass = DSCGEOMCOMLib.planeClass;

namespace NAJointDesign
{
    /// <summary>
    /// Exposed to COM under a fixed GUID so the host can create the module through its node-stress
    /// interfaces; the GUID is the identity COM clients use to find this class.
    /// </summary>
    [ComVisible(true)]
    [Guid("8B499B91-C491-495A-9564-4DBED15CF48E")]
    public class DoubleSideEndPlateDesign : INodeStressAppModule, INodeStressAppAutoConnection
    {
        /// <summary>
        /// The host joint whose InputObjects, parameters and module data every method reads;
        /// CheckJoint and PresizeJoint return NOT_AVAILABLE unless it holds exactly three input
        /// objects.
        /// </summary>
        private StressModuleJoint m_joint;
        /// <summary>
        /// Replaced each time GenerateReportDescription runs and read through GenericString, so any
        /// report helper that receives GenericString must be called after a report description has
        /// been generated.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString;
        /// <summary>
        /// Settings dialog created by GetUserSettingsPages; kept only so FreeUserPages can dispose
        /// it.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        /// <summary>
        /// Torsor dialog for secondary beam 1, created in GetUserPages and disposed in
        /// FreeUserPages.
        /// </summary>
        private TorsorsDlg m_pTorsorsPage1;
        /// <summary>
        /// Torsor dialog for secondary beam 2, created in GetUserPages and disposed in
        /// FreeUserPages.
        /// </summary>
        private TorsorsDlg m_pTorsorsPage2;
        /// <summary>
        /// Created by GetUserTorsorsPage and disposed separately by FreeUserTorsorsPage, not by
        /// FreeUserPages.
        /// </summary>
        private SimpleTorsorsDlg m_SimpleTorsorsPage; // page for data window in fasteners browser
        /// <summary>
        /// Set in setDefaultValues from the stored DefaultNAStandard value (0 gives LRFD, anything
        /// else ASD); it selects the report subtitle and the phi or omega factor in the weld
        /// presize formula.
        /// </summary>
        private NAStandard m_NAStandard;
        /// <summary>
        /// Reset to Metric in setDefaultValues and then overwritten with the joint's own design
        /// system; it decides whether presize steps are 1 or 1.5875 and which rounding step the
        /// minimum edge distance uses.
        /// </summary>
        private DesignSystem m_DesignSystem;
        private eBoltThreadCondition m_BoltThreadCondition;
        /// <summary>
        /// Only stored and returned through RecalculateSimpleMaxTorsor; nothing else in this class
        /// reads it.
        /// </summary>
        private int m_nRecalculateSimpleMaxTorsor;
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private AstDocReport.eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Uniform-load results of Utils.getBeamUniformLoadEffort; setDefaultValues fills them for
        /// beam 1, uses them, then overwrites them for beam 2, so after it returns they describe
        /// beam 2.
        /// </summary>
        private double m_dfMPlastic = 0.0, m_dfMElastic = 0.0, m_dfTRPlastic = 50.0, m_dfTRElastic = 50.0, m_dfVR;
        /// <summary>
        /// Filled from the configuration data and then forced to 0 in setDefaultValues.
        /// </summary>
        private int m_nBoltCheckMethod;
        /// <summary>
        /// Load case names for secondary beam 1; their length sizes the side-1 force arrays, and
        /// case i of side 1 is paired with case i of side 2.
        /// </summary>
        private string[] m_sCaseName1 = new string[1];
        private string[] m_sCaseName2 = new string[1];
        /// <summary>
        /// Axial (P) and shear (V) per load case on secondary beam 1, taken unprojected by the weld
        /// checks to form the resultant design force.
        /// </summary>
        private double[] m_dfV1 = new double[1], m_dfP1 = new double[1];
        private double[] m_dfV2 = new double[1], m_dfP2 = new double[1];
        /// <summary>
        /// Projected forces written per paired case by Utils.getCombinedForcesDataAtMain; plate,
        /// coped-web and tension checks read these.
        /// </summary>
        private double[] m_dfV1_proj = new double[1], m_dfP1_proj = new double[1];
        private double[] m_dfV2_proj = new double[1], m_dfP2_proj = new double[1];
        /// <summary>
        /// Combined forces from both sides, one entry per paired case; only the shared bolt checks
        /// read them.
        /// </summary>
        private double[] m_dfV_combined = new double[1], m_dfP_combined = new double[1];
        /// <summary>
        /// Weld metal strength from Utils.getFEXXValue for the stored electrode; it enters every
        /// weld check and the presize starting weld size.
        /// </summary>
        private double m_dfFEXX;
        /// <summary>
        /// Default plate material from the defaults provider, replaced during checking by the
        /// material of the created end plates.
        /// </summary>
        private Material m_PlateMaterial1, m_PlateMaterial2;
        private int m_nDefaultUniformLoad = 0;
        /// <summary>
        /// Plate sizes are recomputed from parameters in setDefaultValues; thicknesses and bolt
        /// diameter are read from joint parameters and may be raised during presize.
        /// </summary>
        private double m_dfPlateHeight1, m_dfPlateWidth1, m_dfPlateHeight2, m_dfPlateWidth2, m_dfHoleTolerance, m_dfPlateThickness1, m_dfPlateThickness2, m_dfBoltDiameter;
        /// <summary>
        /// Set by presizePlate4Beam_BeamSituation when it changed a plate thickness; PresizeJoint
        /// repeats its whole pass while this is true.
        /// </summary>
        private bool m_bRedoAllChecking;
        /// <summary>
        /// Weld lengths per side, filled by getWeldLengths4Presize from profile, plate height and
        /// cope fields, so cope data must be computed first.
        /// </summary>
        private double m_dfWeldLengthOnFlange1, m_dfWeldLengthOnWeb1, m_dfWeldLengthOnFlange2, m_dfWeldLengthOnWeb2;
        /// <summary>
        /// Cope sizes for side 1, from computeCopeData (geometry) or computeCopeData4Presize
        /// (parameters); checkCopedBeamWebStrength may zero them.
        /// </summary>
        private double m_dfTopCopeDepth1, m_dfTopCopeLength1, m_dfBottomCopeDepth1, m_dfBottomCopeLength1;
        private double m_dfTopCopeDepth2, m_dfTopCopeLength2, m_dfBottomCopeDepth2, m_dfBottomCopeLength2;
        /// <summary>
        /// Clearance read from PlateClearance parameters and the height left between cut extents
        /// (or profile height minus copes during presize).
        /// </summary>
        private double m_dfPlateClearance1, dSecBeamMinHeight1;
        private double m_dfPlateClearance2, dSecBeamMinHeight2;
        /// <summary>
        /// Weld sizes listed at the end of the report; cleared at the start of setDefaultValues and
        /// given a flange and a web entry per side for load case 0 only, so four entries per pass.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness = new List<WeldInfo>();

        /// <summary>
        /// Profile data indexed like InputObjects: 0 main beam, 1 and 2 secondary beams; rebuilt in
        /// setDefaultValues before any check reads it.
        /// </summary>
        private ProfileData[] m_ProfilesData;

        /// <summary>
        /// Starting values only; setDefaultValues overwrites the standard, formats, plate sizes and
        /// bolt diameter before any check runs.
        /// </summary>
        public DoubleSideEndPlateDesign()
        {
            //Constructor of the class.
            m_DesignSystem = DesignSystem.Metric;
            m_NAStandard = NAStandard.LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.RTF;
            m_ConclusionReportFormat = eTextReportFormat.Long;
            m_DisplayOptions = AstDocReport.eDisplayOptions.SubstitutionViewFormulaAfterEvaluation;
            m_nRecalculateSimpleMaxTorsor = 0;
            m_dfBoltDiameter = 16.0;
            m_dfPlateWidth1 = 200.0;
            m_dfPlateWidth2 = 200.0;
            m_dfPlateHeight1 = 300.0;
            m_dfPlateHeight2 = 300.0;
        }

        /// <summary>
        /// Nothing is released here; dialogs are freed through FreeUserPages and
        /// FreeUserTorsorsPage.
        /// </summary>
        ~DoubleSideEndPlateDesign()
        {
            //Destructor of the class.
        }

        // Property that initialize/return the managed joint
        public StressModuleJoint Joint
        {
            set
            {
                m_joint = value;
            }
            get
            {
                return m_joint;
            }
        }

        /// <summary>
        /// Fixed display name reported to the host.
        /// </summary>
        public string ModuleName
        {
            get
            {
                return "NA Design";
            }
        }

        // Property that returns or sets the current joint design standard
        public string Standard
        {
            // Always returns the same text; the setter ignores assignments, so the actual standard
            // comes from module data in setDefaultValues.
            get
            {
                return "Standard";
            }
            set
            {
            }
        }

        // Function that tells whether the design engine is available
        public bool DesignEngineAvailable()
        {
            // Always reports the engine as available.
            return true;
        }

        // Function that exports the joint
        public eJointStatus ExportJoint()
        {
            // Export is not offered, matching GetProcessingModes which reports export as
            // unavailable.
            return eJointStatus.NOT_AVAILABLE;
        }

        //Function that initializes the data
        public void InitializeDesignModuleData()
        {
            // Without a joint there is nothing to initialize; otherwise the shared utility fills
            // the joint's module data for this module.
            if (m_joint == null)
                return;

            // initialize the joint with the necessary data
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        //Function that frees user parameters pages (rule pages, temp dialogs etc)
        public void FreeUserPages()
        {
            // Release dialogs that are of representative pages
            if (m_pSettingsPage != null)
            {
                // Dispose and then null, so a repeated call skips the page and GetUserPages can
                // create a fresh one.
                m_pSettingsPage.Dispose();
                m_pSettingsPage = null;
            }

            // Same dispose-and-clear pattern for the side-1 torsor page.
            if (m_pTorsorsPage1 != null)
            {
                m_pTorsorsPage1.Dispose();
                m_pTorsorsPage1 = null;
            }

            // Same dispose-and-clear pattern for the side-2 torsor page.
            if (m_pTorsorsPage2 != null)
            {
                m_pTorsorsPage2.Dispose();
                m_pTorsorsPage2 = null;
            }
        }

        //Function that frees user torsors page (rule page, temp dialog etc)
        public void FreeUserTorsorsPage()
        {
            // Release dialog that is of representative page
            if (m_SimpleTorsorsPage != null)
            {
                // Releases only the simple torsor page; the other pages have their own release
                // path.
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }

        //Function that gets the friendly name of the design feature
        public bool GetFeatureName(ref string FeatureName)
        {
            // Fixed feature name; the method always reports success.
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        //Function that releases resources when a feature is not valid anymore
        public void InvalidFeature(int reserved)
        {
        }

        //Function that gets the export name
        public string GetExportName()
        {
            // Empty export name, since export is not offered.
            string presstring = "";
            return presstring;
        }

        //Function that gets the import name
        public string GetImportName()
        {
            // Empty import name, since import is not offered.
            string presstring = "";
            return presstring;
        }

        // Function that gets the last name of the documentation file
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            // The quick report is the conclusion text file that CheckJoint and PresizeJoint write
            // with the .txt extension.
            if (bQuickReportFilename)
                return m_joint.GetModuleOutputFileName(this) + ".txt";

            // Reads ReportFormat, storing the default on first use; 0 selects RTF and any other
            // value HTML. The field is updated too, so a later check writes the file whose name
            // this returned, e.g. stored value 1 gives the .html name.
            int nReportFormat = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat")));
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

        // Function that gets the available processing modes, useful for UI
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            // Check and presize are offered; import and export never are.
            bCheckAvailable = bPresizeAvailable = true;
            bImportAvailable = bExportAvailable = false;

            try
            {
                // AutomaticValues 0 means forces come from the joint's load cases, so only then
                // are load cases reported as usable.
                bUseLoadCasesAvailable = Convert.ToInt32(Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues")) == 0;
            }
            catch (Exception)
            {
                // When the value cannot be read it is stored as 1 (automatic) and load cases are
                // still reported as usable.
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1 /*AUTOMATIC*/, "AutomaticValues");
            }
        }

        //Function that obtains the pages (RulePages) defining the input parameters for the design
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            // One torsor page per secondary beam; the second argument of setJoint selects beam 1
            // or 2.
            m_pTorsorsPage1 = new TorsorsDlg(false);
            m_pTorsorsPage1.setJoint(this, 1);

            RulePage pPage1 = m_joint.CreateRulePage();
            pPage1.title = 88160; // page for torsors is loaded from the resource file resource
            // The host takes the page as a window handle, here the dialog handle converted to int.
            pPage1.hWnd = m_pTorsorsPage1.Handle.ToInt32();

            pagesRet.Add(pPage1);

            m_pTorsorsPage2 = new TorsorsDlg(false);
            m_pTorsorsPage2.setJoint(this, 2);

            RulePage pPage2 = m_joint.CreateRulePage();
            pPage2.title = 88161; // page for torsors is loaded from the resource file resource
            pPage2.hWnd = m_pTorsorsPage2.Handle.ToInt32();

            pagesRet.Add(pPage2);
        }

        //Function that obtains the pages (RulePages) defining the settings for the design
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            // Sheet and page share the same resource title id.
            pPropSheetData.SheetPrompt = 88140; // sheet title is loaded from the resource file

            // The dialog is kept in a field so FreeUserPages can dispose it.
            m_pSettingsPage = new NAStandardDlg(false);
            m_pSettingsPage.setJoint(this);

            RulePage pPage = m_joint.CreateRulePage();
            pPage.title = 88140; // page title is loaded from the resource file
            pPage.hWnd = m_pSettingsPage.Handle.ToInt32();

            pagesSettingsRet.Add(pPage);
        }

        //Function that obtains the page (RulePage) defining the input torsors for the design
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            // Only the handle is passed to the host; the dialog stays alive in the field until
            // FreeUserTorsorsPage.
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();
        }

        // Function that imports the joint
        public eJointStatus ImportJoint()
        {
            // Import is not offered, matching GetProcessingModes.
            return eJointStatus.NOT_AVAILABLE;
        }

        // creates a class containing the text description of the connection elements, etc, and writes it to the report stream
        private JointDesignReport GenerateReportDescription()
        {
            // Builds the report header (title, LRFD or ASD subtitle, description) and, as a side
            // effect, a new unit string formatter that GenericString returns afterwards.
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));

            Report.Name = Prompts.Instance["DoubleSideEndPlate_ReportTitle"];

            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["DoubleSideEndPlate_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        // Function that launches the check of a joint
        public eJointStatus CheckJoint()
        {
            // Starts as NOT_AVAILABLE so an invalid input count returns before any report is
            // built.
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;

            if (m_joint.InputObjects.Count != 3)
                return eJointStatus.NOT_AVAILABLE;

            // From here the status is only lowered: any check returning ERRORED sets ERRORED,
            // while NOT_AVAILABLE from a check leaves it PASSED.
            JStatus = eJointStatus.PASSED;

            // Checking mode (true) also reads plate materials from the created end plates.
            setDefaultValues(true, out _);

            // Local arrays passed to addLoadingCases, separate from the projected-force fields
            // that setDefaultValues filled.
            double[] dfP1_proj = new double[m_sCaseName1.Length];
            double[] dfP2_proj = new double[m_sCaseName2.Length];
            // Must precede any use of GenericString, since it creates the formatter that property
            // returns.
            var Report = GenerateReportDescription();

            // Labels the three input objects in index order: main beam, secondary beam 1,
            // secondary beam 2.
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string> { Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(130001 /*Beam*/), Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(96842 /*Secondary beam*/) + " 1", Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(96842 /*Secondary beam*/) + " 2" });
            UtilsBase.addForcesAtEdges();

            // Each side's cases are listed and validated in turn; a failed validation returns
            // NOT_AVAILABLE before any report file is written.
            UtilsBase.addLoadingCases(Report, GenericString, dfP1_proj, m_dfP1, m_dfV1, m_sCaseName1);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName1))
                return eJointStatus.NOT_AVAILABLE;

            UtilsBase.addLoadingCases(Report, GenericString, dfP2_proj, m_dfP2, m_dfV2, m_sCaseName2);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName2))
                return eJointStatus.NOT_AVAILABLE;

            UtilsBase.addJointDescription(Report, this, GenericString);

            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NADoubleSideEndPlate_NSAModule");

            // Side 2's pattern includes plate 2 offsets from computePlate2OffsetAccordingToPlate1;
            // side 1's offsets are zero.
            RectangularBoltPattern BoltPattern1, BoltPattern2;
            getBoltPattern(out BoltPattern1, false, 1);
            getBoltPattern(out BoltPattern2, false, 2);

            // Only paired cases are checked: with 3 cases on side 1 and 2 on side 2, cases 0 and 1
            // run and the third side-1 case is not checked.
            for (int i = 0; i < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); i++)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], new object[] { m_sCaseName1[i] + " + " + m_sCaseName2[i] }));

                // One bolt check covers both plates and the main beam face together, using the
                // side-1 pattern and the combined forces.
                if (checkBolts4Beam_BeamSituation(Report, BoltPattern1, i) == eJointStatus.ERRORED)
                    JStatus = eJointStatus.ERRORED;

                // LEFT SIDE
                for (int nSide = 1; nSide < 3; nSide++)
                {
                    // Side 2 is written under the LEFT title and side 1 under the RIGHT title.
                    if (2 == nSide)
                        Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                    else
                        Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);


                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    checkSecondaryBeamProfile(Report, nSide, false);

                    {
                        // Cope sizes are measured from the modeled geometry; if that throws, they
                        // are derived from the cope parameters instead.
                        try
                        {
                            computeCopeData(nSide);
                        }
                        catch (Exception)
                        {
                            computeCopeData4Presize(nSide);
                        }
                    }

                    // Weld lengths read the cope fields just set, so this call has to follow the
                    // cope computation.
                    getWeldLengths4Presize(nSide);

                    // Each side checks its plate with its own bolt pattern and projected shear.
                    if (nSide == 1)
                    {
                        if (checkPlate4Beam_BeamSituation(Report, BoltPattern1, nSide, i) == eJointStatus.ERRORED)
                            JStatus = eJointStatus.ERRORED;
                    }
                    else
                    {
                        if (checkPlate4Beam_BeamSituation(Report, BoltPattern2, nSide, i) == eJointStatus.ERRORED)
                            JStatus = eJointStatus.ERRORED;
                    }

                    // Returns NOT_AVAILABLE when the side has no cope, which leaves the status
                    // unchanged.
                    if (checkCopedBeamWebStrength(Report, nSide, i) == eJointStatus.ERRORED)
                        JStatus = eJointStatus.ERRORED;

                    if (checkWeld4Beam_BeamSituation(Report, nSide, i) == eJointStatus.ERRORED)
                        JStatus = eJointStatus.ERRORED;

                    // The tension and prying check runs only for a clearly positive projected
                    // axial force; zero, near zero and compression skip it.
                    if (nSide == 1)
                    {
                        if (m_dfP1_proj[i] > 0 && !Utils.Equals(m_dfP1_proj[i], 0.0))
                        {
                            if (checkAxialLoad(Report, BoltPattern1, true, nSide, i) == eJointStatus.ERRORED)
                                JStatus = eJointStatus.ERRORED;
                        }
                    }
                    else
                    {
                        if (m_dfP2_proj[i] > 0 && !Utils.Equals(m_dfP2_proj[i], 0.0))
                        {
                            if (checkAxialLoad(Report, BoltPattern2, true, nSide, i) == eJointStatus.ERRORED)
                                JStatus = eJointStatus.ERRORED;
                        }
                    }
                }
            }

            // Capacity data and weld sizes gathered during the checks are written before the
            // conclusion, which is based on the final status.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);

            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, JStatus);

            Report.SetDisplayFormula(m_DisplayOptions);
            // The conclusion file always has the .txt name; the detailed file uses .rtf or .html
            // to match the format GetLastReportFilename reports.
            if (m_ConclusionReportFormat == eTextReportFormat.Long)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            return JStatus;
        }

        // Function that launches the pre-size of a joint
        public eJointStatus PresizeJoint()
        {
            // Stays NOT_AVAILABLE if there are no load cases or the input count is not three.
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;

            if (m_joint.InputObjects.Count != 3)
                return eJointStatus.NOT_AVAILABLE;

            // Presize mode (false) keeps the default plate material instead of reading created
            // plates.
            setDefaultValues(false, out _);

            // With no cases on either side there is nothing to size; checkInputForces is called
            // with an empty list only to write the error.
            if (m_sCaseName1.Length == 0 || m_sCaseName2.Length == 0)
            {
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, new string[] { }); // just to display an error, since there are no loading cases
                return eJointStatus.NOT_AVAILABLE;
            }
            else
            {
                bool bMainBeamIsColumn = false;
                Vector3d upDirection = new Vector3dClass();
                upDirection.Create(0, 0, 1);
                // The main beam counts as a column when its mid X axis is parallel to global Z
                // within the 0.1 tolerance.
                bMainBeamIsColumn = upDirection.IsParallelTo((Vector3d)((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.XAxis, 0.1);

                // obtains the gauge values for presize
                int nGaugeType = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.GetGaugeType4EndPlateJoints(1, bMainBeamIsColumn);
                // Gauge values are written as joint parameters and then validated. The loop stops
                // once values are good or the type exceeds 1: starting at 0, a failed type 0 leads
                // to one try of type 1; starting at 1 or higher, only one try runs.
                bool bGoodValues = true;
                do
                {
                    setGaugeValues(nGaugeType, bMainBeamIsColumn);
                    bGoodValues = verifySituation4Presize(bMainBeamIsColumn);
                    nGaugeType += 1;
                } while (!bGoodValues && nGaugeType <= 1);

                // Each pass rebuilds everything from the joint parameters; a pass that changed a
                // plate thickness sets the flag again so the next pass checks with the new plate.
                m_bRedoAllChecking = true;
                while (m_bRedoAllChecking)
                {
                    m_bRedoAllChecking = false;

                    // Rereads the parameters written by the previous pass (bolt diameter, plate
                    // and weld sizes) into the fields.
                    setDefaultValues(false, out _);

                    double[] dfP1_proj = new double[m_sCaseName1.Length];
                    double[] dfP2_proj = new double[m_sCaseName2.Length];
                    var Report = GenerateReportDescription();

                    UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string> { Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(130001 /*Beam*/), Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(96842 /*Secondary beam*/) + " 1", Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(96842 /*Secondary beam*/) + " 2" });
                    UtilsBase.addForcesAtEdges();

                    UtilsBase.addLoadingCases(Report, GenericString, dfP1_proj, m_dfP1, m_dfV1, m_sCaseName1);
                    UtilsBase.addLoadingCases(Report, GenericString, dfP2_proj, m_dfP2, m_dfV2, m_sCaseName2);

                    UtilsBase.addJointDescription(Report, this, GenericString);

                    UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NADoubleSideEndPlate_NSAModule");

                    RectangularBoltPattern BoltPattern1, BoltPattern2;
                    // Writes database presize values (bolt diameter, row count, layout) as joint
                    // parameters, computes cope data and returns a pattern for each side.
                    SetPresizeValues(out BoltPattern1, 1);
                    SetPresizeValues(out BoltPattern2, 2);

                    for (int i = 0; i < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); i++)
                    {
                        Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], new object[] { m_sCaseName1[i] + " + " + m_sCaseName2[i] }));

                        // The first case sets the bolt status outright, even when ERRORED; later
                        // cases can only lower it.
                        if (i == 0)
                            JStatus = presizeBolts4Beam_BeamSituation(Report, ref BoltPattern1, i);
                        else
                        {
                            if (presizeBolts4Beam_BeamSituation(Report, ref BoltPattern1, i) == eJointStatus.ERRORED)
                                JStatus = eJointStatus.ERRORED;
                        }

                        // LEFT SIDE
                        for (int nSide = 1; nSide < 3; nSide++)
                        {
                            if (2 == nSide)
                                Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                            else
                                Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                            // The pattern is rebuilt per side because the bolt presize may have
                            // changed the bolt diameter.
                            RectangularBoltPattern SideBoltPattern;
                            SetPresizeValues(out SideBoltPattern, nSide);

                            Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                            checkSecondaryBeamProfile(Report, nSide, false);

                            // May raise the plate thickness and set m_bRedoAllChecking.
                            if (presizePlate4Beam_BeamSituation(Report, SideBoltPattern, nSide, i) == eJointStatus.ERRORED)
                                JStatus = eJointStatus.ERRORED;

                            // Uses the cope data that SetPresizeValues computed for this side.
                            if (checkCopedBeamWebStrength(Report, nSide, i) == eJointStatus.ERRORED)
                                JStatus = eJointStatus.ERRORED;

                            // Recomputes weld lengths and raises weld sizes for this side's
                            // resultant force.
                            if (presizeWeld4Beam_BeamSituation(Report, nSide, i) == eJointStatus.ERRORED)
                                JStatus = eJointStatus.ERRORED;
                        }
                    }

                    UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);

                    NAUtils.setConnectionCappacity(Report, GenericString);
                    NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

                    UtilsBase.addConclusion(Report, JStatus);

                    Report.SetDisplayFormula(m_DisplayOptions);
                    if (m_ConclusionReportFormat == eTextReportFormat.Long)
                        Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                    else
                        Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

                    if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                        Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                    else
                        Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
                }
            }

            return JStatus;
        }

        //Invokes the design settings dialog
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            // Modal dialog; bReadOnly is passed on so the dialog can show values without editing.
            var dlg = new DoubleSideEndPlateParametersDlg();
            dlg.setJoint(this, bReadOnly);
            dlg.ShowDialog();
        }

        public int RecalculateSimpleMaxTorsor
        {
            set { m_nRecalculateSimpleMaxTorsor = value; }
            get { return m_nRecalculateSimpleMaxTorsor; }
        }

        /// <summary>
        /// Only valid after GenerateReportDescription has created the formatter.
        /// </summary>
        private UnitFormattableString GenericString
        {
            get { return m_UnitFormattableString; }
        }

        /// <summary>
        /// Checks the bolts through three plies at once, index 0 plate 1, 1 main beam face, 2 plate
        /// 2, and writes the chapter into Report.
        /// </summary>
        private eJointStatus checkBolts4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, // joint BoltPattern to be used...
            int nTorsorsIndex) // the generated reports in case of Simple Max will give 4 checks "SimpleMax_ ... " ; the input torsor to be checked is on position nTorsorsIndex in input torsor array
        {
            eJointStatus JStatus;
            // Ultimate strength per ply in the same index order as the thicknesses.
            double[] dfMaterialStrengths = new double[3];
            double[] dfMaterialThicknesses = new double[3];
            dfMaterialThicknesses[0] = m_dfPlateThickness1;
            dfMaterialThicknesses[1] = getMainBeamFaceThickness(1);
            dfMaterialThicknesses[2] = m_dfPlateThickness2;

            dfMaterialStrengths[0] = m_PlateMaterial1.Fu;
            dfMaterialStrengths[1] = m_ProfilesData[0].Material.Fu;
            dfMaterialStrengths[2] = m_PlateMaterial2.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);

            BoltStrengthCheck BoltChecking1 = new BoltStrengthCheck(
               NAJoints.DoubleSideEndPlate,
                new UnitsManager(m_joint.Units),
                Report,
                m_NAStandard,
                m_DesignSystem,
                BoltPattern,
                dfMaterialStrengths,
                dfMaterialThicknesses,
                false, 0);

            // The bolt group is counted for two connected objects, one per secondary beam.
            BoltChecking1.NumberOfIdenticalConnObjs = 2;

            double top1, bottom1, left1, right1;
            // Only the top offset of plate 2 relative to plate 1 is used, to shift ply 2; the
            // other offsets are ignored here.
            computePlate2OffsetAccordingToPlate1(out top1, out bottom1, out left1, out right1);

            BoltChecking1.BoltVerticalTopOffset[0] = 0.0;
            BoltChecking1.BoltVerticalTopOffset[1] = 0.0;
            BoltChecking1.BoltVerticalTopOffset[2] = top1;

            BoltChecking1.ThreadCondition = m_BoltThreadCondition;
            BoltChecking1.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            BoltChecking1.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            BoltChecking1.SecBeamWidth = Math.Min(m_ProfilesData[1].W, m_ProfilesData[2].W);
            // With zero or compressive combined axial force the bolts are checked for shear only.
            if (m_dfP_combined[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_combined[nTorsorsIndex], 0.0))
                BoltChecking1.OnlyShearForceExists = true;

            BoltChecking1.VerfiyConditions = false;
            // Geometric conditions are verified while ply 1 still has a zero top offset.
            JStatus = BoltChecking1.VerifyConditions() == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

            // After verification, ply 1 gets the distance from the main beam edge to the first
            // bolt row, which the strength check then uses.
            BoltChecking1.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToMainBeam();

            // When conditions already failed, Check still runs so its chapter appears in the
            // report, but its result cannot restore PASSED.
            if (JStatus == eJointStatus.PASSED)
                JStatus = BoltChecking1.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            else
                BoltChecking1.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0);

            // Combined tension and shear is checked only for a clearly positive combined axial
            // force, again without lifting an earlier failure.
            if (m_dfP_combined[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_combined[nTorsorsIndex], 0.0))
            {
                if (JStatus == eJointStatus.PASSED)
                    JStatus = BoltChecking1.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex],
                        m_dfV_combined[nTorsorsIndex]) == CheckState.OK  ? eJointStatus.PASSED : eJointStatus.ERRORED;
                else
                    BoltChecking1.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex],
                        m_dfV_combined[nTorsorsIndex]);
            }

            return JStatus;
        }

        /// <summary>
        /// Checks one side's end plate against its projected shear, using the main beam face (web
        /// or flange, per getMainBeamFaceThickness) as the second ply.
        /// </summary>
        private eJointStatus checkPlate4Beam_BeamSituation(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;
            double dfFlangeThickness = getMainBeamFaceThickness(nSide);
            double dfPlateThickness;
            double dfPlateHeight, dfPlateWidth;
            Material PlateMaterial;

            if (nSide == 1)
            {
                dfPlateThickness = m_dfPlateThickness1;
                dfPlateHeight = m_dfPlateHeight1;
                dfPlateWidth = m_dfPlateWidth1;
                PlateMaterial = m_PlateMaterial1;
            }
            else
            {
                dfPlateThickness = m_dfPlateThickness2;
                dfPlateHeight = m_dfPlateHeight2;
                dfPlateWidth = m_dfPlateWidth2;
                PlateMaterial = m_PlateMaterial2;
            }

            // Profile height of the secondary beam on this side, read by the plate check.
            double dfSecBeamHeight = m_ProfilesData[nSide].H;

            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            EndPlateStrengthCheck PlateChecking = new EndPlateStrengthCheck(
                NAJoints.DoubleSideEndPlate,
                new UnitsManager(m_joint.Units),
                Report,
                m_NAStandard,
                BoltPattern,
                m_DesignSystem,
                dfPlateThickness,
                dfFlangeThickness,
                dfPlateHeight,
                dfPlateWidth,
                PlateMaterial,
                dfSecBeamHeight,
                0.0);

            // The plate check uses the projected shear of this side's case, not the combined
            // force.
            if (nSide == 1)
                JStatus = PlateChecking.Check(m_dfV1_proj[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            else
                JStatus = PlateChecking.Check(m_dfV2_proj[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

            return JStatus;
        }

        /// <summary>
        /// Checks the secondary beam web at its copes on one side; returns NOT_AVAILABLE when that
        /// side has no cope at all.
        /// </summary>
        private eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;

            string beamSectionMaterial;
            double dfPlateClearance;
            int nBottomCope, nTopCope;

            if (nSide == 1)
            {
                // The cope check receives clearance plus plate thickness as its distance.
                dfPlateClearance = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateClearance1", 0.0));
                dfPlateClearance += m_dfPlateThickness1;
                // Per the code comments, cope codes are 0 none, 1 automatic, 2 by S values, 3 by
                // profile height.
                nBottomCope = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCope1", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                nTopCope = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCope1", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                beamSectionMaterial = m_ProfilesData[1].Material.MaterialName;
            }
            else
            {
                dfPlateClearance = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateClearance2", 0.0));
                dfPlateClearance += m_dfPlateThickness2;
                nBottomCope = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCope2", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                nTopCope = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCope2", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                beamSectionMaterial = m_ProfilesData[2].Material.MaterialName;
            }

            double dfSecBeamHeight = m_ProfilesData[nSide].H;

            // The web thickness of the secondary beam is what goes into the check under the plate
            // thickness argument.
            double dfPlateThickness = m_ProfilesData[nSide].tw;

            // Codes 2 and 3 zero the computed cope for this check, so only codes 0 and 1 keep
            // measured copes; the fields stay zero for later steps too.
            if (nBottomCope > 1)
            {
                if (nSide == 1)
                {
                    m_dfBottomCopeDepth1 = 0;
                    m_dfBottomCopeLength1 = 0;
                }
                else
                {
                    m_dfBottomCopeDepth2 = 0;
                    m_dfBottomCopeLength2 = 0;
                }
            }

            if (nTopCope > 1)
            {
                if (nSide == 1)
                {
                    m_dfTopCopeDepth1 = 0;
                    m_dfTopCopeLength1 = 0;
                }
                else
                {
                    m_dfTopCopeDepth2 = 0;
                    m_dfTopCopeLength2 = 0;
                }
            }

            // Side 1 counts as uncoped when neither top nor bottom cope has a positive depth and
            // length; e.g. top depth 0 and bottom code 2 returns NOT_AVAILABLE.
            if (nSide == 1)
            {
                if (nTopCope > 1 ||
                    m_dfTopCopeDepth1 < 0 ||
                    Utils.Equals(m_dfTopCopeDepth1, 0.0) ||
                    m_dfTopCopeLength1 < 0 ||
                    Utils.Equals(m_dfTopCopeLength1, 0.0))
                    if (nBottomCope > 1 ||
                        m_dfBottomCopeDepth1 < 0 ||
                        Utils.Equals(m_dfBottomCopeDepth1, 0.0) ||
                        m_dfBottomCopeLength1 < 0 ||
                        Utils.Equals(m_dfBottomCopeLength1, 0.0))  // no cope
                        return eJointStatus.NOT_AVAILABLE;
            }

            // Same no-cope test for side 2.
            if (nSide == 2)
            {
                if (nTopCope > 1 ||
                    m_dfTopCopeDepth2 < 0 ||
                    Utils.Equals(m_dfTopCopeDepth2, 0.0) ||
                    m_dfTopCopeLength2 < 0 ||
                    Utils.Equals(m_dfTopCopeLength2, 0.0))
                    if (nBottomCope > 1 ||
                        m_dfBottomCopeDepth2 < 0 ||
                        Utils.Equals(m_dfBottomCopeDepth2, 0.0) ||
                        m_dfBottomCopeLength2 < 0 ||
                        Utils.Equals(m_dfBottomCopeLength2, 0.0))  // no cope
                        return eJointStatus.NOT_AVAILABLE;
            }

            // Finds the notch point: a line along the cut's Z axis is intersected with the main
            // beam body, and the last point after sorting along that axis is used; with no hits
            // the cut origin stays.
            ICS3d cs = null;
            eBeamEnd eBeamEnd = default;
            ((IBeam)m_joint.InputObjects[nSide]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref cs, ref eBeamEnd, true);

            ILine3d line = (ILine3d)new Line3dClass();
            line.CreateFromVectorAndPoint(cs.Origin, cs.ZAxis);
            IPoint3dArray intersectionPoints = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.BC_ACTUAL).intersectWithLine(line);
            Utils.SortPoints(ref intersectionPoints, cs.ZAxis);

            IPoint3d ptNotch = (IPoint3d)new Point3dClass();
            ptNotch.setFrom(cs.Origin);
            if (intersectionPoints.Count != 0)
            {
                ptNotch.setFrom(intersectionPoints[intersectionPoints.Count - 1]);
            }

            Report.AddChapter(Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);
            CopedBeamWebStrengthCheck CopedBeamChecking;
            if (nSide == 1)
            {
                CopedBeamChecking = new CopedBeamWebStrengthCheck(
                    new UnitsManager(m_joint.Units),
                    Report,
                    m_NAStandard,
                    beamSectionMaterial,
                    dfPlateClearance,
                    m_dfTopCopeLength1, m_dfBottomCopeLength1,
                    m_dfTopCopeDepth1, m_dfBottomCopeDepth1,
                    dfSecBeamHeight,
                    dfPlateThickness);

                // The net section modulus is computed at the notch point from the top and bottom
                // cope depths.
                CopedBeamChecking.Snet = ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[1], m_dfTopCopeDepth1, m_dfBottomCopeDepth1, ptNotch);
                // The side-1 coped-web check uses side 1's projected shear.
                JStatus = CopedBeamChecking.Check(m_dfV1_proj[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            }
            else
            {
                CopedBeamChecking = new CopedBeamWebStrengthCheck(
                    new UnitsManager(m_joint.Units),
                    Report,
                    m_NAStandard,
                    beamSectionMaterial,
                    dfPlateClearance,
                    m_dfTopCopeLength2, m_dfBottomCopeLength2,
                    m_dfTopCopeDepth2, m_dfBottomCopeDepth2,
                    dfSecBeamHeight,
                    dfPlateThickness);

                CopedBeamChecking.Snet = ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[2], m_dfTopCopeDepth2, m_dfBottomCopeDepth2, ptNotch);
                // The side-2 coped-web check uses side 2's projected shear.
                JStatus = CopedBeamChecking.Check(m_dfV2_proj[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            }

            return JStatus;
        }

        /// <summary>
        /// Checks the welds joining one side's secondary beam to its end plate, using stored weld
        /// sizes and the lengths from getWeldLengths4Presize.
        /// </summary>
        private eJointStatus checkWeld4Beam_BeamSituation(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            double dfFlangeThickness, dfWebThickness;

            if (nSide == 1)
            {
                // Web and flange weld sizes come from the Sec1 or Sec2 parameters, with the
                // default thickness from the defaults provider.
                dfWebThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec1Web", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
                dfFlangeThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec1FlTop", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
            }
            else
            {
                dfWebThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec2Web", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
                dfFlangeThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec2FlTop", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
            }

            // Welding method 1 is passed to the weld check and is also the factor in the presize
            // starting size.
            int nWeldingMethod = 1;

            double[] dfMaterialThicknesses = new double[2];
            double[] dfMaterialStrengths = new double[2];
            if (nSide == 1)
            {
                dfMaterialThicknesses[0] = m_dfPlateThickness1;
                dfMaterialStrengths[0] = m_PlateMaterial1.Fu;
                dfMaterialStrengths[1] = m_ProfilesData[1].Material.Fu;
            }
            else
            {
                dfMaterialThicknesses[0] = m_dfPlateThickness2;
                dfMaterialStrengths[0] = m_PlateMaterial2.Fu;
                dfMaterialStrengths[1] = m_ProfilesData[2].Material.Fu;
            }

            // The second ply is the secondary beam web, the first the end plate.
            dfMaterialThicknesses[1] = m_ProfilesData[nSide].tw;

            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            WeldStrengthCheck WeldChecking;
            double dfDesignForce;

            if (nSide == 1)
            {
                WeldChecking = new WeldStrengthCheck(
                NAJoints.DoubleSideEndPlate,
                new UnitsManager(m_joint.Units),
                Report,
                m_NAStandard,
                m_DesignSystem,
                m_dfWeldLengthOnWeb1,
                dfWebThickness,
                m_dfFEXX,
                nWeldingMethod,
                dfMaterialThicknesses,
                dfMaterialStrengths,
                true);
                // Web weld is the main length; the flange weld is added as a second length with
                // its own size.
                WeldChecking.WeldLengthAdditional = m_dfWeldLengthOnFlange1;

                // The design force is the resultant of this side's unprojected forces: P = 30 and
                // V = 40 give 50.
                dfDesignForce = Math.Pow(m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex] + m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex], 0.5);
            }
            else
            {
                WeldChecking = new WeldStrengthCheck(
                NAJoints.DoubleSideEndPlate,
                new UnitsManager(m_joint.Units),
                Report,
                m_NAStandard,
                m_DesignSystem,
                m_dfWeldLengthOnWeb2,
                dfWebThickness,
                m_dfFEXX,
                nWeldingMethod,
                dfMaterialThicknesses,
                dfMaterialStrengths,
                true);
                WeldChecking.WeldLengthAdditional = m_dfWeldLengthOnFlange2;

                dfDesignForce = Math.Pow(m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex] + m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex], 0.5);
            }

            // Each side's weld group is checked alone, unlike the bolt group shared by two
            // objects.
            WeldChecking.NumberOfIdenticalConnObjs = 1;

            WeldChecking.WeldThicknessAdditional = dfFlangeThickness;
            // The maximum weld size rule is switched off for this check.
            WeldChecking.doCheckMaxWeldSize = false;
            WeldChecking.StrengthCheck1Obj = true;

            var eJStatus1 = WeldChecking.Check(dfDesignForce) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

            // Weld sizes are listed only for load case 0, so each side appears once in the weld
            // list.
            if (nTorsorsIndex == 0) // record only for the first torsors (this will be used for automatic weld thickness)
            {
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldVer_OnFlange"], Thickness = dfFlangeThickness });
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldVer_OnWeb"], Thickness = dfWebThickness });
            }

            return eJStatus1;
        }

        /// <summary>
        /// Checks this side's end plate in tension with prying when requested, against the
        /// projected axial force of the case.
        /// </summary>
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bPryingCheck, int nSide, int nTorsorsIndex)
        {
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;

            string BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            // The secondary beam web thickness of the side, passed as the minimum thickness.
            double dfMinTempThickness;
            if (nSide == 1)
                dfMinTempThickness = m_ProfilesData[nSide].tw;
            else
                dfMinTempThickness = m_ProfilesData[2].tw;

            AxialLoadCheck TensionChecking;
            if (nSide == 1)
                TensionChecking = new AxialLoadCheck(new UnitsManager(m_joint.Units),
                  Report,
                  m_NAStandard,
                  BoltPattern,
                  null,
                  m_dfPlateThickness1,
                  m_PlateMaterial1,
                  BoltStandard, BoltMaterial, dfMinTempThickness);
            else
                TensionChecking = new AxialLoadCheck(new UnitsManager(m_joint.Units),
                  Report,
                  m_NAStandard,
                  BoltPattern,
                  null,
                  m_dfPlateThickness2,
                  m_PlateMaterial2,
                  BoltStandard, BoltMaterial, dfMinTempThickness);

            // Only the plate is treated as the loaded object; the object's own axial strength
            // check is switched off.
            TensionChecking.PryingCheck = bPryingCheck; //tension case and prying action existence
            TensionChecking.ObjectStrengthOnAxialLoad = false;
            TensionChecking.ObjectIsPlate = true;
            if (nSide == 1)
                JStatus = TensionChecking.Check(m_dfP1_proj[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            else
                JStatus = TensionChecking.Check(m_dfP2_proj[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            return JStatus;
        }

        /// <summary>
        /// Raises the bolt diameter until the shared bolt check passes or no larger diameter is
        /// available, writing only the final trial into Report.
        /// </summary>
        private eJointStatus presizeBolts4Beam_BeamSituation(JointDesignReport Report,
                                                 ref RectangularBoltPattern BoltPattern,
                                                 int            nTorsorsIndex)
        {
            eJointStatus    JStatus = eJointStatus.ERRORED;
            double[]        dfMaterialStrengths = new double[3];
            double[]        dfMaterialThicknesses = new double[3];
            // The original row count of group 1 and the bolt diameter are kept so a failed presize
            // can restore both.
            int nBeamPositionOriginal = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr1", 2));
            double dfOriginalBoltDiameter = m_dfBoltDiameter;

            string BoltStandard = (string)Utils.getJointParameter (m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string BoltSet = (string)Utils.getJointParameter (m_joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string BoltMaterial = (string)Utils.getJointParameter (m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            dfMaterialThicknesses[0] = m_dfPlateThickness1;
            dfMaterialThicknesses[1] = getMainBeamFaceThickness(1);
            dfMaterialThicknesses[2] = m_dfPlateThickness2;

            dfMaterialStrengths[0] = m_PlateMaterial1.Fu;
            dfMaterialStrengths[1] = m_ProfilesData[0].Material.Fu;
            dfMaterialStrengths[2] = m_PlateMaterial2.Fu;

            bool bCorrection = true;

            // Trials are written to a separate report so failed attempts never appear; only its
            // last chapter and capacity reach Report at the end.
            JointDesignReport intermed_Report =
                new JointDesignReport(new UnitsManager(m_joint.Units));
            intermed_Report.Name = Prompts.Instance["CurrentReport"];
            // An unnamed load case is opened first, as the main report opens a load case before
            // its chapters.
            intermed_Report.AddLoadCase("");
            
            // Runs until a trial passes or getNextAvailableBoltDiameter sets bCorrection false
            // because no larger size remains.
            while ((JStatus != eJointStatus.PASSED) & bCorrection)
            {
                // The pattern is rebuilt from m_dfBoltDiameter each pass, so the diameter raised
                // at the end of the previous pass is the one checked.
                getBoltPattern(out BoltPattern, false, 1);

                intermed_Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                // Capacity values are reset per trial so only the last trial's values are copied
                // at the end.
                intermed_Report.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltChecking = new BoltStrengthCheck(
                   NAJoints.DoubleSideEndPlate,
                    new UnitsManager(m_joint.Units),
                    intermed_Report,
                    m_NAStandard,
                    m_DesignSystem,
                    BoltPattern,
                    dfMaterialStrengths,
                    dfMaterialThicknesses,
                    true, 0);
                // Marks this check as a presize trial rather than a plain check.
                BoltChecking.UsedForChecking = false;

                double top1, bottom1, left1, right1;
                computePlate2OffsetAccordingToPlate1(out top1, out bottom1, out left1, out right1);
                
                BoltChecking.BoltVerticalTopOffset[0] = 0.0;
                BoltChecking.BoltVerticalTopOffset[1] = 0.0;
                BoltChecking.BoltVerticalTopOffset[2] = top1;

                BoltChecking.ThreadCondition = m_BoltThreadCondition;
                BoltChecking.BoltStandard = BoltStandard;
                BoltChecking.BoltMaterial = BoltMaterial;
                BoltChecking.NumberOfIdenticalConnObjs = 2;
                BoltChecking.SecBeamWidth = Math.Min(m_ProfilesData[1].W, m_ProfilesData[2].W);
                if (m_dfP_combined[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_combined[nTorsorsIndex], 0.0))
                    BoltChecking.OnlyShearForceExists = true;

                // Same order as in the plain check: verify conditions with ply 1 at zero offset,
                // then set the real offset before the strength checks.
                BoltChecking.VerfiyConditions = false;
                JStatus = BoltChecking.VerifyConditions() == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

                BoltChecking.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToMainBeam();

                if (JStatus == eJointStatus.PASSED)
                    JStatus = BoltChecking.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
                else
                    BoltChecking.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0);

                if (m_dfP_combined[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_combined[nTorsorsIndex], 0.0))
                {
                    if (JStatus == eJointStatus.PASSED)
                        JStatus = BoltChecking.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex], m_dfV_combined[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
                    else
                        BoltChecking.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex],
                            m_dfV_combined[nTorsorsIndex]);
                }

                // A failed trial asks the bolt database for the next diameter after the current
                // one for the same standard, set and material, and saves it as the joint parameter
                // and the field.
                if (JStatus != eJointStatus.PASSED)
                {
                    double dfCurrentBoltDiameter = m_dfBoltDiameter;
                    BoltPattern.BoltDiameter = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorBase.Instance.getNextAvailableBoltDiameter(
                                                            BoltStandard,
                                                            BoltSet,
                                                            BoltMaterial,
                                                            dfCurrentBoltDiameter,
                                                            out bCorrection);

                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // No diameter passed: the original diameter and row count are restored and checked
            // once more so the report shows the original design's failure.
            if (JStatus != eJointStatus.PASSED)
            {
                m_joint.SetJointParam(dfOriginalBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfOriginalBoltDiameter;
                m_joint.SetJointParam(nBeamPositionOriginal, "NoBoltsGr1");
                BoltPattern.BoltDiameter = m_dfBoltDiameter;

                double top1, bottom1, left1, right1;
                computePlate2OffsetAccordingToPlate1(out top1, out bottom1, out left1, out right1);

                // The restored pattern is built after the diameter field has been reset, so it
                // uses the original diameter.
                getBoltPattern(out BoltPattern, false, 1);
                intermed_Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                intermed_Report.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltChecking = new BoltStrengthCheck(
                   NAJoints.DoubleSideEndPlate,
                    new UnitsManager(m_joint.Units),
                    intermed_Report,
                    m_NAStandard,
                    m_DesignSystem,
                    BoltPattern,
                    dfMaterialStrengths,
                    dfMaterialThicknesses,
                    true, 0);
                BoltChecking.UsedForChecking = false;
                BoltChecking.BoltVerticalTopOffset[0] = 0.0;
                BoltChecking.BoltVerticalTopOffset[1] = 0.0;
                BoltChecking.BoltVerticalTopOffset[2] = top1;

                BoltChecking.ThreadCondition = m_BoltThreadCondition;
                BoltChecking.BoltStandard = BoltStandard;
                BoltChecking.BoltMaterial = BoltMaterial;
                BoltChecking.NumberOfIdenticalConnObjs = 2;
                BoltChecking.SecBeamWidth = Math.Min(m_ProfilesData[1].W, m_ProfilesData[2].W);

                if (m_dfP_combined[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_combined[nTorsorsIndex], 0.0))
                    BoltChecking.OnlyShearForceExists = true;

                BoltChecking.VerfiyConditions = false;
                JStatus = BoltChecking.VerifyConditions() == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

                BoltChecking.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToMainBeam();

                if (JStatus == eJointStatus.PASSED)
                    JStatus = BoltChecking.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
                else
                    BoltChecking.Check(m_dfV_combined[nTorsorsIndex], 0, 0, 0);

                if (m_dfP_combined[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_combined[nTorsorsIndex], 0.0))
                {
                    if (JStatus == eJointStatus.PASSED)
                        JStatus = BoltChecking.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex], m_dfV_combined[nTorsorsIndex]) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
                    else
                        BoltChecking.BoltStrengthVerificationAtCombinedForces(m_dfP_combined[nTorsorsIndex],
                            m_dfV_combined[nTorsorsIndex]);
                }
            }
            else
            {
                // On success the passing diameter is kept in the field and the joint parameter.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Copies the final capacity values and replaces the chapter just added to Report with
            // the intermediate report's last chapter.
            Report.ConnectionCapacity.setNecessaryValuesFrom(intermed_Report.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            Report.Chapter[Report.Chapter.Length-1] = intermed_Report.Chapter[intermed_Report.Chapter.Length-1];
            
            return JStatus;
        }

        /// <summary>
        /// Thickens one side's end plate until the plate check passes, for at most ten tries, then
        /// saves or restores the thickness.
        /// </summary>
        private eJointStatus presizePlate4Beam_BeamSituation(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;
            // Ten tries cap the growth at 10 mm in metric or 10 × 1.5875 mm otherwise.
            const int nMaxNumberOfCorrections = 10;
            int nNumberOfCorrections;
            double dfPlateThickOrig;
            double dfV_proj;

            if (nSide == 1)
            {
                dfPlateThickOrig = m_dfPlateThickness1;
                dfV_proj = m_dfV1_proj[nTorsorsIndex];
            }
            else
            {
                dfPlateThickOrig = m_dfPlateThickness2;
                dfV_proj = m_dfV2_proj[nTorsorsIndex];
            }

            double dfFlangeThickness = getMainBeamFaceThickness(nSide);
            double dfSecBeamHeight = m_ProfilesData[nSide].H;
            
            JointDesignReport intermed_Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            intermed_Report.Name = Prompts.Instance["CurrentReport"];
            intermed_Report.AddLoadCase("");
            nNumberOfCorrections = 0;
            // A pass at try k leaves the thickness at the original plus k steps. If all ten fail,
            // the field holds original plus ten steps, which is not checked because the restore
            // below follows.
            while ((JStatus != eJointStatus.PASSED) && (nNumberOfCorrections < nMaxNumberOfCorrections))
            {
                intermed_Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                intermed_Report.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck PlateChecking;
                if (nSide == 1)
                {
                    PlateChecking = new EndPlateStrengthCheck(
                          NAJoints.DoubleSideEndPlate,
                          new UnitsManager(m_joint.Units),
                          intermed_Report,
                          m_NAStandard,
                          BoltPattern,
                          m_DesignSystem,
                          m_dfPlateThickness1,
                          dfFlangeThickness,
                          m_dfPlateHeight1,
                          m_dfPlateWidth1,
                          m_PlateMaterial1,
                          dfSecBeamHeight,
                          0.0);

                    JStatus = PlateChecking.Check(dfV_proj) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

                    if (JStatus != eJointStatus.PASSED)
                    {
                        // Metric grows by 1 mm per try; other systems grow by 1.5875 mm, one
                        // sixteenth of an inch.
                        if (m_DesignSystem == DesignSystem.Metric)
                            m_dfPlateThickness1 += 1;
                        else
                            m_dfPlateThickness1 += 1.5875; // 1/16 of inch
                    }
                }
                else
                {
                    PlateChecking = new EndPlateStrengthCheck(
                          NAJoints.DoubleSideEndPlate,
                          new UnitsManager(m_joint.Units),
                          intermed_Report,
                          m_NAStandard,
                          BoltPattern,
                          m_DesignSystem,
                          m_dfPlateThickness2,
                          dfFlangeThickness,
                          m_dfPlateHeight2,
                          m_dfPlateWidth2,
                          m_PlateMaterial2,
                          dfSecBeamHeight,
                          0.0);

                    JStatus = PlateChecking.Check(dfV_proj) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

                    if (JStatus != eJointStatus.PASSED)
                    {
                        if (m_DesignSystem == DesignSystem.Metric)
                            m_dfPlateThickness2 += 1;
                        else
                            m_dfPlateThickness2 += 1.5875; // 1/16 of inch
                    }
                }

                nNumberOfCorrections++;
            }

            // After ten failures the original thickness is restored in the parameter and the field
            // and checked once more for the report.
            if (JStatus != eJointStatus.PASSED)
            {
                intermed_Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                intermed_Report.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck PlateChecking;
                if (nSide == 1)
                {
                    m_joint.SetJointParam(dfPlateThickOrig, "PlateThick1");
                    m_dfPlateThickness1 = dfPlateThickOrig;
                    PlateChecking = new EndPlateStrengthCheck(
                    NAJoints.DoubleSideEndPlate,
                    new UnitsManager(m_joint.Units),
                    intermed_Report,
                    m_NAStandard,
                    BoltPattern,
                    m_DesignSystem,
                    m_dfPlateThickness1,
                    dfFlangeThickness,
                    m_dfPlateHeight1,
                    m_dfPlateWidth1,
                    m_PlateMaterial1,
                    dfSecBeamHeight,
                    0.0);

                    JStatus = PlateChecking.Check(dfV_proj) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
                }
                else
                {
                    m_joint.SetJointParam(dfPlateThickOrig, "PlateThick2");
                    m_dfPlateThickness2 = dfPlateThickOrig;
                    PlateChecking = new EndPlateStrengthCheck(
                          NAJoints.DoubleSideEndPlate,
                          new UnitsManager(m_joint.Units),
                          intermed_Report,
                          m_NAStandard,
                          BoltPattern,
                          m_DesignSystem,
                          m_dfPlateThickness2,
                          dfFlangeThickness,
                          m_dfPlateHeight2,
                          m_dfPlateWidth2,
                          m_PlateMaterial2,
                          dfSecBeamHeight,
                          0.0);

                    JStatus = PlateChecking.Check(dfV_proj) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
                }
            }
            else
            {
                // A passing thickness is saved; if it differs from the original, the whole presize
                // pass must repeat because other checks used the old plate.
                if (nSide == 1)
                {
                    m_joint.SetJointParam(m_dfPlateThickness1, "PlateThick1");
                    if (!Utils.Equals(m_dfPlateThickness1, dfPlateThickOrig))
                        m_bRedoAllChecking = true;
                }
                else
                {
                    m_joint.SetJointParam(m_dfPlateThickness2, "PlateThick2");
                    if (!Utils.Equals(m_dfPlateThickness2, dfPlateThickOrig))
                        m_bRedoAllChecking = true;
                }
            }

            // Capacity and the last plate chapter are carried over to Report as in the bolt
            // presize.
            Report.ConnectionCapacity.setNecessaryValuesFrom(intermed_Report.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = intermed_Report.Chapter[intermed_Report.Chapter.Length - 1];

            return JStatus;
        }

        /// <summary>
        /// Grows the web and flange weld sizes of one side until the weld check passes, for at most
        /// ten tries, starting from a size derived from the force.
        /// </summary>
        private eJointStatus presizeWeld4Beam_BeamSituation(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            eJointStatus JStatus = eJointStatus.NOT_AVAILABLE;
            const int nMaxNumberOfCorrections = 10;
            int nNumberOfCorrections;

            double dfDesignForce;
            if (nSide == 1)
            {
                // Resultant of this side's unprojected forces, as in checkWeld4Beam_BeamSituation.
                dfDesignForce = Math.Pow(m_dfP1[nTorsorsIndex] * m_dfP1[nTorsorsIndex] + m_dfV1[nTorsorsIndex] * m_dfV1[nTorsorsIndex], 0.5);
            }
            else
            {
                dfDesignForce = Math.Pow(m_dfP2[nTorsorsIndex] * m_dfP2[nTorsorsIndex] + m_dfV2[nTorsorsIndex] * m_dfV2[nTorsorsIndex], 0.5);
            }

            double dfFlangeThickness;
            double dfWebThickness;
            if (nSide == 1)
            {
                dfWebThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec1Web", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
                dfFlangeThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec1FlTop", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
            }
            else
            {
                dfWebThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec2Web", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
                dfFlangeThickness = Convert.ToDouble(Utils.getJointParameter(m_joint, "Sec2FlTop", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"))); 
            }

            // Originals kept for the restore path if no size passes.
            double dfWebThicknessOrig = dfWebThickness;
            double dfFlangeThicknessOrig = dfFlangeThickness;

            // Weld lengths are recomputed here from the cope fields set earlier in this pass.
            getWeldLengths4Presize(nSide);
            int WeldingMethod = 1;

            double[] dfMaterialThicknesses = new double[2];
            double[] dfMaterialStrengths = new double[2];
            if (nSide == 1)
            {
                dfMaterialThicknesses[0] = m_dfPlateThickness1;
                dfMaterialStrengths[0] = m_PlateMaterial1.Fu;
                dfMaterialStrengths[1] = m_ProfilesData[1].Material.Fu;
            }
            else
            {
                dfMaterialThicknesses[0] = m_dfPlateThickness2;
                dfMaterialStrengths[0] = m_PlateMaterial2.Fu;
                dfMaterialStrengths[1] = m_ProfilesData[2].Material.Fu;
            }
            dfMaterialThicknesses[1] = m_ProfilesData[nSide].tw;

            double dfWebStartCalculatedWeldThickness = 0.0;

            // Starting size under LRFD is F / (0.75 × method × 0.6 × FEXX × cos 45° × web length).
            // With F = 100000, FEXX = 482 and length 200 the divisor is about 30674, giving about
            // 3.26.
            if (m_NAStandard == NAStandard.LRFD)
            {
                double dfPhiValue = 0.75;
                if (nSide == 1)
                    dfWebStartCalculatedWeldThickness = dfDesignForce / (dfPhiValue * WeldingMethod * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * m_dfWeldLengthOnWeb1);
                else
                    dfWebStartCalculatedWeldThickness = dfDesignForce / (dfPhiValue * WeldingMethod * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * m_dfWeldLengthOnWeb2);
            }
            else
            {
                // Under ASD the divisor is divided by omega 2 instead of multiplied by phi; the
                // same numbers give a divisor of about 20449 and a size of about 4.89.
                double dfOmegaValue = 2;
                if (nSide == 1)
                    dfWebStartCalculatedWeldThickness = dfDesignForce / (WeldingMethod * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * m_dfWeldLengthOnWeb1 / dfOmegaValue);
                else
                    dfWebStartCalculatedWeldThickness = dfDesignForce / (WeldingMethod * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * m_dfWeldLengthOnWeb2 / dfOmegaValue);
            }

            // Both sizes are raised to at least the starting size; larger stored sizes are kept.
            if (dfWebThickness < dfWebStartCalculatedWeldThickness)
                dfWebThickness = dfWebStartCalculatedWeldThickness;

            if (dfFlangeThickness < dfWebStartCalculatedWeldThickness)
                dfFlangeThickness = dfWebStartCalculatedWeldThickness;

            nNumberOfCorrections = 0;

            JointDesignReport intermed_Report =
                new JointDesignReport(new UnitsManager(m_joint.Units));
            intermed_Report.Name = Prompts.Instance["CurrentReport"];
            intermed_Report.AddLoadCase("");
            // Ten tries at most; each failed try grows one weld by one step.
            while ((JStatus != eJointStatus.PASSED) && (nNumberOfCorrections < nMaxNumberOfCorrections))
            {
                intermed_Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                intermed_Report.ConnectionCapacity.resetValues();

                WeldStrengthCheck WeldChecking;
                if (nSide == 1)
                {
                    WeldChecking = new WeldStrengthCheck(
                        NAJoints.DoubleSideEndPlate,
                        new UnitsManager(m_joint.Units),
                        intermed_Report,
                        m_NAStandard,
                        m_DesignSystem,
                        m_dfWeldLengthOnWeb1,
                        dfWebThickness,
                        m_dfFEXX,
                        WeldingMethod,
                        dfMaterialThicknesses,
                        dfMaterialStrengths,
                        true);
                    WeldChecking.WeldLengthAdditional = m_dfWeldLengthOnFlange1;
                    WeldChecking.WeldThicknessAdditional = dfFlangeThickness;

                    WeldChecking.doCheckMaxWeldSize = false;
                    WeldChecking.StrengthCheck1Obj = true;

                    JStatus = WeldChecking.Check(dfDesignForce) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

                    if (JStatus != eJointStatus.PASSED)
                    {
                        // Even tries grow the web weld; odd tries grow the flange weld when a
                        // flange weld exists, otherwise the web again. Tries 0, 1, 2, 3 thus grow
                        // web, flange, web, flange.
                        if (nNumberOfCorrections % 2 == 1)
                        {
                            if (m_dfWeldLengthOnFlange1 > 0.0 && !Utils.Equals(m_dfWeldLengthOnFlange1, 0.0))
                            {
                                if (m_DesignSystem == DesignSystem.Metric)
                                    dfFlangeThickness += 1;
                                else
                                    dfFlangeThickness += 1.5875; // 1/16 of inch
                            }
                            else
                            {
                                if (m_DesignSystem == DesignSystem.Metric)
                                    dfWebThickness += 1;
                                else
                                    dfWebThickness += 1.5875; // 1/16 of inch
                            }
                        }
                        else
                        {
                            if (m_DesignSystem == DesignSystem.Metric)
                                dfWebThickness += 1;
                            else
                                dfWebThickness += 1.5875; // 1/16 of inch
                        }
                    }
                }
                else
                {
                    WeldChecking = new WeldStrengthCheck(
                        NAJoints.DoubleSideEndPlate,
                        new UnitsManager(m_joint.Units),
                        intermed_Report,
                        m_NAStandard,
                        m_DesignSystem,
                        m_dfWeldLengthOnWeb2,
                        dfWebThickness,
                        m_dfFEXX,
                        WeldingMethod,
                        dfMaterialThicknesses,
                        dfMaterialStrengths,
                        true);
                    WeldChecking.WeldLengthAdditional = m_dfWeldLengthOnFlange2;
                    WeldChecking.WeldThicknessAdditional = dfFlangeThickness;

                    WeldChecking.doCheckMaxWeldSize = false;
                    WeldChecking.StrengthCheck1Obj = true;

                    JStatus = WeldChecking.Check(dfDesignForce) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;

                    if (JStatus != eJointStatus.PASSED)
                    {
                        // Same alternation for side 2, keyed on its own flange weld length.
                        if (nNumberOfCorrections % 2 == 1)
                        {
                            if (m_dfWeldLengthOnFlange2 > 0.0 && !Utils.Equals(m_dfWeldLengthOnFlange2, 0.0))
                            {
                                if (m_DesignSystem == DesignSystem.Metric)
                                    dfFlangeThickness += 1;
                                else
                                    dfFlangeThickness += 1.5875; // 1/16 of inch
                            }
                            else
                            {
                                if (m_DesignSystem == DesignSystem.Metric)
                                    dfWebThickness += 1;
                                else
                                    dfWebThickness += 1.5875; // 1/16 of inch
                            }
                        }
                        else
                        {
                            if (m_DesignSystem == DesignSystem.Metric)
                                dfWebThickness += 1;
                            else
                                dfWebThickness += 1.5875; // 1/16 of inch
                        }
                    }
                }

                nNumberOfCorrections++;
            }

            // After ten failures both sizes return to their stored values, are written back, and
            // are checked once more for the report.
            if (JStatus != eJointStatus.PASSED)
            {
                dfWebThickness = dfWebThicknessOrig;
                dfFlangeThickness = dfFlangeThicknessOrig;
                intermed_Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                intermed_Report.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldChecking;
                if (nSide == 1)
                {
                    m_joint.SetJointParam(dfWebThicknessOrig, "Sec1Web");
                    m_joint.SetJointParam(dfFlangeThicknessOrig, "Sec1FlTop");
                    WeldChecking = new WeldStrengthCheck(
                        NAJoints.DoubleSideEndPlate,
                        new UnitsManager(m_joint.Units),
                        intermed_Report,
                        m_NAStandard,
                        m_DesignSystem,
                        m_dfWeldLengthOnWeb1,
                        dfWebThicknessOrig,
                        m_dfFEXX,
                        WeldingMethod,
                        dfMaterialThicknesses,
                        dfMaterialStrengths,
                        true);
                    WeldChecking.WeldLengthAdditional = m_dfWeldLengthOnFlange1;
                }
                else
                {
                    m_joint.SetJointParam(dfWebThicknessOrig, "Sec2Web");
                    m_joint.SetJointParam(dfFlangeThicknessOrig, "Sec2FlTop");
                    WeldChecking = new WeldStrengthCheck(
                        NAJoints.DoubleSideEndPlate,
                        new UnitsManager(m_joint.Units),
                        intermed_Report,
                        m_NAStandard,
                        m_DesignSystem,
                        m_dfWeldLengthOnWeb2,
                        dfWebThicknessOrig,
                        m_dfFEXX,
                        WeldingMethod,
                        dfMaterialThicknesses,
                        dfMaterialStrengths,
                        true);
                    WeldChecking.WeldLengthAdditional = m_dfWeldLengthOnFlange2;
                }
                WeldChecking.WeldThicknessAdditional = dfFlangeThicknessOrig;

                WeldChecking.doCheckMaxWeldSize = false;
                WeldChecking.StrengthCheck1Obj = true;
                JStatus = WeldChecking.Check(dfDesignForce) == CheckState.OK ? eJointStatus.PASSED : eJointStatus.ERRORED;
            }
            else
            {
                // On success both enlarged sizes are saved as joint parameters.
                if (nSide == 1)
                {
                    m_joint.SetJointParam(dfWebThickness, "Sec1Web");
                    m_joint.SetJointParam(dfFlangeThickness, "Sec1FlTop");
                }
                else
                {
                    m_joint.SetJointParam(dfWebThickness, "Sec2Web");
                    m_joint.SetJointParam(dfFlangeThickness, "Sec2FlTop");
                }
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(intermed_Report.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = intermed_Report.Chapter[intermed_Report.Chapter.Length - 1];
            
            // The listed sizes are the final ones, or the originals after a failed presize, since
            // the restore reset the locals.
            if (nTorsorsIndex == 0) // record only for the first torsors (this will be used for automatic weld thickness)
            {
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldVer_OnFlange"], Thickness = dfFlangeThickness });
                m_WeldsThickness.Add(new WeldInfo { Name = Prompts.Instance["JCheck_WeldVer_OnWeb"], Thickness = dfWebThickness });
            }
            return JStatus;
        }

        private void checkSecondaryBeamProfile(JointDesignReport Report, int nSide, bool bShowBeamSide)
        {
            // BeamSide is the side number only when requested; both callers pass false, giving 0.
            new ProfileStrengthCheck(new UnitsManager(m_joint.Units), Report, m_ProfilesData[nSide]) { BeamSide = bShowBeamSide ? nSide : 0 }.Check();
        }

        /// <summary>
        /// Builds one side's rectangular bolt pattern from joint parameters: row distances, column
        /// distances and hole sizes for three plies, shifted by the plate 2 offsets on side 2.
        /// </summary>
        private void getBoltPattern(out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows /*only for presize!*/, int nSide)
        {
            double dfBoltDiameter = m_dfBoltDiameter;
            double dfNominalBoltDiameter = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");

            // Default edge distance is the minimum-edge factor times the default nominal diameter,
            // rounded up by Utils.roundValueUp with step 5; it is used only when the parameter is
            // missing.
            double dfEdgeDistance = Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * dfNominalBoltDiameter, 5);

            double dfIntermedDistance = ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") * dfNominalBoltDiameter;
            dfIntermedDistance = Utils.roundValueUp(dfIntermedDistance, 5);

            double dfCenterDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "CenterDistance", 75.0));
            // The parameter counts bolts on one side of the center, so the pattern has twice as
            // many columns: 1 gives 2.
            int nNumberOfBoltsPerSide = 2 * Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1));

            double dfIntermedDist = Convert.ToDouble(Utils.getJointParameter(m_joint, "IntermedDist", dfIntermedDistance));
            double dfEdgeDist1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist1", dfEdgeDistance));
            double dfEdgeDist2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist2", dfEdgeDistance));

            int LayoutType = Convert.ToInt32(Utils.getJointParameter(m_joint, "Layout", 0));
            double dfDistTo1stBoltRow = Convert.ToDouble(Utils.getJointParameter(m_joint, "LayoutDist", -30.0));
            int nPlateHeightBy = Convert.ToInt32(Utils.getJointParameter(m_joint, "PlateHeightBy", 0));

            int nNoBoltsGr1 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr1", 2));
            int nNoBoltsGr2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr2", 0));
            int nNoBoltsGr3 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr3", 0));

            double dfEdgeDistance_presz = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistance", dfEdgeDistance));

            double dfDist2FirstGr = Convert.ToDouble(Utils.getJointParameter(m_joint, "Dist2FirstGr", 30.0));
            double dfDist2SecGr = Convert.ToDouble(Utils.getJointParameter(m_joint, "Dist2SecGr", 30.0));

            double dfBoltsRowsSpacingGr1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "SpacingGr1", (2 * dfIntermedDistance)));
            double dfBoltsRowsSpacingGr2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "SpacingGr2", dfIntermedDistance));
            double dfBoltsRowsSpacingGr3 = Convert.ToDouble(Utils.getJointParameter(m_joint, "SpacingGr3", dfIntermedDistance));
            double dfInnerPlateHeight = Convert.ToDouble(Utils.getJointParameter(m_joint, "EndDistance", dfEdgeDistance));
            
            double dfTopOffsetPLate2 = 0.0, dfBottomOffsetPLate2 = 0.0, dfLeftOffsetPlate2 = 0.0, dfRightOffsetPlate2 = 0.0;
            if (nSide == 2)
                computePlate2OffsetAccordingToPlate1(out dfTopOffsetPLate2, out dfBottomOffsetPLate2, out dfLeftOffsetPlate2, out dfRightOffsetPlate2);

            // Rows are the sum of the three groups; columns span both sides of the center
            // distance.
            BoltPattern = new RectangularBoltPattern(
                m_DesignSystem,
                /*number of rows*/ (nNoBoltsGr1 + nNoBoltsGr2 + nNoBoltsGr3),
                /*number of columns*/ nNumberOfBoltsPerSide,
                /*bolt diameter*/ dfBoltDiameter,
                /*bolt shape*/ 3,
                /*washer added under bolt head*/ true,
                /*washer added under nut*/ false);

            int nRows = 0, nCols = 0;
            // Row distances hold one entry per row plus the closing end distance, so the total row
            // count must stay below 50.
            double[] distRows = new double[50];

            // Layout 2 measures the first row by LayoutDist; other layouts use the edge distance,
            // or a group gap when group 1 (or groups 1 and 2) is empty.
            if (LayoutType != 2) // not along
            {
                if (nNoBoltsGr1 != 0)
                    distRows[nRows++] = dfEdgeDistance_presz + dfTopOffsetPLate2;
                else
                {
                    if (nNoBoltsGr2 != 0)
                        distRows[nRows++] = dfDist2FirstGr + dfTopOffsetPLate2;
                    else
                        distRows[nRows++] = dfDist2SecGr + dfTopOffsetPLate2;
                }
            }
            else
                distRows[nRows++] = dfDistTo1stBoltRow + dfTopOffsetPLate2;

            // Example: groups 2, 1, 0 with edge 35, spacing 150, gap 30 and end 35 give 35, 150,
            // 30, 35, four entries for three rows.
            for (int i = 1; i < nNoBoltsGr1; i++)
                distRows[nRows++] = dfBoltsRowsSpacingGr1;
            if (nNoBoltsGr2 != 0 && nNoBoltsGr1 != 0)
                distRows[nRows++] = dfDist2FirstGr;
            for (int i = 1; i < nNoBoltsGr2; i++)
                distRows[nRows++] = dfBoltsRowsSpacingGr2;
            if (nNoBoltsGr3 != 0)
            {
                if (nNoBoltsGr1 != 0 || nNoBoltsGr2 != 0)
                    distRows[nRows++] = dfDist2SecGr;
            }
            for (int i = 1; i < nNoBoltsGr3; i++)
                distRows[nRows++] = dfBoltsRowsSpacingGr3;
            // The last entry is the end distance, plus the plate 2 bottom offset on side 2.
            distRows[nRows++] = dfInnerPlateHeight + dfBottomOffsetPLate2;
            // PlateHeightBy 0 or 2 keeps the top-down order; other values reverse it, so distances
            // run from the bottom edge.
            if (nPlateHeightBy == 0 || nPlateHeightBy == 2)
            {
                for (int i = 0; i < nRows; i++)
                    BoltPattern.IntermedDistRows[i] = distRows[i];
            }
            else
            {
                for (int i = nRows - 1; i >= 0; i--)
                    BoltPattern.IntermedDistRows[nRows - 1 - i] = distRows[i];
            }

            // Columns: edge 1 plus left offset, intermediate gaps on the first side, the center
            // distance, the mirrored gaps, then edge 2 plus right offset. NoBoltsPerSide 2 gives
            // five entries for four columns.
            BoltPattern.IntermedDistCols[nCols++] = dfEdgeDist1 + dfLeftOffsetPlate2;
            for (int i = 1; i < nNumberOfBoltsPerSide / 2; i++)
                BoltPattern.IntermedDistCols[nCols++] = dfIntermedDist;
            BoltPattern.IntermedDistCols[nCols++] = dfCenterDist;
            for (int i = 1; i < nNumberOfBoltsPerSide / 2; i++)
                BoltPattern.IntermedDistCols[nCols++] = dfIntermedDist;
            BoltPattern.IntermedDistCols[nCols++] = dfEdgeDist2 + dfRightOffsetPlate2;

            int nSlottedPart = Convert.ToInt32(Utils.getJointParameter(m_joint, "SlottedPart", 0));
            int nSlottedDirection = Convert.ToInt32(Utils.getJointParameter(m_joint, "SlotDirection", 0));
            double dfSlotOffset = Convert.ToDouble(Utils.getJointParameter(m_joint, "SlotOffset", 0.0));
            double dfSlotLength = Convert.ToDouble(Utils.getJointParameter(m_joint, "SlotLength", (2 * dfNominalBoltDiameter)));

            // Three hole plies; SlottedPart 1, 3 or 5 slots ply 0, 4 or 5 slots ply 1, and 2, 3 or
            // 5 slots ply 2.
            for (int pos = 0; pos < 3/*3 is the max number of layers */; pos++)
            {
                bool bSlotted;
                if (pos == 0)
                    bSlotted = nSlottedPart == 1 || nSlottedPart == 3 || nSlottedPart == 5;
                else
                    bSlotted = pos == 1 && (nSlottedPart == 4 || nSlottedPart == 5) || pos == 2 && (nSlottedPart == 2 || nSlottedPart == 3 || nSlottedPart == 5);

                if (bSlotted)
                {
                    // Direction 0 makes a horizontal slot with a horizontal offset; any other
                    // direction makes a vertical slot.
                    if (nSlottedDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[pos] = dfSlotLength;
                        BoltPattern.Hole.VertLength[pos] = (dfBoltDiameter + m_dfHoleTolerance);
                        BoltPattern.Hole.HorizOffset[pos] = dfSlotOffset;
                        BoltPattern.Hole.VertOffset[pos] = 0.0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[pos] = (dfBoltDiameter + m_dfHoleTolerance);
                        BoltPattern.Hole.VertLength[pos] = dfSlotLength;
                        BoltPattern.Hole.HorizOffset[pos] = 0.0;
                        BoltPattern.Hole.VertOffset[pos] = dfSlotOffset;
                    }
                }
                else
                {
                    // Round holes are the bolt diameter plus the default hole tolerance in both
                    // directions.
                    BoltPattern.Hole.HorizLength[pos] = (dfBoltDiameter + m_dfHoleTolerance);
                    BoltPattern.Hole.VertLength[pos] = (dfBoltDiameter + m_dfHoleTolerance);
                    BoltPattern.Hole.HorizOffset[pos] = 0.0;
                    BoltPattern.Hole.VertOffset[pos] = 0.0;
                }
            }
        }

        /// <summary>
        /// Computes one side's web and flange weld lengths from plate height, profile dimensions,
        /// copes and the plate's vertical position, and stores them in the side's weld length
        /// fields.
        /// </summary>
        private void getWeldLengths4Presize(int nSide)
        {
            double dfWeldLcompOnFlange = 0.0, dfWeldLcompOnWeb = 0.0;
            double dfTopCopeDepth, dfTopCopeLength, dfBottomCopeDepth, dfBottomCopeLength, dfPlateHeight;
            if (nSide == 1)
            {
                dfTopCopeDepth = m_dfTopCopeDepth1;
                dfTopCopeLength = m_dfTopCopeLength1;
                dfBottomCopeDepth = m_dfBottomCopeDepth1;
                dfBottomCopeLength = m_dfBottomCopeLength1;
                dfPlateHeight = m_dfPlateHeight1;
            }
            else
            {
                dfTopCopeDepth = m_dfTopCopeDepth2;
                dfTopCopeLength = m_dfTopCopeLength2;
                dfBottomCopeDepth = m_dfBottomCopeDepth2;
                dfBottomCopeLength = m_dfBottomCopeLength2;
                dfPlateHeight = m_dfPlateHeight2;
            }

            double projOnMainBeam1 = 0.0;
            // Distance of the plate from the main beam's upper flange; side 2 adjusts it by
            // LayoutPl2: 1 adds Proj1, 2 replaces it with Proj1, 4 makes it 0.
            Utils.getDistPlFromUpperFl_SSEndPLate(m_joint, (IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[nSide], ref projOnMainBeam1);

            if (nSide == 2)
            {
                int nLayoutPlate2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "LayoutPl2", 0));
                double dfProjOnBeam1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj1", 0.0));

                if (nLayoutPlate2 == 1)
                    projOnMainBeam1 += dfProjOnBeam1;
                else if (nLayoutPlate2 == 2)
                    projOnMainBeam1 = dfProjOnBeam1;
                else if (nLayoutPlate2 == 4)
                    projOnMainBeam1 = 0;
            }

            IBeam sectBeam = (IBeam)m_joint.InputObjects[nSide];
            double tw = m_ProfilesData[nSide].tw,
                   tf = m_ProfilesData[nSide].tf,
                   h = m_ProfilesData[nSide].H,
                   b = m_ProfilesData[nSide].W;
            bool bFlangeIsIntWithWebAtTheConnection = true;

            // For T sections, tests whether the flange lies at the connection: the line along the
            // beam's Z axis is cut with its body, and if the first hit sorted by global Z equals
            // the first sorted by beam Z, the flange is taken as not at this edge.
            if (m_ProfilesData[nSide].SectionShape == "T")
            {
                IVector3d ptVector = sectBeam.PhysicalCSMid.ZAxis;
                IPoint3d ptOriginFlange = sectBeam.PhysicalCSMid.Origin;

                Vector3d ptVector2 = new Vector3dClass();
                ptVector2.Create(0, 0, 1);

                Line3d line1 = new Line3dClass();
                line1.CreateFromVectorAndPoint((Point3d)ptOriginFlange, (Vector3d)ptVector);

                try
                {
                    IPoint3dArray arrIntPoints = sectBeam.getAstModeler(eBodyContext.BC_ACTUAL).intersectWithLine((ILine3d)line1);
                    Utils.SortPoints(ref arrIntPoints, (IVector3d)ptVector2);

                    if (arrIntPoints.Count != 0)
                    {
                        IPoint3d addPt = arrIntPoints[0];

                        Utils.SortPoints(ref arrIntPoints, ptVector);
                        IPoint3d firstPt = arrIntPoints[0];
                        if (addPt.DistanceTo(firstPt) < 0.000001)
                            bFlangeIsIntWithWebAtTheConnection = false;
                    }
                }
                catch (Exception)
                {
                    // If intersection fails, the flange is taken as not at this edge when the
                    // beam's Z axis points the same way as global Z.
                    if (ptVector2.IsCodirectionalWith((Vector3d)ptVector))
                        bFlangeIsIntWithWebAtTheConnection = false;
                }
            }

            if (m_ProfilesData[nSide].SectionShape == "I" ||
                m_ProfilesData[nSide].SectionShape == "U" ||
                m_ProfilesData[nSide].SectionShape == "T" ||
                m_ProfilesData[nSide].SectionShape == "C")
            {
                // A negative projection, or one between 0 and the flange thickness, means the
                // plate does not start at the web.
                if (projOnMainBeam1 < 0 || (projOnMainBeam1 > 0 && projOnMainBeam1 < tf)) // first plate edge is higher or lower than the beam's first flange (PLATE DOES NOT COVER WEB START)
                {
                    // Example: h 400, tf 15, projection -10, plate 450 exceeds 395, so the web
                    // length is 370; with no copes and b 180, tw 9, each flange edge adds 381, 762
                    // in all.
                    if (dfPlateHeight > h - tf + Math.Abs(projOnMainBeam1) ) // both ends of the web should be welded
                    {
                        if (m_ProfilesData[nSide].SectionShape != "T")
                            dfWeldLcompOnWeb += (h - 2 * tf);
                        else
                            dfWeldLcompOnWeb += (h - tf);

                        // A top cope shortens the web weld by its depth beyond the flange; without
                        // one, the top flange edges are welded.
                        if (dfTopCopeDepth > 0.0 && dfTopCopeLength > 0.0 )//top cope
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                            (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnWeb -= (dfTopCopeDepth - tf);
                            else
                                dfWeldLcompOnWeb -= dfTopCopeDepth;
                        }
                        else
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                            (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnFlange += (2 * b - tw + 2 * tf);  // free edge = the 2x top flanges and web
                        }

                        if (dfBottomCopeDepth > 0.0 && dfBottomCopeLength > 0.0) // bot cope
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                            (m_ProfilesData[nSide].SectionShape == "T" && !bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnWeb -= (dfBottomCopeDepth - tf);
                            else
                                dfWeldLcompOnWeb -= dfBottomCopeDepth;
                        }
                        else 
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                                (m_ProfilesData[nSide].SectionShape == "T" && !bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnFlange += (2 * b - tw + 2 * tf);  // free edge = the 2x top flanges and web
                        }
                    }
                    else // first plate edge is lower than the beam's second flange (PLATE DOES NOT COVER TOTAL WIDTH OF WEB)
                    {
                        if (m_ProfilesData[nSide].SectionShape != "T" ||
                            (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                            dfWeldLcompOnWeb += dfPlateHeight - Math.Abs(projOnMainBeam1) - tf;
                        else
                            dfWeldLcompOnWeb += dfPlateHeight - Math.Abs(projOnMainBeam1);

                        if (dfTopCopeDepth > 0.0 && dfTopCopeLength > 0.0 )//top cope
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                            (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnWeb -= (dfTopCopeDepth - tf);
                            else
                                dfWeldLcompOnWeb -= dfTopCopeDepth;
                        }
                        else //if no cope is set
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                                (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnFlange += (2 * b - tw + 2 * tf);  // free edge = the 2x top flanges and web
                        }
                    }
                }
                else  // first plate edge is higher or equal with the beam's first flange (PLATE COVERS WEB START)
                {
                    // helpValue is the web height available below the plate start; a shorter plate
                    // needs no weld across its end.
                    double helpValue = 0;
                    if (m_ProfilesData[nSide].SectionShape != "T" ||
                        (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                        helpValue += h - projOnMainBeam1 - tf;
                    else
                        helpValue += h - projOnMainBeam1;

                    if (dfPlateHeight <= helpValue) // no web weld on end of first plate
                    {
                        dfWeldLcompOnWeb = dfPlateHeight;
                        if (dfTopCopeDepth > 0.0 && dfTopCopeLength > 0.0 && dfTopCopeDepth > projOnMainBeam1)
                            dfWeldLcompOnWeb -= (dfTopCopeDepth - projOnMainBeam1);//top cope

                        // With a bottom cope the web weld cannot exceed the web between the two
                        // copes.
                        if (dfBottomCopeDepth > 0.0 && dfBottomCopeLength > 0.0)//bottom cope
                        {
                            double helpDist = h - dfTopCopeDepth - dfBottomCopeDepth;
                            if (dfWeldLcompOnWeb > helpDist)
                                dfWeldLcompOnWeb = helpDist;
                        }
                    }
                    else // weld on end of plate
                    {
                        dfWeldLcompOnWeb += helpValue;
                        if (dfTopCopeDepth > 0.0 && dfTopCopeLength > 0.0 && dfTopCopeDepth > projOnMainBeam1)
                            dfWeldLcompOnWeb -= (dfTopCopeDepth - projOnMainBeam1);   //top cope

                        if (dfBottomCopeDepth > 0.0 && dfBottomCopeLength > 0.0)  //bottom cope
                        {
                            double helpDist = h - dfTopCopeDepth - dfBottomCopeDepth;
                            if (dfWeldLcompOnWeb > helpDist)
                                dfWeldLcompOnWeb = helpDist;
                        }
                        else
                        {
                            if (m_ProfilesData[nSide].SectionShape != "T" ||
                                (m_ProfilesData[nSide].SectionShape == "T" && bFlangeIsIntWithWebAtTheConnection))
                                dfWeldLcompOnFlange += (2 * b - tw + 2 * tf);  // free edge = the 2x top flanges and web
                        }
                    }
                }

                // Both sides of the web are welded, so the web length doubles: 370 becomes 740.
                dfWeldLcompOnWeb *= 2.0; // weld on both sides
            }
            else
            {// any profile shape
                // Other shapes weld around the full outer outline, moved to the beam's start
                // system; its perimeter is the web length and the flange length stays 0.
                IAugPolygon3d boundary = sectBeam.getProfType().getOuterAugPolygon(false, /*gRelTol*/ 0.0001, false, false);
                IMatrix3d Mat1 = sectBeam.getMatSysAsXY2Sys();
                IMatrix3d Mat2 = sectBeam.get_PhysicalCSAt(eBeamEnd.BEG_END).Matrix3d;

                boundary.TransformBy(Mat1);
                boundary.TransformBy(Mat2);
                dfWeldLcompOnWeb = boundary.Perimeter;
            }

            if (nSide == 1)
            {
                m_dfWeldLengthOnFlange1 = dfWeldLcompOnFlange;
                m_dfWeldLengthOnWeb1 = dfWeldLcompOnWeb;
            }
            else
            {
                m_dfWeldLengthOnFlange2 = dfWeldLcompOnFlange;
                m_dfWeldLengthOnWeb2 = dfWeldLcompOnWeb;
            }
        }

        /// <summary>
        /// Measures the cope depths and lengths of one secondary beam from its modeled body at the
        /// cut end and stores them with the plate clearance.
        /// </summary>
        private void computeCopeData(int nSide)
        {
            double topCopeLength = 0, topCopeDepth = 0, botCopeLength = 0, botCopeDepth = 0;
            IBeam mainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam secBeam = (IBeam)m_joint.InputObjects[nSide];

            ICS3d cs = null, cs2;
            eBeamEnd eBeamEnd = default;
            Line3d line1, line2;
            IPoint3d ptPt1;

            IVector3d notchNormal, secBeamUpDir, secBeamStartDir, secNormal;

            IAstModeler secModeler;

            plane normalPlane = new planeClass();
            plane vertPlane = new planeClass();
            plane horPlane = new planeClass();
            double maxDist = 0;

            secBeamStartDir = secBeam.PhysicalCSStart.XAxis;
            secBeamUpDir = secBeam.PhysicalCSStart.XAxis;
            notchNormal = secBeam.PhysicalCSStart.XAxis;
            cs2 = secBeam.PhysicalCSStart;
            // Finds the cut end and its coordinate system where the secondary beam meets the main
            // beam.
            secBeam.getCutOuterCS(true, mainBeam, -1, ref cs, ref eBeamEnd, true);

            int i = 0;
            // A shortening feature at that end replaces the notch normal and system; if several
            // match, the last one wins.
            for (i = 0; i < secBeam.getFeatures().Count; ++i)
            {
                if (secBeam.getFeatures()[i].Type == eAstCrtlObjType.AC_OBJ_BEAMSHORTENING &&
                    ((IBeamShortening)secBeam.getFeatures()[i]).BeamEnd == eBeamEnd)
                {
                    notchNormal = ((IBeamShortening)secBeam.getFeatures()[i]).Normal;
                    cs2 = ((IBeamShortening)secBeam.getFeatures()[i]).cs;
                }
            }


            // At the start end the direction vectors are reversed so they point the same way
            // relative to the cut.
            if (eBeamEnd == eBeamEnd.BEG_END)
            {
                secBeamUpDir.Multiply(-1);
                secBeamStartDir.Multiply(-1);
            }
            ptPt1 = cs2.Origin;
            // The reference point is moved 0.001 against the start direction so the section plane
            // sits just inside the beam.
            secBeamStartDir.Multiply(-0.001);
            ptPt1.Add(secBeamStartDir);

            ((IPlane)normalPlane).CreateFromPointAndNormal(ptPt1, notchNormal);
            ((IPlane)vertPlane).CreateFromPointAndNormal(secBeam.PhysicalCSMid.Origin, secBeam.PhysicalCSMid.XAxis);
            ((IPlane)horPlane).CreateFromPointAndNormal(secBeam.PhysicalCSMid.Origin, secBeam.PhysicalCSMid.ZAxis);

            IPoint3d ptOrg = secBeam.PhysicalCSMid.Origin;
            // For W, C and U shapes the top-middle reference axis replaces the mid origin as the
            // line start.
            if (m_ProfilesData[nSide].SectionShape == "W" ||
                m_ProfilesData[nSide].SectionShape == "C" ||
                m_ProfilesData[nSide].SectionShape == "U")
            {
                secBeam.getRefAxisWCS(eProfRefAxis.ProfRefAxisTopMiddle, out ptOrg, out _);
            }

            ptOrg.Project((IPlane)normalPlane, secBeamUpDir);

            line1 = new Line3dClass();
            line2 = new Line3dClass();

            secNormal = secBeam.PhysicalCSMid.ZAxis;
            secNormal.Project((IPlane)normalPlane);

            ((ILine3d)line1).CreateFromVectorAndPoint(ptOrg, secNormal);
            ((ILine3d)line2).CreateFromVectorAndPoint(secBeam.PhysicalCSMid.Origin, secNormal);

            // Two bodies are cut: the body with openings through the mid origin, and the plain
            // beam body through the reference point, both along the beam's Z axis projected into
            // the section plane.
            secModeler = secBeam.getAstModeler(eBodyContext.BC_OPENINGS);
            IAstModeler secPlineModeler = secBeam.getAstModeler(eBodyContext.BC_BEAM);
            IPoint3dArray arrIntPoints, arrIntPtsPline;
            arrIntPoints = secModeler.intersectWithLine((ILine3d)line2);
            arrIntPtsPline = secPlineModeler.intersectWithLine((ILine3d)line1);

            for (int pt2 = 0; pt2 < arrIntPoints.Count; pt2++)
                arrIntPoints[pt2].Project((IPlane)normalPlane, secBeamUpDir);

            if (arrIntPtsPline.Count > 0 && arrIntPoints.Count > 0)
            {
                // The distance between the first and last plain-body hits, taken before sorting,
                // becomes the minimum secondary beam height.
                maxDist = arrIntPtsPline[0].DistanceTo(arrIntPtsPline[arrIntPtsPline.Count - 1]);//distance between the 2 end pline pts

                Utils.SortPoints(ref arrIntPtsPline, secNormal);
                Utils.SortPoints(ref arrIntPoints, secNormal);

                // Top depth is the gap between the first plain-body hit and the first
                // body-with-openings hit, measured in the vertical plane; bottom depth uses the
                // last hits.
                secNormal = arrIntPoints[0].Subtract(arrIntPtsPline[0]);
                secNormal.Project((IPlane)vertPlane);

                topCopeDepth = secNormal.Length;

                secNormal = arrIntPoints[arrIntPoints.Count - 1].Subtract(arrIntPtsPline[arrIntPtsPline.Count - 1]);
                secNormal.Project((IPlane)vertPlane);

                botCopeDepth = secNormal.Length;
            }

            if (arrIntPoints.Count > 0)
            {
                ((ILine3d)line1).CreateFromVectorAndPoint(arrIntPoints[0], secBeamUpDir);
                IPoint3dArray arrIntPts = secPlineModeler.intersectWithLine((ILine3d)line1);

                if (arrIntPts.Count > 0)
                {
                    Utils.SortPoints(ref arrIntPts, secBeamUpDir);

                    secNormal = arrIntPts[0].Subtract(arrIntPoints[0]);
                    secNormal.Project((IPlane)horPlane);
                    topCopeLength = secNormal.Length;
                }

                ((ILine3d)line1).CreateFromVectorAndPoint(arrIntPoints[arrIntPoints.Count - 1], secBeamUpDir);
                arrIntPts = secPlineModeler.intersectWithLine((ILine3d)line1);

                if (arrIntPts.Count > 0)
                {
                    Utils.SortPoints(ref arrIntPts, secBeamUpDir);

                    secNormal = arrIntPts[0].Subtract(arrIntPoints[arrIntPoints.Count - 1]);
                    secNormal.Project((IPlane)horPlane);
                    botCopeLength = secNormal.Length;
                }
            }

            // When the stored flag for the side is 0, top and bottom values swap, so top means the
            // other face of the profile.
            if (((int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam1", 1) == 0 && nSide == 1) ||
                ((int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam2", 1) == 0 && nSide == 2))
            {
                double temp = topCopeLength;
                topCopeLength = botCopeLength;
                botCopeLength = temp;

                double dfTemp = topCopeDepth;
                topCopeDepth = botCopeDepth;
                botCopeDepth = dfTemp;
            }

            if (nSide == 1)
            {
                m_dfTopCopeDepth1 = topCopeDepth;
                m_dfTopCopeLength1 = topCopeLength;
                m_dfBottomCopeDepth1 = botCopeDepth;
                m_dfBottomCopeLength1 = botCopeLength;

                dSecBeamMinHeight1 = maxDist;

                m_dfPlateClearance1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateClearance1", 0.0));
            }
            else
            {
                m_dfTopCopeDepth2 = topCopeDepth;
                m_dfTopCopeLength2 = topCopeLength;
                m_dfBottomCopeDepth2 = botCopeDepth;
                m_dfBottomCopeLength2 = botCopeLength;

                dSecBeamMinHeight2 = maxDist;

                m_dfPlateClearance2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateClearance2", 0.0));
            }
        }

        /// <summary>
        /// Derives one side's cope sizes from parameters when geometry cannot be measured,
        /// adjusting them by main beam size and plate position and clamping negatives to 0.
        /// </summary>
        private void computeCopeData4Presize(int nSide)
        {
            IBeam mainBeam, secBeam;
            mainBeam = (IBeam)m_joint.InputObjects[0];
            secBeam = (IBeam)m_joint.InputObjects[nSide];

            double mainBeamHeight = m_ProfilesData[0].H;
            double mainBeamWidth = m_ProfilesData[0].W;
            double mainBeamWebThickness = m_ProfilesData[0].tw;
            double mainBeamFlangeThickness = m_ProfilesData[0].tf;
            double distToPlate;

            if (nSide == 1)
            {
                // Distance from main beam to cope start is the plate clearance plus the plate
                // thickness.
                distToPlate = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateClearance1", 0.0));
                distToPlate += m_dfPlateThickness1;
            }
            else
            {
                distToPlate = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateClearance2", 0.0));
                distToPlate += m_dfPlateThickness2;
            }

            double secBeamHeight = m_ProfilesData[nSide].H;
            double secBeamFlangeThickness = m_ProfilesData[nSide].tf;
            double secBeamCornerRadius = m_ProfilesData[nSide].R;
            double topCopeLength, topCopeDepth, botCopeLength, botCopeDepth;

            int topCopeSource, botCopeSource;

            if (nSide == 1)
            {
                topCopeSource = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCope1", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                botCopeSource = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCope1", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                topCopeLength = Convert.ToDouble(Utils.getJointParameter(m_joint, "TopCopeLength1", 5.0));
                topCopeDepth = Convert.ToDouble(Utils.getJointParameter(m_joint, "TopCopeDepth1", 10.0));
                botCopeLength = Convert.ToDouble(Utils.getJointParameter(m_joint, "BottomCopeLength1", 5.0));
                botCopeDepth = Convert.ToDouble(Utils.getJointParameter(m_joint, "BottomCopeDepth1", 10.0));
            }
            else
            {
                topCopeSource = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCope2", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                botCopeSource = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCope2", 0)); // 0 - no cope, 1 - automatic, 2 - via S values, 3 - by profile's height 
                topCopeLength = Convert.ToDouble(Utils.getJointParameter(m_joint, "TopCopeLength2", 5.0));
                topCopeDepth = Convert.ToDouble(Utils.getJointParameter(m_joint, "TopCopeDepth2", 10.0));
                botCopeLength = Convert.ToDouble(Utils.getJointParameter(m_joint, "BottomCopeLength2", 5.0));
                botCopeDepth = Convert.ToDouble(Utils.getJointParameter(m_joint, "BottomCopeDepth2", 10.0));
            }

            int topCopeSetting_Horiz;
            int topCopeSetting_Vert;
            int botCopeSetting_Horiz;
            int botCopeSetting_Vert;

            if (nSide == 1)
            {
                topCopeSetting_Horiz = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCopeSettingHoriz1", 1));
                topCopeSetting_Vert = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCopeSettingVert1", 1));
                botCopeSetting_Horiz = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCopeSettingHoriz1", 1));
                botCopeSetting_Vert = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCopeSettingVert1", 1));
            }
            else
            {
                topCopeSetting_Horiz = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCopeSettingHoriz2", 1));
                topCopeSetting_Vert = Convert.ToInt32(Utils.getJointParameter(m_joint, "TopCopeSettingVert2", 1));
                botCopeSetting_Horiz = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCopeSettingHoriz2", 1));
                botCopeSetting_Vert = Convert.ToInt32(Utils.getJointParameter(m_joint, "BottomCopeSettingVert2", 1));
            }

            bool bMainProfileRotated;
            Utils.isMainBeamRotated(mainBeam, secBeam, out bMainProfileRotated, true);
            bool bMainProfileRotated2;
            Utils.isMainBeamRotated(secBeam, mainBeam, out bMainProfileRotated2, true);

            // Horizontal setting 1 extends the length to the main beam flange tip, setting 2
            // shortens it to the web. Example: width 200, web 10, distance 15: setting 1 adds 80,
            // so 5 becomes 85.
            if (topCopeSetting_Horiz == 1)
                topCopeLength += (mainBeamWidth - mainBeamWebThickness) / 2 - distToPlate;
            if (topCopeSetting_Horiz == 2)
                topCopeLength -= (mainBeamWebThickness) / 2 + distToPlate;

            if (botCopeSetting_Horiz == 1)
                botCopeLength += (mainBeamWidth - mainBeamWebThickness) / 2 - distToPlate;
            if (botCopeSetting_Horiz == 2)
                botCopeLength -= (mainBeamWebThickness) / 2 + distToPlate;

            double dist2HorizFlange = 0.0;

            // Vertical adjustment runs only when both isMainBeamRotated calls report true: 0
            // centers the profiles, 1 adds the main flange thickness, 3 uses secondary flange plus
            // root radius.
            if (bMainProfileRotated)
            {
                if (!bMainProfileRotated || bMainProfileRotated2)
                {
                    if (topCopeSetting_Vert == 0) // centered
                        topCopeDepth += (-(mainBeamHeight - secBeamHeight) / 2 - dist2HorizFlange);
                    else if (topCopeSetting_Vert == 1) // edge to edge
                        topCopeDepth += (-(mainBeamHeight - secBeamHeight) / 2 + mainBeamFlangeThickness - dist2HorizFlange);
                    else if (topCopeSetting_Vert == 3) // by profile height
                        topCopeDepth = secBeamFlangeThickness + secBeamCornerRadius;
                }
            }

            if (bMainProfileRotated)
            {
                if (!bMainProfileRotated || bMainProfileRotated2)
                {
                    if (botCopeSetting_Vert == 0) // centered
                        botCopeDepth += (-(mainBeamHeight - secBeamHeight) / 2 - dist2HorizFlange);
                    else if (botCopeSetting_Vert == 1) // edge to edge
                        botCopeDepth += (-(mainBeamHeight - secBeamHeight) / 2 + mainBeamFlangeThickness - dist2HorizFlange);
                    else if (botCopeSetting_Vert == 3) // by profile height
                        botCopeDepth = secBeamFlangeThickness + secBeamCornerRadius;
                }
            }

            // Code 0 clears the cope except when both rotation flags are true.
            if (!bMainProfileRotated || (bMainProfileRotated && !bMainProfileRotated2))
            {
                if (topCopeSource == 0)  // no cope
                {
                    topCopeLength = 0.0;
                    topCopeDepth = 0.0;
                }
                if (botCopeSource == 0)  // no cope
                {
                    botCopeLength = 0.0;
                    botCopeDepth = 0.0;
                }
            }

            // Codes above 1 clear the cope here as well.
            if (topCopeSource != 0 && topCopeSource != 1)  // S values are set
            {
                topCopeLength = 0.0;
                topCopeDepth = 0.0;
            }
            if (botCopeSource != 0 && botCopeSource != 1)  // S values are set
            {
                botCopeLength = 0.0;
                botCopeDepth = 0.0;
            }

            // Negative results, e.g. setting 2 on a short cope, become 0.
            if (topCopeLength < 0)
                topCopeLength = 0;
            if (topCopeDepth < 0)
                topCopeDepth = 0;
            if (botCopeLength < 0)
                botCopeLength = 0;
            if (botCopeDepth < 0)
                botCopeDepth = 0;

            if (nSide == 1)
            {
                m_dfTopCopeDepth1 = topCopeDepth;
                m_dfBottomCopeDepth1 = botCopeDepth;
                m_dfTopCopeLength1 = topCopeLength;
                m_dfBottomCopeLength1 = botCopeLength;
            }
            else
            {
                m_dfTopCopeDepth2 = topCopeDepth;
                m_dfBottomCopeDepth2 = botCopeDepth;
                m_dfTopCopeLength2 = topCopeLength;
                m_dfBottomCopeLength2 = botCopeLength;
            }
        }

        /// <summary>
        /// Returns the vertical distance from the main beam's edge to the first bolt row, measured
        /// along the main beam's up direction and corrected for layout and plate height rules.
        /// </summary>
        private double getBoltRowsStartDistOffsetToMainBeam()
        {
            double dOffset = 0.0;
            int nLayout = Convert.ToInt32(Utils.getJointParameter(m_joint, "Layout", 0));
            int nSecondaryBeam = 1;

            // Layouts 1 and 4 measure against secondary beam 2, others against beam 1.
            if (nLayout == 1 || nLayout == 4)
                nSecondaryBeam = 2;

            Vector3d horiz = new Vector3dClass();
            horiz.Create(0, 0, 1);

            IVector3d upDirectionSecBeam;
            IVector3d horizDirectionSecBeam;

            bool bRotated;
            Utils.isMainBeamRotated(((IBeam)m_joint.InputObjects[0]), ((IBeam)m_joint.InputObjects[nSecondaryBeam]), out bRotated, true);
            // When the main beam is rotated relative to the secondary beam, its Z axis is up and Y
            // horizontal; otherwise the reverse.
            if (bRotated)
            {
                upDirectionSecBeam = ((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.ZAxis;
                horizDirectionSecBeam = ((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.YAxis;
            }
            else
            {
                upDirectionSecBeam = ((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.YAxis;
                horizDirectionSecBeam = ((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.ZAxis;
            }

            double dfAngleBetMainBeamXDirOfSecBeamUpDirOfMainBeam = ((IBeam)m_joint.InputObjects[nSecondaryBeam]).PhysicalCSMid.XAxis.GetAngle((IVector3d)horiz);

            // A secondary beam whose X axis points straight down (angle π to global Z) gives
            // offset 0.
            if (3.141592653589793 - dfAngleBetMainBeamXDirOfSecBeamUpDirOfMainBeam < 0.0001)
                return dOffset;

            Line3d vertLine = new Line3dClass();

            try
            {
                var pModeler1 = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.BC_ACTUAL);
                var pModeler2 = ((IBeam)m_joint.InputObjects[nSecondaryBeam]).getAstModeler(eBodyContext.BC_ACTUAL);

                IPoint3dArray arrIntPts;
                IPoint3d ptOrgnIntSecBeam = ((IBeam)m_joint.InputObjects[nSecondaryBeam]).PhysicalCSMid.Origin;
                vertLine.CreateFromVectorAndPoint((Point3d)ptOrgnIntSecBeam, (Vector3d)((IBeam)m_joint.InputObjects[nSecondaryBeam]).PhysicalCSMid.XAxis);
                // Reference point where the secondary beam axis meets the main beam body.
                var ptReferenceMainBeam = pModeler1.intersectWithLine((ILine3d)vertLine)[0];

                // The top hits of vertical lines through the secondary beam and the main beam
                // reference are compared after moving one into the other's plane; their distance
                // is the offset.
                vertLine.CreateFromVectorAndPoint((Point3d)ptOrgnIntSecBeam, (Vector3d)upDirectionSecBeam); // intersection point between the 2 axis is the beginning of all bolt patterns
                arrIntPts = pModeler2.intersectWithLine((ILine3d)vertLine);
                Utils.SortPoints(ref arrIntPts, (IVector3d)horiz);

                if (arrIntPts.Count > 0)
                {
                    var ptInt1 = arrIntPts[0];

                    vertLine.CreateFromVectorAndPoint((Point3d)ptReferenceMainBeam, (Vector3d)upDirectionSecBeam);
                    arrIntPts = pModeler1.intersectWithLine((ILine3d)vertLine);
                    Utils.SortPoints(ref arrIntPts, (IVector3d)horiz);
                    if (arrIntPts.Count > 0)
                    {
                        var ptInt2 = arrIntPts[0];

                        plane vertPlane = new planeClass();
                        vertPlane.CreateFromPointAndNormal((Point3d)ptInt2, (Vector3d)horizDirectionSecBeam);
                        ptInt1.Project((IPlane)vertPlane, horizDirectionSecBeam);
                        dOffset = ptInt1.DistanceTo(ptInt2);
                    }
                }
            }
            catch (Exception)
            {
                // If intersection throws, the offset is estimated from half profile heights (or
                // widths) around each beam's mid origin, using the lowest of each pair by global
                // Z.
                var bmMainBeam = ((IBeam)m_joint.InputObjects[0]);
                var bmSecBeam = ((IBeam)m_joint.InputObjects[nSecondaryBeam]);

                ICS3d cs = null;
                eBeamEnd eBeamEnd = default;
                bmSecBeam.getCutOuterCS(true, bmMainBeam, -1, ref cs, ref eBeamEnd, true);
                var ptPt1 = cs.Origin;

                IPlane normalPlane = (IPlane)new planeClass();

                normalPlane.CreateFromPointAndNormal(ptPt1, horizDirectionSecBeam);
                normalPlane.intersectWithLine((ILine3d)vertLine, out IPoint3d beginBoltPattern);

                IPoint3d ptSecBeam = ((IBeam)m_joint.InputObjects[nSecondaryBeam]).PhysicalCSMid.Origin;

                vertLine.CreateFromVectorAndPoint((Point3d)ptSecBeam, (Vector3d)((IBeam)m_joint.InputObjects[nSecondaryBeam]).PhysicalCSMid.XAxis);

                bool bVerticalPosition;
                Utils.isMainBeamRotated(bmSecBeam, bmMainBeam, out bVerticalPosition, true);

                double dHeight;
                if (bVerticalPosition)
                    dHeight = m_ProfilesData[nSecondaryBeam].H;
                else
                    dHeight = m_ProfilesData[nSecondaryBeam].W;

                IPoint3d ptNearestPointMainBeamTop = bmSecBeam.PhysicalCSMid.Origin;
                IPoint3d ptNearestPointMainBeamBottom = bmSecBeam.PhysicalCSMid.Origin;

                IVector3d vec3d = (IVector3d)new Vector3dClass();
                vec3d.setFrom(horizDirectionSecBeam);
                vec3d.Normalize();
                vec3d.Multiply(dHeight / 2);
                ptNearestPointMainBeamTop.Add(vec3d);

                vec3d.Multiply(-1);
                ptNearestPointMainBeamBottom.Add(vec3d);

                IPoint3dArray ptArrNearestPointMainBeam = (IPoint3dArray)new Point3dArrayClass();
                ptArrNearestPointMainBeam.Add(ptNearestPointMainBeamTop);
                ptArrNearestPointMainBeam.Add(ptNearestPointMainBeamBottom);

                Utils.SortPoints(ref ptArrNearestPointMainBeam, (IVector3d)horiz);
                IPoint3d nearestPointMainBeam = ptArrNearestPointMainBeam[0];

                IPoint3d ptNearestPointSecBeamTop = bmMainBeam.PhysicalCSMid.Origin;
                IPoint3d ptNearestPointSecBeamBottom = bmMainBeam.PhysicalCSMid.Origin;

                if (bRotated)
                    dHeight = m_ProfilesData[0].H;
                else
                    dHeight = m_ProfilesData[0].W;

                vec3d.Normalize();
                vec3d.Multiply(dHeight / 2);
                ptNearestPointSecBeamTop.Add(vec3d);

                vec3d.Multiply(-1);
                ptNearestPointSecBeamBottom.Add(vec3d);

                IPoint3dArray ptArrNearestPointSecBeam = (IPoint3dArray)new Point3dArrayClass();
                ptArrNearestPointSecBeam.Add(ptNearestPointSecBeamTop);
                ptArrNearestPointSecBeam.Add(ptNearestPointSecBeamBottom);

                Utils.SortPoints(ref ptArrNearestPointSecBeam, (IVector3d)horiz);
                var nearestPointSecBeam = ptArrNearestPointSecBeam[0];

                IPlane vertPlane = (IPlane)new planeClass();
                vertPlane.CreateFromPointAndNormal(nearestPointSecBeam, upDirectionSecBeam);

                IPoint3d horizIntPoint = (IPoint3d)new Point3dClass();
                horizIntPoint.setFrom(beginBoltPattern);
                horizIntPoint.orthoProject(vertPlane);

                plane horizPlane = new planeClass();
                horizPlane.CreateFromPointAndNormal((Point3d)horizIntPoint, (Vector3d)horizDirectionSecBeam);

                nearestPointMainBeam.Project((IPlane)horizPlane, horizDirectionSecBeam);
                dOffset = nearestPointMainBeam.DistanceTo(horizIntPoint);
            }

            int nPlateHeightBy = Convert.ToInt32(Utils.getJointParameter(m_joint, "PlateHeightBy", 0));
            double dfDistTo1stBoltRow = Convert.ToDouble(Utils.getJointParameter(m_joint, "LayoutDist", -30.0));

            // Layouts 3 and 4 convert LayoutDist into EdgeDistance minus LayoutDist.
            if (nLayout == 3 || nLayout == 4)
                dfDistTo1stBoltRow = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistance",
                   Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"), 5))) - dfDistTo1stBoltRow;

            // For non-along layouts, PlateHeightBy 0 or 2 subtracts the first-row distance; other
            // values add the profile height minus the plate height beyond that row.
            if (nLayout != 2) // not along
            {
                if (nPlateHeightBy == 0 || nPlateHeightBy == 2)
                    return (dOffset - dfDistTo1stBoltRow);
                else
                {
                    double hh = m_ProfilesData[nSecondaryBeam].H, helpVal = 0.0;
                    if (nSecondaryBeam == 1)
                        helpVal = hh - (m_dfPlateHeight1 - dfDistTo1stBoltRow);
                    else
                        helpVal = hh - (m_dfPlateHeight2 - dfDistTo1stBoltRow);

                    return (dOffset + helpVal);
                }
            }
            else // along
            {
                // Along layout centers the bolt lines in the profile: plate 300, end 35, distance
                // 40 give 225 of bolt lines; profile 400 gives 87.5, minus 40 for PlateHeightBy 0.
                double dfDefaultInnerPlHeight = Convert.ToDouble(Utils.getJointParameter(m_joint, "EndDistance", Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"), 5)));
                double dfHeightBoltLines = 0.0;
                dfHeightBoltLines = m_dfPlateHeight1 - dfDefaultInnerPlHeight - dfDistTo1stBoltRow;
                double dfProfHeight = m_ProfilesData[1].H;
                double dfDistBmWBt = (dfProfHeight - dfHeightBoltLines) / 2;

                if (nPlateHeightBy == 0 || nPlateHeightBy == 2)
                    dfDistBmWBt -= dfDistTo1stBoltRow;
                else
                    dfDistBmWBt -= dfDefaultInnerPlHeight;

                return (dOffset + dfDistBmWBt);
            }
        }

        /// <summary>
        /// Sets both plate widths from parameters: plate 1 by PlateLayout, plate 2 by LayoutPl2.
        /// </summary>
        private void computePlateWidth4Presize()
        {
            m_dfPlateWidth1 = 0;
            m_dfPlateWidth2 = 0;
            double dfBoltDiameter = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");

            double dfDistToBordEdge = Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * dfBoltDiameter, 5);
            double dfMinIntRowDistRule = Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") * dfBoltDiameter, 5);

            int nSizeType = Convert.ToInt32(Utils.getJointParameter(m_joint, "PlateLayout", 2));
            // 0(User defined); 1(Width of main profile); 2 (minimized width = EdgeDist1 + EdgeDist2 + 2*(num of col - 1) * IntermDist + CentralDist))

            double dfDefaultDistBetweenCentralRows = Convert.ToDouble(Utils.getJointParameter(m_joint, "CenterDistance", 75.0));
            int nNumberOfBoltsPerSide = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1));

            double dfDefaultSpacing = Convert.ToDouble(Utils.getJointParameter(m_joint, "IntermedDist", dfMinIntRowDistRule));
            double dfDefaultEdgeDistance1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist1", dfDistToBordEdge));
            double dfDefaultEdgeDistance2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist2", dfDistToBordEdge));

            switch (nSizeType)
            {
                // Case 1 adds both edge distances to the width of profile index 1.
                case 0: // User defined
                    m_dfPlateWidth1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Width", 100.0));
                    break;
                case 1: // Width of main profile
                    m_dfPlateWidth1 = dfDefaultEdgeDistance1 + dfDefaultEdgeDistance2 + m_ProfilesData[1].W;
                    break;
                // Default sums edges, center and spacings: 35 + 35 + 75 + 2 × 1 × 70 = 285 for two
                // bolts per side.
                default:
                    m_dfPlateWidth1 = (dfDefaultEdgeDistance1) + (dfDefaultEdgeDistance2) + dfDefaultDistBetweenCentralRows + 2 * (nNumberOfBoltsPerSide - 1) * dfDefaultSpacing;
                    break;
            }

            int nLayoutPlate2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "LayoutPl2", 0));

            // Plate 2 copies plate 1 (0), uses WidthPl2 (3 or 4), trims plate 1 by Proj3 and Proj4
            // (1), or trims profile 2 width by them otherwise.
            if (nLayoutPlate2 == 0)
                m_dfPlateWidth2 = m_dfPlateWidth1;
            else if (nLayoutPlate2 == 3 || nLayoutPlate2 == 4)
                m_dfPlateWidth2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "WidthPl2", 200.0));
            else if (nLayoutPlate2 == 1)
            {
                m_dfPlateWidth2 = m_dfPlateWidth1;
                double dfProj3 = 0.0, dfProj4 = 0.0;

                dfProj3 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj3", 0.0));
                dfProj4 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj4", 0.0));

                m_dfPlateWidth2 -= dfProj3 + dfProj4;
            }
            else
            {
                m_dfPlateWidth2 = m_ProfilesData[2].W;
                double dfProj3 = 0.0, dfProj4 = 0.0;

                dfProj3 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj3", 0.0));
                dfProj4 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj4", 0.0));

                m_dfPlateWidth2 -= dfProj3 + dfProj4;
            }
        }

        /// <summary>
        /// Sets both plate heights from parameters: fixed PlateHeight for PlateHeightBy 2 or 3,
        /// otherwise from bolt groups; plate 2 by LayoutPl2; layouts 1 and 4 swap the two.
        /// </summary>
        private void computePlateHeight4Presize()
        {
            m_dfPlateHeight1 = 0;
            m_dfPlateHeight2 = 0;

            int nPlateHeightBy = Convert.ToInt32(Utils.getJointParameter(m_joint, "PlateHeightBy", 0));
            double dfDefaultInnerPlHeight;
            if (nPlateHeightBy == 2 || nPlateHeightBy == 3)
            {
                m_dfPlateHeight1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateHeight", 100.0));
            }

            double dfBoltDiam = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");

            double dfMinIntRowDistRule = ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles");
            double dfDistToBordEdge = ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");

            dfMinIntRowDistRule *= dfBoltDiam;
            dfMinIntRowDistRule = Utils.roundValueUp(dfMinIntRowDistRule, 5);

            int nPlateHeight = Convert.ToInt32(Utils.getJointParameter(m_joint, "PlateHeightBy", 0));
            int nLayout = Convert.ToInt32(Utils.getJointParameter(m_joint, "Layout", 0));
            double dfDefaultDistTo1stBoltRow = Convert.ToDouble(Utils.getJointParameter(m_joint, "LayoutDist", -30.0));
            double dfDefaultPlateHeight = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateHeight", 100.0));

            int nNoBoltsGr1 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr1", 2));
            int nNoBoltsGr2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr2", 0));
            int nNoBoltsGr3 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr3", 0));

            double dfDistToFirstBoltRow = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistance", dfDistToBordEdge));
            double dfDistBetweenGroup = Convert.ToDouble(Utils.getJointParameter(m_joint, "Dist2FirstGr", 30.0));
            double dfDistBetweenGroup2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Dist2SecGr", 30.0));

            double dfBettwenRowsSpacingGroup = Convert.ToDouble(Utils.getJointParameter(m_joint, "SpacingGr1", (2 * dfMinIntRowDistRule)));
            double dfBettwenRowsSpacingGroup2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "SpacingGr2", dfMinIntRowDistRule));
            double dfBettwenRowsSpacingGroup3 = Convert.ToDouble(Utils.getJointParameter(m_joint, "SpacingGr3", dfMinIntRowDistRule));
            dfDefaultInnerPlHeight = Convert.ToDouble(Utils.getJointParameter(m_joint, "EndDistance", dfDistToBordEdge));

            // Non-along layouts sum edge, group spacings and gaps, then end distance: three rows
            // at 70 with 35 edges give 35 + 140 + 35 = 210.
            if (nPlateHeightBy != 2 && nPlateHeightBy != 3 && (nLayout == 0 || nLayout == 1 || nLayout == 3 || nLayout == 4))
            {
                if (nNoBoltsGr1 != 0)
                    m_dfPlateHeight1 += dfDistToFirstBoltRow + (nNoBoltsGr1 - 1) * dfBettwenRowsSpacingGroup;
                if (nNoBoltsGr2 != 0)
                    m_dfPlateHeight1 += dfDistBetweenGroup + (nNoBoltsGr2 - 1) * dfBettwenRowsSpacingGroup2;
                if (nNoBoltsGr3 != 0)
                    m_dfPlateHeight1 += dfDistBetweenGroup2 + (nNoBoltsGr3 - 1) * dfBettwenRowsSpacingGroup3;
                m_dfPlateHeight1 += dfDefaultInnerPlHeight;
            }
            else if (nPlateHeightBy != 2 && nPlateHeightBy != 3 && nLayout == 2) // ZIG ZAG
            {
                m_dfPlateHeight1 += dfDefaultDistTo1stBoltRow;
                if (nNoBoltsGr1 != 0)
                    m_dfPlateHeight1 += (nNoBoltsGr1 - 1) * dfBettwenRowsSpacingGroup;
                if (nNoBoltsGr2 != 0 && nNoBoltsGr1 != 0)
                    m_dfPlateHeight1 += dfDistBetweenGroup + (nNoBoltsGr2 - 1) * dfBettwenRowsSpacingGroup2;
                else if (nNoBoltsGr2 != 0 && nNoBoltsGr1 == 0)
                    m_dfPlateHeight1 += (nNoBoltsGr2 - 1) * dfBettwenRowsSpacingGroup2;
                if (nNoBoltsGr3 != 0)
                {
                    if (nNoBoltsGr1 != 0 || nNoBoltsGr2 != 0)
                        m_dfPlateHeight1 += dfDistBetweenGroup2 + (nNoBoltsGr3 - 1) * dfBettwenRowsSpacingGroup3;
                    else
                        m_dfPlateHeight1 += (nNoBoltsGr3 - 1) * dfBettwenRowsSpacingGroup3;
                }
                m_dfPlateHeight1 += dfDefaultInnerPlHeight;
            }

            int nLayoutPlate2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "LayoutPl2", 0));
            if (nLayoutPlate2 == 0)
                m_dfPlateHeight2 = m_dfPlateHeight1;
            else if (nLayoutPlate2 == 3 || nLayoutPlate2 == 4)
                m_dfPlateHeight2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "HeightPl2", 300.0));
            else if (nLayoutPlate2 == 1)
            {
                double dfProj1 = 0.0, dfProj2 = 0.0;

                dfProj1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj1", 0.0));
                dfProj2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj2", 0.0));

                m_dfPlateHeight2 = m_dfPlateHeight1 - dfProj1 - dfProj2;
            }
            else
            {
                double dfProj1 = 0.0, dfProj2 = 0.0;

                dfProj1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj1", 0.0));
                dfProj2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj2", 0.0));

                m_dfPlateHeight2 = m_ProfilesData[2].H;
                m_dfPlateHeight2 -= dfProj1 + dfProj2;
            }

            // Layouts 1 and 4 exchange the heights, matching
            // getBoltRowsStartDistOffsetToMainBeam's choice of beam 2 for those layouts.
            if (nLayout == 1 || nLayout == 4)
            {
                double switchHelper = m_dfPlateHeight1;
                m_dfPlateHeight1 = m_dfPlateHeight2;
                m_dfPlateHeight2 = switchHelper;
            }
        }

        /// <summary>
        /// Returns plate 2's edge offsets relative to plate 1 for the LayoutPl2 mode; mode 0 leaves
        /// all four at 0.
        /// </summary>
        private void computePlate2OffsetAccordingToPlate1(out double dTopOff, out double dBottomOff, out double dLeftOff, out double dRightOff)
        {
            dTopOff = 0.0;
            dBottomOff = 0.0;
            dLeftOff = 0.0;
            dRightOff = 0.0;

            int nLayout = Convert.ToInt32(Utils.getJointParameter(m_joint, "LayoutPl2", 0));
            if (nLayout == 0)
                return;

            double dfPlateHeight = Convert.ToDouble(Utils.getJointParameter(m_joint, "HeightPl2", 300.0));
            double dfPlateWidth = Convert.ToDouble(Utils.getJointParameter(m_joint, "WidthPl2", 200.0));
            double dfOffset = Convert.ToDouble(Utils.getJointParameter(m_joint, "OffsetPl2", 0.0));

            double dfProj1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj1", 0.0));
            double dfProj2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj2", 0.0));
            double dfProj3 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj3", 0.0));
            double dfProj4 = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj4", 0.0));

            // Mode 1 shrinks plate 2 by the four projections.
            if (nLayout == 1)
            {
                dTopOff = -dfProj1;
                dBottomOff = -dfProj2;
                dLeftOff = -dfProj3;
                dRightOff = -dfProj4;
            }
            else if (nLayout == 2) // Align to flange
            {
                double projOnMainBeam1 = 0.0;
                Utils.getDistPlFromUpperFl_SSEndPLate(m_joint, (IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], ref projOnMainBeam1);

                double dfDefaultDistToBordToPlate1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist1",
                   ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter") * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles")));

                double dfDefaultDistToBordToPlate2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist2",
                   ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter") * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles")));

                // Aligned to the flange: width difference 240 - 200 with equal edges puts 20 on
                // each side.
                dTopOff = projOnMainBeam1 - dfProj1;
                dBottomOff = m_dfPlateHeight2 - m_dfPlateHeight1 - dTopOff;
                dLeftOff = (m_dfPlateWidth2 - m_dfPlateWidth1) / 2 - (dfDefaultDistToBordToPlate2 - dfDefaultDistToBordToPlate1);
                dRightOff = (m_dfPlateWidth2 - m_dfPlateWidth1) / 2 + (dfDefaultDistToBordToPlate2 - dfDefaultDistToBordToPlate1);
            }
            else if (nLayout == 3) // Along the secondary beam
            {
                // Along the secondary beam: tops line up and OffsetPl2 shifts plate 2 sideways.
                dTopOff = 0.0;
                dBottomOff = m_dfPlateHeight2 - m_dfPlateHeight1;
                dLeftOff = (m_dfPlateWidth2 - m_dfPlateWidth1) / 2 + dfOffset;
                dRightOff = (m_dfPlateWidth2 - m_dfPlateWidth1) / 2 - dfOffset;
            }
            else // Centered on the secondary beam
            {
                // Remaining modes place the top by the flange distance and shift sideways by
                // OffsetPl2.
                double dfDefaultDistToBordToPlate1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist1",
                   ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter") * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles")));

                double dfDefaultDistToBordToPlate2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist2",
                   ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter") * ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles")));

                Utils.getDistPlFromUpperFl_SSEndPLate(m_joint, (IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], ref dTopOff);
                dBottomOff = m_dfPlateHeight2 - m_dfPlateHeight1 - dTopOff;
                dLeftOff = (m_dfPlateWidth2 - m_dfPlateWidth1) / 2 - (dfDefaultDistToBordToPlate2 - dfDefaultDistToBordToPlate1) + dfOffset;
                dRightOff = (m_dfPlateWidth2 - m_dfPlateWidth1) / 2 + (dfDefaultDistToBordToPlate2 - dfDefaultDistToBordToPlate1) - dfOffset;
            }
        }

        /// <summary>
        /// The main beam face touching the plates is its web when rotated relative to that side's
        /// beam, otherwise its flange.
        /// </summary>
        double getMainBeamFaceThickness(int nSide)
        {
            bool bMainProfileRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[nSide], out bMainProfileRotated, true);
            if (bMainProfileRotated)
                return m_ProfilesData[0].tw;

            return m_ProfilesData[0].tf;
        }

        /// <summary>
        /// Writes database gauge values for the type as joint parameters: plate thickness for both
        /// plates, center distance, bolts per side and IntermedDist.
        /// </summary>
        private void setGaugeValues(int nGaugeType, bool bColumBeamType)
        {
            int nNumberOfGaugeLines;
            double dfCenterDistance, dfEdgeDistance, dLineDist;
            double dfPlateThickness, dfPlateThickness2;
            int nLayout;
            bool bMainBeamRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bMainBeamRotated, true);

            Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.GetGaugeValues4EndPlateJoints(nGaugeType, out dfPlateThickness, out nNumberOfGaugeLines, out dfCenterDistance, out nLayout, out dfEdgeDistance); // resulted values after this method call;

            dfPlateThickness2 = dfPlateThickness;

            int nMaxNrOfGaugeLinesOnWeakAxis;

            // For one gauge line on an unrotated main column, the column's own gauge spacing
            // replaces a positive center distance, and bolts per side are capped by its gauge line
            // count (at least 1).
            if (nNumberOfGaugeLines == 1 && bColumBeamType && !bMainBeamRotated)
            {
                Utils.GetGaugeLinesDist((IBeam)m_joint.InputObjects[0], out dLineDist, false);
                if (dLineDist > 0 && !Utils.Equals(dLineDist, 0.0))
                    dfCenterDistance = dLineDist;

                nMaxNrOfGaugeLinesOnWeakAxis = Utils.getNumberOfGaugeLines((IBeam)m_joint.InputObjects[0]);

                if (nLayout > nMaxNrOfGaugeLinesOnWeakAxis)
                {
                    if (nMaxNrOfGaugeLinesOnWeakAxis > 0)
                        nLayout = nMaxNrOfGaugeLinesOnWeakAxis;
                    else
                        nLayout = 1;
                }
            }

            m_joint.SetJointParam(dfPlateThickness, "PlateThick1");
            m_joint.SetJointParam(dfPlateThickness2, "PlateThick2");

            m_joint.SetJointParam(dfCenterDistance, "CenterDistance");
            m_joint.SetJointParam(nLayout, "NoBoltsPerSide");

            m_joint.SetJointParam(dfEdgeDistance, "IntermedDist");

        }

        /// <summary>
        /// Rejects gauge values when any bolt lies closer to a plate side than 1.75 bolt diameters
        /// (rounded up) or a plate is wider than the main column's flange space.
        /// </summary>
        private bool verifySituation4Presize(bool bMainBeamIsColumn)
        {
            bool bGoodValues = true;

            computePlateWidth4Presize();

            m_dfBoltDiameter = Convert.ToDouble(Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")));
            bool bRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bRotated, true);

            double dfBoltDiam = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");

            double dfDftrMinDistBetweenBoltsRow = Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * dfBoltDiam, 5);
            double dfMinIntRowDistRule = Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") * dfBoltDiam, 5);

            int nSizeType = Convert.ToInt32(Utils.getJointParameter(m_joint, "PlateLayout", 2));
            // 0(User defined); 1(Width of main profile); 2 (minimized width = EdgeDist1 + EdgeDist2 + 2 * (num of col - 1) * IntermDist + CentralDist))

            double dfDistBetweenCentralRows = Convert.ToDouble(Utils.getJointParameter(m_joint, "CenterDistance", 75.0));
            int nNumberOfBoltsPerSide = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1));

            double dfDistBetweenRow = Convert.ToDouble(Utils.getJointParameter(m_joint, "IntermedDist", dfMinIntRowDistRule));

            double dfTopCopeDepth = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj3", 0.0));
            double dfBottomCopeDepth = Convert.ToDouble(Utils.getJointParameter(m_joint, "Proj4", 0.0));
            double dfDistToBordEdge1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist1", dfDftrMinDistBetweenBoltsRow));
            double dfDistToBordEdge2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDist2", dfDftrMinDistBetweenBoltsRow));
            double dfReferenceDist = 0.0, dfReferenceDist2 = 0.0, dfReferenceDist3 = 0.0, dfReferenceDist4 = 0.0;
            double dfTottalWithBoltsHorizonatlSpace = 2 * (nNumberOfBoltsPerSide - 1) * dfDistBetweenRow + dfDistBetweenCentralRows;
            double dfTopCope = 0.0;
            double dfBottomCope = 0.0;

            // Equal edge distances or user-defined widths split the free width evenly: width 285
            // minus bolt span 215 gives 35 per side.
            if (nSizeType == 0 || Utils.Equals(dfDistToBordEdge1, dfDistToBordEdge2))// sizeType == 0 -> user defined
            {
                dfReferenceDist = (m_dfPlateWidth1 - dfTottalWithBoltsHorizonatlSpace) / 2;
                dfReferenceDist2 = dfReferenceDist;
            }
            else
            {
                dfTopCope = dfDistToBordEdge1 - dfDistToBordEdge2;

                dfReferenceDist = (m_dfPlateWidth1 - dfTottalWithBoltsHorizonatlSpace) / 2 + dfTopCope;
                dfReferenceDist2 = (m_dfPlateWidth1 - dfTottalWithBoltsHorizonatlSpace) / 2 - dfTopCope;
            }

            int nLayoutPlate2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "LayoutPl2", 0));
            if (nLayoutPlate2 == 0)
            {
                dfReferenceDist3 = dfReferenceDist;
                dfReferenceDist4 = dfReferenceDist2;
            }
            else
            {
                dfBottomCope = dfTopCopeDepth - dfBottomCopeDepth;

                dfReferenceDist3 = (m_dfPlateWidth2 - dfTottalWithBoltsHorizonatlSpace) / 2 + dfBottomCope;
                dfReferenceDist4 = (m_dfPlateWidth2 - dfTottalWithBoltsHorizonatlSpace) / 2 - dfBottomCope;
            }

            // The smallest free edge of both plates is the one compared.
            double dfDefaultTerminalDist1 = Math.Min(Math.Min(dfReferenceDist, dfReferenceDist2), Math.Min(dfReferenceDist3, dfReferenceDist4));

            double dfMinTempThickness;
            // Minimum edge is 1.75 × diameter (28 for 16) rounded up with step 5 in metric or
            // 3.175 otherwise.
            if (m_DesignSystem == DesignSystem.Metric)
                dfMinTempThickness = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 5);
            else
                dfMinTempThickness = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 3.175); // 1/8".

            if (dfMinTempThickness > dfDefaultTerminalDist1 && !Utils.Equals(dfDefaultTerminalDist1, dfMinTempThickness))
                bGoodValues = false;
           
            // A column must hold both plates within its flange width, or within its clear depth
            // when rotated.
            if (bMainBeamIsColumn)
            {
                double dfInnerFlangWidth;
                if (bRotated)
                    dfInnerFlangWidth = m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf;
                else
                    dfInnerFlangWidth = m_ProfilesData[0].W;
                if ((dfInnerFlangWidth < m_dfPlateWidth1 && !Utils.Equals(dfInnerFlangWidth, m_dfPlateWidth1)) ||
                    (dfInnerFlangWidth < m_dfPlateWidth2 && !Utils.Equals(dfInnerFlangWidth, m_dfPlateWidth2)))
                    bGoodValues = false;
            }

            return bGoodValues;
        }

        private void setSituationPresizeValues()
        {
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
            Utils.useSituationParameter(m_joint, "PlateClearance1");
            Utils.useSituationParameter(m_joint, "PlateClearance2");
        }

        /// <summary>
        /// Writes presize defaults from the database by nominal depth, then computes copes, the
        /// side's bolt pattern and both plate sizes.
        /// </summary>
        private void SetPresizeValues(out RectangularBoltPattern BoltPattern, int nSide)
        {
            double dfBaseMetalThickness;
            double dfProfileHeight = m_ProfilesData[nSide].H;

            double dfBottomCopeLength;
            int nNumberOfBolts;
            dfBaseMetalThickness = Utils.getMappedNominalDepth((IBeam)m_joint.InputObjects[nSide], m_DesignSystem);

            if (Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.getGeneralPresizeValues(dfBaseMetalThickness,
                out double dfBoltsDiameter, out nNumberOfBolts, out dfBottomCopeLength))
            {
                m_joint.SetJointParam(dfBoltsDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltsDiameter;

                int nBeamPosition2 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr2", 0));
                int nBeamPosition3 = Convert.ToInt32(Utils.getJointParameter(m_joint, "NoBoltsGr3", 0));

                // Group 1 takes the bolts not already in groups 2 and 3, and only when that is
                // positive.
                if (nNumberOfBolts > (nBeamPosition2 + nBeamPosition3))
                    m_joint.SetJointParam(nNumberOfBolts - nBeamPosition2 - nBeamPosition3, "NoBoltsGr1");
                double dfTempVal = Utils.roundValueUp(ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"), 5);
                double dfEdgeDist1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "EdgeDistance", dfTempVal));

                // Presize forces layout 0 and top-down plate height, with LayoutDist set to edge
                // distance minus bottom cope length.
                m_joint.SetJointParam(0, "Layout");
                m_joint.SetJointParam(0, "PlateHeightBy");

                m_joint.SetJointParam(-dfBottomCopeLength + dfEdgeDist1, "LayoutDist");
            }

            setSituationPresizeValues();

            m_dfBoltDiameter = Convert.ToDouble(Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter));

            // Geometric cope data is required here; there is no parameter fallback on this path.
            computeCopeData(nSide);

            if (nSide == 1)
                dSecBeamMinHeight1 = dfProfileHeight - m_dfTopCopeDepth1 - m_dfBottomCopeDepth1;
            else
                dSecBeamMinHeight2 = dfProfileHeight - m_dfTopCopeDepth2 - m_dfBottomCopeDepth2;

            // Side-2 offsets in the pattern read plate sizes from before the two recomputations
            // below.
            getBoltPattern(out BoltPattern, false, nSide);//1st iteration Plate1 - left

            computePlateHeight4Presize();

            computePlateWidth4Presize();
        }
        /// <summary>
        /// Loads all settings, forces, profile data, plate sizes and materials into the fields
        /// before a check or presize; bShowLoadCaseName reflects side 2 because side 2 overwrites
        /// it.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string weldStandard;
            int nNAStandard, nLoadCase1, nLoadCase2;
            m_WeldsThickness.Clear();
            int nUFL, nConnTypes;

            Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.getConfigurationData((int)NA_Joints.AngleColumn,
                out weldStandard, out nNAStandard, out m_nDefaultUniformLoad, out nUFL, out nConnTypes, out m_nBoltCheckMethod);

            // Each stored setting is read or, when missing, initialized with the configuration
            // value.
            nNAStandard = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard));
            m_nDefaultUniformLoad = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad));
            nUFL = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFL));
            weldStandard = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", weldStandard);
            int nBoltThreadCondition;
            nBoltThreadCondition = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0));
            m_nBoltCheckMethod = 0;
            int nReportFormat = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat")));
            int nConclusionReportFormat = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat")));
            m_DisplayOptions = (AstDocReport.eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));
            m_BoltThreadCondition = nBoltThreadCondition == 0 ? eBoltThreadCondition.Normal : eBoltThreadCondition.Reduced;
            m_ConclusionReportFormat = nConclusionReportFormat == 0 ? eTextReportFormat.Long : eTextReportFormat.Short;
            m_NAStandard = nNAStandard == 0 ? NAStandard.LRFD : NAStandard.ASD;
            m_DetailedReportFormat = nReportFormat == 0 ? eDetailedReportFormat.RTF : eDetailedReportFormat.HTML;
            m_DesignSystem = DesignSystem.Metric; // replaced below with the design system of the joint
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            m_dfFEXX = Utils.getFEXXValue(weldStandard);

            int nAutomatic = 1;
            // Detailed torsors default to user load cases (0), otherwise automatic (1); a stored
            // AutomaticValues overrides this.
            if (m_joint.UseDetailedTorsors) nAutomatic = 0;

            nAutomatic = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nAutomatic));

            // this needs to be recomputed even if the torsors are automatically determined
            Utils.getBeamUniformLoadEffort(((IBeam)m_joint.InputObjects[0]) /*main beam*/, ((IBeam)m_joint.InputObjects[1]) /*secondary beam*/, m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic, out m_dfMElastic, out _);

            // Automatic mode uses one case whose shear is the beam resistance (default uniform
            // load 0), else the plastic or elastic uniform load by UFL.
            if (nAutomatic == 1)
            {
                bShowLoadCaseName = false;
                m_sCaseName1 = new string[1];
                m_dfV1 = new double[1]; m_dfP1 = new double[1];
                m_dfV1_proj = new double[1];
                m_dfP1_proj= new double[1];

                if (m_nDefaultUniformLoad == 0)
                    m_dfV1[0] = m_dfVR;
                else if (nUFL == 0)
                    m_dfV1[0] = m_dfTRPlastic;
                else m_dfV1[0] = m_dfTRElastic;
            }
            else
            {
                bShowLoadCaseName = true;

                // Otherwise forces for side 1 come from the joint's load cases; a single SimpleMax
                // case hides case names.
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out _, out m_dfP1, out m_dfV1, out m_sCaseName1, 1);

                m_dfP1_proj = new double[m_sCaseName1.Length];
                m_dfV1_proj = new double[m_sCaseName1.Length];
                if (m_sCaseName1.Length == 1 && m_sCaseName1[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            nAutomatic = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomatic = 0;

            nAutomatic = Convert.ToInt32(Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues2", nAutomatic));

            // this needs to be recomputed even if the torsors are determined
            Utils.getBeamUniformLoadEffort(((IBeam)m_joint.InputObjects[0]) /*main beam*/, ((IBeam)m_joint.InputObjects[2]) /*secondary beam*/, m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic, out m_dfMElastic, out _);

            if (nAutomatic == 1)
            {
                bShowLoadCaseName = false;
                m_sCaseName2 = new string[1];
                m_dfV2 = new double[1]; m_dfP2 = new double[1];

                m_dfV2_proj = new double[1];
                m_dfP2_proj= new double[1];

                if (m_nDefaultUniformLoad == 0)
                    m_dfV2[0] = m_dfVR;
                else if (nUFL == 0)
                    m_dfV2[0] = m_dfTRPlastic;
                else m_dfV2[0] = m_dfTRElastic;
            }
            else
            {
                bShowLoadCaseName = true;
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out _, out m_dfP2, out m_dfV2, out m_sCaseName2, 2);
                m_dfP2_proj = new double[m_sCaseName2.Length];
                m_dfV2_proj = new double[m_sCaseName2.Length];
                if (m_sCaseName2.Length == 1 && m_sCaseName2[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            // Combined arrays cover only paired cases, so their length is the shorter case count.
            m_dfV_combined = new double[System.Math.Min(m_sCaseName1.Length, m_sCaseName2.Length)];
            m_dfP_combined = new double[System.Math.Min(m_sCaseName1.Length, m_sCaseName2.Length)];

            for (int i = 0; i < Math.Min(m_sCaseName1.Length, m_sCaseName2.Length); i++)
            {
                // Projected and combined forces are derived from both sides' forces and the three
                // beam orientations.
                Utils.getCombinedForcesDataAtMain((IBeam)m_joint.InputObjects[0],
                    (IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[2],
                    m_dfP1[i], m_dfV1[i], m_dfP2[i], m_dfV2[i],
                    out m_dfP1_proj[i], out m_dfV1_proj[i],
                    out m_dfP2_proj[i], out m_dfV2_proj[i],
                    out m_dfP_combined[i], out m_dfV_combined[i]);
            }

            IPoint3d ptIntersection;
            Utils.getIntersectionPoint(m_joint.InputObjects, out ptIntersection, null);

            // Main beam data is taken at the common intersection point; secondary beams at their
            // notch point on the main beam.
            m_ProfilesData = new ProfileData[3];
            for (int i = 0; i < 3; i++) // get profiles data
            {
                if (i == 0)
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], ptIntersection);
                else
                {
                    // the points of section analysis for secondary beam, all kinds, are NOT on the initial ptIntersection because the secondary beam may be cut around the first beam
                    // section analysis for the secondary beam considers by default the points on the secondary beam axis, on the support beam extents
                    // save the cut begin/end point
                    ICS3d cs = null;
                    eBeamEnd eBeamEnd = default;
                    ((IBeam)m_joint.InputObjects[i]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref cs, ref eBeamEnd, true);
                    ILine3d line1 = (ILine3d)new Line3dClass();
                    line1.CreateFromVectorAndPoint(cs.Origin, cs.ZAxis);
                    IPoint3dArray pModelIntersect = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.BC_ACTUAL).intersectWithLine(line1);
                    Utils.SortPoints(ref pModelIntersect, cs.ZAxis);
                    IPoint3d ptPt1 = (IPoint3d)new Point3dClass();
                    ptPt1.setFrom(cs.Origin);
                    if (pModelIntersect.Count != 0)
                        ptPt1.setFrom(pModelIntersect[pModelIntersect.Count - 1]);
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], ptPt1);

                }
            }

            m_PlateMaterial1 = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            m_PlateMaterial2 = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));

            // Checking reads plate materials from created parts named as end plate or end plate
            // #1, stopping after two.
            if (bUsedForChecking) // if not presize
            {
                int n = 0;
                for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
                {
                    string strRoleName = ((IRole)m_joint.CreatedObjects[i].RoleObject).Name.ToString();
                    if (strRoleName == Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(455634 /*Endplate*/))
                    {
                        m_PlateMaterial1 = new Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        n++;
                    }
                    else if (strRoleName == Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(455634 /*Endplate*/) + "#1")
                    {
                        m_PlateMaterial2 = new Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        n++;
                    }
                    if (n == 2)
                        break;
                }
            }

            // Heights and widths come from parameters, so they are recomputed every call.
            computePlateHeight4Presize(); // computes m_dfPlateHeight1 and m_dfPlateHeight2

            computePlateWidth4Presize(); // computes m_dfPlateWidth1 and m_dfPlateWidth2

            m_dfHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");

            // Thickness and diameter reread here pick up values presize saved as joint parameters.
            m_dfPlateThickness1 = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateThick1", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness")));
            m_dfPlateThickness2 = Convert.ToDouble(Utils.getJointParameter(m_joint, "PlateThick2", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness")));

            m_dfBoltDiameter = Convert.ToDouble(Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter")));
        }
    }
}
