/*
 * Holds the settings for one combo box entry (name, text, image, group name, tooltip and
 * contextual help) and turns them into a live ComboBoxMember. The constructor and the Text setter
 * check values as they are set. createComboBoxMember checks them again, wraps a new ribbon item
 * and copies each setting onto it.
 */
using System;
using System.Windows.Media;

using Autodesk.Revit.Exceptions;
using Autodesk.LayoutControls;
using Autodesk.Windows;
using Autodesk.Revit.Attributes;


namespace Autodesk.Revit.UI
{
  /// <summary>
  /// The class represents the <see cref="Autodesk.Revit.UI.ComboBoxMemberData"/> object.
  /// </summary>
  public class ComboBoxMemberData : RibbonItemData
  {
    #region constructor

    /// <summary>
    /// Public constructor
    /// </summary>
    /// <param name="name">The name must be Unique among same level.</param>
    public ComboBoxMemberData(String name, String text)
      : base(name)
    {
      // The flag becomes true only after Text is accepted. If the setter throws on null or "%",
      // the finally block sees false and calls Dispose(true) before the exception leaves the
      // constructor.
      bool InternalError = false;
      try
      {
        Text = text;
        InternalError = true;
      }
      finally
      {
        if (!InternalError)
          Dispose(true);
      }
    }
    #endregion // constructor

    #region Property Text

    /// <summary>
    /// The text associated with the ButtonData.
    /// </summary>
    public String Text
    {
      get
      {
        return m_text;
      }
      set
      {
        if ((value == null)) throw new Autodesk.Revit.Exceptions.ArgumentNullException("value");
        
        // RibbonItem.setItemText also rejects "%", so text accepted here is not refused later when
        // it is copied to the member.
        if (value.Contains("%"))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentException("% is forbidden for ComboBoxMemberData.Text.", "value");
        }
        m_text = value;
      }
    }

    #endregion // Property Text

    #region Property Image

    /// <summary>
    /// Retrive the item image.
    /// </summary>
    public ImageSource Image
    {
      get
      {
        return m_image;
      }
      set
      {
        m_image = value;
      }
    }
    #endregion // Property Image
     #region GroupName
    /// <summary>
    /// Gets or sets Groupname for the combobox
    /// </summary>
    public string GroupName
    {
      get
      {
        return m_groupName;
      }
      set
      {
        m_groupName = value;
      }
    }
    #endregion //GroupName
    #region Static method

    /// <summary>
    /// Create the ComboBoxMember from ComboBoxMemberData.
    /// </summary>
    internal static ComboBoxMember createComboBoxMember(ComboBoxMemberData comboBoxMemberData, String parentId)
    {
      if (null == comboBoxMemberData)
      {
        throw new Autodesk.Revit.Exceptions.ArgumentNullException("comboBoxMemberData");
      }
      const string MEMBER_DATA_NAME = "comboBoxMemberData.Name";
      // The Name setter builds the id as prefix%parentId%name. For example, parent "P" and name
      // "A" give "CustomCtrl_%P%A".
      Revit.Common.ThrowIfNullOrEmpty(comboBoxMemberData.Name, MEMBER_DATA_NAME);

      const string MEMBER_DATA_TEXT = "comboBoxMemberData.Text";
      // The Text setter blocks null but allows an empty string. This check rejects "" as well.
      Revit.Common.ThrowIfNullOrEmpty(comboBoxMemberData.Text, MEMBER_DATA_TEXT);

      Autodesk.Windows.RibbonItem item = new Autodesk.Windows.RibbonItem();
      // The member must exist with its parentId before Name is assigned, because the Name setter
      // uses that parentId to write the Id onto the item.
      ComboBoxMember member = new ComboBoxMember(item, parentId);

      member.Name = comboBoxMemberData.Name;

      member.ItemText = comboBoxMemberData.Text;

      // A null image or group name leaves the new item's defaults in place.
      if (null != comboBoxMemberData.Image)
      {
        member.Image = comboBoxMemberData.Image;
      }

      if (comboBoxMemberData.GroupName != null)
      {
          member.setGroupName(comboBoxMemberData.GroupName);
      }

      ImageSource toolTipImage = comboBoxMemberData.ToolTipImage;
      string longDescription = comboBoxMemberData.LongDescription;
      string toolTip = comboBoxMemberData.ToolTip;

      // The tooltip is set up even when all three values are null.
      member.setupTooltip(toolTip, longDescription, toolTipImage);

      ContextualHelp contextualHelp = comboBoxMemberData.GetContextualHelp();

      if (contextualHelp != null)
        member.SetContextualHelp(contextualHelp);

      item.ShowText = true;

      item.ShowImage = true;

      return member;
    }
    #endregion //Static method

    #region Member Variables
    private String m_text;
    private ImageSource m_image;
    private ImageSource m_largeImage;
    private string m_groupName;
    #endregion // Member Variables
  }
}
