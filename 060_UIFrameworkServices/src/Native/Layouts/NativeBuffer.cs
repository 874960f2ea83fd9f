/*
 * Fixed 64-byte native layout with one named long field; Destroy reinterprets its address as a
 * NativeBufferHandle pointer for Module1.blg.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Native.Layouts;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct NativeBuffer
{
    private long _m_data;

    [SpecialName]
    public unsafe static void Destroy(NativeBuffer* instance)
    {
        Module1.blg((NativeBufferHandle*)instance);
    }
}
