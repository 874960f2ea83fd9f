/*
 * Dropdown node offering the six force and moment components Fx, Fy, Fz, Mx, My and Mz, and
 * outputting the chosen component's code as a string. Displayed labels come from resources while
 * each item stores a fixed code, so the visible text can differ from the emitted value without
 * affecting the output.
 */
using AdvanceSteel.ConnectionAutomation.Nodes;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;

using System.Collections.Generic;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using CoreNodeModels;

namespace AdvanceSteel.ConnectionAutomation
{
    [IsDesignScriptCompatible]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("ResultTypes")]
    [NodeDescription("Select type of analysis result")]
    [OutPortNames("resultType")]
    [OutPortDescriptions("The type of analysis result")]
    public class ResultTypes : SteelDropDownBase
    {
        private static readonly string outputName = "resultType";

        public ResultTypes() : base(outputName)
        {
        }

        [JsonConstructor]
        public ResultTypes(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) : base(outputName, inPorts, outPorts)
        {
        }

        protected override DSDropDownBase.SelectionState PopulateItemsCore(string currentSelection)
        {
            // The list is rebuilt identically on every population, and Restore is returned because
            // no selection is set here.
            Items.Clear();

            // Item order fixes the indices, from index 0 for Fx through index 5 for Mz.
            Items.Add(new DynamoDropDownItem(Resources.Fx, "Fx"));
            Items.Add(new DynamoDropDownItem(Resources.Fy, "Fy"));
            Items.Add(new DynamoDropDownItem(Resources.Fz, "Fz"));
            Items.Add(new DynamoDropDownItem(Resources.Mx, "Mx"));
            Items.Add(new DynamoDropDownItem(Resources.My, "My"));
            Items.Add(new DynamoDropDownItem(Resources.Mz, "Mz"));

            return SelectionState.Restore;
        }

        public override IEnumerable<ProtoCore.AST.AssociativeAST.AssociativeNode> BuildOutputAst(List<ProtoCore.AST.AssociativeAST.AssociativeNode> inputAstNodes)
        {
            if (Items.Count == 0 || SelectedIndex == -1)
            {
                return new[]
                {
                    ProtoCore.AST.AssociativeAST.AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), ProtoCore.AST.AssociativeAST.AstFactory.BuildNullNode()),
                };
            }
            
            // The stored object is the code string, so selecting index 3 emits "Mx" whatever its
            // displayed label says.
            var internalModelChoiceNode = ProtoCore.AST.AssociativeAST.AstFactory.BuildStringNode(Items[SelectedIndex].Item as string);
            var assign = ProtoCore.AST.AssociativeAST.AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), internalModelChoiceNode);

            return new List<ProtoCore.AST.AssociativeAST.AssociativeNode> { assign };
        }
    }
}
