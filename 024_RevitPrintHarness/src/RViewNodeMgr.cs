using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Revit.PrintHarness.TriStateMultiSelTreeView;

using View = Autodesk.Revit.DB.View;

namespace Revit.PrintHarness
{
    #region RViewNode

    /// <summary>
    /// RViewNode inherits TreeNode class in System.Windows.Forms namespace, 
    /// and is modified in purpose to make sure that child nodes can be sorted alphabetically.
    /// </summary>
    public class RViewNode : TreeNode
    {
        // Fields and Properties

        // the comparer used in the node to decide the order of children.
        private IComparer<RViewNode> m_comparer = null;
        /// <summary>
        /// Falls back to a RViewNodeComparer on first read. Assigning null is ignored, so the
        /// property never returns null.
        /// </summary>
        internal IComparer<RViewNode> Comparer
        {
            get
            {
                if (m_comparer == null)
                {
                    m_comparer = new RViewNodeComparer();
                }
                return m_comparer;
            }
            set
            {
                if (value != null)
                {
                    m_comparer = value;
                }
            }
        }

        /// <summary>
        /// Returns the tagged View for view and sheet nodes, since a ViewSheet is a View. Group
        /// nodes under 'Views' carry a ViewType, set nodes carry a ViewSheetSet and the three
        /// category nodes have no tag, so all of those return null.
        /// </summary>
        public View SelectedView
        {
            get
            {
                if (Tag is View)
                    return Tag as View;

                return null;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">the node name shown in the Print&Publish dialog</param>
        private RViewNode(string text) : base(text) 
        {

        }

        /// <summary>
        /// a Create function used to construct a RViewNode, by passing the text name 
        /// directly.
        /// </summary>
        /// <param name="text">the node name</param>
        /// <returns>the created node</returns>
        public static RViewNode Create(string text)
        {
            // A null name gives no node rather than an exception. AddChildSortly skips null
            // children.
            if (text == null)
            {
                return null;
            }
            RViewNode node = new RViewNode(text);
            return node;
        }

        /// <summary>
        /// a Create function used to construct a RViewNode for views in the 'Views'
        /// catetory, via a View.
        /// </summary>
        /// <param name="view">the view</param>
        /// <returns>the created node</returns>
        public static RViewNode Create(View view)
        {
            if (view == null)
            {
                return null;
            }

            // Sheets go through the ViewSheet overload, so their text is the sheet full name
            // rather than the bare view name.
            ViewSheet sh = view as ViewSheet;

            if (sh != null)
                return Create(sh);

            RViewNode node = new RViewNode(view.Name);
            
            node.Tag = view;
            return node;
        }

        /// <summary>
        /// a Create function used to construct a RViewNode for sheets, via a ViewSheet.
        /// </summary>
        /// <param name="sheet">the view sheet</param>
        /// <returns>the created node</returns>
        public static RViewNode Create(ViewSheet sheet)
        {
            if (sheet == null)
            {
                return null;
            }
            RViewNode node = new RViewNode(PHStarterEntry.ViewResString.SheetFullName(sheet));
            node.Tag = sheet;
            return node;
        }

        /// <summary>
        /// a Create function used to construct a RViewNode for sets, via a ViewSheetSet.
        /// </summary>
        /// <param name="set">the view sheet set</param>
        /// <returns>the created node</returns>
        public static RViewNode Create(ViewSheetSet set)
        {
            if (set == null)
            {
                return null;
            }
            RViewNode node = new RViewNode(set.Name);
            node.Tag = set;
            return node;
        }

        /// <summary>
        /// displayed string of nodes
        /// </summary>
        public override string ToString()
        {
            // A view under a set node is shown as 'SetName / view full name', so the same view
            // reached through two sets can be told apart in the order list. CreatePHL writes this
            // text out, and RViewNodeStringComparer sorts on it.
            if (Tag is View)
            {
                if (this.Parent != null 
                    && this.Parent.Tag is ViewSheetSet)
                {
                    return (this.Parent.Tag as ViewSheetSet).Name + " / "
                        + PHStarterEntry.ViewResString.ViewFullName(this.Tag as View);
                }
                return PHStarterEntry.ViewResString.ViewFullName(this.Tag as View);
            }

            // Group, set and category nodes show their plain Text.
            return this.Text;
        }

        /// <summary>
        /// add a new child at the end of the children
        /// </summary>
        /// <param name="child">the new child to be added</param>
        public void AddChildSortly(RViewNode child)
        {
            // Null children are ignored. The child is only appended here; the order is set
            // afterwards by SortAllChildren.
            if (child == null)
            {
                return;
            }

            int index = Nodes.Count;
            this.Nodes.Add(child);
            this.Nodes[index] = child;
        }

        // The TriStateMultiSelTreeView containing this node, null if no tree view is containing.
         public TriStateMultiSelTreeView.TriStateMultiSelTreeView TriStateMultiSelTreeView
         {
             get { return TreeView as TriStateMultiSelTreeView.TriStateMultiSelTreeView; }
         }

        /// <summary>
        /// Check/uncheck the node
        /// </summary>
        /// <param name="check">whether to check</param>
        public void Check(bool check)
        {
            // Does nothing while the node is not inside a TriStateMultiSelTreeView.
            if (TriStateMultiSelTreeView != null)
                TriStateMultiSelTreeView.CheckNode(this, check);
        }

        /// <summary>
        /// used to sort all children of this node.
        /// </summary>
        public void SortAllChildren()
        {
            // Children are sorted depth first. Every child must be an RViewNode, or the casts in
            // the loops throw.
            if (Nodes.Count > 0)
            {
                foreach(RViewNode child in Nodes)
                {
                    child.SortAllChildren();
                }

                // TreeNodeCollection has no sort of its own, so the children are copied out,
                // sorted, cleared and added back.
                List<RViewNode> childList = new List<RViewNode>();
                foreach(RViewNode child in Nodes)
                {
                    childList.Add(child);
                }

                // sort the child list
                childList.Sort(new Comparison<RViewNode>((node1, node2) =>
                    {
                        // This is plain case-insensitive ordinal order on Text, not the
                        // numeric-tail order of RViewNodeComparer. Here 'Sheet 10' sorts before
                        // 'Sheet 2'.
                        return string.Compare(node1.Text, node2.Text, StringComparison.OrdinalIgnoreCase);
                    }));

                // clear child nodes
                Nodes.Clear();
                        
                // add back in order
                Nodes.AddRange(childList.ToArray());
            }
        }
    }
    #endregion

    /// <summary>
    /// To compare two Revit node, this class offered a comparison to let strings with bigger
    /// numbers on the tail of a string appear later.
    /// </summary>
    class RViewNodeComparer : IComparer<RViewNode>
    {
        /// <summary>
        /// The node Text is the sort key. A null node compares as an empty string.
        /// </summary>
        protected virtual string GetCompareString(RViewNode node)
        {
            if(node != null)
            {
                return node.Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Compare two RViewNodes.
        /// </summary>
        /// <params>The two nodes to compare</params>
        /// <returns>positive, if nodeX>nodeY; 0, if nodeX=nodeY; negative, if nodeX<nodeY</returns>
        public int Compare(RViewNode nodeX, RViewNode nodeY)
        {
            string strX =  GetCompareString(nodeX);
            string strY = GetCompareString(nodeY);

            try
            {
                //  In this method we try to find the longest same prefix.
                //	Then get the number tails of the two string, and compare them.
                //	A string with a bigger number on the tail will appear later
                //	in order. When there is no number on the end, it appears earlier,
                //	the same as the comparison of ordinary strings. 
                //	The main reason we introduced this method is that, we need to 
                //	fix a problem that a sheet titled '11' will appear later than the sheet titled 
                //	'10', while '11' is actually before '2'.

                //The longest same prefix is xIndex long
                int xIndex;
                int yIndex;
                // The prefix scan also stops at the first digit even when both strings share it,
                // so a number is always compared whole. Example: 'A10' and 'A11' stop at index 1,
                // and then 10 and 11 are compared.
                for (xIndex = 0, yIndex = 0; xIndex < strX.Length && yIndex < strY.Length; xIndex++, yIndex++)
                {
                    //check the stop point of the same prefix
                    if (strX[xIndex] != strY[yIndex] || Char.IsDigit(strX[xIndex]))
                    {
                        break;
                    }
                }

                // One string ran out inside the common prefix, so the shorter one sorts first.
                // 'Level' against 'Level A' gives 5 - 7 = -2. Equal strings without digits give 0.
                if (strX.Length <= xIndex || strY.Length <= yIndex)
                {
                    return strX.Length - strY.Length;
                }

                //if there is a number behind the prefix
                if (Char.IsDigit(strX[xIndex]) && Char.IsDigit(strY[yIndex]))
                {
                    //find the number length in strX
                    int lenNumX;
                    // This is the length of the digit run from the stop point, e.g. 2 for the '10'
                    // in 'Sheet 10'.
                    for (lenNumX = 0; xIndex + lenNumX < strX.Length && Char.IsDigit(strX[xIndex + lenNumX]); lenNumX++) ;

                    //find the number length in strY
                    int lenNumY;
                    for (lenNumY = 0; yIndex + lenNumY < strY.Length && Char.IsDigit(strY[yIndex + lenNumY]); lenNumY++) ;

                    //get the number string
                    long numberX, numberY;
                    // Example: 'Sheet 2' against 'Sheet 10' reads 2 and 10 and returns -8, so
                    // 'Sheet 2' comes first. Runs that do not parse as a long, and equal numbers
                    // such as '01' and '1', fall through to the plain comparison.
                    if (Int64.TryParse(strX.Substring(xIndex, lenNumX), out numberX)
                        && Int64.TryParse(strY.Substring(yIndex, lenNumY), out numberY)
                        && numberX != numberY)
                    {
                        return (int)(numberX - numberY);
                    }
                    //else, if doesn't exist a number id, or the two ids' numbers are equal, 
                }//end if of if (Char.IsDigit(strX[xIndex]) && Char.IsDigit(strY[yIndex]))

                //else, compare using the normal method
                return string.Compare(strX, strY, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any failure during the scan falls back to the plain case-insensitive comparison.
                return string.Compare(strX, strY, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    /// To compare two Revit node, this class offered a comparison to let strings with bigger
    /// numbers on the tail of a string appear later.
    /// </summary>
    class RViewNodeStringComparer : RViewNodeComparer
    {
        /// <summary>
        /// Sorts by the displayed label, so set members labelled 'SetName / ...' group by set name
        /// first.
        /// </summary>
        protected override string GetCompareString(RViewNode node)
        {
            if (node != null)
            {
                return node.ToString();
            }
            return string.Empty;
        }
    }

    #region RViewNodeMgr
    /// <summary>
    /// RViewNodeMgr is used to initialize the views we want to print into the tree view nodes,
    /// and to manage the nodes later.
    /// </summary>
    public class RViewNodeMgr
    {
        //the node of 'Views' catetories
        RViewNode m_viewsNode;

        public RViewNode ViewsNode
        {
            get { return m_viewsNode; }
        }

        //the node of 'Sheets' catetories
        RViewNode m_sheetsNode;

        public RViewNode SheetsNode
        {
            get { return m_sheetsNode; }
        }

        //the node of 'Sets' catetories
        RViewNode m_setsNode;

        public RViewNode SetsNode
        {
            get { return m_setsNode; }
        }

        /// <summary>
        /// StopInit sets this flag and nothing in this class clears it. After that, every later
        /// RetrieveViews call with a non-empty list returns at its first item.
        /// </summary>
        bool m_stopInit = false;


        //call this to stop update ViewNodeManager.
        public void StopInit()
        {
            m_stopInit = true;
        }

        /// <summary>
        /// sort all nodes in the tree view.
        /// </summary>
        private void SortSubNodesInTreeView()
        {
            // Requires Initialize to have run first; the three category nodes are null before
            // that.
            ViewsNode.SortAllChildren();
            SheetsNode.SortAllChildren();
            SetsNode.SortAllChildren();
        }

        /// <summary>
        /// Initialize view nodes, including three main nodes: 'views', 'sheets', and 'sets'.
        /// </summary>
        public void Initialize(List<ViewSheetInfo> allViews)
        {
            //create the three main nodes
            m_viewsNode = RViewNode.Create(PHStarterEntry.ViewResString.Views);
            m_sheetsNode = RViewNode.Create(PHStarterEntry.ViewResString.Sheets);
            m_setsNode = RViewNode.Create(PHStarterEntry.ViewResString.Sets);
        }

        public void RetrieveViews(List<ViewSheetInfo> allViews)
        {
            // The category nodes must already exist, so Initialize must run first. They are
            // emptied so that a repeated call rebuilds the tree from allViews instead of appending
            // to it.
            m_viewsNode.Nodes.Clear();
            m_sheetsNode.Nodes.Clear();
            m_setsNode.Nodes.Clear();
            
            // Set nodes are keyed by set name. Two different sets with the same name share one
            // node, tagged with whichever set came first.
            Dictionary<string, RViewNode> dictNameNode = 
                new Dictionary<string, RViewNode>();
            
            //add the two names views
            foreach (ViewSheetInfo view in allViews)
            {
                // Stopping here leaves the tree partly filled and skips the final sort.
                if (m_stopInit)
                {
                    return;
                }

                // Each entry lands under exactly one category. Entries with a set go only under
                // 'Sets'; the others go under 'Sheets' or 'Views'.
                if (view.BelongSet == null) // this view or sheet is not in a set
                {
                    View v = view.ViewItem;
                    ViewSheet sh = v as ViewSheet;
                    if (sh != null)
                    {
                        RViewNode sheetNode = RViewNode.Create(sh);
                        m_sheetsNode.AddChildSortly(sheetNode);
                    }
                    else
                    {
                        //  A view cannot be directly used as a node, the node 
                        //  implemented in RViewNode class should also include the
                        //  management of its sub-sheets created for it. Therefore, 
                        //  what is in the node is still the view itself, while its
                        //  display name is changed to the category name.

                        //get the View display name
                        string name = PHStarterEntry.ViewResString.ViewGroup(v);

                        //check if there is already a node with a same displayed name
                        RViewNode viewNode = null;
                        // Group nodes are matched by exact, case-sensitive Text through a linear
                        // scan of the existing groups.
                        foreach (RViewNode nod in m_viewsNode.Nodes)
                        {
                            if (name.Equals(nod.Text))
                            {
                                viewNode = nod;
                                break;
                            }
                        }

                        //if there is not, create a new node
                        if (viewNode == null)
                        {
                            viewNode = RViewNode.Create(name);
                            //use the viewtype as the tag of the node, this is used in
                            //printing views using Place Holder sheet.
                            viewNode.Tag = v.ViewType;
                            m_viewsNode.AddChildSortly(viewNode);
                        }

                        // The view node itself keeps the View as its tag, so SelectedView and
                        // CreatePHL can see it. Only the group node carries the ViewType.
                        RViewNode viewPrtNode = RViewNode.Create(v);
                        viewNode.AddChildSortly(viewPrtNode);
                    }
                }
                else  // this view or sheet is in a set
                {
                    ViewSheetSet set = view.BelongSet;

                    //get the set name
                    string name = set.Name;

                    if (!dictNameNode.ContainsKey(name))
                    {
                        RViewNode setNode = RViewNode.Create(set);
                        m_setsNode.AddChildSortly(setNode);
                        dictNameNode.Add(name, setNode);
                    }

                    //Add a view item under its set
                    RViewNode node = RViewNode.Create(view.ViewItem);
                    // A null ViewItem yields a null node, which AddChildSortly ignores. The set
                    // node created above then stays empty.
                    dictNameNode[name].AddChildSortly(node);
                }
            }

            // Sorting runs once after all nodes are added, not on each insertion.
            SortSubNodesInTreeView();
        }
    }
    #endregion
}
