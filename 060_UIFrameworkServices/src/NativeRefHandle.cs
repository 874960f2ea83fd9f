/*
 * Eight-byte native handle type whose AssignNative hands a target and a source handle to
 * Module1.bqc.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeRefHandle
{
    private long _m_value;

    [SpecialName]
    public unsafe static void AssignNative(NativeRefHandle* instance, NativeRefHandle* other)
    {
        // A null target is ignored; otherwise the target is zeroed before the call.
        if (instance != null)
        {
            *(long*)instance = 0L;
            Module1.bqc(instance, other);
        }
    }
}
