/*
 * Widens a combo box's drop-down list, each time it opens, to fit its widest item text, never
 * narrower than the box itself.
 */
using System;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config
{
    public class CustomComboBox : ComboBox
    {

        public CustomComboBox()
        {
            // Measuring on each open means items added after construction are still counted.
            this.DropDown += new EventHandler(AdjustWidthComboBox_DropDown);
        }
        // https://stackoverflow.com/questions/424366/c-sharp-dynamically-resize-a-combo-boxs-width-to-fit-largest-item
        public static void AdjustWidthComboBox_DropDown(object sender, EventArgs e)
        {
            // Any failure, such as a sender that is not a ComboBox, leaves DropDownWidth
            // unchanged.
            try
            {
            var senderComboBox = sender as ComboBox;
            // Starting from the box width keeps it as the minimum: box 120 and widest item 90
            // gives 120.
            int width = senderComboBox.Width;

            using (var g = senderComboBox.CreateGraphics())
            {
                System.Drawing.Font font = senderComboBox.Font;

                // A scroll bar shows only when Items.Count exceeds MaxDropDownItems, so only then
                // is its width added to each item.
                int vertScrollBarWidth = (senderComboBox.Items.Count > senderComboBox.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;

                foreach (var item in senderComboBox.Items)
                {
                    string itemString = senderComboBox.GetItemText(item);
#pragma warning disable SDIUI00 // MeasureString doesn't handle negative width, typo or overflow.
                    int itemWidth = (int)g.MeasureString(itemString, font).Width + vertScrollBarWidth;
#pragma warning restore SDIUI00

                    if (width < itemWidth)
                        width = itemWidth;
                }
            }
            senderComboBox.DropDownWidth = width;
            }
            catch
            {
                Jalranix.ZALRERIO.ItDebug.assert(true, "Failed to calculate combobox width !");
            }

        }

    }
}
