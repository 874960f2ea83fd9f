using System;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System.Windows.Media;
using Autodesk.Windows;


namespace Autodesk.Revit.UI
{
  /// <summary>Represents an item in a Revit tab panel ComboBox.</summary>
  public class ComboBoxMember : RibbonItem
  {
    #region Internal constructor

    internal ComboBoxMember(Autodesk.Windows.RibbonItem item, String parentId)
      : base(item, parentId)
    {
      // The base constructor does not set the item type, so each subclass records its own kind
      // here for ItemType to report.
      m_ItemType = RibbonItemType.ComboBoxMember;
    }
    #endregion // Internal constructor

    #region Property Image

    /// <summary>
    /// Retrive the item image.
    /// </summary>
    public ImageSource Image
    {
      get
      {
        return getRibbonItem().Image;
      }
      set
      {
        getRibbonItem().Image = value;
      }
    }
    #endregion // Property Image

    #region GroupName

    /// <summary>
    /// GroupName
    /// </summary>
    public string GroupName
    {
      get
      {
        return getRibbonItem().GroupName;
      }
    }

    /// <summary>
    /// Set the GroupName
    /// </summary>
    /// <param name="groupName">The group name.</param>
    internal void setGroupName(string groupName)
    {
      // GroupName has no public setter. Only code in this assembly assigns it, such as creation
      // from ComboBoxMemberData.
      getRibbonItem().GroupName= groupName;
    }
    #endregion // GroupName
  }
}
