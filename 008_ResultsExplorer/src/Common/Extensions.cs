using System;
using System.Collections;

/// <summary>
/// Whether a GUID is empty.
/// </summary>
internal static class GuidExtensions
{
    public static bool IsNullOrEmpty(this Guid guid)
    {
        return guid == Guid.Empty;
    }
}

/// <summary>
/// Whether a list, dictionary, array, queue or column collection is missing or holds nothing.
/// </summary>
internal static class CollectionExtensions
{
    public static bool IsNullOrEmpty(this ICollection collection)
    {
        return collection == null || collection.Count == 0;
    }
}
