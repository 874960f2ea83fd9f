/*
 * Holds the name and tooltip used to build a RadioButtonGroup; its factory method validates them,
 * creates a new ribbon radio button group and wraps it with the given parent id.
 */
using UIFramework;
using System;
using static GlobalFunctions;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The object contains RadioButtonGroup need information.
    /// </summary>
    public class RadioButtonGroupData : RibbonItemData
    {
        public RadioButtonGroupData(string name)
            : base(name)
        {
        }
        internal static RadioButtonGroup createRadioButtonGroup(RadioButtonGroupData radioButtonGroupData, string parentId)
        {
            if (null == radioButtonGroupData) {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonRadioButtonGroup.cpp", 125, "Autodesk::Revit::UI::RadioButtonGroupData::createRadioButtonGroup"), "radioButtonGroupData");
            }
            // This string is only the parameter label reported if the name is null or empty.
            string name = "radioButtonGroupData.Name";
            verifyParameterNonNullAndNotEmptyString(radioButtonGroupData.Name, name);
            Autodesk.Windows.RibbonRadioButtonGroup item = new Autodesk.Windows.RibbonRadioButtonGroup();
            RadioButtonGroup radioButtonGroup = new RadioButtonGroup(item, parentId);
            radioButtonGroup.Name = radioButtonGroupData.Name;
            // A null tooltip is not assigned to the new group.
            if (null != radioButtonGroupData.ToolTip)
            {
                radioButtonGroup.ToolTip = radioButtonGroupData.ToolTip;
            }
            // These layout and text settings repeat those of the RadioButtonGroup constructor;
            // ShowImage is the one setting added here.
            item.Orientation = System.Windows.Controls.Orientation.Vertical;
            item.Size = Autodesk.Windows.RibbonItemSize.Large;
            item.ShowText = true;
            item.ShowImage = true;
            return radioButtonGroup;
        }
    }
}
