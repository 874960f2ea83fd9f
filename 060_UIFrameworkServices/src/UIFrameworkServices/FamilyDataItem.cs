/*
 * Plain holder for a family's name, its type entries and a tri-state flag; no property validates
 * or copies its value.
 */
using System.Collections.Generic;

namespace UIFrameworkServices;

public class FamilyDataItem
{
    private string m_name;

    /// <summary>
    /// Null until assigned; the setter stores the caller's list itself, so later changes to that
    /// list show through.
    /// </summary>
    private List<TypeDataItem> m_typeList;

    private bool? m_isNonSystemFamily;

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public List<TypeDataItem> TypeList
    {
        get
        {
            return m_typeList;
        }
        set
        {
            m_typeList = value;
        }
    }

    public bool? IsNonSystemFamily
    {
        get
        {
            return m_isNonSystemFamily;
        }
        set
        {
            m_isNonSystemFamily = value;
        }
    }
}
