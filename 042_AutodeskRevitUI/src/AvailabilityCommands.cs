/*
 * Keeps one static Hashtable for the whole process; AccessibilityHandlers returns that same
 * instance, so every caller reads and changes shared state.
 */
using Autodesk.Revit.DB;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.UI
{   
    internal class AvailabilityCommands : APIObject
    {
        internal static System.Collections.Hashtable AccessibilityHandlers => sm_AvailabilityCommandHandlers;

        private static System.Collections.Hashtable sm_AvailabilityCommandHandlers = new System.Collections.Hashtable();
    }
}
