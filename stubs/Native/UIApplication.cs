// Stand-in for the host's native UI application: it refers to the session's managed application.
// The native type's name is also a host API type, so it stays out of the global namespace.
using System;
using System.Runtime.CompilerServices;

namespace Native
{
    [NativeCppClass]
    public struct UIApplication
    {
        internal IntPtr Application;
    }
}
