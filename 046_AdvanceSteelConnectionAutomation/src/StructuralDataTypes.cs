/*
 * Dynamo dropdown node that lists every fabrication type from all available fabrication standards
 * as "standard | name", with an "any" entry first, and outputs the chosen entry's standard and
 * name as two strings. PopulateItemsCore fills Items from the resolved IStructuralTypesUtils
 * service, and BuildOutputAst then reads Items and SelectedIndex to build the output assignments,
 * so it depends on population having run. When no types exist, a single message item fills the
 * list and both outputs become null.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Runtime;
using CoreNodeModels;
using Dynamo.Graph.Nodes;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using Dynamo.Applications.AdvanceSteel.Services;
using AdvanceSteel.ConnectionAutomation.Nodes;
namespace AdvanceSteel.ConnectionAutomation
{
    [IsDesignScriptCompatible]
    [IsVisibleInDynamoLibrary(true)]
    [OutPortNames(new[] { "familyName", "typeName" })]
    [OutPortDescriptions(new[] { "Family Name", "Type Name" })]
    [NodeCategory("Autodesk Steel Connections.Input")]
    [NodeName("StructuralDataTypes")]
    [NodeDescription("Select the Family and Type for filtering Fabrication Elements")]
    public class StructuralDataTypes : SteelDropDownBase
    {
        /// <summary>
        /// The constructor to call when placing this node manually in Dynamo Studio.
        /// </summary>
        public StructuralDataTypes()
            : base(outputName)
        {
        }

        /// <summary>
        /// The constructor to call when deserializing this node.
        /// </summary>
        [JsonConstructor]
        public StructuralDataTypes(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
            : base(outputName, inPorts, outPorts)
        {
        }

        protected override DSDropDownBase.SelectionState PopulateItemsCore(string currentSelection)
        {
            Items.Clear();

            var fabricationTypes = new List<StructuralFabricationType>();
            // Each standard's subtypes are flattened into one list, so standards without subtypes
            // add nothing.
            var axisFabricationStandards = AppResolver.Resolve<IStructuralTypesUtils>().GetAvailableFabricationTypes();
            foreach (var axisFabricationStandard in axisFabricationStandards)
            {
                foreach (var axisFabricationType in axisFabricationStandard.GetSubTypes())
                {
                    fabricationTypes.Add(axisFabricationType);
                }
            }

            // With no types, a lone placeholder item with a null payload is selected and Done is
            // returned; BuildOutputAst recognizes this placeholder by its text.
            if (fabricationTypes.Count == 0)
            {
                string msgDontHaveTypes = Nodes.Properties.Resources.NoStructuralBeamTypesLoaded_Msg;
                Items.Add(new DynamoDropDownItem(msgDontHaveTypes, null));
                SelectedIndex = 0;
                Warning(Nodes.Properties.Resources.NoStructuralBeamTypesLoaded_Msg);
                return SelectionState.Done;
            }

            // Restore is the default result and changes to Done only when the loop below finds a
            // name matching currentSelection.
            var state = SelectionState.Restore;
            // Sorting by composed name groups entries by standard first, e.g. "A | Z" sorts before
            // "B | A".
            fabricationTypes = fabricationTypes.OrderBy(x => GetComposedName(x)).ToList();

            // Inserted after sorting so it stays at index 0; setting both Standard and Name makes
            // both outputs carry AnyItem.Value.
            fabricationTypes.Insert(0, new StructuralFabricationType() { Name = AnyItem.Value, Standard = AnyItem.Value});

            foreach (var item in fabricationTypes)
            {
                var name = GetComposedName(item);
                Items.Add(new DynamoDropDownItem(name, item));
                // Only the type's Name is compared, not the composed name, so when several
                // standards share a type name the last match wins because SelectedIndex is
                // overwritten each time.
                if (!string.IsNullOrEmpty(currentSelection) && item.Name == currentSelection)
                {
                    SelectedIndex = Items.Count - 1;
                    state = SelectionState.Done;
                }
            }

            return state;
        }

        /// <summary>
        /// Event handler for the PropertyChanged event
        /// </summary>
        /// <param name="sender">View Model</param>
        /// <param name="e">Property Changed Event Args</param>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a CachedValue change triggers a rebuild of the list; every other property
            // change is ignored.
            if (e.PropertyName != "CachedValue")
            {
                return;
            }

            PopulateItems();
        }

        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            string msgDontHaveTypes = Nodes.Properties.Resources.NoStructuralBeamTypesLoaded_Msg;
            // Both ports get null when the list is empty, holds the placeholder, or has nothing
            // selected.
            if (Items.Count == 0 || Items[0].Name == msgDontHaveTypes || SelectedIndex == -1)
            {
                // Items were not populated, or retrieval failed.
                return new[]
                {
                    // As we didn't put the node in a warning state above (as recommended),
                    // we build the null node, to protect against calling node deserialization
                    AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildNullNode()),
                    AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(1), AstFactory.BuildNullNode())
                };
            }

            // Parent Family 
            var item = Items[SelectedIndex].Item as StructuralFabricationType;

            // Create the left node.
            var parentFamily = AstFactory.BuildStringNode(item.Standard);
            // Output 0 carries the standard and output 1 carries the type name, in the order given
            // by OutPortNames.
            var assign0 = AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), parentFamily);

            // Create the right node.
            var typeName = AstFactory.BuildStringNode(item.Name);
            var assign1 = AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(1), typeName);
            
            return new List<AssociativeNode> { assign0, assign1 } ;
        }

        private static string GetComposedName(StructuralFabricationType familySymbol)
        {
            // Standard "S1" and Name "T1" give "S1 | T1".
            return string.Join(separator, familySymbol.Standard, familySymbol.Name);
        }

        private static bool GetFamilyNameAndSymbolName(string composedName, out string familyName, out string symbolName)
        {
            // Splitting "S1 | T1" yields exactly two parts; if either part itself contains the
            // separator, more parts appear and the method returns false with empty strings.
            var splitNames = composedName.Split(new[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
            if (splitNames != null && splitNames.Length == 2)
            {
                familyName = splitNames[0];
                symbolName = splitNames[1];
                return true;
            }

            familyName = string.Empty;
            symbolName = string.Empty;
            return false;
        }

        // Passed to the base constructor by both constructors.
        private static readonly string outputName = "parentFamily";
        private static readonly string separator = " | ";
    }
}
