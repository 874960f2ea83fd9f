// Stand-in for the native buffer handle that NativeBuffer.Destroy releases.
using System.Runtime.CompilerServices;

[NativeCppClass]
internal struct NativeBufferHandle
{
    internal long Data;
}
