/*
 * Wraps a reinforcement-type drop-down list, its label and an Edit button in one reusable control.
 * The host fills the list through AddItemsToReinfTypeCombo, reads or sets the choice through
 * IndexSelected and Text, and listens to two events. ReinforcementTypeModified fires when the
 * selection changes and ReinforcementTypeEdited when Edit is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RalraNia;


namespace Jalranix.ZALRERIO
{
    public class UserControlOpeningsReinf : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblAreaReinfType;
        private ComboBox cboAreaReinforcementType;
        private Button cmdEditAreaReinfType;

        public event EventHandler ReinforcementTypeModified;
        public event EventHandler ReinforcementTypeEdited;

        public UserControlOpeningsReinf()
        {
            InitializeComponent();

            Localisation.Localise(this);
        }

        private void cboAreaReinforcementType_SelectedIndexChanged(object sender , EventArgs e)
        {
            // Raises the event only when a handler is attached, and the sender is this control
            // rather than the inner combo.
            if(ReinforcementTypeModified != null)
            {
                ReinforcementTypeModified(this , new System.EventArgs());
            }
        }

        private void cmdEditAreaReinfType_Click(object sender , EventArgs e)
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

        public int IndexSelected
        {
            get
            {
                return cboAreaReinforcementType.SelectedIndex;
            }
            set
            {
                // Setting an index also raises ReinforcementTypeModified through the combo's
                // change event, and -1 clears the selection.
                cboAreaReinforcementType.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Text is redirected to the combo, so the control's own base text is not used.
        /// </summary>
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

        public string LabelText
        {
            set
            {
                // Write-only, and it replaces the label text set by InitializeComponent and
                // localisation.
                lblAreaReinfType.Text = value;
            }
        }

        public bool EnableEditAreaReinf
        {
            set
            {
                cmdEditAreaReinfType.Enabled = value;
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
            this.lblAreaReinfType.Location = new System.Drawing.Point(7, 10);
            this.lblAreaReinfType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblAreaReinfType.Name = "lblAreaReinfType";
            this.lblAreaReinfType.Size = new System.Drawing.Size(103, 13);
            this.lblAreaReinfType.TabIndex = 17;
            this.lblAreaReinfType.Text = "Reinforcement Type";
            // 
            // cboAreaReinforcementType
            // 
            this.cboAreaReinforcementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAreaReinforcementType.FormattingEnabled = true;
            this.cboAreaReinforcementType.Location = new System.Drawing.Point(152, 7);
            this.cboAreaReinforcementType.Margin = new System.Windows.Forms.Padding(2);
            this.cboAreaReinforcementType.Name = "cboAreaReinforcementType";
            this.cboAreaReinforcementType.Size = new System.Drawing.Size(214, 21);
            this.cboAreaReinforcementType.TabIndex = 18;
            this.cboAreaReinforcementType.SelectedIndexChanged += new System.EventHandler(this.cboAreaReinforcementType_SelectedIndexChanged);
            // 
            // cmdEditAreaReinfType
            // 
            this.cmdEditAreaReinfType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdEditAreaReinfType.Location = new System.Drawing.Point(399, 7);
            this.cmdEditAreaReinfType.Margin = new System.Windows.Forms.Padding(2);
            this.cmdEditAreaReinfType.Name = "cmdEditAreaReinfType";
            this.cmdEditAreaReinfType.Size = new System.Drawing.Size(98, 21);
            this.cmdEditAreaReinfType.TabIndex = 19;
            this.cmdEditAreaReinfType.Text = "Edit";
            this.cmdEditAreaReinfType.UseVisualStyleBackColor = true;
            this.cmdEditAreaReinfType.Click += new System.EventHandler(this.cmdEditAreaReinfType_Click);
            // 
            // UserControlOpeningsReinf
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmdEditAreaReinfType);
            this.Controls.Add(this.cboAreaReinforcementType);
            this.Controls.Add(this.lblAreaReinfType);
            this.Name = "UserControlOpeningsReinf";
            this.Size = new System.Drawing.Size(506, 35);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
