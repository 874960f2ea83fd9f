/*
 * Keeps the label's height fitted to its word-wrapped text. Each change of text, font or size
 * measures the text at the current width and sets Height to the measured height, leaving the width
 * as it is.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ResultsExplorer.Controls
{
   public class ResizableLabel : Label
   {
      private bool isResizing;

      public ResizableLabel() : base()
      {
         // With AutoSize off the label does not size itself, so ResizeLabel alone sets the height.
         this.AutoSize = false;
      }

      protected override void OnPaint(PaintEventArgs pe)
      {
         base.OnPaint(pe);
      }

      private void ResizeLabel()
      {
         // Setting Height raises OnSizeChanged, which calls back into this method; the flag stops
         // that nested pass.
         if (isResizing) return;

         try
         {
            isResizing = true;

            Size maxSize = new Size(Width, Int32.MaxValue);
            maxSize = TextRenderer.MeasureText(Text, Font, maxSize, TextFormatFlags.WordBreak);
            Height = maxSize.Height;
         }
         catch
         { }
         finally
         {
            isResizing = false;
         }
      }

      protected override void OnTextChanged(EventArgs e)
      {
         base.OnTextChanged(e);
         ResizeLabel();
      }

      protected override void OnFontChanged(EventArgs e)
      {
         base.OnFontChanged(e);
         ResizeLabel();
      }

      protected override void OnSizeChanged(EventArgs e)
      {
         base.OnSizeChanged(e);
         ResizeLabel();
      }
   }
}
