using Autodesk.Revit.UI.Events;
using UIFramework;
using System;
using System.Windows.Media;
using Autodesk.Revit.Exceptions;
using System.Collections.Generic;
using static GlobalFunctions;

namespace Autodesk.Revit.UI
{
	/// <summary>
	/// A combo box item on the ribbon.
	/// </summary>
	public class ComboBox : RibbonItem
	{
		/// <summary>
		/// Keyed by member Name; holds every member added through AddItem and is the only lookup
		/// used to map the ribbon's current item back to its ComboBoxMember.
		/// </summary>
		internal Dictionary<string, ComboBoxMember> m_ItemsNameDictionary;
		/// <summary>
		/// Internal constructor.
		/// </summary>
		internal ComboBox(Autodesk.Windows.RibbonCombo item, string parentId) : base(item, parentId)
		{
			m_ItemsNameDictionary = new Dictionary<string, ComboBoxMember>();
			m_ItemType = RibbonItemType.ComboBox;
			// Turn on category grouping.
			item.IsGrouping = true;
			// subscribe to event
			item.DropDownOpened += new EventHandler<EventArgs>(onComboBoxDropDownOpened);
			item.DropDownClosed += new EventHandler<EventArgs>(onComboBoxDropDownClosed);
			item.CurrentChanged += new EventHandler<Autodesk.Windows.RibbonPropertyChangedEventArgs>(onComboBoxCurrentChanged);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The current member displayed in the combo box.
		/// </summary>
		public ComboBoxMember Current
		{
			get
			{
                ComboBoxMember result;
                // The ribbon may report no current item, for example before any member is added,
                // in which case the getter returns null.
                if (null != getComboBox().Current) {
                    Autodesk.Windows.RibbonItem item = getComboBox().Current as Autodesk.Windows.RibbonItem;
                    if (null != item) {
                        // The ribbon item id carries this wrapper's id as a prefix; only the
                        // member name part is used as the dictionary key, so the name must match
                        // the key used in AddItem.
                        string name = getNameFromId(item.Id);
                        // Throws KeyNotFoundException if the current ribbon item was not added
                        // through AddItem, such as a separator.
                        result = m_ItemsNameDictionary[name];
                        GC.KeepAlive(this);
                        return result;
                    }
                }

                result = null;
                GC.KeepAlive(this);
                return result;
			}
			set
			{
                if (null == value) {
                    throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 179, "Autodesk::Revit::UI::ComboBox::Current::set"), "value");
                }
                Dictionary<string, ComboBoxMember> itemsNameDictionary = m_ItemsNameDictionary;
                string name = value.Name;
                // Matching the name alone is not enough: a member from another combo box can share
                // the name, so the underlying ribbon item must also be the same object.
                if (itemsNameDictionary.ContainsKey(name) && m_ItemsNameDictionary[name].getRibbonItem().Equals(value.getRibbonItem())) {
                    Autodesk.Windows.RibbonItem ribbonItem = value.getRibbonItem();
                    getComboBox().Current = ribbonItem;
                    GC.KeepAlive(this);
                    return;
                }

                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 184, "Autodesk::Revit::UI::ComboBox::Current::set"), "The button is not in the pulldown list.", "value");
			}
		}

		public ImageSource Image {
			get {
				ImageSource image = getRibbonItem().Image;
				GC.KeepAlive(this);
				return image;
			}
			set {
				getRibbonItem().Image = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Add single item to the end of the container.
		/// </summary>
		/// <param name="memberData">The member data.</param>
		/// <returns>The item added.</returns>
		public ComboBoxMember AddItem(ComboBoxMemberData memberData) {
            if (memberData == null) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 203, "Autodesk::Revit::UI::ComboBox::AddItem"), "memberData");
            }

            // Checked before the ribbon item is created so a duplicate name leaves both the ribbon
            // list and the dictionary unchanged.
            this.verifyNameExclusive(memberData.Name);
            ComboBoxMember comboBoxMember = ComboBoxMemberData.createComboBoxMember(memberData, this.getId());

            Autodesk.Windows.RibbonItem ribbonItem = comboBoxMember.getRibbonItem();
            // The ribbon list is updated before the dictionary; if Add on the dictionary threw,
            // the ribbon would hold an item with no wrapper.
            getComboBox().Items.Add((object)ribbonItem);
            this.m_ItemsNameDictionary.Add(memberData.Name, comboBoxMember);
            // The first member becomes current automatically so the combo box never shows an empty
            // selection once it has items; later additions leave the selection alone.
            if (1 == m_ItemsNameDictionary.Count) {
                Autodesk.Windows.RibbonItem firstRibbonItem = comboBoxMember.getRibbonItem();
                getComboBox().Current = firstRibbonItem;
            }
            GC.KeepAlive((object)this);
            return comboBoxMember;
		}

		/// <summary>
		/// Add a list of items to the end of the container.
		/// </summary>
		/// <param name="memberData">The array of member data.</param>
		public IList<ComboBoxMember> AddItems(IList<ComboBoxMemberData> memberData) {
            ComboBoxMemberData comboBoxMemberData;
            if (null == memberData) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 223, "Autodesk::Revit::UI::ComboBox::AddItems"), "memberData");
            }
            List<ComboBoxMember> members = new List<ComboBoxMember>();
            IEnumerator<ComboBoxMemberData> enumerator = memberData.GetEnumerator();
            try
            {
                // Items are added one by one; if one fails, for example on a duplicate name or a
                // null entry, the earlier ones stay added and the exception propagates without the
                // partial list.
                while (enumerator.MoveNext()) {
                    comboBoxMemberData = enumerator.Current;
                    members.Add(this.AddItem(comboBoxMemberData));
                }
            }
            finally
            {
                if (enumerator != null) {
                    enumerator.Dispose();
                }
            }

            GC.KeepAlive(this);
            return members;
        }

		/// <summary>
		/// Add a separator.
		/// </summary>
		public void AddSeparator()
		{
			// Separators go only into the ribbon list, not the name dictionary, so GetItems never
			// returns them.
			Autodesk.Windows.RibbonSeparator separator = new Autodesk.Windows.RibbonSeparator();
			separator.SeparatorStyle = Autodesk.Windows.RibbonSeparatorStyle.Line;
			getComboBox().Items.Add(separator);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// This method retrieves and returns a list of all items.
		/// </summary>
		public IList<ComboBoxMember> GetItems()
		{
			List<ComboBoxMember> itemList = new List<ComboBoxMember>();

			// Order follows the dictionary enumeration; with no removals this matches the order of
			// AddItem calls.
			foreach (ComboBoxMember member in m_ItemsNameDictionary.Values)
			{
				itemList.Add(member);
			}
			GC.KeepAlive(this);
			return itemList;
		}

		/// <summary>
		/// Get the corresponding combobox from item, or NULL if it is not the right type.
		/// </summary>
		/// <returns>combobox.</returns>
		internal Autodesk.Windows.RibbonCombo getComboBox()
		{
			// Returns null if the wrapped ribbon item is not a RibbonCombo; callers dereference it
			// directly.
			return getRibbonItem() as Autodesk.Windows.RibbonCombo;
		}

		/// <summary>
		/// Verify the name is not used by other items.
		/// </summary>
		/// <param name="newItemName">The new item.</param>
		internal void verifyNameExclusive(string newItemName)
		{
            // Names are compared with the dictionary's default ordinal, case-sensitive comparer.
            if (m_ItemsNameDictionary.ContainsKey(newItemName)) {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 263, "Autodesk::Revit::UI::ComboBox::verifyNameExclusive"), "The name already exists in ComboBox:" + newItemName, "newItemName");
            }
            GC.KeepAlive(this);
		}

		/// <summary>
		/// Register this callback to get a callback when the dropdown is opened for this particular comboBox.
		/// </summary>
		private EventHandler<ComboBoxDropDownOpenedEventArgs> m_dropDownOpenedCallback;

		public event EventHandler<ComboBoxDropDownOpenedEventArgs> DropDownOpened
		{
			add { m_dropDownOpenedCallback += value; }
			remove { m_dropDownOpenedCallback -= value; }
		}

		public event EventHandler<ComboBoxDropDownClosedEventArgs> DropDownClosed
		{
			add { m_dropDownClosedCallback += value; }
			remove { m_dropDownClosedCallback -= value; }
		}

		public event EventHandler<ComboBoxCurrentChangedEventArgs> CurrentChanged
		{
			add { m_currentChangedCallback += value; }
			remove { m_currentChangedCallback -= value; }
		}

		private void onComboBoxDropDownOpened(object sender, EventArgs e)
		{
			ComboBoxDropDownOpenedEventArgs dropDownOpenedEvent = new ComboBoxDropDownOpenedEventArgs();
			invokeCallback<ComboBoxDropDownOpenedEventArgs>(m_dropDownOpenedCallback, this, dropDownOpenedEvent);
		}

		/// <summary>
		/// Register this callback to get a callback when the dropdown is closed for this particular comboBox.
		/// </summary>
		private EventHandler<ComboBoxDropDownClosedEventArgs> m_dropDownClosedCallback;
		private void onComboBoxDropDownClosed(object sender, EventArgs e)
		{
			ComboBoxDropDownClosedEventArgs dropDownClosedEvent = new ComboBoxDropDownClosedEventArgs();
			invokeCallback<ComboBoxDropDownClosedEventArgs>(m_dropDownClosedCallback, this, dropDownClosedEvent);
		}

		/// <summary>
		/// Register this callback to get a callback when changing selection in the comboBox.
		/// </summary>
		private EventHandler<ComboBoxCurrentChangedEventArgs> m_currentChangedCallback;
		private void onComboBoxCurrentChanged(object sender, Autodesk.Windows.RibbonPropertyChangedEventArgs e)
		{
			// The event args receive both this wrapper and the ribbon's property-change data so
			// handlers can see the old and new selection.
			ComboBoxCurrentChangedEventArgs currentChangedEvent = new ComboBoxCurrentChangedEventArgs(this, e);
			invokeCallback<ComboBoxCurrentChangedEventArgs>(m_currentChangedCallback, this, currentChangedEvent);
		}
	}
}
