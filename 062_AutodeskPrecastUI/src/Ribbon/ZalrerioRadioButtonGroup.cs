using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Precast.UI.Ribbon
{
    /// <summary>
    /// Implements a Revit PowerPack Ribbon radio button group for the RevitUI
    /// </summary>
    public class ZalrerioRadioButtonGroup : ZalrerioItem
    {
        /// <summary>
        /// Only buttons that were actually added to the Revit group are kept, so the list matches
        /// the group.
        /// </summary>
        private List<ItRibbonToggleButton> m_buttons = new List<ItRibbonToggleButton>();

        public Autodesk.Revit.UI.RadioButtonGroup RadioButtonGroup { get { return UIItem == null ? null : UIItem as Autodesk.Revit.UI.RadioButtonGroup; } }

        public ItRibbonToggleButton Selected
        {
            get
            {
                // Throws if the group has not been placed or nothing is current; the match is by
                // name, so names should be unique in the group.
                var uisel = RadioButtonGroup.Current;
                return m_buttons.FirstOrDefault(button => button.Name == uisel.Name);
            }
        }

        /// <summary>
        /// Creates a vertical radio button group
        /// </summary>
        /// <param name="name">Internal name</param>
        /// <param name="text">Displayed name in ribbon panel</param>
        public ZalrerioRadioButtonGroup(string name, string text) : this()
        {
            // Revit creates a radio group from radio button group data that carries its name.
            ItemData = new Autodesk.Revit.UI.RadioButtonGroupData(name);
        }
        public ZalrerioRadioButtonGroup() : base()
        {

        }

        /// <summary>
        /// Adds a toggle button in the radio button group.
        /// </summary>
        /// <param name="button">The toggle button to add</param>
        public bool addButton(ItRibbonToggleButton button)
        {
            // Buttons can only be added after the group has been placed on a panel.
            if (RadioButtonGroup == null)
            {
                return false;
            }
            RadioButtonGroup.AddItem(button);
            m_buttons.Add(button);
            return true;
        }

        public List<ItRibbonToggleButton> getItems()
        {
            // A copy is returned so callers cannot change the recorded buttons.
            return new List<ItRibbonToggleButton>(m_buttons);
        }
    }
}
