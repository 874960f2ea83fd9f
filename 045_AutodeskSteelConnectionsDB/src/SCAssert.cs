/*
 * Reports failed conditions to Revit's in-house debug log. For a false condition, it posts a
 * warning whose text joins the message with the exception's message and inner message, tagged with
 * the caller's line and file. If error messages are enabled, it then posts the current stack
 * trace.
 */
namespace Autodesk.SteelConnectionsDB
{
    using System;
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.ApplicationServices;

    internal class SCAssert
    {
        internal static void Assert(bool condition,
                     string message = "",
                     Exception ex = null,
                     string user = "Steel Connections",
                     string date = "",
                     [CallerLineNumber] int line = 0,
                     [CallerFilePath] string file = "")
        {
            if (!condition)
            {
                // Example: message "X" with an exception "Y" whose inner exception is "Z" becomes
                // "X\nExceptionMessage:Y\nInnerExceptionMessage:Z\n".
                message = message + "\n";
                if (ex != null)
                {
                    message = message + "ExceptionMessage:" + ex.Message + "\n";

                    if (ex.InnerException != null)
                    {
                        message = message + "InnerExceptionMessage:" + ex.InnerException.Message + "\n";
                    }
                }

                // The warning is posted whether or not error messages are enabled; only the stack
                // trace that follows depends on that setting.
                Application.PostInHouseDbgWarn(message, user, date, line, file);
                ProcessAssert(message, user, date);
            }
        }

        internal static void Assert(bool condition,
                     Exception ex,
                     string user = "Steel Connections",
                     string date = "",
                     [CallerLineNumber] int line = 0,
                     [CallerFilePath] string file = "")
        {
            Assert(condition, "", ex, user, date, line, file);
        }

        private static void ProcessAssert(string message, string user, string date)
        {
            if (SteelDwgSettingsManager.Instance.EnableErrorMessages == false)
            {
                return;
            }

            Application.PostInHouseDbgInfo("Cyborg: Assertion stack trace: " + Environment.StackTrace, user, date, 66, @"F:\Ship_5_1\2026_px64\RevitAdditions\Source\Addins\SteelConnections\Source\SteelConnectionsDB\Audit\SCAssert.cs");
        }
    }
}
