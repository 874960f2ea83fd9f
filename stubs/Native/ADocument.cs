// Stand-in for the host's native document class ADocument (the document behind a view frame).
// The stand-in host has no native document: desktop functions hand out null for it.
using System.Runtime.CompilerServices;

[NativeCppClass]
public struct ADocument
{
}
