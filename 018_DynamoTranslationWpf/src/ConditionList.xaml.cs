/*
 * Lets the user build a list of filter conditions from a property, a comparison operator and a
 * value, and reports each single add or remove through ConditionChanged. SetData supplies the map
 * of properties to their known values that fills both combo boxes, and picking a property refills
 * the value box. UpdateConditionList replaces the shown list with one supplied from outside.
 * SetData must run before any property selection, because the value lookup indexes that map by the
 * current property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dynamo.Proxy;
using Dynamo.Translation.Base;
using Condition = Dynamo.Translation.Base.Condition;

namespace Dynamo.Translation.Wpf
{
    /// <summary>
    /// Carries the conditions added and removed in one change; this control always sends one of the
    /// two sides empty.
    /// </summary>
    public class ConditionChangedEventArgs : EventArgs
    {
        internal ConditionChangedEventArgs(IEnumerable<Condition> added, IEnumerable<Condition> removed)
        {
            Added = added;
            Removed = removed;
        }

        public IEnumerable<Condition> Added { get; private set; }
        public IEnumerable<Condition> Removed { get; private set; }
    }

    public partial class ConditionList : UserControl
    {
        /// <summary>
        /// A plain delegate field rather than an event; the invocations use ?. so having no
        /// subscriber is fine.
        /// </summary>
        public ConditionChangedEventHandler ConditionChanged;

        /// <summary>
        /// PropertyName.None means no property is chosen, and adding is refused while it holds.
        /// </summary>
        private PropertyName currentProperty;
        private IDictionary<PropertyName, IEnumerable<string>> data;
        private List<Condition> conditions;

        public ConditionList()
        {
            InitializeComponent();

            propertyNameComboBox.SelectionChanged += OnPropertyNameChanged;
            comparisonOperatorComboBox.ItemsSource = Condition.OperatorStrings;
            comparisonOperatorComboBox.SelectedIndex = 0;

            conditions = new List<Condition>();
            conditionListView.ItemsSource = conditions;
        }

        internal void SetData(IDictionary<PropertyName, IEnumerable<string>> data)
        {
            // A kept property that the new map lacks is dropped, so the position lookup below only
            // runs for a key that exists.
            if (currentProperty != PropertyName.None && !data.ContainsKey(currentProperty))
            {
                currentProperty = PropertyName.None;
            }

            this.data = data;
            
            if (currentProperty == PropertyName.None)
            {
                propertyNameComboBox.SelectedIndex = 0;
            }

            // Combo items follow the dictionary's key order, which the IndexOf below relies on to
            // restore the selection, e.g. keys None, A, B with B current gives index 2.
            propertyNameComboBox.ItemsSource = data.Select(p => p.Key);

            if (currentProperty != PropertyName.None)
            {
                int index = data.Keys.ToList().IndexOf(currentProperty);
                propertyNameComboBox.SelectedIndex = index;
            }

            UpdatePropertyValueComboBox();
        }

        internal void UpdateConditionList(IEnumerable<Condition> conditionList)
        {
            conditions = conditionList.ToList();
            conditionListView.ItemsSource = conditions;
        }

        private void UpdatePropertyValueComboBox()
        {
            // Values are sorted, and each carries a flag that is true for every item when the
            // property is MarkElevation and false otherwise.
            propertyValueComboBox.ItemsSource = data[currentProperty].OrderBy(x => x).Select(
                x => new Tuple<string, bool>(x, currentProperty == PropertyName.MarkElevation));
        }

        public void OnRemoveButtonClicked(object sender, MouseButtonEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;
            // Finds the list row that holds the clicked element and takes its Condition from the
            // row's DataContext.
            ListViewItem parent = ItemsControl.ContainerFromElement(conditionListView, source) as ListViewItem;
            Condition selectedCondition = (Condition)parent.DataContext;

            // Contains uses Condition's equality; an unknown condition raises no event.
            if (!conditions.Contains(selectedCondition))
            {
                return;
            }

            conditions.Remove(selectedCondition);

            ConditionChanged?.Invoke(this, new ConditionChangedEventArgs(new Condition[0], new Condition[1] { selectedCondition } ));
        }

        private void OnAddButtonClick(object sender, RoutedEventArgs e)
        {
            if (currentProperty == PropertyName.None)
            {
                return;
            }

            if (propertyValueComboBox.SelectedIndex < 0)
            {
                return;
            }

            Tuple<string, bool> selectedItem = propertyValueComboBox.SelectedItem as Tuple<string, bool>;

            // The operator is the combo's position cast to ComparisonOperator, so
            // Condition.OperatorStrings must list operators in the enum's value order.
            Condition condition = new Condition((PropertyName)propertyNameComboBox.SelectedItem,
                (ComparisonOperator)comparisonOperatorComboBox.SelectedIndex, selectedItem.Item1.ToString());

            // An equal condition already in the list is silently ignored.
            if (conditions.Contains(condition))
            {
                return;
            }

            // A plain List sends no change notice, so the list view shows the entry once
            // UpdateConditionList resets its ItemsSource.
            conditions.Add(condition);

            ConditionChanged?.Invoke(this, new ConditionChangedEventArgs(new Condition[1] { condition }, new Condition[0]));
        }

        private void OnPropertyNameChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes only the first newly selected item.
            currentProperty = (PropertyName)e.AddedItems[0];
            UpdatePropertyValueComboBox();
        }
    }
}
