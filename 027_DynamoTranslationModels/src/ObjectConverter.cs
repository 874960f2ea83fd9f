/*
 * Defines a graph node with one input. Its compiled code passes that input to ConvertToGeometries
 * on Dynamo.Translation.Base.CAD and puts the result on the node's only output. Next to that call
 * it emits a second assignment, which hands the same input to the data bridge under the node's
 * GUID. This class registers no callback for that GUID itself.
 */
using Dynamo.Graph.Nodes;
using Dynamo.Translation.Models.Properties;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System;
using System.Collections.Generic;
using VMDataBridge;

namespace Dynamo.Translation.Models
{
    [NodeName("Convert To Geometries")]
    [AlsoKnownAs("ObjectConverter")]
    [NodeDescription(nameof(Resources.Obc_Description), typeof(Resources))]
    [InPortNames("objects")]
    [InPortTypes("object")]
    [InPortDescriptions(typeof(Resources), nameof(Resources.Obc_In_Tooltip))]
    [OutPortNames("geometry")]
    [OutPortTypes("object")]
    [OutPortDescriptions(typeof(Resources), nameof(Resources.Obc_Out_Tooltip))]
    [NodeSearchTags("translate", "atf", "convert", "geometry", "translation")]
    [IsDesignScriptCompatible]
    [NodeCategory("ImportExport.Geometry")]
    public class ObjectConverter : NodeModel
    {
        #region public APIs

        /// <summary>
        /// Creates the input and output ports from the port attributes on the class; a node built
        /// without this call has no ports.
        /// </summary>
        public ObjectConverter()
        {
            RegisterAllPorts();
        }

        #endregion

        #region serialization/deserialization methods
        /// <summary>
        /// Runs when a saved graph is loaded: the ports come from the file, so RegisterAllPorts is
        /// not called here.
        /// </summary>
        [JsonConstructor]
        private ObjectConverter(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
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
        /// Expects at least one input node, since index 0 is read directly.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            //Call the CAD function and assign the result to the output. Additionally generate a dummy binary expression
            //node for running the data bridge call.
            var objectConverter = AstFactory.BuildFunctionCall("Dynamo.Translation.Base.CAD",
                "ConvertToGeometries", new List<AssociativeNode>() { inputAstNodes[0] });

            // The dummy identifier is AstIdentifierBase plus a suffix, so each node instance gets
            // its own name and two nodes' bridge assignments never overwrite each other.
            return new[] {
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), objectConverter),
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
