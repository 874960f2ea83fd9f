using System;

namespace Autodesk.ExtractorUtility
{
    public static class ExceptionExtensions
    {
        // As opposite to Throwable.GetStackTrace() in Java, this returns a hash code which represents the stack stace for an instance.
        public static int GetStackTraceHashCode(this Exception ex)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(ex);
            System.Diagnostics.StackFrame[] stackFrames = st.GetFrames();
            if (stackFrames == null)
            {
                return -1;
            }
            int hashCode = ex.GetType().ToString().GetHashCode();
            foreach (System.Diagnostics.StackFrame frame in stackFrames)
            {
                hashCode = hashCode ^ frame.ToString().GetHashCode();
            }
            return hashCode;
        }
    }
}
