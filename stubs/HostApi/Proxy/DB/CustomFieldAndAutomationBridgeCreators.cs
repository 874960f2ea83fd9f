// Stand-in for the bridge creators of the servers whose native wrappers 052 does not hold (custom
// field properties, the analytical automation callback): like the creators 052 holds, create()
// registers the creator for the server's proxy-layer interface.
namespace Autodesk.Revit.Proxy.DB
{
    internal class ICustomFieldPropertiesBridgeCreator : global::InterfaceBridgeCreator
    {
        private static ICustomFieldPropertiesBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new ICustomFieldPropertiesBridgeCreator(); }
        private ICustomFieldPropertiesBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(ICustomFieldPropertiesBase), this); }
    }
}

namespace Autodesk.Revit.Proxy.DB.Structure
{
    internal interface IAnalyticalAutomationCallbackBase { }

    internal class IAnalyticalAutomationCallbackBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IAnalyticalAutomationCallbackBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IAnalyticalAutomationCallbackBridgeCreator(); }
        private IAnalyticalAutomationCallbackBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IAnalyticalAutomationCallbackBase), this); }
    }
}
