using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Revit.PrintHarness
{
    /// <summary>
    /// A customized progress bar for print harness UI.
    /// </summary>
    class PHToolStripProgressBar : ToolStripProgressBar
    {
        #region Members

        /// <summary>
        /// No Interval is set, so the timer ticks at the WinForms default of 100 ms.
        /// </summary>
        Timer updateTimer;
        private System.ComponentModel.IContainer components;
        Color m_BlockColor = Color.FromArgb(10, 36, 106);
        int m_stepLength;
        int m_blockWidth;
        Rectangle m_drawRect;

        /// <summary>
        /// The pixel length of progressbar moving forward in each step
        /// </summary>
        public int StepLength { get { return m_stepLength; } }
        /// <summary>
        /// The width of progress displayed
        /// </summary>
        public int BlockWidth { get { return m_blockWidth; } }

        /// <summary>
        /// The rectangle needed to draw progress bar
        /// </summary>
        public Rectangle DrawRect { get { return m_drawRect; } }
        /// <summary>
        /// The color of progress bar
        /// </summary>
        [Browsable(false)]
        public Color BlockColor
        {
            get { return m_BlockColor; }
            set { m_BlockColor = value; }
        }
        #endregion

        #region Construction
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="progressBar">Origin progress bar</param>
        public PHToolStripProgressBar(ToolStripProgressBar progressBar)
        {
            InitializeComponent();
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.Visible = false;

            //init progress bar
            Style = ProgressBarStyle.Continuous;
            Minimum = 0;
            // With Minimum and Maximum both 0 the built-in fill never shows, so only the block
            // drawn in Update is visible.
            Maximum = 0;

            //init progress bar drawing info
            m_stepLength = Width / 20;
            // Both sizes come from this control's own Width, read before Size is copied from the
            // original bar. For a width of 100: step 5, block 20, so a sweep takes 20 ticks.
            m_blockWidth = Width / 5;
            m_drawRect = new Rectangle(0, 1, m_blockWidth, Height * 2);

            //set the customized progress bar at same position with origin progress bar
            // and put it under its parents StatusBar
            this.Size = progressBar.Size;
            Site = progressBar.Site;
            // Adding it to the original bar's owner places it in the same strip that holds the
            // hidden original.
            progressBar.Owner.Items.Add(this);
        }
        #endregion

        #region Actions

        /// <summary>
        /// start to update progress bar
        /// </summary>
        public void Start()
        {
            updateTimer.Start();
        }

        /// <summary>
        /// stop progress bar updating and hide it.
        /// </summary>
        public void Stop()
        {
            updateTimer.Stop();
            Visible = false;
        }
        #endregion

        #region Component Designer
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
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
        #endregion

        /// <summary>
        ///  Update progress bar
        /// </summary>
        private void Update()
        {
            using (Graphics g = Control.CreateGraphics())
            using (Brush brush = new SolidBrush(m_BlockColor))
            {
                // Invalidates the strip the block leaves behind, reaching one pixel above it.
                // Example: with X 0 and step 5, pixels 0 to 5 are repainted and the 20-wide block
                // is drawn at 5 to 25.
                Rectangle updateRect = new Rectangle(
                    m_drawRect.X, m_drawRect.Y - 1,
                    m_stepLength, m_drawRect.Height + 1);
                Invalidate(updateRect);
                m_drawRect.X += m_stepLength;
                // Once the block starts past the right edge, it restarts at 0.
                if (m_drawRect.X > Width)
                {
                    m_drawRect.X = 0;
                }

                g.FillRectangle(brush, m_drawRect);
            }
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // Stopped while drawing and then re-enabled, so the interval counts from the end of
            // each paint.
            updateTimer.Enabled = false;
            Update();
            updateTimer.Enabled = true;
        }
    }
}
