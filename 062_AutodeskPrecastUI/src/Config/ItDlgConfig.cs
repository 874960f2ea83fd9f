/*
 * Runs the precast configuration dialog. On load it takes the single content panel out of each tab
 * page, hides the tab control, and builds a tree view from the XML configuration's rootNode and
 * CamRootNode, where each tree node's Tag is its config node. Selecting a tree node shows the
 * panel named by that config node's panelName. displayPanel fills a panel the first time it is
 * shown, through setDataToDlg, and marks it loaded. On OK, getDataFromDlg writes back only the
 * loaded panels into the working copy m_xConfig, which is then saved to its original file or
 * handed to m_config inside a transaction. The constructor forces a thread culture that FormClosed
 * restores, the search box walks tree matches, and the static combo helpers are shared by the page
 * controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Precast.UI;
using Autodesk.Precast.UI.Config;
using Autodesk.Precast.UI.General;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.FileIO;
using Jalranix.ZALRERIO.Reinforcement;
// ReSharper disable LocalizableElement
using RalraNia;

namespace Autodesk.Precast.UI.Config
{
  public partial class ItDlgConfig : Form
  {
    #region members
    /// <summary>
    /// Key of the recently-used dictionary that holds this dialog's state.
    /// </summary>
    private const string _NodeConfiguration = "configuration";
    /// <summary>
    /// Entry in that dictionary that holds the FullPath of the last selected tree node; OK writes
    /// it and Load reads it back to reopen the same page.
    /// </summary>
    private const string _NodeLastUsedPage = "lastUsedConfigPage";
    /// <summary>
    /// Prepended to each config node name to form its localisation key, e.g. "cfgNode" + "Wall"
    /// gives the key "cfgNodeWall", whose translation becomes the tree node's key and text.
    /// </summary>
    private const string _NodeTreePrefix = "cfgNode";
    /// <summary>
    /// Created only when a node whose page is "panelGirderTypes" is first selected, because it
    /// needs Doc; it stays null until then.
    /// </summary>
    private ItUserControlGirderTypes usrCtrlGirderTypes = null;
    /// <summary>
    /// Name carried by XML text children; addNodes skips children with this name so they never
    /// become tree nodes.
    /// </summary>
    private const string _XmlStringPLaceHolder = "#text";
    /// <summary>
    /// Text given to the girder types control when TreeViewConfig_AfterSelect creates it.
    /// </summary>
    private const string _UserCtrlGirderTypes = "usrCtrlGirderTypes";
    /// <summary>
    /// This and the next five are substrings that productType() looks for in the visible panel's
    /// Name, tested in the order SDW, SWW, DBW, HCS, GDS, SDS; e.g. "panelShopDrawingHCS" maps to
    /// HollowcoreSlab.
    /// </summary>
    private const string _PanelSDW = "SDW";
    private const string _PanelSWW = "SWW";
    private const string _PanelDBW = "DBW";
    private const string _PanelHCS = "HCS";
    private const string _PanelGDS = "GDS";
    private const string _PanelSDS = "SDS";
    private const string _PrecastTreeNodeName = "Precast";
    /// <summary>
    /// The one content panel currently shown, or null; displayPanel hides it before showing
    /// another, so at most one panel is visible at a time.
    /// </summary>
    private System.Windows.Forms.Panel visiblePanel = null;
    /// <summary>
    /// Host panel for the girder types control, built on demand; a non-null value marks that the
    /// control has already been created, so it is never created twice.
    /// </summary>
    private System.Windows.Forms.Panel panelGirderTypes = null;
    /// <summary>
    /// Localised "no selection" entry that setComboBox puts first in some family combos; the static
    /// getters turn this text back into an empty config value.
    /// </summary>
    private static readonly string _cfgNoSelection = Localisation.Localise("cfgNoSelection");
    /// <summary>
    /// Localised help target opened by the F1 handler.
    /// </summary>
    private static readonly string helpLink = Localisation.Localise("DlgConfigHelpLink");
    /// <summary>
    /// Static, so every dialog instance and the static getFamilyTypes share it; the constructor and
    /// the families-path button replace it with a fresh synchronisation of the families folder.
    /// </summary>
    private static List<Jalranix.ZALRERIO.FileIO.RevitFamily> m_FamiliesList = new List<Jalranix.ZALRERIO.FileIO.RevitFamily>();

    /// <summary>
    /// Document get Prop.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true)]
    public Autodesk.Revit.DB.Document Doc { get { return m_doc; } }
    /// <summary>
    /// Document wrapper passed to every page control and transaction; only the parameterised
    /// constructor sets it, so after the parameterless constructor alone it stays null.
    /// </summary>
    private readonly Jalranix.ZALRERIO.UserInterface.DocumentWrapper m_doc;
    /// <summary>
    /// Live configuration; on OK it receives m_xConfig when the XML has no original file, and the
    /// families-path button rebuilds the XML through it.
    /// </summary>
    private Jalranix.ZALRERIO.Config.ItConfig m_config;
    /// <summary>
    /// Working copy edited by all pages; import, open and the families-path button replace it, and
    /// the tree is rebuilt from it each time.
    /// </summary>
    private Jalranix.ZALRERIO.Config.ItXmlConfig m_xConfig;
    /// <summary>
    /// Culture the thread had before the constructor forced one; FormClosed puts it back.
    /// </summary>
    private readonly System.Globalization.CultureInfo mOrigCulture;
   private readonly string _lclMsgSaveConfig = Localisation.Localise("msgSaveConfig");
    private readonly string _lclErrorTitle = Localisation.Localise("error");
    private readonly string _lclErrorOnImportConfig = Localisation.Localise("errorOnImportConfig");
    /// <summary>
    /// Hits of the current tree search; null together with lastFoundIndex -1 means no active
    /// search, and then btnSearchNext_Click does nothing.
    /// </summary>
    private TreeNode[] foundNodes = null;
    /// <summary>
    /// Index into foundNodes of the hit currently selected.
    /// </summary>
    private int lastFoundIndex = -1;
    /// <summary>
    /// One entry per content panel, holding the panel, the config node linked to it while the tree
    /// is built, and whether setDataToDlg has filled it yet.
    /// </summary>
    private List<ItPanelData> panels = new List<ItPanelData>();
    /// <summary>
    /// Config node last shown on the annotation page; getAnnotationParamDataFromDlg writes the four
    /// parameter boxes back into it.
    /// </summary>
    private ItCfgNode m_annotationNode;
   #endregion members

    #region ItDlgConfig contructors and initialization methods
   /// <summary>
   /// The thread culture and UI culture are set from ItGlobals.getLocal() before
   /// InitializeComponent, so the controls are created and parse numbers under that culture;
   /// mOrigCulture keeps the old one for FormClosed.
   /// </summary>
   public ItDlgConfig()
   {
      //We need to force the current culture to English
     //prevent bug in CLR - in case thousands delimiter is ' '
     mOrigCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
     System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(ItGlobals.getLocal());
     System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
     // Must run before RegisterValidatingEvents and Localise, because it creates the controls they
     // use.
     InitializeComponent();

     //Set Text
     Localisation.Localise(this);

      // Without these subscriptions userControl_Validated never runs, so the OK button's enabled
      // state would not follow the page controls' validation.
      RegisterValidatingEvents();  // needed to enable cancel button

      // Reload configuration to take the current families version
      m_FamiliesList.Clear();
      // The static list is replaced with the content found in the main families folder;
      // getFamilyTypes later looks types up in this list.
      m_FamiliesList = Jalranix.ZALRERIO.FileIO.RevitFamilies.SynchroniseContent(FamiliesProvider.GetFamiliesPath(Jalranix.ZALRERIO.FamilyGroup.MAIN_FOLDER));
    }

    /// <summary>
    /// Chains to the parameterless constructor, so culture, controls, validation hooks and the
    /// family list are ready before the document and configs are stored.
    /// </summary>
    public ItDlgConfig(Jalranix.ZALRERIO.UserInterface.DocumentWrapper doc, ItConfig config, ref ItXmlConfig xCfg):this()
    {
      m_doc = doc;
      m_config = config;
      // Pages edit the object returned by xCfg.clone() and never assign to xCfg, so the caller's
      // object is only touched through what OK saves.
      m_xConfig = xCfg.clone();

      // Must come after the clone, because it edits m_xConfig and must run before Load builds the
      // tree from it.
      UpdateCfgWithDbgModes();
    }

    /// <summary>
    /// Adjusts m_xConfig before the tree is built. Clearing a node's panelName leaves that tree
    /// node without a page of its own, so AfterSelect moves on to the next node that has one.
    /// Setting hideThisAndChildren drops the node and its subtree from the tree unless all nodes
    /// are shown.
    /// </summary>
    private void UpdateCfgWithDbgModes()
    {
      // Looks the node up by a path of up to three segments; a missing node or one whose panelName
      // is already empty is left as it is.
      Action<string, string, string> setPanelInvalid = (node1, node2, node3) =>
      {
        var node = m_xConfig.rootNode[ItConfig.formatConfigNodePath(node1, node2, node3)];
        if (node.isNotNull() && !string.IsNullOrEmpty(node.panelName))
        {
          node.panelName = string.Empty;
        }
      };


      // With unique positioning off, the six product nodes lose their own pages, and selecting one
      // moves on to the next visible node that has a page.
      if (!DbgModesContainer.Instance().UniquePositioning)
      {
        setPanelInvalid("Wall", "SolidWall", string.Empty);
        setPanelInvalid("Wall", "MultiLayeredWall", "SandwichWall");
        setPanelInvalid("Wall", "MultiLayeredWall", "DoubleWall");
        setPanelInvalid("Slab", "SolidSlab", string.Empty);
        setPanelInvalid("Slab", "HollowcoreSlab", string.Empty);
        setPanelInvalid("Slab", "GirderSlab", string.Empty);
      }

      // Marks a node so addNodes leaves it and its children out; a missing node is ignored.
      Action<string, string, string> hideNode = (node1, node2, node3) =>
      {
        var node = m_xConfig.rootNode[ItConfig.formatConfigNodePath(node1, node2, node3)];
        if (node.isNotNull())
        {
          node.hideThisAndChildren = true;
        }
      };

      // Each product's node is hidden on its own, but the MultiLayeredWall parent is hidden only
      // when both are invalid; e.g. with DoubleWall valid and SandwichWall not, only the
      // SandwichWall node goes.
      bool bHideDoubleWall = !DbgModesContainer.ValidElement(ProductType.DoubleWall);
      bool bHideSandwichWall = !DbgModesContainer.ValidElement(ProductType.SandwichWall);
      if (bHideDoubleWall)
      {
        hideNode("Wall", "MultiLayeredWall", "DoubleWall");
      }
      if (bHideSandwichWall)
      {
        hideNode("Wall", "MultiLayeredWall", "SandwichWall");
      }
      if (bHideDoubleWall && bHideSandwichWall)
      {
        hideNode("Wall", "MultiLayeredWall", string.Empty);
      }

      // Girder slab settings disappear from the tree when that product is not a valid element.
      bool bHideGirderSlab = !DbgModesContainer.ValidElement(ProductType.GirderSlab);
      if (bHideGirderSlab)
      {
        hideNode("Slab", "GirderSlab", string.Empty);
      }

      // With assembly numbering off, the top Wall and Slab nodes lose their own pages.
      if (!DbgModesContainer.Instance().AssemblyNumbering)
      {
        setPanelInvalid("Wall", string.Empty, string.Empty);
        setPanelInvalid("Slab", string.Empty, string.Empty);
      }
    }
    /// <summary>
    /// Register all the Events from WPF ValidatableUserControl 
    /// </summary>
    private void RegisterValidatingEvents()
    {
      // Each listed control raises ValidatedEventHandler into userControl_Validated; the girder
      // types control is subscribed later, when AfterSelect creates it.
      itUserControlSplittingSlabGD.ValidatedEventHandler  += userControl_Validated;
      itUserControlSplittingSlabSD.ValidatedEventHandler  += userControl_Validated;
      itUserControlSplittingWallDB.ValidatedEventHandler  += userControl_Validated;
      itUserControlSplittingWallSD.ValidatedEventHandler  += userControl_Validated;
      itUserControlSplittingWallSW.ValidatedEventHandler  += userControl_Validated;
      userControlSplittingSlabHC.ValidatedEventHandler    += userControl_Validated;
      userControlLiftersSDW.ValidatedEventHandler         += userControl_Validated;
      userControlLiftersSWW.ValidatedEventHandler         += userControl_Validated;
      userControlLiftersDBW.ValidatedEventHandler         += userControl_Validated;
      userControlSDSShopDrawing.ValidatedEventHandler     += userControl_Validated;
      userControlHCSShopDrawing.ValidatedEventHandler     += userControl_Validated;
      userControlSDWShopDrawing.ValidatedEventHandler     += userControl_Validated;
      userControlSWWShopDrawing.ValidatedEventHandler     += userControl_Validated;
      userControlGDSShopDrawing.ValidatedEventHandler     += userControl_Validated;
      userControlLiftersSDS.ValidatedEventHandler         += userControl_Validated;
      userControlDefaultReinfTypesDBW.ValidatedEventHandler += userControl_Validated;
      userControlDefaultReinfTypesSDW.ValidatedEventHandler += userControl_Validated;
      userControlDefaultReinfTypesSWW.ValidatedEventHandler += userControl_Validated;
    }


    /// <summary>
    /// Turns the tab layout into tree-driven panels. Each tab page's first child panel is
    /// registered in panels, moved onto tabConcrete's parent at tabConcrete's location, and hidden.
    /// The loop returns from Load at the first page without a child control, so any later pages are
    /// not registered and the rest of Load is skipped.
    /// </summary>
    private void ItDlgConfig_Load(object sender, EventArgs e)
    {
      this.Text = Localisation.Localise("cfgConfiguration");
      foreach (TabPage page in tabConcrete.TabPages)
      {
        if (page.Controls.Count == 0)
        {
          return;
        }
        //all the panels on the tabs should have one and only one child control which is the 
        //panel that contains the actual UI for the tab
        Panel panel = page.Controls[0] as Panel;                            
        // The config node is left null here; addNodes links it when createTreeViewNodes runs,
        // which is why the tree is built only after this loop.
        panels.Add(new ItPanelData(panel, null, false));                                     
        // Re-parenting removes the panel from its tab page, so hiding tabConcrete later does not
        // hide the panel; its location is then taken relative to the new parent.
        panel.Parent = tabConcrete.Parent;
        panel.Location = tabConcrete.Location;
        panel.Visible = false;
      }


      // Builds the tree without hidden nodes and links each registered panel to its config node by
      // panelName.
      createTreeViewNodes(false); 

      //The parent will always be visible so its safe to make the whole TabControl invisible now. 
      tabConcrete.Visible = false;

      // Restores the last page. A stored path that is no longer found falls back to the first root
      // node. With no stored key, the first root's path is stored and that node is selected.
      // Setting SelectedNode raises AfterSelect, which shows the panel.
      ItRecentlyUsed cl = ItRecentlyUsed.getRecentlyUsedData();
      Dictionary<string, string> stack = cl.getLiveDict(_NodeConfiguration);
      string lastUserConfigPage;
      if (stack.TryGetValue(_NodeLastUsedPage, out lastUserConfigPage))
      {
        TreeNode foundNode = TreeViewConfig.findNode(lastUserConfigPage);
        if (foundNode.isNull())
        {
          foundNode = TreeViewConfig.Nodes[0];
        }
        TreeViewConfig.SelectedNode = foundNode;
      }
      else
      {
        stack[_NodeLastUsedPage] = TreeViewConfig.Nodes[0].FullPath;
        TreeViewConfig.SelectedNode = TreeViewConfig.Nodes[0];
      }
      // Shows the current main families folder next to the button that changes it.
      lblDataFolder.Text = FamiliesProvider.GetFamiliesPath(Jalranix.ZALRERIO.FamilyGroup.MAIN_FOLDER);
    }

    /// <summary>
    /// Used after the working config is replaced: rebuilds the tree from m_xConfig, hides the
    /// visible panel, and clears every loaded flag so each panel is filled again from the new
    /// config when next shown.
    /// </summary>
    void reInitDialog()
    {
      createTreeViewNodes(false);
      displayPanel(string.Empty);
      // force reinit for other panels   
      resetAllPanels();
    }

    /// <summary>
    /// Panels keep their controls' current values; only the flag is cleared, so displayPanel calls
    /// setDataToDlg again on the next show.
    /// </summary>
    void resetAllPanels()
    {
      foreach(ItPanelData item in panels)
      {
        item.panelLoaded = false;
      }
    }

    /// <summary>
    /// Shows or hides panels with values depending on the panel name 
    /// not all panels contain values so you wont always see a change when you select a tree node
    /// </summary>
    /// <param name="sNodeName"></param>
    void displayPanel(string sNodeName)
    {
      // Nothing is registered before Load has run, so there is nothing to show or hide.
      if (panels.Count < 1)
      {
        return;
      }

      int foundIndex = -1;
      string findName;
      if (sNodeName.Length > 0)
      {
        findName = sNodeName;
      }
      else
      {
        findName = string.Empty;
      }
      // Linear search by panel Name. Every registered panel has a non-empty Name, so
      // displayPanel(string.Empty) finds nothing and falls through to hiding the current panel.
      for (int i = 0; i < panels.Count; i++)
      {
        if (panels[i].panel.Name == findName)
        {
          foundIndex = i;
          break;
        }
      }
      if (foundIndex >= 0)
      {
        // Reselecting a node of the panel already shown changes nothing and does not refill it.
        if (visiblePanel == panels[foundIndex].panel)
        {
          return;
        }
        if (visiblePanel != null)
        {
          //make previous visiblePanel invisible
          visiblePanel.Visible = false;
        }
        // Filled only on first display and only if a config node was linked; a panel with no
        // linked node is shown with whatever its controls hold.
        if (!panels[foundIndex].panelLoaded && panels[foundIndex].node != null)
        {
          //if panel wasnt loaded before set its data from configuation and load it before showing
          setDataToDlg(panels[foundIndex].node);
          panels[foundIndex].panelLoaded = true;
        }
        //set visible panel
        panels[foundIndex].panel.Visible = true;
        visiblePanel = panels[foundIndex].panel;
      }
      else
      {
        if (visiblePanel != null)
        {
          //make previous panel invisible if panel supposed to be visible wasnt found
          visiblePanel.Visible = false;
          visiblePanel = null;
        }
      }
    }


    /// <summary>
    /// bShowAllNodes also includes hidden nodes and turns on the tree's checkboxes, which
    /// deleteNode reads through findSelectedChildNodes. The tree gets two roots: the main
    /// configuration first, then the CAM configuration.
    /// </summary>
    void createTreeViewNodes( bool bShowAllNodes)
    {

      //Create treeView
      TreeViewConfig.Dock = DockStyle.Fill;
      TreeViewConfig.CheckBoxes = bShowAllNodes;
      // Clearing drops the old Tag links; addNodes relinks every panel that has a matching
      // panelName, while panels with no match keep the node from the previous build.
      TreeViewConfig.Nodes.Clear();

      var xmlNode = m_xConfig.rootNode;
      AddTreeNodesFromXMLNode(xmlNode, bShowAllNodes);

      var xCamNode = m_xConfig.CamRootNode;
      AddTreeNodesFromXMLNode(xCamNode, bShowAllNodes);

      // The tree is expanded, then the visible panel is hidden; the caller or the next selection
      // decides which page shows.
      TreeViewConfig.ExpandAll();
      displayPanel(string.Empty);
      TreeViewConfig.Scrollable = true;
    }

    /// <summary>
    /// The root's key and text are both the localised name, so TreeNodeCollection.Find, which
    /// matches keys, finds nodes by their displayed text.
    /// </summary>
    TreeNode AddTreeNodesFromXMLNode(Jalranix.ZALRERIO.Config.ItCfgNode xmlNode, bool bShowAllNodes)
    {
      string lclName = Localisation.Localise(_NodeTreePrefix + xmlNode.name);

      TreeNode treeNode = TreeViewConfig.Nodes.Add(lclName, lclName);
      addNodes(treeNode, xmlNode, bShowAllNodes);
      return treeNode;
    }


    /// <summary>
    /// Builds a fresh context menu owned by components, so it is disposed with the form. It is
    /// tagged with the tree node so the handler can tell which node was clicked. Each template item
    /// is copied by Name with the text localised from that Name.
    /// </summary>
    private ContextMenuStrip getContextMenu(TreeNode node, ContextMenuStrip template, ToolStripItemClickedEventHandler handler)
    {
      ContextMenuStrip menuStrip = new ContextMenuStrip(components);
      menuStrip.Tag = node;
      menuStrip.ItemClicked += handler;
      foreach (ToolStripItem item in template.Items)
      {
        ToolStripItem menuItem = new ToolStripMenuItem();
        menuItem.Name = item.Name;
        menuItem.Text = Localisation.Localise(item.Name);
        menuStrip.Items.Add(menuItem);
      }
      return menuStrip;
    }

    /// <summary>
    /// Adds treeview nodes from xml nodes recursivly
    /// </summary>
    /// <param name="nodeTreeView"></param>
    /// <param name="nodeXml"></param>
    private void addNodes(TreeNode nodeTreeView, Jalranix.ZALRERIO.Config.ItCfgNode nodeXml, bool bShowAllNodes)
    {
      // This Tag link is what getPanelName, removeNode and exportConfig read to get from a tree
      // node to its config node.
      nodeTreeView.Tag = nodeXml;

      // Every registered panel whose Name equals this node's panelName is linked to it; if several
      // config nodes name the same panel, the last one visited wins.
      if (nodeXml.panelName.Length > 0)
      {
        foreach (ItPanelData panel in panels)
        {
          if (panel.panel.Name == nodeXml.panelName)
          {
            panel.node = nodeXml;
          }
        }
      }

      IList<ItCfgNode> allNodes = nodeXml.children();
      foreach (ItCfgNode node in allNodes)
      {
        // A hidden child and its whole subtree are skipped unless bShowAllNodes; null children are
        // ignored.
        if (
          null != node
          && (!node.hideThisAndChildren ||
          bShowAllNodes))
        {
          // avoid locating string placeholder "#text" which contains an empty string
          if (node.name == _XmlStringPLaceHolder)
          {
            continue;
          }

          if (!node.hideThisAndChildren  || bShowAllNodes)
          {
            // Children are keyed and labelled by localised name as well; duplicate keys are
            // allowed, so Find can return several hits.
            string lclName = Localisation.Localise(_NodeTreePrefix + node.name);
            TreeNode child = nodeTreeView.Nodes.Add(lclName, lclName);
            addNodes(child, node, bShowAllNodes);
          }
        }

      }

    }
    #endregion ItDlgConfig contructors and initialization methods

    #region ItDlgConfig treeview evets
    /// <summary>
    /// If a node is selected that has no data in it it searches for the next visible node with data
    /// the child nodes of each pages node for example have no data but the pages node itself has the control data in it 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TreeViewConfig_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // If the selected node has no page, the nodes that follow in NextVisibleNode order are tried
      // until one has a page. Selecting that node raises AfterSelect again, and that second call
      // displays it. E.g. clicking a grouping node with no page lands on its first descendant that
      // has one.
      TreeNode currentNode = e.Node;
      string panelName = string.Empty;

      panelName = getPanelName(e.Node);
      if (string.IsNullOrEmpty(panelName))
      {
        currentNode = e.Node.NextVisibleNode; 
        while (currentNode != null)
        {
          panelName = getPanelName(currentNode);
          if (!string.IsNullOrEmpty(panelName))
          {
            break;
          }
          currentNode = currentNode.NextVisibleNode;
        }
      }

      // No following node has a page: the selection stays where it is and the current panel
      // remains shown.
      if (currentNode == null)
      {
        return;
      }

      //select next node that does have data
      if (!currentNode.IsSelected)
      {
        // Returning here leaves the display to the nested AfterSelect raised by this assignment.
        TreeViewConfig.SelectedNode = currentNode;
        return;
      }

      // The girder types page is built once, on the first selection of its node, because its
      // control needs Doc. It is placed in panelMain at (11, 11), sized 800x540, and registered
      // with the selected node's config so displayPanel can fill it.
      if (string.Compare(panelName, "panelGirderTypes") == 0 && panelGirderTypes.isNull())
      {
        usrCtrlGirderTypes = new ItUserControlGirderTypes(Doc)
        {
          Text = _UserCtrlGirderTypes,
          Location = new System.Drawing.Point(x: 0, y: 0),
          Size = new System.Drawing.Size(width: 800, height: 540)
        };
        panelGirderTypes = new System.Windows.Forms.Panel()
        {
          Text = "panelGirderTypes",
          Name = "panelGirderTypes",
          Location = new System.Drawing.Point(x: 11, y: 11),
          Size = new System.Drawing.Size(width: 800, height: 540)
        };

        panelGirderTypes.Controls.Add(usrCtrlGirderTypes);
        panelMain.Controls.Add(panelGirderTypes);
        // Added with panelLoaded false, so the displayPanel call below runs setDataToDlg, which
        // reaches usrCtrlGirderTypes.initDialog.
        panels.Add(new ItPanelData(panelGirderTypes, currentNode.Tag as Jalranix.ZALRERIO.Config.ItCfgNode, false));
        ((IValidatable)usrCtrlGirderTypes).ValidatedEventHandler += userControl_Validated;
      }

      displayPanel(panelName);
    }
    /// <summary>
    /// tries to find a panelname of the given node
    /// if its a hide all child nodes node the first parent node that has a panelname is returned 
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private string getPanelName(TreeNode node)
    {
      // Returns the node's own panelName. Failing that, if the node is hidden, the nearest
      // ancestor's panelName is returned. Anything else, including a null node or a Tag that is
      // not a config node, yields an empty string.
      string sPanelName = string.Empty;
      if (node != null)
      {
        Jalranix.ZALRERIO.Config.ItCfgNode itCfgNode = node.Tag as Jalranix.ZALRERIO.Config.ItCfgNode;
        if (itCfgNode != null)
        {
          if (itCfgNode.panelName.Length > 0)
          {
            sPanelName = itCfgNode.panelName;
          }
          else
          {
            if (itCfgNode.hideThisAndChildren)
            {
              // Starts at the node itself, whose panelName is empty, so in effect the nearest
              // ancestor with a page is found.
              sPanelName = parentPanelName(itCfgNode);
            }
          }
        }
      }

      return sPanelName;
    }
    /// <summary>
    /// tries to find a parent node with a panelname 
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public string parentPanelName(Jalranix.ZALRERIO.Config.ItCfgNode node)
    {
      // Walks parent links until a node with a non-empty panelName is reached; an empty string
      // comes back when the root is passed without finding one.
      Jalranix.ZALRERIO.Config.ItCfgNode currentNode = node;
      while (currentNode != null && currentNode.panelName == string.Empty)
      {
        currentNode = currentNode.parent;
      }

      if (currentNode != null)
      {
        return currentNode.panelName;
      }

      return string.Empty;
    }
    #endregion ItDlgConfig treeview evets

    #region handle data Methods for toolbar editing contextmenu
    /// <summary>
    /// On Ok Button click Triggers the handlers in all dialogs to set data from dialog to the xmlConfig 
    /// After that saves it and makes xmlconfig to the active config
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cmdOk_Click(object sender, EventArgs e)
    {
      // Loaded pages are written into m_xConfig first, so the save inside the transaction includes
      // them. The config goes to its original file when it has one, otherwise into m_config. The
      // transaction is committed before the dialog closes.
      getDataFromDlg();
      using (ItTransaction t = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("transactionNameConfigData")))
      {
        if (m_xConfig.originalFile != null)
        {
          m_xConfig.save(m_xConfig.originalFile);
        }
        else
        {
          m_config.setConfigData(m_xConfig);
        }
        t.commit();
      }

      // Set explicitly because Close alone would not mark the result as OK.
      DialogResult = DialogResult.OK;

      // The selected page's path is saved and written out at once, so the next Load reopens it.
      string selectedNode = TreeViewConfig.SelectedNode.FullPath;

      ItRecentlyUsed cl = ItRecentlyUsed.getRecentlyUsedData();
      Dictionary<string, string> stack = cl.getLiveDict(_NodeConfiguration);
      stack[_NodeLastUsedPage] = selectedNode;
      cl.saveRecentlyUsedData(true);

      Close();
    }


    /// <summary>
    /// Used when the tree shows checkboxes. The topmost checked nodes at or below node are removed;
    /// if none is checked, node itself is removed.
    /// </summary>
    private void deleteNode(TreeNode node)
    {
      //if there are child nodes that are checked
      List<TreeNode> selectedChildNodes = new List<TreeNode>();
      // The collection does not descend below a checked node, so checked nodes inside a checked
      // subtree go with their ancestor rather than separately.
      findSelectedChildNodes(node, selectedChildNodes);
      if (selectedChildNodes.Count > 0)
      {
        //while there are child nodes that are checked
        //each loop runs deletes exactly one checked node
        //all other checked nodes are still left
        foreach (TreeNode childNode in selectedChildNodes)
        {
          removeNode(childNode);
        }
      }
      else
      {
        //if no child nodes are checked delete the passed node
        removeNode(node);
      }
    }

    /// <summary>
    /// Only tree nodes tagged with a config node are removed. The config node is removed from the
    /// config and the tree node from the tree. If the removed node was hidden, the nearest ancestor
    /// with a page is reinitialised so that page stops showing the removed data.
    /// </summary>
    void removeNode(TreeNode node)
    {
      if (node.Tag == null)
      {
        return;
      }

      Jalranix.ZALRERIO.Config.ItCfgNode itCfg = node.Tag as Jalranix.ZALRERIO.Config.ItCfgNode;
      if (itCfg == null)
      {
        return;
      }

      //save the nodes parent node so it can be reloaded after deletion
      Jalranix.ZALRERIO.Config.ItCfgNode parentConfigNode = null;
      if (itCfg != null)
      {
        if (itCfg.hideThisAndChildren)
        {
          parentConfigNode = itCfg.parent;
        }
        itCfg.remove();
      }

      // The parent was saved before the config node was removed, so the ancestor walk below still
      // has a starting point.
      node.Remove();
      //deleting hide all child nodes doesnt remove panel data from panelview so it has to be resettet
      while (parentConfigNode != null && parentConfigNode.panelName == string.Empty)
      {
        parentConfigNode = parentConfigNode.parent;
      }
      if (parentConfigNode != null && parentConfigNode.panelName != string.Empty)
      {
        // With bSetData false the page loaders get that flag; setReinfTypes and
        // setDefaultReinfTypes return at once, and the element controls receive false.
        setDataToDlg(parentConfigNode, false);
      }
    }


    /// <summary>
    /// Depth-first collection into the caller's list: a checked node is added and its children are
    /// not visited.
    /// </summary>
    private void findSelectedChildNodes(TreeNode node,List<TreeNode> selectedChildNodes)
    {
      
      if(node.Checked)
      {
        selectedChildNodes.Add(node);
      }
      else
      {
        foreach(TreeNode child in node.Nodes)
        {
          findSelectedChildNodes(child, selectedChildNodes);
        }
      }
    }

    /// <summary>
    /// Export has no steps of its own beyond exportConfig.
    /// </summary>
    private void exportNode(TreeNode node)
    {
      exportConfig(node);
    }

    /// <summary>
    /// Saves only the subtree of the chosen node to the file picked in a save dialog that starts in
    /// the config folder with the default file name. Cancelling, or a node without a config Tag,
    /// writes nothing.
    /// </summary>
    private void exportConfig( TreeNode node)
    {
      SaveFileDialog cDlg = new SaveFileDialog();
      cDlg.Title = Localisation.Localise("cfgSaveFileDialogTitle");
      cDlg.InitialDirectory = ItGlobals.configPath;
      cDlg.FileName = ItGlobals.configFileName;
      cDlg.Filter = Localisation.Localise("cfgFileDialogFilter");
      if (cDlg.ShowDialog() == DialogResult.OK)
      {
        if (node.Tag != null)
        {
          Jalranix.ZALRERIO.Config.ItCfgNode itCfg = node.Tag as Jalranix.ZALRERIO.Config.ItCfgNode;
          if (itCfg != null)
          {
            itCfg.save(cDlg.FileName);
          }
        }
      }
    }

    /// <summary>
    /// Import is staged on a clone: the file is loaded into it and checked with a new ItConfig for
    /// the same document. Only when both succeed does the clone replace m_xConfig and the dialog
    /// get rebuilt. Any exception counts as failure and shows the error box.
    /// </summary>
    private void importNode(TreeNode node)
    {
      OpenFileDialog cDlg = new OpenFileDialog();
      cDlg.Title = Localisation.Localise("cfgOpenFileDialogTitle");
      cDlg.InitialDirectory = ItGlobals.configPath;
      cDlg.FileName = ItGlobals.configFileName;
      cDlg.Filter = Localisation.Localise("cfgFileDialogFilter");
      cDlg.CheckFileExists = true;
      if (cDlg.ShowDialog() == DialogResult.OK)
      {
        if (node.Tag != null)
        {
          bool loaded = false;
          try
          {
            string fName = cDlg.FileName;
            //load imported config into new xml config
            m_xConfig.commitOnUnload = false;
            Jalranix.ZALRERIO.Config.ItXmlConfig xCfg = m_xConfig.clone();
            loaded = xCfg.loadXmlFromFile(fName, false);

            //check consistenz with current registry
            Jalranix.ZALRERIO.Config.ItConfig config = new Jalranix.ZALRERIO.Config.ItConfig(m_doc);
            // Short-circuits, so update is not called when loading the file failed.
            loaded = loaded && config.update(xCfg, false);
            if (loaded)
            {
              m_xConfig = xCfg;
              // savely keep currently selected node
              TreeNode curNode = TreeViewConfig.SelectedNode ?? TreeViewConfig.TopNode;
              string lastSelected = curNode.FullPath;

              reInitDialog();

              // restore last used node
              TreeNode foundNode = TreeViewConfig.findNode(lastSelected);
              // A page that no longer exists after the import falls back to the top node.
              TreeViewConfig.SelectedNode = foundNode ?? TreeViewConfig.TopNode;
            }

          }
          catch (Exception)
          {
            loaded = false;
          }

          if (!loaded)
          {
            System.Windows.Forms.MessageBox.Show(_lclErrorOnImportConfig, _lclErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
          }
        }
      }
    }
    /// <summary>
    /// on open item confirm open with save config question 
    /// then overwrite xml config and update registry with new Values
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cmdOpen_Click(object sender, EventArgs e)
    {

      // The whole sequence runs in one transaction. The question defaults to No. On Yes, the
      // loaded pages are written and the config is persisted the same way as on OK. The open
      // dialog then loads the chosen file into m_xConfig and pushes it into m_config. The
      // transaction is committed even if the file dialog is cancelled.
      using (ItTransaction t = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("transactionNameConfigData")))
      {
        DialogResult save = MessageBox.Show(_lclMsgSaveConfig, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

        //save old config for closing the document wihtout import of another config
        if (save == DialogResult.Yes)
        {
          getDataFromDlg();
          if (m_xConfig.originalFile != null)
          {
            m_xConfig.save(m_xConfig.originalFile);
          }
          else
          {
            m_config.setConfigData(m_xConfig);
          }
        }

        // Yes means the old config is committed when it is unloaded; No discards its unsaved
        // state.
        m_xConfig.commitOnUnload = save == DialogResult.Yes;

        //show load dialog and overwrite current config
        OpenFileDialog cDlg = new OpenFileDialog();
        cDlg.Title = Localisation.Localise("cfgOpenFileDialogTitle");
        cDlg.InitialDirectory = ItGlobals.configPath;
        cDlg.FileName = ItGlobals.configFileName;
        cDlg.Filter = Localisation.Localise("cfgFileDialogFilter");
        if (cDlg.ShowDialog() == DialogResult.OK)
        {
          m_xConfig.loadXmlFromFile(cDlg.FileName, false);
          m_config.update(m_xConfig, true);          
        }

        t.commit();
      }
      
      //resets tree view
      foreach (ItPanelData panel in panels)
      {
        panel.panelLoaded = false;
      }
      createTreeViewNodes(false);
      this.Text = Localisation.Localise("cfgDialogTitle");
    }
    /// <summary>
    /// Checking shows hidden nodes with checkboxes; unchecking hides them again. Loaded flags are
    /// kept, so values already edited on pages survive the rebuild.
    /// </summary>
    private void chkExpandAllNodes_CheckedChanged(object sender, EventArgs e)
    {
      TreeViewConfig.Nodes.Clear();
      createTreeViewNodes(chkExpandAllNodes.Checked);
    }

    #endregion handle data Methods for toolbar editing contextmenu

    #region set data To Dlg methods

    /// <summary>
    /// Fills the page for a config node by exact panelName. Each string must match both the
    /// designer panel's Name and the config's panelName value; an unknown name does nothing.
    /// bSetData defaults to true and is passed on to loaders that take it.
    /// </summary>
    private void setDataToDlg(ItCfgNode node, bool bSetData = true)
    {
      // Only null returns early; an empty panelName falls through every branch and loads nothing.
      if (node.panelName == null )
      {
        return;
      }

      //element page
      if (node.panelName == "panelSDWElement")
      {
        setElementDataToDlg(node, ProductType.SingleWallPanel, bSetData);
      }
      //splitting page
      else if (node.panelName == "panelSDWSplitting")
      {
        setSplittingDataToDlg(node, ProductType.SingleWallPanel, bSetData);
      }
      //shop drawing page
      else if (node.panelName == "panelShopDrawingSDW")
      {
        setShopDrawingDataToDlg(node, ProductType.SingleWallPanel, bSetData);
      }
      //reinforcement types page
      else if (node.panelName == "panelSDWReinforcementTypes")
      {
        setReinfTypes(userControlReinfTypesSDW, ProductType.SingleWallPanel, bSetData);
      }
      //reinforcement types default page
      else if (node.panelName == "panelReinfTypeDefaultSDW")
      {
        setDefaultReinfTypes(userControlDefaultReinfTypesSDW, node, ProductType.SingleWallPanel, bSetData);
      }
      //element page
      else if (node.panelName == "panelSWWElement")
      {
        setElementDataToDlg(node, ProductType.SandwichWall, bSetData);
      }
      //splitting page
      else if (node.panelName == "panelSWWSplitting")
      {
        setSplittingDataToDlg(node, ProductType.SandwichWall, bSetData);
      }
      //shop drawing page
      else if (node.panelName == "panelSWWShopDrawing")
      {
        setShopDrawingDataToDlg(node, ProductType.SandwichWall, bSetData);
      }
      //reinforcement types page
      else if (node.panelName == "panelSWWReinforcementTypes")
      {
        setReinfTypes(userControlReinfTypesSWW, ProductType.SandwichWall, bSetData);
      }
      //reinforcement types default page
      else if (node.panelName == "panelReinfTypeDefaultSWW")
      {
        setDefaultReinfTypes(userControlDefaultReinfTypesSWW, node, ProductType.SandwichWall, bSetData);
      }
      //element page
      else if (node.panelName == "panelDBWElement")
      {
        setElementDataToDlg(node, ProductType.DoubleWall, bSetData);
      }
      //splitting page
      else if (node.panelName == "panelDBWSplitting")
      {
        setSplittingDataToDlg(node, ProductType.DoubleWall, bSetData);
      }
      //shop drawing page
      else if (node.panelName == "panelDBWShopDrawing")
      {
        setShopDrawingDataToDlg(node, ProductType.DoubleWall, bSetData);
      }
      //reinforcement types page
      else if (node.panelName == "panelDBWReinforcementTypes")
      {
        setReinfTypes(userControlReinfTypesDBW, ProductType.DoubleWall, bSetData);
      }
      //reinforcement types default page
      else if (node.panelName == "panelReinfTypeDefaultDBW")
      {
        setDefaultReinfTypes(userControlDefaultReinfTypesDBW, node, ProductType.DoubleWall, bSetData);
      }
      //element page
      else if (node.panelName == "panelSDSElement")
      {
        setElementDataToDlg(node, ProductType.SolidSlab, bSetData);
      }
      //splitting page
      else if (node.panelName == "panelSDSSplitting")
      {
        setSplittingDataToDlg(node, ProductType.SolidSlab, bSetData);
      }
      //shop drawing page
      else if (node.panelName == "panelSDSShopDrawing")
      {
        setShopDrawingDataToDlg(node, ProductType.SolidSlab, bSetData);
      }
      //reinforcement types page
      else if (node.panelName == "panelSDSReinforcementTypes")
      {
        // For slabs setReinfTypes does not use the control argument; it fills the product's area
        // control, userControlReinfTypeAreaSDS here.
        setReinfTypes(userControlReinfTypesSDW, ProductType.SolidSlab, bSetData);
      }
      //element page
      else if (node.panelName == "panelGDSElement")
      {
        setElementDataToDlg(node, ProductType.GirderSlab, bSetData);
      }
      //splitting page
      else if (node.panelName == "panelGDSSplitting")
      {
        setSplittingDataToDlg(node, ProductType.GirderSlab, bSetData);
      }
      //shop drawing page
      else if (node.panelName == "panelGDSShopDrawing")
      {
        setShopDrawingDataToDlg(node, ProductType.GirderSlab, bSetData);
      }
      //reinforcement types page
      else if (node.panelName == "panelGDSReinforcementTypes")
      {
        // Same as above: the GirderSlab case in setReinfTypes fills userControlReinfTypesAreaGDS.
        setReinfTypes(userControlReinfTypesSDW,  ProductType.GirderSlab, bSetData);
      }
      //splitting page
      else if (node.panelName == "panelHCSSplitting")
      {
        setSplittingDataToDlg(node, ProductType.HollowcoreSlab, bSetData);
      }
      //shop drawing page
      else if (node.panelName == "panelShopDrawingHCS")
      {
        setShopDrawingDataToDlg(node, ProductType.HollowcoreSlab, bSetData);
      }
      else if (node.panelName == "panelBuiltInPartsAnnotation")
      {
        // The annotation control is initialised from the node, then the four parameter boxes are
        // filled from the same node, which is kept for write-back.
        userControlBuiltInPartsAnnotations.initDialog(m_doc, node);
        setAnnotationParamDatoToDlg(node);
      }
      else if (node.panelName == "panelBuiltInPartsDimensioning")
      {
        userControlBuiltInPartsDimensioning.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelGeneralWall")
      {
        userControlPositioningWall.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelGeneralSlab")
      {
        userControlPositioningSlab.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelHCSGeneral")
      {
        userControlHCSPositioningPT.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelSDSGeneral")
      {
        userControlSDSPositioningPT.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelGDSGeneral")
      {
        userControlGDSPositioningPT.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelSDWGeneral")
      {
        userControlSDWPositioningPT.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelSWWGeneral")
      {
        userControlSWWPositioningPT.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelDBWGeneral")
      {
        userControlDBWPositioningPT.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelGirderTypes")
      {
        // usrCtrlGirderTypes exists here because AfterSelect creates it before its displayPanel
        // call reaches this branch.
        usrCtrlGirderTypes.initDialog(m_doc, node);
      }
      else if (node.panelName == "panelUnitechnik52")
      {
        // The export pages get the config node and Doc, the same document that m_doc holds.
        userControlUnitechnik52.load(node,Doc);
      }
      else if (node.panelName == "panelUnitechnik60")
      {
        userControlUnitechnik60.load(node, Doc);
      }
      else if (node.panelName == "panelPXML")
      {
        userControlPXML.load(node, Doc);
      }
      //V28 (09102019)
      else if (node.panelName == "panelUXML")
      {
        userControlUXML.load(node, Doc);
      }
    }

    private void setAnnotationParamDatoToDlg(ItCfgNode node)
    {
      // Kept so that getAnnotationParamDataFromDlg writes back into the node that was shown.
      m_annotationNode = node;

      // Each child is read by name; the boxes show these values as strings.
      lblParamTextFarFace.StringValue = node["FarFace"].value;
      lblParamTextNearFace.StringValue = node["NearFace"].value;
      lblParamTextFirstShell.StringValue = node["FirstShell"].value;
      lblParamTextSecondShell.StringValue = node["SecondShell"].value;
    }

    /// <summary>
    /// Single and sandwich walls get lifters and connections, double walls and solid slabs only
    /// lifters; other products, e.g. GirderSlab, load nothing, so their element page keeps its
    /// designer state.
    /// </summary>
    private void setElementDataToDlg(ItCfgNode node, ProductType productType,  bool bSetData)
    {
      switch (productType)
      {
        case ProductType.SingleWallPanel:
          userControlLiftersSDW  .initDialog(m_doc, productType, node, bSetData);
          userControlConnectionsSDW.initDialog(m_doc, productType, node, bSetData);
          break;
        case ProductType.SandwichWall:
          userControlLiftersSWW.initDialog(m_doc, productType, node, bSetData);
          userControlConnectionsSWW.initDialog(m_doc, productType, node, bSetData);
          break;
        case ProductType.DoubleWall:
          userControlLiftersDBW.initDialog(m_doc, productType, node, bSetData);
          break;
        case ProductType.SolidSlab:
          userControlLiftersSDS.initDialog(m_doc, productType, node, bSetData);
          break;
        default:
          break;
      }
    }
    private void setSplittingDataToDlg(ItCfgNode node, ProductType productType, bool bSetData)
    {
      switch (productType)
      {
        case ProductType.SingleWallPanel:
          // The splitting controls get the document and node; bSetData is not passed to them.
          itUserControlSplittingWallSD.load(m_doc, node);
          break;
        case ProductType.SandwichWall:
          itUserControlSplittingWallSW.load(m_doc, node);
          break;
        case ProductType.DoubleWall:
          {
            //6103 changed label text
            itUserControlSplittingWallDB.load(m_doc, node);
            // Set right after load, so the double wall's gap height field carries the localised
            // "BottomGap" label.
            itUserControlSplittingWallDB.itUserControlSplitting.itUserControlGapHeight.LabelText = Localisation.Localise("BottomGap" );

          }
          break;
        case ProductType.SolidSlab:
          itUserControlSplittingSlabSD.load(m_doc, node);
          break;
        case ProductType.GirderSlab:
          itUserControlSplittingSlabGD.load(m_doc, node);
          break;
        case ProductType.HollowcoreSlab:
          userControlSplittingSlabHC.load(m_doc, node);
          break;
      }
    }
    /// <summary>
    /// Maps each product to its own shop drawing control, always loading from the given node.
    /// </summary>
    private void setShopDrawingDataToDlg(ItCfgNode node, ProductType productType,  bool bSetData)
    {
      switch (productType)
      {
        case ProductType.SingleWallPanel:
          userControlSDWShopDrawing.load(m_doc,node, productType);
          break;
        case ProductType.SandwichWall:
          userControlSWWShopDrawing.load(m_doc, node, productType);
          break;
        case ProductType.DoubleWall:
          userControlDBWShopDrawing.load(m_doc, node, productType);
          break;
        case ProductType.SolidSlab:
          userControlSDSShopDrawing.load(m_doc, node, productType);
          break;
        case ProductType.HollowcoreSlab:
          userControlHCSShopDrawing.load(m_doc,node, productType);
          break;
        case ProductType.GirderSlab:
          userControlGDSShopDrawing.load(m_doc , node, productType);
          break;
      }
    }
    private void setReinfTypes(ItUserControlReinfTypes userControlReinfTypes, ProductType productType,  bool bSetData)
    {
      // With bSetData false, as after a removal, the page is left as it is.
      if (!bSetData)
      {
        return;
      }
      // The node passed to setDataToDlg is not used; the base path for the product is resolved
      // from the root of m_xConfig, and a missing node loads nothing.
      ItCfgNode node = m_xConfig.rootNode;

      //Config_CfgNode
      var reinforcingNode = node[ItConfig.getBasePathReinfTypes(productType)];
      if (reinforcingNode.isNull())
      {
        return;
      }

      switch (productType)
      {
        case ProductType.SolidSlab:
          {
            // Slabs load only the Area reinforcement subnode into their area control.
            ItCfgNode reinfNode = reinforcingNode[ItConfig.getSubPathReinfTypes(ReinforcementType.Area)];
            userControlReinfTypeAreaSDS.initDialog(m_doc, reinfNode, ReinforcementType.Area, productType);
          }
          break;
        case ProductType.GirderSlab:
          {
            ItCfgNode reinfNode = reinforcingNode[ItConfig.getSubPathReinfTypes(ReinforcementType.Area)];
            userControlReinfTypesAreaGDS.initDialog(m_doc, reinfNode, ReinforcementType.Area, productType);
          }
          break;
        case ProductType.SingleWallPanel:
        case ProductType.SandwichWall:
        case ProductType.DoubleWall:
          {
            // Walls pass the whole base node to the control given by the caller.
            userControlReinfTypes.initDialog(m_doc, reinforcingNode, productType);
          }
          break;
      }
    }
    private void setDefaultReinfTypes(ItUserControlDefaultReinfTypes userControlDefReinfTypes, ItCfgNode nodeDefReinfTypes, ProductType productType, bool bSetData)
    {
      // Nothing happens when bSetData is false or there is no defaults node.
      if (!bSetData || nodeDefReinfTypes == null)
      {
        return;
      }
      ItCfgNode node = m_xConfig.rootNode;

      //Config_CfgNode => Settings_CfgNode
      var parentNode = node[ItConfig.getBasePathReinfTypes(productType)];

      // The defaults are read from the page's own node into a fresh object, and the control also
      // gets the product's base reinforcement node.
      ItDefReinfTypesWall defReinfTypes = new ItDefReinfTypesWall();
      defReinfTypes.readFromConfig(nodeDefReinfTypes);

      userControlDefReinfTypes.initDialog(m_doc, parentNode, defReinfTypes, productType);
    }
    #endregion

    #region control data fill
    /// <summary>
    /// Three cases: with a node and bSetData, the box is enabled and checked from valueAsBool; with
    /// a null node, its text is cleared and it is disabled; with a node but bSetData false, it is
    /// left unchanged.
    /// </summary>
    public static void setCheckBox(CheckBox checkBox, ItCfgNode node, bool bSetData)
    {
      //node is being deleted here a lot
      if (node != null && bSetData)
      {
        checkBox.Enabled = true;
        checkBox.Checked = node.valueAsBool;
      }
      else
      {
        if (node == null)
        {
          checkBox.Text = string.Empty;
          checkBox.Enabled = false;
        }
      }
    }

    public static void setComboBox(CustomComboBox comboBox, List<string> listItems, ItCfgNode node, bool bSetData, string path, bool bLocalize = false, bool showNoSelection = true)
    {
      // In debug builds, asserts that path is empty or an existing directory.
      ItDebug.assert(string.IsNullOrWhiteSpace(path) || Directory.Exists(path), String.Format("Directory {0} doesn't exist.", path) );
      // Clearing also resets SelectedIndex to -1, which stays if nothing is selected later.
      comboBox.Items.Clear();

      // Operation can be described by extended string representation
      var curEntity = node?.name;
      // So for some elements it's optional to create no family specification
      if (curEntity == "CenterOfGravityDisplayFamily" || curEntity == "FamilyName")
      {
        if (showNoSelection)
        {
          comboBox.Items.Add(_cfgNoSelection);
        }
      }

      //node is being deleted here a lot
      if (node != null && bSetData)
      {
        comboBox.Enabled = true;
        addItemsToCombobox(listItems, bLocalize, comboBox);

        int index = -1;
        // comboContainsValue reports a match at index 0 when the node's value is empty, so an
        // empty FamilyName selects the "no selection" entry.
        bool itemfound = comboContainsValue(comboBox, node, out index);
        // The bound check keeps an index beyond the items from being assigned.
        if (itemfound && index < comboBox.Items.Count)
        {
          comboBox.SelectedIndex = index;
        }
        //preselect first item if none was selected before show that in dialog
        else if (showNoSelection && comboBox.Items.Count > 0)
        {
          comboBox.SelectedIndex = 0;
        }
      }
      else
      {
        // A null node clears and disables the combo; a node with bSetData false leaves it empty
        // but enabled.
        if (node == null)
        {
          comboBox.Text = string.Empty;
          comboBox.Enabled = false;
        }
      }

      // A new ToolTip is created on each call and shows path, which may be empty.
      var toolTip = new ToolTip();
      toolTip.SetToolTip(comboBox, path);
    }

    private static bool comboContainsValue(CustomComboBox comboBox, ItCfgNode node, out int index)
    {
      // index starts at 0, so an empty node value yields true with index 0, and no match yields
      // false with index 0.
      index = 0;
      string nodeValue = node.value;
      if (string.IsNullOrEmpty(nodeValue))
      {
        return true;
      }

      // The first item whose value equals the node value wins. Wrapped items compare their val();
      // plain strings compare their own text. Both comparisons are ordinal and case-sensitive.
      foreach (var item in comboBox.Items)
      {
        ItComboboxItemCfg itemCfg = item as ItComboboxItemCfg;
        if (itemCfg != null)
        {
          var itemVal = itemCfg.val();
          if (!nodeValue.Equals(itemVal))
          {
            continue;
          }
          index = comboBox.Items.IndexOf(itemCfg);
          return true;
        }
        //only changes value if item is of itemCfg type 
        //this means the value is not from configuration xml
        //so a search for the same string is necessary 
        //so there are 2 programmed cases for the combobox
        if (item is string && nodeValue.Equals(item as string))
        {
          index = comboBox.Items.IndexOf(item);
          return true;
        }
      }


      return false;
    }

    /// <summary>
    /// Items keep the order of listItems; with bLocalize each is wrapped in ItComboboxItemCfg,
    /// which comboContainsValue matches through val().
    /// </summary>
    private static void addItemsToCombobox(List<string> listItems, bool bLocalize, CustomComboBox comboBox)
      {
        foreach (string valueFromCollector in listItems)
        {
          if (bLocalize)
        {
            ItComboboxItemCfg itemCfg = new ItComboboxItemCfg(valueFromCollector);
            comboBox.Items.Add(itemCfg);
          }
          else
        {
            comboBox.Items.Add(valueFromCollector);
          }
        }
    }

    /// <summary>
    /// Graps the famiy types of the selected combobox family and sets the types combobox
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="comboBoxTypes"></param>
    public static void resetComboBox(Jalranix.ZALRERIO.UserInterface.DocumentWrapper doc, CustomComboBox comboBoxTypes, string sFamilyName, ItCfgNode nodeType, bool bProfile)
    {
      // Looks up the types of sFamilyName and refills the types combo with bSetData true. It then
      // overrides the selection by count: e.g. three items select index 1, one item selects index
      // 0, none leaves no selection.
      string path;
      List<string> typeNames = getFamilyTypes(doc, sFamilyName, bProfile, out path);
      setComboBox(comboBoxTypes, typeNames, nodeType, true,  path);
      if (comboBoxTypes.Items.Count > 1)
      {
        comboBoxTypes.SelectedIndex = 1;
      }
      else if(comboBoxTypes.Items.Count == 1)
      {
        comboBoxTypes.SelectedIndex = 0;
      }
    }

    public static void setComboBoxFamily(Jalranix.ZALRERIO.UserInterface.DocumentWrapper doc, CustomComboBox comboBoxNames, CustomComboBox comboBoxTypes,List<string> listNames, ItCfgNode node,ProductType productType, bool bSetData, bool bProfile, string sPath, bool showNoSelection = true)
    {

      // An empty name list leaves both combos disabled and unfilled.
      if (listNames.none())
     {
      comboBoxNames.Enabled = listNames.any();
      comboBoxTypes.Enabled = comboBoxNames.Enabled;
      return;
     }

      // The names combo is filled first, so its resulting Text picks the family whose types fill
      // the second combo. sPath is then overwritten by getFamilyTypes, so the types tooltip shows
      // the path it reports.
      setComboBox(comboBoxNames,listNames, node["FamilyName"], bSetData, sPath, false, showNoSelection);

      List<string> typeNames = getFamilyTypes(doc, comboBoxNames.Text, bProfile, out sPath);
      setComboBox(comboBoxTypes, typeNames, node["FamilyType"], bSetData, sPath);
    }

    #endregion control data fill

    #region get Data from dialog
    /// <summary>
    /// Triggers all handlers of dialogs to fill the xmlconfig with data filled in the dialog 
    /// </summary>
    private void getDataFromDlg()
    {
      //Store data from loaded (VISITED) panels only
      foreach( var oPanel in panels.Where(data => data.panelLoaded))
      {
        // Writes back only visited pages, by panel Name; config values of unvisited pages stay as
        // they were loaded. The Wall and Slab general pages use the ElementType overload, the
        // product general pages the ProductType overload.
        if (oPanel.panel.Name == "panelGeneralWall")
        {
          getGeneralDataFromDlg(ElementType.Wall);
        }
        //general page
        else if (oPanel.panel.Name == "panelSDWGeneral")
        {
          getGeneralDataFromDlg(ProductType.SingleWallPanel);
        }
        //element page
        else if (oPanel.panel.Name == "panelSDWElement")
        {
          getElementDataFromDlg(ProductType.SingleWallPanel);
        }
        //splitting page
        else if (oPanel.panel.Name == "panelSDWSplitting")
        {
          getSplittingDataFromDlg(ProductType.SingleWallPanel);
        }
        //shop drawing page
        else if (oPanel.panel.Name == "panelShopDrawingSDW")
        {
          getShopDrawingDataFromDlg(ProductType.SingleWallPanel);
        }
        //reinforcement types page
        else if (oPanel.panel.Name == "panelSDWReinforcementTypes")
        {
          getReinfTypeDefinitionenFromDlg(ProductType.SingleWallPanel);
        }
        //reinforcement types default page
        else if (oPanel.panel.Name == "panelReinfTypeDefaultSDW")
        {
          getReinfTypeDefaultsFromDlg(ProductType.SingleWallPanel);
        }
        //general page
        else if (oPanel.panel.Name == "panelSWWGeneral")
        {
          getGeneralDataFromDlg(ProductType.SandwichWall);
        }
        //element page
        else if (oPanel.panel.Name == "panelSWWElement")
        {
          getElementDataFromDlg(ProductType.SandwichWall);
        }
        //splitting page
        else if (oPanel.panel.Name == "panelSWWSplitting")
        {
          getSplittingDataFromDlg(ProductType.SandwichWall);
        }
        //shop drawing page
        else if (oPanel.panel.Name == "panelSWWShopDrawing")
        {
          getShopDrawingDataFromDlg(ProductType.SandwichWall);
        }
        //reinforcement types page
        else if (oPanel.panel.Name == "panelSWWReinforcementTypes")
        {
          getReinfTypeDefinitionenFromDlg(ProductType.SandwichWall);
        }
        //reinforcement types default page
        else if (oPanel.panel.Name == "panelReinfTypeDefaultSWW")
        {
          getReinfTypeDefaultsFromDlg(ProductType.SandwichWall);
        }
        //general page
        else if (oPanel.panel.Name == "panelDBWGeneral")
        {
          getGeneralDataFromDlg(ProductType.DoubleWall);
        }
        //element page
        else if (oPanel.panel.Name == "panelDBWElement")
        {
          getElementDataFromDlg(ProductType.DoubleWall);
        }
        //splitting page
        else if (oPanel.panel.Name == "panelDBWSplitting")
        {
          getSplittingDataFromDlg(ProductType.DoubleWall);
        }
        //shop drawing page
        else if (oPanel.panel.Name == "panelDBWShopDrawing")
        {
          getShopDrawingDataFromDlg(ProductType.DoubleWall);
        }
        //reinforcement types page
        else if (oPanel.panel.Name == "panelDBWReinforcementTypes")
        {
          getReinfTypeDefinitionenFromDlg(ProductType.DoubleWall);
        }
        //reinforcement types default page
        else if (oPanel.panel.Name == "panelReinfTypeDefaultDBW")
        {
          getReinfTypeDefaultsFromDlg(ProductType.DoubleWall);
        }
        else if (oPanel.panel.Name == "panelGeneralSlab")
        {
          getGeneralDataFromDlg( ElementType.Slab);
        }
        //general page
        else if (oPanel.panel.Name == "panelSDSGeneral")
        {
          getGeneralDataFromDlg(ProductType.SolidSlab);
        }
        //element page
        else if (oPanel.panel.Name == "panelSDSElement")
        {
          getElementDataFromDlg(ProductType.SolidSlab);
        }
        //splitting page
        else if (oPanel.panel.Name == "panelSDSSplitting")
        {
          getSplittingDataFromDlg(ProductType.SolidSlab);
        }
        //shop drawing page
        else if (oPanel.panel.Name == "panelSDSShopDrawing")
        {
          getShopDrawingDataFromDlg(ProductType.SolidSlab);
        }
        //reinforcement types page
        else if (oPanel.panel.Name == "panelSDSReinforcementTypes")
        {
          getReinfTypeDefinitionenFromDlg(ProductType.SolidSlab);
        }
        //general page
        else if (oPanel.panel.Name == "panelGDSGeneral")
        {
          getGeneralDataFromDlg(ProductType.GirderSlab);
        }
        //element page
        else if (oPanel.panel.Name == "panelGDSElement")
        {
          getElementDataFromDlg(ProductType.GirderSlab);
        }
        //splitting page
        else if (oPanel.panel.Name == "panelGDSSplitting")
        {
          getSplittingDataFromDlg(ProductType.GirderSlab);
        }
        //shop drawing page
        else if (oPanel.panel.Name == "panelGDSShopDrawing")
        {
          getShopDrawingDataFromDlg(ProductType.GirderSlab);
        }
        //reinforcement types page
        else if (oPanel.panel.Name == "panelSDSReinforcementTypes")
        {
          getReinfTypeDefinitionenFromDlg(ProductType.GirderSlab);
        }
        //general page
        else if (oPanel.panel.Name == "panelHCSGeneral")
        {
          getGeneralDataFromDlg(ProductType.HollowcoreSlab);
        }
        //splitting page
        else if (oPanel.panel.Name == "panelHCSSplitting")
        {
          getSplittingDataFromDlg(ProductType.HollowcoreSlab);
        }
        //shop drawing page
        else if (oPanel.panel.Name == "panelShopDrawingHCS")
        {
          getShopDrawingDataFromDlg(ProductType.HollowcoreSlab);
        }
        else if (oPanel.panel.Name == "panelBuiltInPartsAnnotation")
        {
          // Writes the annotation control's data, then the four parameter values into
          // m_annotationNode.
          userControlBuiltInPartsAnnotations.getDataFromDlg();
          getAnnotationParamDataFromDlg();
        }
        else if (oPanel.panel.Name == "panelBuiltInPartsDimensioning")
        {
          userControlBuiltInPartsDimensioning.getDataFromDlg();
        }
        else if (oPanel.panel.Name == "panelGirderTypes")
        {
          usrCtrlGirderTypes.getDataFromDlg();
        }
        else if (oPanel.panel.Name == "panelUnitechnik52")
        {
          userControlUnitechnik52.getDataFromDlg();
        }
        else if (oPanel.panel.Name == "panelUnitechnik60")
        {
          userControlUnitechnik60.getDataFromDlg();
        }
        else if (oPanel.panel.Name == "panelPXML")
        {
          userControlPXML.getDataFromDlg();
        }
        //V28 (09102019)
        else if (oPanel.panel.Name == "panelUXML")
        {
          userControlUXML.getDataFromDlg();
        }
      }
    }

    private void getAnnotationParamDataFromDlg()
    {
      // Skipped when no annotation node has been remembered.
      if (m_annotationNode.isNull())
      {
        return;
      }

      // Writes back to the node remembered when the page was shown.
      m_annotationNode["FirstShell"].value  = lblParamTextFirstShell.StringValue;
      m_annotationNode["SecondShell"].value = lblParamTextSecondShell.StringValue;
      m_annotationNode["FarFace"].value     = lblParamTextFarFace.StringValue;
      m_annotationNode["NearFace"].value    = lblParamTextNearFace.StringValue;
    }

    /// <summary>
    /// General pages of the Wall and Slab elements, using the positioning controls.
    /// </summary>
    void getGeneralDataFromDlg(Jalranix.ZALRERIO.ElementType elementType)
    {
      switch (elementType)
      {
        case ElementType.Slab:
          userControlPositioningSlab.getDataFromDlg();
          break;
        case ElementType.Wall:
          userControlPositioningWall.getDataFromDlg();
          break;
        default:
          break;
      }
    }
    /// <summary>
    /// Product general pages; these controls write through getDataFromControl.
    /// </summary>
    void getGeneralDataFromDlg(ProductType productType)
    {
      switch (productType)
      {
        case ProductType.HollowcoreSlab:
          userControlHCSPositioningPT.getDataFromControl();
          break;
        case ProductType.SolidSlab:
          userControlSDSPositioningPT.getDataFromControl();
          break;
        case ProductType.GirderSlab:
          userControlGDSPositioningPT.getDataFromControl();
          break;
        case ProductType.SingleWallPanel:
          userControlSDWPositioningPT.getDataFromControl();
          break;
        case ProductType.SandwichWall:
          userControlSWWPositioningPT.getDataFromControl();
          break;
        case ProductType.DoubleWall:
          userControlDBWPositioningPT.getDataFromControl();
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Mirrors setElementDataToDlg: the same controls per product, and nothing for other products.
    /// </summary>
    void getElementDataFromDlg(ProductType productType)
    {
      switch (productType)
      {
        case ProductType.SingleWallPanel:
          userControlLiftersSDW.getDataFromDlg();
          userControlConnectionsSDW.getDataFromDlg();
          break;
        case ProductType.SandwichWall:
          userControlLiftersSWW.getDataFromDlg();
          userControlConnectionsSWW.getDataFromDlg();
          break;
        case ProductType.DoubleWall:
          userControlLiftersDBW.getDataFromDlg();
          break;
        case ProductType.SolidSlab:
          userControlLiftersSDS.getDataFromDlg();
          break;
      }
    }
    void getSplittingDataFromDlg(ProductType productType)
    {
      // The target is resolved again from m_xConfig as product base path plus "Splitting", not
      // taken from the node the page was loaded with; a missing node writes nothing.
      ItCfgNode node = m_xConfig.rootNode[ItConfig.formatConfigNodePath(ItConfig.getBasePathForProduct(productType), "Splitting")];
      if (node.isNull())
        {
        return;
        }
      switch (productType)
      {
        case ProductType.SingleWallPanel:
          itUserControlSplittingWallSD.btnOk_Click(m_doc, node);
          break;
        case ProductType.SandwichWall:
          itUserControlSplittingWallSW.btnOk_Click(m_doc, node);
          break;
        case ProductType.DoubleWall:
          itUserControlSplittingWallDB.btnOk_Click(m_doc, node);
          break;
        case ProductType.SolidSlab:
          itUserControlSplittingSlabSD.btnOk_Click(m_doc, node);
          break;
        case ProductType.GirderSlab:
          itUserControlSplittingSlabGD.btnOk_Click(m_doc, node);
          break;
        case ProductType.HollowcoreSlab:
          // The hollowcore control writes through GetSplittingData; the others through btnOk_Click
          // with the document.
          userControlSplittingSlabHC.GetSplittingData(node);
          break;
        default:
          break;
      }

    }
    void getShopDrawingDataFromDlg(ProductType productType)
    {
      // A missing shop drawing node for the product means nothing is written.
      ItCfgNode node = m_xConfig.rootNode[ItConfig.getShopDrawingPathForProduct(productType)];
      if (node.isNull())
        {
        return;
        }

        ItCfgNode templateNode = node["Template"];
      ItCfgNode UniformLoadFamilyNode = node["CenterOfGravityDisplayFamily"];

      // Each product's control writes into the resolved node through btnOk_Click, with the
      // document and product type.
      switch (productType)
      {
        case ProductType.SingleWallPanel:
          userControlSDWShopDrawing.btnOk_Click(m_doc, node, productType);
          break;
        case ProductType.SandwichWall:
          userControlSWWShopDrawing.btnOk_Click(m_doc, node, productType);
          break;
        case ProductType.DoubleWall:
          userControlDBWShopDrawing.btnOk_Click(m_doc, node, productType);
          break;
        case ProductType.SolidSlab:
          userControlSDSShopDrawing.btnOk_Click(m_doc, node, productType);
          break;
        case ProductType.HollowcoreSlab:
          userControlHCSShopDrawing.btnOk_Click(m_doc, node, productType);
          break;
        case ProductType.GirderSlab:
          userControlGDSShopDrawing.btnOk_Click(m_doc, node, productType);
          break;
        default:
          break;
      }
    }
    void getReinfTypeDefinitionenFromDlg(ProductType productType)
    {
    }
    void getReinfTypeDefaultsFromDlg(ProductType productType)
    {
      // Only wall products have reinforcement defaults; for any other product nothing is written.
      if (!productType.isWall())
      {
        return;
      }

      // The control fills a fresh defaults object, which is then written whole to the product's
      // defaults path in m_xConfig.
      ItDefReinfTypesWall defReinfTypes = new ItDefReinfTypesWall();

      switch (productType)
      {
        case ProductType.SingleWallPanel:
          userControlDefaultReinfTypesSDW.getDataFromDlg(defReinfTypes);
          break;
        case ProductType.SandwichWall:
          userControlDefaultReinfTypesSWW.getDataFromDlg(defReinfTypes);
          break;
        case ProductType.DoubleWall:
          userControlDefaultReinfTypesDBW.getDataFromDlg(defReinfTypes);
          break;
        default:
          break;
      }
      defReinfTypes.writeToConfig(m_xConfig.rootNode[ItConfig.getBasePathDefReinfTypes(productType)]);
    }
  
    public static void getComboBoxFamily(ItCfgNode node, CustomComboBox comboBoxName, CustomComboBox comboBoxType)
    {
      // The displayed Text of both combos is stored, not an item's value; "no selection" becomes
      // empty, and a missing child node is skipped.
      var itemizedNode = node["FamilyName"];
      if( itemizedNode.isNotNull())
      {
        itemizedNode.value = comboBoxName.Text == _cfgNoSelection ? string.Empty : comboBoxName.Text;
      }

      itemizedNode = node["FamilyType"];
      if( itemizedNode.isNotNull())
      {
        itemizedNode.value = comboBoxType.Text == _cfgNoSelection ? string.Empty : comboBoxType.Text;
      }
    }

       public static void getValueWithRespect2NoSelection(ItCfgNode node, CustomComboBox comboBox)
       {
         // A null node or combo triggers a debug assertion and returns without writing.
         if (node.isNull())
         {
            ItDebug.assert(false, "Cfg node is null");
            return;
         }

         if(comboBox.isNull())
         {
            ItDebug.assert(false, "comboBox is null");
            return;
         }

         // "no selection" is stored as an empty string; any other text is stored as shown.
         if( comboBox.Text == _cfgNoSelection)
         {
           node.value = string.Empty;
         }
         else
         {
           node.value = comboBox.Text;
         }
   }

      /// <summary>
      /// Search for supported types associated with prototype
      /// </summary>
      /// <param name="sFamilyName">Prototype name</param>
      /// <param name="bProfile">True if 'sFamilyName' refers to profile</param>
      /// <returns> Type names, where the selected item of comboBox will be updated</returns>
      public static List<string> getFamilyTypes(Jalranix.ZALRERIO.UserInterface.DocumentWrapper doc, string sFamilyName, bool bProfile, out string sPath)
      {
        // The family hosting behaviour that FamiliesProvider reports is discarded; the types come
        // from the shared m_FamiliesList, searched in the profile group when bProfile is set and
        // the generic group otherwise.
        Autodesk.Revit.DB.FamilyHostingBehavior docType;
        List<string> types = FamiliesProvider.GetFamilyTypes(doc,
                                                             m_FamiliesList,
                                                             sFamilyName,
                                                             bProfile ? FamilyGroup.PROFILE : FamilyGroup.GENERIC,
                                                             out docType,
                                                             out sPath);
        return types;
      }
    #endregion


# region Event Handlers Necessary for cultureInfo
    /// <summary>
    /// Both CurrentCulture and CurrentUICulture are set to the original CurrentCulture; the
    /// original UI culture is not stored separately.
    /// </summary>
    private void ItDlgConfig_FormClosed(object sender, FormClosedEventArgs e)
    {
      //We need to restore the original culture as we previously forced to English culture
     System.Threading.Thread.CurrentThread.CurrentCulture = mOrigCulture;
     System.Threading.Thread.CurrentThread.CurrentUICulture = mOrigCulture;
    }
#endregion

    #region shortcuts to opened panel
    /// <summary>
    /// Derives the product from the visible panel's Name; e.g. "panelGeneralWall" has none of the
    /// substrings and, like having no visible panel, gives Unknown.
    /// </summary>
    protected ProductType productType()
    {
      if( visiblePanel.isNotNull())
      {
        if (visiblePanel.Name.Contains(_PanelSDW))
        {
          return ProductType.SingleWallPanel;
        }
        if (visiblePanel.Name.Contains(_PanelSWW))
        {
          return ProductType.SandwichWall;
        }
        if (visiblePanel.Name.Contains(_PanelDBW))
        {
          return ProductType.DoubleWall;
        }
        if (visiblePanel.Name.Contains(_PanelHCS))
        {
          return ProductType.HollowcoreSlab;
        }
        if (visiblePanel.Name.Contains(_PanelGDS))
        {
          return ProductType.GirderSlab;
        }
        if (visiblePanel.Name.Contains(_PanelSDS))
        {
          return ProductType.SolidSlab;
        }
      }
      return ProductType.Unknown;
    }
#endregion

    #region Search in tree by text
    private void txtSearch_TextChanged(object sender, EventArgs e)
    {
      //avoid unnecessary search in huge trees
      if (txtSearch.Text.Length < 2)
      {
        foundNodes = null;
        lastFoundIndex = -1;
        return;
      }

      //rough search for exact match first 
      TreeNode foundNode = TreeViewConfig.findNode(txtSearch.Text);
      //string search after when rough search didnt find 
      if (foundNode.isNull())
        {
      // Nodes.Find matches keys, which addNodes set equal to the localised text, so this finds
      // nodes whose text equals the search string exactly.
      foundNodes = TreeViewConfig.Nodes.Find(txtSearch.Text, true);
      if (foundNodes.Any())
      {
            foundNode = foundNodes.First();
            lastFoundIndex = 0;
          }
        }

      if (foundNode.isNull())
      {
        //case insensitive exact match search
        foundNodes = TreeViewConfig.findNodes(txtSearch.Text, true);
        if (foundNodes.Any())
        {
          foundNode = foundNodes.First();
          lastFoundIndex = 0;
          string panelName = getPanelName(foundNode);
          if (string.IsNullOrWhiteSpace(panelName) && foundNodes.Length > 1)
          {
            // Advances from index 0, so btnSearchNext_Click checks the hits from index 1 on and
            // wraps around.
            btnSearchNext_Click(null, null);
            return;
          }
          }
        }

        // With no hit at all the search state is reset and the selection stays.
        if (foundNode.isNull())
        {
        //if nothing was foud reset search
        foundNodes = null;
        lastFoundIndex = -1;

        }

      // Selecting raises AfterSelect, which may move on to the next node that has a page.
      if (foundNode != null)
        {
        TreeViewConfig.SelectedNode = foundNode;
      }
    }

    private void btnSearchNext_Click(object sender, EventArgs e)
    {
      //ignore search if nothing was found
      if (foundNodes.isNull())
      {
        return;
      }

      // Moves cyclically to the next hit; e.g. with three hits and lastFoundIndex 2 it wraps to 0.
      lastFoundIndex++;
      if (lastFoundIndex >= foundNodes.Length)
      {
        lastFoundIndex = 0;
      }

      //save initial search index
      int startFindingIndex = lastFoundIndex;
      // Hits without a page are skipped until one with a page is found or a full cycle returns to
      // the start; in that case the start hit is selected even without a page.
      TreeNode foundNode = foundNodes[lastFoundIndex];
      string panelName = getPanelName(foundNode);
      //search next hit as long its not the intial hit
      while (string.IsNullOrWhiteSpace(panelName))
      {
        lastFoundIndex++;
        if (lastFoundIndex >= foundNodes.Length)
        {
          lastFoundIndex = 0;
        }
        foundNode = foundNodes[lastFoundIndex];
        panelName = getPanelName(foundNode);
        if (startFindingIndex == lastFoundIndex)
      {
          break;
      }
    }

      TreeViewConfig.SelectedNode = foundNode;
    }

#endregion

    /// <summary>
    /// Gets triggered on user control data change on all triggering user controls
    /// it validates if there are any controls with wrong data and empty textboxes 
    /// if no error or empty textboxes were found it enables the OK button
    /// </summary>
    public void userControl_Validated(object sender, EventArgs args)
    {
      // Every validation event re-checks the whole form and sets cmdOk's enabled state.
      ValidatableUserControl.ToggleControlEnableState(this, cmdOk);
    }

    void OnClick(object sender, System.EventArgs e)
    {
      // If the families-path dialog returns false, nothing changes.
      if( ! DlgSyncFamilies.UpdateFamilyPathRegistryDlg(this.Handle, false) )
        return;
      // The label is refreshed from the newly stored families path, and the family list is
      // synchronised from that folder.
      lblDataFolder.Text = FamiliesProvider.GetFamiliesPath(Jalranix.ZALRERIO.FamilyGroup.MAIN_FOLDER);

      m_FamiliesList.Clear();
      // The working config is dropped and created anew by m_config, then stored into it inside a
      // transaction; values typed on pages are not written into the new config first.
      m_xConfig = null;
      m_FamiliesList = Jalranix.ZALRERIO.FileIO.RevitFamilies.SynchroniseContent(lblDataFolder.Text);

      using (ItTransaction t = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("transactionNameZALRERIOUpdateConfig")))
      {
        m_config.createConfigData(out m_xConfig);
        m_config.setConfigData(m_xConfig);
        t.commit();
      }
      //resets tree view
      string selectedNode = (TreeViewConfig.SelectedNode ?? TreeViewConfig.TopNode). FullPath;

      reInitDialog();
      //restore last used node
      TreeNode foundNode = TreeViewConfig.findNode(selectedNode);
      TreeViewConfig.SelectedNode = foundNode ?? TreeViewConfig.TopNode;
    }

    /// <summary>
    /// Supports requests for help via F1 key
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="hlpevent"></param>
    private void ItDlgConfig_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      // UseShellExecute hands helpLink to the shell, which opens it with its default handler.
      System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(helpLink) { UseShellExecute = true });
    }
  }
}
