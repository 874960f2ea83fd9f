/*
 * Small WinForms helpers. One resets a combo box to its first item when it has any items. The
 * other walks a TreeView depth-first as a lazy sequence, so each node comes before its own
 * descendants.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Jalranix.ZALRERIO;

public static class ControlHelper
{

    public static void resetComboIndex(ref ComboBox cmb)
    {
        if (cmb.Items.Count > 0)
        {
            cmb.SelectedIndex = 0;
        }
    }

    public static IEnumerable<TreeNode> EnumerateAllNodes(TreeView tree)
    {
        var allChildren = tree.Nodes.Cast<TreeNode>().SelectMany(GetNodeBranch);
        return allChildren;
    }

    private static IEnumerable<TreeNode> GetNodeBranch(TreeNode node)
    {
        yield return node;
        foreach (TreeNode child in node.Nodes)
            foreach (var descendant in GetNodeBranch(child))
                yield return descendant;
    }
}
