/*
 * Base wrapper pairing a Revit RibbonItem with its RibbonItemData. Visible and Enabled pass
 * straight through to the Revit item, raise change events, and report false while no item is
 * attached.
 */
using System;
using Autodesk.Revit.UI;

namespace Autodesk.Precast.UI.Ribbon
{
	public abstract class ZalrerioItem
	{
		private RibbonItem m_UIItem;

		public RibbonItem UIItem
		{
			get { return m_UIItem; }
			// The setter raises UIItemSet with nothing about the old item passed along.
			internal set { var old = m_UIItem; m_UIItem = value; UIItemSet(old, new EventArgs()); }
		}

		public RibbonItemData ItemData { protected set; get; }

		public event EventHandler VisibleChanged;

		public bool Visible
		{
			set { if (UIItem != null) { UIItem.Visible = value; VisibleChanged(this, new EventArgs()); } }
			get { return UIItem == null ? false : UIItem.Visible; }
		}

		public event EventHandler EnabledChanged;

		public bool Enabled
		{
			set { if (UIItem != null) { UIItem.Enabled = value; EnabledChanged(this, new EventArgs()); } }
			get { return UIItem == null ? false : UIItem.Enabled; }
		}

		public bool Removed { internal set; get; }

		public string Name { get { return ItemData == null ? null : ItemData.Name; } }

		public string Title { get { return UIItem == null ? null : UIItem.ItemText; } }

		protected event EventHandler UIItemSet;

		protected ZalrerioItem()
		{
			// Subscribing ZalrerioRibbon.dummyEvent gives each event a handler, so the setters can
			// raise them without a null check.
			VisibleChanged += ZalrerioRibbon.dummyEvent;
			EnabledChanged += ZalrerioRibbon.dummyEvent;
			UIItemSet += ZalrerioRibbon.dummyEvent;
		}

		/// <summary>
		/// Implicit conversions let a wrapper be passed wherever Revit expects the item or its
		/// data.
		/// </summary>
		public static implicit operator RibbonItem(ZalrerioItem _this)
		{
			return _this.UIItem;
		}

		public static implicit operator RibbonItemData(ZalrerioItem _this)
		{
			return _this.ItemData;
		}
	}
}
