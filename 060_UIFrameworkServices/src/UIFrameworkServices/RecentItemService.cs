/*
 * Base for recent-item services: subclasses must handle item clicks and may override retrieval,
 * the show-varies flag and the customization choice, while the base filters items by the shared
 * search text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

public abstract partial class RecentItemService : IDisposable
{
    public RecentServiceExtraData mExtraData;

    private int m_Index;

    private int m_maxRecentCount;

    public abstract Err itemClickedHandler(long itemId);

    /// <summary>
    /// The base returns null rather than an empty list; callers must handle that unless a subclass
    /// overrides it.
    /// </summary>
    public virtual List<RecentItemData> getAllItems()
    {
        return null;
    }

    public virtual RecentItemData getCurrentItem()
    {
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool showVaries()
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool useCustomizedRecentItems()
    {
        return false;
    }

    /// <summary>
    /// A null item fails; otherwise only the item's name is tested, and a blank name passes just
    /// when the current search text is also blank.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool satisfySearch(RecentItemData item)
    {
        int result;
        if (item != null && TypeSearchTexts.satisfySearch(item.sElemName, null))
        {
            result = 1;
            GC.KeepAlive(this);
            return (byte)result != 0;
        }

        result = 0;
        GC.KeepAlive(this);
        return (byte)result != 0;
    }

    public virtual void initExtraData()
    {
        mExtraData = new RecentServiceExtraData();
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            releaseUnmanagedResources();
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Non-positive counts are ignored: with a stored maximum of 5, passing 0 or -3 keeps 5, while
    /// 8 replaces it.
    /// </summary>
    public void setMaxRecentCount(int count)
    {
        int maxRecentCount;
        if (count > 0)
        {
            maxRecentCount = count;
        }
        else
        {
            maxRecentCount = m_maxRecentCount;
        }

        m_maxRecentCount = maxRecentCount;
    }
}
