/*
 * Asks the user to browse for a content folder and accepts it only if
 * FamiliesProvider.ValidateContentFolder approves. On success the path goes into FolderName and
 * the dialog closes with DialogResult OK. Cancelling the browser or choosing an invalid folder
 * closes the dialog through its Cancel button, leaving FolderName empty. ShowDialog tries to
 * parent the dialog to the supplied Revit window handle. DocumentWrapper holds a Revit Document
 * and converts implicitly to and from it.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using RalraNia;
using MivoVel;

namespace Jalranix.ZALRERIO.UserInterface
{
    #region Ask user for slabs/walls content path
    /// <summary>Outside content folder browsing dialog</summary>
    public class DlgSelectContentPath : System.Windows.Forms.Form
    {
        static readonly string _lclPrerequisitsFolderRequirements = Localisation.Localise("lclPrerequisitsFolderRequirements");

        readonly string _lclError = Localisation.Localise("error");


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button bnCancel;
        private System.Windows.Forms.Button bnBrowse;
        private System.Windows.Forms.Label lblMissingFamiliesResolution;

        /// <summary>Handle to Revit main window with which this window is associated</summary>
        private IntPtr _wndRevitPtr = IntPtr.Zero;

        /// <summary>Selected folder</summary>
        public string FolderName { get; private set; } = string.Empty;

        /// <summary>Constructor</summary>
        /// <param name="wndRevitOwner">Revit main window handle</param>
        public DlgSelectContentPath(IntPtr wndRevitOwner)
        {
            InitializeComponent();
            
            // Use localised strings
            Localisation.Localise(this);

            _wndRevitPtr = wndRevitOwner;
        }

        private void BnBrowse_Click(object sender, EventArgs e)
        {
            Jalranix.ZALRERIO.WindowsTools.FolderSelectDialog folderBrowse = 
                new Jalranix.ZALRERIO.WindowsTools.FolderSelectDialog();
            // When the folder browser is dismissed, clicking the Cancel button, whose DialogResult
            // is Cancel, ends the modal dialog.
            if (!folderBrowse.Show(Handle))
            {
                bnCancel.PerformClick();
                return;
            }

            // An invalid folder shows the error and then cancels, so the user cannot retry within
            // this dialog.
            if (!FamiliesProvider.ValidateContentFolder(folderBrowse.FileName))
            {
                ModalDialog.Show(_lclError, _lclPrerequisitsFolderRequirements,
                                 ModalDialogButtons.Ok, ModalDialogResult.Ok);
                bnCancel.PerformClick();
                return;
            }

            // FolderName is assigned only on this success path, before the dialog closes with OK.
            FolderName = folderBrowse.FileName;
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Because this uses `new`, the owner logic runs only when the dialog is called through
        /// this type. A call through a Form reference reaches the base ShowDialog.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            // If Revit main window handle available, assosiate it with this window.
            IWin32Window wnd = null;
            // Control.FromHandle returns null for a window that is not a Windows Forms control,
            // and then the dialog is shown with no explicit owner.
            if (_wndRevitPtr != IntPtr.Zero)
                wnd = System.Windows.Forms.Control.FromHandle(_wndRevitPtr);

            return base.ShowDialog(wnd);
        }

        /// <summary>Clean up any resources being used</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.bnCancel = new System.Windows.Forms.Button();
            this.bnBrowse = new System.Windows.Forms.Button();
            this.lblMissingFamiliesResolution = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // bnCancel
            // 
            this.bnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Location = new System.Drawing.Point(356, 76);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 0;
            this.bnCancel.Text = "Cancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            // 
            // bnBrowse
            // 
            this.bnBrowse.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bnBrowse.Location = new System.Drawing.Point(275, 76);
            this.bnBrowse.Name = "bnBrowse";
            this.bnBrowse.Size = new System.Drawing.Size(75, 23);
            this.bnBrowse.TabIndex = 1;
            this.bnBrowse.Text = "Browse...";
            this.bnBrowse.UseVisualStyleBackColor = true;
            this.bnBrowse.Click += new System.EventHandler(this.BnBrowse_Click);
            // 
            // lblMissingFamiliesResolution
            // 
            this.lblMissingFamiliesResolution.AutoSize = true;
            this.lblMissingFamiliesResolution.Location = new System.Drawing.Point(13, 13);
            this.lblMissingFamiliesResolution.MaximumSize = new System.Drawing.Size(420, 150);
            this.lblMissingFamiliesResolution.Name = "lblMissingFamiliesResolution";
            this.lblMissingFamiliesResolution.Size = new System.Drawing.Size(419, 26);
            this.lblMissingFamiliesResolution.TabIndex = 2;
            this.lblMissingFamiliesResolution.Text = "Revit structural precast content is missing.  Please select the content folder appropriate for the current language.";
            // 
            // DlgSelectContentPath
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.CancelButton = this.bnCancel;
            this.ClientSize = new System.Drawing.Size(443, 111);
            this.ControlBox = false;
            this.Controls.Add(this.lblMissingFamiliesResolution);
            this.Controls.Add(this.bnBrowse);
            this.Controls.Add(this.bnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelectContentPath";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Missing Precast content";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion

    /// <summary>Wrapper for a document from which a type is selected</summary>
    public class DocumentWrapper
    {
        private Document m_doc;

        /// <summary>Constructor</summary>
        public DocumentWrapper(Document mDoc)
        {
            m_doc = mDoc;
        }

        /// <summary>Implicit conversion to Docuement</summary>
        public static implicit operator Document(DocumentWrapper _this)
        {
            return _this.m_doc;
        }

        /// <summary>Implicit conversion from Document</summary>
        public static implicit operator DocumentWrapper(Document _this)
        {
            // Each conversion from a Document creates a new wrapper, so two wrappers of the same
            // document are different objects.
            return new DocumentWrapper(_this);
        }
    }
}
