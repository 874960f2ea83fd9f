/*
 * Designs and checks a bolted front plate splice between the two input beams of a joint, under
 * LRFD or ASD, as a COM module of the host's joint design framework. Each entry point first calls
 * setDefaultValues, which reads settings and load cases, projects shear and axial forces onto the
 * plate frame and caches profiles, materials and plate sizes in fields. computeJointSituation then
 * decides from the bolt row layout whether the rows fit within the beam height, and that flag
 * picks a beam-to-beam family or a column-flange family that also uses the moment. Presize
 * variants grow bolt diameter, plate thickness and weld size until checks pass and write them back
 * as joint parameters. They repeat the whole pass while the plate thickness changed. Every pass
 * builds a JointDesignReport per load case and side and writes a text report plus an RTF or HTML
 * report under the module output file name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AstDocReport;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using JointDesignUtils;
using CheckState = JointDesignUtils.CheckState;

namespace NAJointDesign
{
    /// <summary>
    /// The host sets Joint and then calls the interface methods. Every method that touches the
    /// joint dereferences it without a null test, except InitializeDesignModuleData, so Joint must
    /// be set first.
    /// </summary>
    [ComVisible(true)]
    [Guid("A7AF11EB-1DFC-46C1-89B3-81D55D62BC4D")]
    public class FrontPlateSpliceDesign : INodeStressAppModule, INodeStressAppAutoConnection,
        INodeStressAppModuleExtension
    {
        /// <summary>
        /// Settings dialog created by GetUserSettingsPages and disposed by FreeUserPages.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        /// <summary>
        /// Load dialog from GetUserPages; its constructor flag is the column-flange situation. It
        /// is freed together with the settings page.
        /// </summary>
        private TorsorsDlg m_pTorsorsPage;
        /// <summary>
        /// Simpler load dialog from GetUserTorsorsPage, freed on its own by FreeUserTorsorsPage.
        /// </summary>
        private SimpleTorsorsDlg m_SimpleTorsorsPage;
        /// <summary>
        /// LRFD or ASD, set by setDefaultValues from the DefaultNAStandard module data (0 gives
        /// LRFD). It picks the report subtitle and the minimum weld formula in the weld presize
        /// methods, and it is passed to every check object.
        /// </summary>
        private NAStandard m_NAStandard;
        /// <summary>
        /// Design system from Utils.getDesignSystem. Under IS the presize loops grow plate and weld
        /// thickness by 1 per step, otherwise by 1.5875, and verifySituation4Presize rounds its
        /// edge minimum to 5 or 3.175.
        /// </summary>
        private DesignSystem m_DesignSystem;
        /// <summary>
        /// Thread condition handed to the beam-to-beam bolt checks; BoltThreadCondition module data
        /// 0 maps to eBoltThreadExc, any other value to eBoltThreadAdm.
        /// </summary>
        private eBoltThreadCondition m_BoltThreadCondition;
        /// <summary>
        /// RTF or HTML for the detailed report; it picks both the writer and the file extension.
        /// setDefaultValues and GetLastReportFilename both reset it from the ReportFormat module
        /// data.
        /// </summary>
        private eDetailedReportFormat m_DetailedReportFormat;
        /// <summary>
        /// Text or HTML conclusion format: Text calls GenerateConclusionReport, otherwise
        /// GenerateShortReport, both into the .txt file.
        /// </summary>
        private eTextReportFormat m_ConclusionReportFormat;
        /// <summary>
        /// Formula display mode passed to Report.SetDisplayFormula, read from the DisplayOptions
        /// module data.
        /// </summary>
        private eDisplayOptions m_DisplayOptions;
        private int m_nBoltCheckMethod;
        private int m_nRecalculateSimpleMaxTorsor;
        /// <summary>
        /// Current bolt diameter. setDefaultValues reads it from BoltsDiameter, SetPresizeValues
        /// and the bolt presize loops replace it, and getBoltPattern builds every pattern and hole
        /// size from it.
        /// </summary>
        private double m_dfBoltDiameter;
        /// <summary>
        /// Added to the bolt diameter for both hole lengths in getBoltPattern; taken from the
        /// HoleTolerance default.
        /// </summary>
        private double m_dfHoleTolerance;
        /// <summary>
        /// Plastic and elastic moments and resistances from Utils.getBeamUniformLoadEffort. After
        /// setDefaultValues these fields hold the second call's results, with beam 1 given first;
        /// the first call's results live only in its locals. Together they feed the automatic
        /// single load case.
        /// </summary>
        private double m_dfMPlastic;
        private double m_dfMElastic;
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;
        /// <summary>
        /// Load case names. Their count is the number of load cases every check and presize loop
        /// walks, and m_dfV, m_dfP, m_dfM and the projected arrays are indexed the same way.
        /// </summary>
        private string[] m_sCaseName;
        /// <summary>
        /// Shear, axial force and moment per load case as computed, before projection. In automatic
        /// mode each array has one entry and the axial force stays 0.
        /// </summary>
        private double[] m_dfV;
        private double[] m_dfP;
        private double[] m_dfM;
        /// <summary>
        /// Shear and axial force per load case projected onto the plate frame by
        /// Utils.getCombinedForcesDataForFrontPlSplice. The bolt, plate and axial checks use these.
        /// The beam-to-beam weld methods use the unprojected values instead.
        /// </summary>
        private double[] m_dfV_proj;
        private double[] m_dfP_proj;
        /// <summary>
        /// Electrode strength from Utils.getFEXXValue on the WeldElectrode module data; every weld
        /// check and minimum weld size uses it.
        /// </summary>
        private double m_dfFEXX;
        /// <summary>
        /// Materials of the two end plates. Each starts as the default plate material and, when
        /// checking, is replaced by the material of the created object with role Endplate#1 or
        /// Endplate#2. Side 0 always uses m_PlateMaterial0 and side 1 m_PlateMaterial1.
        /// </summary>
        private Material m_PlateMaterial0;
        private Material m_PlateMaterial1;
        /// <summary>
        /// Uniform load setting. 0 makes the automatic load case use the VR shear resistance; other
        /// values use a TR resistance.
        /// </summary>
        private int m_nDefaultUniformLoad;
        /// <summary>
        /// Plate thickness shared by both sides. The plate presize methods grow it in place, so
        /// side 1 starts from whatever side 0 reached.
        /// </summary>
        private double m_dfPlateThickness;
        /// <summary>
        /// Plate height from computePlateHeight4Presize; getBoltPattern closes the row gaps against
        /// it.
        /// </summary>
        private double m_dfPlateHeight;
        /// <summary>
        /// Plate width from computePlateWidth4Presize. The edge distances in getBoltPattern derive
        /// from it for every plate type except 1.
        /// </summary>
        private double m_dfPlateWidth;
        /// <summary>
        /// Set by computeJointSituation only when it finds the column-flange situation, and passed
        /// to the moment end plate bolt checks.
        /// </summary>
        private double m_dfBoltFlangeDist;
        /// <summary>
        /// Raised by the plate presize methods when they change the thickness; the presize drivers
        /// repeat the whole pass while it is set.
        /// </summary>
        private bool m_bRedoAllChecking;
        /// <summary>
        /// Chooses between the beam-to-beam and the column-flange method families;
        /// computeJointSituation recomputes it before each use.
        /// </summary>
        private bool m_bColumnFlange_BeamSituation;
        /// <summary>
        /// Plate bending lengths per side for the current load case. The column-flange drivers
        /// refresh them before the plate checks read them.
        /// </summary>
        private double m_dfPlateBendingLength0;
        private double m_dfPlateBendingLength1;
        /// <summary>
        /// Weld sizes listed in the report. GenerateReportDescription clears it at the start of
        /// every pass, and the weld methods append to it only for load case 0.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness;
        /// <summary>
        /// Profile data of input beams 0 and 1, indexed by side. setDefaultValues builds it, so it
        /// must run before any method that reads it.
        /// </summary>
        private ProfileData[] m_ProfilesData;
        /// <summary>
        /// Unit formatter rebuilt by GenerateReportDescription and read through GenericString.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString;
        private StressModuleJoint m_joint;

        /// <summary>
        /// Sets defaults and one-entry force arrays, so indexing by load case 0 is valid before
        /// setDefaultValues runs. setDefaultValues overwrites most of these on every entry point.
        /// </summary>
        public FrontPlateSpliceDesign()
        {
            m_DesignSystem = DesignSystem.IS;
            m_NAStandard = NAStandard.LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.RTFFormat;
            m_ConclusionReportFormat = eTextReportFormat.Text;
            m_DisplayOptions = eDisplayOptions.eGraphicalDisplay;
            m_nRecalculateSimpleMaxTorsor = 0;
            m_dfHoleTolerance = 0.0;
            m_dfPlateHeight = 0.0;
            m_dfPlateWidth = 0.0;
            m_nBoltCheckMethod = 0;
            m_sCaseName = new string[1];
            m_dfV = new double[1];
            m_dfP = new double[1];
            m_dfM = new double[1];
            m_dfP_proj = new double[1];
            m_dfV_proj = new double[1];
            m_bRedoAllChecking = false;
            m_bColumnFlange_BeamSituation = false;
            m_dfPlateBendingLength0 = 0.0;
            m_dfPlateBendingLength1 = 0.0;
            m_dfBoltFlangeDist = 0.0;
            m_dfMPlastic = 0.0;
            m_dfMElastic = 0.0;
            m_dfTRPlastic = 0.0;
            m_dfTRElastic = 0.0;
            m_dfVR = 0.0;
            m_WeldsThickness = new List<WeldInfo>();
        }

        ~FrontPlateSpliceDesign()
        {
        }

        /// <summary>
        /// Host joint. Joint and m_joint are the same value, so methods use either name.
        /// </summary>
        public StressModuleJoint Joint
        {
            get { return m_joint; }
            set { m_joint = value; }
        }

        public string ModuleName => "NA Design";

        /// <summary>
        /// Reports a fixed string; assignments are ignored.
        /// </summary>
        public string Standard
        {
            get => "Standard";
            set { }
        }

        public bool DesignEngineAvailable()
        {
            return true;
        }

        /// <summary>
        /// Export is not supported, matching GetProcessingModes, which reports it unavailable.
        /// </summary>
        public eJointStatus ExportJoint()
        {
            return eJointStatus.eJointStatus_None;
        }

        /// <summary>
        /// Does nothing until a joint is set; otherwise it hands this module to
        /// Utils.InitializeNAJointDesignData.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (m_joint == null)
                return;
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        /// <summary>
        /// Disposes the load and settings dialogs and clears the references, so a repeated call
        /// does nothing. The simple load dialog is freed by FreeUserTorsorsPage instead.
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

        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        public void InvalidFeature(int reserved)
        {
        }

        /// <summary>
        /// Empty name, as import and export are both reported unavailable in GetProcessingModes.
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
        /// Builds the report file name from the module output file name: .txt for the quick report,
        /// otherwise .rtf or .html according to the ReportFormat module data (0 gives RTF). It also
        /// sets m_DetailedReportFormat to match.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename) return m_joint.GetModuleOutputFileName(this) + ".txt";
            if ((int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat",
                    ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat")) == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.RTFFormat;
                return m_joint.GetModuleOutputFileName(this) + ".rtf";
            }

            m_DetailedReportFormat = eDetailedReportFormat.HTMLFormat;
            return m_joint.GetModuleOutputFileName(this) + ".html";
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
            
            // Load cases are offered only when AutomaticValues is 0. If reading it throws, load
            // cases are reported available and AutomaticValues is stored as 1.
            try
            {
                bUseLoadCasesAvailable =
                    (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0;
            }
            catch (Exception)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, (object)1, "AutomaticValues");
            }
        }

        /// <summary>
        /// The load dialog differs by situation, so setDefaultValues and computeJointSituation run
        /// first to settle the flag. The dialog gets true in the column-flange situation.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            setDefaultValues(true, out _);
            computeJointSituation();

            if (!m_bColumnFlange_BeamSituation)
                m_pTorsorsPage = new TorsorsDlg(false);
            else
                m_pTorsorsPage = new TorsorsDlg(true);

            // setJoint hands the dialog this module. Its window handle is then wrapped as a rule
            // page for the host.
            m_pTorsorsPage.setJoint(this);
            var rulePage = m_joint.CreateRulePage();
            rulePage.title = 88136;
            rulePage.hWnd = (long)(int)m_pTorsorsPage.Handle;
            pagesRet.Add(rulePage);
        }

        /// <summary>
        /// Unlike the load pages, the settings page is built without loading defaults or computing
        /// the situation.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;
            m_pSettingsPage = new NAStandardDlg(true);
            m_pSettingsPage.setJoint(this);
            RulePage newPage = m_joint.CreateRulePage();
            newPage.title = 88140;
            newPage.hWnd = (long)(int)m_pSettingsPage.Handle;
            pagesSettingsRet.Add(newPage);
        }

        /// <summary>
        /// Same preparation as GetUserPages, but it fills the host's page with the simpler load
        /// dialog.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            setDefaultValues(true, out _);
            computeJointSituation();

            if (!m_bColumnFlange_BeamSituation)
                m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            else
                m_SimpleTorsorsPage = new SimpleTorsorsDlg(true);

            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = (long)(int)m_SimpleTorsorsPage.Handle;
        }

        public eJointStatus ImportJoint()
        {
            return eJointStatus.eJointStatus_None;
        }

        /// <summary>
        /// Check pass. With anything other than two input objects nothing is checked and None is
        /// returned. Otherwise values are loaded, the situation is decided, and the matching check
        /// family writes the reports and returns the overall status.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            var nStatus = eJointStatus.eJointStatus_None;
            if (m_joint.InputObjects.Count != 2)
                return eJointStatus.eJointStatus_None;
            // Passing true makes setDefaultValues read the plate materials from the created end
            // plates.
            setDefaultValues(true, out _);
            computeJointSituation();
            if (!m_bColumnFlange_BeamSituation)
                nStatus = checkJoint4Beam_BeamSituation();
            else
                nStatus = checkJoint4ColumnFlange_BeamSituation();
            return nStatus;
        }

        /// <summary>
        /// Presize driver; like CheckJoint it needs exactly two input objects.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            var nStatus = eJointStatus.eJointStatus_None;
            if (m_joint.InputObjects.Count != 2)
                return eJointStatus.eJointStatus_None;
            setDefaultValues(true, out var bShowLoadCaseName);
            // With no load cases, checkInputForces reports on the input forces in a fresh report
            // and nothing is sized.
            if (m_sCaseName.Length == 0)
            {
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat,
                    m_sCaseName);
                return eJointStatus.eJointStatus_None;
            }

            // Tries gauge layouts starting from the type given by GetGaugeType4EndPlateJoints.
            // Each try writes that layout's plate thickness, gauge and bolt counts, then
            // verifySituation4Presize tests the edge distance. The loop stops after type 1, so a
            // start of 0 gets two tries (0, then 1) and a start of 1 or more gets one. The last
            // written layout stays even when it fails.
            var nGaugeType =
                AstorJointsCalculation.Instance.GetGaugeType4EndPlateJoints(1, false);
            var verifyResults = true;
            do
            {
                setGaugeValues(nGaugeType);
                verifyResults = verifySituation4Presize();
                nGaugeType++;
            } while (verifyResults == false && nGaugeType <= 1);

            // SetPresizeValues writes table bolt values and returns the pattern built from them.
            // The situation is recomputed afterwards because the rows may have changed.
            SetPresizeValues(out var BoltPattern);
            computeJointSituation();
            // The beam-to-beam driver keeps the passed pattern; the column-flange driver rebuilds
            // it on every pass.
            if (!m_bColumnFlange_BeamSituation)
                nStatus = presizeJoint4Beam_BeamSituation(BoltPattern, bShowLoadCaseName);
            else
                nStatus = presizeJoint4ColumnFlange_BeamSituation(BoltPattern, bShowLoadCaseName);
            return nStatus;
        }

        /// <summary>
        /// Modal parameter editor; bReadOnly is passed through to it.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            var ufrmParamsEditor = new FrontPlateSpliceParametersDlg();
            ufrmParamsEditor.setJoint(this, bReadOnly);
            ufrmParamsEditor.ShowDialog();
        }

        public int RecalculateSimpleMaxTorsor
        {
            get => m_nRecalculateSimpleMaxTorsor;
            set => m_nRecalculateSimpleMaxTorsor = value;
        }

        /// <summary>
        /// Names of the joint parameters this module reports to the host as used.
        /// </summary>
        public void GetUsedParameters(ref Array pUsedParams)
        {
            var paramsList = new string[]
            {
                "BoltDistFrom", "BoltsDiameter", "CenterGr1", "DistToPrevBolt", "GaugeDist",
                "HorizIntermDist", "NoBoltsPerSide", "NoLinesGr1", "NoLinesGr2", "NoLinesGr3",
                "Orientation", "PlateHeight", "PlateThickness", "PlateType", "PlateWidth", "ProjBottom",
                "ProjLeft", "ProjRight", "ProjTop", "VertIntermDistGr1", "VertIntermDistGr2",
                "VertIntermDistGr3", "VertStartDistGr1", "VertStartDistGr2", "VertStartDistGr3",
                "WeldThickAtFlange", "WeldThickAtWeb"
            };
            pUsedParams = paramsList;
        }

        /// <summary>
        /// Null until the first GenerateReportDescription call.
        /// </summary>
        private UnitFormattableString GenericString => m_UnitFormattableString;

        /// <summary>
        /// Starts a fresh report for one pass. Clearing m_WeldsThickness here limits the weld table
        /// to the current pass, and the unit formatter is rebuilt so GenericString matches the
        /// joint units. The subtitle follows m_NAStandard.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
            var Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["FrontPlateSplice_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));
            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];
            Report.AddDescription(Prompts.Instance["FrontPlateSplice_ReportTitle"] + " " +
                                  Prompts.Instance["Description"]);
            return Report;
        }

        /// <summary>
        /// Check pass for the beam-to-beam situation. After the report header and load table,
        /// checkInputForces can stop the pass with None. Otherwise, for each load case and for side
        /// 0 then side 1, it reports the profile check and runs the bolt, plate and weld checks. It
        /// adds the axial check when the projected axial force is positive. Any failing check sets
        /// the result to NotOk for good; the profile check never changes it.
        /// </summary>
        private eJointStatus checkJoint4Beam_BeamSituation()
        {
            var nStatus = eJointStatus.eJointStatus_ObjectCheckedOk;
            var Report = GenerateReportDescription();
            // The two connected elements are labelled with the same prompt text followed by 1 and
            // 2.
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                new List<string>
                {
                    AstCrtlDb.Instance.readUPS_PRP(96842) + " 1",
                    AstCrtlDb.Instance.readUPS_PRP(96842) + " 2"
                });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP,
                m_dfV, m_sCaseName);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.eJointStatus_None;
            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat,
                "NAFrontPlateSplice_NSAModule");
            // One bolt pattern, built from the current parameters, serves every load case and
            // side.
            getBoltPattern(out var BoltPattern, false);
            for (var i = 0; i < m_sCaseName.Length; i++)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                for (var j = 0; j < 2; j++)
                {
                    // Side 1 is titled LEFT and side 0 RIGHT.
                    if (j == 1)
                        Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                    else
                        Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    checkSecondaryBeamProfile(Report, j, false);
                    if (checkBolts4Beam_BeamSituation(Report, BoltPattern, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                    if (checkPlate4Beam_BeamSituation(Report, BoltPattern, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                    if (checkWeld4Beam_BeamSituation(Report, j, i) == eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                    // Short-circuit: the axial check, and its chapter, appear only when the
                    // projected axial force is above zero and not equal to zero within
                    // Utils.Equals.
                    if (m_dfP_proj[i] > 0.0 && !Utils.Equals(m_dfP_proj[i], 0.0) &&
                        checkAxialLoad(Report, BoltPattern, true, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
                }
            }

            // Finishes the report with the capacity parameters, the weld table and the conclusion.
            // It then writes the conclusion or short report to .txt and the detailed report to
            // .rtf or .html under the module output file name.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nStatus);
            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);
            if (m_ConclusionReportFormat == eTextReportFormat.Text)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            if (m_DetailedReportFormat == eDetailedReportFormat.RTFFormat)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            return nStatus;
        }

        /// <summary>
        /// Shear bolt check against one connected thickness, the plate, with the ultimate strength
        /// of that side's plate material. When the projected axial force is at or below zero, the
        /// check is told only shear exists. Above zero the combined-force check runs too. If shear
        /// already failed, it still runs so the report shows it, but the status stays NotOk.
        /// </summary>
        private eJointStatus checkBolts4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            double[] dfMaterialStrengthMOB = new double[1], dfThicknessConnectedObjects = new double[1];
            dfThicknessConnectedObjects[0] = m_dfPlateThickness;
            if (nSide == 0)
                dfMaterialStrengthMOB[0] = m_PlateMaterial0.Fu;
            else
                dfMaterialStrengthMOB[0] = m_PlateMaterial1.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            var objCheck = new BoltStrengthCheck(NAJoints.FrontPlateSplice,
                new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                BoltPattern, dfMaterialStrengthMOB, dfThicknessConnectedObjects, false,
                0.0);
            objCheck.BoltVerticalTopOffset[0] = 0.0;
            objCheck.ThreadCondition = m_BoltThreadCondition;
            objCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            objCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            objCheck.NumberOfIdenticalConnObjs = 1;
            if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                objCheck.OnlyShearForceExists = true;
            objCheck.SecBeamWidth = m_ProfilesData[nSide].W;
            // Only the projected shear goes in; the other three loads are 0.
            nStatus = objCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) == CheckState.eCheckOk
                ? eJointStatus.eJointStatus_ObjectCheckedOk
                : eJointStatus.eJointStatus_ObjectCheckedNotOk;

            if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
            {
                if (nStatus == eJointStatus.eJointStatus_ObjectCheckedOk)
                    nStatus = objCheck.BoltStrengthVerificationAtCombinedForces(
                        m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.eCheckOk
                        ? eJointStatus.eJointStatus_ObjectCheckedOk
                        : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                else
                    objCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
                        m_dfV_proj[nTorsorsIndex]);
            }

            return nStatus;
        }

        /// <summary>
        /// Plate check on the projected shear. Side 0 takes the face thickness of beam 0 seen
        /// against beam 1, with plate material 0; side 1 mirrors both.
        /// </summary>
        private eJointStatus checkPlate4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            if (nSide == 0)
            {
                var dfBeamFaceThickness = getMainBeamFaceThickness(0, 1);
                var dfSecBeamHeight = m_ProfilesData[nSide].H;
                Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                var objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                    m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                    m_PlateMaterial0, dfSecBeamHeight, 0.0);
                nStatus = objCheck.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                var dfBeamFaceThickness = getMainBeamFaceThickness(1, 0);
                var dfSecBeamHeight = m_ProfilesData[nSide].H;
                Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                var objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                    m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                    m_PlateMaterial1, dfSecBeamHeight, 0.0);
                nStatus = objCheck.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }

            return nStatus;
        }

        /// <summary>
        /// Weld check for one side. The web weld is the main weld and the flange weld the
        /// additional one, with lengths from getWeldLengths4Presize. The joined thicknesses are the
        /// plate and the profile web, and both strength entries hold Fu values, of the side's plate
        /// and profile materials.
        /// </summary>
        private eJointStatus checkWeld4Beam_BeamSituation(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            // Both sizes fall back to the default weld thickness when the joint has no value.
            var dfWeldThicknessAtWeb =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtWeb",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var dfWeldThicknessAtFlange =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtFlange",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var nElementsNumber = 1;
            double[] dfPlateThickness = new double[2], dfFy = new double[2];
            dfPlateThickness[0] = m_dfPlateThickness;
            dfPlateThickness[1] = m_ProfilesData[nSide].tw;
            if (nSide == 0)
            {
                dfFy[0] = m_PlateMaterial0.Fu;
                dfFy[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfFy[0] = m_PlateMaterial1.Fu;
                dfFy[1] = m_ProfilesData[1].Material.Fu;
            }

            getWeldLengths4Presize(out var dfWeldLengthOnFlange, out var dfWeldLengthOnWeb,
                nSide);
            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            var objCheck = new WeldStrengthCheck(NAJoints.FrontPlateSplice, new UnitsManager(m_joint.Units),
                Report, m_NAStandard, m_DesignSystem,
                dfWeldLengthOnWeb, dfWeldThicknessAtWeb, m_dfFEXX, nElementsNumber, dfPlateThickness, dfFy, true)
            {
                WeldLengthAdditional = dfWeldLengthOnFlange,
                WeldThicknessAdditional = dfWeldThicknessAtFlange,
                doCheckMaxWeldSize = false,
                StrengthCheck1Obj = true
            };
            var dfAppliedForceOnWeld = 0.0;

            // Resultant of the unprojected axial and shear forces: P = 30 and V = 40 give 50.
            dfAppliedForceOnWeld = Math.Pow(m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex] +
                                            m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex], 0.5);
            var nStatus = objCheck.Check(dfAppliedForceOnWeld) == CheckState.eCheckOk
                ? eJointStatus.eJointStatus_ObjectCheckedOk
                : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            // Sizes are listed from load case 0 only, so the report table does not repeat them per
            // load case; each side still adds its own two entries.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                    Thickness = dfWeldThicknessAtFlange
                });
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                    Thickness = dfWeldThicknessAtWeb
                });
            }

            return nStatus;
        }

        /// <summary>
        /// Profile strength check for one side. BeamSide is the 1-based side when bShowBeamSide is
        /// set, else 0; both callers here pass false.
        /// </summary>
        private void checkSecondaryBeamProfile(JointDesignReport Report, int nSide, bool bShowBeamSide)
        {
            var objCheck = new ProfileStrengthCheck(
                new UnitsManager(m_joint.Units), Report, m_ProfilesData[nSide]);
            objCheck.BeamSide = bShowBeamSide ? nSide + 1 : 0;
            objCheck.Check();
        }

        /// <summary>
        /// Axial check of the plate on the projected axial force, with the side's plate material
        /// and profile web thickness. Callers run it only for a positive projected force.
        /// bPryingCheck switches the prying part, and both callers pass true.
        /// </summary>
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPattern,
            bool bPryingCheck, int nSide, int nTorsorsIndex)
        {
            var sBoltStd = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            var sBoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            AxialLoadCheck objCheck;
            var dfAppliedForce = 0.0;
            var dfProfileWeb = m_ProfilesData[nSide].tw;
            if (nSide == 0)
                objCheck = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, null,
                    m_dfPlateThickness, m_PlateMaterial0, sBoltStd, sBoltMaterial, dfProfileWeb);
            else
                objCheck = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, null,
                    m_dfPlateThickness, m_PlateMaterial1, sBoltStd, sBoltMaterial, dfProfileWeb);
            dfAppliedForce = m_dfP_proj[nTorsorsIndex];
            objCheck.PryingCheck = bPryingCheck;
            objCheck.ObjectStrengthOnAxialLoad = false;
            objCheck.ObjectIsPlate = true;
            return objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                ? eJointStatus.eJointStatus_ObjectCheckedOk
                : eJointStatus.eJointStatus_ObjectCheckedNotOk;
        }

        /// <summary>
        /// Presize driver for the beam-to-beam situation. Each pass rebuilds the full report and
        /// runs the bolt, plate and weld presizes per load case and side; each of these writes
        /// grown sizes back to the joint. A pass that changes the plate thickness sets
        /// m_bRedoAllChecking, so the whole pass repeats with the new thickness, and the report
        /// files of the last pass remain. There is no checkInputForces step because PresizeJoint
        /// already returned when no load cases exist.
        /// </summary>
        private eJointStatus presizeJoint4Beam_BeamSituation(RectangularBoltPattern BoltPattern, bool bShowLoadCaseName)
        {
            var nStatus = eJointStatus.eJointStatus_ObjectCheckedOk;
            m_bRedoAllChecking = true;
            while (m_bRedoAllChecking)
            {
                m_bRedoAllChecking = false;
                nStatus = eJointStatus.eJointStatus_ObjectCheckedOk;
                var Report = GenerateReportDescription();
                UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                    new List<string>
                    {
                        AstCrtlDb.Instance.readUPS_PRP(96842) + " 1",
                        AstCrtlDb.Instance.readUPS_PRP(96842) + " 2"
                    });
                UtilsBase.addForcesAtEdges();
                UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP,
                    m_dfV, m_sCaseName);
                UtilsBase.addJointDescription(Report, this, GenericString);
                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat,
                    "NAFrontPlateSplice_NSAModule");
                for (var i = 0; i < m_sCaseName.Length; i++)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                    for (var j = 0; j < 2; j++)
                    {
                        if (j == 1)
                            Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                        else
                            Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                        Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                        checkSecondaryBeamProfile(Report, j, false);

                        // BoltPattern is passed by ref, so a larger diameter chosen here carries
                        // into the plate and axial checks and into the following sides and load
                        // cases.
                        if (presizeBolts4Beam_BeamSituation(Report, ref BoltPattern, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                        if (presizePlate4Beam_BeamSituation(Report, BoltPattern, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                        if (presizeWeld4Beam_BeamSituation(Report, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                        // The axial force is checked, not sized: a failure only marks the status.
                        if (m_dfP_proj[i] > 0.0 && !Utils.Equals(m_dfP_proj[i], 0.0) &&
                            checkAxialLoad(Report, BoltPattern, true, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
                    }
                }

                UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                UtilsBase.addConclusion(Report, nStatus);
                Report.SetSupportMathMl(true);
                Report.SetDisplayFormula(m_DisplayOptions);
                if (m_ConclusionReportFormat == eTextReportFormat.Text)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                if (m_DetailedReportFormat == eDetailedReportFormat.RTFFormat)
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            }

            return nStatus;
        }

        /// <summary>
        /// Bolt presize. Each attempt rebuilds the pattern from m_dfBoltDiameter and runs the same
        /// shear and combined checks as checkBolts4Beam_BeamSituation into a scratch report. On
        /// failure it moves to the next available diameter after the current one and writes it to
        /// BoltsDiameter. It stops on success or when no further diameter exists. If no attempt
        /// passes, the starting diameter and NoLinesGr1 are restored and checked once more, so the
        /// report shows the original layout.
        /// </summary>
        private eJointStatus presizeBolts4Beam_BeamSituation(JointDesignReport Report,
            ref RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
            double[] dfMaterialStrengthMOB = new double[1], dfThicknessConnectedObjects = new double[1];
            // Starting values kept for the fallback.
            var nGaugeType = (int)Utils.getJointParameter(m_joint, "NoLinesGr1", (object)2);
            var dfBoltDiameter = m_dfBoltDiameter;
            var sBoltStd = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            var sBoltSet = (string)Utils.getJointParameter(m_joint, "BoltsSet",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            var sBoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            dfThicknessConnectedObjects[0] = m_dfPlateThickness;
            if (nSide == 0)
                dfMaterialStrengthMOB[0] = m_PlateMaterial0.Fu;
            else
                dfMaterialStrengthMOB[0] = m_PlateMaterial1.Fu;
            var dfAppliedForceOnBolt = m_dfV_proj[nTorsorsIndex];
            var dfAppliedForceOnWeb = m_dfP_proj[nTorsorsIndex];
            var moreBoldDiameters = true;

            // Scratch report: every attempt adds a chapter, and only the last one is copied into
            // Report at the end.
            var objSmallReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            objSmallReport.Name = Prompts.Instance["CurrentReport"];
            objSmallReport.AddLoadCase("");
            while (!(nStatus == eJointStatus.eJointStatus_ObjectCheckedOk) && moreBoldDiameters)
            {
                getBoltPattern(out BoltPattern, false);
                objSmallReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                var objCheck = new BoltStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, dfMaterialStrengthMOB, dfThicknessConnectedObjects, false,
                    0.0);
                objCheck.UsedForChecking = false;
                objCheck.BoltVerticalTopOffset[0] = 0.0;
                objCheck.ThreadCondition = m_BoltThreadCondition;
                objCheck.BoltStandard = sBoltStd;
                objCheck.BoltMaterial = sBoltMaterial;
                objCheck.NumberOfIdenticalConnObjs = 1;
                if (dfAppliedForceOnWeb < 0.0 || Utils.Equals(dfAppliedForceOnWeb, 0.0))
                    objCheck.OnlyShearForceExists = true;
                objCheck.SecBeamWidth = m_ProfilesData[nSide].W;
                nStatus = objCheck.Check(dfAppliedForceOnBolt, 0.0, 0.0, 0.0) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                if (dfAppliedForceOnWeb > 0.0 && !Utils.Equals(dfAppliedForceOnWeb, 0.0))
                {
                    if (nStatus == eJointStatus.eJointStatus_ObjectCheckedOk)
                        nStatus = objCheck.BoltStrengthVerificationAtCombinedForces(dfAppliedForceOnWeb,
                            dfAppliedForceOnBolt) == CheckState.eCheckOk
                            ? eJointStatus.eJointStatus_ObjectCheckedOk
                            : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                    else
                        objCheck.BoltStrengthVerificationAtCombinedForces(dfAppliedForceOnWeb, dfAppliedForceOnBolt);
                }

                // When getNextAvailableBoltDiameter reports no more sizes, the loop ends after
                // this step without checking the diameter it returned. The fallback below then
                // restores the starting value.
                if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
                {
                    var dfInitBoltDiameter = m_dfBoltDiameter;
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStd, sBoltSet,
                        sBoltMaterial, dfInitBoltDiameter, out moreBoldDiameters);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
            {
                //use old bolt pattern
                m_joint.SetJointParam(dfBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltDiameter;
                m_joint.SetJointParam(nGaugeType, "NoLinesGr1");
                BoltPattern.BoltDiameter = m_dfBoltDiameter;
                getBoltPattern(out BoltPattern, false);
                objSmallReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                var objCheck = new BoltStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, dfMaterialStrengthMOB, dfThicknessConnectedObjects, false,
                    0.0);
                objCheck.UsedForChecking = false;
                objCheck.BoltVerticalTopOffset[0] = 0.0;
                objCheck.ThreadCondition = m_BoltThreadCondition;
                objCheck.BoltStandard = sBoltStd;
                objCheck.BoltMaterial = sBoltMaterial;
                objCheck.NumberOfIdenticalConnObjs = 1;
                if (dfAppliedForceOnWeb < 0.0 || Utils.Equals(dfAppliedForceOnWeb, 0.0))
                    objCheck.OnlyShearForceExists = true;
                objCheck.SecBeamWidth = m_ProfilesData[nSide].W;
                nStatus = objCheck.Check(dfAppliedForceOnBolt, 0.0, 0.0, 0.0) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                if (dfAppliedForceOnWeb > 0.0 && !Utils.Equals(dfAppliedForceOnWeb, 0.0))
                {
                    if (nStatus == eJointStatus.eJointStatus_ObjectCheckedOk)
                        nStatus = objCheck.BoltStrengthVerificationAtCombinedForces(dfAppliedForceOnWeb,
                            dfAppliedForceOnBolt) == CheckState.eCheckOk
                            ? eJointStatus.eJointStatus_ObjectCheckedOk
                            : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                    else
                        objCheck.BoltStrengthVerificationAtCombinedForces(dfAppliedForceOnWeb, dfAppliedForceOnBolt);
                }
            }
            else
            {
                // Passed: the diameter that passed is kept and stored.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Copies the needed capacity values and places the scratch report's last chapter into
            // a new chapter slot of Report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(objSmallReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = objSmallReport.Chapter[objSmallReport.Chapter.Length - 1];
            return nStatus;
        }

        /// <summary>
        /// Plate presize. It makes up to 10 attempts and grows m_dfPlateThickness by one step after
        /// each failure (1 under IS, otherwise 1.5875). Starting at 10 under IS and passing at 12
        /// writes 12 and requests a new pass. After ten failures the starting thickness is
        /// restored, written back and checked once more for the report.
        /// </summary>
        private eJointStatus presizePlate4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            var dfInitPlateThickness = m_dfPlateThickness;
            double dfBeamFaceThickness;
            var dfAppliedForce = m_dfV_proj[nTorsorsIndex];
            if (nSide == 0)
                dfBeamFaceThickness = getMainBeamFaceThickness(0, 1);
            else
                dfBeamFaceThickness = getMainBeamFaceThickness(1, 0);

            var dfSecBeamHeight = m_ProfilesData[nSide].H;
            var objSmallReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            objSmallReport.Name = Prompts.Instance["CurrentReport"];
            objSmallReport.AddLoadCase("");
            for (var nCounter = 0;
                 nStatus != eJointStatus.eJointStatus_ObjectCheckedOk && nCounter < 10;
                 nCounter++)
            {
                objSmallReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck objCheck;
                if (nSide == 0)
                    objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, BoltPattern,
                        m_DesignSystem, m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight,
                        m_dfPlateWidth, m_PlateMaterial0, dfSecBeamHeight, 0.0);
                else
                    objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, BoltPattern,
                        m_DesignSystem, m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                        m_PlateMaterial1, dfSecBeamHeight, 0.0);
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
                    if (m_DesignSystem == DesignSystem.IS)
                        m_dfPlateThickness++;
                    else
                        m_dfPlateThickness += 1.5875;
            }

            if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
            {
                m_joint.SetJointParam(dfInitPlateThickness, "PlateThickness");
                m_dfPlateThickness = dfInitPlateThickness;
                objSmallReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck objCheck;
                if (nSide == 0)
                    objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, BoltPattern,
                        m_DesignSystem, m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                        m_PlateMaterial0, dfSecBeamHeight, 0.0);
                else
                    objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, BoltPattern,
                        m_DesignSystem, m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                        m_PlateMaterial1, dfSecBeamHeight, 0.0);
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                m_joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
                // Only a real change forces a new pass; passing on the first attempt leaves the
                // flag alone.
                if (!Utils.Equals(m_dfPlateThickness, dfInitPlateThickness))
                    m_bRedoAllChecking = true;
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(objSmallReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = objSmallReport.Chapter[objSmallReport.Chapter.Length - 1];
            return nStatus;
        }

        /// <summary>
        /// Weld presize for the beam-to-beam situation, on the resultant of the unprojected forces.
        /// Both sizes first rise to at least a minimum derived from the web shear. Up to 10
        /// attempts follow, and each failure grows one weld by a step. Passing writes both sizes to
        /// the joint; ten failures write back the starting sizes and rerun the check with them.
        /// </summary>
        private eJointStatus presizeWeld4Beam_BeamSituation(JointDesignReport Report, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            var dfAppliedForce = 0.0;
            var dfWeldThicknessAtWeb =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtWeb",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var dfWeldThicknessAtFlange =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtFlange",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var dfInitWebWeldThickness = dfWeldThicknessAtWeb;
            var dfInitFlangeWeldThickness = dfWeldThicknessAtFlange;
            getWeldLengths4Presize(out var dfWeldLengthOnFlange, out var dfWeldLengthOnWeb, nSide);
            dfAppliedForce = Math.Pow(m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex] +
                                      m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex], 0.5);
            var dfForceOnWeb = m_dfV[nTorsorsIndex];
            var nElementsNumber = 1;
            double[] dfPlateThickness = new double[2], dfFy = new double[2];
            dfPlateThickness[0] = m_dfPlateThickness;
            dfPlateThickness[1] = m_ProfilesData[nSide].tw;
            if (nSide == 0)
            {
                dfFy[0] = m_PlateMaterial0.Fu;
                dfFy[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfFy[0] = m_PlateMaterial1.Fu;
                dfFy[1] = m_ProfilesData[1].Material.Fu;
            }

            var dfMinWeldThickness = 0.0;
            int nFormulaFactor;
            var objSmallReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            objSmallReport.Name = Prompts.Instance["CurrentReport"];
            objSmallReport.AddLoadCase("");
            // Minimum weld size from the unprojected shear over the web weld length: V / (0.75 ·
            // 0.6 · FEXX · cos 45° · L) for LRFD and V / (0.6 · FEXX · cos 45° · L / 2) for ASD.
            // For the same shear the ASD minimum is therefore 1.5 times the LRFD one.
            if (m_NAStandard == NAStandard.LRFD)
            {
                var dfEarthquakeFactor = 0.75;
                dfMinWeldThickness = dfForceOnWeb / (dfEarthquakeFactor * nElementsNumber * 0.6 * m_dfFEXX *
                                                     Math.Cos(45.0 * Math.PI / 180.0) * dfWeldLengthOnWeb);
            }
            else
            {
                var nAllowableStressFactor = 2.0;
                dfMinWeldThickness = dfForceOnWeb / (nElementsNumber * 0.6 * m_dfFEXX *
                                                     Math.Cos(45.0 * Math.PI / 180.0) * dfWeldLengthOnWeb /
                                                     nAllowableStressFactor);
            }

            // A stored size below the minimum is raised to it; a larger one is kept.
            if (dfWeldThicknessAtWeb < dfMinWeldThickness)
                dfWeldThicknessAtWeb = dfMinWeldThickness;
            if (dfWeldThicknessAtFlange < dfMinWeldThickness)
                dfWeldThicknessAtFlange = dfMinWeldThickness;

            nFormulaFactor = 0;
            while (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk && nFormulaFactor < 10)
            {
                objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                //Check
                var objCheck = new WeldStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, m_DesignSystem,
                    dfWeldLengthOnWeb, dfWeldThicknessAtWeb, m_dfFEXX, nElementsNumber, dfPlateThickness,
                    dfFy, true)
                {
                    WeldLengthAdditional = dfWeldLengthOnFlange,
                    WeldThicknessAdditional = dfWeldThicknessAtFlange,
                    doCheckMaxWeldSize = false,
                    StrengthCheck1Obj = true
                };
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                // Odd attempt numbers grow the flange weld when a flange weld length exists, all
                // others the web weld. With IS steps and both welds at 6, a failing attempt 0
                // gives web 7, a failing attempt 1 gives flange 7 and a failing attempt 2 gives
                // web 8. Without a flange weld length every step goes to the web.
                if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
                {
                    if (nFormulaFactor % 2 == 1 && dfWeldLengthOnFlange > 0.0 &&
                        !Utils.Equals(dfWeldLengthOnFlange, 0.0))
                    {
                        //we are on the flange
                        if (m_DesignSystem == DesignSystem.IS)
                            dfWeldThicknessAtFlange++;
                        else
                            dfWeldThicknessAtFlange += 1.5875;
                    }
                    else
                    {
                        //we are on the web
                        if (m_DesignSystem == DesignSystem.IS)
                            dfWeldThicknessAtWeb++;
                        else
                            dfWeldThicknessAtWeb += 1.5875;
                    }
                }

                nFormulaFactor++;
            }

            if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
            {
                //use initial weld thickness
                m_joint.SetJointParam(dfInitWebWeldThickness, "WeldThickAtWeb");
                m_joint.SetJointParam(dfInitFlangeWeldThickness, "WeldThickAtFlange");
                dfWeldThicknessAtWeb = dfInitWebWeldThickness;
                dfWeldThicknessAtFlange = dfInitFlangeWeldThickness;
                objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                var objCheck = new WeldStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, m_DesignSystem,
                    dfWeldLengthOnWeb, dfInitWebWeldThickness, m_dfFEXX,
                    nElementsNumber, dfPlateThickness, dfFy, true)
                {
                    WeldLengthAdditional = dfWeldLengthOnFlange,
                    WeldThicknessAdditional = dfInitFlangeWeldThickness,
                    doCheckMaxWeldSize = false,
                    StrengthCheck1Obj = true
                };
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                // Passed: both sizes, including any raised to the minimum, are written back.
                m_joint.SetJointParam(dfWeldThicknessAtWeb, "WeldThickAtWeb");
                m_joint.SetJointParam(dfWeldThicknessAtFlange, "WeldThickAtFlange");
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(objSmallReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = objSmallReport.Chapter[objSmallReport.Chapter.Length - 1];
            // The table records the final sizes, or the restored ones after a failure.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                    Thickness = dfWeldThicknessAtFlange
                });
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                    Thickness = dfWeldThicknessAtWeb
                });
            }

            return nStatus;
        }

        /// <summary>
        /// Check pass for the column-flange situation. Unlike the beam-to-beam pass, it has no
        /// profile or axial check, uses the moment end plate bolt check and checks the web and
        /// flange welds separately. It also computes both plate bending lengths per load case
        /// before the sides.
        /// </summary>
        private eJointStatus checkJoint4ColumnFlange_BeamSituation()
        {
            var nStatus = eJointStatus.eJointStatus_ObjectCheckedOk;
            var Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                new List<string>
                {
                    AstCrtlDb.Instance.readUPS_PRP(96842) + " 1",
                    AstCrtlDb.Instance.readUPS_PRP(96842) + " 2"
                });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP,
                m_dfV, m_sCaseName);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.eJointStatus_None;

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat,
                "NAFrontPlateSplice_NSAModule");
            getBoltPattern(out var BoltPattern, false);
            for (var i = 0; i < m_sCaseName.Length; i++)
            {
                // Bending lengths depend on the sign of the load case's moment, so they are
                // refreshed per case before both sides read them.
                m_dfPlateBendingLength0 = getPlateBendingLength(BoltPattern, 0, i);
                m_dfPlateBendingLength1 = getPlateBendingLength(BoltPattern, 1, i);
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                for (var j = 0; j < 2; j++)
                {
                    if (j == 1)
                        Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                    else
                        Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                    if (checkBolts4ColumnFlange_BeamSituation(Report, BoltPattern, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                    if (checkPlate4ColumnFlange_BeamSituation(Report, BoltPattern, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                    // The web weld and the flange weld are each checked against the full flange
                    // force.
                    if (checkWeld4ColumnFlange_BeamSituation(Report, true, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                    if (checkWeld4ColumnFlange_BeamSituation(Report, false, j, i) ==
                        eJointStatus.eJointStatus_ObjectCheckedNotOk)
                        nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
                }
            }

            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nStatus);
            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);
            if (m_ConclusionReportFormat == eTextReportFormat.Text)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            if (m_DetailedReportFormat == eDetailedReportFormat.RTFFormat)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            return nStatus;
        }

        /// <summary>
        /// Moment end plate bolt check with two connected thicknesses, both equal to the plate
        /// thickness. computeBoltData4ColumnFlange_BeamSituation supplies the distance between the
        /// two row-group centres and the bolt count of each group, and m_dfBoltFlangeDist comes
        /// from computeJointSituation. The moment, projected axial force and projected shear all go
        /// into the check.
        /// </summary>
        private eJointStatus checkBolts4ColumnFlange_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            double[] dfThicknessConnectedObjects = new double[2];
            dfThicknessConnectedObjects[0] = m_dfPlateThickness;
            dfThicknessConnectedObjects[1] = m_dfPlateThickness;
            double dfDistBtwWeightCenters;
            int nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts;
            computeBoltData4ColumnFlange_BeamSituation(BoltPattern, out dfDistBtwWeightCenters,
                out nNumberOfMomentCapableBolts,
                out nNumberOfShearCapableBolts);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            var objCheck = new BoltStrengthCheck_MomentEndPlate(NAJoints.FrontPlateSplice,
                new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern,
                dfThicknessConnectedObjects, dfDistBtwWeightCenters,
                nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, m_dfBoltFlangeDist, false)
            {
                BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                    ASDefaultsProvider.Instance.GetDefaultString(401, "Norm")),
                BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                    ASDefaultsProvider.Instance.GetDefaultString(401, "Material")),
                SecBeamWidth = m_ProfilesData[nSide].W
            };
            return objCheck.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) ==
                   CheckState.eCheckOk
                ? eJointStatus.eJointStatus_ObjectCheckedOk
                : eJointStatus.eJointStatus_ObjectCheckedNotOk;
        }

        /// <summary>
        /// Plate check in the column-flange situation on the flange force from
        /// computePlateForcesColumnFlange_BeamSituation, with the side's bending length. The face
        /// thickness is taken with the other beam as main: side 0 uses beam 1 against beam 0, side
        /// 1 uses beam 0 against beam 1.
        /// </summary>
        private eJointStatus checkPlate4ColumnFlange_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            var dfBeamFaceThickness = getMainBeamFaceThickness(nSide == 0 ? 1 : 0,
                nSide);
            var dfSecBeamHeight = m_ProfilesData[nSide].H;
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            EndPlateStrengthCheck objCheck;
            var dfAppliedForce = computePlateForcesColumnFlange_BeamSituation(nSide, nTorsorsIndex);
            if (nSide == 0)
            {
                objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                    m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                    m_PlateMaterial0, dfSecBeamHeight, 0.0)
                {
                    ColumnSituation = true,
                    PlateBendingLength = m_dfPlateBendingLength0
                };
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                    m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                    m_PlateMaterial1, dfSecBeamHeight, 0.0)
                {
                    ColumnSituation = true,
                    PlateBendingLength = m_dfPlateBendingLength1
                };
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }

            return nStatus;
        }

        /// <summary>
        /// Checks either the web weld, joined to the profile web, or the flange weld, joined to the
        /// flange, against the flange force. It is called once for each, so for load case 0 each
        /// side adds four weld table entries.
        /// </summary>
        private eJointStatus checkWeld4ColumnFlange_BeamSituation(JointDesignReport Report, bool bCheckWeldOnWeb,
            int nSide, int nTorsorsIndex)
        {
            var dfWeldThicknessAtWeb =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtWeb",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var dfWeldThicknessAtFlange =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtFlange",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var nElementsNumber = 1;
            double[] dfPlateThickness = new double[2], dfFy = new double[2];
            dfPlateThickness[0] = m_dfPlateThickness;
            if (bCheckWeldOnWeb)
                dfPlateThickness[1] = m_ProfilesData[nSide].tw;
            else
                dfPlateThickness[1] = m_ProfilesData[nSide].tf;

            if (nSide == 0)
            {
                dfFy[0] = m_PlateMaterial0.Fu;
                dfFy[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfFy[0] = m_PlateMaterial1.Fu;
                dfFy[1] = m_ProfilesData[1].Material.Fu;
            }

            if (bCheckWeldOnWeb)
                Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
            else
                Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
            getWeldLengths4Presize(out var dfWeldLengthOnFlange, out var dfWeldLengthOnWeb,
                nSide);
            WeldStrengthCheck objCheck;
            if (bCheckWeldOnWeb)
                objCheck = new WeldStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                    dfWeldLengthOnWeb, dfWeldThicknessAtWeb, m_dfFEXX, nElementsNumber, dfPlateThickness, dfFy,
                    true);
            else
                objCheck = new WeldStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                    dfWeldLengthOnFlange, dfWeldThicknessAtFlange, m_dfFEXX, nElementsNumber, dfPlateThickness,
                    dfFy, true);

            // The same flange force loads both the web and the flange weld.
            var dfAppliedForce = computePlateForcesColumnFlange_BeamSituation(nSide, nTorsorsIndex);
            objCheck.doCheckMaxWeldSize = false;
            objCheck.StrengthCheck1Obj = true;
            objCheck.ColumnFlangeSituation = true;
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                    Thickness = dfWeldThicknessAtFlange
                });
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_Web"],
                    Thickness = dfWeldThicknessAtWeb
                });
            }

            return objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                ? eJointStatus.eJointStatus_ObjectCheckedOk
                : eJointStatus.eJointStatus_ObjectCheckedNotOk;
        }

        /// <summary>
        /// Presize driver for the column-flange situation. It has the same pass structure as the
        /// beam-to-beam driver and repeats while a plate thickness change sets m_bRedoAllChecking.
        /// The pattern is rebuilt from the joint parameters at the start of each pass, so the
        /// argument only serves as the target.
        /// </summary>
        private eJointStatus presizeJoint4ColumnFlange_BeamSituation(RectangularBoltPattern BoltPattern,
            bool bShowLoadCaseName)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            m_bRedoAllChecking = false;
            do
            {
                m_bRedoAllChecking = false;
                nStatus = eJointStatus.eJointStatus_ObjectCheckedOk;
                var Report = GenerateReportDescription();
                UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString,
                    new List<string>
                    {
                        AstCrtlDb.Instance.readUPS_PRP(96842) + " 1",
                        AstCrtlDb.Instance.readUPS_PRP(96842) + " 2"
                    });
                UtilsBase.addForcesAtEdges();
                UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP,
                    m_dfV, m_sCaseName);
                UtilsBase.addJointDescription(Report, this, GenericString);
                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat,
                    "NAFrontPlateSplice_NSAModule");
                getBoltPattern(out BoltPattern, false);
                for (var i = 0; i < m_sCaseName.Length; i++)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                    for (var j = 0; j < 2; j++)
                    {
                        if (j == 1)
                            Report.AddChapter(Prompts.Instance["LEFT_SideCheck_Title"]);
                        else
                            Report.AddChapter(Prompts.Instance["RIGHT_SideCheck_Title"]);

                        if (presizeBolts4ColumnFlange_BeamSituation(Report, ref BoltPattern, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                        // Bending lengths are recomputed after each side's bolt presize because it
                        // may have rebuilt the pattern.
                        m_dfPlateBendingLength0 = getPlateBendingLength(BoltPattern, 0, i);
                        m_dfPlateBendingLength1 = getPlateBendingLength(BoltPattern, 1, i);
                        if (presizePlate4ColumnFlange_BeamSituation(Report, BoltPattern, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
                        if (presizeWeld4ColumnFlange_BeamSituation(Report, true, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;

                        if (presizeWeld4ColumnFlange_BeamSituation(Report, false, j, i) ==
                            eJointStatus.eJointStatus_ObjectCheckedNotOk)
                            nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
                    }
                }

                UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                UtilsBase.addConclusion(Report, nStatus);
                Report.SetSupportMathMl(true);
                Report.SetDisplayFormula(m_DisplayOptions);
                if (m_ConclusionReportFormat == eTextReportFormat.Text)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                if (m_DetailedReportFormat == eDetailedReportFormat.RTFFormat)
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            } while (m_bRedoAllChecking);

            return nStatus;
        }

        /// <summary>
        /// Bolt presize for the column-flange situation. It uses the same loop, fallback and report
        /// copying as presizeBolts4Beam_BeamSituation, but with the moment end plate check on the
        /// moment, projected axial force and projected shear.
        /// </summary>
        private eJointStatus presizeBolts4ColumnFlange_BeamSituation(JointDesignReport Report,
            ref RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_ObjectCheckedNotOk;
            var nGaugeType = (int)Utils.getJointParameter(m_joint, "NoLinesGr1", (object)2);
            var dfBoltDiameter = m_dfBoltDiameter;
            var sBoltStd = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            var sBoltSet = (string)Utils.getJointParameter(m_joint, "BoltsSet",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            var sBoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            var moreBoldDiameters = true;
            double[] dfThicknessConnectedObjects = new double[2];
            dfThicknessConnectedObjects[0] = m_dfPlateThickness;
            dfThicknessConnectedObjects[1] = m_dfPlateThickness;
            var dfSecBeamWidth = m_ProfilesData[nSide].W;
            double dfDistBtwWeightCenters;
            int nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts;
            // The group distance and bolt counts are computed once from the incoming pattern and
            // reused for every diameter tried.
            computeBoltData4ColumnFlange_BeamSituation(BoltPattern, out dfDistBtwWeightCenters,
                out nNumberOfMomentCapableBolts,
                out nNumberOfShearCapableBolts);
            var objSmallReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            objSmallReport.Name = Prompts.Instance["CurrentReport"];
            objSmallReport.AddLoadCase("");
            while (!(nStatus == eJointStatus.eJointStatus_ObjectCheckedOk) && moreBoldDiameters)
            {
                getBoltPattern(out BoltPattern, false);
                objSmallReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                //Check
                var objCheck = new BoltStrengthCheck_MomentEndPlate(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, dfThicknessConnectedObjects, dfDistBtwWeightCenters,
                    nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, m_dfBoltFlangeDist, false);
                objCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                    ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
                objCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                    ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
                objCheck.SecBeamWidth = dfSecBeamWidth;
                nStatus = objCheck.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) ==
                          CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
                {
                    var dfInitBoltDiameter = m_dfBoltDiameter;
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStd, sBoltSet,
                        sBoltMaterial, dfInitBoltDiameter, out moreBoldDiameters);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // Fallback as in the beam-to-beam version: the original diameter and NoLinesGr1 are
            // restored and checked once more for the report.
            if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
            {
                //use old bolt pattern
                m_joint.SetJointParam(dfBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltDiameter;
                m_joint.SetJointParam(nGaugeType, "NoLinesGr1");
                BoltPattern.BoltDiameter = m_dfBoltDiameter;
                getBoltPattern(out BoltPattern, false);
                objSmallReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                //Check
                var objCheck = new BoltStrengthCheck_MomentEndPlate(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, m_DesignSystem,
                    BoltPattern, dfThicknessConnectedObjects, dfDistBtwWeightCenters,
                    nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, m_dfBoltFlangeDist, false);
                objCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                    ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
                objCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                    ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
                objCheck.SecBeamWidth = dfSecBeamWidth;
                nStatus = objCheck.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) ==
                          CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(objSmallReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = objSmallReport.Chapter[objSmallReport.Chapter.Length - 1];
            return nStatus;
        }


        /// <summary>
        /// Plate presize for the column-flange situation. It uses the same 10-step growth and
        /// fallback as presizePlate4Beam_BeamSituation, on the flange force and with the side's
        /// bending length. Side 0 takes beam 1's face against beam 0, and side 1 the reverse.
        /// </summary>
        private eJointStatus presizePlate4ColumnFlange_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            var dfInitPlateThickness = m_dfPlateThickness;
            double dfBeamFaceThickness;
            Material material;
            // The flange force does not depend on the plate thickness, so it is computed once
            // before the loop.
            var dfAppliedForce = computePlateForcesColumnFlange_BeamSituation(nSide, nTorsorsIndex);
            if (nSide == 0)
            {
                material = m_PlateMaterial0;
                dfBeamFaceThickness = getMainBeamFaceThickness(1, 0);
            }
            else
            {
                material = m_PlateMaterial1;
                dfBeamFaceThickness = getMainBeamFaceThickness(0, 1);
            }

            var dfSecBeamHeight = m_ProfilesData[nSide].H;
            var objSmallReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            objSmallReport.Name = Prompts.Instance["CurrentReport"];
            objSmallReport.AddLoadCase("");
            for (var nCounter = 0;
                 nStatus != eJointStatus.eJointStatus_ObjectCheckedOk && nCounter < 10;
                 nCounter++)
            {
                objSmallReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck objCheck;
                objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, BoltPattern,
                    m_DesignSystem, m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight,
                    m_dfPlateWidth, material, dfSecBeamHeight, 0.0)
                {
                    ColumnSituation = true
                };
                if (nSide == 0)
                    objCheck.PlateBendingLength = m_dfPlateBendingLength0;
                else
                    objCheck.PlateBendingLength = m_dfPlateBendingLength1;
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
                    if (m_DesignSystem == DesignSystem.IS)
                        m_dfPlateThickness++;
                    else
                        m_dfPlateThickness += 1.5875;
            }

            if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
            {
                m_joint.SetJointParam(dfInitPlateThickness, "PlateThickness");
                m_dfPlateThickness = dfInitPlateThickness;
                objSmallReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                objSmallReport.ConnectionCapacity.resetValues();
                EndPlateStrengthCheck objCheck;
                objCheck = new EndPlateStrengthCheck(NAJoints.FrontPlateSplice,
                    new UnitsManager(m_joint.Units), objSmallReport, m_NAStandard, BoltPattern,
                    m_DesignSystem, m_dfPlateThickness, dfBeamFaceThickness, m_dfPlateHeight, m_dfPlateWidth,
                    material, dfSecBeamHeight, 0.0)
                {
                    ColumnSituation = true
                };
                if (nSide == 0)
                    objCheck.PlateBendingLength = m_dfPlateBendingLength0;
                else
                    objCheck.PlateBendingLength = m_dfPlateBendingLength1;
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                m_joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
                if (!Utils.Equals(m_dfPlateThickness, dfInitPlateThickness))
                    m_bRedoAllChecking = true;
            }

            Report.ConnectionCapacity.setNecessaryValuesFrom(objSmallReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = objSmallReport.Chapter[objSmallReport.Chapter.Length - 1];
            return nStatus;
        }

        /// <summary>
        /// Weld presize for one weld in the column-flange situation, on the flange force. On
        /// failure only the weld being checked grows, and only its parameter is written back or
        /// restored.
        /// </summary>
        private eJointStatus presizeWeld4ColumnFlange_BeamSituation(JointDesignReport Report, bool bCheckWeldOnWeb,
            int nSide, int nTorsorsIndex)
        {
            var nStatus = eJointStatus.eJointStatus_None;
            var dfWeldThicknessAtWeb =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtWeb",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var dfWeldThicknessAtFlange =
                (double)Utils.getJointParameter(m_joint, "WeldThickAtFlange",
                    ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            var dfInitWebWeldThickness = dfWeldThicknessAtWeb;
            var dfInitFlangeWeldThickness = dfWeldThicknessAtFlange;
            // The flange force is independent of the weld sizes and is computed once.
            var dfAppliedForce = computePlateForcesColumnFlange_BeamSituation(nSide, nTorsorsIndex);
            getWeldLengths4Presize(out var dfWeldLengthOnFlange, out var dfWeldLengthOnWeb, nSide);
            var nElementsNumber = 1;
            double[] dfPlateThickness = new double[2], dfFy = new double[2];
            dfPlateThickness[0] = m_dfPlateThickness;
            if (bCheckWeldOnWeb)
                dfPlateThickness[1] = m_ProfilesData[nSide].tw;
            else
                dfPlateThickness[1] = m_ProfilesData[nSide].tf;

            if (nSide == 0)
            {
                dfFy[0] = m_PlateMaterial0.Fu;
                dfFy[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfFy[0] = m_PlateMaterial1.Fu;
                dfFy[1] = m_ProfilesData[1].Material.Fu;
            }

            var dfMinWeldThickness = 0.0;
            int nFormulaFactor;
            var objSmallReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            objSmallReport.Name = Prompts.Instance["CurrentReport"];
            objSmallReport.AddLoadCase("");
            if (m_NAStandard == NAStandard.LRFD)
            {
                var dfEarthquakeFactor = 0.75;
                // The minimum comes from the projected shear, not the unprojected one used in
                // presizeWeld4Beam_BeamSituation, with the same LRFD and ASD factors.
                dfMinWeldThickness = m_dfV_proj[nTorsorsIndex] / (dfEarthquakeFactor * nElementsNumber * 0.6 *
                                                                  m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) *
                                                                  dfWeldLengthOnWeb);
            }
            else
            {
                var nAllowableStressFactor = 2.0;
                dfMinWeldThickness = m_dfV_proj[nTorsorsIndex] / (nElementsNumber * 0.6 * m_dfFEXX *
                                                                  Math.Cos(45.0 * Math.PI / 180.0) *
                                                                  dfWeldLengthOnWeb / nAllowableStressFactor);
            }

            if (dfWeldThicknessAtWeb < dfMinWeldThickness)
                dfWeldThicknessAtWeb = dfMinWeldThickness;
            if (dfWeldThicknessAtFlange < dfMinWeldThickness)
                dfWeldThicknessAtFlange = dfMinWeldThickness;

            nFormulaFactor = 0;
            while (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk && nFormulaFactor < 10)
            {
                objSmallReport.ConnectionCapacity.resetValues();
                //Check
                WeldStrengthCheck objCheck;
                if (bCheckWeldOnWeb)
                {
                    objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
                    objCheck = new WeldStrengthCheck(
                        NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units),
                        objSmallReport,
                        m_NAStandard,
                        m_DesignSystem,
                        dfWeldLengthOnWeb,
                        dfWeldThicknessAtWeb,
                        m_dfFEXX,
                        nElementsNumber,
                        dfPlateThickness,
                        dfFy,
                        true
                    );
                }
                else
                {
                    objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
                    objCheck = new WeldStrengthCheck(
                        NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units),
                        objSmallReport,
                        m_NAStandard,
                        m_DesignSystem,
                        dfWeldLengthOnFlange,
                        dfWeldThicknessAtFlange,
                        m_dfFEXX,
                        nElementsNumber,
                        dfPlateThickness,
                        dfFy,
                        true
                    );
                }

                objCheck.doCheckMaxWeldSize = false;
                objCheck.StrengthCheck1Obj = true;
                objCheck.ColumnFlangeSituation = true;
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
                if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
                {
                    if (!bCheckWeldOnWeb)
                    {
                        //we are on the flange
                        if (m_DesignSystem == DesignSystem.IS)
                            dfWeldThicknessAtFlange++;
                        else
                            dfWeldThicknessAtFlange += 1.5875;
                    }
                    else
                    {
                        //we are on the web
                        if (m_DesignSystem == DesignSystem.IS)
                            dfWeldThicknessAtWeb++;
                        else
                            dfWeldThicknessAtWeb += 1.5875;
                    }
                }

                nFormulaFactor++;
            }

            if (nStatus != eJointStatus.eJointStatus_ObjectCheckedOk)
            {
                //use initial weld thickness
                if (bCheckWeldOnWeb)
                    m_joint.SetJointParam(dfInitWebWeldThickness, "WeldThickAtWeb");
                else
                    m_joint.SetJointParam(dfInitFlangeWeldThickness, "WeldThickAtFlange");
                // Both locals return to the starting sizes, so after a failure the weld table
                // below records the starting sizes.
                dfWeldThicknessAtWeb = dfInitWebWeldThickness;
                dfWeldThicknessAtFlange = dfInitFlangeWeldThickness;
                objSmallReport.ConnectionCapacity.resetValues();
                //Check
                objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                WeldStrengthCheck objCheck;
                if (bCheckWeldOnWeb)
                {
                    objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
                    objCheck = new WeldStrengthCheck(
                        NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units),
                        objSmallReport,
                        m_NAStandard,
                        m_DesignSystem,
                        dfWeldLengthOnWeb,
                        dfInitWebWeldThickness,
                        m_dfFEXX,
                        nElementsNumber,
                        dfPlateThickness,
                        dfFy,
                        true
                    );
                }
                else
                {
                    objSmallReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
                    objCheck = new WeldStrengthCheck(
                        NAJoints.FrontPlateSplice,
                        new UnitsManager(m_joint.Units),
                        objSmallReport,
                        m_NAStandard,
                        m_DesignSystem,
                        dfWeldLengthOnFlange,
                        dfInitFlangeWeldThickness,
                        m_dfFEXX,
                        nElementsNumber,
                        dfPlateThickness,
                        dfFy,
                        true
                    );
                }

                objCheck.doCheckMaxWeldSize = false;
                objCheck.StrengthCheck1Obj = true;
                objCheck.ColumnFlangeSituation = true;
                nStatus = objCheck.Check(dfAppliedForce) == CheckState.eCheckOk
                    ? eJointStatus.eJointStatus_ObjectCheckedOk
                    : eJointStatus.eJointStatus_ObjectCheckedNotOk;
            }
            else
            {
                // Passed: only the checked weld's size is written back.
                if (bCheckWeldOnWeb)
                    m_joint.SetJointParam(dfWeldThicknessAtWeb, "WeldThickAtWeb");
                else
                    m_joint.SetJointParam(dfWeldThicknessAtFlange, "WeldThickAtFlange");
            }

            // Copies the capacity values and the last scratch chapter under a chapter title that
            // matches the weld checked.
            Report.ConnectionCapacity.setNecessaryValuesFrom(objSmallReport.ConnectionCapacity);
            if (bCheckWeldOnWeb)
                Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
            else
                Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
            Report.Chapter[Report.Chapter.Length - 1] = objSmallReport.Chapter[objSmallReport.Chapter.Length - 1];
            // Sizes are listed for load case 0 only. Each call adds both sizes, so each side adds
            // four entries.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                    Thickness = dfWeldThicknessAtFlange
                });
                m_WeldsThickness.Add(new WeldInfo
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                    Thickness = dfWeldThicknessAtWeb
                });
            }

            return nStatus;
        }

        private double computePlateForcesColumnFlange_BeamSituation(int nSide, int nTorsorsIndex)
        {
            var dfProfileHeight = m_ProfilesData[nSide].H;
            var dfFlangeThickness = m_ProfilesData[nSide].tf;
            var dfBeamHeight = computeBeamHeightAccordingToPlateDir(nSide);
            var dfDifference = dfFlangeThickness * (dfBeamHeight / dfProfileHeight);
            var dfHmenosT = 0.0;
            if (m_ProfilesData[nSide].SectionShape != "T" && m_ProfilesData[nSide].SectionShape != "W")
                dfHmenosT = dfBeamHeight - 2 * (dfDifference / 2);
            else
                dfHmenosT = dfBeamHeight - dfDifference / 2;
            return m_dfM[nTorsorsIndex] * 1000 / dfHmenosT + m_dfP_proj[nTorsorsIndex] / 2;
        }

        /// <summary>
        /// Decides the situation. The flag is set when the sum of the inner row gaps, alone or with
        /// the smallest start offset, exceeds the beam height along the plate direction, or when
        /// the offset is negative. m_dfBoltFlangeDist then becomes the smaller of the offset and
        /// half the leftover height, both in absolute value. Example: height 400, gap sum 420 and
        /// offset 50 give min(50, |-20 / 2|) = 10.
        /// </summary>
        private void computeJointSituation()
        {
            m_bColumnFlange_BeamSituation = false;
            getBoltPattern(out var BoltPattern, false);
            var dfBoltDefaultDiameter = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            var dfProfileHeight = m_ProfilesData[0].H;
            // Default start distance is three default bolt diameters, rounded up to a
            // unit-dependent step. The default spacing leaves that start distance at both ends of
            // profile 0's height.
            var dfDefaultStartDist = Utils.roundValueUp(3 * dfBoltDefaultDiameter,
                Utils.getUnitDependentValue(m_joint, 5, 6.35));
            var dfDefaultIntermDist =
                dfProfileHeight - 2 * dfDefaultStartDist;
            var nDistToPrevBolt =
                (int)Utils.getJointParameter(m_joint, "DistToPrevBolt", (object)1);
            var nCenterGr1 = (int)Utils.getJointParameter(m_joint, "CenterGr1", (object)0);
            var nNoLinesGr1 =
                (int)Utils.getJointParameter(m_joint, "NoLinesGr1", (object)2);
            var nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "NoLinesGr2", (object)0);
            var nNoLinesGr3 = (int)Utils.getJointParameter(m_joint, "NoLinesGr3", (object)0);
            var dfVertStartDistGr1 = (double)Utils.getJointParameter(m_joint,
                "VertStartDistGr1", dfDefaultStartDist);
            var dfVertStartDistGr2 = (double)Utils.getJointParameter(m_joint,
                "VertStartDistGr2", dfDefaultStartDist);
            var dfVertStartDistGr3 = (double)Utils.getJointParameter(m_joint,
                "VertStartDistGr3", dfDefaultStartDist);
            var dfVertIntermDistGr1 = (double)Utils.getJointParameter(m_joint,
                "VertIntermDistGr1", dfDefaultIntermDist);
            var dfBeamH = computeBeamHeightAccordingToPlateDir(0);
            // With group 1 centred, its start distance is half of the beam height left beside the
            // span of its rows. This replaces the stored value before the offset search below.
            if (nCenterGr1 == 1 && nNoLinesGr1 != 0) dfVertStartDistGr1 = (dfBeamH - (nNoLinesGr1 - 1) * dfVertIntermDistGr1) / 2;
            var dfMinStartOffset = 0.0;
            // With DistToPrevBolt 1, the offset is the start distance of the first group that has
            // rows, or group 3 if groups 1 and 2 are empty. Otherwise only the first non-empty
            // group is considered. With no rows in any group the offset stays double.MaxValue,
            // which trips the height test below.
            if (nDistToPrevBolt == 1)
            {
                if (nNoLinesGr1 != 0)
                    dfMinStartOffset = dfVertStartDistGr1;
                else if (nNoLinesGr2 != 0)
                    dfMinStartOffset = dfVertStartDistGr2;
                else
                    dfMinStartOffset = dfVertStartDistGr3;
            }
            else
            {
                dfMinStartOffset = double.MaxValue;
                if (nNoLinesGr1 != 0)
                {
                    dfMinStartOffset = Math.Min(dfVertStartDistGr1, dfMinStartOffset);
                }
                else if (nNoLinesGr2 != 0)
                {
                    dfMinStartOffset = Math.Min(dfVertStartDistGr2, dfMinStartOffset);
                }
                else if (nNoLinesGr3 != 0)
                {
                    dfMinStartOffset = Math.Min(dfVertStartDistGr3, dfMinStartOffset);
                }
            }

            // Sums the entries between the first and the last of IntermedDistRows, leaving those
            // two out.
            var dfIntermDistRowsSum = 0.0;
            for (var i = 1; i < BoltPattern.IntermedDistRows.Length - 1; i++)
                dfIntermDistRowsSum += BoltPattern.IntermedDistRows[i];
            if (dfIntermDistRowsSum > dfBeamH || dfIntermDistRowsSum + dfMinStartOffset > dfBeamH ||
                dfMinStartOffset < 0)
            {
                m_dfBoltFlangeDist = Math.Min(Math.Abs(dfMinStartOffset),
                    Math.Abs((dfBeamH - dfIntermDistRowsSum) / 2));
                m_bColumnFlange_BeamSituation = true;
            }
        }

        /// <summary>
        /// Builds the bolt pattern from the joint parameters and m_dfBoltDiameter. IntermedDistRows
        /// gets the vertical gaps from one plate end through each row to the other end,
        /// IntermedDistCols gets the horizontal gaps, and hole sizes are the diameter plus
        /// tolerance. The row count is the three groups' lines together.
        /// </summary>
        private void getBoltPattern(out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows)
        {
            var dfBoltDiameter = m_dfBoltDiameter;
            var dfBoltDefaultDiameter = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            var dfProfileHeight = m_ProfilesData[0].H;
            var dfProfileWidth = m_ProfilesData[0].W;
            var dfDefaultStartDist = Utils.roundValueUp(3 * dfBoltDefaultDiameter,
                Utils.getUnitDependentValue(m_joint, 5, 6.35));
            // The default spacing is never below 40.
            var dfDefaultIntermDist = dfProfileHeight - 2 * dfDefaultStartDist;
            if (dfDefaultIntermDist < 40) dfDefaultIntermDist = 40;
            var nNoLinesGr1 =
                (int)Utils.getJointParameter(m_joint, "NoLinesGr1", (object)2);
            var nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "NoLinesGr2", (object)0);
            var nNoLinesGr3 = (int)Utils.getJointParameter(m_joint, "NoLinesGr3", (object)0);
            var dfVertStartDistGr1 = (double)Utils.getJointParameter(m_joint,
                "VertStartDistGr1", dfDefaultStartDist);
            var dfVertStartDistGr2 = (double)Utils.getJointParameter(m_joint,
                "VertStartDistGr2", dfDefaultStartDist);
            var dfVertStartDistGr3 = (double)Utils.getJointParameter(m_joint,
                "VertStartDistGr3", dfDefaultStartDist);
            var dfVertIntermDistGr1 = (double)Utils.getJointParameter(m_joint,
                "VertIntermDistGr1", dfDefaultIntermDist);
            var dfVertIntermDistGr2 = (double)Utils.getJointParameter(m_joint,
                "VertIntermDistGr2", dfDefaultIntermDist);
            var dfVertIntermDistGr3 = (double)Utils.getJointParameter(m_joint,
                "VertIntermDistGr3", dfDefaultIntermDist);
            // NoBoltsPerSide counts bolts on one side of the gauge line, so the pattern gets twice
            // that many columns.
            var nNoBoltsPerSide = 2 * (int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", (object)1);
            var nDistToPrevBolt =
                (int)Utils.getJointParameter(m_joint, "DistToPrevBolt", (object)1);
            var nCenterGr1 = (int)Utils.getJointParameter(m_joint, "CenterGr1", (object)0);
            var nBoltDistFrom = (int)Utils.getJointParameter(m_joint, "BoltDistFrom", (object)0);
            var dfGaugeDist = (double)Utils.getJointParameter(m_joint, "GaugeDist", (object)120.0);
            var dfHorizIntermDist = (double)Utils.getJointParameter(m_joint, "HorizIntermDist", (object)50.0);
            var nPlateType =
                (int)Utils.getJointParameter(m_joint, "PlateType", (object)0);
            var dfProjTop = (double)Utils.getJointParameter(m_joint, "ProjTop", (object)15.0);
            var dfProjBottom = (double)Utils.getJointParameter(m_joint, "ProjBottom", (object)15.0);
            var dfProjLeft = (double)Utils.getJointParameter(m_joint, "ProjLeft", (object)15.0);
            var dfProjRight = (double)Utils.getJointParameter(m_joint, "ProjRight", (object)15.0);
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nNoLinesGr1 +
                                                                     nNoLinesGr2 + nNoLinesGr3,
                nNoBoltsPerSide, dfBoltDiameter, 2, true, false);
            var nIterator = 0;
            // Holds up to 20 gaps: the rows plus the closing distance to the far plate end.
            var BoltVerticalDist = new double[20];
            // Chained layout, used for DistToPrevBolt 1 or when there are no rows at all: each
            // group's start distance is the gap from the previous row. Example: plate 330, ProjTop
            // 15 and group 1 with two rows, start 40 and spacing 200 give gaps 55 and 200 and a
            // closing 75.
            if (nDistToPrevBolt == 1 || nNoLinesGr1 == 0 && nNoLinesGr2 == 0 && nNoLinesGr3 == 0)
            {
                // Span of group 1 from its first to its last row, used when centring it.
                var dfVertDistance = (nNoLinesGr1 - 1) * dfVertIntermDistGr1;
                // The first gap counts from the top edge, or from the bottom when BoltDistFrom is
                // 1, and adds that edge's projection.
                if (nCenterGr1 == 0 && nNoLinesGr1 > 0)
                {
                    //first bolt row is from upper side
                    if (nBoltDistFrom == 0)
                        BoltVerticalDist[nIterator++] = dfVertStartDistGr1 + dfProjTop;
                    else
                        BoltVerticalDist[nIterator++] = dfVertStartDistGr1 + dfProjBottom;
                }
                else if (nNoLinesGr1 > 0)
                {
                    //gr1 is centered on the height of the flange
                    if (nBoltDistFrom == 0)
                        BoltVerticalDist[nIterator++] =
                            (m_dfPlateHeight - dfProjTop - dfProjBottom - dfVertDistance) / 2 + dfProjTop;
                    else
                        BoltVerticalDist[nIterator++] =
                            (m_dfPlateHeight - dfProjTop - dfProjBottom - dfVertDistance) / 2 + dfProjBottom;
                }

                for (var i = 0; i < nNoLinesGr1 - 1; i++) BoltVerticalDist[nIterator++] = dfVertIntermDistGr1;

                if (nNoLinesGr2 > 0)
                {
                    BoltVerticalDist[nIterator++] = dfVertStartDistGr2;
                    for (var i = 0; i < nNoLinesGr2 - 1; i++) BoltVerticalDist[nIterator++] = dfVertIntermDistGr2;
                }

                if (nNoLinesGr3 > 0)
                {
                    BoltVerticalDist[nIterator++] = dfVertStartDistGr3;
                    for (var i = 0; i < nNoLinesGr3 - 1; i++) BoltVerticalDist[nIterator++] = dfVertIntermDistGr3;
                }

                // The closing gap is whatever remains of the plate height beyond the last row.
                dfVertDistance = 0.0;
                for (var i = 0; i < nIterator; i++) dfVertDistance += BoltVerticalDist[i];

                BoltVerticalDist[nIterator++] = m_dfPlateHeight - dfVertDistance;
            }
            else
            {
                // Absolute layout: every group's start is measured from the top edge plus ProjTop,
                // and the positions are sorted and turned into gaps. Slots never filled sort to
                // the end. Example: group 1 rows at 55 and 155 and a group 2 row at 115 give gaps
                // 55, 60 and 40 and, on a 330 plate, a closing 175.
                var dfBDLengths = new double[30];
                for (var i = 0; i < 30; i++)
                    dfBDLengths[i] = double.MaxValue; //max value to find minimum

                double dfTotalDist = 0;
                var dfVDist = (nNoLinesGr1 - 1) * dfVertIntermDistGr1;
                if (nCenterGr1 == 0 && nNoLinesGr1 > 0)
                {
                    //first bolt row is from upper side
                    if (nBoltDistFrom == 0)
                        dfBDLengths[nIterator++] = dfVertStartDistGr1 + dfProjTop;
                    else
                        dfBDLengths[nIterator++] = dfVertStartDistGr1 + dfProjBottom;
                    dfTotalDist = dfBDLengths[0];
                }
                else if (nNoLinesGr1 > 0)
                {
                    //gr1 is centered on the height of the flange
                    if (nBoltDistFrom == 0)
                        dfBDLengths[nIterator++] =
                            (m_dfPlateHeight - dfProjTop - dfProjBottom - dfVDist) / 2 + dfProjTop;
                    else
                        dfBDLengths[nIterator++] =
                            (m_dfPlateHeight - dfProjTop - dfProjBottom - dfVDist) / 2 + dfProjBottom;
                    dfTotalDist = dfBDLengths[0];
                }

                for (var i = 0; i < nNoLinesGr1 - 1; i++)
                {
                    dfBDLengths[nIterator++] = dfVertIntermDistGr1 + dfTotalDist;
                    dfTotalDist += dfVertIntermDistGr1;
                }

                if (nNoLinesGr2 > 0)
                {
                    dfBDLengths[nIterator++] = dfVertStartDistGr2 + dfProjTop;
                    dfTotalDist = dfVertStartDistGr2 + dfProjTop;
                    for (var i = 0; i < nNoLinesGr2 - 1; i++)
                    {
                        dfBDLengths[nIterator++] = dfVertIntermDistGr2 + dfTotalDist;
                        dfTotalDist += dfVertIntermDistGr2;
                    }
                }

                if (nNoLinesGr3 > 0)
                {
                    dfBDLengths[nIterator++] = dfVertStartDistGr3 + dfProjTop;
                    dfTotalDist = dfVertStartDistGr3 + dfProjTop;
                    for (var i = 0; i < nNoLinesGr3 - 1; i++)
                    {
                        dfBDLengths[nIterator++] = dfVertIntermDistGr3 + dfTotalDist;
                        dfTotalDist += dfVertIntermDistGr3;
                    }
                }

                //sorting
                Array.Sort(dfBDLengths);
                BoltVerticalDist[0] = dfBDLengths[0];
                for (var i = 1; i < nIterator; i++)
                    BoltVerticalDist[i] = dfBDLengths[i] - dfBDLengths[i - 1];
                BoltVerticalDist[nIterator] = m_dfPlateHeight - dfBDLengths[nIterator - 1];
                nIterator++;
            }

            //copy intermediate rows
            for (var i = 0; i < nIterator; i++) BoltPattern.IntermedDistRows[i] = BoltVerticalDist[i];

            // With BoltDistFrom 1 the whole gap array is reversed, so the gaps run from the bottom
            // edge.
            if (nBoltDistFrom == 1) Array.Reverse(BoltPattern.IntermedDistRows, 0, BoltPattern.IntermedDistRows.Length);

            #region compute eh

            // Horizontal span of the bolt group: the gauge plus the spacings on both sides.
            // NoBoltsPerSide 1 gives just the gauge; 2 gives 120 + 2 · 1 · 50 = 220 with the
            // default gauge and spacing.
            var dfTotalHorizProject =
                dfGaugeDist + 2 * (nNoBoltsPerSide / 2 - 1) * dfHorizIntermDist;
            var ehL = 0.0;
            var ehR = 0.0;
            // Plate type 1 measures edge distances from the profile width plus the left and right
            // projections. Other types centre the group on the plate width, which is recomputed
            // first.
            if (nPlateType != 1)
            {
                computePlateWidth4Presize();
                ehL = (m_dfPlateWidth - dfTotalHorizProject) / 2;
                ehR = ehL;
            }
            else
            {
                ehL = (dfProfileWidth - dfTotalHorizProject) / 2 + dfProjLeft;
                ehR = (dfProfileWidth - dfTotalHorizProject) / 2 + dfProjRight;
            }

            #endregion

            BoltPattern.ehL = ehL;
            BoltPattern.ehR = ehR;

            // Columns run: left edge, spacings on one side, the gauge, spacings on the other side,
            // right edge.
            var nCols = 0;
            BoltPattern.IntermedDistCols[nCols++] = ehL;
            for (var i = 1; i < nNoBoltsPerSide / 2; i++) BoltPattern.IntermedDistCols[nCols++] = dfHorizIntermDist;
            BoltPattern.IntermedDistCols[nCols++] = dfGaugeDist;
            for (var i = 1; i < nNoBoltsPerSide / 2; i++) BoltPattern.IntermedDistCols[nCols++] = dfHorizIntermDist;
            BoltPattern.IntermedDistCols[nCols++] = ehR;
            //hole dimensions
            for (var i = 0; i < 2; i++)
            {
                // Both hole directions are the diameter plus tolerance, with no offsets.
                BoltPattern.Hole.HorizLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfBoltDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0.0;
                BoltPattern.Hole.VertOffset[i] = 0.0;
            }
        }

        /// <summary>
        /// Splits the bolt rows into a moment group and a shear group and measures the distance
        /// between their centres. Rows before the first row whose position reaches the average row
        /// position form the moment group. Each group's centre is the mean distance of its rows
        /// from its own outer row, and counts are multiplied by the bolts per row. Example: rows at
        /// 0, 100, 200 and 300 average 150, and both centres sit 50 from their outer rows. The
        /// distance is 300 - 50 - 50 = 200, with 4 bolts per group at one bolt per side.
        /// </summary>
        private void computeBoltData4ColumnFlange_BeamSituation(RectangularBoltPattern BoltPattern,
            out double dfDistBtwWeightCenters, out int nNumberOfMomentCapableBolts,
            out int nNumberOfShearCapableBolts)
        {
            dfDistBtwWeightCenters = 0.0;
            nNumberOfMomentCapableBolts = 0;
            nNumberOfShearCapableBolts = 0;
            // Copies the inner gaps, leaving out the first and last entries, and sums them into
            // the layout height. nIntermDistRowsLength, one less than the array length, is taken
            // as the row count.
            var dfIntermDistRows = new double[20];
            var nIntermDistRowsLength = BoltPattern.IntermedDistRows.Length - 1;
            var dfBoltLayoutHeight = 0.0;
            for (var i = 1; i < BoltPattern.IntermedDistRows.Length - 1; i++)
            {
                dfIntermDistRows[i - 1] = BoltPattern.IntermedDistRows[i];
                dfBoltLayoutHeight += BoltPattern.IntermedDistRows[i];
            }

            // Average row position measured from the first row: the positions of the other rows
            // are summed and divided by the row count, with the first row adding 0.
            var dfIntermdDistRowsHeight = 0.0;
            var dfJ = 0.0;
            for (var i = 0; i < nIntermDistRowsLength - 1; i++)
            {
                dfIntermdDistRowsHeight += dfIntermDistRows[i] + dfJ;
                dfJ += dfIntermDistRows[i];
            }

            dfIntermdDistRowsHeight /= nIntermDistRowsLength;
            var dfDistFromBottomToWeightCenter = 0.0;
            dfJ = 0.0;
            var bWeightCenterBetweenBolts = false;
            var dfWeightCenter = 0.0;
            // Walks the rows until a position reaches the average. The running sum is then rolled
            // back to exclude the reaching row, and the rows before it become the moment group.
            for (var i = 0; i < nIntermDistRowsLength - 1; i++)
            {
                dfWeightCenter = dfDistFromBottomToWeightCenter;
                dfDistFromBottomToWeightCenter += dfIntermDistRows[i] + dfJ;
                dfJ += dfIntermDistRows[i];
                if (dfJ > dfIntermdDistRowsHeight || Utils.Equals(dfJ, dfIntermdDistRowsHeight))
                {
                    dfDistFromBottomToWeightCenter = dfWeightCenter;
                    nNumberOfMomentCapableBolts = i + 1;
                    // When the reaching position equals the rolled-back sum,
                    // bWeightCenterBetweenBolts is set, and it takes one row off the shear group.
                    if (!Utils.Equals(dfJ, dfDistFromBottomToWeightCenter))
                        break;
                    bWeightCenterBetweenBolts = true;
                    break;
                }
            }

            dfDistFromBottomToWeightCenter /= nNumberOfMomentCapableBolts;
            var dfDistFromTopToWeightCenter = 0.0;
            dfJ = 0.0;
            nNumberOfShearCapableBolts = nIntermDistRowsLength - nNumberOfMomentCapableBolts;
            if (bWeightCenterBetweenBolts) nNumberOfShearCapableBolts = nNumberOfShearCapableBolts - 1;
            // Accumulates positions from the far end over the shear rows, giving the average
            // distance of the shear group from the top.
            for (var i = nIntermDistRowsLength - 2; i >= nIntermDistRowsLength - nNumberOfShearCapableBolts; i--)
            {
                dfDistFromTopToWeightCenter += dfIntermDistRows[i] + dfJ;
                dfJ += dfIntermDistRows[i];
            }

            dfDistFromTopToWeightCenter /= nNumberOfShearCapableBolts;
            // The distance between centres is the layout height less both centre distances.
            dfDistBtwWeightCenters = dfBoltLayoutHeight - dfDistFromBottomToWeightCenter - dfDistFromTopToWeightCenter;
            var nBoltsPerSide = (int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", (object)1) * 2;
            nNumberOfMomentCapableBolts = nNumberOfMomentCapableBolts * nBoltsPerSide;
            nNumberOfShearCapableBolts = nNumberOfShearCapableBolts * nBoltsPerSide;
        }

        /// <summary>
        /// Bending length for one side and load case. With the moment at or above zero, the gaps
        /// are walked from the top edge, and the first gap longer than the length still to cover is
        /// chosen. A bottom walk with ProjBottom always follows and replaces that choice when it
        /// finds one. For side 1, both projections are reduced by half the height difference of the
        /// two beams. The result is 0 when neither walk finds a gap.
        /// </summary>
        private double getPlateBendingLength(RectangularBoltPattern BoltPattern, int nSide, int nTorsorsIndex)
        {
            var dfBendingLength = 0.0;
            var dfMainProfileHeight = computeBeamHeightAccordingToPlateDir(0);
            var dfSecProfileHeight = computeBeamHeightAccordingToPlateDir(1);
            var dfVerticalOffset = 0.0;
            var bTraction = true;
            if (nSide != 0 && !Utils.Equals(dfMainProfileHeight, dfSecProfileHeight))
                dfVerticalOffset = (dfMainProfileHeight - dfSecProfileHeight) / 2;
            if (m_dfM[nTorsorsIndex] < 0.0) bTraction = false;
            // With ProjTop 15 and a first gap of 55, the top walk stops at once with 55.
            if (bTraction)
            {
                var dfBoltDist = BoltPattern.IntermedDistRows[0];
                var dfPlateBendingLength = (double)Utils.getJointParameter(m_joint, "ProjTop",
                    (object)15.0) - dfVerticalOffset;
                for (var i = 1; i < BoltPattern.IntermedDistRows.Length - 1; i++)
                {
                    if (dfBoltDist > dfPlateBendingLength)
                    {
                        dfBendingLength = dfBoltDist;
                        break;
                    }

                    dfPlateBendingLength -= dfBoltDist;
                    dfBoltDist = BoltPattern.IntermedDistRows[i];
                }
            }

            var dfBoltDist2 = BoltPattern.IntermedDistRows[BoltPattern.IntermedDistRows.Length - 1];
            var dfPlateBendingLength2 = (double)Utils.getJointParameter(m_joint, "ProjBottom", (object)15.0) -
                                        dfVerticalOffset;
            // The bottom walk starts at the last entry, and its loop only runs when
            // IntermedDistRows has more than three entries.
            for (var i = BoltPattern.IntermedDistRows.Length - 2; i > 1; i--)
            {
                if (dfBoltDist2 > dfPlateBendingLength2)
                {
                    dfBendingLength = dfBoltDist2;
                    break;
                }

                dfPlateBendingLength2 -= dfBoltDist2;
                dfBoltDist2 = BoltPattern.IntermedDistRows[i];
            }

            return dfBendingLength;
        }

        /// <summary>
        /// Weld lengths for one side. For I, U, T and C shapes the web and flange lengths depend on
        /// which flanges the plate covers, judged by ProjTop and ProjBottom against the flange
        /// thickness. The web length is then doubled, and in the column-flange situation the flange
        /// length is fixed at 2W - tw + 2tf. Other shapes take the perimeter of the section outline
        /// in the plate plane as the web length, with no flange weld.
        /// </summary>
        private void getWeldLengths4Presize(out double dWeldLengthOnFlange, out double dWeldLengthOnWeb, int nSide)
        {
            dWeldLengthOnFlange = 0.0;
            dWeldLengthOnWeb = 0.0;
            var joint = (IBeam)Joint.InputObjects[(object)nSide];
            var dWebThickness = m_ProfilesData[nSide].tw;
            var dFlangeTickness = m_ProfilesData[nSide].tf;
            var dBeamHeight = computeBeamHeightAccordingToPlateDir(nSide);
            var dBeamWidth = m_ProfilesData[nSide].W;
            var dTopProjection = (double)Utils.getJointParameter(m_joint, "ProjTop", (object)15.0);
            var dBottomProjection = (double)Utils.getJointParameter(m_joint, "ProjBottom", (object)15.0);
            var dLeftProjection = (double)Utils.getJointParameter(m_joint, "ProjLeft", (object)15.0);
            var dRightProjection = (double)Utils.getJointParameter(m_joint, "ProjRight", (object)15.0);
            // For T shapes, bConsiderSmallSegment becomes false when the first solid hit along
            // global Z and the first hit along the beam's mid Z axis coincide. If the modeler call
            // throws, it becomes false when that axis points more than 90° away from global Z.
            var bConsiderSmallSegment = true;
            if (m_ProfilesData[nSide].SectionShape == "T")
            {
                var vectToProj = joint.PhysicalCSMid.ZAxis;
                IPoint3d origin = joint.PhysicalCSMid.Origin;
                var vectToIntersect = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
                DSCGEOMCOMLib.ILine3d line = new DSCGEOMCOMLib.Line3dClass();
                vectToIntersect.Create(0.0, 0.0, 1.0);
                try
                {
                    var acadModeler = joint.getAstModeler(eBodyContext.eSolid);
                    line.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)origin, (DSCGEOMCOMLib.Vector3d)vectToProj);
                    var interPts = acadModeler.intersectWithLine((ILine3d)line);
                    Utils.SortPoints(ref interPts, vectToIntersect);
                    if (interPts.Count != 0)
                    {
                        var pt1 = interPts[(object)0];
                        Utils.SortPoints(ref interPts, vectToProj);
                        var pt2 = interPts[(object)0];
                        if (pt1.DistanceTo(pt2) < 1E-06)
                            bConsiderSmallSegment = false;
                    }
                }
                catch (Exception)
                {
                    if (vectToProj.GetAngle(vectToIntersect) > Math.PI / 2)
                        bConsiderSmallSegment = false;
                }
            }

            if (m_ProfilesData[nSide].SectionShape == "I" || m_ProfilesData[nSide].SectionShape == "U" ||
                m_ProfilesData[nSide].SectionShape == "T" || m_ProfilesData[nSide].SectionShape == "C")
            {
                // A top projection not below -1e-6, or a negative one smaller than the flange
                // thickness, counts as the plate reaching the top flange.
                if (dTopProjection > -1E-06 || Math.Abs(dTopProjection)
                    < dFlangeTickness
                )
                {
                    if (dBottomProjection > -1E-06 || m_ProfilesData[nSide].SectionShape != "T" &&
                        !bConsiderSmallSegment && Math.Abs(dTopProjection) < dFlangeTickness)
                    {
                        if (m_ProfilesData[nSide].SectionShape != "T")
                            dWeldLengthOnWeb += dBeamHeight - 2 * dFlangeTickness;
                        else dWeldLengthOnWeb += dBeamHeight - dFlangeTickness;
                        if (m_ProfilesData[nSide].SectionShape != "T" ||
                            m_ProfilesData[nSide].SectionShape == "T" & bConsiderSmallSegment)
                            dWeldLengthOnFlange += 2 * dBeamWidth -
                                                   dWebThickness + 2 * dFlangeTickness;
                        if (m_ProfilesData[nSide].SectionShape != "T" || m_ProfilesData[nSide].SectionShape == "T" &&
                            !bConsiderSmallSegment)
                            dWeldLengthOnFlange += 2 * dBeamWidth -
                                                   dWebThickness + 2 * dFlangeTickness;
                    }
                    else
                    {
                        // Negative bottom projection: the web weld runs the plate height less the
                        // top projection and, unless a T shape lacks the small segment, less one
                        // flange thickness.
                        if (m_ProfilesData[nSide].SectionShape != "T" ||
                            m_ProfilesData[nSide].SectionShape == "T" & bConsiderSmallSegment)
                            dWeldLengthOnWeb += m_dfPlateHeight - Math.Abs(dTopProjection) -
                                                dFlangeTickness;
                        else
                            dWeldLengthOnWeb += m_dfPlateHeight - Math.Abs(dTopProjection);
                        if (m_ProfilesData[nSide].SectionShape != "T" ||
                            m_ProfilesData[nSide].SectionShape == "T" & bConsiderSmallSegment)
                            dWeldLengthOnFlange += 2 * dBeamWidth -
                                                   dWebThickness + 2 * dFlangeTickness;
                    }
                }
                else
                {
                    // Top projection more negative than the flange thickness: the adjacent length
                    // is H - ProjTop, less a flange thickness unless a T shape has the small
                    // segment. A plate no taller than that, with both projections under 1e-5,
                    // takes its own height as the web weld.
                    var dLengthWeldAdjacentMember = 0.0;
                    if (m_ProfilesData[nSide].SectionShape != "T" || m_ProfilesData[nSide].SectionShape == "T" &&
                        !bConsiderSmallSegment)
                        dLengthWeldAdjacentMember += dBeamHeight - dTopProjection - dFlangeTickness;
                    else
                        dLengthWeldAdjacentMember += dBeamHeight - dTopProjection;
                    if (m_dfPlateHeight <= dLengthWeldAdjacentMember && dTopProjection < 1E-05 &&
                        dBottomProjection < 1E-05)
                    {
                        dWeldLengthOnWeb = m_dfPlateHeight;
                    }
                    else
                    {
                        dWeldLengthOnWeb += dLengthWeldAdjacentMember;
                        if (m_ProfilesData[nSide].SectionShape != "T" ||
                            m_ProfilesData[nSide].SectionShape == "T" && !bConsiderSmallSegment)
                        {
                            if (dBottomProjection > -1E-06 || Math.Abs(dBottomProjection)
                                < dFlangeTickness)
                                dWeldLengthOnFlange += 2 * dBeamWidth -
                                                       dWebThickness + 2 * dFlangeTickness;
                        }
                    }
                }

                // In the column-flange situation the flange length is replaced, not added to.
                if (m_bColumnFlange_BeamSituation)
                    dWeldLengthOnFlange = 2 * dBeamWidth -
                                          dWebThickness + 2 * dFlangeTickness;
                // Doubled, so the web length counts two weld lines.
                dWeldLengthOnWeb *= 2;
            }
            else
            {
                // Other shapes use the section outline where the main plate plane cuts the beam;
                // with no outline both lengths stay 0.
                computeCSBoltsAndPlates(out var csMainPlate);
                var plToProject = (IPlane)new DSCGEOMCOMLib.planeClass();
                plToProject.CreateFromPointAndNormal(csMainPlate.Origin, csMainPlate.ZAxis);
                var polyBodies = joint.getOuterAugPolygonsAtPlane(eBodyContext.eSectionOutlines, plToProject,
                    plToProject.PointOnPlane, 1E-06);
                if (polyBodies.Count == 0)
                    return;
                var objTst = polyBodies[(object)0];
                dWeldLengthOnWeb = objTst.Perimeter;
            }
        }

        /// <summary>
        /// Loads everything a pass needs, in dependency order: configuration and module data, the
        /// standard, formats and design system, then the load cases and their projection onto the
        /// plate frame. After that come the profile data, plate materials, plate size, hole
        /// tolerance, plate thickness and bolt diameter. Later steps rely on earlier ones: the
        /// projection needs the plate frame, and the plate height needs the profile data. Every
        /// caller passes true for bUsedForChecking.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            var sElectrodeType = "";
            var nReportFormat = 0;
            int nUseWindDlg, nUseExcDlg;
            AstorJointsCalculation.Instance.getConfigurationData(1, out sElectrodeType, out nReportFormat,
                out m_nDefaultUniformLoad, out nUseWindDlg, out nUseExcDlg,
                out m_nBoltCheckMethod);
            // The standard comes from DefaultNAStandard, with the configuration's report format
            // value as the fallback; 0 means LRFD.
            nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard",
                (object)nReportFormat);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "DefaultUniformLoad", (object)m_nDefaultUniformLoad);
            nUseWindDlg = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", (object)nUseWindDlg);
            sElectrodeType = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode",
                sElectrodeType);
            var nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "BoltThreadCondition", (object)0);
            m_nBoltCheckMethod = 0;
            var nCurrentReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat",
                ASDefaultsProvider.Instance.GetDefaultInt(0,
                    "JointDesignReportFormat"));
            var nCurrentConclReportFormat =
                (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat",
                    ASDefaultsProvider.Instance.GetDefaultInt(0,
                        "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0,
                    "JointDesignDisplayOptions"));
            if (nBoltThreadCondition == 0)
                m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadExc;
            else
                m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadAdm;
            if (nCurrentConclReportFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.Text;
            else
                m_ConclusionReportFormat = eTextReportFormat.Html;
            if (nReportFormat == 0)
                m_NAStandard = NAStandard.LRFD;
            else
                m_NAStandard = NAStandard.ASD;
            if (nCurrentReportFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.RTFFormat;
            else
                m_DetailedReportFormat = eDetailedReportFormat.HTMLFormat;
            m_DesignSystem = DesignSystem.IS;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            m_dfFEXX = Utils.getFEXXValue(sElectrodeType);
            var dfWindEffort1 = 0.0;
            var dfWindEffort2 = 0.0;
            var dfWindEffort3 = 0.0;
            Utils.computeTheEfforts(
                m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this),
                m_joint.UseDetailedTorsors, ref dfWindEffort1, ref dfWindEffort2, ref dfWindEffort3, 1);
            // AutomaticValues defaults to 1 unless the joint uses detailed torsors; a stored value
            // takes precedence.
            var nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors)
                nAutomaticValues = 0;

            nAutomaticValues =
                (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues",
                    (object)nAutomaticValues);
            double dfUniformLoadEffort;
            // The uniform load efforts are computed twice with the beam order swapped. The first
            // results are kept in locals and the second remain in the fields.
            Utils.getBeamUniformLoadEffort(
                (IBeam)Joint.InputObjects[(object)0], (IBeam)Joint.InputObjects[(object)1],
                m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic,
                out m_dfMElastic, out dfUniformLoadEffort);
            var dfVR = m_dfVR;
            var dfTRPlastic = m_dfTRPlastic;
            var dfTRElastic = m_dfTRElastic;
            var dfMPlastic = m_dfMPlastic;
            var dfMElastic = m_dfMElastic;
            Utils.getBeamUniformLoadEffort(
                (IBeam)Joint.InputObjects[(object)1], (IBeam)Joint.InputObjects[(object)0],
                m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic,
                out m_dfMElastic, out dfUniformLoadEffort);
            var bVRmax = false;
            // Automatic mode: one load case whose shear is the smaller of the two beams'
            // resistances of the chosen kind. That is VR when DefaultUniformLoad is 0, otherwise
            // plastic TR when UFLType is 0, else elastic TR. The moment comes from the call whose
            // value governs: plastic when nUseExcDlg is 0, else elastic. Example: a local VR of 80
            // against a field VR of 100 gives V = 80 and the local moment. The axial force stays
            // 0.
            if (nAutomaticValues == 1)
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfM = new double[1];
                m_sCaseName = new string[1];
                if (m_nDefaultUniformLoad == 0)
                {
                    m_dfV[0] = Math.Min(m_dfVR, dfVR);
                    bVRmax = dfVR < m_dfVR;
                }
                else if (nUseWindDlg == 0)
                {
                    m_dfV[0] = Math.Min(m_dfTRPlastic, dfTRPlastic);
                    bVRmax = dfTRPlastic < m_dfTRPlastic;
                }
                else
                {
                    m_dfV[0] = Math.Min(m_dfTRElastic, dfTRElastic);
                    bVRmax = dfTRElastic < m_dfTRElastic;
                }

                if (nUseExcDlg == 0)
                {
                    if (bVRmax)
                        m_dfM[0] = dfMPlastic;
                    else
                        m_dfM[0] = m_dfMPlastic;
                }
                else if (bVRmax)
                {
                    m_dfM[0] = dfMElastic;
                }
                else
                {
                    m_dfM[0] = m_dfMElastic;
                }
            }
            else
            {
                // Load case mode: forces and names come from the joint's load cases. A single case
                // whose name starts with SimpleMax hides case names, and the projected arrays are
                // sized to the case count.
                bShowLoadCaseName = true;
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this),
                    m_joint.UseDetailedTorsors, out m_dfM, out m_dfP, out m_dfV,
                    out m_sCaseName, 1);
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];
            }

            // Projects each case's shear and axial force onto the plate frame built by
            // computeCSBoltsAndPlates.
            computeCSBoltsAndPlates(out var csMainPlate1);
            for (var i = 0; i < m_sCaseName.Length; i++)
                Utils.getCombinedForcesDataForFrontPlSplice(
                    (IBeam)Joint.InputObjects[(object)0], (IBeam)Joint.InputObjects[(object)1],
                    csMainPlate1, true, m_dfV[i], m_dfP[i], out m_dfV_proj[i],
                    out m_dfP_proj[i]);

            // Profile data for both beams, taken against the plate frame origin.
            m_ProfilesData = new ProfileData[2];
            m_ProfilesData[0] = new ProfileData((IBeam)Joint.InputObjects[(object)0], csMainPlate1.Origin);
            m_ProfilesData[1] = new ProfileData((IBeam)Joint.InputObjects[(object)1], csMainPlate1.Origin);
            m_PlateMaterial0 = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            m_PlateMaterial1 = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            // Looks for the created end plates by role name and takes their materials, stopping
            // once both are found; a plate that is not found keeps the default material.
            if (bUsedForChecking)
            {
                var nPlatesNumber = 0;
                for (var i = 0; i < m_joint.CreatedObjects.Count; i++)
                {
                    var sRoleName = ((IRole)m_joint.CreatedObjects[(object)i].RoleObject).Name.ToString();
                    if (sRoleName == "Endplate#1")
                    {
                        m_PlateMaterial0 =
                            new Material(
                                ((IEqualPartObject)m_joint.CreatedObjects[(object)i]).Material
                                .ToString());
                        ++nPlatesNumber;
                    }
                    else if (sRoleName == "Endplate#2")
                    {
                        m_PlateMaterial1 =
                            new Material(
                                ((IEqualPartObject)m_joint.CreatedObjects[(object)i]).Material
                                .ToString());
                        ++nPlatesNumber;
                    }

                    if (2 == nPlatesNumber)
                        break;
                }
            }

            computePlateHeight4Presize();
            computePlateWidth4Presize();
            m_dfHoleTolerance =
                (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            m_dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness",
                ASDefaultsProvider.Instance.GetDefaultDouble(300,
                    "Thickness")); //read existing value if exists, if not, use default
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter",
                ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
        }

        /// <summary>
        /// Applies Utils.useSituationParameter to the four bolt parameters. SetPresizeValues calls
        /// it after writing its own values and then reads BoltsDiameter again.
        /// </summary>
        private void setSituationPresizeValues()
        {
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
        }

        /// <summary>
        /// Writes table presize values for the shallower beam: the nominal depth of beam 1 when its
        /// height is strictly less, otherwise of beam 0. A table hit sets the diameter and group 1
        /// start distance, uncentres group 1, counts rows from the top, and gives group 1 the
        /// presized line count less groups 2 and 3. Example: 4 presized lines with 1 in group 2 and
        /// none in group 3 give 3. If groups 2 and 3 already hold 4 or more, group 1 is left alone.
        /// </summary>
        private void SetPresizeValues(out RectangularBoltPattern BoltPattern)
        {
            var dfPresizedBoltDiameter = 0.0;
            double dWBeam;
            var dfBeamPlateHeight = m_ProfilesData[0].H;
            var dfSecBeamPlateHeight = m_ProfilesData[1].H;
            var nPresizedNumberOfLines = 0;
            if (dfSecBeamPlateHeight < dfBeamPlateHeight)
            {
                dWBeam = Utils.getMappedNominalDepth((IBeam)Joint.InputObjects[(object)1],
                    m_DesignSystem);
            }
            else
            {
                dWBeam =
                    Utils.getMappedNominalDepth((IBeam)Joint.InputObjects[(object)0],
                        m_DesignSystem);
            }

            if (AstorJointsCalculation.Instance.getGeneralPresizeValues(dWBeam, out dfPresizedBoltDiameter,
                    out nPresizedNumberOfLines, out var dfPresizedVertOffsetStartDist))
            {
                m_joint.SetJointParam(dfPresizedBoltDiameter, "BoltsDiameter");
                m_joint.SetJointParam(dfPresizedVertOffsetStartDist, "VertStartDistGr1");
                m_joint.SetJointParam(0, "CenterGr1");
                m_joint.SetJointParam(0, "BoltDistFrom");
                m_dfBoltDiameter = dfPresizedBoltDiameter;
                var nGr2Lines =
                    (int)Utils.getJointParameter(m_joint, "NoLinesGr2", (object)0);
                var nGr3Lines = (int)Utils.getJointParameter(m_joint, "NoLinesGr3", (object)0);
                if (nPresizedNumberOfLines > nGr2Lines + nGr3Lines)
                    m_joint.SetJointParam(nPresizedNumberOfLines - nGr2Lines - nGr3Lines,
                        "NoLinesGr1");
            }

            setSituationPresizeValues();
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", (object)m_dfBoltDiameter);
            getBoltPattern(out BoltPattern, false);
            computePlateHeight4Presize();
        }

        /// <summary>
        /// Plate type 0 keeps the stored PlateHeight, which defaults to profile 0 height plus 30.
        /// Any other type uses beam 0's height along the plate direction plus both projections, for
        /// example 300 + 15 + 15 = 330.
        /// </summary>
        private void computePlateHeight4Presize()
        {
            var nPlateType =
                (int)Utils.getJointParameter(m_joint, "PlateType", (object)0);
            var dfBeamHeight = m_ProfilesData[0].H;
            var dfPlateHeight =
                (double)Utils.getJointParameter(m_joint, "PlateHeight", (object)(dfBeamHeight + 30.0));
            var dfProjtop =
                (double)Utils.getJointParameter(m_joint, "ProjTop", (object)15.0);
            var dfProjBottom =
                (double)Utils.getJointParameter(m_joint, "ProjBottom", (object)15.0);
            if (nPlateType == 0)
            {
                m_dfPlateHeight = dfPlateHeight;
                return;
            }

            dfBeamHeight = computeBeamHeightAccordingToPlateDir(0);
            m_dfPlateHeight = dfBeamHeight + dfProjtop + dfProjBottom;
        }

        /// <summary>
        /// Builds the plate frame from the two beams, with its origin at beam A's cut-face origin.
        /// Its first axis is the cut face's Z axis when Orientation is 1, when the beams are
        /// parallel, or when getBeamsPositions reports isInOXYPlane. Otherwise it is beam A's
        /// direction if either beam runs along global Z, else that direction projected onto the
        /// plane with normal global Z. The second axis is the first crossed with beam B's
        /// direction, and the third completes the frame.
        /// </summary>
        private void computeCSBoltsAndPlates(out ICS3d csMainPlate1)
        {
            var beamA = (IBeam)Joint.InputObjects[(object)0];
            var beamB = (IBeam)Joint.InputObjects[(object)1];
            var originA = beamA.PhysicalCSStart.Origin;
            var originA2 = beamA.PhysicalCSEnd.Origin;
            var originB = beamB.PhysicalCSStart.Origin;
            var originB2 = beamB.PhysicalCSEnd.Origin;
            var vNormalPlate = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            var vNormalPlate1 = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            var zeroForPlane = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            vNormalPlate.Create(0.0, 0.0, 1.0);
            vNormalPlate1.Create(0.0, 0.0, 1.0);
            zeroForPlane.Create(0.0, 0.0, 0.0);
            var OXZPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
            OXZPlane.CreateFromPointAndNormal(zeroForPlane, vNormalPlate);
            ICS3d csBeamA = null, csBeamB = null, csBeamAS = null;
            eBeamEnd beamEndA = default, beamEndB = default, beamEndS = default;
            beamA.getCutMiterCS(0, beamB, ref csBeamA, ref csBeamAS, ref beamEndA, ref beamEndS);
            beamB.getCutMiterCS(0, beamA, ref csBeamB, ref csBeamAS, ref beamEndB, ref beamEndS);
            zeroForPlane = csBeamA.Origin;
            var zSect1 = csBeamA.ZAxis;
            var projPlate = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            var projB2 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            projPlate.setFrom(originA);
            projB2.setFrom(originA2);
            projPlate.orthoProject(OXZPlane);
            projB2.orthoProject(OXZPlane);
            IVector3d vNormalForPlate;
            IVector3d vNormalForSecPlate;
            // Both beam directions point towards the end of A that meets B: when that end is A's
            // start, the vector is start minus end.
            if (beamEndA == eBeamEnd.eBeamStart)
            {
                vNormalPlate1 = projPlate.Subtract(projB2);
                vNormalForPlate = originA.Subtract(originA2);
                vNormalForSecPlate = originB.Subtract(originB2);
            }
            else
            {
                vNormalPlate1 = projB2.Subtract(projPlate);
                vNormalForPlate = originA2.Subtract(originA);
                vNormalForSecPlate = originB2.Subtract(originB);
            }

            getBeamsPositions(out var areColinear, out var isInOXYPlane);
            // Each flag is true when the beam's direction runs along global Z in either sense; the
            // reference vector is flipped back after the second test.
            var ufAngle3dVectAngle1 = vNormalForPlate.IsCodirectionalWith(vNormalPlate);
            if (!ufAngle3dVectAngle1)
            {
                vNormalPlate.Multiply(-1.0);
                ufAngle3dVectAngle1 = vNormalForPlate.IsCodirectionalWith(vNormalPlate);
                vNormalPlate.Multiply(-1.0);
            }

            var ufAngle3dVectAngle2 = vNormalForSecPlate.IsCodirectionalWith(vNormalPlate);
            if (!ufAngle3dVectAngle2)
            {
                vNormalPlate.Multiply(-1.0);
                ufAngle3dVectAngle2 = vNormalForSecPlate.IsCodirectionalWith(vNormalPlate);
                vNormalPlate.Multiply(-1.0);
            }

            var nOrientation =
                (int)Utils.getJointParameter(m_joint, "Orientation", (object)1);
            var zAxisToProject = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            var csOX = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            var csOZ = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            if (nOrientation == 1 || isInOXYPlane || areColinear)
                zAxisToProject.setFrom(zSect1);
            else if (ufAngle3dVectAngle1 || ufAngle3dVectAngle2)
                zAxisToProject.setFrom(vNormalForPlate);
            else
                zAxisToProject.setFrom(vNormalPlate1);
            if (beamEndB == eBeamEnd.eBeamStart)
                vNormalPlate1 = originB2.Subtract(originB);
            else
                vNormalPlate1 = originB.Subtract(originB2);
            // For parallel beams, beam A's mid Z axis replaces B's direction, reversed when it
            // points along +Z and A does not run along global Z.
            if (areColinear)
            {
                vNormalPlate1 = beamA.PhysicalCSMid.ZAxis;
                if (ufAngle3dVectAngle1 == false)
                    if (vNormalPlate1.IsCodirectionalWith(vNormalPlate))
                        vNormalPlate1.Multiply(-1.0);
            }

            csOX = zAxisToProject.CrossProduct(vNormalPlate1);
            // If the cross product vanishes, the same replacement is used.
            if (Utils.Equals(csOX.Length, 0.0))
            {
                vNormalPlate1 = beamA.PhysicalCSMid.ZAxis;
                if (ufAngle3dVectAngle1 == false)
                    if (vNormalPlate1.IsCodirectionalWith(vNormalPlate))
                        vNormalPlate1.Multiply(-1.0);
                csOX = zAxisToProject.CrossProduct(vNormalPlate1);
            }

            csOZ = zAxisToProject.CrossProduct(csOX);
            var csMainPlate = (ICS3d)new DSCGEOMCOMLib.CS3dClass();
            csMainPlate.Origin = zeroForPlane;
            csMainPlate.XAxis = zAxisToProject;
            csMainPlate.YAxis = csOX;
            csMainPlate.ZAxis = csOZ;
            //set CS for both plates
            var csBoltsPlateCS1 = (ICS3d)new DSCGEOMCOMLib.CS3dClass();
            var csBoltsPlateCS2 = (ICS3d)new DSCGEOMCOMLib.CS3dClass();
            csBoltsPlateCS1.setFrom(csMainPlate);
            csBoltsPlateCS2.setFrom(csMainPlate);
            var dfCorrectionAngle =
                (double)Utils.getJointParameter(m_joint, "CorrectionAngle", (object)0.0);
            // Both copies rotate about Y by opposite angles; only the first feeds the result.
            if (!Utils.Equals(dfCorrectionAngle, 0.0))
            {
                csBoltsPlateCS1.RotateCSAroundY(dfCorrectionAngle * Math.PI / 180.0);
                csBoltsPlateCS2.RotateCSAroundY(-dfCorrectionAngle * Math.PI / 180.0);
            }

            var xAxisAlongHeight = csBoltsPlateCS1.XAxis;
            var yAxisAlongNormalOfInputBolt = csBoltsPlateCS1.YAxis;
            var zAxisAlongNormalOfBolt = csBoltsPlateCS1.ZAxis;
            csMainPlate1 = (ICS3d)new DSCGEOMCOMLib.CS3dClass();
            //swaped so that we take as length the height of the profile that is the longest
            csMainPlate1.XAxis = zAxisAlongNormalOfBolt;
            csMainPlate1.YAxis = yAxisAlongNormalOfInputBolt;
            csMainPlate1.ZAxis = xAxisAlongHeight;
            csMainPlate1.Origin = zeroForPlane;
        }

        /// <summary>
        /// Axis used to measure a beam's height along the plate. It is beam A's cut-face Z axis
        /// when Orientation is 1, when the beams are parallel, or when getBeamsPositions reports
        /// isInOXYPlane. Otherwise it is the chosen beam's start minus end, both projected onto the
        /// plane with normal global Z. When both ends project to the same point within 0.0001, it
        /// falls back to the cut-face axis.
        /// </summary>
        private void computeCS(out IVector3d ZAxisToProject, int index)
        {
            var beamA = (IBeam)Joint.InputObjects[(object)0];
            var beamB = (IBeam)Joint.InputObjects[(object)1];
            var beamC = (IBeam)Joint.InputObjects[(object)index]; //beam of profile
            var originA = beamC.PhysicalCSStart.Origin;
            var originA2 = beamC.PhysicalCSEnd.Origin;
            var vNormalPlate = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            var zeroForPlane = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            vNormalPlate.Create(0.0, 0.0, 1.0);
            zeroForPlane.Create(0.0, 0.0, 0.0);
            var OXZPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
            OXZPlane.CreateFromPointAndNormal(zeroForPlane, vNormalPlate);
            ICS3d csBeamA = null, csBeamB = null, csBeamAS = null;
            eBeamEnd beamEndA = default, beamEndB = default, beamEndS = default;
            beamA.getCutMiterCS(0, beamB, ref csBeamA, ref csBeamAS, ref beamEndA, ref beamEndS);
            beamB.getCutMiterCS(0, beamA, ref csBeamB, ref csBeamAS, ref beamEndB, ref beamEndS);
            var nOrientation =
                (int)Utils.getJointParameter(m_joint, "Orientation", (object)0);
            getBeamsPositions(out var areColinear, out var isInOXYPlane);
            if (nOrientation == 1 || areColinear || isInOXYPlane)
            {
                ZAxisToProject = csBeamA.ZAxis;
            }
            else
            {
                var projPlate = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                var projPlate2 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                projPlate.setFrom(originA);
                projPlate2.setFrom(originA2);
                projPlate.orthoProject(OXZPlane);
                projPlate2.orthoProject(OXZPlane);
                if (!projPlate.IsEqualTo(projPlate2, 0.0001))
                    ZAxisToProject = projPlate.Subtract(projPlate2);
                else
                    ZAxisToProject = csBeamA.ZAxis;
            }
        }

        /// <summary>
        /// colinearBeams is true when the two beams' mid X axes are parallel. Each end point is
        /// projected along global Z onto the plane through the origin with normal Z and compared
        /// with the end point read again. isInOXYPlane is set only when all four difference lengths
        /// are exactly equal.
        /// </summary>
        private void getBeamsPositions(out bool colinearBeams, out bool isInOXYPlane)
        {
            var beamA = (IBeam)Joint.InputObjects[(object)0];
            var beamB = (IBeam)Joint.InputObjects[(object)1];
            var ufVectBXAxis = beamA.PhysicalCSMid.XAxis;
            var ufVectBXAxis1 = beamB.PhysicalCSMid.XAxis;
            colinearBeams = false;
            colinearBeams = ufVectBXAxis.IsParallelWith(ufVectBXAxis1);
            var zeroForPlane1 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            var zeroForPlane2 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            var zeroForPlane3 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            zeroForPlane1.Create(0.0, 0.0, 0.0);
            zeroForPlane2.Create(1.0, 0.0, 0.0);
            zeroForPlane3.Create(0.0, 1.0, 0.0);
            var OXYPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
            OXYPlane.CreateFromPoints(zeroForPlane1, zeroForPlane2, zeroForPlane3);
            var vNormalPlate = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            vNormalPlate.z = 1.0;
            IPoint3d pts1IterBeamStart = beamA.PhysicalCSStart.Origin;
            IPoint3d pts1eIterBeamStart = beamA.PhysicalCSStart.Origin;
            IPoint3d pts1IterBeamEnd = beamA.PhysicalCSEnd.Origin;
            IPoint3d pts1eIterBeamEnd = beamA.PhysicalCSEnd.Origin;
            IPoint3d pts2IterBeamStart = beamB.PhysicalCSStart.Origin;
            IPoint3d pts2IterBeamEnd = beamB.PhysicalCSEnd.Origin;
            IPoint3d pts2eIterBeamStart = beamB.PhysicalCSStart.Origin;
            IPoint3d pts2eIterBeamEnd = beamB.PhysicalCSEnd.Origin;

            pts1IterBeamStart.Project(OXYPlane, vNormalPlate);
            pts1IterBeamEnd.Project(OXYPlane, vNormalPlate);
            pts2IterBeamStart.Project(OXYPlane, vNormalPlate);
            pts2IterBeamEnd.Project(OXYPlane, vNormalPlate);
            var dfDistStart1 = pts1IterBeamStart.Subtract(pts1eIterBeamStart).Length;
            var dfDistEnd1 = pts1IterBeamEnd.Subtract(pts1eIterBeamEnd).Length;
            var dfDistStart2 = pts2IterBeamStart.Subtract(pts2eIterBeamStart).Length;
            var dfDistEnd2 = pts2IterBeamEnd.Subtract(pts2eIterBeamEnd).Length;
            isInOXYPlane = false;
            if (dfDistStart1 == dfDistEnd1 && dfDistEnd1 == dfDistStart2 && dfDistStart2 == dfDistEnd2)
                isInOXYPlane = true;
        }

        /// <summary>
        /// Plate types 0, 2 and 3 keep the stored PlateWidth, which defaults to profile 0 width
        /// plus 30. Other types use the profile width plus the left and right projections, for
        /// example 150 + 15 + 15 = 180.
        /// </summary>
        private void computePlateWidth4Presize()
        {
            var nPlateType =
                (int)Utils.getJointParameter(m_joint, "PlateType", (object)0);
            var dfBeamWidth = m_ProfilesData[0].W;
            var dfPlateWidth =
                (double)Utils.getJointParameter(m_joint, "PlateWidth", (object)(dfBeamWidth + 30.0));
            var dfProjtopLeftSide =
                (double)Utils.getJointParameter(m_joint, "ProjLeft", (object)15.0);
            var dfProjRightSide =
                (double)Utils.getJointParameter(m_joint, "ProjRight", (object)15.0);
            switch (nPlateType)
            {
                case 3:
                case 2:
                case 0:
                    m_dfPlateWidth = dfPlateWidth;
                    break;
                default:
                    m_dfPlateWidth = dfBeamWidth + dfProjtopLeftSide + dfProjRightSide;
                    break;
            }
        }

        /// <summary>
        /// Height of a beam measured along the plate direction. It projects the beam's mid Z axis
        /// onto the plane normal to the computeCS axis and intersects the solid along that line
        /// through the beam's mid origin. With two or more hits, the height is the distance between
        /// the first and last; with fewer, the profile height stays. If the modeler call throws,
        /// the profile height is divided by the cosine of the beam's X-axis tilt out of that plane
        /// when the cosine exceeds 1e-6, so 60° turns 300 into 600.
        /// </summary>
        private double computeBeamHeightAccordingToPlateDir(int nIndex)
        {
            var joint = (IBeam)Joint.InputObjects[(object)nIndex];
            var dfBeamHeight = m_ProfilesData[nIndex].H;
            var pt_Center = joint.PhysicalCSMid.Origin;
            //create a plane that is on joint
            computeCS(out var zAxisVector,
                nIndex);

            var plForPointOnPlaneCreate = (IPlane)new DSCGEOMCOMLib.planeClass();
            plForPointOnPlaneCreate.CreateFromPointAndNormal(pt_Center, zAxisVector);
            IVector3d BeamXAxis = joint.PhysicalCSMid.ZAxis;
            BeamXAxis.Project(plForPointOnPlaneCreate);

            try
            {
                var acadModeler = joint.getAstModeler(eBodyContext.eSolid);
                DSCGEOMCOMLib.ILine3d line = new DSCGEOMCOMLib.Line3dClass();
                line.CreateFromVectorAndPoint((DSCGEOMCOMLib.Point3d)pt_Center, (DSCGEOMCOMLib.Vector3d)BeamXAxis);
                var interPts = acadModeler.intersectWithLine((ILine3d)line);

                if (interPts.Count > 1)
                {
                    dfBeamHeight = interPts[(object)0].DistanceTo(interPts[(object)(interPts.Count - 1)]);
                }
            }
            catch (Exception)
            {
                var planeToProject = (IPlane)new DSCGEOMCOMLib.planeClass();
                planeToProject.CreateFromPointAndNormal(pt_Center, BeamXAxis);
                var vectToComputeCos = joint.PhysicalCSMid.XAxis;
                vectToComputeCos.Project(planeToProject);
                var dfCosA32 = Math.Cos(vectToComputeCos.GetAngle(joint.PhysicalCSMid.XAxis));
                if (dfCosA32 > 1E-06)
                    dfBeamHeight *= 1.0 / dfCosA32;
            }

            return dfBeamHeight;
        }

        /// <summary>
        /// Vertical start offset of the bolt rows for a side. Side 1 with a different height gets
        /// an extra offset. If either beam has a system-to-physical offset, the extra is 0 when
        /// either offset has negative z, else the full height difference. Without offsets, it is
        /// half the difference when the secondary cut origin lies along the main beam's system X
        /// axis, 0 when the main mid origin is lower, else the full difference. Plate type 0 adds
        /// half the plate's excess over profile 0's height, other types add ProjTop.
        /// </summary>
        private double getBoltRowsStartDistOffset2Beam(int nSide)
        {
            var dfBoltOffsetVert = 0.0;
            var dfVerticalOffsetValue = 0.0;
            var dfBeamVerticheight = computeBeamHeightAccordingToPlateDir(0);
            var dfSecBeamVerticheight = computeBeamHeightAccordingToPlateDir(1);
            if (nSide == 1 && !Utils.Equals(dfSecBeamVerticheight, dfBeamVerticheight))
            {
                IVector3d offsetMainBeam = ((IBeam)Joint.InputObjects[(object)0])
                    .GetCurrentSys2Phys3dOffset();
                IVector3d offsetSecBeam = ((IBeam)Joint.InputObjects[(object)1])
                    .GetCurrentSys2Phys3dOffset();
                if (!Utils.Equals(offsetMainBeam.Length, 0.0) ||
                    !Utils.Equals(offsetSecBeam.Length, 0.0))
                {
                    if (offsetMainBeam.z < 0.0 || offsetSecBeam.z < 0.0)
                        dfVerticalOffsetValue = 0.0;
                    else
                        dfVerticalOffsetValue = dfBeamVerticheight - dfSecBeamVerticheight;
                }
                else
                {
                    var objCurrentBeam = (IBeam)Joint.InputObjects[(object)0];
                    var currentSecBeam = (IBeam)Joint.InputObjects[(object)1];
                    ICS3d cstmp = null, csOther = null;
                    eBeamEnd beamEnd = default, beamEndOther = default;
                    currentSecBeam.getCutMiterCS(0, objCurrentBeam, ref cstmp, ref csOther, ref beamEnd,
                        ref beamEndOther);
                    var posTmp = cstmp.Origin;
                    var parallelSegFareOf = objCurrentBeam.getSysCSMid().XAxis;
                    var beOrigineCS = objCurrentBeam.getSysCSMid().Origin;
                    var subsVect = posTmp.Subtract(beOrigineCS);
                    if (subsVect.IsParallelTo(parallelSegFareOf, 0.001))
                        dfVerticalOffsetValue = (dfBeamVerticheight - dfSecBeamVerticheight) / 2.0;
                    else if (objCurrentBeam.PhysicalCSMid.Origin.Subtract(currentSecBeam.PhysicalCSMid.Origin)
                             .z < 0.0)
                        dfVerticalOffsetValue = 0.0;
                    else
                        dfVerticalOffsetValue =
                            dfBeamVerticheight -
                            dfSecBeamVerticheight;
                }
            }

            var nPlateType =
                (int)Utils.getJointParameter(m_joint, "PlateType", (object)0);
            var dfHByProfileHeight = m_ProfilesData[0].H;
            var dfPlateHByProfileHeight =
                (double)Utils.getJointParameter(m_joint, "PlateHeight",
                    (object)(dfHByProfileHeight + 30.0));
            var dfProjtop =
                (double)Utils.getJointParameter(m_joint, "ProjTop", (object)15.0);

            switch (nPlateType)
            {
                case 0:
                    // With PlateHeight 330 and a profile height of 300 this gives 15 plus the
                    // vertical offset.
                    dfBoltOffsetVert = (dfPlateHByProfileHeight - dfHByProfileHeight) / 2.0 +
                                       dfVerticalOffsetValue;
                    break;
                default:
                    dfBoltOffsetVert = dfProjtop + dfVerticalOffsetValue;
                    break;
            }

            return dfBoltOffsetVert;
        }

        /// <summary>
        /// Web thickness of the main beam when Utils.isMainBeamRotated reports it rotated against
        /// the secondary beam, otherwise its flange thickness.
        /// </summary>
        private double getMainBeamFaceThickness(int nMainIndex, int nSecIndex)
        {
            Utils.isMainBeamRotated(
                (IBeam)Joint.InputObjects[(object)nMainIndex],
                (IBeam)Joint.InputObjects[(object)nSecIndex], out var bIsRotated, true);
            if (bIsRotated)
                return m_ProfilesData[nMainIndex].tw;
            return m_ProfilesData[nMainIndex].tf;
        }

        /// <summary>
        /// Writes a gauge layout's plate thickness, gauge, horizontal spacing and bolts per side to
        /// the joint; the bolts per side are taken from the row count output.
        /// </summary>
        private void setGaugeValues(int nGaugeType)
        {
            AstorJointsCalculation.Instance.GetGaugeValues4EndPlateJoints(nGaugeType,
                out var dfThickness, out var nBoltsPerSide, out var dfGaugeDist,
                out var nNumberOfRows, out var dfIntermDistGr);
            m_joint.SetJointParam(dfThickness, "PlateThickness");
            m_joint.SetJointParam(dfGaugeDist, "GaugeDist");
            m_joint.SetJointParam(nNumberOfRows, "NoBoltsPerSide");
            m_joint.SetJointParam(dfIntermDistGr, "HorizIntermDist");
        }

        /// <summary>
        /// Edge distance test for a gauge layout. The group's horizontal span is set against the
        /// plate or profile width as in getBoltPattern, and the larger edge distance must reach
        /// 1.75 bolt diameters, rounded up to 5 under IS or to 3.175 otherwise. Example: a diameter
        /// of 20 needs 35, but a 180 plate with one bolt per side and a 120 gauge leaves 30, so the
        /// layout fails. It also refreshes m_dfBoltDiameter from BoltsDiameter.
        /// </summary>
        private bool verifySituation4Presize()
        {
            var currentResults = true;
            var dfDefaultBoltDiameter =
                ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            var dfBeamWidth = m_ProfilesData[0].W;
            m_dfBoltDiameter =
                (double)Utils.getJointParameter(m_joint, "BoltsDiameter", dfDefaultBoltDiameter);
            var nNoBoltsPerSide = (int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", (object)1);
            var dfGaugeDist = (double)Utils.getJointParameter(m_joint, "GaugeDist", (object)120.0);
            var dfHorizIntermDist = (double)Utils.getJointParameter(m_joint, "HorizIntermDist", (object)50.0);
            var dfTotalHorizProject = 2 * (nNoBoltsPerSide - 1) * dfHorizIntermDist +
                                      dfGaugeDist;
            var nPlateType =
                (int)Utils.getJointParameter(m_joint, "PlateType", (object)0);
            var dfPlateWidth =
                (double)Utils.getJointParameter(m_joint, "PlateWidth", (object)(dfBeamWidth + 30.0));
            double dfEhL = 0;
            double dfEhR = 0;
            switch (nPlateType)
            {
                case 3:
                case 2:
                case 0:
                    dfEhL = (dfPlateWidth - dfTotalHorizProject) / 2;
                    dfEhR = dfEhL;
                    break;
                default:
                    dfEhL = (dfBeamWidth - dfTotalHorizProject) / 2 +
                            (double)Utils.getJointParameter(m_joint, "ProjLeft", (object)15.0);
                    dfEhR = (dfBeamWidth - dfTotalHorizProject) / 2 +
                            (double)Utils.getJointParameter(m_joint, "ProjRight", (object)15.0);
                    break;
            }

            double dfMinValue;
            if (m_DesignSystem == DesignSystem.IS)
                dfMinValue = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 5.0);
            else
                dfMinValue = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 3.175);
            // The layout also passes when the larger edge distance equals the minimum within
            // Utils.Equals.
            if (dfMinValue > Math.Max(dfEhL, dfEhR) && !Utils.Equals(Math.Max(dfEhL, dfEhR), dfMinValue))
                currentResults = false;
            return currentResults;
        }
    }
}
