/*
 * A combo box that mixes ordinary items with separator rows of sixteen dash characters, and
 * shortens long items to fit the drop-down width. AddItem and AddSeparator append to Items.
 * separatorList records the raw positions of separators, while originalValues keeps the full text
 * of ordinary items only. The overridden SelectedIndex converts between raw positions and
 * item-only positions, so callers and the tooltip lookup never count separators. Clear empties all
 * three lists together so those positions stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel;

namespace ResultsExplorer.Controls
{
   public class SeparatorComboBox : ComboBox
   {
     /// <summary>
     /// Lets the owner reformat tooltip text; it receives the item-only index and the untruncated
     /// text.
     /// </summary>
     public delegate string GetFormattedToolTipValueHandler(int index, string text);

     public const string SeparatorString = @"—";
     public const string ShortenerString = "...";

     [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
     public int SeparatorWidth { get; set; }

     [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
     public int SeparatorMargin { get; set; }

     [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
     public bool AutoAdjustItemHeight { get; set; }

     [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
     public DashStyle SeparatorStyle { get; set; }

     [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
     public Color SeparatorColor { get; set; }

     [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
     public ToolTip ToolTipInfo { get; set; }

     public GetFormattedToolTipValueHandler FormattedToolTipText = null;

       //Instance variables

     List<int> separatorList = new List<int>();
     List<String> originalValues = new List<String>();

     //Constructor
     public SeparatorComboBox()
     {
       ToolTipInfo = null;
     }

     public void InitSeparatorMode()
     {
         DrawMode = DrawMode.Normal;
         AutoAdjustItemHeight = true;
         SeparatorColor = System.Drawing.SystemColors.ControlText;
         SeparatorMargin = 1;
         SeparatorStyle = DashStyle.Solid;
         SeparatorWidth = 1;
     }

     new public void Clear()
     {
         Items.Clear();
         originalValues.Clear();
         separatorList.Clear();
     }

     protected override void OnSelectedIndexChanged(EventArgs e)
     {
        // A separator can't stay selected: stepping the raw index back one moves to the row above,
        // which raises this event again for that row.
        if (separatorList != null && separatorList.Contains(base.SelectedIndex))
         {
            base.SelectedIndex--;
         }
         else
         {
           base.OnSelectedIndexChanged(e);
         }

        // originalValues is indexed by item-only position, so the overridden SelectedIndex is used
        // here to find the full text.
        if (ToolTipInfo != null && SelectedIndex >= 0 && SelectedIndex < originalValues.Count)
        {
          string text = originalValues[SelectedIndex];
          if (FormattedToolTipText != null)
          {
            text = FormattedToolTipText(SelectedIndex, text);
          }
          ToolTipInfo.SetToolTip(this, text);
        }
     }

     public override int SelectedIndex
     {
        get
        {
           // Counts separators above the raw selection, e.g. a separator at raw 2 and a raw
           // selection of 4 give 4 - 1 = 3.
           int offset = 0;
           if (separatorList != null)
            foreach (int index in separatorList)
            {
               if (index < base.SelectedIndex)
                  offset++;
            }

           return (base.SelectedIndex - offset);
        }
         set
         {
             // Walks the separators in insertion order, which is ascending because they are only
             // appended. Each separator at or before the shifted target pushes it down one. E.g.
             // with a separator at raw 2, value 2 becomes raw 3 and value 1 stays raw 1.
             int offset = 0;
             if (separatorList != null)
             foreach (int index in separatorList)
             {
                 if (index <= value + offset)
                     offset++;
             }

             base.SelectedIndex = value + offset;
         }
     }

     public object SelectedItem
     {
         get
         {
             if (Items != null && base.SelectedIndex >= 0 && Items.Count > base.SelectedIndex)
             {
                 return Items[base.SelectedIndex];
             }

             return null;
         }
     }

     public void AddSeparator()
     {
         // Builds the separator from the first character of SeparatorString; its raw position is
         // recorded so a selection can step off it.
         string separator = new string(SeparatorString[0], 16);
         Items.Add(separator);
         separatorList.Add(Items.Count - 1);
     }

     public void AddItem(String item)
     {
       // Null becomes empty, so originalValues and the measuring below always get a string.
       if (String.IsNullOrEmpty(item)) item = String.Empty;
       
       // Add to original, non truncated values
       originalValues.Add(item);

       // Truncate item string to fit SeparatorComboBox size
       Size itemSize = TextRenderer.MeasureText(item, this.Font);
       int maxWidth = DropDownWidth - 16;
       int dif = 0;
       if (itemSize.Width > maxWidth)
       {
         //Take the 3 points size into account for the first approximation
         int pointsWidth = TextRenderer.MeasureText(ShortenerString, this.Font).Width;
         // The first guess cuts the share of characters by which the text is too wide. E.g.
         // maxWidth 166, a 16-pixel shortener and a 300-pixel, 40-character item give ratio
         // 150/300 = 0.5 and dif = 20 - 1 = 19, so 21 characters remain.
         double ratio = ((double)(maxWidth - pointsWidth) / (double)itemSize.Width);
         dif = (int)(item.Length * (1 - ratio)) - 1;
         string newItem = String.Empty;
         do
         {
           // Clamped to 0..Length, so a negative or oversized dif cannot make Substring throw.
           item = item.Substring(0, item.Length - Math.Max(0, Math.Min(dif, item.Length)));
           // When trying to fit the size we always use dif = 1 after the first iteration,
           // because we previously approximated dif to the original string (e.g. a name with 10 chars)
           dif = 1;
           newItem = item + ShortenerString;
           itemSize = TextRenderer.MeasureText(newItem, this.Font);          
         }
         while (itemSize.Width > maxWidth && item.Length > 0);

         // If every character was cut, the item becomes just the shortener.
         item = newItem;
       }

       Items.Add(item);
     }

     protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
     {
       base.OnDrawItem(e);
     }

     protected override void OnMeasureItem(System.Windows.Forms.MeasureItemEventArgs e)
     {
       if (AutoAdjustItemHeight)
       {
           // Adds the separator line width to each measured row height.
           e.ItemHeight += SeparatorWidth;
       }
      
       base.OnMeasureItem(e);
     }
   }
}
