/*
 * Fixed 16-byte native layout holding an int id; Clear passes the struct's address unchanged to
 * Module1.ciy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Native.Layouts;

namespace Native.Layouts;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct DockablePaneId
{
    private int _m_id;

    [SpecialName]
    public unsafe static void Clear(DockablePaneId* instance)
    {
        Module1.ciy(instance);
    }
}
