using System;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace UIFrameworkServices;

public partial class WPFParameterAccessBase
{
    protected WPFParameterAccessBase()
    {
        // An empty holder; no handlers are attached, unlike the keyed constructor.
        m_wpProvider = new WeakPointerHolder();
    }

    /// <summary>
    /// Binds to parameter paramIdStr of the provider registered under key.
    /// </summary>
    public unsafe WPFParameterAccessBase(string key, string paramIdStr)
    {
        // m_paramId and the provider are set first, so forgeConnections and initialize already
        // find them.
        m_paramId = Module1.parameterIdFromName(paramIdStr);
        // The holder does not keep the provider alive; once it is invalid, getProvider returns
        // null.
        m_wpProvider = new WeakPointerHolder(Module1.findParametersProvider(key));
        forgeConnections();
        initialize();
    }

    public void forgeConnections()
    {
        // Each call adds the handlers again, so calling this twice subscribes twice.
        ParametersProviderParameterChangedNETEvent.Dispatcher.ParameterChanged += providerParameterChanged;
        CommandManager.RequerySuggested += new EventHandler(requerySuggested);
        forgeConnectionsImpl();
    }

    internal unsafe ParametersProvider* getProvider()
    {
        return m_wpProvider.isValid() ? m_wpProvider.getValidPtr() : null;
    }

    internal unsafe ParamDef* getParamDef(ADocument* aDocument)
    {
        ParametersProvider* provider = getProvider();
        return provider == null ? null : Module1.providerGetParamDef(provider, aDocument, m_paramId);
    }

    public virtual unsafe string Text
    {
        get => GetProviderValue()?.ToString();
        set => SetProviderValue(value);
    }

    /// <summary>The parameter's value as its provider holds it, or null without a provider.</summary>
    private unsafe object GetProviderValue()
    {
        ParametersProvider* provider = getProvider();
        return provider == null ? null : Module1.providerGetValue(provider, m_paramId);
    }

    private unsafe void SetProviderValue(object value)
    {
        ParametersProvider* provider = getProvider();
        // Without a provider the value is dropped silently.
        if (provider != null)
        {
            Module1.providerSetValue(provider, m_paramId, value);
        }
    }

    public virtual unsafe ValueType IntegerValue
    {
        // Null when there is no provider or the value is not a value type; the three typed
        // properties read the same value.
        get => GetProviderValue() as ValueType;
        set => SetProviderValue(value);
    }

    public virtual unsafe ValueType DoubleValue
    {
        get => GetProviderValue() as ValueType;
        set => SetProviderValue(value);
    }

    public virtual unsafe ValueType ElementIdValue
    {
        get => GetProviderValue() as ValueType;
        set => SetProviderValue(value);
    }

    public virtual unsafe bool Enabled
    {
        // The bool crosses to native code as one byte.
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            ParametersProvider* provider = getProvider();
            return provider != null && Module1.providerIsEnabled(provider, m_paramId);
        }
    }
}
