/*
 * Holds a native-sized handle given at construction; the Parent property lets callers replace it
 * later without any checks.
 */
namespace UIFrameworkServices;

public class FilterTreeControlParentService
{
    private nint m_parent;

    public nint Parent
    {
        get
        {
            return m_parent;
        }
        set
        {
            m_parent = value;
        }
    }

    public FilterTreeControlParentService(nint parent)
    {
        m_parent = parent;
    }
}
