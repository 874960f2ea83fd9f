/*
 * Gathers and prepares the data that the results visualizer draws over the model in the active
 * view. Three lookups collect visible analytical ids for bars, surfaces or elements that carry
 * results. Each narrows that set to the analytical ids held in
 * Visualizer_SelectedElementAnalyticalId, which other members of the class fill. Other helpers
 * split each chosen result's display settings into dictionaries keyed by IdPhysical, index the
 * project-wide nodes stored under element 0, and reorder a member's nodes by where they project
 * onto its curve. The last builds the display name for a result id, including envelope labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using ResultsExplorer.Sdx;

namespace ResultsExplorer.Explorer;

public partial class ResultsExplorerClass
{
    /// <summary>
    /// Fills elemAnalyticalId with the visible analytical member ids in the active view, narrowed
    /// to the current selection when there is one. Returns false when the analytical model is
    /// hidden, when nothing survives the selection filter, or when any step throws. An element
    /// without a category also throws here, which lands in the catch. Returns true only when at
    /// least one id remains.
    /// </summary>
    private bool Visualizer_GetBarElementIds(UIApplication app, out Dictionary<long, long> elemAnalyticalId)
    {
        elemAnalyticalId = null;
        List<ElementId> visibleAnalyticalElementIds;
        try
        {
            // A failed lookup shows a warning and stops with elemAnalyticalId still null, so
            // callers must not read the map on false.
            if (!RevitHelpers.GetVisibleModelElementId(app.ActiveUIDocument.ActiveView, typeof(AnalyticalMember), out visibleAnalyticalElementIds))
            {
                Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHidden));
                return false;
            }

            elemAnalyticalId = new Dictionary<long, long>();

            foreach (ElementId id in visibleAnalyticalElementIds)
            {
                Element elem = app.ActiveUIDocument.Document.GetElement(id);
                // The category id value is cast to BuiltInCategory so the switch below can keep
                // only bar-like analytical categories.
                BuiltInCategory builtInCategory = (BuiltInCategory)elem.Category.Id.Value;

                // Skip anything, but what we want
                switch (builtInCategory)
                {
                    case BuiltInCategory.OST_AnalyticalMember:
                    case BuiltInCategory.OST_ColumnAnalytical:
                    case BuiltInCategory.OST_BraceAnalytical:
                    case BuiltInCategory.OST_BeamAnalytical:
                    case BuiltInCategory.OST_FramingAnalyticalGeometry:
                    case BuiltInCategory.OST_ColumnAnalyticalGeometry:
                        break;
                    default:
                        continue;
                }

                // Key and value are the same id so this map has the same shape as the
                // element-to-analytical map. The selection filter below matches the value against
                // the analytical ids of the selection.
                elemAnalyticalId.Add(id.Value, id.Value);
            }

            // If there are selected physical results - we have to show only results on corresponding analytical members
            if (!elemAnalyticalId.IsNullOrEmpty())
            {
                // The filter works on a list of pairs, and a new dictionary is built from the
                // survivors, so the map is never changed while it is being enumerated.
                var filtered = elemAnalyticalId.ToList();
                if (!Visualizer_SelectedElementAnalyticalId.IsNullOrEmpty())
                {
                    // A bar is kept when its analytical id appears as a value in the selection
                    // map.
                    filtered = filtered.Where(pair => Visualizer_SelectedElementAnalyticalId.ContainsValue(pair.Value)).ToList();
                    // An empty result means the selected items share no analytical id with the
                    // visible bars; the user is warned and false is returned, not an empty map.
                    if (filtered.Count() == 0)
                    {
                        HandleMessage(new(Properties.Resources.String_CaptionWarning, Properties.Resources.Dialog_Verification_NoResults_Part_Selection));
                        return false;
                    }

                    // The map is rebuilt with capacity set to the number of survivors, keeping the
                    // same key-equals-value shape.
                    elemAnalyticalId = new Dictionary<long, long>(filtered.Count());
                    foreach (var pair in filtered)
                    {
                        elemAnalyticalId.Add(pair.Key, pair.Value);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            return false;
        }

        // Without a selection the unfiltered map is returned; an empty map, for example when no
        // visible element has a bar category, gives false.
        return !elemAnalyticalId.IsNullOrEmpty();
    }

    /// <summary>
    /// Does the same work as the bar lookup, for analytical panels and floor or wall analytical
    /// categories. The result map again has key equal to value. With a selection, a surface is kept
    /// when its id appears as a value in Visualizer_SelectedElementAnalyticalId. The method returns
    /// false when the model is hidden, when the filter removes everything or when an exception is
    /// thrown.
    /// </summary>
    private bool Visualizer_GetSurfacesElementIds(UIApplication app, out Dictionary<long, long> elemAnalyticalId)
    {
        elemAnalyticalId = null;
        List<ElementId> visibleAnalyticalElementIds;
        try
        {
            // The AnalyticalPanel type narrows the visible-element query, and the category switch
            // below narrows it further.
            if (!RevitHelpers.GetVisibleModelElementId(app.ActiveUIDocument.ActiveView, typeof(AnalyticalPanel), out visibleAnalyticalElementIds))
            {
                Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHidden));
                return false;
            }

            List<long> rootElementIds = Project_Header.Element.Keys.ToList();

            elemAnalyticalId = new Dictionary<long, long>();

            foreach (ElementId id in visibleAnalyticalElementIds)
            {
                Element elem = app.ActiveUIDocument.Document.GetElement(id);
                BuiltInCategory builtInCategory = (BuiltInCategory)elem.Category.Id.Value;

                // Skip anything, but what we want
                switch (builtInCategory)
                {
                    case BuiltInCategory.OST_AnalyticalPanel:
                    case BuiltInCategory.OST_FloorAnalytical:
                    case BuiltInCategory.OST_WallAnalytical:
                    case BuiltInCategory.OST_FloorsAnalyticalGeometry:
                    case BuiltInCategory.OST_WallsAnalyticalGeometry:
                        break;
                    default:
                        continue;
                }

                // The same key-equals-value shape as the bar map lets the shared selection filter
                // below compare values.
                elemAnalyticalId.Add(id.Value, id.Value);
            }

            // If there are selected physical results - we have to show only results on corresponding analytical members
            if (!elemAnalyticalId.IsNullOrEmpty())
            {
                var filtered = elemAnalyticalId.ToList();
                if (!Visualizer_SelectedElementAnalyticalId.IsNullOrEmpty())
                {
                    // Surfaces are matched only by value, so the keys of the selection map play no
                    // part here.
                    filtered = filtered.Where(pair => Visualizer_SelectedElementAnalyticalId.ContainsValue(pair.Value)).ToList();
                    if (filtered.Count() == 0)
                    {
                        HandleMessage(new(Properties.Resources.String_CaptionWarning, Properties.Resources.Dialog_Verification_NoResults_Part_Selection));
                        return false;
                    }

                    elemAnalyticalId = new Dictionary<long, long>(filtered.Count());
                    foreach (var pair in filtered)
                    {
                        elemAnalyticalId.Add(pair.Key, pair.Value);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            return false;
        }

        return !elemAnalyticalId.IsNullOrEmpty();
    }

    /// <summary>
    /// Builds a map from a result-bearing element id to its analytical model id, restricted to
    /// elements that are visible and selected. When physicalIds is null, every element in
    /// Project_Header.Element is considered. Otherwise only elements with at least one result key
    /// in physicalIds are kept. A pair whose key is 0 passes both the selection filter and the
    /// visibility filter. That keeps entries which do not belong to any single element.
    /// </summary>
    private bool Visualizer_GetElementIds(UIApplication app, List<int> physicalIds, out Dictionary<long, long> elemAnalyticalId)
    {
        elemAnalyticalId = null;
        try
        {
            List<long> visibleAnalyticalElementIds;
            elemAnalyticalId = null;
            // This overload hands back the visible ids as plain long values, so they can be
            // compared directly with the values in the analytical map.
            if (!RevitHelpers.GetVisibleModelElementId(app.ActiveUIDocument.ActiveView, typeof(AnalyticalElement), out visibleAnalyticalElementIds))
            {
                Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHidden));
                return false;
            }

            List<long> rootElementIds = Project_Header.Element.Keys.ToList();

            if (physicalIds != null)
            {
                // Example: if physicalIds is [12] and an element's Result has keys 12 and 30, that
                // element stays. An element whose Result has only key 30 is dropped.
                rootElementIds = rootElementIds.Where(id => Project_Header.Element[id].Result.Keys.Any(phys => physicalIds.Contains(phys))).ToList();
            }

            // The helper maps the remaining element ids to analytical model ids in the active
            // document, and that map is what gets filtered below.
            elemAnalyticalId = RevitHelpers.GetElementAnalyticalModelIds(app.ActiveUIDocument.Document, rootElementIds);

            // If there are selected physical results - we have to show only results on corresponding analytical members
            if (!elemAnalyticalId.IsNullOrEmpty())
            {
                var filtered = elemAnalyticalId.ToList();
                if (!Visualizer_SelectedElementAnalyticalId.IsNullOrEmpty())
                {
                    // Unlike the bar and surface lookups, this test needs the whole pair to appear
                    // in the selection map, so both the element id and the analytical id must
                    // match.
                    filtered = filtered.Where(pair => pair.Key is 0 || Visualizer_SelectedElementAnalyticalId.Contains(pair)).ToList();
                    if (filtered.Count() == 0)
                    {
                        HandleMessage(new(Properties.Resources.String_CaptionWarning, Properties.Resources.Dialog_Verification_NoResults_Part_Selection));
                        return false;
                    }

                    // The visible set shrinks to analytical ids that appear as values in the
                    // selection, so the visibility filter below also enforces the selection.
                    visibleAnalyticalElementIds = visibleAnalyticalElementIds.Where(id => Visualizer_SelectedElementAnalyticalId.ContainsValue(id)).ToList();
                    if (filtered.Count() == 0)
                    {
                        Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHiddenForSet));
                        return false;
                    }
                }

                // This filter runs whether or not there is a selection. A pair stays only if its
                // analytical id is visible, or if its key is 0.
                filtered = filtered.Where(pair => pair.Key is 0 || visibleAnalyticalElementIds.Contains(pair.Value)).ToList();
                if (filtered.Count() == 0)
                {
                    Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHiddenForSet));
                    return false;
                }

                // The final map holds only the surviving pairs, with capacity set to their count.
                elemAnalyticalId = new Dictionary<long, long>(filtered.Count());
                foreach (var pair in filtered)
                {
                    elemAnalyticalId.Add(pair.Key, pair.Value);
                }
            }
        }
        catch (Exception ex)
        {
            return false;
        }

        return !elemAnalyticalId.IsNullOrEmpty();
    }

    /// <summary>
    /// Splits each chosen result row into six dictionaries keyed by IdPhysical: style, unit name,
    /// unit multiplier, scale factor, minimum and maximum. All six get the same keys in the same
    /// order. Returns false, with every output null, for a null or empty list. Two rows with the
    /// same IdPhysical make Dictionary.Add throw, and nothing here catches that.
    /// </summary>
    private bool Visualizer_GetResultsData(List<Dialog.DialogGridTreeResult> results, out Dictionary<int, string> selectedStyle, out Dictionary<int, string> selectedUnitName, out Dictionary<int, double> selectedUnitMultiplier, out Dictionary<int, double> selectedScaleFactor, out Dictionary<int, double> selectedMinValue, out Dictionary<int, double> selectedMaxValue)
    {
        selectedStyle = null;
        selectedUnitName = null;
        selectedUnitMultiplier = null;
        selectedScaleFactor = null;
        selectedMinValue = null;
        selectedMaxValue = null;

        if (results.IsNullOrEmpty())
        {
            return false;
        }

        // Each map is given the row count as its capacity, since each row adds exactly one entry
        // to every map.
        selectedStyle = new Dictionary<int, string>(results.Count);
        selectedUnitName = new Dictionary<int, string>(results.Count);
        selectedUnitMultiplier = new Dictionary<int, double>(results.Count);
        selectedScaleFactor = new Dictionary<int, double>(results.Count);
        selectedMinValue = new Dictionary<int, double>(results.Count);
        selectedMaxValue = new Dictionary<int, double>(results.Count);

        foreach (var dialogGridTreeResult in results)
        {
            selectedStyle.Add(dialogGridTreeResult.IdPhysical, dialogGridTreeResult.Style);
            selectedUnitName.Add(dialogGridTreeResult.IdPhysical, dialogGridTreeResult.Unit);
            selectedUnitMultiplier.Add(dialogGridTreeResult.IdPhysical, dialogGridTreeResult.UnitMultiplier);
            selectedScaleFactor.Add(dialogGridTreeResult.IdPhysical, dialogGridTreeResult.ScaleFactor);
            selectedMinValue.Add(dialogGridTreeResult.IdPhysical, dialogGridTreeResult.MinValue);
            selectedMaxValue.Add(dialogGridTreeResult.IdPhysical, dialogGridTreeResult.MaxValue);
        }

        return true;
    }

    /// <summary>
    /// Indexes the project-wide nodes kept under element id 0 for drawing data at arbitrary
    /// locations. Fails on empty input or when Project_Header.Node is empty. The out map groups
    /// node positions by each node's IdRelative. It stays null if no zero key is handled or if the
    /// lookup under key 0 throws, and true is still returned in those cases.
    /// </summary>
    private bool Visualizer_GetElementNodes(Dictionary<long, long> elementAnalyticalIds, Dictionary<long, KeyValuePair<GeometryObject, Reference>> elementGeometry, out Dictionary<long, List<int>> zeroElementNodeIndices)
    {
        zeroElementNodeIndices = null;
        if (elementAnalyticalIds.IsNullOrEmpty())
        {
            return false;
        }

        if (Project_Header.Node.IsNullOrEmpty()) return false;
        foreach (long elementId in elementAnalyticalIds.Keys)
        {
            // The loop stops at the first non-zero key it meets, so only a zero key reached before
            // any other key is processed.
            if (elementId != 0) break;

            try
            {
                SortedList<long, SdxNode> sdxNodes;
                List<XYZ> nodes;
                Dictionary<int, int> nodeToIndex;

                // If there is list of nodes for element get ALL nodes in the project
                if (elementId == 0)
                {
                    // All nodes come from the list stored under key 0. Node lists and the index
                    // map are sized to its count.
                    sdxNodes = Project_Header.Node[elementId];
                    nodes = new List<XYZ>(sdxNodes.Count);
                    nodeToIndex = new Dictionary<int, int>(sdxNodes.Count);
                }
                else
                {
                    sdxNodes = new SortedList<long, SdxNode>();
                    // The non-zero branch starts with empty containers of a small fixed capacity,
                    // so the node loop below adds nothing for it.
                    nodes = new List<XYZ>(11);
                    nodeToIndex = new Dictionary<int, int>(11);
                }

                // Get LIST of ALL nodes and MAP to JUST their indexes in the list
                if (elementId == 0)
                {
                    zeroElementNodeIndices = new Dictionary<long, List<int>>();
                }

                int indexNode = 0;
                foreach (long node in sdxNodes.Keys)
                {
                    int nodeId = (int)node;

                    // If there is a list of nodes for element add enough nodes for this element so later all of then can be reached
                    SdxNode sdxNode = null;
                    if (elementId == 0)
                    {
                        sdxNode = sdxNodes[nodeId];
                        // Node coordinates are divided by 0.3048 to turn metres into feet, the
                        // internal length unit of the Revit API.
                        nodes.Add(new XYZ(sdxNode.X, sdxNode.Y, sdxNode.Z) / 0.3048);
                    }

                    // Zero element is used for data on arbitrary location (or for elements marked CurveOther as Point load arbitrary where pCurveOriginal is NULL)
                    if (elementId == 0)
                    {
                        // Example: nodes at positions 0, 1 and 2 with IdRelative 5, 5 and 9
                        // produce {5: [0, 1], 9: [2]}.
                        if (!zeroElementNodeIndices.ContainsKey(sdxNode.IdRelative))
                        {
                            zeroElementNodeIndices.Add(sdxNode.IdRelative, new List<int>());
                        }

                        zeroElementNodeIndices[sdxNode.IdRelative].Add(indexNode);
                    }

                    // Add node mapping in both cases
                    nodeToIndex.Add(nodeId, indexNode++);
                }
            }
            catch (Exception ex)
            {

            }
        }
        return true;
    }

    /// <summary>
    /// Reorders a member's nodes by the curve parameter of each node's closest point on the curve.
    /// It returns the reordered points together with a map from node id to its new position.
    /// nodeToIndex must map each node id to a valid index in nodes. Returns false with null outputs
    /// when the curve is null or there are no nodes.
    /// </summary>
    private bool Visualizer_GetElementNodesSortedByDistance(Autodesk.Revit.DB.Curve curve, List<XYZ> nodes, Dictionary<int, int> nodeToIndex, out List<XYZ> nodesByDist, out Dictionary<int, int> nodeToIndexByDist)
    {
        nodesByDist = null;
        nodeToIndexByDist = null;
        if (curve == null || nodes.IsNullOrEmpty())
        {
            return false;
        }

        // Analytical model

        // order nodesByDist by distance to element start node
        var nodeByDist = new List<KeyValuePair<double, int>>(nodes.Count);
        foreach (var nodeInfo in nodeToIndex)
        {
            // Each node is paired with the parameter of its projection onto the curve. The order
            // then depends on where a node falls along the member, not on its id.
            nodeByDist.Add(new KeyValuePair<double, int>(curve.Project(nodes[nodeInfo.Value]).Parameter, nodeInfo.Key));
        }

        // The order is set by Visualizer_NodeComparerByDistance. Example, if it sorts ascending:
        // nodeToIndex {7→0, 3→1} with parameters 0.8 and 0.2 gives nodeToIndexByDist {3→0, 7→1},
        // and nodesByDist is [nodes[1], nodes[0]].
        nodeByDist.Sort(new Visualizer_NodeComparerByDistance());

        // Refind array of nodes including changed order due to sorting by distance
        nodeToIndexByDist = new Dictionary<int, int>(nodeByDist.Count);
        nodesByDist = new List<XYZ>(nodeByDist.Count);
        for (int i = 0; i < nodeByDist.Count; ++i)
        {
            int idNode = nodeByDist[i].Value;
            nodeToIndexByDist.Add(idNode, i);
            // Points are copied in sorted order through the old index, so position i in
            // nodesByDist matches index i in nodeToIndexByDist.
            nodesByDist.Add(nodes[nodeToIndex[idNode]]);
        }

        return true;
    }

    /// <summary>
    /// Returns the plain, non-envelope name for a result id.
    /// </summary>
    private string Visualizer_GetResultName(int idPhysical)
    {
        return Visualizer_GetResultName(idPhysical, false);
    }

    /// <summary>
    /// Builds the display name for a result id. An id not defined in SdxData.EPhysical gives an
    /// empty string. In complementary mode the id is treated as an envelope. It is mapped back to
    /// its base result, and the name is prefixed with the envelope label plus MAX for I_ENV_BOTTOM
    /// or MIN for I_ENV_TOP. A bars, nodes or surfaces word is added for the three displacement
    /// groups. Any other envelope type leaves the name empty.
    /// </summary>
    private string Visualizer_GetResultName(int idPhysical, bool complementary)
    {
        string result = string.Empty;
        if (Enum.IsDefined(typeof(SdxData.EPhysical), idPhysical))
        {
            if (complementary)
            {
                // The switch tests the base result recovered from the envelope id, while the inner
                // switch reads the envelope type from the original id.
                switch (SdxData.GetResultFromIdEnvelope(idPhysical))
                {
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ:
                        switch (SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)idPhysical))
                        {
                            case SdxData.EEnvelopeType.I_ENV_BOTTOM: result = (string.Format("{0} {1} {2} {3}", Properties.Resources.String_Envelope, Properties.Resources.String_MAX, Properties.Resources.String_Bars, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                            case SdxData.EEnvelopeType.I_ENV_TOP: result = (string.Format("{0} {1} {2} {3}", Properties.Resources.String_Envelope, Properties.Resources.String_MIN, Properties.Resources.String_Bars, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                        }

                        break;
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ:
                        switch (SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)idPhysical))
                        {
                            case SdxData.EEnvelopeType.I_ENV_BOTTOM: result = (string.Format("{0} {1} {2} {3}", Properties.Resources.String_Envelope, Properties.Resources.String_MAX, Properties.Resources.String_Nodes, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                            case SdxData.EEnvelopeType.I_ENV_TOP: result = (string.Format("{0} {1} {2} {3}", Properties.Resources.String_Envelope, Properties.Resources.String_MIN, Properties.Resources.String_Nodes, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                        }

                        break;
                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX:
                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UY:
                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UZ:
                        switch (SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)idPhysical))
                        {
                            case SdxData.EEnvelopeType.I_ENV_BOTTOM: result = (string.Format("{0} {1} {2} {3}", Properties.Resources.String_Envelope, Properties.Resources.String_MAX, Properties.Resources.String_Surfaces, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                            case SdxData.EEnvelopeType.I_ENV_TOP: result = (string.Format("{0} {1} {2} {3}", Properties.Resources.String_Envelope, Properties.Resources.String_MIN, Properties.Resources.String_Surfaces, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                        }

                        break;
                    default:
                        switch (SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)idPhysical))
                        {
                            case SdxData.EEnvelopeType.I_ENV_BOTTOM: result = (string.Format("{0} {1} {2}", Properties.Resources.String_Envelope, Properties.Resources.String_MAX, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                            case SdxData.EEnvelopeType.I_ENV_TOP: result = (string.Format("{0} {1} {2}", Properties.Resources.String_Envelope, Properties.Resources.String_MIN, GetFriendlyName(SdxData.GetResultFromIdEnvelope(idPhysical).ToString().Trim()))); break;
                        }

                        break;
                }
            }
            else
            {
                // In plain mode the displacement groups get a prefix naming bars, nodes or
                // surfaces. The four load results use fixed resource strings. Everything else uses
                // the friendly form of the enum name.
                switch ((SdxData.EPhysical)idPhysical)
                {
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ:
                        result = (string.Format("{0} {1}", Properties.Resources.String_Bars, GetFriendlyName(((SdxData.EPhysical)idPhysical).ToString().Trim())));
                        break;
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY:
                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ:
                        result = (string.Format("{0} {1}", Properties.Resources.String_Nodes, GetFriendlyName(((SdxData.EPhysical)idPhysical).ToString().Trim())));
                        break;
                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX:
                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UY:
                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UZ:
                        result = (string.Format("{0} {1}", Properties.Resources.String_Surfaces, GetFriendlyName(((SdxData.EPhysical)idPhysical).ToString().Trim())));
                        break;
                    case SdxData.EPhysical.I_LTD_POINT_LOAD_BAR_FZ:
                        result = Properties.Resources.ConcentratedMembers;
                        break;
                    case SdxData.EPhysical.I_LTD_POINT_LOAD_SURF_FZ:
                        result = Properties.Resources.ConcentratedSurfaces;
                        break;
                    case SdxData.EPhysical.I_LTD_LOAD_BAR_FZ:
                        result = Properties.Resources.LinearMembers;
                        break;
                    case SdxData.EPhysical.I_LTD_LOAD_SURF_FZ:
                        result = Properties.Resources.LinearSurfaces;
                        break;
                    default:
                        result = GetFriendlyName(((SdxData.EPhysical)idPhysical).ToString().Trim());
                        break;
                }
            }
        }

        return result;
    }
}
