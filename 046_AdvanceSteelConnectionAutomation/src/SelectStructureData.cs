/*
 * Selection node that lets the user pick elements in the host application and outputs structure
 * data for them. SteelSelectionHelper obtains string identifiers from
 * IAppInteraction.PickElements. Because the node works purely on strings, the identifier, model
 * object and selection result conversions all pass the value through unchanged. BuildOutputAst
 * packs the identifiers into a list literal for Model.StructureDataByIds, or assigns null when
 * nothing is selected. The view customization hands the node the Dynamo model taken from its view.
 */
using Autodesk.DesignScript.Runtime;
using Dynamo.Applications.AdvanceSteel.Services;
using Dynamo.Engine;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using CoreNodeModels;
using ProtoCore.AST.AssociativeAST;


using System.Collections.Generic;
using System.Linq;

using AdvanceSteel.ConnectionAutomation.Nodes;
using CoreNodeModelsWpf.Nodes;
using Dynamo.Controls;
using Dynamo.Logging;
using System;
using Dynamo.Wpf;

namespace AdvanceSteel.ConnectionAutomation
{
    [IsDesignScriptCompatible]
    [IsVisibleInDynamoLibrary(true)]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("SelectStructureData")]
    [NodeDescription("Select the structure data used for filtering Fabrication Elements")]
    [OutPortNames("structureData")]
    [OutPortTypes("AdvanceSteel.ConnectionAutomation.StructureData")]
    public class SelectStructureData : SteelSelection<string, string>
    {
        /// <summary>
        /// A new helper instance is created on every access.
        /// </summary>
        public override IModelSelectionHelper<string> SelectionHelper => new SteelSelectionHelper();
        
        /// <summary>
        /// Configured for selecting many elements with the PointOnFace object type.
        /// </summary>
        public SelectStructureData() : base(SelectionType.Many, SelectionObjectType.PointOnFace, "Structure Data", "Structure Data")
        {
        }

        /// <summary>
        /// Deserialization constructor that also receives the saved selection identifiers.
        /// </summary>
        [JsonConstructor]
        public SelectStructureData(IEnumerable<string> selectionIdentifier, IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) 
            : base(SelectionType.Many, SelectionObjectType.PointOnFace, "Structure Data", "Structure Data", selectionIdentifier, inPorts, outPorts)
        {
        }
        
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            AssociativeNode functionCallNode;
            // A null or empty selection outputs null instead of calling StructureDataByIds with an
            // empty list.
            if (SelectionResults == null || !SelectionResults.Any())
            {
                functionCallNode = AstFactory.BuildNullNode();
            }
            else
            {
                // Each id becomes a string literal; for example, ids "a" and "b" produce
                // StructureDataByIds({"a","b"}).
                var strSelectionResults = SelectionResults.Select<string, AssociativeNode>(res => AstFactory.BuildStringNode(res)).ToList();
                var strQuoted = AstFactory.BuildExprList(strSelectionResults);
                functionCallNode = AstFactory.BuildFunctionCall<IEnumerable<string>, IEnumerable<StructureData>>(Model.StructureDataByIds, new List<AssociativeNode>() {strQuoted});
            }

            var assign = AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCallNode);

            return new[] { assign };
        }
        
        protected override string GetModelObjectFromIdentifer(string id)
        {
            return id;
        }

        protected override string GetIdentifierFromModelObject(string modelObject)
        {
            return modelObject;
        }

        /// <summary>
        /// Each picked string becomes exactly one selection result.
        /// </summary>
        protected override IEnumerable<string> ExtractSelectionResults(string selection)
        {
            return new string[] { selection };
        }
        
    }
}

namespace AdvanceSteel.ConnectionAutomation
{
    public class StructureDataSelectionNodeViewCustomization : SelectionBaseNodeViewCustomization<string, string>, INodeViewCustomization<SelectStructureData>
    {
        public StructureDataSelectionNodeViewCustomization() : base()
        {}
        
        public void CustomizeView(SelectStructureData model, Dynamo.Controls.NodeView nodeView)
        {
            base.CustomizeView(model, nodeView);
            // Runs after the base customization and gives the node the Dynamo model reached
            // through its view's view model.
            model.DynamoModel = nodeView.ViewModel.DynamoViewModel.Model;
        }
    }
}

namespace AdvanceSteel.ConnectionAutomation
{
    internal class SteelSelectionHelper : IModelSelectionHelper<String>
    {
        public event Action<ILogMessage> MessageLogged;
        
        public IEnumerable<string> RequestSelectionOfType(string selectionMessage, SelectionType selectionType, SelectionObjectType objectType)
        {
            // The message, selection type and object type are not forwarded; picking is left
            // entirely to the host's PickElements.
            return AppResolver.Resolve<IAppInteraction>().PickElements();
        }
    }
}
