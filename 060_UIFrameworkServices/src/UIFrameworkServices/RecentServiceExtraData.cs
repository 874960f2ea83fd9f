/*
 * Mutable holder for a single integer parameter id used as a service's extra data.
 */
namespace UIFrameworkServices;

public sealed class RecentServiceExtraData
{
    private int m_paramId;

    public int nParamId
    {
        get
        {
            return m_paramId;
        }
        set
        {
            m_paramId = value;
        }
    }
}
