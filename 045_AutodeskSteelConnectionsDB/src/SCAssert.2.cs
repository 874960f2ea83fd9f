/*
 * Reports failed assertions to Revit's in-house debug warning channel. The message gets the
 * exception and inner exception messages plus the line and file of the call site, filled in
 * automatically, and the stack trace is posted when error messages are enabled.
 */
using System;
using System.Diagnostics;

namespace Autodesk.SteelConnectionsDB
{
    class SCAssert
    {
        internal static void Assert(bool condition, string message = "", Exception ex = null, string user = "Steel Connections", string date = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0, 
            [System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            // A true condition does nothing, and a failed assertion never throws, so execution
            // always continues.
            if (!condition)
            {
                message += "\n";
                if (ex != null)
                {
                    message = message + "ExceptionMessage:" + ex.Message + "\n";
                    if (ex.InnerException != null)
                        message = message + "InnerExceptionMessage:" + ex.InnerException.Message + "\n";
                }

                Autodesk.Revit.ApplicationServices.Application.PostInHouseDbgWarn(message, user, date, line, file);
                ProcessAssert(message, user, date);
            }
        }

        /// <summary>
        /// Lets callers pass only an exception; the call site's line and file are forwarded
        /// explicitly so this method's own location does not replace them.
        /// </summary>
        internal static void Assert(bool condition, Exception ex, string user = "Steel Connections", string date = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            Assert(condition, "", ex, user, date, line, file);
        }

        private static void ProcessAssert(string message, string user, string date)
        {
            // The warning above is posted regardless of this setting; only the stack trace depends
            // on it.
            if (!SteelDwgSettingsManager.Instance.EnableErrorMessages)
                return;

            Autodesk.Revit.ApplicationServices.Application.PostInHouseDbgInfo("Cyborg: Assertion stack trace: " + Environment.StackTrace, user, date);
        }
    }    
}
