/*
 * Wraps two drop-down lists, hollow core type and strands type. Callers fill them with the clear,
 * add and add-range methods, read or set the selection by item or by index, and enable or disable
 * each list. Every selection change, whether made by the user or through a setter here, is passed
 * on as HCTypeModified or StrandsTypeModified. The hollow core list starts disabled, so it stays
 * unusable until EnableHCType is set.
 */
using System;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Slab
{
	public partial class UserControlReinfTypeHC : UserControl
	{
		/// <digest>
		/// Modification of hollow core type
		/// </digest>
		public event EventHandler HCTypeModified;

		/// <digest>
		/// Modification of strands type
		/// </digest>
		public event EventHandler StrandsTypeModified;

		public UserControlReinfTypeHC()
		{
			InitializeComponent();
			// Called after InitializeComponent so the child controls already exist when the
			// control is localised.
			RalraNia.Localisation.Localise(this);
		}

		private void cboHCType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (HCTypeModified != null)
			{
				// The sender is a fresh object rather than this control, so handlers cannot use it
				// to tell which control fired.
				HCTypeModified(new object(), new EventArgs());
			}
		}

		private void cboStrandsType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (StrandsTypeModified != null)
			{
				StrandsTypeModified(new object(), new EventArgs());
			}
		}

		public void clearHCType()
		{
			cboHCType.Items.Clear();
		}

		public void clearStrandsType()
		{
			cboStrandsType.Items.Clear();
		}

		public void AddItemToHCType(string item)
		{
			cboHCType.Items.Add(item);
		}

		public void AddItemToStrandsType(string item)
		{
			cboStrandsType.Items.Add(item);
		}

		public void AddRangeToHCType(object[] items)
		{
			cboHCType.Items.AddRange(items);
		}

		public void AddRangeToStrandsType(object[] items)
		{
			cboStrandsType.Items.AddRange(items);
		}

		public object SelectedItemHCType
		{
			get { return cboHCType.SelectedItem; }
			set { cboHCType.SelectedItem = value; }
		}
		public object SelectedItemStrandsType
		{
			get { return cboStrandsType.SelectedItem; }
			set { cboStrandsType.SelectedItem = value; }
		}
		public bool EnableHCType
		{
			get { return cboHCType.Enabled; }
			set { cboHCType.Enabled = value; }
		}
		public bool EnableStrandsType
		{
			get { return cboStrandsType.Enabled; }
			set { cboStrandsType.Enabled = value; }
		}

		public int SelectedIndexHCType
		{
			get { return cboHCType.SelectedIndex; }
			// Setting -1 clears the selection; any other index outside the item list throws.
			set { cboHCType.SelectedIndex = value; }
		}
		public int SelectedIndexStrandsType
		{
			get { return cboStrandsType.SelectedIndex; }
			set { cboStrandsType.SelectedIndex = value; }
		}
	}
}
