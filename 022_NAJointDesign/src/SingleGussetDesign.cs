/*
 * Checks and presizes a single gusset plate joint between a main member (input 0) and a brace
 * (input 1) under LRFD or ASD. CheckJoint and PresizeJoint share one pipeline. setDefaultValues
 * loads settings, load cases, profiles and plate material into fields. readFillerData copies joint
 * parameters into a JointFillerData value, and getBoltPattern lays out the brace bolts.
 * computeGussetEdgeForce resolves each brace force into edge forces and sets the gusset length at
 * the main member. Per load case, bolt counts, weld location, end-plate mode and connection type
 * choose which checks run, and their results are OR-combined into reports. Presize variants
 * enlarge bolts or welds and write accepted values back.
 */
using System;
using System.Collections.Generic;
using AstSTEELAUTOMATIONLib;
using AstDocReport;
using JointDesignUtils;
using NAJointDesign;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.DotNetRoots.RunExternal;
using System.Linq;
using System.ComponentModel;

namespace NAJointDesign
{
    /// <summary>
    /// COM exposes this class under the fixed GUID below, which is its class identity, so the GUID
    /// must stay stable for existing registrations to resolve. The host reaches the module through
    /// the three joint-module interfaces it implements.
    /// </summary>
    [ComVisible(true)]
    [Guid("5BA2CEDD-A1EC-461A-8A49-14B381B31B00")]
    public class SingleGussetDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        /// <summary>
        /// Formats unit-bearing values for the report. GenerateReportDescription rebuilds it from
        /// the joint's units on every call and GenericString hands it out, so it stays null until
        /// the first report has been built.
        /// </summary>
        private JointDesignUtils.UnitFormattableString m_UnitFormattableString;
        /// <summary>
        /// The host joint this module works on. Methods that use it do not test it for null, except
        /// InitializeDesignModuleData, so it must be set before any check, presize, report-name or
        /// page request.
        /// </summary>
        private StressModuleJoint m_joint = null;
        /// <summary>
        /// Dialog pages are created on request and kept here so that FreeUserPages (settings and
        /// detailed torsors pages) or FreeUserTorsorsPage (simple torsors page) can dispose them
        /// later.
        /// </summary>
        private NAStandardDlg m_pSettingsPage = null;
        private TorsorsDlg m_pTorsorsPage = null;
        private SimpleTorsorsDlg m_SimpleTorsorsPage = null;
        /// <summary>
        /// These starting values only last until setDefaultValues. At the start of every check or
        /// presize it overwrites the standard, design system, thread condition, both report formats
        /// and the display options from the joint's stored module data.
        /// </summary>
        private JointDesignUtils.NAStandard m_NAStandard = NAStandard.LRFD;
        private JointDesignUtils.DesignSystem m_DesignSystem = DesignSystem.Metric;
        private JointDesignUtils.eBoltThreadCondition m_BoltThreadCondition = eBoltThreadCondition.eThreadsIncluded;
        private JointDesignUtils.eDetailedReportFormat m_DetailedReportFormat = eDetailedReportFormat.DOC;
        private JointDesignUtils.eTextReportFormat m_ConclusionReportFormat = eTextReportFormat.TXT;
        private eDisplayOptions m_DisplayOptions = eDisplayOptions.MATHML_CHROMEOFFICE;
        /// <summary>
        /// Weld electrode strength used by the weld presize estimates and passed to every
        /// WeldStrengthCheck. setDefaultValues replaces this starting value with Utils.getFEXXValue
        /// of the configured electrode.
        /// </summary>
        private double m_dfFEXX = 413.685;
        //Default method for calculating bolt strength - elastic or plastic;
        private int m_nBoltCheckMethod = 0;
        /// <summary>
        /// Pass flag for the PresizeJoint do-while loop. Each pass clears it first, and the whole
        /// report is rebuilt for as long as it is true.
        /// </summary>
        private bool m_bRedoAllChecking = true;
        /// <summary>
        /// Material for the gusset and end plates. setDefaultValues sets it to the default plate
        /// material and, only when checking, replaces it with the material of the first created
        /// object whose role name starts with Gusset.
        /// </summary>
        private JointDesignUtils.Material m_PlateMaterial;
        /// <summary>
        /// Stored and returned unchanged by the RecalculateSimpleMaxTorsor property.
        /// </summary>
        private int m_nRecalculateSimpleMaxTorsor;
        private int m_nDefaultUniformLoad;
        /// <summary>
        /// Distance between the first and last vertex of the gusset outline, written by
        /// computeGussetEdgeForce. The weld checks, the plate checks and the end-plate bolt layout
        /// read it as the plate length at the main member, so computeGussetEdgeForce must run
        /// before any of them.
        /// </summary>
        private double m_dGussetLengthAtColumn = 0.0;
        /// <summary>
        /// Filled by Utils.getBeamUniformLoadEffort in setDefaultValues, alongside dfL4, which
        /// becomes the single brace force when automatic values are used.
        /// </summary>
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;
        /// <summary>
        /// The load-case arrays are parallel: index i of m_sCaseName, m_dfV and m_dfP describes one
        /// case. setDefaultValues replaces these one-element starting arrays, either with a single
        /// automatic case or with the cases returned by Utils.computeTheEfforts.
        /// </summary>
        private string[] m_sCaseName = new string[1];
        private double[] m_dfV = new double[1];
        private double[] m_dfP = new double[1];
        /// <summary>
        /// Per-case forces at the main-member edge (c) and the matching b set.
        /// computeGussetEdgeForce sizes them to the case count and fills them: V is P times the
        /// cosine of the angle, H is P times the sine, and M is H times the moment arm divided by
        /// 1000.
        /// </summary>
        private double[] m_dVc = new double[1];
        private double[] m_dHc = new double[1];
        private double[] m_dVb = new double[1];
        private double[] m_dHb = new double[1];
        private double[] m_dMc = new double[1];
        private double[] m_dMb = new double[1];
        /// <summary>
        /// Weld sizes for the report's weld summary. GenerateReportDescription clears the list, and
        /// each weld check adds an entry only for load case 0, so every weld appears once per
        /// report.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness = new List<WeldInfo>();
        /// <summary>
        /// Index 0 holds the main member's data, taken at the members' intersection point. Index 1
        /// holds the brace's data, taken at the origin of the brace's cut coordinate system. Built
        /// in setDefaultValues.
        /// </summary>
        private JointDesignUtils.ProfileData[] m_ProfilesData;
        /// <summary>
        /// Cut coordinate system of the brace against the main member, filled by getCutOuterCS in
        /// setDefaultValues. Its origin is the point where the brace profile data are sampled.
        /// </summary>
        private ICS3d m_JointCS = (ICS3d)(new DSCGEOMCOMLib.CS3dClass());

        public SingleGussetDesign()
        {
        }

        ~SingleGussetDesign()
        {
        }

        /// <summary>
        /// The host joint this module works on; every check, presize and page method reads it
        /// through m_joint or this property.
        /// </summary>
        public StressModuleJoint Joint
        {
            get { return m_joint; }
            set { m_joint = value; }
        }

        #region INodeStressAppModule members
        public string ModuleName
        {
            get { return "NA Design"; }
        }
        /// <summary>
        /// Reads a fixed string; assignments are ignored.
        /// </summary>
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
            return eJointStatus.eOK;
        }
        /// <summary>
        /// Does nothing when no joint is set; otherwise Utils.InitializeNAJointDesignData sets up
        /// this module's data on the joint.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (m_joint == null)
                return;
            Utils.InitializeNAJointDesignData(m_joint, this);
        }
        /// <summary>
        /// Disposes the settings and detailed torsors dialogs and clears their fields, so later
        /// getters start fresh. The simple torsors page is released separately, by
        /// FreeUserTorsorsPage.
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
        /// Always reports the same feature name and success.
        /// </summary>
        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }
        public void InvalidFeature(int reserved)
        {
        }
        /// <summary>
        /// GetProcessingModes offers neither import nor export, and both names are empty here.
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
        /// Returns the path of the report that the last check or presize wrote. The quick report is
        /// always the .txt file. Otherwise the ReportFormat value picks .rtf for 0 and .html for
        /// anything else, matching the extensions CheckJoint and PresizeJoint use, and
        /// m_DetailedReportFormat is updated to match.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
            {
                return m_joint.GetModuleOutputFileName(this) + ".txt";
            }

            // The value is read from the joint's module data, with the defaults provider's setting
            // as its starting value.
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat",
                ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            if (nReportFormat == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.DOC;
                return m_joint.GetModuleOutputFileName(this) + ".rtf";
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.HTML;
                return m_joint.GetModuleOutputFileName(this) + ".html";
            }
        }
        
        /// <summary>
        /// Checking and presizing are always offered, and import and export never are. Load cases
        /// can be used only when the stored AutomaticValues flag is 0.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            try
            {
                // If reading or casting the flag throws, load cases are reported as available and
                // AutomaticValues is stored as 1, so the next read finds a value.
                bUseLoadCasesAvailable = ((int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0);
            }
            catch (Exception)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }
        /// <summary>
        /// Creates the detailed torsors dialog, binds it to this module and hands its window handle
        /// to the host inside a rule page built by the joint. The dialog stays in m_pTorsorsPage
        /// until FreeUserPages disposes it.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            m_pTorsorsPage = new TorsorsDlg(false, false);
            m_pTorsorsPage.setJoint(this);
            RulePage aPage = ((StressModuleJoint)m_joint).CreateRulePage();
            aPage.title = 88136;
            aPage.hWnd = m_pTorsorsPage.Handle.ToInt32();
            pagesRet.Add(aPage);
        }
        /// <summary>
        /// Same pattern for the standard settings dialog; its title number is also set as the
        /// property sheet prompt.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;
            m_pSettingsPage = new NAStandardDlg(false);
            m_pSettingsPage.setJoint(this);
            RulePage aPageSettings = ((StressModuleJoint)m_joint).CreateRulePage();
            aPageSettings.title = 88140;
            aPageSettings.hWnd = m_pSettingsPage.Handle.ToInt32();
            pagesSettingsRet.Add(aPageSettings);
        }
        /// <summary>
        /// Fills the host-provided page with the handle of a new simple torsors dialog, which is
        /// kept in m_SimpleTorsorsPage.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false, false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();
        }

        public eJointStatus ImportJoint()
        {
            return eJointStatus.eOK;
        }

        /// <summary>
        /// Starts a fresh report titled for the single gusset, with an LRFD or ASD subtitle taken
        /// from m_NAStandard. It also clears m_WeldsThickness and rebuilds m_UnitFormattableString,
        /// so it must run after setDefaultValues (which sets the standard) and before anything uses
        /// GenericString.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["SingleGusset_ReportTitle"];

            m_UnitFormattableString = new JointDesignUtils.UnitFormattableString(new JointDesignUtils.UnitsManager(m_joint.Units));

            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["SingleGusset_ReportTitle"] + " " + Prompts.Instance["Description"]);
            return Report;
        }

        /// <summary>
        /// Verifies the joint as built. It loads settings and forces and writes the joint
        /// description. Then, for each load case, it adds the brace-side and main-member-side
        /// checks that the current parameters call for. Finally it writes the conclusion and
        /// detailed report files. The returned status is the bitwise OR of every check result
        /// across all cases.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus CheckState = eJointStatus.eOK;
            bool bShowLoadCaseName;

            // Passing true makes setDefaultValues take the plate material from the created gusset.
            // The call also fills m_sCaseName, m_dfP, m_dfV and m_ProfilesData, which everything
            // below reads.
            setDefaultValues(true, out bShowLoadCaseName);

            // One zero per load case, handed to addLoadingCases as the plate Fy values.
            double[] Fy_plate = new double[m_sCaseName.Length];

            JointDesignReport Report = GenerateReportDescription();

            JointDesignUtils.UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                new List<string>() {
                    AstCrtlDb.Instance.readUPS_PRP(130001),
                    AstCrtlDb.Instance.readUPS_PRP(96842) });
            JointDesignUtils.UtilsBase.addForcesAtEdges();

            JointDesignUtils.UtilsBase.addLoadingCases(Report, GenericString, Fy_plate, m_dfP, m_dfV, m_sCaseName);

            // When the input forces are rejected, the check stops here and returns eOK without
            // running any member check or writing the final report files.
            if (!JointDesignUtils.UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.eOK;

            JointDesignUtils.UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
            JointDesignUtils.UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASingleGusset_NSAModule");

            // Parameters are read into a local value copy, and check methods receive it by value,
            // so nothing in this method changes the joint parameters.
            JointFillerData fillerData = new JointFillerData();
            readFillerData(ref fillerData);
            
            JointDesignUtils.RectangularBoltPattern BoltPattern;
            // false keeps the stored row count as it is.
            getBoltPattern(ref fillerData, out BoltPattern, false);
            
            // Start checking
            CheckState = eJointStatus.eConnectionOk;
            // Must run before the per-case loop. It replaces the six per-case force arrays and
            // sets m_dGussetLengthAtColumn, which the weld and plate checks below read.
            computeGussetEdgeForce(fillerData, BoltPattern, out m_dVc, out m_dHc, out m_dVb, out m_dHb, out m_dMc, out m_dMb);
            
            // Each load case gets its own load-case section, and every check inside reads index i
            // of the force arrays.
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                // A brace counts as bolted when both its row and column counts are nonzero. The
                // bolts are checked here, then brace and gusset strength in the next block.
                if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
                {
                    CheckState |= checkBolts(fillerData, Report, BoltPattern, i);
                }

                if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
                {
                    CheckState |= checkBraceAndGusset(fillerData, Report, BoltPattern, i);
                }
                else if (fillerData.nWeldLocationDiagonalGusset != 0)
                {
                    // With no bolts but a nonzero weld location, the brace is welded. Brace and
                    // gusset strength are checked with the empty bolt pattern, then the
                    // brace-to-gusset weld. With neither bolts nor weld location, no brace-side
                    // check runs.
                    CheckState |= checkBraceAndGusset(fillerData, Report, BoltPattern, i);
                    CheckState |= checkWeldAtBrace(fillerData, Report, BoltPattern, i);
                }

                // nCreateEndPlatePg9 of 0 means the gusset meets the main member directly. In that
                // case only connection type 1 adds a check, the weld of the gusset to the main
                // member.
                if (fillerData.nCreateEndPlatePg9 == 0)
                {
                    if (fillerData.nBGConnectionType == 1)
                    {
                        Report.AddChapter(Prompts.Instance["JCheck_WeldOnColumnGusset"]);
                        CheckState |= checkWeldOnColumn(fillerData, Report, i);
                    }
                }
                else
                {
                    // Any nonzero mode puts an end plate between the gusset and the main member.
                    // BoltPattern2 starts as an empty pattern with no rows or columns and is
                    // replaced only in the bolted mode 2.
                    Report.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);

                    JointDesignUtils.RectangularBoltPattern BoltPattern2 = new JointDesignUtils.RectangularBoltPattern(
                        m_DesignSystem, 0, 0, 0, 2
                        );

                    // Mode 2 bolts the end plate to the main member. The end-plate bolt layout is
                    // built, then the bolts are checked, then the plate in shear with
                    // bWeldedAtMain false.
                    if (fillerData.nCreateEndPlatePg9 == 2)
                    {
                        double dRightOffset, dLeftOffset;
                        getBoltPatternOnColumn_PlateConnection(ref fillerData, out BoltPattern2, false, out dLeftOffset, out dRightOffset);
                        CheckState |= checkBoltsOnColumn(fillerData, Report, BoltPattern2, dLeftOffset, dRightOffset, 0, i);
                        CheckState |= checkPlateOnColumn(fillerData, Report, BoltPattern2, false, i);

                        // The extra axial end-plate check runs only for a positive brace force
                        // whose horizontal edge component Hc is not zero; Hc is the force that
                        // check uses.
                        if (m_dfP[i] > 0.0 && !Utils.Equals(m_dfP[i], 0.0) &&
                           !Utils.Equals(m_dHc[i], 0.0))
                        {
                            CheckState |= checkAxialLoadOnEndPlate(fillerData, Report, BoltPattern2, true, i);
                        }
                    }
                    else
                    {
                        // Every other nonzero mode welds the end plate to the main member. The
                        // weld is checked, then the plate in shear with an empty bolt pattern and
                        // bWeldedAtMain true.
                        CheckState |= checkWeldOnColumn(fillerData, Report, i);
                        CheckState |= checkPlateOnColumn(fillerData, Report, new
                            JointDesignUtils.RectangularBoltPattern(m_DesignSystem, 0, 0, 0, 2), true, i);
                    }

                    // Connection types 1 and 3 also weld the gusset to the end plate. The plate is
                    // then checked again, flagged as welded at the main member unless the end
                    // plate is bolted.
                    if (fillerData.nBGConnectionType == 1 ||
                        fillerData.nBGConnectionType == 3)
                    {
                        Report.AddChapter(Prompts.Instance["JCheck_ColumnGuss2"]);
                        CheckState |= checkWeldOnGusset(fillerData, Report, BoltPattern2, i);
                        CheckState |= checkPlateOnColumn(fillerData, Report, BoltPattern2,
                            fillerData.nCreateEndPlatePg9 != 2, i);
                    }
                }
            }

            // After all cases, the capacity data, connection capacity and weld summary go into the
            // report before the conclusion, which is derived from the combined status.
            JointDesignUtils.UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, this.m_UnitFormattableString, m_WeldsThickness);
            JointDesignUtils.UtilsBase.addConclusion(Report, CheckState);

            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(this.m_DisplayOptions);

            // Both files share the joint's module output stem. The .txt file holds either the
            // conclusion report or the short report. The detailed report is .rtf for DOC and .html
            // otherwise, matching GetLastReportFilename.
            if (m_ConclusionReportFormat == eTextReportFormat.TXT)
            {
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }
            else
            {
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }

            if (m_DetailedReportFormat == eDetailedReportFormat.DOC)
            {
                Report.GenerateDetailedRTFReport(((StressModuleJoint)m_joint).GetModuleOutputFileName(this) + ".rtf");
            }
            else
            {
                Report.GenerateDetailedReport(((StressModuleJoint)m_joint).GetModuleOutputFileName(this) + ".html");
            }

            return CheckState;
        }

        /// <summary>
        /// Enlarges bolts and welds until their checks pass, writes accepted sizes back to the
        /// joint and produces the same report files as CheckJoint. Unlike CheckJoint, it keeps the
        /// default plate material, takes the gusset bolt and gap values from the situation, and
        /// replaces each bolt and weld check with its presize variant.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus CheckState = eJointStatus.eOK;

            // The joint needs both the main member and the brace; with fewer input objects nothing
            // is sized.
            if (m_joint.InputObjects.Count < 2)
            {
                return eJointStatus.eOK;
            }

            bool bShowLoadCaseName;
            // false keeps the default plate material rather than the created gusset's.
            setDefaultValues(false, out bShowLoadCaseName);

            // With no load cases, checkInputForces produces an error-checking report and presizing
            // stops.
            if (m_sCaseName.Length == 0)
            {
                JointDesignReport ReportErrorChecking = GenerateReportDescription();
                JointDesignUtils.UtilsBase.checkInputForces(ReportErrorChecking,
                        m_joint, this, m_DetailedReportFormat, m_sCaseName);

                return eJointStatus.eOK;
            }


            double[] Fy_plate = new double[m_sCaseName.Length];
            JointFillerData fillerData = new JointFillerData();
            readFillerData(ref fillerData);
            // Replaces the gusset bolt standard, material, set, diameter and gap with their
            // situation values before any bolt pattern or gusset geometry is computed.
            setSituationPresizeValues(ref fillerData);
            JointDesignUtils.RectangularBoltPattern BoltPattern;
            getBoltPattern(ref fillerData, out BoltPattern, false);
            // Edge forces and m_dGussetLengthAtColumn are computed once from the starting layout;
            // sizes accepted by the presize steps below do not recompute them.
            computeGussetEdgeForce(fillerData, BoltPattern, out m_dVc, out m_dHc, out m_dVb, out m_dHb, out m_dMc, out m_dMb);
            m_bRedoAllChecking = false;

            // fillerData and BoltPattern are passed by reference into the presize methods, so a
            // size accepted in one load case is the starting size for the next case and for any
            // further pass.
            do
            {
                m_bRedoAllChecking = false;
                CheckState = eJointStatus.eConnectionOk;

                // Each pass builds a new report, so the files written at the end of the loop come
                // from the last pass.
                JointDesignReport Report = GenerateReportDescription();

                JointDesignUtils.UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                new List<string>() {
                    AstCrtlDb.Instance.readUPS_PRP(130001),
                    AstCrtlDb.Instance.readUPS_PRP(96842) });
                JointDesignUtils.UtilsBase.addForcesAtEdges();
                JointDesignUtils.UtilsBase.addLoadingCases(Report, GenericString, Fy_plate, m_dfP, m_dfV, m_sCaseName);
                JointDesignUtils.UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
                JointDesignUtils.UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASingleGusset_NSAModule");

                for (int i = 0; i < m_sCaseName.Length; ++i)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                    if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
                    {
                        // presizeBolts replaces BoltPattern, so the brace and gusset check just
                        // below uses the presized diameter.
                        CheckState |= presizeBolts(ref fillerData, Report, ref BoltPattern, i);
                    }

                    if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
                    {
                        CheckState |= checkBraceAndGusset(fillerData, Report, BoltPattern, i);
                    }
                    else if (fillerData.nWeldLocationDiagonalGusset != 0)
                    {
                        CheckState |= checkBraceAndGusset(fillerData, Report, BoltPattern, i);
                        // For a welded brace, the brace weld is presized after brace and gusset
                        // strength have been checked.
                        CheckState |= presizeWeldAtBrace(ref fillerData, Report, BoltPattern, i);
                    }

                    if (fillerData.nCreateEndPlatePg9 == 0)
                    {
                        if (fillerData.nBGConnectionType == 1)
                        {
                            // The branches mirror CheckJoint. The false argument only keeps the
                            // chapter title for a weld of the gusset itself to the main member.
                            CheckState |= presizeWeldOnColumn(ref fillerData, Report, false, i);
                        }
                    }
                    else
                    {
                        JointDesignUtils.RectangularBoltPattern BoltPattern2 = new JointDesignUtils.RectangularBoltPattern(
                            m_DesignSystem, 0, 0, 0, 2
                            );

                        if (fillerData.nCreateEndPlatePg9 == 2)
                        {
                            double dRightOffset, dLeftOffset;
                            getBoltPatternOnColumn_PlateConnection(ref fillerData, out BoltPattern2, false, out dLeftOffset, out dRightOffset);
                            // The end-plate bolt diameter is presized. BoltPattern2 and both
                            // offsets come back updated for the plate and axial checks that
                            // follow.
                            CheckState |= presizeBoltsOnColumn(ref fillerData, Report, ref BoltPattern2,
                                ref dLeftOffset, ref dRightOffset, i);
                            CheckState |= checkPlateOnColumn(fillerData, Report, BoltPattern2, false, i);

                            if (m_dfP[i] > 0.0 && !Utils.Equals(m_dfP[i], 0.0) &&
                               !Utils.Equals(m_dHc[i], 0.0))
                            {
                                CheckState |= checkAxialLoadOnEndPlate(fillerData, Report, BoltPattern2, true, i);
                            }
                        }
                        else
                        {
                            // For a welded end plate, true selects the end-plate chapter title for
                            // the weld to the main member.
                            CheckState |= presizeWeldOnColumn(ref fillerData, Report, true, i);
                            CheckState |= checkPlateOnColumn(fillerData, Report, new
                                JointDesignUtils.RectangularBoltPattern(m_DesignSystem, 0, 0, 0, 2), true, i);
                        }

                        if (fillerData.nBGConnectionType == 1 ||
                            fillerData.nBGConnectionType == 3)
                        {
                            // The gusset-to-end-plate weld is presized. Its length comes from the
                            // end-plate bolt pattern, which stays empty unless the mode is 2.
                            CheckState |= presizeWeldOnGusset(ref fillerData, Report, ref BoltPattern2, i);
                            CheckState |= checkPlateOnColumn(fillerData, Report, BoltPattern2,
                                fillerData.nCreateEndPlatePg9 != 2, i);
                        }
                    }
                }

                JointDesignUtils.UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, this.m_UnitFormattableString, m_WeldsThickness);
                JointDesignUtils.UtilsBase.addConclusion(Report, CheckState);

                Report.SetSupportMathMl(true);
                Report.SetDisplayFormula(this.m_DisplayOptions);

                if (m_ConclusionReportFormat == eTextReportFormat.TXT)
                {
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                }
                else
                {
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                }

                if (m_DetailedReportFormat == eDetailedReportFormat.DOC)
                {
                    Report.GenerateDetailedRTFReport(((StressModuleJoint)m_joint).GetModuleOutputFileName(this) + ".rtf");
                }
                else
                {
                    Report.GenerateDetailedReport(((StressModuleJoint)m_joint).GetModuleOutputFileName(this) + ".html");
                }
            }
            while (m_bRedoAllChecking);

            return CheckState;
        }

        /// <summary>
        /// Opens the situation parameters dialog modally, passing bReadOnly through to it.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            SingleGussetParametersDlg ParameterPages = new SingleGussetParametersDlg();
            ParameterPages.setJoint(this, bReadOnly);
            ParameterPages.ShowDialog();
        }

        /// <summary>
        /// Lists the joint parameter names this module works with and returns them as a string
        /// array through the System.Array reference.
        /// </summary>
        public void GetUsedParameters(ref System.Array pUsedParams)
        {
            string[] usedParameters = new string[] {"PlateThickness", "DistBtwBeams", "Chamfer",
                "GussetPlCentered", "GDDiameter", "GDNoLines", "GDNoColumns", "DistBoltDiag",
                "IntermedDistLines", "DistBoltGusset", "EdgeDist", "IntermedDistCols", "Projection1",
                "Projection3", "DiagGussetWeldLocation", "BeamGussetWeldTh", "DiagGussetWeldTh", "WeldLength",
                "Thickness", "Stiffener", "CreateEndPlatePg9", "ThicknessPg9", "WidthLayoutPg9", "WidthPg9",
                "WidthOffset1Pg9", "WidthOffset2Pg9", "HeightLayoutPg9", "HeightPg9", "HeightOffset1Pg9",
                "HeightOffset2Pg9", "BoltLayout", "BoltsOnGaugeLine", "Gauge", "EdgeDistance1",
                "EdgeDistance2", "Offset1", "NumberOfBolts_New", "IntermediateDistance",
                "EdgeDistance3", "EdgeDistance4", "Offset2", "BoltsDiameter", "SlottedParts",
                "SlotDirection", "SlotOffset", "SlotLength", "BGConnectionType" };
            pUsedParams = usedParameters;
        }

        #endregion

        #region Internal classes

        /// <summary>
        /// Value-type snapshot of all joint parameters a check needs, filled by readFillerData.
        /// Check methods take it by value, so their changes stay local. Presize methods take it by
        /// reference, so a new bolt diameter or weld size reaches later checks and later load
        /// cases.
        /// </summary>
        private struct JointFillerData
        {
            public double dPlateThickness;
            public double dDistBtwBeams;
            public double dGap;
            public int nChamfer;
            public int nGussetPlLayout;
            public double dProj2PointHeight;
            public int nGussetPlCentered;
            public double dGDDiameter;
            public string sGDBoltsStandard;
            public string sGDBoltsMaterial;
            public string sGDBoltsSet;
            public int nGDNoLines;
            public int nGDNoColumns;
            public double dDistBoltDiag;
            public double dIntermedDistLines;
            public double dDistBoltGusset;
            public double dEdgeDist;
            public double dIntermedDistCols;
            public double dProjection1;
            public double dProjection2;
            public double dProjection3;
            public double dProjection4;
            public double dUpperWidth;
            public double dHeight;
            public double dLowerWidth;
            /// <summary>
            /// Value 1 adds the gusset-to-main-member weld check when there is no end plate. Values
            /// 1 and 3 add the gusset-to-end-plate weld when there is one.
            /// </summary>
            public int nBGConnectionType;
            /// <summary>
            /// A nonzero value marks a welded brace when the gusset bolt pattern is empty.
            /// </summary>
            public int nWeldLocationDiagonalGusset;
            public double dBeamGussetWeldTh;
            public double dDiagGussetWeldTh;
            public double dWeldLength;
            public int nStiffener;
            public double dStiffThickness;
            /// <summary>
            /// 0 means no end plate, 2 an end plate bolted to the main member, and any other value
            /// a welded end plate. The Pg9 fields below describe that plate.
            /// </summary>
            public int nCreateEndPlatePg9;
            public double dThicknessPg9;
            public int nWidthLayoutPg9;
            public double dWidthPg9;
            public double dWidthOffset1Pg9;
            public double dWidthOffset2Pg9;
            public int nHeightLayoutPg9;
            public double dHeightPg9;
            public double dHeightOffset1Pg9;
            public double dHeightOffset2Pg9;
            public int nBoltLayout;
            public int nBoltsOnGaugeLine;
            public double dGauge;
            public double dEdgeDistance1;
            public double dEdgeDistance2;
            public double dOffset1;
            public int nNumberOfBolts;
            public double dIntermediateDistance;
            public double dEdgeDistance3;
            public double dEdgeDistance4;
            public double dOffset2;
            public double dBoltsDiameter;
            public string sBoltsStandard;
            public string sBoltsMaterial;
            public string sBoltsSet;
            public int nSlottedParts;
            public int nSlotDirection;
            public double dSlotOffset;
            public double dSlotLength;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Null until GenerateReportDescription has run.
        /// </summary>
        private JointDesignUtils.UnitFormattableString GenericString
        {
            get { return m_UnitFormattableString; }
        }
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
        /// Checks the weld between the gusset and the end plate: minimum size, maximum size, and
        /// elastic strength under the case's Hc, Vc and Mc. Each sub-result maps to 2 when it
        /// returns NotChecked and to 3 otherwise. 2|2|2 stays 2, while any 3 makes the OR 3, and
        /// that value is cast to the returned status.
        /// </summary>
        private eJointStatus checkWeldOnGusset(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double dThGusset = 0.0;
            double dLGusset = 0;
            double dWeldTh = 0.0;
            int numW2Join = 1;

            dThGusset = fillerData.dThicknessPg9;
            dLGusset = m_dGussetLengthAtColumn;
            dWeldTh = fillerData.dBeamGussetWeldTh;
            // For a bolted end plate, the weld length is the sum of the end-plate row distances,
            // which add up to the plate height; an empty row array keeps m_dGussetLengthAtColumn.
            // Example: a plate height of 300 with row distances 75, 75, 75, 75 gives 300.
            if (fillerData.nCreateEndPlatePg9 == 2)
            {
                if (BoltPattern.IntermedDistRows.Length != 0)
                {
                    dLGusset = 0.0;
                    for (int nCount = 0; nCount < BoltPattern.IntermedDistRows.Length; ++nCount)
                    {
                        dLGusset += BoltPattern.IntermedDistRows[nCount];
                    }
                }
                // Two weld lines join the parts in both modes.
                numW2Join = 2;
            }
            else
            {
                // For a welded end plate, height layout 0 uses the gusset length, 1 the stored
                // plate height, and any other value the gusset length plus both height offsets.
                // Example: 400 + 20 + 30 = 450.
                if (fillerData.nHeightLayoutPg9 == 0)
                {
                    dLGusset = m_dGussetLengthAtColumn;
                }
                else if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dLGusset = fillerData.dHeightPg9;
                }
                else
                {
                    dLGusset = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
                }
                numW2Join = 2;
            }


            // Both joined parts are plates: the gusset at PlateThickness and the end plate at
            // ThicknessPg9, both with the plate material's Fu.
            double[] thParts = new double[2];
            double[] fuParts = new double[2];

            thParts[0] = fillerData.dPlateThickness;
            thParts[1] = dThGusset;
            fuParts[0] = m_PlateMaterial.Fu;
            fuParts[1] = m_PlateMaterial.Fu;
            WeldStrengthCheck MyWeldStrength = new
                WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, dLGusset, dWeldTh, m_dfFEXX, numW2Join, thParts, fuParts, false);
            MyWeldStrength.NumberOfIdenticalConnObjs = 1;

            int nRes = (MyWeldStrength.CheckMinWeldSize() == CheckState.NotChecked ? 2 : 3) |
                (MyWeldStrength.CheckMaxWeldSize() == CheckState.NotChecked ? 2 : 3) |
                (MyWeldStrength.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == CheckState.NotChecked ? 2 : 3);

            // Only load case 0 records the weld size, so the summary lists this weld once.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_ColumnGuss2"],
                    Thickness = dWeldTh
                });
            }
            return (eJointStatus)nRes;
        }

        /// <summary>
        /// Presizes the gusset-to-end-plate weld for one case. Length and part data follow
        /// checkWeldOnGusset. A closed-form starting size comes from the edge forces, then up to
        /// ten checks run with a growing size. A passing size is written to BeamGussetWeldTh and
        /// fillerData.
        /// </summary>
        private eJointStatus presizeWeldOnGusset(ref JointFillerData fillerData, JointDesignReport Report, ref JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus CheckState = eJointStatus.eOK;
            double dThGusset = 0.0;
            double dLGusset = 0;
            double dWeldTh = 0.0;
            double dOrigWeldTh = 0.0;
            int numW2Join = 1;

            dThGusset = fillerData.dThicknessPg9;
            dWeldTh = fillerData.dBeamGussetWeldTh;
            if (fillerData.nCreateEndPlatePg9 == 2)
            {
                if (BoltPattern.IntermedDistRows.Length != 0)
                {
                    dLGusset = 0.0;
                    for (int nCount = 0; nCount < BoltPattern.IntermedDistRows.Length; ++nCount)
                    {
                        dLGusset += BoltPattern.IntermedDistRows[nCount];
                    }
                }
                numW2Join = 2;
            }
            else
            {
                if (fillerData.nHeightLayoutPg9 == 0)
                {
                    dLGusset = m_dGussetLengthAtColumn;
                }
                else if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dLGusset = fillerData.dHeightPg9;
                }
                else
                {
                    dLGusset = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
                }
                numW2Join = 2;
            }

            // The original size, kept for the fallback below.
            dOrigWeldTh = dWeldTh;

            double[] thParts = new double[2];
            double[] fuParts = new double[2];

            thParts[0] = fillerData.dPlateThickness;
            thParts[1] = dThGusset;
            fuParts[0] = m_PlateMaterial.Fu;
            fuParts[1] = m_PlateMaterial.Fu;
            // One set of identical objects. It divides the stress terms below and is passed as
            // NumberOfIdenticalConnObjs.
            int numW2Join3D = 1;

            // Section modulus basis of the weld line per unit size: Iw = t·L³/12. Example: t = 6
            // and L = 300 give 6·27,000,000/12 = 13,500,000.
            double Iw = (dWeldTh * Math.Pow(dLGusset, 3)) / 12;
            double dfVIc = m_dHc[nTorsorsIndex] / (numW2Join3D * numW2Join * dLGusset * dWeldTh);
            double dfVIIc = m_dVc[nTorsorsIndex] / (numW2Join3D * numW2Join * dLGusset * dWeldTh);
            // Bending term: Mc is scaled by 1000, divided by the weld section, then multiplied by
            // half the length to reach the end of the weld.
            double dfVIIIc = (1000.0 * m_dMc[nTorsorsIndex] / (numW2Join3D * numW2Join * Iw)) * 0.5 * dLGusset;

            // The horizontal direct and bending terms are added before squaring, and the vertical
            // direct term joins them as a vector sum.
            double dfIxIc = Math.Pow(Math.Pow(dfVIc + dfVIIIc, 2) + Math.Pow(dfVIIc, 2), 0.5);
            double dfXIc = 0.0;

            // Starting size = resultant / capacity per unit size. With L = 300, two welds and the
            // default 413.685, the LRFD divisor is 0.75·2·0.6·413.685·cos45°·300 ≈ 78,980. ASD
            // divides by 2 instead of multiplying by 0.75, so its divisor is two thirds as large
            // and its starting size 1.5 times bigger.
            if (m_NAStandard == NAStandard.LRFD)
            {
                double PHIW = 0.75;
                dfXIc = dfIxIc / (PHIW * numW2Join * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dLGusset);
            }
            else
            {
                double fractionOfAllowableStress_ASD = 2.0;
                dfXIc = dfIxIc / (numW2Join * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dLGusset / fractionOfAllowableStress_ASD);
            }

            // The estimate can only raise the stored size, never lower it.
            if (dWeldTh < dfXIc)
            {
                dWeldTh = dfXIc;
            }

            int count = 0;

            // Scratch report. Each attempt appends a chapter here, and only the last chapter is
            // copied into the caller's report, so earlier attempts do not appear there.
            JointDesignReport CheckReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            CheckReport.Name = Prompts.Instance["CurrentReport"];
            CheckReport.AddLoadCase("");
            string sChapterTitle = Prompts.Instance["JCheck_ColumnGuss2"];

            // CheckState starts at eOK, which fails the loop test, so at least one attempt runs.
            // There are ten attempts at most, and each failure adds 1.0 in metric or 1.5875
            // otherwise. A metric start size of 6 is therefore tried as 6, 7 and so on up to 15.
            while (CheckState != eJointStatus.eConnectionOk && count < 10)
            {
                CheckReport.AddChapter(sChapterTitle);
                // Capacity values are reset for each attempt, so only the last attempt's values
                // are carried into the caller's report.
                CheckReport.ConnectionCapacity.resetValues();

                WeldStrengthCheck MyWeldStrength = new
                    WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, dLGusset, dWeldTh, m_dfFEXX, numW2Join, thParts, fuParts, false);
                MyWeldStrength.NumberOfIdenticalConnObjs = numW2Join3D;

                CheckState = (MyWeldStrength.CheckMinWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckMaxWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);

                // After the tenth failure the size is raised once more without being checked; the
                // fallback below replaces it with the original.
                if (CheckState != eJointStatus.eConnectionOk)
                {
                    if (m_DesignSystem == DesignSystem.Metric)
                        dWeldTh += 1.0;
                    else
                        dWeldTh += 1.5875;
                }
                count++;
            }

            // If the weld still fails, the original thickness is restored in the joint, and the
            // final report and the weld list use it too.
            if (CheckState != eJointStatus.eConnectionOk)
            {
                Joint.SetJointParam(dOrigWeldTh, "BeamGussetWeldTh");
                fillerData.dBeamGussetWeldTh = dOrigWeldTh;
                dWeldTh = dOrigWeldTh;
                CheckReport.AddChapter(sChapterTitle);
                CheckReport.ConnectionCapacity.resetValues();

                WeldStrengthCheck MyWeldStrength = new
                    WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, dLGusset, dWeldTh, m_dfFEXX, numW2Join, thParts, fuParts, false);
                MyWeldStrength.NumberOfIdenticalConnObjs = numW2Join3D;

                CheckState = (MyWeldStrength.CheckMinWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckMaxWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
            }
            else
            {
                Joint.SetJointParam(dWeldTh, "BeamGussetWeldTh");
                fillerData.dBeamGussetWeldTh = dWeldTh;
            }

            // Capacity values move into the caller's report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CheckReport.ConnectionCapacity);
            Report.AddChapter(sChapterTitle);
            // The placeholder chapter just added is overwritten by the scratch report's last
            // chapter.
            Report.Chapter[Report.Chapter.Length - 1] = CheckReport.Chapter[CheckReport.Chapter.Length - 1];
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_ColumnGuss2"],
                    Thickness = dWeldTh
                });
            }
            return CheckState;
        }

        /// <summary>
        /// Checks the bolted end plate with the horizontal edge force Hc as an axial load. The
        /// plate is treated as a plate object, and prying is included when bPryingCheck is set. A
        /// NotChecked result counts as passing; anything else rejects.
        /// </summary>
        private eJointStatus checkAxialLoadOnEndPlate(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, bool bPryingCheck, int nTorsorsIndex)
        { 
            string sBoltsStandard = fillerData.sBoltsStandard;
            double dDepthPlate = fillerData.dThicknessPg9;
            AxialLoadCheck AxialForceCheckAgainstEndPlate = new AxialLoadCheck(new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, null,
                dDepthPlate, m_PlateMaterial, sBoltsStandard, fillerData.sBoltsMaterial, fillerData.dPlateThickness
                );

            // Flags select the variant: prying as requested, no object strength check on axial
            // load, a plate object, and no chapter title of its own, since the caller has already
            // added one.
            AxialForceCheckAgainstEndPlate.PryingCheck = bPryingCheck;
            AxialForceCheckAgainstEndPlate.ObjectStrengthOnAxialLoad = false;
            AxialForceCheckAgainstEndPlate.ObjectIsPlate = true;
            AxialForceCheckAgainstEndPlate.ShowChapterTitle = false;

            if (CheckState.NotChecked != AxialForceCheckAgainstEndPlate.Check(m_dHc[nTorsorsIndex]))
                return eJointStatus.eConnectionRejected;
            return eJointStatus.eConnectionOk;
        }

        /// <summary>
        /// Checks the end plate in shear at the main member under Vc. In mode 2 the plate length is
        /// the sum of the end-plate bolt row distances, and stays 0 when the pattern has no rows;
        /// otherwise it comes from the height layout. The main member's depth and the plate
        /// material's Fu and Fy also feed the check.
        /// </summary>
        private eJointStatus checkPlateOnColumn(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern,bool bWeldedAtMain, int nTorsorsIndex)
        {
            double dThGusset = 0.0;
            double dLGusset = 0;

            dThGusset = fillerData.dThicknessPg9;

            if (fillerData.nCreateEndPlatePg9 == 2)
            {
                if (BoltPattern.IntermedDistRows.Length != 0)
                {
                    for (int nCount = 0; nCount < BoltPattern.IntermedDistRows.Length; ++nCount)
                    {
                        dLGusset += BoltPattern.IntermedDistRows[nCount];
                    }
                }
            }
            else
            {
                if (fillerData.nHeightLayoutPg9 == 0)
                {
                    dLGusset = m_dGussetLengthAtColumn;
                }
                else if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dLGusset = fillerData.dHeightPg9;
                }
                else
                {
                    dLGusset = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
                }
            }            

            double Fu, Fy;
            Fu = 0.0; 
            Fy = 0.0;

            Fu = m_PlateMaterial.Fu;
            Fy = m_PlateMaterial.Fy;

            // The main member's depth H (profile 0) is passed as the beam height.
            double BeamH = m_ProfilesData[0].H;
            bool bLateralLeftSupport = true;

            // A plate welded at the main member is checked without left lateral support.
            if (bWeldedAtMain)
            {
                bLateralLeftSupport = false;
            }

            Report.AddSection(Prompts.Instance["JCheck_ShearStrengthOfThePlate"]);

            AngleStrengthCheck AngleCheck = new AngleStrengthCheck(new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, dThGusset,
                BeamH, bLateralLeftSupport, dLGusset, Fu, Fy, true);

            AngleCheck.NumberOfIdenticalConnObjs = 1;
            AngleCheck.UseSubSections = true;
            // NotChecked counts as passing; any other result rejects this case.
            if (AngleCheck.Check(m_dVc[nTorsorsIndex]) != CheckState.NotChecked)
                return eJointStatus.eConnectionRejected;
            return eJointStatus.eConnectionOk;
        }

        /// <summary>
        /// Checks the bolts of an end plate bolted to the main member: detailing conditions, the
        /// moment end-plate bolt check under Mc, Hc and Vc, and bolt bearing. The results combine
        /// with the same 2/3 OR scheme as checkWeldOnGusset.
        /// </summary>
        private eJointStatus checkBoltsOnColumn(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, double dLeftOffset, double dRightOffset,  double dAngleThickness, int nTorsorsIndex)
        {
            double[] thPlate = new double[2];
            double[] fuPlate = new double[2];
            fuPlate[0] = m_PlateMaterial.Fu;
            fuPlate[1] = m_ProfilesData[0].Material.Fu;

            // The plies are the end plate and the main member's flange, or its web when the
            // members are rotated. Their Fu values come from the plate material and from the main
            // member.
            thPlate[0] = fillerData.dThicknessPg9;

            bool bBeamsRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out bBeamsRotated);

            bool bModelSpaceRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out bModelSpaceRotated);

            if (!bBeamsRotated)
            {
                thPlate[1] = m_ProfilesData[0].tf;
            }
            else
            {
                thPlate[1] = m_ProfilesData[0].tw;
            }

            double dIntermediateDistance;
            int nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts;

            // Splits the bolt rows into a moment group and a shear group and returns the distance
            // between the two groups' centroids; see computeBoltData4ColumnFlange_BeamSituation.
            computeBoltData4ColumnFlange_BeamSituation(BoltPattern, out dIntermediateDistance,
                out nNumberOfMomentCapableBolts, out nNumberOfShearCapableBolts);

            BoltStrengthCheck_MomentEndPlate MEndPlCheck = new BoltStrengthCheck_MomentEndPlate(
                NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                BoltPattern, thPlate,
                dIntermediateDistance, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, 0.0, !bModelSpaceRotated);

            BoltStrengthCheck MyBoltCheck = new BoltStrengthCheck(
                NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                BoltPattern, fuPlate, thPlate, true, 0.0
                );
            MEndPlCheck.BoltStandard = fillerData.sBoltsStandard;
            MEndPlCheck.BoltMaterial = fillerData.sBoltsMaterial;
            MEndPlCheck.SecBeamWidth = m_ProfilesData[1].W;
            // The plate edge offsets go into slot 1 of the moment check, while the plain bolt
            // check gets zero offsets in both slots.
            MEndPlCheck.BoltHorizontalRightOffset[1] = dRightOffset;
            MEndPlCheck.BoltHorizontalLeftOffset[1] = dLeftOffset;
            MyBoltCheck.BoltCheckingOnAdditionalObject = true;
            MyBoltCheck.NumberOfIdenticalConnObjs = 1;
            MyBoltCheck.BoltVerticalTopOffset[0] = 0.0;
            MyBoltCheck.BoltVerticalTopOffset[1] = 0.0;
            MyBoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
            MyBoltCheck.BoltHorizontalLeftOffset[1] = 0.0;
            MyBoltCheck.ThreadCondition = m_BoltThreadCondition;
            MyBoltCheck.BoltStandard = fillerData.sBoltsStandard;
            MyBoltCheck.BoltMaterial = fillerData.sBoltsMaterial;

            // Bearing takes Vc as the shear and Hc as the tension, with Vc repeated for the
            // remaining force arguments.
            int nState = (MyBoltCheck.VerifyConditions() == CheckState.NotChecked ? 2 : 3) |
                (MEndPlCheck.Check(m_dMc[nTorsorsIndex], m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == CheckState.NotChecked ? 2 : 3) |
                (MyBoltCheck.BoltBearingVerification(m_dVc[nTorsorsIndex], 0.0, m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == CheckState.NotChecked ? 2 : 3);

            return (eJointStatus)nState;
        }

        /// <summary>
        /// Presizes the end-plate bolt diameter for one case. It steps through the library's next
        /// available diameters for the end-plate bolt standard, set and material until the moment
        /// and bearing checks pass or no larger size exists. Pattern and offsets are rebuilt from
        /// fillerData on each pass. A passing diameter is written to BoltsDiameter; otherwise the
        /// original is restored and rechecked for the report.
        /// </summary>
        private eJointStatus presizeBoltsOnColumn(ref JointFillerData fillerData, JointDesignReport Report, ref JointDesignUtils.RectangularBoltPattern BoltPattern, ref double dLeftOffset, ref double dRightOffset, int nTorsorsIndex)
        {
            eJointStatus ResultCheckState = eJointStatus.eOK;
            eJointStatus CheckState = eJointStatus.eOK;

            string sBoltStandard = fillerData.sBoltsStandard;
            string sBoltSet = fillerData.sBoltsSet;
            string sBoltMaterial = fillerData.sBoltsMaterial;
            // The original diameter, kept for the fallback path.
            double dOriginalBoltDiameter = fillerData.dBoltsDiameter;
            double[] thPlate = new double[2];
            double[] fuPlate = new double[2];
            fuPlate[0] = m_PlateMaterial.Fu;
            fuPlate[1] = m_ProfilesData[0].Material.Fu;

            bool bBeamsRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out bBeamsRotated);

            bool bModelSpaceRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out bModelSpaceRotated);

            if (!bBeamsRotated)
            {
                thPlate[1] = m_ProfilesData[0].tf;
            }
            else
            {
                thPlate[1] = m_ProfilesData[0].tw;
            }

            // Cleared once the library returns no larger diameter, which ends the loop.
            bool bDiameterInc = true;
            JointDesignReport CheckReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            CheckReport.Name = Prompts.Instance["CurrentReport"];
            CheckReport.AddLoadCase("");

            while (CheckState != eJointStatus.eConnectionOk && bDiameterInc)
            {
                CheckReport.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
                CheckReport.ConnectionCapacity.resetValues();

                // Rebuilt on every pass, so the pattern carries the diameter stored at the end of
                // the previous pass.
                getBoltPatternOnColumn_PlateConnection(ref fillerData, out BoltPattern, false,
                    out dLeftOffset, out dRightOffset);
                thPlate[0] = fillerData.dThicknessPg9;
                double dIntermediateDistance;
                int nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts;

                computeBoltData4ColumnFlange_BeamSituation(BoltPattern, out dIntermediateDistance,
                    out nNumberOfMomentCapableBolts, out nNumberOfShearCapableBolts);

                BoltStrengthCheck_MomentEndPlate MEndPlCheck = new BoltStrengthCheck_MomentEndPlate(
                    NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, thPlate,
                    dIntermediateDistance, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, 0.0, !bModelSpaceRotated);

                BoltStrengthCheck MyBoltCheck = new BoltStrengthCheck(
                    NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, fuPlate, thPlate, true, 0.0
                    );
                MEndPlCheck.BoltStandard = sBoltStandard;
                MEndPlCheck.BoltMaterial = sBoltMaterial;
                MEndPlCheck.SecBeamWidth = m_ProfilesData[1].W;
                MEndPlCheck.BoltHorizontalRightOffset[1] = dRightOffset;
                MEndPlCheck.BoltHorizontalLeftOffset[1] = dLeftOffset;
                MyBoltCheck.BoltCheckingOnAdditionalObject = true;
                MyBoltCheck.NumberOfIdenticalConnObjs = 1;
                MyBoltCheck.UsedForChecking = false;
                MyBoltCheck.BoltVerticalTopOffset[0] = 0.0;
                MyBoltCheck.BoltVerticalTopOffset[1] = 0.0;
                MyBoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
                MyBoltCheck.BoltHorizontalLeftOffset[1] = 0.0;
                MyBoltCheck.ThreadCondition = m_BoltThreadCondition;
                MyBoltCheck.BoltStandard = sBoltStandard;
                MyBoltCheck.BoltMaterial = sBoltMaterial;

                // VerifyConditions only feeds the returned status. The loop is driven by the
                // moment and bearing results alone, so a detailing failure by itself does not
                // raise the diameter.
                CheckState = (MyBoltCheck.VerifyConditions() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                ResultCheckState = CheckState;

                CheckState = (MEndPlCheck.Check(m_dMc[nTorsorsIndex], m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                CheckState |= MyBoltCheck.BoltBearingVerification(m_dVc[nTorsorsIndex], 0.0, m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected;
                ResultCheckState |= CheckState;

                // The next size is read from the library relative to the current diameter, then
                // stored both on the joint and in fillerData so the rebuilt pattern picks it up.
                if (CheckState != eJointStatus.eConnectionOk)
                {
                    double dStartDiameter = fillerData.dBoltsDiameter;

                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandard, sBoltSet,
                        sBoltMaterial, dStartDiameter, out bDiameterInc);

                    Joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    fillerData.dBoltsDiameter = BoltPattern.BoltDiameter;
                }
            }

            // In this fallback, VerifyConditions also joins the moment and bearing results in
            // CheckState.
            if (CheckState != eJointStatus.eConnectionOk)
            {
                Joint.SetJointParam(dOriginalBoltDiameter, "BoltsDiameter");
                fillerData.dBoltsDiameter = dOriginalBoltDiameter;
                CheckReport.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
                CheckReport.ConnectionCapacity.resetValues();

                getBoltPatternOnColumn_PlateConnection(ref fillerData, out BoltPattern, false,
                    out dLeftOffset, out dRightOffset);
                thPlate[0] = fillerData.dThicknessPg9;
                double dIntermediateDistance;
                int nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts;

                computeBoltData4ColumnFlange_BeamSituation(BoltPattern, out dIntermediateDistance,
                    out nNumberOfMomentCapableBolts, out nNumberOfShearCapableBolts);

                BoltStrengthCheck_MomentEndPlate MEndPlCheck = new BoltStrengthCheck_MomentEndPlate(
                    NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, thPlate,
                    dIntermediateDistance, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, 0.0, !bModelSpaceRotated);

                BoltStrengthCheck MyBoltCheck = new BoltStrengthCheck(
                    NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, fuPlate, thPlate, true, 0.0
                    );
                MEndPlCheck.BoltStandard = sBoltStandard;
                MEndPlCheck.BoltMaterial = sBoltMaterial;
                MEndPlCheck.SecBeamWidth = m_ProfilesData[1].W;
                MEndPlCheck.BoltHorizontalRightOffset[1] = dRightOffset;
                MEndPlCheck.BoltHorizontalLeftOffset[1] = dLeftOffset;
                MyBoltCheck.BoltCheckingOnAdditionalObject = true;
                MyBoltCheck.NumberOfIdenticalConnObjs = 1;
                MyBoltCheck.UsedForChecking = false;
                MyBoltCheck.BoltVerticalTopOffset[0] = 0.0;
                MyBoltCheck.BoltVerticalTopOffset[1] = 0.0;
                MyBoltCheck.BoltHorizontalLeftOffset[0] = 0.0;
                MyBoltCheck.BoltHorizontalLeftOffset[1] = 0.0;
                MyBoltCheck.ThreadCondition = m_BoltThreadCondition;
                MyBoltCheck.BoltStandard = sBoltStandard;
                MyBoltCheck.BoltMaterial = sBoltMaterial;

                CheckState = (MyBoltCheck.VerifyConditions() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                ResultCheckState = CheckState;
                CheckState |= (MEndPlCheck.Check(m_dMc[nTorsorsIndex], m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                CheckState |= MyBoltCheck.BoltBearingVerification(m_dVc[nTorsorsIndex], 0.0, m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected;
                ResultCheckState |= CheckState;
            }
            else
            {
                // The pattern's diameter is the one that passed, and it is stored on the joint.
                fillerData.dBoltsDiameter = BoltPattern.BoltDiameter;
                Joint.SetJointParam(fillerData.dBoltsDiameter, "BoltsDiameter");
            }
            // The scratch capacities and the last scratch chapter replace the placeholder in the
            // caller's report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CheckReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
            Report.Chapter[Report.Chapter.Length - 1] = CheckReport.Chapter[CheckReport.Chapter.Length - 1];
            return ResultCheckState;
        }

        /// <summary>
        /// Checks the weld joining the gusset, or a welded end plate, to the main member's flange
        /// (its web when the members are rotated) under Hc, Vc and Mc, using the 2/3 OR scheme of
        /// checkWeldOnGusset. Two weld lines are assumed.
        /// </summary>
        private eJointStatus checkWeldOnColumn(JointFillerData fillerData, JointDesignReport Report, int nTorsorsIndex)
        {
            double dThPlate = fillerData.dPlateThickness;
            double dLPlate = m_dGussetLengthAtColumn;
            double dWeldTh = fillerData.dBeamGussetWeldTh;

            // Only mode 1 switches to the end-plate thickness and height layout. Layout 0 keeps
            // the gusset length, 1 uses HeightPg9, and 2 adds both offsets, e.g. 400 + 20 + 30 =
            // 450. Every other mode keeps the gusset plate values.
            if (fillerData.nCreateEndPlatePg9 == 1)
            {
                dThPlate = fillerData.dThicknessPg9;
                if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dLPlate = fillerData.dHeightPg9;
                }
                else if (fillerData.nHeightLayoutPg9 == 2)
                {
                    dLPlate = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 +
                              fillerData.dHeightOffset2Pg9;
                }
            }

            bool bBeamsRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out bBeamsRotated);

            double dFlangeOrWebThickness;

            if (!bBeamsRotated)
            {
                dFlangeOrWebThickness = m_ProfilesData[0].tf;
            }
            else
            {
                dFlangeOrWebThickness = m_ProfilesData[0].tw;
            }

            int numW2Join = 2;
            double[] thParts = new double[2];
            double[] fuParts = new double[2];
            thParts[0] = dThPlate;
            thParts[1] = dFlangeOrWebThickness;
            fuParts[0] = m_PlateMaterial.Fu;
            fuParts[1] = m_ProfilesData[0].Material.Fu;

            WeldStrengthCheck MyWeldStrength = new
                WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, dLPlate, dWeldTh, m_dfFEXX, numW2Join, 
                                  thParts, fuParts, false);
            // Without an end plate, GussetPlCentered 2 counts two identical gussets; with an end
            // plate there is one.
            if (fillerData.nCreateEndPlatePg9 == 0)
            {
                MyWeldStrength.NumberOfIdenticalConnObjs = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
            }
            else
            {
                MyWeldStrength.NumberOfIdenticalConnObjs = 1;
            }

            int nRes = (MyWeldStrength.CheckMinWeldSize() == CheckState.NotChecked ? 2 : 3) |
                (MyWeldStrength.CheckMaxWeldSize() == CheckState.NotChecked ? 2 : 3) |
                (MyWeldStrength.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == CheckState.NotChecked ? 2 : 3);

            // The summary entry is added for load case 0 only.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldOnColumnGusset"],
                    Thickness = dWeldTh
                });
            }

            return (eJointStatus)nRes;
        }

        /// <summary>
        /// Presizes the weld to the main member for one case, with the same length and part rules
        /// as checkWeldOnColumn. A closed-form starting size is followed by up to ten growing
        /// attempts. Success writes BeamGussetWeldTh; failure restores and rechecks the original.
        /// bMemberConnection only swaps in the end-plate chapter title.
        /// </summary>
        private eJointStatus presizeWeldOnColumn(ref JointFillerData fillerData, JointDesignReport Report,
            bool bMemberConnection, int nTorsorsIndex)
        {
            eJointStatus CheckState = eJointStatus.eOK;
            double dThPlate = fillerData.dPlateThickness;
            double dLPlate = m_dGussetLengthAtColumn;
            double dWeldTh = fillerData.dBeamGussetWeldTh;
            double dOriginalWeldTh = fillerData.dBeamGussetWeldTh;

            if (fillerData.nCreateEndPlatePg9 == 1)
            {
                dThPlate = fillerData.dThicknessPg9;
                if (fillerData.nHeightLayoutPg9 == 1)
                {
                    dLPlate = fillerData.dHeightPg9;
                }
                else if (fillerData.nHeightLayoutPg9 == 2)
                {
                    dLPlate = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 +
                              fillerData.dHeightOffset2Pg9;
                }
            }

            bool bBeamsRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out bBeamsRotated);

            double dFlangeOrWebThickness;

            if (!bBeamsRotated)
            {
                dFlangeOrWebThickness = m_ProfilesData[0].tf;
            }
            else
            {
                dFlangeOrWebThickness = m_ProfilesData[0].tw;
            }

            int numW2Join = 2;
            // Here GussetPlCentered 2 doubles the weld sets in every end-plate mode, both in the
            // estimate and in the checks.
            int numW2Join3D = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
            double[] thParts = new double[2];
            double[] fuParts = new double[2];
            thParts[0] = dThPlate;
            thParts[1] = dFlangeOrWebThickness;
            fuParts[0] = m_PlateMaterial.Fu;
            fuParts[1] = m_ProfilesData[0].Material.Fu;

            // The starting estimate works as in presizeWeldOnGusset: direct terms Hc and Vc over
            // the total weld area, a bending term from Iw = t·L³/12, and the resultant divided by
            // capacity per unit size. With two sets, the direct divisor is 2·2·L·t; for example, L
            // = 300 and t = 6 give 7,200.
            double Iw = (dWeldTh * Math.Pow(dLPlate, 3)) / 12;
            double dfVIc = m_dHc[nTorsorsIndex] / (numW2Join3D * numW2Join * dLPlate * dWeldTh);
            double dfVIIc = m_dVc[nTorsorsIndex] / (numW2Join3D * numW2Join * dLPlate * dWeldTh);
            double dfVIIIc = (1000.0 * m_dMc[nTorsorsIndex] / (numW2Join3D * numW2Join * Iw)) * 0.5 * dLPlate;

            double dfIxIc = Math.Pow(Math.Pow(dfVIc + dfVIIIc, 2) + Math.Pow(dfVIIc, 2), 0.5);
            double dfXIc = 0.0;

            if (m_NAStandard == NAStandard.LRFD)
            {
                double dPHIW = .75;
                dfXIc = dfIxIc / (dPHIW * numW2Join * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dLPlate);
            }
            else
            {
                double dfractionOfAllowableStress_ASD = 2.0;
                dfXIc = dfIxIc / (numW2Join * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dLPlate / dfractionOfAllowableStress_ASD);
            }

            // The estimate never lowers the starting size.
            if (dWeldTh < dfXIc)
            {
                dWeldTh = dfXIc;
            }

            int count = 0;

            JointDesignReport CheckReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            CheckReport.Name = Prompts.Instance["CurrentReport"];
            CheckReport.AddLoadCase("");
            string sChapterTitle = Prompts.Instance["JCheck_WeldOnColumnGusset"];
            // The member connection uses the end-plate chapter title; the weld check itself is
            // unchanged.
            if (bMemberConnection)
            {
                sChapterTitle = Prompts.Instance["JCheck_ColumnEp2"];
            }

            // There are ten attempts at most, and each failure adds 1.0 in metric or 1.5875
            // otherwise.
            while (CheckState != eJointStatus.eConnectionOk && count < 10)
            {
                CheckReport.AddChapter(sChapterTitle);
                CheckReport.ConnectionCapacity.resetValues();

                WeldStrengthCheck MyWeldStrength = new
                    WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, dLPlate, dWeldTh, m_dfFEXX, numW2Join, 
                                      thParts, fuParts, false);
                MyWeldStrength.NumberOfIdenticalConnObjs = numW2Join3D;

                CheckState = (MyWeldStrength.CheckMinWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckMaxWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                
                if (CheckState != eJointStatus.eConnectionOk)
                {
                    if (m_DesignSystem == DesignSystem.Metric)
                        dWeldTh += 1.0;
                    else
                        dWeldTh += 1.5875;
                }
                count++;
            }

            // With no passing size, the original goes back onto the joint and into fillerData and
            // is checked once more, so the report and the weld summary show it.
            if (CheckState != eJointStatus.eConnectionOk)
            {
                Joint.SetJointParam(dOriginalWeldTh, "BeamGussetWeldTh");
                fillerData.dBeamGussetWeldTh = dOriginalWeldTh;
                dWeldTh = dOriginalWeldTh;
                CheckReport.AddChapter(sChapterTitle);
                CheckReport.ConnectionCapacity.resetValues();

                WeldStrengthCheck MyWeldStrength = new
                    WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, 
                                      dLPlate, dWeldTh, m_dfFEXX, numW2Join, thParts, fuParts, false);
                MyWeldStrength.NumberOfIdenticalConnObjs = numW2Join3D;

                CheckState = (MyWeldStrength.CheckMinWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckMaxWeldSize() == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected) |
                    (MyWeldStrength.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
            }
            else
            {
                Joint.SetJointParam(dWeldTh, "BeamGussetWeldTh");
                fillerData.dBeamGussetWeldTh = dWeldTh;
            }

            // The capacities and the final scratch chapter move into the caller's report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CheckReport.ConnectionCapacity);
            Report.AddChapter(sChapterTitle);
            Report.Chapter[Report.Chapter.Length - 1] = CheckReport.Chapter[CheckReport.Chapter.Length - 1];
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldOnColumnGusset"],
                    Thickness = dWeldTh
                });
            }
            return CheckState;
        }

        /// <summary>
        /// Checks brace tension (bolted braces only) and gusset strength for one case. For the
        /// gusset, a Whitmore base width is derived from the bolt group or from the weld length.
        /// computeGussetBucklingLengths supplies the buckling lengths and stiffener widths, and the
        /// Whitmore section inertia is built from them.
        /// </summary>
        private eJointStatus checkBraceAndGusset(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus CheckState = eJointStatus.eConnectionOk;

            // The number of connected members besides the main one; with two input objects this is
            // 1.
            int numW2Join = m_joint.InputObjects.Count - 1;

            if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
            {
                Report.AddChapter(Prompts.Instance["JCheck_BraceTensionStrength"]);
                BraceStrengthCheck braceStrChk = new BraceStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, m_ProfilesData[1], m_ProfilesData[1].Material);
                braceStrChk.SectionalArea = m_ProfilesData[1].SectionalArea;
                braceStrChk.NumberOfIdenticalConnObjs = numW2Join;
                // Brace tension uses the magnitude of P; NotChecked passes.
                CheckState = (braceStrChk.Check(Math.Abs(m_dfP[nTorsorsIndex])) != JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionRejected : eJointStatus.eConnectionOk);
            }

            Report.AddChapter(Prompts.Instance["JCheck_GussetTensionStrength"]);

            // The gusset check receives the plate material and thickness, the brace profile with
            // its sectional area, and WeldLength.
            GussetStrengthCheck gussetStrChk = new GussetStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, m_ProfilesData[1], m_PlateMaterial, fillerData.dPlateThickness);
            gussetStrChk.SectionalArea = m_ProfilesData[1].SectionalArea;
            gussetStrChk.NumberOfIdenticalConnObjs = numW2Join;
            gussetStrChk.WeldLength = fillerData.dWeldLength;

            double whitmoreInitialOrigin = 0;
            if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
            {
                // Whitmore base width for a bolted brace is the spread over the bolt rows along the
                // brace at 30 degrees on each side, plus the column extent. Example: nh = 2, sh =
                // 75, nv = 3, sv = 80 gives 160*2*tan30 + 75, about 259.8.
                whitmoreInitialOrigin = (BoltPattern.nv - 1) * BoltPattern.sv * 2 * Math.Tan(Math.PI / 6) + (BoltPattern.nh - 1) * BoltPattern.sh;
            }
            else
            {
                // For a welded brace: a 30° spread over the weld length on both sides plus the
                // brace depth. Example: weld length 100 and H = 200 give 2·100·0.577 + 200 ≈
                // 315.5.
                whitmoreInitialOrigin = 2 * fillerData.dWeldLength * Math.Tan(Math.PI / 6) + m_ProfilesData[1].H;
            }

            double dL1, dL2, dL3;
            double dWhitmoreStiff1Width, dWhitmoreStiff2Width, dWhitmoreWidth;
            // A geometry query that fills the three buckling lengths, both stiffener widths and
            // the Whitmore width used below.
            computeGussetBucklingLengths(fillerData, whitmoreInitialOrigin, out dL1, out dL2, out dL3, out dWhitmoreStiff1Width, out dWhitmoreStiff2Width, out dWhitmoreWidth);
            // Adds the first column distance and half the spread of the remaining columns, minus
            // half the stiffener thickness. Example: nh = 2 with column distances 35 and 80 and a
            // stiffener of 10 adds 35 + 40 − 5 = 70.
            dWhitmoreWidth += (BoltPattern.nh > 0 ? BoltPattern.IntermedDistCols[0] : 0) + (BoltPattern.nh > 1 ? ((BoltPattern.nh - 1) * BoltPattern.IntermedDistCols[1]) / 2 : 0) - fillerData.dStiffThickness / 2.0;
            // The Whitmore section inertia combines the base width, the widened width, both
            // stiffener widths, and the plate and stiffener thicknesses.
            gussetStrChk.Iy_Whitmore = Utils.getInertialMoment4Bracing(whitmoreInitialOrigin, dWhitmoreWidth,dWhitmoreStiff1Width, dWhitmoreStiff2Width,fillerData.dPlateThickness, fillerData.dStiffThickness);
            gussetStrChk.Stiff1Width = dWhitmoreStiff1Width;
            gussetStrChk.Stiff2Width = dWhitmoreStiff2Width;
            gussetStrChk.StiffThickness = fillerData.dStiffThickness;
            gussetStrChk.L1 = dL1;
            gussetStrChk.L2 = dL2;
            gussetStrChk.L3 = dL3;
            // The gusset check takes the signed P, unlike the brace check above.
            CheckState |= (gussetStrChk.Check(m_dfP[nTorsorsIndex]) != JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionRejected : eJointStatus.eConnectionOk);

            return CheckState;
        }

        /// <summary>
        /// Checks the brace bolts for one case, with the gusset and the brace as the two plies. Any
        /// result other than NotChecked rejects.
        /// </summary>
        private eJointStatus checkBolts(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double[] thPlate = new double[2];
            double[] fuPlate = new double[2];

            thPlate[0] = fillerData.dPlateThickness;
            // Shape F uses the brace width W as its ply thickness; other shapes use the web
            // thickness.
            if (m_ProfilesData[1].SectionShape == "F")
            {
                thPlate[1] = m_ProfilesData[1].W;
            }
            else
            {
                thPlate[1] = m_ProfilesData[1].tw;
            }

            fuPlate[0] = m_PlateMaterial.Fu;
            fuPlate[1] = m_ProfilesData[1].Material.Fu;

            // GussetPlCentered 2 means two identical gussets share the bolts.
            int numW2Join = (fillerData.nGussetPlCentered == 2 ? 2 : 1);

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);

            BoltStrengthCheck MyBoltCheck = new BoltStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                BoltPattern, fuPlate, thPlate, false, 0.0);
            MyBoltCheck.ThreadCondition = m_BoltThreadCondition;
            MyBoltCheck.BoltStandard = fillerData.sGDBoltsStandard;
            MyBoltCheck.BoltMaterial = fillerData.sGDBoltsMaterial;
            MyBoltCheck.NumberOfIdenticalConnObjs = numW2Join;
            //By default the bolt strength is checked by ElasticMethod
            MyBoltCheck.UseElasticMethod = m_nBoltCheckMethod;

            //sometimes bolts have to resist only shear: for example a butt connection
            if (m_dfP[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP[nTorsorsIndex], 0.0))
            {
                MyBoltCheck.OnlyShearForceExists = true;
            }

            // Tension and shear are each passed twice. The tension is the magnitude of P, so a
            // compressive force is checked by its size while being flagged as shear-only above.
            if (MyBoltCheck.Check(Math.Abs(m_dfP[nTorsorsIndex]), Math.Abs(m_dfP[nTorsorsIndex]), m_dfV[nTorsorsIndex], m_dfV[nTorsorsIndex]) != CheckState.NotChecked)
                return eJointStatus.eConnectionRejected;
            return eJointStatus.eConnectionOk;
        }

        /// <summary>
        /// Presizes the brace bolt diameter for one case. Each round rebuilds the pattern and
        /// checks it; on failure it takes the library's next diameter for the gusset bolt standard,
        /// set and material, until a check passes or no larger size exists. The kept diameter (new
        /// on success, original on failure) goes to GDDiameter. One last check with UsedForChecking
        /// true then provides the report content and the returned status.
        /// </summary>
        private eJointStatus presizeBolts(ref JointFillerData fillerData, JointDesignReport Report, ref JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Starting as rejected makes the loop run at least once.
            eJointStatus CheckState = eJointStatus.eConnectionRejected;

            double[] thPlate = new double[2];
            double[] fuPlate = new double[2];

            thPlate[0] = fillerData.dPlateThickness;
            if (m_ProfilesData[1].SectionShape == "F")
            {
                thPlate[1] = m_ProfilesData[1].W;
            }
            else
            {
                thPlate[1] = m_ProfilesData[1].tw;
            }

            fuPlate[0] = m_PlateMaterial.Fu;
            fuPlate[1] = m_ProfilesData[1].Material.Fu;

            // Kept for restoring when no size passes.
            double dOriginalDiameter = fillerData.dGDDiameter;
            bool bDiameterInc = true;

            string sBoltStandard = fillerData.sGDBoltsStandard;
            string sBoltSet = fillerData.sGDBoltsSet;
            string sBoltMaterial = fillerData.sGDBoltsMaterial;

            JointDesignReport CheckReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            CheckReport.Name = Prompts.Instance["CurrentReport"];
            CheckReport.AddLoadCase("");

            while (CheckState != eJointStatus.eConnectionOk && bDiameterInc)
            {
                // The rebuild takes the diameter just stored in fillerData, which also resizes the
                // holes to that diameter plus the hole tolerance.
                getBoltPattern(ref fillerData, out BoltPattern,false);

                CheckReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                CheckReport.ConnectionCapacity.resetValues();

                BoltStrengthCheck MyBoltCheck = new BoltStrengthCheck(NAJoints.SingleGusset,
                    new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, BoltPattern, fuPlate, thPlate, false, 0.0);
                // The loop's checks run with UsedForChecking false; the final check below sets it
                // true.
                MyBoltCheck.UsedForChecking = false;
                MyBoltCheck.ThreadCondition = m_BoltThreadCondition;
                MyBoltCheck.BoltStandard = sBoltStandard;
                MyBoltCheck.BoltMaterial = sBoltMaterial;
                MyBoltCheck.NumberOfIdenticalConnObjs = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
                //By default the bolt strength is checked by ElasticMethod
                MyBoltCheck.UseElasticMethod = m_nBoltCheckMethod;

                //sometimes bolts have to resist only shear: ex a butt connection
                if (m_dfP[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP[nTorsorsIndex], 0.0))
                {
                    MyBoltCheck.OnlyShearForceExists = true;
                }

                CheckState = (MyBoltCheck.Check(Math.Abs(m_dfP[nTorsorsIndex]), Math.Abs(m_dfP[nTorsorsIndex]), m_dfV[nTorsorsIndex], m_dfV[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                if (CheckState != eJointStatus.eConnectionOk)
                {
                    // The next library size above the current GDDiameter is stored on the joint
                    // and in fillerData, so the pattern rebuilt at the top of the loop uses it.
                    double dStartDiameter = fillerData.dGDDiameter;

                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandard, sBoltSet, sBoltMaterial, dStartDiameter, out bDiameterInc);               
                  
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "GDDiameter");
                    fillerData.dGDDiameter = BoltPattern.BoltDiameter;
                }
            }

            if (CheckState != eJointStatus.eConnectionOk)
            {
                Joint.SetJointParam(dOriginalDiameter, "GDDiameter");
                fillerData.dGDDiameter = dOriginalDiameter;
            }
            else
            {
                fillerData.dGDDiameter = BoltPattern.BoltDiameter;
                Joint.SetJointParam(fillerData.dGDDiameter, "GDDiameter");
            }
            // The last pattern is rebuilt from fillerData, so it carries whichever diameter was
            // kept.
            getBoltPattern(ref fillerData, out BoltPattern, false);
            CheckReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            CheckReport.ConnectionCapacity.resetValues();

            BoltStrengthCheck MyBoltCheckWithNewdimension = new BoltStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, BoltPattern, fuPlate, thPlate, false, 0.0);
            // This final check is the one whose result is returned and whose chapter reaches the
            // report.
            MyBoltCheckWithNewdimension.UsedForChecking = true;
            MyBoltCheckWithNewdimension.ThreadCondition = m_BoltThreadCondition;
            MyBoltCheckWithNewdimension.BoltStandard = sBoltStandard;
            MyBoltCheckWithNewdimension.BoltMaterial = sBoltMaterial;
            MyBoltCheckWithNewdimension.NumberOfIdenticalConnObjs = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
            //By default the bolt strength is checked by ElasticMethod
            MyBoltCheckWithNewdimension.UseElasticMethod = m_nBoltCheckMethod;

            //sometimes bolts have to resist only shear: ex a butt connection
            if (m_dfP[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP[nTorsorsIndex], 0.0))
            {
                MyBoltCheckWithNewdimension.OnlyShearForceExists = true;
            }

            CheckState = (MyBoltCheckWithNewdimension.Check(Math.Abs(m_dfP[nTorsorsIndex]), Math.Abs(m_dfP[nTorsorsIndex]), m_dfV[nTorsorsIndex], m_dfV[nTorsorsIndex]) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);

            // The capacities and the final chapter move into the caller's report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CheckReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = CheckReport.Chapter[CheckReport.Chapter.Length - 1];
            return CheckState;
        }

        /// <summary>
        /// Checks the brace-to-gusset weld for one case under the magnitude of the brace force. For
        /// a bolted brace the length is the sum of the row distances, otherwise WeldLength. The
        /// brace ply is its web thickness, or its width W for shape F, when the members are
        /// rotated, and its flange thickness tf otherwise.
        /// </summary>
        private eJointStatus checkWeldAtBrace(JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            bool bBeamsRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0], out bBeamsRotated);
            double dWeldTh = fillerData.dDiagGussetWeldTh;
            double dWeldLength = fillerData.dWeldLength;

            if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
            {
                dWeldLength = 0.0;
                for (int nCount = 0; nCount < BoltPattern.IntermedDistRows.Length; ++nCount)
                {
                    dWeldLength += BoltPattern.IntermedDistRows[nCount];
                }
            }
            // The weld count is 2 when the first created object with the Weld role reports
            // IsCombiWelding other than -1. It is 1 when that object reports -1 or no such object
            // exists.
            int numW2Join = 1;
            int nIsCombiWelded = -1;
            for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
            {
                if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld")
                {
                    nIsCombiWelded = ((IWeld)m_joint.CreatedObjects[i]).IsCombiWelding();
                    break;
                }
            }
            if (nIsCombiWelded != -1)
            {
                numW2Join = 2;
            }

            double[] thParts = new double[2];
            double[] fuParts = new double[2];

            thParts[0] = fillerData.dPlateThickness;
            double dWebOrFlangeTh = 0.0;

            // The shape and the thickness are both taken from the brace, profile 1.
            if (m_ProfilesData[1].SectionShape == "F")
            {
                dWebOrFlangeTh = m_ProfilesData[1].W;
            }
            else
            {
                dWebOrFlangeTh = m_ProfilesData[1].tw;
            }

            thParts[1] = bBeamsRotated ? dWebOrFlangeTh : m_ProfilesData[1].tf;

            fuParts[0] = m_PlateMaterial.Fu;
            fuParts[1] = m_ProfilesData[1].Material.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_GussetBraceWeld"]);

            WeldStrengthCheck MyWeldStrength = new
                WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, 
                                  dWeldLength, dWeldTh, m_dfFEXX, numW2Join, thParts, fuParts, false);
            MyWeldStrength.NumberOfIdenticalConnObjs = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
            // The additional identical objects are the connected members other than the main one,
            // each with the same weld size and length.
            MyWeldStrength.NumberOfIdenticalConnObjsAdditional = m_joint.InputObjects.Count - 1;
            MyWeldStrength.WeldThicknessAdditional = dWeldTh;
            MyWeldStrength.WeldLengthAdditional = dWeldLength;
            // Uses the magnitude of P; NotChecked passes.
            eJointStatus nRes = (MyWeldStrength.Check(Math.Abs(m_dfP[nTorsorsIndex])) == CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_GussetBraceWeld"],
                    Thickness = dWeldTh
                });
            }
            return nRes;
        }

        /// <summary>
        /// Presizes the brace-to-gusset weld for one case. It starts from the brace force divided
        /// by the capacity per unit size and grows the size over up to ten attempts. Success writes
        /// DiagGussetWeldTh; failure restores the original and rechecks it in a fresh scratch
        /// report.
        /// </summary>
        private eJointStatus presizeWeldAtBrace(ref JointFillerData fillerData, JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus CheckState = eJointStatus.eOK;

            bool bBeamsRotated;
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1],
                 (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0], out bBeamsRotated);

            double dWeldTh = fillerData.dDiagGussetWeldTh;
            double dOrigWeldTh = fillerData.dDiagGussetWeldTh;
            double dWeldLength = fillerData.dWeldLength;

            if (BoltPattern.nv != 0 && BoltPattern.nh != 0)
            {
                dWeldLength = 0.0;
                for (int nCount = 0; nCount < BoltPattern.IntermedDistRows.Length; ++nCount)
                {
                    dWeldLength += BoltPattern.IntermedDistRows[nCount];
                }
            }

            // One weld line is used both in the estimate and in the checks here.
            int numW2Join = 1;
            double[] thParts = new double[2];
            double[] fuParts = new double[2];

            thParts[0] = fillerData.dPlateThickness;
            double dWebOrFlangeTh = 0.0;

            if (m_ProfilesData[1].SectionShape == "F")
            {
                dWebOrFlangeTh = m_ProfilesData[1].W;
            }
            else
            {
                dWebOrFlangeTh = m_ProfilesData[1].tw;
            }

            thParts[1] = bBeamsRotated ? dWebOrFlangeTh : m_ProfilesData[1].tf;
            fuParts[0] = m_PlateMaterial.Fu;
            fuParts[1] = m_ProfilesData[1].Material.Fu;

            // Uses the signed P, so a compressive force gives a negative estimate and the stored
            // size stays as the start. Example: P = 100,000, weld length 200, default FEXX, LRFD:
            // divisor 0.75·0.6·413.685·0.7071·200 ≈ 26,327, giving about 3.8.
            double dfXIc = 0.0;

            if (m_NAStandard == NAStandard.LRFD)
            {
                double dPHIW = .75;
                dfXIc = m_dfP[nTorsorsIndex] / (dPHIW * numW2Join * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dWeldLength);
            }
            else
            {
                double dfractionOfAllowableStress_ASD = 2.0;
                dfXIc = m_dfP[nTorsorsIndex] / (numW2Join * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * dWeldLength / dfractionOfAllowableStress_ASD);
            }

            if (dWeldTh < dfXIc)
            {
                dWeldTh = dfXIc;
            }

            int count = 0;

            JointDesignReport CheckReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            CheckReport.Name = Prompts.Instance["CurrentReport"];
            CheckReport.AddLoadCase("");

            // There are ten attempts at most, and each failure adds 1.0 in metric or 1.5875
            // otherwise.
            while (CheckState != eJointStatus.eConnectionOk && count < 10)
            {
                CheckReport.AddChapter(Prompts.Instance["JCheck_GussetBraceWeld"]);
                CheckReport.ConnectionCapacity.resetValues();

                WeldStrengthCheck MyWeldStrength = new
                    WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, 
                                      dWeldLength, dWeldTh, m_dfFEXX, numW2Join, thParts, fuParts, false);
                MyWeldStrength.NumberOfIdenticalConnObjs = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
                MyWeldStrength.NumberOfIdenticalConnObjsAdditional = m_joint.InputObjects.Count - 1;
                MyWeldStrength.WeldThicknessAdditional = dWeldTh;
                MyWeldStrength.WeldLengthAdditional = dWeldLength;

                CheckState = (MyWeldStrength.Check(Math.Abs(m_dfP[nTorsorsIndex])) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
                
                if (CheckState != eJointStatus.eConnectionOk)
                {
                    if (m_DesignSystem == DesignSystem.Metric)
                    {
                        dWeldTh += 1.0;
                    }
                    else
                    {
                        dWeldTh = dWeldTh + 1.5875;
                    }
                }
                count++;
            }


            // With no passing size, the original goes back onto the joint and into fillerData.
            if (CheckState != eJointStatus.eConnectionOk)
            {
                Joint.SetJointParam(dOrigWeldTh, "DiagGussetWeldTh");
                fillerData.dDiagGussetWeldTh = dOrigWeldTh;
                dWeldTh = dOrigWeldTh;

                // The scratch report is recreated here, so it holds only the recheck of the
                // original size.
                CheckReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
                CheckReport.Name = Prompts.Instance["CurrentReport"];
                CheckReport.AddLoadCase("");
                CheckReport.AddChapter(Prompts.Instance["JCheck_GussetBraceWeld"]);
                CheckReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck MyWeldStrength = new
                    WeldStrengthCheck(NAJoints.SingleGusset, new JointDesignUtils.UnitsManager(m_joint.Units), CheckReport, m_NAStandard, m_DesignSystem, 
                                      dWeldLength, fillerData.dDiagGussetWeldTh, m_dfFEXX, numW2Join, 
                                      thParts, fuParts, false);
                MyWeldStrength.NumberOfIdenticalConnObjs = (fillerData.nGussetPlCentered == 2 ? 2 : 1);
                MyWeldStrength.NumberOfIdenticalConnObjsAdditional = m_joint.InputObjects.Count - 1;
                MyWeldStrength.WeldThicknessAdditional = fillerData.dDiagGussetWeldTh;
                MyWeldStrength.WeldLengthAdditional = dWeldLength;
                CheckState = (MyWeldStrength.Check(Math.Abs(m_dfP[nTorsorsIndex])) == JointDesignUtils.CheckState.NotChecked ? eJointStatus.eConnectionOk : eJointStatus.eConnectionRejected);
            }
            else
            {
                // The passing size is stored on the joint and in fillerData.
                Joint.SetJointParam(dWeldTh, "DiagGussetWeldTh");
                fillerData.dDiagGussetWeldTh = dWeldTh;
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(CheckReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_GussetBraceWeld"]);
            Report.Chapter[Report.Chapter.Length - 1] = CheckReport.Chapter[CheckReport.Chapter.Length - 1];

            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_GussetBraceWeld"],
                    Thickness = dWeldTh
                });
            }
            return CheckState;
        }

        /// <summary>
        /// Builds the brace bolt pattern from the gusset bolt parameters. Row distances run from
        /// the brace end distance through the line spacing to the distance to the gusset edge.
        /// Column distances start at the edge distance, and the last one takes up the rest of the
        /// brace's W or H. Both plies get round holes of diameter plus the default hole tolerance.
        /// bIncreaseNumberOfRows first adds a row and stores it on the joint.
        /// </summary>
        private void getBoltPattern(ref JointFillerData fillerData, out JointDesignUtils.RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows)
        {
            IBeam firstEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0];
            IBeam connectedEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1];

            if (bIncreaseNumberOfRows)
            {
                ++fillerData.nGDNoLines;
                Joint.SetJointParam(fillerData.nGDNoLines, "GDNoLines");
            }

            // With zero rows or columns the pattern is empty but still carries the diameter;
            // callers test nv and nh to treat the brace as welded.
            if (fillerData.nGDNoLines != 0 && fillerData.nGDNoColumns != 0)
            {
                BoltPattern = new JointDesignUtils.RectangularBoltPattern(
                    m_DesignSystem, fillerData.nGDNoLines, fillerData.nGDNoColumns, fillerData.dGDDiameter,
                    2
                    );
            }
            else
            {
                BoltPattern = new JointDesignUtils.RectangularBoltPattern(
                    m_DesignSystem, 0, 0, fillerData.dGDDiameter,
                    2
                    );
                return;
            }

            // The row array has one more slot than there are rows: the first end distance, the
            // inner spacings, then the last distance. Example: 3 lines with distances 40, 75 and
            // 40 give 40, 75, 75, 40.
            BoltPattern.IntermedDistRows[0] = fillerData.dDistBoltDiag;
            for (int nCount = 1; nCount < fillerData.nGDNoLines; ++nCount)
            {
                BoltPattern.IntermedDistRows[nCount] = fillerData.dIntermedDistLines;
            }
            BoltPattern.IntermedDistRows[fillerData.nGDNoLines] = fillerData.dDistBoltGusset;

            bool isBeamInPlane;
            // The rotation test picks the brace width W or depth H as the dimension the columns
            // span.
            Utils.isMainBeamRotated(connectedEl, firstEl, out isBeamInPlane);

            double dWebOrFlangeWidth = 0.0;

            if (isBeamInPlane)
            {
                dWebOrFlangeWidth = m_ProfilesData[1].W;
            }
            else
            {
                dWebOrFlangeWidth = m_ProfilesData[1].H;
            }

            BoltPattern.IntermedDistCols[0] = fillerData.dEdgeDist;
            for (int nCount = 1; nCount < fillerData.nGDNoColumns; ++nCount)
            {
                BoltPattern.IntermedDistCols[nCount] = fillerData.dIntermedDistCols;
            }
            // The last column distance closes the width. Example: width 150, edge 35 and two
            // columns at 80 give 150 − 35 − 80 = 35.
            BoltPattern.IntermedDistCols[fillerData.nGDNoColumns] = dWebOrFlangeWidth - fillerData.dEdgeDist - (fillerData.nGDNoColumns - 1) * fillerData.dIntermedDistCols;

            double dBoltHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            for (int nCount = 0; nCount < 2; ++nCount)
            {
                BoltPattern.Hole.HorizLength[nCount] = fillerData.dGDDiameter + dBoltHoleTolerance;
                BoltPattern.Hole.VertLength[nCount] = fillerData.dGDDiameter + dBoltHoleTolerance;
                BoltPattern.Hole.HorizOffset[nCount] = 0.0;
                BoltPattern.Hole.VertOffset[nCount] = 0.0;
            }
        }

        /// <summary>
        /// Builds the two-column bolt pattern of an end plate bolted to the main member. The plate
        /// height comes from the height layout, or from the bolt edge distances in layout 3. The
        /// rows are centred on that height unless layout 3 sets the first edge. The columns sit on
        /// the gauge distance within the width layout. Holes are round or slotted according to
        /// SlottedParts and SlotDirection. bIncreaseNumberOfRows first adds a bolt row and stores
        /// it.
        /// </summary>
        private void getBoltPatternOnColumn_PlateConnection(ref JointFillerData fillerData,
            out JointDesignUtils.RectangularBoltPattern BoltPattern,
            bool bIncreaseNumberOfRows, out double dLeftOffset, out double dRightOffset)
        {
            dLeftOffset = 0.0;
            dRightOffset = 0.0;
            if (bIncreaseNumberOfRows)
            {
                ++fillerData.nNumberOfBolts;
                Joint.SetJointParam(fillerData.nNumberOfBolts, "NumberOfBolts");
            }

            BoltPattern = new JointDesignUtils.RectangularBoltPattern(
                    m_DesignSystem, fillerData.nNumberOfBolts, 2, fillerData.dBoltsDiameter,
                    2
                    );

            double dPlateHeight = 0.0;
            // Height layout 0 uses the gusset length at the main member, 1 the stored height, and
            // 2 that length plus both offsets. Layout 3 builds the height from the edge distances
            // and spacing, e.g. 40 + 40 + 2·75 = 230 for three bolts.
            if (fillerData.nHeightLayoutPg9 == 0)
            {
                dPlateHeight = m_dGussetLengthAtColumn;
            }
            else if (fillerData.nHeightLayoutPg9 == 1)
            {
                dPlateHeight = fillerData.dHeightPg9;
            }
            else if (fillerData.nHeightLayoutPg9 == 2)
            {
                dPlateHeight = m_dGussetLengthAtColumn + fillerData.dHeightOffset1Pg9 + fillerData.dHeightOffset2Pg9;
            }
            else
            {
                dPlateHeight = fillerData.dEdgeDistance3 + fillerData.dEdgeDistance4 + (fillerData.nNumberOfBolts - 1) * fillerData.dIntermediateDistance;
            }

            double dLowerEdgeDistForBolts = 0.0;
            if (fillerData.nHeightLayoutPg9 != 3)
            {
                // For centred rows, the leftover height is split equally and Offset2 shifts the
                // group. Example: height 300, 3 bolts at 75 and Offset2 0 give 75 at each end.
                double dEdgeDistances = ((dPlateHeight - (fillerData.nNumberOfBolts - 1) * fillerData.dIntermediateDistance) / 2.0);
                dLowerEdgeDistForBolts += dEdgeDistances - fillerData.dOffset2;
                BoltPattern.IntermedDistRows[0] = dEdgeDistances - fillerData.dOffset2;
            }
            else
            {
                dLowerEdgeDistForBolts += fillerData.dEdgeDistance3;
                BoltPattern.IntermedDistRows[0] = fillerData.dEdgeDistance3;
            }
            for (int nCount = 1; nCount < fillerData.nNumberOfBolts; ++nCount)
            {
                dLowerEdgeDistForBolts += fillerData.dIntermediateDistance;
                BoltPattern.IntermedDistRows[nCount] = fillerData.dIntermediateDistance;
            }
            // The final distance closes the height, so the row distances always sum to the plate
            // height; checkWeldOnGusset and checkPlateOnColumn take their lengths from this sum.
            BoltPattern.IntermedDistRows[fillerData.nNumberOfBolts] = dPlateHeight - dLowerEdgeDistForBolts;

            bool isBeamInPlane;
            // The rotation test picks the brace width W or depth H as the flange width the plate
            // is laid out against.
            Utils.isMainBeamRotated((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                    (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], out isBeamInPlane);

            double dBeamFlangeWidth = 0.0;
            if (!isBeamInPlane)
            {
                dBeamFlangeWidth = m_ProfilesData[1].W;
            }
            else
            {
                dBeamFlangeWidth = m_ProfilesData[1].H;
            }

            // BoltsOnGaugeLine 1 takes the gauge distance from the main member's gauge lines;
            // otherwise the stored Gauge is used.
            double dBeamFlangeGaugeLines = 0.0;
            if (fillerData.nBoltsOnGaugeLine == 1)
            {
                Utils.GetGaugeLinesDist((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                    out dBeamFlangeGaugeLines, false);
            }
            else
            {
                dBeamFlangeGaugeLines = fillerData.dGauge;
            }
            double dPlateWidth = 0.0;
            // Width layouts 0 and 1 centre the two bolt columns on the gauge and shift them by
            // Offset1. Example: width 200, gauge 100 and Offset1 10 give 60, 100, 40.
            if (fillerData.nWidthLayoutPg9 == 0)
            {
                dPlateWidth = dBeamFlangeWidth;
                BoltPattern.IntermedDistCols[0] = (dPlateWidth - dBeamFlangeGaugeLines) / 2.0 + fillerData.dOffset1;
                BoltPattern.IntermedDistCols[1] = dBeamFlangeGaugeLines;
                BoltPattern.IntermedDistCols[2] = (dPlateWidth - dBeamFlangeGaugeLines) / 2.0 - fillerData.dOffset1;
            }
            else if (fillerData.nWidthLayoutPg9 == 1)
            {
                dPlateWidth = fillerData.dWidthPg9;
                dLeftOffset = (dPlateWidth - dBeamFlangeWidth) / 2.0;
                dRightOffset = dLeftOffset;
                BoltPattern.IntermedDistCols[0] = (dPlateWidth - dBeamFlangeGaugeLines) / 2.0 + fillerData.dOffset1;
                BoltPattern.IntermedDistCols[1] = dBeamFlangeGaugeLines;
                BoltPattern.IntermedDistCols[2] = (dPlateWidth - dBeamFlangeGaugeLines) / 2.0 - fillerData.dOffset1;
            }
            else if (fillerData.nWidthLayoutPg9 == 2)
            {
                // Layout 2 trims the width by both offsets. Bolt layout 1 centres the bolts on the
                // trimmed plate. Otherwise they stay centred on the full flange width and are
                // measured from the trimmed edges.
                dPlateWidth = dBeamFlangeWidth - fillerData.dWidthOffset1Pg9 - fillerData.dWidthOffset2Pg9;
                dLeftOffset = - fillerData.dWidthOffset1Pg9;
                dRightOffset = - fillerData.dWidthOffset2Pg9;
                if (fillerData.nBoltLayout == 1)
                {
                    BoltPattern.IntermedDistCols[0] = (dPlateWidth - dBeamFlangeGaugeLines) / 2.0 + fillerData.dOffset1;
                    BoltPattern.IntermedDistCols[1] = dBeamFlangeGaugeLines;
                    BoltPattern.IntermedDistCols[2] = (dPlateWidth - dBeamFlangeGaugeLines) / 2.0 - fillerData.dOffset1;
                }
                else
                {
                    BoltPattern.IntermedDistCols[0] = (dBeamFlangeWidth - dBeamFlangeGaugeLines) / 2.0 - fillerData.dWidthOffset1Pg9 - fillerData.dOffset1;
                    BoltPattern.IntermedDistCols[1] = dBeamFlangeGaugeLines;
                    BoltPattern.IntermedDistCols[2] = (dBeamFlangeWidth - dBeamFlangeGaugeLines) / 2.0 - fillerData.dWidthOffset2Pg9 + fillerData.dOffset1;
                }
            } else
            {
                // Any other width layout sizes the plate around the bolts: the gauge plus both
                // edge distances.
                dPlateWidth = dBeamFlangeGaugeLines + fillerData.dEdgeDistance1 + fillerData.dEdgeDistance2;
                dLeftOffset = fillerData.dEdgeDistance1 - ((dBeamFlangeWidth - dBeamFlangeGaugeLines)/2.0);
                dRightOffset = fillerData.dEdgeDistance2 - ((dBeamFlangeWidth - dBeamFlangeGaugeLines) / 2.0);
                BoltPattern.IntermedDistCols[0] = fillerData.dEdgeDistance1;
                BoltPattern.IntermedDistCols[1] = dBeamFlangeGaugeLines;
                BoltPattern.IntermedDistCols[2] = fillerData.dEdgeDistance2;
            }

            double dBoltHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            for (int nCount = 0; nCount < 2; ++nCount)
            {
                // Hole index 0 is slotted for SlottedParts 2 or 3, and index 1 for 1 or 3; the
                // value 0 leaves both round. SlotDirection 0 makes the slot horizontal and any
                // other value vertical, with the slot length and offset placed on that axis.
                if ((nCount == 0 && (fillerData.nSlottedParts == 2 || fillerData.nSlottedParts == 3)) ||
                    (nCount == 1 && (fillerData.nSlottedParts == 1 || fillerData.nSlottedParts == 3)))
                {
                    if (fillerData.nSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[nCount] = fillerData.dSlotLength;
                        BoltPattern.Hole.VertLength[nCount] = fillerData.dBoltsDiameter + dBoltHoleTolerance;
                        BoltPattern.Hole.HorizOffset[nCount] = fillerData.dSlotOffset;
                        BoltPattern.Hole.VertOffset[nCount] = 0.0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[nCount] = fillerData.dBoltsDiameter + dBoltHoleTolerance;
                        BoltPattern.Hole.VertLength[nCount] = fillerData.dSlotLength;
                        BoltPattern.Hole.HorizOffset[nCount] = 0.0;
                        BoltPattern.Hole.VertOffset[nCount] = fillerData.dSlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[nCount] = fillerData.dBoltsDiameter + dBoltHoleTolerance;
                    BoltPattern.Hole.VertLength[nCount] = fillerData.dBoltsDiameter + dBoltHoleTolerance;
                    BoltPattern.Hole.HorizOffset[nCount] = 0.0;
                    BoltPattern.Hole.VertOffset[nCount] = 0.0;
                }
            }
            dLeftOffset = 0.0;
            dRightOffset = 0.0;
        }

        /// <summary>
        /// Reads every joint parameter into fillerData, passing each call a default from the
        /// defaults provider or a fixed value. C# evaluates default arguments before each call, so
        /// computeDistToGaugeLines4Angles runs on every read. GDDiameter must be read before
        /// IntermedDistCols, whose default depends on it.
        /// </summary>
        private void readFillerData(ref JointFillerData fillerData)
        {
            fillerData.dPlateThickness = (double)Utils.getJointParameter(
                m_joint, "PlateThickness", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
            fillerData.dDistBtwBeams = (double)Utils.getJointParameter(
                m_joint, "DistBtwBeams", 20.0);
            fillerData.dGap = (double)Utils.getJointParameter(
                m_joint, "Gap", 0.0);
            fillerData.nChamfer = (int)Utils.getJointParameter(
                m_joint, "Chamfer", 2);
            fillerData.nGussetPlLayout = (int)Utils.getJointParameter(
                m_joint, "GussetPlLayout", 0);
            fillerData.dProj2PointHeight = (double)Utils.getJointParameter(
                m_joint, "Proj2PointHeight", 0.0);
            fillerData.nGussetPlCentered = (int)Utils.getJointParameter(
                m_joint, "GussetPlCentered", 0);
            fillerData.dGDDiameter = (double)Utils.getJointParameter(
                m_joint, "GDDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            fillerData.sGDBoltsStandard = (string)Utils.getJointParameter(
                m_joint, "GDBoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            fillerData.sGDBoltsMaterial = (string)Utils.getJointParameter(
                m_joint, "GDBoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            fillerData.sGDBoltsSet = (string)Utils.getJointParameter(
                m_joint, "GDBoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            fillerData.nGDNoLines = (int)Utils.getJointParameter(
                m_joint, "GDNoLines", 2);
            fillerData.nGDNoColumns = (int)Utils.getJointParameter(
                m_joint, "GDNoColumns", 1);

            // The defaults for the gusset bolt distances are products of these settings, passed
            // through Utils.roundValueUp with 5.
            double Dx = ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles");
            double D1 = ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Diameter");
            double EdgeDistMin = ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles");
            fillerData.dDistBoltDiag = (double)Utils.getJointParameter(
                m_joint, "DistBoltDiag", Utils.roundValueUp(EdgeDistMin * D1, 5));
            fillerData.dIntermedDistLines = (double)Utils.getJointParameter(
                m_joint, "IntermedDistLines", Utils.roundValueUp(D1 * Dx, 5));
            fillerData.dDistBoltGusset = (double)Utils.getJointParameter(
                m_joint, "DistBoltGusset", Utils.roundValueUp(EdgeDistMin * D1, 5));
            fillerData.dEdgeDist = (double)Utils.getJointParameter(
                m_joint, "EdgeDist", computeDistToGaugeLines4Angles());
            fillerData.dIntermedDistCols = (double)Utils.getJointParameter(
                m_joint, "IntermedDistCols", Utils.roundValueUp(2.0 * fillerData.dGDDiameter, 5));
            fillerData.dProjection1 = (double)Utils.getJointParameter(
                m_joint, "Projection1", 0.0);
            fillerData.dProjection2 = (double)Utils.getJointParameter(
                m_joint, "Projection2", 0.0);
            fillerData.dProjection3 = (double)Utils.getJointParameter(
                m_joint, "Projection3", 20.0);
            fillerData.dProjection4 = (double)Utils.getJointParameter(
                m_joint, "Projection4", 0.0);
            fillerData.dUpperWidth = (double)Utils.getJointParameter(
                m_joint, "UpperWidth", 0.0);
            fillerData.dHeight = (double)Utils.getJointParameter(
                m_joint, "Height", 0.0);
            fillerData.dLowerWidth = (double)Utils.getJointParameter(
                m_joint, "LowerWidth", 0.0);

            // Both weld sizes share the same default from the defaults provider.
            double dfInitialWeldThickness = ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");
            fillerData.nBGConnectionType = (int)Utils.getJointParameter(
                m_joint, "BGConnectionType", 1);
            fillerData.nWeldLocationDiagonalGusset = (int)Utils.getJointParameter(
                m_joint, "DiagGussetWeldLocation", 0);
            fillerData.dBeamGussetWeldTh = (double)Utils.getJointParameter(
                m_joint, "BeamGussetWeldTh", dfInitialWeldThickness);
            fillerData.dDiagGussetWeldTh = (double)Utils.getJointParameter(
                m_joint, "DiagGussetWeldTh", dfInitialWeldThickness);
            fillerData.dWeldLength = (double)Utils.getJointParameter(
                m_joint, "WeldLength", 100.0);

            // The stiffener thickness is read from the parameter named Thickness, with the plate
            // thickness default.
            fillerData.dStiffThickness =  (double)Utils.getJointParameter(
                m_joint, "Thickness", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
            fillerData.nStiffener = (int)Utils.getJointParameter(m_joint, "Stiffener", 0);

            // End-plate (Pg9) parameters. Their layout codes are interpreted by
            // getBoltPatternOnColumn_PlateConnection and by the weld and plate checks.
            fillerData.nCreateEndPlatePg9 = (int)Utils.getJointParameter(m_joint, "CreateEndPlatePg9", 0);
            fillerData.dThicknessPg9 = (double)Utils.getJointParameter(m_joint, "ThicknessPg9", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
            fillerData.nWidthLayoutPg9 = (int)Utils.getJointParameter(m_joint, "WidthLayoutPg9",0);
            fillerData.dWidthPg9 = (double)Utils.getJointParameter(m_joint, "WidthPg9", 0.0);
            fillerData.dWidthOffset1Pg9 = (double)Utils.getJointParameter(m_joint, "WidthOffset1Pg9", 0.0);
            fillerData.dWidthOffset2Pg9 = (double)Utils.getJointParameter(m_joint, "WidthOffset2Pg9", 0.0);
            fillerData.nHeightLayoutPg9 = (int)Utils.getJointParameter(m_joint, "HeightLayoutPg9", 0);
            fillerData.dHeightPg9 = (double)Utils.getJointParameter(m_joint, "HeightPg9", 0.0);
            fillerData.dHeightOffset1Pg9 = (double)Utils.getJointParameter(m_joint, "HeightOffset1Pg9", 0.0);
            fillerData.dHeightOffset2Pg9 = (double)Utils.getJointParameter(m_joint, "HeightOffset2Pg9", 0.0);

            fillerData.nBoltLayout = (int)Utils.getJointParameter(m_joint, "BoltLayout", 0);
            fillerData.nBoltsOnGaugeLine = (int)Utils.getJointParameter(m_joint, "BoltsOnGaugeLine", 1);
            fillerData.dGauge = (double)Utils.getJointParameter(m_joint, "Gauge", 0.0);
            fillerData.dEdgeDistance1 = (double)Utils.getJointParameter(m_joint, "EdgeDistance1",
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wy"));
            fillerData.dEdgeDistance2 = (double)Utils.getJointParameter(m_joint, "EdgeDistance2",
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wy"));
            fillerData.dOffset1 = (double)Utils.getJointParameter(m_joint, "Offset1", 0.0);
            fillerData.nNumberOfBolts = (int)Utils.getJointParameter(m_joint, "NumberOfBolts_New", 2);
            fillerData.dIntermediateDistance = (double)Utils.getJointParameter(m_joint, "IntermediateDistance",
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Dx"));
            fillerData.dEdgeDistance3 = (double)Utils.getJointParameter(m_joint, "EdgeDistance3",
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wy"));
            fillerData.dEdgeDistance4 = (double)Utils.getJointParameter(m_joint, "EdgeDistance4",
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "Pattern_Wy"));
            fillerData.dOffset2 = (double)Utils.getJointParameter(m_joint, "Offset2", 0.0);
            fillerData.dBoltsDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter",
                ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            fillerData.sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            fillerData.sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            fillerData.sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));            
            fillerData.nSlottedParts = (int)Utils.getJointParameter(m_joint, "SlottedParts", 0);
            fillerData.nSlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection", 0);
            fillerData.dSlotOffset = (double)Utils.getJointParameter(m_joint, "SlotOffset", 0.0);
            fillerData.dSlotLength = (double)Utils.getJointParameter(m_joint, "SlotLength",
                2 * ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
        }

        /// <summary>
        /// Resolves each case's brace force P into components at the main-member edge, using the
        /// gusset outline. The angle between the main member axis and the brace axis, folded to at
        /// most 90°, splits P. The distance from the gusset origin to the midpoint of the outline's
        /// first and last vertices is the moment arm.
        /// </summary>
        private void computeGussetEdgeForce(JointFillerData fillerData, JointDesignUtils.RectangularBoltPattern BoltPattern,
            out double[] Vc, out double[] Hc, out double[] Vb, out double[] Hb, out double[] Mc, out double[] Mb)
        {
            Vc = new double[m_sCaseName.Length];
            Vb = new double[m_sCaseName.Length];
            Hc = new double[m_sCaseName.Length];
            Hb = new double[m_sCaseName.Length];
            Mc = new double[m_sCaseName.Length];
            Mb = new double[m_sCaseName.Length];

            IPoint3d gussetOrigin;
            IVector3d xAxis, vDir;
            IAugPolygon3d gussetPoly = CalculateGussetPoly(fillerData, out gussetOrigin, out xAxis, out vDir);
            IPoint3d middlePoint = new DSCGEOMCOMLib.Point3dClass();
            // Midpoint of the outline's first and last vertices.
            Utils.getMiddlePoint(gussetPoly.Vertices[0], gussetPoly.Vertices[(int)(gussetPoly.Vertices.Count - 1)], out middlePoint);
            double dfMomentArm = middlePoint.DistanceTo(gussetOrigin);
            double dfWeldAngle = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.XAxis.GetAngle(xAxis);
            // Folding keeps the angle acute: 120° becomes 60°.
            if (dfWeldAngle > Math.PI / 2)
            {
                dfWeldAngle = Math.PI - dfWeldAngle;
            }
            m_dGussetLengthAtColumn = gussetPoly.Vertices[0].DistanceTo(gussetPoly.Vertices[(int)(gussetPoly.Vertices.Count - 1)]);

            // Example: P = 100 at 30° with an arm of 150 gives V = 86.6, H = 50 and M =
            // 50·150/1000 = 7.5. The c and b arrays receive identical values, and a negative P
            // gives negative components.
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Vc[i] = m_dfP[i] * Math.Cos(dfWeldAngle);
                Vb[i] = m_dfP[i] * Math.Cos(dfWeldAngle);

                Hc[i] = m_dfP[i] * Math.Sin(dfWeldAngle);
                Hb[i] = m_dfP[i] * Math.Sin(dfWeldAngle);

                Mc[i] = Hc[i] * dfMomentArm / 1000.0;
                Mb[i] = Hb[i] * dfMomentArm / 1000.0;
            }
        }

        /// <summary>
        /// Measures the gusset's buckling lengths L1, L2 and L3, the Whitmore length dLWhitmore
        /// and, when stiffeners are present, their widths on both sides, from the model geometry of
        /// both members. Body intersections come from the solid modeler; if those calls throw, the
        /// brace's outer profile polygon placed at its cut end is used instead. All outputs start
        /// at 0 and stay 0 wherever an early return is taken.
        /// </summary>
        private void computeGussetBucklingLengths(JointFillerData fillerData, double dWhitmoreLength, out double dL1, out double dL2, out double dL3, out double dStiff1Width, out double dStiff2Width, out double dLWhitmore)
        {
            dStiff1Width = 0;
            dStiff2Width = 0;
            dLWhitmore = 0;
            dL1 = 0;
            dL2 = 0;
            dL3 = 0;
            IBeam firstEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0];
            IBeam connectedEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1];
            IVector3d axis = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.XAxis;
            IPoint3d pt = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.Origin;
            ICS3d firstBeamOuterMainPt = new DSCGEOMCOMLib.CS3dClass();
            eBeamEnd secBeamEnd = default(eBeamEnd);
            ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).getCutOuterCS(true, firstEl, -1, ref firstBeamOuterMainPt, ref secBeamEnd);
            // dir is the Z axis of the brace's cut coordinate system against the main member.
            IVector3d dir = firstBeamOuterMainPt.ZAxis;
            IPoint3d origin = firstBeamOuterMainPt.Origin;
            // The brace axis is reversed when that cut lies at the brace end.
            if (secBeamEnd == eBeamEnd.eBeamEndEnd)
            {
                axis.Multiply(-1.0);
            }
            IPlane firstPlane = new DSCGEOMCOMLib.planeClass();
            bool isBeamRotated;
            Utils.isMainBeamRotated(connectedEl, firstEl, out isBeamRotated);
            IVector3d vWeb;
            IVector3d sideVector;

            // vWeb and sideVector take the brace's Z and Y axes, swapped when the members are
            // rotated.
            if (!isBeamRotated)
            {
                vWeb = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.ZAxis;
                sideVector = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.YAxis;
            }
            else
            {
                vWeb = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.YAxis;
                sideVector = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.ZAxis;
            }

            IPoint3d gussetOrigin = firstBeamOuterMainPt.Origin;
            IPlane crossSectionPlane = new DSCGEOMCOMLib.planeClass();
            IPoint3d origin2 = new DSCGEOMCOMLib.Point3dClass();
            // Moves the origin back by the gap along the cut normal. Multiplying by −1 and
            // normalising then restores dir to the unit normal, for a positive DistBtwBeams.
            dir.Normalize();
            dir.Multiply(-fillerData.dDistBtwBeams);
            gussetOrigin.Add(dir);
            dir.Multiply(-1);
            dir.Normalize();

            crossSectionPlane.CreateFromPointAndNormal(((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.Origin, firstPlane.Normal);
            IPoint3d SectionMainBox1, SectionMainBox2, SectionMainBox3, SectionMainBox4;
            IVector3d vRes;
            // The four corner reference points of the brace's start section, projected onto the
            // cross-section plane.
            connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisStartLR, out SectionMainBox1, out vRes);
            connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisStartUR, out SectionMainBox2, out vRes);
            connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisStartUL, out SectionMainBox3, out vRes);
            connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisStartLL, out SectionMainBox4, out vRes);
            SectionMainBox1.orthoProject(crossSectionPlane);
            SectionMainBox2.orthoProject(crossSectionPlane);
            SectionMainBox3.orthoProject(crossSectionPlane);
            SectionMainBox4.orthoProject(crossSectionPlane);

            crossSectionPlane.CreateFromPointAndNormal(gussetOrigin, dir);
            IPoint3d middlePoint = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d point0 = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d point1 = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d point2 = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d point3 = new DSCGEOMCOMLib.Point3dClass();

            point0.setFrom(SectionMainBox1);
            point0.Project(crossSectionPlane, dir);
            point1.setFrom(SectionMainBox2);
            point1.Project(crossSectionPlane, dir);
            point2.setFrom(SectionMainBox3);
            point2.Project(crossSectionPlane, dir);
            point3.setFrom(SectionMainBox4);
            point3.Project(crossSectionPlane, dir);

            // The shifted origin only positions the plane. gussetOrigin is then replaced by
            // whichever projected corner lies farthest from its source corner.
            double dfMaxDist = double.MinValue;
            double dCurrDist = SectionMainBox1.DistanceTo(point0);
            if (dfMaxDist < dCurrDist)
            {
                dfMaxDist = dCurrDist;
                gussetOrigin = point0;
            }
            dCurrDist = SectionMainBox2.DistanceTo(point1);
            if (dfMaxDist < dCurrDist)
            {
                dfMaxDist = dCurrDist;
                gussetOrigin = point1;
            }
            dCurrDist = SectionMainBox3.DistanceTo(point2);
            if (dfMaxDist < dCurrDist)
            {
                dfMaxDist = dCurrDist;
                gussetOrigin = point2;
            }
            dCurrDist = SectionMainBox4.DistanceTo(point3);
            if (dfMaxDist < dCurrDist)
            {
                dfMaxDist = dCurrDist;
                gussetOrigin = point3;
            }

            // firstPlane now passes through that corner, and a line from it along the brace axis
            // is intersected with the brace body.
            firstPlane.CreateFromPointAndNormal(gussetOrigin, dir);
            ILine3d myLine = new DSCGEOMCOMLib.Line3dClass();
            myLine.CreateFromVectorAndPoint(gussetOrigin, axis);
            IPoint3d IntersectionPoint = new DSCGEOMCOMLib.Point3dClass();

            // The catch branch below takes over if the modeler's line intersection throws.
            try
            {
                IPoint3dArray EdgesIntersectionPoints = connectedEl.getAstModeler(eBodyContext.eMODSYS).intersectWithLine(myLine);

                if (EdgesIntersectionPoints.Count > 0)
                {
                    double distanceStart = EdgesIntersectionPoints[0].DistanceTo(gussetOrigin);
                    double distanceEnd = EdgesIntersectionPoints[(int)(EdgesIntersectionPoints.Count - 1)].DistanceTo(gussetOrigin);
                    // Of the first and last hits, the one farther from gussetOrigin becomes
                    // IntersectionPoint.
                    if (distanceStart > distanceEnd)
                    {
                        IntersectionPoint.setFrom(EdgesIntersectionPoints[0]);
                    }
                    else
                    {
                        IntersectionPoint.setFrom(EdgesIntersectionPoints[(int)(EdgesIntersectionPoints.Count - 1)]);
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception)
            {
                // Fallback: the outer profile polygon is placed at the brace's cut end, projected
                // onto a plane through gussetOrigin and intersected with the same line. The chosen
                // direction is kept, but its length is replaced by the brace W or H.
                IAugPolygon3d polygon = (IAugPolygon3d)(connectedEl.getProfType().getOuterAugPolygon(true, 0.0001, false, false));
                polygon.TransformBy(connectedEl.getMatSysAsXY2Sys());
                if (secBeamEnd == eBeamEnd.eBeamEndStart)
                {
                    polygon.TransformBy(connectedEl.PhysicalCSStart.Matrix3d);
                }
                else
                {
                    polygon.TransformBy(connectedEl.PhysicalCSEnd.Matrix3d);
                }
                IPlane plane = new DSCGEOMCOMLib.planeClass();
                plane.CreateFromPointAndNormal(gussetOrigin, connectedEl.PhysicalCSMid.XAxis);
                polygon.orthoProject(plane);
                IPoint3dArray intersectPointsArr = polygon.IntersectWithCurve((ICurve3d)myLine);
                if (intersectPointsArr.Count > 0)
                {
                    double distanceStart = intersectPointsArr[(int)(0)].DistanceTo(gussetOrigin);
                    double distanceEnd = intersectPointsArr[(int)(intersectPointsArr.Count - 1)].DistanceTo(gussetOrigin);
                    if (distanceStart > distanceEnd)
                    {
                        IntersectionPoint.setFrom(intersectPointsArr[(int)(0)]);
                    }
                    else
                    {
                        IntersectionPoint.setFrom(intersectPointsArr[(int)(intersectPointsArr.Count - 1)]);
                    }
                }
                else
                {
                    return;
                }

                // Keeps the direction from gussetOrigin to the hit and sets IntersectionPoint at
                // that width from gussetOrigin along it.
                IVector3d middleVec = IntersectionPoint.Subtract(gussetOrigin);
                IVector3d firstBeamDirection = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.YAxis;
                IVector3d firstBeamDirection2 = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.ZAxis;
                IVector3d secondBeamDirection = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.YAxis;
                IVector3d secondBeamDirection2 = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.ZAxis;
                bool dir1Parralel = firstBeamDirection.IsParallelWith(secondBeamDirection);
                bool dir2Parralel = firstBeamDirection.IsParallelWith(secondBeamDirection2);
                double webWidth;

                // W when the brace Y axis is parallel to either cross axis of the main member,
                // otherwise H.
                if (dir1Parralel || dir2Parralel)
                {
                    webWidth = (double)m_ProfilesData[1].W;
                }
                else
                {
                    webWidth = (double)m_ProfilesData[1].H;
                }

                IntersectionPoint.setFrom(gussetOrigin);
                middleVec.Normalize();
                middleVec.Multiply(webWidth);
                IntersectionPoint.Add(middleVec);
            }

            // dir and origin are reset from the cut coordinate system before the main plane is
            // built.
            dir = firstBeamOuterMainPt.ZAxis;
            origin = firstBeamOuterMainPt.Origin;
            middlePoint.orthoProject(firstPlane);

            IPlane mainPlane = new DSCGEOMCOMLib.planeClass();
            IPlane verticalPlane = new DSCGEOMCOMLib.planeClass();

            mainPlane.CreateFromPointAndNormal(origin, dir);
            IVector3d Vec1 = IntersectionPoint.Subtract(gussetOrigin);
            // Unless the chamfer mode is 3 or Projection3 is near zero, IntersectionPoint is
            // pushed by Projection3 along Vec1 projected into the main plane. Multiplying twice by
            // Projection3 cancels its sign, so after normalising, Vec1 points along that direction
            // again.
            if (fillerData.nChamfer != 3 && Math.Abs(fillerData.dProjection3) > 0.000001)
            {
                Vec1.Project(mainPlane);
                Vec1.Normalize();
                Vec1.Multiply(fillerData.dProjection3);
                IntersectionPoint.Add(Vec1);
                Vec1.Multiply(fillerData.dProjection3);
                Vec1.Normalize();
            }
            // verticalPlane passes through IntersectionPoint with Vec1 as its normal.
            verticalPlane.CreateFromPointAndNormal(IntersectionPoint, Vec1);

            IPoint3d point = new DSCGEOMCOMLib.Point3dClass();
            point.setFrom(middlePoint);
            // L1: the point is projected onto the main plane (along the brace axis for chamfer
            // mode 3), then onto the vertical plane and two planes through middlePoint; the
            // remaining distance to middlePoint is L1.
            if (fillerData.nChamfer != 3)
            {
                point.orthoProject(mainPlane);
            }
            else
            {
                point.Project(mainPlane, ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.XAxis);
            }
            point.orthoProject(verticalPlane);
            firstPlane.CreateFromPointAndNormal(middlePoint, axis);
            point.orthoProject(firstPlane);
            firstPlane.CreateFromPointAndNormal(middlePoint, axis.CrossProduct(dir));
            point.orthoProject(firstPlane);
            dL1 = point.DistanceTo(middlePoint);

            IPoint3d point1L3 = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d point2L3 = new DSCGEOMCOMLib.Point3dClass();

            point1L3.setFrom(middlePoint);
            point2L3.setFrom(middlePoint);

            // The Whitmore ends lie half the Whitmore width either side of middlePoint along the
            // brace axis. The last two steps turn axis back into its unit direction.
            axis.Normalize();
            axis.Multiply(dWhitmoreLength / 2);
            point1L3.Add(axis);
            axis.Normalize();
            axis.Multiply(-dWhitmoreLength / 2);
            point2L3.Add(axis);
            axis.Multiply(-1);
            axis.Normalize();

            IPoint3d whitmore1 = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d whitmore2 = new DSCGEOMCOMLib.Point3dClass();

            whitmore1.setFrom(point1L3);
            whitmore2.setFrom(point2L3);

            // L2 is the shorter distance, along dir, from either Whitmore end to the vertical
            // plane; L3 below does the same against the main plane.
            whitmore1.Project(verticalPlane, dir);
            whitmore2.Project(verticalPlane, dir);

            dL2 = Math.Min(point1L3.DistanceTo(whitmore1), point2L3.DistanceTo(whitmore2));

            whitmore1.setFrom(point1L3);
            whitmore2.setFrom(point2L3);

            whitmore1.Project(mainPlane, dir);
            whitmore2.Project(mainPlane, dir);

            dL3 = Math.Min(point1L3.DistanceTo(whitmore1), point2L3.DistanceTo(whitmore2));

            IPoint3d whitmoreOrAxisOrigin = new DSCGEOMCOMLib.Point3dClass();
            // The end closer to the main plane becomes the origin of the Whitmore line.
            if (point1L3.DistanceTo(whitmore1) < point2L3.DistanceTo(whitmore2))
            {
                whitmoreOrAxisOrigin.setFrom(point1L3);
            }
            else
            {
                whitmoreOrAxisOrigin.setFrom(point2L3);
            }

            ILine3d axisLine = new DSCGEOMCOMLib.Line3dClass();
            IVector3d myVec2 = whitmoreOrAxisOrigin.Subtract(middlePoint);
            IPoint3dArray Intersection;
            // dLWhitmore runs from that end, in the direction away from middlePoint, to the first
            // brace body hit after sorting along that direction. If the modeler throws,
            // gussetOrigin and IntersectionPoint are sorted as the candidates instead.
            try
            {
                axisLine.CreateFromVectorAndPoint(whitmoreOrAxisOrigin, myVec2);
                Intersection = connectedEl.getAstModeler(eBodyContext.eMODSYS).intersectWithLine(axisLine);
                if (Intersection.Count > 0)
                {
                    Utils.SortPoints(ref Intersection, myVec2);
                    dLWhitmore = whitmoreOrAxisOrigin.DistanceTo(Intersection[(int)(0)]);
                }
            }
            catch (Exception)
            {
                Intersection = new DSCGEOMCOMLib.Point3dArrayClass();
                Intersection.Add(gussetOrigin);
                Intersection.Add(IntersectionPoint);
                Utils.SortPoints(ref Intersection, myVec2);
                dLWhitmore = whitmoreOrAxisOrigin.DistanceTo(Intersection[(int)(0)]);
            }

            // Stiffener widths are measured only when nStiffener is nonzero; otherwise they stay
            // 0.
            if (fillerData.nStiffener == 0)
                return;
            // The cut coordinate system is queried again, and its reversed Z axis becomes the
            // stiffener reference direction.
            connectedEl.getCutOuterCS(true, firstEl, -1, ref firstBeamOuterMainPt, ref secBeamEnd);
            IVector3d zAxis = firstBeamOuterMainPt.ZAxis;
            zAxis.Multiply(-1);
            zAxis.Normalize();
            IPoint3d startPolyPt;
            IPoint3d endPolyPt;
            // The brace direction runs from its cut end toward its other end.
            if (secBeamEnd == eBeamEnd.eBeamEndEnd)
            {
                startPolyPt = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).EndPoint;
                endPolyPt = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).StartPoint;
            }
            else
            {
                endPolyPt = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).EndPoint;
                startPolyPt = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).StartPoint;
            }
            IVector3d xAxis = endPolyPt.Subtract(startPolyPt);
            xAxis.Normalize();
            IVector3d firstVec, secondVec;
            // Returns with zero stiffener widths when the reversed cut normal is parallel to the
            // brace direction, since no side direction can be formed from them.
            if (!zAxis.IsParallelWith(xAxis))
            {
                firstVec = zAxis.CrossProduct(xAxis);
            }
            else
            {
                return;
            }
            firstVec.Normalize();
            secondVec = firstVec.CrossProduct(xAxis);
            secondVec.Normalize();
            IVector3d yAxis = firstVec.CrossProduct(zAxis);
            yAxis.Normalize();
            IVector3d sectionPlaneNormal = zAxis.CrossProduct(yAxis);
            sectionPlaneNormal.Normalize();
            sectionPlaneNormal.Multiply(-1);
            secondVec.Multiply(-1);
            IPoint3d projectedIntersectionPoint = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d projectedMiddlePoint = new DSCGEOMCOMLib.Point3dClass();
            projectedIntersectionPoint.setFrom(IntersectionPoint);
            projectedMiddlePoint.setFrom(middlePoint);
            projectedIntersectionPoint.orthoProject(verticalPlane);
            projectedMiddlePoint.orthoProject(verticalPlane);
            IVector3d sectionVec = projectedMiddlePoint.Subtract(projectedIntersectionPoint);

            connectedEl.getCutOuterCS(true, firstEl, -1, ref firstBeamOuterMainPt, ref secBeamEnd);
            IVector3d beamZAxis = firstBeamOuterMainPt.ZAxis;
            IVector3d crossSectionPlaneNormal = beamZAxis.CrossProduct(sectionVec);
            IVector3d stiffenerVec = beamZAxis.CrossProduct(xAxis);

            ILine3d stiff = new DSCGEOMCOMLib.Line3dClass();
            // A line through point along sideVector meets the brace body. For a centred gusset,
            // the first hit is moved to the midpoint of the two extreme hits.
            stiff.CreateFromVectorAndPoint(point, sideVector);
            try
            {
                IPoint3dArray Intersections1 = connectedEl.getAstModeler(eBodyContext.eMODENJ).intersectWithLine(stiff);
                if (Intersections1.Count > 0)
                {
                    Utils.SortPoints(ref Intersections1, secondVec);
                    SectionMainBox1 = Intersections1[(int)(0)];
                    SectionMainBox2 = Intersections1[(int)(Intersections1.Count - 1)];

                    IPoint3d copyPt = new DSCGEOMCOMLib.Point3dClass();
                    if (fillerData.nGussetPlCentered != 0)
                    {
                        IVector3d midVec = SectionMainBox1.Subtract(SectionMainBox2);
                        double distBtwPoints = SectionMainBox1.DistanceTo(SectionMainBox2) / 2;
                        midVec.Normalize();
                        midVec.Multiply(-distBtwPoints);
                        SectionMainBox1.Add(midVec);
                    }

                    // The start point is projected onto a plane through the main member origin,
                    // and a new line from it meets the main member body. The distances from that
                    // point to the two extreme hits are the stiffener widths before the plate is
                    // deducted.
                    crossSectionPlane.CreateFromPointAndNormal(((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.Origin, vWeb);
                    SectionMainBox1.Project(crossSectionPlane, dir);
                    copyPt.setFrom(SectionMainBox1);
                    IAstModeler modeler = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).getAstModeler(eBodyContext.eMODSYS);
                    stiff.CreateFromVectorAndPoint(SectionMainBox1, sideVector);
                    Intersections1 = modeler.intersectWithLine(stiff);
                    if (Intersections1.Count > 0)
                    {
                        Utils.SortPoints(ref Intersections1, secondVec);
                        SectionMainBox1 = Intersections1[(int)(0)];
                        SectionMainBox2 = Intersections1[(int)(Intersections1.Count - 1)];
                        dStiff1Width = SectionMainBox1.DistanceTo(copyPt);
                        dStiff2Width = SectionMainBox2.DistanceTo(copyPt);
                        // A centred gusset takes half the plate thickness off each side; otherwise
                        // the full thickness comes off side 1. nStiffener 1 keeps only side 1, and
                        // 2 keeps only side 2. Example: hits at 95 and 95 with a plate of 10 give
                        // 90 and 90 when centred, or 85 and 95 otherwise with both sides kept.
                        if (fillerData.nGussetPlCentered != 0)
                        {
                            dStiff1Width = dStiff1Width - fillerData.dPlateThickness / 2;
                            dStiff2Width = dStiff2Width - fillerData.dPlateThickness / 2;
                            if (fillerData.nStiffener == 1)
                            {
                                dStiff2Width = 0;
                            }
                            else if (fillerData.nStiffener == 2)
                            {
                                dStiff1Width = 0;
                            }
                        }
                        else
                        {
                            if (fillerData.nStiffener == 1)
                            {
                                dStiff2Width = 0;
                                dStiff1Width = dStiff1Width - fillerData.dPlateThickness;
                            }
                            else if (fillerData.nStiffener == 2)
                            {
                                dStiff1Width = 0;
                            }
                            else
                            {
                                dStiff1Width = dStiff1Width - fillerData.dPlateThickness;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Fallback: the widths are measured from the projected start point to two points
                // lying half the main member's W or H either side of its origin along sideVector,
                // then trimmed by the same plate rules.
                IAugPolygon3d polygon = (IAugPolygon3d)(connectedEl.getProfType().getOuterAugPolygon(true, 0.0001, false, false));
                polygon.TransformBy(connectedEl.getMatSysAsXY2Sys());
                if (secBeamEnd == eBeamEnd.eBeamEndStart)
                {
                    polygon.TransformBy(connectedEl.PhysicalCSStart.Matrix3d);
                }
                else
                {
                    polygon.TransformBy(connectedEl.PhysicalCSEnd.Matrix3d);
                }
                IPlane plane = new DSCGEOMCOMLib.planeClass();
                plane.CreateFromPointAndNormal(point, sideVector);
                stiff.CreateFromVectorAndPoint(point, sideVector);
                polygon.orthoProject(plane);
                IPoint3dArray intersectPointsArr = polygon.IntersectWithCurve((ICurve3d)stiff);
                if (intersectPointsArr.Count > 0)
                {
                    Utils.SortPoints(ref intersectPointsArr, stiffenerVec);
                    SectionMainBox1 = intersectPointsArr[(int)(0)];
                    SectionMainBox2 = intersectPointsArr[(int)(intersectPointsArr.Count - 1)];

                    IPoint3d copyPt = new DSCGEOMCOMLib.Point3dClass();
                    if (fillerData.nGussetPlCentered != 0)
                    {
                        IVector3d midVec = SectionMainBox1.Subtract(SectionMainBox2);
                        double distBtwPoints = SectionMainBox1.DistanceTo(SectionMainBox2) / 2;
                        midVec.Normalize();
                        midVec.Multiply(-distBtwPoints);
                        SectionMainBox1.Add(midVec);
                    }

                    crossSectionPlane.CreateFromPointAndNormal(((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.Origin, vWeb);
                    SectionMainBox1.Project(crossSectionPlane, dir);
                    copyPt.setFrom(SectionMainBox1);

                    pt = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.Origin;
                    IVector3d firstBeamDirection = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.YAxis;
                    IVector3d firstBeamDirection2 = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1]).PhysicalCSMid.ZAxis;
                    IVector3d secondBeamDirection = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.YAxis;
                    IVector3d secondBeamDirection2 = ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.ZAxis;
                    bool dir1Parralel = secondBeamDirection.IsParallelWith(firstBeamDirection);
                    bool dir2Parralel = secondBeamDirection.IsParallelWith(firstBeamDirection2);
                    double webWidth;

                    // W when the main member's Y axis is parallel to either cross axis of the
                    // brace, otherwise H.
                    if (dir1Parralel || dir2Parralel)
                    {
                        webWidth = (double)m_ProfilesData[0].W;
                    }
                    else
                    {
                        webWidth = (double)m_ProfilesData[0].H;
                    }

                    IPlane myExtrudePlane = new DSCGEOMCOMLib.planeClass();
                    myExtrudePlane.CreateFromPointAndNormal(SectionMainBox1, ((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0]).PhysicalCSMid.XAxis);
                    pt.orthoProject(myExtrudePlane);

                    IPoint3d linePt1 = new DSCGEOMCOMLib.Point3dClass();
                    IPoint3d linePt2 = new DSCGEOMCOMLib.Point3dClass();

                    linePt1.setFrom(pt);
                    linePt2.setFrom(pt);

                    // The two candidate points lie half that width either side of the main member
                    // origin, projected onto the plane through the start point.
                    sideVector.Normalize();
                    sideVector.Multiply(webWidth / 2);
                    linePt1.Add(sideVector);
                    sideVector.Multiply(-1);
                    linePt2.Add(sideVector);

                    IPoint3dArray IntersectionPoints = new DSCGEOMCOMLib.Point3dArrayClass();
                    IntersectionPoints.Add(linePt2);
                    IntersectionPoints.Add(linePt1);
                    sideVector.Multiply(-1);
                    Utils.SortPoints(ref IntersectionPoints, stiffenerVec);
                    SectionMainBox1 = IntersectionPoints[(int)(0)];
                    SectionMainBox2 = IntersectionPoints[1];

                    dStiff1Width = SectionMainBox1.DistanceTo(copyPt);
                    dStiff2Width = SectionMainBox2.DistanceTo(copyPt);
                    if (fillerData.nGussetPlCentered != 0)
                    {
                        dStiff1Width = dStiff1Width - fillerData.dPlateThickness / 2;
                        dStiff2Width = dStiff2Width - fillerData.dPlateThickness / 2;
                        if (fillerData.nStiffener == 1)
                        {
                            dStiff2Width = 0;
                        }
                        else if (fillerData.nStiffener == 2)
                        {
                            dStiff1Width = 0;
                        }
                    }
                    else
                    {
                        if (fillerData.nStiffener == 1)
                        {
                            dStiff2Width = 0;
                            dStiff1Width = dStiff1Width - fillerData.dPlateThickness;
                        }
                        else if (fillerData.nStiffener == 2)
                        {
                            dStiff1Width = 0;
                        }
                        else
                        {
                            dStiff1Width = dStiff1Width - fillerData.dPlateThickness;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Computes the default EdgeDist for the brace bolts from the brace profile geometry. It
        /// works out how the members are oriented, then measures from a reference corner of the
        /// brace to its gauge line when draft lines exist and the result points in the expected
        /// direction. Otherwise it returns half the distance between two reference corners.
        /// </summary>
        private double computeDistToGaugeLines4Angles()
        {
            double dWhitmorInitialOrigin = 0.0;
            IBeam firstEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0];
            IBeam connectedEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1];
            ICS3d firstCS = firstEl.PhysicalCSStart;
            ICS3d secondCS = connectedEl.PhysicalCSStart;
            ICS3d firstBeamOuterMainPt = new DSCGEOMCOMLib.CS3dClass();
            IVector3d axis, axis2;
            IVector3d dir = firstCS.XAxis;
            IVector3d vWeb = firstCS.XAxis;
            IVector3d sideVector = firstCS.YAxis;
            IVector3d thickness = firstCS.ZAxis;
            IVector3d crossSectiondir = new DSCGEOMCOMLib.Vector3dClass();
            IVector3d dir2 = connectedEl.PhysicalCSStart.XAxis;
            IVector3d sideVector2 = connectedEl.PhysicalCSStart.YAxis;
            IVector3d thickness2 = connectedEl.PhysicalCSStart.ZAxis;

            eBeamEnd secBeamEnd = default(eBeamEnd);

            connectedEl.getCutOuterCS(false, firstEl, -1, ref firstBeamOuterMainPt, ref secBeamEnd);

            if (secBeamEnd == eBeamEnd.eBeamEndEnd)
            {
                dir2.Multiply(-1.0);
            }
            IPoint3d origin = firstBeamOuterMainPt.Origin;
            // crossSectiondir is normal to both member axes, and dir2 is rebuilt perpendicular to
            // the main axis within their common plane.
            crossSectiondir = dir.CrossProduct(dir2);
            dir2 = dir.CrossProduct(crossSectiondir);

            IPlane projPlane = new DSCGEOMCOMLib.planeClass();
            IPlane projPlane2 = new DSCGEOMCOMLib.planeClass();

            //Main beam test to find gauge lines direction (along Z or along Y)
            projPlane.CreateFromPointAndNormal(origin, dir2);
            // The members count as rotated when the main member's side axis, projected onto that
            // plane, is parallel to crossSectiondir. This choice picks which brace axes and
            // reference corners are used below.
            sideVector.Project(projPlane);
            bool isbeamsRotated = sideVector.IsParallelWith(crossSectiondir);
            sideVector = secondCS.YAxis;

            // Draft lines of the brace profile, transformed into model space through the profile
            // box and the brace's mid coordinate system.
            IPoint3dArray flangeLines = connectedEl.getProfType().getDraftLines();
            int nNumberOfLines = flangeLines.Count;
            for (int i = 0; i < nNumberOfLines; ++i)
            {
                IPoint3d myPt = new DSCGEOMCOMLib.Point3dClass();
                myPt = flangeLines[i];
                IMatrix3d matrixToBox = connectedEl.getMatSysAsXY2Sys();
                myPt.TransformBy(matrixToBox);
                IMatrix3d matrixToErection = connectedEl.PhysicalCSMid.Matrix3d;
                myPt.TransformBy(matrixToErection);
            }

            IVector3d vRes = new DSCGEOMCOMLib.Vector3dClass();
            IPlane planeOnMiddleLine = new DSCGEOMCOMLib.planeClass();
            IPlane planeOnMiddleThickness = new DSCGEOMCOMLib.planeClass();
            IPoint3d KHighLeft, KHighRight, KLowLeft;
            // KLowLeft comes from the brace's HFlangeReference axis. The middle-line and
            // middle-thickness planes use the brace's Z or Y axis depending on the rotation test.
            connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_HFlangeReference, out KLowLeft, out vRes);
            if (isbeamsRotated)
            {
                connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisUpperR, out KHighRight, out vRes);
                planeOnMiddleLine.CreateFromPointAndNormal(KHighRight, thickness2);
                connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisUpperL, out KHighRight, out vRes);
                planeOnMiddleThickness.CreateFromPointAndNormal(KLowLeft, sideVector2);
            }
            else
            {
                connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisUpperR, out KHighRight, out vRes);
                planeOnMiddleLine.CreateFromPointAndNormal(KHighRight, sideVector2);
                connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisStartUR, out KHighRight, out vRes);
                planeOnMiddleThickness.CreateFromPointAndNormal(KLowLeft, thickness2);
            }
            // The default vector between the two reference corners; it is replaced by the
            // gauge-based vector when draft lines exist.
            vRes = KHighRight.Subtract(KLowLeft);
            // Gauge points beyond the middle-line plane are kept, the highest one along vRes is
            // chosen and projected onto a plane normal to the main axis, and the vector from it to
            // KLowLeft is measured.
            if (nNumberOfLines > 0)
            {
                IPoint3dArray pGaugeLinePoints;
                splitGaugePoints(flangeLines, KLowLeft, planeOnMiddleLine, out pGaugeLinePoints);
                getHighestPt(pGaugeLinePoints , vRes,out KHighRight);
                projPlane2.CreateFromPointAndNormal(KLowLeft, dir);
                KHighRight.Project(projPlane2, dir);
                vRes = KLowLeft.Subtract(KHighRight);
            }
            vRes.Project(planeOnMiddleThickness);
            bool isParalell;
            if (isbeamsRotated)
            {
                isParalell = vRes.IsParallelWith(sideVector2);
            }
            else
            {
                isParalell = vRes.IsParallelWith(thickness2);
            }
            // When the measurement is parallel to the expected brace axis, its length is returned;
            // otherwise half the reference-corner distance is returned.
            if (isParalell)
            {
                dWhitmorInitialOrigin = vRes.Length;
            }
            else
            {
                if (isbeamsRotated)
                {
                    connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisUpperL, out KHighRight, out vRes);
                }
                else
                {
                    connectedEl.getRefAxisWCS(eProfRefAxis.ePROF_RefAxisStartUR, out KHighRight, out vRes);
                }

                vRes = KHighRight.Subtract(KLowLeft);
                dWhitmorInitialOrigin = vRes.Length;
                dWhitmorInitialOrigin *= 0.5;
            }
            return dWhitmorInitialOrigin;
        }

        /// <summary>
        /// Keeps the points that pointsOnSameSideOfPlane does not place on ptKLowLeft's side of
        /// plSplit.
        /// </summary>
        private void splitGaugePoints(IPoint3dArray ptsGauge, IPoint3d ptKLowLeft, IPlane plSplit, out IPoint3dArray ptsGaugeSplitted)
        {
            ptsGaugeSplitted = new DSCGEOMCOMLib.Point3dArrayClass();
            int nCountPts = ptsGauge.Count;
            for (int i = 0; i < nCountPts; i++)
            {
                IPoint3d pNodeGaugeLinePoint = ptsGauge[i];
                bool bPointsOnSameSide;
                pointsOnSameSideOfPlane(plSplit, ptKLowLeft, pNodeGaugeLinePoint, out bPointsOnSameSide);
                if (!bPointsOnSameSide)
                {
                    ptsGaugeSplitted.Add(pNodeGaugeLinePoint);
                }
            }
        }

        /// <summary>
        /// Compares the offset vectors from each point to its orthogonal projection on the plane;
        /// codirectional within 0.001 counts as the same side.
        /// </summary>
        private void pointsOnSameSideOfPlane(IPlane plane, IPoint3d pt1, IPoint3d pt2, out bool bPointsOnSameSide)
        {
            IVector3d vRes = new DSCGEOMCOMLib.Vector3dClass();
            IVector3d vRes2 = new DSCGEOMCOMLib.Vector3dClass();
            IPoint3d pt1Project = new DSCGEOMCOMLib.Point3dClass();
            IPoint3d pt2Project = new DSCGEOMCOMLib.Point3dClass();
            pt1Project.setFrom(pt1);
            pt2Project.setFrom(pt2);
            pt1Project.orthoProject(plane);
            pt2Project.orthoProject(plane);
            vRes = pt1.Subtract(pt1Project);
            vRes2 = pt2.Subtract(pt2Project);
            if (vRes.IsCodirectionalWithTol(vRes2, 0.001))
            {
                bPointsOnSameSide = true;
            }
            else
            {
                bPointsOnSameSide = false;
            }

        }

        /// <summary>
        /// Copies the points, sorts the copies with Utils.SortPoints along the vector and returns
        /// the first one, so the input array keeps its order.
        /// </summary>
        private void getHighestPt(IPoint3dArray points, IVector3d vector, out IPoint3d ptHighest)
        {
            ptHighest = new DSCGEOMCOMLib.Point3dClass();
            IPoint3dArray pointsArr = new DSCGEOMCOMLib.Point3dArrayClass();
            int nCountPts = points.Count;
            for (int i = 0; i < nCountPts; i++)
            {
                IPoint3d point = points[i];
                IPoint3d copyPt = new DSCGEOMCOMLib.Point3dClass();
                copyPt.setFrom(point);
                pointsArr.Add(copyPt);
            }
            Utils.SortPoints(ref pointsArr, vector);
            ptHighest = pointsArr[0];
        }

        /// <summary>
        /// Splits a two-column end-plate bolt pattern into a moment group and a shear group. Row
        /// positions are measured from the first row. The rows up to the centroid of all rows form
        /// the moment group and the rest form the shear group, and the output is the distance
        /// between the two groups' centroids. Example: four rows at 75 give centroid 112.5, groups
        /// of 2 and 2, centroids 37.5 and 187.5, a lever arm of 150, and counts of 4 and 4.
        /// </summary>
        private void computeBoltData4ColumnFlange_BeamSituation(JointDesignUtils.RectangularBoltPattern BoltPattern,
            out double dfDistBtwWeightCenters, out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts)
        {
            dfDistBtwWeightCenters = 0;
            nNumberOfMomentCapableBolts = 0;
            nNumberOfShearCapableBolts = 0;
            // Holds only the inner spacings, skipping the two end distances: at most 20 spacings,
            // that is 21 rows.
            double[] originalIntermedDist = new double[20];
            // The row array has one more entry than there are rows.
            int nLinesNo = BoltPattern.IntermedDistRows.Length - 1;
            double fOtherDist = 0.0;
            for (int i = 1; i < (BoltPattern.IntermedDistRows.Length - 1); ++i)
            {
                originalIntermedDist[i - 1] = BoltPattern.IntermedDistRows[i];
                fOtherDist += BoltPattern.IntermedDistRows[i];
            }
            double dfWeightingCenter = 0;
            double dprevdist = 0;
            double dCurrDist = 0;
            // Sums the row positions measured from the first row; dividing by the row count gives
            // the centroid. Four rows at 75: 0 + 75 + 150 + 225 = 450, so the centroid is 112.5.
            for (int i = 0; i < (nLinesNo - 1); ++i)
            {
                dfWeightingCenter += originalIntermedDist[i] + dprevdist;
                dprevdist += originalIntermedDist[i];
            }
            dfWeightingCenter /= nLinesNo;
            double dfOtherCenterDist = 0;
            double dfDistToCenter = 0;
            double dfDistToCenterTempVar = 0;
            bool bCenterInSpace = false;
            dprevdist = 0;
            // Walks down the rows until the cumulative position reaches the centroid. The rows
            // before that point form the moment group, and dfDistToCenter keeps the sum of their
            // positions.
            for (int i = 0; i < (nLinesNo - 1); i++)
            {
                dfDistToCenterTempVar = dfDistToCenter;
                dfDistToCenter += originalIntermedDist[i] + dprevdist;
                dprevdist += originalIntermedDist[i];
                if (dprevdist > dfWeightingCenter || Utils.Equals(dprevdist, dfWeightingCenter))
                {
                    dfDistToCenter = dfDistToCenterTempVar;
                    nNumberOfMomentCapableBolts = i + 1;

                    // When the reached row position equals that sum, bCenterInSpace removes one
                    // row from the shear group.
                    if (!Utils.Equals(dprevdist, dfDistToCenter))
                        break;
                    bCenterInSpace = true;
                    break;
                }
            }
            // Mean position of the moment rows, measured from the first row.
            dfDistToCenter /= nNumberOfMomentCapableBolts;
            dfOtherCenterDist = 0;
            dprevdist = 0;
            nNumberOfShearCapableBolts = nLinesNo - nNumberOfMomentCapableBolts;
            if (bCenterInSpace)
                nNumberOfShearCapableBolts = nNumberOfShearCapableBolts - 1;
            // Mean distance of the shear rows, measured back from the last row.
            for (int i = nLinesNo - 2; i >= nLinesNo - nNumberOfShearCapableBolts; i--)
            {
                dfOtherCenterDist += originalIntermedDist[i] + dprevdist;
                dprevdist += originalIntermedDist[i];
            }
            dfOtherCenterDist /= nNumberOfShearCapableBolts;
            // Lever arm = distance from first to last row, minus both group offsets.
            dfDistBtwWeightCenters = fOtherDist - dfDistToCenter - dfOtherCenterDist;
            // Two bolts per row.
            nNumberOfMomentCapableBolts = nNumberOfMomentCapableBolts * 2;
            nNumberOfShearCapableBolts = nNumberOfShearCapableBolts * 2;
        }

        /// <summary>
        /// Switches the gusset bolt standard, material, set and diameter and the gap to their
        /// situation values through Utils.useSituationParameter, then re-reads them. The string
        /// defaults are the values already in fillerData.
        /// </summary>
        private void setSituationPresizeValues(ref JointFillerData fillerData)
        {
            Utils.useSituationParameter(m_joint, "GDBoltsStandard");
            Utils.useSituationParameter(m_joint, "GDBoltsMaterial");
            Utils.useSituationParameter(m_joint, "GDBoltsSet");
            Utils.useSituationParameter(m_joint, "GDDiameter");
            Utils.useSituationParameter(m_joint, "DistBtwBeams");
            // The diameter default comes from the defaults provider again, not from the earlier
            // read.
            fillerData.dGDDiameter = (double)Utils.getJointParameter(m_joint, "GDDiameter",
                ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            fillerData.sGDBoltsStandard = (string)Utils.getJointParameter(m_joint, "GDBoltsStandard", fillerData.sGDBoltsStandard);
            fillerData.sGDBoltsMaterial = (string)Utils.getJointParameter(m_joint, "GDBoltsMaterial", fillerData.sGDBoltsMaterial);
            fillerData.sGDBoltsSet = (string)Utils.getJointParameter(m_joint, "GDBoltsSet", fillerData.sGDBoltsSet);
            fillerData.dDistBtwBeams = (double)Utils.getJointParameter(
                m_joint, "DistBtwBeams", 20.0);
        }

        /// <summary>
        /// Loads every field the checks read: configuration data overridden by the joint's module
        /// data, the standard, report formats, thread condition, design system and electrode
        /// strength, then the load cases and forces, the cut coordinate system, both profiles and
        /// the plate material. bShowLoadCaseName reports whether case names belong in the report.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sWeldElectrode;
            int nNAStandard, nUseUFLStatus, nReactionDetermination, nMomentType;
            AstorJointsCalculation.Instance.getConfigurationData(
                1, out sWeldElectrode, out nNAStandard, out m_nDefaultUniformLoad, out nUseUFLStatus, out nMomentType, out m_nBoltCheckMethod);

            // Each setting is read from the joint's module data, with the configuration value as
            // its starting value.
            nNAStandard =  (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUseUFLStatus = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUseUFLStatus);
            sWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sWeldElectrode);
            int nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            // The configuration's bolt check method seeds the stored value on first use.
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat",
                ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // Integer codes map to enum values, with 0 giving threads included, TXT conclusion,
            // LRFD and DOC detailed report; any other value picks the alternative.
            if (nBoltThreadCondition == 0)
            {
                m_BoltThreadCondition = eBoltThreadCondition.eThreadsIncluded;
            }
            else
            {
                m_BoltThreadCondition = eBoltThreadCondition.eThreadsExcluded;
            }

            if (nConclusionReportFormat == 0)
            {
                m_ConclusionReportFormat = eTextReportFormat.TXT;
            }
            else
            {
                m_ConclusionReportFormat = eTextReportFormat.LONG;
            }

            if (nNAStandard == 0)
            {
                m_NAStandard = NAStandard.LRFD;
            }
            else
            {
                m_NAStandard = NAStandard.ASD;
            }

            if (nReportFormat == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.DOC;
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.HTML;
            }

            // Starts as Metric before Utils.getDesignSystem sets it from the joint.
            m_DesignSystem = DesignSystem.Metric;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            m_dfFEXX = Utils.getFEXXValue(sWeldElectrode);

            // Automatic values default to 1 unless the joint uses detailed torsors; the stored
            // AutomaticValues value then takes precedence.
            int nUseSelectedCase = 1;
            if (m_joint.UseDetailedTorsors)
            {
                nUseSelectedCase = 0;
            }

            nUseSelectedCase = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "AutomaticValues", nUseSelectedCase);

            double dfL2, dfL3, dfL4;
            // Computes the uniform-load efforts between the two members; dfL4 becomes the
            // automatic brace force.
            Utils.getBeamUniformLoadEffort((IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0],
                    (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1], m_NAStandard, out m_dfTRPlastic,
                    out m_dfTRElastic, out m_dfVR, out dfL2, out dfL3, out dfL4);

            // Automatic mode gives one case with no shear and dfL4 as the brace force;
            // m_sCaseName[0] stays null.
            if (1 == nUseSelectedCase)
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_sCaseName = new string[1];
                m_dfV[0] = 0.0;
                m_dfP[0] = dfL4;
            }
            else
            {
                bShowLoadCaseName = true;
                double[] d;
                // Otherwise the load cases and forces come from the module's loading cases. A
                // single case whose name starts with SimpleMax is shown without its name.
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this),
                 m_joint.UseDetailedTorsors, out d, out m_dfP, out m_dfV, out m_sCaseName);

                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
            }

            IBeam firstEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[0];
            IBeam connectedEl = (IBeam)((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects)[1];
            eBeamEnd secBeamEnd = default(eBeamEnd);
            IPoint3d pt;
            // Fills m_JointCS, whose origin is where the brace profile data are sampled.
            connectedEl.getCutOuterCS(true, firstEl, -1, ref m_JointCS, ref secBeamEnd);
            Utils.getIntersectionPoint((IAstObjectsArr)((StressModuleJoint)m_joint).InputObjects, out pt);

            m_ProfilesData = new JointDesignUtils.ProfileData[2];
            m_ProfilesData[0] = new JointDesignUtils.ProfileData(firstEl, pt);
            m_ProfilesData[1] = new JointDesignUtils.ProfileData(connectedEl, m_JointCS.Origin);

            // The plate material starts as the default, and only a check replaces it with the
            // material of the first created object whose role starts with Gusset.
            m_PlateMaterial = new JointDesignUtils.Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            if (bUsedForChecking)
            {
                for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                {
                    if (m_joint.CreatedObjects[i].RoleObject.Name.ToString().StartsWith("Gusset"))
                    {
                        m_PlateMaterial = new JointDesignUtils.Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the gusset outline in model space. From the main member's face point it steps
        /// along the brace axis to the gusset origin and spans the brace depth across it. It then
        /// extends along the brace by the bolt group or weld length and widens by Projection1 and
        /// Projection2. nChamfer 0 to 4 selects the corner shape, any other value leaves the
        /// outline empty, and an end plate shifts the face vertices by its thickness.
        /// </summary>
        private IAugPolygon3d CalculateGussetPoly(JointFillerData fillerData, out IPoint3d ptOrig, out IVector3d xAxis, out IVector3d vDir)
        {
            IBeam firstEl = (IBeam)(((IStressModuleJoint)m_joint).InputObjects[0]);
            IBeam connectedEl = (IBeam)(((IStressModuleJoint)m_joint).InputObjects[1]);

            IPlane BeamFacePlane;
            // BeamFacePlane comes from Utils.getBeamFacePlane, and xAxis is the brace's axis
            // direction at its PointOnPlane.
            Utils.getBeamFacePlane(firstEl, connectedEl, out BeamFacePlane);
            Utils.getAxisDirWithRefPoint(BeamFacePlane.PointOnPlane, connectedEl, out xAxis);
            bool bIsWebInPlane;
            Utils.isMainBeamRotated(connectedEl, firstEl, out bIsWebInPlane);

            vDir = new DSCGEOMCOMLib.Vector3dClass();
            // vDir spans the brace depth: the Z axis with H when bIsWebInPlane is false, the Y
            // axis with W when it is true.
            if (!bIsWebInPlane)
            {
                vDir.setFrom(connectedEl.PhysicalCSMid.ZAxis);
            }
            else
            {
                vDir.setFrom(connectedEl.PhysicalCSMid.YAxis);
            }

            IPoint3d pt0, LeftPt, RightPt;
            firstEl.getCSAtPoint(BeamFacePlane.PointOnPlane);
            double dAngle = firstEl.PhysicalCSMid.XAxis.GetAngle(xAxis);
            if (dAngle > Math.PI)
            {
                dAngle = xAxis.GetAngle(firstEl.PhysicalCSMid.XAxis);
            }

            double dFirstDim = 0;
            double dOriginalOrigin = 0;
            if (!bIsWebInPlane)
            {
                dOriginalOrigin = (double)m_ProfilesData[1].H;
            }
            else
            {
                dOriginalOrigin = (double)m_ProfilesData[1].W;
            }
            // Distance from the face point to the gusset origin along the brace: the gap alone at
            // 90°, otherwise gap/sin plus half the depth over tan. Example: 60°, gap 20 and depth
            // 200 give 23.1 + 57.7 ≈ 80.8. Angles above 90° use the supplement.
            if (dAngle == Math.PI / 2)
            {
                dFirstDim = fillerData.dDistBtwBeams;
            }
            else if (dAngle < Math.PI / 2)
            {
                dFirstDim = fillerData.dDistBtwBeams / Math.Sin(dAngle) + (dOriginalOrigin / (2 * Math.Tan(dAngle)));
            }
            else if (dAngle > Math.PI / 2)
            {
                dFirstDim = fillerData.dDistBtwBeams / Math.Sin(Math.PI - dAngle) + (dOriginalOrigin / (2 * Math.Tan(Math.PI - dAngle)));
            }

            // ptOrig is the gusset origin on the brace axis, and LeftPt and RightPt sit half the
            // depth either side of it.
            Utils.movePoint(BeamFacePlane.PointOnPlane, xAxis, dFirstDim, out ptOrig);
            Utils.movePoint(ptOrig, vDir, dOriginalOrigin / 2, out LeftPt);
            Utils.movePoint(ptOrig, vDir, -(dOriginalOrigin / 2), out RightPt);
            IPlane vDirPlane = new DSCGEOMCOMLib.planeClass();
            IPoint3d verticalPointOnPlane;
            IVector3d verticalNormal;

            // LeftPt becomes whichever side point is closer to the face plane, swapping the two if
            // needed, and vDir points toward it.
            if (BeamFacePlane.get_DistanceTo(LeftPt) < BeamFacePlane.get_DistanceTo(RightPt))
            {
                vDir = LeftPt.Subtract(ptOrig);
            }
            else
            {
                vDir = RightPt.Subtract(ptOrig);
                IPoint3d temp = new DSCGEOMCOMLib.Point3dClass();
                temp.setFrom(LeftPt);
                LeftPt.setFrom(RightPt);
                RightPt.setFrom(temp);
            }

            // vDirPlane is normal to the brace axis through ptOrig; each mode below translates it
            // along the brace to the end of the bolt group or weld.
            vDirPlane.CreateFromPointAndNormal(ptOrig, xAxis);
            IVector3d vertNormal = xAxis.CrossProduct(vDir);

            IPlane horizontalPlane = new DSCGEOMCOMLib.planeClass();
            horizontalPlane.CreateFromPointAndNormal(firstEl.PhysicalCSMid.Origin, vertNormal);
            IVector3d vPlProject = new DSCGEOMCOMLib.Vector3dClass();
            vPlProject.setFrom(BeamFacePlane.Normal);
            vPlProject.Project(horizontalPlane);
            // Direction of the line where the gusset plane meets the face plane: perpendicular
            // both to the gusset normal xAxis×vDir and to the face normal. vPlProject is the face
            // normal's component within the gusset plane.
            IVector3d verticalProjectionVec = xAxis.CrossProduct(vDir).CrossProduct(BeamFacePlane.Normal);

            // Gusset length along the brace: end distance, line spacings and gusset distance, e.g.
            // 40 + 2·75 + 40 = 230 for three lines. A welded brace uses WeldLength.
            double dDimNotNecessary = 0.0;
            if (fillerData.nGDNoLines != 0)
            {
                dDimNotNecessary += fillerData.dDistBoltDiag + ((fillerData.nGDNoLines - 1) * fillerData.dIntermedDistLines) + fillerData.dDistBoltGusset;
            }
            else
            {
                dDimNotNecessary += fillerData.dWeldLength;
            }

            IAugPolygon3d gussetPoly = new DSCGEOMCOMLib.AugPolygon3dClass();
            switch (fillerData.nChamfer)
            {
                // Four vertices: LeftPt on the face, RightPt, a point offset from point3 by the
                // LeftPt–RightPt distance, and point3 on the face, offset by Projection3 along the
                // face direction.
                case 0:
                    {
                        IPoint3d point3 = new DSCGEOMCOMLib.Point3dClass();
                        point3.setFrom(RightPt);
                        Utils.movePoint(point3, verticalProjectionVec, -(fillerData.dProjection3), out point3);
                        point3.Project(BeamFacePlane, vPlProject);
                        // Both side points are carried along the brace axis to the far end, then
                        // widened across it by Projection1 and Projection2.
                        vDirPlane.Translate(dDimNotNecessary);
                        LeftPt.Project(vDirPlane, xAxis);
                        RightPt.Project(vDirPlane, xAxis);
                        Utils.movePoint(LeftPt, vDir, (fillerData.dProjection1), out LeftPt);
                        Utils.movePoint(RightPt, vDir, (-(fillerData.dProjection2)), out RightPt);
                        LeftPt.Project(BeamFacePlane, vPlProject);
                        IPlane pl1 = new DSCGEOMCOMLib.planeClass();
                        pl1.CreateFromPointAndNormal(LeftPt, verticalProjectionVec);
                        IPlane pl2 = new DSCGEOMCOMLib.planeClass();
                        pl2.CreateFromPointAndNormal(RightPt, vPlProject);
                        // RightPt becomes the meeting point of three planes: through LeftPt normal
                        // to the face direction, the gusset plane, and through RightPt normal to
                        // vPlProject.
                        pl1.intersectWithPlanes(horizontalPlane, pl2, ref RightPt);
                        IPoint3d lastpoint;
                        Utils.movePoint(point3, vPlProject, RightPt.DistanceTo(LeftPt), out lastpoint);
                        // With an end plate, the face plane is moved by the plate thickness and
                        // the face vertices are re-projected onto it, so the gusset stops at the
                        // plate.
                        if (fillerData.nCreateEndPlatePg9 != 0)
                        {
                            BeamFacePlane.Translate(fillerData.dThicknessPg9);
                            LeftPt.Project(BeamFacePlane, vPlProject);
                            point3.Project(BeamFacePlane, vPlProject);
                        }
                        gussetPoly.AppendVertex(LeftPt);
                        gussetPoly.AppendVertex(RightPt);
                        gussetPoly.AppendVertex(lastpoint);
                        gussetPoly.AppendVertex(point3);
                        break;
                    }
                // Five vertices with a chamfered corner: pointToIntersect is RightPt moved onto
                // the plane through point3, along the brace axis for mode 2 and orthogonally for
                // mode 1.
                case 1:
                case 2:
                    {
                        IPoint3d point3 = new DSCGEOMCOMLib.Point3dClass();
                        point3.setFrom(RightPt);
                        Utils.movePoint(point3, verticalProjectionVec, -(fillerData.dProjection3), out point3);
                        point3.Project(BeamFacePlane, vPlProject);
                        vDirPlane.Translate(dDimNotNecessary);
                        LeftPt.Project(vDirPlane, xAxis);
                        RightPt.Project(vDirPlane, xAxis);
                        Utils.movePoint(LeftPt, vDir, (fillerData.dProjection1), out LeftPt);
                        Utils.movePoint(RightPt, vDir, (-(fillerData.dProjection2)), out RightPt);
                        IPoint3d pt2 = new DSCGEOMCOMLib.Point3dClass();
                        pt2.setFrom(LeftPt);
                        pt2.Project(BeamFacePlane, vPlProject);
                        IPlane pl1 = new DSCGEOMCOMLib.planeClass();
                        pl1.CreateFromPointAndNormal(point3, verticalProjectionVec);
                        IPoint3d pointToIntersect = new DSCGEOMCOMLib.Point3dClass();
                        pointToIntersect.setFrom(RightPt);
                        if (fillerData.nChamfer == 2)
                        {
                            pointToIntersect.Project(pl1, xAxis);
                        }
                        else
                        {
                            pointToIntersect.orthoProject(pl1);
                        }
                        if (fillerData.nCreateEndPlatePg9 != 0)
                        {
                            BeamFacePlane.Translate(fillerData.dThicknessPg9);
                            pt2.Project(BeamFacePlane, vPlProject);
                            point3.Project(BeamFacePlane, vPlProject);
                        }
                        gussetPoly.AppendVertex(pt2);
                        gussetPoly.AppendVertex(LeftPt);
                        gussetPoly.AppendVertex(RightPt);
                        gussetPoly.AppendVertex(pointToIntersect);
                        gussetPoly.AppendVertex(point3);
                        break;
                    }
                case 3://without chamfer
                    {
                        vDirPlane.Translate(dDimNotNecessary);
                        LeftPt.Project(vDirPlane, xAxis);
                        RightPt.Project(vDirPlane, xAxis);
                        Utils.movePoint(LeftPt, vDir, fillerData.dProjection1, out LeftPt);
                        Utils.movePoint(RightPt, vDir, -(fillerData.dProjection2), out RightPt);
                        IPoint3d pt2 = new DSCGEOMCOMLib.Point3dClass();
                        IPoint3d pt3 = new DSCGEOMCOMLib.Point3dClass();
                        pt2.setFrom(LeftPt);
                        pt3.setFrom(RightPt);
                        // pt2 and pt3 are the far-end corners projected along the brace axis onto
                        // the face or end-plate plane; no Projection3 corner is used.
                        if (fillerData.nCreateEndPlatePg9 != 0)
                        {
                            BeamFacePlane.Translate(fillerData.dThicknessPg9);
                        }
                        pt2.Project(BeamFacePlane, xAxis);
                        pt3.Project(BeamFacePlane, xAxis);
                        gussetPoly.AppendVertex(LeftPt);
                        gussetPoly.AppendVertex(pt2);
                        gussetPoly.AppendVertex(pt3);
                        gussetPoly.AppendVertex(RightPt);
                        break;
                    }
                // Like the chamfered modes, except that the corner next to point3 lies LowerWidth
                // from it along vPlProject instead of being projected from RightPt.
                case 4:
                    {
                        IPoint3d point3 = new DSCGEOMCOMLib.Point3dClass();
                        point3.setFrom(RightPt);
                        Utils.movePoint(point3, verticalProjectionVec, -(fillerData.dProjection3), out point3);
                        point3.Project(BeamFacePlane, vPlProject);
                        vDirPlane.Translate(dDimNotNecessary);
                        LeftPt.Project(vDirPlane, xAxis);
                        RightPt.Project(vDirPlane, xAxis);
                        Utils.movePoint(LeftPt, vDir, fillerData.dProjection1, out LeftPt);
                        Utils.movePoint(RightPt, vDir, -(fillerData.dProjection2), out RightPt);
                        IPoint3d horizontalPt = new DSCGEOMCOMLib.Point3dClass();
                        horizontalPt.setFrom(LeftPt);
                        horizontalPt.Project(BeamFacePlane, vPlProject);
                        IPlane pl1 = new DSCGEOMCOMLib.planeClass();
                        pl1.CreateFromPointAndNormal(point3, verticalProjectionVec);
                        IPoint3d pointToIntersect = new DSCGEOMCOMLib.Point3dClass();
                        pointToIntersect.setFrom(RightPt);
                        Utils.movePoint(point3, vPlProject, fillerData.dLowerWidth, out pointToIntersect);
                        if (fillerData.nCreateEndPlatePg9 != 0)
                        {
                            BeamFacePlane.Translate(fillerData.dThicknessPg9);
                            horizontalPt.Project(BeamFacePlane, vPlProject);
                            point3.Project(BeamFacePlane, vPlProject);
                        }
                        gussetPoly.AppendVertex(horizontalPt);
                        gussetPoly.AppendVertex(LeftPt);
                        gussetPoly.AppendVertex(RightPt);
                        gussetPoly.AppendVertex(pointToIntersect);
                        gussetPoly.AppendVertex(point3);
                        break;
                    }
            }

            // In modes 0, 1, 2 and 4 the first and last vertices lie on the face plane, and
            // computeGussetEdgeForce measures between them.
            return gussetPoly;
        }
        #endregion
    }
}
