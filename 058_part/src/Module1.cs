/*
 * Connects a native host's callback tables to managed code and runs the mixed module's load and
 * unload lifecycle. Native entry points are declared as extern stubs, and the host callbacks below
 * return fixed answers: findFile copies the given name, the folder and URL hooks return status
 * constants, and the transaction reactor hooks do nothing. initialize counts each app domain in
 * appDomainCount before startup runs, and cleanup or domainUnload decrement it, with the last one
 * tearing the module down. A reference-counted lock object is created before either exit list is
 * allocated, and each list is a 256-byte block whose begin pointer is stored encoded.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using Acad;
using Autodesk.AdvanceSteel;
using CrtImplementationDetails;

internal partial class Module1
{
    /// <summary>
    /// Returned by getDatabaseFolderPath and getPreviousCommonIfcDataFolderPath, which never write
    /// the folder out-parameter.
    /// </summary>
    private const ErrorStatus UnsupportedStatus = (ErrorStatus)76;
    /// <summary>
    /// Returned by getFileFromURL in every case, so no URL is ever fetched through this host.
    /// </summary>
    private const ErrorStatus UrlUnavailableStatus = (ErrorStatus)20011;

    /// <summary>
    /// Set to 1 with Interlocked.Exchange in domainUnload, so the unload body runs at most once
    /// until resetUninitializedFlag clears it again.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitializedFlag;
    /// <summary>
    /// Like the other Progress fields here, this one is only cleared to default in the code shown,
    /// by its reset method.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress vtablesProgress;
    [FixedAddressValueType]
    internal static Progress nativeProgress;
    /// <summary>
    /// While this stays 0, domainUnload returns without touching appDomainCount or running exit
    /// callbacks.
    /// </summary>
    [FixedAddressValueType]
    internal static int initializedFlag;
    [FixedAddressValueType]
    internal static bool defaultDomainFlag;
    [FixedAddressValueType]
    internal static Progress perProcessProgress;
    [FixedAddressValueType]
    internal static Progress perAppDomainProgress;
    /// <summary>
    /// End of the app-domain exit list; _initatexit_app_domain sets it equal to the begin pointer,
    /// which marks the list as empty.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Holds a raw GCHandle value for the lock object; getLockHandle turns it back into a GCHandle
    /// only when it is non-null.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static void* lockHandle;
    /// <summary>
    /// Counts addLockRef calls; removeLockRef destroys the lock when this falls back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;
    /// <summary>
    /// Capacity of the app-domain exit list in entries: 32 slots fit the 256-byte block at 8 bytes
    /// per pointer in a 64-bit process.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;
    /// <summary>
    /// Stored through EncodePointer, so it must go through DecodePointer before the list is walked.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Reverses EncodePointer; the exit-list begin pointers are kept only in encoded form.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    public unsafe extern static void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Used by both exit-list initializers to store the freshly allocated block address in encoded
    /// form.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public unsafe extern static void* EncodePointer(void* _Ptr);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstFilerOEAppProxy* filerProxyCreate(AstFilerOEAppProxy* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void filerProxyDestroy(AstFilerOEAppProxy* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void deleteObject(void* p0, ulong p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void delete(void* p0, ulong p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* @new(ulong p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void classRegistCleanup(AstClassRegist* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void classRegistDestroy(AstClassRegist* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstClassRegist* classRegistCreate(AstClassRegist* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void docManagerProxyDestroy(AstDocManagerProxy* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstDocManagerProxy* docManagerProxyCreate(AstDocManagerProxy* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void astStringDestroy(AstString* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstString* astStringCreate(AstString* p0, char* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AcDbHostApplicationServices* acdbHostApplicationServices();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstDocManagerProxy* getDocManagerProxy();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static IModuleStateUtils* moduleStateUtilsCreate(IModuleStateUtils* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int* _errno();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void _invalid_parameter_noinfo();

    /// <summary>
    /// setModuleState pairs this with AfxGetModuleState to install a new state and hand back the
    /// previous one.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AFX_MODULE_STATE* AfxSetModuleState(AFX_MODULE_STATE* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AFX_MODULE_STATE* AfxGetModuleState();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AFX_MODULE_STATE* AfxGetAppModuleState();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void moduleStateUtilsDestroy(IModuleStateUtils* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void destroyNativeBuffer(NativeBuffer* p0);

    /// <summary>
    /// unDimension passes the address of the array pointer, cast to byte**, rather than the pointer
    /// itself.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void freeArray(byte** p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static byte* allocateArray(int p0, ulong p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void copyString(char* p0, char* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HINSTANCE__* LoadLibraryExW(char* p0, void* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* astGetBSTR8(AstString* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe extern static bool acrxLoadModule(char* p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void splitPath(AstString* p0, AstString* p1, AstString* p2, AstString* p3, AstString* p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ASSettings* getSettings();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstString* getSettingValue(ASSettings* p0, AstString* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void localeDestroy(AcLocale* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AcLocale* localeCreate(AcLocale* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ErrorStatus acdbValidateSetup(AcLocale* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ErrorStatus acdbSetHostApplicationServices(AcDbHostApplicationServices* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AstString* astStringCreate(AstString* p0);

    /// <summary>
    /// The size argument is the destination capacity in characters; findFile checks that the name
    /// and its terminator fit before calling it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int wcscpy_s(char* p0, ulong p1, char* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* allocateMemory(ulong p0);

    /// <summary>
    /// Counts characters up to the first terminator but never past the limit, so findFile gets at
    /// most 2048 back even for an unterminated name.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong wcsnlen(char* p0, ulong p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void hostServicesDestroy(AcDbHostApplicationServices* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AcDbHostApplicationServices* hostServicesCreate(AcDbHostApplicationServices* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AcRxObject* rxObjectCreate(AcRxObject* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void transactionReactorDestroy(AcTransactionReactor* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void setWorkingDatabase(AcDbHostApplicationServices* p0, AcDbDatabase* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static AcDbUndoController* getUndoController(AcDbDatabase* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void setUndoRecording(AcDbDatabase* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int initializeCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ATL.CAtlComModule* atlComModuleCreate(ATL.CAtlComModule* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void atlComModuleTerm(ATL.CAtlComModule* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void atlComModuleDestroy(ATL.CAtlComModule* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void free(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* LocalFree(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void** __current_exception_context();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void terminate();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* _getFiberPtrId();

    /// <summary>
    /// Called from domainUnloadCallback only while crtStarted is true, and that flag is cleared
    /// right after.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void _cexit();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void Sleep(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Always returns false; the application pointer is ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool isMgdLoaderReady(AsRealDWGApplication* t)
    {
        return 0 != 0;
    }

    /// <summary>
    /// Asks the loader singleton to load one named assembly; no result is checked here, so any
    /// failure surfaces only through whatever the loader itself throws.
    /// </summary>
    internal static void loadAdditionalModules()
    {
        ASNetModuleLoader.Instance.LoadModule("ASMgdJoints.dll");
    }

    /// <summary>
    /// Calls _AfxInitManaged first, which returns 0 and does nothing else here, then returns the
    /// application's module state; t is not used.
    /// </summary>
    internal unsafe static void* getModuleState(AstModuleStateUtilsImpl* t)
    {
        _AfxInitManaged();
        return AfxGetAppModuleState();
    }

    /// <summary>
    /// Swaps the current module state and returns the previous one, so a caller can restore it by
    /// calling again with the returned value. For example, with state A current, calling with B
    /// installs B and returns A, and calling again with A puts A back.
    /// </summary>
    internal unsafe static void* setModuleState(AstModuleStateUtilsImpl* t, void* pModuleState)
    {
        _AfxInitManaged();

        AFX_MODULE_STATE* ptr = AfxGetModuleState();
        AfxSetModuleState((AFX_MODULE_STATE*)pModuleState);
        return ptr;
    }

    /// <summary>
    /// Always returns 0; both module-state methods call it before reading or changing state.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Frees the array only when *curArray is non-null, so an array that was never allocated is
    /// skipped; numElements is not read.
    /// </summary>
    internal unsafe static void unDimension(SafeArrayUtils* t, int** curArray, int numElements)
    {
        if (*curArray != null)
        {
            freeArray((byte**)curArray);
        }
    }

    /// <summary>
    /// Does nothing; the pointer argument is ignored.
    /// </summary>
    internal unsafe static void release(SafeArrayUtils* t)
    {
    }

    /// <summary>
    /// Treats pcFilename as a path that is already complete: no folder is searched, and pDb and the
    /// hint are ignored. The only work is a length check and a copy into the caller's buffer.
    /// </summary>
    internal unsafe static ErrorStatus findFile(AsRealDWGLoaderHostApp* t, char* pcFullPathOut, int nBufferLength, char* pcFilename, AcDbDatabase* pDb, AcDbHostApplicationServices.FindFileHint __unnamed004)
    {
        ulong num2;
        // A null name gives a length of 0 here, but the check below still rejects it, so the 0
        // never reaches the copy.
        if (pcFilename != null)
        {
            // The 2048 cap means any longer name counts as 2048, so it needs a buffer of at least
            // 2049 characters to pass the check.
            num2 = wcsnlen(pcFilename, 2048UL);
        }
        else
        {
            num2 = 0UL;
        }
        ulong num = num2;
        // Add one character for the terminator. For example, "a.dwg" gives 5 + 1 = 6 characters.
        ulong num3 = num + 1UL;
        num = num3;
        // The name and its terminator must fit the caller's buffer; its capacity, as wcscpy_s
        // takes it, is in characters.
        if (pcFilename == null || pcFullPathOut == null || (long)num3 > (long)nBufferLength)
        {
            // Also fails when nBufferLength is 0 or negative, because the signed comparison puts
            // even a one-character name with its terminator above it. For example, "a.dwg" needs 6
            // and a buffer of 5 returns eFileNotFound.
            return ErrorStatus.eFileNotFound;
        }
        wcscpy_s(pcFullPathOut, (ulong)nBufferLength, pcFilename);
        // eOk is returned once the name has been copied to the caller's buffer.
        return ErrorStatus.eOk;
    }

    /// <summary>
    /// Always returns UnsupportedStatus and leaves *folder untouched, so callers must not read it
    /// after this call.
    /// </summary>
    internal unsafe static ErrorStatus getDatabaseFolderPath(AsRealDWGLoaderHostApp* t, char** folder)
    {
        return UnsupportedStatus;
    }

    /// <summary>
    /// Same as getDatabaseFolderPath: always UnsupportedStatus, and *folder is not written.
    /// </summary>
    internal unsafe static ErrorStatus getPreviousCommonIfcDataFolderPath(AsRealDWGLoaderHostApp* t, char** folder)
    {
        return UnsupportedStatus;
    }

    /// <summary>
    /// Always returns false, whatever URL is passed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool onPreFetchURL(AsRealDWGLoaderHostApp* t, char* pszURL)
    {
        return 0 != 0;
    }

    /// <summary>
    /// Always returns false; none of the arguments are read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool onGetFileFromURLFailed(AsRealDWGLoaderHostApp* t, char* pszLocalFile, char* pszURL, ulong nUrlSize)
    {
        return 0 != 0;
    }

    /// <summary>
    /// Returns UrlUnavailableStatus without writing pszLocalFile, so the caller's buffer keeps
    /// whatever it held before.
    /// </summary>
    internal unsafe static ErrorStatus getFileFromURL(AsRealDWGLoaderHostApp* t, char* pszURL, char* pszLocalFile, ulong nFilePath, [MarshalAs(UnmanagedType.U1)] bool bIgnoreCache)
    {
        return UrlUnavailableStatus;
    }

    /// <summary>
    /// Always returns true; no cache state is checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool isUsingCachedIfcData(AsRealDWGLoaderHostApp* t)
    {
        return 1 != 0;
    }

    /// <summary>
    /// Forwards to the base reactor's destroy by casting this reactor pointer to the base type.
    /// </summary>
    internal unsafe static void destroyTransactionReactor(AsRealDWGTransactionReactor* t)
    {
        transactionReactorDestroy((AcTransactionReactor*)t);
    }

    /// <summary>
    /// Empty handler: swapped objects cause no work in this reactor.
    /// </summary>
    internal unsafe static void objectIdSwapped(AcTransactionReactor* t, AcDbObject* A_0, AcDbObject* A_1, AcDbTransactionManager* A_2)
    {
    }

    /// <summary>
    /// This and the other transaction notifications through endCalledOnOutermostTransaction are
    /// empty, so the reactor observes transactions without acting on them.
    /// </summary>
    internal unsafe static void transactionAboutToStart(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    internal unsafe static void transactionStarted(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    internal unsafe static void transactionAboutToEnd(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    internal unsafe static void transactionEnded(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    internal unsafe static void transactionAboutToAbort(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    internal unsafe static void transactionAborted(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    internal unsafe static void endCalledOnOutermostTransaction(AcTransactionReactor* t, int* A_0, AcDbTransactionManager* A_1)
    {
    }

    /// <summary>
    /// Does nothing; the object passed in is not released here.
    /// </summary>
    internal unsafe static void rxObjectDestroy(AcRxObject* t)
    {
    }

    /// <summary>
    /// Hands runExitList to _atexit_m so the managed exit list runs when the module's exit handlers
    /// fire.
    /// </summary>
    internal unsafe static void registerExitCleanup()
    {
        _atexit_m(&runExitList);
    }

    /// <summary>
    /// Always throws; used when cleanup itself fails, so both the load failure and the cleanup
    /// failure travel in one exception.
    /// </summary>
    internal static void Throw(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws a ModuleLoadException carrying only the message.
    /// </summary>
    internal static void Throw(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Always throws, keeping the cause as the inner exception; initialize passes the last message
    /// set on its handle.
    /// </summary>
    internal static void Throw(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the shared ModuleUninitializer instance; registerUninitializer uses this
    /// to attach domainUnload.
    /// </summary>
    internal static void AfterUnload(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns false when __scrt_native_dllmain_reason is 0 or 1 and true for any other value. For
    /// example, reason 1 gives false and reason 2 gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint num = __scrt_native_dllmain_reason;
        int result;
        if (num != 0)
        {
            result = ((num != 1) ? 1 : 0);
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Ignores the cookie and returns 0; the only work is keeping a boxed int reachable until this
    /// point.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static int defaultDomainCallback(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in two cases: native entry has not happened yet while isDllMainSafe holds, or the
    /// runtime is loaded, not yet entered, and native startup is still uninitialized.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool needsInitialization()
    {
        return (isDllMainSafe() && !nativeEntered) || (isClrLoaded() && !clrEntered && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isDefaultDomainReady()
    {
        // Reports the defaultDomainReady flag as it stands; nothing here sets it.
        return defaultDomainReady;
    }

    /// <summary>
    /// The reset methods from here through resetNativeProgress only clear their own field to zero
    /// or default, and each leaves the other fields as they are.
    /// </summary>
    internal static void resetInitializedFlag()
    {
        initializedFlag = 0;
    }

    internal static void resetUninitializedFlag()
    {
        uninitializedFlag = 0;
    }

    internal static void resetDefaultDomainFlag()
    {
        defaultDomainFlag = false;
    }

    internal static void resetPerProcessProgress()
    {
        perProcessProgress = default(Progress);
    }

    internal static void resetVtablesProgress()
    {
        vtablesProgress = default(Progress);
    }

    internal static void resetPerAppDomainProgress()
    {
        perAppDomainProgress = default(Progress);
    }

    internal static void resetNativeProgress()
    {
        nativeProgress = default(Progress);
    }

    /// <summary>
    /// The message is set before the step runs; initialize reads the last message set, so a throw
    /// from initializeDefaultDomain is reported with this text.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static void startDefaultDomain(LanguageSupport* t)
    {
        setMessage((GCHandleHolder*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        initializeDefaultDomain();
    }

    /// <summary>
    /// Sets its failure text first, then attaches domainUnload as the after-unload handler through
    /// AfterUnload.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void registerUninitializer(LanguageSupport* t)
    {
        setMessage((GCHandleHolder*)t, "The C++ module failed to load during registration for the unload events.\n");
        AfterUnload(domainUnload);
    }

    /// <summary>
    /// Thin wrapper so domainUnload and cleanup share one call to the application exit callback.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void runAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// The order matters: exit callbacks run first, nativeEntered is cleared, and only when the
    /// runtime library was started does it call _cexit and reset the startup state. clrEntered is
    /// cleared last, and the cookie is ignored.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static int domainUnloadCallback(void* cookie)
    {
        _exit_callback();
        nativeEntered = false;
        if (crtStarted)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            crtStarted = false;
        }
        clrEntered = false;
        return 0;
    }

    /// <summary>
    /// Runs the unload work only when the module was initialized and this is the first call since
    /// the flag was last reset.
    /// </summary>
    [PrePrepareMethod]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static void domainUnload(object A_0, EventArgs A_1)
    {
        // Interlocked.Exchange returns the old value, so only the first caller sees 0 and
        // continues; every later caller sees 1 and does nothing.
        if (initializedFlag != 0 && Interlocked.Exchange(ref uninitializedFlag, 1) == 0)
        {
            // The count is decremented before the exit callback runs, and the result decides
            // teardown. For example, one live domain goes from 1 to 0, so this is the last domain
            // and uninitializeLastDomain runs.
            bool num = Interlocked.Decrement(ref appDomainCount) == 0;
            runAppExitCallback();
            if (num)
            {
                uninitializeLastDomain();
            }
        }
    }

    /// <summary>
    /// Undoes the count taken in initialize after a failed load, running the same steps as
    /// domainUnload but without the once-only flag.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal unsafe static void cleanup(LanguageSupport* t, Exception innerException)
    {
        try
        {
            bool num = Interlocked.Decrement(ref appDomainCount) == 0;
            runAppExitCallback();
            if (num)
            {
                uninitializeLastDomain();
            }
        }
        catch (Exception ex)
        {
            // A failure during cleanup is combined with the original load failure, and Throw never
            // returns.
            Throw(innerException, ex);
        }
        catch
        {
            // Catches thrown objects that are not Exception instances, so they are wrapped as
            // well, with no nested exception to report.
            Throw(innerException, (Exception)null);
        }
    }

    /// <summary>
    /// Gives the support object a fresh GCHandle with a null target, which setMessage later fills
    /// in.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static LanguageSupport* languageSupportCreate(LanguageSupport* t)
    {
        allocHandle((GCHandleHolder*)t);
        return t;
    }

    /// <summary>
    /// Frees the handle allocated by languageSupportCreate and zeroes the stored value.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static void languageSupportDestroy(LanguageSupport* t)
    {
        freeHandle((GCHandleHolder*)t);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal unsafe static void initialize(LanguageSupport* t)
    {
        // Records whether appDomainCount was raised, so the catch blocks only undo an increment
        // that really happened.
        bool flag = false;
        try
        {
            setMessage((GCHandleHolder*)t, "The C++ module failed to load.\n");
            // The increment and the flag are set inside a finally block, so an asynchronous thread
            // abort cannot land between them.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref appDomainCount);
                flag = true;
            }
            initializeAll(t);
        }
        catch (Exception ex)
        {
            // cleanup runs only when this domain was counted, then the load failure is rethrown
            // with the message of the step that failed.
            if (flag)
            {
                cleanup(t, ex);
            }
            Throw(getMessage((GCHandleHolder*)t), ex);
        }
        catch
        {
            if (flag)
            {
                cleanup(t, null);
            }
            Throw(getMessage((GCHandleHolder*)t), (Exception)null);
        }
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe static string getMessage(GCHandleHolder* t)
    {
        // The first 8 bytes at t hold the GCHandle value that allocHandle stored.
        IntPtr value = new IntPtr(*(long*)t);
        GCHandle gCHandle = (GCHandle)value;
        return (string)gCHandle.Target;
    }

    /// <summary>
    /// Replaces the handle's target string in place and returns t, so the same holder carries each
    /// newer message.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static GCHandleHolder* setMessage(GCHandleHolder* t, string A_1)
    {
        IntPtr value = new IntPtr(*(long*)t);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = A_1;
        return t;
    }

    /// <summary>
    /// Frees the GCHandle, then zeroes the stored value so the holder no longer refers to it.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void freeHandle(GCHandleHolder* t)
    {
        IntPtr value = new IntPtr(*(long*)t);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Free();
        *(long*)t = 0L;
    }

    /// <summary>
    /// Allocates a normal handle to null and stores its value in the first 8 bytes of the holder,
    /// where getMessage and setMessage read it.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static GCHandleHolder* allocHandle(GCHandleHolder* t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)t = value.ToInt64();
        return t;
    }

    /// <summary>
    /// Returns null when no handle is stored, and otherwise returns the GCHandle rebuilt from the
    /// raw value, boxed.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static ValueType getLockHandle()
    {
        if (lockHandle != null)
        {
            IntPtr p = new IntPtr(lockHandle);
            return GCHandle.FromIntPtr(p);
        }
        return null;
    }

    /// <summary>
    /// Clears the stored raw handle first, then hands the new object to storeLockObject.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void setLockHandle(object value)
    {
        lockHandle = (void*)(IntPtr)0L;
        storeLockObject(value);
    }

    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isLockValid()
    {
        return getLockObject() != null;
    }

    /// <summary>
    /// When no lock object exists, a new one is made and the count restarts at 0 before the
    /// increment. So the first call after destroyLock leaves lockRefCount at 1.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void addLockRef()
    {
        if (!isLockValid())
        {
            setLockHandle(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    /// <summary>
    /// Each call undoes one addLockRef. For example, with one reference the count goes from 1 to 0
    /// and the lock object is destroyed.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void removeLockRef()
    {
        lockRefCount--;
        if (lockRefCount == 0)
        {
            destroyLock();
        }
    }

    /// <summary>
    /// Monitor.Enter throws if getLockObject returns null, so callers that might run without a lock
    /// use tryEnterLock.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void enterLock()
    {
        Monitor.Enter(getLockObject());
    }

    /// <summary>
    /// Must pair with an earlier enterLock on the same thread, or Monitor.Exit throws.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void exitLock()
    {
        Monitor.Exit(getLockObject());
    }

    /// <summary>
    /// Returns true only when a lock object existed and was entered, and false without blocking
    /// when there is none.
    /// </summary>
    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool tryEnterLock()
    {
        bool result = false;
        if (isLockValid())
        {
            enterLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Mirrors tryEnterLock: it exits only when a lock object exists and reports whether it did.
    /// </summary>
    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool tryExitLock()
    {
        bool result = false;
        if (isLockValid())
        {
            exitLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Takes a reference, creating the lock if needed, then reports whether a lock object now
    /// exists; both exit-list initializers check this before allocating.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool addRefAndCheck()
    {
        addLockRef();
        return isLockValid();
    }

    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void releaseRef()
    {
        removeLockRef();
    }

    /// <summary>
    /// Allocates a 256-byte block for 32 function pointers and stores its address encoded, with the
    /// end pointer equal to the begin pointer so the list starts empty. Returns 1 on success and 0
    /// when no lock object exists.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static int _initatexit_m()
    {
        bool arg_10_0 = true;
        int num = 0;
        if (addRefAndCheck() == arg_10_0)
        {
            // Marshal.AllocHGlobal throws OutOfMemoryException rather than returning zero, so a
            // failed allocation never reaches the pointer stores.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32uL;
            num = 1;
        }
        return num;
    }

    /// <summary>
    /// Same setup as _initatexit_m for the app-domain list, but it returns 1 even when the lock
    /// check fails and nothing was allocated.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static int _initatexit_app_domain()
    {
        bool arg_10_0 = true;
        if (addRefAndCheck() == arg_10_0)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle getModuleHandle()
    {
        // ThisModule's containing module supplies the handle, so method tokens are resolved
        // against this module only.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer's value as a metadata method token and returns the native entry point of
    /// that method. For example, a value of 0x06000001 is read as a method token within this
    /// module.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static delegate*<void*> resolveFunctionPointer(delegate*<void*> methodToken)
    {
        RuntimeMethodHandle runtimeMethodHandle = getModuleHandle().ResolveMethodHandle((int)(nint)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
