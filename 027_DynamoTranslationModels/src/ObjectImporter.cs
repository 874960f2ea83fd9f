/*
 * Defines a graph node with one path input. Its compiled code calls Import on
 * Dynamo.Translation.Base.CAD with that input and places the result on the output. A second, dummy
 * assignment sends the same input to the data bridge, keyed by the node's GUID. This class does
 * not itself listen on that key.
 */
using Dynamo.Graph.Nodes;
using Dynamo.Translation.Models.Properties;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System.Collections.Generic;
using VMDataBridge;

namespace Dynamo.Translation.Models
{
    [NodeName("Import Geometry File")]
    [AlsoKnownAs("ObjectImporter")]
    [NodeDescription(nameof(Resources.Obi_Description), typeof(Resources))]
    [InPortNames("path")]
    [InPortTypes("object")]
    [InPortDescriptions(typeof(Resources), nameof(Resources.Obi_In_Tooltip))]
    [OutPortNames("objects")]
    [OutPortTypes("object")]
    [OutPortDescriptions(typeof(Resources), nameof(Resources.Obi_Out_Tooltip))]
    [NodeSearchTags("translate", "atf", "import", "geometry", "translation")]
    [IsDesignScriptCompatible]
    [NodeCategory("ImportExport.Geometry")]
    public class ObjectImporter : NodeModel
    {
        #region public APIs
        /// <summary>
        /// Creates the single input port and single output port from the class attributes.
        /// </summary>
        public ObjectImporter()
        {
            RegisterAllPorts();
        }

        #endregion

        #region serialization/deserialization methods
        /// <summary>
        /// Used when a saved graph is loaded: ports come from the file, so none are registered
        /// here.
        /// </summary>
        [JsonConstructor]
        private ObjectImporter(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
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
        /// Only the first input is read; the two returned assignments are all this node contributes
        /// to the compiled graph.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            //Call the CAD function and assign the result to the output. Additionally generate a dummy binary expression
            //node for running the data bridge call.
            var objectImporter = AstFactory.BuildFunctionCall("Dynamo.Translation.Base.CAD",
                "Import", new List<AssociativeNode>() { inputAstNodes[0] });

            return new[] {
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), objectImporter),
                AstFactory.BuildAssignment(AstFactory.BuildIdentifier(this.AstIdentifierBase + "_dummy"),
                    DataBridge.GenerateBridgeDataAst(this.GUID.ToString(), inputAstNodes[0]))
            };
        }

        /// <summary>
        /// Does nothing beyond the base call, so no data bridge callback is registered for this
        /// node's GUID.
        /// </summary>
        protected override void OnBuilt()
        {
            base.OnBuilt();
        }
        #endregion
    }
}
