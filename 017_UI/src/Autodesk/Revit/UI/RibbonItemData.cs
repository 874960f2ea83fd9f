using System;
using System.Windows.Media;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.UI
{

  /// <summary>
  /// The class represents the RibbonItemData object. It includes common properties for buttons, combo boxes, and push buttons.
  /// </summary>
  public class RibbonItemData : ItemData
  {
    #region Protected Constructor

    /// <summary>
    /// Protected constructor
    /// </summary>
    /// <param name="name">The name must be Unique among same level.</param>
    protected RibbonItemData(String name) : base(name)
    {
    }
    #endregion

    #region Property InLongDescription

    /// <summary>
    /// Full text description. Straight from the designers, this text should be .. Major topic: sentence. ..
    /// Sub-topic: Verb + Sentence. 
    /// Examples: 
    /// 
    /// - Sets drawing mode to be Shade All.
    /// - Creates Filled Regions based on selected object(s).
    /// - Calculates geometric properties of rooms inside of any linked model.
    /// </summary>
    public string LongDescription
    {
      // The value is only stored here. It reaches the item's expanded tooltip when the item is
      // created from this data.
      get { return m_longDescription; }
      set { m_longDescription = value; }
    }
    #endregion // Property InLongDescription

    #region Property InToolTipImage

    /// <summary>
    /// A Image to visualize the "action".
    /// This image size is 400x300. 
    /// Straight from the designers, this combination of size and image allows for detailed diagrams/images to help with a command's Tool Tip.
    /// 
    /// Examples:
    /// 
    /// Image of the result of shade all under the Shade All command.
    /// A picture of a room under Calculate Area of All Rooms in Link.
    /// </summary>
    public ImageSource ToolTipImage
    {
      get { return m_tooltipImage; }
      // No size check is made, so the 400x300 size is a guideline only.
      set { m_tooltipImage = value; }
    }
    #endregion // Property InToolTipImage

    #region Method GetContextualHelp
    /// <summary>
    /// Get the ContextualHelp (when pressing F1 while the command button has focus)
    /// </summary>
    /// <returns>ContextualHelp</returns>
    public ContextualHelp GetContextualHelp()
    {
      // This is null unless SetContextualHelp was called. Creation code skips help when it is
      // null.
      return m_contextualHelp;
    }

    /// <summary>
    /// Set the ContextualHelp (when pressing F1 while the command button has focus)
    /// </summary>
    /// <param name="contextualHelp"></param>
    public void SetContextualHelp(ContextualHelp contextualHelp)
    {
      // The reference is stored without validation, so passing null clears the help.
      m_contextualHelp = contextualHelp;
    }
    #endregion // Method GetContextualHelp

    #region Private Member Variables
    private String m_longDescription;
    private ImageSource m_tooltipImage;
    private ContextualHelp m_contextualHelp;
    #endregion // Private Member Variables

  }

}
