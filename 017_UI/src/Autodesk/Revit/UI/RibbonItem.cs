using System;
using System.Drawing;
using System.Windows.Media;
using Autodesk.Revit.Exceptions;
using Autodesk.Windows;
using RibbonTooltips;


namespace Autodesk.Revit.UI
{
  /// <summary>
  /// Represents the basic Autodesk.Revit.UI.RibbonItem object.
  /// </summary>
  public class RibbonItem
  {
    #region Property Name

    /// <summary>
    /// The name of the RibbonItem, which will be Unique among same level.
    /// </summary>
    public String Name
    {
      get
      {
        return m_name;
      }
      internal set
      {
        if (value == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("value");

        // The % character separates the parts of the id prefix%parentId%name. If a name contained
        // it, getNameFromId would return only the text after the last %.
        if (value.Contains("%"))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentException("% is forbidden for RibbonItem.Name.", "name");
        }
        m_name = value;
        Autodesk.Windows.RibbonItem cppRibbonItem = m_RibbonItem;
        // The id is rebuilt on every rename. For example, parent "P1" and name "Go" give
        // "CustomCtrl_%P1%Go".
        String id = generateId(m_parentId, value);
        cppRibbonItem.Id = id;
      }
    }
    #endregion //Property Name

    #region Property InItemText
    /// <summary>
    /// The text associated with the RibbonItem.
    /// </summary>
    public virtual String ItemText
    {
      get
      {
        return m_RibbonItem.Text;
      }
      set
      {
        setItemText(value);
      }
    }
    #endregion // Property InItemText


    #region Property 'InToolTip'
    /// <summary>
    /// The tooltip text of the RibbonItem.
    /// </summary>
    public string ToolTip
    {
      get
      {
        return RibbonTooltipData.getTooltip(this).Content;
      }
      set
      {
        // This is a read-modify-write: the other tooltip parts are kept and the whole tooltip is
        // stored back through setTooltip. The LongDescription and ToolTipImage setters follow the
        // same pattern.
        RibbonTooltipData toolTip = RibbonTooltipData.getTooltip(this);
        toolTip.Content = value;
        RibbonTooltipData.setTooltip(this, toolTip);
      }
    }
    #endregion //Property InToolTip

    #region Property InLongDescription
    /// <summary>
    /// The full text description shown in the expanded tooltip.
    /// </summary>
    public string LongDescription
    {
      get
      {
        return RibbonTooltipData.getTooltip(this).ExpendedContent;
      }
      set
      {
        RibbonTooltipData toolTip = RibbonTooltipData.getTooltip(this);
        toolTip.ExpendedContent = value;
        RibbonTooltipData.setTooltip(this, toolTip);
      }
    }
    #endregion //Property InLongDescription

    #region Property InToolTipImage
    /// <summary>
    /// 
    /// A Image to visualize the "action".
    /// This image size is 400x300. 
    /// Straight from the designers, this combination of size and image allows for detailed diagrams/images to help with a command's Tool hint/Tool tip.
    /// 
    /// </summary>
    public ImageSource ToolTipImage
    {
      get
      {
        return RibbonTooltipData.getTooltip(this).ExpendedImage;
      }
      set
      {
        RibbonTooltipData toolTip = RibbonTooltipData.getTooltip(this);
        toolTip.ExpendedImage = value;
        RibbonTooltipData.setTooltip(this, toolTip);
      }
    }
    #endregion //Property InToolTipImage

    #region Property Enabled
    /// <summary>
    /// Enable the RibbonItem or not.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return m_RibbonItem.IsEnabled;
      }
      set
      {
        m_RibbonItem.IsEnabled = value;
      }
    }
    #endregion // Property Enabled

    #region Property Visible
    /// <summary>
    /// Sets visibility of the RibbonItem.
    /// </summary>
    public bool Visible
    {
      get
      {
        return m_RibbonItem.IsVisible;
      }
      set
      {
        m_RibbonItem.IsVisible = value;
      }
    }
   #endregion // Property Visible

    #region Property ItemType
    /// <summary>
    /// The type of this RibbonItem.
    /// </summary>
    public RibbonItemType ItemType
    {
      get
      {
        return m_ItemType;
      }
    }
    #endregion //Property ItemType

    #region Method Equals
    /// <summary>
    /// Tests whether the given object is equal to this instance.
    /// </summary>
    /// <param name="obj">The other object to compare.</param>
    /// <returns>True if the given object is RibbonItem and represent the same underlying RibbonItem as this instance; otherwise false.</returns>
    public override bool Equals(object obj)
    {
      if (null == obj)
      {
        return (false);
      }
      // The exact runtime types must match, so a base RibbonItem never equals a derived one, even
      // when both wrap the same underlying item.
      if (this.GetType() != obj.GetType())
      {
        return (false);
      }

      RibbonItem otherRibbonItem = obj as RibbonItem;

      if (null == otherRibbonItem)
        return false;

      Autodesk.Windows.RibbonItem thisuRibbonItem = this.getRibbonItem();
      Autodesk.Windows.RibbonItem otheruRibbonItem = otherRibbonItem.getRibbonItem();

      // Equality is decided by the wrapped item, so two wrappers of one item are equal.
      return thisuRibbonItem.Equals(otheruRibbonItem);
    }
    #endregion

    #region Static member
    /// <summary>
    /// This function is to generate the unique id for RibbonItem in the format of prefix%parentId%name
    /// </summary>
    internal static String generateId(String parentId, String name)
    {
      parentId = parentId ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("parentId");
      name = name ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("name");

      // CustomCtrl_ is placed first so that isCustomControl can recognise ids made through the
      // API.
      return (String.Format("{0}%{1}%{2}", CustomCtrl_Prefix, parentId, name));    
    }

    /// <summary>
    /// This function is to get the name part from a generated id.
    /// </summary>
    internal static String getNameFromId(String id)
    {
      id = id ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("id");

      if (!isCustomControl(id))
      {
        throw new Autodesk.Revit.Exceptions.ApplicationException("This item is not added by user.");
      }

      // This returns everything after the last %. For example, "CustomCtrl_%P1%Go" gives "Go".
      return (id.Substring(id.LastIndexOf('%') + 1));    
    }

    /// <summary>
    /// This function is to get the revit id of RibbonControl.
    /// </summary>
    internal String getId()
    {
      return m_RibbonItem.Id;
    }

    /// <summary>
    /// This function is to tell whether a RibbonItem is added by user through Revit API.
    /// </summary>
    internal static bool isCustomControl(String id)
    {
      // This is true only for a non-empty id starting with CustomCtrl_. Null and empty ids give
      // false.
      return (!(string.IsNullOrEmpty(id) || !id.StartsWith(CustomCtrl_Prefix)));
    }

    #endregion // Static member


    #region Internal method

    /// <summary>
    /// Get the underlying ribbon item
    /// </summary>
    internal Autodesk.Windows.RibbonItem getRibbonItem()
    {
      return m_RibbonItem;
    }

    internal void setupTooltip(string shortDescription, string longDescription, ImageSource image)
    {
      RibbonTooltipData toolTip = new RibbonTooltipData(shortDescription, longDescription, image);
      RibbonTooltipData.setTooltip(this, toolTip);
    }

    #endregion // Internal method

    #region Protected method

    /// <summary>
    /// The constructor
    /// </summary>
    internal RibbonItem(Autodesk.Windows.RibbonItem item, String parentId)
    {
      m_RibbonItem = item;
      // parentId is not checked here. A null value makes the Name setter throw later, through
      // generateId.
      m_parentId = parentId;

      // Attach the tooltip override for RibbonItems
      ComponentManager.ToolTipOpened += new EventHandler(RibbonTooltipData.ComponentManager_ToolTipOpened);
    }

    /// <summary>
    /// To set the item text with the text.
    /// </summary>
    /// <param name="text">Button item text</param>
    protected virtual void setItemText(String text)
    {
      text = text ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("text");

      // This is the same % rule as for Name, applied to the displayed text.
      if (text.Contains("%"))
      {
        throw new Autodesk.Revit.Exceptions.ArgumentException("% is forbidden for RibbonItem.Text.", "text");
      }
      m_RibbonItem.Text = text;
    }
    #endregion // Protected method

    #region Class Member Variables
    protected RibbonItemType m_ItemType;

    /// <summary>
    /// Every id made by generateId starts with this prefix, and isCustomControl and getNameFromId
    /// depend on it.
    /// </summary>
    private const String CustomCtrl_Prefix = "CustomCtrl_";

    // the underlying ribbon item
    Autodesk.Windows.RibbonItem m_RibbonItem;

    // Name (exposed via property)
    private String m_name;

    // Parent id. It will be always the full path of it's parent (stack, panel or tab).
    private String m_parentId;
    #endregion //Class Member Variables
  }
}
