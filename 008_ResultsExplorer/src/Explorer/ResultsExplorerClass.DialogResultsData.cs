/*
 * Builds and refreshes the data the results dialog shows for a project: a results tree from an SDX
 * header, load case names and envelope codes for each analysis, unit lists for each analysis, and
 * the styles Revit defines for each visualization. Dialog_SetResultsTree builds the tree first.
 * Recursive walks then restore checked and expanded state, copy load-case extremes, and pick a
 * unit and a style for each physical result. State is shared through DialogDataProject
 * dictionaries keyed by analysis Guid, and through Project_Header.Measure ranges, which the walks
 * only widen. DataStyle and DataUnits must be filled before the walks read them, and a
 * visualization with no style list makes the style walk throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Sdx;
using ResultsExplorer.Properties;


namespace ResultsExplorer.Explorer
{
	/// <summary>
	/// The class of Extension results explorer
	/// </summary>
	public partial class ResultsExplorerClass : AvfClient, System.Windows.Forms.IWin32Window, IDisposable
	{
		/// <summary>
		/// Walks one tree node and its subtree for one analysis and load case (id). A null or
		/// unavailable node stops the walk for its whole subtree. The three lists carry saved
		/// dialog state: checked physical ids, group ids to collapse, and measure ids to expand.
		/// The same lists are passed unchanged to every child.
		/// </summary>
		protected virtual void Dialog_SetResultsDataPhysical_Result(DialogGridTreeResult result, DialogDataProject dataProject, SdxHeader header, NitrogenId id, List<int> isNoExpandedGroup, List<int> idCheckedResults, List<int> isExpandedNode)
		{
			if (result == null || !result.IsAvailable)
				return;

			if (result.IsPhysical)
			{
				SdxData.EPhysical idPhysical = (SdxData.EPhysical)result.IdPhysical;
				int physical = result.IdPhysical;
				if (idCheckedResults.Count > 0)
				{
					// Only marks results as checked and never clears the flag, so a result that is
					// already checked stays checked.
					if (idCheckedResults.Contains(result.IdPhysical))
						result.IsChecked = true;
				}
				// min max per load case
				if (header.Result[physical].LoadCaseExtremes.Keys.Contains(id.LoadCase))
				{
					// Extremes are copied only when the header has an entry for this load case;
					// otherwise MinValue, MaxValue and IsSetMinAndMaxValue keep their earlier
					// values.
					result.MaxValue = header.Result[physical].LoadCaseExtremes[id.LoadCase].Max;
					result.MinValue = header.Result[physical].LoadCaseExtremes[id.LoadCase].MinValue;
					result.IsSetMinAndMaxValue = true;
					// update project min / max
					SdxResultInfo info = header.Result[physical];
					// The project range for the measure type only widens. For example, a project
					// max of 10 and a result max of 12 give 12, while a result max of 8 leaves 10.
					Project_Header.Measure[info.MeasureType].MaxValue = Math.Max(Project_Header.Measure[info.MeasureType].MaxValue, result.MaxValue);
					Project_Header.Measure[info.MeasureType].MinValue = Math.Min(Project_Header.Measure[info.MeasureType].MinValue, result.MinValue);
				}
				// unit and unit multiplier
				if (string.IsNullOrEmpty(result.Unit) || Dialog_IsDefaultUnit(result.Unit))
				{
					// Measure ids outside EMeasure, such as the offset ids given to other results
					// in the tree, keep their unit unchanged.
					if (Enum.IsDefined(typeof(SdxData.EMeasure), result.IdMeasure))
					{
						int measure = result.IdMeasure;
						// Slot 0 of the analysis list is the preferred unit. For measures below
						// 4000 that Revit resolves, it is the formatted default-unit entry built
						// by Dialog_SetResultsDataUnits.
						if (dataProject.DataUnits.TryGetValue(id.AnalysisGuid, out var measureUnitsByMeasureType) && measureUnitsByMeasureType.TryGetValue(measure, out var listUnitsMultiplier) && !listUnitsMultiplier.IsNullOrEmpty())
						{
							result.Unit = listUnitsMultiplier[0].Key;
							result.UnitMultiplier = listUnitsMultiplier[0].Value;
						}
						else
						{
							// Fallback when the analysis has no unit list for this measure: the
							// first unit SdxData.Units lists for it, with its multiplier.
							result.Unit = SdxData.Units[measure].Keys.ElementAt(0);
							result.UnitMultiplier = SdxData.Units[measure][result.Unit];
						}
					}
				}

				// Style correction runs for each physical node here, so DataStyle must already be
				// filled by Dialog_SetResultsDataStyle.
				Dialog_SetResultsDataPhysical_DefaultStyleForResult(dataProject, result);
			}

			if (result.IsParent)
			{
				if (isNoExpandedGroup.Count > 0)
				{
					// Collapsing applies only to nodes with IdMeasure 0, i.e. group nodes, which
					// Dialog_SetResultsTree never gives a measure.
					if (result.IdMeasure == 0)
					{
						if (isNoExpandedGroup.Contains(result.IdGroup))
							result.IsExpanded = false;
					}
				}
				// This expand check runs after the collapse check, so a node matching both lists
				// ends up expanded.
				if (isExpandedNode.Count > 0)
				{
					if (isExpandedNode.Contains(result.IdMeasure))
						result.IsExpanded = true;
				}

				foreach (var child in result.Children)
				{
					Dialog_SetResultsDataPhysical_Result(child, dataProject, header, id, isNoExpandedGroup, idCheckedResults, isExpandedNode);
				}
			}
		}

		/// <summary>
		/// Refreshes the diagram length, text note types and style definitions from the Revit
		/// document in this order, and then copies the styles for each visualization into DataStyle
		/// with int keys. Returns false when no visualization has styles.
		/// </summary>
		protected virtual bool Dialog_SetResultsDataStyle(DialogDataProject dataProject)
		{
			SetMaxDiagramLength(RevitDocument);
			SetTextNoteTypes(RevitDocument);
			GetDefinedStyles(RevitDocument);
			SetDefaultStyles(RevitDocument);

			dataProject.MaxDiagramLenght = MaxDiagramLength;
			var definedStyles = GetDefinedStylesByVisualization(RevitDocument);
			// DataStyle is replaced on each call, so styles removed from the document disappear
			// from the dialog.
			dataProject.DataStyle = new Dictionary<int, List<string>>(definedStyles.Count);
			foreach (var visualization in definedStyles.Keys)
			{
				dataProject.DataStyle.Add((int)visualization, definedStyles[visualization]);
			}

			return !dataProject.DataStyle.IsNullOrEmpty();
		}

		/// <summary>
		/// Caches, for each analysis, the load case names and envelope codes keyed by load case
		/// ElementId. Returns false with a resource message when the analysis id is empty.
		/// </summary>
		protected virtual bool Dialog_SetResultsDataLoadCase(DialogDataProject dataProject, SdxHeader header, Guid idAnalysis, out string error)
		{
			error = string.Empty;
			if (idAnalysis.IsNullOrEmpty())
			{
				error = Resources.PARSER_ERROR_AnalyseIdNullOrEmpty;
				return false;
			}

			if (dataProject.DataLoadCase == null)
			{
				dataProject.DataLoadCase = new Dictionary<Guid, Dictionary<ElementId, string>>();
			}
			if (dataProject.DataEnvelope == null)
			{
				dataProject.DataEnvelope = new Dictionary<Guid, Dictionary<ElementId, int>>();
			}

			// Both dictionaries are rebuilt together if either lacks the analysis, so they always
			// hold the same load cases. Indexer assignment overwrites any half-filled entry
			// instead of throwing.
			if (!dataProject.DataLoadCase.ContainsKey(idAnalysis) || !dataProject.DataEnvelope.ContainsKey(idAnalysis))
			{
				// fill load case dict
				var dataLoadCases = new Dictionary<ElementId, string>(header.LoadCase.Count);
				var dataEnvelope = new Dictionary<ElementId, int>(header.LoadCase.Count);
				for (int i = 0, j = header.LoadCase.Count; i < j; i++)
				{
					var loadCase = header.LoadCase[i];
					// Only envelope load cases get their name passed through GetFriendlyName;
					// other load cases keep the name from the header.
					var name = loadCase.IsEnvelope ? GetFriendlyName(loadCase.Name) : loadCase.Name;
					dataLoadCases.Add(loadCase.Id, name);
					if (loadCase.IsEnvelope)
					{
						// The envelope code is I_LCE_ENVELOPE for envelope load cases and 0 for
						// all others.
						dataEnvelope.Add(loadCase.Id, (int)SdxData.EEnvelope.I_LCE_ENVELOPE);
					}
					else
					{
						dataEnvelope.Add(loadCase.Id, 0);
					}
				}
				dataProject.DataLoadCase[idAnalysis] = dataLoadCases;
				dataProject.DataEnvelope[idAnalysis] = dataEnvelope;
			}

			return true;
		}

		/// <summary>
		/// Caches, once for each analysis, a unit list for every measure type in the header as
		/// (name, multiplier) pairs. Returns false with a resource message when the analysis id is
		/// empty.
		/// </summary>
		protected virtual bool Dialog_SetResultsDataUnits(DialogDataProject dataProject, SdxHeader header, Guid idAnalysis, out string error)
		{
			error = string.Empty;
			if (idAnalysis.IsNullOrEmpty())
			{
				error = Resources.PARSER_ERROR_AnalyseIdNullOrEmpty;
				return false;
			}

			if (dataProject.DataUnits == null)
			{
				dataProject.DataUnits = new Dictionary<Guid, Dictionary<int, List<KeyValuePair<string, double>>>>();
			}

			if (!dataProject.DataUnits.ContainsKey(idAnalysis))
			{
				var units = new Dictionary<int, List<KeyValuePair<string, double>>>(header.Measure.Count);
				foreach (var measureType in header.Measure.Keys)
				{
					var measureUnits = header.Measure[measureType];
					List<KeyValuePair<string, double>> listUnitMultiplier = null;
					// Only measure types below 4000 may get a leading default-unit entry. The
					// offset ids at 4000 and above get only the header's own units.
					if (measureType < 4000)
					{
						// add default unit in first
						listUnitMultiplier = new List<KeyValuePair<string, double>>(measureUnits.Count + 1);

						var measure = SdxData.EMeasure.I_UT_NULL;
						if (measureType < 4000) measure = (SdxData.EMeasure)measureType;
						else measure = SdxData.EMeasure.I_UT_OTHER_BAR;
						var measureUnitType = measureUnits.MeasureUnitType;
						var unitType = measureUnits.DisplayUnitType;
						// The default entry is added only when Revit resolves a unit for the
						// measure and SdxData.Units lists that unit. Otherwise the list starts
						// directly with the header units.
						if (RevitHelpers.Units.GetUnitExternal(RevitDocument,
							RevitHelpers.Units.GetUnitType(measure.ToString(), measureUnitType),
							out string unitName, out double unitMultiplier))
						{
							int idMeasure = (int)measure;
							if (measureType < 4000)
							{
								if (SdxData.Units[idMeasure].ContainsKey(unitName))
								{
									// The name is wrapped in COMBO_FORMAT_DefaultUnit, which lets
									// Dialog_IsDefaultUnit recognise the entry later, and the
									// multiplier comes from SdxData.Units, not from the header.
									listUnitMultiplier.Add(new KeyValuePair<string, double>(Dialog_GetDefaultUnitFormatted(unitName), SdxData.Units[idMeasure][unitName]));
								}
							}
						}
					}
					else
						listUnitMultiplier = new List<KeyValuePair<string, double>>(measureUnits.Count);
					// The header's units follow in key order. Each pair uses the unit's Name and
					// Multiplier, not the dictionary key.
					foreach (var unitName in measureUnits.Keys)
					{
						listUnitMultiplier.Add(new KeyValuePair<string, double>(measureUnits[unitName].Name, measureUnits[unitName].Multiplier));
					}
					units.Add(measureType, listUnitMultiplier);
				}
				dataProject.DataUnits.Add(idAnalysis, units);
			}

			return true;
		}

		/// <summary>
		/// Treats a unit as a default-unit entry when its first character matches the first
		/// character of COMBO_FORMAT_DefaultUnit. The string must be non-empty, so callers check
		/// for null or empty first.
		/// </summary>
		protected virtual bool Dialog_IsDefaultUnit(string unit)
		{
			return unit[0] == Resources.COMBO_FORMAT_DefaultUnit[0];
		}

		protected virtual string Dialog_GetDefaultUnitFormatted(string unit)
		{
			return string.Format(Resources.COMBO_FORMAT_DefaultUnit, unit);
		}

		/// <summary>
		/// Aligns slot 0 of each measure list for one analysis with a shared default-unit map. The
		/// first analysis that resolves a measure adds it to the map, and later analyses reuse that
		/// entry. A null map is replaced by a local one, so nothing is carried back to the caller.
		/// </summary>
		protected virtual void Dialog_SetResultsDataUnits_DefaultUnits(DialogDataProject dataProject, Guid idAnalysis, Dictionary<int, KeyValuePair<string, double>> currentDefaultUnits)
		{
			if (currentDefaultUnits == null)
			{
				currentDefaultUnits = new Dictionary<int, KeyValuePair<string, double>>();
			}
			if (dataProject.DataUnits.TryGetValue(idAnalysis, out var measureUnitsByMeasureType))
			{
				foreach (int measure in measureUnitsByMeasureType.Keys)
				{
					if (!currentDefaultUnits.ContainsKey(measure))
					{
						// Measures outside EMeasure, or whose unit Revit does not resolve or
						// SdxData.Units does not list, keep their list unchanged.
						if (Enum.IsDefined(typeof(SdxData.EMeasure), measure) && RevitHelpers.Units.GetUnitExternal(RevitDocument, RevitHelpers.Units.GetUnitType(((SdxData.EMeasure)measure).ToString(), null), out string unit, out double unitMultiplier))
						{
							if (!SdxData.Units[measure].TryGetValue(unit, out double result))
								continue;
							// The entry is built the same way as in Dialog_SetResultsDataUnits:
							// the formatted name and the SdxData.Units multiplier.
							currentDefaultUnits.Add(measure, new KeyValuePair<string, double>(Dialog_GetDefaultUnitFormatted(unit), result));
						}
						else
						{
							continue;
						}
					}
					// A list whose slot 0 is a default-unit entry gets the shared one there, so every
					// analysis shows the same default for a measure. A list built without one keeps
					// its units.
					var listUnitsMultiplier = measureUnitsByMeasureType[measure];
					if (!listUnitsMultiplier.IsNullOrEmpty() && !string.IsNullOrEmpty(listUnitsMultiplier[0].Key) && Dialog_IsDefaultUnit(listUnitsMultiplier[0].Key))
						listUnitsMultiplier[0] = currentDefaultUnits[measure];
				}
			}
		}

		/// <summary>
		/// Passes one map across every analysis in DataUnits, so all analyses show the same default
		/// for a measure. DataUnits must not be null.
		/// </summary>
		protected virtual void Dialog_SetResultsDataUnits_DefaultUnits(DialogDataProject dataProject)
		{
			var currentDefaultUnits = new Dictionary<int, KeyValuePair<string, double>>();
			foreach (var idAnalysis in dataProject.DataUnits.Keys)
			{
				Dialog_SetResultsDataUnits_DefaultUnits(dataProject, idAnalysis, currentDefaultUnits);
			}
		}

		protected virtual void Dialog_SetResultsDataPhysical_DefaultUnits(DialogDataProject dataProject, DialogDataView dataView)
		{
			foreach (var result in dataView.Result)
			{
				Dialog_SetResultsDataPhysical_DefaultUnitForResult(dataProject, dataView, result);
			}
		}

		/// <summary>
		/// Re-picks units for the selected analysis over a subtree. Only empty or default-marked
		/// units change. Here the analysis list is tried before the EMeasure check, so measures
		/// outside EMeasure can still get slot 0 from the list.
		/// </summary>
		protected virtual void Dialog_SetResultsDataPhysical_DefaultUnitForResult(DialogDataProject dataProject, DialogDataView dataView, DialogGridTreeResult result)
		{
			if (result == null)
				return;

			if (result.IsPhysical)
			{
				if (string.IsNullOrEmpty(result.Unit) || Dialog_IsDefaultUnit(result.Unit))
				{
					if (dataProject.DataUnits.TryGetValue(dataView.SelectedAnalysisId, out var unitsMultiplierByMeasueType) && unitsMultiplierByMeasueType.TryGetValue(result.IdMeasure, out var unitsMultiplier) && !unitsMultiplier.IsNullOrEmpty())
					{
						var unit = unitsMultiplier[0];
						result.Unit = unit.Key;
						result.UnitMultiplier = unit.Value;
					}
					else if (Enum.IsDefined(typeof(SdxData.EMeasure), result.IdMeasure))
					{
						int measure = result.IdMeasure;
						result.Unit = SdxData.Units[measure].Keys.ElementAt(0);
						result.UnitMultiplier = SdxData.Units[measure][result.Unit];
					}
				}
			}

			if (result.IsParent)
			{
				foreach (var child in result.Children)
				{
					Dialog_SetResultsDataPhysical_DefaultUnitForResult(dataProject, dataView, child);
				}
			}
		}

		protected virtual void Dialog_SetResultsDataPhysical_DefaultStyle(DialogDataProject dataProject, DialogDataView dataView)
		{
			foreach (var result in dataView.Result)
			{
				Dialog_SetResultsDataPhysical_DefaultStyleForResult(dataProject, result);
			}
		}

		/// <summary>
		/// Makes each physical node's style one that DataStyle lists for its visualization. It
		/// first keeps the current style, then tries GetStyle's choice, and last takes the first
		/// listed style.
		/// </summary>
		protected virtual void Dialog_SetResultsDataPhysical_DefaultStyleForResult(DialogDataProject dataProject, DialogGridTreeResult result)
		{
			if (result == null)
				return;

			if (result.IsPhysical)
			{
				// An absent or empty style list throws, which stops the whole walk.
				if (!dataProject.DataStyle.ContainsKey(result.IdVisualization) || dataProject.DataStyle[result.IdVisualization].IsNullOrEmpty())
				{
					throw new Exception(Resources.Dialog_NoStyles);
				}

				if (!dataProject.DataStyle[result.IdVisualization].Contains(result.Style))
				{
					result.Style = GetStyle(result.IdVisualization, result.IdMeasure, false);
					if (!dataProject.DataStyle[result.IdVisualization].Contains(result.Style))
					{
						result.Style = dataProject.DataStyle[result.IdVisualization][0];
					}
				}

			}

			if (result.IsParent)
			{
				foreach (var child in result.Children)
				{
					Dialog_SetResultsDataPhysical_DefaultStyleForResult(dataProject, child);
				}
			}
		}

		/// <summary>
		/// Rebuilds dataView.Result from the header tree, with one top-level node for each header
		/// group. Returns false with a resource message when the view or header is null or the
		/// header fails IsValid.
		/// </summary>
		protected virtual bool Dialog_SetResultsTree(DialogDataView dataView, SdxHeader header, out string error)
		{
			error = string.Empty;
			if (dataView == null || header == null || !header.IsValid())
			{
				error = Resources.Info_CanNotReadHeader;
				return false;
			}

			dataView.Result = new List<DialogGridTreeResult>(header.Tree.Count);

			// EGroup
			for (int i = 0, j = header.Tree.Count; i < j; i++)
			{
				var group = header.Tree[i];
				var grid = new DialogGridTreeResult(GetFriendlyName(group.Group.ToString()));
				switch (group.Group)
				{
				case SdxData.EGroup.I_VG_RESULT_DEFORMATION:
					// The deformation group becomes a single physical leaf with no children. Its
					// IdMeasure takes the same EPhysical value as its IdPhysical.
					grid.IdPhysical = (int)SdxData.EPhysical.I_RES_STRUCT_DEFO;
					grid.IsPhysical = true;
					grid.IdMeasure = (int)SdxData.EPhysical.I_RES_STRUCT_DEFO;
					grid.ScaleFactor = group.Group == SdxData.EGroup.I_VG_RESULT_SURFACE ? -1d : 1d;
					grid.IdVisualization = (int)GetVisualization(grid.IdPhysical);
					grid.Style = GetStyle(grid.IdVisualization, grid.IdMeasure, false);
					break;
				case SdxData.EGroup.I_VG_RESULT_FAA:
				case SdxData.EGroup.I_VG_RESULT_FAAA:
				case SdxData.EGroup.I_VG_RESULT_FAPA:
				case SdxData.EGroup.I_VG_RESULT_FAPA_S:
					// These groups list their physicals directly under the group node, flattened
					// across all their measures, with scale factor 1.
					grid.Children = new List<DialogGridTreeResult>(group.Count);
					for (int k = 0, l = group.Count; k < l; k++)
					{
						// SdxTreeMeasure
						var measure = group[k];
						// SdxTreePhysical
						foreach (var physical in measure)
						{
							var name = GetFriendlyName(physical.Physical.ToString());
							var node = new DialogGridTreeResult(name);
							node.IdPhysical = (int)physical.Physical;
							node.IsPhysical = true;
							node.IdMeasure = (int)measure.Measure;
							node.ScaleFactor = 1d;
							node.IdVisualization = (int)GetVisualization(node.IdPhysical);
							node.Style = GetStyle(node.IdVisualization, node.IdMeasure, false);
							grid.Children.Add(node);
						}
					}
					break;
				default:
					grid.Children = new List<DialogGridTreeResult>(group.Count);
					// All other groups get two levels: a collapsed node for each measure, holding
					// its physical results. Surface and other groups are flagged
					// IsExcludingParent.
					grid.IsExcludingParent = group.Group == SdxData.EGroup.I_VG_RESULT_SURFACE || group.Group == SdxData.EGroup.I_VG_OTHER;

					for (int k = 0, l = group.Count; k < l; k++)
					{
						// SdxTreeMeasure
						var measure = group[k];
						var node = new DialogGridTreeResult(GetFriendlyName(measure.Measure.ToString()));
						node.Children = new List<DialogGridTreeResult>(measure.Count);
						node.IsExpanded = false;
						// The counters are declared for each measure node, so the offsets restart
						// at each measure.
						int iBar = -1;
						int iNode = -1;
						int iSurf = -1;
						int iScal = -1;
						int i1dD = -1;
						// SdxTreePhysical
						foreach (var physical in measure)
						{
							DialogGridTreeResult physicalNode = null;
							switch (physical.Physical)
							{
							case SdxData.EPhysical.I_RES_OTHER_NODE:
							case SdxData.EPhysical.I_RES_OTHER_BAR:
							case SdxData.EPhysical.I_RES_OTHER_SURF:
							case SdxData.EPhysical.I_RES_OTHER_SCALAR:
								{
									physicalNode = new DialogGridTreeResult(physical.PhysicalName);
									physicalNode.PhysicalName = physical.PhysicalName;
									// iBar counts every other-result in this measure, making
									// IdPhysical unique. Each kind then has its own counter for
									// IdMeasure. Example: BAR, BAR, NODE under measure M give
									// IdPhysical BAR+0, BAR+1, NODE+2 and IdMeasure M+0, M+1, M+0.
									iBar++;
									physicalNode.IdPhysical = (int)physical.Physical + iBar;
									if (physical.Physical == SdxData.EPhysical.I_RES_OTHER_BAR)
									{
										iSurf++;
										physicalNode.IdMeasure = (int)measure.Measure + iSurf;
									}
									else if (physical.Physical == SdxData.EPhysical.I_RES_OTHER_SURF)
									{
										iScal++;
										physicalNode.IdMeasure = (int)measure.Measure + iScal;
									}
									else if (physical.Physical == SdxData.EPhysical.I_RES_OTHER_NODE)
									{
										iNode++;
										physicalNode.IdMeasure = (int)measure.Measure + iNode;
									}
									else
									{
										i1dD++;
										physicalNode.IdMeasure = (int)measure.Measure + i1dD;
									}
								}
								break;
							default:
								physicalNode = new DialogGridTreeResult(GetFriendlyName(physical.Physical.ToString()));
								physicalNode.IdPhysical = (int)physical.Physical;
								physicalNode.IdMeasure = (int)measure.Measure;
								break;
							}
							physicalNode.IsPhysical = true;
							// Physical results in the surface group get scale factor -1; results
							// in every other group get 1.
							physicalNode.ScaleFactor = group.Group == SdxData.EGroup.I_VG_RESULT_SURFACE ? -1d : 1d;
							physicalNode.IdVisualization = (int)GetVisualization(physicalNode.IdPhysical);
							// Measure ids from 4000 up choose their style through a generic
							// measure by range: 4000–4999 use OTHER_BAR, 5000–5999 use OTHER_SURF,
							// 6000–6999 use OTHER_NODE, and the rest use SCAL. For example, 4002
							// uses OTHER_BAR.
							if (physicalNode.IdMeasure < 4000)
							{
								physicalNode.Style = GetStyle(physicalNode.IdVisualization, physicalNode.IdMeasure, false);
							}
							else
							{
								if (physicalNode.IdMeasure >= 4000 && physicalNode.IdMeasure < 5000)
									physicalNode.Style = GetStyle(physicalNode.IdVisualization, (int)SdxData.EMeasure.I_UT_OTHER_BAR, false);
								else if (physicalNode.IdMeasure >= 5000 && physicalNode.IdMeasure < 6000)
									physicalNode.Style = GetStyle(physicalNode.IdVisualization, (int)SdxData.EMeasure.I_UT_OTHER_SURF, false);
								else if (physicalNode.IdMeasure >= 6000 && physicalNode.IdMeasure < 7000)
									physicalNode.Style = GetStyle(physicalNode.IdVisualization, (int)SdxData.EMeasure.I_UT_OTHER_NODE, false);
								else
									physicalNode.Style = GetStyle(physicalNode.IdVisualization, (int)SdxData.EMeasure.I_UT_SCAL, false);
							}

							node.Children.Add(physicalNode);
						}
						grid.Children.Add(node);
					}
					break;
				}

				dataView.Result.Add(grid);
			}
			return true;
		}

	}
}
