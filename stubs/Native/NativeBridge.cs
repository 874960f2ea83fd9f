// Stand-in for the native core's bridge scope of 039's native module: the constructors of the
// bridge creators that its Init*Bridge functions hand back.
internal static class NativeBridge
{
    internal struct ICodeCheckingParameterServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IConnectionTypeChangedServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IExtElemChangeBeamSectionBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IFramingProfileServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IHoleDefinitionServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IModifyConnectionParametersServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IModifyConnectionRangesServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IStructuralConnectionsProviderBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IStructuralSectionsServerBridgeCreatorConstructor
    {
        private long m_data;
    }
}
