using System.Collections.Generic;
using System.Windows.Forms;

namespace Revit.PrintHarness.TriStateMultiSelTreeView
{
    /// <summary>
    /// Check state of a node: Checked when all its leaves are checked, Indeterminate when some are.
    /// </summary>
    public enum CheckState
    {
        Unchecked,
        Checked,
        Indeterminate
    }

    public delegate void MultiCheckStateChangedEventHander(object sender, MultiSelTreeViewCheckEventArgs e);

    /// <summary>
    /// A tree of check boxes where checking a node checks its whole subtree and a parent shows
    /// whether all, some or none of its leaves are checked. After each check by the user (mouse or
    /// Space key) it reports the view leaves that changed: as a List&lt;TreeNode&gt; in change order
    /// when they were checked, as a Hashtable keyed by node when they were unchecked. A check made
    /// by code through CheckNode reports nothing; its caller updates the order list itself.
    /// </summary>
    public class TriStateMultiSelTreeView : TreeView
    {
        private readonly StateChangedNodeManager m_changedNodes = new StateChangedNodeManager();
        private readonly Dictionary<TreeNode, CheckState> m_states = new Dictionary<TreeNode, CheckState>();

        public event MultiCheckStateChangedEventHander OnMultiCheckStateChanged;

        public TriStateMultiSelTreeView()
        {
            CheckBoxes = true;
        }

        public CheckState GetCheckState(TreeNode node)
        {
            CheckState state;
            return m_states.TryGetValue(node, out state) ? state : CheckState.Unchecked;
        }

        /// <summary>Checks or unchecks the node with its subtree and updates its parents.</summary>
        public void CheckNode(TreeNode node, bool check)
        {
            m_changedNodes.Clear();
            CheckState state = check ? CheckState.Checked : CheckState.Unchecked;
            SetSubtree(node, state);
            for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                SetState(parent, StateOfChildren(parent));
            }
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            // Only the user's clicks and Space key (ByMouse, ByKeyboard) are reported; ticks set
            // by code, here and through CheckNode, come back as TreeViewAction.Unknown.
            if (e.Action != TreeViewAction.Unknown)
            {
                CheckNode(e.Node, e.Node.Checked);
                if (OnMultiCheckStateChanged != null)
                {
                    CheckState state = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
                    object leaves = e.Node.Checked ? (object)m_changedNodes.ListStateChangedLeafNodes : m_changedNodes.DictStateChangeLeafNodes;
                    OnMultiCheckStateChanged(this, new MultiSelTreeViewCheckEventArgs(leaves, state));
                }
            }
        }

        private void SetSubtree(TreeNode node, CheckState state)
        {
            if (GetCheckState(node) != state)
            {
                m_changedNodes.Add(node);
            }
            SetState(node, state);
            foreach (TreeNode child in node.Nodes)
            {
                SetSubtree(child, state);
            }
        }

        private CheckState StateOfChildren(TreeNode node)
        {
            bool anyChecked = false, anyUnchecked = false;
            foreach (TreeNode child in node.Nodes)
            {
                CheckState state = GetCheckState(child);
                anyChecked |= state != CheckState.Unchecked;
                anyUnchecked |= state != CheckState.Checked;
            }
            return anyChecked ? (anyUnchecked ? CheckState.Indeterminate : CheckState.Checked) : CheckState.Unchecked;
        }

        private void SetState(TreeNode node, CheckState state)
        {
            m_states[node] = state;
            if (node.Checked != (state == CheckState.Checked))
            {
                node.Checked = state == CheckState.Checked;
            }
        }
    }
}
