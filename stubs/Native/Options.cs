// Stand-in for the native session options (read and written through getOptions/getOptionsForWrite).
// Its name is also a host API type, so it stays out of the global namespace.
using System.Runtime.CompilerServices;

namespace Native.Layouts
{
    [NativeCppClass]
    internal struct Options
    {
        internal byte RoutingPreferenceConstraintFilterChecked;
        internal byte DesignOptionsEnabled;
    }
}
