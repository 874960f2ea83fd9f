/*
 * Native class marker exposing a static Assign over two NativeRef pointers.
 */
using System.Runtime.CompilerServices;

namespace Native.Layouts;

[NativeCppClass]
internal struct NativeRef
{
    [SpecialName]
    public unsafe static void Assign(NativeRef* instance, NativeRef* other)
    {
    }
}
