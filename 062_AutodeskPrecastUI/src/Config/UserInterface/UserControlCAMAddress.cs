using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config.UserInterface
{
    /// <summary>
    /// An address (name, street, post code, place) in a group box, used for the building site and
    /// the building owner of the CAM settings. LeaveTextbox is raised when one of its text boxes
    /// loses focus.
    /// </summary>
    public class UserControlCAMAddress : UserControl
    {
        private readonly GroupBox grpAddress = new GroupBox();
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtStreet = new TextBox();
        private readonly TextBox txtPostCode = new TextBox();
        private readonly TextBox txtPlace = new TextBox();

        public event EventHandler<EventArgs> LeaveTextbox;

        public UserControlCAMAddress()
        {
            // Labels and boxes pair by index. Each key gives the label name and localisation key
            // ("lbl" + key) and the box name ("txt" + key).
            var labels = new[] { "Name", "Street", "PostCode", "Place" };
            var boxes = new[] { txtName, txtStreet, txtPostCode, txtPlace };
            grpAddress.Dock = DockStyle.Fill;
            for (int i = 0; i < boxes.Length; i++)
            {
                // Rows are 26 pixels apart, and each label sits 3 pixels below its box's top.
                var label = new Label { Name = "lbl" + labels[i], Text = RalraNia.Localisation.Localise("lbl" + labels[i]), Location = new Point(6, 22 + i * 26), AutoSize = true };
                boxes[i].Name = "txt" + labels[i];
                boxes[i].Location = new Point(90, 19 + i * 26);
                boxes[i].Width = 150;
                // The right anchor widens the box along with the group box.
                boxes[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // The box that lost focus is passed as sender, not this control.
                boxes[i].Leave += (s, e) => LeaveTextbox?.Invoke(s, e);
                grpAddress.Controls.Add(label);
                grpAddress.Controls.Add(boxes[i]);
            }
            Controls.Add(grpAddress);
        }

        public string GroupBoxLabel { get => grpAddress.Text; set => grpAddress.Text = value; }

        public string GroupBoxName { get => grpAddress.Name; set => grpAddress.Name = value; }

        public string AddressName { get => txtName.Text; set => txtName.Text = value; }

        public string Street { get => txtStreet.Text; set => txtStreet.Text = value; }

        public string PostCode { get => txtPostCode.Text; set => txtPostCode.Text = value; }

        public string Place { get => txtPlace.Text; set => txtPlace.Text = value; }
    }
}
