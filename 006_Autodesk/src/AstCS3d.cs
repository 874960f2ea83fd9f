/*
 * Fixed 136-byte blittable layout with one declared 8-byte field; ReleaseNative forwards a pointer
 * to it to ModuleFunctions.ReleaseCS3d.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 136)]
[UnsafeValueType]
[NativeCppClass]
internal struct AstCS3d
{
    private long data;

    unsafe public static void ReleaseNative(AstCS3d* _this)
    {
        ModuleFunctions.ReleaseCS3d(_this);
    }
}

#pragma warning restore 1591
