/*
 * Fixed 24-byte native layout with one named long field; Reset passes the struct's address to
 * Module1.ckr.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Native.Layouts;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct TransactionIdentity
{
    private long _m_app;

    [SpecialName]
    public unsafe static void Reset(TransactionIdentity* instance)
    {
        Module1.ckr(instance);
    }
}
