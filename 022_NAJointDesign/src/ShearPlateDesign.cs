/*
 * Implements a COM-visible shear-plate design module for the host's node stress framework, run on
 * a joint whose two input beams are the main beam (index 0) and the secondary beam (index 1).
 * CheckJoint and PresizeJoint both start with setDefaultValues, which loads into fields the
 * standard, report formats, per-load-case forces, profile data, plate material and bolt size that
 * the private check methods read. Each pass then builds a JointDesignReport and, for each load
 * case, runs bolt, plate, beam, cope, weld and axial checks, folding their results into one joint
 * status. CheckJoint measures cope geometry from the modelled beam. PresizeJoint derives sizes
 * from table values and joint parameters, writes enlarged sizes back into the joint, and repeats
 * the whole pass while presizePlate raises m_dfPlateThickness. Both passes write a text conclusion
 * file plus an RTF or HTML detailed file, named from the module output file name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using NAJointDesign;

using AstSTEELAUTOMATIONLib;
using JointDesignUtils;
using AstFeatureType = AstSTEELAUTOMATIONLib.eFeatureType;
using CheckState = JointDesignUtils.CheckState;
using System.Linq;
using System.Runtime.InteropServices;

namespace NAJointDesign
{
    /// <summary>
    /// The fixed GUID lets COM clients create the class under a stable identity. One instance keeps
    /// joint state in its fields between host calls, so the design passes depend on
    /// setDefaultValues refreshing that state before any check runs.
    /// </summary>
    [ComVisible(true)]
    [Guid("D850939D-939E-46E0-907A-73F6D55A77D5")]
    public class ShearPlateDesign: INodeStressAppModule,
                                     INodeStressAppAutoConnection,
                                     INodeStressAppModuleExtension
    {
        /// <summary>
        /// Sets starting values that later calls replace. setDefaultValues overwrites the standard,
        /// formats, forces, plate thickness and bolt diameter. The cope fields are written by
        /// computeCopeData or computeCopeData4Presize. The one-element force arrays make index 0
        /// valid before the first load.
        /// </summary>
        public ShearPlateDesign()
        {
            m_dfTopCopeLength = 0.0;
            m_dfTopCopeDepth = 0.0;
            m_dfBottomCopeLength = 0.0;
            m_dfBottomCopeDepth = 0.0;
            // checkBeam receives 200 when computeCopeData finds no intersection points on the
            // secondary beam and no earlier run on this instance has changed the field.
            m_dfSecBeamMinHeight = 200.0;
            // checkWeldOnMain uses this value as the weld length when
            // computePlateHeightAtMainFace4Check finds no created object with the role
            // "LugPlate#1".
            m_dfPlateHeightAtMainFace = 150.0;
            // Starting electrode value; setDefaultValues replaces it with Utils.getFEXXValue of
            // the configured or per-joint electrode name.
            m_dfFEXX = 413.685;
            m_DesignSystem = 0;
            m_NAStandard = NAStandard.kNA_LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.kDetailedReportRTF;
            m_ConclusionReportFormat = eTextReportFormat.kTextReportTxt;
            m_DisplayOptions = AstDocReport.eDisplayOptions.kDisplayResonableUnit;
            m_nBoltCheckMethod = 0;
            m_nRecalculateSimpleMaxTorsor = 0;
            // The force, projected-force and case-name arrays are parallel and indexed by load
            // case. Here they each get one slot, matching the single-case layout that
            // setDefaultValues builds in automatic mode.
            m_dfV = new double[1];
            m_dfP = new double[1];
            m_dfP_proj = new double[1];
            m_dfV_proj = new double[1];
            m_sCaseName = new string[1];
            m_nDefaultUniformLoad = 0;
            m_BoltThreadCondition = eBoltThreadCondition.kThreadNotInShear;
            m_dfHoleTolerance = 0.0;
            m_dfPlateThickness = 10.0;
            m_dfBoltDiameter = 16.0;
            // CheckJoint and PresizeJoint clear this list at the start of a pass. The weld checks
            // add entries for load case 0, and the conclusion prints them through
            // NAUtils.addWeldsThickness.
            m_WeldsThickness = new List<WeldInfo>();
        }

        /// <summary>
        /// The finalizer does no cleanup. The dialog pages are disposed through FreeUserPages and
        /// FreeUserTorsorsPage.
        /// </summary>
        ~ShearPlateDesign()
        {
        }

        #region INodeStressAppModule Members

        /// <summary>
        /// The host assigns the joint before calling into the module. Apart from
        /// InitializeDesignModuleData, the members dereference m_joint without a null test.
        /// </summary>
        public StressModuleJoint Joint
        {
            get
            {
                return m_joint;
            }
            set
            {
                m_joint = value;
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

        /// <summary>
        /// The getter returns fixed text and the setter discards its value. The LRFD/ASD choice
        /// that the checks use comes from the "DefaultNAStandard" module data read in
        /// setDefaultValues.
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

        /// <summary>
        /// Reports the design engine as usable unconditionally, so the host will offer check and
        /// presize.
        /// </summary>
        public bool DesignEngineAvailable()
        {
            return true;
        }

        /// <summary>
        /// Export is not supported. This matches bExportAvailable = false in GetProcessingModes and
        /// the empty export name.
        /// </summary>
        public eJointStatus ExportJoint()
        {
            return eJointStatus.kJointStatusAutoRejected;
        }

        /// <summary>
        /// Returns without work when no joint is attached. Otherwise it hands the joint and this
        /// module to Utils.InitializeNAJointDesignData.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (m_joint == null) return;
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        /// <summary>
        /// Disposes the settings and torsors dialogs created by GetUserSettingsPages and
        /// GetUserPages. Nulling the fields makes a repeated call do nothing.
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
        /// Releases the dialog made by GetUserTorsorsPage and nulls the field, so a second call
        /// does nothing.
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
        /// Writes the feature name through the ref parameter and reports success.
        /// </summary>
        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        /// <summary>
        /// Intentionally empty: the module keeps no per-feature cache that would need invalidating.
        /// </summary>
        public void InvalidFeature(int reserved)
        {
        }

        /// <summary>
        /// No export name, consistent with export being unavailable.
        /// </summary>
        public string GetExportName()
        {
            return "";
        }

        /// <summary>
        /// No import name, consistent with ImportJoint rejecting.
        /// </summary>
        public string GetImportName()
        {
            return "";
        }

        /// <summary>
        /// For the quick report, returns the module output file name plus ".txt". Otherwise it
        /// reads "ReportFormat" through GetOrInitJointNSAModuleSpecificData, using the defaults
        /// provider's "JointDesignReportFormat" as the fallback. Index 0 gives ".rtf"; any other
        /// index gives ".html". As a side effect it updates m_DetailedReportFormat to match. For
        /// example, with index 1 this returns "&lt;output&gt;.html" and sets HTML.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
                return m_joint.GetModuleOutputFileName(this) + ".txt";

            // The cast assumes the stored module data is a boxed int.
            int index = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            if (index == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.kDetailedReportRTF;
                return m_joint.GetModuleOutputFileName(this) + ".rtf";
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.kDetailedReportHTML;
                return m_joint.GetModuleOutputFileName(this) + ".html";
            }
        }

        /// <summary>
        /// Check and presize are offered; import and export are not. Load cases are offered when
        /// "AutomaticValues" is 0, the mode in which setDefaultValues reads detailed or simple-max
        /// efforts instead of one uniform-load case.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;
            try
            {
                // Reading "AutomaticValues" throws before the value has been stored for this
                // module. That case falls through to the catch block.
                bUseLoadCasesAvailable = ((int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0);
            }
            catch (Exception)
            {
                // during the initial adding of the connection object to the joint this does not exist and will throw an error.
                // In order to avoid this we set the parameter to a (value 1-true = Automatic yes) and return true
                bUseLoadCasesAvailable = true;
                // Storing 1 makes later reads succeed. setDefaultValues treats 1 as the single
                // default uniform-load case.
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }

        /// <summary>
        /// Builds the torsors dialog, binds it to this module, and passes its window handle and
        /// title resource to the host through a rule page from the joint. The dialog lives in
        /// m_pTorsorsPage until FreeUserPages disposes it.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            m_pTorsorsPage = new TorsorsDlg(false);
            m_pTorsorsPage.setJoint(this);
            RulePage page = m_joint.CreateRulePage();
            page.title = 88136;
            // The host receives the window handle as a 64-bit integer, cast from the dialog's
            // Handle.
            page.hWnd = (System.Int64)m_pTorsorsPage.Handle;
            pagesRet.Add(page);
        }

        /// <summary>
        /// Creates the NAStandard settings dialog for the property sheet. The same resource number
        /// is used as the sheet prompt and as the page title.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;
            m_pSettingsPage = new NAStandardDlg(false);
            m_pSettingsPage.setJoint(this);
            RulePage page = m_joint.CreateRulePage();

            page.title = 88140;
            // The handle gives the host the embedded window. Disposal happens later through
            // FreeUserPages.
            page.hWnd = (System.Int64)m_pSettingsPage.Handle;
            pagesSettingsRet.Add(page);
        }

        /// <summary>
        /// Unlike the other page builders, this fills the caller's page object with just the window
        /// handle of a new SimpleTorsorsDlg; it sets no title.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = (System.Int64)m_SimpleTorsorsPage.Handle;
        }

        /// <summary>
        /// Import is not supported, consistent with GetProcessingModes.
        /// </summary>
        public eJointStatus ImportJoint()
        {
            return eJointStatus.kJointStatusAutoRejected;
        }

        // generate the report description (beginning part); use report.AddChapter() to add new chapters
        private JointDesignReport GenerateReportDescription()
        {
            // Besides building the report header, this replaces m_UnitFormattableString, which
            // GenericString returns. Each pass must therefore call it before using GenericString,
            // as CheckJoint and PresizeJoint do. The subtitle follows m_NAStandard, which
            // setDefaultValues has already set.
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            Report.Name = Prompts.Instance["ShearPlate_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));
            if (m_NAStandard == NAStandard.kNA_LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];
            // The description line joins the title prompt and the "Description" prompt with a
            // space.
            Report.AddDescription(Prompts.Instance["ShearPlate_ReportTitle"] + " " + Prompts.Instance["Description"]);
            return Report;
        }

        /// <summary>
        /// Check pass. It loads state with setDefaultValues(true), builds the report, validates the
        /// input forces, measures bolts and copes from the model, then runs the checks for each
        /// load case. JointStatus starts as accepted and becomes rejected as soon as one check
        /// returns rejected; later passing checks do not reset it.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus JointStatus = eJointStatus.kJointStatusAccepted;
            
            // The module handles exactly one main and one secondary beam. Later code casts
            // InputObjects[0] and [1] to IBeam.
            if (m_joint.InputObjects.Count != 2)
                return eJointStatus.kJointStatusAutoRejected;

            JointStatus = eJointStatus.kJointStatusAccepted;
            // Passing true makes setDefaultValues take the plate material from the created
            // "LugPlate#1" object instead of from the defaults provider.
            setDefaultValues(true, out bool bShowLoadCaseName);

            // dfPInc is a zero-filled array with one slot per load case, passed with the forces to
            // addLoadingCases.
            double[] dfPInc = new double[m_sCaseName.Length];

            // This must come before addConnectedElements, because that call and the later Format
            // calls use GenericString, which this call sets.
            JointDesignReport Report = GenerateReportDescription();

            // The two strings read from the database by number are passed as labels for the
            // connected elements.
            UtilsBase.addConnectedElements(Report, m_joint, GenericString, new List<string>() { Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(130001), Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(96842) });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, dfPInc, m_dfP, m_dfV, m_sCaseName);

            // A failed force validation ends the pass as auto-rejected before the checks run and
            // before report files are written here.
            if (UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName) == false)
                return eJointStatus.kJointStatusAutoRejected;

            //***************************************************************
            // add beginning chapters to report
            //***************************************************************
            UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
            // The picture key "NAShearPlate_NSAModule" selects the detail images for this joint
            // type.
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAShearPlate_NSAModule");

            //***************************************************************
            // do the checking
            //***************************************************************
            getBoltPattern(out RectangularBoltPattern BoltPattern, false);
            // Fills the cope depths and lengths, m_dfSecBeamMinHeight and
            // m_dfPlateHeightAtMainFace from the model. It must run before the per-case checks,
            // because the bolt and beam offsets subtract m_dfTopCopeDepth and checkWeldOnMain uses
            // the plate height.
            computeCopeData();

            // The defaults here (2, 2, 0) must match the ones used in getBoltPattern and
            // checkPlate, so that every method agrees on whether bolts exist.
            int nHorizNoBolts = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nGr2NoLines = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            // A non-zero weld type enables the secondary-beam weld check below.
            int nWeldTypeToSecondaryBeam = (int)Utils.getJointParameter(m_joint, "WeldTypeToSecBeam", 0);
            // Clearing here keeps weld entries from an earlier run out of this report's summary.
            m_WeldsThickness.Clear();

            // Each load case gets its own load-case section, and the full set of check chapters is
            // added again under it.
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                // The profile check writes to the report, but its outcome does not change
                // JointStatus.
                checkSecondaryBeamProfile(Report);

                // Bolt checks need at least one column and one row. For example, HorizNoBolts 2
                // with Gr1NoLines 0 and Gr2NoLines 0 gives 0 rows, so bolts are skipped and
                // checkPlate falls back to WeldLengthIfNoBolts.
                if (nHorizNoBolts != 0 && nGr1NoLines + nGr2NoLines != 0)
                    if (checkBolts(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                        JointStatus = eJointStatus.kJointStatusRejected;
                // The plate check runs whether or not there are bolts; without bolts, checkPlate
                // uses the weld length parameter.
                if (checkPlate(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                    JointStatus = eJointStatus.kJointStatusRejected;
                if (checkBeam(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                    JointStatus = eJointStatus.kJointStatusRejected;
                // Adds a chapter only when a usable top or bottom cope exists; otherwise it
                // returns accepted.
                if (checkCopedBeamWebStrength(Report, i) == eJointStatus.kJointStatusRejected)
                    JointStatus = eJointStatus.kJointStatusRejected;
                if (checkWeldOnMain(Report, i) == eJointStatus.kJointStatusRejected)
                    JointStatus = eJointStatus.kJointStatusRejected;
                // WeldTypeToSecBeam 0 means no weld to the secondary beam, so that check is
                // skipped.
                if (nWeldTypeToSecondaryBeam != 0)
                    if (checkWeldOnSecondary(Report, i) == eJointStatus.kJointStatusRejected)
                        JointStatus = eJointStatus.kJointStatusRejected;
                // The axial check runs only for a positive projected axial force that is not
                // within Utils.Equals tolerance of zero, and only when bolts exist. A projected
                // force of -5 (compression) or 0 skips it.
                if (m_dfP_proj[i] > 0.0f && Utils.Equals(m_dfP_proj[i], 0.0f) == false)
                    if (nHorizNoBolts != 0 && nGr1NoLines + nGr2NoLines != 0)
                        if (checkAxialLoad(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                            JointStatus = eJointStatus.kJointStatusRejected;
            }

            //***************************************************************
            // add report conclusion
            //***************************************************************
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            // Records the connection capacity gathered by the checks in the report conclusion.
            NAUtils.setConnectionCappacity(Report, GenericString);
            // Lists the weld sizes collected in m_WeldsThickness for load case 0.
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            // The conclusion is based on the combined JointStatus, not on the last check alone.
            UtilsBase.addConclusion(Report, JointStatus);
            // Applies the display option loaded by setDefaultValues to the formula output.
            Report.SetDisplayFormula(m_DisplayOptions);

            //***************************************************************
            // generate report as txt
            //***************************************************************
            if (m_ConclusionReportFormat == eTextReportFormat.kTextReportTxt)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            //***************************************************************
            // generate report as rtf
            //***************************************************************
            if (m_DetailedReportFormat == eDetailedReportFormat.kDetailedReportRTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            // The host receives accepted or rejected here; the earlier returns give auto-rejected.
            return JointStatus;
        }

        /// <summary>
        /// Presize pass. setDefaultValues(false) uses the default plate material. SetPresizeValues
        /// then writes table sizes into the joint and prepares the bolt pattern. The do-loop runs
        /// the per-case presize and check methods, which may enlarge the bolt diameter, plate
        /// thickness and weld sizes and store them as joint parameters. The whole pass, including
        /// the report files, is repeated whenever presizePlate changes the plate thickness, so the
        /// final files describe the last pass.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus JointStatus = eJointStatus.kJointStatusAccepted;

            if (m_joint.InputObjects.Count != 2)
                return eJointStatus.kJointStatusAutoRejected;

            JointStatus = eJointStatus.kJointStatusAccepted;
            // false selects the defaults provider's plate material, since the presized plate need
            // not match an existing created plate.
            setDefaultValues(false, out bool bShowLoadCaseName);

            // With no load cases, the empty case list is passed to checkInputForces on a fresh
            // report so that outcome is reported, and the joint is then auto-rejected.
            if (m_sCaseName.Length == 0)
            {
                JointDesignUtils.UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, m_sCaseName);
                return eJointStatus.kJointStatusAutoRejected;
            }

            // Zero-filled increments, one per case, as in CheckJoint.
            double[] dfPInc = new double[m_sCaseName.Length];


            // set the initial default size values to the connection object
            SetPresizeValues(out RectangularBoltPattern BoltPattern);

            //***************************************************************
            // do the checking
            //***************************************************************
            m_bRedoAllChecking = false;

            // Read once before the loop, because the presize methods inside it do not write
            // "WeldTypeToSecBeam".
            int nWeldTypeToSecondaryBeam = (int)Utils.getJointParameter(m_joint, "WeldTypeToSecBeam", 0);
            // Rerunning is needed because the bolt, beam and weld results of a pass were computed
            // before presizePlate's thicker plate. A pass that leaves the thickness unchanged
            // leaves m_bRedoAllChecking false and ends the loop.
            do
            {
                // Reset at the top of each pass so that only a thickness change in this pass
                // causes another one.
                m_bRedoAllChecking = false;
                // Without this clear, weld entries from earlier passes would repeat in the
                // summary.
                m_WeldsThickness.Clear();

                // Each pass judges the joint from accepted again, so a rejection in an earlier
                // pass with a thinner plate does not stick.
                JointStatus = eJointStatus.kJointStatusAccepted;

                // A new report per pass; GenerateReportDescription also refreshes GenericString
                // before it is used below.
                JointDesignReport Report = GenerateReportDescription();

                //***************************************************************
                // add connected elements to report
                //***************************************************************
                UtilsBase.addConnectedElements(Report, m_joint, GenericString, new List<string>() { Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(130001), Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(96842) });
                JointDesignUtils.UtilsBase.addForcesAtEdges();
                // Forces are the ones loaded by setDefaultValues; presizing changes sizes, not
                // loads.
                JointDesignUtils.UtilsBase.addLoadingCases(Report, GenericString, dfPInc, m_dfP, m_dfV, m_sCaseName);

                //***************************************************************
                // add beginning chapters to report
                //***************************************************************
                JointDesignUtils.UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
                // Same picture key as CheckJoint, so both passes show the same detail images.
                JointDesignUtils.UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAShearPlate_NSAModule");

                // Read inside the loop because presizeBolts writes "Gr1NoLines" back to the joint
                // when it restores the starting row count.
                int nHorizNoBolts = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
                int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
                int nGr2NoLines = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);

                for (int i = 0; i < m_sCaseName.Length; ++i)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    checkSecondaryBeamProfile(Report);

                    if (nHorizNoBolts != 0 && nGr1NoLines + nGr2NoLines != 0)
                        if (presizeBolts(Report, ref BoltPattern, i) == eJointStatus.kJointStatusRejected)
                            JointStatus = eJointStatus.kJointStatusRejected;
                    // presizePlate may thicken the plate and set m_bRedoAllChecking, which
                    // triggers another pass.
                    if (presizePlate(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                        JointStatus = eJointStatus.kJointStatusRejected;
                    // Reuses the check-pass beam and cope checks, which read the presized
                    // m_dfPlateThickness and the cope fields from computeCopeData4Presize.
                    if (checkBeam(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                        JointStatus = eJointStatus.kJointStatusRejected;
                    if (checkCopedBeamWebStrength(Report, i) == eJointStatus.kJointStatusRejected)
                        JointStatus = eJointStatus.kJointStatusRejected;
                    // presizeWeldOnMain may raise "WeldThickMainWeb" and records the size for load
                    // case 0.
                    if (presizeWeldOnMain(Report, i) == eJointStatus.kJointStatusRejected)
                        JointStatus = eJointStatus.kJointStatusRejected;
                    if (nWeldTypeToSecondaryBeam != 0)
                        if (presizeWeldOnSecondary(Report, i) == eJointStatus.kJointStatusRejected)
                            JointStatus = eJointStatus.kJointStatusRejected;
                    // Same gate as in CheckJoint: positive, non-negligible projected axial force
                    // and an existing bolt pattern.
                    if (m_dfP_proj[i] > 0.0f && Utils.Equals(m_dfP_proj[i], 0.0f) == false)
                        if (nHorizNoBolts != 0 && nGr1NoLines + nGr2NoLines != 0)
                            if (checkAxialLoad(Report, BoltPattern, i) == eJointStatus.kJointStatusRejected)
                                JointStatus = eJointStatus.kJointStatusRejected;
                }

                //***************************************************************
                // add report conclusion
                //***************************************************************
                JointDesignUtils.UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                JointDesignUtils.UtilsBase.addConclusion(Report, JointStatus);
                Report.SetDisplayFormula(m_DisplayOptions);

                //***************************************************************
                // generate report as txt
                //***************************************************************
                if (m_ConclusionReportFormat == eTextReportFormat.kTextReportTxt)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

                //***************************************************************
                // generate report as rtf
                //***************************************************************
                if (m_DetailedReportFormat == eDetailedReportFormat.kDetailedReportRTF)
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            } while (m_bRedoAllChecking);

            // Status of the last pass, which is the pass that left the plate thickness unchanged.
            return JointStatus;
        }

        /// <summary>
        /// Opens the parameter dialog modally, bound to this module; bReadOnly is passed through to
        /// it.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            ShearPlateParametersDlg Situation = new ShearPlateParametersDlg();
            Situation.setJoint(this, bReadOnly);
            Situation.ShowDialog();
        }

        #endregion

        #region public functions

        // for units and format
        private UnitFormattableString GenericString
        {
            // Returns the formatter set by GenerateReportDescription. It is null until that method
            // has run on this instance.
            get
            {
                return m_UnitFormattableString;
            }
        }

        // bolt checking
        private eJointStatus checkBolts(JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // In both arrays, index 0 is the plate and index 1 is the secondary profile (its tw
            // and material Fu), the two plies the bolts bear on.
            double[] dfFu = new double[2];
            double[] dfThickness = new double[2];

            dfThickness[0] = m_dfPlateThickness;
            dfThickness[1] = m_ProfilesData[1].tw;

            dfFu[0] = m_PlateMaterial.Fu;
            dfFu[1] = m_ProfilesData[1].Material.Fu;

            // A ChangeSide value above 1 counts two identical connection objects; 0 or 1 counts
            // one. For example, ChangeSide 2 gives 2.
            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;

            //compute the effort angle at connected profile
            double dfEffortsAngle = 0;
            // BoltsAlignment 0 passes false to the angle computation and any other value passes
            // true; both branches produce the angle of the combined force on the secondary.
            if ((int)Utils.getJointParameter(m_joint, "BoltsAlignment", (object)0) == 0)
                Utils.getCombinedForcesAngleAtSecondary((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                                         false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfEffortsAngle);
            else
                Utils.getCombinedForcesAngleAtSecondary((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                                         true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfEffortsAngle);


            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            // The check writes its chapter into Report under the chapter just added.
            BoltStrengthCheck Bolts = new BoltStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness, false, dfEffortsAngle);
            // Index 0 of the offsets is the plate, left at zero. Index 1 places the bolts on the
            // secondary beam: vertically by getBoltRowsStartDistOffsetToSecBeam, horizontally by
            // the negated gap to the main face.
            Bolts.BoltVerticalTopOffset[0] = 0.0;
            Bolts.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
            Bolts.BoltHorizontalLeftOffset[0] = 0;
            Bolts.BoltHorizontalLeftOffset[1] = -getDistBtwSecBeamAndMainFace();
            Bolts.ThreadCondition = m_BoltThreadCondition;
            // Bolt standard and material come from the joint, falling back to the defaults
            // provider's bolt entries.
            Bolts.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            Bolts.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            Bolts.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
            // m_nBoltCheckMethod comes from configuration, overridden per joint by the
            // "BoltCheckMethod" module data.
            Bolts.UseElasticMethod = m_nBoltCheckMethod;

            // Bolt strength computation
            if (m_dfP[nTorsorsIndex] < 0.0f || Utils.Equals(m_dfP[nTorsorsIndex], 0.0f))
                Bolts.OnlyShearForceExists = true;
            // The bolts carry the resultant of V and P. For example, V 30 and P 40 give
            // sqrt(900+1600) = 50. The projected forces and V are passed separately. When P is
            // negative or within tolerance of zero, OnlyShearForceExists is set above.
            if (Bolts.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]),
                            m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) != CheckState.kCheckOK)
                return eJointStatus.kJointStatusRejected;

            return eJointStatus.kJointStatusAccepted;
        }

        // connection plate checking
        private eJointStatus checkPlate(JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // This value is the secondary profile's tw, passed to the plate check as the second
            // ply.
            double dfSecondaryWebThickness = m_ProfilesData[1].tw;

            double dfPlateWeldLength = 0;
            int nHorizNoBolts = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nGr2NoLines = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);

            // Without a bolt pattern, the welded plate length is the "WeldLengthIfNoBolts"
            // parameter (default 100). Otherwise it is the sum of the pattern's IntermedDistRows.
            // For example, entries 1 to 3 of 100, 100 and 50 contribute 250, plus whatever index 0
            // holds.
            if (nHorizNoBolts == 0 || nGr1NoLines + nGr2NoLines == 0)
                dfPlateWeldLength = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100.0);
            else
                for (int i = 0; i < BoltPattern.IntermedDistRows.Length; ++i)
                    dfPlateWeldLength += BoltPattern.IntermedDistRows[i];

            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            // The plate check receives thickness, secondary tw, weld length and plate material,
            // and writes its chapter into Report.
            PlateStrengthCheck Plate = new PlateStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness,
                                                                dfSecondaryWebThickness, dfPlateWeldLength, m_PlateMaterial);

            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            Plate.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;

            // Checked against the projected shear for this load case, not against the raw V.
            if (Plate.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.kCheckOK)
                return eJointStatus.kJointStatusRejected;

            return eJointStatus.kJointStatusAccepted;
        }

        // main beam checking
        private eJointStatus checkBeam(JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Plate thickness and the secondary profile's tw feed the beam check, along with the
            // minimum height measured in computeCopeData or set by SetPresizeValues.
            double dfPlateThickness = m_dfPlateThickness;
            double dfProfThickness = m_ProfilesData[1].tw;

            Report.AddChapter(Prompts.Instance["JCheck_BeamChecking"]);
            BeamStrengthCheck Beam = new BeamStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, dfProfThickness,
                                                            dfPlateThickness,
                                                            m_dfSecBeamMinHeight, m_ProfilesData[1].Material, true);
            // Same offsets as index 1 of the bolt check, so the block-shear geometry on the beam
            // matches the bolt layout.
            Beam.BoltVerticalTopOffset = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
            Beam.BoltHorizontalLeftOffset = -getDistBtwSecBeamAndMainFace();

            if (Beam.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.kCheckOK)
                return eJointStatus.kJointStatusRejected;

            return eJointStatus.kJointStatusAccepted;
        }

        // beam cope checking
        private eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nTorsorsIndex)
        {
            // The backset passed to the cope check is the same gap that offsets the bolts
            // horizontally.
            string sSteelGrade = m_ProfilesData[1].Material.MaterialName;
            double dfBackset = getDistBtwSecBeamAndMainFace();
            double dfSecondaryWebHeight = m_ProfilesData[1].H;
            double dfSecondaryWebThickness = m_ProfilesData[1].tw;

            // TopCope and BottomCope act as modes: 1 keeps the measured or presized cope sizes for
            // checking, and values above 1 zero them below.
            int nTopCope = (int)Utils.getJointParameter(m_joint, "TopCope", 0);
            int nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCope", 0);

            // A mode above 1 clears that side, so that side cannot trigger the check.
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
            // The check runs when at least one side has mode 1 with a depth and a length that are
            // non-negative and not within tolerance of zero. For example, top mode 1 with depth 25
            // and length 0 does not qualify; if the bottom does not qualify either, no chapter is
            // added and the method returns accepted.
            if (nTopCope == 1 && m_dfTopCopeDepth >= 0.0f && !Utils.Equals(m_dfTopCopeDepth, 0.0) && m_dfTopCopeLength >= 0.0f
                              && !Utils.Equals(m_dfTopCopeLength, 0.0f) ||
                nBottomCope == 1 && m_dfBottomCopeDepth >= 0.0f && !Utils.Equals(m_dfBottomCopeDepth, 0.0) && m_dfBottomCopeLength >= 0.0f
                                 && !Utils.Equals(m_dfBottomCopeLength, 0.0f))
            {
                Report.AddChapter(Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);
                CopedBeamWebStrengthCheck Cope = new CopedBeamWebStrengthCheck(new UnitsManager(m_joint.Units),
                                                                                Report, m_NAStandard,
                                                                                sSteelGrade,
                                                                                dfBackset,
                                                                                m_dfTopCopeLength,
                                                                                m_dfBottomCopeLength,
                                                                                m_dfTopCopeDepth,
                                                                                m_dfBottomCopeDepth,
                                                                                dfSecondaryWebHeight,
                                                                                dfSecondaryWebThickness);
                // The net section point: a line from the origin of the secondary's cut outer CS
                // along its Z axis is intersected with the main beam body, the hits are sorted
                // along that axis, and the last hit is used. With no hits, the CS origin is used.
                // setDefaultValues uses the same construction for the secondary's profile data.
                AstSTEELAUTOMATIONLib.ICS3d PhCsEnd = null;
                AstSTEELAUTOMATIONLib.eBeamEnd nBeamEnd = new eBeamEnd();
                ((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], -1, ref PhCsEnd, ref nBeamEnd, true);

                AstSTEELAUTOMATIONLib.ILine3d Line = (AstSTEELAUTOMATIONLib.ILine3d)new DSCGEOMCOMLib.Line3dClass();
                Line.CreateFromVectorAndPoint(PhCsEnd.Origin, PhCsEnd.ZAxis);
                AstSTEELAUTOMATIONLib.IPoint3dArray MainBodyIntersectPoints = ((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.kPhysical).intersectWithLine(Line);
                Utils.SortPoints(ref MainBodyIntersectPoints, PhCsEnd.ZAxis);
                AstSTEELAUTOMATIONLib.IPoint3d SnetPoint = (AstSTEELAUTOMATIONLib.IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                SnetPoint.setFrom(PhCsEnd.Origin);
                if (MainBodyIntersectPoints.Count > 0)
                    SnetPoint.setFrom(MainBodyIntersectPoints[MainBodyIntersectPoints.Count - 1]);
                // Snet is computed from the secondary beam, the two cope depths and that point,
                // and is set before Check, which reads it.
                Cope.Snet = ElasticModulus.GetElasticModulus((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1], m_dfTopCopeDepth,
                                                              m_dfBottomCopeDepth,
                                                              SnetPoint);
                // Uses the projected shear for this load case.
                if (Cope.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.kCheckOK)
                    return eJointStatus.kJointStatusRejected;
            }

            return eJointStatus.kJointStatusAccepted;
        }

        // check main beam weld
        private eJointStatus checkWeldOnMain(JointDesignReport Report, int nTorsorsIndex)
        {
            // Weld size comes from "WeldThickMainWeb", with the defaults provider's weld thickness
            // as fallback.
            double dfWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldThickMainWeb", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            // The weld length is the plate height at the main face. In the check pass it comes
            // from computePlateHeightAtMainFace4Check; if no lug plate was found, it keeps its
            // earlier value.
            double dfLength = m_dfPlateHeightAtMainFace;

            int nWeldLineCount = 1;
            int nWeldType = -1;
            // Looks for the first created weld with role "Weld#11" or "Weld#21". If one is found
            // and IsCombiWelding does not return -1, two weld lines are checked instead of one.
            for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#11" || m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#21")
                {
                    nWeldType = ((IWeld)m_joint.CreatedObjects[i]).IsCombiWelding();
                    break;
                }
            if (nWeldType != -1)
                nWeldLineCount = 2;

            double[] dfThickness = new double[2];
            double[] dfFu = new double[2];

            // Index 0 is the plate, index 1 the main profile's tw and material, since this weld
            // joins the plate to the main beam.
            dfThickness[0] = m_dfPlateThickness;
            dfThickness[1] = m_ProfilesData[0].tw;

            dfFu[0] = m_PlateMaterial.Fu;
            dfFu[1] = m_ProfilesData[0].Material.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
            WeldStrengthCheck WeldsMain = new WeldStrengthCheck(NAJoints.ShearPlate, 
                                                                 new UnitsManager(m_joint.Units), Report, 
                                                                 m_NAStandard, 
                                                                 m_DesignSystem, 
                                                                 dfLength, 
                                                                 dfWeldThickness, 
                                                                 m_dfFEXX, 
                                                                 nWeldLineCount, 
                                                                 dfThickness, 
                                                                 dfFu, 
                                                                 false);

            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            WeldsMain.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
            // The maximum weld size limit is not applied to this weld.
            WeldsMain.doCheckMaxWeldSize = false;

            // The weld carries the resultant sqrt(V²+P²) of this load case.
            eJointStatus JointStatus = WeldsMain.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected;

            // Recorded for the first load case only, so the summary shows the weld once per pass
            // rather than once per case.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldCheckingOnMain"], Thickness = dfWeldThickness });

            return JointStatus;
        }

        // check secondary beam weld
        private eJointStatus checkWeldOnSecondary(JointDesignReport Report, int nTorsorsIndex)
        {
            // Weld size comes from "WeldThickAtSecBeam". The length is "WeldLengthIfNoBolts"
            // whether or not bolts exist.
            double dfWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldThickAtSecBeam", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            double dfLength = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100.0);

            int nWeldLineCount = 1;
            int nWeldType = -1;
            // Same detection as on the main beam, using the secondary-side role names "Weld#16",
            // "Weld#26", "Weld#17" and "Weld#28".
            for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#16" || m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#26"
                    || m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#17" || m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#28")
                {
                    nWeldType = ((IWeld)m_joint.CreatedObjects[i]).IsCombiWelding();
                    break;
                }
            if (nWeldType != -1)
                nWeldLineCount = 2;

            double[] dfThickness = new double[2];
            double[] dfFu = new double[2];

            dfThickness[0] = m_dfPlateThickness;
            // Index 1 here is the secondary profile, because this weld joins the plate to the
            // secondary beam.
            dfThickness[1] = m_ProfilesData[1].tw;

            dfFu[0] = m_PlateMaterial.Fu;
            dfFu[1] = m_ProfilesData[1].Material.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);

            // With two identical connection objects the weld lines are offset, so the check
            // receives true.
            bool bWeldLineOffset = false;
            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            if (nNumberOfIdenticalConnObjs == 2)
                bWeldLineOffset = true;
            WeldStrengthCheck WeldsSecondary = new WeldStrengthCheck(NAJoints.ShearPlate, 
                                                                      new UnitsManager(m_joint.Units), Report, 
                                                                      m_NAStandard, 
                                                                      m_DesignSystem, 
                                                                      dfLength, 
                                                                      dfWeldThickness, 
                                                                      m_dfFEXX, 
                                                                      nWeldLineCount, 
                                                                      dfThickness, 
                                                                      dfFu, 
                                                                      bWeldLineOffset);
            WeldsSecondary.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;

            // Same resultant as the main weld, sqrt(V²+P²) for this load case.
            eJointStatus JointStatus = WeldsSecondary.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected;

            // Again recorded for load case 0 only.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"], Thickness = dfWeldThickness });

            return JointStatus;
        }

        // secondary beam profile checking
        void checkSecondaryBeamProfile(JointDesignReport Report)
        {
            // Builds the strength check from the secondary profile's data and writes its chapter
            // into the report; the result does not affect the joint status.
            ProfileStrengthCheck ProfileSecondary = new ProfileStrengthCheck(new UnitsManager(m_joint.Units), Report, m_ProfilesData[1]);
            ProfileSecondary.Check();
        }

        /// <summary>
        /// Builds the rectangular pattern from joint parameters, using m_dfBoltDiameter and
        /// m_dfHoleTolerance for the size-dependent defaults. With bIncreaseNumberOfRows it adds a
        /// group-1 row and stores the new count in the joint; the callers in this class pass false.
        /// The row and column distance arrays and both hole entries are filled for the two plies.
        /// </summary>
        void getBoltPattern(out JointDesignUtils.RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows)
        {
            var dfBoltDiameter = m_dfBoltDiameter;

            // Default edge distance is 1.5 × (d + 2 × tolerance). For example, d 16 and tolerance
            // 2 give 1.5 × 20 = 30.
            double dfHorizEdgeDistStart = (double)Utils.getJointParameter(m_joint, "HorizEdgeDistStart", 1.5f * (dfBoltDiameter + 2 * m_dfHoleTolerance));

            int nHorizLayout = (int)Utils.getJointParameter(m_joint, "HorizLayout", 0);
            // With HorizLayout 1, the first column is measured from the main face, so the gap to
            // the secondary beam is added. For example, 30 plus a gap of 10 gives 40.
            if (nHorizLayout == 1)
            {
                double dfDistBtwSecBeamAndMainFace = getDistBtwSecBeamAndMainFace();
                dfHorizEdgeDistStart += dfDistBtwSecBeamAndMainFace;
            }

            int nHorizNoBolts = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            double dfGr1VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", 50.0);
            double dfGr2VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr2VertStartDist", 50.0);
            // Default column spacing is 4.5 × d. For example, d 16 gives 72.
            double dfHorizIntermedDist = (double)Utils.getJointParameter(m_joint, "HorizIntermedDist", 4.5f * dfBoltDiameter);
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            if (bIncreaseNumberOfRows)
            {
                nGr1NoLines++;
                m_joint.SetJointParam(nGr1NoLines, "Gr1NoLines");
            }
            double dfGr1VertIntermedDist = (double)Utils.getJointParameter(m_joint, "Gr1VertIntermedDist", 100.0);
            int nGr2NoLines = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            double dfGr2VertIntermedDist = (double)Utils.getJointParameter(m_joint, "Gr2VertIntermedDist", 100.0);
            double dfVertEndDist = (double)Utils.getJointParameter(m_joint, "VertEndDist", 50.0);
            double dfHorizEdgeDistEnd = (double)Utils.getJointParameter(m_joint, "HorizEdgeDistEnd", 1.5f * (dfBoltDiameter + 2 * m_dfHoleTolerance));

            int nSlottedPart = (int)Utils.getJointParameter(m_joint, "SlottedPart", 0);
            int nSlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection", 0);
            double dfSlotOffset = (double)Utils.getJointParameter(m_joint, "SlotOffset", 0.0);
            double dfSlotLength = (double)Utils.getJointParameter(m_joint, "SlotLength", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));

            // With no columns or no rows, an empty pattern is returned before any distances or
            // holes are filled.
            if (nHorizNoBolts != 0 && nGr1NoLines + nGr2NoLines != 0)
                BoltPattern = new JointDesignUtils.RectangularBoltPattern(m_DesignSystem, nGr1NoLines + nGr2NoLines, nHorizNoBolts, dfBoltDiameter, 2);
            else
            {
                BoltPattern = new JointDesignUtils.RectangularBoltPattern(m_DesignSystem, 0, 0, dfBoltDiameter, 2);
                return;
            }
            // evT holds the group-1 start distance. The row distances follow it at indices 1
            // upward.
            BoltPattern.evT = dfGr1VertStartDist;
            // Row layout example: Gr1 2 and Gr2 2, with group-1 spacing 100, group-2 start 50,
            // group-2 spacing 80 and end distance 50, give IntermedDistRows[1]=100, [2]=50,
            // [3]=80, [4]=50.
            for (int i = 1; i < nGr1NoLines; ++i)
                BoltPattern.IntermedDistRows[i] = dfGr1VertIntermedDist;
            if (nGr2NoLines > 0)
            {
                BoltPattern.IntermedDistRows[nGr1NoLines] = dfGr2VertStartDist;
                for (int i = 1; i < nGr2NoLines; ++i)
                    BoltPattern.IntermedDistRows[nGr1NoLines + i] = dfGr2VertIntermedDist;
            }
            // The last row slot, at index Gr1+Gr2, holds the vertical end distance.
            BoltPattern.IntermedDistRows[nGr1NoLines + nGr2NoLines] = dfVertEndDist;
            // Columns mirror the rows: ehL is the start edge, indices 1 to n-1 are the spacing,
            // and index n is the end edge.
            BoltPattern.ehL = dfHorizEdgeDistStart;
            for (int i = 1; i < nHorizNoBolts; ++i)
                BoltPattern.IntermedDistCols[i] = dfHorizIntermedDist;
            BoltPattern.IntermedDistCols[nHorizNoBolts] = dfHorizEdgeDistEnd;
            // SlottedPart 3 slots both hole entries, 2 slots entry 0, 1 slots entry 1, and other
            // values slot neither.
            for (int i = 0; i < 2; ++i)
            {
                if ((i == 0 && (nSlottedPart == 2 || nSlottedPart == 3)) ||
                    (i == 1 && (nSlottedPart == 1 || nSlottedPart == 3)))
                {
                    // SlotDirection 0 makes the slot run horizontally. For example, slot length
                    // 50, d 16 and tolerance 2 give 50 wide by 18 high, with SlotOffset applied
                    // horizontally. Any other direction swaps the two sizes and offsets.
                    if (nSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = dfSlotLength;
                        BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = dfSlotOffset;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = dfSlotLength;
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = dfSlotOffset;
                    }
                }
                else
                {
                    // Round holes are d plus one tolerance in both directions, without offset.
                    BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }
        }

        // bolt row start distance offset to secondary beam
        double getBoltRowsStartDistOffsetToSecBeam(JointDesignUtils.RectangularBoltPattern BoltPattern)
        {
            // Vertical offset of the first bolt row on the secondary beam. VertLayout 0 gives
            // set-out minus top cope depth; 1 also subtracts evT; 2 centres group 1 on H/2. For
            // example, with layout 2, H 400, sv 75, Gr1 3, evT 50 and no cope: 200 − 75 − 50 = 75.
            // Other layout values return 0.
            double dfBoltRowsStartDistOffsetToSecBeam = 0;
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout", 0);
            // The default set-out is one of the two values given to Utils.getUnitDependentValue.
            double dfVertSetOutDist = (double)Utils.getJointParameter(m_joint, "VertSetOutDist", Utils.getUnitDependentValue(m_joint, 30.0, 25.4));

            switch (nVertLayout)
            {
                // the table's specifications
                case 0:
                    dfBoltRowsStartDistOffsetToSecBeam = dfVertSetOutDist - m_dfTopCopeDepth;
                    break;
                // web to bolt edge
                case 1:
                    dfBoltRowsStartDistOffsetToSecBeam = dfVertSetOutDist - BoltPattern.evT - m_dfTopCopeDepth;
                    break;
                // centered
                case 2:
                    dfBoltRowsStartDistOffsetToSecBeam = m_ProfilesData[1].H / 2 - BoltPattern.sv * (nGr1NoLines - 1) / 2
                                                           - BoltPattern.evT - m_dfTopCopeDepth;
                    break;
            }

            return dfBoltRowsStartDistOffsetToSecBeam;
        }

        // compute the plate height at main face for checking
        void computePlateHeightAtMainFace4Check(IPlane plMainFace)
        {
            // Finds the "LugPlate#1" plate and cuts its body with its lower plane. It picks the
            // cut segment whose midpoint is closest to plMainFace and stores that segment's length
            // as the plate height. For example, midpoints at 5 and 120 from the face, with lengths
            // 180 and 60, give 180. Without such a plate the field keeps its value.
            AstSTEELAUTOMATIONLib.IPlane plUpper;
            AstSTEELAUTOMATIONLib.IPlane plLower;
            double dfHeight = 0;
            double dfTempHeight = 0;
            int nHeight = 0;

            for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "LugPlate#1")
                {
                    var plateCreated = (IPlate)m_joint.CreatedObjects[i];
                    plateCreated.getUpperAndLowerPlane(out plUpper, out plLower);
                    ILineSeg3dArray inters = plateCreated.getAstModeler(eBodyContext.kPhysical).intersectWithPlane(plLower);
                    for (int k = 0; k < inters.Count; ++k)
                    {
                        // The midpoint is the segment origin plus half its length along its
                        // direction.
                        var dir = inters[k].Direction;
                        dir.Multiply(0.5 * inters[k].Length);
                        var midPoint3d = inters[k].Origin;
                        midPoint3d.Add(dir);
                        // The first segment seeds the minimum; later segments replace it only when
                        // strictly closer.
                        if (k == 0)
                        {
                            dfHeight = plMainFace.get_DistanceTo(midPoint3d);
                            nHeight = k;
                        }
                        else
                        {
                            dfTempHeight = plMainFace.get_DistanceTo(midPoint3d);
                            if (dfHeight > dfTempHeight)
                            {
                                dfHeight = dfTempHeight;
                                nHeight = k;
                            }
                        }
                    }
                    m_dfPlateHeightAtMainFace = inters[nHeight].EndPoint.DistanceTo(inters[nHeight].StartPoint);
                    break;
                }
        }

        // compute the cope data for checking
        void computeCopeData()
        {
            // Measures the cope depths and lengths on the secondary beam, at the end that meets
            // the main beam. It compares the physical body with the cut-modifier body along lines
            // in a plane just inside the end cut. It then sets m_dfSecBeamMinHeight and calls
            // computePlateHeightAtMainFace4Check. When no intersection points are found, the cope
            // fields keep their previous values.
            AstSTEELAUTOMATIONLib.IBeam mainBeam = (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0]; // this is the beam with the web to show
            AstSTEELAUTOMATIONLib.IBeam secondaryBeam = (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1];

            AstSTEELAUTOMATIONLib.ICS3d m_EndCS = null;
            AstSTEELAUTOMATIONLib.eBeamEnd m_CntEnd = new eBeamEnd();

            DSCGEOMCOMLib.plane opPlane = new DSCGEOMCOMLib.plane();
            DSCGEOMCOMLib.plane webPlane = new DSCGEOMCOMLib.plane();
            DSCGEOMCOMLib.plane copePlaneDir = new DSCGEOMCOMLib.plane();

            //basic starter vector
            AstSTEELAUTOMATIONLib.IVector3d copeDir = secondaryBeam.PhysicalCSStart.XAxis;
            AstSTEELAUTOMATIONLib.IVector3d endDepthDir;                                                 //help var
            AstSTEELAUTOMATIONLib.IVector3d copeVector = secondaryBeam.PhysicalCSStart.XAxis;            //help var
            AstSTEELAUTOMATIONLib.ICS3d copeCS = secondaryBeam.PhysicalCSStart;                          //help var

            // Fills m_EndCS and m_CntEnd, the connected end of the secondary beam.
            secondaryBeam.getCutOuterCS(false, mainBeam, -1, ref m_EndCS, ref m_CntEnd, true);

            //create mating plane
            int nFeatLength = secondaryBeam.getFeatures().Count;
            // The last beam-shortening feature on the connected end supplies the cut plane's
            // normal and CS. Without one, the start CS and its X axis are used.
            for (int i = 0; i < nFeatLength; ++i)
                if (secondaryBeam.getFeatures()[i].Type == AstFeatureType.kBeamShortening && ((IBeamShortening)secondaryBeam.getFeatures()[i]).BeamEnd == m_CntEnd)
                {
                    copeVector = ((IBeamShortening)secondaryBeam.getFeatures()[i]).Normal;
                    copeCS = ((IBeamShortening)secondaryBeam.getFeatures()[i]).cs;
                }
            // At the second end, copeDir and copeVector are reversed so they point the same way
            // relative to the cut as at the first end.
            if (m_CntEnd == eBeamEnd.kEnd_2) //second end otherwise we get inverted normal direction
            {
                copeDir.Multiply(-1);
                copeVector.Multiply(-1);
            }


            //offset plane slightly
            IPoint3d copePlaneCenter = copeCS.Origin;
            // Scaling by -0.001 reverses copeVector and makes it short. Adding it moves the plane
            // centre slightly off the cut face, and the reversed vector is then used as that
            // plane's normal.
            copeVector.Multiply(-0.001);
            copePlaneCenter.Add(copeVector);

            //Create web plane
            opPlane.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)copePlaneCenter, (DSCGEOMCOMLib.Vector3d)copeVector);
            // webPlane is normal to the beam's mid X axis and copePlaneDir to its mid Z axis.
            // Later differences are projected onto them to keep only the depth component or only
            // the length component.
            webPlane.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)secondaryBeam.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)secondaryBeam.PhysicalCSMid.XAxis);
            copePlaneDir.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)secondaryBeam.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)secondaryBeam.PhysicalCSMid.ZAxis);

            //project toward main beam
            IPoint3d WebPoint = secondaryBeam.PhysicalCSMid.Origin;
            string sSectionShape;
            secondaryBeam.getProfType().getSectionShape(out sSectionShape);
            // For "W", "C" and "U" shapes, the measuring line starts at the connection reference
            // axis instead of the mid CS origin.
            if (sSectionShape == "W" || sSectionShape == "C" || sSectionShape == "U")
            {
                IVector3d vecA;
                secondaryBeam.getRefAxisWCS(eProfRefAxis.kAxisConnection, out WebPoint, out vecA);
            }
            // The start point is moved along copeDir onto the offset cut plane, where both bodies
            // are sampled.
            WebPoint.Project((AstSTEELAUTOMATIONLib.IPlane)opPlane, copeDir);

            //get intercept lines
            DSCGEOMCOMLib.Line3d measLine = new DSCGEOMCOMLib.Line3dClass();
            DSCGEOMCOMLib.Line3d WebLine = new DSCGEOMCOMLib.Line3dClass();
            // endDepthDir is the beam Z axis flattened into the cut plane. measLine runs through
            // the projected web point and WebLine through the mid origin, both in that direction.
            endDepthDir = secondaryBeam.PhysicalCSMid.ZAxis; endDepthDir.Project((AstSTEELAUTOMATIONLib.IPlane)opPlane);
            measLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)WebPoint, (DSCGEOMCOMLib.Vector3d)endDepthDir);
            WebLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)secondaryBeam.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)endDepthDir);
            // The physical body gives the full web outline. The cut-modifier body gives the
            // outline that includes the copes.
            AstSTEELAUTOMATIONLib.IAstModeler webModeler = secondaryBeam.getAstModeler(eBodyContext.kPhysical);
            AstSTEELAUTOMATIONLib.IAstModeler holeModeler = secondaryBeam.getAstModeler(eBodyContext.kCutModifierModel);
            AstSTEELAUTOMATIONLib.IPoint3dArray pointsFromWeb = webModeler.intersectWithLine((AstSTEELAUTOMATIONLib.ILine3d)WebLine);
            AstSTEELAUTOMATIONLib.IPoint3dArray pointsFromHole = holeModeler.intersectWithLine((AstSTEELAUTOMATIONLib.ILine3d)measLine);

            //project all points (needed!)
            for (int i = 0; i < pointsFromWeb.Count; ++i)
                pointsFromWeb[i].Project((AstSTEELAUTOMATIONLib.IPlane)opPlane, copeDir);

            //process for depths
            if (pointsFromHole.Count > 0 && pointsFromWeb.Count > 0)
            {
                //get the minimum height
                m_dfSecBeamMinHeight = pointsFromHole[0].DistanceTo(pointsFromHole[pointsFromHole.Count - 1]);

                //sort to get depth
                Utils.SortPoints(ref pointsFromHole, endDepthDir);
                // After sorting both point sets along endDepthDir, index 0 and the last index are
                // the two extreme points of each outline.
                Utils.SortPoints(ref pointsFromWeb, endDepthDir);

                //project all points (needed!)
                for (int i = 0; i < pointsFromHole.Count; ++i) pointsFromHole[i].Project((AstSTEELAUTOMATIONLib.IPlane)opPlane, copeDir);

                //calc difference in both cope dir
                endDepthDir = pointsFromWeb[0].Subtract(pointsFromHole[0]);
                endDepthDir.Project((AstSTEELAUTOMATIONLib.IPlane)webPlane);
                m_dfTopCopeDepth = endDepthDir.Length;

                // The bottom depth is measured the same way from the last points of each set.
                endDepthDir = pointsFromWeb[pointsFromWeb.Count - 1].Subtract(pointsFromHole[pointsFromHole.Count - 1]);
                endDepthDir.Project((AstSTEELAUTOMATIONLib.IPlane)webPlane);
                m_dfBottomCopeDepth = endDepthDir.Length;
            }

            //process for lengths
            if (pointsFromHole.Count > 0)
            {
                // The top cope length is measured along copeDir from the first cut point to the
                // nearest web hit, keeping only the component in copePlaneDir.
                measLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)pointsFromHole[0], (DSCGEOMCOMLib.Vector3d)copeDir);
                AstSTEELAUTOMATIONLib.IPoint3dArray Web = webModeler.intersectWithLine((AstSTEELAUTOMATIONLib.ILine3d)measLine);
                if (Web.Count > 0)
                {
                    Utils.SortPoints(ref Web, copeDir);
                    endDepthDir = Web[0].Subtract(pointsFromHole[0]);
                    endDepthDir.Project((AstSTEELAUTOMATIONLib.IPlane)copePlaneDir);
                    m_dfTopCopeLength = endDepthDir.Length;
                }

                // The bottom cope length is measured the same way from the last cut point.
                measLine.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)pointsFromHole[pointsFromHole.Count - 1], (DSCGEOMCOMLib.Vector3d)copeDir);
                AstSTEELAUTOMATIONLib.IPoint3dArray Web1 = webModeler.intersectWithLine((AstSTEELAUTOMATIONLib.ILine3d)measLine);
                if (Web1.Count > 0)
                {
                    Utils.SortPoints(ref Web1, copeDir);
                    endDepthDir = Web1[0].Subtract(pointsFromHole[pointsFromHole.Count - 1]);
                    endDepthDir.Project((AstSTEELAUTOMATIONLib.IPlane)copePlaneDir);
                    m_dfBottomCopeLength = endDepthDir.Length;
                }
            }

            // When the parameter is 0, top and bottom results are swapped. For example, top depth
            // 40 and bottom 0 become top 0 and bottom 40.
            int m_nTopDir4CopeIsSameAsZAxisBeam = (int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam", 1);
            if (m_nTopDir4CopeIsSameAsZAxisBeam == 0)
            {
                double dfTemp = m_dfBottomCopeLength;
                m_dfBottomCopeLength = m_dfTopCopeLength;
                m_dfTopCopeLength = dfTemp;
                dfTemp = m_dfBottomCopeDepth;
                m_dfBottomCopeDepth = m_dfTopCopeDepth;
                m_dfTopCopeDepth = dfTemp;
            }

            // compute m_dfPlateHeightAtMainFace
            opPlane.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)m_EndCS.Origin, (DSCGEOMCOMLib.Vector3d)m_EndCS.ZAxis);
            computePlateHeightAtMainFace4Check((AstSTEELAUTOMATIONLib.IPlane)opPlane);
        }

        // set the initial default size values to the connection object for presizing
        void SetPresizeValues(out JointDesignUtils.RectangularBoltPattern BoltPattern)
        {
            // Looks up presize values by the secondary's mapped nominal depth. When the table has
            // an entry, it stores plate thickness, bolt diameter, VertLayout 0, the set-out and
            // the group-1 row count in the joint. It then computes the cope and plate-height
            // fields and returns the starting bolt pattern.
            double dfBoltDiameter = 0;
            double dfPlateThickness = 0;
            int nGr1NoLines = 0;
            double dfVertSetOutDist = 0;

            double dfProfilewithmmorinch = Utils.getMappedNominalDepth((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1], m_DesignSystem);
            // The table returns bolt diameter, plate thickness, total row count and a set-out
            // measured to the first row; the block below converts them into joint parameters.
            if (Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.getShearPlateGeneralPresizeValues(dfProfilewithmmorinch, ref dfBoltDiameter, ref dfPlateThickness, ref nGr1NoLines, ref dfVertSetOutDist))
            {
                m_joint.SetJointParam(dfPlateThickness, "PlateThickness");
                m_dfPlateThickness = dfPlateThickness;
                m_joint.SetJointParam(dfBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltDiameter;

                double dfGr1VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));
                m_joint.SetJointParam(0, "VertLayout"); // table specifications
                // The table set-out is reduced by the group-1 start distance. For example, 80 − 50
                // gives 30.
                m_joint.SetJointParam(dfVertSetOutDist - dfGr1VertStartDist, "VertSetOutDist");
                int nGr2NoLines = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
                // Group 1 gets the table rows minus group 2. For example, 4 − 1 gives 3.
                m_joint.SetJointParam(nGr1NoLines - nGr2NoLines, "Gr1NoLines");
            }

            // Applies the situation parameters listed in setSituationPresizeValues before the bolt
            // diameter is read back.
            setSituationPresizeValues();

            // Reads the joint's "BoltsDiameter" again, so whatever value it holds now, from the
            // table or the situation, is used from here on.
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter);

            // The presize path derives copes from joint parameters, because the presized geometry
            // is not modelled yet.
            computeCopeData4Presize();

            var dfProfileHeight = m_ProfilesData[1].H;
            // For example, H 400 with top cope 30 and bottom 0 gives 370.
            m_dfSecBeamMinHeight = dfProfileHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;

            getBoltPattern(out BoltPattern, false);
            // The plate starts as tall as the bolt pattern: the sum of the row distances.
            // computePlateHeightAtMainFace4Presize then adjusts it for the plate type.
            m_dfPlateHeightAtMainFace = BoltPattern.IntermedDistRows[0];
            for (int i = 1; i < BoltPattern.IntermedDistRows.Length; ++i)
                m_dfPlateHeightAtMainFace += BoltPattern.IntermedDistRows[i];

            computePlateHeightAtMainFace4Presize();
        }

        // bolt checking function for presizing
        eJointStatus presizeBolts(JointDesignReport Report, ref JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Tries bolt diameters upward until the bolt check passes or AstorBase reports no
            // further diameter. If none passes, it restores the starting diameter and row count
            // and checks them again. The attempts run in the scratch report CurReport; only its
            // last chapter and its capacity values are copied into Report.
            eJointStatus JointStatus = eJointStatus.kJointStatusRejected;

            double[] dfFu = new double[2];
            double[] dfThickness = new double[2];

            // get input data
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            // Saved so the fallback can restore the diameter in use on entry.
            double dfBoltDiameter = m_dfBoltDiameter;
            int nBoltsAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment", 0);
            string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            dfThickness[0] = m_dfPlateThickness;
            dfThickness[1] = m_ProfilesData[1].tw;
            dfFu[0] = m_PlateMaterial.Fu;
            dfFu[1] = m_ProfilesData[1].Material.Fu;
            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;

            // Set false by getNextAvailableBoltDiameter when it has no larger size, which ends the
            // loop.
            bool bChangeBolt = true;

            //compute the effort angle at connected profile
            double dfEffortsAngle = 0;
            if (nBoltsAlignment == 0)
                Utils.getCombinedForcesAngleAtSecondary((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                                         false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfEffortsAngle);
            else
                Utils.getCombinedForcesAngleAtSecondary((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                                         true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfEffortsAngle);

            // Bolt strength computation
            double dfForceTot = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]);
            double dfPnr = m_dfP[nTorsorsIndex];

            //start with the declaration of new report and load case because we need to calculate bolt pattern
            JointDesignReport CurReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurReport.Name = Prompts.Instance["CurrentReport"];
            CurReport.AddLoadCase("");

            while (JointStatus != eJointStatus.kJointStatusAccepted && bChangeBolt == true)
            {
                // The pattern is rebuilt per attempt because its default edge distances, spacing
                // and hole sizes depend on m_dfBoltDiameter.
                getBoltPattern(out BoltPattern, false);

                CurReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                // Resetting capacity keeps values from a failed attempt out of the next one.
                CurReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck Bolts = new BoltStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), CurReport, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness, false, dfEffortsAngle);
                Bolts.UsedForChecking = false;
                Bolts.BoltVerticalTopOffset[0] = 0;
                Bolts.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
                Bolts.BoltHorizontalLeftOffset[0] = 0;
                Bolts.BoltHorizontalLeftOffset[1] = -getDistBtwSecBeamAndMainFace();
                Bolts.ThreadCondition = m_BoltThreadCondition;
                Bolts.BoltStandard = sBoltsStandard;
                Bolts.BoltMaterial = sBoltsMaterial;
                Bolts.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
                Bolts.UseElasticMethod = m_nBoltCheckMethod;
                if (dfPnr < 0.0f || Utils.Equals(dfPnr, 0.0f))
                    Bolts.OnlyShearForceExists = true;
                JointStatus = Bolts.Check(dfForceTot, m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected;

                // try the next available bolt diameter
                if (JointStatus != eJointStatus.kJointStatusAccepted)
                {
                    double dfCurBoltDiameter = m_dfBoltDiameter;
                    // The next diameter is chosen within the joint's bolt standard, set and
                    // material. It is written to the joint and to m_dfBoltDiameter so the rebuilt
                    // pattern uses it.
                    BoltPattern.BoltDiameter = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorBase.Instance.getNextAvailableBoltDiameter(sBoltsStandard, sBoltsSet, sBoltsMaterial, dfCurBoltDiameter, out bChangeBolt);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // if the optimazed bolt diameter is not fullfiled, then let the orignal one be the governing part of the calculation
            if (JointStatus != eJointStatus.kJointStatusAccepted)
            {
                // No diameter passed, so the entry diameter and group-1 row count are restored and
                // checked again. The report then shows the failing check for the sizes the user
                // had.
                m_joint.SetJointParam(dfBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltDiameter;
                m_joint.SetJointParam(nGr1NoLines, "Gr1NoLines");
                BoltPattern.BoltDiameter = m_dfBoltDiameter;
                getBoltPattern(out BoltPattern, false);

                CurReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                CurReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck BoltsPresize = new BoltStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), CurReport, m_NAStandard, m_DesignSystem, BoltPattern, dfFu, dfThickness, false, dfEffortsAngle);
                BoltsPresize.UsedForChecking = false;
                BoltsPresize.BoltVerticalTopOffset[0] = 0;
                BoltsPresize.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
                BoltsPresize.BoltHorizontalLeftOffset[0] = 0;
                BoltsPresize.BoltHorizontalLeftOffset[1] = -getDistBtwSecBeamAndMainFace();
                BoltsPresize.ThreadCondition = m_BoltThreadCondition;
                BoltsPresize.BoltStandard = sBoltsStandard;
                BoltsPresize.BoltMaterial = sBoltsMaterial;
                BoltsPresize.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
                BoltsPresize.UseElasticMethod = m_nBoltCheckMethod;
                if (dfPnr < 0.0f || Utils.Equals(dfPnr, 0.0f))
                    BoltsPresize.OnlyShearForceExists = true;
                JointStatus = BoltsPresize.Check(dfForceTot, m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected;
            }
            else
            {
                // The passing diameter stays in the joint and the field.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Only the capacity of the final attempt reaches the main report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(CurReport.ConnectionCapacity);

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            // The chapter just added is replaced by the scratch report's last chapter, so the main
            // report shows only the final bolt attempt.
            Report.Chapter[Report.Chapter.Length - 1] = CurReport.Chapter[CurReport.Chapter.Length - 1];

            return JointStatus;
        }

        // connection plate checking function for presizing
        eJointStatus presizePlate(JointDesignReport Report, JointDesignUtils.RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Thickens the plate until the plate check passes, for at most 10 attempts. It adds 1
            // per step when m_DesignSystem is 0 and 1.5875 otherwise. If all attempts fail, it
            // restores the entry thickness. It sets m_bRedoAllChecking when the stored thickness
            // changed. For example, 10 failing until 13 passes stores 13 and requests another
            // pass.
            eJointStatus JointStatus = eJointStatus.kJointStatusAutoRejected;

            //get the input plate thickness 
            double dfOriginalPlateTickness = m_dfPlateThickness;

            double dfSecondaryWebThickness = m_ProfilesData[1].tw;

            //get the plateWeldLength 
            double dfPlateWeldLength = 0;
            int nHorizNoBolts = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nGr2NoLines = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            // Weld length is computed as in checkPlate: "WeldLengthIfNoBolts" without bolts,
            // otherwise the sum of the row distances.
            if (nHorizNoBolts == 0 || nGr1NoLines + nGr2NoLines == 0)
                dfPlateWeldLength = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100.0);
            else
                for (int i = 0; i < BoltPattern.IntermedDistRows.Length; ++i)
                    dfPlateWeldLength = dfPlateWeldLength + BoltPattern.IntermedDistRows[i];

            JointDesignReport CurReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurReport.Name = Prompts.Instance["CurrentReport"];
            CurReport.AddLoadCase("");

            //make a loop to make sure the connection plate strength is OK
            int nIteration = 0;
            while (JointStatus != eJointStatus.kJointStatusAccepted && nIteration < 10)
            {
                CurReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                CurReport.ConnectionCapacity.resetValues();
                PlateStrengthCheck Plate = new PlateStrengthCheck(new UnitsManager(m_joint.Units), CurReport, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness,
                                                                    dfSecondaryWebThickness, dfPlateWeldLength, m_PlateMaterial);
                // Thickness is raised after a failed attempt, so after ten failures the field is
                // one step past the tenth tested value; the fallback below overwrites it.
                JointStatus = (Plate.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected);
                if (JointStatus != eJointStatus.kJointStatusAccepted)
                {
                    if (m_DesignSystem == 0) //US or Metric
                        m_dfPlateThickness += 1;
                    else
                        m_dfPlateThickness += 1.5875;
                }
                nIteration++;
            }

            // if this loop is passed without success, then set the original values to the plate
            if (JointStatus != eJointStatus.kJointStatusAccepted)
            {
                // Restores the entry thickness in the joint and field, then reruns the check so
                // the report shows that thickness.
                m_joint.SetJointParam(dfOriginalPlateTickness, "PlateThickness");
                m_dfPlateThickness = dfOriginalPlateTickness;
                CurReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                CurReport.ConnectionCapacity.resetValues();
                PlateStrengthCheck Plate = new PlateStrengthCheck(new UnitsManager(m_joint.Units), CurReport, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness,
                                                                     dfSecondaryWebThickness, dfPlateWeldLength, m_PlateMaterial);
                JointStatus = (Plate.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected);
            }

            // The final thickness is written back whether it was raised or restored.
            m_joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
            // A raised plate invalidates the bolt, beam and weld results already computed in this
            // pass.
            if (!Utils.Equals(m_dfPlateThickness, dfOriginalPlateTickness))
            {
                m_bRedoAllChecking = true;
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(CurReport.ConnectionCapacity);

            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            // As in presizeBolts, only the final scratch chapter is copied into the main report.
            Report.Chapter[Report.Chapter.Length - 1] = CurReport.Chapter[CurReport.Chapter.Length - 1];

            return JointStatus;
        }

        // function for main beams weld checking by presize
        eJointStatus presizeWeldOnMain(JointDesignReport Report, int nTorsorsIndex)
        {
            // Starts the weld at the larger of the stored "WeldThickMainWeb" and a formula
            // minimum, then raises it up to 10 times until the weld check passes. If none passes,
            // it restores the stored size and rechecks. One weld line is assumed, and the length
            // is the presized m_dfPlateHeightAtMainFace.
            eJointStatus JointStatus = eJointStatus.kJointStatusAutoRejected;
            //Assuming the load case type is uniform, load until service load ultimate will
            //be 0.75
            double dfLUFL = 0.75f;

            // get input data
            double dfOriginalWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldThickMainWeb", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            double dfWeldThickness = dfOriginalWeldThickness;
            double dfLength = m_dfPlateHeightAtMainFace;

            // for presizing: compute minimum weld thickness
            int nWeldLineCount = 1;
            double dfMinimumWeldTickness;
            // LRFD minimum is R / (0.75 × n × 0.6 × FEXX × cos45° × L). ASD uses R / (n × 0.6 ×
            // FEXX × cos45° × L / 2). For example, R 100000, FEXX 400, L 200 and n 1 give about
            // 3.93 for LRFD and 5.89 for ASD.
            if (m_NAStandard == NAStandard.kNA_LRFD)
                dfMinimumWeldTickness = System.Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (dfLUFL * nWeldLineCount * 0.6 * m_dfFEXX * System.Math.Cos(System.Math.PI / 4) * dfLength);
            else
                dfMinimumWeldTickness = System.Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (nWeldLineCount * 0.6 * m_dfFEXX * System.Math.Cos(System.Math.PI / 4) * dfLength / 2);
            // The formula can only raise the size; a larger stored size is kept as the start.
            if (dfOriginalWeldThickness < dfMinimumWeldTickness)
                dfWeldThickness = dfMinimumWeldTickness;

            double[] dfThickness = new double[2];
            double[] dfFu = new double[2];

            dfThickness[0] = m_dfPlateThickness;
            dfThickness[1] = m_ProfilesData[0].tw;

            dfFu[0] = m_PlateMaterial.Fu;
            dfFu[1] = m_ProfilesData[0].Material.Fu;

            JointDesignReport CurReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurReport.Name = Prompts.Instance["CurrentReport"];
            CurReport.AddLoadCase("");

            //make a loop to make sure the weld strength is OK
            int nIteration = 0;
            while (JointStatus != eJointStatus.kJointStatusAccepted && nIteration < 10)
            {
                CurReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
                CurReport.ConnectionCapacity.resetValues();
                // Each attempt checks the current dfWeldThickness against the resultant force and
                // writes into the scratch report.
                WeldStrengthCheck WeldsMain = new WeldStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), CurReport, m_NAStandard, m_DesignSystem, dfLength, dfWeldThickness, m_dfFEXX, nWeldLineCount, dfThickness, dfFu, false);

                int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
                WeldsMain.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
                WeldsMain.doCheckMaxWeldSize = false;

                JointStatus = (WeldsMain.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected);
                if (JointStatus != eJointStatus.kJointStatusAccepted)
                {
                    // The step is 1 when m_DesignSystem is 0 and 1.5875 otherwise, matching the
                    // plate steps.
                    if (m_DesignSystem == 0)
                        dfWeldThickness++;
                    else
                        dfWeldThickness += 1.5875;
                }
                nIteration++;
            }

            // if this loop is passed and the input weld size is not sufficent, then set the original values to the check object
            if (JointStatus != eJointStatus.kJointStatusAccepted)
            {
                // Restores the stored size and rechecks it so the report and the recorded
                // thickness show it.
                m_joint.SetJointParam(dfOriginalWeldThickness, "WeldThickMainWeb");
                dfWeldThickness = dfOriginalWeldThickness;

                CurReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
                CurReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldsMain = new WeldStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), CurReport, m_NAStandard, m_DesignSystem, dfLength, dfOriginalWeldThickness, m_dfFEXX, nWeldLineCount, dfThickness, dfFu, false);
                int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
                WeldsMain.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
                WeldsMain.doCheckMaxWeldSize = false;

                JointStatus = (WeldsMain.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected);
            }
            else
                m_joint.SetJointParam(dfWeldThickness, "WeldThickMainWeb");

            Report.ConnectionCapacity.setNecessaryValuesFrom(CurReport.ConnectionCapacity);

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
            Report.Chapter[Report.Chapter.Length - 1] = CurReport.Chapter[CurReport.Chapter.Length - 1];

            // For load case 0, records the size that ends up in use, which is either the passing
            // size or the restored one.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldCheckingOnMain"], Thickness = dfWeldThickness });

            return JointStatus;
        }

        // function for secondary beams weld checking by presize
        eJointStatus presizeWeldOnSecondary(JointDesignReport Report, int nTorsorsIndex)
        {
            // Same procedure as presizeWeldOnMain, but on the secondary side. It uses
            // "WeldThickAtSecBeam", length "WeldLengthIfNoBolts", the secondary profile's tw and
            // Fu, and offset weld lines when two identical connection objects are present.
            eJointStatus JointStatus = eJointStatus.kJointStatusAutoRejected;
            //Assuming the load case type is uniform, load until service load ultimate will
            //be 0.75
            double dfLUFL = 0.75f;

            // get input data
            double dfOriginalWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldThickAtSecBeam", ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            double dfWeldThickness = dfOriginalWeldThickness;
            double dfLength = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100.0);

            // for presize: compute minimum weld thickness
            int nWeldLineCount = 1;
            double dfMinimumWeldTickness;
            // Same minimum-size formulas as the main weld, with this weld's length.
            if (m_NAStandard == NAStandard.kNA_LRFD)
                dfMinimumWeldTickness = System.Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (dfLUFL * nWeldLineCount * 0.6 * m_dfFEXX * System.Math.Cos(System.Math.PI / 4) * dfLength);
            else
                dfMinimumWeldTickness = System.Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) / (nWeldLineCount * 0.6 * m_dfFEXX * System.Math.Cos(System.Math.PI / 4) * dfLength / 2);
            if (dfOriginalWeldThickness < dfMinimumWeldTickness)
                dfWeldThickness = dfMinimumWeldTickness;

            double[] dfThickness = new double[2];
            double[] dfFu = new double[2];

            dfThickness[0] = m_dfPlateThickness;
            dfThickness[1] = m_ProfilesData[1].tw;

            dfFu[0] = m_PlateMaterial.Fu;
            dfFu[1] = m_ProfilesData[1].Material.Fu;

            //make a loop to make sure the weld strength is OK
            int nIteration = 0;
            bool bWeldLineOffset = false;
            int nNumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            if (nNumberOfIdenticalConnObjs == 2)
                bWeldLineOffset = true;

            JointDesignReport CurReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurReport.Name = Prompts.Instance["CurrentReport"];
            CurReport.AddLoadCase("");

            while (JointStatus != eJointStatus.kJointStatusAccepted && nIteration < 10)
            {
                CurReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
                CurReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldsMain = new WeldStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), CurReport, m_NAStandard, m_DesignSystem, dfLength, dfWeldThickness, m_dfFEXX, nWeldLineCount, dfThickness, dfFu, bWeldLineOffset);
                WeldsMain.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;

                // Each attempt checks the resultant sqrt(V²+P²) of this load case.
                JointStatus = (WeldsMain.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected);
                if (JointStatus != eJointStatus.kJointStatusAccepted)
                {
                    if (m_DesignSystem == 0)
                        dfWeldThickness++;
                    else
                        dfWeldThickness += 1.5875;
                }
                nIteration++;
            }


            // if this loop is passed and the input weld size is not sufficent, then set the original values to the check object
            if (JointStatus != eJointStatus.kJointStatusAccepted)
            {
                // Restores "WeldThickAtSecBeam" and reruns the check at that size for the report.
                m_joint.SetJointParam(dfOriginalWeldThickness, "WeldThickAtSecBeam");
                dfWeldThickness = dfOriginalWeldThickness;

                CurReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
                CurReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldsMain = new WeldStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), CurReport, m_NAStandard, m_DesignSystem, dfLength, dfOriginalWeldThickness, m_dfFEXX, nWeldLineCount, dfThickness, dfFu, bWeldLineOffset);
                WeldsMain.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;

                JointStatus = (WeldsMain.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.kCheckOK ? eJointStatus.kJointStatusAccepted : eJointStatus.kJointStatusRejected);
            }
            else
                m_joint.SetJointParam(dfWeldThickness, "WeldThickAtSecBeam");

            Report.ConnectionCapacity.setNecessaryValuesFrom(CurReport.ConnectionCapacity);

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
            // Copies the final scratch chapter into the main report, as the other presize methods
            // do.
            Report.Chapter[Report.Chapter.Length - 1] = CurReport.Chapter[CurReport.Chapter.Length - 1];

            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"], Thickness = dfWeldThickness });

            return JointStatus;
        }

        /// <summary>
        /// Plain get/set over m_nRecalculateSimpleMaxTorsor, which the constructor starts at 0.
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
        /// Loads configuration data, then lets per-joint module data override each value. It sets
        /// the standard, formats, electrode FEXX and design system. It builds the per-case forces
        /// and their projections, the profile data of both beams, the plate material, the hole
        /// tolerance, the plate thickness and the bolt diameter. bUsedForChecking selects the plate
        /// material source.
        /// </summary>
        void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sElectrode;
            int nTempNAStandard;
            int nTempDefaultUniformLoad;
            int nTempUFLType;
            int nMomentType;
            // The configuration call fills the electrode, standard, uniform-load flag,
            // uniform-load type, moment type and bolt check method.
            Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.getConfigurationData(1, out sElectrode, out nTempNAStandard, out nTempDefaultUniformLoad, out nTempUFLType, out nMomentType, out m_nBoltCheckMethod);

            // after the standard was changed: replace the data of the present joint
            nTempNAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nTempNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", nTempDefaultUniformLoad);
            nTempUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nTempUFLType);
            sElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sElectrode);
            int BoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (AstDocReport.eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // 0 means threads are not in the shear plane; any other stored value means they are.
            if (BoltThreadCondition == 0)
                m_BoltThreadCondition = eBoltThreadCondition.kThreadNotInShear;
            else
                m_BoltThreadCondition = eBoltThreadCondition.kThreadInShear;

            if (nConclusionReportFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.kTextReportTxt;
            else
                m_ConclusionReportFormat = eTextReportFormat.kTextReportMd;

            // 0 selects LRFD, other values ASD. This also decides the subtitle and the weld
            // minimum formula.
            if (nTempNAStandard == 0)
                m_NAStandard = NAStandard.kNA_LRFD;
            else
                m_NAStandard = NAStandard.kNA_ASD;

            if (nReportFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.kDetailedReportRTF;
            else
                m_DetailedReportFormat = eDetailedReportFormat.kDetailedReportHTML;

            // Reset before Utils.getDesignSystem so the value is defined if that call leaves it
            // unchanged.
            m_DesignSystem = 0;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            // FEXX is derived from the electrode name, so a per-joint electrode changes all weld
            // checks.
            m_dfFEXX = Utils.getFEXXValue(sElectrode);

            // 0  =  Check Only
            // 1  =  Auto. Check
            int nAutomaticValues = 1;  // case of Import and case of no CalculationMethod
            // Joints with detailed torsors default to load-case mode (0) instead of uniform load
            // (1), unless a stored value says otherwise.
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;
            nAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nAutomaticValues);

            // compute the forces
            Utils.getBeamUniformLoadEffort((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                           m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out _, out _, out _);

            // Uniform-load mode builds one case with P 0. V is m_dfVR when DefaultUniformLoad is
            // 0; otherwise it is the plastic value when UFLType is 0 and the elastic value for
            // other types.
            if (nAutomaticValues == 1)  // load defaultUniformLoad
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];
                if (m_nDefaultUniformLoad == 0)
                    m_dfV[0] = m_dfVR;
                else if (nTempUFLType == 0)
                    m_dfV[0] = m_dfTRPlastic;
                else
                    m_dfV[0] = m_dfTRElastic;
                m_dfP[0] = 0;
            }

            else  // load detailed data or simplemax
            {
                bShowLoadCaseName = true;
                // Load-case mode takes P, V and case names from the joint's loading cases; the
                // projection arrays are then sized to the case count.
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out double[] _, out m_dfP, out m_dfV, out m_sCaseName, 1);

                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];

                // A single case whose name starts with "SimpleMax" hides the case name.
                if (m_sCaseName.Length == 1)
                    if (m_sCaseName[0].StartsWith("SimpleMax"))
                        bShowLoadCaseName = false;
            }

            // Projects each case's P and V onto the main beam. The checks use m_dfP_proj and
            // m_dfV_proj, while the bolts and welds use the raw resultant.
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Utils.getCombinedForcesDataAtMain((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0],
                                                        (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1],
                                                        null,
                                                        m_dfP[i],
                                                        m_dfV[i],
                                                        0, 0,
                                                        out m_dfP_proj[i],
                                                        out m_dfV_proj[i],
                                                        out _, out _, out _, out _);
            }


            // compute the physical position of the CreatedObject to know point of touch
            Utils.getIntersectionPoint(m_joint.InputObjects, out IPoint3d Point, null);

            // collect the profile data of both beams
            m_ProfilesData = new ProfileData[2];
            for (int i = 0; i < 2; ++i)
            {
                if (i == 0)
                {
                    m_ProfilesData[i] = new ProfileData((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], Point);
                }
                else
                {
                    AstSTEELAUTOMATIONLib.ICS3d PhCsEnd = null;
                    AstSTEELAUTOMATIONLib.eBeamEnd cntEnd = new eBeamEnd();
                    ((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0], -1,
                                                                                                    ref PhCsEnd, ref cntEnd, true);
                    AstSTEELAUTOMATIONLib.ILine3d Line = (AstSTEELAUTOMATIONLib.ILine3d)new DSCGEOMCOMLib.Line3dClass();
                    Line.CreateFromVectorAndPoint(PhCsEnd.Origin, PhCsEnd.ZAxis);
                    AstSTEELAUTOMATIONLib.IPoint3dArray MainBodyIntersectPoints = ((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0])
                        .getAstModeler(AstSTEELAUTOMATIONLib.eBodyContext.kPhysical).intersectWithLine(Line);
                    Utils.SortPoints(ref MainBodyIntersectPoints, PhCsEnd.ZAxis);
                    AstSTEELAUTOMATIONLib.IPoint3d SnetPoint = (AstSTEELAUTOMATIONLib.IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    SnetPoint.setFrom(PhCsEnd.Origin);
                    if (MainBodyIntersectPoints.Count != 0)
                        SnetPoint.setFrom(MainBodyIntersectPoints[MainBodyIntersectPoints.Count - 1]);
                    m_ProfilesData[i] = new ProfileData((AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1], SnetPoint);
                }
            }

            // initialize standard check data for computation
            if (bUsedForChecking)
            {
                // Check mode uses the material of the created "LugPlate#1", falling back to
                // "ASTMA36" when no such plate exists. Presize mode uses the defaults provider's
                // plate material.
                string sPlateMaterial = "ASTMA36";
                for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                    if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "LugPlate#1")
                    {
                        sPlateMaterial = ((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString();
                        break;
                    }
                m_PlateMaterial = new Material(sPlateMaterial);
            }
            else
                m_PlateMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));

            m_dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            // The defaults provider's thickness applies only when the joint has no
            // "PlateThickness" value.
            m_dfPlateThickness = (double)ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness");
            m_dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", m_dfPlateThickness);
            // Bolt diameter comes from the joint, with the defaults provider's diameter as
            // fallback.
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
        }

        /// <summary>
        /// Presize copes start from the joint's cope parameters (defaults 5 for lengths, 10 for
        /// depths). They are adjusted by the length and depth settings, then zeroed for copes that
        /// are off or use other modes, and clamped at 0.
        /// </summary>
        void computeCopeData4Presize()
        {
            int nTopCope = (int)Utils.getJointParameter(m_joint, "TopCope", 0);
            int nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCope", 0);

            AstSTEELAUTOMATIONLib.IBeam mainBeam = (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0];
            AstSTEELAUTOMATIONLib.IBeam secondaryBeam = (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1];

            var dfMainHeight = m_ProfilesData[0].H;
            var dfMainWidth = m_ProfilesData[0].W;
            var dfMainWebThickness = m_ProfilesData[0].tw;
            var dfThickness = m_ProfilesData[0].tf;

            var dfDistBtwSecBeamAndMainFace = getDistBtwSecBeamAndMainFace();

            var dfFlangeHeight = m_ProfilesData[1].H;
            var dfFlangeThickness = m_ProfilesData[1].tf;
            var dfFlangeRadius = m_ProfilesData[1].R;

            // to reset evt. old values
            m_dfTopCopeLength = (double)Utils.getJointParameter(m_joint, "TopCopeLength", 5.0);
            m_dfTopCopeDepth = (double)Utils.getJointParameter(m_joint, "TopCopeDepth", 10.0);
            m_dfBottomCopeLength = (double)Utils.getJointParameter(m_joint, "BottomCopeLength", 5.0);
            m_dfBottomCopeDepth = (double)Utils.getJointParameter(m_joint, "BottomCopeDepth", 10.0);

            int nTopSetting4Length = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4Length", 1);
            int nTopSetting4Depth = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4Depth", 1);
            int nBottomSetting4Length = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4Length", 1);
            int nBottomSetting4Depth = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4Depth", 1);

            bool bRotateMainBeam;
            Utils.isMainBeamRotated(mainBeam, secondaryBeam, out bRotateMainBeam, true);
            bool bIsWebMainBeamExtrPosYAxis;
            Utils.isMainBeamRotated(secondaryBeam, mainBeam, out bIsWebMainBeamExtrPosYAxis, true);

            // Length setting 1 adds (W − tw)/2 of the main profile and subtracts the gap to the
            // main face. For example, 5 + (200 − 10)/2 − 10 = 90. Setting 2 subtracts tw/2 and the
            // gap: 5 − 5 − 10 = −10, which is later clamped to 0.
            switch (nTopSetting4Length)
            {
                case 1: // Web with cutback
                    m_dfTopCopeLength = m_dfTopCopeLength +
                                    (dfMainWidth - dfMainWebThickness) / 2 -
                                    dfDistBtwSecBeamAndMainFace;
                    break;

                case 2: // Web without cutback
                    m_dfTopCopeLength = m_dfTopCopeLength -
                                    dfMainWebThickness / 2 -
                                    dfDistBtwSecBeamAndMainFace;
                    break;
            }

            switch (nBottomSetting4Length)
            {
                case 1: // Web with cutback
                    m_dfBottomCopeLength = m_dfBottomCopeLength +
                                    (dfMainWidth - dfMainWebThickness) / 2 -
                                    dfDistBtwSecBeamAndMainFace;
                    break;

                case 2: // Web without cutback
                    m_dfBottomCopeLength = m_dfBottomCopeLength -
                                    dfMainWebThickness / 2 -
                                    dfDistBtwSecBeamAndMainFace;
                    break;

            }

            // Fixed at 0 here, so it does not change the depth formulas below.
            double dfMainBeamFlangeThickness = 0;   // only for detailed connections

            // The depth settings apply when both rotation flags from Utils.isMainBeamRotated are
            // true. Setting 0 subtracts half the height difference; for example, 120 − (500 −
            // 300)/2 = 20. Setting 1 also adds the main profile's tf: 20 + 15 = 35. Setting 3 uses
            // the secondary profile's R plus its tf.
            if (bRotateMainBeam)
            {
                if (!bRotateMainBeam || bRotateMainBeam && bIsWebMainBeamExtrPosYAxis)
                {
                    switch (nTopSetting4Depth)
                    {
                        case 0: // Flange to upper or lower flange
                            m_dfTopCopeDepth = m_dfTopCopeDepth - (dfMainHeight - dfFlangeHeight) / 2 - dfMainBeamFlangeThickness;
                            break;
                        case 1: // Flange to top or bottom of profile
                            m_dfTopCopeDepth = m_dfTopCopeDepth - (dfMainHeight - dfFlangeHeight) / 2 + dfThickness - dfMainBeamFlangeThickness;
                            break;
                        case 3: // No cutback
                            m_dfTopCopeDepth = dfFlangeRadius + dfFlangeThickness;
                            break;
                    }
                }
            }

            if (bRotateMainBeam)
            {
                if (!bRotateMainBeam || bRotateMainBeam && bIsWebMainBeamExtrPosYAxis)
                {
                    switch (nBottomSetting4Depth)
                    {
                        case 0: // Flange to upper or lower flange
                            m_dfBottomCopeDepth = m_dfBottomCopeDepth - (dfMainHeight - dfFlangeHeight) / 2 - dfMainBeamFlangeThickness;
                            break;
                        case 1: // Flange to top or bottom of profile
                            m_dfBottomCopeDepth = m_dfBottomCopeDepth - (dfMainHeight - dfFlangeHeight) / 2 + dfThickness - dfMainBeamFlangeThickness;
                            break;
                        case 3: // No cutback
                            m_dfBottomCopeDepth = dfFlangeRadius + dfFlangeThickness;
                            break;
                    }
                }
            }
            // With cope mode 0 and this rotation case, that side's length and depth are zeroed.
            if (!bRotateMainBeam || bRotateMainBeam && !bIsWebMainBeamExtrPosYAxis)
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

            // case of cope chosen but data from previous combination in environment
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
            // case of no cope chosen but data from previous combination in environment
            if (m_dfTopCopeLength < 0.0)
                m_dfTopCopeLength = 0.0;
            if (m_dfTopCopeDepth < 0.0)
                m_dfTopCopeDepth = 0.0;
            if (m_dfBottomCopeLength < 0.0)
                m_dfBottomCopeLength = 0.0;
            if (m_dfBottomCopeDepth < 0.0)
                m_dfBottomCopeDepth = 0.0;
        }

        // compute the plate height at main face for presizing
        void computePlateHeightAtMainFace4Presize()
        {
            // Adjusts the pattern-height estimate from SetPresizeValues by plate type and vertical
            // layout. It subtracts the main profile's tf and the corner size where the plate meets
            // the main face. For example, type 3 with H 500, tf 15 and corner 20 gives 500 − 70 =
            // 430.
            double dfProfileHeight = m_ProfilesData[0].H;
            double dfProfileThickness = m_ProfilesData[0].tf;
            double dfCornerSize = (double)Utils.getJointParameter(m_joint, "CornerSize", Utils.getUnitDependentValue(m_joint, 20.0, 25.4));
            double dfVertSetOutDist = (double)Utils.getJointParameter(m_joint, "VertSetOutDist", Utils.getUnitDependentValue(m_joint, 30.0, 25.4));
            double dfGr1VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", Utils.getUnitDependentValue(m_joint, 50.0, 50.8));

            int nPlateType = (int)Utils.getJointParameter(m_joint, "PlateType", 0);
            int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout", 0);

            switch (nPlateType)
            {
                // Type 0 keeps the pattern height unchanged.
                case 0: // Square connection plate only
                    break;
                case 1: // Rounded corners
                    switch (nVertLayout)
                    {
                        case 0: // Table specifications
                            // For example, a pattern height of 300 with set-out 30, tf 15 and
                            // corner 20 gives 300 + 30 − 35 = 295.
                            m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace + dfVertSetOutDist - (dfProfileThickness + dfCornerSize);
                            break;
                        case 1: // Web to bolt edge row distance "First bolt"
                            m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace - dfGr1VertStartDist + dfVertSetOutDist - (dfProfileThickness + dfCornerSize);
                            break;
                        case 2: // Symmetric to beam web
                            // For example, a pattern height of 300 with H 500 gives 150 + 250 − 35
                            // = 365.
                            m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace / 2 + dfProfileHeight / 2 - (dfProfileThickness + dfCornerSize);
                            break;
                    }
                    break;
                case 2: // End cutback
                    switch (nVertLayout)
                    {
                        case 0: // Table specifications
                            // For end cutback with layout 0, the height does not depend on the
                            // pattern: H − set-out − (tf + corner).
                            m_dfPlateHeightAtMainFace = -dfVertSetOutDist + dfProfileHeight - (dfProfileThickness + dfCornerSize);
                            break;
                        case 1: // Web to bolt edge row distance "First bolt"
                            m_dfPlateHeightAtMainFace = dfGr1VertStartDist - dfVertSetOutDist + dfProfileHeight - (dfProfileThickness + dfCornerSize);
                            break;
                        case 2: // Symmetric to beam web
                            m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace / 2 + dfProfileHeight / 2 - (dfProfileThickness + dfCornerSize);
                            break;
                    }
                    break;
                case 3: // Plate as profile
                    m_dfPlateHeightAtMainFace = dfProfileHeight - 2 * (dfProfileThickness + dfCornerSize);
                    break;
                case 4: // No plates beyond the boltpattern
                    m_dfPlateHeightAtMainFace = dfProfileHeight - 2 * (dfProfileThickness + dfCornerSize);
                    break;
            }
        }

        void setSituationPresizeValues()
        {
            // Marks these parameters through Utils.useSituationParameter. SetPresizeValues calls
            // this before re-reading "BoltsDiameter".
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
            Utils.useSituationParameter(m_joint, "ChangeSide");

            Utils.useSituationParameter(m_joint, "PlateType");
            Utils.useSituationParameter(m_joint, "CreateStiffener");

            Utils.useSituationParameter(m_joint, "CutBack");
        }

        // axial load checking
        eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern Bolts, int nTorsorsIndex)
        {
            // Checks the plate under the projected axial force. The same pattern is passed for
            // both plies, prying is not checked, and the object is marked as a plate with two
            // identical objects when ChangeSide is above 1.
            double dfSecondaryWebThickness = m_ProfilesData[1].tw;

            string sBoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            AxialLoadCheck Axial = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, Bolts, Bolts, m_dfPlateThickness, m_PlateMaterial, sBoltStandard, sBoltMaterial,
                                                      dfSecondaryWebThickness);
            Axial.PryingCheck = false;
            Axial.ObjectStrengthOnAxialLoad = true;
            Axial.ObjectIsPlate = true;
            Axial.NumberOfIdenticalConnObjs = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;

            // Uses the projected axial force, which CheckJoint and PresizeJoint have already
            // confirmed is positive.
            if (Axial.Check(m_dfP_proj[nTorsorsIndex]) != CheckState.kCheckOK)
                return eJointStatus.kJointStatusRejected;

            return eJointStatus.kJointStatusAccepted;
        }

        // distance between secondary beam and main beam's web
        double getDistBtwSecBeamAndMainFace()
        {
            // Starts from the "CutBack" parameter, whose default comes from
            // Utils.getUnitDependentValue, and shifts it by layout. Layout 1 keeps it. Layout 2
            // adds (W − tw)/2 when the main beam is rotated. Layout 0 and unknown values subtract
            // tw/2 when rotated and H/2 otherwise. For example, cutback 10, W 200, tw 10 and H 400
            // give 105, 5 and −190 respectively. Callers negate the result for horizontal bolt
            // offsets.
            double dfDistance = 0;
            dfDistance = (double)Utils.getJointParameter(m_joint, "CutBack", Utils.getUnitDependentValue(m_joint, 10.0, 12.7));

            AstSTEELAUTOMATIONLib.IBeam mainBeam = (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[0]; // this is the beam with the web to show
            AstSTEELAUTOMATIONLib.IBeam secondaryBeam = (AstSTEELAUTOMATIONLib.IBeam)m_joint.InputObjects[1];

            double dfHeight = m_ProfilesData[0].H;
            double dfWidth = m_ProfilesData[0].W;
            double dfThickness = m_ProfilesData[0].tw;

            bool bRotateMainBeam;
            Utils.isMainBeamRotated(mainBeam, secondaryBeam, out bRotateMainBeam, true);

            int nCopeType = (int)Utils.getJointParameter(m_joint, "CutBackLayout", 1);

            switch (nCopeType)
            {
                case 1: // Web to main beam's web
                    break;
                case 2: // And main beam's flange
                    if (bRotateMainBeam == true)
                        dfDistance += (dfWidth - dfThickness) / 2;
                    break;
                case 0:
                default:
                    if (bRotateMainBeam == true)
                        dfDistance -= dfThickness / 2;  // to main beam's web
                    else
                        dfDistance -= dfHeight / 2;     // to main beam's bottom flange
                    break;
            }

            return dfDistance;
        }

        /// <summary>
        /// Returns the parameter names this module reads from the joint, so the host can relate
        /// them to the design.
        /// </summary>
        public void GetUsedParameters(ref System.Array pUsedParams)
        {
            string[] usedParams = new string[] {"HorizNoBolts", // <= Horizontal number of bolts;
                                                "Gr1NoLines", // <= Vertical number of bolts in group 1;
                                                "Gr2NoLines", // <= Vertical number of bolts in group 2;
                                                "WeldTypeToSecBeam", // <= Weld to secondary beam;
                                                "ChangeSide", // <= Connection side(s);
                                                "WeldLengthIfNoBolts", // <= Length of the welds on the secondary beam;
                                                "TopCope", // <= Cope Top beam;
                                                "BottomCope", // <= Cope Bottom beam;
                                                "WeldThickMainWeb", // <= Thickness of weld on main beam;
                                                "WeldThickAtSecBeam", // <= Thickness of weld on secondary beam;
                                                "HorizEdgeDistStart", // <= Horizontal left edge distance;
                                                "HorizLayout", // <= Horizontal position;
                                                "Gr1VertStartDist", // <= Vertical end edge distance group 1;
                                                "Gr2VertStartDist", // <= Vertical end edge distance group 2;
                                                "HorizIntermedDist", // <= Horizontal intermediate distances
                                                "Gr1VertIntermedDist", // <= Vertical intermediate distances group 1;
                                                "Gr2VertIntermedDist", // <= Vertical intermediate distances group 2;
                                                "VertEndDist", // <= Vertical end edge distance;
                                                "HorizEdgeDistEnd", // <= Horizontal right edge distance;
                                                "SlottedPart", // <= Left or right slotted;
                                                "SlotDirection", // <= Slot direction;
                                                "SlotOffset", // <= Slot offset;
                                                "SlotLength", // <= Slot length;
                                                "VertLayout", // <= Vertical layout;
                                                "VertSetOutDist", // <= Set-out distance;
                                                "PlateThickness", // <= Connection plate thickness;
                                                "TopCopeLength", // <= Length top cope;
                                                "TopCopeDepth", // <= Depth top cope;
                                                "BottomCopeLength", // <= Length bottom cope;
                                                "BottomCopeDepth", // <= Depth bottom cope;
                                                "TopCopeSetting4Length", // <= Top cope length based on;
                                                "TopCopeSetting4Depth", // <= Top cope depth based on;
                                                "BottomCopeSetting4Length", // <= Bottom cope length based on;
                                                "BottomCopeSetting4Depth", // <= Bottom cope depth based on;
                                                "CornerSize", // <= Round plate corner size;
                                                "PlateType", // <= Plate type;
                                                "CutBack", // <= Cut back to main profile;
                                                "CutBackLayout"  // <= Cut back layout;

            };
            // The string array is handed back through the ref System.Array parameter.
            pUsedParams = usedParams;
        }

        #endregion

        #region private variables

        /// <summary>
        /// Replaced on each GenerateReportDescription call and read through GenericString.
        /// </summary>
        private JointDesignUtils.UnitFormattableString m_UnitFormattableString;

        /// <summary>
        /// Set by the host through the Joint property.
        /// </summary>
        private AstSTEELAUTOMATIONLib.StressModuleJoint m_joint;

        /// <summary>
        /// These dialogs are created by the page methods and disposed by FreeUserPages or
        /// FreeUserTorsorsPage.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        private TorsorsDlg m_pTorsorsPage;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;

        // parameters of NAStandardDlg
        private NAStandard m_NAStandard;
        /// <summary>
        /// Set in setDefaultValues. A value of 0 selects steps of 1 in the presize loops; other
        /// values select 1.5875.
        /// </summary>
        private JointDesignUtils.DesignSystem m_DesignSystem;
        private eBoltThreadCondition m_BoltThreadCondition;
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private AstDocReport.eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Passed to the bolt checks as UseElasticMethod.
        /// </summary>
        private int m_nBoltCheckMethod;

        // total values
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;

        // parameters of SimpleTorsorsDlg
        private string[] m_sCaseName;
        /// <summary>
        /// Forces per load case, indexed by nTorsorsIndex in the check methods. The _proj arrays
        /// hold the values projected onto the main beam.
        /// </summary>
        private double[] m_dfV;
        private double[] m_dfP;
        private double[] m_dfP_proj;
        private double[] m_dfV_proj;

        // parameters of ShearPlateParametersDlg
        private double m_dfTopCopeLength;
        private double m_dfTopCopeDepth;
        private double m_dfBottomCopeLength;
        private double m_dfBottomCopeDepth;
        /// <summary>
        /// Set by computeCopeData from the cut body, or in SetPresizeValues as H minus both cope
        /// depths.
        /// </summary>
        private double m_dfSecBeamMinHeight;  // equals secondary beam's height minus top and bottom cope height
        /// <summary>
        /// Length of the weld to the main beam: measured from the lug plate when checking, derived
        /// from the bolt pattern and plate type when presizing.
        /// </summary>
        private double m_dfPlateHeightAtMainFace;
        private double m_dfFEXX;
        /// <summary>
        /// Material of the connection plate, used for plate, bolt bearing, weld and axial checks.
        /// </summary>
        private Material m_PlateMaterial;

        private int m_nRecalculateSimpleMaxTorsor;
        private int m_nDefaultUniformLoad; // on/off
        /// <summary>
        /// Hole tolerance from the defaults provider, used in hole sizes and default edge
        /// distances.
        /// </summary>
        private double m_dfHoleTolerance;
        /// <summary>
        /// Current plate thickness. presizePlate may raise it, and it persists across presize
        /// passes.
        /// </summary>
        private double m_dfPlateThickness;
        private double m_dfBoltDiameter;
        /// <summary>
        /// Set by presizePlate when the thickness changed; PresizeJoint repeats its pass while it
        /// is true.
        /// </summary>
        private bool m_bRedoAllChecking;

        private List<WeldInfo> m_WeldsThickness;

        /// <summary>
        /// Index 0 holds the main beam's data and index 1 the secondary beam's, as built in
        /// setDefaultValues.
        /// </summary>
        private ProfileData[] m_ProfilesData;

        #endregion
    }
}
