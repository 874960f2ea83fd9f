/*
 * Runs strength checks and automatic sizing for a beam splice between exactly two input beams,
 * under LRFD or ASD, and writes a text summary plus an RTF or HTML detailed report. The host
 * assigns the joint, then calls CheckJoint or PresizeJoint. Both first call setDefaultValues,
 * which loads the settings, the required efforts per load case and the data of both beams into
 * fields that every later step reads. For each load case the splice type then selects which flange
 * and web components run. Each component reads its sizes from joint parameters, builds bolt
 * patterns and adds chapters to the report through the check helpers. Presizing wraps those checks
 * in loops that enlarge bolts, plates and welds and writes the chosen sizes back to the joint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;

using AstSTEELAUTOMATIONLib;
using AstDocReport;
using JointDesignUtils;
using CheckState = JointDesignUtils.CheckState;

using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using static Autodesk.AdvanceSteel.DotNetRoots.Utility.Utility;

namespace NAJointDesign
{
    [ComVisible(true),
    Guid("D2F4C299-0F91-4B0A-AADF-3A1351F79ACA")]
    public class SpliceJointDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        /// <summary>
        /// Formatter for unit-aware report text. GenerateReportDescription builds it anew from the
        /// joint's units on every call, and GenericString returns it. It is null until the first
        /// report has been generated, so in CheckJoint and PresizeJoint the report must be created
        /// before any helper that receives GenericString.
        /// </summary>
        UnitFormattableString m_UnitFormattableString;
        /// <summary>
        /// Joint supplied by the host through the Joint property. Almost every member uses it
        /// directly, so it has to be set before pages, checks or presizing are requested;
        /// InitializeDesignModuleData is the one member that tests it for null.
        /// </summary>
        StressModuleJoint m_joint;
        /// <summary>
        /// Settings page. GetUserSettingsPages creates it, and FreeUserPages disposes it and clears
        /// the field.
        /// </summary>
        NAStandardDlg m_pSettingsPage;
        /// <summary>
        /// Detailed torsors page. GetUserPages creates it, and FreeUserPages disposes it.
        /// </summary>
        TorsorsDlg m_pTorsorsPage;
        /// <summary>
        /// Simple torsors page. GetUserTorsorsPage creates it, and only FreeUserTorsorsPage
        /// disposes it.
        /// </summary>
        SimpleTorsorsDlg m_SimpleTorsorsPage;
        /// <summary>
        /// Design standard passed to every strength check and used for the report subtitle.
        /// setDefaultValues sets LRFD when the stored DefaultNAStandard is 0 and ASD for any other
        /// value.
        /// </summary>
        NAStandard m_NAStandard;
        /// <summary>
        /// Unit system. setDefaultValues resets it to ISOMetric and then lets Utils.getDesignSystem
        /// change it. nextSizeStep and computeData4WebWeldCheck branch on its value.
        /// </summary>
        DesignSystem m_DesignSystem;
        /// <summary>
        /// Thread condition handed to every BoltStrengthCheck. A stored BoltThreadCondition of 0
        /// gives eBoltThreadInclude; any other value gives eBoltThreadExclude.
        /// </summary>
        eBoltThreadCondition m_BoltThreadCondition;
        /// <summary>
        /// Detailed report format. It decides between .rtf and .html output in CheckJoint, in
        /// PresizeJoint and in GetLastReportFilename, so all three name the same file.
        /// </summary>
        eDetailedReportFormat m_DetailedReportFormat;
        /// <summary>
        /// Selects whether the .txt file is written by GenerateConclusionReport (Simple) or by
        /// GenerateShortReport (Complet).
        /// </summary>
        eTextReportFormat m_ConclusionReportFormat;
        /// <summary>
        /// Formula display mode passed to Report.SetDisplayFormula. It is read from the stored
        /// DisplayOptions value.
        /// </summary>
        AstDocReport.eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Passed as UseElasticMethod to the web bolt check. The configuration supplies it, and the
        /// joint's stored BoltCheckMethod overrides it.
        /// </summary>
        int m_nBoltCheckMethod;
        /// <summary>
        /// Load case names. This array and the next three are parallel, with one entry per case,
        /// and every check indexes them with its nTorsorsIndex argument. setDefaultValues replaces
        /// all four together, so their lengths always agree.
        /// </summary>
        string[] m_sCaseName;
        /// <summary>
        /// Required shear per case. It is the main load for the web bolt, web plate, beam web and
        /// web weld checks.
        /// </summary>
        double[] m_dfRequiredStrength;
        /// <summary>
        /// Axial load per case, set to zero in automatic mode. Half of it is added to the flange
        /// force in every flange check.
        /// </summary>
        double[] m_dfRequiredAxialLoad;
        /// <summary>
        /// Moment per case. The flange checks turn it into a flange force M × 1000 / H, with H the
        /// depth of the first beam.
        /// </summary>
        double[] m_dfRequiredMoment;
        /// <summary>
        /// Beam capacities from Utils.getBeamUniformLoadEffort (fields 40 to 44). After
        /// setDefaultValues they hold the results of the call with the beams in reversed order
        /// (second beam first); the other order is kept only in locals there.
        /// </summary>
        double m_dfMPlastic;
        double m_dfMElastic;
        double m_dfTRPlastic;
        double m_dfTRElastic;
        double m_dfVR;
        /// <summary>
        /// Weld electrode strength passed to every WeldStrengthCheck. setDefaultValues derives it
        /// from the WeldElectrode name through Utils.getFEXXValue.
        /// </summary>
        double m_dfFEXX;
        /// <summary>
        /// Material of the connection plates. Its Fu enters the bolt and weld layers, and it is
        /// passed whole to the plate checks; setDefaultValues describes how it is chosen.
        /// </summary>
        Material m_PlateMaterial;
        /// <summary>
        /// Backing field of RecalculateSimpleMaxTorsor; it starts at 0.
        /// </summary>
        int m_nRecalculateSimpleMaxTorsor;
        /// <summary>
        /// Value 0 makes the automatic required strength the shear capacity VR. Any other value
        /// switches to a TR capacity, which UFLType then picks.
        /// </summary>
        int m_nDefaultUniformLoad;
        /// <summary>
        /// Loop flag for PresizeJoint. Each pass clears it first, so another pass runs only if
        /// something sets it during the current one.
        /// </summary>
        bool m_bRedoAllChecking;
        /// <summary>
        /// Fallback sizes for joint parameters that are absent (fields 50 to 56). setDefaultValues
        /// reloads all of them from ASDefaultsProvider on every run, replacing the constructor
        /// values.
        /// </summary>
        double m_dfDefaultPlateThickness;
        double m_dfDefaultWeldThickness;
        string m_sDefaultBoltStandard;
        string m_sDefaultBoltSet;
        string m_sDefaultBoltMaterial;
        double m_dfDefaultBoltDiameter;
        /// <summary>
        /// Added to the bolt diameter to give hole sizes in every getBoltPattern_ method.
        /// </summary>
        double m_dfHoleTolerance;
        /// <summary>
        /// Weld sizes listed in the report summary by NAUtils.addWeldsThickness. Entries are keyed
        /// by chapter name, are added only for load case 0, and the list is cleared at the start of
        /// each check or presize pass.
        /// </summary>
        List<WeldInfo> m_WeldsThickness;
        /// <summary>
        /// Geometry and material of the two input beams. Entry [0] comes from InputObjects[0] and
        /// is used as the main beam; entry [1] comes from InputObjects[1]. Every setDefaultValues
        /// call rebuilds the array, so it must run before any check.
        /// </summary>
        ProfileData[] m_ProfilesData;
        /// <summary>
        /// Gives every setting a value before the host attaches a joint. The load case arrays get
        /// one entry each, so they are never null; setDefaultValues overwrites nearly all of these
        /// values on each run.
        /// </summary>
        public SpliceJointDesign()
        {
            // Starting electrode strength. setDefaultValues replaces it using the configured or
            // stored electrode name.
            m_dfFEXX = 413.685;
            m_DesignSystem = DesignSystem.ISOMetric;
            m_NAStandard = NAStandard.LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.RTF;
            m_ConclusionReportFormat = eTextReportFormat.Simple;
            m_DisplayOptions = eDisplayOptions.DisplayMathMl;
            m_nRecalculateSimpleMaxTorsor = 0;
            // One-entry arrays, so code reading case 0 works even before setDefaultValues has run.
            m_sCaseName = new string[1];
            m_dfRequiredStrength = new double[1];
            m_dfRequiredAxialLoad = new double[1];
            m_dfRequiredMoment = new double[1];
            m_nDefaultUniformLoad = 0;
            m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadInclude;
            m_bRedoAllChecking = false;
            m_dfDefaultPlateThickness = 10;
            m_dfDefaultWeldThickness = 4;
            m_dfDefaultBoltDiameter = 16;
            m_dfHoleTolerance = 0;
            m_dfMPlastic = 0;
            m_dfMElastic = 0;
            // Placeholder capacities. setDefaultValues overwrites them with values computed from
            // the beams.
            m_dfTRPlastic = 50;
            m_dfTRElastic = 50;
            m_dfVR = 50;
            m_nBoltCheckMethod = 0;
            // Empty list rather than null, so Clear and RemoveAll can run before any weld has been
            // checked.
            m_WeldsThickness = new List<WeldInfo>();
        }

        ~SpliceJointDesign()
        {
        }

        #region INodeStressAppModule Members

        // The joint that is currently being designed by this design module 
        public StressModuleJoint Joint
        {
            get
            {
                return m_joint;
            }
            set
            {
                // The host must assign this before InitializeDesignModuleData, the page methods,
                // CheckJoint or PresizeJoint.
                m_joint = value;
            }
        }

        // The name of the module (for example: SAP).
        public string ModuleName
        {
            get
            {
                // Fixed module name reported to the host.
                return "NA Design";
            }
        }

        // An informative string that describes the design standard of the application.
        public string Standard
        {
            get
            {
                // Returns the same literal on every call.
                return "Standard";
            }
            // Assigned values are discarded, so Standard keeps reading back the fixed literal.
            set
            {
            }
        }

        // Checks if all necessary components are present in order to perform code checking
        public bool DesignEngineAvailable()
        {
            // Reports true unconditionally.
            return true;
        }

        // Export the joint (with all calculated components) para NIS, in order to be regenerated in another application
        public eJointStatus ExportJoint()
        {
            // Export is not supported; GetProcessingModes reports it as unavailable as well.
            return eJointStatus.eJointNotImplementedFunctionality;
        }

        public void InitializeDesignModuleData()
        {
            // No joint has been attached yet, so there is nothing to initialise.
            if (m_joint == null)
                return;
            // Hands the initialisation of the joint's module-specific data to Utils, together with
            // this module.
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

        // Free any memory associated with the property pages showing the details of the joint.
        public void FreeUserPages()
        {
            // Disposes the settings page and the detailed torsors page and nulls both fields, so
            // calling it again does nothing. The simple torsors page is left to
            // FreeUserTorsorsPage.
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

        //Free any memory associated with the property pages showing the details of the torsors
        public void FreeUserTorsorsPage()
        {
            // Disposes the simple torsors page and clears the field, so repeated calls are
            // harmless.
            if (m_SimpleTorsorsPage != null)
            {
                m_SimpleTorsorsPage.Dispose();
                m_SimpleTorsorsPage = null;
            }
        }

        public bool GetFeatureName(ref string FeatureName)
        {
            // Fixed feature name for this module; the call always succeeds.
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        /// <summary>
        /// Nothing to do; the reserved argument is ignored.
        /// </summary>
        public void InvalidFeature(int reserved)
        {
        }

        public string GetExportName()
        {
            // Empty name, since export is not supported.
            return "";
        }

        public string GetImportName()
        {
            // Empty name, since import is not supported.
            return "";
        }

        /// <summary>
        /// Builds a report path from the joint's output base name. For the detailed report it reads
        /// ReportFormat, the same key setDefaultValues uses, and picks .rtf for RTF or .html for
        /// anything else, updating m_DetailedReportFormat on the way. The quick report is always
        /// the .txt file that CheckJoint and PresizeJoint write.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if(bQuickReportFilename == false)
            {
                // Stored ReportFormat, with the JointDesignReportFormat default from
                // ASDefaultsProvider as the fallback. The stored int is cast straight to the enum
                // here.
                m_DetailedReportFormat = (eDetailedReportFormat)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                    "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));

                if (m_DetailedReportFormat == eDetailedReportFormat.RTF)
                {
                    m_DetailedReportFormat = eDetailedReportFormat.RTF;
                    return m_joint.GetModuleOutputFileName(this) + ".rtf";
                }
                else
                {
                    // Every value other than RTF lands here and is normalised to HTML, so after
                    // this call the field holds one of the two formats.
                    m_DetailedReportFormat = eDetailedReportFormat.HTML;
                    return m_joint.GetModuleOutputFileName(this) + ".html";
                }
            }
            else
            {
                // Quick report: the same .txt path CheckJoint and PresizeJoint write their summary
                // to.
                return m_joint.GetModuleOutputFileName(this) + ".txt";
            }
        }

        /// <summary>
        /// Check and presize are always offered, while import and export never are. Only the load
        /// case option depends on data stored with the joint.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable,
                                    out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;
            try
            {
                // Unboxes the stored AutomaticValues; load cases are offered only when it is 0. A
                // stored value that is not a boxed int makes the cast throw, which leads to the
                // catch block.
                int nAutomaticValues = (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues");
                bUseLoadCasesAvailable = (nAutomaticValues == 0);
            }
            catch (Exception)
            {
                // Fallback: reports load cases as available for this call and stores 1 as the
                // module's AutomaticValues.
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }

        //Adds the property pages that will show the details of the joint to the property sheet page.
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            // TypeOfSplice, with default 1. Types 1 and 3 build the torsors page with true and all
            // other types with false; GetUserTorsorsPage uses the same split.
            int nTypeOfSplice = (int)Utils.getJointParameter(m_joint, "TypeOfSplice", 1);
            if (nTypeOfSplice == 1 || nTypeOfSplice == 3)
                m_pTorsorsPage = new TorsorsDlg(true);
            else
                m_pTorsorsPage = new TorsorsDlg(false);
            // Gives the page this module so it can reach the joint and its settings.
            m_pTorsorsPage.setJoint(this);
            // The host embeds the page through its window handle. Reading Handle makes the
            // WinForms control create its window, and the handle is stored as an int in the rule
            // page.
            RulePage pRulePage = m_joint.CreateRulePage();
            // The title is set as a numeric identifier.
            pRulePage.title = 88136;
            pRulePage.hWnd = m_pTorsorsPage.Handle.ToInt32();
            pagesRet.Add(pRulePage);
        }

        //Adds the property pages that will show the settings of the joint.
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            // The sheet prompt and the page title use the same identifier.
            pPropSheetData.SheetPrompt = 88140;
            // A new settings page is made on every call; FreeUserPages disposes whichever instance
            // the field holds.
            m_pSettingsPage = new NAStandardDlg(true);
            m_pSettingsPage.setJoint(this);
            RulePage pRulePage = m_joint.CreateRulePage();
            pRulePage.title = 88140;
            pRulePage.hWnd = m_pSettingsPage.Handle.ToInt32();
            pagesSettingsRet.Add(pRulePage);
        }

        //Adds the property pages that will show the simple torsors of the joint to the property sheet page.
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            int nTypeOfSplice = (int)Utils.getJointParameter(m_joint, "TypeOfSplice", 1);
            if (nTypeOfSplice == 1 || nTypeOfSplice == 3)
                m_SimpleTorsorsPage = new SimpleTorsorsDlg(true);
            else
                m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            m_SimpleTorsorsPage.setJoint(this);
            // Unlike the other page methods, this fills the page supplied by the host instead of
            // creating a RulePage, and it sets only the window handle.
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();
        }

        // Import the joint (with all calculated components) from NIS, in order to be used in our application
        public eJointStatus ImportJoint()
        {
            return eJointStatus.eJointNotImplementedFunctionality;
        }
        #endregion

        /// <summary>
        /// Starts a new report for one check or presize pass. It also replaces
        /// m_UnitFormattableString, so it must run before anything uses GenericString. The subtitle
        /// reflects m_NAStandard, so setDefaultValues has to run first for the subtitle to match
        /// the current setting.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            Report.Name = Prompts.Instance["SpliceJoint_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));
            if (m_NAStandard == NAStandard.LRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];
            // The description is the report title followed by the Description prompt.
            Report.AddDescription(Prompts.Instance["SpliceJoint_ReportTitle"] + " " + Prompts.Instance["Description"]);
            return Report;
        }

        //Check code and write the report
        public eJointStatus CheckJoint()
        {
            // Checks the joint with its current sizes and writes a .txt file plus an .rtf or .html
            // file. Status starts as CheckOk and is only ever lowered to HasErrors by a failing
            // component. With other than two input objects, the method returns this starting
            // status without writing any report.
            eJointStatus Status = eJointStatus.eJoint_CheckOk;

            // Validate input elements
            if (m_joint.InputObjects.Count != 2)
                return Status;
            bool bShowLoadCaseName;
            // Passing true takes the plate material from the created plates. This call sets the
            // standard, the formats, the load case arrays and the beam data that everything below
            // reads.
            setDefaultValues(true, out bShowLoadCaseName);
            // Drops weld sizes from an earlier run, so the summary lists only this run's welds.
            m_WeldsThickness.Clear();
            // Chooses which components are checked: top flanges for types 1, 3 and 4, bottom
            // flanges for 1, 3 and 5, and webs for every type except 3. For example, type 4 checks
            // the top flanges and webs, and type 3 checks all four flange plates but no web.
            int nTypeOfSplice = (int)Utils.getJointParameter(m_joint, "TypeOfSplice", 1);

            JointDesignReport Report = GenerateReportDescription();
            // The two connected elements are labelled with one database string followed by " 1"
            // and " 2".
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(96842) + " 1", AstCrtlDb.Instance.readUPS_PRP(96842) + " 2" });
            UtilsBase.addForcesAtEdges();
            // Lists the efforts of every case. GenericString is valid here because
            // GenerateReportDescription ran just above.
            UtilsBase.addLoadingCases(Report, GenericString, m_dfRequiredMoment, m_dfRequiredAxialLoad, m_dfRequiredStrength, m_sCaseName);
            // Input forces are validated before any component. On failure the method returns
            // eJointErrors, and no report file is written here.
            if (UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName) == false)
                return eJointStatus.eJointErrors;
            UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASpliceJoint_NSAModule");
            // One pass per load case, with each component adding its chapters under the case
            // heading. The splice type test comes first in each &&, so an excluded component's
            // check never runs. Once Status is HasErrors it stays so for the remaining cases.
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                // Main beam flanges check
                if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 4) && checkJoint_MainFlTop(Report, i) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
                if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 5) && checkJoint_MainFlBottom(Report, i) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
                // The webs are excluded only for type 3. Type 2, for example, selects no flange at
                // all but still checks both webs.
                if (nTypeOfSplice != 3 && checkJoint_MainWeb(Report, i) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;

                // Secundary beam flanges check
                if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 4) && checkJoint_SecFlTop(Report, i) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
                // The secondary beam uses the same type tests as the main beam, so each component
                // is checked on both beams or on neither.
                if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 5) && checkJoint_SecFlBottom(Report, i) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
                if (nTypeOfSplice != 3 && checkJoint_SecWeb(Report, i) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            // Capacity and conclusion are added after all cases, so they reflect the final overall
            // Status.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            // The weld summary is built from entries recorded during load case 0.
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, Status);

            // MathML support is turned on before the display mode from the settings is applied.
            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            // Both summary styles go to the same .txt path, which matches GetLastReportFilename's
            // quick report name.
            if (m_ConclusionReportFormat == eTextReportFormat.Simple)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            // The extension follows m_DetailedReportFormat, the same rule GetLastReportFilename
            // uses.
            if (m_DetailedReportFormat == eDetailedReportFormat.HTML)
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            else
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");

            return Status;
        }

        //Check geometry, presize bolts and write the report
        public eJointStatus PresizeJoint()
        {
            // Enlarges bolt diameters, plate thicknesses and weld sizes until the checks pass,
            // writes the chosen sizes back to joint parameters, and reports them. Unlike
            // CheckJoint, a wrong input count returns eJointErrors here.
            eJointStatus Status = eJointStatus.eJoint_CheckOk;

            // Validate input elements
            if (m_joint.InputObjects.Count != 2)
                return eJointStatus.eJointErrors;
            bool bShowLoadCaseName;
            // Passing false keeps the default plate material from ASDefaultsProvider instead of
            // reading the created plates.
            setDefaultValues(false, out bShowLoadCaseName);

            // Only load case mode can lead here, since automatic mode always yields one case.
            // checkInputForces is run on a report that is never written, and the method then
            // fails.
            if (m_sCaseName.Length == 0)
            {
                UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, m_sCaseName);
                return eJointStatus.eJointErrors;
            }
                
            // Seeds bolt diameters, web rows and web plate placement from a table keyed by the
            // first beam's depth, so each presize starts from those table values.
            SetPresizeValues();

            // Read after SetPresizeValues; splice types map to components exactly as in
            // CheckJoint.
            int nTypeOfSplice = (int)Utils.getJointParameter(m_joint, "TypeOfSplice", 1);

            // Each pass starts with a new report and an empty weld list and reruns every component
            // for every case, then writes the files. The files written last therefore describe the
            // final sizes. The loop repeats only while m_bRedoAllChecking is true at the end of a
            // pass.
            do
            {
                m_bRedoAllChecking = false;
                Status = eJointStatus.eJoint_CheckOk;
                m_WeldsThickness.Clear();
                JointDesignReport Report = GenerateReportDescription();
                UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>() { AstCrtlDb.Instance.readUPS_PRP(96842) + " 1", AstCrtlDb.Instance.readUPS_PRP(96842) + " 2" });
                UtilsBase.addForcesAtEdges();
                UtilsBase.addLoadingCases(Report, GenericString, m_dfRequiredMoment, m_dfRequiredAxialLoad, m_dfRequiredStrength, m_sCaseName);
                UtilsBase.addJointDescription(Report, this, m_UnitFormattableString);
                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASpliceJoint_NSAModule");

                // Presize methods read their start sizes from joint parameters and write results
                // back, so sizes carry forward. If case 0 raises the top flange plate from 10 to
                // 12, case 1 starts at 12. Components that share a parameter carry over the same
                // way: the secondary top flange starts from the main top flange's plate thickness
                // and bolt diameter.
                for (int i = 0; i < m_sCaseName.Length; ++i)
                {
                    Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                    // Main beam flanges check
                    if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 4) && presizeJoint_MainFlTop(Report, i) == eJointStatus.eJointHasErrors)
                        Status = eJointStatus.eJointHasErrors;
                    if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 5) && presizeJoint_MainFlBottom(Report, i) == eJointStatus.eJointHasErrors)
                        Status = eJointStatus.eJointHasErrors;
                    if (nTypeOfSplice != 3 && presizeJoint_MainWeb(Report, i) == eJointStatus.eJointHasErrors)
                        Status = eJointStatus.eJointHasErrors;

                    // Secundary beam flanges check
                    if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 4) && presizeJoint_SecFlTop(Report, i) == eJointStatus.eJointHasErrors)
                        Status = eJointStatus.eJointHasErrors;
                    if ((nTypeOfSplice == 1 || nTypeOfSplice == 3 || nTypeOfSplice == 5) && presizeJoint_SecFlBottom(Report, i) == eJointStatus.eJointHasErrors)
                        Status = eJointStatus.eJointHasErrors;
                    if (nTypeOfSplice != 3 && presizeJoint_SecWeb(Report, i) == eJointStatus.eJointHasErrors)
                        Status = eJointStatus.eJointHasErrors;
                }
                // Same closing steps as CheckJoint. They run on every pass, overwriting the output
                // files each time.
                UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
                UtilsBase.addConclusion(Report, Status);

                Report.SetSupportMathMl(true);
                Report.SetDisplayFormula(m_DisplayOptions);

                if (m_ConclusionReportFormat == eTextReportFormat.Simple)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                if (m_DetailedReportFormat == eDetailedReportFormat.HTML)
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
                else
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");

            } while (m_bRedoAllChecking == true);

            // Status of the last pass only.
            return Status;
        }

        /// <summary>
        /// Opens the splice parameter dialog modally and passes bReadOnly on to it.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            SpliceJointParametersDlg dlg = new SpliceJointParametersDlg();
            dlg.setJoint(this, bReadOnly);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Plain storage; the getter returns the last value set, which is 0 at first.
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
        /// Gives the host the full list of joint parameter names this module works with. Each
        /// string must exactly match the names used in the getJointParameter and SetJointParam
        /// calls below, including spellings such as FlangeBoltsEndgeDistFromEdgesTop.
        /// </summary>
        public void GetUsedParameters(ref Array pUsedParams)
        {
            string[] usedParams = new string[]
            {
                "BoltsFlangeSetting" ,
                "CreateInnerPlates" ,
                "DistanceRelation" ,
                "DistBoltsFlangeSetting" ,
                "DistWebPlateFromTop" ,
                "FlangeBoltsDiameterBottom" ,
                "FlangeBoltsDiameterTop" ,
                "FlangeBoltsEdgeDist1stBeamBottom" ,
                "FlangeBoltsEdgeDist1stBeamTop" ,
                "FlangeBoltsEdgeDist2ndBeamBottom" ,
                "FlangeBoltsEdgeDist2ndBeamTop" ,
                "FlangeBoltsEndgeDistFromEdgesBottom" ,
                "FlangeBoltsEndgeDistFromEdgesTop" ,
                "FlangeBoltsGaugeDistBottom" ,
                "FlangeBoltsGaugeDistTop" ,
                "FlangeBoltsIntermDist1stBeamBottom" ,
                "FlangeBoltsIntermDist1stBeamTop" ,
                "FlangeBoltsIntermDist2ndBeamBottom" ,
                "FlangeBoltsIntermDist2ndBeamTop" ,
                "FlangeBoltsIntermDistBottom" ,
                "FlangeBoltsIntermDistTop" ,
                "FlangeBoltsNoCols1stBeamBottom" ,
                "FlangeBoltsNoCols1stBeamTop" ,
                "FlangeBoltsNoCols2ndBeamBottom" ,
                "FlangeBoltsNoCols2ndBeamTop" ,
                "FlangeBoltsNoRowsBottom" ,
                "FlangeBoltsNoRowsTop" ,
                "FlangeBoltsPlaneDist1stBeamBottom" ,
                "FlangeBoltsPlaneDist1stBeamTop" ,
                "FlangeBoltsPlaneDist2ndBeamBottom" ,
                "FlangeBoltsPlaneDist2ndBeamTop" ,
                "FlangePlateConnectionTypeBottom" ,
                "FlangePlateConnectionTypeTop" ,
                "FlangePlateLength1stBeamBottom" ,
                "FlangePlateLength1stBeamTop" ,
                "FlangePlateLength2ndBeamBottom" ,
                "FlangePlateLength2ndBeamTop" ,
                "FlangePlateThicknessBottom" ,
                "FlangePlateThicknessTop" ,
                "FlangePlateWidthBottom" ,
                "FlangePlateWidthTop" ,
                "FlangeSetting" ,
                "FlangeSetting4InnerPlates" ,
                "GapTo1stBeam" ,
                "GapTo2ndBeam" ,
                "InnerPlatesDistFromEdge1stBeamBottom" ,
                "InnerPlatesDistFromEdge1stBeamTop" ,
                "InnerPlatesDistFromEdge2ndBeamBottom" ,
                "InnerPlatesDistFromEdge2ndBeamTop" ,
                "InnerPlatesDistFromEdgeBottom" ,
                "InnerPlatesDistFromEdgeTop" ,
                "InnerPlatesThicknessBottom" ,
                "InnerPlatesThicknessTop" ,
                "InnerPlatesWidthBottom" ,
                "InnerPlatesWidthTop" ,
                "LengthWebPlate1stBeam" ,
                "LengthWebPlate2ndBeam" ,
                "ThicknessWebPlate" ,
                "TypeOfSplice" ,
                "WebBoltsDiameter" ,
                "WebBoltsEdgeDist1stBeam" ,
                "WebBoltsEdgeDist2ndBeam" ,
                "WebBoltsEdgeDistFromEdges" ,
                "WebBoltsIntermDist" ,
                "WebBoltsIntermDist1stBeam" ,
                "WebBoltsIntermDist2ndBeam" ,
                "WebBoltsNoCols1stBeam" ,
                "WebBoltsNoCols2ndBeam" ,
                "WebBoltsNoRows" ,
                "WebBoltsPlaneDist1stBeam" ,
                "WebBoltsPlaneDist2ndBeam" ,
                "WebPlateAlignment" ,
                "WebPlateConnectionType" ,
                "WebPlateSide" ,
                "WeldsBottomFlangePlate1stBeam" ,
                "WeldsBottomFlangePlate2ndBeam" ,
                "WeldsTopFlangePlate1stBeam" ,
                "WeldsTopFlangePlate2ndBeam" ,
                "WeldsWebPlate1stBeam" ,
                "WeldsWebPlate2ndBeam" ,
                "WidthWebPlate"
            };
            // The string[] is assigned to the Array reference as it is.
            pUsedParams = usedParams;
        }

        #region private members

        /// <summary>
        /// Formatter of the current report. It is valid only after GenerateReportDescription has
        /// run.
        /// </summary>
        UnitFormattableString GenericString
        {
            get
            {
                return m_UnitFormattableString;
            }
        }

        /// <summary>
        /// Loads everything a run needs into fields: settings, design system, electrode strength,
        /// per-case required efforts, beam data, plate material and default sizes. Configuration
        /// values act as fallbacks, and values stored with the joint win. CheckJoint and
        /// PresizeJoint both call it first. bShowLoadCaseName comes out false in automatic mode and
        /// for a single SimpleMax case, and true otherwise.
        /// </summary>
        void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string sElectrode;
            int nNAStandart;
            int nUFLType;
            int nMomentType;
            // Configuration section 1 provides the fallbacks. Two of its outputs go straight into
            // fields, where the joint's stored values may then replace them.
            AstorJointsCalculation.Instance.getConfigurationData(1, out sElectrode, out nNAStandart, out m_nDefaultUniformLoad, out nUFLType, out nMomentType, out m_nBoltCheckMethod);

            // From here on, each setting prefers the value stored with the joint and falls back to
            // the configuration or default value read above.
            nNAStandart = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandart);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            sElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sElectrode);
            // The bolt thread condition defaults to 0 here; the bolt check method defaults to the
            // configuration value read above.
            int nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            // Same key GetLastReportFilename reads, so both agree on the detailed report format.
            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));

            // The stored int is cast straight to eDisplayOptions, with no mapping step.
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this,
                "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // Each stored int maps to a choice of two: 0 selects the first option and every other
            // value the second. For example, a ReportFormat of 2 still gives HTML.
            if (nBoltThreadCondition == 0)
                m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadInclude;
            else
                m_BoltThreadCondition = eBoltThreadCondition.eBoltThreadExclude;
            if (nConclusionReportFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.Simple;
            else
                m_ConclusionReportFormat = eTextReportFormat.Complet;
            if (nNAStandart == 0)
                m_NAStandard = NAStandard.LRFD;
            else
                m_NAStandard = NAStandard.ASD;
            if (nReportFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.RTF;
            else
                m_DetailedReportFormat = eDetailedReportFormat.HTML;
            // Reset before the ref call, so a joint that leaves the value untouched gets ISOMetric
            // rather than whatever an earlier run left.
            m_DesignSystem = DesignSystem.ISOMetric;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);
            // Electrode strength follows the configured or stored electrode name.
            m_dfFEXX = Utils.getFEXXValue(sElectrode);

            // AutomaticValues 1 derives one design case from the beams, and 0 uses load cases. The
            // default is 0 when the joint uses detailed torsors and 1 otherwise; a stored value
            // wins over either.
            int nAutomaticValues = 1;
            if (m_joint.UseDetailedTorsors == true)
                nAutomaticValues = 0;
            nAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nAutomaticValues);

            double dfUnusedEffort;
            // Capacities are computed twice, with the beams in both orders. The first call (beam
            // 0, beam 1) is saved in the *12 locals, and the second (beam 1, beam 0) leaves its
            // results in the fields. The smaller of each pair is used below.
            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic, out m_dfMElastic, out dfUnusedEffort);
            double dfTRPlastic12 = m_dfTRPlastic;
            double dfTRElastic12 = m_dfTRElastic;
            double dfVR12 = m_dfVR;
            double dfMPlastic12 = m_dfMPlastic;
            double dfMElastic12 = m_dfMElastic;
            Utils.getBeamUniformLoadEffort((IBeam)m_joint.InputObjects[1], (IBeam)m_joint.InputObjects[0], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR, out m_dfMPlastic, out m_dfMElastic, out dfUnusedEffort);

            // True when the first-order value is strictly the smaller one. The moment is then also
            // taken from the first order, so shear and moment always come from the same call.
            bool bLoadCaseGenerated = false;

            if (nAutomaticValues == 1)
            {
                bShowLoadCaseName = false;
                m_sCaseName = new string[1];
                m_dfRequiredStrength = new double[1];
                m_dfRequiredMoment = new double[1];
                m_dfRequiredAxialLoad = new double[1];

                // Required strength is the shear capacity VR when DefaultUniformLoad is 0.
                // Otherwise it is a TR value: plastic when UFLType is 0, elastic otherwise.
                // Example: dfVR12 = 120 and m_dfVR = 150 give 120 with bLoadCaseGenerated true;
                // equal values give false.
                if (m_nDefaultUniformLoad == 0)
                {
                    m_dfRequiredStrength[0] = Math.Min(m_dfVR, dfVR12);
                    bLoadCaseGenerated = dfVR12 < m_dfVR;
                }
                else if (nUFLType == 0)
                {
                    m_dfRequiredStrength[0] = Math.Min(m_dfTRPlastic, dfTRPlastic12);
                    bLoadCaseGenerated = dfTRPlastic12 < m_dfTRPlastic;
                }
                else
                {
                    m_dfRequiredStrength[0] = Math.Min(m_dfTRElastic, dfTRElastic12);
                    bLoadCaseGenerated = dfTRElastic12 < m_dfTRElastic;
                }

                // MomentType 0 takes the plastic moment and any other value the elastic one, each
                // from whichever call supplied the strength.
                if (nMomentType == 0)
                {
                    if (bLoadCaseGenerated == true)
                        m_dfRequiredMoment[0] = dfMPlastic12;
                    else
                        m_dfRequiredMoment[0] = m_dfMPlastic;
                }
                else
                {
                    if (bLoadCaseGenerated == true)
                        m_dfRequiredMoment[0] = dfMElastic12;
                    else
                        m_dfRequiredMoment[0] = m_dfMElastic;
                }

                // No axial load in automatic mode.
                m_dfRequiredAxialLoad[0] = 0;
            }
            else
            {
                // Load case mode: Utils.computeTheEfforts replaces all four parallel arrays with
                // one entry per case.
                bShowLoadCaseName = true;
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out m_dfRequiredMoment, out m_dfRequiredAxialLoad, out m_dfRequiredStrength, out m_sCaseName, 1);
                // The length test comes first, so an empty array never reaches the index. A single
                // case whose name starts with SimpleMax hides case names.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }

            // The data of both beams is taken relative to their intersection point.
            IPoint3d pIntersectionPoint;
            Utils.getIntersectionPoint(m_joint.InputObjects, out pIntersectionPoint, null);
            m_ProfilesData = new ProfileData[2];
            for (int i = 0; i < 2; ++i)
                m_ProfilesData[i] = new ProfileData(m_joint.InputObjects[i] as IBeam, pIntersectionPoint);
            // Default plate material, which is used as is when presizing.
            m_PlateMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));

            // When checking, the first created object whose role name starts with "Plate#"
            // supplies the material instead. Later plates are not looked at.
            if (bUsedForChecking == true)
            {
                for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                {
                    if (m_joint.CreatedObjects[i].RoleObject.Name.ToString().StartsWith("Plate#") == true)
                    {
                        m_PlateMaterial = new Material((m_joint.CreatedObjects[i] as IEqualPartObject).Material.ToString());
                        break;
                    }
                }
            }

            // Default sizes and bolt settings are reloaded on every run, so changed defaults take
            // effect the next time. They serve only as fallbacks for missing joint parameters.
            m_dfDefaultPlateThickness = ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness");
            m_dfDefaultWeldThickness = ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");
            m_sDefaultBoltStandard = ASDefaultsProvider.Instance.GetDefaultString(401, "Norm");
            m_sDefaultBoltSet = ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur");
            m_sDefaultBoltMaterial = ASDefaultsProvider.Instance.GetDefaultString(401, "Material");
            m_dfDefaultBoltDiameter = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            m_dfHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
        }

        /// <summary>
        /// Checks the web bolts through the plate and the chosen beam web. The layer arrays hold
        /// [0] the web plate with m_PlateMaterial and [1] the main (profile 0) or secondary
        /// (profile 1) web. Returns CheckOk only when the check is Ok, and HasErrors otherwise.
        /// </summary>
        eJointStatus checkBoltsOnWeb(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bMainBeam, string sChapterName,
                                    string sBoltStandard, string sBoltMaterial, double dfPlateThickness, int nTorsorsIndex)
        {
            double[] dfFu = new double[2];
            double[] dfThickness = new double[2];
            dfThickness[0] = dfPlateThickness;
            dfFu[0] = m_PlateMaterial.Fu;
            if (bMainBeam)
            {
                dfThickness[1] = m_ProfilesData[0].tw;
                dfFu[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfThickness[1] = m_ProfilesData[1].tw;
                dfFu[1] = m_ProfilesData[1].Material.Fu;
            }

            // WebPlateSide 0 counts two identical web plates; any other value counts one.
            int nNumberOfIdenticalConnObjs = 1;
            if (Utils.getJointParameter(m_joint, "WebPlateSide", 0) == 0)
                nNumberOfIdenticalConnObjs = 2;

            // The chapter title is looked up by prompt key, so sChapterName must be a Prompts key.
            Report.AddChapter(Prompts.Instance[sChapterName]);
            BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard,
                                                            m_DesignSystem, BoltPattern, dfFu, dfThickness, false, 0);
            Check.ThreadCondition = m_BoltThreadCondition;
            Check.BoltStandard = sBoltStandard;
            Check.BoltMaterial = sBoltMaterial;
            Check.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;
            // Index 1 is the beam layer. Its offset depends on the web plate alignment and the
            // beam depths; see getVerticalTopOffset.
            Check.BoltVerticalTopOffset[1] = getVerticalTopOffset(bMainBeam);
            Check.UseElasticMethod = m_nBoltCheckMethod;
            // The required shear is passed in three argument positions, and the axial load in the
            // second.
            if (Check.Check(m_dfRequiredStrength[nTorsorsIndex], m_dfRequiredAxialLoad[nTorsorsIndex], m_dfRequiredStrength[nTorsorsIndex], m_dfRequiredStrength[nTorsorsIndex]) != CheckState.Ok)
                return eJointStatus.eJointHasErrors;
            return eJointStatus.eJoint_CheckOk;
        }

        /// <summary>
        /// Checks the web plate in shear against the chosen beam's web thickness, with the plate
        /// count following WebPlateSide as in checkBoltsOnWeb. For a welded web, callers pass a
        /// pattern whose nh and nv are 0.
        /// </summary>
        eJointStatus checkPlateOnWeb(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bMainBeam,
                                     string sChapterName, double dfPlateThickness, double dfPlateHeight, int nTorsorsIndex)
        {
            double tw;
            if (bMainBeam)
            {
                tw = m_ProfilesData[0].tw;
            }
            else
            {
                tw = m_ProfilesData[1].tw;
            }

            Report.AddChapter(Prompts.Instance[sChapterName]);

            PlateStrengthCheck Check = new PlateStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                                                             dfPlateThickness, tw, dfPlateHeight, m_PlateMaterial);

            int nNumberOfIdenticalConnObjs = 1;
            if (Utils.getJointParameter(m_joint, "WebPlateSide", 0) == 0)
                nNumberOfIdenticalConnObjs = 2;
            Check.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;

            if (Check.Check(m_dfRequiredStrength[nTorsorsIndex]) != CheckState.Ok)
                return eJointStatus.eJointHasErrors;
            return eJointStatus.eJoint_CheckOk;
        }

        /// <summary>
        /// Checks the beam web around the bolts. The plate thickness is read from ThicknessWebPlate
        /// here instead of being passed in, so during presizing it sees the value written just
        /// before the call. bCheckBlockShearRuptureStrength is false when the web is not bolted.
        /// </summary>
        eJointStatus checkBeamOnWeb(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bMainBeam,
                                                 string sChapterName, bool bCheckBlockShearRuptureStrength, int nTorsorsIndex)
        {
            double H, tw;
            double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "ThicknessWebPlate", m_dfDefaultPlateThickness);
            if (bMainBeam)
            {
                tw = m_ProfilesData[0].tw;
                H = m_ProfilesData[0].H;
            }
            else
            {
                tw = m_ProfilesData[1].tw;
                H = m_ProfilesData[1].H;
            }

            Report.AddChapter(Prompts.Instance[sChapterName]);

            BeamStrengthCheck Check;
            if (bMainBeam)
            {
                Check = new BeamStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                                                                    tw, dfPlateThickness, H, m_ProfilesData[0].Material, bCheckBlockShearRuptureStrength);
            }
            else
            {
                Check = new BeamStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, m_DesignSystem,
                                                                    tw, dfPlateThickness, H, m_ProfilesData[1].Material, bCheckBlockShearRuptureStrength);
            }
            // Same vertical offset as used by checkBoltsOnWeb.
            Check.BoltVerticalTopOffset = getVerticalTopOffset(bMainBeam);
            if (Check.Check(m_dfRequiredStrength[nTorsorsIndex]) != CheckState.Ok)
                return eJointStatus.eJointHasErrors;
            return eJointStatus.eJoint_CheckOk;
        }

        /// <summary>
        /// Checks the web plate welds for minimum size, maximum size, and strength by the elastic
        /// method. All three checks run and write to the report, and any failure gives HasErrors.
        /// Polar moment, eccentricity and radial distances come from computeData4WebWeldCheck. On
        /// load case 0 the weld size is also recorded for the summary.
        /// </summary>
        eJointStatus checkWeldOnWeb(JointDesignReport Report, bool bUsedForChecking, bool bMainBeam, string sChapterName, double dfWeldThick, double dfPlateThick,
                                    double dfPlateLength, double dfPlateWidth, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;

            // Weld length used by the check: WidthWebPlate, defaulting to 0.7 × H of the first
            // beam before rounding. For example, H = 400 gives 280.
            double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "WidthWebPlate", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].H, 5, 0));

            // Two connected elements and a two-sided plate when WebPlateSide is 0.
            int nNumberOfConnectedElems = 1;
            if (Utils.getJointParameter(m_joint, "WebPlateSide", 0) == 0)
                nNumberOfConnectedElems = 2;
            // Layers as in checkBoltsOnWeb: [0] is the plate and [1] the beam web.
            double[] dfFu = new double[2];
            double[] dfThickness = new double[2];
            dfThickness[0] = dfPlateThick;
            dfFu[0] = m_PlateMaterial.Fu;
            if (bMainBeam)
            {
                dfThickness[1] = m_ProfilesData[0].tw;
                dfFu[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfThickness[1] = m_ProfilesData[1].tw;
                dfFu[1] = m_ProfilesData[1].Material.Fu;
            }

            // Filled by computeData4WebWeldCheck from the dfPlateLength and dfPlateWidth
            // arguments.
            double Ip = 0, e = 0, cx = 0, cy = 0;

            computeData4WebWeldCheck(dfPlateLength, dfPlateWidth, ref Ip, ref e, ref cx, ref cy);

            int nNumberOfIdenticalConnObjs = 1;
            if (Utils.getJointParameter(m_joint, "WebPlateSide", 0) == 0)
                nNumberOfIdenticalConnObjs = 2;
            bool bTwoSidePlate = false;
            if (nNumberOfIdenticalConnObjs == 2)
                bTwoSidePlate = true;

            Report.AddChapter(Prompts.Instance[sChapterName]);
            WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                                                            dfPlateHeight, dfWeldThick, m_dfFEXX, nNumberOfConnectedElems, dfThickness, dfFu, bTwoSidePlate);
            Check.Ip = Ip;
            Check.e = e;
            Check.cx = cx;
            Check.cy = cy;
            Check.NumberOfIdenticalConnObjs = nNumberOfIdenticalConnObjs;

            // The minimum size check sets the first status; the maximum size and strength checks
            // can only lower it.
            if (Check.CheckMinWeldSize() == CheckState.Ok)
                Status = eJointStatus.eJoint_CheckOk;
            else
                Status = eJointStatus.eJointHasErrors;
            if (Check.CheckMaxWeldSize() != CheckState.Ok)
                Status = eJointStatus.eJointHasErrors;
            if (Check.CheckWeldStrength_ElasticMethod(m_dfRequiredAxialLoad[nTorsorsIndex], m_dfRequiredStrength[nTorsorsIndex]) != CheckState.Ok)
                Status = eJointStatus.eJointHasErrors;
            // For load case 0 only, any entry with this chapter name is replaced, so each weld
            // appears once. During presizing this runs once per trial size. The entry left at the
            // end comes from the last call, which carries the size finally kept.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.RemoveAll(w => w.Name == sChapterName);
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = sChapterName,
                    Thickness = dfWeldThick
                });
            return Status;
        }

        /// <summary>
        /// Checks the flange bolts under the flange force F = M × 1000 / H + N / 2, with H taken
        /// from profile 0. Example: M = 100, H = 400 and N = 40 give 250 + 20 = 270. The layers are
        /// the plate, the flange and, with inner plates, the inner plate; every plate layer uses
        /// m_PlateMaterial.
        /// </summary>
        private eJointStatus checkBoltsOnFlange(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bMainBeam, bool bTop,
                                                string sChapterName, bool bCreateInnerPlates, double dPlateThick, double dInnerPlateThick,
                                                string sBoltStandard, string sBoltMaterial, double[] HorizOffset, double[] VertOffset, int nTorsorsIndex)
        {
            double[] dfThickness;
            double[] dfFu;
            double dfAddLoad = m_dfRequiredMoment[nTorsorsIndex] * 1000.0 / m_ProfilesData[0].H + m_dfRequiredAxialLoad[nTorsorsIndex] / 2;
            // Three layers with inner plates, two without.
            if (bCreateInnerPlates == true)
            {
                dfThickness = new double[3];
                dfFu = new double[3];
            }
            else
            {
                dfThickness = new double[2];
                dfFu = new double[2];
            }
            dfThickness[0] = dPlateThick;
            dfFu[0] = m_PlateMaterial.Fu;
            if (bMainBeam)
            {
                dfThickness[1] = m_ProfilesData[0].tf;
                dfFu[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfThickness[1] = m_ProfilesData[1].tf;
                dfFu[1] = m_ProfilesData[1].Material.Fu;
            }

            if (bCreateInnerPlates == true)
            {
                dfThickness[2] = dInnerPlateThick;
                dfFu[2] = m_PlateMaterial.Fu;
            }

            Report.AddChapter(Prompts.Instance[sChapterName]);
            BoltStrengthCheck Check = new BoltStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard,
                                                            m_DesignSystem, BoltPattern, dfFu, dfThickness, true, 0);

            Check.ThreadCondition = m_BoltThreadCondition;
            Check.BoltStandard = sBoltStandard;
            Check.BoltMaterial = sBoltMaterial;

            // With inner plates the check counts two identical connection objects and receives the
            // horizontal offsets. Without them it keeps its own setting.
            if (bCreateInnerPlates == true)
            {
                Check.NumberOfIdenticalConnObjs = 2;
                Check.BoltHorizontalLeftOffset = HorizOffset;
            }

            // Vertical offsets always apply; VertOffset[1] centres the bolt group on the flange.
            Check.BoltVerticalTopOffset = VertOffset;
            // Only the flange force is passed; the other three load arguments are zero.
            if (Check.Check(dfAddLoad, 0, 0, 0) != CheckState.Ok)
                return eJointStatus.eJointHasErrors;
            return eJointStatus.eJoint_CheckOk;
        }

        /// <summary>
        /// Checks the flange plate under the same flange force. The inner plate enters as an
        /// additional thickness and height, both zero when there are no inner plates, and the gauge
        /// is passed as the distance between the central bolts.
        /// </summary>
        private eJointStatus checkPlateOnFlange(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bMainBeam,
                                                string sChapterName, double dfPlateThickness, double dfPlateHeight, double dfAddPlateThick,
                                                double dfAddPlateHeight, double dfDistBtwCenterBolts, int nTorsorsIndex)
        {
            double tf;
            double dfAddLoad = m_dfRequiredMoment[nTorsorsIndex] * 1000.0 / m_ProfilesData[0].H + m_dfRequiredAxialLoad[nTorsorsIndex] / 2;

            if (bMainBeam)
            {
                tf = m_ProfilesData[0].tf;
            }
            else
            {
                tf = m_ProfilesData[1].tf;
            }

            Report.AddChapter(Prompts.Instance[sChapterName]);

            PlateStrengthCheck_FlangeSplice Check = new PlateStrengthCheck_FlangeSplice(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern,
                                                                        m_DesignSystem, dfPlateThickness, tf, dfPlateHeight, m_PlateMaterial);

            Check.AddPlateThickness = dfAddPlateThick;
            Check.AddPlateHeight = dfAddPlateHeight;
            Check.DistBtwCenterBolts = dfDistBtwCenterBolts;

            if (Check.Check(dfAddLoad) != CheckState.Ok)
                return eJointStatus.eJointHasErrors;
            return eJointStatus.eJoint_CheckOk;
        }

        /// <summary>
        /// Checks block tension rupture of the flange under the flange force. The flange width W
        /// takes the place of the depth used in the web version. Only this one check runs, under
        /// its own section heading.
        /// </summary>
        private eJointStatus checkBeamOnFlange(JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bMainBeam,
                                               string sChapterName, double dfPlateThickness, bool bCheckBlockShearRuptureStrength, int nTorsorsIndex)
        {
            double tw, W;
            double dfAddLoad = m_dfRequiredMoment[nTorsorsIndex] * 1000.0 / m_ProfilesData[0].H + m_dfRequiredAxialLoad[nTorsorsIndex] / 2;

            if (bMainBeam)
            {
                tw = m_ProfilesData[0].tw;
                W = m_ProfilesData[0].W;
            }
            else
            {
                tw = m_ProfilesData[1].tw;
                W = m_ProfilesData[1].W;
            }

            Report.AddChapter(Prompts.Instance[sChapterName]);
            BeamStrengthCheck Check;
            if (bMainBeam)
            {
                Check = new BeamStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern,
                                                            m_DesignSystem, tw, dfPlateThickness, W, m_ProfilesData[0].Material, bCheckBlockShearRuptureStrength);
            }
            else
            {
                Check = new BeamStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern,
                                                            m_DesignSystem, tw, dfPlateThickness, W, m_ProfilesData[1].Material, bCheckBlockShearRuptureStrength);
            }

            Report.AddSection(Prompts.Instance["JCheck_BlockTensionRuptureStrength"]);
            if (Check.Check_BlockTensionRuptureStrength(dfAddLoad) != CheckState.Ok)
                return eJointStatus.eJointHasErrors;
            return eJointStatus.eJoint_CheckOk;
        }

        /// <summary>
        /// Checks the welds between flange plate and flange under the flange force. When checking,
        /// it looks for the matching created weld: Weld#5 or Weld#1 (top or bottom) on the main
        /// side, Weld#6 or Weld#2 on the secondary side. Finding one raises the connected element
        /// count to 2. During presizing bUsedForChecking is false, no lookup happens, and the count
        /// stays 1.
        /// </summary>
        private eJointStatus checkWeldOnFlange(JointDesignReport Report, bool bUsedForChecking, bool bConnectionOnTop, bool bMainBeam, string sChapterName, double dfPlateThick,
                                               double dfWeldThick, double dfWeldLength, double dfAddWeldThick, double dfAddWeldLength, int nTorsorsIndex)
        {
            int nNumberOfConnectedElems = 1;
            // -1 means no matching weld was found. The value is only ever compared with -1.
            int nNumberOfDifferentLinearWeldsObjsNumber = -1;
            double[] dfThickness = new double[2];
            double[] dfFu = new double[2];
            double dfFyAddLoad1 = m_dfRequiredMoment[nTorsorsIndex] * 1000.0 / m_ProfilesData[0].H + m_dfRequiredAxialLoad[nTorsorsIndex] / 2;    // Moment loading

            // Layers: [0] is the plate, and [1] is the beam's web thickness tw with the beam's Fu.
            dfThickness[0] = dfPlateThick;
            dfFu[0] = m_PlateMaterial.Fu;
            if (bMainBeam)
            {
                dfThickness[1] = m_ProfilesData[0].tw;
                dfFu[1] = m_ProfilesData[0].Material.Fu;
            }
            else
            {
                dfThickness[1] = m_ProfilesData[1].tw;
                dfFu[1] = m_ProfilesData[1].Material.Fu;
            }

            if (bUsedForChecking == true)
            {
                for (int i = 0; i < m_joint.CreatedObjects.Count; ++i)
                {
                    // The search stops at the first created object with the right role name, and
                    // only its IsCombiWelding result is used.
                    if (bMainBeam == true)
                    {
                        if (((m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#5" && bConnectionOnTop == true) ||
                              (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#1" && bConnectionOnTop == false)))
                        {
                            nNumberOfDifferentLinearWeldsObjsNumber = (m_joint.CreatedObjects[i] as IWeld).IsCombiWelding();
                            break;
                        }
                    }
                    else
                    {
                        if (((m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#6" && bConnectionOnTop == true) ||
                             (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Weld#2" && bConnectionOnTop == false)))
                        {
                            nNumberOfDifferentLinearWeldsObjsNumber = (m_joint.CreatedObjects[i] as IWeld).IsCombiWelding();
                            break;
                        }
                    }
                }
            }
            if (nNumberOfDifferentLinearWeldsObjsNumber != -1)
                nNumberOfConnectedElems = 2;    // Alway is 2 (flange and its plate)

            eJointStatus Status;

            Report.AddChapter(Prompts.Instance[sChapterName]);
            bool bTwoSidePlate = false;
            // A non-zero CreateInnerPlates marks a two-sided plate and raises the identical object
            // count to 3; otherwise the count is 1.
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bTwoSidePlate = true;
            WeldStrengthCheck Check = new WeldStrengthCheck(NAJoints.SpliceJoint, new UnitsManager(m_joint.Units), Report, m_NAStandard,
                                                            m_DesignSystem, dfWeldLength, dfWeldThick, m_dfFEXX, nNumberOfConnectedElems,
                                                            dfThickness, dfFu, bTwoSidePlate);
            // Extra weld length and thickness for inner plates. Callers pass zero for both when
            // there are none.
            Check.WeldLengthAdditional = dfAddWeldLength;
            Check.WeldThicknessAdditional = dfAddWeldThick;

            if (bTwoSidePlate == false)
                Check.NumberOfIdenticalConnObjs = 1;
            else
                Check.NumberOfIdenticalConnObjs = 3;
            // A single strength check under the flange force decides the status.
            if (Check.Check(dfFyAddLoad1) == CheckState.Ok)
                Status = eJointStatus.eJoint_CheckOk;
            else
                Status = eJointStatus.eJointHasErrors;

            // Same one-entry-per-chapter rule as in checkWeldOnWeb.
            if (nTorsorsIndex == 0)
                m_WeldsThickness.RemoveAll(w => w.Name == sChapterName);
            if (nTorsorsIndex == 0)
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = sChapterName,
                    Thickness = dfWeldThick
                });
            return Status;
        }
        #endregion

        #region checkings
        /// <summary>
        /// Checks the top flange splice on the main beam for one load case. Connection type 0 or 2
        /// bolts this side and 1 or 3 welds it. The plate check always runs, and the beam block
        /// check runs only with bolts. Status starts as eJointNA and becomes HasErrors on any
        /// failure; the caller tests only for HasErrors, so NA counts as passing.
        /// </summary>
        eJointStatus checkJoint_MainFlTop(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_MainFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
            double dfTotalWidth, dfTotalLength, dfInnerHeight;
            bool bCreateInnerPlates = false;
            // Inner plates are present when CreateInnerPlates is non-zero.
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            double dfFlangePlateThickTop = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsTopFlangePlate1stBeam", m_dfDefaultWeldThickness);
            double dfInnerPlatesThickTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
            string sBoltStandardTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
            string sBoltMaterialTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            // With the default of 3, this side takes the weld branch below.
            int nFlangeConnectionTypeTop = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
            // Size defaults scale with profile 0's flange width W and the default bolt diameter.
            // For W = 200 the plate is 0.7W = 140 wide and 1.5W = 300 long, and the inner plates
            // are 0.4W = 80 wide, all before Utils.roundValueUp.
            double dfInnerPlatesWidthTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            double dfBoltsFlangeGaugeDistTop = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
            dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength1stBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            // The inner plate length is the flange plate length plus the inner plates' edge
            // distance.
            dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamTop", 0);
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);
            // The next three values go to checkWeldOnFlange, in order, as weld length, additional
            // thickness and additional length. dfSecondaryFlangeWeldThickness2 = 2 × (length −
            // gap) + width, for example 2 × (300 − 5) + 140 = 730. The additional thickness is the
            // flange plate thickness. The additional length is 2 × (2 × (inner length − gap) +
            // inner width), for example 2 × (590 + 80) = 1340.
            double dfSecondaryFlangeWeldLength = dfFlangePlateThickTop;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidthTop);
            // Without inner plates, their thickness and width and both additional weld values are
            // zeroed, so the plate and weld checks see a single plate.
            if (bCreateInnerPlates == false)
            {
                dfInnerPlatesThickTop = 0;
                dfInnerPlatesWidthTop = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            // When this side is bolted, check the bolts. Otherwise clear the pattern's rows and
            // columns so the plate check below sees no holes, and turn off block shear.
            if ((nFlangeConnectionTypeTop == 0) || (nFlangeConnectionTypeTop == 2))
            {
                Status = checkBoltsOnFlange(Report, BoltPattern, true, true, "JCheck_BoltCheckingOnMainFlangeTop", bCreateInnerPlates, dfFlangePlateThickTop,
                                            dfInnerPlatesThickTop, sBoltStandardTop, sBoltMaterialTop, HorizOffset, VertOffset, nTorsorsIndex);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            // The plate check runs whether or not there are holes.
            eJointStatus localStatus = checkPlateOnFlange(Report, BoltPattern, true, "JCheck_PlateCheckingOnMainFlangeTop", dfFlangePlateThickTop,
                                                          dfTotalWidth, dfInnerPlatesThickTop, dfInnerPlatesWidthTop, dfBoltsFlangeGaugeDistTop, nTorsorsIndex);
            if (localStatus != eJointStatus.eJoint_CheckOk)
                Status = eJointStatus.eJointHasErrors;

            // Beam block rupture is checked only when this side is bolted.
            if (nFlangeConnectionTypeTop == 0 || nFlangeConnectionTypeTop == 2)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_MainBeamCheckingOnFlangeTop", dfFlangePlateThickTop, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            // Welded side: check the welds between plate and flange.
            if ((nFlangeConnectionTypeTop == 1) || (nFlangeConnectionTypeTop == 3))
            {
                localStatus = checkWeldOnFlange(Report, true, true, true, "JCheck_WeldCheckingOnMainFlangeTop", dfFlangePlateThickTop, dfSecondaryFlangeWeldThickness,
                                                dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    Status = eJointStatus.eJointHasErrors;
            }
            return Status;
        }

        /// <summary>
        /// Works like the top check, but each group of values may come from the top parameters.
        /// FlangeSetting 1 takes plate thickness, connection type, gauge, width and length from the
        /// top. FlangeSetting4InnerPlates 1 takes the inner plate values from the top.
        /// BoltsFlangeSetting 1 takes the bolt standard and material from the top. The bolt pattern
        /// follows its own settings in getBoltPattern_MainFlangeBottom.
        /// </summary>
        eJointStatus checkJoint_MainFlBottom(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_MainFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
            double dfTotalWidth, dfTotalLength, dfInnerHeight;
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;

            int nFlangeSetting = (int)Utils.getJointParameter(m_joint, "FlangeSetting", 1);    // Physical connection between flange
            int nFlangeSetting4InnerPlates = (int)Utils.getJointParameter(m_joint, "FlangeSetting4InnerPlates", 1);    // Physical connection between flange for inner plates
            int nBoltsFlangeSetting = (int)Utils.getJointParameter(m_joint, "BoltsFlangeSetting", 1);
            string sBoltStandard;
            string sBoltMaterial;
            double dfInnerPlateThick;
            double dfFlangePlateThick;
            int nFlangeConnectionType;
            double dfInnerPlatesWidth;
            double dfBoltsFlangeGaugeDist;
            // The weld size is always the first beam's bottom value, whatever FlangeSetting says.
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsBottomFlangePlate1stBeam", m_dfDefaultWeldThickness);

            // For example, with FlangeSetting 1 and a top plate of 12, this check uses 12 even
            // when FlangePlateThicknessBottom holds 10.
            if (nFlangeSetting == 1)
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            else
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessBottom", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeBottom", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistBottom", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }
            else // Use bottom flange as reference for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessBottom", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthBottom", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }

            if (nBoltsFlangeSetting == 1) // Must use top flange bolt parameters when checking bottom flange
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            }
            else
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardBottom", m_sDefaultBoltStandard);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialBottom", m_sDefaultBoltMaterial);
            }
            if (nFlangeSetting == 1)
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength1stBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            else
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthBottom", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength1stBeamBottom", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
            {
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamTop", 0);
            }
            else // Use bottom flange as reference for inner plates
            {
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamBottom", 0);
            }
            // GapTo1stBeam, default 5, shortens the weld lengths computed next.
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);

            double dfSecondaryFlangeWeldLength = dfFlangePlateThick;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidth);

            if (bCreateInnerPlates == false)
            {
                dfInnerPlateThick = 0;
                dfInnerPlatesWidth = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }

            bool bCheckBlockShearRuptureStrength = true;
            // As on the top side, bolts on the main beam for type 0 or 2.
            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 2)
            {
                Status = checkBoltsOnFlange(Report, BoltPattern, true, true, "JCheck_BoltCheckingOnMainFlangeBottom", bCreateInnerPlates, dfFlangePlateThick,
                    dfInnerPlateThick, sBoltStandard, sBoltMaterial, HorizOffset, VertOffset, nTorsorsIndex);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            eJointStatus localStatus = checkPlateOnFlange(Report, BoltPattern, true, "JCheck_PlateCheckingOnMainFlangeBottom", dfFlangePlateThick,
                dfTotalWidth, dfInnerPlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, nTorsorsIndex);

            if (localStatus != eJointStatus.eJoint_CheckOk)
                Status = eJointStatus.eJointHasErrors;

            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 2)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_MainBeamCheckingOnFlangeBottom", dfFlangePlateThick, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            if ((nFlangeConnectionType == 1) || (nFlangeConnectionType == 3))
            {   //Welds
                localStatus = checkWeldOnFlange(Report, true, false, true, "JCheck_WeldCheckingOnMainFlangeBottom", dfFlangePlateThick, dfSecondaryFlangeWeldThickness,
                                                dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    Status = eJointStatus.eJointHasErrors;
            }
            return Status;
        }

        /// <summary>
        /// Top flange on the secondary beam. It has the same structure as checkJoint_MainFlTop but
        /// uses the second beam's length, gap and weld parameters. Connection types map the other
        /// way on this side: 0 or 1 bolts and 2 or 3 welds, so 0 bolts both beams, 3 welds both,
        /// and 1 or 2 bolts one side and welds the other. The width defaults still use profile 0's
        /// W.
        /// </summary>
        eJointStatus checkJoint_SecFlTop(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_SecFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
            double dfTotalWidth, dfTotalLength, dfInnerHeight;
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            double dfFlangePlateThickTop = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsTopFlangePlate2ndBeam", m_dfDefaultWeldThickness);
            double dfInnerPlatesThickTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
            string sBoltStandardTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
            string sBoltMaterialTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            int nFlangeConnectionTypeTop = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);
            double dfInnerPlatesWidthTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            double dfBoltsFlangeGaugeDistTop = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
            dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength2ndBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamTop", 0);
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);
            double dfSecondaryFlangeWeldLength = dfFlangePlateThickTop;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidthTop);
            if (bCreateInnerPlates == false)
            {
                dfInnerPlatesThickTop = 0;
                dfInnerPlatesWidthTop = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            // Bolts on the secondary side for type 0 or 1.
            if ((nFlangeConnectionTypeTop == 0) || (nFlangeConnectionTypeTop == 1))
            {
                Status = checkBoltsOnFlange(Report, BoltPattern, true, true, "JCheck_BoltCheckingOnSecFlangeTop", bCreateInnerPlates, dfFlangePlateThickTop,
                                            dfInnerPlatesThickTop, sBoltStandardTop, sBoltMaterialTop, HorizOffset, VertOffset, nTorsorsIndex);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            eJointStatus localStatus = checkPlateOnFlange(Report, BoltPattern, true, "JCheck_PlateCheckingOnSecFlangeTop", dfFlangePlateThickTop,
                                                          dfTotalWidth, dfInnerPlatesThickTop, dfInnerPlatesWidthTop, dfBoltsFlangeGaugeDistTop, nTorsorsIndex);
            if (localStatus != eJointStatus.eJoint_CheckOk)
                Status = eJointStatus.eJointHasErrors;

            if (nFlangeConnectionTypeTop == 0 || nFlangeConnectionTypeTop == 1)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_SecBeamCheckingOnFlangeTop", dfFlangePlateThickTop, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            // Welds on the secondary side for type 2 or 3.
            if ((nFlangeConnectionTypeTop == 2) || (nFlangeConnectionTypeTop == 3))
            {
                localStatus = checkWeldOnFlange(Report, true, true, false, "JCheck_WeldCheckingOnSecFlangeTop", dfFlangePlateThickTop, dfSecondaryFlangeWeldThickness,
                                                      dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    Status = eJointStatus.eJointHasErrors;
            }
            return Status;
        }

        /// <summary>
        /// Bottom flange on the secondary beam. It chooses top or bottom values as
        /// checkJoint_MainFlBottom does and maps connection types as checkJoint_SecFlTop does.
        /// </summary>
        eJointStatus checkJoint_SecFlBottom(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_SecFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
            double dfTotalWidth, dfTotalLength, dfInnerHeight;
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;

            int nFlangeSetting = (int)Utils.getJointParameter(m_joint, "FlangeSetting", 1);    // Physical connection between flange
            int nFlangeSetting4InnerPlates = (int)Utils.getJointParameter(m_joint, "FlangeSetting4InnerPlates", 1);    // Physical connection between flange for inner plates
            int nBoltsFlangeSetting = (int)Utils.getJointParameter(m_joint, "BoltsFlangeSetting", 1);
            string sBoltStandard;
            string sBoltMaterial;
            double dfInnerPlateThick;
            double dfFlangePlateThick;
            int nFlangeConnectionType;
            double dfInnerPlatesWidth;
            double dfBoltsFlangeGaugeDist;
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsBottomFlangePlate2ndBeam", m_dfDefaultWeldThickness);

            if (nFlangeSetting == 1)
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            else
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessBottom", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeBottom", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistBottom", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }
            else // Use bottom flange as reference for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessBottom", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthBottom", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }

            if (nBoltsFlangeSetting == 1) // Must use top flange bolt parameters when checking bottom flange
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            }
            else
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardBottom", m_sDefaultBoltStandard);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialBottom", m_sDefaultBoltMaterial);
            }
            if (nFlangeSetting == 1)
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength2ndBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            else
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthBottom", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength2ndBeamBottom", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
            {
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamTop", 0);
            }
            else // Use bottom flange as reference for inner plates
            {
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamBottom", 0);
            }

            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);
            double dfSecondaryFlangeWeldLength = dfFlangePlateThick;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidth);

            if (bCreateInnerPlates == false)
            {
                dfInnerPlateThick = 0;
                dfInnerPlatesWidth = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            // Same secondary-side mapping: type 0 or 1 means bolts.
            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 1)
            {
                Status = checkBoltsOnFlange(Report, BoltPattern, true, true, "JCheck_BoltCheckingOnSecFlangeBottom", bCreateInnerPlates, dfFlangePlateThick,
                    dfInnerPlateThick, sBoltStandard, sBoltMaterial, HorizOffset, VertOffset, nTorsorsIndex);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            eJointStatus localStatus = checkPlateOnFlange(Report, BoltPattern, true, "JCheck_PlateCheckingOnSecFlangeBottom", dfFlangePlateThick,
                dfTotalWidth, dfInnerPlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, nTorsorsIndex);

            if (localStatus != eJointStatus.eJoint_CheckOk)
                Status = eJointStatus.eJointHasErrors;

            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 1)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_SecBeamCheckingOnFlangeBottom", dfFlangePlateThick, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            if ((nFlangeConnectionType == 2) || (nFlangeConnectionType == 3))
            {   //Welds
                localStatus = checkWeldOnFlange(Report, true, false, false, "JCheck_WeldCheckingOnSecFlangeBottom", dfFlangePlateThick, dfSecondaryFlangeWeldThickness,
                                                dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    Status = eJointStatus.eJointHasErrors;
            }
            return Status;
        }

        /// <summary>
        /// Checks the main beam's web splice: bolts for WebPlateConnectionType 0 or 2, welds for 1
        /// or 3, and the plate and beam web checks always. Unlike the flange methods,
        /// checkBeamOnWeb also runs for a welded web, then with the zeroed pattern and block shear
        /// off. Status starts as CheckOk.
        /// </summary>
        eJointStatus checkJoint_MainWeb(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJoint_CheckOk;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_MainWeb(out BoltPattern);
            int nWebPlateConnectionType = (int)Utils.getJointParameter(m_joint, "WebPlateConnectionType", 0);
            string sBoltStandard = (string)Utils.getJointParameter(m_joint, "WebBoltsStandard", m_sDefaultBoltStandard);
            string sBoltMaterial = (string)Utils.getJointParameter(m_joint, "WebBoltsMaterial", m_sDefaultBoltMaterial);
            double dfPlateHeight, dfPlateThickness = (double)Utils.getJointParameter(m_joint, "ThicknessWebPlate", m_dfDefaultPlateThickness);
            double dfWeldsThick = (double)Utils.getJointParameter(m_joint, "WeldsWebPlate1stBeam", m_dfDefaultWeldThickness);
            double dfWeldsLength;

            // The plate height defaults to 0.7 × the clear web depth H − 2tf of profile 0. For H =
            // 400 and tf = 15 that is 0.7 × 370 = 259 before rounding.
            dfPlateHeight = (double)Utils.getJointParameter(m_joint, "WidthWebPlate",
                Utils.roundValueUp(m_joint, 0.7 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));

            // Weld length is the plate length on the first beam minus GapTo1stBeam. The length
            // defaults to 1.5 × clear depth, which is 555 in the example above.
            dfWeldsLength = (double)Utils.getJointParameter(m_joint, "LengthWebPlate1stBeam",
                Utils.roundValueUp(m_joint, 1.5 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));
            dfWeldsLength -= (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);

            bool bCheckBlockShearRuptureStrength = true;
            if ((nWebPlateConnectionType == 0) || (nWebPlateConnectionType == 2))
            {
                Status = checkBoltsOnWeb(Report, BoltPattern, true, "JCheck_BoltCheckingOnMainWeb", sBoltStandard, sBoltMaterial, dfPlateThickness, nTorsorsIndex);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            eJointStatus localStatus = checkPlateOnWeb(Report, BoltPattern, true, "JCheck_PlateCheckingOnMainWeb", dfPlateThickness, dfPlateHeight, nTorsorsIndex);
            if (localStatus != eJointStatus.eJoint_CheckOk)
                Status = eJointStatus.eJointHasErrors;
            // The beam web check is not gated by connection type.
            if (checkBeamOnWeb(Report, BoltPattern, true, "JCheck_MainBeamCheckingOnWeb", bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                Status = eJointStatus.eJointHasErrors;
            if ((nWebPlateConnectionType == 1) || (nWebPlateConnectionType == 3))
            {
                localStatus = checkWeldOnWeb(Report, true, true, "JCheck_WeldCheckingOnMainWeb", dfWeldsThick, dfPlateThickness, dfPlateHeight, dfWeldsLength, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    Status = eJointStatus.eJointHasErrors;
            }
            return Status;
        }

        /// <summary>
        /// Secondary web: bolts for type 0 or 1 and welds for 2 or 3, so one type value can bolt
        /// one beam and weld the other. Plate height and length defaults still use profile 0.
        /// </summary>
        eJointStatus checkJoint_SecWeb(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJoint_CheckOk;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_SecWeb(out BoltPattern);
            int nWebPlateConnectionType = (int)Utils.getJointParameter(m_joint, "WebPlateConnectionType", 0);
            string sBoltStandard = (string)Utils.getJointParameter(m_joint, "WebBoltsStandard", m_sDefaultBoltStandard);
            string sBoltMaterial = (string)Utils.getJointParameter(m_joint, "WebBoltsMaterial", m_sDefaultBoltMaterial);
            double dfPlateHeight, dfPlateThickness = (double)Utils.getJointParameter(m_joint, "ThicknessWebPlate", m_dfDefaultPlateThickness);
            double dfWeldsThick = (double)Utils.getJointParameter(m_joint, "WeldsWebPlate2ndBeam", m_dfDefaultWeldThickness);
            double dfWeldsLength;

            dfPlateHeight = (double)Utils.getJointParameter(m_joint, "WidthWebPlate",
                Utils.roundValueUp(m_joint, 0.7 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));

            dfWeldsLength = (double)Utils.getJointParameter(m_joint, "LengthWebPlate2ndBeam",
                Utils.roundValueUp(m_joint, 1.5 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));
            dfWeldsLength -= (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);

            bool bCheckBlockShearRuptureStrength = true;
            if ((nWebPlateConnectionType == 0) || (nWebPlateConnectionType == 1))
            {
                Status = checkBoltsOnWeb(Report, BoltPattern, false, "JCheck_BoltCheckingOnSecWeb", sBoltStandard, sBoltMaterial, dfPlateThickness, nTorsorsIndex);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            eJointStatus localStatus = checkPlateOnWeb(Report, BoltPattern, false, "JCheck_PlateCheckingOnSecWeb", dfPlateThickness, dfPlateHeight, nTorsorsIndex);
            if (localStatus != eJointStatus.eJoint_CheckOk)
                Status = eJointStatus.eJointHasErrors;
            if (checkBeamOnWeb(Report, BoltPattern, false, "JCheck_SecBeamCheckingOnWeb", bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                Status = eJointStatus.eJointHasErrors;
            if ((nWebPlateConnectionType == 2) || (nWebPlateConnectionType == 3))
            {
                localStatus = checkWeldOnWeb(Report, true, false, "JCheck_WeldCheckingOnSecWeb", dfWeldsThick, dfPlateThickness, dfPlateHeight, dfWeldsLength, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    Status = eJointStatus.eJointHasErrors;
            }
            return Status;
        }
        #endregion

        #region presizing
        /// <summary>
        /// Moves the result of the last attempt into the real report. It copies the needed capacity
        /// values, adds a chapter of the same name, then puts the scratch report's last chapter
        /// object into that slot. The scratch report must already contain at least one chapter.
        /// </summary>
        void copyLastChapter(JointDesignReport Report, JointDesignReport CurrentReport)
        {
            Report.ConnectionCapacity.setNecessaryValuesFrom(CurrentReport.ConnectionCapacity);
            Report.AddChapter(CurrentReport.Chapter[CurrentReport.Chapter.Length - 1].Name);
            Report.Chapter[Report.Chapter.Length - 1] = CurrentReport.Chapter[CurrentReport.Chapter.Length - 1];
        }

        /// <summary>
        /// Presize step: +1 in ISOMetric and +1.5875 otherwise. For example, a metric 10 becomes
        /// 11.
        /// </summary>
        double nextSizeStep(double dfValue)
        {
            if (m_DesignSystem == DesignSystem.ISOMetric)
                return dfValue + 1;
            return dfValue + 1.5875;
        }

        /// <summary>
        /// Scratch report for presize attempts. It gets one load case with an empty name so the
        /// checks can add chapters. Every attempt resets its capacity values first, so only the
        /// last attempt's values are copied.
        /// </summary>
        JointDesignReport createCurrentReport()
        {
            JointDesignReport CurrentReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            CurrentReport.Name = Prompts.Instance["CurrentReport"];
            CurrentReport.AddLoadCase("");
            return CurrentReport;
        }

        /// <summary>
        /// Presizes the main top flange. It enlarges the bolt diameter until the bolt check passes,
        /// then the plate thickness, then the weld size, and writes each result back to the joint.
        /// Every trial goes into CurrentReport, and only the last chapter moves to Report. When no
        /// size passes, the starting size is restored and checked again, so the report and the
        /// joint show it with its errors.
        /// </summary>
        eJointStatus presizeJoint_MainFlTop(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            eJointStatus localStatus = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            JointDesignReport CurrentReport = createCurrentReport();
            RectangularBoltPattern BoltPattern;
            getBoltPattern_MainFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
            double dfTotalWidth, dfTotalLength, dfInnerHeight;
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsTopFlangePlate1stBeam", m_dfDefaultWeldThickness);
            double dfFlangePlateThickTop = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
            double dfInnerPlatesThickTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
            string sBoltStandardTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
            string sBoltSetTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsSetTop", m_sDefaultBoltSet);
            string sBoltMaterialTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            int nFlangeConnectionTypeTop = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
            double dfInnerPlatesWidthTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            double dfBoltsFlangeGaugeDistTop = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
            dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength1stBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamTop", 0);
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);
            double dfSecondaryFlangeWeldLength = dfFlangePlateThickTop;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidthTop);
            if (bCreateInnerPlates == false)
            {
                dfInnerPlatesThickTop = 0;
                dfInnerPlatesWidthTop = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            // bIterate becomes false when getNextAvailableBoltDiameter has no larger diameter,
            // which ends the loop.
            bool bIterate = true;
            // The starting diameter is kept for the fallback.
            double dfBoltDiameter = BoltPattern.BoltDiameter;
            if ((nFlangeConnectionTypeTop == 0) || (nFlangeConnectionTypeTop == 2))
            {
                // localStatus starts as eJointNA, so at least one check runs.
                while (localStatus != eJointStatus.eJoint_CheckOk && bIterate == true)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnMainFlangeTop", bCreateInnerPlates, dfFlangePlateThickTop,
                                                     dfInnerPlatesThickTop, sBoltStandardTop, sBoltMaterialTop, HorizOffset, VertOffset, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                    {
                        // After a failure, the next available diameter for this standard, set and
                        // material is stored in FlangeBoltsDiameterTop. The pattern is then
                        // rebuilt from parameters, so distances left at their diameter-based
                        // defaults grow too: 3 × 16 = 48 becomes 3 × 20 = 60 before rounding.
                        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandardTop, sBoltSetTop, sBoltMaterialTop, BoltPattern.BoltDiameter, out bIterate);
                        Joint.SetJointParam(BoltPattern.BoltDiameter, "FlangeBoltsDiameterTop");
                        getBoltPattern_MainFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
                    }
                }

                // No diameter passed: restore the original, write it back, rebuild the pattern and
                // check again, so the final chapter shows the original bolts.
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    BoltPattern.BoltDiameter = dfBoltDiameter;
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "FlangeBoltsDiameterTop");
                    getBoltPattern_MainFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnMainFlangeTop", bCreateInnerPlates, dfFlangePlateThickTop,
                                                     dfInnerPlatesThickTop, sBoltStandardTop, sBoltMaterialTop, HorizOffset, VertOffset, nTorsorsIndex);
                }
                // Only the final bolt chapter goes into the real report.
                copyLastChapter(Report, CurrentReport);
            }
            else
            {
                // No bolts on this side: the plate is checked without holes and block shear is
                // off.
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            // The bolt result becomes the base status. It stays eJointNA when this side has no
            // bolts.
            Status = localStatus;

            // Plate thickness
            double dfInitialPlateThick = dfFlangePlateThickTop;
            localStatus = eJointStatus.eJointNA;
            // Up to 10 trials. Metric example starting at 10: thicknesses 10 to 19 are checked. If
            // 19 fails, the value has already stepped to 20 and is reset below.
            for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnMainFlangeTop", dfFlangePlateThickTop,
                                                 dfTotalWidth, dfInnerPlatesThickTop, dfInnerPlatesWidthTop, dfBoltsFlangeGaugeDistTop, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    dfFlangePlateThickTop = nextSizeStep(dfFlangePlateThickTop);
            }
            // Every trial failed: go back to the starting thickness and check once more for the
            // report.
            if (localStatus != eJointStatus.eJoint_CheckOk)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                dfFlangePlateThickTop = dfInitialPlateThick;
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnMainFlangeTop", dfFlangePlateThickTop,
                                                 dfTotalWidth, dfInnerPlatesThickTop, dfInnerPlatesWidthTop, dfBoltsFlangeGaugeDistTop, nTorsorsIndex);
            }
            // Written unconditionally. The secondary top flange, and with FlangeSetting 1 both
            // bottom flanges, read this parameter and so start from this value.
            Joint.SetJointParam(dfFlangePlateThickTop, "FlangePlateThicknessTop");
            copyLastChapter(Report, CurrentReport);
            // Only a plate error lowers the status; a passing plate keeps the bolt result.
            if (localStatus == eJointStatus.eJointHasErrors)
                Status = localStatus;

            if (nFlangeConnectionTypeTop == 0 || nFlangeConnectionTypeTop == 2)
            {
                // Not iterated: the beam check runs once, straight into Report, with the final
                // plate thickness.
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_MainBeamCheckingOnFlangeTop", dfFlangePlateThickTop, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            if ((nFlangeConnectionTypeTop == 1) || (nFlangeConnectionTypeTop == 3))
            {
                // Same trial-and-fallback scheme for the weld size. bUsedForChecking is false, so
                // no created welds are looked up.
                double dfInitialWeldThick = dfSecondaryFlangeWeldThickness;
                localStatus = eJointStatus.eJointNA;
                for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, true, true, "JCheck_WeldCheckingOnMainFlangeTop", dfFlangePlateThickTop, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                        dfSecondaryFlangeWeldThickness = nextSizeStep(dfSecondaryFlangeWeldThickness);
                }
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    dfSecondaryFlangeWeldThickness = dfInitialWeldThick;
                    localStatus = checkWeldOnFlange(CurrentReport, false, true, true, "JCheck_WeldCheckingOnMainFlangeTop", dfFlangePlateThickTop, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                }
                // The final weld size, enlarged or original, is stored on the joint.
                Joint.SetJointParam(dfSecondaryFlangeWeldThickness, "WeldsTopFlangePlate1stBeam");
                copyLastChapter(Report, CurrentReport);
                if (localStatus == eJointStatus.eJointHasErrors)
                    Status = localStatus;
            }
            return Status;
        }

        /// <summary>
        /// Bottom flange on the main beam. It follows the same steps as presizeJoint_MainFlTop,
        /// with the bottom parameter choices of checkJoint_MainFlBottom.
        /// </summary>
        eJointStatus presizeJoint_MainFlBottom(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            eJointStatus localStatus = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            JointDesignReport CurrentReport = createCurrentReport();
            RectangularBoltPattern BoltPattern;
            getBoltPattern_MainFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsBottomFlangePlate1stBeam", m_dfDefaultWeldThickness);
            int nFlangeConnectionType;
            string sBoltStandard, sBoltSet, sBoltMaterial;
            double dfInnerPlateThick, dfFlangePlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, dfTotalWidth, dfTotalLength, dfInnerHeight;
            int nFlangeSetting = (int)Utils.getJointParameter(m_joint, "FlangeSetting", 1);    // Physical connection between flange
            int nFlangeSetting4InnerPlates = (int)Utils.getJointParameter(m_joint, "FlangeSetting4InnerPlates", 1);    // Physical connection between flange for inner plates
            int nBoltsFlangeSetting = (int)Utils.getJointParameter(m_joint, "BoltsFlangeSetting", 1);

            if (nFlangeSetting == 1)
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            else
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessBottom", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeBottom", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistBottom", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }
            else // Use bottom flange as reference for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessBottom", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthBottom", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }
            if (nBoltsFlangeSetting == 1) // Must use top flange bolt parameters when checking bottom flange
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
                sBoltSet = (string)Utils.getJointParameter(m_joint, "FlangeBoltsSetTop", m_sDefaultBoltSet);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            }
            else
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardBottom", m_sDefaultBoltStandard);
                sBoltSet = (string)Utils.getJointParameter(m_joint, "FlangeBoltsSetBottom", m_sDefaultBoltSet);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialBottom", m_sDefaultBoltMaterial);
            }
            if (nFlangeSetting == 1)
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength1stBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            else
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthBottom", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength1stBeamBottom", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamTop", 0);
            else // Use bottom flange as reference for inner plates
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamBottom", 0);
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);
            double dfSecondaryFlangeWeldLength = dfFlangePlateThick;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidth);
            if (bCreateInnerPlates == false)
            {
                dfInnerPlateThick = 0;
                dfInnerPlatesWidth = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            bool bIterate = true;
            double dfBoltDiameter = BoltPattern.BoltDiameter;
            // The diameter is enlarged in the parameter the bolt pattern reads, chosen by
            // BoltsFlangeSetting, so the rebuilt pattern sees the new diameter. With setting 1
            // this also changes the top flange bolts.
            string sDiameterParam = nBoltsFlangeSetting == 1 ? "FlangeBoltsDiameterTop" : "FlangeBoltsDiameterBottom";
            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 2)
            {
                while (localStatus != eJointStatus.eJoint_CheckOk && bIterate == true)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnMainFlangeBottom", bCreateInnerPlates, dfFlangePlateThick,
                                                     dfInnerPlateThick, sBoltStandard, sBoltMaterial, HorizOffset, VertOffset, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                    {
                        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandard, sBoltSet, sBoltMaterial, BoltPattern.BoltDiameter, out bIterate);
                        Joint.SetJointParam(BoltPattern.BoltDiameter, sDiameterParam);
                        getBoltPattern_MainFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
                    }
                }

                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    BoltPattern.BoltDiameter = dfBoltDiameter;
                    Joint.SetJointParam(BoltPattern.BoltDiameter, sDiameterParam);
                    getBoltPattern_MainFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnMainFlangeBottom", bCreateInnerPlates, dfFlangePlateThick,
                                                     dfInnerPlateThick, sBoltStandard, sBoltMaterial, HorizOffset, VertOffset, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            Status = localStatus;

            // Plate thickness
            double dfInitialPlateThick = dfFlangePlateThick;
            localStatus = eJointStatus.eJointNA;
            for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnMainFlangeBottom", dfFlangePlateThick,
                                                 dfTotalWidth, dfInnerPlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    dfFlangePlateThick = nextSizeStep(dfFlangePlateThick);
            }
            if (localStatus != eJointStatus.eJoint_CheckOk)
            {
                dfFlangePlateThick = dfInitialPlateThick;
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnMainFlangeBottom", dfFlangePlateThick,
                                                 dfTotalWidth, dfInnerPlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, nTorsorsIndex);
            }
            copyLastChapter(Report, CurrentReport);
            // The thickness is written back to the parameter it was read from.
            if (nFlangeSetting == 1)
                Joint.SetJointParam(dfFlangePlateThick, "FlangePlateThicknessTop");
            else
                Joint.SetJointParam(dfFlangePlateThick, "FlangePlateThicknessBottom");
            if (localStatus == eJointStatus.eJointHasErrors)
                Status = localStatus;

            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 2)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_MainBeamCheckingOnFlangeBottom", dfFlangePlateThick, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            if ((nFlangeConnectionType == 1) || (nFlangeConnectionType == 3))
            {   //Welds
                double dfInitialWeldThick = dfSecondaryFlangeWeldThickness;
                localStatus = eJointStatus.eJointNA;
                for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, false, true, "JCheck_WeldCheckingOnMainFlangeBottom", dfFlangePlateThick, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                        dfSecondaryFlangeWeldThickness = nextSizeStep(dfSecondaryFlangeWeldThickness);
                }
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    dfSecondaryFlangeWeldThickness = dfInitialWeldThick;
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, false, true, "JCheck_WeldCheckingOnMainFlangeBottom", dfFlangePlateThick, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
                // Bottom weld size for the first beam stored on the joint.
                Joint.SetJointParam(dfSecondaryFlangeWeldThickness, "WeldsBottomFlangePlate1stBeam");
                if (localStatus == eJointStatus.eJointHasErrors)
                    Status = localStatus;
            }
            return Status;
        }

        /// <summary>
        /// Secondary top flange. It follows the same steps as presizeJoint_MainFlTop, with bolts
        /// for type 0 or 1 and welds for 2 or 3. It starts from the top plate thickness and bolt
        /// diameter that the main beam steps may already have raised; its inner plate width default
        /// uses profile 1's W.
        /// </summary>
        eJointStatus presizeJoint_SecFlTop(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            eJointStatus localStatus = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            JointDesignReport CurrentReport = createCurrentReport();
            RectangularBoltPattern BoltPattern;
            getBoltPattern_SecFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
            double dfTotalWidth, dfTotalLength, dfInnerHeight;
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsTopFlangePlate2ndBeam", m_dfDefaultWeldThickness);
            double dfFlangePlateThickTop = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
            double dfInnerPlatesThickTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
            string sBoltStandardTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
            string sBoltSetTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsSetTop", m_sDefaultBoltSet);
            string sBoltMaterialTop = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            int nFlangeConnectionTypeTop = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
            double dfInnerPlatesWidthTop = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[1].W, 5, 0));
            double dfBoltsFlangeGaugeDistTop = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
            dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength2ndBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamTop", 0);
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);
            double dfSecondaryFlangeWeldLength = dfFlangePlateThickTop;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidthTop);
            if (bCreateInnerPlates == false)
            {
                dfInnerPlatesThickTop = 0;
                dfInnerPlatesWidthTop = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            bool bIterate = true;
            double dfBoltDiameter = BoltPattern.BoltDiameter;
            if ((nFlangeConnectionTypeTop == 0) || (nFlangeConnectionTypeTop == 1))
            {
                while (localStatus != eJointStatus.eJoint_CheckOk && bIterate == true)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnSecFlangeTop", bCreateInnerPlates, dfFlangePlateThickTop,
                                                     dfInnerPlatesThickTop, sBoltStandardTop, sBoltMaterialTop, HorizOffset, VertOffset, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                    {
                        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandardTop, sBoltSetTop, sBoltMaterialTop, BoltPattern.BoltDiameter, out bIterate);
                        Joint.SetJointParam(BoltPattern.BoltDiameter, "FlangeBoltsDiameterTop");
                        getBoltPattern_SecFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
                    }
                }

                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    BoltPattern.BoltDiameter = dfBoltDiameter;
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "FlangeBoltsDiameterTop");
                    getBoltPattern_SecFlangeTop(out BoltPattern, out HorizOffset, out VertOffset);
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnSecFlangeTop", bCreateInnerPlates, dfFlangePlateThickTop,
                                                     dfInnerPlatesThickTop, sBoltStandardTop, sBoltMaterialTop, HorizOffset, VertOffset, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            Status = localStatus;

            // Plate thickness
            double dfInitialPlateThick = dfFlangePlateThickTop;
            localStatus = eJointStatus.eJointNA;
            for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnSecFlangeTop", dfFlangePlateThickTop,
                                                 dfTotalWidth, dfInnerPlatesThickTop, dfInnerPlatesWidthTop, dfBoltsFlangeGaugeDistTop, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    dfFlangePlateThickTop = nextSizeStep(dfFlangePlateThickTop);
            }
            if (localStatus != eJointStatus.eJoint_CheckOk)
            {
                dfFlangePlateThickTop = dfInitialPlateThick;
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnSecFlangeTop", dfFlangePlateThickTop,
                                                 dfTotalWidth, dfInnerPlatesThickTop, dfInnerPlatesWidthTop, dfBoltsFlangeGaugeDistTop, nTorsorsIndex);
            }
            // Shared top thickness; the bottom flanges read it when FlangeSetting is 1.
            Joint.SetJointParam(dfFlangePlateThickTop, "FlangePlateThicknessTop");
            copyLastChapter(Report, CurrentReport);
            if (localStatus == eJointStatus.eJointHasErrors)
                Status = localStatus;

            if (nFlangeConnectionTypeTop == 0 || nFlangeConnectionTypeTop == 1)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_SecBeamCheckingOnFlangeTop", dfFlangePlateThickTop, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            if ((nFlangeConnectionTypeTop == 2) || (nFlangeConnectionTypeTop == 3))
            {
                double dfInitialWeldThick = dfSecondaryFlangeWeldThickness;
                localStatus = eJointStatus.eJointNA;
                for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, true, false, "JCheck_WeldCheckingOnSecFlangeTop", dfFlangePlateThickTop, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                        dfSecondaryFlangeWeldThickness = nextSizeStep(dfSecondaryFlangeWeldThickness);
                }
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    dfSecondaryFlangeWeldThickness = dfInitialWeldThick;
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, true, false, "JCheck_WeldCheckingOnSecFlangeTop", dfFlangePlateThickTop, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                }
                Joint.SetJointParam(dfSecondaryFlangeWeldThickness, "WeldsTopFlangePlate2ndBeam");
                copyLastChapter(Report, CurrentReport);
                if (localStatus == eJointStatus.eJointHasErrors)
                    Status = localStatus;
            }
            return Status;
        }

        /// <summary>
        /// Secondary bottom flange. It combines presizeJoint_MainFlBottom's parameter choices with
        /// the secondary side's connection type mapping.
        /// </summary>
        eJointStatus presizeJoint_SecFlBottom(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            eJointStatus localStatus = eJointStatus.eJointNA;
            double[] HorizOffset, VertOffset;
            JointDesignReport CurrentReport = createCurrentReport();
            RectangularBoltPattern BoltPattern;
            getBoltPattern_SecFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            double dfSecondaryFlangeWeldThickness = (double)Utils.getJointParameter(m_joint, "WeldsBottomFlangePlate2ndBeam", m_dfDefaultWeldThickness);
            int nFlangeConnectionType;
            string sBoltStandard, sBoltSet, sBoltMaterial;
            double dfInnerPlateThick, dfFlangePlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, dfTotalWidth, dfTotalLength, dfInnerHeight;
            int nFlangeSetting = (int)Utils.getJointParameter(m_joint, "FlangeSetting", 1);    // Physical connection between flange
            int nFlangeSetting4InnerPlates = (int)Utils.getJointParameter(m_joint, "FlangeSetting4InnerPlates", 1);    // Physical connection between flange for inner plates
            int nBoltsFlangeSetting = (int)Utils.getJointParameter(m_joint, "BoltsFlangeSetting", 1);

            if (nFlangeSetting == 1)
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessTop", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeTop", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            else
            {
                dfFlangePlateThick = (double)Utils.getJointParameter(m_joint, "FlangePlateThicknessBottom", m_dfDefaultPlateThickness);
                nFlangeConnectionType = (int)Utils.getJointParameter(m_joint, "FlangePlateConnectionTypeBottom", 3);    // Bolts and Welds
                dfBoltsFlangeGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistBottom", Utils.roundValueUp(m_joint, 3 * m_dfDefaultBoltDiameter, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessTop", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthTop", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[0].W, 5, 0));
            }
            else // Use bottom flange as reference for inner plates
            {
                dfInnerPlateThick = (double)Utils.getJointParameter(m_joint, "InnerPlatesThicknessBottom", m_dfDefaultPlateThickness);
                dfInnerPlatesWidth = (double)Utils.getJointParameter(m_joint, "InnerPlatesWidthBottom", Utils.roundValueUp(m_joint, 0.4 * m_ProfilesData[1].W, 5, 0));
            }
            if (nBoltsFlangeSetting == 1) // Must use top flange bolt parameters when checking bottom flange
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardTop", m_sDefaultBoltStandard);
                sBoltSet = (string)Utils.getJointParameter(m_joint, "FlangeBoltsSetTop", m_sDefaultBoltSet);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialTop", m_sDefaultBoltMaterial);
            }
            else
            {
                sBoltStandard = (string)Utils.getJointParameter(m_joint, "FlangeBoltsStandardBottom", m_sDefaultBoltStandard);
                sBoltSet = (string)Utils.getJointParameter(m_joint, "FlangeBoltsSetBottom", m_sDefaultBoltSet);
                sBoltMaterial = (string)Utils.getJointParameter(m_joint, "FlangeBoltsMaterialBottom", m_sDefaultBoltMaterial);
            }
            if (nFlangeSetting == 1)
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthTop", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength2ndBeamTop", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            else
            {
                dfTotalWidth = (double)Utils.getJointParameter(m_joint, "FlangePlateWidthBottom", Utils.roundValueUp(m_joint, 0.7 * m_ProfilesData[0].W, 5, 0));
                dfTotalLength = (double)Utils.getJointParameter(m_joint, "FlangePlateLength2ndBeamBottom", Utils.roundValueUp(m_joint, 1.5 * m_ProfilesData[0].W, 5, 0));
            }
            if (nFlangeSetting4InnerPlates == 1)    // Top flange, for inner plates
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamTop", 0);
            else // Use bottom flange as reference for inner plates
                dfInnerHeight = dfTotalLength + (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamBottom", 0);
            double dfGap = (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);
            double dfSecondaryFlangeWeldLength = dfFlangePlateThick;
            double dfSecondaryFlangeWeldThickness2 = 2 * (dfTotalLength - dfGap) + dfTotalWidth;
            double dfSecondaryFlangeWeldLength2 = 2 * (2 * (dfInnerHeight - dfGap) + dfInnerPlatesWidth);
            if (bCreateInnerPlates == false)
            {
                dfInnerPlateThick = 0;
                dfInnerPlatesWidth = 0;
                dfSecondaryFlangeWeldLength2 = 0;
                dfSecondaryFlangeWeldLength = 0;
            }
            bool bCheckBlockShearRuptureStrength = true;
            bool bIterate = true;
            double dfBoltDiameter = BoltPattern.BoltDiameter;
            string sDiameterParam = nBoltsFlangeSetting == 1 ? "FlangeBoltsDiameterTop" : "FlangeBoltsDiameterBottom";
            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 1)
            {
                while (localStatus != eJointStatus.eJoint_CheckOk && bIterate == true)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnSecFlangeBottom", bCreateInnerPlates, dfFlangePlateThick,
                                                     dfInnerPlateThick, sBoltStandard, sBoltMaterial, HorizOffset, VertOffset, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                    {
                        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandard, sBoltSet, sBoltMaterial, BoltPattern.BoltDiameter, out bIterate);
                        Joint.SetJointParam(BoltPattern.BoltDiameter, sDiameterParam);
                        getBoltPattern_SecFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
                    }
                }

                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    BoltPattern.BoltDiameter = dfBoltDiameter;
                    Joint.SetJointParam(BoltPattern.BoltDiameter, sDiameterParam);
                    getBoltPattern_SecFlangeBottom(out BoltPattern, out HorizOffset, out VertOffset);
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnFlange(CurrentReport, BoltPattern, true, true, "JCheck_BoltCheckingOnSecFlangeBottom", bCreateInnerPlates, dfFlangePlateThick,
                                                     dfInnerPlateThick, sBoltStandard, sBoltMaterial, HorizOffset, VertOffset, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }
            Status = localStatus;

            // Plate thickness
            double dfInitialPlateThick = dfFlangePlateThick;
            localStatus = eJointStatus.eJointNA;
            for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnSecFlangeBottom", dfFlangePlateThick,
                                                 dfTotalWidth, dfInnerPlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    dfFlangePlateThick = nextSizeStep(dfFlangePlateThick);
            }
            if (localStatus != eJointStatus.eJoint_CheckOk)
            {
                dfFlangePlateThick = dfInitialPlateThick;
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnFlange(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnSecFlangeBottom", dfFlangePlateThick,
                                                 dfTotalWidth, dfInnerPlateThick, dfInnerPlatesWidth, dfBoltsFlangeGaugeDist, nTorsorsIndex);
            }
            copyLastChapter(Report, CurrentReport);
            if (nFlangeSetting == 1)
                Joint.SetJointParam(dfFlangePlateThick, "FlangePlateThicknessTop");
            else
                Joint.SetJointParam(dfFlangePlateThick, "FlangePlateThicknessBottom");
            if (localStatus == eJointStatus.eJointHasErrors)
                Status = localStatus;

            if (nFlangeConnectionType == 0 || nFlangeConnectionType == 1)
            {
                if (checkBeamOnFlange(Report, BoltPattern, true, "JCheck_SecBeamCheckingOnFlangeBottom", dfFlangePlateThick, bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                    Status = eJointStatus.eJointHasErrors;
            }
            if ((nFlangeConnectionType == 2) || (nFlangeConnectionType == 3))
            {   //Welds
                double dfInitialWeldThick = dfSecondaryFlangeWeldThickness;
                localStatus = eJointStatus.eJointNA;
                for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, false, false, "JCheck_WeldCheckingOnSecFlangeBottom", dfFlangePlateThick, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                        dfSecondaryFlangeWeldThickness = nextSizeStep(dfSecondaryFlangeWeldThickness);
                }
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    dfSecondaryFlangeWeldThickness = dfInitialWeldThick;
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnFlange(CurrentReport, false, false, false, "JCheck_WeldCheckingOnSecFlangeBottom", dfFlangePlateThick, dfSecondaryFlangeWeldThickness,
                                                    dfSecondaryFlangeWeldThickness2, dfSecondaryFlangeWeldLength, dfSecondaryFlangeWeldLength2, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
                Joint.SetJointParam(dfSecondaryFlangeWeldThickness, "WeldsBottomFlangePlate2ndBeam");
                if (localStatus == eJointStatus.eJointHasErrors)
                    Status = localStatus;
            }
            return Status;
        }

        /// <summary>
        /// Presizes the main web: bolt diameter (WebBoltsDiameter), then plate thickness
        /// (ThicknessWebPlate), then the weld size when the web is welded. Both web parameters are
        /// shared, so the secondary web presize starts from these results.
        /// </summary>
        eJointStatus presizeJoint_MainWeb(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            eJointStatus localStatus = eJointStatus.eJointNA;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_MainWeb(out BoltPattern);
            JointDesignReport CurrentReport = createCurrentReport();
            int nWebPlateConnectionType = (int)Utils.getJointParameter(m_joint, "WebPlateConnectionType", 0);
            string sBoltStandard = (string)Utils.getJointParameter(m_joint, "WebBoltsStandard", m_sDefaultBoltStandard);
            string sBoltSet = (string)Utils.getJointParameter(m_joint, "WebBoltsSet", m_sDefaultBoltSet);
            string sBoltMaterial = (string)Utils.getJointParameter(m_joint, "WebBoltsMaterial", m_sDefaultBoltMaterial);
            double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "ThicknessWebPlate", m_dfDefaultPlateThickness);
            double dfWeldsThick = (double)Utils.getJointParameter(m_joint, "WeldsWebPlate1stBeam", m_dfDefaultWeldThickness);
            double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "WidthWebPlate",
                Utils.roundValueUp(m_joint, 0.7 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));
            double dfWeldsLength = (double)Utils.getJointParameter(m_joint, "LengthWebPlate1stBeam",
                Utils.roundValueUp(m_joint, 1.5 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));
            dfWeldsLength -= (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);

            bool bCheckBlockShearRuptureStrength = true;
            // Bolts on the main web for type 0 or 2.
            if ((nWebPlateConnectionType == 0) || (nWebPlateConnectionType == 2))
            {
                bool bIterate = true;
                double dfBoltDiameter = BoltPattern.BoltDiameter;
                while (localStatus != eJointStatus.eJoint_CheckOk && bIterate == true)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnWeb(CurrentReport, BoltPattern, true, "JCheck_BoltCheckingOnMainWeb", sBoltStandard, sBoltMaterial, dfPlateThickness, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                    {
                        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandard, sBoltSet, sBoltMaterial, BoltPattern.BoltDiameter, out bIterate);
                        Joint.SetJointParam(BoltPattern.BoltDiameter, "WebBoltsDiameter");
                        getBoltPattern_MainWeb(out BoltPattern);
                    }
                }

                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    BoltPattern.BoltDiameter = dfBoltDiameter;
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "WebBoltsDiameter");
                    getBoltPattern_MainWeb(out BoltPattern);
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnWeb(CurrentReport, BoltPattern, true, "JCheck_BoltCheckingOnMainWeb", sBoltStandard, sBoltMaterial, dfPlateThickness, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
                // Status comes from the bolts only in this branch. A welded web leaves it at
                // eJointNA until the plate result.
                Status = localStatus;
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }

            // Plate thickness
            double dfInitialPlateThick = dfPlateThickness;
            localStatus = eJointStatus.eJointNA;
            for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnWeb(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnMainWeb", dfPlateThickness, dfPlateHeight, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    dfPlateThickness = nextSizeStep(dfPlateThickness);
            }
            if (localStatus != eJointStatus.eJoint_CheckOk)
            {
                dfPlateThickness = dfInitialPlateThick;
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnWeb(CurrentReport, BoltPattern, true, "JCheck_PlateCheckingOnMainWeb", dfPlateThickness, dfPlateHeight, nTorsorsIndex);
            }
            copyLastChapter(Report, CurrentReport);
            // Written before checkBeamOnWeb, which reads ThicknessWebPlate itself and so checks
            // the beam against the thickness just chosen.
            Joint.SetJointParam(dfPlateThickness, "ThicknessWebPlate");
            if (localStatus == eJointStatus.eJointHasErrors)
                Status = localStatus;

            // The beam check always runs once, with the pattern holding the final diameter.
            if (checkBeamOnWeb(Report, BoltPattern, true, "JCheck_MainBeamCheckingOnWeb", bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                Status = eJointStatus.eJointHasErrors;

            if ((nWebPlateConnectionType == 1) || (nWebPlateConnectionType == 3))
            {
                double dfInitialWeldThick = dfWeldsThick;
                localStatus = eJointStatus.eJointNA;
                for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnWeb(CurrentReport, false, true, "JCheck_WeldCheckingOnMainWeb", dfWeldsThick, dfPlateThickness, dfPlateHeight, dfWeldsLength, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                        dfWeldsThick = nextSizeStep(dfWeldsThick);
                }
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    dfWeldsThick = dfInitialWeldThick;
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnWeb(CurrentReport, false, true, "JCheck_WeldCheckingOnMainWeb", dfWeldsThick, dfPlateThickness, dfPlateHeight, dfWeldsLength, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
                // Weld size for the first beam's web plate stored on the joint.
                Joint.SetJointParam(dfWeldsThick, "WeldsWebPlate1stBeam");
                if (localStatus == eJointStatus.eJointHasErrors)
                    Status = localStatus;
            }
            return Status;
        }

        /// <summary>
        /// Secondary web. It follows the same steps as presizeJoint_MainWeb, with bolts for type 0
        /// or 1 and welds for 2 or 3.
        /// </summary>
        eJointStatus presizeJoint_SecWeb(JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus Status = eJointStatus.eJointNA;
            eJointStatus localStatus = eJointStatus.eJointNA;
            RectangularBoltPattern BoltPattern;
            getBoltPattern_SecWeb(out BoltPattern);
            JointDesignReport CurrentReport = createCurrentReport();
            int nWebPlateConnectionType = (int)Utils.getJointParameter(m_joint, "WebPlateConnectionType", 0);
            string sBoltStandard = (string)Utils.getJointParameter(m_joint, "WebBoltsStandard", m_sDefaultBoltStandard);
            string sBoltSet = (string)Utils.getJointParameter(m_joint, "WebBoltsSet", m_sDefaultBoltSet);
            string sBoltMaterial = (string)Utils.getJointParameter(m_joint, "WebBoltsMaterial", m_sDefaultBoltMaterial);
            double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "ThicknessWebPlate", m_dfDefaultPlateThickness);
            double dfWeldsThick = (double)Utils.getJointParameter(m_joint, "WeldsWebPlate2ndBeam", m_dfDefaultWeldThickness);
            double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "WidthWebPlate",
                Utils.roundValueUp(m_joint, 0.7 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));
            double dfWeldsLength = (double)Utils.getJointParameter(m_joint, "LengthWebPlate2ndBeam",
                Utils.roundValueUp(m_joint, 1.5 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));
            dfWeldsLength -= (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);

            bool bCheckBlockShearRuptureStrength = true;
            if ((nWebPlateConnectionType == 0) || (nWebPlateConnectionType == 1))
            {
                bool bIterate = true;
                double dfBoltDiameter = BoltPattern.BoltDiameter;
                while (localStatus != eJointStatus.eJoint_CheckOk && bIterate == true)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnWeb(CurrentReport, BoltPattern, false, "JCheck_BoltCheckingOnSecWeb", sBoltStandard, sBoltMaterial, dfPlateThickness, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                    {
                        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sBoltStandard, sBoltSet, sBoltMaterial, BoltPattern.BoltDiameter, out bIterate);
                        Joint.SetJointParam(BoltPattern.BoltDiameter, "WebBoltsDiameter");
                        getBoltPattern_SecWeb(out BoltPattern);
                    }
                }

                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    BoltPattern.BoltDiameter = dfBoltDiameter;
                    Joint.SetJointParam(BoltPattern.BoltDiameter, "WebBoltsDiameter");
                    getBoltPattern_SecWeb(out BoltPattern);
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkBoltsOnWeb(CurrentReport, BoltPattern, false, "JCheck_BoltCheckingOnSecWeb", sBoltStandard, sBoltMaterial, dfPlateThickness, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
                Status = localStatus;
            }
            else
            {
                BoltPattern.nh = 0;
                BoltPattern.nv = 0;
                bCheckBlockShearRuptureStrength = false;
            }

            // Plate thickness
            double dfInitialPlateThick = dfPlateThickness;
            localStatus = eJointStatus.eJointNA;
            for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
            {
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnWeb(CurrentReport, BoltPattern, false, "JCheck_PlateCheckingOnSecWeb", dfPlateThickness, dfPlateHeight, nTorsorsIndex);
                if (localStatus != eJointStatus.eJoint_CheckOk)
                    dfPlateThickness = nextSizeStep(dfPlateThickness);
            }
            if (localStatus != eJointStatus.eJoint_CheckOk)
            {
                dfPlateThickness = dfInitialPlateThick;
                CurrentReport.ConnectionCapacity.resetValues();
                localStatus = checkPlateOnWeb(CurrentReport, BoltPattern, false, "JCheck_PlateCheckingOnSecWeb", dfPlateThickness, dfPlateHeight, nTorsorsIndex);
            }
            copyLastChapter(Report, CurrentReport);
            Joint.SetJointParam(dfPlateThickness, "ThicknessWebPlate");
            if (localStatus == eJointStatus.eJointHasErrors)
                Status = localStatus;

            if (checkBeamOnWeb(Report, BoltPattern, false, "JCheck_SecBeamCheckingOnWeb", bCheckBlockShearRuptureStrength, nTorsorsIndex) == eJointStatus.eJointHasErrors)
                Status = eJointStatus.eJointHasErrors;

            if ((nWebPlateConnectionType == 2) || (nWebPlateConnectionType == 3))
            {
                double dfInitialWeldThick = dfWeldsThick;
                localStatus = eJointStatus.eJointNA;
                for (int nIteration = 0; localStatus != eJointStatus.eJoint_CheckOk && nIteration < 10; ++nIteration)
                {
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnWeb(CurrentReport, false, false, "JCheck_WeldCheckingOnSecWeb", dfWeldsThick, dfPlateThickness, dfPlateHeight, dfWeldsLength, nTorsorsIndex);
                    if (localStatus != eJointStatus.eJoint_CheckOk)
                        dfWeldsThick = nextSizeStep(dfWeldsThick);
                }
                if (localStatus != eJointStatus.eJoint_CheckOk)
                {
                    dfWeldsThick = dfInitialWeldThick;
                    CurrentReport.ConnectionCapacity.resetValues();
                    localStatus = checkWeldOnWeb(CurrentReport, false, false, "JCheck_WeldCheckingOnSecWeb", dfWeldsThick, dfPlateThickness, dfPlateHeight, dfWeldsLength, nTorsorsIndex);
                }
                copyLastChapter(Report, CurrentReport);
                // Weld size for the second beam's web plate stored on the joint.
                Joint.SetJointParam(dfWeldsThick, "WeldsWebPlate2ndBeam");
                if (localStatus == eJointStatus.eJointHasErrors)
                    Status = localStatus;
            }
            return Status;
        }
        #endregion

        #region getBoltPattern
        //----------------------

        void getBoltPattern_MainWeb(out RectangularBoltPattern BoltPattern)
        {
            // Builds the main web bolt pattern from joint parameters. Distances missing from the
            // joint default to multiples of the diameter: 2d for plane and edge distances and 3d
            // between bolts, so d = 16 gives 32 and 48 before rounding. Because the defaults
            // follow the current diameter, presizing shifts them whenever it changes
            // WebBoltsDiameter.
            double dfDiameter = (double)Utils.getJointParameter(m_joint, "WebBoltsDiameter", m_dfDefaultBoltDiameter);
            
            double dfVertDist = (double)Utils.getJointParameter(m_joint, "WebBoltsPlaneDist1stBeam",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            
            double dfHorizDist = (double)Utils.getJointParameter(m_joint, "WebBoltsIntermDist1stBeam",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            
            double dfLeftDist = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDist1stBeam",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            
            int nCols = (int)Utils.getJointParameter(m_joint, "WebBoltsNoCols1stBeam", 2);

            // The plane distance is reduced by the gap to the first beam, for example 32 − 5 = 27,
            // and the result becomes ehL.
            dfVertDist -= (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);

            // Both this and dfEdgeDistFromEdges read WebBoltsEdgeDistFromEdges, so evT and the
            // closing row distance are equal.
            double dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDistFromEdges",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            
            double dfIntermDist = (double)Utils.getJointParameter(m_joint, "WebBoltsIntermDist",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            
            double dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDistFromEdges",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            
            // Rows and columns each default to 2.
            int nRows = (int)Utils.getJointParameter(m_joint, "WebBoltsNoRows", 2);


            // The last argument, 2, matches the two hole entries filled below: plate and web.
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nRows, nCols, dfDiameter, 2);
            BoltPattern.evT = dfVertEdgeDist;
            // Row gaps go into indices 1 to nRows − 1 and the closing edge distance into index
            // nRows, so the pattern's arrays need nRows + 1 entries. With 3 rows, [1] and [2] get
            // 48 and [3] gets 32. Columns use the same layout after ehL.
            for (int i = 1; i < nRows; i++)
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
            BoltPattern.IntermedDistRows[nRows] = dfEdgeDistFromEdges;
            BoltPattern.ehL = dfVertDist;
            for (int i = 1; i < nCols; i++)
                BoltPattern.IntermedDistCols[i] = dfHorizDist;
            BoltPattern.IntermedDistCols[nCols] = dfLeftDist;
            for (int i = 0; i < 2; i++)
            {
                // Holes are the diameter plus m_dfHoleTolerance in both directions, with no
                // offset. For example, a tolerance of 2 gives 16 + 2 = 18.
                BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
            }
        }

        /// <summary>
        /// Same as getBoltPattern_MainWeb, but with the second beam's plane, column and edge values
        /// and GapTo2ndBeam. Diameter and row settings are shared with the main web.
        /// </summary>
        void getBoltPattern_SecWeb(out RectangularBoltPattern BoltPattern)
        {
            double dfDiameter = (double)Utils.getJointParameter(m_joint, "WebBoltsDiameter", m_dfDefaultBoltDiameter);

            double dfVertDist = (double)Utils.getJointParameter(m_joint, "WebBoltsPlaneDist2ndBeam",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

            double dfHorizDist = (double)Utils.getJointParameter(m_joint, "WebBoltsIntermDist2ndBeam",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));

            double dfLeftDist = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDist2ndBeam",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

            int nCols = (int)Utils.getJointParameter(m_joint, "WebBoltsNoCols2ndBeam", 2);

            dfVertDist -= (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);

            double dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDistFromEdges",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

            double dfIntermDist = (double)Utils.getJointParameter(m_joint, "WebBoltsIntermDist",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));

            double dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDistFromEdges",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

            int nRows = (int)Utils.getJointParameter(m_joint, "WebBoltsNoRows", 2);


            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nRows, nCols, dfDiameter, 2);
            BoltPattern.evT = dfVertEdgeDist;
            for (int i = 1; i < nRows; i++)
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
            BoltPattern.IntermedDistRows[nRows] = dfEdgeDistFromEdges;
            BoltPattern.ehL = dfVertDist;
            for (int i = 1; i < nCols; i++)
                BoltPattern.IntermedDistCols[i] = dfHorizDist;
            BoltPattern.IntermedDistCols[nCols] = dfLeftDist;
            for (int i = 0; i < 2; i++)
            {
                BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
            }
        }

        /// <summary>
        /// Builds the main top flange bolt pattern. FlangeBoltsNoRowsTop rows are placed on each
        /// side of the web, so nRows is twice that value, with the gauge between the two halves.
        /// Holes and offsets are made for the plate, the flange and the inner plate when there is
        /// one. VertOffset[1] centres the whole row span on profile 0's flange.
        /// </summary>
        void getBoltPattern_MainFlangeTop(out RectangularBoltPattern BoltPattern, out double[] HorizOffset, out double[] VertOffset)
        {
            double dfTempWidth = 0;

            double dfDiameter = (double)Utils.getJointParameter(m_joint, "FlangeBoltsDiameterTop", m_dfDefaultBoltDiameter);
            double dfVertDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsPlaneDist1stBeamTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            double dfHorizDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDist1stBeamTop",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            double dfLeftDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEdgeDist1stBeamTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            int nCols = (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoCols1stBeamTop", 2);

            double dfGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            double dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            double dfIntermDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDistTop",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            double dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            // Doubled: one row per side gives nRows = 2.
            int nRows = 2 * (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoRowsTop", 1);


            // The plane distance is measured less GapTo1stBeam, as for the web.
            dfVertDist -= (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);

            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            // Two layers (plate and flange), or three with inner plates.
            int nNumberOfIdenticalConnObjs = 2;
            if (bCreateInnerPlates == true)
                nNumberOfIdenticalConnObjs = 3;

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nRows, nCols, dfDiameter, nNumberOfIdenticalConnObjs, false, true);
            BoltPattern.evT = dfEdgeDistFromEdges;
            // dfTempWidth sums every gap between the outermost rows. Example with two rows per
            // side (nRows 4), interm 48 and gauge 100: [1] = 48, [2] = 100, [3] = 48, for a span
            // of 196. Index [4] gets the closing edge distance.
            for (int i = 1; i < nRows / 2; ++i)
            {
                dfTempWidth += dfIntermDist;
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows / 2] = dfGaugeDist;

            dfTempWidth += dfGaugeDist;
            for (int i = nRows / 2 + 1; i < nRows; ++i)
            {
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
                dfTempWidth += dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows] = dfVertEdgeDist;

            BoltPattern.ehL = dfVertDist;
            for (int i = 1; i < nCols; ++i)
                BoltPattern.IntermedDistCols[i] = dfHorizDist;
            BoltPattern.IntermedDistCols[nCols] = dfLeftDist;

            // Offsets are kept per layer and start at zero.
            HorizOffset = new double[nNumberOfIdenticalConnObjs];
            VertOffset = new double[nNumberOfIdenticalConnObjs];
            for (int i = 0; i < nNumberOfIdenticalConnObjs; ++i)
            {
                BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
                HorizOffset[i] = 0;
                VertOffset[i] = 0;
            }

            // The inner plate layer [2] gets its own horizontal and vertical offsets.
            if (bCreateInnerPlates == true)
            {
                HorizOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamTop", 0);
                VertOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdgeTop", 0);
            }

            // With W = 250 and a span of 196 the offset is 27. With one row per side the span is
            // just the gauge, so a gauge of 48 and W = 200 give 76.
            VertOffset[1] = (m_ProfilesData[0].W - dfTempWidth) / 2;
        }

        /// <summary>
        /// Same as the main top flange, but with the second beam's plane, column and edge values
        /// and GapTo2ndBeam, centred on profile 1's flange width. Diameter, rows and gauge are
        /// shared with the main top flange.
        /// </summary>
        void getBoltPattern_SecFlangeTop(out RectangularBoltPattern BoltPattern, out double[] HorizOffset, out double[] VertOffset)
        {
            double dfTempWidth = 0;

            double dfDiameter = (double)Utils.getJointParameter(m_joint, "FlangeBoltsDiameterTop", m_dfDefaultBoltDiameter);
            double dfVertDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsPlaneDist2ndBeamTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            double dfHorizDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDist2ndBeamTop",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            double dfLeftDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEdgeDist2ndBeamTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            int nCols = (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoCols2ndBeamTop", 2);

            double dfGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            double dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            double dfIntermDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDistTop",
                Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
            double dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            int nRows = 2 * (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoRowsTop", 1);


            dfVertDist -= (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);

            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            int nNumberOfIdenticalConnObjs = 2;
            if (bCreateInnerPlates == true)
                nNumberOfIdenticalConnObjs = 3;

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nRows, nCols, dfDiameter, nNumberOfIdenticalConnObjs, false, true);
            BoltPattern.evT = dfEdgeDistFromEdges;
            for (int i = 1; i < nRows / 2; ++i)
            {
                dfTempWidth += dfIntermDist;
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows / 2] = dfGaugeDist;

            dfTempWidth += dfGaugeDist;
            for (int i = nRows / 2 + 1; i < nRows; ++i)
            {
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
                dfTempWidth += dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows] = dfVertEdgeDist;

            BoltPattern.ehL = dfVertDist;
            for (int i = 1; i < nCols; ++i)
                BoltPattern.IntermedDistCols[i] = dfHorizDist;
            BoltPattern.IntermedDistCols[nCols] = dfLeftDist;

            HorizOffset = new double[nNumberOfIdenticalConnObjs];
            VertOffset = new double[nNumberOfIdenticalConnObjs];
            for (int i = 0; i < nNumberOfIdenticalConnObjs; ++i)
            {
                BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
                HorizOffset[i] = 0;
                VertOffset[i] = 0;
            }

            if (bCreateInnerPlates == true)
            {
                HorizOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamTop", 0);
                VertOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdgeTop", 0);
            }

            VertOffset[1] = (m_ProfilesData[1].W - dfTempWidth) / 2;
        }

        /// <summary>
        /// Bottom flange pattern for the main beam, where three settings pick their sources
        /// independently. BoltsFlangeSetting 1 takes diameter, columns and rows from the top.
        /// DistBoltsFlangeSetting 1 takes the distances from the top. FlangeSetting4InnerPlates 1
        /// takes the inner plate offsets from the top. The layout then follows
        /// getBoltPattern_MainFlangeTop.
        /// </summary>
        void getBoltPattern_MainFlangeBottom(out RectangularBoltPattern BoltPattern, out double[] HorizOffset, out double[] VertOffset)
        {
            double dfTempWidth = 0;

            // Same key presizeJoint_MainFlBottom uses to choose which diameter parameter to
            // enlarge.
            int nCentralFlangeSetting = (int)Utils.getJointParameter(m_joint, "BoltsFlangeSetting", 1);
            double dfDiameter, dfVertDist, dfHorizDist, dfLeftDist;
            double dfGaugeDist, dfVertEdgeDist, dfIntermDist, dfEdgeDistFromEdges;
            int nCols, nRows;
            //L1st beam
            int nFlangeSetting = (int)Utils.getJointParameter(m_joint, "DistBoltsFlangeSetting", 1);
            // Physical connection between bot/top inner plates (1 - top / 2 - bot)
            int nFlangeSetting4InnerPlates = (int)Utils.getJointParameter(m_joint, "FlangeSetting4InnerPlates", 1); 

            if (nCentralFlangeSetting == 1)
            {
                dfDiameter = (double)Utils.getJointParameter(m_joint, "FlangeBoltsDiameterTop", m_dfDefaultBoltDiameter);
                nCols = (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoCols1stBeamTop", 2);
                nRows = 2 * (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoRowsTop", 1);
            }
            else
            {
                dfDiameter = (double)Utils.getJointParameter(m_joint, "FlangeBoltsDiameterBottom", m_dfDefaultBoltDiameter);
                nCols = (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoCols1stBeamBottom", 2);
                nRows = 2 * (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoRowsBottom", 1);
            }

            if (nFlangeSetting == 1)    // Top flange
            {
                dfVertDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsPlaneDist1stBeamTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfHorizDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDist1stBeamTop",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));

                dfLeftDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEdgeDist1stBeamTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
                dfIntermDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDistTop",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            }
            else    // Bottom flange
            {
                dfVertDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsPlaneDist1stBeamBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfHorizDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDist1stBeamBottom",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));

                dfLeftDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEdgeDist1stBeamBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistBottom",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
                dfIntermDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDistBottom",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            }
            // The gap is subtracted whichever flange supplied the plane distance.
            dfVertDist -= (double)Utils.getJointParameter(m_joint, "GapTo1stBeam", 5);

            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            int nNumberOfIdenticalConnObjs = 2;
            if (bCreateInnerPlates == true)
                nNumberOfIdenticalConnObjs = 3;

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nRows, nCols, dfDiameter, nNumberOfIdenticalConnObjs, false, true);
            BoltPattern.evT = dfEdgeDistFromEdges;
            for (int i = 1; i < nRows / 2; ++i)
            {
                dfTempWidth += dfIntermDist;
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows / 2] = dfGaugeDist;

            dfTempWidth += dfGaugeDist;
            for (int i = nRows / 2 + 1; i < nRows; ++i)
            {
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
                dfTempWidth += dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows] = dfVertEdgeDist;

            BoltPattern.ehL = dfVertDist;
            for (int i = 1; i < nCols; ++i)
                BoltPattern.IntermedDistCols[i] = dfHorizDist;
            BoltPattern.IntermedDistCols[nCols] = dfLeftDist;

            HorizOffset = new double[nNumberOfIdenticalConnObjs];
            VertOffset = new double[nNumberOfIdenticalConnObjs];
            for (int i = 0; i < nNumberOfIdenticalConnObjs; ++i)
            {
                BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
                HorizOffset[i] = 0;
                VertOffset[i] = 0;
            }

            if (bCreateInnerPlates == true)
            {
                if (nFlangeSetting4InnerPlates == 1)    // Top flange
                {
                    HorizOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamTop", 0);
                    VertOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdgeTop", 0);
                }
                else // Use bottom flange
                {
                    HorizOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge1stBeamBottom", 0);
                    VertOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdgeBottom", 0);
                }
            }

            // Centred on profile 0's flange width.
            VertOffset[1] = (m_ProfilesData[0].W - dfTempWidth) / 2;
        }

        /// <summary>
        /// Secondary-beam counterpart of getBoltPattern_MainFlangeBottom. It uses the second beam's
        /// values and GapTo2ndBeam and centres on profile 1.
        /// </summary>
        void getBoltPattern_SecFlangeBottom(out RectangularBoltPattern BoltPattern, out double[] HorizOffset, out double[] VertOffset)
        {
            double dfTempWidth = 0;

            int nCentralFlangeSetting = (int)Utils.getJointParameter(m_joint, "BoltsFlangeSetting", 1);
            double dfDiameter, dfVertDist, dfHorizDist, dfLeftDist;
            double dfGaugeDist, dfVertEdgeDist, dfIntermDist, dfEdgeDistFromEdges;
            int nCols, nRows;
            //L1st beam
            int nFlangeSetting = (int)Utils.getJointParameter(m_joint, "DistBoltsFlangeSetting", 1);
            // Physical connection between bot/top inner plates (1 - top / 2 - bot)
            int nFlangeSetting4InnerPlates = (int)Utils.getJointParameter(m_joint, "FlangeSetting4InnerPlates", 1);

            if (nCentralFlangeSetting == 1)
            {
                dfDiameter = (double)Utils.getJointParameter(m_joint, "FlangeBoltsDiameterTop", m_dfDefaultBoltDiameter);
                nCols = (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoCols2ndBeamTop", 2);
                nRows = 2 * (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoRowsTop", 1);
            }
            else
            {
                dfDiameter = (double)Utils.getJointParameter(m_joint, "FlangeBoltsDiameterBottom", m_dfDefaultBoltDiameter);
                nCols = (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoCols2ndBeamBottom", 2);
                nRows = 2 * (int)Utils.getJointParameter(m_joint, "FlangeBoltsNoRowsBottom", 1);
            }
            if (nFlangeSetting == 1)    // Top flange
            {
                dfVertDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsPlaneDist2ndBeamTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfHorizDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDist2ndBeamTop",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));

                dfLeftDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEdgeDist2ndBeamTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistTop",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
                dfIntermDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDistTop",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesTop",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            }
            else    // Bottom flange
            {
                dfVertDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsPlaneDist2ndBeamBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfHorizDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDist2ndBeamBottom",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));

                dfLeftDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEdgeDist2ndBeamBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));

                dfGaugeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsGaugeDistBottom",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfVertEdgeDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
                dfIntermDist = (double)Utils.getJointParameter(m_joint, "FlangeBoltsIntermDistBottom",
                    Utils.roundValueUp(m_joint, 3 * dfDiameter, 5, 0));
                dfEdgeDistFromEdges = (double)Utils.getJointParameter(m_joint, "FlangeBoltsEndgeDistFromEdgesBottom",
                    Utils.roundValueUp(m_joint, 2 * dfDiameter, 5, 0));
            }
            dfVertDist -= (double)Utils.getJointParameter(m_joint, "GapTo2ndBeam", 5);

            bool bCreateInnerPlates = false;
            if ((int)Utils.getJointParameter(m_joint, "CreateInnerPlates", 0) != 0)
                bCreateInnerPlates = true;
            int nNumberOfIdenticalConnObjs = 2;
            if (bCreateInnerPlates == true)
                nNumberOfIdenticalConnObjs = 3;

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nRows, nCols, dfDiameter, nNumberOfIdenticalConnObjs, false, true);
            BoltPattern.evT = dfEdgeDistFromEdges;
            for (int i = 1; i < nRows / 2; ++i)
            {
                dfTempWidth += dfIntermDist;
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows / 2] = dfGaugeDist;

            dfTempWidth += dfGaugeDist;
            for (int i = nRows / 2 + 1; i < nRows; ++i)
            {
                BoltPattern.IntermedDistRows[i] = dfIntermDist;
                dfTempWidth += dfIntermDist;
            }
            BoltPattern.IntermedDistRows[nRows] = dfVertEdgeDist;

            BoltPattern.ehL = dfVertDist;
            for (int i = 1; i < nCols; ++i)
                BoltPattern.IntermedDistCols[i] = dfHorizDist;
            BoltPattern.IntermedDistCols[nCols] = dfLeftDist;

            HorizOffset = new double[nNumberOfIdenticalConnObjs];
            VertOffset = new double[nNumberOfIdenticalConnObjs];
            for (int i = 0; i < nNumberOfIdenticalConnObjs; ++i)
            {
                BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
                HorizOffset[i] = 0;
                VertOffset[i] = 0;
            }

            if (bCreateInnerPlates == true)
            {
                if (nFlangeSetting4InnerPlates == 1)    // Top flange
                {
                    HorizOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamTop", 0);
                    VertOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdgeTop", 0);
                }
                else // Use bottom flange
                {
                    HorizOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdge2ndBeamBottom", 0);
                    VertOffset[2] = (double)Utils.getJointParameter(m_joint, "InnerPlatesDistFromEdgeBottom", 0);
                }
            }

            // Centred on profile 1's flange width.
            VertOffset[1] = (m_ProfilesData[1].W - dfTempWidth) / 2;
        }
        //-----------------------------------
        #endregion

        #region Check weld part
        private void computeData4WebWeldCheck(double dfPlateLength, double dfPlateWidth, ref double dfPolarMoment, ref double dfEccentricity,
                                              ref double dfRadialDistanceOnX, ref double dfRadialDistanceOnY)
        {
            // Computes the section properties for the web weld check. It builds an eight-point
            // outline: an outer rectangle dfPlateLength + dfTolerance long and dfPlateWidth +
            // 2·dfTolerance high, minus the inner rectangle. That leaves a band dfTolerance thick
            // along the top, right and bottom, open on the left, with the origin 2/3 of the length
            // from the left edge at mid-height. It returns Ip + Iy as the polar moment and 2L/3,
            // 2L/3 and W/2 as eccentricity and radial distances, so L = 300 and W = 200 give 200,
            // 200 and 100.
            double dfTerm1 = 2 * dfPlateLength / 3.0;
            double dfTerm2 = dfPlateWidth / 2.0;
            double dfHoleDistFromPlate = dfTerm1;
            double Ip = 0, Iy = 0, Iz = 0;
            // Band thickness of 1 in metric units, or CentimeterToInch(1) in Imperial.
            double dfTolerance = 1;
            if (m_DesignSystem == DesignSystem.Imperial)
                dfTolerance = Utilities.CentimeterToInch(1);

            DSCGEOMCOMLib.Point3d pt1 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt2 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt3 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt4 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt5 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt6 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt7 = new DSCGEOMCOMLib.Point3dClass();
            DSCGEOMCOMLib.Point3d pt8 = new DSCGEOMCOMLib.Point3dClass();
            // Points 1–4 trace the outer rectangle clockwise, and points 5–8 trace the inner one
            // the other way; the two are joined along the shared left edge.
            pt1.Create(-dfTerm1, dfTerm2 + dfTolerance, 0);
            pt2.Create(dfPlateLength + dfTolerance - dfTerm1, dfTerm2 + dfTolerance, 0);
            pt3.Create(dfPlateLength + dfTolerance - dfTerm1, -dfTerm2 - dfTolerance, 0);
            pt4.Create(-dfTerm1, -dfTerm2 - dfTolerance, 0);
            pt5.Create(-dfTerm1, -dfTerm2, 0);
            pt6.Create(dfPlateLength - dfTerm1, -dfTerm2, 0);
            pt7.Create(dfPlateLength - dfTerm1, dfTerm2, 0);
            pt8.Create(-dfTerm1, dfTerm2, 0);

            DSCGEOMCOMLib.AugPolygon3d polygon = new DSCGEOMCOMLib.AugPolygon3dClass();
            polygon.AppendVertex(pt1);
            polygon.AppendVertex(pt2);
            polygon.AppendVertex(pt3);
            polygon.AppendVertex(pt4);
            polygon.AppendVertex(pt5);
            polygon.AppendVertex(pt6);
            polygon.AppendVertex(pt7);
            polygon.AppendVertex(pt8);
            // The polygon supplies the moments, and the polar moment returned is the sum of the
            // first two.
            polygon.GetMomentsOfInertia(ref Ip, ref Iy, ref Iz, ref pt1);
            dfPolarMoment = Ip + Iy;
            dfEccentricity = dfHoleDistFromPlate;
            dfRadialDistanceOnX = dfTerm1;
            dfRadialDistanceOnY = dfTerm2;
        }
        #endregion

        /// <summary>
        /// Seeds presizing from a table keyed by the first beam's mapped nominal depth. When the
        /// table has an entry, the same diameter goes to web, top flange and bottom flange bolts.
        /// Web rows, plate alignment (StartBoltToWebEnd), distance convention (CenterToCenter) and
        /// distance from top are set too. Otherwise the joint's values stay, and the situation
        /// parameters are marked in both cases.
        /// </summary>
        void SetPresizeValues()
        {
            double dfBoltsDiameter = 0;
            double mappedSize = JointDesignUtils.Utils.getMappedNominalDepth(m_joint.InputObjects[0] as IBeam, m_DesignSystem);
            int nNumberOfBoltsRows = 0;
            double dfDistWebPlateFromTop = 0;
            if (AstorJointsCalculation.Instance.getGeneralPresizeValues(mappedSize, out dfBoltsDiameter, out nNumberOfBoltsRows, out dfDistWebPlateFromTop) == true)
            {
                Joint.SetJointParam(dfBoltsDiameter, "WebBoltsDiameter");
                Joint.SetJointParam(dfBoltsDiameter, "FlangeBoltsDiameterTop");
                Joint.SetJointParam(dfBoltsDiameter, "FlangeBoltsDiameterBottom");
                Joint.SetJointParam(nNumberOfBoltsRows, "WebBoltsNoRows");
                Joint.SetJointParam((int)eEndVertDistConvention.StartBoltToWebEnd, "WebPlateAlignment");
                Joint.SetJointParam((int)eDistBetweenBeamsCalculation.CenterToCenter, "DistanceRelation");
                Joint.SetJointParam(dfDistWebPlateFromTop, "DistWebPlateFromTop");
            }
            setSituationPresizeValues();
        }

        /// <summary>
        /// Passes each listed name to Utils.useSituationParameter. The list covers bolt standard,
        /// material, set and diameter for the web, top and bottom, plus the splice and connection
        /// types and both gaps.
        /// </summary>
        void setSituationPresizeValues()
        {
            string[] usedParams = new string[]{ "WebBoltsStandard" ,	"WebBoltsMaterial" ,   "WebBoltsSet" ,    "WebBoltsDiameter" ,
                                                "FlangeBoltsStandardTop" ,	"FlangeBoltsMaterialTop" ,   "FlangeBoltsSetTop" ,    "FlangeBoltsDiameterTop",
                                                "FlangeBoltsStandardBottom" ,	"FlangeBoltsMaterialBottom" ,   "FlangeBoltsSetBottom" ,    "FlangeBoltsDiameterBottom",
                                                "TypeOfSplice" ,     "WebPlateConnectionType" ,    "FlangePlateConnectionTypeTop" ,	"FlangePlateConnectionTypeBottom", "GapTo1stBeam", "GapTo2ndBeam"  };

            foreach (string s in usedParams)
                Utils.useSituationParameter(m_joint, s);
        }

        /// <summary>
        /// Vertical offset of the top web bolt for the main or secondary beam. It is built from
        /// WebPlateAlignment (read into nRows), DistanceRelation, DistWebPlateFromTop, the web edge
        /// distance, and half the depth difference of the beams. Alignment values not listed give
        /// 0.
        /// </summary>
        double getVerticalTopOffset(bool bMainBeam)
        {
            double dfOffset = 0;
            int nRows = (int)Utils.getJointParameter(m_joint, "WebPlateAlignment", (int)eEndVertDistConvention.StartBoltToWebEnd);
            // The default here is TopToTop, while SetPresizeValues stores CenterToCenter when its
            // table has an entry.
            int nAlignmentType = (int)Utils.getJointParameter(m_joint, "DistanceRelation", (int)eDistBetweenBeamsCalculation.TopToTop);
            double dfDistWebPlateFromTopBolt = (double)Utils.getJointParameter(m_joint, "DistWebPlateFromTop",
                Utils.roundValueUp(m_joint, 2 * m_dfDefaultBoltDiameter, 5, 0));
            double dfVertBoltDist = (double)Utils.getJointParameter(m_joint, "WebBoltsEdgeDistFromEdges",
                Utils.roundValueUp(m_joint, 2 * m_dfDefaultBoltDiameter, 5, 0));
            // Example: H0 = 400 and H1 = 300 give 50.
            double dfHeightDiff = Math.Abs(m_ProfilesData[0].H / 2 - m_ProfilesData[1].H / 2);
            // Plate height default as in the web checks: 0.7 × (H − 2tf) of profile 0.
            double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "WidthWebPlate",
                Utils.roundValueUp(m_joint, 0.7 * (m_ProfilesData[0].H - 2 * m_ProfilesData[0].tf), 5, 0));

            if (bMainBeam == true)
            {
                switch (nRows)
                {
                    case (int)eEndVertDistConvention.StartBoltToWebStart:
                        // StartBoltToWebStart centres the plate on the first beam's depth and then
                        // adds the distance from top.
                        dfOffset = m_ProfilesData[0].H / 2 - dfPlateHeight / 2 + dfDistWebPlateFromTopBolt;
                        break;
                    case (int)eEndVertDistConvention.StartBoltToConnObjEnd:
                        dfOffset = m_ProfilesData[0].H / 2 - dfPlateHeight / 2 + dfDistWebPlateFromTopBolt + dfHeightDiff;
                        break;
                    // With StartBoltToWebEnd, TopToTop and DistWebPlateFromTop 40, the main offset
                    // is 40 and the secondary one 40 − 50 = −10. With CenterToCenter and an edge
                    // distance of 32 they become 8 and −42.
                    case (int)eEndVertDistConvention.StartBoltToWebEnd:
                        if (nAlignmentType == (int)eDistBetweenBeamsCalculation.TopToTop)
                            dfOffset = dfDistWebPlateFromTopBolt;
                        else
                            dfOffset = dfDistWebPlateFromTopBolt - dfVertBoltDist;
                        break;
                    case (int)eEndVertDistConvention.StartBoltToAdjPlateEnd:
                        if (nAlignmentType == (int)eDistBetweenBeamsCalculation.TopToTop)
                            dfOffset = dfDistWebPlateFromTopBolt + dfHeightDiff;
                        else
                            dfOffset = dfDistWebPlateFromTopBolt - dfVertBoltDist + dfHeightDiff;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (nRows)
                {
                    case (int)eEndVertDistConvention.StartBoltToWebStart:
                        // On the secondary beam the depth difference is subtracted here, or
                        // profile 1's depth is used for StartBoltToConnObjEnd, mirroring the
                        // main-beam cases.
                        dfOffset = m_ProfilesData[0].H / 2 - dfPlateHeight / 2 + dfDistWebPlateFromTopBolt - dfHeightDiff;
                        break;
                    case (int)eEndVertDistConvention.StartBoltToConnObjEnd:
                        dfOffset = m_ProfilesData[1].H / 2 - dfPlateHeight / 2 + dfDistWebPlateFromTopBolt;
                        break;
                    case (int)eEndVertDistConvention.StartBoltToWebEnd:
                        if (nAlignmentType == (int)eDistBetweenBeamsCalculation.TopToTop)
                            dfOffset = dfDistWebPlateFromTopBolt - dfHeightDiff;
                        else
                            dfOffset = dfDistWebPlateFromTopBolt - dfVertBoltDist - dfHeightDiff;
                        break;
                    case (int)eEndVertDistConvention.StartBoltToAdjPlateEnd:
                        if (nAlignmentType == (int)eDistBetweenBeamsCalculation.TopToTop)
                            dfOffset = dfDistWebPlateFromTopBolt;
                        else
                            dfOffset = dfDistWebPlateFromTopBolt - dfVertBoltDist;
                        break;
                    default:
                        break;
                }
            }

            return dfOffset;
        }
    }
}
