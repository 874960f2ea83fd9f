/*
 * Checks or presizes a bolted end plate that joins a secondary beam (input object 1) to a main
 * beam (input object 0), and writes a text summary plus a detailed RTF or HTML report. CheckJoint
 * and PresizeJoint both start with setDefaultValues, which loads settings, the forces for each
 * load case projected onto the connection, and profile data for both members. The bolt pattern can
 * only be built after that, because hole sizes and one plate layout depend on this state. Each
 * load case then runs the bolt, plate and weld checks, and the axial check when the projected
 * axial force is positive; these share the bolt pattern and the plate thickness, material and
 * force arrays held in fields. Presizing raises bolt diameter, plate thickness and weld sizes step
 * by step, writes them back as joint parameters, and repeats the whole pass when the plate
 * thickness changed.
 */
using System;
using System.Collections.Generic;
using JointDesignUtils;
using AstSTEELAUTOMATIONLib;
using AstDocReport;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace NAJointDesign
{
    /// <summary>
    /// Exposed to COM with a fixed class GUID, so the host application can create this module and
    /// call it through the INodeStressAppModule and INodeStressAppAutoConnection interfaces it
    /// implements.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B52F56F1-A92D-4DA1-B596-E1C33A610D97")]

    // Module for checking and presizing gable wall end plate connections
    public class GableWallEPDesign : INodeStressAppModule, INodeStressAppAutoConnection
    {
        #region Fields

        /// <summary>
        /// Formatter for unit-bearing report text. GenerateReportDescription rebuilds it from the
        /// joint's units, so it is null until that runs, and every report-writing step must come
        /// after it.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString;
        /// <summary>
        /// Joint being designed, set through the Joint property. Most methods assume it is set and
        /// has exactly two input objects: index 0 is the main beam and index 1 is the secondary
        /// beam that carries the plate.
        /// </summary>
        private StressModuleJoint m_joint;

        /// <summary>
        /// Dialogs owned by this module. The host's page requests create them, FreeUserPages
        /// disposes the settings and torsors dialogs, and FreeUserTorsorsPage disposes the simple
        /// torsors dialog.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        private TorsorsDlg m_pTorsorsPage;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;

        /// <summary>
        /// Settings that setDefaultValues refreshes from stored joint data at the start of each
        /// check or presize; the constructor values only hold until then.
        /// </summary>
        private NAStandard m_NAStandard;
        private DesignSystem m_DesignSystem;
        private eBoltThreadCondition m_BoltThreadCondition;
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private eDisplayOptions m_DisplayOptions;
        private int m_nBoltCheckMethod;

        /// <summary>
        /// Uniform-load efforts of the members, filled by getBeamUniformLoadEffort in
        /// setDefaultValues. In automatic mode they become the single load case's moment and shear.
        /// </summary>
        private double m_dfMPlastic;
        private double m_dfMElastic;
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;

        /// <summary>
        /// Parallel per-load-case arrays indexed by nTorsorsIndex: case name, shear, axial force
        /// and moment as computed, plus shear and axial force projected onto the connection.
        /// m_sCaseName.Length sets the case count, so setDefaultValues resizes all of them
        /// together.
        /// </summary>
        private string[] m_sCaseName;
        private double[] m_dfV;
        private double[] m_dfP;
        private double[] m_dfM;
        private double[] m_dfP_proj;
        private double[] m_dfV_proj;
        /// <summary>
        /// Weld electrode strength used by the weld check and by the starting-size formula in
        /// presizeWeld. setDefaultValues replaces it with Utils.getFEXXValue of the WeldElectrode
        /// setting.
        /// </summary>
        private double m_dfFEXX;

        /// <summary>
        /// Plate material. It comes from the created Endplate object when checking and from the
        /// default material when presizing; its Fu feeds the bolt, plate, weld and axial checks.
        /// </summary>
        private JointDesignUtils.Material m_PlateMaterial;

        /// <summary>
        /// Backing value for the RecalculateSimpleMaxTorsor property.
        /// </summary>
        private int m_nRecalculateSimpleMaxTorsor;
        private int m_nDefaultUniformLoad;
        private double m_dfHoleTolerance;
        /// <summary>
        /// presizePlate sets this when it settles on a different thickness. PresizeJoint then
        /// repeats its whole pass so that bolts and welds are rechecked against the new plate.
        /// </summary>
        private bool m_bRedoAllChecking;
        /// <summary>
        /// Fallback size for both weld thickness parameters when the joint has none stored.
        /// </summary>
        private double m_dfDefaultWeldThickness;

        // geometric parameters
        private double m_dfPlateThickness;
        /// <summary>
        /// Plate extents. getBoltPattern resets them to zero and then sums its row and column
        /// distances, so repeated calls do not accumulate.
        /// </summary>
        private double m_dPlateLength;
        private double m_dPlateWidth;

        /// <summary>
        /// Extents of input object 1's section on its cut plane, found by
        /// getMainBeamProfileDataAtShorteningPlane. m_dBeamX sizes the last bolt layout and the
        /// plate ends in getPlateXOffsetToBeam and getWeldLength.
        /// </summary>
        private double m_dBeamX, m_dBeamY;
        /// <summary>
        /// Weld lengths that getWeldLength computes before each weld check. presizeWeld also uses
        /// the web length as the divisor of its starting-size formula.
        /// </summary>
        private double m_dfWeldLengthOnFlange;
        private double m_dfWeldLengthOnWeb;
        /// <summary>
        /// Current bolt diameter. presizeBolts advances it and keeps the BoltDiameter joint
        /// parameter in step with it.
        /// </summary>
        private double m_dfBoltDiameter;

        /// <summary>
        /// Weld sizes listed in the report. They are written only for the first load case, so later
        /// cases add no duplicate entries.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness;
        /// <summary>
        /// Profile data for both members, built in setDefaultValues. Index 0 comes from input
        /// object 0 at the members' intersection point, and index 1 from input object 1 at a point
        /// one plate thickness behind its cut. It is null until setDefaultValues runs.
        /// </summary>
        private JointDesignUtils.ProfileData[] m_ProfilesData;
        #endregion

        /// <summary>
        /// Sets working defaults, so the arrays hold one load case and the geometry has sizes
        /// before setDefaultValues replaces them from the joint.
        /// </summary>
        public GableWallEPDesign()
        {
            m_dfFEXX = 413.685;
            m_DesignSystem = DesignSystem.Metric;
            m_NAStandard = NAStandard.LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.RTF;
            m_ConclusionReportFormat = eTextReportFormat.Simplified;
            m_DisplayOptions = eDisplayOptions.OriginalValue;
            m_nBoltCheckMethod = 0;

            m_nRecalculateSimpleMaxTorsor = 0;

            m_dfMPlastic = 0.0;
            m_dfMElastic = 0.0;
            m_dfTRPlastic = 50.0;
            m_dfTRElastic = 50.0;
            m_dfVR = 50.0;

            // Length-one arrays keep index 0 valid for any caller that runs before load cases are
            // computed.
            m_dfV = new double[1];
            m_dfP = new double[1];
            m_dfM = new double[1];
            m_dfP_proj = new double[1];
            m_dfV_proj = new double[1];
            m_sCaseName = new string[1];

            // geometric parameters
            m_dPlateLength = 0.0;
            m_dPlateWidth = 0.0;
            m_dBeamX = 0.0;
            m_dBeamY = 0.0;
            m_dfWeldLengthOnFlange = 0.0;
            m_dfWeldLengthOnWeb = 0.0;
            m_dfPlateThickness = 8.0;
            m_dfBoltDiameter = 16.0;

            m_WeldsThickness = new List<WeldInfo>();
        }
        ~GableWallEPDesign()
        {
        }

        #region INodeStressAppModule Members
        public StressModuleJoint Joint { get { return m_joint; } set { m_joint = value; } }
        public string ModuleName { get { return "NA Design"; } }
        public string Standard { get { return "Standard"; } set { } }

        /// <summary>
        /// No external design engine is needed. Export and import are not supported, which matches
        /// the false flags in GetProcessingModes.
        /// </summary>
        public bool DesignEngineAvailable() { return true; }
        public eJointStatus ExportJoint() { return eJointStatus.JS_Problem; }

        /// <summary>
        /// Does nothing without a joint; otherwise the shared helper sets up this module's stored
        /// data on the joint.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (m_joint == null)
                return;

            // Initialize the module
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        /// <summary>
        /// Disposes the dialogs made by GetUserPages and GetUserSettingsPages and clears the
        /// references, so a second call finds nulls and skips them, and new pages can be created
        /// later.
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
        /// Counterpart of GetUserTorsorsPage; it frees only the simple torsors dialog.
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
        /// Reports success with a fixed feature name.
        /// </summary>
        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        public void InvalidFeature(int reserved) { }

        public string GetExportName() { return ""; }
        public string GetImportName() { return ""; }

        /// <summary>
        /// The quick report is the .txt file. Otherwise the ReportFormat setting picks the
        /// extension: 0 gives .rtf, any other value .html. As a side effect, the detailed format
        /// field is updated to match that choice.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
            {
                return m_joint.GetModuleOutputFileName(this) + ".txt";
            }
            else
            {
                // The application default for JointDesignReportFormat is passed as the fallback
                // when the joint holds no value under this key.
                int nFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
                if (nFormat == 0)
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
        }

        /// <summary>
        /// Check and presize are offered; import and export are not.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable,
                                    out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            try
            {
                // Load cases can be used only when the stored AutomaticValues flag is 0. If
                // reading the flag throws, the flag is stored as 1 and load cases are still
                // reported as available.
                bUseLoadCasesAvailable = (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0;
            }
            catch (Exception)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }

        /// <summary>
        /// Creates the torsors dialog, binds it to this module and hands its window handle to the
        /// host as a rule page. The dialog is kept so that FreeUserPages can dispose of it.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            m_pTorsorsPage = new TorsorsDlg(false);
            m_pTorsorsPage.setJoint(this);

            RulePage page = m_joint.CreateRulePage();
            page.title = 88136;
            page.hWnd = (int)m_pTorsorsPage.Handle;
            pagesRet.Add(page);
        }

        /// <summary>
        /// Same pattern as GetUserPages, applied to the settings dialog; the sheet prompt and the
        /// page title use the same id.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;

            m_pSettingsPage = new NAStandardDlg(true);
            m_pSettingsPage.setJoint(this);

            RulePage page = m_joint.CreateRulePage();
            page.title = 88140;
            page.hWnd = (int)m_pSettingsPage.Handle;
            pagesSettingsRet.Add(page);
        }

        /// <summary>
        /// Fills the page supplied by the host with the simple torsors dialog's window; only the
        /// handle is set, not the title.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = (int)m_SimpleTorsorsPage.Handle;
        }

        public eJointStatus ImportJoint() { return eJointStatus.JS_Problem; }

        /// <summary>
        /// Starts a report with a title and an LRFD or ASD subtitle, and as a side effect rebuilds
        /// m_UnitFormattableString from the joint's units. The subtitle reads m_NAStandard, so
        /// setDefaultValues must run first for the right one to be chosen.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));

            //Report description section
            Report.Name = Prompts.Instance["GableWallEP_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new JointDesignUtils.UnitsManager(m_joint.Units));
            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];
            Report.AddDescription(Prompts.Instance["GableWallEP_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        /// <summary>
        /// Checks the existing connection. It loads settings and forces with the actual plate
        /// material, builds the bolt pattern once from the current parameters, runs every check for
        /// each load case, then writes the reports. It returns JS_Problem when checkInputForces
        /// rejects the forces; otherwise it returns JS_Ok or JS_Warning.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus status = eJointStatus.JS_Problem;
            // Any input count other than two returns JS_Problem before settings are read or a
            // report is built.
            if ((int)m_joint.InputObjects.Count != 2)
                return eJointStatus.JS_Problem;

            status = eJointStatus.JS_Ok;

            bool bShowLoadCaseName;
            // Must come first: it fills the force arrays, profile data, plate material and hole
            // tolerance that everything below uses.
            setDefaultValues(true, out bShowLoadCaseName);

            // Also creates GenericString, which the following calls need.
            JointDesignReport Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);
            // When the forces are rejected, the method stops before any check runs, and the report
            // files below are not generated.
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.JS_Problem;

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAGableWallEP_NSAModule");

            RectangularBoltPattern BoltPattern;
            // Built once and shared by all load cases. checkBolts reverses and then restores its
            // rows, so the later checks and cases see it unchanged.
            getBoltPattern(out BoltPattern, false);

            for (int nTorsorsIndex = 0; nTorsorsIndex < m_sCaseName.Length; nTorsorsIndex++)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[nTorsorsIndex]));
                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report);

                // The first load case sets the status from the bolt check, overwriting the initial
                // JS_Ok. Later cases and the other checks can only lower it to JS_Warning. So if
                // case 0 warns and case 1 passes, the result stays JS_Warning.
                if (nTorsorsIndex == 0)
                    status = checkBolts(Report, BoltPattern, nTorsorsIndex);
                else if (checkBolts(Report, BoltPattern, nTorsorsIndex) == eJointStatus.JS_Warning)
                    status = eJointStatus.JS_Warning;

                if (checkPlate(Report, BoltPattern, nTorsorsIndex) == eJointStatus.JS_Warning)
                    status = eJointStatus.JS_Warning;

                if (checkWeld(Report, nTorsorsIndex) == eJointStatus.JS_Warning)
                    status = eJointStatus.JS_Warning;

                // The axial check runs only for a projected axial force clearly above zero; the
                // bolt checks treat a zero or negative value as shear only.
                if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0) &&
                    checkAxialLoad(Report, BoltPattern, true, nTorsorsIndex) == eJointStatus.JS_Warning)
                    status = eJointStatus.JS_Warning;
            }

            // After all cases, capacity figures and weld sizes are added. Then a .txt file is
            // written (conclusion or short form, per m_ConclusionReportFormat) and a detailed .rtf
            // or .html file, all named from the joint's module output file name.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, status);
            Report.SetDisplayFormula(m_DisplayOptions);

            if (m_ConclusionReportFormat == eTextReportFormat.Simplified)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            return status;
        }

        /// <summary>
        /// Presizes the connection with the same inputs and per-case flow as CheckJoint. The
        /// differences: setDefaultValues uses the default plate material, and the presize steps
        /// change bolt diameter, plate thickness and weld sizes, writing them back as joint
        /// parameters.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus status = eJointStatus.JS_Problem;
            if ((int)m_joint.InputObjects.Count != 2)
                return eJointStatus.JS_Problem;

            status = eJointStatus.JS_Ok;

            bool bShowLoadCaseName;
            setDefaultValues(false, out bShowLoadCaseName);

            // With no load cases there is nothing to size.
            if (m_sCaseName.Length == 0)
            {
                // Runs only for its report on the missing forces; its return value is ignored.
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, m_sCaseName);
                return eJointStatus.JS_Problem;
            }

            RectangularBoltPattern BoltPattern;
            // Applies the general presize values for the secondary beam's depth and builds the
            // first bolt pattern.
            SetPresizeValues(out BoltPattern);

            m_bRedoAllChecking = false;
            // One full pass per iteration. presizePlate sets m_bRedoAllChecking when it settles on
            // a different plate, and the pass repeats with that thickness already in
            // m_dfPlateThickness. The report and files are rebuilt on every pass, so the last
            // pass's files are the ones kept.
            do
            {
                // Cleared at the start of each pass, so only a thickness change within this pass
                // triggers another.
                m_bRedoAllChecking = false;

                JointDesignReport Report = GenerateReportDescription();
                UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                    new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });
                UtilsBase.addForcesAtEdges();
                UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);
                UtilsBase.addJointDescription(Report, this, GenericString);
                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAGableWallEP_NSAModule");

                for (int nTorsorsIndex = 0; nTorsorsIndex < m_sCaseName.Length; nTorsorsIndex++)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[nTorsorsIndex]));
                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    checkSecondaryBeamProfile(Report);

                    // presizeBolts rebuilds BoltPattern through ref, and that rebuilt pattern is
                    // the one presizePlate and checkAxialLoad receive.
                    if (nTorsorsIndex == 0)
                        status = presizeBolts(Report, ref BoltPattern, nTorsorsIndex);
                    else if (presizeBolts(Report, ref BoltPattern, nTorsorsIndex) == eJointStatus.JS_Warning)
                        status = eJointStatus.JS_Warning;

                    if (presizePlate(Report, BoltPattern, nTorsorsIndex) == eJointStatus.JS_Warning)
                        status = eJointStatus.JS_Warning;

                    if (presizeWeld(Report, nTorsorsIndex) == eJointStatus.JS_Warning)
                        status = eJointStatus.JS_Warning;

                    if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0) &&
                        checkAxialLoad(Report, BoltPattern, true, nTorsorsIndex) == eJointStatus.JS_Warning)
                        status = eJointStatus.JS_Warning;
                }

                UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                UtilsBase.addConclusion(Report, status);
                Report.SetDisplayFormula(m_DisplayOptions);

                if (m_ConclusionReportFormat == eTextReportFormat.Simplified)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

                if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            } while (m_bRedoAllChecking);

            return status;
        }

        /// <summary>
        /// Shows the modal parameters dialog, read-only when asked.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            GableWallEPParametersDlg dlg = new GableWallEPParametersDlg();
            dlg.setJoint(this, bReadOnly);
            dlg.ShowDialog();
        }
        #endregion

        #region INodeStressAppAutoConnection

        public int RecalculateSimpleMaxTorsor
        {
            get { return m_nRecalculateSimpleMaxTorsor; }
            set { m_nRecalculateSimpleMaxTorsor = value; }
        }
        #endregion

        /// <summary>
        /// Short alias for the unit formatter; null until GenerateReportDescription has run.
        /// </summary>
        private UnitFormattableString GenericString
        {
            get { return m_UnitFormattableString; }
        }

        #region Private Members

        #region Computing and getting data

        /// <summary>
        /// Builds the rectangular bolt pattern from joint parameters and sets m_dPlateLength and
        /// m_dPlateWidth. Rows run along X and columns along Y. Each distance array holds one more
        /// entry than there are bolts, and its first and last entries are edge distances.
        /// PlateLayout decides the edges: 0 takes them from the projections, 1 centres the bolts in
        /// the given plate size, and any other value centres them on the section extents plus
        /// projections.
        /// </summary>
        private void getBoltPattern(out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows)
        {
            m_dPlateLength = 0.0;
            m_dPlateWidth = 0.0;

            // get distances
            int nBoltLayout = (int)Utils.getJointParameter(m_joint, "PlateLayout", 2);
            double udtProjection1 = (double)Utils.getJointParameter(m_joint, "Projection1", 0.0);
            double udtProjection2 = (double)Utils.getJointParameter(m_joint, "Projection2", 0.0);
            double udtProjection3 = (double)Utils.getJointParameter(m_joint, "Projection3", 0.0);
            double udtProjection4 = (double)Utils.getJointParameter(m_joint, "Projection4", 0.0);
            double udtPlateLength = (double)Utils.getJointParameter(m_joint, "PlateLength", 10.0);
            double udtPlateWidth = (double)Utils.getJointParameter(m_joint, "PlateWidth", 10.0);
            int udtOnGaugeLine = (int)Utils.getJointParameter(m_joint, "OnGaugeLine", 1);
            int udtNbRowX = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInX", 2);
            int udtNbColY = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInY", 2);
            double udtIntermedDistanceX = (double)Utils.getJointParameter(m_joint, "IntermediateDistanceX", 75.0);

            // Fallback Y spacing is 35.0, or the gauge distance of input object 0 when OnGaugeLine
            // is 1; a stored IntermediateDistanceY still takes precedence.
            double udtDistanceBetweenLines = 35.0;
            if (udtOnGaugeLine == 1)
                Utils.GetGaugeLinesDist((IBeam)m_joint.InputObjects[0], out udtDistanceBetweenLines, false);
            double udtIntermedDistanceY = (double)Utils.getJointParameter(m_joint, "IntermediateDistanceY", udtDistanceBetweenLines);
            double udtOffset = (double)Utils.getJointParameter(m_joint, "Offset", 0.0);

            double udtBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltDiameter", 16.0);
            int nSlottedPart = (int)Utils.getJointParameter(m_joint, "SlottedPart", 0);
            int nSlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection", 0);
            double udtSlotOffset = (double)Utils.getJointParameter(m_joint, "SlotOffset", 0.0);
            // A slot is twice the bolt diameter long unless SlotLength is stored.
            double udtSlotLength = (double)Utils.getJointParameter(m_joint, "SlotLength", 2.0 * udtBoltDiameter);

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, udtNbRowX, udtNbColY, udtBoltDiameter, 2, false, false);

            // Layout 0 takes edge distances straight from the projections. Offset moves the rows,
            // taking from one end and adding to the other, so the total stays the same. Example: 2
            // rows, spacing 75, Projection2 40, Projection1 40, Offset 10 give rows of 30, 75 and
            // 50, a total of 155.
            if (nBoltLayout == 0)
            {
                BoltPattern.IntermedDistCols[0] = udtProjection4;
                for (int ibListY = 1; ibListY < udtNbColY; ibListY++)
                    BoltPattern.IntermedDistCols[ibListY] = udtIntermedDistanceY;
                BoltPattern.IntermedDistCols[udtNbColY] = udtProjection3;
                BoltPattern.IntermedDistRows[0] = udtProjection2 - udtOffset;
                for (int ibListX = 1; ibListX < udtNbRowX; ibListX++)
                    BoltPattern.IntermedDistRows[ibListX] = udtIntermedDistanceX;
                BoltPattern.IntermedDistRows[udtNbRowX] = udtProjection1 + udtOffset;
            }
            else if (nBoltLayout == 1)
            {
                // Layout 1 centres the bolts in the given plate. Example: width 200 with 2 columns
                // at 100 gives edges of (200 - 100) / 2 = 50, so the columns 50, 100, 50 sum back
                // to 200. Offset shifts the rows as in layout 0.
                double udtOffsetY = (udtPlateWidth - (udtNbColY - 1) * udtIntermedDistanceY) / 2.0;
                double udtOffsetPlateLengthX = (udtPlateLength - (udtNbRowX - 1) * udtIntermedDistanceX) / 2.0;
                BoltPattern.IntermedDistCols[0] = udtOffsetY;
                for (int ibListY = 1; ibListY < udtNbColY; ibListY++)
                    BoltPattern.IntermedDistCols[ibListY] = udtIntermedDistanceY;
                BoltPattern.IntermedDistCols[udtNbColY] = udtOffsetY;

                BoltPattern.IntermedDistRows[0] = udtOffsetPlateLengthX - udtOffset;
                for (int ibListX = 1; ibListX < udtNbRowX; ibListX++)
                    BoltPattern.IntermedDistRows[ibListX] = udtIntermedDistanceX;
                BoltPattern.IntermedDistRows[udtNbRowX] = udtOffsetPlateLengthX + udtOffset;
            }
            else
            {
                // Other layouts centre the bolts on the section extents instead. This call fills
                // m_dBeamX, and profile 0's H or W is taken as the height depending on
                // isMainBeamRotated; the projections are then added to the edge distances. Profile
                // data must already exist.
                getMainBeamProfileDataAtShorteningPlane((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0]);

                double dHeight = 0.0;
                bool bIsRotated;
                Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsRotated, true);
                if (bIsRotated)
                    dHeight = m_ProfilesData[0].H;
                else
                    dHeight = m_ProfilesData[0].W;

                // Example: height 300, 3 columns at 100 and Projection1 20 give edges of (300 -
                // 200) / 2 + 20 = 70, so the plate is 70 + 200 + 70 = 340 wide.
                double udtOffsetY = (dHeight - (udtNbColY - 1) * udtIntermedDistanceY) / 2.0 + udtProjection1;
                double udtOffsetDistanceX = (m_dBeamX - (udtNbRowX - 1) * udtIntermedDistanceX) / 2.0 + udtProjection2;

                BoltPattern.IntermedDistCols[0] = udtOffsetY;
                for (int ibListY = 1; ibListY < udtNbColY; ibListY++)
                    BoltPattern.IntermedDistCols[ibListY] = udtIntermedDistanceY;
                BoltPattern.IntermedDistCols[udtNbColY] = udtOffsetY;

                BoltPattern.IntermedDistRows[0] = udtOffsetDistanceX - udtOffset;
                for (int ibListX = 1; ibListX < udtNbRowX; ibListX++)
                    BoltPattern.IntermedDistRows[ibListX] = udtIntermedDistanceX;
                BoltPattern.IntermedDistRows[udtNbRowX] = udtOffsetDistanceX + udtOffset;
            }

            // The plate size is the sum of every row and column distance, edges included.
            for (int index = 0; index <= udtNbRowX; index++)
            {
                m_dPlateLength += BoltPattern.IntermedDistRows[index];
            }
            for (int ibListY = 0; ibListY <= udtNbColY; ibListY++)
            {
                m_dPlateWidth += BoltPattern.IntermedDistCols[ibListY];
            }

            // holes: index 0 is the plate, index 1 is the beam
            for (int index = 0; index < 2; index++)
            {
                // SlottedPart 1 slots only the plate, 2 only the beam, and 3 both; any other value
                // leaves round holes in both.
                bool bSlotted = (index == 0 && (nSlottedPart == 1 || nSlottedPart == 3)) ||
                                (index == 1 && (nSlottedPart == 2 || nSlottedPart == 3));
                if (bSlotted)
                {
                    // SlotDirection 0 makes the slot horizontal and anything else vertical.
                    // SlotOffset applies along the slot, and the other dimension is the bolt
                    // diameter plus the hole tolerance set in setDefaultValues.
                    if (nSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[index] = udtSlotLength;
                        BoltPattern.Hole.VertLength[index] = udtBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[index] = udtSlotOffset;
                        BoltPattern.Hole.VertOffset[index] = 0.0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[index] = udtBoltDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[index] = udtSlotLength;
                        BoltPattern.Hole.HorizOffset[index] = 0.0;
                        BoltPattern.Hole.VertOffset[index] = udtSlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[index] = udtBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[index] = udtBoltDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[index] = 0.0;
                    BoltPattern.Hole.VertOffset[index] = 0.0;
                }
            }
        }

        /// <summary>
        /// Measures input object 1's section on its cut plane at input object 0. Lines through the
        /// beam's mid origin along its Y and Z axes are intersected with its body. The outermost
        /// hits are projected along the beam's X axis onto the cut plane, and their distances give
        /// the two extents. With fewer than two hits on either line, it returns and both extents
        /// stay zero.
        /// </summary>
        private void getMainBeamProfileDataAtShorteningPlane(IBeam beam, IBeam rafter)
        {
            m_dBeamX = 0.0;
            m_dBeamY = 0.0;

            // get the shortening plane
            ICS3d ShorteningCS = null;
            eBeamEnd ShorteningCSBeamEnd = default(eBeamEnd);

            // The origin and Z axis of the cut coordinate system define the plane used below.
            beam.getCutOuterCS(false, rafter, -1, ref ShorteningCS, ref ShorteningCSBeamEnd, true);

            DSCGEOMCOMLib.plane Shortening = new DSCGEOMCOMLib.planeClass();
            Shortening.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)ShorteningCS.Origin, (DSCGEOMCOMLib.Vector3d)ShorteningCS.ZAxis);

            IPoint3d p1X, p2X, p1Y, p2Y;
            IPoint3dArray arr1 = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArrayClass();

            // the local Y direction is the prefered direction
            DSCGEOMCOMLib.Line3d XAxis = new DSCGEOMCOMLib.Line3dClass();
            try
            {
                // get physical representation
                IAstModeler mdlr = beam.getAstModeler(eBodyContext.kGlobalContext);
                XAxis.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)beam.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)beam.PhysicalCSMid.YAxis);

                arr1 = mdlr.intersectWithLine((ILine3d)XAxis);
            }
            catch (Exception)
            {
                // Temporary workaround
                IVector3d vect = beam.PhysicalCSMid.YAxis;
                // Fallback when the body query throws: two points at plus and minus half of
                // profile 1's W along the Y axis, so profile data must already exist.
                double dfLth = this.m_ProfilesData[1].W;
                IPoint3d pos1 = beam.PhysicalCSMid.Origin;
                IPoint3d pos2 = beam.PhysicalCSMid.Origin;
                vect.Normalize();
                vect.Multiply(dfLth / 2.0);
                pos1.Add(vect);
                vect.Normalize();
                vect.Multiply(-dfLth / 2.0);
                pos2.Add(vect);
                arr1.Add(pos1);
                arr1.Add(pos2);
            }

            // The first and last hits are taken as the extremes along the line.
            if ((int)arr1.Count > 1)
            {
                p1X = arr1[0];
                p2X = arr1[(int)arr1.Count - 1];
            }
            else
                return;

            // the local Z direction is the prefered direction
            DSCGEOMCOMLib.Line3d ZAxis = new DSCGEOMCOMLib.Line3dClass();
            try
            {
                // get physical representation
                IAstModeler mdlr = beam.getAstModeler(eBodyContext.kGlobalContext);

                ZAxis.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)beam.PhysicalCSMid.Origin, (DSCGEOMCOMLib.Vector3d)beam.PhysicalCSMid.ZAxis);

                arr1 = mdlr.intersectWithLine((ILine3d)ZAxis);
            }
            catch (Exception)
            {
                // Temporary workaround
                arr1.Clear();

                IVector3d vect = beam.PhysicalCSMid.ZAxis;
                double dfLth = this.m_ProfilesData[1].H;
                IPoint3d pos1 = beam.PhysicalCSMid.Origin;
                IPoint3d pos2 = beam.PhysicalCSMid.Origin;
                vect.Normalize();
                vect.Multiply(dfLth / 2.0);
                pos1.Add(vect);
                vect.Normalize();
                vect.Multiply(-dfLth / 2.0);
                pos2.Add(vect);
                arr1.Add(pos1);
                arr1.Add(pos2);
            }

            if ((int)arr1.Count > 1)
            {
                p1Y = arr1[0];
                p2Y = arr1[(int)arr1.Count - 1];
            }
            else
                return;

            // Projecting along the beam axis moves the hit points onto the cut plane, so a skewed
            // cut gives the extents on that face.
            p1Y.Project((IPlane)Shortening, beam.PhysicalCSMid.XAxis);
            p2Y.Project((IPlane)Shortening, beam.PhysicalCSMid.XAxis);
            p1X.Project((IPlane)Shortening, beam.PhysicalCSMid.XAxis);
            p2X.Project((IPlane)Shortening, beam.PhysicalCSMid.XAxis);
            double dLineX = p1X.DistanceTo(p2X);
            double dLineY = p1Y.DistanceTo(p2Y);

            // The rotation test decides which distance counts as X; when not rotated, the two
            // extents are swapped.
            bool bIsRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], out bIsRotated, true);
            if (bIsRotated)
            {
                m_dBeamX = dLineX;
                m_dBeamY = dLineY;
                return;
            }
            m_dBeamX = dLineY;
            m_dBeamY = dLineX;
        }

        /// <summary>
        /// Finds how far one end of the plate sits from the end of input object 0 along that
        /// member, and whether the bolts bear on the member at all. Four points are compared along
        /// dirX: the member ends p1 and p2, and the plate ends p3 and p4, all flattened onto one
        /// plane. When the member reaches past the plate on both sides, the outputs stay zero and
        /// false. The flag tells whether the bolt pattern's rows should be reversed.
        /// </summary>
        private void getPlateXOffsetToBeam(IBeam beam, IBeam rafter, bool bUsedForPresize, out double dOffsetX, out bool bBoltBearing4BeamNeeded, out bool bInvertRowsInBoltPattern)
        {
            bBoltBearing4BeamNeeded = false;
            bInvertRowsInBoltPattern = false;
            dOffsetX = 0.0;

            DSCGEOMCOMLib.Vector3d dirX = new DSCGEOMCOMLib.Vector3dClass();
            DSCGEOMCOMLib.CS3d projectionCS;
            // get projection cs
            Utils.getCoordSystemForTopOfSecondary(rafter, beam, out projectionCS);
            // get beam have endings at left or right
            ICS3d ShorteningCS = null;
            eBeamEnd ShorteningCSBeamEnd = default(eBeamEnd);
            rafter.getCutOuterCS(true, beam, -1, ref ShorteningCS, ref ShorteningCSBeamEnd, true);

            // dirX is the projection system's Y axis when the member's cut normal lies along it;
            // otherwise it is the reversed Z axis.
            if (ShorteningCS.ZAxis.IsParallelWith((IVector3d)projectionCS.YAxis))
                dirX.setFrom(projectionCS.YAxis);
            else
            {
                // the local Z direction is the prefered direction
                dirX.setFrom(projectionCS.ZAxis);
                dirX.Multiply(-1.0);
            }

            // get the shortening plane
            beam.getCutOuterCS(true, rafter, -1, ref ShorteningCS, ref ShorteningCSBeamEnd, true);

            DSCGEOMCOMLib.plane Shortening = new DSCGEOMCOMLib.planeClass();
            Shortening.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)ShorteningCS.Origin, (DSCGEOMCOMLib.Vector3d)ShorteningCS.ZAxis);

            ILine3d dirXAxis = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
            IPoint3dArray arr = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArrayClass();
            // Intersecting the unnotched body along the member's axis gives its full ends; if that
            // throws, the start and end origins are used instead.
            try
            {
                // get physical representation
                IAstModeler mdlr = rafter.getAstModeler(eBodyContext.kUnNotchedContext);

                // the local X direction is the prefered direction
                dirXAxis.CreateFromVectorAndPoint(rafter.PhysicalCSMid.Origin, rafter.PhysicalCSMid.XAxis);

                arr = mdlr.intersectWithLine(dirXAxis);
            }
            catch (Exception)
            {
                // Temporary workaround
                arr.Add(rafter.PhysicalCSStart.Origin);
                arr.Add(rafter.PhysicalCSEnd.Origin);
            }

            // get unshortened beam at left and at right end 
            Utils.SortPoints(ref arr, (IVector3d)dirX);

            // With no points there is nothing to compare, so the outputs keep their zero defaults.
            if ((int)arr.Count < 1)
                return;

            IPoint3d p1 = arr[0];
            IPoint3d p2 = arr[(int)arr.Count - 1];

            // Projection along input object 1's axis puts the member ends onto its cut plane.
            IVector3d planeDir = beam.PhysicalCSMid.XAxis;
            // project to the plane
            p1.Project((IPlane)Shortening, planeDir);
            p2.Project((IPlane)Shortening, planeDir);

            // get input data
            int nBoltLayout = (int)Utils.getJointParameter(m_joint, "PlateLayout", 2);
            double udtProjection1 = (double)Utils.getJointParameter(m_joint, "Projection1", 0.0);
            double udtProjection2 = (double)Utils.getJointParameter(m_joint, "Projection2", 0.0);
            double udtPlateLength = (double)Utils.getJointParameter(m_joint, "PlateLength", 10.0);
            int nBoltRowX = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInX", 2);
            double udtIntermedDistanceX = (double)Utils.getJointParameter(m_joint, "IntermediateDistanceX", 75.0);
            double udtOffset = (double)Utils.getJointParameter(m_joint, "Offset", 0.0);

            double xOffsetTemp = (nBoltRowX - 1) * udtIntermedDistanceX;
            IPoint3d p3 = beam.PhysicalCSMid.Origin;
            IPoint3d p4 = beam.PhysicalCSMid.Origin;
            double dLenghtToMove = 0.0;
            double dLenghtToMove2 = 0.0;
            // Plate ends relative to the beam centre, chosen by layout. Layout 0 example: 2 rows
            // at 75, Projection2 40, Projection1 40, Offset 10 give +(37.5 + 40 - 10) = 67.5 and
            // -(37.5 + 40 + 10) = -87.5. Together they span the same 155 as the rows
            // getBoltPattern builds.
            if (nBoltLayout == 0)
            {
                dLenghtToMove = xOffsetTemp / 2.0 + udtProjection2 - udtOffset;
                dLenghtToMove2 = -(xOffsetTemp / 2.0 + udtProjection1 + udtOffset);
            }
            else if (nBoltLayout == 1)
            {
                dLenghtToMove = udtPlateLength / 2.0;
                dLenghtToMove2 = -udtPlateLength / 2.0;
            }
            else
            {
                // the position depends of the main beam width (beam width=dimension inside te plate)
                dLenghtToMove = m_dBeamX / 2.0 + udtProjection2;
                dLenghtToMove2 = -(m_dBeamX / 2.0 + udtProjection2);
            }

            // p3 and p4 start from input object 1's mid origin, move by the two signed plate
            // extents along dirX, and are then put onto the cut plane.
            DSCGEOMCOMLib.Vector3d mvectTemp = new DSCGEOMCOMLib.Vector3dClass();
            mvectTemp.setFrom(dirX);
            mvectTemp.Project(Shortening);
            mvectTemp.Normalize();
            mvectTemp.Multiply(dLenghtToMove);
            p3.Add((IVector3d)mvectTemp);
            mvectTemp.setFrom(dirX);
            mvectTemp.Normalize();
            mvectTemp.Multiply(dLenghtToMove2);
            p4.Add((IVector3d)mvectTemp);

            p3.Project((IPlane)Shortening, planeDir);
            p4.Project((IPlane)Shortening, planeDir);

            // project p1, p2, p3, p4
            DSCGEOMCOMLib.Vector3d vWidth = new DSCGEOMCOMLib.Vector3dClass();
            // The width direction is Z when rotated and Y otherwise. Flattening all four points
            // onto a plane normal to it removes their width component before distances are taken.
            bool bIsRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], out bIsRotated, true);
            if (bIsRotated)
                vWidth.setFrom((DSCGEOMCOMLib.Vector3d)beam.PhysicalCSMid.ZAxis);
            else
                vWidth.setFrom((DSCGEOMCOMLib.Vector3d)beam.PhysicalCSMid.YAxis);

            DSCGEOMCOMLib.plane projectToGetWidth = new DSCGEOMCOMLib.planeClass();
            projectToGetWidth.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)beam.PhysicalCSMid.Origin, vWidth);
            int nVertSawCut = (int)Utils.getJointParameter(m_joint, "VerticalSawCut", 0);
            // During presizing with a vertical saw cut, p2 is replaced by the farthest point of
            // input object 1's body along its other cross direction, projected onto the cut plane.
            if (bUsedForPresize && nVertSawCut == 1)
            {
                IVector3d oWidth = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
                if (bIsRotated)
                    oWidth.setFrom(beam.PhysicalCSMid.YAxis);
                else
                    oWidth.setFrom(beam.PhysicalCSMid.ZAxis);

                ILine3d LineVert = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
                IPoint3dArray arrVert = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArrayClass();
                try
                {
                    // get physical representation
                    IAstModeler mdlr = beam.getAstModeler(eBodyContext.kBackupContext);

                    LineVert.CreateFromVectorAndPoint(beam.PhysicalCSMid.Origin, oWidth);

                    arrVert = mdlr.intersectWithLine(LineVert);
                }
                catch (Exception)
                {
                    // Temporary workaround
                    arrVert.Clear();

                    double dfLth = 0.0;
                    if (bIsRotated)
                        dfLth = this.m_ProfilesData[1].W;
                    else
                        dfLth = this.m_ProfilesData[1].H;
                    IVector3d vect = oWidth;
                    IPoint3d pos1 = beam.PhysicalCSMid.Origin;
                    IPoint3d pos2 = beam.PhysicalCSMid.Origin;
                    vect.Normalize();
                    vect.Multiply(dfLth / 2.0);
                    pos1.Add(vect);
                    vect.Normalize();
                    vect.Multiply(-dfLth / 2.0);
                    pos2.Add(vect);
                    arrVert.Add(pos1);
                    arrVert.Add(pos2);
                }

                if ((int)arrVert.Count > 1)
                {
                    // get beam have endings at left or right
                    Utils.SortPoints(ref arrVert, (IVector3d)dirX);

                    p2.setFrom(arrVert[(int)arrVert.Count - 1]);
                    p2.orthoProject((IPlane)Shortening);
                }
            }
            p1.orthoProject((IPlane)projectToGetWidth);
            p2.orthoProject((IPlane)projectToGetWidth);
            p3.orthoProject((IPlane)projectToGetWidth);
            p4.orthoProject((IPlane)projectToGetWidth);

            // sort
            IPoint3dArray parray = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArrayClass();
            parray.Add(p1);
            parray.Add(p2);
            // Sorting p1 and p2 along dirX puts them in order. Adding p3 and p4 and sorting again
            // shows whether a member end is itself the outermost point.
            Utils.SortPoints(ref parray, (IVector3d)dirX);

            p1.setFrom(parray[0]);
            p2.setFrom(parray[1]);

            // add main beam endings
            parray.Add(p3);
            parray.Add(p4);
            Utils.SortPoints(ref parray, (IVector3d)dirX);

            // get offset
            double d1 = p1.DistanceTo(parray[0]);
            double d2 = p2.DistanceTo(parray[(int)parray.Count - 1]);

            if (Math.Abs(d1) <= 0.001 && Math.Abs(d2) <= 0.001)
                return;
            else
            {
                if (Math.Abs(d1) < 0.001)
                {
                    dOffsetX = p2.DistanceTo(p4);
                }
                else
                {
                    dOffsetX = p1.DistanceTo(p3);
                }
            }

            // With the angled saw cut, rows are reversed when dirX is not codirectional with the
            // member's cut normal (tolerance 0.01). Otherwise they are reversed when the offset
            // was measured on the p2 side.
            if (nVertSawCut == 1)  // 1=sawcut for the angled cut
            {
                // the bolt position must be inverted to have consistency with the case of a saw cut perpendicular to the beam web 
                rafter.getCutOuterCS(false, beam, -1, ref ShorteningCS,
                                           ref ShorteningCSBeamEnd, true);
                bInvertRowsInBoltPattern = !dirX.IsCodirectionalWithTol((DSCGEOMCOMLib.Vector3d)ShorteningCS.ZAxis, 0.01);
            }
            else
            {
                if (Math.Abs(d1) < 0.001)
                {
                    bInvertRowsInBoltPattern = true;
                }
            }
            // Reached only when at least one side is uncovered, so the bolts also bear on the
            // member.
            bBoltBearing4BeamNeeded = true;
        }

        private void getWeldLength(IBeam beam, IBeam rafter, bool bUsedForPresize, out double dLw_flange, out double dLw_web)
        {
            dLw_flange = 0.0;
            dLw_web = 0.0;

            // get the shortening plane
            ICS3d ShorteningCS = null;
            eBeamEnd ShorteningCSBeamEnd = default(eBeamEnd);
            beam.getCutOuterCS(false, rafter, -1, ref ShorteningCS, ref ShorteningCSBeamEnd, true);

            DSCGEOMCOMLib.plane Shortening = new DSCGEOMCOMLib.planeClass();
            Shortening.CreateFromPointAndNormal((DSCGEOMCOMLib.Point3d)ShorteningCS.Origin, (DSCGEOMCOMLib.Vector3d)ShorteningCS.ZAxis);

            // get input data
            int nBoltLayout = (int)Utils.getJointParameter(m_joint, "PlateLayout", 2);
            double udtOffset = (double)Utils.getJointParameter(m_joint, "Offset", 0.0);
            double udtProjection1 = (double)Utils.getJointParameter(m_joint, "Projection1", 0.0);
            double udtProjection2 = (double)Utils.getJointParameter(m_joint, "Projection2", 0.0);
            double udtProjection3 = (double)Utils.getJointParameter(m_joint, "Projection3", 0.0);
            double udtProjection4 = (double)Utils.getJointParameter(m_joint, "Projection4", 0.0);
            double udtPlateLength = (double)Utils.getJointParameter(m_joint, "PlateLength", 10.0);
            int nBoltRowX = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInX", 2);
            int nBoltColY = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInY", 2);
            double udtIntermedDistanceX = (double)Utils.getJointParameter(m_joint, "IntermediateDistanceX", 75.0);
            int nOnGaugeLine = (int)Utils.getJointParameter(m_joint, "OnGaugeLine", 1);
            double udtDistanceBetweenLines = 35.0;
            if (nOnGaugeLine == 1)
                Utils.GetGaugeLinesDist((IBeam)m_joint.InputObjects[0], out udtDistanceBetweenLines, false);
            double udtIntermedDistanceY = (double)Utils.getJointParameter(m_joint, "IntermediateDistanceY", udtDistanceBetweenLines);

            // secondary beam profile data
            double dWidth = m_ProfilesData[1].W;
            double dHeight = m_ProfilesData[1].H;
            double dFlangeThickness = m_ProfilesData[1].tf;
            double dWebThickness = m_ProfilesData[1].tw;

            // correction for the angle between the members
            double dAngleFactor = Math.Abs(Math.Cos((double)((DSCGEOMCOMLib.Vector3d)rafter.PhysicalCSMid.XAxis).GetAngle((DSCGEOMCOMLib.Vector3d)beam.PhysicalCSMid.XAxis) - Math.PI / 2.0));
            if (dAngleFactor < 1e-06)
                dAngleFactor = 1.0;

            bool bIsRotated;
            Utils.isMainBeamRotated(beam, rafter, out bIsRotated, true);

            if (!bIsRotated)
            {
                double xOffsetTemp = (nBoltRowX - 1) * udtIntermedDistanceX;
                double dLengthRight = 0.0;
                double dLengthLeft = 0.0;
                if (nBoltLayout == 0)
                {
                    dLengthRight = xOffsetTemp / 2.0 + udtProjection2 - udtOffset;
                    dLengthLeft = xOffsetTemp / 2.0 + udtProjection1 + udtOffset;
                }
                else if (nBoltLayout == 1)
                {
                    dLengthRight = udtPlateLength / 2.0;
                    dLengthLeft = udtPlateLength / 2.0;
                }
                else
                {
                    dLengthRight = m_dBeamX / 2.0 + udtProjection2;
                    dLengthLeft = m_dBeamX / 2.0 + udtProjection2;
                }

                dHeight *= 1.0 / dAngleFactor;
                dFlangeThickness *= 1.0 / dAngleFactor;

                // the plate covers the whole section
                if ((dLengthRight > dWidth / 2.0 || Math.Abs(dLengthRight - dWidth / 2.0) < 0.0001) &&
                    (dLengthLeft > dWidth / 2.0 || Math.Abs(dLengthLeft - dWidth / 2.0) < 0.0001))
                {
                    // Reached when both sides reach half of W (within 0.0001). Non-I shapes take
                    // the perimeter of input object 1's outline at its cut plane as the web length
                    // and leave the flange length at zero; both stay zero when no outline is
                    // found.
                    if (m_ProfilesData[1].SectionShape != "I")
                    {
                        IPlane sectionPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
                        sectionPlane.CreateFromPointAndNormal(ShorteningCS.Origin, ShorteningCS.ZAxis);
                        IAugPolygonsArray polygons = ((IBeam)m_joint.InputObjects[1]).getOuterAugPolygonsAtPlane(eBodyContext.kNormalContext, sectionPlane, sectionPlane.PointOnPlane, 1e-06);
                        IAugPolygon3d polygon = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3dClass();
                        if ((int)polygons.Count != 0)
                        {
                            polygon.setFrom(polygons[0]);
                            polygon.orthoProject((IPlane)Shortening);
                            dLw_web = polygon.Perimeter;
                        }
                        return;
                    }
                    dLw_web = 2.0 * (dHeight - 2.0 * dFlangeThickness);
                    dLw_flange = 2.0 * (2.0 * dWidth - dWebThickness + 2.0 * dFlangeThickness);
                    return;
                }

                // When the plate is narrower than the section on both sides, only the plate-wide
                // run along the web counts, on both faces: sides of 50 and 60 give 220.
                if (dLengthRight < dWidth / 2.0 && dLengthLeft < dWidth / 2.0)
                {
                    dLw_web = 2.0 * (dLengthRight + dLengthLeft);
                    return;
                }

                if (m_ProfilesData[1].SectionShape == "I")
                    dLw_flange = 2.0 * dWidth - dWebThickness + 2.0 * dFlangeThickness;

                if (m_ProfilesData[1].SectionShape != "I")
                    dFlangeThickness = 0.0;

                // Each side adds its own length, or half of H less tf once the side exceeds half
                // of H. The sum is then doubled for both faces.
                if (dLengthRight > dHeight / 2.0)
                    dLw_web += dHeight / 2.0 - dFlangeThickness;
                else
                    dLw_web += dLengthRight;

                if (dLengthLeft > dHeight / 2.0)
                    dLw_web += dHeight / 2.0 - dFlangeThickness;
                else
                    dLw_web += dLengthLeft;

                dLw_web *= 2.0;
                return;
            }

            // The rotated case mirrors the branch above, with top and bottom extents along Y
            // compared with H, and W and tw scaled by the angle factor instead.
            double dLengthTop = 0.0;
            double dLengthBottom = 0.0;
            if (nBoltLayout == 0)
            {
                dLengthTop = (nBoltColY - 1) * udtIntermedDistanceY / 2.0 + udtProjection3;
                dLengthBottom = (nBoltColY - 1) * udtIntermedDistanceY / 2.0 + udtProjection4;
            }
            else
            {
                // Layouts other than 0 use half the plate width from the last getBoltPattern call.
                dLengthTop = m_dPlateWidth / 2.0;
                dLengthBottom = dLengthTop;
            }

            dWidth *= 1.0 / dAngleFactor;
            dWebThickness *= 1.0 / dAngleFactor;

            // the plate covers the whole section
            if ((dLengthTop > dHeight / 2.0 || Math.Abs(dLengthTop - dHeight / 2.0) < 0.0001) &&
                (dLengthBottom > dHeight / 2.0 || Math.Abs(dLengthBottom - dHeight / 2.0) < 0.0001))
            {
                if (m_ProfilesData[1].SectionShape != "I")
                {
                    IPlane sectionPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
                    sectionPlane.CreateFromPointAndNormal(ShorteningCS.Origin, ShorteningCS.ZAxis);
                    IAugPolygonsArray polygons = ((IBeam)m_joint.InputObjects[1]).getOuterAugPolygonsAtPlane(eBodyContext.kNormalContext, sectionPlane, sectionPlane.PointOnPlane, 1e-06);
                    IAugPolygon3d polygon = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3dClass();
                    if ((int)polygons.Count != 0)
                    {
                        polygon.setFrom(polygons[0]);
                        polygon.orthoProject((IPlane)Shortening);
                        dLw_web = polygon.Perimeter;
                    }
                    return;
                }
                dLw_web = 2.0 * (dHeight - 2.0 * dFlangeThickness);
                dLw_flange = 2.0 * (2.0 * dWidth - dWebThickness + 2.0 * dFlangeThickness);
                return;
            }

            if (dLengthTop < dHeight / 2.0 && dLengthBottom < dHeight / 2.0)
            {
                dLw_web = 2.0 * (dLengthTop + dLengthBottom);
                return;
            }

            if (m_ProfilesData[1].SectionShape == "I")
                dLw_flange = 2.0 * dWidth - dWebThickness + 2.0 * dFlangeThickness;

            if (m_ProfilesData[1].SectionShape != "I")
                dFlangeThickness = 0.0;

            if (dLengthTop > dHeight / 2.0)
                dLw_web += dHeight / 2.0 - dFlangeThickness;
            else
                dLw_web += dLengthTop;

            if (dLengthBottom > dHeight / 2.0)
                dLw_web += dHeight / 2.0 - dFlangeThickness;
            else
                dLw_web += dLengthBottom;

            dLw_web *= 2.0;
        }

        /// <summary>
        /// Loads everything the checks need, in this order: configuration values overridden by
        /// per-joint settings, design system and electrode strength, load cases and their projected
        /// forces, profile data for both members, plate material, then weld, hole and bolt
        /// defaults. bUsedForChecking selects the source of the plate material. bShowLoadCaseName
        /// is false for the automatic single case or a lone SimpleMax case.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sFeXX;
            int nDesignStandardUsed, nUFLType, nBoltThreadCondition, nMomentType;

            AstorJointsCalculation.Instance.getConfigurationData(1, out sFeXX, out nDesignStandardUsed, out m_nDefaultUniformLoad, out nUFLType, out nMomentType, out m_nBoltCheckMethod);
            // Each configuration value is only the fallback; a value stored on the joint under the
            // given key takes its place.
            nDesignStandardUsed = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nDesignStandardUsed);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            sFeXX = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sFeXX);
            nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            // Reset to 0 whatever the configuration returned.
            m_nBoltCheckMethod = 0;
            int nFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // 0 maps to Included and any other value to Excluded. The same rule of 0 versus
            // anything else applies to the conclusion format, the standard and the detailed format
            // below.
            if (nBoltThreadCondition == 0)
                m_BoltThreadCondition = eBoltThreadCondition.Included;
            else
                m_BoltThreadCondition = eBoltThreadCondition.Excluded;

            if (nConclusionFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.Simplified;
            else
                m_ConclusionReportFormat = eTextReportFormat.Detailed;

            // NA Standard
            if (nDesignStandardUsed == 0)
                m_NAStandard = NAStandard.LRFD;
            else
                m_NAStandard = NAStandard.ASD;

            if (nFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.RTF;
            else
                m_DetailedReportFormat = eDetailedReportFormat.HTML;

            // Design System
            m_DesignSystem = DesignSystem.Metric;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            // fEXX Value
            m_dfFEXX = Utils.getFEXXValue(sFeXX);

            // AutomaticValues defaults to 0 when the joint uses detailed torsors and to 1
            // otherwise; a stored value overrides either default.
            int nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;
            nAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nAutomaticValues);
            double dfMR;
            // Member efforts are computed before branching; the automatic branch builds its single
            // case from them.
            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard,
                                            out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic, out m_dfMElastic, out dfMR);

            // Automatic mode produces one case with no axial force. Shear is m_dfVR when
            // DefaultUniformLoad is 0, otherwise the plastic or elastic value chosen by UFLType.
            // Moment is plastic or elastic depending on MomentType.
            if (1 == nAutomaticValues)
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfM = new double[1];
                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];

                if (m_nDefaultUniformLoad == 0)
                {
                    m_dfV[0] = m_dfVR;
                }
                else
                {
                    if (nUFLType == 0)
                        m_dfV[0] = m_dfTRPlastic;
                    else
                        m_dfV[0] = m_dfTRElastic;
                }

                if (nMomentType == 0)
                    m_dfM[0] = m_dfMPlastic;
                else
                    m_dfM[0] = m_dfMElastic;

                m_dfP[0] = 0.0;
            }
            else
            {
                bShowLoadCaseName = true;
                // In load-case mode the effort arrays and names come from the joint's loading
                // cases, and the projection arrays are sized to match.
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out m_dfM, out m_dfP, out m_dfV, out m_sCaseName, 1);
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];
                // A single case whose name starts with SimpleMax hides its name, as the automatic
                // case does.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            // forces projected on the connection
            for (int index = 0; index < m_sCaseName.Length; index++)
            {
                // Projects each case's shear and axial force onto the connection. The bolt, plate
                // and axial checks use these projected values; the weld checks use the raw ones.
                Utils.getCombinedForcesForGableWallEP((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], m_dfV[index], m_dfP[index], out m_dfV_proj[index], out m_dfP_proj[index]);
            }

            // the intersection point
            IPoint3d dload_point;
            Utils.getIntersectionPoint(m_joint.InputObjects, out dload_point, null);

            // the point on the secondary beam, behind the end plate
            ICS3d ShorteningCS = null;
            eBeamEnd ShorteningCSBeamEnd = default(eBeamEnd);
            ((IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref ShorteningCS, ref ShorteningCSBeamEnd, true);
            // The plate thickness sets how far behind the cut, against the cut system's Z axis,
            // profile 1 is sampled.
            double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", 8.0);
            IPoint3d secondaryPoint;
            Utils.movePoint(ShorteningCS.Origin, ShorteningCS.ZAxis, -dfPlateThickness, out secondaryPoint);

            m_ProfilesData = new JointDesignUtils.ProfileData[2];
            m_ProfilesData[0] = new JointDesignUtils.ProfileData((IBeam)m_joint.InputObjects[0], dload_point);
            m_ProfilesData[1] = new JointDesignUtils.ProfileData((IBeam)m_joint.InputObjects[1], secondaryPoint);

            // Checking reads the material of the created object whose role is named Endplate,
            // falling back to ASTMA36 when there is none. Presizing uses the default plate
            // material.
            if (bUsedForChecking)
            {
                //get the plate material
                string sMaterial = "ASTMA36";
                for (int index = 0; index < (int)m_joint.CreatedObjects.Count; index++)
                {
                    if (((IRole)m_joint.CreatedObjects[index].RoleObject).Name.ToString() == "Endplate")
                    {
                        sMaterial = ((IEqualPartObject)m_joint.CreatedObjects[index]).Material.ToString();
                        break;
                    }
                }
                m_PlateMaterial = new JointDesignUtils.Material(sMaterial);
            }
            else
                m_PlateMaterial = new JointDesignUtils.Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));

            // These must be set before getBoltPattern, which sizes holes with the tolerance, and
            // before presizeBolts, which starts from the bolt diameter.
            m_dfDefaultWeldThickness = (double)ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");
            m_dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
            m_dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", 8.0);
        }

        /// <summary>
        /// Seeds presizing. General presize values keyed on input object 1's mapped nominal depth
        /// set the bolt diameter and raise the row count in X when it is lower. Situation
        /// parameters are applied next, so the diameter is read back before the first bolt pattern
        /// is built.
        /// </summary>
        private void SetPresizeValues(out RectangularBoltPattern BoltPattern)
        {
            double dfBoltDiameter = 0.0;
            double dfNominalDepth, dfPresizeValue;
            int nBoltRows = 0;

            dfNominalDepth = Utils.getMappedNominalDepth((IBeam)m_joint.InputObjects[1], m_DesignSystem);
            if (AstorJointsCalculation.Instance.getGeneralPresizeValues(dfNominalDepth, out dfBoltDiameter, out nBoltRows, out dfPresizeValue))
            {
                m_joint.SetJointParam(dfBoltDiameter, "BoltDiameter");
                m_dfBoltDiameter = dfBoltDiameter;

                int nBoltsInX = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInX", 2);
                // The row count only increases; a larger stored count is kept.
                if (nBoltRows > nBoltsInX)
                    m_joint.SetJointParam(nBoltRows, "NumberOfBoltsInX");
            }

            setSituationPresizeValues();

            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltDiameter", m_dfBoltDiameter);
            getBoltPattern(out BoltPattern, false);
        }

        /// <summary>
        /// Applies Utils.useSituationParameter to the four bolt parameters; SetPresizeValues
        /// re-reads the diameter afterwards.
        /// </summary>
        private void setSituationPresizeValues()
        {
            Utils.useSituationParameter(m_joint, "BoltType");
            Utils.useSituationParameter(m_joint, "BoltGrade");
            Utils.useSituationParameter(m_joint, "BoltAssembly");
            Utils.useSituationParameter(m_joint, "BoltDiameter");
        }

        #endregion

        #region Checking and Presizing functions

        /// <summary>
        /// Checks the bolts for one load case and adds the bolt chapter. Index 0 of the thickness
        /// and Fu arrays is the plate, and index 1 is the member at input object 0. The rows are
        /// reversed for the check when getPlateXOffsetToBeam asks for it, and restored before
        /// returning, because the caller reuses the pattern for later checks and cases.
        /// </summary>
        private eJointStatus checkBolts(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus status;

            double[] arrBoltMaterialFu = new double[2];
            double[] thickness = new double[2];
            thickness[0] = m_dfPlateThickness;
            thickness[1] = getMainBeamFaceThickness();
            arrBoltMaterialFu[0] = m_PlateMaterial.Fu;
            arrBoltMaterialFu[1] = m_ProfilesData[0].Material.Fu;

            double dOffset;
            bool bBoltBearing4BeamNeeded, bInvertRowsInBoltPattern;

            getPlateXOffsetToBeam((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], false, out dOffset, out bBoltBearing4BeamNeeded, out bInvertRowsInBoltPattern);

            // Reversed in place; the matching reversal at the end must stay paired with this one.
            if (bInvertRowsInBoltPattern)
                Array.Reverse(BoltPattern.IntermedDistRows, 0, BoltPattern.IntermedDistRows.Length);

            // checking
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);

            BoltStrengthCheck checkBolts = new BoltStrengthCheck(NAJoints.GableWallEndPlate,
            new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, arrBoltMaterialFu, thickness, true, 0.0);

            checkBolts.BoltVerticalTopOffset[0] = 0.0;
            checkBolts.BoltVerticalTopOffset[1] = 0.0;
            checkBolts.ThreadCondition = m_BoltThreadCondition;
            checkBolts.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltType", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            checkBolts.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltGrade", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            checkBolts.SecBeamWidth = m_ProfilesData[1].W;
            checkBolts.VerfiyConditions = false;

            // The preliminary conditions are checked first. When a step fails, the following steps
            // still run so the report has every section, but they can only change a status that is
            // still passing.
            status = (checkBolts.VerifyConditions() == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning);

            // The member side is shifted by the measured plate offset; the plate side stays at 0.
            checkBolts.BoltVerticalTopOffset[1] = -dOffset;

            // Edge-distance bearing on the member is skipped when the member covers the plate on
            // both sides.
            checkBolts.SkipBoltEdgeDistanceBearing4Beam = false;
            if (false == bBoltBearing4BeamNeeded)
                checkBolts.SkipBoltEdgeDistanceBearing4Beam = true;

            // A projected axial force of zero or less, as judged by Utils.Equals, counts as shear
            // only.
            if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                checkBolts.OnlyShearForceExists = true;

            if (status == eJointStatus.JS_Ok)
            {
                status = checkBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
            }
            else
            {
                checkBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
            }

            // The combined axial and shear verification runs only when the projected axial force
            // is clearly positive.
            if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
            {
                if (status == eJointStatus.JS_Ok)
                {
                    status = checkBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
                }
                else
                {
                    checkBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                }
            }

            if (bInvertRowsInBoltPattern)
                Array.Reverse(BoltPattern.IntermedDistRows, 0, BoltPattern.IntermedDistRows.Length);

            return status;
        }
        /// <summary>
        /// Searches for a bolt diameter that passes for one load case. Each attempt rebuilds the
        /// pattern from joint parameters and checks it into a scratch report. On failure it writes
        /// the next available diameter to the joint, and attempts stop on a pass or when the
        /// returned flag is false. If none passes, the starting diameter and row count in X are
        /// restored and checked once more, so the report matches the stored values.
        /// </summary>
        private eJointStatus presizeBolts(JointDesignReport Report, ref RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus status = eJointStatus.JS_Warning;
            double[] arrBoltMaterialFu = new double[2];
            double[] thickness = new double[2];
            int nBoltXNumber = (int)Utils.getJointParameter(m_joint, "NumberOfBoltsInX", 2);
            double dfBoltDiam = m_dfBoltDiameter;
            string strBoltStd = (string)Utils.getJointParameter(m_joint, "BoltType", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string strBoltAssembly = (string)Utils.getJointParameter(m_joint, "BoltAssembly", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string strBoltMat = (string)Utils.getJointParameter(m_joint, "BoltGrade", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            thickness[0] = m_dfPlateThickness;
            thickness[1] = getMainBeamFaceThickness();
            arrBoltMaterialFu[0] = m_PlateMaterial.Fu;
            arrBoltMaterialFu[1] = m_ProfilesData[0].Material.Fu;
            // Stays true until getNextAvailableBoltDiameter clears it, which ends the search even
            // without a pass.
            bool bRoldHasDecreased = true;

            JointDesignReport InternalReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            InternalReport.Name = Prompts.Instance["CurrentReport"];
            InternalReport.AddLoadCase("");
            while (status != eJointStatus.JS_Ok && bRoldHasDecreased == true)
            {
                // Rebuilt on every attempt, so it uses the diameter just written to the joint and
                // starts from an unreversed row order.
                getBoltPattern(out BoltPattern, false);

                InternalReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                InternalReport.ConnectionCapacity.resetValues();

                double dOffset;
                bool bBoltBearing4BeamNeeded, bInvertRowsInBoltPattern;
                getPlateXOffsetToBeam((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], true, out dOffset, out bBoltBearing4BeamNeeded, out bInvertRowsInBoltPattern);
                if (bInvertRowsInBoltPattern)
                    Array.Reverse(BoltPattern.IntermedDistRows, 0, BoltPattern.IntermedDistRows.Length);

                // checking
                BoltStrengthCheck checkBolts = new BoltStrengthCheck(NAJoints.GableWallEndPlate,
                new JointDesignUtils.UnitsManager(m_joint.Units), InternalReport, m_NAStandard, m_DesignSystem, BoltPattern, arrBoltMaterialFu, thickness, false, 0.0);
                // Differs from checkBolts in two ways: it is flagged as not used for checking, and
                // when the member needs no bearing the connected-object count becomes 1 instead of
                // edge distances being skipped.
                checkBolts.UsedForChecking = false;
                checkBolts.BoltVerticalTopOffset[0] = 0.0;
                checkBolts.BoltVerticalTopOffset[1] = 0.0;
                checkBolts.ThreadCondition = m_BoltThreadCondition;
                checkBolts.BoltStandard = strBoltStd;
                checkBolts.BoltMaterial = strBoltMat;
                checkBolts.SecBeamWidth = m_ProfilesData[1].W;
                checkBolts.VerfiyConditions = false;

                status = (checkBolts.VerifyConditions() == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning);

                checkBolts.BoltVerticalTopOffset[1] = -dOffset;

                if (false == bBoltBearing4BeamNeeded)
                    checkBolts.NumberOfConnObjs = 1; // only the plate

                if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    checkBolts.OnlyShearForceExists = true;

                if (status == eJointStatus.JS_Ok)
                {
                    status = checkBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
                }
                else
                {
                    checkBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
                }

                if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                {
                    if (status == eJointStatus.JS_Ok)
                    {
                        status = checkBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
                    }
                    else
                    {
                        checkBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                    }
                }

                if (status != eJointStatus.JS_Ok)
                {
                    double dfTempBoltDiameter = m_dfBoltDiameter;
                    // The new diameter is written to the joint so that the next getBoltPattern
                    // call picks it up.
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(strBoltStd, strBoltAssembly, strBoltMat, dfTempBoltDiameter, out bRoldHasDecreased);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // Failure path: one more check with the restored values, so the report shows what is
            // stored.
            if (status != eJointStatus.JS_Ok)
            {
                // Restores the diameter and the NumberOfBoltsInX read at entry.
                m_joint.SetJointParam(dfBoltDiam, "BoltDiameter");
                m_dfBoltDiameter = dfBoltDiam;
                // Reset the number of bolts for inner checking
                m_joint.SetJointParam(nBoltXNumber, "NumberOfBoltsInX");
                BoltPattern.BoltDiameter = m_dfBoltDiameter;
                getBoltPattern(out BoltPattern, false);

                InternalReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                InternalReport.ConnectionCapacity.resetValues();

                double dOffset;
                bool bBoltBearing4BeamNeeded, bInvertRowsInBoltPattern;
                getPlateXOffsetToBeam((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], true, out dOffset, out bBoltBearing4BeamNeeded, out bInvertRowsInBoltPattern);
                if (bInvertRowsInBoltPattern)
                    Array.Reverse(BoltPattern.IntermedDistRows, 0, BoltPattern.IntermedDistRows.Length);

                // checking
                BoltStrengthCheck checkBolts = new BoltStrengthCheck(NAJoints.GableWallEndPlate,
                new JointDesignUtils.UnitsManager(m_joint.Units), InternalReport, m_NAStandard, m_DesignSystem, BoltPattern, arrBoltMaterialFu, thickness, false, 0.0);
                checkBolts.UsedForChecking = false;
                checkBolts.BoltVerticalTopOffset[0] = 0.0;
                checkBolts.BoltVerticalTopOffset[1] = 0.0;
                checkBolts.ThreadCondition = m_BoltThreadCondition;
                checkBolts.BoltStandard = strBoltStd;
                checkBolts.BoltMaterial = strBoltMat;
                checkBolts.SecBeamWidth = m_ProfilesData[1].W;
                checkBolts.VerfiyConditions = false;

                status = (checkBolts.VerifyConditions() == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning);

                checkBolts.BoltVerticalTopOffset[1] = -dOffset;

                if (false == bBoltBearing4BeamNeeded)
                    checkBolts.NumberOfConnObjs = 1; // only the plate

                if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                    checkBolts.OnlyShearForceExists = true;

                if (status == eJointStatus.JS_Ok)
                {
                    status = checkBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
                }
                else
                {
                    checkBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
                }

                if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                {
                    if (status == eJointStatus.JS_Ok)
                    {
                        status = checkBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
                    }
                    else
                    {
                        checkBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]);
                    }
                }

            }
            else
            {
                // On success the passing diameter is kept in the field and on the joint.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltDiameter");
            }

            // The scratch report may hold many attempts; only its capacity values and its last
            // chapter go to the main report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(InternalReport.ConnectionCapacity);

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            // The new bolt chapter in Report is overwritten by the scratch report's last chapter,
            // which is the one for the final attempt.
            Report.Chapter[Report.Chapter.Length - 1] = InternalReport.Chapter[InternalReport.Chapter.Length - 1];

            return status;
        }

        /// <summary>
        /// Checks the end plate against the projected shear of one load case. beam_b is profile 1's
        /// H when rotated and its W otherwise. The plate size comes from the last getBoltPattern
        /// call, and the face thickness from the member at input object 0.
        /// </summary>
        private eJointStatus checkPlate(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double dFaceThickness = getMainBeamFaceThickness();
            double beam_b;
            bool bIsRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsRotated, true);
            if (bIsRotated)
                beam_b = m_ProfilesData[1].H;
            else
                beam_b = m_ProfilesData[1].W;

            // checking
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            EndPlateStrengthCheck endplateCheck = new EndPlateStrengthCheck(NAJoints.GableWallEndPlate,
            new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, dFaceThickness, m_dPlateLength, m_dPlateWidth, m_PlateMaterial, beam_b, 0.0);

            // Only the projected shear drives this check.
            if (endplateCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.CS_PASSED)
                return eJointStatus.JS_Warning;
            else
                return eJointStatus.JS_Ok;
        }
        /// <summary>
        /// Thickens the plate until the check passes, trying at most ten thicknesses. Each failure
        /// adds 1.0 in metric and 1.5875 otherwise; for example, 8 failing twice in metric passes
        /// at 10. On success the thickness is stored and, if it changed, a repeat of the full
        /// presize pass is requested.
        /// </summary>
        private eJointStatus presizePlate(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus status = eJointStatus.JS_Problem;   // presizing

            double previousThickness = m_dfPlateThickness;
            double dFaceThickness = getMainBeamFaceThickness();

            double beam_b;
            bool bIsRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsRotated, true);
            if (bIsRotated)
                beam_b = m_ProfilesData[1].H;
            else
                beam_b = m_ProfilesData[1].W;

            // checking
            JointDesignReport InternalReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            InternalReport.Name = Prompts.Instance["CurrentReport"];
            InternalReport.AddLoadCase("");

            for (int i = 0; (status != eJointStatus.JS_Ok) && (i < 10); i++)
            {
                InternalReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                InternalReport.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck endplateCheck = new EndPlateStrengthCheck(NAJoints.GableWallEndPlate,
                new JointDesignUtils.UnitsManager(m_joint.Units), InternalReport, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, dFaceThickness, m_dPlateLength, m_dPlateWidth, m_PlateMaterial, beam_b, 0.0);
                status = (endplateCheck.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning);

                if (status != eJointStatus.JS_Ok)
                {
                    if (m_DesignSystem == DesignSystem.Metric)
                        m_dfPlateThickness += 1.0;
                    else
                        m_dfPlateThickness += 1.5875;
                }
            }

            // When all ten fail, the entry thickness is restored on the joint and in the field,
            // and checked once more for the report, so the next load case and pass start from it.
            if (status != eJointStatus.JS_Ok)
            {
                // Reset PlateThickness for inner checking
                m_joint.SetJointParam(previousThickness, "PlateThickness");
                m_dfPlateThickness = previousThickness;

                InternalReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                InternalReport.ConnectionCapacity.resetValues();

                EndPlateStrengthCheck endplateCheck = new EndPlateStrengthCheck(NAJoints.GableWallEndPlate,
                new JointDesignUtils.UnitsManager(m_joint.Units), InternalReport, m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, dFaceThickness, m_dPlateLength, m_dPlateWidth, m_PlateMaterial, beam_b, 0.0);
                status = (endplateCheck.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning);
            }
            else
            {
                m_joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
                // A changed plate affects the bolt and weld results already computed in this pass,
                // hence the repeat.
                if (!Utils.Equals(m_dfPlateThickness, previousThickness))
                    m_bRedoAllChecking = true;
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(InternalReport.ConnectionCapacity);

            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = InternalReport.Chapter[InternalReport.Chapter.Length - 1];
            return status;
        }

        /// <summary>
        /// Checks the welds between input object 1 and the plate for one load case. The lengths
        /// come from getWeldLength. The web weld is the main one, and the flange weld is passed as
        /// an additional length and size. The force is the resultant of the raw axial force and
        /// shear; for example, 30 and 40 give 50.
        /// </summary>
        private eJointStatus checkWeld(JointDesignReport Report, int nTorsorsIndex)
        {
            double thickness_weld = (double)Utils.getJointParameter(m_joint, "WeldThicknessEndPlateWeb", m_dfDefaultWeldThickness);
            double thickness_weld2 = (double)Utils.getJointParameter(m_joint, "WeldThicknessEndPlateFlangeTop", m_dfDefaultWeldThickness);
            int nWeldSides = 1;
            double[] thickness = new double[2];
            double[] arrMaterialFu = new double[2];

            getWeldLength((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], false, out m_dfWeldLengthOnFlange, out m_dfWeldLengthOnWeb);

            thickness[0] = m_dfPlateThickness;
            thickness[1] = m_ProfilesData[1].tw;
            arrMaterialFu[0] = m_PlateMaterial.Fu;
            arrMaterialFu[1] = m_ProfilesData[1].Material.Fu;

            // checking
            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            WeldStrengthCheck WeldInterop = new WeldStrengthCheck(NAJoints.GableWallEndPlate,
            new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, thickness_weld, m_dfFEXX, nWeldSides, thickness, arrMaterialFu, true);
            WeldInterop.WeldLengthAdditional = m_dfWeldLengthOnFlange;
            WeldInterop.WeldThicknessAdditional = thickness_weld2;
            WeldInterop.doCheckMaxWeldSize = false;
            WeldInterop.StrengthCheck1Obj = true;

            // Uses the raw case values, not the projected ones used by the bolt and plate checks.
            double dfResultantForce = Math.Pow(m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex] + m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex], 0.5);
            eJointStatus status = WeldInterop.Check(dfResultantForce) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;

            // Weld sizes for the report are recorded once, from the first load case.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Clear();
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldVer_OnFlange"], Thickness = thickness_weld2 });
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldVer_OnWeb"], Thickness = thickness_weld });
            }

            return status;
        }
        /// <summary>
        /// Sizes both welds for one load case. A starting size from a strength formula raises
        /// either stored size that is smaller, then up to ten checks follow, each failure adding
        /// one step to one weld. On success it stores the web, flange top and flange bottom sizes,
        /// the bottom taking the flange value. On failure it restores the stored sizes and checks
        /// once more for the report.
        /// </summary>
        private eJointStatus presizeWeld(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus status = eJointStatus.JS_Problem; // presize weld
            double dfResultantForce = Math.Pow(m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex] + m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex], 0.5);

            double thickness_weld = (double)Utils.getJointParameter(m_joint, "WeldThicknessEndPlateWeb", m_dfDefaultWeldThickness);
            double thickness_weld2 = (double)Utils.getJointParameter(m_joint, "WeldThicknessEndPlateFlangeTop", m_dfDefaultWeldThickness);
            double previousThicknessWeld = thickness_weld;
            double previousThicknessWeld2 = thickness_weld2;

            getWeldLength((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], true, out m_dfWeldLengthOnFlange, out m_dfWeldLengthOnWeb);

            int nWeldSides = 1;
            double[] thickness = new double[2];
            double[] arrMaterialFu = new double[2];
            thickness[0] = m_dfPlateThickness;
            thickness[1] = m_ProfilesData[1].tw;
            arrMaterialFu[0] = m_PlateMaterial.Fu;
            arrMaterialFu[1] = m_ProfilesData[1].Material.Fu;

            // the required weld thickness as a starting value
            double dfRequiredThickness = 0.0;
            // The starting size comes from the resultant over the web weld alone, with one side.
            // Example with FEXX 400, web length 500 and resultant 127280: LRFD gives 127280 /
            // (0.75 × 0.6 × 400 × 0.7071 × 500) ≈ 2.0, and ASD gives 127280 / (0.6 × 400 × 0.7071
            // × 500 / 2) ≈ 3.0.
            if (m_NAStandard == NAStandard.LRFD)
            {
                double fi = 0.75; // LRFD
                dfRequiredThickness = dfResultantForce / (fi * nWeldSides * 0.6 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * m_dfWeldLengthOnWeb);
            }
            else
            {
                double omega = 2.0; // ASD
                dfRequiredThickness = dfResultantForce / (nWeldSides * 0.6 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * m_dfWeldLengthOnWeb / omega);
            }

            // The formula only raises the stored sizes, never lowers them.
            if (thickness_weld < dfRequiredThickness)
                thickness_weld = dfRequiredThickness;
            if (thickness_weld2 < dfRequiredThickness)
                thickness_weld2 = dfRequiredThickness;

            // checking
            int i = 0;
            JointDesignReport InternalReport = new JointDesignReport(new JointDesignUtils.UnitsManager(m_joint.Units));
            InternalReport.Name = Prompts.Instance["CurrentReport"];
            InternalReport.AddLoadCase("");

            // At most ten checks; i also decides which weld is thickened.
            for (; status != eJointStatus.JS_Ok && i < 10; i++)
            {
                InternalReport.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                InternalReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldInterop = new WeldStrengthCheck(NAJoints.GableWallEndPlate,
                new JointDesignUtils.UnitsManager(m_joint.Units), InternalReport, m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, thickness_weld, m_dfFEXX, nWeldSides, thickness, arrMaterialFu, true);
                WeldInterop.WeldLengthAdditional = m_dfWeldLengthOnFlange;
                WeldInterop.WeldThicknessAdditional = thickness_weld2;
                WeldInterop.doCheckMaxWeldSize = false;
                WeldInterop.StrengthCheck1Obj = true;

                status = WeldInterop.Check(dfResultantForce) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;

                // Odd attempts raise the flange weld and even ones the web weld; with no flange
                // length, only the web weld grows. Metric example starting from 5 and 5: attempt 0
                // fails and the web becomes 6, then attempt 1 fails and the flange becomes 6.
                if (status != eJointStatus.JS_Ok)
                {
                    // increase alternately the flange weld and the web weld
                    if (i % 2 == 1 && m_dfWeldLengthOnFlange > 0.0 && !Utils.Equals(m_dfWeldLengthOnFlange, 0.0))
                    {
                        if (m_DesignSystem == DesignSystem.Metric)
                            thickness_weld2 += 1.0;
                        else
                            thickness_weld2 += 1.5875;
                    }
                    else if (m_DesignSystem == DesignSystem.Metric)
                        thickness_weld += 1.0;
                    else
                        thickness_weld += 1.5875;
                }
            }

            if (status != eJointStatus.JS_Ok)
            {
                // Reset weld thicknesses for inner checking
                m_joint.SetJointParam(previousThicknessWeld, "WeldThicknessEndPlateWeb");
                // The flange bottom weld is restored to the flange top's entry value, the same
                // pairing the success path writes.
                m_joint.SetJointParam(previousThicknessWeld2, "WeldThicknessEndPlateFlangeTop");
                m_joint.SetJointParam(previousThicknessWeld2, "WeldThicknessEndPlateFlangeBottom");
                thickness_weld = previousThicknessWeld;
                thickness_weld2 = previousThicknessWeld2;

                InternalReport.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                InternalReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WeldInterop = new WeldStrengthCheck(NAJoints.GableWallEndPlate,
                new JointDesignUtils.UnitsManager(m_joint.Units), InternalReport, m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, previousThicknessWeld, m_dfFEXX, nWeldSides, thickness, arrMaterialFu, true);
                WeldInterop.WeldLengthAdditional = m_dfWeldLengthOnFlange;
                WeldInterop.WeldThicknessAdditional = thickness_weld2;
                WeldInterop.doCheckMaxWeldSize = false;
                WeldInterop.StrengthCheck1Obj = true;

                status = WeldInterop.Check(dfResultantForce) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
            }
            else
            {
                m_joint.SetJointParam(thickness_weld, "WeldThicknessEndPlateWeb");
                m_joint.SetJointParam(thickness_weld2, "WeldThicknessEndPlateFlangeTop");
                m_joint.SetJointParam(thickness_weld2, "WeldThicknessEndPlateFlangeBottom");
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(InternalReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = InternalReport.Chapter[InternalReport.Chapter.Length - 1];

            // Recorded from the first load case only, with the final sizes.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Clear();
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldVer_OnFlange"], Thickness = thickness_weld2 });
                m_WeldsThickness.Add(new WeldInfo() { Name = Prompts.Instance["JCheck_WeldVer_OnWeb"], Thickness = thickness_weld });
            }

            return status;
        }

        /// <summary>
        /// Axial check of the plate against the projected axial force of one load case. The callers
        /// pass true for prying and call it only when that force is clearly positive. Profile 1's
        /// tw is passed as beam_fc_thickness.
        /// </summary>
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bPryingCheck, int nTorsorsIndex)
        {
            string sBoltType = (string)Utils.getJointParameter(m_joint, "BoltType", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltGrade", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            double beam_fc_thickness = m_ProfilesData[1].tw;
            AxialLoadCheck axialCheck = new AxialLoadCheck(
                            new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern,
                            null, m_dfPlateThickness, m_PlateMaterial,
                            sBoltType, sBoltMaterial, beam_fc_thickness);

            axialCheck.PryingCheck = bPryingCheck;
            axialCheck.ObjectStrengthOnAxialLoad = false;
            axialCheck.ObjectIsPlate = true;
            // A failed check maps to JS_Warning, which the callers fold into the overall status.
            return axialCheck.Check(m_dfP_proj[nTorsorsIndex]) == CheckState.CS_PASSED ? eJointStatus.JS_Ok : eJointStatus.JS_Warning;
        }

        /// <summary>
        /// Adds the strength check of input object 1's profile; its result does not enter the joint
        /// status.
        /// </summary>
        private void checkSecondaryBeamProfile(JointDesignReport Report)
        {
            ProfileStrengthCheck stifProfileCheck = new ProfileStrengthCheck(new JointDesignUtils.UnitsManager(m_joint.Units), Report, m_ProfilesData[1]);
            stifProfileCheck.Check();
        }

        #endregion

        #region Utils

        /// <summary>
        /// The thickness the plate bears on depends on rotation: web thickness when rotated, flange
        /// thickness otherwise. It is read from profile index 0.
        /// </summary>
        private double getMainBeamFaceThickness()
        {
            bool bIsRotated;
            // Same argument order as in getBoltPattern and checkPlate, with input object 0 first.
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], out bIsRotated, true);
            if (bIsRotated)
                return m_ProfilesData[0].tw;
            return m_ProfilesData[0].tf;
        }

        #endregion

        #endregion
    }
}
