// Stand-in for the native classes of the UI framework module (026) around its managed services:
// the observers that forward parameters-provider events to 060's .NET dispatchers, the journal
// manager's mute scope, the info-centre web-service wrapper (with its balloon kinds), and the
// queued event that asks for the licensing dialog.
using System.Runtime.CompilerServices;

namespace Native.Layouts
{
    [NativeCppClass] internal struct ParametersProviderParameterChangedNativeObserver { private long m_vtable; }
    [NativeCppClass] internal struct ParametersProviderRegistrationNativeObserver { private long m_vtable; }

    internal static class JournalMgrBase
    {
        [NativeCppClass] internal struct Mute { private int m_previous; }
    }

    [NativeCppClass]
    internal struct WebServiceWrapperImp
    {
        internal enum BalloonType { Notification = 0, Warning = 1 }

        internal byte Enabled;
        internal byte BalloonShown;
        internal byte HasNews;
    }

    [NativeCppClass] internal struct QueuedClicUiEvent { private long m_data; }
}
