/*
 * Puts a ConditionList inside an ObjectFilter node's view and keeps the two in step. User edits go
 * out as UpdateModelValueCommand commands run through the Dynamo view model, named "AddConditions"
 * or "RemoveConditions" with a semicolon-joined payload. A Conditions property change on the node
 * reloads the list from the node. When the node reports new source objects, their property values
 * are merged into one value set per property and handed to the control on its dispatcher thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Dynamo.Controls;
using Dynamo.Graph.Nodes;
using Dynamo.ViewModels;
using Dynamo.Models;
using Dynamo.Proxy;
using Dynamo.Translation.Base;
using Dynamo.Translation.Models;
using Dynamo.Wpf;

namespace Dynamo.Translation.Wpf
{
    public class ObjectFilterNodeViewCustomization : INodeViewCustomization<ObjectFilter>, IDisposable
    {
        private ObjectFilter nodeModel;
        private ConditionList conditionList;
        private WorkspaceViewModel workspaceViewModel;

        public void CustomizeView(ObjectFilter model, NodeView nodeView)
        {
            // The handler is attached here, but it can only fire on user input, after
            // workspaceViewModel is set below.
            conditionList = new ConditionList();
            conditionList.ConditionChanged += OnConditionChanged;
            nodeView.ContentGrid.Children.Add(conditionList);

            nodeModel = model;
            nodeModel.FilterSourceUpdated += OnFilterSourceUpdated;
            nodeModel.PropertyChanged += OnNodePropertyChanged;
            workspaceViewModel = nodeView.ViewModel.WorkspaceViewModel;
            conditionList.UpdateConditionList(nodeModel.Conditions);
            model.OnNodeModified(true);
        }
        public void Dispose()
        {
            nodeModel.FilterSourceUpdated -= OnFilterSourceUpdated;
        }

        private void OnConditionChanged(ConditionList sender, ConditionChangedEventArgs e)
        {
            if (e.Added.Any())
            {
                // Each condition yields three fields and all are joined with ';', so name N,
                // operator O and value V give "N;O;V", and two conditions give six fields; a
                // reader must take them in groups of three.
                string serialConditions = string.Join(";", e.Added.Select(x => $"{x.Name.ToString()};{x.Operator.ToString()};{x.Value}"));
                // The node's GUID names the target; the first argument is left as Guid.Empty.
                DynamoModel.UpdateModelValueCommand command = new DynamoModel.UpdateModelValueCommand(Guid.Empty, nodeModel.GUID, "AddConditions", serialConditions);
                workspaceViewModel.DynamoViewModel.ExecuteCommand(command);
            }

            if (e.Removed.Any())
            {
                string serialConditions = string.Join(";", e.Removed.Select(x => $"{x.Name.ToString()};{x.Operator.ToString()};{x.Value}"));
                DynamoModel.UpdateModelValueCommand command = new DynamoModel.UpdateModelValueCommand(Guid.Empty, nodeModel.GUID, "RemoveConditions", serialConditions);
                workspaceViewModel.DynamoViewModel.ExecuteCommand(command);
            }
        }

        private void OnFilterSourceUpdated(ObjectFilter sender, FilterSourceUpdatedEventArgs e)
        {
            // The None key is seeded with one empty string, so the control always has a "no
            // property" entry that SetData and the value lookup can index.
            Dictionary<PropertyName, ISet<string>> propertyValueSets = new Dictionary<PropertyName, ISet<string>>()
            {
                { PropertyName.None, new HashSet<string>(new [] { string.Empty }) }
            };

            foreach (ImportedObject n in e.Objects)
            {
                foreach (KeyValuePair<PropertyName, ISet<string>> kvp in n.GetProperties())
                {
                    // The first set found for a key is stored, and later ones are unioned into it,
                    // e.g. {a,b} then {b,c} gives {a,b,c}.
                    if (propertyValueSets.TryGetValue(kvp.Key, out ISet<string> values))
                    {
                        values.UnionWith(kvp.Value);
                    }
                    else
                    {
                        propertyValueSets[kvp.Key] = kvp.Value;
                    }
                }
            }

            // Re-typed to IEnumerable values, the shape SetData takes.
            Dictionary<PropertyName, IEnumerable<string>> propertyLists = propertyValueSets.Select((kvp) =>
            {
                return new KeyValuePair<PropertyName, IEnumerable<string>>(kvp.Key, kvp.Value);
            }).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            // SetData changes WPF controls, so it is queued on the thread that owns the control.
            conditionList.Dispatcher.BeginInvoke(() =>
            {
                conditionList.SetData(propertyLists);
            });
        }

        private void OnNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change reported under the name "Conditions" refreshes the shown list from the
            // node.
            if (e.PropertyName.Equals("Conditions"))
            {
                conditionList.UpdateConditionList(nodeModel.Conditions);
            }
        }
    }
}
