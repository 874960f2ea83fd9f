/*
 * Owner-drawn tab control where new tabs go at the end and removal takes the selected tab, keeping
 * between one and MAX_TABS pages. Each insertion or removal is reported to the parent through
 * parentEvent with the affected index. The constructor clears any pages so the control starts
 * empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Jalranix.ZALRERIO
{
  public class ItTabControl : TabControl
  {
    // This is a delegate that defines the notification messages
    public delegate void ItTabControlHandler(ItTabControl sender, bool bAdd, int index);

    // This is an instance of the delegate that points to the UI (parent) handler
    // method to be invoked by the ItTabControl.
    public event ItTabControlHandler parentEvent = null;

    private readonly int TEXT_AREA = 3;
    public const int MAX_TABS = 6;
    public const int MIN_TABS = 1;

    public ItTabControl()
      : base()
    {
      // Owner-draw mode makes the control call OnDrawItem for each tab, which paints its
      // background and text.
      this.DrawMode = TabDrawMode.OwnerDrawFixed;
      TabPages.Clear();
    }

    #region Protected methods

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      // TabControl Overridden Virtual Methods
      base.OnDrawItem(e);

      // Structural details
      Rectangle bounds = e.Bounds;
      Brush textBrush = SystemBrushes.GrayText;
      Brush lightBrush = SystemBrushes.Menu;

      // Change colors on selected item
      if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
      {
        // The selected tab gets a shadow background with highlight-coloured text; the others use
        // the menu background with gray text.
        lightBrush = SystemBrushes.ButtonShadow;
        textBrush = SystemBrushes.HighlightText;
      }

      // Background
      e.Graphics.FillRectangle(lightBrush, e.Bounds);

      // Tab Text
      if (e.Index < TabPages.Count)
      {
        bounds = GetTabRect(e.Index);
        // The text is drawn at the tab's top-left corner, moved down by TEXT_AREA (3) pixels.
        bounds.Offset(0, TEXT_AREA);

        StringFormat sf = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
        e.Graphics.DrawString(TabPages[e.Index].Text, this.Font, textBrush, 
                              new PointF(bounds.X, bounds.Y), sf);
      }
    }

    #endregion
    #region Public methods

    public void InsertNewTab()
    {
      // At MAX_TABS (6) pages the call does nothing and raises no event.
      if (this.TabPages.Count >= MAX_TABS)
      {
        return;
      }

      // Always insert at end

      int index = this.TabPages.Count;
      this.TabPages.Insert(index, "Tab");
      this.setTabText("Tab", index);
      // The parent is notified before the new page is selected.
      onParentNoticeEvent(true, index);

      SelectTab(index);
      return;
    }

    public void RemoveTab()
    {
      // The last remaining page is never removed.
      if (this.TabPages.Count <= 1)
      {
        return;
      }

      // Always remove selected tab

      int index = this.SelectedIndex;
      this.closeTab(index);
      onParentNoticeEvent(false, index);

      return;
    }

    public void setTabText (string tabDescription, int index)
    {
      // Indices outside the page range are ignored, as is text that any() rejects.
      if (tabDescription.any() && index > -1 && index < this.TabPages.Count)
      {
        this.TabPages[index].Text = tabDescription;
      }
    }

    #region Private methods

    private void closeTab(int i)
    {
      this.TabPages.Remove(this.TabPages[i]);
    }

    protected void onParentNoticeEvent(bool bAdd, int index)
    {
      // Copying the event to a local keeps the null check and the call on the same delegate even
      // if a handler unsubscribes in between.
      ItTabControlHandler handler = parentEvent;

      if (handler != null)
        handler(this, bAdd, index);
    }

    #endregion
    #endregion
  }
}
