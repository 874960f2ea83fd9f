/*
 * Reports failure mode for the current desktop document: false when there is no document,
 * otherwise whatever Module1.cmk returns for it.
 */
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

public class RbsRecentPanelsService
{
    private static long m_sysId = -1L;

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool isInFailureMode()
    {
        ADocument* ptr = Module1.desktopGetADocument();
        if (ptr != null && Module1.cmk(ptr))
        {
            return true;
        }

        return false;
    }
}
