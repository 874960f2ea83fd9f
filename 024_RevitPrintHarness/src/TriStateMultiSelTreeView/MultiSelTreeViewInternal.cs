using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Revit.PrintHarness.TriStateMultiSelTreeView
{
    #region MultSelTreeViewCheckedEventHandler

    /// <summary>
    /// Event arguments for check event of tree view.
    /// </summary>
    public class MultiSelTreeViewCheckEventArgs : System.EventArgs
    {
        private object m_CheckedLeaves = null;
        private CheckState m_CheckState = CheckState.Unchecked;

        /// <summary>
        /// The leave nodes checked. It can be a single TreeNode(not an array) if only one node is checked
        /// </summary>
        public object CheckedLeaves
        {
            // Callers must test the type. It holds a single TreeNode when one leaf changed, and
            // otherwise a collection of nodes.
            get { return m_CheckedLeaves; }
        }

        /// <summary>
        /// The state of the node checked. 
        /// May be set to Checked (if all the leaf nodes of the node are checked), Indeterminate (if 
        /// the child tree view is visible and only some of its child nodes are checked), 
        /// or Unchecked (if all the leaf nodes of the node are unchecked). 
        /// </summary>
        public CheckState CheckState
        {
            get { return m_CheckState; }
        }

        public MultiSelTreeViewCheckEventArgs(object nodes, CheckState state)
        {
            m_CheckedLeaves = nodes;
            m_CheckState = state;
        }
    }
    #endregion
    #region ViewNode

    #region Tri-StateMultiSelTreeViewNodeManager

    /// <summary>
    /// this class is used to manage the state changed node in treeview 
    /// from last check status change
    /// </summary>
    class StateChangedNodeManager
    {
        //list of the checked nodes, and it is in time order
        private List<TreeNode> m_listStateChangedLeafNodes = new List<TreeNode>();
        /// <summary>
        /// The list keeps the order of changes, and the Hashtable only answers duplicate checks.
        /// Both are exposed live, so changing one of them directly leaves the two out of step.
        /// </summary>
        public List<TreeNode> ListStateChangedLeafNodes
        {
            get { return m_listStateChangedLeafNodes; }
        }

        //dictionary of the checked nodes, and this is used to check node no-repeat
        private Hashtable m_dictStateChangeLeafNodes = new Hashtable();
        public Hashtable DictStateChangeLeafNodes
        {
            get { return m_dictStateChangeLeafNodes; }
        }


        public StateChangedNodeManager()
        {
        }

        /// <summary>
        /// clear the dictionary and the list
        /// </summary>
        public void Clear()
        {
            m_listStateChangedLeafNodes.Clear();
            m_dictStateChangeLeafNodes.Clear();
        }

        /// <summary>
        /// add a node to the Manager, make sure that no-repeated nodes are added.
        /// </summary>
        /// <param name="node">the node to be added</param>
        /// <returns>adding node success or not</returns>
        public bool Add(TreeNode node)
        {
            // Only nodes tagged with a View are tracked, so group, set and category nodes are
            // rejected. Returns false for those, for null and for a node already added.
            if (node == null
                || !(node.Tag is Autodesk.Revit.DB.View))
            {
                return false;
            }

            if (m_dictStateChangeLeafNodes.ContainsKey(node))
            {
                return false;
            }

            // Both collections are updated together to keep them in step.
            m_dictStateChangeLeafNodes.Add(node, true);
            m_listStateChangedLeafNodes.Add(node);

            return true;
        }
    }
    #endregion
    #endregion
}
