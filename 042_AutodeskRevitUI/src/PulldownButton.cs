using System;
using System.Collections.Generic;
using UIFramework;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// A Ribbon pulldown button to drop down many pushButtons.
    /// </summary>
    public class PulldownButton : RibbonButton
    {
        /// <summary>
        /// Internal constructor.
        /// </summary>
        internal PulldownButton(Autodesk.Windows.RibbonSplitButton item, string parentId) : base(item, parentId)
        {
            m_ItemType = RibbonItemType.PulldownButton;
        }
        /// <summary>
        /// This method retrieves and returns a list of all items.
        /// </summary>
        public IList<PushButton> GetItems()
        {
            List<PushButton> itemList = new List<PushButton>();
            foreach (PushButton member in m_ItemsNameDictionary.Values) {
                itemList.Add(member);
            }
            GC.KeepAlive(this);
            return itemList;
        }

        /// <summary>
        /// Add a button to the pull down container in specified params.
        /// </summary>
        /// <param name="buttonData">The specified data.</param>
        /// <returns>the added button</returns>
        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (buttonData == null) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonPulldownButton.cpp", 30, "Autodesk::Revit::UI::PulldownButton::AddPushButton"), "buttonData");
            }

            this.verifyNameExclusive(buttonData.Name);
            // Pulldown members are always created at standard size.
            PushButton pushButton = PushButtonData.createPushButton(buttonData, true, this.getId());
            // Must be set before any later text change so the tooltip header follows the button
            // text.
            pushButton.isInPulldown = true;

            Autodesk.Windows.RibbonButton ribbonButton = pushButton.getRibbonButton();
            getPulldownButton().Items.Add(ribbonButton);
            this.m_ItemsNameDictionary.Add(buttonData.Name, pushButton);

            
            // Only a split button has a current item shown on its face; the first member fills it
            // and later ones leave it as is.
            if (getPulldownButton().IsSplit && 1 == m_ItemsNameDictionary.Count)
            {
                Autodesk.Windows.RibbonButton firstRibbonButton = pushButton.getRibbonButton();
                getPulldownButton().Current = firstRibbonButton;
            }
            GC.KeepAlive(this);
            return pushButton;
        }

        /// <summary>
        /// Add a separator.
        /// </summary>
        public void AddSeparator()
        {
            Autodesk.Windows.RibbonSeparator item = new Autodesk.Windows.RibbonSeparator();
            item.SeparatorStyle = Autodesk.Windows.RibbonSeparatorStyle.Line;
            getPulldownButton().Items.Add(item);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The dropDownButton of RibbonPulldownButton
        /// </summary>
        internal Autodesk.Windows.RibbonSplitButton getPulldownButton()
        {
            // Pulldowns wrap a RibbonSplitButton; this returns null if the wrapped item is another
            // type.
            return getRibbonItem() as Autodesk.Windows.RibbonSplitButton;
        }

        /// <summary>
        /// Verify the name is not used by other items.
        /// </summary>
        /// <param name="newItemName">The new item.</param>
        internal void verifyNameExclusive(string newItemName)
        {
            if (m_ItemsNameDictionary.ContainsKey(newItemName)) {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonPulldownButton.cpp", 73, "Autodesk::Revit::UI::PulldownButton::verifyNameExclusive"), "The name already exists in pulldown:" + newItemName, "newItemName");
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Initialized at declaration so it exists before the constructor body runs; separators are
        /// never stored here.
        /// </summary>
        internal Dictionary<string, PushButton> m_ItemsNameDictionary = new Dictionary<string, PushButton>();
    }
}
