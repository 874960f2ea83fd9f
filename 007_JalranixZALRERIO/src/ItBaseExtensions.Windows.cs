/*
 * Pairs a display text with an arbitrary value, and ToString returns the text so list controls
 * show it.
 */
using System.Windows.Forms;

namespace Jalranix.ZALRERIO{
	public class ItComboboxItem
	{
		public string text { get; set; }
		public object value { get; set; }

		public override string ToString()
		{
			return text;
		}
	}
}
