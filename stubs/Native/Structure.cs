// Stand-in for the native core's structural and steel-connection objects that 039 wraps: service
// data of framing profiles, holes, connections and sections, joist systems, hubs, steel elements,
// levels, sketch planes and the native bridge of a server.
namespace Native
{
    internal struct Element
    {
        private long m_data;
    }

    internal struct Hub
    {
        private long m_data;
    }

    internal struct Level
    {
        private long m_data;
    }

    internal struct Pick
    {
        private long m_data;
    }

    internal struct SketchPlane
    {
        private long m_data;
    }

    internal struct StructuralConnectionHandler
    {
        private long m_data;
    }
}
internal struct ElementIterationOptions
{
    private long m_data;
}

internal struct FramingProfileServiceData
{
    private long m_data;
}

internal struct FriendOfDimInfoCollection
{
    private long m_data;
}

internal struct GCurve
{
    private long m_data;
}

internal struct HoleDefinitionServiceData
{
    private long m_data;
}

internal struct JoistSystem
{
    private long m_data;
}

internal struct JoistSystemAttr
{
    private long m_data;
}

internal struct JoistSystemBase
{
    private long m_data;
}

internal struct ModifyConnectionParametersServiceData
{
    private long m_data;
}

internal struct ModifyConnectionRangesServiceData
{
    private long m_data;
}

internal struct SpanDirectionSymbol
{
    private long m_data;
}

internal struct SteelElementCell
{
    private long m_data;
}

internal struct SteelProxyElement
{
    private long m_data;
}

internal struct StructuralConnectionApprovalType
{
    private long m_data;
}

internal struct StructuralConnectionMatchType
{
    private long m_data;
}

internal struct StructuralConnectionTypeInfoData
{
    private long m_data;
}

internal struct StructuralConnectionsProviderData
{
    private long m_data;
}

internal struct StructuralConnectionsProviderRegistry
{
    private long m_data;
}

internal struct StructuralSectionsServiceData
{
    private long m_data;
}

internal struct WithFill
{
    private long m_data;
}
