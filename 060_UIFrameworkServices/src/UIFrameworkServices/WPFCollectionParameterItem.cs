/*
 * One item of a parameter collection for WPF display: a boxed value, its text, and a lazily cached
 * group name and show-image flag read from optional nested parameters. Equality depends on the
 * value alone; Dispose releases the nested lookup, while severNestedConnections only passes a
 * sever request to it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UIFrameworkServices;

public class WPFCollectionParameterItem : IEquatable<WPFCollectionParameterItem>, IDisposable
{
    private string m_text;

    /// <summary>
    /// Boxed so the item can hold any value type; the constructor stores a long.
    /// </summary>
    private ValueType m_value;

    private NestedParameterLookUp m_nestedParams;

    private string m_groupName;

    /// <summary>
    /// Boxed bool, where null means the flag has not been worked out yet.
    /// </summary>
    private ValueType m_showImage;

    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            m_text = value;
        }
    }

    public ValueType Value
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
        }
    }

    public string GroupName
    {
        get
        {
            // Null marks the name as not yet read; without nested parameters it becomes an empty
            // string, which is cached. If the nested lookup returns null text, the next call reads
            // it again.
            if (m_groupName == null)
            {
                NestedParameterLookUp nestedParams = m_nestedParams;
                if (nestedParams != null)
                {
                    NestedParameterLookUp nestedParameterLookUp = nestedParams;
                    m_groupName = nestedParameterLookUp["GROUPNAME_PARAM"].Text;
                }
                else
                {
                    m_groupName = string.Empty;
                }
            }

            return m_groupName;
        }
    }

    public bool ShowImage
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            if (m_showImage == null)
            {
                bool showImage;
                if (m_nestedParams != null)
                {
                    ValueType integerValue = m_nestedParams["SHOW_ICON_PARAM"].IntegerValue;
                    if (integerValue != null)
                    {
                        // Only an integer value of exactly 1 shows the image; a missing value or
                        // any other number does not, and the result is cached in m_showImage.
                        showImage = (int)integerValue == 1;
                    }
                    else
                    {
                        showImage = false;
                    }

                    m_showImage = (showImage ? true : false);
                }
                else
                {
                    m_showImage = false;
                }
            }

            return (bool)m_showImage;
        }
    }

    /// <summary>
    /// Each read returns a new, empty BitmapImage.
    /// </summary>
    public ImageSource Image => new BitmapImage();

    public WPFCollectionParameterItem(long value)
    {
        m_nestedParams = null;
        m_groupName = null;
        m_showImage = null;
        m_value = value;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            releaseUnmanagedResources();
        }
        else
        {
            cleanUpUnmanaged();
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    private void releaseUnmanagedResources()
    {
        NestedParameterLookUp nestedParams = m_nestedParams;
        if (nestedParams != null)
        {
            nestedParams.Dispose();
            m_nestedParams = null;
        }
    }

    private void cleanUpUnmanaged()
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Equals(WPFCollectionParameterItem other)
    {
        // Compares the boxed values with object.Equals, so both must box the same type: a long 5
        // and an int 5 are not equal.
        return other != null && object.Equals(m_value, other.m_value);
    }

    public void severNestedConnections()
    {
        NestedParameterLookUp nestedParams = m_nestedParams;
        nestedParams?.severConnections();
    }
}
