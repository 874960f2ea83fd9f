using System;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.Precast.UI.Ribbon
{
	/// <summary>
	/// Pairs a Windows ribbon panel with a Revit UI panel so items can be added through the Revit
	/// API while the panel itself sits on a custom tab.
	/// </summary>
	public class ZalrerioPanel : IItemGroup
	{
		private ZalrerioRibbon parent;

		public Autodesk.Revit.UI.RibbonPanel UIPanel { get; private set; }
		public Autodesk.Windows.RibbonPanel Panel { get; private set; }
		public string Id { get; private set; }
		public string Name { get; private set; }

		public bool Visible
		{
			get
			{
				// Both wrappers must exist before visibility is read or written; until then the
				// panel reports hidden and writes are ignored.
				if (UIPanel == null || Panel == null)
					return false;
				return Panel.IsVisible;
			}
			set
			{
				if (UIPanel == null || Panel == null)
					return;
				Panel.IsVisible = value;
			}
		}

		private List<ZalrerioItem> ribbonItems = new List<ZalrerioItem>();

		/// <summary>
		/// Create a new ZalrerioPanel.
		/// </summary>
		/// <param name="ribbon">The parent ribbon</param>
		/// <param name="id">The id of the panel</param>
		/// <param name="name">The name of the panel</param>
		/// <param name="description">Additional information for the panel</param>
		public ZalrerioPanel(ZalrerioRibbon ribbon, string id, string name, string description)
		{
			this.parent = ribbon;
			this.Id = id;
			this.Name = name;
			this.Panel = new Autodesk.Windows.RibbonPanel();
			this.Panel.Source = new Autodesk.Windows.RibbonPanelSource();
			this.Panel.Source.Name = name;
			this.Panel.Source.Id = id;
			this.Panel.Source.Title = name;
			this.Panel.Source.Description = description;
			// The Revit UI panel has no public constructor taking a Windows panel, so the
			// non-public one is found by reflection; if its signature changes, the lookup returns
			// null and the next line throws.
			var theRibbonPanelConstructor = typeof(Autodesk.Revit.UI.RibbonPanel).GetConstructor(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.NonPublic, null, new Type[] { typeof(Autodesk.Windows.RibbonPanel), typeof(String) }, null);
			// The tab id of the parent ribbon is passed so the Revit panel is bound to the custom
			// tab rather than a built-in one.
			this.UIPanel = (Autodesk.Revit.UI.RibbonPanel)theRibbonPanelConstructor.Invoke(new Object[] { Panel, ribbon.Id });
		}

		/// <summary>
		/// Add a given ZalrerioItem to the ZalrerioPanel.
		/// </summary>
		/// <param name="item">The item to add</param>
		public void addItem(ZalrerioItem item)
		{
			// Stacks are split into their members, because Revit adds stacked items through a
			// separate call.
			if (item is ZalrerioItemStack)
			{
				addItemStack(item as ZalrerioItemStack);
				return;
			}
			this.ribbonItems.Add(item);
			// The item converts to its Revit item data; the returned Revit item is stored back so
			// the wrapper can reach the live control later.
			item.UIItem = this.UIPanel.AddItem((Autodesk.Revit.UI.RibbonItemData)item);
		}

		/// <summary>
		/// Add a stack of one to three items to the ZalrerioPanel.
		/// </summary>
		/// <param name="items">The item stack to add</param>
		private void addItemStack(ZalrerioItemStack items)
		{
			IList<Autodesk.Revit.UI.RibbonItem> stacked;
			// Revit stacks only two or three items, so one item is added on its own; any other
			// count adds nothing and is not recorded.
			switch (items.Count)
			{
				case 1:
					this.ribbonItems.Add(items);
					items.Item1.UIItem = this.UIPanel.AddItem((Autodesk.Revit.UI.RibbonItemData)items.Item1);
					break;
				case 2:
					this.ribbonItems.Add(items);
					stacked = this.UIPanel.AddStackedItems((Autodesk.Revit.UI.RibbonItemData)items.Item1, (Autodesk.Revit.UI.RibbonItemData)items.Item2);
					// The stacked results come back in the order the data was passed, so each
					// index maps to the matching item.
					items.Item1.UIItem = stacked[0];
					items.Item2.UIItem = stacked[1];
					break;
				case 3:
					this.ribbonItems.Add(items);
					stacked = this.UIPanel.AddStackedItems((Autodesk.Revit.UI.RibbonItemData)items.Item1, (Autodesk.Revit.UI.RibbonItemData)items.Item2, (Autodesk.Revit.UI.RibbonItemData)items.Item3);
					items.Item1.UIItem = stacked[0];
					items.Item2.UIItem = stacked[1];
					items.Item3.UIItem = stacked[2];
					break;
			}
		}

		/// <summary>
		/// Add a separator at the current position in the panel
		/// </summary>
		public void addSeperator()
		{
			this.UIPanel.AddSeparator();
			// A placeholder keeps the recorded item list in step with the panel's positions.
			this.ribbonItems.Add(new ItRibbonSeparator());
		}

		/// <summary>
		/// Add a slideout on the current position of the panel.
		/// </summary>
		public void addSlideOut()
		{
			this.UIPanel.AddSlideOut();
			// Items added after the slideout appear in the panel's expanded area.
			this.ribbonItems.Add(new ItRibbonSlideout(this));
		}

		/// <summary>
		/// Return the encapsulated Windows.ribbonPanel implictly.
		/// </summary>
		/// <param name="_this">The caller object</param>
		/// <returns>The encapsulated Windows.ribbonPanel reference</returns>
		public static implicit operator Autodesk.Windows.RibbonPanel(ZalrerioPanel _this)
		{
			return _this.Panel;
		}

		/// <summary>
		/// Return the encapsulated RevitUI.ribbonPanel implictly.
		/// </summary>
		/// <param name="_this">The caller object</param>
		/// <returns>The encapsulated RevitUI.ribbonPanel reference</returns>
		public static implicit operator Autodesk.Revit.UI.RibbonPanel(ZalrerioPanel _this)
		{
			return _this.UIPanel;
		}
	}
}
