/*
 * Keeps the current and previous type search text in static storage and tests names against the
 * current one.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UIFrameworkServices;

public class TypeSearchTexts
{
    private string m_searchText;

    private string m_prevSearchText;

    /// <summary>
    /// Shared by every caller; instances only carry snapshots taken by getSearchTexts.
    /// </summary>
    private static string SearchTextCache { get; set; }

    private static string PrevSearchTextCache { get; set; }

    public string SearchText
    {
        get
        {
            return m_searchText;
        }
        set
        {
            m_searchText = value;
        }
    }

    public string PrevSearchText
    {
        get
        {
            return m_prevSearchText;
        }
        set
        {
            m_prevSearchText = value;
        }
    }

    public static void clearSearchTexts()
    {
        PrevSearchTextCache = null;
        SearchTextCache = null;
    }

    /// <summary>
    /// Shifts the current text into the previous slot: setting "a" then "b" leaves previous "a" and
    /// current "b".
    /// </summary>
    public static void setSearchText(string searchText)
    {
        PrevSearchTextCache = SearchTextCache;
        SearchTextCache = searchText;
    }

    public static string getSearchText()
    {
        return getSearchTexts()?.m_searchText;
    }

    public static TypeSearchTexts getSearchTexts()
    {
        return new TypeSearchTexts
        {
            m_searchText = SearchTextCache,
            m_prevSearchText = PrevSearchTextCache
        };
    }

    /// <summary>
    /// Blank names are left out; a blank search text accepts anything, otherwise either name must
    /// contain the trimmed text ignoring case, so "Door" with search " oo " matches.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool satisfySearch(string familyName, string typeName)
    {
        IList<string> list = new List<string>();
        if (!string.IsNullOrWhiteSpace(familyName))
        {
            list.Add(familyName);
        }

        if (!string.IsNullOrWhiteSpace(typeName))
        {
            list.Add(typeName);
        }

        return TypeMatcher.Match(list, getSearchText());
    }
}
