/*
 * Shows a topmost tool window with a command name, a subtask label, a custom-painted percentage
 * bar and an Abort button. Callers set the bar's range with Initialise or SetMaximum, then call
 * Step to advance the bar and replace the subtask text. The constructor restores the window
 * position from a saved setting, and OnLocationChange saves it again on every move, as X and Y
 * joined by ItConstants.LocalStringSeparator. Clicking Abort disables the button, changes its
 * label and raises Aborted. This class never closes the window itself.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using RalraNia;
using MivoVel;

namespace Jalranix.ZALRERIO.UserInterface
{
    /// <summary>Progress window</summary>
    class CommandProgressWindow : Form
    {
        /// <remarks> 
        /// Handling of the progress bar message
        /// </remarks>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        const int WM_USER = 0x0400;
        const int CCM_FIRST = 0x2000; 
        const int PBM_SETBARCOLOR = (WM_USER + 9);
        const int PBM_SETBKCOLOR = (CCM_FIRST + 1);  

        private System.ComponentModel.IContainer components;
        private Label lblCommand;
        private Label lblSubTask;
        private RevitProgressBar progressBar;
        private Button bnAbort;

        /// <summary>Abort clicked event</summary>
        public event EventHandler Aborted;

        /// <summary>
        /// Localised strings are looked up once per type, when the class is first used, not once
        /// per window.
        /// </summary>
        static readonly string _lclTitle = Localisation.Localise("idTitleTaskStatus");
        static readonly string _lclBnAbort = Localisation.Localise("bnAbort");
        static readonly string _lclBnAborting = Localisation.Localise("bnAbortClicked");

        public CommandProgressWindow()
        {
            InitializeComponent();

            Text = _lclTitle;
            bnAbort.Text = _lclBnAbort;

            // The setting has the "X<separator>Y" form written by OnLocationChange. If the split
            // does not give exactly two parts, the default location is kept. A part that does not
            // parse falls back to 0.
            string locationSetting = ItGlobals.GetCmdProgressWndLocation();
            if (!string.IsNullOrEmpty(locationSetting))
            {
                // Extract coordinates
                string[] screenCoord = locationSetting.Split(ItConstants.LocalStringSeparator.ToCharArray());
                if (screenCoord.Count() == 2)
                {
                    int coordX = 0;
                    int coordY = 0;
                    int nValue;
                    if (int.TryParse(screenCoord[0], out nValue))
                    {
                        coordX = nValue;
                    }
                    if (int.TryParse(screenCoord[1], out nValue))
                    {
                        coordY = nValue;
                    }

                    // Make sure that the progress window is displayed 
                    // on an existing monitor, if it is not, keep its default location.
                    Point subprogressWindowLocation = new Point(coordX, coordY);
                    // Screen.FromPoint returns the nearest screen for a point that lies off every
                    // monitor, so the Contains test rejects positions saved while a monitor that
                    // is now gone was attached.
                    if (Screen.FromPoint(subprogressWindowLocation).Bounds.Contains(subprogressWindowLocation))
                    {
                        // The form's StartPosition is Manual, which is why this location is
                        // honoured when the window is shown.
                        Location = subprogressWindowLocation;
                    }
                }
            }
        }

        #region Progress window actions
        /// <summary>Reinitialise progress window</summary>
        /// <param name="command">Command name - if empty, the current command name is kept</param>
        /// <param name="maxValue">0 if count unknown (command steps # is maximum of progress bar)</param>
        internal void Initialise(string command, int maxValue)
        {
            if (!string.IsNullOrEmpty(command))
                lblCommand.Text = command;

            // A maxValue of 0 leaves the previous maximum and value untouched, so an earlier run's
            // progress stays on the bar.
            SetMaximum(maxValue);
        }
        /// <summary>Set progress bar maximum</summary>
        /// <param name="maxValue">Progress bar maximum value</param>
        internal void SetMaximum(int maxValue)
        {
            // WinForms ProgressBar.Maximum also throws on negative values, so callers must pass 0
            // or a positive count.
            if (maxValue == 0)
                return;// cannot set to 0 (minimum value)

            progressBar.Maximum = maxValue;
            progressBar.Value = 0;
        }
        /// <summary>Get progress bar maximum</summary>
        /// <returns>Progress bar maximum value</returns>
        internal int GetMaximum()
        {
            return progressBar.Maximum;
        }
        /// <summary>Get progress bar current value</summary>
        /// <returns>Progress bar current value</returns>
        internal int GetCurrentValue()
        {
            return progressBar.Value;
        }

        /// <summary>Advance (or not) current progress bar step &amp; set new task name</summary>
        /// <param name="stepProgress">Advance current progress bar step or not</param>
        /// <param name="taskName">New task name</param>
        /// <param name="stepsToJump">Number of bar steps to jump forward</param>
        internal void Step(bool stepProgress, string taskName, int stepsToJump)
        {
            // A jump that would pass the maximum is dropped, not clamped. For example, with Value
            // 8, Maximum 10 and stepsToJump 3, the sum 11 exceeds 10, so Value stays 8. The task
            // name is still applied either way.
            if (stepProgress && progressBar.Value + stepsToJump <= progressBar.Maximum)
                progressBar.Value += stepsToJump;

            if (!string.IsNullOrEmpty(taskName))
                lblSubTask.Text = taskName;
        }
        #endregion

        /// <summary>Abort current command</summary>
        /// <param name="sender">Source</param>
        /// <param name="e">Event data</param>
        private void bnAbort_Click(object sender, EventArgs e)
        {
            // Nothing in this class re-enables the button or restores its label, so clicking can
            // raise Aborted only once per window instance.
            bnAbort.Text = _lclBnAborting;
            bnAbort.Enabled = false;

            if (Aborted != null)
                Aborted(sender, e);
        }

        private void OnLocationChange(object sender, EventArgs e)
        {
            // This produces the same format that the constructor parses.
            string ssLocation = Location.X.ToString() + ItConstants.LocalStringSeparator + Location.Y.ToString();
            ItGlobals.SetCmdProgressWndLocation(ssLocation);
        }

        /// <summary>Clean up any resources being used</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblCommand = new Label();
            this.lblSubTask = new Label();
            this.progressBar = new RevitProgressBar();
            this.bnAbort = new Button();
            this.SuspendLayout();
            // 
            // lblCommand
            // 
            this.lblCommand.Dock = DockStyle.Top;
            this.lblCommand.Location = new Point(0, 0);
            this.lblCommand.Margin = new Padding(5);
            this.lblCommand.Name = "lblCommand";
            this.lblCommand.Padding = new Padding(5);
            this.lblCommand.Size = new Size(434, 25);
            this.lblCommand.TabIndex = 0;
            this.lblCommand.Text = "Dummy Command";
            this.lblCommand.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSubTask
            // 
            this.lblSubTask.Dock = DockStyle.Top;
            this.lblSubTask.Location = new Point(0, 25);
            this.lblSubTask.Margin = new Padding(5);
            this.lblSubTask.Name = "lblSubTask";
            this.lblSubTask.Padding = new Padding(5);
            this.lblSubTask.Size = new Size(434, 25);
            this.lblSubTask.TabIndex = 1;
            this.lblSubTask.Text = "Dummy Subtask";
            this.lblSubTask.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(14, 57);
            this.progressBar.Margin = new Padding(5);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(313, 25);
            this.progressBar.Style = ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 2;
            this.progressBar.Value = 66;
            // 
            // bnAbort
            // 
            this.bnAbort.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bnAbort.Location = new Point(337, 57);
            this.bnAbort.Name = "bnAbort";
            this.bnAbort.Size = new Size(85, 25);
            this.bnAbort.TabIndex = 3;
            this.bnAbort.Text = "Abort";
            this.bnAbort.UseVisualStyleBackColor = true;
            this.bnAbort.Click += new EventHandler(this.bnAbort_Click);
            // 
            // CommandProgressWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new Size(434, 94);
            this.ControlBox = false;
            this.Controls.Add(this.bnAbort);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblSubTask);
            this.Controls.Add(this.lblCommand);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommandProgressWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Dummy Title";
            this.TopMost = true;
            this.LocationChanged += new EventHandler(this.OnLocationChange);
            this.ResumeLayout(false);
        }
        #endregion

        #region Custom progress bar
        /// <summary>Progress bar showing the completion percentage</summary>
        internal class RevitProgressBar : ProgressBar
        {
            public RevitProgressBar()
            {
                // With UserPaint set, OnPaint draws the whole bar instead of the native control.
                SetStyle(ControlStyles.UserPaint, true);
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                System.Drawing.SolidBrush green = new System.Drawing.SolidBrush(Color.FromArgb(255, 2, 180, 43));
                System.Drawing.SolidBrush txtColor = new System.Drawing.SolidBrush(Color.FromArgb(255, 50, 50, 50));

                Rectangle rect = e.ClipRectangle;
                // The green width is proportional to progress, minus 4 for a 2-pixel margin. For
                // example, a clip width of 313 with Value 50 and Maximum 100 gives (int)156.5 =
                // 156, minus 4 = 152.
                rect.Width = (int)(rect.Width * ((double)Value / Maximum)) - 4;

                if (ProgressBarRenderer.IsSupported)
                    ProgressBarRenderer.DrawHorizontalBar(g, e.ClipRectangle);

                rect.Height = rect.Height - 4;
                g.FillRectangle(green, 2, 2, rect.Width, rect.Height);

                // The percentage is floored, not rounded. For example, Value 2 of Maximum 3 is
                // 66.67, shown as "66 %".
                string text = Math.Floor((double)Value / (double)Maximum * 100).ToString() + " %";
                // The label uses the parent form's font and is centred on the control's full width
                // and height.
                Font txtFont = Parent.Font;
                SizeF sizeTxt = g.MeasureString(text, txtFont);
                Point txtPoint = new Point(
                    Convert.ToInt32((Width / 2) - sizeTxt.Width / 2),
                    Convert.ToInt32((Height / 2) - sizeTxt.Height / 2));
                g.DrawString(text, txtFont, txtColor, txtPoint);
            }
        }
        #endregion
    }
    
}
