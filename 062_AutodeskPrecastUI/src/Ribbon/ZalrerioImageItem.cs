/*
 * Ribbon items that keep the resource names of their large, small and tooltip images so the
 * pictures can follow the application theme. Each instance subscribes to
 * ZalrerioRibbon.ThemeChanged when constructed and then reloads all three images through
 * CreateUiFromXML.GetImage, which picks the dark or light variant.
 */
using System;
using System.ComponentModel;
using UIFramework;
using Autodesk.Windows;

namespace Autodesk.Precast.UI.Ribbon
{
	public class ZalrerioImageItem : ZalrerioItem
	{
		private String m_largeImageName;
		private String m_smallImageName;
		private String m_tooltipImageName;

		public String LargeImageName
		{
			set { m_largeImageName = value; }
			get { return m_largeImageName; }
		}

		public String SmallImageName
		{
			set { m_smallImageName = value; }
			get { return m_smallImageName; }
		}

		public String ToolTipImageName
		{
			set { m_tooltipImageName = value; }
			get { return m_tooltipImageName; }
		}

		protected ZalrerioImageItem() : base()
		{
			ZalrerioRibbon.Instance.ThemeChanged += onThemeChanged;
		}

		// Occurs when the current theme changed, used to change a button image
		private void onThemeChanged(object sender, PropertyChangedEventArgs e)
		{
			var largeImage = CreateUiFromXML.GetImage(LargeImageName);
			var smallImage = CreateUiFromXML.GetImage(SmallImageName);
			var tooltipImage = CreateUiFromXML.GetImage(ToolTipImageName);
			// Only Revit ribbon buttons get new images, and an image that cannot be found leaves
			// the current one in place.
			var revitButton = UIItem as Autodesk.Revit.UI.RibbonButton;
			if (revitButton != null)
			{
				if (largeImage != null)
				{
					revitButton.LargeImage = largeImage;
				}
				if (smallImage != null)
				{
					revitButton.Image = smallImage;
				}
				if (tooltipImage != null)
				{
					revitButton.ToolTipImage = tooltipImage;
				}
			}
		}
	}
}
