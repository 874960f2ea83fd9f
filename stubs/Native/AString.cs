// Stand-in for the host's native wide-character string class (AString): a NUL-terminated UTF-16
// buffer on the stand-in's native heap.
using System.Runtime.CompilerServices;

[NativeCppClass]
internal unsafe struct AString
{
    internal char* Chars;
}
