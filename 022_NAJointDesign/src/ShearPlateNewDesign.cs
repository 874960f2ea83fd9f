/*
 * Designs and checks a shear-plate connection between a main beam (input 0) and a secondary beam
 * (input 1), working as a module that the host drives through its interfaces. CheckJoint and
 * PresizeJoint both begin with setDefaultValues, which loads settings, per-load-case forces,
 * profile data and plate material into fields. They then derive the bolt pattern, cope sizes,
 * remaining web height and plate height at the main face. For every load case they run bolt,
 * plate, beam, coped-web, weld and axial checks, combine each returned status with |=, and write a
 * text summary plus an RTF or HTML detailed report. The presize variants enlarge bolt diameter,
 * plate thickness or weld size on scratch reports, write the accepted values back to the joint
 * parameters, and can make PresizeJoint repeat the whole pass. The helpers share mutable fields
 * such as cope dimensions, plate thickness and bolt diameter, so the call order inside the two
 * driver methods matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using JointDesignUtils;
using CheckState = JointDesignUtils.CheckState;
using NAJointDesign;
using AstDocReport;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace NAJointDesign

{
    /// <summary>
    /// Summary description for ShearPlate.

    /// </summary>
    /// 

    [Guid("6177001D-F882-4F8F-AA41-70DEB28C84FF")]
    [ComVisible(true)]

    public class ShearPlateNewDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension

    {
        //*****************************************

        //* Member Variables

        //*****************************************
        // default settings page

        UnitFormattableString m_UnitFormattableString;

        // joint to be designed
        StressModuleJoint m_joint;

        /// <summary>
        /// Dialog pages are created on demand by the GetUser* methods and disposed by FreeUserPages
        /// and FreeUserTorsorsPage; a null field means no page of that kind is alive.
        /// </summary>
        NAStandardDlg m_pSettingsPage;
        TorsorsDlg m_pTorsorsPage;
        SimpleTorsorsDlg m_SimpleTorsorsPage;

        //calculation standard
        NAStandard m_NAStandard;

        /// <summary>
        /// The design system, thread condition and report format fields are overwritten from joint
        /// data by setDefaultValues at the start of every check or presize run, so the constructor
        /// values only hold until that first run.
        /// </summary>
        DesignSystem m_DesignSystem;
        eBoltThreadCondition m_BoltThreadCondition;
        eDetailedReportFormat m_DetailedReportFormat;
        eTextReportFormat m_ConclusionReportFormat;
        eDisplayOptions m_DisplayOptions;

        /// <summary>
        /// Passed as UseElasticMethod to every bolt check; it comes from the configuration data and
        /// is then overridden by the joint's BoltCheckMethod entry.
        /// </summary>
        int m_nBoltCheckMethod;
        /// <summary>
        /// Uniform-load results stored by setDefaultValues from getBeamUniformLoadEffort (plastic,
        /// elastic and the value named VR).
        /// </summary>
        double TRPlastic;
        double TRElastic;
        double VR;
        /// <summary>
        /// Per-load-case data indexed by the case number: case name, shear V and axial P; the check
        /// loops run up to m_sCaseName.Length and index every array with that counter, so the
        /// arrays must be at least that long.
        /// </summary>
        string[] m_sCaseName; double[] m_dfV; double[] m_dfP;
        /// <summary>
        /// Forces projected by getCombinedForcesDataAtMain for each case; m_dfP_proj drives the
        /// axial check, and m_dfV_proj drives the beam, plate and coped-web checks.
        /// </summary>
        double[] m_dfP_proj; double[] m_dfV_proj;

        /// <summary>
        /// Cope sizes on the secondary beam, recomputed by computeCopeData on each run and set to
        /// zero when no cope applies; they feed the minimum web height, the bolt row offset and the
        /// coped-web check.
        /// </summary>
        double m_dfTopCopeLength, m_dfTopCopeDepth, m_dfBottomCopeLength, m_dfBottomCopeDepth;             //temporary values for calculations

        /// <summary>
        /// Depth of the secondary web left after both copes are removed, used by checkBeam; for
        /// example, a height of 300 with a top cope depth of 30 and no bottom cope gives 270.
        /// </summary>
        double m_dfSecBeamMinHeight;
        /// <summary>
        /// Plate height along the main member, used as the weld length on the main side; the
        /// drivers start it as the sum of the bolt row distances and computePlateHeightAtMainFace
        /// then adjusts or replaces it.
        /// </summary>
        double m_dfPlateHeightAtMainFace;

        /// <summary>
        /// Weld metal strength used by the weld checks and by the needed-throat estimates in the
        /// presize weld methods.
        /// </summary>
        double m_dfFEXX;
        /// <summary>
        /// Plate material: setDefaultValues first takes the default, and in check mode replaces it
        /// with the material of the created lug plate.
        /// </summary>
        Material m_PlateMaterial;

        /// <summary>
        /// Value exposed through the RecalculateSimpleMaxTorsor property; this class only stores
        /// it.
        /// </summary>
        int m_nRecalculateSimpleMaxTorsor;

        /// <summary>
        /// Selects the automatic shear value: 0 uses the VR result, any other value uses the
        /// plastic or elastic result, depending on the UFL type.
        /// </summary>
        int m_nDefaultUniformLoad;
        /// <summary>
        /// Hole tolerance added to the bolt diameter when hole sizes and default edge distances are
        /// built in getBoltPattern.
        /// </summary>
        double m_dfHoleTolerance;

        /// <summary>
        /// Working plate thickness and bolt diameter; the presize loops change them in place and
        /// copy the accepted values back to the joint parameters.
        /// </summary>
        double m_dfPlateThickness; double m_dfBoltDiameter;

        /// <summary>
        /// Set by presizePlate when it accepts a thicker plate; PresizeJoint keeps repeating the
        /// full pass while this is true.
        /// </summary>
        bool m_bRedoAllChecking;
        /// <summary>
        /// Weld sizes listed in the report summary; GenerateReportDescription clears the list, and
        /// only load case 0 adds to it, so each weld appears once per report.
        /// </summary>
        List<WeldInfo> m_WeldsThickness;
        /// <summary>
        /// Profile data for both beams, filled by setDefaultValues: index 0 is the main beam and
        /// index 1 the secondary beam.
        /// </summary>
        ProfileData[] m_ProfilesData;
        //*****************************************

        //* functions

        //*****************************************
        public ShearPlateNewDesign()
        {
            // Starting values only; every run resets these fields before reading them.
            m_dfTopCopeLength = 0d; m_dfTopCopeDepth = 0d; m_dfBottomCopeLength = 0d; m_dfBottomCopeDepth = 0d;

            // Placeholder heights that CheckJoint and SetPresizeValues overwrite before any check
            // uses them.
            m_dfSecBeamMinHeight = 200d; m_dfPlateHeightAtMainFace = 150d;

            // Weld strength used until setDefaultValues derives it from the electrode setting.
            m_dfFEXX = 413.685;

            m_DesignSystem = DesignSystem.METRIC;
            m_NAStandard = NAStandard.LRFD;

            m_DetailedReportFormat = eDetailedReportFormat.eDRF_rtf;
            m_ConclusionReportFormat = eTextReportFormat.eTRF_conclusionOnly;
            m_DisplayOptions = eDisplayOptions.EDOFormulaFromString;

            m_nBoltCheckMethod = 0;

            m_nRecalculateSimpleMaxTorsor = 0;

            // One-element arrays so the per-case fields are not null before setDefaultValues
            // replaces them.
            m_dfV = new double[1]; m_dfP = new double[1]; m_dfP_proj = new double[1]; m_dfV_proj = new double[1]; m_sCaseName = new String[1];

            m_nDefaultUniformLoad = 0;

            m_BoltThreadCondition = eBoltThreadCondition.BOLTS_THREADS_NONE;

            m_dfHoleTolerance = 0d;

            // Starting plate thickness and bolt diameter; setDefaultValues replaces them with the
            // defaults or the joint parameters.
            m_dfPlateThickness = 10d; m_dfBoltDiameter = 16d;

            m_WeldsThickness = new List<WeldInfo>();
        }

        // get the current joint

        public StressModuleJoint Joint
        { get { return m_joint; } set { m_joint = value; } }

        // get the module name from the ini file

        public string ModuleName
        { get { return "NA Design"; } }

        // get the standard
        public string Standard
        { get { return "Standard"; } set { } }

        // check if the design engine is availible

        public bool DesignEngineAvailable()
        { return true; }

        // check if the joint type is covered by the design module

        // if not everything is covered, better use the ExportJoint function than CheckData
        public eJointStatus ExportJoint()
        {
            // Export is not supported, which matches GetProcessingModes reporting export as
            // unavailable.
            return eJointStatus.STATUS_NOT_DONE;
        }

        // initializes the design module specific data

        public void InitializeDesignModuleData()
        {
            // Without a joint there is nothing to initialize.
            if (m_joint == null) return;

            // Delegates the setup of the module data on the joint to the shared utility and passes
            // this module as the owner.
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        //frees the dynamicaly created property pages
        public void FreeUserPages()
        {
            // Each page is disposed and its field set to null, so calling this twice does no harm
            // and a later GetUserPages or GetUserSettingsPages call builds fresh pages.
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

        //frees the dynamicaly created page for loads
        public void FreeUserTorsorsPage()
        {
            // Same dispose-and-clear pattern for the load page created by GetUserTorsorsPage.
            if (m_SimpleTorsorsPage != null)
            {
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }

        /// <summary>
        /// Returns a fixed feature name and reports success on every call.
        /// </summary>
        public bool GetFeatureName(ref string FeatureName)
        {
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        /// <summary>
        /// No handling is needed for an invalid feature.
        /// </summary>
        public void InvalidFeature(int reserved) { }

        // get the name of the export file format

        public string GetExportName() { return ""; }

        // get the name of the import file format

        public string GetImportName() { return ""; }

        /// <summary>
        /// Builds the report path from the joint's module output name. A quick report is the .txt
        /// file. Otherwise the ReportFormat entry picks .rtf, and any other value gives .html. The
        /// method also stores that format in m_DetailedReportFormat.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            // Quick report names do not depend on the stored format.
            if (bQuickReportFilename) return m_joint.GetModuleOutputFileName(this) + ".txt";

            // The stored format is read with the host default as its fallback, so a joint without
            // that entry still resolves to a format.
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            // Only the RTF value maps to .rtf; any other integer falls through to the HTML branch.
            if (nReportFormat == (int)eDetailedReportFormat.eDRF_rtf) { m_DetailedReportFormat = eDetailedReportFormat.eDRF_rtf; return m_joint.GetModuleOutputFileName(this) + ".rtf"; }
            else { m_DetailedReportFormat = eDetailedReportFormat.eDRF_html; return m_joint.GetModuleOutputFileName(this) + ".html"; }
        }

        /// <summary>
        /// Reports the capabilities of this module: check and presize are offered, import and
        /// export are not.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable,
                                       out bool bPresizeAvailable,
                                       out bool bImportAvailable,
                                       out bool bExportAvailable,
                                       out bool bUseLoadCasesAvailable)
        {
            // These two flags are fixed and match CheckJoint and PresizeJoint being implemented
            // while ImportJoint and ExportJoint are not.
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;

            // Load cases count as available only when the AutomaticValues entry is 0. If reading
            // or casting that entry throws, the entry is set to 1 and load cases are still
            // reported as available.
            try { bUseLoadCasesAvailable = (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0; }
            catch (Exception) { bUseLoadCasesAvailable = true; Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues"); }
        }

        /// <summary>
        /// Creates the load dialog and gives its native window handle to the host through a rule
        /// page built by the joint.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet,
                                 PropertySheetData pPropSheetData)
        {
            // A new dialog is created on every call; FreeUserPages disposes the previous one.
            m_pTorsorsPage = new TorsorsDlg(false);
            m_pTorsorsPage.setJoint(this);

            // The rule page carries the dialog's handle and a numeric title.
            RulePage pNewPage = m_joint.CreateRulePage();
            pNewPage.title = 88136;
            // Reading Handle forces the dialog's window to be created so the host can embed it.
            pNewPage.hWnd = m_pTorsorsPage.Handle.ToInt32();
            pagesRet.Add(pNewPage);
        }

        /// <summary>
        /// Builds the settings page in the same way as GetUserPages, using the standards dialog.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet,
                                         PropertySheetData pPropSheetData)
        {
            // The sheet prompt and the page title take the same numeric value.
            pPropSheetData.SheetPrompt = 88140;

            // Kept in m_pSettingsPage so FreeUserPages can dispose it later.
            m_pSettingsPage = new NAStandardDlg(false);
            m_pSettingsPage.setJoint(this);

            RulePage pNewPage = m_joint.CreateRulePage();
            pNewPage.title = 88140;
            pNewPage.hWnd = m_pSettingsPage.Handle.ToInt32();

            pagesSettingsRet.Add(pNewPage);
        }

        /// <summary>
        /// Fills the host's existing page with the simple load dialog's handle instead of adding a
        /// new page.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            // Stored in m_SimpleTorsorsPage so FreeUserTorsorsPage can dispose it.
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();

        }

        // import the joint
        public eJointStatus ImportJoint()
        {
            // Import is not supported, which matches GetProcessingModes.
            return eJointStatus.STATUS_NOT_DONE;
        }

        /// <summary>
        /// Starts a new report in the joint's units and resets the state that belongs to one
        /// report. Callers must run it before anything reads GenericString, because this is where
        /// the formatter behind that property is created.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            // Clearing here keeps weld entries from an earlier pass of PresizeJoint out of the new
            // report.
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["ShearPlate_ReportTitle"];

            // GenericString returns this field, and addLoadingCases and setConnectionCappacity use
            // it right after this method.
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            // Any standard other than LRFD gets the ASD subtitle.
            if (m_NAStandard == NAStandard.LRFD) Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["ShearPlate_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        /// <summary>
        /// Runs the full design check on the current parameters and writes the report files. The
        /// result is the OR of every check status, or STATUS_NOT_DONE when the joint lacks two
        /// inputs or the input forces fail validation.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus nJointStatus = eJointStatus.STATUS_NOT_DONE;

            // Exactly two inputs are needed: index 0 is read as the main beam and index 1 as the
            // secondary beam throughout.
            if (m_joint.InputObjects.Count != 2) return eJointStatus.STATUS_NOT_DONE;
            nJointStatus = eJointStatus.STATUS_OK;

            // Get default data

            bool bUsedForChecking;

            // Loads forces, profile data and the created plate's material; every later step reads
            // fields set here.
            setDefaultValues(true, out bUsedForChecking);

            // One slot per load case, passed to addLoadingCases.
            double[] dfV_local = new double[m_sCaseName.Length];

            // get description of report

            JointDesignReport Report = GenerateReportDescription();

            // add connected elements description

            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });

            // Called with no arguments, in the same order as in PresizeJoint.
            UtilsBase.addForcesAtEdges();

            // add applied loads

            UtilsBase.addLoadingCases(Report, GenericString, dfV_local, m_dfP, m_dfV, m_sCaseName);

            // check if input forces were computed or not

            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName)) { return eJointStatus.STATUS_NOT_DONE; }

            // Add Project data & piturre at the beginning of the report
            UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);

            // Adds the detail pictures under the given picture set name, using the detailed report
            // format read by setDefaultValues.
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAShearPlateNew_NSAModule");

            RectangularBoltPattern BoltPattern;

            // Builds the pattern from the current bolt diameter without adding rows.
            getBoltPattern(out BoltPattern, false);

            // The starting plate height is the sum of all row distances in the pattern;
            // computePlateHeightAtMainFace then adjusts or replaces it depending on the plate type
            // and vertical layout.
            m_dfPlateHeightAtMainFace = BoltPattern.IntermedDistRows[0];
            for (int i = 1; i < BoltPattern.IntermedDistRows.Length; i++)
                m_dfPlateHeightAtMainFace += BoltPattern.IntermedDistRows[i];

            // Cope sizes must be ready before the minimum web height below and before the checks
            // that read the cope fields.
            computeCopeData();
            // True selects the check formulas, which subtract the corner size once per chamfer.
            computePlateHeightAtMainFace(true);
            double secondaryBeamHeight = m_ProfilesData[1].H;
            // The beam check uses this as the web depth that actually carries load.
            m_dfSecBeamMinHeight = secondaryBeamHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;

            // design/check each force

            int nNoHoriz = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            // These defaults (2 columns, 2 lines in group 1, 0 in group 2) match the ones used by
            // getBoltPattern and the other checks, so all of them see the same layout.
            int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            int nWeldLocationToSecBeam = (int)Utils.getJointParameter(m_joint, "WeldLocationToSecBeam", 0);
            // Each load case gets its own report section. Statuses are combined with |=, so a
            // non-OK bit set by any check in any case stays set in the final result.
            for (int csn = 0; csn < m_sCaseName.Length; csn++)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[csn]));

                Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                checkSecondaryBeamProfile(Report);

                // The bolt check is skipped when the plate has no bolt columns or no bolt lines,
                // which is the welded-only layout.
                if (nNoHoriz != 0 && (nNoLinesGr1 + nNoLinesGr2) != 0)
                {
                    // The pattern built above is used for every load case; check mode never
                    // changes it.
                    nJointStatus |= checkBolts(Report, BoltPattern, csn);
                }
                // Plate and beam checks run whether or not bolts exist; the plate check then uses
                // the weld length instead of the row distances.
                nJointStatus |= checkPlate(Report, BoltPattern, csn);
                nJointStatus |= checkBeam(Report, BoltPattern, csn);


                // The coped-web check runs only when at least one cope length is non-zero after
                // computeCopeData.
                if (!(Utils.Equals(m_dfTopCopeLength, 0d) &&
                    Utils.Equals(m_dfBottomCopeLength, 0d)))
                {
                    nJointStatus |= checkCopedBeamWebStrength(Report, csn);
                }


                // The weld to the main member is checked in every case, but the weld to the
                // secondary beam only when WeldLocationToSecBeam is non-zero.
                nJointStatus |= checkWeldOnMain(Report, csn);
                if (nWeldLocationToSecBeam != 0)
                {
                    nJointStatus |= checkWeldOnSecondary(Report, csn);
                }
                // The axial check needs a positive projected axial force that is not within
                // tolerance of zero, plus at least one bolt line and column.
                if (m_dfP_proj[csn] > 0 && !Utils.Equals(m_dfP_proj[csn], 0d) &&
                    nNoHoriz != 0 && (nNoLinesGr1 + nNoLinesGr2) != 0)
                {
                    nJointStatus |= checkAxialLoad(Report, BoltPattern, csn);
                }
            }

            // Summary steps run once after all load cases.
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            // Add connection summary
            UtilsBase.addConclusion(Report, nJointStatus);

            // The display option read by setDefaultValues decides how formulas appear in the
            // generated files.
            Report.SetDisplayFormula(m_DisplayOptions);
            // Generate check results

            if (m_ConclusionReportFormat == eTextReportFormat.eTRF_conclusionOnly) Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            // Generate detailed report

            if (m_DetailedReportFormat == eDetailedReportFormat.eDRF_rtf) Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else { Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html"); }
            // Returns the combined status; the report files have already been written.
            return nJointStatus;
        }

        /// <summary>
        /// Finds bolt diameter, plate thickness and weld sizes that pass the checks, writes them to
        /// the joint parameters and produces the report for the final sizes. Statuses are combined
        /// as in CheckJoint.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus nJointStatus = eJointStatus.STATUS_NOT_DONE;

            // Same two-input requirement as CheckJoint.
            if (m_joint.InputObjects.Count != 2) return eJointStatus.STATUS_NOT_DONE;
            nJointStatus = eJointStatus.STATUS_OK;

            // Get default data

            bool bUsedForChecking;

            // False keeps the default plate material, because created objects are not searched in
            // presize mode.
            setDefaultValues(false, out bUsedForChecking);

            // Without load cases there is nothing to size. checkInputForces still runs on a fresh
            // report, its return value is ignored, and the method returns STATUS_NOT_DONE.
            if (m_sCaseName.Length == 0)
            {
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, m_sCaseName);
                return eJointStatus.STATUS_NOT_DONE;
            }

            // One slot per load case for addLoadingCases, reused on every pass of the loop below.
            double[] dfV_local = new double[m_sCaseName.Length];
            RectangularBoltPattern BoltPattern;
            // Writes the starting sizes from the presize table, then builds the pattern, copes and
            // plate height from them.
            SetPresizeValues(out BoltPattern);

            // The loop below repeats while presizePlate accepts a thicker plate. Bolts are sized
            // before the plate in each case, so they were checked with the old thickness and need
            // another pass. For example, a plate that fails at 10 and passes at 11 sets the flag
            // once; the second pass starts at 11, passes right away and ends the loop.
            m_bRedoAllChecking = false;
            // Read once outside the loop; presizing does not change this parameter.
            int nWeldLocationToSecBeam = (int)Utils.getJointParameter(m_joint, "WeldLocationToSecBeam", 0);
            // run the check
            do
            {
                // Each pass starts clean, so the status and the flag reflect only the latest
                // sizes.
                m_bRedoAllChecking = false; nJointStatus = eJointStatus.STATUS_OK;

                // A new report per pass also clears the weld summary, so the files written by the
                // last pass show only final values.
                JointDesignReport Report = GenerateReportDescription();

                // add connected elements description

                UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });

                // The report-building steps repeat CheckJoint, except for the input-force
                // validation.
                UtilsBase.addForcesAtEdges();

                // add applied loads

                UtilsBase.addLoadingCases(Report, GenericString, dfV_local, m_dfP, m_dfV, m_sCaseName);

                // Add Project data & piturre at the beginning of the report
                UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);

                // Pictures are added on every pass, because each pass builds a new report.
                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAShearPlateNew_NSAModule");

                // Read inside the loop because presizeBolts can write Gr1NoLines back to the
                // joint.
                int nNoHoriz = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
                int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
                int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);

                // design/check each force

                for (int csn = 0; csn < m_sCaseName.Length; csn++)
                {
                    // Each load case sizes against its own forces; sizes accepted for one case
                    // become the starting point for the next, because they are written back to
                    // fields and joint parameters.
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[csn]));

                    // The secondary profile check does not feed the status.
                    Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
                    checkSecondaryBeamProfile(Report);

                    // Same bolt-presence condition as in CheckJoint.
                    if (nNoHoriz != 0 && (nNoLinesGr1 + nNoLinesGr2) != 0)
                    {
                        // Passed by ref because presizeBolts rebuilds the pattern with a larger
                        // diameter, and the following plate, beam and axial checks must use that
                        // pattern.
                        nJointStatus |= presizeBolts(Report, ref BoltPattern, csn);
                    }
                    // presizePlate grows m_dfPlateThickness in place, so the weld checks below in
                    // this case already see the new thickness.
                    nJointStatus |= presizePlate(Report, BoltPattern, csn);
                    // The beam and coped-web checks are not presized; they only report against the
                    // current sizes.
                    nJointStatus |= checkBeam(Report, BoltPattern, csn);

                    // Cope lengths come from SetPresizeValues and can be zeroed by
                    // checkCopedBeamWebStrength.
                    if (!(Utils.Equals(m_dfTopCopeLength, 0d) &&
                        Utils.Equals(m_dfBottomCopeLength, 0d)))
                    {
                        nJointStatus |= checkCopedBeamWebStrength(Report, csn);
                    }

                    // The weld presizers write their final sizes to WeldThickMainWeb and
                    // WeldThickAtSecBeam.
                    nJointStatus |= presizeWeldOnMain(Report, csn);
                    if (nWeldLocationToSecBeam != 0)
                    {
                        nJointStatus |= presizeWeldOnSecondary(Report, csn);
                    }
                    // Same positive-axial-force and bolt-presence conditions as in CheckJoint.
                    if (m_dfP_proj[csn] > 0 && !Utils.Equals(m_dfP_proj[csn], 0d) &&
                        nNoHoriz != 0 && (nNoLinesGr1 + nNoLinesGr2) != 0)
                    {
                        nJointStatus |= checkAxialLoad(Report, BoltPattern, csn);
                    }
                }

                // Capacity and weld summaries are written once per pass, after all cases.
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                // Add connection summary
                UtilsBase.addConclusion(Report, nJointStatus);

                // Every pass writes the report files, so the files left on disk come from the last
                // pass.
                Report.SetDisplayFormula(m_DisplayOptions);
                // Generate check results

                if (m_ConclusionReportFormat == eTextReportFormat.eTRF_conclusionOnly) Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

                // Generate detailed report

                if (m_DetailedReportFormat == eDetailedReportFormat.eDRF_rtf) Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else { Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html"); }

            } while (m_bRedoAllChecking);

            // Status of the last pass only.
            return nJointStatus;
        }

        // used only by AS for proper dialog displaying

        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            // Opens the parameters dialog modally, bound to this module; the read-only flag is
            // passed through.
            ShearPlateNewParametersDlg pDlg = new ShearPlateNewParametersDlg();
            pDlg.setJoint(this, bReadOnly);
            pDlg.ShowDialog();
        }


        /// <summary>
        /// Stores the value for the host; nothing in this class reads it.
        /// </summary>
        public int RecalculateSimpleMaxTorsor
        {
            get { return m_nRecalculateSimpleMaxTorsor; }
            set { m_nRecalculateSimpleMaxTorsor = value; }
        }

        /// <summary>
        /// Seeds the joint with table-based starting sizes and prepares the geometry that the
        /// presize checks need. Order matters: table values, then situation overrides, then cope
        /// data, then the pattern and plate height.
        /// </summary>
        private void SetPresizeValues(out RectangularBoltPattern BoltPattern)
        {
            double dMaxDiameter = 0d;
            double dMinThickness = 0d;
            double dfVerticalDistance = 0d;

            // Secondary beam depth, used for the minimum web height below.
            double dfSecBeamHeight = m_ProfilesData[1].H;
            int nNumberOfLines = 0;

            // Depth of the secondary beam mapped for the current design system; it is the key for
            // the presize table lookup.
            double mappedNominalDepth = Utils.getMappedNominalDepth((IBeam)m_joint.InputObjects[1], m_DesignSystem);

            // On a table hit the plate thickness, bolt diameter, vertical layout, set-out distance
            // and group 1 line count are written to the joint. On a miss the current joint values
            // stay.
            if (AstorJointsCalculation.Instance.getShearPlateGeneralPresizeValues(mappedNominalDepth, ref dMaxDiameter, ref dMinThickness, ref nNumberOfLines, ref dfVerticalDistance))
            {
                m_joint.SetJointParam(dMinThickness, "PlateThickness");
                m_dfPlateThickness = dMinThickness;

                m_joint.SetJointParam(dMaxDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dMaxDiameter;

                // Group 1 start distance, with a unit-dependent default taken from the pair 50 /
                // 50.8.
                double Gr1VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", Utils.getUnitDependentValue(m_joint, 50, 50.8));

                // Layout 0 makes VertSetOutDist the measure used for the vertical position.
                m_joint.SetJointParam(0, "VertLayout");
                // The set-out is the table's vertical distance minus the group 1 start distance;
                // for example, 100 and 50 give 50.
                m_joint.SetJointParam(dfVerticalDistance - Gr1VertStartDist, "VertSetOutDist");
                int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
                // Group 1 gets the table line count minus the group 2 lines, so the total matches
                // the table; for example, 4 lines with 1 in group 2 leaves 3 in group 1.
                m_joint.SetJointParam(nNumberOfLines - nNoLinesGr2, "Gr1NoLines");
            }

            // Runs after the table values, so the situation parameters can replace what was
            // written above.
            setSituationPresizeValues();

            // Read back because the situation step may have replaced the bolt diameter; the
            // current field value is the fallback.
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter);

            // Cope sizes are needed for the minimum web height on the next line.
            computeCopeData();

            // Same formula as in CheckJoint: the secondary depth minus both cope depths.
            m_dfSecBeamMinHeight = dfSecBeamHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;

            // The pattern is built after the diameter is final, so hole sizes and default edge
            // distances match it.
            getBoltPattern(out BoltPattern, false);
            m_dfPlateHeightAtMainFace = BoltPattern.IntermedDistRows[0];
            for (int i = 1; i < BoltPattern.IntermedDistRows.Length; i++)
                m_dfPlateHeightAtMainFace += BoltPattern.IntermedDistRows[i];
            // False selects the presize formulas, which subtract a single corner size instead of
            // one per chamfer.
            computePlateHeightAtMainFace(false);
        }

        /// <summary>
        /// Turns the plate height stored in m_dfPlateHeightAtMainFace (on entry, the sum of the row
        /// distances) into the usable height on the main member. The result depends on plate type
        /// 1–4, vertical layout 0–2 and whether this is a check or a presize; any other type or
        /// layout leaves the value unchanged.
        /// </summary>
        private void computePlateHeightAtMainFace(bool bUsedForCheck)
        {
            int nNoHoriz = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            int nNoChamfers = (int)Utils.getJointParameter(m_joint, "NoChamfers", 0);
            // Without bolts, the weld length parameter replaces the sum of row distances; the
            // plate-type branches below can still overwrite it.
            if (nNoHoriz == 0 || (nNoLinesGr1 + nNoLinesGr2) == 0)
            {
                // Fallback weld length when no bolts exist.
                m_dfPlateHeightAtMainFace = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100d);
            }
            // Main beam height and flange thickness bound the plate between the flanges.
            double _H = m_ProfilesData[0].H;
            double _Tf1 = m_ProfilesData[0].tf;

            // Corner size and set-out distance use unit-dependent defaults.
            double dfCornerSize = (double)Utils.getJointParameter(m_joint, "CornerSize", Utils.getUnitDependentValue(m_joint, 10, 12.7));
            double dfVertSetOutDist = (double)Utils.getJointParameter(m_joint, "VertSetOutDist", Utils.getUnitDependentValue(m_joint, 30, 25.4));
            double dfGr1VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", Utils.getUnitDependentValue(m_joint, 50, 50.8));

            int nPlateType = (int)Utils.getJointParameter(m_joint, "PlateType", 0);
            int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout", 0);
            int nPlateCornerFinish = (int)Utils.getJointParameter(m_joint, "PlateCornerFinish", 3);
            // Corner finish 0 takes the main profile's root radius as the corner size instead of
            // the parameter.
            if (nPlateCornerFinish == 0) { dfCornerSize = m_ProfilesData[0].R; }

            // The check branch subtracts the corner size once per chamfer; the presize branch
            // below subtracts it once (or twice for types 3 and 4), whatever the chamfer count.
            if (bUsedForCheck)
            {
                // Type 1 builds on the row distances; type 2 starts from the beam height; types 3
                // and 4 fill the web between the flanges.
                switch (nPlateType)
                {
                    case 1:
                        {
                            switch (nVertLayout)
                            {
                                case 0:
                                    // Layout 0 adds the set-out and removes the flange and
                                    // chamfers; for example, rows 250, set-out 30, flange 10, one
                                    // chamfer of 10 gives 250 + 30 − 20 = 260.
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace + dfVertSetOutDist - (_Tf1 + nNoChamfers * dfCornerSize);
                                    break;
                                case 1:
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace - dfGr1VertStartDist + dfVertSetOutDist - (_Tf1 + nNoChamfers * dfCornerSize);
                                    break;
                                case 2:
                                    // Layout 2 centres the bolt group: half the row sum plus half
                                    // the beam height, minus the flange and chamfers.
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace / 2d + _H / 2d - (_Tf1 + nNoChamfers * dfCornerSize);
                                    break;
                            }
                        }
                        break;
                    case 2:
                        {
                            switch (nVertLayout)
                            {
                                case 0:
                                    // Type 2 with layout 0 ignores the row distances: beam height
                                    // minus set-out, flange and chamfers; for example, 400 − 30 −
                                    // (10 + 10) = 350.
                                    m_dfPlateHeightAtMainFace = -dfVertSetOutDist + _H - (_Tf1 + nNoChamfers * dfCornerSize);
                                    break;
                                case 1:
                                    m_dfPlateHeightAtMainFace = dfGr1VertStartDist - dfVertSetOutDist + _H - (_Tf1 + nNoChamfers * dfCornerSize);
                                    break;
                                case 2:
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace / 2d + _H / 2d - (_Tf1 + nNoChamfers * dfCornerSize);
                                    break;
                            }
                        }
                        break;
                    case 3:
                        {
                            // Clear web height minus the chamfers; for example, height 400, flange
                            // 15 and two chamfers of 10 give 400 − 30 − 20 = 350.
                            m_dfPlateHeightAtMainFace = _H - 2 * _Tf1 - nNoChamfers * dfCornerSize; ;
                        }
                        break;
                    case 4:
                        {
                            m_dfPlateHeightAtMainFace = _H - 2 * _Tf1 - nNoChamfers * dfCornerSize; ;
                        }
                        break;
                }
            }
            else
            {
                // Presize formulas use exactly one corner size for types 1 and 2.
                switch (nPlateType)
                {
                    case 1:
                        {
                            switch (nVertLayout)
                            {
                                case 0:
                                    // Same as the check formula for layout 0 but with one corner
                                    // size; for example, 250 + 30 − (10 + 10) = 260.
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace + dfVertSetOutDist - (_Tf1 + dfCornerSize);
                                    break;
                                case 1:
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace - dfGr1VertStartDist + dfVertSetOutDist - (_Tf1 + dfCornerSize);
                                    break;
                                case 2:
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace / 2d + _H / 2d - (_Tf1 + dfCornerSize);
                                    break;
                            }
                        }
                        break;
                    case 2:
                        {
                            switch (nVertLayout)
                            {
                                case 0:
                                    m_dfPlateHeightAtMainFace = -dfVertSetOutDist + _H - (_Tf1 + dfCornerSize);
                                    break;
                                case 1:
                                    m_dfPlateHeightAtMainFace = dfGr1VertStartDist - dfVertSetOutDist + _H - (_Tf1 + dfCornerSize);
                                    break;
                                case 2:
                                    m_dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace / 2d + _H / 2d - (_Tf1 + dfCornerSize);
                                    break;
                            }
                        }
                        break;
                    case 3:
                        {
                            // Both corners are removed at full size; for example, 400 − 2·(15 +
                            // 10) = 350.
                            m_dfPlateHeightAtMainFace = _H - 2 * (_Tf1 + dfCornerSize);
                        }
                        break;
                    case 4:
                        {
                            m_dfPlateHeightAtMainFace = _H - 2 * (_Tf1 + dfCornerSize);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Checks the plate and bolts under the projected axial force. Any result other than eOk is
        /// reported as STATUS_SAFE.
        /// </summary>
        private eJointStatus checkAxialLoad(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double _tW1 = m_ProfilesData[1].tw;

            string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            // The same pattern is given for both connected parts; the plate thickness and material
            // and the secondary web thickness define the parts.
            AxialLoadCheck ALCheck = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, BoltPattern, m_dfPlateThickness, m_PlateMaterial, sBoltsStandard, sBoltsMaterial, _tW1);

            // Prying is not checked, and the plate is the object whose axial strength is checked.
            ALCheck.PryingCheck = false;
            ALCheck.ObjectStrengthOnAxialLoad = true;
            ALCheck.ObjectIsPlate = true;
            // A ChangeSide value above 1 counts two identical connecting objects; any other value
            // counts one.
            if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                ALCheck.NumberOfIdenticalConnObjs = 2;
            else ALCheck.NumberOfIdenticalConnObjs = 1;

            // The check receives only this case's projected axial force.
            if (ALCheck.Check(m_dfP_proj[nTorsorsIndex]) != CheckState.eOk) return eJointStatus.STATUS_SAFE;
            return eJointStatus.STATUS_OK;
        }

        /// <summary>
        /// Checks the weld between the plate and the main member against the resultant of shear and
        /// axial force. The weld length is the plate height at the main face.
        /// </summary>
        private eJointStatus checkWeldOnMain(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfWeldThick = (double)Utils.getJointParameter(m_joint, "WeldThickMainWeb",
                ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));

            // Weld length comes from computePlateHeightAtMainFace, which must have run first.
            double _dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace;
            int _nWeldCombiningMode = 1;
            int nWeldBetweenBearingLocation = -1;

            // Index 0 holds the plate and index 1 the main beam web, for both thickness and
            // tensile strength.
            double[] _thickness = new double[2];
            double[] _fu = new double[2];

            // The plate thickness is the working field, so in presize mode it already includes any
            // growth from presizePlate.
            _thickness[0] = m_dfPlateThickness; _thickness[1] = m_ProfilesData[0].tw;
            _fu[0] = m_PlateMaterial.Fu; _fu[1] = m_ProfilesData[0].Material.Fu;

            // Looks for the first created weld with one of the listed role names and reads its
            // combined-welding value.
            for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
            {
                string name = m_joint.CreatedObjects[i].RoleObject.Name.ToString();
                // The loop stops at the first match, so if several are present only the earliest
                // one counts.
                if (name == "Weld#10" || name == "Weld#12" || name == "Weld#13")
                {
                    nWeldBetweenBearingLocation = ((IWeld)m_joint.CreatedObjects[i]).IsCombiWelding();
                    break;
                }
            }
            // The mode becomes 2 when a matching weld exists and its IsCombiWelding result is not
            // −1; otherwise it stays 1.
            if (nWeldBetweenBearingLocation != -1)
            { _nWeldCombiningMode = 2; }

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);

            // NAJoints.ShearPlate selects the shear-plate rules inside the weld check; the final
            // false is the last constructor flag, which checkWeldOnSecondary sets from ChangeSide.
            WeldStrengthCheck WSCheck = new WeldStrengthCheck(NAJoints.ShearPlate,
                new UnitsManager(m_joint.Units), Report,
                m_NAStandard, m_DesignSystem, _dfPlateHeightAtMainFace, dfWeldThick, m_dfFEXX, _nWeldCombiningMode, _thickness, _fu, false);

            if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                WSCheck.NumberOfIdenticalConnObjs = 2;
            else WSCheck.NumberOfIdenticalConnObjs = 1;

            // The maximum-size limit is not checked for this weld.
            WSCheck.doCheckMaxWeldSize = false;
            // The force is the resultant √(V² + P²); for example, V = 30 and P = 40 give 50.
            eJointStatus nRetStatus = (WSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);
            // Only load case 0 adds to the weld summary, so each weld is listed once per report.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldCheckingOnMain"],
                    Thickness = dfWeldThick
                });
            }
            return nRetStatus;
        }
        /// <summary>
        /// Grows the main-member weld until it passes, trying at most 10 sizes on a scratch report.
        /// The accepted size is written to WeldThickMainWeb; if no size passes, the original is
        /// restored and reported.
        /// </summary>
        private eJointStatus presizeWeldOnMain(JointDesignReport Report, int nTorsorsIndex)
        {
            // Starts as not OK so the loop runs at least once.
            eJointStatus nJointStatus = eJointStatus.STATUS_NOT_DONE;

            double dfWeldThick = (double)Utils.getJointParameter(m_joint, "WeldThickMainWeb",
                ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));
            // Original size, restored when every attempt fails.
            double dfginWeldThick = dfWeldThick;

            double _dfPlateHeightAtMainFace = m_dfPlateHeightAtMainFace;
            // Unlike the check method, the presize uses combining mode 1 and does not look for
            // created welds.
            int _nWeldCombiningMode = 1;

            double[] _thickness = new double[2];
            double[] _fu = new double[2];

            _thickness[0] = m_dfPlateThickness; _thickness[1] = m_ProfilesData[0].tw;
            _fu[0] = m_PlateMaterial.Fu; _fu[1] = m_ProfilesData[0].Material.Fu;

            // Increase the weld size

            double dfNeededWeldThickness = 0.0d;
            // Estimates the throat needed to carry the resultant: R / (φ·mode·0.6·FEXX·cos45°·L)
            // for LRFD, or with Ω = 2 in the ASD branch. The ASD denominator uses 0.5 instead of
            // 0.75, so ASD needs 1.5 times the LRFD size for the same force.
            if (m_NAStandard == NAStandard.LRFD)
            {
                double dfPhiX = 0.75;
                // For example, R = 100000, FEXX = 413.685 and L = 200 give a denominator of about
                // 26326, so the needed size is about 3.8 in the same units.
                dfNeededWeldThickness = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) /
                    (dfPhiX * _nWeldCombiningMode * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * _dfPlateHeightAtMainFace);
            }
            else
            {
                // Ω divides the capacity, so for the same load this branch asks for a larger weld
                // than the LRFD branch.
                double dfOmegaX = 2.0;
                dfNeededWeldThickness = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) /
                    (_nWeldCombiningMode * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * _dfPlateHeightAtMainFace / dfOmegaX);
            }
            // The estimate only raises the starting size; a larger existing size is kept.
            if (dfWeldThick < dfNeededWeldThickness) { dfWeldThick = dfNeededWeldThickness; }

            // Counts attempts; the loop stops after 10 even if the weld still fails.
            int _nProccessIndex = 0;
            // Attempts are written to a scratch report so the real report gets only the final
            // chapter.
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"]; tempReport.AddLoadCase("");

            // Each attempt adds a chapter and resets the capacity, so the last chapter and
            // capacity describe the last size tried.
            while (nJointStatus != eJointStatus.STATUS_OK && _nProccessIndex < 10)
            {
                tempReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
                // Resetting keeps capacities from failed attempts out of the values copied to the
                // real report.
                tempReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WSCheck = new WeldStrengthCheck(NAJoints.ShearPlate,
                    new UnitsManager(m_joint.Units), tempReport,
                    m_NAStandard, m_DesignSystem, _dfPlateHeightAtMainFace, dfWeldThick, m_dfFEXX, _nWeldCombiningMode, _thickness, _fu, false);

                if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                    WSCheck.NumberOfIdenticalConnObjs = 2;
                else WSCheck.NumberOfIdenticalConnObjs = 1;

                WSCheck.doCheckMaxWeldSize = false;
                nJointStatus = (WSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);

                // On failure the size steps up by 1 in metric or 1.5875 otherwise; for example, in
                // metric a start of 4 that first passes at 7 takes 4 attempts.
                if (nJointStatus != eJointStatus.STATUS_OK)
                {
                    // The step is taken after the failed check, so on exit by count the size has
                    // already moved one step past the last size tried.
                    if (m_DesignSystem == DesignSystem.METRIC) dfWeldThick += 1;
                    else dfWeldThick += 1.5875;
                }

                _nProccessIndex++;
            }

            // When no attempt passed, the joint and the report fall back to the original size.
            if (nJointStatus != eJointStatus.STATUS_OK)
            {
                // Restores the joint parameter so a failed presize leaves the user's weld size in
                // place.
                m_joint.SetJointParam(dfginWeldThick, "WeldThickMainWeb");
                dfWeldThick = dfginWeldThick;

                tempReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
                tempReport.ConnectionCapacity.resetValues();
                // One more check at the original size, so the reported chapter and status describe
                // the size actually kept.
                WeldStrengthCheck WSCheck = new WeldStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), tempReport,
                    m_NAStandard, m_DesignSystem, _dfPlateHeightAtMainFace, dfginWeldThick, m_dfFEXX, _nWeldCombiningMode, _thickness, _fu, false);

                if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                    WSCheck.NumberOfIdenticalConnObjs = 2;
                else WSCheck.NumberOfIdenticalConnObjs = 1;

                WSCheck.doCheckMaxWeldSize = false;
                nJointStatus = (WSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);

            }
            else m_joint.SetJointParam(dfWeldThick, "WeldThickMainWeb");

            // Copies the capacity from the scratch report, then replaces the chapter just added to
            // the real report with the last scratch chapter.
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnMain"]);
            // Only the final attempt appears in the real report.
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];

            // As in the check method, only load case 0 records a summary entry.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldCheckingOnMain"],
                    Thickness = dfWeldThick
                });
            }
            return nJointStatus;
        }

        /// <summary>
        /// Checks the weld between the plate and the secondary beam. The weld length is the
        /// WeldLengthIfNoBolts parameter whether or not bolts exist.
        /// </summary>
        private eJointStatus checkWeldOnSecondary(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfWeldThick = (double)Utils.getJointParameter(m_joint, "WeldThickAtSecBeam",
                ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));

            // The weld length parameter is the only length source here, with a fallback of 100.
            double _dfPlateHeightAtSecBeam = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100d);
            int _nWeldCombiningMode = 1;

            int nWeldBetweenBearingLocation = -1;
            double[] _thickness = new double[2];
            double[] _fu = new double[2];

            _thickness[0] = m_dfPlateThickness; _thickness[1] = m_ProfilesData[1].tw;
            _fu[0] = m_PlateMaterial.Fu; _fu[1] = m_ProfilesData[1].Material.Fu;

            for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
            {
                string name = m_joint.CreatedObjects[i].RoleObject.Name.ToString();
                // Only one role name marks the weld used for the combined-welding check.
                if (name == "Weld#11")
                {
                    nWeldBetweenBearingLocation = ((IWeld)m_joint.CreatedObjects[i]).IsCombiWelding();
                    break;
                }
            }
            // Combining mode 2 when that weld exists and reports a value other than −1.
            if (nWeldBetweenBearingLocation != -1)
            { _nWeldCombiningMode = 2; }

            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);

            // True when ChangeSide is above 1, and passed as the last constructor argument of the
            // weld check.
            bool m_bGeginToTheEnd = false;
            // Two identical connecting objects when ChangeSide is above 1, otherwise one.
            int nChangeSide = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            if (nChangeSide > 1) { m_bGeginToTheEnd = true; }

            WeldStrengthCheck WSCheck = new WeldStrengthCheck(NAJoints.ShearPlate,
                new UnitsManager(m_joint.Units), Report,
                m_NAStandard, m_DesignSystem, _dfPlateHeightAtSecBeam, dfWeldThick, m_dfFEXX, _nWeldCombiningMode, _thickness, _fu, m_bGeginToTheEnd);

            // The same count is used here as in the plate and bolt checks.
            WSCheck.NumberOfIdenticalConnObjs = nChangeSide;

            // Resultant of shear and axial force, as for the main-member weld.
            eJointStatus nRetStatus = (WSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"],
                    Thickness = dfWeldThick
                });
            }
            return nRetStatus;
        }
        /// <summary>
        /// Presize counterpart of checkWeldOnSecondary: same estimate, step, attempt limit,
        /// fallback and report splicing as presizeWeldOnMain, but with the length from
        /// WeldLengthIfNoBolts and the result in WeldThickAtSecBeam.
        /// </summary>
        private eJointStatus presizeWeldOnSecondary(JointDesignReport Report, int nTorsorsIndex)
        {
            // Starts as not OK so at least one attempt runs.
            eJointStatus nJointStatus = eJointStatus.STATUS_NOT_DONE;

            double dfWeldThick = (double)Utils.getJointParameter(m_joint, "WeldThickAtSecBeam",
                ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness"));

            // Original size, restored if all attempts fail.
            double dfginWeldThick = dfWeldThick;

            // Same length source as the check method.
            double _dfPlateHeightAtSecBeam = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100d);
            int _nWeldCombiningMode = 1;

            double[] _thickness = new double[2];
            double[] _fu = new double[2];

            _thickness[0] = m_dfPlateThickness; _thickness[1] = m_ProfilesData[1].tw;
            _fu[0] = m_PlateMaterial.Fu; _fu[1] = m_ProfilesData[1].Material.Fu;

            // Increase the weld size
            double dfNeededWeldThickness = 0.0d;
            // Same needed-throat formula as presizeWeldOnMain, with the secondary weld length in
            // place of the plate height.
            if (m_NAStandard == NAStandard.LRFD)
            {
                double dfPhiX = 0.75;
                dfNeededWeldThickness = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) /
                                        (dfPhiX * _nWeldCombiningMode * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * _dfPlateHeightAtSecBeam);
            }
            else
            {
                double dfOmegaX = 2.0;
                dfNeededWeldThickness = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]) /
                                        (_nWeldCombiningMode * 0.6 * m_dfFEXX * Math.Cos(Math.PI / 4) * _dfPlateHeightAtSecBeam / dfOmegaX);
            }
            // Only raises the starting size.
            if (dfWeldThick < dfNeededWeldThickness) dfWeldThick = dfNeededWeldThickness;

            int _nProccessIndex = 0;

            // Computed once before the loop; every attempt uses the same flag and count.
            bool m_bGeginToTheEnd = false;
            int nChangeSide = (int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1 ? 2 : 1;
            if (nChangeSide > 1) { m_bGeginToTheEnd = true; }
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"]; tempReport.AddLoadCase("");
            // Up to 10 attempts, stepping 1 in metric or 1.5875 otherwise after each failure.
            while (nJointStatus != eJointStatus.STATUS_OK && _nProccessIndex < 10)
            {
                tempReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
                tempReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WSCheck = new WeldStrengthCheck(NAJoints.ShearPlate,
                    new UnitsManager(m_joint.Units), tempReport,
                    m_NAStandard, m_DesignSystem, _dfPlateHeightAtSecBeam, dfWeldThick, m_dfFEXX, _nWeldCombiningMode, _thickness, _fu, m_bGeginToTheEnd);

                WSCheck.NumberOfIdenticalConnObjs = nChangeSide;

                nJointStatus = (WSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);

                if (nJointStatus != eJointStatus.STATUS_OK)
                {
                    if (m_DesignSystem == DesignSystem.METRIC) dfWeldThick += 1;
                    else dfWeldThick += 1.5875;
                }

                _nProccessIndex++;
            }

            // Fallback: restore the original size in the joint and check once more at that size
            // for the report.
            if (nJointStatus != eJointStatus.STATUS_OK)
            {
                m_joint.SetJointParam(dfginWeldThick, "WeldThickAtSecBeam");
                dfWeldThick = dfginWeldThick;

                tempReport.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
                tempReport.ConnectionCapacity.resetValues();
                WeldStrengthCheck WSCheck = new WeldStrengthCheck(NAJoints.ShearPlate,
                    new UnitsManager(m_joint.Units), tempReport,
                    m_NAStandard, m_DesignSystem, _dfPlateHeightAtSecBeam, dfginWeldThick, m_dfFEXX, _nWeldCombiningMode, _thickness, _fu, m_bGeginToTheEnd);

                WSCheck.NumberOfIdenticalConnObjs = nChangeSide;

                nJointStatus = (WSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex])) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);
            }
            else m_joint.SetJointParam(dfWeldThick, "WeldThickAtSecBeam");

            // Only the last scratch chapter and its capacity reach the real report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnSecondary"]);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldCheckingOnSecondary"],
                    Thickness = dfWeldThick
                });
            }
            return nJointStatus;
        }

        /// <summary>
        /// Checks the secondary beam web against the projected shear, using the bolt pattern, the
        /// web and plate thicknesses and the remaining web depth.
        /// </summary>
        private eJointStatus checkBeam(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double _tP1 = m_dfPlateThickness;
            double _tW1 = m_ProfilesData[1].tw;

            Report.AddChapter(Prompts.Instance["JCheck_BeamChecking"]);

            // Uses the minimum web height, so computeCopeData must have run first.
            BeamStrengthCheck BSCheck = new BeamStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), Report,
                m_NAStandard, BoltPattern, m_DesignSystem, _tW1, _tP1, m_dfSecBeamMinHeight, m_ProfilesData[1].Material, true);

            // Vertical offset of the first bolt row from the top of the secondary web.
            BSCheck.BoltVerticalTopOffset = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
            // The horizontal offset is the negated distance between the secondary beam end and the
            // main face.
            BSCheck.BoltHorizontalLeftOffset = -getDistBtwSecBeamAndMainFace();

            // Any result other than eOk is reported as STATUS_SAFE.
            if (BSCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.STATUS_SAFE;
            }
            return eJointStatus.STATUS_OK;
        }

        /// <summary>
        /// Checks the coped secondary web against the projected shear. It needs the net elastic
        /// modulus of the coped section, measured where the secondary beam meets the main beam.
        /// </summary>
        private eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nTorsorsIndex)
        {
            string sMaterialName = m_ProfilesData[1].Material.MaterialName;

            double _C = getDistBtwSecBeamAndMainFace();
            double _h_w = m_ProfilesData[1].H;
            double _tW1 = m_ProfilesData[1].tw;

            // A cope type above 1 counts as no cope here; setting these shared fields to zero also
            // affects the cope-length test in the drivers for later load cases.
            int nTOP_COPE = (int)Utils.getJointParameter(m_joint, "TopCope", 0);
            int nBOTTOM_COPE = (int)Utils.getJointParameter(m_joint, "BottomCope", 0);

            // computeCopeData already zeroes these for types other than 0 and 1.
            if (nTOP_COPE > 1) { m_dfTopCopeDepth = 0d; m_dfTopCopeLength = 0d; }
            if (nBOTTOM_COPE > 1) { m_dfBottomCopeDepth = 0d; m_dfBottomCopeLength = 0d; }

            Report.AddChapter(Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);

            // Cope lengths and depths come from the shared fields after the zeroing above.
            CopedBeamWebStrengthCheck CBSCheck = new CopedBeamWebStrengthCheck(new UnitsManager(m_joint.Units),
                Report, m_NAStandard, sMaterialName, _C, m_dfTopCopeLength, m_dfBottomCopeLength, m_dfTopCopeDepth, m_dfBottomCopeDepth, _h_w, _tW1);

            // Gets the secondary beam's cut coordinate system at the main beam; its origin and Z
            // axis define the probe line used below.
            ICS3d beamToDraw = null;
            eBeamEnd eTempBeamEnd = default(eBeamEnd);
            ((IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref beamToDraw, ref eTempBeamEnd, true);
            // A line through the cut origin along its Z axis is intersected with the main beam
            // body.
            ILine3d LineOut = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
            LineOut.CreateFromVectorAndPoint(beamToDraw.Origin, beamToDraw.ZAxis);
            // The main beam body is used, not a section context.
            IPoint3dArray Pts = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eMainBodyContext).intersectWithLine(LineOut);
            // After sorting along Z, the last hit is the intersection farthest along that axis.
            Utils.SortPoints(ref Pts, beamToDraw.ZAxis);
            IPoint3d ins3dPt = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            ins3dPt.setFrom(beamToDraw.Origin);
            // Falls back to the cut origin when the line misses the main beam.
            if (Pts.Count != 0) { ins3dPt.setFrom(Pts[Pts.Count - 1]); }

            // Elastic modulus of the secondary beam with both cope depths removed, evaluated at
            // that point.
            CBSCheck.Snet = JointDesignUtils.ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[1], m_dfTopCopeDepth, m_dfBottomCopeDepth, ins3dPt);

            // Any result other than eOk is reported as STATUS_SAFE.
            if (CBSCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk) return eJointStatus.STATUS_SAFE;
            return eJointStatus.STATUS_OK;
        }

        /// <summary>
        /// Checks the plate against the projected shear. The plate length is the sum of the bolt
        /// row distances, or the weld length when there are no bolts.
        /// </summary>
        private eJointStatus checkPlate(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double _tW1 = m_ProfilesData[1].tw; double _L1 = 0;

            int nNoHoriz = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            // No columns or no lines means a welded-only plate, so the weld length parameter gives
            // the plate length.
            if (nNoHoriz == 0 || (nNoLinesGr1 + nNoLinesGr2) == 0)
            {
                _L1 = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100d);
            }
            else { for (int i = 0; i < BoltPattern.IntermedDistRows.Length; i++) { _L1 += BoltPattern.IntermedDistRows[i]; } }

            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            // Plate thickness is the working field, which presizePlate may have raised in an
            // earlier case or pass.
            PlateStrengthCheck SPCheck = new PlateStrengthCheck(new UnitsManager(m_joint.Units), Report,
                m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, _tW1, _L1, m_PlateMaterial);
            // Two identical plates when ChangeSide is above 1.
            if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                SPCheck.NumberOfIdenticalConnObjs = 2;
            else SPCheck.NumberOfIdenticalConnObjs = 1;

            // Any result other than eOk is reported as STATUS_SAFE.
            if (SPCheck.Check(m_dfV_proj[nTorsorsIndex]) != CheckState.eOk) return eJointStatus.STATUS_SAFE;
            return eJointStatus.STATUS_OK;
        }
        /// <summary>
        /// Thickens the plate until the plate check passes, with at most 10 attempts. It writes the
        /// accepted thickness to the joint and flags a redo of the whole pass when the thickness
        /// changed.
        /// </summary>
        private eJointStatus presizePlate(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Starts as not OK so the loop runs at least once.
            eJointStatus nJointStatus = eJointStatus.STATUS_NOT_DONE;
            // Keeps the original thickness for the fallback and for detecting a change.
            double _dfPlateThickness, _tW1; _dfPlateThickness = m_dfPlateThickness; _tW1 = m_ProfilesData[1].tw;

            double _L1 = 0;

            int nNoHoriz = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            // The plate length is computed as in checkPlate.
            if (nNoHoriz == 0 || (nNoLinesGr1 + nNoLinesGr2) == 0)
            {
                _L1 = (double)Utils.getJointParameter(m_joint, "WeldLengthIfNoBolts", 100d);
            }
            else { for (int i = 0; i < BoltPattern.IntermedDistRows.Length; i++) { _L1 += BoltPattern.IntermedDistRows[i]; } }

            int _nProccessIndex = 0;
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"]; tempReport.AddLoadCase("");
            // The shared field m_dfPlateThickness grows directly, so the checks that follow in
            // this pass see the new value.
            while (nJointStatus != eJointStatus.STATUS_OK && _nProccessIndex < 10)
            {
                tempReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                tempReport.ConnectionCapacity.resetValues();
                PlateStrengthCheck SPCheck = new PlateStrengthCheck(new UnitsManager(m_joint.Units), tempReport,
                    m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, _tW1, _L1, m_PlateMaterial);

                nJointStatus = (SPCheck.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);

                if (nJointStatus != eJointStatus.STATUS_OK)
                {
                    // Steps 1 in metric or 1.5875 otherwise; for example, a plate that fails at 10
                    // and passes at 11 takes 2 attempts and ends at 11.
                    if (m_DesignSystem == DesignSystem.METRIC) m_dfPlateThickness += 1;
                    else m_dfPlateThickness += 1.5875;
                }

                _nProccessIndex++;
            }

            // After 10 failures the original thickness is restored in both the joint and the
            // field, and checked once more for the report.
            if (nJointStatus != eJointStatus.STATUS_OK)
            {
                // Restoring the field matters, because later bolt and weld checks read it.
                m_joint.SetJointParam(_dfPlateThickness, "PlateThickness"); m_dfPlateThickness = _dfPlateThickness;
                tempReport.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
                tempReport.ConnectionCapacity.resetValues();
                PlateStrengthCheck SPCheck = new PlateStrengthCheck(new UnitsManager(m_joint.Units), tempReport,
                    m_NAStandard, BoltPattern, m_DesignSystem, m_dfPlateThickness, _tW1, _L1, m_PlateMaterial);
                nJointStatus = (SPCheck.Check(m_dfV_proj[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE);
            }
            else
            {
                // The accepted thickness is saved to the joint parameter.
                m_joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
                // A changed thickness sets the redo flag so PresizeJoint repeats the pass with the
                // new thickness from the start; an unchanged thickness lets the loop end.
                if (!Utils.Equals(m_dfPlateThickness, _dfPlateThickness))
                {
                    m_bRedoAllChecking = true;
                }
            }

            // Only the last scratch chapter and its capacity are copied into the real report.
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];

            return nJointStatus;
        }

        /// <summary>
        /// Checks the bolts in shear and bearing on the plate and the secondary web, using this
        /// case's resultant and projected forces and the angle of the combined force.
        /// </summary>
        private eJointStatus checkBolts(JointDesignReport Report, RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Index 0 holds the plate and index 1 the secondary web.
            double[] _F1FU = new double[2]; double[] _thickness = new double[2];

            _thickness[0] = m_dfPlateThickness; _thickness[1] = m_ProfilesData[1].tw;
            _F1FU[0] = m_PlateMaterial.Fu; _F1FU[1] = m_ProfilesData[1].Material.Fu;

            // Here the variable holds the number of identical connecting objects: 2 when
            // ChangeSide is above 1.
            int _nWeldCombiningMode = 1;
            if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                _nWeldCombiningMode = 2;

            double dfAngle = 0;
            // BoltsAlignment 0 computes the force angle with the flag false; any other value uses
            // true.
            if ((int)Utils.getJointParameter(m_joint, "BoltsAlignment", 0) == 0)
            {
                Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfAngle);
            }
            else
            {
                Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfAngle);
            }

            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            // The false argument is the same constructor flag that presizeBolts passes.
            BoltStrengthCheck BSCheck = new BoltStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units), Report,
                m_NAStandard, m_DesignSystem, BoltPattern, _F1FU, _thickness, false, dfAngle);

            // Index 1 offsets place the secondary beam relative to the bolt group; the plate at
            // index 0 has no offset.
            BSCheck.BoltVerticalTopOffset[0] = 0; BSCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
            // Horizontal offset of the secondary beam is the negated end distance from the main
            // face.
            BSCheck.BoltHorizontalLeftOffset[0] = 0; BSCheck.BoltHorizontalLeftOffset[1] = -getDistBtwSecBeamAndMainFace();
            BSCheck.ThreadCondition = m_BoltThreadCondition;
            BSCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            BSCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            BSCheck.NumberOfIdenticalConnObjs = _nWeldCombiningMode;
            // Elastic or other bolt method, as read by setDefaultValues.
            BSCheck.UseElasticMethod = m_nBoltCheckMethod;
            // When the axial force is zero or compressive, only shear is considered.
            if (m_dfP[nTorsorsIndex] < 0 || Utils.Equals(m_dfP[nTorsorsIndex], 0d)) BSCheck.OnlyShearForceExists = true;
            // Passes the resultant, both projected forces and the raw shear; any result other than
            // eOk is reported as STATUS_SAFE.
            if (BSCheck.Check(Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]), m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) != CheckState.eOk)
            {
                return eJointStatus.STATUS_SAFE;
            }
            return eJointStatus.STATUS_OK;
        }
        /// <summary>
        /// Moves up through the available bolt diameters until the bolt check passes or no larger
        /// diameter exists. The rebuilt pattern goes back to the caller through ref, and the final
        /// diameter is written to the joint.
        /// </summary>
        private eJointStatus presizeBolts(JointDesignReport Report, ref RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            // Starts as STATUS_SAFE so the loop runs at least once.
            eJointStatus nJointStatus = eJointStatus.STATUS_SAFE;
            double[] _F1FU = new double[2]; double[] _thickness = new double[2];
            // Group 1 line count read at the start and written back if sizing fails.
            int nGr1NoLines = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            // Original diameter, restored when no diameter passes.
            double _nBoltDiameter = m_dfBoltDiameter;
            int nBoltAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment", 0);

            string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet", ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));

            _thickness[0] = m_dfPlateThickness; _thickness[1] = m_ProfilesData[1].tw;
            _F1FU[0] = m_PlateMaterial.Fu; _F1FU[1] = m_ProfilesData[1].Material.Fu;

            int _nWeldCombiningMode = 1;
            if ((int)Utils.getJointParameter(m_joint, "ChangeSide", 0) > 1)
                _nWeldCombiningMode = 2;
            // Cleared by getNextAvailableBoltDiameter when there is no next size, which ends the
            // loop.
            bool bPresizeThickness = true;
            double dfAngle = 0;
            if (nBoltAlignment == 0)
            {
                Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], false, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfAngle);
            }
            else
            {
                Utils.getCombinedForcesAngleAtSecondary((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], true, m_dfP[nTorsorsIndex], m_dfV[nTorsorsIndex], out dfAngle);
            }

            // The variable named M holds the resultant √(V² + P²), and N holds the axial force of
            // this case.
            double M = Math.Sqrt(m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex] + m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex]);
            double N = m_dfP[nTorsorsIndex];

            // Attempts go to a scratch report, so the real report gets only the final chapter.
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"]; tempReport.AddLoadCase("");
            // Runs until a check passes or the diameter list runs out.
            while (!(nJointStatus == eJointStatus.STATUS_OK) && bPresizeThickness)
            {
                // Rebuilt from m_dfBoltDiameter on every attempt, so hole sizes and default edge
                // distances follow the new diameter.
                getBoltPattern(out BoltPattern, false);
                tempReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                tempReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck BSCheck = new BoltStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units),
                    tempReport, m_NAStandard, m_DesignSystem, BoltPattern, _F1FU, _thickness, false, dfAngle);
                // Marks this check as a sizing run, unlike checkBolts.
                BSCheck.UsedForChecking = false;

                BSCheck.BoltVerticalTopOffset[0] = 0; BSCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
                BSCheck.BoltHorizontalLeftOffset[0] = 0; BSCheck.BoltHorizontalLeftOffset[1] = -getDistBtwSecBeamAndMainFace();
                BSCheck.ThreadCondition = m_BoltThreadCondition;
                BSCheck.BoltStandard = sBoltsStandard;
                BSCheck.BoltMaterial = sBoltsMaterial;
                BSCheck.NumberOfIdenticalConnObjs = _nWeldCombiningMode;
                BSCheck.UseElasticMethod = m_nBoltCheckMethod;

                // Zero or compressive axial force means shear only, as in checkBolts.
                if (N < 0 || Utils.Equals(N, 0d)) BSCheck.OnlyShearForceExists = true;
                nJointStatus = BSCheck.Check(M, m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE;

                // A failure moves to the next available diameter and saves it to the joint and the
                // field, and the next attempt rebuilds the pattern from it.
                if (nJointStatus != eJointStatus.STATUS_OK)
                {
                    double dfBoltDiaBefore = m_dfBoltDiameter;
                    // For example, 16 fails and the next available size is 20; if 20 passes, 20 is
                    // kept.
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltsStandard, sBoltsSet, sBoltsMaterial, dfBoltDiaBefore, out bPresizeThickness);
                    m_joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
                    m_dfBoltDiameter = BoltPattern.BoltDiameter;
                }
            }

            // When sizing fails, the original diameter and group 1 line count are restored and
            // checked once more for the report.
            if (nJointStatus != eJointStatus.STATUS_OK)
            {
                m_joint.SetJointParam(_nBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = _nBoltDiameter;

                // Restores the line count read at entry.
                m_joint.SetJointParam(nGr1NoLines, "Gr1NoLines");
                BoltPattern.BoltDiameter = m_dfBoltDiameter;
                getBoltPattern(out BoltPattern, false);
                tempReport.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                tempReport.ConnectionCapacity.resetValues();
                BoltStrengthCheck BSCheck = new BoltStrengthCheck(NAJoints.ShearPlate, new UnitsManager(m_joint.Units),
                    tempReport, m_NAStandard, m_DesignSystem, BoltPattern, _F1FU, _thickness, false, dfAngle);

                BSCheck.UsedForChecking = false;
                BSCheck.BoltVerticalTopOffset[0] = 0; BSCheck.BoltVerticalTopOffset[1] = getBoltRowsStartDistOffsetToSecBeam(BoltPattern);
                BSCheck.BoltHorizontalLeftOffset[0] = 0; BSCheck.BoltHorizontalLeftOffset[1] = -getDistBtwSecBeamAndMainFace();
                BSCheck.ThreadCondition = m_BoltThreadCondition;
                BSCheck.BoltStandard = sBoltsStandard;
                BSCheck.BoltMaterial = sBoltsMaterial;
                BSCheck.NumberOfIdenticalConnObjs = _nWeldCombiningMode;
                BSCheck.UseElasticMethod = m_nBoltCheckMethod;

                if (N < 0 || Utils.Equals(N, 0d)) BSCheck.OnlyShearForceExists = true;
                nJointStatus = BSCheck.Check(M, m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) == CheckState.eOk ? eJointStatus.STATUS_OK : eJointStatus.STATUS_SAFE;
            }
            else
            {
                // On success the diameter of the passing pattern is stored in the field and the
                // joint.
                m_dfBoltDiameter = BoltPattern.BoltDiameter;
                m_joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
            }

            // Copies the capacity from the scratch report and replaces the newly added real
            // chapter with the last scratch chapter.
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];
            return nJointStatus;
        }
        /// <summary>
        /// Vertical distance from the top of the secondary web (below any top cope) to the first
        /// bolt row. Layouts 0–2 have simple formulas. For a skewed alignment, the distance is
        /// recomputed from the model geometry.
        /// </summary>
        private double getBoltRowsStartDistOffsetToSecBeam(RectangularBoltPattern BoltPattern)
        {
            // Stays 0 for a vertical layout other than 0, 1 or 2, unless the skewed branch sets
            // it.
            double Delta = 0.0; var secBeamHeight = m_ProfilesData[1].H;

            int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            // The group 1 start distance falls back to 50 here.
            double dfGr1VertStartDist = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", 50d);
            int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout", 0);
            double dfVertSetOutDist = (double)Utils.getJointParameter(m_joint, "VertSetOutDist", Utils.getUnitDependentValue(m_joint, 30, 25.4));
            int nBoltsAlignment = (int)Utils.getJointParameter(m_joint, "BoltsAlignment", 0);
            int nPlateDimensionsOption = (int)Utils.getJointParameter(m_joint, "PlateDimensions", 0);
            // The vertical layout decides how the bolt group is placed on the secondary web.
            switch (nVertLayout)
            {
                // Layout 0: the set-out minus the top cope depth; for example, 30 − 20 = 10.
                case 0:
                    {
                        // Layout 0 leaves the start distance out.
                        Delta = dfVertSetOutDist - m_dfTopCopeDepth;
                    }
                    break;
                case 1:
                    {
                        // Layout 1 also subtracts the pattern's top edge distance.
                        Delta = dfVertSetOutDist - BoltPattern.evT - m_dfTopCopeDepth;
                    }
                    break;
                case 2:
                    {
                        // Layout 2 centres the rows on the beam depth; for example, depth 400,
                        // spacing 75, 3 lines, edge 50 and no cope give 200 − 75 − 50 = 75.
                        Delta = secBeamHeight / 2 - BoltPattern.sv * (nNoLinesGr1 - 1) / 2 - BoltPattern.evT - m_dfTopCopeDepth;
                    }
                    break;
                // Any other layout leaves the offset at 0.
                default: break;
            }

            // For skewed bolt alignment with PlateDimensions 0, the offset is recomputed from the
            // geometry, replacing the layout result above.
            if (nBoltsAlignment == 1 && nPlateDimensionsOption == 0)
            {
                // Angle between the secondary beam axis and the main beam's Y or Z axis, chosen by
                // the rotation test.
                double dfAngle = 1;
                var mainBeam = (IBeam)m_joint.InputObjects[0]; // main beam
                var secBeam = (IBeam)m_joint.InputObjects[1]; // sec beam

                bool isRotated;
                // The rotation flag decides which main beam axis is measured against the secondary
                // axis.
                Utils.isMainBeamRotated(mainBeam, secBeam, out isRotated, true);

                IVector3d axis = secBeam.PhysicalCSMid.XAxis;
                // A rotated main beam measures against its Y axis; otherwise against its Z axis.
                if (isRotated)
                {
                    dfAngle = mainBeam.PhysicalCSMid.YAxis.GetAngle(axis);
                }
                else
                {
                    dfAngle = mainBeam.PhysicalCSMid.ZAxis.GetAngle(axis);
                }

                // Horizontal gap from the main face to the secondary end, extended by the top cope
                // length.
                double distCut = getDistBtwSecBeamAndMainFace();
                double tanAlpha = Math.Abs(Math.Tan(dfAngle));
                double cosAlpha = Math.Abs(Math.Cos(dfAngle));

                // 1 Added top cope distance to the distance btw main and sec beams
                distCut = distCut + m_dfTopCopeLength;

                // Replaces a near-zero cosine with 1 to avoid dividing by zero in the set-out
                // projection.
                if (cosAlpha < 0.000001)
                {
                    cosAlpha = 1;
                }
                // Starts from the top cope depth; the geometry below adds a signed correction.
                double noEffectTolDist = 0; double noCopeTopCopeDepth = m_dfTopCopeDepth;

                // The set-out is projected along the skew; for example, gap 20, tan 0.5 and cos
                // 0.894 with set-out 30 give 10 + 33.6 ≈ 43.6.
                if (nVertLayout == 0)
                {
                    // Layout 0 projects the whole set-out distance.
                    noEffectTolDist = distCut * tanAlpha + dfVertSetOutDist / cosAlpha;
                }
                else
                {
                    // Other layouts first subtract the group 1 start distance from the set-out.
                    noEffectTolDist = distCut * tanAlpha + (dfVertSetOutDist - dfGr1VertStartDist) / cosAlpha;
                }

                ICS3d beamCS = null;
                eBeamEnd eTempBeamEnd = default(eBeamEnd);
                // Cut coordinate system of the secondary beam at the main beam; its Z axis gives
                // the secondary direction.
                secBeam.getCutOuterCS(true, mainBeam, -1, ref beamCS, ref eTempBeamEnd, true);

                // The top-section plane sits at the gap plus half the main web thickness, measured
                // from the main beam origin along its Y axis.
                IPlane topSectionPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
                IPlane innerSecBeamSidePlane = (IPlane)new DSCGEOMCOMLib.planeClass();

                IPoint3d insPt = mainBeam.PhysicalCSMid.Origin;
                IVector3d secBeamAxis = beamCS.ZAxis;
                IVector3d mainBeamYAxis = mainBeam.PhysicalCSMid.YAxis;
                // Y is flipped when it points the same way as the secondary axis, so the offset
                // goes toward the secondary side.
                if (mainBeamYAxis.IsCodirectionalWithTol(secBeamAxis, 0.1)) { mainBeamYAxis.Multiply(-1); }
                mainBeamYAxis.Normalize();
                // The vector is scaled to the offset distance and used both to move the point and
                // as the plane normal.
                mainBeamYAxis.Multiply(distCut + m_ProfilesData[0].tw * 0.5);
                insPt.Add(mainBeamYAxis);
                // This plane is used to project the secondary origin onto the plane of the main
                // web face.
                topSectionPlane.CreateFromPointAndNormal(insPt, mainBeamYAxis);

                ILine3d mainBeamDirectionLine = (ILine3d)new DSCGEOMCOMLib.Line3dClass();

                IVector3d direction = mainBeam.PhysicalCSMid.ZAxis;

                // Up direction at the top of the secondary beam, projected into its bearing plane.
                IVector3d tempUp; getDirection4Top(mainBeam, secBeam, out tempUp);

                // The main Z axis is flipped when it is more than 45° from that up direction, so
                // the direction points upward.
                if (direction.GetAngle(tempUp) > (45.0 / 180.0 * Math.PI)) { direction.Multiply(-1); }

                // Vertical probe line through the main beam origin.
                mainBeamDirectionLine.CreateFromVectorAndPoint(mainBeam.PhysicalCSMid.Origin, direction);

                try
                {
                    // Intersects the probe with the main beam's top-section body; if the modeler
                    // throws, the catch block approximates the same result with simpler geometry.
                    IPoint3dArray arr = mainBeam.getAstModeler(eBodyContext.eTopSectionBodyContext).intersectWithLine(mainBeamDirectionLine);
                    Utils.SortPoints(ref arr, direction);

                    // With no hit, the cope depth keeps its uncorrected value.
                    if ((int)arr.Count > 0)
                    {
                        // The first hit after sorting defines a plane normal to the up direction.
                        innerSecBeamSidePlane.CreateFromPointAndNormal(arr[0], direction);

                        // 3 Add top cope distance if it exists
                        IPoint3d secBeamOrigin = secBeam.PhysicalCSMid.Origin;
                        // The secondary origin is moved onto the top-section plane before the
                        // second probe.
                        secBeamOrigin.orthoProject(topSectionPlane);
                        // Uses the secondary beam's bottom-section body.
                        var tempMod = secBeam.getAstModeler(eBodyContext.eBottomSectionBodyContext);
                        mainBeamDirectionLine.CreateFromVectorAndPoint(secBeamOrigin, direction);
                        // Intersects a vertical line through the projected origin with that body.
                        arr = tempMod.intersectWithLine(mainBeamDirectionLine);
                        Utils.SortPoints(ref arr, direction);

                        // Again, no hit means no correction.
                        if ((int)arr.Count > 0)
                        {
                            IPoint3d ptEnd1 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                            ptEnd1.setFrom(arr[0]);

                            IPoint3d pPt = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                            pPt.setFrom(arr[0]);
                            // The first hit is projected onto the plane along the up direction to
                            // measure the vertical gap between the two surfaces.
                            pPt.Project(innerSecBeamSidePlane, direction);
                            // The sign comes from the direction of the offset: within 45° of up
                            // gives a negative distance, otherwise positive.
                            double angle = pPt.Subtract(ptEnd1).GetAngle(direction);
                            double norDistance = 0;
                            // For example, a 12 mm gap pointing up reduces the effective cope
                            // depth by 12.
                            if (angle < (45.0 / 180.0 * Math.PI))
                            {
                                norDistance = -ptEnd1.DistanceTo(pPt);
                            }
                            else { norDistance = ptEnd1.DistanceTo(pPt); }

                            // The signed gap adjusts the effective top cope depth.
                            noCopeTopCopeDepth += norDistance;
                        }
                    }
                }
                catch (Exception)
                {
                    // Fallback when the modeler intersection throws: the main beam body is
                    // replaced by two points at ±half its height along the up direction.
                    IVector3d direction1 = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
                    direction1.setFrom(direction);
                    IPoint3dArray arr = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArrayClass();
                    IPoint3d pt1 = mainBeam.PhysicalCSMid.Origin;
                    IPoint3d pt2 = mainBeam.PhysicalCSMid.Origin;

                    // get start point
                    direction1.Normalize(); direction1.Multiply(m_ProfilesData[0].H / 2);
                    // The first point is half the height up from the main origin, and the reversed
                    // vector gives the second.
                    pt1.Add(direction1);

                    // get end point
                    direction1.Multiply(-1);
                    pt2.Add(direction1);

                    // After sorting along the up direction, the first point defines the plane, as
                    // in the try branch.
                    arr.Add(pt1); arr.Add(pt2); Utils.SortPoints(ref arr, direction);

                    // Same plane construction as in the try branch.
                    innerSecBeamSidePlane.CreateFromPointAndNormal(arr[0], direction);

                    IPoint3d secBeamOrigin = secBeam.PhysicalCSMid.Origin;
                    secBeamOrigin.orthoProject(topSectionPlane);

                    mainBeamDirectionLine.CreateFromVectorAndPoint(secBeamOrigin, direction);

                    IPlane mainBeamNormalPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
                    // Plane through the projected secondary origin, normal to the main beam's Y
                    // axis, onto which the secondary outline is projected.
                    mainBeamNormalPlane.CreateFromPointAndNormal(secBeamOrigin, mainBeam.PhysicalCSMid.YAxis);

                    // The secondary's outer outline is transformed into model space and projected
                    // along the secondary axis onto that plane.
                    IAugPolygon3d augPoly = secBeam.getProfType().getOuterAugPolygon(true, 0.0001, false, false);
                    augPoly.TransformBy(secBeam.getMatSysAsXY2Sys());
                    augPoly.TransformBy(secBeam.PhysicalCSStart.Matrix3d);
                    // The projection direction is the secondary beam's X axis.
                    augPoly.Project(mainBeamNormalPlane, secBeam.PhysicalCSMid.XAxis);

                    // The probe line meets the projected outline, and the first point after
                    // sorting stands in for the bottom-section hit.
                    arr = augPoly.IntersectWithCurve((ICurve3d)mainBeamDirectionLine);
                    Utils.SortPoints(ref arr, direction);

                    IPoint3d ptEnd1 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    ptEnd1.setFrom(arr[0]);

                    IPoint3d pPt = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    pPt.setFrom(arr[0]);
                    pPt.Project(innerSecBeamSidePlane, direction);
                    double angle = pPt.Subtract(ptEnd1).GetAngle(direction);
                    double norDistance = 0;
                    if (angle < (45.0 / 180.0 * Math.PI))
                    {
                        norDistance = -ptEnd1.DistanceTo(pPt);
                    }
                    else { norDistance = ptEnd1.DistanceTo(pPt); }

                    // The correction is signed and applied the same way as in the try branch.
                    noCopeTopCopeDepth += norDistance;
                }

                // Layouts other than 2: the projected set-out minus the effective cope depth.
                if (nVertLayout != 2)
                {
                    // The result can be negative when the effective cope depth exceeds the
                    // projected set-out.
                    Delta = noEffectTolDist - noCopeTopCopeDepth;
                }
                else
                {
                    // get the bolts distance in Y axiswise relative to the secBeam
                    double y1Distance = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", 50d);
                    // Centred layout: the height of the bolt group and its half are computed from
                    // the group distances.
                    double y2Distance = (double)Utils.getJointParameter(m_joint, "Gr2VertStartDist", 50d);
                    double y1IntermedDistance = (double)Utils.getJointParameter(m_joint, "Gr1VertIntermedDist", 100d);
                    int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
                    double y2IntermedDistance = (double)Utils.getJointParameter(m_joint, "Gr2VertIntermedDist", 100d);

                    // Group 1 span; group 2 adds its start distance and its own span when present.
                    double noEffectBoltsHeight = y1IntermedDistance * (nNoLinesGr1 - 1);
                    // For example, group 1 with 3 lines at 100 and no group 2 gives 200.
                    if (nNoLinesGr2 != 0) { noEffectBoltsHeight += y2Distance + y2IntermedDistance * (nNoLinesGr2 - 1); }
                    // Half the span plus the group 1 start; with the numbers above, 100 + 50 =
                    // 150.
                    noEffectBoltsHeight /= 2; noEffectBoltsHeight += y1Distance;

                    // A positive sine scales the bolt height by 1/cos of the angle, because
                    // sin(π/2 − a) equals cos a.
                    if (Math.Sin(dfAngle) > 0)
                    {
                        // This lengthens the vertical bolt height for the skew.
                        noEffectBoltsHeight *= 1 / Math.Sin(Math.PI / 2 - dfAngle);
                    }

                    // Half the main beam height is the base of the centred reference.
                    double noCopesuperstructureHeight = m_ProfilesData[0].H / 2; //this is due to the half profile height

                    if (Math.Sin(dfAngle) > 0)
                    {
                        // It is scaled by |cos| of the angle under the same positive-sine
                        // condition.
                        noCopesuperstructureHeight *= Math.Abs(Math.Sin(Math.PI / 2 - dfAngle));
                    }

                    // The cope length times |tan| of the angle gives the extra height over the
                    // cope.
                    double heightAtTopCop = Math.Abs(m_dfTopCopeLength * Math.Tan(Math.PI - dfAngle));

                    // Added twice, as the inline note says, for the cope on the other side.
                    noCopesuperstructureHeight += heightAtTopCop * 2; // this is due to the cope of the other side

                    // The reference height minus the effective cope depth minus half the bolt
                    // group height.
                    Delta = Math.Abs(noCopesuperstructureHeight) - noCopeTopCopeDepth - Math.Abs(noEffectBoltsHeight);
                }
            }

            // Returns the layout or geometric offset, which the beam and bolt checks use as the
            // vertical top offset.
            return Delta;
        }

        /// <summary>
        /// Adds the profile strength check for the secondary beam to the report; its result does
        /// not change the joint status.
        /// </summary>
        private void checkSecondaryBeamProfile(JointDesignReport Report)
        {
            double _W = m_ProfilesData[1].W;
            double _tF = m_ProfilesData[1].tf;

            // The check reads only the secondary profile data built by setDefaultValues.
            ProfileStrengthCheck ProfCheck = new ProfileStrengthCheck(new UnitsManager(m_joint.Units), Report, m_ProfilesData[1]);
            // The returned value is not used.
            ProfCheck.Check();
        }

        /// <summary>
        /// Builds the rectangular bolt pattern from the joint parameters and the current bolt
        /// diameter. Rows are indexed from the top through group 1, then group 2, then the end
        /// distance. With no columns or no lines it returns an empty pattern without hole data.
        /// When asked, it first adds one group 1 line and writes it back to the joint.
        /// </summary>
        private void getBoltPattern(out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows)
        {
            double _nDBolt = m_dfBoltDiameter;
            // The default start edge distance is 1.5·(d + 2·tol); for example, d = 16 and tol = 2
            // give 30.
            double _evL = (double)Utils.getJointParameter(m_joint, "HorizEdgeDistStart", 1.5 * (_nDBolt + 2 * m_dfHoleTolerance));
            int nLayoutType = (int)Utils.getJointParameter(m_joint, "HorizLayout", 0); ;// support, offset, flush
            // Horizontal layout 1 adds the distance from the secondary end to the main face to the
            // start edge distance.
            if (1 == nLayoutType)
            {
                double dfDistCut = getDistBtwSecBeamAndMainFace();// C

                // The cut-back distance comes from getDistBtwSecBeamAndMainFace and can be
                // negative for some cut-back layouts.
                _evL = _evL + dfDistCut;
            }

            int nNoHoriz = (int)Utils.getJointParameter(m_joint, "HorizNoBolts", 2);
            // Top edge distances of group 1 and group 2.
            double _evT = (double)Utils.getJointParameter(m_joint, "Gr1VertStartDist", 50d);
            double _evT2 = (double)Utils.getJointParameter(m_joint, "Gr2VertStartDist", 50d);
            double _sl = (double)Utils.getJointParameter(m_joint, "HorizIntermedDist", 4.5 * _nDBolt);
            int nNoLinesGr1 = (int)Utils.getJointParameter(m_joint, "Gr1NoLines", 2);
            // The extra row is saved to the joint, so every later read of Gr1NoLines sees it.
            if (bIncreaseNumberOfRows)
            {
                nNoLinesGr1 = nNoLinesGr1 + 1;
                m_joint.SetJointParam(nNoLinesGr1, "Gr1NoLines");
            }
            double _sv = (double)Utils.getJointParameter(m_joint, "Gr1VertIntermedDist", 100d);
            int nNoLinesGr2 = (int)Utils.getJointParameter(m_joint, "Gr2NoLines", 0);
            double _sv1 = (double)Utils.getJointParameter(m_joint, "Gr2VertIntermedDist", 100d);
            double _ehB = (double)Utils.getJointParameter(m_joint, "VertEndDist", 50d);
            // The default end edge distance uses the same 1.5·(d + 2·tol) rule as the start.
            double _EvL = (double)Utils.getJointParameter(m_joint, "HorizEdgeDistEnd", 1.5 * (_nDBolt + 2 * m_dfHoleTolerance));
            int nSlottedPart = (int)Utils.getJointParameter(m_joint, "SlottedPart", 0);
            int nSlottedDir = (int)Utils.getJointParameter(m_joint, "SlotDirection", 0);
            double dfSlottedOffset = (double)Utils.getJointParameter(m_joint, "SlotOffset", (double)0);
            double dfSlottedDst = (double)Utils.getJointParameter(m_joint, "SlotLength", Utils.getUnitDependentValue(m_joint, 50, 50.8));

            // Type 0 uses the default tolerance for both parts, type 1 only for the beam, type 2
            // only for the plate; other types take both from the parameters.
            int nHoleToleranceType = (int)Utils.getJointParameter(m_joint, "HoleToleranceType", 0);
            double hl_0 = (double)Utils.getJointParameter(m_joint, "HoleTolerancePlate", 0);
            double hl_1 = (double)Utils.getJointParameter(m_joint, "HoleToleranceBeam", 0);
            // Index 0 is the plate tolerance and index 1 the beam tolerance, matching the hole
            // indices below.
            if (nHoleToleranceType == 0)
            {
                hl_0 = m_dfHoleTolerance;
                hl_1 = m_dfHoleTolerance;
            }
            else if (nHoleToleranceType == 1)
            {
                hl_1 = m_dfHoleTolerance;
            }
            else if (nHoleToleranceType == 2)
            {
                hl_0 = m_dfHoleTolerance;
            }

            // Rows are the total of both groups and columns the horizontal bolt count; the final 2
            // is passed as-is.
            if (nNoHoriz != 0 && (nNoLinesGr1 + nNoLinesGr2) != 0)
                BoltPattern = new RectangularBoltPattern(m_DesignSystem, (nNoLinesGr1 + nNoLinesGr2), nNoHoriz, _nDBolt, 2);
            else { BoltPattern = new RectangularBoltPattern(m_DesignSystem, 0, 0, _nDBolt, 2); return; }

            // The group 1 start distance becomes the pattern's top edge distance, and index 0 of
            // the row distances is not written here.
            BoltPattern.evT = _evT;
            // Spacings between group 1 lines occupy indices 1 to Gr1 − 1.
            for (int i = 1; i < nNoLinesGr1; i++)
                BoltPattern.IntermedDistRows[i] = _sv;

            if (nNoLinesGr2 > 0)
            {
                // Index Gr1 holds the start distance of group 2, followed by its own spacings; for
                // example, with Gr1 = 2 and Gr2 = 2 the indices are 1 = group 1 spacing, 2 = group
                // 2 start, 3 = group 2 spacing, 4 = end.
                BoltPattern.IntermedDistRows[nNoLinesGr1] = _evT2;
                for (int i = 1; i < nNoLinesGr2; i++)
                    BoltPattern.IntermedDistRows[nNoLinesGr1 + i] = _sv1;
            }

            // The last index holds the bottom end distance, so the row array has at least rows + 1
            // entries.
            BoltPattern.IntermedDistRows[nNoLinesGr1 + nNoLinesGr2] = _ehB;

            // Start edge distance on the horizontal side.
            BoltPattern.ehL = _evL;

            // Column spacing fills indices 1 to columns − 1, and the end edge goes at index
            // columns.
            for (int i = 1; i < nNoHoriz; i++)
                BoltPattern.IntermedDistCols[i] = _sl;

            // Horizontal end edge distance.
            BoltPattern.IntermedDistCols[nNoHoriz] = _EvL;

            // Hole data for index 0 (plate) and index 1 (beam).
            for (int i = 0; i < 2; i++)
            {
                // SlottedPart 2 slots the plate, 1 the beam, 3 both; any other value gives round
                // holes.
                if ((i == 0 && (nSlottedPart == 2 || nSlottedPart == 3)) ||
                    (i == 1 && (nSlottedPart == 1 || nSlottedPart == 3)))
                {
                    // Direction 0 runs the slot horizontally: its length is the slot length and
                    // its height is the diameter plus the part's tolerance; for example, slot 50,
                    // d = 16 and tol = 2 give 50 × 18.
                    if (nSlottedDir == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = dfSlottedDst;
                        BoltPattern.Hole.VertLength[i] = _nDBolt + (i == 0 ? hl_0 : hl_1);
                        BoltPattern.Hole.HorizOffset[i] = dfSlottedOffset;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        // For a vertical slot the horizontal length is the bolt diameter plus the
                        // tolerance.
                        BoltPattern.Hole.HorizLength[i] = _nDBolt + (i == 0 ? hl_0 : hl_1);
                        BoltPattern.Hole.VertLength[i] = dfSlottedDst;
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = dfSlottedOffset;
                    }
                }
                else
                {
                    // Round holes are the diameter plus the part's tolerance in both directions,
                    // with no offset.
                    if (i == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = (_nDBolt + hl_0);
                        BoltPattern.Hole.VertLength[i] = (_nDBolt + hl_0);
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else if (i == 1)
                    {
                        BoltPattern.Hole.HorizLength[i] = (_nDBolt + hl_1);
                        BoltPattern.Hole.VertLength[i] = (_nDBolt + hl_1);
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the up direction at the top of the secondary beam, projected into the plane
        /// through the beam meeting point whose normal is the secondary beam's Y axis there.
        /// </summary>
        private void getDirection4Top(IBeam mainBeam, IBeam secBeam, out IVector3d vDownUp)
        {
            DSCGEOMCOMLib.CS3d tempCS;

            // The Z axis of this coordinate system is the raw up direction.
            Utils.getCoordSystemForTopOfSecondary(mainBeam, secBeam, out tempCS);

            IPoint3d intersectionPoint;
            getIntersectionPoint(mainBeam, secBeam, out intersectionPoint);

            // The vector is projected in place on the last line.
            vDownUp = (IVector3d)tempCS.ZAxis;

            // The plane normal is the secondary beam's Y axis at the meeting point.
            IVector3d normal4Alignment = secBeam.getCSAtPoint(intersectionPoint).YAxis;
            IPlane bearingPlaneAt = (IPlane)new DSCGEOMCOMLib.planeClass();
            bearingPlaneAt.CreateFromPointAndNormal(intersectionPoint, normal4Alignment); ;
            // Projecting removes the component along the secondary Y axis.
            vDownUp.Project(bearingPlaneAt);
        }

        /// <summary>
        /// Picks a point on the main beam nearest the secondary beam's mid origin. The candidates
        /// are the hits of the main X axis with the main body plus both ends of the main beam.
        /// </summary>
        private void getIntersectionPoint(IBeam mainBeam, IBeam secBeam, out IPoint3d ptIntersection)
        {
            IVector3d axisX = mainBeam.PhysicalCSMid.XAxis;
            IPoint3d origin = mainBeam.PhysicalCSMid.Origin;
            IPoint3d originSec = secBeam.PhysicalCSMid.Origin;

            ILine3d mainBeamXaxisLine = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
            mainBeamXaxisLine.CreateFromVectorAndPoint(origin, axisX);

            IPoint3dArray ptsVertFace = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArrayClass();

            // Hits of the main beam's X axis line with its own body.
            ptsVertFace = mainBeam.getAstModeler(eBodyContext.eMainBodyContext).intersectWithLine(mainBeamXaxisLine);

            // Distance between the start and end origins, used to place the two end points.
            double length = mainBeam.PhysicalCSStart.Origin.Subtract(mainBeam.PhysicalCSEnd.Origin).Length;

            IPoint3d ptStart = mainBeam.PhysicalCSMid.Origin;
            IPoint3d ptEnd = mainBeam.PhysicalCSMid.Origin;

            IVector3d vecTemp = mainBeam.PhysicalCSMid.XAxis;
            vecTemp.Normalize();
            // Half the length each way from the mid origin gives the two ends, which are added as
            // candidates.
            vecTemp.Multiply(length / 2);
            ptStart.Add(vecTemp);
            vecTemp.Multiply(-1);
            ptEnd.Add(vecTemp);
            // Including the ends keeps the candidate list non-empty even when the body
            // intersection finds nothing.
            ptsVertFace.Add(ptStart);
            ptsVertFace.Add(ptEnd);

            double closestDist = 0;
            int nClosestIndex = 0;
            // Linear search for the candidate closest to the secondary origin.
            for (int i = 0; i < ptsVertFace.Count; i++)
            {
                IPoint3d curPnt = ptsVertFace[i];
                double dist = originSec.Subtract(curPnt).Length;
                // The first candidate starts the running minimum.
                if (i == 0)
                {
                    closestDist = dist;
                    nClosestIndex = i;
                }
                else
                {
                    // Strict comparison keeps the earliest candidate when distances tie.
                    if (closestDist > dist)
                    {
                        closestDist = dist;
                        nClosestIndex = i;
                    }
                }
            }

            // Returns the chosen candidate.
            ptIntersection = ptsVertFace[nClosestIndex];
        }

        /// <summary>
        /// Distance from the secondary beam end to the main beam face, based on the CutBack
        /// parameter and adjusted by the cut-back layout and the main beam orientation.
        /// </summary>
        private double getDistBtwSecBeamAndMainFace()
        {
            double _C = 0;

            // Unit-dependent default from the pair 10 / 12.7.
            _C = (double)Utils.getJointParameter(m_joint, "CutBack", Utils.getUnitDependentValue(m_joint, 10, 12.7));

            var mainBeam = (IBeam)m_joint.InputObjects[0];
            var secBeam = (IBeam)m_joint.InputObjects[1];

            double dfMainBeamH = m_ProfilesData[0].H;
            double dfMainBeamB = m_ProfilesData[0].W;
            double dfMainBeamTW = m_ProfilesData[0].tw;

            // Layout 1 keeps CutBack unchanged; layout 2 adds half the flange outstand when
            // rotated; every other layout subtracts half the web or half the height.
            int nCutBackLayout = (int)Utils.getJointParameter(m_joint, "CutBackLayout", 1);

            bool isRotated;
            Utils.isMainBeamRotated(mainBeam, secBeam, out isRotated, true);

            // For example, CutBack 10, layout 2, rotated, width 200 and web 10 give 10 + 95 = 105.
            if (nCutBackLayout == 2)
            {
                if (isRotated)
                {
                    _C += (dfMainBeamB - dfMainBeamTW) / 2;
                }
            }
            else if (nCutBackLayout != 1)
            {
                // For other layouts a rotated main beam loses half its web thickness.
                if (isRotated)
                {
                    // For example, CutBack 10 and web 10 give 5.
                    _C -= dfMainBeamTW / 2;
                }
                else
                {
                    // Unrotated: half the height; CutBack 10 with height 400 gives −190.
                    _C -= dfMainBeamH / 2;
                }
            }

            // The result can be negative; callers such as getBoltPattern and computeCopeData use
            // it as-is.
            return _C;
        }

        /// <summary>
        /// Computes the top and bottom cope lengths and depths of the secondary beam into the
        /// shared fields. It starts from the parameters, adjusts them for the main beam shape and
        /// orientation, zeroes copes that do not apply and clamps negatives to 0.
        /// </summary>
        private void computeCopeData()
        {
            int nTOP_COPE = (int)Utils.getJointParameter(m_joint, "TopCope", 0);
            int nBOTTOM_COPE = (int)Utils.getJointParameter(m_joint, "BottomCope", 0);

            var mainBeam = (IBeam)m_joint.InputObjects[0];
            var secBeam = (IBeam)m_joint.InputObjects[1];

            double dfMainBeamH = m_ProfilesData[0].H;
            double dfMainBeamB = m_ProfilesData[0].W;
            double dfMainBeamTW = m_ProfilesData[0].tw;
            double dfMainBeamTF = m_ProfilesData[0].tf;

            double _C = getDistBtwSecBeamAndMainFace();

            double _h_w = m_ProfilesData[1].H;
            double _tF2 = m_ProfilesData[1].tf;
            double _r = m_ProfilesData[1].R;

            // Raw parameter values with fallbacks of 5 for length and 10 for depth.
            m_dfTopCopeLength = (double)Utils.getJointParameter(m_joint, "TopCopeLength", 5d);
            m_dfTopCopeDepth = (double)Utils.getJointParameter(m_joint, "TopCopeDepth", 10d);
            m_dfBottomCopeLength = (double)Utils.getJointParameter(m_joint, "BottomCopeLength", 5d);
            m_dfBottomCopeDepth = (double)Utils.getJointParameter(m_joint, "BottomCopeDepth", 10d);

            // Setting modes for cope length and depth: 1 for offset and 2 for flush, as the inline
            // notes label them.
            int nTopCopeSetting4Length = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4Length", 1);
            int nTopCopeSetting4Depth = (int)Utils.getJointParameter(m_joint, "TopCopeSetting4Depth", 1);
            int nBottomCopeSetting4Length = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4Length", 1);
            int nBottomCopeSetting4Depth = (int)Utils.getJointParameter(m_joint, "BottomCopeSetting4Depth", 1);
            // Main beam rotation relative to the secondary beam.
            bool isRotated;
            Utils.isMainBeamRotated(mainBeam, secBeam, out isRotated, true);

            // The reverse test, with the beams swapped, gives the vertical rotation flag used for
            // the depth adjustments.
            bool isVerticalMainBeamRotated;
            Utils.isMainBeamRotated(secBeam, mainBeam, out isVerticalMainBeamRotated, true);

            // compute defaults
            switch (nTopCopeSetting4Length)
            {
                // Offset mode: length plus half the main flange outstand minus the cut-back; for
                // example, 5 + (200 − 10)/2 − 10 = 90.
                case 1: // offset
                    // Other length modes keep the raw value.
                    m_dfTopCopeLength = m_dfTopCopeLength + (dfMainBeamB - dfMainBeamTW) / 2 - _C;
                    break;
                case 2: // flush
                    // Flush mode: length minus half the main web minus the cut-back; for example,
                    // 5 − 5 − 10 = −10, later clamped to 0.
                    m_dfTopCopeLength = m_dfTopCopeLength - dfMainBeamTW / 2 - _C;
                    break;
                default:
                    break;
            }
            // Bottom cope length uses the same rules.
            switch (nBottomCopeSetting4Length)
            {
                case 1: // offset
                    m_dfBottomCopeLength = m_dfBottomCopeLength + (dfMainBeamB - dfMainBeamTW) / 2 - _C;
                    break;
                case 2: // flush
                    m_dfBottomCopeLength = m_dfBottomCopeLength - dfMainBeamTW / 2 - _C;
                    break;
                default:
                    break;
            }

            // Up, down and up-beam directions at the connection.
            IVector3d upVector, DownVector, upBeam;

            // upVector is used for the top cope and then reversed for the bottom cope.
            Utils.getAngleDirections(mainBeam, secBeam, out upVector, out DownVector, out upBeam);

            // Vertical offset of the secondary beam from the main beam's middle along the up
            // direction; it adjusts the cope depth in the rotated cases.
            double dfTopVerticalHlfDist = Utils.getVerticalMiddleOffset(mainBeam, secBeam, upVector);

            // When the auto-cope test returns false for the top, both top cope values are zeroed.
            if (false == Utils.autoCopeDoSomething(mainBeam, secBeam, upVector, nTOP_COPE, nTopCopeSetting4Depth, m_dfTopCopeDepth))
            {
                // Zeroing both keeps length and depth consistent.
                m_dfTopCopeDepth = 0d; m_dfTopCopeLength = 0d;
            }
            else
            {
                // Depth adjustments apply only when the main beam is both rotated and vertically
                // rotated.
                if (isRotated)
                {
                    if (isRotated && isVerticalMainBeamRotated)
                    {
                        // The setting picks the reference for the top depth; other settings keep
                        // the raw depth.
                        switch (nTopCopeSetting4Depth)  // only for rotated and vertically rotated
                        {
                            case 0: // web
                                // Web: depth plus half the height difference removed, minus the
                                // vertical offset.
                                m_dfTopCopeDepth = m_dfTopCopeDepth + (-(dfMainBeamH - _h_w) / 2 - dfTopVerticalHlfDist);
                                break;
                            case 1: // flange
                                // Flange: same as web, plus the main flange thickness.
                                m_dfTopCopeDepth = m_dfTopCopeDepth + (-(dfMainBeamH - _h_w) / 2 + dfMainBeamTF - dfTopVerticalHlfDist);
                                break;
                            case 3: // Cope tolerance due to the increased fillet
                                // Setting 3 replaces the depth with the secondary flange thickness
                                // plus its root radius.
                                m_dfTopCopeDepth = _tF2 + _r;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Reversed in place so the bottom cope test looks downward.
            upVector.Multiply(-1);

            // Same auto-cope test for the bottom, with the downward vector.
            if (false == Utils.autoCopeDoSomething(mainBeam, secBeam, upVector, nBOTTOM_COPE, nBottomCopeSetting4Depth, m_dfBottomCopeDepth))
            {
                m_dfBottomCopeDepth = 0d; m_dfBottomCopeLength = 0d;
            }
            else
            {
                if (isRotated)
                {
                    if (isRotated && isVerticalMainBeamRotated)
                    {
                        switch (nBottomCopeSetting4Depth)  // only for rotated and vertically rotated
                        {
                            case 0: // web
                                m_dfBottomCopeDepth = m_dfBottomCopeDepth + (-(dfMainBeamH - _h_w) / 2 + dfTopVerticalHlfDist);
                                break;
                            case 1: // flange
                                m_dfBottomCopeDepth = m_dfBottomCopeDepth + (-(dfMainBeamH - _h_w) / 2 + dfMainBeamTF + dfTopVerticalHlfDist);
                                break;
                            case 3: // Cope tolerance due to the increased fillet
                                m_dfBottomCopeDepth = _tF2 + _r;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // Outside the rotated and vertically rotated case, cope type 0 removes that cope.
            if (isRotated == false || (isRotated == true && isVerticalMainBeamRotated == false))
            {
                if (nTOP_COPE == 0) { m_dfTopCopeLength = 0; m_dfTopCopeDepth = 0; }
                if (nBOTTOM_COPE == 0) { m_dfBottomCopeLength = 0; m_dfBottomCopeDepth = 0; }
            }

            // Only cope types 0 and 1 keep their values; any other type zeroes them.
            if (nTOP_COPE != 0 && nTOP_COPE != 1)
            {
                m_dfTopCopeLength = 0; m_dfTopCopeDepth = 0;
            }
            if (nBOTTOM_COPE != 0 && nBOTTOM_COPE != 1)
            {
                m_dfBottomCopeLength = 0; m_dfBottomCopeDepth = 0;
            }

            // Negative results, such as from flush mode, are clamped to 0.
            if (m_dfTopCopeLength < 0) m_dfTopCopeLength = 0; if (m_dfTopCopeDepth < 0) m_dfTopCopeDepth = 0;
            if (m_dfBottomCopeLength < 0) m_dfBottomCopeLength = 0; if (m_dfBottomCopeDepth < 0) m_dfBottomCopeDepth = 0;

        }

        /// <summary>
        /// Formatter created by GenerateReportDescription; it stays null until the first report
        /// description is built.
        /// </summary>
        UnitFormattableString GenericString
        {
            get { return m_UnitFormattableString; }
        }

        /// <summary>
        /// Loads everything a run needs into fields: settings, forces per load case and their
        /// projections, profile data for both beams, plate material, hole tolerance, plate
        /// thickness and bolt diameter. The out flag tells whether load case names should be shown.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sWeldElectrode; int nNAStandard, nUFLType, nMomentType;

            // Configuration values serve as fallbacks for the joint-specific settings read next.
            Utils.getConfigurationData(out sWeldElectrode, out nNAStandard, out m_nDefaultUniformLoad, out nUFLType, out nMomentType, out m_nBoltCheckMethod);

            // Each GetOrInitJointNSAModuleSpecificData call passes the configuration value as its
            // fallback argument, so the joint's own settings override the configuration.
            m_NAStandard = (NAStandard)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            sWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sWeldElectrode);
            m_BoltThreadCondition = (eBoltThreadCondition)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", (int)eBoltThreadCondition.BOLTS_THREADS_NONE);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            m_DetailedReportFormat = (eDetailedReportFormat)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            m_ConclusionReportFormat = (eTextReportFormat)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));
            // Reset to METRIC, then getDesignSystem may change it through the ref argument.
            m_DesignSystem = DesignSystem.METRIC;
            // The design system affects presize step sizes and table lookups.
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            // Weld strength is derived from the electrode setting.
            m_dfFEXX = Utils.getFEXXValue(sWeldElectrode);

            // The fallback is 1 (automatic) when the joint does not use detailed torsors, and 0
            // otherwise.
            int bUseLoadCases = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", !m_joint.UseDetailedTorsors ? 1 : 0);

            double dfTRPlastic, dfTRElastic, dfVR, dfTBB, dfTRBOffset, dfTSBBOffset;

            // get forces Plastic & Elastic & Service level forces & Safe bearing value

            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard, out dfTRPlastic, out dfTRElastic, out dfVR, out dfTBB, out dfTRBOffset, out dfTSBBOffset);
            // Uniform-load results are kept in fields; the automatic branch below uses them
            // directly.
            TRPlastic = dfTRPlastic; TRElastic = dfTRElastic; VR = dfVR;

            // in case of automatic setting

            if (1 == bUseLoadCases)
            {
                // Automatic mode has one load case and hides its name.
                bShowLoadCaseName = false;
                // New one-element arrays replace any from an earlier run.
                m_dfV = new double[1]; m_dfP = new double[1]; m_dfP_proj = new double[1]; m_dfV_proj = new double[1]; m_sCaseName = new string[1];

                // Default uniform load 0 takes VR; otherwise UFLType 0 takes the plastic value and
                // any other type the elastic value.
                if (m_nDefaultUniformLoad == 0)
                { m_dfV[0] = dfVR; }
                else if (nUFLType == 0)
                { m_dfV[0] = dfTRPlastic; }
                else { m_dfV[0] = dfTRElastic; }

                // The automatic case has no axial force.
                m_dfP[0] = 0d;
            }
            // In case of used defined session or simple torsors
            else
            {
                // Loaded cases show their names unless the single case is SimpleMax.
                bShowLoadCaseName = true;
                double[] dfVSaved;

                // computeTheEfforts fills V, P and the case names from the joint's load cases.
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this),
                    m_joint.UseDetailedTorsors, out dfVSaved, out m_dfP, out m_dfV, out m_sCaseName, 1);

                // Projection arrays are sized to the case count so the loop below can fill them.
                m_dfP_proj = new Double[m_sCaseName.Length];
                m_dfV_proj = new Double[m_sCaseName.Length];

                // A single case whose name starts with SimpleMax hides its name.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
            }

            // Projected vertical and axial components are computed but not kept.
            double dfP_proj_vert, dfP_proj_axis, dfV_proj_vert, dfV_proj_axis;
            // One projection per load case.
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                // Keeps only the overall projected axial and shear forces of this case.
                Utils.getCombinedForcesDataAtMain((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], (IBeam)null, m_dfP[i], m_dfV[i],
                    0d, 0d, out m_dfP_proj[i], out m_dfV_proj[i], out dfP_proj_vert, out dfP_proj_axis, out dfV_proj_vert, out dfV_proj_axis);
            }

            IPoint3d intersectionPoint;
            // Point where the main and secondary beams meet, used as the profile data location of
            // the main beam.
            Utils.getIntersectionPoint(m_joint.InputObjects, out intersectionPoint, null);

            // Rebuilt on every run from the current beams.
            m_ProfilesData = new ProfileData[2];
            ICS3d beamCS = null;
            eBeamEnd eTempBeamEnd = default(eBeamEnd);
            // Index 0 is the main beam, index 1 the secondary beam.
            for (int i = 0; i < 2; i++)
            {
                // The main beam's profile data is taken at the meeting point.
                if (i == 0)
                {
                    // Profile data at the meeting point.
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], intersectionPoint);
                }
                else
                {
                    ((IBeam)m_joint.InputObjects[i]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref beamCS, ref eTempBeamEnd, true);
                    // Same probe as in checkCopedBeamWebStrength: a line along the cut Z axis
                    // through its origin.
                    ILine3d LineOut = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
                    LineOut.CreateFromVectorAndPoint(beamCS.Origin, beamCS.ZAxis);
                    // Hits of the probe line with the main beam body.
                    IPoint3dArray Pts = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eMainBodyContext).intersectWithLine(LineOut);
                    Utils.SortPoints(ref Pts, beamCS.ZAxis);
                    IPoint3d ins3dPt = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    ins3dPt.setFrom(beamCS.Origin);
                    // The farthest hit along the cut Z axis is used, or the cut origin when the
                    // line misses.
                    if (Pts.Count != 0) { ins3dPt.setFrom(Pts[Pts.Count - 1]); }

                    // The secondary beam's profile data is taken at that point.
                    m_ProfilesData[i] = new ProfileData((IBeam)m_joint.InputObjects[i], ins3dPt);
                }
            }

            // Default plate material; it stays in presize mode.
            m_PlateMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));

            // If used for checking, get plate material from the joint missing part
            if (bUsedForChecking)
            {
                // Check mode uses the material of the first created lug plate found.
                for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
                {
                    string name = m_joint.CreatedObjects[i].RoleObject.Name.ToString();
                    // Role names of the plates that this connection creates.
                    if (name == "LugPlate#1" || name == "LugPlate#2")
                    {
                        // The search stops at the first match.
                        m_PlateMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        break;
                    }
                }
            }

            // Default hole tolerance used by getBoltPattern.
            m_dfHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");

            // The default thickness is the fallback if the joint has no PlateThickness.
            m_dfPlateThickness = ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness");
            // Joint values take precedence over defaults.
            m_dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", m_dfPlateThickness);
            // Bolt diameter from the joint, with the default as fallback.
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
        }

        /// <summary>
        /// Calls useSituationParameter for each listed parameter; SetPresizeValues runs this after
        /// writing the table values, so these calls come last.
        /// </summary>
        private void setSituationPresizeValues()
        {
            // Bolt parameters come first, then geometry options.
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
            Utils.useSituationParameter(m_joint, "ChangeSide");
            Utils.useSituationParameter(m_joint, "PlateType");
            Utils.useSituationParameter(m_joint, "CreateStiffener");
            Utils.useSituationParameter(m_joint, "CreateColumnStiff");
            Utils.useSituationParameter(m_joint, "CutBack");
        }

        /// <summary>
        /// Returns the names of the joint parameters this module uses.
        /// </summary>
        public void GetUsedParameters(ref System.Array pUsedParams)
        {
            // This list is what the host receives as the module's parameters.
            string[] ListOfParameters = new string[] {  "FullPlate", "PlateDimensions", "CutBack", "CutBackLayout", "TopCope",
                "BottomCope", "TopCopeLength", "TopCopeDepth", "BottomCopeLength", "BottomCopeDepth", "TopCopeSetting4Length",
                "TopCopeSetting4Depth", "BottomCopeSetting4Length", "BottomCopeSetting4Depth", "CornerSize","PlateCornerFinish",
                "ChangeSide", "PlateType", "PlateThickness", "ShearWebGap", "SlotOffset", "SlotLength", "SlottedPart", "SlotDirection",
                "PlateLength", "HorizEdgeDistStart", "HorizIntermedDist", "HorizEdgeDistEnd", "HorizLayout", "BoltsAlignment", "HorizNoBolts",
                "VertSetOutDist", "PlateHeight", "Gr1VertStartDist", "Gr1VertIntermedDist", "Gr2VertStartDist", "Gr2VertIntermedDist", "VertEndDist",
                "VertLayout", "Gr2NoLines", "Gr1NoLines", "WeldThickMainWeb", "WeldLengthIfNoBolts", "WeldThickAtSecBeam", "WeldLocationToSecBeam", "WeldLocationMainWeb"};

            // The ref argument is replaced by the new array.
            pUsedParams = ListOfParameters;
        }
    }
}
