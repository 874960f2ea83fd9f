/*
 * Dropdown node that lists the connection types reported by the connection utilities service and
 * emits a ConnectionType.ByNameAndType call for the chosen one. Entries are sorted by a composed
 * name-plus-type label. If the lookup throws, PopulateItemsCore sets bCouldNotGetConnTypes_Error
 * and shows a single message item instead of types; the same flag makes BuildOutputAst throw, so
 * the failure surfaces when the graph runs. An empty type list also yields a single message item
 * with a warning, but leaves the flag unset. The previous selection is matched against the bare
 * TypeName, not the composed label.
 */
using AdvanceSteel.ConnectionAutomation.Nodes;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;

using System.Collections.Generic;
using Autodesk.DesignScript.Runtime;
using Dynamo.Applications.AdvanceSteel.Services;
using Dynamo.Controls;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using CoreNodeModels;
using ProtoCore.AST.AssociativeAST;
using System;
using System.Linq;

namespace AdvanceSteel.ConnectionAutomation
{
    [IsDesignScriptCompatible]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("ConnectionTypes")]
    [NodeDescription("Select the Connection Type")]
    [OutPortNames("ConnectionType")]
    [OutPortTypes("AdvanceSteel.ConnectionAutomation.ConnectionType")]
    [OutPortDescriptions("Type of Connection")]
    [IsVisibleInDynamoLibrary(true)]
    public class ConnectionTypes : SteelDropDownBase
    {
        private static readonly string outputName = "ConnectionType";
        /// <summary>
        /// Set during each population and true only when GetConnectionTypes threw. BuildOutputAst
        /// checks it before anything else.
        /// </summary>
        private bool bCouldNotGetConnTypes_Error = false;
        public ConnectionTypes() : base(outputName)
        {
        }
        
        [JsonConstructor]
        public ConnectionTypes(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) : base(outputName, inPorts, outPorts)
        {
        }

        protected override DSDropDownBase.SelectionState PopulateItemsCore(string currentSelection)
        {
            Items.Clear();
            // Cleared on every population so that a later successful lookup drops an earlier
            // failure.
            bCouldNotGetConnTypes_Error = false;
            var connUtil = AppResolver.Resolve<IConnectionUtils>();

            IList<ConnectionType> connectionTypes = new List<ConnectionType>();

            try
            {
                // Passes a null argument; any exception is caught below instead of escaping
                // population.
                connectionTypes = connUtil.GetConnectionTypes(null);
            }
            catch (Exception)
            {
                bCouldNotGetConnTypes_Error = true;
                Warning(Resources.ErrorGettingConnectionTypes_Msg, false);
            }

            if (bCouldNotGetConnTypes_Error)
            {
                // The placeholder carries a null object and is selected at index 0, but
                // BuildOutputAst throws on the flag before reading it.
                Items.Add(new DynamoDropDownItem(Resources.ErrorGettingConnectionTypes_Msg, null));
                SelectedIndex = 0;
                return SelectionState.Done;
            }

            if (connectionTypes.Count == 0)
            {
                Warning(Resources.NoSteelConnectionsLoaded_Msg, false);
                // The flag stays false here, so BuildOutputAst reads this placeholder. Its null
                // Item makes both ?. lookups yield null, and both strings become empty.
                Items.Add(new DynamoDropDownItem(Resources.NoSteelConnectionsLoaded_Msg, null));
                SelectedIndex = 0;
                return SelectionState.Done;
            }

            // Stays Restore unless an item matching currentSelection is selected below, which
            // switches it to Done.
            var changedValue = SelectionState.Restore;

            // Sorting by the composed label groups types under their connection name; for example,
            // connection "A" with types "2" and "1" lists A·1 before A·2.
            connectionTypes = connectionTypes.OrderBy((ConnectionType x) => GetComposedName(x)).ToList();
            foreach (var connectionType in connectionTypes)
            {
                
                Items.Add(new DynamoDropDownItem(GetComposedName(connectionType), connectionType));

                // Only TypeName is compared, so when two connections share a type name, the later
                // one in sorted order ends up selected.
                if (!string.IsNullOrEmpty(currentSelection) && connectionType.TypeName == currentSelection)
                {
                    SelectedIndex = Items.Count - 1;
                    changedValue = SelectionState.Done;
                }
            }

            return changedValue;
        }
        
        private static string GetComposedName(ConnectionType connectionType)
        {
            string[] obj = new string[2] { connectionType.ConnectionName, connectionType.TypeName };
            // Joins the connection name and type name with the shared Connection.separator, the
            // same label that is displayed and sorted on.
            return string.Join(AdvanceSteel.ConnectionAutomation.Nodes.Connection.separator, obj);
        }
        
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            if (bCouldNotGetConnTypes_Error)
            {
                throw new Exception(Resources.ErrorGettingConnectionTypes_Msg);
            }

            if (Items.Count == 0 || SelectedIndex == -1)
            {
                return new[]
                {
                    AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildNullNode()),
                    AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(1), AstFactory.BuildNullNode())
                };
            }

            // create a function call node for calling ByNameAndType function
            var selectedConn = (Items[SelectedIndex].Item as ConnectionType)?.ConnectionName;
            // A missing name becomes an empty string rather than a null node, so ByNameAndType
            // always receives string literals for the name and the type.
            var strConnName = AstFactory.BuildStringNode(selectedConn != null ? selectedConn : string.Empty);
            var selectedConnType = (Items[SelectedIndex].Item as ConnectionType)?.TypeName;
            var strConnType = AstFactory.BuildStringNode(selectedConnType != null ? selectedConnType : string.Empty);


            // ByNameAndType takes name, type and a third string argument, which is passed here as
            // a null node.
            var connObj = AstFactory.BuildFunctionCall<string, string, string, ConnectionType>(ConnectionType.ByNameAndType,
                new List<AssociativeNode>() {strConnName, strConnType, AstFactory.BuildNullNode() });

            var assign1 = AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), connObj);

            return new[] { assign1 };
        }
    }
}
