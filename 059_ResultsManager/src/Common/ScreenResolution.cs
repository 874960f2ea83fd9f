using System;
using System.Drawing;

namespace ResultsExploration.Common
{
	/// <summary>
	/// The screen's resolution relative to the 96 dpi the dialogs were laid out at.
	/// </summary>
	public static class ScreenResolution
	{
		public enum DIR
		{
			DIR_X,
			DIR_Y
		}

		private const float DesignDpi = 96.0f;

		public static float GetDpiFactor(DIR direction)
		{
			// The graphics of a (never shown) control measure the screen the dialogs are shown on.
			using (System.Windows.Forms.Control control = new System.Windows.Forms.Control())
			using (Graphics graphics = control.CreateGraphics())
			{
				return (direction == DIR.DIR_X ? graphics.DpiX : graphics.DpiY) / DesignDpi;
			}
		}
	}
}
