/*
 * Element name and id for one recent item, exposed under the sElemName and nElemId properties,
 * with an equality check over both.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

public sealed class RecentItemData
{
    private string m_Name;

    private long m_Id;

    public string sElemName
    {
        get
        {
            return m_Name;
        }
        set
        {
            m_Name = value;
        }
    }

    public long nElemId
    {
        get
        {
            return m_Id;
        }
        set
        {
            m_Id = value;
        }
    }

    /// <summary>
    /// Returns true only when ids match and names are equal by ordinal, case-sensitive comparison;
    /// two null names count as equal.
    /// </summary>
    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public bool op_Equality(RecentItemData other)
    {
        if (other.m_Id == m_Id)
        {
            string name = m_Name;
            if (other.m_Name == name)
            {
                GC.KeepAlive(this);
                return true;
            }
        }

        return false;
    }
}
