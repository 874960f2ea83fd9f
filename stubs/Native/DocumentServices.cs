// Stand-in for the native core's document translation utility, entitlement service utilities and
// cloud project information, and the weak pointers the managed proxies hold to them.
internal struct TranslationUtility
{
    private long m_data0, m_data1;
}

internal struct EntitlementExternalServiceUtils
{
    private long m_data0, m_data1;
}

internal unsafe struct CloudProjectInfo
{
    private fixed byte m_data[80];
}

internal struct TranslationUtilityWeakPointer
{
    private ProxyLink m_link;
}

internal struct EntitlementUtilsWeakPointer
{
    private ProxyLink m_link;
}

internal struct CloudProjectInfoWeakPointer
{
    private ProxyLink m_link;
}
