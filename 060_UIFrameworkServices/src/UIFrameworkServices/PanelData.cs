/*
 * Name and id pair for a panel, with a member-style equality check over both values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

public sealed class PanelData
{
    private string m_Name;

    private long m_Id;

    public string PanelName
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

    public long PanelId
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
    /// Ids are compared first and names only when ids match, using ordinal, case-sensitive string
    /// equality; two null names count as equal.
    /// </summary>
    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public bool op_Equality(PanelData other)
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
