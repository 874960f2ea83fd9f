using Dynamo.Applications.AdvanceSteel.Services;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.DesignScript.Runtime;
using CoreNodeModels;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System.Collections.Generic;
using System.Linq;
using Dynamo.Logging;

namespace AdvanceSteel.ConnectionAutomation
{
    /// <summary>
    /// Dropdown node that lists the loaded fabrication standards, with the "any" entry first, and
    /// outputs the chosen name as text.
    /// </summary>
    [IsDesignScriptCompatible]
    [IsVisibleInDynamoLibrary(true)]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("StructuralDataFamilies")]
    [NodeDescription("Select the Family for filtering Fabrication Elements")]
    public class StructuralDataFamilies : SteelDropDownBase
    {
        /// <summary>
        /// The constructor to call when placing this node manually in Dynamo Studio.
        /// </summary>
        public StructuralDataFamilies()
            : base(outputName)
        {
            //Setting no item as selected
            SelectedIndex = -1;
        }

        /// <summary>
        /// The constructor to call when deserializing this node.
        /// </summary>
        [JsonConstructor]
        public StructuralDataFamilies(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
            : base(outputName, inPorts, outPorts)
        {
            //Setting no item as selected
            SelectedIndex = -1;
        }

        /// <summary>
        /// Rebuilds the list on every populate. An empty source yields a single placeholder item so
        /// the dropdown is never blank.
        /// </summary>
        protected override DSDropDownBase.SelectionState PopulateItemsCore(string currentSelection)
        {
            Items.Clear();

            var fabricationTypes = AppResolver.Resolve<IStructuralTypesUtils>().GetAvailableFabricationTypes();
            if (fabricationTypes.Count == 0)
            {
                // The placeholder carries a null payload. BuildOutputAst detects it by comparing
                // the first item's name with this same resource string.
                string msgDontHaveFamilies = Nodes.Properties.Resources.NoStructuralBeamFamiliesLoaded_Msg;
                Items.Add(new DynamoDropDownItem(msgDontHaveFamilies, null));
                // Selecting the placeholder and returning Done stops the base class from restoring
                // an earlier selection onto a list that has no real entries.
                SelectedIndex = 0;
                Warning(Nodes.Properties.Resources.NoStructuralBeamFamiliesLoaded_Msg);
                return SelectionState.Done;
            }


            // The list is sorted before the "any" entry is inserted, so "any" always stays at
            // index 0 and the remaining names are alphabetical.
            fabricationTypes = fabricationTypes.OrderBy(x => x.Name).ToList();
            fabricationTypes.Insert(0, new StructuralFabricationStandard() { Name = AnyItem.Value});
            foreach (var fabricationType in fabricationTypes)
            {
                Items.Add(new DynamoDropDownItem(fabricationType.Name, fabricationType));
            }

            // Restore lets the base class reselect the previously chosen name if it is still
            // present.
            return SelectionState.Restore;
        }

        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            string msgDontHaveFamilies = Nodes.Properties.Resources.NoStructuralBeamFamiliesLoaded_Msg;
            // Returns null when there are no items, the placeholder is showing, or nothing is
            // selected. Otherwise the cast below would read a null payload.
            if (Items.Count == 0 || Items[0].Name == msgDontHaveFamilies || SelectedIndex == -1)
            {
                // Items were not populated, or retrieval failed.
                return new[]
                {
                    // As we didn't put the node in a warning state above (as recommended),
                    // we build the null node, to protect against calling node deserialization
                    AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildNullNode())
                };
            }
            
            var item = Items[SelectedIndex].Item as StructuralFabricationStandard;
            
            // Create the left node.
            var outputAst = AstFactory.BuildStringNode(item.Name);
            var assign = AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), outputAst);
            
            return new List<AssociativeNode> { assign };
        }
        
        private static readonly string outputName = "familyName";
    }
}
