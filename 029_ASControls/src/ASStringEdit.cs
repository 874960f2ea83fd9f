/*
 * Provides a COM-visible WinForms text box with a button that opens a menu of insertable tokens,
 * and reports edits and focus loss to a parent object. A host registers the parent with SetParent,
 * an ID with SetID, and tokens grouped by category with AddToken. Clicking the button builds a
 * context menu from those tokens and records the caret position; choosing an item splices its
 * token into the text there. User edits go to the parent together with the ID, while a flag stops
 * text set through SetText or Text from echoing back. Non-client paint messages force both child
 * controls to repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ASControls.Source;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Reflection;


namespace ASControls
{
    [ProgId("ASControls.ASStringEdit")]
    [Guid("B7A6AE2B-710C-4E82-BBB2-818CD4BAF7FF")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(Source.IStringControl))]
    public class ASStringEdit : UserControl, Source.IStringControl
    {
        #region COM Registration

        /// <summary>
        /// Called during COM registration with the class key path. The hive prefix is removed so
        /// the rest can be opened under ClassesRoot. A Control subkey is then added, and the
        /// assembly's location is written as CodeBase under InprocServer32.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            //clsid like this inprocserver32
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            //FIX
            sb.Replace(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\", "");

            // The key is opened writable because both a subkey and a value are written below it.
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            //" add Control key (to show up in IE Object List)";
            regKey.CreateSubKey("Control").Close();

            RegistryKey inprocKey = regKey.OpenSubKey("InprocServer32", true);
            //// " set and save the codebase";
            inprocKey.SetValue("CodeBase", Assembly.GetExecutingAssembly().Location);
            inprocKey.Close();
            regKey.Close();

        }

        /// <summary>
        /// Removes the Control subkey after stripping the same hive prefixes as RegisterClass.
        /// Passing false to DeleteSubKey means no exception when the subkey is absent.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            //clsid like this inprocserver32
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            sb.Replace(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\", "");

            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            regKey.DeleteSubKey("Control", false);

            RegistryKey inprocKey = regKey.OpenSubKey("InprocServer32", true);
            regKey.DeleteSubKey("CodeBase", false);
            regKey.Close();
        }
        #endregion


        /// <summary>
        /// Maps each category name to its tokens in insertion order. A category appears on its
        /// first AddToken, and tokens are not checked for duplicates.
        /// </summary>
        public Dictionary<string, List<TokenInfo>> _tokenList = new Dictionary<string, List<TokenInfo>>();
        private IStringControlParent _parent;
        /// <summary>
        /// Caret index captured when the token menu opens; menuItem_Click inserts at this index.
        /// </summary>
        private int _textBoxSelection = 0;
        /// <summary>
        /// Passed back with every TextChanged so the parent can tell which control changed.
        /// </summary>
        private int _id = 0;
        /// <summary>
        /// True only while SetText writes the text box, so textBox1_TextChanged skips notifying the
        /// parent about text the parent itself supplied.
        /// </summary>
        private bool _parentChangingText = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button1;
        private TransTablePanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox textBox1;


        public ASStringEdit()
            : base()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        private void ASStringEdit_Invalidated(object sender, InvalidateEventArgs e)
        {
            this.textBox1.Invalidate();
            this.button1.Invalidate();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ContextMenuStrip cm = new ContextMenuStrip();



            // With more than one category, each category becomes a top-level item with its tokens
            // in a submenu; with one category or none, the tokens are listed flat. Category items
            // carry an empty Tag and share menuItem_Click, so clicking one inserts nothing but
            // still refocuses the text box at the saved caret.
            if (this._tokenList.Keys.Count() > 1)
            {
                foreach (string category in this._tokenList.Keys)
                {
                    ToolStripMenuItem categoryMenu = new ToolStripMenuItem();
                    categoryMenu.Text = category;
                    categoryMenu.Tag = "";
                    cm.Items.Add(categoryMenu);
                    categoryMenu.Click += new EventHandler(menuItem_Click);

                    List<TokenInfo> tokenPairs = this._tokenList[category];

                    int idx = 0; // for enumeration of items 
                    foreach (TokenInfo tokenPair in tokenPairs)
                    {
                        ToolStripMenuItem tsMenu = new ToolStripMenuItem();
                        // The run name is shown as the item text, while the Tag holds the token
                        // text that gets inserted.
                        tsMenu.Text = tokenPair._runName;
                        //FIX:  if menu item text  equal to "-", it create a horizontal bar segregate the above menu with the rest of menu options
                        if (tsMenu.Text == "-") { tsMenu.Text += " "; }
                        tsMenu.Tag = tokenPair._token;
                        categoryMenu.DropDownItems.Add(tsMenu);

                        tsMenu.Click += new EventHandler(menuItem_Click);

                        idx++;
                    }
                }
            }
            else
            {
                foreach (string category in this._tokenList.Keys)
                {
                    List<TokenInfo> tokenPairs = this._tokenList[category];

                    int idx = 0; // for enumeration of items 
                    foreach (TokenInfo tokenPair in tokenPairs)
                    {
                        ToolStripMenuItem tsMenu = new ToolStripMenuItem();
                        tsMenu.Text = tokenPair._runName;
                        tsMenu.Tag = tokenPair._token;
                        //FIX:  if menu item text  equal to "-", it create a horizontal bar segregate the above menu with the rest of menu options
                        if (tsMenu.Text == "-") { tsMenu.Text += " "; }
                        cm.Items.Add(tsMenu);

                        tsMenu.Click += new EventHandler(menuItem_Click);
                        idx++;
                    }
                }
            }

            // Show returns without waiting for a choice, so the caret position is recorded here
            // before any item's Click can run.
            cm.Show(this, this.button1.Location);
            this._textBoxSelection = this.textBox1.SelectionStart;
        }

        /// <summary>
        /// Inserts the chosen item's Tag at the saved caret and leaves the caret after it. For
        /// example, text "abc" with saved index 1 and tag "{X}" gives "a{X}bc" with the caret at 4.
        /// Setting Text raises TextChanged, so the parent is notified of the insertion.
        /// </summary>
        private void menuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem smenu = sender as ToolStripMenuItem;
            this.textBox1.Text = this.textBox1.Text.Insert(this._textBoxSelection, smenu.Tag.ToString());
            this.textBox1.Focus();
            this.textBox1.SelectionStart = this._textBoxSelection + smenu.Tag.ToString().Length;
            this.textBox1.SelectionLength = 0;
        }

        /// <summary>
        /// With no parent set, edits are simply not reported.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (this._parent != null && !this._parentChangingText)
            {
                this._parent.TextChanged(this.textBox1.Text, this._id);
            }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Control) && (e.KeyCode == Keys.A))
            {
                this.textBox1.SelectAll();
            }
        }

        /// <summary>
        /// Both the text box and the button report losing focus, so moving focus from one to the
        /// other also notifies the parent.
        /// </summary>
        private void textBox1_LostFocus(object sender, EventArgs e)
        {
            if (this._parent != null)
            {
                this._parent.ControlLostFocus();
            }
        }

        private void button1_LostFocus(object sender, EventArgs e)
        {
            if (this._parent != null)
            {
                this._parent.ControlLostFocus();
            }
        }

        #region IStringControl Members

        /// <summary>
        /// Reads and writes go straight to the inner text box. Writing through this property goes
        /// via SetText, so the parent is not notified.
        /// </summary>
        public override string Text
        {
            get
            {
                string textValue = "";
                GetText(out textValue);
                return textValue;
            }
            set
            {
                SetText(value);
            }
        }

        public void GetText(out string strCurrText)
        {
            strCurrText = this.textBox1.Text;
        }

        public void SetText(string strNewText)
        {
            // The flag brackets the assignment because TextChanged fires synchronously inside it.
            this._parentChangingText = true;
            this.textBox1.Text = strNewText;
            this._parentChangingText = false;
        }

        public void SetParent(Source.IStringControlParent parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// Forces both children to repaint by briefly changing a visual property, refreshing, and
        /// then restoring it. The net state is unchanged afterwards.
        /// </summary>
        public void RefreshControl()
        {
            BorderStyle currentBorder = this.textBox1.BorderStyle;
            this.textBox1.BorderStyle = BorderStyle.None;
            this.textBox1.Refresh();
            this.textBox1.BorderStyle = currentBorder;

            bool enabled = this.button1.Enabled;
            this.button1.Enabled = !enabled;
            this.button1.Refresh();
            this.button1.Enabled = enabled;
        }

        public void EnableControl(bool bValue)
        {
            this.textBox1.Enabled = bValue;
            this.button1.Enabled = bValue;
        }

        /// <summary>
        /// Reuses the list already stored for the category, or stores the new empty list first.
        /// Either way the token is appended to the list held in the dictionary.
        /// </summary>
        public void AddToken(string strToken, string strTokenRunName, string strTokenCategory)
        {
            List<TokenInfo> tokenList = new List<TokenInfo>();
            if (this._tokenList.ContainsKey(strTokenCategory))
            {
                tokenList = this._tokenList[strTokenCategory];
            }
            else
            {
                this._tokenList.Add(strTokenCategory, tokenList);
            }


            TokenInfo tokenInfo = new TokenInfo(strToken, strTokenRunName);

            tokenList.Add(tokenInfo);
        }

        /// <summary>
        /// Removes all categories, so the next menu shows only tokens added after this call.
        /// </summary>
        public void ResetTokenList()
        {
            this._tokenList.Clear();
        }

        public void SetID(int id)
        {
            this._id = id;
        }

        #endregion

        #region Transparency Workaround

        /// <summary>
        /// On each non-client paint message the children are repainted before the default handling
        /// runs.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_NCPAINT = 0x85;
            if (m.Msg == WM_NCPAINT)
            {
                RefreshControl();
            }
            base.WndProc(ref m);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a one-row table: the first column takes the remaining width and holds the text
        /// box, and the second, auto-sized column holds the image button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ASStringEdit));
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new TransTablePanel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.Location = new System.Drawing.Point(581, 0);
            this.button1.Margin = new System.Windows.Forms.Padding(0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(29, 20);
            this.button1.TabIndex = 1;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.LostFocus += new System.EventHandler(this.button1_LostFocus);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.textBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(610, 20);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Margin = new System.Windows.Forms.Padding(0);
            this.textBox1.Multiline = false;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(581, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.LostFocus += new System.EventHandler(this.textBox1_LostFocus);
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            // 
            // ASStringEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ASStringEdit";
            this.Size = new System.Drawing.Size(610, 20);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }


    }

    /// <summary>
    /// Table layout panel that clears one extended window style bit from the creation parameters it
    /// inherits. ASStringEdit uses it to host its text box and button.
    /// </summary>
    class TransTablePanel : TableLayoutPanel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle &= ~0x10000;
                return cp;
            }
        }
    }
}
