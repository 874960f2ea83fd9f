using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;

using Revit.PrintHarness.PHUtility;
using System.Security;

using View = Autodesk.Revit.DB.View;

namespace Revit.PrintHarness
{
    /// <summary>
    /// This class implemented a control of listbox, in which user can select 
    /// revit views and sheets to print out, and reorder any of those elements.
    /// </summary>
    public partial class RViewOrderList : UserControl
    {
        // Used to identify the current order.
        public bool m_isAlphabeticallyOrdered = false;

        /// <summary>
        /// Raised after DeleteSelectedItems and DeleteAllItems. Deletions requested through
        /// UpdateItems raise it only when every item is removed.
        /// </summary>
        public event EventHandler OnViewsDeleted;

        #region Constructors

        public RViewOrderList()
        {
            InitializeComponent();

            listBoxOrder.Items.Clear();

            btnDelete.ToolTipMsg = PHUIResources.TipMsgDelete;
            btnDown.ToolTipMsg = PHUIResources.TipMsgDown;
            btnUp.ToolTipMsg = PHUIResources.TipMsgUp;
            btnSort.ToolTipMsg = PHUIResources.TipMsgSort;
        }

        #endregion

        #region Properties

        /// <summary>
        /// identify if there are views added into the listbox
        /// </summary>
        public bool HasItem 
        {
            get
            {
                return listBoxOrder.Items.Count > 0;
            }
        }

        //the selected items in this listbox, in the order they are in the list.
        //it is used for genarating the pdf printer event later.
        public List<RViewNode> Items
        {
            get
            {
                //get all selected objects
                List<RViewNode> items = new List<RViewNode>();
                // Every item is cast to RViewNode, so only RViewNode items may be added. The
                // result is a fresh copy in display order.
                foreach (RViewNode item in listBoxOrder.Items)
                {
                    items.Add(item);
                }

                return items;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Update items in the listbox, nodes will be added, deleted or reordered, depending
        /// on the 'toAdd' parameter.
        /// </summary>
        /// <param name="nodes">The nodes to be added or deleted</param>
        /// <param name="toAdd">True: add nodes; False: delete nodes</param>
        public void UpdateItems(object nodes, bool toAdd)
        {
            try
            {
                listBoxOrder.BeginUpdate();

                if (toAdd)
                {
                    // Adding expects a List<TreeNode>; any other type, or an empty list, changes
                    // nothing. No duplicate check is made, so a node already listed is added
                    // again.
                    List<TreeNode> nodeList = nodes as List<TreeNode>;
                    if (nodeList == null || nodeList.Count == 0)
                    {
                        // Returning inside try still runs the finally block, which balances
                        // BeginUpdate.
                        return;
                    }
                    listBoxOrder.Items.AddRange(nodeList.ToArray());
                    // Appended items break any alphabetical order, so the next sort has to run in
                    // full.
                    m_isAlphabeticallyOrdered = false;
                }
                else
                {
                    // Deleting expects a Hashtable whose keys are the list items. The selection is
                    // not reset on this path.
                    Hashtable nodeDict = nodes as Hashtable;
                    if (nodeDict == null)
                    {
                        return;
                    }
                    InternalDeleteItems(nodeDict, false);
                }
            }
            finally
            {
                // Keeps one item selected whenever the list is not empty, so the reorder buttons
                // have a target.
                if (listBoxOrder.Items.Count > 0 && listBoxOrder.SelectedIndices.Count <= 0)
                {
                    listBoxOrder.SelectedIndex = 0;
                }

                listBoxOrder.EndUpdate();

                // Update the enabling state of buttons
                ValidateReorderButtons();
            }
        }

        /// <summary>
        /// Select all the items in the list box
        /// </summary>
        public void SelectAll()
        {
            listBoxOrder.BeginUpdate();
            // Detached so that selecting each item does not refresh the buttons once per item.
            // They are refreshed once below.
            listBoxOrder.SelectedIndexChanged -= listBoxOrder_SelectedIndexChanged;

            listBoxOrder.SelectedItems.Clear();
            for (int i = 0, c = listBoxOrder.Items.Count; i < c; i++)
            {
                listBoxOrder.SelectedItems.Add(listBoxOrder.Items[i]);
            }

            listBoxOrder.SelectedIndexChanged += listBoxOrder_SelectedIndexChanged;
            listBoxOrder.EndUpdate();

            ValidateReorderButtons();
        }

        /// <summary>
        /// Delete the selected items from listbox.
        /// </summary>
        public void DeleteSelectedItems()
        {
            //check if there is anything to delete.
            if (listBoxOrder.SelectedIndices.Count == 0)
            {
                return;
            }

            //collect item nodes to be deleted
            Hashtable nodeDict = new Hashtable();
            // The keys are collected first because SelectedItems changes while items are being
            // removed.
            foreach (Object obj in listBoxOrder.SelectedItems)
            {
                nodeDict.Add(obj, false);
            }

            //delete the nodes
            listBoxOrder.BeginUpdate();

            // uncheck the deleting nodes in ViewTree
            foreach (Object obj in listBoxOrder.SelectedItems)
            {
                // Tree nodes are unchecked while their items are still in the list and still
                // selected.
                RViewNode node = obj as RViewNode;
                if (node != null)
                {
                    node.Check(false);
                }
            }

            InternalDeleteItems(nodeDict, true);

            // Update the enabling state of buttons
            listBoxOrder.EndUpdate();

            ValidateReorderButtons();

            if (OnViewsDeleted != null)
            {
                OnViewsDeleted(this, EventArgs.Empty);
            }
        }

        private void InternalDeleteItems(Hashtable nodeDict, bool resetSelection)
        {
            if (nodeDict.Count == 0)
            {
                return;
            }
            // Only the counts are compared. A match goes through DeleteAllItems, which also
            // unchecks every tree node and raises OnViewsDeleted.
            if (nodeDict.Count == listBoxOrder.Items.Count)
            {
                DeleteAllItems();
                return;
            }

            // The min selectedIndex after deletion.
            int selectIndex = listBoxOrder.Items.Count - 1;

            //to optimize the deletion method
            if (nodeDict.Count > 100)
            {
                // With more than 100 items to delete, the list is rebuilt once from a copy instead
                // of removing rows from the ListBox one at a time.
                ArrayList childNodes = new ArrayList(listBoxOrder.Items);
                // Walking backwards keeps the remaining indices valid after each removal.
                for (int id = listBoxOrder.Items.Count - 1; id >= 0; id--)
                {
                    if (nodeDict.ContainsKey(childNodes[id]))
                    {
                        childNodes.RemoveAt(id);
                        selectIndex = Math.Min(id, selectIndex);
                    }
                }

                listBoxOrder.Items.Clear();
                listBoxOrder.Items.AddRange(childNodes.ToArray());
            }
            else
            {
                for (int id = listBoxOrder.Items.Count - 1; id >= 0; id--)
                {
                    if (nodeDict.ContainsKey(listBoxOrder.Items[id]))
                    {
                        listBoxOrder.Items.RemoveAt(id);
                        selectIndex = Math.Min(id, selectIndex);
                    }
                }
            }

            if (resetSelection)
            {
                // selectIndex is the lowest removed index, so the item that slid into the first
                // gap gets selected. Example: with 6 items, deleting 2 and 4 selects the former
                // item 3 at index 2. Deleting 3 and 4 out of 5 leaves 3 items, so the selection
                // wraps to 0.
                if (selectIndex >= listBoxOrder.Items.Count)
                {
                    selectIndex = 0;
                }
                if (selectIndex >= 0 && selectIndex < listBoxOrder.Items.Count)
                {
                    listBoxOrder.SelectedIndex = selectIndex;
                }
            }
        }

        /// <summary>
        /// Delete all nodes in the listbox 
        /// </summary>
        public void DeleteAllItems()
        {
            listBoxOrder.BeginUpdate();

            // uncheck the deleting nodes in ViewTree
            for (int id = listBoxOrder.Items.Count - 1; id >= 0; id--)
            {
                // Tree nodes are unchecked before the items are cleared, because afterwards the
                // list no longer holds them.
                RViewNode node = listBoxOrder.Items[id] as RViewNode;
                if (node != null)
                {
                    node.Check(false);
                }
            }

            // delete all items
            listBoxOrder.Items.Clear();

            // Update the enabling state of buttons
            listBoxOrder.EndUpdate();
            ValidateReorderButtons();


            if (OnViewsDeleted != null)
            {
                OnViewsDeleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Used to update listbox location after change of the printharness dialog size.
        /// </summary>
        /// <param name="size">new size</param>
        /// <param name="location">new location</param>
        public void ResetListBox(Size size, System.Drawing.Point location)
        {
            this.listBoxOrder.Size = size;
            this.listBoxOrder.Location = location;
        }
        #endregion

        #region event handler

        #region Reorder event handler (up, down)
        /// <summary>
        /// Move up any selected items in the listbox
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            AdjustOrders(true);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Move down any selected items in the listbox
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;


            AdjustOrders(false);

            this.Cursor = Cursors.Default;
        }
        #endregion

        #region Delete event handler
        /// <summary>
        /// Remove item from the list by clicking on 'Delete'
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            DeleteSelectedItems();

            this.Cursor = Cursors.Default;
        }
        #endregion

        #region helper methods
        //move the selected up or down
        private void AdjustOrders(bool up)
        {
            // SelectedIndices is a live view of the selection, so the indices are copied before
            // the selection is changed below.
            ListBox.SelectedIndexCollection moveItems = listBoxOrder.SelectedIndices;
            if (moveItems.Count == 0)
            {
                return;
            }

            // Once customized, not alphabetically ordered any more.
            m_isAlphabeticallyOrdered = false;

            // if moving up, doing deletion from the first;
            // else, from the tail
            int[] itemIds = new int[moveItems.Count];
            moveItems.CopyTo(itemIds, 0);
            // Up works from the top and down from the bottom, so adjacent selected rows move as a
            // block. Rows 2 and 3 moved up end at 1 and 2.
            Array.Sort(itemIds);
            if (!up)
            {
                Array.Reverse(itemIds);
            }

            listBoxOrder.BeginUpdate();

            foreach (int id in itemIds)
            {
                Object record = listBoxOrder.Items[id];
                if (up)
                {
                    // The first row stays where it is. Up is disabled while row 0 is selected.
                    if (id > 0)
                    { 
                        listBoxOrder.Items[id] = listBoxOrder.Items[id - 1];
                        listBoxOrder.Items[id - 1] = record;

                        // The selection follows the moved item.
                        listBoxOrder.SelectedIndices.Remove(id);
                        listBoxOrder.SelectedIndices.Add(id - 1);
                    }
                }
                else
                {
                    if (id < listBoxOrder.Items.Count - 1)
                    {
                        listBoxOrder.Items[id] = listBoxOrder.Items[id + 1];
                        listBoxOrder.Items[id + 1] = record;

                        listBoxOrder.SelectedIndices.Remove(id);
                        listBoxOrder.SelectedIndices.Add(id + 1);
                    }
                }
            }

            listBoxOrder.EndUpdate();
        }

        private void listBoxOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateReorderButtons();
        }

        private void ValidateReorderButtons()
        {
            //if listbox has items,	can sort all
            btnSort.Enabled = HasItem;

            ListBox.SelectedIndexCollection selectedIds = this.listBoxOrder.SelectedIndices;

            if (listBoxOrder.Items.Count == 0 || selectedIds.Count == 0)
            {
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                btnDelete.Enabled = false;
                return;
            }

            // Up and Down are disabled as soon as any selected row is at the top or bottom, even
            // if other selected rows could still move.
            btnUp.Enabled = !selectedIds.Contains(0);
            btnDown.Enabled = !selectedIds.Contains(listBoxOrder.Items.Count - 1);
            btnDelete.Enabled = true;
        }
        #endregion

        #region stream method
        public Storage CreatePHL(UIApplication app_UI)
        {
            Autodesk.Revit.ApplicationServices.Application app = app_UI.Application;

            List<Revit.PrintHarness.PHUtility.ViewInfo> listViewInfo = new List<ViewInfo>();

            int j = 0;

            // Only nodes holding a View are written, which means views and sheets. Group and set
            // entries are skipped.
            foreach (Object item in listBoxOrder.Items)
            {
                RViewNode node = item as RViewNode;
                if (node == null)
                {
                    continue;
                }
                View v = node.SelectedView;
                if (v == null)
                {
                    continue;
                }

                // The sequence number counts only written items, so it runs from 0 to n-1 without
                // gaps. The name is the displayed label, including any 'SetName / ' prefix.
                ViewInfo info = new ViewInfo(node.ToString(), v.ViewType.ToString(), j++, v.UniqueId);
                listViewInfo.Add(info);
            }

            //get the document sent by Revit. It actually should be the active doc.
            string revitDocPathName = app_UI.ActiveUIDocument.Document.PathName;

            //get a port for the printheader to send feedback.
            int port = 56308;

            //get the process name of the second instance of Revit.exe, same as the Title on the Dialog
            string processTitle = Process.GetCurrentProcess().MainWindowTitle;
            // The window title is cut before ' - [', so 'App - [doc]' gives 'App'. Without that
            // marker the whole title is kept, with trailing spaces trimmed.
            int index_ = processTitle.IndexOf(" - [");
            string title = (0 > index_) ? processTitle.TrimEnd() : processTitle.Substring(0, index_);

            //get the process path of the second instance of Revit.exe
            string moduleName = Process.GetCurrentProcess().MainModule.FileName;

            PrintHarnessList list = new PrintHarnessList(
                title,
                moduleName,
                revitDocPathName,
                app_UI.ActiveUIDocument.Document.ProjectInformation.UniqueId,
                app.VersionName,
                app.VersionNumber,
                app.VersionBuild,
                listViewInfo,
                port);

            // The job file goes in the temp folder, or in the journal folder when the temp folder
            // is unavailable.
            Storage phs = Storage.New(GetTmpPath(app), list);

            //save the PHL file
            phs.Save();

            return phs as Storage;
        }

        private string GetTmpPath(Autodesk.Revit.ApplicationServices.Application app)
        {
            string tmpPath = String.Empty;

            try
            {
                // If access to the temp path is denied, the directory of the journal file being
                // recorded is used instead.
                tmpPath = Path.GetTempPath();
            }
            catch (SecurityException)
            {
                tmpPath = String.Empty;
            }

            if (String.IsNullOrEmpty(tmpPath))
            {
                string jrn = app.RecordingJournalFilename;
                tmpPath = new FileInfo(jrn).DirectoryName;
            }

            return tmpPath;
        }

        private void listBoxOrder_MouseMove(object sender, MouseEventArgs e)
        {
            int nIdx = listBoxOrder.IndexFromPoint(e.X, e.Y);
            if (-1 == nIdx)
            {
                toolTipListBoxOrder.Active = false;
                return;
            }

            string s = listBoxOrder.Items[nIdx].ToString();
            string shownToolTip = toolTipListBoxOrder.GetToolTip(listBoxOrder);
            Graphics g = listBoxOrder.CreateGraphics();
            Size sz = g.MeasureString(s, listBoxOrder.Font).ToSize();
            // The tooltip shows only for labels wider than the list box. SetToolTip runs only when
            // the text changed or the tooltip was off, not on every mouse move.
            if (listBoxOrder.Size.Width < sz.Width)
            {
                // Don't recreate the Tooltip unless we have to
                if (shownToolTip != s || !toolTipListBoxOrder.Active)
                {
                    toolTipListBoxOrder.Active = true;
                    toolTipListBoxOrder.SetToolTip(listBoxOrder, s);
                }
            }
            else
            {
                // A label that fits hides the tooltip only when the mouse has reached a different
                // item text.
                if (shownToolTip != s)
                {
                    toolTipListBoxOrder.Active = false;
                }
            }

            g.Dispose();
        }

        #endregion

        #region button event handler
        /// <summary>
        /// sort all items
        /// </summary>
        private void SortAllItems()
        {
            try
            {
                // BeginUpdate sits inside try so the early returns still reach EndUpdate. The
                // selection is cleared first, so even an unchanged list ends with only the first
                // row selected.
                listBoxOrder.BeginUpdate();

                listBoxOrder.SelectedIndices.Clear();

                if (!HasItem)
                {
                    return;
                }

                //If already sorted alphabetically, only select the first.
                if (m_isAlphabeticallyOrdered)
                {
                    // Deletions leave this flag set, since removing rows keeps a sorted list
                    // sorted. Adds and moves clear it.
                    listBoxOrder.SelectedIndex = 0;
                    return;
                }

                // Sort the items according to the Labels
                List<RViewNode> items = new List<RViewNode>(this.Items);
                // Natural order on the displayed label, so 'Sheet 2' comes before 'Sheet 10'.
                items.Sort(new RViewNodeStringComparer());

                // Remove items from view
                listBoxOrder.Items.Clear();
                listBoxOrder.Items.AddRange(items.ToArray());

                // Select the first
                listBoxOrder.SelectedIndex = 0;

                m_isAlphabeticallyOrdered = true;
            }
            finally
            {
                listBoxOrder.EndUpdate();
            }
        }

        private void btnSort_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // Disable the button during the operation, since sometimes it's slow.
            this.btnSort.Enabled = false;
            SortAllItems();
            // Re-enabled unconditionally here; ValidateReorderButtons below then sets it from
            // HasItem.
            this.btnSort.Enabled = true;

            this.Cursor = Cursors.Default;

            // Update the enabling state of buttons
            ValidateReorderButtons();
        }
        #endregion
        #endregion,
    }
}
