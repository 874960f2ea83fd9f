// Stand-in for the native core's weak link (ProxyLink) and for the base of the native objects such a
// link may point at (ReferenceableClass). The link holds the target's address; Native.NativeHeap
// clears it when the target is freed.
internal unsafe struct ProxyLink
{
    internal void* m_target;
}

internal struct ReferenceableClass
{
}
