// The native half of the module (the engine's C++ side, absent here): strings, the assert proxy,
// start-up of the managed components and the file-sync state, kept in this process.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.DevUtilities;

internal partial class NativeModule
{
    /// <summary>The assert settings held behind the native proxy.</summary>
    internal class AssertState
    {
        public AstAssertImpl.eOperationMode Mode = AstAssertImpl.eOperationMode.kAssertToVSOutput;
        public readonly HashSet<string> Ignored = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }

    internal static readonly AssertState Asserts = new AssertState();
    private static IntPtr s_assertProxy;
    internal static bool SyncInProgress;

    /// <summary>An AstString holds a pointer to its zero-terminated UTF-16 characters in its first field.</summary>
    internal static unsafe char* GetAstStringChars(AstString* str)
    {
        return str == null ? null : *(char**)str;
    }

    internal static void InitializeManagedComponents()
    {
        Autodesk.AdvanceSteel.ASSettings.ASSettingsHandler.Instance.InitializeComponents();
    }

    internal static unsafe AssertNative2MgdProxy* GetAssertProxy()
    {
        if (s_assertProxy == IntPtr.Zero)
            s_assertProxy = Marshal.AllocHGlobal(sizeof(AssertNative2MgdProxy));
        return (AssertNative2MgdProxy*)s_assertProxy;
    }

    internal static unsafe void SetAssertOperationMode(AssertNative2MgdProxy* proxy, AstAssertImpl.eOperationMode mode)
    {
        Asserts.Mode = mode;
    }

    internal static unsafe void IgnoreAssertError(AssertNative2MgdProxy* proxy, char* file, uint line)
    {
        Asserts.Ignored.Add(new string(file) + "(" + line + ")");
    }

    internal static unsafe void ResetIgnoredAsserts(AssertNative2MgdProxy* proxy)
    {
        Asserts.Ignored.Clear();
    }

    /// <summary>Frees a string buffer handed over to the native side (allocated with StringToHGlobalUni).</summary>
    internal static unsafe void DeleteString(void* str)
    {
        Marshal.FreeHGlobal((IntPtr)str);
    }

    internal static bool IsSyncInProgress()
    {
        return SyncInProgress;
    }

    internal static void ResumePublish()
    {
        SyncInProgress = false;
    }
}
