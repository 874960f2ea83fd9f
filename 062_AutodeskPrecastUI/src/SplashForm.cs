namespace Autodesk.Precast.UI

{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public class SplashForm : Form
    {
        /// <summary>
        /// Looked up once through the localisation layer when the type is first initialised.
        /// </summary>
        public static readonly String strBuildInfo = RalraNia.Localisation.Localise("BuildInfo");

        private System.ComponentModel.IContainer components = null;
        private Label lblCopyright;
        private Label lblMailBCGTeam;
        private PictureBox pictureBox1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;

        public static SplashForm instance { get; private set; }
        public bool splashStarted { get; private set; }

        static SplashForm()
        {
            instance = new SplashForm();
            var asm = typeof(SplashForm).Assembly;

            var customAttributes = asm.GetCustomAttributes(false);
            var copyAttr = customAttributes.OfType<AssemblyCopyrightAttribute>().FirstOrDefault();
            if (copyAttr != null)
            {
                instance.lblCopyright.Text = copyAttr.Copyright;
            }
        }

        private SplashForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so this resource image replaces the one the designer
            // code loaded.
            this.pictureBox1.BackgroundImage = Resources.ResGui.SplashScreenImage;
        }

        public void ShowSplash()
        {
            // Set before ShowDialog because that call does not return until the form closes.
            splashStarted = true;
            this.ShowDialog();
        }

        /// <summary>
        /// Disposes the designer component container, if one was created, before the base form
        /// cleanup.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
            this.lblCopyright = new Label();
            this.lblMailBCGTeam = new Label();
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.BackColor = Color.Transparent;
            this.lblCopyright.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.ForeColor = Color.FromArgb(57, 128, 255);
            this.lblCopyright.Location = new Point(524, 273);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new Size(184, 15);
            this.lblCopyright.TabIndex = 1;
            this.lblCopyright.Text = "Copyright © Autodesk Inc. 2017";
            // 
            // lblMailBCGTeam
            // 
            this.lblMailBCGTeam.AutoSize = true;
            this.lblMailBCGTeam.BackColor = Color.Transparent;
            this.lblMailBCGTeam.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblMailBCGTeam.ForeColor = Color.FromArgb(57, 128, 255);
            this.lblMailBCGTeam.Location = new Point(524, 258);
            this.lblMailBCGTeam.Name = "lblMailBCGTeam";
            this.lblMailBCGTeam.Size = new Size(199, 15);
            this.lblMailBCGTeam.TabIndex = 2;
            this.lblMailBCGTeam.Text = "support.team@mail.example";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ((Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(13, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(489, 275);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Arial", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.FromArgb(57, 128, 255);
            this.label1.Location = new Point(520, 50);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 37);
            this.label1.TabIndex = 4;
            this.label1.Text = "Revit";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Font = new Font("Arial", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.FromArgb(57, 128, 255);
            this.label2.Location = new Point(520, 87);
            this.label2.Name = "label2";
            this.label2.Size = new Size(133, 37);
            this.label2.TabIndex = 5;
            this.label2.Text = "Precats";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Font = new Font("Arial", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.FromArgb(57, 128, 255);
            this.label3.Location = new Point(520, 13);
            this.label3.Name = "label3";
            this.label3.Size = new Size(162, 37);
            this.label3.TabIndex = 6;
            this.label3.Text = "Autodesk";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Font = new Font("Arial", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.Red;
            this.label4.Location = new Point(520, 210);
            this.label4.Name = "label4";
            this.label4.Size = new Size(115, 37);
            this.label4.TabIndex = 7;
            this.label4.Text = "Debug";
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.BackgroundImageLayout = ImageLayout.None;
            this.CausesValidation = false;
            this.ClientSize = new Size(750, 300);
            this.ControlBox = false;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblMailBCGTeam);
            this.Controls.Add(this.lblCopyright);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SplashForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SplashTest";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
