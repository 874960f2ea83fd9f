/*
 * Fixed 16-byte native layout with a long id; Release passes the struct's address unchanged to
 * Module1.cll.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Native.Layouts;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct ResourceId
{
    private long _m_nId;

    [SpecialName]
    public unsafe static void Release(ResourceId* instance)
    {
        Module1.cll(instance);
    }
}
