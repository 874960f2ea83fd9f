using System.Collections.Generic;
using System.Windows.Media;

namespace Autodesk.Precast.UI.Ribbon
{
    /// <summary>
    /// Implements a Revit PowerPack Ribbon pulldown button for the RevitUI
    /// </summary>
    public class ZalrerioPulldownButton : ZalrerioImageItem, IItemGroup
    {
        /// <summary>
        /// Holds the wrapped children in the order they were added to the pulldown.
        /// </summary>
        protected List<ZalrerioItem> m_list = new List<ZalrerioItem>();

        /// <summary>
        /// Null until the button has been placed on a panel, so children can only be added after
        /// that.
        /// </summary>
        public Autodesk.Revit.UI.PulldownButton Button { get { return UIItem == null ? null : UIItem as Autodesk.Revit.UI.PulldownButton; } }

        public int Count { get { return m_list.Count; } }

        public ZalrerioPulldownButton() : base()
        {

        }

        public ZalrerioPulldownButton(string name, string title, string description, string tooltip, ImageSource largeImage, ImageSource smallImage, ImageSource tooltipImage) : this()
        {
            createPullDownButtonData(name, title, description, tooltip, largeImage, smallImage, tooltipImage);
        }

        public ZalrerioPulldownButton(string name, string title) : this(name, title, (ImageSource)null)
        {
        }

        public ZalrerioPulldownButton(string name, string title, ImageSource largeImage) : this(name, title, null, null, largeImage, null, null)
        {
        }

        protected void createPullDownButtonData(string name, string title, string description, string tooltip, ImageSource largeImage, ImageSource smallImage, ImageSource tooltipImage)
        {
            Autodesk.Revit.UI.PulldownButtonData pdd = new Autodesk.Revit.UI.PulldownButtonData(name, title);
            setData(pdd, description, tooltip, largeImage, smallImage, tooltipImage);
        }

        /// <summary>
        /// Set the data to be shown on the pulldown button
        /// https://www.revitapidocs.com/2015/c6d6c352-09fd-7edd-f7c8-a2a2653ff5c6.htmv
        /// </summary>
        /// <param name="data">Data created for Pulldown button</param>
        /// <param name="description">Long description is used for a tooltip when the item is placed in a panel as the UI in the ribbon which shows the full button.</param>
        /// <param name="tooltip">Text to be shown on when the mouse hoovers the button.</param>
        /// <param name="largeImage">Image to be shown on the pulldown button</param>
        /// <param name="smallImage">Image to be shown on the small pull down button</param>
        /// <param name="tooltipImage">Image shown as answer to the tooltip, showed next to the larger image</param>
        protected void setData(Autodesk.Revit.UI.PulldownButtonData data, string description, string tooltip, ImageSource largeImage, ImageSource smallImage, ImageSource tooltipImage)
        {
            if (smallImage != null)
            {
                data.Image = smallImage;
            }

            if (largeImage != null)
            {
                data.LargeImage = largeImage;
            }

            if (description != null)
            {
                data.LongDescription = description;
            }

            if (tooltip != null)
            {
                data.ToolTip = tooltip;
            }

            if (tooltipImage != null)
            {
                data.ToolTipImage = tooltipImage;
            }

            // Only non-null values are copied, so Revit defaults stay in place for anything not
            // supplied.
            ItemData = data;
        }

        public bool addButton(ZalrerioRibbonButton button)
        {
            if(button == null)
            {
                return false;
            }
            // Without a placed pulldown there is nothing to add to, so the button is not recorded
            // either.
            if (Button == null)
            {
                return false;
            }
            m_list.Add(button);
            // The double cast goes through the item data conversion and then narrows it to push
            // button data.
            button.UIItem = Button.AddPushButton((Autodesk.Revit.UI.PushButtonData)(Autodesk.Revit.UI.RibbonItemData)button);
            return true;
        }

        public bool addSeperator()
        {
            if (Button == null)
            {
                return false;
            }
            ZalrerioItem sep = new ItRibbonSeparator();
            // A placeholder keeps indexes of this list in step with the menu's positions.
            m_list.Add(sep);
            Button.AddSeparator();
            return true;
        }

        public ZalrerioItem this[int index]
        {
            get
            {
                return m_list[index];
            }
        }

        public void addItem(ZalrerioItem item)
        {
            // Items that are not ribbon buttons become null and are rejected by addButton.
            var i = item as ZalrerioRibbonButton;
            addButton(i);
        }
    }
}
