/*
 * Declares the callback that receives an assertion's message, file and line, plus a 16-byte opaque
 * native proxy value type.
 */
namespace Autodesk.AdvanceSteel.DevUtilities
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public interface IAssertHnd
    {
        void Assert(string strMessage, string strFile, uint nLine);
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct AssertNative2MgdProxy
    {
        private long data;
    }
}
