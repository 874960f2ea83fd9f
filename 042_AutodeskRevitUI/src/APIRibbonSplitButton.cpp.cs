using System;
using System.Linq;
using Autodesk.Windows;
using System.Windows.Controls;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Represents a the split button for a ribbon bar in the user interface.
    /// Push a button to activate the currently selected button in the SplitButton.</summary>
    /// 
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when the argument name is nullptr.</exception> 
    /// <exception cref="T:Autodesk.Revit.Exceptions.InvalidOperationException">Thrown when an invalid operation is detected.</exception>
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentException">Thrown when the defined argument has an invalid value.</exception>

    public class SplitButton : PulldownButton
    {
        /// <summary>
        /// Flag kept by this wrapper. The ribbon control's own synchronization stays on; when this
        /// flag is false, onCurrentChanged snaps the current item back to the first item.
        /// </summary>
        private Boolean m_isSynchronizedWithCurrentItem;
        internal SplitButton(RibbonSplitButton item, System.String parentId) : base(item, parentId)
        {
            // Starts synchronized, so the face follows the chosen item. With IsSplit on, the face
            // runs the current item and the arrow opens the list.
            m_isSynchronizedWithCurrentItem = true;
            getPulldownButton().IsSplit = true;
            getPulldownButton().IsSynchronizedWithCurrentItem = true;
            // Needed so that, while unsynchronized, any change of current item is undone.
            getPulldownButton().CurrentChanged += onCurrentChanged;

            // Runs after the PulldownButton constructor, so it replaces any type set there.
            m_ItemType = RibbonItemType.SplitButton;
        }
        /// <summary>
        /// Indicates if the pulldown split button synchronizes the current item with button face.
        /// </summary>
        /// <returns>True if button face matches the current selected button in the split button; otherwise return false.</returns>
        public Boolean IsSynchronizedWithCurrentItem
        {
            get
            {
                return m_isSynchronizedWithCurrentItem;
            }
            set
            {
                // Turning synchronization off resets the face to the first item. With no items,
                // the current item is left as is. Turning it on changes nothing.
                if((!value) && (GetItems().Count > 0))
                {
                    getPulldownButton().Current = GetItems()[0].getRibbonItem();
                }
                // Stored after the reset. If that reset raises CurrentChanged, the handler still
                // sees the old flag and does not reset again.
                m_isSynchronizedWithCurrentItem = value;
            }
        }

        /// <summary>
        /// Current.
        /// </summary>
        /// <returns>The current selected button in the split button.</returns>
        public PushButton CurrentButton
        {
            get
            {
                // No current item gives null.
                if (null != getPulldownButton().Current)
                {
                    // The wrapper is found by the name taken from the ribbon item's id, so names
                    // must be unique within the list.
                    String itemName = RibbonItem.getNameFromId(getPulldownButton().Current.Id);
                    PushButton pushButton = m_ItemsNameDictionary[itemName];
                    // Keeps this wrapper reachable until the lookup has finished.
                    GC.KeepAlive(this);
                    return pushButton;
                }
                GC.KeepAlive(this);
                return null;
            }
            set
            {
                // The checks run in a fixed order: null, then synchronization state, then
                // membership.
                if (null == value)
                {
                    throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonSplitButton.cpp", 57, "Autodesk::Revit::UI::SplitButton::CurrentButton::set"), "value");
                }
                else if (!this.IsSynchronizedWithCurrentItem)
                {
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonSplitButton.cpp", 62, "Autodesk::Revit::UI::SplitButton::CurrentButton::set"), "Cannot set CurrentButton when IsSynchronizedWithCurrentItem is false.");
                }
                else if (!(m_ItemsNameDictionary.ContainsKey(value.Name) &&
                           m_ItemsNameDictionary[value.Name].getRibbonItem().Equals(value.getRibbonItem())))
                {
                    throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonSplitButton.cpp", 67, "Autodesk::Revit::UI::SplitButton::CurrentButton::set"), "The button is not in the pulldown list.", "value");
                }
                else
                {
                    getPulldownButton().Current = value.getRibbonItem();
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// a event handler.
        /// </summary>
        /// <param name="sender">The sender.</param> 
        /// <param name="e">The event arguments.</param> 
        private void onCurrentChanged(System.Object sender, RibbonPropertyChangedEventArgs e)
        {
            // While unsynchronized, every change is turned back to the first item. An empty list
            // leaves the change in place.
            if ((!m_isSynchronizedWithCurrentItem) && (GetItems().Count > 0))
            {
                getPulldownButton().Current = GetItems()[0].getRibbonItem();                
            }
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// The SplitButtonData is used to describe the SplitButtonData
    /// for a creation of a SplitButton.
    /// </summary>
    /// 
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when the argument name is nullptr.</exception> 
    /// <exception cref="T:Autodesk.Revit.Exceptions.InvalidOperationException">Thrown when an invalid operation is detected.</exception>
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when the defined argument has an invalid value.</exception>
    /// 
    public class SplitButtonData : PulldownButtonData
    {

    /// <summary>
    /// Constructs a SplitButtonData object.
    /// </summary>
    /// 
    /// <param name="name">The button name. This should be synchronized with PushButtonData object in the split button.</param> 
    /// <param name="text">The button text. It can be different from PushButtonData text in the split button.</param> 
    /// 
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when a supplied object is null.</exception>
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when argument name or text is empty.</exception>
    /// 
    public SplitButtonData(String name, String text) : base(name, text)
    {
    }

    /// <summary>
    /// Creates a SplitButton from the given data.
    /// </summary>
    /// 
    /// <param name="splitButtonData">The data describing the split button.</param> 
    /// <param name="standardSize">True to create a standard sized button; false for a large one.</param> 
    /// <param name="parentId">The id of the parent item.</param> 
    /// 
    internal static SplitButton createSplitButton(SplitButtonData splitButtonData, bool standardSize, String parentId)
    {
        // Checked before any ribbon control is built.
        if (null == splitButtonData)
        {
            throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonSplitButton.cpp", 95, "Autodesk::Revit::UI::SplitButtonData::createSplitButton"), "splitButtonData");
        }
        // Name and Text must both be non-null and non-empty.
        ArgumentValidation.checkNotNullOrEmpty(splitButtonData.Name, "splitButtonData.Name");
        ArgumentValidation.checkNotNullOrEmpty(splitButtonData.Text, "splitButtonData.Text");

        RibbonSplitButton ribbonButton = new RibbonSplitButton();
        // The SplitButton constructor turns on splitting and synchronization, so neither is set
        // here.
        SplitButton splitButton = new SplitButton(ribbonButton, parentId);
        splitButton.Name = splitButtonData.Name;
        splitButton.ItemText = splitButtonData.Text;
        if (null != splitButtonData.Image)
        {
            splitButton.Image = splitButtonData.Image;
        }
        if (null != splitButtonData.LargeImage)
        {
            splitButton.LargeImage = splitButtonData.LargeImage;
        }
        // Only ToolTip is copied. The long description, tooltip image and contextual help in the
        // data are not applied to a split button.
        if (null != splitButtonData.ToolTip)
        {
            splitButton.ToolTip = splitButtonData.ToolTip;
        }
        // Standard size is horizontal and large size is vertical, as for a pulldown button.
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
        ribbonButton.ShowText = true;
        ribbonButton.ShowImage = true;
        return splitButton;
    }
  }
}
