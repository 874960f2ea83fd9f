/*
 * Groups up to three ribbon items into one stack and fills the free slots in order.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;

namespace Autodesk.Precast.UI.Ribbon
{
	public class ZalrerioItemStack : ZalrerioItem, IItemGroup
	{
		public ZalrerioItem Item1 { set; get; }
		public ZalrerioItem Item2 { set; get; }
		public ZalrerioItem Item3 { set; get; }

		public int Count
		{
			get
			{
				// Only consecutive filled slots from Item1 on are counted, e.g. Item2 set with
				// Item1 null gives 0.
				var count = 0;
				if (Item1 != null)
				{
					count++;
					if (Item2 != null)
					{
						count++;
						if (Item3 != null)
						{
							count++;
						}
					}
				}
				return count;
			}
		}

		public ZalrerioItemStack() : base()
		{
		}

		public void addItem(ZalrerioItem item)
		{
			// Null items are ignored.
			if (item == null)
			{
				return;
			}
			if (Item1 == null)
			{
				Item1 = item;
				return;
			}
			if (Item2 == null)
			{
				Item2 = item;
				return;
			}
			Item3 = item;
		}
	}
}
