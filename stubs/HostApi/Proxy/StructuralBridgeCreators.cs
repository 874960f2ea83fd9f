// Stand-in for the bridge creators of the structural and steel-connection servers that 039's
// Init*Bridge functions start: create() registers the creator for the server's proxy-layer interface,
// as the bridge creators 028 and 052 hold do.
namespace Autodesk.Revit.Proxy.DB.Steel
{
    internal interface IFramingProfileServerBase { }

    internal class IFramingProfileServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IFramingProfileServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IFramingProfileServerBridgeCreator(); }
        private IFramingProfileServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IFramingProfileServerBase), this); }
    }
}

namespace Autodesk.Revit.Proxy.DB.Structure
{
    internal interface ICodeCheckingParameterServerBase { }

    internal class ICodeCheckingParameterServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static ICodeCheckingParameterServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new ICodeCheckingParameterServerBridgeCreator(); }
        private ICodeCheckingParameterServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(ICodeCheckingParameterServerBase), this); }
    }

    internal interface IConnectionTypeChangedServerBase { }

    internal class IConnectionTypeChangedServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IConnectionTypeChangedServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IConnectionTypeChangedServerBridgeCreator(); }
        private IConnectionTypeChangedServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IConnectionTypeChangedServerBase), this); }
    }

    internal interface IExtElemChangeBeamSectionBase { }

    internal class IExtElemChangeBeamSectionBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IExtElemChangeBeamSectionBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IExtElemChangeBeamSectionBridgeCreator(); }
        private IExtElemChangeBeamSectionBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IExtElemChangeBeamSectionBase), this); }
    }

    internal interface IHoleDefinitionServerBase { }

    internal class IHoleDefinitionServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IHoleDefinitionServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IHoleDefinitionServerBridgeCreator(); }
        private IHoleDefinitionServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IHoleDefinitionServerBase), this); }
    }

    internal interface IModifyConnectionParametersServerBase { }

    internal class IModifyConnectionParametersServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IModifyConnectionParametersServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IModifyConnectionParametersServerBridgeCreator(); }
        private IModifyConnectionParametersServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IModifyConnectionParametersServerBase), this); }
    }

    internal interface IModifyConnectionRangesServerBase { }

    internal class IModifyConnectionRangesServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IModifyConnectionRangesServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IModifyConnectionRangesServerBridgeCreator(); }
        private IModifyConnectionRangesServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IModifyConnectionRangesServerBase), this); }
    }

    internal interface IStructuralConnectionsProviderBase { }

    internal class IStructuralConnectionsProviderBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IStructuralConnectionsProviderBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IStructuralConnectionsProviderBridgeCreator(); }
        private IStructuralConnectionsProviderBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IStructuralConnectionsProviderBase), this); }
    }

    internal interface IStructuralSectionsServerBase { }

    internal class IStructuralSectionsServerBridgeCreator : global::InterfaceBridgeCreator
    {
        private static IStructuralSectionsServerBridgeCreator s_bridgeCreator;
        public static void create() { s_bridgeCreator = new IStructuralSectionsServerBridgeCreator(); }
        private IStructuralSectionsServerBridgeCreator() { global::MapOfBridgeCreators.@add(typeof(IStructuralSectionsServerBase), this); }
    }
}
