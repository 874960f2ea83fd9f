/*
 * Defines a graph node with a path input and a geometry input. Its compiled code calls Export on
 * Dynamo.Translation.Base.CAD with both inputs in that order and puts the result on its one
 * output. It also emits an assignment that sends the first input, the path, to the data bridge
 * under the node's GUID. This class registers no callback for that GUID.
 */
using Dynamo.Graph.Nodes;
using Dynamo.Translation.Models.Properties;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System.Collections.Generic;
using VMDataBridge;

namespace Dynamo.Translation.Models
{
    [NodeName("Export Geometry File")]
    [AlsoKnownAs("ObjectExporter")]
    [NodeDescription(nameof(Resources.Obe_Description), typeof(Resources))]
    [InPortNames("path", "geometry")]
    [InPortTypes("object", "object")]
    [InPortDescriptions(typeof(Resources), nameof(Resources.Obe_In_1_Tooltip), nameof(Resources.Obe_In_2_Tooltip))]
    [OutPortNames("path")]
    [OutPortTypes("object")]
    [OutPortDescriptions(typeof(Resources), nameof(Resources.Obe_Out_Tooltip))]
    [NodeSearchTags("translate", "atf", "export", "geometry", "translation")]
    [IsDesignScriptCompatible]
    [NodeCategory("ImportExport.Geometry")]
    public class ObjectExporter : NodeModel
    {
        #region public APIs

        /// <summary>
        /// Builds the two input ports and the one output port from the class attributes, in the
        /// order the attributes list them.
        /// </summary>
        public ObjectExporter()
        {
            RegisterAllPorts();
        }
        #endregion

        #region serialization/deserialization methods
        /// <summary>
        /// Used when a saved graph is loaded: ports are restored from the file instead of being
        /// registered.
        /// </summary>
        [JsonConstructor]
        private ObjectExporter(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
            : base(inPorts, outPorts)
        {
        }
        #endregion

        #region NodeModel abstract methods

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Reads inputAstNodes[0] and [1], so both inputs must be present. Their order follows the
        /// port order, and swapping them would swap path and geometry in the Export call.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            //Call the CAD function and assign the result to the output. Additionally generate a dummy binary expression
            //node for running the data bridge call.
            var objectExporter = AstFactory.BuildFunctionCall("Dynamo.Translation.Base.CAD",
                "Export", new List<AssociativeNode>() { inputAstNodes[0], inputAstNodes[1] });

            return new[] {
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), objectExporter),
                AstFactory.BuildAssignment(AstFactory.BuildIdentifier(this.AstIdentifierBase + "_dummy"),
                    DataBridge.GenerateBridgeDataAst(this.GUID.ToString(), inputAstNodes[0]))
            };
        }
        protected override void OnBuilt()
        {
            base.OnBuilt();
        }

        #endregion
    }
}
