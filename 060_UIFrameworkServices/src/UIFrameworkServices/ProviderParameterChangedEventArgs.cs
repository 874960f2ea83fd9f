/*
 * Event data read once at construction: the provider id becomes a managed string built from what
 * Module1.cho returns, and the parameter id a long from Module1.cls.
 */
using Native.Layouts;

namespace UIFrameworkServices;

public class ProviderParameterChangedEventArgs
{
    private string m_providerId;

    private long m_paramId;

    public string ProviderId => m_providerId;

    public long ParamId => m_paramId;

    public unsafe ProviderParameterChangedEventArgs(ParametersProviderParameterChangedEvent* @event)
    {
        m_providerId = new string(Module1.cho(Module1.cpd(@event)));
        m_paramId = Module1.cls(Module1.cmn(@event));
    }
}
