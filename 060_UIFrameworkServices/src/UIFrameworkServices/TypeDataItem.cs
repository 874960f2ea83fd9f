/*
 * Plain name and long id pair for one type entry, with direct field access and no validation.
 */
namespace UIFrameworkServices;

public class TypeDataItem
{
    private string m_name;

    private long m_id;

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

    public long Id
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }
}
