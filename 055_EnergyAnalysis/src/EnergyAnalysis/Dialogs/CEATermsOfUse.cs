/*
 * Keeps the terms-of-use answer for commitment level "1.0" in an XML file written and read with
 * XmlSerializer, and caches it in memory once an entry has been found or added. `IsTOUAccepted`
 * creates the file or adds the level entry when it is missing. `TOUIsAccepted` reads that file to
 * store a new answer, so it needs the file to exist already. `CEATermsOfUseDialog` is the WinForms
 * dialog that shows the terms and returns Yes for Accept and No for Reject.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Xml.Serialization;
using System.IO;
using UserInterfaceUtility.Framework.Processes;

namespace EnergyAnalysis.Dialogs
{
    /// <summary>
    /// Records one serialized answer per version string.
    /// </summary>
    public class RecommitmentLevel
    {
        public string Version;
        public bool IsRecommitmentAccepted;
    }

    public class RecommitmentLevels
    {
        public List<RecommitmentLevel> Levels;
    }

    public class CEATermsOfUse
    {
        /// <summary>
        /// The cached answer. `m_isReadFromFile` tells whether it can be returned without reading
        /// the file again.
        /// </summary>
        bool m_isTOUAccepted;
        bool m_isReadFromFile;
        string m_filePath = string.Empty;

        /// <summary>
        /// for read recommitment
        /// </summary>
        public CEATermsOfUse(string filePath)
        {
            m_filePath = filePath;
        }

        /// <summary>
        /// If the file is missing, this writes a "1.0" entry holding the cached value, which is
        /// false on a new instance, and returns false without setting the cache flag, so the next
        /// call reads the file. Otherwise it returns the latest "1.0" entry, or appends one holding
        /// the cached value, writes the file and returns that value.
        /// </summary>
        public bool IsTOUAccepted()
        {
            if (m_isReadFromFile)
            {
                return m_isTOUAccepted;
            }
            
            string curCommitmentLevel = "1.0";
            
            

            if (!File.Exists(m_filePath))
            {
                RecommitmentLevels recommitmentLevels = new RecommitmentLevels();
                recommitmentLevels.Levels = new List<RecommitmentLevel>();
                recommitmentLevels.Levels.Add(new RecommitmentLevel { Version = curCommitmentLevel, IsRecommitmentAccepted = m_isTOUAccepted });
             
                WriteToFile(recommitmentLevels);
            }
            else
            {
                RecommitmentLevels recommitmentLevels = ReadFromFile();
                int size = recommitmentLevels.Levels.Count;
              
                // Scans from the end, so when the file has several "1.0" entries the last one
                // wins.
                for (int i = size-1; i >= 0; i--)
                {
                    RecommitmentLevel recLevel = recommitmentLevels.Levels[i];
                    if (recLevel.Version == curCommitmentLevel)
                    {
                        m_isTOUAccepted = recLevel.IsRecommitmentAccepted;
                        m_isReadFromFile =  true;
                        return m_isTOUAccepted;
                    }
                }

                recommitmentLevels.Levels.Add(new RecommitmentLevel { Version = curCommitmentLevel, IsRecommitmentAccepted = m_isTOUAccepted });
                WriteToFile(recommitmentLevels);
                m_isReadFromFile = true;
                return m_isTOUAccepted;
            }
            return false;
        }
        /// <summary>
        /// Updates the cached value and the last "1.0" entry, then rewrites the whole file. If
        /// there is no such entry, the file is written back unchanged. Opening a missing file
        /// throws FileNotFoundException, which is why `IsTOUAccepted` must run first.
        /// </summary>
        public void TOUIsAccepted(bool isAccepted)
        {
            m_isTOUAccepted = isAccepted;
            string curCommitmentLevel = "1.0";
            RecommitmentLevels recommitmentLevels = ReadFromFile();
            int size = recommitmentLevels.Levels.Count;
            for (int i = size-1; i >= 0; i--)
            {
                RecommitmentLevel recLevel = recommitmentLevels.Levels[i];
                if (recLevel.Version == curCommitmentLevel)
                {
                    recLevel.IsRecommitmentAccepted = m_isTOUAccepted;
                    break;
                }
            }
            WriteToFile(recommitmentLevels);
        }

        RecommitmentLevels ReadFromFile()
        {
            RecommitmentLevels recommitmentLevels = null;
            // FileShare.Read lets other readers open the file while it is being deserialized.
            using (FileStream fs = new FileStream(m_filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer readSerializer = new XmlSerializer(typeof(RecommitmentLevels));
                recommitmentLevels = (RecommitmentLevels)readSerializer.Deserialize(fs);
            }
            return recommitmentLevels;
        }

        private void WriteToFile(RecommitmentLevels recommitmentLevels)
        {

            // StreamWriter truncates and replaces the existing file, so every write saves the full
            // list again.
            using (TextWriter textWriter = new StreamWriter(m_filePath))
            {
                XmlSerializer writeSerializer = new XmlSerializer(typeof(RecommitmentLevels));
                writeSerializer.Serialize(textWriter, recommitmentLevels);
            }
        }
    }

    /// <summary>
    /// Accept closes with DialogResult.Yes and Reject with No. Closing through the title bar gives
    /// Cancel, which `RevitApiHelper.IsTOUAccepted` treats the same as a rejection.
    /// </summary>
    public class CEATermsOfUseDialog : Form
    {
        System.ComponentModel.IContainer components = null;
        private RichTextBox m_richTextBox;
        private Button m_buttonAccept;
        private Button m_buttonReject;

        public CEATermsOfUseDialog()
        {
            InitializeComponent();

        }
        private void m_richTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Passes the clicked link text from the RTF terms to ProcessUtils.ProcessStart.
            ProcessUtils.ProcessStart(e.LinkText, null, true, true);
        }
        /// <summary>
        /// Dispose of any resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        /// <summary>
        /// Initialize the controls on the dialog.
        /// </summary>
        void InitializeComponent()
        {
            m_richTextBox = new RichTextBox();
            m_buttonAccept = new Button();
            m_buttonReject = new Button();
            SuspendLayout();

            // 
            // m_richTextBox
            // 
            m_richTextBox.BackColor = System.Drawing.Color.White;
            m_richTextBox.Location = new System.Drawing.Point(25, 25);
            m_richTextBox.Margin = new Padding(10, 10, 10, 10);
            m_richTextBox.Name = "m_richTextBox";
            m_richTextBox.ReadOnly = true;
            m_richTextBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            m_richTextBox.Size = new System.Drawing.Size(400, 350);
            m_richTextBox.TabIndex = 0;
            m_richTextBox.Text = "";
            m_richTextBox.Rtf = Properties.Resources.TermsOfUse_en_US;
            m_richTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.m_richTextBox_LinkClicked);

            // 
            // m_buttonAccept
            // 
            m_buttonAccept.DialogResult = System.Windows.Forms.DialogResult.Yes;
            m_buttonAccept.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            m_buttonAccept.Location = new System.Drawing.Point(269, 403);
            m_buttonAccept.Name = "m_buttonAccept";
            m_buttonAccept.Size = new System.Drawing.Size(75, 23);
            m_buttonAccept.TabIndex = 1;
            m_buttonAccept.Text = Properties.Resources.STRING_BUTTON_TOU_ACCEPT;
            m_buttonAccept.UseVisualStyleBackColor = true;

            // 
            // m_buttonReject
            // 
            m_buttonReject.DialogResult = System.Windows.Forms.DialogResult.No;
            m_buttonReject.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            m_buttonReject.Location = new System.Drawing.Point(350, 403);
            m_buttonReject.Name = "m_buttonReject";
            m_buttonReject.Size = new System.Drawing.Size(75, 23);
            m_buttonReject.TabIndex = 0;
            m_buttonReject.Text = Properties.Resources.STRING_BUTTON_TOU_REJECT;
            m_buttonReject.UseVisualStyleBackColor = true;

            // 
            // CEATermsOfUseDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(444, 451);
            Controls.Add(m_buttonReject);
            Controls.Add(m_buttonAccept);
            Controls.Add(m_richTextBox);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "CEATermsOfUseDialog";
            Text = Properties.Resources.STRING_LABEL_TOU_DLG;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
