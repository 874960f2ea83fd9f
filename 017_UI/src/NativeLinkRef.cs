/*
 * Eight-byte native reference whose ReleaseLinkRef passes its address, cast to a ProxyLink
 * pointer, to Module1.noa.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeLinkRef
{
    private long m_link;

    [SpecialName]
    public unsafe static void ReleaseLinkRef(NativeLinkRef* reference)
    {
        Module1.noa((ProxyLink*)reference);
    }
}
