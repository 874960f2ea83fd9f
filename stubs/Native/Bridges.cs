// Stand-in for the native core's registries of bridges between managed and native servers:
// MapOfBridgeCreators (per proxy-layer interface, the creator of the managed wrapper over a native
// server) and MapOfManagedWrapperCreators (per public server interface, the creator of the wrapper
// through which the native side calls a managed server), and the bases of those creators and
// wrappers. The creators register themselves when the native core starts them (NativeBridges).
using System;
using System.Collections.Generic;
using System.Linq;

internal interface InterfaceBridgeCreator
{
}

internal interface InterfaceManagedWrapperCreator
{
    ProxyInterfaceBase createManagedWrapper(object interfaceObject);
}

/// <summary>The base of the objects the native side calls through a proxy-layer interface.</summary>
internal class ProxyInterfaceBase
{
}

internal static class MapOfBridgeCreators
{
    private static readonly Dictionary<Type, InterfaceBridgeCreator> s_creators = new Dictionary<Type, InterfaceBridgeCreator>();

    internal static void add(Type interfaceType, InterfaceBridgeCreator creator)
    {
        lock (s_creators)
            s_creators[interfaceType] = creator;
    }

    internal static InterfaceBridgeCreator find(Type interfaceType)
    {
        lock (s_creators)
            return s_creators.TryGetValue(interfaceType, out InterfaceBridgeCreator creator) ? creator : null;
    }

    internal static IList<KeyValuePair<Type, InterfaceBridgeCreator>> All
    {
        get { lock (s_creators) return s_creators.OrderBy(p => p.Key.FullName).ToList(); }
    }
}

internal static class MapOfManagedWrapperCreators
{
    private static readonly Dictionary<Type, InterfaceManagedWrapperCreator> s_creators = new Dictionary<Type, InterfaceManagedWrapperCreator>();

    internal static void add(Type interfaceType, InterfaceManagedWrapperCreator creator)
    {
        lock (s_creators)
            s_creators[interfaceType] = creator;
    }

    internal static InterfaceManagedWrapperCreator find(Type interfaceType)
    {
        lock (s_creators)
            return s_creators.TryGetValue(interfaceType, out InterfaceManagedWrapperCreator creator) ? creator : null;
    }

    internal static IList<KeyValuePair<Type, InterfaceManagedWrapperCreator>> All
    {
        get { lock (s_creators) return s_creators.OrderBy(p => p.Key.FullName).ToList(); }
    }

    /// <summary>
    /// What the native side does when a managed server is handed to it: wraps the server with the
    /// creator registered for the interface it implements (null if there is none).
    /// </summary>
    internal static ProxyInterfaceBase createManagedWrapper(Type interfaceType, object server)
    {
        InterfaceManagedWrapperCreator creator = find(interfaceType);
        return creator == null || server == null ? null : creator.createManagedWrapper(server);
    }
}
