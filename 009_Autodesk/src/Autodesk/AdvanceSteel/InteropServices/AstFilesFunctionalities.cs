/*
 * Static pass-throughs to the native module that report whether a sync is in progress and resume
 * publishing; the bool is returned as a single byte.
 */
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.InteropServices
{
    public class AstFilesFunctionalities
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isSyncInProgress() 
        {
          return NativeModule.IsSyncInProgress();
        }
        public static void resumePublish() 
        {
          NativeModule.ResumePublish();
        }
    };
}
