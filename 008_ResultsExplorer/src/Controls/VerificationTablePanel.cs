/*
 * Shows a checklist as a two-column table: a bold label for each step in column 0 and a status
 * picture in column 1, plus one trailing row that takes the leftover height. The visible controls
 * are kept in step with a VerificationData object holding parallel Text and State lists.
 * Initialize builds both, SetState and SetText update one row and its data, and SetData swaps in a
 * whole data object, rebuilding the rows when the count differs. SetState and SetText do nothing
 * until Initialize or SetData has supplied data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ResultsExploration.Common;
using ResultsExplorer.Properties;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace ResultsExplorer.Controls
{
  public class VerificationTablePanel : TableLayoutPanel
  {
    public enum VerificationState
    {
        Unknown,
        InProgress,
        Verified,
        Failed,
        Info,
        Hidden
    }

    private Label[] verificationLabels = null;
    private PictureBox[] verificationPictureBoxes = null;
    private VerificationData verificationData = null;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public float DefaultRowHeight { get; set; }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public float ColumnWidthLabel { get; set; }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public float ColumnWidthPicture { get; set; }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public bool AbsoluteWidth { get; set; }
    
    public VerificationTablePanel() : base()
    {
      // Sizes are scaled by the horizontal DPI factor, so rows and absolute columns grow on
      // high-DPI screens.
      DefaultRowHeight = 50f * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_X);
      DefaultState = VerificationState.Unknown;
      ColumnWidthLabel = 75f * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_X);
      ColumnWidthPicture = 25f * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_X);
      AbsoluteWidth = false;
    }
    
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public VerificationState DefaultState { get; set; }

    public VerificationTablePanel.VerificationData GetData() { return verificationData; }
    
    public void Initialize(List<String> labels)
    {
      Initialize(labels, DefaultState);
    }
    
    public void Initialize(List<String> labels, VerificationState initialState)
    {
      // A null or empty list leaves the existing rows and data untouched.
      if (labels.IsNullOrEmpty())
        return;

			SetColumns();

      int count = labels.Count;      
      verificationLabels = new Label[count];
      verificationPictureBoxes = new PictureBox[count];
      verificationData = new VerificationData(count);

      // The one extra row beyond the labels gets the 100% style added last and absorbs spare
      // height, so step rows keep their fixed size.
      RowCount = count+1;
			RowStyles.Clear();
      // Clearing styles and controls first lets the panel be rebuilt with a different number of
      // rows.
      Controls.Clear();
      for (int p = 0; p < count; p++)
      {
				RowStyles.Add(new RowStyle(SizeType.Absolute, DefaultRowHeight));
				
				verificationLabels[p] = CreateLabel(labels[p]);
				Controls.Add(verificationLabels[p], 0, p);

				verificationPictureBoxes[p] = CreatePictureBox();
				Controls.Add(verificationPictureBoxes[p], 1, p);

				verificationData.Text[p] = labels[p];
				verificationData.State[p] = initialState;
      }
      // Applies fonts, row heights and images for the initial state to every row; the loop above
      // only added controls and data.
      SetStateAll(initialState);
			RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    }

    public void SetBreakInfoAndHide(int index, String info, bool hide = true)
    {
      // Indexes past the last row are ignored.
      if (index > verificationLabels.Count() - 1 || 
          index > verificationPictureBoxes.Count() - 1)
        return;

      SetState(index, VerificationState.Info); 
      SetText(index, info);
      // Rows after the info row are hidden, e.g. index 1 of 4 hides rows 2 and 3.
      if (hide)
        for (int p = index + 1; p < verificationLabels.Count(); p++)
           SetState(p, VerificationState.Hidden);
    }

    public void SetStateAll(VerificationState state)
    {
      if (verificationLabels.IsNullOrEmpty() || verificationPictureBoxes.IsNullOrEmpty())
        return;

      for (int p = 0, count = verificationLabels.Count(); p < count; p++)
      {
        SetState(p, state);
      }
    }

    public void SetData(VerificationData data)
    {
      // Assigned before the checks, so data that fails them, or null, still becomes the current
      // data object.
      verificationData = data;
      if (data == null || data.Text.IsNullOrEmpty() || data.State.IsNullOrEmpty())
        return;

      if (data.Text.Count != data.State.Count)
        return;

      // When the row count differs, Initialize rebuilds the rows from data.Text, which already
      // sets every label's text, so only states are applied in the loop.
      bool reinitialize = false;
      if (verificationLabels == null || verificationPictureBoxes == null ||
        verificationLabels.Count() != data.Text.Count)
      {
        Initialize(data.Text);
        reinitialize = true;
      }

      for (int p = 0, count = data.Text.Count; p < count; p++)
      {
        if (!reinitialize)
          SetText(p, data.Text[p]);

        SetState(p, data.State[p]);
      }
      // Initialize installs its own VerificationData; this puts the caller's object back so later
      // SetState and SetText write into it.
      verificationData = data;
    }

    public void SetState(int index, VerificationState state)
    {
      // Data bounds are checked first; the state is still recorded when no controls exist for that
      // index.
      if (verificationData == null || verificationData.State.IsNullOrEmpty() ||
        verificationData.State.Count <= index)
        return;

      if (!verificationLabels.IsNullOrEmpty() && verificationLabels.Count() > index &&
        !verificationPictureBoxes.IsNullOrEmpty() && verificationPictureBoxes.Count() > index)
      {

        // Each visible state restores the fixed row height and bold font that Info may have
        // changed; Unknown and Failed disable the label so it renders greyed.
        switch (state)
        {
          case VerificationState.Unknown:
            verificationLabels[index].Visible = true;
            verificationLabels[index].Enabled = false;
						RowStyles[index] = new RowStyle(SizeType.Absolute, DefaultRowHeight);
						verificationLabels[index].Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold); 
            verificationPictureBoxes[index].Image = null;
            break;
          case VerificationState.InProgress:
            verificationLabels[index].Visible = true;
            verificationLabels[index].Enabled = true;
						RowStyles[index] = new RowStyle(SizeType.Absolute, DefaultRowHeight);
						verificationLabels[index].Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold); 
            // Refresh repaints the picture at once instead of waiting for the next paint cycle.
            verificationPictureBoxes[index].Image = GetImageWithActualResolution(Resources.progress);
            verificationPictureBoxes[index].Refresh();
            break;
          case VerificationState.Verified:
            verificationLabels[index].Visible = true;
            verificationLabels[index].Enabled = true;
						RowStyles[index] = new RowStyle(SizeType.Absolute, DefaultRowHeight);
						verificationLabels[index].Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold);
            verificationPictureBoxes[index].Image = GetImageWithActualResolution(Resources.done);
            verificationPictureBoxes[index].Refresh();
            break;
          case VerificationState.Failed:
            verificationLabels[index].Visible = true;
            verificationLabels[index].Enabled = false;
						RowStyles[index] = new RowStyle(SizeType.Absolute, DefaultRowHeight);
						verificationLabels[index].Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold); 
            verificationPictureBoxes[index].Image = GetImageWithActualResolution(Resources.failed);
            verificationPictureBoxes[index].Refresh();
            break;
          case VerificationState.Info:
            verificationLabels[index].Visible = true;
            verificationLabels[index].Enabled = true;
						// AutoSize lets the row grow to fit longer info text; the regular font
						// sets it apart from step labels.
						RowStyles[index] = new RowStyle(SizeType.AutoSize);
						verificationLabels[index].Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular); 
            verificationPictureBoxes[index].Image = null;
            break;
          // Hidden hides only the label and clears the picture; the row keeps its current style.
          case VerificationState.Hidden:
            verificationLabels[index].Visible = false;
            verificationLabels[index].Enabled = true;
            verificationPictureBoxes[index].Image = null;
            break;
        }
      }
      verificationData.State[index] = state;
    }

    
    public void SetText(int index, String text)
    {
      if (verificationData == null || verificationData.Text.IsNullOrEmpty() ||
        verificationData.Text.Count <= index)
        return;

      // The label is updated only when a control exists at that index; the data always takes the
      // text.
      if (verificationLabels.Count() > index)
        verificationLabels[index].Text = text;
      verificationData.Text[index] = text;
    }

    public void SetText(List<String> text)
    {
      if (text.IsNullOrEmpty())
        return;

      // Entries beyond the data's count are ignored by the per-index SetText.
      for (int p = 0, count = text.Count; p < count; p++)
      {
        SetText(p, text[p]);
      }
    }
    
    //Private members
    private PictureBox CreatePictureBox()
    {
      PictureBox pictureBox = new PictureBox();       
      // AutoSize fits the box to whatever image SetState assigns.
      pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
      pictureBox.Anchor = AnchorStyles.Left;
      return pictureBox;
    }
    
    private Label CreateLabel(String text)
    {
      Label label = new Label();
      label.AutoSize = true;
      label.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold);
      label.Text = text;
      label.Anchor = AnchorStyles.Left;      
      return label;
    }

    private Image GetImageWithActualResolution(Image srcImg)
    {
      // Creates a bitmap sized by the X and Y DPI factors, e.g. a 16x16 image at factor 1.5 gives
      // 24x24, and draws the source at its top-left corner.
      int destWidth = (int)(srcImg.Width * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_X));
      int destHeight = (int)(srcImg.Height * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
      Bitmap destImage = new Bitmap(destWidth, destHeight);
      Graphics gr = Graphics.FromImage(destImage);
      gr.DrawImage(srcImg, 0, 0);
      return destImage;
    }

    private void SetColumns()
    {
			ColumnCount = 2;
			ColumnStyles.Clear();
			// In Percent mode the widths are relative, so the constructor's DPI scaling keeps the
			// default 75:25 proportion; with AbsoluteWidth they are pixels.
			ColumnStyles.Add(new ColumnStyle(AbsoluteWidth ? SizeType.Absolute : SizeType.Percent, ColumnWidthLabel));
			ColumnStyles.Add(new ColumnStyle(AbsoluteWidth ? SizeType.Absolute : SizeType.Percent, ColumnWidthPicture));
    }
    
    //Public classes
    public class VerificationData
    {
      private VerificationData() : base() { }
      /// <summary>
      /// Prefills every slot with empty text and Unknown, so indexes 0 to capacity-1 are valid at
      /// once.
      /// </summary>
      public VerificationData(int capacity) : base()
      {
        Text = new List<String>(capacity);
        State = new List<VerificationState>(capacity);
        
        for (int p = 0; p < capacity; p++)
        {
          Text.Add(String.Empty);
          State.Add(VerificationState.Unknown);
        }
      }
      
      public List<String> Text { get; set; }
      public List<VerificationState> State { get; set; }
    }
  }
}
