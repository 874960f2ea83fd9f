/*
 * Lets the user pick and edit the edge (opening) reinforcement type and the lintel reinforcement
 * type for a list of openings, driven by the first element in the list. The constructor loads or
 * creates that element's opening data and copies its reinforcement types into the public *New
 * properties. It then fills both combos from config nodes, pre-selecting the stored names. The
 * Modified handlers replace a *New value with one read from config when the combo text changes.
 * The Edited handlers run a sub-dialog on a copy and keep it only on OK. Callers read the results
 * from the *New properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;

namespace Autodesk.Precast.UI.Openings
{
  public partial class DlgOpeningsOptions : Form
  {
    /// <summary>
    /// Localised at type load; _lclStrNoneSelected becomes item 0 of both combos, and _lclStrNone
    /// is the name the Modified handlers compare against when no type is set.
    /// </summary>
    static readonly string _lclStrNoneSelected = RalraNia.Localisation.Localise("cfgNoneSelection");
    static readonly string _lclLintelLabel = RalraNia.Localisation.Localise("lblLintelType");
    static readonly string _lclEdgeLabel = RalraNia.Localisation.Localise("lblEdgeOpening");
    static readonly string _lclStrNone = RalraNia.Localisation.Localise("None");

    /// <summary>
    /// Holds the full list passed in, but all data and config lookups below use only inputElement,
    /// its first entry.
    /// </summary>
    List<Autodesk.Revit.DB.Element> m_openings;
    /// <summary>
    /// Decides whether door or window config paths, type classes and edit dialogs are used.
    /// </summary>
    OpeningType m_InputElemType;

    Autodesk.Revit.DB.Element inputElement { get; set; }
    Autodesk.Revit.DB.Wall wall { get; set; }
    /// <summary>
    /// Set by FillComboWithLintelTypes from the config node, not from the wall directly;
    /// ptGirderWall switches every lintel step to the girder lintel type.
    /// </summary>
    ProductType hostWallProductType { get; set; }
    /// <summary>
    /// Results for the caller; each is a separate instance filled by copyFrom, so edits do not go
    /// into openingData's own reinforcement objects.
    /// </summary>
    public ItReinfTypeWallOpening reinfTypeOpeningNew { get; private set; }
    public ItReinfTypeLintel reinfTypeLintelNew { get; private set; }
    public ItReinfTypeLintelGirder reinfTypeLintelGirderNew { get; private set; }
    ItOpeningBase openingData { get; set; }

    public DlgOpeningsOptions(List<Autodesk.Revit.DB.Element> openings) : this()
    {
      if (openings.any())
      {
        inputElement = openings.FirstOrDefault();
        m_openings = openings;
      }
      // If no opening data can be obtained, the *New properties stay null and both combos hold
      // only the none entry; the handlers then return early because openingData is null.
      bool ok = ComputeInfo(inputElement);
      if (!ok)
      {
        return;
      }

      if (openingData.reinfTypeOpening == null)
      {
        reinfTypeOpeningNew = null;
      }
      else
      {
        // getReinfTypeInstance supplies the instance type matching the opening data, so copyFrom
        // gets a compatible target.
        reinfTypeOpeningNew = openingData.getReinfTypeInstance();
        reinfTypeOpeningNew.copyFrom(openingData.reinfTypeOpening);
      }

      if (openingData.reinfTypeLintel == null)
      {
        reinfTypeLintelNew = null;
      }
      else
      {
        reinfTypeLintelNew = new ItReinfTypeLintel();
        reinfTypeLintelNew.copyFrom(openingData.reinfTypeLintel);
      }

      if (openingData.reinfTypeLintelGirder.isNull())
      {
        reinfTypeLintelGirderNew = null;
      }
      else
      {
        reinfTypeLintelGirderNew = new ItReinfTypeLintelGirder();
        reinfTypeLintelGirderNew.copyFrom(openingData.reinfTypeLintelGirder);
      }

      // Must run after the *New copies exist and after ComputeInfo set wall and m_InputElemType,
      // which both fill methods use.
      FillComboWithReinforcementTypes();
      FillComboWithLintelTypes();
    }
    private DlgOpeningsOptions()
    {
      InitializeComponent();
      RalraNia.Localisation.Localise(this);

      // Adding the none entry first puts it at index 0, so config types start at index 1 and index
      // 0 means no reinforcement.
      userControlOpeningsReinf1.AddItemsToReinfTypeCombo(_lclStrNoneSelected);
      userControlOpeningsReinf1.LabelText = _lclEdgeLabel;

      userControlOpeningsReinf2.AddItemsToReinfTypeCombo(_lclStrNoneSelected);
      userControlOpeningsReinf2.LabelText = _lclLintelLabel;

      // Handlers are attached before the public constructor fills the combos and sets
      // IndexSelected.
      userControlOpeningsReinf1.ReinforcementTypeModified += EventHandlerFunc_EdgeReinfModified;
      userControlOpeningsReinf1.ReinforcementTypeEdited += EventHandlerFunc_EdgeReinfEdited;

      userControlOpeningsReinf2.ReinforcementTypeModified += EventHandlerFunc_LintelReinfModified;
      userControlOpeningsReinf2.ReinforcementTypeEdited += EventHandlerFunc_LintelReinfEdited;
    }
    /// <summary>
    /// Loads the opening data stored on the element under ItBase.guid; if none is stored, creates a
    /// fresh instance for the opening type and attaches it with addExtensionData. Returns false
    /// only when no instance exists for that type.
    /// </summary>
    bool ComputeInfo(Element elem)
    {
      m_InputElemType = elem.getOpeningType();
      wall = elem.getHost() as Autodesk.Revit.DB.Wall;

      //
      // data
      //
      openingData = elem.load<ItOpeningBase>(ItBase.guid, false);

      if (openingData == null)
      {
        openingData = m_InputElemType.getOpeningDataInstance();
        if (openingData == null) return false;
        openingData.addExtensionData(elem);
      }
      return true;
    }
    void FillComboWithReinforcementTypes()
    {
      // currently assuming doors and windows required, rare intances by stairs & landings can be ignored
      string path = ItConfig.getPathReinfTypes(m_InputElemType == OpeningType.Door ? ReinforcementType.ReinfTypeOpeningDoor : ReinforcementType.ReinfTypeOpeningWindow, wall.getProductType());
      ItCfgNode node = ItConfig.getNode(wall.Document, path);
      int reinfTypeCounter = 0;
      // Stays 0 (the none entry) when no config name matches. Example: types A, B, C with stored
      // name B give counter values 1, 2, 3 and indSelected 2, matching combo index 2 after the
      // none entry.
      int indSelected = 0;

      // Unlike the lintel method, node is used here without a null check.
      IList<ItCfgNode> nodes = node.getNamedChildren("ReinforcementType");
      foreach (ItCfgNode curNodeReinfType in nodes)
      {
        reinfTypeCounter++;
        userControlOpeningsReinf1.AddItemsToReinfTypeCombo(curNodeReinfType["Name"].value);

        // if selection is found for user control, record index
        if (openingData.reinfTypeOpening != null && openingData.reinfTypeOpening.nameReinfType == curNodeReinfType["Name"].value)
        {
          indSelected = reinfTypeCounter;
        }
      }
      userControlOpeningsReinf1.IndexSelected = indSelected;
    }
    void FillComboWithLintelTypes()
    {
      string path = ItConfig.getPathReinfTypes(ReinforcementType.ReinfTypeOpeningLintel, wall.getProductType());
      ItCfgNode node = ItConfig.getNode(wall.Document, path);
      // Falls back to pwtUndefined when no lintel config node exists, which makes the handlers
      // take the non-girder branch.
      hostWallProductType = node.isNotNull() ? node.getProductType() : ProductType.pwtUndefined;
      int reinfTypeCounter = 0;
      int indSelected = 0;

      // Without a node the combo keeps only the none entry and IndexSelected becomes 0.
      IList<ItCfgNode> nodes = node.isNotNull() ? node.getNamedChildren("ReinforcementType") : new List<ItCfgNode>();
      foreach (ItCfgNode curNodeReinfType in nodes)
      {
        reinfTypeCounter++;
        userControlOpeningsReinf2.AddItemsToReinfTypeCombo(curNodeReinfType["Name"].value);

        string selectedReinftype = null;
        // Girder walls match the combo against the girder lintel name; all other walls match
        // against the plain lintel name.
        if (hostWallProductType != ProductType.ptGirderWall && openingData.reinfTypeLintel.isNotNull())
        {
          selectedReinftype = openingData.reinfTypeLintel.nameReinfType;
        }
        if (hostWallProductType == ProductType.ptGirderWall && openingData.reinfTypeLintelGirder.isNotNull())
        {
          selectedReinftype = openingData.reinfTypeLintelGirder.nameReinfType;
        }
        // if selection is found for user control, record index
        if (selectedReinftype == curNodeReinfType["Name"].value)
        {
          indSelected = reinfTypeCounter;
        }
      }
      userControlOpeningsReinf2.IndexSelected = indSelected;
    }
    /// <summary>
    /// Edits a copy so that Cancel leaves reinfTypeOpeningNew unchanged; setDocument gives the copy
    /// the wall's document before the dialog sees it.
    /// </summary>
    void EventHandlerFunc_EdgeReinfEdited(object sender, EventArgs e)
    {
      if (openingData == null) return;

      //
      // Call dialog with copy of reinforcement data
      //
      var ReinfDataCopyWallOpenings = openingData.getReinfTypeInstance();
      ReinfDataCopyWallOpenings.copyFrom(reinfTypeOpeningNew);
      ReinfDataCopyWallOpenings.setDocument(wall.Document);

      Form dlg = null;
      // Doors get the door dialog; every other opening type uses the window dialog.
      if (m_InputElemType == OpeningType.Door)
      {

        dlg = new ItDlgReinfTypeDoor(ReinfDataCopyWallOpenings as ItReinfTypeDoor);
      }
      else
      {
        dlg = new ItDlgReinfTypeOpenings(ReinfDataCopyWallOpenings as ItReinfTypeWindowOpening);
      }

      dlg.Text = ReinfDataCopyWallOpenings.nameReinfType;

      DialogResult rt = dlg.ShowDialog();
      if (rt == DialogResult.OK)
      {
        // On OK, copies the edited data into a fresh instance instead of keeping the object the
        // dialog worked on.
        reinfTypeOpeningNew = openingData.getReinfTypeInstance();
        reinfTypeOpeningNew.copyFrom(ReinfDataCopyWallOpenings);
      }
    }
    void EventHandlerFunc_LintelReinfEdited(object sender, EventArgs e)
    {
      if (openingData == null) return;

      //
      // Call dialog with copy of reinforcement data
      //
      if (hostWallProductType != ProductType.ptGirderWall)
      {
        var ReinfDataCopyLintel = new ItReinfTypeLintel();
        ReinfDataCopyLintel.copyFrom(reinfTypeLintelNew);
        ReinfDataCopyLintel.setDocument(wall.Document);

        Autodesk.Precast.UI.Config.ItDlgReinfTypeLintel dlgLintel = new Autodesk.Precast.UI.Config.ItDlgReinfTypeLintel(ReinfDataCopyLintel);
        dlgLintel.Text = ReinfDataCopyLintel.nameReinfType;

        DialogResult rt = dlgLintel.ShowDialog();
        if (rt == DialogResult.OK)
        {
          reinfTypeLintelNew = new ItReinfTypeLintel();
          reinfTypeLintelNew.copyFrom(ReinfDataCopyLintel);
        }
      }
      else
      {
        var ReinfDataCopyGirder = new ItReinfTypeLintelGirder();
        ReinfDataCopyGirder.copyFrom(reinfTypeLintelGirderNew);
        ReinfDataCopyGirder.setDocument(wall.Document);


        Autodesk.Precast.UI.Config.ItDlgReinfTypeLintelGirder dlgLintel = new Autodesk.Precast.UI.Config.ItDlgReinfTypeLintelGirder(ReinfDataCopyGirder);
        dlgLintel.Text = ReinfDataCopyGirder.nameReinfType;
        DialogResult rt = dlgLintel.ShowDialog();
        if (rt == DialogResult.OK)
        {
          reinfTypeLintelGirderNew = new ItReinfTypeLintelGirder();
          reinfTypeLintelGirderNew.copyFrom(ReinfDataCopyGirder);
        }
      }
    }
    void EventHandlerFunc_EdgeReinfModified(object sender, EventArgs e)
    {
      // Returns early when the constructor bailed out because no opening data could be obtained.
      if (openingData == null) return;

      //
      // Update controls on form
      //
      userControlOpeningsReinf1.EnableEditAreaReinf = (userControlOpeningsReinf1.IndexSelected != 0);

      //
      // Get selected data and compare to existing, if different ->read from config to get new info
      //
      string selString = userControlOpeningsReinf1.Text;
      string curString = _lclStrNone;
      if (reinfTypeOpeningNew.isNotNull())
      {
        curString = reinfTypeOpeningNew.nameReinfType;
      }

      // Reloads from config only when the name differs, so re-selecting the current type keeps
      // changes made through the Edit dialog.
      if (selString != curString)
      {
        ReinforcementType enumReinfType = m_InputElemType == OpeningType.Door ? ReinforcementType.ReinfTypeOpeningDoor : ReinforcementType.ReinfTypeOpeningWindow;
        ItCfgNode node = ItConfig.getNode(wall.Document, ItConfig.getPathReinfTypes(enumReinfType, wall.getProductType()));
        // When no config node is found, the previous reinfTypeOpeningNew is kept even though the
        // selection changed.
        if (node != null)
        {
          if (m_InputElemType == OpeningType.Door)
          {
            reinfTypeOpeningNew = new ItReinfTypeDoor(null, wall.Document);
          }
          else
          {
            reinfTypeOpeningNew = new ItReinfTypeWindowOpening(null, wall.Document);
          }
          // A name that readFromConfig cannot resolve clears the type to null.
          if (!reinfTypeOpeningNew.readFromConfig(selString, node)) reinfTypeOpeningNew = null;

        }
      }
    }
    void EventHandlerFunc_LintelReinfModified(object sender, EventArgs e)
    {
      // Returns early when the constructor bailed out because no opening data could be obtained.
      if (openingData == null) return;
      //
      // Update controls on form
      //
      userControlOpeningsReinf2.EnableEditAreaReinf = (userControlOpeningsReinf2.IndexSelected != 0);

      //
      // Get selected data and compare to existing, if different ->read from config to get new info
      //
      string selString = userControlOpeningsReinf2.Text;
      // The current name comes from whichever lintel type applies to the host wall, or _lclStrNone
      // when that type is null.
      string curString = null;
      if (hostWallProductType != ProductType.ptGirderWall)
      {
        curString = reinfTypeLintelNew.isNotNull() ? reinfTypeLintelNew.nameReinfType : _lclStrNone;
      }
      else
      {
        curString = reinfTypeLintelGirderNew.isNotNull() ? reinfTypeLintelGirderNew.nameReinfType : _lclStrNone;
      }

      // Reloads from config only on a name change, which keeps edits made through the Edit dialog
      // when the same type is re-selected.
      if (selString != curString)
      {
        ItCfgNode node = ItConfig.getNode(wall.Document, ItConfig.getPathReinfTypes(ReinforcementType.ReinfTypeOpeningLintel, wall.getProductType()));
        if (node != null)
        {
          // Only the lintel object for the wall's product type is replaced; the other one is left
          // as it was.
          if (hostWallProductType != ProductType.ptGirderWall)
          {
            reinfTypeLintelNew = new ItReinfTypeLintel(null, wall.Document);
            if (!reinfTypeLintelNew.readFromConfig(selString, node)) reinfTypeLintelNew = null;
          }
          else
          {
            reinfTypeLintelGirderNew = new ItReinfTypeLintelGirder();
            if (!reinfTypeLintelGirderNew.readFromConfig(selString, node)) reinfTypeLintelGirderNew = null;
          }
        }
      }

    }
  }
}
