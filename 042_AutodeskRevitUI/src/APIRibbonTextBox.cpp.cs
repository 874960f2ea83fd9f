using System;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit;
using Autodesk.Windows;
using System.Windows;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// This class is used to describe a text box on a ribbon bar.
    /// </summary>
    /// 
    public class TextBoxData : RibbonItemData
    {
        /// <summary>
        /// Held only on the data object. createTextBox copies it to the text box when it is not
        /// null.
        /// </summary>
        private System.Windows.Media.ImageSource m_image;

        /// <summary>
        /// Constructs a TextBoxData object.
        /// </summary>
        /// 
        /// <param name="name">The name of the textbox.</param> 
        /// 
        /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when a supplied object is null.</exception>
        /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when argument name is empty.</exception>
        /// 
        public TextBoxData(String name) : base(name)
        {
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public System.Windows.Media.ImageSource Image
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
        /// Creates a TextBox from the given data.
        /// </summary>
        /// 
        /// <param name="textBoxData">The data describing the text box.</param> 
        /// <param name="parentId">The id of the parent item.</param> 
        /// 
        internal static TextBox createTextBox(TextBoxData textBoxData, String parentId)
        {
            // Checked before any ribbon control is built.
            if (null == textBoxData)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonTextBox.cpp", 143, "Autodesk::Revit::UI::TextBoxData::createTextBox"), "textBoxData");
            }
            // Only Name is required. Text box data has no Text to check.
            ArgumentValidation.checkNotNullOrEmpty(textBoxData.Name, "textBoxData.Name");

            Autodesk.Windows.RibbonTextBox ribbonTextBox = new Autodesk.Windows.RibbonTextBox();
            TextBox textBox = new TextBox(ribbonTextBox, parentId);
            textBox.Name = textBoxData.Name;
            // A null image leaves the text box's own image untouched.
            if (null != textBoxData.Image)
            {
                textBox.Image = textBoxData.Image;
            }
            // Tooltip parts are passed on as they stand, nulls included.
            textBox.setupTooltip(textBoxData.ToolTip, textBoxData.LongDescription, textBoxData.ToolTipImage);
            ContextualHelp contextualHelp = textBoxData.GetContextualHelp();
            if (null != contextualHelp)
            {
                textBox.SetContextualHelp(contextualHelp);
            }
            // No size or orientation is set for a text box, only image display.
            ribbonTextBox.ShowImage = true;
            return textBox;
        }
    }
}
