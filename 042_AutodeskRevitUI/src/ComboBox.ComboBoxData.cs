using UIFramework;
using System;
using System.Windows.Media;
using static GlobalFunctions;

namespace Autodesk.Revit.UI
{
	/// <summary>
	/// Represent a ComboBox item container.
	/// </summary>
	public class ComboBoxData : RibbonItemData
	{
		private System.Windows.Media.ImageSource m_image;
		/// <summary>
		/// Constructs a new instance of ComboBoxData.
		/// </summary>
		/// <param name="name">The internal name of the ribbon item.</param>
		public ComboBoxData(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Image of the combobox (no show image by default).
		/// </summary>
		public ImageSource Image
		{
			get 
			{
				return m_image;
			}

			set
			{
				m_image = value;
			}
		}

		/// <summary>
		/// Create a ComboBox from specified the ComboBoxData.
		/// </summary>
		/// <param name="comboBoxData">The specified data.</param>
		/// <param name="parentId">The id of parent container.</param>
		/// <returns>The new combobox.</returns>
		internal static ComboBox createComboBox(ComboBoxData comboBoxData, string parentId)
		{
            // Validation happens before any ribbon object is built, so a bad argument creates
            // nothing.
            if (null == comboBoxData) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 287, "Autodesk::Revit::UI::ComboBoxData::createComboBox"), "comboBoxData");
            }

            // This is the parameter name reported in the exception, not a value.
            string name = "comboBoxData.Name";
            verifyParameterNonNullAndNotEmptyString(comboBoxData.Name, name);
            UIFramework.RvtRibbonCombo item = new UIFramework.RvtRibbonCombo();
            ComboBox comboBox = new ComboBox(item, parentId);
            comboBox.Name = comboBoxData.Name;
            // A null image is skipped so the ribbon item keeps its own default.
            if (null != comboBoxData.Image)
            {
                comboBox.Image = comboBoxData.Image;
            }

            if (null != comboBoxData.ToolTip)
            {
                comboBox.ToolTip = comboBoxData.ToolTip;
            }

            string tooltip = comboBoxData.ToolTip;
            string description = comboBoxData.LongDescription;
            ImageSource toolTipImage = comboBoxData.ToolTipImage;
            // setupTooltip receives the tooltip even when it is null, together with the long
            // description and tooltip image.
            comboBox.setupTooltip(tooltip, description, toolTipImage);

            // Set after construction so the image assigned above is actually displayed.
            item.ShowImage = true;
            return comboBox;
        }
    }
}
