/*
 * Shows the floor type choice as one drop-down list. It fills the list from one of two
 * enumerations, depending on whether the girder product type is valid, and passes selection
 * changes on as SpliTypeModified.
 */
using System;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ComboEnumeration;
using RalraNia;

namespace Autodesk.Precast.UI.Slab
{
	public partial class UserControlSplitType : UserControl
	{
		public UserControlSplitType()
		{
			InitializeComponent();
			Localisation.Localise(this);

			if (DbgModesContainer.ValidElement(ProductType.GIRDER))
			{
				ListItemHelper<SlabTypes>.setItems(ref cboSlabType);
			}
			else
			{
				ListItemHelper<SlabTypesNoGirder>.setItems(ref cboSlabType);
			}
		}

		/// <digest>
		/// Modification of split type
		/// </digest>
		public event EventHandler SpliTypeModified;

		public int IndexSelected
		{
			get { return cboSlabType.SelectedIndex; }
			set
			{
				// The modulo wraps large indices: with 3 items, 4 becomes 1, while -1 stays -1 and
				// clears the selection.
				cboSlabType.SelectedIndex = value % cboSlabType.Items.Count;
			}
		}

		private void cboSlabType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SpliTypeModified != null)
			{
				SpliTypeModified(new object(), new EventArgs());
			}
		}
	}
}
