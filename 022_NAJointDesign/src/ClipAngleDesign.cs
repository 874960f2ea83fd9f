/*
 * Checks or presizes a joint in which one or two angle cleats connect a secondary beam to a main
 * beam, under LRFD or ASD, and writes a conclusion report and a detailed report. CheckJoint and
 * PresizeJoint both begin with setDefaultValues. It fills the per-load-case force arrays, the two
 * ProfileData entries, the angle geometry and the angle material, and the later steps read these
 * fields instead of receiving them as arguments. Cope dimensions come either from the modelled
 * geometry or from joint parameters. Bolt patterns are then rebuilt from joint parameters, and
 * each load case runs a fixed series of strength checks whose failures are folded into one status.
 * Presizing first tries gauge situations until the cleat fits, then raises bolt diameters and weld
 * sizes and writes the chosen values back as joint parameters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using AstSTEELAUTOMATIONLib;
using JointDesignUtils;
using ILine3d = AstSTEELAUTOMATIONLib.ILine3d;
using EBodyContext = AstSTEELAUTOMATIONLib.eBodyContext;
using DSCGEOMCOMLib;
using AstDocReport;

using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace NAJointDesign
{
    /// <summary>
    /// ComVisible with a fixed Guid exposes the class to COM under a stable class id, so the host
    /// can create it and call it through the three module interfaces. Joint must be set before any
    /// other member is used. Nearly every method reads its input objects through Joint: index 0 is
    /// the main beam and index 1 is the secondary beam.
    /// </summary>
    [ComVisible(true)]
    [Guid("9B3D0371-0733-48C4-A7AC-311B0D9788AD")]

    public class ClipAngleDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension   // NodeStressAppModule
    {
        /// <summary>
        /// Rebuilt with the joint's units each time GenerateReportDescription runs. GenericString
        /// returns this field, so it stays null until a report description has been generated in
        /// the current run.
        /// </summary>
        UnitFormattableString m_UnitFormattableString;
        /// <summary>
        /// Backing field of Joint. Some methods use it directly and others go through the property,
        /// so both forms reach the same object.
        /// </summary>
        private StressModuleJoint m_joint;
        /// <summary>
        /// The dialog windows handed to the host as property pages. They are kept here so that
        /// FreeUserPages and FreeUserTorsorsPage can dispose of them later.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        private TorsorsDlg m_pTorsorsPage;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;

        /// <summary>
        /// Initial values only. setDefaultValues replaces the standard, design system, thread
        /// condition, report formats and display options from the stored module settings before any
        /// check runs.
        /// </summary>
        NAStandard m_NAStandard = NAStandard.LRFD;        
        DesignSystem m_DesignSystem = DesignSystem.Metric;
        eBoltThreadCondition m_BoltThreadCondition = eBoltThreadCondition.Excluded;
        eDetailedReportFormat m_DetailedReportFormat = eDetailedReportFormat.RTF;
        eTextReportFormat m_ConclusionReportFormat = eTextReportFormat.TXT;
        eDisplayOptions m_DisplayOptions = eDisplayOptions.dispPicturesForEquations;

        /// <summary>
        /// Loaded from the configuration and module settings in setDefaultValues. It is passed as
        /// UseElasticMethod only to bolt checks on the secondary beam.
        /// </summary>
        int m_nBoltCheckMethod = 0;

        /// <summary>
        /// The three uniform-load reactions come from Utils.getBeamUniformLoadEffort in
        /// setDefaultValues. With simple torsors one of them becomes the single shear value
        /// m_dfV[0].
        /// </summary>
        double m_dfTRPlastic = 50;
        double m_dfTRElastic = 50;
        double m_dfVR = 50;
        /// <summary>
        /// m_sCaseName, m_dfV, m_dfP, m_dfP_proj and m_dfV_proj are parallel arrays indexed by load
        /// case. setDefaultValues always gives them the same length, and every check takes its case
        /// as nTorsorsIndex into them.
        /// </summary>
        string[] m_sCaseName = new string[1];
        
        double[] m_dfV =new double[1];     
        double[] m_dfP =new double[1];
        /// <summary>
        /// Projected axial and shear forces for each case, filled by
        /// Utils.getCombinedForcesDataAtMain. The main-side bolt, angle, beam and axial checks use
        /// these. The secondary bolt and weld checks use the resultant of the raw m_dfV and m_dfP.
        /// </summary>
        double[] m_dfP_proj =new double[1];
        double[] m_dfV_proj =new double[1];

        /// <summary>
        /// Replaced in setDefaultValues by Utils.getFEXXValue for the configured electrode. The
        /// weld checks and the weld size estimate in presizeWeld use it.
        /// </summary>
        double m_dfFEXX = 413.685;
        /// <summary>
        /// Stored and returned through RecalculateSimpleMaxTorsor for the host. No code in this
        /// class reads it.
        /// </summary>
        int m_nRecalculateSimpleMaxTorsor = 0;

        int m_nDefaultUniformLoad = 0;

        /// <summary>
        /// Angle thickness and the two leg lengths are set by getAngleData from the selected angle
        /// profile. LongLegSide decides which leg lies on the main beam.
        /// </summary>
        double m_dfAngleThickness;
        /// <summary>
        /// Overwritten by computeAngleLength before the checks. The weld lengths and the angle
        /// strength checks use it.
        /// </summary>
        double m_dfAngleLength = 200;
        double m_dfLegLengthOnMain;
        double m_dfLegLengthOnSec;

        /// <summary>
        /// Cope sizes on the secondary beam. They are shared state: computeCopeData or
        /// computeCopeData4Presize writes them, and checkCopedBeamWebStrength and
        /// getBoltRowsStartDistOffsetToBeam read them. checkCopedBeamWebStrength can also zero them
        /// during a run.
        /// </summary>
        double m_dfTopCopeLength = 0;
        double m_dfTopCopeDepth = 0;
        double m_dfBottomCopeLength = 0;
        double m_dfBottomCopeDepth = 0;
        /// <summary>
        /// Web height left after copes. The cope computations overwrite it, and checkBeam passes it
        /// on to BeamStrengthCheck.
        /// </summary>
        double m_dfSecBeamMinHeight = 200;

        Material m_AngleMaterial;
        /// <summary>
        /// Default hole tolerance. Every round hole, and the short side of every slot, is sized as
        /// bolt diameter plus this value.
        /// </summary>
        double m_dfHoleTolerance;
        double m_dfBoltDiameter = 16;
        /// <summary>
        /// BoltsStagger value. 1 or 2 lengthen the angle by half a vertical spacing per group, 3
        /// drops one row on the main-beam pattern, and 4 drops one row on the secondary-beam
        /// pattern.
        /// </summary>
        int m_nBoltStagger = 0;
        double m_dfCutBack = 10;
        /// <summary>
        /// Weld sizes listed in the report. GenerateReportDescription clears it, and only load case
        /// 0 adds entries, so each welded side appears once.
        /// </summary>
        List<WeldInfo> m_WeldsThickness = new List<WeldInfo>();

        /// <summary>
        /// Index 0 describes the main beam and index 1 the secondary beam. Both are rebuilt by
        /// setDefaultValues at the points it computes.
        /// </summary>
        ProfileData[] m_ProfilesData;
             
        #region Constructor/Destructor

        public ClipAngleDesign()
        {
            
        }

        ~ClipAngleDesign()
        {

        }

        #endregion

        #region INodeStressAppModule Members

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

        public string ModuleName
        {
            get
            {
                return "NA Design";
            }
        }

        public string Standard
        {
            get
            {
                return "Standard";
            }
            set
            {
            }
        }

        public bool DesignEngineAvailable()
        {
            return true;
        }
        public eJointStatus ExportJoint()
        {
            return eJointStatus.eJointStatus_Failed;
        }


        /// <summary>
        /// Does nothing when no joint is attached. Otherwise it hands itself and the joint to
        /// Utils.InitializeNAJointDesignData.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (Joint == null) return;
            Utils.InitializeNAJointDesignData(Joint, this);
        }
        /// <summary>
        /// Disposes and clears the settings and torsors dialogs created by the page getters. The
        /// simple torsors dialog has its own release method, FreeUserTorsorsPage.
        /// </summary>
        public void FreeUserPages()
        {
            if (m_pSettingsPage != null)
            {
                m_pSettingsPage.Dispose();
                m_pSettingsPage = null;
            }
            if (m_pTorsorsPage != null)
            {
                m_pTorsorsPage.Dispose();
                m_pTorsorsPage = null;
            }
        }
        public void FreeUserTorsorsPage()
        {
            if (m_SimpleTorsorsPage != null)
            {
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }
        /// <summary>
        /// Always reports the same feature name and true. The out string is overwritten whatever it
        /// held.
        /// </summary>
        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }
        public void InvalidFeature(int reserved)
        {

        }
        public string GetExportName()
        {
            return "";
        }

        public string GetImportName()
        {
            return "";
        }

        /// <summary>
        /// The file names match the ones CheckJoint and doJointPresize write: the quick report is
        /// always .txt, and the detailed report is .rtf when the stored ReportFormat is 0 and .html
        /// otherwise. As a side effect, the call also updates m_DetailedReportFormat.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if(bQuickReportFilename)
            {
                return Joint.GetModuleOutputFileName(this) + ".txt";
            }
            else
            {
                int reportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
                if (reportFormat == 0)
                {
                    this.m_DetailedReportFormat = eDetailedReportFormat.RTF;
                    return Joint.GetModuleOutputFileName(this) + ".rtf";
                }
                else
                {
                    this.m_DetailedReportFormat = eDetailedReportFormat.HTML;
                    return Joint.GetModuleOutputFileName(this) + ".html";
                }
            }
        }

        /// <summary>
        /// Check and presize are always offered, and import and export never are. Load cases are
        /// offered when the stored AutomaticValues setting equals 0.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable,
                                        out bool bPresizeAvailable,
                                        out bool bImportAvailable,
                                        out bool bExportAvailable,
                                        out bool bUseLoadCasesAvailable) 
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            // If reading AutomaticValues throws for any reason, load cases are reported as
            // available and AutomaticValues is stored as 1. Later reads then succeed.
            try
            {
                bUseLoadCasesAvailable = (int)(this.Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues")) == 0;
            }
            catch
            {
                bUseLoadCasesAvailable = true;
                this.Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }

        /// <summary>
        /// Creates the torsors dialog, gives it this module, and wraps its window handle in a rule
        /// page for the host. The dialog stays in m_pTorsorsPage until FreeUserPages disposes of
        /// it, so a second call without freeing replaces the reference.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            m_pTorsorsPage = new TorsorsDlg(false);
            m_pTorsorsPage.setJoint(this);

            RulePage RulePageResult = Joint.CreateRulePage();
            RulePageResult.title = 88136;
            RulePageResult.hWnd = m_pTorsorsPage.Handle.ToInt32();
            
            pagesRet.Add(RulePageResult);
        }

        /// <summary>
        /// Same pattern as GetUserPages for the settings dialog. It also sets the sheet prompt to
        /// the same resource number as the page title.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;
            m_pSettingsPage = new NAStandardDlg(false);
            m_pSettingsPage.setJoint(this);

            RulePage RulePageResult = Joint.CreateRulePage();
            RulePageResult.title = 88140;
            RulePageResult.hWnd = m_pSettingsPage.Handle.ToInt32();
            
            pagesSettingsRet.Add(RulePageResult);            
        }
        /// <summary>
        /// Reuses the page object supplied by the caller and only sets its window handle to the new
        /// simple torsors dialog.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();

        }

        public eJointStatus ImportJoint()
        {
            return eJointStatus.eJointStatus_Failed;
        }

        /// <summary>
        /// Starts a fresh report in the joint's units and clears m_WeldsThickness, so weld entries
        /// from an earlier run never leak in. It also rebuilds m_UnitFormattableString, which later
        /// steps reach through GenericString, so it must run before anything uses GenericString.
        /// </summary>
        JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new UnitsManager(Joint.Units));
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["ClipAngle_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(Joint.Units));

            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["ClipAngle_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        /// <summary>
        /// Full check: it loads settings and forces, builds the report header, derives copes, angle
        /// length and bolt patterns once, then runs every check for each load case. Any failing
        /// check turns the overall status to CheckFailed, and no later success restores it. Both
        /// report files are written whether the checks pass or fail.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus RetStatus = eJointStatus.eJointStatus_Failed;
            // The joint must have exactly the main and the secondary beam as input. With any other
            // count the method returns Failed before writing any report.
            if (Joint.InputObjects.Count != 2) return RetStatus;

            RetStatus = eJointStatus.eJointStatus_Checked;
            bool bShowLoadCaseName;
            // Must run first: it fills the force arrays, profiles, angle data and material that
            // every later step reads. bShowLoadCaseName is not used here.
            setDefaultValues(true, out bShowLoadCaseName);

            // A zero-filled factor array, one entry per load case, passed to addLoadingCases.
            double[] DetailedTorsorsFactor = new double[m_sCaseName.Length];

            JointDesignReport Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, Joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });
            UtilsBase.addForcesAtEdges();

            UtilsBase.addLoadingCases(Report, GenericString, DetailedTorsorsFactor, m_dfP, m_dfV, m_sCaseName);

            // When the input forces are rejected, the method returns Failed before computing any
            // geometry or running any strength check.
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
            {
                return eJointStatus.eJointStatus_Failed;
            }

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, Joint, this, m_DetailedReportFormat, "NAClipAngle_NSAModule");

            // Any exception from measuring the copes on the model falls back to cope sizes derived
            // from the joint parameters. The later checks therefore always have cope values.
            try {computeCopeData();}     
                catch (Exception) { computeCopeData4Presize();}
            computeAngleLength();
            // WeldedAt decides which sides are bolted or welded. With 0 both sides are bolted,
            // with 1 the main side is welded, with 2 the secondary side is welded, and with 3 both
            // sides are welded. The bolt-pattern builders zero the pattern on a welded side.
            int nWeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);

            RectangularBoltPattern BoltPatternOnMain;
            getBoltPatternOnMainBeam(out BoltPatternOnMain);
            RectangularBoltPattern BoltPatternOnSec;
            getBoltPatternOnSecBeam(out BoltPatternOnSec);

            // Each load case gets its own load-case section and repeats the same series of
            // chapters. Because the shared status is only ever lowered, one failing case fails the
            // whole joint.
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                Report.AddLoadCase(GenericString.Format(JointDesignUtils.Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                // Profile checking
                Report.AddChapter(JointDesignUtils.Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report);

                // Bolt checking
                if (nWeldPlace == 0 || nWeldPlace == 2)
                {
                    if (checkBoltsOnMain(Report, BoltPatternOnMain, i) == eJointStatus.eJointStatus_CheckFailed) 
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }
                // Bolt checking
                if (nWeldPlace == 0 || nWeldPlace == 1)
                {
                    if (checkBoltsOnSec(Report, BoltPatternOnSec, i) == eJointStatus.eJointStatus_CheckFailed) 
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }

                // Angle checkings
                if (checkAngleOnMain(Report, BoltPatternOnMain, i) == eJointStatus.eJointStatus_CheckFailed) 
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;
                if (checkAngleOnSec(Report, BoltPatternOnSec, i) == eJointStatus.eJointStatus_CheckFailed)
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;

                if (checkBeam(Report, BoltPatternOnSec, i) == eJointStatus.eJointStatus_CheckFailed)
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;

                if (checkCopedBeamWebStrength(Report, i) == eJointStatus.eJointStatus_CheckFailed)
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;

                if (nWeldPlace == 1 || nWeldPlace == 3)
                {
                    if (checkWeldOnMain(Report, i) == eJointStatus.eJointStatus_CheckFailed)
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }

                if (nWeldPlace == 2 || nWeldPlace == 3)
                {
                    if (checkWeldOnSec(Report, i) == eJointStatus.eJointStatus_CheckFailed)
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }

                //Axial load
                bool bPryingCheck = true;
                // When the angle is welded to the main beam (1 or 3), prying is skipped in the
                // axial check. When it is welded to the secondary beam (2 or 3), the angle's own
                // axial strength is skipped.
                bool bAngleStrengthOnAxialLoad = true;
                if(nWeldPlace == 1 || nWeldPlace == 3)
                    bPryingCheck = false;
                if(nWeldPlace == 2 || nWeldPlace == 3)
                    bAngleStrengthOnAxialLoad = false;


                // The axial-load check runs only for tension. The projected axial force must be
                // above zero and not equal to zero under Utils.Equals, so compression and
                // near-zero values skip it.
                if((m_dfP_proj[i] > 0) && !(Utils.Equals(m_dfP_proj[i], 0)))
                    if (checkAxialLoad(Report, BoltPatternOnMain, BoltPatternOnSec, bPryingCheck, bAngleStrengthOnAxialLoad, i) == eJointStatus.eJointStatus_CheckFailed)
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
            }

            // Capacity values are pushed back to the joint and summarised before the conclusion,
            // so the conclusion and the reports include them.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            // Write conlusion            
            UtilsBase.addConclusion(Report, RetStatus);

            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            // The quick report always goes to the .txt name. Only its content style changes with
            // the conclusion format.
            if (m_ConclusionReportFormat == eTextReportFormat.TXT)
                Report.GenerateConclusionReport(Joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(Joint.GetModuleOutputFileName(this) + ".txt");

            // RTF or HTML detailed output, with the extension chosen to match what
            // GetLastReportFilename returns.
            if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                Report.GenerateDetailedRTFReport(Joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(Joint.GetModuleOutputFileName(this) + ".html");

            return RetStatus;
        }

        /// <summary>
        /// Presize: it loads settings, steps through gauge situations until one fits the beams,
        /// then runs doJointPresize. Like CheckJoint, it needs exactly two input objects.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            if (Joint.InputObjects.Count != 2) return eJointStatus.eJointStatus_Failed;

            bool bShowLoadCaseName;
            setDefaultValues(false, out bShowLoadCaseName);

            // With no load cases, the method only runs checkInputForces on a fresh report
            // description and returns Failed without presizing.
            if (m_sCaseName.Length == 0)
            {
                UtilsBase.checkInputForces(GenerateReportDescription(), Joint, this, m_DetailedReportFormat, m_sCaseName);
                return eJointStatus.eJointStatus_Failed;
            }

            bool bMainBeamIsColumn = false;
            Vector3dClass VZ = new Vector3dClass();
            VZ.Create(0,0,1);
            // The main beam is treated as a column when its mid-section X axis is parallel to
            // global Z within a tolerance of 0.1. That changes both the first gauge type and the
            // fit test.
            bMainBeamIsColumn = VZ.IsParallelTo(((IBeam)Joint.InputObjects[0]).PhysicalCSMid.XAxis, 0.1);

            // The host supplies the starting gauge type. The loop below tries that type and then
            // higher ones up to 2. Starting at 0 tries 0, 1 and 2, while starting at 2 tries only
            // 2.
            int nSitationType = AstorJointsCalculation.Instance.GetGaugeType4ClipAngles(1, bMainBeamIsColumn);
            bool bTestSituation = true;
            // Each pass writes that situation's angle and gauge parameters into the joint before
            // testing them. If no situation fits, the last one tried stays in place and presizing
            // still continues with it.
            do
            {
                setGaugeValues(nSitationType, bMainBeamIsColumn);
                bTestSituation = verifySituation4Presize(bMainBeamIsColumn);
                nSitationType ++;
            }
            while (!bTestSituation && nSitationType <= 2);

            return doJointPresize();   
        }

        /// <summary>
        /// Shows the clip angle parameter dialog modally. bReadOnly is passed through so the dialog
        /// can block edits.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly) 
        {
            ClipAngleParametersDlg AngleParametersDlg = new ClipAngleParametersDlg();
            AngleParametersDlg.setJoint(this, bReadOnly);
            AngleParametersDlg.ShowDialog();
        }

        #endregion
        #region INodeStressAppModuleExtension members

        /// <summary>
        /// Plain get and set of m_nRecalculateSimpleMaxTorsor for the host.
        /// </summary>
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
        /// Hands the host the fixed list of joint parameter names this module declares as used. The
        /// Array reference is replaced with a new string array.
        /// </summary>
        public void GetUsedParameters(ref Array pUsedParams)
        {
            string[] sUsedParameters = new string[]
            {
                "AlignToSlope",
                "AngleLength",
                "AngleSize",
                "BoltsDiameter",
                "BoltsStagger",
                "BottomCope",
                "BottomCopeDepth",
                "BottomCopeLength",
                "BottomCopeSetting4Depth",
                "BottomCopeSetting4Length",
                "CutBack",
                "HorizSetOutMain",
                "HorizSetOutSec",
                "LongLegSide",
                "MainHorizBackMark",
                "MainHorizSpacing",
                "MainSlotDirection",
                "MainSlotLength",
                "MainSlotOffset",
                "MainSlottedParts",
                "NoAngles",
                "NoBoltsMainHoriz",
                "NoBoltsSecHoriz",
                "SecClearance",
                "SecHorizBackMark",
                "SecHorizSpacing",
                "SecSlotDirection",
                "SecSlotLength",
                "SecSlotOffset",
                "SecSlottedParts",
                "TopCope",
                "TopCopeDepth",
                "TopCopeLength",
                "TopCopeSetting4Depth",
                "TopCopeSetting4Length",
                "VertDistToFirstGr",
                "VertEdgeDist",
                "VertEndDist",
                "VertNoBoltsGr1",
                "VertNoBoltsGr2",
                "VertSetOut",
                "VertSetOutDist",
                "VertSpacingGr1",
                "VertSpacingGr2",
                "WeldedAt",
                "WeldSizeMain",
                "WeldSizeSec"
            };
            pUsedParams = sUsedParameters;
        }
        
        #endregion
        #region Private methods
        /// <summary>
        /// Shortcut to m_UnitFormattableString. It is only valid after GenerateReportDescription
        /// has run.
        /// </summary>
        private UnitFormattableString GenericString => m_UnitFormattableString;

        /// <summary>
        /// Checks the bolts through the main-beam leg under the projected shear and, for tension,
        /// combined tension and shear. The connected plates are the angle and either the main
        /// beam's web, when rotated, or its flange. Once a step fails, the later steps still run so
        /// that the report receives their chapters, but the status stays CheckFailed.
        /// </summary>
        private eJointStatus checkBoltsOnMain(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus RetStatus;
            double[] Fu = new double[2];
            double[] tp = new double[2];
            tp[0] = m_dfAngleThickness;
            bool Rotated = false;
            Utils.isMainBeamRotated((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], out Rotated, true);
            // When Utils.isMainBeamRotated reports a rotated main beam, the bolts bear on its web
            // thickness instead of its flange thickness.
            if (Rotated == true)
                tp[1] = m_ProfilesData[0].tw;
            else
                tp[1] = m_ProfilesData[0].tf;
            Fu[0] = m_AngleMaterial.Fu;
            Fu[1] = m_ProfilesData[0].Material.Fu;

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_BoltCheckingOnMain"]);
            BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, Fu, tp, true, 0);
            // NoAngles 0 means two cleats, so the check treats two identical connected objects.
            // Any other value means a single cleat.
            Check.NumberOfIdenticalConnObjs = ((int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0) ? 2 : 1;
            Check.BoltVerticalTopOffset[0] = 0;
            Check.BoltVerticalTopOffset[1] = 0;
            Check.BoltHorizontalLeftOffset[0] = 0;
            Check.BoltHorizontalLeftOffset[1] = 0;
            Check.ThreadCondition = m_BoltThreadCondition;
            Check.BoltStandard = (string)Utils.getJointParameter(Joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            Check.BoltMaterial = (string)Utils.getJointParameter(Joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            // Geometric conditions are verified while both vertical offsets are still 0. The real
            // offset from the beam top is applied only after verification, for the strength check.
            Check.VerfiyConditions = false;
            RetStatus = Check.VerifyConditions() == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;

            // Offset of the first bolt row from the beam reference for the main side. It includes
            // the level difference between the two beam tops, computed in
            // getBoltRowsStartDistOffsetToBeam.
            Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, true);
            
            // A projected axial force at or below zero counts as shear only. That flag tells
            // BoltStrengthCheck that no tension is present.
            if((m_dfP_proj[nTorsorsIndex]<0) || Utils.Equals(m_dfP_proj[nTorsorsIndex],0))
                Check.OnlyShearForceExists = true;
            
            // The shear check always runs. Its result replaces the status only if the conditions
            // passed, so a failed condition keeps CheckFailed while the report still gets the
            // shear chapter.
            if(RetStatus==eJointStatus.eJointStatus_Checked ) RetStatus = Check.Check(m_dfV_proj[nTorsorsIndex], 0, 0, 0) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                else
                    Check.Check(m_dfV_proj[nTorsorsIndex], 0, 0, 0);

            // The combined tension and shear check runs only when there is real tension. Its
            // result again only counts if nothing failed before.
            if ((m_dfP_proj[nTorsorsIndex]>0) && !(Utils.Equals(m_dfP_proj[nTorsorsIndex],0)))
                if (RetStatus == eJointStatus.eJointStatus_Checked) RetStatus = Check.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                else
                    Check.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);

            return RetStatus;
        }

        /// <summary>
        /// Checks the bolts through the secondary-beam leg, with the angle and the secondary web as
        /// plates. The bolt pattern is shifted by the cope-aware row offset and by the cutback.
        /// </summary>
        private eJointStatus checkBoltsOnSec(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double[] Fu = new double[2];
            double[] tp = new double[2];
            tp[0] = m_dfAngleThickness;            
            tp[1] = m_ProfilesData[1].tw;
            Fu[0] = m_AngleMaterial.Fu;
            Fu[1] = m_ProfilesData[1].Material.Fu;

            double dAngle = 0;
            // The direction of the combined force at the secondary beam is computed with slope
            // alignment on when AlignToSlope is nonzero. The resulting angle is passed into
            // BoltStrengthCheck.
            if ((int)Utils.getJointParameter(Joint, "AlignToSlope", 0) == 0) Utils.getCombinedForcesAngleAtSecondary((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dAngle);
                else Utils.getCombinedForcesAngleAtSecondary((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dAngle);

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_BoltCheckingOnSecondary"]);
            BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, Fu, tp, false, dAngle);
            Check.NumberOfIdenticalConnObjs = ((int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0) ? 2 : 1;
            Check.BoltVerticalTopOffset[0] = 0;
            Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, false);

            Check.BoltHorizontalLeftOffset[0] = 0;
            // The horizontal left offset is the negative cutback, so the bolt columns are measured
            // from the beam end before it is cut back.
            Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack;
            
            Check.ThreadCondition = m_BoltThreadCondition;
            Check.BoltStandard = (string)Utils.getJointParameter(Joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm")); 
            Check.BoltMaterial = (string)Utils.getJointParameter(Joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            Check.UseElasticMethod = m_nBoltCheckMethod;

            if ((m_dfP[nTorsorsIndex] < 0) || Utils.Equals(m_dfP[nTorsorsIndex], 0))
                Check.OnlyShearForceExists = true;

            // The first argument is the resultant of raw shear and axial force: for example V = 30
            // and P = 40 give 50. The projected values and raw shear follow.
            if (Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) != CheckState.stateOK)
                return eJointStatus.eJointStatus_CheckFailed;
            else
                return eJointStatus.eJointStatus_Checked;
        }

        /// <summary>
        /// Checks the main-beam leg of the angle under the projected shear. The leg-length argument
        /// is taken from m_ProfilesData[0].H. Prying is considered only when that leg is bolted.
        /// </summary>
        private eJointStatus checkAngleOnMain(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double Fu = 0, Fy = 0;
            Fu = m_AngleMaterial.Fu;
            Fy = m_AngleMaterial.Fy;
            double dfLegLength = m_ProfilesData[0].H;

            bool bPryingCheck = true;

            int nWeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);
            if (nWeldPlace == 1 || nWeldPlace == 3)
                bPryingCheck = false;            

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_AngleCheckingOnMainBeam"]);
            AngleStrengthCheck Check = new AngleStrengthCheck(new UnitsManager(Joint.Units), Report, m_NAStandard, BoltPattern, m_dfAngleThickness, dfLegLength, bPryingCheck, m_dfAngleLength, Fu, Fy, true);
            Check.NumberOfIdenticalConnObjs = ((int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0) ? 2 : 1;
            if (Check.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.stateOK)
                return eJointStatus.eJointStatus_CheckFailed;
            else
                return eJointStatus.eJointStatus_Checked;
        }

        /// <summary>
        /// Same check for the secondary leg, using m_ProfilesData[1].H. Prying is dropped when the
        /// angle is welded to the secondary beam (WeldedAt 2 or 3).
        /// </summary>
        private eJointStatus checkAngleOnSec(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double Fu = 0, Fy = 0;
            Fu = m_AngleMaterial.Fu;
            Fy = m_AngleMaterial.Fy;
            double dfLegLength = m_ProfilesData[1].H;

            bool bPryingCheck = true;

            int nWeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);
            if (nWeldPlace == 2 || nWeldPlace == 3)
                bPryingCheck = false;            

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_AngleCheckingOnSecBeam"]);
            AngleStrengthCheck Check = new AngleStrengthCheck(new UnitsManager(Joint.Units), Report, m_NAStandard, BoltPattern,
                                                              m_dfAngleThickness, dfLegLength, bPryingCheck, m_dfAngleLength,
                                                              Fu, Fy, false);
            Check.NumberOfIdenticalConnObjs = ((int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0) ? 2 : 1;
            if (Check.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.stateOK)
                return eJointStatus.eJointStatus_CheckFailed;
            else
                return eJointStatus.eJointStatus_Checked;
        }

        /// <summary>
        /// Loads every setting and input the checks need. It reads the configuration defaults,
        /// overlays the module's stored values, builds the per-case forces and projections, then
        /// the two profiles, the angle data, the angle material and the bolt parameters.
        /// bShowLoadCaseName is false for simple torsors and for a single case named with the
        /// SimpleMax prefix.
        /// </summary>
        void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string weldElectrode;
            int nNAStandard, nUFLType, nBoltThreadCondition, nMomentType;
            // The configuration supplies the starting values, including m_nDefaultUniformLoad and
            // m_nBoltCheckMethod directly. The calls below then use each of these values as the
            // fallback for the module-specific setting.
            AstorJointsCalculation.Instance.getConfigurationData(1, out weldElectrode, out nNAStandard, out m_nDefaultUniformLoad, out nUFLType, out nMomentType, out m_nBoltCheckMethod);

            // Each stored module setting is read through GetOrInitJointNSAModuleSpecificData with
            // the configuration or defaults value as fallback. BoltThreadCondition falls back to 0
            // rather than to a configuration value.
            nNAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            weldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", weldElectrode);
            nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nconclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));


            // The integer settings are mapped to enums: 0 selects Excluded threads, TXT
            // conclusion, LRFD and RTF report, and any other value selects the alternative.
            if(nBoltThreadCondition == 0)
                m_BoltThreadCondition = eBoltThreadCondition.Excluded;
            else
                m_BoltThreadCondition = eBoltThreadCondition.Included;

            if (nconclusionReportFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.TXT;
            else
                m_ConclusionReportFormat = eTextReportFormat.HTML;

            if (nNAStandard==0)
                m_NAStandard = NAStandard.LRFD;
            else
                m_NAStandard = NAStandard.ASD;

            if (nReportFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.RTF;
            else
                m_DetailedReportFormat = eDetailedReportFormat.HTML;

            // Reset to Metric before Utils.getDesignSystem, so the joint's design system replaces
            // it only when that call assigns one.
            m_DesignSystem = DesignSystem.Metric;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            m_dfFEXX = Utils.getFEXXValue(weldElectrode);

            // The starting mode depends on whether the joint uses detailed torsors. The stored
            // AutomaticValues setting then overrides it: 1 selects a single simple case, and any
            // other value computes efforts from the joint's loading cases.
            int nTorsorsType = 1; // 0 - detailed torsors; 1 - simple torsors.
            if (m_joint.UseDetailedTorsors) nTorsorsType = 0;
            nTorsorsType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nTorsorsType); // 0 - automatic values; 1 - manual values.
            // The three uniform-load reactions are always computed, even when detailed load cases
            // are used later.
            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out _, out _, out _);
            // Simple mode rebuilds all five arrays with exactly one case and zero axial force.
            // Every later loop therefore runs once.
            if (nTorsorsType == 1)
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];

                // Shear choice for the single case: the reaction m_dfVR when DefaultUniformLoad is
                // 0, otherwise the plastic or elastic uniform-load value chosen by UFLType 0 or
                // non-zero.
                if (m_nDefaultUniformLoad == 0)
                    m_dfV[0] = m_dfVR;
                else if (nUFLType == 0)
                    m_dfV[0] = m_dfTRPlastic;
                else
                    m_dfV[0] = m_dfTRElastic;
                m_dfP[0] = 0;
            }
            else
            {
                bShowLoadCaseName = true;
                double[] dfDetailedRatio;
                // Replaces m_dfP, m_dfV and m_sCaseName with the joint's loading-case efforts. The
                // two projection arrays are then sized to the new case count so that the arrays
                // stay parallel.
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out dfDetailedRatio, out m_dfP, out m_dfV, out m_sCaseName, 1);
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];

                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            // Projects every case's axial and shear force into the main beam's frame. The results
            // fill m_dfP_proj and m_dfV_proj, which most checks use.
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                double VAngle = 0;
                Utils.getCombinedForcesDataAtMain((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], null, m_dfP[i], m_dfV[i], 0, 0, out m_dfP_proj[i], out m_dfV_proj[i], out VAngle, out _, out _, out _);
            }

            // The main beam's profile data are taken at the intersection point of the two input
            // beams.
            Utils.getIntersectionPoint(Joint.InputObjects, out IPoint3d intersPoint, null);
            m_ProfilesData = new ProfileData[2];

            // The secondary beam's data must be taken at its outer end against the main beam, so
            // index 1 is built differently from index 0.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                    m_ProfilesData[i] = new ProfileData((IBeam)Joint.InputObjects[i], intersPoint);
                else
                {
                    // A line through the cut outer CS origin along its Z axis is intersected with
                    // the main beam body. After sorting along that axis, the last hit is used, and
                    // the cut origin itself is used when nothing is hit.
                    ICS3d cs = null;
                    eBeamEnd BeamEnd = default(eBeamEnd);
                    ((IBeam)Joint.InputObjects[i]).getCutOuterCS(true, (IBeam)Joint.InputObjects[0], -1, ref cs, ref BeamEnd, true);
                    ILine3d Line = new Line3dClass();
                    Line.CreateFromVectorAndPoint(cs.Origin, cs.ZAxis);

                    IPoint3dArray OuterIntersection = ((IBeam)Joint.InputObjects[0]).getAstModeler((EBodyContext)3).intersectWithLine(Line);
                    Utils.SortPoints(ref OuterIntersection, cs.ZAxis);
                    IPoint3d OuterEnd = new Point3dClass();
                    OuterEnd.setFrom(cs.Origin);
                    if (OuterIntersection.Count != 0)
                        OuterEnd.setFrom(OuterIntersection[OuterIntersection.Count - 1]);
                    m_ProfilesData[i] = new ProfileData((IBeam)Joint.InputObjects[i], OuterEnd);
                }
            }

            getAngleData();
            // The default angle material is used unless checking finds a created cleat. Only the
            // first object whose role is Angle_Cleat#1 or Angle_Cleat#2 supplies the material, so
            // presizing always uses the default.
            m_AngleMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(200, "Material"));
            if (bUsedForChecking)
            {
                for (int i = 0; i < Joint.CreatedObjects.Count; i++)
                {
                    string n = Joint.CreatedObjects[i].RoleObject.Name.ToString();
                    if (n == "Angle_Cleat#1" || n == "Angle_Cleat#2")
                    {
                        m_AngleMaterial = new Material(((IEqualPartObject)Joint.CreatedObjects[i]).Material.ToString());
                        break;
                    }
                }
            }

            // Bolt inputs are read last. The diameter falls back to the defaults value, and the
            // cutback falls back to 10 or 12.7 as chosen by Utils.getUnitDependentValue.
            m_dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");            
            m_dfBoltDiameter = (double)Utils.getJointParameter(Joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            m_nBoltStagger = (int)Utils.getJointParameter(Joint, "BoltsStagger", 0);
            m_dfCutBack = (double)Utils.getJointParameter(Joint, "CutBack", Utils.getUnitDependentValue(Joint, 10, 12.7));
        }

        /// <summary>
        /// Adds the secondary profile strength chapter to the report. Its result does not affect
        /// the joint status.
        /// </summary>
        private void checkSecondaryBeamProfile(JointDesignReport Report)
        {
            ProfileStrengthCheck ProfileCheck = new ProfileStrengthCheck(new UnitsManager(Joint.Units), Report, m_ProfilesData[1]);
            ProfileCheck.Check();
        }

        /// <summary>
        /// Builds the bolt grid in the main-beam leg from joint parameters: the vertical rows of
        /// group 1 and optional group 2, the horizontal columns, the edge distances and the hole or
        /// slot sizes for the cleat (index 0) and the beam (index 1). Rebuilding is cheap, and
        /// presizeBolts relies on it after changing m_dfBoltDiameter.
        /// </summary>
        void getBoltPatternOnMainBeam(out RectangularBoltPattern BoltPattern)
        {
            double Dbt = m_dfBoltDiameter;
            // Back mark from the main beam. When HorizSetOutMain is non-zero it is read as a total
            // across both cleats, and half of it minus half the secondary web gives the distance
            // from the secondary web face.
            double angleBeamDist = (double)Utils.getJointParameter(Joint, "MainHorizBackMark", Utils.getUnitDependentValue(Joint, 100, 4 * 25.4));
            int nHorizSetOut = (int)Utils.getJointParameter(Joint, "HorizSetOutMain", 1);
            double secClearance = Math.Max((double)Utils.getJointParameter(Joint, "SecClearance", 0.0), 0);
            // With HorizSetOutMain equal to 2, the clearance comes from the angle's gauge data
            // through computeDistCleat2Sec instead of SecClearance. Negative values are clamped to
            // 0 either way.
            if (nHorizSetOut == 2)
                secClearance = Math.Max(computeDistCleat2Sec(), 0);
            if (nHorizSetOut != 0)
                angleBeamDist = (angleBeamDist - m_ProfilesData[1].tw) * 0.5;

            int nbHbt = (int)Utils.getJointParameter(Joint, "NoBoltsMainHoriz", 1);            
            double vertEndDist = (double)Utils.getJointParameter(Joint, "VertEdgeDist", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            double vertDist2First = (double)Utils.getJointParameter(Joint, "VertDistToFirstGr", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            double Sbth = (double)Utils.getJointParameter(Joint, "MainHorizSpacing", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            int nbVbt1 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr1", 3);            
            // Stagger option 3 removes one row from group 1 on the main leg only, so a 3-row group
            // becomes 2 rows here.
            if (m_nBoltStagger == 3)
                nbVbt1--;
            double Sbtv1 = (double)Utils.getJointParameter(Joint, "VertSpacingGr1", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            int nbVbt2 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr2", 0);
            double Sbtv2 = (double)Utils.getJointParameter(Joint, "VertSpacingGr2", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            double vertNotch = (double)Utils.getJointParameter(Joint, "VertEndDist", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            // Distance from the last bolt column to the leg toe. For example: leg 90, clearance 0,
            // back mark 100 with set-out 1 and secondary web 8 give 46, so one column leaves 90 -
            // 46 = 44, and a second column at spacing 50 would leave -6.
            double lastBoltDist = m_dfLegLengthOnMain + secClearance - angleBeamDist - Sbth * (nbHbt - 1);

            int OnSlottedParts = (int)Utils.getJointParameter(Joint, "MainSlottedParts", 0); /// 0-no slot, 1-slots in sec beam, 2-slot in cleat, 3-slots in both 
            int SlotDirection = (int)Utils.getJointParameter(Joint, "MainSlotDirection", 0);
            double SlottedOffset = (double)Utils.getJointParameter(Joint, "MainSlotOffset", 0.0);
            double SlottedLength = (double)Utils.getJointParameter(Joint, "MainSlotLength", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));

            // The total row count is group 1 plus group 2, and the last argument sets two plates.
            // That matches the two-entry hole arrays filled below.
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nbVbt1 + nbVbt2, nbHbt, Dbt, 2);
            BoltPattern.evT = vertEndDist;

            // IntermedDistRows[i] is the gap above row i. Rows 1 to n1-1 of group 1 use Sbtv1, the
            // first row of group 2 sits vertDist2First below, and the extra last entry holds the
            // distance from the final row to the angle end.
            for (int i = 1; i < nbVbt1; i++)
            {
                BoltPattern.IntermedDistRows[i] = Sbtv1;
            }
            // With three group-1 rows and no group 2, entries 1 and 2 hold Sbtv1, and entry 3
            // holds the end distance vertNotch.
            if (nbVbt2>0)
            {
                BoltPattern.IntermedDistRows[nbVbt1] = vertDist2First;
                for (int i = 1; i < nbVbt2; i++)
                {
                    BoltPattern.IntermedDistRows[nbVbt1 + i] = Sbtv2;
                }
            }
            BoltPattern.IntermedDistRows[nbVbt1 + nbVbt2] = vertNotch;

            // Columns follow the same scheme: ehL is the distance to the first column,
            // intermediate entries hold the spacing, and the slot after the last column holds
            // lastBoltDist.
            BoltPattern.ehL = angleBeamDist;
            for (int i = 1; i < nbHbt; i++)
                BoltPattern.IntermedDistCols[i] = Sbth;
            BoltPattern.IntermedDistCols[nbHbt] = lastBoltDist;

            // Plate 0 is the cleat and plate 1 is the beam. Slotted-parts value 2 slots the cleat,
            // value 1 slots the beam, and value 3 slots both. A slot takes the slot length along
            // its direction (0 is horizontal) and the hole diameter across it. Unslotted plates
            // get round holes of diameter plus tolerance.
            for (int i = 0; i < 2; i++)
            {
               if (((i == 0) && (OnSlottedParts == 2 || OnSlottedParts == 3)) ||
                     ((i == 1) && (OnSlottedParts == 1 || OnSlottedParts == 3)))
                {
                    if (SlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = SlottedLength;
                        BoltPattern.Hole.VertLength[i] = Dbt + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = SlottedOffset;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = Dbt + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = SlottedLength;
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = SlottedOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = Dbt + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = Dbt + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }

            // When the main side is welded (1 or 3), the pattern keeps its geometry but has zero
            // rows and columns, so bolt-based checks see no bolts there.
            int WeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);
            if (WeldPlace == 1 || WeldPlace == 3)
            {
                BoltPattern.nv = 0;
                BoltPattern.nh = 0;
            }
        }

        /// <summary>
        /// Secondary-leg counterpart of getBoltPatternOnMainBeam. The back mark is measured from
        /// the secondary beam, the cutback is added when HorizSetOutSec is 1, group 2 has its own
        /// default distance, and the pattern is zeroed when the secondary side is welded (2 or 3).
        /// </summary>
        void getBoltPatternOnSecBeam(out RectangularBoltPattern BoltPattern)
        {
            double Dbt = m_dfBoltDiameter;
            double angleBeamDist = (double)Utils.getJointParameter(Joint, "SecHorizBackMark", Utils.getUnitDependentValue(Joint, 65, 2.5 * 25.4));
            // With HorizSetOutSec equal to 1, the back mark is taken from the uncut beam end, so
            // the cutback is added. For example, 65 + 10 gives 75.
            if ((int)Utils.getJointParameter(Joint, "HorizSetOutSec", 0) == 1)
                angleBeamDist += m_dfCutBack;

            int nbHbt = (int)Utils.getJointParameter(Joint, "NoBoltsSecHoriz", 1);            
            double vertEndDist = (double)Utils.getJointParameter(Joint, "VertEdgeDist", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            double vertDist2First = (double)Utils.getJointParameter(Joint, "VertDistToFirstGr", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            double Sbth = (double)Utils.getJointParameter(Joint, "SecHorizSpacing", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            int nbVbt1 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr1", 3);            
            // Stagger option 4 removes one group-1 row on the secondary leg only, mirroring option
            // 3 on the main leg.
            if (m_nBoltStagger == 4)
                nbVbt1--;
            double Sbtv1 = (double)Utils.getJointParameter(Joint, "VertSpacingGr1", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            int nbVbt2 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr2", 0);
            double Sbtv2 = (double)Utils.getJointParameter(Joint, "VertSpacingGr2", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            double vertNotch = (double)Utils.getJointParameter(Joint, "VertEndDist", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            // No clearance term here. With leg 90, back mark 75 and one column, the last column
            // sits 15 from the toe.
            double lastBoltDist = m_dfLegLengthOnSec - angleBeamDist - Sbth * (nbHbt - 1);

            int OnSlottedParts = (int)Utils.getJointParameter(Joint, "SecSlottedParts", 0); /// 0-no slot, 1-slots in sec beam, 2-slot in cleat, 3-slots in both 
            int SlotDirection = (int)Utils.getJointParameter(Joint, "SecSlotDirection", 0);
            double SlottedOffset = (double)Utils.getJointParameter(Joint, "SecSlotOffset", 0.0);
            double SlottedLength = (double)Utils.getJointParameter(Joint, "SecSlotLength", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nbVbt1 + nbVbt2, nbHbt, Dbt, 2);
            BoltPattern.evT = vertEndDist;

            for (int i = 1; i < nbVbt1; i++)
            {
                BoltPattern.IntermedDistRows[i] = Sbtv1;
            }
            if (nbVbt2 > 0)
            {
                BoltPattern.IntermedDistRows[nbVbt1] = vertDist2First;
                for (int i = 1; i < nbVbt2; i++)
                {
                    BoltPattern.IntermedDistRows[nbVbt1 + i] = Sbtv2;
                }
            }
            BoltPattern.IntermedDistRows[nbVbt1 + nbVbt2] = vertNotch;

            BoltPattern.ehL = angleBeamDist;
            for (int i = 1; i < nbHbt; i++)
                BoltPattern.IntermedDistCols[i] = Sbth;
            BoltPattern.IntermedDistCols[nbHbt] = lastBoltDist;

            for (int i = 0; i < 2; i++)
            {
                if (((i == 0) && (OnSlottedParts == 2 || OnSlottedParts == 3)) ||
                     ((i == 1) && (OnSlottedParts == 1 || OnSlottedParts == 3)))
                {
                    if (SlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = SlottedLength;
                        BoltPattern.Hole.VertLength[i] = Dbt + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = SlottedOffset;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = Dbt + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = SlottedLength;
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = SlottedOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = Dbt + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = Dbt + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }

            int WeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);
            if (WeldPlace == 2 || WeldPlace == 3)
            {
                BoltPattern.nv = 0;
                BoltPattern.nh = 0;
            }
        }

        /// <summary>
        /// Reads the angle family and size from joint parameters, defaulting to the parts of the
        /// HyperSectionW default split by Utils.splitBeamsInternalName. It opens that profile and
        /// stores its flange thickness as the angle thickness.
        /// </summary>
        void getAngleData()
        {
            string angleType, angleProfile4File;
            Utils.splitBeamsInternalName(ASDefaultsProvider.Instance.GetDefaultString(0, "HyperSectionW"), out angleType, out angleProfile4File);
            angleType = (string)Utils.getJointParameter(m_joint, "AngleType", angleType);
            angleProfile4File = (string)Utils.getJointParameter(m_joint, "AngleSize", angleProfile4File);

            DSCPROFILESACCESSCOMLib.ProfType ProfAccess = new DSCPROFILESACCESSCOMLib.ProfType();
            ProfAccess.createProfType(angleType, angleProfile4File);
            m_dfAngleThickness = ProfAccess.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kFlange);

            // LongLegSide 1 puts the profile height on the main beam and the width on the
            // secondary beam. Any other value swaps them.
            if((int)Utils.getJointParameter(Joint, "LongLegSide", 0) == 1)
            {
                m_dfLegLengthOnMain = ProfAccess.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                m_dfLegLengthOnSec = ProfAccess.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
            }
            else
            {
                m_dfLegLengthOnSec = ProfAccess.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                m_dfLegLengthOnMain = ProfAccess.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
            }
        }
             
        /// <summary>
        /// Checks the secondary beam web against the bolts of the secondary leg under projected
        /// shear, using the current minimum web height. Prying is off when the secondary side is
        /// welded. The same cope-aware vertical offset and negative cutback as the secondary bolt
        /// check position the bolts.
        /// </summary>
        private eJointStatus checkBeam(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double webThickness = m_ProfilesData[1].tw;
            bool bPryingChck = true;
            int nWeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);
            if (nWeldPlace == 2 || nWeldPlace == 3)
                bPryingChck = false;

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_BeamChecking"]);
            BeamStrengthCheck Check = new BeamStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, webThickness, m_dfAngleThickness, m_dfSecBeamMinHeight, m_ProfilesData[1].Material, bPryingChck);
            Check.BoltVerticalTopOffset = getBoltRowsStartDistOffsetToBeam(BoltPattern, false);
            Check.BoltHorizontalLeftOffset = -m_dfCutBack;
            if (Check.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.stateOK)
                return eJointStatus.eJointStatus_CheckFailed;
            else
                return eJointStatus.eJointStatus_Checked;
        }

        /// <summary>
        /// Checks the web of a coped secondary beam. It is skipped with a Checked result, and no
        /// chapter, when neither the top nor the bottom cope has a positive depth and a positive
        /// length.
        /// </summary>
        private eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfBeamHeight = m_ProfilesData[1].H;
            double dfWebThickness = m_ProfilesData[1].tw;
            
            int nTopCopeType = (int)Utils.getJointParameter(Joint, "TopCope", 0);
            int nBottomCopeType = (int)Utils.getJointParameter(Joint, "BottomCope", 0);

            // Cope types above 1 are treated as no cope. This writes the shared cope fields, so
            // later calls in the same run, including the bolt row offsets of the next load case,
            // see zero.
            if(nTopCopeType > 1)
            {
                m_dfTopCopeDepth = 0;
                m_dfTopCopeLength = 0;
            }
            if (nBottomCopeType > 1)
            {
                m_dfBottomCopeDepth = 0;
                m_dfBottomCopeLength = 0;
            }
            
            // A cope counts only when its type is not eNoCope and both its depth and its length
            // are above zero beyond Utils.Equals. The check is skipped only when both copes fail
            // that test.
            if((nTopCopeType == (int)eSAMJoints4CopeType.eNoCope ||
               m_dfTopCopeDepth < 0 || Utils.Equals(m_dfTopCopeDepth, 0) ||
               m_dfTopCopeLength < 0 || Utils.Equals(m_dfTopCopeLength,0)) &&
              (nBottomCopeType == (int)eSAMJoints4CopeType.eNoCope || 
               m_dfBottomCopeDepth < 0 || Utils.Equals(m_dfBottomCopeDepth, 0) || 
               m_dfBottomCopeLength < 0 || Utils.Equals(m_dfBottomCopeLength, 0)))
            {
                return eJointStatus.eJointStatus_Checked;
            }

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);
            CopedBeamWebStrengthCheck Check = new CopedBeamWebStrengthCheck(new UnitsManager(Joint.Units), Report, m_NAStandard,
                                                                            m_ProfilesData[1].Material.MaterialName, m_dfCutBack, m_dfTopCopeLength, m_dfBottomCopeLength, m_dfTopCopeDepth,
                                                                            m_dfBottomCopeDepth, dfBeamHeight, dfWebThickness);

            // Finds the secondary beam's outer end against the main beam, with the same line and
            // intersection steps setDefaultValues uses. The net section modulus is then taken at
            // that point with the current cope depths.
            ICS3d copeMidCS = null;
            eBeamEnd copeBeamEnd = default(eBeamEnd);
            ((IBeam)Joint.InputObjects[1]).getCutOuterCS(true, (IBeam)Joint.InputObjects[0], -1, ref copeMidCS, ref copeBeamEnd, true);
            ILine3d copeMidAxis = new Line3dClass();
            copeMidAxis.CreateFromVectorAndPoint(copeMidCS.Origin, copeMidCS.ZAxis);

            IPoint3dArray OuterIntersection = ((IBeam)Joint.InputObjects[0]).getAstModeler((EBodyContext)3).intersectWithLine(copeMidAxis);
            Utils.SortPoints(ref OuterIntersection, copeMidCS.ZAxis);
            IPoint3d OuterEnd = new Point3dClass();
            OuterEnd.setFrom(copeMidCS.Origin);
            if (OuterIntersection.Count != 0)
                OuterEnd.setFrom(OuterIntersection[OuterIntersection.Count - 1]);

            Check.Snet = ElasticModulus.GetElasticModulus((IBeam)Joint.InputObjects[1], m_dfTopCopeDepth, m_dfBottomCopeDepth, OuterEnd);

            if (Check.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.stateOK)
                return eJointStatus.eJointStatus_CheckFailed;
            else
                return eJointStatus.eJointStatus_Checked;
        }

        /// <summary>
        /// Checks the weld of the angle to the main beam under the resultant force. The plates are
        /// the angle and the main beam web. Only load case 0 records the weld size for the report.
        /// </summary>
        private eJointStatus checkWeldOnMain(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfWeldSize = (double)Utils.getJointParameter(Joint, "WeldSizeMain", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            // The weld runs along the angle length plus both leg returns on the main side. For
            // example, 250 + 2 × 90 gives 430.
            double dfWeldLength = m_dfAngleLength + 2 * m_dfLegLengthOnMain;
            int nWeldsNo4Length = 1;

            double[] dblTp = new double[2];
            double[] dblFu = new double[2];
            dblTp[0] = m_dfAngleThickness;
            dblTp[1] = m_ProfilesData[0].tw;
            dblFu[0] = m_AngleMaterial.Fu;
            dblFu[1] = m_ProfilesData[0].Material.Fu;

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_WeldCheckingOnMain"]);
            WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), Report, m_NAStandard, m_DesignSystem, dfWeldLength, dfWeldSize, m_dfFEXX, nWeldsNo4Length, dblTp, dblFu, false);
            Check.NumberOfIdenticalConnObjs = ((int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0) ? 2 : 1;
            eJointStatus RetStatus = Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
            // Recording only for case 0 keeps one entry per weld in m_WeldsThickness, however many
            // load cases run.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = JointDesignUtils.Prompts.Instance["JCheck_WeldCheckingOnMain"],
                    Thickness = dfWeldSize
                }
                );
            return RetStatus;
        }

        /// <summary>
        /// Secondary-side weld check. The weld length excludes the cutback, and with two cleats the
        /// weld is flagged as notched at the sides.
        /// </summary>
        private eJointStatus checkWeldOnSec(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfWeldSize = (double)Utils.getJointParameter(Joint, "WeldSizeSec", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            // Each leg return is shortened by the cutback. For example, 250 + 2 × (90 - 10) gives
            // 410.
            double dfWeldLength = m_dfAngleLength + 2 * (m_dfLegLengthOnSec - m_dfCutBack);
            int nWeldsNo4Length = 1;

            double[] dblTp = new double[2];
            double[] dblFu = new double[2];
            dblTp[0] = m_dfAngleThickness;
            dblTp[1] = m_ProfilesData[1].tw;
            dblFu[0] = m_AngleMaterial.Fu;
            dblFu[1] = m_ProfilesData[1].Material.Fu;
            
            // NoAngles 0 means two cleats. That count sets both the notched-at-sides flag and the
            // number of identical connected objects.
            int nNoAngles = (int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0 ? 2 : 1;
            bool bNotchedAtSides = false;
            if (nNoAngles == 2)
                bNotchedAtSides = true;

            Report.AddChapter(JointDesignUtils.Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
            WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), Report, m_NAStandard, m_DesignSystem, dfWeldLength, dfWeldSize, m_dfFEXX, nWeldsNo4Length, dblTp, dblFu, bNotchedAtSides);
            Check.NumberOfIdenticalConnObjs = nNoAngles;
            eJointStatus RetStatus = Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;

            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = JointDesignUtils.Prompts.Instance["JCheck_WeldCheckingOnSecondary"],
                    Thickness = dfWeldSize
                }
                 );
            return RetStatus;
        }

        /// <summary>
        /// Checks the connection under tension using both bolt patterns, the angle and the
        /// secondary web. The caller decides whether prying and the angle's own strength are
        /// included, from the weld placement.
        /// </summary>
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPatternOnMain, RectangularBoltPattern BoltPatternOnSec, bool bPryingChck, bool bAngleStrengthOnAxialLoad, int nTorsorsIndex)
        {
            double webThickness = m_ProfilesData[1].tw;
            string boltStandard = (string)Utils.getJointParameter(Joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string boltMaterial = (string)Utils.getJointParameter(Joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
                       
            AxialLoadCheck Check = new AxialLoadCheck(new UnitsManager(Joint.Units), Report, m_NAStandard, BoltPatternOnMain, BoltPatternOnSec, 
                                                      m_dfAngleThickness, m_AngleMaterial, boltStandard, boltMaterial, webThickness);
            Check.PryingCheck = bPryingChck;
            Check.ObjectStrengthOnAxialLoad = bAngleStrengthOnAxialLoad;
            Check.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0 ? 2 : 1;
            if (Check.Check(m_dfP_proj[nTorsorsIndex]) != CheckState.stateOK)
                return eJointStatus.eJointStatus_CheckFailed;
            else
                return eJointStatus.eJointStatus_Checked;
        }

        /// <summary>
        /// Measures the copes on the modelled secondary beam. It finds the beam-shortening feature
        /// at the connected end, builds a plane just inside that end, intersects lines with the
        /// bodies from the two modelers, and derives cope depths, cope lengths and the remaining
        /// web height. Exceptions propagate to CheckJoint, which then falls back to
        /// computeCopeData4Presize.
        /// </summary>
        private void computeCopeData()
        {
            IBeam MainBeam = (IBeam)Joint.InputObjects[0];
            IBeam SecBeam = (IBeam)Joint.InputObjects[1];

            IAstModeler mainBeamModeler = SecBeam.getAstModeler((EBodyContext)3);
            IAstModeler secBeamModeler = SecBeam.getAstModeler((EBodyContext)6);

            ICS3d secBeamCutCS = null;
            ICS3d tempCS;
            eBeamEnd BeamEnd = default(eBeamEnd);
            plane PTop4cope = new planeClass();
            plane Psec = new planeClass();
            plane PdistMeasurement = new planeClass();
            IVector3d TopCopeDir, DimMeasurementDir;
            IVector3d AngleTopDir = SecBeam.PhysicalCSStart.XAxis;
            DimMeasurementDir = SecBeam.PhysicalCSStart.XAxis;
            TopCopeDir = SecBeam.PhysicalCSStart.XAxis;
            tempCS = SecBeam.PhysicalCSStart;
            // Gives the connected end of the secondary beam. The loop below then uses the normal
            // and CS of the beam-shortening feature at that end when one exists, and otherwise
            // keeps the start CS and X axis.
            SecBeam.getCutOuterCS(true, MainBeam, -1, ref secBeamCutCS, ref BeamEnd, true);

            //Search cope.
            for (int n = 0; n < SecBeam.getFeatures().Count; ++n)
            {
                if (SecBeam.getFeatures()[n].Type == eFeatureType.kBeamShortening)
                {
                    if (((IBeamShortening)SecBeam.getFeatures()[n]).BeamEnd == BeamEnd)
                    {
                        TopCopeDir = ((IBeamShortening)SecBeam.getFeatures()[n]).Normal;
                        tempCS = ((IBeamShortening)SecBeam.getFeatures()[n]).cs;
                    }
                }
            }

            // At the beginning end the measurement direction and the top direction are reversed,
            // so both point consistently relative to the connected end.
            if (BeamEnd == eBeamEnd.kEnd_Beg)
            {
                DimMeasurementDir.Multiply(-1);
                AngleTopDir.Multiply(-1);
            }

            // The top-cope plane passes 0.001 from the feature origin along the reversed top
            // direction, so it cuts just inside the beam's material instead of on its end face.
            IPoint3d TopCopePoint = tempCS.Origin;
            AngleTopDir.Multiply(-.001);
            TopCopePoint.Add(AngleTopDir);
            PTop4cope.CreateFromPointAndNormal((Point3d)TopCopePoint, (Vector3d)TopCopeDir);
            // Psec has the beam's X axis as normal and is used to keep only the in-section part of
            // depth vectors. PdistMeasurement has the Z axis as normal and is used for cope
            // lengths.
            Psec.CreateFromPointAndNormal((Point3d)SecBeam.PhysicalCSMid.Origin, (Vector3d)SecBeam.PhysicalCSMid.XAxis);
            PdistMeasurement.CreateFromPointAndNormal((Point3d)SecBeam.PhysicalCSMid.Origin, (Vector3d)SecBeam.PhysicalCSMid.ZAxis);

            //search the intersection of a line with the beam
            IPoint3d ptCenter = SecBeam.PhysicalCSMid.Origin;

            // For W, C and U sections the line is started from the point returned for the YY
            // reference axis instead of the mid CS origin.
            if (m_ProfilesData[1].SectionShape == "W" || m_ProfilesData[1].SectionShape == "C" || m_ProfilesData[1].SectionShape == "U")
            {
                IVector3d YAxis;
                SecBeam.getRefAxisWCS(eProfRefAxis.kAxisYY, out ptCenter, out YAxis);
            }

            // The start point is moved onto the top-cope plane along the measurement direction, so
            // the cope line lies in that plane.
            ptCenter.Project(PTop4cope, DimMeasurementDir);

            Line3d TopCopeLine, ProfilLine;
            TopCopeLine = new Line3dClass();
            ProfilLine = new Line3dClass();

            // Both lines run along the beam's Z axis projected into the plane. One starts at the
            // moved centre point and one at the mid origin, and they are intersected with
            // different bodies below.
            TopCopeDir = SecBeam.PhysicalCSMid.ZAxis;
            TopCopeDir.Project(PTop4cope);
            TopCopeLine.CreateFromVectorAndPoint(ptCenter, TopCopeDir);

            ProfilLine.CreateFromVectorAndPoint(SecBeam.PhysicalCSMid.Origin, TopCopeDir);

            // The profile hits are also projected onto the top-cope plane, so that they can be
            // compared with the cope hits.
            IPoint3dArray profilIntersections = mainBeamModeler.intersectWithLine(ProfilLine);

            IPoint3dArray TopCopeIntersections = secBeamModeler.intersectWithLine(TopCopeLine);

            for (int i = 0; i < profilIntersections.Count; i++)
                profilIntersections[i].Project(PTop4cope, DimMeasurementDir);

            //cope at both sides
            if (TopCopeIntersections.Count > 0 && profilIntersections.Count > 0)
            {
                // The remaining web height is the distance between the first and the last hit of
                // the cope line as returned, before sorting.
                m_dfSecBeamMinHeight = TopCopeIntersections[0].DistanceTo(TopCopeIntersections[TopCopeIntersections.Count - 1]);

                Utils.SortPoints(ref TopCopeIntersections, TopCopeDir);
                Utils.SortPoints(ref profilIntersections, TopCopeDir);

                // After both point sets are sorted along the top direction, the top depth is the
                // in-section distance between their first points and the bottom depth is the
                // distance between their last points.
                TopCopeDir = profilIntersections[0].Subtract(TopCopeIntersections[0]);
                TopCopeDir.Project(Psec);
                m_dfTopCopeDepth = (double)TopCopeDir.Length;

                TopCopeDir = profilIntersections[profilIntersections.Count - 1].Subtract(TopCopeIntersections[TopCopeIntersections.Count - 1]);
                TopCopeDir.Project(Psec);
                m_dfBottomCopeDepth = (double)TopCopeDir.Length;
            }

            //TopCope
            if (profilIntersections.Count > 0)
            {
                // Each cope length comes from a line through an extreme profile point along the
                // measurement direction. Its nearest hit on the second body, projected with
                // PdistMeasurement, gives the length. A missing hit leaves the previous value.
                TopCopeLine.CreateFromVectorAndPoint(profilIntersections[0], DimMeasurementDir);
                IPoint3dArray intersPoints = secBeamModeler.intersectWithLine(TopCopeLine);
                if (intersPoints.Count > 0)
                {
                    Utils.SortPoints(ref intersPoints, DimMeasurementDir);
                    TopCopeDir = intersPoints[0].Subtract(profilIntersections[0]);
                    TopCopeDir.Project(PdistMeasurement);
                    m_dfTopCopeLength = (double)TopCopeDir.Length;
                }

                //BottomCope
                TopCopeLine.CreateFromVectorAndPoint(profilIntersections[profilIntersections.Count - 1], DimMeasurementDir);
                intersPoints = secBeamModeler.intersectWithLine(TopCopeLine);
                if (intersPoints.Count > 0)
                {
                    Utils.SortPoints(ref intersPoints, DimMeasurementDir);
                    TopCopeDir = intersPoints[0].Subtract(profilIntersections[profilIntersections.Count - 1]);
                    TopCopeDir.Project(PdistMeasurement);
                    m_dfBottomCopeLength = (double)TopCopeDir.Length;
                }
            }

            // When the joint says the top direction differs from the beam's Z axis, the measured
            // top and bottom values are swapped, so top always means the cope the rest of the code
            // treats as top.
            if (((int)Utils.getJointParameter(Joint, "TopDir4CopeIsSameAsZAxisBeam", 1)) == 0)
            {
                double cpy = m_dfBottomCopeLength;
                m_dfBottomCopeLength = m_dfTopCopeLength;
                m_dfTopCopeLength = cpy;

                cpy = m_dfBottomCopeDepth;
                m_dfBottomCopeDepth = m_dfTopCopeDepth;
                m_dfTopCopeDepth = cpy;
            }
        }

        /// <summary>
        /// Returns the vertical offset of the first bolt row from the beam reference. VertSetOut 0
        /// uses the set-out distance as is, 1 subtracts the edge distance, and 2 centres group 1 on
        /// half the secondary beam height. Other values give 0 before adjustments.
        /// </summary>
        double getBoltRowsStartDistOffsetToBeam(RectangularBoltPattern BoltPattern, bool bMainBeam)
        {
            double dfOffset = 0;
            int nbVbt1 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr1", 3);
            int nSetOut = (int)Utils.getJointParameter(Joint, "VertSetOut", 0);
            double setOutDist = (double)Utils.getJointParameter(Joint, "VertSetOutDist", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
            if (bMainBeam)
            {
                switch (nSetOut)
                {
                    case 0:
                        dfOffset = setOutDist;
                        break;
                    case 1:
                        dfOffset = setOutDist - BoltPattern.evT;
                        break;
                    case 2:
                        // Centring example: H 400, sv 75, three rows and evT 50 give 200 - 75 - 50
                        // = 75.
                        dfOffset = m_ProfilesData[1].H / 2 - BoltPattern.sv * (nbVbt1 - 1) / 2 - BoltPattern.evT;
                        break;
                    default:
                        break;
                }
                // For the main beam, the level difference between the two beam tops, given the
                // cutback, is added to the offset.
                dfOffset += Utils.getOffsetDistBtwSecBeamTopAndMainBeamTop((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], m_dfCutBack);
            }
            else
            {
                switch (nSetOut)
                {
                    case 0:
                        // On the secondary beam the offset is measured below the top cope. A
                        // set-out of 75 with a top cope 25 deep gives 50.
                        dfOffset = setOutDist - m_dfTopCopeDepth;
                        break;
                    case 1:
                        dfOffset = setOutDist - BoltPattern.evT - m_dfTopCopeDepth;
                        break;
                    case 2:
                        dfOffset = m_ProfilesData[1].H / 2 - BoltPattern.sv * (nbVbt1 - 1) / 2 - BoltPattern.evT - m_dfTopCopeDepth;
                        break;
                    default:
                        break;
                }
            }
            return dfOffset;
        }

        /// <summary>
        /// Prepares presizing. It seeds the bolt diameter, the row count and the vertical set-out
        /// from presize tables when the nominal depth is found, applies situation parameters,
        /// derives copes from parameters, and builds both bolt patterns from the result.
        /// </summary>
        private void SetPresizeValues(out RectangularBoltPattern BoltPatternOnMain, out RectangularBoltPattern BoltPatternOnSec)
        {
            double dfHoleDiam = 0;
            double baseBeamMaxThickness;
            double dfLevel = m_ProfilesData[1].H;
            double dfSetOutMin;
            int nMinNoRows = 0;
                        
            baseBeamMaxThickness = Utils.getMappedNominalDepth((IBeam)Joint.InputObjects[1], m_DesignSystem);
            // When the table lookup succeeds, group 1 gets the minimum rows minus the existing
            // group-2 rows (for example 5 - 2 gives 3), and set-out mode 1 is stored with the
            // table's minimum distance.
            if (AstorJointsCalculation.Instance.getGeneralPresizeValues(baseBeamMaxThickness, out dfHoleDiam, out nMinNoRows, out dfSetOutMin))
            {
                Joint.SetJointParam(dfHoleDiam, "BoltsDiameter");
                m_dfBoltDiameter = dfHoleDiam;
                int nMinNoRowsGr2 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr2", 0);
                Joint.SetJointParam(nMinNoRows - nMinNoRowsGr2, "VertNoBoltsGr1");
                Joint.SetJointParam(1, "VertSetOut");
                Joint.SetJointParam(dfSetOutMin, "VertSetOutDist");
            }

            // The situation parameters are applied before the diameter is read back, so a
            // situation value for BoltsDiameter can replace the table diameter.
            setSituationPresizeValues();

            m_dfBoltDiameter = (double)Utils.getJointParameter(Joint, "BoltsDiameter", m_dfBoltDiameter);
            computeCopeData4Presize();
            // Recomputes the remaining web height from the full secondary height and the
            // parameter-based cope depths.
            m_dfSecBeamMinHeight = dfLevel - m_dfTopCopeDepth - m_dfBottomCopeDepth;
            
            getBoltPatternOnMainBeam(out BoltPatternOnMain);
            getBoltPatternOnSecBeam(out BoltPatternOnSec);
        }

        /// <summary>
        /// Finds a bolt diameter that passes for one leg. It rebuilds the pattern, checks it into a
        /// scratch report, and moves to the next available diameter until the check passes or no
        /// further diameter is resolved. Only the final chapter and the capacity values are copied
        /// into the real report. If nothing passes, the original diameter and row count are
        /// restored and checked once more.
        /// </summary>
        private eJointStatus presizeBolts(JointDesignReport Report, ref RectangularBoltPattern BoltPattern, bool bBoltsOnMain, int nTorsorsIndex)
        {
            eJointStatus RetStatus = eJointStatus.eJointStatus_CheckFailed;
            double[] dblFu = new double[2];
            double[] dblTp = new double[2];
            string strPrompt = "JCheck_BoltCheckingOnMain";
            if (!bBoltsOnMain) strPrompt = "JCheck_BoltCheckingOnSecondary";

            // The starting row count and diameter are saved so they can be written back to the
            // joint if no diameter passes.
            int nMinNoRows = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr1", 3);
            double dfBoltDiameter = m_dfBoltDiameter;
            string strBoltStandard = (string)Utils.getJointParameter(Joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm")); 
            string strBoltSet = (string)Utils.getJointParameter(Joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string strBoltMaterial = (string)Utils.getJointParameter(Joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));


            int nAlignToSlope = (int)Utils.getJointParameter(Joint, "AlignToSlope", 0);
            dblTp[0] = m_dfAngleThickness;
            if (bBoltsOnMain)
            {
                bool Rotated = false;
                Utils.isMainBeamRotated((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], out Rotated, true);
                if (Rotated == true)
                    dblTp[1] = m_ProfilesData[0].tw;
                else
                    dblTp[1] = m_ProfilesData[0].tf;
            }
            else
                dblTp[1] = m_ProfilesData[1].tw;
            dblFu[0] = m_AngleMaterial.Fu;
            if (bBoltsOnMain)
                dblFu[1] = m_ProfilesData[0].Material.Fu;
            else
                dblFu[1] = m_ProfilesData[1].Material.Fu;
            bool bDiamIsResolved = true;            
            double dAngle = 0;

            if (!bBoltsOnMain)
            { 
                if (nAlignToSlope == 0)
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dAngle);
                else
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dAngle);
            }


            // A scratch report collects each trial. Only its last chapter reaches the real report,
            // which avoids one chapter per attempted diameter.
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(Joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"];
            tempReport.AddLoadCase("");
            // Each pass rebuilds the pattern from joint parameters and m_dfBoltDiameter. Updating
            // both after a failure is what makes the next pass use the larger bolt.
            while (RetStatus!=eJointStatus.eJointStatus_Checked && bDiamIsResolved)
            {
                if (bBoltsOnMain)
                    getBoltPatternOnMainBeam(out BoltPattern);
                else
                    getBoltPatternOnSecBeam(out BoltPattern);
                tempReport.AddChapter(JointDesignUtils.Prompts.Instance[strPrompt]);
                tempReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), tempReport, m_NAStandard, m_DesignSystem, BoltPattern, dblFu, dblTp, bBoltsOnMain, dAngle);

                Check.UsedForChecking = false;
                Check.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0 ? 2 : 1;
                Check.BoltVerticalTopOffset[0] = 0;
                if (!bBoltsOnMain)
                    Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                else
                    Check.BoltVerticalTopOffset[1] = 0;
                Check.BoltHorizontalLeftOffset[0] = 0;
                if (bBoltsOnMain)
                    Check.BoltHorizontalLeftOffset[1] = 0;
                else
                {
                    Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack;
                    Check.UseElasticMethod = m_nBoltCheckMethod;
                }
                Check.ThreadCondition = m_BoltThreadCondition;                
                Check.BoltStandard = strBoltStandard;
                Check.BoltMaterial = strBoltMaterial;


                if(!bBoltsOnMain)
                {
                    if ((m_dfP[nTorsorsIndex] < 0) || Utils.Equals(m_dfP[nTorsorsIndex], 0))
                        Check.OnlyShearForceExists = true;
                }
                else
                {
                    if ((m_dfP_proj[nTorsorsIndex] < 0) || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0))
                        Check.OnlyShearForceExists = true;
                }

                // The main side follows checkBoltsOnMain: conditions first with zero offsets, then
                // shear, then combined forces for tension. The secondary side follows
                // checkBoltsOnSec with the resultant force.
                if (bBoltsOnMain)
                {
                    Check.VerfiyConditions = false;
                    RetStatus = Check.VerifyConditions() == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                    Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                    if (RetStatus == eJointStatus.eJointStatus_Checked)
                        RetStatus = Check.Check(m_dfV_proj[nTorsorsIndex], 0, 0, 0) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                    else
                        Check.Check(m_dfV_proj[nTorsorsIndex], 0, 0, 0);

                    if ((m_dfP_proj[nTorsorsIndex] > 0) && !(Utils.Equals(m_dfP_proj[nTorsorsIndex], 0)))
                        if (RetStatus == eJointStatus.eJointStatus_Checked) RetStatus = Check.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                        else
                            Check.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                }
                else
                    RetStatus = Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;

                // On failure the next diameter after the current one is stored in the pattern, the
                // joint parameter and m_dfBoltDiameter. bDiamIsResolved ends the loop when none is
                // available.
                if (RetStatus != eJointStatus.eJointStatus_Checked)
                {
                    double dfDiamPrev = m_dfBoltDiameter;
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(strBoltStandard, strBoltSet, strBoltMaterial, dfDiamPrev, out bDiamIsResolved);
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // No diameter passed. The original diameter and row count are written back and the
            // check is repeated once with them, so the report shows the failing result for the
            // user's own values.
            if(RetStatus != eJointStatus.eJointStatus_Checked)
            {
                Joint.SetJointParam(dfBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltDiameter;
                Joint.SetJointParam(nMinNoRows, "VertNoBoltsGr1");
                BoltPattern.BoltDiameter = dfBoltDiameter;
                if(bBoltsOnMain)
                    getBoltPatternOnMainBeam(out BoltPattern);
                else
                    getBoltPatternOnSecBeam(out BoltPattern);
                tempReport.AddChapter(JointDesignUtils.Prompts.Instance[strPrompt]);
                tempReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), tempReport, m_NAStandard, m_DesignSystem, BoltPattern, dblFu, dblTp, bBoltsOnMain, dAngle);
                
                Check.UsedForChecking = false;
                Check.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0 ? 2 : 1;
                Check.BoltVerticalTopOffset[0] = 0;
                if (!bBoltsOnMain)
                    Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                else
                    Check.BoltVerticalTopOffset[1] = 0;
                Check.BoltHorizontalLeftOffset[0] = 0;
                if (bBoltsOnMain)
                    Check.BoltHorizontalLeftOffset[1] = 0;
                else
                {
                    Check.BoltHorizontalLeftOffset[1] = -m_dfCutBack;
                    Check.UseElasticMethod = m_nBoltCheckMethod;
                }
                Check.ThreadCondition = m_BoltThreadCondition;
                Check.BoltStandard = strBoltStandard;
                Check.BoltMaterial = strBoltMaterial;

                if (!bBoltsOnMain)
                {
                    if ((m_dfP[nTorsorsIndex] < 0) || Utils.Equals(m_dfP[nTorsorsIndex], 0))
                        Check.OnlyShearForceExists = true;
                }
                else
                {
                    if ((m_dfP_proj[nTorsorsIndex] < 0) || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0))
                        Check.OnlyShearForceExists = true;
                }

                if (bBoltsOnMain)
                {
                    Check.VerfiyConditions = false;
                    RetStatus = Check.VerifyConditions() == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                    Check.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                    if (RetStatus == eJointStatus.eJointStatus_Checked)
                        RetStatus = Check.Check(m_dfV_proj[nTorsorsIndex], 0, 0, 0) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                    else
                        Check.Check(m_dfV_proj[nTorsorsIndex], 0, 0, 0);

                    if ((m_dfP_proj[nTorsorsIndex] > 0) && !(Utils.Equals(m_dfP_proj[nTorsorsIndex], 0)))
                        if (RetStatus == eJointStatus.eJointStatus_Checked) RetStatus = Check.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
                        else
                            Check.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                }
                else
                    RetStatus = Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;
            }
            else
            {
                // Success: the passing diameter is confirmed in both the field and the joint
                // parameter.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                Joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Capacity values from the final trial are merged into the real report, and its last
            // chapter replaces the one just added there.
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);

            Report.AddChapter(JointDesignUtils.Prompts.Instance[strPrompt]);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];
            return RetStatus;
        }

        /// <summary>
        /// Finds a weld size that passes for one side. It starts from the larger of the stored size
        /// and a closed-form estimate, then raises it step by step for up to ten checks. If none
        /// passes, the stored size is kept and reported. The chosen size is written back to the
        /// joint.
        /// </summary>
        private eJointStatus presizeWeld(JointDesignReport Report, bool bWeldOnMain, int nTorsorsIndex)
        {
            eJointStatus RetStatus = eJointStatus.eJointStatus_Failed;
            double dfMinLength = ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");
            double dfWeldLength;

            if (bWeldOnMain)
                dfWeldLength = m_dfAngleLength + 2 * m_dfLegLengthOnMain;
            else
                dfWeldLength = m_dfAngleLength + 2 * (m_dfLegLengthOnSec - m_dfCutBack);
            int nWeldsNo4Length = 1;

            double[] dblTp = new double[2];
            double[] dblFu = new double[2];
            bool bNotchedAtSides = false;
            int nAnglesNo = (int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0 ? 2 : 1;
            string prompt;
            double dfWeldSize;
            if (bWeldOnMain)
            {
                dblTp[0] = m_dfAngleThickness;
                dblTp[1] = m_ProfilesData[0].tw;
                dblFu[0] = m_AngleMaterial.Fu;
                dblFu[1] = m_ProfilesData[0].Material.Fu;
                prompt = "JCheck_WeldCheckingOnMain";
                dfWeldSize = (double)Utils.getJointParameter(Joint, "WeldSizeMain", dfMinLength);
            }
            else
            {
                dblTp[0] = m_dfAngleThickness;
                dblTp[1] = m_ProfilesData[1].tw;
                dblFu[0] = m_AngleMaterial.Fu;
                dblFu[1] = m_ProfilesData[1].Material.Fu;
                prompt = "JCheck_WeldCheckingOnSecondary";
                dfWeldSize = (double)Utils.getJointParameter(Joint, "WeldSizeSec", dfMinLength);

                if (nAnglesNo == 2)
                    bNotchedAtSides = true;

            }

            double dfWeldOrigValue = dfWeldSize;
            double dfCalculateSize = 0;
            // Estimate: the resultant force divided by the capacity per unit size. Example with a
            // force of 100000, FEXX 413.685 and length 300: LRFD gives 100000 / (0.75 × 0.6 ×
            // 413.685 × 0.7071 × 300) ≈ 2.53. ASD uses the same term without 0.75 and divides by
            // 2, giving ≈ 3.80.
            if (m_NAStandard == NAStandard.LRFD)
            {
                double W = 0.75;
                dfCalculateSize = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (W * nWeldsNo4Length * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dfWeldLength);
            }
            else
            {
                double FOS = 2;
                dfCalculateSize = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (nWeldsNo4Length * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dfWeldLength / FOS);
            }

            // The estimate only raises the size and never lowers a larger stored size.
            if (dfWeldSize < dfCalculateSize) dfWeldSize = dfCalculateSize;
            int nSize = 0;
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(Joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"];
            tempReport.AddLoadCase("");
            // RetStatus starts as Failed, so at least one check runs. At most ten sizes are tried,
            // from the start value up to nine steps above it.
            while (RetStatus != eJointStatus.eJointStatus_Checked && nSize < 10)
            {
                tempReport.AddChapter(JointDesignUtils.Prompts.Instance[prompt]);
                tempReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), tempReport, m_NAStandard, m_DesignSystem, dfWeldLength, dfWeldSize, m_dfFEXX, nWeldsNo4Length, dblTp, dblFu, bNotchedAtSides);
                Check.NumberOfIdenticalConnObjs = nAnglesNo;
                RetStatus = Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;

                // The step is 1 in metric and 1.5875 otherwise. The size is raised only after a
                // failure, so a passing size is kept as checked.
                if (RetStatus != eJointStatus.eJointStatus_Checked)
                {
                    if (m_DesignSystem == DesignSystem.Metric)
                        dfWeldSize += 1;
                    else
                        dfWeldSize += 1.5875;
                }
                nSize ++;
            }

            // After ten failures the original size is checked again for the report and written
            // back, so a failed presize leaves the joint parameter at its stored value.
            if (RetStatus != eJointStatus.eJointStatus_Checked)
            {
                tempReport.AddChapter(JointDesignUtils.Prompts.Instance[prompt]);
                tempReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.ClipAngle, new UnitsManager(Joint.Units), tempReport, m_NAStandard, m_DesignSystem, dfWeldLength, dfWeldOrigValue, m_dfFEXX, nWeldsNo4Length, dblTp, dblFu, bNotchedAtSides);
                Check.NumberOfIdenticalConnObjs = nAnglesNo;
                RetStatus = Check.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.stateOK ? eJointStatus.eJointStatus_Checked : eJointStatus.eJointStatus_CheckFailed;

                if (bWeldOnMain)
                    Joint.SetJointParam(dfWeldOrigValue, "WeldSizeMain");
                else
                    Joint.SetJointParam(dfWeldOrigValue, "WeldSizeSec");
                dfWeldSize = dfWeldOrigValue;
            }
            else
            {
                if (bWeldOnMain)
                    Joint.SetJointParam(dfWeldSize, "WeldSizeMain");
                else
                    Joint.SetJointParam(dfWeldSize, "WeldSizeSec");
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);

            Report.AddChapter(JointDesignUtils.Prompts.Instance[prompt]);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];

            // As in the weld checks, only load case 0 adds the final size to the weld summary.
            if (nTorsorsIndex == 0)
            {
                if(!bWeldOnMain)
                    m_WeldsThickness.Add(new WeldInfo()
                    {
                        Name = JointDesignUtils.Prompts.Instance["JCheck_WeldCheckingOnSecondary"],
                        Thickness = dfWeldSize
                    }
                    );
                else
                    m_WeldsThickness.Add(new WeldInfo()
                    {
                        Name = JointDesignUtils.Prompts.Instance["JCheck_WeldCheckingOnMain"],
                        Thickness = dfWeldSize
                    }
                    );
            }
            return RetStatus;
        }

        /// <summary>
        /// Derives cope sizes from joint parameters instead of the model. Lengths are converted
        /// from their setting type, depths are adjusted for the relative beam heights when both
        /// beams report rotation, unused copes are zeroed and negatives are clamped. It also sets
        /// the remaining web height.
        /// </summary>
        private void computeCopeData4Presize()
        {
            int nTopCopeType = (int)Utils.getJointParameter(Joint, "TopCope", 0);
            int nBottomCopeType = (int)Utils.getJointParameter(Joint, "BottomCope", 0);

            IBeam MainBeam = (IBeam)Joint.InputObjects[0];
            IBeam SecBeam = (IBeam)Joint.InputObjects[1];

            double webMainbeamHeight = m_ProfilesData[0].H;
            double webMainbeamWidth = m_ProfilesData[0].W;
            double webMainbeamThickness = m_ProfilesData[0].tw;
            double mainBeamFlangeThickness = m_ProfilesData[0].tf;

            double cutBeamHeight = m_ProfilesData[1].H;
            double cutBeamFlangeThickness = m_ProfilesData[1].tf;
            double cutBeamRootRadius = m_ProfilesData[1].R;

            // Missing parameters default to length 5 and depth 10 before the conversions below.
            m_dfTopCopeLength = (double)Utils.getJointParameter(Joint, "TopCopeLength", 5.0);
            m_dfTopCopeDepth = (double)Utils.getJointParameter(Joint, "TopCopeDepth", 10.0);
            m_dfBottomCopeLength = (double)Utils.getJointParameter(Joint, "BottomCopeLength", 5.0);
            m_dfBottomCopeDepth = (double)Utils.getJointParameter(Joint, "BottomCopeDepth", 10.0);

            int nTopCopeLengthType = (int)Utils.getJointParameter(Joint, "TopCopeSetting4Length", 1);
            int nTopCopeDepthType = (int)Utils.getJointParameter(Joint, "TopCopeSetting4Depth", 1);
            int nBottomCopeLengthType = (int)Utils.getJointParameter(Joint, "BottomCopeSetting4Length", 1);
            int nBottomCopeDepthType = (int)Utils.getJointParameter(Joint, "BottomCopeSetting4Depth", 1);

            bool bUsedProfile;
            bool bOtherProfileRotated;

            Utils.isMainBeamRotated(MainBeam, SecBeam, out bUsedProfile, true);
            Utils.isMainBeamRotated(SecBeam, MainBeam, out bOtherProfileRotated, true);

            // Length setting 1 adds half of the main width minus its web and subtracts the
            // cutback. Setting 2 subtracts half the main web and the cutback. Example: 5 + (150 -
            // 8) / 2 - 10 = 66 with setting 1, while 5 - 4 - 10 = -9 with setting 2 is later
            // clamped to 0.
            switch (nTopCopeLengthType)
            {
                case 1:
                    m_dfTopCopeLength = m_dfTopCopeLength + (webMainbeamWidth - webMainbeamThickness) / 2 - m_dfCutBack;
                    break;
                case 2:
                    m_dfTopCopeLength = m_dfTopCopeLength - webMainbeamThickness / 2 - m_dfCutBack;
                    break;
                default:
                    break;
            }
            switch (nBottomCopeLengthType)
            {
                case 1:
                    m_dfBottomCopeLength = m_dfBottomCopeLength + (webMainbeamWidth - webMainbeamThickness) / 2 - m_dfCutBack;
                    break;
                case 2:
                    m_dfBottomCopeLength = m_dfBottomCopeLength - webMainbeamThickness / 2 - m_dfCutBack;
                    break;
                default:
                    break;
            }

            IVector3d vTop, vNormal, vSide;
            getAngleDirections(MainBeam, SecBeam, out vTop, out vNormal, out vSide);

            double middleOffset;
            middleOffset = Utils.getVerticalMiddleOffset(MainBeam, SecBeam, vTop);

            // The depth conversions run only when both rotation flags are true. Setting 0
            // subtracts half the height difference and the middle offset, setting 1 also adds the
            // main flange, and setting 3 uses the secondary flange plus root radius. Example with
            // setting 1 and equal heights: 10 + 15 gives 25.
            if (bUsedProfile)
            {
                if (!bUsedProfile || bOtherProfileRotated)
                {
                    switch (nTopCopeDepthType)
                    {
                        case 0:
                            m_dfTopCopeDepth = m_dfTopCopeDepth - (webMainbeamHeight - cutBeamHeight) / 2 - middleOffset;
                            break;
                        case 1:
                            m_dfTopCopeDepth = m_dfTopCopeDepth - (webMainbeamHeight - cutBeamHeight) / 2 + mainBeamFlangeThickness - middleOffset;
                            break;
                        case 3:
                            m_dfTopCopeDepth = cutBeamFlangeThickness + cutBeamRootRadius;
                            break;
                        default:
                            break;
                    }
                }
            }
            if (bUsedProfile)
            {
                if (!bUsedProfile || bOtherProfileRotated)
                {
                    switch (nBottomCopeDepthType)
                    {
                        case 0:
                            m_dfBottomCopeDepth = m_dfBottomCopeDepth - (webMainbeamHeight - cutBeamHeight) / 2 + middleOffset;
                            break;
                        case 1:
                            m_dfBottomCopeDepth = m_dfBottomCopeDepth - (webMainbeamHeight - cutBeamHeight) / 2 + mainBeamFlangeThickness + middleOffset;
                            break;
                        case 3:
                            m_dfBottomCopeDepth = cutBeamFlangeThickness + cutBeamRootRadius;
                            break;
                        default:
                            break;
                    }
                }
            }
            // Cope type 0 zeroes that cope unless both rotation flags are true.
            if (!bUsedProfile || (bUsedProfile && !bOtherProfileRotated))
            {
                if (nTopCopeType == 0)
                {
                    m_dfTopCopeLength = 0;
                    m_dfTopCopeDepth = 0;
                }
                if (nBottomCopeType == 0)
                {
                    m_dfBottomCopeLength = 0;
                    m_dfBottomCopeDepth = 0;
                }
            }
            // Any cope type other than 0 or 1 always zeroes that cope's length and depth.
            if (nTopCopeType != 0 && nTopCopeType != 1)
            {
                m_dfTopCopeLength = 0;
                m_dfTopCopeDepth = 0;
            }
            if (nBottomCopeType != 0 && nBottomCopeType != 1)
            {
                m_dfBottomCopeLength = 0;
                m_dfBottomCopeDepth = 0;
            }

            // Clamping keeps every cope value at zero or above, whatever the conversions produced.
            if (m_dfTopCopeLength < 0) m_dfTopCopeLength = 0;
            if (m_dfTopCopeDepth < 0) m_dfTopCopeDepth = 0;
            if (m_dfBottomCopeLength < 0) m_dfBottomCopeLength = 0;
            if (m_dfBottomCopeDepth < 0) m_dfBottomCopeDepth = 0;


            // Remaining web height. For example, 300 - 25 - 0 gives 275.
            m_dfSecBeamMinHeight = cutBeamHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;
        }

        /// <summary>
        /// Tells the joint to use the situation values for the bolt set, the cleat count, the leg
        /// orientation, weld placement, stagger and cutback before presizing reads them.
        /// </summary>
        private void setSituationPresizeValues()
        {
            Utils.useSituationParameter(Joint, "BoltsStandard");
            Utils.useSituationParameter(Joint, "BoltsMaterial");
            Utils.useSituationParameter(Joint, "BoltsSet");
            Utils.useSituationParameter(Joint, "BoltsDiameter");
            Utils.useSituationParameter(Joint, "NoAngles");
            Utils.useSituationParameter(Joint, "LongLegSide");
            Utils.useSituationParameter(Joint, "WeldedAt");
            Utils.useSituationParameter(Joint, "BoltsStagger");
            Utils.useSituationParameter(Joint, "CutBack");
        }

        /// <summary>
        /// Builds a frame at the secondary beam's cut against the main beam: Z is the reversed cut
        /// normal, X is the cleat's top direction, and Y is Z × X. The frame is turned by -90°
        /// about Z when the secondary beam reports rotation. Only the top direction is used by its
        /// caller.
        /// </summary>
        private void getAngleDirections(IBeam mainBeam, IBeam secBeam, out IVector3d vAngleTopDir, out IVector3d vAngleNorm, out IVector3d vAngleSideDir)
        {
            vAngleTopDir = new Vector3dClass();
            vAngleNorm = new Vector3dClass();
            vAngleSideDir = new Vector3dClass();

            Vector3d vGlobalZ = new Vector3dClass();
            vGlobalZ.Create(0, 0, 1);

            ICS3d CS = new CS3dClass();
            IVector3d xAxis, normAxis = new Vector3dClass(), sideAxis = new Vector3dClass();
            IPoint3d ptStart = mainBeam.StartPoint;
            IPoint3d ptEnd = mainBeam.EndPoint;
            ICS3d CScut = null;
            eBeamEnd BeamEnd = default(eBeamEnd);

            // When the main beam's ends differ in height, the top direction runs from its lower
            // end to its higher end, so vertical and sloped main beams give an upward X.
            if (!Utils.Equals((double)ptStart.z, (double)ptEnd.z))
            {
                IPoint3d Pymax;
                Utils.getHighestPt(ptStart, ptEnd, (IVector3d)vGlobalZ, out Pymax);

                vGlobalZ.Multiply(-1d);
                IPoint3d Pymin;
                Utils.getHighestPt(ptStart, ptEnd, (IVector3d)vGlobalZ, out Pymin);
                vGlobalZ.Multiply(-1d);            
                xAxis = Pymax.Subtract(Pymin);

                secBeam.getCutOuterCS(true, mainBeam, -1, ref CScut, ref BeamEnd, true);
                normAxis = CScut.ZAxis;
                normAxis.Multiply(-1);
            }
            else
            {
                // For a level main beam, X becomes global Z crossed with the normal, unless the
                // two are parallel, and is then reversed. If they are parallel, the reversed beam
                // direction remains.
                xAxis = ptEnd.Subtract(ptStart);

                secBeam.getCutOuterCS(true, mainBeam, -1, ref CScut, ref BeamEnd, true);
                normAxis = CScut.ZAxis;
                normAxis.Multiply(-1);
                if (!((IVector3d)vGlobalZ).IsParallelWith(normAxis))
                    xAxis = ((IVector3d)vGlobalZ).CrossProduct(normAxis);
                xAxis.Multiply(-1d);
            }
            // The side axis completes the frame from the normal and the top direction.
            sideAxis = normAxis.CrossProduct(xAxis);

            CS.Origin = CScut.Origin;
            CS.XAxis = xAxis;
            CS.YAxis = sideAxis;
            CS.ZAxis = normAxis;

            bool bUsedProfileRotated = false;
            Utils.isMainBeamRotated(secBeam, mainBeam, out bUsedProfileRotated, true);
            if (bUsedProfileRotated == true)
                CS.RotateCSAroundZ(-Math.PI / 2);

            vAngleTopDir.setFrom(CS.XAxis);
            vAngleNorm.setFrom(CS.ZAxis);
            vAngleSideDir.setFrom(CS.YAxis);
        }

        /// <summary>
        /// Sets the angle length. A stored AngleLength is used only when it is positive and both
        /// sides are welded (WeldedAt 3). In every other case the length is rebuilt from the
        /// vertical bolt layout.
        /// </summary>
        private void computeAngleLength()
        {
            m_dfAngleLength = (double)Utils.getJointParameter(Joint, "AngleLength", 0.0);
            int nWeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);
            // The 1e-6 threshold treats zero or tiny stored lengths as unset.
            if (m_dfAngleLength < 1e-6 || nWeldPlace != 3)
            {
                double vertEdgeDist = (double)Utils.getJointParameter(Joint, "VertEdgeDist", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
                double vertDist2First = (double)Utils.getJointParameter(Joint, "VertDistToFirstGr", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
                int nbVbt1 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr1", 3);                
                double Sbtv1 = (double)Utils.getJointParameter(Joint, "VertSpacingGr1", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));
                int nbVbt2 = (int)Utils.getJointParameter(Joint, "VertNoBoltsGr2", 0);              
                double Sbtv2 = (double)Utils.getJointParameter(Joint, "VertSpacingGr2", Utils.getUnitDependentValue(Joint, 75, 3 * 25.4));                
                double vertNotch = (double)Utils.getJointParameter(Joint, "VertEndDist", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));

                // End distance plus each group's spacing span plus its lead distance. Defaults
                // give 50 + 2 × 75 + 50 = 250.
                m_dfAngleLength = vertNotch;
                if (nbVbt1 > 0)
                    m_dfAngleLength += (nbVbt1 - 1) * Sbtv1 + vertEdgeDist;
                if (nbVbt2 > 0)
                    m_dfAngleLength += (nbVbt2 - 1) * Sbtv2 + vertDist2First;

                // Stagger 1 or 2 adds half a spacing for each non-empty group. Defaults give 250 +
                // 37.5 = 287.5.
                if(m_nBoltStagger == 1 || m_nBoltStagger == 2)
                {
                    if (nbVbt1 > 0)
                        m_dfAngleLength += Sbtv1 / 2;
                    if (nbVbt2 > 0)
                        m_dfAngleLength += Sbtv2 / 2;
                }
            }
        }

        /// <summary>
        /// Returns the clearance between the cleat and the secondary beam from the angle's DSTV
        /// gauge. It returns 0 when the profile has no DSTV data.
        /// </summary>
        private double computeDistCleat2Sec()
        {
            DSCPROFILESACCESSCOMLib.ProfType myProfile = new DSCPROFILESACCESSCOMLib.ProfType();
            string biblioname, orientedName;
            Utils.splitBeamsInternalName(ASDefaultsProvider.Instance.GetDefaultString(0, "HyperSectionW"), out biblioname, out orientedName);
            biblioname = (string)Utils.getJointParameter(Joint, "AngleType", biblioname);
            orientedName = (string)Utils.getJointParameter(Joint, "AngleSize", orientedName);

            myProfile.createProfType(biblioname, orientedName);
            double dfHeight = myProfile.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
            double dfWidth = myProfile.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);

            DSCPROFILESACCESSCOMLib.IProfTypeDSTVValues data = myProfile.getDSTVValues();
            double W = 0;
            if (data == null) return 0;

            // W3 is used when LongLegSide is 0 and the legs differ by more than 10, and W1 in
            // every other case.
            if ((int)Utils.getJointParameter(Joint, "LongLegSide", 0) == 0 && Math.Abs(dfHeight - dfWidth) > 10.0)
                W = data.W3;
            else
                W = data.W1;

            double webMainbeamThickness = m_ProfilesData[0].tw;

            // Example: back mark 100, gauge 25 and main web 8 give (100 - 50 - 8) / 2 = 21.
            return (((double)Utils.getJointParameter(Joint, "MainHorizBackMark", Utils.getUnitDependentValue(Joint, 100, 4 * 25.4)) - 2 * W - webMainbeamThickness) / 2);
        }

        /// <summary>
        /// Writes one gauge situation into the joint parameters: the angle type and size, the leg
        /// orientation, weld placement, back marks, horizontal bolt counts and spacings. Column
        /// situations may adapt the main-side values to the column's gauge lines.
        /// </summary>
        private void setGaugeValues(int nGaugeType, bool bColumnBeamSitation)
        {
            string angleType;
            string angleSize;
            int nLongLegSide;
            int nWeldedAt;
            int nCheckMainGauge;
            double dLegCutbackMain;
            double dLegCutbackSec;
            int nNbBoltsMainH;
            int nNbBoltsSecH;
            double dMainHorizontalSpacing;
            double dSecHorizontalSpacing;

            AstorJointsCalculation.Instance.GetGaugeValues4ClipAngles(nGaugeType, out angleType, out angleSize, out nLongLegSide, out nWeldedAt, out nCheckMainGauge, out dLegCutbackMain, out dLegCutbackSec, out nNbBoltsMainH, out nNbBoltsSecH, out dMainHorizontalSpacing, out dSecHorizontalSpacing);
            Joint.SetJointParam(angleType, "AngleType");
            Joint.SetJointParam(angleSize, "AngleSize");
            Joint.SetJointParam(nLongLegSide, "LongLegSide");
            Joint.SetJointParam(nWeldedAt, "WeldedAt");

            bool bRotated;
            Utils.isMainBeamRotated((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], out bRotated, true);
            // Applies only when the situation asks for the main gauge, the main beam is a column
            // and it is not rotated. A positive gauge-line distance replaces the main back mark,
            // and the horizontal bolt count is capped at the number of gauge lines, or 1 when
            // there are none.
            if ((nCheckMainGauge == 1) && bColumnBeamSitation && !bRotated)
            {
                double dMainProfileGaugeLines;
                Utils.GetGaugeLinesDist((IBeam)Joint.InputObjects[0], out dMainProfileGaugeLines, false);
                if (dMainProfileGaugeLines > 0 && !Utils.Equals(dMainProfileGaugeLines, 0))
                    dLegCutbackMain = dMainProfileGaugeLines;
                int nMainProfileGaugeLinesNo = Utils.getNumberOfGaugeLines((IBeam)Joint.InputObjects[0]);
                if (nNbBoltsMainH > nMainProfileGaugeLinesNo)
                    if (nMainProfileGaugeLinesNo > 0)
                        nNbBoltsMainH = nMainProfileGaugeLinesNo;
                    else
                        nNbBoltsMainH = 1;
            }

            // With two cleats the back mark is stored as a total and HorizSetOutMain is set to 1.
            // With one cleat it is halved and HorizSetOutMain is set to 0. This matches how
            // getBoltPatternOnMainBeam reads it back.
            if (((int)Utils.getJointParameter(Joint, "NoAngles", 0) == 0 ? 2 : 1) == 2)
            {
                Joint.SetJointParam(dLegCutbackMain, "MainHorizBackMark");
                Joint.SetJointParam(1, "HorizSetOutMain");
            }
            else
            {
                dLegCutbackMain *= 0.5;
                Joint.SetJointParam(dLegCutbackMain, "MainHorizBackMark");
                Joint.SetJointParam(0, "HorizSetOutMain");
            }
            Joint.SetJointParam(dLegCutbackSec, "SecHorizBackMark");
            Joint.SetJointParam(0, "HorizSetOutSec");

            Joint.SetJointParam(nNbBoltsMainH, "NoBoltsMainHoriz");
            Joint.SetJointParam(nNbBoltsSecH, "NoBoltsSecHoriz");

            Joint.SetJointParam(dMainHorizontalSpacing, "MainHorizSpacing");
            Joint.SetJointParam(dSecHorizontalSpacing, "SecHorizSpacing");
        }

        /// <summary>
        /// Runs the presize loop: it sets presize values and the angle length, writes the report
        /// header, then for each load case presizes bolts and welds and runs the remaining checks,
        /// as CheckJoint does. The same report files are produced.
        /// </summary>
        private eJointStatus doJointPresize()
        {
            eJointStatus RetStatus = eJointStatus.eJointStatus_Checked;
            
            RectangularBoltPattern BoltPatternOnMain;
            RectangularBoltPattern BoltPatternOnSec;

            // Must follow setDefaultValues. It replaces the bolt patterns and cope data with
            // presize values before any check uses them.
            SetPresizeValues(out BoltPatternOnMain, out BoltPatternOnSec);
            computeAngleLength();

            double[] DetailedTorsorsFactor = new double[m_sCaseName.Length];
            JointDesignReport Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, Joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });
            UtilsBase.addForcesAtEdges();

            UtilsBase.addLoadingCases(Report, GenericString, DetailedTorsorsFactor, m_dfP, m_dfV, m_sCaseName);
            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, Joint, this, m_DetailedReportFormat, "NAClipAngle_NSAModule");
            int WeldPlace = (int)Utils.getJointParameter(Joint, "WeldedAt", 0);

            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                Report.AddLoadCase(GenericString.Format(JointDesignUtils.Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                // Profile checking
                Report.AddChapter(JointDesignUtils.Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report);
                
                // Bolt checking
                if (WeldPlace == 0 || WeldPlace == 2)
                {
                    // Bolts are presized only on bolted sides. The pattern is passed by reference,
                    // so the angle, beam and axial checks below use the pattern with the chosen
                    // diameter.
                    if (presizeBolts(Report, ref BoltPatternOnMain, true, i) == eJointStatus.eJointStatus_CheckFailed) 
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }
                // Bolt checking
                if (WeldPlace == 0 || WeldPlace == 1)
                {
                    if (presizeBolts(Report, ref BoltPatternOnSec, false, i) == eJointStatus.eJointStatus_CheckFailed) 
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }

                // Angle checkings                
                if (checkAngleOnMain(Report, BoltPatternOnMain, i) == eJointStatus.eJointStatus_CheckFailed) 
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;
                if (checkAngleOnSec(Report, BoltPatternOnSec, i) == eJointStatus.eJointStatus_CheckFailed) 
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;

                //Beam checking
                if (checkBeam(Report, BoltPatternOnSec, i) == eJointStatus.eJointStatus_CheckFailed) 
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;

                //Copping beam     
                if (checkCopedBeamWebStrength(Report, i) == eJointStatus.eJointStatus_CheckFailed) 
                    RetStatus = eJointStatus.eJointStatus_CheckFailed;

                if (WeldPlace == 1 || WeldPlace == 3)
                {
                    // Welds are presized only on welded sides, with the same WeldedAt mapping
                    // CheckJoint uses for weld checks.
                    if (presizeWeld(Report, true, i) == eJointStatus.eJointStatus_CheckFailed)
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }

                if (WeldPlace == 2 || WeldPlace == 3)
                {
                    if (presizeWeld(Report, false, i) == eJointStatus.eJointStatus_CheckFailed)
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
                }

                //Axial load
                bool bPryingCheck = true;
                bool bAngleStrengthOnAxialLoad = true;
                if (WeldPlace == 1 || WeldPlace == 3)
                    bPryingCheck = false;
                if (WeldPlace == 2 || WeldPlace == 3)
                    bAngleStrengthOnAxialLoad = false;

                if ((m_dfP_proj[i] > 0) && !(Utils.Equals(m_dfP_proj[i], 0)))
                    if (checkAxialLoad(Report, BoltPatternOnMain, BoltPatternOnSec, bPryingCheck, bAngleStrengthOnAxialLoad, i) == eJointStatus.eJointStatus_CheckFailed)
                        RetStatus = eJointStatus.eJointStatus_CheckFailed;
            }

            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            // Write conlusion            
            UtilsBase.addConclusion(Report, RetStatus);

            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            if (m_ConclusionReportFormat == eTextReportFormat.TXT)
                Report.GenerateConclusionReport(Joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(Joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                Report.GenerateDetailedRTFReport(Joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(Joint.GetModuleOutputFileName(this) + ".html");

            return RetStatus;
        }

        /// <summary>
        /// Tests whether the current gauge situation fits. The last main-leg column must leave at
        /// least the minimum edge distance, and a column main beam must be wide enough for two legs
        /// plus the secondary web. It also reloads the angle data and bolt diameter for that
        /// situation.
        /// </summary>
        private bool verifySituation4Presize(bool bMainBeamIsColumn)
        {
            bool bRetStatus = true;

            getAngleData();
            m_dfBoltDiameter = (double)Utils.getJointParameter(Joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            double webThickness = m_ProfilesData[1].tw;
            double dfAngleBeamDistance = (double)Utils.getJointParameter(Joint, "MainHorizBackMark", Utils.getUnitDependentValue(Joint, 100, 4 * 25.4));            
            // Same back-mark conversion as getBoltPatternOnMainBeam. The clearance term is left
            // out of lastBoltDist here.
            if ((int)Utils.getJointParameter(Joint, "HorizSetOutMain", 1) != 0)
                dfAngleBeamDistance = (dfAngleBeamDistance - webThickness) * 0.5;

            int nbHbt = (int)Utils.getJointParameter(Joint, "NoBoltsMainHoriz", 1);
            double Sbth = (double)Utils.getJointParameter(Joint, "MainHorizSpacing", Utils.getUnitDependentValue(Joint, 50, 2 * 25.4));
            double lastBoltDist = m_dfLegLengthOnMain - dfAngleBeamDistance - Sbth * (nbHbt - 1);

            double vertBOltDistMin;
            // The minimum edge distance is 1.75 × diameter, passed to Utils.roundValueUp with step
            // 5 in metric and 3.175 otherwise. A 16 diameter gives 28 before rounding.
            if (m_DesignSystem == DesignSystem.Metric)
                vertBOltDistMin = Utils.roundValueUp((1.75 * m_dfBoltDiameter), 5);
            else
                vertBOltDistMin = Utils.roundValueUp((1.75 * m_dfBoltDiameter), 3.175);            

            // The situation fails only when the minimum clearly exceeds the available distance.
            // Values equal under Utils.Equals still pass.
            if (vertBOltDistMin > lastBoltDist && !Utils.Equals(lastBoltDist, vertBOltDistMin))
                bRetStatus = false;

            // For a column, the available width is the clear web depth when the column is rotated
            // and the flange width otherwise. Example: a width of 200 fits two 90 legs and an 8
            // web, which need 188.
            if (bMainBeamIsColumn)
            {
                double minWebWidth;
                bool bRotated;
                Utils.isMainBeamRotated((IBeam)Joint.InputObjects[0], (IBeam)Joint.InputObjects[1], out bRotated, true);
                if (bRotated == true)
                    minWebWidth = m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf;
                else
                    minWebWidth = m_ProfilesData[0].W;

                if (minWebWidth < 2 * m_dfLegLengthOnMain + webThickness && !Utils.Equals(minWebWidth, 2 * m_dfLegLengthOnMain + webThickness))
                    bRetStatus = false;
            }
            return bRetStatus;
        }
        #endregion
    }
}
