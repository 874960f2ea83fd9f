using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Display Button Control with good mouse hover tip displaying.
    /// </summary>
    public class BPButton : Button, IMessageFilter
    {
        #region Members

        /// <summary>
        /// Used both as the tooltip's display time and as the timer interval, so the tip disappears
        /// and m_tipShowing resets at about the same moment.
        /// </summary>
        const int PopDelayTime = 5000; //Duration that the tip is displayed.
        private const int WM_MOUSEMOVE = 512; //mouse move message 
        private const int WM_MOUSEHOVER = 673; //mouse hover message 

        private string m_toolTipMsg = string.Empty;
        private bool m_tipShowing;
        private System.ComponentModel.IContainer components;

        //Create a ToolTip instance.
        private ToolTip toolTip = new ToolTip();

        //This timer will be used to control the 5 seconds pop displaying.
        Timer m_toolTipDisappearTimer = new Timer();

        #endregion

        /// <summary>
        /// Message displayed in tip
        /// </summary>
        public string ToolTipMsg
        {
            get { return m_toolTipMsg; }
            set { m_toolTipMsg = value; }
        }

        /// <summary>
        /// Inherited method from IMessageFilter iterface. 
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public bool PreFilterMessage(ref Message m)
        {
            // The filter is registered application-wide, so it sees mouse messages for every
            // window. It always returns false, so no message is consumed.
            if (!Visible)
            {return false;}   
            if ( WM_MOUSEHOVER !=m.Msg && WM_MOUSEMOVE != m.Msg)
            {return false;}

            // Compared in screen coordinates because the message may target any window, not just
            // this button.
            if (RectangleToScreen(DisplayRectangle).Contains(Control.MousePosition))
            {
                // m_tipShowing stops the tip from being shown again on every move while the
                // pointer stays inside. An enabled button waits for a hover message; a disabled
                // one shows the tip on the first move.
                if(!m_tipShowing && 
                    (( Enabled && (WM_MOUSEHOVER ==m.Msg) ) || 
                    ( !Enabled && (WM_MOUSEMOVE ==m.Msg) ) ) )
                {
                    //Set the tip's position.
                    Point myPoint = Point.Add(PointToClient(Control.MousePosition), new Size(5, 10));

                    toolTip.Show(m_toolTipMsg, this, myPoint, PopDelayTime);
                    //Start the timer for 5 seconds.
                    m_toolTipDisappearTimer.Start();
                    m_tipShowing = true;
                }
            }
            else if(m_tipShowing && ( WM_MOUSEMOVE ==m.Msg) )
            {
                //hide the tip
                toolTip.Hide(this);
                m_tipShowing = false;

                // Stopping the timer gives the next entry a full display period.
                m_toolTipDisappearTimer.Stop();
            }
            
            return false;
        } 

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public BPButton()
		{
			#region Windows Form Designer Default
			//
			// Required Windows Default UI support
            //

            InitializeComponent();

            toolTip.AutomaticDelay = 100;
            toolTip.ReshowDelay = 20;

            //Register a message filter.
            Application.AddMessageFilter(this);
            
            //Set the 5 seconds pop displaying
            m_toolTipDisappearTimer.Interval = PopDelayTime;
            m_toolTipDisappearTimer.Tick += new System.EventHandler(ToolTipDisappearProcess);

			#endregion
		}

        /// <summary>
        /// Reset the tip state when the display time has elapsed.
        /// </summary>
        /// <param name="myObject"></param>
        /// <param name="myEventArgs"></param>
        private void ToolTipDisappearProcess(object myObject, EventArgs myEventArgs)
        {
            // Only the flag is reset here; the tooltip hides itself after PopDelayTime. The next
            // qualifying message inside the button shows it again.
            m_tipShowing = false;
            m_toolTipDisappearTimer.Stop();
        }

        #endregion

        #region Dispose

        /// <summary>
        ///Destory.
        ///Overload Dispose in order to release system resource. 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            //Release the message filter.
            Application.RemoveMessageFilter(this);

            // The filter is removed whatever the value of disposing, since the application holds a
            // reference to this button while it is registered.
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // BPButton
            // 
            this.SuspendLayout();
            // 
            // BPButton
            // 
            this.ResumeLayout(false);

        }
		#endregion

    }

}
