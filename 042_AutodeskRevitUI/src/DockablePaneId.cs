using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.UI
{
    /**    
    \if UIAPI_INCLUDE_HTML
    \ingroup GUID
    \endif
       
    \if UIAPI_INCLUDE_HTML
    <h1>Introduction</h1>
    An Embedded GUID (globally unique identifier) used to identify the DockablePane.
    \endif    
    */
    public class DockablePaneId : GuidEnum
    {
        internal DockablePaneId(Object proxy) : base(proxy as DockablePaneIdProxy) { }

        /*
         * Create DockablePaneId object from string with guid
         * @param[in] guidString   GUID string to be set.
         */
        internal DockablePaneId(string guidString) : base(new DockablePaneIdProxy(guidString)) { }

        /**
        \ingroup RevitAPIUIMethods
        */
        public DockablePaneId(System.Guid guid) : base(new DockablePaneIdProxy(guid)) { }

        /**
        * \ingroup RevitAPIUIOperators
        */
        public static bool operator ==(DockablePaneId first, DockablePaneId second)
        {
            // If left-hand side is null...
            if (null == (object)first)
                // ...and right-hand side is null, return true
                if (null == (object)second)
                    // Match found!
                    return true;
                else
                    // ...and right-hand side is not null, return false.
                    return false;

            // If right-hand side is null return false.
            if (null == (object)second)
                return false;

            // Return true if the fields match:
            return (first.Guid.Equals(second.Guid));
        }

        /**
        * \ingroup RevitAPIUIOperators
        */
        public static bool operator !=(DockablePaneId first, DockablePaneId second)
        {
            // Delegates to == so both operators always agree, including on nulls.
            return !(first == second);
        }

        internal DockablePaneIdProxy getProxyAsDockablePaneIdProxy()
        {
            return getProxy() as DockablePaneIdProxy;
        }
    }
}
