/*
 * Dropdown node that lists analysis result runs by their run name and outputs the chosen run's
 * internal name as a string. PopulateItemsCore first fills the list from the cached results
 * collection. It then asks the structural model access service to refresh that collection,
 * deferred to idle time when Dynamo is showing and immediate otherwise, and rebuilds the list
 * again. The cache is static, so every instance starts from the most recent refresh done by any
 * node. BuildOutputAst turns the selection into a string assignment, or null when nothing is
 * selected.
 */
using AdvanceSteel.ConnectionAutomation.Nodes;
using System.Collections.Generic;
using Dynamo.Applications.AdvanceSteel.Services;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using AdvanceSteel.ConnectionAutomation;
using CoreNodeModels;

using Autodesk.DesignScript.Runtime;

namespace AdvanceSteel.ConnectionAutomation
{
    [IsDesignScriptCompatible]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("AnalysisResults")]
    [NodeDescription("Select analysis result")]
    [OutPortNames("analysisResult")]
    [OutPortDescriptions("The analysis result")]
    public class AnalysisResults : SteelDropDownBase
    {
        private static readonly string outputName = "analysisResult";
        /// <summary>
        /// Shared by all instances and overwritten by Update through the out parameter. It holds
        /// one MemberEndForces entry until a refresh succeeds.
        /// </summary>
        private static IEnumerable<AnalysisResult> results = new List<AnalysisResult>() {new MemberEndForces()};

        public AnalysisResults() : base(outputName)
        {
        }

        [JsonConstructor]
        public AnalysisResults(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) : base(outputName, inPorts, outPorts)
        {
        }

        protected override DSDropDownBase.SelectionState PopulateItemsCore(string currentSelection)
        {
            // Gives the dropdown items immediately from the cached results, because the refresh
            // below may only run later.
            UpdateFromList(results, currentSelection);

            // With Dynamo showing, the refresh is queued with ExecuteOnIdle, so Done is returned
            // before the refreshed list exists.
            if (AppResolver.Resolve<IAppInteraction>().IsDynamoShowing())
            {
                AppResolver.Resolve<IAppInteraction>().ExecuteOnIdle(() => Update(currentSelection));
            }
            else
            {
                Update(currentSelection);
            }

            return SelectionState.Done;
        }

        private void Update(string currentSelection)
        {
            var sModel = AppResolver.Resolve<IStructuralModelAccess>();
            // If no service resolves, the ?. skips the call and the cached results are reused
            // unchanged.
            sModel?.GetAnalysisResults(out results);

            UpdateFromList(results, currentSelection);
        }

        private void UpdateFromList(IEnumerable<AnalysisResult> results, string currentSelection)
        {
            // An empty incoming selection falls back to the current SelectedString, so a
            // repopulate keeps the user's choice. For example, a null currentSelection with
            // SelectedString "Run1" reselects the item whose RunName is "Run1".
            var selectedString = string.IsNullOrEmpty(currentSelection)?SelectedString:currentSelection;
            Items.Clear();
            // Reset so that a name no longer present leaves nothing selected; with duplicate run
            // names the last match wins.
            SelectedIndex = -1;
            foreach (var item in results)
            {
                Items.Add(new DynamoDropDownItem(item.RunName, item));

                if (!string.IsNullOrEmpty(selectedString) && item.RunName == selectedString)
                {
                    SelectedIndex = Items.Count - 1;
                }
            }
        }

        public override IEnumerable<ProtoCore.AST.AssociativeAST.AssociativeNode> BuildOutputAst(List<ProtoCore.AST.AssociativeAST.AssociativeNode> inputAstNodes)
        {
            if (Items.Count == 0 || SelectedIndex == -1)
            {
                return new[]
                {
                    ProtoCore.AST.AssociativeAST.AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), ProtoCore.AST.AssociativeAST.AstFactory.BuildNullNode())
                };
            }
            // The item's stored object is the AnalysisResult, and the node emits its InternalName
            // rather than the displayed RunName.
            var internalModelChoiceNode = ProtoCore.AST.AssociativeAST.AstFactory.BuildStringNode((Items[SelectedIndex].Item as AnalysisResult).InternalName);
            var assign = ProtoCore.AST.AssociativeAST.AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), internalModelChoiceNode);

            return new List<ProtoCore.AST.AssociativeAST.AssociativeNode> { assign };
        }
    }
}
