/*
 * Calls a COM IDispatch object, such as a JavaScript function handed over by WebView2, as a method
 * with positional arguments. Invoke marshals the managed arguments into a native VARIANT array,
 * calls the object's default member and frees the array afterwards. Objects that do not implement
 * IDispatch are skipped without error.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System;
using DISPPARAMS = System.Runtime.InteropServices.ComTypes.DISPPARAMS;
using EXCEPINFO = System.Runtime.InteropServices.ComTypes.EXCEPINFO;

namespace ModelBrowser.WebView2;

public static class JavaScriptCallbackHelper
{
  private static readonly int LOCALE_USER_DEFAULT = 1024;
  /// <summary>
  /// Byte stride between consecutive VARIANT slots in the argument buffer; 24 bytes is the VARIANT
  /// size in a 64-bit process.
  /// </summary>
  private static readonly int NativeVariantSize = 24;
  /// <summary>
  /// Dispatch ID 0 selects the object's default member, which for a JavaScript function is a call
  /// to the function itself.
  /// </summary>
  private static readonly int DISPID_VALUE = 0x00000000;
  private static readonly Guid IID_NULL = Guid.Empty;

  // IDispatch Interface
  [ComImport]
  [Guid("00020400-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  interface IDispatch
  {
    int GetTypeInfoCount(out int typeInfoCount);

    int GetTypeInfo([MarshalAs(UnmanagedType.U4)] int info, [MarshalAs(UnmanagedType.U4)] int lcid, out ITypeInfo typeInfo);

    int GetIDsOfNames(ref Guid iid, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names, int nameCount, int lcid, [MarshalAs(UnmanagedType.LPArray)] int[] dispId);

    int Invoke(int dispId, ref Guid iid, int lcid, System.Int16 flags, ref DISPPARAMS pDispParams, out object result, ref EXCEPINFO pExcepInfo, out uint err);
  }

  // DISPPARAMS.wFlags (same as IDispatch.invoke.flags)
  enum InvokeFlags : System.Int16
  {
    /// <summary>
    /// Only DISPATCH_METHOD is passed anywhere in this helper.
    /// </summary>
    DISPATCH_METHOD = 1,
    DISPATCH_PROPERTYGET = 1 << 1,
    DISPATCH_PROPERTYPUT = 1 << 2,
    DISPATCH_PROPERTYPUTREF = 1 << 3
  }

  [DllImport("oleaut32.dll", SetLastError = false)]
  static extern int VariantClear(System.IntPtr pVArg);

  public static bool ImplementsIDispatch(object obj) => obj is IDispatch;

  public static void Invoke(this object target, params object[] args)
  {
    if (!ImplementsIDispatch(target)) return;

    var dispatch = (IDispatch)target;
    IntPtr buffer = IntPtr.Zero;
    // A null or empty args array means zero arguments, so no buffer is allocated and rgvarg stays
    // null.
    int arguments = args?.Length ?? 0;

    try
    {
      if (arguments > 0)
      {
        buffer = Marshal.AllocCoTaskMem(NativeVariantSize * arguments);
        // Arguments are stored last-first: for ("a", "b", "c"), slot 0 holds "c" and slot 2 holds
        // "a".
        for (int i = 0; i < arguments; i++)
        {
          // COM methods take their parameters in reverse order.
          object argument = args[args.Length - 1 - i];
          Marshal.GetNativeVariantForObject(argument, buffer + (i * NativeVariantSize));
        }
      }
      var dispParams = new DISPPARAMS()
      {
        cArgs = arguments,
        rgvarg = buffer,
        cNamedArgs = 0,
        rgdispidNamedArgs = IntPtr.Zero
      };

      var exceptInfo = new EXCEPINFO();
      var iid = IID_NULL;

      // The call's result and error-argument index are discarded.
      dispatch.Invoke(
        DISPID_VALUE,
        ref iid,
        LOCALE_USER_DEFAULT,
        (System.Int16)InvokeFlags.DISPATCH_METHOD,
        ref dispParams,
        out _,
        ref exceptInfo,
        out _);
    }
    catch (Exception ex)
    {
      // Failures are logged to the journal and not rethrown.
      UIFrameworkServices.JournalService.outputComment(string.Format("Exception in JavaScriptCallbackHelper::invoke: {0}", ex.Message));

    }
    finally
    {
      // Each VARIANT is cleared before the buffer is freed, releasing the strings and object
      // references that marshalling created.
      if (buffer != IntPtr.Zero)
      {
        for (int i = 0; i < arguments; i++)
        {
          VariantClear(buffer + i * NativeVariantSize);
        }
        Marshal.FreeCoTaskMem(buffer);
      }
    }
  }
}
