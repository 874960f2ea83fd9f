// Stand-in for the native core's nested holder types that 052 names through their enclosing scopes
// (af, bm, std): the constructors of the bridge creators and two standard-library blocks.
namespace std
{
    internal struct cha
    {
        private long m_data;
    }

    internal struct clg
    {
        private long m_data;
    }
}
namespace bm
{
    internal struct IAnalyticalAutomationCallbackBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct ICustomFieldPropertiesBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct ICustomFieldServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IExternalDataManagerServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IManageLinkServerBaseBridgeCreatorConstructor
    {
        private long m_data;
    }
}
namespace af
{
    internal struct IAnalyticalAutomationCallbackBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct ICustomFieldPropertiesBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct ICustomFieldServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IExternalDataManagerServerBridgeCreatorConstructor
    {
        private long m_data;
    }

    internal struct IManageLinkServerBaseBridgeCreatorConstructor
    {
        private long m_data;
    }
}
