// Stand-in for the native element id (a 64-bit value). Its name is also a host API type, so it
// stays out of the global namespace.
using System.Runtime.CompilerServices;

namespace Native.Layouts
{
    [NativeCppClass]
    internal struct ElementId
    {
        internal long Value;
    }
}
