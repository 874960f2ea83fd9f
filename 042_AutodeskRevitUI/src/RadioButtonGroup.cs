/*
 * Exposes a ribbon radio button group as a set of named toggle buttons, keeping a name-to-wrapper
 * dictionary alongside the underlying ribbon group's Items collection. Members enter both
 * collections at once through AddItem and AddItems, after a duplicate-name check, and the first
 * member added becomes the selection. Current translates in both directions between the ribbon's
 * selected toggle button and its wrapper, using the name recovered from the ribbon item's id.
 */
using UIFramework;
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// A Ribbon button group can contain up to 3 member of either ToggleButton.
    /// </summary>
    public class RadioButtonGroup : RibbonItem
    {
        /// <summary>
        /// Keyed by each member's Name; every button added through AddItem is registered here, and
        /// Current and GetItems read from this map rather than from the ribbon's Items.
        /// </summary>
        private Dictionary<string, ToggleButton> m_ItemsNameDictionary;
        internal RadioButtonGroup(Autodesk.Windows.RibbonRadioButtonGroup item, string parentId) : base(item, parentId)
        {
            m_ItemsNameDictionary = new Dictionary<string, ToggleButton>();
            m_ItemType = RibbonItemType.RadioButtonGroup;
            // The ribbon item is set to a large, vertically oriented control that shows text
            // before any member is added.
            item.Size = Autodesk.Windows.RibbonItemSize.Large;
            item.Orientation = System.Windows.Controls.Orientation.Vertical;
            item.ShowText = true;
            // KeepAlive holds this wrapper reachable until the ribbon calls above have finished;
            // the other members end the same way.
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The pressed member button.
        /// </summary>
        public ToggleButton Current
        {
            get
            {
                ToggleButton result;
                // With no selection in the ribbon the result is null; otherwise the id is turned
                // back into the member name and looked up, which assumes the selected button was
                // registered through AddItem.
                if (null != getRadioButtonGroup().Current) {
                    string name = getNameFromId(getRadioButtonGroup().Current.Id);
                    result = m_ItemsNameDictionary[name];
                    GC.KeepAlive(this);
                    return result;
                }
                result = null;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                if (null == value) {
                    throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonRadioButtonGroup.cpp", 46, "Autodesk::Revit::UI::RadioButtonGroup::Current::set"), "value");
                }
                Dictionary<string, ToggleButton> itemsNameDictionary = m_ItemsNameDictionary;
                string name = value.Name;
                // Both the name and the underlying ribbon item must match, so a button with the
                // same name from another group is rejected with the ArgumentException below.
                if (itemsNameDictionary.ContainsKey(name) && m_ItemsNameDictionary[name].getRibbonItem().Equals(value.getRibbonItem())) {
                    Autodesk.Windows.RibbonToggleButton current = value.getToggleButton();
                    getRadioButtonGroup().Current = current;
                    GC.KeepAlive(this);
                    return;
                }

                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonRadioButtonGroup.cpp", 51, "Autodesk::Revit::UI::RadioButtonGroup::Current::set"), "The button is not in the group.", "value");
            }
        }
        /// <summary>
        /// Add a Ribbon toggleButton to the radio button group in specified data.
        /// </summary>
        /// <param name="buttonData">The specified data.</param>
        /// <returns>member button.</returns>
        public ToggleButton AddItem(ToggleButtonData buttonData)
        {
            if (null == buttonData) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonRadioButtonGroup.cpp", 61, "Autodesk::Revit::UI::RadioButtonGroup::AddItem"), "buttonData");
            }
            // The duplicate check runs before the button is created, so a repeated name throws
            // without touching the ribbon or the dictionary.
            this.verifyNameExclusive(buttonData.Name);
            // The group's own id is passed as the parent id of the new button.
            ToggleButton result = ToggleButtonData.createToggleButton(buttonData, this.getId());
            Autodesk.Windows.RibbonToggleButton toggleButton = result.getToggleButton();
            getRadioButtonGroup().Items.Add(toggleButton);
            this.m_ItemsNameDictionary.Add(buttonData.Name, result);
            // Count is 1 only right after the first member is added, so the first button becomes
            // selected and later additions leave the selection unchanged.
            if (1 == m_ItemsNameDictionary.Count) {
                Autodesk.Windows.RibbonToggleButton firstToggleButton = result.getToggleButton();
                getRadioButtonGroup().Current = firstToggleButton;
            }
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Add a list of toggle buttons to the radio button group.
        /// </summary>
        /// <param name="buttonData">The specified data.</param>
        /// <returns>the added buttons</returns>
        public IList<ToggleButton> AddItems(IList<ToggleButtonData> buttonData)
        {
            ToggleButtonData toggleButtonData;
            if (null == buttonData) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonRadioButtonGroup.cpp", 82, "Autodesk::Revit::UI::RadioButtonGroup::AddItems"), "buttonData");
            }
            List<ToggleButton> radioButtonGroup = new List<ToggleButton>();
            IEnumerator<ToggleButtonData> enumerator = buttonData.GetEnumerator();
            try
            {
                // Each element goes through AddItem, so a null entry or a duplicate name throws
                // partway and the buttons added before it stay in the group.
                while (enumerator.MoveNext()) {
                    toggleButtonData = enumerator.Current;
                    radioButtonGroup.Add(this.AddItem(toggleButtonData));
                }
            }
            finally
            {
                if (enumerator != null) {
                    enumerator.Dispose();
                }
            }
            GC.KeepAlive(this);
            return radioButtonGroup;
        }
        /// <summary>
        /// This method retrieves and returns a list of all items.
        /// </summary>
        public IList<ToggleButton> GetItems()
        {
            // A fresh list is returned, so changing it does not add or remove group members.
            List<ToggleButton> itemList = new List<ToggleButton>();
            foreach(ToggleButton member in m_ItemsNameDictionary.Values){
                itemList.Add(member);
            }
            GC.KeepAlive(this);
            return itemList;
        }
        internal Autodesk.Windows.RibbonRadioButtonGroup getRadioButtonGroup()
        {
            // The as cast yields null if the wrapped ribbon item is not a radio button group.
            return getRibbonItem() as Autodesk.Windows.RibbonRadioButtonGroup;
        }
        internal void verifyNameExclusive(string newItemName)
        {
            if (m_ItemsNameDictionary.ContainsKey(newItemName)) {
                string prefix;
                // For a name Tool the message reads "The name Tool already exists in the group."
                string suffix = " already exists in the group.";
                prefix = "The name " + newItemName;
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonRadioButtonGroup.cpp", 113, "Autodesk::Revit::UI::RadioButtonGroup::verifyNameExclusive"), prefix + suffix, "newItemName");
            }
            GC.KeepAlive(this);
        }
    }
}
