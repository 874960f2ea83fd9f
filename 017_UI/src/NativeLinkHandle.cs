/*
 * Eight-byte native handle whose static ReleaseLinkHandle passes its own address, cast to a
 * ProxyLink pointer, to Module1.noa.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeLinkHandle
{
    private long m_link;

    [SpecialName]
    public unsafe static void ReleaseLinkHandle(NativeLinkHandle* handle)
    {
        Module1.noa((ProxyLink*)handle);
    }
}
