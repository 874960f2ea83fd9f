/*
 * Checks or presizes a single-sided end plate connection between two input beams, InputObjects[0]
 * being the main member and InputObjects[1] the secondary beam. CheckJoint and PresizeJoint both
 * start with setDefaultValues, which loads settings, load cases, projected forces and profile data
 * into shared fields. computeJointSituation then uses the bolt rows' position against the
 * secondary beam depth to choose the beam-to-beam path or the column-flange path. For each load
 * case, each path builds a bolt pattern, cope data and weld lengths, runs bolt, plate, cope, weld,
 * axial or column checks, lowers one shared status to NOT_OK on any failure, and writes text and
 * RTF/HTML reports. The presize helpers raise the bolt diameter, plate thickness or weld sizes
 * using scratch reports, write the results back as joint parameters, and can repeat the whole pass
 * through m_bRedoAllChecking.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using AstSTEELAUTOMATIONLib;
using DSCGEOMCOMLib;
using AstDocReport;
using RulePage = AstSTEELAUTOMATIONLib.RulePage;
using IVector3d = AstSTEELAUTOMATIONLib.IVector3d;
using IPoint3d = AstSTEELAUTOMATIONLib.IPoint3d;
using ILine3d = AstSTEELAUTOMATIONLib.ILine3d;
using IPlane = AstSTEELAUTOMATIONLib.IPlane;
using ICS3d = AstSTEELAUTOMATIONLib.ICS3d;
using IPoint3dArray = AstSTEELAUTOMATIONLib.IPoint3dArray;
using IMatrix3d = AstSTEELAUTOMATIONLib.IMatrix3d;
using IAugPolygon3d = AstSTEELAUTOMATIONLib.IAugPolygon3d;
using Vector3d = DSCGEOMCOMLib.Vector3d;
using Point3d = DSCGEOMCOMLib.Point3d;
using Line3d = DSCGEOMCOMLib.Line3d;
using plane = DSCGEOMCOMLib.plane;
using JointDesignUtils;
using eAstType = AstSTEELAUTOMATIONLib.eFeatureType;
using CheckState = JointDesignUtils.CheckState;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace NAJointDesign
{
    /// <summary>
    /// 
    /// </summary>
    [ComVisible(true)]
    [Guid("5201C057-819C-4523-824E-18C1F40B0DB4")]
    public class SingleSideEndPlateDesign: INodeStressAppModule, INodeStressAppAutoConnection
    {
        /// <summary>
        /// Holds the formatter that GenericString returns; GenerateReportDescription replaces it
        /// with a new instance on every call, so GenericString is null until a report has been
        /// started.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString;
        /// <summary>
        /// The host joint; every geometric method reads InputObjects[0] as the main member (column
        /// or girder) and InputObjects[1] as the secondary beam carrying the plate. Only
        /// InitializeDesignModuleData tests it for null.
        /// </summary>
        private StressModuleJoint m_joint;
        /// <summary>
        /// Settings page created by GetUserSettingsPages; FreeUserPages disposes it together with
        /// m_pTorsorsPage, while m_SimpleTorsorsPage is released only by FreeUserTorsorsPage.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        private TorsorsDlg m_pTorsorsPage;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;
        /// <summary>
        /// Chosen in setDefaultValues from the stored "DefaultNAStandard" index (0 gives LRFD, any
        /// other value ASD); it sets the report subtitle and which weld-size estimate presizing
        /// starts from.
        /// </summary>
        private NAStandard m_NAStandard;
        private DesignSystem m_DesignSystem;
        /// <summary>
        /// Set from the stored "BoltThreadCondition" integer: 0 maps to INCLUDED and every other
        /// value to EXCLUDED. The value is handed to each shear bolt check.
        /// </summary>
        private eBoltThreadCondition m_BoltThreadCondition;
        /// <summary>
        /// Decides whether the detailed report goes to a .rtf or a .html file; setDefaultValues and
        /// GetLastReportFilename both rewrite it from the stored "ReportFormat" value, where 0
        /// means RTF.
        /// </summary>
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Filled by getConfigurationData and then overwritten with 0 inside setDefaultValues, so
        /// it is 0 after every setDefaultValues call.
        /// </summary>
        private int m_nBoltCheckMethod;
        /// <summary>
        /// The five capacity fields are refilled by Utils.getBeamUniformLoadEffort on each
        /// setDefaultValues call, so the constructor values only matter before the first call. They
        /// make up the single automatic load case when "AutomaticValues" is 1.
        /// </summary>
        private double m_dfMPlastic;
        private double m_dfMElastic;
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfVR;
        /// <summary>
        /// Parallel per-load-case arrays: entry i of m_sCaseName, m_dfV, m_dfP, m_dfM, m_dfP_proj
        /// and m_dfV_proj describes load case i. Every check loop indexes them with the same i, so
        /// they must keep equal lengths.
        /// </summary>
        private string[] m_sCaseName;
        private double[] m_dfV;
        private double[] m_dfP;
        private double[] m_dfM;
        /// <summary>
        /// Axial and shear forces projected onto the plate by Utils.getCombinedForcesDataAtMain.
        /// The sign of m_dfP_proj decides whether tension checks run, and the column-flange paths
        /// overwrite it in place with its magnitude.
        /// </summary>
        private double[] m_dfP_proj;
        private double[] m_dfV_proj;
        /// <summary>
        /// Weld electrode strength, entering the presize weld estimates as 0.60 × m_dfFEXX;
        /// setDefaultValues replaces the constructor value with Utils.getFEXXValue of the stored
        /// electrode name.
        /// </summary>
        private double m_dfFEXX;
        /// <summary>
        /// Starts as the host's default plate material; in checking mode setDefaultValues takes the
        /// material of the first created object whose role name is "Endplate". Its Fu is the
        /// plate-side strength in the bolt and weld checks.
        /// </summary>
        private Material m_PlateMaterial;
        private int m_nRecalculateSimpleMaxTorsor;
        /// <summary>
        /// Selects the automatic shear: 0 takes m_dfVR; any other value takes the plastic or
        /// elastic uniform-load value, depending on the stored "UFLType".
        /// </summary>
        private int m_nDefaultUniformLoad;
        /// <summary>
        /// Added to the bolt diameter for every non-slotted hole dimension in getBoltPattern; a 20
        /// bolt with tolerance 2 gives holes of 22 by 22.
        /// </summary>
        private double m_dfHoleTolerance;
        /// <summary>
        /// Current plate thickness. Each failed attempt in a presize plate loop raises it in place
        /// by 1.0 (metric) or 1.5875. Because the field is shared, the later bolt, weld and column
        /// checks in the same pass see the raised value.
        /// </summary>
        private double m_dfPlateThickness;
        /// <summary>
        /// Bolt diameter that getBoltPattern puts into the pattern. The presize bolt loops must
        /// update this field, and not only the joint parameter, so that the next rebuilt pattern
        /// uses the larger bolt.
        /// </summary>
        private double m_dfBoltDiameter;
        /// <summary>
        /// The four cope fields describe notches at the top and bottom of the secondary beam end; a
        /// depth or length of zero means that cope is absent. computeCopeData fills them from the
        /// solids and computeCopeData4Presize from parameters. The weld length and coped web
        /// computations read them.
        /// </summary>
        private double m_dfTopCopeLength;
        private double m_dfTopCopeDepth;
        private double m_dfBottomCopeLength;
        private double m_dfBottomCopeDepth;
        /// <summary>
        /// Secondary beam depth left after both cope depths are removed; H 400 with a 30 top cope
        /// and no bottom cope gives 370. The constructor's 200 is only a starting value.
        /// </summary>
        private double m_dfSecBeamMinHeight;
        private double m_dfPlateClearance;
        /// <summary>
        /// Plate height used by the plate checks; setDefaultValues reads it from
        /// "PlateHeightGrayed" when checking, and computePlateHeight4Presize overwrites it whenever
        /// getWeldLengths4Presize runs.
        /// </summary>
        private double m_dfPlateHeight;
        private double m_dfPlateWidth;
        /// <summary>
        /// Weld lengths produced by getWeldLengths4Presize. The web length already counts both
        /// sides of the web, and the flange length stays zero for profiles handled by the
        /// polygon-perimeter branch.
        /// </summary>
        private double m_dfWeldLengthOnFlange;
        private double m_dfWeldLengthOnWeb;
        /// <summary>
        /// Raised by the presize plate methods when the accepted thickness differs from the one
        /// they started with; presizeJoint4* repeat their whole pass while it is true.
        /// </summary>
        private bool m_bRedoAllChecking;
        /// <summary>
        /// True selects the column-flange path (moment end plate checks using M), false the
        /// beam-to-beam shear path. computeJointSituation sets it only when the main member is not
        /// rotated.
        /// </summary>
        private bool m_bColumnFlange_BeamSituation;
        /// <summary>
        /// Distance from the beam's top or bottom to the nearest bolt row outside its depth,
        /// written by computeBoltData4ColumnFlange_BeamSituation; a positive value means some bolt
        /// rows lie outside the secondary beam depth.
        /// </summary>
        private double m_dfBoltFlangeDist;
        /// <summary>
        /// Lever used by the column-flange plate checks: the distance measured above the beam top
        /// when M is zero or positive, the one below the beam bottom otherwise.
        /// </summary>
        private double m_dfPlateBendingLength;
        private double m_dfDefaultWeldThickness;
        /// <summary>
        /// Weld sizes printed in the report. GenerateReportDescription clears the list, and the
        /// weld methods add entries only for load case 0, so each report lists one set.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness;
        /// <summary>
        /// Two entries: index 0 for the main member at the beams' intersection point, index 1 for
        /// the secondary beam at a point offset by the plate thickness from where its cut axis
        /// meets the main member.
        /// </summary>
        private ProfileData[] m_ProfilesData;

        /// <summary>
        /// 
        /// </summary>
        public SingleSideEndPlateDesign()
        {
            m_dfTopCopeLength = 0;
            m_dfTopCopeDepth = 0;
            m_dfBottomCopeLength = 0;
            m_dfBottomCopeDepth = 0;
            // 200 is only an initial depth; computeCopeData and computeCopeData4Presize overwrite
            // it.
            m_dfSecBeamMinHeight = 200.0;
            m_dfFEXX = 413.685;//60.0*25.4/1000.
            m_DesignSystem = DesignSystem.METRIC_SYSTEM;
            m_NAStandard = NAStandard.LRFD;
            m_DetailedReportFormat = eDetailedReportFormat.RTF_FORMAT;
            m_ConclusionReportFormat = eTextReportFormat.TEXT_FORMAT;
            m_DisplayOptions = Utils.DefaultDisplayOptions;
            m_nBoltCheckMethod = 0;
            m_nRecalculateSimpleMaxTorsor = 0;
            m_dfMPlastic = 0.0;
            m_dfMElastic = 0.0;
            m_dfTRPlastic = 50.0;
            m_dfTRElastic = 50.0;
            m_dfVR = 50.0;
            m_dfMPlastic = 0.0;
            m_dfMElastic = 0.0;
            // One-element arrays let index 0 be read before setDefaultValues sizes them for the
            // real load cases.
            m_dfV = new double[1];
            m_dfP = new double[1];
            m_dfM = new double[1];
            m_dfP_proj = new double[1];
            m_dfV_proj = new double[1];
            m_sCaseName = new string[1];
            m_nDefaultUniformLoad = 0;
            m_BoltThreadCondition = eBoltThreadCondition.INCLUDED;
            m_dfHoleTolerance = 0.0;
            m_dfPlateThickness = 10.0;
            m_dfBoltDiameter = 16.0;
            m_dfPlateWidth = 200.0;
            m_bRedoAllChecking = false;
            m_dfWeldLengthOnFlange = 0;
            m_dfWeldLengthOnWeb = 0;
            m_bColumnFlange_BeamSituation = false;
            m_dfBoltFlangeDist = 0.0;
            m_dfPlateBendingLength = 0.0;
            m_dfDefaultWeldThickness = 0.0;
            m_WeldsThickness = new List<WeldInfo>();
        }

        /// <summary>
        /// The finalizer does no cleanup; dialogs are released only through FreeUserPages and
        /// FreeUserTorsorsPage.
        /// </summary>
        ~SingleSideEndPlateDesign()
        {
        }

        #region INodeStressAppModule interface impl
        /// <summary>
        /// The host must assign this before any design call, because the checks and report methods
        /// dereference m_joint without testing it.
        /// </summary>
        public StressModuleJoint Joint
        {
            get { return m_joint; }
            set { m_joint = value; }
        }

        //property
        public string ModuleName
        {
            get { return "NA Design"; }
        }
        /// <summary>
        /// The getter always returns the same text and the setter ignores its value; the chosen
        /// standard is held in m_NAStandard instead.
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
            return eJointStatus.NO_STATUS;
        }

        /// <summary>
        /// Returns quietly when no joint is set; otherwise Utils.InitializeNAJointDesignData is
        /// called with the joint and this module.
        /// </summary>
        public void InitializeDesignModuleData()
        {
            if (m_joint == null)
                return;
            Utils.InitializeNAJointDesignData(m_joint, this);
        }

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
        public string GetExportName()
        {
            // SingleSideEndPlate use no connection enhancements export => no export data
            return "";
        }

        public string GetImportName()
        {
            // SingleSideEndPlate use no connection enhancements import => no import data
            return "";
        }

        /// <summary>
        /// A quick report always maps to the .txt file. Otherwise the stored "ReportFormat", with
        /// the host default "JointDesignReportFormat" as fallback, picks .rtf for 0 and .html for
        /// any other value. As a side effect, m_DetailedReportFormat is updated to match.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
                return m_joint.GetModuleOutputFileName(this) + ".txt";
            int nRepFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(
                m_joint, this, "ReportFormat",
                ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat")
            );
            if (nRepFormat == 0)
            {
                m_DetailedReportFormat = eDetailedReportFormat.RTF_FORMAT;
                return m_joint.GetModuleOutputFileName(this) + ".rtf";
            }
            else
            {
                m_DetailedReportFormat = eDetailedReportFormat.HTML_FORMAT;
                return m_joint.GetModuleOutputFileName(this) + ".html";
            }
        }
	
	    /// <summary>
	    /// Check and presize are offered, import and export are not; whether load cases can be used
	    /// depends on the stored "AutomaticValues" flag.
	    /// </summary>
	    public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true; // checking using input torsors
            bPresizeAvailable = true; // presize all based on input torsors (based on a predefined aproximation for bolts and plate)
            bImportAvailable = false; // Presize all using enhanced connection properties import functionality
            bExportAvailable = false; // Export data for enhanced connection properties functionality
            //-------------------------------
            try // in case no data saved on joint object
            {
                // A stored 0 means user load cases and gives true; any other value gives false. If
                // the read or the cast throws, the catch stores 1 and still reports true.
                bUseLoadCasesAvailable = (int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues") == 0;
            }
            catch (Exception)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }

        /// <summary>
        /// Recomputes the defaults and the joint situation first, because the torsors dialog is
        /// built differently for the column-flange case (TorsorsDlg(true)) and the beam-to-beam
        /// case. The dialog's window handle is then wrapped in a rule page and appended.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
            bool bShowLoadCaseName;
            // The flag output is not used here; the call is made for its side effects on forces,
            // profiles and plate data.
            setDefaultValues(true, out bShowLoadCaseName);//compute data needed for checking and showing...
            computeJointSituation();
            if (!m_bColumnFlange_BeamSituation)
                m_pTorsorsPage = new TorsorsDlg(false);
            else
                m_pTorsorsPage = new TorsorsDlg(true);
            m_pTorsorsPage.setJoint(this);
            RulePage rp1 = (RulePage)m_joint.CreateRulePage();
            rp1.title = 88136;
	        // Reading Handle gives the host the dialog's window to embed as the page.
	        rp1.hWnd = (long)((IWin32Window)m_pTorsorsPage).Handle;
            ((IRulePageArray)pagesRet).Add(rp1);
        }

        /// <summary>
        /// Builds the single settings page; the same prompt id serves as the sheet prompt and as
        /// the page title.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
            pPropSheetData.SheetPrompt = 88140;
            m_pSettingsPage = new NAStandardDlg(true);
            m_pSettingsPage.setJoint(this);
            RulePage rp1 = (RulePage)m_joint.CreateRulePage();
            rp1.title = 88140;
            rp1.hWnd = (long)((IWin32Window)m_pSettingsPage).Handle;
            ((IRulePageArray)pagesSettingsRet).Add(rp1);
        }

        /// <summary>
        /// Same sequence as GetUserPages, but the dialog handle goes into the page the host passes
        /// in instead of into a new page array entry.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            bool bShowLoadCaseName = false;
            setDefaultValues(true, out bShowLoadCaseName);//compute data needed for checking and showing...
            computeJointSituation();
            if (!m_bColumnFlange_BeamSituation)
                m_SimpleTorsorsPage = new SimpleTorsorsDlg(false);
            else
                m_SimpleTorsorsPage = new SimpleTorsorsDlg(true);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = (long)((IWin32Window)m_SimpleTorsorsPage).Handle;
        }


        public eJointStatus ImportJoint()
        {
            //we don't do import.
            return eJointStatus.NO_STATUS;
        }

        /// <summary>
        /// Order matters: setDefaultValues fills the forces and m_ProfilesData that
        /// computeJointSituation needs to place bolts against the secondary beam depth, and only
        /// after that can the beam-to-beam or column-flange check be chosen.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus nStatus = eJointStatus.NO_STATUS;
            // A joint with any number of inputs other than two returns NO_STATUS before
            // InputObjects[0] or [1] is read.
            if (m_joint.InputObjects.Count != 2)//our joint is to be used between 2 beams...
                return nStatus;//we do not take danger of possible chashes ans stop here
            bool bShowLoadCaseName = false;
            setDefaultValues(true, out bShowLoadCaseName);//compute data needed for checking and showing...
            //-------------------------------
            computeJointSituation();
            //-------------------------------
            if (!m_bColumnFlange_BeamSituation)
                nStatus = checkJoint4Beam_BeamSituation();
            else
                nStatus = checkJoint4ColumnFlange_BeamSituation();

            return nStatus;
        }

        /// <summary>
        /// Loads the defaults, picks a gauge layout that passes verifySituation4Presize, writes the
        /// presize bolt values, then runs the presize path for the detected situation.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus nStatus = eJointStatus.NO_STATUS;
            if (m_joint.InputObjects.Count != 2)//our joint is to be used between 2 beams...
                return nStatus;//we do not take danger of possible chashes ans stop here
            bool bShowLoadCaseName = false;
            setDefaultValues(true, out bShowLoadCaseName); //compute data needed for checking and showing...
            //-------------------------------
            if (m_sCaseName.Length == 0)
            {
	            // With user load cases, computeTheEfforts can return no cases. checkInputForces is
	            // then called on a fresh report only to report the empty input, and presizing
	            // stops with NO_STATUS.
	            UtilsBase.checkInputForces(GenerateReportDescription(), m_joint, this, m_DetailedReportFormat, m_sCaseName);
                return eJointStatus.NO_STATUS;
            }
            //-------------------------------
            //modify the gauge lines and distances according to the possible situations...
            bool bMainBeamIsProbablyColumn = false;
            // The main member counts as a column when its mid X axis is parallel to global Z
            // within the 0.10 tolerance passed to IsParallelTo.
            Vector3d vVertical = new Vector3dClass();
            vVertical.Create(0.0, 0.0, 1.0);
            bMainBeamIsProbablyColumn = vVertical.IsParallelTo((Vector3d)((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.XAxis, 0.10);
	        int nGaugeType = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.GetGaugeType4EndPlateJoints(1, bMainBeamIsProbablyColumn);
            bool bVerificationTest = true;
            // Each pass writes the gauge parameters and then tests them; a failing layout moves to
            // the next gauge type while the type is at most 1. Starting at 0: try 0, on failure
            // try 1, then stop. Starting at 1 there is one try, and on failure the last written
            // values stay.
            do
            {
                setGaugeValues(nGaugeType, bMainBeamIsProbablyColumn);//set the gauge values and other joint parameters according to the nGaugeType
                bVerificationTest = verifySituation4Presize(bMainBeamIsProbablyColumn);//if it is not acceptable, repeat till we find an acceptable layout
                ++nGaugeType;
            } while (!bVerificationTest && nGaugeType <= 1);
            //-------------------------------
            RectangularBoltPattern BoltPattern;//prepare it now as we need it at Plate Height computation
            // Must run before computeJointSituation, because it writes the bolt count, layout and
            // diameter parameters that computeBoltData4ColumnFlange_BeamSituation reads back.
            SetPresizeValues(out BoltPattern);
            //-------------------------------
            computeJointSituation();
            if (!m_bColumnFlange_BeamSituation)
                nStatus = presizeJoint4Beam_BeamSituation(BoltPattern, bShowLoadCaseName);
            else
                nStatus = presizeJoint4ColumnFlange_BeamSituation(BoltPattern, bShowLoadCaseName);

            return nStatus;
        }

        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            // Shown modally; bReadOnly is passed through so the same dialog serves both viewing
            // and editing.
            SingleSideEndPlateParametersDlg dlg = new SingleSideEndPlateParametersDlg();
            dlg.setJoint(this, bReadOnly);
            dlg.ShowDialog();
        }	
        #endregion

        #region Implementation

        public int RecalculateSimpleMaxTorsor
        {
            get { return m_nRecalculateSimpleMaxTorsor; }
            set { m_nRecalculateSimpleMaxTorsor = value; }
        }

        private UnitFormattableString GenericString => m_UnitFormattableString;

        /// <summary>
        /// Builds the rectangular bolt pattern from joint parameters. Rows are the sum of the three
        /// vertical groups and columns are twice the bolts per side. Vertical gaps go into
        /// IntermedDistRows, horizontal gaps into IntermedDistCols, and the hole sizes for each
        /// plate follow the slot settings. The checks and presize loops call it again whenever the
        /// diameter or row counts change.
        /// </summary>
        void getBoltPattern( out RectangularBoltPattern BoltPattern, bool bIncreaseNumberOfRows )
		{
            // The default bolt diameter, held in dfTolerance, scales the minimum edge and
            // intermediate factors before Utils.roundValueUp with step 5.0; for example, factor
            // 1.5 × 20 gives 30, which is then the fallback for the edge distances below.
            double dfDiameter = m_dfBoltDiameter;
            //getting tolerance for bolt diameter
            double dfTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            //getting minimal edge and intermediate distances
            double dfMinEdgeDist = Utils.roundValueUp(
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") * dfTolerance, 5.0);
            double dfMinIntermedDist = Utils.roundValueUp(
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") * dfTolerance, 5.0);
            
            int nBoltsOnGaugeLines = (int)Utils.getJointParameter(m_joint, "BoltsOnGaugeLines", 1);
            double dfGaugeLinesDistance = (double)Utils.getJointParameter(m_joint, "CenterDistance", 75.0);
            // When bolts follow gauge lines, the main member's gauge distance replaces the stored
            // "CenterDistance".
            if (nBoltsOnGaugeLines == 1)
            {
                Utils.GetGaugeLinesDist(((IBeam)m_joint.InputObjects[0]), out dfGaugeLinesDistance, false);
            }
            // Always even: "NoBoltsPerSide" 2 gives 4 columns, split into two halves on either
            // side of the gauge distance.
            int nColumns = 2*(int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1);
            double dfColumnsSpacing = (double)Utils.getJointParameter(m_joint, "IntermedDist", dfMinIntermedDist);
            double dfEdgeDist1 = (double)Utils.getJointParameter(m_joint, "EdgeDist1", dfMinEdgeDist);
            double dfEdgeDist2 = (double)Utils.getJointParameter(m_joint, "EdgeDist2", dfMinEdgeDist);
            int nHorizLayout = (int)Utils.getJointParameter(m_joint, "HorizLayout", (int)eHoriz_Layout.BOLTS_ON_GAUGE_LINES);
            double dfPlateWidth = (double)Utils.getJointParameter(m_joint, "Width", 100.0);
            // In the symmetric layout both edge distances are half of the plate's overhang past
            // the secondary beam; width 200 and W 150 give 25 on each side.
            if (nHorizLayout == (int)eHoriz_Layout.SYMMETRIC)
            {
                //m_ProfilesData[1].W - secondary beam width
                dfEdgeDist1 = (dfPlateWidth - m_ProfilesData[1].W) / 2.0;
                dfEdgeDist2 = (dfPlateWidth - m_ProfilesData[1].W) / 2.0;
            }
            int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout", (int)eVert_Layout.FIRST_BOLTS_IN_COLUMNS);
            double dfFirstRowDistance = (double)Utils.getJointParameter(m_joint, "LayoutDist", -30.0);
            int nPlateHeightBy = (int)Utils.getJointParameter(m_joint, "PlateHeightBy", (int)eHeightBy.AUTOMATIC);
            double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "PlateHeight", 100.0);
            int nRowsGr1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr1", 2);
            int nRowsGr2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr2", 0);
            int nRowsGr3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr3", 0);
            double dfDistFirstOnWeb = (double)Utils.getJointParameter(m_joint, "EdgeDistance", dfMinEdgeDist);
            double dfDist2Gr2 = (double)Utils.getJointParameter(m_joint, "Dist2FirstGr", 30.0);
            double dfDist2Gr3 = (double)Utils.getJointParameter(m_joint, "Dist2SecGr", 30.0);
            double dfSpacingGr1 = (double)Utils.getJointParameter(m_joint, "SpacingGr1", 2 * dfMinIntermedDist);
            double dfSpacingGr2 = (double)Utils.getJointParameter(m_joint, "SpacingGr2", dfMinIntermedDist);
            double dfSpacingGr3 = (double)Utils.getJointParameter(m_joint, "SpacingGr3", dfMinIntermedDist);
            double dfDistLastOnWeb = (double)Utils.getJointParameter(m_joint, "EndDistance", dfMinEdgeDist);
            double dfCenterOffset = (double)Utils.getJointParameter(m_joint, "OffsetFromCenter", 0.0);

            // Total rows across the three groups; groups of 3, 2 and 0 give 5. The value is passed
            // with nColumns to the RectangularBoltPattern constructor.
            int nHoles = nRowsGr1 + nRowsGr2 + nRowsGr3;

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, nHoles,
                nColumns, dfDiameter, 2, true, false);

            int pos = 0;
            int col = 1;
            // Fixed at 50 slots, so rows plus gaps plus the closing distance must stay under 50
            // entries.
            double[] intermDist = new double[50];
            //design dependent spaces for hole siding
            if (nVertLayout != (int)eVert_Layout.BOLTS_ON_GAUGE_LINES)
            {
                // Outside gauge-line layouts, the first vertical distance is the edge distance to
                // group 1, or the gap to the first non-empty later group when group 1 is empty; in
                // the gauge-line layout it is "LayoutDist".
                if (nRowsGr1 != 0)
                    intermDist[pos++] = dfDistFirstOnWeb;
                else if (nRowsGr2 != 0)
                    intermDist[pos++] = dfDist2Gr2;
                else
                    intermDist[pos++] = dfDist2Gr3;
            }
            else
            {
                intermDist[pos++] = dfFirstRowDistance;
            }

            // Example with groups 3, 2 and 0, edge 35, spacing 75, gap 60, spacing 70 and end 40:
            // the list becomes 35, 75, 75, 60, 70, 40 and pos ends at 6.
            for (int i = 1; i < nRowsGr1; i++)
                intermDist[pos++] = dfSpacingGr1;
            if (nRowsGr2 != 0 && nRowsGr1 != 0)
                intermDist[pos++] = dfDist2Gr2;
            for (int i = 1; i < nRowsGr2; i++)
                intermDist[pos++] = dfSpacingGr2;
            if (nRowsGr3 != 0)
            {
                if (nRowsGr1 != 0 || nRowsGr2 != 0)
                    intermDist[pos++] = dfDist2Gr3;
            }
            for (int i = 1; i < nRowsGr3; i++)
                intermDist[pos++] = dfSpacingGr3;
            intermDist[pos++] = dfDistLastOnWeb;
            // A single row slot receives the sum of all distances. Otherwise the list is copied
            // top-down for automatic and given-value plate heights, and reversed for the other
            // height modes so that the bottom distance comes first.
            if (BoltPattern.IntermedDistRows.Length == 1)
            {
                for (int i = 0; i < pos; i++)
                    BoltPattern.IntermedDistRows[0] += intermDist[i];
            }
            else
            {
                if (nPlateHeightBy == (int)eHeightBy.AUTOMATIC ||
                    nPlateHeightBy == (int)eHeightBy.GIVEN_VALUES)
                {
                    for (int i = 0; i < pos; i++)
                        BoltPattern.IntermedDistRows[i] = intermDist[i];
                }
                else
                {
                    for (int i = pos - 1; i >= 0; i--)
                        BoltPattern.IntermedDistRows[pos - 1 - i] = intermDist[i];
                }
            }
            //dfCenterOffset defines the offset from center for the bolts (zero if used 
            //gauge lines)
            for (int i = 1; i < nColumns / 2; i++)
                BoltPattern.IntermedDistCols[col++] = dfColumnsSpacing;
            // Index 0 is kept for the left edge, followed by the per-side spacings, the gauge
            // distance in the middle and the mirrored spacings. With 2 bolts per side, spacing 75
            // and gauge 140, indices 1 to 3 hold 75, 140, 75 and col ends at 4, where the right
            // edge goes.
            BoltPattern.IntermedDistCols[col++] = dfGaugeLinesDistance;
            for (int i = 1; i < nColumns / 2; i++)
                BoltPattern.IntermedDistCols[col++] = dfColumnsSpacing;
            // Total horizontal spread of the bolts, the sum of indices 1 to col − 1; 75 + 140 + 75
            // gives 290 in the example above.
            double pomAreal = 0;
            for (int i = 1; i < col; i++)
                pomAreal += BoltPattern.IntermedDistCols[i];

            if ((int)eHoriz_Layout.BOLTS_ON_GAUGE_LINES == nHorizLayout)
            {
                BoltPattern.IntermedDistCols[col++] = dfEdgeDist2;
                BoltPattern.IntermedDistCols[0] = dfEdgeDist1;
            }
            else
            {
                // The symmetric layout centres the bolts on the plate and shifts them by
                // "OffsetFromCenter": width 400, spread 290 and offset 10 give 45 on the right and
                // 65 on the left.
                if ((int)eHoriz_Layout.SYMMETRIC == nHorizLayout)
                {
                    BoltPattern.IntermedDistCols[col++] = ((dfPlateWidth - pomAreal) / 2.0) - dfCenterOffset;
                    BoltPattern.IntermedDistCols[0] = ((dfPlateWidth - pomAreal) / 2.0) + dfCenterOffset;
                }
                else
                {
                    // The remaining layouts centre the bolts on the secondary beam width plus both
                    // edge distances instead of on the "Width" parameter.
                    BoltPattern.IntermedDistCols[col++] =
                        ((m_ProfilesData[1].W + dfEdgeDist1 + dfEdgeDist2 - pomAreal) / 2.0) - dfCenterOffset;
                    BoltPattern.IntermedDistCols[0] =
                        ((m_ProfilesData[1].W + dfEdgeDist1 + dfEdgeDist2 - pomAreal) / 2.0) + dfCenterOffset;
                }
            }

            int SlottedPart = (int)Utils.getJointParameter(m_joint, "SlottedPart", 0);
            int SlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection", 0);
            double SlotOffset = (double)Utils.getJointParameter(m_joint, "SlotOffset", 0.0);
            double SlotLength = (double)Utils.getJointParameter(m_joint, "SlotLength", 2 * dfTolerance);
            // Slot 0 holds the holes of one plate and slot 1 those of the other. Slot 0 is slotted
            // for PLATE2 or BOTH_PLATES, slot 1 for PLATE1 or BOTH_PLATES. The slot direction gets
            // "SlotLength" and the slot offset; the other direction gets the diameter plus the
            // hole tolerance.
            for (int i = 0; i < 2; i++)
            {
                if ((i == 0 && (SlottedPart == (int)eSlottedPart.BOTH_PLATES || SlottedPart == (int)eSlottedPart.PLATE2))
                    ||
                    i == 1 && (SlottedPart == (int)eSlottedPart.BOTH_PLATES || SlottedPart == (int)eSlottedPart.PLATE1))
                {
                    if (SlotDirection == (int)eSlotDirection.X_AXIS)
                    {
                        BoltPattern.Hole.HorizLength[i] = SlotLength;
                        BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = SlotOffset;
                        BoltPattern.Hole.VertOffset[i] = 0.0;
                    }
                    else
                    {// Y_AXIS - SlotDirection
                        BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = SlotLength;
                        BoltPattern.Hole.HorizOffset[i] = 0.0;
                        BoltPattern.Hole.VertOffset[i] = SlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = dfDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = dfDiameter + m_dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0.0;
                    BoltPattern.Hole.VertOffset[i] = 0.0;
                }
            }
        }

        /// <summary>
        /// Computes the web and flange weld lengths between the secondary beam and the plate from
        /// its profile, the plate's position relative to its upper flange, and the copes. Both the
        /// checking and the presizing paths call it, and it also resets m_dfPlateHeight through
        /// computePlateHeight4Presize.
        /// </summary>
        private void getWeldLengths4Presize()
        {
            // Both lengths start at zero because the branches below only add to them, subtract
            // from them or cap them.
            m_dfWeldLengthOnFlange = 0.0;
            m_dfWeldLengthOnWeb = 0.0;
            //get distance from upper flange
            double fDistBetweenPlAndUpperFl=0.0;//distance bw PlatTop and Flange (if Plate outside flange, distance is positive)
            Utils.getDistPlFromUpperFl_SSEndPLate(m_joint, ((IBeam)m_joint.InputObjects[0]), ((IBeam)m_joint.InputObjects[1]), 
                ref fDistBetweenPlAndUpperFl);
            // Modify plate height, if plate height is automatically computed
            computePlateHeight4Presize();
            IBeam SecBeam1 = ((IBeam)m_joint.InputObjects[1]);
            double WEB = m_ProfilesData[1].tw ;
            double TF = m_ProfilesData[1].tf ;
            double H = m_ProfilesData[1].H; 
            double W = m_ProfilesData[1].W;
            //------------
            bool bIsSideOfFlangeOK = true;
            // For T sections the code decides which side the flange is on. A ray along the beam's
            // Z axis through its mid origin is intersected with the body, and the first point is
            // compared after sorting by global up and after sorting by Z. Coinciding points mark
            // the flange side as not OK.
            if (m_ProfilesData[1].SectionShape == "T")
            {
                Vector3d vecStart = new Vector3dClass();
                vecStart.Create(0.0, 0.0, 1.0);

                IVector3d vecSideFlange = SecBeam1.PhysicalCSMid.ZAxis;
                try
                {
                    IAstModeler entArtefact4Lines = SecBeam1.getAstModeler(eBodyContext.eBodyContext_LOCAL_CS);

                    //Get the Vector from Middle position,calculate by rayshoting 
                    IPoint3d PtStart = SecBeam1.PhysicalCSMid.Origin;
                    Line3d ln3dStart = new Line3dClass();
                    ln3dStart.CreateFromVectorAndPoint((Point3d)PtStart, (Vector3d)vecSideFlange);
                    IPoint3dArray PtArray = entArtefact4Lines.intersectWithLine((ILine3d)ln3dStart);

                    JointDesignUtils.Utils.SortPoints(ref PtArray, (IVector3d)vecStart);
                    if (PtArray.Count != 0)
                    {
                        IPoint3d PtUpper = PtArray[0];

                        JointDesignUtils.Utils.SortPoints(ref PtArray, vecSideFlange);

                        IPoint3d PtDown = PtArray[0];
                        if (PtUpper.DistanceTo(PtDown) < 0.000001)
                        {
                            bIsSideOfFlangeOK = false;
                        }
                    }


                }
                catch (Exception)
                {
                    // When the ray intersection throws, the side is decided by angle alone: a Z
                    // axis more than 90° away from global up marks the flange side as not OK.
                    if (vecSideFlange.GetAngle((IVector3d)vecStart) > (Math.PI / 2))
                    {
                        bIsSideOfFlangeOK = false;
                    }
                }
            }
            
            //Read cut positions 
            if (m_ProfilesData[1].SectionShape == "I" || m_ProfilesData[1].SectionShape == "U" || m_ProfilesData[1].SectionShape == "T"|| m_ProfilesData[1].SectionShape == "C")
            {
                //Get Web Weld (=Height - 2 * Flange)
                if (fDistBetweenPlAndUpperFl < 0.0 || (fDistBetweenPlAndUpperFl > 0.0 && fDistBetweenPlAndUpperFl < TF))//distance from upper flange too small (less than TFlange)
                {
                    // Only I, U, T and C shapes reach here. A negative plate distance, or one
                    // between zero and tf, means the plate top reaches into the flange zone. A
                    // plate taller than H − tf + |distance| then covers the full web: H − 2tf (H −
                    // tf for T), less each cope depth beyond the flange. Each uncoped flange adds
                    // 2W − tw + 2tf, so W 150, tw 8 and tf 12 give 316.
                    if (m_dfPlateHeight > H - TF + Math.Abs(fDistBetweenPlAndUpperFl))
                    {
                        if (m_ProfilesData[1].SectionShape != "T")
                            m_dfWeldLengthOnWeb += H - (2 * TF);
                        else
                            m_dfWeldLengthOnWeb += H - TF;
                        if (m_dfTopCopeDepth > 0.0 && m_dfTopCopeLength > 0.0)
                        {
                            if( m_ProfilesData[1].SectionShape != "T"|| (m_ProfilesData[1].SectionShape == "T" && bIsSideOfFlangeOK )){
                            m_dfWeldLengthOnWeb -= (m_dfTopCopeDepth - TF);
                            }else{
                            m_dfWeldLengthOnWeb -= m_dfTopCopeDepth;
                             }
                        }
                        else
                        {
                            if (m_ProfilesData[1].SectionShape != "T" ||
                                  (m_ProfilesData[1].SectionShape == "T" && bIsSideOfFlangeOK))
                                m_dfWeldLengthOnFlange += 2.0 * W - WEB + (2.0 * TF);
                        }

                        if (m_dfBottomCopeDepth > 0.0 && m_dfBottomCopeLength > 0.0)
                        {
                             if( m_ProfilesData[1].SectionShape != "T"|| (m_ProfilesData[1].SectionShape == "T" && !bIsSideOfFlangeOK)){
                                m_dfWeldLengthOnWeb -= (m_dfBottomCopeDepth - TF);
                            }else{
                                m_dfWeldLengthOnWeb -= m_dfBottomCopeDepth;
                            }
                        }
                        else
                        {
                            if (m_ProfilesData[1].SectionShape != "T" ||
                                  (m_ProfilesData[1].SectionShape == "T" && !bIsSideOfFlangeOK))
                                m_dfWeldLengthOnFlange += 2.0 * W - WEB + (2.0 * TF);
                        }


                    }
                    else
                    {
                        // A shorter plate welds only its own height minus the part in or above the
                        // top flange; height 220, distance −5 and tf 12 give 220 − 17 = 203.
                        if (m_ProfilesData[1].SectionShape != "T" || (m_ProfilesData[1].SectionShape == "T" && bIsSideOfFlangeOK))
                            m_dfWeldLengthOnWeb += m_dfPlateHeight - (Math.Abs(fDistBetweenPlAndUpperFl) + TF);
                        else
                            m_dfWeldLengthOnWeb += m_dfPlateHeight - Math.Abs(fDistBetweenPlAndUpperFl);


                        if (m_dfTopCopeDepth > 0.0 && m_dfTopCopeLength > 0.0)
                        {
                            if (m_ProfilesData[1].SectionShape != "T" ||
                                (m_ProfilesData[1].SectionShape == "T" && bIsSideOfFlangeOK))
                            {
                                m_dfWeldLengthOnWeb -= (m_dfTopCopeDepth - TF);
                            }
                            else
                            {
                                m_dfWeldLengthOnWeb -= m_dfTopCopeDepth;
                            }
                        }
                        else
                        {
                            if (m_ProfilesData[1].SectionShape != "T" ||
                                (m_ProfilesData[1].SectionShape == "T" && bIsSideOfFlangeOK))
                                m_dfWeldLengthOnFlange += 2.0 * W - WEB + (2.0 * TF);
                        }

                        if (m_dfBottomCopeDepth > 0.0 && m_dfBottomCopeLength > 0.0)
                        {
                            // With a bottom cope, the web weld cannot exceed the depth left
                            // between the two copes; H 400 with copes of 30 and 40 caps it at 330.
                            double dfUsefulHeight = H - m_dfTopCopeDepth - m_dfBottomCopeDepth;
                            if (m_dfWeldLengthOnWeb > dfUsefulHeight)
                                m_dfWeldLengthOnWeb = dfUsefulHeight;
                        }
                    }

                }
                else //get Web weld without flange checking
                {
                    // Plate distance zero or at least tf: the usable web height is H minus the
                    // plate distance minus tf, and the tf term is skipped for a T section whose
                    // flange side is OK.
                    double dfTestHeight = 0.0;
                    if (m_ProfilesData[1].SectionShape != "T" || (m_ProfilesData[1].SectionShape == "T" && !bIsSideOfFlangeOK))
                        dfTestHeight += H - fDistBetweenPlAndUpperFl - TF;
                    else
                        dfTestHeight += H - fDistBetweenPlAndUpperFl;
                    if (m_dfPlateHeight <= dfTestHeight)
                    {
                        m_dfWeldLengthOnWeb = m_dfPlateHeight;
                        // A top cope deeper than the plate distance shortens the weld by the
                        // overlap; a cope of 30 at distance 10 removes 20.
                        if (m_dfTopCopeDepth > 0.0 && m_dfTopCopeLength > 0.0 && m_dfTopCopeDepth > fDistBetweenPlAndUpperFl)
                            m_dfWeldLengthOnWeb -= (m_dfTopCopeDepth - fDistBetweenPlAndUpperFl);
                        if (m_dfBottomCopeDepth > 0.0 && m_dfBottomCopeLength > 0.0)
                        {
                            double dfUsefulHeight = H - m_dfTopCopeDepth - m_dfBottomCopeDepth;
                            if (m_dfWeldLengthOnWeb > dfUsefulHeight)
                                m_dfWeldLengthOnWeb = dfUsefulHeight;
                        }
                    }
                    else
                    {
                        m_dfWeldLengthOnWeb += dfTestHeight;
                        if (m_dfTopCopeDepth > 0.0 && m_dfTopCopeLength > 0.0 && m_dfTopCopeDepth > fDistBetweenPlAndUpperFl)
                            m_dfWeldLengthOnWeb -= (m_dfTopCopeDepth - fDistBetweenPlAndUpperFl);
                        if (m_dfBottomCopeDepth > 0.0 && m_dfBottomCopeLength > 0.0)
                        {
                            double dfUsefulHeight = H - m_dfTopCopeDepth - m_dfBottomCopeDepth;
                            if (m_dfWeldLengthOnWeb > dfUsefulHeight)
                                m_dfWeldLengthOnWeb = dfUsefulHeight;
                        }
                        else
                        {
                            if (m_ProfilesData[1].SectionShape != "T" ||
                                (m_ProfilesData[1].SectionShape == "T" && !bIsSideOfFlangeOK))
                                m_dfWeldLengthOnFlange += 2.0 * W - WEB + (2.0 * TF);
                        }
                    }

                }
                // Doubles the web length for the two fillet lines, one on each side of the web,
                // after every branch has produced a one-sided length.
                m_dfWeldLengthOnWeb *= 2.0;
                //---------------------
                if (m_bColumnFlange_BeamSituation)
                {
                    // In the column-flange case the flange weld is one full flange perimeter,
                    // replacing whatever the cope branches produced.
                    m_dfWeldLengthOnFlange = 2.0 * W - WEB + (2.0 * TF);
                }
            }
            else
            {
                // Get Web Weld (=Height , calculated from predefined path/points)
                
                IAugPolygon3d Augbase = SecBeam1.getProfType().getOuterAugPolygon(false, 0.0001, false, false);
                // Shapes other than I, U, T and C: the outer profile polygon is moved into the
                // beam's start coordinate system and its perimeter becomes the web weld, while the
                // flange length stays 0.
                IMatrix3d MatrixXY = SecBeam1.getMatSysAsXY2Sys();
                IMatrix3d MatrixStart = SecBeam1.get_PhysicalCSAt(eBeamEnd.eBeamEnd_START).Matrix3d;

                Augbase.TransformBy(MatrixXY);
                Augbase.TransformBy(MatrixStart);
                
                m_dfWeldLengthOnWeb = Augbase.Perimeter;
                
            }

        }

        /// <summary>
        /// Measures cope depths and lengths from the beam solids near the cut end, then reads the
        /// plate clearance. The geometry calls can throw; checkJoint4Beam_BeamSituation catches
        /// that and falls back to computeCopeData4Presize.
        /// </summary>
        private void computeCopeData()
		{
            IBeam MainBeam =((IBeam)m_joint.InputObjects[0]);
            IBeam SecBeam1 = ((IBeam)m_joint.InputObjects[1]);
            
            IAstModeler entArtefactSecBeam = null;
            entArtefactSecBeam = SecBeam1.getAstModeler(eBodyContext.eBodyContext_WCS);
            IAstModeler entArtefactMainBeam = null;
            entArtefactMainBeam = SecBeam1.getAstModeler(eBodyContext.eBodyContext_WCS_EXACT_SURFACES);

            ICS3d csCutOut = null;
            eBeamEnd csCutOutEnd = default(eBeamEnd);
            IVector3d vSecBmXAxis = SecBeam1.PhysicalCSStart.XAxis;
            IVector3d vSecBmZAxis = SecBeam1.PhysicalCSStart.XAxis;
            IVector3d vNormCut = SecBeam1.PhysicalCSStart.XAxis;
            ICS3d csLong = SecBeam1.PhysicalCSStart;
            // Finds which end of the secondary beam is cut against the main member; the loop then
            // takes the cut normal and coordinate system from a shortening feature on that same
            // end, if there is one.
            SecBeam1.getCutOuterCS(true, MainBeam, -1, ref csCutOut, ref csCutOutEnd, true);
            int index = 0;
            for (index = 0; index < SecBeam1.getFeatures().Count; index++)
            {
                if ((int)SecBeam1.getFeatures()[index].Type == (int)eAstType.AST_SHORTEN)
                {
                    if (((IBeamShortening)SecBeam1.getFeatures()[index]).BeamEnd == csCutOutEnd)
                    {
                        vNormCut = ((IBeamShortening)SecBeam1.getFeatures()[index]).Normal;
                        csLong = ((IBeamShortening)SecBeam1.getFeatures()[index]).cs;
                    }
                }
            }

            // At the END cut both axes are reversed, so they point the same way relative to the
            // cut as they do at the START end.
            if (eBeamEnd.eBeamEnd_END == csCutOutEnd)
            {
                vSecBmZAxis.Multiply(-1.00);
                vSecBmXAxis.Multiply(-1.00);
            }

            
            //Get the point of Cut Beam Start
            IPoint3d PtPlYZSide = csLong.Origin;
            // The reference point sits 0.001 behind the cut along the (possibly reversed) beam
            // axis, and the cut plane is built through it.
            vSecBmXAxis.Multiply(-0.001);
            PtPlYZSide.Add(vSecBmXAxis);

            plane pPlaneXZ = new planeClass();
            pPlaneXZ.CreateFromPointAndNormal((Point3d)PtPlYZSide, (Vector3d)vNormCut);

            plane pPlane90 = new planeClass();
            pPlane90.CreateFromPointAndNormal((Point3d)SecBeam1.PhysicalCSMid.Origin, (Vector3d)SecBeam1.PhysicalCSMid.XAxis);
            plane pPlaneXY = new planeClass();
            pPlaneXY.CreateFromPointAndNormal((Point3d)SecBeam1.PhysicalCSMid.Origin, (Vector3d)SecBeam1.PhysicalCSMid.ZAxis);

            //Project to XZ Plane
            IPoint3d Origin_GCS = SecBeam1.PhysicalCSMid.Origin;

            if (m_ProfilesData[1].SectionShape == "W" || m_ProfilesData[1].SectionShape == "C"
                || m_ProfilesData[1].SectionShape == "U")
            {
                IVector3d vGCS3;
                SecBeam1.getRefAxisWCS(eProfRefAxis.PROF_MESH, out Origin_GCS, out vGCS3);
            }

            // Moves the reference origin onto the cut plane along the chosen axis, so the line
            // built below starts in that plane.
            Origin_GCS.Project((IPlane)pPlaneXZ, vSecBmZAxis);

            //Find inetersection with secondary beam
            Line3d lCutLine = new Line3dClass();
            Line3d lSecBeamRayLine = new Line3dClass();
            IVector3d vNormal = SecBeam1.PhysicalCSMid.ZAxis;
            vNormal.Project((IPlane)pPlaneXZ);
            lCutLine.CreateFromVectorAndPoint((Point3d)Origin_GCS, (Vector3d)vNormal);
            lSecBeamRayLine.CreateFromVectorAndPoint((Point3d)SecBeam1.PhysicalCSMid.Origin, (Vector3d)vNormal);
            // Two rays along the projected Z direction, one through the secondary beam's mid
            // origin and one through the reference point on the cut plane, are each intersected
            // with a body.
            IPoint3dArray PtMainBeamIntersect = entArtefactSecBeam.intersectWithLine((ILine3d)lSecBeamRayLine);
            IPoint3dArray PtSecBeamIntersect = entArtefactMainBeam.intersectWithLine((ILine3d)lCutLine);

            for (int i = 0; i < PtMainBeamIntersect.Count; i++)
            {
                PtMainBeamIntersect[i].Project((IPlane)pPlaneXZ, vSecBmZAxis);
            }

            // Both ray results are needed; otherwise the depths keep their previous values. The
            // first and last points of one set give the remaining depth.
            if (PtSecBeamIntersect.Count > 0 && PtMainBeamIntersect.Count > 0)
            {

                m_dfSecBeamMinHeight = PtSecBeamIntersect[0].DistanceTo(PtSecBeamIntersect[PtSecBeamIntersect.Count - 1]);

                JointDesignUtils.Utils.SortPoints(ref PtSecBeamIntersect, vNormal);
                JointDesignUtils.Utils.SortPoints(ref PtMainBeamIntersect, vNormal);

                //Top COPE
                vNormal = PtMainBeamIntersect[0].Subtract(PtSecBeamIntersect[0]);
                // The top cope depth is the gap between the first points of both sorted sets,
                // projected onto the plane normal to the beam axis so that only the cross-section
                // offset counts; the bottom cope uses the last points.
                vNormal.Project((IPlane)pPlane90);
                m_dfTopCopeDepth = vNormal.Length;

                //Bottom COPE
                vNormal = PtMainBeamIntersect[PtMainBeamIntersect.Count - 1].Subtract(PtSecBeamIntersect[PtSecBeamIntersect.Count - 1]);
                vNormal.Project((IPlane)pPlane90);
                m_dfBottomCopeDepth = vNormal.Length;

            }
            
            // From each extreme point a ray along the beam axis meets the body again, and the
            // in-plane distance to that first hit is the cope length.
            if (PtMainBeamIntersect.Count > 0)
            {
                //Get the length  (on both side)
                lCutLine.CreateFromVectorAndPoint((Point3d)PtMainBeamIntersect[0], (Vector3d)vSecBmZAxis);

                IPoint3dArray PtMainBeamIntersect2 = entArtefactMainBeam.intersectWithLine((ILine3d)lCutLine);
                if (PtMainBeamIntersect2.Count > 0)
                {
                    JointDesignUtils.Utils.SortPoints(ref PtMainBeamIntersect2, vSecBmZAxis);

                    vNormal = PtMainBeamIntersect2[0].Subtract(PtMainBeamIntersect[0]);
                    vNormal.Project((IPlane)pPlaneXY);

                    m_dfTopCopeLength = vNormal.Length;
          
                }

                lCutLine.CreateFromVectorAndPoint((Point3d)PtMainBeamIntersect[PtMainBeamIntersect.Count - 1], (Vector3d)vSecBmZAxis);

                IPoint3dArray PtMainBeamIntersect3 = entArtefactMainBeam.intersectWithLine((ILine3d)lCutLine);
                if (PtMainBeamIntersect3.Count > 0)
                {
                    JointDesignUtils.Utils.SortPoints(ref PtMainBeamIntersect3, vSecBmZAxis);

                    vNormal = PtMainBeamIntersect3[0].Subtract(PtMainBeamIntersect[PtMainBeamIntersect.Count - 1]);
                    vNormal.Project((IPlane)pPlaneXY);

                    m_dfBottomCopeLength = vNormal.Length;
          
                }
            }
            //check cantilever type -> cope pos1/pos2

            if ((int)Utils.getJointParameter(m_joint, "TopDir4CopeIsSameAsZAxisBeam", 1) == 0)
            {
                // When the stored flag says the cope top is opposite the beam's Z axis, the top
                // and bottom values are swapped.
                double pom = m_dfBottomCopeLength;
                m_dfBottomCopeLength = m_dfTopCopeLength;
                m_dfTopCopeLength = pom;

                pom = m_dfBottomCopeDepth;
                m_dfBottomCopeDepth = m_dfTopCopeDepth;
                m_dfTopCopeDepth = pom;
            }

            m_dfPlateClearance = (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);
        }

        /// <summary>
        /// Loads everything the checks need, in this order: configuration and stored settings,
        /// report and standard choices, design system, FEXX, beam capacities, load cases (the
        /// automatic single case or the user cases), projected forces, both ProfileData entries,
        /// plate material and size, default weld thickness, hole tolerance, plate thickness and
        /// bolt diameter. bShowLoadCaseName reports whether case names should be shown.
        /// </summary>
        void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            int nNSIndex;
            string sDefaultWeldElectrode;
            int nDefaultUFLType, nDefaultMomentType;
            Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.getConfigurationData(
                1,
                out sDefaultWeldElectrode, out nNSIndex, out m_nDefaultUniformLoad,
                out nDefaultUFLType, out nDefaultMomentType, out m_nBoltCheckMethod);
            // Each stored module value takes precedence over the configuration value passed as its
            // fallback.
            nNSIndex = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", (int)nNSIndex);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nDefaultUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nDefaultUFLType);
            sDefaultWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sDefaultWeldElectrode);
            int nDefaultBoltThreadConditionForShear = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nDefaultMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nDefaultMomentType);

            m_nBoltCheckMethod = 0;//this is easier with this
            int nRepFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat",
	            (int)ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionRepFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat",
	            (int)ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions",
	            (int)ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            //now set them globally
            if (nDefaultBoltThreadConditionForShear == 0)
                m_BoltThreadCondition = eBoltThreadCondition.INCLUDED;
            else
                m_BoltThreadCondition = eBoltThreadCondition.EXCLUDED;
            // Stored integers are converted the same way for thread condition, conclusion format,
            // standard and detailed format: 0 picks the first option (INCLUDED, text, LRFD, RTF)
            // and any other value picks the second.
            if (nConclusionRepFormat == 0)
                m_ConclusionReportFormat = eTextReportFormat.TEXT_FORMAT;
            else
                m_ConclusionReportFormat = eTextReportFormat.RTF_FORMAT;
            if (nNSIndex == 0)
                m_NAStandard = NAStandard.LRFD;
            else
                m_NAStandard = NAStandard.ASD;

            if (nRepFormat == 0)
                m_DetailedReportFormat = eDetailedReportFormat.RTF_FORMAT;
            else
                m_DetailedReportFormat = eDetailedReportFormat.HTML_FORMAT;
            // Metric is set first so Utils.getDesignSystem starts from a known value.
            m_DesignSystem = DesignSystem.METRIC_SYSTEM;

            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            //convert weld electrode to FEXX value
            m_dfFEXX = Utils.getFEXXValue(sDefaultWeldElectrode);

            // Detailed torsors default to user load cases (0), anything else defaults to the
            // automatic single case (1), and a stored "AutomaticValues" value overrides both.
            int bNASAutomation = 1;
            if (m_joint.UseDetailedTorsors)
                bNASAutomation = 0;
            bNASAutomation = (int)Utils.GetOrInitJointNSAModuleSpecificData(
                m_joint, this, "AutomaticValues", bNASAutomation);

            double ABCSValue;
            // The capacities are computed even when user load cases are used; only the automatic
            // branch reads them.
            Utils.getBeamUniformLoadEffort(((IBeam)m_joint.InputObjects[0]), ((IBeam)m_joint.InputObjects[1]),
                m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR,
                out m_dfMPlastic, out m_dfMElastic, out ABCSValue);

            // Automatic mode builds exactly one case from the capacities: shear from m_dfVR or the
            // uniform-load value, moment from the plastic or elastic value chosen by "MomentType",
            // and zero axial force. Its case name stays null.
            if (1 == bNASAutomation)
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfM = new double[1];
                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];
                if (m_nDefaultUniformLoad == 0)
                    m_dfV[0] = m_dfVR;
                else if (nDefaultUFLType == 0)
                    m_dfV[0] = m_dfTRPlastic;
                else
                    m_dfV[0] = m_dfTRElastic;
                if (nDefaultMomentType == 0)
                    m_dfM[0] = m_dfMPlastic;
                else
                    m_dfM[0] = m_dfMElastic;
                m_dfP[0] = 0.0;
            }
            else
            {
                bShowLoadCaseName = true;
                // User mode takes all case arrays from computeTheEfforts; the projected arrays are
                // then sized to the case count so the loop below can fill them.
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this),
                    m_joint.UseDetailedTorsors, out m_dfM, out m_dfP, out m_dfV, out m_sCaseName, 1);
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];
                // A single case whose name starts with "SimpleMax" is shown without its name.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }
            //------------------
            //recompute V,P,M into local csys for plate (projected on plate planes)
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                // Only the projected axial and shear forces are kept; the other outputs are
                // discarded, and the moments stay unprojected in m_dfM.
                Utils.getCombinedForcesDataAtMain(((IBeam)m_joint.InputObjects[0]), ((IBeam)m_joint.InputObjects[1]),
                    null, m_dfP[i], m_dfV[i], 0.0, 0.0, out m_dfP_proj[i], out m_dfV_proj[i],
                    out double pomP, out double pomV,
                    out double pomMy, out double pomMz);
            }
            //------------------
            //get m_ProfilesData
            IPoint3d pInterPoint;
            // The beams' intersection point is where the main member's profile data is taken.
            Utils.getIntersectionPoint(m_joint.InputObjects, out pInterPoint, null);
            m_ProfilesData = new ProfileData[2];
            for (int i = 0; i < 2; i++)
            {
                if (0 == i)
                    m_ProfilesData[i] = new ProfileData(((IBeam)m_joint.InputObjects[i]), pInterPoint);
                else
                {
                    //get the point on SecBeam as an intersection between main beam and bolts
                    ICS3d csCutOut = null;
                    // For the secondary beam, a line along the cut Z axis through the cut origin
                    // is intersected with the main member. The last point after sorting is moved
                    // by minus the plate thickness along that axis; with no intersection, the cut
                    // origin itself is moved.
                    eBeamEnd eEnd = default(eBeamEnd);
                    ((IBeam)m_joint.InputObjects[i]).getCutOuterCS(true, ((IBeam)m_joint.InputObjects[0]), -1,
                        ref csCutOut, ref eEnd, true);
                    ILine3d line = (ILine3d)new Line3dClass();
                    line.CreateFromVectorAndPoint(csCutOut.Origin, csCutOut.ZAxis);
                    IPoint3dArray aPoints = ((IBeam)m_joint.InputObjects[0]).
                        getAstModeler(eBodyContext.eBodyContext_WCS).
                        intersectWithLine(line);
                    Utils.SortPoints(ref aPoints, csCutOut.ZAxis);
                    IPoint3d pPoint = (IPoint3d)new Point3dClass();
                    pPoint.setFrom(csCutOut.Origin);
                    if (0 != aPoints.Count)
                        pPoint.setFrom(aPoints[aPoints.Count - 1]);
                    double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness",
                        ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
                    Utils.movePoint(pPoint, csCutOut.ZAxis, -dfPlateThickness, out pPoint);
                    m_ProfilesData[i] = new ProfileData(((IBeam)m_joint.InputObjects[i]), pPoint);
                }
            }


            m_PlateMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));

            // Every caller shown passes true. In that mode the plate material, height and width
            // come from the created end plate and its greyed parameters; the other mode computes
            // the width for presizing.
            if (bUsedForChecking)
            {
                for (int i = 0; i < m_joint.CreatedObjects.Count; i++)
                {
                    if (m_joint.CreatedObjects[i].RoleObject.Name.ToString() == "Endplate")
                    {
                        m_PlateMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[i]).Material.ToString());
                        break;
                    }
                }
                m_dfPlateHeight = (double)Utils.getJointParameter(m_joint, "PlateHeightGrayed", 200.0);
                m_dfPlateWidth = (double)Utils.getJointParameter(m_joint, "PlateWidthGrayed", 200.0);
            }
            else
            {
                computePlateWidth4Presize();
            }
            m_dfDefaultWeldThickness = (double)ASDefaultsProvider.Instance.GetDefaultDouble(800, "Thickness");
            m_dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            m_dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness",
                ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter",
                ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));
        }

        #region JointCheck

        /// <summary>
        /// Beam-to-beam bolt check for one load case. VerifyConditions runs first with zero top
        /// offsets, then the plate-to-main-top offset is applied for the strength checks. Shear is
        /// checked with V_proj, and combined tension and shear only when P_proj is positive. After
        /// a failure the later checks still run so their results reach the report, but they cannot
        /// turn the status back to OK.
        /// </summary>
        eJointStatus checkBolts4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            //general check
	        if (BoltPattern.nh == 0 || BoltPattern.nv == 0)
	        {
		        // An empty pattern has nothing to check and is reported as passing.
		        return eJointStatus.OK;
	        }
            //--------------
            eJointStatus nStatus;
            double[] plThickness = new double[2];//should we consider fillets?!?
            double[] plMaterials = new double[2];
            plThickness[0] = m_dfPlateThickness;
            //get the main beam face thickness (from the direction of applied forces)
	        plThickness[1] = getMainBeamFaceThickness();
            plMaterials[0] = m_PlateMaterial.Fu;
            plMaterials[1] = m_ProfilesData[0].Material.Fu;

            //--------------
            //BOLTS checking 
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);

            BoltStrengthCheck ValidateBolts = new
                BoltStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), Report,
                m_NAStandard, m_DesignSystem, BoltPattern,
                plMaterials, plThickness, true);
            // Computed before VerifyConditions but assigned after it, so only the strength checks
            // see this offset.
            double dist2Plate = getDistBtwPlateAndMainBeamTop();
            //-------------------------------
            ValidateBolts.BoltVerticalTopOffset[0] = 0.0;
            ValidateBolts.BoltVerticalTopOffset[1] = 0.0;

            ValidateBolts.ThreadCondition = m_BoltThreadCondition;
            ValidateBolts.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            ValidateBolts.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            ValidateBolts.SecBeamWidth = m_ProfilesData[1].W;
            //-------------------------------
            
            ValidateBolts.VerfiyConditions = false;

            // VerfiyConditions (the property's own spelling) is switched off before
            // VerifyConditions runs; that result alone seeds nStatus, and a zero or negative
            // P_proj then marks the case as shear only.
            nStatus = (ValidateBolts.VerifyConditions() ==
                CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
            
            ValidateBolts.BoltVerticalTopOffset[1] = dist2Plate;

            //-------------------------------
            if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
                ValidateBolts.OnlyShearForceExists = true;	//affect the shear check

            if (nStatus == eJointStatus.OK)
            {
                nStatus = (ValidateBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) ==
                    CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
            }
            else
            {//we have to do this check anyway, even the previous one is not OK,
                //because of the fillet definition...
                ValidateBolts.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
            }

            // Tension is checked only when P_proj is above zero and not equal to zero according to
            // Utils.Equals.
            if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
            {
	            if (nStatus == eJointStatus.OK)
	            {
		            nStatus = (ValidateBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
			            m_dfV_proj[nTorsorsIndex]) == CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
	            }
	            else
	            {//we have to do this check anyway, even the previous one is not OK,
		            //because of the fillet definition...
		            ValidateBolts.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
			            m_dfV_proj[nTorsorsIndex]);
	            }
            }

            return nStatus;
        }

        /// <summary>
        /// End plate check for the beam-to-beam path, using the projected shear, the main member's
        /// face thickness and the plate height and width currently stored.
        /// </summary>
        eJointStatus checkPlate4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double WebThickness = getMainBeamFaceThickness();
            //----------------------
            double height = m_ProfilesData[1].H;
            //----------------------
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);

            EndPlateStrengthCheck EndPlateCheck =
                new EndPlateStrengthCheck(NAJoints.SingleSideEndPlate,
                    new UnitsManager(m_joint.Units),
                    Report, m_NAStandard, BoltPattern, m_DesignSystem,
                    m_dfPlateThickness, WebThickness,
                    m_dfPlateHeight, m_dfPlateWidth, m_PlateMaterial, height);

            if(EndPlateCheck.Check(m_dfV_proj[nTorsorsIndex])
                    != CheckState.PASSED)
                return eJointStatus.NOT_OK;
            return eJointStatus.OK;
        }

        /// <summary>
        /// Checks the coped secondary beam web when at least one cope exists. Cope types above
        /// STANDARD zero the shared cope fields here, so later weld lengths also see no cope. Snet
        /// comes from ElasticModulus.GetElasticModulus for the cope depths, at a point moved by the
        /// plate thickness from the main member's face.
        /// </summary>
        eJointStatus checkCopedBeamWebStrength(JointDesignReport Report, int nTorsorsIndex)
        {
            string strBeamMaterial = m_ProfilesData[1].Material.MaterialName;
            double dfPlClearance = (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);
            // Distance from the main member's face to the beam end, clearance plus plate: 10 + 12
            // = 22.
            dfPlClearance += m_dfPlateThickness;
            //----------------------
            double dfBeamProfileHeight = m_ProfilesData[1].H;
            //----------------------
            double dfBeamWebThickness = m_ProfilesData[1].tw;
            //----------------------
            int nTopCope = (int)Utils.getJointParameter(m_joint, "TopCope1", (int)eTopCope.NO_COPE);
            int nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCope1", (int)eBottomCope.NO_COPE);
            if (nTopCope > (int)eTopCope.STANDARD)
            {
                m_dfTopCopeDepth = 0.0;
                m_dfTopCopeLength = 0.0;
            }
            if (nBottomCope > (int)eBottomCope.STANDARD)
            {
                m_dfBottomCopeDepth = 0.0;
                m_dfBottomCopeLength = 0.0;
            }
            // Returns OK when each end either has a cope type above STANDARD or a zero or negative
            // cope depth or length, meaning neither end carries a real cope.
            if (((nTopCope > (int)eTopCope.STANDARD) || (m_dfTopCopeDepth < 0.0 || Utils.Equals(m_dfTopCopeDepth, 0.0) ||
                    m_dfTopCopeLength < 0.0 || Utils.Equals(m_dfTopCopeLength, 0.0))) &&
                ((nBottomCope > (int)eBottomCope.STANDARD) || (m_dfBottomCopeDepth < 0.0 || Utils.Equals(m_dfBottomCopeDepth, 0.0) ||
                    m_dfBottomCopeLength < 0.0 || Utils.Equals(m_dfBottomCopeLength, 0.0))))
            {
                return eJointStatus.OK;
            }
            //----------------------
            Report.AddChapter(Prompts.Instance["JCheck_CopedBeamWebStrengthChecking"]);
            CopedBeamWebStrengthCheck CopedBeamWebCheck =
                new CopedBeamWebStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard,
                    strBeamMaterial, dfPlClearance, m_dfTopCopeLength,
                    m_dfBottomCopeLength, m_dfTopCopeDepth, m_dfBottomCopeDepth,
                    dfBeamProfileHeight, dfBeamWebThickness);

            eBeamEnd eCopeEnd = default(eBeamEnd);
            ICS3d csCutOut2 = null;
            ((IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, ((IBeam)m_joint.InputObjects[0]), -1, ref csCutOut2, ref eCopeEnd, true);

            ILine3d line = (ILine3d)new Line3dClass();
            line.CreateFromVectorAndPoint(csCutOut2.Origin, csCutOut2.ZAxis);
            IPoint3dArray aPoints = ((IBeam)m_joint.InputObjects[0]).getAstModeler(eBodyContext.eBodyContext_WCS).intersectWithLine(line);
            Utils.SortPoints(ref aPoints, csCutOut2.ZAxis);
            IPoint3d pPoint = (IPoint3d)new Point3dClass();
            pPoint.setFrom(csCutOut2.Origin);
            if (0 != aPoints.Count)
                pPoint.setFrom(aPoints[aPoints.Count - 1]);

            double dfPlateThickness = (double)Utils.getJointParameter(m_joint, "PlateThickness", ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
            //move pPoint lower for plate top
            Utils.movePoint(pPoint, csCutOut2.ZAxis, -dfPlateThickness, out pPoint);

            CopedBeamWebCheck.Snet = ElasticModulus.GetElasticModulus((IBeam)m_joint.InputObjects[1], m_dfTopCopeDepth, m_dfBottomCopeDepth, pPoint);

            if (CopedBeamWebCheck.Check(m_dfV_proj[nTorsorsIndex])
                    != CheckState.PASSED)
                return eJointStatus.NOT_OK;
            return eJointStatus.OK;
        }

        /// <summary>
        /// Beam-to-beam weld check. The web weld length and size are the main input, the flange
        /// length and size are added as the second weld, and the load is the resultant of the
        /// unprojected axial and shear forces.
        /// </summary>
        eJointStatus checkWeld4Beam_BeamSituation(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfWebWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1Web",
                m_dfDefaultWeldThickness);
            double dfFlnWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1FlTop",
                m_dfDefaultWeldThickness);
            int nPenetration = 1;//full penetration
            double[] dfPlThickness = new double[2];
            double[] dfPlMaterials = new double[2];
            dfPlThickness[0] = m_dfPlateThickness;
            dfPlThickness[1] = m_ProfilesData[1].tw;
            dfPlMaterials[0] = m_PlateMaterial.Fu;
            dfPlMaterials[1] = m_ProfilesData[1].Material.Fu;

            Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
            WeldStrengthCheck WeldCheck =
                new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                    new UnitsManager(m_joint.Units), Report,
                    m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb,
                    dfWebWeldThickness,
                    m_dfFEXX, nPenetration,
                    dfPlThickness, dfPlMaterials, true);
            WeldCheck.WeldLengthAdditional = m_dfWeldLengthOnFlange;
            WeldCheck.WeldThicknessAdditional = dfFlnWeldThickness;
            WeldCheck.doCheckMaxWeldSize = false;
            WeldCheck.StrengthCheck1Obj = true;
            // Resultant √(P² + V²); P 30 and V 40 give 50.
            double nResultantLoad = Math.Pow(
                m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex] + m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex], 0.5);
            eJointStatus nStatus = (WeldCheck.Check(nResultantLoad) ==
                CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
            //-------------------------------
            if (nTorsorsIndex == 0)
            {
                // Sizes are recorded only for load case 0, so the report lists each weld once.
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                    Thickness = dfFlnWeldThickness
                });
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                    Thickness = dfWebWeldThickness
                });
            }
            return nStatus;
        }

        void checkSecondaryBeamProfile(JointDesignReport Report)
        {
            ProfileStrengthCheck ProfileCheck =
                new ProfileStrengthCheck(new UnitsManager(m_joint.Units), Report,
                        m_ProfilesData[1]);
            ProfileCheck.Check();
        }

        /// <summary>
        /// Axial check of bolts and plate, which the callers run only for cases with positive
        /// projected axial force; bPryingCheck switches the prying part on.
        /// </summary>
        eJointStatus checkAxialLoad(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, bool bPryingCheck, int nTorsorsIndex)
        {
            string strBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
	            (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string strBoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
	            (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            double uWeb = m_ProfilesData[1].tw;//Profile thickness (web plus 2 fillets)
            AxialLoadCheck SideCheck = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard,
	            BoltPattern, null, m_dfPlateThickness, m_PlateMaterial, strBoltsStandard, strBoltMaterial, uWeb);
            SideCheck.PryingCheck = bPryingCheck;
            SideCheck.ObjectStrengthOnAxialLoad = false; //plates
            SideCheck.ObjectIsPlate = true; 
            if (SideCheck.Check(m_dfP_proj[nTorsorsIndex])
                != CheckState.PASSED)
                return eJointStatus.NOT_OK;
            return eJointStatus.OK;
        }

        /// <summary>
        /// Uses the main member's web thickness when it is rotated relative to the secondary beam,
        /// and its flange thickness otherwise.
        /// </summary>
        double getMainBeamFaceThickness()
        {
            bool bMainBeamRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0], ((IBeam)m_joint.InputObjects[1]), out bMainBeamRotated, true);
            return bMainBeamRotated ? m_ProfilesData[0].tw : m_ProfilesData[0].tf;
        }
        #endregion

        #region JointPresize

        /// <summary>
        /// Writes the presize starting values. It looks up bolt diameter, bolts per column and
        /// spacing by the secondary beam's mapped nominal depth and applies them when a table entry
        /// is found. It then forces the situation parameters, reloads the diameter, computes copes
        /// and the remaining depth, builds the pattern returned to the caller and computes the
        /// plate height.
        /// </summary>
        void SetPresizeValues(out RectangularBoltPattern BoltPattern)
        {
	        double dfBoltDiameter = 0.0, dfIntDist;
	        int nBoltsPerColumn = 0;
            double dfSecBeamHeight = m_ProfilesData[1].H;

            double dfMappedDepth = Utils.getMappedNominalDepth
                (((IBeam)m_joint.InputObjects[1]), m_DesignSystem);

            bool bFoundInTable = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.getGeneralPresizeValues(
                dfMappedDepth, out dfBoltDiameter, out nBoltsPerColumn, out dfIntDist);
            if (bFoundInTable)
            {
                Joint.SetJointParam(dfBoltDiameter, "BoltsDiameter");
                m_dfBoltDiameter = dfBoltDiameter;
                //-----------------
                int nNBoltsGr2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr2", 0);
                int nNBoltsGr3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr3", 0);
                // Group 1 gets the rows the table asks for minus those already in groups 2 and 3,
                // and only when that is positive: 4 rows wanted with groups 2 and 3 at 1 and 0
                // gives 3.
                if (nBoltsPerColumn > nNBoltsGr2 + nNBoltsGr3)
                    Joint.SetJointParam(nBoltsPerColumn - nNBoltsGr2 - nNBoltsGr3, "NoBoltsGr1");
                double dfEndDist = Utils.roundValueUp(
                    ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") *
                        ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"), 5.0);
                double dfEdgeDist = (double)Utils.getJointParameter(m_joint, "EdgeDistance", dfEndDist);
                Joint.SetJointParam((int)eVert_Layout.FIRST_BOLTS_IN_COLUMNS, "VertLayout");
                Joint.SetJointParam((int)eHeightBy.AUTOMATIC, "PlateHeightBy");
                // "LayoutDist" becomes edge distance minus table spacing; edge 35 and spacing 75
                // give −40.
                Joint.SetJointParam(-dfIntDist + dfEdgeDist, "LayoutDist");
            }
            setSituationPresizeValues(); //set values before Computation Situation

            // Read again because setSituationPresizeValues may have changed the stored diameter.
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", m_dfBoltDiameter);
            computeCopeData4Presize();
            //----------------------
            m_dfSecBeamMinHeight = dfSecBeamHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;

            getBoltPattern(out BoltPattern, false);
            //Set PlateHeight
            computePlateHeight4Presize();
        }

        /// <summary>
        /// Raises the bolt diameter until the beam-to-beam bolt checks pass or
        /// getNextAvailableBoltDiameter offers no further size. Each attempt rebuilds the pattern
        /// and writes into a scratch report. If every size fails, the starting diameter and group-1
        /// row count are restored and checked once more; on success the passing diameter is stored.
        /// The last scratch chapter then replaces a chapter added to Report.
        /// </summary>
        eJointStatus presizeBolts4Beam_BeamSituation(JointDesignReport Report,
            ref RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
	        //General Check:
	        if (BoltPattern.nh == 0 || BoltPattern.nv == 0)
	        {
		        return eJointStatus.OK;
	        }
	        //--------------
	        eJointStatus nStatus = eJointStatus.NOT_OK;
	        double[] plThickness = new double[2];//should we consider fillets?!?
	        double[] plMaterials = new double[2];

	        int nColsGr1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr1", 2);

	        double dfOldBoltDiameter = m_dfBoltDiameter;
	        string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
		        (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
	        string sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet",
		        (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
	        string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
		        (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
	        plThickness[0] = m_dfPlateThickness;
	        plThickness[1] = getMainBeamFaceThickness();
	        plMaterials[0] = m_PlateMaterial.Fu;
	        plMaterials[1] = m_ProfilesData[0].Material.Fu;
            bool bRepeatCheck = true;

            //we cannot afford empty report after confirming the design,
            //so we need to work with the temp Bird...
            JointDesignReport bird = new JointDesignReport(new UnitsManager(m_joint.Units));
            bird.Name = Prompts.Instance["CurrentReport"];
            bird.AddLoadCase("");

            // Stops on a pass, or when the flag returned by the diameter lookup is false; the
            // non-short-circuit & gives the same result as && here.
            while ((!(nStatus == eJointStatus.OK)) & bRepeatCheck)
            {
                // The pattern is rebuilt on each pass because getBoltPattern reads
                // m_dfBoltDiameter, which the failure branch below raises.
                getBoltPattern(out BoltPattern, false);

		        bird.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        BoltStrengthCheck BoltCheck = new BoltStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird, m_NAStandard, m_DesignSystem,
			        BoltPattern, plMaterials, plThickness, false);
		        BoltCheck.UsedForChecking = false;
		        double dist2Plate = getDistBtwPlateAndMainBeamTop();
		        //-------------------------------
		        BoltCheck.BoltVerticalTopOffset[0] = 0.0;
		        BoltCheck.BoltVerticalTopOffset[1] = 0.0;

		        BoltCheck.ThreadCondition = m_BoltThreadCondition;
		        BoltCheck.BoltStandard = sBoltsStandard;
		        BoltCheck.BoltMaterial = sBoltsMaterial;
		        //since our FV check actually checks the <=B capasity, we can set the
		        //width to width of the secondary beam profile
		        BoltCheck.SecBeamWidth = m_ProfilesData[1].W;//B.W
		        //-------------------------------

		        BoltCheck.VerfiyConditions = false;

		        nStatus = (BoltCheck.VerifyConditions() ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;

		        BoltCheck.BoltVerticalTopOffset[1] = dist2Plate;

		        if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
			        BoltCheck.OnlyShearForceExists = true; //affect the shear check

		        if (nStatus == eJointStatus.OK)
		        {
			        nStatus = (BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) ==
				        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
		        }
		        else
		        {//we have to do this check anyway, even the previous one is not OK,
			        //because of the fillet definition...
			        BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
                }
		        if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
		        {
			        if (nStatus == eJointStatus.OK)
			        {
				        nStatus = (BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
					        m_dfV_proj[nTorsorsIndex]) == CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
			        }
			        else
			        {//we have to do this check anyway, even the previous one is not OK,
				        //because of the fillet definition...
				        BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
					        m_dfV_proj[nTorsorsIndex]);
			        }
		        }
		        if (nStatus != eJointStatus.OK)
		        {
			        double dfOldBolt = m_dfBoltDiameter;
			        // Asks for the size after the current one for the same standard, set and
			        // material; 20 steps to 22 if that is the next entry.
			        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(
				        sBoltsStandard, sBoltsSet, sBoltsMaterial, dfOldBolt, out bRepeatCheck);

			        Joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
			        m_dfBoltDiameter = BoltPattern.BoltDiameter;
		        }
	        }
	        // All sizes failed: the starting diameter and group-1 rows go back into the joint, and
	        // one more check runs so that the scratch report shows the starting design.
	        if (nStatus != eJointStatus.OK)
	        {
		        //going back to the original one...

		        Joint.SetJointParam(dfOldBoltDiameter, "BoltsDiameter");
		        m_dfBoltDiameter = dfOldBoltDiameter;

		        Joint.SetJointParam(nColsGr1, "NoBoltsGr1");

		        BoltPattern.BoltDiameter = m_dfBoltDiameter;
		        getBoltPattern(out BoltPattern, false);

		        bird.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        BoltStrengthCheck BoltCheck = new BoltStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird, m_NAStandard, m_DesignSystem,
			        BoltPattern, plMaterials, plThickness, false);
		        BoltCheck.UsedForChecking = false;
		        double dist2Plate = getDistBtwPlateAndMainBeamTop();
		        //-------------------------------
		        BoltCheck.BoltVerticalTopOffset[0] = 0.0;
		        BoltCheck.BoltVerticalTopOffset[1] = 0.0;

		        BoltCheck.ThreadCondition = m_BoltThreadCondition;
		        BoltCheck.BoltStandard = sBoltsStandard;
		        BoltCheck.BoltMaterial = sBoltsMaterial;
		        //since our FV check actually checks the <=B capasity, we can set the
		        //width to width of the secondary beam profile
		        BoltCheck.SecBeamWidth = m_ProfilesData[1].W;//B.W
		                                                 //-------------------------------

		        BoltCheck.VerfiyConditions = false;

		        nStatus = (BoltCheck.VerifyConditions() ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;

		        BoltCheck.BoltVerticalTopOffset[1] = dist2Plate;

		        if (m_dfP_proj[nTorsorsIndex] < 0.0 || Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
			        BoltCheck.OnlyShearForceExists = true; //affect the shear check

		        if (nStatus == eJointStatus.OK)
		        {
			        nStatus = (BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0) ==
				        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
		        }
		        else
		        {//we have to do this check anyway, even the previous one is not OK,
			        //because of the fillet definition...
			        BoltCheck.Check(m_dfV_proj[nTorsorsIndex], 0.0, 0.0, 0.0);
                }
		        if (m_dfP_proj[nTorsorsIndex] > 0.0 && !Utils.Equals(m_dfP_proj[nTorsorsIndex], 0.0))
		        {
			        if (nStatus == eJointStatus.OK)
			        {
				        nStatus = (BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
					        m_dfV_proj[nTorsorsIndex]) == CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
			        }
			        else
			        {//we have to do this check anyway, even the previous one is not OK,
				        //because of the fillet definition...
				        BoltCheck.BoltStrengthVerificationAtCombinedForces(m_dfP_proj[nTorsorsIndex],
					        m_dfV_proj[nTorsorsIndex]);
			        }
		        }

	        }
	        else
	        {
		        m_dfBoltDiameter = BoltPattern.BoltDiameter;
		        Joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
	        }
	        // Capacities are copied first; Report then gets a new bolt chapter whose content is
	        // replaced by the last scratch chapter, so only the final attempt appears.
	        Report.ConnectionCapacity.setNecessaryValuesFrom(bird.ConnectionCapacity);
	        Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
	        Report.Chapter[Report.Chapter.Length-1] = bird.Chapter[bird.Chapter.Length - 1];
	        return nStatus;
        }

        /// <summary>
        /// Column-flange counterpart of presizeBolts4Beam_BeamSituation, with the same diameter
        /// loop and restore logic. It uses the moment end plate bolt check fed with M, P_proj and
        /// V_proj, plus bolt group data computed once before the loop.
        /// </summary>
        eJointStatus presizeBolts4ColumnFlange_BeamSituation(JointDesignReport Report,
            ref RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            //General Check:
	        if (BoltPattern.nh == 0 || BoltPattern.nv == 0)
            {
                return eJointStatus.OK;
            }
            //--------------
            eJointStatus nStatus = eJointStatus.NOT_OK;
            int nColsGr1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr1", 2);

            double dfOldBoltDiameter = m_dfBoltDiameter;
            string sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            string sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Garnitur"));
            string sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            bool bRepeatCheck = true;
            //------------------
            double[] dfPlThickness = new double[2];
	        dfPlThickness[0] = m_dfPlateThickness;
	        dfPlThickness[1] = getMainBeamFaceThickness();
            //------------------
	        bool bIsWB = false;
	        Utils.isMainBeamRotated(
		        ((IBeam)m_joint.InputObjects[0]),
		        ((IBeam)m_joint.InputObjects[1]),
		        out bIsWB,
		        true);

            //-------------------------------
            //computing Distance between bolt centerpoints and 
            //Number of MomentCapableBolts and ShearCapableBolts
            computeBoltData4ColumnFlange_BeamSituation(out double dfDistBtwWeightCenters,
                out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts,
                out double dfMinSpacing, out double dfMaxSpacing, nTorsorsIndex);
            //-------------------------------
            JointDesignReport bird = new JointDesignReport(new UnitsManager(m_joint.Units));
            bird.Name = Prompts.Instance["CurrentReport"];
            bird.AddLoadCase("");

	        while ((!(nStatus == eJointStatus.OK)) & bRepeatCheck)
	        {
		        getBoltPattern(out BoltPattern, false);
		        BoltPattern.MinSpacing = dfMinSpacing;
		        BoltPattern.MaxSpacing = dfMaxSpacing;
		        //------------------------
		        double dfL1 = 0.0, dfL2 = 0.0;
		        //The points are horizontaly centered on plate, so:
		        dfL1 = (m_ProfilesData[0].W - BoltPattern.HorizLength) / 2.0 - BoltPattern.ehL;
		        // Horizontal distances from the main member's flange edges to the outer bolts,
		        // with the bolts centred on W: W 300, HorizLength 180 and edge 40 give (300 −
		        // 180)/2 − 40 = 20.
		        dfL2 = (m_ProfilesData[0].W - BoltPattern.HorizLength) / 2.0 - BoltPattern.ehR;
	            //------------------------
                bird.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                bird.ConnectionCapacity.resetValues();
                BoltStrengthCheck_MomentEndPlate BoltCheck = new BoltStrengthCheck_MomentEndPlate
                    (NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird, m_NAStandard, m_DesignSystem,
                    BoltPattern, dfPlThickness,
                    dfDistBtwWeightCenters,
                    nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts,
                    m_dfBoltFlangeDist, !bIsWB);

        		BoltCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                    (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
                BoltCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                    (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
                //since our FV check actually checks the <=B capasity, we can set the
                //width to width of the secondary beam profile
                BoltCheck.SecBeamWidth = m_ProfilesData[1].W;//B.W
                BoltCheck.BoltHorizontalRightOffset[1] = dfL2;
                BoltCheck.BoltHorizontalLeftOffset[1] = dfL1;

		        nStatus = (BoltCheck.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;

		        if (nStatus != eJointStatus.OK)
		        {
			        double dfOldBolt = m_dfBoltDiameter;
			        BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(
				        sBoltsStandard, sBoltsSet, sBoltsMaterial, dfOldBolt, out bRepeatCheck);

			        Joint.SetJointParam(BoltPattern.BoltDiameter, "BoltsDiameter");
			        m_dfBoltDiameter = BoltPattern.BoltDiameter;
		        }
	        }
	        if (nStatus != eJointStatus.OK)
	        {
		        //going back to the original one...

		        Joint.SetJointParam(dfOldBoltDiameter, "BoltsDiameter");
		        m_dfBoltDiameter = dfOldBoltDiameter;

		        Joint.SetJointParam(nColsGr1, "NoBoltsGr1");

		        BoltPattern.BoltDiameter = m_dfBoltDiameter;
		        getBoltPattern(out BoltPattern, false);
		        BoltPattern.MinSpacing = dfMinSpacing;
		        BoltPattern.MaxSpacing = dfMaxSpacing;
		        //------------------------
		        double dfL1 = 0.0, dfL2 = 0.0;
		        //The points are horizontaly centered on plate, so:
		        dfL1 = (m_ProfilesData[0].W - BoltPattern.HorizLength) / 2.0 - BoltPattern.ehL;
		        dfL2 = (m_ProfilesData[0].W - BoltPattern.HorizLength) / 2.0 - BoltPattern.ehR;
		        //------------------------
                bird.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
                bird.ConnectionCapacity.resetValues();
		        BoltStrengthCheck_MomentEndPlate BoltCheck = new BoltStrengthCheck_MomentEndPlate(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird, m_NAStandard, m_DesignSystem,
                    BoltPattern, dfPlThickness, dfDistBtwWeightCenters, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts,
			        m_dfBoltFlangeDist, !bIsWB);

		        BoltCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
			        (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
		        BoltCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
			        (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
		        //since our FV check actually checks the <=B capasity, we can set the
		        //width to width of the secondary beam profile
		        BoltCheck.SecBeamWidth = m_ProfilesData[1].W;//B.W
		        BoltCheck.BoltHorizontalRightOffset[1] = dfL2;
		        BoltCheck.BoltHorizontalLeftOffset[1] = dfL1;
		        nStatus = (BoltCheck.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
	        }
	        else
	        {
		        m_dfBoltDiameter = BoltPattern.BoltDiameter;
		        Joint.SetJointParam(m_dfBoltDiameter, "BoltsDiameter");
	        }
	        Report.ConnectionCapacity.setNecessaryValuesFrom(bird.ConnectionCapacity);
	        Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);
	        Report.Chapter[Report.Chapter.Length - 1] = bird.Chapter[bird.Chapter.Length - 1];
	        return nStatus;
        }

        /// <summary>
        /// Raises the plate thickness by one step per failure, for at most ten beam-to-beam plate
        /// checks. A thickness that passes after changing is written back and requests a full rerun
        /// of presizing. If all ten checks fail, the starting thickness is restored and checked
        /// again for the report.
        /// </summary>
        eJointStatus presizePlate4Beam_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
	        eJointStatus nStatus = eJointStatus.NO_STATUS;
	        double dfPlThickness = m_dfPlateThickness;

	        double WebThickness = getMainBeamFaceThickness();
	        //----------------------
	        double height = m_ProfilesData[1].H;
	        //----------------------

            JointDesignReport bird = new JointDesignReport(new UnitsManager(m_joint.Units));
            bird.Name = Prompts.Instance["CurrentReport"];
            bird.AddLoadCase("");

            for (int iCounter = 0; iCounter < 10 && nStatus != eJointStatus.OK; iCounter++)
	        {
	            bird.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        EndPlateStrengthCheck EndPlateCheck =
			        new EndPlateStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird,
				        m_NAStandard, BoltPattern, m_DesignSystem,
				        m_dfPlateThickness, WebThickness,
				        m_dfPlateHeight, m_dfPlateWidth, m_PlateMaterial,
				        height);
		        nStatus = (EndPlateCheck.Check(m_dfV_proj[nTorsorsIndex]) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
		        if (nStatus != eJointStatus.OK)
		        {
			        // Steps are 1.0 in metric and 1.5875 otherwise; starting at 10 in metric, the
			        // checks try 10 up to 19.
			        if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
				        m_dfPlateThickness += 1.0;
			        else
				        m_dfPlateThickness += 1.5875;//0.0625"
		        }
	        }
	        if (nStatus != eJointStatus.OK)
	        {
		        //going back to the original one...
		        Joint.SetJointParam(dfPlThickness, "PlateThickness");
		        m_dfPlateThickness = dfPlThickness;
	            bird.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        EndPlateStrengthCheck EndPlateCheck =
			        new EndPlateStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird, m_NAStandard,
				        BoltPattern, m_DesignSystem,
				        m_dfPlateThickness, WebThickness,
				        m_dfPlateHeight, m_dfPlateWidth, m_PlateMaterial, height);
		        nStatus = (EndPlateCheck.Check(m_dfV_proj[nTorsorsIndex]) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
	        }
	        else
	        {
		        Joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
		        if (!Utils.Equals(m_dfPlateThickness, dfPlThickness))
		        {
			        // A changed plate affects the bolt and weld results, so the whole presize pass
			        // is repeated.
			        m_bRedoAllChecking = true;
		        }
	        }
	        Report.ConnectionCapacity.setNecessaryValuesFrom(bird.ConnectionCapacity);
	        Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
	        Report.Chapter[Report.Chapter.Length - 1] = bird.Chapter[bird.Chapter.Length - 1];
	        return nStatus;
        }

        /// <summary>
        /// Column-flange plate presize with the same ten-step thickness loop. It checks against the
        /// flange force derived from the moment and applies the plate bending length from the bolt
        /// layout to each check.
        /// </summary>
        eJointStatus presizePlate4ColumnFlange_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.NO_STATUS;
            double dfPlThickness = m_dfPlateThickness;

            double dfWebThickness = getMainBeamFaceThickness();
            //----------------------
            double dfForce4Plate = (m_dfM[nTorsorsIndex] * 1000) /
                (m_ProfilesData[1].H - m_ProfilesData[1].tf) + m_dfP_proj[nTorsorsIndex] / 2.0;// plate is larger
            double dfBeamProfileHeight = m_ProfilesData[1].H;

            JointDesignReport bird = new JointDesignReport(new UnitsManager(m_joint.Units));
            bird.Name = Prompts.Instance["CurrentReport"];
            bird.AddLoadCase("");

            for (int iCounter = 0; iCounter < 10 && nStatus != eJointStatus.OK; iCounter++)
	        {
                bird.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        EndPlateStrengthCheck EndPlateCheck =
			        new EndPlateStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird, m_NAStandard,
				        BoltPattern, m_DesignSystem,
				        m_dfPlateThickness, dfWebThickness,
				        m_dfPlateHeight, m_dfPlateWidth, m_PlateMaterial,
				        dfBeamProfileHeight);
		        EndPlateCheck.ColumnSituation = true;
		        EndPlateCheck.PlateBendingLength = m_dfPlateBendingLength;
		        nStatus = (EndPlateCheck.Check(dfForce4Plate) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
		        if (nStatus != eJointStatus.OK)
		        {
			        if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
				        m_dfPlateThickness += 1.0;
			        else
				        m_dfPlateThickness += 1.5875;//0.0625"
		        }
	        }
	        if (nStatus != eJointStatus.OK)
	        {
		        //going back to the original one...
		        Joint.SetJointParam(dfPlThickness, "PlateThickness");
		        m_dfPlateThickness = dfPlThickness;
	            bird.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        EndPlateStrengthCheck EndPlateCheck =
			        new EndPlateStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units), bird,
				        m_NAStandard, BoltPattern, m_DesignSystem,
				        m_dfPlateThickness, dfWebThickness,
				        m_dfPlateHeight, m_dfPlateWidth, m_PlateMaterial, dfBeamProfileHeight);
		        EndPlateCheck.ColumnSituation = true;
                EndPlateCheck.PlateBendingLength = m_dfPlateBendingLength;
                nStatus = (EndPlateCheck.Check(dfForce4Plate) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
	        }
	        else
	        {
		        Joint.SetJointParam(m_dfPlateThickness, "PlateThickness");
		        if (!Utils.Equals(m_dfPlateThickness, dfPlThickness))
		        {
			        m_bRedoAllChecking = true;
		        }
	        }
	        Report.ConnectionCapacity.setNecessaryValuesFrom(bird.ConnectionCapacity);
	        Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            Report.Chapter[Report.Chapter.Length - 1] = bird.Chapter[bird.Chapter.Length - 1];

            return nStatus;
        }

        /// <summary>
        /// Presizes the beam-to-beam welds. Both sizes start at no less than a resultant-based
        /// estimate, then up to ten checks follow, raising one weld size per failure. On success
        /// both sizes are written to the joint; on failure the starting sizes are written back and
        /// checked again for the report.
        /// </summary>
        eJointStatus presizeWeld4Beam_BeamSituation(JointDesignReport Report, int nTorsorsIndex)
        {
	        eJointStatus nStatus = eJointStatus.NO_STATUS;

	        double nResultantLoad = System.Math.Pow(m_dfP[nTorsorsIndex] * m_dfP[nTorsorsIndex] +
		        m_dfV[nTorsorsIndex] * m_dfV[nTorsorsIndex], 0.5);
	        //STEP 1:
	        //WELD THICKNESS

	        double dfWebWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1Web", m_dfDefaultWeldThickness);
	        double dfFlnWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1FlTop", m_dfDefaultWeldThickness);
	        double dfWebWeldThickness_Size = dfWebWeldThickness;//It could be changed through the eversion
	        double dfFlnWeldThickness_Size = dfFlnWeldThickness;//It could be changed through the eversion

            // Fills m_dfWeldLengthOnWeb and m_dfWeldLengthOnFlange, which the estimate and the
            // checks below use.
            getWeldLengths4Presize();

	        int nPenetration = 1;//full penetration
            //-------------------------------
            //WebStrength and StrengthCheck1Obj are important to get maximum thick on the weld
            //-------------------------------
	        double[] dfPlThickness=new double[2];
	        double[] dfPlMaterials=new double[2];
	        dfPlThickness[0] = m_dfPlateThickness;
	        dfPlThickness[1] = m_ProfilesData[1].tw;
	        dfPlMaterials[0] = m_PlateMaterial.Fu;
	        dfPlMaterials[1] = m_ProfilesData[1].Material.Fu;
            //-------------------------------
            double dfMaxWeldThickness = 0.0;//minimal combination of weld thickness on web and on flange
            //-------------------------------
	        if (m_NAStandard == NAStandard.LRFD)
	        {
		        // LRFD estimate t = R / (0.75 × 0.60 × FEXX × cos45° × Lweb): R 100000, FEXX
		        // 413.685 and Lweb 400 give about 1.90. ASD drops the 0.75 factor and halves the
		        // denominator, giving about 2.85.
		        double dfPhiW = 0.75;
		        dfMaxWeldThickness = nResultantLoad /
			        (dfPhiW * nPenetration * 0.60 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * m_dfWeldLengthOnWeb);
	        }
	        else
	        {
		        double dfW = 2.0; // w=2.0

		        dfMaxWeldThickness = nResultantLoad /
			        (nPenetration * 0.60 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * m_dfWeldLengthOnWeb / dfW);
	        }
	        // The estimate only raises sizes; larger stored sizes are kept.
	        if (dfWebWeldThickness < dfMaxWeldThickness)
		        dfWebWeldThickness = dfMaxWeldThickness;

            if (dfFlnWeldThickness < dfMaxWeldThickness)
		        dfFlnWeldThickness = dfMaxWeldThickness;
	        //-------------------------------
	        int iCounter = 0;

            JointDesignReport bird = new JointDesignReport(new UnitsManager(m_joint.Units));
            bird.Name = Prompts.Instance["CurrentReport"];
            bird.AddLoadCase("");

            for (; iCounter < 10 && (!(nStatus == eJointStatus.OK)); iCounter++)
	        {
                bird.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
		        bird.ConnectionCapacity.resetValues();
		        WeldStrengthCheck WeldCheck =
			        new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
				        new UnitsManager(m_joint.Units), bird,
				        m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, dfWebWeldThickness,
				        m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
		        WeldCheck.WeldLengthAdditional = m_dfWeldLengthOnFlange;
		        WeldCheck.WeldThicknessAdditional = dfFlnWeldThickness;
		        WeldCheck.doCheckMaxWeldSize = false;
		        WeldCheck.StrengthCheck1Obj = true;
		        nStatus = (WeldCheck.Check(nResultantLoad) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;

		        if (nStatus != eJointStatus.OK)
		        {
			        // Odd-numbered failed attempts raise the flange weld when a flange weld
			        // exists; all others raise the web weld, so the two grow in turn.
			        if (iCounter % 2 == 1 && m_dfWeldLengthOnFlange > 0.0 && !Utils.Equals(m_dfWeldLengthOnFlange, 0.0))
			        {
				        if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
					        dfFlnWeldThickness += 1.0;
				        else
					        dfFlnWeldThickness += 1.5875;//0.0625" = 1/16"
			        }
			        else
			        {
				        if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
					        dfWebWeldThickness += 1.0;
				        else
					        dfWebWeldThickness += 1.5875;//0.0625" = 1/16"
			        }
		        }

	        }
	        if (nStatus != eJointStatus.OK)
	        {
		        //Something went wrong
		        //going back to the original one...
		        Joint.SetJointParam(dfWebWeldThickness_Size, "Sec1Web");
		        Joint.SetJointParam(dfFlnWeldThickness_Size, "Sec1FlTop");
		        dfWebWeldThickness = dfWebWeldThickness_Size;
		        dfFlnWeldThickness = dfFlnWeldThickness_Size;
                bird.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
                bird.ConnectionCapacity.resetValues();
		        WeldStrengthCheck WeldCheck =
			        new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                        new UnitsManager(m_joint.Units), bird,
				        m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, dfWebWeldThickness_Size,
				        m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
		        WeldCheck.WeldLengthAdditional = m_dfWeldLengthOnFlange;
		        WeldCheck.WeldThicknessAdditional = dfFlnWeldThickness;
		        WeldCheck.doCheckMaxWeldSize = false;
		        WeldCheck.StrengthCheck1Obj = true;
		        nStatus = (WeldCheck.Check(nResultantLoad) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
	        }
	        else
	        {
		        Joint.SetJointParam(dfWebWeldThickness, "Sec1Web");
		        Joint.SetJointParam(dfFlnWeldThickness, "Sec1FlTop");
	        }
	        Report.ConnectionCapacity.setNecessaryValuesFrom(bird.ConnectionCapacity);
	        Report.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
	        Report.Chapter[Report.Chapter.Length - 1] = bird.Chapter[bird.Chapter.Length - 1];
            // Records the sizes finally in effect, which after a failure are the starting sizes.
            if (nTorsorsIndex == 0)
            {
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                    Thickness = dfFlnWeldThickness
                });
                m_WeldsThickness.Add(new WeldInfo()
                {
                    Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                    Thickness = dfWebWeldThickness
                });
            }
            return nStatus;
        }

        /// <summary>
        /// Column-flange weld presize for one weld at a time: bCheckWeldOnWeb selects the web weld,
        /// with web thickness as the second ply, or the flange weld, with flange thickness. It runs
        /// the same ten-step loop, loaded with the flange force derived from the moment.
        /// </summary>
        eJointStatus presizeWeld4ColumnFlange_BeamSituation(JointDesignReport Report, bool bCheckWeldOnWeb,
            int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.NO_STATUS;
            // Moment over the lever between flange centres, plus half the axial force: M 50, H
            // 300, tf 15 and P 20 give 50000/285 + 10 ≈ 185.4.
            double dfForce4Weld = (m_dfM[nTorsorsIndex] * 1000)
	            / (m_ProfilesData[1].H - m_ProfilesData[1].tf) + m_dfP_proj[nTorsorsIndex] / 2.0;// plate is larger

            //STEP 1:
	        //WELD THICKNESS
	        double dfWebWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1Web",
		        m_dfDefaultWeldThickness);
	        double dfFlnWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1FlTop",
		        m_dfDefaultWeldThickness);
	        double dfWebWeldThickness_Size = dfWebWeldThickness;//It could be changed through the eversion
	        double dfFlnWeldThickness_Size = dfFlnWeldThickness;//It could be changed through the eversion

            getWeldLengths4Presize();

            int nPenetration = 1;//full penetration
                                 //-------------------------------
                                 //WebStrength and StrengthCheck1Obj are important to get maximum thick on the weld
            double[] dfPlThickness = new double[2];
            double[] dfPlMaterials = new double[2];
            dfPlThickness[0] = m_dfPlateThickness;
            if (bCheckWeldOnWeb)
                dfPlThickness[1] = m_ProfilesData[1].tw;
            else
                dfPlThickness[1] = m_ProfilesData[1].tf;
            dfPlMaterials[0] = m_PlateMaterial.Fu;
            dfPlMaterials[1] = m_ProfilesData[1].Material.Fu;
	        //-------------------------------
	        double dfMaxWeldThickness = 0.0;//minimal combination of weld thickness on web and on flange
	        //-------------------------------

            if (m_NAStandard == NAStandard.LRFD)
            {
                double dfPhiW = 0.75;
                // The estimate always divides by the web weld length, also when the flange weld is
                // the one being sized.
                dfMaxWeldThickness = dfForce4Weld 
                    / (dfPhiW * nPenetration * 0.60 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * m_dfWeldLengthOnWeb);
            }
            else
            {
                double dfW = 2.0; // w=2.0

                dfMaxWeldThickness = dfForce4Weld
                    / (nPenetration * 0.60 * m_dfFEXX * Math.Cos(45.0 * Math.PI / 180.0) * m_dfWeldLengthOnWeb / dfW);
            }
            if (dfWebWeldThickness < dfMaxWeldThickness)
	            dfWebWeldThickness = dfMaxWeldThickness;
            if (dfFlnWeldThickness < dfMaxWeldThickness)
	            dfFlnWeldThickness = dfMaxWeldThickness;

            //-------------------------------
            int iCounter = 0;

            JointDesignReport bird = new JointDesignReport(new UnitsManager(m_joint.Units));
            bird.Name = Prompts.Instance["CurrentReport"];
            bird.AddLoadCase("");

            for (; iCounter < 10 && (!(nStatus == eJointStatus.OK)); iCounter++)
	        {
		        bird.ConnectionCapacity.resetValues();
		        WeldStrengthCheck WeldCheck=null;
                if (bCheckWeldOnWeb)
                {
                    bird.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
                    WeldCheck =
                        new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                            new UnitsManager(m_joint.Units), bird,
                            m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, dfWebWeldThickness,
                            m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
                }
                else
                {
                    bird.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
                    WeldCheck =
                        new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                            new UnitsManager(m_joint.Units), bird,
                            m_NAStandard, m_DesignSystem, m_dfWeldLengthOnFlange, dfFlnWeldThickness,
                            m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
                }
                WeldCheck.doCheckMaxWeldSize = false;
		        WeldCheck.StrengthCheck1Obj = true;
		        WeldCheck.ColumnFlangeSituation = true;
		        nStatus = (WeldCheck.Check(dfForce4Weld) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;

		        if (nStatus != eJointStatus.OK)
		        {
			        if (!bCheckWeldOnWeb)
			        {
				        if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
					        dfFlnWeldThickness += 1.0;
				        else
					        dfFlnWeldThickness += 1.5875;//0.0625" = 1/16"
			        }
			        else
			        {
				        if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
					        dfWebWeldThickness += 1.0;
				        else
					        dfWebWeldThickness += 1.5875;//0.0625" = 1/16"
			        }
		        }

	        }
	        if (nStatus != eJointStatus.OK)
	        {
		        //Something went wrong
		        //going back to the original one...
		        if (bCheckWeldOnWeb)
			        Joint.SetJointParam(dfWebWeldThickness_Size, "Sec1Web");
		        else
			        Joint.SetJointParam(dfFlnWeldThickness_Size, "Sec1FlTop");
		        dfWebWeldThickness = dfWebWeldThickness_Size;
		        dfFlnWeldThickness = dfFlnWeldThickness_Size;

		        bird.ConnectionCapacity.resetValues();
		        bird.AddChapter(Prompts.Instance["JCheck_WeldChecking"]);
		        WeldStrengthCheck WeldCheck = null;
                if (bCheckWeldOnWeb)
                {
                    bird.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
                    WeldCheck =
                        new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                            new UnitsManager(m_joint.Units), bird,
                            m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, dfWebWeldThickness_Size,
                            m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
                }
                else
                {
                    bird.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
                    WeldCheck =
                        new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                            new UnitsManager(m_joint.Units), bird,
                            m_NAStandard, m_DesignSystem, m_dfWeldLengthOnFlange, dfFlnWeldThickness_Size,
                            m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
                }

                WeldCheck.doCheckMaxWeldSize = false;
		        WeldCheck.StrengthCheck1Obj = true;
		        WeldCheck.ColumnFlangeSituation = true;
		        nStatus = (WeldCheck.Check(dfForce4Weld) ==
			        CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
	        }
	        else
	        {
		        if (bCheckWeldOnWeb)
			        Joint.SetJointParam(dfWebWeldThickness, "Sec1Web");
		        else
			        Joint.SetJointParam(dfFlnWeldThickness, "Sec1FlTop");
	        }
	        Report.ConnectionCapacity.setNecessaryValuesFrom(bird.ConnectionCapacity);
	        if (bCheckWeldOnWeb)
	        {
		        Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
	        }
	        else
	        {
		        Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
	        }
	        Report.Chapter[Report.Chapter.Length - 1] = bird.Chapter[bird.Chapter.Length - 1];
	        if (nTorsorsIndex == 0)
            {
                if (!bCheckWeldOnWeb)
                {
                    m_WeldsThickness.Add(new WeldInfo()
                    {
                        Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                        Thickness = dfFlnWeldThickness
                    });
                }
                else
                {
                    m_WeldsThickness.Add(new WeldInfo()
                    {
                        Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                        Thickness = dfWebWeldThickness
                    });
                }
            }
            return nStatus;
        }

        /// <summary>
        /// Calls Utils.useSituationParameter for the bolt standard, material, set and diameter and
        /// for the plate clearance, before SetPresizeValues reads the diameter back.
        /// </summary>
        void setSituationPresizeValues()
        {
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "BoltsDiameter");
            Utils.useSituationParameter(m_joint, "PlateClearance");
        }

        /// <summary>
        /// Derives cope sizes from the cope parameters instead of from geometry. Horizontal
        /// settings extend or shorten the lengths using the main member's flange overhang, and
        /// vertical settings adjust the depths only when both members are rotated. The cope types
        /// then zero sizes, and negative results are clamped to zero. Finally the remaining
        /// secondary depth is stored.
        /// </summary>
        void computeCopeData4Presize()
        {
            m_dfPlateClearance = (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);

            int nTopCope = (int)Utils.getJointParameter(m_joint, "TopCope1", (int)eTopCope.NO_COPE);
            int nBottomCope = (int)Utils.getJointParameter(m_joint, "BottomCope1", (int)eBottomCope.NO_COPE);
            //----------------------
            IBeam MainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam SecBeam = (IBeam)m_joint.InputObjects[1];
            //----------------------
            double dfBeam1ProfileHeight = m_ProfilesData[0].H;
            double dfBeam1ProfileWidth = m_ProfilesData[0].W;
            double dfBeam1Web = m_ProfilesData[0].tw;
            double dfBeam1Flange = m_ProfilesData[0].tf;

            double dfPlClearance = (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);
            dfPlClearance += m_dfPlateThickness;
            //----------------------
            double dfBeamProfileHeight = m_ProfilesData[1].H;
            double dfBeamProfileTFlange = m_ProfilesData[1].tf;
            double dfBeamProfileFillet = m_ProfilesData[1].R;
            //----------------------
            m_dfTopCopeLength = (double)Utils.getJointParameter(m_joint, "TopCopeLength1", 5.0);
            m_dfTopCopeDepth = (double)Utils.getJointParameter(m_joint, "TopCopeDepth1", 10.0);
            m_dfBottomCopeLength = (double)Utils.getJointParameter(m_joint, "BottomCopeLength1", 5.0);
            m_dfBottomCopeDepth = (double)Utils.getJointParameter(m_joint, "BottomCopeDepth1", 10.0);
            //----------------------
            int nTopCopeSettingHoriz = (int)Utils.getJointParameter(m_joint, "TopCopeSettingHoriz1",
                (int)eCopeSettingHoriz.CENTER);
            int nTopCopeSettingVert = (int)Utils.getJointParameter(m_joint, "TopCopeSettingVert1",
                (int)eCopeSettingVert.EXTEND_TO_OUTSIDE_OF_UPPER_FLANGE);
            int nBottomCopeSettingHoriz = (int)Utils.getJointParameter(m_joint, "BottomCopeSettingHoriz1",
                (int)eCopeSettingHoriz.CENTER);
            int nBottomCopeSettingVert = (int)Utils.getJointParameter(m_joint, "BottomCopeSettingVert1",
                (int)eCopeSettingVert.EXTEND_TO_OUTSIDE_OF_UPPER_FLANGE);
            //----------------------
            //recompute the COPE values...
            bool bMainBeamIsRotated;
            Utils.isMainBeamRotated(MainBeam, SecBeam, out bMainBeamIsRotated, true);
            Utils.isMainBeamRotated(SecBeam, MainBeam, out bool bIsSecBeamRotated, true);
            switch (nTopCopeSettingHoriz)
            {
                // CENTER adds the main member's flange overhang minus plate and clearance: length
                // 5, W 200, tw 10, plate 12 and clearance 10 give 5 + 95 − 22 = 78.
                case (int)eCopeSettingHoriz.CENTER:
                    m_dfTopCopeLength += (dfBeam1ProfileWidth - dfBeam1Web) / 2.0 - dfPlClearance;
                    break;
                // RIGHT subtracts half the main web plus plate and clearance: 5 − (5 + 22) = −22,
                // which is clamped to 0 further down.
                case (int)eCopeSettingHoriz.RIGHT:
                    m_dfTopCopeLength -= dfBeam1Web / 2.0 + dfPlClearance;
                    break;
            }
            switch (nBottomCopeSettingHoriz)
            {
                case (int)eCopeSettingHoriz.CENTER:
                    m_dfBottomCopeLength += (dfBeam1ProfileWidth - dfBeam1Web) / 2.0 - dfPlClearance;
                    break;
                case (int)eCopeSettingHoriz.RIGHT:
                    m_dfBottomCopeLength -= dfBeam1Web / 2.0 + dfPlClearance;
                    break;
            }
            getPlateDirections(MainBeam, SecBeam, out IVector3d vPlTopDir, out IVector3d vPlNorm, out IVector3d vPlSideDir);
            double dfVerticalMiddleOffset = Utils.getVerticalMiddleOffset(MainBeam, SecBeam, vPlTopDir);
            // These depth adjustments use the height difference and the vertical middle offset,
            // and apply only when each member is rotated relative to the other.
            if (bMainBeamIsRotated && bIsSecBeamRotated)
            {
                switch (nTopCopeSettingVert)
                {
                    case (int)eCopeSettingVert.EXTEND_TO_CENTER_OF_UPPER_FLANGE:
                        m_dfTopCopeDepth += -(dfBeam1ProfileHeight - dfBeamProfileHeight) / 2.0 - dfVerticalMiddleOffset;
                        break;
                    case (int)eCopeSettingVert.EXTEND_TO_OUTSIDE_OF_UPPER_FLANGE:
                        m_dfTopCopeDepth += -(dfBeam1ProfileHeight - dfBeamProfileHeight) / 2.0 + dfBeam1Flange - dfVerticalMiddleOffset;
                        break;
                    case (int)eCopeSettingVert.EXTEND_TO_UPPER_FLANGE_FILLET:
                        m_dfTopCopeDepth = dfBeamProfileTFlange + dfBeamProfileFillet;
                        break;
                }
            }

            if (bMainBeamIsRotated && bIsSecBeamRotated)
            {
                switch (nBottomCopeSettingVert)
                {
                    case (int)eCopeSettingVert.EXTEND_TO_CENTER_OF_UPPER_FLANGE:
                        m_dfBottomCopeDepth += -(dfBeam1ProfileHeight - dfBeamProfileHeight) / 2.0 + dfVerticalMiddleOffset;
                        break;
                    case (int)eCopeSettingVert.EXTEND_TO_OUTSIDE_OF_UPPER_FLANGE:
                        m_dfBottomCopeDepth += -(dfBeam1ProfileHeight - dfBeamProfileHeight) / 2.0 + dfBeam1Flange + dfVerticalMiddleOffset;
                        break;
                    case (int)eCopeSettingVert.EXTEND_TO_UPPER_FLANGE_FILLET:
                        m_dfBottomCopeDepth = dfBeamProfileTFlange + dfBeamProfileFillet;
                        break;
                }
            }
            // NO_COPE clears the sizes unless both members are rotated; in that case the depths
            // just computed are kept.
            if (!bMainBeamIsRotated || (bMainBeamIsRotated && !bIsSecBeamRotated))//otherwise, cope depth has no sense
            {
                if (nTopCope == (int)eTopCope.NO_COPE)
                {
                    m_dfTopCopeLength = 0.0;
                    m_dfTopCopeDepth = 0.0;
                }
                if (nBottomCope == (int)eBottomCope.NO_COPE)
                {
                    m_dfBottomCopeLength = 0.0;
                    m_dfBottomCopeDepth = 0.0;
                }
            }
            // Cope types other than NO_COPE and STANDARD are not sized by this method, so their
            // values are cleared.
            if (nTopCope != (int)eTopCope.NO_COPE && nTopCope != (int)eTopCope.STANDARD)
            {
                m_dfTopCopeLength = 0.0;
                m_dfTopCopeDepth = 0.0;
            }
            if (nBottomCope != (int)eBottomCope.NO_COPE && nBottomCope != (int)eBottomCope.STANDARD)
            {
                m_dfBottomCopeLength = 0.0;
                m_dfBottomCopeDepth = 0.0;
            }
            if (m_dfTopCopeLength < 0.0)
                m_dfTopCopeLength = 0.0;
            if (m_dfTopCopeDepth < 0.0)
                m_dfTopCopeDepth = 0.0; 
            if (m_dfBottomCopeLength < 0.0)
                m_dfBottomCopeLength = 0.0;
            if (m_dfBottomCopeDepth < 0.0)
                m_dfBottomCopeDepth = 0.0;
            //---------
            m_dfSecBeamMinHeight = dfBeamProfileHeight - m_dfTopCopeDepth - m_dfBottomCopeDepth;
        }

        /// <summary>
        /// Plate height for presizing. The given-value and beam-related height modes take
        /// "PlateHeight" directly. Otherwise the height is the sum of the edge distance or
        /// "LayoutDist", the group spacings, the gaps between groups and the end distance.
        /// </summary>
        void computePlateHeight4Presize()
        {
            m_dfPlateHeight = 0.0;
            if ((int)Utils.getJointParameter(m_joint, "PlateHeightBy", (int)eHeightBy.AUTOMATIC) == (int)eHeightBy.GIVEN_VALUES ||
                (int)Utils.getJointParameter(m_joint, "PlateHeightBy", (int)eHeightBy.AUTOMATIC) == (int)eHeightBy.RELATED_TO_BEAM_HEIGHT)
            {
                m_dfPlateHeight = (double)Utils.getJointParameter(m_joint, "PlateHeight", 100.0);
                return;
            }
            double dfIntermedDist = Utils.roundValueUp(
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles"), 5.0);
            double dfMinBoltDist = Utils.roundValueUp(
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") *
                ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"), 5.0);
            int nBoltHeightBy = (int)Utils.getJointParameter(m_joint, "PlateHeightBy", (int)eHeightBy.AUTOMATIC);
            int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout", (int)eVert_Layout.FIRST_BOLTS_IN_COLUMNS);
            double dfFirstRowDistance = (double)Utils.getJointParameter(m_joint, "LayoutDist", -30.0);
            double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "PlateHeight", 100.0);
            int nRowsGr1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr1", 2);
            int nRowsGr2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr2", 0);
            int nRowsGr3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr3", 0);
            double dfDistFirstOnWeb = (double)Utils.getJointParameter(m_joint, "EdgeDistance", dfMinBoltDist);
            double dfDist2Gr2 = (double)Utils.getJointParameter(m_joint, "Dist2FirstGr", 30.0);
            double dfDist2Gr3 = (double)Utils.getJointParameter(m_joint, "Dist2SecGr", 30.0);
            double dfSpacingGr1 = (double)Utils.getJointParameter(m_joint, "SpacingGr1", 2 * dfIntermedDist);
            double dfSpacingGr2 = (double)Utils.getJointParameter(m_joint, "SpacingGr2", dfIntermedDist);
            double dfSpacingGr3 = (double)Utils.getJointParameter(m_joint, "SpacingGr3", dfIntermedDist);
            double dfDistLastOnWeb = (double)Utils.getJointParameter(m_joint, "EndDistance", dfMinBoltDist);
            if (nVertLayout == (int)eVert_Layout.FIRST_BOLTS_IN_COLUMNS ||
                nVertLayout == (int)eVert_Layout.LAST_BOLTS_IN_COLUMNS ||
                nVertLayout == (int)eVert_Layout.COLUMNS_PER_PLATE_HEIGHT)
            {
                // Column layouts: groups 3, 0 and 0 with edge 35, spacing 75 and end 35 give 35 +
                // 150 + 35 = 220.
                if (nRowsGr1 != 0)
                    m_dfPlateHeight += dfDistFirstOnWeb +
                        (nRowsGr1 - 1) * dfSpacingGr1;
                if (nRowsGr2 != 0)
                    m_dfPlateHeight += dfDist2Gr2 +
                        (nRowsGr2 - 1) * dfSpacingGr2;
                if (nRowsGr3 != 0)
                    m_dfPlateHeight += dfDist2Gr3 +
                        (nRowsGr3 - 1) * dfSpacingGr3;
                m_dfPlateHeight += dfDistLastOnWeb;
            }
            else if (nVertLayout == (int)eVert_Layout.BOLTS_ON_GAUGE_LINES)
            {
                // The gauge-line layout starts from "LayoutDist" and adds group gaps only between
                // non-empty groups.
                m_dfPlateHeight += dfFirstRowDistance;
                if (nRowsGr1 != 0)
                    m_dfPlateHeight += (nRowsGr1 - 1) * dfSpacingGr1;
                if (nRowsGr2 != 0 && nRowsGr1 != 0)
                    m_dfPlateHeight += dfDist2Gr2 + (nRowsGr2 - 1) * dfSpacingGr2;
                else if (nRowsGr2 != 0 && nRowsGr1 == 0)
                    m_dfPlateHeight += (nRowsGr2 - 1) * dfSpacingGr2;
                if (nRowsGr3 != 0)
                {
                    if (nRowsGr1 != 0 || nRowsGr2 != 0)
                        m_dfPlateHeight += dfDist2Gr3 + (nRowsGr3 - 1) * dfSpacingGr3;
                    else
                        m_dfPlateHeight += (nRowsGr3 - 1) * dfSpacingGr3;
                }
                m_dfPlateHeight += dfDistLastOnWeb;
            }
        }

        #endregion

        #region Joint situation
        /// <summary>
        /// Decides the situation. The bolt-data computation runs for load case 0 only for its side
        /// effects on m_dfBoltFlangeDist and m_dfPlateBendingLength. If the main member is not
        /// rotated, bolts outside the secondary beam depth select the column-flange path; if it is
        /// rotated, the flag keeps its previous value.
        /// </summary>
        void computeJointSituation()
        {
            IBeam MainBeam = ((IBeam)m_joint.InputObjects[0]);
            IBeam SecBeam = ((IBeam)m_joint.InputObjects[1]);
            //-----------------------
            bool bMainBeamRotated;
            Utils.isMainBeamRotated(MainBeam, SecBeam, out bMainBeamRotated, true);
            bool bIsSecBeamRotated = false;
            Utils.isMainBeamRotated(SecBeam, MainBeam, out bIsSecBeamRotated, true);
            //-----------------------
            computeBoltData4ColumnFlange_BeamSituation(
            out double dfDistBtwWeightCenters_notImportant, out int nNumberOfMomentCapableBolts_notImportant,
            out int nNumberOfShearCapableBolts_notImportant,
            out double dfMinSpacing_notImportant, out double dfMaxSpacing_notImportant, 0);
            //-----------------------
            //at the end of a computedBoltData4ColumnFlange, there is a computation of 
            //dfBoltFlangeDist. Ones we will have all necessary parameters properly 
            //computed we can compute the joint situation
            if (!bMainBeamRotated)
            {
                if (m_dfBoltFlangeDist > 0.0 && !Utils.Equals(m_dfBoltFlangeDist, 0.0))
                    m_bColumnFlange_BeamSituation = true;
                else
                    m_bColumnFlange_BeamSituation = false;
            }
        }
        #endregion

        /// <summary>
        /// Starts a report: clears the weld-size list, sets the title, the subtitle for the
        /// standard and the description, and creates the formatter behind GenericString. Every
        /// report pass calls it first.
        /// </summary>
        JointDesignReport GenerateReportDescription()
        {
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["SingleSideEndPlate_ReportTitle"];
	        m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

	        if (m_NAStandard == NAStandard.LRFD)
	        {
		        Report.SubTitle = Prompts.Instance["Standard_LRFD"];
	        }
	        else
	        {
		        Report.SubTitle = Prompts.Instance["Standard_ASD"];
	        }
            Report.AddDescription(Prompts.Instance["SingleSideEndPlate_ReportTitle"] + " " +
                Prompts.Instance["Description"]);

            return Report;
        }

        /// <summary>
        /// Beam-to-beam checking. Writes the report header data and stops with NO_STATUS if the
        /// input forces are rejected. For each load case it then checks profile, bolts, plate,
        /// coped web, welds and, under tension, axial load. The first case's bolt result seeds the
        /// status and later failures can only set NOT_OK. The conclusion and detailed reports are
        /// written under the module output file name.
        /// </summary>
        eJointStatus checkJoint4Beam_BeamSituation()
        {
            //No checking for:
            //  Fillet Between Column Web Size (analytical point!), 
            //  Column Web Stress, 
            //  Stability Of The Column Web(Panel Zone).

            eJointStatus nStatus = eJointStatus.NO_STATUS;
            
            JointDesignReport Report = GenerateReportDescription();
            //
            //recompute connected elements...
            List<string> recompute = new List<string>();
            // Two strings read through AstCrtlDb.readUPS_PRP form the list passed to
            // addConnectedElements.
            recompute.Add(AstCrtlDb.Instance.readUPS_PRP(130001));
            recompute.Add(AstCrtlDb.Instance.readUPS_PRP(96842));
            
            UtilsBase.addConnectedElements(Report, m_joint, GenericString, recompute);
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);
            
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
            {
	            return eJointStatus.NO_STATUS;
            }

            UtilsBase.addJointDescription(Report, this, GenericString);

            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASingleSideEndPlate_NSAModule");

            getBoltPattern(out RectangularBoltPattern BoltPattern, false);
            // Geometric cope measurement can throw for some solids; the parameter-based
            // computation is used instead.
            try
            {
                computeCopeData();
            }
            catch (Exception)
            {
                computeCopeData4Presize();
            }
            // Must follow the cope computation, because the weld lengths subtract cope depths.
            getWeldLengths4Presize();

            for (int i = 0; i < m_sCaseName.Length; i++)
            {
	            Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
	            Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
	            checkSecondaryBeamProfile(Report);//simple one, no need to display in
		                                              //simple checking mode...
		                                              //and in presizing there is no need to include it at all
		                                              //since there is no Profile Checking at Presizing...
                if (i == 0)
	                nStatus = checkBolts4Beam_BeamSituation(Report, BoltPattern, i);
                else
                    if (checkBolts4Beam_BeamSituation(Report, BoltPattern, i)== eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                if (checkPlate4Beam_BeamSituation(Report, BoltPattern, i) == eJointStatus.NOT_OK)
                    nStatus = eJointStatus.NOT_OK;
                if (checkCopedBeamWebStrength(Report, i) == eJointStatus.NOT_OK)
                    nStatus = eJointStatus.NOT_OK;
                if (checkWeld4Beam_BeamSituation(Report, i) == eJointStatus.NOT_OK)
                    nStatus = eJointStatus.NOT_OK;
                if (m_dfP_proj[i] > 0.0 && !Utils.Equals(m_dfP_proj[i], 0.0))
                    if (checkAxialLoad(Report, BoltPattern, true, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
            }

            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, GenericString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, nStatus);

            Report.SetDisplayFormula(m_DisplayOptions);

            // The .txt file holds either the conclusion report or the short report; the detailed
            // report goes to .rtf or .html according to the format.
            if (m_ConclusionReportFormat == eTextReportFormat.TEXT_FORMAT)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.RTF_FORMAT)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            return nStatus;
        }

        /// <summary>
        /// Column-flange checking. It uses the same report frame as the beam path, but per case it
        /// checks the moment bolts, the plate against the flange force, the web and flange welds
        /// separately and the column, with no cope or profile check.
        /// </summary>
        eJointStatus checkJoint4ColumnFlange_BeamSituation()
        {
            //No checking for:
            //  Fillet Between Column Web Size (analytical point!), 
            //  Column Web Stress, 
            //  Stability Of The Column Web(Panel Zone).

            eJointStatus nStatus = eJointStatus.NO_STATUS;

            JointDesignReport Report = GenerateReportDescription();
            //
            //recompute connected elements...
            List<string> recompute = new List<string>();
            recompute.Add(AstCrtlDb.Instance.readUPS_PRP(130001));
            recompute.Add(AstCrtlDb.Instance.readUPS_PRP(96842));
            
            UtilsBase.addConnectedElements(Report, m_joint, GenericString, recompute);
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);
            
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
            {
	            return eJointStatus.NO_STATUS;
            }

            UtilsBase.addJointDescription(Report, this, GenericString);

            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASingleSideEndPlate_NSAModule");

            getBoltPattern(out RectangularBoltPattern BoltPattern, false);
            getWeldLengths4Presize();

            for (int i = 0; i < m_sCaseName.Length; i++)
            {
				Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                // Overwrites the stored projected axial force with its magnitude, so compression
                // is treated like tension here and in every later read of this array.
                m_dfP_proj[i] = Math.Abs(m_dfP_proj[i]);

                if(i==0)
                    nStatus = checkBolts4ColumnFlange_BeamSituation(Report, BoltPattern, i);
                else
                    if(checkBolts4ColumnFlange_BeamSituation(Report, BoltPattern, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                if(checkPlate4ColumnFlange_BeamSituation(Report, BoltPattern, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                if(checkWeld4ColumnFlange_BeamSituation(Report, true, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                if(checkWeld4ColumnFlange_BeamSituation(Report, false, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                if(checkColumn(Report, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
            }

            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, GenericString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, nStatus);

            Report.SetDisplayFormula(m_DisplayOptions);

            if (m_ConclusionReportFormat == eTextReportFormat.TEXT_FORMAT)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.RTF_FORMAT)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            return nStatus;
        }

        /// <summary>
        /// Beam-to-beam presizing, repeating the whole report pass while a plate presize has
        /// changed the thickness. Bolts are presized first, with the pattern passed by ref so later
        /// checks use the accepted diameter, then the plate, coped web and welds. Unlike checking,
        /// the input forces are not validated here.
        /// </summary>
        eJointStatus presizeJoint4Beam_BeamSituation(RectangularBoltPattern BoltPattern, bool bShowLoadCaseName)
        {
	        eJointStatus nStatus = eJointStatus.NO_STATUS;
	        m_bRedoAllChecking = false;
	        do
	        {
		        // Cleared on each pass so that only a change made during the current pass triggers
		        // another one.
		        m_bRedoAllChecking = false;

		        JointDesignReport Report = GenerateReportDescription();
		        //
		        //recompute connected elements...
		        List<string> recompute = new List<string>();
		        recompute.Add(AstCrtlDb.Instance.readUPS_PRP(130001));
		        recompute.Add(AstCrtlDb.Instance.readUPS_PRP(96842));

		        UtilsBase.addConnectedElements(Report, m_joint, GenericString, recompute);
		        UtilsBase.addForcesAtEdges();
		        UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);

		        UtilsBase.addJointDescription(Report, this, GenericString);

		        UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASingleSideEndPlate_NSAModule");

		        for (int i = 0; i < m_sCaseName.Length; i++)
		        {
			        Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
			        Report.AddChapter(Prompts.Instance["ProfileStrengthCheck"]);
			        checkSecondaryBeamProfile(Report);//simple one, no need to display in
			        //simple checking mode...
			        //and in presizing there is no need to include it at all
			        //since there is no Profile Checking at Presizing...
			        if (i == 0)
			        {
				        nStatus = presizeBolts4Beam_BeamSituation(Report, ref BoltPattern, i);
			        }
			        else
			        {
				        if (presizeBolts4Beam_BeamSituation(Report, ref BoltPattern, i) == eJointStatus.NOT_OK) 
                            nStatus = eJointStatus.NOT_OK;
			        }
			        if (presizePlate4Beam_BeamSituation(Report, BoltPattern, i) == eJointStatus.NOT_OK)
				        nStatus = eJointStatus.NOT_OK;
			        if (checkCopedBeamWebStrength(Report, i) == eJointStatus.NOT_OK)
				        nStatus = eJointStatus.NOT_OK;
			        if (presizeWeld4Beam_BeamSituation(Report, i) == eJointStatus.NOT_OK)
				        nStatus = eJointStatus.NOT_OK;
		        }

		        UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
		        NAUtils.setConnectionCappacity(Report, GenericString);
		        NAUtils.addWeldsThickness(Report, GenericString, m_WeldsThickness);

		        UtilsBase.addConclusion(Report, nStatus);

		        Report.SetDisplayFormula(m_DisplayOptions);

		        if (m_ConclusionReportFormat == eTextReportFormat.TEXT_FORMAT)
			        Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
		        else
			        Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

		        if (m_DetailedReportFormat == eDetailedReportFormat.RTF_FORMAT)
			        Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
		        else
			        Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
	        } while (m_bRedoAllChecking);
	        return nStatus;
        }

        /// <summary>
        /// Column-flange presizing. It follows the beam path, but each case first rebuilds the
        /// pattern and weld lengths, because an earlier case may have changed stored parameters. It
        /// presizes both welds and checks the column.
        /// </summary>
        eJointStatus presizeJoint4ColumnFlange_BeamSituation(RectangularBoltPattern BoltPattern,
            bool bShowLoadCaseName)
        {
	        eJointStatus nStatus = eJointStatus.NO_STATUS;
	        m_bRedoAllChecking = false;
            do
            {
                m_bRedoAllChecking = false;

                JointDesignReport Report = GenerateReportDescription();
                //
                //recompute connected elements...
                List<string> recompute = new List<string>();
                recompute.Add(AstCrtlDb.Instance.readUPS_PRP(130001));
                recompute.Add(AstCrtlDb.Instance.readUPS_PRP(96842));
                
                UtilsBase.addConnectedElements(Report, m_joint, GenericString, recompute);
                UtilsBase.addForcesAtEdges();
                UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);

                UtilsBase.addJointDescription(Report, this, GenericString);

                UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NASingleSideEndPlate_NSAModule");

                for (int i = 0; i < m_sCaseName.Length; i++)
                {
					Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                    m_dfP_proj[i] = Math.Abs(m_dfP_proj[i]);

                    getBoltPattern(out BoltPattern, false);
                    getWeldLengths4Presize();

                    if(i==0)
                        nStatus = presizeBolts4ColumnFlange_BeamSituation(Report, ref BoltPattern, i);
                    else
                        if(presizeBolts4ColumnFlange_BeamSituation(Report, ref BoltPattern, i) == eJointStatus.NOT_OK)
                            nStatus = eJointStatus.NOT_OK;

                    if(presizePlate4ColumnFlange_BeamSituation(Report, BoltPattern, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                    if(presizeWeld4ColumnFlange_BeamSituation(Report, true, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                    if(presizeWeld4ColumnFlange_BeamSituation(Report, false, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                    if(checkColumn(Report, i) == eJointStatus.NOT_OK)
                        nStatus = eJointStatus.NOT_OK;
                }

                UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
                NAUtils.setConnectionCappacity(Report, GenericString);
                NAUtils.addWeldsThickness(Report, GenericString, m_WeldsThickness);

                UtilsBase.addConclusion(Report, nStatus);

                Report.SetDisplayFormula(m_DisplayOptions);

                if (m_ConclusionReportFormat == eTextReportFormat.TEXT_FORMAT)
                    Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
                else
                    Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

                if (m_DetailedReportFormat == eDetailedReportFormat.RTF_FORMAT)
                    Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
                else
                    Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            } while (m_bRedoAllChecking);
            
            return nStatus;
        }




        #region JointCheck 4 Column-Beam situation

        /// <summary>
        /// Column-flange bolt check for one case with the moment end plate check; the bolt group
        /// data, spacing limits and flange edge offsets come from the current layout.
        /// </summary>
        eJointStatus checkBolts4ColumnFlange_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            //General Check:
	        if (BoltPattern.nh == 0 || BoltPattern.nv == 0)
	        {
		        return eJointStatus.OK;
	        }
	        //--------------
	        double[] plThickness = new double[2];//should we consider fillets?!?
	        plThickness[0] = m_dfPlateThickness;
	        plThickness[1] = getMainBeamFaceThickness();
	        //--------------
	        Utils.isMainBeamRotated(
		        ((IBeam)m_joint.InputObjects[0]),
		        ((IBeam)m_joint.InputObjects[1]),
		        out bool bIsWB,
		        true);
            //-------------------------------
            //computing Distance between bolt centerpoints and 
            //Number of MomentCapableBolts and ShearCapableBolts
            computeBoltData4ColumnFlange_BeamSituation(
                out double dfDistBtwWeightCenters, out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts,
                out double dfMinSpacing, out double dfMaxSpacing, nTorsorsIndex);

            BoltPattern.MinSpacing = dfMinSpacing;
            BoltPattern.MaxSpacing = dfMaxSpacing;
            //-------------------------------

            //----------------------
            //test bolts and boltspattern
            Report.AddChapter(Prompts.Instance["JCheck_BoltChecking"]);

            BoltStrengthCheck_MomentEndPlate BoltCheck = new BoltStrengthCheck_MomentEndPlate(NAJoints.SingleSideEndPlate,
	            new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                BoltPattern, plThickness, dfDistBtwWeightCenters, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts,
	            m_dfBoltFlangeDist, !bIsWB);

            double dfL1 = 0.0, dfL2 = 0.0;
            //The points are horizontaly centered on plate, so:
            dfL1 = (m_ProfilesData[0].W - BoltPattern.HorizLength) / 2.0 - BoltPattern.ehL;
            dfL2 = (m_ProfilesData[0].W - BoltPattern.HorizLength) / 2.0 - BoltPattern.ehR;
            BoltCheck.BoltStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Norm"));
            BoltCheck.BoltMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial",
                (string)ASDefaultsProvider.Instance.GetDefaultString(401, "Material"));
            //since our FV check actually checks the <=B capasity, we can set the
            //width to width of the secondary beam profile
            BoltCheck.SecBeamWidth = m_ProfilesData[1].W ;//B.W
            BoltCheck.BoltHorizontalRightOffset[1] = dfL2;
            BoltCheck.BoltHorizontalLeftOffset[1] = dfL1;
            if (BoltCheck.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) !=
                CheckState.PASSED)
		        return eJointStatus.NOT_OK;
            return eJointStatus.OK;
        }

        /// <summary>
        /// Column-flange plate check against the flange force (moment over H − tf plus half the
        /// axial force), with the bending length taken from the bolt layout.
        /// </summary>
        eJointStatus checkPlate4ColumnFlange_BeamSituation(JointDesignReport Report,
            RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            double dfWebThickness = getMainBeamFaceThickness();
            //----------------------
            double dfForce4Plate = (m_dfM[nTorsorsIndex] * 1000) /
                (m_ProfilesData[1].H - m_ProfilesData[1].tf) + m_dfP_proj[nTorsorsIndex] / 2.0;// plate is larger
            double dfBeamProfileHeight = m_ProfilesData[1].H;
            //----------------------
            Report.AddChapter(Prompts.Instance["JCheck_PlateChecking"]);
            EndPlateStrengthCheck EndPlateCheck =
                new EndPlateStrengthCheck(NAJoints.SingleSideEndPlate, new UnitsManager(m_joint.Units),
                    Report, m_NAStandard, BoltPattern, m_DesignSystem,
                    m_dfPlateThickness, dfWebThickness,
                    m_dfPlateHeight, m_dfPlateWidth, m_PlateMaterial,
                    dfBeamProfileHeight);

            EndPlateCheck.ColumnSituation = true;
            EndPlateCheck.PlateBendingLength = m_dfPlateBendingLength;
            
            if (EndPlateCheck.Check(dfForce4Plate) != CheckState.PASSED)
                return eJointStatus.NOT_OK;
            return eJointStatus.OK;
        }

        /// <summary>
        /// Checks the column for the flange force, using its area and material, both profiles, the
        /// plate thickness, the flange weld size and the distance from the secondary beam to the
        /// nearest column end.
        /// </summary>
        eJointStatus checkColumn(JointDesignReport Report, int nTorsorsIndex)
        {
            double dfPlForce = (m_dfM[nTorsorsIndex] * 1000) /
                (m_ProfilesData[1].H - m_ProfilesData[1].tf) + m_dfP_proj[nTorsorsIndex] / 2.0;// plate is larger
            double dfColCrossSectArea = m_ProfilesData[0].SectionalArea;
            //----------------------
            double dfWeldThicknessFlange = (double)Utils.getJointParameter(m_joint, "Sec1FlTop", m_dfDefaultWeldThickness);
            double dfDistBeamColumn = computeDistBtwSecBeamAndColTop(((IBeam)m_joint.InputObjects[0]), ((IBeam)m_joint.InputObjects[1]));
            //----------------------
            Report.AddChapter(Prompts.Instance["JCheck_ColumnChecking"]);
            ColumnStrengthCheck ColumnCheck =
                new ColumnStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard,
                    dfColCrossSectArea, m_ProfilesData[0].Material, m_ProfilesData[0], m_ProfilesData[1],
                    m_dfPlateThickness, dfWeldThicknessFlange, dfDistBeamColumn);
            if (ColumnCheck.Check(dfPlForce) != CheckState.PASSED)
                return eJointStatus.NOT_OK;
            return eJointStatus.OK;
        }
        /// <summary>
        /// Distance from the secondary beam to the nearer end of the main member: planes through
        /// both main member ends, normal to its axis, are measured to both secondary beam end
        /// origins. Distances of 300, 2800, 2700 and 200 give 200.
        /// </summary>
        double computeDistBtwSecBeamAndColTop( IBeam mainBeam, IBeam secBeam)
        {
            plane pPl1 = new planeClass();
            plane pPl2 = new planeClass();
            pPl1.CreateFromPointAndNormal((Point3d)mainBeam.PhysicalCSStart.Origin, (Vector3d)mainBeam.PhysicalCSStart.XAxis);
            pPl2.CreateFromPointAndNormal((Point3d)mainBeam.PhysicalCSEnd.Origin, (Vector3d)mainBeam.PhysicalCSEnd.XAxis);
            double dist = pPl1.get_DistanceTo((Point3d)secBeam.PhysicalCSStart.Origin);
            double dist1 = pPl1.get_DistanceTo((Point3d)secBeam.PhysicalCSEnd.Origin);
            double dist2 = pPl2.get_DistanceTo((Point3d)secBeam.PhysicalCSStart.Origin);
            double dist3 = pPl2.get_DistanceTo((Point3d)secBeam.PhysicalCSEnd.Origin);
            return Math.Min(Math.Min(dist, dist1), Math.Min(dist2, dist3));
        }

        /// <summary>
        /// Checks one column-flange weld, web or flange according to bCheckWeldOnWeb, at its stored
        /// size against the flange force, and records that size for case 0.
        /// </summary>
        eJointStatus checkWeld4ColumnFlange_BeamSituation(JointDesignReport Report,
            bool bCheckWeldOnWeb, int nTorsorsIndex)
        {
            double dfForce4Weld = (m_dfM[nTorsorsIndex] * 1000) /
                (m_ProfilesData[1].H - m_ProfilesData[1].tf) + m_dfP_proj[nTorsorsIndex] / 2.0;// plate is larger

            //STEP 1:
            //WELD THICKNESS
            double dfWebWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1Web",
                m_dfDefaultWeldThickness);
            double dfFlnWeldThickness = (double)Utils.getJointParameter(m_joint, "Sec1FlTop",
                m_dfDefaultWeldThickness);

            int nPenetration = 1;//full penetration
            //-------------------------------
            //WebStrength and StrengthCheck1Obj are important to get maximum thick on the weld
            double[] dfPlThickness = new double[2];
            double[] dfPlMaterials = new double[2];
            dfPlThickness[0] = m_dfPlateThickness;
            if (bCheckWeldOnWeb)
                dfPlThickness[1] = m_ProfilesData[1].tw;
            else
                dfPlThickness[1] = m_ProfilesData[1].tf;
            dfPlMaterials[0] = m_PlateMaterial.Fu;
            dfPlMaterials[1] = m_ProfilesData[1].Material.Fu;

            if (bCheckWeldOnWeb)
            {
                Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnWeb"]);
            }
            else
            {
                Report.AddChapter(Prompts.Instance["JCheck_WeldCheckingOnFlange"]);
            }
            WeldStrengthCheck WeldCheck = null;
            if (bCheckWeldOnWeb)
            {
                WeldCheck =
                    new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                        new UnitsManager(m_joint.Units), Report,
                        m_NAStandard, m_DesignSystem, m_dfWeldLengthOnWeb, dfWebWeldThickness,
                        m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
            }
            else
            {
                WeldCheck =
                    new WeldStrengthCheck(NAJoints.SingleSideEndPlate,
                        new UnitsManager(m_joint.Units), Report,
                        m_NAStandard, m_DesignSystem, m_dfWeldLengthOnFlange, dfFlnWeldThickness,
                        m_dfFEXX, nPenetration, dfPlThickness, dfPlMaterials, true);
            }
            WeldCheck.doCheckMaxWeldSize = false;
            WeldCheck.StrengthCheck1Obj = true;
            WeldCheck.ColumnFlangeSituation = true;

            eJointStatus nStatus = (WeldCheck.Check(dfForce4Weld) ==
                CheckState.PASSED) ? eJointStatus.OK : eJointStatus.NOT_OK;
            //-------------------------------
            if (nTorsorsIndex == 0)
            {
                if (!bCheckWeldOnWeb)
                {
                    m_WeldsThickness.Add(new WeldInfo()
                    {
                        Name = Prompts.Instance["JCheck_WeldVer_OnFlange"],
                        Thickness = dfFlnWeldThickness
                    });
                }
                else
                {
                    m_WeldsThickness.Add(new WeldInfo()
                    {
                        Name = Prompts.Instance["JCheck_WeldVer_OnWeb"],
                        Thickness = dfWebWeldThickness
                    });
                }
            }
            return nStatus;
        }

        #endregion

        #region Bolt placement computation for Column-Beam situation

        /// <summary>
        /// Places the bolt rows along the secondary beam depth for the column-flange situation,
        /// with level 0 at the beam top and H at its bottom, levels growing by spacings and group
        /// gaps. The first pass finds the bolt distances outside the depth and the bending length.
        /// The second pass splits the rows around their mean level into moment and shear bolts,
        /// returning the distance between the two groups' mean levels and the spacing limits.
        /// </summary>
        void computeBoltData4ColumnFlange_BeamSituation(out double dfDistBtwWeightCenters,
            out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts,
            out double dfMinSpacing, out double dfMaxSpacing, int nTorsorsIndex)
        {
            dfDistBtwWeightCenters=0.0;
            nNumberOfMomentCapableBolts=0;
            nNumberOfShearCapableBolts=0;

	        double dfDiaLimitBoltsEachOther = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
	        double dfMinBoltDist = Utils.roundValueUp(
		        ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") *
		        dfDiaLimitBoltsEachOther, 5.0);
	        double dfMinIntermedDistance = Utils.roundValueUp(
		        ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") *
		        dfDiaLimitBoltsEachOther, 5.0);
	        int nVertLayout = (int)Utils.getJointParameter(m_joint, "VertLayout",
		        (int)eVert_Layout.FIRST_BOLTS_IN_COLUMNS);
	        double dfFirstRowDistance = (double)Utils.getJointParameter(m_joint, "LayoutDist", -30.0);
	        int nHeightBy = (int)Utils.getJointParameter(m_joint, "PlateHeightBy", (int)eHeightBy.AUTOMATIC);
	        double dfPlateHeight = (double)Utils.getJointParameter(m_joint, "PlateHeight", 100.0);
	        int nRowsGr1 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr1", 2);
	        int nRowsGr2 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr2", 0);
	        int nRowsGr3 = (int)Utils.getJointParameter(m_joint, "NoBoltsGr3", 0);
	        double dfDistFirstOnWeb = (double)Utils.getJointParameter(m_joint, "EdgeDistance", dfMinBoltDist);
	        double dfDist2Gr2 = (double)Utils.getJointParameter(m_joint, "Dist2FirstGr", 30.0);
	        double dfDist2Gr3 = (double)Utils.getJointParameter(m_joint, "Dist2SecGr", 30.0);
	        double dfSpacingGr1 = (double)Utils.getJointParameter(m_joint, "SpacingGr1", 2 * dfMinIntermedDistance);
	        double dfSpacingGr2 = (double)Utils.getJointParameter(m_joint, "SpacingGr2", dfMinIntermedDistance);
	        double dfSpacingGr3 = (double)Utils.getJointParameter(m_joint, "SpacingGr3", dfMinIntermedDistance);
	        int nNoBoltsPerSide = (int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1);
	        double dfHrIntermedDist = (double)Utils.getJointParameter(m_joint, "IntermedDist", dfMinIntermedDistance);
        
	        double dfSecBeamHeight = m_ProfilesData[1].H;
            //------------------
            double dfDist = 0.0;
            double dfToFlange_up = 0.0;
            double dfToFlange_down = 0.0;
            double dfBoltFlangeDist_up = 0.0;
            double dfBoltFlangeDist_down = 0.0;

            switch (nVertLayout)
            {
                case (int)eVert_Layout.FIRST_BOLTS_IN_COLUMNS:
                    // The first-row level is the edge distance minus "LayoutDist": LayoutDist 75
                    // and edge 35 give −40, i.e. 40 above the top. Layouts other than the two
                    // listed start at 0.
                    dfDist = -dfFirstRowDistance + dfDistFirstOnWeb;
                    break;
                case (int)eVert_Layout.COLUMNS_PER_PLATE_HEIGHT:
                    // I leave it like this, because the moment capable bolts will be the most upper ones
                    // in situation where there are many bolt lines and the Plate Height is limited
                    dfDist = dfFirstRowDistance;
                    break;
            }

            double dfInitBoltLevel = dfDist;
            bool bFirstBoltsAlreadyAboveFlange = false;
            bool bFirstBoltsAlreadyBelowFlange = false;
            double pomDist = dfDist;//needed for storing
            // A level at or above the top stores its distance above the top; later rows overwrite
            // it, so the last row above the top wins.
            if (dfDist < 0.0 || Utils.Equals(dfDist, 0.0))
            {
                dfToFlange_up = -dfDist;
                dfBoltFlangeDist_up = -dfDist;
            }
            else
            {
                dfBoltFlangeDist_up += dfDist;
                bFirstBoltsAlreadyAboveFlange = true;
            }

            // The first row at or below the bottom sets the distance below it; later rows leave
            // that value alone unless it is still zero.
            if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
            {
                if (Utils.Equals(dfToFlange_down, 0.0))
                    dfToFlange_down = dfDist - dfSecBeamHeight;
            }
            if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
            {
                if (!bFirstBoltsAlreadyBelowFlange)
                {
                    dfBoltFlangeDist_down += dfDist - dfSecBeamHeight;
                    bFirstBoltsAlreadyBelowFlange = true;
                }
            }
            else
                dfBoltFlangeDist_down = dfSecBeamHeight - dfDist;

            for (int i = 0; i < nRowsGr1; ++i)
            {
                if (i > 0)
                    dfDist += dfSpacingGr1;
                if (dfDist < 0.0 || Utils.Equals(dfDist, 0.0))
                {
                    dfToFlange_up = -dfDist;
                    dfBoltFlangeDist_up = -dfDist;
                }
                else
                {
                    if (!bFirstBoltsAlreadyAboveFlange)
                    {
                        dfBoltFlangeDist_up += dfDist;
                        bFirstBoltsAlreadyAboveFlange = true;
                    }
                }
                if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
                {
                    if (Utils.Equals(dfToFlange_down, 0.0))
                        dfToFlange_down = dfDist - dfSecBeamHeight;
                }
                if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
                {
                    if (!bFirstBoltsAlreadyBelowFlange)
                    {
                        dfBoltFlangeDist_down += dfDist - dfSecBeamHeight;
                        bFirstBoltsAlreadyBelowFlange = true;
                    }
                }
                else
                    dfBoltFlangeDist_down = dfSecBeamHeight - dfDist;
            }
            dfDist += dfDist2Gr2;
            if (dfDist < 0.0 || Utils.Equals(dfDist, 0.0))
            {
                dfToFlange_up = -dfDist;
                dfBoltFlangeDist_up = -dfDist;
            }
            else
            {
                if (!bFirstBoltsAlreadyAboveFlange)
                {
                    dfBoltFlangeDist_up += dfDist;
                    bFirstBoltsAlreadyAboveFlange = true;
                }
            }
            if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
            {
                if (Utils.Equals(dfToFlange_down, 0.0))
                    dfToFlange_down = dfDist - dfSecBeamHeight;
            }
            if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
            {
                if (!bFirstBoltsAlreadyBelowFlange)
                {
                    dfBoltFlangeDist_down += dfDist - dfSecBeamHeight;
                    bFirstBoltsAlreadyBelowFlange = true;
                }
            }
            else
                dfBoltFlangeDist_down = dfSecBeamHeight - dfDist;
            for (int i = 0; i < nRowsGr2; ++i)
            {
                if (i > 0)
                    dfDist += dfSpacingGr2;
                if (dfDist < 0.0 || Utils.Equals(dfDist, 0.0))
                {
                    dfToFlange_up = -dfDist;
                    dfBoltFlangeDist_up = -dfDist;
                }
                else
                {
                    if (!bFirstBoltsAlreadyAboveFlange)
                    {
                        dfBoltFlangeDist_up += dfDist;
                        bFirstBoltsAlreadyAboveFlange = true;
                    }
                }
                if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
                {
                    if (Utils.Equals(dfToFlange_down, 0.0))
                        dfToFlange_down = dfDist - dfSecBeamHeight;
                }
                if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
                {
                    if (!bFirstBoltsAlreadyBelowFlange)
                    {
                        dfBoltFlangeDist_down += dfDist - dfSecBeamHeight;
                        bFirstBoltsAlreadyBelowFlange = true;
                    }
                }
                else
                    dfBoltFlangeDist_down = dfSecBeamHeight - dfDist;
            }
            dfDist += dfDist2Gr3;
            if (dfDist < 0.0 || Utils.Equals(dfDist, 0.0))
            {
                dfToFlange_up = -dfDist;
                dfBoltFlangeDist_up = -dfDist;
            }
            else
            {
                if (!bFirstBoltsAlreadyAboveFlange)
                {
                    dfBoltFlangeDist_up += dfDist;
                    bFirstBoltsAlreadyAboveFlange = true;
                }
            }
            if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
            {
                if (Utils.Equals(dfToFlange_down, 0.0))
                    dfToFlange_down = dfDist - dfSecBeamHeight;
            }
            if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
            {
                if (!bFirstBoltsAlreadyBelowFlange)
                {
                    dfBoltFlangeDist_down += dfDist - dfSecBeamHeight;
                    bFirstBoltsAlreadyBelowFlange = true;
                }
            }
            else
                dfBoltFlangeDist_down = dfSecBeamHeight - dfDist;
            for (int i = 0; i < nRowsGr3; ++i)
            {
                if (i > 0)
                    dfDist += dfSpacingGr3;
                if (dfDist < 0.0 || Utils.Equals(dfDist, 0.0))
                {
                    dfToFlange_up = -dfDist;
                    dfBoltFlangeDist_up = -dfDist;
                }
                else
                {
                    if (!bFirstBoltsAlreadyAboveFlange)
                    {
                        dfBoltFlangeDist_up += dfDist;
                        bFirstBoltsAlreadyAboveFlange = true;
                    }
                }
                if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
                {
                    if (Utils.Equals(dfToFlange_down, 0.0))
                        dfToFlange_down = dfDist - dfSecBeamHeight;
                }
                if (dfDist > dfSecBeamHeight || Utils.Equals(dfDist, dfSecBeamHeight))
                {
                    if (!bFirstBoltsAlreadyBelowFlange)
                    {
                        dfBoltFlangeDist_down += dfDist - dfSecBeamHeight;
                        bFirstBoltsAlreadyBelowFlange = true;
                    }
                }
                else
                    dfBoltFlangeDist_down = dfSecBeamHeight - dfDist;
            }
            // If either distance is zero, their sum is used, which is the non-zero one or 0 when
            // no row lies outside the depth; otherwise the smaller one. A first row at −40 with no
            // row below gives 40, which selects the column-flange path for an unrotated main
            // member.
            if (Math.Abs(dfToFlange_down) < 0.000001 ||
                    Math.Abs(dfToFlange_up) < 0.000001)
            {
                m_dfBoltFlangeDist = dfToFlange_up + dfToFlange_down;
            }
            else
                m_dfBoltFlangeDist = Math.Min(dfToFlange_down, dfToFlange_up);
            double dfForce = 0.0;
            if (m_dfM.Length > nTorsorsIndex)
            {
                dfForce = m_dfM[nTorsorsIndex];
            }
            // A zero or positive moment bends the plate over the distance above the top, a
            // negative one over the distance below the bottom.
            if (dfForce > 0.0 || Utils.Equals(dfForce, 0.0))
                m_dfPlateBendingLength = dfBoltFlangeDist_up;
            else
                m_dfPlateBendingLength = dfBoltFlangeDist_down;
            //--------------
            int nBoldsInUpPart = 0;
            int nBoldsInDownPart = 0;
            // The second pass measures levels from the first row (0) and sums them first: groups
            // 3, 0 and 0 at spacing 75 give 0 + 75 + 150 = 225, for a mean of 75.
            dfDist = 0.0;
            dfInitBoltLevel = dfDist;
            for (int i = 1; i < nRowsGr1; ++i)
            {
                dfDist = i * dfSpacingGr1;
                dfInitBoltLevel += dfDist;
            }
            if (nRowsGr2 > 0)
            {
                dfDist += dfDist2Gr2;
                dfInitBoltLevel += dfDist;
                for (int i = 1; i < nRowsGr2; ++i)
                {
                    dfDist += dfSpacingGr2;
                    dfInitBoltLevel += dfDist;
                }
            }
            if (nRowsGr3 > 0)
            {
                dfDist += dfDist2Gr3;
                dfInitBoltLevel += dfDist;
                for (int i = 1; i < nRowsGr3; ++i)
                {
                    dfDist += dfSpacingGr3;
                    dfInitBoltLevel += dfDist;
                }
            }
            dfInitBoltLevel /= (nRowsGr1 + nRowsGr2 + nRowsGr3);

            double dfInitBoltLevel_up = 0.0, dfInitBoltLevel_down = 0.0;
            dfDist = 0.0;
            // Rows strictly above the mean (smaller level) form the upper part and the rest the
            // lower part; in the example, row 0 is upper and rows 75 and 150 are lower.
            for (int i = 0; i < nRowsGr1; ++i)
            {
                dfDist = i * dfSpacingGr1;
                if (dfDist < dfInitBoltLevel && !Utils.Equals(dfDist, dfInitBoltLevel))
                {
                    ++nBoldsInUpPart;
                    dfInitBoltLevel_up += dfDist;
                }
                else
                {
                    ++nBoldsInDownPart;
                    if (nBoldsInDownPart == 1)
                        dfInitBoltLevel_down = dfDist;
                    else
                        dfInitBoltLevel_down += dfDist;
                }
            }
            if (nRowsGr2 > 0)
            {
                dfDist += dfDist2Gr2;
                if (dfDist < dfInitBoltLevel && !Utils.Equals(dfDist, dfInitBoltLevel))
                {
                    ++nBoldsInUpPart;
                    dfInitBoltLevel_up += dfDist;
                }
                else
                {
                    ++nBoldsInDownPart;
                    if (nBoldsInDownPart == 1)
                        dfInitBoltLevel_down = dfDist;
                    else
                        dfInitBoltLevel_down += dfDist;
                }
                for (int i = 1; i < nRowsGr2; ++i)
                {
                    dfDist += dfSpacingGr2;
                    if (dfDist < dfInitBoltLevel && !Utils.Equals(dfDist, dfInitBoltLevel))
                    {
                        ++nBoldsInUpPart;
                        dfInitBoltLevel_up += dfDist;
                    }
                    else
                    {
                        ++nBoldsInDownPart;
                        if (nBoldsInDownPart == 1)
                            dfInitBoltLevel_down = dfDist;
                        else
                            dfInitBoltLevel_down += dfDist;
                    }
                }
            }
            if (nRowsGr3 > 0)
            {
                dfDist += dfDist2Gr3;
                if (dfDist < dfInitBoltLevel && !Utils.Equals(dfDist, dfInitBoltLevel))
                {
                    ++nBoldsInUpPart;
                    dfInitBoltLevel_up += dfDist;
                }
                else
                {
                    ++nBoldsInDownPart;
                    if (nBoldsInDownPart == 1)
                        dfInitBoltLevel_down = dfDist;
                    else
                        dfInitBoltLevel_down += dfDist;
                }
                for (int i = 1; i < nRowsGr3; ++i)
                {
                    dfDist += dfSpacingGr3;
                    if (dfDist < dfInitBoltLevel && !Utils.Equals(dfDist, dfInitBoltLevel))
                    {
                        ++nBoldsInUpPart;
                        dfInitBoltLevel_up += dfDist;
                    }
                    else
                    {
                        ++nBoldsInDownPart;
                        if (nBoldsInDownPart == 1)
                            dfInitBoltLevel_down = dfDist;
                        else
                            dfInitBoltLevel_down += dfDist;
                    }
                }
            }
            // Each row has 2 × bolts-per-side bolts, and with M ≥ 0 the upper rows carry the
            // moment; one bolt per side in the example gives 2 moment bolts and 4 shear bolts.
            if (dfForce > 0.0 || Utils.Equals(dfForce, 0.0))
            {
                nNumberOfMomentCapableBolts = 2 * nNoBoltsPerSide * nBoldsInUpPart;
                nNumberOfShearCapableBolts = 2 * nNoBoltsPerSide * nBoldsInDownPart;
            }
            else
            {
                nNumberOfMomentCapableBolts = 2 * nNoBoltsPerSide * nBoldsInDownPart;
                nNumberOfShearCapableBolts = 2 * nNoBoltsPerSide * nBoldsInUpPart;
            }
            // Given-value and beam-related plate heights swap the two counts.
            if (nHeightBy == (int)eHeightBy.GIVEN_VALUES ||
                nHeightBy == (int)eHeightBy.RELATED_TO_BEAM_HEIGHT)
            {
                int nTmpBolts = nNumberOfMomentCapableBolts;
                nNumberOfMomentCapableBolts = nNumberOfShearCapableBolts;
                nNumberOfShearCapableBolts = nTmpBolts;
            }
            // With a single row no bolt lies above the mean, so the upper count is zero and its
            // weight centre stays 0.
            if (nBoldsInUpPart > 0)
                dfInitBoltLevel_up /= nBoldsInUpPart;
            // Mean levels of both parts; their difference is the returned distance, (75 + 150)/2 −
            // 0 = 112.5 in the example.
            dfInitBoltLevel_down /= nBoldsInDownPart;
            //----------------------
            dfDistBtwWeightCenters = dfInitBoltLevel_down - dfInitBoltLevel_up;
            //----------------------
            computeMinMaxSpacing(dfDistFirstOnWeb, dfDist2Gr2, dfDist2Gr3,
                dfSpacingGr1, dfSpacingGr2, dfSpacingGr3,
                nRowsGr1, nRowsGr2, nRowsGr3,
                dfSecBeamHeight, pomDist, nNoBoltsPerSide, dfHrIntermedDist,
                out dfMinSpacing, out dfMaxSpacing);
            //----------------------
        }

        /// <summary>
        /// Finds the smallest and largest vertical spacing between consecutive rows in the same
        /// zone: above the beam top (level &lt; 0), within its depth, or below it (level &gt; H). A
        /// row exactly at H leaves the zone unchanged. With more than one bolt per side the
        /// horizontal spacing also counts, and it is used alone when no vertical pair qualified;
        /// otherwise both outputs can stay 0.
        /// </summary>
        void computeMinMaxSpacing(double dStartDistGr1, double dStartDistGr2, double dStartDistGr3,
            double dIntermDistGr1, double dIntermDistGr2, double dIntermDistGr3,
            int nNoBoltsGr1, int nNoBoltsGr2, int nNoBoltsGr3,
            double dSecBeamHeight, double dInitialBoltLvl,
            int nNoColsPerSide, double dHrIntermedDist,
            out double dfMinSpacing, out double dfMaxSpacing)
        {
	        dfMinSpacing = 0.0;
	        dfMaxSpacing = 0.0;

	        bool bFirst = false;
	        double dfBoltLvl = dInitialBoltLvl;
	        int nZone = -1;//uninitialized
	        double dDist = 0.0;
	        int iGroup = 0;
	        // Group 1 starts at the given first-row level without adding dStartDistGr1, while
	        // groups 2 and 3 add their start gap for their first row.
	        for (iGroup = 0; iGroup < nNoBoltsGr1; ++iGroup)
	        {
		        if (iGroup > 0)
		        {
			        dfBoltLvl += dIntermDistGr1;
			        dDist = dIntermDistGr1;
		        }

		        // Example: levels −40, 35 and 110 with H 300 fall into zones 0, 1 and 1, so only
		        // the 75 between 35 and 110 counts and both min and max are 75.
		        if (dfBoltLvl < 0.0)
		        {
			        if (nZone == 0)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 0;
		        }
		        else if (dfBoltLvl < dSecBeamHeight)
		        {
			        if (nZone == 1)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 1;
		        }
		        else if (dfBoltLvl > dSecBeamHeight)
		        {
			        if (nZone == 2)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 2;
		        }
	        }
	        for (iGroup = 0; iGroup < nNoBoltsGr2; ++iGroup)
	        {
		        if (iGroup > 0)
		        {
			        dfBoltLvl += dIntermDistGr2;
			        dDist = dIntermDistGr2;
		        }
		        else
		        {
			        dfBoltLvl += dStartDistGr2;
			        dDist = dStartDistGr2;
		        }

		        if (dfBoltLvl < 0.0)
		        {
			        if (nZone == 0)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 0;
		        }
		        else if (dfBoltLvl < dSecBeamHeight)
		        {
			        if (nZone == 1)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 1;
		        }
		        else if (dfBoltLvl > dSecBeamHeight)
		        {
			        if (nZone == 2)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 2;
		        }
	        }
	        for (iGroup = 0; iGroup < nNoBoltsGr3; ++iGroup)
	        {
		        if (iGroup > 0)
		        {
			        dfBoltLvl += dIntermDistGr3;
			        dDist = dIntermDistGr3;
		        }
		        else
		        {
			        dfBoltLvl += dStartDistGr3;
			        dDist = dStartDistGr3;
		        }

		        if (dfBoltLvl < 0.0)
		        {
			        if (nZone == 0)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 0;
		        }
		        else if (dfBoltLvl < dSecBeamHeight)
		        {
			        if (nZone == 1)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 1;
		        }
		        else if (dfBoltLvl > dSecBeamHeight)
		        {
			        if (nZone == 2)
			        {
				        if (!bFirst)
				        {
					        dfMinSpacing = dDist;
					        dfMaxSpacing = dDist;
					        bFirst = true;
				        }
				        else
				        {
					        dfMinSpacing = Math.Min(dfMinSpacing, dDist);
					        dfMaxSpacing = Math.Max(dfMaxSpacing, dDist);
				        }
			        }
			        nZone = 2;
		        }
	        }
	        if (nNoColsPerSide > 1)
	        {
		        if (!bFirst)
		        {
			        dfMinSpacing = dHrIntermedDist;
			        dfMaxSpacing = dHrIntermedDist;
			        return;
		        }
		        else
		        {
			        dfMinSpacing = Math.Min(dfMinSpacing, dHrIntermedDist);
			        dfMaxSpacing = Math.Max(dfMaxSpacing, dHrIntermedDist);
		        }
	        }
        }

        /// <summary>Compute plate width for presize
        /// </summary>
        void computePlateWidth4Presize()
        {
            // The symmetric layout uses "Width". The gauge-line layout sums both edges, the gauge
            // distance and the spacings on both sides: 35 + 35 + 140 + 2 × 1 × 75 = 360 for two
            // bolts per side. Other layouts add the edges to the secondary beam width.
            m_dfPlateWidth = 0.0;
            double dfDiaLimitBoltsEachOther = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            double dfMinBoltDist = Utils.roundValueUp(
	            ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") *
	            dfDiaLimitBoltsEachOther, 5.0);
            double dfMinIntermedDistance = Utils.roundValueUp(
                ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") *
                dfDiaLimitBoltsEachOther, 5.0);

            int nHorizLayout = (int)Utils.getJointParameter(m_joint, "HorizLayout",
	            (int)eHoriz_Layout.BOLTS_ON_GAUGE_LINES);
	        double dfPlateWidth = (double)Utils.getJointParameter(m_joint, "Width", 100.0);
            int nBoltsOnGaugeLines = (int)Utils.getJointParameter(m_joint, "BoltsOnGaugeLines", 1);
            double dfGaugeLinesDistance = (double)Utils.getJointParameter(m_joint, "CenterDistance", 75.0);
            if (nBoltsOnGaugeLines == 1)
            {
                Utils.GetGaugeLinesDist(((IBeam)m_joint.InputObjects[0]), out dfGaugeLinesDistance, false);
            }
	        int nColumnsPerSide = (int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1);
            dfMinIntermedDistance = (double)Utils.getJointParameter(m_joint, "IntermedDist", dfMinIntermedDistance);
            double dfEdgeDist1 = (double)Utils.getJointParameter(m_joint, "EdgeDist1", dfMinBoltDist);
            double dfEdgeDist2 = (double)Utils.getJointParameter(m_joint, "EdgeDist2", dfMinBoltDist);
            switch (nHorizLayout)
            {
                case (int)eHoriz_Layout.SYMMETRIC:
                    m_dfPlateWidth = dfPlateWidth;
                    break;
                case (int)eHoriz_Layout.BOLTS_ON_GAUGE_LINES:
                    m_dfPlateWidth = dfEdgeDist1 + dfEdgeDist2 +
                        dfGaugeLinesDistance + 2 * (nColumnsPerSide - 1) * dfMinIntermedDistance;
                    break;
                default:
                    m_dfPlateWidth = dfEdgeDist1 + dfEdgeDist2 + m_ProfilesData[1].W;
                    break;
            }
        }
        #endregion Bolt placement computation for Column-Beam situation	
        #region Presizing

        /// <summary>
        /// Writes plate thickness, gauge distance, bolts per side, gauge flag and spacing from the
        /// table entry for nGaugeType. For a column with gauge-line bolts and an unrotated main
        /// member, a positive measured gauge distance replaces the table value. Bolts per side are
        /// then capped at the member's gauge-line count, or at 1 when it has none.
        /// </summary>
        void setGaugeValues(int nGaugeType, bool bColumnBeamSitation)
        {
            Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorJointsCalculation.Instance.GetGaugeValues4EndPlateJoints(
                nGaugeType, out double dPlThck, out int GaugeLine,
                out double dDistBtwLines, out int nNoBoltsPerSide, out double dInterDist);

            Utils.isMainBeamRotated(
                ((IBeam)m_joint.InputObjects[0]),
                ((IBeam)m_joint.InputObjects[1]),
                out bool bIsWB,
                true);

            if (GaugeLine == 1 && bColumnBeamSitation && !bIsWB)
            {
                double dfGaugeLinesDistance;
                Utils.GetGaugeLinesDist(((IBeam)m_joint.InputObjects[0]), out dfGaugeLinesDistance, false);
                if (dfGaugeLinesDistance > 0.0 && !Utils.Equals(dfGaugeLinesDistance, 0.0))
                    dDistBtwLines = dfGaugeLinesDistance;
                int nColsGaugeLines = Utils.getNumberOfGaugeLines(((IBeam)m_joint.InputObjects[0]));
                if (nNoBoltsPerSide > nColsGaugeLines)
                {
                    if (nColsGaugeLines > 0)
                        nNoBoltsPerSide = nColsGaugeLines;
                    else
                        nNoBoltsPerSide = 1;
                }
            }

            Joint.SetJointParam(dPlThck, "PlateThickness");
            Joint.SetJointParam(dDistBtwLines, "CenterDistance");
            Joint.SetJointParam(nNoBoltsPerSide, "NoBoltsPerSide");
            Joint.SetJointParam(GaugeLine, "BoltsOnGaugeLines");
            Joint.SetJointParam(dInterDist, "IntermedDist");
        }

        /// <summary>
        /// Rejects a layout when the larger edge distance is below 1.75 × bolt diameter, rounded up
        /// with step 5 in metric or 3.175 otherwise; d 20 gives 35, so edges of 30 fail. A column
        /// is also rejected when the plate is wider than the column face, which is H − 2tf if
        /// rotated and W otherwise.
        /// </summary>
        bool verifySituation4Presize(bool bMainBeamIsColumn)
        {
            bool bOK = true;

            Utils.isMainBeamRotated(
	            ((IBeam)m_joint.InputObjects[0]),
	            ((IBeam)m_joint.InputObjects[1]),
	            out bool bIsWB,
	            true);
            m_dfBoltDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter",
	            ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter"));

	        double dfDiaLimitBoltsEachOther = ASDefaultsProvider.Instance.GetDefaultDouble(401, "Diameter");
            double dfMinBoltDist = Utils.roundValueUp(
	            ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinEdgeDistanceHoles") *
	            dfDiaLimitBoltsEachOther, 5.0);
            double dfMinIntermedDistance = Utils.roundValueUp(
	            ASDefaultsProvider.Instance.GetDefaultDouble(0, "MinIntermedDistanceHoles") *
	            dfDiaLimitBoltsEachOther, 5.0);
            double dfDistBetwLines = (double)Utils.getJointParameter(m_joint, "CenterDistance", 75.0);
            int nNoBoldsPerSide = (int)Utils.getJointParameter(m_joint, "NoBoltsPerSide", 1);
            double dfIntermedDist = (double)Utils.getJointParameter(m_joint, "IntermedDist", dfMinIntermedDistance);
            double dfEdgeDist1 = (double)Utils.getJointParameter(m_joint, "EdgeDist1", dfMinBoltDist);
            double dfEdgeDist2 = (double)Utils.getJointParameter(m_joint, "EdgeDist2", dfMinBoltDist);
            int nHorizLayout = (int)Utils.getJointParameter(m_joint, "HorizLayout",
	            (int)eHoriz_Layout.BOLTS_ON_GAUGE_LINES);

            double plateWidth;
            if (nHorizLayout == (int)eHoriz_Layout.SYMMETRIC)
            {
                plateWidth = (double)Utils.getJointParameter(m_joint, "Width", 100.0);
                //m_ProfilesData[1].W - secondary beam profile
                dfEdgeDist1 = (plateWidth - m_ProfilesData[1].W) / 2.0;
                dfEdgeDist2 = (plateWidth - m_ProfilesData[1].W) / 2.0;
            }
            else
            {
                // Non-symmetric width: both edges, the gauge distance and the spacings on both
                // sides, as in computePlateWidth4Presize.
                plateWidth = dfEdgeDist1 + dfEdgeDist2 + dfDistBetwLines +
                    2 * (nNoBoldsPerSide - 1) * dfIntermedDist;
            }
            double dfMaxEdgeDist = Math.Max(dfEdgeDist1, dfEdgeDist2);
            double dfD_min;
            if (m_DesignSystem == DesignSystem.METRIC_SYSTEM)
	            dfD_min = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 5.0);
            else
	            dfD_min = Utils.roundValueUp(1.75 * m_dfBoltDiameter, 3.175);//exact 1/8"
            if (dfD_min > dfMaxEdgeDist && !Utils.Equals(dfMaxEdgeDist, dfD_min))
                bOK = false;

            if (bMainBeamIsColumn)
            {
                double dfBeamSize;
                if (bIsWB)//( RM:: beam profile rotated by 90° in relation to the plate )
                    dfBeamSize = m_ProfilesData[0].H - 2.0 * m_ProfilesData[0].tf;
                else
                    dfBeamSize = m_ProfilesData[0].W;//B.W
                if (dfBeamSize < plateWidth && !Utils.Equals(dfBeamSize, plateWidth))
                    bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// Builds the plate's directions from a coordinate system at the secondary beam's cut: Z is
        /// the reversed cut normal, X the plate's top direction and Y their cross product. The
        /// system is rotated by −90° about Z when the secondary beam is rotated relative to the
        /// main member, and the outputs are copies of its axes.
        /// </summary>
        void getPlateDirections(IBeam mainBeam, IBeam secBeam,
            out IVector3d vPlTopDir, out IVector3d vPlNorm, out IVector3d vPlSideDir)
        {
            vPlTopDir = (IVector3d)new Vector3dClass();
            vPlNorm = (IVector3d)new Vector3dClass();
            vPlSideDir = (IVector3d)new Vector3dClass();

            Vector3d vVertical = new Vector3dClass();
            vVertical.Create(0.0, 0.0, 1.0);

            ICS3d csLong = (ICS3d)new CS3dClass();
            IVector3d vPlTopCSDir;
            IVector3d vCutOut = (IVector3d)new Vector3dClass();
            IVector3d vCSNormal = (IVector3d)new Vector3dClass();
            IPoint3d pPt1 = mainBeam.StartPoint;
            IPoint3d pPt2 = mainBeam.EndPoint;
            ICS3d csCutOut = null;
            eBeamEnd cutEnd = default(eBeamEnd);
            // A sloped main member uses the vector from its lower end to its higher end as the top
            // direction.
            if (!Utils.Equals(pPt1.z, pPt2.z))
	        {
		        //using calculated values, compute WCS...
		        Utils.getHighestPt(pPt1, pPt2, (IVector3d)vVertical, out IPoint3d pT);
		        vVertical.Multiply(-1.0);
		        Utils.getHighestPt(pPt1, pPt2, (IVector3d)vVertical, out IPoint3d pB);
		        vVertical.Multiply(-1.0);
		        vPlTopCSDir = pT.Subtract(pB);
		        secBeam.getCutOuterCS(true, mainBeam, -1, ref csCutOut,
			        ref cutEnd, true);
		        vCutOut = csCutOut.ZAxis;
		        vCutOut.Multiply(-1.0);
	        }
	        else
	        {
		        vPlTopCSDir = pPt2.Subtract(pPt1);
		        bool bMainBeamRotated = false;
		        Utils.isMainBeamRotated(mainBeam, secBeam, out bMainBeamRotated, true);
		        if (bMainBeamRotated)
			        vCSNormal = mainBeam.PhysicalCSStart.YAxis;
		        else
			        vCSNormal = mainBeam.PhysicalCSStart.ZAxis;
		        secBeam.getCutOuterCS(true, mainBeam, -1, ref csCutOut,
			        ref cutEnd, true);
		        vCutOut = csCutOut.ZAxis;
		        vCutOut.Multiply(-1.0);
		        // A level main member uses global up crossed with the cut direction, unless the
		        // two are parallel, in which case the end-to-end direction is kept; either result
		        // is then reversed.
		        if (!((IVector3d)vVertical).IsParallelWith(vCutOut))
			        vPlTopCSDir = ((IVector3d)vVertical).CrossProduct(vCutOut);
                vPlTopCSDir.Multiply(-1.0);
            }

            vCSNormal = vCutOut.CrossProduct(vPlTopCSDir);

            csLong.Origin = csCutOut.Origin;
            csLong.XAxis = vPlTopCSDir;
            csLong.YAxis = vCSNormal;
            csLong.ZAxis = vCutOut;

            bool bIsSecPrimary = false;
            Utils.isMainBeamRotated(secBeam, mainBeam, out bIsSecPrimary, true);
            if (bIsSecPrimary)
            {
                csLong.RotateCSAroundZ(-Math.PI / 2.0);
            }

            vPlTopDir.setFrom(csLong.XAxis);
            vPlNorm.setFrom(csLong.ZAxis);
            vPlSideDir.setFrom(csLong.YAxis);
        }

        /// <summary>
        /// Offset along the plate's top direction between the main member's first point after
        /// sorting along that direction and the secondary beam's extreme point at the plate's outer
        /// face. The plate's distance from the upper flange is then added. Returns 0 when the top
        /// direction runs along the main member's axis. The bolt checks use it as their top offset.
        /// </summary>
        double getDistBtwPlateAndMainBeamTop()
        {
            double dfDist = 0.0;

            IBeam MainBeam = ((IBeam)m_joint.InputObjects[0]);
            IBeam SecBeam = ((IBeam)m_joint.InputObjects[1]);
            IVector3d vPlTopDir, vPlNorm, vPlSideDir;
            getPlateDirections(MainBeam, SecBeam, out vPlTopDir, out vPlNorm, out vPlSideDir);
            if (vPlTopDir.IsParallelWith(MainBeam.PhysicalCSMid.XAxis))
            {
	            return dfDist;
            }

            double dfDistFl_SEndPlate = 0.0;
            Utils.getDistPlFromUpperFl_SSEndPLate(m_joint, ((IBeam)m_joint.InputObjects[0]), ((IBeam)m_joint.InputObjects[1]),
	            ref dfDistFl_SEndPlate);

            ILine3d pLine = (ILine3d)new Line3dClass();
            IPoint3dArray aPointsColData = (IPoint3dArray)new Point3dArrayClass();//that is column section data
            double dfH1;
            IPoint3d pPt1, pPt2;
            IVector3d vN;
            try
            {
                IAstModeler entColArtefactGenBody = MainBeam.getAstModeler(eBodyContext.eBodyContext_LOCAL_CS);
                pLine.CreateFromVectorAndPoint(MainBeam.PhysicalCSMid.Origin,vPlTopDir);
                aPointsColData = entColArtefactGenBody.intersectWithLine(pLine);

            }
            catch (Exception)
            {
                // Fallback when the intersection throws: two points at ±H/2 from the main member's
                // mid origin along the top direction.
                dfH1 = m_ProfilesData[0].H;
                pPt1 = MainBeam.PhysicalCSMid.Origin;
                pPt2 = MainBeam.PhysicalCSMid.Origin;
                vN = vPlTopDir;
                vN.Normalize();
                vN.Multiply(dfH1 / 2.0);
                pPt1.Add(vN);
                aPointsColData.Add(pPt1);
                vN.Normalize();
                vN.Multiply(-dfH1 / 2.0);
                pPt2.Add(vN);
                aPointsColData.Add(pPt2);
            }

		    dfDist = 0.0;
	        if (aPointsColData.Count > 0)
	        {
		        Utils.SortPoints(ref aPointsColData, vPlTopDir);

                IPoint3d pPt3 = aPointsColData[0];

		        IPoint3d pSecBeamIntPt = (IPoint3d)new Point3dClass();
		        //----------------------
		        ICS3d csCutOut = null;
		        eBeamEnd eEnd = default(eBeamEnd);
		        // The cut end decides which secondary end origin the ray starts from.
		        SecBeam.getCutOuterCS(true, MainBeam, -1, ref csCutOut, ref eEnd, true);
                double dfPlThick = (double)Utils.getJointParameter(m_joint, "PlateThickness",
			        ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness"));
                double dfPlDist = (double)Utils.getJointParameter(m_joint, "PlateClearance", 0.0);
		

		        if (eEnd == eBeamEnd.eBeamEnd_START)
			        pSecBeamIntPt = SecBeam.PhysicalCSStart.Origin;
		        else
                    pSecBeamIntPt = SecBeam.PhysicalCSEnd.Origin;
                //Setup a line, and get the projected point at
		        //WebSide (-Z) of Column
                try
                {
	                IAstModeler entColArtefactGenBody2 = MainBeam.getAstModeler(eBodyContext.eBodyContext_WCS);
			        pLine = (ILine3d)new Line3dClass();
			        pLine.CreateFromVectorAndPoint(pSecBeamIntPt, SecBeam.PhysicalCSMid.XAxis);
			        aPointsColData = entColArtefactGenBody2.intersectWithLine(pLine);

			        Utils.SortPoints(ref aPointsColData, vPlNorm);
			        pPt2 = aPointsColData[0];

			        IVector3d vTempNor = (IVector3d)new Vector3dClass();
			        vTempNor.setFrom(vPlNorm);
			        vTempNor.Normalize();
			        // Steps from the main member's face out by plate thickness plus clearance to
			        // reach the plate's outer face.
			        vTempNor.Multiply(dfPlThick + dfPlDist);
			        pPt2.Add(vTempNor);

			        IAstModeler entColArtefactGenBody3 = SecBeam.getAstModeler(eBodyContext.eBodyContext_WCS_EXACT_SURFACES);
			        pLine.CreateFromVectorAndPoint(pPt2, vPlTopDir);
			        aPointsColData = entColArtefactGenBody3.intersectWithLine(pLine);
                }
                catch(Exception)
                {
	                // Fallback: the face point is the cut origin for an unrotated main member, or
	                // is taken from ±tw/2 about its mid origin when rotated. The secondary
	                // extremes are ±H/2 along its Z axis, projected along its axis onto the plate
	                // face plane.
	                aPointsColData.Clear();

	                Utils.isMainBeamRotated(MainBeam, SecBeam, out bool bIsWB, true);
	                if (!bIsWB)
	                {
		                pPt2 = csCutOut.Origin;
	                }
	                else
	                {
						double dfWeb1 = m_ProfilesData[0].tw;

						IPoint3d pBottomPt = MainBeam.PhysicalCSMid.Origin;
						IPoint3d pTopPt = MainBeam.PhysicalCSMid.Origin;

		                IVector3d vPerp = MainBeam.PhysicalCSMid.YAxis;
		                vPerp.Normalize();
		                vPerp.Multiply(dfWeb1 / 2.0);
		                pTopPt.Add(vPerp);
		                aPointsColData.Add(pTopPt);
		                vPerp.Normalize();
		                vPerp.Multiply(-dfWeb1 / 2.0);
		                pBottomPt.Add(vPerp);
		                aPointsColData.Add(pBottomPt);

		                Utils.SortPoints(ref aPointsColData, vPlNorm);
						pPt2 = aPointsColData[0];
	                }
	                IVector3d vTempNor = (IVector3d)new Vector3dClass();
	                vTempNor.setFrom(vPlNorm);
	                vTempNor.Normalize();
	                vTempNor.Multiply(dfPlThick + dfPlDist);
	                pPt2.Add(vTempNor);

	                //At flange direction, beam intersection with CTop Plane
	                IPlane pPlaneGenBody = (IPlane)new planeClass();
	                pPlaneGenBody.CreateFromPointAndNormal(pPt2, vPlNorm);
	                double dfH2Col = m_ProfilesData[1].H;
	                IPoint3d pBottomPt2 = SecBeam.PhysicalCSMid.Origin;
			        IPoint3d pTopPt2 = SecBeam.PhysicalCSMid.Origin;

			        vTempNor = SecBeam.PhysicalCSMid.ZAxis;
			        vTempNor.Normalize();
			        vTempNor.Multiply(dfH2Col / 2.0);
			        pTopPt2.Add(vTempNor);
			        pTopPt2.Project(pPlaneGenBody, SecBeam.PhysicalCSMid.XAxis);

			        vTempNor.Normalize();
			        vTempNor.Multiply(-dfH2Col / 2.0);
			        pBottomPt2.Add(vTempNor);
			        pBottomPt2.Project(pPlaneGenBody, SecBeam.PhysicalCSMid.XAxis);

			        aPointsColData.Clear();
			        aPointsColData.Add(pTopPt2);
			        aPointsColData.Add(pBottomPt2);
                }

                if (aPointsColData.Count > 0)
                {
	                Utils.SortPoints(ref aPointsColData, vPlTopDir);
	                IPoint3d pIntPt = aPointsColData[0];
	                //setup a reference plane for calculating projections...
	                IPlane pPlaneGenBody = (IPlane)new planeClass();
	                // Projects the secondary point onto planes through the main member point with
	                // the side normal and the plate normal, so the distance is measured along the
	                // top direction only.
	                pPlaneGenBody.CreateFromPointAndNormal(pPt3, vPlSideDir);
	                pIntPt.Project(pPlaneGenBody, vPlSideDir);
	                pPlaneGenBody.CreateFromPointAndNormal(pPt3, vPlNorm);
	                pIntPt.Project(pPlaneGenBody, vPlNorm);
                    dfDist = pPt3.DistanceTo(pIntPt);
                    IPoint3d pPomPt;
                    Utils.getHighestPt(pPt3, pIntPt, vPlTopDir, out pPomPt);
                    // The distance is made negative when getHighestPt returns the secondary point
                    // rather than the main member point.
                    if (Utils.Equals(pPomPt.x, pIntPt.x) && Utils.Equals(pPomPt.y, pIntPt.y) && Utils.Equals(pPomPt.z, pIntPt.z))
                    {
                        dfDist *= -1.0;
                    }
                }
            }
	        // Adds the plate's distance from the upper flange.
	        dfDist += dfDistFl_SEndPlate;
	        return dfDist;
        }
        #endregion Presizing

        #endregion JointSubltyCrossSectDesignProc
        }
}
