/*
 * A WPF control that edits the 24 hourly values of `ds` as whole percents, one text box per hour.
 * The constructor builds each box and binds its text to a slot in `Percent`, where
 * `PercentValidationRule` checks it. It also attaches a per-hour handler that writes the typed
 * value, divided by 100 and clamped to 0–1, straight into `ds`. `refresh` copies `ds` back into
 * the boxes, so `ds` must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EnergyAnalysis.Dialogs.RevitTransferObjects;

namespace DayEasy
{
    public partial class easyDayUsage : UserControl
    {
        public DaySchedule ds;

        /// <summary>
        /// Holds the boxes in hour order, 0 to 23; `refresh` indexes it directly, so it depends on
        /// the constructor having added all 24.
        /// </summary>
        private readonly List<TextBox> textboxs = new List<TextBox>();
        /// <summary>
        /// Acts only as the binding source for the boxes, with one slot per hour, each starting at
        /// 0; `ds` is never read from or written to it.
        /// </summary>
        private readonly List<int> Percent = new List<int>();

        private PercentValidationRule percentValidationRule = new PercentValidationRule();

        /// <summary>
        /// Turns each fraction into a whole percent; for example, 0.5 becomes "50". Each assignment
        /// also fires that box's TextChanged handler, which writes the rounded value back, so 0.333
        /// becomes "33" and leaves `ds[i]` at 0.33.
        /// </summary>
        public void refresh()
        {
            for(int i = 0; i < 24; i++)
            {
                textboxs[i].Text = Convert.ToInt32(ds[i] * 100).ToString();
            }
        }
        /// <summary>
        /// Remembers which hour a box belongs to, so one shared handler method can update the right
        /// slot of `ds` for each of the 24 boxes.
        /// </summary>
        private class IndexedValueChangeEvent
        {
            public readonly int hour;

            public readonly easyDayUsage parent;
            public IndexedValueChangeEvent(int hour, easyDayUsage parent)
            {
                this.hour = hour;
                this.parent = parent;
            }
            public void Text_ValueChanged(object sender, TextChangedEventArgs e)
            {
                // Typing before `ds` is set changes only the box and the bound `Percent` slot.
                if (parent.ds != null)
                {
                    try
                    {
                        
                        var tb = (TextBox)sender;
                        // Parses the text as a percent, divides it by 100 and clamps the result to
                        // 0–1: "150" stores 1.0 and "-5" stores 0.0. Empty or non-numeric text
                        // throws FormatException and too-large digits throw OverflowException;
                        // both are ignored, so `ds[hour]` keeps its last value. This runs whether
                        // or not the validation rule rejected the text.
                        parent.ds[hour] = Math.Max(0.0, Math.Min(int.Parse(tb.Text) / 100.0, 1.0));
                    }
                    catch (FormatException)
                    {}
                    catch (OverflowException)
                    {}
                }
            }
        }
        /// <summary>
        /// Marks a binding error when the text is not an integer from 0 to 100, for example "101"
        /// or "abc". It only affects whether the binding updates `Percent`.
        /// </summary>
        public class PercentValidationRule : ValidationRule
        {
            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                try
                {
                    int percentValue = 0;

                    // Check if the value is an integer
                    
                    percentValue = int.Parse((string)value);

                    // Check if the value is between 0-100
                    if ((percentValue < 0) || (percentValue > 100))
                    {
                        return new ValidationResult(false, "Enter a valid percent");
                    }
                }
                catch (Exception ex) when ((ex is FormatException) || (ex is OverflowException))
                {
                    return new ValidationResult(false, "Illegal characters or " + ex.Message);
                }
                return ValidationResult.ValidResult;
            }
        }

        public easyDayUsage()
        {
            InitializeComponent();
            for (var i = 0; i < 24; i++)
            {
                var tb = new TextBox {TextAlignment = TextAlignment.Right};
                tb.Name = "HourTextBox" + i.ToString();
                // Each box gets its own handler object, which carries its hour index `i`.
                tb.TextChanged += new IndexedValueChangeEvent(i, this).Text_ValueChanged;
                this.Percent.Add(0);
                // The path "[i]" binds to element `i` of the `Percent` list; because of the
                // PropertyChanged trigger, each keystroke is validated and pushed to the list.
                tb.SetBinding(TextBox.TextProperty, new Binding("["+ i.ToString() +"]") { Source = this.Percent, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                Binding b = BindingOperations.GetBinding(tb, TextBox.TextProperty);
                // One shared rule instance serves all 24 bindings; the rule keeps no state.
                b.ValidationRules.Add(percentValidationRule);
                this.textboxs.Add(tb);
                // Hour `i` goes to grid row `i + 1`, so hour 0 is on row 1, and to column 1; the
                // `grid` from the XAML needs enough rows and columns for this.
                Grid.SetRow(tb, i + 1);
                Grid.SetColumn(tb, 1);
                this.grid.Children.Add(tb);
            }
        }
    }
}
