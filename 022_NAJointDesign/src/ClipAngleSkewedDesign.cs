/*
 * Checks and presizes a skewed clip angle connection between two beams, and runs as a COM module
 * inside the host's joint design framework. Input object 0 is the main beam and input object 1 is
 * the secondary beam. CheckJoint and PresizeJoint both begin with setDefaultValues, which loads
 * settings, load cases, profile data, materials and bolt parameters into shared private fields.
 * Helper methods then combine those fields with joint parameters to build the two bolt patterns,
 * the cope sizes and the angle length. For each load case a fixed series of chapters is added
 * (profile, bolts, angle legs, beam, coped web, welds, axial load), chosen by WeldedAt, and any
 * failed check makes the final status Failed. Presize first picks gauge values, then enlarges bolt
 * diameters and weld sizes, writes the accepted values back to the joint, and reports as a check
 * does.
 */
#region Header
#define USE_ASSERTS
#define USE_DEBUG
#define USE_TRACES

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.DotNetRoots;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using DSCGEOMCOMLib;
using DSCPROFILESACCESSCOMLib;
using AstDocReport;
using AstSTEELAUTOMATIONLib;
using JointDesignUtils;
using eProfCommonData = DSCPROFILESACCESSCOMLib.eProfCommonData;
using ProfType = DSCPROFILESACCESSCOMLib.ProfType;
using eAstFeatureType = AstSTEELAUTOMATIONLib.eFeatureType;
using Math = System.Math;
using ASDefaultsProvider = JointDesignUtils.ASDefaultsProvider;
using ICS3d = AstSTEELAUTOMATIONLib.ICS3d;
using ILine3d = AstSTEELAUTOMATIONLib.ILine3d;
using IPlane = AstSTEELAUTOMATIONLib.IPlane;
using IPoint3d = AstSTEELAUTOMATIONLib.IPoint3d;
using IPoint3dArray = AstSTEELAUTOMATIONLib.IPoint3dArray;
using IVector3d = AstSTEELAUTOMATIONLib.IVector3d;
using Vector3d = DSCGEOMCOMLib.Vector3d;
#endregion

namespace NAJointDesign
{
    /// <summary>
    /// COM-visible design module whose COM identity is this fixed GUID, so changing the GUID gives
    /// the class a different COM identity. It implements the module, auto-connection and extension
    /// interfaces. All per-run state (loads per case, profile data, cope sizes, angle sizes, bolt
    /// settings) lives in private fields. setDefaultValues refills those fields at the start of
    /// every check or presize, and the helper methods read them.
    /// </summary>
    [Guid("FD1E7E9D-9621-46D3-816D-8FB861CC0903")]
    [ComVisible(true)]
    public class ClipAngleSkewedDesign : AstSTEELAUTOMATIONLib.INodeStressAppModule, AstSTEELAUTOMATIONLib.INodeStressAppAutoConnection
                                       , AstSTEELAUTOMATIONLib.INodeStressAppModuleExtension
    {
        /// <summary>
        /// Seeds each size field with a placeholder and each load array with a single slot. Members
        /// that read these before setDefaultValues has run therefore still find one load case. Real
        /// values replace all of them once a check or presize starts.
        /// </summary>
        public ClipAngleSkewedDesign()
        {
            //reports
            m_DetailedReportFormat = eDetailedReportFormat.RTFReport;
            // These report defaults hold only until setDefaultValues or GetLastReportFilename
            // reads the formats stored on the joint.
            m_ConclusionReportFormat = eTextReportFormat.ConclusionReport;
            m_DisplayOptions = eDisplayOptions.MathMLAlwaysImages;
            m_nRecalculateSimpleMaxTorsor = 0;

            //initialization
            m_dfLegLengthOnMain = 75.0;
            m_dfLegLengthOnSec = 75.0;
            m_dfAngleThickness = 10.0;
            m_dfAngleLength = 50.0;
            m_dfTopCopeLength = 0.0;
            m_dfTopCopeDepth = 0.0;
            m_dfBottomCopeLength = 0.0;
            m_dfBottomCopeDepth = 0.0;
            // The four load arrays and m_sCaseName are parallel, with one entry per load case.
            // setDefaultValues replaces them rather than resizing them.
            m_dfV = new double[1];
            m_dfP = new double[1];
            m_dfP_proj = new double[1];
            m_dfV_proj = new double[1];
            m_sCaseName = new string[1];
            // Placeholder only. setDefaultValues reads the CutBack parameter before any bolt
            // pattern, weld length or cope size uses it.
            m_dfCutBack = 10.0;
            m_nBoltCheckMethod = 0;
            // Collects weld sizes for the report summary. GenerateReportDescription clears it at
            // the start of each run.
            m_WeldsThickness = new List<WeldInfo>();
        }
        ~ClipAngleSkewedDesign()
        {
        }

        #region Request Settings
        /// <summary>
        /// Almost every member reads m_joint without a null check; InitializeDesignModuleData is
        /// the exception. The host must therefore assign this before it calls checks, presize, page
        /// builders or report file queries.
        /// </summary>
        public StressModuleJoint Joint
        {
            get { return m_joint; }
            set { m_joint = value; }
        }
        public string ModuleName
        {
            // Fixed module name reported to the host.
            get { return "NA Design"; }
        }
        public string Standard
        {
            get { return "Standard"; }
            // The setter ignores its value, so Standard always reads back the same fixed text.
            set { }
        }
        public bool DesignEngineAvailable()
        {
            return true;
        }
        /// <summary>
        /// Export is not supported. The status is always OutOfDate, which matches bExportAvailable
        /// being false in GetProcessingModes.
        /// </summary>
        public eJointStatus ExportJoint()
        {
            eJointStatus retval = eJointStatus.eJointStatus_OutOfDate;
            return retval;
        }
        public void InitializeDesignModuleData()
        {
            // Without a joint there is nothing to initialize, so the call returns without touching
            // shared data.
            if (m_joint == null)
            {
                return;
            }

            Utils.InitializeNAJointDesignData(m_joint, this);
        }
        /// <summary>
        /// Disposes the settings and torsor dialogs created by GetUserSettingsPages and
        /// GetUserPages, then clears the fields. A repeated call does nothing, and the next page
        /// request builds fresh dialogs.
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
        /// <summary>
        /// Same cleanup as FreeUserPages, but for the simple torsor page built by
        /// GetUserTorsorsPage.
        /// </summary>
        public void FreeUserTorsorsPage()
        {
            if (m_SimpleTorsorsPage != null)
            {
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }
        public bool GetFeatureName(ref string FeatureName)
        {
            // Fixed feature name. Every instance of this module reports the same one.
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }
        public void InvalidFeature(int reserved)
        {
        }
        /// <summary>
        /// Import and export names are empty because both processing modes are switched off in
        /// GetProcessingModes.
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
        /// Builds report paths from the joint's module output file name. The quick report is always
        /// .txt. The detailed report extension follows the stored ReportFormat value: 0 gives .rtf,
        /// any other value gives .html, and the JointDesignReportFormat default is used when
        /// nothing is stored. As a side effect it updates m_DetailedReportFormat, so later report
        /// generation uses the same format.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
            {
                return m_joint.GetModuleOutputFileName(this) + ".txt";
            }
            else
            {
                int nFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
                if (nFormat == 0)
                {
                    m_DetailedReportFormat = eDetailedReportFormat.RTFReport;
                    return m_joint.GetModuleOutputFileName(this) + ".rtf";
                }
                else
                {
                    m_DetailedReportFormat = eDetailedReportFormat.HTMLReport;
                    return m_joint.GetModuleOutputFileName(this) + ".html";
                }
            }
        }
        /// <summary>
        /// Check and presize are always offered; import and export never are. Load cases are
        /// offered only when the stored AutomaticValues flag is 0.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            // If reading AutomaticValues throws, load cases are reported as available and the flag
            // is written as 1. Later reads then find a value.
            try
            {
                bUseLoadCasesAvailable = (0 == (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues"));
            }
            catch (System.Exception)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }

        }
        /// <summary>
        /// Creates the torsor dialog and hands its window handle to a host rule page. The dialog is
        /// kept in m_pTorsorsPage so that FreeUserPages can dispose it later.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            m_pTorsorsPage = new TorsorsDlg(false);
            m_pTorsorsPage.setJoint(this);

            RulePage pPage = m_joint.CreateRulePage() as RulePage;
            // The title is a prompt identifier passed to the host as a number.
            pPage.title = 88136;
#pragma warning disable CS0618 // Type or member is obsolete
            // The rule page's hWnd takes an int, so the dialog handle is narrowed with ToInt32.
            pPage.hWnd = m_pTorsorsPage.Handle.ToInt32();
#pragma warning restore CS0618 // Type or member is obsolete
            pagesRet.Add(pPage);

        }
        /// <summary>
        /// Builds the standard settings dialog the same way as GetUserPages. The same prompt
        /// identifier titles both the sheet and the page, and the dialog is kept in m_pSettingsPage
        /// for FreeUserPages.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;
            m_pSettingsPage = new NAStandardDlg(false);
            m_pSettingsPage.setJoint(this);

            RulePage pPage = m_joint.CreateRulePage() as RulePage;
            pPage.title = 88140;
#pragma warning disable CS0618 // Type or member is obsolete
            pPage.hWnd = m_pSettingsPage.Handle.ToInt32();
#pragma warning restore CS0618 // Type or member is obsolete
            pagesSettingsRet.Add(pPage);

        }
        /// <summary>
        /// Fills a page the host supplies instead of adding one. The dialog is kept in
        /// m_SimpleTorsorsPage for FreeUserTorsorsPage.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);

#pragma warning disable CS0618 // Type or member is obsolete
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();
#pragma warning restore CS0618 // Type or member is obsolete
        }
        /// <summary>
        /// Import is not supported, so the status is always OutOfDate.
        /// </summary>
        public eJointStatus ImportJoint()
        {
            eJointStatus retval = eJointStatus.eJointStatus_OutOfDate;
            return retval;
        }
        /// <summary>
        /// Starts a new report for one check or presize run. It also clears m_WeldsThickness and
        /// rebuilds m_UnitFormattableString, which GenericString returns. It must therefore run
        /// before any weld check adds entries or any chapter formats values. The subtitle depends
        /// on m_NAStandard, so setDefaultValues must already have run.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["ClipAngleSkewed_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            if (m_NAStandard == NAStandard.LRFD_TABLE9_2)
            {
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            }
            else
            {
                Report.SubTitle = Prompts.Instance["Standard_ASD"];
            }

            Report.AddDescription(Prompts.Instance["ClipAngleSkewed_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }
        /// <summary>
        /// Checks the joint's current geometry and parameters. It needs exactly two input objects;
        /// otherwise, or when checkInputForces rejects the forces, it returns OutOfDate and writes
        /// no report files. Each load case adds its own chapters. Checks keep running after a
        /// failure so the report shows every result, and a single failed check makes the final
        /// status Failed.
        /// </summary>
        public eJointStatus CheckJoint()
    		{
            eJointStatus nRetVal = eJointStatus.eJointStatus_OutOfDate;

            if (m_joint.InputObjects.Count != 2)
            {
                return eJointStatus.eJointStatus_OutOfDate;
            }

            nRetVal = eJointStatus.eJointStatus_Completed;

            bool bLoadCaseToUsed;
    				// Must come first. It fills the load arrays, m_ProfilesData, the angle
    				// material, the bolt diameter, stagger and cut-back that every later step
    				// reads. The out flag is not used here.
    				setDefaultValues(true, out bLoadCaseToUsed);

            // v is never filled, so addLoadingCases receives an all-zero array beside m_dfP and
            // m_dfV, one slot per load case.
            double[] v = new double[m_sCaseName.Length];

            JointDesignReport Report = GenerateReportDescription();
            // The two strings come from numbered database entries and are passed as labels for the
            // connected elements.
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() {AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842)});
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, v, m_dfP, m_dfV, m_sCaseName);

            // Input forces are validated after the load section is written. A rejection stops the
            // run before any strength chapter or output file is produced.
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
            {
                //immediately shorts evaluations
                return eJointStatus.eJointStatus_OutOfDate;
            }

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAClipAngleSkewed_NSAModule");

            const string c_ksLoadingName = "LoadingCaseName";
            // Cope sizes are first measured from the modelled solids. If that geometric path
            // throws, they are derived from profile sizes and cope parameters, as presize does.
            // Either path sets m_dfSecBeamMinHeight for checkBeam.
            try
            {
                computeCopeData();
            }
            catch (System.Exception)
            {
                computeCopeData4Presize();
            }

            // Must follow setDefaultValues, because the computed angle length adds a stagger
            // allowance taken from m_nBoltStagger.
            computeAngleLength();
            // WeldedAt selects which legs are bolted, as the branches below show. 0 bolts both
            // legs, 1 welds the main leg, 2 welds the secondary leg, and 3 welds both.
            int WeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);


            // Both patterns are built once and shared by every load case. A welded leg still gets
            // a pattern, but with zero bolt rows and columns.
            RectangularBoltPattern BoltPatternOnMain;
            getBoltPatternOnMainBeam(out BoltPatternOnMain);
            RectangularBoltPattern BoltPatternOnSec;
            getBoltPatternOnSecBeam(out BoltPatternOnSec);
            for (int j = 0; j < m_sCaseName.Length; j++)
            {
                //Add case name
                Report.AddLoadCase(GenericString.Format(Prompts.Instance[c_ksLoadingName], m_sCaseName[j]));

                //Chapter Profile Strength Check
                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                // The profile check only writes a chapter; its result never affects nRetVal.
                checkSecondaryBeamProfile(Report);


                //Chapter Bolt Strength Check on Main Beam
                if (WeldedAt == 0 || WeldedAt == 2)
                {
                    // Main-leg bolts are checked only when the main leg is bolted, that is,
                    // WeldedAt 0 or 2.
                    if (checkBoltsOnMain(Report, BoltPatternOnMain, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                //Chapter Bolt Strength Check on Secondary Beam
                if (WeldedAt == 0 || WeldedAt == 1)
                {
                    // Secondary-leg bolts are checked only when the secondary leg is bolted, that
                    // is, WeldedAt 0 or 1.
                    if (checkBoltsOnSec(Report, BoltPatternOnSec, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                //Chapter Angle Strength Check on Main Beam
                if (checkAngleOnMain(Report, BoltPatternOnMain, j) == eJointStatus.eJointStatus_Failed)
                {
                    // Both angle legs are checked whatever WeldedAt is. A welded leg is checked
                    // with its zero-bolt pattern and a restricted leg length flag.
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Angle Strength Check on Secondary Beam
                if (checkAngleOnSec(Report, BoltPatternOnSec, j) == eJointStatus.eJointStatus_Failed)
                {
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Beam Strength Check
                if (checkBeam(Report, BoltPatternOnSec, j) == eJointStatus.eJointStatus_Failed)
                {
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Coped Beam Web Strength Check
                if (checkCopedBeamWebStrength(Report, j) == eJointStatus.eJointStatus_Failed)
                {
                    // checkCopedBeamWebStrength may clear the shared cope fields when TopCope or
                    // BottomCope is above 1. Every later load case then sees zero for that cope.
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Angle Welds Strength Check on Main Beam
                if (WeldedAt == 1 || WeldedAt == 3)
                {
                    // Weld checks mirror the bolt checks: the main-leg weld applies for WeldedAt 1
                    // or 3, and the secondary-leg weld for 2 or 3.
                    if (checkWeldOnMain(Report, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                //Chapter Angle Welds Strength Check on Secondary Beam
                if (WeldedAt == 2 || WeldedAt == 3)
                {
                    if (checkWeldOnSec(Report, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                // These flags are true only for a bolted leg. They are passed on to the axial load
                // check.
                bool bComputeBoltsOnMain = true;
                bool bComputeBoltsOnSec = true;
                if (WeldedAt == 1 || WeldedAt == 3)
                {
                    bComputeBoltsOnMain = false;
                }
                if (WeldedAt == 2 || WeldedAt == 3)
                {
                    bComputeBoltsOnSec = false;
                }

                //Chapter Axial Load Strength Check
                if (m_dfP_proj[j] > 0.0 && !Utils.Equals(m_dfP_proj[j], 0.0))
                {
                    // The axial chapter appears only for load cases whose projected axial force at
                    // the main beam is positive and not equal to zero by Utils.Equals.
                    if (checkAxialLoad(Report, BoltPatternOnMain, BoltPatternOnSec, bComputeBoltsOnMain, bComputeBoltsOnSec, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }
            }

            // Capacity values and weld sizes collected during the loop are written once, after all
            // load cases. The conclusion then uses the combined status.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nRetVal);

            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);
            // The text and detailed reports share the module output file name and differ only by
            // extension, which matches the paths GetLastReportFilename returns.
            if (m_ConclusionReportFormat == eTextReportFormat.ConclusionReport)
            {
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }
            else
            {
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }

            if (m_DetailedReportFormat == eDetailedReportFormat.RTFReport)
            {
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            }
            else
            {
                // eDetailedReportFormat.HTMLReport
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            }

    				return nRetVal;
    		}
        /// <summary>
        /// Picks gauge values, bolt sizes and weld sizes, writes them back as joint parameters, and
        /// reports the resulting design. It needs two input objects and at least one load case.
        /// With no load cases it only lets checkInputForces record the problem in a report that is
        /// never written, then returns OutOfDate.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            if (m_joint.InputObjects.Count != 2)
            {
                return eJointStatus.eJointStatus_OutOfDate;
            }

            bool bLoadCaseToUsed;
            // Passing false keeps the default angle material instead of reading it from already
            // created cleats, because presize may resize them.
            setDefaultValues(false, out bLoadCaseToUsed);
            if (m_sCaseName.Length == 0)
            {
                JointDesignReport Report = GenerateReportDescription();
                UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName);

                return eJointStatus.eJointStatus_OutOfDate;
            }

            // The main beam counts as a column when its mid X axis is parallel to global Z within
            // the 0.1 tolerance given to IsParallelTo. This changes the starting gauge type and
            // adds the width test in verifySituation4Presize.
            bool bIsBeamAColumn = false;
            {
                Vector3d Vert = new Vector3dClass();
                Vert.Create(0.0, 0.0, 1.0);
                bIsBeamAColumn = Vert.IsParallelTo((Vector3d)((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.XAxis, 0.1);
            }

            // Gets the starting gauge type from the database. The loop tries that type and each
            // following one up to 2, stopping at the first one verifySituation4Presize accepts.
            // For example, a start of 1 tries at most types 1 and 2. If no type is accepted, the
            // parameters written for the last type tried stay on the joint.
            int nGaugeType = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.GetGaugeType4ClipAngles(1, bIsBeamAColumn);
            bool bWorkoutSituation = true;
            do
            {
                setGaugeValues(nGaugeType, bIsBeamAColumn);
                bWorkoutSituation = verifySituation4Presize(bIsBeamAColumn);
                nGaugeType++;
            } while (bWorkoutSituation == false && nGaugeType <= 2);


            return doJointPresize();
        }

        /// <summary>
        /// Runs the same chapter sequence as CheckJoint, with two differences: bolts and welds are
        /// sized by presizeBolts and presizeWeld, which write accepted values to the joint. Cope
        /// sizes come only from computeCopeData4Presize, inside SetPresizeValues, and the input
        /// forces are not validated again here.
        /// </summary>
        private eJointStatus doJointPresize()
        {
            eJointStatus nRetVal = eJointStatus.eJointStatus_Completed;

            double[] v = new double[m_sCaseName.Length];

            RectangularBoltPattern BoltPatternOnMain, BoltPatternOnSec;
            // Must run before computeAngleLength. It writes the presize bolt diameter, the group 1
            // row count and the vertical set-out to the joint, and the angle length is derived
            // from those row parameters.
            SetPresizeValues(out BoltPatternOnMain, out BoltPatternOnSec);
            computeAngleLength();

            JointDesignReport Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() {AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842)});
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, v, m_dfP, m_dfV, m_sCaseName);

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAClipAngleSkewed_NSAModule");

            const string c_ksLoadingName = "LoadingCaseName";
            int WeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            for (int j = 0; j < m_sCaseName.Length; j++)
            {
                //Add case name
                Report.AddLoadCase(GenericString.Format(Prompts.Instance[c_ksLoadingName], m_sCaseName[j]));

                //Chapter Profile Strength Check
                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report);

                //Chapter Bolt Strength Check on Main Beam
                if (WeldedAt == 0 || WeldedAt == 2)
                {
                    // The pattern is passed by reference. presizeBolts replaces it with the
                    // pattern at the accepted diameter, so the angle, beam and axial checks in
                    // this and later load cases use the resized pattern.
                    if (presizeBolts(Report, ref BoltPatternOnMain, true, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                //Chapter Bolt Strength Check on Secondary Beam
                if (WeldedAt == 0 || WeldedAt == 1)
                {
                    // Both legs share the BoltsDiameter parameter and m_dfBoltDiameter. The
                    // secondary leg therefore starts from whatever diameter the main leg just
                    // accepted, and each later load case starts from the last accepted diameter.
                    if (presizeBolts(Report, ref BoltPatternOnSec, false, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                //Chapter Angle Strength Check on Main Beam
                if (checkAngleOnMain(Report, BoltPatternOnMain, j) == eJointStatus.eJointStatus_Failed)
                {
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Angle Strength Check on Secondary Beam
                if (checkAngleOnSec(Report, BoltPatternOnSec, j) == eJointStatus.eJointStatus_Failed)
                {
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Beam Strength Check
                if (checkBeam(Report, BoltPatternOnSec, j) == eJointStatus.eJointStatus_Failed)
                {
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Coped Beam Web Strength Check
                if (checkCopedBeamWebStrength(Report, j) == eJointStatus.eJointStatus_Failed)
                {
                    nRetVal = eJointStatus.eJointStatus_Failed;
                }

                //Chapter Angle Welds Strength Check on Main Beam
                if (WeldedAt == 1 || WeldedAt == 3)
                {
                    // presizeWeld sizes the weld instead of only checking it, and stores the
                    // chosen size as WeldSizeMain or WeldSizeSec.
                    if (presizeWeld(Report, true, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                //Chapter Angle Welds Strength Check on Secondary Beam
                if (WeldedAt == 2 || WeldedAt == 3)
                {
                    if (presizeWeld(Report, false, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }

                bool bComputeBoltsOnMain = true;
                bool bComputeBoltsOnSec = true;
                if (WeldedAt == 1 || WeldedAt == 3)
                {
                    bComputeBoltsOnMain = false;
                }
                if (WeldedAt == 2 || WeldedAt == 3)
                {
                    bComputeBoltsOnSec = false;
                }

                //Chapter Axial Load Strength Check
                if (m_dfP_proj[j] > 0.0 && !Utils.Equals(m_dfP_proj[j], 0.0))
                {
                    if (checkAxialLoad(Report, BoltPatternOnMain, BoltPatternOnSec, bComputeBoltsOnMain, bComputeBoltsOnSec, j) == eJointStatus.eJointStatus_Failed)
                    {
                        nRetVal = eJointStatus.eJointStatus_Failed;
                    }
                }
            }

            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nRetVal);


            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);
            if (m_ConclusionReportFormat == eTextReportFormat.ConclusionReport)
            {
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }
            else
            {
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }

            if (m_DetailedReportFormat == eDetailedReportFormat.RTFReport)
            {
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            }
            else
            {
                // eDetailedReportFormat.HTMLReport
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            }

            return nRetVal;
        }
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            // The dialog edits the joint's situation parameters and is shown modally. bReadOnly is
            // forwarded to setJoint.
            ClipAngleSkewedParametersDlg dlg = new ClipAngleSkewedParametersDlg();
            dlg.setJoint(this, bReadOnly);

            dlg.ShowDialog();

        }
        /// <summary>
        /// The stored value is overwritten from joint data each time setDefaultValues runs.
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
        /// Returns the fixed list of parameter names as the out array.
        /// </summary>
        public void GetUsedParameters(ref Array pUsedParams)
        {
            System.String[] usedParameters = {"AlignToSlope","AngleLength","AngleThickness","BoltsDiameter","BoltsStagger","BottomCope","BottomCopeDepth"
                                            ,"BottomCopeLength","BottomCopeSetting4Depth","BottomCopeSetting4Length","CopeAlignment","CutBack","HorizSetOutMain"
                                            ,"HorizSetOutSec","MainHorizBackMark","MainHorizSpacing","MainLegLength","MainSlotDirection","MainSlotLength"
                                            ,"MainSlotOffset","MainSlottedParts","NoAngles","NoBoltsMainHoriz","NoBoltsSecHoriz","SecClearance"
                                            ,"SecHorizBackMark","SecHorizSpacing","SecLegLength","SecSlotDirection","SecSlotLength","SecSlotOffset"
                                            ,"SecSlottedParts","TopCope","TopCopeDepth","TopCopeLength","TopCopeSetting4Depth","TopCopeSetting4Length"
                                            ,"VertDistToFirstGr","VertEdgeDist","VertEndDist","VertNoBoltsGr1","VertNoBoltsGr2","VertSetOut","VertSetOutDist"
                                            ,"VertSpacingGr1","VertSpacingGr2","WeldedAt","WeldSizeMain","WeldSizeSec"};
            pUsedParams = usedParameters;
        }
        #endregion

        #region Complementary methods

        /// <summary>
        /// Returns null until GenerateReportDescription has built the formatter for the current
        /// run.
        /// </summary>
        private UnitFormattableString GenericString
        {
            get
            {
                return m_UnitFormattableString;
            }
        }

        /// <summary>
        /// Measures the skew from the main and secondary mid-axis X directions. dAngleLeft is the
        /// angle between them and dAngleRight is its supplement. With NoAngles 0 (two angles) the
        /// smaller of the two is returned. NoAngles 1 keeps only the left value and zeroes the
        /// right; NoAngles 2 does the opposite. Example: axes π/3 apart give left π/3 and right
        /// 2π/3. NoAngles 0 then returns π/3, and NoAngles 2 returns 2π/3.
        /// </summary>
        private double getAngles(out double dAngleLeft, out double dAngleRight)
        {
            double dRetVal = 0.0;
            dAngleLeft = 0.0;
            dAngleRight = 0.0;
            IBeam mainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam secBeam = (IBeam)m_joint.InputObjects[1];

            IVector3d VMainXAxis = mainBeam.PhysicalCSMid.XAxis;
            IVector3d VSecXAxis = secBeam.PhysicalCSMid.XAxis;

            dAngleLeft = VMainXAxis.GetAngle(VSecXAxis);
            dAngleRight = Math.PI - dAngleLeft;
            dRetVal = Math.Min(dAngleLeft, dAngleRight);
            int nAngles = (int)Utils.getJointParameter(m_joint, "NoAngles", 0);
            if (nAngles == 1)
            {
                dAngleRight = 0.0;
                dRetVal = dAngleLeft;
            }
            else if (nAngles == 2)
            {
                dAngleLeft = 0.0;
                dRetVal = dAngleRight;
            }
            return dRetVal;
        }
        /// <summary>
        /// Checks the bolts through the angle leg on the main beam for one load case, using the
        /// projected shear. Thickness and Fu index 0 is the angle and index 1 is the main beam. Its
        /// web is used when Utils.isMainBeamRotated reports rotation, otherwise its flange. Once a
        /// step fails, later steps still run so their chapters appear in the report, but they no
        /// longer change the status.
        /// </summary>
        private eJointStatus checkBoltsOnMain(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus nRes;
            double[] Fu = new double[2];
            double[] Thickness = new double[2];
            Thickness[0] = m_dfAngleThickness;
            bool bIsBeamRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsBeamRotated);
            if (bIsBeamRotated == true)
            {
                Thickness[1] = m_ProfilesData[0].tw;
            }
            else
            {
                Thickness[1] = m_ProfilesData[0].tf;
            }
            Fu[0] = m_AngleMaterial.Fu;
            Fu[1] = m_ProfilesData[0].Material.Fu;

            const string c_ksStrengthOfBolts = "JCheck_BoltCheckingOnMain";
            Report.AddChapter(Prompts.Instance[c_ksStrengthOfBolts]);

            BoltStrengthCheck BoltCheck = new BoltStrengthCheck(
                            NAJoints.ClipAngleSkewed,
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard,
                            m_DesignSystem,
                            BoltPattern, Fu, Thickness, true, 0.0);
            // NoAngles 0 means two identical angles share the load. NoAngles 1 or 2 means a single
            // angle.
            BoltCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;
            BoltCheck.BoltVerticalTopOffset[0] = 0.0;
            BoltCheck.BoltVerticalTopOffset[1] = 0.0;
            BoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
            BoltCheck.BoltHorizontalLeftOffset[1] = 0.0;
            BoltCheck.ThreadCondition = m_BoltThreadCondition;
            BoltCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            BoltCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            // Conditions are verified while the vertical offset of ply 1 is still 0. The real
            // offset from getBoltRowsStartDistOffsetToBeam is set only afterwards, before the
            // strength check.
            BoltCheck.VerfiyConditions = false;
            nRes = BoltCheck.VerifyConditions() == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
            BoltCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, true);

            // A projected axial force that is negative or equal to zero by Utils.Equals leaves the
            // bolts in shear only.
            if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
            {
                BoltCheck.OnlyShearForceExists = true;
            }

            if (nRes == eJointStatus.eJointStatus_Completed)
            {
                nRes = BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
            }
            else
            {
                BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
            }

            // Only a positive projected axial force adds the combined tension and shear
            // verification.
            if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
            {
                if (nRes == eJointStatus.eJointStatus_Completed)
                {
                    nRes = BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                }
                else
                {
                    BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                }
            }

            return nRes;
        }
        /// <summary>
        /// Checks the bolts through the secondary beam web. The check receives four values: the
        /// resultant of the unprojected forces, both projected components, and the raw shear. It
        /// also receives the direction of the combined force at the secondary, computed with slope
        /// alignment only when AlignToSlope is non-zero. Example: V 30 and P 40 give a resultant of
        /// 50.
        /// </summary>
        private eJointStatus checkBoltsOnSec(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double[] Fu = new double[2];
            double[] Thickness = new double[2];
            Thickness[0] = m_dfAngleThickness;
            Thickness[1] = m_ProfilesData[1].tw;
            Fu[0] = m_AngleMaterial.Fu;
            Fu[1] = m_ProfilesData[1].Material.Fu;
            double dCombinedForcesAngle = 0.0;
            if ((int)Utils.getJointParameter(m_joint, "AlignToSlope", 0) == 0)
            {
                Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dCombinedForcesAngle);
            }
            else
            {
                Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dCombinedForcesAngle);
            }

            const string c_ksStrengthOfBolts = "JCheck_BoltCheckingOnSecondary";
            Report.AddChapter(Prompts.Instance[c_ksStrengthOfBolts]);

            BoltStrengthCheck BoltCheck = new BoltStrengthCheck(
                            NAJoints.ClipAngleSkewed,
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard,
                            m_DesignSystem,
                            BoltPattern, Fu, Thickness, false, dCombinedForcesAngle);
            BoltCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;
            BoltCheck.BoltVerticalTopOffset[0] = 0.0;
            BoltCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, false);
            BoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
            {
                double dAngle = 0.0;
                double dAngleLeft = 0.0;
                double dAngleRight = 0.0;
                dAngle = getAngles(out dAngleLeft, out dAngleRight);
                // The horizontal start offset is the cut-back stretched by the skew, −(cut-back /
                // sin angle). Example: cut-back 10 at a skew of π/6 (sin 0.5) gives −20; at π/2 it
                // stays −10. A single angle uses its own side's angle from getAngles.
                BoltCheck.BoltHorizontalLeftOffset[1] = -(m_dfCutBack * (1 / Math.Sin(dAngle)));
            }
            BoltCheck.ThreadCondition = m_BoltThreadCondition;
            BoltCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            BoltCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            // The elastic-method setting is applied to the secondary bolt group only;
            // checkBoltsOnMain never sets it.
            BoltCheck.UseElasticMethod = m_nBoltCheckMethod;

            if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
            {
                BoltCheck.OnlyShearForceExists = true;
            }

            if (BoltCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex])
                != CheckState.eOk)
            {
                return eJointStatus.eJointStatus_Failed;
            }
            return eJointStatus.eJointStatus_Completed;
        }
        /// <summary>
        /// Checks the angle leg on the main beam against the projected shear, using the main
        /// profile height as the web height. The leg length is treated as restricted when the main
        /// leg is welded (WeldedAt 1 or 3). The last constructor argument marks this as the main
        /// side.
        /// </summary>
        private eJointStatus checkAngleOnMain(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double dFuAngle;
            double dFyAngle;
            dFuAngle = m_AngleMaterial.Fu;
            dFyAngle = m_AngleMaterial.Fy;
            double dWebHeight = m_ProfilesData[0].H;
            bool bLegLenghtIsUnrestricted = true;
            int nWeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            if (nWeldedAt == 1 || nWeldedAt == 3)
            {
                bLegLenghtIsUnrestricted = false;
            }

            const string c_ksStrengthOfAngle = "JCheck_AngleCheckingOnMainBeam";
            Report.AddChapter(Prompts.Instance[c_ksStrengthOfAngle]);

            AngleStrengthCheck AngleCheck = new AngleStrengthCheck(
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard, BoltPattern,
                            m_dfAngleThickness, dWebHeight,
                            bLegLenghtIsUnrestricted,
                            m_dfAngleLength,
                            dFuAngle, dFyAngle,
                            true);
            AngleCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;

            if (AngleCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.eJointStatus_Failed;
            }
            return eJointStatus.eJointStatus_Completed;
        }
        /// <summary>
        /// Mirror of checkAngleOnMain for the secondary leg. It uses the secondary profile height,
        /// and the leg is restricted when that leg is welded (WeldedAt 2 or 3).
        /// </summary>
        private eJointStatus checkAngleOnSec(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double dFuAngle;
            double dFyAngle;
            dFuAngle = m_AngleMaterial.Fu;
            dFyAngle = m_AngleMaterial.Fy;
            double dWebHeight = m_ProfilesData[1].H;
            bool bLegLenghtIsUnrestricted = true;
            int nWeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            if (nWeldedAt == 2 || nWeldedAt == 3)
            {
                bLegLenghtIsUnrestricted = false;
            }

            const string c_ksStrengthOfAngle = "JCheck_AngleCheckingOnSecBeam";
            Report.AddChapter(Prompts.Instance[c_ksStrengthOfAngle]);

            AngleStrengthCheck AngleCheck = new AngleStrengthCheck(
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard, BoltPattern,
                            m_dfAngleThickness, dWebHeight,
                            bLegLenghtIsUnrestricted,
                            m_dfAngleLength,
                            dFuAngle, dFyAngle,
                            false);
            AngleCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;

            if (AngleCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.eJointStatus_Failed;
            }

            return eJointStatus.eJointStatus_Completed;
        }
        /// <summary>
        /// Checks the secondary beam web at its bolts. The height passed in is
        /// m_dfSecBeamMinHeight, the depth left after the copes, set by computeCopeData or
        /// computeCopeData4Presize. The bolt start offsets match those used for the secondary bolt
        /// check, except that the horizontal one is −m_dfCutBack.
        /// </summary>
        private eJointStatus checkBeam(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double dTw = m_ProfilesData[1].tw;
            bool bLegLenghtIsUnrestricted = true;
            int nWeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            if (nWeldedAt == 2 || nWeldedAt == 3)
            {
                bLegLenghtIsUnrestricted = false;
            }

            const string c_ksStrengthOfBeam = "JCheck_BeamChecking";
            Report.AddChapter(Prompts.Instance[c_ksStrengthOfBeam]);
            BeamStrengthCheck BeamStrengthCheck = new BeamStrengthCheck(
                            NAJoints.ClipAngleSkewed,
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard, BoltPattern,
                            m_DesignSystem,
                            dTw,
                            m_dfAngleThickness,
                            m_dfSecBeamMinHeight,
                            m_ProfilesData[1].Material,
                            bLegLenghtIsUnrestricted);
            BeamStrengthCheck.BoltVerticalTopOffset = getBoltRowsStartDistOffsetToBeam(BoltPattern, false);
            BeamStrengthCheck.BoltHorizontalLeftOffset = -m_dfCutBack;

            if (BeamStrengthCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.eJointStatus_Failed;
            }
            return eJointStatus.eJointStatus_Completed;
        }
        /// <summary>
        /// Checks the secondary web at the copes. A TopCope or BottomCope value above 1 first
        /// zeroes that cope's shared fields. If neither cope has both a positive depth and a
        /// positive length, the check passes without adding a chapter. Example: top depth 30 with
        /// length 0 and no bottom cope is skipped.
        /// </summary>
        private eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nTorsorsIndex)
        {
            double dH2 = m_ProfilesData[1].H;
            double dTw2 = m_ProfilesData[1].tw;

            int nTopCope = (int)Utils.getJointParameter(m_joint, "TopCope", 0);
            int nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCope", 0);
            if (nTopCope > 1)
            {
                m_dfTopCopeDepth = 0.0;
                m_dfTopCopeLength = 0.0;
            }
            if (nBottomCope > 1)
            {
                m_dfBottomCopeDepth = 0.0;
                m_dfBottomCopeLength = 0.0;
            }


            if (((nTopCope > 1) || (m_dfTopCopeDepth < 0.0) || Utils.Equals(m_dfTopCopeDepth, 0.0) || (m_dfTopCopeLength < 0.0) || Utils.Equals(m_dfTopCopeLength, 0.0)) &&
                ((nBottomCope > 1) || (m_dfBottomCopeDepth < 0.0) || Utils.Equals(m_dfBottomCopeDepth, 0.0) || (m_dfBottomCopeLength < 0.0) || Utils.Equals(m_dfBottomCopeLength, 0.0)))
            {
                return eJointStatus.eJointStatus_Completed;
            }
            //Chapter Coped Beam Web Strength Check
            const string c_ksCopedBeamWebStrengthChecking = "JCheck_CopedBeamWebStrengthChecking";
            Report.AddChapter(Prompts.Instance[c_ksCopedBeamWebStrengthChecking]);
            CopedBeamWebStrengthCheck CopedBeamWebStrengthCheck = new CopedBeamWebStrengthCheck(
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard,
                            m_ProfilesData[1].Material.MaterialRunName,
                            m_dfCutBack,
                            m_dfTopCopeLength,
                            m_dfBottomCopeLength,
                            m_dfTopCopeDepth,
                            m_dfBottomCopeDepth,
                            dH2,
                            dTw2);
            // The section modulus is taken where a line along the secondary's cut-end Z axis
            // leaves the main beam body, at the last intersection after sorting along that axis.
            // If the line misses the body, the cut origin is used.
            ICS3d mOuterCS = null;
            eBeamEnd nBeamEnd = default(eBeamEnd);
            ((IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref mOuterCS, ref nBeamEnd);
            ILine3d iLine3d = (ILine3d)new Line3dClass();
            iLine3d.CreateFromVectorAndPoint(mOuterCS.Origin, mOuterCS.ZAxis);
            IPoint3dArray Pts = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eWholeBody).intersectWithLine(iLine3d);
            Utils.SortPoints(ref Pts, mOuterCS.ZAxis);
            IPoint3d Point = (IPoint3d)new Point3dClass();
            Point.setFrom(mOuterCS.Origin);
            if (Pts.Count != 0)
            {
                Point.setFrom(Pts[Pts.Count - 1]);
            }
            CopedBeamWebStrengthCheck.Snet = ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[1], m_dfTopCopeDepth, m_dfBottomCopeDepth, Point);

            if (CopedBeamWebStrengthCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.eJointStatus_Failed;
            }
            return eJointStatus.eJointStatus_Completed;
        }
        /// <summary>
        /// Checks the main-leg weld against the resultant of m_dfV and m_dfP, with the size read
        /// from WeldSizeMain. The weld length is the angle length plus both main leg lengths; for
        /// example, a 250 angle with 75 legs gives 250 + 2·75 = 400.
        /// </summary>
        private eJointStatus checkWeldOnMain(JointDesignReport Report, int nTorsorsIndex)
        {
            //Chapter Angle Welds Strength Check on Main Beam
            double Weld = (double)Utils.getJointParameter(m_joint, "WeldSizeMain", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            const string c_ksWeldChecking = "JCheck_WeldCheckingOnMain";

            double dLength = m_dfAngleLength + 2 * m_dfLegLengthOnMain;
            int nNrOfWeldLines = 1;

            double[] Thickness = new double[2];
            double[] Fu = new double[2];
            Thickness[0] = m_dfAngleThickness;
            Thickness[1] = m_ProfilesData[0].tw;
            Fu[0] = m_AngleMaterial.Fu;
            Fu[1] = m_ProfilesData[0].Material.Fu;

            Report.AddChapter(Prompts.Instance[c_ksWeldChecking]);
            WeldStrengthCheck CWeldCheck = new WeldStrengthCheck(
                            NAJoints.ClipAngleSkewed,
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard,
                            m_DesignSystem,
                            dLength, Weld, m_dfFEXX,
                             nNrOfWeldLines,
                            Thickness, Fu,
                            false);

            CWeldCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;
            eJointStatus nRet = CWeldCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.eJointStatus_Completed
                                                                       : eJointStatus.eJointStatus_Failed;
            // Only the first load case records the size, so each weld appears once in the summary
            // however many load cases run.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance[c_ksWeldChecking], Thickness = Weld });
            }
            return nRet;
        }
        /// <summary>
        /// Checks the secondary-leg weld, with the size read from WeldSizeSec. The cut-back is
        /// removed from each leg run; for example, a 250 angle with 75 legs and cut-back 10 gives
        /// 250 + 2·(75 − 10) = 380. The front-leg flag is set only when two angles are present.
        /// </summary>
        private eJointStatus checkWeldOnSec(JointDesignReport Report, int nTorsorsIndex)
        {
            //Chapter Angle Welds Strength Check on Secondary Beam
            double Weld = (double)Utils.getJointParameter(m_joint, "WeldSizeSec", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            const string c_ksWeldChecking = @"JCheck_WeldCheckingOnSecondary";

            double dLength = m_dfAngleLength + 2 * (m_dfLegLengthOnSec - m_dfCutBack);
            int nNrOfWeldLines = 1;

            double[] Thickness = new double[2];
            double[] Fu = new double[2];
            Thickness[0] = m_dfAngleThickness;
            Thickness[1] = m_ProfilesData[1].tw;
            Fu[0] = m_AngleMaterial.Fu;
            Fu[1] = m_ProfilesData[1].Material.Fu;

            int NoAngles = (int)Utils.getJointParameter(m_joint, "NoAngles", 0);
            int nNrOfIdenticalConnections = NoAngles == 0 ? 2 : 1;
            bool bConnectFrontLeg = false;
            if (nNrOfIdenticalConnections == 2)
            {
                bConnectFrontLeg = true;
            }

            Report.AddChapter(Prompts.Instance[c_ksWeldChecking]);
            WeldStrengthCheck CWeldCheck = new WeldStrengthCheck(
                            NAJoints.ClipAngleSkewed,
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard,
                            m_DesignSystem,
                            dLength, Weld, m_dfFEXX,
                            nNrOfWeldLines,
                            Thickness, Fu,
                            bConnectFrontLeg);

            CWeldCheck.NumberOfIdenticalConnObjs = nNrOfIdenticalConnections;
            eJointStatus nRet = CWeldCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.eJointStatus_Completed
            : eJointStatus.eJointStatus_Failed;
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance[c_ksWeldChecking], Thickness = Weld });
            }
            return nRet;
        }
        /// <summary>
        /// Checks the connection under the projected axial force. dA, passed as AngularCoefficient,
        /// is half the angle thickness times the tangent of the skew on the side in use, signed by
        /// which side of perpendicular that skew lies. It stays 0 when the connection is square, or
        /// when the relevant angle is not below c_dfLimitAngle. The callers pass the bolted-main
        /// flag as bPryingChck and the bolted-secondary flag as bAngleStrengthOnAxialLoad.
        /// </summary>
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPatternOnMain, RectangularBoltPattern BoltPatternOnSec
                                             , bool bPryingChck, bool bAngleStrengthOnAxialLoad, int nTorsorsIndex)
        {
            const double c_dfLimitAngle = 1.4835298641951802;
            string sStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            double dA = 0.0;
            double dTan = 0.0;
            double dAngleLeft;
            double dAngleRight;
            getAngles(out dAngleLeft, out dAngleRight);
            int nAngles = (int)Utils.getJointParameter(m_joint, "NoAngles", 0);
            // A square connection, with the left angle equal to π/2 by Utils.Equals, gives dA = 0
            // whatever NoAngles is.
            if (Utils.Equals(dAngleLeft, (Math.PI / 2)))
            {
                dA = 0.0;
            }
            else if (nAngles == 1)
            {
                // Single left angle. An obtuse angle uses the tangent of its supplement and keeps
                // dA positive; an acute angle uses its own tangent and dA is negated. Example:
                // thickness 10 and a left angle of 2π/3 give tan(π/3)·5 ≈ 8.66; a left angle of
                // π/3 gives −8.66. An angle outside c_dfLimitAngle leaves dTan at 0.
                if (dAngleLeft > (Math.PI / 2) && !Utils.Equals(dAngleLeft, (Math.PI / 2)) && ((Math.PI - dAngleLeft) < c_dfLimitAngle))
                {
                    dTan = Math.Tan(Math.PI - dAngleLeft);
                }
                else if (dAngleLeft < (Math.PI / 2) && !Utils.Equals(dAngleLeft, (Math.PI / 2)) && (dAngleLeft < c_dfLimitAngle))
                {
                    dTan = Math.Tan(dAngleLeft);
                }
                dA = Math.Abs(dTan * m_dfAngleThickness / 2);
                if (dAngleLeft < (Math.PI / 2) && !Utils.Equals(dAngleLeft, (Math.PI / 2)) && (dAngleLeft < c_dfLimitAngle))
                {
                    dA *= -1;
                }
            }
            else if (nAngles == 2)
            {
                // Same rule as the single left angle, applied to dAngleRight for a single right
                // angle (NoAngles 2).
                if (dAngleRight > (Math.PI / 2) && !Utils.Equals(dAngleRight, (Math.PI / 2)) && ((Math.PI - dAngleRight) < c_dfLimitAngle))
                {
                    dTan = Math.Tan(Math.PI - dAngleRight);
                }
                else if (dAngleRight < (Math.PI / 2) && !Utils.Equals(dAngleRight, (Math.PI / 2)) && (dAngleRight < c_dfLimitAngle))
                {
                    dTan = Math.Tan(dAngleRight);
                }
                dA = Math.Abs(dTan * m_dfAngleThickness / 2);
                if (dAngleRight < (Math.PI / 2) && !Utils.Equals(dAngleRight, (Math.PI / 2)) && (dAngleRight < c_dfLimitAngle))
                {
                    dA *= -1;
                }
            }
            else
            {
                // Two angles. The acute side below the limit supplies the tangent, and dA is
                // always zero or negative. Example: left π/3, right 2π/3 and thickness 10 give
                // −8.66.
                if (dAngleLeft < (Math.PI / 2) && !Utils.Equals(dAngleLeft, (Math.PI / 2)) && (dAngleLeft < c_dfLimitAngle))
                {
                    dTan = Math.Tan(dAngleLeft);
                }
                else if (dAngleRight < (Math.PI / 2) && !Utils.Equals(dAngleRight, (Math.PI / 2)) && (dAngleRight < c_dfLimitAngle))
                {
                    dTan = Math.Tan(dAngleRight);
                }
                dA = -1.0 * (Math.Abs(dTan) * m_dfAngleThickness / 2);
            }
            double dTwSec = m_ProfilesData[1].tw;

            AxialLoadCheck AxialLoadCheck = new AxialLoadCheck(
                            new UnitsManager(m_joint.Units), Report,
                            m_NAStandard, BoltPatternOnMain,
                            BoltPatternOnSec, m_dfAngleThickness, m_AngleMaterial, sStandard,
                            sMaterial, dTwSec);
            AxialLoadCheck.PryingCheck = bPryingChck;
            AxialLoadCheck.ObjectStrengthOnAxialLoad = bAngleStrengthOnAxialLoad;
            AxialLoadCheck.AngularCoefficient = dA;
            // With one angle the count is left at the check's own default; only NoAngles 0 sets it
            // to 2.
            if (nAngles == 0)
            {
                AxialLoadCheck.NumberOfIdenticalConnObjs = 2;
            }

            if (AxialLoadCheck.Check(m_dfP_proj[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.eJointStatus_Failed;
            }
            return eJointStatus.eJointStatus_Completed;
        }
        /// <summary>
        /// Builds the main-leg bolt pattern from joint parameters, with metric or imperial
        /// fallbacks from getUnitDependentValue. The row gaps run in this order: evT to the first
        /// row, VertSpacingGr1 within group 1, VertDistToFirstGr before group 2, VertSpacingGr2
        /// within group 2, and VertEndDist after the last row. Columns start at the back mark ehL
        /// and are spaced by MainHorizSpacing, and the last column slot holds what remains of the
        /// leg.
        /// </summary>
        private void getBoltPatternOnMainBeam(out RectangularBoltPattern BoltPattern)
        {
            double dAngleLeft;
            double dAngleRight;
            double dAngle = getAngles(out dAngleLeft, out dAngleRight);

            double dBoltDiameter = m_dfBoltDiameter;
            double dEh = (double)Utils.getJointParameter(m_joint, "MainHorizBackMark", Utils.getUnitDependentValue(m_joint, 100.0, 101.6));
            if (1 == (int)Utils.getJointParameter(m_joint, "HorizSetOutMain", 1))
            {
                // With HorizSetOutMain 1 the back mark spans both angles. The secondary web,
                // widened by the skew, is removed and the rest is halved. Example: back mark 100,
                // web 8 and skew π/2 give (100 − 8)·0.5 = 46.
                dEh = (dEh - (m_ProfilesData[1].tw * (1 / Math.Sin(dAngle)))) * 0.5;
            }
            double dSecClearance = (double)Utils.getJointParameter(m_joint, "SecClearance", 0.0);
            // The clearance is also widened by the skew before it is subtracted. For example, a
            // clearance of 2 at π/2 turns 46 into 44.
            if (!Utils.Equals(dSecClearance, 0.0))
            {
                dEh -= dSecClearance / Math.Sin(dAngle);
            }

            int nSCICOLS = (int)Utils.getJointParameter(m_joint, "NoBoltsMainHoriz", 1);
            double dEVT = (double)Utils.getJointParameter(m_joint, "VertEdgeDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            double dEV1 = (double)Utils.getJointParameter(m_joint, "VertDistToFirstGr", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            double dSCH = (double)Utils.getJointParameter(m_joint, "MainHorizSpacing", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            int nSCIROWM = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr1", 3);
            // Stagger type 3 removes one group 1 row on the main leg only. getBoltPatternOnSecBeam
            // does the same for type 4.
            if (m_nBoltStagger == 3)
            {
                nSCIROWM--;
            }
            double dSCVM1 = (double)Utils.getJointParameter(m_joint, "VertSpacingGr1", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            int nSCIROWM2 = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr2", 0);
            double dSCVM2 = (double)Utils.getJointParameter(m_joint, "VertSpacingGr2", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            double dEV = (double)Utils.getJointParameter(m_joint, "VertEndDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            // This is the leg length beyond the last column. Example: leg 75, back mark 44 and one
            // column give 75 − 44 − 0 = 31; two columns at 50 would leave −19.
            double dLegLengthOnMainModified = m_dfLegLengthOnMain - dEh - dSCH * (nSCICOLS - 1);

            int nMainSlottedParts = (int)Utils.getJointParameter(m_joint, "MainSlottedParts", 0);
            int nMainSlotDirection = (int)Utils.getJointParameter(m_joint, "MainSlotDirection", 0);
            double dMainSlotOffset = (double)Utils.getJointParameter(m_joint, "MainSlotOffset", 0.0);
            double dMainSlotLength = (double)Utils.getJointParameter(m_joint, "MainSlotLength", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nSCIROWM + nSCIROWM2, nSCICOLS, dBoltDiameter, 2);
            BoltPattern.evT = dEVT;

            // Example with 3 rows in group 1 and 2 in group 2: slots 1 and 2 get VertSpacingGr1,
            // slot 3 gets VertDistToFirstGr, slot 4 gets VertSpacingGr2 and slot 5 gets
            // VertEndDist, for a 5-row pattern. With no group 2, slot nSCIROWM receives
            // VertEndDist directly.
            for (int i = 1; i < nSCIROWM; i++)
            {
                BoltPattern.IntermedDistRows[i] = dSCVM1;
            }
            if (nSCIROWM2 > 0)
            {
                BoltPattern.IntermedDistRows[nSCIROWM] = dEV1;
                for (int i = 1; i < nSCIROWM2; i++)
                {
                    BoltPattern.IntermedDistRows[nSCIROWM + i] = dSCVM2;
                }
            }
            BoltPattern.IntermedDistRows[nSCIROWM + nSCIROWM2] = dEV;
            BoltPattern.ehL = dEh;
            for (int i = 1; i < nSCICOLS; i++)
            {
                BoltPattern.IntermedDistCols[i] = dSCH;
            }
            BoltPattern.IntermedDistCols[nSCICOLS] = dLegLengthOnMainModified;

            // Hole slots 0 and 1 are set separately. MainSlottedParts 2 or 3 slots index 0, and 1
            // or 3 slots index 1, so 3 slots both and 0 slots neither. Slot direction 0 lengthens
            // the hole horizontally; any other value lengthens it vertically. An unslotted hole is
            // the bolt diameter plus the hole tolerance in both directions.
            for (int i = 0; i < 2; i++)
            {
                if ((i == 0 && (nMainSlottedParts == 2 || nMainSlottedParts == 3))
                    || (i == 1 && (nMainSlottedParts == 1 || nMainSlottedParts == 3)))
                {
                    if (nMainSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = dMainSlotLength;
                        BoltPattern.Hole.VertLength[i] = dBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = dMainSlotOffset;
                        BoltPattern.Hole.VertOffset[i] = 0.0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = dBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = dMainSlotLength;
                        BoltPattern.Hole.HorizOffset[i] = 0.0;
                        BoltPattern.Hole.VertOffset[i] = dMainSlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = dBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = dBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0.0;
                    BoltPattern.Hole.VertOffset[i] = 0.0;
                }
            }
            // A welded main leg keeps all its distances but gets zero bolt rows and columns, so
            // the bolt-based checks see no bolts there.
            int nWeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            if (nWeldedAt == 1 || nWeldedAt == 3)
            {
                BoltPattern.nv = 0;
                BoltPattern.nh = 0;
            }
        }
        /// <summary>
        /// Builds the secondary-leg pattern with the same layout as the main-leg pattern, from the
        /// secondary parameters and fallbacks. No skew or web allowance is applied to the back mark
        /// here.
        /// </summary>
        private void getBoltPatternOnSecBeam(out RectangularBoltPattern BoltPattern)
        {
            double dBoltDiameter = m_dfBoltDiameter;
            double dEh = (double)Utils.getJointParameter(m_joint, "SecHorizBackMark", Utils.getUnitDependentValue(m_joint, 65.0, 63.5));
            if (1 == (int)Utils.getJointParameter(m_joint, "HorizSetOutSec", 0))
            {
                // HorizSetOutSec 1 adds the cut-back to the back mark; for example, back mark 65
                // and cut-back 10 give 75.
                dEh += m_dfCutBack;
            }
            int nSCICOLS = (int)Utils.getJointParameter(m_joint, "NoBoltsSecHoriz", 1);
            double dEVT = (double)Utils.getJointParameter(m_joint, "VertEdgeDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            double dEV1 = (double)Utils.getJointParameter(m_joint, "VertDistToFirstGr", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            double dSCH = (double)Utils.getJointParameter(m_joint, "SecHorizSpacing", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            int nSCIROWM = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr1", 3);
            if (m_nBoltStagger == 4)
            {
                nSCIROWM--;
            }
            double dSCVM1 = (double)Utils.getJointParameter(m_joint, "VertSpacingGr1", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            int nSCIROWM2 = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr2", 0);
            double dSCVM2 = (double)Utils.getJointParameter(m_joint, "VertSpacingGr2", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            double dEV = (double)Utils.getJointParameter(m_joint, "VertEndDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
            // Leg left past the last column. Example: leg 75, back mark 65 and one column leave
            // 10.
            double dLegLengthOnSecModified = m_dfLegLengthOnSec - dEh - dSCH * (nSCICOLS - 1);
            int nSecSlottedParts = (int)Utils.getJointParameter(m_joint, "SecSlottedParts", 0);
            int nSecSlotDirection = (int)Utils.getJointParameter(m_joint, "SecSlotDirection", 0);
            double dSecSlotOffset = (double)Utils.getJointParameter(m_joint, "SecSlotOffset", 0.0);
            double dSecSlotLength = (double)Utils.getJointParameter(m_joint, "SecSlotLength", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nSCIROWM + nSCIROWM2, nSCICOLS, dBoltDiameter, 2);
            BoltPattern.evT = dEVT;

            for (int i = 1; i < nSCIROWM; i++)
            {
                BoltPattern.IntermedDistRows[i] = dSCVM1;
            }
            if (nSCIROWM2 > 0)
            {
                BoltPattern.IntermedDistRows[nSCIROWM] = dEV1;
                for (int i = 1; i < nSCIROWM2; i++)
                {
                    BoltPattern.IntermedDistRows[nSCIROWM + i] = dSCVM2;
                }
            }
            BoltPattern.IntermedDistRows[nSCIROWM + nSCIROWM2] = dEV;
            BoltPattern.ehL = dEh;
            for (int i = 1; i < nSCICOLS; i++)
            {
                BoltPattern.IntermedDistCols[i] = dSCH;
            }
            BoltPattern.IntermedDistCols[nSCICOLS] = dLegLengthOnSecModified;

            for (int i = 0; i < 2; i++)
            {
                if ((i == 0 && (nSecSlottedParts == 2 || nSecSlottedParts == 3))
                    || (i == 1 && (nSecSlottedParts == 1 || nSecSlottedParts == 3)))
                {
                    if (nSecSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = dSecSlotLength;
                        BoltPattern.Hole.VertLength[i] = dBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = dSecSlotOffset;
                        BoltPattern.Hole.VertOffset[i] = 0.0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = dBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = dSecSlotLength; ;
                        BoltPattern.Hole.HorizOffset[i] = 0.0;
                        BoltPattern.Hole.VertOffset[i] = dSecSlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = dBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = dBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0.0;
                    BoltPattern.Hole.VertOffset[i] = 0.0;
                }
            }
            int nWeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            // A welded secondary leg (WeldedAt 2 or 3) is given zero bolt rows and columns.
            if (nWeldedAt == 2 || nWeldedAt == 3)
            {
                BoltPattern.nv = 0;
                BoltPattern.nh = 0;
            }
        }
        /// <summary>
        /// Refreshes the leg lengths and thickness from joint parameters. setGaugeValues writes
        /// these parameters during presize, so verifySituation4Presize calls this again to see the
        /// new values.
        /// </summary>
        private void getAngleData()
        {
            m_dfLegLengthOnMain = (double)Utils.getJointParameter(m_joint, "MainLegLength", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            m_dfLegLengthOnSec = (double)Utils.getJointParameter(m_joint, "SecLegLength", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            m_dfAngleThickness = (double)Utils.getJointParameter(m_joint, "AngleThickness", Utils.getUnitDependentValue(m_joint, 10.0, 12.7));
        }
        /// <summary>
        /// Uses the AngleLength parameter only when both legs are welded (WeldedAt 3) and the value
        /// is above 1E-06. Otherwise the length is rebuilt from the vertical bolt layout as end
        /// distance + (rows1 − 1)·spacing1 + edge distance, plus (rows2 − 1)·spacing2 +
        /// VertDistToFirstGr when group 2 exists. Example: 50 + 2·75 + 50 = 250 with 3 rows and no
        /// group 2.
        /// </summary>
        private void computeAngleLength()
        {
            m_dfAngleLength = (double)Utils.getJointParameter(m_joint, "AngleLength", 0.0);
            int WeldedAt = (int)Utils.getJointParameter(m_joint, "WeldedAt", 0);
            if (m_dfAngleLength < 1E-06 || WeldedAt != 3)
            {
                double dEVT = (double)Utils.getJointParameter(m_joint, "VertEdgeDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
                double dSCVM1 = (double)Utils.getJointParameter(m_joint, "VertSpacingGr1", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
                double dEV1 = (double)Utils.getJointParameter(m_joint, "VertDistToFirstGr", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
                double dSCVM2 = (double)Utils.getJointParameter(m_joint, "VertSpacingGr2", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
                double dEV = (double)Utils.getJointParameter(m_joint, "VertEndDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
                int nSCIROWM = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr1", 3);
                int nSCIROWM2 = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr2", 0);

                m_dfAngleLength = dEV;
                if (nSCIROWM > 0)
                {
                    m_dfAngleLength += (nSCIROWM - 1) * dSCVM1 + dEVT;
                }
                if (nSCIROWM2 > 0)
                {
                    m_dfAngleLength += (nSCIROWM2 - 1) * dSCVM2 + dEV1;
                }
                // Stagger types 1 and 2 add half a spacing for each group that has rows. Example:
                // 250 becomes 287.5 with a spacing of 75.
                if (m_nBoltStagger == 1 || m_nBoltStagger == 2)
                {
                    if (nSCIROWM > 0)
                    {
                        m_dfAngleLength += dSCVM1 / 2;
                    }
                    if (nSCIROWM2 > 0)
                    {
                        m_dfAngleLength += dSCVM2 / 2;
                    }
                }
            }
        }
        /// <summary>
        /// Gives the distance from the top reference to the first bolt row. VertSetOut 0 uses
        /// VertSetOutDist, 1 subtracts the pattern's edge distance, and 2 centres group 1 on the
        /// profile height; any other value gives 0. Example for mode 2: height 400, spacing 75, 3
        /// rows and edge distance 50 give 200 − 75 − 50 = 75. The main side adds the top-to-top
        /// offset between the beams, and the secondary side subtracts the top cope depth.
        /// </summary>
        private double getBoltRowsStartDistOffsetToBeam(RectangularBoltPattern BoltPattern, bool bMainBeam)
        {
            double dRet = 0.0;
            int nRows = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr1", 3);
            int nSetOut = (int)Utils.getJointParameter(m_joint, "VertSetOut", 0);
            double dSetOutDist = (double)Utils.getJointParameter(m_joint, "VertSetOutDist", Utils.getUnitDependentValue(m_joint, 75.0, 76.2));
            if (bMainBeam)
            {
                switch (nSetOut)
                {
                    case 0:
                        dRet = dSetOutDist;
                        break;
                    case 1:
                        dRet = dSetOutDist - BoltPattern.evT;
                        break;
                    case 2:
                        dRet = m_ProfilesData[0].H / 2 - BoltPattern.sv * (nRows - 1) / 2 - BoltPattern.evT;
                        break;
                    default:
                        break;
                }
                dRet += Utils.getOffsetDistBtwSecBeamTopAndMainBeamTop((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_dfCutBack);
            }
            else
            {
                switch (nSetOut)
                {
                    case 0:
                        dRet = dSetOutDist - m_dfTopCopeDepth;
                        break;
                    case 1:
                        dRet = dSetOutDist - BoltPattern.evT - m_dfTopCopeDepth;
                        break;
                    case 2:
                        dRet = m_ProfilesData[1].H / 2 - BoltPattern.sv * (nRows - 1) / 2 - BoltPattern.evT - m_dfTopCopeDepth;
                        break;
                    default:
                        break;
                }
            }
            return dRet;
        }
        /// <summary>
        /// Only the secondary profile is checked, and the result is not returned to the caller.
        /// </summary>
        private void checkSecondaryBeamProfile(JointDesignReport Report)
        {
            ProfileStrengthCheck CProfileStrengthCheck = new ProfileStrengthCheck(
                            new UnitsManager(m_joint.Units), Report,
                            m_ProfilesData[1]);
            CProfileStrengthCheck.Check();
        }
        /// <summary>
        /// Measures the cope depths, the cope lengths and m_dfSecBeamMinHeight from the modelled
        /// solids at the connected end of the secondary beam. Lines are run through both bodies and
        /// the distances between the hits are measured. Any COM failure in the geometry calls
        /// propagates to CheckJoint, which then falls back to computeCopeData4Presize.
        /// </summary>
        private void computeCopeData()
        {
            IBeam mainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam secBeam = (IBeam)m_joint.InputObjects[1];
            IAstModeler mainBeamAstMdl;
            IAstModeler secBeamAstMdl = secBeam.getAstModeler(eBodyContext.eWholeBody);
            // The main body is taken in the real hot phase context when available. The whole-body
            // context is used when that request raises a COMException.
            try
            {
                mainBeamAstMdl = mainBeam.getAstModeler(eBodyContext.eRealHotPhase);
            }
            catch (COMException)
            {
                mainBeamAstMdl = mainBeam.getAstModeler(eBodyContext.eWholeBody);
            }

            ICS3d mOuterCS = null;
            eBeamEnd nBeamEnd = default(eBeamEnd);
            IVector3d VNormalOperativeCope = (IVector3d)secBeam.PhysicalCSStart.XAxis;
            IVector3d VOffsetDistances = (IVector3d)secBeam.PhysicalCSStart.XAxis;
            IVector3d VDir = (IVector3d)secBeam.PhysicalCSStart.XAxis;
            ICS3d FirstCopeCS = (ICS3d)secBeam.PhysicalCSStart;
            secBeam.getCutOuterCS(true, mainBeam, -1, ref mOuterCS, ref nBeamEnd);

            {
                // Looks for the beam shortening feature at the connected end. If one is found, its
                // normal and CS replace the start-axis defaults for the cut plane.
                for (int i = 0; i < secBeam.getFeatures().Count; i++)
                {
                    if (secBeam.getFeatures()[i].Type == eAstFeatureType.eBeamShorteningType && ((IBeamShortening)secBeam.getFeatures()[i]).BeamEnd == nBeamEnd)
                    {
                        VNormalOperativeCope = ((IBeamShortening)secBeam.getFeatures()[i]).Normal;
                        FirstCopeCS = ((IBeamShortening)secBeam.getFeatures()[i]).cs;
                        break;
                    }
                }
            }
            // At the start end the axis points away from the main beam, so the offset direction
            // and the cut normal are reversed.
            if (nBeamEnd == eBeamEnd.eStartOfBeam)
            {
                VOffsetDistances.Multiply(-1.0);
                VNormalOperativeCope.Multiply(-1.0);
            }
            IPoint3d ptOrigin = FirstCopeCS.Origin;
            // Plane1 is the cut plane shifted a small distance along the reversed normal. Points
            // are projected onto it along VOffsetDistances before their distances are measured.
            VNormalOperativeCope.Multiply(-0.001);
            ptOrigin.Add(VNormalOperativeCope);
            IPlane Plane1 = (IPlane)new planeClass();
            Plane1.CreateFromPointAndNormal(ptOrigin, VNormalOperativeCope);
            IPlane Plane2 = (IPlane)new planeClass();
            Plane2.CreateFromPointAndNormal(secBeam.PhysicalCSMid.Origin, secBeam.PhysicalCSMid.XAxis);
            IPlane Plane3 = (IPlane)new planeClass();
            Plane3.CreateFromPointAndNormal(secBeam.PhysicalCSMid.Origin, secBeam.PhysicalCSMid.ZAxis);
            IPoint3d ptRef = secBeam.PhysicalCSMid.Origin;
            // For W, C and U shapes, ptRef is replaced by the point on the profile's x reference
            // axis. Other shapes keep the mid-CS origin.
            if (m_ProfilesData[1].SectionShape == @"W" || m_ProfilesData[1].SectionShape == @"C" || m_ProfilesData[1].SectionShape == @"U")
            {
                IVector3d Normal;
                secBeam.getRefAxisWCS(eProfRefAxis.eRefAxis_x, out ptRef, out Normal);
            }
            ptRef.Project(Plane1, VOffsetDistances);
            ILine3d Line1 = (ILine3d)new Line3dClass();
            ILine3d Line2 = (ILine3d)new Line3dClass();
            IVector3d VDistTopAndBottomCopes = (IVector3d)secBeam.PhysicalCSMid.ZAxis;
            VDistTopAndBottomCopes.Project(Plane1);
            Line1.CreateFromVectorAndPoint(ptRef, VDistTopAndBottomCopes);
            Line2.CreateFromVectorAndPoint(secBeam.PhysicalCSMid.Origin, VDistTopAndBottomCopes);
            // Line2 crosses the secondary body to find its top and bottom. Line1, through the
            // reference point, crosses the main body to find the depth available on the main side.
            IPoint3dArray PointOnBeam = secBeamAstMdl.intersectWithLine(Line2);
            IPoint3dArray Pts3d2 = mainBeamAstMdl.intersectWithLine(Line1);

            {
                for (int i = 0; i < PointOnBeam.Count; i++)
                {
                    PointOnBeam[i].Project(Plane1, VOffsetDistances);
                }
                if (Pts3d2.Count > 0 && PointOnBeam.Count > 0)
                {
                    // The minimum height is taken before the points are sorted, from the first and
                    // last main-beam hits as the modeler returned them.
                    m_dfSecBeamMinHeight = Pts3d2[0].DistanceTo(Pts3d2[Pts3d2.Count - 1]);
                    Utils.SortPoints(ref Pts3d2, VDistTopAndBottomCopes);
                    Utils.SortPoints(ref PointOnBeam, VDistTopAndBottomCopes);

                    // After sorting, the depth of each cope is the gap between the matching
                    // extreme hits on the secondary and main bodies. The gap is projected onto
                    // Plane2 so that any component along the secondary axis is dropped.
                    VDistTopAndBottomCopes = (IVector3d)PointOnBeam[0].Subtract(Pts3d2[0]);
                    VDistTopAndBottomCopes.Project(Plane2);
                    m_dfTopCopeDepth = VDistTopAndBottomCopes.Length;
                    VDistTopAndBottomCopes = (IVector3d)PointOnBeam[PointOnBeam.Count - 1].Subtract(Pts3d2[Pts3d2.Count - 1]);
                    VDistTopAndBottomCopes.Project(Plane2);
                    m_dfBottomCopeDepth = VDistTopAndBottomCopes.Length;
                }
            }
            // Cope lengths are measured along the secondary axis, from the top and bottom
            // secondary points to the nearest main-beam hit, and projected onto Plane3. A line
            // that misses the main body leaves that length unchanged.
            if (PointOnBeam.Count > 0)
            {
                Line1.CreateFromVectorAndPoint(PointOnBeam[0], VDir);
                IPoint3dArray Pts3dop2 = mainBeamAstMdl.intersectWithLine(Line1);
                if (Pts3dop2.Count > 0)
                {
                    Utils.SortPoints(ref Pts3dop2, VDir);
                    VDistTopAndBottomCopes = (IVector3d)Pts3dop2[0].Subtract(PointOnBeam[0]);
                    VDistTopAndBottomCopes.Project(Plane3);
                    m_dfTopCopeLength = VDistTopAndBottomCopes.Length;
                }
                Line1.CreateFromVectorAndPoint(PointOnBeam[PointOnBeam.Count - 1], VDir);
                Pts3dop2 = mainBeamAstMdl.intersectWithLine(Line1);
                if (Pts3dop2.Count > 0)
                {
                    Utils.SortPoints(ref Pts3dop2, VDir);
                    VDistTopAndBottomCopes = (IVector3d)Pts3dop2[0].Subtract(PointOnBeam[PointOnBeam.Count - 1]);
                    VDistTopAndBottomCopes.Project(Plane3);
                    m_dfBottomCopeLength = VDistTopAndBottomCopes.Length;
                }
            }

            // When TopDir4CopeIsSameAsZAxisBeam is 0, the top and bottom values are swapped so
            // that "top" follows the joint's convention rather than the beam's Z axis.
            if ((int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam", 1) == 0)
            {
                double dTemp = m_dfBottomCopeLength;
                m_dfBottomCopeLength = m_dfTopCopeLength;
                m_dfTopCopeLength = dTemp;
                dTemp = m_dfBottomCopeDepth;
                m_dfBottomCopeDepth = m_dfTopCopeDepth;
                m_dfTopCopeDepth = dTemp;
            }
        }
        /// <summary>
        /// Prepares all shared state for one run. It reads configuration, overrides it with values
        /// stored on the joint, maps the integers to enums, builds the load cases, projects them at
        /// the main beam, builds the profile data for both beams, and reads the angle, bolt and
        /// cut-back settings. bUsedForChecking true also takes the angle material from already
        /// created cleats.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sElectrode;
            int nNAStandard;
            int nBoltThreadCondition;
            int nUFLType;
            int nRecalculateSimpleMaxtorsor;
            
            // Configuration data comes from the calculation database. Each value is then passed as
            // the fallback when reading the joint's own stored value.
            AstorJointsCalculation.Instance.getConfigurationData(1, out sElectrode, out nNAStandard
                                                        , out m_nDefaultUniformLoad, out nUFLType
                                                        , out nRecalculateSimpleMaxtorsor
                                                        , out m_nBoltCheckMethod);
            nNAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            sElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sElectrode);
            nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", (int)eBoltThreadCondition.eBoltThreadCondition_Included);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));
            m_nRecalculateSimpleMaxTorsor = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, GC.ks_RecalculateSimpleMaxTorsor, nRecalculateSimpleMaxtorsor);

            // Thread condition 0 means threads included; any other value means excluded. The
            // default stored is the included value.
            if (nBoltThreadCondition == 0)
            {
                m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadCondition_Included;
            }
            else
            {
                m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadCondition_Excluded;
            }
            if (nConclusionFormat == 0)
            {
                m_ConclusionReportFormat = eTextReportFormat.ConclusionReport;
            }
            else
            {
                m_ConclusionReportFormat = eTextReportFormat.ShortReport;
            }

            // NA standard 0 selects LRFD_TABLE9_2; every other value selects ASD_TABLE9_3.
            if (nNAStandard == 0)
            {
                m_NAStandard = NAStandard.LRFD_TABLE9_2;
            }
            else
            {
                m_NAStandard = NAStandard.ASD_TABLE9_3;
            }
            if (nFormat == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.RTFReport;
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.HTMLReport;
            }

            // Metric is only the fallback. Utils.getDesignSystem may replace it from the joint
            // before bolt patterns and weld increments depend on it.
            m_DesignSystem = DesignSystem.Metric;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            // The weld electrode name is turned into the FEXX value used by every weld check and
            // by presizeWeld's minimum size.
            m_dfFEXX = Utils.getFEXXValue(sElectrode);

            // Calculate Effort
            int bUseAutomaticValues = 1;
            // AutomaticValues 1 ignores the joint's load cases and builds a single case from the
            // beam's uniform load capacities.
            bUseAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", bUseAutomaticValues);
            double dTRPlastic, dTRElastic, dVR, dMr, dVa, dMa;
            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard, out dTRPlastic, out dTRElastic, out dVR, out dMr, out dVa, out dMa);
            double[] dTOR = null;
            if (1 == bUseAutomaticValues)
            {
                bShowLoadCaseName = false;
        				m_dfV = new double[1];
        				m_dfP = new double[1];
        				m_dfP_proj = new double[1];
        				m_dfV_proj = new double[1];
        				m_sCaseName = new string[1];

                // The single automatic shear is chosen as follows. DefaultUniformLoad 0 takes dVR.
                // Otherwise UFLType 0 takes the plastic value and any other UFLType takes the
                // elastic value. The axial force is 0. Its case name stays null.
                if (m_nDefaultUniformLoad == 0)
                {
                    m_dfV[0] = dVR;
                }
                else if (nUFLType == 0)
                {
                    m_dfV[0] = dTRPlastic;
                }
                else
                {
                    m_dfV[0] = dTRElastic;
                }
                m_dfP[0] = 0.0;
            }
            else
            {
                bShowLoadCaseName = true;
                // Manual mode replaces m_dfP, m_dfV and m_sCaseName with the computed efforts. The
                // projection arrays are then resized to match, so all five arrays stay the same
                // length.
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out dTOR, out m_dfP, out m_dfV, out m_sCaseName, 1);
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];
                // A single case whose name starts with SimpleMax does not show its name in the
                // report.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
            }

            // Each case's forces are projected at the main beam into m_dfP_proj and m_dfV_proj.
            // Most checks use these projections. The other out values overwrite locals that are
            // not read afterwards.
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                Utils.getCombinedForcesDataAtMain((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], null, m_dfP[i], m_dfV[i], 0.0, 0.0, out m_dfP_proj[i], out m_dfV_proj[i]
                                              , out dVa, out dMa, out dVR, out dMr);
            }
            IPoint3d intersection;
            Utils.getIntersectionPoint(m_joint.InputObjects, out intersection);
            // Index 0 always holds the main beam and index 1 the secondary beam, and every check
            // relies on this order. The main profile is evaluated at the beams' intersection
            // point.
            m_ProfilesData = new ProfileData[2];
            for (int i = 0; i < 2; ++i)
            {
                if (i == 0)
                {
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], intersection);
                }
                else
                {
                    // The secondary profile is evaluated where a line along its cut-end Z axis
                    // leaves the main body, at the last sorted hit, or at the cut origin when
                    // there is no hit. checkCopedBeamWebStrength uses the same point.
                    ICS3d mOuterCS = null;
                    eBeamEnd nBeamEnd = default(eBeamEnd);
                    ((IBeam)m_joint.InputObjects[i]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref mOuterCS, ref nBeamEnd);
                    ILine3d iLine3d = (ILine3d)new Line3dClass();
                    iLine3d.CreateFromVectorAndPoint(mOuterCS.Origin, mOuterCS.ZAxis);
                    IPoint3dArray Pts = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eWholeBody).intersectWithLine(iLine3d);
                    Utils.SortPoints(ref Pts, mOuterCS.ZAxis);
                    IPoint3d Org = (IPoint3d)new Point3dClass();
                    Org.setFrom(mOuterCS.Origin);
                    if (Pts.Count != 0)
                    {
                        Org.setFrom(Pts[Pts.Count - 1]);
                    }
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], Org);
                }
            }
            {
                getAngleData();
            }
            // Angle Properties
            m_AngleMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(200, "Material"));
            // During a check, the material of the first created cleat whose role is FoldedCleat#1
            // or FoldedCleat#2 replaces the default angle material. Presize keeps the default.
            if (bUsedForChecking)
            {
                for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                {
                    string sRoleName = m_joint.CreatedObjects[i].RoleObject.Name.ToString();
                    if (sRoleName == "FoldedCleat#1" || sRoleName == "FoldedCleat#2")
                    {
                        m_AngleMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        break;
                    }
                }
            }

            {
                // Bolt diameter, stagger and cut-back are read last. The bolt patterns, the angle
                // length, the cope fallback and the offsets all read them after this method
                // returns.
                m_dfHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
                m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
                m_nBoltStagger = (int)Utils.getJointParameter(m_joint, "BoltsStagger", 0);
                m_dfCutBack = (double)Utils.getJointParameter(m_joint, "CutBack", Utils.getUnitDependentValue(m_joint, 10.0, 12.7));
            }
        }
        /// <summary>
        /// Derives cope sizes from profile sizes and the cope parameters instead of from the model.
        /// Presize uses it, and CheckJoint uses it when the measured path throws. It starts from
        /// the stored lengths and depths and adjusts them by the chosen settings. Copes that are
        /// off or not applicable are zeroed, negative results are clamped to zero, and
        /// m_dfSecBeamMinHeight is set last.
        /// </summary>
        private void computeCopeData4Presize()
        {
            double H1 = m_ProfilesData[0].H;
            double W1 = m_ProfilesData[0].W;
            double Tf1 = m_ProfilesData[0].tf;
            double Tw1 = m_ProfilesData[0].tw;
            double H2 = m_ProfilesData[1].H;
            double Tf2 = m_ProfilesData[1].tf;
            double R2 = m_ProfilesData[1].R;
            double W2 = m_ProfilesData[1].W;
            m_dfTopCopeLength = (double)Utils.getJointParameter(m_joint, "TopCopeLength", 5.0);
            m_dfTopCopeDepth = (double)Utils.getJointParameter(m_joint, "TopCopeDepth", 10.0);
            m_dfBottomCopeLength = (double)Utils.getJointParameter(m_joint, "BottomCopeLength", 5.0);
            m_dfBottomCopeDepth = (double)Utils.getJointParameter(m_joint, "BottomCopeDepth", 10.0);

            int nTopCopeSetting4Length = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4Length", 1);
            int nTopCopeSetting4Depth = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4Depth", 1);
            int nBottomCopeSetting4Length = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4Length", 1);
            int nBottomCopeSetting4Depth = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4Depth", 1);

            bool bMainBeamRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bMainBeamRotated);
            bool bSecBeamRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], out bSecBeamRotated);

            // Length setting 1 adds half the clear flange outstand and removes the cut-back;
            // setting 2 removes half the web and the cut-back. Example with width 200, web 8,
            // cut-back 10 and length 5: setting 1 gives 5 + 96 − 10 = 91, and setting 2 gives 5 −
            // 14 = −9, which is later clamped to 0.
            switch (nTopCopeSetting4Length)
            {
                case 1:
                    m_dfTopCopeLength += (W1 - Tw1) / 2 - m_dfCutBack;
                    break;
                case 2:
                    m_dfTopCopeLength -= Tw1 / 2 + m_dfCutBack;
                    break;
            }
            switch (nBottomCopeSetting4Length)
            {
                case 1:
                    m_dfBottomCopeLength += (W1 - Tw1) / 2 - m_dfCutBack;
                    break;
                case 2:
                    m_dfBottomCopeLength -= Tw1 / 2 + m_dfCutBack;
                    break;
            }

            // Only the top direction is used, to measure the vertical middle offset between the
            // beams that the depth settings subtract or add.
            IVector3d Vx, Vy, Vz;
            getAngleDirections((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out Vx, out Vy, out Vz);
            double dMinValue = Utils.getVerticalMiddleOffset((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], Vx);

            // The nested conditions together let the depth settings apply only when both the main
            // and the secondary beam are reported as rotated. Depth setting 3 replaces the depth
            // with the secondary flange thickness plus the root radius.
            if (bMainBeamRotated)
            {
                if (!(bMainBeamRotated) || bSecBeamRotated)
                {
                    switch (nTopCopeSetting4Depth)
                    {
                        case 0:
                            m_dfTopCopeDepth += -(H1 - H2) / 2 - dMinValue;
                            break;
                        case 1:
                            m_dfTopCopeDepth += -(H1 - H2) / 2 + Tf1 - dMinValue;
                            break;
                        case 3:
                            m_dfTopCopeDepth = Tf2 + R2;
                            break;
                    }
                }
            }
            if (bMainBeamRotated)
            {
                if (!(bMainBeamRotated) || bSecBeamRotated)
                {
                    switch (nBottomCopeSetting4Depth)
                    {
                        case 0:
                            m_dfBottomCopeDepth += -(H1 - H2) / 2 + dMinValue;
                            break;
                        case 1:
                            m_dfBottomCopeDepth += -(H1 - H2) / 2 + Tf1 + dMinValue;
                            break;
                        case 3:
                            m_dfBottomCopeDepth = Tf2 + R2;
                            break;
                    }
                }
            }

            int nTopCope = (int)Utils.getJointParameter(m_joint, "TopCope", 0);
            int nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCope", 0);

            // The on/off test applies unless both beams are rotated. A TopCope or BottomCope of 0
            // then zeroes that cope.
            if (!(bMainBeamRotated) || (bMainBeamRotated && !(bSecBeamRotated)))
            {
                if (nTopCope == 0)
                {
                    m_dfTopCopeLength = 0.0;
                    m_dfTopCopeDepth = 0.0;
                }
                if (nBottomCope == 0)
                {
                    m_dfBottomCopeLength = 0.0;
                    m_dfBottomCopeDepth = 0.0;
                }
            }

            // Any cope value other than 0 or 1 always zeroes that cope, whatever the rotation.
            if (nTopCope != 0 && nTopCope != 1)
            {
                m_dfTopCopeLength = 0.0;
                m_dfTopCopeDepth = 0.0;
            }
            if (nBottomCope != 0 && nBottomCope != 1)
            {
                m_dfBottomCopeLength = 0.0;
                m_dfBottomCopeDepth = 0.0;
            }

            // Clamping keeps every cope size non-negative, so a subtraction in the length settings
            // cannot produce a negative cut.
            if (m_dfTopCopeLength < 0.0)
            {
                m_dfTopCopeLength = 0.0;
            }
            if (m_dfTopCopeDepth < 0.0)
            {
                m_dfTopCopeDepth = 0.0;
            }
            if (m_dfBottomCopeLength < 0.0)
            {
                m_dfBottomCopeLength = 0.0;
            }
            if (m_dfBottomCopeDepth < 0.0)
            {
                m_dfBottomCopeDepth = 0.0;
            }

            // With CopeAlignment 1, each cope that has both a length and a depth is stretched
            // along the skew: length/sin + (secondary width / 2)·cot. Example at π/3 with length
            // 91 and width 150: 91/0.866 + 75·0.577 ≈ 105.1 + 43.3 = 148.4.
            if ((int)Utils.getJointParameter(m_joint, "CopeAlignment", 0) == 1)
            {
                double dLeft, dRight;
                double dAngle;
                dAngle = getAngles(out dLeft, out dRight);
                if (m_dfTopCopeLength > 1E-06 && m_dfTopCopeDepth > 1E-06)
                {
                    m_dfTopCopeLength = m_dfTopCopeLength * (1 / Math.Sin(dAngle)) + W2 / 2 * (1 / Math.Tan(dAngle));
                }
                if (m_dfBottomCopeLength > 1E-06 && m_dfBottomCopeDepth > 1E-06)
                {
                    m_dfBottomCopeLength = m_dfBottomCopeLength * (1 / Math.Sin(dAngle)) + W2 / 2 * (1 / Math.Tan(dAngle));
                }
            }
            // This is the web depth left between the two copes, which checkBeam uses. For example,
            // a height of 400 with copes of 30 and 0 leaves 370.
            m_dfSecBeamMinHeight = H2 - m_dfTopCopeDepth - m_dfBottomCopeDepth;
        }
        /// <summary>
        /// Builds the angle's local directions at the joint: top, normal and side. The normal is
        /// always the reversed outer cut Z axis of the secondary against the main beam, and the
        /// side direction is normal × top. The frame is turned by −π/2 about its normal when the
        /// secondary counts as rotated. Copies of the final axes are returned through the out
        /// vectors.
        /// </summary>
        private void getAngleDirections(IBeam mainBeam, IBeam secBeam, out IVector3d vAngleTopDir, out IVector3d vAngleNorm, out IVector3d vAngleSideDir)
        {
            vAngleTopDir = (IVector3d)new Vector3dClass();
            vAngleNorm = (IVector3d)new Vector3dClass();
            vAngleSideDir = (IVector3d)new Vector3dClass();

            Vector3d Vz = new Vector3dClass();
            Vz.Create(0.0, 0.0, 1.0);

            ICS3d LocalCS = (ICS3d)new CS3dClass();
            IVector3d Vtop;
            IVector3d Vnorm = (IVector3d)new Vector3dClass();
            IVector3d Vside = (IVector3d)new Vector3dClass();
            IPoint3d StartPtMain = mainBeam.StartPoint;
            IPoint3d EndPtMain = mainBeam.EndPoint;
            ICS3d mOuterCS = null;
            eBeamEnd nBeamEnd = default(eBeamEnd);
            // On a sloped main beam the top direction runs from its lower end point to its higher
            // end point.
            if (!Utils.Equals(StartPtMain.z, EndPtMain.z))
            {
                IPoint3d PtTop;
                Utils.getHighestPt(StartPtMain, EndPtMain, (IVector3d)Vz, out PtTop);
                Vz.Multiply(-1);
                IPoint3d PtBot;
                Utils.getHighestPt(StartPtMain, EndPtMain, (IVector3d)Vz, out PtBot);
                Vz.Multiply(-1);
                Vtop = (IVector3d)PtTop.Subtract(PtBot);
                secBeam.getCutOuterCS(true, mainBeam, -1, ref mOuterCS, ref nBeamEnd);
                Vnorm = (IVector3d)mOuterCS.ZAxis;
                Vnorm.Multiply(-1);
            }
            else
            {
                // On a level main beam the top direction starts along the beam. It becomes Z ×
                // normal when the normal is not vertical, and it is then reversed.
                Vtop = (IVector3d)EndPtMain.Subtract(StartPtMain);
                bool bIsMainRotated;
                Utils.isMainBeamRotated(mainBeam, secBeam, out bIsMainRotated);
                if (bIsMainRotated == true)
                {
                    Vnorm = (IVector3d)mainBeam.PhysicalCSStart.YAxis;
                }
                else
                {
                    Vnorm = (IVector3d)mainBeam.PhysicalCSStart.ZAxis;
                }
                secBeam.getCutOuterCS(true, mainBeam, -1, ref mOuterCS, ref nBeamEnd);
                Vnorm = (IVector3d)mOuterCS.ZAxis;
                Vnorm.Multiply(-1);
                if (!((IVector3d)Vz).IsParallelWith(Vnorm))
                {
                    Vtop = ((IVector3d)Vz).CrossProduct(Vnorm);
                }
                Vtop.Multiply(-1);
            }

            // The side direction is derived from the final normal and top, so both must be settled
            // before this line.
            Vside = (IVector3d)Vnorm.CrossProduct(Vtop);

            LocalCS.Origin = mOuterCS.Origin;
            LocalCS.XAxis = Vtop;
            LocalCS.YAxis = Vside;
            LocalCS.ZAxis = Vnorm;
            bool bIsSecondaryBeamRotated = false;
            Utils.isMainBeamRotated(secBeam, mainBeam, out bIsSecondaryBeamRotated);
            if (bIsSecondaryBeamRotated == true)
            {
                LocalCS.RotateCSAroundZ(-Math.PI / 2);
            }

            vAngleTopDir.setFrom(LocalCS.XAxis);
            vAngleNorm.setFrom(LocalCS.ZAxis);
            vAngleSideDir.setFrom(LocalCS.YAxis);
        }
        /// <summary>
        /// Each listed parameter goes through Utils.useSituationParameter before presize reads
        /// bolt, angle, weld and cut-back settings.
        /// </summary>
        private void setSituationPresizeValues()
        {
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
            Utils.useSituationParameter(m_joint, "NoAngles");
            Utils.useSituationParameter(m_joint, "WeldedAt");
            Utils.useSituationParameter(m_joint, "BoltsStagger");
            Utils.useSituationParameter(m_joint, "CutBack");
        }
        /// <summary>
        /// Prepares presize inputs. The database gives a bolt diameter, a total row count and a row
        /// distance from the secondary beam's mapped nominal depth. The diameter is written to the
        /// joint; the group 1 rows are set to the total minus the existing group 2 rows, with
        /// VertSetOut 1 and VertSetOutDist. For example, 4 rows with 1 row in group 2 gives 3 in
        /// group 1. If the lookup fails, the joint parameters stay unchanged.
        /// </summary>
        private void SetPresizeValues(out RectangularBoltPattern BoltPatternOnMain, out RectangularBoltPattern BoltPatternOnSec)
        {
            double dDiameter = 0.0;
            double dSecBeamHeight = m_ProfilesData[1].H;
            double dProfileNominalDepth;
            int nRows;
            double dRowDist;
            dProfileNominalDepth = Utils.getMappedNominalDepth((IBeam)m_joint.InputObjects[1], m_DesignSystem);
            if (AstorJointsCalculation.Instance.getGeneralPresizeValues(dProfileNominalDepth, out dDiameter, out nRows, out dRowDist))
            {
                m_joint.SetJointParam(dDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dDiameter;
                int nSecBeamRows = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr2", 0);
                m_joint.SetJointParam(nRows - nSecBeamRows, "VertNoBoltsGr1");
                m_joint.SetJointParam(1, "VertSetOut");
                m_joint.SetJointParam(dRowDist, "VertSetOutDist");
            }

            setSituationPresizeValues();
            // The diameter is read back after the situation parameters are applied, so any change
            // they make wins over the database value.
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter);
            computeCopeData4Presize();
            // The sizes from computeCopeData4Presize are subtracted from the full secondary
            // height, and the bolt patterns built next use the updated diameter and row counts.
            m_dfSecBeamMinHeight = dSecBeamHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;

            getBoltPatternOnMainBeam(out BoltPatternOnMain);
            getBoltPatternOnSecBeam(out BoltPatternOnSec);
        }
        /// <summary>
        /// Enlarges the bolt diameter step by step until the bolt check passes or no larger
        /// diameter is available. Each try is written into a scratch report. On success the
        /// accepted diameter is kept on the joint. On failure the diameter and group 1 row count
        /// read at entry are written back and checked once more, so the report shows the original
        /// design. BoltPattern is replaced with the final pattern.
        /// </summary>
        private eJointStatus presizeBolts(JointDesignReport Report, ref RectangularBoltPattern BoltPattern, bool bBoltsOnMain, int nTorsorsIndex)
        {
            eJointStatus nRes = eJointStatus.eJointStatus_Failed;

            double[] Fu = new double[2];
            double[] Thickness = new double[2];
            string sChecking = "JCheck_BoltCheckingOnMain";

            if (!bBoltsOnMain)
            {
                sChecking = "JCheck_BoltCheckingOnSecondary";
            }
            int nPresizeRows = (int)Utils.getJointParameter(m_joint, "VertNoBoltsGr1", 3);
            double dBoltDiameter = m_dfBoltDiameter;
            string sStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sSet = (string)Utils.getJointParameter(m_joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string sMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            Thickness[0] = m_dfAngleThickness;
            Thickness[1] = m_ProfilesData[1].tw;
            Fu[0] = m_AngleMaterial.Fu;
            if (bBoltsOnMain)
            {
                Fu[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                Fu[1] = m_ProfilesData[1].Material.Fu;
            }
            // Only the secondary side uses the combined force direction; on the main side it stays
            // 0.
            double dCombinedForcesAngle = 0.0;
            if (!bBoltsOnMain)
            {
                if ((int)Utils.getJointParameter(m_joint, "AlignToSlope", 0) == 0)
                {
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dCombinedForcesAngle);
                }
                else
                {
                    Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dCombinedForcesAngle);
                }
            }
            bool bDiameterIsAvalable = true;
            JointDesignReport CurrentReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurrentReport.Name = Prompts.Instance["CurrentReport"];
            CurrentReport.AddLoadCase("");
            // Each pass rebuilds the pattern from joint parameters using m_dfBoltDiameter, so a
            // diameter stored at the end of the previous pass takes effect here.
            while (nRes != eJointStatus.eJointStatus_Completed && bDiameterIsAvalable)
            {
                if (bBoltsOnMain)
                {
                    getBoltPatternOnMainBeam(out BoltPattern);
                }
                else
                {
                    getBoltPatternOnSecBeam(out BoltPattern);
                }
                // Capacity values are reset on each try, so only the latest attempt's values can
                // be copied into the main report.
                CurrentReport.AddChapter(Prompts.Instance[sChecking]);
                CurrentReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltCheck = new BoltStrengthCheck(
                                NAJoints.ClipAngleSkewed,
                                new UnitsManager(m_joint.Units), CurrentReport,
                                m_NAStandard,
                                m_DesignSystem,
                                BoltPattern, Fu, Thickness, bBoltsOnMain, dCombinedForcesAngle);
                BoltCheck.UsedForChecking = false;
                BoltCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;
                BoltCheck.BoltVerticalTopOffset[0] = 0.0;
                if (!bBoltsOnMain)
                {
                    BoltCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                }
                else
                {
                    BoltCheck.BoltVerticalTopOffset[1] = 0.0;
                }
                BoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
                if (bBoltsOnMain)
                {
                    BoltCheck.BoltHorizontalLeftOffset[1] = 0.0;
                }
                else
                {
                    BoltCheck.BoltHorizontalLeftOffset[1] = -m_dfCutBack;
                    BoltCheck.UseElasticMethod = m_nBoltCheckMethod;
                }
                BoltCheck.ThreadCondition = m_BoltThreadCondition;
                BoltCheck.BoltStandard = sStandard;
                BoltCheck.BoltMaterial = sMaterial;
                if (bBoltsOnMain)
                {
                    if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    {
                        BoltCheck.OnlyShearForceExists = true;
                    }

                    BoltCheck.VerfiyConditions = false;

                    // The main side repeats checkBoltsOnMain: verify conditions at a zero offset,
                    // set the real row offset, then check shear and, for a positive axial force,
                    // the combined forces. Later steps run even after an earlier failure, but do
                    // not change nRes.
                    nRes = BoltCheck.VerifyConditions() == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                    BoltCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                    if (nRes == eJointStatus.eJointStatus_Completed)
                    {
                        nRes = BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                    }
                    else
                    {
                        BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
                    }

                    if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    {
                        if (nRes == eJointStatus.eJointStatus_Completed)
                        {
                            nRes = BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                        }
                        else
                        {
                            BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                        }
                    }
                }
                else
                {
                    if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    {
                        BoltCheck.OnlyShearForceExists = true;
                    }

                    nRes = BoltCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                }
                if (nRes != eJointStatus.eJointStatus_Completed)
                {
                    double dNewBoltDiameter = m_dfBoltDiameter;
                    // The next available size for the current standard, set and material becomes
                    // the new diameter. The loop ends when this call reports that no further
                    // diameter exists.
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sStandard, sSet, sMaterial, dNewBoltDiameter, out bDiameterIsAvalable);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // Presizing failed at every size tried, so the entry diameter is written back and the
            // check is run once more to leave a report chapter.
            if (nRes != eJointStatus.eJointStatus_Completed)
            {
                m_joint.SetJointParam(dBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dBoltDiameter;
                m_joint.SetJointParam(nPresizeRows, "VertNoBoltsGr1");

                BoltPattern.BoltDiameter = dBoltDiameter;
                if (bBoltsOnMain)
                {
                    getBoltPatternOnMainBeam(out BoltPattern);
                }
                else
                {
                    getBoltPatternOnSecBeam(out BoltPattern);
                }
                CurrentReport.AddChapter(Prompts.Instance[sChecking]);
                CurrentReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltCheck = new BoltStrengthCheck(
                                NAJoints.ClipAngleSkewed,
                                new UnitsManager(m_joint.Units), CurrentReport,
                                m_NAStandard,
                                m_DesignSystem,
                                BoltPattern, Fu, Thickness, bBoltsOnMain, dCombinedForcesAngle);
                BoltCheck.UsedForChecking = false;
                BoltCheck.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1;
                BoltCheck.BoltVerticalTopOffset[0] = 0.0;
                if (!bBoltsOnMain)
                {
                    BoltCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                }
                else
                {
                    BoltCheck.BoltVerticalTopOffset[1] = 0.0;
                }
                BoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
                if (bBoltsOnMain)
                {
                    BoltCheck.BoltHorizontalLeftOffset[1] = 0.0;
                }
                else
                {
                    BoltCheck.BoltHorizontalLeftOffset[1] = -m_dfCutBack;
                    BoltCheck.UseElasticMethod = m_nBoltCheckMethod;
                }
                BoltCheck.ThreadCondition = m_BoltThreadCondition;
                BoltCheck.BoltStandard = sStandard;
                BoltCheck.BoltMaterial = sMaterial;

                if (bBoltsOnMain)
                {
                    if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    {
                        BoltCheck.OnlyShearForceExists = true;
                    }

                    BoltCheck.VerfiyConditions = false;

                    nRes = BoltCheck.VerifyConditions() == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                    BoltCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToBeam(BoltPattern, bBoltsOnMain);
                    if (nRes == eJointStatus.eJointStatus_Completed)
                    {
                        nRes = BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                    }
                    else
                    {
                        BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
                    }

                    if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    {
                        if (nRes == eJointStatus.eJointStatus_Completed)
                        {
                            nRes = BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                        }
                        else
                        {
                            BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                        }
                    }
                }
                else
                {
                    if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    {
                        BoltCheck.OnlyShearForceExists = true;
                    }
                    nRes = BoltCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.eOk
                            ? eJointStatus.eJointStatus_Completed : eJointStatus.eJointStatus_Failed;
                }
            }
            else
            {
                // Success stores the diameter that passed on both the field and the joint. Later
                // load cases and the secondary leg start from it.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }


            // Only the last chapter of the scratch report is copied into the main report,
            // replacing the chapter just added. Earlier tries stay out of the final report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CurrentReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance[sChecking]);
            Report.Chapter[Report.Chapter.Length - 1] = CurrentReport.Chapter[CurrentReport.Chapter.Length - 1];
            return nRes;
        }
        /// <summary>
        /// Finds a weld size that passes for one leg. It starts from the stored size (or the
        /// default), raises it to a computed minimum, and then increases it by a fixed step. If
        /// nothing passes after 10 tries, it falls back to the stored size. The chosen size is
        /// written to WeldSizeMain or WeldSizeSec, and only the first load case adds it to the weld
        /// summary.
        /// </summary>
        private eJointStatus presizeWeld(JointDesignReport Report, bool bWeldOnMain, int nTorsorsIndex)
        {
            eJointStatus nRes = eJointStatus.eJointStatus_OutOfDate;
            double dWeld = (double)ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");

            double dLength;
            if (bWeldOnMain)
            {
                // Weld lengths match checkWeldOnMain and checkWeldOnSec; for example, 250 + 2·75 =
                // 400 on the main leg, or 250 + 2·(75 − 10) = 380 on the secondary leg.
                dLength = m_dfAngleLength + 2 * m_dfLegLengthOnMain;
            }
            else
            {
                dLength = m_dfAngleLength + 2 * (m_dfLegLengthOnSec - m_dfCutBack);
            }
            int nNrOfWeldLines = 1;
            double[] Thickness = new double[2];
            double[] Fu = new double[2];
            Thickness[0] = m_dfAngleThickness;
            Thickness[1] = bWeldOnMain ? m_ProfilesData[0].tw : m_ProfilesData[1].tw;
            int NoAngles = (int)Utils.getJointParameter(m_joint, "NoAngles", 0);
            int nNrOfIdenticalConnections = NoAngles == 0 ? 2 : 1;
            bool bConnectFrontLeg = false;

            string sCheckingTxt;
            if (bWeldOnMain)
            {
                Fu[0] = m_AngleMaterial.Fu;
                Fu[1] = m_ProfilesData[0].Material.Fu;
                sCheckingTxt = "JCheck_WeldCheckingOnMain";
                dWeld = (double)Utils.getJointParameter(m_joint, "WeldSizeMain", dWeld);
            }
            else
            {
                Fu[0] = m_AngleMaterial.Fu;
                Fu[1] = m_ProfilesData[1].Material.Fu;
                sCheckingTxt = "JCheck_WeldCheckingOnSecondary";
                dWeld = (double)Utils.getJointParameter(m_joint, "WeldSizeSec", dWeld);
                if (nNrOfIdenticalConnections == 2)
                {
                    bConnectFrontLeg = true;
                }
            }
            double dOriginalWeld = dWeld;
            // cos 45°
            if (m_NAStandard == NAStandard.LRFD_TABLE9_2)
            {
                // LRFD minimum size is resultant / (0.75·lines·0.60·FEXX·cos 45°·length). Example
                // with FEXX 480, length 400 and resultant 50000: the divisor is about 61094,
                // giving about 0.82. Any larger stored size is kept.
                double dWeldMin = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (0.75 * nNrOfWeldLines * 0.60 * m_dfFEXX * Math.Cos(Math.PI / 4) * dLength);
                if (dWeld < dWeldMin)
                {
                    dWeld = dWeldMin;
                }
            }

            else
            {
                // The ASD minimum uses half the length in place of the 0.75 factor. With the same
                // numbers the divisor is about 40729, giving about 1.23.
                double dWeldMin = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (nNrOfWeldLines * 0.60 * m_dfFEXX * Math.Cos(Math.PI / 4) * dLength / 2.0);
                if (dWeld < dWeldMin)
                {
                    dWeld = dWeldMin;
                }
            }
            int i = 0;
            JointDesignReport CurrentReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurrentReport.Name = Prompts.Instance["CurrentReport"];
            CurrentReport.AddLoadCase("");
            // At most 10 checks are made. Each failure adds 1 in metric and 1.5875 otherwise; for
            // example, a metric start of 5 tries 5 through 14.
            while (nRes != eJointStatus.eJointStatus_Completed && i < 10)
            {
                CurrentReport.AddChapter(Prompts.Instance[sCheckingTxt]);
                CurrentReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck CWeldCheck = new WeldStrengthCheck(
                                NAJoints.ClipAngleSkewed,
                                new UnitsManager(m_joint.Units), CurrentReport,
                                m_NAStandard,
                                m_DesignSystem,
                                dLength, dWeld, m_dfFEXX,
                                 nNrOfWeldLines,
                                Thickness, Fu,
                                bConnectFrontLeg);

                CWeldCheck.NumberOfIdenticalConnObjs = nNrOfIdenticalConnections;
                nRes = CWeldCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.eJointStatus_Completed
                                                     : eJointStatus.eJointStatus_Failed;
                if (nRes != eJointStatus.eJointStatus_Completed)
                {
                    if (m_DesignSystem == DesignSystem.Metric)
                    {
                        dWeld += 1;
                    }
                    else
                    {
                        dWeld += 1.5875;
                    }
                }
                ++i;
            }
            // No size passed within 10 tries, so the stored size is checked once more for the
            // report and written back unchanged.
            if (nRes != eJointStatus.eJointStatus_Completed)
            {
                CurrentReport.AddChapter(Prompts.Instance[sCheckingTxt]);
                CurrentReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck CWeldCheck = new WeldStrengthCheck(
                                NAJoints.ClipAngleSkewed,
                                new UnitsManager(m_joint.Units), CurrentReport,
                                m_NAStandard,
                                m_DesignSystem,
                                dLength, dOriginalWeld, m_dfFEXX,
                                 nNrOfWeldLines,
                                Thickness, Fu,
                                bConnectFrontLeg);

                CWeldCheck.NumberOfIdenticalConnObjs = nNrOfIdenticalConnections;
                nRes = CWeldCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.eJointStatus_Completed
                                                     : eJointStatus.eJointStatus_Failed;

                if (bWeldOnMain)
                {
                    m_joint.SetJointParam(dOriginalWeld, "WeldSizeMain");
                }
                else
                {
                    m_joint.SetJointParam(dOriginalWeld, "WeldSizeSec");
                }
                dWeld = dOriginalWeld;
            }
            else
            {
                if (bWeldOnMain)
                {
                    m_joint.SetJointParam(dWeld, "WeldSizeMain");
                }
                else
                {
                    m_joint.SetJointParam(dWeld, "WeldSizeSec");
                }
            }


            // As in presizeBolts, only the chapter from the last weld check replaces the one just
            // added to the main report, together with its capacity values.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CurrentReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance[sCheckingTxt]);
            Report.Chapter[Report.Chapter.Length - 1] = CurrentReport.Chapter[CurrentReport.Chapter.Length - 1];

            // Only the first load case records a size, so one entry per weld location reaches the
            // summary.
            if (nTorsorsIndex == 0)
            {
                if (bWeldOnMain == false)
                {
                    m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"], Thickness = dWeld });
                }
                else
                {
                    m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldCheckingOnMain"], Thickness = dWeld });
                }
            }

            return nRes;
        }
        /// <summary>
        /// Applies one gauge table entry to the joint. The entry sets WeldedAt, the back marks, the
        /// column counts and spacings, and the angle profile that gives the thickness and both leg
        /// lengths. The angle section is created from its SI and imperial names. The column flag
        /// from the table decides which profile dimension becomes the main leg and which the
        /// secondary leg.
        /// </summary>
        private void setGaugeValues(int nGaugeType, bool bColumnBeamSitation)
        {
            String SI_Section;
            String Imper_Section;
            int nWeldedAt;
            int bColumn;
            int nSecVertCols;
            double dMainHorizBackMark;
            double dSecHorizBackMark;
            int nMainHorizCols;
            int nSecHorizCols;
            double dMainHorizSpacing;
            double dSecHorizSpacing;
            Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.GetGaugeValues4ClipAngles(nGaugeType, out SI_Section, out Imper_Section
                                                                                        , out nWeldedAt, out bColumn, out nSecVertCols
                                                                                        , out dMainHorizBackMark, out dSecHorizBackMark, out nMainHorizCols, out nSecHorizCols
                                                                                        , out dMainHorizSpacing, out dSecHorizSpacing);
            m_joint.SetJointParam(nWeldedAt, "WeldedAt");
            bool bIsMainBeamRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsMainBeamRotated);
            // For a column with a single secondary vertical column and an unrotated main beam, the
            // main back mark becomes the column's gauge line distance when that is positive. The
            // main column count is limited to the number of gauge lines, or to 1 when there are
            // none.
            if (nSecVertCols == 1 & bColumnBeamSitation & !(bIsMainBeamRotated))
            {
                double dMainGaugeLinesDist;
                Utils.GetGaugeLinesDist((IBeam)m_joint.InputObjects[0], out dMainGaugeLinesDist);
                if (dMainGaugeLinesDist > 0.0 && !Utils.Equals(dMainGaugeLinesDist, 0.0))
                {
                    dMainHorizBackMark = dMainGaugeLinesDist;
                }
                int nColsNo = Utils.getNumberOfGaugeLines((IBeam)m_joint.InputObjects[0]);
                if (nMainHorizCols > nColsNo)
                {
                    if (nColsNo > 0)
                        nMainHorizCols = nColsNo;
                    else
                        nMainHorizCols = 1;
                }

            }

            // Two angles keep the full back mark with HorizSetOutMain 1; getBoltPatternOnMainBeam
            // later halves it after removing the web. One angle stores half the back mark with
            // set-out 0, so no further halving happens.
            if (((int)Utils.getJointParameter(m_joint, "NoAngles", 0) == 0 ? 2 : 1) == 2)
            {
                m_joint.SetJointParam(dMainHorizBackMark, "MainHorizBackMark");
                m_joint.SetJointParam(1, "HorizSetOutMain");
            }
            else
            {
                dMainHorizBackMark = dMainHorizBackMark * 0.5;
                m_joint.SetJointParam(dMainHorizBackMark, "MainHorizBackMark");
                m_joint.SetJointParam(0, "HorizSetOutMain");
            }

            m_joint.SetJointParam(dSecHorizBackMark, "SecHorizBackMark");
            m_joint.SetJointParam(0, "HorizSetOutSec");
            m_joint.SetJointParam(nMainHorizCols, "NoBoltsMainHoriz");
            m_joint.SetJointParam(nSecHorizCols, "NoBoltsSecHoriz");
            m_joint.SetJointParam(dMainHorizSpacing, "MainHorizSpacing");
            m_joint.SetJointParam(dSecHorizSpacing, "SecHorizSpacing");

            ProfType Profile = new ProfType();
            Profile.createProfType(SI_Section, Imper_Section);

            m_dfAngleThickness = Profile.getGeometricalData(eProfCommonData.kFlange);
            m_joint.SetJointParam(m_dfAngleThickness, "AngleThickness");

            // A column flag of 1 puts the profile height on the main leg and the width on the
            // secondary leg; any other value swaps them.
            if (1 == bColumn)
            {
                m_joint.SetJointParam(Profile.getGeometricalData(eProfCommonData.kProfHeight), "MainLegLength");
                m_joint.SetJointParam(Profile.getGeometricalData(eProfCommonData.kWidth), "SecLegLength");
            }
            else
            {
                m_joint.SetJointParam(Profile.getGeometricalData(eProfCommonData.kWidth), "MainLegLength");
                m_joint.SetJointParam(Profile.getGeometricalData(eProfCommonData.kProfHeight), "SecLegLength");
            }
        }
        /// <summary>
        /// Decides whether the gauge values just written can work. It fails when the main leg left
        /// beyond the bolts is shorter than a minimum edge length. For a column main beam it also
        /// fails when the available width cannot hold both main legs and the secondary web. It must
        /// follow setGaugeValues, and re-reads the angle sizes through getAngleData first.
        /// </summary>
        private bool verifySituation4Presize(bool bMainBeamIsColumn)
        {
            bool bWorkoutSituation = true;
            getAngleData();
            {
                double dAngleLeft;
                double dAngleRight;
                double dAngle = getAngles(out dAngleLeft, out dAngleRight);
                m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
                double dTw = m_ProfilesData[1].tw;
                double dEh = (double)Utils.getJointParameter(m_joint, "MainHorizBackMark", Utils.getUnitDependentValue(m_joint, 100.0, 101.6));
                if (1 == (int)Utils.getJointParameter(m_joint, "HorizSetOutMain", 1))
                {
                    // Same back mark rule as getBoltPatternOnMainBeam, so the leg remainder tested
                    // here matches the pattern that will be built.
                    dEh = (dEh - (dTw * (1 / Math.Sin(dAngle)))) * 0.5;
                }
                int nSCICOLS = (int)Utils.getJointParameter(m_joint, "NoBoltsMainHoriz", 1);
                double dSCH = (double)Utils.getJointParameter(m_joint, "MainHorizSpacing", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
                double dLegLengthOnMainModified = m_dfLegLengthOnMain - dEh - dSCH * (nSCICOLS - 1);
                double dPresLegLengthOnMain;
                // The minimum is 1.75 × bolt diameter, rounded up by Utils.roundValueUp with a
                // step of 5 in metric and 3.175 otherwise.
                if (m_DesignSystem == DesignSystem.Metric)
                {
                    dPresLegLengthOnMain = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 5.0);
                }
                else
                {
                    dPresLegLengthOnMain = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 3.175);
                }
                // Lengths equal by Utils.Equals pass. Example: a remainder of 31 against a minimum
                // of 35 fails.
                if (dPresLegLengthOnMain > dLegLengthOnMainModified && !Utils.Equals(dLegLengthOnMainModified, dPresLegLengthOnMain))
                {
                    bWorkoutSituation = false;
                }
                // The width is the clear depth between flanges when the main beam counts as
                // rotated, otherwise the flange width.
                if (bMainBeamIsColumn)
                {
                    double dW1;
                    bool bIsMainBeamRotated;
                    Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsMainBeamRotated);
                    if (bIsMainBeamRotated == true)
                    {
                        dW1 = m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf;
                    }
                    else
                    {
                        dW1 = m_ProfilesData[0].W;
                    }

                    // Example: width 200, legs 100 and web 8 need 208, so the situation fails;
                    // legs of 90 need 188 and pass.
                    if (dW1 < (2 * m_dfLegLengthOnMain + dTw) && !Utils.Equals(dW1, 2 * m_dfLegLengthOnMain + dTw))
                    {
                        bWorkoutSituation = false;
                    }
                }
            }

            return bWorkoutSituation;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The host's joint. Its InputObjects hold the main beam at 0 and the secondary beam at 1.
        /// It also holds the parameters this module reads and writes.
        /// </summary>
        private AstSTEELAUTOMATIONLib.StressModuleJoint m_joint;
        private JointDesignUtils.UnitFormattableString m_UnitFormattableString;
        private NAStandardDlg m_pSettingsPage;
        private TorsorsDlg m_pTorsorsPage;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;
        /// <summary>
        /// Mirrors the stored recalculation setting, refreshed by setDefaultValues.
        /// </summary>
        private int m_nRecalculateSimpleMaxTorsor;
        /// <summary>
        /// Selects the LRFD or ASD branch in the report subtitle, the weld minimum and every
        /// strength check.
        /// </summary>
        private JointDesignUtils.NAStandard m_NAStandard;
        private JointDesignUtils.DesignSystem m_DesignSystem;
        private eBoltThreadCondition m_BoltThreadCondition;
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Passed as UseElasticMethod to the secondary bolt checks only.
        /// </summary>
        private int m_nBoltCheckMethod;
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;
        /// <summary>
        /// Set from the weld electrode in setDefaultValues, and used by every weld check and the
        /// presize minimum.
        /// </summary>
        private double m_dfFEXX;
        private double m_dfHoleTolerance;
        /// <summary>
        /// The current bolt diameter. presizeBolts changes it together with the BoltsDiameter
        /// parameter, and every bolt pattern build reads it.
        /// </summary>
        private double m_dfBoltDiameter;
        /// <summary>
        /// One name per load case. Index j in m_dfV, m_dfP, m_dfV_proj and m_dfP_proj refers to the
        /// same case.
        /// </summary>
        private string[] m_sCaseName;
        /// <summary>
        /// Unprojected shear per load case. It is used for resultants with m_dfP and for the
        /// secondary bolt checks.
        /// </summary>
        private double[] m_dfV;
        private double[] m_dfP;
        /// <summary>
        /// Axial force per load case projected at the main beam. Only positive values trigger the
        /// combined bolt and axial load checks.
        /// </summary>
        private double[] m_dfP_proj;
        private double[] m_dfV_proj;
        /// <summary>
        /// The default angle material, replaced during checks by the created cleat's material.
        /// </summary>
        private Material m_AngleMaterial;
        private int m_nDefaultUniformLoad;
        /// <summary>
        /// Stagger type: 1 or 2 lengthen the angle, 3 removes a main-leg row, and 4 removes a
        /// secondary-leg row.
        /// </summary>
        private int m_nBoltStagger;
        /// <summary>
        /// Secondary web depth left after copes, used by checkBeam.
        /// </summary>
        private double m_dfSecBeamMinHeight;
        /// <summary>
        /// Shared cope sizes. computeCopeData or computeCopeData4Presize sets them, and
        /// checkCopedBeamWebStrength may zero them.
        /// </summary>
        private double m_dfTopCopeLength, m_dfTopCopeDepth;
        private double m_dfBottomCopeLength, m_dfBottomCopeDepth;
        private double m_dfLegLengthOnMain, m_dfLegLengthOnSec;
        private double m_dfAngleLength;
        private double m_dfAngleThickness;
        /// <summary>
        /// Gap removed from the secondary leg in weld lengths, back marks, bolt offsets and cope
        /// lengths.
        /// </summary>
        private double m_dfCutBack;
        #endregion
        #region For report
        /// <summary>
        /// One entry per weld location from the first load case, written into the report summary at
        /// the end of a run.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness;
        #endregion

        /// <summary>
        /// Profile data for the main beam (index 0) and the secondary beam (index 1), rebuilt on
        /// each setDefaultValues call.
        /// </summary>
        private ProfileData[] m_ProfilesData;

    }
}
