/*
 * Forwards assert control to the native assert proxy: it chooses where asserts go, ignores one
 * file and line, and clears the ignore list.
 */
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.DevUtilities
{
  public class AssertProxy
  {
    public enum eOperationMode
    {
      kAssertDisabled = 0,
      kAssertToVSOutput = 1,
      kAssertToExtHandler = 2
    }

    public static unsafe void SetOperationMode(eOperationMode op)
    {
      // The cast relies on both enums using the same numeric values, 0, 1 and 2.
      NativeModule.SetAssertOperationMode(NativeModule.GetAssertProxy(), (AstAssertImpl.eOperationMode)op);
    }

    public static void IgnoreError(string strFile, uint nLine)
    {
      // The path is copied into unmanaged UTF-16 memory and is handed to NativeModule.DeleteString
      // once the native call returns.
      System.IntPtr intPtrFile = Marshal.StringToHGlobalUni(strFile);
      unsafe
      {
        char *pStr = (char *)intPtrFile.ToPointer();
        NativeModule.IgnoreAssertError(NativeModule.GetAssertProxy(), pStr, nLine);
        NativeModule.DeleteString((void*)pStr);
      }
    }

    public static unsafe void ResetIgnored()
    {
      NativeModule.ResetIgnoredAsserts(NativeModule.GetAssertProxy());
    }

    private static unsafe AssertNative2MgdProxy* m_spProxy = null;
  };
}
