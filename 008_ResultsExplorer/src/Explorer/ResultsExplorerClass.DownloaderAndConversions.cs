/*
 * Drives the download and display of the analysis results selected in the explorer dialog.
 * Downloader_InitializeAsyncDownload queues one asynchronous download per selected grid node in a
 * DownloadCallbackManager, and picks the completion handler from whether the load case and the
 * node are envelopes. Downloader_DownloadAsync then passes each download to its callback and fills
 * missing min/max values from the header extremes, while each finalized callback moves the
 * dialog's progress bar through Visualizer_ProgressStep. Visualizer_GetSpatialFieldManager builds
 * legend text for the selected model, analysis and load case, and the Convert methods map SDX
 * physical ids to Results Builder result types. All of them read the shared Dialog_DataSet,
 * Project_Header and Dialog_ResultsForm state.
 */
using System.Collections.Concurrent;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.UI;
using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Forms;
using ResultsExplorer.Sdx;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;

namespace ResultsExplorer.Explorer
{
    public partial 
        class ResultsExplorerClass : AvfClient, WinForms.IWin32Window, IDisposable
    {
        #region Specialized process steps
        /// <summary>
        /// Moves the dialog's status progress one step and shows the completed fraction as status
        /// text; it does nothing while the dialog is hidden.
        /// </summary>
        private void Visualizer_ProgressStep()
        {
            if (Dialog_IsVisible())
            {
                Dialog_TryToInvoke(Dialog_ResultsForm.PerformStatusProgressStep);
                // The step is performed before the data is read back, so the text shows the
                // fraction including this step. If GetStatusProgressData returns false, the bar
                // still moves but the text is left unchanged.
                if (Dialog_ResultsForm.GetStatusProgressData(
                   out _, out var stepSize, out var currentStep, out _))
                {
                    // The fraction is currentStep divided by stepSize as a double. For example,
                    // stepSize 4 and currentStep 3 pass 0.75 to the resource format.
                    var textProgress = string.Format(Properties.Resources.FORMAT_Dialog_SetData,
                       (double)currentStep / stepSize);
                    Dialog_TryToInvoke(Dialog_ResultsForm.SetStatusText,
                       textProgress);
                }
            }
        }
        #endregion

        #region Visualisation
        /// <summary>
        /// Gets or creates a spatial field manager for the results model.
        /// </summary>
        /// <param name="app">Instance of Revit API UIApplication object.</param>
        /// <returns>The spatial field manager for the results model.</returns>
        private SpatialFieldManager Visualizer_GetSpatialFieldManager(
           Autodesk.Revit.UI.UIApplication app)
        {
            // The selected id supplies the model, analysis guid and load case keys for every
            // lookup below.
            var nitrogenId = NitrogenId.GetSelected(Dialog_DataSet.Project, Dialog_DataSet.View);
                
            var format = string.Empty;
            string[] info = null;
            // A single load case whose key value is -1 selects the legend format that has no load
            // case argument. It is formatted with the model name, the analysis name and the
            // analysis info.
            if (Dialog_DataSet.Project.DataLoadCase[nitrogenId.AnalysisGuid].Count == 1 &&
                Dialog_DataSet.Project.DataLoadCase[nitrogenId.AnalysisGuid].Keys.ElementAt(0).Value == -1)
            {
                // The coherency check picks between the normal and the incoherent variant of the
                // legend format.
                format = OnEvent_Dialog_ProvideAnalysisCoherency(nitrogenId.AnalysisGuid) 
                   ? Properties.Resources.Info_LegendNameWithoutLoads 
                   : Properties.Resources.Info_LegendNameIncoherentWithoutLoads;
                 
                info =
                    [
                        string.Format(format,
                           Dialog_DataSet.Project.DataModel[nitrogenId.Model],
                           Dialog_DataSet.Project.DataAnalysis[nitrogenId.Model][nitrogenId.AnalysisGuid],
                           Dialog_DataSet.Project.DataAnalysisParameters[nitrogenId.AnalysisGuid].AnalysisInfo)
                    ];
            }
            else
            {
                // With one or more real load cases, the selected load case name is inserted
                // between the analysis name and the analysis info. With zero load cases, info
                // stays null and is passed on as null.
                if (Dialog_DataSet.Project.DataLoadCase[nitrogenId.AnalysisGuid].Count > 0)
                {
                    format = OnEvent_Dialog_ProvideAnalysisCoherency(nitrogenId.AnalysisGuid) 
                       ? Properties.Resources.Info_LegendName 
                       : Properties.Resources.Info_LegendNameIncoherent;

                    info =
                        [
                            string.Format(format,
                               Dialog_DataSet.Project.DataModel[nitrogenId.Model],
                               Dialog_DataSet.Project.DataAnalysis[nitrogenId.Model][nitrogenId.AnalysisGuid],
                               Dialog_DataSet.Project.DataLoadCase[nitrogenId.AnalysisGuid][nitrogenId.LoadCase],
                               Dialog_DataSet.Project.DataAnalysisParameters[nitrogenId.AnalysisGuid].AnalysisInfo)
                        ];
                }
            } 
            // The legend lines and the active document and view are handed to the base class's
            // GetSpatialFieldManager, which returns the manager.
            return GetSpatialFieldManager(app.ActiveUIDocument.Document,
                app.ActiveUIDocument.ActiveView, info, null);
        }
        /// <summary>
        /// Shows the given caption/text message at most once while Visualizer_IsShowNoModelMessage
        /// is true. It then clears the flag, so repeated calls stay silent until something sets the
        /// flag again.
        /// </summary>
        private void Visualizer_ShowNoModelMessage(
            KeyValuePair<string, string> message)
        {
            if (Visualizer_IsShowNoModelMessage)
            { 
                HandleMessage(message);
                Visualizer_IsShowNoModelMessage = false;
            }
        }
        #endregion

        #region Asynchronous result download
        /// <summary>
        /// Holds the download manager for the current download pass; nothing in this code assigns
        /// or reads it.
        /// </summary>
        private DownloadCallbackManager Downloader_Manager { get; set; }
        /// <summary>
        /// Queues one asynchronous download in the manager for each grid node the results form
        /// reports as selected, and returns the selected nodes through the out lists. It returns
        /// false when nothing was queued or when the chosen load case has no results.
        /// </summary>
        protected virtual bool Downloader_InitializeAsyncDownload(DownloadCallbackManager manager,
           out List<DialogGridTreeResult> results, out List<DialogGridTreeResult> complementaryResults)
        {
            // Both out lists start as null, and at most one of them is filled. results is filled
            // for regular downloads, complementaryResults for envelope load cases, and neither
            // when the header has zero load cases.
            results = null;
            complementaryResults = null;
            var nitrogenId = NitrogenId.GetSelected(Dialog_DataSet.Project, Dialog_DataSet.View);
            // A single header load case with id value -1 marks an analysis without load cases.
            // Every selected node is then downloaded as a regular result, whatever the selected
            // load case is.
            if (Project_Header.LoadCase.Count == 1 && Project_Header.LoadCase[0].Id.Value == -1)
            {
                var gridNodeCallbacks = Dialog_ResultsForm.GetGridSelectedResultCallback(manager);
                foreach (var gridNode in gridNodeCallbacks.Keys)
                {
                    // Each download uses Downloader_DownloadAsync as its worker and the node's own
                    // callback from the form. The completing handler is attached to the callback
                    // object returned by CreateAsyncDownload.
                    manager.CreateAsyncDownload(nitrogenId, gridNode,
                        Downloader_DownloadAsync, gridNodeCallbacks[gridNode])
                            .Callback.OnCompleting += Downloader_OnCompleting_ResultRegular;
                }
                // The spread copies the selected nodes into a new list.
                results = [.. gridNodeCallbacks.Keys];
            }
            else
            { 
                if (Project_Header.LoadCase.Count > 0)
                {
                    // Single throws when no header load case, or more than one, matches the
                    // selected id. The selection must therefore name exactly one existing load
                    // case.
                    var loadCase = Project_Header.LoadCase.Single(
                        item => item.Id.Equals(nitrogenId.LoadCase));
                    if (loadCase.IsNotEmpty)
                    { 
                        // For an envelope load case, envelope nodes get the complementary
                        // completing handler and other nodes get the regular one. All selected
                        // nodes are reported through complementaryResults, and results stays null.
                        if (loadCase.IsEnvelope)
                        {
                            var gridNodeCallbacks = Dialog_ResultsForm.GetGridSelectedResultCallback(manager);
                            foreach (var gridNode in gridNodeCallbacks.Keys)
                            {
                                if (gridNode.IsEnvelope)
				                {
                                    manager.CreateAsyncDownload(nitrogenId, gridNode,
                                        Downloader_DownloadAsync, gridNodeCallbacks[gridNode])
                                            .Callback.OnCompleting += Downloader_OnCompleting_ResultComplementary;
				                }
				                else
				                {
                                    manager.CreateAsyncDownload(nitrogenId, gridNode,
                                        Downloader_DownloadAsync, gridNodeCallbacks[gridNode])
                                            .Callback.OnCompleting += Downloader_OnCompleting_ResultRegular;
				                }
                            }
                            complementaryResults = [.. gridNodeCallbacks.Keys];
                        }
                        else
                        { 
                            // For an ordinary, non-empty load case, every selected node is
                            // downloaded with the regular completing handler.
                            var gridNodeCallbacks = Dialog_ResultsForm.GetGridSelectedResultCallback(manager);
                            foreach (var gridNode in gridNodeCallbacks.Keys)
                            {
                                manager.CreateAsyncDownload(nitrogenId, gridNode,
                                    Downloader_DownloadAsync, gridNodeCallbacks[gridNode])
                                        .Callback.OnCompleting += Downloader_OnCompleting_ResultRegular;
                            }
                            results = [.. gridNodeCallbacks.Keys];
                        }
                    }
                    else
                    {
                        // An empty load case queues nothing. Instead it builds the list of
                        // selected node texts for a warning; for nodes A, B and C the inserted
                        // text is "\nA,\nB,\nC\n".
                        var gridNodeCallbacks = Dialog_ResultsForm.GetGridSelectedResultCallback(manager);
                        var stringBuilder = "\n";
                        int i = 0;
                        foreach(var gridNode in gridNodeCallbacks.Keys)
                        {
                            stringBuilder += gridNode.Text;

                            // The separator is added after every node except the last, which is
                            // tracked by the counter i.
                            if (i < gridNodeCallbacks.Keys.Count - 1)
                                stringBuilder += ",\n";

                            i++;
                        }
                        stringBuilder +="\n";
                        var str = string.Format(Properties.Resources.Dialog_Verification_NoResults_For_LoadCase, stringBuilder);
                        var loadCaseTitle = new KeyValuePair<string, string>(ResultsExplorer.Properties.Resources.String_CaptionWarning, str);
                        // The warning is shown, the finished signal is raised, and the status text
                        // and analysis status are reset. Only then does the method return false
                        // with both out lists null.
                        HandleMessage(loadCaseTitle);
                        InternalEvent_SignalFinished();
                        Dialog_ResultsForm.SetStatusTextDefault();
                        Dialog_ResultsForm.SetStatusAnalysis();

                        return false;
                    }
                }
            }
            // True only when the manager holds at least one download. With no selected nodes, or
            // with zero header load cases, this is false.
            return 
                manager.Downloads.Count > 0;
        }
        /// <summary>
        /// Called when a progress callback finalizes. Each finalization advances the dialog
        /// progress by one step.
        /// </summary>
        protected virtual void Downloader_DownloadManager_OnFinalize(
           DialogProgressCallbackManager.Callback callback)
        {
            Visualizer_ProgressStep();
        }
        /// <summary>
        /// Worker run for each queued download. It reports completion to the download's callback
        /// and, for grid result nodes, fills in min and max values the first time they are
        /// available.
        /// </summary>
        protected void Downloader_DownloadAsync(DownloadCallbackManager.AsyncDownload downloader)
        {
            // A null downloader, result file or callback makes the call do nothing, so no
            // completion is reported.
            if (downloader is not null && downloader.ResultFile is not null)
            {
                if (downloader.Callback is not null)
                {
                    // Results that are not grid nodes are reported with physical id -1 and a null
                    // physical name.
                    var physicalId = -1;
                    string physicalName = null;
                    if (downloader.ResultFile is DialogGridTreeResult)
                    {
                        physicalId = (downloader.ResultFile as DialogGridTreeResult).IdPhysical;
                        physicalName = (downloader.ResultFile as DialogGridTreeResult).PhysicalName;
                    }

                    // The callback receives the analysis guid and load case from the download id,
                    // plus the node's physical id and name.
                    downloader.Callback.OnComplete(
	                    downloader.Id.AnalysisGuid, downloader.Id.LoadCase, physicalId, physicalName);
                    
                    if (downloader.ResultFile is DialogGridTreeResult)
                    {
                        var f = downloader.ResultFile as DialogGridTreeResult;
                        // The IsSetMinAndMaxValue flag keeps the extremes from being looked up
                        // again for a node once they have been set.
                        if (!f.IsSetMinAndMaxValue)
                        {
                            double maxValue = 0;
                            double minValue = 0;
                            // Extremes are copied only when the result for this physical id
                            // records an entry for the download's load case. Otherwise the node
                            // keeps its unset state, and a later download of the same node tries
                            // again.
                            if (Project_Header.Result[physicalId].LoadCaseExtremes.Keys.Contains(downloader.Id.LoadCase))
                            {
                                maxValue = Project_Header.Result[physicalId].LoadCaseExtremes[downloader.Id.LoadCase].Max;
                                minValue = Project_Header.Result[physicalId].LoadCaseExtremes[downloader.Id.LoadCase].MinValue;
                                f.MaxValue = maxValue;
                                f.MinValue = minValue;
                                f.IsSetMinAndMaxValue = true;
                                // After the node's values are set, the form refreshes the min/max
                                // cell for this physical id.
                                Dialog_ResultsForm.SetMinMaxValueForCell(physicalId);
                            }
                        }
                    
                    }
                }
            }
        }
        #endregion

        #region Private methods - convert SDX result type to Results Builder type
        /// <summary>
        /// Maps an SDX physical id for a bar node result to a Results Builder linear type. The int
        /// is cast to SdxData.EPhysical, and any id not listed returns LinearResultType.Unknown.
        /// </summary>
        private LinearResultType ConvertBarNodeTypeResultsSdxToResBuilder(int id)
        {
            var rType = LinearResultType.Unknown;
            var predefined = (SdxData.EPhysical)id;
            switch (predefined)
            {
                case SdxData.EPhysical.I_EVT_REACTION_FX:
                    rType = LinearResultType.NodalSupportForceX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FY:
                    rType = LinearResultType.NodalSupportForceY;
                    break;
                // I_LTD_REACTIONS_POINT shares the Z support force type with the FZ reaction.
                case SdxData.EPhysical.I_EVT_REACTION_FZ:
                case SdxData.EPhysical.I_LTD_REACTIONS_POINT:
                    rType = LinearResultType.NodalSupportForceZ;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MX:
                    rType = LinearResultType.NodalSupportMomentX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MY:
                    rType = LinearResultType.NodalSupportMomentY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MZ:
                    rType = LinearResultType.NodalSupportMomentZ;
                    break;
                case SdxData.EPhysical.I_LTD_POINT_LOAD_BAR_FZ:
                    rType = LinearResultType.GeneratedNodalForceZ;
                    break;
            }
            return rType;
        }
        /// <summary>
        /// Envelope version of the bar node mapping. The BOTTOM and TOP id of each reaction
        /// component map to the same support force or moment type, and unlisted ids return Unknown.
        /// </summary>
        private LinearResultType ConvertBarNodeTypeResultsEnvelopeSdxToResBuilder(int id)
        {
            var rType = LinearResultType.Unknown;
            var predefined = (SdxData.EPhysical)id;
            switch (predefined)
            {
                case SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FX_TOP:
                    rType = LinearResultType.NodalSupportForceX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FY_TOP:
                    rType = LinearResultType.NodalSupportForceY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FZ_TOP:
                    rType = LinearResultType.NodalSupportForceZ;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MX_TOP:
                    rType = LinearResultType.NodalSupportMomentX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MY_TOP:
                    rType = LinearResultType.NodalSupportMomentY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MZ_TOP:
                    rType = LinearResultType.NodalSupportMomentZ;
                    break;
            }
            return rType;
        }
        /// <summary>
        /// Maps an SDX physical id for a surface node result to a Results Builder surface type,
        /// again through a cast to SdxData.EPhysical. The reaction components map in order to NXX,
        /// NYY, NXY, MXX, MYY and MXY, and unlisted ids return SurfaceResultType.Unknown.
        /// </summary>
        private SurfaceResultType ConvertSurfNodeTypeResultsSdxToResBuilder(int id)
        {
            var rType = SurfaceResultType.Unknown;
            var predefined = (SdxData.EPhysical)id;
            switch (predefined)
            {
                case SdxData.EPhysical.I_EVT_REACTION_FX:
                    rType = SurfaceResultType.NorForceNXX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FY:
                    rType = SurfaceResultType.NorForceNYY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FZ:
                    rType = SurfaceResultType.NorForceNXY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MX:
                    rType = SurfaceResultType.NorMomentMXX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MY:
                    rType = SurfaceResultType.NorMomentMYY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MZ:
                    rType = SurfaceResultType.NorMomentMXY;
                    break;
                case SdxData.EPhysical.I_LTD_POINT_LOAD_SURF_FZ:
                    rType = SurfaceResultType.GeneratedPointForceZ;
                    break;
                // I_LTD_REACTIONS_POINT maps to the same NXY type as the FZ reaction.
                case SdxData.EPhysical.I_LTD_REACTIONS_POINT:
                    rType = SurfaceResultType.NorForceNXY;
                    break;
            }
            return rType;
        }

        /// <summary>
        /// Envelope version of the surface node mapping. Each BOTTOM/TOP pair collapses to one
        /// surface type in the same order as the regular mapping, and unlisted ids return Unknown.
        /// </summary>
        private SurfaceResultType ConvertSurfNodeTypeResultsEnvelopeSdxToResBuilder(int id)
        {
            var rType = SurfaceResultType.Unknown;
            var predefined = (SdxData.EPhysical)id;
            switch (predefined)
            {
                case SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FX_TOP:
                    rType = SurfaceResultType.NorForceNXX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FY_TOP:
                    rType = SurfaceResultType.NorForceNYY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FZ_TOP:
                    rType = SurfaceResultType.NorForceNXY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MX_TOP:
                    rType = SurfaceResultType.NorMomentMXX;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MY_TOP:
                    rType = SurfaceResultType.NorMomentMYY;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MZ_TOP:
                    rType = SurfaceResultType.NorMomentMXY;
                    break;
            }
            return rType;
        }


        /// <summary>
        /// Maps SDX bar result ids to Results Builder linear types. This covers forces, moments,
        /// displacements, stresses, required reinforcement, line support stiffness and generated
        /// load values. Any other id falls to the default and returns LinearResultType.Unknown.
        /// </summary>
        private LinearResultType ConvertBarTypeResultsSdxToResBuilder(int id)
        {
            var rType = LinearResultType.Unknown;
            var predefined = (SdxData.EPhysical)id;
            switch (predefined)
            {
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FX:
                    rType = LinearResultType.NormalForceBarX;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FY:
                    rType = LinearResultType.NormalForceBarY;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FZ:
                    rType = LinearResultType.NormalForceBarZ;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MX:
                    rType = LinearResultType.MomentBarX;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MY:
                    rType = LinearResultType.MomentBarY;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MZ:
                    rType = LinearResultType.MomentBarZ;
                    break;
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX:
                    rType = LinearResultType.DisplacementBarX;
                    break;
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY:
                    rType = LinearResultType.DisplacementBarY;
                    break;
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ:
                    rType = LinearResultType.DisplacementBarZ;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN:
                    rType = LinearResultType.StressBarMIN;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX:
                    rType = LinearResultType.StressBarMAX;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MY:
                    rType = LinearResultType.StressBarMAXMomentY;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MZ:
                    rType = LinearResultType.StressBarMAXMomentZ;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SFX:
                    rType = LinearResultType.StressBarFX;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y:
                    rType = LinearResultType.StressBarShearY;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z:
                    rType = LinearResultType.StressBarShearZ;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MY:
                    rType = LinearResultType.StressBarMINMomentY;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MZ:
                    rType = LinearResultType.StressBarMINMomentZ;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_TOP:
                    rType = LinearResultType.ReinforcementBarReqAsTOP;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_BOTTOM:
                    rType = LinearResultType.ReinforcementBarReqAsBOT;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_LEFT:
                    rType = LinearResultType.ReinforcementBarReqAsLEFT;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_RIGHT:
                    rType = LinearResultType.ReinforcementBarReqAsRIGHT;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_TRANS_DENSITY:
                    rType = LinearResultType.ReinforcementBarReqAsDensity;
                    break;
                case SdxData.EPhysical.I_BAR_REACTION_KY:
                    rType = LinearResultType.BeamLineSupportStiffnessY;
                    break;
                case SdxData.EPhysical.I_BAR_REACTION_KZ:
                    rType = LinearResultType.BeamLineSupportStiffnessZ;
                    break;
                case SdxData.EPhysical.I_LTD_LOAD_BAR_FZ:
                    rType = LinearResultType.GeneratedLinearLoadZ;
                    break;
                // Both the reduction factor id and the reduction percentage id map to the single
                // LTDLoadReductionFactor type.
                case SdxData.EPhysical.I_LTD_REDUCTION_FACTORS:
                case SdxData.EPhysical.I_LTD_REDUCTION_PERCENTAGE:
                    rType = LinearResultType.LTDLoadReductionFactor;
                    break;
                case SdxData.EPhysical.I_LTD_REACTIONS_LINEAR:
                    rType = LinearResultType.GeneratedLinearSupportForce;
                    break;
                default:
                    rType = LinearResultType.Unknown;
                    break;
            }
            return rType;
        }
        #endregion
   }
}
