/*
 * Checks and presizes a bracing joint in which a diagonal (input 2) is bolted through sandwich and
 * butt strap plates to a gusset, and the gusset is tied to a column (input 0) and to a beam or
 * plate (input 1) by welds, end plates or clip angles. CheckJoint and PresizeJoint share one path.
 * First setDefaultValues loads configuration, per-case forces, profile data and materials into
 * fields. Next readFillerData and readButStrapInfo build a JointFillerData, the getBoltPattern
 * methods turn it into bolt patterns, and computeCSAndPlanes builds the joint coordinate system
 * and three planes. From those, computeGussetEdgeForces splits each axial force into components at
 * the two gusset edges. Each load case then runs bolt, brace, plate and per-edge checks whose
 * eJointStatus results are OR-ed together, and a text report plus an RTF or HTML report are
 * written. Presizing wraps the bolt and weld checks in loops that step diameters and weld sizes
 * and write accepted values back to joint parameters.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;


using AstSTEELAUTOMATIONLib;
using System.Resources;


using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using JointDesignUtils;
using CheckState = JointDesignUtils.CheckState;
using AstDocReport;
namespace NAJointDesign
{
    /// <summary>
    /// COM-visible with a fixed class GUID so it can be created through COM and used through the
    /// three module interfaces it implements. One instance keeps its fields between calls, so
    /// forces, planes, materials and weld sizes set by one run of CheckJoint or PresizeJoint stay
    /// until the next run overwrites them.
    /// </summary>
    [ComVisible(true)]
    [Guid("CC8F90DA-E87C-4755-8DAC-AB44043545A6")]
    public class HSSBracingComplexDesign : INodeStressAppModule, INodeStressAppAutoConnection, INodeStressAppModuleExtension
    {
        public enum ePlanePoz
        {
            kFace = 0,
            kDown,
            kUp
        }
        /// <summary>
        /// Selects which plates a bolt check covers. checkBolts acts only on kOnGusset and
        /// kOnButtStrap (sandwich plates on the other side). checkBoltsToMember handles kOnAngle
        /// and kOnEndPlate against a member, and kOnGusset for an angle leg against the gusset.
        /// </summary>
        public enum eCheckOn
        {
            kOnGusset = 1,
            kOnButtStrap = 2,
            kOnAngle = 3,
            kOnEndPlate = 4
        };
        public enum eVerificationType
        {
            kCheck = 1,
            kPresize = 2
        }

        /// <summary>
        /// Names the weld that a weld check or presize covers at one gusset edge; computeWeldInfo
        /// maps each value to a weld length, the two joined thicknesses and their two tensile
        /// strengths.
        /// </summary>
        public enum eCheckWeld
        {
            kGussetColumn = 1,
            kGussetEndPlate = 2,
            kEndPlateColumn = 3,
            kAngleColumnOrAddObj = 4,
            kAngleGusset = 5,
        }

        /// <summary>
        /// Null until GenerateReportDescription creates it from the joint's units, so GenericString
        /// must not be read before a check or presize run has started its report.
        /// </summary>
        private UnitFormattableString m_UnitFormattableString = null;

        private UnitFormattableString GenericString
        {
            get { return (m_UnitFormattableString); }
        }
        /// <summary>
        /// Set by the caller before any other member is used; apart from
        /// InitializeDesignModuleData, the methods here dereference m_joint without testing it.
        /// </summary>
        public StressModuleJoint Joint
        {
            set { m_joint = value; }
            get { return (m_joint); }
        }

        public string ModuleName
        {
            get { return ("NA Design"); }
        }
        public string Standard
        {
            set { ;}
            get { return ("Standard"); }
        }

        public bool DesignEngineAvailable()
        {

            return true;
        }
        public eJointStatus ExportJoint()
        {
            return eJointStatus.kNoData;
        }

        /// <summary>
        /// Returns at once when no joint is assigned; otherwise hands the setup of this module's
        /// stored data on the joint to Utils.
        /// </summary>
        public void InitializeDesignModuleData()
        {

            if (m_joint == null)
                return;

            Utils.InitializeNAJointDesignData(m_joint, this);

        }

        /// <summary>
        /// Disposes the dialogs made by GetUserPages and GetUserSettingsPages and clears the
        /// fields, so a second call does nothing; the simple torsors dialog is released only by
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
        /// <summary>
        /// Counterpart of GetUserTorsorsPage; clearing the field makes repeated calls harmless.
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
            FeatureName = "JOINT_DESIGN_NA";
            return true;
        }

        public void InvalidFeature(int reserved)
        {
        }

        public string GetExportName()
        {
            return ("");
        }

        public string GetImportName()
        {
            return ("");
        }

        /// <summary>
        /// Builds the report path from the joint's module output name, the same base name
        /// CheckJoint and PresizeJoint write to. The quick report is always .txt. For the detailed
        /// report the stored ReportFormat value is read or initialised from the default. As a side
        /// effect the format is recorded in m_DetailedReportFormat: 0 gives RTF and .rtf, any other
        /// value HTML and .html.
        /// </summary>
        public string GetLastReportFilename(bool bQuickReportFilename)
        {
            if (bQuickReportFilename)
            {
                return (m_joint.GetModuleOutputFileName(this) + ".txt");
            }
            else
            {
                int nDetailedReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
                if (nDetailedReportFormat == 0)
                {
                    m_DetailedReportFormat = eDetailedReportFormat.kRTF;
                    return (m_joint.GetModuleOutputFileName(this) + ".rtf");
                }
                else
                {
                    m_DetailedReportFormat = eDetailedReportFormat.kHTML;
                    return (m_joint.GetModuleOutputFileName(this) + ".html");
                }
            }
        }

        /// <summary>
        /// Check and presize are offered, import and export are not. Using load cases is offered
        /// only when the stored AutomaticValues value is 0.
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
            try
            {
                // If reading or casting the stored value throws, the catch block writes 1 under
                // AutomaticValues and still reports load cases as available.
                bUseLoadCasesAvailable = (int)((dynamic)Joint.GetJointNSAModuleSpecificData(this, "AutomaticValues")) == 0;
            }
            catch (Exception)
            {
                bUseLoadCasesAvailable = true;
                ((dynamic)Joint).SetJointNSAModuleSpecificData(this, 1, "AutomaticValues");
            }
        }
        /// <summary>
        /// Creates the torsors dialog, binds it to this module and adds a rule page that carries
        /// the dialog's window handle; the dialog stays referenced in m_pTorsorsPage until
        /// FreeUserPages disposes it.
        /// </summary>
        public void GetUserPages(RulePageArray pagesRet, PropertySheetData pPropSheetData)
        {

            m_pTorsorsPage = new TorsorsDlg(true, true);
            m_pTorsorsPage.setJoint(this);
            RulePage pTorsorsPage = m_joint.CreateRulePage();
            (pTorsorsPage).title = 88136;
            pTorsorsPage.hWnd = m_pTorsorsPage.Handle.ToInt32();
            (pagesRet).Add(pTorsorsPage);

        }

        /// <summary>
        /// Same pattern as GetUserPages for the standard settings dialog, which sets the sheet
        /// prompt and the page title to the same prompt id; FreeUserPages releases it.
        /// </summary>
        public void GetUserSettingsPages(RulePageArray pagesSettingsRet, PropertySheetData pPropSheetData)
        {

            pPropSheetData.SheetPrompt = 88140;

            m_pSettingsPage = new NAStandardDlg(true);
            m_pSettingsPage.setJoint(this);
            RulePage pSettingsPage = m_joint.CreateRulePage();
            pSettingsPage.title = 88140;
            pSettingsPage.hWnd = m_pSettingsPage.Handle.ToInt32();
            pagesSettingsRet.Add(pSettingsPage);


        }
        /// <summary>
        /// Fills the caller's page with the handle of a new simple torsors dialog; the dialog is
        /// kept in m_SimpleTorsorsPage until FreeUserTorsorsPage disposes it.
        /// </summary>
        public void GetUserTorsorsPage(RulePage pageRet)
        {
            m_SimpleTorsorsPage = new SimpleTorsorsDlg(true, true);
            m_SimpleTorsorsPage.setJoint(this);
            pageRet.hWnd = m_SimpleTorsorsPage.Handle.ToInt32();
        }

        public eJointStatus ImportJoint()
        {
            return eJointStatus.kNoData;
        }

        /// <summary>
        /// Starts a fresh report in the joint's units and, as a side effect, recreates
        /// m_UnitFormattableString with the same units, which later report steps read through
        /// GenericString. The subtitle follows m_NAStandard, so setDefaultValues must run first;
        /// otherwise the constructor's LRFD default decides it.
        /// </summary>
        private JointDesignReport GenerateReportDescription()
        {

            JointDesignReport Report = new JointDesignReport(new UnitsManager(m_joint.Units));
            Report.Name = Prompts.Instance["HSSBracingComplex_ReportTitle"];

            m_UnitFormattableString = new UnitFormattableString(new UnitsManager(m_joint.Units));

            if (m_NAStandard == NAStandard.kLRFD)
                Report.SubTitle = Prompts.Instance["Standard_LRFD"];
            else
                Report.SubTitle = Prompts.Instance["Standard_ASD"];

            Report.AddDescription(Prompts.Instance["HSSBracingComplex_ReportTitle"] + " " + Prompts.Instance["Description"]);

            return Report;
        }

        /// <summary>
        /// Verifies the existing joint for every load case and writes the reports. The order is
        /// fixed. Input objects come first, then setDefaultValues(true), which loads forces,
        /// profile data and the materials of created parts, then the report header. A failed input
        /// force check returns kNoData before any geometry is computed. The status starts at
        /// kNoData and every check result is OR-ed into it.
        /// </summary>
        public eJointStatus CheckJoint()
        {
            eJointStatus nEratedJoint = eJointStatus.kNoData;

            getInputObjects(out m_Column, out m_Diagonal, out m_AdditionalObject);
            bool bShowLoadCaseName;
            setDefaultValues(true, out bShowLoadCaseName);
            // m_WeldsThickness is a field, so sizes left by an earlier run are dropped before
            // checkWeld appends this run's first-load-case sizes.
            m_WeldsThickness.Clear();

            JointDesignReport Report = GenerateReportDescription();
            // The three element labels follow the input order: the column, then a plate or a beam
            // label for input 1 depending on its kind, then the diagonal.
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>()
            {
                AstCrtlDb.Instance.readUPS_PRP(130001),
                m_joint.InputObjects[1].IsKindOf(eClassType.kPlateEntity) ? AstCrtlDb.Instance.readUPS_PRP(88047) : AstCrtlDb.Instance.readUPS_PRP(71302),
                AstCrtlDb.Instance.readUPS_PRP(96842)
            });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);
            // When the input forces do not pass, the run stops here and no report files are
            // generated by this method.
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.kNoData;

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAHSSBracingComplex_NSAModule");

            JointFillerData fillerData = new JointFillerData();
            // readButStrapInfo derives butt strap values from fields readFillerData has just set,
            // so the two calls must keep this order.
            readFillerData(ref fillerData);
            readButStrapInfo(ref fillerData);

            RectangularBoltPattern BoltPatternOnGusset;
            // The two gusset-side patterns are built once per run; CheckJoint does not change
            // them, while PresizeJoint passes them by ref to presizeBolts.
            getBoltPatternOnGusset(ref fillerData, out BoltPatternOnGusset);
            RectangularBoltPattern BoltPatternOnButtStrap;
            getBoltPatternOnButtStrap(ref fillerData, out BoltPatternOnButtStrap);

            // computeCSAndPlanes needs the gusset pattern's total vertical length, and
            // computeGussetEdgeForces needs the planes it builds, so both calls must precede the
            // load-case loop that reads the component force arrays.
            computeCSAndPlanes(fillerData, BoltPatternOnGusset);
            computeGussetEdgeForces();

            // One pass per load case; nTorsorsIndex picks that case's entry in m_dfP, m_dfV,
            // m_dfM, the projected arrays and the six edge component arrays.
            for (int nTorsorsIndex = 0; nTorsorsIndex < m_sCaseName.Length; ++nTorsorsIndex)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[nTorsorsIndex]));

                // Gusset bolts are checked only when both the along and across bolt counts are
                // nonzero; the butt strap bolts also need nNoBoltsOnSandwichPlate to be 0.
                if (fillerData.nBolt1NoBoltsOblong != 0 && fillerData.nBolt1NoBoltsAlong != 0)
                    nEratedJoint |= checkBolts(fillerData, Report, BoltPatternOnGusset, eCheckOn.kOnGusset, eVerificationType.kCheck, nTorsorsIndex);

                if (fillerData.nBolt1NoBoltsOblong != 0 && fillerData.nBolt1NoBoltsAlong != 0 && fillerData.nNoBoltsOnSandwichPlate == 0)
                    nEratedJoint |= checkBolts(fillerData, Report, BoltPatternOnButtStrap, eCheckOn.kOnButtStrap, eVerificationType.kCheck, nTorsorsIndex);

                // The brace and the three plates are checked for every load case whatever the edge
                // connection types are.
                nEratedJoint |= checkBrace(fillerData, Report, nTorsorsIndex);
                nEratedJoint |= checkPlates(fillerData, BoltPatternOnGusset, BoltPatternOnButtStrap, Report, nTorsorsIndex);

                string[] sReportMessage;
                // Eight prompt keys: 0 and 1 for the gusset weld at the column and at input 1, 2
                // and 3 for end plates at each, 4 for the gusset-to-end-plate weld, 5 and 6 for
                // angles at each member, 7 for angles at the gusset.
                getReportMessages(out sReportMessage);

                // Index 0 is the gusset edge at the column and index 1 the edge at input 1;
                // nConnectionAtMember and every per-edge array in the filler data use the same
                // index.
                for (int nIndex = 0; nIndex < 2; ++nIndex)
                {
                    // Going by the checks each case runs: 0 welds the gusset to the member, 1
                    // welds an end plate to the member and the gusset to it, 2 bolts an end plate
                    // to the member, 3 bolts clip angles to both, 4 bolts angles to the member and
                    // welds them to the gusset, 5 welds them to the member and bolts them to the
                    // gusset. Other values add nothing for that edge.
                    switch (fillerData.nConnectionAtMember[nIndex])
                    {
                        case 0:
                            {
                                Report.AddChapter(Prompts.Instance[sReportMessage[nIndex]]);
                                nEratedJoint |= checkWeld(fillerData, Report, eCheckWeld.kGussetColumn, nTorsorsIndex, nIndex);
                                break;
                            }
                        // The end plate is welded on both sides, so two weld chapters follow, the
                        // second one shared by both edges through key 4.
                        case 1:
                            {
                                Report.AddChapter(Prompts.Instance[sReportMessage[nIndex + 2]]);
                                nEratedJoint |= checkWeld(fillerData, Report, eCheckWeld.kEndPlateColumn, nTorsorsIndex, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[4]]);
                                nEratedJoint |= checkWeld(fillerData, Report, eCheckWeld.kGussetEndPlate, nTorsorsIndex, nIndex);
                                break;
                            }
                        // Besides the pattern, the end plate builder returns left and right
                        // offsets between plate and member width; only the end plate bolt check
                        // uses them, every other call passes 0.
                        case 2:
                            {
                                RectangularBoltPattern BoltPatternOnEndPlate;
                                double dLeftOffset, dRightOffset;
                                getBoltPatternOnEndPlate(ref fillerData, out BoltPatternOnEndPlate, out dLeftOffset, out dRightOffset, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[nIndex + 2]]);
                                nEratedJoint |= checkBoltsToMember(fillerData, Report, BoltPatternOnEndPlate, dLeftOffset, dRightOffset, eCheckOn.kOnEndPlate, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkEndPlate(fillerData, Report, BoltPatternOnEndPlate, false, nTorsorsIndex, nIndex);
                                // Prying for an end plate takes the end plate pattern in the
                                // member-side slot and no gusset-side pattern.
                                nEratedJoint |= PryingCheck(fillerData, Report, BoltPatternOnEndPlate, null, nTorsorsIndex, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[4]]);
                                nEratedJoint |= checkWeld(fillerData, Report, eCheckWeld.kGussetEndPlate, nTorsorsIndex, nIndex);
                                break;
                            }
                        // Both angle legs are bolted, so two patterns are built; staggering, when
                        // set, shifts the member side for values 1 and 3 and the gusset side for
                        // values 2 and 4.
                        case 3:
                            {
                                RectangularBoltPattern BoltPatternOnClipAngleToMain, BoltPatternOnClipAngleToGusset;
                                getBoltPatternOnClipAngleToMain(ref fillerData, out BoltPatternOnClipAngleToMain, nIndex);
                                getBoltPatternOnClipAngleToGusset(ref fillerData, out BoltPatternOnClipAngleToGusset, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[nIndex + 5]]);
                                nEratedJoint |= checkBoltsToMember(fillerData, Report, BoltPatternOnClipAngleToMain, 0, 0, eCheckOn.kOnAngle, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToMain, false, true, nTorsorsIndex, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[7]]);
                                nEratedJoint |= checkBoltsToMember(fillerData, Report, BoltPatternOnClipAngleToGusset, 0, 0, eCheckOn.kOnGusset, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToGusset, false, false, nTorsorsIndex, nIndex);
                                // Both patterns go to PryingCheck here; case 4 passes only the
                                // member-side pattern and case 5 only the gusset-side one,
                                // matching the leg that is bolted.
                                nEratedJoint |= PryingCheck(fillerData, Report, BoltPatternOnClipAngleToMain, BoltPatternOnClipAngleToGusset, nTorsorsIndex, nIndex);
                                break;
                            }
                        case 4:
                            {
                                RectangularBoltPattern BoltPatternOnClipAngleToMain;
                                getBoltPatternOnClipAngleToMain(ref fillerData, out BoltPatternOnClipAngleToMain, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[nIndex + 5]]);
                                nEratedJoint |= checkBoltsToMember(fillerData, Report, BoltPatternOnClipAngleToMain, 0, 0, eCheckOn.kOnAngle, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToMain, false, true, nTorsorsIndex, nIndex);
                                nEratedJoint |= PryingCheck(fillerData, Report, BoltPatternOnClipAngleToMain, null, nTorsorsIndex, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[7]]);
                                nEratedJoint |= checkWeld(fillerData, Report, eCheckWeld.kAngleGusset, nTorsorsIndex, nIndex);
                                break;
                            }
                        // Case 5 is the mirror of case 4: the member leg is welded and the gusset
                        // leg is bolted and checked for bearing, shear and prying.
                        case 5:
                            {
                                RectangularBoltPattern BoltPatternOnClipAngleToGusset;
                                getBoltPatternOnClipAngleToGusset(ref fillerData, out BoltPatternOnClipAngleToGusset, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[nIndex + 5]]);
                                nEratedJoint |= checkWeld(fillerData, Report, eCheckWeld.kAngleColumnOrAddObj, nTorsorsIndex, nIndex);
                                Report.AddChapter(Prompts.Instance[sReportMessage[7]]);
                                nEratedJoint |= checkBoltsToMember(fillerData, Report, BoltPatternOnClipAngleToGusset, 0, 0, eCheckOn.kOnGusset, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToGusset, false, false, nTorsorsIndex, nIndex);
                                nEratedJoint |= PryingCheck(fillerData, Report, null, BoltPatternOnClipAngleToGusset, nTorsorsIndex, nIndex);
                                break;
                            }
                    }
                }
            }

            // After all load cases the capacity summary, the weld sizes gathered for the first
            // case and the overall conclusion are added. Then one text report (long or short) and
            // one detailed report (RTF or HTML) are written under the joint's output name.
            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nEratedJoint);
            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            // m_ConclusionReportFormat and m_DetailedReportFormat were set by setDefaultValues at
            // the start of this run.
            if (m_ConclusionReportFormat == eTextReportFormat.kLong)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.kRTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            return nEratedJoint;
        }

        /// <summary>
        /// Mirrors CheckJoint, with the bolt and weld checks replaced by presize loops that change
        /// the filler data and store accepted values as joint parameters. Brace, plate, end plate,
        /// angle and prying checks still run as plain checks on the resized data. The status starts
        /// at kDesigned, not kNoData. With fewer than three inputs, or when the input forces do not
        /// pass, kNoData is returned.
        /// </summary>
        public eJointStatus PresizeJoint()
        {
            eJointStatus nEratedJoint = eJointStatus.kDesigned;

            if (m_joint.InputObjects.Count < 3)
                return eJointStatus.kNoData;

            getInputObjects(out m_Column, out m_Diagonal, out m_AdditionalObject);
            bool bShowLoadCaseName;
            // false makes setDefaultValues keep the default materials instead of reading them from
            // parts already created for the joint.
            setDefaultValues(false, out bShowLoadCaseName);
            m_WeldsThickness.Clear();

            JointDesignReport Report = GenerateReportDescription();
            UtilsBase.addConnectedElements(Report, m_joint, m_UnitFormattableString, new List<string>()
            {
                AstCrtlDb.Instance.readUPS_PRP(130001),
                m_joint.InputObjects[1].IsKindOf(eClassType.kPlateEntity) ? AstCrtlDb.Instance.readUPS_PRP(88047) : AstCrtlDb.Instance.readUPS_PRP(71302),
                AstCrtlDb.Instance.readUPS_PRP(96842)
            });
            UtilsBase.addForcesAtEdges();
            UtilsBase.addLoadingCases(Report, GenericString, m_dfM, m_dfP, m_dfV, m_sCaseName);
            if (!UtilsBase.checkInputForces(Report, m_joint, this, m_DetailedReportFormat, m_sCaseName))
                return eJointStatus.kNoData;

            UtilsBase.addJointDescription(Report, this, GenericString);
            UtilsBase.addJointDetailPictures(Report, m_joint, this, m_DetailedReportFormat, "NAHSSBracingComplex_NSAModule");

            JointFillerData fillerData = new JointFillerData();
            readFillerData(ref fillerData);
            readButStrapInfo(ref fillerData);
            // Runs after readFillerData and before the gusset patterns are built, so the bolt
            // standard, set, material and diameter used for presizing come from the situation
            // parameters.
            setSituationPresizeValues(ref fillerData);

            // The filler data and the patterns go to the presize calls by ref, so a diameter or
            // weld size chosen for one load case is the starting point for the next case and for
            // later checks in the same case.
            RectangularBoltPattern BoltPatternOnGusset;
            getBoltPatternOnGusset(ref fillerData, out BoltPatternOnGusset);
            RectangularBoltPattern BoltPatternOnButtStrap;
            getBoltPatternOnButtStrap(ref fillerData, out BoltPatternOnButtStrap);

            computeCSAndPlanes(fillerData, BoltPatternOnGusset);
            computeGussetEdgeForces();

            for (int nTorsorsIndex = 0; nTorsorsIndex < m_sCaseName.Length; ++nTorsorsIndex)
            {
                Report.AddLoadCase(GenericString.Format(Prompts.Instance["LoadingCaseName"], m_sCaseName[nTorsorsIndex]));

                // Same bolt conditions as in CheckJoint; presizeBolts rebuilds the pattern from
                // the filler data on each trial.
                if (fillerData.nBolt1NoBoltsOblong != 0 && fillerData.nBolt1NoBoltsAlong != 0)
                    nEratedJoint |= presizeBolts(ref fillerData, Report, ref BoltPatternOnGusset, eCheckOn.kOnGusset, nTorsorsIndex);

                if (fillerData.nBolt1NoBoltsOblong != 0 && fillerData.nBolt1NoBoltsAlong != 0 && fillerData.nNoBoltsOnSandwichPlate == 0)
                    nEratedJoint |= presizeBolts(ref fillerData, Report, ref BoltPatternOnButtStrap, eCheckOn.kOnButtStrap, nTorsorsIndex);

                nEratedJoint |= checkBrace(fillerData, Report, nTorsorsIndex);
                // checkPlates receives the patterns as the presize calls left them, so the plate
                // checks use the newly chosen diameter.
                nEratedJoint |= checkPlates(fillerData, BoltPatternOnGusset, BoltPatternOnButtStrap, Report, nTorsorsIndex);

                // No chapter is added here, unlike CheckJoint: each presize call copies the last
                // chapter of its own trial report into Report.
                for (int nIndex = 0; nIndex < 2; ++nIndex)
                {
                    switch (fillerData.nConnectionAtMember[nIndex])
                    {
                        case 0:
                            {
                                nEratedJoint |= presizeWeld(ref fillerData, Report, eCheckWeld.kGussetColumn, nTorsorsIndex, nIndex);
                                break;
                            }
                        case 1:
                            {
                                nEratedJoint |= presizeWeld(ref fillerData, Report, eCheckWeld.kEndPlateColumn, nTorsorsIndex, nIndex);
                                nEratedJoint |= presizeWeld(ref fillerData, Report, eCheckWeld.kGussetEndPlate, nTorsorsIndex, nIndex);
                                break;
                            }
                        case 2:
                            {
                                RectangularBoltPattern BoltPatternOnEndPlate;
                                double dLeftOffset, dRightOffset;
                                getBoltPatternOnEndPlate(ref fillerData, out BoltPatternOnEndPlate, out dLeftOffset, out dRightOffset, nIndex);
                                // The end plate pattern is rebuilt inside presizeBoltsToMember,
                                // and by ref it returns the final pattern used by the end plate
                                // and prying checks below.
                                nEratedJoint |= presizeBoltsToMember(ref fillerData, Report, ref BoltPatternOnEndPlate, eCheckOn.kOnEndPlate, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkEndPlate(fillerData, Report, BoltPatternOnEndPlate, false, nTorsorsIndex, nIndex);
                                nEratedJoint |= PryingCheck(fillerData, Report, BoltPatternOnEndPlate, null, nTorsorsIndex, nIndex);
                                nEratedJoint |= presizeWeld(ref fillerData, Report, eCheckWeld.kGussetEndPlate, nTorsorsIndex, nIndex);
                                break;
                            }
                        case 3:
                            {
                                RectangularBoltPattern BoltPatternOnClipAngleToMain, BoltPatternOnClipAngleToGusset;
                                getBoltPatternOnClipAngleToMain(ref fillerData, out BoltPatternOnClipAngleToMain, nIndex);
                                getBoltPatternOnClipAngleToGusset(ref fillerData, out BoltPatternOnClipAngleToGusset, nIndex);
                                nEratedJoint |= presizeBoltsToMember(ref fillerData, Report, ref BoltPatternOnClipAngleToMain, eCheckOn.kOnAngle, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToMain, false, true, nTorsorsIndex, nIndex);
                                // Both angle-bolt presizes change dBoltsDiameterMembersConnection,
                                // so the gusset-side search starts from the diameter the member
                                // side settled on.
                                nEratedJoint |= presizeBoltsToMember(ref fillerData, Report, ref BoltPatternOnClipAngleToGusset, eCheckOn.kOnGusset, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToGusset, false, false, nTorsorsIndex, nIndex);
                                nEratedJoint |= PryingCheck(fillerData, Report, BoltPatternOnClipAngleToMain, BoltPatternOnClipAngleToGusset, nTorsorsIndex, nIndex);
                                break;
                            }
                        case 4:
                            {
                                RectangularBoltPattern BoltPatternOnClipAngleToMain;
                                getBoltPatternOnClipAngleToMain(ref fillerData, out BoltPatternOnClipAngleToMain, nIndex);
                                nEratedJoint |= presizeBoltsToMember(ref fillerData, Report, ref BoltPatternOnClipAngleToMain, eCheckOn.kOnAngle, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToMain, false, true, nTorsorsIndex, nIndex);
                                nEratedJoint |= PryingCheck(fillerData, Report, BoltPatternOnClipAngleToMain, null, nTorsorsIndex, nIndex);
                                nEratedJoint |= presizeWeld(ref fillerData, Report, eCheckWeld.kAngleGusset, nTorsorsIndex, nIndex);
                                break;
                            }
                        case 5:
                            {
                                RectangularBoltPattern BoltPatternOnClipAngleToGusset;
                                getBoltPatternOnClipAngleToGusset(ref fillerData, out BoltPatternOnClipAngleToGusset, nIndex);
                                // For case 5 the weld is presized before the gusset-side bolts,
                                // the same order in which CheckJoint reports them.
                                nEratedJoint |= presizeWeld(ref fillerData, Report, eCheckWeld.kAngleColumnOrAddObj, nTorsorsIndex, nIndex);
                                nEratedJoint |= presizeBoltsToMember(ref fillerData, Report, ref BoltPatternOnClipAngleToGusset, eCheckOn.kOnGusset, nTorsorsIndex, nIndex);
                                nEratedJoint |= checkAngle(fillerData, Report, BoltPatternOnClipAngleToGusset, false, false, nTorsorsIndex, nIndex);
                                nEratedJoint |= PryingCheck(fillerData, Report, null, BoltPatternOnClipAngleToGusset, nTorsorsIndex, nIndex);
                                break;
                            }
                    }
                }
            }

            UtilsBase.SetParametersConnectionCapacity(m_joint, this, Report);
            NAUtils.setConnectionCappacity(Report, GenericString);
            NAUtils.addWeldsThickness(Report, m_UnitFormattableString, m_WeldsThickness);
            UtilsBase.addConclusion(Report, nEratedJoint);
            Report.SetSupportMathMl(true);
            Report.SetDisplayFormula(m_DisplayOptions);

            if (m_ConclusionReportFormat == eTextReportFormat.kLong)
                Report.GenerateConclusionReport(m_joint.GetModuleOutputFileName(this) + ".txt");
            else
                Report.GenerateShortReport(m_joint.GetModuleOutputFileName(this) + ".txt");

            if (m_DetailedReportFormat == eDetailedReportFormat.kRTF)
                Report.GenerateDetailedRTFReport(m_joint.GetModuleOutputFileName(this) + ".rtf");
            else
                Report.GenerateDetailedReport(m_joint.GetModuleOutputFileName(this) + ".html");

            return nEratedJoint;
        }

        /// <summary>
        /// Holds the joint parameters read by readFillerData plus values derived by
        /// readButStrapInfo. It is a struct, passed by value to the checks and by ref to the
        /// presize methods. Its array fields are references, so a copy still shares their contents.
        /// Every array has two slots: index 0 for the gusset edge at the column and index 1 for the
        /// edge at input 1.
        /// </summary>
        private struct JointFillerData
        {
            public int nShapeAtColumn;
            public int nShapeAtPlate;
            public int nDistanceLayout;
            public int nAligned2BasePlate;
            public double dOffset;
            /// <summary>
            /// Gusset plate thickness; it is also the gusset side in angle-to-gusset bolt and weld
            /// checks and the thickness passed to both axial load checks.
            /// </summary>
            public double dThickness;
            public double dProjection1;
            public double dProjection2;
            public double dUpperWidth;
            /// <summary>
            /// Gusset edge length at the column. It is the weld length at edge 0, the end plate
            /// reference height there, and the offset between plane 1 and plane 2 in
            /// computeCSAndPlanes.
            /// </summary>
            public double dGussetHeight;
            /// <summary>
            /// Gusset edge length at input 1, the edge-1 counterpart of dGussetHeight;
            /// gussetBucklingLengths also compares it with L2.
            /// </summary>
            public double dLowerWidth;
            public double dOffsetFromPlate;
            public double dProjection;

            /// <summary>
            /// 0 makes computeCSAndPlanes derive the cut back from the diagonal angle and the
            /// column section; any other value uses dBolt1CutBack directly.
            /// </summary>
            public int nBolt1CutBackLayout;
            public double dBolt1CutBack;
            public double dBolt1EdgeDistSandwich;
            /// <summary>
            /// Bolt rows along the diagonal. The gusset and butt strap patterns both use it, and
            /// each gets this count plus one row distances.
            /// </summary>
            public int nBolt1NoBoltsAlong;
            public double dBolt1IntermedDistAlong;
            public double dBolt1EdgeDistGusset;
            public double dBolt1EdgeDist;
            /// <summary>
            /// Bolt columns across the diagonal; the gusset and butt strap patterns have this count
            /// plus one column distances.
            /// </summary>
            public int nBolt1NoBoltsOblong;
            public double dBolt1IntermedDistOblong;

            /// <summary>
            /// 0 enables the butt strap bolt check and selects the slot length formula in
            /// readButStrapInfo; nonzero uses the other formula.
            /// </summary>
            public int nNoBoltsOnSandwichPlate;
            /// <summary>
            /// 2 adds a third plate to the gusset pattern and a second one to the butt strap
            /// pattern, and makes checkBolts count two identical connected objects; other values
            /// count one.
            /// </summary>
            public int nNoOfSandwichPlates;
            public double dSandwichThickness;
            public double dSandwichDistGussetBut;
            public double dSandwichEdgeDistBut;
            public double dSandwichIntermDist;
            public double dSandwichEdgeDistSandwich;
            public double dSandwichLength;

            /// <summary>
            /// Nonzero makes readButStrapInfo derive edge distance, slot length and width; the
            /// value 1 also adds one plate to the butt strap pattern.
            /// </summary>
            public int nCreateButtStrap;
            /// <summary>
            /// Type 2 takes the strap width from the diagonal's inner dimension and centres the
            /// bolt spread across that width.
            /// </summary>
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
            /// Not a joint parameter: set only by readButStrapInfo when a butt strap is created,
            /// otherwise left at 0.
            /// </summary>
            public double dButtStrapEdgeDistance;
            /// <summary>
            /// Derived slot length passed to the brace check as the connection length; stays 0 when
            /// no butt strap is created.
            /// </summary>
            public double dButtStrapSlotLengthCalculated;

            /// <summary>
            /// Diameter of the bolts through gusset, sandwich and butt strap; presizeBolts changes
            /// it, while the edge connections use dBoltsDiameterMembersConnection.
            /// </summary>
            public double dBoltsDiameter;
            public string sBoltsStandard;
            public string sBoltsMaterial;
            public string sBoltsSet;
            /// <summary>
            /// Weld size at edge 0; dWeldBaseGusset is the one at edge 1. computeWeldInfo uses the
            /// edge's value for every weld type at that edge, and presizeWeld raises it.
            /// </summary>
            public double dWeldColumnGusset;
            public double dWeldBaseGusset;
            public double dWeldButDiag;

            /// <summary>
            /// 1 keeps stiffener 1, 2 keeps stiffener 2, 3 keeps both; for any other value
            /// readFillerData sets both widths to 0.
            /// </summary>
            public int nStiffener;
            public double dStiffenerThickness;
            public double dStiffener1Width;
            public double dStiffener2Width;


            /// <summary>
            /// Connection type per gusset edge, 0 to 5; the meaning of each value is set by the
            /// switch in CheckJoint and PresizeJoint.
            /// </summary>
            public int[] nConnectionAtMember;
            /// <summary>
            /// Bolt diameter for end plate and angle connections at the edges, shared by both edges
            /// and changed by presizeBoltsToMember.
            /// </summary>
            public double dBoltsDiameterMembersConnection;
            public string sBoltsStandardMembersConnection;
            public string sBoltsMaterialMembersConnection;
            public string sBoltsSetMembersConnection;

            // plates with open bolts
            public double[] dEndPlateThickness;
            /// <summary>
            /// Width layouts 0 to 3 and height layouts 0 to 3 for each edge's end plate are
            /// interpreted by getBoltPatternOnEndPlate; checkEndPlate and computeWeldInfo read the
            /// height fields too.
            /// </summary>
            public int[] nEndPlateWidthLayout;
            public double[] dEndPlateWidth;
            public double[] dEndPlateWidthOffset1;
            public double[] dEndPlateWidthOffset2;
            public int[] nEndPlateHeightLayout;
            public double[] dEndPlateHeight;
            public double[] dEndPlateHeightOffset1;
            public double[] dEndPlateHeightOffset2;
            /// <summary>
            /// 0 means two angles: three plates in the angle patterns and two identical objects in
            /// the angle checks; any other value means one angle.
            /// </summary>
            public int[] nClipAngleNumberOfAngles;

            public string[] sClipAngleSectionType;
            public string[] sClipAngleSectionSize;
            /// <summary>
            /// 1 puts the profile height leg on the member and the width leg on the gusset; other
            /// values swap them.
            /// </summary>
            public int[] nClipAngleLongLegSide;
            /// <summary>
            /// 0 measures the member-side bolt line by the back mark alone; other values also
            /// subtract dClipAngleClearanceToGusset from the first column distance and add it to
            /// the second.
            /// </summary>
            public int[] nClipAngleSetOutAtMain;
            public double[] dClipAngleBackMark1;
            public double[] dClipAngleClearanceToMain;
            public int[] nClipAngleSetOutAtGusset;
            public double[] dClipAngleBackMark2;
            public double[] dClipAngleClearanceToGusset;

            /// <summary>
            /// Read only when the end plate width layout is 2: 1 centres the bolt gauge on the
            /// plate, other values place it from the member width and both width offsets.
            /// </summary>
            public int[] nBoltLayoutPBM;
            /// <summary>
            /// 1 takes the bolt gauge from the member's gauge lines; other values use dGaugePBM.
            /// </summary>
            public int[] nBoltsOnGaugeLinePBM;
            public double[] dGaugePBM;
            public double[] dEdgeDistance1PBM;
            public double[] dEdgeDistance2PBM;
            public double[] dOffset1PBM;
            /// <summary>
            /// Bolt rows on each end plate; every end plate pattern has two columns.
            /// </summary>
            public int[] nNumberOfBoltsPBM;
            public double[] dIntermediateDistancePBM;
            public double[] dEdgeDistance3PBM;
            public double[] dEdgeDistance4PBM;
            public double[] dOffset2PBM;
            public int[] nClipAnggleSetOut;
            public double[] dClipAngleSetOutDistance;
            public int[] nClipAngleNumberOfBolts;
            public double[] dClipAngleEdgeDistance1;
            public double[] dClipAngleSpacing;
            public double[] dClipAngleEdgeDistance2;
            /// <summary>
            /// Used only for connection type 3. 1 and 3 shift the member-side rows by half a
            /// spacing, 2 and 4 the gusset-side rows, and 3 and 4 also drop one bolt from that
            /// side.
            /// </summary>
            public int[] nClipAngleBoltStagger;
            public double[] dClipAngleLength;
            /// <summary>
            /// Selects slotted hole sets on the member side: 2 slots set 0, 1 slots set 1, 3 slots
            /// both, any other value none.
            /// </summary>
            public int[] nSlottedPartsMain;
            /// <summary>
            /// 0 lengthens the slot horizontally with a horizontal offset; other values lengthen it
            /// vertically with a vertical offset.
            /// </summary>
            public int[] nSlotDirectionMain;
            public double[] dSlotOffsetMain;
            public double[] dSlotLengthMain;
            /// <summary>
            /// Gusset-side counterparts of the slot fields above, read by
            /// getBoltPatternOnClipAngleToGusset with the same value rules.
            /// </summary>
            public int[] nSlottedPartsGusset;
            public int[] nSlotDirectionGusset;
            public double[] dSlotOffsetGusset;
            public double[] dSlotLengthGusset;
        }


        //status check
        eJointStatus checkBolts(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern,
            eCheckOn nCheckOn, eVerificationType verificationType, int nTorsorsIndex)
        {

            // Checks the bolts through the gusset or butt strap and the sandwich plates for one
            // load case and returns kDesigned or kFailed. Slot 0 of both arrays is the gusset or
            // butt strap and slot 1 the sandwich plate; any other eCheckOn value leaves slot 0 at
            // zero. The chapter title is added to whatever report is passed, which for presizing
            // is a trial report.
            double[] ConnObjsThicks = new double[2];
            double[] ConnObjTensileStrength = new double[2];

            if (nCheckOn == eCheckOn.kOnGusset)
            {
                Report.AddChapter(Prompts.Instance["JCheck_BoltsOnGusset"]);
                ConnObjsThicks[0] = fillerData.dThickness;
                ConnObjTensileStrength[0] = m_GussetMaterial.Fu;
            }
            else if (nCheckOn == eCheckOn.kOnButtStrap)
            {
                Report.AddChapter(Prompts.Instance["JCheck_BoltsOnButtStrapPlate"]);
                ConnObjsThicks[0] = fillerData.dButtStrapThick;
                ConnObjTensileStrength[0] = m_ButtStrapMaterial.Fu;
            }

            // A presize trial resets the report's capacity values before checking, so each trial's
            // capacities replace the previous trial's instead of adding to them.
            if (verificationType == eVerificationType.kPresize)
                Report.ConnectionCapacity.resetValues();

            // The sandwich side is the same for both plate choices; its thickness and material
            // come from the filler data and setDefaultValues.
            ConnObjsThicks[1] = fillerData.dSandwichThickness;
            ConnObjTensileStrength[1] = m_SandwichMaterial.Fu;
            //Bolt Verification

            BoltStrengthCheck BoltVerification = new BoltStrengthCheck(NAJoints.HSSBracingComplex, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, ConnObjTensileStrength, ConnObjsThicks, false, 0);

            if (verificationType == eVerificationType.kCheck)
                BoltVerification.UsedForChecking = true;
            else BoltVerification.UsedForChecking = false;

            BoltVerification.BoltStandard = fillerData.sBoltsStandard;
            BoltVerification.ThreadCondition = m_BoltThreadCondition;
            BoltVerification.BoltMaterial = fillerData.sBoltsMaterial;

            BoltVerification.UseElasticMethod = m_nBoltCheckMethod;
            // With two sandwich plates the checker is told there are two identical connected
            // objects; any other count gives one.
            if (fillerData.nNoOfSandwichPlates == 2)
                BoltVerification.NumberOfIdenticalConnObjs = 2;
            else BoltVerification.NumberOfIdenticalConnObjs = 1;
            if (nCheckOn == eCheckOn.kOnGusset)
                BoltVerification.HSSJointCheck = NAUtils.kGussetPlate | NAUtils.kSandwichPlate;
            else if (nCheckOn == eCheckOn.kOnButtStrap)
                BoltVerification.HSSJointCheck = NAUtils.kButtStrapPlate | NAUtils.kSandwichPlate;

            // A zero or negative axial force marks the case as shear only; Check below still
            // receives the magnitude of the force.
            if (m_dfP[nTorsorsIndex] < 0 || Utils.Equals(m_dfP[nTorsorsIndex], 0)) BoltVerification.OnlyShearForceExists = true;


            // The axial force and its projection go in as absolute values, while the projected
            // shear and the shear keep their sign.
            if (BoltVerification.Check(Math.Abs(m_dfP[nTorsorsIndex]), Math.Abs(m_dfP_proj[nTorsorsIndex]), m_dfV_proj[nTorsorsIndex], m_dfV[nTorsorsIndex]) != CheckState.kSucceed)
                return (eJointStatus.kFailed);

            return (eJointStatus.kDesigned);
        }

        /// <summary>
        /// Checks the diagonal for the magnitude of the axial force, using its profile data at the
        /// cut end and its material. The butt strap gap and thickness and the computed slot length
        /// describe the connection. A section shape of D or O selects the round-section rules; any
        /// other shape the rectangular ones.
        /// </summary>
        eJointStatus checkBrace(JointFillerData fillerData, JointDesignReport Report, int nTorsorsIndex)
        {

            Report.AddChapter(Prompts.Instance["JCheck_BraceTensionStrength"]);

            BraceStrengthCheck BraceVerification = new BraceStrengthCheck(NAJoints.HSSBracingComplex, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, null, m_ProfilesData[1], m_ProfilesData[1].Material);
            bool bMainBeamRotated;
            // The diagonal is passed first here, so the flag says whether the diagonal is rotated
            // relative to the column, the reverse argument order from the edge checks.
            Utils.isMainBeamRotated(m_Diagonal, m_Column, out bMainBeamRotated, true);
            BraceVerification.BraceIsRotated = bMainBeamRotated;
            BraceVerification.SectionalArea = m_ProfilesData[1].SectionalArea;
            BraceVerification.Gap = fillerData.dButtStrapGap;
            BraceVerification.ButtStrapPlateThick = fillerData.dButtStrapThick;
            BraceVerification.LengthOfConnection = fillerData.dButtStrapSlotLengthCalculated;
            if (m_ProfilesData[1].SectionShape == "D" || m_ProfilesData[1].SectionShape == "O")
                BraceVerification.BraceSectionType = NAUtils.SectionType.kRoundSections;
            else BraceVerification.BraceSectionType = NAUtils.SectionType.kRectangularSection;
            if (BraceVerification.Check(Math.Abs(m_dfP[nTorsorsIndex])) != CheckState.kSucceed)
                return (eJointStatus.kFailed);

            return (eJointStatus.kDesigned);
        }

        /// <summary>
        /// Checks the butt strap, sandwich and gusset plates in turn. The result is an int that
        /// starts at 2 and is OR-ed with 2 for each pass and 3 for each failure, then cast to
        /// eJointStatus. Three passes give 2 and any failure gives 3: a pass, fail, pass run gives
        /// 2|2|3|2 = 3.
        /// </summary>
        eJointStatus checkPlates(JointFillerData fillerData, RectangularBoltPattern BoltPatternOnGusset, RectangularBoltPattern BoltPatternOnButtStrap, JointDesignReport Report, int nTorsorsIndex)
        {
            int nEratedAnalyzedPlates = 2;

            HSSPlateStrengthCheck ButtStrapPlateVerification;
            ButtStrapPlateVerification = new HSSPlateStrengthCheck(NAJoints.HSSBracingComplex, HSSPlateStrengthCheck.CheckOn.kButtStrapPlate,
                new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPatternOnButtStrap, m_ButtStrapMaterial);
            ButtStrapPlateVerification.PlateThickness = fillerData.dButtStrapThick;
            ButtStrapPlateVerification.PlateWidth = fillerData.dButtStrapWidth;
            nEratedAnalyzedPlates |= (ButtStrapPlateVerification.Check(Math.Abs(m_dfP[nTorsorsIndex])) == CheckState.kSucceed) ? 2 : 3;

            HSSPlateStrengthCheck SandwichPlateVerification;
            SandwichPlateVerification = new HSSPlateStrengthCheck(NAJoints.HSSBracingComplex, HSSPlateStrengthCheck.CheckOn.kSandwichPlate,
                new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPatternOnGusset, m_SandwichMaterial);
            SandwichPlateVerification.PlateThickness = fillerData.dSandwichThickness;
            // The sandwich and gusset plates use the gusset pattern's total vertical length as
            // their width, while the butt strap uses its own stored or derived width.
            SandwichPlateVerification.PlateWidth = BoltPatternOnGusset.TotalVerticalLength;
            nEratedAnalyzedPlates |= (SandwichPlateVerification.Check(Math.Abs(m_dfP[nTorsorsIndex])) == CheckState.kSucceed) ? 2 : 3;

            HSSPlateStrengthCheck GussetPlateVerification;
            GussetPlateVerification = new HSSPlateStrengthCheck(NAJoints.HSSBracingComplex, HSSPlateStrengthCheck.CheckOn.kGussetPlate,
                new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPatternOnGusset, m_GussetMaterial);
            GussetPlateVerification.PlateThickness = fillerData.dThickness;
            GussetPlateVerification.PlateWidth = BoltPatternOnGusset.TotalVerticalLength;
            GussetPlateVerification.Stiffener1Width = fillerData.dStiffener1Width;
            GussetPlateVerification.Stiffener2Width = fillerData.dStiffener2Width;
            GussetPlateVerification.StiffenerThickness = fillerData.dStiffenerThickness;

            double dL1, dL2, dL3;

            // gussetBucklingLengths reads m_CSJoint and m_Planes, so computeCSAndPlanes must have
            // run in this pass before the plates are checked.
            gussetBucklingLengths(fillerData, BoltPatternOnGusset, out dL1, out dL2, out dL3);
            GussetPlateVerification.L1 = dL1;
            GussetPlateVerification.L2 = dL2;
            GussetPlateVerification.L3 = dL3;

            // Only the gusset check receives the signed axial force; the butt strap and sandwich
            // checks receive its magnitude.
            nEratedAnalyzedPlates |= ((GussetPlateVerification.Check(m_dfP[nTorsorsIndex]) == CheckState.kSucceed) ? 2 : 3);

            return (eJointStatus)(nEratedAnalyzedPlates);
        }

        /// <summary>
        /// Checks one weld at one gusset edge for one load case: minimum size, maximum size and
        /// elastic strength, with two shearing surfaces. Edge 0 uses the column-edge forces and
        /// edge 1 the input-1 edge forces. The three results are OR-ed into a status that starts at
        /// kDesigned.
        /// </summary>
        eJointStatus checkWeld(JointFillerData fillerData, JointDesignReport Report, eCheckWeld nCheckWeld, int nTorsorsIndex, int nIndex)
        {

            eJointStatus nEratedCheckWeld = eJointStatus.kDesigned;

            double dWeldLength;
            double dWeldThickness;
            double[] ConnObjsThicks;
            double[] ConnObjTensileStrength;

            // Length, size, joined thicknesses and strengths depend on both the weld type and the
            // edge; the size always comes from the edge's weld field in the filler data.
            computeWeldInfo(fillerData, nCheckWeld, out dWeldLength, out dWeldThickness, out ConnObjsThicks, out ConnObjTensileStrength, nIndex);

            int nShearingSurfaces = 2;

            WeldStrengthCheck WeldGussetMaxVerification = new WeldStrengthCheck(NAJoints.HSSBracingComplex, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, dWeldLength, dWeldThickness, m_dfFEXX, nShearingSurfaces, ConnObjTensileStrength, ConnObjsThicks, false);
            nEratedCheckWeld |= (WeldGussetMaxVerification.CheckMinWeldSize() == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            nEratedCheckWeld |= (WeldGussetMaxVerification.CheckMaxWeldSize() == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;

            // computeGussetEdgeForces gives both edges the same horizontal and vertical
            // components; only the moments differ, since Mc comes from the horizontal component
            // and Mb from the vertical one.
            if (nIndex == 0)
                nEratedCheckWeld |= (WeldGussetMaxVerification.CheckWeldStrength_ElasticMethod_Bracing(m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dMc[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            else nEratedCheckWeld |= (WeldGussetMaxVerification.CheckWeldStrength_ElasticMethod_Bracing(m_dHb[nTorsorsIndex], m_dVb[nTorsorsIndex], m_dMb[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;

            // Only the first load case records the size, so each checked weld appears once in the
            // summary however many cases run. Every weld type records the same unnamed entry;
            // presizeWeld removes the entries its trial checks add here.
            if (nTorsorsIndex == 0)
            {
                switch (nCheckWeld)
                {
                    case eCheckWeld.kAngleColumnOrAddObj:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThickness });
                            break;
                        }
                    case eCheckWeld.kAngleGusset:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThickness });
                            break;
                        }
                    case eCheckWeld.kEndPlateColumn:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThickness });
                            break;
                        }
                    case eCheckWeld.kGussetColumn:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThickness });
                            break;
                        }
                    case eCheckWeld.kGussetEndPlate:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThickness });
                            break;
                        }
                }
            }

            return nEratedCheckWeld;
        }

        /// <summary>
        /// Checks the bolts joining an end plate or angle to a member, or an angle leg to the
        /// gusset. Slot 0 of the arrays is the angle or end plate and slot 1 the member, input 1 or
        /// gusset. Two checkers share the pattern: a moment end plate check using the row split
        /// from getBoltData4ColumnFlange, and a general bolt check for conditions and bearing. The
        /// condition result sets the status; the two force checks are OR-ed in after it.
        /// </summary>
        eJointStatus checkBoltsToMember(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern,
            double dLeftOffset, double dRightOffset, eCheckOn nCheckOn, int nTorsorsIndex, int nIndex)
        {

            eJointStatus nEratedBoltsToMember = eJointStatus.kDesigned;
            double[] ConnObjsThicks = new double[2];
            double[] ConnObjTensileStrength = new double[2];
            // Receives the rotation flag that getConnectedObjectThickness reports for the member;
            // the moment checker gets its negation as the last argument, and for kOnGusset it
            // stays false, so that argument is true.
            bool bAdditionalObjIsBeam = false;
            switch (nCheckOn)
            {
                case eCheckOn.kOnAngle:
                    ConnObjTensileStrength[0] = m_AngleMaterial.Fu;
                    if (nIndex == 0)
                        ConnObjTensileStrength[1] = m_ProfilesData[0].Material.Fu;
                    else ConnObjTensileStrength[1] = additionalObjectMaterial().Fu;
                    ConnObjsThicks[0] = angleThickness(fillerData, nIndex);
                    ConnObjsThicks[1] = getConnectedObjectThickness(nIndex, out bAdditionalObjIsBeam);
                    break;
                case eCheckOn.kOnEndPlate:
                    ConnObjTensileStrength[0] = m_EndPlateMaterial.Fu;
                    if (nIndex == 0)
                        ConnObjTensileStrength[1] = m_ProfilesData[0].Material.Fu;
                    else ConnObjTensileStrength[1] = additionalObjectMaterial().Fu;
                    ConnObjsThicks[0] = fillerData.dEndPlateThickness[nIndex];
                    ConnObjsThicks[1] = getConnectedObjectThickness(nIndex, out bAdditionalObjIsBeam);
                    break;

                // For an angle leg on the gusset, slot 0 is the angle's strength and thickness and
                // slot 1 the gusset's, whatever the edge.
                case eCheckOn.kOnGusset:
                    ConnObjTensileStrength[0] = m_AngleMaterial.Fu;
                    ConnObjTensileStrength[1] = m_GussetMaterial.Fu;
                    ConnObjsThicks[0] = angleThickness(fillerData, nIndex);
                    ConnObjsThicks[1] = fillerData.dThickness;
                    break;

            }

            double dfDistBtwWeightCenters;
            int nNumberOfMomentCapableBolts;
            int nNumberOfShearCapableBolts;
            // Splits the pattern's rows into an upper moment group and a lower shear group and
            // returns the lever arm between their centroids, with both counts scaled by the number
            // of bolt columns.
            getBoltData4ColumnFlange(BoltPattern, out dfDistBtwWeightCenters, out nNumberOfMomentCapableBolts, out nNumberOfShearCapableBolts);

            BoltStrengthCheck_MomentEndPlate BoltVerification_MomentEP = new BoltStrengthCheck_MomentEndPlate(NAJoints.HSSBracingComplex, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem,
                    BoltPattern, ConnObjsThicks, dfDistBtwWeightCenters, nNumberOfMomentCapableBolts, nNumberOfShearCapableBolts, 0, bAdditionalObjIsBeam ? false : true);
            BoltVerification_MomentEP.BoltStandard = fillerData.sBoltsStandardMembersConnection;
            BoltVerification_MomentEP.BoltMaterial = fillerData.sBoltsMaterialMembersConnection;
            BoltVerification_MomentEP.SecBeamWidth = m_ProfilesData[1].W;
            // Only slot 1 of the moment checker's offsets is set; for end plates these come from
            // getBoltPatternOnEndPlate, and they are 0 for angles.
            BoltVerification_MomentEP.BoltHorizontalRightOffset[1] = dRightOffset;
            BoltVerification_MomentEP.BoltHorizontalLeftOffset[1] = dLeftOffset;

            BoltStrengthCheck BoltVerification = new BoltStrengthCheck(NAJoints.HSSBracingComplex, new UnitsManager(m_joint.Units), Report, m_NAStandard, m_DesignSystem, BoltPattern, ConnObjTensileStrength, ConnObjsThicks, true, 0);
            // Angles and end plates are checked against a beam for edge 0 or when input 1 is a
            // beam, and against a base plate otherwise; an angle leg on the gusset is checked
            // against the gusset plate.
            if (nCheckOn == eCheckOn.kOnAngle)
            {
                if (nIndex == 0 || additionalObjectIsBeam())
                    BoltVerification.HSSJointCheck = NAUtils.kAngle | NAUtils.kBeam;
                else BoltVerification.HSSJointCheck = NAUtils.kAngle | NAUtils.kBasePlate;
            }
            else if (nCheckOn == eCheckOn.kOnGusset)
                BoltVerification.HSSJointCheck = NAUtils.kAngle | NAUtils.kGussetPlate;
            else if (nIndex == 0 || additionalObjectIsBeam())
                BoltVerification.HSSJointCheck = NAUtils.kEndPlate | NAUtils.kBeam;
            else BoltVerification.HSSJointCheck = NAUtils.kEndPlate | NAUtils.kBasePlate;
            // The general checker always sees one connected object with no extra bolt offsets,
            // unlike the gusset-side checks.
            BoltVerification.NumberOfIdenticalConnObjs = 1;
            BoltVerification.BoltVerticalTopOffset[0] = 0;
            BoltVerification.BoltVerticalTopOffset[1] = 0;
            BoltVerification.BoltHorizontalLeftOffset[0] = 0;
            BoltVerification.BoltHorizontalLeftOffset[1] = 0;
            BoltVerification.ThreadCondition = m_BoltThreadCondition;
            BoltVerification.BoltStandard = fillerData.sBoltsStandardMembersConnection;
            BoltVerification.BoltMaterial = fillerData.sBoltsMaterialMembersConnection;
            BoltVerification.UseElasticMethod = m_nBoltCheckMethod;
            // The general checker counts only the moment group's bolts; getBoltData4ColumnFlange
            // has already multiplied that count by the column count.
            BoltVerification.NumberOfBolts = nNumberOfMomentCapableBolts;

            // Assigned, not OR-ed, so the force checks below can only add to the result of the
            // condition check.
            nEratedBoltsToMember = (BoltVerification.VerifyConditions() == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;

            // The moment check uses the same moment and projected forces for both edges; edge 0
            // gives the general checker m_dMc and column-edge components for bearing, edge 1 gives
            // m_dMb and the input-1 edge components.
            if (nIndex == 0)
            {
                BoltVerification.Moment = m_dMc[nTorsorsIndex];
                nEratedBoltsToMember |= (BoltVerification_MomentEP.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
                nEratedBoltsToMember |= (BoltVerification.BoltBearingVerification(m_dVc[nTorsorsIndex], 0, m_dHc[nTorsorsIndex], m_dVc[nTorsorsIndex], m_dVc[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            }
            else
            {
                BoltVerification.Moment = m_dMb[nTorsorsIndex];
                nEratedBoltsToMember |= (BoltVerification_MomentEP.Check(m_dfM[nTorsorsIndex], m_dfP_proj[nTorsorsIndex], m_dfV_proj[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
                nEratedBoltsToMember |= (BoltVerification.BoltBearingVerification(m_dHb[nTorsorsIndex], 0, m_dHb[nTorsorsIndex], m_dVb[nTorsorsIndex], m_dVb[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            }

            return (nEratedBoltsToMember);
        }

        /// <summary>
        /// Checks end plate shear, using the angle strength checker set up as one plate with
        /// sub-sections. Only connection type 2 calls it here, and for that type the reference
        /// width is the pattern's total vertical length. The height layout branches give 0 the edge
        /// length, 1 the plate height, otherwise edge length plus both offsets. The shear is m_dVc
        /// for edge 0 and m_dVb for edge 1.
        /// </summary>
        eJointStatus checkEndPlate(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bWeldedAtMain, int nTorsorsIndex, int nIndex)
        {
            eJointStatus nEratedCheckEndPlate = eJointStatus.kDesigned;

            double dBeamHeight = 0;
            double dBeamWidth = 0;
            bool bRotated;
            if (nIndex == 0 || !additionalObjectIsBeam())
                Utils.isMainBeamRotated(m_Column, m_Diagonal, out bRotated, true);
            else Utils.isMainBeamRotated((IBeam)m_AdditionalObject, m_Diagonal, out bRotated, true);
            // The gusset edge length at the column is dGussetHeight, and at input 1 dLowerWidth.
            if (nIndex == 0) dBeamHeight = fillerData.dGussetHeight;
            else dBeamHeight = fillerData.dLowerWidth;
            if (fillerData.nConnectionAtMember[nIndex] == 2)
                dBeamWidth = BoltPattern.TotalVerticalLength;
            else if (fillerData.nEndPlateHeightLayout[nIndex] == 0) dBeamWidth = dBeamHeight;
            else if (fillerData.nEndPlateHeightLayout[nIndex] == 1) dBeamWidth = fillerData.dEndPlateHeight[nIndex];
            else dBeamWidth = fillerData.dEndPlateHeight[nIndex] + fillerData.dEndPlateHeightOffset1[nIndex] + fillerData.dEndPlateHeightOffset2[nIndex];

            Report.AddSection(Prompts.Instance["JCheck_ShearStrengthOfThePlate"]);
            // bWeldedAtMain is passed negated, so the false every caller gives tells the checker
            // the plate is bolted at the member.
            AngleStrengthCheck EndPlateVerification = new AngleStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, fillerData.dEndPlateThickness[nIndex], 0,
                !bWeldedAtMain, dBeamWidth, m_EndPlateMaterial.Fu, m_EndPlateMaterial.Fy, true);
            EndPlateVerification.NumberOfIdenticalConnObjs = 1;
            EndPlateVerification.UseSubSections = true;
            if (nIndex == 0)
                nEratedCheckEndPlate |= (EndPlateVerification.Check(m_dVc[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            else nEratedCheckEndPlate |= (EndPlateVerification.Check(m_dVb[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            return (nEratedCheckEndPlate);
        }

        /// <summary>
        /// Checks angle shear with the pattern's total vertical length as width, for the
        /// member-side or gusset-side pattern the caller passes. The status starts at kNoData and
        /// is replaced, not OR-ed, by the single result.
        /// </summary>
        eJointStatus checkAngle(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern, bool bWeldedAtMain, bool bCheckOnColumn, int nTorsorsIndex, int nIndex)
        {
            eJointStatus nEratedAngle = eJointStatus.kNoData;
            double dfAngleThickness;

            dfAngleThickness = angleThickness(fillerData, nIndex);

            Report.AddSection(Prompts.Instance["JCheck_ShearStrengthOfTheAngles"]);
            AngleStrengthCheck AngleVerification = new AngleStrengthCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard, BoltPattern, dfAngleThickness, 0,
            !bWeldedAtMain, BoltPattern.TotalVerticalLength, m_AngleMaterial.Fu, m_AngleMaterial.Fy, true);
            // nClipAngleNumberOfAngles of 0 means a pair of angles, so the checker counts two
            // identical objects; otherwise one.
            AngleVerification.NumberOfIdenticalConnObjs = (fillerData.nClipAngleNumberOfAngles[nIndex] == 0) ? 2 : 1;
            AngleVerification.UseSubSections = true;
            if (nIndex == 0)
                nEratedAngle = (AngleVerification.Check(m_dVc[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;
            else nEratedAngle = (AngleVerification.Check(m_dVb[nTorsorsIndex]) == CheckState.kSucceed) ? eJointStatus.kDesigned : eJointStatus.kFailed;

            return (nEratedAngle);
        }

        /// <summary>
        /// Routes the axial-load prying check by connection type. Angle types 3 to 5 go to
        /// checkAxialLoadOnAngle and the bolted end plate type 2 to checkAxialLoadOnEndPlate. Types
        /// 0 and 1 return kNoData.
        /// </summary>
        eJointStatus PryingCheck(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPatternOnClipAngleToMain, RectangularBoltPattern BoltPatternOnClipAngleToGusset, int nTorsorsIndex, int nIndex)
        {

            eJointStatus nEratedPryingCheck = eJointStatus.kNoData;

            // Type 5 has no bolted member leg and type 4 no bolted gusset leg, so the matching
            // flag is cleared. The first flag is passed as the prying flag and the second as the
            // strength-on-axial-load flag.
            if (fillerData.nConnectionAtMember[nIndex] > 2)
            {
                //  Angle
                bool bCheckAngle_onMain = true;
                bool bCheckAngle_onSec = true;
                if (fillerData.nConnectionAtMember[nIndex] == 5)
                    bCheckAngle_onMain = false;
                if (fillerData.nConnectionAtMember[nIndex] == 4)
                    bCheckAngle_onSec = false;

                // Runs only for a positive axial force with a nonzero m_dHc.
                // computeGussetEdgeForces makes m_dHc equal to m_dHb, so the same test applies to
                // both edges; otherwise kNoData is returned.
                if (m_dfP[nTorsorsIndex] > 0 && !Utils.Equals(m_dfP[nTorsorsIndex], 0) && !Utils.Equals(m_dHc[nTorsorsIndex], 0))
                    nEratedPryingCheck |= checkAxialLoadOnAngle(fillerData, Report, BoltPatternOnClipAngleToMain, BoltPatternOnClipAngleToGusset, bCheckAngle_onMain, bCheckAngle_onSec, true, nTorsorsIndex, nIndex);
            }
            else if (fillerData.nConnectionAtMember[nIndex] == 2)
            {
                //End Plate
                if (m_dfP[nTorsorsIndex] > 0 && !Utils.Equals(m_dfP[nTorsorsIndex], 0) && !Utils.Equals(m_dHc[nTorsorsIndex], 0))
                    nEratedPryingCheck |= checkAxialLoadOnEndPlate(fillerData, Report, BoltPatternOnClipAngleToMain, true, nTorsorsIndex, nIndex);
            }

            return (nEratedPryingCheck);
        }

        /// <summary>
        /// Checks angles under the edge's horizontal force with both leg patterns; either pattern
        /// may be null when that leg is welded. The chapter title is suppressed because the
        /// caller's chapter already heads this section.
        /// </summary>
        eJointStatus checkAxialLoadOnAngle(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPatternOnMain,
            RectangularBoltPattern BoltPatternOnSec, bool bPryingCheck, bool bAngleStrengthOnAxialLoad, bool bAtColumn, int nTorsorsIndex, int nIndex)
        {
            eJointStatus nEratedCheckAxialLoad = eJointStatus.kNoData;

            AxialLoadCheck clsAxialLoadChk = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard,
                BoltPatternOnMain, BoltPatternOnSec, angleThickness(fillerData, nIndex), m_AngleMaterial, fillerData.sBoltsStandardMembersConnection, fillerData.sBoltsMaterialMembersConnection, fillerData.dThickness);

            clsAxialLoadChk.PryingCheck = bPryingCheck;
            clsAxialLoadChk.ObjectStrengthOnAxialLoad = bAngleStrengthOnAxialLoad;
            clsAxialLoadChk.ShowChapterTitle = false;
            // A pair of angles counts as two identical objects, as in checkAngle.
            clsAxialLoadChk.NumberOfIdenticalConnObjs = fillerData.nClipAngleNumberOfAngles[nIndex] == 0 ? 2 : 1;

            if (nIndex == 0)
                nEratedCheckAxialLoad = clsAxialLoadChk.Check(m_dHc[nTorsorsIndex]) == CheckState.kSucceed ? eJointStatus.kDesigned : eJointStatus.kFailed;
            else nEratedCheckAxialLoad = clsAxialLoadChk.Check(m_dHb[nTorsorsIndex]) == CheckState.kSucceed ? eJointStatus.kDesigned : eJointStatus.kFailed;

            return (nEratedCheckAxialLoad);
        }

        /// <summary>
        /// Axial-load counterpart for the end plate: the plate's own strength check is turned off,
        /// the object is marked as a plate, and there is no second pattern.
        /// </summary>
        eJointStatus checkAxialLoadOnEndPlate(JointFillerData fillerData, JointDesignReport Report, RectangularBoltPattern BoltPattern,
            bool bPryingCheck, int nTorsorsIndex, int nIndex)
        {
            eJointStatus nEratedCheckAxialLoad = eJointStatus.kNoData;

            double dfEndPlateThickness = fillerData.dEndPlateThickness[nIndex];
            AxialLoadCheck clsAxialLoadChk = new AxialLoadCheck(new UnitsManager(m_joint.Units), Report, m_NAStandard,
                BoltPattern, null, dfEndPlateThickness, m_EndPlateMaterial, fillerData.sBoltsStandardMembersConnection, fillerData.sBoltsMaterialMembersConnection, fillerData.dThickness);

            clsAxialLoadChk.PryingCheck = bPryingCheck;
            clsAxialLoadChk.ObjectStrengthOnAxialLoad = false;
            clsAxialLoadChk.ObjectIsPlate = true;
            clsAxialLoadChk.ShowChapterTitle = false;

            if (nIndex == 0)
                nEratedCheckAxialLoad = clsAxialLoadChk.Check(m_dHc[nTorsorsIndex]) == CheckState.kSucceed ? eJointStatus.kDesigned : eJointStatus.kFailed;
            else nEratedCheckAxialLoad = clsAxialLoadChk.Check(m_dHb[nTorsorsIndex]) == CheckState.kSucceed ? eJointStatus.kDesigned : eJointStatus.kFailed;

            return (nEratedCheckAxialLoad);
        }

        /// <summary>
        /// Finds a bolt diameter that passes checkBolts for this load case by stepping through the
        /// available diameters of the current standard, set and material. Each trial rebuilds the
        /// pattern from the filler data and writes into a private report, so failed trials never
        /// reach Report. The search ends on a pass or when getNextAvailableBoltDiameter clears
        /// bFirstBoltInAvailableBolts.
        /// </summary>
        eJointStatus presizeBolts(ref JointFillerData fillerData, JointDesignReport Report, ref RectangularBoltPattern BoltPattern,
            eCheckOn nCheckOn, int nTorsorsIndex)
        {
            eJointStatus nEratedPresize = eJointStatus.kFailed;
            // Kept so the diameter can be restored when no available diameter passes.
            double dOldBoltsDiameter = fillerData.dBoltsDiameter;
            bool bFirstBoltInAvailableBolts = true;

            string newBoltsStandard = fillerData.sBoltsStandard;
            string newBoltsSet = fillerData.sBoltsSet;
            string newBoltsMaterial = fillerData.sBoltsMaterial;

            //virtual report - is used to keep the last report useful for solving the connection   
            JointDesignReport reportCurrent = new JointDesignReport(new UnitsManager(m_joint.Units));
            reportCurrent.Name = Prompts.Instance["CurrentReport"];
            reportCurrent.AddLoadCase("");

            //try all the available bolts
            while (nEratedPresize != eJointStatus.kDesigned && bFirstBoltInAvailableBolts)
            {

                // The pattern must be rebuilt each trial because its hole sizes and diameter
                // derive from fillerData.dBoltsDiameter.
                if (nCheckOn == eCheckOn.kOnGusset)
                    getBoltPatternOnGusset(ref fillerData, out BoltPattern);
                else if (nCheckOn == eCheckOn.kOnButtStrap)
                    getBoltPatternOnButtStrap(ref fillerData, out BoltPattern);

                // Presize mode resets the trial report's capacity values inside checkBolts before
                // each check.
                nEratedPresize = checkBolts(fillerData, reportCurrent, BoltPattern, nCheckOn, eVerificationType.kPresize, nTorsorsIndex);

                // On failure both the pattern and the filler data take the next diameter; the loop
                // then rebuilds the pattern from the filler data anyway.
                if (nEratedPresize != eJointStatus.kDesigned)
                {
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(newBoltsStandard, newBoltsSet, newBoltsMaterial,
                        fillerData.dBoltsDiameter, out bFirstBoltInAvailableBolts);
                    fillerData.dBoltsDiameter = BoltPattern.BoltDiameter;
                }

            }

            // On failure the original diameter goes back to the filler data and the joint
            // parameter; on success the accepted diameter is stored, so later load cases start
            // from it.
            if (nEratedPresize != eJointStatus.kDesigned)
            {
                m_joint.SetJointParam(dOldBoltsDiameter, "BoltsDiameter");
                fillerData.dBoltsDiameter = dOldBoltsDiameter;
            }
            else m_joint.SetJointParam(fillerData.dBoltsDiameter, "BoltsDiameter");
            //now check with the currect reports
            reportCurrent.ConnectionCapacity.resetValues();

            // Rebuilt again because after a restore the pattern still carries the last diameter
            // tried.
            if (nCheckOn == eCheckOn.kOnGusset)
                getBoltPatternOnGusset(ref fillerData, out BoltPattern);
            else if (nCheckOn == eCheckOn.kOnButtStrap)
                getBoltPatternOnButtStrap(ref fillerData, out BoltPattern);

            // The final check runs in check mode and is OR-ed into the search result, so a failed
            // search stays failed.
            nEratedPresize |= checkBolts(fillerData, reportCurrent, BoltPattern, nCheckOn,
                eVerificationType.kCheck, nTorsorsIndex);

            // The last trial chapter's name is used as the prompt key of the new chapter in
            // Report, which is then replaced by that trial chapter itself.
            string strChapter = reportCurrent.Chapter[reportCurrent.Chapter.Length - 1].Name;

            //copy necesary data & tables to connection design
            Report.ConnectionCapacity.setNecessaryValuesFrom(reportCurrent.ConnectionCapacity);
            //add reportDetail

            Report.AddChapter(Prompts.Instance[strChapter]);
            // Only the last chapter and the capacity values cross over, so Report gets one bolt
            // chapter per call however many diameters were tried.
            Report.Chapter[Report.Chapter.Length - 1] = reportCurrent.Chapter[reportCurrent.Chapter.Length - 1];

            return (nEratedPresize);
        }

        /// <summary>
        /// Same search as presizeBolts for the bolts of an edge connection, stepping
        /// dBoltsDiameterMembersConnection with the members-connection standard, set and material,
        /// and storing the result as the BoltsDiameterMembersConnection parameter. Each trial adds
        /// a chapter to the trial report and resets its capacity values before checking. Only the
        /// last chapter and the capacities are copied into Report.
        /// </summary>
        eJointStatus presizeBoltsToMember(ref JointFillerData fillerData, JointDesignReport Report, ref RectangularBoltPattern BoltPattern,
            eCheckOn nCheckOn, int nTorsorsIndex, int nIndex)
        {
            eJointStatus nEratedPresize = eJointStatus.kFailed;
            // Restored on failure; both edges share this diameter, so the value left here is what
            // the other edge starts from.
            double dOldBoltsDiameter = fillerData.dBoltsDiameterMembersConnection;
            bool bFirstBoltInAvailableBolts = true;

            //virtual report - is used to keep the last report useful for solving the connection   
            JointDesignReport reportCurrent = new JointDesignReport(new UnitsManager(m_joint.Units));
            reportCurrent.Name = Prompts.Instance["CurrentReport"];

            // Stay 0 except for end plates, where the pattern builder sets them on every trial.
            double dLeftOffset = 0, dRightOffset = 0;
            string[] sReportMessage;

            getReportMessages(out sReportMessage);
            string strReportMessage = "";

            //try all the available bolts
            while (nEratedPresize != eJointStatus.kDesigned && bFirstBoltInAvailableBolts)
            {
                // The pattern and chapter key depend on the part: kOnAngle builds the member-side
                // angle pattern with key 5 or 6, kOnEndPlate the end plate pattern with key 2 or
                // 3, kOnGusset the gusset-side angle pattern with key 7.
                switch (nCheckOn)
                {
                    case eCheckOn.kOnAngle:
                        strReportMessage = sReportMessage[nIndex + 5];
                        getBoltPatternOnClipAngleToMain(ref fillerData, out BoltPattern, nIndex);
                        break;
                    case eCheckOn.kOnEndPlate:
                        strReportMessage = sReportMessage[nIndex + 2];
                        getBoltPatternOnEndPlate(ref fillerData, out BoltPattern, out dLeftOffset, out dRightOffset, nIndex);
                        break;
                    case eCheckOn.kOnGusset:
                        strReportMessage = sReportMessage[7];
                        getBoltPatternOnClipAngleToGusset(ref fillerData, out BoltPattern, nIndex);
                        break;
                }

                reportCurrent.AddChapter(Prompts.Instance[strReportMessage]);
                reportCurrent.ConnectionCapacity.resetValues();
                // The trial writes into the private report; nothing reaches Report until the copy
                // at the end.
                nEratedPresize = checkBoltsToMember(fillerData, reportCurrent, BoltPattern,
                dLeftOffset, dRightOffset, nCheckOn, nTorsorsIndex, nIndex);

                // The next diameter is written into the filler data, from which the next
                // iteration's pattern is rebuilt.
                if (nEratedPresize != eJointStatus.kDesigned)
                {
                    BoltPattern.BoltDiameter = AstorBase.Instance.getNextAvailableBoltDiameter(fillerData.sBoltsStandardMembersConnection,
                        fillerData.sBoltsSetMembersConnection, fillerData.sBoltsMaterialMembersConnection, fillerData.dBoltsDiameterMembersConnection,
                        out bFirstBoltInAvailableBolts);
                    fillerData.dBoltsDiameterMembersConnection = BoltPattern.BoltDiameter;
                }
            }

            // Restore on failure, store on success; the joint parameter ends up matching the
            // filler data either way.
            if (nEratedPresize != eJointStatus.kDesigned)
            {
                m_joint.SetJointParam(dOldBoltsDiameter, "BoltsDiameterMembersConnection");
                fillerData.dBoltsDiameterMembersConnection = dOldBoltsDiameter;
            }
            else
            {
                m_joint.SetJointParam(fillerData.dBoltsDiameterMembersConnection, "BoltsDiameterMembersConnection");
            }

            //now check with the currect reports

            reportCurrent.AddChapter(Prompts.Instance[strReportMessage]);
            reportCurrent.ConnectionCapacity.resetValues();
            // Rebuilding the pattern here also refreshes the end plate offsets and gives the
            // caller, through the ref pattern, the layout that the final check used.
            switch (nCheckOn)
            {
                case eCheckOn.kOnAngle:
                    strReportMessage = sReportMessage[nIndex + 5];
                    getBoltPatternOnClipAngleToMain(ref fillerData, out BoltPattern, nIndex);
                    break;
                case eCheckOn.kOnEndPlate:
                    strReportMessage = sReportMessage[nIndex + 2];
                    getBoltPatternOnEndPlate(ref fillerData, out BoltPattern, out dLeftOffset, out dRightOffset, nIndex);
                    break;
                case eCheckOn.kOnGusset:
                    strReportMessage = sReportMessage[7];
                    getBoltPatternOnClipAngleToGusset(ref fillerData, out BoltPattern, nIndex);
                    break;
            }
            // The final check is OR-ed into the search result, so a failed search stays failed
            // even if this run passes.
            nEratedPresize |= checkBoltsToMember(fillerData, reportCurrent, BoltPattern,
                dLeftOffset, dRightOffset, nCheckOn, nTorsorsIndex, nIndex);

            //copy necesary data & tables to connection design
            Report.ConnectionCapacity.setNecessaryValuesFrom(reportCurrent.ConnectionCapacity);
            //add reportDetail


            Report.AddChapter(Prompts.Instance[strReportMessage]);
            // The new chapter in Report is replaced by the trial report's last chapter, which
            // holds the final check.
            Report.Chapter[Report.Chapter.Length - 1] = reportCurrent.Chapter[reportCurrent.Chapter.Length - 1];

            return (nEratedPresize);
        }

        /// <summary>
        /// Sizes one weld at one edge for one load case. A first size is estimated from the
        /// combined stress and only ever raises the current size. Up to ten checks then follow,
        /// each failure adding a fixed step. If none pass, the original size is restored. The
        /// result is stored as a joint parameter, checked once more into the trial report, and that
        /// last chapter is copied to Report.
        /// </summary>
        eJointStatus presizeWeld(ref JointFillerData fillerData, JointDesignReport Report, eCheckWeld nCheckWeld, int nTorsorsIndex, int nIndex)
        {
            eJointStatus nEratedPresize = eJointStatus.kNoData;

            double dWeldLength;
            double dWeldThickness;
            double[] ConnObjsThicks;
            double[] ConnObjTensileStrength;


            // The weld size read here is the edge's current filler value, which earlier load cases
            // or weld types at the same edge may already have raised.
            computeWeldInfo(fillerData, nCheckWeld, out dWeldLength, out dWeldThickness, out ConnObjsThicks, out ConnObjTensileStrength, nIndex);

            int nShearingSurfaces = 2;
            int nNoIdenticalWelds = 1;
            // checkWeld appends one entry per trial on the first load case; the list is cut back
            // to this count at the end so only the final size remains.
            int nWeldsCount = m_WeldsThickness.Count;
            // The second-step value is the trial size; the third-step value keeps the size at
            // entry so it can be restored.
            double dWeldThicknessSecondStep = dWeldThickness;
            double dWeldThicknessThirdStep = dWeldThickness;

            // Section modulus base for a weld line of length L and throat-like size t: with t = 6
            // and L = 200, 6 * 200^3 / 12 = 4,000,000.
            double dfInertia = dWeldThicknessThirdStep * Math.Pow(dWeldLength, 3) / 12;

            double dfHStress = 0;
            double dfVStress = 0;
            double dfMFlexStress = 0;

            // Edge 0 uses the column-edge components and edge 1 the input-1 edge ones; identical
            // welds are fixed at 1 and shearing surfaces at 2.
            if (nIndex == 0)
            {
                dfHStress = m_dHc[nTorsorsIndex] / (double)(nNoIdenticalWelds * nShearingSurfaces * dWeldLength * dWeldThicknessThirdStep);
                dfVStress = m_dVc[nTorsorsIndex] / (double)(nNoIdenticalWelds * nShearingSurfaces * dWeldLength * dWeldThicknessThirdStep);
                // The factor 1000 reverses the division by 1000 in computeGussetEdgeForces, and
                // 0.5 * L is the distance to the weld end: with M = 1.5, I = 4,000,000 and L = 200
                // the bending stress is 1000 * 1.5 / (2 * 4,000,000) * 100 = 0.01875.
                dfMFlexStress = 1000 * m_dMc[nTorsorsIndex] / ((double)(nNoIdenticalWelds * nShearingSurfaces) * dfInertia) * 0.5 * dWeldLength;
            }
            else
            {
                dfHStress = m_dHb[nTorsorsIndex] / (double)(nNoIdenticalWelds * nShearingSurfaces * dWeldLength * dWeldThicknessThirdStep);
                dfVStress = m_dVb[nTorsorsIndex] / (double)(nNoIdenticalWelds * nShearingSurfaces * dWeldLength * dWeldThicknessThirdStep);
                dfMFlexStress = 1000 * m_dMb[nTorsorsIndex] / ((double)(nNoIdenticalWelds * nShearingSurfaces) * dfInertia) * 0.5 * dWeldLength;
            }

            // Bending adds to the horizontal stress and the vertical stress combines by root sum
            // of squares: H = 30, bending 10 and V = 30 give sqrt(40^2 + 30^2) = 50.
            double dMaximumStress = Math.Pow(Math.Pow((dfHStress + dfMFlexStress), 2) + Math.Pow(dfVStress, 2), 0.5);
            double dfAllStress = 0;
            //max capacity
            if (m_NAStandard == NAStandard.kLRFD)
            {
                // 0.017453292520 converts degrees to radians, so the cosine term is cos 45
                // degrees, about 0.7071; LRFD divides by phi times the nominal capacity per unit
                // size.
                double fPhi = 0.75;
                dfAllStress = dMaximumStress / (double)(fPhi * nShearingSurfaces * 0.60 * m_dfFEXX * Math.Cos(45 * 0.017453292520) * dWeldLength);
            }
            else
            {
                // ASD divides by the nominal capacity over a safety factor of 2.0 instead.
                double nSafetyFactor = 2.0;
                dfAllStress = (double)(dMaximumStress / (nShearingSurfaces * 0.60 * m_dfFEXX * Math.Cos(45 * 0.017453292520) * dWeldLength / nSafetyFactor));
            }


            // The estimate only raises the size: when it exceeds the current size it becomes the
            // first trial size and is written to the edge's weld field, which computeWeldInfo
            // reads.
            if (dWeldThicknessSecondStep < dfAllStress)
            {
                dWeldThicknessSecondStep = dfAllStress;
                if (nIndex == 0)
                    fillerData.dWeldColumnGusset = dWeldThicknessSecondStep;
                else fillerData.dWeldBaseGusset = dWeldThicknessSecondStep;
            }

            // A fresh trial report for each call; Report sees only its last chapter.
            int nCounter = 0;
            JointDesignReport reportCurrent = new JointDesignReport(new UnitsManager(m_joint.Units));
            reportCurrent.Name = Prompts.Instance["CurrentReport"];
            reportCurrent.AddLoadCase("");

            string strReportMessage = "";
            string[] sReportMessage;
            getReportMessages(out sReportMessage);
            // The chapter key matches the one CheckJoint uses for the same weld type and edge.
            switch (nCheckWeld)
            {
                case eCheckWeld.kAngleColumnOrAddObj:
                    strReportMessage = sReportMessage[nIndex + 5];
                    break;
                case eCheckWeld.kAngleGusset:
                    strReportMessage = sReportMessage[7];
                    break;
                case eCheckWeld.kEndPlateColumn:
                    strReportMessage = sReportMessage[nIndex + 2];
                    break;
                case eCheckWeld.kGussetColumn:
                    strReportMessage = sReportMessage[nIndex];
                    break;
                case eCheckWeld.kGussetEndPlate:
                    strReportMessage = sReportMessage[4];
                    break;
            }
            // At most 10 checks. Each failure adds 1 under the metric ISO design system and 1.5875
            // otherwise. From 6, the metric steps check 6, 7, ... up to 15, and a tenth failure
            // leaves 16 unchecked before the restore below.
            while ((nEratedPresize != eJointStatus.kDesigned && nCounter < 10))
            {
                reportCurrent.AddChapter(Prompts.Instance[strReportMessage]);
                reportCurrent.ConnectionCapacity.resetValues();

                nEratedPresize = checkWeld(fillerData, reportCurrent, nCheckWeld, nTorsorsIndex, nIndex);

                // The raised size must go into the filler data because checkWeld reads the size
                // only from there.
                if (nEratedPresize != eJointStatus.kDesigned)
                {
                    if (m_DesignSystem == DesignSystem.kMetricISO)
                        dWeldThicknessSecondStep += 1;
                    else dWeldThicknessSecondStep += 1.5875;//Equivalent 1/16"

                    if (nIndex == 0)
                        fillerData.dWeldColumnGusset = dWeldThicknessSecondStep;
                    else fillerData.dWeldBaseGusset = dWeldThicknessSecondStep;

                }

                ++nCounter;
            }

            // When no size passes, the stored joint parameter, the filler data and the reported
            // size return to the original thickness.
            if (nEratedPresize != eJointStatus.kDesigned)
            {
                if (nIndex == 0)
                {
                    m_joint.SetJointParam(dWeldThicknessThirdStep, "WeldColumnGusset");
                    fillerData.dWeldColumnGusset = dWeldThicknessThirdStep;
                }
                else
                {
                    m_joint.SetJointParam(dWeldThicknessThirdStep, "WeldBaseGusset");
                    fillerData.dWeldBaseGusset = dWeldThicknessThirdStep;
                }
                dWeldThicknessSecondStep = dWeldThicknessThirdStep;
            }
            else
            {
                // The accepted size is stored under the edge's parameter name; the filler data
                // already holds it.
                if (nIndex == 0)
                    m_joint.SetJointParam(dWeldThicknessSecondStep, "WeldColumnGusset");
                else m_joint.SetJointParam(dWeldThicknessSecondStep, "WeldBaseGusset");
            }

            //Check Weld with the Corrected Thickness
            reportCurrent.AddChapter(Prompts.Instance[strReportMessage]);
            // Rechecked so the copied chapter and capacity values describe the final size, passed
            // or restored.
            reportCurrent.ConnectionCapacity.resetValues();
            nEratedPresize = checkWeld(fillerData, reportCurrent, nCheckWeld, nTorsorsIndex, nIndex);

            //copy necesary data & tables to connection design
            Report.ConnectionCapacity.setNecessaryValuesFrom(reportCurrent.ConnectionCapacity);
            //add reportDetail

            Report.AddChapter(Prompts.Instance[strReportMessage]);
            // Report gets a single weld chapter per call, holding the final check.
            Report.Chapter[Report.Chapter.Length - 1] = reportCurrent.Chapter[reportCurrent.Chapter.Length - 1];

            // Drops every entry the trial and final checkWeld calls added, leaving the list as it
            // was on entry.
            m_WeldsThickness.RemoveRange(nWeldsCount, m_WeldsThickness.Count - nWeldsCount);
            // Only the first load case records a size, matching checkWeld; every weld type records
            // the same unnamed entry with the final size.
            if (nTorsorsIndex == 0)
            {
                switch (nCheckWeld)
                {
                    case eCheckWeld.kAngleColumnOrAddObj:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThicknessSecondStep });
                            break;
                        }
                    case eCheckWeld.kAngleGusset:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThicknessSecondStep });
                            break;
                        }
                    case eCheckWeld.kEndPlateColumn:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThicknessSecondStep });
                            break;
                        }
                    case eCheckWeld.kGussetColumn:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThicknessSecondStep });
                            break;
                        }
                    case eCheckWeld.kGussetEndPlate:
                        {
                            m_WeldsThickness.Add(new WeldInfo() { Name = "", Thickness = dWeldThicknessSecondStep });
                            break;
                        }
                }
            }
            return (nEratedPresize);
        }
        /// <summary>
        /// Shows the parameters dialog modally, bound to this module, with bReadOnly passed through
        /// to the dialog.
        /// </summary>
        public void ShowAutoConnectionSituationPages(bool bReadOnly)
        {
            HSSBracingComplexParametersDlg connectionDlg = new HSSBracingComplexParametersDlg();
            connectionDlg.setJoint(this, bReadOnly);
            connectionDlg.ShowDialog();
            return;

        }

        #region utilis
        /// <summary>
        /// Builds the gusset-side pattern: rows along the diagonal, columns across it, and one hole
        /// set per plate. There are three plates with two sandwich plates, else two. Row distances
        /// run sandwich edge, spacings, gusset edge; with 2 rows, edges 40 and 35 and spacing 70
        /// they are [40, 70, 35].
        /// </summary>
        private void getBoltPatternOnGusset(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern)
        {
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nBolt1NoBoltsAlong, fillerData.nBolt1NoBoltsOblong,
                fillerData.dBoltsDiameter, fillerData.nNoOfSandwichPlates == 2 ? 3 : 2);

            // Both distance arrays need the bolt count plus one entries; a zero count leaves only
            // the two edge slots, and CheckJoint skips the check in that case.
            BoltPattern.IntermedDistRows[0] = fillerData.dBolt1EdgeDistSandwich;
            for (int i = 1; i < fillerData.nBolt1NoBoltsAlong; ++i)
                BoltPattern.IntermedDistRows[i] = fillerData.dBolt1IntermedDistAlong;
            BoltPattern.IntermedDistRows[fillerData.nBolt1NoBoltsAlong] = fillerData.dBolt1EdgeDistGusset;
            BoltPattern.IntermedDistCols[0] = fillerData.dBolt1EdgeDist;
            for (int i = 1; i < fillerData.nBolt1NoBoltsOblong; ++i)
                BoltPattern.IntermedDistCols[i] = fillerData.dBolt1IntermedDistOblong;
            BoltPattern.IntermedDistCols[fillerData.nBolt1NoBoltsOblong] = fillerData.dBolt1EdgeDist;
            // Every hole on the gusset side is round, diameter plus tolerance in both directions
            // with no offset.
            double dfHoleTolerance = (double)Utils.getDefaultDouble(401, "HoleTolerance");

            for (int i = 0; i < (fillerData.nNoOfSandwichPlates == 2 ? 3 : 2); ++i)
            {

                BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameter + dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameter + dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
            }
        }

        /// <summary>
        /// Builds the butt strap side pattern from the same bolt counts as the gusset side, but
        /// with the sandwich distances along the diagonal and the derived butt strap edge distance
        /// across it.
        /// </summary>
        private void getBoltPatternOnButtStrap(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern)
        {
            // One or two sandwich plates plus one when the butt strap is created: two sandwich
            // plates with a strap give 3 hole sets.
            int nNoButtStrapPlates = (fillerData.nNoOfSandwichPlates == 2 ? 2 : 1) + ((fillerData.nCreateButtStrap == 1) ? 1 : 0);
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nBolt1NoBoltsAlong, fillerData.nBolt1NoBoltsOblong,
                fillerData.dBoltsDiameter, nNoButtStrapPlates);

            BoltPattern.IntermedDistRows[0] = fillerData.dSandwichEdgeDistBut;
            for (int i = 1; i < fillerData.nBolt1NoBoltsAlong; ++i)
                BoltPattern.IntermedDistRows[i] = fillerData.dSandwichIntermDist;
            BoltPattern.IntermedDistRows[fillerData.nBolt1NoBoltsAlong] = fillerData.dSandwichEdgeDistSandwich;
            // dButtStrapEdgeDistance is 0 unless readButStrapInfo derived it, which happens only
            // when a butt strap is created.
            BoltPattern.IntermedDistCols[0] = fillerData.dButtStrapEdgeDistance;
            for (int i = 1; i < fillerData.nBolt1NoBoltsOblong; ++i)
                BoltPattern.IntermedDistCols[i] = fillerData.dBolt1IntermedDistOblong;
            BoltPattern.IntermedDistCols[fillerData.nBolt1NoBoltsOblong] = fillerData.dButtStrapEdgeDistance;

            double dfHoleTolerance = Utils.getDefaultDouble(401, "HoleTolerance");
            for (int i = 0; i < nNoButtStrapPlates; ++i)
            {
                BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameter + dfHoleTolerance;
                BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameter + dfHoleTolerance;
                BoltPattern.Hole.HorizOffset[i] = 0;
                BoltPattern.Hole.VertOffset[i] = 0;
            }
        }

        /// <summary>
        /// Builds the pattern of an end plate bolted to a member: nNumberOfBoltsPBM rows, two
        /// columns and two hole sets. The left and right offsets give how far each plate side
        /// reaches past the member face, which checkBoltsToMember passes on. Height and width
        /// layouts decide the plate size and where the rows and columns sit.
        /// </summary>
        private void getBoltPatternOnEndPlate(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern, out double dLeftOffset, out double dRightOffset, int nIndex)
        {
            dLeftOffset = 0;
            dRightOffset = 0;
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nNumberOfBoltsPBM[nIndex], 2,
                fillerData.dBoltsDiameterMembersConnection, 2);
            double dfBeamHeight = 0;
            // The reference height is the gusset edge length at that edge.
            if (nIndex == 0) dfBeamHeight = fillerData.dGussetHeight;
            else dfBeamHeight = fillerData.dLowerWidth;

            double dPlateHeight = 0;
            int nPlateHeightLayout = fillerData.nEndPlateHeightLayout[nIndex];
            // Height layout 0 uses the edge length, 1 the stored plate height, 2 the edge length
            // plus both offsets, and 3 the bolt group plus the two edge distances. With 3, edges
            // 25 and 25, 3 rows at 50 give 25 + 25 + 2 * 50 = 150.
            switch (nPlateHeightLayout)
            {
                case 0:
                    dPlateHeight = dfBeamHeight;
                    break;
                case 1:
                    dPlateHeight = fillerData.dEndPlateHeight[nIndex];
                    break;
                case 2:
                    dPlateHeight = dfBeamHeight + fillerData.dEndPlateHeightOffset1[nIndex] + fillerData.dEndPlateHeightOffset2[nIndex];
                    break;
                case 3:
                    dPlateHeight = fillerData.dEdgeDistance3PBM[nIndex] + fillerData.dEdgeDistance4PBM[nIndex] + (fillerData.nNumberOfBoltsPBM[nIndex] - 1) * fillerData.dIntermediateDistancePBM[nIndex];
                    break;
            }

            //VerticalDistersBetweenRows
            double dfDistBtwRows = 0;
            // Outside layout 3 the rows are centred on the plate and then shifted by dOffset2PBM.
            // A height of 225 with 2 rows at 50 gives (225 - 50) / 2 = 87.5 for the first edge
            // distance.
            if (fillerData.nEndPlateHeightLayout[nIndex] != 3)
            {
                double dBtwRows = (dPlateHeight - (fillerData.nNumberOfBoltsPBM[nIndex] - 1) * fillerData.dIntermediateDistancePBM[nIndex]) / (double)2;
                dfDistBtwRows += dBtwRows - fillerData.dOffset2PBM[nIndex];
                BoltPattern.IntermedDistRows[0] = dBtwRows - fillerData.dOffset2PBM[nIndex];
            }
            else
            {
                dfDistBtwRows += fillerData.dEdgeDistance3PBM[nIndex];
                BoltPattern.IntermedDistRows[0] = fillerData.dEdgeDistance3PBM[nIndex];
            }

            for (int i = 1; i < fillerData.nNumberOfBoltsPBM[nIndex]; ++i)
            {
                dfDistBtwRows += fillerData.dIntermediateDistancePBM[nIndex];
                BoltPattern.IntermedDistRows[i] = fillerData.dIntermediateDistancePBM[nIndex];
            }
            // The last edge distance is whatever is left, so the row distances always sum to the
            // plate height: 225 - (87.5 + 50) = 87.5.
            BoltPattern.IntermedDistRows[fillerData.nNumberOfBoltsPBM[nIndex]] = dPlateHeight - dfDistBtwRows;


            //Has to pairs of columns of bolts and the presize case presents 2 cases
            double dfGaugeLineDist = 0;
            // The member face width comes from the column's W or H depending on its rotation. For
            // a beam at input 1 it is read at the joint origin after transforming that point into
            // the beam's profile coordinates.
            if (nIndex == 0 || !additionalObjectIsBeam())
            {
                bool bMainBeamRotated = false;
                Utils.isMainBeamRotated(m_Column, m_Diagonal, out bMainBeamRotated, true);
                if (bMainBeamRotated == false)
                    dfGaugeLineDist = m_ProfilesData[0].W;
                else dfGaugeLineDist = m_ProfilesData[0].H;
            }
            else
            {
                bool bSecMainBeamRotated = false;
                Utils.isMainBeamRotated((IBeam)m_AdditionalObject, m_Column, out bSecMainBeamRotated, true);
                IPoint3d pointOnPlane = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                pointOnPlane.setFrom(m_CSJoint.Origin);
                pointOnPlane.TransformBy(((IBeam)m_AdditionalObject).GetMatProf2WCS().Inverse);
                if (bSecMainBeamRotated == false)
                    dfGaugeLineDist = ((IBeam)m_AdditionalObject).getProfType().getGeometricalDataAtPoint(eProfCommonData.kWidth, pointOnPlane);
                else dfGaugeLineDist = ((IBeam)m_AdditionalObject).getProfType().getGeometricalDataAtPoint(eProfCommonData.kProfHeight, pointOnPlane);
            }

            double dPlateWidth = 0;
            double dfInterfaceLineDist = 0;
            // The gauge between the two bolt columns comes from the member's gauge lines when
            // nBoltsOnGaugeLinePBM is 1, otherwise from dGaugePBM.
            if (fillerData.nBoltsOnGaugeLinePBM[nIndex] == 1)
            {
                if (nIndex == 0 || !additionalObjectIsBeam())
                    Utils.GetGaugeLinesDist(m_Column, out dfInterfaceLineDist, false);
                else Utils.GetGaugeLinesDist((IBeam)m_AdditionalObject, out dfInterfaceLineDist, false);
            }
            else dfInterfaceLineDist = fillerData.dGaugePBM[nIndex];

            // Width layout 0 makes the plate as wide as the member face and centres the gauge,
            // shifted by dOffset1PBM: width 200 and gauge 100 give columns [50, 100, 50]. The
            // offsets stay 0.
            if (fillerData.nEndPlateWidthLayout[nIndex] == 0)
            {
                dPlateWidth = dfGaugeLineDist;
                BoltPattern.IntermedDistCols[0] = ((dPlateWidth - dfInterfaceLineDist) / 2 + fillerData.dOffset1PBM[nIndex]);
                BoltPattern.IntermedDistCols[1] = dfInterfaceLineDist;
                BoltPattern.IntermedDistCols[2] = (dPlateWidth - dfInterfaceLineDist) / 2 - fillerData.dOffset1PBM[nIndex];
            }
            else if (fillerData.nEndPlateWidthLayout[nIndex] == 1)
            {
                // Width layout 1 uses the stored plate width, with the gauge centred on it as in
                // layout 0.
                dPlateWidth = fillerData.dEndPlateWidth[nIndex];

                // Equal overhangs on both sides: a 240 plate on a 200 face gives 20 each; a
                // narrower plate gives negative values.
                dLeftOffset = (dPlateWidth - dfGaugeLineDist) / (double)2;
                dRightOffset = dLeftOffset;

                BoltPattern.IntermedDistCols[0] = dPlateWidth / (double)2 - dfInterfaceLineDist / (double)2 + fillerData.dOffset1PBM[nIndex];
                BoltPattern.IntermedDistCols[1] = dfInterfaceLineDist;
                BoltPattern.IntermedDistCols[2] = (dPlateWidth / 2 - dfInterfaceLineDist / (double)2 - fillerData.dOffset1PBM[nIndex]);
            }
            else if (fillerData.nEndPlateWidthLayout[nIndex] == 2)
            {

                // The plate stops WidthOffset1 short of the member face's left edge and
                // WidthOffset2 short of its right.
                dPlateWidth = dfGaugeLineDist - fillerData.dEndPlateWidthOffset1[nIndex] - fillerData.dEndPlateWidthOffset2[nIndex];
                // The plate stops short of both member edges, so both offsets are the negated
                // width offsets.
                dLeftOffset = -fillerData.dEndPlateWidthOffset1[nIndex];
                dRightOffset = -fillerData.dEndPlateWidthOffset2[nIndex];

                // With bolt layout 1 the gauge is centred on the reduced plate; otherwise it stays
                // centred on the member face, and each edge column loses that side's width offset.
                if (fillerData.nBoltLayoutPBM[nIndex] == 1)
                {
                    BoltPattern.IntermedDistCols[0] = (dPlateWidth - dfInterfaceLineDist) / (double)2 + fillerData.dOffset1PBM[nIndex];
                    BoltPattern.IntermedDistCols[1] = dfInterfaceLineDist;
                    BoltPattern.IntermedDistCols[2] = (dPlateWidth - dfInterfaceLineDist) / (double)2 - fillerData.dOffset1PBM[nIndex];
                }
                else
                {
                    BoltPattern.IntermedDistCols[0] = (dfGaugeLineDist - dfInterfaceLineDist) / 2.0 - fillerData.dEndPlateWidthOffset1[nIndex] - fillerData.dOffset1PBM[nIndex];
                    BoltPattern.IntermedDistCols[1] = dfInterfaceLineDist;
                    BoltPattern.IntermedDistCols[2] = (dfGaugeLineDist - dfInterfaceLineDist) / 2.0 - fillerData.dEndPlateWidthOffset2[nIndex] + fillerData.dOffset1PBM[nIndex];
                }
            }
            else
            {
                // Layout 3 sizes the plate from the gauge and the two edge distances: gauge 100
                // and edges 25 give 150. On a 200 face each offset is 25 - (200 - 100) / 2 = -25.
                dPlateWidth = dfInterfaceLineDist + fillerData.dEdgeDistance1PBM[nIndex] + fillerData.dEdgeDistance2PBM[nIndex];
                dLeftOffset = fillerData.dEdgeDistance1PBM[nIndex] - (dfGaugeLineDist - dfInterfaceLineDist) / (double)2;
                dRightOffset = fillerData.dEdgeDistance2PBM[nIndex] - (dfGaugeLineDist - dfInterfaceLineDist) / (double)2;

                BoltPattern.IntermedDistCols[0] = fillerData.dEdgeDistance1PBM[nIndex];
                BoltPattern.IntermedDistCols[1] = dfInterfaceLineDist;
                BoltPattern.IntermedDistCols[2] = fillerData.dEdgeDistance2PBM[nIndex];
            }

            // Hole set 0 and hole set 1 each get either a slot or a round hole of diameter plus
            // tolerance.
            double dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            for (int i = 0; i < 2; ++i)
            {
                // Set 0 is slotted for part values 2 and 3, set 1 for 1 and 3, so 3 slots both.
                if (((i == 0 && (fillerData.nSlottedPartsMain[nIndex] == 2 || fillerData.nSlottedPartsMain[nIndex] == 3)) ||
                    (i == 1 && (fillerData.nSlottedPartsMain[nIndex] == 1 || fillerData.nSlottedPartsMain[nIndex] == 3))))
                {
                    if (fillerData.nSlotDirectionMain[nIndex] == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dSlotLengthMain[nIndex];
                        BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = fillerData.dSlotOffsetMain[nIndex];
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = fillerData.dSlotLengthMain[nIndex];
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = fillerData.dSlotOffsetMain[nIndex];
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }
        }

        /// <summary>
        /// Builds the pattern for the angle leg on the member: one bolt column and
        /// nClipAngleNumberOfBolts rows. There are three hole sets for a pair of angles and two for
        /// one. Column distances come from the leg length on the member and the back mark.
        /// </summary>
        private void getBoltPatternOnClipAngleToMain(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern, int nIndex)
        {
            double dfLegLengthOnMain;
            double dfLegLengthOnSec;

            // getAngleData creates a profile object for the angle section each call to get both
            // leg lengths; only the member-side leg is used here.
            getAngleData(fillerData, out dfLegLengthOnMain, out dfLegLengthOnSec, nIndex);
            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nClipAngleNumberOfBolts[nIndex], 1,
                fillerData.dBoltsDiameterMembersConnection, fillerData.nClipAngleNumberOfAngles[nIndex] == 0 ? 3 : 2);

            // Staggering applies only to connection type 3, where both legs are bolted; for types
            // 4 and 5 the rows are plain.
            if (fillerData.nConnectionAtMember[nIndex] == 3)
            {
                // Stagger 1 shifts both edge distances by half a spacing. With 3 bolts, spacing 75
                // and edges 30 the rows are [67.5, 75, 75, 67.5] instead of [30, 75, 75, 30].
                if (fillerData.nClipAngleBoltStagger[nIndex] == 1)
                {
                    BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance1[nIndex];
                    for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex]; ++i)
                        BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                    BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex]] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance2[nIndex];

                }
                else if (fillerData.nClipAngleBoltStagger[nIndex] == 3)
                {
                    // Stagger 3 also drops one bolt: 3 bolts become 2 with rows [67.5, 75, 67.5],
                    // so the total length stays 210.
                    BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nClipAngleNumberOfBolts[nIndex] - 1, 1,
                        fillerData.dBoltsDiameterMembersConnection, fillerData.nClipAngleNumberOfAngles[nIndex] == 0 ? 3 : 2);
                    BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance1[nIndex];
                    for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex] - 1; ++i)
                        BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                    BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex] - 1] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance2[nIndex];
                }
                else
                {
                    // Stagger 0, 2 or 4 leaves the member side unshifted.
                    BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleEdgeDistance1[nIndex];
                    for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex]; ++i)
                        BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                    BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex]] = fillerData.dClipAngleEdgeDistance2[nIndex];
                }
            }
            else
            {
                BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleEdgeDistance1[nIndex];
                for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex]; ++i)
                    BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex]] = fillerData.dClipAngleEdgeDistance2[nIndex];
            }
            // Set-out 0 puts the bolt line at the back mark: back mark 50 on a 100 leg gives
            // columns [50, 50].
            if (fillerData.nClipAngleSetOutAtMain[nIndex] == 0)
            {
                BoltPattern.IntermedDistCols[0] = fillerData.dClipAngleBackMark1[nIndex];
                BoltPattern.IntermedDistCols[1] = dfLegLengthOnMain - fillerData.dClipAngleBackMark1[nIndex];
            }
            else
            {
                // Other set-outs move the bolt line by the gusset clearance: back mark 50 and
                // clearance 10 on a 100 leg give [40, 60].
                BoltPattern.IntermedDistCols[0] = fillerData.dClipAngleBackMark1[nIndex] - fillerData.dClipAngleClearanceToGusset[nIndex];
                BoltPattern.IntermedDistCols[1] = dfLegLengthOnMain - fillerData.dClipAngleBackMark1[nIndex] + fillerData.dClipAngleClearanceToGusset[nIndex];
            }

            // Hole rules match the end plate builder and use the member-side slot fields.
            double dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            for (int i = 0; i < 2; ++i)
            {
                if (((i == 0 && (fillerData.nSlottedPartsMain[nIndex] == 2 || fillerData.nSlottedPartsMain[nIndex] == 3)) ||
                    (i == 1 && (fillerData.nSlottedPartsMain[nIndex] == 1 || fillerData.nSlottedPartsMain[nIndex] == 3))))
                {
                    if (fillerData.nSlotDirectionMain[nIndex] == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dSlotLengthMain[nIndex];
                        BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = fillerData.dSlotOffsetMain[nIndex];
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = fillerData.dSlotLengthMain[nIndex];
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = fillerData.dSlotOffsetMain[nIndex];
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }
        }

        /// <summary>
        /// Builds the pattern for the angle leg on the gusset; it follows the member-side builder
        /// but takes the gusset-side leg, back mark, stagger values and slot fields.
        /// </summary>
        private void getBoltPatternOnClipAngleToGusset(ref JointFillerData fillerData, out RectangularBoltPattern BoltPattern, int nIndex)
        {
            double dfLegLengthOnMain;
            double dfLegLengthOnSec;

            getAngleData(fillerData, out dfLegLengthOnMain, out dfLegLengthOnSec, nIndex);

            BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nClipAngleNumberOfBolts[nIndex], 1,
                fillerData.dBoltsDiameterMembersConnection, fillerData.nClipAngleNumberOfAngles[nIndex] == 0 ? 3 : 2);

            // Stagger 2 shifts and stagger 4 shifts and drops a bolt, with the same distances as
            // values 1 and 3 on the member side.
            if (fillerData.nConnectionAtMember[nIndex] == 3)
            {
                if (fillerData.nClipAngleBoltStagger[nIndex] == 2)
                {
                    BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance1[nIndex];
                    for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex]; ++i)
                        BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                    BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex]] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance2[nIndex];

                }
                else if (fillerData.nClipAngleBoltStagger[nIndex] == 4)
                {
                    // One bolt fewer: with 3 bolts, spacing 75 and edges 30 the rows become [67.5,
                    // 75, 67.5].
                    BoltPattern = new RectangularBoltPattern(m_DesignSystem, fillerData.nClipAngleNumberOfBolts[nIndex] - 1, 1,
                        fillerData.dBoltsDiameterMembersConnection, fillerData.nClipAngleNumberOfAngles[nIndex] == 0 ? 3 : 2);
                    BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance1[nIndex];
                    for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex] - 1; ++i)
                        BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                    BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex] - 1] = fillerData.dClipAngleSpacing[nIndex] / 2.0 + fillerData.dClipAngleEdgeDistance2[nIndex];
                }
                else
                {
                    BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleEdgeDistance1[nIndex];
                    for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex]; ++i)
                        BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                    BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex]] = fillerData.dClipAngleEdgeDistance2[nIndex];
                }
            }
            else
            {
                BoltPattern.IntermedDistRows[0] = fillerData.dClipAngleEdgeDistance1[nIndex];
                for (int i = 1; i < fillerData.nClipAngleNumberOfBolts[nIndex]; ++i)
                    BoltPattern.IntermedDistRows[i] = fillerData.dClipAngleSpacing[nIndex];
                BoltPattern.IntermedDistRows[fillerData.nClipAngleNumberOfBolts[nIndex]] = fillerData.dClipAngleEdgeDistance2[nIndex];
            }

            // Set-out 0 uses the gusset-side back mark directly; other values apply the member
            // clearance.
            if (fillerData.nClipAngleSetOutAtGusset[nIndex] == 0)
            {
                BoltPattern.IntermedDistCols[0] = fillerData.dClipAngleBackMark2[nIndex];
                BoltPattern.IntermedDistCols[1] = dfLegLengthOnSec - fillerData.dClipAngleBackMark2[nIndex];
            }
            else
            {
                // Back mark 50 and clearance 10 on a 90 leg give [40, 50].
                BoltPattern.IntermedDistCols[0] = fillerData.dClipAngleBackMark2[nIndex] - fillerData.dClipAngleClearanceToMain[nIndex];
                BoltPattern.IntermedDistCols[1] = dfLegLengthOnSec - fillerData.dClipAngleBackMark2[nIndex] + fillerData.dClipAngleClearanceToMain[nIndex];
            }

            // Holes follow the gusset-side slot fields with the same 1, 2, 3 rule as the member
            // side.
            double dfHoleTolerance = (double)ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
            for (int i = 0; i < 2; ++i)
            {
                if (((i == 0 && (fillerData.nSlottedPartsGusset[nIndex] == 2 || fillerData.nSlottedPartsGusset[nIndex] == 3)) ||
                    (i == 1 && (fillerData.nSlottedPartsGusset[nIndex] == 1 || fillerData.nSlottedPartsGusset[nIndex] == 3))))
                {
                    if (fillerData.nSlotDirectionGusset[nIndex] == 0)
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dSlotLengthGusset[nIndex];
                        BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                        BoltPattern.Hole.HorizOffset[i] = fillerData.dSlotOffsetGusset[nIndex];
                        BoltPattern.Hole.VertOffset[i] = 0;
                    }
                    else
                    {
                        BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                        BoltPattern.Hole.VertLength[i] = fillerData.dSlotLengthGusset[nIndex];
                        BoltPattern.Hole.HorizOffset[i] = 0;
                        BoltPattern.Hole.VertOffset[i] = fillerData.dSlotOffsetGusset[nIndex];
                    }
                }
                else
                {
                    BoltPattern.Hole.HorizLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                    BoltPattern.Hole.VertLength[i] = fillerData.dBoltsDiameterMembersConnection + dfHoleTolerance;
                    BoltPattern.Hole.HorizOffset[i] = 0;
                    BoltPattern.Hole.VertOffset[i] = 0;
                }
            }
        }

        /// <summary>
        /// Splits the bolt rows into an upper group counted as moment-capable and a lower shear
        /// group. It returns the distance between their centroids, with both counts multiplied by
        /// the number of columns. The first row is taken as position 0. Take 4 rows at 80 with 2
        /// columns: the centroid is 120, the upper two rows give 40, the lower two 200, the lever
        /// arm 160, and the counts are 4 and 4.
        /// </summary>
        private void getBoltData4ColumnFlange(RectangularBoltPattern BoltPattern, out double dfDistBtwWeightCenters,
            out int nNumberOfMomentCapableBolts, out int nNumberOfShearCapableBolts)
        {
            dfDistBtwWeightCenters = 0;
            nNumberOfMomentCapableBolts = 0;
            nNumberOfShearCapableBolts = 0;
            // The row distance array holds edge, spacings, edge, so its length minus one is the
            // row count: 4 rows give 5 entries.
            int nAllBolts = BoltPattern.IntermedDistRows.Length - 1;
            double[] dfDistancesBtwBolts = new double[nAllBolts];
            double dfTotalDist = 0;

            // Copies only the inner spacings, so the last slot stays 0, and dfTotalDist is the
            // first-to-last row distance, 240 in the example.
            for (int i = 1; i < BoltPattern.IntermedDistRows.Length - 1; ++i)
            {
                dfDistancesBtwBolts[i - 1] = BoltPattern.IntermedDistRows[i];
                dfTotalDist += BoltPattern.IntermedDistRows[i];
            }

            double dfFirstWeight = 0;
            double dfAccWeight = 0;
            // Sums each row's position from the first row: 80 + 160 + 240 = 480, divided by 4
            // gives the centroid 120.
            for (int i = 0; i < nAllBolts - 1; ++i)
            {
                dfFirstWeight += dfDistancesBtwBolts[i] + dfAccWeight;
                dfAccWeight += dfDistancesBtwBolts[i];
            }

            dfFirstWeight /= (double)(nAllBolts);

            double dfWeightCenter1 = 0;
            double dfWeightCenter2 = 0;
            bool bEquilibrium = false;

            dfAccWeight = 0;
            // Walks down the rows until the accumulated position reaches the centroid. In the
            // example that happens at the third row, position 160, with i = 1, so the upper group
            // is 2 rows.
            for (int i = 0; i < nAllBolts - 1; ++i)
            {
                dfWeightCenter2 = dfWeightCenter1;
                dfWeightCenter1 += dfDistancesBtwBolts[i] + dfAccWeight;
                dfAccWeight += dfDistancesBtwBolts[i];

                // At that point the running sum is set back to the sum before this row, 0 + 80 =
                // 80, which is divided by the group count below.
                if (dfAccWeight > dfFirstWeight || Utils.Equals(dfAccWeight, dfFirstWeight))
                {
                    dfWeightCenter1 = dfWeightCenter2;
                    nNumberOfMomentCapableBolts = i + 1;
                    // When the accumulated distance equals that sum, bEquilibrium is set and one
                    // row is later taken out of the shear group; otherwise the loop just ends.
                    if (!(Utils.Equals(dfAccWeight, dfWeightCenter1)))
                        break;
                    else
                    {
                        bEquilibrium = true;
                        break;
                    }
                }
            }

            // 80 / 2 = 40, the centroid of the upper rows at 0 and 80. With a single row none of
            // the loops run, the count stays 0 and this division is 0 / 0.
            dfWeightCenter1 /= (double)(nNumberOfMomentCapableBolts);

            double dfSecWeight = 0;
            dfAccWeight = 0;
            // The remaining rows form the shear group: 4 - 2 = 2.
            nNumberOfShearCapableBolts = nAllBolts - nNumberOfMomentCapableBolts;

            if (bEquilibrium)
                nNumberOfShearCapableBolts -= 1;

            // Sums the lower rows' distances back from the last one: only i = 2 runs in the
            // example, giving 80, and 80 / 2 = 40 is the group centroid measured from the last
            // row.
            for (int i = nAllBolts - 2; i >= nAllBolts - nNumberOfShearCapableBolts; --i)
            {
                dfSecWeight += dfDistancesBtwBolts[i] + dfAccWeight;
                dfAccWeight += dfDistancesBtwBolts[i];
            }

            dfSecWeight /= (double)nNumberOfShearCapableBolts;

            // 240 - 40 - 40 = 160, the distance between the centroids at 40 and 200.
            dfDistBtwWeightCenters = dfTotalDist - dfWeightCenter1 - dfSecWeight;
            // Counts are multiplied by the number of bolt columns, since each row holds one bolt
            // per column.
            nNumberOfMomentCapableBolts = nNumberOfMomentCapableBolts * (BoltPattern.IntermedDistCols.Length - 1);
            nNumberOfShearCapableBolts = nNumberOfShearCapableBolts * (BoltPattern.IntermedDistCols.Length - 1);
        }

        /// <summary>
        /// Gives the length, size, joined thicknesses and tensile strengths for one weld type at
        /// one edge. The size is always the edge's weld field: dWeldColumnGusset at edge 0 and
        /// dWeldBaseGusset at edge 1. Slot 1 is the member (column, input 1 or gusset) and slot 0
        /// the plate or angle being welded to it, except for the gusset-to-end-plate weld, where
        /// the gusset is slot 0.
        /// </summary>
        private void computeWeldInfo(JointFillerData fillerData, eCheckWeld nCheckWeld,
             out double dWeldLength, out double dWeldThickness, out double[] ConnObjsThicks, out double[] ConnObjTensileStrength, int nIndex)
        {
            dWeldLength = 0;
            ConnObjsThicks = new double[2];
            ConnObjTensileStrength = new double[2];
            double dfMainThick = 0;
            double dfHeight = 0;
            bool bMainBeamRotated;


            // The member thickness is read for every weld type even when the branch below does not
            // use it; the rotation flag it returns is not used here.
            dfMainThick = getConnectedObjectThickness(nIndex, out bMainBeamRotated);
            // Edge 0 uses the gusset height and edge 1 the lower width as the edge length.
            if (nIndex == 0)
            {
                dfHeight = fillerData.dGussetHeight;
                dWeldThickness = fillerData.dWeldColumnGusset;
            }
            else
            {
                dfHeight = fillerData.dLowerWidth;
                dWeldThickness = fillerData.dWeldBaseGusset;
            }

            switch (nCheckWeld)
            {
                case eCheckWeld.kGussetEndPlate:
                    {

                        // The gusset-to-end-plate weld is as long as the shorter of the plate
                        // height and the edge: a plate height of 200 on a 225 edge gives 200.
                        if (fillerData.dEndPlateHeight[nIndex] < dfHeight)
                            dWeldLength = fillerData.dEndPlateHeight[nIndex];
                        else dWeldLength = dfHeight;
                        ConnObjsThicks[0] = fillerData.dThickness;
                        ConnObjsThicks[1] = fillerData.dEndPlateThickness[nIndex];

                        ConnObjTensileStrength[0] = m_GussetMaterial.Fu;
                        ConnObjTensileStrength[1] = m_EndPlateMaterial.Fu;

                        break;
                    }
                case eCheckWeld.kEndPlateColumn:
                    {
                        // The end plate weld to the member uses the full stored end plate height,
                        // whatever height layout the plate has.
                        dWeldLength = fillerData.dEndPlateHeight[nIndex];
                        ConnObjsThicks[0] = fillerData.dEndPlateThickness[nIndex];
                        ConnObjsThicks[1] = dfMainThick;

                        // For this weld, index 0 holds the end plate strength and index 1 the
                        // member, the same as the thickness order.
                        ConnObjTensileStrength[0] = m_EndPlateMaterial.Fu;
                        if (nIndex == 0)
                            ConnObjTensileStrength[1] = m_ProfilesData[0].Material.Fu;
                        else ConnObjTensileStrength[1] = additionalObjectMaterial().Fu;
                        break;
                    }
                // A gusset welded straight to the member runs along the whole edge length.
                case eCheckWeld.kGussetColumn:
                    {
                        dWeldLength = dfHeight;
                        ConnObjsThicks[0] = fillerData.dThickness;
                        ConnObjsThicks[1] = dfMainThick;

                        if (nIndex == 0)
                        {
                            ConnObjTensileStrength[0] = m_GussetMaterial.Fu;
                            ConnObjTensileStrength[1] = m_ProfilesData[0].Material.Fu;
                        }
                        else
                        {
                            ConnObjTensileStrength[0] = m_GussetMaterial.Fu;
                            ConnObjTensileStrength[1] = additionalObjectMaterial().Fu;
                        }
                        break;
                    }
                // Both angle welds use the stored clip angle length; slot 0 is the angle's flange
                // thickness from its profile.
                case eCheckWeld.kAngleColumnOrAddObj:
                    {
                        dWeldLength = fillerData.dClipAngleLength[nIndex];
                        ConnObjsThicks[0] = angleThickness(fillerData, nIndex);
                        ConnObjsThicks[1] = dfMainThick;
                        ConnObjTensileStrength[0] = m_AngleMaterial.Fu;
                        if (nIndex == 0)
                            ConnObjTensileStrength[1] = m_ProfilesData[0].Material.Fu;
                        else ConnObjTensileStrength[1] = additionalObjectMaterial().Fu;
                        break;
                    }
                case eCheckWeld.kAngleGusset:
                    {
                        dWeldLength = fillerData.dClipAngleLength[nIndex];
                        ConnObjsThicks[0] = angleThickness(fillerData, nIndex);
                        ConnObjsThicks[1] = fillerData.dThickness;
                        ConnObjTensileStrength[0] = m_AngleMaterial.Fu;
                        ConnObjTensileStrength[1] = m_GussetMaterial.Fu;
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the joint coordinate system and the three planes the edge forces and buckling
        /// lengths depend on. Plane 0 is the column face toward the diagonal. The origin is moved
        /// along the diagonal axis by the cut back. Y runs across the bolt group, pointing away
        /// from the face, X along the diagonal and Z = Y x X. Plane 1 passes through the gusset
        /// corner near input 1 and plane 2 lies dGussetHeight from it.
        /// </summary>
        private void computeCSAndPlanes(JointFillerData fillerData, RectangularBoltPattern BoltPatternOnGusset)
        {

            //K point
            Utils.getBeamFacePlane(m_Column, m_Diagonal, out m_Planes[0]);
            // axisDir is the diagonal's axis direction taken relative to the point on the column
            // face.
            IVector3d axisDir;
            Utils.getAxisDirWithRefPoint(m_Planes[0].PointOnPlane, m_Diagonal, out axisDir);
            // Cuts the column by a plane through the face point normal to the column's X axis;
            // when no contour is found the section polygon stays empty and dUp below stays 0.
            IPlane matProf2WCSPlane = (IPlane)new DSCGEOMCOMLib.planeClass();
            matProf2WCSPlane.CreateFromPointAndNormal(m_Planes[0].PointOnPlane, m_Column.PhysicalCSMid.XAxis);
            IAugPolygonsArray pashAugPolygon2dArr = m_Column.getOuterAugPolygonsAtPlane(eBodyContext.kNoOverPainters, matProf2WCSPlane, matProf2WCSPlane.PointOnPlane, 1e-06);
            IAugPolygon3d kPointCrosSection = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3dClass();
            if (pashAugPolygon2dArr.Count > 0)
                kPointCrosSection.setFrom(pashAugPolygon2dArr[0]);
            // The section is projected flat onto a plane through the face point so it can be
            // intersected with a straight line in that plane.
            IPlane planeToProject = (IPlane)new DSCGEOMCOMLib.planeClass();
            planeToProject.CreateFromPointAndNormal(m_Planes[0].PointOnPlane, kPointCrosSection.Normal());
            kPointCrosSection.orthoProject(planeToProject);
            IPoint3dArray compsInterAugPointArr;
            // A line from the face point along the face normal crosses the section; after sorting
            // along the normal, dUp is the distance to the first crossing.
            ILine3d line = (ILine3d)new DSCGEOMCOMLib.Line3dClass();
            line.CreateFromVectorAndPoint(m_Planes[0].PointOnPlane, m_Planes[0].Normal);
            compsInterAugPointArr = kPointCrosSection.IntersectWithCurve((ICurve3d)line);
            double dUp = 0;
            if (compsInterAugPointArr.Count > 0)
            {
                Utils.SortPoints(ref compsInterAugPointArr, m_Planes[0].Normal);
                dUp = compsInterAugPointArr[0].DistanceTo(m_Planes[0].PointOnPlane);
            }
            // Angle between the face normal and the diagonal axis; its complement is the
            // diagonal's angle to the face.
            double dfDiagBeamAngle = m_Planes[0].Normal.GetAngle(axisDir);

            double dfAngleDiff = Const.pi / 2.0 - dfDiagBeamAngle;

            // Layout 0 derives the cut back from the angle so the bolt group clears the column.
            // With a 45 degree complement, cut back 25, dUp 0 and a bolt group 100 tall: 25 /
            // 0.7071 + 100 / (2 * 1) = 85.36. Other layouts use the stored value.
            double dCutBack = 0;
            if (fillerData.nBolt1CutBackLayout == 0)
                dCutBack = (fillerData.dBolt1CutBack + dUp) / Math.Sin(dfAngleDiff) + BoltPatternOnGusset.TotalVerticalLength / (2 * Math.Tan(dfAngleDiff));
            else dCutBack = fillerData.dBolt1CutBack;

            // something that looks like the main beam y axe map on wcs do not project it
            IVector3d matProf2WCSBeamY = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();
            bool bMainBeamRotated;
            // Whether the diagonal is rotated relative to the column picks its Z or Y axis as the
            // first guess for the across direction.
            Utils.isMainBeamRotated(m_Diagonal, m_Column, out bMainBeamRotated, false);
            if (bMainBeamRotated)
                matProf2WCSBeamY = m_Diagonal.PhysicalCSMid.ZAxis;
            else matProf2WCSBeamY = m_Diagonal.PhysicalCSMid.YAxis;
            IPoint3d p1, p2, p3;
            // p3 is the new origin on the diagonal axis; p1 and p2 are the ends of the bolt
            // group's vertical length on either side of it.
            Utils.movePoint(m_Planes[0].PointOnPlane, axisDir, dCutBack, out p3);
            Utils.movePoint(p3, matProf2WCSBeamY, BoltPatternOnGusset.TotalVerticalLength / 2, out p1);
            Utils.movePoint(p3, matProf2WCSBeamY, -BoltPatternOnGusset.TotalVerticalLength / 2, out p2);

            double dDistPlaneP1 = 0, dDistPlaneP2 = 0;

            dDistPlaneP1 = m_Planes[0].get_DistanceTo(p1);
            dDistPlaneP2 = m_Planes[0].get_DistanceTo(p2);

            // Y is redirected from the end nearer to plane 0 toward the farther one, which fixes
            // its sign whatever the diagonal's own axis orientation.
            if (dDistPlaneP1 < dDistPlaneP2)
                matProf2WCSBeamY = p2.Subtract(p1);
            else
                matProf2WCSBeamY = p1.Subtract(p2);

            // Z is normal to the gusset plane; the cross product of the face normal with Z gives
            // an in-plane direction parallel to the column face.
            IVector3d matProf2WCSBeamZ = matProf2WCSBeamY.CrossProduct(axisDir);


            IVector3d p13dProjected = m_Planes[0].Normal.CrossProduct(matProf2WCSBeamZ);

            // Assigning the four members of m_CSJoint in place means later readers such as
            // gussetBucklingLengths and getAdditionalPlane see this frame.
            m_CSJoint.Origin = p3;
            m_CSJoint.XAxis = axisDir;
            m_CSJoint.YAxis = matProf2WCSBeamY;
            m_CSJoint.ZAxis = matProf2WCSBeamZ;
            IPoint3d p13DProjected;

            // The start point is the bolt group's far edge, half the vertical length from the
            // origin along Y.
            Utils.movePoint(p3, matProf2WCSBeamY, BoltPatternOnGusset.TotalVerticalLength / 2, out p13DProjected);
            //additional plane

            getAdditionalPlane(m_AdditionalObject, ref p13DProjected, fillerData.dOffsetFromPlate, out m_Planes[1]);
            // getAdditionalPlane moves the ref point onto input 1 first, and the moved point is
            // then projected onto the column face.
            p13DProjected.orthoProject(m_Planes[0]);

            // Plane 1 is rebuilt through that point with the in-plane direction as its normal, so
            // it is perpendicular to the column face.
            m_Planes[1] = (IPlane)new DSCGEOMCOMLib.planeClass();
            m_Planes[1].CreateFromPointAndNormal(p13DProjected, p13dProjected);
            // P13
            IPoint3d p13D;
            // Plane 2 is parallel to plane 1, dGussetHeight along the negative in-plane direction;
            // computeGussetEdgeForces takes the midpoint of the two planes' points.
            Utils.movePoint(p13DProjected, p13dProjected, -fillerData.dGussetHeight, out p13D);

            //third substructure plane
            m_Planes[2] = (IPlane)new DSCGEOMCOMLib.planeClass();
            m_Planes[2].CreateFromPointAndNormal(p13D, p13dProjected);
        }

        /// <summary>
        /// Moves ptInput, passed by ref, onto input 1 offset by dOffsetFromPlate and builds a plane
        /// there. A beam input uses its face toward the column and its section contour. A plate
        /// input uses whichever of its two faces lies nearer along the plate normal. Every
        /// projection also goes into the joint's Z plane so the point stays in the gusset plane.
        /// </summary>
        private void getAdditionalPlane(IAstObject additionalObject, ref IPoint3d ptInput, double dOffsetFromPlate, out IPlane additionalPlane)
        {
            additionalPlane = (IPlane)new DSCGEOMCOMLib.planeClass();

            // The plane through the joint origin normal to Z is the gusset plane; projecting along
            // Z onto it removes any out-of-plane component.
            IPlane wcsZ = (IPlane)new DSCGEOMCOMLib.planeClass();
            wcsZ.CreateFromPointAndNormal(m_CSJoint.Origin, m_CSJoint.ZAxis);

            // The beam branch finds the beam's face toward the column and its axis direction from
            // the face point, then works in the gusset plane.
            if (additionalObject.IsKindOf(eClassType.kBeamEntity))
            {
                // read attached points
                IPlane attachedObjectPlane;
                Utils.getBeamFacePlane(m_Column, (IBeam)additionalObject, out attachedObjectPlane);

                IVector3d attachedObjectVector;
                Utils.getAxisDirWithRefPoint(attachedObjectPlane.PointOnPlane, (IBeam)additionalObject, out attachedObjectVector);

                // project on  current plane
                attachedObjectVector.Project(wcsZ);

                //P1 read
                IPoint3d attachedObjectP1 = attachedObjectPlane.PointOnPlane;
                ptInput.orthoProject(attachedObjectPlane);
                //swap Y and Z
                ptInput.Project(wcsZ, m_CSJoint.ZAxis);
                attachedObjectP1.Project(wcsZ, m_CSJoint.ZAxis);


                // yVector runs from the face point to the input point and is then projected along
                // the beam axis onto the plane normal to the axis, leaving the across-beam
                // direction.
                IVector3d yVector = ptInput.Subtract(attachedObjectP1);

                IPlane planeUCS = (IPlane)new DSCGEOMCOMLib.planeClass();
                planeUCS.CreateFromPointAndNormal(attachedObjectP1, attachedObjectVector);
                yVector = yVector.ProjectByDir(planeUCS, attachedObjectVector);

                //get the section of the additional object

                IAugPolygon3d augPolygon = Utils.getBeamContourAtPoint((IBeam)additionalObject, attachedObjectPlane.PointOnPlane);
                // SortPoints orders the contour's vertex array along yVector; the point is moved
                // to the contour's first vertex, offset by dOffsetFromPlate along yVector, and
                // projected back onto the face and the gusset plane.
                IPoint3dArray augPoligonPoints = augPolygon.Vertices;
                Utils.SortPoints(ref augPoligonPoints, yVector);
                ptInput.setFrom(augPolygon.Vertices[0]);
                ptInput.Project(wcsZ, m_CSJoint.ZAxis);
                Utils.movePoint(ptInput, yVector, dOffsetFromPlate, out ptInput);
                ptInput.Project(attachedObjectPlane, attachedObjectVector);
                ptInput.Project(wcsZ, m_CSJoint.ZAxis);
                //create the additional plane
                additionalPlane.CreateFromPointAndNormal(ptInput, yVector);
            }
            else
            {
                //get plate's planes
                IPlane plate_planeUp, plate_planeDown;
                ((IPlate)additionalObject).getUpperAndLowerPlane(out plate_planeUp, out plate_planeDown);

                // get closest point from the end to that 2 planes
                IPoint3d p1 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                // Two copies of the input point are projected along the plate normal, flattened
                // into the gusset plane, one onto each face.
                IPoint3d p2 = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                p1.setFrom(ptInput);
                p2.setFrom(ptInput);

                IVector3d V = ((IPlate)additionalObject).getDefinitionPlaneCS().ZAxis;
                V.Project(wcsZ);
                p1.Project(plate_planeUp, V);
                p2.Project(plate_planeDown, V);
                IPoint3d p;
                // The nearer projection decides the normal: a point on the upper face takes the
                // lower face's normal, any other the upper face's.
                Utils.getClosestPointTo(ptInput, p1, p2, out p);
                //take the norm from the closest planei
                IVector3d planeNormal = (IVector3d)new DSCGEOMCOMLib.Vector3dClass();

                if (Utils.pointsAreEqual(p, p1, 0.0001))
                    planeNormal.setFrom(plate_planeDown.Normal);
                else planeNormal.setFrom(plate_planeUp.Normal);

                //from the gusset plane acess the direction i can obtain with project and cross product to the planeNormal
                IVector3d VectorDir = V.CrossProduct(m_CSJoint.ZAxis);


                // The offset point is projected onto plane 0 along the in-plane direction V x Z
                // and into the gusset plane, and that point goes back to the caller.
                Utils.movePoint(p, planeNormal, dOffsetFromPlate, out ptInput);
                ptInput.Project(m_Planes[0], VectorDir);
                ptInput.Project(wcsZ, m_CSJoint.ZAxis);


                // The plate plane passes through the nearer face point itself, not the offset
                // point.
                additionalPlane.CreateFromPointAndNormal(p, planeNormal);
            }

        }

        /// <summary>
        /// Derives three gusset lengths for the plate check from the joint frame and planes. L3
        /// runs from the lower spread corner to the column face, L2 from the upper corner to plane
        /// 1, and L1 from the first bolt line to plane 1's point along X. The spread spans the bolt
        /// columns at 30 degrees each side plus the row height.
        /// </summary>
        private void gussetBucklingLengths(JointFillerData fillerData, RectangularBoltPattern BoltPatternOnGusset, out double dL1, out double dL2, out double dL3)
        {
            // Horizontal edge
            double dVertEdgDist = (BoltPatternOnGusset.nh - 1) * BoltPatternOnGusset.sh * 2 * Math.Tan(Const.pi / 6.0) + (BoltPatternOnGusset.nv - 1) * BoltPatternOnGusset.sv;
            // With 2 rows spaced 75 along X and 2 columns spaced 80 across: 75 * 2 * tan 30
            // degrees = 86.6, plus 80, gives a spread of 166.6.
            IPoint3d p1;
            IPoint3d p3, p2;
            // p2 lies on the first bolt line, ehL along X from the origin; p1 and p3 lie half the
            // spread on either side.
            Utils.movePoint(m_CSJoint.Origin, m_CSJoint.XAxis, BoltPatternOnGusset.ehL, out p2);
            Utils.movePoint(p2, m_CSJoint.YAxis, dVertEdgDist / 2, out p1);
            Utils.movePoint(p2, m_CSJoint.YAxis, -dVertEdgDist / 2, out p3);

            // Slope distances are measured along the joint X axis, parallel to the diagonal, not
            // perpendicular to the planes.
            dL3 = getSlopeDist(p3, m_Planes[0], m_CSJoint.XAxis);
            dL2 = getSlopeDist(p1, m_Planes[1], m_CSJoint.XAxis);

            // When the edge at input 1 is shorter than L2, the corner there is cut off, and L2 is
            // measured to the cut line D through p11 and p12 instead.
            if (fillerData.dLowerWidth < dL2)
            {
                // searching p13
                IPoint3d p11;
                IPoint3d p12;
                IPoint3d p13;
                // p11 is the far corner of the bolt group; p12 lies dLowerWidth from plane 1's
                // point along the face normal.
                Utils.movePoint(p2, m_CSJoint.YAxis, BoltPatternOnGusset.TotalVerticalLength / 2, out p13);
                Utils.movePoint(p13, m_CSJoint.XAxis, BoltPatternOnGusset.TotalHorizontalLength, out p11);
                Utils.movePoint(m_Planes[1].PointOnPlane, m_Planes[0].Normal, fillerData.dLowerWidth, out p12);
                // D contains the line p12 to p11 and is normal to the gusset plane, since its
                // normal is Z x (p11 - p12).
                IVector3d vDDir = p11.Subtract(p12);
                IVector3d vXCSJointDir = m_CSJoint.ZAxis.CrossProduct(vDDir);
                IPlane D = (IPlane)new DSCGEOMCOMLib.planeClass();
                D.CreateFromPointAndNormal(p11, vXCSJointDir);

                IPoint3d p1D = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                p1D.setFrom(p1);
                p1.orthoProject(D);
                p1D.Project(D, m_CSJoint.XAxis);
                // The shorter length is adopted only when the projection of p1 onto D along X lies
                // in the direction of p11 from p12; otherwise L2 keeps its plane-1 value.
                if (Utils.vectHaveSameDirection(p1D.Subtract(p1), vDDir))
                    dL2 = p1D.DistanceTo(p1);
            }

            // L1 is the distance from the plane through the first bolt line, normal to X, to the
            // point on plane 1.
            IPlane B = (IPlane)new DSCGEOMCOMLib.planeClass();
            B.CreateFromPointAndNormal(p2, m_CSJoint.XAxis);
            dL1 = B.get_DistanceTo(m_Planes[1].PointOnPlane);

        }

        /// <summary>
        /// Splits each load case's axial force into components along and across the column axis at
        /// the two gusset edges. Both edges get the same vertical and horizontal parts; the moments
        /// differ, Mb from the vertical part and Mc from the horizontal one, times the eccentricity
        /// divided by 1000. With P = 100, a 60 degree angle and eccentricity 150: V = 50, H = 86.6,
        /// Mb = 7.5, Mc = 12.99.
        /// </summary>
        private void computeGussetEdgeForces()
        {
            // The angle between the column axis and the diagonal is folded into 0 to 90 degrees,
            // so the components do not change sign with the direction of either axis.
            double dfCSToucherProfileAngle = m_Column.PhysicalCSMid.XAxis.GetAngle(m_CSJoint.XAxis);
            if (dfCSToucherProfileAngle > Const.pi / 2)
                dfCSToucherProfileAngle = Const.pi - dfCSToucherProfileAngle;
            IPoint3d p1;
            // The eccentricity is the distance from the column face point to the midpoint of the
            // plane 1 and plane 2 points.
            Utils.getMiddlePoint(m_Planes[1].PointOnPlane, m_Planes[2].PointOnPlane, out p1);
            double dfEdgeColumnPlateDist = p1.DistanceTo(m_Planes[0].PointOnPlane);

            // The six arrays are reallocated to the current case count, replacing the one-slot
            // arrays made by the constructor.
            int nCaseSize = m_sCaseName.Length;
            m_dVc = new double[nCaseSize];
            m_dHc = new double[nCaseSize];
            m_dMc = new double[nCaseSize];
            m_dVb = new double[nCaseSize];
            m_dHb = new double[nCaseSize];
            m_dMb = new double[nCaseSize];
            for (int i = 0; i < nCaseSize; ++i)
            {
                m_dVb[i] = m_dfP[i] * Math.Cos(dfCSToucherProfileAngle);
                m_dHb[i] = m_dfP[i] * Math.Sin(dfCSToucherProfileAngle);
                m_dMb[i] = m_dVb[i] * dfEdgeColumnPlateDist / 1000.0;
                m_dVc[i] = m_dfP[i] * Math.Cos(dfCSToucherProfileAngle);
                m_dHc[i] = m_dfP[i] * Math.Sin(dfCSToucherProfileAngle);
                m_dMc[i] = m_dHc[i] * dfEdgeColumnPlateDist / 1000;
            }
        }

        /// <summary>
        /// Distance from p to spPlane measured along slopeVect; a copy is projected, so p is
        /// unchanged. A point 100 from a plane measured along a direction at 60 degrees to its
        /// normal gives 200.
        /// </summary>
        public double getSlopeDist(IPoint3d p, IPlane spPlane, IVector3d slopeVect)
        {
            IPoint3d helper = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
            helper.setFrom(p);
            helper.Project(spPlane, slopeVect);
            return (helper.DistanceTo(p));
        }

        /// <summary>
        /// Gets both leg lengths of the edge's angle section from a profile object created through
        /// a COM class id; nClipAngleLongLegSide of 1 puts the profile height on the member side,
        /// other values the width.
        /// </summary>
        private void getAngleData(JointFillerData fillerData, out double dfLegLengthOnMain, out double dfLegLengthOnSec, int nIndex)
        {
            Type profType = Type.GetTypeFromCLSID(new Guid("3E53EA3B-BA1F-4619-8948-D531F759105B"));
            dynamic tmpProfType = Activator.CreateInstance(profType);
            tmpProfType.createProfType(fillerData.sClipAngleSectionType[nIndex], fillerData.sClipAngleSectionSize[nIndex]);
            if (fillerData.nClipAngleLongLegSide[nIndex] == 1)
            {
                dfLegLengthOnMain = tmpProfType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                dfLegLengthOnSec = tmpProfType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
            }
            else
            {
                dfLegLengthOnSec = tmpProfType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kProfHeight);
                dfLegLengthOnMain = tmpProfType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kWidth);
            }
        }

        /// <summary>
        /// Fills the filler data from the joint's parameters, each read with a fallback value
        /// passed to Utils.getJointParameter. Some fallbacks depend on the joint units, some on
        /// defaults, and the hole distances on the bolt diameter. All per-edge arrays are allocated
        /// here with two slots, so this must run before any bolt pattern builder or check touches
        /// them.
        /// </summary>
        private void readFillerData(ref JointFillerData fillerData)
        {
            fillerData.nShapeAtColumn = Utils.getJointParameter(m_joint, "ShapeAtColumn", 0);
            fillerData.nShapeAtPlate = Utils.getJointParameter(m_joint, "ShapeAtPlate", 0);
            fillerData.nDistanceLayout = Utils.getJointParameter(m_joint, "DistanceLayout", 1);
            fillerData.nAligned2BasePlate = Utils.getJointParameter(m_joint, "Aligned2BasePlate", 0);
            fillerData.dOffset = Utils.getJointParameter(m_joint, "Offset", 0);
            fillerData.dThickness = Utils.getJointParameter(m_joint, "Thickness", Utils.getDefaultPlateThickness());
            fillerData.dProjection1 = Utils.getJointParameter(m_joint, "Projection1", 0);
            fillerData.dProjection2 = Utils.getJointParameter(m_joint, "Projection2", 0);
            // getUnitDependentValue receives a pair of fallback lengths and chooses one for the
            // joint's units.
            fillerData.dUpperWidth = Utils.getJointParameter(m_joint, "UpperWidth", Utils.getUnitDependentValue(m_joint, 175, 177.8));
            fillerData.dGussetHeight = Utils.getJointParameter(m_joint, "Height", Utils.getUnitDependentValue(m_joint, 225, 228.6));
            fillerData.dLowerWidth = Utils.getJointParameter(m_joint, "LowerWidth", Utils.getUnitDependentValue(m_joint, 225, 228.6));
            fillerData.dOffsetFromPlate = Utils.getJointParameter(m_joint, "OffsetFromPlate", 0);
            fillerData.dProjection = Utils.getJointParameter(m_joint, "Projection", 0);
            // Bolt defaults are read first and then passed as fallbacks, so stored joint
            // parameters win over them.
            Utils.getBoltProperties(401, out fillerData.dBoltsDiameter, out fillerData.sBoltsStandard, out fillerData.sBoltsMaterial, out fillerData.sBoltsSet);
            fillerData.dBoltsDiameter = Utils.getJointParameter(m_joint, "BoltsDiameter", fillerData.dBoltsDiameter);
            fillerData.sBoltsStandard = Utils.getJointParameter(m_joint, "BoltsStandard", fillerData.sBoltsStandard);
            fillerData.sBoltsMaterial = Utils.getJointParameter(m_joint, "BoltsMaterial", fillerData.sBoltsMaterial);
            fillerData.sBoltsSet = Utils.getJointParameter(m_joint, "BoltsSet", fillerData.sBoltsSet);
            // All three weld sizes share the same default thickness as fallback.
            fillerData.dWeldColumnGusset = Utils.getJointParameter(m_joint, "WeldColumnGusset",
                                Utils.getDefaultDouble(800, "Thickness"));
            fillerData.dWeldBaseGusset = Utils.getJointParameter(m_joint, "WeldBaseGusset",
                    Utils.getDefaultDouble(800, "Thickness"));

            fillerData.dWeldButDiag = Utils.getJointParameter(m_joint, "WeldButDiag",
                    Utils.getDefaultDouble(800, "Thickness"));
            double dfMinEdgeDistanceHoles = Utils.getDefaultDouble(0, "MinEdgeDistanceHoles");
            double dfMinIntermedDistanceHoles = Utils.getDefaultDouble(0, "MinIntermedDistanceHoles");
            // Minimum hole distances are factors times the gusset bolt diameter: a factor of 1.5
            // with a 20 bolt gives 30, used as the fallback for the edge and spacing parameters
            // below.
            dfMinEdgeDistanceHoles *= fillerData.dBoltsDiameter;
            dfMinIntermedDistanceHoles *= fillerData.dBoltsDiameter;
            Utils.roundValueUp(dfMinEdgeDistanceHoles, 5.0);
            Utils.roundValueUp(dfMinIntermedDistanceHoles, 5.0);
            fillerData.nBolt1CutBackLayout = Utils.getJointParameter(m_joint, "Bolt1CutBackLayout", 0);
            fillerData.dBolt1CutBack = Utils.getJointParameter(m_joint, "Bolt1CutBack", Utils.getUnitDependentValue(m_joint, 25, 25.4));
            fillerData.dBolt1EdgeDistSandwich = Utils.getJointParameter(m_joint, "Bolt1EdgeDistSandwich", dfMinEdgeDistanceHoles);
            fillerData.nBolt1NoBoltsAlong = Utils.getJointParameter(m_joint, "Bolt1NoBoltsAlong", 2);
            fillerData.dBolt1IntermedDistAlong = Utils.getJointParameter(m_joint, "Bolt1IntermedDistAlong", dfMinIntermedDistanceHoles);
            fillerData.dBolt1EdgeDistGusset = Utils.getJointParameter(m_joint, "Bolt1EdgeDistGusset", dfMinEdgeDistanceHoles);
            fillerData.dBolt1EdgeDist = Utils.getJointParameter(m_joint, "Bolt1EdgeDist", dfMinEdgeDistanceHoles);
            fillerData.nBolt1NoBoltsOblong = Utils.getJointParameter(m_joint, "Bolt1NoBoltsOblong", 2);
            fillerData.dBolt1IntermedDistOblong = Utils.getJointParameter(m_joint, "Bolt1IntermedDistOblong", dfMinIntermedDistanceHoles);
            fillerData.nNoBoltsOnSandwichPlate = Utils.getJointParameter(m_joint, "NoBoltsOnSandwichPl", 0);
            // The sandwich plate count defaults to 2, which gives the gusset pattern three hole
            // sets.
            fillerData.nNoOfSandwichPlates = Utils.getJointParameter(m_joint, "Sw1NoPlates", 2);
            fillerData.dSandwichThickness = Utils.getJointParameter(m_joint, "Sw1Thick", Utils.getDefaultPlateThickness());
            fillerData.dSandwichDistGussetBut = Utils.getJointParameter(m_joint, "Sw1DistGussetBut", Utils.getUnitDependentValue(m_joint, 25, 25.4));
            fillerData.dSandwichEdgeDistBut = Utils.getJointParameter(m_joint, "Sw1EdgeDistBut", dfMinEdgeDistanceHoles);
            fillerData.dSandwichIntermDist = Utils.getJointParameter(m_joint, "Sw1IntermDist", dfMinIntermedDistanceHoles);
            fillerData.dSandwichEdgeDistSandwich = Utils.getJointParameter(m_joint, "Sw1EdgeDistSandwich", dfMinEdgeDistanceHoles);
            fillerData.dSandwichLength = Utils.getJointParameter(m_joint, "Sw1Length", 100);
            fillerData.nCreateButtStrap = Utils.getJointParameter(m_joint, "CreateButstrapPlate", 1);
            fillerData.nButtStrapType = Utils.getJointParameter(m_joint, "Bs1Type", 0);
            fillerData.dButtStrapThick = Utils.getJointParameter(m_joint, "Bs1Thick", Utils.getDefaultPlateThickness());
            fillerData.dButtStrapGap = Utils.getJointParameter(m_joint, "Bs1Gap", 0);
            fillerData.nButtStrapCutBackLayout = Utils.getJointParameter(m_joint, "Bs1CutBackLayout", 0);
            fillerData.dButtStrapCutBackValue = Utils.getJointParameter(m_joint, "Bs1CutBackValue", Utils.getUnitDependentValue(m_joint, 50, 50.8));
            fillerData.nButtStrapLengthLayout = Utils.getJointParameter(m_joint, "Bs1LengthLayout", 1);
            fillerData.dButtStrapSlotLength = Utils.getJointParameter(m_joint, "Bs1SlotLength", Utils.getUnitDependentValue(m_joint, 100, 101.6));
            fillerData.dButtStrapTotalLength = Utils.getJointParameter(m_joint, "Bs1TotalLength", 100);
            fillerData.nButtStrapWidthLayout = Utils.getJointParameter(m_joint, "Bs1WidthLayout", 0);
            fillerData.dButtStrapWidth = Utils.getJointParameter(m_joint, "Bs1Width", 100);
            fillerData.nStiffener = Utils.getJointParameter(m_joint, "Stiffener", 0);
            fillerData.dStiffenerThickness = Utils.getJointParameter(m_joint, "ThicknessStiffnerPlates", Utils.getDefaultPlateThickness());
            // A stiffener width is read only when its stiffener is selected; otherwise it is
            // forced to 0 whatever is stored.
            if (fillerData.nStiffener == 1 || fillerData.nStiffener == 3)
                fillerData.dStiffener1Width = Utils.getJointParameter(m_joint, "Stiffener1Width", 0);
            else fillerData.dStiffener1Width = 0;

            if (fillerData.nStiffener == 2 || fillerData.nStiffener == 3)
                fillerData.dStiffener2Width = Utils.getJointParameter(m_joint, "Stiffener2Width", 0);
            else fillerData.dStiffener2Width = 0;

            // Both edges default to connection type 0, a gusset welded to the member.
            fillerData.nConnectionAtMember = new int[2];
            fillerData.nConnectionAtMember[0] = Utils.getJointParameter(m_joint, "ConnectionAtMember1", 0);
            fillerData.nConnectionAtMember[1] = Utils.getJointParameter(m_joint, "ConnectionAtMember2", 0);

            // The edge connection bolts have their own standard, set, material and diameter, read
            // the same way as the gusset bolts.
            Utils.getBoltProperties(401, out fillerData.dBoltsDiameterMembersConnection, out fillerData.sBoltsStandardMembersConnection,
                out fillerData.sBoltsMaterialMembersConnection, out fillerData.sBoltsSetMembersConnection);
            fillerData.dBoltsDiameterMembersConnection = Utils.getJointParameter(m_joint, "BoltsDiameterMembersConnection", fillerData.dBoltsDiameterMembersConnection);
            fillerData.sBoltsStandardMembersConnection = Utils.getJointParameter(m_joint, "BoltsStandardMembersConnection", fillerData.sBoltsStandardMembersConnection);
            fillerData.sBoltsSetMembersConnection = Utils.getJointParameter(m_joint, "BoltsSetMembersConnection", fillerData.sBoltsSetMembersConnection);
            fillerData.sBoltsMaterialMembersConnection = Utils.getJointParameter(m_joint, "BoltsMaterialMembersConnection", fillerData.sBoltsMaterialMembersConnection);
            fillerData.dEndPlateThickness = new double[2];
            fillerData.nEndPlateWidthLayout = new int[2];
            fillerData.dEndPlateWidth = new double[2];
            fillerData.dEndPlateWidthOffset1 = new double[2];
            fillerData.dEndPlateWidthOffset2 = new double[2];
            fillerData.nEndPlateHeightLayout = new int[2];
            fillerData.dEndPlateHeight = new double[2];
            fillerData.dEndPlateHeightOffset1 = new double[2];
            fillerData.dEndPlateHeightOffset2 = new double[2];

            // Utils.Format combines each base name with the edge number 1 or 2, so array slot 0
            // reads the names for edge 1.
            for (int i = 0; i < 2; ++i)
            {
                fillerData.dEndPlateThickness[i] = Utils.getJointParameter(m_joint, Utils.Format("ThicknessPWBM", i + 1), Utils.getDefaultPlateThickness());
                fillerData.nEndPlateWidthLayout[i] = Utils.getJointParameter(m_joint, Utils.Format("WidthLayoutPWBM", i + 1), 0);
                fillerData.dEndPlateWidth[i] = Utils.getJointParameter(m_joint, Utils.Format("WidthPWBM", i + 1), 0);
                fillerData.dEndPlateWidthOffset1[i] = Utils.getJointParameter(m_joint, Utils.Format("WidthOffset1PWBM", i + 1), 0);
                fillerData.dEndPlateWidthOffset2[i] = Utils.getJointParameter(m_joint, Utils.Format("WidthOffset2PWBM", i + 1), 0);
                fillerData.nEndPlateHeightLayout[i] = Utils.getJointParameter(m_joint, Utils.Format("HeightLayoutPWBM", i + 1), 0);
                fillerData.dEndPlateHeight[i] = Utils.getJointParameter(m_joint, Utils.Format("HeightPWBM", i + 1), 0);
                fillerData.dEndPlateHeightOffset1[i] = Utils.getJointParameter(m_joint, Utils.Format("HeightOffset1PWBM", i + 1), 0);
                fillerData.dEndPlateHeightOffset2[i] = Utils.getJointParameter(m_joint, Utils.Format("HeightOffset2PWBM", i + 1), 0);
            }

            fillerData.nClipAngleNumberOfAngles = new int[2];
            fillerData.sClipAngleSectionType = new string[2];
            fillerData.sClipAngleSectionSize = new string[2];
            fillerData.nClipAngleLongLegSide = new int[2];
            fillerData.nClipAngleSetOutAtMain = new int[2];
            fillerData.dClipAngleBackMark1 = new double[2];
            fillerData.dClipAngleClearanceToMain = new double[2];
            fillerData.nClipAngleSetOutAtGusset = new int[2];
            fillerData.dClipAngleBackMark2 = new double[2];
            fillerData.dClipAngleClearanceToGusset = new double[2];

            for (int i = 0; i < 2; ++i)
            {
                // A default profile is read first as the fallback for the stored section type and
                // size.
                Utils.getDefaultProfile(0, "HyperSectionW", out fillerData.sClipAngleSectionType[i], out fillerData.sClipAngleSectionSize[i]);
                fillerData.nClipAngleNumberOfAngles[i] = Utils.getJointParameter(m_joint, Utils.Format("NumberOfAnglesC_BB_BW_WB_M", i + 1), 0);
                fillerData.sClipAngleSectionType[i] = Utils.getJointParameter(m_joint, Utils.Format("SectionTypeC_BB_BW_WB_M", i + 1), fillerData.sClipAngleSectionType[i]);
                fillerData.sClipAngleSectionSize[i] = Utils.getJointParameter(m_joint, Utils.Format("SectionSizeC_BB_BW_WB_M", i + 1), fillerData.sClipAngleSectionSize[i]);
                fillerData.nClipAngleLongLegSide[i] = Utils.getJointParameter(m_joint, Utils.Format("LongLegSideC_BB_BW_WB_M", i + 1), 0);
                // The member-side set-out defaults to 1, which applies the clearance, while the
                // gusset-side set-out defaults to 0.
                fillerData.nClipAngleSetOutAtMain[i] = Utils.getJointParameter(m_joint, Utils.Format("SetOutAtMainC_BB_BW_WB_M", i + 1), 1);
                fillerData.dClipAngleBackMark1[i] = Utils.getJointParameter(m_joint, Utils.Format("BackMark1C_BB_BW_WB_M", i + 1), 50);
                fillerData.dClipAngleClearanceToMain[i] = Utils.getJointParameter(m_joint, Utils.Format("ClipClearanceToMainC_BB_BW_WB_M", i + 1), 0);
                fillerData.nClipAngleSetOutAtGusset[i] = Utils.getJointParameter(m_joint, Utils.Format("SetOutAtGussetC_BB_BW_WB_M", i + 1), 0);
                fillerData.dClipAngleBackMark2[i] = Utils.getJointParameter(m_joint, Utils.Format("BackMark2C_BB_BW_WB_M", i + 1), 50);
                fillerData.dClipAngleClearanceToGusset[i] = Utils.getJointParameter(m_joint, Utils.Format("ClipClearanceToGussetC_BB_BW_WB_M", i + 1), 0);
            }
            fillerData.nBoltLayoutPBM = new int[2];
            fillerData.nBoltsOnGaugeLinePBM = new int[2];
            fillerData.dGaugePBM = new double[2];
            fillerData.dEdgeDistance1PBM = new double[2];
            fillerData.dEdgeDistance2PBM = new double[2];
            fillerData.dOffset1PBM = new double[2];
            fillerData.nNumberOfBoltsPBM = new int[2];
            fillerData.dIntermediateDistancePBM = new double[2];
            fillerData.dEdgeDistance3PBM = new double[2];
            fillerData.dEdgeDistance4PBM = new double[2];
            fillerData.dOffset2PBM = new double[2];
            for (int i = 0; i < 2; ++i)
            {
                fillerData.nBoltLayoutPBM[i] = Utils.getJointParameter(m_joint, Utils.Format("BoltLayoutPBM", i + 1), 0);
                // Bolts default to the member's gauge lines, so dGaugePBM matters only when this
                // is changed.
                fillerData.nBoltsOnGaugeLinePBM[i] = Utils.getJointParameter(m_joint, Utils.Format("BoltsOnGaugeLinePBM", i + 1), 1);
                fillerData.dGaugePBM[i] = Utils.getJointParameter(m_joint, Utils.Format("GaugePBM", i + 1), 0);
                fillerData.dEdgeDistance1PBM[i] = Utils.getJointParameter(m_joint, Utils.Format("EdgeDistance1PBM", i + 1), 25);
                fillerData.dEdgeDistance2PBM[i] = Utils.getJointParameter(m_joint, Utils.Format("EdgeDistance2PBM", i + 1), 25);
                fillerData.dOffset1PBM[i] = Utils.getJointParameter(m_joint, Utils.Format("Offset1PBM", i + 1), 0);
                fillerData.nNumberOfBoltsPBM[i] = Utils.getJointParameter(m_joint, Utils.Format("NumberOfBoltsPBM", i + 1), 2);
                fillerData.dIntermediateDistancePBM[i] = Utils.getJointParameter(m_joint, Utils.Format("IntermediateDistancePBM", i + 1), 50);
                fillerData.dEdgeDistance3PBM[i] = Utils.getJointParameter(m_joint, Utils.Format("EdgeDistance3PBM", i + 1), 25);
                fillerData.dEdgeDistance4PBM[i] = Utils.getJointParameter(m_joint, Utils.Format("EdgeDistance4PBM", i + 1), 25);
                fillerData.dOffset2PBM[i] = Utils.getJointParameter(m_joint, Utils.Format("Offset2PBM", i + 1), 0);
            }
            fillerData.nClipAnggleSetOut = new int[2];
            fillerData.dClipAngleSetOutDistance = new double[2];
            fillerData.nClipAngleNumberOfBolts = new int[2];
            fillerData.dClipAngleEdgeDistance1 = new double[2];
            fillerData.dClipAngleSpacing = new double[2];
            fillerData.dClipAngleEdgeDistance2 = new double[2];
            fillerData.nClipAngleBoltStagger = new int[2];
            fillerData.dClipAngleLength = new double[2];
            for (int i = 0; i < 2; ++i)
            {
                fillerData.nClipAnggleSetOut[i] = Utils.getJointParameter(m_joint, Utils.Format("SetOutC_BB_BW_WB_M", i + 1), 0);
                fillerData.dClipAngleSetOutDistance[i] = Utils.getJointParameter(m_joint, Utils.Format("SetOutDistanceC_BB_BW_WB_M", i + 1), 50);
                // Three bolts per angle by default, with edge distances and spacing taken from the
                // pattern defaults.
                fillerData.nClipAngleNumberOfBolts[i] = Utils.getJointParameter(m_joint, Utils.Format("NumberOfBoltsC_BB_BW_WB_M", i + 1), 3);
                fillerData.dClipAngleEdgeDistance1[i] = Utils.getJointParameter(m_joint, Utils.Format("EdgeDistance1C_BB_BW_WB_M", i + 1), Utils.getDefaultDouble(0, "Pattern_Wx"));
                fillerData.dClipAngleSpacing[i] = Utils.getJointParameter(m_joint, Utils.Format("SpacingC_BB_BW_WB_M", i + 1), Utils.getDefaultDouble(0, "Pattern_Dx"));
                fillerData.dClipAngleEdgeDistance2[i] = Utils.getJointParameter(m_joint, Utils.Format("EdgeDistance2C_BB_BW_WB_M", i + 1), Utils.getDefaultDouble(0, "Pattern_Wx"));
                fillerData.nClipAngleBoltStagger[i] = Utils.getJointParameter(m_joint, Utils.Format("BoltStaggerC_BB_BW_WB_M", i + 1), 0);
                fillerData.dClipAngleLength[i] = Utils.getJointParameter(m_joint, Utils.Format("ClipAngleLengthC_BB_BW_WB_M", i + 1), 0);
            }
            fillerData.nSlottedPartsMain = new int[2];
            fillerData.nSlotDirectionMain = new int[2];
            fillerData.dSlotOffsetMain = new double[2];
            fillerData.dSlotLengthMain = new double[2];
            fillerData.nSlottedPartsGusset = new int[2];
            fillerData.nSlotDirectionGusset = new int[2];
            fillerData.dSlotOffsetGusset = new double[2];
            fillerData.dSlotLengthGusset = new double[2];
            for (int i = 0; i < 2; ++i)
            {
                fillerData.nSlottedPartsMain[i] = Utils.getJointParameter(m_joint, Utils.Format("SlottedPartsMainC_M", i + 1), 0);
                fillerData.nSlotDirectionMain[i] = Utils.getJointParameter(m_joint, Utils.Format("SlotDirectionMainC_M", i + 1), 0);
                fillerData.dSlotOffsetMain[i] = Utils.getJointParameter(m_joint, Utils.Format("SlotOffsetMainC_M", i + 1), 0);
                // Slot lengths default to twice the edge connection bolt diameter: a 20 bolt gives
                // 40.
                fillerData.dSlotLengthMain[i] = Utils.getJointParameter(m_joint, Utils.Format("SlotLengthMainC_M", i + 1), fillerData.dBoltsDiameterMembersConnection * 2);
                fillerData.nSlottedPartsGusset[i] = Utils.getJointParameter(m_joint, Utils.Format("SlottedPartsGussetC_M", i + 1), 0);
                fillerData.nSlotDirectionGusset[i] = Utils.getJointParameter(m_joint, Utils.Format("SlotDirectionGussetC_M", i + 1), 0);
                fillerData.dSlotOffsetGusset[i] = Utils.getJointParameter(m_joint, Utils.Format("SlotOffsetGussetC_M", i + 1), 0);
                fillerData.dSlotLengthGusset[i] = Utils.getJointParameter(m_joint, Utils.Format("SlotLengthGussetC_M", i + 1), fillerData.dBoltsDiameterMembersConnection * 2);
            }
        }

        /// <summary>
        /// Derives butt strap values that are not stored as parameters: width for type 2, edge
        /// distance, computed slot length, and width for width layout 0. It reads the diagonal's
        /// profile data, so setDefaultValues must have filled m_ProfilesData before it runs.
        /// </summary>
        private void readButStrapInfo(ref JointFillerData fillerData)
        {
            bool bRotated;
            // The diagonal is passed first, as in checkBrace, so the flag is the diagonal's
            // rotation relative to the column.
            Utils.isMainBeamRotated(m_Diagonal, m_Column, out bRotated, true);
            // Type 2 takes the strap width as the diagonal's inner dimension: H = 200 and tf = 10
            // on an unrotated diagonal give 180. This is set even when no strap is created.
            if (fillerData.nButtStrapType == 2)
                fillerData.dButtStrapWidth = (bRotated ? m_ProfilesData[1].W : m_ProfilesData[1].H) - 2 * m_ProfilesData[1].tf;

            if (fillerData.nCreateButtStrap != 0)
            {
                // For type 2 the edge distance is half of the width left after the bolt spread.
                if (fillerData.nButtStrapType == 2)
                    fillerData.dButtStrapEdgeDistance = (fillerData.dButtStrapWidth - ((double)(fillerData.nBolt1NoBoltsOblong - 1)) *
                        fillerData.dBolt1IntermedDistOblong) / 2.0;
                else if (fillerData.nButtStrapWidthLayout == 0)
                    fillerData.dButtStrapEdgeDistance = fillerData.dBolt1EdgeDist;
                else
                    fillerData.dButtStrapEdgeDistance = (fillerData.dButtStrapWidth - ((double)(fillerData.nBolt1NoBoltsOblong - 1)) *
                        fillerData.dBolt1IntermedDistOblong) / 2.0;
                // The stored slot length is the default; the length layout 0 branches below
                // replace it.
                fillerData.dButtStrapSlotLengthCalculated = fillerData.dButtStrapSlotLength;

                // With bolts on the sandwich plate and length layout 0, the slot length is the
                // total length minus the cut back beyond the gusset distance: 300 - (50 - 25) =
                // 275.
                if (fillerData.nNoBoltsOnSandwichPlate != 0)
                {
                    if (fillerData.nButtStrapLengthLayout == 0)
                        fillerData.dButtStrapSlotLengthCalculated = fillerData.dButtStrapTotalLength - (fillerData.dButtStrapCutBackValue - fillerData.dSandwichDistGussetBut);
                }
                else
                {
                    if (fillerData.nButtStrapLengthLayout == 0)
                    {
                        // Without sandwich bolts, cd is the gusset distance plus total length and
                        // sd the gusset distance plus the bolt spread. Distance 25, total 300, 2
                        // rows at 80 give cd = 325 and sd = 105.
                        double cd = fillerData.dSandwichDistGussetBut + fillerData.dButtStrapTotalLength;
                        double sd = fillerData.dSandwichDistGussetBut + ((double)(fillerData.nBolt1NoBoltsAlong - 1)) * fillerData.dSandwichIntermDist;
                        // Cut back layout 1 also subtracts the sandwich edge distance: 325 - (105
                        // + 40) - 50 = 130; otherwise 325 - 105 - 50 = 170.
                        if (fillerData.nButtStrapCutBackLayout == 1)
                            fillerData.dButtStrapSlotLengthCalculated = cd - (sd + fillerData.dSandwichEdgeDistBut) - fillerData.dButtStrapCutBackValue;
                        else fillerData.dButtStrapSlotLengthCalculated = cd - (sd) - fillerData.dButtStrapCutBackValue;
                    }
                }

                // Width layout 0 on types other than 2 sizes the strap from the bolts: 2 rows
                // across at 80 with edge 40 give 2 * 40 + 80 = 160.
                if (fillerData.nButtStrapType != 2 && fillerData.nButtStrapWidthLayout == 0)
                    fillerData.dButtStrapWidth = 2 * fillerData.dBolt1EdgeDist + ((double)(fillerData.nBolt1NoBoltsOblong - 1)) * fillerData.dBolt1IntermedDistOblong;
            }

        }

        /// <summary>
        /// Used only by PresizeJoint: marks the four bolt parameters as situation parameters, then
        /// rereads the gusset bolt values so the presize search starts from them.
        /// </summary>
        private void setSituationPresizeValues(ref JointFillerData fillerData)
        {
            Utils.useSituationParameter(m_joint, "BoltsStandard");
            Utils.useSituationParameter(m_joint, "BoltsMaterial");
            Utils.useSituationParameter(m_joint, "BoltsSet");
            Utils.useSituationParameter(m_joint, "Diameter");
            // The diameter's fallback comes from the bolt defaults, while the other three fall
            // back to the values readFillerData already set.
            fillerData.dBoltsDiameter = Utils.getJointParameter(m_joint, "BoltsDiameter", Utils.getDefaultDouble(401, "Diameter"));
            fillerData.sBoltsStandard = Utils.getJointParameter(m_joint, "BoltsStandard", fillerData.sBoltsStandard);
            fillerData.sBoltsMaterial = Utils.getJointParameter(m_joint, "BoltsMaterial", fillerData.sBoltsMaterial);
            fillerData.sBoltsSet = Utils.getJointParameter(m_joint, "BoltsSet", fillerData.sBoltsSet);


        }

        // dependants
        void setDefaultValues(bool bUsedForChecking, out bool bShowLoadCaseName)
        {

            // Loads everything a run needs before geometry: configuration and report options, weld
            // electrode strength, design system, per-case forces and their projections, and
            // profile data for the column and diagonal. It also sets the five plate and angle
            // materials. bUsedForChecking controls whether those materials are read from parts
            // already created for the joint.
            string sWeldElectrode; int nNAStandard, nMomentType, nUniformLoadToTorsorType, nUFLType;
            AstorJointsCalculation.Instance.getConfigurationData(1, out sWeldElectrode, out nNAStandard, out m_nDefaultUniformLoad,
       out nUFLType, out nMomentType, out m_nBoltCheckMethod);

            // Each configuration value is passed as the fallback for the module-specific value
            // stored on the joint under the same key, so the stored values win.
            nNAStandard = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultNAStandard", nNAStandard);

            m_nDefaultUniformLoad = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DefaultUniformLoad", m_nDefaultUniformLoad);
            nUFLType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "UFLType", nUFLType);
            sWeldElectrode = (string)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "WeldElectrode", sWeldElectrode);
            // The thread condition is read under the key BoltThreadCondition into
            // nUniformLoadToTorsorType; 0 means threads included, any other value excluded.
            nUniformLoadToTorsorType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltThreadCondition", 0);
            nMomentType = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "MomentType", nMomentType);
            m_nBoltCheckMethod = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "BoltCheckMethod", m_nBoltCheckMethod);
            int nDetailedReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ReportFormat", Utils.getDefaultInt(0, "JointDesignReportFormat"));
            int nConclusionReportFormat = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "ConclusionReportFormat", Utils.getDefaultInt(0, "JointDesignConclusionReportFormat"));
            // Display options are read with the defaults provider's value as fallback and applied
            // to the report by CheckJoint and PresizeJoint.
            m_DisplayOptions = (eDisplayOptions)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));

            // The electrode strength from the weld electrode name replaces the constructor default
            // used by every weld check and by presizeWeld.
            m_dfFEXX = Utils.getFEXXValue(sWeldElectrode);
            // Each stored integer maps with 0 as the first choice: included threads, long
            // conclusion, LRFD and RTF; any other value gives the second.
            m_BoltThreadCondition = nUniformLoadToTorsorType == 0 ? eBoltThreadCondition.kIncluded : eBoltThreadCondition.kExcluded;
            m_ConclusionReportFormat = nConclusionReportFormat == 0 ? eTextReportFormat.kLong : eTextReportFormat.kShort;
            m_NAStandard = nNAStandard == 0 ? NAStandard.kLRFD : NAStandard.kASD;
            m_DetailedReportFormat = nDetailedReportFormat == 0 ? eDetailedReportFormat.kRTF : eDetailedReportFormat.kHTML;

            // The design system decides the weld step in presizeWeld and is passed to every bolt
            // pattern and checker.
            Utils.getDesignSystem(m_joint, ref m_DesignSystem);

            // Automatic values default to 0 when the joint uses detailed torsors and to 1
            // otherwise; a stored value wins.
            int nUniformAutomaticValues = m_joint.UseDetailedTorsors ? 0 : 1;
            nUniformAutomaticValues = (int)Utils.GetOrInitJointNSAModuleSpecificData(m_joint, this, "AutomaticValues", nUniformAutomaticValues);

            double dfMaxBeamLoad;
            // Member capacities are computed for every run, but only the automatic branch uses
            // them.
            Utils.getBeamUniformLoadEffort(m_Column, m_Diagonal, m_NAStandard, out m_dfTRPlastic, out m_dfTRElastic, out m_dfVR,
                out m_dfMPlastic, out m_dfMElastic, out dfMaxBeamLoad);

            // Automatic values make a single unnamed case from the beam capacities; all force
            // arrays, including the projections, get one slot.
            if (1 == nUniformAutomaticValues)
            {
                bShowLoadCaseName = false;
                m_dfV = new double[1];
                m_dfP = new double[1];
                m_dfM = new double[1];
                m_dfP_proj = new double[1];
                m_dfV_proj = new double[1];
                m_sCaseName = new string[1];
                // The shear is the capacity VR when DefaultUniformLoad is 0; otherwise UFLType 0
                // picks the plastic value and any other the elastic one.
                if (m_nDefaultUniformLoad == 0)
                    m_dfV[0] = m_dfVR;
                else if (nUFLType == 0)
                    m_dfV[0] = m_dfTRPlastic;
                else m_dfV[0] = m_dfTRElastic;

                // MomentType 0 picks the plastic moment and any other value the elastic one.
                if (nMomentType == 0)
                    m_dfM[0] = m_dfMPlastic;
                else m_dfM[0] = m_dfMElastic;

                // The axial force is the maximum beam load returned with the capacities.
                m_dfP[0] = dfMaxBeamLoad;
            }
            else
            {
                bShowLoadCaseName = true;
                // Load cases come from the joint's loading cases through computeTheEfforts, which
                // returns the moment, axial and shear arrays and the case names; the two
                // projection arrays are sized to match.
                Utils.computeTheEfforts(m_joint, (IJointLoadingCases)m_joint.GetJointNSAModuleLoadingCases(this), m_joint.UseDetailedTorsors, out m_dfM,
                            out m_dfP, out m_dfV, out m_sCaseName, 1);
                m_dfP_proj = new double[m_sCaseName.Length];
                m_dfV_proj = new double[m_sCaseName.Length];

                // A single case whose name starts with SimpleMax clears the load case name flag.
                if (m_sCaseName.Length == 1 && m_sCaseName[0].StartsWith("SimpleMax"))
                    bShowLoadCaseName = false;
            }


            double dfTotalM, dfTotalV, dfMy, dfMz;
            IPoint3d pIntersectionPoint;
            // Projects each case's axial force and shear onto the column; the projections feed the
            // bolt checks, and the moments returned alongside are not kept.
            for (int i = 0; i < m_sCaseName.Length; ++i)
            {
                Utils.getCombinedForcesDataAtMain(m_Column, m_Diagonal, null, m_dfP[i], m_dfV[i], 0, 0, out m_dfP_proj[i], out m_dfV_proj[i],
                    out dfMz, out dfMy, out dfTotalM, out dfTotalV);
            }
            // The intersection point of the inputs sets where the column's profile data is read.
            Utils.getIntersectionPoint(m_joint.InputObjects, out pIntersectionPoint, null);

            m_ProfilesData = new ProfileData[2];
            // Profile data 0 is the column at the intersection point, and 1 the diagonal at the
            // origin of its cut frame at the column end.
            m_ProfilesData[0] = new ProfileData((IBeam)m_joint.InputObjects[0], pIntersectionPoint);
            ICS3d cutOuterCS = null;
            eBeamEnd beamEnd = default(eBeamEnd);
            ((IBeam)m_joint.InputObjects[2]).getCutOuterCS(true, (IBeam)m_joint.InputObjects[0], -1, ref cutOuterCS, ref beamEnd, true);
            m_ProfilesData[1] = new ProfileData((IBeam)m_joint.InputObjects[2], cutOuterCS.Origin);



            // Every plate and the angles start from the default material, which is kept for
            // presizing and for any part not found below.
            m_GussetMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_ButtStrapMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_SandwichMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_EndPlateMaterial = new Material(Utils.getDefaultString(300, "Material"));
            m_AngleMaterial = new Material(ASDefaultsProvider.Instance.GetDefaultString(300, "Material"));
            bool bFoundGusset, bFoundSandwichPlate, bFoundButStrap, bFoundEndPlate, bFoundAngle;
            bFoundGusset = bFoundSandwichPlate = bFoundButStrap = bFoundEndPlate = bFoundAngle = false;

            // When checking, each created part whose role name starts with a known prefix supplies
            // that kind's material; only the first match per kind counts.
            if (bUsedForChecking)
            {
                for (int t = 0; t < m_joint.CreatedObjects.Count; ++t)
                {
                    string s = m_joint.CreatedObjects[t].RoleObject.Name.ToString();
                    if (s.StartsWith("Gusset") && !bFoundGusset)
                    {
                        m_GussetMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[t]).Material.ToString());
                        bFoundGusset = true;
                    }
                    if (s.StartsWith("SandwichPlate") && !bFoundSandwichPlate)
                    {
                        m_SandwichMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[t]).Material.ToString());
                        bFoundSandwichPlate = true;
                    }
                    if (s.StartsWith("Cover1") && !bFoundButStrap)
                    {
                        m_ButtStrapMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[t]).Material.ToString());
                        bFoundButStrap = true;
                    }
                    if (s.StartsWith("EndPlate") && !bFoundEndPlate)
                    {
                        m_EndPlateMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[t]).Material.ToString());
                        bFoundEndPlate = true;
                    }
                    if (s.StartsWith("Angle_Cleat") && !bFoundAngle)
                    {
                        m_AngleMaterial = new Material(((IEqualPartObject)m_joint.CreatedObjects[t]).Material.ToString());
                        bFoundAngle = true;
                    }
                    // Stops scanning once all five kinds have been found; otherwise it runs
                    // through every created part.
                    if (bFoundGusset & bFoundSandwichPlate & bFoundButStrap & bFoundEndPlate & bFoundAngle)
                        break;
                }
            }
        }

        /// <summary>
        /// Input order is fixed: 0 is the column, 1 a beam or plate, 2 the diagonal.
        /// </summary>
        private void getInputObjects(out IBeam column, out IBeam diagonal, out IAstObject additionalObject)
        {
            column = (IBeam)m_joint.InputObjects[0];
            additionalObject = (IAstObject)m_joint.InputObjects[1];
            diagonal = (IBeam)m_joint.InputObjects[2];
        }

        /// <summary>
        /// Thickness of the member a plate or angle is fixed to at one edge. At edge 0 it is the
        /// column flange, or its web when rotated. At edge 1 a beam gives its flange or web at the
        /// joint origin and a plate gives its thickness. The out flag is the rotation found, and
        /// stays false for a plate.
        /// </summary>
        private double getConnectedObjectThickness(int nIndex, out bool bMainBeamRotated)
        {
            bMainBeamRotated = false;
            double dfThick = 0;
            if (nIndex == 0)
            {
                Utils.isMainBeamRotated(m_Column, m_Diagonal, out bMainBeamRotated, true);
                if (bMainBeamRotated == false)
                    dfThick = m_ProfilesData[0].tf;
                else dfThick = m_ProfilesData[0].tw;
            }
            else
            {
                if (additionalObjectIsBeam())
                {
                    // The joint origin is transformed into the beam's profile coordinates so the
                    // thickness is read at the section nearest the joint.
                    IPoint3d pointOnPlane = (IPoint3d)new DSCGEOMCOMLib.Point3dClass();
                    pointOnPlane.setFrom(m_CSJoint.Origin);
                    pointOnPlane.TransformBy(((IBeam)m_AdditionalObject).GetMatProf2WCS().Inverse);
                    Utils.isMainBeamRotated((IBeam)m_AdditionalObject, m_Diagonal, out bMainBeamRotated, true);
                    if (bMainBeamRotated == false)
                        dfThick = ((IBeam)m_AdditionalObject).getProfType().getGeometricalDataAtPoint(eProfCommonData.kFlange, pointOnPlane);
                    else dfThick = ((IBeam)m_AdditionalObject).getProfType().getGeometricalDataAtPoint(eProfCommonData.kTw, pointOnPlane);
                }
                else
                    dfThick = ((IPlate)m_AdditionalObject).Thickness;

            }
            return (dfThick);
        }

        /// <summary>
        /// Builds a new Material from input 1's material name on every call.
        /// </summary>
        private Material additionalObjectMaterial()
        {
            return (new Material(((IEqualPartObject)m_AdditionalObject).Material.ToString()));
        }

        /// <summary>
        /// Decides every beam-or-plate branch for input 1, including the report keys and the bolt
        /// joint flags.
        /// </summary>
        private bool additionalObjectIsBeam()
        {
            if (m_AdditionalObject.IsKindOf(eClassType.kBeamEntity))
                return true;

            return false;
        }

        /// <summary>
        /// Thickness of the edge's angle, read as the flange value of a profile object created
        /// through a COM class id on each call.
        /// </summary>
        private double angleThickness(JointFillerData fillerData, int nIndex)
        {
            Type profType = Type.GetTypeFromCLSID(new Guid("3E53EA3B-BA1F-4619-8948-D531F759105B"));
            dynamic tmpProfType = Activator.CreateInstance(profType);
            tmpProfType.createProfType(fillerData.sClipAngleSectionType[nIndex], fillerData.sClipAngleSectionSize[nIndex]);
            return (tmpProfType.getGeometricalData(DSCPROFILESACCESSCOMLib.eProfCommonData.kFlange));
        }

        /// <summary>
        /// Fills the eight chapter keys listed where CheckJoint calls it; slots 1, 3 and 6 depend
        /// on whether input 1 is a beam or a plate.
        /// </summary>
        private void getReportMessages(out string[] reportMessage)
        {
            reportMessage = new string[8];
            reportMessage[0] = "JCheck_WeldOnColumnGusset";
            if (additionalObjectIsBeam())
                reportMessage[1] = "JCheck_WeldOnBeamGusset";
            else reportMessage[1] = "JCheck_WeldOnBasePlateGusset";
            reportMessage[2] = "JCheck_ColumnEp2";
            if (additionalObjectIsBeam())
                reportMessage[3] = "JCheck_BeamEp2";
            else reportMessage[3] = "JCheck_BasePlateEp2";
            reportMessage[4] = "JCheck_ColumnGuss2";
            reportMessage[5] = "JCheck_ColumnAnglesConn";
            if (additionalObjectIsBeam())
                reportMessage[6] = "JCheck_BeamAnglesConn";
            else reportMessage[6] = "JCheck_BasePlateAnglesConn";

            reportMessage[7] = "JCheck_GussetAnglesConn";
        }

        /// <summary>
        /// Returns the same one-element string array whatever the joint holds.
        /// </summary>
        public void GetUsedParameters(ref System.Array pUsedParams)
        {
            string[] tt = new string[] { "MyString" };
            pUsedParams = tt;
        }

        #endregion
        #region Connection class members
        /// <summary>
        /// The joint under design, set through the Joint property; nearly every method reads it.
        /// </summary>
        private AstSTEELAUTOMATIONLib.StressModuleJoint m_joint;
        /// <summary>
        /// Dialogs created by the page methods and disposed by FreeUserPages or
        /// FreeUserTorsorsPage; null when not shown.
        /// </summary>
        private NAStandardDlg m_pSettingsPage;
        private TorsorsDlg m_pTorsorsPage;
        private SimpleTorsorsDlg m_SimpleTorsorsPage;

        // configuration
        private NAStandard m_NAStandard;
        /// <summary>
        /// Configuration fields start from the constructor defaults and are overwritten by
        /// setDefaultValues at the start of each check or presize run.
        /// </summary>
        private DesignSystem m_DesignSystem;
        private eBoltThreadCondition m_BoltThreadCondition;
        private eDetailedReportFormat m_DetailedReportFormat;
        private eTextReportFormat m_ConclusionReportFormat;
        private eDisplayOptions m_DisplayOptions;
        private int m_nBoltCheckMethod;
        /// <summary>
        /// Weld electrode strength read by every weld strength check and by the capacity estimate
        /// in presizeWeld.
        /// </summary>
        private double m_dfFEXX;

        /// <summary>
        /// Materials of the plates and angles; defaults, or the created parts' materials when
        /// checking.
        /// </summary>
        private Material m_SandwichMaterial;
        private Material m_GussetMaterial;
        private Material m_ButtStrapMaterial;
        private Material m_EndPlateMaterial;
        private Material m_AngleMaterial;
        /// <summary>
        /// Stored and returned only; nothing shown here reads it.
        /// </summary>
        public int RecalculateSimpleMaxTorsor
        {
            get { return m_nRecalculateSimpleMaxTorsor; }
            set { m_nRecalculateSimpleMaxTorsor = value; }
        }
        private int m_nRecalculateSimpleMaxTorsor;
        /// <summary>
        /// Capacity values from getBeamUniformLoadEffort, used to build the single automatic load
        /// case.
        /// </summary>
        private int m_nDefaultUniformLoad;
        private double m_dfTRPlastic;
        private double m_dfTRElastic;
        private double m_dfMPlastic;
        private double m_dfMElastic;
        private double m_dfVR;
        /// <summary>
        /// The case count drives every per-case loop and array; setDefaultValues replaces it on
        /// each run.
        /// </summary>
        private string[] m_sCaseName;
        /// <summary>
        /// Per case: moment, shear and axial force, plus the projected axial force and shear from
        /// getCombinedForcesDataAtMain.
        /// </summary>
        private double[] m_dfM, m_dfV, m_dfP, m_dfP_proj, m_dfV_proj;
        /// <summary>
        /// Edge components from computeGussetEdgeForces: the b arrays for the edge at input 1, the
        /// c arrays for the edge at the column.
        /// </summary>
        private double[] m_dVb, m_dHb, m_dMb, m_dVc, m_dHc, m_dMc;
        /// <summary>
        /// Weld sizes collected for the first load case and printed in the summary; cleared at the
        /// start of each run.
        /// </summary>
        private List<WeldInfo> m_WeldsThickness;

        /// <summary>
        /// Joint frame from computeCSAndPlanes: origin on the diagonal axis past the cut back, X
        /// along the diagonal, Z normal to the gusset.
        /// </summary>
        private ICS3d m_CSJoint;
        /// <summary>
        /// Plane 0 is the column face, 1 the edge plane toward input 1, and 2 the parallel plane
        /// dGussetHeight away.
        /// </summary>
        private IPlane[] m_Planes;

        /// <summary>
        /// Set from the inputs at the start of each run by getInputObjects.
        /// </summary>
        IBeam m_Column;
        IBeam m_Diagonal;
        IAstObject m_AdditionalObject;

        /// <summary>
        /// Slot 0 holds the column's profile data and slot 1 the diagonal's; filled by
        /// setDefaultValues.
        /// </summary>
        ProfileData[] m_ProfilesData;



        /// <summary>
        /// Sets defaults that setDefaultValues later overrides. The one-slot arrays give members
        /// called before a run something to index, and the three plane slots stay null until
        /// computeCSAndPlanes fills them.
        /// </summary>
        public HSSBracingComplexDesign()
        {
            m_DesignSystem = DesignSystem.kMetricISO;
            m_NAStandard = NAStandard.kLRFD;
            m_BoltThreadCondition = eBoltThreadCondition.kIncluded;
            m_DetailedReportFormat = eDetailedReportFormat.kRTF;
            m_ConclusionReportFormat = eTextReportFormat.kLong;
            m_DisplayOptions = eDisplayOptions.kdisplaySlashFormula;
            m_nBoltCheckMethod = 0;
            // Default electrode strength until setDefaultValues reads one from the configured
            // electrode.
            m_dfFEXX = 413.685;
            //compass parameters
            m_sCaseName = new string[1];
            // Every force and component array starts with one slot, the same size as the single
            // case name.
            m_dfM = new double[1];
            m_dfV = new double[1];
            m_dfP = new double[1];
            m_dfP_proj = new double[1];
            m_dfV_proj = new double[1];
            m_dVc = new double[1];
            m_dHc = new double[1];
            m_dMc = new double[1];
            m_dVb = new double[1];
            m_dHb = new double[1];
            m_dMb = new double[1];
            // The frame object is created once and its members are reassigned by
            // computeCSAndPlanes on every run.
            m_CSJoint = (ICS3d)new DSCGEOMCOMLib.CS3dClass();
            m_Planes = new IPlane[3];
            m_WeldsThickness = new List<WeldInfo>();
        }

        ~HSSBracingComplexDesign()
        {

        }
    }
}
#endregion
