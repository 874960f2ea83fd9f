using System.Collections.Generic;
using Autodesk.ADPDesktopSDK.Facets;

namespace Autodesk.SteelConnectionsUI
{
    /// <summary>
    /// Usage data of the steel connections: each waypoint is handed to the host application as a
    /// component data point whose attributes are the collected values.
    /// </summary>
    internal class SteelADPAnalytics
    {
        private const string ComponentType = "SteelConnections";
        private static readonly SteelADPAnalytics s_instance = new SteelADPAnalytics();

        internal static SteelADPAnalytics Instance => s_instance;

        /// <summary>Sends the values under the waypoint; without a host application nothing is sent.</summary>
        internal void CollectData(string waypoint, Dictionary<string, string> data, bool sendNow)
        {
            var application = RevitServices.Persistence.DocumentManager.Instance.CurrentUIApplication?.Application;
            if (application == null || !sendNow)
                return;

            var core = new Core(null) { Scope = Core.ScopeEnum.Product, Type = Core.TypeEnum.Component };
            var component = core.Facet<Component>();
            component.ComponentName = waypoint;
            component.ComponentType = ComponentType;
            foreach (var item in data)
                component.SetComponentAttribute(item.Key, item.Value);
            application.SendAdpData(core);
        }
    }
}
