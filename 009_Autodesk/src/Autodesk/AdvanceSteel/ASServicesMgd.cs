/*
 * Static bridge to the native module. ManagedString reads a native AstString's UTF-16 characters
 * into a managed string, InitializeManagedComponents starts components natively, and
 * UninitializeManagedComponents stops them through the settings handler singleton.
 */
using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel
{
	public class ASServicesMgd
	{
    private ASServicesMgd()
    {

    } 

    unsafe public static string ManagedString(AstString* strToConvert)
    {
      System.IntPtr intPtr = (System.IntPtr)(void*)NativeModule.GetAstStringChars(strToConvert);
      return Marshal.PtrToStringUni(intPtr);
    }

    public static void InitializeManagedComponents()
    {
      NativeModule.InitializeManagedComponents();
    }

    public static void UninitializeManagedComponents()
    {
      Autodesk.AdvanceSteel.ASSettings.ASSettingsHandler.Instance.UninitializeComponents();
    }
  }
}
