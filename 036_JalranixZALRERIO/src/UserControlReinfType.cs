/*
 * A reinforcement-type selector whose list always starts with a localised placeholder entry,
 * followed by the types the host adds. Selection changes raise ReinforcementTypeModified and Edit
 * clicks raise ReinforcementTypeEdited, both with this control as sender. initialise resets the
 * list to the placeholder alone, and ComboText reads item text by index, falling back to the
 * placeholder. Items are changed only inside this class, and each path that clears them re-adds
 * the placeholder, so index 0 always exists.
 */
using System;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using RalraNia;

namespace Jalranix.ZALRERIO
{
    public class UserControlReinfType : UserControl
    {
        /// <summary>
        /// Placeholder text, localised once because the field is static readonly.
        /// </summary>
        private static readonly string _lclStrReinforcementType = Localisation.Localise("cmbFloorReinforcementType");

        private System.ComponentModel.IContainer components;
        private Label lblAreaReinfType;
        private ComboBox cboAreaReinforcementType;
        private Button cmdEditAreaReinfType;

        public event EventHandler ReinforcementTypeModified;
        public event EventHandler ReinforcementTypeEdited;


        /// <summary>
        /// Constructor
        /// </summary>
        public UserControlReinfType()
        {
            InitializeComponent();

            RalraNia.Localisation.Localise(this);
            // Makes the placeholder item 0 before the host adds any types.
            cboAreaReinforcementType.Items.Add(_lclStrReinforcementType);
        }

        /// <summary>
        /// SelectedIndex change event handler of Reinforcement type
        /// </summary>
        /// 
        /// <param name="sender">Sender</param>
        /// <param name="e">Arguments</param>
        private void cboAreaReinforcementTypeSDS_SelectedIndexChanged(object sender , EventArgs e)
        {
            // Does nothing when no handler is subscribed.
            if(ReinforcementTypeModified != null)
            {
                ReinforcementTypeModified(this , new System.EventArgs());
            }
        }

        /// <summary>
        /// Click event handler of Item Edit button
        /// </summary>
        /// 
        /// <param name="sender">Sender</param>
        /// <param name="e">Arguments</param>
        private void cmdEditAreaReinfTypeSDS_Click(object sender , EventArgs e)
        {
            if(ReinforcementTypeEdited != null)
            {
                ReinforcementTypeEdited(this , new System.EventArgs());
            }
        }

        public void AddItemsToReinfTypeCombo(string val)
        {
            cboAreaReinforcementType.Items.Add(val);
        }

        public void initialise()
        {
            // Clearing also drops the current selection, and the placeholder is re-added so that
            // item 0 is never missing.
            cboAreaReinforcementType.Items.Clear();

            cboAreaReinforcementType.Items.Add(_lclStrReinforcementType);
        }

        public int ComboItemsCount()
        {
            return cboAreaReinforcementType.Items.Count;
        }

        public bool ContainsRecord(string strItem)
        {
            // Items are compared by object equality, so a string matches an item with the same
            // text.
            return cboAreaReinforcementType.Items.Contains(strItem);
        }

        public string ComboText(int index)
        {
            // Example: with three items, index 3 or -1 returns item 0, which is the placeholder.
            if(0 > index || index >= cboAreaReinforcementType.Items.Count)
            {
                return cboAreaReinforcementType.Items[0].ToString();
            }

            return cboAreaReinforcementType.Items[index].ToString();
        }

        /// <summary>
        /// Reads and sets only the Edit button's enabled state, while the combo stays enabled.
        /// </summary>
        public bool Enable
        {
            get
            {
                return cmdEditAreaReinfType.Enabled;
            }
            set
            {
                cmdEditAreaReinfType.Enabled = value;
            }
        }

        public int IndexSelected
        {
            get
            {
                return cboAreaReinforcementType.SelectedIndex;
            }
            set
            {
                // Out-of-range values throw from the ComboBox, and -1 clears the selection.
                cboAreaReinforcementType.SelectedIndex = value;
            }
        }

        public override string Text
        {
            get
            {
                return cboAreaReinforcementType.Text;
            }
            set
            {
                cboAreaReinforcementType.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblAreaReinfType = new System.Windows.Forms.Label();
            this.cboAreaReinforcementType = new System.Windows.Forms.ComboBox();
            this.cmdEditAreaReinfType = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAreaReinfType
            // 
            this.lblAreaReinfType.AutoSize = true;
            this.lblAreaReinfType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAreaReinfType.Location = new System.Drawing.Point(8, 8);
            this.lblAreaReinfType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblAreaReinfType.Name = "lblAreaReinfType";
            this.lblAreaReinfType.Size = new System.Drawing.Size(139, 15);
            this.lblAreaReinfType.TabIndex = 16;
            this.lblAreaReinfType.Text = "Area Reinforcement Type";
            // 
            // cboAreaReinforcementType
            // 
            this.cboAreaReinforcementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAreaReinforcementType.FormattingEnabled = true;
            this.cboAreaReinforcementType.Location = new System.Drawing.Point(12, 29);
            this.cboAreaReinforcementType.Margin = new System.Windows.Forms.Padding(2);
            this.cboAreaReinforcementType.Name = "cboAreaReinforcementType";
            this.cboAreaReinforcementType.Size = new System.Drawing.Size(291, 23);
            this.cboAreaReinforcementType.TabIndex = 17;
            this.cboAreaReinforcementType.SelectedIndexChanged += new System.EventHandler(this.cboAreaReinforcementTypeSDS_SelectedIndexChanged);
            // 
            // cmdEditAreaReinfType
            // 
            this.cmdEditAreaReinfType.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdEditAreaReinfType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdEditAreaReinfType.Location = new System.Drawing.Point(310, 27);
            this.cmdEditAreaReinfType.Margin = new System.Windows.Forms.Padding(2);
            this.cmdEditAreaReinfType.Name = "cmdEditAreaReinfType";
            this.cmdEditAreaReinfType.Size = new System.Drawing.Size(88, 27);
            this.cmdEditAreaReinfType.TabIndex = 18;
            this.cmdEditAreaReinfType.Text = "Edit";
            this.cmdEditAreaReinfType.UseVisualStyleBackColor = true;
            this.cmdEditAreaReinfType.Click += new System.EventHandler(this.cmdEditAreaReinfTypeSDS_Click);
            // 
            // UserControlReinfType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmdEditAreaReinfType);
            this.Controls.Add(this.cboAreaReinforcementType);
            this.Controls.Add(this.lblAreaReinfType);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "UserControlReinfType";
            this.Size = new System.Drawing.Size(402, 67);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
