/*
 * Builds analysis-result visualizations in the Revit view that this explorer is bound to.
 * Visualizer_CheckAndRun checks the document and view and can limit the work to the current
 * selection. It then resolves the element ids and either starts asynchronous downloads, which a
 * timer polls before calling Visualizer_Run, or calls Visualizer_Run directly. Visualizer_Run does
 * not draw anything itself: it records OnCreateVisualization and raises the external event.
 * Visualizer_Create reads the shared fields Visualizer_ElementAnalyticalId,
 * Visualizer_ResultRegular/Complementary and their Data dictionaries to draw each element through
 * the spatial field manager, and always ends in Visualizer_Finalize.
 */
using Microsoft.Win32;
using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Forms;
using ResultsExplorer.Properties;
using ResultsExplorer.Sdx;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
#pragma warning disable CS8073 // A constraint cannot be null
#pragma warning disable CS8602 // Dereference of a possibly null reference.
#pragma warning disable CS8604 // Possible null reference argument.
#pragma warning disable CS8974 // Converting method group to non-delegate type

namespace ResultsExplorer.Explorer
{
	public partial class ResultsExplorerClass
	{
		#region methods
		/// <summary>
		/// Returns false only when the document check fails or the selection matches no results.
		/// Otherwise it returns true, including when no element ids are found and the view is just
		/// cleared.
		/// </summary>
		protected virtual bool Visualizer_CheckAndRun(Autodesk.Revit.UI.UIApplication app)
		{
			if (!Visualizer_VerifyActiveDocument(app))
			{
				InternalEvent_SignalFinished();
				return false;
			}

			// Becomes true only when the analysis has a descriptor but no package, and is used
			// below only to choose the resume-download status text.
			bool result = false; //istheremissingresult
			Guid idAnalysis = Dialog_DataSet.View.SelectedAnalysisId;
			var ras = Autodesk.Revit.DB.ResultsBuilder.RemoteResults.RemoteResultsAccess.CreateRemoteResultsAccess(app.ActiveUIDocument.Document);
			var resultsPackage = ras.GetResultsPackage(idAnalysis);
			var resultsPackageDescriptor = ras.GetResultsPackageDescriptor(idAnalysis);
			if (resultsPackage == null)
			{
				if (resultsPackageDescriptor != null)
				{
					result = true;
				}
			}

			//selection restrict
			Visualizer_SelectedElementAnalyticalId = null;
			// With selection restriction on, the selected ids are compared with the package's
			// ElementIds, or with the descriptor's Elements when there is no package. If neither
			// exists, countContains stays 0 and the run stops with the no-results warning.
			if (Visualizer_UseSelection)
			{
				List<long> TempModelElements;
				if (RevitHelpers.GetSelectedModelElementId(app.ActiveUIDocument.Document, app.ActiveUIDocument.Selection.GetElementIds(), out TempModelElements))
				{
					RevitHelpers.GetSelectedAnalyticalAndPhysicalModelElementId(app.ActiveUIDocument.Document, app.ActiveUIDocument.Selection.GetElementIds(), out List<Autodesk.Revit.DB.ElementId> selectedElementsId);
					if (!selectedElementsId.IsNullOrEmpty())
					{
						var countContains = 0;
						if (resultsPackage == null)
						{
							if (resultsPackageDescriptor != null)
							{
								countContains = resultsPackageDescriptor.Elements.Where(e => selectedElementsId.Contains(e)).ToList().Count;
							}
						}
						else
						{
							countContains = resultsPackage.ElementIds.Where(e => selectedElementsId.Contains(e)).ToList().Count;
						}

						if (countContains == 0)
						{
							HandleMessage(
								new KeyValuePair<string, string> (
									Properties.Resources.String_CaptionWarning,
									Properties.Resources.Dialog_Verification_NoResults_Selection));
							InternalEvent_SignalFinished();
							return false;
						}

						// The stored restriction is derived from TempModelElements, the selected
						// model element ids, not from the analytical/physical id list used for the
						// match count above.
						Visualizer_SelectedElementAnalyticalId = RevitHelpers.GetElementAnalyticalModelIds(app.ActiveUIDocument.Document, TempModelElements);
					}
				}
			}

			Visualizer_IsShowNoModelMessage = true;
			Visualizer_IsShowNoResultMessage = false;
			// When no element ids can be resolved, the existing visualization is cleared, the
			// global system is redrawn if checked, and the view state is cached. The run is then
			// signalled finished without any download.
			if (Visualizer_GetElementIds(app, Dialog_DataSet.View.GetCheckedResultIds(), out Dictionary<long, long> elementAnalyticalId))
			{
				Visualizer_ElementAnalyticalId = elementAnalyticalId;

				//resume download
				if (result)
				{
					Dialog_ResultsForm.SetStatusText(Resources.Dialog_ResumeDownload);
				}

				//download
				Downloader_Manager = new DownloadCallbackManager();
				Downloader_Manager.OnFinalize += new DialogProgressCallbackManager.OnFinalizeHandler(Downloader_DownloadManager_OnFinalize);
				// If download initialization fails, Visualizer_Run is called at once with the data
				// already available. If it succeeds, downloads are started and a timer triggers
				// Visualizer_Run later.
				if (Downloader_InitializeAsyncDownload(Downloader_Manager, out List<DialogGridTreeResult> visualizerResultRegular, out List<DialogGridTreeResult> visualizerResultComplementary))
				{
					// An empty regular list from the downloader falls back to all results
					// currently checked in the dialog view.
					if(visualizerResultRegular.IsNullOrEmpty())
                    {
						visualizerResultRegular = Dialog_DataSet.View.GetCheckedResults();
					}
					Visualizer_ResultRegular = visualizerResultRegular;

					if (Visualizer_ResultRegular != null && Visualizer_ResultRegular.Count > 0)
					{
						Visualizer_ResultRegularData = new Dictionary<int, SdxPhysical>(Visualizer_ResultRegular.Count);
					}
					else
					{
						Visualizer_ResultRegularData = new Dictionary<int, SdxPhysical>();
					}

					//get complementary result
					if (visualizerResultComplementary.IsNullOrEmpty())
					{
						// Complementary results are built here only for an envelope load case.
						// Single throws unless exactly one load case matches SelectedLoadCaseId.
						if (Project_Header.LoadCase.Count > 0)
						{
							var tloadCase = Project_Header.LoadCase.Single(lc => lc.Id == Dialog_DataSet.View.SelectedLoadCaseId);
							if (tloadCase.IsEnvelope)
							{
								var id = NitrogenId.GetSelected(Dialog_DataSet.Project, Dialog_DataSet.View);
								visualizerResultComplementary = Visualizer_GetComplementaryResults(id, Visualizer_ResultRegular);
							}
						}
					}
					Visualizer_ResultComplementary = visualizerResultComplementary;

					if (Visualizer_ResultComplementary != null && Visualizer_ResultComplementary.Count > 0)
					{
						Visualizer_ResultComplementaryData = new Dictionary<int, SdxPhysical>(Visualizer_ResultComplementary.Count);
					}
					else
					{
						Visualizer_ResultComplementaryData = new Dictionary<int, SdxPhysical>();
					}

					Dialog_ResultsForm.SetStatusProgressVisible(true);
					// The progress maximum is twice the download count, and the loop below
					// advances one step per download before executing it. For example, 3 downloads
					// give a maximum of 6, and this loop reaches 3.
					Dialog_ResultsForm.SetStatusProgressData(0, 2 * Downloader_Manager.Downloads.Count);
					//progress slut

					foreach (DownloadCallbackManager.AsyncDownload download in Downloader_Manager.Downloads)
					{
						Visualizer_ProgressStep();

						download.Execute();
					}

					// The timer's CheckMethod is Downloader_Manager.IsEmpty and its CallMethod is
					// Visualizer_Run with app as its argument. Visualization is therefore started
					// from the timer, not from this method.
					SafeTimer timerUpdate = new SafeTimer(500);
					timerUpdate.CheckMethod = new SafeTimer.CheckHandler(Downloader_Manager.IsEmpty);
					timerUpdate.CallMethod = new SafeTimer.CallHandler(Visualizer_Run);
					timerUpdate.CallMethodArgs = app;
					timerUpdate.Start();
				}
				else
				{
					Visualizer_Run(app);
				}
			}
			else
			{
				Visualization_Clear(app.ActiveUIDocument.Document, app.ActiveUIDocument.ActiveView, Dialog_DataSet.View.LocalSystem.IsChecked, Dialog_DataSet.View.SpanDirection.IsChecked, false);

				if (Dialog_DataSet.View.GlobalSystem.IsChecked)
				{
					Visualier_CreateGlobalSystem(app);
				}

				DataCache_UpdateView(
					Dialog_DataSet.Project.Id,
					this.RevitView.UniqueId.ToString(),
					Dialog_DataSet.View);

				InternalEvent_SignalFinished();
			}
			return true;
		}

		/// <summary>
		/// Copies only results whose header physical entry has an envelope, clears the copy's
		/// FileName and gives it a style built with the third GetStyle argument set to true. An
		/// exception on one result is passed to HandleException and that result is dropped, so the
		/// list can be shorter than the input.
		/// </summary>
		protected virtual List<DialogGridTreeResult> Visualizer_GetComplementaryResults(NitrogenId id, List<DialogGridTreeResult> results)
		{
			var visualizerResultComplementary = new List<DialogGridTreeResult>(results.Count);
			var loadCaseId = id.LoadCase;
			foreach (var result in results)
			{
				var physicalId = result.IdPhysical;
				try
				{
					if (Project_Header.Result[physicalId].HasEnvelope)
					{
						var resultComplementary = new DialogGridTreeResult(result);
						resultComplementary.FileName = string.Empty;
						// When the load case has no extremes entry, the copy keeps the MaxValue
						// and MinValue it took from the source result.
						if (Project_Header.Result[physicalId].LoadCaseExtremes.Keys.Contains(loadCaseId))
						{
							resultComplementary.MaxValue = Project_Header.Result[physicalId].LoadCaseExtremes[loadCaseId].Max;
							resultComplementary.MinValue = Project_Header.Result[physicalId].LoadCaseExtremes[loadCaseId].MinValue;
						}
						else
						{
							// There is some mapping issue!
						}
						resultComplementary.Style = GetStyle(resultComplementary.IdVisualization, resultComplementary.IdMeasure, true);
						visualizerResultComplementary.Add(resultComplementary);
					}
				}
				catch (Exception ex)
				{ 
					HandleException(ex);
				}

			}

			return visualizerResultComplementary;
		}

		/// <summary>
		/// Takes object so it fits the SafeTimer CallHandler. Any argument that is not a
		/// UIApplication, or a failed document check, ends the run at once.
		/// </summary>
		protected virtual void Visualizer_Run(object args)
		{
			if (!(args is Autodesk.Revit.UI.UIApplication))
			{
				InternalEvent_SignalFinished();
				return;
			}
			Autodesk.Revit.UI.UIApplication app = (Autodesk.Revit.UI.UIApplication)args;

			if (!Visualizer_VerifyActiveDocument(app))
			{
				InternalEvent_SignalFinished();
				return;
			}
			// The drawing is deferred by storing OnCreateVisualization in externalAction and
			// raising externalEvent. When externalEvent is null, nothing is queued.
			if (externalEvent != null)
			{
				this.externalAction = EActionExternal.OnCreateVisualization;
				this.externalActionArgs = null;
				externalEvent.Raise();
			}
		}

		/// <summary>
		/// The on method finalize.
		/// </summary>
		protected virtual void Visualizer_Finalize()
		{
			Dialog_ResultsForm.SetStatusTextDefault();
			Dialog_ResultsForm.SetStatusTextDefault();
			Dialog_ResultsForm.SetStatusAnalysis();
			Dialog_ResultsForm.SetStatusProgressVisible(false);
			InternalEvent_SignalFinished();
		}

		/// <summary>
		/// True only when both the active document's PathName and the active view's UniqueId match
		/// the stored ones. Any exception, such as from a missing ActiveUIDocument, counts as
		/// false.
		/// </summary>
		protected bool Visualizer_VerifyActiveDocument(Autodesk.Revit.UI.UIApplication app)
		{
			try
			{
				return app.ActiveUIDocument.Document.PathName.Equals(this.RevitDocument.PathName) &&
					app.ActiveUIDocument.ActiveView.UniqueId.Equals(this.RevitView.UniqueId);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true if at least one Visualization_Create call succeeded, because results are
		/// OR-ed together. Exceptions become false, and the finally block runs Visualizer_Finalize
		/// on every exit, including the early returns after a failed document check.
		/// </summary>
		protected virtual bool Visualizer_Create(Autodesk.Revit.UI.UIApplication app)
		{
			bool result = false;
			try
			{
				if (!Visualizer_VerifyActiveDocument(app))
				{
					return false;
				}

				SetMaxDiagramLength(app.ActiveUIDocument.Document);

				// For a load case that is not IsNotEmpty, the Data dictionaries are replaced with
				// zero-valued data so that geometry can still be drawn.
				if (Project_Header.LoadCase.Count > 0)
				{
					var tloadCase = Project_Header.LoadCase.Single(lc => lc.Id == Dialog_DataSet.View.SelectedLoadCaseId);
					if (!tloadCase.IsNotEmpty)
					{
						Visualizer_SetEmptyResultsData(tloadCase);
					}
				}

				if (!Visualizer_ElementAnalyticalId.IsNullOrEmpty())
				{
					Autodesk.Revit.DB.Analysis.SpatialFieldManager sfm = null;
					Dictionary<long, KeyValuePair<Autodesk.Revit.DB.GeometryObject, Autodesk.Revit.DB.Reference>> elementGeometryReferenceCollection;
					Dictionary<long, KeyValuePair<Autodesk.Revit.DB.GeometryObject, Autodesk.Revit.DB.Reference>> elementGeometryReferenceCollectionZero;
					if (Visualizer_GetGeometry(app.ActiveUIDocument.Document, Visualizer_ElementAnalyticalId, out elementGeometryReferenceCollection, out elementGeometryReferenceCollectionZero))
					{
						if (!Visualizer_VerifyActiveDocument(app))
						{
							return false;
						}

						//get nodes of the elements collection
						Dictionary<long, List<int>> elementPointIndicesCollectionZero = null;
						// Entries keyed 0 in Visualizer_ElementAnalyticalId get node indices
						// computed here and later use the separate Zero geometry collection.
						if (Visualizer_ElementAnalyticalId.ContainsKey(0))
						{
							Visualizer_GetElementNodes(Visualizer_ElementAnalyticalId, elementGeometryReferenceCollection, out elementPointIndicesCollectionZero);
						}


						//Clear spatial manager not to see other results
						Visualization_Clear(app.ActiveUIDocument.Document, app.ActiveUIDocument.ActiveView, false, false, false);

						sfm = Visualizer_GetSpatialFieldManager(app);
						// Both lists are keyed 0 for regular and 1 for complementary, and are
						// walked in that order. A key of 1 is passed to
						// Visualizer_SetElementResultData as the complementary flag.
						var check = new SortedList<int, List<DialogGridTreeResult>>() 
						{ 
							{ 0, Visualizer_ResultRegular }, 
							{ 1, Visualizer_ResultComplementary } 
						}; //key 0 regular, 1 complementary
						var checkData = new SortedList<int, Dictionary<int, SdxPhysical>>() 
						{ 
							{ 0, Visualizer_ResultRegularData }, 
							{ 1, Visualizer_ResultComplementaryData } 
						}; //key 0 regular, 1 complementary

						//create visualization
						Dialog_TryToInvoke(new DelegateToSetText(Dialog_ResultsForm.SetStatusText), new object[] { Resources.Dialog_CreateView });
						foreach (var kvp in check.Keys)
						{
							if (check[kvp].IsNullOrEmpty())
							{
								continue;
							}

							if (!Visualizer_VerifyActiveDocument(app))
							{
								return false;
							}

							// get data
							if (Visualizer_GetResultsData(check[kvp], out Dictionary<int, string> idPhysStyleName, out Dictionary<int, string> resultLocation, out Dictionary<int, double> resultMax, out Dictionary<int, double> resultMin, out Dictionary<int, double> resultUnitMultiplier, out Dictionary<int, double> resultBase))
							{
								// Keeps only elements whose header Result holds at least one
								// physical id found in the style map for this set.
								// Project_Header.Element must contain every key, otherwise the
								// lookup throws and the outer catch returns false.
								var idElementAnalyticalId = Visualizer_ElementAnalyticalId
									.Where(pair => Project_Header.Element[pair.Key].Result.Keys.Any(phys => idPhysStyleName.Keys.Contains(phys)));
								foreach (var pair in idElementAnalyticalId)
								{
									if (!Visualizer_VerifyActiveDocument(app))
									{
										return false;
									}

									long id = pair.Key;
									var visualizationData = new VisualizationData(id);
									if (Visualizer_SetElementResultData(visualizationData, checkData[kvp], idPhysStyleName, resultLocation, resultMax, resultMin, resultUnitMultiplier, resultBase, kvp == 1))
									{
										// Result values and then units must both be set, or the
										// element is skipped without drawing.
										if (!Visualizer_SetElementResultValues(visualizationData, checkData[kvp]))
										{
											continue;
										}

										if (!Visualizer_SetElementResultUnits(visualizationData, Dialog_DataSet.Project, Dialog_DataSet.View))
										{
											continue;
										}

										if (visualizationData.Id == 0)
										{
											visualizationData.ElementGeometryReferenceCollection = elementGeometryReferenceCollectionZero;
											visualizationData.ElementPointIndicesCollection = elementPointIndicesCollectionZero;
										}
										else
										{
											// Non-zero ids get a one-entry geometry dictionary, so
											// elementGeometryReferenceCollection must contain that
											// id or the indexer throws.
											visualizationData.ElementGeometryReferenceCollection = new Dictionary<long, KeyValuePair<Autodesk.Revit.DB.GeometryObject, Autodesk.Revit.DB.Reference>>
											{
												{ visualizationData.Id, elementGeometryReferenceCollection[visualizationData.Id] } 
											};
										}
										result |= Visualization_Create(sfm, visualizationData);
									}
								}
							}
						}
					}

					// The global system and the view cache update run only when there were element
					// ids to visualize.
					if (Dialog_DataSet.View.GlobalSystem.IsChecked)
					{
						Visualier_CreateGlobalSystem(app, sfm);
					}

					DataCache_UpdateView(
						Dialog_DataSet.Project.Id,
						this.RevitView.UniqueId.ToString(),
						Dialog_DataSet.View);
				}

				// Category visibility is applied even with no element ids. The
				// OST_AnalysisDisplayStyle category follows the SpanDirection checkbox, and
				// OST_AnalysisResults follows the LocalSystem checkbox.
				var categorySpan = app.ActiveUIDocument.Document.Settings.Categories.get_Item(Autodesk.Revit.DB.BuiltInCategory.OST_AnalysisDisplayStyle);
				categorySpan.set_Visible(app.ActiveUIDocument.ActiveView, Dialog_DataSet.View.SpanDirection.IsChecked);

				var categoryLocalSystem = app.ActiveUIDocument.Document.Settings.Categories.get_Item(Autodesk.Revit.DB.BuiltInCategory.OST_AnalysisResults);
				categoryLocalSystem.set_Visible(app.ActiveUIDocument.ActiveView, Dialog_DataSet.View.LocalSystem.IsChecked);
			}
			catch (System.Exception)
			{
				result = false;
			}
			finally
			{
				Visualizer_Finalize();
			}

			return result;
		}

		/// <summary>
		/// Returns without changes for a null load case, a load case that is IsNotEmpty, or a
		/// missing header or structure.
		/// </summary>
		private void Visualizer_SetEmptyResultsData(SdxLoadCase loadCase)
		{
			if (loadCase == null)
			{
				return;
			}
			else if (loadCase.IsNotEmpty)
			{
				return;
			}

			if (Project_Header == null || Project_Structure == null)
            {
				return;
            }

			// Pass 0 rebuilds the regular data and pass 1 rebuilds the complementary data. An
			// empty list leaves its existing dictionary untouched.
			for (int j = 0; j < 2; j++)
			{
				var Visualizer_ResultRegComData = j == 0 ? Visualizer_ResultRegular : Visualizer_ResultComplementary;
				if (Visualizer_ResultRegComData.IsNullOrEmpty())
				{
					continue;
				}

				var Data = new Dictionary<int, SdxPhysical>(Visualizer_ResultRegComData.Count);
				foreach (var result in Visualizer_ResultRegComData)
				{
					var phys = (SdxData.EPhysical)result.IdPhysical;
					var physId = result.IdPhysical;

					var sdxPhysical = SdxPhysical.Create();
					sdxPhysical.Id = phys;
					sdxPhysical.IdLoadCase = loadCase.Id;
					// Each physical gets value 0 at every node of every header element that holds
					// that physical result. For example, physical 5 on two elements with 3 nodes
					// each gives one SdxPhysical with 6 zero values.
					var condition = Project_Header.Element.Where(pair => pair.Value.Result.ContainsKey(physId));

					foreach (var cond in condition)
					{
						var modelElement = cond.Value;

						// Nodes are looked up by the element's IdRevit in
						// Project_Structure.Element.Node.
						var nodeCollection = Project_Structure.Element.Node[modelElement.IdRevit];
						foreach (var node in nodeCollection.Keys)
						{
							var fakeValue = 0;

							var pointValue = SdxPhysicalValue.Create(sdxPhysical);
							pointValue.IdRevit = modelElement.IdRevit;
							pointValue.IdNode = node;
							pointValue.Value = fakeValue;

							sdxPhysical.Add(pointValue);
						}
					}

					// Add throws on a duplicate IdPhysical within one list, and that exception
					// reaches the caller's catch.
					Data.Add(result.IdPhysical, sdxPhysical);
				}

				if (j == 0)
				{
					Visualizer_ResultRegularData = Data;
				}
				else
				{
					Visualizer_ResultComplementaryData = Data;
				}
			}
		}

		/// <summary>
		/// Returns false when the document check fails, when the position was already set, or when
		/// sfm is null. Otherwise it returns true, even if the placement failed and the old
		/// position was restored.
		/// </summary>
		private bool Visualizer_SetLegendPosition(Autodesk.Revit.UI.UIApplication app, Autodesk.Revit.DB.Analysis.SpatialFieldManager sfm)
		{
			if (!Visualizer_VerifyActiveDocument(app))
			{
				return false;
			}

			if (this.IsLegendPositionSet)
			{
				return false;
			}
			else if (sfm == null)
			{
				return false;
			}

			//legend position
			var legendPosition = sfm.LegendPosition;
			double moveRight = 0;
			double moveUp = 0;
			try
			{
				// The HEIGHT parameter feeds moveUp, and half of the WIDTH parameter plus 20 feeds
				// a leftward moveRight. For example, WIDTH 10 gives moveRight -25. If either read
				// fails, both offsets stay 0.
				var oldLegendWidth = sfm.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ANALYSIS_RESULT_SCALE_HEIGHT);
				var legendWidth = oldLegendWidth.AsDouble();

				var oldLegendHeight = sfm.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ANALYSIS_RESULT_SCALE_WIDTH);
				var legendHeight = oldLegendHeight.AsDouble();
				moveRight = -(0.5 * legendHeight) - 20;
				moveUp = legendWidth;
			}
			catch
			{ }

			try
			{
				var legend = sfm.GetLegend();
				var view = app.ActiveUIDocument.ActiveView;
				var elements = RevitHelpers.GetElements(app.ActiveUIDocument.Document, view);

				//get min and max coordinates of the model
				var bbMin = SdxXyz.Create(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
				var bbMax = SdxXyz.Create(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
				foreach (var element in elements)
				{
					var bbox = element.get_BoundingBox(view);
					if (bbox != null)
					{
						bbMin = SdxXyz.Create(
							Math.Min(bbMin.X, bbox.Min.X),
							Math.Min(bbMin.Y, bbox.Min.Y),
							Math.Min(bbMin.Z, bbox.Min.Z));
						bbMax = SdxXyz.Create(
							Math.Max(bbMax.X, bbox.Max.X),
							Math.Max(bbMax.Y, bbox.Max.Y),
							Math.Max(bbMax.Z, bbox.Max.Z));
					}
				}

				//camera rotation
				var rt = new REX.Common.Geometry.TransformREXxyz();

				rt.BasisX = new REX.Common.Geometry.REXxyz(view.RightDirection.X, view.RightDirection.Y, view.RightDirection.Z);
				rt.BasisY = new REX.Common.Geometry.REXxyz(view.ViewDirection.X, view.ViewDirection.Y, view.ViewDirection.Z);
				rt.BasisZ = new REX.Common.Geometry.REXxyz(view.UpDirection.X, view.UpDirection.Y, view.UpDirection.Z);
				rt.Origin = new REX.Common.Geometry.REXxyz();

				var points = new List<REX.Common.Geometry.REXxyz>
				{
					new REX.Common.Geometry.REXxyz(bbMax.X , bbMax.Y, bbMax.Z),
					new REX.Common.Geometry.REXxyz(bbMax.X, bbMin.Y, bbMax.Z),
					new REX.Common.Geometry.REXxyz(bbMin.X, bbMin.Y, bbMax.Z),
					new REX.Common.Geometry.REXxyz(bbMin.X, bbMax.Y, bbMax.Z),
					new REX.Common.Geometry.REXxyz(bbMax.X , bbMax.Y, bbMin.Z),
					new REX.Common.Geometry.REXxyz(bbMax.X, bbMin.Y, bbMin.Z),
					new REX.Common.Geometry.REXxyz(bbMin.X, bbMin.Y, bbMin.Z),
					new REX.Common.Geometry.REXxyz(bbMin.X, bbMax.Y, bbMin.Z)
				};

				bbMin = SdxXyz.Create(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
				bbMax = SdxXyz.Create(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
				var pt2L = REX.Common.Geometry.REXGeometry.TransformManyPt2Local(points, rt);
				foreach (var point in pt2L)
				{
					bbMin = SdxXyz.Create(
						Math.Min(bbMin.X, point.x),
						Math.Min(bbMin.Y, point.y),
						Math.Min(bbMin.Z, point.z));
					bbMax = SdxXyz.Create(
						Math.Max(bbMax.X, point.x),
						Math.Max(bbMax.Y, point.y),
						Math.Max(bbMax.Z, point.z));
				}

				var newMax = REX.Common.Geometry.REXGeometry.TransformSinglePt2Global(new REX.Common.Geometry.REXxyz(bbMin.X,
									bbMin.Y,
									bbMin.Z),
									rt);

				// A near-zero offset, for example when the parameter reads failed, is replaced by
				// a fixed -20 so the legend still moves left.
				moveRight = (Math.Abs(moveRight) < 0.001) ? -20 : moveRight;

				sfm.LegendPosition =
					new Autodesk.Revit.DB.XYZ(newMax.x, newMax.y, newMax.z) + moveRight * view.RightDirection + moveUp * view.UpDirection;

				IsLegendPositionSet = true;
			}
			catch
			{
				// Any failure restores the original legend position and leaves IsLegendPositionSet
				// false, so a later call tries again.
				sfm.LegendPosition = legendPosition;
			}
			return true;
		}

		/// <summary>
		/// These overloads pass null for the optional arguments of the fuller versions.
		/// </summary>
		private void Visualizer_CreateSpanDirection(Autodesk.Revit.UI.UIApplication app)
		{
			Visualizer_CreateSpanDirection(app, null, null);
		}

		private void Visualier_CreateLocalSystem(Autodesk.Revit.UI.UIApplication app)
		{
			Visualier_CreateLocalSystem(app, null, null);
		}

		private void Visualier_CreateGlobalSystem(Autodesk.Revit.UI.UIApplication app)
		{
			Visualier_CreateGlobalSystem(app, null);
		}


		/// <summary>
		/// Draws three false-result visualizations along the global X, Y and Z axes, with styles
		/// from GetStyle ids 10, 11 and 12 and measure 0. A spatial field manager is fetched from
		/// app when none is passed in.
		/// </summary>
		private void Visualier_CreateGlobalSystem(Autodesk.Revit.UI.UIApplication app, Autodesk.Revit.DB.Analysis.SpatialFieldManager sfm)
		{
			if (sfm == null)
			{
				sfm = Visualizer_GetSpatialFieldManager(app);
			}
			var falsePhysicalId = string.Empty;

			Autodesk.Revit.DB.XYZ xyz;

			xyz = new Autodesk.Revit.DB.XYZ(1, 0, 0);
			falsePhysicalId = GetStyle(10, 0, false);
			Visualization_CreateFalseResultVisualization(sfm, SdxData.EFalsePhysical.I_FLS_GLOBAL_SYSTEM_DIR_X, xyz, falsePhysicalId);

			xyz = new Autodesk.Revit.DB.XYZ(0, 1, 0);
			falsePhysicalId = GetStyle(11, 0, false);
			Visualization_CreateFalseResultVisualization(sfm, SdxData.EFalsePhysical.I_FLS_GLOBAL_SYSTEM_DIR_Y, xyz, falsePhysicalId);

			xyz = new Autodesk.Revit.DB.XYZ(0, 0, 1);
			falsePhysicalId = GetStyle(12, 0, false);
			Visualization_CreateFalseResultVisualization(sfm, SdxData.EFalsePhysical.I_FLS_GLOBAL_SYSTEM_DIR_Z, xyz, falsePhysicalId);
		}
    }
    #endregion
}
