/*
 * A panel that paints no background and sets the transparent extended window style, so whatever
 * lies beneath it shows through.
 */
using System.Windows.Forms;

namespace ResultsExplorer.Controls
{
   public class TransparentPanel : Panel
   {
      public TransparentPanel() : base()
      {       
      }

      protected override CreateParams CreateParams
      {
         get
         {
            CreateParams cp = base.CreateParams;
            cp.ExStyle = cp.ExStyle | 0x20; //WS_EX_TRANSPARENT is 0x20
            return cp;
         }
      }

      protected override void OnPaintBackground(PaintEventArgs e)
      {
      }
   }
}
