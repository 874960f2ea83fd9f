using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Events;
using System.Windows.Media.Imaging;

namespace Autodesk.Precast.UI.Ribbon
{
    /// <summary>
    /// Implements a Revit PowerPack Ribbon combobox for the RevitUI
    /// </summary>
    public class ZalrerioRibbonComboBox : ZalrerioItem
    {
        /// <summary>
        /// Registry of boxes by name so they can be queried statically; a second box with the same
        /// name throws on add.
        /// </summary>
        private static Dictionary<string, ZalrerioRibbonComboBox> boxes = new Dictionary<string, ZalrerioRibbonComboBox>();

        private List<ZalrerioRibbonComboboxItem> m_Items = new List<ZalrerioRibbonComboboxItem>();

        public event EventHandler<ComboBoxCurrentChangedEventArgs> CurrentChanged;
        public event EventHandler<ComboBoxDropDownClosedEventArgs> DropDownClosed;
        public event EventHandler<ComboBoxDropDownOpenedEventArgs> DropDownOpened;

        /// <summary>
        /// Returns the Ribbon UI Combobox component
        /// <see cref="Autodesk.Revit.UI.ComboBox"/>
        /// </summary>
        public Autodesk.Revit.UI.ComboBox ComboBox { get { return UIItem == null ? null : UIItem as Autodesk.Revit.UI.ComboBox; } }

        public ZalrerioRibbonComboboxItem Current
        {
            get
            {
                var box = ComboBox;
                if (box == null)
                    return null;
                Autodesk.Revit.UI.ComboBoxMember rvtItem = box.Current;
                if (rvtItem == null)
                {
                    return null;
                }
                // Matched by the live Revit member, so items added before placement are not found.
                var wrappedItem = m_Items.FirstOrDefault(_item => rvtItem.Equals(_item.UIItem));
                return wrappedItem;
            }
        }

        /// <summary>
        /// Returns the combobox selected element value.
        /// Returns null if nothing is selected.
        /// </summary>
        public string Value
        {
            get
            {
                var item = Current;
                if (item == null)
                    return null;

                return item.Name;
            }
        }

        public string GroupName
        {
            get
            {
                var item = Current;
                if (item == null)
                    return null;
                return item.GroupName;
            }
        }

        /// <summary>
        /// Creates a comboBox controll for the RevitUI
        /// </summary>
        /// <param name="name">The name of the comboBox</param>
        /// <param name="description">A long description for the ribbon</param>
        /// <param name="tooltip">Tooltip to display when the user hover the mouse on the combobox.</param>
        /// <param name="image">Image to display, must be a bitmapimage.
        /// https://www.revitapidocs.com/2015/83f096d2-06b9-e36e-40cc-9e70315de126.htm</param>
        /// <param name="tooltipImage">
        /// https://www.revitapidocs.com/2015/6354f8b8-cfdc-1a6a-9ba3-d33af45f469b.htm
        /// </param>
        public ZalrerioRibbonComboBox(string name, string description, string tooltip, BitmapImage image, BitmapImage tooltipImage) : this()
        {
            createComboboxData(name, description, tooltip, image, tooltipImage);
            // Events are wired only once the Revit control is set after placement.
            UIItemSet += ItRibbonCombobox_UIItemSet;
            boxes.Add(name, this);
        }

        /// <summary>
        /// This constructor ignores the assembly and class name and only keeps the name.
        /// </summary>
        private ZalrerioRibbonComboBox(string name, string assemblyname, string classname) : this(name, null)
        {

        }

        public ZalrerioRibbonComboBox(string name, BitmapImage image) : this(name, null, null, image, null)
        {
        }

        protected ZalrerioRibbonComboBox() : base()
        {
            // Empty handlers let the events be raised without a null check.
            CurrentChanged += ZalrerioRibbon.dummyEvent;
            DropDownClosed += ZalrerioRibbon.dummyEvent;
            DropDownOpened += ZalrerioRibbon.dummyEvent;
        }

        private void createComboboxData(string name, string description, string tooltip, BitmapImage image, BitmapImage tooltipImage)
        {
            Autodesk.Revit.UI.ComboBoxData cb = new Autodesk.Revit.UI.ComboBoxData(name);
            if (image != null)
            {
                cb.Image = image;
            }

            if (description != null)
            {
                cb.LongDescription = description;
            }

            if (tooltip != null)
            {
                cb.ToolTip = tooltip;
            }

            if (tooltipImage != null)
            {
                cb.ToolTipImage = tooltipImage;
            }
            ItemData = cb;
        }

        public ZalrerioRibbonComboboxItem addItem(string name, string text, string groupname, BitmapImage image)
        {
            Autodesk.Revit.UI.ComboBoxMemberData item = new Autodesk.Revit.UI.ComboBoxMemberData(name, text);
            item.GroupName = groupname;
            // A null image leaves the member without an image.
            item.Image = image;

            return addItem(item);
        }

        public ZalrerioRibbonComboboxItem addItem(Autodesk.Revit.UI.ComboBoxMemberData data)
        {
            var item = new ZalrerioRibbonComboboxItem();
            item.ItemData = data;

            var result = addItem(item);

            // Null means the box was not yet placed, so the item was not added.
            if (result)
                return item;
            else
                return null;
        }

        /// <summary>
        /// Add a combo box item to the comboboc.
        /// </summary>
        /// <param name="item">The item to add</param>
        public bool addItem(ZalrerioRibbonComboboxItem item)
        {
            var box = ComboBox;
            if (box == null)
            {
                return false;
            }
            // A separator item adds a separator and is not recorded, unlike addSeperator below.
            if (item.IsSeperator)
            { // Special case where revit wants a seperator and not a combobox
                item.UIItem = null;
                box.AddSeparator();
                return true;
            }
            // The live member is kept so selection changes can be matched back to this item.
            item.UIItem = box.AddItem(item);
            m_Items.Add(item);

            return true;
        }

        public bool addSeperator()
        {
            var box = ComboBox;
            if (box == null)
            {
                return false;
            }
            box.AddSeparator();
            // Recorded so indexes follow the box's positions.
            var item = new ZalrerioRibbonComboboxItem(true);
            m_Items.Add(item);
            return true;
        }

        /// <summary>
        /// Find an item in the combobox based on the supplied name.
        /// </summary>
        /// <param name="name">The name to search for</param>
        /// <returns>The found item or null if not found.</returns>
        public ZalrerioRibbonComboboxItem findItem(string name)
        {
            if (name == null)
            {
                return null;
            }
            // The match is exact and case-sensitive; the first of any repeated names wins.
            return m_Items.FirstOrDefault(item => item != null && name.Equals(item.Name));
        }

        /// <summary>
        /// Find an item in the combobox based on the supplied comboxmember (Revit class).
        /// </summary>
        /// <param name="member">The comboboxmember to search for</param>
        /// <returns>The found item or null if not found.</returns>
        public ZalrerioRibbonComboboxItem findItem(Autodesk.Revit.UI.ComboBoxMember member)
        {
            if (member == null)
            {
                return null;
            }
            return m_Items.FirstOrDefault(item => item != null && member.Equals(item.UIItem));
        }

        /// <summary>
        /// Event handlers for ribbon combobox
        /// </summary>
        private void ItRibbonCombobox_UIItemSet(object sender, EventArgs e)
        {
            var box = ComboBox;

            // unregister old events
            if (box == null)
            {
                box = sender as Autodesk.Revit.UI.ComboBox;
                if (box != null)
                {
                    box.CurrentChanged -= combobox_CurrentChanged;
                    box.DropDownClosed -= combobox_DropDownClosed;
                    box.DropDownOpened -= combobox_DropDownOpened;
                }
                return;
            }

            // register new events
            box.CurrentChanged += combobox_CurrentChanged;
            box.DropDownClosed += combobox_DropDownClosed;
            box.DropDownOpened += combobox_DropDownOpened;
        }

        private void combobox_DropDownOpened(object sender, ComboBoxDropDownOpenedEventArgs e) { DropDownOpened(sender, e); }
        private void combobox_DropDownClosed(object sender, ComboBoxDropDownClosedEventArgs e) { DropDownClosed(sender, e); }
        private void combobox_CurrentChanged(object sender, ComboBoxCurrentChangedEventArgs e)
        {
            // Listeners hear of the change before the old and new items update.
            CurrentChanged(sender, e);
            var oldItem = findItem(e.OldValue);
            if (oldItem != null)
                oldItem.unselect(sender, e);
            var newItem = findItem(e.NewValue);
            if (newItem != null)
                newItem.select(sender, e);
        }

        public ZalrerioRibbonComboboxItem this[int index]
        {
            get
            {
                return m_Items[index];
            }
        }

        public static ZalrerioRibbonComboboxItem getSelectedItem(string comboboxName)
        {
            if (comboboxName == null)
            {
                return null;
            }

            ZalrerioRibbonComboBox combobox;
            ZalrerioRibbonComboboxItem selectedItem = null;
            bool success = boxes.TryGetValue(comboboxName, out combobox);
            if (success)
                selectedItem = combobox.Current;
            return selectedItem;
        }

        public static string getSelectedValue(string comboboxName)
        {
            var item = getSelectedItem(comboboxName);
            if (item == null)
                return null;
            // Returns the display text, unlike Value, which returns the name.
            return item.ItemData.Text;
        }
    }
}
