using Dynamo.Applications.AdvanceSteel.Services;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.DesignScript.Runtime;
using CoreNodeModels;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System.Collections.Generic;
using System.Linq;


namespace AdvanceSteel.ConnectionAutomation
{
    /// <summary>
    /// Dropdown node listing the section shapes from ISectionShapeUtils and outputting the chosen
    /// shape's Name.
    /// </summary>
    [IsDesignScriptCompatible]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("StructuralSectionShapes")]
    [NodeDescription("Select the Shape for a Structural Section")]
    [OutPortNames(new[] { "sectionShape" })]
    [OutPortDescriptions(new[] { "The Shape of the Structural Section" })]
    public class StructuralSectionShapes : SteelDropDownBase
    {
        /// <summary>
        /// The constructor to call when placing this node manually in Dynamo Studio.
        /// </summary>
        public StructuralSectionShapes()
            : base(outputName)
        {
        }


        /// <summary>
        /// The constructor to call when deserializing this node.
        /// </summary>
        [JsonConstructor]
        public StructuralSectionShapes(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
            : base(outputName, inPorts, outPorts)
        {
        }

        protected override DSDropDownBase.SelectionState PopulateItemsCore(string currentSelection)
        {
            Items.Clear();

            var sectionShapes = AppResolver.Resolve<ISectionShapeUtils>().GetShapes();
            // The order comes from InternalName, while the displayed text and the output come from
            // Name.
            var orderedShapes = sectionShapes.OrderBy(x => x.InternalName);

            sectionShapes.Insert(0, new SectionShape() { Name = AnyItem.Value});
            foreach (var sectionShape in orderedShapes)
            {
                // Items are taken from the ordered sequence. Because OrderBy is evaluated here
                // rather than earlier, the "any" entry inserted above is also sorted along with
                // the shapes.
                Items.Add(new DynamoDropDownItem(sectionShape.Name, sectionShape));
            }

            var state = SelectionState.Restore;
            return state;
        }

        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // This node adds no placeholder item, so an empty shape source leaves Items empty and
            // produces a null output.
            if (Items.Count == 0 || SelectedIndex == -1)
            {
                // Items were not populated, or retrieval failed.
                return new[]
                {
                    // As we didn't put the node in a warning state above (as recommended),
                    // we build the null node, to protect against calling node deserialization
                    AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildNullNode())
                };
            }


            // Create the left node.
            var item = Items[SelectedIndex].Item as SectionShape;
            var outputAst = AstFactory.BuildStringNode(item.Name);
            var assign = AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), outputAst);
            return new List<AssociativeNode> { assign };
        }

        private static readonly string outputName = "sectionShape";

    }
}
