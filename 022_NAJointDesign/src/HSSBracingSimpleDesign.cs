using System;
using System.Runtime.InteropServices;
using AstSTEELAUTOMATIONLib;
using AstDocReport;

using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using System.Collections.Generic;
using System.Linq;
using JointDesignUtils;
using System.ComponentModel;

namespace NAJointDesign
{
    /// <summary>
    /// COM-visible design module that the host drives through the three implemented interfaces.
    /// Most calculation methods read m_joint.InputObjects[0] and [1], so Joint must be set and hold
    /// at least two beams before CheckJoint or PresizeJoint is called.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("1BE09E14-6153-4277-AD62-2B2A47D6A7C7")]
    public class HSSBracingSimpleDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        /// <summary>
        /// Formatter used for all report text. It is created anew in GenerateReportDescription and
        /// stays null until that method first runs, so GenericString must not be used before then.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString;

        /// <summary>
        /// Chooses which plate pairs with the sandwich plates in checkBolts, and which pattern
        /// builder presizeBolts calls: the gusset or the butt strap.
        /// </summary>
        public enum eCheckOn
        {
            kOnGusset = 0x1,
            kOnButtStrap = 0x2
        };

        /// <summary>
        /// Selects which weld computeWeldInfo measures and which chapter title presizeWeld uses.
        /// The values are plain identifiers, not combinable flags.
        /// </summary>
        public enum eCheckWeld
        {
            kGussetColumn = 0x1,
            kGussetEndPlate = 0x2,
            kEndPlateColumn = 0x3
        };

        /// <summary>
        /// kCheck marks the bolt checker as used for checking. kPresize also resets the report's
        /// connection-capacity values before each trial.
        /// </summary>
        public enum eVerificationType
        {
            kCheck = 0x1,
            kPresize = 0x2
        };

        /// <summary>
        /// Indices into m_Planes: the main member's face plane, then the two planes
        /// computeCSAndPlanes builds at the gusset's lower and upper sides. gussetBucklingLengths
        /// uses the literal indices 0 and 1, which must stay equal to kFace and kDown.
        /// </summary>
        public enum ePlanePoz
        {
            kFace = 0,
            kDown = 1,
            kUp = 2
        };

        /// <summary>
        /// Value snapshot of the joint parameters built by readFillerData and then
        /// readButStrapInfo. It is a struct: the check methods receive copies, while the presize
        /// methods take it by ref so that a grown bolt diameter or weld size carries over to later
        /// calls and load cases.
        /// </summary>
        private struct JointFillerData
        {
            public int nShape;
            public int nDistanceLayout;
            public int nOrientation;
            public double dThickness;
            public double dProjection1;
            public double dProjection2;
            public double dProjection3;
            public double dUpperWidth;
            public double dGussetHeight;

            public double dLowerWidth;
            public double dProjection;
            public int nBolt1CutBackLayout;
            public double dBolt1CutBack;
            public double dBolt1EdgeDistSandwich;
            public int nBolt1NoBoltsAlong;
            public double dBolt1IntermedDistAlong;
            public double dBolt1EdgeDistGusset;
            public double dBolt1EdgeDist;
            public int nBolt1NoBoltsOblong;

            public double dBolt1IntermedDistOblong;
            public int nNoBoltsOnSandwichPlate;
            public int nNoOfSandwichPlates;
            public double dSandwichThickness;
            public double dSandwichDistGussetBut;
            public double dSandwichEdgeDistBut;
            public double dSandwichIntermDist;
            public double dSandwichEdgeDistSandwich;
            public double dSandwichLength;
            public int nCreateButtStrap;

            public int nButtStrapType;
            public double dButtStrapThick;
            public double dButtStrapGap;
            public int nButtStrapCutBackLayout;
            public double dButtStrapCutBackValue;
            public int nButtStrapLengthLayout;
            public double dButtStrapSlotLength;
            public double dButtStrapTotalLength;
            public int nButtStrapWidthLayout;

            public double dButtStrapWidth;
            /// <summary>
            /// dButtStrapEdgeDistance and dButtStrapSlotLengthCalculated are not joint parameters.
            /// readButStrapInfo derives them, and only when a butt strap is created; otherwise both
            /// stay 0.
            /// </summary>
            public double dButtStrapEdgeDistance;
            public double dButtStrapSlotLengthCalculated;
            public double dBoltsDiameter;
            public string sBoltsStandard;
            public string sBoltsMaterial;
            public string sBoltsSet;
            /// <summary>
            /// computeWeldInfo uses dWeldColumnGusset as the weld size for every weld kind, and
            /// presizeWeld grows this field no matter which weld it sizes.
            /// </summary>
            public double dWeldColumnGusset;
            public double dWeldBaseGusset;
            public double dWeldButDiag;
            public int nStiffener;

            public double dStiffenerThickness;
            public double dStiffener1Width;
            public double dStiffener2Width;
            public int nCreateEndPlate;
            public double dEndPlateThickness;
            public int nEndPlateWidthLayout;
            public double dEndPlateWidth;
            public double dEndPlateWidthOffset1;
            public double dEndPlateWidthOffset2;
            public int nEndPlateHeightLayout;

            public double dEndPlateHeight;
            public double dEndPlateHeightOffset1;
            public double dEndPlateHeightOffset2;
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
            public double dBoltsDiameterEndPlate;
            public string sBoltsStandardEndPlate;
            public string sBoltsMaterialEndPlate;
            public string sBoltsSetEndPlate;
            public int SlottedParts;
            public int nSlotDirection;
            public double dSlotOffset;
            public double dSlotLength;
        };

        /// <summary>
        /// Host-supplied joint. It holds the input beams, created objects, parameters and module
        /// data that every calculation reads and the presize methods write back to.
        /// </summary>
        StressModuleJoint m_joint = null;

        /// <summary>
        /// Dialogs created by the Get*Page methods and disposed by the Free* methods. Their window
        /// handles are handed to the host inside RulePage objects.
        /// </summary>
        NAStandardDlg m_pSettingsPage = null;
        TorsorsDlg m_pTorsorsPage = null;
        SimpleTorsorsDlg m_SimpleTorsorsPage = null;

        private NAStandard m_NAStandard;
        private DesignSystem m_DesignSystem;
        private eBoltThreadCondition m_BoltThreadCondition;
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private eDisplayOptions m_DisplayOptions;
        /// <summary>
        /// Passed straight to BoltStrengthCheck.UseElasticMethod. setDefaultValues fills it from
        /// configuration and then from module data.
        /// </summary>
        private int m_nBoltCheckMethod = 0;
        /// <summary>
        /// Weld electrode value used by the weld checks and by presizeWeld's thickness estimate.
        /// setDefaultValues overwrites it from the WeldElectrode setting before any check runs.
        /// </summary>
        private double m_dfFEXX = 413.685;

        /// <summary>
        /// Plate materials. setDefaultValues resets each one to the default material, and only in
        /// checking mode replaces it with the material of the first created object whose role name
        /// matches.
        /// </summary>
        private Material m_SandwichMaterial;
        private Material m_GussetMaterial;
        private Material m_ButtStrapMaterial;
        private Material m_EndPlateMaterial;
        private int m_nRecalculateSimpleMaxTorsor;

        private int m_nDefaultUniformLoad;
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfMPlastic;
        private double m_dfMElastic;
        private double m_dfVR;

        /// <summary>
        /// Per-load-case inputs, all indexed alike by case number. setDefaultValues replaces the
        /// arrays, so their lengths follow m_sCaseName: one entry for automatic values, or one per
        /// loading case.
        /// </summary>
        private string[] m_sCaseName = new string[1];
        private double[] m_dfM = new double[1];
        private double[] m_dfV = new double[1];
        private double[] m_dfP = new double[1];
        private double[] m_dfP_proj = new double[1];
        private double[] m_dfV_proj = new double[1];

        /// <summary>
        /// Forces at the gusset edge, filled by computeGussetEdgeForces. The b arrays pair the
        /// moment with the vertical part and the c arrays pair it with the horizontal part. The
        /// weld and end-plate checks read only the c arrays.
        /// </summary>
        private double[] m_dVb = new double[1];
        private double[] m_dHb = new double[1];
        private double[] m_dMb = new double[1];
        private double[] m_dVc = new double[1];
        private double[] m_dHc = new double[1];
        private double[] m_dMc = new double[1];

        /// <summary>
        /// Joint coordinate system, overwritten by computeCSAndPlanes. Its origin lies on the brace
        /// axis at the gusset bolt pattern's start and its X axis is the brace direction.
        /// </summary>
        private ICS3d m_CSJoint = (ICS3d)new DSCGEOMCOMLib.CS3dClass();
        /// <summary>
        /// Three planes indexed by ePlanePoz. The face plane comes from Utils.getBeamFacePlane; the
        /// kDown and kUp planes are built by computeCSAndPlanes.
        /// </summary>
        private IPlane[] m_Planes = new IPlane[3];
        /// <summary>
        /// Weld sizes listed in the report summary. GenerateReportDescription clears the list per
        /// run; checkWeld and presizeWeld add entries only for the first load case, so each weld
        /// appears once.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness = new List<WeldInfo>();
        /// <summary>
        /// Two entries set by setDefaultValues: [0] for the main member, taken at the members'
        /// intersection point, and [1] for the brace, taken at the origin of its cut coordinate
        /// system.
        /// </summary>
        private ProfileData[] m_ProfilesData;

        public HSSBracingSimpleDesign()
        {

        }
        ~HSSBracingSimpleDesign()
        {
        }

        /// <summary>
        /// Must be assigned before any calculation or page method. Apart from
        /// InitializeDesignModuleData, the methods dereference m_joint without a null check.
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
           /* Check if the joint can be generated taking into account the Standard defined on the joint */
            return true;
        }


        public eJointStatus ExportJoint()
        {
            /* Calculation of joint information to export (not implemented) */
            return eJointStatus.kNoModified;
        }


        /// <summary>
        /// The null guard lets the host call this before a joint is attached without reaching
        /// Utils.
        /// </summary>
        public void InitializeDesignModuleData()
        {
          /*  To be initialized after the opening of a *.cnc file */
            if (m_joint == null)
                return;
            Utils.InitializeNAJointDesignData(m_joint, this);
        }
        /// <summary>
        /// Disposing and then nulling each page makes a second call do nothing. The simple torsors
        /// page is released separately by FreeUserTorsorsPage.
        /// </summary>
        public void FreeUserPages()
        {
          /*  To be freed after the save button is clicked, this should avoid the user closing the dialog without saving the data */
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
          /*  To be freed after the save button is clicked, this should avoid the user closing the dialog without saving the data */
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
            return "";
        }

        public string GetImportName()
        {
            return "";
        }

        /// <summary>
        /// The quick report is always the .txt file. Otherwise the stored ReportFormat setting
        /// picks the extension (0 gives RTF, any other value HTML), and the choice is also cached
        /// in m_DetailedReportFormat.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
            {
                return m_joint.GetModuleOutputFileName(this) + ".txt";
            }
            else
            {
                int reportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
                if (reportFormat == 0)
                {
                    m_DetailedReportFormat = eDetailedReportFormat.keRTFReport;
                    return m_joint.GetModuleOutputFileName(this) + ".rtf";
                }
                else
                {
                    m_DetailedReportFormat = eDetailedReportFormat.keHTMLReport;
                    return m_joint.GetModuleOutputFileName(this) + ".html";
                }
           }
        }

        /// <summary>
        /// Check and presize are always offered; import and export never are. Load cases can be
        /// used only when the stored AutomaticValues is 0. If reading or casting that value throws,
        /// load cases are reported as available and AutomaticValues is stored as 1.
        /// </summary>
        public void GetProcessingModes(out bool bCheckAvailable, out bool bPresizeAvailable, out bool bImportAvailable, out bool bExportAvailable, out bool bUseLoadCasesAvailable)
        {
            bCheckAvailable = true;
            bPresizeAvailable = true;
            bImportAvailable = false;
            bExportAvailable = false;
            try
            {
                bUseLoadCasesAvailable = ((int)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues")) == 0;
            }
            catch (Exception ex)
            {
                bUseLoadCasesAvailable = true;
                Joint.SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");                
            }
            
        }

        /// <summary>
        /// The dialog is given this module through setJoint, and its window handle is wrapped in a
        /// new RulePage. The page object stays referenced in m_pTorsorsPage until FreeUserPages
        /// disposes it.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {
          /*  The page number returned here will be the tag of the menu option */
            m_pTorsorsPage = new TorsorsDlg(true, true);
            m_pTorsorsPage.setJoint(this);

            RulePage  page = m_joint.CreateRulePage();
            page.title = 88136;
            page.hWnd = m_pTorsorsPage.Handle.ToInt32();
            pagesRet.Add(page);
        }

        /// <summary>
        /// The same prompt number serves as both the sheet prompt and the page title.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {
          /*  The page number returned here will be the tag of the menu option */
            pPropSheetData.SheetPrompt = 88140;
        
            m_pSettingsPage = new NAStandardDlg(true);
            m_pSettingsPage.setJoint(this);
            RulePage page = m_joint.CreateRulePage();
            page.title = 88140;
            page.hWnd = m_pSettingsPage.Handle.ToInt32();
            pagesSettingsRet.Add(page);
        }

        /// <summary>
        /// Unlike the other page methods, this one fills the RulePage supplied by the host instead
        /// of adding a new one to an array.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            /*  Torsors Page */
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(true, true);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();
        }
        public eJointStatus ImportJoint()
        {
            /* Information import (not implemented) */
            return eJointStatus.kNoModified;
        }

        /// <summary>
        /// Creates the report and the shared unit formatter, clears the weld-size list, and sets
        /// the subtitle from m_NAStandard. It must therefore run after setDefaultValues has chosen
        /// the standard.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {
          /*  Set the report name and its description */
            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            // Without this clear, weld sizes recorded by an earlier run on this instance would
            // reappear in the summary.
            m_WeldsThickness.Clear();
            Report.Name = Prompts.Instance["HSSBracingSimple_ReportTitle"];
            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            if (m_NAStandard == NAStandard.kLRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];            
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];
            Report.AddDescription(Prompts.Instance["HSSBracingSimple_ReportTitle"] + " " + Prompts.Instance["Description"]);
            return Report;
        }

        /// <summary>
        /// Runs the full check with the geometry and materials already in the model and writes the
        /// reports. The returned status combines every check of every load case. It returns
        /// kNoModified, without writing reports, when the input-force check rejects the loads.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus nStatus = eJointStatus.kNoModified;
            bool bShowLoadCaseName;
            // Must come first: it fills the force arrays, profile data, materials, standard and
            // report formats that every later step reads. Passing true takes the plate materials
            // from the created objects.
            setDefaultValues(true, out bShowLoadCaseName);

            JointDesignReport Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string> { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);

            // An early return here leaves the report unwritten, so the previous report files stay
            // as they were.
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.kNoModified;

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAHSSBracingSimple_NSAModule");

            // readButStrapInfo depends on values set by readFillerData and on m_ProfilesData, so
            // the two must run in this order and after setDefaultValues.
            JointFillerData joint = new JointFillerData();
            readFillerData(ref joint);
            readButStrapInfo(ref joint);

            RectangularBoltPattern BoltPatternOnGusset;
            getBoltPatternOnGusset(ref joint, out BoltPatternOnGusset);

            RectangularBoltPattern BoltPatternOnButtStrap;
            getBoltPatternOnButtStrap(ref joint, out BoltPatternOnButtStrap);

            // Builds m_CSJoint and m_Planes from the gusset pattern. computeGussetEdgeForces and
            // the gusset buckling lengths in checkPlates both read them, so this call must stay
            // before both.
            computeCSAndPlanes(joint, BoltPatternOnGusset);
            computeGussetEdgeForces();
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));
                // Gusset bolts are checked only when both bolt counts are non-zero. Butt-strap
                // bolts are checked only when, in addition, no bolts are placed on the sandwich
                // plate.
                if (joint.nBolt1NoBoltsOblong != 0 && joint.nBolt1NoBoltsAlong != 0)
                {
                    nStatus |= checkBolts(joint, Report, BoltPatternOnGusset, eCheckOn.kOnGusset, eVerificationType.kCheck, i);
                }
                if (joint.nBolt1NoBoltsOblong != 0 && joint.nBolt1NoBoltsAlong != 0 && joint.nNoBoltsOnSandwichPlate == 0)
                {
                    nStatus |= checkBolts(joint, Report, BoltPatternOnButtStrap, eCheckOn.kOnButtStrap, eVerificationType.kCheck, i);
                }
                // The brace and plate checks run for every case regardless of the bolt results;
                // each outcome is merged into nStatus with |=.
                nStatus |= checkBrace(joint, Report, i);

                nStatus |= checkPlates(joint, BoltPatternOnGusset, BoltPatternOnButtStrap, Report, i);

                // nCreateEndPlate selects the connection to the main member: 0 is a gusset welded
                // directly, 1 is a welded end plate (two welds), 2 is a bolted end plate plus its
                // weld to the gusset. Any other value adds no column-side checks.
                switch (joint.nCreateEndPlate)
                {
                    case 0:
                        Report.AddChapter(Prompts.Instance["JCheck_WeldOnColumnGusset"]);
                        nStatus |= checkWeld(joint, Report, eCheckWeld.kGussetColumn, i);
                        break;
                    case 1:
                        Report.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
                        nStatus |= checkWeld(joint, Report, eCheckWeld.kEndPlateColumn, i);
                        Report.AddChapter(Prompts.Instance["JCheck_ColumnGuss2"]);
                        nStatus |= checkWeld(joint, Report, eCheckWeld.kGussetEndPlate, i);
                        break;
                    // The bolted end plate gets bolt, plate-shear and gusset-weld checks. The left
                    // and right offsets returned by getBoltPatternOnEndPlate feed the moment bolt
                    // checker.
                    case 2:
                        RectangularBoltPattern BoltPattern2 = new RectangularBoltPattern(m_DesignSystem, 0, 0, 0d, 2);
                        double dLeftOffset = 0, dRightOffset = 0;

                        getBoltPatternOnEndPlate(ref joint, out BoltPattern2, out dLeftOffset, out dRightOffset);
                        Report.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
                        nStatus |= checkBoltsOnColumn(joint, Report, BoltPattern2, dLeftOffset, dRightOffset, i);
                        nStatus |= checkPlateOnColumn(joint, Report, BoltPattern2, false, i);
                        Report.AddChapter(Prompts.Instance["JCheck_ColumnGuss2"]);
                        nStatus |= checkWeld(joint, Report, eCheckWeld.kGussetEndPlate, i);
                        break;
                }

            }

           /* sets the table with the parameters for the Joint Summary */
          
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            // The capacity summary and weld sizes are added after the load-case loop, so they
            // reflect everything gathered during all cases.
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, nStatus);


            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            // Both files are always written: a conclusion or short report as .txt, then a detailed
            // report as RTF or HTML, named from the joint's module output file name.
            if (m_ConclusionReportFormat == eTextReportFormat.keTextReport)
            {
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }
            else
            {
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }

            if (m_DetailedReportFormat == eDetailedReportFormat.keRTFReport)
            {
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            }
            else
            {
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            }

           return nStatus;
        }

        /// <summary>
        /// Presizes the bolt diameters and weld sizes and writes the accepted values back to the
        /// joint parameters. The plate and brace checks run as in CheckJoint. Fewer than two input
        /// objects returns kNoModified at once.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus nStatus = eJointStatus.kCheckPassed;
            if ((int)m_joint.InputObjects.Count < 2)
                return eJointStatus.kNoModified;

            bool bShowLoadCaseName;
            // false keeps the default plate materials instead of reading them from created
            // objects.
            setDefaultValues(false, out bShowLoadCaseName);
            JointDesignReport Report = GenerateReportDescription();

            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string> { AstCrtlDb.Instance.readUPS_PRP(130001), AstCrtlDb.Instance.readUPS_PRP(96842) });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);

            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.kNoModified;

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAHSSBracingSimple_NSAModule");

            JointFillerData joint = new JointFillerData();
            readFillerData(ref joint);
            readButStrapInfo(ref joint);
            // Rereads the bolt diameter, standard, material and set after marking them as
            // situation parameters. Presizing therefore starts from those values rather than the
            // ones readFillerData read.
            setSituationPresizeValues(ref joint);

            RectangularBoltPattern BoltPatternOnGusset;
            getBoltPatternOnGusset(ref joint, out BoltPatternOnGusset);

            RectangularBoltPattern BoltPatternOnButtStrap;
            getBoltPatternOnButtStrap(ref joint, out BoltPatternOnButtStrap);

            computeCSAndPlanes(joint, BoltPatternOnGusset);
            computeGussetEdgeForces();
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[i]));

                if (joint.nBolt1NoBoltsOblong != 0 && joint.nBolt1NoBoltsAlong != 0)
                {
                    // The pattern is passed by ref, so the plate checks below run on the presized
                    // pattern. Because joint is also by ref, a diameter found for the gusset is
                    // the starting diameter for the butt-strap call and for later load cases.
                    nStatus |= presizeBolts(ref joint, Report, ref BoltPatternOnGusset, eCheckOn.kOnGusset, i);
                }
                if (joint.nBolt1NoBoltsOblong != 0 && joint.nBolt1NoBoltsAlong != 0 && joint.nNoBoltsOnSandwichPlate == 0)
                {
                    nStatus |= presizeBolts(ref joint, Report, ref BoltPatternOnButtStrap, eCheckOn.kOnButtStrap, i);
                }
                nStatus |= checkBrace(joint, Report, i);
                nStatus |= checkPlates(joint, BoltPatternOnGusset, BoltPatternOnButtStrap, Report, i);

                // Unlike CheckJoint, no chapter is added here, because presizeWeld and
                // presizeBoltsOnColumn add their own final chapter to the report.
                switch (joint.nCreateEndPlate)
                {
                    case 0:
                        nStatus |= presizeWeld(ref joint, Report, eCheckWeld.kGussetColumn, i);
                        break;
                    case 1:
                        nStatus |= presizeWeld(ref joint, Report, eCheckWeld.kEndPlateColumn, i);
                        nStatus |= presizeWeld(ref joint, Report, eCheckWeld.kGussetEndPlate, i);
                        break;
                    case 2:
                        RectangularBoltPattern BoltPattern2 = new RectangularBoltPattern(m_DesignSystem, 0, 0, 0d, 2);
                        double dLeftOffset = 0, dRightOffset = 0;

                        getBoltPatternOnEndPlate(ref joint, out BoltPattern2, out dLeftOffset, out dRightOffset);
                        nStatus |= presizeBoltsOnColumn(ref joint, Report, ref BoltPattern2, i);
                        nStatus |= checkPlateOnColumn(joint, Report, BoltPattern2, false, i);
                        nStatus |= presizeWeld(ref joint, Report, eCheckWeld.kGussetEndPlate, i);
                        break;
                }

            }

            /* sets the table with the parameters for the Joint Summary */
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);

            UtilsBase.addConclusion(Report, nStatus);

            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            if (m_ConclusionReportFormat == eTextReportFormat.keTextReport)
            {
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }
            else
            {
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            }

            if (m_DetailedReportFormat == eDetailedReportFormat.keRTFReport)
            {
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            }
            else
            {
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");
            }

          return nStatus;
        }

        /// <summary>
        /// Shows the parameters dialog modally; bReadOnly is passed to the dialog through setJoint.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            HSSBracingSimpleParametersDlg dlg = new HSSBracingSimpleParametersDlg();
            dlg.setJoint(this, bReadOnly);

            dlg.ShowDialog();
        }
        /// <summary>
        /// Null until GenerateReportDescription has run.
        /// </summary>
        private UnitFormattableString GenericString
        {
            get
            {
                return m_UnitFormattableString;
            }
        }

        /// <summary>
        /// Only stored here; this class does not read the value.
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
        /// Checks one bolt group for a load case. For kOnGusset the first connected part is the
        /// gusset, otherwise the butt strap; the sandwich plate is always the second. The result is
        /// kCheckError when the checker does not return kOk.
        /// </summary>
        private eJointStatus checkBolts(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern, eCheckOn nCheckOn, eVerificationType verificationType, int nTorsorsIndex)
        {
            double[] dMaterialsTensileStrength = new double[2], dMaterialsThickness = new double[2];
            if (nCheckOn == eCheckOn.kOnGusset)
            {
                Report.AddChapter(Prompts.Instance["JCheck_BoltsOnGusset"]);
                if (verificationType == eVerificationType.kPresize)
                {
                    Report.ConnectionCapacity.resetValues();
                }
                dMaterialsThickness[0] = fillerData.dThickness;
                dMaterialsTensileStrength[0] = m_GussetMaterial.Fu;
            }
            else
            {
                Report.AddChapter(Prompts.Instance["JCheck_BoltsOnButtStrapPlate"]);
                if (verificationType == eVerificationType.kPresize)
                {
                    Report.ConnectionCapacity.resetValues();
                }
                dMaterialsThickness[0] = fillerData.dButtStrapThick;
                dMaterialsTensileStrength[0] = m_ButtStrapMaterial.Fu;
            }
            // Index 1 always describes the sandwich plate, whichever plate sits at index 0.
            dMaterialsThickness[1] = fillerData.dSandwichThickness;
            dMaterialsTensileStrength[1] = m_SandwichMaterial.Fu;

            BoltStrengthCheck BSC_Gusset = new BoltStrengthCheck(NAJoints.HSSBracingSimple, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, dMaterialsTensileStrength, dMaterialsThickness, false, 0.0d);

            if(verificationType == eVerificationType.kCheck)
                BSC_Gusset.UsedForChecking = true;
            else
                BSC_Gusset.UsedForChecking = false;

            BSC_Gusset.BoltStandard = fillerData.sBoltsStandard;
            BSC_Gusset.ThreadCondition = m_BoltThreadCondition;
            BSC_Gusset.BoltMaterial = fillerData.sBoltsMaterial;
            BSC_Gusset.UseElasticMethod = m_nBoltCheckMethod;

            // With two sandwich plates the checker counts two identical connected objects; any
            // other plate count is treated as one.
            if (fillerData.nNoOfSandwichPlates == 2)
            {
                BSC_Gusset.NumberOfIdenticalConnObjs = 2;
            }
            else
            {
                BSC_Gusset.NumberOfIdenticalConnObjs = 1;
            }
            if (nCheckOn == eCheckOn.kOnGusset)
            {
                BSC_Gusset.HSSJointCheck = NAUtils.kGussetPlate | NAUtils.kSandwichPlate;
            }
            else
            {
                BSC_Gusset.HSSJointCheck = NAUtils.kButtStrapPlate | NAUtils.kSandwichPlate;           
            }

            // A load of zero or a negative P (within Utils.Equals tolerance) marks the case as
            // shear only. The Check call below still receives the absolute values.
            if (m_dfP[nTorsorsIndex] < 0 || Utils.Equals(m_dfP[nTorsorsIndex], 0d))
            {
                BSC_Gusset.OnlyShearForceExists = true;
            }

            // P and its projection are passed as absolute values, while both shear values keep
            // their sign.
            if (BSC_Gusset.Check(Math.Abs(m_dfP[nTorsorsIndex]), Math.Abs(m_dfP_proj[nTorsorsIndex]), m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) != CheckState.kOk)
                return eJointStatus.kCheckError;

            return eJointStatus.kCheckPassed;
        }

        /// <summary>
        /// Checks the brace for the absolute axial load of the case, using the brace profile data,
        /// the butt-strap gap and thickness, and the calculated slot length. The slot length is 0
        /// unless readButStrapInfo ran with a butt strap created.
        /// </summary>
        private eJointStatus checkBrace(JointFillerData fillerData, JointDesignReport Report, int nTorsorsIndex)
        {
            IBeam MainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam BraceBeam = (IBeam)m_joint.InputObjects[1];
            Report.AddChapter(Prompts.Instance["JCheck_BraceTensionStrength"]);

            BraceStrengthCheck BraceStrCheck = new BraceStrengthCheck(NAJoints.HSSBracingSimple, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, null, m_ProfilesData[1], m_ProfilesData[1].Material);

            bool bRotated;
            // The argument order puts the brace first here, unlike the end-plate methods, which
            // put the main member first.
            Utils.isMainBeamRotated(BraceBeam, MainBeam, out bRotated, true);
            BraceStrCheck.BraceIsRotated = bRotated;

            BraceStrCheck.SectionalArea = m_ProfilesData[1].SectionalArea;
            BraceStrCheck.Gap = fillerData.dButtStrapGap;
            BraceStrCheck.ButtStrapPlateThick = fillerData.dButtStrapThick;
            BraceStrCheck.LengthOfConnection = fillerData.dButtStrapSlotLengthCalculated;
            // A brace whose section shape is "D" or "O" is checked as round; every other shape is
            // checked as rectangular.
            if (m_ProfilesData[1].SectionShape == "D" || m_ProfilesData[1].SectionShape == "O")
            {
                BraceStrCheck.BraceSectionType = NAUtils.SectionType.kRoundSections;
            }
            else
            {
                BraceStrCheck.BraceSectionType = NAUtils.SectionType.kRectangularSection;
            }


            if (BraceStrCheck.Check(Math.Abs(m_dfP[nTorsorsIndex])) != CheckState.kOk)
                return eJointStatus.kCheckError;

            return eJointStatus.kCheckPassed;
        }

        /// <summary>
        /// Runs three plate checks in order (butt strap, sandwich, gusset) and ORs their results.
        /// All three are always evaluated, so every chapter appears in the report even after a
        /// failure.
        /// </summary>
        private eJointStatus checkPlates(JointFillerData fillerData, RectangularBoltPattern BoltPatternOnGusset, RectangularBoltPattern BoltPatternOnButtStrap,
                                         JointDesignReport Report, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.kCheckPassed;
            
            HSSPlateStrengthCheck ButtStrapCheck = new HSSPlateStrengthCheck(NAJoints.HSSBracingSimple, HSSPlateStrengthCheck.CheckOn.kButtStrapPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPatternOnButtStrap, m_ButtStrapMaterial);
            ButtStrapCheck.PlateThickness = fillerData.dButtStrapThick;
            ButtStrapCheck.PlateWidth = fillerData.dButtStrapWidth;
            nStatus |= (ButtStrapCheck.Check(Math.Abs(m_dfP[nTorsorsIndex])) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;

            HSSPlateStrengthCheck SandwichPlateCheck = new HSSPlateStrengthCheck(NAJoints.HSSBracingSimple, HSSPlateStrengthCheck.CheckOn.kSandwichPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPatternOnGusset, m_SandwichMaterial);
            SandwichPlateCheck.PlateThickness = fillerData.dSandwichThickness;
            // Both the sandwich and the gusset checks use the gusset bolt pattern's total vertical
            // length as the plate width.
            SandwichPlateCheck.PlateWidth = BoltPatternOnGusset.TotalVerticalLength;
            nStatus |= (SandwichPlateCheck.Check(Math.Abs(m_dfP[nTorsorsIndex])) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;

            HSSPlateStrengthCheck GussetPlateCheck = new HSSPlateStrengthCheck(NAJoints.HSSBracingSimple, HSSPlateStrengthCheck.CheckOn.kGussetPlate, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPatternOnGusset, m_GussetMaterial);
            GussetPlateCheck.PlateThickness = fillerData.dThickness;
            GussetPlateCheck.PlateWidth = BoltPatternOnGusset.TotalVerticalLength;
            GussetPlateCheck.Stiffener1Width = fillerData.dStiffener1Width;
            GussetPlateCheck.Stiffener2Width = fillerData.dStiffener2Width;
            GussetPlateCheck.StiffenerThickness = fillerData.dStiffenerThickness;

            double dL1,dL2,dL3;
            // The buckling lengths need m_CSJoint and m_Planes, so computeCSAndPlanes must already
            // have run.
            gussetBucklingLengths(fillerData, BoltPatternOnGusset, out dL1, out dL2,out dL3);

            GussetPlateCheck.L1 = dL1;
            GussetPlateCheck.L2 = dL2;
            GussetPlateCheck.L3 = dL3;
            // The gusset check receives the signed P, while the other two plate checks receive its
            // absolute value.
            nStatus |= (GussetPlateCheck.Check(m_dfP[nTorsorsIndex]) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;
            return nStatus;
        }

        /// <summary>
        /// Checks one weld for a load case: minimum size, maximum size and elastic strength under
        /// the gusset-edge forces Hc, Vc and Mc. Each result is OR-merged into the status.
        /// </summary>
        private eJointStatus checkWeld(JointFillerData fillerData, JointDesignReport Report, eCheckWeld nCheckWeld, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.kCheckPassed;
            double dWeldLength, dWeldThickness;
            double[] ConnObjsThicks;
            double[] ConnObjTensileStrength;

            computeWeldInfo(fillerData, nCheckWeld, out dWeldLength, out dWeldThickness, out ConnObjsThicks, out ConnObjTensileStrength);

            int iCondSitu = 2;

            // The checker is built with fillerData.dWeldColumnGusset as the weld size. When
            // presizeWeld changes that field, the next checkWeld call sees the new size.
            WeldStrengthCheck weldStrCheck = new WeldStrengthCheck(NAJoints.HSSBracingSimple, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, dWeldLength, fillerData.dWeldColumnGusset, m_dfFEXX, iCondSitu, ConnObjsThicks, ConnObjTensileStrength, false);

            nStatus |= (weldStrCheck.CheckMinWeldSize() == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;
            nStatus |= (weldStrCheck.CheckMaxWeldSize() == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;
            nStatus |= (weldStrCheck.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;

            // Weld sizes are recorded only for the first load case, so the summary lists each weld
            // once whatever the number of cases. presizeWeld later removes the entries its trial
            // checks add.
            if(nTorsorsIndex == 0)
            {
                switch (nCheckWeld)
                {
                    case eCheckWeld.kEndPlateColumn:
                        m_WeldsThickness.Add(new WeldInfo { Name = "", Thickness = dWeldThickness });
                        break;
                    case eCheckWeld.kGussetColumn:
                        m_WeldsThickness.Add(new WeldInfo { Name = "", Thickness = dWeldThickness });
                        break;
                    case eCheckWeld.kGussetEndPlate:
                        m_WeldsThickness.Add(new WeldInfo { Name = "", Thickness = dWeldThickness });
                        break;
                }
            }

            return nStatus;
        }

        /// <summary>
        /// Checks the bolts joining the end plate to the main member. BoltStrCheck1 handles the
        /// general conditions and bearing; BoltStrCheck2 handles the moment end-plate check.
        /// Connected parts are the end plate and the main profile.
        /// </summary>
        private eJointStatus checkBoltsOnColumn(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern, double dLeftOffset, double dRightOffset, int nTorsorsIndex)
        {
            IBeam MainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam SecBeam = (IBeam)m_joint.InputObjects[1];

            // Check Bolts Endplate Column

            double[] dMaterialsTensileStrength = new double[2], dMaterialsThickness = new double[2];
            dMaterialsTensileStrength[0] = m_EndPlateMaterial.Fu;
            dMaterialsTensileStrength[1] = m_ProfilesData[0].Material.Fu;
 
            bool bRotatedBeam;
            Utils.isMainBeamRotated(MainBeam, SecBeam, out bRotatedBeam, true);
            dMaterialsThickness[0] = fillerData.dEndPlateThickness;
            // The main member's thickness is its profile tf when it is not rotated relative to the
            // brace, otherwise its tw.
            if (!bRotatedBeam)
            {
                dMaterialsThickness[1] = m_ProfilesData[0].tf;
            }
            else
            {
                dMaterialsThickness[1] = m_ProfilesData[0].tw;
            }

            double dfDistBtwWeightCenters;
            int nNumberOfMomentCapableBolts;
            int nNumberOfShearCapableBolts;

            // Splits the bolt rows into a moment group and a shear group and measures the distance
            // between their centroids; see getBoltData4ColumnFlange.
            getBoltData4ColumnFlange(BoltPattern, out dfDistBtwWeightCenters,out nNumberOfMomentCapableBolts, out nNumberOfShearCapableBolts);

            BoltStrengthCheck_MomentEndPlate BoltStrCheck2 = new BoltStrengthCheck_MomentEndPlate(NAJoints.HSSBracingSimple, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, dMaterialsThickness, dfDistBtwWeightCenters, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, 0.0d, !bRotatedBeam);

            BoltStrCheck2.BoltStandard = fillerData.sBoltsStandardEndPlate;
            BoltStrCheck2.BoltMaterial = fillerData.sBoltsMaterialEndPlate;
            BoltStrCheck2.SecBeamWidth = m_ProfilesData[1].W;
            BoltStrCheck2.BoltHorizontalRightOffset[1] = dRightOffset;
            BoltStrCheck2.BoltHorizontalLeftOffset[1] = dLeftOffset;

            // Check Bolts Column
            BoltStrengthCheck BoltStrCheck1 = new BoltStrengthCheck(NAJoints.HSSBracingSimple, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, dMaterialsTensileStrength, dMaterialsThickness, true, 0.0d);

            // This second checker works on the same pattern and thicknesses. Its offsets are
            // zeroed, while BoltStrCheck2 receives the end-plate overhangs.
            BoltStrCheck1.HSSJointCheck = NAUtils.kEndPlate | NAUtils.kBeam;
            BoltStrCheck1.NumberOfIdenticalConnObjs = 1;

            BoltStrCheck1.BoltVerticalTopOffset[0] = 0.0d;
            BoltStrCheck1.BoltVerticalTopOffset[1] = 0.0d;
            BoltStrCheck1.BoltHorizontalLeftOffset[0] = 0.0d;
            BoltStrCheck1.BoltHorizontalLeftOffset[1] = 0.0d;

            BoltStrCheck1.ThreadCondition = m_BoltThreadCondition;
            BoltStrCheck1.BoltStandard = fillerData.sBoltsStandardEndPlate;
            BoltStrCheck1.BoltMaterial = fillerData.sBoltsMaterialEndPlate;

            eJointStatus nStatus = eJointStatus.kCheckPassed;
            // All three checks always run. The moment check uses the case's M from m_dfM, while
            // both checkers take the gusset-edge forces Hc and Vc.
            nStatus |= (BoltStrCheck1.VerifyConditions() == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;
            nStatus |= (BoltStrCheck2.Check(m_dfM[nTorsorsIndex], m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;
            nStatus |= (BoltStrCheck1.BoltBearingVerification(m_dVc[nTorsorsIndex], 0.0d, m_dHc[nTorsorsIndex],m_dVc[nTorsorsIndex],m_dVc[nTorsorsIndex]) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;

            return nStatus;
        }

        /// <summary>
        /// Checks the shear strength of the end plate as sub-sections under Vc. The plate height is
        /// the bolt pattern's total vertical length for a bolted end plate; otherwise it comes from
        /// the height layout. Both callers pass bWeldedAtMain as false, so the checker receives
        /// true.
        /// </summary>
        private eJointStatus checkPlateOnColumn(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bWeldedAtMain, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.kCheckPassed;
            double dWidth = 0, dHeight = 0;

            IBeam MainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam SecBeam = (IBeam)m_joint.InputObjects[1];

            // Layout 0 uses the gusset height, 1 the stored end plate height, and any other value
            // the gusset height plus both offsets. For example 225 + 10 + 15 = 250.
            if (fillerData.nCreateEndPlate == 2)
            {
                dHeight = BoltPattern.TotalVerticalLength;
            }
            else
            {
                switch (fillerData.nEndPlateHeightLayout)
                {
                    case 0:
                        dHeight = fillerData.dGussetHeight;
                        break;
                    case 1:
                        dHeight = fillerData.dEndPlateHeight;
                        break;
                    default:
                        dHeight = fillerData.dGussetHeight + fillerData.dEndPlateHeightOffset1 + fillerData.dEndPlateHeightOffset2;
                        break;
                }
            }

            // end plate shear web
            bool bRotated;
            double dLowerWeldToPlateWidth;
            Utils.isMainBeamRotated(MainBeam, SecBeam, out bRotated, true);
            // The width passed on is the main profile's H when not rotated, otherwise its W. This
            // is the reverse of the choice getBoltPatternOnEndPlate makes.
            if (!bRotated)
            {
               dLowerWeldToPlateWidth = m_ProfilesData[0].H;
            }
            else
            {
               dLowerWeldToPlateWidth = m_ProfilesData[0].W;
            }

            Report.AddSection(Prompts.Instance["JCheck_ShearStrengthOfThePlate"]);
            // Combines the end plate's Fu with the gusset material's Fy.
            AngleStrengthCheck SubSectionCheck1 = new AngleStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, fillerData.dEndPlateThickness,
                                                                          dLowerWeldToPlateWidth, !(bWeldedAtMain), dHeight, m_EndPlateMaterial.Fu, m_GussetMaterial.Fy, true);

            SubSectionCheck1.NumberOfIdenticalConnObjs = 1;
            SubSectionCheck1.UseSubSections = true;
            nStatus |= (SubSectionCheck1.Check(m_dVc[nTorsorsIndex]) == CheckState.kOk) ? eJointStatus.kCheckPassed : eJointStatus.kCheckError;
            return nStatus;
        }

        /// <summary>
        /// Grows the bolt diameter until the bolt check passes or no larger diameter is available.
        /// The diameter found (or the initial one, if none passed) is written to the BoltsDiameter
        /// joint parameter and kept in fillerData. Trial output goes to a scratch report, and only
        /// the final chapter is moved into Report.
        /// </summary>
        private eJointStatus presizeBolts(ref JointFillerData fillerData, JointDesignReport Report, ref RectangularBoltPattern BoltPattern, eCheckOn nCheckOn, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.kCheckError;
            double dInitialBoltDiam = fillerData.dBoltsDiameter;
            bool bRecalculate = true;

            string sDesiredBoltStandard = fillerData.sBoltsStandard;
            string sDesiredBoltSet = fillerData.sBoltsSet;
            string sDesiredBoltMaterial = fillerData.sBoltsMaterial;

            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"];
            tempReport.AddLoadCase("");

            // nStatus starts as kCheckError, so the loop body always runs at least once.
            // bRecalculate comes from getNextAvailableBoltDiameter and ends the loop when it
            // reports false.
            while (nStatus != eJointStatus.kCheckPassed && bRecalculate)
            {
                if (nCheckOn == eCheckOn.kOnGusset)
                {
                    getBoltPatternOnGusset(ref fillerData, out BoltPattern);
                }
                else
                {
                    getBoltPatternOnButtStrap(ref fillerData, out BoltPattern);
                }

                nStatus = checkBolts(fillerData, tempReport, BoltPattern, nCheckOn, eVerificationType.kPresize, nTorsorsIndex);
                if (nStatus != eJointStatus.kCheckPassed)
                {
                    // The pattern is rebuilt from fillerData at the top of each pass. Writing the
                    // new diameter into fillerData.dBoltsDiameter is what makes the next pass use
                    // it for both bolts and holes.
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(sDesiredBoltStandard, sDesiredBoltSet, sDesiredBoltMaterial, fillerData.dBoltsDiameter, out bRecalculate);
                    fillerData.dBoltsDiameter = BoltPattern.BoltDiameter;
                }
            }
            
            //Set the actual estimated bolt diameter or put back the initial one
            if (nStatus != eJointStatus.kCheckPassed)
            {
                // If no diameter passed, the initial value is restored both in the joint and in
                // fillerData, so later checks use the user's diameter rather than the last one
                // tried.
                m_joint.SetJointParam(dInitialBoltDiam, "BoltsDiameter");
                fillerData.dBoltsDiameter = dInitialBoltDiam;
            }
            else
            {
                m_joint.SetJointParam(fillerData.dBoltsDiameter, "BoltsDiameter");                
            }

            //clear the values in the connection cappacity summary
            tempReport.ConnectionCapacity.resetValues();
            //                The report has been changed so get that initial page                      The new chapter needs to be recalculated to set the new parameters
            if (nCheckOn == eCheckOn.kOnGusset)
            {
                // The pattern is rebuilt from the final diameter and checked once more with
                // kCheck. This gives the ref pattern returned to the caller and the chapter moved
                // into Report.
                getBoltPatternOnGusset(ref fillerData, out BoltPattern);
            }
            else
            {
                getBoltPatternOnButtStrap(ref fillerData, out BoltPattern);
            }
            nStatus |= checkBolts(fillerData, tempReport, BoltPattern, nCheckOn, eVerificationType.kCheck, nTorsorsIndex);

            //            From tempReport                                Get the last chapter                          stores the title                                 
            string sLastChapter = tempReport.Chapter[tempReport.Chapter.Length -  1].Name;

            // Adds the needed values for the joint summary
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);

            //Adds the last Chapter and sets the text in the last chapter, so the user does not see the one created temporary
            Report.AddChapter(Prompts.Instance[sLastChapter]);
            // AddChapter reserves a slot with the localized title, which is then replaced by the
            // scratch report's last chapter, so Report shows only the final check.
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];

            return nStatus;
        }
        
        /// <summary>
        /// Same scheme as presizeBolts for the end-plate-to-main-member bolts, using the end-plate
        /// bolt settings and the BoltsDiameterPg parameter. A chapter is added to the scratch
        /// report before each check, because checkBoltsOnColumn does not add one itself.
        /// </summary>
        private eJointStatus presizeBoltsOnColumn(ref JointFillerData fillerData, JointDesignReport Report, ref RectangularBoltPattern BoltPattern, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.kCheckError;
            double dInitialBoltDiamEndPlate;
            dInitialBoltDiamEndPlate = fillerData.dBoltsDiameterEndPlate;

            bool bRecalculate = true;
            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"];

            double dLeftOffset = 0, dRightOffset = 0;
            tempReport.AddLoadCase("");

            while (nStatus != eJointStatus.kCheckPassed && bRecalculate)
            {
                // Resetting the capacity values on every pass keeps the summary from mixing
                // results of different trial diameters.
                tempReport.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
                tempReport.ConnectionCapacity.resetValues();

                getBoltPatternOnEndPlate(ref fillerData, out BoltPattern, out dLeftOffset, out dRightOffset);
                nStatus = checkBoltsOnColumn(fillerData, tempReport, BoltPattern, dLeftOffset, dRightOffset, nTorsorsIndex);
                if (nStatus != eJointStatus.kCheckPassed)
                {
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(fillerData.sBoltsStandardEndPlate, fillerData.sBoltsSetEndPlate, fillerData.sBoltsMaterialEndPlate, fillerData.dBoltsDiameterEndPlate, out bRecalculate);
                    fillerData.dBoltsDiameterEndPlate = BoltPattern.BoltDiameter;
                }
            }

            if (nStatus != eJointStatus.kCheckPassed)
            {
                //keep the initial value bolt diam
                m_joint.SetJointParam(dInitialBoltDiamEndPlate, "BoltsDiameterPg");
                fillerData.dBoltsDiameterEndPlate = dInitialBoltDiamEndPlate;
            }
            else
            {
                //Keep the new bolts diameter
                m_joint.SetJointParam(fillerData.dBoltsDiameterEndPlate, "BoltsDiameterPg");            
            }
            
            //After the bolt diameter has been computed could be that the number of bolts need to add extra bolts
            tempReport.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
            tempReport.ConnectionCapacity.resetValues();
            
            // Rebuilt after the diameter is settled, since the pattern holes depend on
            // dBoltsDiameterEndPlate. The final check's result is OR-merged into nStatus.
            getBoltPatternOnEndPlate(ref fillerData, out BoltPattern, out dLeftOffset, out dRightOffset);
            nStatus |= checkBoltsOnColumn(fillerData, tempReport, BoltPattern, dLeftOffset, dRightOffset, nTorsorsIndex);
            
            //Adds the needed values for the joint summary
            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);
            
            Report.AddChapter(Prompts.Instance["JCheck_ColumnEp2"]);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];

            return nStatus;    
         }

        /// <summary>
        /// Sizes one weld. It first estimates the required size, raising the current size if it is
        /// too small, then retries checkWeld up to ten times with growing size. The accepted size
        /// (or the starting one, if none passed) goes to the WeldColumnGusset joint parameter
        /// whatever weld is being sized.
        /// </summary>
        private eJointStatus presizeWeld(ref JointFillerData fillerData, JointDesignReport Report, eCheckWeld nCheckWeld, int nTorsorsIndex)
        {
            eJointStatus nStatus = eJointStatus.kNoModified;
            double dWeldLength, dWeldThickness;
            double[] ConnObjsThicks;
            double[] ConnObjTensileStrength;

            computeWeldInfo(fillerData, nCheckWeld, out dWeldLength, out dWeldThickness, out ConnObjsThicks, out ConnObjTensileStrength);

            int m_NumberOfWeldsUsed = 2;
            int m_NumberOfIdenticalConnObjs = 1;

            double dNecessaryThickness = 0.0d;
            double dMinPossibleWeldSize = dWeldThickness;

            // Elastic estimate for two welds of length L and size t: axial stress Hc/(2·L·t),
            // shear stress Vc/(2·L·t), and bending stress 1000·Mc/(2·Ixx)·L/2 with Ixx = t·L³/12.
            // The axial and bending stresses add, then combine with shear as √((P+M')²+V²).
            double dIxxWeld = dWeldThickness* Math.Pow(dWeldLength, 3) /12.0d;
            double dP = m_dHc[nTorsorsIndex] / (m_NumberOfIdenticalConnObjs * m_NumberOfWeldsUsed * dWeldLength * dWeldThickness);
            double dV = m_dVc[nTorsorsIndex] / (m_NumberOfIdenticalConnObjs * m_NumberOfWeldsUsed * dWeldLength * dWeldThickness);
            double dMPrima = 1000.0d * m_dMc[nTorsorsIndex] / (m_NumberOfIdenticalConnObjs * m_NumberOfWeldsUsed * dIxxWeld) * 0.5d * dWeldLength;
            double dFResultant = Math.Pow(Math.Pow(dP + dMPrima, 2.0d) + Math.Pow(dV, 2.0d), 0.5d);

            // The resultant is divided by a capacity term 2·0.6·FEXX·cos45°·L, multiplied by 0.75
            // under LRFD or divided by 2 under ASD.
            if (m_NAStandard == NAStandard.kLRFD)
            {
                double dFi = 0.75d;
                dNecessaryThickness = dFResultant / (dFi * m_NumberOfWeldsUsed * 0.6d * m_dfFEXX * Math.Cos(45.0d * Math.PI / 180.0d) * dWeldLength);
            }
            else
            {
                double dOmega = 2.0d;
                dNecessaryThickness = dFResultant / (m_NumberOfWeldsUsed * 0.6d * m_dfFEXX * Math.Cos(45.0d * Math.PI / 180.0d) * dWeldLength / dOmega);
            }

            // The estimate can only raise the starting size, never lower it. dMinPossibleWeldSize
            // keeps the starting value as the fallback if every trial fails.
            if (dWeldThickness < dNecessaryThickness)
            {
                dWeldThickness = dNecessaryThickness;
                fillerData.dWeldColumnGusset = dWeldThickness;
            }
            int nCont = 0;
            // Remembers the list length so the entries added by the trial checkWeld calls can be
            // removed afterwards.
            int nWeldsBefore = m_WeldsThickness.Count;

            JointDesignReport tempReport = new JointDesignReport(new UnitsManager(m_joint.Units));
            tempReport.Name = Prompts.Instance["CurrentReport"];
            tempReport.AddLoadCase( "" );
            string chapterTitle = "";
            switch (nCheckWeld)
            {
                case eCheckWeld.kGussetColumn:
                    chapterTitle = Prompts.Instance["JCheck_WeldOnColumnGusset"];
                    break;
                case eCheckWeld.kEndPlateColumn:
                    chapterTitle = Prompts.Instance["JCheck_ColumnEp2"];
                    break;
                case eCheckWeld.kGussetEndPlate:
                    chapterTitle = Prompts.Instance["JCheck_ColumnGuss2"];
                    break;
            }

            // Each failure adds 1.0 to the size in metric, otherwise 1.5875. At most ten checks
            // run: starting at 6 metric, the sizes tried are 6 to 15. If all fail, the size is
            // reset to 6.
            do
            {
                tempReport.AddChapter(chapterTitle);
                tempReport.ConnectionCapacity.resetValues();

                nStatus = checkWeld(fillerData, tempReport, nCheckWeld, nTorsorsIndex);
                if (nStatus != eJointStatus.kCheckPassed)
                {
                    if (m_DesignSystem == DesignSystem.kMetric)
                    {
                        dWeldThickness = dWeldThickness + 1.0d;
                    }
                    else
                    {
                        dWeldThickness = dWeldThickness + 1.5875d;
                    }                    
                    fillerData.dWeldColumnGusset = dWeldThickness;
                }
                nCont ++;
            }
            while (nStatus != eJointStatus.kCheckPassed && nCont < 10 );

            // When no trial passed, the parameter, fillerData and the recorded size all go back to
            // the starting size, so the final check below reports on that size.
            if (nStatus != eJointStatus.kCheckPassed)
            {
                m_joint.SetJointParam(dMinPossibleWeldSize, "WeldColumnGusset");
                fillerData.dWeldColumnGusset = dMinPossibleWeldSize;
                dWeldThickness = dMinPossibleWeldSize;
            }
            else
            {
                m_joint.SetJointParam(dWeldThickness, "WeldColumnGusset");
            }
            tempReport.AddChapter(chapterTitle);
            tempReport.ConnectionCapacity.resetValues();

            nStatus = checkWeld(fillerData, tempReport, nCheckWeld, nTorsorsIndex);

            Report.ConnectionCapacity.setNecessaryValuesFrom(tempReport.ConnectionCapacity);
            Report.AddChapter(chapterTitle);
            Report.Chapter[Report.Chapter.Length - 1] = tempReport.Chapter[tempReport.Chapter.Length - 1];


            // Removes everything the trial and final checkWeld calls recorded, then adds one entry
            // with the settled size for the first load case only.
            m_WeldsThickness.RemoveRange(nWeldsBefore, m_WeldsThickness.Count - nWeldsBefore);

           if(nTorsorsIndex == 0)
            {
                switch (nCheckWeld)
                {
                    case eCheckWeld.kEndPlateColumn:
                        m_WeldsThickness.Add(new WeldInfo { Name = "", Thickness = dWeldThickness });
                        break;
                    case eCheckWeld.kGussetColumn:
                        m_WeldsThickness.Add(new WeldInfo { Name = "", Thickness = dWeldThickness });
                        break;
                    case eCheckWeld.kGussetEndPlate:
                        m_WeldsThickness.Add(new WeldInfo { Name = "", Thickness = dWeldThickness });
                        break;
                }
            }

            return nStatus;        
        }

        /// <summary>
        /// Builds the gusset bolt pattern: rows along the brace and columns across it. It covers
        /// three plates with two sandwich plates and two plates otherwise, and gives every plate a
        /// round hole of bolt diameter plus the default hole tolerance.
        /// </summary>
        private void getBoltPatternOnGusset(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern)
        {
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nBolt1NoBoltsAlong, fillerData.nBolt1NoBoltsOblong, fillerData.dBoltsDiameter, (fillerData.nNoOfSandwichPlates == 2 ? 3 : 2));
            // The row gaps start with the sandwich edge distance, repeat the along spacing, and
            // end with the gusset edge distance. With 3 bolts along: [35, 75, 75, 40]. The column
            // gaps use the same edge distance on both sides.
            BoltPattern.IntermedDistRows[0] = fillerData.dBolt1EdgeDistSandwich;
            for (int i = 1; i < fillerData.nBolt1NoBoltsAlong; i++)
            {
                BoltPattern.IntermedDistRows[i] = fillerData.dBolt1IntermedDistAlong;
            }

            BoltPattern.IntermedDistRows[fillerData.nBolt1NoBoltsAlong] = fillerData.dBolt1EdgeDistGusset;
            BoltPattern.IntermedDistCols[0] = fillerData.dBolt1EdgeDist;
            for (int i = 1; i < fillerData.nBolt1NoBoltsOblong; i++)
            {
                BoltPattern.IntermedDistCols[i] = fillerData.dBolt1IntermedDistOblong;
            }

            BoltPattern.IntermedDistCols[fillerData.nBolt1NoBoltsOblong] = fillerData.dBolt1EdgeDist;

            double fHole = JointDesignUtils.Utils.getDefaultDouble(401, "HoleTolerance");
            // The loop bound gives indices 0 to 2 with two sandwich plates, otherwise 0 to 1. This
            // matches the plate count passed to the constructor.
            for (int i = 0; i <= (fillerData.nNoOfSandwichPlates == 2 ? 2 : 1); i++)
            {
                BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameter + fHole;
                BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameter + fHole;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
            }
        }

        /// <summary>
        /// Builds the butt-strap bolt pattern with the same counts as the gusset pattern but with
        /// the sandwich spacing along the brace and the butt-strap edge distance across it.
        /// </summary>
        private void getBoltPatternOnButtStrap(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern)
        {
            // One plate per sandwich plate (two when there are two, otherwise one) plus one for a
            // created butt strap. For example, two sandwich plates with a strap gives 3.
            int numberOfPlatesInvolved = (fillerData.nNoOfSandwichPlates == 2 ? 2 : 1) + (fillerData.nCreateButtStrap == 1 ? 1 : 0);
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nBolt1NoBoltsAlong, fillerData.nBolt1NoBoltsOblong,
                                                     fillerData.dBoltsDiameter, numberOfPlatesInvolved);
            BoltPattern.IntermedDistRows[0] = fillerData.dSandwichEdgeDistBut;
            for (int i = 1; i < fillerData.nBolt1NoBoltsAlong; i++)
            {
                BoltPattern.IntermedDistRows[i] = fillerData.dSandwichIntermDist;
            }
            BoltPattern.IntermedDistRows[fillerData.nBolt1NoBoltsAlong] = fillerData.dSandwichEdgeDistSandwich;
            BoltPattern.IntermedDistCols[0] = fillerData.dButtStrapEdgeDistance;
            for (int i = 1; i < fillerData.nBolt1NoBoltsOblong; i++)
            {
                BoltPattern.IntermedDistCols[i] = fillerData.dBolt1IntermedDistOblong;
            }

            BoltPattern.IntermedDistCols[fillerData.nBolt1NoBoltsOblong] = fillerData.dButtStrapEdgeDistance;

            double fHole = JointDesignUtils.Utils.getDefaultDouble(401, "HoleTolerance");
            for (int i = 0; i < numberOfPlatesInvolved; i++)
            {
                BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameter + fHole;
                BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameter + fHole;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
            }
        }

        /// <summary>
        /// Builds the two-column bolt pattern on the end plate. Its rows always sum to the plate
        /// height; its columns span the plate width around the gauge. The out offsets give how far
        /// the plate extends past (positive) or stops short of (negative) each side of the main
        /// member's face width.
        /// </summary>
        private void getBoltPatternOnEndPlate(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern,out double dLeftOffset, out double dRightOffset)
        {
            double dEndPlateHeight = 0;
            dLeftOffset = 0;
            dRightOffset = 0;
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nNumberOfBolts, 2, fillerData.dBoltsDiameterEndPlate,2);
            
            //Calculating the heigth
            switch (fillerData.nEndPlateHeightLayout)
            {
                // Height layout 3 derives the height from the bolts: edge3 + edge4 +
                // (n−1)·spacing. Any value other than 0 to 3 leaves the height 0.
                case 0:
                    dEndPlateHeight = fillerData.dGussetHeight;
                    break;
                case 1:
                    dEndPlateHeight = fillerData.dEndPlateHeight;
                    break;
                case 2:
                    dEndPlateHeight = fillerData.dGussetHeight + fillerData.dEndPlateHeightOffset1 + fillerData.dEndPlateHeightOffset2;
                    break;
                case 3:
                    dEndPlateHeight = fillerData.dEdgeDistance3 + fillerData.dEdgeDistance4 + (fillerData.nNumberOfBolts - 1) * fillerData.dIntermediateDistance;
                    break;
            }

            //Calculating the bolt distances for the BoltPattern
            double dAccumulatedDistance = 0.0d;
            // Except for layout 3, the bolts are centred on the height and then shifted by
            // dOffset2. For example, height 300, 3 bolts, spacing 80, dOffset2 10: the edge is
            // (300−160)/2 = 70, the first gap 60, and the last gap 300−220 = 80.
            if (fillerData.nEndPlateHeightLayout != 3)
            {
                double dDistanceOnEdge = (dEndPlateHeight - (fillerData.nNumberOfBolts - 1) * fillerData.dIntermediateDistance) / 2;
                dAccumulatedDistance += dDistanceOnEdge - fillerData.dOffset2;
                //first position
                BoltPattern.IntermedDistRows[0] = dDistanceOnEdge - fillerData.dOffset2;
            }
            else
            {
                dAccumulatedDistance += fillerData.dEdgeDistance3;
                //first position
                BoltPattern.IntermedDistRows[0] = fillerData.dEdgeDistance3;
            }
            //positions in between
            for (int i = 1; i < fillerData.nNumberOfBolts; i++)
            {
                dAccumulatedDistance += fillerData.dIntermediateDistance;
                BoltPattern.IntermedDistRows[i] = fillerData.dIntermediateDistance;
            }
            //ending position
            BoltPattern.IntermedDistRows[fillerData.nNumberOfBolts] = dEndPlateHeight- dAccumulatedDistance;

            //Calculating the end plate width
            bool bRotated;
            Utils.isMainBeamRotated((IBeam)m_joint.InputObjects[0],(IBeam)m_joint.InputObjects[1], out bRotated,true);
            double dWeldToPlateWidth = 0;

            // The face width is the main profile's W when not rotated, otherwise its H.
            if (!bRotated)
            {
                dWeldToPlateWidth = m_ProfilesData[0].W;
            }
            else
            {
                dWeldToPlateWidth = m_ProfilesData[0].H;
            }

            //the longest distance between holes
            double dMaxHoleLongDistance = 0.0d;
            double dEndPlateWidth = 0.0d;

            //compute it accordingly to the desired layout
            if (fillerData.nBoltsOnGaugeLine == 1)
            {
                // With bolts on the gauge line, the column spacing comes from the main member's
                // gauge lines; otherwise from the Gauge parameter.
                Utils.GetGaugeLinesDist((IBeam)m_joint.InputObjects[0], out dMaxHoleLongDistance, false);
            }
            else
            {
                dMaxHoleLongDistance = fillerData.dGauge;
            }

            switch (fillerData.nEndPlateWidthLayout)
            {
                // The plate is as wide as the face, with the bolts centred and shifted by
                // dOffset1. For example, width 200, gauge 100, dOffset1 10 gives columns [60, 100,
                // 40]. Both offsets stay 0.
                case 0:
                    dEndPlateWidth = dWeldToPlateWidth;

                    BoltPattern.IntermedDistCols[0] = (dEndPlateWidth - dMaxHoleLongDistance) / 2 + fillerData.dOffset1;
                    BoltPattern.IntermedDistCols[1] = dMaxHoleLongDistance;
                    BoltPattern.IntermedDistCols[2] = (dEndPlateWidth - dMaxHoleLongDistance) / 2 - fillerData.dOffset1;
                    break;
                // A user width is centred on the face, so each overhang is half the difference:
                // (250 − 200) / 2 = 25.
                case 1:
                    dEndPlateWidth = fillerData.dEndPlateWidth;
                    dLeftOffset = (dEndPlateWidth - dWeldToPlateWidth) / 2;
                    dRightOffset = dLeftOffset;

                    BoltPattern.IntermedDistCols[0] = (dEndPlateWidth - dMaxHoleLongDistance) / 2 + fillerData.dOffset1;
                    BoltPattern.IntermedDistCols[1] = dMaxHoleLongDistance;
                    BoltPattern.IntermedDistCols[2] = (dEndPlateWidth - dMaxHoleLongDistance) / 2 - fillerData.dOffset1;
                    break;
                case 2:
                    // The plate stops dEndPlateWidthOffset1 short of the face's left edge and
                    // dEndPlateWidthOffset2 short of its right.
                    dEndPlateWidth = dWeldToPlateWidth - fillerData.dEndPlateWidthOffset1 - fillerData.dEndPlateWidthOffset2;
                    dLeftOffset = -(fillerData.dEndPlateWidthOffset1);
                    dRightOffset = -(fillerData.dEndPlateWidthOffset2);

                    // With face 200, gauge 100, offsets 20 and 10, dOffset1 0, the plate is 170
                    // wide. Centred on the plate the columns are [35, 100, 35]; centred on the
                    // face they are [30, 100, 40]. Both total 170.
                    if (fillerData.nBoltLayout == 1) //bolts centered
                    {
                        BoltPattern.IntermedDistCols[0] = (dEndPlateWidth - dMaxHoleLongDistance) / 2 + fillerData.dOffset1;
                        BoltPattern.IntermedDistCols[1] = dMaxHoleLongDistance;
                        BoltPattern.IntermedDistCols[2] = (dEndPlateWidth - dMaxHoleLongDistance) / 2 - fillerData.dOffset1;
                    }
                    else
                    {
                        BoltPattern.IntermedDistCols[0] = (dWeldToPlateWidth - dMaxHoleLongDistance) / 2 - fillerData.dEndPlateWidthOffset1 - fillerData.dOffset1;
                        BoltPattern.IntermedDistCols[1] = dMaxHoleLongDistance;
                        BoltPattern.IntermedDistCols[2] = (dWeldToPlateWidth - dMaxHoleLongDistance) / 2 - fillerData.dEndPlateWidthOffset2 + fillerData.dOffset1;
                    }

                    break;
                // The plate is sized from the gauge and two edge distances. For example, gauge 100
                // with edges 40 gives width 180; on a 200 face each offset is 40 − 50 = −10.
                default:
                    dEndPlateWidth = dMaxHoleLongDistance + fillerData.dEdgeDistance1 + fillerData.dEdgeDistance2;

                    dLeftOffset = fillerData.dEdgeDistance1 - (dWeldToPlateWidth - dMaxHoleLongDistance) / 2;
                    dRightOffset = fillerData.dEdgeDistance2 - (dWeldToPlateWidth - dMaxHoleLongDistance) / 2;

                    BoltPattern.IntermedDistCols[0] = fillerData.dEdgeDistance1;
                    BoltPattern.IntermedDistCols[1] = dMaxHoleLongDistance;
                    BoltPattern.IntermedDistCols[2] = fillerData.dEdgeDistance2;

                    break;
            }            

            //Calculus for holes, if any
            double dHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");

            // Hole index 0 is slotted when SlottedParts is 2 or 3, and index 1 when it is 1 or 3.
            // Slot direction 0 puts the slot length and offset on the horizontal axis, any other
            // value on the vertical. Unslotted holes are round with diameter plus tolerance.
            for (int i = 0; i < 2; i++)
            {
                if (((fillerData.SlottedParts == 2 || fillerData.SlottedParts == 3) && i == 0) || ((fillerData.SlottedParts == 1 || fillerData.SlottedParts == 3) && i == 1) )
                {
                    if (fillerData.nSlotDirection == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dSlotLength;
                        BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterEndPlate + dHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = fillerData.dSlotOffset;
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterEndPlate + dHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = fillerData.dSlotLength;
                        BoltPattern.Hole.HorizOffset[i] = 0d;
                        BoltPattern.Hole.VertOffset[i] = fillerData.dSlotOffset;
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterEndPlate + dHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterEndPlate + dHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }
        }

        /// <summary>
        /// Splits the bolt rows of a two-column pattern into a group on one side of their centroid
        /// and the remaining rows, and returns the distance between the two groups' centroids. The
        /// counts are doubled for the two columns.
        /// </summary>
        private void getBoltData4ColumnFlange(RectangularBoltPattern BoltPattern, out double dfDistBtwWeightCenters, out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts)
        {
            dfDistBtwWeightCenters = 0.0d;
            nNumberOfMomentCapableBolts = 0;
            nNumberOfShearCapableBolts = 0;
            // IntermedDistRows holds one gap more than there are rows, so this is the row count.
            // dbolts receives only the gaps between rows; its last slot stays 0.
            int nNumberOfBolts = BoltPattern.IntermedDistRows.Length - 1;

            double[] dbolts = new double[nNumberOfBolts];
            double dfLenght = 0.0d;

            for (int i = 1; i < BoltPattern.IntermedDistRows.Length - 1; i++)
            {
                dbolts[i - 1] = BoltPattern.IntermedDistRows[i];
                dfLenght += BoltPattern.IntermedDistRows[i];
            }

            double dfDistperBolt = 0.0d;
            double dfAcc1 = 0;
            // Sums each row's distance from the first row and divides by the row count, which
            // gives the centroid of all rows. For gaps 80, 80, 80 the positions 0, 80, 160, 240
            // give 120.
            for (int i = 0; i < nNumberOfBolts - 1; i++)
            {
                dfDistperBolt += dbolts[i] + dfAcc1;
                dfAcc1 += dbolts[i];
            }
            dfDistperBolt /= nNumberOfBolts;

            //First side, bolts considered for moment computing
            double dfWeightCenter1 = 0.0d;
            double dfPastWeightCenter1 = 0.0d;
            bool bExactly = false;
            dfAcc1 = 0;
            // Walks rows from the first until the accumulated distance reaches the centroid. In
            // the 80, 80, 80 example this stops at i = 1 with two moment rows (0 and 80), and
            // their centroid is 80 / 2 = 40 from the first row.
            for (int i = 0; i < nNumberOfBolts - 1; i++)
            {
                dfPastWeightCenter1 = dfWeightCenter1;
                dfWeightCenter1 += dbolts[i] + dfAcc1;
                dfAcc1 += dbolts[i];
                if (dfAcc1 > dfDistperBolt || Utils.Equals(dfAcc1, dfDistperBolt))
                {
                    dfWeightCenter1 = dfPastWeightCenter1;
                    nNumberOfMomentCapableBolts = i + 1;
                    if (!Utils.Equals(dfAcc1, dfWeightCenter1))
                    {
                        break;
                    }
                    bExactly = true;
                    break;
                }

            }
            dfWeightCenter1 /= nNumberOfMomentCapableBolts;


            //SecondSide, bolts considered for shear computing
            double dfWeightCenter2 = 0.0d;
            dfAcc1 = 0;
            // The remaining rows form the shear group; one more row is dropped when bExactly was
            // set. Their centroid is measured back from the last row: rows at 240 and 160 give 40,
            // so the distance is 240 − 40 − 40 = 160.
            nNumberOfShearCapableBolts = nNumberOfBolts - nNumberOfMomentCapableBolts;
            if (bExactly)
                nNumberOfShearCapableBolts -= 1;
            for (int i = (nNumberOfBolts - 1) - 1; i >= nNumberOfBolts - nNumberOfShearCapableBolts; i--)
            {
                dfWeightCenter2 += dbolts[i] + dfAcc1;
                dfAcc1 += dbolts[i];
            }
            dfWeightCenter2 /= nNumberOfShearCapableBolts;

            //Final        
            dfDistBtwWeightCenters = dfLenght - dfWeightCenter1 - dfWeightCenter2;
            // Both counts are doubled because the end-plate pattern has two bolt columns; the
            // example yields 4 and 4.
            nNumberOfMomentCapableBolts *= 2;
            nNumberOfShearCapableBolts *= 2;
        }

        /// <summary>
        /// Gives the length, size and the two connected thicknesses and strengths for one weld. The
        /// size is always fillerData.dWeldColumnGusset. The main member's thickness is its tf or
        /// tw, depending on its rotation relative to the brace.
        /// </summary>
        private void computeWeldInfo(JointFillerData fillerData, eCheckWeld nCheckWeld, out double dWeldLength, out double dWeldThickness, out double[] ConnObjsThicks, out double[] ConnObjTensileStrength)
        {
            dWeldLength = dWeldThickness = 0;
            ConnObjsThicks = new double[2];
            ConnObjTensileStrength = new double[2];

            // end plate shear web
            IBeam MainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam SecBeam = (IBeam)m_joint.InputObjects[1];
            bool bRotated;
            Utils.isMainBeamRotated(MainBeam, SecBeam, out bRotated,true);
            double dToCalculateSouversitePlate;
            // Unrotated uses the main profile's tf, rotated its tw; the same choice as in
            // checkBoltsOnColumn.
            if (!bRotated)
            {
                dToCalculateSouversitePlate = m_ProfilesData[0].tf;
            }
            else
            {
                dToCalculateSouversitePlate = m_ProfilesData[0].tw;
            }

            switch (nCheckWeld)
            {
                case eCheckWeld.kGussetEndPlate:            // end plate is welded to the Gusset plate

                    // The end-plate-to-gusset weld runs along the shorter of the stored end plate
                    // height and the gusset height. For example, 200 and 225 give 200.
                    if (fillerData.dEndPlateHeight < fillerData.dGussetHeight)
                        dWeldLength = fillerData.dEndPlateHeight;
                    else
                        dWeldLength = fillerData.dGussetHeight;

                    ConnObjsThicks[0] = fillerData.dThickness;
                    ConnObjsThicks[1] = fillerData.dEndPlateThickness;

                    ConnObjTensileStrength[0] = m_GussetMaterial.Fu;
                    ConnObjTensileStrength[1] = m_EndPlateMaterial.Fu;
                    dWeldThickness = fillerData.dWeldColumnGusset;
                    break;
                case eCheckWeld.kEndPlateColumn:            // end plate is welded to the column
                    
                    dWeldLength = fillerData.dEndPlateHeight;

                    ConnObjsThicks[0] = fillerData.dEndPlateThickness;
                    ConnObjsThicks[1] = dToCalculateSouversitePlate;

                    ConnObjTensileStrength[1] = m_EndPlateMaterial.Fu;
                    ConnObjTensileStrength[0] = m_ProfilesData[0].Material.Fu;
                    dWeldThickness = fillerData.dWeldColumnGusset;
                    break;
                case eCheckWeld.kGussetColumn:              // gusset is welded to the column
                    
                    dWeldLength = fillerData.dGussetHeight;

                    ConnObjsThicks[0] = fillerData.dThickness;
                    ConnObjsThicks[1] = dToCalculateSouversitePlate;

                    ConnObjTensileStrength[0] = m_GussetMaterial.Fu;
                    ConnObjTensileStrength[1] = m_ProfilesData[0].Material.Fu;
                    dWeldThickness = fillerData.dWeldColumnGusset;
                    break;
            }
        }

        /// <summary>
        /// Finds where the gusset bolt pattern starts along the brace and builds m_CSJoint there: X
        /// along the brace, Y across it pointing away from the main member's face, Z as their cross
        /// product. It also builds the kDown and kUp planes that bound the gusset along the slope
        /// direction.
        /// </summary>
        private void computeCSAndPlanes(JointFillerData fillerData, RectangularBoltPattern BoltPatternOnGusset)
        {
            IBeam mainBeam, secBeam;
            mainBeam = (IBeam)m_joint.InputObjects[0];
            secBeam = (IBeam)m_joint.InputObjects[1];

            // The face plane and brace direction come from Utils. The plane through the face
            // point, normal to the main beam's X axis, cuts the main beam's web outline at the
            // joint.
            Utils.getBeamFacePlane(mainBeam, secBeam, out m_Planes[(int)ePlanePoz.kFace]);

            IVector3d braceDirection;
            Utils.getAxisDirWithRefPoint(m_Planes[(int)ePlanePoz.kFace].PointOnPlane, secBeam, out braceDirection);

            IPlane normalToBraceAxis = (IPlane)new DSCGEOMCOMLib.planeClass();
            normalToBraceAxis.CreateFromPointAndNormal(m_Planes[(int)ePlanePoz.kFace].PointOnPlane, mainBeam.PhysicalCSMid.XAxis);

            // Only the first outline polygon is used. With no polygon, the empty local polygon
            // yields no intersections and dMinDist stays 0.
            IAugPolygonsArray augSegmentSet = mainBeam.getOuterAugPolygonsAtPlane(eBodyContext.kWeb, normalToBraceAxis, normalToBraceAxis.PointOnPlane, (1e-6));
            IAugPolygon3d augSegmentLocal = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3dClass();
            if ((int)augSegmentSet.Count > 0)
                augSegmentLocal.setFrom(augSegmentSet[0]);

            IPlane planeOfAugSegment = (IPlane)new DSCGEOMCOMLib.planeClass();
            planeOfAugSegment.CreateFromPointAndNormal(m_Planes[(int)ePlanePoz.kFace].PointOnPlane, augSegmentLocal.Normal());

            augSegmentLocal.orthoProject(planeOfAugSegment);

            ILine3d topLine = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
            topLine.CreateFromVectorAndPoint(m_Planes[(int)ePlanePoz.kFace].PointOnPlane, m_Planes[(int)ePlanePoz.kFace].Normal);

            IPoint3dArray intersectionPts = augSegmentLocal.IntersectWithCurve((ICurve3d)topLine); ;

            double dMinDist = 0.0d;
            // The intersections are sorted along the face normal, and the first one's distance
            // from the face point is kept as the clearance dMinDist.
            if ((int)intersectionPts.Count > 0)
            {
                Utils.SortPoints(ref intersectionPts, m_Planes[(int)ePlanePoz.kFace].Normal);
                dMinDist = intersectionPts[0].DistanceTo(m_Planes[(int)ePlanePoz.kFace].PointOnPlane);

            }
            // dAngle2 is the brace's angle to the face plane: a brace along the face normal gives
            // dAngle 0 and dAngle2 90°.
            double dAngle = m_Planes[(int)ePlanePoz.kFace].Normal.GetAngle(braceDirection);
            double dAngle2 = Math.PI / 2 - dAngle;

            double dMovementFromFace = 0.0d;

            // Layout 0 measures the cut-back from the face along the brace, adding the clearance
            // and half the pattern height's slope effect. At 45°, cut-back 25, clearance 0 and
            // height 200: 25/0.7071 + 200/(2·1) ≈ 135.4. Any other layout uses the cut-back value
            // directly.
            if (fillerData.nBolt1CutBackLayout == 0)
            {
                dMovementFromFace = (fillerData.dBolt1CutBack + dMinDist) / Math.Sin(dAngle2) + (BoltPatternOnGusset.TotalVerticalLength / (2 * Math.Tan(dAngle2)));
            }
            else
            {
                dMovementFromFace = fillerData.dBolt1CutBack;
            }
           
            IVector3d direccionVectO = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            //Check what position has beam to get the proper direction
            bool bRotated;
            // Here the brace is passed first with false as the last argument, unlike the other
            // rotation tests in this class.
            Utils.isMainBeamRotated( secBeam, mainBeam, out bRotated, false); 
            if (bRotated)
            {
                direccionVectO = secBeam.PhysicalCSMid.ZAxis;
            }
            else
            {
                direccionVectO = secBeam.PhysicalCSMid.YAxis;
            }

            IPoint3d wIntersectionBtwWeldPlaneAndBrace, TMidPoint, newTOrigin;
            Utils.movePoint(m_Planes[(int)ePlanePoz.kFace].PointOnPlane, braceDirection, dMovementFromFace, out newTOrigin);           
            Utils.movePoint(newTOrigin, direccionVectO, BoltPatternOnGusset.TotalVerticalLength / 2, out TMidPoint);
            Utils.movePoint(newTOrigin, direccionVectO, -BoltPatternOnGusset.TotalVerticalLength / 2, out wIntersectionBtwWeldPlaneAndBrace);

            double dfD1 = 0.0d;
            double dfD2 = 0.0d;
            dfD1 = m_Planes[(int)ePlanePoz.kFace].get_DistanceTo(TMidPoint);
            dfD2 = m_Planes[(int)ePlanePoz.kFace].get_DistanceTo(wIntersectionBtwWeldPlaneAndBrace);
            // Of the two points half a pattern height either side of the origin, Y is taken to
            // point from the one nearer the face plane toward the farther one.
            if (dfD1 < dfD2)
            {
                direccionVectO = wIntersectionBtwWeldPlaneAndBrace.Subtract(TMidPoint);
            }
            else
            {
                direccionVectO = TMidPoint.Subtract(wIntersectionBtwWeldPlaneAndBrace);
            }

            // The edge vector is perpendicular to both the brace and Y. The slope vector lies in
            // the face plane at right angles to the edge; it is the normal of the two gusset side
            // planes.
            IVector3d egdeVect = direccionVectO.CrossProduct(braceDirection); ;
            IVector3d slopeVect = m_Planes[(int)ePlanePoz.kFace].Normal.CrossProduct(egdeVect);

            m_CSJoint.Origin = newTOrigin;
            m_CSJoint.XAxis = braceDirection;
            m_CSJoint.YAxis = direccionVectO;
            m_CSJoint.ZAxis = egdeVect;

            IPoint3d endPoint2, endPoint1;
            // The kDown plane passes through the pattern's far corner, moved by dProjection3 along
            // the slope and projected onto the face. The kUp plane is the same plane moved back by
            // the gusset height.
            Utils.movePoint(newTOrigin, direccionVectO, BoltPatternOnGusset.TotalVerticalLength / 2, out endPoint1);
            Utils.movePoint(endPoint1, slopeVect, fillerData.dProjection3, out endPoint1);
            endPoint1.orthoProject(m_Planes[(int)ePlanePoz.kFace]);

            m_Planes[(int)ePlanePoz.kDown] = (IPlane)new DSCGEOMCOMLib.planeClass();
            m_Planes[(int)ePlanePoz.kDown].CreateFromPointAndNormal(endPoint1, slopeVect);

            Utils.movePoint(endPoint1, slopeVect, -fillerData.dGussetHeight, out endPoint2);

            m_Planes[(int)ePlanePoz.kUp] = (IPlane)new DSCGEOMCOMLib.planeClass();
            m_Planes[(int)ePlanePoz.kUp].CreateFromPointAndNormal(endPoint2, slopeVect);
        }

        /// <summary>
        /// Measures three gusset buckling lengths along the brace from a segment through the first
        /// bolt line: L3 to the face plane, L2 to the kDown plane, and L1 from that bolt line to
        /// the kDown plane's reference point.
        /// </summary>
        private void  gussetBucklingLengths(JointFillerData fillerData, RectangularBoltPattern BoltPatternOnGusset, out double dL1, out double dL2, out double dL3)
        {
            // The segment width spreads the columns at 30° on each side and adds the rows. For nh
            // 3, sh 75, nv 2, sv 100: 2·75·2·tan30° + 100 ≈ 273.2.
            double dSegLength = (BoltPatternOnGusset.nh - 1) * BoltPatternOnGusset.sh * 2 * Math.Tan(30.0d * Math.PI / 180.0d) + (BoltPatternOnGusset.nv - 1) * BoltPatternOnGusset.sv;

            IPoint3d DownPoint, UpPoint,weldFacePt;
            Utils.movePoint(m_CSJoint.Origin, m_CSJoint.XAxis, BoltPatternOnGusset.ehL, out weldFacePt);

            Utils.movePoint(weldFacePt,m_CSJoint.YAxis, dSegLength / 2,out DownPoint);
            Utils.movePoint(weldFacePt, m_CSJoint.YAxis, -(dSegLength / 2), out UpPoint);
            
            // Indices 0 and 1 are the kFace and kDown planes.
            dL3 = getSlopeDist(UpPoint, m_Planes[0], m_CSJoint.XAxis);
            dL2 = getSlopeDist(DownPoint, m_Planes[1], m_CSJoint.XAxis);
            // When the gusset's lower width is smaller than L2, the gusset edge is modelled as the
            // line from the far end of the bolt pattern to a point on the kDown plane at the lower
            // width. L2 is replaced by the distance along X from that edge when the direction test
            // holds.
            if (fillerData.dLowerWidth < dL2)
            {
                IPoint3d edgePt1,edgePt2,TMidpoint;

                Utils.movePoint(weldFacePt, m_CSJoint.YAxis, BoltPatternOnGusset.TotalVerticalLength / 2,out TMidpoint);
                Utils.movePoint(TMidpoint, m_CSJoint.XAxis, BoltPatternOnGusset.TotalHorizontalLength, out edgePt1);
                Utils.movePoint(m_Planes[1].PointOnPlane, m_Planes[0].Normal, fillerData.dLowerWidth, out edgePt2);

                IVector3d dirVect = edgePt1.Subtract(edgePt2);
                IVector3d NormalVect = m_CSJoint.ZAxis.CrossProduct(dirVect);

                IPlane planeToTest = (IPlane)new DSCGEOMCOMLib.planeClass();
                planeToTest.CreateFromPointAndNormal(edgePt1, NormalVect);

                IPoint3d tmpPoint = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                tmpPoint.setFrom(DownPoint);

                // DownPoint itself is projected orthogonally onto the test plane while tmpPoint is
                // projected along X, so the new L2 is measured between these two projections.
                DownPoint.orthoProject(planeToTest);
                tmpPoint.Project(planeToTest, m_CSJoint.XAxis);

                if (Utils.vectHaveSameDirection(tmpPoint.Subtract(DownPoint), dirVect))
                {
                    dL2 = tmpPoint.DistanceTo(DownPoint);
                }
            }

            // L1 is taken from the plane through the first bolt line, normal to the brace, to the
            // kDown plane's reference point.
            IPlane planeFromCenter = (IPlane)new DSCGEOMCOMLib.planeClass();
            planeFromCenter.CreateFromPointAndNormal(weldFacePt , m_CSJoint.XAxis);
            dL1 = planeFromCenter.get_DistanceTo(m_Planes[1].PointOnPlane);
        }

        /// <summary>
        /// Resolves each case's axial force into components along and across the main member and
        /// adds a moment about the gusset's mid-height. It fills the b and c arrays for every case.
        /// It needs m_CSJoint and the kDown and kUp planes from computeCSAndPlanes.
        /// </summary>
        private void computeGussetEdgeForces()
        {
            // The angle between the main member axis and the brace is folded into 0 to 90°, so
            // 120° is treated as 60° and the cosine stays non-negative.
            double angle = ((IBeam)m_joint.InputObjects[0]).PhysicalCSMid.XAxis.GetAngle(m_CSJoint.XAxis);
            if (angle > Math.PI / 2.0d)
                angle = Math.PI - angle;

            // Convert efforts @ StructCSPoint to efforts @ BottomPlateRefPoint
            IPoint3d middlePoint;
            // The lever arm is the distance from the face plane's reference point to the midpoint
            // between the kDown and kUp reference points.
            Utils.getMiddlePoint(m_Planes[(int)ePlanePoz.kDown].PointOnPlane, m_Planes[(int)ePlanePoz.kUp].PointOnPlane, out middlePoint);
            double dDistBetBasePlateCSAndPlateFace = middlePoint.DistanceTo(m_Planes[(int)ePlanePoz.kFace].PointOnPlane);

            int nOfEvals = m_sCaseName.Length;
            // With a single case, the length-1 arrays created with the instance are reused; only
            // several cases need new arrays.
            if (nOfEvals > 1)
            {
                m_dVc = new double[nOfEvals];
                m_dHc = new double[nOfEvals];
                m_dMc = new double[nOfEvals];
                m_dVb = new double[nOfEvals];
                m_dHb = new double[nOfEvals];
                m_dMb = new double[nOfEvals];
            }

            // For P 100 at 60°: V = 50 and H ≈ 86.6. With a lever arm of 200, Mc = 86.6·200/1000 ≈
            // 17.3, while Mb uses V instead: 50·200/1000 = 10.
            for (int i = 0; i < nOfEvals; i++)
            {
                m_dVb[i] = m_dfP[i] * Math.Cos(angle);
                m_dHb[i] = m_dfP[i] * Math.Sin(angle);
                m_dMb[i] = m_dVb[i] * dDistBetBasePlateCSAndPlateFace / 1000.0d;

                m_dVc[i] = m_dfP[i] * Math.Cos(angle);
                m_dHc[i] = m_dfP[i] * Math.Sin(angle);
                m_dMc[i] = m_dHc[i] * dDistBetBasePlateCSAndPlateFace / 1000.0d;


            }
        }

        /// <summary>
        /// Returns the distance from p to spPlane measured along the slopeVect direction
        /// </summary>
        public double getSlopeDist(IPoint3d p, IPlane spPlane, IVector3d slopeVect)
        {
            IPoint3d tp = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            tp.setFrom(p);
            tp.Project(spPlane, slopeVect);
            return tp.DistanceTo(p);
        }

        /// <summary>
        /// Copies the joint parameters into fillerData, each with a default used when the parameter
        /// is absent. Several defaults depend on the unit system or on the bolt diameter read
        /// first.
        /// </summary>
        private void readFillerData(ref JointFillerData fillerData)
        {
            fillerData.nShape = (int)Utils.getJointParameter(m_joint, "Shape", 0);
            fillerData.nDistanceLayout = (int)Utils.getJointParameter(m_joint, "DistanceLayout", 1);
            fillerData.nOrientation = (int)Utils.getJointParameter(m_joint, "Orientation", 0);
            fillerData.dThickness = (double)Utils.getJointParameter(m_joint, "Thickness", Utils.getDefaultPlateThickness());
            fillerData.dProjection1 = (double)Utils.getJointParameter(m_joint, "Projection1", 0);
            fillerData.dProjection2 = (double)Utils.getJointParameter(m_joint, "Projection2", 0);
            fillerData.dProjection3 = (double)Utils.getJointParameter(m_joint, "Projection3", 0);
            fillerData.dUpperWidth = (double)Utils.getJointParameter(m_joint, "UpperWidth", Utils.getUnitDependentValue(m_joint, 175, 177.80));
            // With distance layout 0 the gusset height comes from "Height", otherwise from
            // "HeightGrayed"; both share the same default.
            if (fillerData.nDistanceLayout == 0)
                fillerData.dGussetHeight = (double)Utils.getJointParameter(m_joint, "Height", Utils.getUnitDependentValue(m_joint, 225, 228.6));
            else
                fillerData.dGussetHeight = (double)Utils.getJointParameter(m_joint, "HeightGrayed", Utils.getUnitDependentValue(m_joint, 225, 228.6));
            fillerData.dLowerWidth = (double)Utils.getJointParameter(m_joint, "LowerWidth", Utils.getUnitDependentValue(m_joint, 225, 228.6));
            fillerData.dProjection = (double)Utils.getJointParameter(m_joint, "Projection", 0);

            // Bolt properties are taken from the defaults first and then replaced by any values
            // stored on the joint, so the default minimum distances below are based on the joint's
            // diameter.
            Utils.getBoltProperties(401, out fillerData.dBoltsDiameter, out fillerData.sBoltsStandard, out fillerData.sBoltsMaterial, out fillerData.sBoltsSet);
            fillerData.dBoltsDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", fillerData.dBoltsDiameter);
            fillerData.sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", fillerData.sBoltsStandard);
            fillerData.sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", fillerData.sBoltsMaterial);
            fillerData.sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet", fillerData.sBoltsSet);

            fillerData.dWeldColumnGusset = (double)Utils.getJointParameter(m_joint, "WeldColumnGusset", Utils.getDefaultDouble(800, "Thickness"));
            fillerData.dWeldBaseGusset = (double)Utils.getJointParameter(m_joint, "WeldBaseGusset", Utils.getDefaultDouble(800, "Thickness"));
            fillerData.dWeldButDiag = (double)Utils.getJointParameter(m_joint, "WeldButDiag", Utils.getDefaultDouble(800, "Thickness"));

            // The default edge and spacing distances are default factors times the bolt diameter.
            // For example, a factor of 1.5 with a diameter of 20 gives 30.
            double minDistBwHoles = Utils.getDefaultDouble(0, "MinEdgeDistanceHoles");
            double minDistBwAlongHoles = Utils.getDefaultDouble(0, "MinIntermedDistanceHoles");

            minDistBwHoles *= fillerData.dBoltsDiameter;
            minDistBwAlongHoles *= fillerData.dBoltsDiameter;

            Utils.roundValueUp(minDistBwHoles, 5);
            Utils.roundValueUp(minDistBwAlongHoles, 5);

            fillerData.nBolt1CutBackLayout = (int)Utils.getJointParameter(m_joint, "Bolt1CutBackLayout", 0);
            fillerData.dBolt1CutBack = (double)Utils.getJointParameter(m_joint, "Bolt1CutBack", Utils.getUnitDependentValue(m_joint, 25, 25.4));
            fillerData.dBolt1EdgeDistSandwich = (double)Utils.getJointParameter(m_joint, "Bolt1EdgeDistSandwich", minDistBwHoles);
            fillerData.nBolt1NoBoltsAlong = (int)Utils.getJointParameter(m_joint, "Bolt1NoBoltsAlong", 2);
            fillerData.dBolt1IntermedDistAlong = (double)Utils.getJointParameter(m_joint, "Bolt1IntermedDistAlong", minDistBwAlongHoles);
            fillerData.dBolt1EdgeDistGusset = (double)Utils.getJointParameter(m_joint, "Bolt1EdgeDistGusset", minDistBwHoles);
            fillerData.dBolt1EdgeDist = (double)Utils.getJointParameter(m_joint, "Bolt1EdgeDist", minDistBwHoles);
            fillerData.nBolt1NoBoltsOblong = (int)Utils.getJointParameter(m_joint, "Bolt1NoBoltsOblong", 2);
            fillerData.dBolt1IntermedDistOblong = (double)Utils.getJointParameter(m_joint, "Bolt1IntermedDistOblong", minDistBwAlongHoles);
            fillerData.nNoBoltsOnSandwichPlate = (int)Utils.getJointParameter(m_joint, "NoBoltsOnSandwichPl", 0);
            fillerData.nNoOfSandwichPlates = (int)Utils.getJointParameter(m_joint, "Sw1NoPlates", 2);
            fillerData.dSandwichThickness = (double)Utils.getJointParameter(m_joint, "Sw1Thick", Utils.getDefaultPlateThickness());
            fillerData.dSandwichDistGussetBut = (double)Utils.getJointParameter(m_joint, "Sw1DistGussetBut", Utils.getUnitDependentValue(m_joint, 25, 25.4));
            fillerData.dSandwichEdgeDistBut = (double)Utils.getJointParameter(m_joint, "Sw1EdgeDistBut", minDistBwHoles);
            fillerData.dSandwichIntermDist = (double)Utils.getJointParameter(m_joint, "Sw1IntermDist", minDistBwAlongHoles);
            fillerData.dSandwichEdgeDistSandwich = (double)Utils.getJointParameter(m_joint, "Sw1EdgeDistSandwich", minDistBwHoles);
            fillerData.dSandwichLength = (double)Utils.getJointParameter(m_joint, "Sw1Length", 100);

            fillerData.nCreateButtStrap = (int)Utils.getJointParameter(m_joint, "CreateButstrapPlate", 1);
            fillerData.nButtStrapType = (int)Utils.getJointParameter(m_joint, "Bs1Type", 0);
            fillerData.dButtStrapThick = (double)Utils.getJointParameter(m_joint, "Bs1Thick", Utils.getDefaultPlateThickness());
            fillerData.dButtStrapGap = (double)Utils.getJointParameter(m_joint, "Bs1Gap", 0);
            fillerData.nButtStrapCutBackLayout = (int)Utils.getJointParameter(m_joint, "Bs1CutBackLayout", 0);
            fillerData.dButtStrapCutBackValue = (double)Utils.getJointParameter(m_joint, "Bs1CutBackValue", Utils.getUnitDependentValue(m_joint, 50, 50.8));
            fillerData.nButtStrapLengthLayout = (int)Utils.getJointParameter(m_joint, "Bs1LengthLayout", 1);
            fillerData.dButtStrapSlotLength = (double)Utils.getJointParameter(m_joint, "Bs1SlotLength", Utils.getUnitDependentValue(m_joint, 100, 101.6));
            fillerData.dButtStrapTotalLength = (double)Utils.getJointParameter(m_joint, "Bs1TotalLength", 100);
            fillerData.nButtStrapWidthLayout = (int)Utils.getJointParameter(m_joint, "Bs1WidthLayout", 0);
            fillerData.dButtStrapWidth = (double)Utils.getJointParameter(m_joint, "Bs1Width", 100);

            fillerData.nStiffener = (int)Utils.getJointParameter(m_joint, "Stiffener", 0);
            fillerData.dStiffenerThickness = (double)Utils.getJointParameter(m_joint, "ThicknessStiff", Utils.getDefaultPlateThickness());
            // Stiffener value 1 enables only the first width, 2 only the second, 3 both; any other
            // value leaves both widths 0, and the gusset check then gets no stiffener width.
            if (fillerData.nStiffener == 1 || fillerData.nStiffener == 3)
                fillerData.dStiffener1Width = (double)Utils.getJointParameter(m_joint, "Stiffener1Width", 0);
            else
                fillerData.dStiffener1Width = 0;
            if (fillerData.nStiffener == 2 || fillerData.nStiffener == 3)
                fillerData.dStiffener2Width = (double)Utils.getJointParameter(m_joint, "Stiffener2Width", 0);
            else
                fillerData.dStiffener2Width = 0;

            fillerData.nCreateEndPlate = (int)Utils.getJointParameter(m_joint, "CreateEndPlatePg9", 0);
            fillerData.dEndPlateThickness = (double)Utils.getJointParameter(m_joint, "ThicknessPg9", Utils.getDefaultPlateThickness());
            fillerData.nEndPlateWidthLayout = (int)Utils.getJointParameter(m_joint, "WidthLayoutPg9", 0);
            fillerData.dEndPlateWidth = (double)Utils.getJointParameter(m_joint, "WidthPg9", 0);
            fillerData.dEndPlateWidthOffset1 = (double)Utils.getJointParameter(m_joint, "WidthOffset1Pg9", 0);
            fillerData.dEndPlateWidthOffset2 = (double)Utils.getJointParameter(m_joint, "WidthOffset2Pg9", 0);
            fillerData.nEndPlateHeightLayout = (int)Utils.getJointParameter(m_joint, "HeightLayoutPg9", 0);
            fillerData.dEndPlateHeight = (double)Utils.getJointParameter(m_joint, "HeightPg9", 0);
            fillerData.dEndPlateHeightOffset1 = (double)Utils.getJointParameter(m_joint, "HeightOffset1Pg9", 0);
            fillerData.dEndPlateHeightOffset2 = (double)Utils.getJointParameter(m_joint, "HeightOffset2Pg9", 0);
            fillerData.nBoltLayout = (int)Utils.getJointParameter(m_joint, "BoltLayout", 0);
            fillerData.nBoltsOnGaugeLine = (int)Utils.getJointParameter(m_joint, "BoltsOnGaugeLine", 1);
            fillerData.dGauge = (double)Utils.getJointParameter(m_joint, "Gauge", 0);
            fillerData.dEdgeDistance1 = (double)Utils.getJointParameter(m_joint, "EdgeDistance1", Utils.getDefaultDouble(0, "Pattern_Wy"));
            fillerData.dEdgeDistance2 = (double)Utils.getJointParameter(m_joint, "EdgeDistance2", Utils.getDefaultDouble(0, "Pattern_Wy"));
            fillerData.dOffset1 = (double)Utils.getJointParameter(m_joint, "Offset1", 0);
            fillerData.nNumberOfBolts = (int)Utils.getJointParameter(m_joint, "NumberOfBolts", 2);
            fillerData.dIntermediateDistance = (double)Utils.getJointParameter(m_joint, "IntermediateDistance", Utils.getDefaultDouble(0, "Pattern_Dx"));
            fillerData.dEdgeDistance3 = (double)Utils.getJointParameter(m_joint, "EdgeDistance3", Utils.getDefaultDouble(0, "Pattern_Wy"));
            fillerData.dEdgeDistance4 = (double)Utils.getJointParameter(m_joint, "EdgeDistance4", Utils.getDefaultDouble(0, "Pattern_Wy"));
            fillerData.dOffset2 = (double)Utils.getJointParameter(m_joint, "Offset2", 0);

            // The end-plate bolts get their own defaults and their own joint parameters, read
            // separately from the gusset bolts, so the two bolt groups can differ.
            Utils.getBoltProperties(401, out fillerData.dBoltsDiameterEndPlate, out fillerData.sBoltsStandardEndPlate, out fillerData.sBoltsMaterialEndPlate, out fillerData.sBoltsSetEndPlate);
            fillerData.dBoltsDiameterEndPlate = (double)Utils.getJointParameter(m_joint, "BoltsDiameterPg", fillerData.dBoltsDiameterEndPlate);
            fillerData.sBoltsStandardEndPlate = (string)Utils.getJointParameter(m_joint, "BoltsStandardPg", fillerData.sBoltsStandardEndPlate);
            fillerData.sBoltsMaterialEndPlate = (string)Utils.getJointParameter(m_joint, "BoltsMaterialPg", fillerData.sBoltsMaterialEndPlate);
            fillerData.sBoltsSetEndPlate = (string)Utils.getJointParameter(m_joint, "BoltsSetPg", fillerData.sBoltsSetEndPlate);

            fillerData.SlottedParts = (int)Utils.getJointParameter(m_joint, "SlottedParts", 0);
            fillerData.nSlotDirection = (int)Utils.getJointParameter(m_joint, "SlotDirection", 0);
            fillerData.dSlotOffset = (double)Utils.getJointParameter(m_joint, "SlotOffset", 0);
            fillerData.dSlotLength = (double)Utils.getJointParameter(m_joint, "SlotLength", (Utils.getDefaultDouble(401, "Diameter") * fillerData.dSlotLength));

        }

        /// <summary>
        /// Derives the butt-strap values that are not stored as parameters: its edge distance,
        /// calculated slot length and, for some layouts, its width. It reads m_ProfilesData[1], so
        /// setDefaultValues must have run first.
        /// </summary>
        private void readButStrapInfo(ref JointFillerData fillerData)
        {
            IBeam MainBeam = (IBeam)m_joint.InputObjects[0];
            IBeam BraceBeam = (IBeam)m_joint.InputObjects[1];

            bool bRotated;
            Utils.isMainBeamRotated(BraceBeam, MainBeam, out bRotated,true);
            double dWFlange, dHAvailable;

            // For type 2 the width is the brace profile's W (rotated) or H, minus twice its tf. It
            // is set even when no butt strap is created.
            if (fillerData.nButtStrapType == 2)
            {
                if (bRotated)
                {
                    dWFlange = m_ProfilesData[1].W;
                }
                else
                {
                    dWFlange = m_ProfilesData[1].H;
                }
                dHAvailable = dWFlange - (2 * m_ProfilesData[1].tf);
                fillerData.dButtStrapWidth = dHAvailable; //Put always this! for loading cases
            }

            // Without a created butt strap, the edge distance and calculated slot length stay at
            // their struct default of 0.
            if (fillerData.nCreateButtStrap != 0)
            {
                if (fillerData.nButtStrapType == 2)
                {
                    // Type 2 subtracts the bolt spread from the width, as the other layouts do.
                    fillerData.dButtStrapEdgeDistance = (fillerData.dButtStrapWidth - ((fillerData.nBolt1NoBoltsOblong - 1) * fillerData.dBolt1IntermedDistOblong)) / 2;
                }
                else
                {
                    if (fillerData.nButtStrapWidthLayout == 0)
                    {
                        fillerData.dButtStrapEdgeDistance = fillerData.dBolt1EdgeDist;
                    }
                    else
                    {
                        fillerData.dButtStrapEdgeDistance = (fillerData.dButtStrapWidth - ((fillerData.nBolt1NoBoltsOblong - 1) * fillerData.dBolt1IntermedDistOblong)) / 2;
                    }
                }

                fillerData.dButtStrapSlotLengthCalculated = fillerData.dButtStrapSlotLength;

                // The calculated slot length defaults to the stored slot length and changes only
                // with length layout 0.
                if (fillerData.nNoBoltsOnSandwichPlate != 0)
                {
                    if (fillerData.nButtStrapLengthLayout == 0)
                    {
                        fillerData.dButtStrapSlotLengthCalculated = fillerData.dButtStrapTotalLength - fillerData.dButtStrapCutBackValue + fillerData.dSandwichDistGussetBut;

                    }

                }
                else
                {
                    // For example, distance 25, total 300, 3 bolts at 75, edge 35, cut-back 50:
                    // Length2 = 325 and Length3 = 175. Cut-back layout 1 gives 325 − 210 − 50 =
                    // 65; otherwise 325 − 175 − 50 = 100.
                    double Length2 = fillerData.dSandwichDistGussetBut + fillerData.dButtStrapTotalLength;
                    double Length3 = fillerData.dSandwichDistGussetBut + ((fillerData.nBolt1NoBoltsAlong - 1) * fillerData.dSandwichIntermDist);

                    if (fillerData.nButtStrapLengthLayout == 0)
                    {
                        if (fillerData.nButtStrapCutBackLayout == 1)
                        {
                            fillerData.dButtStrapSlotLengthCalculated = (Length2 - (Length3 + fillerData.dSandwichEdgeDistBut)) - fillerData.dButtStrapCutBackValue;

                        }
                        else
                        {
                            fillerData.dButtStrapSlotLengthCalculated = (Length2 - Length3) - fillerData.dButtStrapCutBackValue;
                        }

                    }

                }

                // With width layout 0 the strap width is built from the edge distance used above.
                // For example, 2·35 + 80 = 150 keeps width and edge distance consistent.
                if (fillerData.nButtStrapType != 2)
                {
                    if (fillerData.nButtStrapWidthLayout == 0)
                    {
                        fillerData.dButtStrapWidth = 2 * fillerData.dBolt1EdgeDist + (fillerData.nBolt1NoBoltsOblong - 1) * fillerData.dBolt1IntermedDistOblong;
                    }
                }
            }
        }

        /// <summary>
        /// Used only by PresizeJoint after readFillerData. It marks the bolt parameters as
        /// situation parameters and then rereads them, so the diameter default here is the plain
        /// default diameter.
        /// </summary>
        private void setSituationPresizeValues(ref JointFillerData fillerData)
        {
                Utils.useSituationParameter(m_joint, "BoltsStandard");
                Utils.useSituationParameter(m_joint, "BoltsMaterial");
                Utils.useSituationParameter(m_joint, "BoltsSet");
                Utils.useSituationParameter(m_joint, "Diameter");
                fillerData.dBoltsDiameter = (double)Utils.getJointParameter(m_joint, "BoltsDiameter", Utils.getDefaultDouble(401, "Diameter"));
                fillerData.sBoltsStandard = (string)Utils.getJointParameter(m_joint, "BoltsStandard", fillerData.sBoltsStandard);
                fillerData.sBoltsMaterial = (string)Utils.getJointParameter(m_joint, "BoltsMaterial", fillerData.sBoltsMaterial);
                fillerData.sBoltsSet = (string)Utils.getJointParameter(m_joint, "BoltsSet", fillerData.sBoltsSet);
        }

        /// <summary>
        /// Loads configuration into the instance fields the checks read: standard, thread
        /// condition, report formats, weld electrode, load cases and forces, profile data and plate
        /// materials. Each configuration value passes through the joint's module data, which may
        /// replace it.
        /// </summary>
        private void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {
            string cppbUSAStandardConnection;
            int nIndex;
            int nMoments;
            int nUFLType;
            int nBoltThreadCondition;
            int nConclusionOfJointReport;
            // The configuration provides the first values; each GetOrInit call below then takes
            // the stored module value when there is one.
            AstorJointsCalculation.Instance.getConfigurationData(1, out cppbUSAStandardConnection, out nIndex, out m_nDefaultUniformLoad, out nUFLType, out nMoments, out m_nBoltCheckMethod);

            nIndex = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nIndex);
            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            cppbUSAStandardConnection = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", cppbUSAStandardConnection);
            nBoltThreadCondition = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMoments = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMoments);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);

            int nReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", Utils.getDefaultInt(0, "JointDesignReportFormat"));

            nConclusionOfJointReport = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", Utils.getDefaultInt(0, "JointDesignConclusionReportFormat"));
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // Each stored integer maps to a two-way choice, where 0 picks the first option: 0
            // gives LRFD, thread included, plain text conclusion and RTF detail.
            m_dfFEXX = Utils.getFEXXValue(cppbUSAStandardConnection);
            m_BoltThreadCondition = (nBoltThreadCondition == 0) ? eBoltThreadCondition.kIncluded : eBoltThreadCondition.kExcluded;
            m_ConclusionReportFormat = (nConclusionOfJointReport == 0) ? eTextReportFormat.keTextReport : eTextReportFormat.keShortReport;
            m_NAStandard = (nIndex == 0) ? NAStandard.kLRFD : NAStandard.kASD;
            m_DetailedReportFormat = (nReportFormat == 0) ? eDetailedReportFormat.keRTFReport : eDetailedReportFormat.keHTMLReport;
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            // AutomaticValues defaults to 1 when the joint does not use detailed torsors, and to 0
            // otherwise.
            int nUseDefValues = ((!m_joint.UseDetailedTorsors) ? 1 : 0);
            nUseDefValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nUseDefValues);

            double dfP = 0;
            Utils.getBeamUniformLoadEffort( (IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic,out m_dfVR, out m_dfMPlastic, out m_dfMElastic, out dfP);
            // With automatic values there is one case built from the uniform-load efforts. V is VR
            // when the uniform load is off, otherwise the plastic or elastic value by UFLType; M
            // is plastic when the moment type is 0.
            if (nUseDefValues == 1)
            {
                bShowLoadCaseName = false;

                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfM = new double[1];
                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];
                if(m_nDefaultUniformLoad == 0)
                {
                    m_dfV[0] = m_dfVR;
                }
                else if (nUFLType == 0)
                {
                    m_dfV[0] = m_dfTRPlastic;
                }
                else
                {
                    m_dfV[0] = m_dfTRElastic; 
                }

                if (nMoments == 0)
                {
                    m_dfM[0] = m_dfMPlastic;
                }
                else
                {
                    m_dfM[0] = m_dfMElastic;
                }
                m_dfP[0] = dfP;
            }
            else
            {
                // Otherwise the force and name arrays come from the joint's loading cases, and the
                // projection arrays are sized to the case count.
                bShowLoadCaseName = true;
                Utils.computeTheEfforts(m_joint, m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out m_dfM, out m_dfP, out m_dfV, out m_sCaseName, 1);

                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];

                // A lone case whose name starts with "SimpleMax" hides the case name, as with
                // automatic values.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                {
                    bShowLoadCaseName = false;
                }
                
            }

            double dfMProj1, dfMProj2, dVProjX, dPProjX;
            IPoint3d intersection;
            // Each case's P and V are projected onto the main member; only the P and V projections
            // are kept for the bolt checks.
            for (int i = 0; i < m_sCaseName.Length; i++)
            {
                Utils.getCombinedForcesDataAtMain((IBeam)m_joint.InputObjects[0], (IBeam)m_joint.InputObjects[1], null, m_dfP[i], m_dfV[i], 0, 0, out m_dfP_proj[i], out m_dfV_proj[i], out dVProjX, out dPProjX, out dfMProj1, out dfMProj2);
            }

            Utils.getIntersectionPoint(m_joint.InputObjects, out intersection, null);
            // The main profile is sampled at the members' intersection point and the brace profile
            // at the origin of its cut coordinate system.
            m_ProfilesData = new ProfileData[2];
            m_ProfilesData[0] = new ProfileData((IBeam)m_joint.InputObjects[0], intersection);

            ICS3d ax2 = null;
            eBeamEnd beamEnd = default(eBeamEnd);
            ((IBeam)m_joint.InputObjects[1]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref ax2, ref beamEnd, true);
            m_ProfilesData[1] = new ProfileData((IBeam)m_joint.InputObjects[1], ax2.Origin);
            
            // Every plate starts with the default material; in presize mode these defaults are the
            // ones used.
            m_GussetMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_ButtStrapMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_SandwichMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_EndPlateMaterial = new Material(Utils.getDefaultString(300, "Material"));
            bool bMaterialGN, bMaterialSW, bMaterialBS, bMaterialEP;
            bMaterialGN = bMaterialSW = bMaterialBS = bMaterialEP = false;
            // Only when checking: the first created object whose role name starts with each prefix
            // supplies that plate's material, and the scan stops once all four are found. A
            // missing role keeps the default.
            if (bUsedForChecking)
            {
                for (int i = 0; i < (int)m_joint.CreatedObjects.Count; i++)
                {
                    string roleName = m_joint.CreatedObjects[i].RoleObject.Name.ToString();
                    if (roleName.StartsWith("Gusset") && !bMaterialGN)
                    {
                        m_GussetMaterial = new Material(((IEqualPartObject)(m_joint.CreatedObjects[i])).Material.ToString());
                        bMaterialGN = true;
                    }

                    if (roleName.StartsWith("SandwichPlate") && !bMaterialSW)
                    {
                        m_SandwichMaterial = new Material(((IEqualPartObject)(m_joint.CreatedObjects[i])).Material.ToString());
                        bMaterialSW = true;
                    }

                    if (roleName.StartsWith("Cover1") && !bMaterialBS)
                    {
                        m_ButtStrapMaterial = new Material(((IEqualPartObject)(m_joint.CreatedObjects[i])).Material.ToString());
                        bMaterialBS = true;
                    }

                    if (roleName.StartsWith("EndPlate") && !bMaterialEP)
                    {
                        m_EndPlateMaterial = new Material(((IEqualPartObject)(m_joint.CreatedObjects[i])).Material.ToString());
                        bMaterialEP = true;
                    }

                    if (bMaterialGN && bMaterialSW && bMaterialBS && bMaterialEP)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces pUsedParams with a new one-element string array.
        /// </summary>
        public void GetUsedParameters(ref System.Array pUsedParams)
        {
            string[] usedParams = new string[] { "MyString" };
            pUsedParams = usedParams;
        }
    }
}
