// Stand-in for the native functions of the UI framework services module (060): the desktop
// (active document, main window info, options), parameter-provider events, dialog bars, the
// journal, debug modes and the native destructors of 060's value types. Windows and native
// documents do not exist on the stand-in: lookups of them find none.
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;

internal partial class Module1
{
    /// <summary>Set once a dialog bar was resized (read by the native layout code).</summary>
    internal static unsafe sbyte* bcu = (sbyte*)Native.NativeHeap.Allocate(1);

    internal static unsafe ADocument* desktopGetADocument() => null;

    internal static unsafe void displayExceptionError(ADocument* document) { }
    internal static unsafe void desktopActivateChildFrm(CWnd* frame) { }

    internal static unsafe MainWindowInfo* getMainWindowInfo() => NativeDesktop.MainWindowInfo;
    internal static unsafe byte* cjc(MainWindowInfo* info) => &info->DisplayProjectBrowser;
    internal static unsafe byte* cjd(MainWindowInfo* info) => &info->DisplaySystemNavigator;
    internal static unsafe byte* cje(MainWindowInfo* info) => &info->DisplayPropertiesPalette;
    internal static unsafe byte* cjf(MainWindowInfo* info) => &info->DisplayFabricationPartBrowser;
    internal static unsafe byte* cjg(MainWindowInfo* info) => &info->DisplayPnIdModelerBrowser;

    // Strings, ids and parameter providers.
    internal static unsafe char* cho(AString* text) => text->Chars;
    internal static unsafe AString* cpc(ParametersProvider* provider) => &provider->Id;
    internal static unsafe long cls(Native.Layouts.ElementId* id) => id->Value;
    internal static unsafe StorageTypeEnum cpe(ParamDef* paramDef) => paramDef->StorageType;
    internal static unsafe AString* cpd(ParametersProviderParameterChangedEvent* e) => &e->ProviderId;
    internal static unsafe Native.Layouts.ElementId* cmn(ParametersProviderParameterChangedEvent* e) => &e->ParamId;
    internal static unsafe ParametersProviderParameterChangedEvent.ParametersProviderParameterChangeType cqa(ParametersProviderParameterChangedEvent* e) => e->ChangeType;
    internal static unsafe AString* cqb(ParametersProviderRegistrationEvent* e) => &e->ProviderId;
    internal static unsafe bool cqc(ParametersProviderRegistrationEvent* e) => e->Registered != 0;
    /// <summary>Releases a weak pointer to a provider.</summary>
    internal static unsafe void buf(WeakPointerTarget* weakPointer, uint flags)
    {
        Native.NativeHeap.Link(&weakPointer->Link, null);
        Native.NativeHeap.Free(weakPointer);
    }
    /// <summary>Whether the document is in failure-resolution mode.</summary>
    internal static unsafe bool cmk(ADocument* document) => false;

    // View switching history.
    internal static void cpv() { }
    internal static bool cpw() => NativeDesktop.HistoryOrderEnabled;

    // Dialog bars: the stand-in has none.
    internal static string bxh() => string.Empty;
    internal static unsafe void ctb(ADialogBar* bar, bool forceResize, long width, long height) { }
    internal static unsafe CWnd* ctk(CWnd* parent, int controlId) => null;
    internal static unsafe ATableGridSection* cou(int index) => null;
    internal static unsafe void cwg(CWnd* window) { }

    // Win32 window functions: the stand-in has no windows.
    internal static unsafe int GetWindowLongW(HWND__* window, int index) => 0;
    internal static unsafe HWND__* GetParent(HWND__* window) => null;
    internal static unsafe HWND__* GetWindow(HWND__* window, uint command) => null;

    // Journal.
    internal static void cvj(bool menuOpening) => NativeDesktop.Journal("Jrn.AppButtonEvent " + (menuOpening ? 0 : 1));
    internal static bool cvf() => NativeDesktop.VerboseJournal;
    internal static void cvc(long window) => NativeDesktop.Journal("Jrn.FloatingWindow \"Open\" , " + window);
    internal static void cvb(long window) => NativeDesktop.Journal("Jrn.FloatingWindow \"Close\" , " + window);
    internal static unsafe void cva(JournalCommand.MuteCommand* muted) => NativeDesktop.JournalMuted--;
    internal static void journalOutputComment(string comment) => NativeDesktop.Journal("' " + comment);

    // Debug modes and options.
    internal static bool csp() => false;
    internal static bool ForceOldStartUpPage() => false;
    internal static bool isDebugModeEnabled(string name) => NativeDesktop.DebugModes.Contains(name);
    internal static unsafe Native.Layouts.Options* getOptions() => NativeDesktop.Options;
    internal static unsafe Native.Layouts.Options* getOptionsForWrite() => NativeDesktop.Options;
    internal static unsafe bool csx(Native.Layouts.Options* options) => options->DesignOptionsEnabled != 0;
    internal static unsafe bool cyr(Native.Layouts.Options* options) => options->RoutingPreferenceConstraintFilterChecked != 0;
    internal static unsafe void czh(Native.Layouts.Options* options, bool value) => options->RoutingPreferenceConstraintFilterChecked = (byte)(value ? 1 : 0);

    // Product names, files and commands.
    internal static string productReleaseNumber() => Application.Current?.VersionNumber;
    internal static string productReleaseSubNumber() => Application.Current?.VersionBuild;
    internal static string vendorFolderName() => NativeDesktop.VendorFolderName;
    internal static string productRootName() => NativeDesktop.ProductRootName;
    internal static void openFiles(IEnumerable<string> files)
    {
        foreach (string file in files)
            Application.Current?.OpenDocumentFile(file);
    }
    internal static void invokeCommandHandler(string commandId) => NativeDesktop.InvokedCommands.Add(commandId);

    // Destructors of 060's native value types.
    internal static unsafe void ckr(TransactionIdentity* identity) { }
    internal static unsafe void cll(ResourceId* id) { }
    internal static unsafe void ciy(Native.Layouts.DockablePaneId* id) { }
    internal static unsafe void bqc(NativeRefHandle* handle, NativeRefHandle* other) => *(long*)handle = *(long*)other;
    internal static unsafe void blg(NativeBufferHandle* handle) => handle->Data = 0;
}

internal partial class Module1
{
    // Parameters providers and weak pointers to them.
    internal static unsafe ParametersProvider* findParametersProvider(string key) =>
        NativeParametersProviders.Providers.TryGetValue(key, out System.IntPtr provider) ? (ParametersProvider*)provider : null;

    /// <summary>A parameter id given as a number or as the name of a built-in parameter; -1 if neither.</summary>
    internal static long parameterIdFromName(string name)
    {
        if (long.TryParse(name, out long id))
            return id;
        return System.Enum.TryParse(name, out Autodesk.Revit.DB.BuiltInParameter builtIn) ? (long)builtIn : -1L;
    }

    internal static unsafe ParamDef* providerGetParamDef(ParametersProvider* provider, ADocument* document, long paramId) => null;
    internal static unsafe object providerGetValue(ParametersProvider* provider, long paramId) =>
        NativeParametersProviders.Values.TryGetValue(((System.IntPtr)provider, paramId), out object value) ? value : null;
    internal static unsafe void providerSetValue(ParametersProvider* provider, long paramId, object value) =>
        NativeParametersProviders.Values[((System.IntPtr)provider, paramId)] = value;
    internal static unsafe bool providerIsEnabled(ParametersProvider* provider, long paramId) =>
        NativeParametersProviders.Enabled.Contains(((System.IntPtr)provider, paramId));

    internal static unsafe WeakPointerTarget* makeWeakPointer(ParametersProvider* provider)
    {
        var weakPointer = (WeakPointerTarget*)Native.NativeHeap.Allocate((ulong)sizeof(WeakPointerTarget));
        Native.NativeHeap.Link(&weakPointer->Link, provider);
        return weakPointer;
    }

    internal static unsafe ParametersProvider* weakPointerTarget(WeakPointerTarget* weakPointer) => (ParametersProvider*)Native.NativeHeap.Target(&weakPointer->Link);

    // Recent items of the electrical (Rbs) tools: applied to the active document, of which the stand-in has none.
    internal static unsafe Err rbsApplyRecentLoadSet(long itemId) => desktopGetADocument() == null ? Err.Failed : Err.Ok;
    internal static unsafe Err rbsApplyRecentAnalyticalEquipment(long itemId) => desktopGetADocument() == null ? Err.Failed : Err.Ok;

    // Dialog bars and their controls: the stand-in has no windows.
    internal static unsafe ADialogBarWrapper* findDialogBar(string dialogId) => null;
    internal static unsafe ViewFrameBarWrapper* findViewFrameBar() => null;
    internal static uint getControlId(string controlId) => uint.TryParse(controlId, out uint id) ? id : 0u;
}

internal partial class Module1
{
    internal static unsafe string applicationExceptionMessage(Native.ApplicationException* e) =>
        e == null || e->Message.Chars == null ? string.Empty : new string(e->Message.Chars);
}
