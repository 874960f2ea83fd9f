/*
 * Contract for file operations: checking whether a file is present, removing it, and querying or
 * resuming sync and publish. It also declares a 16-byte opaque native proxy value type.
 */
namespace Autodesk.AdvanceSteel.InteropServices
{
    using System.Runtime.InteropServices;

    public interface IFileFunctionalities
    {
        //0 - file is present
        //1 - file is missing
        //2 - file presence is unknown
        public enum eFilePresence
        {
            kPresent,
            kNotPresent,
            kUnknown
        };

        /// <summary>
        /// Callers must handle kUnknown apart from kNotPresent, because kUnknown means presence
        /// could not be determined.
        /// </summary>
        IFileFunctionalities.eFilePresence CheckFilePresence(string filePath);

        /// <summary>
        /// U1 marshals the result as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool RemoveFile(string filePath);

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSyncInProgress();

        void ResumePublish();
    }
}

namespace Autodesk.AdvanceSteel.InteropServices
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct AstFileFunctionalitiesProxy
    {
        private long data;
    }
}
