// Stand-in for the native window types: the Win32 window handle (HWND__) and the MFC window
// class (CWnd) with the dialog-bar windows derived from it.
using System.Runtime.CompilerServices;

[NativeCppClass]
internal struct HWND__
{
    private int unused;
}

[NativeCppClass]
public struct CWnd
{
}

[NativeCppClass]
internal struct ADialogBar
{
}

[NativeCppClass]
internal struct ADialogBarWrapper
{
}

[NativeCppClass]
internal struct ViewFrameBarWrapper
{
}

[NativeCppClass]
internal struct ATableGridSection
{
}
