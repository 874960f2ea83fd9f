/*
 * Dialog for choosing how position numbers are assigned in a Revit document: the user picks an
 * element type and a level, sees the highest number already used and edits the start number. The
 * constructor loads or creates the project data. Load fills the type combo first and the level
 * combo second, and selecting a level calls getMaxPosNo, which reads the per-level start numbers
 * for the chosen type. txtPosNo.Tag is a flag shared by the key handler and getMaxPosNo that keeps
 * a typed start number across later combo changes. Callers read the choices through
 * getElementType, getStartPosNo and move after the dialog closes with Yes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RalraNia;

namespace Jalranix.ZALRERIO
{
    public class ItDlgPositioning : Form
    {
        private static readonly String _lclErrorMessageInvalidPOsNr = Localisation.Localise("errorMessageInvalidPosNr");
        private static readonly string _lclError = Localisation.Localise("error");
        private const string _Name = "Name";
        
        /// <summary>
        /// Document that is queried for levels and existing position numbers.
        /// </summary>
        private readonly Document m_doc;

        /// <summary>
        /// Project data that getMaxPosNo reads for per-type, per-level start numbers.
        /// </summary>
        private ItProjectData m_projData;
        private System.ComponentModel.IContainer components;
        private ComboBox cboElementType;
        private Label lblElementType;
        private Label lblPT;
        private Label lblMaxUsedNo;
        private TextBox txtMaxPosNo;
        private TextBox txtPosNo;
        private Label lblStartPosNo;
        private ComboBox cboLevel;
        private CheckBox chkShift;
        private Button cmdStart;
        private Button cmdCancel;

        public ItDlgPositioning(Document doc)
        {
            InitializeComponent();

            Localisation.Localise(this);
            m_doc = doc;

            // if the project data didn't exist we are creating it. Anyway the Projectdata uses these values as default if existing or not.
            m_projData = m_doc.ProjectInformation.load<ItProjectData>(ItProjectData.guid, false) ?? ItProjectData.Instance(m_doc);
            // Attaches the dialog's document to the project data, whether it was loaded or newly
            // created.
            m_projData.doc = m_doc;
        }

        private void ItDlgPositioning_Load(object sender, EventArgs e)
        {
            txtPosNo.Text = "1";
            // Tag is set to an int here because getMaxPosNo unboxes it with an (int) cast, while
            // the designer code stores the string "0".
            txtPosNo.Tag = 0;

            ListItemHelper<ElementType>.setItems(ref cboElementType);
            // The handler is attached only after the items are filled, so filling raises no event.
            // Setting index 0 then fires it, but the level combo is still empty, so no numbers are
            // looked up yet.
            this.cboElementType.SelectedIndexChanged += new System.EventHandler(this.cboElementType_SelectedIndexChanged);
            cboElementType.SelectedIndex = 0;

            // Filling the levels last means the level combo's index change calls getMaxPosNo with
            // an element type already selected.
            setLevelCombo();
        }
        private void setLevelCombo()
        {
            // The combo stays hidden when the document has no levels, because the early return
            // skips making it visible again.
            cboLevel.Visible = false;
            FilteredElementCollector collector = new FilteredElementCollector(m_doc);
            collector.OfClass(typeof(Level));
            List<object> levels = collector.OfType<object>().ToList();
            if (levels.none()) return;

            // Shows each Level object by its Name property.
            cboLevel.DisplayMember = _Name;
            cboLevel.Items.AddRange(levels.ToArray());

            cboLevel.SelectedIndex = 0;

            cboLevel.Visible = true;
        }
        private void cboElementType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ElementType elementType = ListItemHelper<ElementType>.getValue(cboElementType.SelectedItem);

            // Skips the lookup until levels are loaded, for example during Load.
            if (cboLevel.Items.Count > 0)
            {
                getMaxPosNo(elementType);
            }
        }
        private void cboLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            var elType = getElementType();
            getMaxPosNo(elType);
        }
        private void txtPosNo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any key press, even one that leaves the text unchanged, marks the start number as
            // user-edited so that getMaxPosNo stops overwriting it.
            txtPosNo.Tag = (int)1;  // Flagt that the user changed the value
        }
        private void cmdStart_Click(object sender, EventArgs e)
        {
            // Int32.MaxValue is what getStartPosNo returns for text that does not parse.
            if (getStartPosNo() == Int32.MaxValue)
            {
                MessageBox.Show(_lclErrorMessageInvalidPOsNr, _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);                
                // The button's DialogResult is Yes, and resetting it to None keeps the dialog open
                // so the user can correct the number.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
            }
        }
        private void getMaxPosNo(ElementType art)
        {
            // Returns without touching either text box when no type or level is selected, or when
            // the type has no product-type data.
            if (art == ElementType.None) return;
            if (cboLevel.SelectedIndex == -1) return;

            var projData = m_projData.getProjData(art) as IItProjDataProductType;
            if (projData == null) return;

            List<Tuple<string, double, int, bool>> lvlStartNumbers = projData.startPositionsNumber2;

            var level = cboLevel.SelectedItem as Level;
            Level previousLvl;
            Level currentLvl;
            // Finds the previous and current project levels for the selected level from the
            // start-number list. These bound the range that is searched for existing numbers.
            LevelExtensions.forProjectLevel(lvlStartNumbers, level, out previousLvl, out currentLvl);

            int maxNo, maxProdNo;
            ItPosNrCreator.getHighestPosAndProdNo(m_doc, art, previousLvl, currentLvl, out maxNo, out maxProdNo);

            // Only the highest position number is shown, and the product number is not displayed.
            txtMaxPosNo.Text = string.Empty + maxNo.ToString();

            //default value based on the data from IT:ProjectData for creation positionumbers:ProjectdataLevel:
            Tuple<string, double, int, bool> t = level.getStartNumber(lvlStartNumbers);

            // if level is selected to create position number the start number is set here
            // but when there this value was edited manually by the user all values will be kept:
            // - because txtPosNo > ""
            // - txt.Tag is set to 1 when the value is edited
            if (txtPosNo.Text == string.Empty || (int)1 !=(int)txtPosNo.Tag)               
            {
                // Example: with Tag 0 and a level start number of 100, the box shows "100". If the
                // user had typed "50" (Tag 1), switching level keeps 50 unless the box was emptied
                // first.
                txtPosNo.Text = string.Empty + t.Item3.ToString();
                txtPosNo.Tag = (int)0;
            }
        }
        public ElementType getElementType()
        {
            // Returns None both when nothing is selected and when the value is not a defined
            // ElementType member.
            if (cboElementType.SelectedIndex == -1) return ElementType.None;

            var item = ListItemHelper<ElementType>.getValue(cboElementType.SelectedItem);
            return Enum.IsDefined(typeof(ElementType), item) ? item : ElementType.None;
        }

        public int getStartPosNo()
        {
            int startPosNo;
            // Unparseable text, including an empty box, yields Int32.MaxValue, which
            // cmdStart_Click treats as invalid.
            return Int32.TryParse(txtPosNo.Text, out startPosNo) ? startPosNo : Int32.MaxValue;
        }

        public bool move
        {
            // Starts checked, as set in the designer code.
            get { return chkShift.Checked; }
        }

        public ProductType getProductType()
        {
            // Always returns eNotDefined, because the dialog offers no product-type choice.
            return ProductType.eNotDefined;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItDlgPositioning));
            this.cboElementType = new System.Windows.Forms.ComboBox();
            this.lblElementType = new System.Windows.Forms.Label();
            this.lblPT = new System.Windows.Forms.Label();
            this.lblMaxUsedNo = new System.Windows.Forms.Label();
            this.txtMaxPosNo = new System.Windows.Forms.TextBox();
            this.txtPosNo = new System.Windows.Forms.TextBox();
            this.lblStartPosNo = new System.Windows.Forms.Label();
            this.cboLevel = new System.Windows.Forms.ComboBox();
            this.chkShift = new System.Windows.Forms.CheckBox();
            this.cmdStart = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cboElementType
            // 
            this.cboElementType.FormattingEnabled = true;
            resources.ApplyResources(this.cboElementType, "cboElementType");
            this.cboElementType.Name = "cboElementType";
            // 
            // lblElementType
            // 
            resources.ApplyResources(this.lblElementType, "lblElementType");
            this.lblElementType.Name = "lblElementType";
            // 
            // lblPT
            // 
            resources.ApplyResources(this.lblPT, "lblPT");
            this.lblPT.ForeColor = System.Drawing.Color.DarkGray;
            this.lblPT.Name = "lblPT";

            // 
            // lblMaxUsedNo
            // 
            resources.ApplyResources(this.lblMaxUsedNo, "lblMaxUsedNo");
            this.lblMaxUsedNo.Name = "lblMaxUsedNo";
            // 
            // txtMaxPosNo
            // 
            this.txtMaxPosNo.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.txtMaxPosNo, "txtMaxPosNo");
            this.txtMaxPosNo.Name = "txtMaxPosNo";
            this.txtMaxPosNo.ReadOnly = true;
            // 
            // txtPosNo
            // 
            resources.ApplyResources(this.txtPosNo, "txtPosNo");
            this.txtPosNo.Name = "txtPosNo";
            this.txtPosNo.Tag = "0";
            this.txtPosNo.KeyPress += new KeyPressEventHandler(this.txtPosNo_KeyPress);
            // 
            // lblStartPosNo
            // 
            resources.ApplyResources(this.lblStartPosNo, "lblStartPosNo");
            this.lblStartPosNo.Name = "lblStartPosNo";
            // 
            // cboLevel
            // 
            this.cboLevel.FormattingEnabled = true;
            resources.ApplyResources(this.cboLevel, "cboLevel");
            this.cboLevel.Name = "cboLevel";
            this.cboLevel.SelectedIndexChanged += new System.EventHandler(this.cboLevel_SelectedIndexChanged);
            // 
            // chkShift
            // 
            resources.ApplyResources(this.chkShift, "chkShift");
            this.chkShift.Checked = true;
            this.chkShift.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShift.Name = "chkShift";
            this.chkShift.UseVisualStyleBackColor = true;
            // 
            // cmdStart
            // 
            this.cmdStart.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.cmdStart, "cmdStart");
            this.cmdStart.Name = "cmdStart";
            this.cmdStart.UseVisualStyleBackColor = true;
            this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // dlgPositioning
            // 
            this.AcceptButton = this.cmdStart;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdStart);
            this.Controls.Add(this.cboLevel);
            this.Controls.Add(this.txtPosNo);
            this.Controls.Add(this.lblStartPosNo);
            this.Controls.Add(this.txtMaxPosNo);
            this.Controls.Add(this.lblMaxUsedNo);
            this.Controls.Add(this.lblPT);
            this.Controls.Add(this.lblElementType);
            this.Controls.Add(this.cboElementType);
            this.Controls.Add(this.chkShift);
            this.Name = "dlgPositioning";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ItDlgPositioning_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
