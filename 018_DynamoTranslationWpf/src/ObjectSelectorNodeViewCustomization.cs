/*
 * Shows the objects of a loaded CAD source as a checkable tree in a SelectorControl and keeps the
 * ObjectSelector node's selection set equal to the checked node IDs. A source update builds new
 * root nodes, then on the control's dispatcher swaps them in, re-checks the IDs the node had
 * selected and writes the surviving selection back. Checking or unchecking a registered node
 * reruns that collection and marks the node modified. cadId holds the source already shown, so a
 * repeat update for the same CAD is ignored, and a null CAD clears both tree and selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Dynamo.Controls;
using Dynamo.Graph.Nodes;
using Dynamo.Models;
using Dynamo.Proxy;
using Dynamo.Translation.Base;
using Dynamo.Translation.Models;
using Dynamo.ViewModels;
using Dynamo.Wpf;


namespace Dynamo.Translation.Wpf
{
    public class ObjectSelectorNodeViewCustomization : INodeViewCustomization<ObjectSelector>, IDisposable
    {
        private ObjectSelector nodeModel;
        private SelectorControl selectorControl;
        /// <summary>
        /// Bound to the control once; later updates change its contents in place and never replace
        /// the collection.
        /// </summary>
        private ObservableCollection<SelectorNode> rootSelectorNodes;
        private Guid cadId;

        public void CustomizeView(ObjectSelector model, NodeView nodeView)
        {
            nodeModel = model;
            
            selectorControl = new SelectorControl();
            nodeView.ContentGrid.Children.Add(selectorControl);

            rootSelectorNodes = new ObservableCollection<SelectorNode>();
            selectorControl.SetRootNode(rootSelectorNodes);

            model.SelectorSourceUpdated += OnSelectorSourceUpdated;
            model.OnNodeModified(true);
        }

        public void Dispose()
        {
            nodeModel.SelectorSourceUpdated -= OnSelectorSourceUpdated;
        }

        private void ClearSelectorControl()
        {
            // Handlers are removed from each root before clearing, so discarded nodes stop
            // changing the selection.
            rootSelectorNodes.ToList().ForEach(n => n.UnregisterEventHandler(OnNodePropertyChanged));
            rootSelectorNodes.ToList().ForEach(n => n.RemoveAllChildren());
            rootSelectorNodes.Clear();
        }

        private void OnSelectorSourceUpdated(ObjectSelector sender, SelectorSourceUpdatedEventArgs e)
        {
            if (e.cad is null)
            {
                selectorControl.Dispatcher.BeginInvoke(() =>
                {
                    ClearSelectorControl();
                    nodeModel.SetSelectionSet(Array.Empty<string>());
                });
                // Resetting the id makes the next non-null source rebuild even if it has the Id
                // shown before the clear.
                cadId = Guid.Empty;
                return;
            }
           
            // The same CAD again leaves the tree and the user's checks untouched.
            if (e.cad.Id == cadId)
            {
                return;
            }
            cadId = e.cad.Id;
            
            IEnumerable<SelectorNode> temporaryList = ConvertToSelectorNodes(e.cad);
            temporaryList.ToList().ForEach(n => n.RegisterEventHandler(OnNodePropertyChanged));

            selectorControl.Dispatcher.BeginInvoke(() =>
            {
                // Read before the tree is replaced so checks survive a rebuild; IDs missing from
                // the new tree drop out when the selection is written back, e.g. {L1, X} with only
                // L1 present becomes {L1}.
                IEnumerable<string> selectedItemIds = nodeModel.SelectedObjectIds;
                ClearSelectorControl();
                
                foreach (SelectorNode n in temporaryList)
                {
                    rootSelectorNodes.Add(n);
                }
                MarkItemSelection(selectedItemIds);
                nodeModel.SetSelectionSet(GetSelectedItemIds());
            });
        }

        /// <summary>
        /// Splits objects into layers, parts, assemblies and the rest. With no layers it returns a
        /// flat list of the rest, minus render styles. Otherwise each layer becomes a root whose
        /// children are its listed non-definition items plus every Instance whose child object has
        /// that layer's Id among its LayerId values. Parts and assemblies are not shown in either
        /// case.
        /// </summary>
        private static IEnumerable<SelectorNode> ConvertToSelectorNodes(CAD cad)
        {
            if (cad is null)
            {
                return Enumerable.Empty<SelectorNode>();
            }

            List<SelectorNode> nodeList = new List<SelectorNode>();

            IEnumerable<ImportedObject> allObjects = cad.GetObjects(false);
            List<Layer> layers = allObjects.OfType<Layer>().ToList();
            List<Part> parts = allObjects.OfType<Part>().ToList();
            List<Assembly> assemblies = allObjects.OfType<Assembly>().ToList();
            List<ImportedObject> remainingObjects = allObjects.Except(layers).Except(parts).Except(assemblies).ToList();

            if (! layers.Any())
            {
                return remainingObjects.Where(item => item is not RenderStyle)
                    .Select(item => new SelectorNode(item.Id, item.ToString())).ToList();
            }

            foreach (Layer layer in layers)
            {
                SelectorNode layerNode = new SelectorNode(layer.Id, layer.ToString());
                nodeList.Add(layerNode);
                foreach (string itemId in layer.ItemIds)
                {
                    // Linear search per listed item id; ids with no matching object are skipped.
                    ImportedObject n = remainingObjects.FirstOrDefault(n => n.Id == itemId);
                    
                    if (n is not null && !n.IsDefinition)
                    {
                        SelectorNode itemNode = new SelectorNode(itemId, n.ToString());
                        layerNode.AddChildNode(itemNode);
                    }
                }
                // An instance can fall under several layers or also be a listed item, so the same
                // Id may appear in several places.
                foreach (Instance instanceParent in remainingObjects.OfType<Instance>().Where(x => cad.FileLoader.GetObjectFromIds(x.ChildId, true).GetPropertyValues(PropertyName.LayerId).Contains(layer.Id)))
                {
                    SelectorNode instanceNode = new SelectorNode(instanceParent.Id, instanceParent.ToString());
                    layerNode.AddChildNode(instanceNode);
                }
            }

            return nodeList;
        }

        private IEnumerable<string> GetSelectedItemIds()
        {
            List<string> selectedItemIds = new List<string>();
            foreach (SelectorNode n in rootSelectorNodes)
            {
                GetSelectedItemIds(n, selectedItemIds);
            }
            // Distinct removes the repeats that arise when one Id sits under several layers.
            return selectedItemIds.Distinct().ToList();
        }

        private void GetSelectedItemIds(SelectorNode node, List<string> selectedItemIds)
        {
            // Only a true IsChecked counts; false and null are both left out.
            if (node.IsChecked == true)
            {
                selectedItemIds.Add(node.Id);
            }
            foreach (SelectorNode n in node.Children)
            {
                GetSelectedItemIds(n, selectedItemIds);
            }
        }

        private void MarkItemSelection(IEnumerable<string> selectedItemIds)
        {
            foreach (SelectorNode n in rootSelectorNodes)
            {
                MarkItemSelection(n, selectedItemIds);
            }
        }

        private void MarkItemSelection(SelectorNode node, IEnumerable<string> selectedItemIds)
        {
            // Checks each node whose Id is in the list and unchecks every other, walking the whole
            // subtree.
            node.SetIsCheckedInternal(selectedItemIds.Contains(node.Id));
            foreach (SelectorNode n in node.Children)
            {
                MarkItemSelection(n, selectedItemIds);
            }
        }

        private void OnNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes matter; the selection set is rebuilt from the whole tree, not
            // just the sender.
            if (e.PropertyName.Equals("IsChecked"))
            {
                nodeModel.SetSelectionSet(GetSelectedItemIds());
                nodeModel.OnNodeModified(true);
            }
        }
    }
}
