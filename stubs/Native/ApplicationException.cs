// Stand-in for the host's native exception class (ApplicationException) with its message. Its
// name is also a .NET type, so it stays out of the global namespace.
using System.Runtime.CompilerServices;

namespace Native
{
    [NativeCppClass]
    public unsafe struct ApplicationException
    {
        internal AString Message;
    }
}
