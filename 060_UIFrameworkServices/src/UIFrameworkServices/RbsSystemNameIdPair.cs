/*
 * Plain holder pairing a name and an icon name with a long id; every property is a direct field
 * read or write without checks.
 */
namespace UIFrameworkServices;

public sealed class RbsSystemNameIdPair
{
    private string m_Name;

    private string m_IconName;

    private long m_Id;

    public string Name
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

    public string IconName
    {
        get
        {
            return m_IconName;
        }
        set
        {
            m_IconName = value;
        }
    }

    public long Id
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
}
