/*
 * Sequential layout fixed at 128 bytes with one declared 8-byte field; ReleaseNative passes a
 * pointer to it to ModuleFunctions.ReleaseZoneNode.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
public struct AstConnectionZoneNode
{
    private long data;

    unsafe public static void ReleaseNative(AstConnectionZoneNode* _this)
    {
        ModuleFunctions.ReleaseZoneNode(_this);
    }
}

#pragma warning restore 1591
