/*
 * Shows a message and a folder path as a link, and lets the user open or change that folder.
 * Clicking the link opens the folder in the shell if it exists. If it does not, the user sees an
 * error and goes straight to the folder picker. The picker path is UpdateFamilyPathRegistryDlg: it
 * writes the chosen folder to the registry, then checks it with FamiliesProvider. If the folder
 * fails the check, it writes the previous path back before returning or asking again.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using RalraNia;

namespace Jalranix.ZALRERIO;

/// <summary>
/// General dialog for outputting errors and warnings
/// </summary>
public class DlgSyncFamilies : System.Windows.Forms.Form
{
    /// <summary>
    /// Localised once when the type is first used and shared by every instance and by the static
    /// picker method.
    /// </summary>
    private static readonly string _lclError = RalraNia.Localisation.Localise("error");
    private static readonly string _lclPrerequisitsFolderRequirements =
        RalraNia.Localisation.Localise("lclPrerequisitsFolderRequirements");

    private System.ComponentModel.IContainer components = null; //Erforderliche Designervariable.
    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.LinkLabel lblLink;
    private System.Windows.Forms.Button cmdOk;
    private System.Windows.Forms.Button btnChangeFamiliesPath;

    public DlgSyncFamilies(string titleMessage, string message, string path)
    {
        InitializeComponent();
        // Localises the designer texts first, so the caption, message and path passed in below
        // replace them.
        Localisation.Localise(this);
        Text = titleMessage;
        lblMessage.Text = message;
        lblLink.Text = path;
    }
    protected override void OnLoad(System.EventArgs e)
    {
        base.OnLoad(e);
        // Removes the title-bar close box, so cmdOk is the button meant to close the dialog.
        ControlBox = false;
    }


    private void cmdOk_Click(object sender, System.EventArgs e)
    {
        Close();
    }

    private void lblLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
        // If Link exists execute it
        if (System.IO.Directory.Exists(this.lblLink.Text))
        {
            Process.Start(new ProcessStartInfo()
            {
                FileName = this.lblLink.Text,
                UseShellExecute = true,
                Verb = "open"
            });
        }
        else
        {
            MivoVel.ModalDialog.Show(_lclError, _lclPrerequisitsFolderRequirements,
                MivoVel.ModalDialogButtons.Ok);

            // Falls through to the same picker flow as the "..." button, so a missing folder can
            // be replaced at once.
            btnChangeFamiliesPath_Click(sender, e);
        }
    }

    private void btnChangeFamiliesPath_Click(object sender, System.EventArgs e)
    {
        if (UpdateFamilyPathRegistryDlg(this.Handle, tryOnce: false))
        {
            // Reads the path back from FamiliesProvider rather than from the picker, so the link
            // shows whatever the registry now holds.
            this.lblLink.Text = FamiliesProvider.GetFamiliesPath(FamilyGroup.None);
        }
    }

    public static bool UpdateFamilyPathRegistryDlg(nint hWndOwner, bool tryOnce = true)
    {
        // The picker starts in the current families folder, and that start folder is also the
        // value restored when the choice fails validation.
        var dialog = new WindowsTools.FolderSelectDialog();
        dialog.InitialDirectory = FamiliesProvider.GetFamiliesPath(FamilyGroup.None);
        if (!dialog.Show(hWndOwner))
        {
            return false;
        }

        // A failed registry write ends the flow with false and shows no message.
        if (!ItGlobals.setPrerequisitesPathToRegistry(dialog.FileName))
        {
            return false;
        }

        if (FamiliesProvider.ValidateContentFolder(dialog.FileName))
        {
            return true;
        }

        // Reset value to original:
        ItGlobals.setPrerequisitesPathToRegistry(dialog.InitialDirectory);
        MivoVel.ModalDialog.Show(
            _lclError,
            _lclPrerequisitsFolderRequirements,
            MivoVel.ModalDialogButtons.Ok);

        // With tryOnce true, one invalid pick returns false. With false, the method calls itself,
        // so the picker keeps reopening until the user cancels, picks a valid folder or the
        // registry write fails.
        return tryOnce == true ? false : UpdateFamilyPathRegistryDlg(hWndOwner, tryOnce);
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
        this.lblMessage = new System.Windows.Forms.Label();
        this.lblLink = new System.Windows.Forms.LinkLabel();
        this.cmdOk = new System.Windows.Forms.Button();
        this.btnChangeFamiliesPath = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // lblMessage
        // 
        this.lblMessage.AutoSize = true;
        this.lblMessage.Location = new System.Drawing.Point(13, 13);
        this.lblMessage.MaximumSize = new System.Drawing.Size(380, 0);
        this.lblMessage.Name = "lblMessage";
        this.lblMessage.Size = new System.Drawing.Size(376, 26);
        this.lblMessage.TabIndex = 0;
        this.lblMessage.Text = "WWWWWWWWWWWWWaWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWW";
        // 
        // lblLink
        // 
        this.lblLink.AutoEllipsis = true;
        this.lblLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
        this.lblLink.Location = new System.Drawing.Point(13, 59);
        this.lblLink.Name = "lblLink";
        this.lblLink.Size = new System.Drawing.Size(332, 30);
        this.lblLink.TabIndex = 2;
        this.lblLink.TabStop = true;
        this.lblLink.Text = "Link";
        this.lblLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink_LinkClicked);
        // 
        // cmdOk
        // 
        this.cmdOk.Location = new System.Drawing.Point(166, 102);
        this.cmdOk.Name = "cmdOk";
        this.cmdOk.Size = new System.Drawing.Size(75, 23);
        this.cmdOk.TabIndex = 1;
        this.cmdOk.Text = "Ok";
        this.cmdOk.UseVisualStyleBackColor = true;
        this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
        // 
        // btnChangeFamiliesPath
        // 
        this.btnChangeFamiliesPath.FlatAppearance.BorderSize = 0;
        this.btnChangeFamiliesPath.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.btnChangeFamiliesPath.Location = new System.Drawing.Point(345, 60);
        this.btnChangeFamiliesPath.Margin = new System.Windows.Forms.Padding(4);
        this.btnChangeFamiliesPath.Name = "btnChangeFamiliesPath";
        this.btnChangeFamiliesPath.Size = new System.Drawing.Size(47, 28);
        this.btnChangeFamiliesPath.TabIndex = 6;
        this.btnChangeFamiliesPath.Text = "...";
        this.btnChangeFamiliesPath.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        this.btnChangeFamiliesPath.UseVisualStyleBackColor = true;
        this.btnChangeFamiliesPath.Click += new System.EventHandler(this.btnChangeFamiliesPath_Click);
        // 
        // DlgSyncFamilies
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(395, 134);
        this.Controls.Add(this.btnChangeFamiliesPath);
        this.Controls.Add(this.cmdOk);
        this.Controls.Add(this.lblLink);
        this.Controls.Add(this.lblMessage);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DlgSyncFamilies";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.Text = "Warning Title";
        this.ResumeLayout(false);
        this.PerformLayout();
    }

}
