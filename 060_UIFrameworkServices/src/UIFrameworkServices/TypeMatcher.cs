using System;
using System.Collections.Generic;

namespace UIFrameworkServices;

/// <summary>
/// satisfySearch calls Match on this type to test names against the current search text.
/// </summary>
public class TypeMatcher
{
    /// <summary>
    /// True when there is no search text, or when one of the names contains it (case-insensitive).
    /// </summary>
    public static bool Match(IList<string> names, string searchText)
    {
        if (string.IsNullOrWhiteSpace(searchText))
        {
            return true;
        }

        foreach (string name in names)
        {
            if (name.IndexOf(searchText.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return true;
            }
        }

        return false;
    }
}
