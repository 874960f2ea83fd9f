/*
 * Wraps an Autodesk.Windows ribbon panel and builds its contents from RibbonItemData descriptions.
 * AddItem and the two AddStackedItems overloads dispatch on the exact runtime type of the data to
 * a factory, then append the resulting control to the panel's Source.Items. Stacked items first go
 * into a RibbonRowPanel, with row breaks between them. Every named item is recorded in one
 * dictionary, which enforces unique names across single and stacked items and feeds GetItems. Each
 * factory receives the panel's Source.Id as read at that moment. Setting Name regenerates that Id,
 * so items added before a rename keep the older parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Equivalent to a ribbon panel, which contains ribbon items of different styles.
    /// </summary>

    public class RibbonPanel
    {
        /// <summary>
        /// Passed, together with a fixed number and a qualified function name, into every
        /// FunctionId below, so each thrown exception records where in this class it was raised.
        /// </summary>
        private const string SourceFile = "F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonPanel.cpp";

        /// <summary>
        /// Holds the title exactly as last given to the Title setter. The Title getter returns this
        /// value, not Source.Title, so the two can differ: after Title = null the getter returns
        /// null while the panel displays Name.
        /// </summary>
        private string m_PanelTitle;
        private Autodesk.Windows.RibbonPanel m_RibbonPanel;
        /// <summary>
        /// Maps item name to wrapper for every item created by AddItem or addItemToRowPanel.
        /// Separators, slide-out breaks and row panels are not entered. The default comparer is
        /// case-sensitive, so "Tools" and "tools" count as distinct names.
        /// </summary>
        private Dictionary<string, RibbonItem> m_ItemsNameDictionary;
        /// <summary>
        /// Becomes true on the first AddSlideOut, after which any further call throws.
        /// </summary>
        private bool m_bHasSlideOutPanel;
        /// <summary>
        /// Combined with the panel name in the Name setter to produce Source.Id.
        /// </summary>
        private string m_parentId;

        /// <summary>
        /// The title is read before Source may be replaced, so a panel that arrives without a
        /// Source starts with a null cached title. The orientation is fixed to horizontal and
        /// toggling is disabled for every wrapped panel.
        /// </summary>
        internal RibbonPanel(Autodesk.Windows.RibbonPanel pRibbonPanel, string parentId)
        {
            m_PanelTitle = pRibbonPanel.Source?.Title;
            m_RibbonPanel = pRibbonPanel;
            m_ItemsNameDictionary = new Dictionary<string, RibbonItem>();
            m_bHasSlideOutPanel = false;
            m_parentId = parentId;
            // Guarantees a non-null Source, because Name, Title and every Add method dereference
            // m_RibbonPanel.Source without checking it.
            if (null == m_RibbonPanel.Source)
                m_RibbonPanel.Source = new RibbonPanelSource();

            m_RibbonPanel.FloatingOrientation = System.Windows.Controls.Orientation.Horizontal;
            m_RibbonPanel.CanToggleOrientation = false;
        }

        /// <summary>
        /// Name of ribbon panel.
        /// </summary>
        public string Name
        {
            get
            {
                return m_RibbonPanel.Source.Name;
            }
            set
            {
                Module1.checkArgument(value, "pName");
                m_RibbonPanel.Source.Name = value;
                // Title is filled from the name only while no title exists, so a title set earlier
                // survives a rename. m_PanelTitle is not touched here, so the Title getter can
                // still return null while the panel shows the name.
                if (null == m_RibbonPanel.Source.Title)
                {
                    m_RibbonPanel.Source.Title = value;
                }
                // Recomputed on every rename. Items added before this point were built with the
                // previous Source.Id and are not updated.
                m_RibbonPanel.Source.Id = RibbonItem.generateId(m_parentId, value);
            }
        }

        /// <summary>
        /// Title of ribbon panel.
        /// This is displayed as ribbon panel.
        /// If it is set to null, the name of ribbon panel will be used as title.
        /// </summary>
        public string Title
        {
            get
            {
                return m_PanelTitle;
            }
            set
            {
                m_PanelTitle = value;
                // Null falls back to the current name for display. For example, with Name "Tools",
                // setting Title = null shows "Tools", yet the Title getter returns null.
                if (null == value)
                {
                    m_RibbonPanel.Source.Title = Name;
                }
                else
                {
                    // An empty string skips this test and is displayed as an empty title. Any '<'
                    // or '>' throws, so "A<B" is rejected with parameter name "pTitle".
                    if (!String.IsNullOrEmpty(value) && (value.Contains("<") || value.Contains(">")))
                        throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 72, "Autodesk::Revit::UI::RibbonPanel::Title::set"), "< or > are invalid characters for Panel.Title!", "pTitle");
                    
                    m_RibbonPanel.Source.Title = value;
                }
            }
        }

        /// <summary>
        /// Changes the visibility of ribbon panel.
        /// </summary>
        public bool Visible
        {
            // The bool is marshalled as a one-byte value for interop, matching the other boolean
            // accessors in this class.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_RibbonPanel.IsVisible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_RibbonPanel.IsVisible = value;
            }
        }

        /// <summary>
        /// Changes whether the ribbon panel is enabled.
        /// </summary>
        public bool Enabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_RibbonPanel.IsEnabled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_RibbonPanel.IsEnabled = value;
            }
        }

        /// <summary>
        /// Returns the list of items added to the panel.
        /// </summary>
        /// <returns>The list of items.</returns>
        public IList<RibbonItem> GetItems()
        {
            // Copies the dictionary values into a new list, so changing the returned list does not
            // change the panel. Order follows Dictionary enumeration, which is not defined as
            // insertion order. Separators and stacked row panels themselves are never included,
            // only the items inside them.
            List<RibbonItem> itemList = new List<RibbonItem>();
            foreach (RibbonItem item in m_ItemsNameDictionary.Values)
            {
                itemList.Add(item);
            }
            return itemList;
        }

        /// <summary>
        /// Add a separator to the ribbon panel to group ribbon items.
        /// </summary>
        public void AddSeparator()
        {
            // The separator is added straight to Source.Items without a name. It never enters the
            // dictionary, so it needs no unique name and GetItems does not return it.
            RibbonSeparator spearator = new RibbonSeparator();
            spearator.SeparatorStyle = RibbonSeparatorStyle.Line;
            m_RibbonPanel.Source.Items.Add(spearator);
        }

        /// <summary>
        /// Add an item to the ribbon panel to group ribbon items.
        /// </summary>
        /// <param name="itemData">The data used to create a new ribbon item.</param>
        /// <returns>A new ribbon item, which represents the added item.</returns>
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            // Checked before the name lookup because verifyNameExclusive reads itemData.Name.
            if (null == itemData)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 119, "Autodesk::Revit::UI::RibbonPanel::AddItem"), "itemData");
            }

            // A duplicate name throws before any control is created, so a rejected call leaves
            // both the panel and the dictionary unchanged.
            verifyNameExclusive(itemData.Name);

            RibbonItem item = null;
            // The type match is exact (Type.Equals, not is), so data of a class derived from
            // PushButtonData matches no branch and ends in the exception below.
            System.Type type = itemData.GetType();
            // Read once here; every factory call in this method gets the panel's Source.Id as it
            // stands now.
            String parentId = m_RibbonPanel.Source.Id;
            // The button factories get false here, whereas addItemToRowPanel passes true for the
            // same argument.
            if (type.Equals(typeof(PushButtonData)))
            {
                item = PushButtonData.createPushButton(itemData as PushButtonData, false, parentId);
            }
            else if (type.Equals(typeof(PulldownButtonData)))
            {
                item = PulldownButtonData.createPulldownButton(itemData as PulldownButtonData, false, parentId);
            }
            else if (type.Equals(typeof(SplitButtonData)))
            {
                item = SplitButtonData.createSplitButton(itemData as SplitButtonData, false, parentId);
            }
            else if (type.Equals(typeof(RadioButtonGroupData)))
            {
                // RadioButtonGroupData is accepted only on this path; the stacked path rejects it.
                item = RadioButtonGroupData.createRadioButtonGroup(itemData as RadioButtonGroupData, parentId);
            }
            else if (type.Equals(typeof(TextBoxData)))
            {
                item = TextBoxData.createTextBox(itemData as TextBoxData, parentId);
            }
            else if (type.Equals(typeof(ComboBoxData)))
            {
                item = ComboBoxData.createComboBox(itemData as ComboBoxData, parentId);
            }
            else
            {
                // Reached for every unsupported data type; the parameter name is passed as an
                // empty string.
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 160, "Autodesk::Revit::UI::RibbonPanel::AddItem"), "This type of data is not supported as a large size item.  Operation aborted.", string.Empty);
            }

            // The control goes into the panel first and the wrapper is recorded afterwards.
            // Dictionary.Add would throw on a duplicate key, but verifyNameExclusive has already
            // ruled that out.
            m_RibbonPanel.Source.Items.Add(item.getRibbonItem());
            m_ItemsNameDictionary.Add(itemData.Name, item);
            return item;
        }

        /// <summary>
        /// Add three stacked items to the ribbon panel.
        /// </summary>
        /// <param name="item1">The first item to be added to the panel.</param>
        /// <param name="item2">The second item to be added to the panel.</param>
        /// <param name="item3">The third item to be added to the panel.</param>
        /// <returns>A list of new ribbon items, which represent the added items.</returns>
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
        {
            // All three null checks and all three type checks run before anything is created. Name
            // uniqueness, however, is checked inside addItemToRowPanel as each item is created,
            // not up front.
            if (item1 == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 201, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "item1");
            }

            if (item2 == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 204, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "item2");
            }

            if (item3 == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 207, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "item3");
            }

            // canItemBeAddedToRowPanel returns false rather than throwing, so the exception can
            // name the exact parameter. For example, a RadioButtonGroupData in item1 fails here
            // with "item1".
            if (!canItemBeAddedToRowPanel(item1))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 210, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "Item " + item1.Name + " is not supported as a stacked item.", "item1");
            }

            if (!canItemBeAddedToRowPanel(item2))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 213, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "Item " + item2.Name + " is not supported as a stacked item.", "item2");
            }

            if (!canItemBeAddedToRowPanel(item3))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 216, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "Item " + item3.Name + " is not supported as a stacked item.", "item3");
            }

            // Items go into a fresh row panel, with a RibbonRowBreak between consecutive items so
            // each sits on its own row. For three items the row panel holds five entries: item,
            // break, item, break, item.
            RibbonRowPanel rowPanel = new RibbonRowPanel();
            List<RibbonItem> ribbonItems = new List<RibbonItem>();
            ribbonItems.Add(addItemToRowPanel(rowPanel, item1));
            rowPanel.Items.Add(new RibbonRowBreak());
            ribbonItems.Add(addItemToRowPanel(rowPanel, item2));
            rowPanel.Items.Add(new RibbonRowBreak());
            ribbonItems.Add(addItemToRowPanel(rowPanel, item3));

            // The row panel is attached to the panel only after all three items were created. The
            // returned list holds the three wrappers in argument order, and the row panel itself
            // is not recorded.
            m_RibbonPanel.Source.Items.Add(rowPanel);

            return ribbonItems;
        }

        /// <summary>
        /// Add two stacked items to the ribbon panel.
        /// </summary>
        /// <param name="item1">The first item to be added to the panel.</param>
        /// <param name="item2">The second item to be added to the panel.</param>
        /// <returns>A list of new ribbon items, which represent the added items.</returns>
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
        {
            // Same validation order as the three-item overload: both null checks, then both type
            // checks, with names checked during creation.
            if (item1 == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 172, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "item1");
            }

            if (item2 == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 175, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "item2");
            }

            if (!canItemBeAddedToRowPanel(item1))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 178, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "Item " + item1.Name + " is not supported as a stacked item.", "item1");
            }

            if (!canItemBeAddedToRowPanel(item2))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 181, "Autodesk::Revit::UI::RibbonPanel::AddStackedItems"), "Item " + item2.Name + " is not supported as a stacked item.", "item2");
            }

            // Two items need a single row break, so the row panel holds three entries.
            RibbonRowPanel rowPanel = new RibbonRowPanel();
            List<RibbonItem> ribbonItems = new List<RibbonItem>();
            ribbonItems.Add(addItemToRowPanel(rowPanel, item1));
            rowPanel.Items.Add(new RibbonRowBreak());
            ribbonItems.Add(addItemToRowPanel(rowPanel, item2));

            m_RibbonPanel.Source.Items.Add(rowPanel);

            return ribbonItems;
        }

        /// <summary>
        /// Create a user-defined slide-out panel for the ribbon panel.
        /// </summary>
        public void AddSlideOut()
        {
            // Allows at most one slide-out per panel; a second call throws
            // InvalidOperationException.
            if (m_bHasSlideOutPanel)
            {
                throw new Autodesk.Revit.Exceptions.InvalidOperationException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 286, "Autodesk::Revit::UI::RibbonPanel::AddSlideOut"), "Slideout panel is already added to the current panel.");
            }

            // Items added after this call are placed after the break in Source.Items.
            m_RibbonPanel.Source.Items.Add(new RibbonPanelBreak());
            m_bHasSlideOutPanel = true;
        }

        /// <inheritdoc />
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            // Equality is delegated to the wrapped Autodesk.Windows panel, so two wrappers around
            // the same underlying panel compare equal.
            if (null == obj)
            {
                return false;
            }

            Autodesk.Revit.UI.RibbonPanel other = obj as Autodesk.Revit.UI.RibbonPanel;

            if (null == other)
            {
                return false;
            }
            return m_RibbonPanel.Equals(other.m_RibbonPanel);
        }

        /// <summary>
        /// Throws ArgumentException when the name was already used by any item on this panel,
        /// stacked or not. A null name makes Dictionary.ContainsKey throw ArgumentNullException
        /// instead.
        /// </summary>
        internal void verifyNameExclusive(string newItemName)
        {
            if (m_ItemsNameDictionary.ContainsKey(newItemName))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 307, "Autodesk::Revit::UI::RibbonPanel::verifyNameExclusive"), "The name already exists:" + newItemName, "newItemName");
            }
        }

        /// <summary>
        /// Creates one item for a row panel and records its name. Unlike AddItem, it adds the
        /// control to the given row panel rather than to Source.Items, and it passes true to the
        /// button factories.
        /// </summary>
        private RibbonItem addItemToRowPanel(RibbonRowPanel rowPanel, RibbonItemData item)
        {
            if (null == item)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 237, "Autodesk::Revit::UI::RibbonPanel::addItemToRowPanel"), "item");
            }

            verifyNameExclusive(item.Name);

            RibbonItem rs = null;

            // Exact type match, as in AddItem. The accepted set must stay in step with
            // canItemBeAddedToRowPanel, because callers rely on that check to filter types before
            // any stacked item is created.
            System.Type type = item.GetType();
            String parentId = m_RibbonPanel.Source.Id;
            if (type.Equals(typeof(PushButtonData)))
            {
                rs = PushButtonData.createPushButton(item as PushButtonData, true, parentId);
            }
            else if (type.Equals(typeof(PulldownButtonData)))
            {
                rs = PulldownButtonData.createPulldownButton(item as PulldownButtonData, true, parentId);
            }
            else if (type.Equals(typeof(SplitButtonData)))
            {
                rs = SplitButtonData.createSplitButton(item as SplitButtonData, true, parentId);
            }
            else if (type.Equals(typeof(ComboBoxData)))
            {
                rs = ComboBoxData.createComboBox(item as ComboBoxData, parentId);
            }
            else if (type.Equals(typeof(TextBoxData)))
            {
                rs = TextBoxData.createTextBox(item as TextBoxData, parentId);
            }
            else
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 274, "Autodesk::Revit::UI::RibbonPanel::addItemToRowPanel"), "Type of item data unrecognized in addItemToRowPanel()", "item");
            }

            // The control enters the row panel before the name is recorded. The row panel only
            // reaches the ribbon once the calling AddStackedItems has created every item.
            rowPanel.Items.Add(rs.getRibbonItem());
            m_ItemsNameDictionary.Add(item.Name, rs);

            return rs;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool canItemBeAddedToRowPanel(RibbonItemData itemData)
        {
            if (null == itemData)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId(SourceFile, 314, "Autodesk::Revit::UI::RibbonPanel::canItemBeAddedToRowPanel"), "itemData");
            }

            System.Type type = itemData.GetType();
            if (!type.Equals(typeof(PushButtonData)) &&
                !type.Equals(typeof(PulldownButtonData)) &&
                !type.Equals(typeof(SplitButtonData)) &&
                !type.Equals(typeof(ComboBoxData)) &&
                !type.Equals(typeof(TextBoxData)))
                return false;

            return true;
        }
    }
}
