/*
 * Filters the objects on its single input by a list of conditions stored on the node, and reports
 * the input's source objects back through an event. Conditions change through AddConditions,
 * RemoveConditions or UpdateValueCore string commands. BuildOutputAst turns them into three
 * parallel literal lists, passed with the input to FilterByConditions. The compiled code also
 * sends the input to the data bridge under the node's GUID; OnBuilt registers DataBridgeCallback
 * for that key once, and Dispose removes it. Conditions are saved to and restored from the node's
 * XML element.
 */
using Dynamo.Graph.Nodes;
using Dynamo.Proxy;
using Dynamo.Translation.Base;
using Dynamo.Translation.Models.Properties;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using VMDataBridge;

namespace Dynamo.Translation.Models
{
    /// <summary>
    /// Carries the objects read from the input's CAD file loader; the internal constructor means
    /// only this assembly creates it.
    /// </summary>
    public class FilterSourceUpdatedEventArgs : EventArgs
    {
        internal FilterSourceUpdatedEventArgs(IEnumerable<ImportedObject> objects)
        {
            Objects = objects;
        }

        public IEnumerable<ImportedObject> Objects { get; private set; }
    }
    [NodeName("Filter Geometry File Objects")]
    [AlsoKnownAs("ObjectFilter")]
    [NodeDescription(nameof(Resources.Obf_Description), typeof(Resources))]
    [InPortNames("objects")]
    [InPortTypes("object")]
    [InPortDescriptions(typeof(Resources), nameof(Resources.Obf_In_Tooltip))]
    [OutPortNames("objects")]
    [OutPortTypes("object")]
    [OutPortDescriptions(typeof(Resources), nameof(Resources.Obf_Out_Tooltip))]
    [NodeSearchTags("translate", "atf", "filter", "select", "translation")]
    [IsDesignScriptCompatible]
    [NodeCategory("ImportExport.Geometry")]
    public class ObjectFilter : NodeModel
    {
        /// <summary>
        /// Invoked only from DataBridgeCallback; while it is null, the callback neither reads the
        /// input nor updates the stored CAD Id.
        /// </summary>
        internal FilterSourceUpdatedEventHandler FilterSourceUpdated { get; set; }
        /// <summary>
        /// Returns the backing list itself, not a copy. DeserializeCore replaces that list, so a
        /// reference taken before a load keeps the old contents.
        /// </summary>
        public IEnumerable<Condition> Conditions => this.conditions;

        private List<Condition> conditions = [];
        /// <summary>
        /// Id of the last CAD value handled by DataBridgeCallback; it lets repeats of the same file
        /// be skipped.
        /// </summary>
        private Guid cadId = new();
        /// <summary>
        /// OnBuilt runs on every rebuild, so this flag keeps the callback registered once; Dispose
        /// clears it.
        /// </summary>
        private bool registeredWithDataBridge = false;
        #region Public APIs
        public ObjectFilter()
        {
            this.RegisterAllPorts();
        }

        #endregion
        #region serialization/deserialization methods
        [JsonConstructor]
        private ObjectFilter(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
          : base(inPorts, outPorts)
        {
        }

        /// <summary>
        /// Add conditions to the node.
        /// </summary>
        public bool AddConditions(IEnumerable<Condition> conditionList)
        {
            // Becomes true when at least one condition not already stored is added. Presence
            // follows Condition's equality, and a duplicate inside conditionList is skipped once
            // its first copy is stored: with [A] stored, adding [A, B, B] stores [A, B] and
            // returns true.
            bool richChange = false;
            foreach(Condition condition in conditionList)
            { 
                if (!this.conditions.Contains(condition))
                {
                    richChange = true;
                    this.conditions.Add(condition);
                }
            }

            // Forces re-execution so the rebuilt AST carries the new conditions; nothing is marked
            // when every given condition was already present.
            if (richChange)
            { 
                // Actual condition is changed.
                OnNodeModified(true);
            }
                
            this.RaisePropertyChanged(nameof(Conditions));
            return richChange;
        }
        /// <summary>
        /// Remove given conditions if it exist.
        /// </summary>
        public bool RemoveConditions(IEnumerable<Condition> conditionList)
        {
            bool richChange = false;
            foreach(var condition in conditionList)
            {
                if (this.conditions.Contains(condition))
                {
                    richChange = true;
                    // Removes every stored copy, so a condition listed twice in conditionList is
                    // found only on its first pass.
                    this.conditions.RemoveAll(c => c == condition);
                }
            }

            if (richChange)
            {
                // Actual condition is changed.
                OnNodeModified(true);
            }

            this.RaisePropertyChanged(nameof(Conditions));
            return richChange;
        }

        #endregion

        #region NodeModel abstract methods
        /// <summary>
        /// An empty condition list yields three empty lists, which are still passed to
        /// FilterByConditions.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            //Create inputs
            List<AssociativeNode> names = new();
            List<AssociativeNode> operators = new();
            List<AssociativeNode> values = new();

            //Copy conditions into inputs lists
            names.AddRange(this.conditions.Select(c => new IntNode((int)c.Name)));
            // Index i of names, operators and values describes the same condition, because all
            // three are built from one list in one order; Name and Operator go in as their enum
            // integer values.
            operators.AddRange(this.conditions.Select(c => new IntNode((int)c.Operator)));
            values.AddRange(this.conditions.Select(c => new StringNode() { Value = c.Value }));

            //Build lists
            var c_names = AstFactory.BuildExprList(names);
            var c_operators = AstFactory.BuildExprList(operators);
            var c_values = AstFactory.BuildExprList(values);

            //Build call
            var objectSelector = AstFactory.BuildFunctionCall(
                "Dynamo.Translation.ObjectSelectorCore",
                "FilterByConditions",
                new List<AssociativeNode>() { inputAstNodes[0], c_names, c_operators, c_values });

            // The dummy assignment is what delivers the input value to DataBridgeCallback at run
            // time, keyed by this node's GUID.
            return new[] {
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), objectSelector),
                AstFactory.BuildAssignment(AstFactory.BuildIdentifier(this.AstIdentifierBase + "_dummy"),
                    DataBridge.GenerateBridgeDataAst(this.GUID.ToString(), inputAstNodes[0]))
            };
        }
        protected override void OnBuilt()
        {
            //Register callback only once regardless of the number of upstream refreshes
            if (!this.registeredWithDataBridge)
            {
                this.registeredWithDataBridge = true;

                DataBridge.Instance.RegisterCallback(this.GUID.ToString(), DataBridgeCallback);
            }

            base.OnBuilt();
        }

        public override void Dispose()
        {
            //Upon node removal, remove it from databridge
            if (this.registeredWithDataBridge)
            {
                this.registeredWithDataBridge = false;

                // Unregisters with the same GUID key used in OnBuilt and BuildOutputAst.
                DataBridge.Instance.UnregisterCallback(this.GUID.ToString());
            }

            base.Dispose();
        }

        private void DataBridgeCallback(object data)
        {
            if (this.FilterSourceUpdated != null)
            {
                // Stays empty when the data is not a CAD, or when the CAD has no file loader; the
                // handler is then told there are no objects.
                IEnumerable<ImportedObject> proxyObjects = Enumerable.Empty<ImportedObject>();

                if (data is CAD cad)
                {
                    //Don't update the filter when the data is same as last time.
                    if(cad.Id == this.cadId)
                    {
                        return;
                    }

                    // Stored before the loader check, so a CAD with no loader is also skipped when
                    // it arrives again.
                    this.cadId = cad.Id;

                    if (cad.FileLoader != null)
                    {
                        proxyObjects = cad.FileLoader.GetImportedObjects(false);
                    }
                }
                else
                {
                    // Non-CAD data replaces the stored Id and still raises the event, with an
                    // empty sequence.
                    this.cadId = Guid.Empty;
                }

                this.FilterSourceUpdated?.Invoke(this, new FilterSourceUpdatedEventArgs(proxyObjects));
            }
        }
        #endregion

        #region others
        /// <summary>
        /// Handles the AddConditions and RemoveConditions commands. Their value is a
        /// semicolon-separated run of name;operator;value triples, so "A;B;x;C;D;y" gives two
        /// conditions. Other property names go to the base class.
        /// </summary>
        protected override bool UpdateValueCore(UpdateValueParams updateValueParams)
        {
            if (updateValueParams.PropertyName == "AddConditions" || updateValueParams.PropertyName == "RemoveConditions")
            {
                //Given value must be split by the length of 3.
                string[] sentences = updateValueParams.PropertyValue.Split(';');
                // An empty value splits into one element and is rejected. A condition value cannot
                // itself contain a semicolon, because it would split into extra parts.
                if (sentences.Length % 3 != 0)
                {
                    throw new ArgumentException("Invalid condition data.");
                }

                //Parse given input into a condition list.
                List<Condition> conditionList = [];
                while(sentences.Length != 0)
                {
                    // The TryParse results are ignored, so unrecognized text becomes the enum's
                    // default value instead of an error.
                    Enum.TryParse(sentences[0], out PropertyName name);
                    Enum.TryParse(sentences[1], out ComparisonOperator type);
                    var value = sentences[2];
                    // Drops the consumed triple. The multiple-of-three check guarantees that
                    // indexes 0 to 2 exist on every pass and that the loop ends at zero.
                    sentences = sentences.Skip(3).ToArray();

                    conditionList.Add(new Condition(name, type, value));
                }

                if (updateValueParams.PropertyName == "AddConditions")
                {
                    // Returns true whether or not any condition actually changed, meaning only
                    // that the command was handled.
                    this.AddConditions(conditionList);
                    return true;
                }
                else if (updateValueParams.PropertyName == "RemoveConditions")
                {
                    this.RemoveConditions(conditionList);
                    return true;
                }
            }

            return base.UpdateValueCore(updateValueParams);
        }
        /// <summary>
        /// Nothing is written when there are no conditions; DeserializeCore then clears the list.
        /// </summary>
        protected override void SerializeCore(XmlElement element, Graph.SaveContext context) //Called when saving
        {
            base.SerializeCore(element, context); //Base implementation must be called

            if(!this.Conditions.Any())
            {
                return;
            }

            //Create a custom XmlElement, store all the items in this collection to inside this element and attach it to the parent element.
            var conditions = element.OwnerDocument.CreateElement("Conditions");
            // Writes one Condition child per entry with name, operator and value attributes, the
            // enums written as their names so DeserializeCore can parse them back.
            foreach (Condition condition in this.Conditions)
            {
                var conditionElement = element.OwnerDocument.CreateElement("Condition");

                conditionElement.SetAttribute("name", condition.Name.ToString());
                conditionElement.SetAttribute("operator", condition.Operator.ToString());
                conditionElement.SetAttribute("value", condition.Value);

                conditions.AppendChild(conditionElement);
            }

            element.AppendChild(conditions);
        }

        /// <summary>
        /// Uses the first child named Conditions; any other children, and elements inside it not
        /// named Condition, are ignored.
        /// </summary>
        protected override void DeserializeCore(XmlElement element, Graph.SaveContext context) //Called when opening
        {
            base.DeserializeCore(element, context); //Base implementation must be called

            //Try finding the custom element with our list.
            var conditions = element.ChildNodes.Cast<XmlNode>()
                .Where(x => x.Name.Equals("Conditions")).FirstOrDefault();

            if (conditions == null)
            {
                // A file saved with no conditions has no Conditions element, so this path restores
                // an empty list.
                this.conditions = [];
                this.RaisePropertyChanged(nameof(Conditions));
                return;
            }

            //For each Condition element, retrieve the required properties, create a Condition object and add it to the list
            var conditionElements = conditions.ChildNodes.Cast<XmlNode>()
                .Where(y => y.Name.Equals("Condition"));

            List<Condition> conditionList = [];
            foreach (XmlElement conditionEle in conditionElements)
            {
                // As in UpdateValueCore, unreadable or missing attributes fall back to the enum's
                // default value.
                Enum.TryParse(conditionEle.GetAttribute("name"), out PropertyName name);
                Enum.TryParse(conditionEle.GetAttribute("operator"), out ComparisonOperator type);
                conditionList.Add(new(name, type, conditionEle.GetAttribute("value")));
            }

            // The list is replaced directly rather than through AddConditions, so duplicates from
            // the file are kept and the node is not marked modified.
            this.conditions = conditionList;
            this.RaisePropertyChanged(nameof(Conditions));
        }
        #endregion
    }
}
