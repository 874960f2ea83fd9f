using System.Collections;
using Autodesk.Revit.DB;

using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Base class that all availability commands will derive from.  
    /// </summary>
    internal class AvailabilityCommands : APIObject
    {
        internal static Hashtable AccessibilityHandlers
        {
            get 
            { 
                return sm_AvailabilityCommandHandlers;
            }
        }
        /// <summary>
        /// Static, so one table is shared by every instance and by every class derived from this
        /// one.
        /// </summary>
        static Hashtable sm_AvailabilityCommandHandlers = new Hashtable();
    }

}
