/*
 * Shows a selector tree item in WPF bindings when it has no parent and hides it otherwise. Answers
 * live in one static cache shared by all converter instances and locked on each access, so
 * ClearCache must follow any change of an item's Parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dynamo.Translation.Wpf
{
    /// <summary>
    /// Visible for a top item of the selector tree (one without a parent), collapsed otherwise. The
    /// answers are kept per item until ClearCache.
    /// </summary>
    public class IsTopNodeToVisibilityConverter : IValueConverter
    {
        private static readonly Dictionary<SelectorNode, bool> cache = new Dictionary<SelectorNode, bool>();

        public static void ClearCache()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not a SelectorNode is Collapsed and never cached.
            if (value is not SelectorNode node)
            {
                return Visibility.Collapsed;
            }

            bool isTop;
            lock (cache)
            {
                if (!cache.TryGetValue(node, out isTop))
                {
                    // Only the first request per item reads Parent; an item cached as top and
                    // later given a parent through AddChildNode stays Visible until ClearCache.
                    cache[node] = isTop = node.Parent is null;
                }
            }
            return isTop ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way.
            throw new NotSupportedException();
        }
    }
}
