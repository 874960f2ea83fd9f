/*
 * Sequential layout fixed at 128 bytes around one declared 8-byte field; ReleaseNative hands a
 * pointer to it to ModuleFunctions.ReleaseZoneVolume.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
public struct AstConnectionZoneVolume
{
    private long data;

    unsafe public static void ReleaseNative(AstConnectionZoneVolume* _this)
    {
        ModuleFunctions.ReleaseZoneVolume(_this);
    }
}
#pragma warning restore 1591
