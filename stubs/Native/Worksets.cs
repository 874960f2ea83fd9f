// Stand-in for the native core's workset collector, workset filter and their iterators, and the weak
// pointers the managed proxies hold to them. The collector and the filter share their names with host
// API classes, so they live in namespace Native.
namespace Native
{
    internal unsafe struct FilteredWorksetCollector
    {
        private fixed byte m_data[56];
    }

    internal struct WorksetFilter
    {
        private long m_data;
    }
}

internal struct FilteredWorksetIdIterator
{
    private long m_data0, m_data1;
}

internal struct FilteredWorksetIterator
{
    private long m_data0, m_data1;
}

internal struct FilteredWorksetCollectorWeakPointer
{
    private ProxyLink m_link;
}

internal struct WorksetFilterWeakPointer
{
    private ProxyLink m_link;
}
