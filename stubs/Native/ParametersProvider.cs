// Stand-in for the native parameters-provider classes behind the WPF parameter bindings: the
// provider, its parameter definition, the change and registration events it sends, and the weak
// pointer a binding holds to it (a ProxyLink, cleared when the provider is freed). A native event is laid out as the provider id, the parameter id
// and the kind of change; a registration event as the provider id and whether it is registered.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal enum StorageTypeEnum
{
    None = 0,
    Integer = 1,
    Double = 2,
    String = 3,
    ElementId = 4
}

[NativeCppClass]
internal struct ParamDef
{
    internal StorageTypeEnum StorageType;
}

[NativeCppClass]
internal unsafe struct ParametersProvider
{
    internal AString Id;
}

[NativeCppClass]
internal struct WeakPointerTarget
{
    internal ProxyLink Link;
}

[NativeCppClass]
public unsafe struct ParametersProviderParameterChangedEvent
{
    public enum ParametersProviderParameterChangeType
    {
        ParameterChanged = 0,
        ParameterItemsChanged = 1
    }

    internal AString ProviderId;
    internal Native.Layouts.ElementId ParamId;
    internal ParametersProviderParameterChangeType ChangeType;
}

[NativeCppClass]
public unsafe struct ParametersProviderRegistrationEvent
{
    internal AString ProviderId;
    internal byte Registered;
}
