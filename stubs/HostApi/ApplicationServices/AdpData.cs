// Stand-in for the host API's usage-analytics members of Application
// (Autodesk.Revit.ApplicationServices): the add-in whose code is running and the data points
// add-ins send; the stand-in keeps them instead of sending them.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        /// <summary>The data points sent in this session.</summary>
        internal readonly List<Autodesk.ADPDesktopSDK.Facets.Core> AdpData = new List<Autodesk.ADPDesktopSDK.Facets.Core>();

        /// <summary>The add-in whose code the host is running; null outside add-in code.</summary>
        public AddInId ActiveAddInId { get; internal set; }

        public void SendAdpData(Autodesk.ADPDesktopSDK.Facets.Core core) => AdpData.Add(core);
    }
}
