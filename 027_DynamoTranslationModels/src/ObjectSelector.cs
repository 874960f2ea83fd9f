using Dynamo.Graph.Nodes;
using Dynamo.Translation.Base;
using Dynamo.Translation.Models.Properties;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System.Collections.Generic;
using System.Linq;
using VMDataBridge;

namespace Dynamo.Translation.Models
{
    public delegate void SelectorSourceUpdatedEventHandler(ObjectSelector sender, SelectorSourceUpdatedEventArgs e);

    public delegate void FilterSourceUpdatedEventHandler(ObjectFilter sender, FilterSourceUpdatedEventArgs e);

    /// <summary>
    /// Node that passes on the objects ticked in its view's tree; the tree is built from the CAD
    /// data that reaches the node.
    /// </summary>
    [NodeName("Select Geometry File Objects")]
    [AlsoKnownAs("ObjectSelector")]
    [NodeDescription(nameof(Resources.Obs_Description), typeof(Resources))]
    [InPortNames("objects")]
    [InPortTypes("object")]
    [InPortDescriptions(typeof(Resources), nameof(Resources.Obs_In_Tooltip))]
    [OutPortNames("objects")]
    [OutPortTypes("object")]
    [OutPortDescriptions(typeof(Resources), nameof(Resources.Obs_Out_Tooltip))]
    [NodeSearchTags("translate", "atf", "select", "translation")]
    [IsDesignScriptCompatible]
    [NodeCategory("ImportExport.Geometry")]
    public class ObjectSelector : NodeModel
    {
        public event SelectorSourceUpdatedEventHandler SelectorSourceUpdated;

        private List<string> selectedObjectIds = [];
        private bool registeredWithDataBridge = false;

        public ObjectSelector()
        {
            this.RegisterAllPorts();
        }

        [JsonConstructor]
        private ObjectSelector(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
          : base(inPorts, outPorts)
        {
        }

        public IEnumerable<string> SelectedObjectIds => this.selectedObjectIds;

        /// <summary>
        /// Replaces the ids of the selected objects.
        /// </summary>
        public void SetSelectionSet(IEnumerable<string> ids)
        {
            this.selectedObjectIds = ids.ToList();
            this.RaisePropertyChanged(nameof(SelectedObjectIds));
        }

        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            var ids = AstFactory.BuildExprList(this.selectedObjectIds.Select(id => (AssociativeNode)new StringNode() { Value = id }).ToList());
            var objectSelector = AstFactory.BuildFunctionCall(
                "Dynamo.Translation.ObjectSelectorCore",
                "SelectByIds",
                new List<AssociativeNode>() { inputAstNodes[0], ids });

            return new[] {
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), objectSelector),
                AstFactory.BuildAssignment(AstFactory.BuildIdentifier(this.AstIdentifierBase + "_dummy"),
                    DataBridge.GenerateBridgeDataAst(this.GUID.ToString(), inputAstNodes[0]))
            };
        }

        protected override void OnBuilt()
        {
            if (!this.registeredWithDataBridge)
            {
                this.registeredWithDataBridge = true;

                DataBridge.Instance.RegisterCallback(this.GUID.ToString(), DataBridgeCallback);
            }

            base.OnBuilt();
        }

        public override void Dispose()
        {
            if (this.registeredWithDataBridge)
            {
                this.registeredWithDataBridge = false;

                DataBridge.Instance.UnregisterCallback(this.GUID.ToString());
            }

            base.Dispose();
        }

        private void DataBridgeCallback(object data)
        {
            // Anything but CAD data reaches the view as no CAD, which empties its tree.
            this.SelectorSourceUpdated?.Invoke(this, new SelectorSourceUpdatedEventArgs(data as CAD));
        }
    }
}
