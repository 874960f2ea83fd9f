/*
 * Lets code on any thread change WinForms controls by routing each change to the thread that owns
 * them. Every public method returns on a null target and asks MustInvoke whether the target needs
 * marshalling. It then either calls the matching private Do method directly, or wraps it in a
 * private delegate and runs it through Invoke on the form given to the constructor. Invoke is
 * synchronous, so a worker thread waits until the UI thread has applied the change. ToolStrip
 * items are not controls, so their owning ToolStrip decides whether marshalling is needed.
 */
using ResultsExplorer.GridTree;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using ResultsExplorer.Controls;

namespace ResultsExplorer.Dialog
{
   public class DialogRemoteCallback
   {
      /// <summary>
      /// The form whose thread runs marshalled calls; when it is null, MustInvoke is false and
      /// every change runs on the caller's thread.
      /// </summary>
      private Form parentForm;

      public DialogRemoteCallback(Form form)
      {
         parentForm = form;
      }

      public void Refresh(Control control)
      {
         // A null target is ignored without error, so callers get no signal for a missing control.
         if (control == null)
            return;

         if (MustInvoke(control))
         {
            RefreshControlCallback refreshCallback = new RefreshControlCallback(DoRefreshControl);
            // The argument array must match the delegate's parameters in count and order, or
            // Invoke throws.
            parentForm.Invoke(refreshCallback, new object[] { control });
         }
         else
         {
            DoRefreshControl(control);
         }
      }

      public void Focus(Control control)
      {
         if (control == null)
            return;

         if (MustInvoke(control))
         {
            FocusControlCallback focusCallback = new FocusControlCallback(DoFocusControl);
            // The bool returned by Focus is discarded, so callers can't tell whether focus moved.
            parentForm.Invoke(focusCallback, new object[] { control });
         }
         else
         {
            DoFocusControl(control);
         }
      }

      public void Enable(Control control, bool enabled)
      {
         if (control == null)
            return;

         if (MustInvoke(control))
         {
            SetEnabledCallback setEnabled = new SetEnabledCallback(DoSetEnabled);
            // enabled is boxed into the array and unboxed to bool when the delegate runs.
            parentForm.Invoke(setEnabled, new object[] { control, enabled });
         }
         else
         {
            DoSetEnabled(control, enabled);
         }
      }

      public void SetImage(PictureBox pbox, Image image)
      {
         if (pbox == null)
            return;

         if (MustInvoke(pbox))
         {
            SetImageCallback setImage = new SetImageCallback(DoSetImage);
            // Only the reference is passed; the form's thread assigns the same Image object.
            parentForm.Invoke(setImage, new object[] { pbox, image });
         }
         else
         {
            DoSetImage(pbox, image);
         }
      }

      public void SetVisible(ToolStripItem item, bool visible)
      {
         if (item == null)
            return;

         // Owner is the ToolStrip holding the item; an item with no owner is not marshalled and is
         // set directly.
         if (MustInvoke(item.Owner))
         {
            SetVisibleCallbackItem setVisibleHandler = new SetVisibleCallbackItem(DoSetVisibleItem);
            parentForm.Invoke(setVisibleHandler, new object[] { item, visible });
         }
         else
         {
            DoSetVisibleItem(item, visible);
         }
      }

      public void SetVisible(Control control, bool visible)
      {
         if (control == null)
            return;

         if (MustInvoke(control))
         {
            SetVisibleCallback setVisibleHandler = new SetVisibleCallback(DoSetVisible);
            parentForm.Invoke(setVisibleHandler, new object[] { control, visible });
         }
         else
         {
            DoSetVisible(control, visible);
         }
      }

      public void SetText(ToolStripItem item, string value)
      {
         if (item == null)
            return;

         if (MustInvoke(item.Owner))
         {
            SetTextCallback setTextHandler = new SetTextCallback(DoSetText);
            // value may be null; it is handed to Text as it is.
            parentForm.Invoke(setTextHandler, new object[] { item, value });
         }
         else
         {
            DoSetText(item, value);
         }
      }

      public void SetProgressValue(ToolStripProgressBar progress, int percent)
      {
         if (progress == null)
            return;

         // The progress bar's need for marshalling is taken from its owning ToolStrip.
         if (MustInvoke(progress.Owner))
         {
            SetProgressValueCallback valueHandler = new SetProgressValueCallback(DoSetProgressValue);
            parentForm.Invoke(valueHandler, new object[] { progress, percent });
         }
         else
         {
            DoSetProgressValue(progress, percent);
         }
      }

      public void SetProgressMin(ToolStripProgressBar progress, int min)
      {
         if (progress == null)
            return;

         if (MustInvoke(progress.Owner))
         {
            SetProgressMinCallback minHandler = new SetProgressMinCallback(DoSetProgressMin);
            // Setting Minimum above the current Maximum raises Maximum to match, and a Maximum
            // below Minimum lowers Minimum, so the order of the Min and Max calls affects the
            // result.
            parentForm.Invoke(minHandler, new object[] { progress, min });
         }
         else
         {
            DoSetProgressMin(progress, min);
         }
      }

      public void SetProgressMax(ToolStripProgressBar progress, int max)
      {
         if (progress == null)
            return;

         if (MustInvoke(progress.Owner))
         {
            SetProgressMaxCallback maxHandler = new SetProgressMaxCallback(DoSetProgressMax);
            parentForm.Invoke(maxHandler, new object[] { progress, max });
         }
         else
         {
            DoSetProgressMax(progress, max);
         }
      }

      public void SetProgressStep(ToolStripProgressBar progress, int step)
      {
         if (progress == null)
            return;

         if (MustInvoke(progress.Owner))
         {
            SetProgressStepCallback stepHandler = new SetProgressStepCallback(DoSetProgressStep);
            parentForm.Invoke(stepHandler, new object[] { progress, step });
         }
         else
         {
            DoSetProgressStep(progress, step);
         }
      }

      public void PerformStep(ToolStripProgressBar progress)
      {
         if (progress == null)
            return;

         // PerformStep advances Value by the Step set through SetProgressStep.
         if (MustInvoke(progress.Owner))
         {
            SetProgressPerformStepCallback performStepHandler = new SetProgressPerformStepCallback(DoPerformStep);
            parentForm.Invoke(performStepHandler, new object[] { progress });
         }
         else
         {
            DoPerformStep(progress);
         }
      }

      public void InvalidateCell(IGridTreeCell cell)
      {
         if (cell == null)
         {
            return;
         }

         // The grid is found through the cell's row; a cell with no row is ignored.
         GridTreeRow row = cell.OwningGridTreeRow();
         if (row == null) return;

         if (MustInvoke(row.Grid))
         {
            InvalidateCellCallback handler = new InvalidateCellCallback(DoInvalidateCell);
            // Grid and cell are passed separately because DoInvalidateCell needs the grid to call
            // InvalidateCell.
            parentForm.Invoke(handler, new object[] { row.Grid, cell });
         }
         else
         {
            DoInvalidateCell(row.Grid, cell);
         }
      }

      private void DoInvalidateCell(DataGridView grid, IGridTreeCell cell)
      {
         // Only cells that are also DataGridViewCells can be invalidated; any other cell is
         // skipped.
         DataGridViewCell gridCell = cell as DataGridViewCell;
         if (grid != null && gridCell != null)
         {
            // InvalidateCell only marks the cell for repaint; drawing happens on the next paint.
            grid.InvalidateCell(gridCell);
         }
         return;
      }

      private void DoSetProgressValue(ToolStripProgressBar progress, int percent)
      {
         if (progress != null)
         {
            // The bar throws if the value lies outside its Minimum..Maximum range, so Min and Max
            // need setting before a value outside the old range.
            progress.Value = percent;
         }
         return;
      }

      private void DoSetProgressMin(ToolStripProgressBar progress, int min)
      {
         if (progress != null)
         {
            progress.Minimum = min;
         }
         return;
      }

      private void DoSetProgressMax(ToolStripProgressBar progress, int max)
      {
         if (progress != null)
         {
            progress.Maximum = max;
         }
         return;
      }

      private void DoSetProgressStep(ToolStripProgressBar progress, int step)
      {
         if (progress != null)
         {
            progress.Step = step;
         }
         return;
      }

      private void DoPerformStep(ToolStripProgressBar progress)
      {
         if (progress != null)
         {
            progress.PerformStep();
         }
         return;
      }

      private void DoRefreshControl(Control control)
      {
         if (control != null)
         {
            // Refresh invalidates and repaints at once, unlike Invalidate.
            control.Refresh();
         }
         return;
      }

      private void DoFocusControl(Control control)
      {
         if (control != null)
         {
            control.Focus();
         }
         return;
      }

      private void DoSetVisible(Control control, bool visible)
      {
         if (control != null)
         {
            control.Visible = visible;
         }
         return;
      }

      private void DoSetVisibleItem(ToolStripItem item, bool visible)
      {
        if(item != null)
        {
          item.Visible = visible;
        }
        return;
      }

      private void DoSetEnabled(Control control, bool enabled)
      {
         if (control != null)
         {
            control.Enabled = enabled;
         }
         return;
      }

      private void DoSetText(ToolStripItem item, string value)
      {
        if(item != null)
        {
          item.Text = value;
        }
        return;
      }

      private void DoSetImage(PictureBox pbox, Image image)
      {
         if (pbox != null)
         {
            pbox.Image = image;
         }
         return;
      }

      private bool MustInvoke(Control control)
      {
         // True only when the control belongs to another thread and a form exists to marshal
         // through; InvokeRequired is false for a control with no handle, so such calls run
         // directly.
         return ((control != null && control.InvokeRequired) && (parentForm != null));
      }

      //Delegates
      private delegate void RefreshControlCallback(Control control);
      /// <summary>
      /// Each delegate mirrors one Do method's signature so it can be passed to Invoke.
      /// </summary>
      private delegate void FocusControlCallback(Control control);
      private delegate void SetEnabledCallback(Control control, bool enabled);
      private delegate void SetVisibleCallback(Control control, bool visible);
      private delegate void SetVisibleCallbackItem(ToolStripItem item, bool visible);
      private delegate void SetTextCallback(ToolStripItem item, string value);
      private delegate void SetImageCallback(PictureBox pbox, Image image);
      private delegate void InvalidateCellCallback(DataGridView grid, IGridTreeCell cell);

      //ToolStripProgressBar Callback
      private delegate void SetProgressValueCallback(ToolStripProgressBar progress, int percent);
      /// <summary>
      /// Delegates for the ToolStripProgressBar setters; the int is passed boxed in the argument
      /// array.
      /// </summary>
      private delegate void SetProgressMinCallback(ToolStripProgressBar progress, int min);
      private delegate void SetProgressMaxCallback(ToolStripProgressBar progress, int max);
      private delegate void SetProgressStepCallback(ToolStripProgressBar progress, int step);
      private delegate void SetProgressPerformStepCallback(ToolStripProgressBar progress);
   }
}
