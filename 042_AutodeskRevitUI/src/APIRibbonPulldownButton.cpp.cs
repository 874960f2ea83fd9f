using System;
using System.Linq;
using Autodesk.Windows;
using System.Windows.Controls;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The PulldownButtonData is used to describe the RibbonItemData
    /// for a creation of a PulldownButton.
    /// </summary>
    /// 
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when the argument name is nullptr.</exception> 
    /// <exception cref="T:Autodesk.Revit.Exceptions.InvalidOperationException">Thrown when an invalid operation is detected.</exception>
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when the defined argument has an invalid value.</exception>
    /// 
    public class PulldownButtonData : ButtonData
    {

    /// <summary>
    /// Constructs a PulldownButtonData object.
    /// </summary>
    /// 
    /// <param name="name">The button name. This should be synchronized with PushButtonData object in the pulldown button.</param> 
    /// <param name="text">The button text. It can be different from PushButtonData text in the pulldown button.</param> 
    /// 
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when a supplied object is null.</exception>
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when argument name or text is empty.</exception>
    /// 
      public PulldownButtonData(string name, string text) : base(name, text)
      {
      }

    /// <summary>
    /// Creates a PulldownButton from the given data.
    /// </summary>
    /// 
    /// <param name="pulldownButtonData">The data describing the pulldown button.</param> 
    /// <param name="standardSize">True to create a standard sized button; false for a large one.</param> 
    /// <param name="parentId">The id of the parent item.</param> 
    /// 
      internal static PulldownButton createPulldownButton(PulldownButtonData pulldownButtonData, bool standardSize, string parentId)
      {
          // Checked before any ribbon control is built, so a null argument leaves nothing
          // half-created.
          if (null == pulldownButtonData)
          {
              throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonPulldownButton.cpp", 90, "Autodesk::Revit::UI::PulldownButtonData::createPulldownButton"), "pulldownButtonData");
          }
          // Name and Text must both be non-null and non-empty before the button is built.
          ArgumentValidation.checkNotNullOrEmpty(pulldownButtonData.Name, "pulldownButtonData.Name");
          ArgumentValidation.checkNotNullOrEmpty(pulldownButtonData.Text, "pulldownButtonData.Text");

          // A pulldown button is backed by a RibbonSplitButton with splitting turned off, so
          // clicking the face opens the list instead of running an item.
          Autodesk.Windows.RibbonSplitButton ribbonButton = new Autodesk.Windows.RibbonSplitButton();
          PulldownButton pulldownButton = new PulldownButton(ribbonButton, parentId);
          ribbonButton.IsSplit = false;
          // Turned off so the face keeps the pulldown's own text and image rather than copying the
          // chosen item.
          ribbonButton.IsSynchronizedWithCurrentItem = false;
          pulldownButton.Name = pulldownButtonData.Name;
          pulldownButton.ItemText = pulldownButtonData.Text;
          // Images are copied only when set, so a null in the data leaves the wrapper's own value
          // in place.
          if (null != pulldownButtonData.Image)
          {
              pulldownButton.Image = pulldownButtonData.Image;
          }
          if (null != pulldownButtonData.LargeImage)
          {
              pulldownButton.LargeImage = pulldownButtonData.LargeImage;
          }
          // Tooltip parts are passed on as they stand, nulls included.
          pulldownButton.setupTooltip(pulldownButtonData.ToolTip, pulldownButtonData.LongDescription, pulldownButtonData.ToolTipImage);
          ContextualHelp contextualHelp = pulldownButtonData.GetContextualHelp();
          if (null != contextualHelp)
          {
              pulldownButton.SetContextualHelp(contextualHelp);
          }
          // Standard size lays out image and text side by side; large size stacks them vertically.
          if (standardSize)
          {
              ribbonButton.Orientation = System.Windows.Controls.Orientation.Horizontal;
              ribbonButton.Size = Autodesk.Windows.RibbonItemSize.Standard;
          }
          else
          {
              ribbonButton.Orientation = System.Windows.Controls.Orientation.Vertical;
              ribbonButton.Size = Autodesk.Windows.RibbonItemSize.Large;
          }
          // Text and image are shown at both sizes.
          ribbonButton.ShowText = true;
          ribbonButton.ShowImage = true;
          return pulldownButton;
      }
    }
}
